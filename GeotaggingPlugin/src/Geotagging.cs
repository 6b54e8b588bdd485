/*
 * Plugin entry that exposes a menu path and, when run, opens a new GeotaggingUI as a document in
 * the main view; startup clears pluginUI and close does nothing.
 */
using DarkUI.Docking;
using Plugins;

namespace GeotaggingPlugin
{
    public class Geotagging : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }

        public bool isWidget => false;

        public string Name => "Geo tagging tool";

        public string MenuPath => "Tools/Geo tagging tool";

        public string gcsVersion { get => "1.8.11.0"; }

        public bool isLicenseValidated { get; set; }

        public void RunOnStart()
        {
            // pluginUI starts as null, so the UI exists only once Run creates it.
            pluginUI = null;
        }

        public void Run()
        {
            // Each call builds a fresh GeotaggingUI and passes it with a fixed document key.
            torsaFen.MainView.GetInstance().CreateActivateDocument(new GeotaggingUI(), "PluginGeotaggingTool");
        }

        public void RunOnClose()
        {

        }
    }
}
