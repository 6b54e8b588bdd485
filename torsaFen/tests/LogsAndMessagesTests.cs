using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MavLinkNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using torsaFen.Forms.Docking;
using torsaFen.Mavlink;
using torsaFen.SeldaTra;
using Vehicle;

namespace torsaFen.Tests
{
    /// <summary>Log download, Messages window and CSV log against the vehicle stand-in, connected as MainView's "main".</summary>
    [TestClass]
    public class LogsAndMessagesTests
    {
        static SimVehicle vehicle;
        static MAVConnection connection;
        static object mavManager;

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            int port = 15100 + new Random().Next(400);
            vehicle = new SimVehicle(port, 1, null, Path.Combine(Path.GetTempPath(), "logs-test-" + Guid.NewGuid().ToString("N") + ".tlog"));
            vehicle.Start();
            connection = new MAVConnection(null, "udp://127.0.0.1:" + port + "::", 0, "main");
            mavManager = typeof(MainView).GetField("mavManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            mavManager.GetType().GetMethod("AddConnection").Invoke(mavManager, new object[] { connection });
            Assert.AreSame(connection, MainView.MavConnection);
        }

        [ClassCleanup]
        public static void Stop()
        {
            mavManager.GetType().GetMethod("RemoveConnection").Invoke(mavManager, new object[] { connection });
            vehicle.Dispose();
            File.Delete(vehicle.TlogPath);
        }

        [TestMethod]
        public void LogList_AndDownload_EqualTheVehiclesRecording()
        {
            var controller = new LogDownloadController(MainView.MavConnection);
            Dictionary<ushort, UasLogEntry> logs = null;
            var listed = new ManualResetEventSlim();
            controller.ReadLogListFromVehicle((ok, list) => { if (ok) logs = list; listed.Set(); });
            Assert.IsTrue(listed.Wait(10000));
            Assert.AreEqual(1, logs.Count);
            UasLogEntry entry = logs.Values.Single();

            string file = Path.GetTempFileName();
            bool? result = null;
            var done = new ManualResetEventSlim();
            controller.DownloadLogFromVehicle(ok => { result = ok; done.Set(); }, entry.Id, file, entry.Size);
            Assert.IsTrue(done.Wait(30000));
            Assert.AreEqual(true, result);
            // The recording goes on; the log is what it held when the list was read.
            byte[] recorded = new byte[entry.Size];
            using (var tlog = new FileStream(vehicle.TlogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                Assert.AreEqual(recorded.Length, tlog.Read(recorded, 0, recorded.Length));
            CollectionAssert.AreEqual(recorded, File.ReadAllBytes(file));
            File.Delete(file);
        }

        [TestMethod]
        public void Download_WithoutAnswer_ReportsFailure()
        {
            // A connection that was never opened: the requests reach nobody.
            var controller = new LogDownloadController(new MAVConnection(null, "udp://127.0.0.1:9::", 1, "idle"));
            string posted = null, file = Path.GetTempFileName();
            controller.OnMessagePosted += (s, text) => posted = text;
            bool? result = null;
            var done = new ManualResetEventSlim();
            controller.DownloadLogFromVehicle(ok => { result = ok; done.Set(); }, 0, file, 4000);
            Assert.IsTrue(done.Wait(20000));
            Assert.AreEqual(false, result);
            StringAssert.Contains(posted, "failed");
            Assert.IsFalse(File.Exists(file), "the partial file is deleted");
        }

        [TestMethod]
        public void Download_WithoutSize_IgnoresOtherLogsAndWaitsForALostChunk()
        {
            var controller = new LogDownloadController(new MAVConnection(null, "udp://127.0.0.1:9::", 1, "idle"));
            MethodInfo receive = typeof(LogDownloadController).GetMethod("HandlePacketReceived", BindingFlags.NonPublic | BindingFlags.Instance);
            Action<ushort, uint, byte> data = (id, ofs, n) => receive.Invoke(controller,
                new object[] { null, new MavLinkPacketBase { Message = new UasLogData { Id = id, Ofs = ofs, Count = n } } });
            string file = Path.GetTempFileName();
            bool? result = null;
            controller.DownloadLogFromVehicle(ok => result = ok, 0, file);
            data(0, 0, 90);
            data(1, 0, 90);     // a late packet of another log
            data(0, 180, 10);   // the end; the packet at 90 was lost
            Assert.IsNull(result);
            data(0, 90, 90);
            Assert.AreEqual(true, result);
            Assert.AreEqual(190, new FileInfo(file).Length);
            File.Delete(file);
        }

        [TestMethod]
        public void MessagesWindow_ShowsStatusText()
        {
            using (var dock = new DockMessages())
            {
                Assert.IsTrue(MainView.MavConnection.DoARM(true, false));
                DateTime until = DateTime.Now.AddSeconds(5);
                while (!dock.MessagesBox.Text.Contains("Armed by external command") && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                MainView.MavConnection.DoARM(false, false);
                StringAssert.Contains(dock.MessagesBox.Text, "[INFO]: Armed by external command");
            }
        }

        [TestMethod]
        public void TextLogger_WritesHeaderAndRows_ThenCloses()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            var logger = new TextLogger();
            logger.StartBackgroundLogger(file);
            Thread.Sleep(3500);
            logger.StopBackgroundLogger();

            string[] lines = File.ReadAllLines(file);
            StringAssert.StartsWith(lines[0], "UTC Time;Lattitude;Longitude;ASL;");
            Assert.IsTrue(lines.Length >= 3, "a header and a row a second");
            string[] row = lines[1].Split(';');
            Assert.AreEqual(47.397742, double.Parse(row[1], System.Globalization.CultureInfo.InvariantCulture), 0.01);
            Assert.AreEqual(488, double.Parse(row[3], System.Globalization.CultureInfo.InvariantCulture), 5);
            Assert.AreEqual("COPTER", row[12]);
            Thread.Sleep(1500);
            Assert.AreEqual(lines.Length, File.ReadAllLines(file).Length, "no rows after stop");
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(file);
        }
    }
}
