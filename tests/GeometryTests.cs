/*
 * Tests the plane geometry classes: intersections of segments and of lines, point distances, where
 * a point lies against a triangle, and the plane through three heights. It also tests polyline
 * length, cleaning and splitting, the grid cells a polyline passes, and the band polygon of a
 * given half-width around a polyline. Pres is the tolerance passed to every comparison.
 */
using System;
using System.Linq;
using EvnoMex;
using Xunit;

namespace EvnoMex.Tests
{
    public class GeometryTests
    {
        const double Pres = 1e-6;

        static PointL P(double x, double y) { return new PointL(x, y); }

        [Fact]
        public void SegmentsAndLinesIntersect()
        {
            // The diagonals of the 4 by 4 square cross at (2, 2).
            PointL p = new SegmentL(P(0, 0), P(4, 4), Pres).IntersectionPointWith(new SegmentL(P(0, 4), P(4, 0), Pres), Pres);
            Assert.Equal(2, p.X, 9);
            Assert.Equal(2, p.Y, 9);
            // Extended, the short segment from (0, 0) to (1, 1) would meet the other diagonal at
            // (2, 2), past its end, so no point is returned.
            Assert.True(new SegmentL(P(0, 0), P(1, 1), Pres).IntersectionPointWith(new SegmentL(P(0, 4), P(4, 0), Pres), Pres).IsNaN());
            // As infinite lines, y = x and x = 3 meet at (3, 3), beyond both of the pairs of
            // points given.
            p = new LineL(P(0, 0), P(1, 1), Pres).IntersectionPointWith(new LineL(P(3, 0), P(3, 5), Pres));
            Assert.Equal(3, p.X, 9);
            Assert.Equal(3, p.Y, 9);
        }

        [Fact]
        public void DistancesFromAPoint()
        {
            Assert.Equal(5, P(0, 0).Distance(P(3, 4)), 9);
            Assert.Equal(3, new LineL(P(0, 0), P(4, 0), Pres).DistanceToPoint(P(1, 3)), 9);
            SegmentL s = new SegmentL(P(1, 1), P(4, 5), Pres);
            // The point (2.5, 3) lies on the segment, at t = 0.5 of its length of 5, and the
            // result is that distance from the start: 2.5. The point (2.5, 4) lies off the segment
            // and gives NaN.
            Assert.Equal(2.5, s.Distance(P(2.5, 3), Pres), 9);
            Assert.True(double.IsNaN(s.Distance(P(2.5, 4), Pres)));
        }

        [Fact]
        public void TrianglePointPosition()
        {
            TriangleL t = new TriangleL(P(0, 0), P(4, 0), P(0, 4), Pres);
            // The expected codes are 3 for inside, 0 to 2 for the side the point lies on (0 from
            // vertex 0 to 1, 1 from vertex 1 to 2), and -1 for outside.
            Assert.Equal(3, t.GetPointPosition(P(1, 1), Pres));
            Assert.Equal(0, t.GetPointPosition(P(2, 0), Pres));
            Assert.Equal(1, t.GetPointPosition(P(2, 2), Pres));
            Assert.Equal(-1, t.GetPointPosition(P(3, 3), Pres));
            Assert.Equal(-1, t.GetPointPosition(P(6, 0), Pres)); // on the line of a side, beyond a vertex
            TriangleL t2 = new TriangleL(P(4, 0), P(4, 4), P(0, 4), Pres);
            // Each point gets the index of the triangle that holds it. (1, 1) is in t, (3.5, 3.5)
            // lies above x + y = 4 and is in t2, and (5, 5) is in neither, giving -1.
            Assert.Equal(new[] { 0, 1, -1 }, TriangleL1D.LocatePointsInTriangles(new[] { P(1, 1), P(3.5, 3.5), P(5, 5) }, new[] { t, t2 }, Pres));
        }

        [Fact]
        public void TrianglePlaneThroughThreeHeights()
        {
            TriangleL t = new TriangleL(P(0, 0), P(4, 0), P(0, 4), Pres);
            Assert.True(t.EvaluateEqParam(3, 7, 11)); // z = x + 2y + 3
            // At (1, 1) the plane z = x + 2y + 3 gives 1 + 2 + 3 = 6.
            Assert.Equal(6, t.InterpolateInPlane(P(1, 1)), 9);
        }

        [Fact]
        public void PolylinePerimeterAndPointAtDistance()
        {
            PolylineL pl = new PolylineL(new[] { P(0, 0), P(3, 0), P(3, 4) }, Pres);
            // The length runs along the open path: 3 + 4. A distance of 5 uses 3 along the first
            // segment and 2 up the second, which gives (3, 2).
            Assert.Equal(7, pl.GetPerimeter(), 9);
            PointL p = pl.GetPointFromPerimeter(5);
            Assert.Equal(3, p.X, 9);
            Assert.Equal(2, p.Y, 9);
        }

        [Fact]
        public void PolylineCleaningAndIntersectionKeepTheOrder()
        {
            PolylineL pl = new PolylineL(new[] { P(0, 0), P(0, 0), P(4, 0), P(4, 4) }, Pres);
            pl.Z = new double[] { 1, 2, 3, 4 };
            // The repeated (0, 0) is dropped together with its entry in Z, leaving 1, 3, 4.
            pl.CleanPoints(Pres);
            Assert.Equal(new double[] { 1, 3, 4 }, pl.Z); // the elevations of the points kept
            // The segment crosses the first side at x = 2. With true, that point is inserted into
            // the polyline and Z grows to match.
            PointL[] p = pl.GetIntersectionPoints(new SegmentL(P(2, -1), P(2, 1), Pres), true, Pres);
            Assert.Equal(2, p[0].X, 9);
            Assert.Equal(new[] { 0.0, 2, 4, 4 }, pl.P.Select(q => q.X).ToArray()); // inserted between the ends of the segment crossed
            Assert.Equal(4, pl.Z.Length);
        }

        [Fact]
        public void GridPointsAlongAPolyline()
        {
            PolylineL pl = new PolylineL(new[] { P(0.2, 0.5), P(3.7, 0.5), P(3.7, 2.6) }, Pres);
            int[] kX, kY;
            string s;
            PointL[] p = pl.GetPointsAtGrid(P(0, 0), P(1, 1), out kX, out kY, out s);
            // The path goes along row 0 through cells 0 to 3, then up column 3 through rows 1 and
            // 2. The last point is cell (3, 2) at y = 2.5.
            Assert.Equal(new[] { 0, 1, 2, 3, 3, 3 }, kX);
            Assert.Equal(new[] { 0, 0, 0, 0, 1, 2 }, kY);
            Assert.Equal(2.5, p[5].Y, 9);
            // a first segment within one cell, then one into the next cell
            pl = new PolylineL(new[] { P(0.2, 0.5), P(0.6, 0.5), P(1.4, 0.5) }, Pres);
            p = pl.GetPointsAtGrid(P(0, 0), P(1, 1), out kX, out kY, out s);
            // The first segment stays inside cell 0, so only the step into cell 1 is added, at x =
            // 1.5.
            Assert.Equal(new[] { 0, 1 }, kX);
            Assert.Equal(1.5, p[1].X, 9);
            p = pl.GetPointsAtGridSlow(P(0, 0), P(1, 1), out kX, out kY, out s);
            Assert.Equal(new[] { 0, 1 }, kX);
            Assert.Equal(0.5, p[0].X, 9);
            // before the origin: the cell that holds the point, and an even index on a grid line
            int kx, ky;
            // x = -0.4 lies in cell -1, with centre -0.5. y = -3 lies on a grid line and is
            // expected in cell -4, with centre -3.5.
            PointL c = P(-0.4, -3).GetPointAtGrid(P(0, 0), P(1, 1), null, out kx, out ky);
            Assert.Equal(new[] { -1, -4 }, new[] { kx, ky });
            Assert.Equal(-0.5, c.X, 9);
            Assert.Equal(-3.5, c.Y, 9);
        }

        [Fact]
        public void BandAroundAPolylineHoldsTheGridPointsWithinW()
        {
            PolylineL pl = new PolylineL(new[] { P(0, 0), P(5, 0), P(10, 0) }, Pres);
            int[] kX, kY;
            string s;
            // Within 1.5 of the path along y = 0 from x = 0 to 10, the expected cells are x 1 to 9
            // by y -1 to 1: 27 cells, none at x = 0 or 10.
            PointL[] p = pl.GetPointsAtGridSlow(P(0, 0), P(1, 1), 1.5, Pres, out kX, out kY, out s);
            var found = kX.Zip(kY, (x, y) => x * 100 + y).OrderBy(k => k).ToArray();
            var expected = Enumerable.Range(1, 9).SelectMany(x => new[] { -1, 0, 1 }.Select(y => x * 100 + y)).OrderBy(k => k).ToArray();
            Assert.Equal(expected, found);
            PolygonL pg = new PolygonL(pl, 1.5, Pres);
            // IsInternal is positive inside, 0 on the edge y = 1.5 and negative outside.
            Assert.True(pg.IsInternal(P(5, 0.5), Pres) > 0);
            Assert.Equal(0, pg.IsInternal(P(5, 1.5), Pres));
            Assert.True(pg.IsInternal(P(5, 3), Pres) < 0);
            // The range runs from (0, -1.5) to (10, 1.5), so the band ends flat at the ends of the
            // path.
            Assert.Equal(new[] { 0.0, -1.5, 10, 1.5 }, new[] { pg.RangePoints()[0].X, pg.RangePoints()[0].Y, pg.RangePoints()[1].X, pg.RangePoints()[1].Y });
            // L-shaped polyline: each corner where the two offset lines meet
            pg = new PolygonL(new PolylineL(new[] { P(0, 0), P(4, 0), P(4, 4) }, Pres), 1, Pres);
            // With half-width 1, the offset lines y = 1 and x = 3 meet at the inner corner (3, 1),
            // and y = -1 and x = 5 meet at the outer corner (5, -1).
            Assert.Equal(new[] { 3.0, 1, 5, -1 }, new[] { pg.PL.P[2].X, pg.PL.P[2].Y, pg.PL.P[5].X, pg.PL.P[5].Y });
            Assert.True(pg.IsInternal(P(4.6, -0.3), Pres) > 0);
            // a grid with negative steps: the same cells, numbered down from the origin, in both rows that the band crosses
            pl.GetPointsAtGrid(P(0, 0), P(-1, -1), 1.5, Pres, out kX, out kY, out s);
            // With steps of -1, the band covers x indices 0 down to -10 in two rows, y 0 and -1,
            // which gives 22 cells, each x twice.
            Assert.Equal(Enumerable.Range(0, 11).SelectMany(x => new[] { -x, -x }).ToArray(), kX.OrderBy(k => -k).ToArray());
            Assert.Equal(new[] { 0, -1 }, kY.Distinct().OrderBy(k => -k).ToArray());
        }
    }
}
