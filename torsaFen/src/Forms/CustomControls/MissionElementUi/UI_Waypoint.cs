/*
 * Builds the altitude editor for one or more selected waypoints. SingleRowAltitudeControl supplies
 * the rows, and any altitude edit reveals the Apply/Cancel row. Apply writes one altitude to every
 * ID and then forces a single mission update. Cancel restores the row from wp.
 */
using Localization;
using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_Waypoint
    {
        public static Control[] GenerateControls(int[] WaypointID, Utilities.Locationwp wp, ref LanguageProvider L)
        {
            List<Control> uiElements = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"))
            {
                Name = "ApplyButton",
                Visible = false
            };

            Control[] SRAC = SingleRowAltitudeControl.GenerateControls(WaypointID, wp, () => {
                                                                                                    applyActionButton.Visible = true;
                                                                                                    }, ref L);
            // The last control from SingleRowAltitudeControl is taken as the altitude row; the
            // as-cast gives null if it is some other type.
            SingleRowTextBox altitudeRow = SRAC[SRAC.Length - 1] as SingleRowTextBox;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // Each selected ID receives the same altitude value from the single row.
                for (int i = 0; i < WaypointID.Length; i++)
                    MainView.Mission.ModifyAltitude(WaypointID[i], altitudeRow.Value, true);

                // One forced update, keyed by the first ID, covers the whole batch. An empty array
                // writes nothing and skips the update.
                if (WaypointID.Length != 0)
                    MainView.Mission.ForceMissionUpdate(WaypointID[0], torsaFen.MissionStorage.Mission.Action.Modify);

                applyActionButton.Visible = false;
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // The row reverts to the altitude of the one wp passed in, even when several IDs
                // are selected.
                altitudeRow.Value = wp.alt;

                applyActionButton.Visible = false;
            };

            uiElements.Add(applyActionButton);
            uiElements.AddRange(SRAC);

            return uiElements.ToArray();
        }
    }
}
