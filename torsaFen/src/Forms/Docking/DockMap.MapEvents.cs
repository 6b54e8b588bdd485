/*
 * Handles mouse input on the planning map. A press picks whichever editable shape lies under the
 * cursor: fence polygons, fence circles, loiter radii, survey or corridor polygons, or a vehicle
 * marker. A move drags that shape or pans the map, and a release writes the new geometry to the
 * mission and clears the pick. The handlers share state kept on Map (isMouseDown, isMouseDraging,
 * MouseDownStart/MouseDownEnd, the Current*Marker fields) and in pickedPolygonToRedraw, so
 * onMouseDown must run before onMouseMove and onMouseUp for a drag to take effect. A right press
 * first chooses the context menu, a double-click builds a Locationwp from the selected planner
 * tool and adds it, and mission change events redraw the markers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;//Image
using System.Linq;
using System.Windows.Forms;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;

using ProjNet;
using Utilities;
using DarkUI.Forms;
using DarkUI.Docking;
using DarkUI.Controls;
using torsaFen.Maps;
using ProjNet.CoordinateSystems.Transformations;
using ProjNet.CoordinateSystems;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// @class DockMap
    /// @brief Core class of the torsaFen. All the primary map operations are happening here.
    /// </summary>
    public partial class DockMap : DarkDocument
    {
        #region Map Context Menu and Events
        /// <summary>
        /// Holds the most recently built single-item delete menu, so that the next right-click can
        /// dispose it before replacing it.
        /// </summary>
        private DarkContextMenu _mapDeleteWaypointMenu;
        /// <summary>
        /// Determines if context menu should open when mouse is down, and hide when mouse is released.
        /// </summary>
        private void toggleContextMenu()
        {
            // An armed vehicle takes precedence over every planning menu: the actions menu is
            // shown whatever the tools mode or selection is.
            if (MainView.MavConnection != null)
            {
                if (MainView.MavConnection.CurrentState.IsVehicleArmed)
                {
                    MainMap.ContextMenuStrip = MapActionsMenu;
                    return;
                }
            }
            // Planning menus appear only in MISSION mode on a non-empty mission; in every other
            // case the map gets no context menu at all.
            if (MainView.Mission.WaypointCount > 0 && _toolsMode == DockWaypointManager.ToolsMode.MISSION)
            {
                // Map.SelectedPoint is a waypoint tag, not an index; the lookup turns it into an
                // index, and a negative result means no waypoint matches the selection.
                int selectedWpIndex = MainView.Mission.GetWaypointIndexByTag(Map.SelectedPoint);
                bool navWaypoint = false;

                // The full planning menu is assigned first as the default, and the block below may
                // replace it with a delete-only menu.
                MainMap.ContextMenuStrip = MapPlanningToolsMenu;
                if (selectedWpIndex >= 0)
                {
                    // A selected item that is not a navigation command gets a menu whose only
                    // entry is "Delete waypoint", wired to the same handler as the planning menu
                    // entry.
                    navWaypoint = Common.isNavigationCommand(MainView.Mission.GetWaypoint(selectedWpIndex).Waypoint);
                    if (!navWaypoint)
                    {
                        DarkContextMenu MapDeleteWaypointMenu = new DarkContextMenu();
                        ToolStripMenuItem MapDeleteWaypointButton = new ToolStripMenuItem();
                        MapDeleteWaypointButton.Text = L.GetResourceValue("Delete waypoint");
                        MapDeleteWaypointButton.Click += new System.EventHandler(deleteSelectedWaypointToolStripMenuItem_Click);
                        MapDeleteWaypointMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MapDeleteWaypointButton });
                        // The old menu is disposed before the new one is stored, so repeated
                        // right-clicks on non-navigation items don't pile up menu objects.
                        _mapDeleteWaypointMenu?.Dispose();
                        _mapDeleteWaypointMenu = MapDeleteWaypointMenu;
                        MainMap.ContextMenuStrip = MapDeleteWaypointMenu;
                    }

                    // Items.Find with searchAllChildren false searches only top-level entries, and
                    // First() throws if an entry with that name is absent. These entries are
                    // enabled even when the delete-only menu was assigned, so the planning menu's
                    // state still follows the selection.
                    MapPlanningToolsMenu.Items.Find("deleteSelectedWaypointToolStripMenuItem", false).First().Enabled = true;
                    MapPlanningToolsMenu.Items.Find("insertSpecialActionWaypoint", false).First().Enabled = true;
                    MapPlanningToolsMenu.Items.Find("setAltitudeOverTerrainToolStripMenuItem", false).First().Enabled = true;
                    MapPlanningToolsMenu.Items.Find("insertWaypointBeforeToolStripMenuItem", false).First().Enabled = true;
                    MapPlanningToolsMenu.Items.Find("insertWaypointAfterToolStripMenuItem", false).First().Enabled = true;
                    MapPlanningToolsMenu.Items.Find("insertPTCAfterToolStripMenuItem", false).First().Enabled = true;
                }
                else // No waypoint is currently selected
                {
                    // With no waypoint selected, every entry that acts on a selected waypoint is
                    // disabled, and the rest of the planning menu stays usable.
                    MapPlanningToolsMenu.Items.Find("deleteSelectedWaypointToolStripMenuItem", false).First().Enabled = false;
                    MapPlanningToolsMenu.Items.Find("insertSpecialActionWaypoint", false).First().Enabled = false;
                    MapPlanningToolsMenu.Items.Find("setAltitudeOverTerrainToolStripMenuItem", false).First().Enabled = false;
                    MapPlanningToolsMenu.Items.Find("insertWaypointBeforeToolStripMenuItem", false).First().Enabled = false;
                    MapPlanningToolsMenu.Items.Find("insertWaypointAfterToolStripMenuItem", false).First().Enabled = false;
                    MapPlanningToolsMenu.Items.Find("insertPTCAfterToolStripMenuItem", false).First().Enabled = false;
                }
            }
            else MainMap.ContextMenuStrip = null;
        }
        /// <summary>
        /// Blocks the context menu until the right mouse button is pressed again.
        /// </summary>
        private void disableContextMenu()
        {
            // Called when a right-click was used by a polygon bound picker, so the menu does not
            // open on top of that edit.
            MainMap.ContextMenuStrip = null;
        }

        /// <summary>
        /// After left or right mouse button is pressed or released.
        /// <list type="bullet">
        ///     <item>Left button is pressed:
        ///         <list type="bullet">
        ///             <item>Set isMouseDown indicator.</item>
        ///             <item>Check if we clicked on mission item or polygon. If so - select the polygon or the item to edit.</item>
        ///         </list>
        ///     </item>
        ///     <item>With right mouse button: Toggle the context menu.</item>
        /// </list>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            // While this flag is set the press is ignored completely: no pick is made, no start
            // point is stored and no drag is armed.
            if (Map.isMouseClickOffMenu)
                return;

            // The press position is stored as lat/lng; onMouseMove compares against it to skip
            // moves without motion and uses it as the anchor for panning.
            Map.MouseDownStart = Map.MapControl.FromLocalToLatLng(e.X, e.Y);

            // The context menu is chosen before picking, so that survey and corridor pickers
            // further down can still clear it with disableContextMenu.
            if (e.Button == MouseButtons.Right)
                toggleContextMenu();

            try
            {
                // Each marker is tested against every shape type in turn. A match does not stop
                // the scan, except a used bound switch on a survey or corridor polygon.
                foreach (var ou in Map.objectsoverlay.Markers)
                {
                    // PickBounds NEED TO BE RUN BEFORE CHECKING THE MIDPOITNS, OR WE WILL LOSE DETECTION OF NEWLY CREATED MIDPOINTS
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerFence)
                    {
                        var switchbounds = ou as torsaFen.Maps.GMapMarkers.GMapMarkerFence;
                        // Pickers receive offsets from the centre of the map control: a click at
                        // (500, 300) on an 800×600 map gives (100, 0). The right-button argument
                        // is true only for a right press while the mission is unlocked.
                        bool switchUsed = switchbounds.BoundsPicker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), 15, e.Button == System.Windows.Forms.MouseButtons.Right && !MainView.MissionLocked);

                        if (!MainView.MissionLocked)
                        {
                            switchbounds.MidpointsPicker((int)(e.X - (MainMap.Width * 0.5)),
                                                       (int)(e.Y - (MainMap.Height * 0.5)),
                                                       e.X,
                                                       e.Y,
                                                       15);
                            // A non-negative selected index left by the pickers marks this fence
                            // as the one onMouseMove will move.
                            if (switchbounds.m_selectedIndex >= 0)
                                Map.CurrentFenceMarker = switchbounds;
                        }
                    }
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerFenceCircle)
                    {
                        var switchbounds = ou as torsaFen.Maps.GMapMarkers.GMapMarkerFenceCircle;

                        if (!MainView.MissionLocked)
                        {
                            // Fence circle radius picking happens only on an unlocked mission; a
                            // hit makes this circle the one whose radius is dragged.
                            bool picked = switchbounds.RadiusPicker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), 15);

                            if (picked)
                                Map.CurrentFenceMarkerCircle = switchbounds;
                        }
                    }
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerLoiter)
                    {
                        var switchbounds = ou as torsaFen.Maps.GMapMarkers.GMapMarkerLoiter;
                        // Loiter radii can be picked only in MISSION mode on an unlocked mission.
                        if (!MainView.MissionLocked && _toolsMode == DockWaypointManager.ToolsMode.MISSION)
                        {
                            bool picked = switchbounds.RadiusPicker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), 15);
                            if (picked)
                                Map.CurrentLoiterMarker = switchbounds;
                        }
                    }
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerSurvey)
                    {
                        var isScanGridWaypoint = MainView.Mission.GetCurrentWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.SURVEY_GRID;
                        var switchbounds = ou as torsaFen.Maps.GMapMarkers.GMapMarkerSurvey;

                        var seldPoint = 0;
                        // The marker's Tag holds the waypoint tag. TryParse leaves 0 when the text
                        // is not a number, and the catch covers a Tag whose ToString call throws,
                        // for example a null Tag.
                        try { int.TryParse(switchbounds.Tag.ToString(), out seldPoint); }
                        catch { }
                        // The bound picker runs before the midpoint picker, as the note above
                        // requires. When it uses a right press, the menu chosen at the start of
                        // this handler is removed.
                        bool switchUsed = switchbounds.BoundsPicker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), 15, e.Button == System.Windows.Forms.MouseButtons.Right && !MainView.MissionLocked);
                        if (switchUsed) 
                            if (e.Button == System.Windows.Forms.MouseButtons.Right) disableContextMenu();

                        bool midpointUsed = false;
                        if (!MainView.MissionLocked && _toolsMode == DockWaypointManager.ToolsMode.MISSION)
                        {
                            midpointUsed = switchbounds.MidpointsPicker((int)(e.X - (MainMap.Width * 0.5)),
                                                       (int)(e.Y - (MainMap.Height * 0.5)),
                                                       e.X,
                                                       e.Y,
                                                       15);
                            if (switchbounds.m_selectedIndex >= 0)
                                Map.CurrentSurveyMarker = switchbounds;
                        }

                        // Any interaction with the polygon schedules one forced mission update for
                        // its tag, which onMouseUp carries out.
                        if (switchUsed || midpointUsed || switchbounds.m_selectedIndex >= 0)
                            pickedPolygonToRedraw = new Tuple<bool, int>(true, seldPoint);

                        // A used bound switch ends the marker scan, so later markers, and any
                        // polygon under the same point, are not picked by this press.
                        if (switchUsed)
                            break;
                    }
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerCoridor)
                    {
                        var isScanCorridorWaypoint = MainView.Mission.GetCurrentWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN;
                        var wp = ou as torsaFen.Maps.GMapMarkers.GMapMarkerCoridor;

                        var seldPoint = 0;
                        try { int.TryParse(wp.Tag.ToString(), out seldPoint); }
                        catch { }
                        var switchUsed = wp.BoundsPicker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), 15, e.Button == System.Windows.Forms.MouseButtons.Right && !MainView.MissionLocked);
                        if (switchUsed) 
                            if (e.Button == System.Windows.Forms.MouseButtons.Right) disableContextMenu();


                        var midpointUsed = false;
                        if (!MainView.MissionLocked && _toolsMode == DockWaypointManager.ToolsMode.MISSION)
                        {
                            midpointUsed = wp.MidpointsPicker((int)(e.X - (MainMap.Width * 0.5)),
                                                       (int)(e.Y - (MainMap.Height * 0.5)),
                                                       e.X,
                                                       e.Y,
                                                       15);
                        }
                        // The corridor becomes current whenever its selected index is
                        // non-negative, even when the midpoint picker was skipped. onMouseMove
                        // then drops it if the mission is locked or the mode is not MISSION.
                        if (wp.m_selectedIndex >= 0)
                            Map.CurrentCoridorMarker = wp;

                        if (switchUsed || midpointUsed || wp.m_selectedIndex >= 0)
                            pickedPolygonToRedraw = new Tuple<bool, int>(true, seldPoint);

                        if (switchUsed)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, not rethrown, so vehicle picking and the left-button flags
                // below still run for this press.
                MainView.log.Error("DockMap: OnMouseDown method failed.", ex);
            }


            try
            {
                // Vehicle markers are picked with 60 instead of the 15 used for shapes above,
                // using the same centre-relative offsets.
                foreach (var ou in Map.planeoverlay.Markers)
                {
                    if (ou is torsaFen.Maps.GMapMarkers.GMapMarkerPlane)
                    {
                        var mm = ou as torsaFen.Maps.GMapMarkers.GMapMarkerPlane;
                        var connectionName = "";

                        if (mm.PickMarker((int)(e.X - (MainMap.Width * 0.5)), (int)(e.Y - (MainMap.Height * 0.5)), ref connectionName, 60))
                        {
                            // A hit that returns an empty connection name leaves the active
                            // connection unchanged.
                            if (!String.IsNullOrEmpty(connectionName))
                            {
                                lock (MainView.GetInstance().ActiveConnection)
                                {
                                    MainView.GetInstance().ActiveConnection = connectionName;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockMap: OnMouseDown pick plane method failed.", ex);
            }

            // Only a left press arms map dragging. isMouseDraging starts false and is set only by
            // the waypoint and rally branches of onMouseMove, which decides whether onMouseUp
            // commits a position.
            if (e.Button == MouseButtons.Left)
            {
                Map.isMouseDown = true;
                Map.isMouseDraging = false;
            }
        }
        /// <summary>
        /// Upon moving the mouse: use for dragging.
        /// <list type="bullet">
        ///     <item>Displays Altitude Above Sea Level at the mouse position.</item>
        ///     <item>WHEN LEFT MOUSE BUTTON IS PRESSED AND ISMOUSEDOWN: Move the map around (or move markers if they're picked).</item>
        ///     <item>WHEN LEFT MOUSE BUTTON IS NOT PRESSED: Use this to do double-take on mouse move. The first move is triggered by left mouse up. This is used when we need to update one value upon mouse up, but specifically and after the marker has been already moved.</item>
        /// </list>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onMouseMove(object sender, MouseEventArgs e)
        {
            // Converted on every move, pressed or not, so the altitude label tracks the cursor.
            var temp = Map.MapControl.FromLocalToLatLng(e.X, e.Y);
            double alt = 0;

            // If the terrain lookup returns the Invalid response, the label shows "N/A" instead of
            // a number.
            var answer = srtm.getAltitude(temp.Lat, temp.Lng, 16);
            if (answer != srtm.altresponce.Invalid)
            {
                alt = MainView.UnitsConverter.AltitudeToDisplayUnits(answer.alt);
                // The altitude is floored before display: 123.7 in display units is shown as "123"
                // followed by the unit name.
                LBL_ASL.Text = $"{(int)Math.Floor(alt)} {MainView.UnitsConverter.GetAltitudeUnits}";
            }
            else
            {
                LBL_ASL.Text = "N/A";
            }

            // A move event at exactly the press position does nothing beyond the altitude label:
            // no marker update, drag or pan.
            if (Map.MouseDownStart == temp)
                return;

            // CurrentMarker follows the cursor; MainMap_MouseDoubleClick places new waypoints at
            // its position.
            Map.CurrentMarker.Position = temp;
            if (e.Button == MouseButtons.Left && Map.isMouseDown)
            {
                // Invalidation is held while positions change, and the single Invalidate call at
                // the end repaints once per move.
                MainMap.HoldInvalidation = true;
                // Only one pick is handled per move, in this order: loiter, fence circle, fence
                // polygon, survey, corridor, waypoint, rally, and otherwise a map pan.
                if (Map.CurrentLoiterMarker != null)
                {
                    // A pick that became invalid because the mission was locked or the mode
                    // changed is dropped. The early return skips Invalidate for this move.
                    if (MainView.MissionLocked || _toolsMode != DockWaypointManager.ToolsMode.MISSION)
                    {
                        Map.CurrentLoiterMarker = null;
                        return;
                    }
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    // Dragging a loiter moves its radius handle to the cursor. The new radius
                    // reaches the mission only on the first buttonless move after release.
                    Map.CurrentLoiterMarker.DragRadius(point);
                }
                else if (Map.CurrentFenceMarkerCircle != null)
                {
                    if (MainView.MissionLocked)
                    {
                        Map.CurrentFenceMarkerCircle = null;
                        return;
                    }
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    Map.CurrentFenceMarkerCircle.DragRadius(point);
                }
                else if (Map.CurrentFenceMarker != null)
                {
                    if (MainView.MissionLocked)
                    {
                        Map.CurrentFenceMarker = null;
                        return;
                    }
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    // MoveSelectedBound moves the vertex chosen at press time, the one whose index
                    // the pickers set.
                    Map.CurrentFenceMarker.MoveSelectedBound(point);
                }
                else if (Map.CurrentSurveyMarker != null)
                {
                    if (MainView.MissionLocked || _toolsMode != DockWaypointManager.ToolsMode.MISSION)
                    {
                        Map.CurrentSurveyMarker = null;
                        return;
                    }
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    Map.CurrentSurveyMarker.MoveSelectedBound(point);
                }
                else if (Map.CurrentCoridorMarker != null)
                {
                    if (MainView.MissionLocked || _toolsMode != DockWaypointManager.ToolsMode.MISSION)
                    {
                        Map.CurrentCoridorMarker = null;
                        return;
                    }
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    Map.CurrentCoridorMarker.MoveSelectedBound(point);
                }
                else if (Map.CurrentRectMarker != null && Map.SelectedPoint >= 0)
                {
                    if (MainView.MissionLocked)
                    {
                        Map.CurrentRectMarker = null;
                        return;
                    }
                    // Marks a real drag so that onMouseUp writes the final position to the
                    // mission.
                    Map.isMouseDraging = true;
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    // A fence circle centre can be moved only in FENCE mode and any other waypoint
                    // only in MISSION mode; in the wrong mode the pick and the drag flag are
                    // cleared.
                    if (Map.CurrentRectMarker.InnerMarker is torsaFen.Maps.GMapMarkers.GMapMarkerFenceCircle)
                    {
                        if (_toolsMode != DockWaypointManager.ToolsMode.FENCE)
                        {
                            Map.CurrentRectMarker = null;
                            Map.isMouseDraging = false;
                            return;
                        }
                        Map.CurrentRectMarker.InnerMarker.Position = point;
                        Map.CurrentRectMarker.Position = point;
                    }
                    else
                    {
                        if (_toolsMode != DockWaypointManager.ToolsMode.MISSION)
                        {
                            Map.CurrentRectMarker = null;
                            Map.isMouseDraging = false;
                            return;
                        }
                        Map.CurrentRectMarker.Position = point;
                        if (Map.CurrentRectMarker.InnerMarker != null)
                            Map.CurrentRectMarker.InnerMarker.Position = point;
                    }
                }
                else if (Map.CurrentRectMarker != null && Map.SelectedRallyPoint >= 0)
                {
                    // Rally points move only in RALLY mode on an unlocked mission.
                    if (MainView.MissionLocked || _toolsMode != DockWaypointManager.ToolsMode.RALLY)
                    {
                        Map.CurrentRectMarker = null;
                        return;
                    }
                    Map.isMouseDraging = true;
                    PointLatLng point = MainMap.FromLocalToLatLng(e.X, e.Y);
                    if (Map.CurrentRectMarker.InnerMarker is torsaFen.Maps.GMapMarkers.GMapMarkerRallyPoint)
                    {
                        Map.CurrentRectMarker.Position = point;
                        if (Map.CurrentRectMarker.InnerMarker != null)
                            Map.CurrentRectMarker.InnerMarker.Position = point;
                    }
                }
                else
                {
                    // Panning by hand changes the follow-UAV state through its change handler.
                    if (FollowUAV)
                        onFollowUAV_StatusChanged(new EventArgs());

                    // MouseDownStart stays fixed while the map shifts, so adding (start − cursor)
                    // to the centre brings the pressed ground point back under the cursor. Pressed
                    // at lat 10.000 with the cursor now at 10.001, the centre moves by −0.001.
                    var dif_Lat = Map.MouseDownStart.Lat - temp.Lat;
                    var dif_Lng = Map.MouseDownStart.Lng - temp.Lng;

                    // After a zoom, Position is first reset from the control's pixel centre and
                    // the flag is cleared, so the pan offset is applied to a centre that matches
                    // the new zoom.
                    if (Map.MapControl.IsZoomChanged)
                    {
                        System.Drawing.PointF center = new System.Drawing.PointF((float)(Map.MapControl.Width / 2), (float)(Map.MapControl.Height / 2));
                        Map.MapControl.Position = Map.MapControl.FromLocalToLatLng((int)center.X, (int)center.Y);
                        Map.MapControl.IsZoomChanged = false;
                    }

                    Map.MapControl.Position = new PointLatLng(Map.MapControl.Position.Lat + dif_Lat, Map.MapControl.Position.Lng + dif_Lng);
                }
                MainMap.Invalidate();
            }
            else if (e.Button == MouseButtons.None)
            {
                // Handle cleanups for loiter (otherwise we will get a duplicated loiter icon, on each other.
                if (Map.CurrentLoiterMarker != null)
                {
                    // A buttonless move after a loiter drag commits its radius. A tag that does
                    // not parse gives 0, which is then looked up like any other tag.
                    int currentWp;
                    int.TryParse(Map.CurrentLoiterMarker.Tag.ToString(), out currentWp); // SelectedPoint holds the IS tag, not index.
                    // The loiter radius call takes a waypoint index, converted from the tag;
                    // ModifyFenceRadius below is given the tag itself.
                    int selectedMissionWaypoint = MainView.Mission.GetWaypointIndexByTag(currentWp);
                    MainView.Mission.ModifyLoiterRadius(selectedMissionWaypoint, Map.CurrentLoiterMarker.m_loiterRadius);
                    Map.CurrentLoiterMarker = null;
                }

                if (Map.CurrentFenceMarker != null)
                {
                    // A dragged fence polygon is only unpicked here; nothing is written back to
                    // the mission in this branch.
                    Map.CurrentFenceMarker = null;
                }

                if (Map.CurrentFenceMarkerCircle != null)
                {
                    int currentWp = 0;
                    try { int.TryParse(Map.CurrentFenceMarkerCircle.Tag.ToString(), out currentWp); } catch (Exception ex) { MainView.log.Error("DockMap:OnMouseMove CurrentFenceMarker failed", ex); } // SelectedPoint holds the IS tag, not index.
                    // Writes the dragged fence circle radius for that tag and then unpicks the
                    // circle.
                    MainView.Mission.ModifyFenceRadius(currentWp, Map.CurrentFenceMarkerCircle.m_fenceRadius);
                    Map.CurrentFenceMarkerCircle = null;
                }

                if (Map.CurrentSurveyMarker != null)
                {
                    int currentWpTag = 0;
                    try { int.TryParse(Map.CurrentSurveyMarker.Tag.ToString(), out currentWpTag); } catch (Exception ex) {MainView.log.Error("DockMap:OnMouseMove CurrentSurveyMarker failed", ex); }
                    // Calling Update on the waypoint makes its polygon redraw with the moved
                    // vertices.
                    MainView.Mission.GetWaypoint(MainView.Mission.GetWaypointIndexByTag(currentWpTag)).Update(); // Refresh mission item - to redraw the polygon, which is only redrawn when the waypoint is saved.
                    Map.CurrentSurveyMarker = null;
                }

                if (Map.CurrentCoridorMarker != null)
                {
                    int currentWpTag = 0;
                    try { int.TryParse(Map.CurrentCoridorMarker.Tag.ToString(), out currentWpTag); } catch (Exception ex) { MainView.log.Error("DockMap:OnMouseMove CurrentCorridorMarker failed", ex); }
                    MainView.Mission.GetWaypoint(MainView.Mission.GetWaypointIndexByTag(currentWpTag)).Update(); // Refresh mission item - to redraw the polygon, which is only redrawn when the waypoint is saved.
                    Map.CurrentCoridorMarker = null;
                }

                // Any buttonless move ends the press state, in addition to the left-release path
                // in onMouseUp.
                Map.isMouseDown = false;
            }
        }
        /// <summary>
        /// Disable mouse down.<para/>
        /// Request weather information from the general weather service.<para/>
        /// Finally - if dragging the map - end the dragging with a new copy at the left up position.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onMouseUp(object sender, MouseEventArgs e)
        {
            // The release position is the value committed for waypoint, rally and fence circle
            // drags below.
            Map.MouseDownEnd = MainMap.FromLocalToLatLng(e.X, e.Y);

            // Weather is requested after every release that follows a tracked press, but
            // isMouseDown is cleared here only for the left button. Weather errors are logged as
            // warnings and do not stop the rest of the handler.
            if (Map.isMouseDown)
            {// mouse down map drag ignored
                if (e.Button == MouseButtons.Left)
                {
                    Map.isMouseDown = false;
                }
                try
                {
                    if (MainView.isNetworkAvailable)
                        UpdateWeather();
                }
                catch (Exception ex)
                {
                    MainView.log.Warning("DockMap: Update weather failed.", ex);
                }
            } // mouse down map drag

            // Reached only after the waypoint or rally branches of onMouseMove set isMouseDraging,
            // so plain map pans commit nothing.
            if (Map.isMouseDraging && e.Button == MouseButtons.Left)
            { // group drag
                int currentWpTag;

                // A Tag that does not parse becomes −1 for the waypoint lookup below.
                if (!int.TryParse(Map.CurrentRectMarker.Tag.ToString(), out currentWpTag))
                {
                    currentWpTag = -1;
                }

                if (Map.CurrentRectMarker.InnerMarker is torsaFen.Maps.GMapMarkers.GMapMarkerRallyPoint)
                {
                    // Rally points are addressed by the mission's selected rally index, not by the
                    // marker tag, and are stored with altitude 0.
                    MainView.Mission.ModifyRallyPosition(MainView.Mission.SelectedRallyWaypoint, new PointLatLngAlt(Map.MouseDownEnd.Lat, Map.MouseDownEnd.Lng, 0));
                }
                else if (Map.CurrentRectMarker.InnerMarker is torsaFen.Maps.GMapMarkers.GMapMarkerFenceCircle)
                {
                    var currentWp = 0;
					// The fence circle's tag goes to ModifyFencePosition unchanged; if parsing
					// throws, the tag stays 0.
					try { int.TryParse(Map.CurrentRectMarker.Tag.ToString(), out currentWp);} 
                    catch { } // SelectedPoint holds the IS tag, not index.
                    try {MainView.Mission.ModifyFencePosition(currentWp, new PointLatLngAlt(Map.MouseDownEnd.Lat, Map.MouseDownEnd.Lng, 0));}
                    catch {} // WE might have switched the selected point back to a regular fence, which broke the link with our parent, which is the mission builder.
                }
                else if(Map.CurrentRectMarker!=null)
                {
                    // The waypoint keeps its altitude because NaN is passed in the altitude slot;
                    // only latitude and longitude come from the release point.
                    MainView.Mission.ModifyPosition(MainView.Mission.GetWaypointIndexByTag(currentWpTag), new PointLatLngAlt(Map.MouseDownEnd.Lat, Map.MouseDownEnd.Lng, double.NaN), true, false);
                }
                // Clearing the pick and the selected point ends this drag; a new press is needed
                // to move anything else.
                Map.CurrentRectMarker = null;
                Map.SelectedPointReset();
            }

            // Carries out the polygon update that onMouseDown scheduled. Only MISSION mode sends
            // BoundChanged, but the tuple is reset to (false, −1) in every mode, so each pick
            // causes at most one update.
            if (pickedPolygonToRedraw !=null)
            {
                if(pickedPolygonToRedraw.Item1 && pickedPolygonToRedraw.Item2 >= 0)
                {
                    if (_toolsMode == DockWaypointManager.ToolsMode.MISSION)
                        MainView.Mission.ForceMissionUpdate(pickedPolygonToRedraw.Item2, MissionStorage.Mission.Action.BoundChanged);// refresh the polygon by calling the underlying event.
                    pickedPolygonToRedraw = new Tuple<bool, int>(false, -1);
                }
            }

            // Reset on every release, so the next press starts without a pending drag.
            Map.isMouseDraging = false;
        }
       
        /// <summary>
        /// Add a mission waypoint by a double left click on the empty speace.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicks are ignored while the mission is locked, while a sync is in progress,
            // or for any button but the left one.
            if (MainView.MissionLocked || e.Button != MouseButtons.Left ||  MainView.Mission.SyncInProgress) return;

            // This altitude is replaced in AddWPToMap for every tool except a corridor click on an
            // empty mission.
            var alt = 100;
            // The position comes from CurrentMarker, which onMouseMove keeps at the cursor, not
            // from the event's pixel coordinates.
            AddWPToMap(Map.CurrentMarker.Position.Lat, Map.CurrentMarker.Position.Lng, alt);
        }
        private void AddWPToMap(double lat, double lng, int alt)
        {
            // Every new item starts in the relative-altitude frame; the tool switch below sets the
            // command id and its defaults.
            Locationwp myWp = new Locationwp() { lat = lat, lng = lng, alt = alt, frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT };

            switch (SelectedTool)
            {
                // Landing points get altitude 0 and a 1-second delay in p2, as its comment notes.
                case GdPlannerTools.LAND:
                    myWp.id = (ushort)MAVLink.MAV_CMD.VTOL_LAND;
                    myWp.alt = 0;
                    myWp.p4 = float.NaN;// don't do yaw
                    myWp.p2 = 1f;// Sec delay to make sure attitude solution is stable.
                    break;
                case GdPlannerTools.TAKEOFF:
                    myWp.id = (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF;
                    myWp.alt = 35;
                    myWp.p4 = float.NaN;// don't do yaw
                    break;
                case GdPlannerTools.LOITER:
                    // Loiter points default to 100 in altitude, 60 in p1 and 100 in p3.
                    myWp.id = (ushort)MAVLink.MAV_CMD.LOITER_TIME;
                    myWp.alt = 100;
                    myWp.p1 = 60;
                    myWp.p3 = 100;
                    myWp.p4 = float.NaN;// don't do yaw
                    break;
                case GdPlannerTools.SURVEY_GRID_PATTERN:
                    myWp.id = (ushort)MAVLink.MAV_CMD.SURVEY_GRID;
                    myWp.alt = 100;
                    break;
                case GdPlannerTools.CORRIDOR_PATTERN:
                    // A corridor click does not start a new item when the last waypoint is already
                    // a corridor scan: the point is added to that corridor's bounds, the item is
                    // refreshed and the flight route is regenerated.
                    if (MainView.Mission.WaypointCount > 0)
                    {
                        if (MainView.Mission.GetLastWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN)
                        {
                            var geofence = MainView.Mission.GetLastWaypoint();
                            geofence.Bounds.Add(new PointLatLngAlt(lat, lng, alt));
                            geofence.Update();
                            GenerateFlightRoute();
                            return;
                        }
                        // On an empty mission the corridor id is left unset here, but the
                        // empty-mission rule below turns the item into a takeoff.
                        myWp.id = (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN;
                        myWp.alt = 100;
                    }
                    break;
                case GdPlannerTools.GEOFENCE:
                    myWp.id = (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;
                    myWp.alt = 35;
                    break;
                case GdPlannerTools.GEOFENCE_CIRCLE:
                    myWp.id = (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;
                    myWp.alt = 35;
                    myWp.p1 = 100;
                    break;
                case GdPlannerTools.POI:
                    myWp.id = (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION;
                    // POI and rally altitudes come from the terrain lookup at the clicked point,
                    // not from a fixed default.
                    myWp.alt = (float)srtm.getAltitude(myWp.lat, myWp.lng, 16).alt;
                    break;
                case GdPlannerTools.RALLY:
                    myWp.id = (ushort)MAVLink.MAV_CMD.RALLY_POINT;
                    myWp.alt = (float)srtm.getAltitude(myWp.lat, myWp.lng, 16).alt;
                    break;
                case GdPlannerTools.WAYPOINT:
                default:
                    myWp.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;
                    myWp.alt = 100;
                    break;
            }

            // if no mission and not takeoff - add new takeoff at spot (while keeping norm wp as home)
            // if mission and user select takeoff - user adding a new takeoff using the map
            if (SelectedTool != GdPlannerTools.TAKEOFF && MainView.Mission.WaypointCount == 0)
            {
                // The first item of an empty mission is always a VTOL takeoff at 35, whatever tool
                // is selected. For geofence tools the second switch sets the fence command id
                // again.
                myWp.id = (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF;
                myWp.alt = 35;
            }
            else if (SelectedTool == GdPlannerTools.TAKEOFF && MainView.Mission.WaypointCount > 0)
            {
                // Choosing the takeoff tool on a non-empty mission adds a plain waypoint that
                // keeps the takeoff altitude of 35, with p4 set to 0 so yaw is applied.
                myWp.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;
                myWp.p4 = 0f;// do yaw
            }

            // Routes the finished item: fences to AddFence, rally points to AddRally, POI to AddWP
            // with false and every other tool to AddWP with true.
            switch (SelectedTool)
            {
                case GdPlannerTools.GEOFENCE:
                    myWp.id = (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;
                    MainView.Mission.AddFence(myWp);
                    break;
                case GdPlannerTools.GEOFENCE_CIRCLE:
                    myWp.id = (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;
                    MainView.Mission.AddFence(myWp);
                    break;
                case GdPlannerTools.RALLY:
                    MainView.Mission.AddRally(myWp);
                    break;
                case GdPlannerTools.POI:
                    MainView.Mission.AddWP(myWp, false);
                    break;
                default:
                    MainView.Mission.AddWP(myWp, true);
                    break;
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Event handler for class FlightRouteEventArgs.<para/>
        /// This is used for rendering the Flight Corridors.
        /// </summary>
        public event EventHandler<FlightRouteEventArgs> OnFlightRouteGenerated;
        /// <summary>
        /// A protected virtual function to do Flight route generation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void onFlightRouteGenerated(FlightRouteEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null handler to invoke.
            EventHandler<FlightRouteEventArgs> handler = OnFlightRouteGenerated;
            handler?.Invoke(this, e);
        }
        /// <summary>
        /// On Mission changed draw markers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mission_CollectionChanged(object sender, MissionStorage.Mission.CollectionChangedEventArguments e)
        {
            // Clear overlays from previous routes and polygons.
            if (e.Action == MissionStorage.Mission.Action.Reset)
                Map.MapCleanup();

            // The markers are redrawn for every kind of collection change, not only for a reset,
            // with −1 passed for all three arguments.
            DrawMarkers(ref MainView.Mission, -1, -1, -1);
        }
        /// <summary>
        /// Draw bounds (fences) markers.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mission_SelectedGeofenceChanged(object sender, int e) => DrawMarkers(ref MainView.Mission, -1, e, -1);
        #endregion
        
    }
}
