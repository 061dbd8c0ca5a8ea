namespace EvnoMex
{
    /// <summary>
    /// Punt o vector en 3D
    /// </summary>
    public class Point3L 
    {

        public double X, Y, Z;

        /// <summary>
        /// creador sense X-Y-Z
        /// </summary>
        public Point3L() 
        {
            // An unset point starts as NaN, so using it before assignment gives NaN results
            // instead of a point at the origin.
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
        }
        /// <summary>
        /// creador amb X-Y-Z
        /// </summary>
        /// <param name="pX"></param>
        /// <param name="pY"></param>
        /// <param name="pZ"></param>
        public Point3L(double pX, double pY, double pZ) 
        {
            X = pX;
            Y = pY;
            Z = pZ;
        }
        /// <summary>
        /// creador amb XY i Z
        /// </summary>
        /// <param name="P2"></param>
        /// <param name="pZ"></param>
        public Point3L(PointL P2,double pZ)
        {
            X  = P2.X;
            Y  = P2.Y;
            Z = pZ;
        }
        /// <summary>
        /// calcula el vector que va de P0 a this
        /// </summary>
        /// <param name="P0"></param>
        /// <returns></returns>
        public Point3L GetVectorFrom(Point3L P0)
        {
            // This is this minus P0. For example, (3,4,5) from (1,1,1) gives (2,3,4).
            Point3L V0 = new Point3L(X - P0.X, Y - P0.Y, Z - P0.Z);
            return V0;
        }
        /// <summary>
        /// calcula el producte escalar de el vector que s'origina a 0,0,0 i acaba a this amb el vector V0
        /// </summary>
        /// <param name="V0"></param>
        /// <returns></returns>
        public double ScalarProduct(Point3L V0)
        {
            double dot = X * V0.X + Y * V0.Y + Z * V0.Z;
            return dot;
        }
        /// <summary>
        /// Calcula el producte vectorial entre el vector this i V0
        /// </summary>
        /// <param name="V0"></param>
        /// <returns></returns>
        public Point3L VectorialProduct(Point3L V0)
        {
            Point3L res = new Point3L(Y * V0.Z - Z * V0.Y, Z * V0.X - X * V0.Z, X * V0.Y - Y * V0.X);
            return res;
        }
        /// <summary>
        ///  Calcula els paràmetres Ax + By + Cz = D de la equació del pla que conte els tres punts
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <returns></returns>
        public double[] GetPlaneEquation(Point3L P1, Point3L P2)
        {
            Point3L v1 = this.GetVectorFrom(P1);
            Point3L v2 = this.GetVectorFrom(P2);
            // The normal comes from the two edge vectors. If the three points coincide or are
            // collinear, it is (0,0,0) and all four coefficients are 0.
            Point3L p = v1.VectorialProduct(v2);
            // D is the normal dotted with a point on the plane. For example, (0,0,1), (1,0,1),
            // (0,1,1) give normal (0,0,1) and D=1, so z=1.
            double D = this.ScalarProduct(p);
            return new double[] { p.X, p.Y, p.Z, D };
        }
    }
}
