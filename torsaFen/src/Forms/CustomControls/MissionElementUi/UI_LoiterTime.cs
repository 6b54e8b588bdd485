/*
 * Builds the edit rows for a timed loiter mission item. It covers the hold time in wp.p1, the
 * loiter radius in wp.p3, an optional figure-eight yaw in wp.p4, the shared altitude rows and an
 * Apply/Cancel row. A NaN p4 means the figure-eight is off; the checkbox reflects that and shows
 * or hides the yaw row. Every edit reveals Apply, which writes time, radius, yaw and altitude, and
 * Cancel restores all of them from wp.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// SubControls for Loiter Time type
    /// </summary>
    public static class UI_LoiterTime
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

         
            // A NaN p4 is shown as 0 so the row has a number, and the row is hidden in that case.
            SingleRowTextBox loiterYawRow = new SingleRowTextBox(L.GetResourceValue("8 shape yaw (deg):"), float.IsNaN(wp.p4) ? 0 : wp.p4, 0, 359, 10, false);


            SingleRowCheckBox useLoiterYaw =
                new SingleRowCheckBox(L.GetResourceValue("Loiter 8 shape:"), "Enable", (float.IsNaN(wp.p4) ? false : true));

            


            // A stored p3 of 0 shows as 100. The minimum is fixed here from wp.p4: -1000 when the
            // figure-eight is off, 151 when it is on. Toggling the checkbox later does not change
            // it.
            SingleRowTextBox loiterRadiusRow =
                new SingleRowTextBox(
                    L.GetResourceValue("Loiter radius") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits((wp.p3 == 0) ? 100 : wp.p3),
                    float.IsNaN(wp.p4) ? (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000) : (float)MainView.UnitsConverter.DistanceToDisplayUnits(151),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), false);

            SingleRowTextBox loiterTimeRow =
                new SingleRowTextBox(L.GetResourceValue("Hold (sec):"), wp.p1, 0, 60000, 30, true);

            Control[] altitudeControl = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp,
                delegate { applyActionButton.Visible = true; }, ref L);
            SingleRowTextBox altitudeRow = altitudeControl[altitudeControl.Length - 1] as SingleRowTextBox;

            //Loiter8 shape add event handlers
            loiterYawRow.Visible = useLoiterYaw.IsChecked;
            loiterYawRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            // Turning the figure-eight on raises the radius row to 151 when the stored wp.p3, not
            // the row's current value, is below 151. The yaw row's visibility follows the checkbox
            // either way.
            useLoiterYaw.OnValueChanged += (_sender, _e) => { if (useLoiterYaw.IsChecked && wp.p3 < 151) loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(151); loiterYawRow.Visible = useLoiterYaw.IsChecked; applyActionButton.Visible = true; };

            //add event handlers
            loiterRadiusRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;
            loiterTimeRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                
                // p4 is sent here and again through ModifyParam4 with the same value: the yaw when
                // the figure-eight is on, NaN when it is off. p2 is passed as NaN.
                MainView.Mission.ModifyParams(WaypointID,
                    loiterTimeRow.Value, float.NaN,
                    (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value),
                                                            useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN,
                    true);
                
                MainView.Mission.ModifyParam4(WaypointID, useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN, true);


                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                // The checkbox is restored first, from whether p4 is NaN, and then the yaw value.
                useLoiterYaw.IsChecked = !float.IsNaN(wp.p4);
                loiterYawRow.Value = float.IsNaN(wp.p4) ? 0 : wp.p4;

                loiterRadiusRow.Value =
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits((wp.p3 == 0) ? 100 : wp.p3);

                loiterTimeRow.Value = wp.p1;
                altitudeRow.Value = wp.alt;

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);
            c.Add(loiterYawRow);
            c.Add(useLoiterYaw);
            c.Add(loiterRadiusRow);
            c.Add(loiterTimeRow);
            c.AddRange(altitudeControl);

            return c.ToArray();
        }
    }
}
