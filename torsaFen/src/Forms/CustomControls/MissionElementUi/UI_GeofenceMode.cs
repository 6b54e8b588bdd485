/*
 * Builds the edit rows for a geofence item: an exclusion checkbox and, when the mission has a
 * fence for this item, lower and upper altitude rows. Every control writes to the mission as soon
 * as it changes; there is no Apply step. Both altitude handlers edit the same GeoFence object gf
 * and pass it to ModifyFence. A change to one limit is therefore sent with the current value of
 * the other.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_GeofenceMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            // Checked when the item's command id is either exclusion variant, polygon vertex or
            // circle.
            SingleRowCheckBox geofenceModeRow =
                new SingleRowCheckBox(L.GetResourceValue("Fence rule:"),
                    L.GetResourceValue("EXCLUSION"),
                    (wp.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION ||
                    wp.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION) ? true:false);

            //Rule listener
            geofenceModeRow.OnValueChanged += (_sender, _e) =>
            {
                MainView.Mission.ModifyFence(WaypointID, geofenceModeRow.IsChecked);
            };

            //Altitude listner
            MissionStorage.GeoFence gf = MainView.Mission.GetFence(WaypointID);
            // The altitude rows are built only when GetFence returns a fence; otherwise the array
            // holds just the checkbox.
            if (gf != null)
            {
                SingleRowTextBox geofenceAltitudeLower =
                new SingleRowTextBox(L.GetResourceValue("Lower Limit Alt. (AMSL in m)")
                    , (float)gf.alt_lower_bound_m, MissionStorage.GeoFence.DEFAULT_ALT_LOWER_BOUND_M,
                    MissionStorage.GeoFence.DEFAULT_ALT_UPPER_BOUND_M, 10, false);

                geofenceAltitudeLower.OnValueChanged += (_sender, _e) =>
                {
                    // The row value is truncated to int, so 120.7 is stored as 120.
                    gf.alt_lower_bound_m = ((int)geofenceAltitudeLower.Value);
                    MainView.Mission.ModifyFence(WaypointID, gf);
                };
                c.Add(geofenceAltitudeLower);

                // Unlike the lower row, whose minimum is DEFAULT_ALT_LOWER_BOUND_M, this row's
                // minimum is 0.
                SingleRowTextBox geofenceAltitudeUpper =
                new SingleRowTextBox(L.GetResourceValue("Upper Limit Alt. (AMSL in m)")
                    , gf.alt_upper_bound_m, 0,
                    MissionStorage.GeoFence.DEFAULT_ALT_UPPER_BOUND_M, 10, false);

                geofenceAltitudeUpper.OnValueChanged += (_sender, _e) =>
                {
                    gf.alt_upper_bound_m = ((int)geofenceAltitudeUpper.Value);
                    MainView.Mission.ModifyFence(WaypointID, gf);
                };
                c.Add(geofenceAltitudeUpper);
            }



            //done
            c.Add(geofenceModeRow);

            return c.ToArray();
        }
    }
}
