// Stand-in for the support library's settings store: string key/value pairs kept in
// <user data folder>/config.xml, plus the folders the program uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Utilities
{
    public class Settings
    {
        static readonly Lazy<Settings> instance = new Lazy<Settings>(() => new Settings());
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly object sync = new object();

        public static Settings Instance => instance.Value;

        Settings()
        {
            try { Load(); }
            catch { }
        }

        public static string FileName => Path.Combine(GetUserDataDirectory(), "config.xml");

        /// <summary>Value for key, or null when the key is missing.</summary>
        public string this[string key]
        {
            get
            {
                lock (sync)
                {
                    string v;
                    return values.TryGetValue(key, out v) ? v : null;
                }
            }
            set
            {
                lock (sync)
                {
                    if (value == null)
                        values.Remove(key);
                    else
                        values[key] = value;
                }
            }
        }

        public bool ContainsKey(string key)
        {
            lock (sync)
                return values.ContainsKey(key);
        }

        public int GetInt32(string key, int defaultValue = 0)
        {
            double d = GetDouble(key, defaultValue);
            return (int)Math.Round(d);
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            return (float)GetDouble(key, defaultValue);
        }

        /// <summary>Parses invariant first, then the current culture (values are written with ToString()).</summary>
        public double GetDouble(string key, double defaultValue = 0)
        {
            string s = this[key];
            double d;
            if (s == null)
                return defaultValue;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ||
                double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
                return d;
            return defaultValue;
        }

        public string LogDir
        {
            get
            {
                string dir = Path.Combine(GetUserDataDirectory(), "logs");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public void Load()
        {
            string file = FileName;
            if (!File.Exists(file))
                return;
            XDocument doc = XDocument.Load(file);
            lock (sync)
            {
                foreach (XElement e in doc.Root.Elements("setting"))
                {
                    string key = (string)e.Attribute("key");
                    if (key != null)
                        values[key] = e.Value;
                }
            }
        }

        public void Save()
        {
            XElement root = new XElement("settings");
            lock (sync)
            {
                foreach (var kv in values)
                    root.Add(new XElement("setting", new XAttribute("key", kv.Key), kv.Value));
            }
            string file = FileName;
            string tmp = file + ".tmp";
            new XDocument(root).Save(tmp);
            if (File.Exists(file))
                File.Delete(file);
            File.Move(tmp, file);
        }

        /// <summary>~/torsaFen/ (created on demand), ending with a separator.</summary>
        public static string GetUserDataDirectory()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "torsaFen") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>The program's own folder, ending with a separator; plug-ins live in its "Plugins" subfolder.</summary>
        public static string GetUserPluginsDirectory()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                dir += Path.DirectorySeparatorChar;
            return dir;
        }

        public static string GetMapCacheDirectory()
        {
            string dir = Path.Combine(GetUserDataDirectory(), "gmapcache") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
