// Stand-in for the GMap.NET library: the spherical (Web) Mercator projection of 256-pixel tiles,
// and great-circle distances.
using System;

namespace GMap.NET
{
    public class MercatorProjection
    {
        const int TileSize = 256;
        const double MaxLatitude = 85.05112878;
        const double EarthRadiusKm = 6378.137;

        /// <summary>Size of the whole world in pixels at a zoom level.</summary>
        internal static double WorldSize(double zoom)
        {
            return TileSize * Math.Pow(2, zoom);
        }

        /// <summary>Global pixel of a point at a zoom level (0,0 is the north-west corner of the world).</summary>
        internal static void ToPixel(PointLatLng p, double zoom, out double x, out double y)
        {
            double size = WorldSize(zoom);
            double lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, p.Lat)) * Math.PI / 180;
            x = (p.Lng + 180) / 360 * size;
            y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * size;
        }

        internal static PointLatLng FromPixel(double x, double y, double zoom)
        {
            double size = WorldSize(zoom);
            double lng = x / size * 360 - 180;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / size))) * 180 / Math.PI;
            return new PointLatLng(lat, lng);
        }

        /// <summary>Great-circle distance in kilometres.</summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double lat1 = p1.Lat * Math.PI / 180, lat2 = p2.Lat * Math.PI / 180;
            double dLat = lat2 - lat1, dLng = (p2.Lng - p1.Lng) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
