/*
 * Keeps survey mission state and turns it into a list of waypoint commands. Caretaker holds up to
 * 20 deep-copied ConcreteMemento snapshots of a MissionOriginator and moves an index back and
 * forth over them for undo and redo. PhotoCamera loads sensor values from a named preset and
 * derives a GroundResolution footprint, trigger distance and lane spacing for either a photo
 * camera or a lidar payload. SurveyMissionItem feeds its camera's trigger distance and spacing
 * into grid generation over its Bounds polygon. It then maps the tagged grid points to waypoint
 * and camera-trigger commands, and for lidar it can frame the run with loiter commands.
 */
using torsaFen.SeldaTra;
using Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Snapshot of a MissionOriginator taken at construction. Because it holds a deep copy, later
    /// edits to the live originator do not alter a stored snapshot.
    /// </summary>
    class ConcreteMemento : IMemento
    {
        private MissionOriginator _state;
        private DateTime _dateTime;

        public ConcreteMemento(MissionOriginator state)
        {
            this._state = Common.DeepCopy<MissionOriginator>(state);
            this._dateTime = DateTime.Now;
        }

        public DateTime GetDate()
        {
            return _dateTime;
        }

        public MissionOriginator GetState()
        {
            return _state;
        }
    }

    /// <summary>
    /// Linear undo history. _mementos holds snapshots in order, _current points at the one matching
    /// the live state, and _undo records that Undo or Redo moved the index, so the next Backup
    /// first drops the snapshots ahead of it. Backup is expected after each change, since Undo
    /// restores the snapshot before the current one.
    /// </summary>
    class Caretaker
    {
        List<IMemento> _mementos = new List<IMemento>();
        MissionOriginator _originator = null;
        private bool _undo = false;
        private int _current = 0;
        public Caretaker(MissionOriginator originator)
        {
            _originator = originator;
        }


        public void Reset()
        {
            _mementos.Clear();
            _current = 0;
        }

        public void Backup()
        {
            // After an undo, the newer snapshots beyond current form a redo branch that a new
            // change replaces. Example: with five snapshots and current at 2, RemoveRange(3, 2)
            // drops indexes 3 and 4, and the new snapshot becomes index 3.
            if (_undo)
            {
                _mementos.RemoveRange(current + 1, _mementos.Count - current - 1);
                _undo = false;
            }
            _mementos.Add(_originator.Save());
            // The history is capped at 20. The 21st snapshot pushes out the oldest, and current
            // then lands on 19.
            if (_mementos.Count > 20)
                _mementos.RemoveAt(0);
            current = _mementos.Count() - 1;
        }

        private int current
        {
            get => _current;
            set
            {
                _current = value;
            }
        }
        /// <summary>
        /// Steps one snapshot back and restores it. With an empty history or at index 0, nothing
        /// happens. With snapshots 0..3 and current at 3, Undo restores index 2, and a following
        /// Redo restores index 3 again.
        /// </summary>
        public void Undo()
        {
            if (_mementos.Count == 0)
                return;
            try
            {
                if ((current - 1 >= 0) && (current - 1 < _mementos.Count))
                {
                    current--;
                    _originator.Restore(_mementos[current]);
                    _undo = true;
                }
            }
            catch (Exception ex) { Undo(); }
        }
        
        /// <summary>
        /// Moves forward only while a newer snapshot exists, that is while current + 1 is below the
        /// count. It sets _undo so that a later Backup discards any snapshots still ahead.
        /// </summary>
        public void Redo()
        {
            try
            {
                if ((current + 1 >= 0) && (current + 1 < _mementos.Count))
                {
                    current++;
                    _originator.Restore(_mementos[current]);
                    _undo = true;
                }
            }
            catch (Exception ex) { Redo(); }
        }
    }


    /// <summary>
    /// Payload model whose fields default to a 35.9 x 24.0 mm sensor, a 21 mm lens and a 7360 x
    /// 4912 image until a preset is assigned through CameraPresetName.
    /// </summary>
    [Serializable]
    public class PhotoCamera
    {
        public PhotoCamera()
        {
        }
        string _cameraPresetName = "";
        public string CameraPresetName
        {
            get => _cameraPresetName;
            // Assigning a different name copies the preset's lens, sensor and image sizes over the
            // current values. The starting name is empty, so assigning an empty name never loads
            // anything.
            set
            {
                if (!CameraPresetName.Equals(value)) // do not reload things
                { 
                    _cameraPresetName = value;
                    CameraPresetData cp = CameraPreset.GetInstance().GetPresetByName(_cameraPresetName);
                    this.focalLength = cp.FocusLength;
                    this.sensorWidth = cp.SensorWidth;
                    this.sensorHeight = cp.SensorHeight;
                    this.imageWidth = cp.ImageWidth;
                    this.imageHeight = cp.ImageHeight;
                    // NaN in the preset marks a value the preset does not supply, so alphaAngle
                    // and maxRecomendedHeight keep whatever they held before.
                    if (!cp.AlphaAngle.Equals(float.NaN))
                        this.alphaAngle = cp.AlphaAngle;
                    if (!cp.MaxHeight.Equals(float.NaN))
                        this.maxRecomendedHeight = cp.MaxHeight;
                    // The preset's payload string must spell a PayloadType member name, since
                    // Enum.Parse throws on any other text. An empty or null string falls back to
                    // PhotoCamera.
                    if (!string.IsNullOrEmpty(cp.PayloadType))
                        this.payloadType = (PayloadType)Enum.Parse(typeof(PayloadType), cp.PayloadType);
                    else
                        this.payloadType = PayloadType.PhotoCamera;
                }
            }
        }
        
        /// <summary>
        /// Chooses the lidar swath model or the photo footprint model by payloadType. Ground width
        /// and height come back in the same unit as altitude.
        /// </summary>
        public GroundResolution GetGroundResolution(double altitude)
        {
            if(payloadType == PayloadType.Lidar)
            {
                return GetGroundResolutionLidar(alphaAngle, altitude);
            }
            else
            {
                return GetGroundResolution(sensorWidth, focalLength, imageWidth, imageHeight, altitude);
            }
        }
        private GroundResolution GetGroundResolution(double senWidth, double focalLength, double imgWidth, double imgHeight, double altitude)
        {
            GroundResolution gr = default(GroundResolution);
            // Worked with the defaults at altitude 100: Pix = 35.9 / 7360 * 1000 ≈ 4.88, MP ≈
            // 36.15, GSD = 35.9 * 100 * 1000 / (21 * 7360) ≈ 23.23, footprint width = 23.23 * 7360
            // / 1000 ≈ 170.95 and height ≈ 114.09.
            gr.Pix = senWidth / imgWidth * 1000.0;
            gr.MP = imgWidth * imgHeight / 1000000.0;
            gr.GSD = senWidth * altitude * 1000.0 / (focalLength * imgWidth);
            gr.GSD_CM = senWidth * altitude * 1000.0 * 0.100 / (focalLength * imgWidth);
            gr.GroundResWidth = gr.GSD * imgWidth / 1000.0;
            // Height reuses the GSD derived from sensor width, multiplied by imageHeight.
            // sensorHeight does not enter this calculation.
            gr.GroundResHeight = gr.GSD * imgHeight / 1000.0;
            gr.FootprintSquareMeter = gr.GroundResWidth * gr.GroundResHeight;
            // asin(h / sqrt(h² + alt²)) equals atan(h / alt), so each angle is the full view angle
            // across that side. For a half width of 85.48 at altitude 100, that is about 2 * 40.5
            // = 81 degrees.
            gr.ImageAngleAlpha = 2.0 * Utilities.MathHelper.Degrees(Math.Asin(.5 * gr.GroundResWidth / Math.Sqrt(.5 * gr.GroundResWidth * (.5 * gr.GroundResWidth) + altitude * altitude)));
            gr.ImageAngleBeta = 2.0 * Utilities.MathHelper.Degrees(Math.Asin(.5 * gr.GroundResHeight / Math.Sqrt(.5 * gr.GroundResHeight * (.5 * gr.GroundResHeight) + altitude * altitude)));
            gr.SidelapDistance = Sidelap;
            gr.OverlapDistance = Overlap;
            // Overlap and sidelap are percents. With 70 each, consecutive photos are 30% of the
            // footprint height apart (≈ 34.23) and lanes are 30% of its width apart (≈ 51.29).
            gr.TriggerDistance = (1.0 - gr.OverlapDistance * 0.01) * gr.GroundResHeight;
            gr.Spacing = (1.0 - gr.SidelapDistance * 0.01) * gr.GroundResWidth;
            return gr;
        }
        /// <summary>
        /// Inverse of the Spacing formula: spacing 51.29 over width 170.95 gives 100 - 30 = 70
        /// percent. GetOverlap does the same for trigger distance against footprint height.
        /// </summary>
        public double GetSidelap(double spacing, double groundResWidth)
        {
            return 100 - (spacing / groundResWidth / .01);
        }
        public double GetOverlap(double trigDistance, double groundResHeight)
        {
            return 100 - (trigDistance / groundResHeight / 0.01);
        }

        private GroundResolution GetGroundResolutionLidar(double scanAngle, double altitude) //alpha is scan angle, not photo ray angle as in photo camera 
        {
            GroundResolution gr = default(GroundResolution);
            // Swath width is 2 * tan(scan angle) * altitude. The default 60 degrees at altitude
            // 100 gives about 346.4, so ImageAngleAlpha comes back as 120 degrees and Spacing with
            // 70% sidelap as about 103.9.
            gr.GroundResWidth = 2 * (Math.Tan(scanAngle * (Math.PI / 180.0))  * altitude);
            // The along-track size is fixed at 1 and the trigger distance at 25. The Overlap
            // setting is carried in the result but does not change the trigger distance.
            gr.GroundResHeight = 1;
            gr.FootprintSquareMeter = gr.GroundResWidth * gr.GroundResHeight;
            gr.ImageAngleAlpha = 2.0 * Utilities.MathHelper.Degrees(Math.Asin(.5 * gr.GroundResWidth / Math.Sqrt(.5 * gr.GroundResWidth * (.5 * gr.GroundResWidth) + altitude * altitude)));
            gr.ImageAngleBeta = 2.0 * Utilities.MathHelper.Degrees(Math.Asin(.5 * gr.GroundResHeight / Math.Sqrt(.5 * gr.GroundResHeight * (.5 * gr.GroundResHeight) + altitude * altitude)));
            gr.SidelapDistance = Sidelap;
            gr.OverlapDistance = Overlap;
            gr.TriggerDistance = 25;
            gr.Spacing = (1.0 - gr.SidelapDistance * 0.01) * gr.GroundResWidth;
            return gr;
        }

        // camera
        public float focalLength = 21; // mm 
        public float sensorWidth = 35.9f; // mm 
        public float sensorHeight = 24.0f;
        public float imageWidth = 7360; //pixels
        public float imageHeight = 4912; //pixels
        public float maxRecomendedHeight = 100;
        public float alphaAngle = 60; // lidar
        public PayloadType payloadType = PayloadType.PhotoCamera;
        public int Overlap = 70;// percent
        public int Sidelap = 70;// percent

        /// <summary>
        /// Member names must match the payload strings in camera presets, because those strings are
        /// parsed by name.
        /// </summary>
        public enum PayloadType
        {
            PhotoCamera = 1,
            Lidar = 2
        }
    }


    /// <summary>
    /// Area survey over a Bounds polygon. Update fills Grid with tagged lane points, and
    /// GenerateWaypoints turns them into commands. Altitude, Camera and the overlap settings feed
    /// UpdateCameraSettings, which derives TrigDist and Spacing from them.
    /// </summary>
    [Serializable]
    public class SurveyMissionItem : GenericMissionItem
    {
        public SurveyMissionItem()
        {
            this.Bounds = new List<PointLatLngAlt>();
            this.CalibrationLocations = new List<Locationwp>();
            this.Grid = new List<PointLatLngAlt>();
            this.Camera = new PhotoCamera();
            // A missing or failing settings lookup is swallowed, which leaves the camera on its
            // built-in defaults. UpdateCameraSettings runs either way and writes the name back to
            // settings.
            try
            {
                if (Utilities.Settings.Instance["CameraPresetName"] != null)
                {
                    this.Camera.CameraPresetName = Utilities.Settings.Instance["CameraPresetName"];
                }
            }
            catch { }
            this.UpdateCameraSettings();
        }

        public SurveyMissionItem(PointLatLngAlt p, int offset = 100)
        {
            this.Position = p;
            this.Bounds = new List<PointLatLngAlt>();
            this.CalibrationLocations = new List<Locationwp>();
            this.Grid = new List<PointLatLngAlt>();
            this.Camera = new PhotoCamera();
            try
            {
                if (Utilities.Settings.Instance["CameraPresetName"] != null)
                {
                    this.Camera.CameraPresetName = Utilities.Settings.Instance["CameraPresetName"];
                    UpdateCameraSettings();
                }
            }
            catch { }
            // Corners go around p in order at ±offset on each axis, giving a square of side 2 *
            // offset. With offset 100 the corners are (-100,-100), (-100,100), (100,100) and
            // (100,-100).
            Bounds.Add(p.gps_offset(-offset, -offset));
            Bounds.Add(p.gps_offset(-offset, offset));
            Bounds.Add(p.gps_offset(offset, offset));
            Bounds.Add(p.gps_offset(offset, -offset));
            UpdateCameraSettings();
        }

        public double AreaCoverage
        {
            get
            {
                return GridHelpers.CalculatePolygonArea(Bounds);
            }
        }
        /// <summary>
        /// These are defaults. TrigDist and Spacing are replaced whenever UpdateCameraSettings
        /// runs, which both constructors do.
        /// </summary>
        public double Altitude = 100;
        public double Angle = 0;
        public double Spacing = 100;
        public double TrigDist = 30;
        public double Overshoot = 150;
        public PhotoCamera Camera;

        public int LaneSeparation = 0;
        public int GridStartPoint = 0;
        /// <summary>
        /// Used only for the cross-pattern pass laid at Angle + 90.
        /// </summary>
        public double Altitude2 = 100;
        public bool DoCrosspattern = false;
        public GroundResolution GroundRes;
        public bool DoTerrainFollowing;
        public bool CalculateFootPrints = false;
        public List<PointLatLngAlt> FootPrintPoints = new List<PointLatLngAlt>();
        public double GroundArea = 0;
        /// <summary>
        /// Filled through ref by GenerateFootprintPoints in Update's footprint branch. Other paths
        /// leave the previous count in place.
        /// </summary>
        private int _images = 0;
        public int ImagesCount => _images; 
        public bool EnableCalibrationShapes = false;
        private bool IsLidar => (Camera.payloadType == PhotoCamera.PayloadType.Lidar); 
        /// <summary>
        /// Cycles 0, 1, 2, 3 and then back to 0. The value is passed to grid generation as the
        /// start point.
        /// </summary>
        public void SwitchGridStartPoint()
        {
            GridStartPoint++;
            if (GridStartPoint >= 4)
                GridStartPoint = 0;
        }


        /// <summary>
        /// Rebuilds Grid from scratch. Without footprints, the CreateGrid result is appended to the
        /// cleared list. With footprints, CreateGridFull replaces the list and
        /// GenerateFootprintPoints fills FootPrintPoints and the image count. The cross pass starts
        /// from the last point of the first pass with start point -1. It is skipped when the first
        /// pass is empty, where Grid[Count - 1] would throw.
        /// </summary>
        public override void Update()
        {
            this.Grid.Clear();
            this.Grid.TrimExcess();
            FootPrintPoints.Clear();
            FootPrintPoints.TrimExcess();
            GC.Collect();
            if (!this.CalculateFootPrints)
            {
                this.Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGrid(this.Bounds, this.Altitude, this.Spacing, this.TrigDist, this.Angle, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, this.GridStartPoint, null, this.frame, this.DoTerrainFollowing));
                if (this.DoCrosspattern && this.Grid.Count > 0)
                    this.Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGrid(this.Bounds, this.Altitude2, this.Spacing, this.TrigDist, this.Angle + 90.0, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, -1, this.Grid[this.Grid.Count - 1], this.frame, this.DoTerrainFollowing));
            }
            else
            {
                this.Grid = torsaFen.MissionStorage.Grid.CreateGridFull(this.Bounds, this.Altitude, this.Spacing, this.TrigDist, this.TrigDist, this.Angle, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, this.GridStartPoint, null, 3, this.DoTerrainFollowing);
                if (this.DoCrosspattern && this.Grid.Count > 0)
                    this.Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGridFull(this.Bounds, this.Altitude2, this.Spacing, this.TrigDist, this.TrigDist, this.Angle + 90.0, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, -1, this.Grid[this.Grid.Count - 1], 3, this.DoTerrainFollowing));
                FootPrintPoints = torsaFen.MissionStorage.Grid.GenerateFootprintPoints(this.Grid, ref _images);
            }
        }
        /// <summary>
        /// Needs to run after any change to Altitude, Camera or overlap so that TrigDist and
        /// Spacing match. Both are rounded to three decimals, so 34.2276 becomes 34.228. The preset
        /// name is then stored as the default for the next new item.
        /// </summary>
        public void UpdateCameraSettings()
        {
            this.GroundRes = this.Camera.GetGroundResolution(this.Altitude);
            this.TrigDist = Math.Round(this.GroundRes.TriggerDistance, 3);
            this.Spacing = Math.Round(this.GroundRes.Spacing, 3);
            Utilities.Settings.Instance["CameraPresetName"] = Camera.CameraPresetName;
        }

        /// <summary>
        /// With terrain following, Grid is rebuilt with CreateGridFull using the item's frame.
        /// Otherwise Update runs with CalculateFootPrints held off, so waypoints always come from
        /// the CreateGrid path. The flag is restored afterwards, but that Update leaves
        /// FootPrintPoints empty.
        /// </summary>
        public override List<Locationwp> GenerateWaypoints()
        {
            if (DoTerrainFollowing)
            {
                this.Grid.Clear();
                this.Grid = torsaFen.MissionStorage.Grid.CreateGridFull(this.Bounds, this.Altitude, this.Spacing, this.TrigDist, this.TrigDist, this.Angle, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, this.GridStartPoint, null, frame, DoTerrainFollowing);
                if (this.DoCrosspattern && this.Grid.Count > 0)
                    this.Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGridFull(this.Bounds, this.Altitude2, this.Spacing, this.TrigDist, this.TrigDist, this.Angle + 90.0, this.Overshoot, this.Overshoot, this.LaneSeparation, (float)this.Overshoot, -1, this.Grid[this.Grid.Count - 1], frame, DoTerrainFollowing));
                
                return GenerateWaypoints(this.Grid);
            }
            else
            {
                if(CalculateFootPrints)
                {
                    CalculateFootPrints = false;
                    Update();
                    CalculateFootPrints = true;
                }
                else
                Update();

                return GenerateWaypoints(this.Grid);
            }
        }

        /// <summary>
        /// Walks the grid once and emits a waypoint for each S, E, SM and ME point, plus terrain
        /// waypoints for M points when terrain following. With a positive Overshoot, each SM
        /// waypoint is tagged StartT and followed by a trigger-distance command with p1 = TrigDist,
        /// and each E waypoint is tagged StopT and followed by one without p1 set. With Overshoot
        /// at zero, one trigger-distance command follows the first point and another is added at
        /// the end.
        /// </summary>
        List<Locationwp> GenerateWaypoints(List<PointLatLngAlt> grid)
        {
            List<Locationwp> commandlist = new List<Locationwp>();

            bool g = this.Overshoot == 0.0 ? false : true;
            var last = PointLatLngAlt.Zero;

            lastPoint_skipped = PointLatLngAlt.Zero;

            foreach (var temp in grid)
            {
                // Stops adding once the list exceeds 10000 commands, and the remaining grid points
                // are dropped.
                if(commandlist.Count > 10000)
                {
                    Debug.WriteLine("GenerateWaypoints() too many waypoints generated!!!");
                    break;
                }
                // Only consecutive repeats are skipped, because last holds just the previous
                // point.
                if (!(temp.Lat == last.Lat && temp.Lng == last.Lng && temp.Alt == last.Alt)) // skip dupe points
                {
                    switch (temp.Tag)
                    {
                        case "M":
                            if (DoTerrainFollowing)
                            {
                                AddTerrainWaypoint(ref commandlist, temp, terrain_follow_alt_range_m <= 0.1);
                            }
                            break;
                        case "S":
                            commandlist.Add(new Locationwp(temp, (ushort)MAVLink.MAV_CMD.WAYPOINT, this.frame));
                            lastPoint_skipped = PointLatLngAlt.Zero;
                            break;
                        case "E":
                            commandlist.Add(new Locationwp(temp, (ushort)MAVLink.MAV_CMD.WAYPOINT, this.frame));
                            if (this.Overshoot > 0.0)
                            {
                                // The waypoint just added is taken off, tagged and appended again,
                                // so it stays last with its new tag. The trigger command uses
                                // last, the previous grid point, because last only advances after
                                // the switch.
                                Locationwp loc = commandlist.Last<Locationwp>();
                                commandlist.Remove(loc);
                                loc.Tag = "StopT";
                                commandlist.Add(loc);
                                commandlist.Add(new Locationwp(last, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, this.frame));
                            }
                            lastPoint_skipped = PointLatLngAlt.Zero;
                            break;
                        case "SM":
                            commandlist.Add(new Locationwp(temp, (ushort)MAVLink.MAV_CMD.WAYPOINT, this.frame));
                            if (this.Overshoot > 0.0)
                            {
                                Locationwp loc = commandlist.Last<Locationwp>();
                                commandlist.Remove(loc);
                                loc.Tag = "StartT";
                                commandlist.Add(loc);
                                Locationwp t = new Locationwp(last, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, this.frame);
                                t.p1 = (float)this.TrigDist;
                                commandlist.Add(t);
                            }
                            lastPoint_skipped = PointLatLngAlt.Zero;
                            break;
                        case "ME":
                            commandlist.Add(new Locationwp(temp, (ushort)MAVLink.MAV_CMD.WAYPOINT, this.frame));
                            lastPoint_skipped = PointLatLngAlt.Zero;
                            break;
                    }
                }

                // Runs on the first iteration only, so this trigger command lands right after the
                // first point's commands.
                if (!g)
                {
                    Locationwp t = new Locationwp(grid[0], (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, this.frame);
                    t.p1 = (float)this.TrigDist;
                    commandlist.Add(t);
                    g = true;
                }
                last = temp;
            }

            // With an empty grid, last is still PointLatLngAlt.Zero and this command is placed
            // there.
            if (this.Overshoot == 0.0)
            {
                var t = new Locationwp().Set(last.Lat, last.Lng, last.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, this.frame);
                commandlist.Add(t); // zero out feed back at end of mission
            }
            return PostProcessGeneratedGrid(commandlist);
        }
        /// <summary>
        /// The list is rewritten only for a lidar payload with EnableCalibrationShapes. It keeps
        /// only WAYPOINT commands, dropping consecutive ones at the same position along with all
        /// other commands, including trigger-distance ones. It then wraps the run in LOITER_TIME
        /// commands at its first and last positions, with Angle + 90 among their parameters.
        /// CalibrationLocations is emptied on every call and holds those two loiters when they are
        /// added.
        /// </summary>
        private List<Locationwp> PostProcessGeneratedGrid(List<Locationwp> input)
        {
            List<Locationwp> output = new List<Locationwp>();
            CalibrationLocations = new List<Locationwp>();
            if (!IsLidar)
                return input;
            else if (!EnableCalibrationShapes)
                return input;
            else
            {
                input.ForEach((Locationwp wp) =>
                {
                    switch (wp.id)
                    {
                        case (ushort)MAVLink.MAV_CMD.WAYPOINT:
                            // The first waypoint is added here and then equals itself in the next
                            // check, so it is not added twice.
                            if (output.Count == 0)
                                output.Add(wp);
                            if (!output.Last().toLatLonAlt().Equals(wp.toLatLonAlt()))
                                output.Add(wp);
                            break;
                    }
                });

                // With no waypoints at all, the input is returned as is and no loiters are added.
                if (output.Count == 0)
                    return input;

                var first = output.First();
                var last = output.Last();
                output.Insert(0, new Locationwp().Set(first.lat, first.lng, first.alt, (ushort)MAVLink.MAV_CMD.LOITER_TIME, 120, float.NaN, 151, (float)Angle + 90, frame));
                output.Add(new Locationwp().Set(last.lat, last.lng, last.alt, (ushort)MAVLink.MAV_CMD.LOITER_TIME, 120, float.NaN, 151, (float)Angle + 90, frame));
                CalibrationLocations.Add(output.First());
                CalibrationLocations.Add(output.Last());
                return output;
            }

        }
    }


    /// <summary>
    /// Named rally point. The PointLatLngAlt constructor copies latitude and longitude and narrows
    /// altitude to float.
    /// </summary>
    [System.Serializable]
    public class RallyPoint
    {
        public Locationwp Waypoint { get; set; }
        public string Name { get; set; }
        public RallyPoint()
        {
            Waypoint = new Locationwp();
        }
        public RallyPoint(Locationwp wp)
        {
            Waypoint = wp;
        }
        public RallyPoint(PointLatLngAlt pt)
        {
            Waypoint = new Locationwp() { lat = pt.Lat, lng = pt.Lng, alt = (float)pt.Alt };
        }
    }
}
