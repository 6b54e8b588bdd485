/*
 * Plugin entry point. Run creates the vibration plot dock as the plugin window and gives it a
 * fixed serialization key. The start and close hooks do nothing, so all live behaviour sits in the
 * dock itself.
 */
using MavLinkNet;
using System.Windows.Forms;
using Plugins;

namespace VibrationPlotPlugin
{
    public class VibrationPlot: IPlugin
    {
        public DarkUI.Docking.DarkToolWindow pluginUI { get; set; }
        public string Name { get => "Vibration Plot"; }

        public string MenuPath { get => "View/Vibration plot"; }

        public string gcsVersion { get => "1.5.0.x"; }

        public bool isWidget { get => true;  }

        public bool isLicenseValidated { get; set; }

        public void Run()
        {
            pluginUI = new VibrationPlotDock();
            this.pluginUI.SerializationKey = "VibrationPlotPlugin";
        }

        public void RunOnClose()
        {
        }
        
        public void RunOnStart()
        {
        }
    }
}
