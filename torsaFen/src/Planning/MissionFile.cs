/*
 * Provides a lazily cached table of command parameter names and plain data classes that mirror a
 * JSON plan file. The plan holds geofence polygons and circles, rally points, and a mission whose
 * items may carry a survey grid and camera settings. The classes hold no logic, and
 * Newtonsoft.Json maps their property names directly to JSON keys, so renaming a property changes
 * the file format.
 */
using DarkUI.Controls;
using DLogger;
using torsaFen.SeldaTra;
using torsaFen.MissionStorage;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using Utilities;
using File = System.IO.File;
using QGPlan = torsaFen.Planning.MissionFile.QGPlan;
using QGGeofence = torsaFen.Planning.MissionFile.QGGeofence;
using QGGeofencePolygon = torsaFen.Planning.MissionFile.QGGeofencePolygon;
using QGGeofenceCircle = torsaFen.Planning.MissionFile.QGGeofenceCircle;
using QGRallyPoints = torsaFen.Planning.MissionFile.QGRallyPoints;
using QGRallyPoint = torsaFen.Planning.MissionFile.QGRallyPoint;
using QGGrid = torsaFen.Planning.MissionFile.QGGrid;
using QGMission = torsaFen.Planning.MissionFile.QGMission;
using QGMissionItem = torsaFen.Planning.MissionFile.QGMissionItem;
using QGCameraSetting = torsaFen.Planning.MissionFile.QGCameraSetting;

namespace torsaFen.Planning
{
    /// <summary>
    /// The first GetValue call reads the table with Helpers.readCMDXML, and later calls return the
    /// same dictionary. A null result would be read again on the next call.
    /// </summary>
    public class CmdParamName
    {
        private static Dictionary<string, string> cmdParamNames = null;

        public static Dictionary<string, string> GetValue()
        {
            if (cmdParamNames == null)
                cmdParamNames = Helpers.readCMDXML();
            return cmdParamNames;
        }
    }
}

namespace torsaFen.Planning.MissionFile
{
    class QGPlan
    {
        public string fileType { get; set; }
        public QGGeofence geoFence { get; set; }
        public string groundStation { get; set; }
        public QGMission mission { get; set; }
        public int version { get; set; }
        public QGRallyPoints rallyPoints { get; set; }
    }

    class QGGeofence
    {
        public List<QGGeofencePolygon> polygons { get; set; }
        public List<QGGeofenceCircle> circles { get; set; }
    }

    class QGGeofencePolygon
    {
        /// <summary>
        /// Each inner list is one vertex, with its values kept as strings rather than numbers.
        /// </summary>
        public List<List<string>> polygon { get; set; }
        public bool exclusion { get; set; }
        public string name { get; set; }
        public int alt_lower_bound_m { get; set; }
        public int alt_upper_bound_m { get; set; }
    }
    class QGGeofenceCircle
    {
        /// <summary>
        /// Without a JsonProperty attribute, Newtonsoft.Json uses the property name as it stands,
        /// so this maps to a _params key.
        /// </summary>
        public List<string> _params { get; set; }
        public bool exclusion { get; set; }
        public string name { get; set; }
        public int alt_lower_bound_m { get; set; }
        public int alt_upper_bound_m { get; set; }
    }

    class QGRallyPoints
    {
        public int version { get; set; }
        public List<QGRallyPoint> points { get; set; }
    }

    class QGRallyPoint
    {
        public float[] point { get; set; }
    }

    class QGMission
    {
        public int cruiseSpeed { get; set; }
        public int firmwareType { get; set; }
        public int hoverSpeed { get; set; }
        public List<QGMissionItem> items { get; set; }
        public List<string> plannedHomePosition { get; set; }
        public int vehicleType { get; set; }
        public int version { get; set; }
    }

    class QGMissionItem
    {
        public bool autoContinue { get; set; }
        public int command { get; set; }
        public int doJumpId { get; set; }
        public int frame { get; set; }
        /// <summary>
        /// The JSON key is params, which is a C# keyword, so the property is named _params and
        /// mapped back with JsonProperty.
        /// </summary>
        [JsonProperty("params")]
        public List<string> _params { get; set; }
        public string type { get; set; }
        public QGCameraSetting camera { get; set; }
        public float cameraTriggerDistance { get; set; }
        public bool cameraTriggerInTurnaround { get; set; }
        public string complexItemType { get; set; }
        public bool fixedValueIsAltitude { get; set; }
        public QGGrid grid { get; set; }
        public bool hoverAndCapture { get; set; }
        public bool manualGrid { get; set; }
        public List<List<string>> polygon { get; set; }
        public bool refly90Degrees { get; set; }
        public int version { get; set; }
    }
    class QGCameraSetting
    {
        public int focalLength { get; set; }
        public int imageFrontalOverlap { get; set; }
        public int imageSideOverlap { get; set; }
        public string name { get; set; }
        public int resolutionHeight { get; set; }
        public int resolutionWidth { get; set; }
        public float sensorHeight { get; set; }
        public float sensorWidth { get; set; }
    }
    /// <summary>
    /// Survey grid settings carried by a complex mission item. Names such as altitude2,
    /// doCrossPattern, laneSeparation and doTerrainFollow parallel the SurveyMissionItem fields.
    /// </summary>
    class QGGrid
    {
        public float altitude { get; set; }
        public float altitude2 { get; set; }
        public int angle { get; set; }
        public int entryLocation { get; set; }
        public bool relativeAltitude { get; set; }
        public float spacing { get; set; }
        public float width { get; set; }
        public int turnAroundDistance { get; set; }
        public bool isGrid { get; set; }
        public bool doCrossPattern { get; set; }
        public int laneSeparation { get; set; }
        public bool doTerrainFollow { get; set; }
        public float terrainAccuracy { get; set; }
    }
}
