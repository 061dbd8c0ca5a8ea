/*
 * Represents a 2D line by the coefficients of aY*y + aX*x + a0 = 0, with NaN coefficients marking
 * an undefined line. Constructors build it from two points, through a point perpendicular to
 * another line, or by least squares. The two-point and least-squares constructors then call
 * Normalize so that the larger-magnitude direction coefficient becomes 1. The other methods solve
 * for one coordinate, intersect two lines, and test or measure a point against the line.
 */
using System;

namespace EvnoMex
{
    public class LineL
    {
        public double aY, aX, a0;

        /// <summary>
        /// Every coefficient starts as NaN, so IsNaN is true until the fields are set.
        /// </summary>
        public LineL()
        {
            this.aY = double.NaN;
            this.aX = double.NaN;
            this.a0 = double.NaN;
        }

        public LineL(PointL p1, PointL p2, double presXY)
        {
            // NaN inputs, or points equal within presXY, give an undefined line.
            if (p1.IsNaN() || p2.IsNaN() || p1.Equal(p2, presXY))
            {
                this.aY = double.NaN;
                this.aX = double.NaN;
                this.a0 = double.NaN;
            }
            else
            {
                bool equalX = p1.X == p2.X;
                bool equalY = p1.Y == p2.Y;
                if (equalX && equalY)
                {
                    aY = 1;
                    aX = -1;
                }
                else if (equalX)
                {
                    aY = 0;
                    aX = 1;
                }
                else if (equalY)
                {
                    aY = 1;
                    aX = 0;
                }
                else
                {
                    aY = 1;
                    // Example: p1=(0,1) and p2=(2,5) give aX=-2 and a0=-1, i.e. y-2x-1=0.
                    // Normalize then divides by -2, leaving -0.5y + x + 0.5 = 0.
                    aX = -(p1.Y - p2.Y) / (p1.X - p2.X);
                }
                // a0 makes p1 satisfy the equation. Equal X, for instance, gives aY=0, aX=1,
                // a0=-x, a vertical line.
                this.a0 = -aY * p1.Y - aX * p1.X;
                Normalize();
            }
        }

        /// <summary>
        /// Same construction without the NaN and equality guard. Coincident points fall into the
        /// first branch and give a slope-1 line through that point.
        /// </summary>
        public LineL(double x1, double y1, double x2, double y2, double presXY)
        {
            bool equalX = x1 == x2;
            bool equalY = y1 == y2;
            if (equalX && equalY)
            {
                aY = 1;
                aX = -1;
            }
            else if (equalX)
            {
                aY = 0;
                aX = 1;
            }
            else if (equalY)
            {
                aY = 1;
                aX = 0;
            }
            else
            {
                aY = 1;
                aX = -(y1 - y2) / (x1 - x2);
            }
            this.a0 = -aY * y1 - aX * x1;
            Normalize();
        }

        /// <summary>
        /// Swapping the direction coefficients gives the perpendicular through p0. For example,
        /// horizontal aY=1, aX=0 becomes aY=0, aX=-1, a0=p0.X, i.e. x = p0.X. The result is not
        /// normalized.
        /// </summary>
        public LineL(PointL p0, LineL lE0)
        {
            aY = lE0.aX;
            aX = -lE0.aY;
            a0 = -aY * p0.Y - aX * p0.X;
        }


        public LineL(PointL[] p)  // = LeastSquares
        {
            int np = p.Length;
            double sX = 0;
            double sY = 0;
            double sX2 = 0;
            double sY2 = 0;
            double sXY = 0;
            for (int k = 0; k < np; k++)
            {
                sX += p[k].X;
                sY += p[k].Y;
                sX2 += p[k].X * p[k].X;
                sY2 += p[k].Y * p[k].Y;
                sXY += p[k].X * p[k].Y;
            }
            // An empty array gives 0/0 means and all-NaN coefficients. A single point makes both
            // spreads zero and every coefficient 0.
            double mX = sX / np;
            double mY = sY / np;
            double Qxx = sX2 - sX * mX;
            double Qyy = sY2 - sY * mY;
            // Fits along the axis of wider spread. If x varies more, aX takes the centred cross
            // sum and aY takes -Qxx, a slope of Sxy/Qxx; otherwise x is fitted against y. a0 then
            // puts the centroid (mX, mY) on the line.
            if (Math.Abs(Qxx) > Math.Abs(Qyy))
            {
                aX = sXY - sX * mY;
                aY = -Qxx;
            }
            else
            {
                aY = sXY - sY * mX;
                aX = -Qyy;
            }
            a0 = -aY * mY - aX * mX;
            Normalize();
        }

        public LineL Copy()
        {
            return new LineL() { aY = this.aY, aX = this.aX, a0 = this.a0 };
        }

        public void Normalize()
        {
            // Dividing by the signed larger coefficient makes that coefficient exactly 1, with
            // ties going to aY. When both are 0, nothing changes.
            double m = Math.Abs(aX) > Math.Abs(aY) ? aX : aY;
            if (m != 0)
            {
                aY /= m;
                aX /= m;
                a0 /= m;
            }
        }

        public bool IsNaN()
        {
            return double.IsNaN(a0) || double.IsNaN(aX) || double.IsNaN(aY);
        }

        public double GetXgivenY(double y)
        {
            // Returns NaN for a horizontal line (aX 0), which has no single x; GetYgivenX likewise
            // returns NaN for a vertical line.
            return this.aX != 0 ? -(aY * y + a0) / aX : double.NaN;
        }

        public double GetYgivenX(double x)
        {
            return this.aY != 0 ? -(aX * x + a0) / aY : double.NaN;
        }

        /// <summary>
        /// The first four branches handle a horizontal or vertical line by solving it directly and
        /// substituting into the other. Otherwise the determinant lE0.aY*aX - aY*lE0.aX is checked.
        /// Parallel or degenerate lines fall through and return the point as new PointL() left it.
        /// </summary>
        public PointL IntersectionPointWith(LineL lE0)
        {
            PointL p = new PointL();
            if (aX == 0 && aY != 0 && lE0.aX != 0)
            {
                p.Y = -a0 / aY;
                p.X = -(lE0.aY * p.Y + lE0.a0) / lE0.aX;
            }
            else if (lE0.aX == 0 && lE0.aY != 0 && aX != 0)
            {
                p.Y = -lE0.a0 / lE0.aY;
                p.X = -(aY * p.Y + a0) / aX;
            }
            else if (aY == 0 && aX != 0 && lE0.aY != 0)
            {
                p.X = -a0 / aX;
                p.Y = -(lE0.aX * p.X + lE0.a0) / lE0.aY;
            }
            else if (lE0.aY == 0 && lE0.aX != 0 && aY != 0)
            {
                p.X = -lE0.a0 / lE0.aX;
                p.Y = -(aX * p.X + a0) / aY;
            }
            else if (lE0.aY * aX - aY * lE0.aX != 0)
            {
                // Eliminates y by cross-multiplying and then back-substitutes; the second branch
                // eliminates x when one of the aY coefficients is zero.
                if (lE0.aY != 0 && aY != 0)
                {
                    p.X = -(lE0.aY * a0 - aY * lE0.a0) / (lE0.aY * aX - aY * lE0.aX);
                    p.Y = -(aX * p.X + a0) / aY;
                }
                else if (lE0.aX != 0 && aX != 0)
                {
                    p.Y = -(lE0.aX * a0 - aX * lE0.a0) / (lE0.aX * aY - aX * lE0.aY);
                    p.X = -(aY * p.Y + a0) / aX;
                }
            }
            return p;
        }

        /// <summary>
        /// Solves the equation for the coordinate with the larger coefficient and compares the
        /// point's coordinate to it, so presXY bounds a gap along an axis rather than the
        /// perpendicular distance. All-zero direction coefficients compare |a0| with presXY
        /// instead.
        /// </summary>
        public bool IsPointOnLine(PointL p0, double presXY)
        {
            bool ok = !p0.IsNaN() && !IsNaN();
            if (ok)
            {
                if (aX == 0 && aY == 0)
                    ok = Math.Abs(a0) <= presXY;
                else if (Math.Abs(aX) < Math.Abs(aY))
                    ok = Math.Abs(p0.Y + ((aX * p0.X + a0) / aY)) <= presXY;
                else
                    ok = Math.Abs(p0.X + ((aY * p0.Y + a0) / aX)) <= presXY;
            }
            return ok;
        }

        /// <summary>
        /// Perpendicular distance |aY*y + aX*x + a0| / sqrt(aY² + aX²). When aY and aX are both
        /// zero, the divisor is zero.
        /// </summary>
        public double DistanceToPoint(PointL p0)
        {
            return Math.Abs(aY * p0.Y + aX * p0.X + a0) / Math.Sqrt(aY * aY + aX * aX);
        }
    }
}
