using System;
using System.Text;
using System.Globalization;
using System.Reflection;

namespace CSVLogger
{
    // The Log Message Class Handles Formatting/Creation of log messages in CSV Format
    public class LogMessage
    {
        /// <summary>
        /// Contains the UTC time at which the message was created
        /// </summary>
        private string _utcTime;

        /// <summary>
        /// Contains Latitude, expects format similar to: -35.1232341
        /// </summary>
        private string _vehicleLattitude;
        /// <summary>
        /// Contains Longitude, expects format similar to: 149.1232653
        /// </summary>
        private string _vehicleLongitude;
        /// <summary>
        /// Contains Altitude ASL, expects format similar to: 1684.213
        /// </summary>
        private string _vehicleAltitudeASL;
        /// <summary>
        /// Contains Altitude AGL, expects format similar to: 0.0
        /// </summary>
        private string _vehicleAltitudeAGL;
        /// <summary>
        /// Contains Battery Voltage, expects format similar to: 13.2
        /// </summary>
        private string _vehicleBatteryVoltage;
        /// <summary>
        /// Contains Battery Current, expects format similar to: 12.1
        /// </summary>
        private string _vehicleBatteryCurrent;
        /// <summary>
        /// Contains Estimated Airspeed, expects format similar to: 12.123
        /// </summary>
        private string _vehicleAirSpeed;
        /// <summary>
        /// Contains Estimated Groundspeed, expects format similar to: 12.123
        /// </summary>
        private string _vehicleGroundSpeed;
        /// <summary>
        /// Vehicle Attitude Roll, expects format similar to: 12.123
        /// </summary>
        private string _vehicleRoll;
        /// <summary>
        /// Vehicle Attitude Pitch, expects format similar to: 12.123
        /// </summary>
        private string _vehiclePitch;
        /// <summary>
        /// Vehicle Attitude Yaw, expects format similar to: 12.123
        /// </summary>
        private string _vehicleYaw;
        /// <summary>
        /// Vehicle VTOL Status, expects format similar to: VTOL/Fixed Wing/etc.
        /// </summary>
        private string _vehicleVTOL_Status;
        /// <summary>
        /// Vehicle Flight Mode, expects format similar to: LOITER, RTL, etc
        /// </summary>
        private string _vehicleFlightMode;
        /// <summary>
        /// Vehicle Message, expects format similar to: "TAKEOFF OK"
        /// </summary>
        private string _vehicleMessage;

        // Create Members for Value Fetching and Setting

        /// <summary>
        /// Vehicle Lattitude in floating point format
        /// </summary>
        [Header("Lattitude")]
        public float VehicleLattitude
        {
            get
            {
                return atof(_vehicleLattitude);
            }
            set
            {
                _vehicleLattitude = ftoa(value);
            }
        }
        /// <summary>
        /// Vehicle Longitude in floating point format
        /// </summary>
        [Header("Longitude")]
        public float VehicleLongitude
        {
            get
            {
                return atof(_vehicleLongitude);
            }
            set
            {
                _vehicleLongitude = ftoa(value);
            }
        }
        /// <summary>
        /// Vehicle Altitude (ASL) in floating point format
        /// </summary>
        [Header("ASL")]
        public float VehicleAltitudeASL
        {
            get
            {
                return atof(_vehicleAltitudeASL);
            }
            set
            {
                _vehicleAltitudeASL = ftoa(value);
            }
        }
        /// <summary>
        /// Vehicle Altitude (AGL) in floating point format
        /// </summary>
        [Header("AGL")]
        public float VehicleAltitudeAGL
        {
            get
            {
                return atof(_vehicleAltitudeAGL);
            }
            set
            {
                _vehicleAltitudeAGL = ftoa(value);
            }
        }
        /// <summary>
        /// Vehicle Battery Voltage in floating point format
        /// </summary>
        [Header("Battery Voltage")]
        public float VehicleBatteryVoltage
        {
            get
            {
                return atof(_vehicleBatteryVoltage);
            }
            set
            {
                _vehicleBatteryVoltage = ftoa(value);
            }
        }
        /// <summary>
        /// Vehicle Battery current in floating point format
        /// </summary>
        [Header("Battery Current")]
        public float VehicleBatteryCurrent
        {
            get
            {
                return atof(_vehicleBatteryCurrent);
            }
            set
            {
                _vehicleBatteryCurrent = ftoa(value);
            }
        }
        /// <summary>
        /// Airspeed in floating point format
        /// </summary>
        [Header("Airspeed")]
        public float VehicleAirSpeed
        {
            get
            {
                return atof(_vehicleAirSpeed);
            }
            set
            {
                _vehicleAirSpeed = ftoa(value);
            }
        }
        /// <summary>
        /// Groundspeed in floating point format
        /// </summary>
        [Header("Groundspeed")]
        public float VehicleGroundSpeed
        {
            get
            {
                return atof(_vehicleGroundSpeed);
            }
            set
            {
                _vehicleGroundSpeed = ftoa(value);
            }
        }
        /// <summary>
        /// Roll in floating point format
        /// </summary>
        [Header("Roll")]
        public float VehicleRoll
        {
            get
            {
                return atof(_vehicleRoll);
            }
            set
            {
                _vehicleRoll = ftoa(value);
            }
        }
        /// <summary>
        /// Pitch in floating point format
        /// </summary>
        [Header("Pitch")]
        public float VehiclePitch
        {
            get
            {
                return atof(_vehiclePitch);
            }
            set
            {
                _vehiclePitch = ftoa(value);
            }
        }
        /// <summary>
        /// Yaw in floating point format
        /// </summary>
        [Header("Yaw")]
        public float VehicleYaw
        {
            get
            {
                return atof(_vehicleYaw);
            }
            set
            {
                _vehicleYaw = ftoa(value);
            }
        }

        /// <summary>
        /// VTOL Status in string format
        /// </summary>
        [Header("VTOL Status")]
        public string VehicleVTOL_Status
        {
            get
            {
                return _vehicleVTOL_Status;
            }
            set
            {
                _vehicleVTOL_Status = value;
            }
        }
        /// <summary>
        /// Flight Mode in string format
        /// </summary>
        [Header("Flight Mode")]
        public string VehicleFlightMode
        {
            get
            {
                return _vehicleFlightMode;
            }
            set
            {
                _vehicleFlightMode = value;
            }
        }
        /// <summary>
        /// System Message in string format
        /// </summary>
        [Header("System Message")]
        public string VehicleMessage
        {
            get
            {
                return _vehicleMessage;
            }
            set
            {
                _vehicleMessage = value;
            }
        }

        /// <summary>
        /// Constructor for the Log Message class
        /// </summary>
        public LogMessage()
        {
            _utcTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            _vehicleLattitude = "";
            _vehicleLongitude = "";
            _vehicleAltitudeASL = "";
            _vehicleAltitudeAGL = "";
            _vehicleBatteryVoltage = "";
            _vehicleBatteryCurrent = "";
            _vehicleAirSpeed = "";
            _vehicleGroundSpeed = "";
            _vehicleRoll = "";
            _vehiclePitch = "";
            _vehicleYaw = "";
            _vehicleVTOL_Status = "";
            _vehicleFlightMode = "";
            _vehicleMessage = "";
        }

        /// <summary>
        /// Obtains the row that will be written to the CSV file
        /// </summary>
        /// <returns></returns>
        public string GetRecord()
        {
            var builder = new StringBuilder();

            builder.AppendFormat("{0};", _utcTime);

            PropertyInfo[] myPropertyInfo = typeof(LogMessage).GetProperties();
            foreach (PropertyInfo info in myPropertyInfo)
            {
                builder.AppendFormat("{0};", csvField(info.GetValue(this)));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Obtains the header to be written to csv file
        /// </summary>
        /// <returns></returns>
        public string GetHeader()
        {
            var builder = new StringBuilder();
            builder.AppendFormat("{0};", "UTC Time");
            PropertyInfo[] myPropertyInfo = typeof(LogMessage).GetProperties();
            foreach (PropertyInfo info in myPropertyInfo)
            {
                string headerStr = "";
                object[] attrs = info.GetCustomAttributes(false);
                if (attrs.Length > 0)
                {
                    HeaderAttribute attrib = (HeaderAttribute)attrs[0];
                    headerStr = attrib.Text;
                }
                builder.AppendFormat("{0};", headerStr);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Local Helper Function for converting string to float
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private float atof(string value)
        {
            float res = 0.0f;
            float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out res);
            return res;
        }

        /// <summary>
        /// Local Helper Function for converting float to string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ftoa(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Local Helper Function for quoting a text field that holds separators, quotes or line breaks
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static object csvField(object value)
        {
            string s = value as string;
            if (s == null || s.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }

}
