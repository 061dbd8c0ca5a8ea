using System;

namespace EvnoMex
{
	//---------------------------------------------------------------------------------------------------------------
	//                                          POINT LIBRARY STRUCTURE
	//---------------------------------------------------------------------------------------------------------------
	public class PointL
	{
		public double X;	// X coordinate
		public double Y;	// Y coordinate

		//--------------------------------------------
		//U Default constructor
		//--------------------------------------------
		public PointL()
		{
			// NaN marks an unset point, and IsNaN tests for it.
			X = double.NaN;
			Y = double.NaN;
		}

		//--------------------------------------------
		//U Constructor for X and Y coordinates
		//--------------------------------------------
		public PointL( double pX, double pY ) {
			X = pX;
			Y = pY;
		}

		//--------------------------------------------
		//U Create center between P1 and P2
		//--------------------------------------------
		public PointL( PointL p1, PointL p2 ) {
			X = 0.5 * ( p1.X + p2.X );
			Y = 0.5 * ( p1.Y + p2.Y );
		}

		//--------------------------------------------
		// Create its copy
		//--------------------------------------------
		public PointL Copy() {
			return new PointL( X, Y );
		}

		//--------------------------------------------
		//U Format X and Y values as string
		//--------------------------------------------
		// Uses: string..
		//--------------------------------------------
		public string ToString( string sDoubleFormat ) {
			return ( "(" + X.ToString( sDoubleFormat ) + "," + Y.ToString( sDoubleFormat ) + ")" );
		}

		//--------------------------------------------
		//U Calc DistanceSq from point p0
		//--------------------------------------------
		public double DistanceSq( PointL p0 ) {
			double dx = X - p0.X;
			double dy = Y - p0.Y;
			return ( dx * dx + dy * dy );
		}

		//--------------------------------------------
		//U Calc Distance from point p0
		//--------------------------------------------
		// Uses: Math.Sqrt etc.
		//--------------------------------------------
		public double Distance( PointL p0 ) {
			return ( Math.Sqrt( DistanceSq( p0 ) ) );
		}

		//--------------------------------------------
		//U Controls whether the point is within a given threshold
		//--------------------------------------------
		// Uses: Math0D.IsEqualTol
		//--------------------------------------------
		public bool Equal( PointL p0, double presXY ) {
			return ( Math0D.IsEqualTol( X, p0.X, presXY ) && Math0D.IsEqualTol( Y, p0.Y, presXY ) );
		}

		//--------------------------------------------
		//U IsNaN
		//--------------------------------------------
		public bool IsNaN() {
			return ( double.IsNaN( X ) || double.IsNaN( Y ) );
		}

		//--------------------------------------------
		//U Returns Angle wrt x with (O,O) origin
		//--------------------------------------------
		// Uses: Atan2,
		//--------------------------------------------
		public double Angle() {
			// Atan2 returns (-π, π], so shifting negatives by 2π gives [0, 2π). The origin itself
			// yields 0.
			double a = Math.Atan2( Y, X );
			double twopi = 2 * Math.PI;
			if ( a < 0.0 )
				a += twopi;
			else if ( a >= twopi )
				a -= twopi;

			return ( a );
		}

		//--------------------------------------------
		//U Returns Angle wrt (O,O) origin, confine from p0 to P1
		//--------------------------------------------
		// Uses: Atan2,
		//--------------------------------------------
		public double Angle( PointL p1 ) {
			// This is the counter-clockwise turn from p1's direction to this point's direction, in
			// [0, 2π). For example, this (0,1) with p1 (1,0) gives π/2, and swapping them gives
			// 3π/2.
			double a = Angle() - p1.Angle();
			double twopi = 2 * Math.PI;
			if ( a < 0.0 )
				a += twopi;
			else if ( a >= twopi )
				a -= twopi;

			return ( a );
		}

		//--------------------------------------------
		//U Returns Angle wrt p0, confine from p0 to P1
		//--------------------------------------------
		// Uses: Atan2,
		//--------------------------------------------
		public double Angle( PointL p0, PointL p1 ) {
			// Both points are shifted so that p0 becomes the origin before the angle is measured.
			return ( ChangeOrigin( p0 ).Angle( p1.ChangeOrigin( p0 ) ) );
		}

		//--------------------------------------------
		//U Changes Origin
		//--------------------------------------------
		public PointL ChangeOrigin( PointL p0 ) {
			return new PointL( X - p0.X, Y - p0.Y );
		}

		//--------------------------------------------
		//U InRange (Port-Port, Stbd-Stbd values)
		//--------------------------------------------
		public bool IsInRange( PointL p1, PointL p2, double presXY ) {
			// On each axis p1 and p2 may come in either order. The interval is widened by presXY
			// on both sides.
			bool bPort = ( p1.X - presXY <= X && X <= p2.X + presXY ) || ( p2.X - presXY <= X && X <= p1.X + presXY );
			bool bStbd = ( p1.Y - presXY <= Y && Y <= p2.Y + presXY ) || ( p2.Y - presXY <= Y && Y <= p1.Y + presXY );
			return ( bPort && bStbd );
		}

		//--------------------------------------------
		//U Gives grid of this point with point p0 (origin of grid), (dx,dy) grid intervals
		// kX and kY are returned
		// If p1 is given, then k is taken in between so that X0 + (k+1/2)*dX does not go out of [X1, X0] range
		//--------------------------------------------
		public PointL GetPointAtGrid( PointL P0, PointL dXY, PointL P1, out int kX, out int kY ) {	// Return point at node
			// Without P1 the point is its own limit, so exact hits always take the even-index
			// rule.
			if ( P1 == null ) P1 = this;
			kX = GetPointAtGridA( X, P0.X, dXY.X, P1.X );
			kY = GetPointAtGridA( Y, P0.Y, dXY.Y, P1.Y );
			return new PointL( P0.X + ( kX + 0.5 ) * dXY.X, P0.Y + ( kY + 0.5 ) * dXY.Y );
		}
		private static int GetPointAtGridA( double X, double X0, double dX0, double X1 ) {
			double d = ( X - X0 ) / dX0;
			int kX = (int)Math.Floor( d );
			// An exact hit on a grid line is ambiguous, so X1 picks the cell. With X0 = 0 and dX0
			// = 1, X = 3 gives d = 3. If X1 is NaN or equal to X, odd k drops to 2 and the centre
			// is 2.5. If X1 = 1, the value lies behind X along the grid, so k is 2. If X1 = 5, k
			// stays 3 and the centre is 3.5. Non-integer d, such as X = 2.4, always floors to 2.
			if ( kX == d ) {		// Naturally was kX -= 1, but check if it does not go out of X1
				if( double.IsNaN( X1 ) || X1 == X ) {
					if ( kX % 2 != 0 )	// Always keep k even (center of node 1.5 is at even number)
						kX -= 1;
				} else if ( ( X1 - X ) * dX0 < 0 ) {
					kX -= 1;
				}
			}
			return kX;
		}

		//--------------------------------------------
		//U Find slope
		//--------------------------------------------
		public double Slope( PointL p0 ) {
			// Equal X gives an infinite or NaN slope rather than an exception.
			return ( ( Y - p0.Y ) / ( X - p0.X ) );
		}
	};
}
