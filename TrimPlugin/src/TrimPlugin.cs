/*
 * Registers a ground station menu plug-in whose Run opens a new trim configuration document only
 * while MainView reports a live connection, and shows an error dialog otherwise. ParamMetaData
 * keeps a parameter description list, read once from a JSON file by a lazily created single
 * instance, and finds entries by parameter name. If the file is missing, that first access fails.
 */
using DarkUI.Docking;
using DarkUI.Forms;
using torsaFen;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Plugins;

namespace TrimPlugin
{
    /// <summary>
    /// Holds one entry of the JSON array, with each property bound to its JSON key; a numeric key
    /// that is absent from an entry deserializes to 0.
    /// </summary>
    internal class Metadata
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("default")]
        public float Default { get; set; }
        [JsonProperty("group")]
        public string Group { get; set; }
        [JsonProperty("shortDesc")]
        public string ShortDesc { get; set; }
        [JsonProperty("longDesc")]
        public string LongDesc { get; set; }
        [JsonProperty("units")]
        public string Units { get; set; }
        [JsonProperty("min")]
        public float MinValue { get; set; }
        [JsonProperty("max")]
        public float MaxValue { get; set; }
        [JsonProperty("decimalPlaces")]
        public int DecimalPlaces { get; set; }
    }

    /// <summary>
    /// Responsible for load Metadata list
    /// </summary>
    internal class ParamMetaData
    {
        private static ParamMetaData _instance;
        /// <summary>
        /// Static and assigned only by LoadMetaData, so it stays null until the first GetInstance
        /// call succeeds.
        /// </summary>
        private static List<Metadata> metaDataCollection;

        /// <summary>
        /// Singleton getInstance
        /// </summary>
        public static ParamMetaData GetInstance()
        {
            // The first call builds the instance, which reads the file; if that constructor
            // throws, _instance stays null and the next call tries the file again.
            if (_instance == null)
                _instance = new ParamMetaData();

            return _instance;
        }

        /// <summary>
        /// Retrive the absolute file path 
        /// </summary>
        private static string GetMetaPath()
        {
            // Built from the process working directory rather than the executable's folder, so a
            // working directory of D:\gcs gives D:\gcs\Metadata\MockLink.Parameter.MetaData.json.
            return string.Format("{0}{1}Metadata{2}MockLink.Parameter.MetaData.json", Environment.CurrentDirectory, Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);
        }

        private ParamMetaData()
        {
            LoadMetaData();
        }

        private static void LoadMetaData()
        {
            string filePath = GetMetaPath();

            if (File.Exists(filePath))
            {
                using (StreamReader r = new StreamReader(filePath))
                {
                    string jsonData = r.ReadToEnd();
                    metaDataCollection = JsonConvert.DeserializeObject<List<Metadata>>(jsonData);
                }
            }

            else
            {
                // Propagates out of the constructor and GetInstance to whoever first asked for the
                // instance.
                throw new FileNotFoundException("Metafile not found");
            }
        }

        /// <summary>
        /// Find the metadata item compare to param name
        /// </summary>
        public Metadata FindMetaByParamName(string paramName)
        {
            if (string.IsNullOrEmpty(paramName))
                return null;

            // Only the stored name is upper-cased, so the caller must pass an upper-case name:
            // "ROLL_TRIM" matches an entry named "Roll_Trim", but "roll_trim" does not. The first
            // match is returned, or null when none matches.
            Metadata metaItem = metaDataCollection.Find(x => x.Name.ToUpper().Equals(paramName));

            return metaItem;
        }
    }

    /// <summary>
    /// The host reads these members to place the entry in its plug-in list and calls Run when the
    /// menu item is clicked.
    /// </summary>
    public class TrimPlugin : IPlugin
    {
        /// <summary>
        /// Required
        /// Name of the plugin
        /// </summary>
        public string Name
        {
            get { return "Trim ailerons setup"; }
        }

        /// <summary>
        /// Required
        /// MenuPath of the plugin in plugin list
        /// Action Tab: Settings
        /// </summary>
        public string MenuPath
        {
            // The part before the slash is the action tab and the part after it is the entry text.
            get { return "Settings/Trim ailerons setup"; }
        }

        /// <summary>
        /// Required
        /// Check license with GCS version
        /// </summary>
        public string gcsVersion
        {
            get { return "1.5.0.x"; }
        }

        /// <summary>
        /// Required
        /// Enable plugin by checking LicenseKey
        /// </summary>
        public bool isLicenseValidated { get; set; }

        /// <summary>
        /// Required
        /// UI of plugin
        /// </summary>
        public DarkToolWindow pluginUI { get; set; }

        /// <summary>
        /// Required
        /// Check for if UI is widget type, then skip licensing
        /// </summary>
        public bool isWidget
        {
            get { return false; }
        }

        /// <summary>
        /// Actions while menuItem is clicked
        /// </summary>
        public void Run()
        {
            // The connection is checked on each click, and every successful click creates a fresh
            // TrimConfig document.
            if (MainView.MavConnection != null)
            {
                MainView.GetInstance().CreateActivateDocument(new TrimConfig(), "TrimConfigUI");
            }
            else
            {
                DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error", DarkDialogButton.Ok);
            }
        }

        /// <summary>
        /// Actions before GCScloses
        /// </summary>
        public void RunOnClose()
        {
        }

        /// <summary>
        /// Actions while GCS starts up
        /// </summary>
        public void RunOnStart()
        {
        }
    }
}
