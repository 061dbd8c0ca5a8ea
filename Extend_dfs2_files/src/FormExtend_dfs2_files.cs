/*
 * Drives a Windows form that reads a dfs2 grid time series and writes a copy covering a
 * user-chosen date range, reusing the input's time steps. Picking a file reads its header and
 * clones it into three output descriptors (extended, Julian day average, interpolated), which
 * later share the time axis built by ComputeTimeAxis. Writing runs in a fixed order. The optional
 * day-of-year average file is built first. The extended file comes next; its steps outside the
 * chosen input period are taken either cyclically from that period or from the average file. Last
 * comes an optional copy, read back from the extended file, with short no-data gaps filled by
 * linear interpolation. The _okChanging flag stops programmatic control updates from re-entering
 * the handlers that validate dates and reopen the file dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

namespace EvnoMex
{
    public partial class FormExtend_dfs2_files_2012 : Form
    {
        /// <summary>
        /// Passed to every WriteMatrix call together with the registration's full-functionality
        /// flag, and quoted as the N x N size in the notice each writer shows when the grid is
        /// wider or taller than this.
        /// </summary>
        const int _nMaxFree = 50; // Free version, only the first values will be saved
        /// <summary>
        /// Input descriptor; only its header is read when a file is picked, and its matrices are
        /// read during writing after ReadHeader reopens it.
        /// </summary>
        private DFS2_2016r _dfs2FileIn;
        /// <summary>
        /// Extended output descriptor; ComputeTimeAxis replaces its nT, dT and T before the file is
        /// created, and Create_interpolated_dfs2 reopens it to read the written steps back.
        /// </summary>
        private DFS2_2016r _dfs2FileOut;
        private DFS2_2016r _dfs2FileJD; // Julian Day Average modified dfs2 File
        private DFS2_2016r _dfs2FileOutInt; // Time interpolation
        /// <summary>
        /// Supplies the recent-folder list shown in comboBox_PathIn.
        /// </summary>
        private FilePathList _pathList;
        /// <summary>
        /// Set while code changes combo boxes or numeric boxes, so their change handlers do
        /// nothing; without it, loading a file would re-run the date clamping and selecting a path
        /// entry would reopen the file dialog.
        /// </summary>
        private bool _okChanging;
        /// <summary>
        /// Makes the 365-day warning appear at most once per session; later violations just clear
        /// the check box silently.
        /// </summary>
        private bool _ok365Displayed;
        /// <summary>
        /// FilePath slot 0 holds the executable folder, slot 1 the folder of the last chosen input
        /// file and slot 2 the toolbox folder, which is also the fallback start folder for the file
        /// dialog.
        /// </summary>
        Registration _currentRegistration;
        /// <summary>
        /// Counts write runs in nExecutions and records usage when the form closes.
        /// </summary>
        UsageTracking _UT;
        /// <summary>
        /// Opened per write run with the extended output's folder and name and closed at its end;
        /// it also receives the message written when the file dialog is cancelled.
        /// </summary>
        Log _logfile;

        /// <summary>
        /// Builds the controls, then creates empty descriptors so that handlers reading
        /// _dfs2FileIn.OkHeader have an object before any file is loaded, reads the license and
        /// fills the folder list. _okChanging stays true until the end, so selecting the first
        /// folder entry does not open the file dialog during construction.
        /// </summary>
        public FormExtend_dfs2_files_2012()
        {
            InitializeComponent();
            this.ActiveControl = button_FileIn;
            button_Write.Enabled = false;
            _dfs2FileIn = new DFS2_2016r();
            _dfs2FileOut = new DFS2_2016r();
            _dfs2FileJD = new DFS2_2016r();
            _dfs2FileOutInt = new DFS2_2016r();
            _okChanging = true;
            _ok365Displayed = false;

            // License File Part
            _currentRegistration = new Registration("Extend_dfs2_files");
            _currentRegistration.FilePath = new string[3];
            _currentRegistration.FilePath[0] = Path.GetDirectoryName(Application.ExecutablePath);
            _currentRegistration.FilePath[2] = Registration.GetGartenixToolboxPath();
            _UT = new UsageTracking(_currentRegistration.MacAddress, _currentRegistration.ToolName[0],
                                    _currentRegistration.FilePath[2]);
            _currentRegistration.VerifyCodeInFile();
            _logfile = new Log();

            _pathList = new FilePathList();
            updateComboBox_Path(_currentRegistration.FilePath[2]); // to store files opened
            _okChanging = false;

        }

        /// <summary>
        /// Re-reads the license file before showing the About box modally, so the box reflects the
        /// current registration.
        /// </summary>
        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // License File part
            _currentRegistration.VerifyCodeInFile();
            FormAbout aboutBox = new FormAbout(_currentRegistration, "Tool to Extend dfs2 Files");
            aboutBox.ShowDialog();
        }

        /// <summary>
        /// Replaces the folder list with the one updatePathList returns for filePath and selects
        /// its first entry; an empty list leaves the combo empty and unselected. Selecting an entry
        /// raises comboBox_PathIn_SelectedIndexChanged, so callers keep _okChanging true around
        /// this call.
        /// </summary>
        private void updateComboBox_Path(string filePath)
        {
            comboBox_PathIn.Items.Clear();
            if (_pathList.updatePathList(filePath).Length > 0)
            {
                comboBox_PathIn.Items.AddRange(_pathList.updatePathList(filePath));
                if (_pathList.maxWidth > 0) comboBox_PathIn.DropDownWidth = _pathList.maxWidth;
                comboBox_PathIn.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Lets the user pick an input file, reads its header, and prepares from its time axis the
        /// three output descriptors, the period combos and the date boxes.
        /// comboBox_PathIn_SelectedIndexChanged also calls it with null arguments. The Write button
        /// and period combos end up enabled only when a header is loaded.
        /// </summary>
        private void button_FileIn_Click(object sender, EventArgs e)
        {
            // Held true for the whole method so that the many programmatic control changes below
            // do not trigger their validation handlers.
            _okChanging = true;
            string fileNameWE, fileExtension; // File name without extension
            int j, jSel;
            // Starts the dialog in the selected recent folder, otherwise in the toolbox folder;
            // when neither applies the dialog keeps its previous folder.
            if (comboBox_PathIn.SelectedIndex >= 0 && comboBox_PathIn.Items.Count > 0)
            {
                openFileDialog_FileIn.InitialDirectory = comboBox_PathIn.Items[comboBox_PathIn.SelectedIndex].ToString();
            }
            else if (_currentRegistration.FilePath[2] != null)
            {
                openFileDialog_FileIn.InitialDirectory = _currentRegistration.FilePath[2];
            }

            // Reuses the name currently shown, otherwise offers the *.dfs2 pattern, which is the
            // case after a folder change clears the name.
            openFileDialog_FileIn.FileName = ((textBox_NameIn.Text.Length > 0) ? textBox_NameIn.Text : "*.dfs2");
            toolStripStatusLabel1.Text = "Opening dfs2 file ...";
            openFileDialog_FileIn.DefaultExt = ".dfs2";
            if (openFileDialog_FileIn.ShowDialog() != DialogResult.Cancel)
            {
                textBox_NameIn.Text = Path.GetFileName(openFileDialog_FileIn.FileName);
                _dfs2FileIn.FileName = textBox_NameIn.Text;
                _dfs2FileIn.FilePath = Path.GetDirectoryName(openFileDialog_FileIn.FileName);
                _currentRegistration.FilePath[1] = _dfs2FileIn.FilePath;
                // Previously opened dfs2 files are closed before the new header is read.
                CloseAll_dfs2_files();

                _dfs2FileIn.ReadHeader(true,false);
                if (_dfs2FileIn.OkHeader)
                {
                    // The outputs start as clones of the input header; ComputeTimeAxis later
                    // replaces their time axis, and they are renamed just below.
                    _dfs2FileOut = _dfs2FileIn.Clone();
                    _dfs2FileJD = _dfs2FileIn.Clone();
                    _dfs2FileOutInt = _dfs2FileIn.Clone();
                    if (_dfs2FileOut.FileName != null)
                    {
                        // Names derive from the input name: rain.dfs2 gives rain_extended.dfs2,
                        // rain_JulianDay.dfs2 and rain_interpolated.dfs2.
                        fileNameWE = Path.GetFileNameWithoutExtension(_dfs2FileIn.FileName);
                        fileExtension = Path.GetExtension(_dfs2FileIn.FileName);
                        _dfs2FileOut.FileName = fileNameWE + "_extended" + fileExtension;
                        _dfs2FileJD.FileName = fileNameWE + "_JulianDay" + fileExtension;
                        _dfs2FileOutInt.FileName = fileNameWE + "_interpolated" + fileExtension;
                    }
                    comboBox_DateTimeS.Items.Clear();
                    comboBox_DateTimeE.Items.Clear();
                    // The drop-down shows at most 10 rows, and fewer when the file has fewer time
                    // steps.
                    comboBox_DateTimeS.MaxDropDownItems = 10; // Max drop down items in combo box
                    comboBox_DateTimeE.MaxDropDownItems = 10;
                    if (_dfs2FileIn.nT < 10)
                    {
                        comboBox_DateTimeS.MaxDropDownItems = _dfs2FileIn.nT;
                        comboBox_DateTimeE.MaxDropDownItems = _dfs2FileIn.nT;
                    }
                    // Both combos list every input time step, so a combo index equals the input
                    // time-step index used by the writers.
                    for (j = 0; j < _dfs2FileIn.nT; j++)
                    {
                        comboBox_DateTimeS.Items.Add(_dfs2FileIn.T[j].ToString(CultureInfo.CurrentCulture));
                        comboBox_DateTimeE.Items.Add(_dfs2FileIn.T[j].ToString(CultureInfo.CurrentCulture));
                    }
                    // By default the selection spans the whole input, and the desired output
                    // period starts as the input's first and last dates.
                    comboBox_DateTimeS.SelectedIndex = 0;
                    jSel = _dfs2FileIn.nT - 1;
                    comboBox_DateTimeE.SelectedIndex = jSel;
                    numericUpDown_DSyyyy.Value = _dfs2FileIn.T[0].Year;
                    numericUpDown_DSmo.Value = _dfs2FileIn.T[0].Month;
                    numericUpDown_DSdd.Value = _dfs2FileIn.T[0].Day;
                    numericUpDown_DEyyyy.Value = _dfs2FileIn.T[jSel].Year;
                    numericUpDown_DEmo.Value = _dfs2FileIn.T[jSel].Month;
                    numericUpDown_DEdd.Value = _dfs2FileIn.T[jSel].Day;
                    // Re-applies the 365-day rule to the new period, since the average check box
                    // may still be checked from a previous file.
                    checkBox_RA_CheckedChanged(null, null);
                    toolStripStatusLabel1.Text = "Input dfs2 file read successfully";
                }
                else
                {
                    // An unreadable header clears both the shown and the stored file name and
                    // reports the failure in the status bar.
                    textBox_NameIn.Text = "";
                    _dfs2FileIn.FileName = textBox_NameIn.Text;
                    toolStripStatusLabel1.Text = "Input dfs2 file not read";
                }
                // Refreshes the folder list for the chosen folder and selects its first entry,
                // still under _okChanging.
                updateComboBox_Path(_dfs2FileIn.FilePath);
            }
            else
            {
                // On cancel, the earlier file counts as loaded only if its stored name and folder
                // still match the text box and the selected folder, ignoring case. After a folder
                // change has cleared the name they no longer match, so writing is disabled.
                _logfile.WriteLine("Canceled. Input dfs2 file not read.");
                if (_dfs2FileIn.FileName != null && _dfs2FileIn.FileName.Equals(textBox_NameIn.Text,
                                                                                StringComparison.OrdinalIgnoreCase)
                    && _dfs2FileIn.FilePath != null && _dfs2FileIn.FilePath.Equals(
                        comboBox_PathIn.Items[comboBox_PathIn.SelectedIndex].ToString(),
                        StringComparison.OrdinalIgnoreCase))
                    _dfs2FileIn.OkHeader = true; // In case user canceled, olf file is still loaded
                else _dfs2FileIn.OkHeader = false;
                if (!_dfs2FileIn.OkHeader) toolStripStatusLabel1.Text = "Input dfs2 file not read.";
                else toolStripStatusLabel1.Text = "";
            }
            // Period selection and writing are possible only with a loaded header.
            comboBox_DateTimeS.Enabled = _dfs2FileIn.OkHeader;
            comboBox_DateTimeE.Enabled = _dfs2FileIn.OkHeader;
            button_Write.Enabled = _dfs2FileIn.OkHeader;
            _okChanging = false;
        }

        /// <summary>
        /// Runs the whole write. It builds the output time axis and reopens the input, then creates
        /// the average file if requested. It creates the extended file if that succeeded or was not
        /// requested, and creates the interpolated file only after a successful extended file. The
        /// form is disabled meanwhile so settings cannot change mid-run.
        /// </summary>
        private void button_Write_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            _logfile.Open(_dfs2FileOut.FilePath, _dfs2FileOut.FileName, "Log file created by Extend_dfs2_files.exe");
            _logfile.WriteLine("Input dfs2 file parameters:");
            _logfile.WriteLine(label_NameIn.Text + " " + textBox_NameIn.Text);
            _logfile.WriteLine(label_PathIn.Text + " " + _dfs2FileIn.FilePath);

            // Must run first, because every writer below uses the nT, dT and T that it sets on the
            // output descriptors.
            ComputeTimeAxis(true);
            bool okRA = true;
            // Reopens the input for reading matrices; it is closed again after the writers finish.
            _dfs2FileIn.ReadHeader(false,false);
            if (checkBox_RA.Checked) okRA = Create_RA_dfs2();
            if (okRA) okRA = Create_extended_dfs2();
            if (okRA && checkBox_LI.Checked) Create_interpolated_dfs2();
            _dfs2FileIn.Close();
            _logfile.Close(true);

            _UT.nExecutions++;

            this.Enabled = true;
        }

        /// <summary>
        /// Builds a day-of-year average. Each selected input step is split between two neighbouring
        /// days of a 366-day leap-year calendar. The per-day sums are smoothed by a circular moving
        /// window and averaged, then sampled at every output time into the _JulianDay file, which
        /// Create_extended_dfs2 reads for steps outside the selected period. Returns false only
        /// when the file cannot be created.
        /// </summary>
        private bool Create_RA_dfs2()
        {
            toolStripStatusLabel1.Text = "Creating Julian Day average file ...";
            // Lets the status label repaint before the long loops.
            Application.DoEvents();
            const int nSum = 366; // Number of dates in Julian Day without repeating 31/12
            double[] JDnSum = new double[nSum];
            DateTime[] TnSum = new DateTime[nSum];
            int jSum, iJD;
            float[, , ,] matSum;
            float[, , ,] countSum;
            double[] jD; // Julian days of _dfs2FileIn.T
            int j, i;
            double indJD;
            int jInd, jInd1;
            float whgt, whgt1;
            int k, kk;
            float whgt_cumSum;
            int hwModif;
            int p, q, jSum1;
            float[, , ,] matSumRA;
            float[, , ,] countSumRA;
            int ii;
            DateTime t;

            // Day bins are centred at noon, so bin n stands for noon of day n of 2004 counting
            // from 0; the 366 bins include 29 February.
            TnSum[0] = new DateTime(2004, 1, 1, 12, 0, 0); // use 2004 => leap year (Feb 29) is include
            for (jSum = 1; jSum < nSum; jSum++) TnSum[jSum] = TnSum[jSum - 1].AddDays(1);


            
            jSum = 0;
            // Counts every progress increment below: the selected steps, two passes over the 366
            // days, the static items and the output steps, so the bar ends at 100.
            int totalnumberofsteps = comboBox_DateTimeE.SelectedIndex - comboBox_DateTimeS.SelectedIndex + 1 + 2 * nSum + _dfs2FileJD.nT + _dfs2FileJD.nIs;

            _logfile.WriteLine("Find sum and count for each Julian Day ...");

            // Sums and weights per day, item, row and column; new float arrays start at zero.
            matSum = new float[nSum, _dfs2FileJD.nI, _dfs2FileJD.nY, _dfs2FileJD.nX];
            countSum = new float[nSum, _dfs2FileJD.nI, _dfs2FileJD.nY, _dfs2FileJD.nX];

            // Julian days come from Math1D.Date2JulianDay; subtracting 0.5 below shifts them onto
            // the noon-centred bins.
            jD = Math1D.Date2JulianDay(_dfs2FileIn.T);
            for (j = comboBox_DateTimeS.SelectedIndex; j <= comboBox_DateTimeE.SelectedIndex; j++)
            {
                _dfs2FileIn.kT = j;
                // Linear split between the bins on either side: indJD 10.25 gives bin 10 weight
                // 0.75 and bin 11 weight 0.25. An integer indJD hits the same bin twice with
                // weight 1 each, which doubles both sum and weight and leaves the average
                // unchanged.
                indJD = jD[j] - 0.5;
                jInd = (int)Math.Floor(indJD);
                whgt = 1 + jInd - (float)indJD;
                jInd1 = (int)Math.Ceiling(indJD);
                whgt1 = 1 - jInd1 + (float)indJD;
                // Indices off either end wrap around the calendar: -1 becomes 365 and 366 becomes
                // 0.
                if (jInd < 0) jInd = nSum - 1;
                if (jInd1 > nSum - 1) jInd1 = 0;

                for (i = 0; i < _dfs2FileIn.nI; i++)
                {
                    _dfs2FileIn.kI = i;
                    _dfs2FileIn.ReadMatrix();
                    if (_dfs2FileIn.OkValues)
                    {
                        for (p = 0; p < _dfs2FileIn.nY; p++)
                        {
                            // Cells equal to NoDataValue add neither value nor weight, so missing
                            // data does not pull the averages towards zero.
                            for (q = 0; q < _dfs2FileIn.nX; q++)
                                if (_dfs2FileIn.Values[p, q] != _dfs2FileIn.NoDataValue)
                                {
                                    matSum[jInd, i, p, q] += (float)(whgt * _dfs2FileIn.Values[p, q]);
                                    countSum[jInd, i, p, q] += (float)whgt;
                                    matSum[jInd1, i, p, q] += (float)(whgt1 * _dfs2FileIn.Values[p, q]);
                                    countSum[jInd1, i, p, q] += (float)whgt1;
                                }
                        }
                    }
                }
                jSum++;
                toolStripProgressBar1.Value = (jSum * 100) / totalnumberofsteps;
            }

            _logfile.WriteLine("Make sum and count over moving window ...");
            // Half width in days from the form: 0 keeps each day alone, and 3 sums 7 days. The
            // designer caps it at 200, below 366, so a single wrap per side suffices.
            hwModif = (int)Math.Round(numericUpDown_RA.Value);
            matSumRA = new float[nSum, _dfs2FileJD.nI, _dfs2FileJD.nY, _dfs2FileJD.nX];
            countSumRA = new float[nSum, _dfs2FileJD.nI, _dfs2FileJD.nY, _dfs2FileJD.nX];
            for (iJD = 0; iJD < nSum; iJD++) // Julian days
            {
                for (kk = -hwModif; kk <= hwModif; kk++) // Modify half-width
                {
                    // Circular window: for day 1 and half width 3, kk = -3 gives day -2, which
                    // wraps to 364.
                    jSum1 = iJD + kk;
                    if (jSum1 < 0) jSum1 += nSum;
                    else if (jSum1 > nSum - 1) jSum1 -= nSum;
                    for (i = 0; i < _dfs2FileJD.nI; i++)
                    {
                        for (p = 0; p < _dfs2FileJD.nY; p++)
                        {
                            for (q = 0; q < _dfs2FileJD.nX; q++)
                            {
                                matSumRA[iJD, i, p, q] += matSum[jSum1, i, p, q];
                                countSumRA[iJD, i, p, q] += countSum[jSum1, i, p, q];
                            }
                        }
                    }
                }
                jSum++;
                toolStripProgressBar1.Value = (jSum * 100) / totalnumberofsteps;
            }

            _logfile.WriteLine("Make average ...");
            for (iJD = 0; iJD < nSum; iJD++) // Julian days
            {
                for (i = 0; i < _dfs2FileJD.nI; i++)
                {
                    for (p = 0; p < _dfs2FileJD.nY; p++)
                    {
                        for (q = 0; q < _dfs2FileJD.nX; q++)
                        {
                            // Days with zero total weight keep a zero sum; the writing loop tests
                            // the weight, not the value, to tell them apart.
                            if (countSumRA[iJD, i, p, q] > 0)
                                matSumRA[iJD, i, p, q] /= countSumRA[iJD, i, p, q];
                        }
                    }
                }
                jSum++;
                toolStripProgressBar1.Value = (jSum * 100) / totalnumberofsteps;
            }

            // Static items are copied first, and the file is reopened through the builder before
            // the dynamic items are written; the other two writers follow the same sequence.
            if (_dfs2FileJD.CreateEmptyFile("Julian Day Average from " + _dfs2FileIn.FileName,
                                             "Extending dfs2 files", 0, false, false))
            {
                for (i = 0; i < _dfs2FileIn.nIs; i++)
                {
                    // Static items follow the nI dynamic items in the item index, so static item i
                    // is read at nI + i.
                    _dfs2FileIn.kI = _dfs2FileIn.nI + i;
                    _dfs2FileIn.ReadMatrix();
                    _dfs2FileJD.kI = _dfs2FileIn.kI;
                    _dfs2FileJD.Values = _dfs2FileIn.Values;
                    _dfs2FileJD.OkValues = _dfs2FileIn.OkValues;
                    _dfs2FileJD.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                    jSum++;
                    toolStripProgressBar1.Value = (jSum * 100) / totalnumberofsteps;
                }
                _dfs2FileJD.Dfs2File = _dfs2FileJD.Builder.GetFile(); // Static items are written => Rewrite file

                _logfile.WriteLine("Writing dynamic items ...");
                // A fresh buffer, because Values was last set to the input descriptor's array
                // while copying static items, and writing into that array would alter it.
                _dfs2FileJD.Values = new float[_dfs2FileJD.nY, _dfs2FileJD.nX];
                _dfs2FileJD.OkValues = true;
                for (k = 0; k < _dfs2FileJD.nT; k++)
                {
                    _dfs2FileOut.kT = k;
                    // Each output time is moved into 2004 and measured from the first bin. 1 March
                    // 00:00 gives 59.5 days, half from bin 59 and half from bin 60. 31 December
                    // 18:00 gives 365.25, split 0.75 to bin 365 and, after wrapping, 0.25 to bin
                    // 0.
                    t = new DateTime(2004, _dfs2FileOut.T[k].Month, _dfs2FileOut.T[k].Day, _dfs2FileOut.T[k].Hour,
                                     _dfs2FileOut.T[k].Minute, _dfs2FileOut.T[k].Second);
                    indJD = t.Subtract(TnSum[0]).TotalDays;
                    jInd = (int)Math.Floor(indJD);
                    whgt = 1 + jInd - (float)indJD;
                    jInd1 = (int)Math.Ceiling(indJD);
                    whgt1 = 1 - jInd1 + (float)indJD;
                    if (jInd < 0) jInd = nSum - 1;
                    if (jInd1 > nSum - 1) jInd1 = 0;
                    for (ii = 0; ii < _dfs2FileIn.nI; ii++)
                    {
                        _dfs2FileJD.kI = ii;
                        for (p = 0; p < _dfs2FileJD.nY; p++)
                        {
                            for (q = 0; q < _dfs2FileJD.nX; q++)
                            {
                                // A bin's weight counts only if that bin had data, and the value
                                // is renormalised by the weights used. A cell with one empty
                                // neighbour bin therefore takes the other bin's average, and one
                                // with both empty gets NoDataValue.
                                if (countSumRA[jInd, ii, p, q] > 0)
                                {
                                    whgt_cumSum = whgt;
                                    _dfs2FileJD.Values[p, q] = matSumRA[jInd, ii, p, q] * whgt;
                                }
                                else
                                {
                                    whgt_cumSum = 0;
                                    _dfs2FileJD.Values[p, q] = 0;
                                }
                                if (countSumRA[jInd1, ii, p, q] > 0)
                                {
                                    whgt_cumSum += whgt1;
                                    _dfs2FileJD.Values[p, q] += matSumRA[jInd1, ii, p, q] * whgt1;
                                }
                                if (whgt_cumSum > 0) _dfs2FileJD.Values[p, q] /= whgt_cumSum;
                                else _dfs2FileJD.Values[p, q] = _dfs2FileJD.NoDataValue;
                            }
                        }
                        _dfs2FileJD.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                    }
                    jSum++;
                    toolStripProgressBar1.Value = (jSum * 100) / totalnumberofsteps;
                }

                _dfs2FileJD.Dfs2File.Close();
                _logfile.WriteLine("Successful attempt to create Julian day averaged file " + _dfs2FileJD.FileName);
                toolStripStatusLabel1.Text = "Julian day averaged file created.";
                // The notice appears only without full functionality and when the grid exceeds
                // _nMaxFree in either direction.
                if (!_currentRegistration.OkFullFunctionality && (_dfs2FileJD.nX > _nMaxFree ||
                    _dfs2FileJD.nY > _nMaxFree))
                {
                    MessageBox.Show("Only the first " + _nMaxFree.ToString("0") + "x" + _nMaxFree.ToString("0") +
                                    " values were saved.", "Trial version notification", MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                }
                return true;
            }
            // Reached only when CreateEmptyFile fails; the caller then skips the extended and
            // interpolated files.
            _logfile.WriteLine("Failed attempt to create file " + _dfs2FileJD.FileName);
            _logfile.WriteLine("In " + _dfs2FileJD.FilePath);
            toolStripStatusLabel1.Text = "Failed attempt to create file.";
            return false;
        }

        /// <summary>
        /// Writes the extended file step by step. Each output step maps to an input step by a fixed
        /// offset and stride. Steps outside the usable input period are wrapped cyclically into the
        /// selected period, or, with the Julian day option, read from the average file at the same
        /// output index. Returns false only when the file cannot be created.
        /// </summary>
        private bool Create_extended_dfs2()
        {
            toolStripStatusLabel1.Text = "Creating extended file ...";
            Application.DoEvents();
            int n1, j, totalnumberofsteps, nS, nE;
            bool ok;
            int numberofstepsinInputfile;
            int i;
            // Reopens for reading the average file that Create_RA_dfs2 wrote.
            if (checkBox_RA.Checked) _dfs2FileJD.ReadHeader(false, false);
            _currentRegistration.VerifyCodeInFile(); // Re-read license file
            if (_dfs2FileOut.CreateEmptyFile("Output from extending " + _dfs2FileIn.FileName, "Extending dfs2 files", 0,
                                              false, false))
            {
                // Offset in input steps between the first output time and the first input time:
                // daily input from 2000-01-01 with output from 1998-01-01 gives n1 = -730.
                // ComputeTimeAxis aligns output times with the input step grid, so the division
                // comes out whole.
                n1 = (int)Math.Round(_dfs2FileOut.T[0].Subtract(_dfs2FileIn.T[0]).TotalSeconds / _dfs2FileIn.dT);
                j = 0;
                // One progress increment per item and output step, plus one per static item.
                totalnumberofsteps = _dfs2FileOut.nI * _dfs2FileOut.nT + _dfs2FileOut.nIs;

                for (i = 0; i < _dfs2FileIn.nIs; i++)
                {
                    _dfs2FileIn.kI = _dfs2FileIn.nI + i;
                    _dfs2FileIn.ReadMatrix();
                    _dfs2FileOut.kI = _dfs2FileIn.kI;
                    _dfs2FileOut.Values = _dfs2FileIn.Values;
                    _dfs2FileOut.OkValues = _dfs2FileIn.OkValues;
                    _dfs2FileOut.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                    j++;
                    toolStripProgressBar1.Value = j*100/totalnumberofsteps;
                }

                _dfs2FileOut.Dfs2File = _dfs2FileOut.Builder.GetFile(); // Static items are written => Rewrite file
                for (i = 0; i < _dfs2FileOut.nT; i++)
                {
                    // Output step i maps to input step i*(1+skip)+n1, so with skip 1 and n1 =
                    // -730, output step 400 reads input step 70.
                    _dfs2FileIn.kT = i*(1 + (int) numericUpDown_SkipTS.Value) + n1;
                    _dfs2FileOut.kT = i;
                    _dfs2FileJD.kT = i;

                    // A step is usable if it lies inside the whole input (All) or inside the
                    // selected combo range (Selected).
                    ok = radioButton_All.Checked ? (0 <= _dfs2FileIn.kT && _dfs2FileIn.kT < _dfs2FileIn.nT) : 
                                                    (comboBox_DateTimeS.SelectedIndex <= _dfs2FileIn.kT && 
                                                    _dfs2FileIn.kT <= comboBox_DateTimeE.SelectedIndex);
                    if (!ok && !checkBox_RA.Checked) // Extend time file
                    {
                        // Without the average file, out-of-range steps are wrapped into the
                        // selected period of N = E - S + 1 steps, counting from the edge that was
                        // crossed.
                        numberofstepsinInputfile = comboBox_DateTimeE.SelectedIndex - comboBox_DateTimeS.SelectedIndex + 1;
                        nS = radioButton_All.Checked ? 0 : comboBox_DateTimeS.SelectedIndex; // Steps before nS are wrapped into the period
                        nE = radioButton_All.Checked ? _dfs2FileIn.nT : comboBox_DateTimeE.SelectedIndex + 1; // and so are steps from nE on
                        // Example with Selected, S = 10 and E = 374 (N = 365): step 5 becomes 5 -
                        // 10 = -5, then 360, then 370, and step 375 becomes 0, then 10. With All
                        // the edges are 0 and nT, but the result still lands in S..E.
                        if (_dfs2FileIn.kT < nS)
                        {
                            _dfs2FileIn.kT -= nS;
                            while (_dfs2FileIn.kT < 0) _dfs2FileIn.kT += numberofstepsinInputfile;
                            _dfs2FileIn.kT += comboBox_DateTimeS.SelectedIndex;
                        }
                        else
                        {
                            if (_dfs2FileIn.kT >= nE)
                            {
                                _dfs2FileIn.kT -= nE;
                                while (_dfs2FileIn.kT >= numberofstepsinInputfile)
                                    _dfs2FileIn.kT -= numberofstepsinInputfile;
                                _dfs2FileIn.kT += comboBox_DateTimeS.SelectedIndex;
                            }
                        }
                        ok = true;
                    }
                    // The log line names the source: either the mapped input step or the average
                    // file at the same output index.
                    if (ok) _logfile.WriteLine("Copying time step " + i.ToString("0") + " on " +
                        _dfs2FileOut.T[i].ToShortDateString() + " from previous " + _dfs2FileIn.kT.ToString("0") +
                        " on " + _dfs2FileIn.T[_dfs2FileIn.kT].ToShortDateString() + " ...");
                    else
                        _logfile.WriteLine("Copying time step " + i.ToString("0") + " on " + _dfs2FileOut.T[i].ToShortDateString() + 
                                           " from Julian Day Average on " + _dfs2FileJD.T[_dfs2FileJD.kT].ToShortDateString() + " ...");
                    for (int ii = 0; ii < _dfs2FileIn.nI; ii++)
                    {
                        _dfs2FileOut.kI = ii;
                        if (ok)
                        {
                            _dfs2FileIn.kI = ii;
                            _dfs2FileIn.ReadMatrix();
                            // Reference assignment: the output writes the very array just read
                            // from the input.
                            _dfs2FileOut.Values = _dfs2FileIn.Values;
                            _dfs2FileOut.OkValues = _dfs2FileIn.OkValues;
                        }
                        else
                        {
                            // Out-of-range steps read the average matrix at output index i, since
                            // the average file shares the output time axis; these values are
                            // always marked valid.
                            _dfs2FileJD.kI = ii;
                            _dfs2FileJD.ReadMatrix(); // Read from Julian Day average
                            _dfs2FileOut.Values = _dfs2FileJD.Values;
                            _dfs2FileOut.OkValues = true;
                        }
                        _dfs2FileOut.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                        j++;
                        toolStripProgressBar1.Value = j*100/totalnumberofsteps;
                    }
                }

                _dfs2FileOut.Close();
                // The average file is closed only when it was reopened for reading above.
                if (checkBox_RA.Checked) _dfs2FileJD.Close();
                _logfile.WriteLine("Successful attempt to create file " + _dfs2FileOut.FileName);
                toolStripStatusLabel1.Text = "Extended file created.";
                if (!_currentRegistration.OkFullFunctionality && (_dfs2FileOut.nX > _nMaxFree ||
                    _dfs2FileOut.nY > _nMaxFree))
                {
                    MessageBox.Show("Only the first " + _nMaxFree.ToString("0") + "x" + _nMaxFree.ToString("0") +
                                    " values were saved.", "Trial version notification", MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                }
                return true;
            }
            _logfile.WriteLine("Failed attempt to create file " + _dfs2FileOut.FileName);
            _logfile.WriteLine("In " + _dfs2FileOut.FilePath);
            toolStripStatusLabel1.Text = "Failed attempt to create file.";
            return false;
        }

        /// <summary>
        /// Reopens the extended file and loads all its dynamic values into memory. Runs of
        /// NoDataValue no longer than the gap limit are filled by linear interpolation between the
        /// valid values on either side. The result is written with the input's static items to the
        /// _interpolated file, even when no gap qualifies, in which case it is a plain copy.
        /// Returns false only when the file cannot be created.
        /// </summary>
        private bool Create_interpolated_dfs2() // Time linear interpolation
        {
            toolStripStatusLabel1.Text = "Interpolating missing data ...";
            Application.DoEvents();
            int j, i, totalnumberofsteps, j1, gap, jj;
            bool ok;
            int jsel;
            int p, q;
            float slope;
            _dfs2FileOut.ReadHeader(false,false); // to set T in dfs2FileOut
            _currentRegistration.VerifyCodeInFile();
            // To detect gaps
            jsel = 0;
            // Progress counts: one per output step when detecting, one per dynamic item when
            // interpolating or skipping, one per static item, and one per output step when
            // writing.
            totalnumberofsteps = 2 * _dfs2FileOut.nT + _dfs2FileIn.nIs + _dfs2FileOut.nI;
            // Per cell, the length of the current run of missing values. valuesAux below keeps
            // every value of the extended file in memory, nT x nI x nY x nX floats.
            int[, ,] gapDetector = new int[_dfs2FileOut.nI, _dfs2FileOut.nY, _dfs2FileOut.nX];
            ok = false;
            // To interpolate
            float[, , , ] valuesAux = new float[_dfs2FileOut.nT,_dfs2FileOut.nI,_dfs2FileOut.nY,_dfs2FileOut.nX];
            string mssge = "Detecting missing data to be interpolated ...";
            _logfile.WriteLine(mssge);
            toolStripStatusLabel1.Text = mssge;
            // Gap limit in output steps: 5 days with a 3600 s step gives 120.
            gap = (int) Math.Round(((double) numericUpDown_LI.Value)*86400/_dfs2FileOut.dT);
            for (j = 0; j < _dfs2FileOut.nT; j++)
            {
                _dfs2FileOut.kT = j;
                for (i = 0; i < _dfs2FileOut.nI; i++)
                {
                    _dfs2FileOut.kI = i;
                    _dfs2FileOut.ReadMatrix();
                    for (p = 0; p < _dfs2FileOut.nY; p++)
                    {
                        for (q = 0; q < _dfs2FileOut.nX; q++)
                        {
                            valuesAux[j,i,p,q] = _dfs2FileOut.Values[p,q];
                            if (_dfs2FileOut.Values[p,q] != _dfs2FileOut.NoDataValue)
                            {
                                // A gap qualifies only when a valid value precedes and follows it.
                                // For valid, missing, missing, valid, the counter is 2 at step 3
                                // and 3 - 2 > 0, whereas a run starting at step 0 gives j -
                                // counter = 0 and is ignored. Runs still open at the last step
                                // never end, so they are not counted.
                                if (gapDetector[i,p,q] > 0 && j - gapDetector[i,p,q] > 0) // 2 values without gaps
                                {
                                    if (gapDetector[i,p,q] <= gap) ok = true;
                                }
                                gapDetector[i,p,q] = 0;
                            }
                            else gapDetector[i, p, q]++;
                        }
                    }
                }
                jsel++;
                toolStripProgressBar1.Value = (jsel*100)/totalnumberofsteps;
            }

            // Without any qualifying gap the interpolation pass is skipped, but its share of
            // progress is still added.
            if (!ok)
            {
                mssge = "No gaps detected in data => Linear interpolation is not needed!";
                _logfile.WriteLine(mssge);
                toolStripStatusLabel1.Text = mssge;
                jsel += _dfs2FileOut.nI;
                toolStripProgressBar1.Value = (jsel * 100) / totalnumberofsteps;
            }
            else
            {
                mssge = "  Conducting interpolation ...";
                _logfile.WriteLine(mssge);
                toolStripStatusLabel1.Text = mssge;
                for (i = 0; i < _dfs2FileOut.nI; i++)
                {
                    for (p = 0; p < _dfs2FileOut.nY; p++)
                    {
                        for (q = 0; q < _dfs2FileOut.nX; q++)
                        {
                            // Starting the last valid index at nT - 1 keeps j - j1 non-positive
                            // until the first valid value, so leading missing values stay missing.
                            j1 = _dfs2FileOut.nT - 1; // Values Out start at last time
                            for (j = 0; j < _dfs2FileOut.nT; j++)
                            {
                                if (valuesAux[j, i, p, q] != _dfs2FileOut.NoDataValue)
                                {
                                    // Fills only when at least one step is missing and the missing
                                    // count is within the limit: valid 10 at step 2 and 16 at step
                                    // 5 give slope 2, so steps 3 and 4 become 12 and 14. Longer
                                    // runs stay NoDataValue.
                                    if (j - j1 > 1 && j - j1 - 1 <= gap)
                                    {
                                        slope = (valuesAux[j, i, p, q] - valuesAux[j1, i, p, q]) / (j - j1);
                                        for (jj = j1 + 1; jj < j; jj++)
                                        {
                                            valuesAux[jj, i, p, q] = slope * (jj - j1) + valuesAux[j1, i, p, q];
                                        }
                                    }
                                    j1 = j;
                                }
                            }
                        }
                    }
                    jsel++;
                    toolStripProgressBar1.Value = (jsel * 100) / totalnumberofsteps;
                }
            }
            // Create output file for interpolated data
            mssge = "  Write interpolated values ...";
            _logfile.WriteLine(mssge);
            toolStripStatusLabel1.Text = mssge;
            if (_dfs2FileOutInt.CreateEmptyFile("Output from extending " + _dfs2FileIn.FileName, 
                                                 "Extending dfs2 files", 0, false, false))
            {
                // Write static items
                for (i = 0; i < _dfs2FileIn.nIs; i++)
                {
                    _dfs2FileIn.kI = _dfs2FileIn.nI + i;
                    _dfs2FileIn.ReadMatrix();
                    _dfs2FileOutInt.kI = _dfs2FileIn.kI;
                    _dfs2FileOutInt.Values = _dfs2FileIn.Values;
                    _dfs2FileOutInt.OkValues = _dfs2FileIn.OkValues;
                    _dfs2FileOutInt.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                    jsel++;
                    toolStripProgressBar1.Value = (jsel * 100) / totalnumberofsteps;
                }
                _dfs2FileOutInt.Dfs2File = _dfs2FileOutInt.Builder.GetFile(); // Rewrite static items

                // A new buffer, because Values was last set to the input's array while copying
                // static items.
                _dfs2FileOutInt.Values = new float[_dfs2FileOutInt.nY,_dfs2FileOutInt.nX];
                for (j = 0; j < _dfs2FileOut.nT; j++)
                {
                    _dfs2FileOutInt.kT = j;
                    for (i = 0; i < _dfs2FileOut.nI; i++)
                    {
                        _dfs2FileOutInt.kI = i;
                        for (p = 0; p < _dfs2FileOutInt.nY; p++)
                        {
                            for (q = 0; q < _dfs2FileOutInt.nX; q++)
                                _dfs2FileOutInt.Values[p,q] = valuesAux[j,i,p,q];
                        }
                        _dfs2FileOutInt.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
                    }
                    jsel++;
                    toolStripProgressBar1.Value = (jsel * 100) / totalnumberofsteps;
                }
                mssge = "Linear interpolation completed.";
                _logfile.WriteLine(mssge);
                toolStripStatusLabel1.Text = mssge;

                _dfs2FileOutInt.Close();
                _dfs2FileOut.Close(); // To update EUMUnit
                _logfile.WriteLine("Successful attempt to create file " + _dfs2FileOutInt.FileName);
                toolStripStatusLabel1.Text = "Interpolated file created.";
                if (!_currentRegistration.OkFullFunctionality && (_dfs2FileOutInt.nX > _nMaxFree ||
                    _dfs2FileOutInt.nY > _nMaxFree))
                {
                    MessageBox.Show("Only the first " + _nMaxFree.ToString("0") + "x" + _nMaxFree.ToString("0") +
                                    " values were saved.", "Trial version notification", MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                }
                return true;
            }
            _logfile.WriteLine("Failed attempt to create file " + _dfs2FileOutInt.FileName);
            _logfile.WriteLine("In " + _dfs2FileOutInt.FilePath);
            toolStripStatusLabel1.Text = "Failed attempt to create file.";
            return false;
        }

        /// <summary>
        /// The two radio buttons are forced into opposite states whenever both end up equal.
        /// </summary>
        private void radioButton_All_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_Sel.Checked == radioButton_All.Checked) 
                radioButton_Sel.Checked = !radioButton_All.Checked;
        }

        private void radioButton_Sel_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_All.Checked == radioButton_Sel.Checked) 
                radioButton_All.Checked = !radioButton_Sel.Checked;
        }

        #region Dates

        /// <summary>
        /// Keeps the selected start no later than the end by moving the end; that change re-enters
        /// the end handler, which finds the order valid. Then re-checks the 365-day rule.
        /// </summary>
        private void comboBox_DateTimeS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (comboBox_DateTimeS.SelectedIndex > comboBox_DateTimeE.SelectedIndex)
                {
                    comboBox_DateTimeE.SelectedIndex = comboBox_DateTimeS.SelectedIndex;
                }
                checkBox_RA_CheckedChanged(null, null);
            }
        }

        /// <summary>
        /// Mirror of the start handler: an end set earlier than the start pulls the start back to
        /// it.
        /// </summary>
        private void comboBox_DateTimeE_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (comboBox_DateTimeE.SelectedIndex < comboBox_DateTimeS.SelectedIndex)
                {
                    comboBox_DateTimeS.SelectedIndex = comboBox_DateTimeE.SelectedIndex;
                }
                checkBox_RA_CheckedChanged(null, null);
            }
        }

        /// <summary>
        /// Allows the Julian day average only with a selected period of at least 365 days between
        /// the selected start and end times. Unchecking raises this handler again, which then does
        /// nothing.
        /// </summary>
        private void checkBox_RA_CheckedChanged(object sender, EventArgs e)
        {
            if (!_dfs2FileIn.OkHeader) return; // No input period yet: checked again when a file is read
            bool ok365 = (_dfs2FileIn.T[comboBox_DateTimeE.SelectedIndex].Subtract
                            (_dfs2FileIn.T[comboBox_DateTimeS.SelectedIndex]).TotalDays >= 365);
            if (checkBox_RA.Checked && !ok365)
            {
                checkBox_RA.Checked = false;
                if (!_ok365Displayed)
                {
                    MessageBox.Show("Julian day average option needs at least an input data period of 365 days",
                                    "Warning message", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _ok365Displayed = true;
                }
            }
        }

        /// <summary>
        /// The six date handlers keep the desired start date no later than the end. They compare
        /// years, then months when the years are equal, then days when year and month are equal,
        /// and move the box just edited onto the other. Setting a value raises the same handler
        /// again, which then finds the fields equal and checks the next field down.
        /// </summary>
        private void numericUpDown_DSyyyy_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                // E.g. a start year of 2014 against an end year of 2013 sets the start to 2013,
                // which re-enters this handler and, with the years now equal, checks the months.
                if (numericUpDown_DSyyyy.Value > numericUpDown_DEyyyy.Value) numericUpDown_DSyyyy.Value = numericUpDown_DEyyyy.Value;
                else if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value)
                    numericUpDown_DSmo_ValueChanged(null, null);
                CheckDS();
            }
        }

        private void numericUpDown_DEyyyy_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (numericUpDown_DSyyyy.Value > numericUpDown_DEyyyy.Value) numericUpDown_DEyyyy.Value = numericUpDown_DSyyyy.Value;
                else if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value)
                    numericUpDown_DEmo_ValueChanged(null, null);
                CheckDE();
            }
        }

        private void numericUpDown_DSmo_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value)
                {
                    if (numericUpDown_DSmo.Value > numericUpDown_DEmo.Value) numericUpDown_DSmo.Value = numericUpDown_DEmo.Value;
                    else if (numericUpDown_DSmo.Value == numericUpDown_DEmo.Value)
                        numericUpDown_DSdd_ValueChanged(null, null);
                }
                CheckDS();
            }
        }

        private void numericUpDown_DEmo_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value)
                {
                    if (numericUpDown_DSmo.Value > numericUpDown_DEmo.Value) numericUpDown_DEmo.Value = numericUpDown_DSmo.Value;
                    else if (numericUpDown_DSmo.Value == numericUpDown_DEmo.Value)
                        numericUpDown_DEdd_ValueChanged(null, null);
                }
                CheckDE();
            }
        }

        private void numericUpDown_DSdd_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value &&
                    numericUpDown_DSmo.Value == numericUpDown_DEmo.Value)
                {
                    if (numericUpDown_DSdd.Value > numericUpDown_DEdd.Value) numericUpDown_DSdd.Value = numericUpDown_DEdd.Value;
                }
                CheckDS();
            }
        }

        private void numericUpDown_DEdd_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                if (numericUpDown_DSyyyy.Value == numericUpDown_DEyyyy.Value &&
                    numericUpDown_DSmo.Value == numericUpDown_DEmo.Value)
                {
                    if (numericUpDown_DSdd.Value > numericUpDown_DEdd.Value) numericUpDown_DEdd.Value = numericUpDown_DSdd.Value;
                }
                CheckDE();
            }
        }

        /// <summary>
        /// Passes the start year, month and day to Math0D.CheckDayOfMonth and stores its result as
        /// the start day; CheckDE does the same for the end.
        /// </summary>
        private void CheckDS()
        {
            // Determine day of month
            numericUpDown_DSdd.Value = Math0D.CheckDayOfMonth((int)numericUpDown_DSyyyy.Value,
                                                              (int)numericUpDown_DSmo.Value, (int)numericUpDown_DSdd.Value);
        }

        private void CheckDE()
        {
            // Determine day of month
            numericUpDown_DEdd.Value = Math0D.CheckDayOfMonth((int)numericUpDown_DEyyyy.Value,
                                                              (int)numericUpDown_DEmo.Value, (int)numericUpDown_DEdd.Value);
        }

        /// <summary>
        /// Builds the output time axis shared by the three output descriptors. The step length is
        /// the input step times (1 + skip). The desired start and end dates are snapped onto the
        /// input's step grid, the start rounded down and the end rounded up. With okT false only dT
        /// and nT are set.
        /// </summary>
        private void ComputeTimeAxis(bool okT)
        {
            DateTime desireddateS =
                DateTime.Parse(numericUpDown_DSyyyy.Value.ToString("0000") + "-" +
                               numericUpDown_DSmo.Value.ToString("00") + "-" + numericUpDown_DSdd.Value.ToString("00") +
                               " 00:00:00");
            DateTime desireddateE =
                DateTime.Parse(numericUpDown_DEyyyy.Value.ToString("0000") + "-" +
                               numericUpDown_DEmo.Value.ToString("00") + "-" + numericUpDown_DEdd.Value.ToString("00") +
                               " 00:00:00");
            // E.g. an hourly input with skip 2 gives 10800 s; a step under one second is replaced
            // by one day.
            _dfs2FileOut.dT = _dfs2FileIn.dT * (1 + (double) numericUpDown_SkipTS.Value);
            if (_dfs2FileOut.dT < 1) _dfs2FileOut.dT = 1 * 60 * 60 * 24;

            _dfs2FileJD.dT = _dfs2FileOut.dT; // Julian Day average file
            _dfs2FileOutInt.dT = _dfs2FileOut.dT; // Interpolation file
            int nn;

            // Measuring from midnight of the first input day keeps the start on the chosen day.
            // With first input 2000-01-01 12:00, daily steps and desired start 1999-12-30, nn = -2
            // and the start is 1999-12-30 12:00; a desired start of 2000-01-01 gives nn = 0, the
            // first input time itself.
            nn =
                (int)
                Math.Floor((desireddateS.Subtract(_dfs2FileIn.T[0]).TotalSeconds +
                            _dfs2FileIn.T[0].TimeOfDay.TotalSeconds) / _dfs2FileOut.dT);
            desireddateS = _dfs2FileIn.T[0].AddSeconds(nn * _dfs2FileOut.dT);
            int lastj = _dfs2FileIn.nT - 1;
            // The end is handled the same way but rounded up from midnight of the last input day:
            // last input 2005-12-31 12:00 and desired end 2010-12-31 give nn = 1826 and an end of
            // 2010-12-31 12:00.
            nn =
                (int)
                Math.Ceiling((desireddateE.Subtract(_dfs2FileIn.T[lastj]).TotalSeconds +
                              _dfs2FileIn.T[lastj].TimeOfDay.TotalSeconds) / _dfs2FileOut.dT);
            desireddateE = _dfs2FileIn.T[lastj].AddSeconds(nn * _dfs2FileOut.dT);
            // The count includes both ends: 2000-01-01 to 2000-01-10 with daily steps gives 10
            // steps.
            _dfs2FileOut.nT = (int)Math.Round(desireddateE.Subtract(desireddateS).TotalSeconds / _dfs2FileOut.dT) + 1;
            _dfs2FileJD.nT = _dfs2FileOut.nT;
            _dfs2FileOutInt.nT = _dfs2FileOut.nT;
            if (okT)
            {
                _dfs2FileOut.T = new DateTime[_dfs2FileOut.nT];
                _dfs2FileOut.T[0] = desireddateS;
                for (int j = 1; j < _dfs2FileOut.nT; j++)
                    _dfs2FileOut.T[j] = _dfs2FileOut.T[j - 1].AddSeconds(_dfs2FileOut.dT);
                // The three descriptors share one array, so a change to T through any of them is
                // seen by all three.
                _dfs2FileJD.T = _dfs2FileOut.T;
                _dfs2FileOutInt.T = _dfs2FileOut.T;
            }
        }
#endregion

        /// <summary>
        /// Choosing another recent folder clears the name and reopens the file dialog there;
        /// cancelling then leaves writing disabled, because the cleared name no longer matches the
        /// loaded file.
        /// </summary>
        private void comboBox_PathIn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {
                textBox_NameIn.Text = "";
                button_FileIn_Click(null, null);
            }
        }

        private void numericUpDown_SkipTS_ValueChanged(object sender, EventArgs e)
        {
            if (!_okChanging)
            {

            }
        }

        /// <summary>
        /// Closes the four Dfs2File handles in order within one try block; the first exception ends
        /// the sequence and is discarded.
        /// </summary>
        private void CloseAll_dfs2_files() // First close then open
        {

            try
            {
                _dfs2FileIn.Dfs2File.Close();
                _dfs2FileOut.Dfs2File.Close();
                _dfs2FileJD.Dfs2File.Close();
                _dfs2FileOutInt.Dfs2File.Close();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Closes the log with false here, unlike the true used after a write, then releases the
        /// dfs2 files and records usage.
        /// </summary>
        private void FormExtend_dfs2_files_FormClosing(object sender, FormClosingEventArgs e)
        {
            _logfile.Close(false); // in case program was abnormally closed
            CloseAll_dfs2_files();

            _UT.Record(); // To keep track on how tool is used
        }

    }
}
