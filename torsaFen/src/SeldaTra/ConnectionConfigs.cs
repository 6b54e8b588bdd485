/*
 * Loads and caches connection settings stored as XML files with a .uav extension, and writes a
 * flat version back. ReadAllFromDirectory lists the files, parses each through ReadFromFile and
 * keeps those that yield a name in one process-wide list, reached through GetInstance, Configs and
 * GetByName. ReadFromFile streams the XML and collects leaf values into scratch fields. It turns
 * those values into endpoints and serial channels when their closing tags are read, grouped under
 * uav-system elements. WritetoFile writes only the top-level fields, not systems, endpoints or
 * channels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace torsaFen.SeldaTra
{
    public class ConnectionConfigs
    {
        /// <summary>
        /// Created on the first GetInstance call and reused afterwards.
        /// </summary>
        protected static ConnectionConfigs _instance;
        List<ConnectionConfig> connectionConfigs = new List<ConnectionConfig>();

        public static ConnectionConfigs GetInstance()
        {
            if (_instance == null)
                _instance = new ConnectionConfigs();
            return _instance;
        }

        public int Count
        {
            get
            {
                return connectionConfigs.Count();
            }
        }
        /// <summary>
        /// Returns the live list, so changes made by callers alter the cache that
        /// ReadAllFromDirectory compares against.
        /// </summary>
        public List<ConnectionConfig> Configs
        {
            get
            {
                return connectionConfigs;
            }
        }

        /// <summary>
        /// Returns a config whose Name is empty when the file has no name element or parsing fails,
        /// which callers use to reject the file. String fields start empty rather than null so the
        /// Length checks below work.
        /// </summary>
        public ConnectionConfig ReadFromFile(string filename)
        {
            ConnectionConfig config = new ConnectionConfig()
            {
                Name = "",
                Address = "",
                Port = "",
                ListeningPort = "",
                Key = "",
                SystemID = "",
                Uavs = new List<UavSystem>()
            };

            // Name of the uav-system currently open. Endpoints are recorded only once a non-empty
            // name has been seen.
            string uav_name = string.Empty;

            // Channel values collected until the closing channel tag, then reset.
            string serial_port = string.Empty;
            string serial_baud = string.Empty;
            string direction = string.Empty;

            // The system being filled, replaced at each uav-system start tag.
            UavSystem u = new UavSystem();

            using (XmlReader reader = XmlReader.Create(filename))
            {
                try
                {
                    while (reader.Read())
                    {
                        // Element names are compared in lower case, so <Port> and <port> are
                        // treated alike. Each leaf case acts only on the start tag, steps to the
                        // following text node and takes its value.
                        switch (reader.Name.ToLower())
                        {
                            case "name":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.Name = reader.Value;
                                break;
                            case "address":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.Address = reader.Value;
                                break;
                            case "port":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.Port = reader.Value;
                                break;
                            case "listeningport":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.ListeningPort = reader.Value;
                                break;
                            case "key":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.Key = reader.Value;
                                break;
                            case "systemid":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                config.SystemID = reader.Value;
                                break;
                            case "serial_port":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                serial_port = reader.Value;
                                break;
                            case "serial_baud":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                serial_baud = reader.Value;
                                break;
                            case "direction":
                                if (!reader.IsStartElement()) { break; }
                                reader.Read();
                                direction = reader.Value;
                                break;
                            case "uav-system":
                                if (reader.IsStartElement())
                                {
                                    uav_name = reader.GetAttribute("name");
                                    u = new UavSystem();
                                    u.UavSystemName = uav_name;
                                    u.Endpoints = new List<ConnectionEndpoint>();
                                    u.Channels = new List<ConnectionChannel>();
                                }
                                else
                                {
                                    // A system is kept only if it gathered at least one endpoint
                                    // or channel.
                                    if (u.Endpoints.Count > 0 || u.Channels.Count > 0)
                                        config.Uavs.Add(u);    
                                }

                                break;
                            case "endpoint":
                                if (!reader.IsStartElement())
                                {
                                    // On </endpoint> the values read so far become an endpoint,
                                    // with SystemID defaulting to "1", and the fields are then
                                    // cleared so the next endpoint does not inherit them. Without
                                    // an address, a port and an open system, nothing is added and
                                    // the values carry over.
                                    if (config.Address.Length > 0 && config.Port.Length > 0 && !string.IsNullOrEmpty(uav_name))
                                    {
                                        u.Endpoints.Add(new ConnectionEndpoint() { Address = config.Address, Port = config.Port, ListeningPort = config.ListeningPort, SystemID = (config.SystemID.Length > 0 ? config.SystemID : "1"), Key=config.Key });
                                        config.Address = "";
                                        config.Port = "";
                                        config.ListeningPort = "";
                                        config.Key = "";
                                        config.SystemID = "";
                                    }
                                }
                                break;
                            case "channel":
                                if (!reader.IsStartElement())
                                {
                                    if (serial_port.Length > 0)
                                    {
                                        // Ports are stored and compared upper-cased, so com3 and
                                        // COM3 in one system yield a single channel. For example,
                                        // <serial_port>com3</serial_port> with no baud or
                                        // direction gives COM3, 57600, TX-RX and SystemID 1.
                                        if (!u.Channels.Any(x => x.SerialPort.Equals(serial_port.ToUpper())))
                                        {
                                            u.Channels.Add(new ConnectionChannel() { SerialPort = serial_port.ToUpper(), SerialBaud = (serial_baud.Length > 0 ? serial_baud : "57600"), Direction = (direction.Length > 0 ? direction : "TX-RX"), SystemID = (config.SystemID.Length > 0 ? config.SystemID : "1") });
                                        }

                                        // Cleared even when the port was a duplicate, so a
                                        // rejected channel's values do not carry into the next
                                        // one.
                                        serial_port = ""; 
                                        serial_baud = ""; 
                                        direction = "";
                                        config.SystemID = "";
                                    }
                                }
                                break;
                        }
                        // Leaves the loop once the reader reports end of file.
                        if (reader.EOF)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e){
                    // Any parse error clears Name, so ReadAllFromDirectory drops the whole file,
                    // including values read before the error.
                    Console.WriteLine("Unable to parse connection config. " + e);
                    config.Name = ""; }
            }
            return config;
        }

        /// <summary>
        /// Writes into a torsaFen subfolder of the user's Personal (Documents) folder, which is not
        /// created here. The file gets a single uav element with name, address, port, listeningport
        /// and systemid, plus key only when it is non-empty. Key must not be null.
        /// </summary>
        public void WritetoFile(string filename, ConnectionConfig config)
        {
            var baseDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var uavConfigDirectory = baseDir + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string pathString = Path.Combine(uavConfigDirectory, filename);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(pathString, settings))
            {
                writer.WriteStartElement("uav");
                writer.WriteElementString("name", config.Name);
                writer.WriteElementString("address", config.Address);
                writer.WriteElementString("port", config.Port);
                writer.WriteElementString("listeningport", config.ListeningPort);
                if (config.Key.Length > 0)
                    writer.WriteElementString("key", config.Key);
                writer.WriteElementString("systemid", config.SystemID);

                writer.WriteEndElement();

                writer.Flush();
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on Name. Returns the first match, or null when none matches.
        /// </summary>
        public ConnectionConfig GetByName(string connectionName)
        {
            return connectionConfigs.Find(o => o.Name.Equals(connectionName));
        }

        /// <summary>
        /// Scans only the top level of path for *.uav files.
        /// </summary>
        public void ReadAllFromDirectory(string path)
        {
            string[] files = Directory.GetFiles(path, "*.uav", SearchOption.TopDirectoryOnly);

            // The cache counts as current when its size equals the file count. With 3 files all
            // loaded, 3 == 3 and the method returns at once. If one of 3 files has no name, 2 != 3
            // and every call reparses all of them.
            if (connectionConfigs.Count == files.Length) return;

            connectionConfigs.Clear();

            foreach (string f in files)
            {
                string filename = System.IO.Path.Combine(path, f);

                // Skips a file that disappeared after it was listed.
                if (!System.IO.File.Exists(filename))
                {
                    continue;
                }

                long length = new FileInfo(filename).Length;
                // check length of file
                if (length == 0)
                    continue;

                ConnectionConfig config = ReadFromFile(filename);
                // Only configs that yielded a name are cached.
                if (config.Name.Length > 0)
                    connectionConfigs.Add(config);
            }
        }

    }

}
