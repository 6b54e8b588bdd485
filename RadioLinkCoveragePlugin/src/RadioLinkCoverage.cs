/*
 * Plugin that adds a toolbar toggle for a radio link coverage overlay on the mission map.
 * RunOnStart installs the button, an overlay and a handler for the map's route-generated event.
 * The button flips MainView.isRadioLinkShow and asks the map to regenerate the route. Whenever the
 * route is generated, the overlay is cleared. If the flag is set, a RadioLinkTracer is run over
 * the plain mission and its result is added as one GMapMarkerRadioLink.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Plugins;
using GMap.NET.WindowsForms;
using DarkUI.Docking;
using torsaFen.Forms.Docking;
using torsaFen;
using GMap.NET;
using Utilities;

namespace RadioLinkCoveragePlugin
{
    public class RadioLinkCoverage : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }
        public bool isWidget => false;
        public string Name => "Radiolink Coverage Overlay";
        public string MenuPath => "";
        public string gcsVersion => "1.5.0.x";
        public bool isLicenseValidated { get; set; }

        /// <summary>
        /// 叠加图层
        /// </summary>
        public GMapOverlay infooverlay = new GMapOverlay("infooverlay");

        public void Run()
        {

        }

        public void RunOnStart()
        {
            MainView mainView = MainView.GetInstance();
            ToolStripButton tsButton = new ToolStripButton()
            {
                Alignment = ToolStripItemAlignment.Right,
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Name = "BTN_RadioLink",
                ToolTipText = "Show radio link coverage",
                Text = "Show Radiolink coverage",
                Size = new Size(29, 29),
                Margin = new Padding(7, 1, 0, 2),
                Image = Properties.Resources.radioLink,
                ImageScaling = ToolStripItemImageScaling.None,
                ImageTransparentColor = Color.Magenta
            };
            // The button goes just before the item named MissionWarning when that item exists,
            // otherwise at the end of the strip.
            int pos = -1;
            for (int i = 0; i < mainView.TopMenuToolStrip.Items.Count; i++)
            {
                if (mainView.TopMenuToolStrip.Items[i].Name == "MissionWarning")
                {
                    pos = i;
                    break;
                }
            }
            if (pos >= 0)
                mainView.TopMenuToolStrip.Items.Insert(pos, tsButton);
            else
                mainView.TopMenuToolStrip.Items.Add(tsButton);
            tsButton.Visible = true;
            tsButton.AutoSize = true;
            tsButton.Click += TsButton_Click;
            // Swaps the icon for the day or night variant whenever the colour mode changes.
            MainView.ColorModeSwitched += delegate (object sender, EventArgs e)
            {
                tsButton.Image = MainView.isDayMode ? Properties.Resources.radioLink : Properties.Resources.radioLink_b;
            };

            // The guard keeps the overlay from being added twice; inserting at index 0 puts it
            // first in the map's overlay list.
            if (!MainView._dockMap.Map.MapControl.Overlays.Contains(infooverlay))
            {
                MainView._dockMap.Map.MapControl.Overlays.Insert(0, infooverlay);
            }

            MainView._dockMap.OnFlightRouteGenerated += OnFlightRouteGenerated;
        }

        public void RunOnClose()
        {
        }

        private void OnFlightRouteGenerated(object sender, EventArgs e)
        {
            try
            {
                // Clearing first leaves at most one trace marker on the overlay, and with the flag
                // off the handler only removes the old trace.
                infooverlay.Clear();
                if(MainView.isRadioLinkShow)
                    DrawRadiolinkTrace(MainView.Mission.GeneratePlainMission());
            }
            catch
            {
                // Any failure while building the trace is swallowed and only written to debug
                // output, which leaves the overlay cleared.
                Debug.WriteLine("RadioLink was failed");
            }
        }

        private void TsButton_Click(object sender, EventArgs e)
        {
            // This only toggles the flag; the overlay itself is changed in OnFlightRouteGenerated,
            // which reads it.
            MainView.isRadioLinkShow = (!MainView.isRadioLinkShow);
            MainView._dockMap.GenerateFlightRoute();
        }

        private void DrawRadiolinkTrace(List<Locationwp> Route)
        {
            if (Route.Count > 0)
            {
                const float DEFAULT_RADIO_DEVICE_HEIGHT = 5f;
                // The first mission item serves as the ground station position, with the antenna
                // assumed 5 above the terrain height.
                RadioLinkTracer TracerResult = new RadioLinkTracer(Route[0].toLatLonAlt(), Route, DEFAULT_RADIO_DEVICE_HEIGHT);
                if (TracerResult.RadioLink.Count > 0)
                {
                    GMapMarkerRadioLink gmMarker = new GMapMarkerRadioLink(TracerResult.RadioLink);
                    infooverlay.Markers.Add(gmMarker);            
                }
            }
        }
    }

}
