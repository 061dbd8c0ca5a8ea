/*
 * Drives the program's extension form from start to finish. Each test writes a small dfs2 with
 * WriteDfs2 and opens it through the input button with the file dialog answered. It then sets
 * controls through their non-public fields, clicks Write and reads cells back from the output
 * files. It checks the status text, the date controls, the recent paths, repetition of the input
 * period, step skipping, the 50x50 value limit, day-of-year averaging, filling of short gaps and
 * date validation.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvnoMex;
using Xunit;
using static EvnoMex.Tests.FormHelper;

namespace EvnoMex.Tests
{
    /// <summary>
    /// The program's jobs through its form, as Program.cs runs it
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Every expected date and step index below counts from this day, 1 Jan 2001.
        /// </summary>
        static readonly DateTime Start = new DateTime(2001, 1, 1);

        /// <summary>
        /// Writes in.dfs2 (one item, daily steps from Start) into a new folder and opens it in a new form
        /// </summary>
        static FormExtend_dfs2_files_2012 OpenNew(out string path, int nX, int nY, int nT, int nIs, Func<int, int, int, int, float> f)
        {
            path = DfsTests.NewFolder();
            DfsTests.WriteDfs2(path, "in.dfs2", nX, nY, Start, nT, 1, nIs, f);
            FormExtend_dfs2_files_2012 form = new FormExtend_dfs2_files_2012();
            // The file dialog that the input button opens is given in.dfs2.
            Answer(() => Click(form, "button_FileIn_Click"), Path.Combine(path, "in.dfs2"));
            return form;
        }

        static void SetEnd(FormExtend_dfs2_files_2012 form, int year, int month, int day)
        {
            Get<NumericUpDown>(form, "numericUpDown_DEyyyy").Value = year;
            Get<NumericUpDown>(form, "numericUpDown_DEmo").Value = month;
            Get<NumericUpDown>(form, "numericUpDown_DEdd").Value = day;
        }

        /// <summary>
        /// Opens a fresh reader for one matrix (item kI, step kT) and returns cell [y, x]. The
        /// reader is closed before returning, so the form can write the same file again.
        /// </summary>
        static float Read(string path, string name, int kI, int kT, int y, int x)
        {
            DFS2_2016r r = new DFS2_2016r { FilePath = path, FileName = name };
            r.ReadHeader(false, false);
            r.kI = kI; r.kT = kT;
            r.ReadMatrix();
            r.Close();
            return r.Values[y, x];
        }

        static string Status(Form form)
        {
            return Get<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text;
        }

        [Fact]
        public void OpenShowsThePeriodAndJoinsTheRecentPaths()
        {
            string path;
            // This writes a 5 by 4 grid with 10 daily steps, one dynamic item and one static item.
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 5, 4, 10, 1, (i, j, y, x) => j);
            Assert.Equal("Input dfs2 file read successfully", Status(form));
            ComboBox s = Get<ComboBox>(form, "comboBox_DateTimeS"), e = Get<ComboBox>(form, "comboBox_DateTimeE");
            // The 10 steps give 10 entries. Start and end select the first and last, which match
            // the date fields: 1 Jan to 10 Jan 2001.
            Assert.Equal(10, s.Items.Count);
            Assert.Equal(0, s.SelectedIndex);
            Assert.Equal(9, e.SelectedIndex);
            Assert.Equal(new decimal[] { 2001, 1, 1, 2001, 1, 10 }, new[] { "DSyyyy", "DSmo", "DSdd", "DEyyyy", "DEmo", "DEdd" }
                .Select(n => Get<NumericUpDown>(form, "numericUpDown_" + n).Value).ToArray());
            Assert.Equal(path, Get<ComboBox>(form, "comboBox_PathIn").Items[0]);
            Assert.True(Get<Button>(form, "button_Write").Enabled);

            File.WriteAllText(Path.Combine(path, "text.dfs2"), "not a dfs2");
            // A file that is not a dfs2 sets the "not read" status and disables Write.
            Answer(() => Click(form, "button_FileIn_Click"), Path.Combine(path, "text.dfs2"));
            Assert.Equal("Input dfs2 file not read", Status(form));
            Assert.False(Get<Button>(form, "button_Write").Enabled);
            form.Dispose();
        }

        [Fact]
        public void ExtendRepeatsTheInputPeriodAndSkipsSteps()
        {
            string path;
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 5, 4, 10, 1, (i, j, y, x) => 100 * j + 10 * y + x);
            SetEnd(form, 2001, 1, 25);
            Answer(() => Click(form, "button_Write_Click"));
            // The output runs from 1 to 25 Jan, and the 10 input days repeat. Output step 12 is
            // input step 12 mod 10 = 2, and cell (3, 4) gives 200 + 30 + 4 = 234.
            Assert.Equal(100 * 2 + 10 * 3 + 4, Read(path, "in_extended.dfs2", 0, 12, 3, 4)); // 13 Jan from 3 Jan
            // In the output, item 1 is the static item, written with step -1: -100 + 10 + 2 = -88.
            Assert.Equal(-100 + 10 * 1 + 2, Read(path, "in_extended.dfs2", 1, 0, 1, 2)); // static item, written with step -1
            Assert.Contains("Successful attempt to create file in_extended.dfs2", File.ReadAllText(Path.Combine(path, "in_extended.dfs2.log")));

            // Skipping one step keeps 1, 3, ... 25 Jan, which is 13 steps. Output step 3 is 7 Jan,
            // that is input step 6, so cell (0, 0) gives 600.
            Get<NumericUpDown>(form, "numericUpDown_SkipTS").Value = 1;
            Answer(() => Click(form, "button_Write_Click"));
            DFS2_2016r r = new DFS2_2016r { FilePath = path, FileName = "in_extended.dfs2" };
            r.ReadHeader(true, false);
            Assert.Equal(13, r.nT);
            Assert.Equal(new DateTime(2001, 1, 3), r.T[1]);
            Assert.Equal(100 * 6, Read(path, "in_extended.dfs2", 0, 3, 0, 0));

            // selected period 3-5 Jan: the steps of the file outside it repeat it too
            Get<NumericUpDown>(form, "numericUpDown_SkipTS").Value = 0;
            Get<RadioButton>(form, "radioButton_Sel").Checked = true;
            Get<ComboBox>(form, "comboBox_DateTimeS").SelectedIndex = 2;
            Get<ComboBox>(form, "comboBox_DateTimeE").SelectedIndex = 4;
            Answer(() => Click(form, "button_Write_Click"));
            // Steps 2 to 4 (3 to 5 Jan) hold 200, 300 and 400, and they repeat with a period of 3
            // anchored on 3 Jan. Day d takes 3 Jan plus (d - 3) mod 3 days. So 1 Jan takes 4 Jan
            // (300), 6 Jan takes 3 Jan (200) and 11 Jan takes 5 Jan (400).
            Assert.Equal(new[] { 300f, 400f, 200f, 400f, 200f, 400f }, new[] { 0, 1, 5, 7, 8, 10 }.Select(k => Read(path, "in_extended.dfs2", 0, k, 0, 0)));
            form.Dispose();
        }

        [Fact]
        public void TrialWritesOnlyTheFirst50x50Values()
        {
            string path;
            // The grid is 52 columns by 2 rows, with each value equal to its column.
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 52, 2, 3, 0, (i, j, y, x) => x);
            var texts = Answer(() => Click(form, "button_Write_Click"));
            Assert.Contains("Only the first 50x50 values were saved.", texts);
            Assert.Equal(49, Read(path, "in_extended.dfs2", 0, 1, 1, 49));
            // Columns 0 to 49 keep their values, and column 50 holds the no-data value written in
            // the header.
            Assert.Equal(-1e-35f, Read(path, "in_extended.dfs2", 0, 1, 1, 50));
            form.Dispose();
        }

        [Fact]
        public void JulianDayAverageFillsTheStepsOutsideTheInput()
        {
            string path;
            // There are 400 daily input steps, into February 2002, and the output runs to 31 Dec
            // 2002. Every step holds 10y + x, except step 5, which holds 99.
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 3, 2, 400, 0, (i, j, y, x) => j == 5 ? 99 : 10 * y + x);
            SetEnd(form, 2002, 12, 31);
            Get<CheckBox>(form, "checkBox_RA").Checked = true;
            Answer(() => Click(form, "button_Write_Click"));
            Assert.True(File.Exists(Path.Combine(path, "in_JulianDay.dfs2")));
            // Step 600 lies past the 400 input days. Its day of the year falls only once in the
            // input, so the average is just 10 + 2.
            Assert.Equal(10 * 1 + 2, Read(path, "in_JulianDay.dfs2", 0, 600, 1, 2), 4);
            Assert.Equal(10 * 1 + 2, Read(path, "in_extended.dfs2", 0, 600, 1, 2), 4);
            // Steps inside the input keep their own values, so step 5 stays 99 instead of taking
            // an average.
            Assert.Equal(99, Read(path, "in_extended.dfs2", 0, 5, 1, 2));
            form.Dispose();
        }

        [Fact]
        public void JulianDayAverageNeeds365Days()
        {
            string path;
            FormExtend_dfs2_files_2012 form = new FormExtend_dfs2_files_2012();
            // With no input read yet, the box can be checked. The period is checked only when a
            // file is read.
            Get<CheckBox>(form, "checkBox_RA").Checked = true; // no input yet: the period is checked when one is read
            Assert.True(Get<CheckBox>(form, "checkBox_RA").Checked);
            form.Dispose();
            form = OpenNew(out path, 3, 2, 10, 0, (i, j, y, x) => j);
            CheckBox ra = Get<CheckBox>(form, "checkBox_RA");
            // With only 10 input days, checking the box opens a message, which Answer closes, and
            // the box is unchecked again.
            var texts = Answer(() => ra.Checked = true);
            Assert.False(ra.Checked);
            Assert.Contains("at least an input data period of 365 days", Assert.Single(texts));
            form.Dispose();
        }

        [Fact]
        public void LinearInterpolationFillsShortGapsOnly()
        {
            float no = -1e-35f;
            string path;
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 3, 2, 10, 0,
                (i, j, y, x) => (y == 0 && x == 0 && (j == 2 || j == 3)) || (y == 0 && x == 1 && j >= 2 && j <= 8) ? no : 10 * j + x);
            Get<CheckBox>(form, "checkBox_LI").Checked = true;
            Answer(() => Click(form, "button_Write_Click"));
            // Between 10 at step 1 and 40 at step 4, step 3 interpolates to 10 + 30 × 2/3 = 30.
            // The seven-step gap and the extended file keep the no-data value.
            Assert.Equal(30, Read(path, "in_interpolated.dfs2", 0, 3, 0, 0), 4);
            Assert.Equal(no, Read(path, "in_interpolated.dfs2", 0, 5, 0, 1));
            Assert.Equal(no, Read(path, "in_extended.dfs2", 0, 3, 0, 0));
            Get<NumericUpDown>(form, "numericUpDown_SkipTS").Value = 1; // every other day: so is the interpolated file
            Answer(() => Click(form, "button_Write_Click"));
            DFS2_2016r r = new DFS2_2016r { FilePath = path, FileName = "in_interpolated.dfs2" };
            r.ReadHeader(true, false);
            // With every other day kept, the second step is 3 Jan.
            Assert.Equal(new DateTime(2001, 1, 3), r.T[1]);
            form.Dispose();
        }

        [Fact]
        public void DateFieldsStayAValidPeriod()
        {
            string path;
            FormExtend_dfs2_files_2012 form = OpenNew(out path, 3, 2, 10, 0, (i, j, y, x) => j);
            Get<NumericUpDown>(form, "numericUpDown_DEyyyy").Value = 2000;
            // A year before the input start is expected to come back as 2001.
            Assert.Equal(2001, Get<NumericUpDown>(form, "numericUpDown_DEyyyy").Value);
            SetEnd(form, 2001, 4, 31);
            // 31 April is expected to come back as 30.
            Assert.Equal(30, Get<NumericUpDown>(form, "numericUpDown_DEdd").Value);
            form.Dispose();
        }
    }
}
