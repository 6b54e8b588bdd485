/*
 * One MAVLink link to a vehicle: a serial port, UDP (plain or AES-encrypted) or the replay of a
 * .tlog file, or several serial ports / UDP endpoints used side by side for one vehicle.
 * StartConnectionThread opens the links, sends a ground-station HEARTBEAT every second and waits
 * for the vehicle's first HEARTBEAT. Every received packet of the vehicle's system updates
 * CurrentState and is passed on through OnPacketReceived. Commands, parameters, mode and mission
 * current changes are sent and their answers awaited (COMMAND_ACK, PARAM_VALUE, HEARTBEAT,
 * MISSION_CURRENT). The events are raised in order on an events thread of their own, so a handler
 * that waits for the UI thread (Control.Invoke) never holds up an answer the UI thread awaits.
 *
 * Addresses: serial://PORT:BAUD, udp://ADDR:PORT:LISTENPORT:KEY (datagrams go to ADDR:PORT and are
 * received on LISTENPORT, 0 or empty for any free port), tlog://FILE.
 * UDP encryption: when KEY (base64 of 32 bytes) is set, each datagram is AES-256-CBC with PKCS7
 * padding of the MAVLink bytes, preceded by the random 16-byte IV used for it. A datagram that
 * does not decrypt is dropped. Without a key, datagrams are plain MAVLink.
 * .tlog: each MAVLink frame preceded by its receive time, 8 bytes big-endian, in microseconds
 * since 1970-01-01 UTC; it is replayed at the recorded pace.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using MavLinkNet;
using torsaFen.Forms.Dialogs;
using torsaFen.SeldaTra;
using ProgressStatus = torsaFen.Forms.Dialogs.ConnectionProgressReporterDialog.ProgressStatus;

namespace torsaFen.Mavlink
{
    public class MAVConnection
    {
        private const byte GcsSystemId = 255, GcsComponentId = 190;
        private const int HeartbeatWaitSeconds = 10;

        private readonly ConnectionProgressReporterDialog reporter;
        private readonly List<Func<Link>> linkFactories = new List<Func<Link>>();
        private readonly List<Link> links = new List<Link>();
        private readonly MavLinkCodec sender = new MavLinkCodec();
        private readonly object receiveLock = new object();
        private readonly List<Waiter> waiters = new List<Waiter>();
        private readonly HashSet<int> recentFrames = new HashSet<int>();
        private readonly Queue<int> recentOrder = new Queue<int>();
        private readonly ManualResetEventSlim firstHeartbeat = new ManualResetEventSlim();
        private Timer secondTimer;
        private BlockingCollection<Action> events;
        private long rxBytes, txBytes, rxPackets;
        private volatile bool running;

        public string ConnectionName { get; private set; }
        public MAVCurrentState CurrentState { get; private set; } = new MAVCurrentState();
        public MAVLinkParamList ParamList { get; private set; } = new MAVLinkParamList();

        /// <summary>The vehicle's system id: as configured, or taken from its first HEARTBEAT when 0.</summary>
        public byte SystemId { get; private set; }
        public byte ComponentId { get; private set; } = 1;

        /// <summary>True while at least one link is open (between StartConnectionThread and StopConnectionThread).</summary>
        public bool IsConnected { get; private set; }

        public int RxBps { get; private set; }
        public int TxBps { get; private set; }

        /// <summary>RADIO_STATUS rssi as percent; without radio reports, 100 while heartbeats arrive.</summary>
        public int RSSI_percent
        {
            get
            {
                if (CurrentState.RadioStatus.IsValid) return CurrentState.RadioStatus.Rssi * 100 / 255;
                return CurrentState.lastValidHeartbeat.AddSeconds(3) > DateTime.Now ? 100 : 0;
            }
        }

        /// <summary>Until this time listeners keep parameter reports to themselves.</summary>
        public DateTime stopMessageTime { get; private set; } = DateTime.MinValue;

        public event EventHandler<MavLinkPacketBase> OnPacketReceived;
        public event EventHandler<MAVLinkParam> OnParameterReceived;
        public event EventHandler<MAVLinkParam> OnParameterSet;
        public event EventHandler<bool> OnArmingStateChanged;
        public event EventHandler<uint> OnVtolStatusChanged;

        public MAVConnection(ConnectionProgressReporterDialog reporter, string uri, int systemId, string name)
        {
            this.reporter = reporter;
            ConnectionName = name;
            SystemId = (byte)systemId;
            int sep = uri.IndexOf("://", StringComparison.Ordinal);
            string scheme = sep < 0 ? "" : uri.Substring(0, sep).ToLowerInvariant();
            string rest = sep < 0 ? uri : uri.Substring(sep + 3);
            if (scheme == "serial")
            {
                int colon = rest.LastIndexOf(':');
                string port = colon < 0 ? rest : rest.Substring(0, colon);
                string baud = colon < 0 ? "57600" : rest.Substring(colon + 1);
                linkFactories.Add(() => new SerialLink(port, baud, "TX-RX"));
            }
            else if (scheme == "udp")
            {
                string[] p = rest.Split(':');
                linkFactories.Add(() => new UdpLink(p[0], p.Length > 1 ? p[1] : "", p.Length > 2 ? p[2] : "", p.Length > 3 ? p[3] : ""));
            }
            else if (scheme == "tlog")
                linkFactories.Add(() => new TlogLink(rest));
            else
                throw new ArgumentException("Unknown connection address: " + uri);
        }

        public MAVConnection(ConnectionProgressReporterDialog reporter, ConnectionEndpoint[] endpoints, string name)
        {
            this.reporter = reporter;
            ConnectionName = name;
            SystemId = endpoints.Length > 0 ? ParseSystemId(endpoints[0].SystemID) : (byte)0;
            foreach (ConnectionEndpoint e in endpoints)
                linkFactories.Add(() => new UdpLink(e.Address, e.Port, e.ListeningPort, e.Key));
        }

        public MAVConnection(ConnectionProgressReporterDialog reporter, ConnectionChannel[] channels, string name)
        {
            this.reporter = reporter;
            ConnectionName = name;
            SystemId = channels.Length > 0 ? ParseSystemId(channels[0].SystemID) : (byte)0;
            foreach (ConnectionChannel c in channels)
                linkFactories.Add(() => new SerialLink(c.SerialPort, c.SerialBaud, c.Direction));
        }

        private static byte ParseSystemId(string text)
        {
            byte id;
            return byte.TryParse(text, out id) ? id : (byte)0;
        }

        #region connection

        /// <summary>
        /// Opens the links and waits up to HeartbeatWaitSeconds for the vehicle's first HEARTBEAT,
        /// reporting each step to the progress dialog. Without a link or a HEARTBEAT in that time the
        /// links are closed again and IsConnected stays false.
        /// </summary>
        public void StartConnectionThread()
        {
            if (running) return;
            running = true;
            CurrentState.ResetInternals();
            firstHeartbeat.Reset();
            var queue = events = new BlockingCollection<Action>();
            new Thread(() => RaiseEvents(queue)) { IsBackground = true, Name = "MAVLink events " + ConnectionName }.Start();
            foreach (Func<Link> factory in linkFactories)
            {
                Link link = null;
                try
                {
                    link = factory();
                    link.Open();
                    lock (links) links.Add(link);
                    Link opened = link;
                    new Thread(() => ReadLoop(opened)) { IsBackground = true, Name = "MAVLink " + link.Description }.Start();
                    Report("Open " + link.Description + ". OK", ProgressStatus.OK);
                }
                catch (Exception ex)
                {
                    if (link != null) link.Close();
                    Report("Open " + (link != null ? link.Description : ConnectionName) + ". FAILED: " + ex.Message, ProgressStatus.FAIL);
                }
            }
            IsConnected = links.Count > 0;
            if (!IsConnected)
            {
                running = false;
                queue.CompleteAdding();
                return;
            }
            secondTimer = new Timer(_ => EverySecond(), null, 0, 1000);
            if (reporter != null) reporter.UpdateStatus("Waiting for heartbeat... " + ConnectionName);
            if (firstHeartbeat.Wait(HeartbeatWaitSeconds * 1000))
            {
                Report("Heartbeat from system " + SystemId + ". OK", ProgressStatus.OK);
                if (CanSend) SendMessage(new UasParamRequestList { TargetSystem = SystemId, TargetComponent = ComponentId });
            }
            else
            {
                Report("No heartbeat from the vehicle. FAILED", ProgressStatus.FAIL);
                StopConnectionThread();
            }
        }

        public void StopConnectionThread()
        {
            running = false;
            IsConnected = false;
            if (secondTimer != null) secondTimer.Dispose();
            secondTimer = null;
            if (events != null) events.CompleteAdding();
            lock (links)
            {
                foreach (Link link in links) link.Close();
                links.Clear();
            }
        }

        /// <summary>Links and traffic, for warnings about missing telemetry.</summary>
        public string ConnectionStatus()
        {
            string names;
            lock (links) names = string.Join(", ", links.Select(l => l.Description));
            return string.Format("[{0}: {1} packets received]", names.Length > 0 ? names : "closed", Interlocked.Read(ref rxPackets));
        }

        private void Report(string text, ProgressStatus status)
        {
            if (reporter != null) reporter.UpdateStatusList(text, status);
        }

        private bool CanSend
        {
            get { lock (links) return links.Any(l => l.CanSend); }
        }

        private long lastRx, lastTx;

        private void EverySecond()
        {
            if (CanSend)
                SendMessage(new UasHeartbeat { Type = MavType.Gcs, Autopilot = MavAutopilot.Invalid, SystemStatus = UasState.MAV_STATE_ACTIVE });
            DateTime last = CurrentState.lastValidHeartbeat;
            CurrentState.telemetryLostSeconds = last == DateTime.MinValue ? float.NaN : (float)(DateTime.Now - last).TotalSeconds;
            long rx = Interlocked.Read(ref rxBytes), tx = Interlocked.Read(ref txBytes);
            RxBps = (int)(rx - lastRx);
            TxBps = (int)(tx - lastTx);
            lastRx = rx;
            lastTx = tx;
        }

        #endregion

        #region receiving

        private void ReadLoop(Link link)
        {
            var codec = new MavLinkCodec();
            var buffer = new byte[4096];
            while (running && link.IsOpen)
            {
                int n;
                try { n = link.Read(buffer); }
                catch (Exception) { if (!running || !link.IsOpen) break; continue; }
                if (n <= 0 || !link.CanReceive) continue;
                Interlocked.Add(ref rxBytes, n);
                foreach (MavLinkPacketBase packet in codec.Parse(buffer, 0, n))
                {
                    try { HandlePacket(packet); }
                    catch (Exception ex) { System.Diagnostics.Debug.WriteLine("MAVConnection: " + ex); }
                }
            }
        }

        private void HandlePacket(MavLinkPacketBase packet)
        {
            if (!packet.IsValid || packet.Message == null) return;
            UasMessage m = packet.Message;
            lock (receiveLock)
            {
                if (links.Count > 1)
                {
                    // The same frame arriving over a second link is dropped.
                    int key = packet.SystemId << 24 | packet.ComponentId << 16 | packet.SequenceNumber << 8 | (packet.MessageId & 0xFF);
                    if (!recentFrames.Add(key)) return;
                    recentOrder.Enqueue(key);
                    if (recentOrder.Count > 64) recentFrames.Remove(recentOrder.Dequeue());
                }
                Interlocked.Increment(ref rxPackets);
                var heartbeat = m as UasHeartbeat;
                bool fromAutopilot = heartbeat != null && heartbeat.Type != MavType.Gcs && heartbeat.Autopilot != MavAutopilot.Invalid;
                if (SystemId == 0 && fromAutopilot) SystemId = packet.SystemId;
                if (packet.SystemId != SystemId || SystemId == 0) return;
                if (fromAutopilot)
                {
                    ComponentId = packet.ComponentId;
                    HandleHeartbeat(heartbeat);
                }
                else if (heartbeat == null)
                    UpdateState(m);
                Post(() => OnPacketReceived?.Invoke(this, packet));
            }
            lock (waiters)
            {
                foreach (Waiter w in waiters)
                    if (!w.Done.IsSet && w.Match(m)) { w.Result = m; w.Done.Set(); }
            }
        }

        /// <summary>Queues an event for the events thread; once the connection is stopped it is dropped.</summary>
        private void Post(Action raise)
        {
            BlockingCollection<Action> queue = events;
            try { if (queue != null) queue.Add(raise); }
            catch (InvalidOperationException) { }
        }

        private static void RaiseEvents(BlockingCollection<Action> queue)
        {
            foreach (Action raise in queue.GetConsumingEnumerable())
            {
                try { raise(); }
                catch (Exception ex) { System.Diagnostics.Debug.WriteLine("MAVConnection: " + ex); }
            }
        }

        private void HandleHeartbeat(UasHeartbeat heartbeat)
        {
            MAVCurrentState cs = CurrentState;
            cs.datetime = DateTime.Now;
            cs.HeartBeat = heartbeat;
            cs.lastValidHeartbeat = DateTime.Now;
            bool armed = cs.IsVehicleArmed;
            bool first = !firstHeartbeat.IsSet;
            firstHeartbeat.Set();
            if (!first && armed != cs.armedStatePrev)
                Post(() => OnArmingStateChanged?.Invoke(this, armed));
            cs.armedStatePrev = armed;
        }

        /// <summary>Puts a received message where MAVCurrentState keeps it and derives the values it holds.</summary>
        private void UpdateState(UasMessage m)
        {
            MAVCurrentState cs = CurrentState;
            cs.datetime = DateTime.Now;
            if (m is UasSysStatus)
            {
                var s = (UasSysStatus)m;
                cs.SysStatus = s;
                cs.sensors_present.SetValue(s.OnboardControlSensorsPresent);
                cs.sensors_enabled.SetValue(s.OnboardControlSensorsEnabled);
                cs.sensors_health.SetValue(s.OnboardControlSensorsHealth);
            }
            else if (m is UasGlobalPositionInt)
            {
                var g = (UasGlobalPositionInt)m;
                cs.GlobalPositionInt = g;
                cs.VehicleLatitude = g.Lat / 1.0E+07;
                cs.VehicleLongitude = g.Lon / 1.0E+07;
                cs.VehicleAltitudeASL = g.Alt / 1000.0;
                cs.VehicleAltitudeAMSL = g.Alt / 1000f;
                cs.VehicleAltitude = g.RelativeAlt / 1000f;
                var pos = new Utilities.PointLatLngAlt(cs.VehicleLatitude, cs.VehicleLongitude, cs.VehicleAltitude);
                if (cs.IsVehicleArmed && cs.lastpos.Lat != 0 && cs.lastpos.Lng != 0)
                    cs.distTraveled += (float)cs.lastpos.GetDistance(pos);
                cs.lastpos = pos;
            }
            else if (m is UasGpsRawInt)
            {
                cs.GpsRawInt = (UasGpsRawInt)m;
                cs.GpsRawIntReceived = true;
                cs.LastGpsUpdate = DateTime.Now;
            }
            else if (m is UasExtendedSysState)
            {
                uint before = cs.VehicleVTOL_Status;
                cs.ExtendedSysState = (UasExtendedSysState)m;
                uint now = cs.VehicleVTOL_Status;
                if (before != now) Post(() => OnVtolStatusChanged?.Invoke(this, now));
            }
            else if (m is UasBatteryStatus)
            {
                var b = (UasBatteryStatus)m;
                if (b.Id == 1) cs.BatteryStatusPayload = b;
                else cs.BatteryStatusVehicle = b;
            }
            else if (m is UasWindCov)
            {
                var w = (UasWindCov)m;
                cs.WindCov = w;
                cs.WindSpeed = Math.Sqrt(w.WindX * w.WindX + w.WindY * w.WindY);
                // WindX/WindY give where the wind blows to (north, east); the direction shown is where it comes from.
                cs.WindDirection = ((int)Math.Round(Math.Atan2(-w.WindY, -w.WindX) * 180 / Math.PI) + 360) % 360;
            }
            else if (m is UasStatustext)
            {
                var t = (UasStatustext)m;
                string[] prefixes = { "EMERG", "ALERT", "CRIT", "ERROR", "WARN", "NOTE", "INFO", "DEBUG" };
                cs.AddMessage(t.Text, prefixes[Math.Min((int)t.Severity, 7)]);
            }
            else if (m is UasParamValue)
            {
                var v = (UasParamValue)m;
                var param = new MAVLinkParam(v.ParamId, v.ParamValue, v.ParamType);
                ParamList[param.Name] = param;
                ParamList.TotalReported = v.ParamCount;
                Post(() => OnParameterReceived?.Invoke(this, param));
            }
            else if (m is UasPositionTargetGlobalInt)
            {
                // The vehicle's target position; the loiter radius and yaw kept in YawRate and Yaw stay the ground station's.
                var t = (UasPositionTargetGlobalInt)m;
                UasPositionTargetGlobalInt p = cs.PositionTargetGlobalInt;
                if (p.LatInt != t.LatInt || p.LonInt != t.LonInt || p.Alt != t.Alt) cs.TargetGlobalIntUpdated = true;
                p.LatInt = t.LatInt;
                p.LonInt = t.LonInt;
                p.Alt = t.Alt;
            }
            else if (m is UasActuatorControlTarget)
            {
                var a = (UasActuatorControlTarget)m;
                if (a.GroupMlx == 0) cs.ActuatorControlTargetMC = a;
                else if (a.GroupMlx == 1) cs.ActuatorControlTargetFW = a;
            }
            else if (m is UasDebugVect)
            {
                lock (cs.debugPacketsLock) cs.debugPackets[((UasDebugVect)m).Name] = (UasDebugVect)m;
            }
            else if (m is UasV2Extension)
                UpdateGimbalReport((UasV2Extension)m);
            else if (m is UasAdsbVehicle) cs.HandleAdsbVehicle((UasAdsbVehicle)m);
            else if (m is UasDistanceSensor) cs.dist_sensor = ((UasDistanceSensor)m).CurrentDistance / 100f;
            else if (m is UasAttitude) cs.Attitude = (UasAttitude)m;
            else if (m is UasVfrHud) cs.VfrHud = (UasVfrHud)m;
            else if (m is UasHomePosition) cs.HomePosition = (UasHomePosition)m;
            else if (m is UasMissionCurrent) cs.MissionCurrent = (UasMissionCurrent)m;
            else if (m is UasNavControllerOutput) cs.NavControllerOutput = (UasNavControllerOutput)m;
            else if (m is UasGps2Raw) cs.Gps2Raw = (UasGps2Raw)m;
            else if (m is UasRcChannels) cs.RcChannels = (UasRcChannels)m;
            else if (m is UasLocalPositionNed) cs.LocalPositionNed = (UasLocalPositionNed)m;
            else if (m is UasAttitudeTarget) cs.AttitudeTarget = (UasAttitudeTarget)m;
            else if (m is UasPositionTargetLocalNed) cs.PositionTargetLocalNed = (UasPositionTargetLocalNed)m;
            else if (m is UasHighresImu) cs.HighResImu = (UasHighresImu)m;
            else if (m is UasScaledImu) cs.UasScaledImu = (UasScaledImu)m;
            else if (m is UasScaledImu2) cs.UasScaledImu2 = (UasScaledImu2)m;
            else if (m is UasScaledImu3) cs.UasScaledImu3 = (UasScaledImu3)m;
            else if (m is UasRawImu) cs.UasRawImu = (UasRawImu)m;
            else if (m is UasScaledPressure) cs.UasScaledPressure = (UasScaledPressure)m;
            else if (m is UasRadioStatus) cs.RadioStatus = (UasRadioStatus)m;
            else if (m is UasEstimatorStatus) cs.EstimatorStatus = (UasEstimatorStatus)m;
            else if (m is UasAltitude) cs.Altitude = (UasAltitude)m;
            else if (m is UasMountOrientation) cs.MountOrientation = (UasMountOrientation)m;
            else if (m is UasFlightInformation) cs.FlightInformation = (UasFlightInformation)m;
            else if (m is UasStorageInformation) cs._storageInformation = (UasStorageInformation)m;
        }

        /// <summary>The gimbal camera's reports, carried in V2_EXTENSION.</summary>
        private void UpdateGimbalReport(UasV2Extension x)
        {
            MAVCurrentState cs = CurrentState;
            switch (x.MessageType)
            {
                case UasV2Extension.SysReportType:
                    var r = x.ReadReport<UasV2Extension.SysReport>();
                    cs.NvSysReport = r;
                    cs.NV_Pitch = r.Pitch;
                    cs.NV_Roll = r.Roll;
                    cs.NV_FOV = r.Fov;
                    cs.NV_Mode = r.Mode;
                    cs.NV_RecState = r.RecState;
                    cs.NV_SensorState = r.SensorState;
                    cs.NV_TrackerStatus = r.TrackerStatus;
                    break;
                case UasV2Extension.LosReportType:
                    cs.NvLosReport = x.ReadReport<UasV2Extension.LosReport>();
                    break;
                case UasV2Extension.GndCrsReportType:
                    var g = x.ReadReport<UasV2Extension.GndCrsReport>();
                    cs.NvGndCrsReport = g;
                    cs.gndCrsLat = g.Lat;
                    cs.gndCrsLon = g.Lon;
                    cs.gndCrsAlt = g.Alt;
                    break;
                default:
                    return;
            }
            cs.gimbalCameraMessageSeen = DateTime.Now;
        }

        #endregion

        #region sending

        /// <summary>Sends on every link that transmits, as the ground station or as the message's SenderSystemId when set.</summary>
        public bool SendMessage(UasMessage message)
        {
            byte[] frame = sender.Serialize(message, message.SenderSystemId != 0 ? message.SenderSystemId : GcsSystemId, GcsComponentId);
            bool sent = false;
            Link[] targets;
            lock (links) targets = links.Where(l => l.CanSend).ToArray();
            foreach (Link link in targets)
            {
                try
                {
                    link.Write(frame);
                    sent = true;
                    Interlocked.Add(ref txBytes, frame.Length);
                }
                catch (Exception ex) { System.Diagnostics.Debug.WriteLine("MAVConnection send: " + ex.Message); }
            }
            return sent;
        }

        private class Waiter
        {
            public Func<UasMessage, bool> Match;
            public UasMessage Result;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
        }

        /// <summary>Sends, then waits timeoutMs for a matching message; repeats up to tries times.</summary>
        private UasMessage SendAndWait(Func<UasMessage, bool> match, Action send, int tries, int timeoutMs)
        {
            if (!CanSend) return null;
            var w = new Waiter { Match = match };
            lock (waiters) waiters.Add(w);
            try
            {
                for (int i = 0; i < Math.Max(1, tries); i++)
                {
                    send();
                    if (w.Done.Wait(timeoutMs)) return w.Result;
                }
                return null;
            }
            finally
            {
                lock (waiters) waiters.Remove(w);
            }
        }

        /// <summary>Sends COMMAND_LONG and waits for its COMMAND_ACK; true when the vehicle accepted it.</summary>
        public bool DoCommand(MavCmd command, float p1, float p2, float p3, float p4, float p5, float p6, float p7, int retries = 3)
        {
            UasCommandLong message = CommandLong(command, p1, p2, p3, p4, p5, p6, p7);
            var ack = SendAndWait(m => m is UasCommandAck && ((UasCommandAck)m).Command == command,
                () => { SendMessage(message); message.Confirmation++; }, retries, 1500) as UasCommandAck;
            if (ack != null && ack.Result == MavResult.ACCEPTED) return true;
            CurrentState.AddMessage(command + (ack == null ? ": no answer from vehicle" : ": " + ack.Result), "GCS");
            return false;
        }

        /// <summary>Sends COMMAND_LONG once without waiting for an answer.</summary>
        public void DoCommandFast(MavCmd command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            SendMessage(CommandLong(command, p1, p2, p3, p4, p5, p6, p7));
        }

        private UasCommandLong CommandLong(MavCmd command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            return new UasCommandLong
            {
                TargetSystem = SystemId, TargetComponent = ComponentId, Command = command,
                Param1 = p1, Param2 = p2, Param3 = p3, Param4 = p4, Param5 = p5, Param6 = p6, Param7 = p7
            };
        }

        public bool DoARM(bool arm, bool force)
        {
            // 21196 is the magic value that forces arming or disarming past the vehicle's checks.
            return DoCommand(MavCmd.COMPONENT_ARM_DISARM, arm ? 1 : 0, force ? 21196 : 0, 0, 0, 0, 0, 0, 3);
        }

        /// <summary>
        /// Asks for a PX4 mode by name (Common's table: custom_mode = main mode &lt;&lt; 16 | sub mode &lt;&lt; 24)
        /// and waits until the vehicle's HEARTBEAT shows it.
        /// </summary>
        public bool setFlightModeAndValidate(string modeName)
        {
            uint mainMode, subMode;
            Common.GetModeByName(modeName, out mainMode, out subMode);
            if (mainMode == 0) return false;
            uint customMode = mainMode << 16 | subMode << 24;
            bool ok = SendAndWait(m => m is UasHeartbeat && ((UasHeartbeat)m).CustomMode == customMode && ((UasHeartbeat)m).Type != MavType.Gcs,
                () => DoCommandFast(MavCmd.DO_SET_MODE, (float)UasModeFlag.CustomMode, mainMode, subMode, 0, 0, 0, 0), 3, 1500) != null;
            if (!ok) CurrentState.AddMessage("Flight mode change to " + modeName + " failed", "GCS");
            return ok;
        }

        /// <summary>Makes mission item seq the current one and waits for MISSION_CURRENT to show it.</summary>
        public bool setWPCurrent(int seq)
        {
            var message = new UasMissionSetCurrent { TargetSystem = SystemId, TargetComponent = ComponentId, Seq = (ushort)seq };
            return SendAndWait(m => m is UasMissionCurrent && ((UasMissionCurrent)m).Seq == seq, () => SendMessage(message), 3, 1500) != null;
        }

        /// <summary>
        /// The vehicle's total flight time from LND_FLIGHT_T_HI/LO (microseconds, high and low 32 bits),
        /// also posted to the messages.
        /// </summary>
        public TimeSpan GetAPTotalFlightTime()
        {
            MAVLinkParam hi = GetParam("LND_FLIGHT_T_HI", 3, 1500), lo = GetParam("LND_FLIGHT_T_LO", 3, 1500);
            if (hi == null || lo == null) return TimeSpan.Zero;
            long us = (long)hi.GetValue() << 32 | (uint)(int)lo.GetValue();
            TimeSpan t = TimeSpan.FromTicks(us * 10);
            CurrentState.AddMessage(string.Format("Aircraft total flight time: {0}:{1:D2}:{2:D2}", (int)t.TotalHours, t.Minutes, t.Seconds), "INFO");
            return t;
        }

        /// <summary>Lets the vehicle use (EKF2_GPS_CTRL 7) or ignore (0) its GPS.</summary>
        public bool doGPS_on()
        {
            bool ok = SetParam("EKF2_GPS_CTRL", 7);
            CurrentState.AddMessage(ok ? "Onboard GPS on" : "Turning onboard GPS on failed", "GCS");
            return ok;
        }

        public bool doGPS_off()
        {
            bool ok = SetParam("EKF2_GPS_CTRL", 0);
            CurrentState.AddMessage(ok ? "Onboard GPS off" : "Turning onboard GPS off failed", "GCS");
            return ok;
        }

        public void StopMessagePosting(int seconds)
        {
            stopMessageTime = DateTime.Now.AddSeconds(seconds);
        }

        public void ResumeMessagePosting()
        {
            stopMessageTime = DateTime.MinValue;
        }

        #endregion

        #region parameters

        public MAVLinkParam GetParam(string name, int retries, int timeoutMs)
        {
            return GetParam(name, false, retries, timeoutMs);
        }

        /// <summary>Reads a parameter from the vehicle (or from ParamList when useCached and known); null when it does not answer.</summary>
        public MAVLinkParam GetParam(string name, bool useCached, int retries, int timeoutMs)
        {
            if (useCached && ParamList[name] != null) return ParamList[name];
            var request = new UasParamRequestRead { TargetSystem = SystemId, TargetComponent = ComponentId, ParamId = name, ParamIndex = -1 };
            var value = SendAndWait(m => m is UasParamValue && ((UasParamValue)m).ParamId == name, () => SendMessage(request), retries, timeoutMs);
            return value == null ? null : ParamList[name];
        }

        /// <summary>Sets a parameter, encoded for its type, and returns whether the vehicle reported the new value back.</summary>
        public bool SetParam(string name, double value)
        {
            MAVLinkParam known = ParamList[name] ?? GetParam(name, 3, 1500);
            if (known == null) return false;
            MAVLinkParam wanted = MAVLinkParam.FromValue(name, value, known.Type);
            var set = new UasParamSet { TargetSystem = SystemId, TargetComponent = ComponentId, ParamId = name, ParamValue = wanted.RawValue, ParamType = known.Type };
            var echo = SendAndWait(m => m is UasParamValue && ((UasParamValue)m).ParamId == name
                && new MAVLinkParam(name, ((UasParamValue)m).ParamValue, known.Type).GetValue() == wanted.GetValue(),
                () => SendMessage(set), 3, 1500);
            if (echo == null) return false;
            var handler = OnParameterSet;
            if (handler != null) handler(this, ParamList[name]);
            return true;
        }

        #endregion

        #region links

        private abstract class Link
        {
            public string Description;
            public bool CanSend = true, CanReceive = true;
            public abstract bool IsOpen { get; }
            public abstract void Open();
            /// <summary>Blocks until bytes arrive (or a timeout); returns how many were put in buffer.</summary>
            public abstract int Read(byte[] buffer);
            public abstract void Write(byte[] frame);
            public abstract void Close();
        }

        private sealed class SerialLink : Link
        {
            private readonly SerialPort port;

            public SerialLink(string name, string baud, string direction)
            {
                int rate;
                port = new SerialPort(name, int.TryParse(baud, out rate) ? rate : 57600) { ReadTimeout = 500, WriteTimeout = 1000 };
                Description = "serial " + name + ":" + port.BaudRate;
                CanSend = direction != "RX";
                CanReceive = direction != "TX";
            }

            public override bool IsOpen { get { return port.IsOpen; } }
            public override void Open() { port.Open(); }

            public override int Read(byte[] buffer)
            {
                try { return port.Read(buffer, 0, buffer.Length); }
                catch (TimeoutException) { return 0; }
            }

            public override void Write(byte[] frame) { lock (port) port.Write(frame, 0, frame.Length); }
            public override void Close() { if (port.IsOpen) port.Close(); }
        }

        private sealed class UdpLink : Link
        {
            private readonly string host, key;
            private readonly int port, listenPort;
            private UdpClient client;
            private IPEndPoint target;
            private byte[] aesKey;
            private volatile bool open;

            public UdpLink(string host, string port, string listenPort, string key)
            {
                this.host = host;
                this.key = key;
                int.TryParse(port, out this.port);
                int.TryParse(listenPort, out this.listenPort);
                Description = "udp " + host + ":" + port + (string.IsNullOrEmpty(key) ? "" : " AES");
            }

            public override bool IsOpen { get { return open; } }

            public override void Open()
            {
                if (!string.IsNullOrEmpty(key))
                {
                    aesKey = Convert.FromBase64String(key);
                    if (aesKey.Length != 32) throw new ArgumentException("the AES key must be 32 bytes");
                }
                IPAddress address;
                if (!IPAddress.TryParse(host, out address))
                    address = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
                target = new IPEndPoint(address, port);
                client = new UdpClient(new IPEndPoint(IPAddress.Any, listenPort));
                client.Client.ReceiveTimeout = 500;
                open = true;
            }

            public override int Read(byte[] buffer)
            {
                IPEndPoint from = null;
                byte[] data;
                try { data = client.Receive(ref from); }
                catch (SocketException) { return 0; }
                if (aesKey != null) data = Decrypt(aesKey, data);
                if (data == null) return 0;
                int n = Math.Min(data.Length, buffer.Length);
                Buffer.BlockCopy(data, 0, buffer, 0, n);
                return n;
            }

            public override void Write(byte[] frame)
            {
                byte[] data = aesKey != null ? Encrypt(aesKey, frame) : frame;
                client.Send(data, data.Length, target);
            }

            public override void Close()
            {
                open = false;
                if (client != null) client.Close();
            }
        }

        private sealed class TlogLink : Link
        {
            private readonly string path;
            private FileStream file;
            private long previousStamp;
            private DateTime previousTime;

            public TlogLink(string path)
            {
                this.path = path;
                Description = "tlog " + Path.GetFileName(path);
                CanSend = false;
            }

            public override bool IsOpen { get { return file != null; } }
            public override void Open() { file = File.OpenRead(path); }

            /// <summary>Returns the next frame at the pace it was recorded; 0 at the end of the file.</summary>
            public override int Read(byte[] buffer)
            {
                FileStream f = file;
                if (f == null) return 0;
                var stamp = new byte[8];
                if (f.Read(stamp, 0, 8) < 8 || f.Read(buffer, 0, 3) < 3)
                {
                    Thread.Sleep(200);
                    return 0;
                }
                long us = 0;
                for (int i = 0; i < 8; i++) us = us << 8 | stamp[i];
                int length = buffer[0] == MavLinkCodec.StxV2 ? 10 + buffer[1] + 2 + ((buffer[2] & 1) != 0 ? 13 : 0) : 6 + buffer[1] + 2;
                int got = 3 + f.Read(buffer, 3, length - 3);
                if (previousStamp != 0)
                {
                    TimeSpan wait = TimeSpan.FromTicks(Math.Min(Math.Max(us - previousStamp, 0), 2000000) * 10) - (DateTime.Now - previousTime);
                    if (wait > TimeSpan.Zero) Thread.Sleep(wait);
                }
                previousStamp = us;
                previousTime = DateTime.Now;
                return got;
            }

            public override void Write(byte[] frame) { }

            public override void Close()
            {
                FileStream f = file;
                file = null;
                if (f != null) f.Dispose();
            }
        }

        private static byte[] Encrypt(byte[] key, byte[] plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.GenerateIV();
                using (ICryptoTransform t = aes.CreateEncryptor(key, aes.IV))
                {
                    byte[] cipher = t.TransformFinalBlock(plain, 0, plain.Length);
                    return aes.IV.Concat(cipher).ToArray();
                }
            }
        }

        private static byte[] Decrypt(byte[] key, byte[] data)
        {
            if (data.Length < 32 || data.Length % 16 != 0) return null;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = aes.CreateDecryptor(key, data.Take(16).ToArray()))
            {
                try { return t.TransformFinalBlock(data, 16, data.Length - 16); }
                catch (CryptographicException) { return null; }
            }
        }

        #endregion
    }
}
