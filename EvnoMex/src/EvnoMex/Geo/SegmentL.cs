/*
 * Models a 2D line segment between P1 and P2 and answers geometric queries on it: whether a point
 * lies on it within a tolerance, position along it, intersection with another segment, closest
 * point, rotated or perpendicular direction, and sampling onto a regular grid. The constructor
 * derives the unit direction V12, the length D12 and the supporting line LE once, and the queries
 * read those fields, so assigning P1 or P2 afterwards leaves them stale. A point with NaN
 * coordinates is the "no result" value passed between IsPointOnSegment, Distance and
 * IntersectionPointWith.
 */
using System;

namespace EvnoMex
{
    public class SegmentL
    {
        public PointL P1;
        public PointL P2;
        public LineL LE;
        /// <summary>
        /// Unit direction from P1 to P2; it stays a default PointL when the segment has zero
        /// length.
        /// </summary>
        public PointL V12;
        public double D12;


        public SegmentL()
        {
            P1 = new PointL();
            P2 = new PointL();
            LE = new LineL();
            V12 = new PointL();
            D12 = 0.0;
        }

        /// <summary>
        /// A zero-length segment skips the line and direction so nothing is divided by D12; for
        /// example (0,0)-(3,4) gives D12=5 and V12=(0.6,0.8).
        /// </summary>
        public SegmentL(PointL p10, PointL p20, double presXY)
        {
            P1 = p10;
            P2 = p20;
            D12 = p10.Distance(p20);
            if (D12 > 0.0)
            {
                LE = new LineL(p10, p20, presXY);
                V12 = new PointL(p20.X - p10.X, p20.Y - p10.Y);
                V12.X = V12.X / D12;
                V12.Y = V12.Y / D12;
            }
            else
            {
                LE = new LineL();
                V12 = new PointL();
            }
        }

        /// <summary>
        /// Each part is taken through its own Copy, so the result does not hold the same point and
        /// line objects as this segment.
        /// </summary>
        public SegmentL Copy()
        {
            SegmentL S = new SegmentL();
            S.P1 = P1.Copy();
            S.P2 = P2.Copy();
            S.LE = LE.Copy();
            S.V12 = V12.Copy();
            S.D12 = D12;
            return S;
        }

        public string ToString(string sDoubleFormat)
        {
            return P1.ToString(sDoubleFormat) + "-" + P2.ToString(sDoubleFormat);
        }

        /// <summary>
        /// On success, d is the position of p0 measured from P1 toward P2 (0 at P1, D12 at P2); on
        /// failure it is NaN.
        /// </summary>
        public bool IsPointOnSegment(PointL p0, double presXY, out double d)
        {
            bool okV = !double.IsNaN(p0.X) && !double.IsNaN(p0.Y);
            d = double.NaN;
            if (okV)
            {
                // A segment no longer than the tolerance is treated as a single point, so p0 must
                // match one of the endpoints.
                if (D12 <= presXY)
                {
                    okV = P1.Equal(p0, presXY) || P2.Equal(p0, presXY);
                    if (okV) d = 0.0;
                }
                else
                {
                    okV = p0.IsInRange(P1, P2, presXY);
                    if (okV)
                    {
                        d = Distance(p0, presXY);
                        // The range check rejects points on the supporting line that lie beyond
                        // either end, allowing presXY of overshoot past P2.
                        okV = 0.0 <= d && d <= D12 + presXY;
                    }
                }
            }
            return okV;
        }

        public double Distance(PointL p0, double presXY)
        {
            double d = double.NaN;
            if (D12 > 0.0)
            {
                if (LE.IsPointOnLine(p0, presXY))
                    d = Math.Abs(V12.X) < Math.Abs(V12.Y) ? (p0.Y - P1.Y) / V12.Y : (p0.X - P1.X) / V12.X;
            }
            return d;
        }

        public PointL IntersectionPointWith(SegmentL SE0, double presXY)
        {
            // The infinite lines are intersected first, and the result is kept only if it also
            // falls within both segments.
            PointL P = LE.IntersectionPointWith(SE0.LE);
            if (!double.IsNaN(P.X) && !double.IsNaN(P.Y))
            {
                double d;
                if (!IsPointOnSegment(P, presXY, out d) || !SE0.IsPointOnSegment(P, presXY, out d))
                {
                    P.Y = double.NaN;
                    P.X = double.NaN;
                }
            }
            return P;
        }

        public PointL GetPointAtDistance(double d)
        {
            // Inverse of Distance: d is measured from P1 in the units of the coordinates, and
            // negative or over-length values extend past the ends.
            return new PointL(P1.X + V12.X * d, P1.Y + V12.Y * d);
        }

        /// <summary>
        /// Rotates the unit direction by tita radians, counterclockwise for positive tita in a y-up
        /// frame.
        /// </summary>
        public PointL GetRotatedVector(double tita)
        {
            PointL V = new PointL();
            double cosTita = Math.Cos(tita);
            double senTita = Math.Sin(tita);
            V.X = V12.X * cosTita - V12.Y * senTita;
            V.Y = V12.X * senTita + V12.Y * cosTita;
            return V;
        }

        public PointL GetPerpendicularVector(bool okClockwise)
        {
            // With V12=(1,0), false gives (0,1) (a quarter turn counterclockwise) and true gives
            // (0,-1).
            int sign = okClockwise ? -1 : 1;
            return new PointL(-sign * V12.Y, sign * V12.X);
        }

        public double Angle(PointL P)
        {
            return P.Angle(P1, P2);
        }

        /// <summary>
        /// Snaps the segment to the grid of origin P0 and spacing dXY, returning one snapped point
        /// per step along the axis with the larger index span, with grid indices in kX and kY. When
        /// okFirstEq0 is false the first point is left out so that consecutive segments do not
        /// repeat their shared vertex.
        /// </summary>
        public PointL[] GetPointsAtGrid(PointL P0, PointL dXY,
            bool okFirstEq0, out int[] kX, out int[] kY)
        {
            int kX1, kY1, kX2, kY2;
            PointL P1g = P1.GetPointAtGrid(P0, dXY, P2, out kX1, out kY1);
            PointL P2g = P2.GetPointAtGrid(P0, dXY, P1, out kX2, out kY2);
            int difX = kX2 > kX1 ? kX2 - kX1 : kX1 - kX2;
            int difY = kY2 > kY1 ? kY2 - kY1 : kY1 - kY2;
            // Point count is the larger index span plus one; for indices (2,5) to (6,7) it is
            // max(4,2)+1=5.
            int num_pt = difX > difY ? difX : difY;
            bool okXeqX = (num_pt == difX);
            bool okYeqY = (num_pt == difY);
            num_pt++;
            int iFirst = okFirstEq0 ? 0 : 1;
            PointL[] Pg = new PointL[num_pt - iFirst];
            kX = new int[num_pt - iFirst];
            kY = new int[num_pt - iFirst];
            if (num_pt-iFirst>0)
            {
                Pg[num_pt - iFirst - 1] = P2g;
                kX[num_pt - iFirst - 1] = kX2;
                kY[num_pt - iFirst - 1] = kY2;
                // The segment is sampled at num_pt-1 equal steps, and each sample is snapped
                // separately.
                double Vdx = (P2.X - P1.X) / (num_pt - 1);
                double Vdy = (P2.Y - P1.Y) / (num_pt - 1);
                int addX = kX1 < kX[num_pt - iFirst - 1] ? 1 : -1;
                int addY = kY1 < kY[num_pt - iFirst - 1] ? 1 : -1;
                if (okFirstEq0)
                {
                    Pg[0] = P1g;
                    kX[0] = kX1;
                    kY[0] = kY1; 
                }
                else
                {
                    PointL P = new PointL(P1.X + Vdx * 1.0, P1.Y + Vdy * 1.0);
                    Pg[0] = P.GetPointAtGrid(P0, dXY, P2, out kX[0], out kY[0]);
                }
                for (int i = 1 + iFirst; i < num_pt - 1; i++)
                {
                    PointL P = new PointL(P1.X + Vdx * i, P1.Y + Vdy * i);
                    Pg[i - iFirst] = P.GetPointAtGrid(P0, dXY, P2, out kX[i - iFirst], out kY[i - iFirst]);
                    // Along the dominant axis the index is forced to step by exactly one from the
                    // previous point, so in the example above kX runs 2,3,4,5,6 whatever the
                    // snapping gave.
                    if (okXeqX) kX[i - iFirst] = kX[i - iFirst-1] + addX;
                    if (okYeqY) kY[i - iFirst] = kY[i - iFirst-1] + addY;
                }
            }
            return Pg;
        }

        /// <summary>
        /// Same sampling as GetPointsAtGrid, but both endpoints are always included and snapped
        /// indices are kept as returned; when both ends snap to one cell, only P1's cell is
        /// returned.
        /// </summary>
        public PointL[] GetPointsAtGridSimple(PointL P0, PointL dXY, out int[] kX, out int[] kY)
        {
            int kX1, kY1, kX2, kY2;
            PointL P1g = P1.GetPointAtGrid(P0, dXY, P2, out kX1, out kY1);
            PointL P2g = P2.GetPointAtGrid(P0, dXY, P1, out kX2, out kY2);
            int difX = kX2 > kX1 ? kX2 - kX1 : kX1 - kX2;
            int difY = kY2 > kY1 ? kY2 - kY1 : kY1 - kY2;
            int num_pt = difX > difY ? difX : difY;
            num_pt++;
            PointL[] Pg = new PointL[num_pt ];
            kX = new int[num_pt];
            kY = new int[num_pt];
            Pg [0] = P1g;
            kX [0] = kX1;
            kY [0] = kY1;
            if (num_pt > 1)
            {
                Pg[num_pt - 1] = P2g;
                kX[num_pt - 1] = kX2;
                kY[num_pt - 1] = kY2;
                double Vdx = (P2.X - P1.X) / (num_pt - 1);
                double Vdy = (P2.Y - P1.Y) / (num_pt - 1);
                for (int i = 1 ; i < num_pt - 1 ; i++)
                {
                    PointL P = new PointL(P1.X + Vdx * i, P1.Y + Vdy * i);
                    Pg[i] = P.GetPointAtGrid(P0, dXY, P2, out kX[i], out kY[i]);
                }
            }
            return Pg;
        }

        /// <summary>
        /// Intermediate points are not snapped through GetPointAtGrid; their indices come straight
        /// from the coordinates and their positions are offset from P1's snapped point.
        /// </summary>
        public PointL[] GetPointsAtGridSimple2(PointL P0, PointL dXY, bool firstSeg, out int[] kX, out int[] kY)
        {
            int kX1, kY1, kX2, kY2;
            PointL P1g = P1.GetPointAtGrid(P0, dXY, P2, out kX1, out kY1);
            PointL P2g = P2.GetPointAtGrid(P0, dXY, P1, out kX2, out kY2);
            int difX = kX2 > kX1 ? kX2 - kX1 : kX1 - kX2;
            int difY = kY2 > kY1 ? kY2 - kY1 : kY1 - kY2;
            int num_pt = difX > difY ? difX : difY;
            num_pt++;
            int iFirst = firstSeg? 0:1;
            PointL[] Pg = new PointL[num_pt - iFirst];
            kX = new int[num_pt - iFirst];
            kY = new int[num_pt - iFirst];
            if ( num_pt - iFirst > 0 )
            {
                Pg[num_pt - 1 - iFirst] = P2g;
                kX[num_pt - 1 - iFirst] = kX2;
                kY[num_pt - 1 - iFirst] = kY2;
                if (firstSeg)
                {
                    Pg[0] = P1g;
                    kX[0] = kX1;
                    kY[0] = kY1;
                }
                double Vdx = (P2.X - P1.X) / (num_pt - 1);
                double Vdy = (P2.Y - P1.Y) / (num_pt - 1);
                // Array slot i holds sample step i+iFirst, so when firstSeg is false slot 0 is the
                // first interior sample.
                for (int i = 1 - iFirst; i < num_pt - 1 - iFirst; i++)
                {
                    // The int cast drops the fractional part of the offset measured in grid cells,
                    // which gives the cell index.
                    int xx = (int)( (P1.X + Vdx * (i+iFirst) - P0.X) / dXY.X );
                    int yy = (int)( (P1.Y + Vdy * (i+iFirst) - P0.Y) / dXY.Y );
                    kX[i] = xx;
                    kY[i] = yy;
                    Pg[i] = new PointL(P1g.X + (xx-kX1)*dXY.X,P1g.Y + (yy-kY1)*dXY.Y);
                }
            }
            return Pg;
        }
        /// <summary>
        /// Returns the foot of the perpendicular from P0 when it falls within the segment, with
        /// okInternal true; otherwise the nearer endpoint, or a copy of P1 when the segment has
        /// zero length.
        /// </summary>
        public PointL GetClosestPointToPoint(PointL P0, double presXY, out bool okInternal)
        {
            PointL P = P1.Copy();
            okInternal = false;
            if (D12 > 0)
            {
                double d1 = P1.Distance(P0);
                double d2 = P2.Distance(P0);
                double d = d2;
                // P becomes the nearer endpoint and d the farther endpoint's distance, which is at
                // least the distance from P0 to the line.
                if (d1 > d2)
                {
                    P = P2.Copy();
                    d = d1;
                }
                // The perpendicular through P0 spans d on each side, so it is long enough to reach
                // the segment's line.
                PointL V = GetRotatedVector(Math.PI / 2.0);
                PointL P1d = new PointL(P0.X + V.X * d, P0.Y + V.Y * d);
                PointL P2d = new PointL(P0.X - V.X * d, P0.Y - V.Y * d);
                SegmentL Sd = new SegmentL(P1d, P2d, presXY);
                PointL Pi = IntersectionPointWith(Sd, presXY);
                double dd;
                okInternal = IsPointOnSegment(Pi, presXY, out dd);
                if (okInternal) P = Pi;
            }
            return P;
        }

        /// <summary>
        /// Outside the y range of the endpoints the result is NaN, even if the infinite line has an
        /// x there.
        /// </summary>
        public double GetXgivenY(double y)
        {
            double ymin, ymax;
            if (P1.Y < P2.Y)
            {
                ymin = P1.Y;
                ymax = P2.Y;
            }
            else
            {
                ymin = P2.Y;
                ymax = P1.Y;
            }
            return ymin <= y && y <= ymax ? LE.GetXgivenY(y) : double.NaN;
        }

        public double GetYgivenX(double x)
        {
            double xmin, xmax;
            if (P1.X < P2.X)
            {
                xmin = P1.X;
                xmax = P2.X;
            }
            else
            {
                xmin = P2.X;
                xmax = P1.X;
            }
            return xmin <= x && x <= xmax ? LE.GetYgivenX(x) : double.NaN;
        }
        /// <summary>
        /// Uses the full, unnormalised direction vectors, so the result scales with both lengths.
        /// </summary>
        public double DotProduct(SegmentL S)
        {
            return (P2.X - P1.X) * (S.P2.X - S.P1.X) + (P2.Y - P1.Y) * (S.P2.Y - S.P1.Y);
        }

        /// <summary>
        /// Sign shows the turn from this segment's direction to S's: positive means
        /// counterclockwise in a y-up frame, and zero means parallel.
        /// </summary>
        public double CrossProduct(SegmentL S)
        {
            return (P2.X - P1.X) * (S.P2.Y - S.P1.Y) - (P2.Y - P1.Y) * (S.P2.X - S.P1.X);
        }
    }
}
