/*
 * Turns the current mission into map overlays and keeps the map's live vehicle display up to date.
 * DrawMarkers first rebuilds the flight-route line through GenerateFlightRoute, then clears the
 * object overlay and adds markers for mission items, geofences and rally points, and finally adds
 * survey footprints. GenerateFlightRoute also raises the route event and, on the UI thread,
 * updates the mission distance label. A background thread, started by RunThread and stopped by
 * StopThread through the shared UI_UpdateThreadRun flag, polls vehicle state every 250 ms and
 * marshals plane, loiter and warning updates onto the UI thread. The terrain checks sample SRTM
 * elevation along a line or around a circle and compare it against an altitude plus a margin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utilities;
using torsaFen.MissionStorage;
using torsaFen.Maps;
using MavLinkNet;
using Localization;
using torsaFen.Maps.GMapMarkers;
using DarkUI.Docking;
using DarkUI.Controls;
using System.Threading;

namespace torsaFen.Forms.Docking
{
    public partial class DockMap : DarkDocument
    {
        /// <summary>
        /// Generate polygons and markers for the mission
        /// </summary>
        private void DrawMarkers(ref Mission mission, int selectedWaypoint = -1, int selectedGeofence = -1, int selectedRally = -1)
        {
            // The route polygon is rebuilt before any marker work, so the line and the distance
            // label follow the mission even if an individual marker fails to draw.
            GenerateFlightRoute();

            // Clearing HoldInvalidation lets the map control repaint as markers are cleared and
            // added below.
            MainView._dockMap.Map.MapControl.HoldInvalidation = false;
            if(Map.objectsoverlay != null)
            {
                // Every marker on the object overlay is removed here, and all of them are
                // recreated below. Footprints are added after this Clear, so they are not wiped by
                // it.
                Map.objectsoverlay.Markers.Clear();
            }

            // Command markers are anchored at the last navigation position seen; until one
            // appears, they are placed at latitude 0, longitude 0.
            PointLatLngAlt currentCenterLLA = new PointLatLngAlt(0, 0, 0);
            // Running number passed as the last argument to addCommandMarker, counting the command
            // markers stacked on the same navigation point. Each increment is followed by a check
            // that skips zero, so the value passed is never 0.
            int wpNumber = 0;
            // Home altitude is added to relative waypoint altitudes to compare them with absolute
            // terrain heights in the AGL value.
            float relativeHomeGlobal = mission.HomePosition.alt;

            for (int i = 0; i < mission.WaypointCount; ++i)
            {
                // Any exception for one item is logged and the loop moves on, so one bad item does
                // not stop the rest of the mission being drawn.
                try // catchall
                {
                    bool isSelected = true;
                    GenericMissionItem wp = mission.GetWaypoint(i);

                    ushort cmd = wp.Waypoint.id;
                    int missionIndex = wp.WaypointTag;

                    // Items that isWaypointDrawable rejects produce no marker, and they do not
                    // reset or advance wpNumber.
                    if (Common.isWaypointDrawable(cmd))
                    {
                        double altitude = wp.Waypoint.alt;
                        double latitude = wp.Waypoint.lat;
                        double longitude = wp.Waypoint.lng;

                        float param_1 = (float)wp.Waypoint.p1;
                        float param_2 = (float)wp.Waypoint.p2;
                        float param_3 = (float)wp.Waypoint.p3;
                        float param_4 = (float)wp.Waypoint.p4;

                        // AGL is home altitude plus the item altitude minus the SRTM terrain
                        // height at the item position, floored to an int. Example: home 120, item
                        // 100, terrain 150 gives 70.
                        int AGL = (int)Math.Floor(relativeHomeGlobal + altitude - srtm.getAltitude(latitude, longitude, 16ul).alt);
                        // For frame 0 the item altitude is used as it stands, without adding home
                        // altitude. With the numbers above this gives 100 - 150 = -50.
                        if (wp.Waypoint.frame == 0) AGL = (int)Math.Floor(altitude - srtm.getAltitude(latitude, longitude, 16ul).alt);
                        // Altitude is floored only after AGL has used the unrounded value.
                        altitude = Math.Floor(altitude);

                        if (Common.isNavigationCommand(cmd))
                        {
                            // save for markers
                            currentCenterLLA = new PointLatLngAlt(latitude, longitude, altitude);
                            // A new navigation point restarts numbering, so the commands that
                            // follow it count again from 1.
                            wpNumber = 0;   // reset title numerator before entering adding markers
                        }

                        string commandText; // For non-navigation waypoints, since they will not create text markers
                        switch (cmd)
                        {
                            // param_1 selects the text: 2 means recording on or off by the sign of
                            // param_2, 3 means IR or DAY, and 26 means PILOT when param_2 is
                            // negative, otherwise STOW. Any other param_1 keeps the default
                            // single-trigger text.
                            case (ushort)MavCmd.DO_DIGICAM_CONTROL:
                                commandText = L.GetResourceValue("Trigger onboard camera once.");
                                if (param_1 == 2) // AUX fn
                                    commandText = param_2 > 0f ? L.GetResourceValue("Record ON") : L.GetResourceValue("Record OFF");
                                else if (param_1 == 3)
                                    commandText = param_2 > 0f ? L.GetResourceValue("Camera mode: IR") : L.GetResourceValue("Camera mode: DAY");
                                else if (param_1 == 26)
                                    commandText = param_2 < 0f ? L.GetResourceValue("Camera mode: PILOT") : L.GetResourceValue("Camera mode: STOW");

                                // After StartLand decrements, wpNumber may be -1; incrementing
                                // then gives 0, which the next line bumps to 1.
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;

                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), commandText, currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.DO_JUMP:
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                // The jump target is shown as param_1 + 1, so param_1 = 4 displays
                                // 5. param_2 is shown as the repeat count.
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), string.Format("{0}: {1} ", L.GetResourceValue("Jump to waypoint:"), param_1 + 1) + string.Format("\n{0} {1} {2}.", L.GetResourceValue("Repeat"), param_2, L.GetResourceValue("times")), currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.NAV_DELAY:
                                string waitText = "";
                                // When param_2, param_3 and param_4 sum to zero, the delay is
                                // shown as param_1 seconds. Otherwise they are shown as hours,
                                // minutes and seconds.
                                if ((param_2 + param_3 + param_4) == 0)
                                    waitText = string.Format("{0} {1} {2}", L.GetResourceValue("Wait for"), param_1, L.GetResourceValue("seconds"));
                                else
                                    waitText = string.Format("{0} {1}:{2}:{3}", L.GetResourceValue("Wait for (H:M:S)"), param_2, param_3, param_4);
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), waitText, currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.DO_VTOL_TRANSITION:
                                commandText = L.GetResourceValue("Do transition to");
                                // param_1 equal to 3 is labelled as copter; every other value is
                                // labelled as airplane.
                                commandText += param_1 == 3 ? L.GetResourceValue("Copter") : L.GetResourceValue("Airplane");
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), commandText, currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.DO_SET_CAM_TRIGG_DIST:
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                // A zero param_1 shows the disable text. Any other value is shown
                                // as a trigger distance converted to display units with two
                                // decimals.
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), param_1 != 0
                                    ? L.GetResourceValue("Enable camera trigger") + "\n" + L.GetResourceValue("Distance") + ": " + MainView.UnitsConverter.DistanceToDisplayUnits(param_1).ToString("0.00") + " (" + MainView.UnitsConverter.GetDistanceUnits + ")."
                                    : L.GetResourceValue("Disable camera trigger"), currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.RETURN_TO_LAUNCH:
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), L.GetResourceValue("Return to launch and land."), currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.DO_CHANGE_SPEED:
                                wpNumber++;
                                if (wpNumber == 0) wpNumber++;
                                // The speed shown comes from param_2, converted to display speed
                                // units.
                                Map.addCommandMarker(missionIndex.ToString(), missionIndex.ToString(), L.GetResourceValue("Change airspeed to") + " " + MainView.UnitsConverter.SpeedToDisplayUnits(param_2).ToString("0.00") + " (" + MainView.UnitsConverter.GetSpeedUnits + ")", currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                break;

                            case (ushort)MavCmd.DO_LAND_START:
                                {
                                    // Check if any navigation targets after this DO_LAND_START
                                    bool NavTargetFound = false;
                                    // Scans forward from this item for the first navigation
                                    // command. The land-start marker is then placed at that
                                    // command's position instead of the current anchor.
                                    for (int IndJ = i; IndJ < mission.WaypointCount; IndJ++)
                                    {
                                        ushort NextInstruction = mission.GetWaypoint(IndJ).Waypoint.id;
                                        if (Common.isNavigationCommand(NextInstruction))
                                        {
                                            double lat = mission.GetWaypoint(IndJ).Waypoint.lat;
                                            double lng = mission.GetWaypoint(IndJ).Waypoint.lng;
                                            // Here the counter moves down instead of up, and zero
                                            // is skipped downward. From 1 it goes to 0 and then
                                            // -1, and from 0 it goes to -1.
                                            wpNumber--;
                                            if (wpNumber == 0) wpNumber--;
                                            Map.addCommandMarker(missionIndex.ToString(), "LS", L.GetResourceValue("Land start"), lng, lat, wpNumber);
                                            NavTargetFound = true;
                                            break;
                                        }
                                    }
                                    // With no later navigation command, the marker falls back to
                                    // the current anchor and uses the normal upward numbering.
                                    if (NavTargetFound == false)
                                    {
                                        wpNumber++;
                                        if (wpNumber == 0) wpNumber++;
                                        Map.addCommandMarker(missionIndex.ToString(), "LS", L.GetResourceValue("Land start"), currentCenterLLA.Lng, currentCenterLLA.Lat, wpNumber);
                                    }
                                }
                                break;

                            case (ushort)MavCmd.NAV_TAKEOFF:
                            case (ushort)MavCmd.NAV_VTOL_TAKEOFF:
                                // Takeoff markers sit at the item's own coordinates. The text
                                // shows display-unit altitude and AGL, both truncated to int.
                                Map.addTakeoffMarker(missionIndex, 
                                    string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") + 
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)}")
                                    , longitude, latitude);
                                break;

                            case (ushort)MavCmd.NAV_LAND:
                            case (ushort)MavCmd.NAV_VTOL_LAND:
                                // A positive param_2 adds an extra "Land at Takeoff" line to the
                                // land marker text.
                                string landType = param_2 > 0 ? "\nLand at Takeoff" : "";
                                Map.addLandMarker(missionIndex,
                                    string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") +
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} {landType}")
                                    , longitude, latitude);
                                break;

                            case (ushort)MavCmd.NAV_LOITER_TO_ALT:
                                // For loiter-to-altitude the radius comes from param_2, while the
                                // other loiter commands read it from param_3. No yaw is passed
                                // (NaN).
                                Map.addLoiterMarker(missionIndex, 
                                    string.Format($"{L.GetResourceValue("Target altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") +
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} ") +
                                    string.Format($"\n{L.GetResourceValue("Radius")} ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param_2)}")
                                    , longitude, latitude, null, (int)param_2, float.NaN);
                                break;

                            case (ushort)MavCmd.NAV_LOITER_TIME:
                                // A NaN param_4 means no yaw line; otherwise yaw is shown
                                // truncated to an int, and the raw value is also passed to the
                                // marker.
                                string yaw1 = float.IsNaN(param_4) ? "" : string.Format($"\nYaw: {(int)param_4}");
                                Map.addLoiterMarker(missionIndex,
                                    string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") +
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} ") +
                                    string.Format($"\n{L.GetResourceValue("Hold time (sec)")}: {param_1} ") +
                                    string.Format($"\n{L.GetResourceValue("Radius")} ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param_3)} {yaw1}")
                                    , longitude, latitude, null, (int)param_3, param_4); // 3rd param needs to be in meter to show correct radius
                                break;

                            case (ushort)MavCmd.NAV_LOITER_UNLIM:
                                string yaw2 = float.IsNaN(param_4) ? "" : string.Format($"\nYaw: {(int)param_4}");
                                Map.addLoiterMarker(missionIndex, 
                                    string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") +
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} ") +
                                    string.Format($"\n{L.GetResourceValue("Radius")} ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param_3)} {yaw2}")
                                    , longitude, latitude, null, (int)param_3, param_4); // 3rd param needs to be in meter to show correct radius
                                break;

                            case (ushort)MavCmd.NAV_LOITER_TURNS:
                                string yaw3 = float.IsNaN(param_4) ? "" : string.Format($"\nYaw: {(int)param_4}");
                                Map.addLoiterMarker(missionIndex, 
                                    string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ") +
                                    string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} ") +
                                    string.Format($"\n{L.GetResourceValue("Turns")} {param_1} ") +
                                    string.Format($"\n{L.GetResourceValue("Radius")} ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param_3)} {yaw3}")
                                    , longitude, latitude, null, (int)param_3, param_4); // 3rd param needs to be in meter to show correct radius
                                break;

                            case (ushort)MavCmd.SURVEY_MISSION:
                                // The item is fetched from MainView.Mission at the same index.
                                // Update is called before Bounds, CalibrationLocations and
                                // Position are read for the grid marker.
                                GenericMissionItem item = MainView.Mission.GetWaypoint(i);
                                item.Update();

                                string area = "";
                                if (item is SurveyMissionItem)
                                {
                                    SurveyMissionItem survey = item as SurveyMissionItem;
                                    // AreaCoverage is rounded to an int and divided by one million
                                    // for the km² label, so 2,345,678 shows as 2.346. The photo
                                    // count line appears only when the count is positive.
                                    int intarea = (int)Math.Round(survey.AreaCoverage);
                                    area = $"{L.GetResourceValue("Area")}" + ": " + (intarea / 1000.0 / 1000.0).ToString("0.000") + " km²";
                                    if(survey.ImagesCount > 0) area += $"\n{L.GetResourceValue("Photos count")}:{survey.ImagesCount}";
                                    area += $"\n{L.GetResourceValue("Overlap")}:{survey.Camera.Overlap}";
                                    area += $"\n{L.GetResourceValue("Sidelap")}:{survey.Camera.Sidelap}";
                                }

                                // For a survey whose item is not a SurveyMissionItem, the marker
                                // is still added, with an empty text.
                                Map.addSurveyGridMarker(missionIndex.ToString(), item.Bounds, item.CalibrationLocations, item.Position, area, isSelected);
                                break;

                            case (ushort)MavCmd.CORRIDOR_SCAN:
                                GenericMissionItem item2 = MainView.Mission.GetWaypoint(i);
                                item2.Update();
                                // Corridor scans get the same update-then-draw sequence as
                                // surveys, but with no area text.
                                Map.addCoridorGridMarker(missionIndex.ToString(), item2.Bounds, item2.CalibrationLocations, item2.Position, isSelected);
                                break;

                            case (ushort)MavCmd.DO_SET_ROI_LOCATION:     // Draw ROI marker
                                // The ROI marker uses the item's own coordinates rather than the
                                // navigation anchor.
                                Map.addROIMarker(missionIndex.ToString(), L.GetResourceValue("Camera ROI"), longitude, latitude);
                                break;

                            default:
                                // The last argument enables altitude controls on the marker, and
                                // only when altitude buttons are enabled and the mission is not
                                // locked.
                                Map.addWaypointMarker(missionIndex
                                    , string.Format($"{L.GetResourceValue("Altitude")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(altitude)} ")
                                                   + string.Format($"\n{L.GetResourceValue("AGL")} ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)}")
                                    , longitude, latitude, null, true, MainView.drawAltitudeButtons && !MainView.MissionLocked);

                                break;
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Only a warning is logged; the loop continues with the next item.
                    MainView.log.Warning("DockMap: DrawMarkers method failed.", ex);
                }
            }

            // gfCount advances for every fence in the list, including types drawn by neither
            // branch, so marker names match positions in GetGeoFences.
            int gfCount = 0;
            foreach (GeoFence gf in mission.GetGeoFences())
            {
                // Only the fence whose list position equals selectedGeofence is drawn as selected.
                // The default of -1 selects none.
                bool isSelected = gfCount == selectedGeofence;
                if (gf.Waypoint.id == (ushort)MavCmd.FENCE_POLYGON_VERTEX_INCLUSION ||
                    gf.Waypoint.id == (ushort)MavCmd.FENCE_POLYGON_VERTEX_EXCLUSION )
                {
                    // The fence type passed to the marker is 0 for inclusion and 1 for exclusion.
                    int gftype = gf.Waypoint.id == (ushort)MavCmd.FENCE_POLYGON_VERTEX_INCLUSION ? 0 : 1;
                    Map.addGeoFenceMarker(gfCount.ToString(),  gf.Bounds, gftype, isSelected);
                }
                else if (gf.Waypoint.id == (ushort)MavCmd.FENCE_CIRCLE_INCLUSION ||
                         gf.Waypoint.id == (ushort)MavCmd.FENCE_CIRCLE_EXCLUSION)
                {
                    int gftype = gf.Waypoint.id == (ushort)MavCmd.FENCE_CIRCLE_INCLUSION ? 0 : 1;
                    // Circle fences use the item's coordinates as the centre and p1 as the radius.
                    Map.addGeoFenceCircleMarker(gfCount.ToString(), gf.Waypoint.lng, gf.Waypoint.lat, gf.Waypoint.p1, gftype, isSelected);
                }

                gfCount++;
            }

            // Rally markers are named by their zero-based position in GetRallyPoints.
            int count = 0;
            foreach (RallyPoint rp in mission.GetRallyPoints())
            {
                Map.addRallyPointMarker(count.ToString(), L.GetResourceValue("Rally Point"), rp.Waypoint.lng, rp.Waypoint.lat);
                count++;
            }

            // Footprints are added last, onto the overlay that was cleared above.
            GenerateFootprints();
        }

        /// <summary>
        /// Footprints for SurvayGrid
        /// </summary>
        public void GenerateFootprints()
        {
            //This method should have been callled after GenerateFlightRoute method.

            List<PointLatLngAlt> list = new List<PointLatLngAlt>();

            // Collects the footprint points of every SURVEY_MISSION item across the whole mission
            // into one list before touching the overlay.
            for (int i = 0; i < MainView.Mission.WaypointCount; ++i)
            {
                ushort cmd = MainView.Mission.GetWaypoint(i).Waypoint.id;
                if (cmd == (ushort)MavCmd.SURVEY_MISSION)
                {
                    GenericMissionItem item = MainView.Mission.GetWaypoint(i);
                    // The item is cast directly to SurveyMissionItem to reach FootPrintPoints.
                    list.AddRange(((SurveyMissionItem)item).FootPrintPoints);
                }
            }

            try
            {
                // If adding a footprint throws, the rest of the list is skipped and only a debug
                // line is written.
                foreach (PointLatLngAlt p in list)
                    Map.objectsoverlay.Markers.Add(new GMapMarkerFootprint(p.ToPointLatLng()));
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("Failed to draw footprints");
            }

        }

        /// <summary>
        /// Create Flight route polygon and update the mission distance.
        /// </summary>
        public void GenerateFlightRoute()
        {
            // Route is the ordered list of points handed to the map polygon and to the mission
            // distance calculation.
            List<PointLatLngAlt> Route = new List<PointLatLngAlt>();

            // Holds the last navigation position. Non-navigation commands repeat it in the route,
            // and before any navigation command it is (0,0,0).
            PointLatLngAlt CurrentPoint = new PointLatLngAlt(0, 0, 0);
            // Holds the mission item index of the first NAV_LOITER_UNLIM, or -1 when the mission
            // has none; it is not a position in Route.
            int jumpstart = -1; // Index of the first unlimited loiter
            for (int i = 0; i < MainView.Mission.WaypointCount; ++i)
            {
                ushort cmd = MainView.Mission.GetWaypoint(i).Waypoint.id;
                bool IsDrawable = Common.isWaypointDrawable(cmd);
                if (IsDrawable)
                {
                    if (Common.isNavigationCommand(cmd))
                    {
                        // save for markers
                        CurrentPoint = new PointLatLngAlt(
                            MainView.Mission.GetWaypoint(i).Waypoint.lat,
                            MainView.Mission.GetWaypoint(i).Waypoint.lng,
                            MainView.Mission.GetWaypoint(i).Waypoint.alt);
                    }

                    // Only drawable items reach this switch. Non-drawable items add nothing to
                    // Route, but they are still checked for the loiter index below.
                    switch (cmd)
                    {
                        case (ushort)MavCmd.RETURN_TO_LAUNCH:
                        case (ushort)MavCmd.NAV_DELAY:
                        case (ushort)MavCmd.DO_LAND_START:
                        case (ushort)MavCmd.DO_DIGICAM_CONTROL:
                        case (ushort)MavCmd.DO_CHANGE_SPEED:
                        case (ushort)MavCmd.DO_SET_CAM_TRIGG_DIST:
                        case (ushort)MavCmd.DO_VTOL_TRANSITION:
                        case (ushort)MavCmd.DO_SET_ROI_LOCATION:
                        case (ushort)MavCmd.DO_JUMP:
                            // Do not update currentPoint
                            Route.Add(CurrentPoint);
                            break;
                        case (ushort)MavCmd.SURVEY_MISSION:
                        case (ushort)MavCmd.CORRIDOR_SCAN:
                            GenericMissionItem item = MainView.Mission.GetWaypoint(i);
                            // Survey and corridor items add their whole grid. The anchor moves to
                            // the last grid point so later commands follow on from the end of the
                            // pattern.
                            Route.AddRange(item.Grid);
                            if (item.Grid.Count > 0) CurrentPoint = item.Grid[item.Grid.Count-1];
                            break;
                        default: // Generic Way navigation commands will reach here.
                            // Navigation commands add their own latitude, longitude and altitude.
                            Route.Add(new PointLatLngAlt(MainView.Mission.GetWaypoint(i).Waypoint.lat, MainView.Mission.GetWaypoint(i).Waypoint.lng, MainView.Mission.GetWaypoint(i).Waypoint.alt));
                            break;
                    }

                }

                // Remember the first unlimited loiter
                if (cmd == (ushort)MavCmd.NAV_LOITER_UNLIM && jumpstart < 0)
                {
                    // Only the first unlimited loiter is recorded, because jumpstart is set only
                    // while still negative.
                    jumpstart = i;
                }
            }

            try
            {
                // The route event is raised only if RegeneratePolygon returns without throwing.
                // Any failure in either step is written to debug output and swallowed.
                Map.RegeneratePolygon(Route, DisplayDistances, jumpstart, true);
                // Raise FlightRouteGenerated Event
                onFlightRouteGenerated(new FlightRouteEventArgs { Route = Route });
            }
            catch { System.Diagnostics.Debug.WriteLine("RegeneratePolygon was failed"); }

            // Label and panel updates are posted to the UI thread with BeginInvoke, so this method
            // does not wait for them.
            this.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    // The mission distance is converted to display units and floored, so 1234.7
                    // shows as 1234 followed by the unit name.
                    string dist = Math.Floor(MainView.UnitsConverter.DistanceToDisplayUnits(Map.getMissionDistance(Route))).ToString();
                    MainView._dockMap.LBL_MissionDistance.Text = dist + " " + MainView.UnitsConverter.GetDistanceUnits;
                    // The info panel width is recomputed as its left and right padding plus the
                    // width of each child control, so it fits the new distance text.
                    MainView._dockMap.MapInfoPanel.Width = MainView._dockMap.MapInfoPanel.Padding.Left + MainView._dockMap.MapInfoPanel.Padding.Right;
                    foreach(Control c in MainView._dockMap.MapInfoPanel.Controls)
                    {
                        MainView._dockMap.MapInfoPanel.Width += c.Width;
                    }
                }
                catch (Exception ex) { MainView.log.Error("DockMap: GenerateFlight route failed.", ex); }
            });
        }

        #region UI Update Thread

        /// <summary>
        /// Sets up the background vehicle-state update thread that runs mainloop.
        /// </summary>
        private void RunThread()
        {
            // The flag check stops a second thread from starting while one is already marked as
            // running.
            if (UI_UpdateThreadRun) return;

            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal,
                Name = "MAP Thread"

            };

            // The flag is set before Start so that the loop condition in mainloop holds on its
            // first check.
            UI_UpdateThreadRun = true;
            UI_UpdateThread.Start();
        }

        /// <summary>
        /// Clearing the flag makes mainloop exit at its next loop check rather than at once. Tool
        /// mode controls are made visible again.
        /// </summary>
        private void StopThread()
        {
            UI_UpdateThreadRun = false;
            SetToolsModeVisibility(true);
        }

        void mainloop()
        {
            // The loop also ends if UI_UpdateThread now refers to another thread, so a thread
            // replaced by a later RunThread stops by itself.
            while (UI_UpdateThreadRun && UI_UpdateThread == Thread.CurrentThread)
            {
                // While the map is not docked, the loop idles, checking once per second.
                if (!IsOnDock)
                {
                    Thread.Sleep(1000);
                    continue;
                }

                // Update the UI buttons
                if (flightModeState != MainView.MavConnection.CurrentState.VehicleFlightMode)
                {
                    flightModeState = MainView.MavConnection.CurrentState.VehicleFlightMode;
                    toggleFlightModeChanged();
                }

                // Quick controls are refreshed on every pass, whether or not the mode changed.
                ToggleQuickControls(MainView.MavConnection.CurrentState.VehicleFlightMode);

                // Armed state is cached as 1 or 0, and the arming handler fires only when that
                // value changes.
                if (armingState != (MainView.MavConnection.CurrentState.IsVehicleArmed ? 1 : 0))
                {
                    armingState = MainView.MavConnection.CurrentState.IsVehicleArmed ? 1 : 0;
                    toggleArmingStateChanged();
                }

                try
                {
                    // Invoke blocks this thread until the UI thread has run the update, so passes
                    // never overlap.
                    Invoke((MethodInvoker)delegate
                    {
                        if (this.Visible)
                        {
                            // Invalidation is held while plane, loiter and warning markers change,
                            // and a single Refresh then redraws the map.
                            MainMap.HoldInvalidation = true;

                            updatePlaneMarker();
                            updateLoiterMarker(false);
                            updateWarning();
                            MainMap.Refresh();
                        }
                    });
                }
                catch (Exception ex)
                {
                    // A failed pass is logged, and the loop carries on with the next one.
                    MainView.log.Error("Map update plane marker failed: " + ex.Message);
                }
                // The 250 ms pause gives about four updates per second while docked.
                Thread.Sleep(250);
            }
        }
        #endregion

        #region Terrain collision checks
        /// <summary>
        /// Distance between the two positions, truncated to whole units by the int cast.
        /// </summary>
        private int getDistance(PointLatLngAlt vehiclePosition, PointLatLngAlt targetPosition)
        {
            return (int)vehiclePosition.GetDistance(targetPosition);
        }

        /// <summary>
        /// Check Collision between two lines
        /// </summary>
        /// <param name="vehiclePosition">Plane position</param>
        /// <param name="targetPosition">Destination position</param>
        /// <param name="minHeight">Warn for less than this height </param>
        /// <returns>true : Terrain collison is detected</returns>
        private bool checkTerrainCollision(PointLatLngAlt vehiclePosition, PointLatLngAlt targetPosition, int minHeight = 50)
        {

            // Probe at every 50m
            int steps = (int)(vehiclePosition.GetDistance(targetPosition) / 50);
            // steps is the distance divided by 50, truncated, so paths shorter than 50 give zero
            // probes and report no collision.
            if (steps == 0)
            {
                return false;
            }

            // linear interpolation
            float slopeLat = (float)(targetPosition.Lat - vehiclePosition.Lat) / steps;
            // Each step moves the same fraction of the latitude and longitude difference. With 230
            // m there are 4 steps, and probes fall at 0, 1/4, 2/4 and 3/4 of the way; the target
            // point itself is not probed.
            float slopeLng = (float)(targetPosition.Lng - vehiclePosition.Lng) / steps;
            // The comparison altitude is the vehicle's altitude, held constant along the whole
            // path.
            float Alt = (float)vehiclePosition.Alt;

            for (int i = 0; i < steps; i++)
            {
                // Iterative calculation
                // Get terrain altitude at our probe position
                float TerrainProbe = (float)srtm.getAltitude(vehiclePosition.Lat + i * slopeLat
                                                           , vehiclePosition.Lng + i * slopeLng, 16).alt;

                // Terrain is not available (ocean, etc..)
                if (TerrainProbe <= 0)
                {
                    continue; // skip this probe
                }

                // A probe collides when terrain plus the margin reaches the altitude. Example:
                // terrain 420, margin 50, altitude 460 gives 470 >= 460, so true.
                if (TerrainProbe + minHeight >= Alt) 
                {
                    System.Diagnostics.Debug.WriteLine("Linear collision detected. Probe:{0} , Alt:{1}", TerrainProbe, Alt);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check Collision Around circle cirumscribing <paramref name="targetPosition"/> 
        /// </summary>
        /// <param name="targetPosition">Center of the Circle</param>
        /// <param name="radius">Radius of the Circle</param>
        /// <param name="minHeight">Warn for less than this height </param>
        /// <returns>true : Terrain collison is detected</returns>
        private bool checkTerrainRadiusCollision(PointLatLngAlt targetPosition, int radius, int minHeight = 50)
        {
            // Every probe on the circle is compared with the centre point's altitude.
            float Alt = (float)targetPosition.Alt;

            // Probe terrain at every 10 degree around center
            for (int i = 0; i < 360; i += 10)
            {
                // Bearings go from 0 to 350 degrees in steps of 10, so 36 points at the given
                // radius are checked.
                PointLatLngAlt position = targetPosition.newpos(i, radius);

                // Terrain height at probe
                float TerrainProbe = (float)srtm.getAltitude(position.Lat
                                                           , position.Lng, 16).alt;

                // no terrain data        
                if (TerrainProbe <= 0)
                {
                    continue; // skip this probe
                }

                // Same threshold as the line check; the first probe that meets it returns true,
                // and probes with terrain at or below zero are skipped.
                if (TerrainProbe + minHeight >= Alt)
                {
                    System.Diagnostics.Debug.WriteLine("Radial collision detected at {0} deg. Probe:{1} , Alt:{2}", i, TerrainProbe, Alt);
                    return true;
                }
            }
            return false;
        }
        #endregion

        // OnMapClick event
        private void goToLocation(object sender, EventArgs e)
        {
            // The target is the map position where the mouse button went down, not where it was
            // released.
            GoToLocationAction(new GMap.NET.PointLatLng(Map.MouseDownStart.Lat, Map.MouseDownStart.Lng), true, float.NaN, float.NaN);
        }

        float toggleLoiterYaw()
        {
            // Yaw is kept only when the flight mode name contains LOITER or GUIDED, matched
            // case-sensitively. Any other mode gives NaN.
            if (!MainView.MavConnection.CurrentState.VehicleFlightMode.Contains("LOITER")
                && !MainView.MavConnection.CurrentState.VehicleFlightMode.Contains("GUIDED"))
            {
                System.Diagnostics.Debug.WriteLine("Reset loiter yaw");
                return float.NaN;
            }


            System.Diagnostics.Debug.WriteLine("Keep loiter yaw");
            // Returns the current guided position yaw narrowed to float.
            return (float)MainView.MavConnection.CurrentState.GuidedPositionYaw;
        }

        /// <summary>
        /// Points the camera (or plane) to target position
        /// </summary>
        /// <param name="forceAltitudeOverride">ADDs the altitude instead of replacing it.</param>
        public void PointCameraAction(PointLatLngAlt targetPoint, bool forceAltitudeOverride = false)
        {
            // The terrain lookup and command send run on a worker task, so the caller is not
            // blocked.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    double alt = srtm.getAltitude(targetPoint.Lat, targetPoint.Lng, 16).alt;
                    // Without the flag, the target's own altitude is ignored and the ROI sits at
                    // terrain height. With it, terrain 300 plus target 50 gives 350.
                    if (forceAltitudeOverride) alt += targetPoint.Alt;
                    // The ROI location is sent as float latitude, longitude and altitude in the
                    // last three command parameters.
                    MainView.MavConnection.DoCommandFast(MavCmd.DO_SET_ROI_LOCATION, 0, 0, 0, 0, (float)targetPoint.Lat, (float)targetPoint.Lng, (float)alt);
                }
                catch
                {
                    // Any failure is reported as a vehicle state message tagged GCS instead of
                    // being thrown to the caller.
                    MainView.MavConnection.CurrentState.AddMessage("Camera Do-Set-Roi failed", "GCS");
                }
            }
            );
        }

#region MouseClickEvents

        public void holdLocationModify(double lat, double lng)
        {
            // The loiter radius defaults to DEFAULT_LOITER_RADIUS and is replaced by
            // NAV_LOITER_RAD when that parameter is present in the list.
            double radius = DEFAULT_LOITER_RADIUS;
            if (MainView.MavConnection.ParamList["NAV_LOITER_RAD"] != null)
                radius = MainView.MavConnection.ParamList["NAV_LOITER_RAD"].GetValue();

            // The radius and current guided yaw are passed to SetTargetGlobalInt.
            MainView.MavConnection.CurrentState.SetTargetGlobalInt(radius, MainView.MavConnection.CurrentState.GuidedPositionYaw); // Uses default location
        }
        #endregion
    }
}
