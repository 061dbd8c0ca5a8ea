using System;
using System.Windows.Forms;

namespace EvnoMex
{
  public class Math0D
  {
    // ************************************************************
    // STATIC ROUTINES
    // ************************************************************
    #region Static Methods
    public static bool IsEqualTol(float x1, float x2, float tol)
    {
      return Math.Abs(x1 - x2) <= tol;
    }
    public static bool IsEqualTol(double x1, double x2, double tol)
    {
      return Math.Abs(x1 - x2) <= tol;
    }
    /// <summary>
    /// Straight line through (x0, y0) and (x1, y1), not clamped; x = 5 with (0, -1) and (10, 1)
    /// gives 0. x1 == x0 divides by zero.
    /// </summary>
    public static float Interpolate(float x, float x0, float y0, float x1, float y1)
    {
      return (x - x0) * (y1 - y0) / (x1 - x0) + y0;
    }
    public static double Interpolate(double x, double x0, double y0, double x1, double y1)
    {
      return (x - x0) * (y1 - y0) / (x1 - x0) + y0;
    }
    public static double Distance(double x0, double y0, double x1, double y1)
    {
      double dx = x1 - x0;
      double dy = y1 - y0;
      return Math.Sqrt(dx * dx + dy * dy);
    }
    public static float Distance(float x0, float y0, float x1, float y1)
    {
      float dx = x1 - x0;
      float dy = y1 - y0;
      return Convert.ToSingle(Math.Sqrt(dx * dx + dy * dy));
    }

    public static void Swapping(ref int n1, ref int n2)
    {
      int temp = n1;
      n1 = n2;
      n2 = temp;
    }
    public static void Swapping(ref double x1, ref double x2)
    {
      double temp = x1;
      x1 = x2;
      x2 = temp;
    }
    /// <summary>
    /// Shrinks p by tenths from |x| until x + p rounds back to x, then returns the last step that
    /// still changed x. x = 0 returns 0 without looping.
    /// </summary>
    public static float GetPrecision(float x)
    {
      float p = Math.Abs(x);
      while (x != x + p)
      {
        p *= 0.1f;
      }
      p *= 10f;
      return p;
    }

    /// <summary>
    /// Scales elapsed time by remaining over done steps: 30 s after kT = 10 of nT = 40 gives 90 s,
    /// printed as "1.5 minutes". kT must be positive.
    /// </summary>
    public static string GetRemainingTime(int kT, int nT, DateTime dateTimeNow0)
    {
      double time = DateTime.Now.Subtract(dateTimeNow0).TotalSeconds;
      time *= (double)(nT - kT) / kT;

      string timeRemaining;
      if (time < 60)
      {
        timeRemaining = time.ToString("0") + " seconds";
      }
      else
      {
        time /= 60;
        if (time < 60)
        {
          timeRemaining = time.ToString("0.0") + " minutes";
        }
        else
        {
          time /= 60;
          if (time < 24)
          {
            timeRemaining = time.ToString("0.0") + " hours";
          }
          else
          {
            time /= 24;
            timeRemaining = time.ToString("0.0") + " days";
          }
        }
      }
      return timeRemaining;
    }

    /// <summary>
    /// Zero-based day of year plus the fraction of the day: 1 January 00:00 gives 0, 2 January
    /// 12:00 gives 1.5.
    /// </summary>
    public static float GetJulianDay(DateTime T)
    {
      //Compute the Julian date from time T
      return T.DayOfYear - 1 + Convert.ToSingle(T.TimeOfDay.TotalDays);
    }

    // Checks the months length to determine whether a given day is too high
    public static int CheckDayOfMonth(int y, int m, int d)
    {
      // Days above 28 step down until DateTime accepts them, so (2023, 2, 31) gives 28 and (2024,
      // 2, 31) gives 29.
      int dok = d;
      if (d > 28)
      {
        bool looking = true;
        while (looking)
        {
          try
          {
            DateTime Time = new DateTime(y, m, dok);
            looking = false;
          }
          catch
          {
            dok--;
            looking = dok >= 28;
          }
        }
      }
      return dok;
    }

    /// <summary>
    /// Parses with the invariant culture; any failure, including null, sets x to xdefault and
    /// returns false.
    /// </summary>
    public static bool TryParse(string s, float xdefault, out float x)
    {
      bool isnumeric = true;
      try
      {
        x = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
        x = xdefault;
        isnumeric = false;
      }
      return isnumeric;
    }

    public static bool TryParse(string s, double xdefault, out double x)
    {
      bool isnumeric = true;
      try
      {
        x = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
        x = xdefault;
        isnumeric = false;
      }
      return isnumeric;
    }

    /// <summary>
    /// Keeps the shortest of the four formats whose value round-trips exactly; the exponent forms
    /// must be more than 2 characters shorter, so "1000000" becomes "1e+6". Parsing here uses the
    /// current culture.
    /// </summary>
    public static string SimplifyStringAsNumber(string s0)
    {
      // Simplifies a string that represents a number
      double x;
      if (double.TryParse(s0, out x))
      {
        string[] fmt = { "0", "0.##########", "0e+0", "0.##########e+0" };
        for (int k = 0; k < fmt.Length; k++)
        {
          string s1 = x.ToString(fmt[k]);
          double x1 = double.Parse(s1);
          int q = (k < 2 ? 0 : 2);
          if (x1 == x)
          {
            if (s1.Length + q < s0.Length) s0 = s1;
          }
        }
      }
      return s0;
    }

    /// <summary>
    /// cha must not be empty. Every char of cha is first mapped to cha[0] and then all cha[0] are
    /// removed, so cha[0] itself is deleted too; {' ', '-'} drops spaces and dashes.
    /// </summary>
    public static string DeleteChars(string s0, char[] cha)
    {
      // cha[0] is used as the target for the replacement; 
      // the remaining characters in the array are deleted
      string s1 = s0;
      for (int k = 1; k < cha.Length; k++)
        s1 = s1.Replace(cha[k], cha[0]);
      s1 = s1.Replace(cha[0].ToString(), "");
      return s1;
    }


    public static int CountChar(string s0, char cha)
    {
      int count = 0;
      foreach (char c in s0)
      {
        if (c == cha) count++;
      }
      return count;
    }

    /// <summary>
    /// (4, 2) gives "0.00##"; nDecimals = 0 gives "0".
    /// </summary>
    public static string GetToStringDecimalFormat(int nDecimals, int nDecimalsFixed)
    {
      // nDecimalsFixed <= nDecimals
      string s = nDecimals > 0 ? "0." : "0";
      for (int k = 0; k < nDecimals; k++)
        s += (k < nDecimalsFixed ? "0" : "#");
      return s;
    }

    /// <summary>
    /// 3.14159 with 4 decimals, 2 fixed, width 5: "3.1416" is too wide, so it retries with 3 and
    /// returns "3.142". If even 0 decimals does not fit, the over-wide string is returned.
    /// </summary>
    public static string ToStringPad(float f, int nDecimals, int nDecimalsFixed, int totalWidth, bool okPadLeft)
    {
      // nDecimalsFixed <= nDecimals
      // Width of field is totalWidth
      // Monitors whether field width is sufficient; if not, skips a decimal

      string s = "";
      bool notok = true;
      while ((nDecimals >= 0) && notok)
      {
        // Build string of zeros and hashes
        string d = GetToStringDecimalFormat(nDecimals, nDecimalsFixed);
        // Write the formatted number
        s = f.ToString(d).TrimEnd();
        // Pad it
        s = okPadLeft ? s.PadLeft(totalWidth) : s.PadRight(totalWidth);
        // Does it fit?
        notok = s.Length > totalWidth;
        // Reduce the number of zeros and hashes and try again
        nDecimals--;
        if (nDecimalsFixed > nDecimals) nDecimalsFixed--;
      }
      return s;
    }

    public static string ToStringPad(double d, int nDecimals, int nDecimalsFixed, int totalWidth,
      bool okPadLeft)
    {
      // nDecimalsFixed <= nDecimals
      // Width of field is totalWidth
      // Monitors whether field width is sufficient; if not, skips a decimal

      string s = "";
      bool notok = true;
      while ((nDecimals >= 0) && notok)
      {
        // Build string of zeros and hashes
        string f = GetToStringDecimalFormat(nDecimals, nDecimalsFixed);
        // Write the formatted number
        s = d.ToString(f).TrimEnd();
        // Pad it
        s = okPadLeft ? s.PadLeft(totalWidth) : s.PadRight(totalWidth);
        // Does it fit?
        notok = s.Length > totalWidth;
        // Reduce the number of zeros and hashes and try again
        nDecimals--;
        if (nDecimalsFixed > nDecimals) nDecimalsFixed--;
      }
      return s;
    }

    /// <summary>
    /// Keeps printable ASCII 32..126; every other char becomes s1, which may be empty to drop it.
    /// </summary>
    public static string RemoveSpecialCharacters(string s0, string s1)
    {
      // remove odd characters from a string for export as tsv
      string s = "";
      foreach (char c in s0)
      {
        s += (c < ' ') || (c > '~') ? s1 : c.ToString(); // 126 for ASCII or 255 for ANSICODE
      }
      return s;
    }
    /// <summary>
    /// za holds one more boundary than kha: layer k lies between za[k] and za[k + 1], clipped to
    /// [bot, top]. kh is the thickness-weighted mean and kv the thickness-weighted harmonic mean;
    /// two unit layers of 1 and 3 give kh = 2, kv = 1.5. No overlap leaves both 0.
    /// </summary>
    public static void GetCompositeKh(double[] za,
      double[] kha, double[] kva, double top, double bot, out double kh, out double kv)
    {
      kh = 0;
      kv = 0;
      // Assumes that za declines with index
      int n = kha.Length;
      double sum0 = 0;
      double sum1 = 0;
      double sum2 = 0;
      for (int k = 0; k < n; k++)
      {
        double z0 = za[k] < top ? za[k] : top;
        double z1 = bot < za[k + 1] ? za[k + 1] : bot;
        if (z0 > z1)
        {
          double thk = z0 - z1;
          sum0 += thk;
          sum1 += kha[k] * thk;
          sum2 += thk / kva[k];
        }
      }
      if (sum0 > 0)
      {
        kh = sum1 / sum0;
        kv = sum0 / sum2;
      }
    }
    #endregion
  }
}
