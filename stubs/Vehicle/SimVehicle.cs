// Stand-in for the drone: the simulated PX4 VTOL behind Program. A point mass flies toward its
// current target (mission item, reposition point, loiter point, home, landing point) ten times a
// second; it streams the telemetry a ground station shows (with the simulator's true state in
// HIL_STATE_QUATERNION, a 4S flight pack and a 4S payload pack cell by cell, and the HEARTBEAT of
// a camera, component 100) and answers parameters, commands, the mission protocol (MISSION and
// FENCE), the log protocol and HIL_GPS. Every frame goes through MavLinkNet's codec.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using MavLinkNet;

namespace Vehicle
{
    public sealed class SimVehicle : IDisposable
    {
        // PX4 custom modes: main mode in bits 16..23, AUTO sub mode in bits 24..31.
        private const uint MainAuto = 4, SubTakeoff = 2, SubLoiter = 3, SubMission = 4, SubRtl = 5, SubLand = 6;
        private const byte VtolMc = 3, VtolFw = 4;
        private const double EarthRadius = 6371000.0;

        private readonly int port;
        private readonly byte systemId;
        private readonly byte[] aesKey;
        private readonly MavLinkCodec codec = new MavLinkCodec();
        private readonly object sync = new object();
        private readonly DateTime boot = DateTime.Now;
        private UdpClient udp;
        private IPEndPoint gcs;
        private FileStream tlog;
        private Thread receiver, ticker;
        private volatile bool running;
        private DateTime silentUntil = DateTime.MinValue;

        public string TlogPath { get; private set; }

        // Vehicle state (under sync).
        private double lat, lon, alt, homeLat, homeLon, homeAlt, speedN, speedE, climb, heading;
        private double targetLat, targetLon, targetAlt, speedSetpoint = 18, windN, windE;
        private bool armed, gpsOn = true;
        private uint mainMode = MainAuto, subMode = SubLoiter;
        private byte vtolState = VtolMc;
        private double consumedMah;
        private ulong armedUs;
        private int imageIndex;
        private readonly Dictionary<MavMissionType, List<UasMissionItemInt>> plans = new Dictionary<MavMissionType, List<UasMissionItemInt>>
        {
            { MavMissionType.MISSION, new List<UasMissionItemInt>() }, { MavMissionType.FENCE, new List<UasMissionItemInt>() }, { MavMissionType.RALLY, new List<UasMissionItemInt>() }
        };
        private ushort currentSeq;
        private List<UasMissionItemInt> upload;
        private MavMissionType uploadType;
        private DateTime uploadActivity;
        private int uploadRetries;
        private byte[] logData = new byte[0];
        private bool logErased;

        // PX4 parameters the ground station reads and writes: name, type, value.
        private readonly List<Tuple<string, MavParamType, float>> parameters = new List<Tuple<string, MavParamType, float>>();

        public SimVehicle(int port, byte systemId = 1, string key = null, string tlogPath = null, double[] home = null)
        {
            this.port = port;
            this.systemId = systemId;
            if (!string.IsNullOrEmpty(key)) aesKey = Convert.FromBase64String(key);
            TlogPath = tlogPath;
            homeLat = lat = home != null ? home[0] : 47.397742;
            homeLon = lon = home != null ? home[1] : 8.545594;
            homeAlt = alt = home != null && home.Length > 2 ? home[2] : 488.0;
            targetLat = lat; targetLon = lon; targetAlt = alt;
            object[] table =
            {
                "BAT_CAPACITY", 10000f, "BAT1_CAPACITY", 10000f, "BAT_N_CELLS", 4, "BAT1_N_CELLS", 4,
                "BAT_LOW_THR", 0.15f, "BAT_CRIT_THR", 0.07f, "BAT_EMERGEN_THR", 0.05f, "COM_LOW_BAT_ACT", 0,
                "NAV_RCL_ACT", 2, "COM_RC_LOSS_T", 0.5f, "NAV_DLL_ACT", 0, "COM_DL_LOSS_T", 10,
                "GF_ACTION", 1, "GF_MAX_HOR_DIST", 0f, "GF_MAX_VER_DIST", 0f,
                "RTL_RETURN_ALT", 60f, "RTL_DESCEND_ALT", 30f, "RTL_TYPE", 0,
                "FW_AIRSPD_MIN", 14f, "FW_AIRSPD_MAX", 30f, "FW_AIRSPD_TRIM", 18f, "NAV_LOITER_RAD", 80f, "NAV_ACC_RAD", 10f,
                "MIS_TAKEOFF_ALT", 30f, "EKF2_GPS_CTRL", 7, "LND_FLIGHT_T_HI", 0, "LND_FLIGHT_T_LO", 1800000000, "LND_FLIGHT_COUNT", 12,
                "PWM_AUX_TRIM1", 0f, "PWM_AUX_TRIM2", 0f, "PWM_AUX_TRIM3", 0f, "PWM_AUX_TRIM4", 0f, "_HASH_CHECK", 0
            };
            for (int i = 0; i < table.Length; i += 2)
            {
                // Integers travel byte-wise in the float field (PX4 convention).
                object value = table[i + 1];
                parameters.Add(value is int
                    ? Tuple.Create((string)table[i], MavParamType.Int32, BitConverter.ToSingle(BitConverter.GetBytes((int)value), 0))
                    : Tuple.Create((string)table[i], MavParamType.Real32, (float)value));
            }
        }

        public void Start()
        {
            if (TlogPath != null) tlog = new FileStream(TlogPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            running = true;
            receiver = new Thread(ReceiveLoop) { IsBackground = true, Name = "vehicle receive" };
            ticker = new Thread(TickLoop) { IsBackground = true, Name = "vehicle tick" };
            receiver.Start();
            ticker.Start();
        }

        public void Dispose()
        {
            running = false;
            if (udp != null) udp.Close();
            if (ticker != null) ticker.Join(1000);
            lock (sync)
            {
                if (tlog != null) tlog.Dispose();
                tlog = null;
            }
        }

        #region sending

        private void Send(UasMessage message, byte componentId = 1)
        {
            lock (sync)
            {
                if (gcs == null || DateTime.Now < silentUntil) return;
                byte[] frame = codec.Serialize(message, systemId, componentId);
                if (tlog != null)
                {
                    long us = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10;
                    for (int i = 7; i >= 0; i--) tlog.WriteByte((byte)(us >> (8 * i)));
                    tlog.Write(frame, 0, frame.Length);
                    tlog.Flush();
                }
                byte[] data = aesKey == null ? frame : Encrypt(frame);
                try { udp.Send(data, data.Length, gcs); }
                catch (Exception) { }
            }
        }

        private byte[] Encrypt(byte[] plain)
        {
            using (Aes aes = Aes.Create())
            {
                aes.GenerateIV();
                using (ICryptoTransform t = aes.CreateEncryptor(aesKey, aes.IV))
                    return aes.IV.Concat(t.TransformFinalBlock(plain, 0, plain.Length)).ToArray();
            }
        }

        private byte[] Decrypt(byte[] data)
        {
            if (data.Length < 32 || data.Length % 16 != 0) return null;
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = aes.CreateDecryptor(aesKey, data.Take(16).ToArray()))
            {
                try { return t.TransformFinalBlock(data, 16, data.Length - 16); }
                catch (CryptographicException) { return null; }
            }
        }

        private uint BootMs { get { return (uint)(DateTime.Now - boot).TotalMilliseconds; } }

        private void SendTelemetry(int tick)
        {
            bool inAir = alt > homeAlt + 0.5;
            double groundSpeed = Math.Sqrt(speedN * speedN + speedE * speedE);
            double roll = inAir ? Math.Min(0.4, groundSpeed * 0.01) : 0, pitch = climb * 0.02, yaw = heading * Math.PI / 180;
            double airspeed = Math.Sqrt(Math.Pow(speedN - windN, 2) + Math.Pow(speedE - windE, 2));
            if (tick % 2 == 0)
            {
                Send(new UasAttitude { TimeBootMs = BootMs, Roll = (float)roll, Pitch = (float)pitch, Yaw = (float)yaw });
                Send(new UasGlobalPositionInt
                {
                    TimeBootMs = BootMs, Lat = (int)(lat * 1e7), Lon = (int)(lon * 1e7), Alt = (int)(alt * 1000), RelativeAlt = (int)((alt - homeAlt) * 1000),
                    Vx = (short)(speedN * 100), Vy = (short)(speedE * 100), Vz = (short)(-climb * 100), Hdg = (ushort)(heading * 100)
                });
            }
            if (tick % 5 == 0)
            {
                Send(new UasVfrHud
                {
                    Airspeed = (float)airspeed, Groundspeed = (float)groundSpeed,
                    Alt = (float)alt, Climb = (float)climb, Heading = (short)heading, Throttle = (ushort)(armed ? (inAir ? 55 : 10) : 0)
                });
                Send(new UasGpsRawInt
                {
                    TimeUsec = BootMs * 1000UL, Lat = (int)(lat * 1e7), Lon = (int)(lon * 1e7), Alt = (int)(alt * 1000), Eph = 80, Epv = 120,
                    Vel = (ushort)(groundSpeed * 100), Cog = (ushort)(heading * 100), FixType = (byte)(gpsOn ? 3 : 1), SatellitesVisible = (byte)(gpsOn ? 14 : 0),
                    HAcc = 800, VAcc = 1200, VelAcc = 200
                });
                // The simulator's true state (Euler angles to a w, x, y, z quaternion).
                double cr = Math.Cos(roll / 2), sr = Math.Sin(roll / 2), cp = Math.Cos(pitch / 2), sp = Math.Sin(pitch / 2), cy = Math.Cos(yaw / 2), sy = Math.Sin(yaw / 2);
                Send(new UasHilStateQuaternion
                {
                    TimeUsec = BootMs * 1000UL, Lat = (int)(lat * 1e7), Lon = (int)(lon * 1e7), Alt = (int)(alt * 1000),
                    AttitudeQuaternion = new[] { (float)(cr * cp * cy + sr * sp * sy), (float)(sr * cp * cy - cr * sp * sy), (float)(cr * sp * cy + sr * cp * sy), (float)(cr * cp * sy - sr * sp * cy) },
                    Vx = (short)(speedN * 100), Vy = (short)(speedE * 100), Vz = (short)(-climb * 100),
                    IndAirspeed = (ushort)(airspeed * 100), TrueAirspeed = (ushort)(airspeed * 100), Zacc = -1000
                });
                double dist = Distance(lat, lon, targetLat, targetLon);
                Send(new UasNavControllerOutput
                {
                    NavBearing = (short)heading, TargetBearing = (short)Bearing(lat, lon, targetLat, targetLon),
                    WpDist = (ushort)Math.Min(dist, 65535), AltError = (float)(targetAlt - alt)
                });
                Send(new UasPositionTargetGlobalInt { TimeBootMs = BootMs, LatInt = (int)(targetLat * 1e7), LonInt = (int)(targetLon * 1e7), Alt = (float)targetAlt, CoordinateFrame = (byte)MavFrame.GlobalInt });
            }
            double capacity = Param("BAT1_CAPACITY"), remaining = Math.Max(0, 100 - consumedMah * 100 / capacity);
            short centiamps = (short)(armed ? 1500 : 50);
            // The payload pack draws a fifth of the flight pack's current; it reports half a second after it.
            if (tick % 10 == 5) Send(Battery(1, capacity, consumedMah / 5, (short)(centiamps / 5)));
            if (tick % 10 != 0) return;
            Send(Heartbeat());
            Send(new UasHeartbeat { Type = (MavType)30, Autopilot = MavAutopilot.Invalid, SystemStatus = UasState.MAV_STATE_ACTIVE }, 100);  // MAV_TYPE_CAMERA
            UasBatteryStatus flight = Battery(0, capacity, consumedMah, centiamps);
            uint sensors = 1 | 2 | 4 | 8 | 16 | (gpsOn ? 32u : 0) | 1024 | 2048 | 4096 | 8192 | 16384 | 32768 | 65536 | 2097152 | 33554432 | 268435456;
            Send(new UasSysStatus
            {
                OnboardControlSensorsPresent = sensors, OnboardControlSensorsEnabled = sensors, OnboardControlSensorsHealth = sensors,
                Load = 350, VoltageBattery = (ushort)flight.Voltages.Take(4).Sum(v => v), CurrentBattery = centiamps, BatteryRemaining = (sbyte)remaining
            });
            Send(flight);
            Send(new UasHomePosition { Latitude = (int)(homeLat * 1e7), Longitude = (int)(homeLon * 1e7), Altitude = (int)(homeAlt * 1000), Q = new float[] { 1, 0, 0, 0 } });
            Send(new UasExtendedSysState { VtolState = vtolState, LandedState = (byte)(inAir ? 2 : 1) });
            Send(new UasMissionCurrent { Seq = currentSeq, Total = (ushort)plans[MavMissionType.MISSION].Count });
            Send(new UasWindCov { TimeUsec = BootMs * 1000UL, WindX = (float)windN, WindY = (float)windE });
            Send(new UasEstimatorStatus { TimeUsec = BootMs * 1000UL, PosHorizAccuracy = gpsOn ? 0.8f : 12f, PosVertAccuracy = 1.2f, Flags = 0x3FF });
            Send(new UasVibration { TimeUsec = BootMs * 1000UL, VibrationX = 3 + tick % 7 * 0.1f, VibrationY = 3.5f, VibrationZ = 5 });
            // PX4 puts the arming time, in microseconds since boot, into the "UTC" fields.
            Send(new UasFlightInformation { TimeBootMs = BootMs, ArmingTimeUtc = armedUs, TakeoffTimeUtc = armedUs });
        }

        /// <summary>BATTERY_STATUS of a 4S pack: cells from 4.10 V full to 3.50 V empty, a few millivolts apart.</summary>
        private static UasBatteryStatus Battery(byte id, double capacity, double consumedMah, short centiamps)
        {
            double remaining = Math.Max(0, 100 - consumedMah * 100 / capacity);
            ushort[] cells = Enumerable.Repeat(ushort.MaxValue, 10).ToArray();
            for (int i = 0; i < 4; i++) cells[i] = (ushort)(3500 + 6 * remaining - 4 * i);
            return new UasBatteryStatus
            {
                Id = id, Voltages = cells, CurrentBattery = centiamps, CurrentConsumed = (int)consumedMah, BatteryRemaining = (sbyte)remaining,
                Temperature = (short)(2500 + 300 * id), TimeRemaining = (int)((capacity - consumedMah) / (centiamps * 10.0) * 3600)
            };
        }

        private UasHeartbeat Heartbeat()
        {
            var baseMode = UasModeFlag.CustomMode | UasModeFlag.Stabilize | (mainMode == MainAuto ? UasModeFlag.Auto | UasModeFlag.Guided : 0) | (armed ? UasModeFlag.SafetyArmed : 0);
            return new UasHeartbeat
            {
                Type = MavType.VtolFixedrotor, Autopilot = MavAutopilot.Px4, BaseMode = baseMode,
                CustomMode = mainMode << 16 | subMode << 24, SystemStatus = armed ? UasState.MAV_STATE_ACTIVE : UasState.MAV_STATE_STANDBY
            };
        }

        private void StatusText(MavSeverity severity, string text)
        {
            Send(new UasStatustext { Severity = severity, Text = text });
        }

        #endregion

        #region flying

        private void TickLoop()
        {
            for (int tick = 0; running; tick++)
            {
                lock (sync)
                {
                    Step(0.1);
                    if (upload != null && (DateTime.Now - uploadActivity).TotalSeconds > 1) RetryUpload();
                    SendTelemetry(tick);
                }
                Thread.Sleep(100);
            }
        }

        private void Step(double dt)
        {
            consumedMah += (armed ? 15.0 : 0.5) * 1000 * dt / 3600;
            if (!armed) { speedN = speedE = climb = 0; return; }
            bool land = false;
            if (mainMode == MainAuto && subMode == SubMission) land = MissionTarget();
            else if (mainMode == MainAuto && subMode == SubRtl)
            {
                targetLat = homeLat; targetLon = homeLon;
                targetAlt = Math.Max(alt, homeAlt + Param("RTL_RETURN_ALT"));
                land = Distance(lat, lon, homeLat, homeLon) < 5;
            }
            else if (mainMode == MainAuto && subMode == SubLand) { targetLat = lat; targetLon = lon; land = true; }
            else if (mainMode == MainAuto && subMode == SubTakeoff) { targetLat = lat; targetLon = lon; targetAlt = homeAlt + Param("MIS_TAKEOFF_ALT"); }
            if (land) targetAlt = homeAlt;

            double speed = vtolState == VtolFw ? speedSetpoint : 10;
            double dist = Distance(lat, lon, targetLat, targetLon), step = Math.Min(dist, speed * dt);
            double bearing = Bearing(lat, lon, targetLat, targetLon) * Math.PI / 180;
            bool onGround = alt <= homeAlt + 0.01 && targetAlt <= homeAlt + 0.5;
            if (onGround) step = 0;
            speedN = step * Math.Cos(bearing) / dt;
            speedE = step * Math.Sin(bearing) / dt;
            if (step > 0.01) heading = (bearing * 180 / Math.PI + 360) % 360;
            lat += speedN * dt / EarthRadius * 180 / Math.PI;
            lon += speedE * dt / (EarthRadius * Math.Cos(lat * Math.PI / 180)) * 180 / Math.PI;
            double dz = Math.Max(-3 * dt, Math.Min(3 * dt, targetAlt - alt));
            climb = dz / dt;
            alt = Math.Max(homeAlt, alt + dz);
            if (land && alt <= homeAlt + 0.01)
            {
                armed = false;
                vtolState = VtolMc;
                StatusText(MavSeverity.Info, "Landing detected, disarmed");
            }
        }

        /// <summary>Targets the current mission item; returns true while the item is a landing.</summary>
        private bool MissionTarget()
        {
            List<UasMissionItemInt> mission = plans[MavMissionType.MISSION];
            while (currentSeq < mission.Count)
            {
                UasMissionItemInt item = mission[currentSeq];
                MavCmd cmd = item.Command;
                double itemAlt = item.Frame == MavFrame.Global || item.Frame == MavFrame.GlobalInt ? item.Z : homeAlt + item.Z;
                bool positional = item.X != 0 || item.Y != 0;
                switch (cmd)
                {
                    case MavCmd.NAV_TAKEOFF:
                    case MavCmd.NAV_VTOL_TAKEOFF:
                        targetLat = lat; targetLon = lon; targetAlt = itemAlt;
                        if (Math.Abs(alt - itemAlt) > 1) return false;
                        break;
                    case MavCmd.WAYPOINT:
                    case MavCmd.NAV_LOITER_UNLIM:
                    case MavCmd.NAV_LOITER_TURNS:
                    case MavCmd.NAV_LOITER_TIME:
                    case MavCmd.NAV_LOITER_TO_ALT:
                        if (positional) { targetLat = item.X / 1e7; targetLon = item.Y / 1e7; }
                        targetAlt = itemAlt;
                        if (Distance(lat, lon, targetLat, targetLon) > Math.Max(Param("NAV_ACC_RAD"), item.Param2) || Math.Abs(alt - targetAlt) > 5) return false;
                        break;
                    case MavCmd.NAV_LAND:
                    case MavCmd.NAV_VTOL_LAND:
                        if (positional) { targetLat = item.X / 1e7; targetLon = item.Y / 1e7; }
                        return Distance(lat, lon, targetLat, targetLon) < 5;
                    case MavCmd.RETURN_TO_LAUNCH:
                        subMode = SubRtl;
                        return false;
                    case MavCmd.DO_CHANGE_SPEED:
                        if (item.Param2 > 0) speedSetpoint = item.Param2;
                        break;
                    case MavCmd.DO_VTOL_TRANSITION:
                        vtolState = (byte)item.Param1;
                        break;
                    case MavCmd.DO_DIGICAM_CONTROL:
                        CaptureImage();
                        break;
                }
                currentSeq++;
            }
            // Mission done: hold where it ended.
            subMode = SubLoiter;
            targetLat = lat; targetLon = lon; targetAlt = alt;
            return false;
        }

        private void CaptureImage()
        {
            Send(new UasCameraImageCaptured
            {
                TimeUtc = (ulong)(DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10, TimeBootMs = BootMs,
                Lat = (int)(lat * 1e7), Lon = (int)(lon * 1e7), Alt = (int)(alt * 1000), RelativeAlt = (int)((alt - homeAlt) * 1000),
                Q = new float[] { 1, 0, 0, 0 }, ImageIndex = imageIndex++, CameraId = 1, CaptureResult = 1
            });
        }

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double dn = (lat2 - lat1) * Math.PI / 180 * EarthRadius;
            double de = (lon2 - lon1) * Math.PI / 180 * EarthRadius * Math.Cos(lat1 * Math.PI / 180);
            return Math.Sqrt(dn * dn + de * de);
        }

        private static double Bearing(double lat1, double lon1, double lat2, double lon2)
        {
            double dn = lat2 - lat1, de = (lon2 - lon1) * Math.Cos(lat1 * Math.PI / 180);
            return (Math.Atan2(de, dn) * 180 / Math.PI + 360) % 360;
        }

        #endregion

        #region receiving

        private void ReceiveLoop()
        {
            var parser = new MavLinkCodec();
            while (running)
            {
                byte[] data;
                IPEndPoint from = null;
                try { data = udp.Receive(ref from); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { break; }
                if (aesKey != null) data = Decrypt(data);
                if (data == null) continue;
                lock (sync) gcs = from;
                foreach (MavLinkPacketBase packet in parser.Parse(data, 0, data.Length))
                {
                    try { lock (sync) Handle(packet.Message); }
                    catch (Exception ex) { Console.Error.WriteLine("vehicle: " + ex.Message); }
                }
            }
        }

        private void Handle(UasMessage m)
        {
            if (m is UasCommandLong)
            {
                var c = (UasCommandLong)m;
                MavResult result = Command(c.Command, c.Param1, c.Param2, c.Param3, c.Param4, c.Param5, c.Param6, c.Param7);
                Ack(c.Command, result);
                // A reboot: silent for a moment after the answer.
                if (c.Command == MavCmd.PREFLIGHT_REBOOT_SHUTDOWN && result == MavResult.ACCEPTED) silentUntil = DateTime.Now.AddSeconds(3);
            }
            else if (m is UasParamRequestList)
                for (int i = 0; i < parameters.Count; i++) SendParam(i);
            else if (m is UasParamRequestRead)
            {
                var r = (UasParamRequestRead)m;
                int i = r.ParamIndex >= 0 ? r.ParamIndex : parameters.FindIndex(p => p.Item1 == r.ParamId);
                if (i >= 0 && i < parameters.Count) SendParam(i);
            }
            else if (m is UasParamSet)
            {
                var s = (UasParamSet)m;
                int i = parameters.FindIndex(p => p.Item1 == s.ParamId);
                if (i < 0) return;
                // The bytes are taken as they come, read as the parameter's own type.
                parameters[i] = Tuple.Create(s.ParamId, parameters[i].Item2, s.ParamValue);
                if (s.ParamId == "EKF2_GPS_CTRL") gpsOn = Param("EKF2_GPS_CTRL") != 0;
                SendParam(i);
            }
            else if (m is UasMissionRequestList)
            {
                var r = (UasMissionRequestList)m;
                Send(new UasMissionCount { TargetSystem = 255, TargetComponent = 190, MissionType = r.MissionType, Count = (ushort)plans[r.MissionType].Count });
            }
            else if (m is UasMissionRequestInt) SendItem(((UasMissionRequestInt)m).MissionType, ((UasMissionRequestInt)m).Seq);
            else if (m is UasMissionRequest) SendItem(((UasMissionRequest)m).MissionType, ((UasMissionRequest)m).Seq);
            else if (m is UasMissionCount)
            {
                var c = (UasMissionCount)m;
                upload = new List<UasMissionItemInt>();
                uploadType = c.MissionType;
                if (c.Count == 0) FinishUpload(MavMissionResult.OK);
                else
                {
                    for (int i = 0; i < c.Count; i++) upload.Add(null);
                    uploadRetries = 0;
                    RequestItem(0);
                }
            }
            else if (m is UasMissionItemInt) ReceiveItem((UasMissionItemInt)m);
            else if (m is UasMissionItem)
            {
                var i = (UasMissionItem)m;
                ReceiveItem(new UasMissionItemInt
                {
                    Seq = i.Seq, Frame = i.Frame, Command = i.Command, Current = i.Current, Autocontinue = i.Autocontinue, MissionType = i.MissionType,
                    Param1 = i.Param1, Param2 = i.Param2, Param3 = i.Param3, Param4 = i.Param4, X = (int)(i.X * 1e7), Y = (int)(i.Y * 1e7), Z = i.Z
                });
            }
            else if (m is UasMissionSetCurrent)
            {
                ushort seq = ((UasMissionSetCurrent)m).Seq;
                if (seq < plans[MavMissionType.MISSION].Count) currentSeq = seq;
                else StatusText(MavSeverity.Warning, "Mission item " + seq + " does not exist");
                Send(new UasMissionCurrent { Seq = currentSeq, Total = (ushort)plans[MavMissionType.MISSION].Count });
            }
            else if (m is UasLogRequestList)
            {
                // The log is what the .tlog recorded so far; LOG_REQUEST_DATA serves this copy, so its
                // bytes are the ones LOG_ENTRY counts even while the recording goes on.
                logData = new byte[0];
                if (tlog != null && !logErased)
                {
                    tlog.Flush();
                    using (var file = new FileStream(TlogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var copy = new MemoryStream())
                    {
                        file.CopyTo(copy);
                        logData = copy.ToArray();
                    }
                }
                Send(logData.Length > 0
                    ? new UasLogEntry { Id = 0, NumLogs = 1, LastLogNum = 0, Size = (uint)logData.Length, TimeUtc = (uint)(boot.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds }
                    : new UasLogEntry { Id = 0, NumLogs = 0, LastLogNum = 0 });
            }
            else if (m is UasLogRequestData)
            {
                var r = (UasLogRequestData)m;
                long end = Math.Min((long)r.Ofs + r.Count, logData.Length);
                long ofs = r.Ofs;
                do
                {
                    int n = (int)Math.Max(0, Math.Min(90, end - ofs));
                    var chunk = new byte[90];
                    if (n > 0) Array.Copy(logData, ofs, chunk, 0, n);
                    Send(new UasLogData { Id = r.Id, Ofs = (uint)ofs, Count = (byte)n, Data = chunk });
                    ofs += n;
                    if (n < 90) break;
                } while (ofs < end);
            }
            else if (m is UasLogErase) { logData = new byte[0]; logErased = true; }
            else if (m is UasHilGps)
            {
                // With its GPS ignored the vehicle takes the ground station's position fix.
                var g = (UasHilGps)m;
                if (!gpsOn) { lat = g.Lat / 1e7; lon = g.Lon / 1e7; }
            }
        }

        private void Ack(MavCmd command, MavResult result)
        {
            Send(new UasCommandAck { Command = command, Result = result, TargetSystem = 255, TargetComponent = 190 });
        }

        private MavResult Command(MavCmd command, float p1, float p2, float p3, float p4, double p5, double p6, float p7)
        {
            switch (command)
            {
                case MavCmd.COMPONENT_ARM_DISARM:
                    if (p1 == 0 && alt > homeAlt + 0.5 && p2 != 21196) return MavResult.DENIED;
                    if (p1 != 0 && !armed) armedUs = BootMs * 1000UL;
                    armed = p1 != 0;
                    StatusText(MavSeverity.Info, armed ? "Armed by external command" : "Disarmed by external command");
                    Send(Heartbeat());
                    return MavResult.ACCEPTED;
                case MavCmd.DO_SET_MODE:
                    return SetMode((uint)p2 << 16 | (uint)p3 << 24) ? MavResult.ACCEPTED : MavResult.DENIED;
                case MavCmd.DO_REPOSITION:
                    if (!double.IsNaN(p5) && !double.IsNaN(p6)) { targetLat = p5; targetLon = p6; }
                    if (!float.IsNaN(p7)) targetAlt = p7;
                    if (((int)p2 & 1) != 0) { mainMode = MainAuto; subMode = SubLoiter; }
                    return MavResult.ACCEPTED;
                case MavCmd.DO_CHANGE_SPEED:
                    if (p2 > 0) speedSetpoint = p2;
                    return MavResult.ACCEPTED;
                case MavCmd.DO_VTOL_TRANSITION:
                    if (p1 != VtolMc && p1 != VtolFw) return MavResult.DENIED;
                    vtolState = (byte)p1;
                    return MavResult.ACCEPTED;
                case MavCmd.PREFLIGHT_REBOOT_SHUTDOWN:
                    if (armed) return MavResult.DENIED;
                    if (p1 != 1) return MavResult.UNSUPPORTED;
                    StatusText(MavSeverity.Warning, "Rebooting");
                    mainMode = MainAuto; subMode = SubLoiter; vtolState = VtolMc;
                    return MavResult.ACCEPTED;
                case MavCmd.DO_SET_HOME:
                    if (p1 == 1) { homeLat = lat; homeLon = lon; homeAlt = alt; }
                    else { homeLat = p5; homeLon = p6; homeAlt = p7; }
                    if (!armed) { lat = targetLat = homeLat; lon = targetLon = homeLon; alt = targetAlt = homeAlt; }
                    return MavResult.ACCEPTED;
                case MavCmd.DO_DIGICAM_CONTROL:
                    if (p5 == 1) CaptureImage();
                    return MavResult.ACCEPTED;
                case MavCmd.DO_SET_ROI_LOCATION:
                case MavCmd.DO_SET_CAM_TRIGG_DIST:
                    return MavResult.ACCEPTED;
                case MavCmd.USER_1:
                    // The simulator's wind: north and east, m/s.
                    windN = p1; windE = p2;
                    return MavResult.ACCEPTED;
                default:
                    return MavResult.UNSUPPORTED;
            }
        }

        private bool SetMode(uint customMode)
        {
            uint main = customMode >> 16 & 0xFF, sub = customMode >> 24;
            if (main < 1 || main > 8 || (main == MainAuto && (sub < 1 || sub > 9))) return false;
            if (main == MainAuto && sub == SubLoiter && !(mainMode == MainAuto && subMode == SubLoiter))
            {
                targetLat = lat; targetLon = lon; targetAlt = alt;
            }
            mainMode = main;
            subMode = main == MainAuto ? sub : 0;
            Send(Heartbeat());
            return true;
        }

        private double Param(string name)
        {
            var p = parameters.First(x => x.Item1 == name);
            return p.Item2 == MavParamType.Int32 ? BitConverter.ToInt32(BitConverter.GetBytes(p.Item3), 0) : p.Item3;
        }

        private void SendParam(int index)
        {
            var p = parameters[index];
            Send(new UasParamValue { ParamId = p.Item1, ParamType = p.Item2, ParamValue = p.Item3, ParamCount = (ushort)parameters.Count, ParamIndex = (ushort)index });
        }

        private void SendItem(MavMissionType type, ushort seq)
        {
            List<UasMissionItemInt> plan = plans[type];
            if (seq >= plan.Count)
            {
                Send(new UasMissionAck { TargetSystem = 255, TargetComponent = 190, MissionType = type, Type = MavMissionResult.INVALID_SEQUENCE });
                return;
            }
            UasMissionItemInt item = plan[seq];
            item.TargetSystem = 255;
            item.TargetComponent = 190;
            item.Current = (byte)(type == MavMissionType.MISSION && seq == currentSeq ? 1 : 0);
            Send(item);
        }

        private void RequestItem(ushort seq)
        {
            uploadActivity = DateTime.Now;
            Send(new UasMissionRequestInt { TargetSystem = 255, TargetComponent = 190, MissionType = uploadType, Seq = seq });
        }

        private void RetryUpload()
        {
            if (++uploadRetries > 5) { FinishUpload(MavMissionResult.OPERATION_CANCELLED); return; }
            RequestItem((ushort)upload.FindIndex(i => i == null));
        }

        private void ReceiveItem(UasMissionItemInt item)
        {
            if (upload == null || item.MissionType != uploadType || item.Seq >= upload.Count) return;
            int expected = upload.FindIndex(i => i == null);
            if (item.Seq != expected) return;
            MavFrame[] frames = { MavFrame.Global, MavFrame.Mission, MavFrame.GlobalRelativeAlt, MavFrame.GlobalInt, MavFrame.GlobalRelativeAltInt, MavFrame.GlobalTerrainAlt, MavFrame.GlobalTerrainAltInt };
            if (!frames.Contains(item.Frame)) { FinishUpload(MavMissionResult.UNSUPPORTED_FRAME); return; }
            upload[item.Seq] = item;
            uploadRetries = 0;
            if (item.Seq + 1 < upload.Count) RequestItem((ushort)(item.Seq + 1));
            else FinishUpload(MavMissionResult.OK);
        }

        private void FinishUpload(MavMissionResult result)
        {
            if (result == MavMissionResult.OK)
            {
                plans[uploadType] = upload;
                if (uploadType == MavMissionType.MISSION) currentSeq = 0;
            }
            Send(new UasMissionAck { TargetSystem = 255, TargetComponent = 190, MissionType = uploadType, Type = result });
            upload = null;
        }

        #endregion
    }
}
