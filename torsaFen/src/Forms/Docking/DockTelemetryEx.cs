/*
 * Declares a dockable tool window titled Telemetry that opens in the left dock area by default.
 */
using DarkUI.Docking;

namespace torsaFen.Forms.Docking
{
    internal class DockTelemetryEx : DarkToolWindow
    {
        public DockTelemetryEx()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            DefaultDockArea = DarkDockArea.Left;
            DockText = "Telemetry";
            Name = "DockTelemetryEx";
            SerializationKey = "DockTelemetryEx";
            Size = new System.Drawing.Size(275, 440);
            ResumeLayout(false);
        }
    }
}
