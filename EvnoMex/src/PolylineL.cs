using System;
using System.Collections.Generic;
using System.Linq;

namespace EvnoMex
{
    /// <summary>
    /// Secuencia PointL polilinea 2D 
    /// </summary> 
    public class PolylineL
    {        
        /// <summary>
        /// Secuencia polilinea de puntos 2D (X, Y)
        /// </summary>
        public PointL[] P;
        /// <summary>
        /// Secuencia de segmentos 2D determinados por dos puntos consecutivos de la polilinea
        /// </summary>
        public SegmentL[] SE;
        /// <summary>
        /// Número total de puntos 
        /// </summary>
        public int nP;
        /// <summary>
        /// Secuencia de cotas para cada punto
        /// </summary>
        public double[] Z;

        #region PolylineL constructores y clonadores; ReDim

        /// <summary>
        /// Empty polyline with nP 0 and empty P, SE and Z. Elsewhere SE holds nP - 1 segments and Z
        /// holds one elevation per point.
        /// </summary>
        public PolylineL()
        {
            P = new PointL[0];
            SE = new SegmentL[0];
            nP = 0;
            Z = new double[0];            
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="pX">Secuencia X de todos los puntos</param>
        /// <param name="pY">Secuencia Y de todos los puntos</param>
        /// <param name="presXY">Tolerancia de comparación</param>
        public PolylineL(float[] pX, float[] pY, float presXY)
        {
            P = PointL1D.GetPointLArray(pX, pY);
            nP = P.Length;
            EvaluateSE(presXY);
            // NaN marks an unknown elevation; InterpolateZ fills the gaps between known values.
            Z = Math1D.Uniform(nP, double.NaN);
        }
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="pX">Secuencia X de todos los puntos</param>
        /// <param name="pY">Secuencia Y de todos los puntos</param>
        /// <param name="presXY">Tolerancia de comparación</param>
        public PolylineL(double[] pX, double[] pY, double presXY)
        {
            P = PointL1D.GetPointLArray(pX, pY);
            nP = P.Length;
            EvaluateSE(presXY);
            Z = Math1D.Uniform(nP, double.NaN);
        }
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="p0">Secuencia XY de todos los puntos</param>
        /// <param name="presXY">Tolerancia de comparación</param>
        public PolylineL(PointL[] p0, double presXY)
        {
            // The array is stored, not copied, so later writes to p0 change this polyline without
            // rebuilding SE.
            P = p0;
            nP = P.Length;
            EvaluateSE(presXY);
            Z = Math1D.Uniform(nP, double.NaN);
        }
        /// <summary>
        /// Constructor de subrango de puntos de una lista de puntos
        /// </summary>
        /// <param name="p0">Lista de puntos (PointL[])</param>
        /// <param name="kI">Secuencia de indices que definen el subrango def los puntos que tomar de p0</param>
        /// <param name="presXY">Tolerancia de comparación</param>
        public PolylineL(PointL[] p0, int[] kI, double presXY)
        {
            // Every entry of kI must be a valid index of p0. Repeated or unordered indices are
            // taken as given, and a repeat yields a zero-length segment.
            P = new PointL[kI.Length];
            for (int k = 0; k < kI.Length; k++)
                P[k] = p0[kI[k]];

            nP = P.Length;
            EvaluateSE(presXY);
            Z = Math1D.Uniform(nP, double.NaN);
        }

        /// <summary>
        /// Clonador 
        /// </summary>
        public PolylineL Copy()
        {            
            PolylineL pl = new PolylineL();
            pl.P = PointL1D.Copy(P);
            pl.SE = SegmentL1D.Copy(SE);
            pl.nP = nP;
            pl.Z = Math1D.Copy(Z);
            
            return pl;
        }

        /// <summary>
        /// Clonador con rango de puntos dado
        /// </summary>
        public PolylineL Copy(int k1, int k2)
        {
            PolylineL pl = new PolylineL();
            pl.P = PointL1D.Copy(P, k1, k2);
            pl.SE = SegmentL1D.Copy(SE, k1, k2);
            // k1 and k2 are both inclusive, so k1 = 2 and k2 = 5 give four points.
            pl.nP = k2 - k1 + 1;
            pl.Z = Math1D.Copy(Z, k1, k2);
            return pl;
        }
        /// <summary>
        /// Redimensión interna de datos
        /// </summary>
        /// <param name="nP1">Número de puntos nuevo</param>
        public PolylineL ReDim(int nP1)
        {
            // Returns a new polyline and leaves this one unchanged.
            PolylineL pl = new PolylineL();

            pl.P = PointL1D.ReDim(P, nP1);
            pl.SE = SegmentL1D.ReDim(SE, nP1 - 1);
            pl.nP = nP1;
            pl.Z = Math1D.ReDim(Z, nP1);

            return pl;
        }
        #endregion


        #region Formateadores y evaluador de SE
        /// <summary>
        /// Aplica a toda la secuencia de objetos segmentos el formateador ToString con formateador de valores double
        /// </summary>
        /// <param name="sDoubleFormat">formateador de valores double</param>
        /// <returns>Secuencia de cadenas que componen la secuencia de segmentos con su formateo de valores double</returns>
        public string ToString(string sDoubleFormat)
        {
            return SegmentL1D.ToString(SE, sDoubleFormat);
        }       
        
        /// <summary>
        /// Evaluador de secuencia de segmentos con los últimos datos disponibles de la polilínea
        /// </summary>
        public void EvaluateSE(double presXY)
        {
            // SE is rebuilt from P and nP, so this must run after any change to either. One point
            // or none gives no segments.
            SE = nP > 0 ? new SegmentL[nP - 1] : new SegmentL[0];
            
            for (int k = 0; k < nP - 1; k++)
                SE[k] = new SegmentL(P[k], P[k + 1], presXY);
        }
        #endregion

        #region PolylineL AddPoint; DeletePoint; CleanPoints 

        /// <summary>
        /// Añadir un punto a la polilínea en un índice concreto y reevaluar los segmentos
        /// </summary>
        /// <param name="p0">Punto a añadir</param>
        /// <param name="k0">Posición de inserción del punto</param>
        /// <param name="presXY">tolerancia de comparación</param>
        public void AddPoint(PointL p0, int k0, double presXY)
        {
            P = PointL1D.AddPointL(P, p0, k0);
            nP++;

            // A NaN elevation is inserted at the same index so that Z stays aligned with P.
            Z = Math1D.AddValue(Z, double.NaN, k0);

            // nP is already updated here because EvaluateSE reads it.
            EvaluateSE(presXY);
        }

        /// <summary>
        /// Eliminar un punto de los que definen la polilínea
        /// </summary>
        /// <param name="k0">Posición del punto a eliminar</param>
        /// <param name="presXY">tolerancia de comparación</param>
        public void DeletePoint(int k0, double presXY)
        {
            P = PointL1D.DeletePoint(P, k0);
            nP--;

            Z = Math1D.Delete(Z, k0);

            EvaluateSE(presXY);
        }

        /// <summary>
        /// Limpia la lista de puntos comprimiendo aquellos con valores redundantes según precisión (último punto no se considera)
        /// </summary>
        public void CleanPoints(double presXY)
        {
            // The old array is kept to map the surviving points back to their elevations.
            PointL[] P0 = P;
            P = PointL1D.CleanPoints(P, presXY);

            if (nP > P.Length)
            {
                int k0 = 0; // elevations of the points kept
                for (int k = 0; k < nP; k++)
                {
                    // Kept points are matched by reference. An unmatched old point has its
                    // elevation removed at k0, its index in the already shortened Z. Example: old
                    // a, b, c, d and new a, c, d delete Z[1] once and leave three elevations.
                    if (k0 < P.Length && ReferenceEquals(P0[k], P[k0])) k0++;
                    else Z = Math1D.Delete(Z, k0);
                }
                nP = P.Length;
                EvaluateSE(presXY);
            }
        }
        #endregion


        #region Intersecciones con otras estructuras polilínea y segmento

        /// <summary>
        /// Calcula las intersecciones entre polilinea y un segmento 
        /// </summary>
        /// <returns>Lista de puntos de intersección</returns>
        public PointL[] GetIntersectionPoints(SegmentL se1, bool okAddIntersectionPoints, double presXY)
        {
            // This mutates the polyline: it is cleaned first and, with okAddIntersectionPoints, it
            // gains vertices.
            CleanPoints(presXY); 
            
            // There is at most one intersection per segment, so nP - 1 slots are enough.
            PointL[] pL = new PointL[nP - 1];
            int kInter = 0;
            for (int k = 0; k < nP - 1; k++)
            {
                pL[kInter] = SE[k].IntersectionPointWith(se1, presXY);
                // A NaN coordinate means the segment and se1 do not meet.
                if (!((double.IsNaN(pL[kInter].X) || double.IsNaN(pL[kInter].Y))))
                {
                    if (okAddIntersectionPoints)
                    {
                        // After insertion, SE[k] ends at the intersection and SE[k + 1] starts
                        // there. The extra k++ skips that new half, which would report the same
                        // point again.
                        AddPoint(pL[kInter], k + 1, presXY);
                        k++;
                    }
                    kInter++;
                }                
            }

            // A second clean merges inserted points that fall within presXY of existing vertices.
            if (okAddIntersectionPoints)
                CleanPoints(presXY);

            if (kInter < nP - 1)
            {
                // Trims the result to the kInter points found.
                pL = PointL1D.CopyPoints(pL, 0, kInter - 1);
            }

            return pL;
        }

        /// <summary>
        /// Calcula las intersecciones entre polilinea y otra polilínea
        /// </summary>
        /// <returns>Lista de puntos de intersección</returns>
        public PointL[] GetIntersectionPoints(PolylineL po1, bool okAddIntersectionPoints, double presXY)
        {
            // The argument po1 is cleaned in place before its segments are used.
            po1.CleanPoints(presXY); 
            
            PointL[] pL = new PointL[0];            
            
            for (int k = 0; k < po1.nP - 1; k++)
            {
                PointL [] pL0 = GetIntersectionPoints(po1.SE[k], okAddIntersectionPoints, presXY);
                if (pL0.Length > 0)
                {
                    pL = (pL.Length == 0 ? pL0 : PointL1D.ConcatePoints(pL, pL0));
                }
            }            
            
            // A crossing at a vertex of po1 is found from both segments that meet there, so the
            // gathered points pass through PointL1D.DeletePoints with presXY.
            pL = PointL1D.DeletePoints(pL, presXY);
            return pL;
        }

        #endregion

        #region Perímetro; punto en perímetro , cota en punto y punto a cota
        /// <summary>
        /// Calcula el perímetro total de la polilínea
        /// </summary>
        public double GetPerimeter()
        {
            double s = 0;
            for (int k = 0; k < nP - 1; k++)
                s += SE[k].D12;
            return s;
        }

        /// <summary>
        /// Calcula los perímetros en los nudos 
        /// </summary>
        public double[] GetPerimeterAtVertices()
        {
            // Cumulative length at each vertex, starting at 0. Segment lengths 3 and 4 give 0, 3,
            // 7.
            double [] p = new double[nP];
            for (int k = 0; k < nP - 1; k++)
                p[k+1] = p[k] +  SE[k].D12;
            return p;
        }

        /// <summary>
        /// Obtiene el punto xy de la polilinea a un cieta distancia desde el poico inicial
        /// </summary>
        /// <param name="p0">Perimetro entre 0 y maxima distancia</param>
        /// <returns>Punto a la distancia solicitada</returns>
        public PointL GetPointFromPerimeter(double p0, out PointL v12, out PointL v12l)
        {
            double pAcum = 0;
            int kSE = 0;
            // The search stops at the last segment, so a distance past the total goes to the last
            // segment and a negative one to the first. A distance exactly at a vertex stays on the
            // earlier segment, at its end. At least two points are required.
            while (kSE < nP - 2 && pAcum + SE[kSE].D12 < p0)
            {
                pAcum += SE[kSE].D12;
                kSE++;
            }

            PointL ptCurr =  SE[kSE].GetPointAtDistance(p0 - pAcum);
            v12 = SE[kSE].V12;
            // v12l is the direction turned a quarter turn counterclockwise, the left normal.
            v12l = SE[kSE].GetRotatedVector(Math.PI / 2);

            return ptCurr;
        }

        /// <summary>
        /// Obtiene el punto xy de la polilinea a un cieta distancia desde el poico inicial
        /// </summary>
        /// <param name="p0">Perimetro entre 0 y maxima distancia</param>
        /// <returns>Punto a la distancia solicitada</returns>
        public PointL GetPointFromPerimeter(double p0)
        {
            double pAcum = 0;
            int kSE = 0;
            while (kSE < nP - 2 && pAcum + SE[kSE].D12 < p0)
            {
                pAcum += SE[kSE].D12;
                kSE++;
            }

            return SE[kSE].GetPointAtDistance(p0 - pAcum);                
        }

        /// <summary>
        /// Punto más próximo de la polilínea a otro punto dado
        /// </summary>
        public PointL GetClosestPointToPoint(PointL P0, double presXY, out int kSE, out bool okInternal0)
        {
            // Starts from the first vertex, so a single-vertex polyline returns that vertex with
            // kSE 0.
            PointL pClosestCurr = P[0];

            kSE = 0;
            okInternal0 = false;
            double d = pClosestCurr.Distance(P0);            
            bool okInternal;

            for (int k0 = 0; k0 < nP - 1; k0++)
            {
                PointL pl0 = SE[k0].GetClosestPointToPoint(P0, presXY, out okInternal);
                
                double d0 = pl0.Distance(P0);

                // On equal distance, a segment reporting an internal foot replaces one that did
                // not. Otherwise the first segment found is kept.
                if (d0 < d  ||  ( d0 == d && okInternal != false && okInternal0 == false))
                { 
                    pClosestCurr = pl0.Copy();
                    kSE = k0;
                    d = d0;
                    okInternal0 = okInternal;
                }
            }

            return pClosestCurr;
        }

        /// <summary>
        /// Calcula el perímetro de la polilinea con inicio en el punto de referencia externo más próximo a la polilínea
        /// </summary>
        /// <param name="Pc">Punto de referencia más próximo a la polilínea y que será el punto inicio del perímetro</param>
        public double GetPerimeterFromPoint(PointL P0, double presXY, out bool okInternal, out PointL Pc)
        {
            int kSE;
            Pc = GetClosestPointToPoint(P0, presXY, out kSE, out okInternal);

            double d = 0.0;
            // Length of all segments before kSE, plus the distance from the start of segment kSE
            // to Pc. Example: segments of 3 and 4, with Pc on the second 1 from its start, give 4.
            for (int k = 0; k < kSE; k++)
                d += SE[k].D12;
            d += P[kSE].Distance(Pc);
            return d;
        }

        #endregion

        #region GetPoints at grid - versiones activas y antiguas 


        /// <summary>
        /// Calcula los puntos en la malla que pasan por la polilinea (a través de sus segmentos)
        /// </summary>
        /// <param name="P0">Punto de origen de la malla</param>
        /// <param name="dXY">Tamaño del paso en X y en Y de la malla</param>
        /// <param name="kX">Secuencia de indices X resultado en la malla de los puntos de la polilínea</param>
        /// <param name="kY">Secuencia de indices X resultado en la malla de los puntos de la polilínea</param>
        /// <param name="sDebug">Cadena de depuración</param>
        /// <returns>Lista de puntos XY en la malla solución</returns>
        public PointL[] GetPointsAtGridSlow(PointL P0, PointL dXY, out int[] kX, out int[] kY, out string sDebug)
        {
            // Only the first segment is called with true; each later segment starts where the
            // previous one ends. SE[0] needs at least two points.
            PointL[] p = SE[0].GetPointsAtGrid(P0, dXY, true, out kX, out kY);

            for (int k = 1; k < nP - 1; k++)
            {
                int[] kXs, kYs;
                PointL[] ps = SE[k].GetPointsAtGrid(P0, dXY, false, out kXs, out kYs);
                                
                kX = Math1D.Concate(kX, kXs);
                kY = Math1D.Concate(kY, kYs);
                p = PointL1D.ConcatePoints(p, ps);
            }
            sDebug = "";
            return p;
        }


        public PointL[] GetPointsAtGrid(PointL P0, PointL dXY, out int[] kX, out int[] kY, out string sDebug)
        {
            PointL[] p = new PointL[0];

            sDebug = "";
            kX = new int[0];
            kY = new int[0];

            for (int k = 0; k < SE.Length; k++)
            {
                int [] kXc, kYc;
                // Same joining as GetPointsAtGridSlow, but looping over SE.Length, so an empty
                // polyline returns empty arrays.
                PointL[] ps = SE[k].GetPointsAtGridSimple2(P0, dXY, (k == 0), out kXc, out kYc);

                kX = Math1D.Concate(kX, kXc);
                kY = Math1D.Concate(kY, kYc);

                p = PointL1D.ConcatePoints(p, ps);
            }

            return p;            
        }

        /// <summary>
        /// Calcula los puntos en la malla que pasan por la polilinea (a través de sus segmentos) de abolutamente todos los puntos en malla en el buffer
        /// </summary>
        /// <param name="P0">Punto de origen de la malla</param>
        /// <param name="dXY">Tamaño del paso en X y en Y de la malla</param>
        /// <param name="w">Ancho de polígono generado para calcular los puntos internos de la polilinea en la malla</param>
        /// <param name="presXY">Tolerancia de medición</param>
        /// <param name="kX">Secuencia de indices X resultado en la malla de los puntos de la polilínea</param>
        /// <param name="kY">Secuencia de indices X resultado en la malla de los puntos de la polilínea</param>
        /// <param name="sDebug">Cadena de depuración</param>
        /// <returns>Lista de puntos XY en la malla solución</returns>
        public PointL[] GetPointsAtGridSlow(PointL P0, PointL dXY, double w, double presXY, out int[] kX, out int[] kY, out string sDebug)
        {
            sDebug = "";
            
            //Seleccionamos el minimo de X e Y de la malla 
            double dx = Math.Abs(dXY.X);
            double dy = Math.Abs(dXY.Y);
            double dmin = dx < dy ? dx : dy;
            // The band is widened to at least the smaller grid step so it is never narrower than
            // one cell.
            if (w < dmin)
                w = dmin;

            //Creamos un polígono desde la polilinea, sus punto sy el ancho, y nos quedamos con el cuadrante menor en el que estaría incluido
            PolygonL pg = new PolygonL(this, w, presXY);
            // rg bounds the band. With a negative step, the corners swap, so nxmin stays the lower
            // index. Example: X from 2.3 to 7.8, P0.X 0 and step 1 give columns 2 to 8.
            PointL[] rg = pg.RangePoints();

            //Calculamos los rangos de cuadrante en función de las cantidades de decimales en variables int
            int nxmin = (int)Math.Truncate((((dXY.X > 0) ? rg[0].X : rg[1].X) - P0.X) / dXY.X);
            int nymin = (int)Math.Truncate((((dXY.Y > 0) ? rg[0].Y : rg[1].Y) - P0.Y) / dXY.Y);
            int nxmax = (int)Math.Ceiling((((dXY.X > 0) ? rg[1].X : rg[0].X) - P0.X) / dXY.X);
            int nymax = (int)Math.Ceiling((((dXY.Y > 0) ? rg[1].Y : rg[0].Y) - P0.Y) / dXY.Y);
            // ntot bounds the number of candidate nodes; the arrays are cut down to ko at the end.
            int ntot = Math.Abs((nxmax - nxmin + 1) * (nymax - nymin + 1));

            //Calculamos los puntos que están en el límite (bundary o perímetro) del poligono
            PointL[] p = new PointL[ntot];

            kX = new int[ntot];
            kY = new int[ntot];

            int kstepX = (nxmin < nxmax ? 1 : -1);
            int kstepY = (nymin < nymax ? 1 : -1);

            int ko = 0;
            
            for (int nx = nxmin; (nx <= nxmax); nx = nx + kstepX) //recorremos todos los posibles puntos en X
            {
                for (int ny = nymin; (ny <= nymax); ny = ny + kstepY) //recorremos todos los posibles puntos en Y
                {
                    PointL pTest = new PointL(P0.X + nx * dXY.X, P0.Y + ny * dXY.Y); //creamos el punto de prueba
                    
                    // Nodes on the contour return 0 and are left out.
                    if (pg.IsInternal(pTest, presXY) > 0) //tiene que ser interno
                    {
                        p[ko] = pTest;
                        kX[ko] = nx;
                        kY[ko] = ny;
                        ko++;
                    }                                       
                }
            }

            kX = Math1D.ReDim(kX, ko);
            kY = Math1D.ReDim(kY, ko);

            return PointL1D.ReDim(p, ko);                     
        }

        /// <summary>
        /// oldPoints holds one flag per node, indexed by the offset from Xmin and Ymin. A node seen
        /// for the first time is flagged and kept, and later ones are dropped. The same array is
        /// modified and returned as founds. Every offset must fall inside its bounds, or an
        /// IndexOutOfRangeException is thrown.
        /// </summary>
        private PointL[] DeletePointDuplicates(PointL[] NewPoints, int[,] oldPoints, int[] Xs, int[] Ys, int Xmin, int Ymin, out int [] Xout, out int [] Yout, out int [,] founds)
        {
            List<int> XList = new List<int>();
            List<int> YList = new List<int>();
            List<PointL> pList = new List<PointL>();
            

            for (int k = 0; k < NewPoints.Length; k++)
            {
                // Math.Abs keeps the offset non-negative when the grid step is negative.
                int xind = Math.Abs(Xs[k] - Xmin);
                int yind = Math.Abs(Ys[k] - Ymin);
                int found = oldPoints[xind, yind];
                if (found == 0)
                {
                    oldPoints[xind, yind] = 1;
                    XList.Add(Xs[k]);
                    YList.Add(Ys[k]);
                    pList.Add(NewPoints[k]);
                }
            }

            founds = oldPoints;
            Xout = XList.ToArray();
            Yout = YList.ToArray();
            return pList.ToArray();
        }

        public PointL[] GetPointsAtGridSimple1(PointL P0, PointL dXY, double w, double presXY, out int[] kX, out int[] kY, out string sDebug)
        {
            sDebug = "";

            //Seleccionamos el minimo de X e Y de la malla 
            double dx = Math.Abs(dXY.X);
            double dy = Math.Abs(dXY.Y);
            double dmin = dx < dy ? dx : dy;
            if (w < dmin)
                w = dmin;

            //Creamos un polígono desde la polilinea, sus punto sy el ancho, y nos quedamos con el cuadrante menor en el que estaría incluido
            PolygonL pg = new PolygonL(this, w, presXY); //Limites externos de la inserción
            PointL[] rg = pg.RangePoints();

            //Calculamos los rangos de cuadrante en función de las cantidades de decimales en variables int
            int nxmin = (int)Math.Truncate((((dXY.X > 0) ? rg[0].X : rg[1].X) - P0.X) / dXY.X);
            int nymin = (int)Math.Truncate((((dXY.Y > 0) ? rg[0].Y : rg[1].Y) - P0.Y) / dXY.Y);
            int nxmax = (int)Math.Ceiling((((dXY.X > 0) ? rg[1].X : rg[0].X) - P0.X) / dXY.X);
            int nymax = (int)Math.Ceiling((((dXY.Y > 0) ? rg[1].Y : rg[0].Y) - P0.Y) / dXY.Y);
            int ntot = Math.Abs((nxmax - nxmin + 1) * (nymax - nymin + 1));

            //Calculamos los puntos que están en el límite (bundary o perímetro) del poligono
            PointL[] pout = new PointL[ntot];
            kX = new int[ntot];
            kY = new int[ntot];

            // The contour starts with pB0 to pA0, so segs[k0] for k0 >= 1 runs along the A side,
            // and segs[segs.Length - k0] is the matching B segment run backwards.
            SegmentL[] segs = pg.PL.SE;
            
            //recorremos todos los posibles puntos en XY identificamos los que serían candidatos con ret true

            int ko = 0;

            int incB = 0;
            int offA = 0;

            //Vamos a recorrer los segmentos de la polilinea en paralelo por ambos lados de la misma
            for (int k0 = 1; k0 <= SE.Length; k0++)
            {
                PointL PtL1a = segs[k0 + offA].P1; PointL PtL1b = segs[segs.Length - (k0 + incB)].P1;

                //Hay que ir incrementando (o decrementando, si negativo) los indices de los puntos sobre la marcha en función de la diferencia de D12 que hay entre los segmentos en A y B
                if (Math.Abs(segs[k0 + offA].D12 - segs[segs.Length - (k0 + incB)].D12) >= segs[k0 + offA].D12 * 0.1)
                {
                    // When the two sides differ in length by 10% or more of the A segment, the
                    // shorter side's index is advanced to keep the pair in step.
                    if (segs[k0 + offA].D12 - segs[segs.Length - (k0 + incB)].D12 > 0) incB++; else offA++;
                }

                PointL PtL2a = segs[k0 + offA].P2; PointL PtL2b = segs[segs.Length - (k0 + incB)].P2;

                // The box spans the four corners PtL1a, PtL2a, PtL1b and PtL2b of this piece of
                // band, and only nodes inside it are tested.
                double pX1 = PtL1a.X; double pX2 = PtL1a.X;
                double pY1 = PtL1a.Y; double pY2 = PtL1a.Y;
                //Realizamos la evaluación de 3 posiciones dentro que representan todos los posibles puntos repetidos del poligono (ancho y la mitad posible)
                for (int k = 0; k < 3; k++)
                {
                    double px0 = 0, py0 = 0;
                    switch (k)
                    {
                        case 0: px0 = PtL2a.X; py0 = PtL2a.Y; break;
                        case 1: px0 = PtL1b.X; py0 = PtL1b.Y; break;
                        case 2: px0 = PtL2b.X; py0 = PtL2b.Y; break;
                    }
                    pX1 = (pX1 <= px0 ? pX1 : px0); pY1 = (pY1 <= py0 ? pY1 : py0);
                    pX2 = (pX2 >= px0 ? pX2 : px0); pY2 = (pY2 >= py0 ? pY2 : py0);
                }
                                
                nxmin = (int)Math.Truncate((((dXY.X > 0) ? pX1 : pX2) - P0.X) / dXY.X);
                nymin = (int)Math.Truncate((((dXY.Y > 0) ? pY1 : pY2) - P0.Y) / dXY.Y);
                nxmax = (int)Math.Ceiling((((dXY.X > 0) ? pX2 : pX1) - P0.X) / dXY.X);
                nymax = (int)Math.Ceiling((((dXY.Y > 0) ? pY2 : pY1) - P0.Y) / dXY.Y);
                //Instrucciones para evaluación del semi-cuadrado detectado
                int kstepX = (nxmin < nxmax ? 1 : -1);
                int kstepY = (nymin < nymax ? 1 : -1);

                for (int nx = nxmin; (nx <= nxmax); nx = nx + kstepX) //recorremos todos los posibles puntos en X
                {
                    for (int ny = nymin; (ny <= nymax); ny = ny + kstepY) //recorremos todos los posibles puntos en Y
                    {
                        PointL pTest = new PointL(P0.X + nx * dXY.X, P0.Y + ny * dXY.Y); //creamos el punto de prueba

                        if (pg.IsInternal(pTest, presXY) > 0) //tiene que ser interno
                        {
                            pout[ko] = pTest;
                            kX[ko] = nx;
                            kY[ko] = ny;
                            ko++;
                        }
                    }
                }                
            }

            kX = Math1D.ReDim(kX, ko);
            kY = Math1D.ReDim(kY, ko);
            return PointL1D.ReDim(pout, ko);
        }

        public PointL[] GetPointsAtGrid(PointL P0, PointL dXY, double w, double presXY, out int[] kX, out int[] kY, out string sDebug)
        {
            PointL[] p = new PointL[0];

            sDebug = "";
            kX = new int[0];
            kY = new int[0];


            double minx, miny, maxx, maxy;
            // Bounding box of all vertices widened by w on every side, which encloses the band.
            minx = SE[0].P1.X - w; maxx = SE[0].P1.X + w; miny = SE[0].P1.Y - w; maxy = SE[0].P1.Y + w; 

            //Obtenemos el rango global en XY del polígono bundary del contorno a medio ancho alrededor de la polilínea (w)
            for (int k = 0; k < SE.Length; k++)
            {
                minx = (minx < SE[k].P1.X - w ? minx : SE[k].P1.X - w); maxx = (maxx > SE[k].P1.X + w ? maxx : SE[k].P1.X + w);
                miny = (miny < SE[k].P1.Y - w ? miny : SE[k].P1.Y - w); maxy = (maxy > SE[k].P1.Y + w ? maxy : SE[k].P1.Y + w);
                minx = (minx < SE[k].P2.X - w ? minx : SE[k].P2.X - w); maxx = (maxx > SE[k].P2.X + w ? maxx : SE[k].P2.X + w);
                miny = (miny < SE[k].P2.Y - w ? miny : SE[k].P2.Y - w); maxy = (maxy > SE[k].P2.Y + w ? maxy : SE[k].P2.Y + w);
            }
            
            int x0 = (int)((minx - P0.X) / dXY.X); int y0 = (int)((miny - P0.Y) / dXY.Y);
            int x1 = (int)((maxx - P0.X) / dXY.X); int y1 = (int)((maxy - P0.Y) / dXY.Y);
            int sx = Math.Abs(x1 - x0); int sy = Math.Abs(y1 - y0);
            // One flag per node in that box; C# starts every entry at 0, meaning not yet found.
            int[,] oldPoints = new int[sx + 1, sy + 1];

            for (int k = 0; k < SE.Length; k++) //recorremos todos los segmentos de la polilinea
            {                                
                //Comenzamos por determinar cántos puntos de la malla hay en la recta que pasa por los dos puntos del segmento
                int nxrP1, nyrP1; PointL P0r = SE[k].P1.GetPointAtGrid(P0, dXY, SE[k].P2, out nxrP1, out nyrP1);
                int nxrP2, nyrP2; PointL P1r = SE[k].P2.GetPointAtGrid(P0, dXY, SE[k].P1, out nxrP2, out nyrP2);

                int dxa = nxrP1 > nxrP2 ? nxrP1 - nxrP2 : nxrP2 - nxrP1;
                int dya = nyrP1 > nyrP2 ? nyrP1 - nyrP2 : nyrP2 - nyrP1;

                // npSeg counts grid nodes along the longer axis of the segment, and kx, ky are the
                // step per node. Example: 4 columns and 2 rows between the ends give npSeg 5.
                int npSeg = (dxa > dya ? dxa : dya) + 1;
                double kx = (SE[k].P2.X - SE[k].P1.X) / (npSeg - 1);
                double ky = (SE[k].P2.Y - SE[k].P1.Y) / (npSeg - 1);

                //Recorremos el segmento en paralelo en XY para evaluar los cuadrilateros de 4 vertices con ancho w en torno que que definen los lados del bundary
                PointL P1p, P2p;
                // Quarter-node steps from 0 to npSeg - 1 inclusive; npSeg 3 gives 9 samples at 0,
                // 0.25, ..., 2.
                for (double k0 = 0; k0 < npSeg - 0.75; k0 += 0.25)
                {
                    //Calcula vector perpendicular al segemento en cuestión de longitud w/2
                    if (k0 != npSeg - 1)
                    {
                        P1p = new PointL(SE[k].P1.X + kx * k0, SE[k].P1.Y + ky * k0);
                        P2p = SE[k].P2;
                    }
                    else
                    {
                        // At the last sample P1p would coincide with P2 and leave no direction, so
                        // the segment is taken reversed. The cross segment uses ±pv, so its ends
                        // are the same.
                        P1p = SE[k].P2;
                        P2p = SE[k].P1;
                    }

                    PointL pv = new SegmentL(P1p, P2p, presXY).GetPerpendicularVector(true);
                    // The cross segment from qp1 to qp2 is w long if the perpendicular has unit
                    // length.
                    pv.X *= (w / 2); pv.Y *= (w / 2);

                    //puntos de los vertices del cuadrillatero de ancho w para evaluar los puntos de la malla dentro de él
                    PointL qp1 = new PointL(P1p.X + pv.X, P1p.Y + pv.Y);
                    PointL qp2 = new PointL(P1p.X - pv.X, P1p.Y - pv.Y);
                    SegmentL segWs = new SegmentL(qp1, qp2, presXY);
                    
                    //Evaluamos los puntos de la malla en la anchura del segmento en el rango segW y obtenemos nuevos puntos nuevos sobre la marcha
                    int[] kXs, kYs;
                    PointL[] ps = segWs.GetPointsAtGridSimple2(P0, dXY, true, out kXs, out kYs);

                    //Ahora los nuevos puntos hay que filtrarlos para que no se repitan con los obtenidos en cada paso anterior de bola.
                    //Para ello utilizaremos la matriz para colocar 1s según se han ido detectando
                    //La matriz de 1s se va a inicializar a 0s por el rango Xmin e Ymin pertinentes del contorno del polilinea con ancho w (bundary o perimeter de los vertices)
                    //A la búsqueda/eliminación de repeditos le acompañamos la lógica de reconstruir la lista de puntos (y sus indices en la malla)
                    int[] kXsc = new int[0];
                    int[] kYsc = new int[0];
                    int[,] founds = new int[0, 0];

                    if (ps[0] != null)
                    {
                        // Node flags carry over across samples and segments, so a node is kept
                        // only the first time it appears.
                        ps = DeletePointDuplicates(ps, oldPoints, kXs, kYs, x0, y0, out kXsc, out kYsc, out founds);
                        oldPoints = founds;                        
                    }
                    
                    p  = PointL1D.ConcatePoints(p, ps);
                    kX = Math1D.Concate(kX, kXsc);
                    kY = Math1D.Concate(kY, kYsc);
                }
            }

            return p;
        }

        #endregion

        #region ForceMaxDistance; InterpolateZ; RangePoints

        /// <summary>
        /// Introduce nudos cada distancia máxima prefijada entre los segmentos de la polilinea
        /// </summary>        
        /// <param name="maxD">Distancia máxima entre nudos</param>
        /// <returns>Polilinea obtenida con nuevo número de nudos para forzar que la distancia máxima no supere maxD</returns>
        public PolylineL ForceMaxDistance(double maxD, double presXY)
        {
            double perimeter = GetPerimeter();
            // The output has 1 plus the sum of ceil(D12 / maxD) points, which is at most
            // ceil(perimeter / maxD) plus nP.
            int nMax = (int)Math.Ceiling(perimeter / maxD) + nP;
            
            PointL [] P0 =  new PointL[nMax];
            double[] Z0 = new double[nMax];
            
            int k0 = 0;
            P0[k0] = P[0].Copy();
            Z0[k0] = Z[0]; k0++;

            for (int k = 0; k < nP - 1; k++)
            {
                // Example: D12 10 and maxD 3 give nAdd 4, dAdd 2.5, and new points at 2.5, 5 and
                // 7.5.
                int nAdd = (int)Math.Ceiling(SE[k].D12 / maxD);
                double dAdd = SE[k].D12 / nAdd;
                for (int k1 = 1; k1 < nAdd; k1++) 
                {
                    P0[k0] = new PointL(P[k].X + SE[k].V12.X * dAdd * k1, P[k].Y + SE[k].V12.Y * dAdd * k1);
                    // Elevation is interpolated linearly by step; a NaN at either end makes the
                    // inserted values NaN.
                    Z0[k0] = Z[k] + (Z[k + 1] - Z[k]) / nAdd * k1;
                    k0++;
                }

                P0[k0] = P[k + 1].Copy();
                Z0[k0] = Z[k + 1]; k0++;
            }

            PolylineL pl = new PolylineL(PointL1D.ReDim(P0, k0), presXY);
            // Elevations are written after construction because the constructor sets every Z to
            // NaN.
            for (int k = 0; k < pl.Z.Length && k < k0; k++)
                pl.Z[k] = Z0[k];
            return pl;
        }

        /// <summary>
        /// Interpola valores de cota en los puntos de valores con indefinición de cota
        /// </summary>
        /// <returns>Número de valores interpolados</returns>
        public int InterpolateZ()
        {
            int nAdd = 0;
            // Leading NaN values have no known value before them and stay NaN, and trailing ones
            // likewise. If every value is NaN, nothing is interpolated and 0 is returned.
            int kFrom = 0, kTo = 0;
            while (kFrom < Z.Length && double.IsNaN(Z[kFrom])) kFrom++;
            kTo = kFrom + 1;

            while (kTo < Z.Length)
            {
                while (kTo < Z.Length && double.IsNaN(Z[kTo])) kTo++;
                
                if (kTo < Z.Length)
                {
                    for (int k = kFrom + 1; k < kTo; k++) //Interpolar
                    {
                        double d1 = P[k].Distance(P[kFrom]);
                        double d2 = P[k].Distance(P[kTo]);
                        // Weights come from straight distances to the two known points, not
                        // lengths along the polyline. Example: Z 10 and 20 at distances 1 and 3
                        // give 12.5.
                        Z[k] = (Z[kFrom] * d2 + Z[kTo] * d1) / (d1 + d2);     
                        nAdd++;
                    }

                    //esta instrucción solo es necesaria para múltiples intervalos donde está indefinido el valor
                    kFrom = kTo;
                    kTo = kFrom + 1;
                }
            }
            return nAdd;
        }

        /// <summary>
        /// Calculamos el rango de 2 puntos XY de la estrutura de puntos polilínea: equina inferior izquierda y superior derecha
        /// </summary>
        /// <returns>Rango de dos puntos XY del límite objeto polilinea</returns>
        public PointL[] RangePoints()
        {
            // Index 0 is the lower-left corner and index 1 the upper-right, as PolygonL callers
            // read rg[0] and rg[1].
            return PointL1D.RangePoints(P);
        }
        #endregion
    }
    
}
