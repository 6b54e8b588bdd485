// Stand-in for the support library's UTM position: easting/northing in metres in a WGS84 UTM
// zone (negative zone = southern hemisphere), converted through the ProjNET package.
using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Utilities
{
    [Serializable]
    public struct utmpos
    {
        public double x;
        public double y;
        public int zone;
        public string Tag;

        public utmpos(double x, double y, int zone)
        {
            this.x = x;
            this.y = y;
            this.zone = zone;
            Tag = null;
        }

        public PointLatLngAlt ToLLA()
        {
            double[] ll;
            MathTransform t = Transforms(zone).Item2;
            lock (t)
                ll = t.Transform(new[] { x, y });
            return new PointLatLngAlt(ll[1], ll[0]) { Tag = Tag };
        }

        public static List<utmpos> ToList(List<double[]> list, int zone)
        {
            List<utmpos> result = new List<utmpos>(list.Count);
            foreach (double[] p in list)
                result.Add(new utmpos(p[0], p[1], zone));
            return result;
        }

        /// <summary>{easting, northing} of lat/lng in the given zone.</summary>
        internal static double[] Forward(int zone, double lat, double lng)
        {
            MathTransform t = Transforms(zone).Item1;
            lock (t)
                return t.Transform(new[] { lng, lat });
        }

        static readonly Dictionary<int, Tuple<MathTransform, MathTransform>> cache = new Dictionary<int, Tuple<MathTransform, MathTransform>>();

        /// <summary>(WGS84 to UTM, UTM to WGS84) for a zone, built once.</summary>
        static Tuple<MathTransform, MathTransform> Transforms(int zone)
        {
            lock (cache)
            {
                Tuple<MathTransform, MathTransform> t;
                if (!cache.TryGetValue(zone, out t))
                {
                    if (zone == 0 || Math.Abs(zone) > 60)
                        throw new ArgumentOutOfRangeException(nameof(zone), "UTM zone must be 1..60 or -1..-60");
                    var utm = ProjectedCoordinateSystem.WGS84_UTM(Math.Abs(zone), zone > 0);
                    var factory = new CoordinateTransformationFactory();
                    t = Tuple.Create(
                        factory.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, utm).MathTransform,
                        factory.CreateFromCoordinateSystems(utm, GeographicCoordinateSystem.WGS84).MathTransform);
                    cache[zone] = t;
                }
                return t;
            }
        }
    }
}
