using System;
using System.Linq;

using EvnoMex;

namespace EvnoMex
{
    /// <summary>
    /// Every method is static and the class holds no fields. Most operations exist as a float and a
    /// double overload with identical steps, so a change made to one overload needs the same change
    /// in its twin to keep the two consistent.
    /// </summary>
    public class Math2D
    {
        /// <summary>
        /// Allocates an n1 by n2 array and writes c into every cell; the int, float and double
        /// overloads below do the same. The resamplers call it with the target NoData, so any cell
        /// the interpolation never reaches stays marked as empty.
        /// </summary>
        public static bool[,] Uniform(int n1, int n2, bool c)
        {
            bool[,] m0 = new bool[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m0[k, j] = c;
            }
            return m0;
        }
        /// <summary>
        /// Integer fill; GetIndexes starts from a grid of -1 built with it.
        /// </summary>
        public static int[,] Uniform(int n1, int n2, int c)
        {
            int[,] m0 = new int[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m0[k, j] = c;
            }
            return m0;
        }
        /// <summary>
        /// AreaAverage uses this float fill with 0 for its running sums and weights, and most
        /// resamplers use it with noData1 for their output.
        /// </summary>
        public static float[,] Uniform(int n1, int n2, float c)
        {
            float[,] m0 = new float[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m0[k, j] = c;
            }
            return m0;
        }
        public static double[,] Uniform(int n1, int n2, double c)
        {
            double[,] m0 = new double[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m0[k, j] = c;
            }
            return m0;
        }

        /// <summary>
        /// Allocates a fresh n1 by n2 array and copies cell by cell, so the result never shares
        /// storage with m0 and callers can modify it freely. m0 must be at least n1 by n2,
        /// otherwise an IndexOutOfRangeException is thrown; a larger m0 is cropped to its top-left
        /// n1 by n2 block. The other Copy overloads follow the same rule.
        /// </summary>
        public static bool[,] Copy(bool[,] m0, int n1, int n2)
        {
            bool[,] m = new bool[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m[k, j] = m0[k, j];
            }
            return m;
        }
        public static byte[,] Copy(byte[,] m0, int n1, int n2)
        {
            byte[,] m = new byte[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m[k, j] = m0[k, j];
            }
            return m;
        }
        public static int[,] Copy(int[,] m0, int n1, int n2)
        {
            int[,] m = new int[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m[k, j] = m0[k, j];
            }
            return m;
        }
        public static float[,] Copy(float[,] m0, int n1, int n2)
        {
            float[,] m = new float[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m[k, j] = m0[k, j];
            }
            return m;
        }
        public static double[,] Copy(double[,] m0, int n1, int n2)
        {
            double[,] m = new double[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                    m[k, j] = m0[k, j];
            }
            return m;
        }

        /// <summary>
        /// Flattens without filtering. foreach over a rectangular array visits cells in row-major
        /// order with the last index fastest, so for a grid with n2 columns v[k] comes from m0[k /
        /// n2, k % n2].
        /// </summary>
        public static double[] CopyTo1D(double[,] m0)
        {
            double[] v = new double[m0.Length];
            int k = 0;
            foreach (double x in m0)
            {
                v[k] = x;
                k++;
            }
            return v;
        }
        /// <summary>
        /// Packs the cells that differ from NoData in row-major order, then trims the buffer.
        /// Example: {{1,-9},{3,4}} with NoData -9 gives {1,3,4}. A NaN NoData never compares equal
        /// to anything, so in that case NaN cells are kept as values.
        /// </summary>
        public static float[] CopyTo1D(float[,] m0, float NoData)
        {
            float[] v = new float[m0.Length];
            int k = 0;
            foreach (float x in m0)
            {
                // Only non-NoData cells advance k, so k ends as the count of kept values and the
                // kept values fill v from index 0 without gaps.
                if (x != NoData)
                {
                    v[k] = x;
                    k++;
                }
            }
            // Three outcomes: nothing kept gives an empty array, some cells dropped gives a copy
            // of entries 0 to k-1, and none dropped returns the full buffer as it is. The empty
            // case is tested first, so no range ending at -1 is requested.
            if (k == 0)
                v = new float[0] { };
            else if (k < m0.Length)
                v = Math1D.Copy(v, 0, k - 1);
            return v;
        }
        /// <summary>
        /// Double twin of the float filter above; the double GetPercentile overloads rely on it to
        /// drop NoData before ranking.
        /// </summary>
        public static double[] CopyTo1D(double[,] m0, double NoData)
        {
            double[] v = new double[m0.Length];
            int k = 0;
            foreach (double x in m0)
            {
                if (x != NoData)
                {
                    v[k] = x;
                    k++;
                }
            }
            if (k == 0)
                v = new double[0] { };
            else if (k < m0.Length)
                v = Math1D.Copy(v, 0, k - 1);
            return v;
        }
        /// <summary>
        /// Adds a mask: a cell is kept only when Sel is true there and its value is not NoData.
        /// Only the first n1 rows and n2 columns are walked, so Sel must cover at least that block.
        /// The buffer is sized from m0.Length, so the trim test compares k with the whole array and
        /// not with n1*n2.
        /// </summary>
        public static float[] CopyTo1D(float[,] m0, int n1, int n2, float NoData, bool[,] Sel)
        {
            float[] v = new float[m0.Length];
            int k = 0;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // Sel is tested first, so cells outside the selection are skipped whatever
                    // their value.
                    if (Sel[i, j] && m0[i, j] != NoData)
                    {
                        v[k] = m0[i, j];
                        k++;
                    }
                }
            }
            if (k == 0)
                v = new float[0] { };
            else if (k < m0.Length)
                v = Math1D.Copy(v, 0, k - 1);
            return v;
        }
        public static double[] CopyTo1D(double[,] m0, int n1, int n2, double NoData, bool[,] Sel)
        {
            double[] v = new double[m0.Length];
            int k = 0;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (Sel[i, j] && m0[i, j] != NoData)
                    {
                        v[k] = m0[i, j];
                        k++;
                    }
                }
            }
            if (k == 0)
                v = new double[0] { };
            else if (k < m0.Length)
                v = Math1D.Copy(v, 0, k - 1);
            return v;
        }
        /// <summary>
        /// Inverse of the row-major packing: v[k] lands at row k / n2, column k % n2. v needs at
        /// least n1*n2 entries; any extra entries are ignored. Example: v = {1,2,3,4,5,6} with n1 =
        /// 2 and n2 = 3 gives the rows {1,2,3} and {4,5,6}.
        /// </summary>
        public static float[,] Reformat1DTo2D(float[] v, int n1, int n2)
        {
            float[,] m0 = new float[n1, n2];
            int k = 0;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    m0[i, j] = v[k];
                    k++;
                }
            }
            return m0;
        }

        //expand a m0[n1,n2] into a m[n1+2,n2+2]
        public static float[,] ExtendBoundary(float[,] m0, int n1, int n2, float noData)
        {
            // Adds a one-cell frame around the grid: the interior is shifted by one row and one
            // column, each frame cell on an edge copies the nearest original edge cell, and the
            // four corners get noData. Example: the 2x2 {{a,b},{c,d}} becomes the 4x4 with rows
            // {N,a,b,N}, {a,a,b,b}, {c,c,d,d}, {N,c,d,N}. Bilinear relies on this so that border
            // cells have a neighbour on each side.
            float[,] m = new float[n1 + 2, n2 + 2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m[i + 1, j + 1] = m0[i, j];
            }
            // Left and right frame columns copy the first and last source column of the same row,
            // so values next to a vertical edge extend one cell outward unchanged.
            for (int i = 0; i < n1; i++)
            {
                m[i + 1, 0] = m0[i, 0];
                m[i + 1, n2 + 1] = m0[i, n2 - 1];
            }
            // Top and bottom frame rows copy the first and last source row in the same way;
            // corners are skipped here because j runs only over the interior columns.
            for (int j = 0; j < n2; j++)
            {
                m[0, j + 1] = m0[0, j];
                m[n1 + 1, j + 1] = m0[n1 - 1, j];
            }
            // None of the loops writes a corner, so without these four assignments the corners
            // would keep the default 0 of the new array instead of the sentinel.
            m[0, 0] = noData;
            m[n1 + 1, 0] = noData;
            m[0, n2 + 1] = noData;
            m[n1 + 1, n2 + 1] = noData;
            return m;
        }
        /// <summary>
        /// Double twin of the framing above; the double Bilinear overloads call it before
        /// interpolating.
        /// </summary>
        public static double[,] ExtendBoundary(double[,] m0, int n1, int n2, double noData)
        {
            double[,] m = new double[n1 + 2, n2 + 2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m[i + 1, j + 1] = m0[i, j];
            }
            for (int i = 0; i < n1; i++)
            {
                m[i + 1, 0] = m0[i, 0];
                m[i + 1, n2 + 1] = m0[i, n2 - 1];
            }
            for (int j = 0; j < n2; j++)
            {
                m[0, j + 1] = m0[0, j];
                m[n1 + 1, j + 1] = m0[n1 - 1, j];
            }
            m[0, 0] = noData;
            m[n1 + 1, 0] = noData;
            m[0, n2 + 1] = noData;
            m[n1 + 1, n2 + 1] = noData;
            return m;
        }
        /// <summary>
        /// Frames m0 like the sized overload but takes the sizes from the coordinate vectors x10
        /// (rows) and x20 (columns), and also returns those vectors extended by one entry at each
        /// end. The new end coordinates continue the spacing of the first and of the last pair.
        /// Example: x10 = {10, 12, 15} gives x1 = {8, 10, 12, 15, 18}.
        /// </summary>
        public static float[,] ExtendBoundary(float[,] m0, float[] x10, float[] x20, float noData,out float[] x1,out float[] x2)
        {
            int nn1 = x10.Length;
            int nn2 = x20.Length;
            int n1 = nn1 + 2;
            int n2 = nn2 + 2;
            float[,] m = new float[n1, n2];
            x1 = new float[n1];
            x2 = new float[n2];
            for (int i = 0; i < nn1; i++)
            {
                for (int j = 0; j < nn2; j++)
                    m[i + 1, j + 1] = m0[i, j];
            }
            for (int i = 0; i < nn1; i++)
            {
                m[i + 1, 0] = m0[i, 0];
                m[i + 1, nn2 + 1] = m0[i, nn2 - 1];
                x1[i + 1] = x10[i];
            }
            // Spacing comes from the first pair; a one-element vector has no pair, so a step of 1
            // is used. The next line does the same at the far end with the last pair.
            x1[0] = x10[0] - (nn1 > 1 ? x10[1] - x10[0] : 1);
            x1[nn1 + 1] = x10[nn1 - 1] + (nn1 > 1 ? x10[nn1 - 1] - x10[nn1 - 2] : 1);
            for (int j = 0; j < nn2; j++)
            {
                m[0, j + 1] = m0[0, j];
                m[nn1 + 1, j + 1] = m0[nn1 - 1, j];
                x2[j + 1] = x20[j];
            }
            x2[0] = x20[0] - (nn2 > 1 ? x20[1] - x20[0] : 1);
            x2[nn2 + 1] = x20[nn2 - 1] + (nn2 > 1 ? x20[nn2 - 1] - x20[nn2 - 2] : 1);
            // Corners again get noData, so the coordinate-based Bilinear also treats them as
            // missing.
            m[0, 0] = noData;
            m[nn1 + 1, 0] = noData;
            m[0, nn2 + 1] = noData;
            m[nn1 + 1, nn2 + 1] = noData;
            return m;
        }
        /// <summary>
        /// Double twin of the coordinate-extending frame; used by the double coordinate-vector
        /// Bilinear.
        /// </summary>
        public static double[,] ExtendBoundary(double[,] m0, double[] x10, double[] x20, double noData, out double[] x1, out double[] x2)
        {
            int nn1 = x10.Length;
            int nn2 = x20.Length;
            int n1 = nn1 + 2;
            int n2 = nn2 + 2;
            double[,] m = new double[n1, n2];
            x1 = new double[n1];
            x2 = new double[n2];
            for (int i = 0; i < nn1; i++)
            {
                for (int j = 0; j < nn2; j++)
                    m[i + 1, j + 1] = m0[i, j];
            }
            for (int i = 0; i < nn1; i++)
            {
                m[i + 1, 0] = m0[i, 0];
                m[i + 1, nn2 + 1] = m0[i, nn2 - 1];
                x1[i + 1] = x10[i];
            }
            x1[0] = x10[0] - (nn1 > 1 ? x10[1] - x10[0] : 1);
            x1[nn1 + 1] = x10[nn1 - 1] + (nn1 > 1 ? x10[nn1 - 1] - x10[nn1 - 2] : 1);
            for (int j = 0; j < nn2; j++)
            {
                m[0, j + 1] = m0[0, j];
                m[nn1 + 1, j + 1] = m0[nn1 - 1, j];
                x2[j + 1] = x20[j];
            }
            x2[0] = x20[0] - (nn2 > 1 ? x20[1] - x20[0] : 1);
            x2[nn2 + 1] = x20[nn2 - 1] + (nn2 > 1 ? x20[nn2 - 1] - x20[nn2 - 2] : 1);
            m[0, 0] = noData;
            m[nn1 + 1, 0] = noData;
            m[0, nn2 + 1] = noData;
            m[nn1 + 1, nn2 + 1] = noData;
            return m;
        }

        //operation between 2 variables
        public static double[,] Operation(double[,] x,double[,] y, int n1,int n2,int option)
        {
            // Applies one element-wise operator chosen by option: 1 adds, 2 subtracts, 3
            // multiplies, 4 divides and 5 raises x to the power y. Any other option leaves every
            // cell at 0. NoData is not recognised here, so sentinel cells enter the arithmetic
            // like ordinary values, and division by zero follows IEEE rules, giving infinity or
            // NaN rather than throwing.
            double[,] z = new double[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (option == 1)
                        z[k, j] = x[k, j] + y[k, j];
                    else if (option == 2)
                        z[k, j] = x[k, j] - y[k, j];
                    else if (option == 3)
                        z[k, j] = x[k, j] * y[k, j];
                    else if (option == 4)
                        z[k, j] = x[k, j] / y[k, j];
                    else if (option == 5)
                        z[k, j] = Math.Pow(x[k, j], y[k, j]);
                }
            }
            return z;
        }        

        //flipping 
        public static float[,] Reflection(float[,] m0, int n1,int n2,bool okR1,bool okR2)
        {
            // okR1 flips the rows (row k goes to n1-1-k), okR2 flips the columns (column j goes to
            // n2-1-j), both together rotate by 180 degrees, and neither flag gives a plain copy.
            // Example: with n1 = 3 and okR1 only, row 0 moves to row 2 and row 1 stays. The branch
            // is tested per cell but depends only on the flags, so every cell follows the same
            // mapping.
            float[,] m = new float[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                int kk = n1 - 1 - k;
                for(int j=0;j<n2;j++)
                {
                    int jj = n2 - 1 - j;
                    if (okR1 && !okR2)
                    {
                        m[kk, j] = m0[k, j];
                    }
                    else if (!okR1 && okR2)
                    {
                        m[k, jj] = m0[k, j];
                    }
                    else if (okR1 && okR2)
                    {
                        m[kk, jj] = m0[k, j];
                    }
                    else
                    {
                        m[k, j] = m0[k, j];
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Double twin of the flip above, with the same four cases.
        /// </summary>
        public static double[,] Reflection(double[,] m0, int n1, int n2, bool okR1, bool okR2)
        {
            double[,] m = new double[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                int kk = n1 - 1 - k;
                for (int j = 0; j < n2; j++)
                {
                    int jj = n2 - 1 - j;
                    if (okR1 && !okR2)
                    {
                        m[kk, j] = m0[k, j];
                    }
                    else if (!okR1 && okR2)
                    {
                        m[k, jj] = m0[k, j];
                    }
                    else if (okR1 && okR2)
                    {
                        m[kk, jj] = m0[k, j];
                    }
                    else
                    {
                        m[k, j] = m0[k, j];
                    }
                }
            }
            return m;
        }

        public static float[,] ZoomIn(float[,] m0, int n01, int n02,int n)
        {
            // For n below 2 no enlargement happens and m0 itself is returned, not a copy, so later
            // writes to the result also change the caller's array.
            if (n < 2)
                return m0;
            else
            {
                // Each source cell becomes an n by n block: source (k0, j0) fills rows k0*n to
                // k0*n+n-1 and columns j0*n to j0*n+n-1. Example: n = 3 turns a 2x2 into a 6x6,
                // and source (1,0) fills rows 3 to 5 of columns 0 to 2.
                float[,] m = new float[n01*n, n02*n];
                for (int k0=0;k0<n01;k0++)
                {
                    for (int j0=0;j0<n02;j0++)
                    {
                        for (int kk = 0; kk < n; kk++)
                        {
                            for (int jj = 0; jj < n; jj++)
                                m[k0*n+kk, j0*n+jj] = m0[k0, j0];
                        }
                    }
                }
                return m;
            }
        }
        /// <summary>
        /// Double twin of the block enlargement, including the same return of m0 itself for n below
        /// 2.
        /// </summary>
        public static double[,] ZoomIn(double[,] m0, int n01, int n02, int n)
        {
            if (n < 2)
                return m0;
            else
            {
                double[,] m = new double[n01 * n, n02 * n];
                for (int k0 = 0; k0 < n01; k0++)
                {
                    for (int j0 = 0; j0 < n02; j0++)
                    {
                        for (int kk = 0; kk < n; kk++)
                        {
                            for (int jj = 0; jj < n; jj++)
                                m[k0 * n + kk, j0 * n + jj] = m0[k0, j0];
                        }
                    }
                }
                return m;
            }
        }

        //ToInt, ToFloat
        public static int[,] ToInt(float[,] m0,int n1,int n2)
        {
            // Rounds each cell with Math.Round, which by default sends halves to the even
            // neighbour (2.5 becomes 2, 3.5 becomes 4), then casts to int. NoData is rounded like
            // any other value, so callers who need a distinct integer sentinel must replace it
            // first, as ReassignValuesForMaxContrast does.
            int[,] m = new int[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m[i, j] = (int)Math.Round(m0[i, j]);
            }
            return m;
        }
        public static int[,] ToInt(double[,] m0, int n1, int n2)
        {
            int[,] m = new int[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m[i, j] = (int)Math.Round(m0[i, j]);
            }
            return m;
        }
        /// <summary>
        /// Narrows each double with Convert.ToSingle, so digits beyond float precision (about seven
        /// significant digits) are lost and magnitudes beyond the float range become infinity.
        /// </summary>
        public static float[,] ToFloat(double[,] m0d, int n1, int n2)
        {
            float[,] m0 = new float[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m0[i, j] = Convert.ToSingle(m0d[i, j]);
            }
            return m0;
        }
        /// <summary>
        /// Widening copy; integers larger than 2^24 in magnitude may lose their last digits in
        /// float.
        /// </summary>
        public static float[,] ToFloat(int[,] m0i, int n1, int n2)
        {
            float[,] m0 = new float[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m0[i, j] = m0i[i, j];
            }
            return m0;
        }
        /// <summary>
        /// Exact widening: every int is representable as a double, so the int grid can be recovered
        /// unchanged.
        /// </summary>
        public static double[,] ToDouble(int[,] m0i, int n1, int n2)
        {
            double[,] m0 = new double[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    m0[i, j] = m0i[i, j];
            }
            return m0;
        }

        //replace a value by another
        public static int[,] Replace(int[,] m0, int n1, int n2, int m1, int m2)
        {
            // Builds a new array where cells exactly equal to m1 become m2 and all other cells are
            // copied. ReassignValuesForMaxContrast uses this pair of calls to swap NoData for
            // int.MinValue and back.
            int[,] m = new int[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m0[i, j] == m1)
                        m[i, j] = m2;
                    else
                        m[i, j] = m0[i, j];
                }
            }
            return m;
        }
        /// <summary>
        /// Float comparison is exact equality, so a NaN m1 matches no cell, and values that differ
        /// from m1 only by rounding are left untouched.
        /// </summary>
        public static float[,] Replace(float[,] m0, int n1, int n2, float m1, float m2)
        {
            float[,] m = new float[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m0[i, j] == m1)
                        m[i, j] = m2;
                    else
                        m[i, j] = m0[i, j];
                }
            }
            return m;
        }
        public static double[,] Replace(double[,] m0, int n1, int n2, double m1, double m2)
        {
            double[,] m = new double[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m0[i, j] == m1)
                        m[i, j] = m2;
                    else
                        m[i, j] = m0[i, j];
                }
            }
            return m;
        }

        //add offset to all elemnts
        public static float[,] AddOffset(float[,] x, int n1, int n2, float NoData, float x0)
        {
            // Works on a copy and adds x0 to every cell that differs from NoData; NoData cells
            // keep the sentinel. Example: {1, -9, 3} with NoData -9 and x0 = 2 gives {3, -9, 5}. A
            // shifted value that lands exactly on the NoData value reads as empty to later calls.
            float[,] z = Copy(x, n1, n2);
            float x1;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    x1=z[i, j];
                    if (x1 != NoData)
                        z[i, j] += x0;
                }
            }
            return z;
        }
        //multiply all elements by a factor
        public static float[,] MultFactor(float[,] x, int n1, int n2, float NoData, float f)
        {
            // Same pattern with multiplication: every data cell is scaled by f and NoData cells
            // are skipped. Example: f = 0 turns every data cell into 0 but leaves the sentinel
            // cells as they are.
            float[,] z = Copy(x, n1, n2);
            float x1;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    x1 = z[i, j];
                    if (x1 != NoData)
                        z[i, j] *= f;
                }
            }
            return z;
        }

        //get x-minx of a 2d-matrix
        public static int GetMinMax(int[,] x, int noData, out int xmin, out int xmax)
        {
            // Returns the number of NoData cells, while the out parameters carry the smallest and
            // largest data values. If x is null or holds only NoData, xmin stays at int.MaxValue
            // and xmax at int.MinValue, so xmin > xmax signals that no data was found. Example:
            // {{4,-9},{7,1}} with noData -9 returns 1, xmin 1 and xmax 7.
            int countNoData = 0;
            xmin = int.MaxValue;
            xmax = int.MinValue;
            if (x != null)
            {
                foreach (int x1 in x)
                {
                    if (x1 == noData)
                        countNoData++;
                    else
                    {
                        if (x1 < xmin) xmin = x1;
                        if (x1 > xmax) xmax = x1;
                    }
                }
            }
            return countNoData;
        }
        /// <summary>
        /// Float version of the scan. A NaN cell that is not the NoData value fails both
        /// comparisons, so it neither counts as NoData nor moves the extremes. float.MinValue is
        /// the most negative finite float, so any data value replaces the initial xmax.
        /// </summary>
        public static int GetMinMax(float[,] x, float noData, out float xmin, out float xmax)
        {
            int countNoData = 0;
            xmin = float.MaxValue;
            xmax = float.MinValue;
            if (x != null)
            {
                foreach (float x1 in x)
                {
                    if (x1 == noData)
                        countNoData++;
                    else
                    {
                        if (x1 < xmin) xmin = x1;
                        if (x1 > xmax) xmax = x1;
                    }
                }
            }
            return countNoData;
        }
        public static int GetMinMax(double[,] x, double noData, out double xmin, out double xmax)
        {
            int countNoData = 0;
            xmin = double.MaxValue;
            xmax = double.MinValue;
            if (x != null)
            {
                foreach (double x1 in x)
                {
                    if (x1 == noData)
                        countNoData++;
                    else
                    {
                        if (x1 < xmin) xmin = x1;
                        if (x1 > xmax) xmax = x1;
                    }
                }
            }
            return countNoData;
        }

        //get percentile P               
        public static float GetPercentile(float[,] x, float noData, float p)
        {
            // Drops NoData cells through CopyTo1D and passes the remaining values to
            // Math1D.GetPercentile, so the percentile is taken over data cells only.
            float[] v = CopyTo1D(x, noData);
            return Math1D.GetPercentile(v, p);
        }
        /// <summary>
        /// Same, restricted to cells selected by Sel within the first n1 rows and n2 columns.
        /// </summary>
        public static float GetPercentile(float[,] x, int n1, int n2, float noData, bool[,] Sel, float p)
        {
            float[] v = CopyTo1D(x, n1, n2, noData, Sel);
            return Math1D.GetPercentile(v, p);
        }
        public static double GetPercentile(double[,] x, double noData, double p)
        {
            double[] v = CopyTo1D(x, noData);
            return Math1D.GetPercentile(v, p);
        }
        /// <summary>
        /// Array form of p: the data values are extracted once and Math1D.GetPercentile returns one
        /// result per requested percentile.
        /// </summary>
        public static float[] GetPercentile(float[,] x, float noData, float[] p)
        {
            float[] v = CopyTo1D(x, noData);
            return Math1D.GetPercentile(v, p);
        }
        public static double[] GetPercentile(double[,] x, double noData, double[] p)
        {
            double[] v = CopyTo1D(x, noData);
            return Math1D.GetPercentile(v, p);
        }

        //bound values values between x0 and x1
        public static int[,] Bound(int[,] x, int n1, int n2, int noData, int xmin, int xmax)
        {
            // Copies x and then clamps each data cell into [xmin, xmax]; NoData cells stay
            // unchanged. Example: xmin 0 and xmax 5 turn {-3, 2, 9, NoData} into {0, 2, 5,
            // NoData}. ReassignValuesForMaxContrastS uses it with one bound at 0 to merge all
            // negative or all positive classes into class 0.
            int[,] z = Copy(x, n1, n2);
            if (x != null)
            {
                for (int k = 0; k < n1; k++)
                {
                    for (int j = 0; j < n2; j++)
                    {
                        if (x[k, j] != noData)
                        {
                            if (x[k, j] < xmin)
                                z[k, j] = xmin;
                            else if (x[k, j] > xmax)
                                z[k, j] = xmax;
                        }
                    }
                }
            }
            return z;
        }

        //sum 2 2-dim matrices
        public static int[,] Sum(int[,] m1, int[,] m2, int n1, int n2,int dv1,int dv2)
        {
            // Adds cell by cell where neither input holds its own sentinel (dv1 for m1, dv2 for
            // m2); if either is missing the result cell gets dv1, so the output uses m1's
            // sentinel. Example: m1 = {1, -9}, m2 = {5, 2} with dv1 = -9 gives {6, -9}.
            int[,] m = new int[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m1[k, j] != dv1 && m2[k, j] != dv2)
                        m[k, j] = m1[k, j] + m2[k, j];
                    else
                        m[k, j] = dv1;
                }
            }
            return m;
        }
        /// <summary>
        /// Float twin of the masked sum; again a missing value in either input yields dv1.
        /// </summary>
        public static float[,] Sum(float[,] m1, float[,] m2, int n1, int n2, float dv1, float dv2)
        {
            float[,] m = new float[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m1[k, j] != dv1 && m2[k, j] != dv2)
                        m[k, j] = m1[k, j] + m2[k, j];
                    else
                        m[k, j] = dv1;
                }
            }
            return m;
        }
        /// <summary>
        /// Computes m1 minus m2 wherever both hold data and writes dv1 elsewhere, so the order of
        /// the arguments sets both the sign and the output sentinel.
        /// </summary>
        public static float[,] Diff(float[,] m1, float[,] m2, int n1, int n2, float dv1, float dv2)
        {
            float[,] m = new float[n1, n2];
            for (int k = 0; k < n1; k++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m1[k, j] != dv1 && m2[k, j] != dv2)
                        m[k, j] = m1[k, j] - m2[k, j];
                    else
                        m[k, j] = dv1;
                }
            }
            return m;
        }


        //resampling of (m0,r0,c0,noData0) to (r1,c1,noData1) using the nearest neighbour  (same as resize in Matlab)
        public static float[,] NearestNeighbor(float[,] m0, int nr0, int nc0, float r0,float dr0,float c0,float dc0, float noData0,int nr1, int nc1,float r1,float dr1,float c1,float dc1,float noData1)
        {
            // Resamples onto a regular target grid by taking, for each target cell centre, the
            // nearest source cell. Grids are described by origin (r0, c0), cell size (dr0, dc0)
            // and counts, with r along rows and c along columns. The output is prefilled with
            // noData1, so cells that map outside the source, or onto a NoData source cell without
            // a usable tie neighbour, stay empty.
            float[,] m = Math2D.Uniform(nr1, nc1, noData1);
            // Target cell centres: the first lies half a target cell (0.5*dr1) past the origin r1
            // and the rest follow in steps of dr1, one per target row; C1 does the same for the
            // columns.
            float[] R1 = Math1D.Linspace(r1 + 0.5f * dr1, dr1, nr1, true);
            float[] C1 = Math1D.Linspace(c1 + 0.5f * dc1, dc1, nc1, true);
            // Converts each centre to a fractional source index with scale 1/dr0 and offset
            // -r0/dr0-0.5; read as scale then offset this is (R - r0)/dr0 - 0.5, an integer
            // exactly at a source cell centre. Example: r0 = 0, dr0 = 10, r1 = 0 and dr1 = 5 give
            // centres 2.5, 7.5 and 12.5, indices -0.25, 0.25 and 0.75, and nearest source rows 0,
            // 0 and 1.
            R1 = Math1D.LinearT(R1, 1f / dr0, -r0/dr0-0.5f);
            C1 = Math1D.LinearT(C1, 1f / dc0, -c0/dc0-0.5f);
            int[] KR1 = Math1D.Round(R1);
            int[] KC1 = Math1D.Round(C1);
            // Residuals of the rounding (option 2 is subtraction): a residual of exactly plus or
            // minus 0.5 means the target centre sits on the border between two source cells, so
            // both are equally near.
            float[] dR1 = Math1D.Operation(R1, Math1D.ToFloat(KR1), 2);
            float[] dC1 = Math1D.Operation(C1, Math1D.ToFloat(KC1), 2);
            for (int k=0;k<nr1;k++)
            {
                // A whole target row is skipped when its nearest source row lies outside 0 to
                // nr0-1; the column test below does the same per column, and skipped cells keep
                // noData1.
                if (0 <= KR1[k] && KR1[k] <= nr0 - 1)
                {
                    for (int j = 0; j < nc1; j++)
                    {
                        if (0 <= KC1[j] && KC1[j] <= nc0 - 1)
                        {
                            if (m0[KR1[k], KC1[j]] != noData0)
                                m[k, j] = m0[KR1[k], KC1[j]];
                            else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[j]) == 0.5)
                            {
                                // Order of the tries: the row neighbour in the direction of the
                                // residual, then the column neighbour, then the four diagonals;
                                // the first that exists inside the grid and holds data wins, and
                                // if none does the cell stays noData1.
                                if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && m0[KR1[k] + 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j]];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && m0[KR1[k] - 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j]];
                                else if (dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k], KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] + 1];
                                else if (dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k], KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] + 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] + 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] - 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] + 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] - 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] - 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] + 1];
                            }
                        }
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Double twin of the regular-grid nearest-neighbour resampler with the same tie rules.
        /// </summary>
        public static double[,] NearestNeighbor(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            double[,] m = Math2D.Uniform(nr1, nc1, noData1);
            double[] R1 = Math1D.Linspace(r1 + 0.5 * dr1, dr1, nr1, true);
            double[] C1 = Math1D.Linspace(c1 + 0.5 * dc1, dc1, nc1, true);
            R1 = Math1D.LinearT(R1, 1d / dr0, -r0 / dr0 - 0.5);
            C1 = Math1D.LinearT(C1, 1d / dc0, -c0 / dc0 - 0.5);
            int[] KR1 = Math1D.Round(R1);
            int[] KC1 = Math1D.Round(C1);
            double[] dR1 = Math1D.Operation(R1, Math1D.ToDouble(KR1), 2);
            double[] dC1 = Math1D.Operation(C1, Math1D.ToDouble(KC1), 2);
            for (int k = 0; k < nr1; k++)
            {
                if (0 <= KR1[k] && KR1[k] <= nr0 - 1)
                {
                    for (int j = 0; j < nc1; j++)
                    {
                        if (0 <= KC1[j] && KC1[j] <= nc0 - 1)
                        {
                            if (m0[KR1[k], KC1[j]] != noData0)
                                m[k, j] = m0[KR1[k], KC1[j]];
                            else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[j]) == 0.5)
                            {
                                if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && m0[KR1[k] + 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j]];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && m0[KR1[k] - 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j]];
                                else if (dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k], KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] + 1];
                                else if (dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k], KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] + 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] + 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] - 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] + 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] - 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] - 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] + 1];
                            }
                        }
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Same selection as the regular-grid overload, but the source rows and columns are
        /// described by coordinate vectors r0 and c0 instead of an origin and a step.
        /// </summary>
        public static float[,] NearestNeighbor(float[,] m0, int nr0, int nc0, float[] r0, float[] c0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            float[,] m = Math2D.Uniform(nr1, nc1, noData1);
            float[] R1 = Math1D.Linspace(r1 + 0.5f * dr1, dr1, nr1, true);
            float[] C1 = Math1D.Linspace(c1 + 0.5f * dc1, dc1, nc1, true);
            // Math1D.FindIndex locates each target centre as a fractional index along the
            // coordinate vectors, replacing the linear mapping; rounding, range tests and the
            // half-cell fallback then proceed exactly as in the regular version.
            R1 = Math1D.FindIndex(r0, R1);
            C1 = Math1D.FindIndex(c0, C1);
            int[] KR1 = Math1D.Round(R1);
            int[] KC1 = Math1D.Round(C1);
            float[] dR1 = Math1D.Operation(R1, Math1D.ToFloat(KR1), 2);
            float[] dC1 = Math1D.Operation(C1, Math1D.ToFloat(KC1), 2);
            for (int k = 0; k < nr1; k++)
            {
                if (0 <= KR1[k] && KR1[k] <= nr0 - 1)
                {
                    for (int j = 0; j < nc1; j++)
                    {
                        if (0 <= KC1[j] && KC1[j] <= nc0 - 1)
                        {
                            if (m0[KR1[k], KC1[j]] != noData0)
                                m[k, j] = m0[KR1[k], KC1[j]];
                            else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[j]) == 0.5)
                            {
                                if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && m0[KR1[k] + 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j]];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && m0[KR1[k] - 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j]];
                                else if (dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k], KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] + 1];
                                else if (dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k], KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] + 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] + 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] - 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] + 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] - 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] - 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] + 1];
                            }
                        }
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Double twin of the coordinate-vector nearest-neighbour resampler.
        /// </summary>
        public static double[,] NearestNeighbor(double[,] m0, int nr0, int nc0, double[] r0, double[] c0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            double[,] m = Math2D.Uniform(nr1, nc1, noData1);
            double[] R1 = Math1D.Linspace(r1 + 0.5 * dr1, dr1, nr1, true);
            double[] C1 = Math1D.Linspace(c1 + 0.5 * dc1, dc1, nc1, true);
            R1 = Math1D.FindIndex(r0, R1);
            C1 = Math1D.FindIndex(c0, C1);
            int[] KR1 = Math1D.Round(R1);
            int[] KC1 = Math1D.Round(C1);
            double[] dR1 = Math1D.Operation(R1, Math1D.ToDouble(KR1), 2);
            double[] dC1 = Math1D.Operation(C1, Math1D.ToDouble(KC1), 2);
            for (int k = 0; k < nr1; k++)
            {
                if (0 <= KR1[k] && KR1[k] <= nr0 - 1)
                {
                    for (int j = 0; j < nc1; j++)
                    {
                        if (0 <= KC1[j] && KC1[j] <= nc0 - 1)
                        {
                            if (m0[KR1[k], KC1[j]] != noData0)
                                m[k, j] = m0[KR1[k], KC1[j]];
                            else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[j]) == 0.5)
                            {
                                if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && m0[KR1[k] + 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j]];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && m0[KR1[k] - 1, KC1[j]] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j]];
                                else if (dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k], KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] + 1];
                                else if (dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k], KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k], KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] + 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] + 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] - 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] - 1];
                                else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[j] == -0.5 && KC1[j] > 0 && m0[KR1[k] + 1, KC1[j] - 1] != noData0)
                                    m[k, j] = m0[KR1[k] + 1, KC1[j] - 1];
                                else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[j] == 0.5 && KC1[j] < nc0 - 1 && m0[KR1[k] - 1, KC1[j] + 1] != noData0)
                                    m[k, j] = m0[KR1[k] - 1, KC1[j] + 1];
                            }
                        }
                    }
                }
            }
            return m;
        }

        //takes the information from adjacent holes
        public static float[,] NearestNeighborFilling(float[,] m0, int n1, int n2, float noData)
        {
            // Fills NoData cells from their four direct neighbours in repeated passes. In each
            // pass an empty cell takes the value that most of its data neighbours share; if no
            // value has a majority and every neighbour inside the grid holds data, one of them is
            // chosen at random; otherwise the cell waits for a later pass in which more neighbours
            // may have been filled. Passes stop when nothing remains unresolved or a pass resolves
            // no more than the one before.
            float[,] m = Math2D.Copy(m0, n1, n2);
            float[] v=new float[4];
            Random gen = new Random();
            // Loop control: k counts cells left unresolved by a pass and k_not the count from the
            // pass before. The start values make the first pass run for any grid with more than
            // one cell and use n1*n2-1 as its reference; a 1x1 grid runs no pass and comes back as
            // a copy.
            int k_not = n1 * n2;
            int k = k_not - 1;
            while (k > 0 && k < k_not)
            {
                k_not = k;
                k = 0;
                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < n2; j++)
                    {
                        // Neighbours are read from m0, the state before this pass, so a value
                        // written in this pass cannot spread further until the next pass and the
                        // majority decisions do not depend on scan order.
                        if (m0[i, j] == noData)
                        {
                            int kv = 0;
                            int kn = 0;
                            // kv counts neighbours that hold data and stores their values in v; kn
                            // counts neighbours that exist inside the grid, so kv == kn means no
                            // in-grid neighbour is empty.
                            if (i > 0)
                            {
                                if (m0[i - 1, j] != noData)
                                {
                                    v[kv] = m0[i - 1, j];
                                    kv++;
                                }
                                kn++;
                            }
                            if (i < n1 - 1)
                            {
                                if (m0[i + 1, j] != noData)
                                {
                                    v[kv] = m0[i + 1, j];
                                    kv++;
                                }
                                kn++;
                            }
                            if (j > 0)
                            {
                                if (m0[i, j - 1] != noData)
                                {
                                    v[kv] = m0[i, j - 1];
                                    kv++;
                                }
                                kn++;
                            }
                            if (j < n2 - 1)
                            {
                                if (m0[i, j + 1] != noData)
                                {
                                    v[kv] = m0[i, j + 1];
                                    kv++;
                                }
                                kn++;
                            }
                            // Majority rules: one data neighbour is taken as is, two must agree,
                            // and of three any pair that agrees wins. Example: up 5, down 5, left
                            // 7 with the right side outside the grid gives 5.
                            if (kv == 1)
                            {
                                m[i, j] = v[0];
                            }
                            else if (kv == 2)
                            {
                                if (v[0] == v[1])
                                {
                                    m[i, j] = v[0];
                                }
                            }
                            else if (kv == 3)
                            {
                                if (v[0] == v[1] || v[0] == v[2])
                                    m[i, j] = v[0];
                                else if (v[1] == v[2])
                                    m[i, j] = v[1];
                            }
                            else if (kv == 4)
                            {
                                // With four values, sorting puts equal values side by side:
                                // {1,1,2,3} gives 1, {1,2,2,3} or {1,2,2,2} gives 2, {1,2,3,3}
                                // gives 3, while a 2-2 split such as {1,1,2,2} or four different
                                // values sets nothing here.
                                Array.Sort(v);
                                if (v[0] == v[1] && v[2] != v[3])
                                    m[i, j] = v[0];
                                else if (v[1] == v[2])
                                    m[i, j] = v[1];
                                else if (v[0] != v[1] && v[2] == v[3])
                                    m[i, j] = v[3];
                            }
                            // Still empty after the majority rules: when every in-grid neighbour
                            // has data the value is picked at random among them, otherwise the
                            // cell counts as unresolved. Example: a corner cell with neighbours 5
                            // and 7 gets one of them at random.
                            if (m[i, j] == noData)
                            {
                                if (kv == kn)
                                    m[i, j] = v[gen.Next(0, kn)];
                                else
                                    k++;
                            }
                        }
                    }
                }
                // The next pass reads this pass's result; reassigning the local m0 does not change
                // the caller's array.
                m0 = Math2D.Copy(m, n1, n2);
            }
            return m;
        }
        /// <summary>
        /// Double twin of the majority-based gap filling, with the same pass and tie rules.
        /// </summary>
        public static double[,] NearestNeighborFilling(double[,] m0, int n1, int n2, double noData)
        {
            double[,] m = Math2D.Copy(m0, n1, n2);
            double[] v = new double[4];
            Random gen = new Random();
            int k_not = n1 * n2;
            int k = k_not - 1;
            while (k > 0 && k < k_not)
            {
                k_not = k;
                k = 0;
                for (int i = 0; i < n1; i++)
                {
                    for (int j = 0; j < n2; j++)
                    {
                        if (m0[i, j] == noData)
                        {
                            int kv = 0;
                            int kn = 0;
                            if (i > 0)
                            {
                                if (m0[i - 1, j] != noData)
                                {
                                    v[kv] = m0[i - 1, j];
                                    kv++;
                                }
                                kn++;
                            }
                            if (i < n1 - 1)
                            {
                                if (m0[i + 1, j] != noData)
                                {
                                    v[kv] = m0[i + 1, j];
                                    kv++;
                                }
                                kn++;
                            }
                            if (j > 0)
                            {
                                if (m0[i, j - 1] != noData)
                                {
                                    v[kv] = m0[i, j - 1];
                                    kv++;
                                }
                                kn++;
                            }
                            if (j < n2 - 1)
                            {
                                if (m0[i, j + 1] != noData)
                                {
                                    v[kv] = m0[i, j + 1];
                                    kv++;
                                }
                                kn++;
                            }
                            if (kv == 1)
                            {
                                m[i, j] = v[0];
                            }
                            else if (kv == 2)
                            {
                                if (v[0] == v[1])
                                {
                                    m[i, j] = v[0];
                                }
                            }
                            else if (kv == 3)
                            {
                                if (v[0] == v[1] || v[0] == v[2])
                                    m[i, j] = v[0];
                                else if (v[1] == v[2])
                                    m[i, j] = v[1];
                            }
                            else if (kv == 4)
                            {
                                Array.Sort(v);
                                if (v[0] == v[1] && v[2] != v[3])
                                    m[i, j] = v[0];
                                else if (v[1] == v[2])
                                    m[i, j] = v[1];
                                else if (v[0] != v[1] && v[2] == v[3])
                                    m[i, j] = v[3];
                            }
                            if (m[i, j] == noData)
                            {
                                if (kv == kn)
                                    m[i, j] = v[gen.Next(0, kn)];
                                else
                                    k++;
                            }
                        }
                    }
                }
                m0 = Math2D.Copy(m, n1, n2);
            }
            return m;
        }

        //takes the information from closest cell
        public static float[,] NearestNeighborFillingS(float[,] m0, int n1, int n2, float noData)
        {
            // Fills each NoData cell with the value of the nearest data cell of the original m0,
            // using squared distance in index units and scanning the whole grid for every empty
            // cell, so the cost grows with the number of empty cells times n1*n2. Searches read
            // m0, so filled cells never act as sources.
            float[,] m = Math2D.Copy(m0, n1, n2);
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m[i, j] == noData)
                    {
                        // Starts above any possible squared distance, which is at most (n1-1)^2 +
                        // (n2-1)^2, so the first data cell found is always accepted; with no data
                        // cell anywhere, x stays noData.
                        int dmin = n1 * n1 + n2 * n2;
                        float x = noData;
                        for (int k = 0; k < n1; k++)
                        {
                            for (int h = 0; h < n2; h++)
                            {
                                if (m0[k,h] != noData)
                                {
                                    int d = (i - k) * (i - k) + (j - h) * (j - h);
                                    // Only a strictly smaller distance replaces the pick, so among
                                    // equally near cells the first in row-major order wins.
                                    if (d < dmin)
                                    {
                                        dmin = d;
                                        x = m0[k, h];
                                    }
                                }
                            }
                        }
                        m[i, j] = x;
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Double twin of the nearest-data-cell filling.
        /// </summary>
        public static double[,] NearestNeighborFillingS(double[,] m0, int n1, int n2, double noData)
        {
            double[,] m = Math2D.Copy(m0, n1, n2);
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m[i, j] == noData)
                    {
                        int dmin = n1 * n1 + n2 * n2;
                        double x = noData;
                        for (int k = 0; k < n1; k++)
                        {
                            for (int h = 0; h < n2; h++)
                            {
                                if (m0[k, h] != noData)
                                {
                                    int d = (i - k) * (i - k) + (j - h) * (j - h);
                                    if (d < dmin)
                                    {
                                        dmin = d;
                                        x = m0[k, h];
                                    }
                                }
                            }
                        }
                        m[i, j] = x;
                    }
                }
            }
            return m;
        }
        

        //smoothing avarage,take into account only the grid points within a circle
        public static float[,] Smoothing(float[,] m0, int n1, int n2, float noData, float r, bool okOnlyGapFilling, int weightType, float rCenter, out int countMax,out float countAve)
        {
            // Replaces each cell by the mean of the data cells inside a disc of radius r around
            // it, or only fills NoData cells when okOnlyGapFilling is set. weightType 0 gives a
            // plain mean, 1 weights by 1/distance and any other value by 1/distance squared.
            // Values are read from m0 and written to the copy m, so already smoothed cells never
            // feed their neighbours in the same call. countMax returns the number of cells in the
            // disc and countAve the mean number of contributors per grid cell.
            float[,] m = Math2D.Copy(m0, n1, n2);
            // A radius below 1 leaves the copy unchanged and reports both counts as 1.
            if (r >= 1)
            {
                float r2 = r * r;
                // Window half-width is the integer part of r, capped at the larger grid dimension
                // minus 1, since larger offsets can never land inside the grid.
                int rr = (int)r;
                int r2max = n1 > n2 ? n1 : n2;
                r2max--;
                if (rr > r2max)
                    rr = r2max;
                int rr2 = 2 * rr + 1;
                // Disc mask over the square of offsets -rr to rr: true where the squared offset is
                // at most r*r. Example: r = 1 keeps 5 offsets (the centre and its four sides), r =
                // 1.5 keeps all 9 of the 3x3, and r = 2 keeps 13.
                bool[,] okd = new bool[rr2, rr2];
                countMax = 0;
                for(int ki=0;ki<rr2;ki++)
                {
                    for (int kj = 0; kj < rr2; kj++)
                    {
                        float d=Convert.ToSingle(Math.Pow(ki - rr, 2) + Math.Pow(kj - rr, 2));
                        okd[ki, kj] = d<=r2;
                        if (okd[ki, kj])
                            countMax++;
                    }
                }
                // rCenter is squared because it stands in for the centre cell's own squared
                // distance, which is 0 and would give an infinite weight in the inverse-distance
                // modes; the value passed in is in cell units.
                rCenter = (float)Math.Pow(rCenter, 2);
                countAve = 0;
                for (int i=0;i<n1;i++)
                {
                    // Row window clipped to the grid; the column window below is clipped the same
                    // way, so edge cells average fewer neighbours instead of reading outside the
                    // array.
                    int k_min = i - rr;
                    if (k_min < 0)
                        k_min = 0;
                    int k_max = i + rr;
                    if (k_max > n1 - 1)
                        k_max = n1 - 1;
                    for(int j=0;j<n2;j++)
                    {                        
                        int j_min = j - rr;
                        if (j_min < 0)
                            j_min = 0;
                        int j_max = j + rr;
                        if (j_max > n2 - 1)
                            j_max = n2 - 1;
                        // A cell is processed when all cells are smoothed, or, in gap-filling
                        // mode, when it is empty in m0.
                        if (!okOnlyGapFilling || m0[i, j] == noData)
                        {
                            float x = 0;
                            int k = 0;
                            float w2 = 0;
                            float w=0;
                            for (int ki = k_min; ki <= k_max; ki++)
                            {
                                // Converts a grid row into a mask row: an offset of -rr to rr
                                // becomes 0 to 2*rr. The column index below is converted the same
                                // way.
                                int ki2 = ki - i + rr;
                                for (int kj = j_min; kj <= j_max; kj++)
                                {
                                    
                                    int kj2 = kj - j + rr;
                                    if (okd[ki2, kj2])
                                    {
                                        if (m0[ki, kj] != noData)
                                        {
                                            if (weightType == 0)
                                                x += m0[ki, kj];
                                            else
                                            {
                                                // dist is the squared index distance, except that
                                                // the centre cell uses the squared rCenter. Example
                                                // with weightType 2: a side neighbour gets weight 1,
                                                // a diagonal neighbour 1/2, and the centre with
                                                // rCenter 0.5 gets 4.
                                                float dist = (ki == i && kj == j) ? rCenter : (float)Math.Pow(Math.Abs(ki - i), 2) + (float)Math.Pow(Math.Abs(kj - j), 2);
                                                // weightType 1 takes the square root first, giving
                                                // 1/distance; every other nonzero weightType uses
                                                // 1/distance squared.
                                                w2 = 1f / (weightType == 1 ? (float)Math.Sqrt(dist) : dist);
                                                x += m0[ki, kj] * w2;
                                                w += w2;
                                            }
                                            k++;
                                        }
                                    }
                                }
                            }
                            if (k == 0)
                            {
                                m0[i, j] = noData;
                            }
                            else
                                m[i, j] = x / (weightType == 0 ? k : w);
                            // k is the number of data cells that contributed to this cell; summed
                            // over the processed cells it becomes countAve.
                            countAve += k;
                        }
                    }
                }
                // The sum is divided by all n1*n2 cells, including those skipped in gap-filling
                // mode, so in that mode countAve is diluted by the cells that were not processed.
                countAve /= (n1 * n2);
            }
            else
            {
                countMax = 1;
                countAve = 1;
            }
            return m;
        }
        /// <summary>
        /// Double twin of the disc smoothing with the same weighting modes and counters.
        /// </summary>
        public static double[,] Smoothing(double[,] m0, int n1, int n2, double noData, double r, bool okOnlyGapFilling, int weightType, double rCenter, out int countMax, out double countAve)
        {
            double[,] m = Math2D.Copy(m0, n1, n2);
            if (r >= 1)
            {
                double r2 = r * r;
                int rr = (int)r;
                int r2max = n1 > n2 ? n1 : n2;
                r2max--;
                if (rr > r2max)
                    rr = r2max;
                int rr2 = 2 * rr + 1;
                bool[,] okd = new bool[rr2, rr2];
                countMax = 0;
                for (int ki = 0; ki < rr2; ki++)
                {
                    for (int kj = 0; kj < rr2; kj++)
                    {
                        double d = Math.Pow(ki - rr, 2) + Math.Pow(kj - rr, 2);
                        okd[ki, kj] = d <= r2;
                        if (okd[ki, kj])
                            countMax++;
                    }
                }
                rCenter = Math.Pow(rCenter, 2);
                countAve = 0;
                for (int i = 0; i < n1; i++)
                {
                    int k_min = i - rr;
                    if (k_min < 0)
                        k_min = 0;
                    int k_max = i + rr;
                    if (k_max > n1 - 1)
                        k_max = n1 - 1;
                    for (int j = 0; j < n2; j++)
                    {
                        int j_min = j - rr;
                        if (j_min < 0)
                            j_min = 0;
                        int j_max = j + rr;
                        if (j_max > n2 - 1)
                            j_max = n2 - 1;
                        if (!okOnlyGapFilling || m0[i, j] == noData)
                        {
                            double x = 0;
                            int k = 0;
                            double w2 = 0;
                            double w = 0;
                            for (int ki = k_min; ki <= k_max; ki++)
                            {
                                int ki2 = ki - i + rr;
                                for (int kj = j_min; kj <= j_max; kj++)
                                {
                                    int kj2 = kj - j + rr;
                                    if (okd[ki2, kj2])
                                    {
                                        if (m0[ki, kj] != noData)
                                        {
                                            if (weightType == 0)
                                                x += m0[ki, kj];
                                            else
                                            {
                                                double dist = (ki == i && kj == j) ? rCenter : Math.Pow(Math.Abs(ki - i), 2) + Math.Pow(Math.Abs(kj - j), 2);
                                                w2 = 1d / (weightType == 1 ? Math.Sqrt(dist) : dist);
                                                x += m0[ki, kj] * w2;
                                                w += w2;
                                            }
                                            k++;
                                        }
                                    }
                                }
                            }
                            if (k == 0)
                            {
                                m0[i, j] = noData;
                            }
                            else
                                m[i, j] = x / (weightType == 0 ? k : w);
                            countAve += k;
                        }
                    }
                }
                countAve /= (n1 * n2);
            }
            else
            {
                countMax = 1;
                countAve = 1;
            }
            return m;
        }

        //cap all values between dmin and dmax
        public static float[,] Capping(float[,] m0, int n1, int n2, float noData, float dMin, float dMax, out int countMin, out int countMax)
        {
            // Works on a copy and clamps data cells into [dMin, dMax], counting in countMin the
            // cells raised to dMin and in countMax those lowered to dMax. Example: {-2, 3, 12,
            // NoData} with limits 0 and 10 becomes {0, 3, 10, NoData} with countMin 1 and countMax
            // 1.
            float[,] m = Math2D.Copy(m0, n1, n2);            
            countMin = 0;
            countMax = 0;
            for (int i = 0; i < n1; i++)
            {
                
                for (int j = 0; j < n2; j++)
                {
                    // NoData cells are neither clamped nor counted.
                    if (m[i, j] != noData)
                    {
                        if (m[i, j] < dMin)
                        {
                            m[i, j] = dMin;
                            countMin++;
                        }
                        else if (m[i, j] > dMax)
                        {
                            m[i, j] = dMax;
                            countMax++;
                        }
                    }
                }
            }
            return m;
        }
        /// <summary>
        /// Double twin of the counted clamping.
        /// </summary>
        public static double[,] Capping(double[,] m0, int n1, int n2, double noData, double dMin, double dMax, out int countMin, out int countMax)
        {
            double[,] m = Math2D.Copy(m0, n1, n2);
            countMin = 0;
            countMax = 0;
            for (int i = 0; i < n1; i++)
            {

                for (int j = 0; j < n2; j++)
                {
                    if (m[i, j] != noData)
                    {
                        if (m[i, j] < dMin)
                        {
                            m[i, j] = dMin;
                            countMin++;
                        }
                        else if (m[i, j] > dMax)
                        {
                            m[i, j] = dMax;
                            countMax++;
                        }
                    }
                }
            }
            return m;
        }

        //resampling of (m0,r0,c0,noData0) to (r1,c1,noData1) using the bilinear interpolation (not the same as resize in "Matlab")
        public static float[,] Bilinear(float[,] m0, int nr0, int nc0, float r0, float dr0, float c0, float dc0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            //extend using NoData
            float[,] M0 = Math2D.ExtendBoundary(m0, nr0, nc0, noData0);
            // Resamples by weighting the four source cells around each target centre, after
            // framing the source with ExtendBoundary so that border cells have neighbours on both
            // sides. A NoData corner is dropped and the remaining weights are renormalised, so a
            // target next to a hole takes the weighted mean of the corners that hold data; with
            // all four missing it keeps noData1. nr0b and nc0b are the framed sizes.
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            // The frame adds one cell before the first source row and column, so the origin moves
            // back by one cell; framed index 1 corresponds to source index 0.
            float R0 = r0 - dr0;
            float C0 = c0 - dc0;
            float[,] M1 = Math2D.Uniform(nr1, nc1, noData1);
            // Target cell centres, half a target cell past r1 and c1 and then one step apart, as
            // in NearestNeighbor.
            float[] x0 = Math1D.Linspace(r1 + 0.5f * dr1, dr1, nr1, true);
            float[] y0 = Math1D.Linspace(c1 + 0.5f * dc1, dc1, nc1, true);
            // Same mapping as NearestNeighbor but against the framed origin, so x0 is a fractional
            // framed index that is an integer at framed cell centres.
            x0 = Math1D.LinearT(x0, 1f / dr0, -R0 / dr0 - 0.5f);
            y0 = Math1D.LinearT(y0, 1f / dc0, -C0 / dc0 - 0.5f);
            // Lower corner of each interpolation square. The clamp to 0 through size-2 keeps KR0+1
            // and KC0+1 inside the frame, so a position exactly on the last framed centre uses
            // that centre with full weight instead of reading past the array.
            int[] KR0 = Math1D.Floor(x0);
            int[] KC0 = Math1D.Floor(y0);
            KR0=Math1D.Bound(KR0, 0, nr0b - 2);
            KC0=Math1D.Bound(KC0, 0, nc0b - 2);
            for (int k=0;k<nr1;k++)
                for(int j=0;j<nc1;j++)
                {
                    // Only positions between the first and the last framed centres are
                    // interpolated; framed index 0 lies half a source cell outside the source
                    // extent, so targets up to half a cell beyond the source edges still get
                    // values from the replicated frame.
                    if (0 <= x0[k] && x0[k] <= nr0b - 1 && 0 <= y0[j] && y0[j] <= nc0b - 1)
                    {
                        int kx = Convert.ToInt32(Math.Round(x0[k]));
                        int jy = Convert.ToInt32(Math.Round(y0[j]));
                        bool okK = Math.Abs(kx - x0[k]) < 1e-10 && kx<nr0b-1;
                        bool okJ = Math.Abs(jy - y0[j]) < 1e-10 && jy < nc0b - 1;
                        if (!okK && !okJ)
                        {
                            kx = KR0[k];
                            jy = KC0[j];
                        }
                        else
                        {
                            if (!okK)
                                kx = KR0[k];
                            else
                            {
                                if (kx == 0)
                                    okK = false;
                                else if (kx == nr0b - 1)
                                {
                                    kx--;
                                    okK = false;
                                }
                            }
                            if (!okJ)
                                jy = KC0[j];
                            else
                            {
                                if (jy == 0)
                                    okJ = false;
                                else if (jy == nc0b - 1)
                                {
                                    jy--;
                                    okJ = false;
                                }
                            }
                            if (okK && okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx-1, jy ] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx+1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx+1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int[] w = new int[4] { w1, w2, w3, w4 };
                                int w0 = w.Max();
                                if (w1 == w0 || w2 == w0) kx--;
                                if (w1 == w0 || w3==w0) jy--;
                            }
                            else if(okK)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if(w1>w2)
                                    kx--;
                            }
                            else if(okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if (w1 > w2)
                                    jy--;
                            }
                        }
                        // Bilinear weights: each corner's weight is the product of the distances
                        // to the opposite sides of the unit square, so the four add up to 1.
                        // Example: x0 = 2.25 and y0 = 3.5 give KR0 = 2, KC0 = 3 and weights 0.375
                        // for (2,3), 0.125 for (3,3), 0.375 for (2,4) and 0.125 for (3,4).
                        float z = 0;
                        float a=0;
                        float f;
                        if (M0[KR0[k], KC0[j]] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k], KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j]] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k] + 1, KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k], KC0[j] + 1] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k], KC0[j] + 1] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j] + 1] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k] + 1, KC0[j] + 1] * f;
                            a += f;
                        }
                        // a sums the weights of the corners with data and dividing by it
                        // renormalises. In the example above, if (3,4) is NoData then a = 0.875
                        // and the three remaining weights are scaled up by 1/0.875.
                        if (a > 0)
                        {
                            M1[k, j] = z / a;
                        }
                    }
                }
            return M1;
        }
        /// <summary>
        /// Double twin of the framed bilinear resampler.
        /// </summary>
        public static double[,] Bilinear(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            //extend using NoData
            double[,] M0 = Math2D.ExtendBoundary(m0, nr0, nc0, noData0);
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            double R0 = r0 - dr0;
            double C0 = c0 - dc0;
            double[,] M1 = Math2D.Uniform(nr1, nc1, noData1);
            double[] x0 = Math1D.Linspace(r1 + 0.5 * dr1, dr1, nr1, true);
            double[] y0 = Math1D.Linspace(c1 + 0.5 * dc1, dc1, nc1, true);
            x0 = Math1D.LinearT(x0, 1d / dr0, -R0 / dr0 - 0.5);
            y0 = Math1D.LinearT(y0, 1d / dc0, -C0 / dc0 - 0.5);
            int[] KR0 = Math1D.Floor(x0);
            int[] KC0= Math1D.Floor(y0);
            KR0 = Math1D.Bound(KR0, 0, nr0b - 2);
            KC0 = Math1D.Bound(KC0, 0, nc0b - 2);
                for (int k = 0; k < nr1; k++)
                    for (int j = 0; j < nc1; j++)
                        if (0 <= x0[k] && x0[k] <= nr0b - 1 && 0 <= y0[j] && y0[j] <= nc0b - 1)
                        {
                            int kx = Convert.ToInt32(Math.Round(x0[k]));
                            int jy = Convert.ToInt32(Math.Round(y0[j]));
                            bool okK = Math.Abs(kx - x0[k]) < 1e-10 && kx < nr0b - 1;
                            bool okJ = Math.Abs(jy - y0[j]) < 1e-10 && jy < nc0b - 1;
                            if (!okK && !okJ)
                            {
                                kx = KR0[k];
                                jy = KC0[j];
                            }
                            else
                            {
                                if (!okK)
                                    kx = KR0[k];
                                else
                                {
                                    if (kx == 0)
                                        okK = false;
                                    else if (kx == nr0b - 1)
                                    {
                                        kx--;
                                        okK = false;
                                    }
                                }
                                if (!okJ)
                                    jy = KC0[j];
                                else
                                {
                                    if (jy == 0)
                                        okJ = false;
                                    else if (jy == nc0b - 1)
                                    {
                                        jy--;
                                        okJ = false;
                                    }
                                }
                                if (okK && okJ)
                                {
                                    int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                    int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                    int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                    int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                    int[] w = new int[4] { w1, w2, w3, w4 };
                                    int w0 = w.Max();
                                    if (w1 == w0 || w2 == w0) kx--;
                                    if (w1 == w0 || w3 == w0) jy--;
                                }
                                else if (okK)
                                {
                                    int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                                    int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                    if (w1 > w2)
                                        kx--;
                                }
                                else if (okJ)
                                {
                                    int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                                    int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                    if (w1 > w2)
                                        jy--;
                                }
                            }
                            double z = 0;
                            double a = 0;
                            double f;
                            if (M0[KR0[k], KC0[j]] != noData0)
                            {
                                f = (KR0[k] + 1 - x0[k]) * (KC0[j] + 1 - y0[j]);
                                z += M0[KR0[k], KC0[j]] * f;
                                a += f;
                            }
                            if (M0[KR0[k] + 1, KC0[j]] != noData0)
                            {
                                f = (x0[k] - KR0[k]) * (KC0[j] + 1 - y0[j]);
                                z += M0[KR0[k] + 1, KC0[j]] * f;
                                a += f;
                            }
                            if (M0[KR0[k], KC0[j] + 1] != noData0)
                            {
                                f = (KR0[k] + 1 - x0[k]) * (y0[j] - KC0[j]);
                                z += M0[KR0[k], KC0[j] + 1] * f;
                                a += f;
                            }
                            if (M0[KR0[k] + 1, KC0[j] + 1] != noData0)
                            {
                                f = (x0[k] - KR0[k]) * (y0[j] - KC0[j]);
                                z += M0[KR0[k] + 1, KC0[j] + 1] * f;
                                a += f;
                            }
                            if (a > 0)
                            {
                                M1[k, j] = z / a;
                            }
                        }
            return M1;
        }
        public static float[,] Bilinear(float[,] m0, int nr0, int nc0, float[] r0, float[] c0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            //extend using NoData
            float[] rx, cx;
            // Coordinate-vector version: ExtendBoundary frames both the grid and the row and
            // column coordinates, extending the coordinates by one step at each end, so the frame
            // cells get positions of their own.
            float[,] M0 = Math2D.ExtendBoundary(m0, r0, c0,noData0,out rx,out cx);
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            float[,] M1 = Math2D.Uniform(nr1, nc1, noData1);
            float[] x0 = Math1D.Linspace(r1 + 0.5f * dr1, dr1, nr1, true);
            float[] y0 = Math1D.Linspace(c1 + 0.5f * dc1, dc1, nc1, true);
            // FindIndex locates each target centre as a fractional index in the framed coordinates
            // instead of the uniform-step mapping; the clamp, range test and four-corner weighting
            // that follow are unchanged.
            x0 = Math1D.FindIndex(rx, x0);
            y0 = Math1D.FindIndex(cx, y0);
            int[] KR0 = Math1D.Floor(x0);
            int[] KC0 = Math1D.Floor(y0);
            KR0 = Math1D.Bound(KR0, 0, nr0b - 2);
            KC0 = Math1D.Bound(KC0, 0, nc0b - 2);
            for (int k = 0; k < nr1; k++)
                for (int j = 0; j < nc1; j++)
                    if (0 <= x0[k] && x0[k] <= nr0b - 1 && 0 <= y0[j] && y0[j] <= nc0b - 1)
                    {
                        int kx = Convert.ToInt32(Math.Round(x0[k]));
                        int jy = Convert.ToInt32(Math.Round(y0[j]));
                        bool okK = Math.Abs(kx - x0[k]) < 1e-10 && kx < nr0b - 1;
                        bool okJ = Math.Abs(jy - y0[j]) < 1e-10 && jy < nc0b - 1;
                        if (!okK && !okJ)
                        {
                            kx = KR0[k];
                            jy = KC0[j];
                        }
                        else
                        {
                            if (!okK)
                                kx = KR0[k];
                            else
                            {
                                if (kx == 0)
                                    okK = false;
                                else if (kx == nr0b - 1)
                                {
                                    kx--;
                                    okK = false;
                                }
                            }
                            if (!okJ)
                                jy = KC0[j];
                            else
                            {
                                if (jy == 0)
                                    okJ = false;
                                else if (jy == nc0b - 1)
                                {
                                    jy--;
                                    okJ = false;
                                }
                            }
                            if (okK && okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int[] w = new int[4] { w1, w2, w3, w4 };
                                int w0 = w.Max();
                                if (w1 == w0 || w2 == w0) kx--;
                                if (w1 == w0 || w3 == w0) jy--;
                            }
                            else if(okK)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if(w1>w2)
                                    kx--;
                            }
                            else if(okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if (w1 > w2)
                                    jy--;
                            }
                        }
                        float z = 0;
                        float a = 0;
                        float f;
                        if (M0[KR0[k], KC0[j]] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k], KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j]] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k] + 1, KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k], KC0[j] + 1] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k], KC0[j] + 1] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j] + 1] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k] + 1, KC0[j] + 1] * f;
                            a += f;
                        }
                        if (a > 0)
                        {
                            M1[k, j] = z / a;
                        }
                    }
            return M1;
        }
        /// <summary>
        /// Double twin of the coordinate-vector bilinear resampler.
        /// </summary>
        public static double[,] Bilinear(double[,] m0, int nr0, int nc0, double[] r0, double[] c0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            //extend using NoData
            double[] rx, cx;
            double[,] M0 = Math2D.ExtendBoundary(m0, r0, c0, noData0, out rx, out cx);
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            double[,] M1 = Math2D.Uniform(nr1, nc1, noData1);
            double[] x0 = Math1D.Linspace(r1 + 0.5 * dr1, dr1, nr1, true);
            double[] y0 = Math1D.Linspace(c1 + 0.5 * dc1, dc1, nc1, true);
            x0 = Math1D.FindIndex(rx, x0);
            y0 = Math1D.FindIndex(cx,y0);
            int[] KR0 = Math1D.Floor(x0);
            int[] KC0 = Math1D.Floor(y0);
            KR0 = Math1D.Bound(KR0, 0, nr0b - 2);
            KC0 = Math1D.Bound(KC0, 0, nc0b - 2);
            for (int k = 0; k < nr1; k++)
                for (int j = 0; j < nc1; j++)
                    if (0 <= x0[k] && x0[k] <= nr0b - 1 && 0 <= y0[j] && y0[j] <= nc0b - 1)
                    {
                        int kx = Convert.ToInt32(Math.Round(x0[k]));
                        int jy = Convert.ToInt32(Math.Round(y0[j]));
                        bool okK = Math.Abs(kx - x0[k]) < 1e-10 && kx < nr0b - 1;
                        bool okJ = Math.Abs(jy - y0[j]) < 1e-10 && jy < nc0b - 1;
                        if (!okK && !okJ)
                        {
                            kx = KR0[k];
                            jy = KC0[j];
                        }
                        else
                        {
                            if (!okK)
                                kx = KR0[k];
                            else
                            {
                                if (kx == 0)
                                    okK = false;
                                else if (kx == nr0b - 1)
                                {
                                    kx--;
                                    okK = false;
                                }
                            }
                            if (!okJ)
                                jy = KC0[j];
                            else
                            {
                                if (jy == 0)
                                    okJ = false;
                                else if (jy == nc0b - 1)
                                {
                                    jy--;
                                    okJ = false;
                                }
                            }
                            if (okK && okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                                int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                                int[] w = new int[4] { w1, w2, w3, w4 };
                                int w0 = w.Max();
                                if (w1 == w0 || w2 == w0) kx--;
                                if (w1 == w0 || w3 == w0) jy--;
                            }
                            else if (okK)
                            {
                                int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if (w1 > w2)
                                    kx--;
                            }
                            else if (okJ)
                            {
                                int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                                int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                                if (w1 > w2)
                                    jy--;
                            }
                        }
                        double z = 0;
                        double a = 0;
                        double f;
                        if (M0[KR0[k], KC0[j]] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k], KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j]] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (KC0[j] + 1 - y0[j]);
                            z += M0[KR0[k] + 1, KC0[j]] * f;
                            a += f;
                        }
                        if (M0[KR0[k], KC0[j] + 1] != noData0)
                        {
                            f = (KR0[k] + 1 - x0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k], KC0[j] + 1] * f;
                            a += f;
                        }
                        if (M0[KR0[k] + 1, KC0[j] + 1] != noData0)
                        {
                            f = (x0[k] - KR0[k]) * (y0[j] - KC0[j]);
                            z += M0[KR0[k] + 1, KC0[j] + 1] * f;
                            a += f;
                        }
                        if (a > 0)
                        {
                            M1[k, j] = z / a;
                        }
                    }
            return M1;
        }        

        //resampling of (m0,r0,c0,noData0) to (r1,c1,noData1) using the area average interpolation
        public static float[,] AreaAverage(float[,] m0, int nr0, int nc0, float r0, float dr0, float c0, float dc0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            int[] i0, i1;
            float[] wr;
            // CompareSpatialArrays describes how the source and target row intervals overlap:
            // entry k links source row i0[k] with target row i1[k] and weight wr[k]. The column
            // call gives j0, j1 and wc likewise, and a 2D overlap weight is the product of a row
            // weight and a column weight.
            Math1D.CompareSpatialArrays(r0, dr0, nr0, r1, dr1, nr1, out i0, out i1, out wr);
            int[] j0, j1;
            float[] wc;            
            Math1D.CompareSpatialArrays(c0, dc0, nc0, c1, dc1, nc1, out j0, out j1, out wc);
            // z accumulates weighted values and w the weights of contributing data cells for each
            // target cell; both start at 0.
            float[,] z = Math2D.Uniform(nr1, nc1, 0f);
            float[,] w = Math2D.Uniform(nr1, nc1, 0f);
            for (int k = 0; k < i0.Length; k++)
            {
                for (int j = 0; j < j0.Length; j++)
                {
                    // NoData source cells add neither value nor weight, so the mean is taken over
                    // the data part of the overlap only. Example: a target covered 0.3 by a 10 and
                    // 0.7 by a 20 gets 17; if the 20 is NoData it gets 10.
                    if (m0[i0[k], j0[j]] != noData0)
                    {
                        float w1 = wr[k] * wc[j];
                        w[i1[k], j1[j]] += w1;
                        z[i1[k], j1[j]] += m0[i0[k], j0[j]] * w1;
                    }
                }
            }
            // Division happens only after all pairs have been accumulated; a target without any
            // data weight gets noData1.
            for (int k = 0; k < nr1; k++)
            {
                for (int j = 0; j < nc1; j++)
                {
                    if (w[k, j] > 0)
                    {
                        z[k, j] = z[k, j] / w[k, j];
                    }
                    else
                    {
                        z[k, j] = noData1;
                    }
                }
            }            
            return z;
        }
        /// <summary>
        /// Double twin of the area-weighted average.
        /// </summary>
        public static double[,] AreaAverage(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            int[] i0, i1;
            double[] wr;
            Math1D.CompareSpatialArrays(r0, dr0, nr0, r1, dr1, nr1, out i0, out i1, out wr);
            int[] j0, j1;
            double[] wc;
            Math1D.CompareSpatialArrays(c0, dc0, nc0, c1, dc1, nc1, out j0, out j1, out wc);
            double[,] z = Math2D.Uniform(nr1, nc1, 0d);
            double[,] w = Math2D.Uniform(nr1, nc1, 0d);
            for (int k = 0; k < i0.Length; k++)
            {
                for (int j = 0; j < j0.Length; j++)
                {
                    if (m0[i0[k], j0[j]] != noData0)
                    {
                        double w1 = wr[k] * wc[j];
                        w[i1[k], j1[j]] += w1;
                        z[i1[k], j1[j]] += m0[i0[k], j0[j]] * w1;
                    }
                }
            }
            for (int k = 0; k < nr1; k++)
            {
                for (int j = 0; j < nc1; j++)
                {
                    if (w[k, j] > 0)
                    {
                        z[k, j] = z[k, j] / w[k, j];
                    }
                    else
                    {
                        z[k, j] = noData1;
                    }
                }
            }
            return z;
        }
        public static float[,] BiggestArea(float[,] m0, int nr0, int nc0, float r0, float dr0, float c0, float dc0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            int[] i0, i1;
            float[] wr;
            // Gives each target cell the single source value with the largest total overlap
            // weight, so no new values are created by averaging, which keeps class maps valid. The
            // overlap lists are built as in AreaAverage.
            Math1D.CompareSpatialArrays(r0, dr0, nr0, r1, dr1, nr1, out i0, out i1, out wr);
            int[] j0, j1;
            float[] wc;
            Math1D.CompareSpatialArrays(c0, dc0, nc0, c1, dc1, nc1, out j0, out j1, out wc);
            // Buffer size for the records: each target row interval can meet at most
            // ceil(dr1/dr0)+1 source rows, and this count is squared and multiplied by the number
            // of target cells. The row step ratio is used for both dimensions.
            int nArray = (int)Math.Ceiling(dr1/dr0)+1;
            nArray = nr1 * nc1 * nArray * nArray;
            int[] i11 = new int[nArray];
            int[] j11 = new int[nArray];
            float[] wi11 = new float[nArray];
            float[] vi = new float[nArray];
            nArray = 0;
            // One record per overlapping data cell: target row and column, overlap weight and
            // source value; nArray now counts the filled records.
            for (int k = 0; k < i0.Length; k++)
            {
                for (int j = 0; j < j0.Length; j++)
                {
                    if (m0[i0[k], j0[j]] != noData0)
                    {
                        i11[nArray] = i1[k];
                        j11[nArray] = j1[j];
                        wi11[nArray] = wr[k] * wc[j];
                        vi[nArray] = m0[i0[k], j0[j]];
                        nArray++;
                    }
                }
            }
            // Bubble sort by target row, then target column, then value, so equal values for the
            // same target become adjacent. Passes repeat until one makes no swap, so the cost
            // grows with the square of the record count. All four parallel arrays are swapped
            // together to keep records intact.
            int nmov = 1;
            while (nmov > 0)
            {
                nmov = 0;
                for (int k = 0; k < nArray - 1; k++)
                {
                    if (i11[k] > i11[k + 1] || (i11[k] == i11[k + 1] && j11[k] > j11[k + 1]) || (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && vi[k] > vi[k + 1]))
                    {
                        Math1D.Swapping(i11, k, k + 1);
                        Math1D.Swapping(j11, k, k + 1);
                        Math1D.Swapping(wi11, k, k + 1);
                        Math1D.Swapping(vi, k, k + 1);
                        nmov++;
                    }
                }
            }
            // Merges runs of the same value on the same target by adding their weights and
            // removing the later record. k is not advanced after a merge, so a third equal record
            // is merged into the same entry. Example: value 3 with weights 0.2 and 0.25 becomes
            // one record of value 3 with weight 0.45.
            for (int k = 0; k < nArray - 1; )
            {
                if (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && vi[k] == vi[k + 1])
                {
                    wi11[k] += wi11[k + 1];
                    Math1D.Removing(i11, k + 1, nArray);
                    Math1D.Removing(j11, k + 1, nArray);
                    Math1D.Removing(wi11, k + 1, nArray);
                    Math1D.Removing(vi, k + 1, nArray);
                    nArray--;
                }
                else
                    k++;
            }
            // Within each target, records are now sorted by ascending total weight; equal weights
            // keep the ascending value order left by the first sort.
            nmov = 1;
            while (nmov > 0)
            {
                nmov = 0;
                for (int k = 0; k < nArray - 1; k++)
                {
                    if (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && wi11[k] > wi11[k + 1])
                    {
                        Math1D.Swapping(i11, k, k + 1);
                        Math1D.Swapping(j11, k, k + 1);
                        Math1D.Swapping(wi11, k, k + 1);
                        Math1D.Swapping(vi, k, k + 1);
                        nmov++;
                    }
                }
            }
            // Records are written in order, so for each target the last write, which is the
            // heaviest value, wins. Example: records 5 (0.3) then 3 (0.45) leave 3. With equal
            // weights the larger value is written last. Targets without any data record keep
            // noData1.
            float[,] z = Math2D.Uniform(nr1, nc1, noData1);
            for (int k = 0; k < nArray; k++)
            {
                z[i11[k], j11[k]] = vi[k];
            }
            return z;
        }
        /// <summary>
        /// Double twin of the largest-overlap resampler.
        /// </summary>
        public static double[,] BiggestArea(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            int[] i0, i1;
            double[] wr;
            Math1D.CompareSpatialArrays(r0, dr0, nr0, r1, dr1, nr1, out i0, out i1, out wr);
            int[] j0, j1;
            double[] wc;
            Math1D.CompareSpatialArrays(c0, dc0, nc0, c1, dc1, nc1, out j0, out j1, out wc);
            int nArray = (int)Math.Ceiling(dr1 / dr0) + 1;
            nArray = nr1 * nc1 * nArray * nArray;
            int[] i11 = new int[nArray];
            int[] j11 = new int[nArray];
            double[] wi11 = new double[nArray];
            double[] vi = new double[nArray];
            nArray = 0;
            for (int k = 0; k < i0.Length; k++)
            {
                for (int j = 0; j < j0.Length; j++)
                {
                    if (m0[i0[k], j0[j]] != noData0)
                    {
                        i11[nArray] = i1[k];
                        j11[nArray] = j1[j];
                        wi11[nArray] = wr[k] * wc[j];
                        vi[nArray] = m0[i0[k], j0[j]];
                        nArray++;
                    }
                }
            }
            int nmov = 1;
            while (nmov > 0)
            {
                nmov = 0;
                for (int k = 0; k < nArray - 1; k++)
                {
                    if (i11[k] > i11[k + 1] || (i11[k] == i11[k + 1] && j11[k] > j11[k + 1]) || (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && vi[k] > vi[k + 1]))
                    {
                        Math1D.Swapping(i11, k, k + 1);
                        Math1D.Swapping(j11, k, k + 1);
                        Math1D.Swapping(wi11, k, k + 1);
                        Math1D.Swapping(vi, k, k + 1);
                        nmov++;
                    }
                }
            }
            for (int k = 0; k < nArray - 1; )
            {
                if (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && vi[k] == vi[k + 1])
                {
                    wi11[k] += wi11[k + 1];
                    Math1D.Removing(i11, k + 1, nArray);
                    Math1D.Removing(j11, k + 1, nArray);
                    Math1D.Removing(wi11, k + 1, nArray);
                    Math1D.Removing(vi, k + 1, nArray);
                    nArray--;
                }
                else
                    k++;
            }
            nmov = 1;
            while (nmov > 0)
            {
                nmov = 0;
                for (int k = 0; k < nArray - 1; k++)
                {
                    if (i11[k] == i11[k + 1] && j11[k] == j11[k + 1] && wi11[k] > wi11[k + 1])
                    {
                        Math1D.Swapping(i11, k, k + 1);
                        Math1D.Swapping(j11, k, k + 1);
                        Math1D.Swapping(wi11, k, k + 1);
                        Math1D.Swapping(vi, k, k + 1);
                        nmov++;
                    }
                }
            }
            double[,] z = Math2D.Uniform(nr1, nc1, noData1);
            for (int k = 0; k < nArray; k++)
            {
                z[i11[k], j11[k]] = vi[k];
            }
            return z;
        }

        //fill selection around true selection
        public static bool[,] IsData(float[,] m, int nr, int nc, float noData)
        {
            // True where the cell differs from noData; ToSelection turns such a mask back into
            // numbers.
            bool[,] dataOk = new bool[nr, nc];
            for (int k = 0; k < nr; k++)
            {
                for (int j = 0; j < nc; j++)
                    dataOk[k, j] = m[k, j] != noData;
            }
            return dataOk;
        }
        public static bool[,] IsData(double[,] m, int nr, int nc, double noData)
        {
            bool[,] dataOk = new bool[nr, nc];
            for (int k = 0; k < nr; k++)
            {
                for (int j = 0; j < nc; j++)
                    dataOk[k, j] = m[k, j] != noData;
            }
            return dataOk;
        }       
        /// <summary>
        /// Grows a selection by marking the cells on straight raster lines between pairs of
        /// selected cells at most d apart, repeating until a whole round adds nothing. It works on
        /// a copy of dataOk0. Each round steps the pair distance through 2, 3 and so on up to d,
        /// and the search box for the next round is the union of the boxes reported by those steps.
        /// </summary>
        public static bool[,] FillSelectionWithinDistance(bool[,] dataOk0, int nr, int nc, float d)
        {
            bool[,] dataOk = Math2D.Copy(dataOk0, nr, nc);
            int krmin = 0;
            int krmax = nr-1;
            int kcmin = 0;
            int kcmax = nc - 1;
            // Starts at 1 so the first round runs; later rounds run only while the previous round
            // filled at least one cell.
            long count = 1;
            while (count > 0)
            {
                count = 0;
                // Pairs closer than 2 have no cell strictly between them, so the distance starts
                // at 2. Example: d = 3.5 runs the steps 2, 3 and 3.5; a d below 2 runs none and
                // the copy is returned unchanged.
                float d2 = 2;
                int kr2min = nr - 1;
                int kr2max = 0;
                int kc2min = nc - 1;
                int kc2max = 0;
                while (d2 <= d)
                {
                    int krmin2 = krmin;
                    int krmax2 = krmax;
                    int kcmin2 = kcmin;
                    int kcmax2 = kcmax;
                    // Each step gets its own copy of the current box, so all steps of a round
                    // search the same region; the helper overwrites the copies with the box around
                    // what it filled.
                    long c = FillSelectionWithinDistanceAux(dataOk, nr, nc, d2, ref krmin2, ref krmax2, ref kcmin2, ref kcmax2);
                    // Progress output: one console line per step with the distance and the number
                    // of cells it filled.
                    Console.WriteLine("di=" + d2.ToString() + ", counti=" + c.ToString());
                    d2++;
                    // When an integer step overshoots a fractional d, the last step is pulled back
                    // to d itself; for an integer d the test fails and the inner loop ends.
                    if (d2 > d && d2 - 1 < d)
                        d2 = d;
                    count += c;
                    //redefine the selection domain 
                    if (kr2min > krmin2)
                        kr2min = krmin2;                    
                    if (kr2max < krmax2)                    
                        kr2max = krmax2;                    
                    if (kc2min > kcmin2)                    
                        kc2min = kcmin2;
                    if (kc2max < kcmax2)                    
                        kc2max = kcmax2;                    
                }
                // The next round searches only around the cells filled in this round. The union
                // starts inverted (minimum at the far end, maximum at 0) so that the first
                // reported box sets it.
                krmin = kr2min;
                krmax = kr2max;
                kcmin = kc2min;
                kcmax = kc2max;
            }
            return dataOk;
        }
        /// <summary>
        /// Fills, in place, the cells on raster lines joining selected pairs whose offset lies on
        /// the circle of radius d: for each row offset i from 0 to the integer part of d, the
        /// column offset k1 is the largest integer with i*i + k1*k1 &lt;= d*d. Both diagonals of
        /// each such rectangle are tried. Returns the number of newly selected cells and, through
        /// the ref bounds, the box around them widened by the integer part of d and clamped to the
        /// grid.
        /// </summary>
        private static long FillSelectionWithinDistanceAux(bool[,] dataOk, int nr, int nc, float d, ref int krmin0, ref int krmax0, ref int kcmin0, ref int kcmax0)
        {
            int di = (int)d;
            long count = 0;
            // An integer part below 1 allows no pair of distinct cells, so nothing is filled and
            // the ref bounds are left unchanged.
            if (di >= 1)
            {
                int krmin2 = nr - 1;
                int krmax2 = 0;
                int kcmin2 = nc - 1;
                int kcmax2 = 0;
                //loop for the selection region
                float d2 = d * d;
                // k1 starts at di - i, which always fits because (di-i)^2 + i^2 <= di^2, and grows
                // while the next value still fits. Example: d = 3 gives k1 = 3, 2, 2 and 0 for i =
                // 0, 1, 2 and 3.
                for (int i = 0; i <= di; i++)
                {
                    int k1 = di - i;
                    int k1_2 = i * i;
                    while ((k1 + 1) * (k1 + 1) + k1_2 <= d2)
                        k1++;
                    // The loops stop i rows and k1 columns short of the box's far edges, so the
                    // partner cell (ir+i, ij+k1) stays inside the box and the grid.
                    for (int ir = krmin0; ir < krmax0 + 1 - i; ir++)
                        for (int ij = kcmin0; ij < kcmax0 + 1 - k1; ij++)
                        {
                            //fill the cells on the line between (ir,ij) and (ir+i,ij+k1)
                            if (dataOk[ir, ij] && dataOk[ir + i, ij + k1])
                            {
                                // Steps along the longer side of the offset: when i > k1 each
                                // intermediate row k gets column round(k*k1/i), otherwise each
                                // intermediate column k gets row round(k*i/k1). Cells are marked
                                // as soon as they are found, so later pairs in the same call can
                                // already use them.
                                if (i > k1)
                                {
                                    for (int k = 1; k < i; k++)
                                    {
                                        double d2t = (double)k * k1 / i;
                                        int d2t0 = (int)d2t;
                                        // A fractional part of exactly 0.5 means the line passes
                                        // midway between two cells, and that step is skipped
                                        // instead of picking one. Example: i = 2, k1 = 1 gives 0.5
                                        // at k = 1, so that pair fills nothing, while i = 3, k1 =
                                        // 1 fills (ir+1, ij) and (ir+2, ij+1).
                                        if (d2t - d2t0 != 0.5)
                                        {
                                            int i0 = ir + k;
                                            int j0 = ij + (int)Math.Round(d2t);
                                            // Only newly selected cells are counted and widen the
                                            // fill box; cells that were already true are left
                                            // alone.
                                            if (!dataOk[i0, j0])
                                            {
                                                dataOk[i0, j0] = true;
                                                count++;
                                                if (krmin2 > i0) krmin2 = i0;
                                                if (krmax2 < i0) krmax2 = i0;
                                                if (kcmin2 > j0) kcmin2 = j0;
                                                if (kcmax2 < j0) kcmax2 = j0;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // When i equals k1 this branch takes exact diagonal steps, and
                                    // when i is 0 it fills the row segment between (ir, ij) and
                                    // (ir, ij+k1).
                                    for (int k = 1; k < k1; k++)
                                    {
                                        double d2t = (double)k * i / k1;
                                        int d2t0 = (int)d2t;
                                        if (d2t - d2t0 != 0.5)
                                        {
                                            int i0 = ir + (int)Math.Round(d2t);
                                            int j0 = ij + k;
                                            if (!dataOk[i0, j0])
                                            {
                                                dataOk[i0, j0] = true;
                                                count++;
                                                if (krmin2 > i0) krmin2 = i0;
                                                if (krmax2 < i0) krmax2 = i0;
                                                if (kcmin2 > j0) kcmin2 = j0;
                                                if (kcmax2 < j0) kcmax2 = j0;
                                            }
                                        }
                                    }
                                }
                            }
                            //fill the cells on the line between (ir+i,ij) and (ir,ij+k1)
                            if (i > 0 && k1 > 0 && dataOk[ir + i, ij] && dataOk[ir, ij + k1])
                            {
                                // Second pair, from (ir+i, ij) to (ir, ij+k1), across the other
                                // diagonal of the same rectangle; it needs both offsets nonzero,
                                // since otherwise it would repeat the first pair. Rows are counted
                                // back from ir+i so the line runs the other way.
                                if (i > k1)
                                {
                                    for (int k = 1; k < i; k++)
                                    {
                                        double d2t = (double)k * k1 / i;
                                        int d2t0 = (int)d2t;
                                        if (d2t - d2t0 != 0.5)
                                        {
                                            int i0 = ir + i - k;
                                            int j0 = ij + (int)Math.Round(d2t);
                                            if (!dataOk[i0, j0])
                                            {
                                                dataOk[i0, j0] = true;
                                                count++;
                                                if (krmin2 > i0) krmin2 = i0;
                                                if (krmax2 < i0) krmax2 = i0;
                                                if (kcmin2 > j0) kcmin2 = j0;
                                                if (kcmax2 < j0) kcmax2 = j0;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int k = 1; k < k1; k++)
                                    {
                                        double d2t = (double)k * i / k1;
                                        int d2t0 = (int)d2t;
                                        if (d2t - d2t0 != 0.5)
                                        {
                                            int i0 = ir + i - (int)Math.Round(d2t);
                                            int j0 = ij + k;
                                            if (!dataOk[i0, j0])
                                            {
                                                dataOk[i0, j0] = true;
                                                count++;
                                                if (krmin2 > i0) krmin2 = i0;
                                                if (krmax2 < i0) krmax2 = i0;
                                                if (kcmin2 > j0) kcmin2 = j0;
                                                if (kcmax2 < j0) kcmax2 = j0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                }
                // The fill box is widened by di on every side, because a cell filled here can pair
                // with selected cells up to di away in the next round, and then clamped to the
                // grid.
                krmin0 = krmin2 - di;
                if (krmin0 < 0)
                    krmin0 = 0;
                krmax0 = krmax2 + di;
                if (krmax0 >= nr)
                    krmax0 = nr - 1;
                kcmin0 = kcmin2 - di;
                if (kcmin0 < 0)
                    kcmin0 = 0;
                kcmax0 = kcmax2 + di;
                if (kcmax0 >= nc)
                    kcmax0 = nc - 1;
            }
            return count;
        }

        //from bool to float value
        public static float[,] ToSelection(bool[,] dataOk, int nr, int nc, float noData)
        {
            // Writes 1 for selected cells and noData elsewhere, so a selection can be stored or
            // combined as a numeric grid.
            float[,] m = new float[nr, nc];
            for (int k = 0; k < nr; k++)            
                for (int j = 0; j < nc; j++)
                    m[k, j] = dataOk[k, j] ? 1 : noData;
            return m;
        }
        /// <summary>
        /// Double twin of the mask-to-grid conversion.
        /// </summary>
        public static double[,] ToSelection(bool[,] dataOk, int nr, int nc, double noData)
        {
            double[,] m = new double[nr, nc];
            for (int k = 0; k < nr; k++)
                for (int j = 0; j < nc; j++)
                    m[k, j] = dataOk[k, j] ? 1 : noData;
            return m;
        }

        //resampling from irregular cloud of points to a regular grid using the nearest neighbour in the searchR radius
        public static float[,] NearestNeighbor(float[] a0, float[] r0, float[] c0,int n0, float noData0,bool okDiscrete, float searchR, bool okForceSearchR, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            // Point k sits at (r0[k], c0[k]) in target index units: squared distances are taken to
            // the integer row ki and column kj of each target cell. For each cell the data points
            // tied at the smallest distance within searchR are kept; with none in range and
            // okForceSearchR false the overall nearest data point is used instead, and with
            // okForceSearchR true the cell keeps noData1. The cost is one pass over all n0 points
            // per target cell.
            float[,] z = Math2D.Uniform(nr1, nc1, noData1);
            Random gen = new Random();
            // The radius is compared in squared form, so no square roots are taken and a point
            // exactly at searchR counts as inside.
            float searchR2 = searchR * searchR;
            float[] aa0 = new float[n0];//for the point with smallest distance or points within searchR
            float[] v2 = new float[n0];
            for(int ki=0;ki<nr1;ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    // n counts the tied nearest points found so far; aa0 and v2 hold their values
                    // and squared distances from index 0 and are reused for every cell.
                    int n = 0;
                    float value=noData1;
                    float smallestDist = float.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if(a0[k]!=noData0)
                        {
                            float v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if(v0<=searchR2)
                            {
                                // A closer point restarts the tie list at index 0, an equal
                                // distance appends to it, and a farther point is ignored. Example:
                                // squared distances 4, 1 and 1 met in that order leave two
                                // entries, both at 1.
                                if(n==0 || v2[0]>v0)
                                {
                                    n = 0;
                                    aa0[n] = a0[k];
                                    v2[n] = v0;
                                    n++;
                                }
                                else if(v2[0]==v0)
                                {
                                    aa0[n] = a0[k];
                                    v2[n] = v0;
                                    n++;
                                }
                            }
                            // Tracked independently of the radius, so a fallback exists when
                            // nothing lies within searchR; skipped when okForceSearchR makes the
                            // radius a hard limit.
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                value = a0[k];
                                smallestDist = v0;
                            }
                        }
                    }
                    // Fallback to the single nearest data point. If no point holds data, value is
                    // still noData1 and the cell ends up noData1.
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = value;
                        v2[n] = smallestDist;
                        n++;
                    }

                    // One point gives its value directly. Several equidistant points are averaged
                    // for continuous data; for discrete data (okDiscrete) the most frequent value
                    // among them wins, with a random choice when several values share the top
                    // frequency.
                    if (n == 1)
                        z[ki, kj] = aa0[0];
                    else if (n > 1)
                    {
                        float[] aa = new float[n];
                        for (int i = 0; i < n; i++)
                            aa[i] = aa0[i];
                        if (!okDiscrete)
                            z[ki, kj] = aa.Average();
                        else
                        {
                            float[] mode;
                            Math1D.GetMode(aa, out mode);
                            if (mode.Length == 1)
                                z[ki, kj] = mode[0];
                            else
                                z[ki, kj] = mode[gen.Next(mode.Length)];
                        }
                    }
                }
            }
            return z;
        }
        /// <summary>
        /// Double twin of the scattered nearest-point gridding.
        /// </summary>
        public static double[,] NearestNeighbor(double[] a0, double[] r0, double[] c0, int n0, double noData0, bool okDiscrete, double searchR, bool okForceSearchR, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            double[,] z = Math2D.Uniform(nr1, nc1, noData1);
            Random gen = new Random();
            double searchR2 = searchR * searchR;
            double[] aa0 = new double[n0];//for the point with smallest distance or points within searchR
            double[] v2 = new double[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    double value = noData1;
                    double smallestDist = double.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            double v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if (v0 <= searchR2)
                            {
                                if (n == 0 || v2[0] > v0)
                                {
                                    n = 0;
                                    aa0[n] = a0[k];
                                    v2[n] = v0;
                                    n++;
                                }
                                else if (v2[0] == v0)
                                {
                                    aa0[n] = a0[k];
                                    v2[n] = v0;
                                    n++;
                                }
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                value = a0[k];
                                smallestDist = v0;
                            }
                        }
                    }
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = value;
                        v2[n] = smallestDist;
                        n++;
                    }

                    if (n == 1)
                        z[ki, kj] = aa0[0];
                    else if (n > 1)
                    {
                        double[] aa = new double[n];
                        for (int i = 0; i < n; i++)
                            aa[i] = aa0[i];
                        if (!okDiscrete)
                            z[ki, kj] = aa.Average();
                        else
                        {
                            double[] mode;
                            Math1D.GetMode(aa, out mode);
                            if (mode.Length == 1)
                                z[ki, kj] = mode[0];
                            else
                                z[ki, kj] = mode[gen.Next(mode.Length)];
                        }
                    }
                }
            }
            return z;
        }

        //like the above but save the info about the interpolation
        public static void NearestNeighborFastInitialize(float[] a0, float[] r0, float[] c0, int n0, float noData0, bool okDiscrete, float searchR, bool okForceSearchR, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1,out int[] KA0,out int[] KR1,out int[] KC1,out float[] w,out int nKA0)
        {
            // Runs the same nearest-point search as the scattered NearestNeighbor but stores the
            // outcome instead of values: entry e says that target cell (KR1[e], KC1[e]) takes
            // point KA0[e] with weight w[e]. The lists depend only on the positions and on which
            // points held data at this call, so InterpolateMatrixFromWeights can reuse them for
            // new values at the same points.
            nKA0 = 0;
            // Initial room for four entries per target cell; a cell adds at most one entry, except
            // equidistant continuous ties, which add one per tied point.
            int capacity = 4 * nr1 * nc1;
            KA0 = new int[capacity];
            KR1 = new int[capacity];
            KC1 = new int[capacity];
            w = new float[capacity];
            Random gen = new Random();
            float searchR2 = searchR * searchR;
            int[] aa0 = new int[n0];//for the point with smallest distance or points within searchR
            float[] v2 = new float[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    // Index of the overall nearest data point, used when nothing lies within
                    // searchR and okForceSearchR is false.
                    int bestPoint = 0;
                    float smallestDist = float.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            float v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if (v0 <= searchR2)
                            {
                                if (n == 0 || v2[0] > v0)
                                {
                                    n = 0;
                                    aa0[n] = k;
                                    v2[n] = v0;
                                    n++;
                                }
                                else if (v2[0] == v0)
                                {
                                    aa0[n] = k;
                                    v2[n] = v0;
                                    n++;
                                }
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                bestPoint = k;
                                smallestDist = v0;
                            }
                        }
                    }
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = bestPoint;
                        v2[n] = smallestDist;
                        n++;
                    }

                    // A single nearest point gets weight 1.
                    if (n == 1)
                    {
                        KA0[nKA0] = aa0[0];
                        KR1[nKA0] = ki;
                        KC1[nKA0] = kj;
                        w[nKA0] = 1;
                        nKA0++;
                    }
                    else if (n > 1)
                    {
                        float[] aa = new float[n];
                        for (int i = 0; i < n; i++)
                            aa[i] = aa0[i];
                        // With ties, continuous data split the weight evenly (three tied points
                        // get 1/3 each), while discrete data pick one tied point at random, which
                        // fixes that choice for every later reuse of the lists.
                        if (!okDiscrete)
                        {
                            if (nKA0 + n > capacity) // more equidistant points than room left: the buffers grow
                            {
                                capacity = 2 * (nKA0 + n);
                                Array.Resize(ref KA0, capacity);
                                Array.Resize(ref KR1, capacity);
                                Array.Resize(ref KC1, capacity);
                                Array.Resize(ref w, capacity);
                            }
                            float wx = 1f / n;
                            for (int i = 0; i < n; i++)
                            {
                                KA0[nKA0] = aa0[i];
                                KR1[nKA0] = ki;
                                KC1[nKA0] = kj;
                                w[nKA0] = wx;
                                nKA0++;
                            }
                        }
                        else
                        {
                            int i= gen.Next(n);
                            KA0[nKA0] = aa0[i];
                            KR1[nKA0] = ki;
                            KC1[nKA0] = kj;
                            w[nKA0] = 1;
                            nKA0++;
                        }
                    }
                }
            }
            // Trims each list to the nKA0 entries written.
            KA0 = Math1D.Copy(KA0, 0, nKA0 - 1);
            KR1 = Math1D.Copy(KR1, 0, nKA0 - 1);
            KC1 = Math1D.Copy(KC1, 0, nKA0 - 1);
            w = Math1D.Copy(w, 0, nKA0 - 1);
        }
        /// <summary>
        /// Double twin of the nearest-point link builder.
        /// </summary>
        public static void NearestNeighborFastInitialize(double[] a0, double[] r0, double[] c0, int n0, double noData0, bool okDiscrete, double searchR, bool okForceSearchR, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1, out int[] KA0, out int[] KR1, out int[] KC1, out double[] w, out int nKA0)
        {
            nKA0 = 0;
            int capacity = 4 * nr1 * nc1;
            KA0 = new int[capacity];
            KR1 = new int[capacity];
            KC1 = new int[capacity];
            w = new double[capacity];
            Random gen = new Random();
            double searchR2 = searchR * searchR;
            int[] aa0 = new int[n0];//for the point with smallest distance or points within searchR
            double[] v2 = new double[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    int bestPoint = 0;
                    double smallestDist = double.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            double v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if (v0 <= searchR2)
                            {
                                if (n == 0 || v2[0] > v0)
                                {
                                    n = 0;
                                    aa0[n] = k;
                                    v2[n] = v0;
                                    n++;
                                }
                                else if (v2[0] == v0)
                                {
                                    aa0[n] = k;
                                    v2[n] = v0;
                                    n++;
                                }
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                bestPoint = k;
                                smallestDist = v0;
                            }
                        }
                    }
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = bestPoint;
                        v2[n] = smallestDist;
                        n++;
                    }

                    if (n == 1)
                    {
                        KA0[nKA0] = aa0[0];
                        KR1[nKA0] = ki;
                        KC1[nKA0] = kj;
                        w[nKA0] = 1;
                        nKA0++;
                    }
                    else if (n > 1)
                    {
                        double[] aa = new double[n];
                        for (int i = 0; i < n; i++)
                            aa[i] = aa0[i];
                        if (!okDiscrete)
                        {
                            if (nKA0 + n > capacity) // more equidistant points than room left: the buffers grow
                            {
                                capacity = 2 * (nKA0 + n);
                                Array.Resize(ref KA0, capacity);
                                Array.Resize(ref KR1, capacity);
                                Array.Resize(ref KC1, capacity);
                                Array.Resize(ref w, capacity);
                            }
                            double wx = 1d / n;
                            for (int i = 0; i < n; i++)
                            {
                                KA0[nKA0] = aa0[i];
                                KR1[nKA0] = ki;
                                KC1[nKA0] = kj;
                                w[nKA0] = wx;
                                nKA0++;
                            }
                        }
                        else
                        {
                            int i = gen.Next(n);
                            KA0[nKA0] = aa0[i];
                            KR1[nKA0] = ki;
                            KC1[nKA0] = kj;
                            w[nKA0] = 1;
                            nKA0++;
                        }
                    }
                }
            }
            KA0 = Math1D.Copy(KA0, 0, nKA0 - 1);
            KR1 = Math1D.Copy(KR1, 0, nKA0 - 1);
            KC1 = Math1D.Copy(KC1, 0, nKA0 - 1);
            w = Math1D.Copy(w, 0, nKA0 - 1);
        }
        
        //resampling from irregular cloud of points to a regular grid using the average of the points within the searchR radius
        public static float[,] InverseSquaredDistance(float[] a0, float[] w0, float[] r0, float[] c0, int n0, float noData0, float searchR, bool okForceSearchR, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            // w0 is an optional weight per point; when null every point gets weight 1. Points
            // within searchR are combined as the sum of a*w0/(d2 + 1e-10) divided by the sum of
            // w0/(d2 + 1e-10), where d2 is the squared index distance to the target cell. Example:
            // values 10 at d2 = 1 and 20 at d2 = 4 with unit weights get weights 1 and 0.25 and
            // give 12.
            if (w0 == null)
                w0 = Math1D.Uniform(a0.Length, 1f);
            float[,] z = Math2D.Uniform(nr1, nc1, noData1);
            float searchR2 = searchR * searchR;
            float[] aa0 = new float[n0];//for the point with smallest distance or points within searchR
            float[] v2 = new float[n0];
            float[] ww0 = new float[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    float value = noData1;
                    float smallestDist = float.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            float ar1=r0[k] - ki;
                            float ar2=c0[k] - kj;
                            float v0 = ar1*ar1 + ar2*ar2;
                            // Every data point in range is kept, not just the nearest, so n can
                            // reach n0, which is why the scratch arrays have n0 entries.
                            if (v0 <= searchR2)
                            {
                                aa0[n] = a0[k];
                                ww0[n] = w0[k];
                                v2[n] = v0;
                                n++;                                    
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                value = a0[k];
                                smallestDist = v0;
                            }
                        }
                    }
                    // Nearest-point fallback as in NearestNeighbor; its weight slot is not needed,
                    // because a single point is copied directly below.
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = value;
                        v2[n] = smallestDist;
                        n++;
                    }

                    if (n == 1)
                        z[ki, kj] = aa0[0];
                    else if (n > 1)
                    {
                        float zx = 0;
                        float wx = 0;
                        for (int i = 0; i < n; i++)
                        {
                            // The 1e-10 keeps a point lying exactly on the cell index from
                            // dividing by zero; such a point gets a weight near 1e10 and
                            // effectively sets the value.
                            float w2 = (ww0[i] / (v2[i] + 1e-10f));
                            zx += aa0[i] * w2;
                            wx += w2;
                        }
                        z[ki, kj] = zx / wx;
                    }
                }
            }
            return z;
        }
        /// <summary>
        /// Double twin of the inverse squared distance gridding.
        /// </summary>
        public static double[,] InverseSquaredDistance(double[] a0, double[] w0, double[] r0, double[] c0, int n0, double noData0, double searchR, bool okForceSearchR, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1)
        {
            if (w0 == null)
                w0 = Math1D.Uniform(a0.Length, 1d);
            double[,] z = Math2D.Uniform(nr1, nc1, noData1);
            double searchR2 = searchR * searchR;
            double[] aa0 = new double[n0];//for the point with smallest distance or points within searchR
            double[] v2 = new double[n0];
            double[] ww0 = new double[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    double value = noData1;
                    double smallestDist = double.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            double v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if (v0 <= searchR2)
                            {
                                aa0[n] = a0[k];
                                ww0[n] = w0[k];
                                v2[n] = v0;
                                n++;
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                value = a0[k];
                                smallestDist = v0;
                            }
                        }
                    }
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = value;
                        v2[n] = smallestDist;
                        n++;
                    }

                    if (n == 1)
                        z[ki, kj] = aa0[0];
                    else if (n > 1)
                    {
                        double zx = 0;
                        double wx = 0;
                        for (int i = 0; i < n; i++)
                        {
                            double w2 =(ww0[i] / (v2[i] + 1e-10));
                            zx += aa0[i] * w2;
                            wx += w2;
                        }
                        z[ki, kj] = zx / wx;
                    }
                }
            }
            return z;
        }

        //like the above but save the info about the interpolation
        public static void InverseSquaredDistanceFastInitialize(float[] a0, float[] w0, float[] r0, float[] c0, int n0, float noData0, float searchR, bool okForceSearchR, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1, out int[] KA0, out int[] KR1, out int[] KC1, out float[] w, out int nKA0)
        {
            // Stores every (point, cell, weight) link that InverseSquaredDistance would use, with
            // the unnormalised weight w0/(d2 + 1e-10); InterpolateMatrixFromWeights divides by the
            // weight sum of each cell later. The capacity n0*nr1*nc1 is the largest possible
            // count, since a cell links to at most every point.
            if (w0 == null)
                w0 = Math1D.Uniform(a0.Length, 1f);
            nKA0 = 0;
            int capacity = n0 * nr1 * nc1;
            KA0 = new int[capacity];
            KR1 = new int[capacity];
            KC1 = new int[capacity];
            w = new float[capacity];
            float searchR2 = searchR * searchR;
            int[] aa0 = new int[n0];//for the point with smallest distance or points within searchR
            float[] v2 = new float[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    int bestPoint = 0;
                    float smallestDist = float.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            float x0=(r0[k] - ki);
                            float y0=(c0[k] - kj);
                            float v0 = x0 * x0 + y0 * y0;
                            if (v0 <= searchR2)
                            {
                                aa0[n] = k;
                                v2[n] = v0;
                                n++;
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                bestPoint = k;
                                smallestDist = v0;
                            }
                        }
                    }
                    // With nothing in range and no forced radius, the nearest data point gets a
                    // single link; its weight uses its real squared distance, which cancels when
                    // the cell is normalised.
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = bestPoint;
                        v2[n] = smallestDist;
                        n++;
                    }
                    // One link per point in range; a cell with none and okForceSearchR true adds
                    // no link and later reads as noData1.
                    for (int i = 0; i < n; i++)
                    {
                        KA0[nKA0] = aa0[i];
                        KR1[nKA0] = ki;
                        KC1[nKA0] = kj;
                        w[nKA0] = (w0[aa0[i]] / (v2[i] + 1e-10f));
                        nKA0++;
                    }
                }
            }
            KA0 = Math1D.Copy(KA0, 0, nKA0 - 1);
            KR1 = Math1D.Copy(KR1, 0, nKA0 - 1);
            KC1 = Math1D.Copy(KC1, 0, nKA0 - 1);
            w = Math1D.Copy(w, 0, nKA0 - 1);
        }
        /// <summary>
        /// Double twin of the inverse-squared-distance link builder.
        /// </summary>
        public static void InverseSquaredDistanceFastInitialize(double[] a0, double[] w0, double[] r0, double[] c0, int n0, double noData0, double searchR, bool okForceSearchR, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1, out int[] KA0, out int[] KR1, out int[] KC1, out double[] w, out int nKA0)
        {
            if (w0 == null)
                w0 = Math1D.Uniform(a0.Length, 1d);
            nKA0 = 0;
            int capacity = n0 * nr1 * nc1;
            KA0 = new int[capacity];
            KR1 = new int[capacity];
            KC1 = new int[capacity];
            w = new double[capacity];
            double searchR2 = searchR * searchR;
            int[] aa0 = new int[n0];//for the point with smallest distance or points within searchR
            double[] v2 = new double[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    int bestPoint = 0;
                    double smallestDist = double.MaxValue;
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            double v0 = (r0[k] - ki) * (r0[k] - ki) + (c0[k] - kj) * (c0[k] - kj);
                            if (v0 <= searchR2)
                            {
                                aa0[n] = k;
                                v2[n] = v0;
                                n++;
                            }
                            if (!okForceSearchR && v0 < smallestDist)
                            {
                                bestPoint = k;
                                smallestDist = v0;
                            }
                        }
                    }
                    if (!okForceSearchR && n == 0)
                    {
                        aa0[n] = bestPoint;
                        v2[n] = smallestDist;
                        n++;
                    }
                    for (int i = 0; i < n; i++)
                    {
                        KA0[nKA0] = aa0[i];
                        KR1[nKA0] = ki;
                        KC1[nKA0] = kj;
                        w[nKA0] = (w0[aa0[i]] / (v2[i] + 1e-10));
                        nKA0++;
                    }
                }
            }
            KA0 = Math1D.Copy(KA0, 0, nKA0 - 1);
            KR1 = Math1D.Copy(KR1, 0, nKA0 - 1);
            KC1 = Math1D.Copy(KC1, 0, nKA0 - 1);
            w = Math1D.Copy(w, 0, nKA0 - 1);
        }

        //interpolation matrix (n1,n2)
        public static float[,] InterpolateMatrixFromWeights(float[] a0, float noData0,int nr1,int nc1, float noData1,int[] KA0, int[] KR1, int[] KC1, float[] w, int nKA0)
        {
            // Applies stored links to a new set of point values a0: each data value adds value
            // times weight to its target cell and the weight to that cell's total, then each cell
            // is divided by its total. a0 must be indexed like the points given to the
            // FastInitialize call that produced the lists, and KA0, KR1, KC1 and w must all come
            // from that same call. Cells whose total weight stays below 1e-10 get noData1.
            float[,] m = new float[nr1, nc1];
            float[,] wM = new float[nr1, nc1];
            bool ok = true;
            bool okAsked = false; // asked once: the answer holds for the next NoData values
            for (int i = 0; i < nKA0; i++)
            {
                // Links whose point now holds noData0 contribute nothing, so the cell is
                // normalised over its remaining points.
                if (a0[KA0[i]] != noData0)
                {
                    int r = KR1[i];
                    int c = KC1[i];
                    m[r, c] += a0[KA0[i]] * w[i];
                    wM[r, c] += w[i];
                }
                else if (!okAsked)
                {
                    okAsked = true;
                    // On the first such link a modal Windows Forms Yes/No box names the grid cell
                    // and asks whether to abort; it blocks until answered. Answering No keeps ok
                    // true and the loop continues; answering Yes sets ok false.
                    ok = System.Windows.Forms.MessageBox.Show("Warning: Nodata value detected at grid cell (" + KR1[i].ToString("0") + "," + KC1[i].ToString("0") + "). A slower method that checks the NoData values for each time step is recommended. Do you want to abort ?", "Warning Message", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No;
                    // Setting i to nKA0 ends the loop after this iteration.
                    if (!ok)
                        i = nKA0;
                }
            }
            // An aborted run returns null instead of a grid, so callers must test the result for
            // null.
            if (ok)
            {
                for (int r = 0; r < nr1; r++)
                {
                    for (int c = 0; c < nc1; c++)
                        m[r, c] = wM[r, c] < 1e-10 ? noData1 : m[r, c] / wM[r, c];
                }
            }
            else
            {
                m = null;
            }
            return m;
        }
        /// <summary>
        /// Double twin of the link-based interpolation, including the same dialog and null result.
        /// </summary>
        public static double[,] InterpolateMatrixFromWeights(double[] a0, double noData0, int nr1, int nc1, double noData1, int[] KA0, int[] KR1, int[] KC1, double[] w, int nKA0)
        {
            double[,] m = new double[nr1, nc1];
            double[,] wM = new double[nr1, nc1];
            bool ok = true;
            bool okAsked = false; // asked once: the answer holds for the next NoData values
            for (int i = 0; i < nKA0; i++)
            {
                if (a0[KA0[i]] != noData0)
                {
                    int r = KR1[i];
                    int c = KC1[i];
                    m[r, c] += a0[KA0[i]] * w[i];
                    wM[r, c] += w[i];
                }
                else if (!okAsked)
                {
                    okAsked = true;
                    ok = System.Windows.Forms.MessageBox.Show("Warning: Nodata value detected at grid cell (" + KR1[i].ToString("0") + "," + KC1[i].ToString("0") + "). A slower method that checks the NoData values for each time step is recommended. Do you want to abort ?", "Warning Message", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No;
                    if (!ok)
                        i = nKA0;
                }
            }
            if (ok)
            {
                for (int r = 0; r < nr1; r++)
                {
                    for (int c = 0; c < nc1; c++)
                        m[r, c] = wM[r, c] < 1e-10 ? noData1 : m[r, c] / wM[r, c];
                }
            }
            else
            {
                m = null;
            }
            return m;
        }

        //resampling from irregular cloud of points to a regular grid using the average of the points within the searchR radius and directions
        public static float[,] InverseSquaredDistanceDir(float[] a0, float[] w0, float[] r0, float[] c0, int n0, float noData0, int nDirections, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1)
        {
            // Combines all data points, with no search radius, by direction: each point falls into
            // one of nDirections angular sectors around the target cell, each sector is reduced to
            // an inverse-squared-distance mean of its points, and the sector means are combined
            // with weight 1/(nearest squared distance in that sector + 1e-10). A dense cluster on
            // one side therefore counts like one sector instead of outweighing sparse points
            // elsewhere.
            if (w0 == null)
                w0 = Math1D.Uniform(a0.Length, 1f);
            float[,] z = Math2D.Uniform(nr1, nc1, noData1);
            double aDirections = (float)(0.95 * Math.PI / nDirections);
            float[] aa0 = new float[n0];//for the point with smallest distance or points within searchR
            float[] v2 = new float[n0];
            float[] ww0 = new float[n0];
            double[] at = new double[n0];
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int n = 0;
                    // Collects every data point with its value, weight, squared distance and
                    // direction atan2(row offset, column offset), which lies in -pi to pi.
                    for (int k = 0; k < n0; k++)
                    {
                        if (a0[k] != noData0)
                        {
                            aa0[n] = a0[k];
                            ww0[n] = w0[k];
                            float a01 = r0[k] - ki;
                            float a02 = c0[k] - kj;
                            v2[n] = a01 * a01 + a02 * a02;
                            at[n] = Math.Atan2(a01, a02);
                            n++;
                        }
                    }

                    // A single data point sets the cell directly; with none the cell stays
                    // noData1.
                    if (n == 1)
                        z[ki, kj] = aa0[0];
                    else if (n > 1)
                    {
                        // Per-sector accumulators, allocated afresh for each target cell so every
                        // cell starts from zero.
                        float[] v2T = new float[nDirections];
                        float[] avfT = new float[nDirections];
                        float[] v2T0 = new float[nDirections];
                        int[] avfN = new int[nDirections];

                        string s = "";

                        for (int i = 0; i < n; i++)
                        {
                            double at2 = at[i] * 180 / Math.PI;
                            // Sector index: the angle shifted to 0 to 2pi, scaled to 0 to
                            // nDirections and rounded, so sectors are centred on multiples of
                            // 360/nDirections degrees. Example with nDirections = 4: angle 0 gives
                            // 2, -pi/2 gives 1, and pi gives 4, which is folded to 0 below.
                            int kd = (int)Math.Round((at[i] + Math.PI) / (2 * Math.PI) * nDirections);
                            s += at2.ToString("0") + "," + kd.ToString() + "; ";
                            // Rounding can yield nDirections for angles near pi; that sector
                            // coincides with sector 0, so it is folded back.
                            if (kd >= nDirections)
                                kd = 0;
                            // Within a sector, avfT collects value times inverse-squared-distance
                            // weight and v2T the weight total, giving the sector's weighted mean.
                            float w2 = (ww0[i] / (v2[i] + 1e-10f));
                            avfT[kd] += aa0[i] * w2;
                            v2T[kd] += w2;
                            // v2T0 keeps the smallest squared distance seen in the sector, and
                            // avfN counts the sector's points and marks it as used.
                            if (avfN[kd] == 0 || v2[i] < v2T0[kd])
                                v2T0[kd] = v2[i];
                            avfN[kd]++;
                        }
                        float zx = 0;
                        float wx = 0;
                        float w2M;
                        // Only sectors that received points enter the final mean, each as its mean
                        // avfT/v2T.
                        for (int i = 0; i < nDirections; i++)
                        {
                            if (avfN[i]>0)
                            {
                                w2M = (avfT[i] / v2T[i]);
                                // A sector's weight comes from its nearest point only. Example: a
                                // sector whose nearest point is at squared distance 1 weighs four
                                // times as much as one whose nearest is at 4, however many points
                                // either holds.
                                float w2 = 1f / (v2T0[i] + 1e-10f);
                                zx += w2 * w2M;
                                wx += w2;
                            }
                        }
                        z[ki, kj] = zx / wx;
                    }
                }
            }
            return z;
        }

        //using kriging after testing variogram models       
        public static float[,] SimpleKriging(float[] a0, float[] r0, float[] c0, int n0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1, out string sMessage)
        {
            // Converts the inputs to double, runs the double kriging and narrows the grid back to
            // float; noData0 and noData1 widen implicitly.
            double[] A0 = Math1D.ToDouble(a0);
            double[] R0 = Math1D.ToDouble(r0);
            double[] C0 = Math1D.ToDouble(c0);
            double[,] x = SimpleKriging(A0, R0, C0, n0, noData0, nr1, nc1, r1, dr1, c1, dc1, noData1, out sMessage);
            return Math2D.ToFloat(x, nr1, nc1);
        }
        public static double[,] SimpleKriging(double[] a0, double[] r0, double[] c0, int n0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1, out string sMessage)
        {
            // Fits a power variogram gamma(r) = alpha*r^1.5 + nugsq to the merged points, builds
            // the variogram system bordered by a row and a column of ones, factorises it once and
            // then solves it for each target cell; the cell value is the weighted sum of the point
            // values. Positions are in target index units, so cell (ki, kj) sits at (ki, kj).
            // Variogram adjustments and factorisation failure are reported in sMessage.
            double[,] z = Math2D.Uniform(nr1,nc1,noData1);
            sMessage = "";

            // Points closer than this tolerance are merged into one, so duplicate positions cannot
            // produce identical rows in the system.
            double toler = 0.01;//meters
            double[] x, y, v;
            int[] indexes;
            int nPMerge;
            // Gives the merged values v, positions x (rows) and y (columns) and the merged count
            // nPMerge; everything below uses only these.
            Math1D.RemoveMergePoints(a0, r0, c0, n0, noData0, toler, out v, out x, out y, out indexes, out nPMerge);

            //fitting variogram gamma=alpha*r^beta+nugsq
            double beta = 1.5;
            // beta is fixed at 1.5, so only alpha and nugsq are fitted.
            double alpha = 0, nugsq = 0;   
    
            // dist holds squared pair distances in its upper triangle only (i < j), which is also
            // the half the matrix assembly below reads.
            double[,] dist = new double[nPMerge, nPMerge];
            int nD = nPMerge * (nPMerge - 1) / 2;
            double[] gam = new double[nD];
            double[] rAux = new double[nD];
            double[,] M = new double[nD, 2];
            double beta2 = 0.5 * beta;
            int ik = 0;
            for (int i = 0; i < nPMerge; i++)
            {
                for (int j = i + 1; j < nPMerge; j++)
                {
                    double l1 = x[i] - x[j];
                    double l2 = y[i] - y[j];
                    dist[i, j] = l1 * l1 + l2 * l2;
                    // r^beta is computed from the squared distance as dist^(beta/2), which avoids
                    // a square root.
                    rAux[ik] = Math.Pow(dist[i, j], beta2);
                    double av = v[i] - v[j];
                    // Semivariance of the pair: half the squared difference of the two values.
                    // Each of the nPMerge*(nPMerge-1)/2 pairs gives one row of the fit
                    // alpha*r^beta + nugsq*1 = gamma.
                    gam[ik] = 0.5 * av * av;
                    M[ik, 0] = rAux[ik];
                    M[ik, 1] = 1;
                    ik++;
                }
            }
            // Mean semivariance over all pairs, the reference level for the fallback choices
            // below.
            double var = gam.Average();            
            
            //fitting gamma=alpha*r^beta+nugsq using minimum squares
            double[] aux2;
            // Fits [alpha, nugsq] to the pair rows; a false return means the solve failed.
            bool okMatrixSolve = Matrix.SolveSE(M, gam, out aux2);
            if (okMatrixSolve)
            {
                alpha = aux2[0];
                nugsq = aux2[1];

                // A negative nugget is replaced by the mean semivariance divided by 20, and alpha
                // is refitted so the model matches the mean semivariance at the mean r^beta.
                // Example: mean semivariance 10 and mean r^beta 50 give nugsq 0.5 and alpha 0.19.
                if (nugsq < 0)
                {
                    sMessage += "  Warning: fitted power variogram nugsq < 0 => nugsq = <V>/20.";
                    nugsq = var / 20;
                    alpha = (var - nugsq) / rAux.Average();
                }
                else if (alpha < 0)
                {
                    // A negative slope is handled the same way with a larger nugget, the mean
                    // semivariance divided by 5.
                    sMessage += "  Warning: fitted power variogram alpha < 0 => nugsq = <V>/5.";
                    nugsq = var / 5;
                    alpha = (var - nugsq) / rAux.Average();
                }
            }
            else
            {
                // Solver failure uses the same divided-by-5 fallback.
                sMessage += "  Warning: fitted power variogram by using Matrix.SolveSE crashed => nugsq = <V>/5";
                nugsq = var / 5;
                alpha = (var - nugsq) / rAux.Average();
            }
            if (sMessage.Length > 0)
                sMessage += Environment.NewLine;
            // Final guard: a negative alpha becomes a flat variogram equal to the mean
            // semivariance.
            if (alpha < 0)
            {
                sMessage += "  Warning: still power variogram alpha < 0 => nugsq = <V> and alpha = 0." + Environment.NewLine;
                nugsq = var;
                alpha = 0;
            }
             sMessage = sMessage + "  In power variogram v(r)= alpha * r ^ beta + nugsq, alpha=" + alpha.ToString() + ", beta=" + beta.ToString("0.0") + ", nugsq=" + nugsq.ToString();

            double[] x2 = null;
            double[] x1 = null;
            Matrix w, perm;
            // System of size nPMerge+1: variogram values between the points plus the border row
            // and column of ones; the extra unknown pairs with the condition that the weights add
            // up to 1.
            Matrix VM = new Matrix(nPMerge + 1, nPMerge + 1);
            for (int i = 0; i < nPMerge; i++)
            {
                VM.M[nPMerge, i] = 1;//for the (k+1,n) sum(wk)=1
                VM.M[i, nPMerge] = 1;
            }
            for (int i = 0; i < nPMerge; i++)
            {
                // The diagonal takes nugsq, which is what the variogram formula gives at zero
                // distance; off-diagonal entries are mirrored, so the matrix is symmetric before
                // the row swap.
                VM.M[i, i] = nugsq;
                for (int j = i + 1; j < nPMerge; j++)
                {
                    VM.M[i, j] = alpha * Math.Pow(dist[i, j], beta2) + nugsq;
                    VM.M[j, i] = VM.M[i, j];
                }
            }
            // Swaps the last point row with the border row before factorising; each right-hand
            // side gets the same swap below, and since both sides move together the solution is
            // unchanged.
            VM.PermuteRows(nPMerge - 1, nPMerge);
            // Factorised once; w and perm keep the factors and permutation for every target cell,
            // so each cell only needs a solve with the stored factors.
            bool okLu = VM.LUfactorization(out w, out perm);
            if (!okLu)
            {
                if (sMessage.Length > 0)
                    sMessage += Environment.NewLine;
                sMessage += "  Error: LUfactorization of VM failed.";
                // Without factors no cell can be estimated, so the all-noData1 grid is returned
                // with the error in sMessage.
                return z;
            }

            Matrix V2 = new Matrix(nPMerge + 1, 1);
            double dx, dy, d;
            for (int ki = 0; ki < nr1; ki++)
            {
                for (int kj = 0; kj < nc1; kj++)
                {
                    int kp = 0;
                    while (kp < nPMerge)
                    {
                        dx = x[kp] -ki;
                        dy = y[kp] - kj;
                        d=dx*dx+dy*dy;
                        // Right-hand side: variogram value from each merged point to the target
                        // cell, with x compared to the row index and y to the column index.
                        V2.M[kp, 0] = alpha * Math.Pow(d, beta2) + nugsq;
                        kp++;

                    }
                    V2.M[nPMerge, 0] = 1;

                    // Same swap as applied to VM. Every entry of V2 is rewritten for each cell
                    // before the swap, so the previous cell's swap leaves nothing stale.
                    V2.PermuteRows(nPMerge - 1, nPMerge);
                    x2 = Matrix.SolveSE(w, perm, V2);

                    // The estimate is the sum of weight times value over the points; the last
                    // entry of the solution, which pairs with the ones border, is not part of it.
                    z[ki, kj] = 0;
                    kp = 0;
                    while (kp < nPMerge)
                    {
                        z[ki, kj] += x2[kp] * v[kp];
                        kp++;
                    }
                }
            }

            return z;
        }

        //resampling from irregular cloud of points to a regular grid using triangular interpolation
        public static float[,] TriangularBased(float[] a0, float[] r0, float[] c0, int n0, float noData0, int nr1, int nc1, float r1, float dr1, float c1, float dc1, float noData1, out string sMessage, bool okExtrapolate, bool okReUse, ref TriangleL[] T, ref PointL[] Pg, ref int[] KPT)
        {
            // Converts the inputs to double, runs the triangulation-based double version and
            // narrows the grid back to float; the triangulation state passes through the ref
            // parameters unchanged.
            double[] A0 = Math1D.ToDouble(a0);
            double[] R0 = Math1D.ToDouble(r0);
            double[] C0 = Math1D.ToDouble(c0);
            double[,] x = TriangularBased(A0, R0, C0, n0, noData0, nr1, nc1, r1, dr1, c1, dc1, noData1, out sMessage, okExtrapolate, okReUse, ref T, ref Pg, ref KPT);
            return Math2D.ToFloat(x, nr1, nc1);
        }
        public static double[,] TriangularBased(double[] a0, double[] r0, double[] c0, int n0, double noData0, int nr1, int nc1, double r1, double dr1, double c1, double dc1, double noData1, out string sMessage, bool okExtrapolate, bool okReUse, ref TriangleL[] T, ref PointL[] Pg, ref int[] KPT)
        {
            // Linear interpolation over a triangulation of the merged points: each grid node
            // inside a triangle gets the value of the plane through the triangle's three vertex
            // values. T, Pg and KPT carry the triangles, the grid nodes and each node's triangle
            // index between calls.
            double[,] z = Math2D.Uniform(nr1, nc1, noData1);
            sMessage = "";

            double toler = 0.01;//meters
            double[] x, y, v;
            int[] indexes;
            int nPMerge;
            Math1D.RemoveMergePoints(a0, r0, c0, n0, noData0, toler, out v, out x, out y, out indexes, out nPMerge);
            // With okReUse the triangles, grid nodes and node locations from an earlier call are
            // used as given, so the merged points must have the same positions and order as then
            // and only their values may change. The planes are always recomputed below from the
            // current values.
            if (!okReUse)
            {
                // Points are built with the columns (y) as X and the rows (x) as Y, matching the
                // write z[ky, kx] below, where ky is the row.
                PointL[] P = PointL1D.GetPointLArray(y, x);

                //compute triangulation
                double tolr = 1e-10;
                // Triangulation with tolerance 1e-10; the grid nodes then run over columns 0 to
                // nc1-1 and rows 0 to nr1-1 in unit steps, and each node is located in a triangle,
                // with a negative index for nodes outside every triangle.
                PointL1D.TriangulationSweeplineFlip(P, tolr, 1, out T);
                sMessage += "  Number of points with data = " + nPMerge.ToString() + " => number of triangles = " + T.Length.ToString();

                //define grid
                Pg = PointL1D.GenerateGridVertices(0, 1, nc1 - 1, 0, 1, nr1 - 1);

                //locating grid points in triangles
                KPT = TriangleL1D.LocatePointsInTriangles(Pg, T, tolr);
            }

            //equation of the plane defined by the tree vertices for interpolation
            foreach (TriangleL ti in T)
            {
                // okD stays true only if all three vertices get a value; otherwise the triangle
                // gets no plane and its grid nodes keep noData1.
                bool okD = true;
                double[] vTi = new double[3];
                for (int j = 0; j < 3; j++)
                {
                    // Vertex indices below nPMerge refer to merged data points; higher indices
                    // have no data value.
                    if (ti.KP[j] < nPMerge)
                        vTi[j] = v[ti.KP[j]];
                    else if (okExtrapolate)
                    {
                        // With okExtrapolate, a vertex without data borrows the mean of the two
                        // other vertices when both have data, else the value of the one that has;
                        // a triangle with no data vertex at all gets no plane.
                        int j1 = TriangleL.NextIndex(j);
                        int j2 = TriangleL.NextIndex(j1);
                        if (ti.KP[j1] < nPMerge && ti.KP[j2] < nPMerge)
                            vTi[j] = (v[ti.KP[j1]] + v[ti.KP[j2]]) * 0.5;
                        else if (ti.KP[j1] < nPMerge)
                            vTi[j] = v[ti.KP[j1]];
                        else if (ti.KP[j2] < nPMerge)
                            vTi[j] = v[ti.KP[j2]];
                        else
                            okD = false;
                    }
                    else
                        okD = false;
                }
                if (okD)
                    ti.EvaluateEqParam(vTi[0], vTi[1], vTi[2]);
            }

            for (int kp = 0; kp < Pg.Length; kp++)
            {
                int kt = KPT[kp];
                // Nodes outside the triangulation, or in a triangle without a plane, keep noData1.
                if (kt < 0 || !T[kt].okEqPar)
                    continue;
                // Node coordinates are whole numbers, so rounding recovers the column (X) and row
                // (Y) used to index z.
                int kx = (int)Math.Round(Pg[kp].X, 0);
                int ky = (int)Math.Round(Pg[kp].Y, 0);
                z[ky, kx] = T[kt].InterpolateInPlane(Pg[kp]);
            }

            return z;
        }

        //from any 2d array to a vector
        public static float[] NearestNeighbor(float[,] m0, int nr0, int nc0, float r0, float dr0, float c0, float dc0, float noData0, int n1, float[] R1, float[] C1, float noData1)
        {
            // Samples the grid at arbitrary points: R1 and C1 are already fractional source row
            // and column indices, integer at cell centres, and each point takes the nearest cell
            // with the same half-cell fallback as the grid resampler. Points outside the source
            // keep noData1.
            float[] v = Math1D.Uniform(n1, noData1);
            int[] KR1 = Math1D.Round(R1);
            int[] KC1 = Math1D.Round(C1);
            // Residual of each rounding; plus or minus 0.5 marks a point on a cell border, where
            // the fallback below may use the neighbour.
            float[] dR1 = Math1D.Operation(R1, Math1D.ToFloat(KR1), 2);
            float[] dC1 = Math1D.Operation(C1, Math1D.ToFloat(KC1), 2);
            for (int k = 0; k < n1; k++)
            {
                // Both rounded indices must lie inside the source grid.
                if (0 <= KR1[k] && KR1[k] <= nr0 - 1 && 0 <= KC1[k] && KC1[k] <= nc0 - 1)
                {
                    if (m0[KR1[k], KC1[k]] != noData0)
                        v[k] = m0[KR1[k], KC1[k]];
                    else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[k]) == 0.5)
                    {
                        if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && m0[KR1[k] + 1, KC1[k]] != noData0)
                            v[k] = m0[KR1[k] + 1, KC1[k]];
                        else if (dR1[k] == -0.5 && KR1[k] > 0 && m0[KR1[k] - 1, KC1[k]] != noData0)
                            v[k] = m0[KR1[k] - 1, KC1[k]];
                        else if (dC1[k] == 0.5 && KC1[k] < nc0 - 1 && m0[KR1[k], KC1[k] + 1] != noData0)
                            v[k] = m0[KR1[k], KC1[k] + 1];
                        else if (dC1[k] == -0.5 && KC1[k] > 0 && m0[KR1[k], KC1[k] - 1] != noData0)
                            v[k] = m0[KR1[k], KC1[k] - 1];
                        else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[k] == 0.5 && KC1[k] < nc0 - 1 && m0[KR1[k] + 1, KC1[k] + 1] != noData0)
                            v[k] = m0[KR1[k] + 1, KC1[k] + 1];
                        else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[k] == -0.5 && KC1[k] > 0 && m0[KR1[k] - 1, KC1[k] - 1] != noData0)
                            v[k] = m0[KR1[k] - 1, KC1[k] - 1];
                        else if (dR1[k] == 0.5 && KR1[k] < nr0 - 1 && dC1[k] == -0.5 && KC1[k] > 0 && m0[KR1[k] + 1, KC1[k] - 1] != noData0)
                            v[k] = m0[KR1[k] + 1, KC1[k] - 1];
                        else if (dR1[k] == -0.5 && KR1[k] > 0 && dC1[k] == 0.5 && KC1[k] < nc0 - 1 && m0[KR1[k] - 1, KC1[k] + 1] != noData0)
                            v[k] = m0[KR1[k] - 1, KC1[k] + 1];
                    }
                }
            }
            return v;
        }
        /// <summary>
        /// Double twin of the point sampler; KX1 and KY1 are the rounded row and column indices.
        /// </summary>
        public static double[] NearestNeighbor(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int n1, double[] R1, double[] C1, double noData1)
        {
            double[] v = Math1D.Uniform(n1, noData1);
            int[] KX1 = Math1D.Round(R1);
            int[] KY1 = Math1D.Round(C1);
            double[] dR1 = Math1D.Operation(R1, Math1D.ToDouble(KX1), 2);
            double[] dC1 = Math1D.Operation(C1, Math1D.ToDouble(KY1), 2);
            for (int k = 0; k < n1; k++)
            {
                if (0 <= KX1[k] && KX1[k] <= nr0 - 1 && 0 <= KY1[k] && KY1[k] <= nc0 - 1)
                {
                    if (m0[KX1[k], KY1[k]] != noData0)
                        v[k] = m0[KX1[k], KY1[k]];
                    else if (Math.Abs(dR1[k]) == 0.5 || Math.Abs(dC1[k]) == 0.5)
                    {
                        if (dR1[k] == 0.5 && KX1[k] < nr0 - 1 && m0[KX1[k] + 1, KY1[k]] != noData0)
                            v[k] = m0[KX1[k] + 1, KY1[k]];
                        else if (dR1[k] == -0.5 && KX1[k] > 0 && m0[KX1[k] - 1, KY1[k]] != noData0)
                            v[k] = m0[KX1[k] - 1, KY1[k]];
                        else if (dC1[k] == 0.5 && KY1[k] < nc0 - 1 && m0[KX1[k], KY1[k] + 1] != noData0)
                            v[k] = m0[KX1[k], KY1[k] + 1];
                        else if (dC1[k] == -0.5 && KY1[k] > 0 && m0[KX1[k], KY1[k] - 1] != noData0)
                            v[k] = m0[KX1[k], KY1[k] - 1];
                        else if (dR1[k] == 0.5 && KX1[k] < nr0 - 1 && dC1[k] == 0.5 && KY1[k] < nc0 - 1 && m0[KX1[k] + 1, KY1[k] + 1] != noData0)
                            v[k] = m0[KX1[k] + 1, KY1[k] + 1];
                        else if (dR1[k] == -0.5 && KX1[k] > 0 && dC1[k] == -0.5 && KY1[k] > 0 && m0[KX1[k] - 1, KY1[k] - 1] != noData0)
                            v[k] = m0[KX1[k] - 1, KY1[k] - 1];
                        else if (dR1[k] == 0.5 && KX1[k] < nr0 - 1 && dC1[k] == -0.5 && KY1[k] > 0 && m0[KX1[k] + 1, KY1[k] - 1] != noData0)
                            v[k] = m0[KX1[k] + 1, KY1[k] - 1];
                        else if (dR1[k] == -0.5 && KX1[k] > 0 && dC1[k] == 0.5 && KY1[k] < nc0 - 1 && m0[KX1[k] - 1, KY1[k] + 1] != noData0)
                            v[k] = m0[KX1[k] - 1, KY1[k] + 1];
                    }
                }
            }
            return v;
        }
        /// <summary>
        /// Vector form of Bilinear: R1 and C1 are fractional source indices, shifted by 1 below
        /// into the framed grid's indexing, and each entry gets the four-corner weighted value.
        /// </summary>
        public static float[] Bilinear(float[,] m0, int nr0, int nc0, float r0, float dr0, float c0, float dc0, float noData0, int n1, float[] R1, float[] C1, float noData1)
        {
            //extend using NoData
            float[,] M0 = Math2D.ExtendBoundary(m0, nr0, nc0, noData0);
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            float[] x1 = new float[n1];
            float[] y1 = new float[n1];
            for (int i = 0; i < n1; i++)
            {
                // Frame offset: source index 0 is framed index 1. Example: R1 = 0.4 becomes 1.4
                // and is interpolated between framed rows 1 and 2, that is source rows 0 and 1,
                // with weights 0.6 and 0.4.
                x1[i] = R1[i] + 1;
                y1[i] = C1[i] + 1;
            }
            float[] v = Math1D.Uniform(n1, noData1);
            // Lower-corner indices clamped so that the +1 neighbours stay inside the frame.
            int[] KX = Math1D.Bound(Math1D.Floor(x1), 0, nr0b - 2);
            int[] KY = Math1D.Bound(Math1D.Floor(y1), 0, nc0b - 2);
            for (int k = 0; k < n1; k++)
            {
                // The accepted range reaches one index beyond the source on each side (source
                // index -1 to nr0), where the replicated frame supplies values.
                if (0 <= x1[k] && x1[k] <= nr0b - 1 && 0 <= y1[k] && y1[k] <= nc0b - 1)
                {
                    int kx = Convert.ToInt32(Math.Round(x1[k]));
                    int jy = Convert.ToInt32(Math.Round(y1[k]));
                    bool okK = Math.Abs(kx - x1[k]) < 1e-10 && kx < nr0b - 1;
                    bool okJ = Math.Abs(jy - y1[k]) < 1e-10 && jy < nc0b - 1;
                    if (!okK && !okJ)
                    {
                        kx = KX[k];
                        jy = KY[k];
                    }
                    else
                    {
                        if (!okK)
                            kx = KX[k];
                        else
                        {
                            if (kx == 0)
                                okK = false;
                            else if (kx == nr0b - 1)
                            {
                                kx--;
                                okK = false;
                            }
                        }
                        if (!okJ)
                            jy = KY[k];
                        else
                        {
                            if (jy == 0)
                                okJ = false;
                            else if (jy == nc0b - 1)
                            {
                                jy--;
                                okJ = false;
                            }
                        }
                        if (okK && okJ)
                        {
                            int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx-1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                            int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                            int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                            int[] w = new int[4] { w1, w2, w3, w4 };
                            int w0 = w.Max();
                            if (w1 == w0 || w2 == w0) kx--;
                            if (w1 == w0 || w3==w0) jy--;
                        }
                        else if(okK)
                        {
                            int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                            if(w1>w2)
                                kx--;
                        }
                        else if(okJ)
                        {
                            int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                            if (w1 > w2)
                                jy--;
                        }
                    }
                    // Four-corner weighting with NoData corners dropped and the rest renormalised,
                    // as in the grid Bilinear; with no corner holding data the entry keeps
                    // noData1.
                    float z = 0;
                    float a = 0;
                    float f;
                    if (M0[KX[k], KY[k]] != noData0)
                    {
                        f = (KX[k] + 1 - x1[k]) * (KY[k] + 1 - y1[k]);
                        z += M0[KX[k], KY[k]] * f;
                        a += f;
                    }
                    if (M0[KX[k] + 1, KY[k]] != noData0)
                    {
                        f = (x1[k] - KX[k]) * (KY[k] + 1 - y1[k]);
                        z += M0[KX[k] + 1, KY[k]] * f;
                        a += f;
                    }
                    if (M0[KX[k], KY[k] + 1] != noData0)
                    {
                        f = (KX[k] + 1 - x1[k]) * (y1[k] - KY[k]);
                        z += M0[KX[k], KY[k] + 1] * f;
                        a += f;
                    }
                    if (M0[KX[k] + 1, KY[k] + 1] != noData0)
                    {
                        f = (x1[k] - KX[k]) * (y1[k] - KY[k]);
                        z += M0[KX[k] + 1, KY[k] + 1] * f;
                        a += f;
                    }
                    if (a > 0)
                    {
                        v[k] = z / a;
                    }
                }
            }
            return v;
        }
        /// <summary>
        /// Double twin of the bilinear point sampler.
        /// </summary>
        public static double[] Bilinear(double[,] m0, int nr0, int nc0, double r0, double dr0, double c0, double dc0, double noData0, int n1, double[] R1, double[] C1, double noData1)
        {
            //extend using NoData
            double[,] M0 = Math2D.ExtendBoundary(m0, nr0, nc0, noData0);
            int nr0b = nr0 + 2;
            int nc0b = nc0 + 2;
            double[] x1 = new double[n1];
            double[] y1 = new double[n1];
            for (int i = 0; i < n1; i++)
            {
                x1[i] = R1[i] + 1;
                y1[i] = C1[i] + 1;
            }
            double[] v = Math1D.Uniform(n1, noData1);
            int[] KX = Math1D.Bound(Math1D.Floor(x1), 0, nr0b - 2);
            int[] KY = Math1D.Bound(Math1D.Floor(y1), 0, nc0b - 2);
            for (int k = 0; k < n1; k++)
            {
                if (0 <= x1[k] && x1[k] <= nr0b - 1 && 0 <= y1[k] && y1[k] <= nc0b - 1)
                {
                    int kx = Convert.ToInt32(Math.Round(x1[k]));
                    int jy = Convert.ToInt32(Math.Round(y1[k]));
                    bool okK = Math.Abs(kx - x1[k]) < 1e-10 && kx < nr0b - 1;
                    bool okJ = Math.Abs(jy - y1[k]) < 1e-10 && jy < nc0b - 1;
                    if (!okK && !okJ)
                    {
                        kx = KX[k];
                        jy = KY[k];
                    }
                    else
                    {
                        if (!okK)
                            kx = KX[k];
                        else
                        {
                            if (kx == 0)
                                okK = false;
                            else if (kx == nr0b - 1)
                            {
                                kx--;
                                okK = false;
                            }
                        }
                        if (!okJ)
                            jy = KY[k];
                        else
                        {
                            if (jy == 0)
                                okJ = false;
                            else if (jy == nc0b - 1)
                            {
                                jy--;
                                okJ = false;
                            }
                        }
                        if (okK && okJ)
                        {
                            int w1 = Convert.ToInt32(M0[kx - 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx - 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                            int w3 = Convert.ToInt32(M0[kx + 1, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy - 1] != noData0);
                            int w4 = Convert.ToInt32(M0[kx + 1, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx, jy + 1] != noData0);
                            int[] w = new int[4] { w1, w2, w3, w4 };
                            int w0 = w.Max();
                            if (w1 == w0 || w2 == w0) kx--;
                            if (w1 == w0 || w3 == w0) jy--;
                        }
                        else if(okK)
                        {
                            int w1 = Convert.ToInt32(M0[kx - 1, jy] != noData0) + Convert.ToInt32(M0[kx - 1, jy + 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx + 1, jy] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                            if(w1>w2)
                                kx--;
                        }
                        else if(okJ)
                        {
                            int w1 = Convert.ToInt32(M0[kx, jy - 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy - 1] != noData0);
                            int w2 = Convert.ToInt32(M0[kx, jy + 1] != noData0) + Convert.ToInt32(M0[kx + 1, jy + 1] != noData0);
                            if (w1 > w2)
                                jy--;
                        }
                    }
                    double z = 0;
                    double a = 0;
                    double f;
                    if (M0[KX[k], KY[k]] != noData0)
                    {
                        f = (KX[k] + 1 - x1[k]) * (KY[k] + 1 - y1[k]);
                        z += M0[KX[k], KY[k]] * f;
                        a += f;
                    }
                    if (M0[KX[k] + 1, KY[k]] != noData0)
                    {
                        f = (x1[k] - KX[k]) * (KY[k] + 1 - y1[k]);
                        z += M0[KX[k] + 1, KY[k]] * f;
                        a += f;
                    }
                    if (M0[KX[k], KY[k] + 1] != noData0)
                    {
                        f = (KX[k] + 1 - x1[k]) * (y1[k] - KY[k]);
                        z += M0[KX[k], KY[k] + 1] * f;
                        a += f;
                    }
                    if (M0[KX[k] + 1, KY[k] + 1] != noData0)
                    {
                        f = (x1[k] - KX[k]) * (y1[k] - KY[k]);
                        z += M0[KX[k] + 1, KY[k] + 1] * f;
                        a += f;
                    }
                    if (a > 0)
                    {
                        v[k] = z / a;
                    }
                }
            }
            return v;
        }

        //simple pattern: only the order of the results are changed
        public static int[,] SimplePattern(int nX, int nY, int nIter)
        {
            // Lists every cell of an nX by nY grid once, as (x, y) pairs in R[k,0] and R[k,1], in
            // one of four scan orders chosen by nIter % 4. Example with nX = nY = 2: remainder 1
            // gives (0,0),(1,0),(0,1),(1,1) and remainder 0 gives (0,1),(0,0),(1,1),(1,0).
            int n = nX * nY;
            int[,] R = new int[n, 2];
            // A single cell needs no ordering and stays (0,0) from the allocation; an empty grid
            // gives an empty list.
            if (n > 1)
            {
                for (int k = 0; k < n; k++)
                {
                    // Remainder 1: y is the outer counter and x increases fastest.
                    if (nIter % 4 == 1)
                    {
                        R[k, 1] = k / nX;
                        R[k, 0] = k % nX;
                    }
                    else if (nIter % 4 == 2)
                    {
                        // Remainder 2: x decreases as the outer counter and y decreases fastest.
                        R[k, 0] = nX - 1 - k / nY;
                        R[k, 1] = nY - 1 - k % nY;
                    }
                    else if (nIter % 4 == 3)
                    {
                        // Remainder 3: y increases as the outer counter and x decreases fastest.
                        R[k, 1] = k / nX;
                        R[k, 0] = nX - 1 - k % nX;
                    }
                    else
                    {
                        // Remainder 0, and the negative remainders a negative nIter produces: x
                        // increases as the outer counter and y decreases fastest.
                        R[k, 0] = k / nY;
                        R[k, 1] = nY - 1 - k % nY;
                    }
                }
            }
            return R;
        }
        public static int[,] SpiralPattern(int nX, int nY, bool okFromOut, bool okClockWise)
        {
            // Orders all cells by squared distance from the grid centre ((nX-1)/2, (nY-1)/2),
            // outermost first when okFromOut and centre first otherwise, with cells at equal
            // distance ordered by increasing angle. Example for a 3x3 centre first: (1,1), then
            // the four side cells, then the four corners.
            int n = nX * nY;
            int[,] R = new int[n, 2];
            if (n > 1)
            {
                double[] d2 = new double[n];
                double[] ang = new double[n];
                int k = 0;
                // The centre may lie on half-integers; the squared distances are then exact
                // multiples of 0.25, so equal distances compare exactly.
                double x = (nX - 1) / 2.0;
                double y = (nY - 1) / 2.0;
                for (int i = 0; i < nX; i++)
                {
                    for (int j = 0; j < nY; j++)
                    {
                        R[k, 0] = i;
                        R[k, 1] = j;
                        double dx = i - x;
                        double dy = j - y;
                        d2[k] = dx * dx + dy * dy;
                        // Negating both offsets turns every angle by 180 degrees, so in this mode
                        // each ring's first cell is on the opposite side; both forms return values
                        // in -pi to pi.
                        if (okClockWise)
                        {
                            ang[k] = Math.Atan2(-dy, -dx);
                        }
                        else
                        {
                            ang[k] = Math.Atan2(dy, dx);
                        }
                        k++;
                    }
                }
                // Bubble sort of the parallel arrays; passes repeat until one makes no swap.
                bool okMov = true;
                while (okMov)
                {
                    okMov = false;
                    k = 0;
                    while (k < n - 1)
                    {
                        // Swaps when the pair is out of distance order for the chosen direction,
                        // or when at equal distance the angles are descending.
                        if ((okFromOut && d2[k] < d2[k + 1]) || (!okFromOut && d2[k] > d2[k + 1]) || (d2[k] == d2[k+1] && ang[k] > ang[k + 1]))
                        {
                            Math0D.Swapping(ref R[k, 0], ref R[k + 1, 0]);
                            Math0D.Swapping(ref R[k, 1], ref R[k + 1, 1]);
                            Math0D.Swapping(ref d2[k], ref d2[k + 1]);
                            Math0D.Swapping(ref ang[k], ref ang[k + 1]);
                            okMov = true;
                        }
                        k++;
                    }
                }
            }
            return R;
        }
        public static int[,] SpiralPatternG(int nX, int nY, int offsetX, int offsetY, bool okClockWise)
        {
            //generated from a corner
            int n = nX * nY;
            // Builds a rectangular spiral from a grid corner: it walks the outer ring, turns a
            // quarter turn whenever the next step would leave the ring, and on returning to the
            // ring's start moves one cell diagonally inward to start the next ring. Example: 3x3
            // from (0,0) with okClockWise false gives
            // (0,0),(1,0),(2,0),(2,1),(2,2),(1,2),(0,2),(0,1),(1,1).
            int[,] R = new int[n, 2];
            if (n > 1)
            {
                // Offsets not already on a corner are snapped: negatives to 0, too-large values to
                // the far edge, and values in between to the nearer end. Example with nX = 5:
                // offsetX 3 gives round(0.75)*4 = 4, while offsetX 2 gives round(0.5) = 0, because
                // Math.Round takes ties to even.
                if (offsetX != 0 && offsetX != nX - 1)
                {
                    if (offsetX < 0)
                        offsetX = 0;
                    else if (offsetX > nX - 1)
                        offsetX = nX - 1;
                    else
                        offsetX = (int)Math.Round((double)offsetX / (nX - 1)) * (nX - 1);
                }
                if (offsetY != 0 && offsetY != nY - 1)
                {
                    if (offsetY < 0)
                        offsetY = 0;
                    else if (offsetY > nY - 1)
                        offsetY = nY - 1;
                    else
                        offsetY = (int)Math.Round(Math.Round((double)offsetY / (nY - 1)) * (nY - 1));
                }
                // The snapped start corner, kept so that each ring's start can be derived from it.
                int offx0 = offsetX;
                int offy0 = offsetY;
                int dx = 0;
                int dy = 0;
                int dx2 = 0;
                int dy2 = 0;

                // For each corner: the first step (dx, dy) along an edge, chosen by okClockWise,
                // and the inward diagonal (dx2, dy2) leading to the next ring's start.
                if (offsetX == 0 && offsetY == 0)
                {
                    if (okClockWise)
                        dy = 1;
                    else
                        dx = 1;
                    dx2 = 1;
                    dy2 = 1;
                }
                else if (offsetX == 0 && offsetY == nY - 1)
                {
                    if (okClockWise)
                        dx = -1;
                    else
                        dy = 1;
                    dx2 = 1;
                    dy2 = -1;
                }
                else if (offsetX == nX - 1 && offsetY == 0)
                {
                    if (okClockWise)
                        dx = 1;
                    else
                        dy = -1;
                    dx2 = -1;
                    dy2 = 1;
                }
                else if (offsetX == nX - 1 && offsetY == nY - 1)
                {
                    if (okClockWise)
                        dy = -1;
                    else
                        dx = -1;
                    dx2 = -1;
                    dy2 = -1;
                }
                // Every ring restarts with the first step direction of the outer ring.
                int dxFirst = dx;
                int dyFirst = dy;
                int level = 0;
                R[0, 0] = offsetX;
                R[0, 1] = offsetY;
                for (int i = 1; i < n; i++)
                {
                    R[i, 0] = R[i - 1, 0] + dx;
                    R[i, 1] = R[i - 1, 1] + dy;
                    // Back at the ring's start means the ring is closed, so the walk jumps to the
                    // next ring's start, level cells inward along the diagonal, and resets the
                    // direction.
                    if (R[i, 0] == offsetX && R[i, 1] == offsetY)
                    {
                        level++;
                        offsetX = offx0 + level * dx2;
                        offsetY = offy0 + level * dy2;
                        R[i, 0] = offsetX;
                        R[i, 1] = offsetY;
                        dx = dxFirst;
                        dy = dyFirst;
                    }
                    else
                    {
                        // Otherwise CheckDirection turns the direction until a step from the
                        // previous cell stays inside the current ring, trying at most four
                        // directions.
                        int ntimes = 0;
                        bool okOk = false;
                        while (!okOk && ntimes < 4)
                        {
                            okOk = CheckDirection(R[i - 1, 0], R[i - 1, 1], nX, nY, level, ref dx, ref dy, okClockWise);
                            ntimes++;
                        }
                        // ntimes == 1 means the first direction already fitted, so the position
                        // computed above stands; after a turn the position is recomputed with the
                        // new direction.
                        if (ntimes == 1)
                        { }
                        else if (okOk)
                        {
                            R[i, 0] = R[i - 1, 0] + dx;
                            R[i, 1] = R[i - 1, 1] + dy;
                        }
                    }
                }
            }
            return R;
        }
        public static bool CheckDirection(int kX, int kY, int nX, int nY, int nLevel, ref int dkX, ref int dkY, bool okClockWise)
        {
            // Reports whether one step from (kX, kY) by (dkX, dkY) stays inside ring nLevel. When
            // it does not, the direction is turned a quarter turn, in the sense set by
            // okClockWise, and false is returned, so callers repeat the call until it returns
            // true.
            int k1 = kX + dkX;
            int k2 = kY + dkY;
            // Ring nLevel spans coordinates nLevel to n-1-nLevel on both axes. Example: in a 5x5
            // grid ring 1 spans 1 to 3.
            bool okOk = k1 >= nLevel && k1 <= nX - 1 - nLevel && k2 >= nLevel && k2 <= nY - 1 - nLevel;
            if (!okOk)
            {
                //swap directions
                if (dkX == 0)
                {
                    // Quarter turn from a vertical step; which horizontal direction follows
                    // depends on the step's sign and okClockWise. A diagonal direction matches
                    // neither branch and is returned unchanged.
                    if ((dkY == -1 && okClockWise) || (dkY == 1 && !okClockWise))
                    {
                        dkX = -1;
                    }
                    else
                    {
                        dkX = 1;
                    }
                    dkY = 0;
                }
                else if (dkY == 0)
                {
                    if ((dkX == -1 && okClockWise) || (dkX == 1 && !okClockWise))
                    {
                        dkY = 1;
                    }
                    else
                    {
                        dkY = -1;
                    }
                    dkX = 0;
                }
            }
            return okOk;
        }

        //reassign discrete values to maximize the contrast between neighbours
        public static int[,] ReassignValuesForMaxContrast(int[,] m0i, int n1, int n2, int NoData, bool okSecondOrder,out int[] vl,out int[] vln, out int nvl)
        {
            // Relabels the distinct classes of an integer grid as 1 to nvl so that classes
            // touching each other get labels far apart. vl returns the sorted distinct values, vln
            // the new label for each of them, and the grid is rebuilt with the new labels.
            int[,] ncn = GetNeighborsCount(m0i, n1, n2, NoData, okSecondOrder, out vl);            
            nvl = vl.Length;
            // n[i] counts how many other classes class i touches at least once.
            int[] n = new int[nvl];
            for (int i = 0; i < nvl; i++)
            {
                for (int j = 0; j < nvl; j++)
                    if (i != j && ncn[i, j] > 0)
                        n[i]++;
            }
            // ii is the class order used below, sorted so the most connected classes come first;
            // equal counts keep their order because only strictly smaller counts move.
            int[] ii = Math1D.Index(nvl);
            bool okMov = true;
            while (okMov)
            {
                okMov = false;
                for (int i = 0; i < nvl - 1; i++)
                {
                    if (n[ii[i]] < n[ii[i + 1]])
                    {
                        Math0D.Swapping(ref ii[i], ref ii[i + 1]);
                        okMov = true;
                    }
                }
            }
            // -1 marks a class without a label; the most connected class takes label 0.
            vln = Math1D.Uniform(nvl, -1);
            vln[ii[0]] = 0;
            // Labels 1, 2 and so on are handed out in turn: for label i, the unlabelled class
            // whose nearest labelled neighbour label is furthest from i receives it. A class with
            // no labelled neighbour scores nvl, the highest possible score, and ends the search at
            // once.
            for (int i = 1; i < nvl; i++)
            {
                int dmax = 0;
                int smax = -1;
                for (int j = 0; j < nvl; j++)
                {
                    if (vln[ii[j]] == -1)
                    {
                        int d0 = nvl;
                        for (int k = 0; k < nvl; k++)
                        {
                            if (vln[ii[k]] != -1 && ncn[ii[j], ii[k]] > 0)
                            {
                                // Label distance between i and a labelled class; only classes that
                                // actually touch (ncn > 0) count.
                                int d1 = Math.Abs(i - vln[ii[k]]);
                                if (d1 < d0)
                                    d0 = d1;
                            }
                        }
                        if (dmax < d0)
                        {
                            dmax = d0;
                            smax = j;
                            if (d0 == nvl)
                                j = nvl;
                        }
                    }
                }
                // Example: A touches B and C, which do not touch each other; A gets 0 first, for
                // label 1 B and C both score 1 and the first in order, B, takes it, and for label
                // 2 C scores 2 and takes it, so after the shift A, B and C become 1, 2 and 3.
                vln[ii[smax]] = i;
            }
            // Shifts the labels from 0 to nvl-1 up to 1 to nvl.
            for (int i = 0; i < nvl; i++)
                vln[i]++;
            int[,] m0in = new int[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // NoData cells keep NoData; every other cell is looked up in vl and replaced
                    // by its class's new label.
                    if (m0i[i, j] == NoData)
                        m0in[i, j] = NoData;
                    else
                        m0in[i, j] = vln[Math1D.FindFirstIndex(vl, m0i[i, j])];
                }
            }
            return m0in;
        }
        public static int[,] ReassignValuesForMaxContrastS(int[,] m0i, int n1, int n2, int NoData, bool okSecondOrder, out int[] vl, out int[] vln, out int nvl)
        {
            // Sign-preserving variant: positive and negative values are relabelled as two separate
            // groups, positives keeping positive labels and negatives negative ones, while 0 stays
            // 0. vl and vln are rebuilt from the final grid by GetCrossWalkTable.
            int nmin, nmax;
            GetMinMax(m0i, NoData, out nmin, out nmax);
            
            // Positive pass: every data cell below 0 is clamped to 0, so all negatives act as the
            // single class 0 next to the positive classes.
            int[,] m0ip = Math2D.Bound(m0i, n1, n2, NoData, 0, nmax);
            int[] vlp, vlnp;
            int nvlp;
            int[,] m0p = ReassignValuesForMaxContrast(m0ip, n1, n2, NoData, okSecondOrder, out vlp, out vlnp, out nvlp);

            // Negative pass: positives are clamped to 0 in the same way, and the resulting labels
            // are negated when written back.
            int[,] m0in = Math2D.Bound(m0i, n1, n2, NoData, nmin, 0);
            int[] vln2, vlnn;
            int nvln;
            int[,] m0n = ReassignValuesForMaxContrast(m0in, n1, n2, NoData, okSecondOrder, out vln2, out vlnn, out nvln);

            // Each cell takes its label from the pass that matches its original sign; zero cells
            // become 0 and NoData cells keep NoData.
            int[,] m0 = new int[n1, n2];
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    if (m0i[i, j] == NoData)
                        m0[i, j] = NoData;
                    else if (m0ip[i, j] > 0)
                        m0[i, j] = m0p[i, j];
                    else if (m0in[i, j] < 0)
                        m0[i, j] = -m0n[i, j];
                    else
                        m0[i, j] = 0;
                }
            }

            //find vl to vln
            nvl = Math2D.GetCrossWalkTable(m0i, m0, n1, n2, NoData, out vl, out vln);
            return m0;
        }
        public static float[,] ReassignValuesForMaxContrast(float[,] m0, int n1, int n2, float NoData, bool okSecondOrder,bool okSign,out float[] vl,out float[] vln, out int nvl)
        {
            // Float grids are relabelled through the integer code: NoData is swapped for
            // int.MinValue, which as a float is exactly -2147483648, and ToInt rounds each value
            // half to even, so values that round to the same integer are treated as one class.
            float[,] x = Replace(m0, n1, n2, NoData, Convert.ToSingle(int.MinValue));
            int[,] m0i = ToInt(x, n1, n2);
            int[] vli, vlni;
            // okSign selects the sign-preserving variant; both variants use int.MinValue as the
            // integer NoData.
            m0i = okSign ? ReassignValuesForMaxContrastS(m0i, n1, n2, int.MinValue, okSecondOrder, out vli, out vlni, out nvl) : ReassignValuesForMaxContrast(m0i, n1, n2, int.MinValue, okSecondOrder, out vli, out vlni, out nvl);
            vl = Math1D.ToFloat(vli);
            vln = Math1D.ToFloat(vlni);
            x = ToFloat(m0i, n1, n2);
            // int.MinValue converts back to the same float exactly, so the sentinel cells are
            // found and restored to NoData.
            return Replace(x, n1, n2, Convert.ToSingle(int.MinValue), NoData);
        }
        /// <summary>
        /// Double twin of the float relabelling wrapper.
        /// </summary>
        public static double[,] ReassignValuesForMaxContrast(double[,] m0, int n1, int n2, double NoData, bool okSecondOrder, bool okSign, out double[] vl, out double[] vln, out int nvl)
        {
            double[,] x = Replace(m0, n1, n2, NoData, Convert.ToDouble(int.MinValue));
            int[,] m0i = ToInt(x, n1, n2);
            int[] vli, vlni;
            m0i = okSign ? ReassignValuesForMaxContrastS(m0i, n1, n2, int.MinValue, okSecondOrder, out vli, out vlni, out nvl) : ReassignValuesForMaxContrast(m0i, n1, n2, int.MinValue, okSecondOrder, out vli, out vlni, out nvl);
            vl = Math1D.ToDouble(vli);
            vln = Math1D.ToDouble(vlni);
            x = ToDouble(m0i, n1, n2);
            return Replace(x, n1, n2, Convert.ToDouble(int.MinValue), NoData);
        }

        //get counts from discrete spatial pattern
        public static int[,] GetNeighborsCount(int[,] m0i, int n1, int n2, int NoData, bool okSecondOrder,out int[] vl)
        {
            //define the list of discrete values
            vl = GetListOfValues(m0i, n1, n2, NoData);
            // vl is sorted so that class indices follow value order; n[a,b] then counts, over
            // every cell of class a, its neighbours of class b.
            Array.Sort(vl);
            int nvl = vl.Length;

            //find neighbour counts
            int[,] n = new int[nvl, nvl];
            // Class index of each cell in vl; NoData is absent from vl, so those cells get a
            // negative index, which the tests below skip.
            int[,] ii = GetIndexes(m0i,n1,n2,vl);
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // Each adjacent pair is counted once from each side, so n is symmetric, and
                    // contacts within a class land on the diagonal. Example: the single row
                    // {5,5,7} gives vl = {5,7}, n[0,0] = 2 and n[0,1] = n[1,0] = 1.
                    if (ii[i, j] > -1)
                    {
                        if (i > 0 && ii[i - 1, j] > -1)
                        {
                            n[ii[i, j], ii[i - 1, j]]++;
                        }
                        if (i < n1 - 1 && ii[i + 1, j] > -1)
                        {
                            n[ii[i, j], ii[i + 1, j]]++;
                        }
                        if (j > 0 && ii[i, j - 1] > -1)
                        {
                            n[ii[i, j], ii[i, j - 1]]++;
                        }
                        if (j < n2 - 1 && ii[i, j + 1] > -1)
                        {
                            n[ii[i, j], ii[i, j + 1]]++;
                        }
                        // Second order adds the four diagonal neighbours, giving 8-connectivity.
                        if (okSecondOrder)
                        {
                            if (i > 0 && j > 0 && ii[i - 1, j - 1] > -1)
                            {
                                n[ii[i, j], ii[i - 1, j - 1]]++;
                            }
                            if (i < n1 - 1 && j > 0 && ii[i + 1, j - 1] > -1)
                            {
                                n[ii[i, j], ii[i + 1, j - 1]]++;
                            }
                            if (i > 0 && j < n2 - 1 && ii[i - 1, j + 1] > -1)
                            {
                                n[ii[i, j], ii[i - 1, j + 1]]++;
                            }
                            if (i < n1 - 1 && j < n2 - 1 && ii[i + 1, j + 1] > -1)
                            {
                                n[ii[i, j], ii[i + 1, j + 1]]++;
                            }
                        }
                    }
                }
            }
            return n;
        }
        /// <summary>
        /// Distinct non-NoData values in order of first appearance (row-major); each cell is
        /// compared with the values found so far, so the cost grows with the number of cells times
        /// the number of distinct values.
        /// </summary>
        public static int[] GetListOfValues(int[,] m0i, int n1, int n2, int NoData)
        {
            //define the list of discrete values
            int[] vl = new int[n1 * n2];
            int ik = 0;
            foreach (int x in m0i)
            {
                // The search is given ik, the number of values collected so far, so only filled
                // entries are compared.
                if (x != NoData && Math1D.FindFirstIndex(vl, ik, x, 0) == -1)
                {
                    vl[ik] = x;
                    ik++;
                }
            }
            return Math1D.Copy(vl, 0, ik - 1);
        }
        /// <summary>
        /// Maps each cell to the index of its value in vl, as returned by Math1D.FindFirstIndex.
        /// </summary>
        public static int[,] GetIndexes(int[,] m0i,int n1,int n2,int[] vl)
        {
            int[,] ii = Math2D.Uniform(n1, n2, -1);
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                    ii[i, j] = Math1D.FindFirstIndex(vl, m0i[i, j]);
            }
            return ii;
        }
        public static int GetCrossWalkTable(int[,] m0i,int[,] m0in,int n1,int n2,int NoData,out int[] vl,out int[] vln)
        {
            // For each distinct original value, in sorted order, records the value found at its
            // first occurrence in the relabelled grid m0in; this relies on every cell of one
            // original class carrying the same new value, as the relabelling methods above
            // produce.
            vl = GetListOfValues(m0i, n1, n2, NoData);
            Array.Sort(vl);
            int nvl = vl.Length;
            // int.MinValue marks a class not yet seen, and nv counts the classes still missing.
            vln = Math1D.Uniform(nvl, int.MinValue);
            int nv = nvl;
            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    for (int k = 0; k < nvl; k++)
                    {
                        if (m0i[i, j] == vl[k])
                        {
                            if (vln[k] == int.MinValue)
                            {
                                vln[k] = m0in[i, j];
                                nv--;
                                // Once every class has been seen, i and j are set to their bounds
                                // to end both loops early.
                                if (nv == 0)
                                {
                                    i = n1;
                                    j = n2;
                                }
                            }
                            // k = nvl leaves the value search after the match, since the values in
                            // vl are distinct.
                            k = nvl;
                        }
                    }
                }
            }
            // Returns the number of distinct classes, which is also the length of vl and vln.
            return nvl;
        }
    }
}
