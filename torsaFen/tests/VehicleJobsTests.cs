using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MavLinkNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using torsaFen.Forms.Dialogs;
using torsaFen.Forms.Docking;
using torsaFen.Mavlink;
using torsaFen.SeldaTra;
using Vehicle;

namespace torsaFen.Tests
{
    /// <summary>Vehicle jobs of the program against the vehicle stand-in, through the program's own classes.</summary>
    [TestClass]
    public class VehicleJobsTests
    {
        static int nextPort = 16700 + new Random().Next(200) * 10;

        static SimVehicle StartVehicle(out MAVConnection connection)
        {
            int port = Interlocked.Increment(ref nextPort);
            var vehicle = new SimVehicle(port, 1, null, null);
            vehicle.Start();
            connection = new MAVConnection(null, "udp://127.0.0.1:" + port + "::", 0, "test");
            connection.StartConnectionThread();
            return vehicle;
        }

        [TestMethod]
        public void LoiterTarget_ComesFromTheVehicle_RadiusAndYawStayTheGroundStations()
        {
            MAVConnection c;
            using (StartVehicle(out c))
            {
                MAVCurrentState cs = c.CurrentState;
                cs.SetTargetGlobalInt(150, 90);
                Assert.IsTrue(c.DoCommand(MavCmd.DO_REPOSITION, -1, 1, 150, 90, float.NaN, float.NaN, 488 + 60, 3));
                Thread.Sleep(800);
                Assert.AreEqual(60, cs.GuidedPositionRelativeAlt, 0.5, "the altitude box shows the target above home");
                Assert.AreEqual(47.397742, cs.GuidedPositionLat, 1e-6);
                Assert.AreEqual(150, cs.GuidedPositionRadius);
                Assert.AreEqual(90, cs.GuidedPositionYaw, 1e-3);
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void FlightTime_CountsFromArming()
        {
            MAVConnection c;
            using (StartVehicle(out c))
            {
                Thread.Sleep(3000);
                Assert.IsTrue(c.DoARM(true, false));
                Thread.Sleep(1500);
                int seconds = c.CurrentState.timeInAir;
                Assert.IsTrue(seconds >= 0 && seconds <= 2, "time in air " + seconds + " s");
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void TimeToHome_WithoutWind_IsDistanceOverAirspeed() =>
            Assert.AreEqual(100, MAVCurrentState.ComputeFlightTimeToHome(0, 20, 0, 0, 90, 2000), 1);

        [TestMethod]
        public void HandlerWaitingForTheCaller_DoesNotHoldUpItsAnswer()
        {
            MAVConnection c;
            using (StartVehicle(out c))
            {
                // Like a plug-in's Control.Invoke while the UI thread waits in GetParam, SetParam or DoCommand.
                var callerDone = new ManualResetEventSlim();
                c.OnPacketReceived += (s, p) => callerDone.Wait(10000);
                Assert.IsNotNull(c.GetParam("PWM_AUX_TRIM1", 1, 1500));
                Assert.IsTrue(c.SetParam("PWM_AUX_TRIM2", 0.05));
                Assert.IsTrue(c.DoCommand(MavCmd.PREFLIGHT_REBOOT_SHUTDOWN, 1, 0, 0, 0, 0, 0, 0, 1));
                callerDone.Set();
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void ProgressDialog_ClosesWhenItsWorkFailsAtOnce()
        {
            // The serial port scan fails at once when a port refuses to open.
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    using (var dialog = new SlowWindow())
                    {
                        dialog.DoWork += s => { throw new System.IO.IOException("port refused"); };
                        dialog.RunBackgroundOperation();
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.IsTrue(ui.Join(10000), "the dialog stays open");
            Assert.IsNull(error);
        }

        [TestMethod]
        public void ConnectionDialog_ClosesWhenItsWorkEndsBeforeTheWindowShows()
        {
            var ui = new Thread(() => { using (var dialog = new SlowConnectionWindow()) dialog.RunBackgroundOperation(); });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.IsTrue(ui.Join(10000), "the dialog stays open");
        }

        [TestMethod]
        public void QuickButtons_ShownAfterTheMapShrank_LieInsideTheMap()
        {
            if (MainView.UnitsConverter == null) MainView.UnitsConverter = new UnitsConverter();
            var map = new DockMap { Dock = DockStyle.Fill };
            var form = new Form { ClientSize = new Size(500, 420) };
            form.Controls.Add(map);
            form.Show();
            for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(50); }
            foreach (string name in new[] { "BTN_Hold", "BTN_Return", "ITB_ChangeAirspeed" })
            {
                var control = (Control)typeof(DockMap).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(map);
                control.Visible = true;
                Application.DoEvents();
                Assert.IsTrue(map.ClientRectangle.Contains(control.Bounds), name + " at " + control.Bounds + " outside " + map.ClientSize);
                control.Visible = false;
            }
            form.Controls.Remove(map);   // the map listens to the shared mission, as the one of the planning tests does
            form.Close();
        }

        /// <summary>A progress dialog whose window takes a while to appear.</summary>
        class SlowWindow : ProgressReporterDialog
        {
            protected override void CreateHandle()
            {
                Thread.Sleep(300);
                base.CreateHandle();
            }
        }

        class SlowConnectionWindow : ConnectionProgressReporterDialog
        {
            protected override void CreateHandle()
            {
                Thread.Sleep(300);
                base.CreateHandle();
            }
        }
    }
}
