/*
 * Registers the battery widget with the plugin system as a widget under the View menu. Run creates
 * the BatteryWidgetDock window and gives it a fixed SerializationKey for the docking layout.
 */
using DarkUI.Docking;
using DarkUI.Win32;
using torsaFen;
using Plugins;
using MavLinkNet;
using System.Windows.Forms;

namespace BatteryWidgetPlugin
{
    public class BatteryWidget : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }

        public string Name => "Battery Widget";

        public string MenuPath => "View/Battery Widget";

        public string gcsVersion => "1.8.11.0";

        public bool isWidget => true;

        public bool isLicenseValidated { get; set; }

        public void Run()
        {
            pluginUI = new BatteryWidgetDock();
            pluginUI.SerializationKey = "BatteryWidgetPlugin";
        }

        public void RunOnClose()
        {
            
        }

        public void RunOnStart()
        {
            
        }
    }
}
