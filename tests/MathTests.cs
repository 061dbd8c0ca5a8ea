/*
 * Checks the date, series, grid and matrix helpers of Math0D, Math1D, Math2D and Matrix against
 * values worked out by hand. Most inputs are a few numbers chosen so that every expected result
 * can be traced in the arithmetic shown beside it. No-data markers (-99 for series, a tiny
 * negative float for grids) are mixed in to check they are skipped, counted as zero or reported as
 * the code requires. The interpolation tests also answer the prompt raised when a sample point
 * loses its data, and check both answers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class Math0DTests
    {
        [Fact]
        public void DaysOfMonthJulianDayAndInterpolation()
        {
            // The day is clamped to the month's length: 31 becomes 30 in a 30-day month, 29 or 28
            // in the second month by leap year, and stays 31 where the month has 31 days.
            Assert.Equal(30, Math0D.CheckDayOfMonth(2001, 4, 31));
            Assert.Equal(29, Math0D.CheckDayOfMonth(2004, 2, 31));
            Assert.Equal(28, Math0D.CheckDayOfMonth(2001, 2, 30));
            Assert.Equal(31, Math0D.CheckDayOfMonth(2001, 1, 31));
            // Counted from 0 at the year's first midnight: 31 full days of the first month plus
            // half a day gives 31.5.
            Assert.Equal(31.5f, Math0D.GetJulianDay(new DateTime(2001, 2, 1, 12, 0, 0)));
            // Linear interpolation at x = 2 between (0, 10) and (4, 30): 10 + 2/4 · 20 = 20.
            Assert.Equal(20.0, Math0D.Interpolate(2.0, 0.0, 10.0, 4.0, 30.0), 9);
        }
    }

    public class Math1DTests
    {
        /// <summary>
        /// Noon of n consecutive days, so their Julian days are 0.5, 1.5 and so on.
        /// </summary>
        static DateTime[] Days(int n)
        {
            DateTime[] T = new DateTime[n];
            for (int k = 0; k < n; k++) T[k] = new DateTime(2001, 1, 1, 12, 0, 0).AddDays(k);
            return T;
        }

        [Fact]
        public void JulianDayRunningAverageAndGapFilling()
        {
            DateTime[] T = Days(10);
            Assert.Equal(new[] { 0.5, 9.5 }, new[] { Math1D.Date2JulianDay(T)[0], Math1D.Date2JulianDay(T)[9] });
            double[] x = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            // The result is indexed by whole Julian day, not by sample, so index 200, with no
            // sample within the one-day half-width, holds the no-data value -99.
            double[] xm = Math1D.FindJDRunningAverage(x, T, 1, -99);
            Assert.Equal(5, xm[4], 9);   // (4 + 5 + 6) / 3
            Assert.Equal(1.5, xm[0], 9); // (1 + 2) / 2
            Assert.Equal(-99, xm[200]);
            double[] x1 = (double[])x.Clone();
            x1[4] = -99;
            DateTime[] T1 = (DateTime[])T.Clone();
            T1[4] = T1[4].AddHours(6); // a quarter of the way from day 4's mean to day 5's
            // The gap in x1 is filled from the reference series x at its own time; xf[3] keeps
            // x1's value 4.
            double[] xf = Math1D.GapFillingJD(x, T, x1, T1, 0, -99);
            Assert.Equal(5.25, xf[4], 9);
            Assert.Equal(4, xf[3]);
        }

        [Fact]
        public void PercentileMedianAndStDev()
        {
            // The expected values fit a rank of p · (n + 1) counted from 1 in the sorted values:
            // 0.5 · 6 = 3 gives 3, and 0.25 · 6 = 1.5 lies halfway between 1 and 2.
            Assert.Equal(3, Math1D.GetPercentile(new double[] { 4, 1, 3, 2, 5 }, 0.5), 9);
            Assert.Equal(1.5, Math1D.GetPercentile(new double[] { 4, 1, 3, 2, 5 }, 0.25), 9);
            Assert.Equal(2.5, Math1D.GetMedian(new double[] { 4, 1, 3, 2 }), 9);
            // The squared deviations from the mean 5 add up to 32; dividing by n - 1 = 7 gives the
            // sample deviation.
            Assert.Equal(Math.Sqrt(32.0 / 7.0), Math1D.GetStDev(new double[] { 2, 4, 4, 4, 5, 5, 7, 9 }), 9);
        }

        [Fact]
        public void SeriesHelpersKeepTheirValues()
        {
            Assert.Equal(new[] { 5f }, Math1D.DeleteRepeated(new[] { 5f }, 0.1f));
            // The expected result matches sorting to 0, 1, 2, 10, grouping the values closer than
            // 5, and widening the group 0 to 2 by 0.5 at each end, while the lone 10 stays.
            Assert.Equal(new[] { -0.5f, 2.5f, 10f }, Math1D.DeleteRepeated(new[] { 2f, 0f, 10f, 1f }, 5f, 0.5f, 0.5f)); // a cluster of three spans to its last value
            Assert.Equal(new[] { 0f, 0.5f, 1f }, Math1D.Linspace(0f, 1f, 3, false));
            // Differences of successive values with no data as 0: 0, 10 - 0 = 10, 30 - 10 = 20.
            Assert.Equal(new double[] { 0, 10, 20 }, Math1D.ReverseCumulative(new double[] { -99, 10, 30 }, -99)); // no data counts as 0
            // A running sum where the no-data entry adds nothing.
            Assert.Equal(new double[] { 1, 1, 3 }, Math1D.CumulativeRain(new double[] { 1, -99, 2 }, -99));
            double r0m, c0m;
            // The -99 point is skipped: rows (1 · 0 + 3 · 4) / 4 = 3, columns (3 · 8) / 4 = 6.
            Math1D.Centroid(new double[] { 1, 3, -99 }, new double[] { 0, 4, 50 }, new double[] { 0, 8, 50 }, 3, -99, out r0m, out c0m);
            Assert.Equal(new[] { 3.0, 6.0 }, new[] { r0m, c0m }); // weighted by the values
            // The integer array multiplies each value: weights 1 · 2 and 3 · 1 give rows 12 / 5 =
            // 2.4 and columns 24 / 5 = 4.8.
            Math1D.Centroid(new double[] { 1, 3 }, new double[] { 0, 4 }, new double[] { 0, 8 }, new[] { 2, 1 }, 2, out r0m, out c0m);
            Assert.Equal(new[] { 2.4, 4.8 }, new[] { r0m, c0m });
        }

        [Fact]
        public void GridParametersFromTheFourNearestPoints()
        {
            double[] x = { 0, 3, 1, 7, 2, 5, 0.5, 9 }, y = { 0, 0.2, 5, 1, 3, 4, 2.2, 0.1 };
            double x0, y0, dx, dy, a;
            int nx, ny;
            Math1D.GetGridParameters0(x, y, 100, out x0, out y0, out dx, out dy, out a, out nx, out ny);
            Assert.Equal(0.1, dy, 9); // (3, 0.2) is among the four nearest points of (9, 0.1)
            Assert.Equal(0.5, dx, 9);
        }
    }

    public class Math2DTests
    {
        const float No = -1e-35f;

        [Fact]
        public void MinMaxReflectionAndZoom()
        {
            float[,] m = { { 1, No, 3 }, { 4, 5, -6 } };
            float vmin, vmax;
            // The returned 1 matches the one no-data cell, which is also left out of the range -6
            // to 5.
            Assert.Equal(1, Math2D.GetMinMax(m, No, out vmin, out vmax));
            Assert.Equal(new[] { -6f, 5f }, new[] { vmin, vmax });
            Assert.Equal(new float[,] { { 4, 5, -6 }, { 1, No, 3 } }, Math2D.Reflection(m, 2, 3, true, false));
            Assert.Equal(new float[,] { { 3, No, 1 }, { -6, 5, 4 } }, Math2D.Reflection(m, 2, 3, false, true));
            // Each cell becomes a 2 by 2 block, so z[1, 4] and z[0, 5] both come from m[0, 2] and
            // z[3, 5] from m[1, 2].
            float[,] z = Math2D.ZoomIn(m, 2, 3, 2);
            Assert.Equal(4, z.GetLength(0));
            Assert.Equal(6, z.GetLength(1));
            Assert.Equal(new[] { 3f, 3f, 4f, -6f }, new[] { z[0, 5], z[1, 4], z[2, 0], z[3, 5] });
        }

        [Fact]
        public void NearestNeighborFillingBothWays()
        {
            float[,] m = { { 1, No, No, No, No, 9 }, { 1, No, No, No, No, 9 } };
            float[,] expected = { { 1, 1, 1, 9, 9, 9 }, { 1, 1, 1, 9, 9, 9 } };
            // A run of four holes: the two nearer the 1 take 1, the two nearer the 9 take 9; both
            // fillers must agree.
            Assert.Equal(expected, Math2D.NearestNeighborFillingS(m, 2, 6, No));
            Assert.Equal(expected, Math2D.NearestNeighborFilling(m, 2, 6, No));
            // holes between two different values take either of them
            float[,] row = new float[1, 41];
            for (int j = 0; j < 41; j++) row[0, j] = j % 2 == 1 ? No : j % 4 == 0 ? 1 : 2;
            float[,] filled = Math2D.NearestNeighborFilling(row, 1, 41, No);
            // Each odd hole sits between a 1 and a 2 at equal distance; these two checks together
            // require that over 20 ties some holes take the right neighbour and some the left.
            Assert.Contains(Enumerable.Range(0, 20), h => filled[0, 2 * h + 1] == row[0, 2 * h + 2]);
            Assert.Contains(Enumerable.Range(0, 20), h => filled[0, 2 * h + 1] == row[0, 2 * h]);
        }

        [Fact]
        public void RegriddingOfASmallGrid()
        {
            float[,] m = { { 0, 1, 2 }, { 10, 11, 12 }, { 20, 21, 22 } }; // 10 * row + column, cells of 1
            float[,] b = Math2D.Bilinear(m, 3, 3, 0, 1, 0, 1, No, 2, 2, 0.5f, 1, 0.5f, 1, No);
            Assert.Equal(5.5f, b[0, 0], 4); // centre (1, 1) lies between the first two rows and columns
            // Target centre (2, 2) lies between source rows and columns 1 and 2: (11 + 12 + 21 +
            // 22) / 4 = 16.5.
            Assert.Equal(16.5f, b[1, 1], 4);
            // Origins 0.25 and 1.25 put the first target centre at 0.75 and 1.75, in source row 0
            // and column 1, so the result is the source shifted one column.
            float[,] n = Math2D.NearestNeighbor(m, 3, 3, 0, 1, 0, 1, No, 2, 2, 0.25f, 1, 1.25f, 1, No);
            Assert.Equal(new float[,] { { 1, 2 }, { 11, 12 } }, n);
            // half a cell past the last row, which has no data: no value, and nothing read past the source
            float[,] m2 = { { 0, 1, 2 }, { 10, 11, 12 }, { No, No, No } };
            Assert.Equal(No, Math2D.NearestNeighbor(m2, 3, 3, 0, 1, 0, 1, No, 2, 3, 2.5f, 1, 0, 1, No)[0, 0]);
            float[,] m3 = { { 0, 1, 2 }, { 10, 11, 12 }, { 20, 21, 40 } };
            // (11 + 12 + 21 + 40) / 4 = 21; the 40 shows the last row and column are read.
            Assert.Equal(21f, Math2D.Bilinear(m3, 3, 3, 0, 1, 0, 1, No, 1, new[] { 1.5f }, new[] { 1.5f }, No)[0], 4); // mean of the last two rows and columns
            // six sample points at the same distance from the one cell: each weighs a sixth
            int[] ka0, kr1, kc1;
            float[] w;
            int nKA0;
            // Each (r, c) pair is 5 from (0, 0), e.g. 3² + 4² = 25.
            Math2D.NearestNeighborFastInitialize(new float[] { 1, 2, 3, 4, 5, 6 }, new float[] { 5, -5, 0, 0, 3, 4 }, new float[] { 0, 0, 5, -5, 4, 3 }, 6, No, false, 10, false, 1, 1, 0, 1, 0, 1, No, out ka0, out kr1, out kc1, out w, out nKA0);
            Assert.Equal(6, nKA0);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, ka0);
            // The tie is shared: all six indices are kept, each with a sixth.
            Assert.All(w, x => Assert.Equal(1f / 6, x));
        }

        [Fact]
        public void InverseSquaredDistanceAtSamplePoints()
        {
            float[] a = { 2, 4, 10 };
            float[] r = { 0, 0, 2 };
            float[] c = { 0, 2, 1 };
            // Radius 1.5, unit cells at origin 0, so cell (r, c) coincides with a sample point at
            // (r, c).
            float[,] z = Math2D.InverseSquaredDistance(a, null, r, c, 3, No, 1.5f, true, 4, 4, 0, 1, 0, 1, No);
            Assert.Equal(2f, z[0, 0], 4);
            Assert.Equal(3f, z[0, 1], 4);  // halfway between 2 and 4, 10 out of reach
            Assert.Equal(10f, z[2, 1], 4);
            Assert.Equal((2f + 10f / 2) / 1.5f, z[1, 0], 4); // weights 1/d2: 1 and 1/2
            // Cell (3, 3) is √5 from (2, 1) and farther from the others, beyond 1.5, so it gets no
            // data.
            Assert.Equal(No, z[3, 3]);
            // a skipped point before two weighted ones at equal distance from cell (1,1)
            float[] a2 = { No, 10, 20 }, w2 = { 5, 1, 3 }, r2 = { 0, 1, 1 }, c2 = { 0, 0, 2 };
            // Point 0 is in reach (√2) but has no data and is skipped; points 1 and 2 are both 1
            // away with weights 1 and 3: (10 + 60) / 4 = 17.5.
            Assert.Equal(17.5f, Math2D.InverseSquaredDistance(a2, w2, r2, c2, 3, No, 1.5f, true, 3, 3, 0, 1, 0, 1, No)[1, 1], 4);
            int[] KA0, KR1, KC1;
            float[] w;
            int nKA0;
            Math2D.InverseSquaredDistanceFastInitialize(a2, w2, r2, c2, 3, No, 1.5f, true, 3, 3, 0, 1, 0, 1, No, out KA0, out KR1, out KC1, out w, out nKA0);
            // Weights computed once by the initializer and applied to the same values reproduce
            // the direct result.
            Assert.Equal(17.5f, Math2D.InterpolateMatrixFromWeights(a2, No, 3, 3, No, KA0, KR1, KC1, w, nKA0)[1, 1], 4);
            // a point without data now: asked once whether to abort, Yes aborts
            float[] a3 = { No, No, 20 };
            float[,] z3 = null;
            Assert.Single(FormHelper.Answer(() => z3 = Math2D.InterpolateMatrixFromWeights(a3, No, 3, 3, No, KA0, KR1, KC1, w, nKA0), null, DialogResult.No));
            // Answering No goes on without point 1, leaving point 2's 20 alone.
            Assert.Equal(20f, z3[1, 1], 4);
            FormHelper.Answer(() => z3 = Math2D.InterpolateMatrixFromWeights(a3, No, 3, 3, No, KA0, KR1, KC1, w, nKA0), null, DialogResult.Yes);
            Assert.Null(z3);
        }
    }

    public class MatrixTests
    {
        [Fact]
        public void SolveDeterminantAndInverse()
        {
            Matrix a = new Matrix(new double[,] { { 2, 1, -1 }, { -3, -1, 2 }, { -2, 1, 2 } });
            double[] x;
            // The solution is (2, 3, -1); the determinant expands to 2 · (-4) - 1 · (-2) - 1 ·
            // (-5) = -1.
            Assert.True(a.SolveSE(new double[] { 8, -11, -3 }, out x));
            Assert.Equal(new[] { 2.0, 3.0, -1.0 }, new[] { Math.Round(x[0], 9), Math.Round(x[1], 9), Math.Round(x[2], 9) });
            double det;
            Assert.Equal(1, a.Determinant(out det));
            Assert.Equal(-1, det, 9);
            Matrix inv;
            Assert.Equal(1, a.Inverse(out inv));
            // A times its inverse must give the identity to nine decimals.
            Matrix id = a.ProductWith(inv);
            for (int n = 0; n < 3; n++)
                for (int k = 0; k < 3; k++) Assert.Equal(n == k ? 1 : 0, id.M[n, k], 9);
        }

        [Fact]
        public void ZeroPivotNeedsARowPermutation()
        {
            // The first pivot is 0, so the solve needs a row swap; (2, 1, 3) satisfies 0 + 2 + 3 =
            // 5, 2 + 1 + 3 = 6 and 4 + 1 + 9 = 14.
            Matrix a = new Matrix(new double[,] { { 0, 2, 1 }, { 1, 1, 1 }, { 2, 1, 3 } });
            double[] x;
            Assert.True(a.SolveSE(new double[] { 5, 6, 14 }, out x));
            Assert.Equal(new[] { 2.0, 1.0, 3.0 }, new[] { Math.Round(x[0], 9), Math.Round(x[1], 9), Math.Round(x[2], 9) });
            // The second row is twice the first, so the determinant is 0 and Inverse returns -1.
            Matrix singular = new Matrix(new double[,] { { 1, 2 }, { 2, 4 } });
            Matrix inv;
            Assert.Equal(-1, singular.Inverse(out inv));
            // invertible, but a zero pivot that no row permutation avoids: not reported as inverted
            Assert.Equal(-1, new Matrix(new double[,] { { 1, 1, 0 }, { 1, 1, 1 }, { 0, 1, 1 } }).Inverse(out inv));
        }
    }
}
