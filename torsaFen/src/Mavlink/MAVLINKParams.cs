/*
 * MAVLink enumeration values the station reads by name: the SYS_STATUS sensor bits that
 * MAVSensors decodes and the GPS fix type the map warns on (values of the public MAVLink
 * definition, common.xml).
 */
namespace torsaFen.Mavlink
{
    public static class MAVLINKParams
    {
        /// <summary>MAV_SYS_STATUS_SENSOR: one bit per sensor or subsystem.</summary>
        public enum MAV_SYS_STATUS_SENSOR : uint
        {
            GYRO_3D = 1,
            _3D_ACCEL = 2,
            _3D_MAG = 4,
            ABSOLUTE_PRESSURE = 8,
            DIFFERENTIAL_PRESSURE = 16,
            GPS = 32,
            OPTICAL_FLOW = 64,
            VISION_POSITION = 128,
            LASER_POSITION = 256,
            EXTERNAL_GROUND_TRUTH = 512,
            ANGULAR_RATE_CONTROL = 1024,
            ATTITUDE_STABILIZATION = 2048,
            YAW_POSITION = 4096,
            Z_ALTITUDE_CONTROL = 8192,
            XY_POSITION_CONTROL = 16384,
            MOTOR_OUTPUTS = 32768,
            RC_RECEIVER = 65536,
            _3D_GYRO2 = 131072,
            _3D_ACCEL2 = 262144,
            _3D_MAG2 = 524288,
            GEOFENCE = 1048576,
            AHRS = 2097152,
            TERRAIN = 4194304,
            REVERSE_MOTOR = 8388608,
            LOGGING = 16777216,
            BATT = 33554432,
            PREARM_CHECK = 268435456
        }
    }

    /// <summary>GPS_FIX_TYPE</summary>
    public enum GpsFixType : byte
    {
        GPS_FIX_TYPE_3D_FIX = 3
    }
}
