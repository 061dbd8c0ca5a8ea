/*
 * Static helpers over PointL arrays: copying, resizing, building from coordinate arrays or seeded
 * random values, inserting, deleting, removing duplicates, bounding and framing, sorting by
 * coordinate, grid generation and mid-point insertion. FramePoints pads the RangePoints bounding
 * box, and both GetThiessenPoly and TriangulationSweeplineFlip start from that frame, so their
 * polygons and triangles stay inside it. GetThiessenPoly gathers line intersections per central
 * point, filters them by distance and angle, orders them, removes duplicates with DeletePoints and
 * closes each polygon with AppendPoint. TriangulationSweeplineFlip walks the points in the index
 * order SortPoints gives, builds index triangles against a running boundary list, and passes them
 * to FlipTriangles, which rewrites the shared index array in place until a pass flips nothing.
 * CleanPoints and DeletePoints hand back the input array itself when nothing is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvnoMex
{
    public class PointL1D
    {
        /// <summary>
        /// Deep copy: each element is duplicated through PointL.Copy, so changing the result does
        /// not touch the source points.
        /// </summary>
        public static PointL[] Copy(PointL[] p)
        {
            PointL[] p0 = new PointL[p.Length];
            for (int k = 0; k < p.Length; k++) p0[k] = p[k].Copy();
            return p0;
        } // Copy
        /// <summary>
        /// Example: k1=2, k2=4 gives a 3-point array holding copies of p[2], p[3] and p[4].
        /// </summary>
        public static PointL[] Copy(PointL[] p, int k1, int k2) // k1 and k2 are both included
        {
            PointL[] p0 = new PointL[k2 - k1 + 1];
            for (int k = k1; k <= k2; k++) p0[k - k1] = p[k].Copy();
            return p0;
        } // Copy

        /// <summary>
        /// Copies min(nP1, p.Length) points; when growing, the extra slots keep the default PointL
        /// value, and when shrinking, trailing points are dropped.
        /// </summary>
        public static PointL[] ReDim(PointL[] p, int nP1)
        {
            PointL[] p0 = new PointL[nP1];
            int nP = nP1<p.Length?nP1:p.Length;
            for (int k = 0; k < nP; k++) p0[k] = p[k].Copy();
            return p0;
        } // ReDim
        /// <summary>
        /// Each point is written as "index:point", separated by ";", with a line break after every
        /// nPointsPerRow points except after the last; e.g. 3 points, 2 per row gives "0:a;1:b;"
        /// then a new line, then "2:c".
        /// </summary>
        public static string ToString(PointL[] p, string sDoubleFormat, int nPointsPerRow)
        {
            string s = "";
            for (int k = 0; k < p.Length; k++)
            {
                s += k.ToString() + ":" + p[k].ToString(sDoubleFormat);
                if (k < p.Length - 1) s += @";";
                if (k < p.Length - 1 && (k + 1) % nPointsPerRow == 0) s += Environment.NewLine;
            }
            return s;
        } // ToString
        /// <summary>
        /// The result length is the shorter of the two inputs; surplus values of the longer array
        /// are ignored.
        /// </summary>
        public static PointL[] GetPointLArray(float[] pX, float[] pY)
        {
            int nP = pX.Length < pY.Length ? pX.Length : pY.Length;
            PointL[] p = new PointL[nP];
            for (int k = 0; k < nP;k++ ) p[k] = new PointL(pX[k], pY[k]);
            return p;
        } // GetPointLArray
        public static PointL[] GetPointLArray(double[] pX, double[] pY)
        {
            int nP = pX.Length < pY.Length ? pX.Length : pY.Length;
            PointL[] p = new PointL[nP];
            for (int k = 0; k < nP; k++) p[k] = new PointL(pX[k], pY[k]);
            return p;
        } // GetPointLArray
        /// <summary>
        /// nP &lt;= 0 means "use every available pair"; otherwise nP is capped by both array
        /// lengths, e.g. nP=10 with lengths 7 and 5 gives 5 points.
        /// </summary>
        public static PointL[] GetPointLArray(float[] pX, float[] pY, int nP)
        {
            if (nP <= 0)
                nP = pX.Length < pY.Length ? pX.Length : pY.Length;
            else
                nP = new int[3] { nP, pX.Length, pY.Length }.Min();
            PointL[] p = new PointL[nP];
            for (int k = 0; k < nP; k++) p[k] = new PointL(pX[k], pY[k]);
            return p;
        } // GetPointLArray        

        /// <summary>
        /// Points lie uniformly in [xmin, xmax) x [ymin, ymax) before rounding to nDecimals.
        /// </summary>
        public static PointL[] GetPointLArray(double xmin,double xmax,double ymin,double ymax,int nP,int seed,int nDecimals)
        {
            double dx = xmax - xmin;
            double dy = ymax - ymin;

            double[] px = new double[nP];
            double[] py = new double[nP];
            // A fixed seed yields the same sequence on each call; X and Y are drawn alternately
            // from this one generator, so each coordinate depends on the other's draws.
            Random r = new Random(seed);
            for (int k=0;k<nP;k++)
            {
                px[k] = Math.Round(dx * r.NextDouble() + xmin,nDecimals);
                py[k] = Math.Round(dy * r.NextDouble() + ymin,nDecimals);
            }
            return GetPointLArray(px, py);
        } // GetPointLArray

        /// <summary>
        /// Inserts a copy of p0 so that it ends up at index k0; all other points are copied too.
        /// </summary>
        public static PointL[] AddPointL(PointL[] p, PointL p0, int k0)
        {
            int nP = p.Length;
            PointL[] p1 = new PointL[nP + 1];
            // Out-of-range positions are clamped rather than rejected: k0=-3 inserts at the front,
            // k0 > p.Length appends.
            if (k0 < 0) k0 = 0;
            else if (k0 > nP) k0 = nP;
            int k = 0;
            for (; k < k0; k++) p1[k] = p[k].Copy();
            p1[k0] = p0.Copy();
            k = k0;
            for (; k < nP; k++) p1[k + 1] = p[k].Copy();
            return p1;
        } // AddPointL

        /// <summary>
        /// Drops NaN points and any point that Equal matches, within presXY, to the last kept
        /// point, so only consecutive repeats go: A, A', B, A with A' near A keeps A, B, A.
        /// </summary>
        public static PointL[] CleanPoints(PointL[] p, double presXY) // Box filter
        {
            int nP = p.Length;
            int nPc = 0;
            bool[] okP = new bool[nP];
            int k = 0;
            // Leading NaN points are skipped to find the first point that can serve as the
            // comparison reference k.
            for (; k < nP && p[k].IsNaN(); k++) okP[k] = false;
            if (k < nP)
            {
                okP[k] = true; nPc++;
                for (int k1 = k + 1; k1 < nP; k1++)
                {
                    // Each candidate is compared only with the most recent kept point k, which
                    // moves forward whenever a point is kept.
                    if (p[k1].IsNaN())
                        okP[k1] = false;
                    else
                        okP[k1] = !p[k1].Equal(p[k], presXY);
                    if (okP[k1])
                    {
                        k = k1; nPc++;
                    }
                } // for
            }

            // When nothing was removed the input array is returned as is; otherwise kept points
            // are placed in a new array without calling Copy. An all-NaN input gives an empty
            // array.
            PointL[] ppp = p;
            if (nPc < nP)
            {
                ppp = new PointL[nPc];
                int k0 = 0;
                for (k = 0; k < nP; k++) if (okP[k]) { ppp[k0] = p[k]; k0++; }
            }
            return ppp;
        } // CleanPoints

        /// <summary>
        /// Same range rule as Copy(p, k1, k2), both ends included, but the elements are placed as
        /// they are instead of through PointL.Copy.
        /// </summary>
        public static PointL[] CopyPoints(PointL[] p, int k0, int k1)
        {
            int nP = k1 - k0 + 1;
            PointL[] p0 = new PointL[nP];
            for (int k = k0; k <= k1; k++) p0[k - k0] = p[k];
            return p0;
        } // CopyPoints

        /// <summary>
        /// Result is p0 followed by p1; the body matches AppendPoints.
        /// </summary>
        public static PointL[] ConcatePoints(PointL[] p0, PointL[] p1)
        {
            PointL[] p = new PointL[p0.Length + p1.Length];
            int k = 0;
            for (; k < p0.Length; k++) p[k] = p0[k];
            k = 0;
            for (; k < p1.Length; k++) p[p0.Length + k] = p1[k];
            return p;
        } // ConcatePoints

        public static PointL[] AppendPoint(PointL[] p0, PointL p1)
        {
            PointL[] p = new PointL[p0.Length + 1];
            for (int i = 0; i < p0.Length; i++) p[i] = p0[i];
            p[p0.Length] = p1;
            return p;
        } // AppendPoint

        public static PointL[] AppendPoints(PointL[] p0, PointL[] p1)
        {
            PointL[] p = new PointL[p0.Length + p1.Length];
            int k = 0;
            for (; k < p0.Length; k++) p[k] = p0[k];
            k = 0;
            for (; k < p1.Length; k++) p[p0.Length + k] = p1[k];
            return p;
        } // AppendPoints
        /// <summary>
        /// Removes index k0 and shifts later points one place left; the result is one shorter.
        /// </summary>
        public static PointL[] DeletePoint(PointL[] p0, int k0)
        {
            PointL[] p = new PointL[p0.Length - 1];
            int k = 0;
            for (; k < k0; k++) p[k] = p0[k];
            k = k0;
            for (; k < p0.Length - 1; k++) p[k] = p0[k + 1];
            return p;
        } // DeletePoint

        /// <summary>
        /// Unlike CleanPoints, each point is compared with every earlier point, not just its
        /// predecessor, so non-adjacent near-duplicates are also removed; the first occurrence is
        /// kept. Cost grows with the square of the length.
        /// </summary>
        public static PointL[] DeletePoints(PointL[] p, double presXY) // Elimina los puntos duplicados
        {
            // First pass counts survivors: p[0] always counts, and each later point adds one,
            // minus one if it matches any earlier point.
            int nPts = 1;
            for (int k = 1; k < p.Length; k++)
            {
                for (int j = 0; j < k; j++)
                    if (p[k].Equal(p[j], presXY))
                    {
                        nPts--;
                        // Setting j past k ends the inner loop, so a point with several earlier
                        // matches is subtracted only once.
                        j = k+1;
                    }
                nPts++;
            }
            // With no duplicates (including an empty input, where nPts stays 1) the original array
            // is returned.
            PointL[] p1 = p;
            if (nPts < p.Length)
            {
                p1 = new PointL[nPts];
                nPts = 0;
                p1[nPts] = p[0]; nPts++;
                for (int k = 1; k < p.Length; k++)
                {
                    Boolean okEq = false;
                    for (int j = 0; j < k; j++)
                        if (p[k].Equal(p[j], presXY)) { okEq = true; j = k+1; }
                    if (!okEq)
                    {
                        p1[nPts] = p[k]; nPts++;
                    }
                }
            }
            return p1;
        } // DeletePoints

        /// <summary>
        /// Returns four corners: [0]=(minX,minY), [1]=(maxX,maxY), [2]=(minX,maxY),
        /// [3]=(maxX,minY). Example: (1,5),(3,2) give (1,2),(3,5),(1,5),(3,2). For an empty input
        /// [0] keeps MaxValue and [1] MinValue.
        /// </summary>
        public static PointL[] RangePoints(PointL[] p)
        {
            PointL[] pRange = new PointL[4];
            // The start values make the first point replace both extremes.
            pRange[0] = new PointL(Double.MaxValue, Double.MaxValue);
            pRange[1] = new PointL(Double.MinValue, Double.MinValue);
            foreach (PointL p1 in p)
            {
                if (pRange[0].X > p1.X) pRange[0].X = p1.X;
                if (pRange[0].Y > p1.Y) pRange[0].Y = p1.Y;
                if (pRange[1].X < p1.X) pRange[1].X = p1.X;
                if (pRange[1].Y < p1.Y) pRange[1].Y = p1.Y;
            }
            pRange[2] = new PointL(pRange[0].X, pRange[1].Y);
            pRange[3] = new PointL(pRange[1].X, pRange[0].Y);
            return pRange;
        } // RangePoints

        // dXYmin is the minimum bounding box dimension, dXdYmin is the minimum ratio dX/Y (or its inverse)
        public static PointL[] FramePoints(PointL[] p,double dXYmin,double dXdYmin, double fZoom, int nPint)
        {
            // Example with x in 0..10, y in 0..0.2, dXYmin=1, dXdYmin=0.5, fZoom=0.1: dy is raised
            // to 1, then since 1/r=0.1 < 0.5 dy becomes 5; padding is 1 and 0.5, giving corners
            // (-1,-0.5), (11,0.7), (-1,0.7), (11,-0.5).
            PointL[] p1 = RangePoints(p);

            double dx = p1[1].X - p1[0].X;
            double dy = p1[1].Y - p1[0].Y; // naturally positive, because is the Range

            // Flooring each side at dXYmin keeps a collinear or single-point set from producing a
            // zero side, which would break the ratio below.
            if (dXYmin > dx) dx = dXYmin;
            if (dXYmin > dy) dy = dXYmin;

            // If the box is too narrow, it is widened to dy*dXdYmin; if too flat, it is heightened
            // to dx*dXdYmin; at most one of the two applies.
            double r = dx / dy;
            if (dXdYmin > r) dx = dy * dXdYmin;
            else if (dXdYmin > 1/r) dy = dx * dXdYmin;

            // The padding added on each side is fZoom times the adjusted size, so the final frame
            // spans the range plus twice that padding.
            dx = dx * fZoom; dy = dy * fZoom; // zoom factor for frame
            p1[0].X -= dx; p1[0].Y -= dy;
            p1[1].X += dx; p1[1].Y += dy;
            p1[2].X -= dx; p1[2].Y += dy;
            p1[3].X += dx; p1[3].Y -= dy;
            // Adds nPint evenly spaced points on each of the four sides, giving 4 + 4*nPint
            // points; with nPint=1 on a frame 12 wide, the top and bottom points sit 6 from the
            // left corners.
            if (nPint > 0)
            {
                PointL[] p2 = new PointL[nPint];
                PointL[] p3 = new PointL[nPint];
                PointL[] pGridX = new PointL[nPint]; // add some intermidiate points to frame for a better behaviour when computing Thiessen polys
                PointL[] pGridY = new PointL[nPint];
                // Dividing by nPint+1 keeps the added points strictly between the corners.
                double dx0 = (p1[1].X - p1[0].X) / (nPint+1);
                double dy0 = (p1[1].Y - p1[0].Y) / (nPint+1);
                for (int k = 0; k < nPint; k++)
                {
                    double dx1 = dx0 * (k + 1);
                    p2[k] = new PointL(p1[2].X + dx1, p1[2].Y);
                    p3[k] = new PointL(p1[0].X + dx1, p1[0].Y);
                    double dy1 = dy0 * (k + 1);
                    pGridY[k] = new PointL(p1[0].X, p1[0].Y + dy1);
                    pGridX[k] = new PointL(p1[3].X, p1[3].Y + dy1);
                }
                // Order after the corners: top edge, bottom edge, left edge, right edge, each
                // listed from left or from bottom.
                p1 = PointL1D.AppendPoints(p1, p2);
                p1 = PointL1D.AppendPoints(p1, p3);
                p1 = PointL1D.AppendPoints(p1, pGridY);
                p1 = PointL1D.AppendPoints(p1, pGridX);
            }
            return p1;
        } // FramePoints

        /// <summary>
        /// Sorts by X (or by Y), and with okDeepSort breaks ties on the other coordinate. kp
        /// receives the index permutation applied during the sort.
        /// </summary>
        public static PointL[] SortPoints(PointL[] p, bool okSortByX,bool okDeepSort, out int[] kp)
        {
            double[] vX = new double[p.Length];
            double[] vY = new double[p.Length];

            int k = 0;
            for (; k < p.Length; k++)
            {
                vX[k] = p[k].X;
                vY[k] = p[k].Y;
            }

            // kp starts from Math1D.Index and is permuted together with the sort keys, so each key
            // keeps its index.
            kp = Math1D.Index(p.Length);

            int n0,n1;
            double[] vX1, vY1;
            int[] kp1;

            if (okSortByX)
            {

                // Array.Sort is not stable, so without the deep sort the order among equal X
                // values is unspecified.
                Array.Sort(vX, kp);
                vY = Math1D.ReOrder(vY, kp);
                // Runs of exactly equal X (plain ==, not presXY) are re-sorted by Y. Example: X
                // [1,2,2,2,5] with Y [_,9,3,7,_] gives run 1..3 sorted to Y 3,7,9.
                if (okDeepSort)
                {
                    k = 0;
                    for (; k < p.Length - 1; k++)
                    {
                        n0 = 0;
                        n1 = k + 1;
                        // n0 counts how many entries after k share vX[k]; the run is k..k+n0.
                        for (; n1 < p.Length && vX[k] == vX[n1]; n1++) n0++;
                        if (n0 > 0)
                        {
                            // k jumps to the run's last index so the loop's k++ resumes at the
                            // next distinct value.
                            n1 = k + n0;
                            vY1 = Math1D.Copy(vY, k, n1);
                            kp1 = Math1D.Copy(kp, k, n1);
                            Array.Sort(vY1, kp1);
                            Math1D.Replace(vY, vY1, k);
                            Math1D.Replace(kp, kp1, k);
                            k = n1;
                        }
                    }
                } // if (okDeepSort)
            }
            else
            {
                // Mirror of the X branch with the roles of X and Y swapped.
                Array.Sort(vY, kp);
                vX = Math1D.ReOrder(vX, kp);
                if (okDeepSort)
                {
                    k = 0;
                    for (; k < p.Length - 1; k++)
                    {
                        n0 = 0;
                        n1 = k + 1;
                        for (; n1 < p.Length && vY[k] == vY[n1]; n1++) n0++;
                        if (n0 > 0)
                        {
                            n1 = k + n0;
                            vX1 = Math1D.Copy(vX, k, n1);
                            kp1 = Math1D.Copy(kp, k, n1);
                            Array.Sort(vX1, kp1);

                            Math1D.Replace(vX, vX1, k);
                            Math1D.Replace(kp, kp1, k);
                            k = n1;
                        }
                    }
                }
            }

            // Built from the sorted coordinate arrays, so the returned points are new objects.
            return PointL1D.GetPointLArray(vX, vY);
        } // SortPoints
        /// <summary>
        /// Produces (nx+1)*(ny+1) vertices, X in the outer loop, so the vertex (kx,ky) sits at
        /// index kx*(ny+1)+ky; nx=1, ny=2 gives 6 points, the first three with x=x0.
        /// </summary>
        public static PointL[] GenerateGridVertices(double x0, double dx, int nx, double y0, double dy, int ny)
        {
            PointL[] p = new PointL[(nx+1) * (ny+1)];
            int k1=0;
            for (int kx=0;kx<=nx;kx++)
                for (int ky = 0; ky<=ny; ky++)
                {
                    p[k1] = new PointL(x0 + kx * dx, y0 + ky * dy);
                    k1++;
                }
            return p;
        }






        // ========================================================================
        // ========================  THIESSEN =====================================
        // ========================================================================


        public static string GetThiessenPoly(PointL[] Pnt1, int kP1, int kP2,double presXY, double fZoom, ref PointL[][] TP)
        {
            // Computes Thiessen Polygons.
            bool okDebug = false;
            string sDebug = "";
            DateTime t0 = DateTime.Now;

            // Frame with minimum side 1, ratio at least 0.5 and padding fZoom; its corners bound
            // each polygon near the edge.
            PointL[] pF = FramePoints(Pnt1, 1, 0.5, fZoom, 0);

            // Edges as corner pairs: 0-2 left, 0-3 bottom, 1-2 top, 1-3 right.
            LineL[] lnFrame = new LineL[4]
                        {new LineL(pF[0],pF[2],presXY), new LineL(pF[0],pF[3],presXY),
                        new LineL(pF[1],pF[2],presXY),new LineL(pF[1],pF[3],presXY)};
            // nPnt is the largest possible neighbour count for one central point.
            int nPnt = Pnt1.Length - 1;
            double[] vD = new double[nPnt];
            int[] vI = new int[nPnt];
            LineL[] ln1 = new LineL[nPnt];
            // Capacity for one central point: pairwise intersections among nPnt lines plus four
            // frame hits per line plus the four corners; e.g. 5 points give 6+20=26.
            int nPp = ((nPnt - 1) * nPnt) / 2 + (nPnt + 1) * 4;
            PointL[] pP = new PointL[nPp];
            int[,] kP = new int[nPp, 2];
            bool[] okP = new bool[nPp];
            double[] dP = new double[nPp];
            // TP is filled only at indices kP1..kP2 inclusive, so it must be at least kP2+1 long;
            // pP, kP, okP and dP are reused, and nPp1 restarts at 0 per central point, so older
            // entries past nPp1 are never read.
            for (int k0 = kP1; k0 <= kP2; k0++)
            {
                PointL pn = new PointL(Pnt1[k0].X, Pnt1[k0].Y);
                int k1 = 0;
                vD = new double[nPnt]; vI = new int[nPnt]; // cut to k1 below, so made anew for each central point
                // Neighbours exclude the central point itself and any point Equal to it within
                // presXY.
                for (int j = 0; j < Pnt1.Length; j++)
                    if (k0 != j && !pn.Equal(Pnt1[j],presXY))
                    {
                        vI[k1] = j;
                        vD[k1] = Pnt1[k0].Distance(Pnt1[j]);
                        k1++;
                    }
                // Trim to the k1 neighbours found, then sort by distance so the nearest neighbours
                // come first.
                vI = Math1D.Copy(vI, 0, k1 - 1); vD = Math1D.Copy(vD, 0, k1 - 1);
                Array.Sort(vD, vI);
                int nPp1 = 0;
                if (okDebug) sDebug = sDebug + "Central point index= " + k0.ToString("0") + ", (X,Y)= (" + pn.X + "," + pn.Y + ") ------------------------------------------ " + Environment.NewLine;
                for (int k = 0; k < k1; k++)
                {
                    PointL pc = new PointL(Pnt1[vI[k]].X, Pnt1[vI[k]].Y);
                    if (okDebug) sDebug = sDebug + " Neighbor point index= " + vI[k].ToString("0") + ", (X,Y)= (" + pc.X + "," + pc.Y + ") => distance= " + vD[k] + Environment.NewLine;

                    // ln1[k] is built from the mean point p1 and the line ln10 through pn and pc;
                    // the debug text labels it the perpendicular line, the boundary between the
                    // two points.
                    LineL ln10 = new LineL(pn, pc,presXY);
                    if (okDebug) sDebug = sDebug + "  Line Eq (aY,aX,a0,ok)= (" + ln10.aY + "," + ln10.aX + "," + ln10.a0 + ")" + Environment.NewLine;
                    PointL p1 = new PointL(pn, pc);
                    if (okDebug) sDebug = sDebug + "  Mean Point (X,Y)= (" + p1.X + "," + p1.Y + ") " + Environment.NewLine;
                    ln1[k] = new LineL(p1, ln10);
                    if (okDebug) sDebug = sDebug + "  Perpendicular Line Index= " + k.ToString("0") + " Eq (aY,aX,a0,ok)= (" + ln1[k].aY + "," + ln1[k].aX + "," + ln1[k].a0 + ")" + Environment.NewLine;
                    int j = 0;
                    // Each new line is intersected with every earlier one; kP records the two line
                    // indices and okP whether the hit lies inside the frame.
                    for (; j < k; j++)
                    {
                        pP[nPp1] = ln1[k].IntersectionPointWith(ln1[j]);
                        // NaN results are not stored, so the slot is reused by the next
                        // intersection.
                        if (!double.IsNaN(pP[nPp1].X) && !double.IsNaN(pP[nPp1].Y))
                        {
                            kP[nPp1, 0] = k; kP[nPp1, 1] = j;
                            okP[nPp1] = (pP[nPp1].IsInRange(pF[0], pF[1],presXY));
                            dP[nPp1] = pn.Distance(pP[nPp1]);
                            if (okDebug)
                                sDebug = sDebug + "   Interception Point " + nPp1.ToString("0") +
                                    " between perpendicular lines " + kP[nPp1, 0] + "," + kP[nPp1, 1] + ", (X,Y)= (" + pP[nPp1].X + "," + pP[nPp1].Y + "), distance to center= " + dP[nPp1] + Environment.NewLine;
                                
                            nPp1++;
                        }
                    } // for j
                    j = 0;
                    // Frame hits are stored only when inside the frame, with -1 as the second line
                    // index.
                    for (; j < lnFrame.Length; j++)
                    {
                        pP[nPp1] = ln1[k].IntersectionPointWith(lnFrame[j]);
                        if (pP[nPp1].IsInRange(pF[0], pF[1],presXY))
                        {
                            kP[nPp1, 0] = k; kP[nPp1, 1] = -1;
                            okP[nPp1] = true;
                            dP[nPp1] = pn.Distance(pP[nPp1]);
                            if (okDebug)
                                sDebug = sDebug + "   Interception Point " + nPp1.ToString("0") +
                                    " of perpendicular line " + kP[nPp1, 0] + " with frame " + j.ToString("0") + ", (X,Y)= (" + pP[nPp1].X + "," + pP[nPp1].Y + "), distance to center= " + dP[nPp1] + Environment.NewLine;
                            nPp1++;
                        }
                    } // for j
                } // for k1

                // The four frame corners are always candidates (both line indices -1), so a
                // polygon touching the frame can take corners as vertices.
                PointL[] vPP = pF;
                foreach (var xp in vPP)
                {
                    pP[nPp1] = xp; kP[nPp1, 0] = -1; kP[nPp1, 1] = -1; okP[nPp1] = true; dP[nPp1] = pn.Distance(pP[nPp1]);
                    if (okDebug)
                        sDebug = sDebug + "Interception Point " + nPp1.ToString("0") +
                            " of frame lines, (X,Y)= (" + pP[nPp1].X + "," + pP[nPp1].Y + "), distance to center= " + dP[nPp1] + Environment.NewLine;
                    nPp1++;
                }
                
                double pi_2 = Math.PI / 2, pi_2k = (3 * Math.PI) / 2;
                // Candidates beyond any neighbour's boundary are dropped, leaving only points at
                // least as close to pn as to that neighbour.
                for (int kn = 0; kn < k1; kn++) // loop for exclding points below mid distances
                {
                    if (okDebug) sDebug = sDebug + "Excluding intersection points farter from perpendicular line " + kn.ToString("0") + " ..." + Environment.NewLine;
                    PointL pc = new PointL(Pnt1[vI[kn]].X, Pnt1[vI[kn]].Y);
                    // dMax is half the neighbour distance, i.e. the distance from pn to the
                    // boundary along the direction of pc.
                    double dMax = vD[kn] / 2;
                    for (int k = 0; k < nPp1; k++)
                    {
                        // Points created on line kn are skipped for kn, since they lie on that
                        // line and rounding could reject them.
                        if (okP[k] && kP[k, 0] != kn && kP[k, 1] != kn)
                        {
                            double theta = pP[k].Angle(pn, pc);  // Angle between central point and intersection points using pared points for filtering only dependent on angle not rho
                            // Only candidates on pc's side (angle within 90 degrees of it) can
                            // cross its boundary; others are left untouched.
                            if (theta < pi_2 || theta > pi_2k) // theta is restricted to -pi/2 and pi/2: filter for excluding ...
                            {
                                // Along a direction at angle theta the boundary lies
                                // dMax/cos(theta) from pn; e.g. dMax=2, theta=60 degrees gives a
                                // limit of 4, so a candidate at distance 5 is dropped and one at
                                // 3.9 kept.
                                double dP0 = dMax/Math.Cos(theta);
                                okP[k] = dP[k] <= dP0 + presXY;
                                if (okDebug && !okP[k]) sDebug = sDebug + " Interception Point " + k.ToString("0") +
                                           " excluded. di= " + dP[k] + " > dp= " + dP0 + Environment.NewLine;
                            }
                        }
                    } // for k
                } // for kn
                // k2 counts surviving candidates and sizes the vertex arrays.
                int k2 = 0;
                for (int k = 0; k < nPp1; k++) if (okP[k]) k2++;
                if (okDebug) sDebug = sDebug + "Remaining intersection points = " + k2.ToString("0") + Environment.NewLine;


                int[] vPn = new int[k2];
                double[] vPnTheta = new double[k2];
                int k3 = 0;
                // px is the reference passed to Angle with pn to give each vertex its polar angle.
                PointL px = new PointL(1, 0);  // Horizontal line through the central point for measuring polar angles in a trigonometric sense
                for (int k = 0; k < nPp1; k++) if (okP[k])
                    {
                        vPn[k3] = k;
                        vPnTheta[k3] = - pP[k].Angle(pn, px);
                        k3++;
                    }

                // Sorting indices by the negated angle puts the vertices in angular order around
                // pn.
                Array.Sort(vPnTheta, vPn);
                TP[k0] = new PointL[k2];
                k3 = 0;
                for (; k3 < k2; k3++)
                    TP[k0][k3] = new PointL(pP[vPn[k3]].X, pP[vPn[k3]].Y);
                
                // Several lines or a line and a corner can meet at one spot, so near-duplicate
                // vertices are removed before closing.
                TP[k0] = DeletePoints(TP[k0],presXY);
                if (okDebug) sDebug = sDebug + "After deleting duplicated points, number of Thiessen Polygon vertices = " + TP[k0].Length.ToString("0") + Environment.NewLine;
                // The closed polygon repeats its first vertex at the end.
                TP[k0] = AppendPoint(TP[k0], TP[k0][0]); // Close polygon                
            } // for k0

            // With okDebug false the returned string holds only this timing line.
            sDebug = sDebug + "Elapsed Time computing " + (kP2 - kP1 + 1).ToString("0") + " Thiessen Polygons= " + DateTime.Now.Subtract(t0).TotalSeconds.ToString("0.00") + " seconds.";
            return sDebug;
        } // GetThiessenPoly

        //   ==========================  DELAUNAY ==========================================
        public static string TriangulationSweeplineFlip(PointL[] P,double presXY, double fZoom, out  TriangleL[] T)
        {
            // Fewer than three points returns only an error message with T empty.
            T = new TriangleL[0];
            string s = "";
            if (P.Length < 3)
                s = "Error: Number of points = " + P.Length.ToString() + " has to be equal to or higher than 3";
            else
            {
                DateTime t0 = DateTime.Now;

                // Four frame corners are appended as extra points, so P1 indices from P.Length
                // upward refer to corners and the result also has triangles that use them.
                PointL[] F = FramePoints(P, 1, 0.5, fZoom, 0);
                PointL[] P1 = AppendPoints(P, F);

                // Only kp is kept: the sweep order by X, ties by Y; the sorted points returned are
                // discarded.
                PointL1D.SortPoints(P1, true, true, out int[] kp);
                // AEL holds P1 indices of the current boundary, starting from the first two points
                // in sweep order, and is rebuilt after each point.
                int[] AEL = new int[2] { kp[0], kp[1] };

                // Storage for at most P.Length*2+2 triangles.
                int[][] TI = new int[P.Length * 2 + 2][];
                int nT = 0;
                int k0;
                int kLpt, m, m1, n;
                for (k0 = 2; k0 < P1.Length; k0++)
                {
                    // Stops at the first kLpt whose successor in AEL is not below the new point in
                    // Y, or at the last pair when none is, so the new point joins AEL[kLpt] and
                    // AEL[kLpt+1].
                    for (kLpt = 0; kLpt < AEL.Length - 1 && P1[AEL[kLpt + 1]].Y < P1[kp[k0]].Y; kLpt++) ;
                    // new triangle with respect to the point to the left of P[k] 
                    TI[nT] = new int[3] { AEL[kLpt], kp[k0], AEL[kLpt + 1] };
                    nT++;
                    bool okMenor = false;
                    // Walks down AEL while the angle at AEL[m] between the new point and AEL[m+1]
                    // lies strictly between 0 and pi, adding one triangle per step; m1 tracks the
                    // lowest boundary point kept.
                    for (m = kLpt - 1, m1 = kLpt; !okMenor && m >= 0 && 0 < P1[AEL[m]].Angle(P1[kp[k0]], P1[AEL[m + 1]]) &&
                        P1[AEL[m]].Angle(P1[kp[k0]], P1[AEL[m + 1]]) < Math.PI; )
                    {
                        double ds = P1[kp[k0]].Distance(P1[AEL[m]]);
                        // Points after k0 are in X order, so once one is ds or more to the right
                        // of AEL[m], all later ones are too and the scan can stop.
                        for (int j = k0 + 1; j < P1.Length; j++)
                        {
                            // A later point below the new one and closer to AEL[m+1] than ds stops
                            // the walk, leaving that region to be triangulated when that point is
                            // swept.
                            if (P1[kp[j]].X - P1[AEL[m]].X >= ds) j = P1.Length;
                            else
                            {
                                if (P1[kp[j]].Y < P1[kp[k0]].Y)
                                {
                                    okMenor = P1[kp[j]].Distance(P1[AEL[m + 1]]) < ds;
                                    if (okMenor) j = P1.Length; // salimos
                                }
                            }
                        } // FOR J : MIENTRAS NO ENCONTREMOS UN TRIANGULO
                        // Each accepted triangle removes AEL[m+1] from the boundary, which m1=m
                        // records.
                        if (!okMenor)
                        {
                            TI[nT] = new int[3] { AEL[m], kp[k0], AEL[m + 1] };
                            nT++;
                            m1 = m;
                            m--;
                        }
                    } // for m
                    okMenor = false;
                    // Upward walk mirroring the lower one, using points above the new one and
                    // requiring an angle above pi at AEL[m+1]; n marks the first boundary point
                    // kept above.
                    for (m = kLpt + 1, n = m; !okMenor && m + 1 < AEL.Length && P1[AEL[m + 1]].Angle(P1[kp[k0]], P1[AEL[m]]) > Math.PI; )
                    {
                        double d = P1[kp[k0]].Distance(P1[AEL[m + 1]]);
                        for (int j = k0 + 1; j < P1.Length; j++)
                        {
                            if (P1[kp[j]].X - P1[AEL[m + 1]].X >= d) j = P1.Length;
                            else
                            {
                                if (P1[kp[j]].Y > P1[kp[k0]].Y)
                                {
                                    okMenor = P1[kp[j]].Distance(P1[AEL[m]]) < d;
                                    if (okMenor) j = P1.Length; // salimos
                                }
                            }
                        } // for j
                        // Each accepted triangle removes AEL[m] from the boundary, which n=m+1
                        // records.
                        if (!okMenor)
                        {
                            TI[nT] = new int[3] { AEL[m], kp[k0], AEL[m + 1] };
                            nT++;
                            n = m + 1;
                            m++;
                        }
                    } // for m

                    // Now we remove from AEL all the elements after m1 up to n (not included)
                    // and we add the added new point P1[k0]
                    int[] LP2 = new int[m1 + 1 + 1 + AEL.Length - n];
                    // New boundary is AEL[0..m1], the new point, then AEL[n..]; e.g.
                    // AEL=[a,b,c,d], kLpt=1, one lower triangle (m1=0, n=2) gives [a,new,c,d].
                    int j2 = 0;
                    for (int j = 0; j <= m1; j++) { LP2[j2] = AEL[j]; j2++; }
                    LP2[j2] = kp[k0]; j2++;
                    for (int j = n; j < AEL.Length; j++) { LP2[j2] = AEL[j]; j2++; }
                    AEL = LP2;
                } // for k0
                
                s = s + "Number of preliminary triangles found = " + nT.ToString() + Environment.NewLine;
                s = s + "Flipping triangles to increase the minimum angle ..." + Environment.NewLine;

                // FlipTriangles rewrites TI entries in place, so the TriangleL objects below
                // reflect the flipped triangles.
                s = s + FlipTriangles(P1, TI, nT, presXY);

                T = new TriangleL[nT];
                for (int i = 0; i < nT; i++)
                {
                    T[i] = new TriangleL(P1, TI[i], presXY);
                }
                s = s + "Elapsed Time computing " + nT.ToString("0") + " Delaunay Triangles= " + DateTime.Now.Subtract(t0).TotalSeconds.ToString("0.00") + " seconds.";
            }
            return s;
        } // TriangulationSweeplineFlip

        /// <summary>
        /// Repeats full passes over all triangle pairs until one pass flips nothing; the log gets
        /// one line per pass, the last always reporting 0.
        /// </summary>
        public static string FlipTriangles(PointL[] P, int[][] TI,int nT,double presXY)
        {
            string s = "";
            TriangleL[] T = new TriangleL[nT];
            for (int k = 0; k < nT; k++)
                T[k] = new TriangleL(P, TI[k][0], TI[k][1], TI[k][2],presXY);

            int nQ = nT * 2; // queue size
            int[] T0 = new int[nQ], T1 = new int[nQ];
            int[] pA = new int[nQ], pB = new int[nQ], pC = new int[nQ];
            int[] pA1 = new int[nQ];

            bool[] okQueue = new bool[nQ];

            // Starting at 1 forces the first pass.
            int nF = 1;
            int k1 = 0;
            while (nF > 0)
            {
                int nQ1 = 0; // nQ1 : Queue length 
                int[] p0 = new int[3];
                int[] p1 = new int[3];
                // Every pair sharing an edge is queued: pA and pB are the shared vertices, pC the
                // third vertex of j0 and pA1 the vertex of j1 opposite the edge.
                for (int j0 = 0; j0 < nT - 1; j0++)
                {
                    for (int j1 = j0 + 1; j1 < nT; j1++)
                    {
                        if (TriangleL.HaveCommonBase(TI[j0], TI[j1], ref p0, ref p1))
                        {
                            T0[nQ1] = j0; T1[nQ1] = j1;
                            pA[nQ1] = TI[j0][p0[0]]; pB[nQ1] = TI[j0][p0[1]];
                            pC[nQ1] = TI[j0][p0[2]];
                            pA1[nQ1] = TI[j1][p1[2]];
                            okQueue[nQ1] = TriangleL.ToBeFlipped(P[pA[nQ1]], P[pB[nQ1]], P[pC[nQ1]], P[pA1[nQ1]]);
                            nQ1++;
                        } // if
                    } // for j1
                } // for j0
                nF = 0; // number of flipping in this iteration
                for (int n0 = 0; n0 < nQ1; n0++)
                {
                    if (okQueue[n0])
                    {
                        // A flip replaces edge pA-pB with pC-pA1, giving triangles (pC,pA1,pA) and
                        // (pC,pA1,pB), which are written back into TI.
                        int d0 = pA[n0], d1 = pB[n0], d2 = pC[n0], d3 = pA1[n0];
                        pA[n0] = d2; pB[n0] = d3;
                        pC[n0] = d0; pA1[n0] = d1;
                        TI[T0[n0]] = new int[3] { pA[n0], pB[n0], pC[n0] };
                        TI[T1[n0]] = new int[3] { pA[n0], pB[n0], pA1[n0] };

                        okQueue[n0] = false; nF++;

                        // Other queued pairs that use either changed triangle now hold stale
                        // vertices, so they are cancelled for this pass and rechecked in the next.
                        for (int m0 = 0; m0 < nQ1; m0++)
                        {
                            if (m0 != n0 && okQueue[m0] &&
                                    (T0[m0] == T0[n0] || T0[m0] == T1[n0] ||
                                    T1[m0] == T0[n0] || T1[m0] == T1[n0])
                                )
                                okQueue[m0] = false;
                        } // for m0
                    } // if
                } // for n0
                k1++;
                s = s + "Iteration " + k1.ToString() +
                    ", Number of triangles flipped = " + nF.ToString() + Environment.NewLine;
            } // while

            return s;
        } // FlipTriangles

        /// <summary>
        /// Brute-force closest pair over the first nP points; with equal distances the first pair
        /// found wins because the test is strictly less.
        /// </summary>
        public static PointL CentroidClosestPoints(PointL[] P, int nP, out int kP1, out int kP2)
        {
            PointL p = new PointL();
            double dMin = double.MaxValue;
            kP1 = 0; kP2 = 0;
            if (nP > 1)
            {
                // All pairs are checked, so cost grows with the square of nP.
                for (int k0 = 0; k0 < nP - 1; k0++)
                    for (int k1 = k0 + 1; k1 < nP; k1++)
                    {
                        double d = P[k0].Distance(P[k1]);
                        if (d < dMin) { dMin = d; kP1 = k0; kP2 = k1; }
                    }
                // The returned point is built from the two closest points, the same two-point
                // constructor GetThiessenPoly labels as the mean point. For nP <= 1 a default
                // PointL comes back with both indices 0.
                p = new PointL(P[kP1], P[kP2]);
            }
            return p;
        } // CentroidClosestPoints
        /// <summary>
        /// Ends use the slope between the point and its single neighbour; inner points use the
        /// slope between their two neighbours, skipping the point itself. Fewer than two points
        /// give all zeros.
        /// </summary>
        public static double[] GetDerivativesAtPoints(PointL[] P)
        {
            int nP = P.Length;
            double[] m = new double[nP];
            if (nP > 1)
            {
                m[0] = P[1].Slope(P[0]);
                for (int k = 1; k < nP - 1; k++)
                    m[k] = P[k + 1].Slope(P[k - 1]);
                m[nP - 1] = P[nP - 1].Slope(P[nP - 2]);
            }
            return m;
        } // GetDerivativesAtPoints
        /// <summary>
        /// Returns 2n-1 points: originals at even indices, new points at odd indices, x at each
        /// interval's midpoint.
        /// </summary>
        public static PointL[] InsertMidPoints(PointL[] P)
        {
            int nP = P.Length;
            if (nP < 2) return Copy(P);

            // Fewer than two points means no interval, so a copy is returned.
            int nPts = (nP * 2) - 1;
            PointL[] P1 = new PointL[nPts];
            double[] m = GetDerivativesAtPoints(P);
            for (int k = 0; k < nP - 1; k++)
            {
                P1[2 * k] = P[k].Copy();
                double x = (P[k].X + P[k + 1].X) / 2;
                double dx = (P[k + 1].X - P[k].X) / 2;
                // m1 is the chord slope of the interval; it uses a plain difference quotient,
                // independent of Slope.
                double m1 = (P[k + 1].Y - P[k].Y) / (P[k + 1].X - P[k].X);
                // y1 steps half the interval from the left point using the mean of the left slope
                // and the chord; y2 steps back from the right point using the chord and the right
                // slope.
                double y1 = P[k].Y + (dx * (m[k] + m1)) / 2;
                double y2 = P[k + 1].Y - (dx * (m1 + m[k + 1])) / 2;
                // The average of both estimates is used; e.g. (0,0),(2,2) with end slopes 1 give
                // y1=y2=1, so the new point is (1,1), and collinear data get the plain midpoint.
                P1[2 * k + 1] = new PointL(x, (y1 + y2) / 2);
            }
            P1[nPts - 1] = P[nP - 1].Copy();
            return P1;
        } // InsertMidPoints

    } // class PointL1D
} // namespace EvnoMex
