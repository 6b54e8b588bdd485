/*
 * Lets a map operator send quick flight commands to a connected vehicle and keeps the matching
 * quick-control panels in step with the vehicle's state. Button handlers check that a connection
 * exists, read and normalise the text box value, then call a shared worker: GoToLocationAction,
 * ChangeLoiterYaw, ChangeAltitude, ChangeLoiterRadius or ChangeAirspeed. The workers validate the
 * value against vehicle state, terrain, geofences or parameters, and may ask for confirmation on
 * the UI thread. They then send a MAVLink DO_REPOSITION or DO_CHANGE_SPEED command on a background
 * task and record the new target through SetTargetGlobalInt. ToggleQuickControls and
 * ToggleQuickActions marshal onto the UI thread and show or hide controls by arm state and flight
 * mode, and the last mode applied is cached in _flightModeQuickControls.
 */
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using torsaFen.Forms.CustomControls;
using GMap.NET;
using GMap.NET.WindowsForms;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// This is the parent class for the map dockable window, it houses the map and everything else that get nested inside the dockable window.
    /// </summary>
    /// 
    public partial class DockMap : DarkDocument
    {
        /// <summary>
        /// Start GoTo location action
        /// </summary>
        /// <param name="targetPosition"></param>
        /// <param name="askRadius"></param>
        public void GoToLocationAction(PointLatLng targetPosition, bool askRadius = true, float newAltitude = float.NaN, float platformYaw = float.NaN)
        {
            // Like the button handlers below, this refuses to act without a connection: it posts a
            // "GCS" message to the vehicle state's message list and sends nothing.
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // An AMSL altitude of zero or below is taken to mean the vehicle position is unknown.
            // The altitude fallback just below depends on this value.
            if (MainView.MavConnection.CurrentState.VehicleAltitudeAMSL <= 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to go to location, vehicle position not known.", "GCS");
                return;
            }

            // Altitude rule: with no newAltitude the vehicle's current AMSL altitude is kept.
            // Otherwise newAltitude is treated as height above home and made absolute, so 100 with
            // a home altitude of 250 gives 350. The yaw goes in p4, from toggleLoiterYaw when no
            // platformYaw is given.
            Locationwp newLocation = new Locationwp()
            {
                lat = targetPosition.Lat,
                lng = targetPosition.Lng,
                alt = float.IsNaN(newAltitude) ? MainView.MavConnection.CurrentState.VehicleAltitudeAMSL : newAltitude + (float)MainView.MavConnection.CurrentState.VehicleHomeAltitude,
                p4 = float.IsNaN(platformYaw) ? toggleLoiterYaw() : platformYaw
            };

            // Fixed wing types set loiter param with positive radius
            float newRadius = 0;

            // A target latitude or longitude of exactly 0 is treated as an unset location, and the
            // method stops before any dialog opens.
            if (newLocation.lat == 0 || newLocation.lng == 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to go to location, vehicle loiter location is unknown.", "GCS");
                return;
            }

            // Check target distance
            if (getDistance(new PointLatLngAlt(MainView.MavConnection.CurrentState.VehicleLatitude, MainView.MavConnection.CurrentState.VehicleLongitude, 0),
                            new PointLatLngAlt(newLocation.lat, newLocation.lng, 0)) > maxGotoHereDistance)
            {
                // Distance check: the straight distance from the vehicle to the target is measured
                // at altitude 0 and compared with maxGotoHereDistance. Only an Abort result from
                // the dialog cancels the action; any other result carries on.
                Dialogs.ConfirmationDialog gotoHereDistDialog = new Dialogs.ConfirmationDialog(L.GetResourceValue("GO TO LOCATION"),
                                                                                               L.GetResourceValue("Target location is too far. Proceed?"),
                                                                                               L.GetResourceValue("Yes"),
                                                                                               L.GetResourceValue("No"));
                // The dialog's Result is read as soon as the dialog is constructed, so the
                // constructor is expected to have shown it and collected the answer already.
                if (gotoHereDistDialog.Result == DialogResult.Abort)
                    return;
            }

            // VTOL types have to use this command to set radius because there is a well defined way for the VTOL to fulfil this.
            if (askRadius && MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4) // quadroplane
            {
                // The radius prompt opens on the current guided radius in display units, formatted
                // with two decimals. It is bounded by ±999 converted to display units, so negative
                // radii can be entered.
                Dialogs.ValueInputDialog dialog = new Dialogs.ValueInputDialog(L.GetResourceValue("Enter loiter radius") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                                                                               MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavConnection.CurrentState.GuidedPositionRadius).ToString("0.00"),
                                                                               (float)MainView.UnitsConverter.DistanceToDisplayUnits(-999), (float)MainView.UnitsConverter.DistanceToDisplayUnits(999), true, true, "Confirm", "Cancel");
                if (dialog.Result == DialogResult.OK)
                {
                    // Commas become dots so the invariant-culture parse accepts either decimal
                    // separator: "120,5" and "120.5" both give 120.5.
                    if (dialog.Value.Contains(","))
                        dialog.Value = dialog.Value.Replace(",", ".");
                    newRadius = float.Parse(dialog.Value, CultureInfo.InvariantCulture);

                    // Only the magnitude is checked and the sign is kept: -100 and 100 pass, while
                    // 60 and -79.9 are rejected and end the action with a message.
                    if (Math.Abs(newRadius) < 80) // 40 as radius or 80 on diameter for MAV_CMD_DO_SET_ROI_LOCATION (p7==NaN)
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Loiter radius is invalid.", "GCS");
                        return;
                    }                    
                }
                else
                    return;
            }
            else
            {
                // Use existing radius if known, if it's in auto, better to just use what's existing, but if it's too small, it won't loiter.
                newRadius = (float)MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavConnection.CurrentState.GuidedPositionRadius);
            }

            // conver to ap units
            newRadius = (float)MainView.UnitsConverter.DistanceToApUnits(newRadius);

            // This flag outlives the checks below. The background task uses it to decide whether
            // an explicit altitude goes into the reposition command.
            bool groundCollisionRiskDetected = false;

            // Two terrain tests run. The first follows the straight path from the vehicle, at its
            // absolute altitude, to the target. The second covers the loiter circle around the
            // target at that same altitude. Either one flags a risk. The radius is truncated to
            // int, so 120.7 becomes 120 and -150 stays -150.
            if (checkTerrainCollision(new PointLatLngAlt(MainView.MavConnection.CurrentState.VehicleLatitude, MainView.MavConnection.CurrentState.VehicleLongitude, MainView.MavConnection.CurrentState.VehicleAltitudeAbs), new PointLatLngAlt(newLocation.lat, newLocation.lng, 0), 50) ||
                checkTerrainRadiusCollision(new PointLatLngAlt(newLocation.lat, newLocation.lng, MainView.MavConnection.CurrentState.VehicleAltitudeAbs), (int)newRadius, 50))
            {
                groundCollisionRiskDetected = true;

                // Only vehicles with VTOL status 4 get the warning prompt. For other types the
                // risk flag is simply set and the flow continues.
                if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4) // quadroplane
                {
                    // As with the distance prompt, only an Abort result stops the action here.
                    Dialogs.ConfirmationDialog dialogG = new Dialogs.ConfirmationDialog(L.GetResourceValue("WARNING!"), L.GetResourceValue("Dangerous altitude! Proceed anyway?"), L.GetResourceValue("Yes"), L.GetResourceValue("No"));
                    if (dialogG.Result == DialogResult.Abort)
                        return;
                }

                // Safe altitude. If the new loiter position is uphill, QuadPlanes might change to qloiter if the radar range is not set correctly.
                // To be able to fly up to the new loiter position, non-zero altitude MUST BE PRESENT in the guided command.

                // Terrain altitude above AMSL of the home position. Note that this could be different from the altitude of GotoHere task.
                float homeTerrainElevation = (float)srtm.getAltitude(MainView.Mission.HomePosition.lat, MainView.Mission.HomePosition.lng, 16).alt;

                // Terrain altitude at the target location.
                float targetTerrainElevation = (float)srtm.getAltitude(newLocation.lat, newLocation.lng, 16).alt;

                // Terrain elevation of new loiter point (goto here) relative to home.
                float newLocationRelativeTerrainAlt = targetTerrainElevation - homeTerrainElevation;

                // Current altitude of the vehicle.
                float currentVehicleAltitudeAbs = MainView.MavConnection.CurrentState.VehicleAltitude;

                // Check vertical bounds for Gotohere task and the actual altitude of the aircraft.
                if (newLocationRelativeTerrainAlt > 0 && (currentVehicleAltitudeAbs - newLocationRelativeTerrainAlt) < 35 && MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4)
                {
                    // Omit collision check intentionally, because it may prevent proceeding the altitude value-entry dialog, i.e. at low idling state.

                    // The newLocation.alt should be above AMSL.
                    int newAltAboveHomeHeight = (int)Math.Floor(newLocationRelativeTerrainAlt + 35);
                    // Worked example: home terrain 400 and target terrain 420 give a relative
                    // terrain of 20. A vehicle at 50 above home has only 30 to spare, which is
                    // under 35, so it gets this prompt. The minimum is floor(20 + 35) = 55, and
                    // the default is 55 because 50 is lower. Cancelling aborts the whole go-to.
                    Dialogs.ValueInputDialog input = new Dialogs.ValueInputDialog(L.GetResourceValue("Enter new loiter altitude (meters):"),
                        currentVehicleAltitudeAbs < newAltAboveHomeHeight ? newAltAboveHomeHeight.ToString() : ((int)currentVehicleAltitudeAbs).ToString(), // dialog's default altitude 
                        newAltAboveHomeHeight, float.MaxValue, true, false, "Confirm", "Cancel");
                    // Any other result than OK returns without sending anything.
                    if (input.Result == DialogResult.OK)
                    {
                        if (input.Value.Contains(","))
                            input.Value = input.Value.Replace(",", ".");

                        // The entered value is height above home and replaces the AMSL altitude
                        // chosen earlier. The next lines turn it back into AMSL.
                        newLocation.alt = float.Parse(input.Value, CultureInfo.InvariantCulture);

                        // Convert to MSL (or AMSL) to be consistent with the GotoHere task.
                        float altAboveHome = MainView.MavConnection.CurrentState.VehicleAltitudeAMSL - currentVehicleAltitudeAbs;
                        // The AMSL-minus-relative difference is the home offset. With AMSL 450 and
                        // relative 50 the offset is 400, so an entry of 60 becomes 460 AMSL.
                        newLocation.alt += altAboveHome;
                    }
                    else
                        return;
                }
            }

            // Check geofence vector
            if (MainView.Mission.GeofenceCount > 0)
            {
                // Each fence checks the straight vector from the current vehicle position to the
                // target at newLocation.alt. The first fence that reports a violation ends the
                // action, and the remaining fences are not checked.
                foreach (var geoFence in MainView.Mission.GetGeoFences())
                {
                    var gfv = geoFence.CheckGeofenceViolationVector((PointLatLngAlt)MainView.MavConnection.CurrentState.VehiclePosition, new PointLatLngAlt(newLocation.lat, newLocation.lng, newLocation.alt));

                    if (gfv)
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Geofence violation. Unable to go to location.", "WARN");
                        // Alongside the warning in the vehicle message list, this also writes to
                        // the debugger output.
                        Debug.WriteLine("Geofence violation!");
                        return;
                    }
                }
            }

            // The command exchange runs off the UI thread. All dialogs above have already
            // finished, so nothing in the task needs user input.
            Task.Run(() =>
            {
                try
                {
                    // Build an altitude for ground collision risk and for QControl qloiters use terrain altitude if known.
                    // Allows avoiding a quadplane's radar.
                    float qcontrolTerrainAlt = float.NaN;
                    // NaN in the altitude field keeps the vehicle's current altitude under MAVLink
                    // DO_REPOSITION rules. An explicit altitude is sent only when a terrain risk
                    // was found, so the vehicle can climb to the target.
                    if (groundCollisionRiskDetected) qcontrolTerrainAlt = newLocation.alt;
                    // DO_REPOSITION arguments: -1 for default ground speed, flag 1 to switch into
                    // guided mode, then radius, yaw, latitude, longitude and altitude. The
                    // trailing 5 is passed through to DoCommand unchanged.
                    bool gotoOk = MainView.MavConnection.DoCommand(MavCmd.DO_REPOSITION, -1, 1, newRadius, newLocation.p4, (float)newLocation.lat, (float)newLocation.lng, qcontrolTerrainAlt, 
                        5);
                    // The local target state and the guided-mode flag change only when DoCommand
                    // reports success. A false result leaves them untouched and posts no message.
                    if (gotoOk)
                    {
                        MainView.MavConnection.CurrentState.SetTargetGlobalInt(newLocation.lat, newLocation.lng, qcontrolTerrainAlt, newRadius, newLocation.p4);

                        // Set boolean to indicate goto was used. Only needed for fixedwing, but other types will have it cleared when mode changes.
                        MainView.isGuidedModeSet = true;
                        // The timestamp is set together with the flag so that other code can tell
                        // how long ago guided mode was entered from here.
                        MainView.isGuidedModeSetTime = DateTime.Now;
                    }
                }
                catch
                {
                    // Any exception from DoCommand or from SetTargetGlobalInt lands here, and the
                    // user sees a single generic failure message.
                    MainView.MavConnection.CurrentState.AddMessage("Go to location command failed", "GCS");
                }

                try
                {
                    // Update loiter radius indicator
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        // Controls may only be touched on the UI thread, so the radius box refresh
                        // is marshalled with BeginInvoke. It reads GuidedPositionRadius back,
                        // converts it to display units and truncates it to an int. The empty catch
                        // swallows the error BeginInvoke throws once the form's handle no longer
                        // exists.
                        ITB_ChangeLoiterRadius.Value = ((int)MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavConnection.CurrentState.GuidedPositionRadius)).ToString();
                    }));
                }
                catch { }
            });
        }

        /// <summary>
        /// Sends a new loiter yaw for the current guided position, taken from the yaw text box.
        /// </summary>
        private void BTN_ChangeLoiterYaw_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // A zero guided latitude or longitude means no loiter point has been set yet, so there
            // is no position to resend with a new yaw.
            if (MainView.MavConnection.CurrentState.GuidedPositionLat == 0 || MainView.MavConnection.CurrentState.GuidedPositionLon == 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to change loiter yaw, loiter location is not set.", "GCS");
                return;
            }

            string newLoiterYawTextBoxStr = ITB_ChangeLoiterYaw.Value;
            newLoiterYawTextBoxStr = newLoiterYawTextBoxStr.Replace(",", ".");
            // The comma is replaced before the invariant parse, so "90,5" reads as 90.5.
            float newLoiterYaw = float.Parse(newLoiterYawTextBoxStr, CultureInfo.InvariantCulture);

            ChangeLoiterYaw(newLoiterYaw);
        }

        /// <summary>
        /// Resends the current guided position with a new yaw in a background task. A NaN yaw is
        /// allowed and is reported as "disabled".
        /// </summary>
        private void ChangeLoiterYaw(float newLoiterYaw)
        {
            Task.Run(() =>
            {
                // The radius sent and stored is the current guided radius, or 80 when its
                // magnitude is under 80. A stored radius of 30 therefore goes out as 80, while
                // -120 stays -120. Latitude and longitude are the stored guided position, and the
                // altitude is NaN so the vehicle keeps its height.
                try
                {
                    // FW Radius that's either too small or too big won't get modified.  So instead we'll resend the existing radius.
                    MainView.MavConnection.DoCommand(MavCmd.DO_REPOSITION, -1, 1, Math.Abs(MainView.MavConnection.CurrentState.GuidedPositionRadius) < 80 ? 80 : (float)MainView.MavConnection.CurrentState.GuidedPositionRadius,
                        newLoiterYaw, (float)MainView.MavConnection.CurrentState.GuidedPositionLat, (float)MainView.MavConnection.CurrentState.GuidedPositionLon, float.NaN, 5);
                    // The local target keeps the stored guided altitude and uses the same
                    // 80-clamped radius as the command. No success check happens here, so this
                    // runs whenever DoCommand returns without throwing.
                    MainView.MavConnection.CurrentState.SetTargetGlobalInt(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon, MainView.MavConnection.CurrentState.GuidedPositionAlt,
                        Math.Abs(MainView.MavConnection.CurrentState.GuidedPositionRadius) < 80 ? 80 : (float)MainView.MavConnection.CurrentState.GuidedPositionRadius, newLoiterYaw);

                    // The yaw is shown truncated to a whole number, so 45.9 is reported as 45.
                    if (float.IsNaN(newLoiterYaw))
                        MainView.MavConnection.CurrentState.AddMessage("Loiter yaw disabled", "INFO");
                    else
                        MainView.MavConnection.CurrentState.AddMessage("Loiter yaw: " + ((int)newLoiterYaw).ToString(), "INFO");
                }
                catch
                {
                    // Only exceptions reach this message. The command's return value is not
                    // checked in this method.
                    MainView.MavConnection.CurrentState.AddMessage("Change loiter yaw command failed", "GCS");
                }
            });
        }

        /// <summary>
        /// Sends the altitude typed in the text box. The value is taken as height above home in
        /// display units.
        /// </summary>
        private void BTN_ChangeAltitude_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // Only a negative AMSL altitude blocks the change here. GoToLocationAction also
            // rejects exactly zero.
            if (MainView.MavConnection.CurrentState.VehicleAltitudeAMSL < 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to change altitude, home position altitude unknown.", "GCS");
                return;
            }

            string textField = ITB_ChangeAltitude.Value;
            textField = textField.Replace(",", ".");
            // Comma and dot both work as the decimal separator: "120,5" parses as 120.5.
            float newAlt = float.Parse(textField, CultureInfo.InvariantCulture);  // Point

            // The default doCheckAltitude of true means quadplanes get the terrain check before
            // the command goes out.
            ChangeAltitude(newAlt);
        }

        /// <summary>
        /// Raises the loiter altitude in one step from the vehicle's current altitude, not from the
        /// text box value.
        /// </summary>
        private void BTN_IncreaseAltitude_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // Only quad plane
            if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4)
            {
                // Quadplane alt increment hotkey functionality
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAltitude) + ITB_ChangeAltitude.Increment);

                // Override value from text box control
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    // TryParse leaves 0 when the text does not parse, and the > 0 test then keeps
                    // the computed step. An active box holding "80" overrides the step, so the
                    // value becomes 80.
                    int.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int resultParsed);
                    if (resultParsed > 0)
                        newAlt = resultParsed;
                }

                // Qsoft doesn't have to check for airframe limits, use current altitude
                ChangeAltitude(newAlt, false);
                // The box then shows the value that was sent. It is an integer, because Math.Round
                // rounds half to even: 48.5 + 5 becomes 54, while 47.5 + 5 becomes 52.
                ITB_ChangeAltitude.Value = newAlt.ToString();

            }
            else
            {
                // Fixed wing
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAltitude) + 1);
                // Fixed-wing vehicles ignore the box increment and always step by 1 display unit
                // from the current altitude. For example, 99.6 becomes 101.
                ChangeAltitude(newAlt, false);

                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
        }

        /// <summary>
        /// Mirrors the increase handler but steps down from the current altitude.
        /// </summary>
        private void BTN_DecreaseAltitude_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // Only quad plane
            if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4)
            {
                // Quadplane alt increment hotkey functionality
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAltitude) - ITB_ChangeAltitude.Increment);

                // Override value from text box control
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    // An unparsable or non-positive entry leaves the computed decrement in place.
                    int.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int resultParsed);
                    if (resultParsed > 0)
                        newAlt = resultParsed;
                }

                // Unlike the increase path, this quadplane call keeps doCheckAltitude at its
                // default of true, so the terrain warning can appear on the way down.
                ChangeAltitude(newAlt);
                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
            else
            {
                // Fixed wing
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAltitude) - 1);
                // Fixed-wing vehicles step down by exactly 1 display unit and skip the terrain
                // check.
                ChangeAltitude(newAlt, false);

                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
        }

        /// <summary>
        /// Converts a height above home in display units into an AMSL altitude and sends it in a
        /// DO_REPOSITION that leaves the horizontal position unchanged. Quadplanes may be warned
        /// about terrain first. The command runs in a background task, but the info message is
        /// posted at once.
        /// </summary>
        public void ChangeAltitude(float newAlt, bool doCheckAltitude = true)
        {
            // convert to ap units
            newAlt = (float)MainView.UnitsConverter.AltitudeToApUnits(newAlt);

            // Convert the above home altitude to an AMSL altitude because AP uses AMSL.
            // Only for loiter/guided, fenceing can use above home
            float displayAltitude = newAlt;
            // displayAltitude is already in autopilot units at this point, and it is kept as
            // height above home for the message at the end.
            float currentVehicleAltitudeAbs = MainView.MavConnection.CurrentState.VehicleAltitude;
            // The home offset is AMSL altitude minus relative altitude. At AMSL 450 and relative
            // 50 the offset is 400, so a request of 120 becomes 520.
            float altAboveHome = MainView.MavConnection.CurrentState.VehicleAltitudeAMSL - currentVehicleAltitudeAbs;
            newAlt += altAboveHome;

            // The terrain test uses the stored guided loiter point and radius at the new AMSL
            // altitude, not the vehicle's current position.
            if (doCheckAltitude && MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4) // quadroplane
            {
                // Use the current target loiter position with a different altitude.
                // Note that this values are defaults for GuidedMode panel and weird on positions different from the aircraft's target point.
                if (checkTerrainRadiusCollision(
                    new PointLatLngAlt(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon, newAlt), 
                    (int)MainView.MavConnection.CurrentState.GuidedPositionRadius, 50))
                {
                    Dialogs.ConfirmationDialog dialogG = new Dialogs.ConfirmationDialog(L.GetResourceValue("WARNING!"), L.GetResourceValue("Dangerous altitude! Proceed anyway?"), 
                        L.GetResourceValue("Yes"), L.GetResourceValue("No"));
                    // Only Abort cancels, and then no command or message is sent.
                    if (dialogG.Result == DialogResult.Abort)
                        return;
                }
            }

            Task.Run(() =>
            {
                try
                {
                    // Latitude and longitude are NaN, so the vehicle keeps its horizontal target
                    // under DO_REPOSITION rules. Radius and yaw are resent from stored state, with
                    // the radius raised to 80 when its magnitude is below 80.
                    MainView.MavConnection.DoCommand(MavCmd.DO_REPOSITION, -1, 1, Math.Abs(MainView.MavConnection.CurrentState.GuidedPositionRadius) < 80 ? 80 : (float)MainView.MavConnection.CurrentState.GuidedPositionRadius,
                        (float)MainView.MavConnection.CurrentState.GuidedPositionYaw, float.NaN, float.NaN, newAlt, 5);
                    // The locally stored target gets the new AMSL altitude, the stored latitude
                    // and longitude, and the same clamped radius.
                    MainView.MavConnection.CurrentState.SetTargetGlobalInt(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon, newAlt,
                        Math.Abs(MainView.MavConnection.CurrentState.GuidedPositionRadius) < 80 ? 80 : (float)MainView.MavConnection.CurrentState.GuidedPositionRadius, MainView.MavConnection.CurrentState.GuidedPositionYaw);

                    // Set boolean to indicate goto was used. Only needed for fixedwing, but other types will have it cleared when mode changes.
                    MainView.isGuidedModeSet = true;
                    // As in GoToLocationAction, the guided flag and its time are set together.
                    // Here that happens whenever DoCommand returns without throwing.
                    MainView.isGuidedModeSetTime = DateTime.Now;
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Change altitude command failed", "GCS");
                }
            });

            // The altitude is cast to int before "0.00" is applied, so 120.7 shows as "120.00".
            // The message is posted before the background command has completed.
            MainView.MavConnection.CurrentState.AddMessage("Loiter altitude: " + ((int)MainView.UnitsConverter.AltitudeToDisplayUnits(displayAltitude)).ToString("0.00") + "(" + MainView.UnitsConverter.GetAltitudeUnits + ")", "INFO");
        }

        /// <summary>
        /// Sends the radius typed in the radius box for the current loiter point.
        /// </summary>
        private void BTN_ChangeLoiterRadius_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // This guard is repeated inside ChangeLoiterRadius, which checks the stored guided
            // position again before use.
            if (MainView.MavConnection.CurrentState.GuidedPositionLat == 0 || MainView.MavConnection.CurrentState.GuidedPositionLon == 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to change loiter radius, loiter location is not set.", "GCS");
                return;
            }

            string newLoiterRadiusTextBoxStr = ITB_ChangeLoiterRadius.Value;
            newLoiterRadiusTextBoxStr = newLoiterRadiusTextBoxStr.Replace(",", ".");
            // The comma-to-dot swap lets "150,5" parse as 150.5.
            float newLoiterRadius = float.Parse(newLoiterRadiusTextBoxStr, CultureInfo.InvariantCulture);

            ChangeLoiterRadius(newLoiterRadius);
        }

        /// <summary>
        /// Changes only the loiter radius. The stored guided latitude, longitude and yaw are resent
        /// with the new radius, and the altitude is left unchanged.
        /// </summary>
        private void ChangeLoiterRadius(float newRadius)
        {
            // Convert to ap units
            newRadius = (float)MainView.UnitsConverter.DistanceToApUnits(newRadius);

            if (MainView.MavConnection.CurrentState.GuidedPositionLat == 0 || MainView.MavConnection.CurrentState.GuidedPositionLon == 0)
            {
                MainView.MavConnection.CurrentState.AddMessage("Unable to change loiter radius, loiter location is not set.", "GCS");
                return;
            }

            // Only the magnitude is tested against 80 after the conversion to autopilot units, and
            // the sign passes through to the command. For example, -90 is accepted and 50 is
            // rejected.
            if (Math.Abs(newRadius) < 80) // 40 as radius or 80 on diameter for MAV_CMD_DO_SET_ROI_LOCATION (p7==NaN)
            {
                MainView.MavConnection.CurrentState.AddMessage("Loiter radius is invalid.", "GCS");
                return;
            }

            // Repeating the same coordinates because fixedwing has no way to modify radius partially.
            if (checkTerrainRadiusCollision(
                new PointLatLngAlt(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon, MainView.MavConnection.CurrentState.VehicleAltitudeAbs), 
                (int)newRadius, 50))
            {
                // The terrain check covers the new circle around the stored guided point at the
                // vehicle's absolute altitude. Only an Abort answer stops the change.
                Dialogs.ConfirmationDialog dialog = new Dialogs.ConfirmationDialog(L.GetResourceValue("WARNING!"), L.GetResourceValue("Dangerous altitude! Proceed anyway?"), L.GetResourceValue("Yes"), L.GetResourceValue("No"));
                if (dialog.Result == DialogResult.Abort)
                    return;
            }

            // 20ms approx per COMMAND_LONG and COMMAND_ACK, execute with a thread to prevent UI blocking
            Task.Run(() =>
            {
                try
                {
                    // The altitude argument is NaN so the vehicle keeps its height. Unlike
                    // ChangeAltitude, the radius is sent exactly as validated, with no clamping.
                    MainView.MavConnection.DoCommand(MavCmd.DO_REPOSITION, -1, 1, newRadius, (float)MainView.MavConnection.CurrentState.GuidedPositionYaw,
                        (float)MainView.MavConnection.CurrentState.GuidedPositionLat, (float)MainView.MavConnection.CurrentState.GuidedPositionLon, float.NaN, 5);
                    // The stored target keeps its guided altitude and takes the new radius.
                    MainView.MavConnection.CurrentState.SetTargetGlobalInt(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon, MainView.MavConnection.CurrentState.GuidedPositionAlt,
                        newRadius, MainView.MavConnection.CurrentState.GuidedPositionYaw);
                    // This confirmation is posted only after DoCommand returns without an
                    // exception, which is unlike ChangeAltitude and ChangeAirspeed.
                    MainView.MavConnection.CurrentState.AddMessage("Loiter radius: " + MainView.UnitsConverter.DistanceToDisplayUnits(newRadius).ToString("0.00") + "(" + MainView.UnitsConverter.GetDistanceUnits + ")", "INFO");
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Change loiter radius command failed", "GCS");
                }
            });
        }

        /// <summary>
        /// Sends the airspeed typed in the airspeed box.
        /// </summary>
        private void BTN_ChangeAirspeed_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            float oldAirspeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(18);
            try
            {
                oldAirspeed = (float)MainView.MavConnection.ParamList["FW_AIRSPD_TRIM"];
            }
            catch { }

            string textField = ITB_ChangeAirspeed.Value;
            textField = textField.Replace(",", ".");
            // Comma or dot both work as the decimal separator: "18,5" is read as 18.5.
            float newAirspeed = float.Parse(textField, CultureInfo.InvariantCulture);  // Point;

            // The typed value is in display units, and ChangeAirspeed converts and validates it.
            ChangeAirspeed(newAirspeed);
        }

        /// <summary>
        /// Steps the airspeed target up from the vehicle's measured airspeed, not from the last
        /// value sent.
        /// </summary>
        private void BTN_IncreaseAirspeed_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // Example: a measured 17.2 display units plus an increment of 1 gives 18.2. No
            // rounding is applied here, unlike the altitude steps.
            float newAirspeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAirSpeed) + ITB_ChangeAirspeed.Increment;

            // Override value from UI textbox
            if ((sender as InteractiveTextBox).IsInputActive)
            {
                // A failed parse leaves 0, and the > 0 test then keeps the computed value.
                float.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out float resultParsed);
                if (resultParsed > 0)
                    newAirspeed = resultParsed;
            }

            ChangeAirspeed(newAirspeed);
            // The value is shown with one decimal and at least two integer digits, so 5 appears as
            // "05.0" and 18.25 as "18.3". Any comma from the current culture becomes a dot.
            ITB_ChangeAirspeed.Value = string.Format("{0:F}", newAirspeed.ToString("00.0").Replace(',', '.'));
        }

        /// <summary>
        /// Steps the airspeed target down from the vehicle's measured airspeed.
        /// </summary>
        private void BTN_DecreaseAirspeed_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // The increment comes from the airspeed box and is subtracted from the measured
            // airspeed in display units.
            float newAirspeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAirSpeed) - ITB_ChangeAirspeed.Increment;

            // Override value from UI textbox
            if ((sender as InteractiveTextBox).IsInputActive)
            {
                float.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out float resultParsed);
                if (resultParsed > 0)
                    newAirspeed = resultParsed;
            }

            ChangeAirspeed(newAirspeed);
            // This uses the same one-decimal, dot-separated formatting as the increase handler.
            ITB_ChangeAirspeed.Value = string.Format("{0:F}", newAirspeed.ToString("00.0").Replace(',', '.'));
        }

        /// <summary>
        /// Validates an airspeed in display units against the vehicle's limits, then sends a
        /// DO_CHANGE_SPEED in a background task. It also narrows the airspeed box's allowed range
        /// to the same limits.
        /// </summary>
        private void ChangeAirspeed(float newAirspeed)
        {
            // Always create a copy of the list and edit that, otherwise the text box value validation function rejects any attempt to widen the range :-)
            newAirspeed = (float)MainView.UnitsConverter.SpeedToApUnits(newAirspeed);

            try
            {
                // The box range is rebuilt from FW_AIRSPD_MIN and FW_AIRSPD_MAX on every call, so
                // it follows the current parameter values.
                List<InteractiveTextBox.Range> ranges = new List<InteractiveTextBox.Range>();
                ranges.Add(new InteractiveTextBox.Range
                {
                    minValue = (float)MainView.MavConnection.ParamList["FW_AIRSPD_MIN"],
                    maxValue = (float)MainView.MavConnection.ParamList["FW_AIRSPD_MAX"]
                });
                ITB_ChangeAirspeed.SetAllowedRange(ranges);

                // The bounds are inclusive: with limits 12 and 30, both 12 and 30 pass, while 11.9
                // is rejected and nothing is sent.
                if (newAirspeed < (float)MainView.MavConnection.ParamList["FW_AIRSPD_MIN"] || newAirspeed > (float)MainView.MavConnection.ParamList["FW_AIRSPD_MAX"])
                {
                    MainView.MavConnection.CurrentState.AddMessage("Mission airspeed is invalid.", "GCS");
                    return;
                }
            }
            catch
            {
                // This branch runs when reading the parameters or setting the range throws, for
                // example when the parameters are not in ParamList. Fixed bounds of 10 to 40 in
                // autopilot units are used instead.
                if (newAirspeed < 10 || newAirspeed > 40)
                {
                    MainView.MavConnection.CurrentState.AddMessage("Mission airspeed is invalid.", "GCS");
                    return;
                }
            }

            Task.Run(() =>
            {
                try
                {
                    // DO_CHANGE_SPEED arguments: speed type 0 for airspeed, then the new speed,
                    // then -1 to leave throttle unchanged. The remaining parameters are 0, and the
                    // trailing 5 is passed to DoCommand unchanged.
                    MainView.MavConnection.DoCommand(MavCmd.DO_CHANGE_SPEED, 0, newAirspeed, -1, 0, 0, 0, 0, 5);
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Change mission airspeed command failed", "GCS");
                }
            });
            // The value is converted back to display units for the message. It is posted straight
            // away, before the background command finishes.
            MainView.MavConnection.CurrentState.AddMessage("Mission airspeed: " + MainView.UnitsConverter.SpeedToDisplayUnits(newAirspeed).ToString("0.00") + "(" + MainView.UnitsConverter.GetSpeedUnits + ")", "INFO");
        }

        private void BTN_ZoomIn_Click(object sender, EventArgs e)
        {
            // Each zoom step doubles the tile count per axis, and the debug line reports 2^Zoom.
            // For example, zoom 10 gives 1024.
            MainMap.Zoom++;
            Debug.WriteLine(String.Format("Map zoom: {0} Tiles X*Y:{1}", MainMap.Zoom, (int)Math.Pow(2, MainMap.Zoom)));
        }

        private void BTN_ZoomOut_Click(object sender, EventArgs e)
        {
            // Zooming out halves the tile count per axis, and the debug line shows the new value.
            MainMap.Zoom--;
            Debug.WriteLine(String.Format("Map zoom: {0} Tiles X*Y:{1}", MainMap.Zoom, (int)Math.Pow(2, MainMap.Zoom)));
        }

        /// <summary>
        /// Visible controls are allowed only for connected and armed aircraft that are in recognized flight modes
        /// </summary>
        /// <param name="flightMode"></param>
        private void ToggleQuickControls(string flightMode)
        {
            // Callers may be on a background thread, so all visibility changes are marshalled onto
            // the UI thread.
            BeginInvoke((MethodInvoker)(() =>
            {
                if (MainView.MavConnection.CurrentState.IsVehicleArmed && MainView.GetInstance().IsConnected)
                {
                    // Avoid an unnecessary call
                    if (_flightModeQuickControls != flightMode)
                    {
                        // The airspeed box is shown for every mode while armed and connected.
                        ITB_ChangeAirspeed.Visible = true;  // always visible

                        // Change only once
                        switch (flightMode)
                        {
                            // Altitude, radius and yaw boxes appear only in LOITER, since those
                            // handlers act on the stored loiter point. Every other mode hides
                            // them.
                            case "LOITER":
                                ITB_ChangeAltitude.Visible = true;
                                ITB_ChangeLoiterRadius.Visible = true;
                                ITB_ChangeLoiterYaw.Visible = true;
                                break;
                            default:
                                ITB_ChangeAltitude.Visible = false;
                                ITB_ChangeLoiterRadius.Visible = false;
                                ITB_ChangeLoiterYaw.Visible = false;
                                break;
                        }

                        // Caching the mode skips repeat calls with the same mode. A new mode
                        // string always reapplies the switch.
                        _flightModeQuickControls = flightMode;
                    }
                }
                else
                {
                    // Clearing the cache on disarm or disconnect ensures the next armed call
                    // applies visibility again, even if the mode has not changed.
                    _flightModeQuickControls = null;
                    ITB_ChangeAirspeed.Visible = false;
                    ITB_ChangeAltitude.Visible = false;
                    ITB_ChangeLoiterRadius.Visible = false;
                    ITB_ChangeLoiterYaw.Visible = false;
                }
            }));
        }

        /// <summary>
        /// Visible controls are allowed only for connected and armed aircraft that are in recognized flight modes
        /// </summary>
        /// <param name="flightMode"></param>
        private void ToggleQuickActions(string flightMode)
        {
            // This is marshalled onto the UI thread like ToggleQuickControls, but it keeps no
            // cache and reapplies the buttons on every call.
            BeginInvoke((MethodInvoker)(() =>
            {
                // When disconnected, all five action buttons are hidden. Enabled states are left
                // as they were.
                if (!MainView.GetInstance().IsConnected)
                {
                    // Buttons are hidden when not connected                
                    BTN_StartAutoMission.Visible = false;
                    BTN_Hold.Visible = false;
                    BTN_Resume.Visible = false;
                    BTN_Land.Visible = false;
                    BTN_Return.Visible = false;
                }
                else if (MainView.MavConnection.CurrentState.IsVehicleArmed)
                {
                    // Buttons are usually visible when armed         
                    switch (flightMode)
                    {
                        // In MISSION, Hold is enabled and Resume is visible but disabled.
                        case "MISSION":
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = true;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = false;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                        // In LOITER the roles flip: Hold is disabled and Resume is enabled.
                        case "LOITER":
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = false;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = true;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                        // Any other armed mode shows Hold, Resume, Land and Return, and enables
                        // both Hold and Resume.
                        default:
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = true;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = true;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                    }
                }
                else
                {
                    // Buttons are hidden when not armed                
                    BTN_StartAutoMission.Visible = true;
                    // While connected but disarmed, only the start-mission button is visible.
                    BTN_Hold.Visible = false;
                    BTN_Resume.Visible = false;
                    BTN_Land.Visible = false;
                    BTN_Return.Visible = false;
                }
            }));
        }

        /// <summary>
        /// Starts the uploaded mission after confirmation. It may first offer to reset the current
        /// waypoint, then switches to MISSION and arms in a background task.
        /// </summary>
        private void StartAutoMissionQuick(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            // Reset wp if not set to 1
            if (MainView.MavConnection.CurrentState.NextWaypoint != 1 && !MainView.MavConnection.CurrentState.IsVehicleArmed)
            {
                // The reset offer appears only for a disarmed vehicle whose next waypoint is not
                // 1. Only a Yes result triggers the reset.
                Dialogs.ConfirmationDialog gotoHereDistDialog = new Dialogs.ConfirmationDialog(L.GetResourceValue("Target waypoint warning"),
                                                                                               L.GetResourceValue("First navigation waypoint is not equal 1.\n" +
                                                                                               "Reset mission waypoint to 1?"),
                                                                                               L.GetResourceValue("Yes"),
                                                                                               L.GetResourceValue("No"));
                if (gotoHereDistDialog.Result == DialogResult.Yes)
                {
                    try
                    {
                        // With no waypoints in the local mission, nothing is sent and no message
                        // is posted.
                        if (MainView.Mission.WaypointCount > 0)
                        {
                            // setWPCurrent is given index 0, and the message reports the start
                            // waypoint as 1.
                            MainView.MavConnection.setWPCurrent(0);
                            MainView.MavConnection.CurrentState.AddMessage("Start waypoint is set to 1", "INFO");
                        }
                    }
                    catch
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Switch waypoint command failed", "GCS");
                    }
                }
            }

            // The mission start is confirmed separately, whatever was answered about the waypoint
            // reset.
            Dialogs.ConfirmationDialog startMissionDialog = new Dialogs.ConfirmationDialog(
                    L.GetResourceValue("START MISSION"),
                    L.GetResourceValue("Please confirm mission flight"),
                    L.GetResourceValue("Yes"),
                    L.GetResourceValue("No"));

            // The button is disabled while the background task runs, and the finally block
            // re-enables it.
            if (startMissionDialog.Result == DialogResult.Yes)
            {
                (sender as Button).Enabled = false;

                // Execute on background thread to avoid blocking UI
                Task.Run(() =>
                {
                    try
                    {
                        // The one-second pause gives the mode change time to show up in
                        // VehicleFlightMode. The vehicle is armed only if the mode reads MISSION
                        // by then and the vehicle is still disarmed.
                        MainView.MavConnection.setFlightModeAndValidate("MISSION");
                        System.Threading.Thread.Sleep(1000);

                        // Arm if required
                        if (MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("MISSION") && !MainView.MavConnection.CurrentState.IsVehicleArmed)
                            MainView.MavConnection.DoARM(true, false);
                    }
                    catch
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Start mission command failed.", "GCS");
                    }
                    finally
                    {
                        try
                        {
                            // Re-enabling goes through BeginInvoke because this runs on the task's
                            // thread. The empty catch covers a form whose handle is already gone.
                            BeginInvoke((MethodInvoker)(() => { (sender as Button).Enabled = true; }));
                        }
                        catch { }
                    }
                });
            }
        }

        /// <summary>
        /// Switches the vehicle to LOITER in a background task. Outside LOITER, the hold point is
        /// first set to the vehicle's current position.
        /// </summary>
        private void HoldQuick(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            (sender as Button).Enabled = false;
            Task.Run(() =>
            {
                try
                {
                    // Before entering loiter, set the loiter with the current heading
                    if (MainView.MavConnection.CurrentState.VehicleFlightMode != "LOITER")
                    {
                        // holdLocationModify is called on the map instance held by MainView, which
                        // is not necessarily this DockMap. It runs only when the vehicle is not
                        // already in LOITER.
                        MainView._dockMap.holdLocationModify(MainView.MavConnection.CurrentState.VehicleLatitude, MainView.MavConnection.CurrentState.VehicleLongitude);
                    }

                    // The mode switch follows the hold-point update in the same task, so the
                    // loiter uses the point that was just set.
                    MainView.MavConnection.setFlightModeAndValidate("LOITER");
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Loiter command failed", "GCS");
                }
            });
            (sender as Button).Enabled = true;
        }
    }
}
