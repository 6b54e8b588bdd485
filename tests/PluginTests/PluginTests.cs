using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AirspeedPlotPlugin;
using BatteryWidgetPlugin;
using DarkUI.Docking;
using Plugins;
using GMap.NET;
using GMap.NET.WindowsForms;
using MavLinkNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OxyPlot.Series;
using PhotoCameraPlugin;
using RadioLinkCoveragePlugin;
using SimulatorSettingsPlugin;
using SORAPlugin;
using torsaFen;
using torsaFen.Mavlink;
using Utilities;
using VibrationPlotPlugin;

namespace PluginTests
{
    /// <summary>A plug-in that asks for a newer station than this one.</summary>
    public class FuturePlugin : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }
        public bool isWidget => false;
        public string Name => "Future";
        public string MenuPath => "";
        public string gcsVersion => "9.0.0";
        public bool isLicenseValidated { get; set; }
        public void RunOnStart() { }
        public void RunOnClose() { }
        public void Run() { }
    }

    [TestClass]
    public class PluginTests
    {
        static MainView view;
        static int nextPort = 15000 + new Random().Next(500) * 2;

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            Settings.Instance["NetworkCheckHost"] = "127.0.0.1"; // the online check pings this machine
            view = new MainView();
            view.Show();
            Settings.Instance["srtmdir"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "plugintests-srtm")).FullName;
        }

        /// <summary>A vehicle stand-in and the program's active connection to it.</summary>
        sealed class Link : IDisposable
        {
            readonly Vehicle.SimVehicle vehicle;
            readonly object manager = typeof(MainView).GetField("mavManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            public readonly MAVConnection Mav;

            public Link()
            {
                int port = Interlocked.Increment(ref nextPort);
                vehicle = new Vehicle.SimVehicle(port, 1, null, Path.Combine(Path.GetTempPath(), "plugintests.tlog"), new[] { 47.0, 8.0, 1500.0 });
                vehicle.Start();
                Mav = new MAVConnection(null, "udp://127.0.0.1:" + port + "::", 0, "plugintest" + port);
                manager.GetType().GetMethod("AddConnection").Invoke(manager, new object[] { Mav });
                view.ActiveConnection = Mav.ConnectionName;
                Assert.IsTrue(WaitFor(() => view.IsConnected && Mav.CurrentState.VehicleAltitudeASL > 0));
            }

            public void Dispose()
            {
                manager.GetType().GetMethod("RemoveConnection").Invoke(manager, new object[] { Mav });
                vehicle.Dispose();
            }
        }

        static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                if (condition()) return true;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

        static Form Host(Control c)
        {
            var form = new Form { Width = 600, Height = 500 };
            c.Dock = DockStyle.Fill;
            form.Controls.Add(c);
            form.Show();
            return form;
        }

        static Locationwp Wp(MavCmd cmd, double lat, double lng, float alt) =>
            new Locationwp { id = (ushort)cmd, frame = (byte)MavFrame.GlobalRelativeAlt, lat = lat, lng = lng, alt = alt };

        [TestMethod]
        public void AirspeedPlot_PlotsDensityCorrectedAirspeedGroundspeedAndWind()
        {
            using (var link = new Link())
            {
                Assert.IsTrue(link.Mav.DoCommand(MavCmd.USER_1, 3, 4, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN));
                var cs = link.Mav.CurrentState;
                Assert.IsTrue(WaitFor(() => Math.Abs(cs.WindSpeed - 5) < 0.01 && cs.VehicleAirSpeed > 4.9));
                var plugin = new AirspeedPlot();
                plugin.Run();
                using (Host(plugin.pluginUI))
                {
                    Assert.IsTrue(WaitFor(() => Field<OxyPlot.PlotModel>(plugin.pluginUI, "Plot").DefaultYAxis != null));
                    Call(plugin.pluginUI, "timer1_Tick", null, EventArgs.Empty);
                    double expected = cs.VehicleAirSpeed / Math.Sqrt(ISA.barometricDensity(cs.VehicleAltitudeASL) / 1.225);
                    Assert.IsTrue(expected > cs.VehicleAirSpeed * 1.05);
                    Assert.AreEqual(expected, Field<AreaSeries>(plugin.pluginUI, "Airspeed").Points[0].Y, 0.01);
                    Assert.AreEqual(0, Field<AreaSeries>(plugin.pluginUI, "Groundspeed").Points[0].Y, 0.01);
                    Assert.AreEqual(5, Field<AreaSeries>(plugin.pluginUI, "Windspeed").Points[0].Y, 0.01);
                }
            }
        }

        [TestMethod]
        public void BatteryWidget_ShowsCellsAndTemperatureOfBatteryStatus()
        {
            using (var link = new Link())
            {
                var plugin = new BatteryWidget();
                plugin.Run();
                using (Host(plugin.pluginUI))
                {
                    var display = Field<BatteryDisplayControl>(plugin.pluginUI, "batteryDisplay");
                    var cs = link.Mav.CurrentState;
                    Assert.IsTrue(WaitFor(() => cs.BatteryStatusVehicle.Voltages != null && display.BatteryCellsCount > 0
                        && display.CellsVoltages[0] == cs.BatteryStatusVehicle.Voltages[0] / 1000.0));
                    var status = cs.BatteryStatusVehicle;
                    Assert.AreEqual(status.Voltages.Count(v => v != 65535), display.BatteryCellsCount);
                    Assert.AreEqual(status.Temperature, display.BatteryTemperature);
                    Assert.AreEqual(4, display.BatteryCellsCount);
                    Assert.IsTrue(WaitFor(() => display.CellsVoltages_2[0] == cs.BatteryStatusPayload.Voltages[0] / 1000.0), "the payload battery (id 1)");
                }
            }
        }

        [TestMethod]
        public void CameraReporter_ReportsCaptureAndDrawsFootprintUntilMissionIsCleared()
        {
            using (var link = new Link())
            {
                var plugin = new PhotoCamera();
                plugin.Run();
                using (Host(plugin.pluginUI))
                {
                    var footprints = Field<GMapOverlay>(plugin.pluginUI, "photoFootprintOverlay");
                    var table = Field<TableLayoutPanel>(plugin.pluginUI, "ReporterTable");
                    link.Mav.DoCommandFast(MavCmd.DO_DIGICAM_CONTROL, 0, 0, 0, 0, 1, 0, 0);
                    Assert.IsTrue(WaitFor(() => footprints.Markers.Count == 1 && table.Controls.Find("value8", false)[0].Text == "0"));
                    Assert.AreEqual(47.0.ToString("0.000"), table.Controls.Find("value1", false)[0].Text);
                    Assert.AreEqual(47.0, footprints.Markers[0].Position.Lat, 1e-5);
                    MainView.Mission.ClearMission();
                    Assert.AreEqual(0, footprints.Markers.Count);
                    Call(plugin.pluginUI, "DisconnectFromMavlink");
                }
            }
        }

        [TestMethod]
        public void RadioLinkTracer_MarksLegBehindRidgeAsBlocked()
        {
            // One terrain tile, 101 x 101 samples: flat at 0 m with a 3000 m ridge along 7.45..7.60 E.
            var tile = new byte[101 * 101 * 2];
            for (int r = 0; r < 101; r++)
                for (int c = 45; c <= 60; c++)
                {
                    tile[2 * (r * 101 + c)] = 3000 >> 8;
                    tile[2 * (r * 101 + c) + 1] = 3000 & 0xFF;
                }
            File.WriteAllBytes(Path.Combine(Settings.Instance["srtmdir"], "N46E007.hgt"), tile);
            var route = new List<Locationwp> { Wp(MavCmd.NAV_TAKEOFF, 46.5, 7.1, 0), Wp(MavCmd.WAYPOINT, 46.5, 7.4, 50), Wp(MavCmd.WAYPOINT, 46.5, 7.8, 50) };

            var tracer = new RadioLinkTracer(route[0].toLatLonAlt(), route, 5f);

            var clear = tracer.RadioLink.Where(p => p.Lng < 7.4).ToList();
            var hidden = tracer.RadioLink.Where(p => p.Lng > 7.65).ToList();
            Assert.IsTrue(clear.Count > 100 && clear.All(p => p.Signal == 1));
            Assert.IsTrue(hidden.Count > 100 && hidden.All(p => p.Signal == 0));
        }

        [TestMethod]
        public void SimulatorSettings_AddsSettingsItemsMovesSimulatorHomeAndMarksGpsFix()
        {
            using (var link = new Link())
            {
                var plugin = new SimulatorSettings();
                plugin.RunOnStart();
                var settings = (ToolStripDropDownButton)view.TopMenuToolStrip.Items.Find("Menu_Settings", false)[0];
                Assert.IsTrue(settings.DropDownItems.ContainsKey("setSimulatorHomeToolStripMenuItem"));
                Assert.IsTrue(settings.DropDownItems.ContainsKey("setSimulatorWindToolStripMenuItem"));

                Call(plugin, "SendSimulatorHomePosition", new PointLatLng(47.01, 8.02));

                var cs = link.Mav.CurrentState;
                Assert.IsTrue(WaitFor(() => Math.Abs(cs.VehicleLatitude - 47.01) < 1e-4 && Math.Abs(cs.VehicleLongitude - 8.02) < 1e-4));

                // Without GPS the estimate is poor, and the GPS fix is marked on the map.
                Assert.IsTrue(link.Mav.SetParam("EKF2_GPS_CTRL", 0));
                var overlay = Field<GMapOverlay>(plugin, "SimulatorOverlay");
                Assert.IsTrue(WaitFor(() => overlay.Markers.Count == 1 && overlay.Markers[0].Position.Lat > 47.009));
            }
        }

        [TestMethod]
        public void Sora_VolumesWidenFromFlightGeographyToGroundRiskBuffer()
        {
            var sora = new SORA();
            var route = new List<Locationwp> { Wp(MavCmd.WAYPOINT, 47.0, 8.0, 50), Wp(MavCmd.WAYPOINT, 47.0, 8.02, 50) };
            MainView.Mission.HomePosition.alt = 0;
            Func<object, double> halfWidth = polygons => ((List<GMapPolygon>)polygons).SelectMany(p => p.Points)
                .Max(p => new PointLatLngAlt(p.Lat, p.Lng).GetDistance(new PointLatLngAlt(47.0, p.Lng)));

            double fg = halfWidth(Call(sora, "CalculateFlightGeography", route, 3.1f));
            double cv = halfWidth(Call(sora, "CalculateContingencyVolume", route, 3f, 3f, 1f, 20f, 45f));
            double grb = halfWidth(Call(sora, "CalculateGroundRiskBuffer", route, 3f, 3f, 1f, 20f, 45f));

            double contingency = 3 + 3 + 1 + 20 + 20 * 20 / 9.81;
            Assert.AreEqual(3 * 3.1, fg, 1.5);
            Assert.AreEqual(contingency, cv, 1.5);
            Assert.AreEqual(contingency + 50, grb, 1.5);

            // Changes that come together leave one set of volumes, not one set per change.
            MainView.Mission.AddWPRange(route, true);
            sora.GetType().GetProperty("IsOverlayEnabled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sora, true);
            Call(sora, "CalculateVolumes");
            var volumes = Field<GMapOverlay>(sora, "SoraVolumeOverlay").Polygons;
            int once = volumes.Count;
            for (int i = 0; i < 20; i++)
                Call(sora, "Mission_CollectionChanged", null, null);
            Thread.Sleep(3000);
            lock (volumes) Assert.AreEqual(once, volumes.Count);
            MainView.Mission.ClearMission();
        }

        [TestMethod]
        public void MissionDownload_ThatFails_LeavesTheMissionMarkedAsNotOnTheVehicle()
        {
            using (var link = new Link())
            {
                MainView.Mission.IsDirty = false;
                Field<Vehicle.SimVehicle>(link, "vehicle").Dispose();   // the vehicle falls silent
                view.BTN_Download_Click(null, EventArgs.Empty);
                link.Mav.StopConnectionThread();                         // and the link drops
                Assert.IsTrue(WaitFor(() => MainView.Mission.IsDirty));
            }
        }

        [TestMethod]
        public void SafetyConfig_WaitingForAParameter_LeavesTheWindowFreeToClose()
        {
            using (var link = new Link())
            {
                // The vehicle lacks one of the parameters, so the form keeps asking for it.
                Assert.IsTrue(WaitFor(() => link.Mav.ParamList["FW_AIRSPD_TRIM"] != null && link.Mav.ParamList.Count == link.Mav.ParamList.TotalReported));
                Field<List<Tuple<string, MavParamType, float>>>(Field<Vehicle.SimVehicle>(link, "vehicle"), "parameters").RemoveAll(p => p.Item1 == "FW_AIRSPD_TRIM");
                link.Mav.ParamList.RemoveAll(p => p.Name == "FW_AIRSPD_TRIM");
                var watch = Stopwatch.StartNew();
                Call(view, "safetySettingsToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.IsTrue(watch.ElapsedMilliseconds < 2000);
                DarkDockContent config = view.DockPanel.GetDocuments().Single(d => d.SerializationKey == "SafetyConfigUI");
                Call(config, "darkButton2_Click", null, EventArgs.Empty);   // Close
                Assert.IsNull(config.DockPanel);
            }
        }

        [TestMethod]
        public void Trim_StepsAreWrittenAndConfirmedWithinLimit()
        {
            var type = typeof(TrimPlugin.TrimPlugin).Assembly.GetType("TrimPlugin.TrimConfig");
            var aileronLeft = type.GetProperty("AileronLeft");
            using (var link = new Link())
            {
                // Built while connected, as from the Settings menu: its parameter handler Invokes onto
                // this thread while the panel's GetParam calls block it.
                var trim = (Control)Activator.CreateInstance(type, true);
                var watch = Stopwatch.StartNew();
                Form host = Host(trim);
                Assert.IsTrue(watch.ElapsedMilliseconds < 3000, "opening took " + watch.ElapsedMilliseconds + " ms");
                var up = Field<Button>(trim, "BTN_AileronLeftUp");
                up.PerformClick();
                Assert.AreEqual(-0.01f, (float)aileronLeft.GetValue(trim), 1e-6);
                Assert.AreEqual(-0.01, Convert.ToDouble(link.Mav.GetParam("PWM_AUX_TRIM1", 3, 1500).GetValue()), 1e-6);
                Assert.IsTrue(up.Enabled);

                // Armed, the step is refused with a warning (closed here) and the trim stays the vehicle's.
                Assert.IsTrue(link.Mav.DoARM(true, false));
                WaitFor(() => false, 500);
                using (var closer = new System.Windows.Forms.Timer { Interval = 200, Enabled = true })
                {
                    closer.Tick += (s, e) => Application.OpenForms.OfType<DarkUI.Forms.DarkMessageBox>().FirstOrDefault()?.Close();
                    up.PerformClick();
                }
                Assert.AreEqual(-0.01f, (float)aileronLeft.GetValue(trim), 1e-6);
                Assert.IsTrue(link.Mav.DoARM(false, false));

                aileronLeft.SetValue(trim, 0.195f);
                Field<Button>(trim, "BTN_AileronLeftDown").PerformClick();
                Assert.AreEqual(0.195f, (float)aileronLeft.GetValue(trim), 1e-6);
                Assert.AreEqual(0.195, Convert.ToDouble(link.Mav.GetParam("PWM_AUX_TRIM1", 3, 1500).GetValue()), 1e-6);
                host.Close();
            }
        }

        [TestMethod]
        public void VibrationPlot_PlotsReceivedVibration()
        {
            using (var link = new Link())
            {
                var received = new List<UasVibration>();
                link.Mav.OnPacketReceived += (s, p) => { if (p.Message is UasVibration) lock (received) received.Add((UasVibration)p.Message); };
                var plugin = new VibrationPlot();
                plugin.Run();
                using (Host(plugin.pluginUI))
                {
                    var x = Field<AreaSeries>(plugin.pluginUI, "vibrationX");
                    var z = Field<AreaSeries>(plugin.pluginUI, "vibrationZ");
                    Assert.IsTrue(WaitFor(() => z.Points.Count >= 2));
                    Call(plugin.pluginUI, "OnDisconnectEventHandle");
                    WaitFor(() => false, 200);
                    lock (received)
                        for (int i = 0; i < z.Points.Count; i++)
                            Assert.IsTrue(received.Any(v => v.VibrationX == x.Points[i].Y && v.VibrationZ == z.Points[i].Y));
                }
            }
        }

        [TestMethod]
        public void Loader_KeepsCompatiblePluginsAndSkipsOneForNewerStation()
        {
            string folder = Path.Combine(Settings.GetUserPluginsDirectory(), "Plugins");
            Directory.CreateDirectory(folder);
            try
            {
                File.Copy(typeof(FuturePlugin).Assembly.Location, Path.Combine(folder, "PluginTests.dll"), true);
                File.Copy(typeof(VibrationPlot).Assembly.Location, Path.Combine(folder, "VibrationPlotPlugin.dll"), true);
                var log = new StringBuilder();
                var loaded = PluginLoader.LoadPlugins(ref log);
                Assert.IsTrue(loaded.Any(p => p is VibrationPlot));
                Assert.IsFalse(loaded.Any(p => p is FuturePlugin));
                StringAssert.Contains(log.ToString(), "min. ElvaVik version rerquired: 9.0.0");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [TestMethod]
        public void Loader_SkipsADllThatIsNoAssembly()
        {
            string folder = Path.Combine(Settings.GetUserPluginsDirectory(), "Plugins");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "native.dll"), "not an assembly");
                File.Copy(typeof(VibrationPlot).Assembly.Location, Path.Combine(folder, "VibrationPlotPlugin.dll"), true);
                var log = new StringBuilder();
                Assert.IsTrue(PluginLoader.LoadPlugins(ref log).Any(p => p is VibrationPlot));
                StringAssert.Contains(log.ToString(), "Plugin native is not compatible");
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
