/*
 * Small station-wide utilities. SerialScan probes each serial port for MAVLink traffic behind a
 * progress dialog and records the responding port in shared static fields. SpeechEngine is a
 * single shared text-to-speech voice for alerts, and SerializerHelper saves and loads settings as
 * indented JSON with enum names. Helpers resolves addresses, lists serial ports that WMI confirms,
 * reads the mission command definition file and tests bits. ControlPropertyHelper sets a form
 * control's property from any thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace torsaFen
{
    internal class SerialScan
    {
        /// <summary>
        /// Shared between the packet handler and the wait loop in CheckPort. Once true, it ends the
        /// wait for the current port and for every later one, and only the next Scan resets it.
        /// </summary>
        public static bool foundport = false;
        public static int running = 0;
        private static int[] bauds = new[] { 57600, 115200, 38400, 19200, 9600 };
        /// <summary>
        /// Name of the port that produced a valid packet. Scan doesn't clear it, so after a scan
        /// that finds nothing it still holds an earlier result.
        /// </summary>
        public static string portName;
        /// <summary>
        /// A snapshot taken by Scan for ProgressScan, which runs as the dialog's work callback and
        /// takes no port list of its own.
        /// </summary>
        private static string[] portlist;

        public static void Scan(bool connect = false)
        {
            foundport = false;

            portlist = SerialPort.GetPortNames().Select(p => p.TrimEnd()).ToArray();

            Utilities.IProgressReporterDialog dp = new Forms.Dialogs.ProgressReporterDialog(false)
            {
                StartPosition = FormStartPosition.CenterScreen,
                Text = "Connecting...",
                TopMost = false
            };

            SeldaTra.ColorTheme cp = new SeldaTra.ColorTheme()
            {
                Theme = MainView.isDayMode ? SeldaTra.ColorTheme.ColorScheme.Day : SeldaTra.ColorTheme.ColorScheme.Night
            };

            cp.ApplyTheme(((Forms.Dialogs.ProgressReporterDialog)dp).Controls);

            // ProgressScan is attached before the operation starts, so it is the work that
            // RunBackgroundOperation runs.
            dp.DoWork += ProgressScan;

            dp.UpdateStatus("Searching for COM ports...");

            dp.RunBackgroundOperation();

            dp.Dispose();
        }

        private static void ProgressScan(Utilities.IProgressReporterDialog progress_sender)
        {
            progress_sender.UpdateStatus("Trying to connect");

            // Every port is visited even after one answers. Once foundport is true, CheckPort
            // returns after its first 100 ms sleep for each remaining port.
            foreach (var port in portlist)
            {
                progress_sender.UpdateStatus("Trying port " + port);

                CheckPort(port);
            }
        }

        private static void CheckPort(string portname)
        {
            // Each port is tried only at 57600 baud, as system 255, component 1, with MAVLink 1
            // framing.
            var mav = new MavLinkNet.MavLinkSerialPortTransport() { SerialPortName = portname, BaudRate = 57600 };
            mav.MavlinkSystemId = 255; // gcs
            mav.MavlinkComponentId = 1; // gcs
            mav.wireProtocolVersion = MavLinkNet.WireProtocolVersion.v10;

            using (mav)
            {
                if (mav == null) return;
                try
                {
                    mav.Initialize();
                }
                catch (Exception)
                {
                    return;
                }

                // Heartbeats go out while the port is being watched. Any valid packet received
                // counts as a match, whatever its type.
                mav.BeginHeartBeatLoop();

                DateTime startdate = System.DateTime.Now;

                int elapsed = 0;

                mav.OnPacketReceived += (object s, MavLinkNet.MavLinkPacketBase packet) =>
                {
                    if (packet.IsValid)
                    {
                        foundport = true;
                        portName = portname;
                        // Pushing elapsed past the limit also ends the wait loop.
                        elapsed = 10;
                    }
                };

                // Polls every 100 ms. Because elapsed holds whole seconds, truncated, the wait
                // lasts about 3 s; for example, 2.9 s gives 2 and another round. Leaving the using
                // block disposes the transport and releases the port.
                while (elapsed < 3)
                {
                    System.Threading.Thread.Sleep(100);

                    if (foundport)
                    {
                        break;
                    }

                    elapsed = (int)(DateTime.Now - startdate).TotalSeconds;
                }
            }
        }
    }

    /// <summary>
    /// Text-to-speech implementation
    ///
    /// Singleton implementation
    /// </summary>
    public sealed class SpeechEngine
    {
        private static SpeechEngine _instance;
        private string _lastMessage;
        private System.Speech.Synthesis.SpeechSynthesizer _speechSynth;
        private bool _enabled;


        /// <summary>
        /// Rate 2 is slightly faster than the default of 0 on the synthesizer's -10 to 10 scale.
        /// The voice is chosen from gender, age and culture hints.
        /// </summary>
        private SpeechEngine()
        {
            _speechSynth = new System.Speech.Synthesis.SpeechSynthesizer();
            _speechSynth.Rate = 2;
            _speechSynth.SelectVoiceByHints(System.Speech.Synthesis.VoiceGender.Female, System.Speech.Synthesis.VoiceAge.Adult, 0, new System.Globalization.CultureInfo("en"));

            _lastMessage = "";
            _enabled = true;
        }

        public bool Enabled { get => _enabled; set => _enabled = value; }

        /// <summary>
        /// Created on first use and shared from then on.
        /// </summary>
        public static SpeechEngine GetInstance()
        {
            if (_instance == null)
                _instance = new SpeechEngine();

            return _instance;
        }

        public void Say(string message)
        {
            // Check if messager is enabled
            if (!_enabled) return;

            // Do not disturb if the previously sent message is still being said
            if (_speechSynth.State == System.Speech.Synthesis.SynthesizerState.Speaking) return;

            // A message dropped because speech was in progress never reaches this point, so it can
            // still be spoken on a later call. _lastMessage is updated even when disconnected, so
            // text received while disconnected is never spoken and still blocks the same text
            // until a different message arrives.
            if (!_lastMessage.Equals(message))
            {
                if (MainView.GetInstance().IsConnected)
                    _speechSynth.SpeakAsync(message);

                _lastMessage = message;
            }
        }

        /// <summary>
        /// Ignores the Enabled flag, the repeat check and the speaking check, and leaves
        /// _lastMessage unchanged. SpeakAsync queues the message behind any speech already in
        /// progress.
        /// </summary>
        public void SayCritical(string message)
        {
            if (MainView.GetInstance().IsConnected)
                _speechSynth.SpeakAsync(message);
        }
    }


    class SerializerHelper
    {

        /// <summary>
        /// File.CreateText creates or overwrites the file; enums are written by name and the JSON
        /// is indented.
        /// </summary>
        public static void Serialize<T>(T obj, string file)
        {
            using (StreamWriter sw = File.CreateText(file))
            {
                var ser = new Newtonsoft.Json.JsonSerializer();
                ser.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                ser.Formatting = Newtonsoft.Json.Formatting.Indented;
                ser.Serialize(sw, obj);
            }
        }

        /// <summary>
        /// The file must exist. Enum names written by Serialize are read back through the same
        /// converter, and a JSON null literal gives null.
        /// </summary>
        public static T Deserialize<T>(string file) where T : class
        {
            using (StreamReader sw = File.OpenText(file))
            {
                var ser = new Newtonsoft.Json.JsonSerializer();
                ser.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());

                Object obj = ser.Deserialize(sw, typeof(T));

                return obj as T;
            }
        }
    }

    /// <summary>
    /// A class containing useful little functions that don't fit in any other class
    /// </summary>
    static class Helpers
    {
        /// <summary>
        /// A locker object for the GetPortNames function to ensure only one thread can call it at any one time.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Converts a string with an IP address into an actual IP address object or throws an ArgumentException.
        /// </summary>
        /// <param name="ipAddress">The string of the IP address.</param>
        /// <returns>The IPAddress object for the address.</returns>
        /// <exception cref="ArgumentException">Throws an ArgumentException if the string could not be converted to an IP address.</exception>
        public static IPAddress getIP(string ipAddress)
        {
            // split it up
            string[] split = ipAddress.Split('.');

            // check it
            if (split.Length == 4)
            {
                // construct
                try
                {
                    byte[] bytes = new[] { byte.Parse(split[0]), byte.Parse(split[1]), byte.Parse(split[2]), byte.Parse(split[3]) };

                    return new IPAddress(bytes);
                }
                catch
                {
                    // this is if its a hostname of 4
                    // check our dns
                    try
                    {
                        // Returns the first address DNS gives, which may be IPv6; a failed lookup
                        // or an empty result becomes an ArgumentException.
                        return Dns.GetHostAddresses(ipAddress)[0];
                    }
                    catch
                    {
                        // return default
                        throw new ArgumentException();
                    }
                }
            }
            else
            {
                // check our dns
                try
                {
                    // Anything not in four parts, such as a host name, goes straight to DNS with
                    // the same first-address and failure rules.
                    return Dns.GetHostAddresses(ipAddress)[0];
                }
                catch
                {
                    // return default
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Returns a unique array of available com port names.
        /// </summary>
        /// <returns></returns>
        public static string[] GetPortNames()
        {
            // Only one thread at a time runs the port listing and WMI query.
            lock (locker)
            {
                List<string> serialPorts = new List<string>();
                string[] comport = null;
                try
                {
                    // Names from SerialPort are trimmed and cleaned by FixBlueToothPortNameBug
                    // before matching, so they can be compared with the names in device captions.
                    comport = SerialPort.GetPortNames().Select(p => p.TrimEnd()).Select(FixBlueToothPortNameBug).ToArray();

                    // WMI lists Plug and Play devices whose caption contains "(COM". A port is
                    // returned only if some such device's caption contains its name, which drops
                    // names that SerialPort reports but no present device backs.
                    ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_PnPEntity  WHERE Caption like '%(COM%'");
                    List<string> destination = new List<string>();

                    using (mos)
                    using (ManagementObjectCollection found = mos.Get())
                    foreach (ManagementObject manObj in found)
                    {

                        string name;
                        using (manObj)
                            name = manObj["Caption"].ToString();

                        foreach (string port in comport)
                        {

                            // Apparently the "Caption" member of the Win32_PnPEntity class returns a stirng like this:
                            // Prolific USB-to-Serial Comm Port (COM4)
                            // In any case it appears to end with the name of the port in parenthesis, therefore we will just 
                            // search the returned catption for the names of the COM ports we are looking for to determine
                            // if the port still exists.

                            if (name.Contains("(" + port + ")") && !serialPorts.Contains(port))
                            {
                                destination.Add(port);
                                serialPorts.Add(port);
                            }
                        }
                    }
                }
                catch { }

                // Any failure, such as WMI being unavailable, is swallowed, and whatever was
                // gathered so far is returned, possibly an empty array.
                return serialPorts.ToArray();
            }
        }

        private static string FixBlueToothPortNameBug(string portName)
        {
            if (!portName.StartsWith("COM"))
                return portName;
            /* Windows 10 returns "COM1ff" instead of "COM1".
             *  I don't know exactly what, but it seems to have something
             * to do with the Bluetooth, don't ask me why or how. 
             * 
             * You can notice this behaviour by calling:
             * 
             * SerialPort.GetPortNames();
             */
            string port = "COM";
            // Keeps every digit after "COM" and drops everything else: "COM1ff" gives "COM1", and
            // "COM1f2" gives "COM12".
            foreach (char c in portName.Substring(3).ToCharArray())
            {
                if (char.IsDigit(c))
                    port += c.ToString();
            }

            return port;
        }

        /// <summary>
        /// Read mavcmd.xml
        /// </summary>
        /// <returns>List with commands and values</returns>
        public static Dictionary<string, string> readCMDXML()
        {
            Dictionary<string, string> mavcmdapm = new Dictionary<string, string>();

            // The definition file is looked up next to the running assembly, under
            // xml_definitions.
            string file = Assembly.GetExecutingAssembly().Location;
            string path = Path.GetDirectoryName(file);
            string xmlfilepath = Path.Combine(path, "xml_definitions", "mavcmd.xml");

            // check if file exists
            if (!File.Exists(xmlfilepath))
            {
                // A missing file shows a message box and yields an empty dictionary rather than an
                // exception; malformed XML does throw.
                MessageBox.Show("Missing mavcmd.xml file");
                return mavcmdapm;
            }

            // Expects a root CMD element containing an APM element. Each element directly inside
            // APM is one command, keyed by its element name.
            using (XmlReader reader = XmlReader.Create(xmlfilepath))
            {
                reader.Read();
                // cmds
                reader.ReadStartElement("CMD");

                // cmds/apm
                reader.ReadToFollowing("APM");

                XmlReader inner = reader.ReadSubtree();

                // start cmds/apm
                inner.Read();
                inner.MoveToElement();

                inner.Read();
                while (inner.Read())
                {
                    //when you come to a new cmd element
                    inner.MoveToElement();
                    if (inner.IsStartElement())
                    {
                        //read the cmds
                        string cmd_name = inner.Name;
                        string cmd_id = "";
                        int paramid = 0;
                        XmlReader inner2 = inner.ReadSubtree();

                        inner2.Read();

                        //start of cmd tag
                        while (inner2.Read())
                        {
                            //when you come to a new option element
                            inner2.MoveToElement();
                            if (inner2.IsStartElement())
                            {
                                //read its values
                                cmd_id = inner2.ReadString();
                                paramid++;
                            }
                        }
                        // A command name that appears twice keeps the later value.
                        mavcmdapm[cmd_name] = cmd_id;
                    }
                }
            }

            return mavcmdapm;
        }


        /// <summary>
        /// Get bit
        /// </summary>
        /// <param name="flags">uint16 number</param>
        /// <param name="bit">Bit index</param>
        /// <returns></returns>
        public static bool GetBit(ushort flags, byte bit)
        {
            // Setting the bit leaves flags unchanged only if the bit was already set. Example:
            // with flags 5 (binary 101), bit 2 gives 5 | 4 = 5, so true, and bit 1 gives 5 | 2 =
            // 7, so false. Bits 16 to 31 always give false because flags holds only 16 bits.
            if ((flags | (1 << bit)) == flags)
                return true;

            return false;
        }

        public static string GetBitDigit(ushort flags, byte bit)
        {
            // Same test as GetBit, returned as "1" or "0".
            if ((flags | (1 << bit)) == flags)
                return "1";

            return "0";
        }
    }



    /// <summary>
    /// A helper class to allow for thread safe setting of control properties
    /// http://bytes.com/topic/c-sharp/answers/254005-setting-properties-windows-forms-controls-thread-safe
    /// </summary>
    public static class ControlPropertyHelper
    {
        /// <summary>
        /// Has the same signature as SetControlPropertyThreadSafe, so the method can pass itself to
        /// BeginInvoke.
        /// </summary>
        private delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);

        /// <summary>
        /// A thread safe method to use for updating a control property
        /// </summary>
        /// <param name="control"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            try
            {
                // Off the UI thread, the call is posted to the control's thread with BeginInvoke
                // and returns at once, before the property is set. The posted call then takes the
                // else branch.
                if (control.InvokeRequired)
                {
                    control.BeginInvoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
                }
                else
                {
                    // The property is set by name through reflection, so a misspelled name or a
                    // wrong value type fails at run time and lands in the catch.
                    control.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[] { propertyValue });
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, never thrown to the caller.
                Debug.WriteLine("Helper failed");
                MainView.log.Warning("Set control property helper failed.", ex);
            }
        }
    }
}
