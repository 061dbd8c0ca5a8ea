using System.Linq;

namespace EvnoMex
{
    /// <summary>
    /// Triangle stored as three chained segments: S[k].P2 is S[k+1].P1, and S[2] closes back to
    /// S[0].P1. KP[k] names vertex k in an external point array and must follow every reordering of
    /// S.
    /// </summary>
    public class TriangleL
    {
        #region attributes and constructor

        /// <summary>
        /// Tres segments: S[k] va del vèrtex k al vèrtex següent
        /// </summary>
        public SegmentL[] S;
        /// <summary>
        /// index kP=KP[k] of the point at the start of S[k], starting at base S[0]. Its flipping need KP's flipping
        /// </summary>
        public int[] KP;
        /// <summary>
        /// equation of the triangle's plane: z = A*X+B*Y+C
        /// </summary>
        public double[] EqPar;
        /// <summary>
        /// initially false, set to true by EvaluateEqParam
        /// </summary>
        public bool okEqPar;

        /// <summary>
        /// Empty constructor
        /// </summary>
        public TriangleL()
        {
            S = new SegmentL[3];
            KP = new int[3];
            for (int k = 0; k < S.Length; k++)
            {
                S[k] = new SegmentL();
                KP[k] = k;
            }
            okEqPar = false;
        }
        /// <summary>
      /// Constructor of the triangle by the three points
      /// sure be leaving in counterclockwise form, me taking for S[0]. This way S[2] is CLOSE to S[0]
      /// </summary>
      /// <param name="P1"></param>
      /// <param name="P2"></param>
      /// <param name="P3"></param>
      /// <param name="presXY"></param>
        public TriangleL(PointL P1, PointL P2, PointL P3, double presXY)
        {
            S = new SegmentL[3];
            S[0] = new SegmentL(P1, P2, presXY);
            S[1] = new SegmentL(P2, P3, presXY);
            S[2] = new SegmentL(P3, P1, presXY);
            KP = new int[3];
            for (int k = 0; k < KP.Length; k++) KP[k] = k;
            ForceCounterClockWise(presXY);
            okEqPar = false;
        }
        /// <summary>
        ///  Constructor of the triangle given its base's segment and its third point
        /// </summary>
        /// <param name="S12"></param>
        /// <param name="P3"></param>
        /// <param name="presXY"></param>
        public TriangleL(SegmentL S12, PointL P3, double presXY)
        {
            S = new SegmentL[3];
            S[0] = new SegmentL(S12.P1, S12.P2, presXY);
            S[1] = new SegmentL(S12.P2, P3, presXY);
            S[2] = new SegmentL(P3, S12.P1, presXY);
            KP = new int[3];
            for (int k = 0; k < KP.Length; k++) KP[k] = k;
            ForceCounterClockWise(presXY);
            okEqPar = false;
        }
        /// <summary>
        ///  Constructor of the triangle from 3 indexes pointing to points of the array P
        /// </summary>
        /// <param name="P"></param>
        /// <param name="k1"></param>
        /// <param name="k2"></param>
        /// <param name="k3"></param>
        /// <param name="presXY"></param>
        public TriangleL(PointL[] P, int k1, int k2, int k3, double presXY)
        {
            S = new SegmentL[3];// P[k1], P[k2], P[k3] correspondents to S[k]
            S[0] = new SegmentL(P[k1], P[k2], presXY);
            S[1] = new SegmentL(P[k2], P[k3], presXY);
            S[2] = new SegmentL(P[k3], P[k1], presXY);
            KP = new int[3];
            KP[0] = k1;
            KP[1] = k2;
            KP[2] = k3;
            ForceCounterClockWise(presXY);
            okEqPar = false;
        }
        /// <summary>
        ///  constructor del triangle a partir de 3 indexs que apunten a punts de l'array P
        /// </summary>
        /// <param name="P"></param>
        /// <param name="KP0"></param>
        /// <param name="presXY"></param>
        public TriangleL(PointL[] P, int[] KP0, double presXY)
        {
            S = new SegmentL[3];// P[KP[0]], P[KP[1]], P[KP[2]] correspondents to S[k]
            S[0] = new SegmentL(P[KP0[0]], P[KP0[1]], presXY);
            S[1] = new SegmentL(P[KP0[1]], P[KP0[2]], presXY);
            S[2] = new SegmentL(P[KP0[2]], P[KP0[0]], presXY);
            // The caller's array is kept, not copied, so the swap in ForceCounterClockWise also
            // reorders KP0.
            KP = KP0;
            ForceCounterClockWise(presXY);
            okEqPar = false;
        }

        public void ForceCounterClockWise(double presXY)
        {
            // An angle above π at vertex 0 marks clockwise order. The triangle is rebuilt as
            // vertices 0, 2, 1, and KP[1] and KP[2] are swapped so that KP[k] still names the
            // start of S[k].
            if (GetVerticeAngle(0) > System.Math.PI)
                {
                TriangleL Tr = new TriangleL(this.S[0].P1, this.S[2].P1, this.S[1].P1, presXY);
                this.S[0] = Tr.S[0];
                this.S[1] = Tr.S[1];
                this.S[2] = Tr.S[2];
                Math0D.Swapping(ref KP[1], ref KP[2]);
                }
        }
        #endregion

        #region operations strings

        public TriangleL Copy(double presXY)
        {
            // Rebuilding from the vertex points reruns ForceCounterClockWise and resets KP to
            // 0,1,2, so KP is copied afterwards. EqPar is copied only once it has been evaluated.
            TriangleL T0 = new TriangleL(S[0].P1, S[1].P1, S[2].P1, presXY);
            for (int k = 0; k < KP.Length; k++) T0.KP[k] = KP[k];
            T0.okEqPar = okEqPar;
            if (okEqPar) T0.EqPar = Math1D.Copy(EqPar);
            return T0;
        }
        public string ToString(string sDoubleFormat)
        {
            return KP[0].ToString() + ":" + S[0].P1.ToString(sDoubleFormat) + ";"
                 + KP[1].ToString() + ":" + S[1].P1.ToString(sDoubleFormat) + ";"
                  + KP[2].ToString() + ":" + S[2].P1.ToString(sDoubleFormat);

        }
        public string ToStringS(string sDoubleFormat)
        {
            return S[0].ToString(sDoubleFormat) + ";"
                 + S[1].ToString(sDoubleFormat) + ";"
                 + S[2].ToString(sDoubleFormat);

        }
        #endregion

        #region vertices

        /// <summary>
        /// NOTE: it is not the KP index but the vertex point itself
        /// retorna el punt del vèrtex en l'índex, que deu estar entre 0 y 2.
        /// </summary>
        /// <param name="verticeIndex"></param>
        /// <returns></returns>
        public PointL GetVerticePoint(int verticeIndex)
        {
            // verticeIndex must be 0..2; it is not wrapped.
            return S[verticeIndex].P1;
        }
        /// <summary>
        ///  Els tres punts de un triangle; amb ok4 s'afegeix el primer al final
        /// </summary>
        /// <param name="ok4"></param>
        /// <returns></returns>
        public PointL[] GetVerticePoints(bool ok4)
        {
            PointL[] Pu;
                // ok4 repeats vertex 0 at the end, giving a closed four-point outline.
                if (ok4)
                    Pu = new PointL[] { S[0].P1, S[1].P1, S[2].P1, S[0].P1 };
                else
                    Pu = new PointL[] { S[0].P1, S[1].P1, S[2].P1 };
            return Pu;
        }
        /// <summary>
        /// retorna l'angle en el vèrtex de l'índex, que deu estar entre 0 y 2
        /// </summary>
        /// <param name="verticeIndex"></param>
        /// <returns></returns>
        public double GetVerticeAngle(int verticeIndex)
        {
            int k1 = NextIndex(verticeIndex);
            return S[verticeIndex].Angle(S[k1].P2);
        }
        /// <summary>
        ///  angles dels tres vèrtexs, presos en sentit antihorari
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <param name="P3"></param>
        /// <returns></returns>
        public static double[] GetVerticeAngles(PointL P1, PointL P2, PointL P3)
        {
            double[] ang = new double[3];
            ang[0] = P1.Angle(P2, P3);
            if (ang[0] > System.Math.PI) //this is to be ensured if the two first points are not in counterclockwise order
            {// P1 key is not in a counterclock form
                ang[0] = P1.Angle(P3, P2);
                ang[1] = P3.Angle(P2, P1);
                ang[2] = P2.Angle(P1, P3);
            }
            else
            {// P1 key is in a counterclock form
                ang[1] = P2.Angle(P3, P1);
                ang[2] = P3.Angle(P1, P2);
            }
            return ang;
        }

        #endregion vertices

        #region indices
        /// <summary>
        ///  devuelve el index de [0,1,2] que no es ni k0 ni k1
        /// </summary>
        /// <param name="k0"></param>
        /// <param name="k1"></param>
        /// <returns></returns>
        public static int GetRemainingIndex(int k0, int k1)
        { // retorna el index que no és ni k0 ni k1, indexs sempre en [0,1,2]
            // Indices must be distinct values in [0,2]: (0,1)→2, (0,2)→1, (1,2)→0. Equal indices
            // have no single remaining index.
            int k2 = 0;
            if (k0 != 1 && k1 != 1) k2 = 1;
            else if (k0 != 2 && k1 != 2) k2 = 2;
            return k2;
        }
        /// <summary>
        /// retorna l'index següent de [0,1,2]
        /// </summary>
        /// <param name="index0"></param>
        /// <returns></returns>
        public static int NextIndex(int index0)
        { // devuelve el index de [0,1,2] siguiente 
            // Valid only for 0..2; 2 wraps to 0.
            int index1 = index0 + 1;
            if (index1 > 2) index1 = 0;
            return index1;
        }
        /// <summary>
        /// donats dos triangles que tenen una aresta comuna, retorna els indexs que han de ser compartits en els vertexs dels dos triangles
        /// </summary>
        /// <param name="KP1"></param>
        /// <param name="KP2"></param>
        /// <param name="K1"></param>
        /// <param name="K2"></param>
        /// <returns></returns>
        public static bool HaveCommonBase(int[] KP1, int[] KP2,ref int[] K1,ref int[] K2)
        {
            // On success K1 holds the positions in KP1 of the two shared vertices followed by the
            // unshared one, and K2 the matching positions in KP2. Example: KP1 = {4,7,9} and KP2 =
            // {9,2,7} give K1 = {1,2,0} and K2 = {2,0,1}. A -1 from FindFirstIndex is taken as not
            // found, and K1 and K2 are left unchanged when fewer than two indices are shared.
            bool Ok = false;
            int k20 = Math1D.FindFirstIndex(KP2, KP1[0]);
            int k21 = Math1D.FindFirstIndex(KP2, KP1[1]);
            int k22 = Math1D.FindFirstIndex(KP2, KP1[2]);
            if (k20 != -1 && k21 != -1)
            {
                K1 = new int[] { 0, 1, 2 };
                K2 = new int[] { k20, k21, GetRemainingIndex(k20, k21) };
                Ok = true;
            }
            else if (k20 != -1 && k22 != -1)
            {
                K1 = new int[] { 0, 2, 1 };
                K2 = new int[] { k20, k22, GetRemainingIndex(k20, k22) };
                Ok = true;
            }
            else if (k21 != -1 && k22 != -1)
            {
                K1 = new int[] { 1, 2, 0 };
                K2 = new int[] { k21, k22, GetRemainingIndex(k21, k22) };
                Ok = true;
            }
            return Ok;
        }
        #endregion indices

        #region debate sobre si donats dos triangles amb una aresta comuna estàn en el criteri de ser girats o no
        /// <summary>
        ///  donats els triangles P1-P2-P3 i P1-P2-P4 amb l'aresta comuna P1-P2, indica si cal canviar-la per P3-P4:
        ///  cert si l'angle mínim millora i el quadrilàter és convex
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <param name="P3"></param>
        /// <param name="P4"></param>
        /// <returns></returns>
        public static bool ToBeFlipped(PointL P1, PointL P2, PointL P3, PointL P4)
        {
            double A12 = GetVerticeAngles(P1, P2, P3).Min();
            double B12 = GetVerticeAngles(P1, P2, P4).Min();
            double A34 = GetVerticeAngles(P3, P4, P1).Min();
            double B34 = GetVerticeAngles(P3, P4, P2).Min();
            // Strict comparison: the flip must raise the smallest of the six angles. Ties keep the
            // current edge, so two equal configurations cannot flip back and forth.
            bool Ok = System.Math.Min(A12, B12) < System.Math.Min(A34, B34);
            if (Ok)
            {
                TriangleL T12 = new TriangleL(P3, P4, P1, 0);
                TriangleL T34 = new TriangleL(P3, P4, P2, 0);
                // Convexity test with zero tolerance: P2 must be strictly outside P3-P4-P1 and P1
                // strictly outside P3-P4-P2. A point lying on an edge also blocks the flip.
                int IN = T12.GetPointPosition(P2, 0);
                Ok = (IN == -1);
                if (Ok)
                {
                    IN = T34.GetPointPosition(P1, 0);
                    Ok = (IN == -1);
                }
            }
            return Ok;
        }
        #endregion
        #region operacions geomètriques 
        /// <summary>
        ///  retorna el centroide del triangle: el punt d'intersecció de les tres medianes del triangle.
        /// </summary>
        /// <returns></returns>
        public PointL Centroid()
        {
            PointL C = new PointL(0,0);
            for (int k = 0; k < 3; k++)
            {
                C.X += S[k].P1.X;
                C.Y += S[k].P1.Y;
            }
            C.X /= 3;
            C.Y /= 3;
            return C;
        }
        /// <summary>
        /// dona l'àrea del triangle donada la base baseIndex des de 0 a 2
        /// </summary>
        /// <param name="baseIndex"></param>
        /// <returns></returns>
        public double Area(int baseIndex)
        {
            // Any base index gives the same area, up to rounding.
            return S[baseIndex].D12 * GetHeight(baseIndex) / 2;
        }
        /// <summary>
        /// dona l'altura del triangle donada la base baseIndex des de 0 a 2
        /// </summary>
        /// <param name="baseIndex"></param>
        /// <returns></returns>
        public double GetHeight(int baseIndex)
        {
            int k1 = NextIndex(baseIndex);
            // S[k1].P2 is the vertex opposite side baseIndex, so the height is that vertex's
            // distance to the side's line.
            return S[baseIndex].LE.DistanceToPoint(S[k1].P2);
        }
        /// <summary>
        /// donat un punt, si està sobre un costat del triangle retorna l'index d'aquest costat entre 0 i 2.
        /// Si està fora retorna -1. Si està dins retorna 3.
        /// </summary>
        /// <param name="P0"></param>
        /// <param name="presXY"></param>
        /// <returns></returns>
        public int GetPointPosition_old(PointL P0, double presXY)
        {
            // Same return codes as GetPointPosition, but each side is matched by distance to its
            // whole line LE.
            int pos = -1;
            for (int k = 0; k < S.Length; k++)
            {
                if (S[k].LE.DistanceToPoint(P0) <= presXY)
                {
                    pos = k;
                    k = S.Length;
                }
            }
            if (pos == -1)
            {
                pos = 3;
                for (int k = 0; k < S.Length; k++)
                {
                    if (GetVerticeAngle(k) < S[k].Angle(P0))
                    {
                        pos = -1;
                        k = S.Length;
                    }
                }
            }
            return pos;
        }

        /// <summary>
        /// Returns the side index 0..2 when P0 is on that side's line within tolerance and not
        /// outside, -1 when outside, and 3 when inside.
        /// </summary>
        public int GetPointPosition(PointL P0, double presXY)
        {
            int pos = 3;
            double epsilon2 = presXY * presXY; //presXY es el radi de incertesa de si està dessobre o no.
            // Positive for counterclockwise vertex order. Collinear vertices give 0, and then no
            // point is ever reported outside.
            double triangleOrientation = S[0].CrossProduct(S[1]);
            for (int k = 0; k < S.Length; k++)
            {
                SegmentL SK = new SegmentL(S[k].P1, P0, presXY);
                double cP = S[k].CrossProduct(SK);
                // The threshold applies to the cross product, which is edge length times
                // perpendicular offset: for an edge of length 10 and presXY = 0.1 it allows an
                // offset of 0.001.
                if (System.Math.Abs(cP) <= epsilon2)
                {
                    // Kept only if no later side finds P0 outside; at a vertex the last matching
                    // side wins.
                    pos = k; // on the line of side k: the other sides tell if it is beyond a vertex
                }
                else if (triangleOrientation * cP < 0)
                {
                    // Outside one side means outside the triangle, so the loop stops. Otherwise 3
                    // stands for strictly inside.
                    pos = -1; k = S.Length;
                }
            }
            return pos;
        }
        #endregion geometric class operations

        #region triangle equation

        public bool EvaluateEqParam(double z0, double z1, double z2)
        {
            Point3L P0L = new Point3L(S[0].P1, z0);
            Point3L P1L = new Point3L(S[1].P1, z1);
            Point3L P2L = new Point3L(S[2].P1, z2);
            double[] par =P0L.GetPlaneEquation(P1L, P2L);

            // The mapping from par reads the plane as par[0]x + par[1]y + par[2]z = par[3]. par[2]
            // = 0 means a vertical plane, where z is not a function of x and y.
            okEqPar = (par[2] != 0);
            if (okEqPar) EqPar = new double[] { -par[0] / par[2], -par[1] / par[2],  par[3] / par[2] };
            else//repetint des de P0 si fa falta
            {
                Point3L V0 = P0L.GetVectorFrom(P0L);
                Point3L V1 = P1L.GetVectorFrom(P0L);
                Point3L V2 = P2L.GetVectorFrom(P0L);
                 par = V0.GetPlaneEquation(V1, V2);
                okEqPar = (par[2] != 0);

                // If this attempt fails too, EqPar becomes the mean height but okEqPar stays
                // false, so InterpolateInPlane still returns NaN.
                if (okEqPar)
                {
                    EqPar = new double[] { -par[0] / par[2], -par[1] / par[2], par[3] / par[2] };
                    // Moves the constant back to absolute coordinates: C += z0 - A·x0 - B·y0.
                    EqPar[2] += -EqPar[0] * P0L.X - EqPar[1] * P0L.Y + P0L.Z;
                }
                else EqPar = new double[] { 0, 0, (z0 + z1 + z2) / 3.0 };

            }
            return okEqPar;
        }


        /// <summary>
        ///  retorna la z del pla en el punt P
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public double InterpolateInPlane(PointL P)
        {
            // NaN until EvaluateEqParam has succeeded.
            if (okEqPar)
                return EqPar[0] * P.X + EqPar[1] * P.Y + EqPar[2];
            else return double.NaN;
        }
        #endregion


        /// <summary>
        /// Se'n va de x mínima a x màxima i de y mínima a y màxima (emparellant la d'y mínima amb la d'x mínima)
        /// </summary>
        /// <returns></returns>
        public PointL[] RangePoints()
        {
            return PointL1D.RangePoints(new PointL[] { S[0].P1, S[1].P1, S[2].P1 });
        }
    }
}
