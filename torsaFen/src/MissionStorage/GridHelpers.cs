using Clipper2Lib;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    public static class GridHelpers
    {
        /// <summary>
        /// Area of the polygon in m², measured in the UTM zone of its centre.
        /// </summary>
        public static double CalculatePolygonArea(List<PointLatLngAlt> points)
        {
            if (points == null || points.Count < 3)
                return 0;
            return Math.Abs(Clipper.Area(new Utm(points).ToUtm(points)));
        }

        /// <summary>
        /// One UTM zone (the one of the points' centre) used for all points of a pattern, so that a pattern across a zone border stays in metres.
        /// </summary>
        internal class Utm
        {
            readonly MathTransform toUtm, fromUtm;
            readonly PointLatLngAlt centre;

            public Utm(List<PointLatLngAlt> points)
            {
                double lat = points.Average(p => p.Lat), lng = points.Average(p => p.Lng);
                centre = new PointLatLngAlt(lat, lng);
                int zone = Math.Max(1, Math.Min(60, (int)Math.Floor((lng + 180.0) / 6.0) + 1));
                var wgs = GeographicCoordinateSystem.WGS84;
                var utm = ProjectedCoordinateSystem.WGS84_UTM(zone, lat >= 0);
                var factory = new CoordinateTransformationFactory();
                toUtm = factory.CreateFromCoordinateSystems(wgs, utm).MathTransform;
                fromUtm = factory.CreateFromCoordinateSystems(utm, wgs).MathTransform;
            }

            /// <summary>The true bearing (degrees) as an angle from grid north in radians, taken at the centre (UTM grid north is off true north by up to a few degrees).</summary>
            public double GridAngle(double bearing)
            {
                PointD a = ToUtm(centre), b = ToUtm(centre.newpos(bearing, 1000));
                return Math.Atan2(b.x - a.x, b.y - a.y);
            }

            public PointD ToUtm(PointLatLngAlt p)
            {
                double[] xy = toUtm.Transform(new[] { p.Lng, p.Lat });
                return new PointD(xy[0], xy[1]);
            }

            public PathD ToUtm(IEnumerable<PointLatLngAlt> points)
            {
                return new PathD(points.Select(ToUtm));
            }

            public PointLatLngAlt ToLatLng(PointD p, double alt, string tag)
            {
                double[] lnglat = fromUtm.Transform(new[] { p.x, p.y });
                return new PointLatLngAlt(lnglat[1], lnglat[0], alt) { Tag = tag };
            }
        }
    }
}
