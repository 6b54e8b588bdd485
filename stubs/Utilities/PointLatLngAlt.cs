// Stand-in for the support library's geographic point: latitude/longitude in degrees, altitude
// in metres, with great-circle distance/bearing/offset helpers and UTM conversion.
using System;
using System.Collections.Generic;
using System.Globalization;
using GMap.NET;

namespace Utilities
{
    [Serializable]
    public class PointLatLngAlt
    {
        /// <summary>Mean earth radius in metres used by every distance helper here.</summary>
        public const double EarthRadius = 6371000.0;
        const double deg2rad = Math.PI / 180.0;
        const double rad2deg = 180.0 / Math.PI;

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double Alt { get; set; }
        public string Tag { get; set; }

        /// <summary>A new point at 0,0,0 on every call, so no caller can change a shared instance.</summary>
        public static PointLatLngAlt Zero => new PointLatLngAlt();

        public PointLatLngAlt() { }

        public PointLatLngAlt(double lat, double lng, double alt = 0)
        {
            Lat = lat;
            Lng = lng;
            Alt = alt;
        }

        public PointLatLngAlt(PointLatLng p) : this(p.Lat, p.Lng) { }

        public PointLatLngAlt(Locationwp wp) : this(wp.lat, wp.lng, wp.alt) { }

        public static implicit operator PointLatLng(PointLatLngAlt p)
        {
            return p == null ? PointLatLng.Empty : new PointLatLng(p.Lat, p.Lng);
        }

        public static implicit operator PointLatLngAlt(PointLatLng p)
        {
            return new PointLatLngAlt(p);
        }

        public PointLatLng ToPointLatLng()
        {
            return new PointLatLng(Lat, Lng);
        }

        /// <summary>Great-circle (haversine) distance in metres.</summary>
        public double GetDistance(PointLatLngAlt p)
        {
            double lat1 = Lat * deg2rad, lat2 = p.Lat * deg2rad;
            double dLat = lat2 - lat1, dLng = (p.Lng - Lng) * deg2rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * EarthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(Math.Max(0, 1 - a)));
        }

        /// <summary>Initial great-circle bearing towards p, degrees 0..360.</summary>
        public double GetBearing(PointLatLngAlt p)
        {
            double lat1 = Lat * deg2rad, lat2 = p.Lat * deg2rad;
            double dLng = (p.Lng - Lng) * deg2rad;
            double y = Math.Sin(dLng) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng);
            return (Math.Atan2(y, x) * rad2deg + 360.0) % 360.0;
        }

        /// <summary>The point reached from here along a great circle (bearing in degrees, distance in metres); keeps Alt.</summary>
        public PointLatLngAlt newpos(double bearing, double distance)
        {
            double lat1 = Lat * deg2rad, lng1 = Lng * deg2rad, brg = bearing * deg2rad;
            double d = distance / EarthRadius;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brg));
            double lng2 = lng1 + Math.Atan2(Math.Sin(brg) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            double lngDeg = (lng2 * rad2deg + 540.0) % 360.0 - 180.0;
            return new PointLatLngAlt(lat2 * rad2deg, lngDeg, Alt);
        }

        /// <summary>The point moved east and north by the given metres (flat-earth offset); keeps Alt.</summary>
        public PointLatLngAlt gps_offset(double east, double north)
        {
            double dLat = north / EarthRadius * rad2deg;
            double dLng = east / (EarthRadius * Math.Cos(Lat * deg2rad)) * rad2deg;
            return new PointLatLngAlt(Lat + dLat, Lng + dLng, Alt);
        }

        /// <summary>UTM zone 1..60, negative in the southern hemisphere.</summary>
        public int GetUTMZone()
        {
            int zone = (int)Math.Floor((Lng + 180.0) / 6.0) + 1;
            zone = Math.Max(1, Math.Min(60, zone));
            return Lat < 0 ? -zone : zone;
        }

        /// <summary>Each point as {easting, northing} in the given UTM zone (negative = south).</summary>
        public static List<double[]> ToUTM(int utmzone, List<PointLatLngAlt> list)
        {
            List<double[]> result = new List<double[]>(list.Count);
            foreach (PointLatLngAlt p in list)
                result.Add(utmpos.Forward(utmzone, p.Lat, p.Lng));
            return result;
        }

        /// <summary>Intersection of segments p1-p2 and p3-p4 in the lat/lng plane, or null when they don't cross.</summary>
        public static PointLatLngAlt FindLineIntersection(PointLatLngAlt p1, PointLatLngAlt p2, PointLatLngAlt p3, PointLatLngAlt p4)
        {
            double dx12 = p2.Lng - p1.Lng, dy12 = p2.Lat - p1.Lat;
            double dx34 = p4.Lng - p3.Lng, dy34 = p4.Lat - p3.Lat;
            double denom = dy12 * dx34 - dx12 * dy34;
            if (denom == 0)
                return null;
            double t1 = ((p1.Lng - p3.Lng) * dy34 + (p3.Lat - p1.Lat) * dx34) / denom;
            double t2 = ((p3.Lng - p1.Lng) * dy12 + (p1.Lat - p3.Lat) * dx12) / -denom;
            if (t1 < 0 || t1 > 1 || t2 < 0 || t2 > 1)
                return null;
            return new PointLatLngAlt(p1.Lat + dy12 * t1, p1.Lng + dx12 * t1, p1.Alt + (p2.Alt - p1.Alt) * t1);
        }

        public override bool Equals(object obj)
        {
            PointLatLngAlt p = obj as PointLatLngAlt;
            return !ReferenceEquals(p, null) && p.Lat == Lat && p.Lng == Lng && p.Alt == Alt;
        }

        public override int GetHashCode()
        {
            return Lat.GetHashCode() ^ (Lng.GetHashCode() * 397) ^ (Alt.GetHashCode() * 17);
        }

        public static bool operator ==(PointLatLngAlt a, PointLatLngAlt b)
        {
            if (ReferenceEquals(a, b))
                return true;
            return !ReferenceEquals(a, null) && a.Equals(b);
        }

        public static bool operator !=(PointLatLngAlt a, PointLatLngAlt b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Lat, Lng, Alt);
        }
    }
}
