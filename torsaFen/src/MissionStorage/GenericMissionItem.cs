using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    [Serializable]
    public abstract class GenericMissionItem
    {
        public PointLatLngAlt Position { get; set; } //Base point of polygon

        public List<PointLatLngAlt> Bounds { get; set; } //Polygon designation

        public List<PointLatLngAlt> Grid { get; set; } //Generated pattern. (Sweeps)

        public Locationwp Waypoint { get; set; } //Waypoint, region of an already created mission, with a list of man made waypoints

        public List<Locationwp> Waypoints { get; set; } //Generated waypoint path from grid.

        /// <summary>
        /// used as a area identifier
        /// </summary>
        public int WaypointTag { get; set; }

        public byte frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
        public double terrain_follow_alt_range_m = 12;
        protected PointLatLngAlt lastPoint_skipped = PointLatLngAlt.Zero;
        /// <summary>
        /// Calibration waypoints Location to use for log verification. Stationary waypoints which are NOT included in the Grid
        /// </summary>
        public List<Locationwp> CalibrationLocations { get; set; }

        public abstract void Update();

        public abstract List<Locationwp> GenerateWaypoints();

        public List<PointLatLngAlt> ConvertGridToWaypoints()
        {
            if (Waypoints == null)
                return new List<PointLatLngAlt>() { new PointLatLngAlt(Waypoint) };

            List<PointLatLngAlt> output = new List<PointLatLngAlt>();
            foreach (var loc in Waypoints)
            {
                output.Add(new PointLatLngAlt(loc));
            }

            return output;
        }

        public static bool CheckStall(PointLatLngAlt wp1, PointLatLngAlt wp2)
        {
            float distance = (float)Math.Max(wp1.GetDistance(wp2), 1);
            float climbDist = (float)(wp2.Alt - wp1.Alt);
            float angle = (float)Math.Atan(climbDist / distance);
            float degAngle = (float)(angle * (180.0 / Math.PI));

            float speed = 15; // 15m/s

            float descentMaxVel = climbDist / (distance / speed);

            if (degAngle >= 17 || degAngle <= -10 || descentMaxVel > 4.5 || descentMaxVel < -3 || distance < 200)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add terrain waypoints if > 200m or inside specified range, or force set
        /// </summary>
        /// <param name="ret">output list</param>
        /// <param name="plla">global waypoint</param>
        /// <param name="force">how to test</param>
        protected void AddTerrainWaypoint(ref List<Locationwp> ret, PointLatLngAlt plla, bool force = true)
        {
            if (force)
            {
                ret.Add(new Locationwp(plla, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
            }
            else
            {
                // difference between point alt and last alt added 
                if (Math.Abs(ret.Last().toLatLonAlt().Alt - plla.Alt) > terrain_follow_alt_range_m)
                {
                    // if point and last point distance > 200m
                    if (ret.Last().toLatLonAlt().GetDistance(plla) >= 200)
                    {
                        ret.Add(new Locationwp(plla, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                    }
                }
            }
        }
    }
}
