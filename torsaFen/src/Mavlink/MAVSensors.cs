/*
 * Decodes a 32-bit sensor status word into one boolean per sensor or subsystem. SetValue replaces
 * the bit array with the bits of the given value, index 0 being its least significant bit. Each
 * property turns its MAV_SYS_STATUS_SENSOR flag into a bit index with ConvertValuetoBitmaskOffset
 * and reads that bit. Until SetValue is called, every property reads false.
 */
using System.Collections;

namespace torsaFen.Mavlink
{
    class MAVSensors
    {
        /// <summary>
        /// Starts with all 32 bits false, so the properties report false before the first SetValue.
        /// </summary>
        private BitArray bitArray = new BitArray(32);//32 bit number

        public MAVSensors() { }

        //bit by bit
        public bool gyro                { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.GYRO_3D)]; } }
        /// <summary>
        /// A property is true when the flag's bit is set in the last value passed to SetValue; the
        /// meaning of the word (present, enabled or healthy) depends on which field the caller
        /// passes.
        /// </summary>
        public bool accelerometer       { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR._3D_ACCEL)]; } }
        public bool compass             { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR._3D_MAG)]; } }
        public bool barometer           { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.ABSOLUTE_PRESSURE)]; } }
        public bool differential_pressure { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.DIFFERENTIAL_PRESSURE)]; } }
        public bool gps                 { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.GPS)]; } }
        public bool optical_flow        { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.OPTICAL_FLOW)]; } }
        public bool VISION_POSITION     { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.VISION_POSITION)]; } }
        public bool LASER_POSITION      { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.LASER_POSITION)]; } }
        public bool GROUND_TRUTH        { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.EXTERNAL_GROUND_TRUTH)]; } }
        public bool rate_control        { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.ANGULAR_RATE_CONTROL)]; } }
        public bool attitude_stabilization  { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.ATTITUDE_STABILIZATION)]; } }
        public bool yaw_position        { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.YAW_POSITION)]; } }
        public bool altitude_control    { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.Z_ALTITUDE_CONTROL)]; } }
        public bool xy_position_control { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.XY_POSITION_CONTROL)]; } }
        public bool motor_control       { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.MOTOR_OUTPUTS)]; } }
        public bool rc_receiver         { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.RC_RECEIVER)]; } }
        public bool gyro2               { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR._3D_GYRO2)]; } }
        public bool accel2              { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR._3D_ACCEL2)]; } }
        public bool mag2                { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR._3D_MAG2)]; } }
        public bool geofence            { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.GEOFENCE)]; } }
        public bool ahrs                { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.AHRS)]; } }
        public bool terrain             { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.TERRAIN)]; } }
        public bool revthrottle          { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.REVERSE_MOTOR)]; } }
        public bool logging             { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.LOGGING)]; } }
        public bool PrearmCheck         { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.PREARM_CHECK)]; } }
        public bool Battery             { get { return bitArray[ConvertValuetoBitmaskOffset((int)MAVLINKParams.MAV_SYS_STATUS_SENSOR.BATT)]; } }




        /// <summary>
        /// Finds the bit position of a single-bit flag by comparing it with 1 &lt;&lt; i for i from
        /// 0 to 31. For example, 16 matches at i = 4.
        /// </summary>
        int ConvertValuetoBitmaskOffset(int input)
        {
            int value = 0;
            for (int i = 0; i < 32; i++)
            {
                value = (1 << i);
                if (input == value)
                    return i;
            }

            // Any input that is not exactly one set bit, such as 0 or 6, maps to offset 0, so the
            // property reads bit 0.
            return 0;
        }

        public void SetValue(uint value)
        {
            // The cast to int keeps the bit pattern; BitArray places bit 0 of that int at index 0,
            // so a value of 16 sets only index 4.
            bitArray = new BitArray(new int[] { (int)value });
        }

    }
}
