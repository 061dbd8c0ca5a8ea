/*
 * Checks Delaunay triangulation and Thiessen polygons from PointL1D on points whose answers are
 * known. The triangulation test keeps only triangles on the given points and checks the fan around
 * the inner point and the empty-circumcircle rule. The Thiessen test uses a 3 by 3 grid, whose
 * centre cell is a square, also with a duplicated point, and checks the frame points added around
 * a box.
 */
using System.Linq;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class TriangulationTests
    {
        [Fact]
        public void DelaunayTrianglesOfARectangleAndAnInnerPoint()
        {
            PointL[] P = { new PointL(0, 0), new PointL(4, 0), new PointL(4, 3), new PointL(0, 3), new PointL(1.5, 1.2) };
            TriangleL[] T;
            PointL1D.TriangulationSweeplineFlip(P, 1e-6, 1.2, out T);
            // triangles on the given points only (the others use the frame's corners): the fan around the inner point
            string[] inner = T.Where(t => t.KP.All(k => k < P.Length)).Select(t => string.Join(",", t.KP.OrderBy(k => k))).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "0,1,4", "0,3,4", "1,2,4", "2,3,4" }, inner);
            foreach (TriangleL t in T.Where(t => t.KP.All(k => k < P.Length)))
            {
                PointL a = t.S[0].P1, b = t.S[1].P1, c = t.S[2].P1;
                // The circumcentre formula; d is twice the signed area, nonzero for any real
                // triangle.
                double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
                PointL o = new PointL(((a.X * a.X + a.Y * a.Y) * (b.Y - c.Y) + (b.X * b.X + b.Y * b.Y) * (c.Y - a.Y) + (c.X * c.X + c.Y * c.Y) * (a.Y - b.Y)) / d,
                                      ((a.X * a.X + a.Y * a.Y) * (c.X - b.X) + (b.X * b.X + b.Y * b.Y) * (a.X - c.X) + (c.X * c.X + c.Y * c.Y) * (b.X - a.X)) / d);
                Assert.All(P, p => Assert.True(p.Distance(o) >= o.Distance(a) - 1e-9)); // no point inside the circumcircle
            }
        }

        [Fact]
        public void ThiessenPolygonOfTheCentreOfAGrid()
        {
            // Point k is at (2 · (k % 3), 2 · (k / 3)), so point 4 is the centre (2, 2) with
            // neighbours 2 away on each side.
            PointL[] G = Enumerable.Range(0, 9).Select(k => new PointL(2 * (k % 3), 2 * (k / 3))).ToArray();
            PointL[][] TP = new PointL[9][];
            PointL1D.GetThiessenPoly(G, 0, 8, 1e-6, 1.2, ref TP);
            PointL[] cell = TP[4];
            // The bisectors to the neighbours lie 1 away from the centre, giving the square 1 to
            // 3.
            Assert.Equal(new[] { 1.0, 1.0, 3.0, 3.0 }, new[] { cell.Min(p => p.X), cell.Min(p => p.Y), cell.Max(p => p.X), cell.Max(p => p.Y) });
            Assert.Equal(5, cell.Length); // closed square
            // a point given twice: the same cell for the centre
            PointL[] G2 = G.Concat(new[] { new PointL(0, 0) }).ToArray();
            TP = new PointL[10][];
            PointL1D.GetThiessenPoly(G2, 0, 9, 1e-6, 1.2, ref TP);
            Assert.Equal(new[] { 1.0, 1.0, 3.0, 3.0 }, new[] { TP[4].Min(p => p.X), TP[4].Min(p => p.Y), TP[4].Max(p => p.X), TP[4].Max(p => p.Y) });
            // a frame with one intermediate point at the middle of each side
            PointL[] F = PointL1D.FramePoints(new[] { new PointL(0, 0), new PointL(10, 10) }, 1, 0.5, 0.1, 1);
            // The first four points are skipped; the midpoints of a frame 1 beyond the box 0 to 10
            // lie at 5 or -1 and 11.
            Assert.Equal(new[] { 5.0, 11, 5, -1, -1, 5, 11, 5 }, F.Skip(4).SelectMany(p => new[] { p.X, p.Y }).ToArray());
        }
    }
}
