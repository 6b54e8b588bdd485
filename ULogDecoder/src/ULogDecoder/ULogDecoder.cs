using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;

namespace ULogDecoder
{
    public enum ULOG_MESSAGE_TYPE
    {
        FORMAT = 70,
        DATA = 68,
        INFO = 73,
        PARAMETER = 80,
        ADD_LOGGED_MSG = 65,
        REMOVE_LOGGED_MSG = 82,
        SYNC = 83,
        DROPOUT = 79,
        LOGGING = 76
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 16)]
    struct ULog_file_header
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public char[] file_magic; //7
        public char version;
        public ulong time_stamp;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 40)]
    struct ULog_message_b
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] compat_flags; //8
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] incompat_flags; //8
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public char[] appended_offsets; //24
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 3)]
    struct ULog_message_header
    {
        public UInt16 msg_size;
        public char msg_type;
    }


    struct ULog_message_f
    {
        //'F' = format of a message, subscription (see below)
        public char[] format;
    }

    struct ULog_message_l
    {
        //'L' = printf string logging
        public char log_level;
        public UInt64 timestamp;
        public char[] message;
    }

    struct ULog_message_i
    {
        //'I' = information
        public char key_len;
        public char[] key;
        public char[] value;
    }

    struct ULog_message_p
    {
        public char key_len;
        public char[] key;
        public float value;
    }

    struct ULog_message_a
    {
        //subscription
        public char multi_id;
        public UInt16 msg_id;
        public char[] message_name;
    }

    struct ULog_message_d
    {
        public UInt16 msg_id;
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 80)]
    public struct ULog_input_rc
    {
        public UInt64 timestamp;
        public UInt64 timestamp_last_signal;
        public UInt32 channel_count;
        public Int32 rssi;
        public UInt16 rc_lost_frame_count;
        public UInt16 rc_total_frame_count;
        public UInt16 rc_ppm_frame_length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public UInt16[] values;
        [MarshalAs(UnmanagedType.U1)] public bool rc_failsafe;
        [MarshalAs(UnmanagedType.U1)] public bool rc_lost;
        public byte input_source;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] _padding0; //3
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 48)]
    public struct ULog_sensor_combined
    {
        public UInt64 timestamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] gyro_rad;
        public UInt32 gyro_integral_dt;
        public Int32 accelerometer_timestamp_relative;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] accelerometer_m_s2;
        public UInt32 accelerometer_integral_dt;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] _padding0; //4
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 72)]
    public struct ULog_vehicle_global_position
    {
        public UInt64 timestamp;
        public double lat;
        public double lon;
        public float alt;
        public float delta_alt;
        public float vel_n;
        public float vel_e;
        public float vel_d;
        public float yaw;
        public float eph;
        public float epv;
        public float terrain_alt;
        public byte lat_lon_reset_counter;
        public byte alt_reset_counter;
        [MarshalAs(UnmanagedType.U1)] public bool terrain_alt_valid;
        [MarshalAs(UnmanagedType.U1)] public bool dead_reckoning;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 88)]
    public struct ULog_vehicle_status
    {
        public UInt64 timestamp;
        public UInt32 onboard_control_sensors_present;
        public UInt32 onboard_control_sensors_enabled;
        public UInt32 onboard_control_sensors_health;
        public byte nav_state;
        public byte arming_state;
        public byte hil_state;
        [MarshalAs(UnmanagedType.U1)] public bool failsafe;
        public byte system_type;
        public byte system_id;
        public byte component_id;
        [MarshalAs(UnmanagedType.U1)] public bool is_rotary_wing;
        [MarshalAs(UnmanagedType.U1)] public bool is_vtol;
        [MarshalAs(UnmanagedType.U1)] public bool vtol_fw_permanent_stab;
        [MarshalAs(UnmanagedType.U1)] public bool in_transition_mode;
        [MarshalAs(UnmanagedType.U1)] public bool in_transition_to_fw;
        [MarshalAs(UnmanagedType.U1)] public bool rc_signal_lost;
        public byte rc_input_mode;
        [MarshalAs(UnmanagedType.U1)] public bool data_link_lost;
        [MarshalAs(UnmanagedType.U1)] public bool high_latency_data_link_active;
        public byte data_link_lost_counter;
        [MarshalAs(UnmanagedType.U1)] public bool engine_failure;
        [MarshalAs(UnmanagedType.U1)] public bool mission_failure;
        public byte _padding0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 168)]
    public struct ULog_ekf2_innovations
    {
        public UInt64 timestamp; // microseconds since system start
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public float[] vel_pos_innov; // [m,m,m/s,m/s,m/s]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] mag_innov; // [gauss]
        public float heading_innov; // [rad] heading measurement innovation
        public float airspeed_innov; // [m/s]
        public float beta_innov; // [rad]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] flow_innov; // [rad]
        public float hagl_innov; // innovation of the last terrain estimate measurement [m]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public float[] vel_pos_innov_var; //  innovation variance [m,m,m/s,m/s,m/s].
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] mag_innov_var; // [gauss^2]
        public float heading_innov_var; // [rad^2]
        public float airspeed_innov_var; // [m/s^2]
        public float beta_innov_var; // [rad^2]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] flow_innov_var; // [rad^2]
        public float hagl_innov_var; // innovation of the last terrain estimate variance [m^2]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] output_tracking_error; // [rad,rad,m] attitude and position output complementary filter tracking error
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] drag_innov;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] drag_innov_var;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] aux_vel_innov; // horizontal external velocity observation innovation (m/sec)

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] _padding0; //4
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 48)]
    public struct ULog_vehicle_attitude_s
    {
        public UInt64 timestamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q; // 1: quaternion describing rotation from NED earth/local frame (x forward-y right-z down) to XYZ body frame
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] delta_q_reset; /**< change in quaternion from last measurement to rotate the  */
        public byte quat_reset_counter; /* Quaternion reset counter, incremented every time we change the attitude (e.g. yaw reset) */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public byte[] _padding0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 64)]
    public struct ULog_vehicle_attitude_setpoint_s
    {
        public UInt64 timestamp; /**< in microseconds since system start, is set whenever the writing thread stores a new setpoint. */

        public float roll_body; /**< Setpoint in roll [-pi,pi] from offboard control process */
        public float pitch_body; /**< Setpoint in pitch [-pi,pi] from offboard control process */
        public float yaw_body; /**< Setpoint in yaw [-pi,pi) from offboard control process */
        public float yaw_sp_move_rate; /**< rate of yaw setpoint movement [rad/s] */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q_d; /**< Attitude rotation quaternion */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] thrust_body; /**< Normalized thrust */

        [MarshalAs(UnmanagedType.U1)] public bool q_d_valid;
        [MarshalAs(UnmanagedType.U1)] public bool roll_reset_integral; /**< Reset roll integral part (navigation logic change) */
        [MarshalAs(UnmanagedType.U1)] public bool pitch_reset_integral; /**< Reset pitch integral part (navigation logic change) */
        [MarshalAs(UnmanagedType.U1)] public bool yaw_reset_integral; /**< Reset yaw integral part (navigation logic change) */
        [MarshalAs(UnmanagedType.U1)] public bool fw_control_yaw; /**< The control in yaw is handed over to the fixed wing attitude controller  */
        public byte apply_flaps; /* Flap mode used in the current control loop */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] _padding0; //6
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 64)]
    public struct ULog_camera_capture
    {
        public UInt64 timestamp; /**< in microseconds since system start */
        public UInt64 timestamp_utc; /**< utc time of capture occurrence without leap seconds */
        public double lat; /**< [deg] Latitude in WGS84 coordinates taken at first capture message */
        public double lon; /**< [deg] Longitude in WGS84 coordinates taken at first capture message */
        public UInt32 seq; /**< monotonically incrementing sequence number of the captured images */
        public float alt; /**< [m] Altitude AMSL (m) taken at first capture message */
        public float ground_distance; /* [m] Distance to ground (m) taken at first capture message */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q; /* Quaternion from body frame to earth frame taken at first capture message. First value is set to NAN when not available. */
        public byte result; /**< 1 if camera capture successful, 0 if failed */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] _padding0; /* padding bytes */
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct ULog_camera_trigger
    {
        public UInt64 timestamp; /**< timestamp of trigger signal at CAM_TRIG pin (microseconds from system start) */
        public UInt64 timestamp_utc; /**< UTC time of trigger signal without leap seconds */
        public UInt32 seq; /* sequence number (used to detect lost messages) */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] _padding0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct ULog_camera_trigger_secondary
    {
        public UInt64 timestamp;        /**< timestamp of trigger signal at CAM_TRIG_2 pin (microseconds from system start) */
        public UInt64 timestamp_utc;    /**< UTC time of trigger signal without leap seconds */
        public UInt32 seq;              /* sequence number (used to detect lost messages) */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] _padding0;        
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct ULog_vehicle_magnetometer
    {
        public UInt64 timestamp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] magnetometer_ga; 	/**< Body frame magnetic field X, Y, Z axis in Gauss  */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] _padding0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct ULog_vehicle_air_data
    {
        public UInt64 timestamp;
        public float baro_alt_meter; //< Altitude above MSL
        public float baro_temp_celcius; //< Temperature in Celsius
        public float baro_pressure_pa; //< Absolute pressure in Pascal
        public float rho;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 109)]
    public struct ULog_vehicle_gps_position
    {
        public UInt64 timestamp; /**< timestamp of the unprocessed data this report is based on */

        public UInt64 time_utc_usec; /**< Timestamp of the UTC time from the GPS clock (microseconds since epoch) */
        public Int32 lat; /**< Latitude in 1E-7 degrees */
        public Int32 lon; /**< Longitude in 1E-7 degrees */
        public Int32 alt; /**< Altitude in 1E-3 meters above MSL, (millimetres) */
        public Int32 alt_ellipsoid; /**< Altitude in 1E-3 meters bove Ellipsoid, (millimetres) */

        public float s_variance_m_s; /**< speed accuracy estimate m/s */
        public float c_variance_rad; /**< course accuracy estimate rad */
        public float eph; /**< GPS HDOP horizontal dilution of position in m */
        public float epv; /**< GPS VDOP horizontal dilution of position in m */
        public float hdop; /**< Horizontal dilution of precision */
        public float vdop; /**< Vertical dilution of precision */
        public Int32 noise_per_ms; /**< GPS noise per millisecond */
        public Int32 jamming_indicator; /**< indicates jamming is occurring */

        public float vel_m_s; /**< GPS ground speed (m/s) */

        public float vel_n_m_s; /**< GPS ground speed in m/s */
        public float vel_e_m_s; /**< GPS ground speed in m/s */
        public float vel_d_m_s; /**< GPS ground speed in m/s */
        public float cog_rad; /**< Course over ground (NOT heading, but direction of movement), -PI..PI, (radians) */
        public Int32 timestamp_time_relative; /**< timestamp + timestamp_time_relative = Timestamp of the UTC timestamp from the GPS receiver, may have a fixed offset from the timestamp.  */
        
        public byte fix_type; /**< 0-1: no fix, 2: 2D fix, 3: 3D fix, 4: RTCM code differential, 5: Real-Time Kinematic, float, 6: Real-Time Kinematic, fixed, 8: Extrapolated. Some applications will not use the value of this field unless it is at least two, so always correctly fill in the fix. */
        [MarshalAs(UnmanagedType.U1)] public bool vel_ned_valid; /**< True if NED velocity is valid */
        public byte satellites_used; /**< Number of satellites used */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] //5
        public byte[] _padding0; /**< required for logger */
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 24)]
    public struct ULog_system_power
    {
        public UInt64 timestamp;
        public float voltage5V_v; /**< Measured 5 V input voltage  */
        public float voltage3V3_v; /**< Measured 3.3 V input voltage  */
        public byte v3v3_valid;
        public byte usb_connected;
        public byte brick_valid;
        public byte usb_valid;
        public byte servo_valid;
        public byte periph_5V_OC;	/** Peripheral overcurrent  */
        public byte hipower_5V_OC;	/** High power peripheral overcurrent   */
        public byte _padding0;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 32)]
    public struct ULog_safety
    {
        public UInt64 timestamp;
        [MarshalAs(UnmanagedType.U1)] public bool safety_switch_available; /** Set to true if an external safety switch is connected */
        [MarshalAs(UnmanagedType.U1)] public bool safety_off; /** Set to true if safety is off */
        [MarshalAs(UnmanagedType.U1)] public bool override_available;	/** Set to true if RC / benedict kill override is enabled */
        [MarshalAs(UnmanagedType.U1)] public bool override_enabled;	/** Set to true if safety should be overridden by sticks / benedict kill */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] _padding0;
    }

    public class ULog
    {
        char[] UlogMagic = new char[] { 'U', 'L', 'o', 'g', (char)0x01, (char)0x12, (char)0x35 };

        public ULog()
        {

        }

        public virtual void StoreData(object data)
        {
        }

        public void FileOpen(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentException("Ulog Decoder: Filename is null or empty.");
            if (!File.Exists(filename))
                throw new FileLoadException("Ulog Decoder: Filename not exists.");


            char[] buffer = new char[4096];

            using (BinaryReader f = new BinaryReader(File.OpenRead(filename), Encoding.GetEncoding("ISO-8859-1")))
            {

                ULog_file_header fl = ByteToType<ULog_file_header>(f);
                if (!CompareMagicKey(fl.file_magic, UlogMagic))
                {
                    Debug.WriteLine("Not valid log file.");
                    return;
                }

                int multiID_SensorCombined = -1;
                int multiID_GPS = -1;
                int multiID_Innovations = -1;
                int multiID_AirData = -1;
                int multiID_Magnetometer = -1;
                int multiID_GlobalPosition = -1;
                int multiID_VehicleStatus = -1;
                int multiID_InputRC = -1;
                int multiID_SystemPower = -1;
                int multiID_CameraCapture = -1;
                int multiID_CameraTrigger = -1;
                int multiID_CameraTriggerSecondary = -1;
                int multiID_Safety = -1;
                int multiID_VehicleAttitude = -1;
                int multiID_VehicleAttitudeSetpoint = -1;


                while (f.BaseStream.Position < f.BaseStream.Length)
                {

                    ULog_message_header msgHeader = ByteToType<ULog_message_header>(f);

                    switch ((ULOG_MESSAGE_TYPE)msgHeader.msg_type)
                    {
                        case ULOG_MESSAGE_TYPE.ADD_LOGGED_MSG:
                            ULog_message_a msgA = new ULog_message_a();
                            msgA.multi_id = f.ReadChar();
                            msgA.msg_id = f.ReadUInt16();
                            msgA.message_name = f.ReadChars(msgHeader.msg_size - 3);

                            string name = new string(msgA.message_name);
                            switch (name)
                            {
                                case "sensor_combined": multiID_SensorCombined = msgA.msg_id; break;
                                case "vehicle_gps_position": multiID_GPS = msgA.msg_id; break;
                                case "ekf2_innovations": multiID_Innovations = msgA.msg_id; break;
                                case "vehicle_air_data": multiID_AirData = msgA.msg_id; break;
                                case "vehicle_magnetometer": multiID_Magnetometer = msgA.msg_id; break;
                                case "vehicle_global_position": multiID_GlobalPosition = msgA.msg_id; break;
                                case "vehicle_status": multiID_VehicleStatus = msgA.msg_id; break;
                                case "input_rc": multiID_InputRC = msgA.msg_id; break;
                                case "system_power": multiID_SystemPower = msgA.msg_id; break;
                                case "camera_capture": multiID_CameraCapture = msgA.msg_id; break;
                                case "camera_trigger": multiID_CameraTrigger = msgA.msg_id; break;
                                case "camera_trigger_secondary": multiID_CameraTriggerSecondary = msgA.msg_id; break;
                                case "safety": multiID_Safety = msgA.msg_id; break;
                                case "vehicle_attitude": multiID_VehicleAttitude = msgA.msg_id; break;
                                case "vehicle_attitude_setpoint": multiID_VehicleAttitudeSetpoint = msgA.msg_id; break;
                                default:  Debug.WriteLine("Unknown log data package under: " + new string(msgA.message_name)); break;
                            }
                            break;

                        case ULOG_MESSAGE_TYPE.DATA:
                            ULog_message_d msgd = new ULog_message_d();

                            msgd.msg_id = f.ReadUInt16();
                            msgd.data = f.ReadBytes(msgHeader.msg_size - 2);

                            object obj = null;

                            if (msgd.msg_id == multiID_SensorCombined)          obj = ByteToType<ULog_sensor_combined>(msgd.data);
                            else if (msgd.msg_id == multiID_GPS)                obj = ByteToType<ULog_vehicle_gps_position>(msgd.data);
                            else if (msgd.msg_id == multiID_Innovations)        obj = ByteToType<ULog_ekf2_innovations>(msgd.data);
                            else if (msgd.msg_id == multiID_AirData)            obj = ByteToType<ULog_vehicle_air_data>(msgd.data);
                            else if (msgd.msg_id == multiID_Magnetometer)       obj = ByteToType<ULog_vehicle_magnetometer>(msgd.data);
                            else if (msgd.msg_id == multiID_GlobalPosition)     obj = ByteToType<ULog_vehicle_global_position>(msgd.data);
                            else if (msgd.msg_id == multiID_VehicleStatus)      obj = ByteToType<ULog_vehicle_status>(msgd.data);
                            else if (msgd.msg_id == multiID_InputRC)            obj = ByteToType<ULog_input_rc>(msgd.data);
                            else if (msgd.msg_id == multiID_SystemPower)        obj = ByteToType<ULog_system_power>(msgd.data);
                            else if (msgd.msg_id == multiID_CameraCapture)      obj = ByteToType<ULog_camera_capture>(msgd.data);
                            else if (msgd.msg_id == multiID_CameraTrigger)      obj = ByteToType<ULog_camera_trigger>(msgd.data);
                            else if (msgd.msg_id == multiID_CameraTriggerSecondary) obj = ByteToType<ULog_camera_trigger_secondary>(msgd.data);
                            else if (msgd.msg_id == multiID_Safety)             obj = ByteToType<ULog_safety>(msgd.data);
                            else if (msgd.msg_id == multiID_VehicleAttitude)    obj = ByteToType<ULog_vehicle_attitude_s>(msgd.data);
                            else if (msgd.msg_id == multiID_VehicleAttitudeSetpoint) obj = ByteToType<ULog_vehicle_attitude_setpoint_s>(msgd.data);
                            else { }

                            StoreData(obj);
                            break;

                        case ULOG_MESSAGE_TYPE.FORMAT:
                            ULog_message_f msgf = new ULog_message_f();
                            msgf.format = f.ReadChars(msgHeader.msg_size);
                            string line = new string(msgf.format);

                            string structName = line.Substring(0, line.IndexOf(":"));
                            line = line.Remove(0, line.IndexOf(":") + 1);

                            string structCS = "public struct " + structName + "{" + line + "};";
                            Debug.WriteLine(structCS);
                            break;

                        case ULOG_MESSAGE_TYPE.LOGGING:

                            ULog_message_l msgl = new ULog_message_l();

                            msgl.log_level = f.ReadChar();
                            msgl.timestamp = f.ReadUInt64();
                            msgl.message = f.ReadChars(msgHeader.msg_size - 9);
                            break;

                        case ULOG_MESSAGE_TYPE.INFO:
                            ULog_message_i msgi = new ULog_message_i();

                            msgi.key_len = f.ReadChar();
                            msgi.key = f.ReadChars(msgi.key_len);
                            msgi.value = f.ReadChars(msgHeader.msg_size - msgi.key_len - 1);
                            break;

                        case ULOG_MESSAGE_TYPE.PARAMETER:
                            ULog_message_p msgp = new ULog_message_p();
                            msgp.key_len = f.ReadChar();
                            msgp.key = f.ReadChars(msgp.key_len);
                            msgp.value = f.ReadSingle();

                            Debug.WriteLine(string.Format("P: {0} {1}", new string(msgp.key), msgp.value));

                            break;

                        default:
                            
                            //The message is not used, so just jump
                            f.BaseStream.Position += msgHeader.msg_size;
                            break;
                    }
                }
            }
        }

        bool CompareMagicKey(char[] file_magic, char[] ulog_magic)
        {
            if (file_magic.Length != ulog_magic.Length)
                return false;

            for (int c = 0; c < file_magic.Length; c++)
            {
                if (!file_magic[c].Equals(ulog_magic[c]))
                    return false;
            }
            return true;
        }


        static T ByteToType<T>(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(Marshal.SizeOf(typeof(T)));

            return ByteToType<T>(bytes);
        }

        static T ByteToType<T>(byte[] bytes)
        {
            int size = Marshal.SizeOf(typeof(T));
            if (bytes.Length < size)
            {
                byte[] padded = new byte[size];
                Buffer.BlockCopy(bytes, 0, padded, 0, bytes.Length);
                bytes = padded;
            }

            GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            T theStructure = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();

            return theStructure;
        }
    }
}
