/*
 * Builds the edit rows for an unlimited loiter item: a figure-eight toggle with its yaw, radius
 * and altitude. It uses the same hidden Apply/Cancel flow as the loiter-turns rows, but has no
 * turn count. Apply leaves params 1 and 2 as NaN and writes the radius in autopilot units to param
 * 3. It writes the yaw, or NaN when the figure-eight is off, to param 4, and then sets the
 * altitude.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using Utilities;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LoiterUnlim
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> controlsList = new List<Control>();

            var applyActionButton = new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true, true) { Name = "ApplyButton", Visible = false };

            var loiterYawRow = new SingleRowTextBox(L.GetResourceValue("8 shape yaw (deg):"), float.IsNaN(wp.p4) ? 0 : wp.p4, 0, 359, 10);
            var useLoiterYaw = new SingleRowCheckBox(L.GetResourceValue("Loiter 8 shape:"), L.GetResourceValue("Enable"), !float.IsNaN(wp.p4));
            // The radius shows as 100 before conversion when p3 is 0. Its lower bound is 151 if p4
            // held a yaw when the row was built, and -1000 otherwise.
            var loiterRadiusRow = new SingleRowTextBox(L.GetResourceValue("Loiter radius") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3), float.IsNaN(wp.p4) ? (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000) : (float)MainView.UnitsConverter.DistanceToDisplayUnits(151), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            var altitudeControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true, ref L);
            // Relies on the altitude helper returning its value row last.
            var altitudeRow = altitudeControls.Last() as SingleRowTextBox;

            loiterYawRow.Visible = useLoiterYaw.IsChecked;

            loiterYawRow.OnValueChanged += (s, e) => applyActionButton.Visible = true;
            useLoiterYaw.OnValueChanged += (sender, e) =>
            {
                // Turning the figure-eight on with a stored radius below 151 lifts the shown
                // radius to 151 in display units.
                if (useLoiterYaw.IsChecked && wp.p3 < 151) loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(151);
                loiterYawRow.Visible = useLoiterYaw.IsChecked;
                applyActionButton.Visible = true;
            };
            loiterRadiusRow.OnValueChanged += (s, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                MainView.Mission.ModifyParams(WaypointID, float.NaN, float.NaN, (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value), useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN);
                MainView.Mission.ModifyParam4(WaypointID, useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN);
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value, false);
            };

            // Restores each row from wp. Hiding the Apply row comes last, so change handlers fired
            // by these sets cannot leave it shown.
            applyActionButton.OnCancelPressed += (sender, e) => {
                useLoiterYaw.IsChecked = !float.IsNaN(wp.p4);
                loiterYawRow.Value = float.IsNaN(wp.p4) ? 0 : wp.p4;
                loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3);
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };

            controlsList.Add(applyActionButton);
            controlsList.Add(loiterYawRow);
            controlsList.Add(useLoiterYaw);
            controlsList.Add(loiterRadiusRow);
            controlsList.AddRange(altitudeControls);

            return controlsList.ToArray();
        }
    }
}
