/*
 * Draws three buffer polygons around the current mission path on the ground-station map, and a
 * toolbar button turns them on and off. RunOnStart adds the button, puts one overlay at index 0 of
 * the map's overlay list and subscribes to mission changes. A button click and a mission change
 * each start CalculateVolumes on a worker task, holding a lock on the overlay's polygon
 * collection. CalculateVolumes clears the overlay and, when enabled, projects the waypoints into
 * UTM and widens the path with Clipper through GenerateOffsets. It then converts each result back
 * to latitude/longitude polygons, stroked green, orange and red.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Clipper2Lib;
using DarkUI.Controls;
using Plugins;
using torsaFen;
using GMap.NET.WindowsForms;
using Utilities;
using Localization;
using GMap.NET;

namespace SORAPlugin
{
    public class SORA : IPlugin
    {
        /// <summary>
        /// Used below to look up the localized tooltip and text for the toolbar button.
        /// </summary>
        LanguageProvider L = new LanguageProvider(typeof(SORA));
        /// <summary>
        /// Shared by every recalculation, and its Polygons collection is the lock object for the
        /// worker tasks, so two recalculations never clear and refill it at the same time.
        /// </summary>
        GMapOverlay SoraVolumeOverlay = new GMapOverlay("SoraVolumeOverlay");
        ToolStripButton tsButton;

        public DarkUI.Docking.DarkToolWindow pluginUI { get; set; }
        public bool isWidget { get => false; }

        public string Name { get => "SORA Overlay"; }

        public string MenuPath { get => ""; }
        public string gcsVersion { get => "1.5.0.x"; }
        public bool isLicenseValidated { get; set; }

        /// <summary>
        /// Flipped on the UI thread by the button and read by CalculateVolumes on a worker task;
        /// while false a recalculation only empties the overlay.
        /// </summary>
        private bool IsOverlayEnabled { get; set; } = false;

        public const double rad2deg = 57.29577951308232;
        /// <summary>
        /// Used to turn the bank angle PhiMax from degrees into radians before Math.Tan.
        /// </summary>
        public const double deg2rad = 0.017453292519943295;

        public void Run()
        {
        }

        public void RunOnClose()
        {
        }

        public void RunOnStart()
        {
            // Init reference variable for GCS Main view
            MainView v = MainView.GetInstance();

            // Create button that will be inserted into top menu
            tsButton = new ToolStripButton()
            {
                Alignment = ToolStripItemAlignment.Right,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Name = "SORA Overlay",
                ToolTipText = L.GetResourceValue("Show/Hide overlay"),
                Text = L.GetResourceValue("SORA Overlay"),
                Size = new Size(29, 29),
                Margin = new Padding(7, 1, 0, 2),
                Image = Properties.Resources.sora_polygon,
                ImageScaling = ToolStripItemImageScaling.None,
                ImageTransparentColor = Color.Magenta,
            };

            // Find WarningMission button on MenuStrip
            int missionWarningIndex = -1;
            // Matches items by Name so the new button goes just before the "MissionWarning" item;
            // if no item matches, the index stays -1 and the button is appended at the end.
            for (int i = 0; i < v.TopMenuToolStrip.Items.Count; i++)
            {
                if (v.TopMenuToolStrip.Items[i].Name == "MissionWarning")
                {
                    missionWarningIndex = i;
                    break;
                }
            }

            // Insert button on menu next to warning icon
            if (missionWarningIndex >= 0)
                v.TopMenuToolStrip.Items.Insert(missionWarningIndex, tsButton);
            else
                v.TopMenuToolStrip.Items.Add(tsButton);
            tsButton.Visible = true;
            tsButton.AutoSize = true;

            // Set a callback for button that will toggle overlay on/off
            tsButton.Click += TsButton_Click;

            // Add overlay to the map
            if (!MainView._dockMap.Map.MapControl.Overlays.Contains(SoraVolumeOverlay))
                MainView._dockMap.Map.MapControl.Overlays.Insert(0, SoraVolumeOverlay);

            // Button icon theme changer based on active color mode
            MainView.ColorModeSwitched += delegate
            {
                // Swaps in the alternate icon whenever the map switches out of day mode, and
                // restores the default icon on the switch back.
                if (!MainView.isDayMode)
                    tsButton.Image = Properties.Resources.sora_polygon_b;
                else
                    tsButton.Image = Properties.Resources.sora_polygon;
            };

            // Subscribe to changes in mission plan, so the calculations can redone
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
        }

        /// <summary>
        /// Runs on every mission change, even when the overlay is off; in that case the
        /// recalculation just leaves the overlay empty.
        /// </summary>
        private void Mission_CollectionChanged(object sender, torsaFen.MissionStorage.Mission.CollectionChangedEventArguments e)
        {
            // The lock queues a task behind any one still running, so each clear-and-rebuild
            // finishes before the next one starts.
            Task.Run(() => { lock (SoraVolumeOverlay.Polygons) CalculateVolumes(); });
        }

        /// <summary>
        /// Callback for calculations and drawing polygons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TsButton_Click(object sender, EventArgs e)
        {
            // The flag is toggled before the task starts, so the task sees the new state: the
            // first click draws the volumes and the second clears them.
            IsOverlayEnabled = !IsOverlayEnabled;
            Task.Run(() => { lock (SoraVolumeOverlay.Polygons) CalculateVolumes(); });
        }

        /// <summary>
        /// Calculation of SORA volumes
        /// </summary>
        private void CalculateVolumes()
        {
            // Polygons are always cleared first, so disabling the overlay or a mission that is now
            // empty leaves nothing stale on the map.
            if (SoraVolumeOverlay.Polygons.Count != 0)
                SoraVolumeOverlay.Polygons.Clear();

            if (!IsOverlayEnabled)
                return;

            List<Locationwp> points = MainView.Mission.GeneratePlainMission();
            // Returning on an empty mission also protects the lla[0] lookups in the three
            // calculation methods.
            if (points.Count < 1)
                return;

            // Calculate Flight Geography and add to overlay
            List<GMapPolygon> fgPolys = CalculateFlightGeography(points, CD: 3.1f);
            // With CD = 3.1 the flight geography offset is 3 × 3.1 = 9.3 m on each side of the
            // path.
            if(fgPolys != null)
            {
                for (int i = 0; i < fgPolys.Count; i++)
                {
                    fgPolys[i].Fill = new SolidBrush(Color.Transparent);
                    fgPolys[i].Stroke = new Pen(Color.Green, 2f);
                    // Insert(0) puts each new polygon at the front of the list, so later volumes
                    // come before earlier ones in the collection.
                    SoraVolumeOverlay.Polygons.Insert(0, fgPolys[i]);
                }
            }
            
            // Calculate Contingency Volume and add to overlay
            List<GMapPolygon> cvPolys = CalculateContingencyVolume(points, v0: 20f);
            // With the defaults the contingency offset is 3 + 3 + 1 + 20 + about 40.8 ≈ 67.8 m.
            if (cvPolys != null)
            {
                for (int i = 0; i < cvPolys.Count; i++)
                {
                    cvPolys[i].Fill = new SolidBrush(Color.Transparent);
                    cvPolys[i].Stroke = new Pen(Color.Orange, 2f);
                    SoraVolumeOverlay.Polygons.Insert(0, cvPolys[i]);
                }
            }

            // Calculate Ground Risk Buffer and add to overlay
            List<GMapPolygon> grbPolys = CalculateGroundRiskBuffer(points, v0: 20f);
            // Uses the same base offset as the contingency volume, plus a per-waypoint term based
            // on height above terrain, so it comes out at least as wide.
            if (grbPolys != null)
            {
                for (int i = 0; i < grbPolys.Count; i++)
                {
                    grbPolys[i].Fill = new SolidBrush(Color.Transparent);
                    grbPolys[i].Stroke = new Pen(Color.Red, 2f);
                    SoraVolumeOverlay.Polygons.Insert(0, grbPolys[i]);
                }
            }
        }

        /// <summary>
        /// Calculate Flight Geography (FG) from mission plan
        /// </summary>
        /// <param name="points"></param>
        /// <param name="CD"></param>
        /// <returns></returns>
        private List<GMapPolygon> CalculateFlightGeography(List<Locationwp> points, float CD = 3.1f)
        {
            List<PointLatLngAlt> lla = new List<PointLatLngAlt>();
            foreach (var item in points)
            {
                lla.Add(item.toLatLonAlt());
            }

            // Every waypoint is projected into the zone of the first waypoint, so all coordinates
            // share one planar frame in metres for the offset step.
            int utmzone = lla[0].GetUTMZone();
            List<utmpos> utm = utmpos.ToList(PointLatLngAlt.ToUTM(utmzone, lla), utmzone);

            // The buffer half-width is three times CD, for example 3.1 gives 9.3 m.
            float offset = 3 * CD;
            var utmPolyOffset = GenerateOffsets(utm, offset, utmzone);

            List<GMapPolygon> offsetPolys = new List<GMapPolygon>();
            foreach (var poly in utmPolyOffset)
            {
                List<PointLatLng> polyPoints = new List<PointLatLng>();

                poly.ForEach(pnt =>
                {
                    // Converts back using the same zone that was used for the forward projection,
                    // so the vertices land where the path was.
                    utmpos u = new utmpos(pnt.x, pnt.y, utmzone);
                    polyPoints.Add(u.ToLLA());
                });
                // Create additional GMapPolygon
                offsetPolys.Add(new GMapPolygon(polyPoints, "FlightGeography"));
            }
            return offsetPolys;
        }

        /// <summary>
        /// Calculate Contingency Volume from mission plan
        /// </summary>
        /// <param name="points"></param>
        /// <param name="Sgnss"></param>
        /// <param name="Spos"></param>
        /// <param name="Sk"></param>
        /// <param name="v0"></param>
        /// <param name="PhiMax"></param>
        /// <returns></returns>
        private List<GMapPolygon> CalculateContingencyVolume(List<Locationwp> points, float Sgnss = 3f, float Spos = 3f, float Sk = 1f, float v0 = 20f, float PhiMax = 45f)
        {
            List<PointLatLngAlt> lla = new List<PointLatLngAlt>();
            foreach (var item in points)
            {
                lla.Add(item.toLatLonAlt());
            }

            int utmzone = lla[0].GetUTMZone();
            List<utmpos> utm = utmpos.ToList(PointLatLngAlt.ToUTM(utmzone, lla), utmzone);

            var tau = 1f;
            // Turn distance v0² / (g·tan PhiMax), for example 20² / (9.81 × tan 45°) = 400 / 9.81
            // ≈ 40.8 m.
            var Skin = (float)(v0 * v0 / (9.81 * Math.Tan(PhiMax * deg2rad)));

            // Sums the position errors, the distance flown during the reaction time tau (1 s × 20
            // m/s = 20 m) and the turn distance, giving ≈ 67.8 m with the defaults.
            var offset = Sgnss + Spos + Sk + (tau * v0) + Skin;

            var utmPolyOffset = GenerateOffsets(utm, offset, utmzone);

            List<GMapPolygon> offsetPolys = new List<GMapPolygon>();
            foreach (var poly in utmPolyOffset)
            {
                List<PointLatLng> polyPoints = new List<PointLatLng>();

                poly.ForEach(pnt =>
                {
                    utmpos u = new utmpos(pnt.x, pnt.y, utmzone);
                    polyPoints.Add(u.ToLLA());
                });
                // Create additional GMapPolygon
                offsetPolys.Add(new GMapPolygon(polyPoints, "ContingencyVolume"));
            }
            return offsetPolys;
        }

        /// <summary>
        /// Calculate Ground Risk Buffer (GRB) from mission plan
        /// </summary>
        /// <param name="points"></param>
        /// <param name="Sgnss"></param>
        /// <param name="Spos"></param>
        /// <param name="Sk"></param>
        /// <param name="v0"></param>
        /// <param name="PhiMax"></param>
        /// <returns></returns>
        private List<GMapPolygon> CalculateGroundRiskBuffer(List<Locationwp> points, float Sgnss = 3f, float Spos = 3f, float Sk = 1f, float v0 = 20f, float PhiMax = 45f)
        {
            List<PointLatLngAlt> lla = new List<PointLatLngAlt>();
            foreach (var item in points)
            {
                lla.Add(item.toLatLonAlt());
            }

            int utmzone = lla[0].GetUTMZone();
            List<utmpos> utm = utmpos.ToList(PointLatLngAlt.ToUTM(utmzone, lla), utmzone);

            var tau = 1f;
            var Skin = (float)(v0 * v0 / (9.81 * Math.Tan(PhiMax * deg2rad)));

            var offset = Sgnss + Spos + Sk + (tau * v0) + Skin;

            // Passing lla switches GenerateOffsets to per-waypoint offsets that grow with the
            // height above terrain.
            var utmPolyOffset = GenerateOffsets(utm, offset, utmzone, lla);

            List<GMapPolygon> offsetPolys = new List<GMapPolygon>();
            foreach (var poly in utmPolyOffset)
            {
                List<PointLatLng> polyPoints = new List<PointLatLng>();

                poly.ForEach(pnt =>
                {
                    utmpos u = new utmpos(pnt.x, pnt.y, utmzone);
                    polyPoints.Add(u.ToLLA());
                });
                // Create additional GMapPolygon
                offsetPolys.Add(new GMapPolygon(polyPoints, "GroundRiskBuffer"));
            }
            return offsetPolys;
        }

        /// <summary>
        /// Builds one open path from the UTM points and grows it by the offset on all sides with
        /// Clipper, then returns each resulting polygon as a list of UTM positions in the same
        /// zone.
        /// </summary>
        private static List<List<utmpos>> GenerateOffsets(List<utmpos> utmpositions, double offset, int utmzone, List<PointLatLngAlt> points = null)
        {
            // Terrain offsets are used only when a point list is given and it lines up one-to-one
            // with the UTM list.
            bool terrainSample = points != null && points.Count == utmpositions.Count;

            Path64 utmCoords = new Path64();
            Paths64 offsetted = new Paths64();
            Dictionary<Point64, double> pointOffsets = new Dictionary<Point64, double>();

            for (int i = 0; i < utmpositions.Count; i++)
            {
                double pointAlt = terrainSample ? points[i].Alt : 0;
                var item = utmpositions[i];

                double itemOffset = offset;

                if (terrainSample)
                {
                    float homeAlt = MainView.Mission.HomePosition.alt;
                    // Home altitude plus waypoint altitude minus the SRTM ground height at the
                    // waypoint, floored to whole metres. For example, with home at 300, waypoint
                    // alt 100 and ground at 350, relativeAlt is 50 and the offset is about 67.8 +
                    // 50 m.
                    int relativeAlt = (int)Math.Floor(homeAlt + points[i].Alt - (srtm.getAltitude(points[i].Lat, points[i].Lng, 16).alt));
                    // Negative heights are clamped so a vertex's buffer never drops below the base
                    // offset.
                    if (relativeAlt < 0) relativeAlt = 0;
                    itemOffset = offset + relativeAlt;
                }

                // Clipper works in integer coordinates, so UTM metres are truncated to whole
                // metres here.
                utmCoords.Add(new Point64((long)item.x, (long)item.y));
                // Keyed by the integer point, so repeated waypoints at the same metre share
                // whichever offset was written last.
                pointOffsets[utmCoords[i]] = itemOffset;
            }

            // The arguments set a miter limit of 2 and the default arc tolerance, and turn off
            // both collinear preservation and reversed output.
            ClipperOffset co = new ClipperOffset(2, 0, false, false);

            // Round joins and round ends on an open path give a rounded corridor around the route;
            // a single waypoint gives a circle.
            co.AddPath(utmCoords, JoinType.Round, EndType.Round);
            if (terrainSample)
                co.DeltaCallback = (path, norms, curr, prev) => pointOffsets[path[curr]];
            // The base offset is the delta whenever no callback is set, and the result may hold
            // more than one polygon.
            co.Execute(offset, offsetted);

            List<List<utmpos>> offsettedPolygon = new List<List<utmpos>>();
            foreach (var item in offsetted)
            {
                List<utmpos> offsetPolygon = new List<utmpos>();
                item.ForEach(pnt => offsetPolygon.Add(new utmpos(pnt.X, pnt.Y, utmzone)));
                offsettedPolygon.Add(offsetPolygon);
            }

            // Clears the paths added to the offsetter once its output has been copied out.
            co.Clear();

            return offsettedPolygon;
        }
    }
}
