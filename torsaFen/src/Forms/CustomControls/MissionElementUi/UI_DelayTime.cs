/*
 * Builds the edit rows for a delay mission item. Four numeric rows are bound to wp.p1 through
 * wp.p4: hold seconds, then UTC hour, minute and second. A hidden Apply/Cancel row appears after
 * any edit. Apply writes all four row values to the mission in one ModifyParams call. Cancel puts
 * back the values wp held when the rows were built and hides the row again. The returned array
 * starts with the button row and then lists the rows from p4 down to p1.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DelayTime
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control> ();

            // Starts hidden, and only the OnValueChanged handlers below show it.
            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

            // Bounds are 0 to 3600, so the hold can be at most one hour.
            SingleRowTextBox holdParam1Row =
                new SingleRowTextBox(L.GetResourceValue("Hold (sec):"), wp.p1, 0, 3600, 5, true);

            // The hour, minute and second rows are bounded to a valid clock time: 0–23 for the
            // hour and 0–59 for the minute and second.
            SingleRowTextBox holdParam2Row =
                new SingleRowTextBox(L.GetResourceValue("Hour (UTC):"), wp.p2,0,23, 1, true);

            SingleRowTextBox holdParam3Row =
                new SingleRowTextBox(L.GetResourceValue("Minute (UTC):"), wp.p3, 0, 59, 5, true);

            SingleRowTextBox holdParam4Row =
                new SingleRowTextBox(L.GetResourceValue("Second (UTC):"), wp.p4, 0, 59, 30, true);

            //add event handlers
            holdParam1Row.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            holdParam2Row.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            holdParam3Row.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            holdParam4Row.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                MainView.Mission.ModifyParams(WaypointID, holdParam1Row.Value,
                    holdParam2Row.Value, holdParam3Row.Value, holdParam4Row.Value);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                holdParam1Row.Value = wp.p1;
                holdParam2Row.Value = wp.p2;
                holdParam3Row.Value = wp.p3;
                holdParam4Row.Value = wp.p4;

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);

            c.Add(holdParam4Row);
            c.Add(holdParam3Row);

            c.Add(holdParam2Row);
            c.Add(holdParam1Row);

            return c.ToArray();
        }
    }
}
