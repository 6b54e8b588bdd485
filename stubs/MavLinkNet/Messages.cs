// Stand-in for the MavLinkNet library: the MAVLink messages the program uses. Ids, CRC_EXTRA values,
// field types and wire order follow the public MAVLink definitions (common.xml); property names are
// the definitions' field names in PascalCase, as the program's code spells them.
using System.Runtime.InteropServices;

namespace MavLinkNet
{
    // HEARTBEAT
    [Msg(0, 50)]
    public class UasHeartbeat : UasMessage
    {
        public uint CustomMode { get; set; }
        public MavType Type { get; set; }
        public MavAutopilot Autopilot { get; set; }
        public UasModeFlag BaseMode { get; set; }
        public UasState SystemStatus { get; set; }
        public byte MavlinkVersion { get; set; } = 3;
    }

    // SYS_STATUS
    [Msg(1, 124)]
    public class UasSysStatus : UasMessage
    {
        public uint OnboardControlSensorsPresent { get; set; }
        public uint OnboardControlSensorsEnabled { get; set; }
        public uint OnboardControlSensorsHealth { get; set; }
        public ushort Load { get; set; }
        public ushort VoltageBattery { get; set; }
        public short CurrentBattery { get; set; }
        public ushort DropRateComm { get; set; }
        public ushort ErrorsComm { get; set; }
        public ushort ErrorsCount1 { get; set; }
        public ushort ErrorsCount2 { get; set; }
        public ushort ErrorsCount3 { get; set; }
        public ushort ErrorsCount4 { get; set; }
        public sbyte BatteryRemaining { get; set; }
        [Ext] public uint OnboardControlSensorsPresentExtended { get; set; }
        public uint OnboardControlSensorsEnabledExtended { get; set; }
        public uint OnboardControlSensorsHealthExtended { get; set; }
    }

    // PARAM_REQUEST_READ
    [Msg(20, 214)]
    public class UasParamRequestRead : UasMessage
    {
        public short ParamIndex { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Len(16)] public string ParamId { get; set; }
    }

    // PARAM_REQUEST_LIST
    [Msg(21, 159)]
    public class UasParamRequestList : UasMessage
    {
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // PARAM_VALUE
    [Msg(22, 220)]
    public class UasParamValue : UasMessage
    {
        public float ParamValue { get; set; }
        public ushort ParamCount { get; set; }
        public ushort ParamIndex { get; set; }
        [Len(16)] public string ParamId { get; set; }
        public MavParamType ParamType { get; set; }
    }

    // PARAM_SET
    [Msg(23, 168)]
    public class UasParamSet : UasMessage
    {
        public float ParamValue { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Len(16)] public string ParamId { get; set; }
        public MavParamType ParamType { get; set; }
    }

    // GPS_RAW_INT
    [Msg(24, 24)]
    public class UasGpsRawInt : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public ushort Eph { get; set; }
        public ushort Epv { get; set; }
        public ushort Vel { get; set; }
        public ushort Cog { get; set; }
        public byte FixType { get; set; }
        public byte SatellitesVisible { get; set; }
        [Ext] public int AltEllipsoid { get; set; }
        public uint HAcc { get; set; }
        public uint VAcc { get; set; }
        public uint VelAcc { get; set; }
        public uint HdgAcc { get; set; }
        public ushort Yaw { get; set; }
    }

    // SCALED_IMU
    [Msg(26, 170)]
    public class UasScaledImu : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
        public short Xgyro { get; set; }
        public short Ygyro { get; set; }
        public short Zgyro { get; set; }
        public short Xmag { get; set; }
        public short Ymag { get; set; }
        public short Zmag { get; set; }
        [Ext] public short Temperature { get; set; }
    }

    // RAW_IMU
    [Msg(27, 144)]
    public class UasRawImu : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
        public short Xgyro { get; set; }
        public short Ygyro { get; set; }
        public short Zgyro { get; set; }
        public short Xmag { get; set; }
        public short Ymag { get; set; }
        public short Zmag { get; set; }
        [Ext] public byte Id { get; set; }
        public short Temperature { get; set; }
    }

    // SCALED_PRESSURE
    [Msg(29, 115)]
    public class UasScaledPressure : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float PressAbs { get; set; }
        public float PressDiff { get; set; }
        public short Temperature { get; set; }
        [Ext] public short TemperaturePressDiff { get; set; }
    }

    // ATTITUDE
    [Msg(30, 39)]
    public class UasAttitude : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float Roll { get; set; }
        public float Pitch { get; set; }
        public float Yaw { get; set; }
        public float Rollspeed { get; set; }
        public float Pitchspeed { get; set; }
        public float Yawspeed { get; set; }
    }

    // LOCAL_POSITION_NED
    [Msg(32, 185)]
    public class UasLocalPositionNed : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Vx { get; set; }
        public float Vy { get; set; }
        public float Vz { get; set; }
    }

    // GLOBAL_POSITION_INT
    [Msg(33, 104)]
    public class UasGlobalPositionInt : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public int RelativeAlt { get; set; }
        public short Vx { get; set; }
        public short Vy { get; set; }
        public short Vz { get; set; }
        public ushort Hdg { get; set; }
    }

    // MISSION_ITEM
    [Msg(39, 254)]
    public class UasMissionItem : UasMessage
    {
        public float Param1 { get; set; }
        public float Param2 { get; set; }
        public float Param3 { get; set; }
        public float Param4 { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public ushort Seq { get; set; }
        [Wire(typeof(ushort))] public MavCmd Command { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        public MavFrame Frame { get; set; }
        public byte Current { get; set; }
        public byte Autocontinue { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
    }

    // MISSION_REQUEST
    [Msg(40, 230)]
    public class UasMissionRequest : UasMessage
    {
        public ushort Seq { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
    }

    // MISSION_SET_CURRENT
    [Msg(41, 28)]
    public class UasMissionSetCurrent : UasMessage
    {
        public ushort Seq { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // MISSION_CURRENT
    [Msg(42, 28)]
    public class UasMissionCurrent : UasMessage
    {
        public ushort Seq { get; set; }
        [Ext] public ushort Total { get; set; }
        public byte MissionState { get; set; }
        public byte MissionMode { get; set; }
        public uint MissionId { get; set; }
        public uint FenceId { get; set; }
        public uint RallyPointsId { get; set; }
    }

    // MISSION_REQUEST_LIST
    [Msg(43, 132)]
    public class UasMissionRequestList : UasMessage
    {
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
    }

    // MISSION_COUNT
    [Msg(44, 221)]
    public class UasMissionCount : UasMessage
    {
        public ushort Count { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
        public uint OpaqueId { get; set; }
    }

    // MISSION_ACK
    [Msg(47, 153)]
    public class UasMissionAck : UasMessage
    {
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        public MavMissionResult Type { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
        public uint OpaqueId { get; set; }
    }

    // MISSION_REQUEST_INT
    [Msg(51, 196)]
    public class UasMissionRequestInt : UasMessage
    {
        public ushort Seq { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
    }

    // NAV_CONTROLLER_OUTPUT
    [Msg(62, 183)]
    public class UasNavControllerOutput : UasMessage
    {
        public float NavRoll { get; set; }
        public float NavPitch { get; set; }
        public float AltError { get; set; }
        public float AspdError { get; set; }
        public float XtrackError { get; set; }
        public short NavBearing { get; set; }
        public short TargetBearing { get; set; }
        public ushort WpDist { get; set; }
    }

    // RC_CHANNELS
    [Msg(65, 118)]
    public class UasRcChannels : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public ushort Chan1Raw { get; set; }
        public ushort Chan2Raw { get; set; }
        public ushort Chan3Raw { get; set; }
        public ushort Chan4Raw { get; set; }
        public ushort Chan5Raw { get; set; }
        public ushort Chan6Raw { get; set; }
        public ushort Chan7Raw { get; set; }
        public ushort Chan8Raw { get; set; }
        public ushort Chan9Raw { get; set; }
        public ushort Chan10Raw { get; set; }
        public ushort Chan11Raw { get; set; }
        public ushort Chan12Raw { get; set; }
        public ushort Chan13Raw { get; set; }
        public ushort Chan14Raw { get; set; }
        public ushort Chan15Raw { get; set; }
        public ushort Chan16Raw { get; set; }
        public ushort Chan17Raw { get; set; }
        public ushort Chan18Raw { get; set; }
        public byte Chancount { get; set; }
        public byte Rssi { get; set; }
    }

    // RC_CHANNELS_OVERRIDE
    [Msg(70, 124)]
    public class UasRcChannelsOverride : UasMessage
    {
        public ushort Chan1Raw { get; set; }
        public ushort Chan2Raw { get; set; }
        public ushort Chan3Raw { get; set; }
        public ushort Chan4Raw { get; set; }
        public ushort Chan5Raw { get; set; }
        public ushort Chan6Raw { get; set; }
        public ushort Chan7Raw { get; set; }
        public ushort Chan8Raw { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Ext] public ushort Chan9Raw { get; set; }
        public ushort Chan10Raw { get; set; }
        public ushort Chan11Raw { get; set; }
        public ushort Chan12Raw { get; set; }
        public ushort Chan13Raw { get; set; }
        public ushort Chan14Raw { get; set; }
        public ushort Chan15Raw { get; set; }
        public ushort Chan16Raw { get; set; }
        public ushort Chan17Raw { get; set; }
        public ushort Chan18Raw { get; set; }
    }

    // MISSION_ITEM_INT
    [Msg(73, 38)]
    public class UasMissionItemInt : UasMessage
    {
        public float Param1 { get; set; }
        public float Param2 { get; set; }
        public float Param3 { get; set; }
        public float Param4 { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public float Z { get; set; }
        public ushort Seq { get; set; }
        [Wire(typeof(ushort))] public MavCmd Command { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        public MavFrame Frame { get; set; }
        public byte Current { get; set; }
        public byte Autocontinue { get; set; }
        [Ext] public MavMissionType MissionType { get; set; }
    }

    // VFR_HUD
    [Msg(74, 20)]
    public class UasVfrHud : UasMessage
    {
        public float Airspeed { get; set; }
        public float Groundspeed { get; set; }
        public float Alt { get; set; }
        public float Climb { get; set; }
        public short Heading { get; set; }
        public ushort Throttle { get; set; }
    }

    // COMMAND_LONG
    [Msg(76, 152)]
    public class UasCommandLong : UasMessage
    {
        public float Param1 { get; set; }
        public float Param2 { get; set; }
        public float Param3 { get; set; }
        public float Param4 { get; set; }
        public float Param5 { get; set; }
        public float Param6 { get; set; }
        public float Param7 { get; set; }
        [Wire(typeof(ushort))] public MavCmd Command { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        public byte Confirmation { get; set; }
    }

    // COMMAND_ACK
    [Msg(77, 143)]
    public class UasCommandAck : UasMessage
    {
        [Wire(typeof(ushort))] public MavCmd Command { get; set; }
        public MavResult Result { get; set; }
        [Ext] public byte Progress { get; set; }
        public int ResultParam2 { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // ATTITUDE_TARGET
    [Msg(83, 22)]
    public class UasAttitudeTarget : UasMessage
    {
        public uint TimeBootMs { get; set; }
        [Len(4)] public float[] Q { get; set; }
        public float BodyRollRate { get; set; }
        public float BodyPitchRate { get; set; }
        public float BodyYawRate { get; set; }
        public float Thrust { get; set; }
        public byte TypeMask { get; set; }
    }

    // POSITION_TARGET_LOCAL_NED
    [Msg(85, 140)]
    public class UasPositionTargetLocalNed : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Vx { get; set; }
        public float Vy { get; set; }
        public float Vz { get; set; }
        public float Afx { get; set; }
        public float Afy { get; set; }
        public float Afz { get; set; }
        public float Yaw { get; set; }
        public float YawRate { get; set; }
        public ushort TypeMask { get; set; }
        public byte CoordinateFrame { get; set; }
    }

    // POSITION_TARGET_GLOBAL_INT
    [Msg(87, 150)]
    public class UasPositionTargetGlobalInt : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public int LatInt { get; set; }
        public int LonInt { get; set; }
        public float Alt { get; set; }
        public float Vx { get; set; }
        public float Vy { get; set; }
        public float Vz { get; set; }
        public float Afx { get; set; }
        public float Afy { get; set; }
        public float Afz { get; set; }
        public float Yaw { get; set; }
        public float YawRate { get; set; }
        public ushort TypeMask { get; set; }
        public byte CoordinateFrame { get; set; }
    }

    // HIL_STATE
    [Msg(90, 183)]
    public class UasHilState : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float Roll { get; set; }
        public float Pitch { get; set; }
        public float Yaw { get; set; }
        public float Rollspeed { get; set; }
        public float Pitchspeed { get; set; }
        public float Yawspeed { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public short Vx { get; set; }
        public short Vy { get; set; }
        public short Vz { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
    }

    // HIGHRES_IMU
    [Msg(105, 93)]
    public class UasHighresImu : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float Xacc { get; set; }
        public float Yacc { get; set; }
        public float Zacc { get; set; }
        public float Xgyro { get; set; }
        public float Ygyro { get; set; }
        public float Zgyro { get; set; }
        public float Xmag { get; set; }
        public float Ymag { get; set; }
        public float Zmag { get; set; }
        public float AbsPressure { get; set; }
        public float DiffPressure { get; set; }
        public float PressureAlt { get; set; }
        public float Temperature { get; set; }
        public ushort FieldsUpdated { get; set; }
        [Ext] public byte Id { get; set; }
    }

    // RADIO_STATUS
    [Msg(109, 185)]
    public class UasRadioStatus : UasMessage
    {
        public ushort Rxerrors { get; set; }
        public ushort Fixed { get; set; }
        public byte Rssi { get; set; }
        public byte Remrssi { get; set; }
        public byte Txbuf { get; set; }
        public byte Noise { get; set; }
        public byte Remnoise { get; set; }
    }

    // HIL_GPS
    [Msg(113, 124)]
    public class UasHilGps : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public ushort Eph { get; set; }
        public ushort Epv { get; set; }
        public ushort Vel { get; set; }
        public short Vn { get; set; }
        public short Ve { get; set; }
        public short Vd { get; set; }
        public ushort Cog { get; set; }
        public byte FixType { get; set; }
        public byte SatellitesVisible { get; set; }
        [Ext] public byte Id { get; set; }
        public ushort Yaw { get; set; }
    }

    // HIL_STATE_QUATERNION
    [Msg(115, 4)]
    public class UasHilStateQuaternion : UasMessage
    {
        public ulong TimeUsec { get; set; }
        [Len(4)] public float[] AttitudeQuaternion { get; set; }
        public float Rollspeed { get; set; }
        public float Pitchspeed { get; set; }
        public float Yawspeed { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public short Vx { get; set; }
        public short Vy { get; set; }
        public short Vz { get; set; }
        public ushort IndAirspeed { get; set; }
        public ushort TrueAirspeed { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
    }

    // SCALED_IMU2
    [Msg(116, 76)]
    public class UasScaledImu2 : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
        public short Xgyro { get; set; }
        public short Ygyro { get; set; }
        public short Zgyro { get; set; }
        public short Xmag { get; set; }
        public short Ymag { get; set; }
        public short Zmag { get; set; }
        [Ext] public short Temperature { get; set; }
    }

    // LOG_REQUEST_LIST
    [Msg(117, 128)]
    public class UasLogRequestList : UasMessage
    {
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // LOG_ENTRY
    [Msg(118, 56)]
    public class UasLogEntry : UasMessage
    {
        public uint TimeUtc { get; set; }
        public uint Size { get; set; }
        public ushort Id { get; set; }
        public ushort NumLogs { get; set; }
        public ushort LastLogNum { get; set; }
    }

    // LOG_REQUEST_DATA
    [Msg(119, 116)]
    public class UasLogRequestData : UasMessage
    {
        public uint Ofs { get; set; }
        public uint Count { get; set; }
        public ushort Id { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // LOG_DATA
    [Msg(120, 134)]
    public class UasLogData : UasMessage
    {
        public uint Ofs { get; set; }
        public ushort Id { get; set; }
        public byte Count { get; set; }
        [Len(90)] public byte[] Data { get; set; }
    }

    // LOG_ERASE
    [Msg(121, 237)]
    public class UasLogErase : UasMessage
    {
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // LOG_REQUEST_END
    [Msg(122, 203)]
    public class UasLogRequestEnd : UasMessage
    {
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
    }

    // GPS2_RAW
    [Msg(124, 87)]
    public class UasGps2Raw : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public uint DgpsAge { get; set; }
        public ushort Eph { get; set; }
        public ushort Epv { get; set; }
        public ushort Vel { get; set; }
        public ushort Cog { get; set; }
        public byte FixType { get; set; }
        public byte SatellitesVisible { get; set; }
        public byte DgpsNumch { get; set; }
        [Ext] public ushort Yaw { get; set; }
        public int AltEllipsoid { get; set; }
        public uint HAcc { get; set; }
        public uint VAcc { get; set; }
        public uint VelAcc { get; set; }
        public uint HdgAcc { get; set; }
    }

    // SCALED_IMU3
    [Msg(129, 46)]
    public class UasScaledImu3 : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public short Xacc { get; set; }
        public short Yacc { get; set; }
        public short Zacc { get; set; }
        public short Xgyro { get; set; }
        public short Ygyro { get; set; }
        public short Zgyro { get; set; }
        public short Xmag { get; set; }
        public short Ymag { get; set; }
        public short Zmag { get; set; }
        [Ext] public short Temperature { get; set; }
    }

    // DISTANCE_SENSOR
    [Msg(132, 85)]
    public class UasDistanceSensor : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public ushort MinDistance { get; set; }
        public ushort MaxDistance { get; set; }
        public ushort CurrentDistance { get; set; }
        public byte Type { get; set; }
        public byte Id { get; set; }
        public byte Orientation { get; set; }
        public byte Covariance { get; set; }
        [Ext] public float HorizontalFov { get; set; }
        public float VerticalFov { get; set; }
        [Len(4)] public float[] Quaternion { get; set; }
        public byte SignalQuality { get; set; }
    }

    // ACTUATOR_CONTROL_TARGET
    [Msg(140, 181)]
    public class UasActuatorControlTarget : UasMessage
    {
        public ulong TimeUsec { get; set; }
        [Len(8)] public float[] Controls { get; set; }
        public byte GroupMlx { get; set; }
    }

    // ALTITUDE
    [Msg(141, 47)]
    public class UasAltitude : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float AltitudeMonotonic { get; set; }
        public float AltitudeAmsl { get; set; }
        public float AltitudeLocal { get; set; }
        public float AltitudeRelative { get; set; }
        public float AltitudeTerrain { get; set; }
        public float BottomClearance { get; set; }
    }

    // BATTERY_STATUS
    [Msg(147, 154)]
    public class UasBatteryStatus : UasMessage
    {
        public int CurrentConsumed { get; set; }
        public int EnergyConsumed { get; set; }
        public short Temperature { get; set; }
        [Len(10)] public ushort[] Voltages { get; set; }
        public short CurrentBattery { get; set; }
        public byte Id { get; set; }
        public byte BatteryFunction { get; set; }
        public byte Type { get; set; }
        public sbyte BatteryRemaining { get; set; }
        [Ext] public int TimeRemaining { get; set; }
        public byte ChargeState { get; set; }
        [Len(4)] public ushort[] VoltagesExt { get; set; }
        public byte Mode { get; set; }
        public uint FaultBitmask { get; set; }
    }

    // ESTIMATOR_STATUS
    [Msg(230, 163)]
    public class UasEstimatorStatus : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float VelRatio { get; set; }
        public float PosHorizRatio { get; set; }
        public float PosVertRatio { get; set; }
        public float MagRatio { get; set; }
        public float HaglRatio { get; set; }
        public float TasRatio { get; set; }
        public float PosHorizAccuracy { get; set; }
        public float PosVertAccuracy { get; set; }
        public ushort Flags { get; set; }
    }

    // WIND_COV
    [Msg(231, 105)]
    public class UasWindCov : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float WindX { get; set; }
        public float WindY { get; set; }
        public float WindZ { get; set; }
        public float VarHoriz { get; set; }
        public float VarVert { get; set; }
        public float WindAlt { get; set; }
        public float HorizAccuracy { get; set; }
        public float VertAccuracy { get; set; }
    }

    // VIBRATION
    [Msg(241, 90)]
    public class UasVibration : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float VibrationX { get; set; }
        public float VibrationY { get; set; }
        public float VibrationZ { get; set; }
        public uint Clipping0 { get; set; }
        public uint Clipping1 { get; set; }
        public uint Clipping2 { get; set; }
    }

    // HOME_POSITION
    [Msg(242, 104)]
    public class UasHomePosition : UasMessage
    {
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Altitude { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        [Len(4)] public float[] Q { get; set; }
        public float ApproachX { get; set; }
        public float ApproachY { get; set; }
        public float ApproachZ { get; set; }
        [Ext] public ulong TimeUsec { get; set; }
    }

    // EXTENDED_SYS_STATE
    [Msg(245, 130)]
    public class UasExtendedSysState : UasMessage
    {
        public byte VtolState { get; set; }
        public byte LandedState { get; set; }
    }

    // ADSB_VEHICLE
    [Msg(246, 184)]
    public class UasAdsbVehicle : UasMessage
    {
        public uint IcaoAddress { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Altitude { get; set; }
        public ushort Heading { get; set; }
        public ushort HorVelocity { get; set; }
        public short VerVelocity { get; set; }
        public ushort Flags { get; set; }
        public ushort Squawk { get; set; }
        public byte AltitudeType { get; set; }
        [Len(9)] public string Callsign { get; set; }
        public byte EmitterType { get; set; }
        public byte Tslc { get; set; }
    }

    // V2_EXTENSION
    [Msg(248, 8)]
    public class UasV2Extension : UasMessage
    {
        public ushort MessageType { get; set; }
        public byte TargetNetwork { get; set; }
        public byte TargetSystem { get; set; }
        public byte TargetComponent { get; set; }
        [Len(249)] public byte[] Payload { get; set; }

        // The program reads V2_EXTENSION payloads as sub-reports of its gimbal camera. Their layout is
        // this stand-in's own: packed little-endian structs from payload byte 0, told apart by
        // MessageType values from the range MAVLink leaves to local use (32768 and up).
        public const ushort SysReportType = 32768, LosReportType = 32769, GndCrsReportType = 32770;

        public enum nvTripMode : byte
        {
            nv_TRIPMODE_STOW, nv_TRIPMODE_PILOT, nv_TRIPMODE_RETR, nv_TRIPMODE_RETRLOCK, nv_TRIPMODE_OBSERVE,
            nv_TRIPMODE_GRR, nv_TRIPMODE_HOLD, nv_TRIPMODE_PTC, nv_TRIPMODE_LPOINT, nv_TRIPMODE_GPOINT,
            nv_TRIPMODE_TARGET, nv_TRIPMODE_EPR, nv_TRIPMODE_BIT, nv_TRIPMODE_NADIR
        }

        /// <summary>Gimbal attitude (degrees), field of view, trip mode (nvTripMode) and states.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SysReport
        {
            public float Roll, Pitch, Fov;
            public byte Mode, RecState, SensorState, TrackerStatus;
        }

        /// <summary>A point on the camera's line of sight.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LosReport { public float Lat, Lon, Alt; }

        /// <summary>Where the line of sight crosses the ground.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GndCrsReport { public float Lat, Lon, Alt; }

        /// <summary>The payload read as one of the report structs.</summary>
        public T ReadReport<T>() where T : struct
        {
            GCHandle handle = GCHandle.Alloc(Payload ?? new byte[249], GCHandleType.Pinned);
            try { return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T)); }
            finally { handle.Free(); }
        }
    }

    // DEBUG_VECT
    [Msg(250, 49)]
    public class UasDebugVect : UasMessage
    {
        public ulong TimeUsec { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        [Len(10)] public string Name { get; set; }
    }

    // STATUSTEXT
    [Msg(253, 83)]
    public class UasStatustext : UasMessage
    {
        public MavSeverity Severity { get; set; }
        [Len(50)] public string Text { get; set; }
        [Ext] public ushort Id { get; set; }
        public byte ChunkSeq { get; set; }
    }

    // STORAGE_INFORMATION
    [Msg(261, 179)]
    public class UasStorageInformation : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float TotalCapacity { get; set; }
        public float UsedCapacity { get; set; }
        public float AvailableCapacity { get; set; }
        public float ReadSpeed { get; set; }
        public float WriteSpeed { get; set; }
        public byte StorageId { get; set; }
        public byte StorageCount { get; set; }
        public StorageStatus Status { get; set; }
        [Ext] public byte Type { get; set; }
        [Len(32)] public string Name { get; set; }
        public byte StorageUsage { get; set; }
    }

    // CAMERA_IMAGE_CAPTURED
    [Msg(263, 133)]
    public class UasCameraImageCaptured : UasMessage
    {
        public ulong TimeUtc { get; set; }
        public uint TimeBootMs { get; set; }
        public int Lat { get; set; }
        public int Lon { get; set; }
        public int Alt { get; set; }
        public int RelativeAlt { get; set; }
        [Len(4)] public float[] Q { get; set; }
        public int ImageIndex { get; set; }
        public byte CameraId { get; set; }
        public sbyte CaptureResult { get; set; }
        [Len(205)] public string FileUrl { get; set; }
    }

    // FLIGHT_INFORMATION
    [Msg(264, 49)]
    public class UasFlightInformation : UasMessage
    {
        public ulong ArmingTimeUtc { get; set; }
        public ulong TakeoffTimeUtc { get; set; }
        public ulong FlightUuid { get; set; }
        public uint TimeBootMs { get; set; }
        [Ext] public uint LandingTime { get; set; }
    }

    // MOUNT_ORIENTATION
    [Msg(265, 26)]
    public class UasMountOrientation : UasMessage
    {
        public uint TimeBootMs { get; set; }
        public float Roll { get; set; }
        public float Pitch { get; set; }
        public float Yaw { get; set; }
        [Ext] public float YawAbsolute { get; set; }
    }
}
