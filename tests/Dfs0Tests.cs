/*
 * Round-trips dfs0 time-series files. A helper writes one from a time list and an items-by-steps
 * matrix, and the tests read it back or pass it to the daily-average builder. The checks cover the
 * time axis, item names, value types, per-item maxima and conversion to base units. They also
 * cover daily means over a missing value, and equidistant input stored as doubles.
 */
using System;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class Dfs0Tests
    {
        /// <summary>
        /// The header fields must all be set before CreateEmptyFile; the values are written
        /// afterwards and the file is closed. A positive dT gives an equidistant calendar axis,
        /// otherwise each time comes from T. Rows of values are items and columns are steps. Item 0
        /// is instantaneous, the others accumulated, all in millimetres.
        /// </summary>
        static DFS0_2016r Create(string path, string name, DateTime[] T, float[,] values, double dT = 0, bool okDouble = false)
        {
            DFS0_2016r d = new DFS0_2016r { FilePath = path, FileName = name, dT = dT, OkDouble = okDouble };
            d.TType = dT > 0 ? TimeAxisType.CalendarEquidistant : TimeAxisType.CalendarNonEquidistant;
            d.TUnit = eumUnit.eumUsec;
            d.nT = T.Length; d.T = T;
            d.nI = values.GetLength(0);
            d.NameI = new string[d.nI]; d.QuantityI = new eumQuantity[d.nI]; d.DataValueTypeI = new DataValueType[d.nI];
            for (int i = 0; i < d.nI; i++)
            {
                d.NameI[i] = "Gauge" + i;
                d.QuantityI[i] = new eumQuantity { ItemInt = 2, UnitInt = (int)eumUnit.eumUmillimeter };
                d.DataValueTypeI[i] = i == 0 ? DataValueType.Instantaneous : DataValueType.Accumulated;
            }
            Assert.True(d.CreateEmptyFile("Gauges", "Tests", 1, true));
            d.Values = values;
            d.WriteMatrix(false, 10, 1000);
            d.Close();
            return d;
        }

        [Fact]
        public void NonEquidistantDfs0RoundTrip()
        {
            string path = DfsTests.NewFolder();
            DateTime[] T = { new DateTime(2015, 3, 1), new DateTime(2015, 3, 1, 6, 0, 0), new DateTime(2015, 3, 3) };
            Create(path, "gauges.dfs0", T, new float[,] { { 1, 2, 3 }, { 10, 20, 30 } });
            DFS0_2016r r = new DFS0_2016r(path, "gauges.dfs0", false);
            Assert.True(r.OkHeader);
            Assert.Equal(TimeAxisType.CalendarNonEquidistant, r.TType);
            // On a non-equidistant axis, each of the three uneven times (0 h, 6 h, 48 h) is
            // expected back exactly.
            Assert.Equal(T, r.T);
            Assert.Equal(new[] { "Gauge0", "Gauge1" }, r.NameI);
            Assert.Equal(DataValueType.Accumulated, r.DataValueTypeI[1]);
            r.ReadMatrix();
            Assert.True(r.OkValues);
            Assert.Equal(new float[,] { { 1, 2, 3 }, { 10, 20, 30 } }, r.Values);
            Assert.Equal(30f, r.Vmax[1]);
            // kI picks which item GetTS returns.
            r.kI = 1;
            Assert.Equal(0.02f, r.GetTS(true)[1], 5); // 20 mm in meters
            r.Close();
        }

        [Fact]
        public void CreateDailyAveGivesTheDailyMeans()
        {
            string path = DfsTests.NewFolder();
            DateTime[] T = new DateTime[48];
            float[,] v = new float[1, 48];
            // There are 48 hourly values stamped at half past each hour. Day one holds 0 to 23 and
            // day two holds 6 throughout.
            for (int h = 0; h < 48; h++)
            {
                T[h] = new DateTime(2015, 3, 1, 0, 30, 0).AddHours(h);
                v[0, h] = h < 24 ? h : 6;
            }
            v[0, 5] = 1e-35f; // missing
            Create(path, "hourly.dfs0", T, v);
            Assert.True(DFS0_2016r.CreateDailyAve(path, "hourly.dfs0", "daily.dfs0", false, 10, 1000));
            DFS0_2016r r = new DFS0_2016r(path, "daily.dfs0", false);
            r.ReadMatrix();
            Assert.Equal(2, r.nT);
            // Each daily value is stamped at noon, so the second is 2 March 12:00.
            Assert.Equal(new DateTime(2015, 3, 2, 12, 0, 0), r.T[1]);
            // Day one sums to 0+1+...+23 = 276. The 1e-35 at hour 5 replaced the value 5 and is
            // left out, so the mean is 271 / 23 ≈ 11.78. Day two averages to 6.
            Assert.Equal((276f - 5f) / 23f, r.Values[0, 0], 4);
            Assert.Equal(6f, r.Values[0, 1], 4);
            r.Close();
            // equidistant hourly input: the daily file keeps noon of consecutive days
            T = new DateTime[72];
            v = new float[1, 72];
            // h / 24 is integer division, so the three days hold 0, 1 and 2 and the third daily
            // mean is 2.
            for (int h = 0; h < 72; h++) { T[h] = new DateTime(2015, 3, 1).AddHours(h); v[0, h] = h / 24; }
            Create(path, "hourly72.dfs0", T, v, 3600, true); // double values: so are the daily means
            Assert.True(DFS0_2016r.CreateDailyAve(path, "hourly72.dfs0", "daily72.dfs0", false, 10, 1000));
            // FileShare.None makes this open throw an IOException if any handle to the input is
            // still open. It therefore checks that CreateDailyAve released the file.
            using (new FileStream(Path.Combine(path, "hourly72.dfs0"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { } // input closed
            r = new DFS0_2016r(path, "daily72.dfs0", false);
            r.ReadMatrix();
            Assert.True(r.OkDouble);
            Assert.Equal(new[] { new DateTime(2015, 3, 1, 12, 0, 0), new DateTime(2015, 3, 2, 12, 0, 0), new DateTime(2015, 3, 3, 12, 0, 0) }, r.T);
            Assert.Equal(2f, r.Values[0, 2], 4);
            r.Close();
        }
    }
}
