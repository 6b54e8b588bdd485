/*
 * Builds the edit rows for a loiter-to-altitude mission item: a loiter radius row, the shared
 * altitude rows and an Apply/Cancel row revealed by any edit. The radius is kept in wp.p2 in
 * autopilot units and shown in display units. Apply converts it back and writes it together with
 * the altitude, and Cancel restores both from wp.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// SubControls for Loiter Altitude type
    /// </summary>
    public static class UI_LoiterAltitude
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

            // A stored p2 of 0 becomes 100 in autopilot units before conversion, so an unset
            // radius appears as that default. The range runs from -1000 to 1000, so negative radii
            // are accepted.
            SingleRowTextBox loiterRadiusRow =
                new SingleRowTextBox(
                    L.GetResourceValue("Loiter radius") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits((wp.p2 == 0) ? 100 : wp.p2),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000),
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), false);

            Control[] altitudeControl = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp,
                delegate { applyActionButton.Visible = true; }, ref L);
            // Taken from the end of the altitude controls and assumed to be a SingleRowTextBox;
            // the as cast yields null otherwise.
            SingleRowTextBox altitudeRow = altitudeControl[altitudeControl.Length - 1] as SingleRowTextBox;

            //add event handlers
            loiterRadiusRow.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                // Only slot 2 is set from the row; slots 1, 3 and 4 are passed as float.NaN.
                MainView.Mission.ModifyParams(WaypointID,
                    float.NaN, (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value),
                    float.NaN, float.NaN,
                    true);
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                loiterRadiusRow.Value =
                    (float)MainView.UnitsConverter.DistanceToDisplayUnits((wp.p2 == 0) ? 100 : wp.p2);

                altitudeRow.Value = wp.alt;

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);
            c.Add(loiterRadiusRow);
            c.AddRange(altitudeControl);

            return c.ToArray();
        }
    }
}
