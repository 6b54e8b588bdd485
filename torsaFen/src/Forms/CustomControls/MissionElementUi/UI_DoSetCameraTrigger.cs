/*
 * Builds the edit rows for a camera-trigger-distance mission item: a distance row, an Apply/Cancel
 * row that appears once the distance is edited, and a button that turns the trigger off. The
 * distance is stored in wp.p1 in autopilot units. DistanceToDisplayUnits converts it for the row,
 * and DistanceToApUnits converts it when it is written back.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoSetCameraTrigger
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

            // The value and all three numeric limits are converted, so the range is 0 to 1000 in
            // autopilot units.
            SingleRowTextBox triggerDistanceRow =
                new SingleRowTextBox(
                    L.GetResourceValue("Distance") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1), 
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(0),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), 
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), true);

            SingleRowButton disableTriggerButton = new SingleRowButton("Disable camera trigger");

            //add event handlers
            disableTriggerButton.OnPressed += (_sender, _e) =>
            {
                // Sets the row to 0 and writes it at once, without waiting for Apply; a distance
                // of 0 is what this button uses to disable the trigger.
                triggerDistanceRow.Value = 0;
                MainView.Mission.ModifyParams(WaypointID,
                    (float)MainView.UnitsConverter.DistanceToApUnits(triggerDistanceRow.Value), float.NaN, float.NaN,
                    float.NaN);
            };

            triggerDistanceRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                // Only param 1 comes from the row; the other three slots are passed as float.NaN.
                MainView.Mission.ModifyParams(WaypointID,
                    (float)MainView.UnitsConverter.DistanceToApUnits(triggerDistanceRow.Value), float.NaN, float.NaN,
                    float.NaN);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                triggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1);
                applyActionButton.Visible = false;
            };


            //done
            c.Add(disableTriggerButton);
            c.Add(applyActionButton);
            c.Add(triggerDistanceRow);

            return c.ToArray();
        }
    }
}
