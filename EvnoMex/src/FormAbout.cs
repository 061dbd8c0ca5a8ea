#region Using directives

using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Microsoft.Win32;

#endregion Using directives

namespace EvnoMex
{
	public class FormAbout : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public, so code holding the dialog can read the registration state that verification
		/// leaves behind after the form closes.
		/// </summary>
		public Registration AboutRegistration;
		private System.Windows.Forms.PictureBox pictureBox_Logo;
		private System.Windows.Forms.Button button_Register;
		private System.Windows.Forms.Button button_Close;
		private System.Windows.Forms.GroupBox groupBox_Registration;
		private System.Windows.Forms.Label label_Verified;
		private System.Windows.Forms.TextBox textBox_Code;
		private System.Windows.Forms.Label label_Code;
		private System.Windows.Forms.TextBox textBox_Mac_address;
		private System.Windows.Forms.Label label_Mac_address;
		private System.Windows.Forms.Label label_Developed_by;
		private System.Windows.Forms.Label label_Copyright;
		private System.Windows.Forms.Label label_Tool_to;
		private System.Windows.Forms.TextBox textBox_email;
		private System.Windows.Forms.LinkLabel linkLabel_Copyright;
		private System.Windows.Forms.Label labelUserBuild;
		private System.Windows.Forms.Label labelLatestBuild;
		private System.Windows.Forms.Button buttonDownload;
		/// <summary>
		/// Disposed in Dispose, but InitializeComponent never assigns it, so it stays null and the
		/// null check there skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
	
		public FormAbout(Registration currentRegistration, string toolLabel)
		{
			this.InitializeComponent();

			// The dialog works on a Registration built from the tool label and filled from the
			// caller's instance through Copy, so code entered here is written to
			// AboutRegistration.
			this.AboutRegistration = new Registration(toolLabel);
			this.AboutRegistration.Copy(currentRegistration);

			this.label_Tool_to.Text = toolLabel;
			this.textBox_Mac_address.Text = this.AboutRegistration.MacAddress;

            //Tell if the code typed is good...

            if (this.AboutRegistration.ToolId[0] == 0 && this.AboutRegistration.ToolName[0].Length == 0)
			{
				this.label_Verified.Visible = false;
				this.label_Code.Visible = false;
				this.textBox_Code.Visible = false;
				this.button_Register.Visible = false;
			}
			else if (this.AboutRegistration.OkCodeVerified)
			{
				// Puts the stored code back in the box and reruns the click handler with a null
				// sender, so the label gets the same text a manual click would produce.
				this.textBox_Code.Text = this.AboutRegistration.AuthorizationCodeEntered;
				this.button_Register_Click(null, null);
			}
			else if (this.AboutRegistration.OkSponsored)
			{
				this.label_Verified.Visible = false;
				// A sponsored copy replaces the code prompt with the sponsor expiry date, written
				// as full month name, two-digit day and four-digit year.
				this.label_Code.Text = "Free to use as a courtesy of LANNOLOR until " + this.AboutRegistration.SponsorExpirationDate.ToString("MMMM dd, yyyy");
				this.textBox_Code.Visible = false;
				this.button_Register.Visible = false;
			}
			else
			{
				// Otherwise verification runs once on whatever the code box holds, so the label
				// text is set by the same rules as a click.
				this.button_Register_Click(null, null);
			}



			string connectionString;
			// Reads the "LatestBuild" entry from the connectionStrings section of the application
			// configuration.
			connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["LatestBuild"].ConnectionString;

			MySqlConnection conn = new MySqlConnection();
			conn.ConnectionString = connectionString;
			try
			{
				conn.Open();
				// Each row read appends its Number after "Latest Build:". A failure to connect or
				// query appends " Connection Error" instead, and the finally block closes the
				// connection in both cases.
				string sql = "SELECT Number FROM Build WHERE id=1;";
				MySqlCommand myCommand = new MySqlCommand(sql, conn);
				MySqlDataReader myReader = myCommand.ExecuteReader();
				while (myReader.Read())
				{
					string number = myReader.GetString("Number");
					this.labelLatestBuild.Text += (" " + number);
				}
			}
			catch (Exception)
			{
				this.labelLatestBuild.Text += " Connection Error";
			}
			finally
			{
				conn.Close();
			}

			#region getUserBuild
			// Only the first .swidtag file in the current working directory is read. With none,
			// the label stays "User Build:".
			string[] swidTags = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.swidtag");
			if (swidTags.Length > 0)
			{
				string[] content = File.ReadAllLines(swidTags[0]);
				for (int i = 0; i < content.Length; i++)
				{
					string line = content[i];
					if (line.Contains("<swid:name id=\"version_name\">"))
					{
						// Example: for the line <swid:name id="version_name">N</swid:name>, the
						// text after the first '>' is "N</swid:name>" and the part before its
						// first '<' is "N", giving "User Build: N".
						string versionName = line.Substring(line.IndexOf(">") + 1);
						this.labelUserBuild.Text += " " + versionName.Substring(0, versionName.IndexOf("<"));
						break;
					}
				}
			}
			#endregion getUserBuild

			// Compares the text after the first colon of each label. "Latest Build: N" and "User
			// Build: N" both give " N", which leads to the up-to-date message. A connection error
			// or a missing swidtag makes the tails differ and shows the Download button.
			if (!this.labelLatestBuild.Text.Substring(this.labelLatestBuild.Text.IndexOf(":") + 1).Equals(this.labelUserBuild.Text.Substring(this.labelUserBuild.Text.IndexOf(":") + 1)))
				this.buttonDownload.Visible = true;
			else
				this.labelLatestBuild.Text = "You have the latest build";
			Application.DoEvents();
			// Initial focus goes to Close rather than to the code box.
			this.ActiveControl = this.button_Close;
		}

		#region Event Handlers

		/// <summary>
		/// Runs both for a user click and from the constructor with a null sender.
		/// VerifyCodeEntered receives true only for a real click.
		/// </summary>
		private void button_Register_Click(object sender, System.EventArgs e)
		{
			this.AboutRegistration.AuthorizationCodeEntered = this.textBox_Code.Text;
			// Clearing the debug text first means the message box below shows only the messages
			// from this verification.
			this.AboutRegistration.sDebugMessages = "";
			if (this.AboutRegistration.VerifyCodeEntered((sender != null)))
			{
				// Shows the code as AuthorizationCodeEntered holds it after verification.
				this.textBox_Code.Text = this.AboutRegistration.AuthorizationCodeEntered;
				this.label_Verified.Text = "Registered";
				this.textBox_Code.ReadOnly = true;
				this.button_Register.Enabled = false;
				this.ActiveControl = this.button_Close;
				// Fewer than 31 remaining days appends the count, so 12 gives "Registered. 12 days
				// left."; otherwise the label reads "Registered version".
				if (this.AboutRegistration.RemainingDays < 31)
				{
					this.label_Verified.Text += (". " + this.AboutRegistration.RemainingDays.ToString("#0") + " days left.");
				}
				else
					this.label_Verified.Text += " version";
			}
			else
			{
				// Any RemainingDays other than -99999 is reported as an expired code. With -99999,
				// an empty code means plain trial and a non-empty one means a wrong code.
				if (this.AboutRegistration.RemainingDays != -99999)
					this.label_Verified.Text = "Code expired. Trial version";
				else if (this.AboutRegistration.AuthorizationCodeEntered.Length == 0)
					this.label_Verified.Text = "Trial version";
				else
					this.label_Verified.Text = "Wrong code. Trial version";
			}

			// Fires after any failed check of a non-empty code, including the check run from the
			// constructor, and appends the debug messages gathered during verification.
			if (this.AboutRegistration.AuthorizationCodeEntered.Length > 0 && !this.AboutRegistration.OkCodeVerified)
				MessageBox.Show("If this is the registration code provided, " +
					"please make a printscreen of this windows and send it " +
					"to support@toolbox.example for troubleshooting. Thanks!" + 
					System.Environment.NewLine + System.Environment.NewLine + 
					this.AboutRegistration.sDebugMessages, "Debug message",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void button_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#endregion

		private void linkLabel_Copyright_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.linkLabel_Copyright.LinkVisited = true;
			// Process.Start hands the address to the shell, which opens it in the default browser.
			Process.Start("http://www.toolbox.example/toolbox.html");
		}

		private void buttonDownload_Click(object sender, EventArgs e)
		{
			this.linkLabel_Copyright.LinkVisited = true;
			Process.Start("http://www.toolbox.example/toolbox.html");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. MinimumSize equal to MaximumSize fixes the window size, and the
		/// Download button starts hidden until the constructor's build comparison shows it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
			this.pictureBox_Logo = new System.Windows.Forms.PictureBox();
			this.button_Register = new System.Windows.Forms.Button();
			this.button_Close = new System.Windows.Forms.Button();
			this.groupBox_Registration = new System.Windows.Forms.GroupBox();
			this.label_Verified = new System.Windows.Forms.Label();
			this.textBox_Code = new System.Windows.Forms.TextBox();
			this.label_Code = new System.Windows.Forms.Label();
			this.textBox_Mac_address = new System.Windows.Forms.TextBox();
			this.label_Mac_address = new System.Windows.Forms.Label();
			this.label_Developed_by = new System.Windows.Forms.Label();
			this.label_Copyright = new System.Windows.Forms.Label();
			this.label_Tool_to = new System.Windows.Forms.Label();
			this.textBox_email = new System.Windows.Forms.TextBox();
			this.linkLabel_Copyright = new System.Windows.Forms.LinkLabel();
			this.labelUserBuild = new System.Windows.Forms.Label();
			this.labelLatestBuild = new System.Windows.Forms.Label();
			this.buttonDownload = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).BeginInit();
			this.groupBox_Registration.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox_Logo
			// 
			this.pictureBox_Logo.ErrorImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.ErrorImage")));
			this.pictureBox_Logo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.Image")));
			this.pictureBox_Logo.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Logo.InitialImage")));
			this.pictureBox_Logo.Location = new System.Drawing.Point(12, 12);
			this.pictureBox_Logo.Name = "pictureBox_Logo";
			this.pictureBox_Logo.Size = new System.Drawing.Size(74, 82);
			this.pictureBox_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox_Logo.TabIndex = 1;
			this.pictureBox_Logo.TabStop = false;
			// 
			// button_Register
			// 
			this.button_Register.Location = new System.Drawing.Point(98, 217);
			this.button_Register.Name = "button_Register";
			this.button_Register.Size = new System.Drawing.Size(68, 22);
			this.button_Register.TabIndex = 4;
			this.button_Register.Text = "Register";
			this.button_Register.UseVisualStyleBackColor = true;
			this.button_Register.Click += new System.EventHandler(this.button_Register_Click);
			// 
			// button_Close
			// 
			this.button_Close.Location = new System.Drawing.Point(240, 217);
			this.button_Close.Name = "button_Close";
			this.button_Close.Size = new System.Drawing.Size(68, 22);
			this.button_Close.TabIndex = 5;
			this.button_Close.Text = "Close";
			this.button_Close.UseVisualStyleBackColor = true;
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// groupBox_Registration
			// 
			this.groupBox_Registration.Controls.Add(this.label_Verified);
			this.groupBox_Registration.Controls.Add(this.textBox_Code);
			this.groupBox_Registration.Controls.Add(this.label_Code);
			this.groupBox_Registration.Controls.Add(this.textBox_Mac_address);
			this.groupBox_Registration.Controls.Add(this.label_Mac_address);
			this.groupBox_Registration.Location = new System.Drawing.Point(12, 121);
			this.groupBox_Registration.Name = "groupBox_Registration";
			this.groupBox_Registration.Size = new System.Drawing.Size(370, 86);
			this.groupBox_Registration.TabIndex = 3;
			this.groupBox_Registration.TabStop = false;
			this.groupBox_Registration.Text = "Registration";
			// 
			// label_Verified
			// 
			this.label_Verified.AutoSize = true;
			this.label_Verified.Location = new System.Drawing.Point(225, 27);
			this.label_Verified.Name = "label_Verified";
			this.label_Verified.Size = new System.Drawing.Size(65, 13);
			this.label_Verified.TabIndex = 0;
			this.label_Verified.Text = "Trial Version";
			// 
			// textBox_Code
			// 
			this.textBox_Code.Location = new System.Drawing.Point(122, 49);
			this.textBox_Code.Name = "textBox_Code";
			this.textBox_Code.Size = new System.Drawing.Size(242, 20);
			this.textBox_Code.TabIndex = 2;
			// 
			// label_Code
			// 
			this.label_Code.AutoSize = true;
			this.label_Code.Location = new System.Drawing.Point(18, 53);
			this.label_Code.Name = "label_Code";
			this.label_Code.Size = new System.Drawing.Size(98, 13);
			this.label_Code.TabIndex = 0;
			this.label_Code.Text = "Authorization code:";
			// 
			// textBox_Mac_address
			// 
			this.textBox_Mac_address.Location = new System.Drawing.Point(95, 23);
			this.textBox_Mac_address.Name = "textBox_Mac_address";
			this.textBox_Mac_address.ReadOnly = true;
			this.textBox_Mac_address.Size = new System.Drawing.Size(110, 20);
			this.textBox_Mac_address.TabIndex = 1;
			// 
			// label_Mac_address
			// 
			this.label_Mac_address.AutoSize = true;
			this.label_Mac_address.Location = new System.Drawing.Point(18, 27);
			this.label_Mac_address.Name = "label_Mac_address";
			this.label_Mac_address.Size = new System.Drawing.Size(71, 13);
			this.label_Mac_address.TabIndex = 0;
			this.label_Mac_address.Text = "Mac address:";
			// 
			// label_Developed_by
			// 
			this.label_Developed_by.AutoSize = true;
			this.label_Developed_by.Location = new System.Drawing.Point(106, 49);
			this.label_Developed_by.Name = "label_Developed_by";
			this.label_Developed_by.Size = new System.Drawing.Size(77, 13);
			this.label_Developed_by.TabIndex = 0;
			this.label_Developed_by.Text = "Contact email: ";
			// 
			// label_Copyright
			// 
			this.label_Copyright.AutoSize = true;
			this.label_Copyright.Location = new System.Drawing.Point(106, 74);
			this.label_Copyright.Name = "label_Copyright";
			this.label_Copyright.Size = new System.Drawing.Size(93, 13);
			this.label_Copyright.TabIndex = 0;
			this.label_Copyright.Text = "Copyright (c) 2013";
			// 
			// label_Tool_to
			// 
			this.label_Tool_to.AutoSize = true;
			this.label_Tool_to.Location = new System.Drawing.Point(106, 24);
			this.label_Tool_to.Name = "label_Tool_to";
			this.label_Tool_to.Size = new System.Drawing.Size(43, 13);
			this.label_Tool_to.TabIndex = 0;
			this.label_Tool_to.Text = "Tool to ";
			// 
			// textBox_email
			// 
			this.textBox_email.Location = new System.Drawing.Point(189, 45);
			this.textBox_email.Name = "textBox_email";
			this.textBox_email.ReadOnly = true;
			this.textBox_email.Size = new System.Drawing.Size(176, 20);
			this.textBox_email.TabIndex = 1;
			this.textBox_email.Text = "support@toolbox.example";
			// 
			// linkLabel_Copyright
			// 
			this.linkLabel_Copyright.AutoSize = true;
			this.linkLabel_Copyright.Location = new System.Drawing.Point(209, 74);
			this.linkLabel_Copyright.Name = "linkLabel_Copyright";
			this.linkLabel_Copyright.Size = new System.Drawing.Size(158, 13);
			this.linkLabel_Copyright.TabIndex = 2;
			this.linkLabel_Copyright.TabStop = true;
			this.linkLabel_Copyright.Text = "Gartenix Consulting && Services LLC";
			this.linkLabel_Copyright.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Copyright_LinkClicked);
			// 
			// labelUserBuild
			// 
			this.labelUserBuild.AutoSize = true;
			this.labelUserBuild.Location = new System.Drawing.Point(12, 100);
			this.labelUserBuild.Name = "labelUserBuild";
			this.labelUserBuild.Size = new System.Drawing.Size(58, 13);
			this.labelUserBuild.TabIndex = 6;
			this.labelUserBuild.Text = "User Build:";
			// 
			// labelLatestBuild
			// 
			this.labelLatestBuild.AutoSize = true;
			this.labelLatestBuild.Location = new System.Drawing.Point(251, 100);
			this.labelLatestBuild.Name = "labelLatestBuild";
			this.labelLatestBuild.Size = new System.Drawing.Size(65, 13);
			this.labelLatestBuild.TabIndex = 7;
			this.labelLatestBuild.Text = "Latest Build:";
			// 
			// buttonDownload
			// 
			this.buttonDownload.Location = new System.Drawing.Point(135, 95);
			this.buttonDownload.Name = "buttonDownload";
			this.buttonDownload.Size = new System.Drawing.Size(98, 23);
			this.buttonDownload.TabIndex = 8;
			this.buttonDownload.Text = "Download Latest";
			this.buttonDownload.UseVisualStyleBackColor = true;
			this.buttonDownload.Visible = false;
			this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
			// 
			// FormAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(394, 246);
			this.Controls.Add(this.buttonDownload);
			this.Controls.Add(this.labelLatestBuild);
			this.Controls.Add(this.labelUserBuild);
			this.Controls.Add(this.linkLabel_Copyright);
			this.Controls.Add(this.textBox_email);
			this.Controls.Add(this.button_Register);
			this.Controls.Add(this.button_Close);
			this.Controls.Add(this.groupBox_Registration);
			this.Controls.Add(this.label_Developed_by);
			this.Controls.Add(this.label_Copyright);
			this.Controls.Add(this.label_Tool_to);
			this.Controls.Add(this.pictureBox_Logo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(410, 285);
			this.MinimumSize = new System.Drawing.Size(410, 285);
			this.Name = "FormAbout";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).EndInit();
			this.groupBox_Registration.ResumeLayout(false);
			this.groupBox_Registration.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
