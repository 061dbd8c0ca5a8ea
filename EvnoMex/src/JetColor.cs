/*
 * Turns float grids into bitmaps coloured on a jet-style scale running from blue through green to
 * red. Each GetBitMapJet overload walks a different source layout: a full 2D array, an inclusive
 * sub-rectangle, or a flat row-major array. Every cell is coloured through Value2Jet, except cells
 * equal to noDataValue, which get Color.Empty. Value2Jet clamps the value to the range, maps it
 * onto -1..1, and derives red, green and blue from one trapezoid function shifted by +/-0.5.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvnoMex
{
    public class JetColor
    {
        /// <summary>
        /// Rows of m become bitmap rows (y) and columns become x, so the bitmap is n2 wide and n1
        /// high. Color.Empty has an ARGB of zero, so no-data cells stay transparent. A NaN
        /// noDataValue never matches, since NaN compares unequal to everything.
        /// </summary>
        public static Bitmap GetBitMapJet(float[,] m, int n1, int n2,
            float noDataValue, float xmin, float xmax)
        {
            Bitmap bmap = new Bitmap(n2, n1);

            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    Color col = m[i, j] == noDataValue ? Color.Empty : Value2Jet(m[i, j], xmin, xmax);
                    bmap.SetPixel(j, i, col);
                }
            }

            return bmap;
        }

        /// <summary>
        /// Bounds are inclusive: k20=5 and k21=9 give a width of 5 pixels, and source column 5
        /// lands at x=0.
        /// </summary>
        public static Bitmap GetBitMapJet(float[,] m, int k10, int k11, int k20, int k21,
            float noDataValue, float xmin, float xmax)
        {
            Bitmap bmap = new Bitmap(k21 - k20 + 1, k11 - k10 + 1);

            for (int i = k10; i <= k11; i++)
            {
                for (int j = k20; j <= k21; j++)
                {
                    Color col = m[i, j] == noDataValue ? Color.Empty : Value2Jet(m[i, j], xmin, xmax);
                    bmap.SetPixel(j - k20, i - k10, col);
                }
            }

            return bmap;
        }
		
		/// <summary>
		/// m is read row-major, moving to the next row after every n2 values. A null m returns the
		/// blank bitmap.
		/// </summary>
		public static Bitmap GetBitMapJet(float[] m, int n1, int n2,
            float noDataValue, float xmin, float xmax)
        {
            Bitmap bmap = new Bitmap(n2, n1);

			if (m != null)
			{
				int i = 0;
				int j = 0;
				foreach (float valF in m)
				{
					Color col = (valF == noDataValue) ? Color.Empty : Value2Jet(valF, xmin, xmax);
					bmap.SetPixel(j, i, col);
					j++;
					if (j == n2)
					{
						j = 0;
						i++;
					}
				}
			}

            return bmap;
        }

        public static Color Value2Jet(float x, float xmin, float xmax)
        {
            //Map from -1 ... 1 to Gray value

            if (x > xmax) x = xmax;
            else if (x < xmin) x = xmin;
            // When xmax is not above xmin, the gray level is fixed at 0, the middle of the scale.
            float gray = xmax > xmin ? Math0D.Interpolate(x, xmin, -1f, xmax, 1f) : 0f;
            //RGB values (jet color bar)
            int r = Convert.ToInt32(Math.Round(Math0D.Interpolate(Red(gray), 0d, 0d, 1d, 255d)));
            int g = Convert.ToInt32(Math.Round(Math0D.Interpolate(Green(gray), 0d, 0d, 1d, 255d)));
            int b = Convert.ToInt32(Math.Round(Math0D.Interpolate(Blue(gray), 0d, 0d, 1d, 255d)));
            return System.Drawing.Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Trapezoid: 0 up to -0.75, rising to 1 at -0.25, flat up to 0.25, then falling to 0 at
        /// 0.75.
        /// </summary>
        private static float Basef(float val)
        {
            if (val <= -0.75)
            {
                return 0.0f;
            }
            else if (val <= -0.25)
            {
                return Math0D.Interpolate(val, -0.75f, 0f, -0.25f, 1f);
            }
            else if (val <= 0.25)
            {
                return 1.0f;
            }
            else if (val <= 0.75)
            {
                return Math0D.Interpolate(val, 0.25f, 1f, 0.75f, 0f);
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// The shifts place the blue plateau at gray -0.75..-0.25, green at -0.25..0.25 and red at
        /// 0.25..0.75. At gray 0, for example, green is full while red and blue sit on their ramps.
        /// </summary>
        private static float Red(float gray)
        {
            return Basef(gray - 0.5f);
        }

        private static float Green(float gray)
        {
            return Basef(gray);
        }
        private static float Blue(float gray)
        {
            return Basef(gray + 0.5f);
        }
    }
}
