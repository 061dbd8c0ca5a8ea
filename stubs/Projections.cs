// Stand-in for DHI's MIKE Zero library (DHI.Projections): not DHI's code.
// A WKT projection string is handed on to ProjNET; any other string (such as "NON-UTM") is plain planar coordinates.
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DHI.Projections
{
    public class Cartography
    {
        readonly MathTransform toProj, toGeo;
        readonly double e0, n0, cosO, sinO;

        /// <summary>
        /// Grid with its origin at (longitude, latitude) and its y axis turned orientation degrees clockwise from north
        /// </summary>
        public Cartography(string projectionString, double longitude, double latitude, double orientation)
        {
            CoordinateSystem cs = null;
            try { cs = new CoordinateSystemFactory().CreateFromWkt(projectionString); }
            catch (Exception) { }
            if (cs != null)
            {
                ICoordinateTransformation t = new CoordinateTransformationFactory().CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, cs);
                toProj = t.MathTransform;
                toGeo = t.MathTransform.Inverse();
            }
            Geo2Proj(longitude, latitude, out e0, out n0);
            cosO = Math.Cos(orientation * Math.PI / 180.0);
            sinO = Math.Sin(orientation * Math.PI / 180.0);
        }

        public void Geo2Proj(double lon, double lat, out double easting, out double northing)
        {
            double[] p = toProj == null ? new[] { lon, lat } : toProj.Transform(new[] { lon, lat });
            easting = p[0];
            northing = p[1];
        }

        public void Geo2Xy(double lon, double lat, out double x, out double y)
        {
            double e, n;
            Geo2Proj(lon, lat, out e, out n);
            e -= e0;
            n -= n0;
            x = e * cosO - n * sinO;
            y = e * sinO + n * cosO;
        }

        public void Xy2Geo(double x, double y, out double lon, out double lat)
        {
            double e = e0 + x * cosO + y * sinO;
            double n = n0 - x * sinO + y * cosO;
            double[] p = toGeo == null ? new[] { e, n } : toGeo.Transform(new[] { e, n });
            lon = p[0];
            lat = p[1];
        }
    }
}
