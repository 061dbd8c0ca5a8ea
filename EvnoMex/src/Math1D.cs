/*
 * Static helpers for one-dimensional arrays of numbers, strings, booleans and DateTime values.
 * They cover index and constant arrays, searching, copying and resizing, element-wise arithmetic
 * and conversion, deduplication, sorting, statistics, time-series routines and a grid-fitting
 * search. Most methods return a new array, but Swapping, Removing, Replace and MatchNoData write
 * into their arguments, and GetMedian, GetPercentile and Resampling sort caller arrays in place.
 * Many methods take a noData or dv sentinel, matched by exact equality and either skipped in sums
 * or copied to outputs. Larger routines chain smaller ones: GapFillingJD uses FindJDRunningAverage
 * and Date2JulianDay, and GetGridParameters refines GetGridParameters0 by scoring candidates with
 * GetErrorGridParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EvnoMex
{
    /// <summary>
    /// class for several 1D math procedures
    /// </summary>
    public class Math1D
    {
        /// <summary>
        /// Returns the identity sequence 0..nx-1. DeleteRepeated(string[], bool) uses it as
        /// original positions carried through a keyed sort, and CompareSpatialArrays uses it as
        /// cell-edge numbers. nx of 0 gives an empty array.
        /// </summary>
        public static int[] Index(int nx)
        {
            int[] K = new int[nx];
            for (int j = 0; j < nx; j++) { K[j] = j; }
            return K;
        }
        /// <summary>
        /// Same sequence as Index but as floats, so it can be merged with other fractional
        /// positions in CompareSpatialArrays.
        /// </summary>
        public static float[] IndexF(int nx)
        {
            float[] K = new float[nx];
            for (int j = 0; j < nx; j++) K[j] = Convert.ToSingle(j); return K;
        }
        public static double[] IndexD(int nx)
        {
            double[] K = new double[nx];
            for (int j = 0; j < nx; j++) K[j] = Convert.ToDouble(j); return K;
        }
        /// <summary>
        /// Builds the inverse permutation: when K[j] = i, L[i] = j, so L tells where each value
        /// sits in K. For K = {2, 0, 1} the writes are L[2]=0, L[0]=1 and L[1]=2, giving {1, 2, 0}.
        /// K must hold each of 0..K.Length-1 exactly once. A value outside that range throws, and a
        /// repeated value leaves some slot at its default 0.
        /// </summary>
        public static int[] InvIndex(int[] K)
        {
            int[] L = new int[K.Length];
            for (int j = 0; j < L.Length; j++) L[K[j]] = j;
            return L;
        }

        /// <summary>
        /// Linear scan returning the lowest index whose element equals x, or -1 when none does.
        /// </summary>
        public static int FindFirstIndex(int[] xa, int x)
        {
            int k = -1;
            int n = xa.Length;
            for (int j = 0; j < n; j++)
                if (xa[j] == x) { k = j; break; };
            return k;
        }
        /// <summary>
        /// Searches only the first nxa elements, starting at the hint kx0 and wrapping around. It
        /// scans kx0..nxa-1 first and then 0..kx0-1, so a match at or after the hint wins over an
        /// earlier one. For xa = {5, 7, 5}, nxa = 3, x = 5 and kx0 = 1, the first pass finds index
        /// 2 even though index 0 also matches. Returns -1 when nxa is 0 or negative or nothing
        /// matches.
        /// </summary>
        public static int FindFirstIndex(int[] xa,int nxa,int x, int kx0)
        {
            int k = -1;
            if (nxa > 0)
            {
                // Clamps the hint into 0..nxa-1 so that any caller value is a valid starting
                // point.
                if (kx0 < 0) kx0 = 0; else if (kx0 >= nxa) kx0 = nxa - 1;
                for (int i = kx0; i < nxa; i++)
                    if (xa[i] == x) { k = i; break; };
                if (k == -1)
                {
                    for (int i = 0; i < kx0; i++)
                        if (xa[i] == x) { k = i; break; };
                }
            }
            return k;
        }
        /// <summary>
        /// Uses exact float equality: a value that differs only by rounding is not found, and a NaN
        /// target never matches anything.
        /// </summary>
        public static int FindFirstIndex(float[] xa, float x)
        {
            int k = -1;
            int n = xa.Length;
            for (int j = 0; j < n; j++)
                if (xa[j] == x) { k = j; break; };
            return k;
        }
        /// <summary>
        /// Overwrites k on every match, so the whole array is scanned and the highest matching
        /// index, or -1, is returned.
        /// </summary>
        public static int FindLastIndex(float[] xa, float x)
        {
            int k = -1;
            int n = xa.Length;
            for (int j = 0; j < n; j++)
                if (xa[j] == x) k = j;
            return k;
        }
        /// <summary>
        /// Returns the fractional position of x along the ascending table x0 by linear
        /// interpolation. The walk stops at the first k with x0[k] &gt;= x, capped at nx-2. The
        /// result is k plus the offset within segment k..k+1, which also extends the line beyond
        /// the table. With x0 = {0, 10, 20}: x = 5 stops at k = 1 and gives 1 + (5-10)/10 = 0.5; x
        /// = 30 gives 1 + 20/10 = 3; x = -10 gives -1. x0 needs at least two entries, since x0[k+1]
        /// is read.
        /// </summary>
        public static float FindIndex(float[] x0, float x)
        {
            int nx = x0.Length;
            int k = 0;
            while ((k + 2 < nx) && (x0[k] < x)) k++;
            float i = k;
            // When the two table entries are equal, the fraction would divide by zero, so the
            // position stays at the whole index k.
            if (x0[k + 1] != x0[k]) i += (x - x0[k]) / (x0[k + 1] - x0[k]);
            return i;
        }
        /// <summary>
        /// Array form of FindIndex. k is not reset between targets, so with ascending targets the
        /// table is walked only once overall. A target smaller than an earlier one is computed from
        /// the segment already reached, by extending that segment's line.
        /// </summary>
        public static float[] FindIndex(float[] x0, float[] x)
        {
            int nx = x0.Length;
            int nx0 = x.Length;
            float[] i = new float[nx0];
            int k = 0;
            for (int n = 0; n < nx0; n++)
            {
                while ((k + 2 < nx) && (x0[k] < x[n])) k++;
                i[n] = k;
                if (x0[k + 1] != x0[k]) i[n] += (x[n] - x0[k]) / (x0[k + 1] - x0[k]);
            }
            return i;
        }
        /// <summary>
        /// Double version of FindIndex(float[], float), with the same walk, the same cap at nx-2
        /// and the same linear extension beyond the table ends.
        /// </summary>
        public static double FindIndex(double[] x0, double x)
        {
            int nx = x0.Length;
            int k = 0;
            while ((k + 2 < nx) && (x0[k] < x)) k++;
            double i = k;
            if (x0[k + 1] != x0[k]) i += (x - x0[k]) / (x0[k + 1] - x0[k]);
            return i;
        }
        /// <summary>
        /// Double version of the array FindIndex. Targets are expected in ascending order because
        /// the segment index carries over from one target to the next.
        /// </summary>
        public static double[] FindIndex(double[] x0, double[] x)
        {
            int nx = x0.Length;
            int nx0 = x.Length;
            double[] i = new double[nx0];
            int k = 0;
            for (int n = 0; n < nx0; n++)
            {
                while ((k + 2 < nx) && (x0[k] < x[n])) k++;
                i[n] = k;
                if (x0[k + 1] != x0[k]) i[n] += (x[n] - x0[k]) / (x0[k + 1] - x0[k]);
            }
            return i;
        }
        /// <summary>
        /// Compares ordinally and ignores case, so "abc" matches "ABC" regardless of culture. Each
        /// array element is the receiver of Equals, so a null element reached before a match
        /// throws. A null x simply never matches a non-null element.
        /// </summary>
        public static int FindFirstIndex(string[] xa, string x)
        {
            int k = -1;
            int n = xa.Length;
            for (int j = 0; j < n; j++)
                if (xa[j].Equals(x, StringComparison.OrdinalIgnoreCase)) { k = j; break; }
            return k;
        }
        /// <summary>
        /// DateTime equality compares ticks only, so two values with the same clock time but a
        /// different Kind still match.
        /// </summary>
        public static int FindFirstIndex(DateTime[] xa, DateTime x)
        {
            int k = -1;
            int n = xa.Length;
            for (int j = 0; j < n; j++)
                if (xa[j] == x) { k = j; break; };
            return k;
        }

        /// <summary>
        /// Copies the inclusive range k1..k2 into a new array of length k2-k1+1. Callers such as
        /// DeleteRepeated and RemoveNoData pass k2 = k1-1 when nothing is kept, which yields an
        /// empty array. An index outside x throws. A null source returns null before any index is
        /// checked.
        /// </summary>
        public static byte[] Copy(byte[] x, int k1, int k2)
        {
            if (x == null) return null;
            byte[] x1 = new byte[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        /// <summary>
        /// Full copy of the same length through Array.Copy. A null source gives null.
        /// </summary>
        public static byte[] Copy(byte[] x)
        {
            if (x == null) return null;
            byte[] x1 = new byte[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        /// <summary>
        /// Same inclusive-range copy as the byte overload. DeleteRepeated(string[], bool) and
        /// RemoveMergePoints use it to trim index and count arrays to their filled length.
        /// </summary>
        public static int[] Copy(int[] x, int k1, int k2)
        {
            if (x == null) return null;
            int[] x1 = new int[k2-k1+1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static int[] Copy(int[] x )
        {
            if (x == null) return null;
            int[] x1 = new int[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        public static long[] Copy(long[] x, int k1, int k2)
        {
            if (x == null) return null;
            long[] x1 = new long[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static long[] Copy(long[] x)
        {
            if (x == null) return null;
            long[] x1 = new long[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        public static float[] Copy(float[] x, int k1, int k2)
        {
            if (x == null) return null;
            float[] x1 = new float[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static float[] Copy(float[] x)
        {
            if (x == null) return null;
            float[] x1 = new float[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        public static double[] Copy(double[] x, int k1, int k2)
        {
            if (x == null) return null;
            double[] x1 = new double[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static double[] Copy(double[] x)
        {
            if (x == null) return null;
            double[] x1 = new double[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        public static DateTime[] Copy(DateTime[] x, int k1, int k2)
        {
            if (x == null) return null;
            DateTime[] x1 = new DateTime[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static DateTime[] Copy(DateTime[] x)
        {
            if (x == null) return null;
            DateTime[] x1 = new DateTime[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        /// <summary>
        /// Copies references, so both arrays hold the same string instances.
        /// </summary>
        public static string[] Copy(string[] x, int k1, int k2)
        {
            if (x == null) return null;
            string[] x1 = new string[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static string[] Copy(string[] x)
        {
            if (x == null) return null;
            string[] x1 = new string[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }
        public static bool[] Copy(bool[] x, int k1, int k2)
        {
            if (x == null) return null;
            bool[] x1 = new bool[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) x1[k - k1] = x[k];
            return x1;
        }
        public static bool[] Copy(bool[] x)
        {
            if (x == null) return null;
            bool[] x1 = new bool[x.Length]; Array.Copy(x, x1, x.Length);
            return x1;
        }

        /// <summary>
        /// Returns a new array of length nx1 holding the first min(nx1, x.Length) elements, with
        /// any extra slots left at the default. {1, 2, 3} resized to 5 gives {1, 2, 3, 0, 0}, and
        /// resized to 2 gives {1, 2}. DeleteBound uses it to trim its over-allocated buffer. A
        /// negative nx1 throws at the allocation.
        /// </summary>
        public static int[] ReDim(int[] x, int nx1)
        {
            if (x == null) return null;
            int[] x1 = new int[nx1];
            int nx0 = x.Length;
            int n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        public static long[] ReDim(long[] x, int nx1)
        {
            if (x == null) return null;
            long[] x1 = new long[nx1];
            int nx0 = x.Length;
            int n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        /// <summary>
        /// Same as ReDim(long[], int) but accepts a long target length.
        /// </summary>
        public static long[] ReDim(long[] x, long nx1)
        {
            if (x == null) return null;
            long[] x1 = new long[nx1];
            long nx0 = x.Length;
            long n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        public static float[] ReDim(float[] x, int nx1)
        {
            if (x == null) return null;
            float[] x1 = new float[nx1];
            int nx0 = x.Length;
            int n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        public static double[] ReDim(double[] x, int nx1)
        {
            if (x == null) return null;
            double[] x1 = new double[nx1];
            int nx0 = x.Length;
            int n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        public static string[] ReDim(string[] x, int nx1)
        {
            if (x == null) return null;
            string[] x1 = new string[nx1];
            int nx0 = x.Length;
            int n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        public static string[] ReDim(string[]x, long nx1)
        {
            if (x == null) return null;
            string[] x1 = new string[nx1];
            long nx0 = x.Length;
            long n = nx1 < nx0 ? nx1 : nx0;
            for (int k = 0; k < n; k++) x1[k] = x[k];
            return x1;
        }
        /// <summary>
        /// Writes x1 into x0 in place, starting at k0s. x0 must have room for k0s + x1.Length
        /// elements; otherwise the write throws after the elements before the overflow point have
        /// already been changed.
        /// </summary>
        public static void Replace(int[] x0, int[] x1, int k0s)
        {
            for (int k = 0; k < x1.Length; k++) x0[k0s + k] = x1[k];
        }
        public static void Replace(double[] x0, double[] x1, int k0s)
        {
            for (int k = 0; k < x1.Length; k++) x0[k0s + k] = x1[k];
        }
        /// <summary>
        /// Returns a copy with every element exactly equal to x1 replaced by x2; the input is not
        /// changed. Because NaN never equals itself, a NaN x1 replaces nothing. Cumulative,
        /// ReverseCumulative and CumulativeRain use it to turn noData into 0 before summing.
        /// </summary>
        public static float[] ReplaceValue(float[] x0, float x1, float x2)
        {
            float[] x0_ = Copy(x0);
            for (int j = 0; j < x0_.Length; j++) if (x0_[j] == x1) x0_[j] = x2;
            return x0_;
        }
        public static double[] ReplaceValue(double[] x0, double x1, double x2)
        {
            double[] x0_ = Copy(x0);
            for (int j = 0; j < x0_.Length; j++) if (x0_[j] == x1) x0_[j] = x2;
            return x0_;
        }
        /// <summary>
        /// Inserts x1 so that it lands at position k0s of the result, with k0s clamped into
        /// 0..x0.Length. For {1, 2, 3}, x1 = 9 and k0s = 1, the result is {1, 9, 2, 3}. k0s = 10
        /// appends, and k0s = -2 prepends.
        /// </summary>
        public static double[] AddValue(double[] x0, double x1, int k0s)
        {
            int nx0 = x0.Length;
            double[] x = new double[nx0 + 1];
            if (k0s < 0) k0s = 0; else if (k0s > nx0) k0s = nx0;
            for (int k = 0; k < k0s; k++) x[k] = x0[k];
            x[k0s] = x1;
            for (int k = k0s; k < nx0; k++) x[k+1] = x0[k];
            return x;
        }
        /// <summary>
        /// Returns n copies of c. Resampling uses it to preset every output to noData, and
        /// GetPercentile uses it to preset NaN. A negative n throws at the allocation.
        /// </summary>
        public static double[] Uniform(int n, double c)
        {
            double[] x = new double[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static float[] Uniform(int n, float c)
        {
            float[] x = new float[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static float[] Uniform(long n, float c)
        {
            float[] x = new float[n];
            for (long j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static int[] Uniform(int n, int c)
        {
            int[] x = new int[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static long[] Uniform(int n, long c)
        {
            long[] x = new long[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static byte[] Uniform(int n, byte c)
        {
            byte[] x = new byte[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static byte[] Uniform(long n, byte c)
        {
            byte[] x = new byte[n];
            for (long j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static bool[] Uniform(int n, bool c)
        {
            bool[] x = new bool[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        public static DateTime[] Uniform(int n, DateTime c)
        {
            DateTime[] x = new DateTime[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }
        /// <summary>
        /// For strings, every slot refers to the same c instance, and a null c gives an array of
        /// nulls.
        /// </summary>
        public static string[] Uniform(int n, string c)
        {
            string[] x = new string[n];
            for (int j = 0; j < n; j++) x[j] = c;
            return x;
        }

        /// <summary>
        /// New array with all of x1 followed by all of x2; neither input may be null.
        /// CompareSpatialArrays uses it to merge two sets of edge positions before sorting them.
        /// </summary>
        public static int[] Concate(int[] x1, int[] x2)
        {
            int[] x = new int[x1.Length + x2.Length];
            int j = 0;
            for (; j < x1.Length; j++) x[j] = x1[j];
            j = 0;
            for (; j < x2.Length; j++) x[x1.Length + j] = x2[j];
            return x;
        }
        /// <summary>
        /// Appends one value, always allocating a new array of length x1.Length + 1.
        /// </summary>
        public static int[] Concate(int[] x1, int x2)
        {
            int[] x = new int[x1.Length + 1];
            for (int j = 0; j < x1.Length; j++) x[j] = x1[j];
            x[x1.Length] = x2;
            return x;
        }
        public static float[] Concate(float[] x1, float[] x2)
        {
            float[] x = new float[x1.Length + x2.Length];
            int j = 0;
            for (; j < x1.Length; j++) x[j] = x1[j];
            j = 0;
            for (; j < x2.Length; j++) x[x1.Length + j] = x2[j];
            return x;
        }
        public static float[] Concate(float[] x1, float x2)
        {
            float[] x = new float[x1.Length + 1];
            for (int j = 0; j < x1.Length; j++) x[j] = x1[j];
            x[x1.Length] = x2;
            return x;
        }
        public static double[] Concate(double[] x1, double[] x2)
        {
            double[] x = new double[x1.Length+x2.Length];
            int j = 0;
            for (; j < x1.Length; j++) x[j] = x1[j];
            j = 0;
            for (; j < x2.Length; j++) x[x1.Length + j] = x2[j];
            return x;
        }
        public static double[] Concate(double[] x1, double x2)
        {
            double[] x = new double[x1.Length + 1];
            for (int j = 0; j < x1.Length; j++) x[j] = x1[j];
            x[x1.Length] = x2;
            return x;
        }
        /// <summary>
        /// Clamps each element into [xmin, xmax] in a new array. The lower test runs first, so if
        /// xmin &gt; xmax, a small value gets xmin and a large one gets xmax. NaN fails both
        /// comparisons and passes through unchanged.
        /// </summary>
        public static float[] Bound(float[] x, float xmin, float xmax)
        {
            float[] xa = new float[x.Length];
            for (int j = 0; j < x.Length; j++)
            {
                if (x[j] < xmin) xa[j] = xmin; else if (x[j] > xmax) xa[j] = xmax; else xa[j] = x[j];
            }
            return xa;
        }
        public static double[] Bound(double[] x, double xmin, double xmax)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++)
            {
                if (x[j] < xmin) xa[j] = xmin; else if (x[j] > xmax) xa[j] = xmax; else xa[j] = x[j];
            }
            return xa;
        }
        public static int[] Bound(int[] x, int xmin, int xmax)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++)
            {
                if (x[j] < xmin) xa[j] = xmin; else if (x[j] > xmax) xa[j] = xmax; else xa[j] = x[j];
            }
            return xa;
        }
        /// <summary>
        /// Math.Round rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
        /// Convert.ToInt32 throws OverflowException for NaN, infinity or any value outside the int
        /// range.
        /// </summary>
        public static int[] Round(float[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToInt32(Math.Round(x[j]));
            return xa;
        }
        public static int[] Round(double[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToInt32(Math.Round(x[j]));
            return xa;
        }
        /// <summary>
        /// Keeps the rounded values as doubles, so large values and NaN pass through without an int
        /// conversion.
        /// </summary>
        public static double[] RoundD(double[] x)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Math.Round(x[j]);
            return xa;
        }
        /// <summary>
        /// Rounds to nDec decimals with the same half-to-even rule. An nDec outside 0..15 makes
        /// Math.Round throw.
        /// </summary>
        public static double[] RoundD(double[] x, int nDec)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Math.Round(x[j],nDec);
            return xa;
        }
        /// <summary>
        /// Widens each float to double, rounds it and narrows it back, so the result is the float
        /// nearest the rounded decimal and may not print with exactly nDec decimals.
        /// </summary>
        public static float[] RoundD(float[] x, int nDec)
        {
            float[] xa = new float[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = (float)Math.Round(x[j], nDec);
            return xa;
        }

        /// <summary>
        /// Floor goes toward negative infinity, so -1.5 becomes -2, not -1. In CompareSpatialArrays
        /// this maps a position such as -0.5 to cell -1, which its range test then rejects.
        /// </summary>
        public static int[] Floor(float[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToInt32(Math.Floor(x[j]));
            return xa;
        }
        public static int[] Floor(double[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToInt32(Math.Floor(x[j]));
            return xa;
        }
        /// <summary>
        /// Math.Abs of int.MinValue has no int result and throws OverflowException.
        /// </summary>
        public static int[] Abs(int[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Math.Abs(x[j]);
            return xa;
        }
        public static double[] Abs(double[] x)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Math.Abs(x[j]);
            return xa;
        }
        /// <summary>
        /// Same rounding as Round(double[]), but through a cast instead of Convert.ToInt32.
        /// </summary>
        public static int[] ToInt(double[] x)
        {
            int[] xa = new int[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = (int)Math.Round(x[j]);
            return xa;
        }
        /// <summary>
        /// Parses each element with int.TryParse under the current culture. A failed parse,
        /// including one of a null or empty string, stores NoData in that slot.
        /// </summary>
        public static int[] ToInt(string[] x, int NoData)
        {
            int[] xa = new int[x.Length];
            for (int i = 0; i < x.Length; i++) if (!int.TryParse(x[i], out xa[i])) xa[i] = NoData;
            return xa;
        }
        public static float[] ToFloat(int[] x)
        {
            float[] xa = new float[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToSingle(x[j]);
            return xa;
        }
        public static float[] ToFloat(double[] x)
        {
            float[] xa = new float[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToSingle(x[j]);
            return xa;
        }
        /// <summary>
        /// float.TryParse follows the current culture, so whether "1.5" or "1,5" parses depends on
        /// the thread's culture settings. Unparsable entries become NoData.
        /// </summary>
        public static float[] ToFloat(string[] x, float NoData)
        {
            float[] xa = new float[x.Length];
            for (int i = 0; i < x.Length; i++) if (!float.TryParse(x[i], out xa[i])) xa[i] = NoData;
            return xa;
        }
        public static double[] ToDouble(int[] x)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToDouble(x[j]);
            return xa;
        }
        public static double[] ToDouble(float[] x)
        {
            double[] xa = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xa[j] = Convert.ToDouble(x[j]);
            return xa;
        }
        public static double[] ToDouble(string[] x, double NoData)
        {
            double[] xa = new double[x.Length];
            for (int i = 0; i < x.Length; i++) if (!double.TryParse(x[i], out xa[i])) xa[i] = NoData;
            return xa;
        }
        /// <summary>
        /// Returns signed day offsets from D0, including the fractional time of day. A time 36
        /// hours after D0 gives 1.5, and any earlier date gives a negative value.
        /// </summary>
        public static double[] ToTotalDays(DateTime[] D, DateTime D0)
        {
            double[] ja = new double[D.Length];
            for (int i = 0; i < D.Length; i++) ja[i] = D[i].Subtract(D0).TotalDays;
            return ja;
        }
        
        /// <summary>
        /// Joins the values with separator. The first element is read before the loop, so an empty
        /// array throws IndexOutOfRangeException. The "0" format writes integers as plain digits
        /// with no group separators.
        /// </summary>
        public static string ToStringA(int[] x, string separator)
        {
            string s = x[0].ToString("0");
            for (int j =1; j<x.Length;j++) s += separator + x[j].ToString("0");
            return s;
        }
        public static string ToStringA(long[] x, string separator)
        {
            string s = x[0].ToString("0");
            for (int j = 1; j < x.Length; j++) s += separator + x[j].ToString("0");
            return s;
        }
        /// <summary>
        /// double.ToString() follows the current culture for the decimal separator, which matters
        /// when the separator is itself a comma.
        /// </summary>
        public static string ToStringA(double[] x, string separator)
        {
            string s = x[0].ToString();
            for (int j = 1; j < x.Length; j++) s += separator + x[j].ToString();
            return s;
        }
        /// <summary>
        /// Passes sFormat to double.ToString for every element; with "0.00" and ";" as separator,
        /// {1, 2.5} becomes "1.00;2.50" under a culture that uses a point.
        /// </summary>
        public static string ToStringA(double[] x, string separator, string sFormat)
        {
            string s = x[0].ToString(sFormat);
            for (int j = 1; j < x.Length; j++) s += separator + x[j].ToString(sFormat);
            return s;
        }
        public static string ToStringA(string[] x, string separator)
        {
            string s = x[0];
            for (int j = 1; j < x.Length; j++) s += separator + x[j];
            return s;
        }
        
        /// <summary>
        /// Adds the same offset to every element, writing into a new array.
        /// </summary>
        public static float[] AddOffset(float[] x, float x0)
        {
            float[] xx = new float[x.Length];
            for (int j = 0; j < x.Length; j++) xx[j] = x[j] + x0;
            return xx;
        }
        public static double[] AddOffset(double[] x, double x0)
        {
            double[] xx = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xx[j] = x[j] + x0;
            return xx;
        }
        public static float[] MultFactor(float[] x, float f)
        {
            float[] xx = new float[x.Length];
            for (int j = 0; j < x.Length; j++) xx[j] = x[j] * f;
            return xx;
        }
        public static double[] MultFactor(double[] x, double f)
        {
            double[] xx = new double[x.Length];
            for (int j = 0; j < x.Length; j++) xx[j] = x[j] * f;
            return xx;
        }
        /// <summary>
        /// A zero element gives positive or negative infinity instead of throwing, since float and
        /// double division follow IEEE rules.
        /// </summary>
        public static float[] Reciprocal(float[] x)
        {
            float[] r = new float[x.Length];
            for (int j = 0; j < r.Length; j++) r[j] = 1f / x[j];
            return r;
        }
        public static double[] Reciprocal(double[] x)
        {
            double[] r = new double[x.Length];
            for (int j = 0; j < r.Length; j++) r[j] = 1d / x[j];
            return r;
        }
        /// <summary>
        /// Inserts xi into an ascending array unless an element already lies within tol of it. The
        /// first loop stops early by setting j to x.Length. The insert goes before the first
        /// element greater than xi, or at the end if there is none. With x = {1, 3, 5} and tol =
        /// 0.1, xi = 4 gives {1, 3, 4, 5}, while xi = 3.05 returns x itself, the same array object
        /// rather than a copy.
        /// </summary>
        public static float[] InsertNew(float[] x, float xi, float tol)
        {
            float[] xa;
            bool newOk = true;
            for (int j = 0; j < x.Length; j++) if (Math.Abs(x[j] - xi) <= tol) { newOk = false; j = x.Length; }
            if (newOk)
            {
                xa = new float[x.Length + 1];
                int j = 0;
                foreach (float xj in x)
                {
                    // newOk doubles as a "not yet placed" flag: once xi is written the flag is
                    // cleared, so later, larger elements do not insert xi again.
                    if (newOk && xi < xj) { xa[j] = xi; j++; newOk = false; }
                    xa[j] = xj;
                    j++;
                }
                if (newOk) xa[j] = xi;//adiciona xi ao final
            }
            else
                xa = x; //nao adiciona. Valor ja consta no array x.
            return xa;
        }
        /// <summary>
        /// Returns a reversed copy. k1 counts down from the end while the foreach walks forward, so
        /// {1, 2, 3} becomes {3, 2, 1}.
        /// </summary>
        public static byte[] Reflection(byte[] x)
        {
            byte[] x1 = new byte[x.Length];
            int k1 = x.Length;
            foreach (byte b in x)
            {
                k1--;
                x1[k1] = b;
            }
            return x1;
        }
        public static int[] Reflection(int[] x)
        {
            int[] x1 = new int[x.Length];
            int k1 = x.Length;
            foreach (int i in x)
            {
                k1--;
                x1[k1] = i;
            }
            return x1;
        }
        public static double[] Reflection(double[] x)
        {
            double[] x1 = new double[x.Length];
            int k1 = x.Length;
            foreach (double i in x)
            {
                k1--;
                x1[k1] = i;
            }
            return x1;
        }
        /// <summary>
        /// Exchanges two elements in place; k1 equal to k2 leaves the array unchanged.
        /// CompareSpatialArrays and Sort call it to keep parallel arrays in step.
        /// </summary>
        public static void Swapping(int[] x, int k1, int k2)
        {
            int xt = x[k1];
            x[k1] = x[k2];
            x[k2] = xt;
        }
        public static void Swapping(float[] x, int k1, int k2)
        {
            float xt = x[k1];
            x[k1] = x[k2];
            x[k2] = xt;
        }
        public static void Swapping(double[] x, int k1, int k2)
        {
            double xt = x[k1];
            x[k1] = x[k2];
            x[k2] = xt;
        }
        public static void Swapping(bool[] x, int k1, int k2)
        {
            bool xt = x[k1];
            x[k1] = x[k2];
            x[k2] = xt;
        }
        public static void Swapping(string[] x, int k1, int k2)
        {
            string xt = x[k1];
            x[k1] = x[k2];
            x[k2] = xt;
        }
        /// <summary>
        /// Shifts elements k+1..n-1 one place left in place, where n is the count of used slots.
        /// The array keeps its length, and slot n-1 still holds its old value. For {a, b, c, d}, k
        /// = 1 and n = 4, the result is {a, c, d, d}, so callers must lower their own count by one.
        /// </summary>
        public static void Removing(int[] x, int k, int n)
        {
            for (int j = k; j < n - 1; j++)
            {
                x[j] = x[j + 1];
            }
        }
        public static void Removing(float[] x, int k, int n)
        {
            for (int j = k; j < n - 1; j++)
            {
                x[j] = x[j + 1];
            }
        }
        public static void Removing(double[] x, int k, int n)
        {
            for (int j = k; j < n - 1; j++)
            {
                x[j] = x[j + 1];
            }
        }
        /// <summary>
        /// Returns a new array one element shorter, without the element at k. For {1, 2, 3, 4} and
        /// k = 1, the first loop copies 1 and the second copies 3 and 4, giving {1, 3, 4}. k must
        /// lie in 0..x.Length-1.
        /// </summary>
        public static int[] Delete(int[] x, int k)
        {
            int no = x.Length - 1;
            int[] xo = new int[no];
            int j = 0;
            for (; j < k; j++) xo[j] = x[j];
            for (j = k; j < no; j++) xo[j] = x[j+1];
            return xo;
        }
        public static double[] Delete(double[] x, int k)
        {
            int no = x.Length - 1;
            double[] xo = new double[no];
            int j = 0;
            for (; j < k; j++) xo[j] = x[j];
            for (j = k; j < no; j++) xo[j] = x[j + 1];
            return xo;
        }
        public static bool[] Delete(bool[] x, int k)
        {
            int no = x.Length - 1;
            bool[] xo = new bool[no];
            int j = 0;
            for (; j < k; j++) xo[j] = x[j];
            for (j = k; j < no; j++) xo[j] = x[j + 1];
            return xo;
        }
        public static string[] Delete(string[] x, int k)
        {
            int no = x.Length - 1;
            string[] xo = new string[no];
            int j = 0;
            for (; j < k; j++) xo[j] = x[j];
            for (j = k; j < no; j++) xo[j] = x[j + 1];
            return xo;
        }
        /// <summary>
        /// Returns the distinct values sorted ascending. A sorted copy is compacted in place,
        /// keeping the first of each run of equal values, then trimmed to the kept count k. {3, 1,
        /// 3, 2} sorts to {1, 2, 3, 3} and becomes {1, 2, 3}. An input of length 0 or 1 is returned
        /// as the same array object rather than a copy.
        /// </summary>
        public static int[] DeleteRepeated(int[] x)
        {
            int[] x2 = x;
            if (x2.Length > 1)
            {
                x2 = Copy(x);
                Array.Sort(x2);
                // Index 0 is always kept, so k starts at 1. Each new value is written at k, which
                // never passes j, so the element compared at j-1 is still the original sorted one.
                int k = 1;
                for (int j = 1; j < x2.Length; j++)
                {
                    if (x2[j] != x2[j - 1])
                    {
                        x2[k] = x2[j];
                        k++;
                    }
                }
                x2 = Copy(x2, 0, k - 1);
            }
            return x2;
        }
        public static long[] DeleteRepeated(long[] x)
        {
            long[] x2 = x;
            if (x2.Length > 1)
            {
                x2 = Copy(x);
                Array.Sort(x2);
                int k = 1;
                for (int j = 1; j < x2.Length; j++)
                {
                    if (x2[j] != x2[j - 1])
                    {
                        x2[k] = x2[j];
                        k++;
                    }
                }
                x2 = Copy(x2, 0, k - 1);
            }
            return x2;
        }
        /// <summary>
        /// Same compaction for strings, with equality tested ordinally and ignoring case against
        /// the sorted neighbour. Case variants that sort next to each other therefore collapse to
        /// the one that comes first. Array.Sort on strings uses the default comparer, which is
        /// culture-sensitive, so the result order follows the current culture.
        /// </summary>
        public static string[] DeleteRepeated(string[] s)
        {
            string[] s2 = s;
            if (s2.Length > 1)
            {
                s2 = Copy(s);
                Array.Sort(s2);
                int k = 1;
                for (int j = 1; j < s2.Length; j++)
                {
                    if (!s2[j].Equals(s2[j - 1], StringComparison.OrdinalIgnoreCase))
                    {
                        s2[k] = s2[j];
                        k++;
                    }
                }
                s2 = Copy(s2, 0, k - 1);
            }
            return s2;
        }
        /// <summary>
        /// Removes case-insensitive duplicates and can keep first-seen order. js2 carries each
        /// string's original position through the keyed sort, and each group keeps its smallest
        /// position. When okSort is false, the survivors are sorted back by that position. For
        /// {"c", "a", "c", "b"} the sorted pairs are a/1, b/3, c/0 and c/2, and the groups keep
        /// a/1, b/3 and c/0. okSort = false therefore gives {"c", "a", "b"}, and true gives {"a",
        /// "b", "c"}.
        /// </summary>
        public static string[] DeleteRepeated(string[] s, bool okSort)
        {
            string[] s2 = s ;
            if (s2.Length > 1)
            {
                s2 = Copy(s);
                int[] js2 = Index(s2.Length);
                Array.Sort(s2, js2);
                int k = 1;
                for (int j = 1; j < s2.Length; j++)
                {
                    if (!s2[j].Equals(s2[j - 1], StringComparison.OrdinalIgnoreCase))
                    {
                        s2[k] = s2[j];
                        js2[k] = js2[j];
                        k++;
                    }
                    else
                    {
                        // Array.Sort with keys and items is not stable, so the equal strings of a
                        // group can arrive in any position order. Taking the minimum here makes
                        // the group keep its first occurrence.
                        if (js2[k - 1] > js2[j]) js2[k - 1] = js2[j];
                    }
                }
                s2 = Copy(s2, 0, k - 1);
                js2 = Copy(js2, 0, k - 1);
                if (!okSort) Array.Sort(js2, s2);
            }
            return s2;
        }
        /// <summary>
        /// Sorts a copy and keeps a value only when it exceeds the previous sorted value by more
        /// than tol. The test is against the immediate neighbour, not against the last kept value,
        /// so a chain of close steps collapses onto its first member. {1.0, 1.05, 1.1, 2} with tol
        /// = 0.08 has gaps 0.05, 0.05 and 0.9 and becomes {1.0, 2}. Inputs of length 0 or 1 come
        /// back as the same object.
        /// </summary>
        public static float[] DeleteRepeated(float[] x, float tol)
        {
            float[] x2 = x;
            if (x2.Length > 1)
            {
                x2 = Copy(x);
                Array.Sort(x2);
                int k = 1;
                for (int j = 1; j < x2.Length; j++)
                {
                    if ((x2[j] - x2[j - 1]) > tol)
                    {
                        x2[k] = x2[j];
                        k++;
                    }
                }
                x2 = Copy(x2, 0, k - 1);
            }
            return x2;
        }
        /// <summary>
        /// Turns each cluster of sorted values into a pair of bounds. Starting at value j, k runs
        /// forward while values are within tol of x2[j] itself. An isolated value is kept as is. A
        /// cluster j..k-1 is replaced by x2[j] - dxminus and x2[k-1] + dxplus, and j then jumps
        /// past it. The final value is added separately only when a step ends with k on it. For {1,
        /// 1.02, 5}, tol = 0.05, dxminus = 0.1 and dxplus = 0.2, the cluster becomes 0.9 and 1.22,
        /// then 5 is added, giving {0.9, 1.22, 5}.
        /// </summary>
        public static float[] DeleteRepeated(float[] x, float tol, float dxminus, float dxplus)
        {
            float[] x2 = x;
            if (x2.Length > 1)
            {
                List<float> xa = new List<float>();
                x2 = Copy(x);
                Array.Sort(x2);
                for (int j = 0; j < x2.Length - 1; j++)
                {
                    int k = j + 1;
                    while ((k < x.Length) && ((x2[k] - x2[j]) <= tol)) k++;
                    if (k == j + 1)
                    {
                        xa.Add(x2[j]);
                        if (k == x2.Length - 1) xa.Add(x2[k]);
                    }
                    else
                    {
                        xa.Add(x2[j] - dxminus);
                        xa.Add(x2[k - 1] + dxplus);
                        // Setting j to k-1 makes the loop's j++ land on k, the first value outside
                        // the cluster.
                        j = k - 1;
                        if (k == x2.Length - 1) xa.Add(x2[k]);
                    }
                }
                x2 = xa.ToArray();
            }
            return x2;
        }
        /// <summary>
        /// Merges runs of consecutive samples that share the same time stamp into their mean,
        /// ignoring noData values; a run with no valid value is dropped. Runs are found only among
        /// neighbours, so equal times must sit next to each other in T. For x = {2, noData, 4, 7}
        /// with times {t0, t0, t0, t1}, the first run sums 2 + 4 over 2 valid values. This gives x1
        /// = {3, 7} and T1 = {t0, t1}, and the method returns 2.
        /// </summary>
        public static int DeleteRepeated(double[] x, DateTime[] T, double noData, out double[] x1, out DateTime[] T1)
        {
            int nx = x.Length;
            x1 = new double[nx];
            T1 = new DateTime[nx];
            int j1 = 0;
            for (int j = 0; j < nx; j++)
            {
                int k = j + 1;
                // fa is 1 for a valid value and 0 for noData, so noData is multiplied by zero in
                // the sum and fa1 counts only valid members.
                double fa = (x[j]==noData)? 0 : 1 ;
                double fa1 = fa;
                x1[j1] = x[j] * fa;
                T1[j1] = T[j];
                while (k < nx && T[j]==T[k])
                {
                    fa = (x[k] == noData) ? 0 : 1 ;
                    fa1 += fa;
                    x1[j1] += x[k] * fa;
                    // Advancing j together with k makes the outer loop resume after the run
                    // instead of re-reading its members.
                    j = k; k++;
                }
                // When a run has no valid value, j1 is not advanced, so the next run overwrites
                // that slot.
                if (fa1 > 0)
                {
                    x1[j1] /= fa1;
                    j1++;
                }
            }
            // Trims only when runs were merged or dropped. If every sample was kept, the
            // full-length arrays are returned; if none was kept, Copy gets the range 0..-1 and
            // returns empty arrays.
            if (j1 < nx)
            {
                x1 = Copy(x1, 0, j1 - 1); T1 = Copy(T1, 0, j1 - 1);
            }
            return j1;
        }
        /// <summary>
        /// Returns the distinct DateTimes sorted ascending, using the same sort-and-compact pass as
        /// the int overload; equality is by ticks.
        /// </summary>
        public static DateTime[] DeleteRepeated(DateTime[] d)
        {
            DateTime[] d2 = d;
            if (d2.Length > 1)
            {
                d2 = Copy(d);
                Array.Sort(d2);
                int k = 1;
                for (int j = 1; j < d2.Length; j++)
                {
                    if (d2[j] != d2[j - 1])
                    {
                        d2[k] = d2[j];
                        k++;
                    }
                }
                d2 = Copy(d2, 0, k - 1);
            }
            return d2;
        }
        /// <summary>
        /// Keeps, in their original order, the values inside the inclusive range [xmin, xmax]. They
        /// are written into a buffer as long as the input, which ReDim then trims to the count
        /// kept.
        /// </summary>
        public static int[] DeleteBound(int[] x, int xmin, int xmax)
        {
            int[] x1 = new int[x.Length];
            int j = 0;
            foreach (int k in x)
            {
                if (xmin <= k && k <= xmax)
                {
                    x1[j] = k;
                    j++;
                }
            }
            return ReDim(x1, j);
        }
        /// <summary>
        /// NaN fails both comparisons, so it is dropped.
        /// </summary>
        public static float[] DeleteBound(float[] x, float xmin, float xmax)
        {
            float[] x1 = new float[x.Length];
            int j = 0;
            foreach (float k in x)
            {
                if (xmin <= k && k <= xmax)
                {
                    x1[j] = k;
                    j++;
                }
            }
            return ReDim(x1, j);
        }
        public static double[] DeleteBound(double[] x, double xmin, double xmax)
        {
            double[] x1 = new double[x.Length];
            int j = 0;
            foreach (double k in x)
            {
                if (xmin <= k && k <= xmax)
                {
                    x1[j] = k;
                    j++;
                }
            }
            return ReDim(x1, j);
        }
        /// <summary>
        /// Evaluates, at each x, the straight line through (x0, y0) and (x1, y1); the slope b and
        /// intercept a are passed to LinearT. Through (0, 10) and (10, 30), b = 2 and a = 10, so x
        /// = 5 gives 20. Equal x0 and x1 make the slope infinite or NaN.
        /// </summary>
        public static double[] Interpolate(double[] x, double x0, double y0, double x1, double y1)
        {
            double b = (y1 - y0) / (x1 - x0);
            double a = -x0 * b + y0;
            return LinearT(x, b, a);
        }
        /// <summary>
        /// Returns 2n-1 points: the originals at even indices and one new point between each
        /// neighbouring pair. ddx holds a local spacing per point, one-sided at the ends and
        /// centred inside. Each new point averages x[j] + (ddx[j] + dx)/4 and x[j+1] - (dx +
        /// ddx[j+1])/4. This is the plain midpoint when spacing is even and is pulled toward the
        /// side with the smaller local spacing otherwise. For {0, 1, 4}, ddx = {1, 2, 3}; the first
        /// gap gives 0.375 and the second 2.375. Arrays of 0 or 1 points return a copy.
        /// </summary>
        public static double[] InsertMidPoints(double[] x)
        {
            int n = x.Length;
            if (n <= 1) return Copy(x);
            double[] ddx = new double[n];
            ddx[0] = x[1] - x[0];
            int j = 1;
            for (; j < n - 1; j++) ddx[j] = (x[j + 1] - x[j - 1]) / 2;
            ddx[n - 1] = x[n - 1] - x[n - 2];
            int n1 = 2 * n - 1;
            double[] x1 = new double[n1];
            j = 0;
            for (; j < n - 1; j++)
            {
                x1[2 * j] = x[j];
                double dx = x[j + 1] - x[j];
                double x0 = x[j] + 0.5 * (ddx[j] + dx) / 2;
                double x2 = x[j + 1] - 0.5 * (dx + ddx[j + 1]) / 2;
                x1[2 * j + 1] = (x0 + x2) / 2;
            }
            x1[n1 - 1] = x[n - 1];
            return x1;
        }
        /// <summary>
        /// With okdx true, the second argument is the step itself, not the end value, so (0, 0.5,
        /// 3, true) gives {0, 0.5, 1}. Otherwise the step is (xmax - xmin)/(n - 1), and (0, 1, 5,
        /// false) gives {0, 0.25, 0.5, 0.75, 1}. Values are built by repeated addition, so rounding
        /// error grows along the array and the last value can differ slightly from xmax. For n = 1,
        /// only xmin is written.
        /// </summary>
        public static float[] Linspace(float xmin, float xmax, int n, bool okdx)
        {
            float dx;
            if (okdx)
            {
                dx = xmax;
            }
            else
            {
                dx = (xmax - xmin) / (n - 1);
            }
            float[] xa = new float[n];
            float x = xmin;
            for (int j = 0; j < n; j++)
            {
                xa[j]= x;
                x += dx; 
            }
            return xa; 
        }
        public static double[] Linspace(double xmin, double xmax, int n, bool okdx)
        {
            double dx;
            if (okdx)
            {
                dx = xmax;
            }
            else
            {
                dx = (xmax - xmin) / (n - 1);
            }
            double[] xa = new double[n];
            double x = xmin;
            for (int j = 0; j < n; j++)
            {
                xa[j] = x;
                x += dx;
            }
            return xa;
        }
        /// <summary>
        /// Applies a1 * x + a0 to every element in a new array. Interpolate and
        /// CompareSpatialArrays use it to map coordinates into another axis's index units.
        /// </summary>
        public static float[] LinearT(float[] x, float a1, float a0)
        {
            float[] xt = new float[x.Length];
            for (int j=0; j<x.Length;j++)
            {
                xt[j] = a1*x[j] + a0;
            }
            return xt;
        }
        public static double[] LinearT(double[] x, double a1, double a0)
        {
            double[] xt = new double[x.Length];
            for (int j = 0; j < x.Length; j++)
            {
                xt[j] = a1 * x[j] + a0;
            }
            return xt;
        }
        /// <summary>
        /// Resamples the series (t, x) onto the target times t1. t with x, and t1, are sorted in
        /// place, so the caller's arrays are reordered and y lines up with the sorted t1. noData
        /// samples are skipped throughout. Targets before the first valid sample or after the last
        /// take that sample's value if within dtExtrapMax. Targets between two valid samples are
        /// interpolated when those samples are at most dtInterpMax apart, and otherwise take the
        /// value of the nearer side if within dtExtrapMax. Everything else stays noData.
        /// </summary>
        public static float[] Resampling(float[] x, float[] t, float[] t1, float dtInterpMax, float dtExtrapMax, float noData)
        {
            Array.Sort(t, x);
            if (dtInterpMax < 0) dtInterpMax = 0;
            // Capping dtExtrapMax at half of dtInterpMax means that, inside a gap too wide to
            // interpolate, a target can be within dtExtrapMax of at most one of the two bracketing
            // samples. The choice between them is therefore never ambiguous.
            if (dtExtrapMax < 0) dtExtrapMax = 0; else if (dtExtrapMax * 2 > dtInterpMax) dtExtrapMax = dtInterpMax / 2;
            Array.Sort(t1);
            // Every target starts as noData, so a target that no rule below reaches keeps that
            // value.
            float[] y = Uniform(t1.Length, noData);
            int k0 = 0, k1, k = 0;
            while (k0 < x.Length && x[k0] == noData) k0++;
            // Handles leading targets: each target earlier than the first valid sample takes that
            // sample's value when within dtExtrapMax. k counts the targets handled so far. Setting
            // k1 to t1.Length ends the loop at the first target not before t[k0], since later
            // targets are no earlier.
            for (k1 = k; k1 < t1.Length; k1++)
            {
                if (t1[k1] < t[k0])
                {
                    if (t[k0] - t1[k1] <= dtExtrapMax)
                    {
                        y[k1] = x[k0];
                    }
                    k++;
                }
                else
                    k1 = t1.Length;
            }
            // k2 is the next valid sample after k0, so (k0, k2) is the current bracket of valid
            // samples.
            int k2 = k0+1;
            while (k2 < x.Length && x[k2] == noData) k2++;
            for (k1 = k; k1 < t1.Length; k1++)
            {
                // Moves the bracket forward over valid samples until it contains the target.
                // Because the targets are sorted, the bracket never needs to move back. If the
                // targets run past the last valid sample, k2 reaches x.Length while k0 holds that
                // last valid sample.
                while (k2 < x.Length && !(t[k0] <= t1[k1] && t1[k1] <= t[k2]))
                {
                    k0 = k2;
                    k2 = k0 + 1;
                    while (k2 < x.Length && x[k2] == noData) k2++;
                }                
                if (k2 < x.Length)
                {
                    // Example with t = {0, 10, 40}, x = {0, 10, 40}, dtInterpMax = 20 and
                    // dtExtrapMax = 4. Target 5 lies in a 10-wide bracket and interpolates to 5.
                    // Target 20 lies in the 30-wide bracket, 20 from 40 and 10 from 10, so it
                    // stays noData. Target 39 is 1 from 40 and takes the value 40.
                    if (t[k2] - t[k0] <= dtInterpMax)
                    {
                        y[k1] = (x[k2] - x[k0]) / (t[k2] - t[k0]) * (t1[k1] - t[k0]) + x[k0];
                    }
                    else if (t[k2] - t1[k1] <= dtExtrapMax)
                        y[k1] = x[k2];
                    else if (t1[k1] - t[k0] <= dtExtrapMax)
                        y[k1] = x[k0];
                    k++;
                }
                else
                    k1 = t1.Length;
            }
            // Trailing targets after the last valid sample take its value while within
            // dtExtrapMax. The loop stops at the first target farther away, because later targets
            // are farther still.
            for (k1 = k; k1 < t1.Length; k1++)
            {
                if (t1[k1] - t[k0] <= dtExtrapMax)
                    y[k1] = x[k0];
                else
                    k1 = t1.Length;
            }
            return y;
        }
        /// <summary>
        /// Double version of Resampling, with the same phases, the same clamps and the same
        /// in-place sorting of t, x and t1.
        /// </summary>
        public static double[] Resampling(double[] x, double[] t, double[] t1, double dtInterpMax, double dtExtrapMax, double noData)
        {
            Array.Sort(t, x);
            if (dtInterpMax < 0) dtInterpMax = 0;
            if (dtExtrapMax < 0) dtExtrapMax = 0; else if (dtExtrapMax * 2 > dtInterpMax) dtExtrapMax = dtInterpMax / 2;
            Array.Sort(t1);
            double[] y = Uniform(t1.Length, noData);
            int k0 = 0, k1, k = 0;
            while (k0 < x.Length && x[k0] == noData) k0++;
            for (k1 = k; k1 < t1.Length; k1++)
            {
                if (t1[k1] < t[k0])
                {
                    if (t[k0] - t1[k1] <= dtExtrapMax)
                    {
                        y[k1] = x[k0];
                    }
                    k++;
                }
                else
                    k1 = t1.Length;
            }
            int k2 = k0 + 1;
            while (k2 < x.Length && x[k2] == noData) k2++;
            for (k1 = k; k1 < t1.Length; k1++)
            {
                while (k2 < x.Length && !(t[k0] <= t1[k1] && t1[k1] <= t[k2]))
                {
                    k0 = k2;
                    k2 = k0 + 1;
                    while (k2 < x.Length && x[k2] == noData) k2++;
                }
                if (k2 < x.Length)
                {
                    if (t[k2] - t[k0] <= dtInterpMax)
                        y[k1] = (x[k2] - x[k0]) / (t[k2] - t[k0]) * (t1[k1] - t[k0]) + x[k0];
                    else if (t[k2] - t1[k1] <= dtExtrapMax)
                        y[k1] = x[k2];
                    else if (t1[k1] - t[k0] <= dtExtrapMax)
                        y[k1] = x[k0];
                    k++;
                }
                else
                    k1 = t1.Length;
            }
            for (k1 = k; k1 < t1.Length; k1++)
            {
                if (t1[k1] - t[k0] <= dtExtrapMax)
                    y[k1] = x[k0];
                else
                    k1 = t1.Length;
            }
            return y;
        }

        /// <summary>
        /// Tests every element of T, so T need not be sorted. When times outside the window lie
        /// between the first and last match, the count is smaller than k2 - k1 + 1.
        /// </summary>
        public static int FindDateRange(DateTime[] T,DateTime T1,DateTime T2, out int k1, out int k2)
        {
            /// T-array of time 
            ///[T1, T2]- time window.
            ///k1 - first element of T such that T1 <= T[k1] <=T2
            ///k2 - last element of T such that T1 <= T[k2] <=T2
            ///Returns number of elements of T within the time window [T1, T2].
            k1 = -1;k2 = -1;
            int n1=0;
            for(int j=0;j<T.Length;j++)
            {
                if (T1 <= T[j] && T[j] <= T2)
                {
                    if (k1 == -1) k1 = j;
                    k2 = j;
                    n1++;
                }
            }
            return n1;
        }
        /// <summary>
        /// Calls Math0D.GetJulianDay on each element and collects the results in order.
        /// FindJDRunningAverage and GapFillingJD use these values as positions in a 366-slot table.
        /// </summary>
        public static double[] Date2JulianDay(DateTime[] T)
        {
            /// Converts an array of date-time to an array of Julian Day numbers
            double[] KD = new double[T.Length];
            for(int k=0;k<T.Length;k++)
            {
                KD[k] = Math0D.GetJulianDay(T[k]);
            }
            return KD;
        }

        /// <summary>
        /// Builds a 366-slot cyclic table of running means. Each valid sample goes to slot round(KD
        /// - 0.5), clamped into 0..365, and to halfWidthRA slots on each side, wrapping around the
        /// ends. Each slot then holds the mean of everything added to it, or noData if nothing was.
        /// With halfWidthRA = 1, a value 6 at KD = 10.7 lands in slots 9, 10 and 11, and a sample
        /// centred on slot 0 also lands in slot 365.
        /// </summary>
        public static double[] FindJDRunningAverage(double[] x, DateTime[] T, int halfWidthRA, double noData)
        {
            /// T--> JULIAN DAYS
            /// Retorna a media dos medios diarios
            double[] KD = Date2JulianDay(T);
            int nj = 366;
            double[] xm = new double[nj];
            int[] jm = new int[nj];
            for(int k=0;k<T.Length;k++)
            {
                if (x[k] != noData)
                {
                    // Math.Round with 0 digits rounds halves to even, so KD = 11.0 (10.5 after the
                    // shift) goes to slot 10, while KD = 12.0 (11.5) goes to slot 12.
                    int k1 = (int)(Math.Round(KD[k] - 0.5, 0));
                    // The centre slot is clamped, whereas neighbours wrap, so a sample beyond
                    // either end is counted at the edge slot as its centre.
                    if (k1 < 0) { k1 = 0; } else if (k1 > nj - 1) { k1 = nj - 1; }
                    xm[k1] += x[k];
                    jm[k1]++;
                    for (int j = 1; j <= halfWidthRA; j++)
                    {
                        int j1 = k1 - j;
                        // Neighbours wrap modulo 366, so a window around slot 0 also averages
                        // slots 365, 364 and so on.
                        if (j1 < 0) j1 += nj;
                        xm[j1] += x[k]; jm[j1]++;
                        j1 = k1 + j;
                        if (j1 > nj - 1) j1 -= nj;
                        xm[j1] += x[k]; jm[j1]++;
                    }
                }
            }
            for(int k1=0;k1<nj;k1++)
            {
                if (jm[k1] == 0) xm[k1] = noData; else xm[k1] /= jm[k1];
            }
            return xm;
        }

        /// <summary>
        /// Fills the noData entries of x1, observed at times T1, and copies the other entries. A
        /// gap value starts from the running-mean table built from (x, T), blending the two slots
        /// around its day position. It is then averaged with the nearest valid neighbours in x1,
        /// each weighted by halfWidthRA divided by its distance in days. That distance is the index
        /// difference times dt12, the first step of T1, so T1 is treated as evenly spaced.
        /// </summary>
        public static double[] GapFillingJD(double[] x, DateTime[] T, double[] x1, DateTime[] T1, int halfWidthRA, double noData)
        {
            double[] xf = new double[x1.Length];
            double[] xm = FindJDRunningAverage(x, T, halfWidthRA, noData);
            double[] fJD = Date2JulianDay(T1);
            //Intervalo de elementos corretos
            int k0 = 0;
            while (k0 < T1.Length && x1[k0] == noData) { k0++; }
            int k1 = k0 + 1;
            while (k1 < T1.Length && x1[k1] == noData) { k1++; }
            double dt12 = T1.Length>1? T1[1].Subtract(T1[0]).TotalDays : 1;
            //condição de adaptação da média
            for (int k = 0; k < T1.Length; k++)
            {
                // Once k passes k1, the bracket of valid neighbours moves forward: the old k1
                // becomes k0, and k1 searches for the next valid entry, reaching T1.Length after
                // the last one.
                if (k > k1) { k0 = k1; k1 = k0 + 1; while (k1 < T1.Length && x1[k1] == noData) { k1++; } }
                if (x1[k] == noData)
                {
                    //media ponderada entre as medias intradiarias de acordo comadistancia de t1[k] a inicio e fim do dia
                    int j0 = (int)Math.Floor(fJD[k] - 0.5); double f0 = fJD[k] - 0.5 - j0;
                    // j0 is the slot below the day position and f0 the fraction toward the next
                    // slot. A day position of 10.8 gives j0 = 10 and f0 = 0.3, so the value is 0.7
                    // of slot 10 plus 0.3 of slot 11. A negative j0, and a j1 past 365, wrap
                    // around the table.
                    if (j0 < 0) j0 += xm.Length;
                    int j1 = j0 + 1; if (j1 > xm.Length - 1) j1 -= xm.Length;
                    bool ok0 = (xm[j0] != noData); bool ok1 = (xm[j1] != noData);
                    // If only one slot has data, that slot is used alone; if neither has, the gap
                    // stays noData and the neighbour blend is skipped.
                    if (ok0 && ok1) xf[k] = xm[j0] * (1 - f0) + xm[j1] * f0;
                    else if (ok0) xf[k] = xm[j0];
                    else if (ok1) xf[k] = xm[j1];
                    else xf[k] = noData;
                    //interpolação entre os valores corretos em t0 e t2
                    if (xf[k] != noData)
                    {
                        double sx1 = xf[k];
                        double sp1 = 1;
                        // When both neighbours exist, they are narrowed to those on each side of
                        // k. Before the first valid entry, only x1[k0] is used, which lies after
                        // k. After the last valid entry, k1 is out of range, so only the x1[k0]
                        // before k is used.
                        ok0 = (k0 >= 0 && k0 < T1.Length); ok1 = (k1 < T1.Length); if (ok0 && ok1) { ok0 = k < k1; ok1 = k0 < k; }
                        if (ok0)
                        {
                            // Weight example: halfWidthRA = 2, dt12 = 1 day, table value 12,
                            // x1[k0] = 10 one step before and x1[k1] = 20 two steps after. The
                            // weights are 2 and 1, giving (12 + 20 + 20)/(1 + 2 + 1) = 13. The
                            // tiny constant keeps the weight finite when dt12 is 0.
                            double w = halfWidthRA / (Math.Abs(k - k0) * dt12 + 0.00000000001);
                            sx1 += w * x1[k0];
                            sp1 += w;
                        }
                        if (ok1)
                        {
                            double w = halfWidthRA / (Math.Abs(k1 - k) * dt12 + 0.00000000001);
                            sx1 += w * x1[k1];
                            sp1 += w;
                        }
                        xf[k] = sx1 / sp1;
                    }
                }
                else
                    xf[k] = x1[k];
            }
            return xf;
        }

        /// <summary>
        /// Integrates the rate x over time into a running total, with seconds as the time unit and
        /// noData counted as 0; cx[0] is 0. okInstantaneous uses the trapezoid of the two ends of
        /// each step; otherwise the value at the step's end is multiplied by the step's length. For
        /// x = {2, 4} ten seconds apart, the result is {0, 30} with the trapezoid and {0, 40}
        /// without.
        /// </summary>
        public static float[] Cumulative(float[] x, DateTime[] T, float noData, bool okInstantaneous)
        {
            /// Converte esecoamento cumulativo volumico a partr do fluxo instantaneo
            /// inliando os no data na posicao k com o volume cumulativo no instante k-1.
            float[] cx = new float[x.Length];
            float[] cx1 = ReplaceValue(x, noData, 0);
            for (int k = 1; k < x.Length; k++)
            {
                float fi2_i1 = (Convert.ToSingle(T[k].Subtract(T[k-1]).TotalSeconds));
                float sn12 = okInstantaneous ? (cx1[k-1] + cx1[k]) / 2 : cx1[k];
                cx[k] = cx[k-1] + sn12 * fi2_i1;
            }
            return cx;
        }
        /// <summary>
        /// Double version of Cumulative, with the same two integration rules.
        /// </summary>
        public static double[] Cumulative(double[] x, DateTime[] T, double noData, bool okInstantaneous)
        {
            /// Converte esecoamento cumulativo volumico a partr do fluxo instantaneo
            /// inliando os no data na posicao k com o volume cumulativo no instante k-1.
            double[] cx = new double[x.Length];
            double[] cx1 = ReplaceValue(x, noData, 0);
            for (int k = 1; k < x.Length; k++)
            {
                double fi2_i1 = (T[k].Subtract(T[k - 1]).TotalSeconds);
                double sn12 = okInstantaneous ? (cx1[k - 1] + cx1[k]) / 2 : cx1[k];
                cx[k] = cx[k - 1] + sn12 * fi2_i1;
            }
            return cx;
        }
        /// <summary>
        /// Takes first differences of the totals, with noData taken as 0 and the first value kept
        /// as is, so {0, 30, 70} becomes {0, 30, 40}. It exactly undoes CumulativeRain, but not
        /// Cumulative, which multiplies by time.
        /// </summary>
        public static double[] ReverseCumulative(double[] x, double noData)
        {
            /// Converte esecoamento cumutativo volumico em fluxo instantaneo
            double[] cx = new double[x.Length];
            double[] cx1 = ReplaceValue(x, noData, 0);
            cx[0] = cx1[0];
            for (int k = 1; k < x.Length; k++)
            {
                cx[k] = cx1[k]-cx1[k-1];
            }
            return cx;
        }
        /// <summary>
        /// Running sum with noData taken as 0, so {1, noData, 2} becomes {1, 1, 3}. The first
        /// element is read directly, so the array must not be empty.
        /// </summary>
        public static double[] CumulativeRain(double[] x, double noData)
        {
            /// Converte chivas em valores diarios acumulando os valores de chuvapara formar hietografas diarias
            double[] cx = new double[x.Length];
            double[] cx1 = ReplaceValue(x, noData, 0);
            cx[0] = cx1[0];
            for (int k = 1; k < x.Length; k++)
            {
                cx[k] = cx1[k]+cx[k - 1];
            }
            return cx;
        }
        

        /// <summary>
        /// Averages each row of x (one row per variable, one column per sample at T) over calendar
        /// days, weighting by time. Sample j is taken to cover [jl[j], jl[j+1]) in days from
        /// midnight of the first day. Inner edges lie halfway to the neighbouring samples, and the
        /// outer edges one spacing out, clamped to the covered days. Each piece of that span inside
        /// one day adds value times length, and length, to that day. Days with no coverage get
        /// noData, and the method returns the number of days.
        /// </summary>
        public static int DailyAverage(float[,] x, DateTime[] T, float noData, out float[,] xa, out DateTime[] Ta)
        {
            int n = T.Length;
            int nx = x.GetLength(0);
            DateTime d0 = T[0].Date;
            int nj = n>0? T[n-1].Date.Subtract(d0).Days+1 : 0;
            Ta = new DateTime[nj];
            xa = new float[nx, nj];
            float[,] js = new float[nx, nj];
            float[] js2 = new float[n];
            for (int j = 0; j < n; j++) js2[j] = (float)T[j].Subtract(d0).TotalDays;
            float[] jl = new float[n+1];
            // Example: samples at 06:00 and 18:00 on one day sit at 0.25 and 0.75, so the inner
            // edge is 0.5. The outer edges, -0.25 and 1.25, are clamped to 0 and 1, so each sample
            // covers half a day and the result is their plain mean.
            for (int j = 1; j < n; j++) jl[j] = (js2[j-1]+js2[j])/2;
            jl[0] = js2[0] - (n > 1 ?js2[1] - js2[0] : 1);
            if (jl[0] < 0) jl[0] = 0;
            jl[n] = js2[n-1] + (n>1 ? js2[n-1] - js2[n-2] : 1);
            if (jl[n] > nj) jl[n] = nj;
            for (int j = 0; j < n; j++)
            {
                float ja = jl[j]; bool ok1 = false;
                // Splits the span at day boundaries. ja1 is the day holding ja, and the piece ends
                // at the span end or at ja1 + 1, whichever comes first. ja advances to that point
                // until the span end falls inside the current day.
                while (!ok1)
                {
                    int ja1 = (int)ja;
                    ok1 = jl[j + 1] <= ja1 + 1;
                    float jb = ok1? jl[j + 1]:ja1+1;
                    float js1 = jb - ja;
                    // Each variable keeps its own weight total in js, so a noData in one row does
                    // not lower the weight of another row.
                    for (int k = 0; k < nx; k++) if (x[k, j] != noData) { xa[k, ja1] += x[k, j] * js1; js[k, ja1] += js1; }
                    ja += js1;
                }
            }
            for (int ja1 = 0; ja1 < nj; ja1++)
            {
                // AddDays(ja1 + 0.5) places each average at noon. d0 is T[0].Date, so the days
                // start at the first sample's midnight.
                Ta[ja1] = d0.AddDays(ja1+0.5);
                for (int k = 0; k < nx; k++) xa[k, ja1] = js[k, ja1] == 0 ? noData : xa[k, ja1] / js[k, ja1];
            }
            return nj;
        }
        /// <summary>
        /// Double version of DailyAverage, with identical edges and weighting but without float
        /// rounding of the day offsets.
        /// </summary>
        public static int DailyAverage(double[,] x, DateTime[] T, double noData, out double[,] xa, out DateTime[] Ta)
        {
            int n = T.Length;
            int nx = x.GetLength(0);
            DateTime d0 = T[0].Date;
            int nj = n > 0 ? T[n - 1].Date.Subtract(d0).Days + 1 : 0;
            Ta = new DateTime[nj];
            xa = new double[nx, nj];
            double[,] js = new double[nx, nj];
            double[] js2 = new double[n];
            for (int j = 0; j < n; j++) js2[j] = T[j].Subtract(d0).TotalDays;
            double[] jl = new double[n + 1];
            for (int j = 1; j < n; j++) jl[j] = (js2[j - 1] + js2[j]) / 2;
            jl[0] = js2[0] - (n > 1 ? js2[1] - js2[0] : 1);
            if (jl[0] < 0) jl[0] = 0;
            jl[n] = js2[n-1] + (n > 1 ? js2[n - 1] - js2[n - 2] : 1);
            if (jl[n] > nj) jl[n] = nj;
            for (int j = 0; j < n; j++)
            {
                double ja = jl[j]; bool ok1 = false;
                while (!ok1)
                {
                    int ja1 = (int)ja;
                    ok1 = jl[j + 1] <= ja1 + 1;
                    double jb = ok1 ? jl[j + 1] : ja1 + 1;
                    double js1 = jb - ja;
                    for (int k = 0; k < nx; k++) if (x[k, j] != noData) { xa[k, ja1] += x[k, j] * js1; js[k, ja1] += js1; }
                    ja += js1;
                }
            }
            for (int ja1 = 0; ja1 < nj; ja1++)
            {
                Ta[ja1] = d0.AddDays(ja1 + 0.5);
                for (int k = 0; k < nx; k++) xa[k, ja1] = js[k, ja1] == 0 ? noData : xa[k, ja1] / js[k, ja1];
            }
            return nj;
        }

        /// <summary>
        /// Sorts the caller's array in place before picking the middle. Even lengths average the
        /// two middle values, so {3, 1, 2, 4} becomes {1, 2, 3, 4} and returns 2.5. An empty array
        /// returns NaN.
        /// </summary>
        public static float GetMedian(float[] x)
        {
            /// Calcula a mediana de um vetor x.
            float x0 = float.NaN;
            if (x.Length > 0)
            {
                Array.Sort(x);
                int nx = x.Length/2;
                x0 = x.Length % 2 ==0? (x[nx-1] + x[nx])/2 : x[nx];
            }
            return x0;
        }
        public static double GetMedian(double[] x)
        {
            /// Calcula a mediana de um vetor x.
            double x0 = double.NaN;
            if (x.Length > 0)
            {
                Array.Sort(x);
                int nx = x.Length / 2;
                x0 = x.Length % 2 == 0 ? (x[nx - 1] + x[nx]) / 2 : x[nx];
            }
            return x0;
        }
        /// <summary>
        /// Expects x sorted ascending and reads p as a fraction. The 0-based rank is p(n+1) - 1,
        /// and the value is interpolated between ranks r2 and r2 + 1, with r2 limited to 0..n-2.
        /// For {10, 20, 30, 40}, p = 0.5 gives rank 1.5 and the value 25. Outside the inner ranks
        /// the same line is extended: p = 0.1 gives rank -0.5, r2 = 0 and 10 - 5 = 5. One element
        /// returns that element, and none returns NaN.
        /// </summary>
        public static float GetPercentileS(float[] x, float p)
        {
            float xPercentile = float.NaN;
            if (x.Length > 1)
            {
                float r1 = p * (x.Length + 1) - 1;
                int r2 = (int)r1; if (r2 < 0) r2 = 0; else if (r2 > x.Length - 2) r2 = x.Length - 2;
                //metodo preferido de sintaxe IDL
                xPercentile = (x[r2 + 1] - x[r2]) * (r1 - r2) + x[r2];
            }
            else if (x.Length == 1){
                xPercentile = x[0];
            }
            return xPercentile;
        }
        public static double GetPercentileS(double[] x, double p)
        {
            double xPercentile = double.NaN;
            if (x.Length > 1)
            {
                double r1 = p * (x.Length + 1) - 1;
                int r2 = (int)r1; if (r2 < 0) r2 = 0; else if (r2 > x.Length - 2) r2 = x.Length - 2;
                //metodo preferido de sintaxe IDL
                xPercentile = (x[r2 + 1] - x[r2]) * (r1 - r2) + x[r2];
            }else if (x.Length == 1){
                xPercentile = x[0];
            }
            return xPercentile;
        }
        /// <summary>
        /// Sorts the caller's array in place, then reads the percentile from it.
        /// </summary>
        public static float GetPercentile(float[] x, float p)
        {
            Array.Sort(x);
            return GetPercentileS(x,p);
        }
        public static double GetPercentile(double[] x, double p)
        {
            Array.Sort(x);
            return GetPercentileS(x, p);
        }
        /// <summary>
        /// Sorts x once in place and reads every requested p from the sorted array. The NaN preset
        /// is overwritten for every p.
        /// </summary>
        public static float[] GetPercentile(float[] x, float[] p)
        {
            /// Calcula o valor de xp para os percentil indicados em p.
            float[] xPercentile = Uniform(p.Length, float.NaN);
            Array.Sort(x);
            for (int k = 0; k < p.Length; k++)
                xPercentile[k] = GetPercentileS(x, p[k]);
            return xPercentile;
        }
        public static double[] GetPercentile(double[] x, double[] p)
        {
            /// Calcula o valor de xp para os percentil indicados em p.
            double[] xPercentile = Uniform(p.Length, double.NaN);
            Array.Sort(x);
            for (int k = 0; k < p.Length; k++)
                xPercentile[k] = GetPercentileS(x, p[k]);
            return xPercentile;
        }
        /// <summary>
        /// Sample standard deviation with divisor n - 1, from one pass that sums the values and
        /// their squares. For {2, 4, 4, 4, 5, 5, 7, 9}, s = 40 and s2 = 232, so (232 - 1600/8)/7 =
        /// 32/7, whose root is about 2.14. Fewer than two elements return float.MaxValue, not 0 or
        /// NaN.
        /// </summary>
        public static float GetStDev(float[] x)
        {
            float sdev = float.MaxValue;
            if (x.Length > 1)
            {
                float s = 0, s2 = 0;
                foreach (float ax in x)
                {
                    s += ax; s2 += ax * ax;
                }
                sdev = (float)Math.Sqrt((s2 - s * s / x.Length) / (x.Length - 1));
            }
            return sdev;
        }
        public static double GetStDev(double[] x)
        {
            double sdev = double.MaxValue;
            if (x.Length > 1)
            {
                double s = 0, s2 = 0;
                foreach (double ax in x)
                {
                    s += ax; s2 += ax * ax;
                }
                sdev = Math.Sqrt((s2 - s * s / x.Length) / (x.Length - 1));
            }
            return sdev;
        }
        /// <summary>
        /// Difference of the LINQ Max and Min. An empty array makes them throw
        /// InvalidOperationException.
        /// </summary>
        public static float GetRange(float[] x)
        {
            return x.Max() - x.Min();
        }
        public static double GetRange(double[] x)
        {
            return x.Max() - x.Min();
        }

        /// <summary>
        /// Each comparison is made against x0. Any c other than 0..5 counts nothing and returns 0.
        /// The == and != cases use exact float equality.
        /// </summary>
        public static int CountIf(float[] x, int c, float x0)
        {
            /// Counta o numero de valores em x que sejam:
            /// <0 se c==0; <=0 se c==1; >0 se c==2; >=0 se c==3; =0 c==4; !=0 se c==5;
            int n = 0;
            if (c == 0) { foreach (float a in x) if (a < x0) n++; }
            else if (c == 1) { foreach (float a in x) if (a <= x0) n++; }
            else if (c == 2) { foreach (float a in x) if (a > x0) n++; }
            else if (c == 3) { foreach (float a in x) if (a >= x0) n++; }
            else if (c == 4) { foreach (float a in x) if (a == x0) n++; }
            else if (c == 5) { foreach (float a in x) if (a != x0) n++; }
            return n;
        }
        public static int CountIf(double[] x, int c, double x0)
        {
            /// Counta o numero de valores em x que sejam:
            /// <0 se c==0; <=0 se c==1; >0 se c==2; >=0 se c==3; =0 c==4; !=0 se c==5;
            int n = 0;
            if (c == 0) { foreach (double a in x) if (a < x0) n++; }
            else if (c == 1) { foreach (double a in x) if (a <= x0) n++; }
            else if (c == 2) { foreach (double a in x) if (a > x0) n++; }
            else if (c == 3) { foreach (double a in x) if (a >= x0) n++; }
            else if (c == 4) { foreach (double a in x) if (a == x0) n++; }
            else if (c == 5) { foreach (double a in x) if (a != x0) n++; }
            return n;
        }

        /// <summary>
        /// Forward differences in an array of the same length. The last slot has no successor and
        /// stays 0, so {1, 4, 6} gives {3, 2, 0}. CompareSpatialArrays reads slot k as the width of
        /// the interval that starts at position k.
        /// </summary>
        public static float[] Spacing(float[] x)
        {
            /// Para cada elemento k de x calcula x[k+1]-x[k]
            float[] spac = new float[x.Length];
            for (int k = 0; k < x.Length - 1; k++)
            {
                spac[k] = x[k + 1] - x[k];
            }
            return spac;
        }
        public static double[] Spacing(double[] x)
        {
            /// Para cada elemento k de x calcula x[k+1]-x[k]
            double[] spac = new double[x.Length];
            for (int k = 0; k < x.Length - 1; k++)
            {
                spac[k] = x[k + 1] - x[k];
            }
            return spac;
        }

        /// <summary>
        /// Applies the operation element by element over the shorter of the two lengths; any option
        /// other than 1..5 leaves zeros. Division follows IEEE rules, so a zero divisor yields
        /// infinity or NaN instead of throwing.
        /// </summary>
        public static float[] Operation(float[] x, float[] y, int option)
        {
            /// Option = 1 soma; 2 subtracao; 3 multiplicacao; 4 divisao; 5 x^y
            int n1 = x.Length<y.Length? x.Length : y.Length;
            float[] z = new float[n1];
            for (int k = 0; k < n1; k++)
            {
                if (option == 1) z[k] = x[k] + y[k];
                else if (option == 2) z[k] = x[k] - y[k];
                else if (option == 3) z[k] = x[k] * y[k];
                else if (option == 4) z[k] = x[k] / y[k];
                else if (option == 5) z[k] = Convert.ToSingle(Math.Pow(x[k], y[k]));

            }
            return z;
        }
        public static double[] Operation(double[] x, double[] y, int option)
        {
            /// Option = 1 soma; 2 subtracao; 3 multiplicacao; 4 divisao; 5 x^y
            int n1 = x.Length < y.Length ? x.Length : y.Length;
            double[] z = new double[n1];
            for (int k = 0; k < n1; k++)
            {
                if (option == 1) z[k] = x[k] + y[k];
                else if (option == 2) z[k] = x[k] - y[k];
                else if (option == 3) z[k] = x[k] * y[k];
                else if (option == 4) z[k] = x[k] / y[k];
                else if (option == 5) z[k] = Math.Pow(x[k], y[k]);

            }
            return z;
        }
        /// <summary>
        /// Overlays two regular 1D grids, one of nx cells from x0 with step dx and one of ny cells
        /// from y0 with step dy. It lists each overlap of an x cell with a y cell, with its length
        /// in units of dx. All cell edges of both grids are converted to x-index units and merged,
        /// and each edge is tagged with the x cell and y cell that start there. After sorting by
        /// position, each interval between consecutive edges inside both grids becomes one entry.
        /// x0 = 0, dx = 1, nx = 2 with y0 = 0.5, dy = 1, ny = 1 gives kxa = {0, 1}, kya = {0, 0},
        /// dKx = {0.5, 0.5}.
        /// </summary>
        public static void CompareSpatialArrays(float x0, float dx, int nx, float y0, float dy, int ny,out int[] kxa,out int[] kya, out float[]dKx)
        {
            // Linspace with okdx true treats dx as the step, giving the nx + 1 edges x0, x0 + dx
            // and so on; the y edges are built the same way.
            float[] xa1 = Linspace(x0, dx, nx+1, true);
            float[] ya1 = Linspace(y0, dy, ny+1, true);
            int[] kx01 = Index(nx + 1);
            int[] ky01 = Index(ny + 1);
            float[] kx11 = IndexF(nx + 1);
            // kyax places each y edge on the x axis in x-cell units, (y - x0)/dx, and kxay places
            // each x edge on the y axis in y-cell units. Their floors below name the cell of the
            // other grid that holds each edge.
            float[] kyax = LinearT(ya1, 1 / dx, -x0/dx);
            float[] kxay = LinearT(xa1, 1 / dy, -y0/dy);
            float[] K11_k = Concate(kx11, kyax);
            int[] Kx_k = Concate(kx01,Floor( kyax));
            int[] Ky_k = Concate(Floor(kxay), ky01);
            // Bubble sort by position that swaps the two tag arrays in step, repeating passes
            // until one makes no swap. Swapping only on a strict greater-than keeps tied edges in
            // concatenation order, x edges first. An x edge and a y edge at the same position
            // therefore produce one zero-width interval, which the positive-width test drops.
            for (int p=1;p>0;)
            {
                p = 0;
                for (int k = 0; k < K11_k.Length-1; k++)
                {
                    if (K11_k[k] > K11_k[k + 1])
                    {
                        Swapping(K11_k, k, k + 1);
                        Swapping(Kx_k, k, k + 1);
                        Swapping(Ky_k, k, k + 1);
                        p++;
                    }
                }
            }
            float[] dK1_k = Spacing(K11_k);
            // np is the capacity of the output buffers: nx plus ny times round(1 + dy/dx). Entries
            // are counted in m, and the buffers are trimmed to m at the end.
            int np = nx + ny*Convert.ToInt32((1+dy/dx));
            int[] kx2 = new int[np];int[] ky2 = new int[np];float[] dk2 = new float[np];
            int m = 0;
            int k1 = -1;
            // Intervals start at merged edges 1 through Length-2. Only positive widths whose x and
            // y cell indices both fall inside the grids are kept, which drops the parts of one
            // grid lying outside the other.
            for (int k=1;k<K11_k.Length-1;k++) 
            {
                if (dK1_k[k] > 0)
                    if (0 <= Kx_k[k] && Kx_k[k] <= nx - 1)
                        if (0 <= Ky_k[k] && Ky_k[k] <= ny - 1)
                        {
                            kx2[m] = Kx_k[k];
                            if (Ky_k[k] != -1) k1 = Ky_k[k];
                            ky2[m] = k1;
                            dk2[m]=dK1_k[k];
                            m++;
                        }
            }
            kxa = Copy(kx2, 0, m - 1);
            kya = Copy(ky2, 0, m - 1);
            dKx = Copy(dk2,0,m-1);
        }
        /// <summary>
        /// Double version of CompareSpatialArrays, with the same merge, sort and filter.
        /// </summary>
        public static void CompareSpatialArrays(double x0, double dx, int nx, double y0, double dy, int ny, out int[] kxa, out int[] kya, out double[] dKx)
        {
            double[] xa1 = Linspace(x0, dx, nx + 1, true);
            double[] ya1 = Linspace(y0, dy, ny + 1, true);
            int[] kx01 = Index(nx + 1);
            int[] ky01 = Index(ny + 1);
            double[] kx11 = IndexD(nx + 1);
            double[] kyax = LinearT(ya1, 1 / dx, -x0 / dx);
            double[] kxay = LinearT(xa1, 1 / dy, -y0 / dy);
            double[] K11_k = Concate(kx11, kyax);
            int[] Kx_k = Concate(kx01, Floor(kyax));
            int[] Ky_k = Concate(Floor(kxay), ky01);
            for (int p = 1; p > 0; )
            {
                p = 0;
                for (int k = 0; k < K11_k.Length - 1; k++)
                {
                    if (K11_k[k] > K11_k[k + 1])
                    {
                        Swapping(K11_k, k, k + 1);
                        Swapping(Kx_k, k, k + 1);
                        Swapping(Ky_k, k, k + 1);
                        p++;
                    }
                }
            }
            double[] dK1_k = Spacing(K11_k);
            int np = nx + ny * Convert.ToInt32((1 + dy / dx));
            int[] kx2 = new int[np]; int[] ky2 = new int[np]; double[] dk2 = new double[np];
            int m = 0;
            int k1 = -1;
            for (int k = 1; k < K11_k.Length - 1; k++)
            {
                if (dK1_k[k] > 0)
                    if (0 <= Kx_k[k] && Kx_k[k] <= nx - 1)
                        if (0 <= Ky_k[k] && Ky_k[k] <= ny - 1)
                        {
                            kx2[m] = Kx_k[k];
                            if (Ky_k[k] != -1) k1 = Ky_k[k];
                            ky2[m] = k1;
                            dk2[m] = dK1_k[k];
                            m++;
                        }
            }
            kxa = Copy(kx2, 0, m - 1);
            kya = Copy(ky2, 0, m - 1);
            dKx = Copy(dk2, 0, m - 1);
        }

        /// <summary>
        /// Finds every most frequent value and returns that frequency. A sorted copy is made with
        /// Sort, so x is unchanged, and is scanned in runs of equal values. A run longer than the
        /// best so far restarts the list y1, and an equal run is appended to it. For {3, 2, 1, 2,
        /// 3} the runs are 1 once, 2 twice and 3 twice, so mode = {2, 3} and 2 is returned. An
        /// empty array gives mode {NaN}, and a single element gives itself; both return 1.
        /// </summary>
        public static int GetMode(float[] x, out float[] mode)
        {
            /// Moda
            int maxFreq = 1;
            int nx = x.Length;
            if (nx == 0) { mode = new float[] { float.NaN }; }
            else if (nx == 1) { mode = new float[] { x[0] }; }
            else
            {
                float[] x2 = Sort(x, true);
                float y0 = x2[0];
                int f1 = 1;
                float[] y1 = new float[nx];
                int k1 = 0;
                int maxFreq1 = 0;
                for (int k = 1; k < nx; k++)
                {
                    if (y0 == x2[k])
                        f1++;
                    else
                    {
                        if (f1 > maxFreq1)
                        {
                            maxFreq1 = f1;
                            k1 = 0;
                            y1[k1] = y0;
                            k1++;
                        }
                        else if (f1 == maxFreq1)
                        {
                            y1[k1] = y0;
                            k1++;
                        }
                        y0 = x2[k];
                        f1 = 1;
                    }
                }
                // The last run ends with the array rather than with a change of value, so it is
                // judged here with the same rules as inside the loop.
                if (f1 > maxFreq1)
                {
                    maxFreq1 = f1;
                    k1 = 0;
                    y1[k1] = y0;
                    k1++;
                }
                else if (f1 == maxFreq1)
                {
                    y1[k1] = y0;
                    k1++;
                }
                maxFreq = maxFreq1;
                mode = new float[k1];
                for (int k = 0; k < k1; k++) mode[k] = y1[k];
            }
            return maxFreq;
        }
        /// <summary>
        /// Double version of GetMode, with the same run scan and the same results for empty and
        /// single-element input.
        /// </summary>
        public static int GetMode(double[] x, out double[] mode)
        {
            /// Moda
            int maxFreq = 1;
            int nx = x.Length;
            if (nx == 0) { mode = new double[] { double.NaN }; }
            else if (nx == 1) { mode = new double[] { x[0] }; }
            else
            {
                double[] x2 = Sort(x, true);
                double y0 = x2[0];
                int f1 = 1;
                double[] y1 = new double[nx];
                int k1 = 0;
                int maxFreq1 = 0;
                for (int k = 1; k < nx; k++)
                {
                    if (y0 == x2[k])
                        f1++;
                    else
                    {
                        if (f1 > maxFreq1)
                        {
                            maxFreq1 = f1;
                            k1 = 0;
                            y1[k1] = y0;
                            k1++;
                        }
                        else if (f1 == maxFreq1)
                        {
                            y1[k1] = y0;
                            k1++;
                        }
                        y0 = x2[k];
                        f1 = 1;
                    }
                }
                if (f1 > maxFreq1)
                {
                    maxFreq1 = f1;
                    k1 = 0;
                    y1[k1] = y0;
                    k1++;
                }
                else if (f1 == maxFreq1)
                {
                    y1[k1] = y0;
                    k1++;
                }
                maxFreq = maxFreq1;
                mode = new double[k1];
                for (int k = 0; k < k1; k++) mode[k] = y1[k];
            }
            return maxFreq;
        }

        /// <summary>
        /// Keeps the values not equal to noData, in their original order. When none remain, Copy(z,
        /// 0, -1) returns an empty array.
        /// </summary>
        public static float[] RemoveNoData(float[] x, float noData)
        {
            float[] z = new float[x.Length];
            int n1 = 0;
            foreach (float f in x) if (f != noData) { z[n1] = f; n1++; }
            return Copy(z, 0, n1 - 1);
        }
        /// <summary>
        /// Skips noData. If x is null or has no valid value, xmin stays float.MaxValue and xmax
        /// stays float.MinValue, so xmin &gt; xmax signals that nothing was found.
        /// </summary>
        public static void GetMinMax(float[] x, float noData, out float xmin, out float xmax)
        {
            /// Maior e o menor de um vetor x
            xmin = float.MaxValue;
            xmax = float.MinValue;
            if (x != null)
            {
                foreach (float f in x) 
                    if (f != noData) 
                    { 
                        if (f < xmin) xmin = f; 
                        if (f > xmax) xmax = f; 
                    }
            }
        }
        /// <summary>
        /// Same sentinels as the float overload, but x is read without a null check, so x must not
        /// be null.
        /// </summary>
        public static void GetMinMax(double[] x, double noData, out double xmin, out double xmax)
        {
            /// Maior e o menor de um vetor x
            xmin = double.MaxValue;
            xmax = double.MinValue;
            foreach (double f in x)
                if (f != noData)
                {
                    if (f < xmin) xmin = f;
                    if (f > xmax) xmax = f;
                }
        }
        /// <summary>
        /// Returns float.MaxValue when x is null or holds only noData.
        /// </summary>
        public static float GetMin(float[] x, float noData)
        {
            /// Menor de um vetor x
            float xmin = float.MaxValue;
            if (x != null)
            {
                foreach (float f in x)
                    if (f != noData)
                    {
                        if (f < xmin) xmin = f;
                    }
            }
            return xmin;
        }
        /// <summary>
        /// Returns the index of the first smallest element, since a later equal value does not
        /// replace it, or -1 for null or empty input. No noData value is skipped here.
        /// </summary>
        public static Int32 GetMinIndex(float[] x)
        {
            /// Indice do menor de um vetor x
            int xmin = -1;
            if (x!=null && x.Length>0)
            {
                xmin = 0;
                for (int i = 1; i < x.Length; i++)
                    if (x[i] < x[xmin]) xmin = i;
            }
            return xmin;
        }
        /// <summary>
        /// Cocktail shaker sort on a copy, so x0 is unchanged. A forward pass carries the extreme
        /// value to the top, and its last swap becomes the new upper bound k11. A backward pass
        /// carries the opposite extreme down, and its last swap sets the lower bound k10. The loop
        /// ends when a pass makes no swap. Ties are never swapped, so equal values keep their
        /// order.
        /// </summary>
        public static float[] Sort(float[] x0, bool okMinMax)
        {
            /// Crescente: okMinMax = true, descrescente: okMinMax = false
            int nx0 = x0.Length;
            float[] x = Copy(x0);
            bool okmv = true;
            int k10 = 0, k11 = nx0 - 1;
            while (okmv)
            {
                okmv = false;
                int k11t = k10;
                for (int k = k10; k < k11; k++)
                {
                    int k2 = k+ 1;
                    if ((x[k] > x[k2] && okMinMax) || (x[k] < x[k2] && !okMinMax))
                    {
                        Swapping(x, k, k2);
                        okmv = true;
                        k11t = k;
                    }
                }
                // Elements after the last forward swap are already in final order, so later passes
                // stop there. With no swap at all, k11t stays k10 and okmv ends the loop.
                k11 = k11t;
                if (okmv)
                {
                    okmv = false;
                    k11t = k11;
                    for (int k = k11-1; k >= k10; k--)
                    {
                        int k2 = k + 1;
                        if ((x[k] > x[k2] && okMinMax) || (x[k] < x[k2] && !okMinMax))
                        {
                            Swapping(x, k, k2);
                            okmv = true;
                            k11t = k2;
                        }
                    }
                    // The backward pass settles the element at position k of its last swap, so the
                    // next forward pass can start at k + 1.
                    k10 = k11t;
                }
            }
            return x;
        }
        public static double[] Sort(double[] x0, bool okMinMax)
        {
            /// Crescente: okMinMax = true, descrescente: okMinMax = false
            int nx0 = x0.Length;
            double[] x = Copy(x0);
            bool okmv = true;
            int k10 = 0, k11 = nx0 - 1;
            while (okmv)
            {
                okmv = false;
                int k11t = k10;
                for (int k = k10; k < k11; k++)
                {
                    int k2 = k + 1;
                    if ((x[k] > x[k2] && okMinMax) || (x[k] < x[k2] && !okMinMax))
                    {
                        Swapping(x, k, k2);
                        okmv = true;
                        k11t = k;
                    }
                }
                k11 = k11t;
                if (okmv)
                {
                    okmv = false;
                    k11t = k11;
                    for (int k = k11 - 1; k >= k10; k--)
                    {
                        int k2 = k + 1;
                        if ((x[k] > x[k2] && okMinMax) || (x[k] < x[k2] && !okMinMax))
                        {
                            Swapping(x, k, k2);
                            okmv = true;
                            k11t = k2;
                        }
                    }
                    k10 = k11t;
                }
            }
            return x;
        }
        /// <summary>
        /// Gathers x0[kx[k]] into position k, so kx must have at least x0.Length entries, each a
        /// valid index of x0. With x0 = {10, 20, 30} and kx = {2, 0, 1}, the result is {30, 10,
        /// 20}.
        /// </summary>
        public static double[] ReOrder(double[] x0, int[] kx)
        {
            double[] x = new double[x0.Length];
            for (int k = 0; k < x0.Length; k++) x[k] = x0[kx[k]];
            return x;
        }
        /// <summary>
        /// Adds the first nM elements pairwise into a new array. Where either input equals dv, the
        /// result is dv, so missing data spreads to the output. Both inputs need at least nM
        /// elements.
        /// </summary>
        public static float[] Sum(float[] m1, float[] m2, int nM, float dv)
        {
            /// DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            float[] mr = new float[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                {
                    mr[k] = m1[k] + m2[k];
                }
                else { mr[k] = dv; }
            }
            return mr;
        }
        /// <summary>
        /// Computes the difference m1 - m2 over the first nM elements, with the same dv rule.
        /// </summary>
        public static float[] Diff(float[] m1, float[] m2, int nM, float dv)
        {
            /// DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            float[] mr = new float[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                    mr[k] = m1[k] - m2[k];
                else
                    mr[k] = dv;
            }
            return mr;
        }
        public static float[] Diff(float[] m1, float[] m2, long nM, float dv)
        {
            /// DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            float[] mr = new float[nM];
            for (long k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                    mr[k] = m1[k] - m2[k];
                else
                    mr[k] = dv;
            }
            return mr;
        }
        public static double[] Diff(double[] m1, double[] m2, int nM, double dv)
        {
            /// DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            double[] mr = new double[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                    mr[k] = m1[k] - m2[k];
                else
                    mr[k] = dv;
            }
            return mr;
        }
        /// <summary>
        /// Each input has its own missing marker, and dv12 marks the output, so arrays with
        /// different conventions can be combined.
        /// </summary>
        public static float[] Diff(float[] m1, float[] m2, int nM, float dv1, float dv2, float dv12)
        {
            /// DROWN SPACE:m11 = m1[k], m12=m2[k]
            float[] mr = new float[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv1 && m2[k] != dv2)
                    mr[k] = m1[k] - m2[k];
                else
                    mr[k] = dv12;
            }
            return mr;
        }
        public static double[] Diff(double[] m1, double[] m2, int nM, double dv1, double dv2, double dv12)
        {
            /// DROWN SPACE: m11 = m1[k], m12=m2[k]
            double[] mr = new double[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv1 && m2[k] != dv2)
                    mr[k] = m1[k] - m2[k];
                else
                    mr[k] = dv12;
            }
            return mr;
        }
        /// <summary>
        /// Weighted sum a1 * m1 + a2 * m2 with dv propagation. In this float overload dv is the
        /// last argument, whereas the double overload takes dv before a1 and a2.
        /// </summary>
        public static float[] Sum(float[] m1, float[] m2, int nM, float a1, float a2, float dv)
        {
            //DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            float[] mr = new float[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                {
                    mr[k] = a1 * m1[k] + a2 * m2[k];
                }
                else { mr[k] = dv; }
            }
            return mr;
        }
        /// <summary>
        /// Same weighted sum, but the argument order is dv, a1, a2, unlike the float overload.
        /// </summary>
        public static double[] Sum(double[] m1, double[] m2, int nM, double dv, double a1, double a2)
        {
            //DROWN SPACE: m11=m1[k] e m12=m2[k] no drown space
            double[] mr = new double[nM];
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] != dv && m2[k] != dv)
                {
                    mr[k] = a1 * m1[k] + a2 * m2[k];
                }
                else { mr[k] = dv; }
            }
            return mr;
        }
        /// <summary>
        /// Counts the true entries.
        /// </summary>
        public static int Sum(bool[] ok)
        {
            int s = 0;
            foreach (bool ok1 in ok) if (ok1) s++;
            return s;
        }
        /// <summary>
        /// Merges points that are within dxymin of each other in both r and c. In the first pass,
        /// each valid point is compared with the clusters made so far, newest first, using each
        /// cluster's first point, and joins the first match or starts a new cluster. Points whose a
        /// equals noData0 are left out (jc = -1). In the second pass, running means give each
        /// cluster the plain mean of its members' a, r and c, and mj their count. The method
        /// returns how many input points did not become cluster outputs.
        /// </summary>
        public static int RemoveMergePoints(double[] a0, double[] r0, double[] c0, int n0, double noData0, double dxymin, out double[] aj, out double[] rj, out double[] cj, out int[] mj, out int nj)
        {
            int[] jc = new int[n0];
            aj = new double[n0]; rj = new double[n0]; cj = new double[n0];
            mj = new int[n0];
            nj = 0;
            for (int k = 0; k < n0; k++)
            {
                if (a0[k] == noData0) { jc[k] = -1; }
                else
                {
                    bool notNew = true;
                    int j = nj - 1;
                    while ((j >= 0) && notNew)
                    {
                        // notNew stays true while either coordinate differs by more than dxymin,
                        // so a point joins a cluster only when both differences are within dxymin:
                        // a square test rather than a circle.
                        notNew = (Math.Abs(r0[k] - rj[j]) > dxymin || Math.Abs(c0[k] - cj[j]) > dxymin);
                        if (!notNew) jc[k] = j;
                        j--;
                    }
                    if (notNew)
                    {
                        jc[k] = nj;
                        aj[nj] = a0[k]; rj[nj] = r0[k]; cj[nj] = c0[k];
                        nj++;
                    }
                }
            }
            for (int k = 0; k < n0; k++)
            {
                if (jc[k] != -1)
                {
                    int j = jc[k];
                    // While mj[j] is still 0, the first member overwrites the stored value with
                    // itself, and each further member updates the mean: a = 1 and then 3 gives
                    // (1·1 + 3)/2 = 2.
                    aj[j] = (aj[j] * mj[j] + a0[k]) / (mj[j] + 1);
                    rj[j] = (rj[j] * mj[j] + r0[k]) / (mj[j] + 1);
                    cj[j] = (cj[j] * mj[j] + c0[k]) / (mj[j] + 1);
                    mj[j]++;
                }
            }
            aj = Copy(aj, 0, nj - 1); rj = Copy(rj, 0, nj - 1); cj = Copy(cj, 0, nj - 1); mj = Copy(mj, 0, nj - 1);
            return n0 - nj;
        }
        /// <summary>
        /// Weighted centroid of the valid points, each weighted by a; returns how many points were
        /// valid. If the valid weights sum to zero, the divisions give NaN or infinity.
        /// </summary>
        public static int Centroid(double[] a0, double[] r0, double[] c0, int n0, double noData0, out double r0m, out double c0m)
        {
            /// Coordenadas (r0m, c0m) do centroide dos vi-pixels
            r0m = 0; c0m = 0;
            int ai = 0;
            double aSum = 0;
            for (int j = 0; j < n0; j++)
            {
                if (a0[j] != noData0)
                {
                    r0m += r0[j] * a0[j]; c0m += c0[j] * a0[j];
                    ai++;
                    aSum += a0[j];
                }
            }
            r0m /= aSum; c0m /= aSum;
            return ai;
        }
        /// <summary>
        /// Weights each point by m0[j] * a0[j] and returns the sum of m0. With the means and counts
        /// from RemoveMergePoints, each merged point thus carries the total weight a of its
        /// members.
        /// </summary>
        public static int Centroid(double[] a0, double[] r0, double[] c0, int[] m0, int n0, out double r0m, out double c0m)
        {
            /// Coordenadas (r0m, c0m) do centroide dos vi-pixels
            r0m = 0; c0m = 0;
            int ai = 0;
            double aSum = 0;
            for (int j = 0; j < n0; j++)
            {
                double a1 = m0[j] * a0[j];
                r0m += r0[j] * a1; c0m += c0[j] * a1;
                ai += m0[j];
                aSum += a1;
            }
            r0m /= aSum; c0m /= aSum;
            return ai;
        }
        /// <summary>
        /// Makes the missing marker agree in both arrays, in place, over the first nM elements:
        /// where either holds dv, both get dv.
        /// </summary>
        public static void MatchNoData(float[] m1, float[] m2, int nM, float dv)
        {
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] == dv) m2[k] = dv;
                else if (m2[k] == dv) m1[k] = dv;
            }
        }
        public static void MatchNoData(double[] m1, double[] m2, int nM, double dv)
        {
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] == dv) m2[k] = dv;
                else if (m2[k] == dv) m1[k] = dv;
            }
        }
        /// <summary>
        /// Uses separate markers: dv1 in m1 writes dv2 into m2, and dv2 in m2 writes dv1 into m1.
        /// </summary>
        public static void MatchNoData(float[] m1, float[] m2, int nM, float dv1, float dv2)
        {
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] == dv1) m2[k] = dv2;
                else if (m2[k] == dv2) m1[k] = dv1;
            }
        }
        public static void MatchNoData(double[] m1, double[] m2, int nM, double dv1, double dv2)
        {
            for (int k = 0; k < nM; k++)
            {
                if (m1[k] == dv1) m2[k] = dv2;
                else if (m2[k] == dv2) m1[k] = dv1;
            }
        }
        /// <summary>
        /// Fits a regular grid with origin (x0, y0), steps dx and dy and rotation a in degrees to
        /// scattered points. GetGridParameters0 gives the starting values. Each round tries every
        /// -1, 0 or +1 step of x0, y0, dx, dy and, when okOrientation is set, a: 81 or 243
        /// candidates, each scored by GetErrorGridParameters. An improvement is adopted and the
        /// step size is kept; otherwise the scale t halves. The search ends when t falls below
        /// 0.00001, after 17 rounds without improvement.
        /// </summary>
        public static double GetGridParameters(double[]x, double[]y, int nxyMax, bool okOrientation, 
            out double x0, out double y0, out double dx, out double dy, out double a, out int nx, out int ny,out string sLog)
        {
            //x0,y0 - origem da grade;
            //dx,dy - espacamento entre colunas e linhas
            //a - angulo de orientacao da grade (graus 0:360).
            //okOriention define se acomoda o angulo de orientacao para calcular o melhor posicionamento
            //Se false calcula apenas o espacamento dos dois eixos e deixa o mesmo angulo original de a.
            //Se true realiza mais um loop de iteracoes para acomodar a  ate 2 casas decimais no angulo
            //de orientacao.
            double exy = GetGridParameters0(x, y, nxyMax, out x0, out y0, out dx, out dy, out a, out nx, out ny);
            // t scales every trial step. At t = 1, the origin and spacing steps are half a cell
            // and the angle step is 45 degrees.
            double t = 1;
            // fdn = 1 gives three trial values per parameter, and angi = 0 pins the angle to its
            // current value when okOrientation is false.
            int fdn = 1; int angi = okOrientation ? fdn : 0;
            double x01 = x0;
            double y01 = y0;
            double dx1 = dx; double dy1 = dy;
            double a1 = a;
            double exy1 = exy;
            int n = 0;
            sLog = n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString()+ Environment.NewLine;
            sLog += " x0="+x0.ToString()+" y0=" + y0.ToString() + " dx=" + dx.ToString()+ " dy="+dy.ToString()+" a="+a.ToString()+ Environment.NewLine;
            while (t > 0.00001)
            {
                //os incrementos de pontos fora do espaccament este√£o previstos, 1/4 do espaccamento
                double x0i = 0.5 * dx / fdn * t; double y0i = 0.5 * dy / fdn * t;
                // Steps are recomputed each round from the current dx and dy, so they follow the
                // spacing as it is refined.
                double dxi = 0.5 * dx / fdn * t; double dyi = 0.5 * dy / fdn * t;
                double ai = 45.0 / fdn * t;
                for (int jx0 = -fdn; jx0 <= fdn; jx0++)
                    for (int jy0 = -fdn; jy0 <= fdn; jy0++)
                        for (int jdx = -fdn; jdx <= fdn; jdx++)
                            for (int jdy = -fdn; jdy <= fdn; jdy++)
                                for (int jaj = -angi; jaj <= angi; jaj++)
                                {
                                    double xo1 = x0 + jx0 * x0i; double yo1 = y0 + jy0 * y0i;
                                    double dx2 = dx + jdx * dxi; double dy2 = dy + jdy * dyi;
                                    double aa1 = a + jaj * ai;
                                    double exy2 = GetErrorGridParameters(x, y, xo1, yo1, dx2, dy2, aa1);
                                    // exy1 is the best score seen in any round and is never reset,
                                    // so a candidate is taken only if it beats every earlier one;
                                    // ties keep the earlier choice.
                                    if (exy2 < exy1)
                                    {
                                        x01 = xo1; y01 = yo1;
                                        dx1 = dx2; dy1 = dy2; a1 = aa1;
                                        exy1 = exy2;
                                    }
                                }
                // The centre moves only if some candidate scored lower; otherwise the same centre
                // is tried again at half the step size.
                if (exy1 < exy)
                {
                    x0 = x01; y0 = y01;
                    dx = dx1; dy = dy1; a = a1;
                    exy = exy1;
                }
                else { t = 0.5 * t; }
                n++;sLog += n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString()  + Environment.NewLine;
            }
            sLog += " x0=" + x0.ToString() + " y0=" + y0.ToString() + " dx=" + dx.ToString() + " dy=" + dy.ToString() + " a=" + a.ToString()+ Environment.NewLine;
            // nx and ny count grid nodes from x0 and y0 up to the largest coordinate, measured
            // along the unrotated axes even when a is not 0. For example, xg = 20 and dx = 10 give
            // nx = ceil(2) + 1 = 3.
            double xg = x.Max() - x0; double yg = y.Max() - y0;
            nx = (int)Math.Ceiling(xg / dx) + 1; ny = (int)Math.Ceiling(yg / dy) + 1;
            return exy;
        }
        /// <summary>
        /// Works like the double overload with separate steps, but fits one spacing dxy for both
        /// axes, starting from the mean of the initial dx and dy. Each round tries 27 combinations
        /// of x0, y0 and dxy, or 81 with the angle. The origin steps come from the initial dx and
        /// dy, which are never updated, while the spacing step follows the current dxy.
        /// </summary>
        public static float GetGridParameters(float[] x, float[] y, int nxyMax, bool okOrientation,
                    out float x0, out float y0, out float dxy, out float a, out int nx, out int ny, out string sLog)
        {
            /// Para pontos nao regularmente espaçados nas coordenada x, y em RETANGULO
            /// Estima os parametros de x0, y0, dx, dy e angulo de orientacao,
            ///     de um sistema de grade com espacamento variavel entre linhas e colunas
            ///     os parametros estimados minimizam o erro quadratico entre os pontos originais
            ///     e os pontos ajustados ah grade, a partir da rotacao do eixo a[0,+/-90],
            ///     com origem em x0,y0 e espacamento dx,dy entre linhas e colunas respectivamente.
            ///     nxyMax define a quantidade de pontos nos eixos x e y para analise dos dxy mais provaveis
            float dx, dy;
            float exy = GetGridParameters0(x, y, nxyMax, out x0, out y0, out dx, out dy, out a, out nx, out ny);
            dxy = (dx + dy) / 2;
            float t = 1;//fator inicial de variacao nos parametros para busca de novas solucoes
            int fdn = 1; int angi=okOrientation?fdn:0;
            float x01 = x0, y01 = y0, dxy1 = dxy, a1 = a;
            float exy1 = exy;
            int n = 0;
            sLog = n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString() + Environment.NewLine;
            sLog+=" x0=" + x0.ToString() + " y0="+y0.ToString() + " dxy=" + dxy.ToString() + " a=" + a.ToString() + Environment.NewLine;
            while (t > 0.00001)
            {
                //os incrementos de pontos fora do espaccament este√£o previstos, 1/4 do espaccamento
                float x0i = 0.5F * dx / fdn * t, y0i = 0.5F * dy / fdn * t;
                float dxyi = 0.5F * dxy / fdn * t;
                float ai = 45.0F / fdn * t;
                for (int jx0 = -fdn; jx0 <= fdn; jx0++)
                    for (int jy0 = -fdn; jy0 <= fdn; jy0++)
                        for (int jdxy = -fdn; jdxy <= fdn; jdxy++)
                            for (int jaj = -angi; jaj <= angi; jaj++)
                            {
                                float xo1 = x0 + jx0 * x0i, yo1 = y0 + jy0 * y0i;
                                float dxy2 = dxy + jdxy * dxyi;
                                float aj = a + jaj * ai;
                                float exy2 = GetErrorGridParameters(x, y, xo1, yo1, dxy2, dxy2, aj);
                                if (exy2 < exy1)
                                {
                                    x01 = xo1; y01 = yo1;
                                    dxy1 = dxy2; a1 = aj;
                                    exy1 = exy2;
                                }
                            }
                if (exy1 < exy)
                {
                    x0 = x01; y0 = y01;
                    dxy = dxy1; a = a1;
                    exy = exy1;
                }
                else { t = 0.5F * t; }//reduz o fator de variacao
                n++; sLog += n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString() + Environment.NewLine;
            }
            sLog+=" x0=" + x0.ToString() + " y0=" + y0.ToString() + " dxy=" + dxy.ToString() + " a=" + a.ToString() + Environment.NewLine;
            float xg = x.Max() - x0, yg = y.Max() - y0;
            nx = (int)Math.Ceiling(xg / dxy) + 1; ny = (int)Math.Ceiling(yg / dxy) + 1;
            return exy;
        }
        /// <summary>
        /// Double version of the single-spacing search, with the same rounds, stopping rule and
        /// node counts.
        /// </summary>
        public static double GetGridParameters(double[] x, double[] y, int nxyMax, bool okOrientation,
                    out double x0, out double y0, out double dxy, out double a, out int nx, out int ny, out string sLog)
        {
            /// Para pontos nao regularmente espaçados nas coordenada x, y em RETANGULO
            /// Estima os parametros de x0, y0, dx, dy e angulo de orientacao,
            ///     de um sistema de grade com espacamento variavel entre linhas e colunas
            ///     os parametros estimados minimizam o erro quadratico entre os pontos originais
            ///     e os pontos ajustados ah grade, a partir da rotacao do eixo a[0,+/-90],
            ///     com origem em x0,y0 e espacamento dx,dy entre linhas e colunas respectivamente.
            ///     nxyMax define a quantidade de pontos nos eixos x e y para analise dos dxy mais provaveis
            double dx, dy;
            double exy = GetGridParameters0(x, y, nxyMax, out x0, out y0, out dx, out dy, out a, out nx, out ny);
            dxy = (dx + dy) / 2;
            double t = 1;//fator inicial de variacao nos parametros para busca de novas solucoes
            int fdn = 1; int angi = okOrientation ? fdn : 0;
            double x01 = x0, y01 = y0, dxy1 = dxy, a1 = a;
            double exy1 = exy;
            int n = 0;
            sLog = n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString() + Environment.NewLine;
            sLog += " x0=" + x0.ToString() + " y0=" + y0.ToString() + " dxy=" + dxy.ToString() + " a=" + a.ToString() + Environment.NewLine;
            while (t > 0.00001)
            {
                //os incrementos de pontos fora do espaccament este√£o previstos, 1/4 do espaccamento
                double x0i = 0.5 * dx / fdn * t, y0i = 0.5 * dy / fdn * t;
                double dxyi = 0.5 * dxy / fdn * t;
                double ai = 45.0 / fdn * t;
                for (int jx0 = -fdn; jx0 <= fdn; jx0++)
                    for (int jy0 = -fdn; jy0 <= fdn; jy0++)
                        for (int jdxy = -fdn; jdxy <= fdn; jdxy++)
                            for (int jaj = -angi; jaj <= angi; jaj++)
                            {
                                double xo1 = x0 + jx0 * x0i, yo1 = y0 + jy0 * y0i;
                                double dxy2 = dxy + jdxy * dxyi;
                                double aj = a + jaj * ai;
                                double exy2 = GetErrorGridParameters(x, y, xo1, yo1, dxy2, dxy2, aj);
                                if (exy2 < exy1)
                                {
                                    x01 = xo1; y01 = yo1;
                                    dxy1 = dxy2; a1 = aj;
                                    exy1 = exy2;
                                }
                            }
                if (exy1 < exy)
                {
                    x0 = x01; y0 = y01;
                    dxy = dxy1; a = a1;
                    exy = exy1;
                }
                else { t = 0.5 * t; }//reduz o fator de variacao
                n++; sLog += n.ToString("0") + ": t= " + t.ToString() + ", exy= " + exy.ToString() + Environment.NewLine;
            }
            sLog += " x0=" + x0.ToString() + " y0=" + y0.ToString() + " dxy=" + dxy.ToString() + " a=" + a.ToString() + Environment.NewLine;
            double xg = x.Max() - x0, yg = y.Max() - y0;
            nx = (int)Math.Ceiling(xg / dxy) + 1; ny = (int)Math.Ceiling(yg / dxy) + 1;
            return exy;
        }
        /// <summary>
        /// Makes the initial grid estimate: no rotation, origin at the minimum x and y. For every
        /// point it keeps the four nearest other points by squared distance and takes their
        /// absolute x and y offsets. dx becomes the smallest x offset larger than the span divided
        /// by nxyMax - 1, and dy likewise, so near-zero offsets between points in the same column
        /// or row are ignored. On a 3 by 3 grid of step 10 with nxyMax = 10, the threshold is 20/9,
        /// about 2.2, so dx = dy = 10 and nx = ny = 3.
        /// </summary>
        public static float GetGridParameters0(float[] x, float[] y, int nxyMax,
            out float x0, out float y0, out float dx, out float dy, out float a, out int nx, out int ny)
        {
            /// para pontos nao regularmente espaçados nas coordenada x, y em RETANGULO, posiciona o retangulo
            /// estima os parametros x0, y0, a partir dos extremos max e min das coordenadas, tambem dx, dy e angulo
            a = 0; x0 = x.Min(); y0 = y.Min();
            float xg = x.Max() - x0, yg = y.Max() - y0;
            //raio minimo para procura do ponto mais proximo
            float nxd = xg / (nxyMax - 1), nyd = yg / (nxyMax - 1);
            /// Estima dx, dy de cada ponto ah sua vizinanca.
            dx = xg; dy = yg;
            int nxmax = 4;//4 pontos, um em cada direcao
            for (int j1 = 0; j1 < x.Length; j1++)
            {
                int j2 = 0;
                float[] d2v = new float[nxmax];
                int[] j2v = new int[nxmax];
                for (int j = 0; j < x.Length; j++)
                {
                    if (j1 != j)
                    {
                        float dx2 = x[j1] - x[j], dy2 = y[j1] - y[j];
                        float d2 = dx2 * dx2 + dy2 * dy2;
                        // The first four other points fill the slots directly, in no particular
                        // order.
                        if (j2 < nxmax)
                        {
                            j2v[j2] = j;
                            d2v[j2] = d2;
                            j2++;
                        }
                        else
                        {
                            int j3 = j; // the point carried on, so that j keeps counting
                            // Each later point is passed across the slots: whenever the carried
                            // distance is smaller than a slot's, they trade places. The carried
                            // value therefore ends as the largest seen, and the slots keep the
                            // four smallest distances.
                            for (int k = 0; k < j2; k++)
                            {
                                if (d2 < d2v[k])
                                {
                                    int j2n = j2v[k];
                                    j2v[k] = j3; j3 = j2n;
                                    float d2n = d2v[k];
                                    d2v[k] = d2; d2 = d2n;
                                }
                            }
                        }
                    }
                }
                for (int k = 0; k < j2; k++)
                {
                    float dx3 = Math.Abs(x[j1] - x[j2v[k]]), dy3 = Math.Abs(y[j1] - y[j2v[k]]);
                    // dx starts at the full span xg, so only offsets strictly between the
                    // threshold and the current best can lower it. If no offset qualifies, dx
                    // stays xg.
                    if (dx3 > nxd && dx3 < dx) dx = dx3;
                    if (dy3 > nyd && dy3 < dy) dy = dy3;
                }
            }
            nx = (int)Math.Ceiling(xg / dx) + 1; ny = (int)Math.Ceiling(yg / dy) + 1;
            return GetErrorGridParameters(x, y, x0, y0, dx, dy, a);
        }
        public static double GetGridParameters0(double[] x, double[] y, int nxyMax,
            out double x0, out double y0, out double dx, out double dy, out double a, out int nx, out int ny)
        {
            /// para pontos nao regularmente espaçados nas coordenada x, y em RETANGULO, posiciona o retangulo
            /// estima os parametros x0, y0, a partir dos extremos max e min das coordenadas, tambem dx, dy e angulo
            a = 0; x0 = x.Min(); y0 = y.Min();
            double xg = x.Max() - x0, yg = y.Max() - y0;
            //raio minimo para procura do ponto mais proximo
            double nxd = xg / (nxyMax - 1), nyd = yg / (nxyMax - 1);
            /// Estima dx, dy de cada ponto ah sua vizinanca.
            dx = xg; dy = yg;
            int nxmax = 4;//4 pontos, um em cada direcao
            for (int j1 = 0; j1 < x.Length; j1++)
            {
                int j2 = 0;
                double[] d2v = new double[nxmax];
                int[] j2v = new int[nxmax];
                for (int j = 0; j < x.Length; j++)
                {
                    if (j1 != j)
                    {
                        double dx2 = x[j1] - x[j], dy2 = y[j1] - y[j];
                        double d2 = dx2 * dx2 + dy2 * dy2;
                        if (j2 < nxmax)
                        {
                            j2v[j2] = j;
                            d2v[j2] = d2;
                            j2++;
                        }
                        else
                        {
                            int j3 = j; // the point carried on, so that j keeps counting
                            for (int k = 0; k < j2; k++)
                            {
                                if (d2 < d2v[k])
                                {
                                    int j2n = j2v[k];
                                    j2v[k] = j3; j3 = j2n;
                                    double d2n = d2v[k];
                                    d2v[k] = d2; d2 = d2n;
                                }
                            }
                        }
                    }
                }
                for (int k = 0; k < j2; k++)
                {
                    double dx3 = Math.Abs(x[j1] - x[j2v[k]]), dy3 = Math.Abs(y[j1] - y[j2v[k]]);
                    if (dx3 > nxd && dx3 < dx) dx = dx3;
                    if (dy3 > nyd && dy3 < dy) dy = dy3;
                }
            }
            nx = (int)Math.Ceiling(xg / dx) + 1; ny = (int)Math.Ceiling(yg / dy) + 1;
            return GetErrorGridParameters(x, y, x0, y0, dx, dy, a);
        }
        /// <summary>
        /// Scores a grid by rotating each point's offset from (x0, y0) by a degrees and dividing by
        /// dx and dy to get positions in cell units. It sums the squared distances to the nearest
        /// whole cell positions and returns the root of that sum. A point 15 from the origin along
        /// x, with dx = 10 and a = 0, sits at 1.5 cells and adds 0.25. The sum is computed in
        /// double and narrowed to float.
        /// </summary>
        private static float GetErrorGridParameters(float[] x, float[] y, float x0, float y0, float dx, float dy, float a)
        {
            double ar = a / 180d * Math.PI;
            double ca = Math.Cos(ar);
            double sa = Math.Sin(ar);
            double e = 0;
            for (int j = 0; j < x.Length; j++)
            {
                double xj = x[j] - x0;
                double yj = y[j] - y0;
                double x_ = (xj * ca - yj * sa) / dx;
                double y_ = (yj * ca + xj * sa) / dy;
                double ex = Math.Round(x_) - x_;
                double ey = Math.Round(y_) - y_;
                e += ex * ex + ey * ey;
            }
            return Convert.ToSingle(Math.Sqrt(e));
        }
        /// <summary>
        /// Double version of the same grid score, returned without narrowing.
        /// </summary>
        private static double GetErrorGridParameters(double[] x, double[] y, double x0, double y0, double dx, double dy, double a)
        {
            double ar = a / 180 * Math.PI;
            double ca = Math.Cos(ar);
            double sa = Math.Sin(ar);
            double e = 0;
            for (int j = 0; j < x.Length; j++)
            {
                double xj = x[j] - x0;
                double yj = y[j] - y0;
                double x_ = (xj * ca - yj * sa) / dx;
                double y_ = (yj * ca + xj * sa) / dy;
                double ex = Math.Round(x_) - x_;
                double ey = Math.Round(y_) - y_;
                e += ex * ex + ey * ey;
            }
            return Math.Sqrt(e);
        }

    }
}
