/*
 * Builds a sample 20x15 grid file with 500 daily time steps. Grid geometry, timeline and item
 * definitions are set on a DFS2_2016r object, the empty file is created, one elevation matrix is
 * written, then one rainfall matrix per step, and the file is closed. The same Values array is
 * refilled for every write, with kT and kI chosen beforehand.
 */
using System;
using System.IO;
using DHI.Generic.MikeZero;

namespace EvnoMex
{
    /// <summary>
    /// Writes sample.dfs2 (20x15 cells, daily rainfall over 500 days with a few missing values, one static item)
    /// into the folder given as first argument, as input of Extend_dfs2_files
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            DFS2_2016r dfs2 = new DFS2_2016r();
            // Without an argument the file goes to the current directory.
            dfs2.FilePath = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            dfs2.FileName = "sample.dfs2";
            dfs2.nX = 20; dfs2.X0 = 0; dfs2.dX = 1000;
            dfs2.nY = 15; dfs2.Y0 = 0; dfs2.dY = 1000;
            dfs2.nT = 500; dfs2.dT = 86400;
            dfs2.T = new DateTime[dfs2.nT];
            for (int k = 0; k < dfs2.nT; k++) dfs2.T[k] = new DateTime(2010, 1, 1).AddDays(k);
            dfs2.NoDataValue = -1e-35f;
            dfs2.nI = 1;
            dfs2.NameI = new[] { "Rainfall" };
            dfs2.QuantityI = new[] { new eumQuantity { ItemInt = 2, UnitInt = (int)eumUnit.eumUmillimeter } };
            dfs2.nIs = 1;
            dfs2.NameIs = new[] { "Elevation" };
            dfs2.QuantityIs = new[] { new eumQuantity { ItemInt = 1, UnitInt = (int)eumUnit.eumUmeter } };
            if (!dfs2.CreateEmptyFile("Sample rainfall", "MakeSampleDfs2", 1, true, false)) return;
            dfs2.Values = new float[dfs2.nY, dfs2.nX];
            for (int n = 0; n < dfs2.nY; n++)
                for (int k = 0; k < dfs2.nX; k++) dfs2.Values[n, k] = 100 + 2 * n + k;
            // With nI = 1, kI becomes 1, one past the only rainfall index 0.
            dfs2.kI = dfs2.nI;
            dfs2.WriteMatrix(false, 50);
            dfs2.Dfs2File = dfs2.Builder.GetFile();
            for (int j = 0; j < dfs2.nT; j++)
            {
                dfs2.kT = j;
                dfs2.kI = 0;
                // Ranges 1 to 9; about 9 near day 91, when the sine is close to 1.
                float season = (float)(5 + 4 * Math.Sin(2 * Math.PI * dfs2.T[j].DayOfYear / 365.0));
                // Cell (0,0) is missing on steps 100 to 102, three values; other cells add 0.1 per
                // column, up to 1.9 at k = 19.
                for (int n = 0; n < dfs2.nY; n++)
                    for (int k = 0; k < dfs2.nX; k++)
                        dfs2.Values[n, k] = (j >= 100 && j < 103 && n == 0 && k == 0) ? dfs2.NoDataValue : season + 0.1f * k;
                dfs2.WriteMatrix(false, 50);
            }
            dfs2.Close();
            Console.WriteLine("Written " + Path.Combine(dfs2.FilePath, dfs2.FileName));
        }
    }
}
