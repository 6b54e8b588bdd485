/*
 * Builds the edit rows for a jump mission item: a target-waypoint row and a repeat-count row,
 * behind an Apply/Cancel row. The target is stored zero-based in wp.p1 but shown one-based. It is
 * incremented for display and on Cancel, and decremented when Apply writes it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoJump
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };
            
            // Shown as p1 + 1 and bounded from 1 to WaypointCount - 1; for example, a stored p1 of
            // 4 shows as waypoint #5.
            SingleRowTextBox waypointIdRow = new SingleRowTextBox(L.GetResourceValue("Jump to waypoint #:"),
                wp.p1 + 1, 1, MainView.Mission.WaypointCount - 1, 1, true);

            SingleRowTextBox repeatRow = new SingleRowTextBox(L.GetResourceValue("Repeat times:"),
                wp.p2, 1, 100, 1, true);

            //add event handlers
            waypointIdRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            repeatRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                // Param 1 and param 2 are written in two calls, each passing float.NaN for the
                // slots it does not set. Only the first call passes the extra true argument.
                MainView.Mission.ModifyParams(WaypointID,
                    waypointIdRow.Value - 1, float.NaN, float.NaN, float.NaN,
                    true);
                MainView.Mission.ModifyParams(WaypointID,
                    float.NaN, repeatRow.Value, float.NaN, float.NaN);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                waypointIdRow.Value = wp.p1 + 1;
                repeatRow.Value = wp.p2;

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);
            c.Add(repeatRow);
            c.Add(waypointIdRow);

            return c.ToArray();
        }
    }
}
