using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MavLinkNet;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using torsaFen.Mavlink;
using Utilities;
using Vehicle;

namespace torsaFen.Tests
{
    [TestClass]
    public class ConnectionTests
    {
        static int nextPort = 14700 + new Random().Next(200) * 10;

        static MAVConnection Connect(int port, string key = null)
        {
            var connection = new MAVConnection(null, "udp://127.0.0.1:" + port + "::" + key, 0, "test");
            connection.StartConnectionThread();
            return connection;
        }

        static SimVehicle StartVehicle(out int port, string key = null, string tlog = null)
        {
            port = Interlocked.Increment(ref nextPort);
            var vehicle = new SimVehicle(port, 1, key, tlog);
            vehicle.Start();
            return vehicle;
        }

        static List<Locationwp> Mission(int count, byte frame = (byte)MavFrame.GlobalRelativeAlt)
        {
            return Enumerable.Range(0, count).Select(i => new Locationwp
            {
                id = (ushort)(i == 0 ? MavCmd.NAV_TAKEOFF : MavCmd.WAYPOINT), frame = frame, lat = 47.3977 + i * 0.001, lng = 8.5456, alt = 40 + i
            }).ToList();
        }

        [TestMethod]
        public void ConnectAndDisconnect_PlainAndEncrypted()
        {
            foreach (string key in new[] { null, Convert.ToBase64String(Enumerable.Range(1, 32).Select(i => (byte)i).ToArray()) })
            {
                int port;
                using (StartVehicle(out port, key))
                {
                    MAVConnection c = Connect(port, key);
                    Assert.IsTrue(c.IsConnected);
                    Assert.AreEqual(1, c.SystemId);
                    Assert.IsTrue(c.CurrentState.HeartBeat.IsValid);
                    c.StopConnectionThread();
                    Assert.IsFalse(c.IsConnected);
                }
            }
        }

        [TestMethod]
        public void WrongKey_NoHeartbeatArrivesAndTheConnectionFails()
        {
            int port;
            using (StartVehicle(out port, Convert.ToBase64String(new byte[32])))
            {
                MAVConnection c = Connect(port, Convert.ToBase64String(Enumerable.Repeat((byte)7, 32).ToArray()));
                Assert.IsFalse(c.IsConnected);
                Assert.IsTrue(c.CurrentState.HeartBeat.IsEmpty);
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Telemetry_FillsCurrentState()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                Thread.Sleep(1500);
                MAVCurrentState cs = c.CurrentState;
                Assert.AreEqual(47.397742, cs.VehicleLatitude, 1e-6);
                Assert.AreEqual(488, cs.VehicleAltitudeASL, 0.1);
                Assert.AreEqual(14, cs.VehicleGPS_Count);
                Assert.AreNotEqual(0u, cs.SysStatus.OnboardControlSensorsHealth & (uint)MAVLINKParams.MAV_SYS_STATUS_SENSOR.GPS);
                Assert.IsTrue(cs.VehicleBatteryRemaining > 90);
                Assert.AreEqual(47.397742, cs.VehicleHomeLatitude, 1e-6);
                Assert.AreEqual(3u, cs.VehicleVTOL_Status);
                Assert.IsTrue(cs.telemetryLostSeconds < 2);
                Assert.IsTrue(c.ParamList.Count > 20, "the parameter list is read on connect");
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Commands_AreAcknowledged()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                bool? armedEvent = null;
                c.OnArmingStateChanged += (s, armed) => armedEvent = armed;
                Assert.IsTrue(c.DoARM(true, false));
                Thread.Sleep(300);
                Assert.IsTrue(c.CurrentState.IsVehicleArmed);
                Assert.AreEqual(true, armedEvent);
                Assert.IsFalse(c.DoCommand(MavCmd.REQUEST_AUTOPILOT_CAPABILITIES, 1, 0, 0, 0, 0, 0, 0, 1));
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Parameters_ReadAndWrite()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                MAVLinkParam p = c.GetParam("COM_LOW_BAT_ACT", 3, 1000);
                Assert.AreEqual(MavParamType.Int32, p.Type);
                Assert.AreEqual(0, (double)p);
                string confirmed = null;
                c.OnParameterSet += (s, e) => confirmed = e.Name;
                Assert.IsTrue(c.SetParam("RTL_TYPE", 2));
                Assert.AreEqual("RTL_TYPE", confirmed);
                Assert.AreEqual(2, c.GetParam("RTL_TYPE", 3, 1000).GetValue());
                Assert.IsTrue(c.SetParam("BAT_LOW_THR", 0.2));
                Assert.AreEqual(0.2, c.ParamList["BAT_LOW_THR"].GetValue(), 1e-6);
                Assert.IsFalse(c.SetParam("NO_SUCH_PARAM", 1));
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Mission_UploadThenDownload()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                var controller = new MissionMavlinkController(c);
                var done = new ManualResetEventSlim();
                bool uploaded = false;
                controller.WriteMissionItems(MavMissionType.MISSION, Mission(5), (ok, n) => { uploaded = ok; done.Set(); });
                Assert.IsTrue(done.Wait(10000) && uploaded);
                done.Reset();
                Locationwp[] items = null;
                controller.LoadFromVehicle(MavMissionType.MISSION, (ok, wps) => { items = wps; done.Set(); });
                Assert.IsTrue(done.Wait(10000));
                Assert.AreEqual(5, items.Length);
                Assert.AreEqual(47.3997, items[2].lat, 1e-6);
                Assert.AreEqual(42, items[2].alt, 1e-3);
                Assert.AreEqual((ushort)MavCmd.NAV_TAKEOFF, items[0].id);
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void TlogReplay_ShowsTheRecordedVehicle()
        {
            string tlog = Path.Combine(Path.GetTempPath(), "connection-test-" + Guid.NewGuid().ToString("N") + ".tlog");
            int port;
            using (StartVehicle(out port, null, tlog))
            {
                MAVConnection live = Connect(port);
                Thread.Sleep(1200);
                live.StopConnectionThread();
            }
            var replay = new MAVConnection(null, "tlog://" + tlog, 1, "TLOG_LOCAL");
            replay.StartConnectionThread();
            Assert.IsTrue(replay.IsConnected);
            Thread.Sleep(1500);
            Assert.IsTrue(replay.CurrentState.HeartBeat.IsValid);
            Assert.AreEqual(47.397742, replay.CurrentState.VehicleLatitude, 1e-6);
            replay.StopConnectionThread();
            File.Delete(tlog);
        }

        [TestMethod]
        public void FlightMode_IsSentAsPx4CustomMode()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                Assert.IsTrue(c.setFlightModeAndValidate("RETURN"));
                Assert.AreEqual(4u << 16 | 5u << 24, c.CurrentState.HeartBeat.CustomMode);
                Assert.IsTrue(c.setFlightModeAndValidate("MISSION"));
                Assert.AreEqual(4u << 16 | 4u << 24, c.CurrentState.HeartBeat.CustomMode);
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Int32Parameters_TravelBytewise()
        {
            MAVLinkParam three = MAVLinkParam.FromValue("RTL_TYPE", 3, MavParamType.Int32);
            CollectionAssert.AreEqual(new byte[] { 3, 0, 0, 0 }, BitConverter.GetBytes(three.RawValue));
            var minusOne = new MAVLinkParam("X", BitConverter.ToSingle(BitConverter.GetBytes(-1), 0), MavParamType.Int32);
            Assert.AreEqual(-1, minusOne.GetValue());
            Assert.AreEqual(0.25f, MAVLinkParam.FromValue("Y", 0.25, MavParamType.Real32).RawValue);
        }

        [TestMethod]
        public void MissionUpload_RefusedItemFails()
        {
            int port;
            using (StartVehicle(out port))
            {
                MAVConnection c = Connect(port);
                var controller = new MissionMavlinkController(c);
                var messages = new List<string>();
                var failed = new ManualResetEventSlim();
                controller.OnMessagePosted += (s, m) => messages.Add(m);
                List<Locationwp> mission = Mission(3);
                mission[1] = new Locationwp { id = (ushort)MavCmd.WAYPOINT, frame = (byte)MavFrame.LocalNed, alt = 40 };
                controller.WriteMissionItems(MavMissionType.MISSION, mission, (ok, n) => { if (!ok) failed.Set(); });   // the caller learns of the failure
                Assert.IsTrue(failed.Wait(10000));
                Assert.IsTrue(messages.Contains("Upload failed"));
                Assert.IsTrue(messages.Any(m => m.Contains("Frame of waypoint 1")));
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void MissionUpload_VehicleFallingSilentTimesOut()
        {
            // A vehicle that asks for the first item and then says nothing more.
            using (var v = new ScriptedVehicle(m => m is UasMissionCount ? new UasMessage[] { new UasMissionRequestInt { Seq = 0 } } : null))
            {
                MAVConnection c = Connect(v.Port);
                var controller = new MissionMavlinkController(c);
                var messages = new List<string>();
                var failed = new ManualResetEventSlim();
                controller.OnMessagePosted += (s, m) => { messages.Add(m); if (m == "Upload failed") failed.Set(); };
                controller.WriteMissionItems(MavMissionType.MISSION, Mission(3), (ok, n) => Assert.IsFalse(ok, "upload must not succeed"));
                Assert.IsTrue(failed.Wait(10000));
                Assert.IsTrue(messages.Contains("Vehicle did not request all items from ground station."));
                c.StopConnectionThread();
            }
        }

        [TestMethod]
        public void Command_IsRetriedUntilAcknowledged()
        {
            var seen = new List<byte>();
            using (var v = new ScriptedVehicle(m =>
            {
                var command = m as UasCommandLong;
                if (command == null) return null;
                lock (seen) seen.Add(command.Confirmation);
                return command.Confirmation < 2 ? null : new UasMessage[] { new UasCommandAck { Command = command.Command, Result = MavResult.ACCEPTED } };
            }))
            {
                MAVConnection c = Connect(v.Port);
                Assert.IsFalse(c.DoCommand(MavCmd.DO_CHANGE_SPEED, 0, 20, -1, 0, 0, 0, 0, 2));
                lock (seen) { CollectionAssert.AreEqual(new byte[] { 0, 1 }, seen); seen.Clear(); }
                Assert.IsTrue(c.DoCommand(MavCmd.DO_CHANGE_SPEED, 0, 20, -1, 0, 0, 0, 0, 3));
                lock (seen) CollectionAssert.AreEqual(new byte[] { 0, 1, 2 }, seen);
                c.StopConnectionThread();
            }
        }

        /// <summary>A minimal vehicle on UDP: heartbeats, and the answers a test script gives.</summary>
        sealed class ScriptedVehicle : IDisposable
        {
            readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            readonly MavLinkCodec codec = new MavLinkCodec();
            readonly Func<UasMessage, UasMessage[]> script;
            volatile bool running = true;
            IPEndPoint gcs;

            public int Port { get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

            public ScriptedVehicle(Func<UasMessage, UasMessage[]> script)
            {
                this.script = script;
                new Thread(Receive) { IsBackground = true }.Start();
                new Thread(() =>
                {
                    while (running)
                    {
                        Send(new UasHeartbeat { Type = MavType.VtolFixedrotor, Autopilot = MavAutopilot.Px4, BaseMode = UasModeFlag.CustomMode });
                        Thread.Sleep(200);
                    }
                }) { IsBackground = true }.Start();
            }

            void Send(UasMessage m)
            {
                IPEndPoint to = gcs;
                if (to == null) return;
                byte[] frame = codec.Serialize(m, 1, 1);
                try { udp.Send(frame, frame.Length, to); } catch (Exception) { }
            }

            void Receive()
            {
                var parser = new MavLinkCodec();
                while (running)
                {
                    try
                    {
                        IPEndPoint from = null;
                        byte[] data = udp.Receive(ref from);
                        gcs = from;
                        foreach (MavLinkPacketBase p in parser.Parse(data, 0, data.Length))
                            foreach (UasMessage answer in script(p.Message) ?? new UasMessage[0]) Send(answer);
                    }
                    catch (Exception) { }
                }
            }

            public void Dispose()
            {
                running = false;
                udp.Close();
            }
        }
    }
}
