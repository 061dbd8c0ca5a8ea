#region Using directives

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

#endregion Using directives

namespace EvnoMex
{
	/// <summary>
	/// Licence of a tool on this machine: an authorization code "yyyyMMdd-check" holds its expiry date and a check part
	/// that its issuer derives from the MAC address, the tool name and that date. Without a verified code the tool is a trial.
	/// </summary>
	public class Registration
	{
		public string[] ToolName;
		public int[] ToolId;
		public string[] FilePath;
		public string MacAddress;
		public string AuthorizationCodeEntered;
		public string sDebugMessages;
		public int RemainingDays;
		public bool OkCodeVerified;
		public bool OkFullFunctionality;
		public bool OkSponsored;
		public DateTime SponsorExpirationDate;

		public Registration(string toolName)
		{
			this.ToolName = new string[] { toolName };
			this.ToolId = new int[] { 0 };
			this.FilePath = new string[0];
			this.MacAddress = "";
			// The MAC comes from the first adapter that is up and not loopback, so the result
			// depends on which adapters are up at the time.
			NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(a =>
				a.OperationalStatus == OperationalStatus.Up && a.NetworkInterfaceType != NetworkInterfaceType.Loopback);
			if (adapter != null) this.MacAddress = adapter.GetPhysicalAddress().ToString();
			this.AuthorizationCodeEntered = "";
			this.sDebugMessages = "";
			this.RemainingDays = -99999;
		}

		/// <summary>
		/// Folder of the per-user files of the Gartenix toolbox
		/// </summary>
		public static string GetGartenixToolboxPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GartenixToolbox");
		}

		/// <summary>
		/// Arrays are copied by reference, so both instances share the same ToolName, ToolId and
		/// FilePath arrays.
		/// </summary>
		public void Copy(Registration source)
		{
			this.ToolName = source.ToolName;
			this.ToolId = source.ToolId;
			this.FilePath = source.FilePath;
			this.MacAddress = source.MacAddress;
			this.AuthorizationCodeEntered = source.AuthorizationCodeEntered;
			this.sDebugMessages = source.sDebugMessages;
			this.RemainingDays = source.RemainingDays;
			this.OkCodeVerified = source.OkCodeVerified;
			this.OkFullFunctionality = source.OkFullFunctionality;
			this.OkSponsored = source.OkSponsored;
			this.SponsorExpirationDate = source.SponsorExpirationDate;
		}

		/// <summary>
		/// Checks AuthorizationCodeEntered for this MAC address and tool; with okSave a verified code is saved
		/// </summary>
		public bool VerifyCodeEntered(bool okSave)
		{
			string code = this.AuthorizationCodeEntered.Trim();
			string[] parts = code.Split('-');
			DateTime expiry;
			this.OkCodeVerified = false;
			// Reset first so that every rejected code leaves RemainingDays at -99999 and
			// OkCodeVerified false.
			this.RemainingDays = -99999;
			if (code.Length == 0)
				this.sDebugMessages = "No code entered.";
			else if (parts.Length != 2 || !DateTime.TryParseExact(parts[0], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry))
				this.sDebugMessages = "Code is not of the form yyyyMMdd-check.";
			else if (this.MacAddress.Length == 0)
				this.sDebugMessages = "No network adapter found for the MAC address.";
			else if (!parts[1].Equals(GetCheck(parts[0]), StringComparison.OrdinalIgnoreCase))
				this.sDebugMessages = "Code is not valid for MAC address " + this.MacAddress + " and tool " + this.ToolName[0] + ".";
			else
			{
				// Whole days from today to the expiry date; both fall at midnight, so an expiry
				// two days ahead gives 2 and one expiring today gives 0, which still counts as
				// valid.
				this.RemainingDays = (int)expiry.Subtract(DateTime.Today).TotalDays;
				this.OkCodeVerified = this.RemainingDays >= 0;
				this.sDebugMessages = this.OkCodeVerified ? "" : "Code expired on " + expiry.ToString("yyyy-MM-dd") + ".";
			}
			// Recomputed on every check, so a code that fails a later check drops the tool back to
			// trial.
			this.OkFullFunctionality = this.OkCodeVerified;
			if (okSave && this.OkCodeVerified)
			{
				Directory.CreateDirectory(GetGartenixToolboxPath());
				File.WriteAllText(GetCodeFile(), code);
			}
			return this.OkCodeVerified;
		}

		/// <summary>
		/// Verifies the code saved for this tool; no saved code means trial
		/// </summary>
		public void VerifyCodeInFile()
		{
			// A missing file gives an empty code, which is reported as no code; the file is not
			// rewritten here.
			this.AuthorizationCodeEntered = File.Exists(GetCodeFile()) ? File.ReadAllText(GetCodeFile()).Trim() : "";
			VerifyCodeEntered(false);
		}

		private string GetCodeFile()
		{
			return Path.Combine(GetGartenixToolboxPath(), this.ToolName[0] + ".code");
		}

		private string GetCheck(string sExpiry)
		{
			using (SHA256 sha = SHA256.Create())
			{
				// The check part is the first 8 bytes of SHA-256 over "MAC|tool|yyyyMMdd", written
				// as 16 hex digits; changing the text, its order or the byte count invalidates
				// every issued code.
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(this.MacAddress.ToUpperInvariant() + "|" + this.ToolName[0] + "|" + sExpiry));
				return BitConverter.ToString(hash, 0, 8).Replace("-", "");
			}
		}
	}
}
