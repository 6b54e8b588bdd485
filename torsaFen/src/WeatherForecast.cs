/*
 * Fetches current weather as XML from the OpenWeatherMap service, by place name or by coordinates,
 * and exposes the readings through read-only properties. Both GetForecast overloads build a
 * request URL from a template and pass it to GetFormattedXml, which streams the response and fills
 * each field from the matching element. A false return means the request or parsing failed. The
 * properties then hold whatever values were set before or during that call.
 */
using System;
using System.Globalization;
using System.Xml;

namespace torsaFen
{
    class WeatherForecast
    {
        private float _temperature;
        private float _humidity;
        private float _pressure;
        private float _windspeed;
        private float _winddirection;
        private float _clouds;
        private string _cloudsType;
        private float _visibility;
        private const string API_KEY = "YOUR_OPENWEATHERMAP_API_KEY";

        private static string ServiceUrl => Utilities.Settings.Instance["WeatherServiceUrl"] ?? "https://api.openweathermap.org/";
        private static string CurrentUrl => ServiceUrl + "data/2.5/weather?q=@LOC@&mode=xml&units=metric&APPID=YOUR_OPENWEATHERMAP_API_KEY";
        private static string CurrentUrlLatLng => ServiceUrl + "data/2.5/weather?lat=@LAT@&lon=@LNG@&mode=xml&units=metric&APPID=YOUR_OPENWEATHERMAP_API_KEY";

        public float Temperature
        {
            get
            {
                return _temperature;
            }
        }

        public float Humidity
        {
            get
            {
                return _humidity;
            }
        }

        public float Pressure
        {
            get
            {
                return _pressure;
            }
        }

        public float WindSpeed
        {
            get
            {
                return _windspeed;
            }
        }

        public float WindDirection
        {
            get
            {
                return _winddirection;
            }
        }

        public float Clouds
        {
            get
            {
                return _clouds;
            }
        }

        public string CloudsType
        {
            get
            {
                return _cloudsType;
            }
        }

        public float Visibility
        {
            get
            {
                return _visibility;
            }
        }


        /// <summary>
        /// Every exception, whether from the network, HTTP or XML, is reported as no internet
        /// connection.
        /// </summary>
        public bool GetForecast(string location)
        {
            try
            {
                string url = CurrentUrl.Replace("@LOC@", Uri.EscapeDataString(location));
                GetFormattedXml(url);

                return true;
            }
            catch
            {
                MainView.log.Warning("WeatherForecast: no internet connection.");
                return false;
            }
        }

        public bool GetForecast(double lat, double lng)
        {
            try
            {
                // Invariant culture keeps a dot as the decimal separator, so 45.5 stays "45.5" on
                // a system that would write "45,5".
                string url = CurrentUrlLatLng.Replace("@LAT@", lat.ToString(CultureInfo.InvariantCulture));
                url = url.Replace("@LNG@", lng.ToString(CultureInfo.InvariantCulture));
                GetFormattedXml(url);

                return true;
            }
            catch
            {
                MainView.log.Warning("WeatherForecast: no internet connection.");
                return false;
            }
        }


        private void GetFormattedXml(string url)
        {
            // XmlReader.Create with an http URL downloads the response itself. Elements are
            // matched by name anywhere in the document, regardless of their parent.
            using (XmlReader reader = XmlReader.Create(url))
            {
                // cycle through http://openweathermap.org/current tags
                while (reader.Read())
                {
                    // Closing tags share the start tag's name but carry no attributes, so they are
                    // skipped.
                    if (reader.NodeType == XmlNodeType.EndElement)
                        continue;

                    // all following elemts have values
                    switch (reader.Name)
                    {
                        case "humidity":
                            // TryParse writes 0 to the field when the value attribute is missing
                            // or not a number, so a bad reading replaces the previous one with 0.
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _humidity);
                            break;
                        case "pressure":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _pressure);
                            break;
                        case "visibility":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _visibility);
                            break;
                        case "lastupdate":
                            // lastupdate is recognised but not stored.
                            break;
                        case "temperature":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _temperature);
                            break;
                        case "speed":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _windspeed);
                            break;
                        case "direction":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _winddirection);
                            break;
                        case "clouds":
                            float.TryParse(reader["value"], NumberStyles.Any, CultureInfo.InvariantCulture, out _clouds);
                            // _cloudsType becomes null if the clouds element has no name
                            // attribute.
                            _cloudsType = reader["name"];
                            break;
                    }
                }
            }
        }
    }
}
