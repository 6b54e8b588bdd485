/*
 * Builds the edit rows for a change-speed mission item: one airspeed row and an Apply/Cancel row
 * that appears once the value is edited. The stored speed lives in wp.p2 in autopilot units.
 * SpeedToDisplayUnits converts it for the row, and SpeedToApUnits converts it back when it is
 * written.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoChangeSpeed
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

            // Both bounds are converted the same way as the value, so the row always runs from
            // MissionMinAirspeed to 35 in autopilot units, whatever units are displayed.
            SingleRowTextBox changeAirspeedRow =
                new SingleRowTextBox(
                    L.GetResourceValue("Airspeed") + " (" + MainView.UnitsConverter.GetSpeedUnits + "):",
                    (float)MainView.UnitsConverter.SpeedToDisplayUnits(wp.p2),
                    (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MissionMinAirspeed),
                    (float)MainView.UnitsConverter.SpeedToDisplayUnits(35),
                    1, true);

            //add event handlers
            changeAirspeedRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                // Param 1 is written as 0, and slots 3 and 4 get float.NaN; only the airspeed in
                // slot 2 comes from the row.
                MainView.Mission.ModifyParams(WaypointID,
                    0,
                    (float)MainView.UnitsConverter.SpeedToApUnits(changeAirspeedRow.Value), float.NaN,
                    float.NaN);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                changeAirspeedRow.Value = (float)MainView.UnitsConverter.SpeedToDisplayUnits(wp.p2);

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);
            c.Add(changeAirspeedRow);

            return c.ToArray();
        }
    }
}
