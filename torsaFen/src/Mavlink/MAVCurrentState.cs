/*
 * Holds the latest telemetry for one vehicle. Fields keep the most recent decoded message objects,
 * and read-only properties turn their raw integer units into display values such as degrees,
 * metres, volts and percentages. Some getters keep state: smoothing filters for vertical speed,
 * target altitude and target airspeed, battery energy integration, and a read-and-clear flag. The
 * telemetry-lost setter raises lost and recover events. The same object also carries a bounded
 * status-message log, a lock-guarded debug packet map and an ADS-B traffic list pruned by age, and
 * ResetInternals puts per-connection timestamps and counters back to their starting values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GMap.NET;
using Utilities;
using MavLinkNet;

namespace torsaFen.Mavlink
{
    /// <summary>
    /// Clone uses MemberwiseClone, so a copy shares every reference field with the original: the
    /// message objects, the message log, the ADS-B list, the debug dictionary and its lock object.
    /// </summary>
    public class MAVCurrentState : ICloneable
    {
        public MAVCurrentState()
        {
            // Field initializers run first, and then ResetInternals overwrites the per-connection
            // values, including stamping connectedTime with the current time.
            ResetInternals();
        }

        /// <summary>
        /// Resets only connection bookkeeping. Decoded message objects such as HeartBeat, SysStatus
        /// and GpsRawInt are not touched and keep their last values. The message log and LOS point
        /// list are replaced with new lists, so a caller still holding the old list from
        /// GetMessages no longer sees new entries.
        /// </summary>
        public void ResetInternals()
        {
            useLocation = false;
            VehicleBatteryUsed = 0;
            // MinValue marks "not seen yet". VehicleBatteryCurrent tests lastcurrent for MinValue
            // to seed its first interval, and a MinValue gimbalCameraMessageSeen makes
            // NV_Connected false.
            lastcurrent = DateTime.MinValue;
            datetime = DateTime.MinValue;
            gimbalCameraMessageSeen = DateTime.MinValue;

            lastValidHeartbeat = DateTime.MinValue;
            connectedTime = DateTime.Now;
            messages = new List<string>();
            gimbal_los_points = new List<PointLatLng>();
            // NaN makes both "> 4" tests in the telemetryLostSeconds setter false, so the first
            // value assigned after a reset can raise the lost event but never the recover event.
            _telemetryLostSeconds = float.NaN;
            _storageInformation = new UasStorageInformation();

            distTraveled = 0;

            lastpos = new Utilities.PointLatLngAlt();

            TimestampBootLast = 0;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Maps a debug name to its last vector. The two methods below take debugPacketsLock before
        /// reading or writing it, and a cleared entry keeps its key with a null value.
        /// </summary>
        public Dictionary<string, UasDebugVect> debugPackets = new Dictionary<string, UasDebugVect>();
        public object debugPacketsLock = new object();

        /// <summary>
        /// Gets a debug value if present
        /// </summary>
        /// <param name="debugValue"></param>
        /// <returns></returns>
        public UasDebugVect getDebugPacket(string debugValue)
        {
            // Returns null in two cases: when the name was never stored, and when clearDebugPacket
            // has nulled its entry. A caller cannot tell these apart.
            lock (debugPacketsLock)
            {
                if (debugPackets.ContainsKey(debugValue))
                {
                    // we have seen this packet before.
                    return (debugPackets[debugValue]);
                }
            }
            return null;
        }
        /// <summary>
        /// Keeps the key and stores null instead of removing it. Names not in the map are ignored,
        /// so clearing twice or clearing an unknown name does nothing.
        /// </summary>
        public void clearDebugPacket(string debugValue)
        {
            lock (debugPacketsLock)
            {
                if (debugPackets.ContainsKey(debugValue))
                {
                    debugPackets[debugValue] = null; // we dont like this anymore
                }
            }
        }

        public DateTime connectedTime { get; set; }

        internal MAVSensors sensors_enabled = new MAVSensors();
        internal MAVSensors sensors_health = new MAVSensors();
        internal MAVSensors sensors_present = new MAVSensors();
        
        public DateTime datetime { get; set; }
        public DateTime gimbalCameraMessageSeen { get; set; }
        public DateTime lastValidHeartbeat = DateTime.MinValue;
        public DateTime lastcurrent { get; set; }

        public ulong TimestampBootLast = 0;

        /// <summary>
        /// Set by the InternalTemperatureDegC getter and never cleared in this class.
        /// </summary>
        public bool requestHiresImu = false;

        /// <summary>
        /// Each field holds the latest decoded message of its type. The properties below read raw
        /// units from them, for example centiamps, millivolts, degE7 and centidegrees.
        /// </summary>
        public UasHeartbeat HeartBeat = new UasHeartbeat();
        public UasSysStatus SysStatus = new UasSysStatus();
        public UasBatteryStatus BatteryStatusVehicle = new UasBatteryStatus();
        public UasBatteryStatus BatteryStatusPayload = new UasBatteryStatus();

        public UasAttitudeTarget AttitudeTarget = new UasAttitudeTarget();
        public UasAttitude Attitude = new UasAttitude();
        public UasGlobalPositionInt GlobalPositionInt = new UasGlobalPositionInt();
        public UasLocalPositionNed LocalPositionNed = new UasLocalPositionNed();
        public UasMissionCurrent MissionCurrent = new UasMissionCurrent();
        public UasNavControllerOutput NavControllerOutput = new UasNavControllerOutput();
        public UasRcChannels RcChannels = new UasRcChannels();
        public UasRcChannelsOverride RcChannelsOverride = new UasRcChannelsOverride();
        public UasPositionTargetLocalNed PositionTargetLocalNed = new UasPositionTargetLocalNed();
        public UasHighresImu HighResImu = new UasHighresImu();
        public UasScaledImu UasScaledImu = new UasScaledImu();
        public UasScaledPressure UasScaledPressure = new UasScaledPressure();
        public UasRawImu UasRawImu = new UasRawImu();
        public UasScaledImu2 UasScaledImu2 = new UasScaledImu2();
        public UasScaledImu3 UasScaledImu3 = new UasScaledImu3();
        public UasActuatorControlTarget ActuatorControlTargetMC = new UasActuatorControlTarget();
        public UasActuatorControlTarget ActuatorControlTargetFW = new UasActuatorControlTarget();
        /// <summary>
        /// Yaw starts as NaN and the radius field (YawRate) as 150, so GuidedPositionYaw reads NaN
        /// and GuidedPositionRadius reads 150 until a SetTargetGlobalInt overload runs.
        /// </summary>
        public UasPositionTargetGlobalInt PositionTargetGlobalInt = new UasPositionTargetGlobalInt { Yaw = float.NaN, YawRate = 150f };

        /// <summary>
        /// Takes the highest temperature across all valid sources. HighResImu is used as-is when
        /// below 200. The scaled IMUs, raw IMU and pressure sensor report hundredths of a degree,
        /// so each is accepted only when non-zero and below 20000, then scaled by 0.01. For
        /// example, HighResImu at 41.2 and ScaledImu at 4321 give max 43.21, which rounds to 43.
        /// </summary>
        [DisplayText("Internal Temperature", float.NaN, 90, 2, MeasurementType.Temperature)]
        public int InternalTemperatureDegC
        {
            get
            {
                float max = 0;
                if (HighResImu.IsValid &&
                    HighResImu.Temperature < 200) max = HighResImu.Temperature;
                if (UasScaledImu.IsValid &&
                    UasScaledImu.Temperature != 0 &&
                    UasScaledImu.Temperature < 20000) max = Math.Max(max, UasScaledImu.Temperature * 0.01f);
                if (UasScaledImu2.IsValid &&
                    UasScaledImu2.Temperature != 0 &&
                    UasScaledImu2.Temperature < 20000) max = Math.Max(max, UasScaledImu2.Temperature * 0.01f);
                if (UasScaledImu3.IsValid &&
                    UasScaledImu3.Temperature != 0 &&
                    UasScaledImu3.Temperature < 20000) max = Math.Max(max, UasScaledImu3.Temperature * 0.01f);
                if (UasRawImu.IsValid &&
                    UasRawImu.Temperature != 0 &&
                    UasRawImu.Temperature < 20000) max = Math.Max(max, UasRawImu.Temperature * 0.01f);
                if (UasScaledPressure.IsValid &&
                    UasScaledPressure.Temperature != 0 &&
                    UasScaledPressure.Temperature < 20000) max = Math.Max(max, UasScaledPressure.Temperature * 0.01f);

                // This is a side effect of reading the property. The request flag is raised when
                // no source gave a temperature, or when the high-resolution IMU message is older
                // than half the validity timeout.
                if (max == 0 || HighResImu.GetAgeSeconds > UasMessage.VALID_TIMEOUT_S * 0.5) requestHiresImu = true;

                return (int) Math.Round(max);
            }
        }

        /// <summary>
        /// Holds the smoothed vertical speed. It is written only through the VerticalSpeed setter,
        /// and VehicleAltitude resets it to 0 when it becomes infinite.
        /// </summary>
        float _verticalspeed = 0; // m/s

        [DisplayText("Vertical Speed", float.NaN, float.NaN, 1, MeasurementType.Velocity)]
        public float VerticalSpeed
        {
            get
            {
                // A NaN produced by a NaN input is replaced with 0 on the next read, so one bad
                // sample does not stick forever.
                if (float.IsNaN(_verticalspeed))
                    _verticalspeed = 0;          
                return _verticalspeed;
            }
            set
            {
                // Exponential smoothing: each assignment keeps 40% of the old value and takes 60%
                // of the new one. For example, an old value of 1.0 and an input of 2.0 give 1.6.
                _verticalspeed = ((float)_verticalspeed * 0.4f) + ((float)value * 0.6f);
            }
        }

        float _climbrate = 0;
        /// <summary>
        /// Holds the unsmoothed rate from the last VehicleAltitude update, in contrast to
        /// VerticalSpeed.
        /// </summary>
        public float climbrate
        {
            get
            {
                return _climbrate;
            }
            set
            {
                _climbrate = value;
                
            }
        }

        [DisplayText("Traveled Distance",float.NaN, float.NaN, 0, MeasurementType.Distance)]
        public float distTraveled { get; set; }
        
        [DisplayText("Distance Sensor", float.NaN, float.NaN, 1, MeasurementType.Altitude)]
        public float dist_sensor { get; set; }

        public uint Capabilities { get; set; }

        public PointLatLngAlt lastpos;
        
        /// <summary>
        /// The property is private. GetMessages hands out the live list itself, not a copy.
        /// </summary>
        List<string> messages { get; set; }

        public List<string> GetMessages()
        {
            return messages;
        }
        

        /// <summary>
        /// Returns an empty string both when the log is null and when it has no entries.
        /// </summary>
        public string GetLastMessage()
        {
            if (messages == null)
                return string.Empty;

            if (messages.Count > 0)
            {
                return messages[messages.Count - 1];
            }
            return string.Empty;
        }

        /// <summary>
        /// Drops the message when the last stored line already contains it as a substring, whatever
        /// its prefix. Before adding, one oldest entry is removed once the count exceeds 2000,
        /// which keeps the log at 2001 entries at most.
        /// </summary>
        public void AddMessage(string message, string prefix = "GCS")
        {
            if (messages == null)
                messages = new List<string>();
            if (messages.Count > 0)
            {
                if (messages.Last().Contains(message))
                    return;
            }                
            if (messages.Count > 2000)
                messages.RemoveRange(0, 1);
            // Pads after the bracketed prefix up to width 7 so texts line up. "[GCS]" is 5
            // characters and gets 2 spaces, and bracketed prefixes of 7 or more characters get
            // none. The stored line reads "<long time> [GCS]:  text".
            int l = ("[" + prefix + "]").Length;
            string addchar = "";
            for (int i = 0; i < (7 - l) ; i++)
                addchar += " ";
            messages.Add(DateTime.Now.ToLongTimeString() + " [" + prefix + "]:" + addchar + message);
        }

        public void ClearMessages()
        {
            // Assumes messages is non-null, which the constructor guarantees through
            // ResetInternals.
            messages.Clear();
        }

        /// <summary>
        /// Only a null or empty log is guarded. An index outside 0..Count-1 makes List.RemoveAt
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveMessageAt(int index)
        {
            if (messages == null)
                return;
            if (messages.Count > 0)
            {
                messages.RemoveAt(index);
            }
        }
        
        public bool armedStatePrev { get; set; }
        
        public string flightModePrev { get; set; }

        /// <summary>
        /// Vehicle armed of not
        /// </summary>
        public bool IsVehicleArmed
        {
            get
            {
                // Armed means the SafetyArmed bit is set in the heartbeat base mode, regardless of
                // the other mode bits.
                return (((byte)HeartBeat.BaseMode & (byte)UasModeFlag.SafetyArmed) == (byte)UasModeFlag.SafetyArmed);
            }
        }

        public bool IsVehicleLandet
        {
            get
            {
                // Landed is inferred only from a STANDBY system status in the heartbeat.
                return (byte)HeartBeat.SystemStatus == (byte)UasState.MAV_STATE_STANDBY;
            }
        }

        public bool IsVehicleFailsafe
        {
            get
            {
                return (byte)HeartBeat.SystemStatus == (byte)UasState.MAV_STATE_CRITICAL;
            }
        }

        /// <summary>
        /// The physical flight mode text.
        /// </summary>
        public string VehicleFlightMode
        {
            get
            {
                // A name is looked up only when the heartbeat sets the custom-mode flag. Each
                // available mode is packed as main_mode << 16 plus sub_mode << 24 and compared
                // with CustomMode; for example, main 4 and sub 3 give 262144 + 50331648 =
                // 50593792. The getter returns "Unknown" when the flag is clear, the list is null,
                // or nothing matches.
                if (((byte)HeartBeat.BaseMode & (byte)UasModeFlag.CustomMode) != 0)
                {
                    var modes = Common.getAvailableModesList();
                    if (modes != null)
                    {
                        foreach (var pair in modes)
                        {
                            if ((pair.Key.main_mode << 16) + (pair.Key.sub_mode << 24) == HeartBeat.CustomMode)
                            {
                                // Reading this property changes shared state. On any matched mode
                                // other than LOITER, MainView.isGuidedModeSet is cleared once more
                                // than 2 seconds have passed since isGuidedModeSetTime.
                                if (pair.Value.ToString() != "LOITER")
                                    if (MainView.isGuidedModeSetTime.AddSeconds(2) < DateTime.Now) MainView.isGuidedModeSet = false;
                                return (pair.Value.ToString());
                            }
                        }
                    }
                }
                return "Unknown";
            }
        }

        [DisplayText("Battery Voltage (V)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public double VehicleBateryVoltage
        {
            get
            {
                // SysStatus reports battery voltage in millivolts; 22200 becomes 22.2 V.
                double div = SysStatus.VoltageBattery / 1000.0f;
                return (div * 0.4f) + (div * 0.6f);
            }
        }

        /// <summary>
        /// battery remaining 0->100
        /// </summary>
        [DisplayText("Battery Percentage (%)", 15, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleBatteryRemaining
        {
            get
            {
                // Clamps to 0..100, so the -1 that MAVLink uses for "unknown" reads as 0.
                int cr = SysStatus.BatteryRemaining;

                if (cr < 0) cr = 0;
                if (cr > 100) cr = 100;

                return cr;
            }            
        }

        /// <summary>
        /// Battery Current
        /// </summary>
        [DisplayText("Battery Current (A)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float VehicleBatteryCurrent 
        {
            // Reading this property has a side effect: it integrates current into
            // VehicleBatteryUsed over the datetime interval since the previous read.
            // CurrentBattery is in centiamps. For example, 1250 gives 12.5 A, and over 2 s of
            // datetime it adds 12.5 × 1000 × 2 / 3600 ≈ 6.94 mAh. Reads with an unchanged datetime
            // add nothing.
            get
            {
                try
                {
                    var bat_amp = SysStatus.CurrentBattery / 100.0f;
                    // The first read seeds lastcurrent with datetime, so the first interval is
                    // zero instead of a span measured from MinValue.
                    if (lastcurrent == DateTime.MinValue)
                        lastcurrent = datetime;
                    // A raw value of -1 (giving -0.01 A) returns 0 without integrating and without
                    // moving lastcurrent. The next valid read therefore covers the whole gap.
                    if(bat_amp == -0.01f)
                    {
                        return 0;   
                    }
                    VehicleBatteryUsed += (bat_amp * 1000d) * (datetime - lastcurrent).TotalHours;
                    lastcurrent = datetime;
                    return bat_amp;
                }
                catch { return -1; }
            }
        }

        /// <summary>
        /// Only changed by the VehicleBatteryCurrent getter, and zeroed by ResetInternals. It is
        /// separate from VehicleBatteryConsumed, which comes straight from BATTERY_STATUS.
        /// </summary>
        public double VehicleBatteryUsed { get; set; }
        [DisplayText("Battery Used (mAh)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleBatteryConsumed
        {
            get
            {
                return BatteryStatusVehicle.CurrentConsumed;
            }
        }

        [DisplayText("Battery Watts", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleBatteryWatts
        {
            get
            {
                // Watts are centiamps × 0.01 × voltage from SysStatus, truncated by the int cast.
                // For example, 1250 and 22.2 V give 277.5, which becomes 277.
                return (int)((BatteryStatusVehicle.CurrentBattery * 0.01f) * VehicleBateryVoltage);
            }
        }

        [DisplayText("Battery Remaining (H:M)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string VehicleBatteryTimeRemaining
        {
            get
            {
                // TimeRemaining is in seconds, and only the hours and minutes are formatted. For
                // example, 5400 s shows "01:30".
                TimeSpan ts = TimeSpan.FromSeconds(BatteryStatusVehicle.TimeRemaining);
                return (String.Format("{0:D2}:{1:D2}", ts.Hours, ts.Minutes));
            }
        }

        [DisplayText("Payload Used (mAh)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int PayloadBatteryConsumed
        {
            get
            {
                return BatteryStatusPayload.CurrentConsumed;
            }
        }

        [DisplayText("Payload Watts", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int PayloadBatteryWatts
        {
            get
            {
                // The payload figure also multiplies by VehicleBateryVoltage, which comes from
                // SysStatus and not from the payload battery message.
                return (int)((BatteryStatusPayload.CurrentBattery * 0.01f) * VehicleBateryVoltage);
            }
        }

        [DisplayText("Payload Current (A)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float PayloadBatteryCurrent
        {
            get
            {
                return (BatteryStatusPayload.CurrentBattery * 0.01f);
            }
        }
        
        /// <summary>
        /// the physical gps
        /// </summary>
        [DisplayText("GPS Status", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleGPS_Status
        {
            get
            {
                return (int)GpsRawInt.FixType;
            }
        }

        public DateTime LastGpsUpdate { get; set; } = DateTime.MinValue;

        public UasGpsRawInt GpsRawInt = new UasGpsRawInt();
        public bool GpsRawIntReceived = false;

        public float VehicleGPS_HDOP
        {
            get
            {
                // Eph is divided by 100 and rounded to two decimals; for example, 121 gives 1.21.
                return (float)Math.Round((((float)GpsRawInt.Eph) / 100.0), 2);
            }
        }

        /// <summary>
        /// Horizontal position standard deviation (m)
        /// </summary>
        [DisplayText("GPS Position uncertainty", float.NaN, float.NaN, 2, MeasurementType.Distance)]
        public int VehicleGPS_PosUncertainty
        {
            get
            {
                // HAcc is in millimetres and is rounded up to whole metres, so 1200 gives 2 and
                // 1000 gives 1.
                int a = (int)Math.Ceiling(GpsRawInt.HAcc * 1e-3);
                return a;
            }
        }

        /// <summary>
        /// Altitude standard deviation (m)
        /// </summary>
        [DisplayText("GPS Altitude uncertainty", float.NaN, float.NaN, 2, MeasurementType.Distance)]
        public int VehicleGPS_AltUncertainty
        {
            get
            {
                int a = (int)Math.Ceiling(GpsRawInt.VAcc * 1e-3);
                return a;
            }
        }

        /// <summary>
        /// Speed standard deviation (m/s)
        /// </summary>
        [DisplayText("GPS Speed uncertainty", float.NaN, float.NaN, 2, MeasurementType.Velocity)]
        public float VehicleGPS_SpeedUncertainty
        {
            get
            {
                // VelAcc in mm/s is converted to m/s with two decimals; for example, 350 gives
                // 0.35.
                return (float)Math.Round(GpsRawInt.VelAcc * 1e-3, 2);
            }
        }

        /// <summary>
        /// the visable sats
        /// </summary>
        [DisplayText("GPS Sat Count", 6, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleGPS_Count
        {
            get
            {
                return GpsRawInt.SatellitesVisible;
            }
        }

        /// <summary>
        /// Zeroes only the satellite count in the stored message. Fix type, Eph and the other
        /// fields keep their values until the next GPS_RAW_INT arrives.
        /// </summary>
        public void ResetGPS_Count()
        {
            GpsRawInt.SatellitesVisible = 0;
        }

        /// <summary>
        /// ground course
        /// </summary>
        [DisplayText("Ground Course (deg)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float VehicleGroundCourse
        {
            get
            {
                // Cog is in hundredths of a degree. A negative result is wrapped by adding 360, so
                // -1500 gives -15, which becomes 345.
                float cog = GpsRawInt.Cog * 1E-2F;

                if (cog < 0)
                {
                    return cog + 360.0f;
                }
                else
                {
                    return cog;
                }
            }
        }

        /// <summary>
        /// Latitude
        /// </summary>
        /// 
        [DisplayText("Latitude", float.NaN, float.NaN, 5, MeasurementType.Voltage)]
        public double VehicleLatitude { get; set; } = 0.0D;

        /// <summary>
        /// Longitude
        /// </summary>
        /// 
        [DisplayText("Longitude", float.NaN, float.NaN, 5, MeasurementType.Voltage)]
        public double VehicleLongitude { get; set; } = 0.0D;

        /// <summary>
        //// Altitude ABS
        /// </summary>

        [DisplayText("Altitude ABS", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        public double VehicleAltitudeAbs { get { return VehicleAltitudeASL; } }

        /// <summary>
        /// Altitude (m) Above Ground Level
        /// </summary>
        [DisplayText("Altitude AGL", 40, float.NaN, 2, MeasurementType.Altitude)]
        public double VehicleAltitudeAGL { get { return VehicleAltitudeASL - Utilities.srtm.getAltitude(VehicleLatitude, VehicleLongitude, 16).alt; } }

        /// <summary>
        /// Vehicle Position Latitude/Longitude
        /// </summary>
        public PointLatLng VehiclePosition
        {
            get
            {
                PointLatLng temp = new PointLatLng(VehicleLatitude, VehicleLongitude);
                return temp;
            }
        }
        public PointLatLngAlt VehiclePositionAlt
        {
            get
            {
                // The altitude comes from VehicleAltitudeAbs, which returns VehicleAltitudeASL.
                PointLatLngAlt temp = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitudeAbs);
                return temp;
            }
        }
        public double VehicleAltitudeAGLExpected
        {
            get
            {
                var point = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, 0);
                // project ahead by 3 times the groundspeed
                point = point.newpos(VehicleYaw, VehicleGroundSpeed * 3);

                // Subtracts the terrain height at the projected point from the current ASL
                // altitude. For example, ASL 520 over terrain at 470 gives 50.
                return VehicleAltitudeASL - Utilities.srtm.getAltitude(point.Lat, point.Lng, 16).alt;
            }
        }

        float altoffsethome { get; set; }
        private float _alt = 0;
        /// <summary>
        /// lastalt and oldalt remember the time and relative altitude of the last rate computation
        /// in the VehicleAltitude setter.
        /// </summary>
        private DateTime lastalt = DateTime.MinValue;
        private float oldalt = 0;
        public bool useLocation = false;

        [DisplayText("Altitude Relative", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        public float VehicleAltitude
        {
            get
            {
                // Returns the stored altitude minus altoffsethome. Both the getter and the rate
                // logic in the setter use this adjusted value.
                return (float)(_alt - altoffsethome);
            }
            set
            {
                _alt = value;
                // A new rate is computed once at least 0.2 s of datetime has passed and the
                // altitude has changed, or when datetime has moved back before lastalt. datetime
                // must be updated before this setter runs, because the interval is measured from
                // it.
                if (((datetime - lastalt).TotalSeconds >= 0.2 && oldalt != VehicleAltitude) || lastalt > datetime)
                {
                    // For example, oldalt 100 and a new 101 after 0.5 s give climbrate 2 m/s.
                    // VerticalSpeed receives the same 2 but smooths it.
                    climbrate = ((VehicleAltitude - oldalt) / (float)(datetime - lastalt).TotalSeconds);
                    VerticalSpeed = ((VehicleAltitude - oldalt) / (float)(datetime - lastalt).TotalSeconds);
                     
                    if (Single.IsInfinity(this._verticalspeed))
                        _verticalspeed = 0;

                    lastalt = datetime;

                    // Storing the adjusted altitude keeps the next difference on the same basis as
                    // the VehicleAltitude getter.
                    oldalt = VehicleAltitude;
                }
            }
        }

        public UasGps2Raw Gps2Raw = new UasGps2Raw();

        /// <summary>
        /// the physical gps
        /// </summary>
        [DisplayText("GPS2 Status", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleGPS2_Status
        {
            get
            {
                return (int)Gps2Raw.FixType;
            }
        }

        /// <summary>
        /// the visable sats
        /// </summary>
        [DisplayText("GPS2 Sat Count", 6, float.NaN, 2, MeasurementType.Voltage)]
        public int VehicleGPS2_Count
        {
            get
            {
                return Gps2Raw.SatellitesVisible;
            }
        }

        public void ResetGPS2_Count()
        {
            Gps2Raw.SatellitesVisible = 0;
        }

        /// <summary>
        /// Vehicle Roll in Degrees
        /// </summary>
        /// 
        [DisplayText("Roll (deg)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float VehicleRoll { get { return (float)(Attitude.Roll * (180 / Math.PI)); } }

        /// <summary>
        /// Vehicle Pitch in Degrees
        /// </summary>
        /// 
        [DisplayText("Pitch (deg)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float VehiclePitch { get { return (float)(Attitude.Pitch * (180 / Math.PI)); } }

        /// <summary>
        /// Vehicle Yaw in Degrees
        /// </summary>
        /// 
        [DisplayText("Yaw (deg)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float VehicleYaw // heading
        {
            get
            {
                float yaw = (float)(Attitude.Yaw * (180 / Math.PI));
                // Attitude yaw is in radians; 1.5708 becomes about 90 degrees before being passed
                // through MathHelper.WrapDegrees.
                return (float)MathHelper.WrapDegrees(yaw);
            }
        }

        public double VehicleAltitudeASL { get; set; }

        [DisplayText("Next Waypoint", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int NextWaypoint
        {
            get
            {
                // Shows the mission sequence plus one; Seq 4 reads as 5.
                return MissionCurrent.Seq + 1;
            }
        }

        public float NavRoll { get { return NavControllerOutput.NavRoll; } }
        public float NavPitch { get { return NavControllerOutput.NavPitch; } }
        public float NavBearing { get { return NavControllerOutput.NavBearing; } }

        public float NavBearingTarget { get { return NavControllerOutput.TargetBearing; } }

        /// <summary>
        /// A plain difference with no wrap applied: a target of 350 and a yaw of 10 give 340.
        /// </summary>
        public float NavBearingError { get { return NavBearingTarget - VehicleYaw; } }

        public float NavWaypointDistance { get { return NavControllerOutput.WpDist; } }

        float _targetalt = 0;

        [DisplayText("Target Altitude", float.NaN, float.NaN, 1, MeasurementType.Altitude)]
        public float NavTargetAltitude
        {
            get 
            {
                if (float.IsNaN(_targetalt))
                    _targetalt = 00;

                // Each read is one filter step. The current relative altitude plus AltError is
                // rounded to whole metres and averaged 50/50 with the previous result. From 0 with
                // a steady 120 target, successive reads give 60, 90, then 105, so the result
                // depends on how often the property is read.
                _targetalt = (_targetalt * 0.5f) + ((float)Math.Round(VehicleAltitude + NavControllerOutput.AltError, 0) * 0.5f);
                return _targetalt;
            }            
        }

        float _targetairspeed = 0;

        [DisplayText("Target Airspeed", float.NaN, float.NaN, 1, MeasurementType.Velocity)]
        public float NavTargetAirspeed
        {
            get
            {
                // Same 50/50 step as the target altitude, using airspeed plus AspdError rounded to
                // whole units.
                _targetairspeed = (_targetairspeed * 0.5f) + ((float)Math.Round(VehicleAirSpeed + NavControllerOutput.AspdError, 0) * 0.5f);
                return _targetairspeed;
            }            
        }

        [DisplayText("RC RSSI %", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int RcRssi { get => RcChannels.Rssi; }

        public uint FwMajorVersion { get => _majorVersion; set => _majorVersion = value; }
        uint _majorVersion = 0;
        public uint FwMinorVersion { get => _minorVersion; set => _minorVersion = value; }
        uint _minorVersion = 0;
        public uint FwPatchVersion { get => _patchVersion; set => _patchVersion = value; }
        uint _patchVersion = 0;
        /// <summary>
        /// Joins the three parts with dots, giving "0.0.0" until they are set.
        /// </summary>
        public string FwVersion { get => $"{_majorVersion}.{_minorVersion}.{_patchVersion}"; }

        /// <summary>
        /// Converts degrees to degE7 integers, truncating toward zero, so 47.1234567 becomes
        /// 471234567. Altitude is truncated to int. The radius is stored in the YawRate field, and
        /// yaw is converted from degrees to radians. Setting the one-shot flag lets the next
        /// TargetGlobalIntUpdated read report the change.
        /// </summary>
        public void SetTargetGlobalInt(double lat, double lng, double alt, double radius, double yaw)
        {
            PositionTargetGlobalInt.LatInt = (int)(lat * 1.0E+07);
            PositionTargetGlobalInt.LonInt = (int)(lng * 1.0E+07);
            PositionTargetGlobalInt.Alt = (int)alt;
            PositionTargetGlobalInt.YawRate = (float)radius;
            PositionTargetGlobalInt.Yaw = (float)(yaw * (Math.PI / 180));
            _targetGlobalIntUpdated = true;
        }

        /// <summary>
        /// Changes only radius and yaw and keeps the stored target position.
        /// </summary>
        public void SetTargetGlobalInt(double radius, double yaw)
        {
            PositionTargetGlobalInt.YawRate = (float)radius;
            PositionTargetGlobalInt.Yaw = (float)(yaw * (Math.PI / 180));
            _targetGlobalIntUpdated = true;
        }

        bool _targetGlobalIntUpdated = false;
        /// <summary>
        /// The getter is read-and-clear: after a set it returns true once, then false until the
        /// next set. With two readers, only the first sees true.
        /// </summary>
        public bool TargetGlobalIntUpdated
        {
            get
            {
                if (_targetGlobalIntUpdated)
                {
                   _targetGlobalIntUpdated = false;
                   return true;
                }
                else
                    return _targetGlobalIntUpdated;
            }
            set
            {
                _targetGlobalIntUpdated = value;
            }
        }

        /// <summary>
        /// These reverse the SetTargetGlobalInt scaling: degE7 back to degrees and yaw back to
        /// degrees. The relative altitude subtracts the home altitude in metres.
        /// </summary>
        public double GuidedPositionLat => PositionTargetGlobalInt.LatInt / 1.0E+07;
        public double GuidedPositionLon => PositionTargetGlobalInt.LonInt / 1.0E+07;
        public double GuidedPositionAlt => PositionTargetGlobalInt.Alt;
        public double GuidedPositionRelativeAlt => PositionTargetGlobalInt.Alt - VehicleHomeAltitude;
        public double GuidedPositionYaw => PositionTargetGlobalInt.Yaw * (180 / Math.PI);
        public double GuidedPositionRadius => PositionTargetGlobalInt.YawRate;

        [DisplayText("Estimated Distance", float.NaN, float.NaN, 2, MeasurementType.Distance)]
        public int ExpectedDistance
        {
            get
            {
                // Estimated range is ground speed multiplied by battery seconds remaining,
                // floored. For example, 15 m/s × 600 s gives 9000. No estimate is given (0) when
                // TimeRemaining is 0.
                int secs = BatteryStatusVehicle.TimeRemaining;

                if (secs == 0)
                    return 0;

                var speed = VehicleGroundSpeed;

                return (int)Math.Floor(speed * secs);
            }
        }

        [DisplayText("Airspeed", 16.0f, float.NaN, 1, MeasurementType.Velocity)]
        public float VehicleAirSpeed { get { return VfrHud.Airspeed; } }

        /// <summary>
        /// Total Air Speed
        /// </summary>
        public float VehicleAirSpeedTotal
        {
            get
            {
                return VfrHud.Airspeed;
            }
        }
        /// <summary>
        /// Ground Speed
        /// </summary>
        [DisplayText("Ground Speed", float.NaN, float.NaN, 1, MeasurementType.Velocity)]
        public float VehicleGroundSpeed { get { return VfrHud.Groundspeed;} }

        private float _telemetryLostSeconds = float.NaN;

        /// <summary>
        /// Passed as the EventArgs of both events. TelemetryLostSeconds holds the lost duration
        /// truncated to an int.
        /// </summary>
        public class TelemetryRecoverEventArgs : EventArgs
        {
            public int TelemetryLostSeconds { get; set; }

            public TelemetryRecoverEventArgs() { }
        }
        public event EventHandler OnTelemetryLost;
        protected virtual void onTelemetryLost(EventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate.
            EventHandler handler = OnTelemetryLost;
            if (handler != null)
                handler(this, e);
        }
        public event EventHandler OnTelemetryRecover;
        protected virtual void onTelemetryRecover(EventArgs e)
        {
            EventHandler handler = OnTelemetryRecover;
            if (handler != null)
                handler(this, e);
        }
        public float telemetryLostSeconds
        {
            get
            {
                return _telemetryLostSeconds;
            }
            set
            {
                // The recover event fires on the transition from above 4 s to 4 s or less, and its
                // args carry the old lost duration. The value is then stored, and the lost event
                // fires on every assignment that stays above 4 s, not only the first. For example,
                // 6 → 2 raises recover with 6, 3 → 5 raises lost with 5, and 5 → 7 raises lost
                // again with 7.
                TelemetryRecoverEventArgs args = new TelemetryRecoverEventArgs();
                args.TelemetryLostSeconds = (int)_telemetryLostSeconds;

                if (_telemetryLostSeconds > 4 && value <= 4)
                    this.onTelemetryRecover(args);

                if (_telemetryLostSeconds != value)
                    _telemetryLostSeconds = value;

                args.TelemetryLostSeconds = (int)_telemetryLostSeconds;
                if(_telemetryLostSeconds > 4)
                    this.onTelemetryLost(args);
            }
        }

        public UasVfrHud VfrHud = new UasVfrHud();
        public UasAltitude Altitude = new UasAltitude();
        [DisplayText("Throttle (%)", float.NaN, 98, 2, MeasurementType.Voltage)]
        public int VehicleThrottle
        {
            get
            {
                int thr = VfrHud.Throttle;
                return thr;
            }
        }

        public float VehicleAltitudeAMSL { get; set; } = 0;

        public UasHomePosition HomePosition = new UasHomePosition();
        public UasExtendedSysState ExtendedSysState = new UasExtendedSysState();

        /// <summary>
        /// Home altitude is converted from millimetres to metres, and latitude and longitude from
        /// degE7 to degrees.
        /// </summary>
        public double VehicleHomeAltitude => HomePosition.Altitude / 1000.0;
        public double VehicleHomeLatitude => HomePosition.Latitude / 1.0E+07;
        public double VehicleHomeLongitude => HomePosition.Longitude / 1.0E+07;
        public PointLatLng VehicleHomeLatLon => new PointLatLng(VehicleHomeLatitude, VehicleHomeLongitude);
        
        [DisplayText("Distance to Home", float.NaN, 30000, 2, MeasurementType.Distance)]
        public int DistanceToHome
        {
            get
            {
                PointLatLngAlt Home = new PointLatLngAlt(VehicleHomeLatLon);
                // Rounds the distance from home to the current position to an int. The current
                // point uses the relative VehicleAltitude.
                return (int)Math.Round(Home.GetDistance(new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitude)));
            }
        }

        public UInt32 VehicleVTOL_Status
        {
            get
            {
                return (uint)ExtendedSysState.VtolState;
            }
        }

        List<UasAdsbVehicle> _adsb_collection = new List<UasAdsbVehicle>();

        public event EventHandler OnADSB_Update;

        /// <summary>
        /// Stale entries are pruned on every read. The live list is returned, and HandleAdsbVehicle
        /// mutates that same list under lock(_adsb_collection).
        /// </summary>
        public List<UasAdsbVehicle> ADSB_Collection
        {
            get
            {
                ADSB_Cleanup();
                return _adsb_collection;
            }
        }
        /// <summary>
        /// Uses two passes because removing from a List while enumerating it with foreach throws
        /// InvalidOperationException. Entries older than twice VALID_TIMEOUT_S are dropped.
        /// </summary>
        private void ADSB_Cleanup()
        {
            List<UasAdsbVehicle> removeable =
                new List<UasAdsbVehicle>();
            lock (_adsb_collection)
            {
                foreach (UasAdsbVehicle adsb_vehicle in _adsb_collection)
                {
                    if (adsb_vehicle.GetAgeSeconds > UasMessage.VALID_TIMEOUT_S * 2)
                    {
                        removeable.Add(adsb_vehicle);
                    }
                }
                foreach (UasAdsbVehicle adsb_vehicle in removeable)
                {
                    _adsb_collection.Remove(adsb_vehicle);
                }
            }
        }
        /// <summary>
        /// Replaces any entry with the same ICAO address and inserts the new report at index 0, so
        /// the list runs from most to least recently updated. It then prunes stale entries and
        /// raises OnADSB_Update after the lock is released.
        /// </summary>
        public void HandleAdsbVehicle(UasAdsbVehicle adsb_vehicle)
        {
            if (_adsb_collection == null)
                return;
            else
            {
                lock (_adsb_collection)
                {
                    if (_adsb_collection.Exists(x => x.IcaoAddress == adsb_vehicle.IcaoAddress))
                    {
                        UasAdsbVehicle existing_adsb_vehicle = _adsb_collection.Find(x => x.IcaoAddress == adsb_vehicle.IcaoAddress);
                        _adsb_collection.Remove(existing_adsb_vehicle);
                    }
                    _adsb_collection.Insert(0, adsb_vehicle);
                }
                ADSB_Cleanup();
                if (OnADSB_Update != null)
                    this.OnADSB_Update(this, EventArgs.Empty);
            }
        }

        public UasWindCov WindCov = new UasWindCov();

        [DisplayText("Wind Direction (Deg)", float.NaN, float.NaN, 1, MeasurementType.Voltage)]
        public int WindDirection { get; set; }

        [DisplayText("Wind Velocity", float.NaN, 9, 1, MeasurementType.Velocity)]
        public double WindSpeed { get; set; }

        public UasMountOrientation MountOrientation = new UasMountOrientation();
        public UasV2Extension.SysReport NvSysReport = default(UasV2Extension.SysReport);
        public UasV2Extension.LosReport NvLosReport = default(UasV2Extension.LosReport);
        public UasV2Extension.GndCrsReport NvGndCrsReport = default(UasV2Extension.GndCrsReport);

        /// <summary>
        /// Replaced by a new empty list in ResetInternals.
        /// </summary>
        public List<PointLatLng> gimbal_los_points;

        private float _sys_report_pitch;
        private float _sys_report_roll;

        public float NV_Pitch
        {
            get
            {
                // Uses the mount orientation message while it is valid and not NaN. Otherwise it
                // falls back to the value last assigned through the setter.
                if (!Single.IsNaN(MountOrientation.Pitch) && MountOrientation.IsValid)
                    return MountOrientation.Pitch;
                else
                    return _sys_report_pitch;
            }
            set { _sys_report_pitch = value; }
        }
        public float NV_Roll
        {
            get
            {
                if (!Single.IsNaN(MountOrientation.Yaw) && MountOrientation.IsValid)
                    return MountOrientation.Yaw;
                else
                    return _sys_report_roll;
            }
            set { _sys_report_roll = value; }
        }
        public float NV_FOV { get; set; }
        public byte NV_RecState { get; set; }
        public byte NV_SensorState { get; set; }
        public byte NV_TrackerStatus { get; set; }
        public int NV_Mode { get; set; }

        [DisplayText("TRIP Mode", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string TripMode
        {
            get
            {
                // Maps each known trip mode to a short display label. Any unmapped mode is shown
                // as its number.
                switch(NV_Mode)
                {
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_STOW:
                        return "STOW";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_PILOT:
                        return "PILOT";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_RETR:
                        return "RETRACT";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_RETRLOCK:
                        return "RETR.LOCK";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_OBSERVE:
                        return "OBS";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_GRR:
                        return "GRR";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_HOLD:
                        return "HOLD";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_PTC:
                        return "PTC";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_LPOINT:
                        return "L.POS";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_GPOINT:
                        return "G.POS";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_TARGET:
                        return "TRACK";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_EPR:
                        return "EPR";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_BIT:
                        return "BIT";
                    case (int)UasV2Extension.nvTripMode.nv_TRIPMODE_NADIR:
                        return "Nadir";
                    default:
                        return NV_Mode.ToString();
                }
            }
        }
        public float gndCrsLat { get; set; }
        public float gndCrsLon { get; set; }
        public float gndCrsAlt { get; set; }

        /// <summary>
        /// Returns true if a GimbalCamera related message was recieved in the
        /// last 10 seconds.
        /// </summary>
        public bool NV_Connected
        {
            get
            {
                // gimbalCameraMessageSeen starts at MinValue, so this stays false until the first
                // gimbal or camera message stamps it.
                if (DateTime.Now > gimbalCameraMessageSeen.AddSeconds(10))
                    return false;
                else
                    return true;
            }
        }

        public UasRadioStatus RadioStatus = new UasRadioStatus();
        public UasRadioStatus RadioStatusLte = new UasRadioStatus();
        public UasEstimatorStatus EstimatorStatus = new UasEstimatorStatus();

        [DisplayText("Radio RSSI", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int Radio_RSSI
        {
            get
            {
            // if the *_noise values are zero, it's probably due to old firmware that only provides the rssi values
            // in the mavlink RADIO message. So use the rssi value as received
            if (RadioStatus.IsValid && RadioStatus.Remnoise == 0 && RadioStatus.Remrssi == 0 && RadioStatus.Txbuf == 0)
            {
                // In the old-firmware case the reported value is returned with its sign flipped.
                return -RadioStatus.Rssi;
            }
            else
            {
                return RadioStatus.Rssi;
            }
            }
        }

        [DisplayText("Radio Remote RSSI", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int Radio_RemRSSI
        {
            get
            {
                return RadioStatus.Remrssi;
            }
        }

        [DisplayText("Radio Noise", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int Radio_Noise
        {
            get
            {
                return RadioStatus.Noise;
            }
        }

        [DisplayText("Radio Remote Noise", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int Radio_RemNoise
        {
            get
            {
                return RadioStatus.Remnoise;
            }
        }

        [DisplayText("Radio RxErrors", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int Radio_RxErrors
        {
            get
            {
                return RadioStatus.Rxerrors;
            }
        }

        [DisplayText("LTE RSSI", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int LTE_RSSI
        {
            get
            {
                return RadioStatusLte.Rssi;
            }
        }

        public int LTE_RemRSSI
        {
            get
            {
                return RadioStatusLte.Remrssi;
            }
        }
        public int LTE_Noise
        {
            get
            {
                return RadioStatusLte.Noise;
            }
        }

        public int LTE_RemNoise
        {
            get
            {
                return RadioStatusLte.Remnoise;
            }
        }

        public int LTE_RxErrors
        {
            get
            {
                return RadioStatusLte.Rxerrors;
            }
        }

        [DisplayText("PDB Temperature", float.NaN, 95, 1, MeasurementType.Temperature)]
        public double PDBTemperature { get; set; }        // (Celcius)

        /// <summary>
        /// Passes through the estimator's horizontal position accuracy unchanged. The vertical one
        /// below does the same.
        /// </summary>
        [DisplayText("Est.Horiz pos(m)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float EstimatorPosAccuracy_Horiz { get => EstimatorStatus.PosHorizAccuracy; }

        [DisplayText("Est.Vert pos(m)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public float EstimatorPosAccuracy_Vert { get => EstimatorStatus.PosVertAccuracy; }

        public static double
        ComputeFlightTimeToHome(
        double _UavAltitudeAbs,
        double _Airspeed,
        double _WindDirection,
        double _WindSpeed,
        double _BearingHome,
        double _DistanceHome)
        {
            try
            {
                // The standard-atmosphere model starts at 15 °C and drops 6.5 °C per 1000 m. The
                // pressure formula gives hPa, which is multiplied by 100 to get pascals before the
                // ideal-gas density with R = 287. At sea level this gives 101325 / (287 × 288) ≈
                // 1.226 kg/m³, so true airspeed is about equal to the input airspeed.
                double Temperature = 15 - (_UavAltitudeAbs * 0.0065f);
                double pressure_pascals = (1013.25 * Math.Pow(1.0 - 6.5 * _UavAltitudeAbs / 288150.0, 5.255));
                double atmospheric_density = pressure_pascals * 100 / (287 * (273 + Temperature));
                double true_airspeed = _Airspeed * Math.Sqrt(1.225 / atmospheric_density);
                // The wind direction is turned by 180 degrees and taken relative to the bearing
                // home. C# % keeps the sign, so angles can be negative, which sin and cos accept.
                double wince_py = (_WindDirection - 180) % 360;
                double wind_relative = (wince_py - _BearingHome) % 360;
                double sin_crab = Math.Sin(wind_relative * (Math.PI / 180)) * _WindSpeed;
                // When the crosswind component exceeds true airspeed, Math.Asin returns NaN rather
                // than throwing. That NaN flows into FlightTime and the method returns 0.
                double crab_angle = Math.Asin(sin_crab / true_airspeed) * (180 / Math.PI);
                double groundSpeed = true_airspeed * Math.Cos(crab_angle * Math.PI / 180) -
                                     _WindSpeed * Math.Cos(wind_relative * Math.PI / 180);
                // Returns distance divided by ground speed; for example, 1200 m at 20 m/s gives 60
                // s. A negative result is also clamped to 0.
                double FlightTime = _DistanceHome / groundSpeed;
                if (Double.IsNaN(FlightTime))
                    return 0;
                return FlightTime < 0 ? 0 : FlightTime;
            }
            catch
            {
                MainView.log.Error(string.Format(
                    "ComputeFlightTimeToHome: One of the parameters is NaN: {0} {1} {2} {3} {4} {5}", _UavAltitudeAbs,
                    _Airspeed, _WindDirection, _WindSpeed, _BearingHome, _DistanceHome));
                return 0;
            }
        }

        [DisplayText("Course to Home", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int CourseToHome
        {
            get
            {
                PointLatLngAlt home = new PointLatLngAlt(VehicleHomeLatLon);
                PointLatLngAlt uav = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitudeASL);
                // Returns 0 whenever the vehicle is disarmed. Otherwise it gives the rounded
                // bearing from the vehicle to home.
                if (!IsVehicleArmed) return 0;
                return (int) Math.Round(uav.GetBearing(home));
            }
        }
        [DisplayText("Time to Home (H:M:S)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string FlightTimeToHome
        {
            get
            {
                // Feeds ASL altitude, airspeed, wind, course and distance to home into the static
                // estimator. A disarmed vehicle always shows "00:00:00".
                double FlightTime = ComputeFlightTimeToHome(VehicleAltitudeASL, VehicleAirSpeed, WindDirection, WindSpeed,
                    CourseToHome, DistanceToHome);
                if (Double.IsNaN(FlightTime) || !IsVehicleArmed) return "00:00:00";
                TimeSpan ts = TimeSpan.FromSeconds(FlightTime);
                return (String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds));
            }
        }

        private PointLatLngAlt _movingbase = new PointLatLngAlt();
        public PointLatLngAlt MovingBase
        {
            get
            {
                return _movingbase;
            }
            set
            {
                // The instance is replaced only when a coordinate differs, so assigning equal
                // values keeps the existing object.
                if (_movingbase.Lat != value.Lat || _movingbase.Lng != value.Lng || _movingbase.Alt != value.Alt)
                    _movingbase = value;
            }
        }
        [DisplayText("Remaining Time (sec):", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int missionTimeLeft { get; set; } = 0;

        [DisplayText("Remaining Time (H:M:S):", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string missionTimeLeftHMS
        {
            get
            {
                // For example, 3725 s is formatted as "01:02:05". Days are not shown.
                TimeSpan ts = TimeSpan.FromSeconds(missionTimeLeft);
                return (String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds));                
            }
        }

        public UasFlightInformation FlightInformation = new UasFlightInformation { ArmingTimeUtc = 0, TakeoffTimeUtc = 0 };

        private int _flightTimeSec = 0;

        [DisplayText("Time in Air (sec)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public int timeInAir
        {
            get
            {
                // While armed, the time is recomputed on each read from the attitude boot time
                // minus the arming time, in milliseconds scaled to seconds. For example, 125000
                // and 5000 give 120 s. A second formula is tried when the first is negative. While
                // disarmed, the last computed value is returned unchanged.
                if (IsVehicleArmed)
                {
                    _flightTimeSec = (int)(((Attitude.TimeBootMs) - FlightInformation.ArmingTimeUtc) * 0.001);
                    if (_flightTimeSec < 0)
                        _flightTimeSec = (int)((Attitude.TimeBootMs - (FlightInformation.ArmingTimeUtc * 0.001)) * 0.001);
                    return _flightTimeSec;
                }
                else
                    return _flightTimeSec;
            }
        }

        [DisplayText("Time in Air (H:M:S)", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string timeInAirHMS
        {
            get
            {
                TimeSpan ts = TimeSpan.FromSeconds(timeInAir);
                return (String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds));
            }
        }

        public UasStorageInformation _storageInformation = new UasStorageInformation();
        [DisplayText("Storage Status", float.NaN, float.NaN, 2, MeasurementType.Voltage)]
        public string StorageInformation
        {
            get
            {
                // Reads "Unknown" until a storage message has set LastUpdate, and "no card" when
                // the status is Empty or no storage is reported. Otherwise the available capacity
                // is truncated to whole MB. "Failed" is reached only when StorageCount is neither
                // zero nor positive.
                if (_storageInformation.LastUpdate == DateTime.MinValue)
                {
                    return "Unknown";
                }
                else if (_storageInformation.Status == StorageStatus.Empty || _storageInformation.StorageCount == 0)
                {
                    return "no card";
                }
                else if (_storageInformation.StorageCount > 0)
                {
                    return ((int)_storageInformation.AvailableCapacity).ToString() + " MB";
                }
                return "Failed";
            }
        }
    }
}
