using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DarkUI.Docking;
using Localization;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OxyPlot.Series;
using torsaFen.Maps.GMapMarkers;
using torsaFen.Forms.CustomControls.MissionElementUi;
using torsaFen.Forms.Docking;
using torsaFen.MissionStorage;
using torsaFen.SeldaTra;
using Utilities;
using CMD = MAVLink.MAV_CMD;
using Tool = torsaFen.Forms.Docking.GdPlannerTools;

namespace torsaFen.Tests
{
    /// <summary>Planning on the map, in the waypoint manager, in files and on the elevation plot.</summary>
    [TestClass]
    public class PlanningTests
    {
        static readonly PointLatLngAlt P = new PointLatLngAlt(46.5, 7.5, 0);
        static DockMap map;
        static string srtmDir, oldSrtmDir;
        static Mission M => MainView.Mission;

        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Private).Invoke(o, args);
        static FieldInfo F(object o, string name) => o.GetType().GetField(name, Private);
        static T Field<T>(object o, string name) => (T)F(o, name).GetValue(o);
        static DarkDockContent Dock(string name) =>   // the AHRS and elevation docks are internal
            (DarkDockContent)Activator.CreateInstance(typeof(MainView).Assembly.GetType("torsaFen.Forms.Docking." + name));
        static object Json(string method, params object[] args) =>
            typeof(MainView).Assembly.GetType("torsaFen.SerializerHelper").GetMethod(method).MakeGenericMethod(typeof(DockPanelState)).Invoke(null, args);
        static Locationwp W(PointLatLngAlt p, CMD id, float alt = 0, byte frame = 3, float p1 = 0, float p2 = 0, float p3 = 0) =>
            new Locationwp(p, (ushort)id, frame) { alt = alt, p1 = p1, p2 = p2, p3 = p3 };
        static CMD[] Commands(Mission m) => m.GetWaypoints().Select(w => (CMD)w.Waypoint.id).ToArray();
        static double Terrain(double lng) => 500 + (lng - 7) * 1200;   // the tile's: 1 m a sample eastwards

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            srtmDir = Path.Combine(Path.GetTempPath(), "planning-srtm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(srtmDir);
            var tile = new byte[1201 * 1201 * 2];
            for (int i = 0; i < 1201 * 1201; i++) { int h = 500 + i % 1201; tile[2 * i] = (byte)(h >> 8); tile[2 * i + 1] = (byte)h; }
            File.WriteAllBytes(Path.Combine(srtmDir, "N46E007.hgt"), tile);
            oldSrtmDir = Settings.Instance["srtmdir"];
            Settings.Instance["srtmdir"] = srtmDir;

            string provider = Settings.Instance["MapProvider"];
            Settings.Instance["MapProvider"] = typeof(GMap.NET.MapProviders.OpenStreetMapProvider).ToString();   // as saved on closing
            MainView.UnitsConverter = new UnitsConverter();
            MainView._dockMap = map = new DockMap();
            map.CreateControl();
            Settings.Instance["MapProvider"] = provider;
        }

        [ClassCleanup]
        public static void Stop() { M.ClearMission(); Settings.Instance["srtmdir"] = oldSrtmDir; Directory.Delete(srtmDir, true); }

        [TestInitialize]
        public void Clear() => M.ClearMission();

        static void Add(Tool tool, PointLatLngAlt p)
        {
            map.SelectedTool = tool;
            Call(map, "AddWPToMap", p.Lat, p.Lng, 100);
        }

        [TestMethod]
        public void DockLayout_SavedOnCloseIsRestoredOnStart()
        {
            string file = Path.GetTempFileName();
            using (var messages = new DockMessages())
            using (var plot = Dock("DockElevationPlot"))
            using (var closing = new DarkDockPanel())
            using (var starting = new DarkDockPanel())
            {
                closing.AddContent(messages);
                closing.AddContent(plot);
                Json("Serialize", closing.GetDockPanelState(), file);
                var state = (DockPanelState)Json("Deserialize", file);
                starting.RestoreDockPanelState(state, key => new[] { messages, plot }.FirstOrDefault(c => c.SerializationKey == key));
                Assert.IsTrue(starting.ContainsContent(messages) && starting.ContainsContent(plot));
                Assert.AreEqual("DockMessages", state.Regions.Single(r => r.Area == DarkDockArea.Left).Groups.Single().Contents.Single());
            }
            // first start, no dockpanel.config: the shipped default layout holds all six windows
            var first = (DockPanelState)Json("Deserialize", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml_definitions/defaultLayout.xml"));
            Assert.AreEqual(6, first.Regions.SelectMany(r => r.Groups).SelectMany(g => g.Contents).Distinct().Count());
            File.Delete(file);
        }

        [TestMethod]
        public void DayAndNightThemes_RecolourTheDocks()
        {
            typeof(MainView).GetField("_dockAHRS", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Dock("DockAHRS"));
            using (var messages = new DockMessages())
            {
                new ColorTheme { Theme = ColorTheme.ColorScheme.Day }.ApplyTheme(messages.Controls);
                Assert.AreEqual(Color.FromArgb(250, 250, 250), messages.MessagesBox.BackColor);
                new ColorTheme { Theme = ColorTheme.ColorScheme.Night }.ApplyTheme(messages.Controls);
                Assert.AreEqual(Color.FromArgb(60, 63, 65), messages.MessagesBox.BackColor);
            }
        }

        [TestMethod]
        public void TelemetryGrid_ZeroColumnsLeaveTheGridAsItWas()
        {
            using (var telemetry = Dock("DockTelemetry"))
            using (var answer = new System.Windows.Forms.Timer { Interval = 100, Enabled = true })
            {
                answer.Tick += (s, e) =>   // each count dialog is answered 0
                {
                    var dialog = Application.OpenForms.OfType<Forms.Dialogs.ValueInputDialog>().FirstOrDefault();
                    if (dialog == null) return;
                    Field<TextBox>(dialog, "inputValue").Text = "0";
                    Field<Button>(dialog, "BTN_Confirm").PerformClick();
                };
                var grid = (TableLayoutPanel)telemetry.GetType().GetField("TelemetryGrid").GetValue(telemetry);
                int columns = grid.ColumnCount;
                Call(telemetry, "changeColumnRowCountToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.AreEqual(columns, grid.ColumnCount);
            }
        }

        [TestMethod]
        public void MapProvider_SavedOnClosingIsTheMapsAtStart() =>
            Assert.IsInstanceOfType(map.MainMap.MapProvider, typeof(GMap.NET.MapProviders.OpenStreetMapProvider));

        [TestMethod]
        public void PlannerTools_AddDragInsertDeleteAndReverse()
        {
            var tools = new[] { Tool.WAYPOINT, Tool.WAYPOINT, Tool.LOITER, Tool.POI, Tool.LAND, Tool.GEOFENCE, Tool.GEOFENCE_CIRCLE, Tool.RALLY };
            for (int i = 0; i < tools.Length; i++)   // the first item is always a takeoff
                Add(tools[i], P.gps_offset(500 * (i % 3), 500 * (i / 3)));
            CollectionAssert.AreEqual(new[] { CMD.VTOL_TAKEOFF, CMD.WAYPOINT, CMD.LOITER_TIME, CMD.DO_SET_ROI_LOCATION, CMD.VTOL_LAND }, Commands(M));
            Assert.AreEqual(35f, M.GetWaypoint(2).Waypoint.alt);   // the takeoff's altitude carries on
            Assert.AreEqual(Terrain(P.Lng), M.GetWaypoint(3).Waypoint.alt, 1);   // a POI is on the ground
            CollectionAssert.AreEqual(new ushort[] { 5002, 5004 }, M.GetGeoFences().Select(f => f.Waypoint.id).ToArray());
            Assert.AreEqual(5100, M.GetRally(0).Waypoint.id);

            Func<int, PointLatLngAlt> at = i => M.GetWaypoint(i).Waypoint.toLatLonAlt();
            var dropped = P.gps_offset(1200, 100);   // a marker dragged, as DockMap's mouse-up moves it
            M.ModifyPosition(1, new PointLatLngAlt(dropped.Lat, dropped.Lng, double.NaN), true, false);
            Assert.AreEqual(0, at(1).GetDistance(dropped), 0.01);

            M.SelectedWaypoint = 2;
            Call(map, "insertWaypointBeforeToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.AreEqual(at(1).GetDistance(at(3)) / 2, at(1).GetDistance(at(2)), 1);
            map.Map.SelectedPoint = M.GetWaypoint(2).WaypointTag;
            Call(map, "deleteSelectedWaypointToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.AreEqual(5, M.WaypointCount);

            Call(map, "reverseMissionToolStripMenuItem_Click", null, EventArgs.Empty);
            CollectionAssert.AreEqual(new[] { CMD.VTOL_TAKEOFF, CMD.DO_SET_ROI_LOCATION, CMD.LOITER_TIME, CMD.WAYPOINT, CMD.VTOL_LAND }, Commands(M));
            Assert.AreEqual(35f, M.GetWaypoint(0).Waypoint.alt);
            M.ModifyAltitude(0, 60);
            M.ReverseMission();   // the landing becomes a takeoff at the old takeoff's altitude
            Assert.AreEqual(60f, M.GetWaypoint(0).Waypoint.alt);
        }

        [TestMethod]
        public void LoiterWithoutRadius_ClickStartsNoRadiusDrag() =>   // it draws no radius handle
            Assert.IsFalse(new GMapMarkerLoiter(new GMap.NET.PointLatLng(P.Lat, P.Lng), 0, 1, "2", float.NaN).RadiusPicker(0, 0));

        [TestMethod]
        public void WaypointManager_ChangeCommandReorderDeleteUndoRedo()
        {
            for (int i = 0; i < 4; i++)
                Add(Tool.WAYPOINT, P.gps_offset(500 * i, 0));
            using (var panel = new DarkDockPanel())
            using (var manager = new DockWaypointManager())
            {
                panel.AddContent(manager);
                panel.CreateControl();   // docked, it lists the mission and builds its menu
                var menu = Field<ToolStripDropDown>(manager, "ChangeCommandMenu");
                Assert.IsFalse(menu.Items.Cast<ToolStripItem>().Any(x => x.Text == "Survey Grid" || x.Text == "Corridor Scan"));   // made by their tools only
                F(manager, "SELECTED_INDEX").SetValue(manager, 2);
                var loiter = menu.Items.Cast<ToolStripItem>().First(x => x.Text == "Loiter Time");
                Call(manager, "ChangeCommandMenu_ItemClicked", menu, new ToolStripItemClickedEventArgs(loiter));
                Call(manager, "UnHookMissionEvents");
            }
            M.ModifyAltitude(2, 120);
            M.SwapWaypoints(2, 1);   // "Move up"
            M.DeleteWaypoint(3);
            CollectionAssert.AreEqual(new[] { CMD.VTOL_TAKEOFF, CMD.LOITER_TIME, CMD.WAYPOINT }, Commands(M));

            M.Undo();
            Assert.AreEqual(4, M.WaypointCount);
            M.Undo();
            Assert.AreEqual(CMD.LOITER_TIME, Commands(M)[2]);
            M.Redo();
            Assert.AreEqual(CMD.LOITER_TIME, Commands(M)[1]);
            M.ModifyAltitude(1, 150);   // a change made after an undo can itself be undone
            M.Undo();
            Assert.AreEqual(120f, M.GetWaypoint(1).Waypoint.alt);
        }

        [TestMethod]
        public void WaypointManager_DeleteFromTheListIsOneUndoStep()
        {
            for (int i = 0; i < 4; i++)
                Add(Tool.WAYPOINT, P.gps_offset(500 * i, 0));
            M.ModifyAltitude(3, 120);
            using (var panel = new DarkDockPanel())
            using (var manager = new DockWaypointManager())
            {
                panel.AddContent(manager);
                panel.CreateControl();
                Field<DarkUI.Controls.DarkListView>(manager, "WaypointList").SelectedIndices.AddRange(new[] { 1, 2 });
                Call(manager, "deleteSelectedMissionElements");   // as the context menu's Delete and the Delete key do
                Call(manager, "UnHookMissionEvents");
            }
            Assert.AreEqual(2, M.WaypointCount);
            M.Undo();   // brings back the two, and only them
            Assert.AreEqual(4, M.WaypointCount);
            Assert.AreEqual(120f, M.GetWaypoint(3).Waypoint.alt);
            M.Redo();
            Assert.AreEqual(2, M.WaypointCount);
        }

        [TestMethod]
        public void WaypointManager_EnterOnAMinusSignAloneLeavesTheWaypoint()
        {
            Add(Tool.WAYPOINT, P);
            Add(Tool.WAYPOINT, P.gps_offset(500, 0));
            using (var panel = new DarkDockPanel())
            using (var manager = new DockWaypointManager())
            {
                panel.AddContent(manager);
                panel.CreateControl();
                Field<DarkUI.Controls.DarkListView>(manager, "WaypointList").SelectItem(1);
                var lat = Field<TextBox>(manager, "LatInput");
                lat.Text = "-";   // the start of a southern latitude
                Call(manager, "onLatLonInputKeyPress", lat, new KeyPressEventArgs('\r'));
                Call(manager, "UnHookMissionEvents");
            }
            Assert.AreEqual(0, M.GetWaypoint(1).Waypoint.toLatLonAlt().GetDistance(P.gps_offset(500, 0)), 0.01);
        }

        [TestMethod]
        public void AltitudeMenu_AbsoluteOnAnAbsoluteWaypointKeepsItsAltitude()
        {
            M.AddWP(W(P, CMD.WAYPOINT, 600, 0));
            var L = new LanguageProvider(typeof(DockWaypointManager));
            var row = SingleRowAltitudeControl.GenerateControls(new[] { 0 }, M.GetWaypoint(0).Waypoint, () => { }, ref L).Last();
            row.Controls[0].Controls.OfType<Label>().Single().ContextMenu.MenuItems[0].PerformClick();   // "Absolute"
            Assert.AreEqual(600f, M.GetWaypoint(0).Waypoint.alt);
        }

        [TestMethod]
        public void LoiterTurns_CancelThenApplyKeepsTheStoredTurnsAndShape()
        {
            var turns = W(P, CMD.LOITER_TURNS, 100, p1: 3, p3: 200);
            turns.p4 = float.NaN;   // no figure 8
            M.AddWP(turns);
            var L = new LanguageProvider(typeof(DockWaypointManager));
            var rows = UI_LoiterTurns.GenerateControls(0, M.GetWaypoint(0).Waypoint, ref L);
            var buttons = rows.OfType<SingleRowButtonApplyCancel>().Single();
            var figure8 = rows.OfType<SingleRowCheckBox>().Single().Controls[0].Controls.OfType<CheckBox>().Single();
            figure8.Checked = true;
            rows.OfType<SingleRowTextBox>().Single(r => r.Value == 3).Value = 7;
            Call(buttons, "onCancelPressed", EventArgs.Empty);
            Call(buttons, "onApplyPressed", EventArgs.Empty);
            Assert.IsFalse(figure8.Checked);
            Assert.AreEqual(3f, M.GetWaypoint(0).Waypoint.p1);
            Assert.IsTrue(float.IsNaN(M.GetWaypoint(0).Waypoint.p4));
        }

        [TestMethod]
        public void SurveyGrid_ApplyInFeetKeepsTheSpacingAndTriggerDistance()
        {
            M.AddWP(W(P, (CMD)50000, 100));
            var grid = (SurveyMissionItem)M.GetWaypoint(0);
            grid.Camera.Sidelap = grid.Camera.Overlap = 0;   // spacing and trigger distance as typed
            grid.Spacing = 45;
            grid.TrigDist = 30;
            MainView.UnitsConverter.Initialize(UNITS_TYPE.IMPERIAL);
            try
            {
                var L = new LanguageProvider(typeof(DockWaypointManager));
                Call(UI_SurveyGrid.GenerateControls(0, grid, ref L).OfType<SingleRowButtonApplyCancel>().Single(), "onApplyPressed", EventArgs.Empty);
            }
            finally { MainView.UnitsConverter.Initialize(UNITS_TYPE.METRIC); }
            Assert.AreEqual(45, grid.Spacing, 0.01);
            Assert.AreEqual(30, grid.TrigDist, 0.01);
        }

        [TestMethod]
        public void MissionRow_ReadsAPastedDecimalComma()
        {
            var row = new SingleRowTextBox("Loiter radius (m):", 100f, 0f, 1000f, 1f);
            var box = Field<UserControl>(row, "inputTextBox");
            box.Controls.OfType<TextBox>().Single().Text = "1,5";
            Assert.AreEqual(1.5f, row.Value);
            Call(box, "BTN_Increase_Click", null, EventArgs.Empty);   // "+"
            Assert.AreEqual(2.5f, row.Value);
        }

        [TestMethod]
        public void PlanFile_SaveOpenImportGeofenceAndExportCsv()
        {
            string plan = Path.GetTempFileName(), csv = Path.GetTempFileName();
            var saved = new Mission();
            saved.AddWP(W(P, CMD.VTOL_TAKEOFF, 35));
            saved.AddWP(W(P.gps_offset(1000, 0), CMD.LOITER_TIME, 80, p1: 60, p3: 100));
            saved.AddWP(W(P.gps_offset(1000, 500), (CMD)50000, 100));
            saved.AddWP(W(P.gps_offset(0, 500), CMD.VTOL_LAND));
            saved.AddFence(W(P.gps_offset(-500, 0), (CMD)5002));
            saved.AddFence(W(P.gps_offset(-500, 500), (CMD)5003, p1: 150));
            saved.AddRally(W(P.gps_offset(-300, 300), CMD.RALLY_POINT));
            Assert.IsTrue(saved.SaveToFile(plan));
            Assert.IsFalse(saved.SaveToFile(Path.Combine(plan, "under-a-file.plan")));   // a path that cannot be written
            Assert.AreEqual(plan, saved.MissionFilename);
            var opened = new Mission();
            opened.LoadFromFile(plan);
            CollectionAssert.AreEqual(Commands(saved), Commands(opened));
            foreach (int i in new[] { 0, 1, 3 })
            {
                Locationwp a = saved.GetWaypoint(i).Waypoint, b = opened.GetWaypoint(i).Waypoint;
                Assert.AreEqual(0, a.toLatLonAlt().GetDistance(b.toLatLonAlt()) + Math.Abs(a.alt - b.alt) + Math.Abs(a.p1 - b.p1) + Math.Abs(a.p3 - b.p3), 0.01);
            }
            // survey corners, fences and rally points go to the file in single precision
            Assert.AreEqual(0, saved.GetWaypoint(2).Bounds[2].GetDistance(opened.GetWaypoint(2).Bounds[2]), 0.5);
            CollectionAssert.AreEqual(new ushort[] { 5002, 5003 }, opened.GetGeoFences().Select(f => f.Waypoint.id).ToArray());
            Assert.AreEqual(0, saved.GetFence(0).Bounds[2].GetDistance(opened.GetFence(0).Bounds[2]), 0.5);
            Assert.AreEqual(0, saved.GetRally(0).Waypoint.toLatLonAlt().GetDistance(opened.GetRally(0).Waypoint.toLatLonAlt()), 0.5);

            opened.ImportGeofenceFromFile(plan);
            Assert.AreEqual(4, opened.GeofenceCount);

            saved.SaveToFile_CSV(csv);
            var lines = File.ReadAllLines(csv);
            Assert.AreEqual(saved.GeneratePlainMission().Count(Common.isNavigationCommand) + 1, lines.Length);
            Assert.AreEqual(Terrain(P.Lng) + 35, double.Parse(lines[1].Split(';')[3], CultureInfo.InvariantCulture), 1);   // above the sea
            File.Delete(plan); File.Delete(csv);
        }

        [TestMethod]
        public void PlanFile_ThatFailsToReadLeavesNoMissionNorName()
        {
            string plan = Path.GetTempFileName();
            File.WriteAllText(plan, "{'geoFence':{},'rallyPoints':{},'mission':{'items':[{'command':16,'params':[0,0,0,0,46.5,7.5,50]},{'command':16}]}}");
            var opened = new Mission();
            opened.LoadFromFile(plan);
            Assert.AreEqual(0, opened.WaypointCount);
            Assert.AreEqual("", opened.MissionFilename);
            File.Delete(plan);
        }

        [TestMethod]
        public void ElevationPlot_ShowsTheRouteAboveHomeAndTheTerrainUnderIt()
        {
            M.AddWP(W(P, CMD.VTOL_TAKEOFF, 35));
            M.AddWP(W(P.gps_offset(1000, 0), CMD.WAYPOINT, 100));
            M.AddWP(W(P.gps_offset(2000, 0), CMD.WAYPOINT, 1500, 0));
            using (var plot = Dock("DockElevationPlot"))
            {
                plot.CreateControl();   // shown, it draws the plot
                var route = Field<LineSeries>(plot, "areaSeriesWP");
                Assert.IsTrue(SpinWait.SpinUntil(() => route.Points.Count == 3 && !Field<bool>(plot, "plotIsUpdating"), 10000));
                double home = Terrain(P.Lng), degreesPerMetre = P.gps_offset(1, 0).Lng - P.Lng;
                CollectionAssert.AreEqual(new[] { home + 35, home + 100, 1500 }, route.Points.Select(p => Math.Round(p.Y, 3)).ToArray());
                var terrain = Field<AreaSeries>(plot, "areaSeriesSRTM").Points;
                Assert.IsTrue(terrain.Count > 30);   // sampled every 50 m
                foreach (var p in terrain)
                    Assert.AreEqual(home + p.X * degreesPerMetre * 1200, p.Y, 1.5);
            }
        }

        [TestMethod]
        public void ElevationPlot_StartsAtTheFirstNavigationWaypoint()
        {
            M.AddWP(W(new PointLatLngAlt(0, 0, 0), CMD.DO_CHANGE_SPEED, p2: 18));   // a command first, at 0,0 as commands are
            M.AddWP(W(P, CMD.VTOL_TAKEOFF, 35));
            M.AddWP(W(P.gps_offset(1000, 0), CMD.WAYPOINT, 100));
            using (var plot = Dock("DockElevationPlot"))
            {
                plot.CreateControl();
                var route = Field<LineSeries>(plot, "areaSeriesWP");
                Assert.IsTrue(SpinWait.SpinUntil(() => route.Points.Count == 2 && !Field<bool>(plot, "plotIsUpdating"), 10000));
                Assert.AreEqual(0, route.Points[0].X);
            }
        }

        [TestMethod]
        public void TerrainCheck_ProbesPastPointsWithoutTerrainData()
        {
            // no tile west of 7° nor north of 47°: the leg and the circle still reach the tile's high ground
            Assert.IsTrue((bool)Call(map, "checkTerrainCollision", new PointLatLngAlt(P.Lat, 6.99, 600), P, 50));
            Assert.IsTrue((bool)Call(map, "checkTerrainRadiusCollision", new PointLatLngAlt(46.9995, P.Lng, 600), 200, 50));
        }

        [TestMethod]
        public void Geofences_InclusionExclusionAndCrossing()
        {
            PointLatLngAlt inside = P.gps_offset(50, 50), outside = P.gps_offset(300, 0);
            foreach (ushort id in new ushort[] { 5001, 5002, 5003, 5004 })   // polygon, circle; the even ones exclude
            {
                var fence = new GeoFence(P, 100) { Waypoint = W(P, (CMD)id, p1: 100) };
                bool exclusion = id % 2 == 0;
                Assert.AreEqual(exclusion, fence.CheckGeofenceViolation(inside));
                Assert.AreEqual(!exclusion, fence.CheckGeofenceViolation(outside));
                Assert.IsTrue(fence.CheckGeofenceViolationVector(P.gps_offset(-300, 0), outside));   // a leg across it or out of it
                Assert.AreEqual(!exclusion, fence.CheckGeofenceViolationVector(outside, P.gps_offset(300, 300)));
            }
            var notched = new GeoFence { Waypoint = W(P, (CMD)5001), Bounds = { P, P.gps_offset(300, 0), P.gps_offset(300, 300), P.gps_offset(200, 300),
                P.gps_offset(200, 100), P.gps_offset(100, 100), P.gps_offset(100, 300), P.gps_offset(0, 300) } };
            Assert.IsTrue(notched.CheckGeofenceViolationVector(P.gps_offset(50, 200), P.gps_offset(250, 200)));   // across its notch
            Assert.IsFalse(notched.CheckGeofenceViolationVector(P.gps_offset(-100, 50), P.gps_offset(50, 50)));   // back into it
        }

        [TestMethod]
        public void MissionDistanceAndPlainMission()
        {
            var m = new Mission();
            m.AddWP(W(P, CMD.VTOL_TAKEOFF, 35));
            m.AddWP(W(P.gps_offset(1000, 0), CMD.WAYPOINT));
            m.AddWP(W(P.gps_offset(1000, 0), CMD.DO_CHANGE_SPEED, p2: 18));
            m.AddWP(W(P.gps_offset(1000, 1000), CMD.WAYPOINT));
            Assert.AreEqual(2000, m.GetMissionDistance(), 2);
            m.AddWP(W(P.gps_offset(0, 1000), CMD.LOITER_TIME, p3: 100));
            Assert.AreEqual(3000 - 100 + (int)(2 * Math.PI * 100), m.GetMissionDistance(), 3);   // a loiter adds its circle

            m.AddWP(W(P.gps_offset(500, 500), (CMD)50000, 100));
            var lanes = m.GetWaypoint(5).GenerateWaypoints();
            var plain = m.GeneratePlainMission();   // the survey item becomes its lanes' commands
            CollectionAssert.AreEqual(lanes.Select(w => w.lat).ToArray(), plain.Skip(5).Select(w => w.lat).ToArray());
        }

        [TestMethod]
        public void MissionDistance_SkipsACommandWithoutAPosition()
        {
            var m = new Mission();
            m.AddWP(W(P, CMD.VTOL_TAKEOFF, 35));
            m.AddWP(new Locationwp { id = (ushort)CMD.DO_CHANGE_SPEED, p2 = 18 });   // at 0, 0, as a vehicle sends it
            m.AddWP(W(P.gps_offset(1000, 0), CMD.WAYPOINT));
            Assert.AreEqual(1000, m.GetMissionDistance(), 2);
        }
    }
}
