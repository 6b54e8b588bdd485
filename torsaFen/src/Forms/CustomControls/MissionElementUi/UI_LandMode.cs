/*
 * Builds the edit rows for a land mission item. It has two checkboxes stored as 1 or 0 in wp.p1
 * and wp.p2, the shared altitude rows, a button that moves the item and an Apply/Cancel row. Edits
 * to the checkboxes or the altitude reveal Apply, which writes both params and the altitude;
 * Cancel restores them from wp. The position button writes straight to the mission and hides the
 * Apply row.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LandMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton =
                new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true,
                true)
                { Name = "ApplyButton", Visible = false };

            // Checked only when p1 is exactly 1; any other stored value shows unchecked and is
            // written back as 0 on Apply.
            SingleRowCheckBox landModeRow =
                new SingleRowCheckBox(L.GetResourceValue("Continue mission?"), "",
                    (wp.p1 == 1) ? true : false);


            SingleRowCheckBox landAtTakeoff = new SingleRowCheckBox(L.GetResourceValue("Land at Takeoff"), "", (wp.p2 == 1) ? true : false);

            SingleRowButton setCurrentCoordsButton =
                new SingleRowButton(L.GetResourceValue("Set at UAV position"));

            // The altitude controls call this delegate on change, which reveals the Apply row like
            // the other inputs.
            Control[] altitudeControl = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp,
                delegate { applyActionButton.Visible = true; }, ref L);
            // Relies on the last altitude control being a SingleRowTextBox; if it is not, the as
            // cast yields null.
            SingleRowTextBox altitudeRow = altitudeControl[altitudeControl.Length - 1] as SingleRowTextBox;

            //add event handlers
            landModeRow.OnValueChanged += (_sender, _e) =>
            applyActionButton.Visible = true;
            landAtTakeoff.OnValueChanged += (_sender, _e) => applyActionButton.Visible = true;

            setCurrentCoordsButton.OnPressed += (_sender, _e) =>
            {

                // With a connection, the vehicle's position is used only if it is connected,
                // disarmed and reporting a nonzero latitude and longitude; otherwise the press
                // does nothing. Without a connection, the mission's home position is used. Either
                // way the altitude stays wp.alt.
                if (MainView.MavConnection != null)
                {
                    if (MainView.MavConnection.IsConnected && !MainView.MavConnection.CurrentState.IsVehicleArmed && MainView.MavConnection.CurrentState.VehicleLatitude != 0 && MainView.MavConnection.CurrentState.VehicleLongitude != 0)
                    {
                        MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(
                            MainView.MavConnection.CurrentState.VehicleLatitude,
                            MainView.MavConnection.CurrentState.VehicleLongitude,
                            wp.alt));
                        applyActionButton.Visible = false;
                    }
                }
                else
                {
                    MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(
                        MainView.Mission.HomePosition.lat,
                        MainView.Mission.HomePosition.lng,
                        wp.alt));
                    applyActionButton.Visible = false;
                }

            };

            applyActionButton.OnApplyPressed += (_sender, _e) =>
            {
                MainView.Mission.ModifyParam1(WaypointID,
                    landModeRow.IsChecked ? 1 : 0, true);
                MainView.Mission.ModifyParam2(WaypointID,
                    landAtTakeoff.IsChecked ? 1 : 0, true);

                MainView.Mission.ModifyAltitude(WaypointID,
                    altitudeRow.Value);
            };

            applyActionButton.OnCancelPressed += (_sender, _e) =>
            {
                // Cancel restores the checkboxes with the same equals-1 test used at construction.
                altitudeRow.Value = wp.alt;
                landModeRow.IsChecked = (wp.p1 == 1) ? true : false;
                landAtTakeoff.IsChecked = (wp.p2 == 1) ? true : false;

                applyActionButton.Visible = false;
            };

            //done
            c.Add(applyActionButton);
            c.Add(setCurrentCoordsButton);
            c.Add(landAtTakeoff);
            c.Add(landModeRow);
            c.AddRange(altitudeControl);

            return c.ToArray();
        }
    }
}
