namespace EvnoMex
{
    partial class FormExtend_dfs2_files_2012
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExtend_dfs2_files_2012));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox_In = new System.Windows.Forms.GroupBox();
            this.comboBox_PathIn = new System.Windows.Forms.ComboBox();
            this.label_PathIn = new System.Windows.Forms.Label();
            this.textBox_NameIn = new System.Windows.Forms.TextBox();
            this.button_FileIn = new System.Windows.Forms.Button();
            this.label_NameIn = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.openFileDialog_FileIn = new System.Windows.Forms.OpenFileDialog();
            this.button_Write = new System.Windows.Forms.Button();
            this.groupBox_DataProcessing = new System.Windows.Forms.GroupBox();
            this.label_LI = new System.Windows.Forms.Label();
            this.numericUpDown_LI = new System.Windows.Forms.NumericUpDown();
            this.checkBox_LI = new System.Windows.Forms.CheckBox();
            this.checkBox_RA = new System.Windows.Forms.CheckBox();
            this.numericUpDown_RA = new System.Windows.Forms.NumericUpDown();
            this.label_RA = new System.Windows.Forms.Label();
            this.groupBox_InputDataPeriod = new System.Windows.Forms.GroupBox();
            this.comboBox_DateTimeE = new System.Windows.Forms.ComboBox();
            this.label_DateTimeE = new System.Windows.Forms.Label();
            this.comboBox_DateTimeS = new System.Windows.Forms.ComboBox();
            this.label_DateTimeS = new System.Windows.Forms.Label();
            this.groupBox_DesiredOutputPeriod = new System.Windows.Forms.GroupBox();
            this.numericUpDown_SkipTS = new System.Windows.Forms.NumericUpDown();
            this.label_SkipTS2 = new System.Windows.Forms.Label();
            this.label_SkipTS1 = new System.Windows.Forms.Label();
            this.label_yearE = new System.Windows.Forms.Label();
            this.label_monthE = new System.Windows.Forms.Label();
            this.label_dayE = new System.Windows.Forms.Label();
            this.numericUpDown_DEyyyy = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_DSyyyy = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_DSmo = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_DEmo = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_DSdd = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_DEdd = new System.Windows.Forms.NumericUpDown();
            this.label_yearS = new System.Windows.Forms.Label();
            this.label_monthS = new System.Windows.Forms.Label();
            this.label_dayS = new System.Windows.Forms.Label();
            this.label_DateEnd = new System.Windows.Forms.Label();
            this.label_DateStart = new System.Windows.Forms.Label();
            this.groupBox_InputData = new System.Windows.Forms.GroupBox();
            this.radioButton_Sel = new System.Windows.Forms.RadioButton();
            this.radioButton_All = new System.Windows.Forms.RadioButton();
            this.menuStrip1.SuspendLayout();
            this.groupBox_In.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox_DataProcessing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_LI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_RA)).BeginInit();
            this.groupBox_InputDataPeriod.SuspendLayout();
            this.groupBox_DesiredOutputPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_SkipTS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEyyyy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSyyyy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSmo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEmo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSdd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEdd)).BeginInit();
            this.groupBox_InputData.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.licenseToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.menuStrip1.Size = new System.Drawing.Size(582, 24);
            this.menuStrip1.TabIndex = 48;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.licenseToolStripMenuItem.Text = "About";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // groupBox_In
            // 
            this.groupBox_In.Controls.Add(this.comboBox_PathIn);
            this.groupBox_In.Controls.Add(this.label_PathIn);
            this.groupBox_In.Controls.Add(this.textBox_NameIn);
            this.groupBox_In.Controls.Add(this.button_FileIn);
            this.groupBox_In.Controls.Add(this.label_NameIn);
            this.groupBox_In.Location = new System.Drawing.Point(11, 27);
            this.groupBox_In.Name = "groupBox_In";
            this.groupBox_In.Size = new System.Drawing.Size(564, 77);
            this.groupBox_In.TabIndex = 1;
            this.groupBox_In.TabStop = false;
            this.groupBox_In.Text = "Input dfs2 File";
            // 
            // comboBox_PathIn
            // 
            this.comboBox_PathIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PathIn.FormattingEnabled = true;
            this.comboBox_PathIn.Location = new System.Drawing.Point(46, 43);
            this.comboBox_PathIn.MaxDropDownItems = 1;
            this.comboBox_PathIn.Name = "comboBox_PathIn";
            this.comboBox_PathIn.Size = new System.Drawing.Size(502, 21);
            this.comboBox_PathIn.TabIndex = 3;
            this.comboBox_PathIn.SelectedIndexChanged += new System.EventHandler(this.comboBox_PathIn_SelectedIndexChanged);
            // 
            // label_PathIn
            // 
            this.label_PathIn.AutoSize = true;
            this.label_PathIn.Location = new System.Drawing.Point(8, 51);
            this.label_PathIn.Name = "label_PathIn";
            this.label_PathIn.Size = new System.Drawing.Size(32, 13);
            this.label_PathIn.TabIndex = 0;
            this.label_PathIn.Text = "Path:";
            // 
            // textBox_NameIn
            // 
            this.textBox_NameIn.Location = new System.Drawing.Point(68, 21);
            this.textBox_NameIn.Name = "textBox_NameIn";
            this.textBox_NameIn.ReadOnly = true;
            this.textBox_NameIn.Size = new System.Drawing.Size(437, 20);
            this.textBox_NameIn.TabIndex = 1;
            // 
            // button_FileIn
            // 
            this.button_FileIn.Location = new System.Drawing.Point(511, 19);
            this.button_FileIn.Name = "button_FileIn";
            this.button_FileIn.Size = new System.Drawing.Size(37, 22);
            this.button_FileIn.TabIndex = 2;
            this.button_FileIn.Text = "...";
            this.button_FileIn.UseVisualStyleBackColor = true;
            this.button_FileIn.Click += new System.EventHandler(this.button_FileIn_Click);
            // 
            // label_NameIn
            // 
            this.label_NameIn.AutoSize = true;
            this.label_NameIn.Location = new System.Drawing.Point(8, 25);
            this.label_NameIn.Name = "label_NameIn";
            this.label_NameIn.Size = new System.Drawing.Size(57, 13);
            this.label_NameIn.TabIndex = 0;
            this.label_NameIn.Text = "File Name:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 403);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(582, 22);
            this.statusStrip1.TabIndex = 51;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(16, 17);
            this.toolStripStatusLabel1.Text = "...";
            // 
            // openFileDialog_FileIn
            // 
            this.openFileDialog_FileIn.DefaultExt = "*.dfs2";
            this.openFileDialog_FileIn.FileName = "*.dfs2";
            this.openFileDialog_FileIn.Filter = "dfs2 files|*.dfs2|All files|*.*";
            this.openFileDialog_FileIn.Title = "dfs2 file to process";
            // 
            // button_Write
            // 
            this.button_Write.Location = new System.Drawing.Point(466, 334);
            this.button_Write.Name = "button_Write";
            this.button_Write.Size = new System.Drawing.Size(93, 42);
            this.button_Write.TabIndex = 6;
            this.button_Write.Text = "Extend dfs2 file";
            this.button_Write.UseVisualStyleBackColor = true;
            this.button_Write.Click += new System.EventHandler(this.button_Write_Click);
            // 
            // groupBox_DataProcessing
            // 
            this.groupBox_DataProcessing.Controls.Add(this.label_LI);
            this.groupBox_DataProcessing.Controls.Add(this.numericUpDown_LI);
            this.groupBox_DataProcessing.Controls.Add(this.checkBox_LI);
            this.groupBox_DataProcessing.Controls.Add(this.checkBox_RA);
            this.groupBox_DataProcessing.Controls.Add(this.numericUpDown_RA);
            this.groupBox_DataProcessing.Controls.Add(this.label_RA);
            this.groupBox_DataProcessing.Location = new System.Drawing.Point(11, 216);
            this.groupBox_DataProcessing.Name = "groupBox_DataProcessing";
            this.groupBox_DataProcessing.Size = new System.Drawing.Size(415, 69);
            this.groupBox_DataProcessing.TabIndex = 4;
            this.groupBox_DataProcessing.TabStop = false;
            this.groupBox_DataProcessing.Text = "Data Processing";
            // 
            // label_LI
            // 
            this.label_LI.AutoSize = true;
            this.label_LI.Location = new System.Drawing.Point(370, 44);
            this.label_LI.Name = "label_LI";
            this.label_LI.Size = new System.Drawing.Size(29, 13);
            this.label_LI.TabIndex = 50;
            this.label_LI.Text = "days";
            // 
            // numericUpDown_LI
            // 
            this.numericUpDown_LI.Location = new System.Drawing.Point(317, 40);
            this.numericUpDown_LI.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown_LI.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_LI.Name = "numericUpDown_LI";
            this.numericUpDown_LI.Size = new System.Drawing.Size(47, 20);
            this.numericUpDown_LI.TabIndex = 4;
            this.numericUpDown_LI.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_LI.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // checkBox_LI
            // 
            this.checkBox_LI.AutoSize = true;
            this.checkBox_LI.Location = new System.Drawing.Point(11, 42);
            this.checkBox_LI.Name = "checkBox_LI";
            this.checkBox_LI.Size = new System.Drawing.Size(306, 17);
            this.checkBox_LI.TabIndex = 3;
            this.checkBox_LI.Text = "Time linear interpolation to fill missing data if gap is less than";
            this.checkBox_LI.UseVisualStyleBackColor = true;
            // 
            // checkBox_RA
            // 
            this.checkBox_RA.AutoSize = true;
            this.checkBox_RA.Location = new System.Drawing.Point(11, 19);
            this.checkBox_RA.Name = "checkBox_RA";
            this.checkBox_RA.Size = new System.Drawing.Size(234, 17);
            this.checkBox_RA.TabIndex = 1;
            this.checkBox_RA.Text = "Julian day average with a moving window of";
            this.checkBox_RA.UseVisualStyleBackColor = true;
            this.checkBox_RA.CheckedChanged += new System.EventHandler(this.checkBox_RA_CheckedChanged);
            // 
            // numericUpDown_RA
            // 
            this.numericUpDown_RA.Location = new System.Drawing.Point(247, 17);
            this.numericUpDown_RA.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDown_RA.Name = "numericUpDown_RA";
            this.numericUpDown_RA.Size = new System.Drawing.Size(47, 20);
            this.numericUpDown_RA.TabIndex = 2;
            this.numericUpDown_RA.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_RA.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            // 
            // label_RA
            // 
            this.label_RA.AutoSize = true;
            this.label_RA.Location = new System.Drawing.Point(300, 21);
            this.label_RA.Name = "label_RA";
            this.label_RA.Size = new System.Drawing.Size(80, 13);
            this.label_RA.TabIndex = 45;
            this.label_RA.Text = "days, half width";
            // 
            // groupBox_InputDataPeriod
            // 
            this.groupBox_InputDataPeriod.Controls.Add(this.comboBox_DateTimeE);
            this.groupBox_InputDataPeriod.Controls.Add(this.label_DateTimeE);
            this.groupBox_InputDataPeriod.Controls.Add(this.comboBox_DateTimeS);
            this.groupBox_InputDataPeriod.Controls.Add(this.label_DateTimeS);
            this.groupBox_InputDataPeriod.Location = new System.Drawing.Point(11, 110);
            this.groupBox_InputDataPeriod.Name = "groupBox_InputDataPeriod";
            this.groupBox_InputDataPeriod.Size = new System.Drawing.Size(535, 49);
            this.groupBox_InputDataPeriod.TabIndex = 2;
            this.groupBox_InputDataPeriod.TabStop = false;
            this.groupBox_InputDataPeriod.Text = "Selected input data period to be used to extend the output period";
            // 
            // comboBox_DateTimeE
            // 
            this.comboBox_DateTimeE.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_DateTimeE.FormattingEnabled = true;
            this.comboBox_DateTimeE.Location = new System.Drawing.Point(337, 19);
            this.comboBox_DateTimeE.MaxDropDownItems = 1;
            this.comboBox_DateTimeE.Name = "comboBox_DateTimeE";
            this.comboBox_DateTimeE.Size = new System.Drawing.Size(184, 21);
            this.comboBox_DateTimeE.TabIndex = 2;
            this.comboBox_DateTimeE.SelectedIndexChanged += new System.EventHandler(this.comboBox_DateTimeE_SelectedIndexChanged);
            // 
            // label_DateTimeE
            // 
            this.label_DateTimeE.AutoSize = true;
            this.label_DateTimeE.Location = new System.Drawing.Point(302, 23);
            this.label_DateTimeE.Name = "label_DateTimeE";
            this.label_DateTimeE.Size = new System.Drawing.Size(29, 13);
            this.label_DateTimeE.TabIndex = 42;
            this.label_DateTimeE.Text = "End:";
            // 
            // comboBox_DateTimeS
            // 
            this.comboBox_DateTimeS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_DateTimeS.FormattingEnabled = true;
            this.comboBox_DateTimeS.Location = new System.Drawing.Point(106, 19);
            this.comboBox_DateTimeS.MaxDropDownItems = 1;
            this.comboBox_DateTimeS.Name = "comboBox_DateTimeS";
            this.comboBox_DateTimeS.Size = new System.Drawing.Size(184, 21);
            this.comboBox_DateTimeS.TabIndex = 1;
            this.comboBox_DateTimeS.SelectedIndexChanged += new System.EventHandler(this.comboBox_DateTimeS_SelectedIndexChanged);
            // 
            // label_DateTimeS
            // 
            this.label_DateTimeS.AutoSize = true;
            this.label_DateTimeS.Location = new System.Drawing.Point(8, 23);
            this.label_DateTimeS.Name = "label_DateTimeS";
            this.label_DateTimeS.Size = new System.Drawing.Size(92, 13);
            this.label_DateTimeS.TabIndex = 0;
            this.label_DateTimeS.Text = "Date / Time Start:";
            // 
            // groupBox_DesiredOutputPeriod
            // 
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_SkipTS);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_SkipTS2);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_SkipTS1);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_yearE);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_monthE);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_dayE);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DEyyyy);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DSyyyy);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DSmo);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DEmo);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DSdd);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.numericUpDown_DEdd);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_yearS);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_monthS);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_dayS);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_DateEnd);
            this.groupBox_DesiredOutputPeriod.Controls.Add(this.label_DateStart);
            this.groupBox_DesiredOutputPeriod.Location = new System.Drawing.Point(11, 291);
            this.groupBox_DesiredOutputPeriod.Name = "groupBox_DesiredOutputPeriod";
            this.groupBox_DesiredOutputPeriod.Size = new System.Drawing.Size(415, 95);
            this.groupBox_DesiredOutputPeriod.TabIndex = 5;
            this.groupBox_DesiredOutputPeriod.TabStop = false;
            this.groupBox_DesiredOutputPeriod.Text = "Desired Period for Output dfs2 File ";
            // 
            // numericUpDown_SkipTS
            // 
            this.numericUpDown_SkipTS.Location = new System.Drawing.Point(68, 68);
            this.numericUpDown_SkipTS.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown_SkipTS.Name = "numericUpDown_SkipTS";
            this.numericUpDown_SkipTS.Size = new System.Drawing.Size(47, 20);
            this.numericUpDown_SkipTS.TabIndex = 7;
            this.numericUpDown_SkipTS.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_SkipTS.ValueChanged += new System.EventHandler(this.numericUpDown_SkipTS_ValueChanged);
            // 
            // label_SkipTS2
            // 
            this.label_SkipTS2.AutoSize = true;
            this.label_SkipTS2.Location = new System.Drawing.Point(121, 72);
            this.label_SkipTS2.Name = "label_SkipTS2";
            this.label_SkipTS2.Size = new System.Drawing.Size(285, 13);
            this.label_SkipTS2.TabIndex = 71;
            this.label_SkipTS2.Text = "time step(s) in order to produce smaller-size dfs2 output files";
            // 
            // label_SkipTS1
            // 
            this.label_SkipTS1.AutoSize = true;
            this.label_SkipTS1.Location = new System.Drawing.Point(8, 72);
            this.label_SkipTS1.Name = "label_SkipTS1";
            this.label_SkipTS1.Size = new System.Drawing.Size(57, 13);
            this.label_SkipTS1.TabIndex = 70;
            this.label_SkipTS1.Text = "Skip every";
            // 
            // label_yearE
            // 
            this.label_yearE.AutoSize = true;
            this.label_yearE.Location = new System.Drawing.Point(263, 17);
            this.label_yearE.Name = "label_yearE";
            this.label_yearE.Size = new System.Drawing.Size(27, 13);
            this.label_yearE.TabIndex = 69;
            this.label_yearE.Text = "yyyy";
            // 
            // label_monthE
            // 
            this.label_monthE.AutoSize = true;
            this.label_monthE.Location = new System.Drawing.Point(315, 17);
            this.label_monthE.Name = "label_monthE";
            this.label_monthE.Size = new System.Drawing.Size(23, 13);
            this.label_monthE.TabIndex = 68;
            this.label_monthE.Text = "mm";
            // 
            // label_dayE
            // 
            this.label_dayE.AutoSize = true;
            this.label_dayE.Location = new System.Drawing.Point(363, 17);
            this.label_dayE.Name = "label_dayE";
            this.label_dayE.Size = new System.Drawing.Size(19, 13);
            this.label_dayE.TabIndex = 67;
            this.label_dayE.Text = "dd";
            // 
            // numericUpDown_DEyyyy
            // 
            this.numericUpDown_DEyyyy.Location = new System.Drawing.Point(258, 36);
            this.numericUpDown_DEyyyy.Maximum = new decimal(new int[] {
            4000,
            0,
            0,
            0});
            this.numericUpDown_DEyyyy.Name = "numericUpDown_DEyyyy";
            this.numericUpDown_DEyyyy.Size = new System.Drawing.Size(50, 20);
            this.numericUpDown_DEyyyy.TabIndex = 4;
            this.numericUpDown_DEyyyy.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DEyyyy.Value = new decimal(new int[] {
            2013,
            0,
            0,
            0});
            this.numericUpDown_DEyyyy.ValueChanged += new System.EventHandler(this.numericUpDown_DEyyyy_ValueChanged);
            // 
            // numericUpDown_DSyyyy
            // 
            this.numericUpDown_DSyyyy.Location = new System.Drawing.Point(68, 36);
            this.numericUpDown_DSyyyy.Maximum = new decimal(new int[] {
            4000,
            0,
            0,
            0});
            this.numericUpDown_DSyyyy.Name = "numericUpDown_DSyyyy";
            this.numericUpDown_DSyyyy.Size = new System.Drawing.Size(50, 20);
            this.numericUpDown_DSyyyy.TabIndex = 1;
            this.numericUpDown_DSyyyy.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DSyyyy.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.numericUpDown_DSyyyy.ValueChanged += new System.EventHandler(this.numericUpDown_DSyyyy_ValueChanged);
            // 
            // numericUpDown_DSmo
            // 
            this.numericUpDown_DSmo.Location = new System.Drawing.Point(124, 36);
            this.numericUpDown_DSmo.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDown_DSmo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DSmo.Name = "numericUpDown_DSmo";
            this.numericUpDown_DSmo.Size = new System.Drawing.Size(40, 20);
            this.numericUpDown_DSmo.TabIndex = 2;
            this.numericUpDown_DSmo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DSmo.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DSmo.ValueChanged += new System.EventHandler(this.numericUpDown_DSmo_ValueChanged);
            // 
            // numericUpDown_DEmo
            // 
            this.numericUpDown_DEmo.Location = new System.Drawing.Point(314, 36);
            this.numericUpDown_DEmo.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDown_DEmo.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DEmo.Name = "numericUpDown_DEmo";
            this.numericUpDown_DEmo.Size = new System.Drawing.Size(40, 20);
            this.numericUpDown_DEmo.TabIndex = 5;
            this.numericUpDown_DEmo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DEmo.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DEmo.ValueChanged += new System.EventHandler(this.numericUpDown_DEmo_ValueChanged);
            // 
            // numericUpDown_DSdd
            // 
            this.numericUpDown_DSdd.Location = new System.Drawing.Point(170, 36);
            this.numericUpDown_DSdd.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.numericUpDown_DSdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DSdd.Name = "numericUpDown_DSdd";
            this.numericUpDown_DSdd.Size = new System.Drawing.Size(40, 20);
            this.numericUpDown_DSdd.TabIndex = 3;
            this.numericUpDown_DSdd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DSdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DSdd.ValueChanged += new System.EventHandler(this.numericUpDown_DSdd_ValueChanged);
            // 
            // numericUpDown_DEdd
            // 
            this.numericUpDown_DEdd.Location = new System.Drawing.Point(360, 36);
            this.numericUpDown_DEdd.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.numericUpDown_DEdd.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DEdd.Name = "numericUpDown_DEdd";
            this.numericUpDown_DEdd.Size = new System.Drawing.Size(40, 20);
            this.numericUpDown_DEdd.TabIndex = 6;
            this.numericUpDown_DEdd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown_DEdd.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_DEdd.ValueChanged += new System.EventHandler(this.numericUpDown_DEdd_ValueChanged);
            // 
            // label_yearS
            // 
            this.label_yearS.AutoSize = true;
            this.label_yearS.Location = new System.Drawing.Point(74, 17);
            this.label_yearS.Name = "label_yearS";
            this.label_yearS.Size = new System.Drawing.Size(27, 13);
            this.label_yearS.TabIndex = 66;
            this.label_yearS.Text = "yyyy";
            // 
            // label_monthS
            // 
            this.label_monthS.AutoSize = true;
            this.label_monthS.Location = new System.Drawing.Point(126, 17);
            this.label_monthS.Name = "label_monthS";
            this.label_monthS.Size = new System.Drawing.Size(23, 13);
            this.label_monthS.TabIndex = 65;
            this.label_monthS.Text = "mm";
            // 
            // label_dayS
            // 
            this.label_dayS.AutoSize = true;
            this.label_dayS.Location = new System.Drawing.Point(174, 17);
            this.label_dayS.Name = "label_dayS";
            this.label_dayS.Size = new System.Drawing.Size(19, 13);
            this.label_dayS.TabIndex = 54;
            this.label_dayS.Text = "dd";
            // 
            // label_DateEnd
            // 
            this.label_DateEnd.AutoSize = true;
            this.label_DateEnd.Location = new System.Drawing.Point(225, 40);
            this.label_DateEnd.Name = "label_DateEnd";
            this.label_DateEnd.Size = new System.Drawing.Size(29, 13);
            this.label_DateEnd.TabIndex = 48;
            this.label_DateEnd.Text = "End:";
            // 
            // label_DateStart
            // 
            this.label_DateStart.AutoSize = true;
            this.label_DateStart.Location = new System.Drawing.Point(8, 40);
            this.label_DateStart.Name = "label_DateStart";
            this.label_DateStart.Size = new System.Drawing.Size(58, 13);
            this.label_DateStart.TabIndex = 0;
            this.label_DateStart.Text = "Date Start:";
            // 
            // groupBox_InputData
            // 
            this.groupBox_InputData.Controls.Add(this.radioButton_Sel);
            this.groupBox_InputData.Controls.Add(this.radioButton_All);
            this.groupBox_InputData.Location = new System.Drawing.Point(11, 163);
            this.groupBox_InputData.Name = "groupBox_InputData";
            this.groupBox_InputData.Size = new System.Drawing.Size(415, 47);
            this.groupBox_InputData.TabIndex = 3;
            this.groupBox_InputData.TabStop = false;
            this.groupBox_InputData.Text = "Input data to remain in output file is taken from";
            // 
            // radioButton_Sel
            // 
            this.radioButton_Sel.AutoSize = true;
            this.radioButton_Sel.Location = new System.Drawing.Point(170, 19);
            this.radioButton_Sel.Name = "radioButton_Sel";
            this.radioButton_Sel.Size = new System.Drawing.Size(149, 17);
            this.radioButton_Sel.TabIndex = 2;
            this.radioButton_Sel.Text = "Selected input data period";
            this.radioButton_Sel.UseVisualStyleBackColor = true;
            this.radioButton_Sel.CheckedChanged += new System.EventHandler(this.radioButton_Sel_CheckedChanged);
            // 
            // radioButton_All
            // 
            this.radioButton_All.AutoSize = true;
            this.radioButton_All.Checked = true;
            this.radioButton_All.Location = new System.Drawing.Point(11, 19);
            this.radioButton_All.Name = "radioButton_All";
            this.radioButton_All.Size = new System.Drawing.Size(118, 17);
            this.radioButton_All.TabIndex = 1;
            this.radioButton_All.TabStop = true;
            this.radioButton_All.Text = "All input data period";
            this.radioButton_All.UseVisualStyleBackColor = true;
            this.radioButton_All.CheckedChanged += new System.EventHandler(this.radioButton_All_CheckedChanged);
            // 
            // FormExtend_dfs2_files_2012
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 425);
            this.Controls.Add(this.groupBox_InputData);
            this.Controls.Add(this.groupBox_DesiredOutputPeriod);
            this.Controls.Add(this.groupBox_InputDataPeriod);
            this.Controls.Add(this.groupBox_DataProcessing);
            this.Controls.Add(this.button_Write);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox_In);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(598, 464);
            this.MinimumSize = new System.Drawing.Size(598, 464);
            this.Name = "FormExtend_dfs2_files";
            this.Text = "Extend dfs2 Files";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormExtend_dfs2_files_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox_In.ResumeLayout(false);
            this.groupBox_In.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox_DataProcessing.ResumeLayout(false);
            this.groupBox_DataProcessing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_LI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_RA)).EndInit();
            this.groupBox_InputDataPeriod.ResumeLayout(false);
            this.groupBox_InputDataPeriod.PerformLayout();
            this.groupBox_DesiredOutputPeriod.ResumeLayout(false);
            this.groupBox_DesiredOutputPeriod.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_SkipTS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEyyyy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSyyyy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSmo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEmo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DSdd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_DEdd)).EndInit();
            this.groupBox_InputData.ResumeLayout(false);
            this.groupBox_InputData.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox_In;
        private System.Windows.Forms.Label label_PathIn;
        private System.Windows.Forms.TextBox textBox_NameIn;
        private System.Windows.Forms.Button button_FileIn;
        private System.Windows.Forms.Label label_NameIn;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.OpenFileDialog openFileDialog_FileIn;
        private System.Windows.Forms.Button button_Write;
        private System.Windows.Forms.GroupBox groupBox_DataProcessing;
        private System.Windows.Forms.GroupBox groupBox_InputDataPeriod;
        private System.Windows.Forms.ComboBox comboBox_DateTimeE;
        private System.Windows.Forms.Label label_DateTimeE;
        private System.Windows.Forms.ComboBox comboBox_DateTimeS;
        private System.Windows.Forms.Label label_DateTimeS;
        private System.Windows.Forms.NumericUpDown numericUpDown_RA;
        private System.Windows.Forms.Label label_RA;
        private System.Windows.Forms.CheckBox checkBox_RA;
        private System.Windows.Forms.CheckBox checkBox_LI;
        private System.Windows.Forms.GroupBox groupBox_DesiredOutputPeriod;
        private System.Windows.Forms.Label label_yearE;
        private System.Windows.Forms.Label label_monthE;
        private System.Windows.Forms.Label label_dayE;
        private System.Windows.Forms.NumericUpDown numericUpDown_DEyyyy;
        private System.Windows.Forms.NumericUpDown numericUpDown_DSyyyy;
        private System.Windows.Forms.NumericUpDown numericUpDown_DSmo;
        private System.Windows.Forms.NumericUpDown numericUpDown_DEmo;
        private System.Windows.Forms.NumericUpDown numericUpDown_DSdd;
        private System.Windows.Forms.NumericUpDown numericUpDown_DEdd;
        private System.Windows.Forms.Label label_yearS;
        private System.Windows.Forms.Label label_monthS;
        private System.Windows.Forms.Label label_dayS;
        private System.Windows.Forms.Label label_DateEnd;
        private System.Windows.Forms.Label label_DateStart;
        private System.Windows.Forms.Label label_LI;
        private System.Windows.Forms.NumericUpDown numericUpDown_LI;
        private System.Windows.Forms.GroupBox groupBox_InputData;
        private System.Windows.Forms.RadioButton radioButton_Sel;
        private System.Windows.Forms.RadioButton radioButton_All;
        private System.Windows.Forms.ComboBox comboBox_PathIn;
        private System.Windows.Forms.NumericUpDown numericUpDown_SkipTS;
        private System.Windows.Forms.Label label_SkipTS2;
        private System.Windows.Forms.Label label_SkipTS1;
    }
}
