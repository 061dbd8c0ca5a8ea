namespace EvnoMex
{
    /// <summary>
    /// Poligono 2D de contorno cerrado: banda de ancho w alrededor de una polilinea
    /// </summary>
    public class PolygonL
    {
        /// <summary>
        /// Contorno cerrado: inicio, lado izquierdo (SE[1..n]), final, lado derecho recorrido hacia atras
        /// </summary>
        public PolylineL PL;

        /// <summary>
        /// Constructor de la banda a distancia w alrededor de la polilinea
        /// </summary>
        /// <param name="polyline">Polilinea de n segmentos</param>
        /// <param name="w">Distancia del contorno a la polilinea</param>
        /// <param name="presXY">Tolerancia de comparación</param>
        public PolygonL(PolylineL polyline, double w, double presXY)
        {
            // n is the number of segments; at least two points are needed, since the end vertex
            // reuses segment n - 1.
            int n = polyline.nP - 1;
            PointL[] pA = new PointL[n + 1];
            PointL[] pB = new PointL[n + 1];
            for (int k = 0; k <= n; k++)
            {
                PointL v = polyline.SE[k < n ? k : n - 1].GetPerpendicularVector(false);
                if (0 < k && k < n)
                {
                    PointL v0 = polyline.SE[k - 1].GetPerpendicularVector(false);
                    // With unit perpendiculars, dividing their sum by 1 plus their dot product
                    // gives the miter vector, which keeps both offset sides w away. A straight
                    // joint has dot 1 and c 2, so v is unchanged; a right-angle turn has dot 0 and
                    // gives (1,1), of length √2.
                    double c = 1 + v.X * v0.X + v.Y * v0.Y;
                    v = new PointL((v.X + v0.X) / c, (v.Y + v0.Y) / c);
                }
                pA[k] = new PointL(polyline.P[k].X + w * v.X, polyline.P[k].Y + w * v.Y);
                pB[k] = new PointL(polyline.P[k].X - w * v.X, polyline.P[k].Y - w * v.Y);
            }
            // Layout for n = 2, with 7 points: pB0, pA0, pA1, pA2, pB2, pB1, pB0. The repeated pB0
            // closes the contour.
            PointL[] p = new PointL[2 * n + 3];
            p[0] = pB[0];
            for (int k = 0; k <= n; k++)
            {
                p[k + 1] = pA[k];
                p[2 * n + 2 - k] = pB[k];
            }
            PL = new PolylineL(p, presXY);
        }

        /// <summary>
        /// Rango de puntos XY del contorno, como PolylineL.RangePoints
        /// </summary>
        public PointL[] RangePoints()
        {
            return PL.RangePoints();
        }

        /// <summary>
        /// Posición de un punto respecto al contorno
        /// </summary>
        /// <returns>Positivo si es interno, 0 sobre el contorno (a menos de presXY), negativo si es externo</returns>
        public int IsInternal(PointL p, double presXY)
        {
            // Nonzero winding rule: upward crossings with the point on the left add one, and
            // downward crossings with it on the right subtract one. The half-open Y test keeps a
            // shared vertex from being counted twice.
            int winding = 0;
            foreach (SegmentL se in PL.SE)
            {
                double d;
                // Boundary points return 0 before any crossing is counted, so callers testing > 0
                // leave them out.
                if (se.IsPointOnSegment(p, presXY, out d)) return 0;
                double cross = (se.P2.X - se.P1.X) * (p.Y - se.P1.Y) - (se.P2.Y - se.P1.Y) * (p.X - se.P1.X);
                if (se.P1.Y <= p.Y && se.P2.Y > p.Y && cross > 0) winding++;
                else if (se.P1.Y > p.Y && se.P2.Y <= p.Y && cross < 0) winding--;
            }
            return winding != 0 ? 1 : -1;
        }
    }
}
