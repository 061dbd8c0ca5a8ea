/*
 * Builds dfs2 grid files for these and the form tests, and checks that header and values read
 * back. NewFolder gives each test its own temporary folder. WriteDfs2 sets the header, creates the
 * file, writes the static items and then every dynamic item at each step. Grid turns a function of
 * (y, x) into a matrix with rows for y and columns for x. Files that are not dfs2, or that do not
 * exist, must leave OkHeader false.
 */
using System;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class DfsTests
    {
        internal static string NewFolder()
        {
            // GUID format "N" gives 32 hex digits with no hyphens, so every call makes a fresh
            // folder and tests never see each other's files.
            string path = Path.Combine(Path.GetTempPath(), "evnomex_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A dfs2 of nX x nY cells, nT daily steps from start, nI dynamic items and nIs static items, values f(item, step, y, x)
        /// </summary>
        internal static DFS2_2016r WriteDfs2(string path, string name, int nX, int nY, DateTime start, int nT, int nI, int nIs, Func<int, int, int, int, float> f)
        {
            DFS2_2016r dfs2 = new DFS2_2016r();
            dfs2.FilePath = path; dfs2.FileName = name;
            dfs2.nX = nX; dfs2.X0 = 0; dfs2.dX = 100;
            dfs2.nY = nY; dfs2.Y0 = 0; dfs2.dY = 100;
            dfs2.nT = nT; dfs2.dT = 86400;
            dfs2.T = new DateTime[nT];
            for (int j = 0; j < nT; j++) dfs2.T[j] = start.AddDays(j);
            dfs2.Longitude = 500000; dfs2.Latitude = 4000000; dfs2.Orientation = 0;
            dfs2.NoDataValue = -1e-35f;
            dfs2.nI = nI; dfs2.NameI = new string[nI]; dfs2.QuantityI = new eumQuantity[nI];
            for (int i = 0; i < nI; i++) { dfs2.NameI[i] = "Item" + i; dfs2.QuantityI[i] = new eumQuantity { ItemInt = 2, UnitInt = (int)eumUnit.eumUmillimeter }; }
            dfs2.nIs = nIs; dfs2.NameIs = new string[nIs]; dfs2.QuantityIs = new eumQuantity[nIs];
            for (int i = 0; i < nIs; i++) { dfs2.NameIs[i] = "Static" + i; dfs2.QuantityIs[i] = new eumQuantity { ItemInt = 1, UnitInt = (int)eumUnit.eumUmeter }; }
            Assert.True(dfs2.CreateEmptyFile("Test title", "Tests", 1, true, false));
            for (int i = 0; i < nIs; i++)
            {
                // Static items are numbered after the dynamic ones (nI + i), and f gets step -1
                // for them.
                dfs2.kI = nI + i;
                dfs2.Values = Grid(nX, nY, (y, x) => f(nI + i, -1, y, x));
                dfs2.WriteMatrix(false, 50);
            }
            // Static items go in before the file is taken from the builder. The dynamic values
            // follow it, step by step with each item inside a step.
            dfs2.Dfs2File = dfs2.Builder.GetFile();
            for (int j = 0; j < nT; j++)
                for (int i = 0; i < nI; i++)
                {
                    dfs2.kT = j; dfs2.kI = i;
                    dfs2.Values = Grid(nX, nY, (y, x) => f(i, j, y, x));
                    dfs2.WriteMatrix(false, 50);
                }
            dfs2.Close();
            return dfs2;
        }

        internal static float[,] Grid(int nX, int nY, Func<int, int, float> f)
        {
            float[,] v = new float[nY, nX];
            for (int y = 0; y < nY; y++)
                for (int x = 0; x < nX; x++) v[y, x] = f(y, x);
            return v;
        }

        [Fact]
        public void Dfs2RoundTripKeepsHeaderAndValues()
        {
            string path = NewFolder();
            // f puts item, step, y and x into separate decimal digits, so every value shows where
            // it was written. For example, item 1, step 2, y 2, x 3 gives 1223.
            Func<int, int, int, int, float> f = (i, j, y, x) => 1000 * i + 100 * j + 10 * y + x;
            // This writes 4 by 3 cells over 3 daily steps from 28 Feb 2020. As 2020 is a leap
            // year, step 2 falls on 1 March.
            WriteDfs2(path, "round.dfs2", 4, 3, new DateTime(2020, 2, 28), 3, 2, 1, f);
            DFS2_2016r r = new DFS2_2016r { FilePath = path, FileName = "round.dfs2" };
            r.ReadHeader(false, false);
            Assert.True(r.OkHeader);
            Assert.Equal(new[] { 4, 3, 3, 2, 1 }, new[] { r.nX, r.nY, r.nT, r.nI, r.nIs });
            Assert.Equal(100f, r.dX);
            Assert.Equal(86400.0, r.dT);
            Assert.Equal(new DateTime(2020, 3, 1), r.T[2]);
            Assert.Equal(new[] { "Item0", "Item1" }, r.NameI);
            Assert.Equal("Static0", r.NameIs[0]);
            Assert.Equal("Rainfall", r.QuantityI[1].ItemDescription);
            Assert.Equal(-1e-35f, r.NoDataValue);
            // No projection was set before writing. The test expects the name NON-UTM, and the
            // origin given as Longitude and Latitude back unchanged as Easting and Northing.
            Assert.Equal("NON-UTM", r.ProjName);
            Assert.Equal(500000.0, r.Easting);
            Assert.Equal(4000000.0, r.Northing);
            r.kI = 1; r.kT = 2;
            r.ReadMatrix();
            Assert.Equal(1000 + 200 + 10 * 2 + 3, r.Values[2, 3]);
            // Index 2 is the static item (nI + 0). kT is still 2, but the expected value uses step
            // -1: 2000 - 100 + 10 + 2 = 1912.
            r.kI = 2;
            r.ReadMatrix();
            Assert.Equal(2000 + -100 + 10 + 2, r.Values[1, 2]);
            r.kI = 0; r.kT = 1;
            // This reads item 0 at step 1: 100 + 3 at row 0, column 3.
            r.ReadMatrix_dynamic();
            Assert.Equal(100 + 3, r.Values[0, 3]);
            r.Close();
        }

        [Fact]
        public void ReadHeaderOfMissingOrForeignFileIsNotOk()
        {
            string path = NewFolder();
            File.WriteAllText(Path.Combine(path, "text.dfs2"), "not a dfs2 file");
            DFS2_2016r r = new DFS2_2016r { FilePath = path, FileName = "text.dfs2" };
            // A text file with a dfs2 name and a file that does not exist are both expected to
            // leave OkHeader false instead of throwing. The dfs0 reader is expected to do the
            // same.
            r.ReadHeader(true, false);
            Assert.False(r.OkHeader);
            r.FileName = "missing.dfs2";
            r.ReadHeader(true, false);
            Assert.False(r.OkHeader);
            DFS0_2016r d = new DFS0_2016r(path, "text.dfs2", true);
            Assert.False(d.OkHeader);
        }
    }
}
