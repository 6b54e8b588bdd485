/*
 * Keeps the map's vehicle-related display in step with telemetry and turns map marker interaction
 * into mission commands. updatePlaneMarker rebuilds the plane overlay's markers on each call and
 * extends a bounded flight track. updateWarning clears and rebuilds the warning overlay's message
 * list, then hides the overlay if nothing was pushed. MessageCritical and updateWarning share
 * _criticalMessage and _criticalMessageTime to keep one red message on screen for five seconds.
 * The hover and click handlers go through pickMarker, which writes the map and mission selection;
 * the click handler then confirms with dialogs and sends waypoint and flight-mode commands on
 * background tasks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using DarkUI.Forms;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.ToolTips;
using Utilities;

using torsaFen.Maps.GMapMarkers;
using Localization;

namespace torsaFen.Forms.Docking
{
    public partial class DockMap : DarkUI.Docking.DarkDocument
    {
        /// <summary>
        /// Reacts to an arming change: it switches tool visibility, clears the old track, switches
        /// the quick controls and context menu, and regenerates the flight route. Each step has its
        /// own try block, so one failing step does not stop the rest.
        /// </summary>
        void toggleArmingStateChanged()
        {
            // Any positive armingState counts as armed; zero or negative counts as disarmed.
            bool isArmed = armingState > 0;

            try
            {
                // Invoke runs the visibility change on the control's UI thread, which is needed
                // when this is called from another thread. Planning tools are shown only while
                // disarmed.
                Invoke((MethodInvoker)(() => { SetToolsModeVisibility(!isArmed); }));
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map context menu failed: " + ex.Message);
            }
            try
            {
                if (isArmed)
                {
                    // On arming, the previous flight's track points and route are dropped so the
                    // new flight's track starts empty. Exceptions here are swallowed without
                    // logging.
                    Map.planetrack.Points.Clear();
                    Map.planeoverlay.Routes.Clear();
                }
            }
            catch
            {
            }
            try
            {
                Invoke((MethodInvoker)(() => {
                    // Both quick panels are refreshed from the connection's current flight mode,
                    // inside one Invoke on the UI thread.
                    ToggleQuickActions(MainView.MavConnection.CurrentState.VehicleFlightMode);
                    ToggleQuickControls(MainView.MavConnection.CurrentState.VehicleFlightMode);
                }));
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map toggle controls failed: " + ex.Message);
            }
            try
            {
                // The menu choice reads the connection's own armed flag, not armingState: armed
                // selects the actions menu, disarmed selects the planning tools menu. The
                // inequality checks avoid reassigning a menu that is already set.
                if (MainView.MavConnection.CurrentState.IsVehicleArmed)
                {
                    if (MainMap.ContextMenuStrip != MapActionsMenu)
                        MainMap.ContextMenuStrip = MapActionsMenu;
                }
                else
                {
                    if (MainMap.ContextMenuStrip != MapPlanningToolsMenu)
                        MainMap.ContextMenuStrip = MapPlanningToolsMenu;
                }
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map context menu switch error: " + ex.Message);
            }
            
            // This call is outside any try block, so an exception from it reaches the caller.
            GenerateFlightRoute();
        }

        /// <summary>
        /// Refreshes the weather panel from a forecast for the map centre. If there is no network
        /// or the forecast fails, the panel keeps whatever it showed before.
        /// </summary>
        void UpdateWeather()
        {
            if (!MainView.isNetworkAvailable) return;
            if (!WF.GetForecast(MainMap.Position.Lat, MainMap.Position.Lng)) return;
            // An empty cloud type leaves the panel untouched, including its visibility.
            if (WF.CloudsType.Length > 0)
            {
                WeatherPanel.Visible = true;
                // Cloud descriptions are matched exactly, including case and spaces; any unmatched
                // text shows the clear-sky icon.
                switch (WF.CloudsType)
                {
                    case "rain": WeatherIcon.Image = Properties.Resources.rain; break;
                    case "snow": WeatherIcon.Image = Properties.Resources.snow; break;
                    case "mist": WeatherIcon.Image = Properties.Resources.mist; break;
                    case "clear sky": WeatherIcon.Image = Properties.Resources.clear_sky; break;
                    case "few clouds": WeatherIcon.Image = Properties.Resources.few_clouds; break;
                    case "scattered clouds": WeatherIcon.Image = Properties.Resources.scattered_clouds; break;
                    case "broken clouds": WeatherIcon.Image = Properties.Resources.broken_clouds; break;
                    case "shower rain": WeatherIcon.Image = Properties.Resources.shower_rain; break;
                    case "thunderstorm": WeatherIcon.Image = Properties.Resources.thunderstorm; break;
                    default: WeatherIcon.Image = Properties.Resources.clear_sky; break;
                }

                // Splits the compass into eight 45-degree sectors centred on each point, e.g. 30
                // gives NE and 350 gives N. A NaN direction fails every comparison and keeps the
                // initial "N"; a negative value also lands in the first branch as N.
                string direction = "N";
                if (WF.WindDirection >= 337.5f || WF.WindDirection < 22.5f) direction = "N";
                else if (WF.WindDirection >= 22.5f && WF.WindDirection < 67.5f) direction = "NE";
                else if (WF.WindDirection >= 67.5f && WF.WindDirection < 112.5f) direction = "E";
                else if (WF.WindDirection >= 112.5f && WF.WindDirection < 157.5f) direction = "SE";
                else if (WF.WindDirection >= 157.5f && WF.WindDirection < 202.5f) direction = "S";
                else if (WF.WindDirection >= 202.5f && WF.WindDirection < 247.5f) direction = "SW";
                else if (WF.WindDirection >= 247.5f && WF.WindDirection < 292.5f) direction = "W";
                else if (WF.WindDirection >= 292.5f && WF.WindDirection < 337.5f) direction = "NW";

                // Temperature and wind speed are converted to display units and formatted to one
                // decimal place, e.g. a converted 21 shows as "21.0".
                WeatherInfoString1.Text = "Temp: " + MainView.UnitsConverter.TemperatureToDisplayUnits(WF.Temperature).ToString("0.0") + " " + MainView.UnitsConverter.GetTemperatureUnits;
                WeatherInfoString1.Text += "   ";
                WeatherInfoString1.Text += "Wind: " + direction + " " + MainView.UnitsConverter.SpeedToDisplayUnits(WF.WindSpeed).ToString("0.0") + " " + MainView.UnitsConverter.GetSpeedUnits;
            }
        }

        /// <summary>
        /// Sizes the info panel to fit its children side by side: the sum of their widths plus 10
        /// pixels, so widths of 100, 80 and 60 give 250. Margins and hidden controls are not
        /// treated separately.
        /// </summary>
        void resizeBottomInfoPanel()
        {
            int li_PnlWidth = 0;
            foreach (Control ctrl in MapInfoPanel.Controls)
            {
                li_PnlWidth += ctrl.Width;
            }
            MapInfoPanel.Width = li_PnlWidth + 10;
        }

        /// <summary>
        /// Critical battery level used by updateWarning, on the scale of VehicleBatteryRemaining. A
        /// parameter value such as 0.15 is multiplied by 100 and rounded to 15. If the parameter is
        /// absent or reading it throws, the default of 10 is returned.
        /// </summary>
        private ushort batCriticalTreshold
        {
            get
            {
                ushort criticalTreshold = 10;
                try
                {
                    if (MainView.MavConnection.ParamList["BAT_CRIT_THR"] != null)
                        criticalTreshold = (ushort)Math.Round(MainView.MavConnection.ParamList["BAT_CRIT_THR"].GetValue() * 100d);
                }
                catch { }

                return criticalTreshold;
            }
        }

        /// <summary>
        /// Show critical warning for the rest of next five seconds
        /// </summary>
        /// <param name="message">Warning text</param>
        public void MessageCritical(string message)
        {
            // The timer restarts only when the text changes, so repeating the same message does
            // not extend its window. Once updateWarning clears _criticalMessage after the window
            // ends, the same text counts as new again and restarts the timer.
            if (message != _criticalMessage)
            {
                _criticalMessage = message;
                _criticalMessageTime = DateTime.Now;
            }
        }

        void updateWarning()
        {
            // The message list is rebuilt from scratch on every call. Each check that pushes a
            // message also turns the overlay on, and the final check turns it off again if nothing
            // was pushed.
            MainMap.CleanWarningMessages();
            //Check and show warnings
            if (!(MainView.GetInstance().IsConnected))
            {
                MainMap.ShowWarningOverlay = true;
                MainMap.PushWarningMessage(L.GetResourceValue("Not connected"));
            }
            // The connection name is compared upper-cased, so any letter case of the local log
            // replay name shows the green replay notice.
            if ((MainView.GetInstance().IsConnected) && MainView.MavConnection.ConnectionName.ToUpper().Equals("TLOG_LOCAL"))
            {
                MainMap.ShowWarningOverlay = true;
                MainMap.PushWarningMessage(L.GetResourceValue("LOG REPLAY"), Color.Green);
            }

            //Telemetry loss warning and no planes
            if ((MainView.GetInstance().IsConnected) &&
                ((MainView.MavConnection.CurrentState.telemetryLostSeconds > MainView.TelemetryWarningTimeout)
                || (Double.IsNaN(MainView.MavConnection.CurrentState.telemetryLostSeconds))))
            {
                // A NaN lost-time means no telemetry has arrived since connecting. The red message
                // waits for a 5-second grace period after connectedTime. During the grace period
                // the overlay is switched on with no message, and the final check switches it off
                // again.
                MainMap.ShowWarningOverlay = true;
                if (Double.IsNaN(MainView.MavConnection.CurrentState.telemetryLostSeconds))
                {
                    //no telemetry after connect, check last packet
                    if ((DateTime.Now - MainView.MavConnection.CurrentState.connectedTime).TotalSeconds > 5)
                    {
                        MainMap.PushWarningMessage(L.GetResourceValue("No telemetry! Check connection.") + " " + MainView.MavConnection.ConnectionStatus(), Color.Red);
                    }
                }
                else
                    MainMap.PushWarningMessage(L.GetResourceValue("Telemetry lost:") + ((int)MainView.MavConnection.CurrentState.telemetryLostSeconds).ToString() + "s " + MainView.MavConnection.ConnectionStatus(), Color.Red);
            }
            else
            {
                //UAV Warnings
                if (MainView.MavConnection == null) return;

                // The vehicle checks below run only when telemetry is flowing. The null-connection
                // return above also skips the final overlay-hide check.
                if (!MainView.MavConnection.CurrentState.IsVehicleArmed)
                {
                    // While disarmed, the next waypoint is expected to be 1; the warning is held
                    // back while a mission sync is running.
                    if (MainView.MavConnection.CurrentState.NextWaypoint != 1 && !MainView.Mission.SyncInProgress)
                    {
                        MainMap.ShowWarningOverlay = true;
                        MainMap.PushWarningMessage(L.GetResourceValue("Next waypoint is not equal 1"), Color.Red);
                    }
                }
                // Any flight mode other than the four listed counts as manual. This warning is
                // also spoken on every call while the condition holds.
                if (MainView.MavConnection.CurrentState.IsVehicleArmed
                    && !MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("MISSION")
                    && !MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("LOITER")
                    && !MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("LAND")
                    && !MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("RETURN"))
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(L.GetResourceValue("WARNING: MANUAL MODE!"), Color.Red);
                    SpeechEngine.GetInstance().Say("WARNING: MANUAL MODE!");
                }

                if (MainView.GetInstance().IsConnected)
                {
                    // Throttle readings of 98 or more raise the overload warning.
                    if (MainView.MavConnection.CurrentState.VehicleThrottle >= 98)
                    {
                        MainMap.ShowWarningOverlay = true;
                        MainMap.PushWarningMessage(L.GetResourceValue("Throttle overload!"));
                    }
                }

                // The GPS warning fires on three or fewer satellites, a fix type below 3D, or
                // invalid raw GPS data. The text tells valid-but-unlocked data apart from no data:
                // for example, 8 satellites with a 2D fix and valid data shows "No GPS lock!".
                if (MainView.GetInstance().IsConnected && ((MainView.MavConnection.CurrentState.VehicleGPS_Count <= 3) ||
                                                           (MainView.MavConnection.CurrentState.GpsRawInt.FixType <
                                                            (byte)Mavlink.GpsFixType.GPS_FIX_TYPE_3D_FIX)
                                                           || !MainView.MavConnection.CurrentState.GpsRawInt.IsValid))
                {
                    MainMap.ShowWarningOverlay = true;

                    if (MainView.MavConnection.CurrentState.GpsRawInt.IsValid)
                    {
                        MainMap.PushWarningMessage(L.GetResourceValue("No GPS lock!"));
                    }
                    else
                    {
                        MainMap.PushWarningMessage(L.GetResourceValue("No GPS Data!"));
                    }
                }

                // Only readings above zero are checked. With the default threshold of 10, a
                // reading of 7 warns, while 0 and 10 do not.
                if (MainView.MavConnection.CurrentState.VehicleBatteryRemaining > 0 &&
                   MainView.MavConnection.CurrentState.VehicleBatteryRemaining < batCriticalTreshold)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(L.GetResourceValue("Battery power is critical low!"), Color.Red);
                    SpeechEngine.GetInstance().Say("Battery power is critical low!");
                }

                // Applies only when the VTOL status equals 4 and the expected height above ground
                // is below 30. The text truncates the height and the speech floors it: 12.6 gives
                // 12 in both, but -2.4 gives -2 in the text and -3 in speech.
                if (MainView.MavConnection.CurrentState.VehicleAltitudeAGLExpected < 30 && MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4)
                {
                    var alt = MainView.MavConnection.CurrentState.VehicleAltitudeAGLExpected;
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(L.GetResourceValue("WARNING! Low over terrain:") + ((int)alt).ToString() + " m");
                    SpeechEngine.GetInstance().Say(string.Format("Terrain! Pull up! {0} meter.", Math.Floor(alt)));
                }

                // The PDB temperature check applies only when the VTOL status is not 4.
                if (MainView.MavConnection.CurrentState.PDBTemperature > 75 && MainView.MavConnection.CurrentState.VehicleVTOL_Status != 4)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(L.GetResourceValue("PDB Temperature too high!"), Color.Red);
                }

                // A critical message stays on screen until five seconds after MessageCritical
                // first set it.
                if (DateTime.Now < _criticalMessageTime.AddSeconds(5))
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(L.GetResourceValue(_criticalMessage), Color.Red);
                }
                else
                {
                    // Clearing the text lets a later MessageCritical call with the same message
                    // restart the window.
                    _criticalMessage = "";
                }
            }

            // Hides the overlay when the checks above set it visible but pushed nothing, as in the
            // telemetry grace period.
            if (MainMap.GetWarningMessagesCount == 0 && MainMap.ShowWarningOverlay == true)
            {
                MainMap.ShowWarningOverlay = false;
            }
        }

        /// <summary>
        /// Recentres the map on the vehicle only when its screen position is within 50 pixels of an
        /// edge or outside the map. On an 800x600 map, a point at X=780 exceeds 750 and triggers
        /// recentring, while X=400, Y=300 does not. A zero latitude or longitude is treated as no
        /// fix and ignored.
        /// </summary>
        void followUAV(PointLatLng current)
        {
            if ((current.Lng != 0) && (current.Lat != 0))
            {
                GPoint res = MainMap.FromLatLngToLocal(current);
                if ((res.X >= 50) && (res.X <= MainMap.Width - 50) && (res.Y >= 50) && (res.Y <= MainMap.Height - 50)) return;
                MainMap.Position = current;
            }
        }

        /// <summary>
        /// Rebuilds the plane overlay's markers on each call. With no connection the overlay is
        /// left empty after the clear.
        /// </summary>
        void updatePlaneMarker()
        {
            this.Map.planeoverlay.Markers.Clear();
            if (MainView.MavConnection == null) return;
            if (MainView.MavConnection.CurrentState.IsVehicleArmed)
            {
                //Set home position
                try
                {
                    // The home marker is added on every armed update. isHomeShown is true only in
                    // RETURN mode when NextWaypoint is above 2 and the waypoint two indexes back
                    // does not have command id 189; it is passed as the marker's last constructor
                    // argument.
                    bool isHomeShown = false;
                    if (MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("RETURN"))
                    {
                        int currentWPindex = MainView.MavConnection.CurrentState.NextWaypoint;
                        if (currentWPindex > 2)
                        {
                            if (MainView.Mission.GetWaypoint(currentWPindex - 2).Waypoint.id == 189)
                            {
                                isHomeShown = false;
                            }
                            else
                            {
                                isHomeShown = true;
                            }
                        }
                    }

                    this.Map.planeoverlay.Markers.Add(new GMapMarkerWP(
                    MainView.MavConnection.CurrentState.VehicleHomeLatLon,
                    -1,
                    "H",
                    null,
                    isHomeShown
                    ));

                }
                catch (Exception ex)
                {
                    // A failure while adding the home marker is logged, and the rest of the update
                    // still runs.
                    MainView.log.Error("DockMap: Update plane marker failed.", ex);
                }
            }

            // Vehicle positions are read on every call, armed or not.
            var currentloc = new PointLatLng(MainView.MavConnection.CurrentState.VehicleLatitude,
                MainView.MavConnection.CurrentState.VehicleLongitude);

            // A location with both parts NaN means no earlier point. The first call seeds it with
            // the current position, so the distance below is zero and no track point is added
            // until the vehicle moves.
            if (double.IsNaN(previousLocation.Lat) && double.IsNaN(previousLocation.Lng))
            {
                previousLocation = currentloc;
                this.Map.planeoverlay.Routes.Clear();
            }

            // Track points are sampled only after a move of more than 25 as measured by
            // GetDistance. At MAX_TRACK_POINTS the oldest point is removed first, so the count
            // never grows past the limit. The single planetrack route is then re-added to the
            // emptied route list.
            if (previousLocation.GetDistance(currentloc) > 25)
            {
                this.Map.planeoverlay.Routes.Clear();

                // Locking the routes collection serialises this edit with any other code that
                // locks the same collection.
                lock (this.Map.planeoverlay.Routes)
                {
                    if (this.Map.planetrack.Points.Count >= MAX_TRACK_POINTS)
                        this.Map.planetrack.Points.RemoveAt(0);

                    // Zero coordinates are not added to the track, but previousLocation still
                    // moves to them below.
                    if (currentloc.Lat != 0 && currentloc.Lng != 0)
                        this.Map.planetrack.Points.Add(currentloc);

                    this.Map.planeoverlay.Routes.Add(this.Map.planetrack);
                }

                // save last point
                previousLocation = currentloc;
            }

            // Other vehicles are drawn from tuples of position, heading and connection name. Item3
            // is used to find the connection and to mark the active one. An unknown name gives
            // VTOL status 0 and an arrow marker, with position accuracy taken from the current
            // connection. The current vehicle's own marker is added after this loop, with an empty
            // name and active set to true.
            if (MainView.MavManagerCapacity > 0)
            {
                var planes = MainView.GetPlanesPositions();
                foreach (var plane in planes)
                {
                    torsaFen.Mavlink.MAVConnection conn = MainView.GetConnectionByName(plane.Item3);
                    uint vtol_status = 0;
                    if (conn != null) vtol_status = conn.CurrentState.VehicleVTOL_Status;

                    if (vtol_status == 0)
                    {
                        this.Map.planeoverlay.Markers.Add(new GMapMarkerArrow(
                            plane.Item1,
                            plane.Item2,
                            0,
                            plane.Item3.Equals(MainView.GetInstance().ActiveConnection),
                            plane.Item3,
                            conn != null ? conn.CurrentState.EstimatorPosAccuracy_Horiz : MainView.MavConnection.CurrentState.EstimatorPosAccuracy_Horiz
                            ));
                    }
                    else
                        this.Map.planeoverlay.Markers.Add(new GMapMarkerPlane(
                            plane.Item1,
                            plane.Item2,
                            0,
                            plane.Item3.Equals(MainView.GetInstance().ActiveConnection),
                            plane.Item3,
                            conn != null ? conn.CurrentState.EstimatorPosAccuracy_Horiz : MainView.MavConnection.CurrentState.EstimatorPosAccuracy_Horiz
                            ));
                }
            }

            // Current plane marker
            if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == 0)
                this.Map.planeoverlay.Markers.Add(new GMapMarkerArrow(
                        currentloc,
                        MainView.MavConnection.CurrentState.VehicleYaw,
                        0,
                        true,
                        ""
                        ));
            else
                this.Map.planeoverlay.Markers.Add(new GMapMarkerPlane(
                        currentloc,
                        MainView.MavConnection.CurrentState.VehicleYaw,
                        0,
                        true,
                        "",
                        float.NaN
                        ));

            // When following is on, the view is recentred only once the vehicle nears the edge.
            if (FollowUAV)
                followUAV(currentloc);

            //Wind direction arrow
            try
            {
                // Wind arrow data comes from vehicle telemetry, not from the weather forecast; the
                // speed is converted to display units.
                MainMap.WindDirection = MainView.MavConnection.CurrentState.WindDirection;
                MainMap.WindSpeedTelemetry = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.WindSpeed);
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockMap: Wind direction update failed", ex);
            }
        }

        /// <summary>
        /// Shows the loiter target while in LOITER mode. The marker is redrawn only when a new
        /// guided target arrived or forceRedraw is set, and in any other mode the guided overlay is
        /// emptied.
        /// </summary>
        void updateLoiterMarker(bool forceRedraw = false)
        {
            //Update loiter marker
            if (MainView.MavConnection.CurrentState.VehicleFlightMode == "LOITER")
            {
                if (MainView.MavConnection.CurrentState.TargetGlobalIntUpdated || forceRedraw)
                {
                    Map.guidedoverlay.Markers.Clear();
                    // Height above ground is the target altitude minus the terrain height at the
                    // target, floored: 450.7 - 320.2 = 130.5 gives 130.
                    int TargetAGL = (int)Math.Floor(MainView.MavConnection.CurrentState.GuidedPositionAlt
                                                   - srtm.getAltitude(MainView.MavConnection.CurrentState.GuidedPositionLat, MainView.MavConnection.CurrentState.GuidedPositionLon).alt);

                    // The radius circle is drawn only at VTOL status 4; in any other status a
                    // radius of 0 is passed, while the label still shows the reported radius.
                    Map.addGotoHereMarker(
                        -1,
                        MainView.MavConnection.CurrentState.GuidedPositionLon,
                        MainView.MavConnection.CurrentState.GuidedPositionLat,
                        MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4 ? MainView.MavConnection.CurrentState.GuidedPositionRadius : 0,
                        MainView.MavConnection.CurrentState.GuidedPositionYaw,
                        string.Format("Altitude({0}): {1} \nAGL({2}): {3} \nRadius({4}): {5}",
                        MainView.UnitsConverter.GetDistanceUnits,
                        (int)(MainView.MavConnection.CurrentState.GuidedPositionRelativeAlt),
                        MainView.UnitsConverter.GetDistanceUnits,
                        TargetAGL,
                        MainView.UnitsConverter.GetDistanceUnits,
                        MainView.MavConnection.CurrentState.GuidedPositionRadius)
                        );
                }
            }
            else
            {
                // The count check avoids clearing an overlay that is already empty on each
                // non-loiter call.
                if (Map.guidedoverlay.Markers.Count > 0) Map.guidedoverlay.Markers.Clear();
            }
        }

        /// <summary>
        /// Turns a hovered or clicked marker into a selection and returns its point id, or -1 when
        /// nothing is picked. Dragging, temporary grid rectangles, and fence rectangles while armed
        /// all return -1 without touching the selection.
        /// </summary>
        int pickMarker(GMapMarker item)
        {
            if (Map.isMouseDraging) return -1;
            if (item is GMapMarkerRect)
            {
                if (item.Tag != null && item.Tag.ToString().Contains("temp_grid")) return -1;
                GMapMarkerRect rec = item as GMapMarkerRect;
                // pointid stays -1 only when the parse is skipped; if TryParse runs and fails, it
                // sets pointid to 0.
                int pointid = -1;
                if (MainView.MavConnection != null) if (MainView.MavConnection.CurrentState.IsVehicleArmed && (rec.InnerMarker is GMapMarkerFenceCircle || rec.InnerMarker is GMapMarkerFence)) return -1;
                {
                    // The id comes from the inner marker's tag. Rally points keep the raw id in
                    // both the map and the mission, while other points go through
                    // GetWaypointIndexByTag to get the mission index.
                    if (item.Tag != null && rec.InnerMarker != null && int.TryParse(rec.InnerMarker.Tag.ToString(), out pointid))
                    {
                        if (rec.InnerMarker is GMapMarkerRallyPoint)
                        {
                            Map.SelectedRallyPoint = pointid;
                            MainView.Mission.SelectedRallyWaypoint = Map.SelectedRallyPoint;
                        }
                        else
                        {
                            Map.SelectedPoint = pointid;
                            MainView.Mission.SelectedWaypoint = MainView.Mission.GetWaypointIndexByTag(Map.SelectedPoint);
                        }
                    }
                    // The rectangle becomes the current one even when no id was parsed.
                    Map.CurrentRectMarker = rec;
                    return pointid;
                }
            }
            else if (item is GMapMarkerCommand)
            {
                int pointid;
                // For command markers, a failed parse leaves SelectedPoint unchanged but returns
                // 0.
                if (int.TryParse(item.Tag.ToString(), out pointid))
                    Map.SelectedPoint = pointid;

                return pointid;
            }
            return -1;
        }

        /// <summary>
        /// Hovering selects the marker, unless a mouse button is held, so an active press or drag
        /// keeps its selection.
        /// </summary>
        void onMarkerEnter(GMapMarker item)
        {
            if (Map.isMouseDown) return;
            pickMarker(item);
        }

        /// <summary>
        /// Leaving a marker clears the point selection and the current rectangle, with the same
        /// mouse-down guard as entering.
        /// </summary>
        void onMarkerLeave(GMapMarker item)
        {
            if (Map.isMouseDown) return;
            if (item is GMapMarkerRect)
                Map.CurrentRectMarker = null;

            Map.SelectedPoint = -1;
            Map.SelectedPointReset();
        }

        /// <summary>
        /// A click on a waypoint sets the mission selection. While armed, it can also make that
        /// waypoint the next target and switch to MISSION after confirmation dialogs.
        /// </summary>
        void onMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            try
            {
                if (item.Tag == null)
                {
                    return;
                }
                pickMarker(item);
                // A rally point pick does not set SelectedPoint, so this test uses whatever value
                // it already held.
                if (Map.SelectedPoint >= 0)
                {
                    MainView.Mission.SelectedWaypoint = MainView.Mission.GetWaypointIndexByTag(Map.SelectedPoint);

                    if (MainView.MavConnection != null)
                    {
                        if (MainView.MavConnection.CurrentState.IsVehicleArmed)
                        {
                            var wp = MainView.Mission.GetCurrentWaypoint();
                            // Extra confirmation applies when the current waypoint is a land or
                            // VTOL land command and the VTOL status is 4, 1 or 2. Only an Abort
                            // result stops here; any other result continues.
                            if (wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND ||
                            wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.LAND)
                            {
                                if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == 4 ||
                                    MainView.MavConnection.CurrentState.VehicleVTOL_Status == 1 ||
                                    MainView.MavConnection.CurrentState.VehicleVTOL_Status == 2)
                                {
                                    var result = new torsaFen.Forms.Dialogs.ConfirmationDialog(L.GetResourceValue("NEXT WAYPOINT"),
                                        L.GetResourceValue("Set next waypoint to LAND?"),
                                        L.GetResourceValue("Yes"),
                                        L.GetResourceValue("No"));
                                    if (result.Result == DialogResult.Abort) return;
                                }
                            }

                            // Mode and point are copied before the dialog, so the background task
                            // uses the values from the click even if hover later changes
                            // SelectedPoint.
                            bool modeIsReturn = MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("RETURN");
                            int selectedWp = Map.SelectedPoint;
                            // The dialog shows a one-based number: SelectedPoint 4 displays as #5,
                            // while index 4 itself is sent.
                            var setNextMissionWp = new torsaFen.Forms.Dialogs.ConfirmationDialog(L.GetResourceValue("NEXT WAYPOINT"),
                                       L.GetResourceValue("Set next mission waypoint to #") + (selectedWp + 1).ToString(),
                                       L.GetResourceValue("Yes"),
                                       L.GetResourceValue("No"));

                            if (setNextMissionWp.Result == DialogResult.Yes)
                            {
                                // Commands run on a thread-pool task so the UI does not wait on
                                // the link. Failures are reported as a GCS message and a log
                                // warning rather than thrown.
                                System.Threading.Tasks.Task.Run(() =>
                                {
                                    try
                                    {
                                        if (modeIsReturn)
                                        {
                                            // In RETURN mode the waypoint is set, then the mode is
                                            // switched to MISSION, then the waypoint is set again,
                                            // in that order.
                                            MainView.MavConnection.setWPCurrent(selectedWp);
                                            MainView.MavConnection.setFlightModeAndValidate("MISSION");
                                            MainView.MavConnection.setWPCurrent(selectedWp);
                                        }
                                        else
                                        {
                                            MainView.MavConnection.setWPCurrent(selectedWp);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        MainView.MavConnection.CurrentState.AddMessage("Switch waypoint command failed", "GCS");
                                        MainView.log.Warning("DockMap:Switch waypoint command failed", ex);
                                    }
                                });
                            }
                            else return;

                            // In RETURN mode the task above already switches to MISSION, so no
                            // second prompt is shown.
                            if (modeIsReturn) return;

                            // This reads the mode right after the task is queued, not after the
                            // command completes.
                            if (!MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("MISSION"))
                            {
                                var swithToMission = new torsaFen.Forms.Dialogs.ConfirmationDialog(L.GetResourceValue("CONTINUE MISSION"),
                                        L.GetResourceValue("Switch flight mode to mission?"),
                                        L.GetResourceValue("Yes"),
                                        L.GetResourceValue("No"));

                                if (swithToMission.Result == DialogResult.Yes)
                                {
                                    System.Threading.Tasks.Task.Run(() =>
                                    {
                                        try
                                        {
                                            MainView.MavConnection.setFlightModeAndValidate("MISSION");
                                        }
                                        catch (Exception ex)
                                        {
                                            MainView.MavConnection.CurrentState.AddMessage("Switch flight mode command failed", "GCS");
                                            MainView.log.Warning("DockMap: Switch flightmode failed", ex);
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainView.log.Warning("DockMap:Onmapclick method failed", ex);
            }
        }

        /// <summary>
        /// Asks for a one-based waypoint number and sends it as the vehicle's current waypoint. A
        /// missing connection and a closed connection both show the same error and return.
        /// </summary>
        void goNextWaypointDialog(object sender, EventArgs e)
        {
            if (MainView.MavConnection == null)
            {
                DarkMessageBox.ShowError(L.GetResourceValue("Please connect to UAV."), L.GetResourceValue("UAV is not connected"), DarkDialogButton.Close);
                return;
            }
            else if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError(L.GetResourceValue("Please connect to UAV."), L.GetResourceValue("UAV is not connected"), DarkDialogButton.Close);
                return;
            }

            // The prompt shows the range 1 to WaypointCount and defaults to NextWaypoint, while
            // the dialog itself is given limits of 1 and 65000.
            using (var ValidateWaypointDialog = new torsaFen.Forms.Dialogs.ValueInputDialog(string.Format("{0}(1-{1})", L.GetResourceValue("Enter waypoint ID to continue"), MainView.Mission.WaypointCount), string.Format("{0}", MainView.MavConnection.CurrentState.NextWaypoint), 1, 65000, true, false, "Confirm", "Cancel"))
            {
                if (ValidateWaypointDialog.Result == DialogResult.OK)
                {
                    // The entered number becomes a zero-based index: entering 3 selects and sends
                    // index 2.
                    int dialogValue = int.Parse(ValidateWaypointDialog.Value) - 1;
                    MainView.Mission.SelectedWaypoint = dialogValue;

                    // The command goes out on a background task, and failures are reported through
                    // a GCS message and the log.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            MainView.MavConnection.setWPCurrent(dialogValue);
                        }
                        catch (Exception ex)
                        {
                            MainView.MavConnection.CurrentState.AddMessage("Switch waypoint command failed", "GCS");
                            MainView.log.Warning("DockMap:Switch waypoint command failed", ex);
                        }
                    });
                }
            }
        }
    }
}
