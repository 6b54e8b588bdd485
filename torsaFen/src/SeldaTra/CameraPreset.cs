/*
 * Loads named camera presets (focal length, sensor and image sizes, maximum height, angle and
 * payload type) from an XML file in the executable's folder. The presets are held in one shared
 * instance that is created by the first GetInstance call. Callers list the preset names or look up
 * a preset by name. A missing file gives an empty list. A read or parse error is logged, and the
 * presets read before it are kept.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.IO;

namespace torsaFen.SeldaTra
{
    /// <summary>
    /// One camera preset; any numeric field whose element was missing from the file stays NaN, and
    /// missing text fields stay empty.
    /// </summary>
    public struct CameraPresetData
    {
        public string CameraName { get; set; }
        public float FocusLength { get; set; }
        public float SensorWidth { get; set; }
        public float SensorHeight { get; set; }
        public float ImageWidth { get; set; }
        public float ImageHeight { get; set; }
        public float MaxHeight { get; set; }
        public float AlphaAngle { get; set; }
        public string PayloadType { get; set; }
    }

    public class CameraPreset
    {
        // xml presets file filename with path
        private const string presetsFileName = @"xml_definitions\CameraPresets.xml";

        /// <summary>
        /// Shared instance, created lazily by GetInstance and then reused for the life of the
        /// process.
        /// </summary>
        private static CameraPreset _cameraPreset;

        private List<CameraPresetData> CameraPresets;

        private CameraPreset()
        {
            // Get the directory of the current executable
            string currentExePath = Assembly.GetExecutingAssembly().Location;
            string directoryPath = Path.GetDirectoryName(currentExePath);

            // The file is read once, here; later edits to it are not picked up by the existing
            // instance.
            CameraPresets = LoadPresetsFromFile(Path.Combine(directoryPath, presetsFileName));
        }

        private List<CameraPresetData> LoadPresetsFromFile(string filename)
        {
            bool fileExists = System.IO.File.Exists(filename);
            var cameraPresets = new List<CameraPresetData>();

            if (!fileExists)
                return cameraPresets;

            try
            {
                using (XmlTextReader xmlreader = new XmlTextReader(filename))
                {
                    // With no resolver, external DTDs and entities named in the file are not
                    // fetched.
                    xmlreader.XmlResolver = null;
                    while (xmlreader.Read())
                    {
                        xmlreader.MoveToElement();
                        if (xmlreader.Name == "Cameras")
                        {
                            // Inside Cameras, each element named Camera starts a new record with
                            // NaN or empty defaults.
                            while (xmlreader.Read())
                            {
                                if (xmlreader.Name == "Camera")
                                {
                                    string cameraName = string.Empty;
                                    float flen = float.NaN;
                                    float senw = float.NaN;
                                    float senh = float.NaN;
                                    float imgw = float.NaN;
                                    float imgh = float.NaN;
                                    float mh = float.NaN;
                                    float alpha = float.NaN;
                                    string payloadType = string.Empty;
                                    // The loop walks the Camera element's children, and ReadString
                                    // moves the reader past each value it reads.
                                    while (xmlreader.Read())
                                    {
                                        switch (xmlreader.Name)
                                        {
                                            case "name":
                                                cameraName = xmlreader.ReadString();
                                                break;
                                            case "flen":
                                                // The en-US culture makes a dot the decimal
                                                // separator whatever the machine's locale, so "35.5"
                                                // parses the same everywhere; a bad number throws
                                                // and ends the whole load.
                                                flen = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "senw":
                                                senw = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "senh":
                                                senh = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "imgw":
                                                imgw = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "imgh":
                                                imgh = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "mh":
                                                mh = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "alpha":
                                                alpha = float.Parse(xmlreader.ReadString(), new CultureInfo("en-US"));
                                                break;
                                            case "ptype":
                                                payloadType = xmlreader.ReadString();
                                                break;
                                        }
                                        // Need to do this as soon as the element is done (element/Camera done)
                                        if (xmlreader.Name.Equals("Camera"))
                                        {
                                            cameraPresets.Add(new CameraPresetData()
                                            {
                                                CameraName = cameraName,
                                                FocusLength = flen,
                                                SensorWidth = senw,
                                                SensorHeight = senh,
                                                ImageWidth = imgw,
                                                ImageHeight = imgh,
                                                MaxHeight = mh,
                                                AlphaAngle = alpha,
                                                PayloadType = payloadType
                                            });
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Failed to read xml camera presets data.");
                // The list is declared outside the try, so cameras read before a failure are still
                // returned after this log entry.
                MainView.log.Error("CameraPreset: Failed to read xml camera presets data.", ex);
            }

            return cameraPresets;
        }

        public static CameraPreset GetInstance()
        {
            // The instance is created on first use, which means this is when the file is read.
            if (_cameraPreset == null)
                _cameraPreset = new CameraPreset();

            return _cameraPreset;
        }

        /// <summary>
        /// Names in file order, duplicates included.
        /// </summary>
        public string[] GetCameraPresets()
        {
            var retVal = new List<string>();
            CameraPresets.ForEach(element => retVal.Add(element.CameraName));

            return retVal.ToArray();
        }

        /// <summary>
        /// The first match wins for duplicate names; if nothing matches, the default struct comes
        /// back with a null name and zero values, not NaN.
        /// </summary>
        public CameraPresetData GetPresetByName(string cameraName) => CameraPresets.FirstOrDefault(x => x.CameraName.Equals(cameraName));
    }
}
