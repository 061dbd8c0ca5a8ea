/*
 * Turns grids of floats into bitmaps by coloring each cell from a 16-stop color table. Each
 * GetBitMapMz overload walks the cells row by row: a flat row-major array, a full 2D array, or an
 * inclusive sub-rectangle of a 2D array. Cells equal to noDataValue get Color.Empty, and every
 * other cell goes to Value2Mz, which clamps it to [xmin, xmax] and blends two neighboring table
 * entries.
 */
using System;
using System.Drawing;

namespace EvnoMex
{
	////////////////////////////////////////////////
	// Class for converting cube data into colors //
	////////////////////////////////////////////////
	public class MzColor
	{
		/// <summary>
		/// The three arrays run in parallel, so index k is one RGB stop. They must keep the same
		/// length, because Value2Mz sizes every lookup by _colorR.Length.
		/// </summary>
		readonly int[] _colorR = { 255, 255, 255, 255, 170,  85,   0,   0,   0,   0,   0,   0,   0,  42,  85, 128 };
		readonly int[] _colorG = {   0,  85, 170, 255, 255, 255, 255, 226, 196, 166, 111,  56,   0,   0,   0,   0 };
		readonly int[] _colorB = {   0,   0,   0,   0,   0,   0,   0,  55, 110, 166, 195, 225, 255, 213, 171, 128 };

		//------------------------------------------------------------
		// Convert float(n1,n2) values in rows-columns into Bitmap   -
		//------------------------------------------------------------
		public static Bitmap GetBitMapMz( float[] m, int n1, int n2, float noDataValue, float xmin, float xmax )
		{
			// Width is the column count n2 and height the row count n1. A null m returns this
			// blank bitmap.
			Bitmap B = new Bitmap( n2, n1 );
			if ( m != null ) {
				MzColor mz = new MzColor();
				int k1 = 0;
				int k2 = 0;
				foreach ( float a in m ) {
					Color c;
					if ( a == noDataValue )
						c = Color.Empty;
					else
						c = Value2Mz( a, xmin, xmax, ref mz );
					B.SetPixel( k2, k1, c );
					k2 += 1;
					// Wraps to the next row after n2 values. For example, with n2 = 3, flat index
					// 4 lands at row 1, column 1.
					if ( k2 == n2 ) {
						k2 = 0;
						k1 += 1;
					}
				}
			}
			return B;
		}

		//------------------------------------------------------------
		// Convert float(n1,n2) values in rows-columns into Bitmap   -
		//------------------------------------------------------------
		public static Bitmap GetBitMapMz( float[,] m, int n1, int n2, float noDataValue, float xmin, float xmax )
		{
			Bitmap B = new Bitmap( n2, n1 );
			MzColor mz = new MzColor();
			for ( int k1 = 0; k1 < n1; k1++ ) {
				for ( int k2 = 0; k2 < n2; k2++ ) {
					Color c;
					if ( m[k1,k2] == noDataValue )
						c = Color.Empty;
					else
						c = Value2Mz( m[k1,k2], xmin, xmax, ref mz );
					B.SetPixel( k2, k1, c );
				}
			}
			return B;
		}

		public static Bitmap GetBitMapMz( float[,] m, int k10, int k11, int k20, int k21, float noDataValue, float xmin, float xmax )
		{
			// Bounds are inclusive, so k20 = 2 and k21 = 5 give a width of 4.
			Bitmap B = new Bitmap( k21 - k20 + 1, k11 - k10 + 1 );
			MzColor mz = new MzColor();
			for ( int k1 = k10; k1 <= k11; k1++ ) {
				for ( int k2 = k20; k2 <= k21; k2++ ) {
					Color c;
					if ( m[k1, k2] == noDataValue )
						c = Color.Empty;
					else
						c = Value2Mz( m[k1,k2], xmin, xmax, ref mz );
					B.SetPixel( k2 - k20, k1 - k10, c );
				}
			}
			return B;
		}

		//-------------------------------------------------
		// Assign color to a value in a given range     -
		//-------------------------------------------------
		public static Color Value2Mz( float x, float xmin, float xmax, ref MzColor mz )
		{	// Use a blue->green->red color scale
			if ( x > xmax )
				x = xmax;
			else if ( x < xmin )
				x = xmin;
			float i;
			// Pairs xmin with the last stop index and xmax with index 0. An empty or inverted
			// range falls back to the middle index, 7.5.
			if ( xmax > xmin )
				i = Math0D.Interpolate( x, xmin, mz._colorR.Length - 1f, xmax, 0f );
			else
				i = ( mz._colorR.Length - 1f ) / 2f;
			int j = (int)i;
			// A fractional index of exactly 15 would make j + 1 overrun the tables. Stepping j
			// back to 14 still yields stop 15 exactly.
			if ( j == mz._colorR.Length - 1 )
				j -= 1;
			int r = Convert.ToInt32( Math.Round( Math0D.Interpolate( i, j, mz._colorR[j], j + 1d, mz._colorR[j + 1] ) ) );
			int g = Convert.ToInt32( Math.Round( Math0D.Interpolate( i, j, mz._colorG[j], j + 1d, mz._colorG[j + 1] ) ) );
			int b = Convert.ToInt32( Math.Round( Math0D.Interpolate( i, j, mz._colorB[j], j + 1d, mz._colorB[j + 1] ) ) );
			return Color.FromArgb( r, g, b );
		}
	}
}
