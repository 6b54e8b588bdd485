/*
 * Holds one fence zone whose kind is set by Waypoint.id. Polygon fences use Bounds as their
 * vertices. Circle fences use Waypoint's position as the centre and p1 as the radius.
 * CheckGeofenceViolation tests a single point. CheckGeofenceViolationVector tests a flight leg: it
 * checks the end point first, then whether the leg crosses the boundary. Waypoint must be set
 * before either check, because both read its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    [Serializable]
    public class GeoFence : IDisposable
    {
        public List<PointLatLngAlt> Bounds { get; set; }
        public Locationwp Waypoint { get; set; }
        public string Name { get; set; }

        public static int DEFAULT_ALT_LOWER_BOUND_M = -10000;
        public static int DEFAULT_ALT_UPPER_BOUND_M = 100000;

        public int alt_lower_bound_m = DEFAULT_ALT_LOWER_BOUND_M;
        public int alt_upper_bound_m = DEFAULT_ALT_UPPER_BOUND_M;
        public GeoFence()
        {
            Bounds = new List<PointLatLngAlt>();
        }

        public GeoFence(Locationwp wp)
        {
            Bounds = new List<PointLatLngAlt>();
            Waypoint = wp;
        }

        /// <summary>
        /// Builds a square of four corners around p, each offset by offset along both gps_offset
        /// axes, in the order (-,-), (-,+), (+,+), (+,-).
        /// </summary>
        public GeoFence(PointLatLngAlt p, int offset = 100)
        {
            Bounds = new List<PointLatLngAlt>();
            Bounds.Add(p.gps_offset(-offset, -offset));
            Bounds.Add(p.gps_offset(-offset, offset));
            Bounds.Add(p.gps_offset(offset, offset));
            Bounds.Add(p.gps_offset(offset, -offset));
        }

        /// <summary>
        /// For a polygon fence with N vertices it returns N edges: each pair of neighbouring points
        /// plus the closing edge from the last point back to the first. For other fence types it
        /// returns an empty list.
        /// </summary>
        private List<Tuple<GMap.NET.PointLatLng, GMap.NET.PointLatLng>> getPolygonEdges()
        {
            List<Tuple<GMap.NET.PointLatLng, GMap.NET.PointLatLng>> polygonEdges = new List<Tuple<GMap.NET.PointLatLng, GMap.NET.PointLatLng>>();

            if (Waypoint.id != (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION && Waypoint.id != (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION)
            {
                return polygonEdges; //It's not a polygon type
            }

            for(int i = 0; i < Bounds.Count; i++)
            {
                if (i > 0)
                    polygonEdges.Add( new Tuple<GMap.NET.PointLatLng, GMap.NET.PointLatLng>( Bounds[i-1], Bounds[i] ) );
            }
            //Close the polygonm, add last edge
            polygonEdges.Add(new Tuple<GMap.NET.PointLatLng, GMap.NET.PointLatLng>(Bounds[Bounds.Count - 1], Bounds[0]));
            return polygonEdges;

        }

        /// <summary>
        /// For an inclusion polygon, only a leg that starts inside and crosses an edge counts. An
        /// exclusion polygon counts any edge crossing. A circle inclusion fence is judged only by
        /// the target point.
        /// </summary>
        public bool CheckGeofenceViolationVector(PointLatLngAlt fromPoint, PointLatLngAlt targetPoint)
        {
            if (CheckGeofenceViolation(targetPoint))
                return true;

            switch (Waypoint.id)
            {
                case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                    if (IsPointInPolygon(fromPoint) && IsVectorCrossPolygon(fromPoint, targetPoint))
                        return true;
                    break;
                case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                    if(IsVectorCrossPolygon(fromPoint, targetPoint))
                        return true;
                    break;
                case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                    if (IsVectorCrossCircle(fromPoint, targetPoint))
                        return true;

                    break;
            }

            return false;
        }

        /// <summary>
        /// Inclusion fences are violated outside their area and exclusion fences inside it. Any
        /// other Waypoint.id is treated as a violation.
        /// </summary>
        public bool CheckGeofenceViolation(PointLatLngAlt point)
        {
            switch (Waypoint.id)
            {
                case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                    if (IsPointInPolygon(point))
                        return false;
                    return true;
                case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                    if (IsPointInPolygon(point))
                        return true;
                    return false;
                case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION:
                    if (IsPointInCircle(point, Waypoint.p1)) //p1 of a circle fence is its radius
                        return false;
                    return true;
                case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                    if (IsPointInCircle(point, Waypoint.p1))
                        return true;
                    return false;
                default:
                    System.Diagnostics.Debug.WriteLine("Geofence type not matched");
                    return true;

            }
        }

        /// <summary>
        /// Builds the circle's diameter at right angles to the leg's bearing and reports a crossing
        /// when the leg intersects that diameter. For a leg heading 0, the diameter runs from
        /// bearing 90 to bearing 270 through the centre.
        /// </summary>
        private bool IsVectorCrossCircle(PointLatLngAlt fromPoint, PointLatLngAlt targetPoint)
        {
            var circlePoint = Waypoint.toLatLonAlt();
            var fenceBearing = fromPoint.GetBearing(targetPoint);
            var fenceClosingBearing1 = fenceBearing + 90;

            float fenceRadius = Waypoint.p1;

            var fenceClosingPoint1 = circlePoint.newpos(fenceClosingBearing1, fenceRadius);
            var fenceClosingPoint2 = circlePoint.newpos(fenceClosingBearing1 + 180, fenceRadius);

            if (PointLatLngAlt.FindLineIntersection(fromPoint, targetPoint, fenceClosingPoint1, fenceClosingPoint2) != null)
                return true;

            return false;
        }

        private bool IsVectorCrossPolygon(PointLatLngAlt fromPoint, PointLatLngAlt targetPoint)
        {
            var polygonEdges = getPolygonEdges();
            foreach (var edge in polygonEdges)
            {
                if (PointLatLngAlt.FindLineIntersection(fromPoint, targetPoint, edge.Item1, edge.Item2) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Even-odd test: each edge that straddles the test point's Lng and meets that line below
        /// the point's Lat flips the result. The strict and non-strict comparisons count a shared
        /// vertex once. They also ensure the two Lng values differ before the division.
        /// </summary>
        private bool IsPointInPolygon(PointLatLngAlt testPoint)
        {
            bool result = false;
            int j = Bounds.Count() - 1; //Previous point in polygon
            for(int i = 0; i < Bounds.Count(); i++) //Check this point to every other point in polygon
            {
                if ((Bounds[i].Lng < testPoint.Lng && Bounds[j].Lng >= testPoint.Lng)
                || (Bounds[j].Lng < testPoint.Lng && Bounds[i].Lng >= testPoint.Lng))
                {
                    if (Bounds[i].Lat + (testPoint.Lng - Bounds[i].Lng) / (Bounds[j].Lng - Bounds[i].Lng) * (Bounds[j].Lat - Bounds[i].Lat) < testPoint.Lat)
                    {
                        result = !result; //Change state.
                    }
                }
                j = i; //Save current point as previous
            }

            return result;
        }

        /// <summary>
        /// A point exactly on the radius counts as inside.
        /// </summary>
        private bool IsPointInCircle(PointLatLngAlt testPoint, float radius)
        {
            var circlePoint = Waypoint.toLatLonAlt();

            if (circlePoint.GetDistance(testPoint) <= radius)
                return true;
            
            return false;
        }

        /// <summary>
        /// Only the vertex list is released; Waypoint and Name are left as they are.
        /// </summary>
        public void Dispose()
        {
            Bounds.Clear();
            Bounds.TrimExcess();

            GC.Collect();
        }
    }
}
