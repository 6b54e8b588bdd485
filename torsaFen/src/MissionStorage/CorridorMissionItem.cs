/*
 * Turns the points in Bounds into a corridor survey mission. Update asks the Grid helper for a
 * tagged point path. GenerateWaypoints turns those points into MAVLink waypoint and camera
 * trigger-distance commands, and PostProcessGeneratedGrid may then add loiter calibration stops.
 * UpdateCameraSettings derives TrigDist and Spacing from Altitude and shares the preset name with
 * other items through Settings. GenerateWaypoints always rebuilds Grid first, so edits to Bounds,
 * Width, Overshoot, GridStartPoint or isGrid take effect on the next call. A new Altitude only
 * reaches TrigDist and Spacing once UpdateCameraSettings runs again.
 */
using torsaFen.Forms;
using torsaFen.MissionStorage;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    [Serializable]
    public class CorridorMissionItem : GenericMissionItem
    {
        /// <summary>
        /// Calibration stops are only added for a Lidar payload; Camera must be non-null before
        /// this is read.
        /// </summary>
        private bool IsLidar
        {
            get
            {
                return Camera.payloadType == PhotoCamera.PayloadType.Lidar;
            }
        }

        // Mission Settings
        public PhotoCamera Camera;

        public double Altitude = 100;
        public GroundResolution GroundRes;
        /// <summary>
        /// Read only by the corridor branch of Update (isGrid true). UpdateCameraSettings
        /// overwrites it from the camera's ground resolution.
        /// </summary>
        public double Spacing = 50;
        public double TrigDist = 30;
        public double Overshoot = 0;
        public double Width = 100;
        public double AcceptableWPRadius = 0;
        /// <summary>
        /// Takes values 0 to 3 only, cycled by SwitchGridStartPoint and passed on to the Grid
        /// helpers.
        /// </summary>
        public int GridStartPoint = 0;
        public bool isGrid = false;
        public bool DoTerrainFollowing = false;
        public bool EnableCalibrationShapes = false;

        /// <summary>
        /// Reads the stored preset name if one exists. UpdateCameraSettings runs whether or not the
        /// read succeeds, so TrigDist and Spacing always come from the camera at the default
        /// Altitude.
        /// </summary>
        public CorridorMissionItem()
        {
            Bounds = new List<PointLatLngAlt>();
            CalibrationLocations = new List<Locationwp>();
            Grid = new List<PointLatLngAlt>();

            // Setup camera from stored settings
            Camera = new PhotoCamera();
            try
            {
                if (Settings.Instance["CameraPresetName"] != null)
                    Camera.CameraPresetName = Settings.Instance["CameraPresetName"];
            }
            catch
            { }

            UpdateCameraSettings();
        }

        /// <summary>
        /// Unlike the parameterless constructor, camera values are only recomputed when a stored
        /// preset name exists. Otherwise TrigDist and Spacing keep their field defaults.
        /// </summary>
        public CorridorMissionItem(PointLatLngAlt p, int offset = 100)
        {
            Position = p;
            Bounds = new List<PointLatLngAlt>();
            CalibrationLocations = new List<Locationwp>();
            Grid = new List<PointLatLngAlt>();

            // Setup camera from stored settings
            Camera = new PhotoCamera();
            try
            {
                if (Settings.Instance["CameraPresetName"] != null)
                {
                    Camera.CameraPresetName = Settings.Instance["CameraPresetName"];
                    UpdateCameraSettings();
                }
            }
            catch
            { }

            // Seeds a three-point line centred on p, shifted by offset either way along
            // gps_offset's second axis. With offset 100, the points lie at -100, 0 and +100 from
            // p.
            Bounds.Add(p.gps_offset(0, -offset));
            Bounds.Add(p);
            Bounds.Add(p.gps_offset(0, offset));
        }

        /// <summary>
        /// Cycles 0, 1, 2, 3 and then back to 0.
        /// </summary>
        public void SwitchGridStartPoint()
        {
            GridStartPoint++;
            if (GridStartPoint >= 4)
                GridStartPoint = 0;
        }

        /// <summary>
        /// Empties the previous grid before building the new one. The result replaces Grid, so
        /// callers holding the old list see it emptied.
        /// </summary>
        public override void Update()
        {
            Grid.Clear();
            Grid.TrimExcess();
            GC.Collect();

            // Only update Path calls if isGrid is false.
            if (!isGrid)
                Grid = torsaFen.MissionStorage.Grid.CreatePath(Bounds, Altitude, (float)Width, Overshoot, GridStartPoint, frame, DoTerrainFollowing);
            else
                Grid = torsaFen.MissionStorage.Grid.CreateCorridor(Bounds, Altitude, Spacing, (float)Width, Overshoot, GridStartPoint, frame, DoTerrainFollowing);
        }

        /// <summary>
        /// Call this after changing Altitude or the camera preset. TrigDist and Spacing are rounded
        /// to three decimals, so 30.12345 becomes 30.123. The preset name is written back so new
        /// items start from it.
        /// </summary>
        public void UpdateCameraSettings()
        {
            GroundRes = Camera.GetGroundResolution(Altitude);
            TrigDist = Math.Round(GroundRes.TriggerDistance, 3);
            Spacing = Math.Round(GroundRes.Spacing, 3);

            Settings.Instance["CameraPresetName"] = Camera.CameraPresetName;
        }
        
        /// <summary>
        /// Always regenerates Grid through Update, then stores the result in Waypoints as well as
        /// returning it.
        /// </summary>
        public override List<Locationwp> GenerateWaypoints()
        {
            Update();

            List<Locationwp> list = new List<Locationwp>();

            // With no overshoot, a trigger-distance command at Grid[0] is added right after the
            // first grid point is processed. With overshoot, the SM case adds that command
            // instead.
            bool first = Overshoot != 0;

            PointLatLngAlt lastPoint = PointLatLngAlt.Zero;

            PointLatLngAlt lastPoint_skipped = PointLatLngAlt.Zero;

            int i = 0;
            foreach (var poi in Grid)
            {
                i++;
                // A point equal in Lat, Lng and Alt to the one before is not handled again, so
                // repeated grid points give only one command.
                if (!(poi.Lat == lastPoint.Lat && poi.Lng == lastPoint.Lng && poi.Alt == lastPoint.Alt))
                {
                    switch (poi.Tag)
                    {
                        case "T": // Terrain following
                            if (DoTerrainFollowing)
                            {
                                // When the allowed range is 0.1 or less, every terrain point is
                                // added. Otherwise AddTerrainWaypoint adds a point only if it
                                // differs in altitude from the last list entry by more than the
                                // range and lies at least 200 away. Terrain points are dropped
                                // altogether when terrain following is off.
                                AddTerrainWaypoint(ref list, poi, terrain_follow_alt_range_m <= 0.1);
                            }
                            break;
                        case "M": // no trigger - set alt
                            {
                                list.Add(new Locationwp(poi, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                lastPoint_skipped = PointLatLngAlt.Zero; // reset last skipped waypoints, so following trigger waypoint will be added
                            }
                            break;
                        case "S": //start making image
                            {
                                list.Add(new Locationwp(poi, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                lastPoint_skipped = PointLatLngAlt.Zero; // reset last skipped waypoints, so following trigger waypoint will be added
                            }
                            break;
                        case "E": //end making image
                            {
                                list.Add(new Locationwp(poi, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                lastPoint_skipped = PointLatLngAlt.Zero; // reset last skipped waypoints, so following trigger waypoint will be added
                                // The trigger-distance command is placed at the previous grid
                                // point, not at poi, and p1 is not set here.
                                if (Overshoot > 0)
                                {
                                    Locationwp overshoot = new Locationwp(lastPoint, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                    list.Add(overshoot);
                                }
                            }
                            break;
                        case "SM": // Start multiple
                            {
                                list.Add(new Locationwp(poi, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                lastPoint_skipped = PointLatLngAlt.Zero; // reset last skipped waypoints, so following trigger waypoint will be added
                                // Turns triggering on at the start of a multi-sweep with p1 set to
                                // TrigDist, placed at Grid[0].
                                if (Overshoot > 0)
                                {
                                    Locationwp overshoot = new Locationwp(Grid[0], (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                    overshoot.p1 = (float)TrigDist;
                                    list.Add(overshoot);
                                }
                            }
                            break;
                        case "ME": // End multiple
                            {
                                list.Add(new Locationwp(poi, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                lastPoint_skipped = PointLatLngAlt.Zero; // reset last skipped waypoints, so following trigger waypoint will be added

                            }
                            break;
                        default:
                            break;
                    }
                }

                // Runs once, after the first point's tag has been handled, and only when Overshoot
                // is 0.
                if (!first)
                {
                    Locationwp startdist = new Locationwp(Grid[0], (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                    startdist.p1 = (float)TrigDist;
                    list.Add(startdist);
                    first = true;
                }

                lastPoint = poi;
            }

            // Without overshoot, the mission ends with a trigger-distance command tagged "End" at
            // the last grid point; its p1 is not set here.
            if (Overshoot == 0)
            {
                Locationwp endwp = new Locationwp(lastPoint, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                endwp.Tag = "End";
                list.Add(endwp);
            }

            Waypoints = PostProcessGeneratedGrid(list);
            return Waypoints; 
        }

        /// <summary>
        /// Rebuilds CalibrationLocations on every call. Returns input unchanged unless the payload
        /// is Lidar and calibration shapes are on. Otherwise it keeps only WAYPOINT commands, so
        /// trigger-distance commands are dropped. It inserts a 60 loiter each time the distance run
        /// reaches 2000 and adds 120 loiters at the first and last kept waypoints.
        /// </summary>
        private List<Locationwp> PostProcessGeneratedGrid(List<Locationwp> input)
        {
            List<Locationwp> plannedWaypoints = new List<Locationwp>();
            CalibrationLocations = new List<Locationwp>();
            if (!this.IsLidar)
                return input;

            if (!EnableCalibrationShapes)
                return input;

            float totalDist = 0;
            for (int wpIndex = 0; wpIndex < input.Count; wpIndex++)
            {
                var wp = input[wpIndex];

                // Distance is summed over every entry, including non-waypoint commands, and each
                // step is truncated to an integer.
                totalDist += wpIndex < 1 ? 0 : (int)wp.toLatLonAlt().GetDistance(input[wpIndex - 1].toLatLonAlt());

                if (wp.id == (int)MAVLink.MAV_CMD.WAYPOINT)
                {
                    plannedWaypoints.Add(wp);
                    // At most one calibration stop is added per waypoint, and the extra distance
                    // past 2000 carries over.
                    if (totalDist >= 2000 && wpIndex >= 1)
                    {
                        float bearing = (float)(wp.toLatLonAlt().GetBearing(input[wpIndex - 1].toLatLonAlt()));
                        // Walks back from wp toward the previous entry by the overshoot past 2000,
                        // which puts the stop where the run reached 2000. Example: the total was
                        // 1800 and this leg is 500, giving 2300. The stop lies 300 back from wp,
                        // which is 200 past the previous entry.
                        var wpFigure_1 = wp.toLatLonAlt().newpos(bearing, totalDist - 2000);
                        Locationwp calibrationWp = new Locationwp().Set(wpFigure_1.Lat, wpFigure_1.Lng, wp.alt, (ushort)MAVLink.MAV_CMD.LOITER_TIME, 60, float.NaN, 151, bearing + 45, frame);
                        // Inserted just before wp, which was added above, so the stop is flown
                        // before reaching wp.
                        plannedWaypoints.Insert(plannedWaypoints.Count - 1, calibrationWp);
                        CalibrationLocations.Add(calibrationWp);

                        totalDist -= 2000;
                    }
                }
            }

            // With no WAYPOINT entries at all, the raw input is returned and CalibrationLocations
            // stays empty.
            if (plannedWaypoints.Count == 0)
                return input;

            var firstWp = plannedWaypoints.First();
            var lastWp = plannedWaypoints.Last();
            double firstBearing = 0;
            double lastBearing = 0;
            // Bearings come from the first two and last two input entries. With fewer than three
            // entries, both stay 0, so the loiters use 45.
            if (input.Count >= 3)
            {
                firstBearing = input[0].toLatLonAlt().GetBearing(input[1].toLatLonAlt());
                lastBearing = input[input.Count - 2].toLatLonAlt().GetBearing(input[input.Count - 1].toLatLonAlt());
            }

            Locationwp calibrationWp1st = new Locationwp().Set(firstWp.lat, firstWp.lng, firstWp.alt, (ushort)MAVLink.MAV_CMD.LOITER_TIME, 120, float.NaN, 151, (float)firstBearing + 45, frame);
            plannedWaypoints.Insert(0, calibrationWp1st);

            Locationwp calibrationWpLast = new Locationwp().Set(lastWp.lat, lastWp.lng, lastWp.alt, (ushort)MAVLink.MAV_CMD.LOITER_TIME, 120, float.NaN, 151, (float)lastBearing + 45, frame);
            plannedWaypoints.Add(calibrationWpLast);

            // The first and last calibration stops are listed after any stops added along the way.
            CalibrationLocations.Add(plannedWaypoints.First());
            CalibrationLocations.Add(plannedWaypoints.Last());


            return plannedWaypoints;
        }

    }
}
