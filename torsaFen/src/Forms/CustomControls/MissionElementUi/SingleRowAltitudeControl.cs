/*
 * Builds the controls for a waypoint's altitude row. A SingleRowTextBox is labelled relative for
 * frame 3 (MAVLink global relative altitude) and absolute otherwise, and it forwards its changes
 * to onValueChanged. When exactly one waypoint is given, the label also gets a menu to switch
 * frames. For frame 0 (MAVLink global) it adds an above-ground readout from SRTM terrain height
 * that turns red at or below ground. The returned array lists the readout before the row.
 */
using Localization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;
using MavLinkNet;
using DarkUI.Controls;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class SingleRowAltitudeControl
    {
        public static Control[] GenerateControls(int[] WaypointID, Locationwp wp, Action onValueChanged, ref LanguageProvider L)
        {
            List<Control> returnList = new List<Control>();

            // The final argument is true for every frame except 3.
            SingleRowTextBox altitudeRow = new SingleRowTextBox(wp.frame == 3 ? L.GetResourceValue("Altitude Relative (m):") : L.GetResourceValue("Altitude Absolute (m):"),
                         wp.alt, float.MinValue, float.MaxValue, 5.0f, (wp.frame == 3 ? 0 : 1) == 1);
            altitudeRow.OnValueChanged += (sender, e) => onValueChanged();

            // A multi-waypoint selection gets only the altitude row, because the menu and the
            // readout act on a single waypoint.
            if (WaypointID.Length == 1)
            {
                // right click menu
                ContextMenu contextMenu = new ContextMenu();
                altitudeRow.LabelContextMenu = contextMenu;
                MenuItem menuabs = new MenuItem(L.GetResourceValue("Absolute"));
                MenuItem menurel = new MenuItem(L.GetResourceValue("Relative"));
                menuabs.Click += (s, e) =>
                {
                    if (wp.frame == 0)
                        return;
                    // Adds terrain height to the current altitude and rounds up: terrain 123.4 and
                    // alt 50 give 174. The altitude is set before the frame is switched to Global.
                    float absalt = (float)Math.Ceiling(srtm.getAltitude(wp.lat, wp.lng, 16).alt + wp.alt);
                    MainView.Mission.ModifyAltitude(WaypointID[0], absalt, true);
                    MainView.Mission.ModifyWaypointFrame(WaypointID[0], MavFrame.Global, false);
                };
                // Switching to relative changes only the frame; the stored altitude number stays
                // as it is.
                menurel.Click += (s, e) => MainView.Mission.ModifyWaypointFrame(WaypointID[0], MavFrame.GlobalRelativeAlt, false);
                contextMenu.MenuItems.AddRange(new[] { menuabs, menurel });

                if (wp.frame == 0)
                {
                    // With alt 150 and terrain 160 this is -10, so the readout starts red.
                    float agl = wp.alt - (float)srtm.getAltitude(wp.lat, wp.lng, 16).alt;
                    DarkLabel aglInfo = new DarkLabel
                    {
                        Dock = DockStyle.Top,
                        AutoSize = false,
                        TextAlign = ContentAlignment.MiddleCenter,
                        Text = L.GetResourceValue("Altitude AGL") + ": " + agl.ToString("0.00"),
                        Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold)
                    };
                    Color aglFore = aglInfo.ForeColor;
                    // Each edit fetches terrain height again and recomputes the readout from the
                    // row's current value.
                    altitudeRow.OnValueChanged += (sender, e) =>
                    {
                        float agla = altitudeRow.Value - (float)srtm.getAltitude(wp.lat, wp.lng, 16).alt;
                        aglInfo.Text = "Altitude AGL: " + agla.ToString("0.00");
                        if (agla <= 0)
                        {
                            aglInfo.BackColor = System.Drawing.Color.Red;
                            aglInfo.ForeColor = System.Drawing.Color.White;
                        }
                        else
                        {
                            aglInfo.ResetBackColor();
                            aglInfo.ForeColor = aglFore;
                        }
                    };
                    if (agl <= 0)
                    {
                        aglInfo.BackColor = System.Drawing.Color.Red;
                        aglInfo.ForeColor = System.Drawing.Color.White;
                    }

                    returnList.Add(aglInfo);
                }
            }

            returnList.Add(altitudeRow);
            return returnList.ToArray();
        }
    }
}
