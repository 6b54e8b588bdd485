/*
 * Hosts the main map document: it connects a GMap.NET control to the Map wrapper, picks the tile
 * provider from saved settings, and drives the mission, fence and rally tool panels, whose
 * highlighted button follows SelectedTool. SetToolsMode and the SelectedTool setter share these
 * panels, and a mode change picks that mode's default tool before the panels are shown or hidden.
 * MainView connection events attach and detach the VTOL-state and active-connection handlers, call
 * RunThread or StopThread, and refresh the quick flight buttons. The altitude, airspeed, loiter
 * radius and yaw InteractiveTextBox controls get ranges in display units and are routed to click
 * handlers, and a five-second timer redraws the laptop position marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using torsaFen.Forms.CustomControls;
using torsaFen.Maps;
using torsaFen.Maps.GMapMarkers;
using GMap.NET;
using GMap.NET.WindowsForms;
using Localization;
using static torsaFen.Forms.Docking.DockWaypointManager;
using static torsaFen.Forms.CustomControls.InteractiveTextBox;

namespace torsaFen.Forms.Docking
{
    public partial class DockMap : DarkUI.Docking.DarkDocument
    {
        //Declaring variables
        public Maps.GMapClass Map = new Maps.GMapClass();

        /// <summary>
        /// Taken from SeldaTra.Geolocation.GetInstance in InitGeolocationUpdate, so it stays null
        /// until the constructor has run to its end.
        /// </summary>
        public SeldaTra.Geolocation geoLocation;

        /// <summary>
        /// Gives localized text for the tooltips, the warning message and the special-action menu
        /// items, looked up by their English wording.
        /// </summary>
        private Localization.LanguageProvider L = new Localization.LanguageProvider(typeof(DockMap));

        /// <summary>
        /// Starts in MISSION; SetToolsMode compares against it to decide whether a default tool has
        /// to be chosen, and SetToolsModeVisibility reapplies it.
        /// </summary>
        private ToolsMode _toolsMode = ToolsMode.MISSION;
        /// <summary>
        /// Starts as WAYPOINT so that the constructor's assignment of TAKEOFF differs from it and
        /// actually runs the highlighting code in the setter.
        /// </summary>
        private GdPlannerTools _selectedTool = GdPlannerTools.WAYPOINT;

        /// <summary>
        /// Default loiter radius in base distance units; it is both the initial radius box value
        /// and the smallest allowed magnitude, so the box rejects anything between -80 and 80.
        /// </summary>
        private const int DEFAULT_LOITER_RADIUS = 80;

        private const int maxGotoHereDistance = 2000;

        /// <summary>
        /// Read only through GetWindForecast, which updates it before returning its wind speed.
        /// </summary>
        private WeatherForecast WF = new WeatherForecast();

        public event EventHandler FollowUAV_StatusChanged;
        protected virtual void onFollowUAV_StatusChanged(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot leave a null to invoke.
            EventHandler handler = FollowUAV_StatusChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public bool FollowUAV = false;

        public bool DisplayDistances = false;

        /// <summary>
        /// True once the document has been placed in a parent container; a free-standing instance
        /// has no Parent.
        /// </summary>
        private bool IsOnDock { get { return this.Parent != null; } }

        //GPS marker:
        PointLatLng laptopMarkerPosition = PointLatLng.Empty;


        private Tuple<bool, int> pickedPolygonToRedraw;

        string _criticalMessage = "";
        DateTime _criticalMessageTime = DateTime.MinValue;

        int MAX_TRACK_POINTS = 100;

        Utilities.PointLatLngAlt previousLocation = new Utilities.PointLatLngAlt(double.NaN, double.NaN);

        System.Threading.Thread UI_UpdateThread;
        bool UI_UpdateThreadRun = false;

        /// <summary>
        /// flightModeState and armingState are set back to "" and -1, their starting values,
        /// whenever the active connection changes; flightModeState is what toggleFlightModeChanged
        /// passes to the quick button toggles.
        /// </summary>
        private string flightModeState = "";
        private int armingState = -1;
        private string _flightModeQuickControls = "";

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer-created controls; the tool buttons live inside ToolsPanel, FenceToolsPanel or
        /// RallyToolsPanel, whose Controls collections the SelectedTool setter walks.
        /// </summary>
        public GMapControl MainMap;
        public Panel ToolsPanel;
        public Button BTN_wp_Survey;
        public Button BTN_wp_Loiter;
        public Button BTN_wp_Land;
        public Button BTN_wp_Waypoint;
        public Button BTN_wp_Takeoff;
        public Button BTN_wp_Coridor;
        public InteractiveTextBox ITB_ChangeLoiterYaw;
        public InteractiveTextBox ITB_ChangeAltitude;
        public InteractiveTextBox ITB_ChangeAirspeed;
        public InteractiveTextBox ITB_ChangeLoiterRadius;
        public DarkUI.Controls.DarkContextMenu MapActionsMenu;
        private ToolStripMenuItem flyHereAndLoiterToolStripMenuItem1;
        private ToolStripMenuItem flyToWaypointDialogToolStripMenuItem;
        private Panel WeatherPanel;
        private DarkUI.Controls.DarkLabel WeatherInfoString1;
        private PictureBox WeatherIcon;
        private ToolTip toolTip;
        public Button BTN_wp_NoFlyRect;
        public Button BTN_wp_POI;
        public Button BTN_ZoomIn;
        public Button BTN_ZoomOut;
        public DarkUI.Controls.DarkContextMenu MapPlanningToolsMenu;
        private ToolStripMenuItem reverseMissionToolStripMenuItem;
        private ToolStripMenuItem deleteSelectedWaypointToolStripMenuItem;
        private DarkUI.Controls.DarkLabel darkLabel1;
        public DarkUI.Controls.DarkLabel LBL_MissionDistance;
        public Panel MapInfoPanel;
        public DarkUI.Controls.DarkLabel LBL_ASL;
        public DarkUI.Controls.DarkLabel darkLabel2;
        private ToolStripMenuItem setAltitudeOverTerrainToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem insertWaypointBeforeToolStripMenuItem;
        private ToolStripMenuItem insertWaypointAfterToolStripMenuItem;
        private ToolStripMenuItem insertPTCAfterToolStripMenuItem;
        private ToolStripMenuItem refineUavGpsPositionToolStripMenuItem;
        private ToolStripMenuItem setAsCurrentWaypointToolStripMenuItem;
        private DarkUI.Controls.DarkButton BTN_StartAutoMission;
        private DarkUI.Controls.DarkButton BTN_Hold;
        private DarkUI.Controls.DarkButton BTN_Resume;
        private DarkUI.Controls.DarkButton BTN_Land;
        private DarkUI.Controls.DarkButton BTN_Return;
        private ToolStripMenuItem insertSpecialActionWaypoint;
        public Button BTN_wp_NoFlyCircle;
        public Panel FenceToolsPanel;
        public Button BTN_wp_RallyPoint;
        private Panel RallyToolsPanel;



        /// <summary>
        /// Get Tools state (Enabled/Disabled)
        /// </summary>
        public ToolsMode GetToolsMode()
        {
            // Returns the stored mode only; which panel is actually visible also depends on arming
            // state and SetToolsModeVisibility.
            return _toolsMode;
        }
        /// <summary>
        /// Set tools mode and updates tool panel related to specific mode
        /// </summary>
        public void SetToolsMode(ToolsMode toolsMode)
        {
            // A default tool is chosen only on a real mode change, so calling again with the same
            // mode, as SetToolsModeVisibility does, keeps the user's current tool.
            if (_toolsMode != toolsMode)
            {
                // The tool is assigned before _toolsMode changes and before the panels switch, so
                // the setter clears highlights only on the panels visible at that moment.
                if (toolsMode == ToolsMode.MISSION) SelectedTool = GdPlannerTools.TAKEOFF;
                if (toolsMode == ToolsMode.FENCE) SelectedTool = GdPlannerTools.GEOFENCE;
                if (toolsMode == ToolsMode.RALLY) SelectedTool = GdPlannerTools.RALLY;
                _toolsMode = toolsMode;
            }

            // For each mode exactly one panel may be shown, and it is hidden while the connected
            // vehicle is armed; without a connection the panel is always shown. Example: FENCE
            // with an armed vehicle leaves all three panels hidden.
            if (toolsMode == ToolsMode.MISSION)
            {
                if (MainView.MavConnection != null)
                    ToolsPanel.Visible = !MainView.MavConnection.CurrentState.IsVehicleArmed;
                else
                    ToolsPanel.Visible = true;

                FenceToolsPanel.Visible = false;
                RallyToolsPanel.Visible = false;
            }
            else if (toolsMode == ToolsMode.FENCE)
            {
                ToolsPanel.Visible = false;
                if (MainView.MavConnection != null)
                    FenceToolsPanel.Visible = !MainView.MavConnection.CurrentState.IsVehicleArmed;
                else
                    FenceToolsPanel.Visible = true;

                RallyToolsPanel.Visible = false;
            }
            else if (toolsMode == ToolsMode.RALLY)
            {
                ToolsPanel.Visible = false;
                FenceToolsPanel.Visible = false;
                if (MainView.MavConnection != null)
                    RallyToolsPanel.Visible = !MainView.MavConnection.CurrentState.IsVehicleArmed;
                else
                    RallyToolsPanel.Visible = true;
            }
        }
        /// <summary>
        /// Hiding touches only panels that are visible now; showing goes back through SetToolsMode,
        /// so the arming check and the one-panel-per-mode rule apply again.
        /// </summary>
        private void SetToolsModeVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                if (ToolsPanel.Visible)
                    ToolsPanel.Visible = false;
                if (FenceToolsPanel.Visible)
                    FenceToolsPanel.Visible = false;
                if (RallyToolsPanel.Visible)
                    RallyToolsPanel.Visible = false;
            }
            else
            {
                SetToolsMode(_toolsMode);
            }
        }

        /// <summary>
        /// Gdcs tools to help user with map interaction and maneuvering
        /// </summary>
        public GdPlannerTools SelectedTool
        {
            get
            {
                return _selectedTool;
            }
            set
            {
                // Setting the same tool again returns early, so no button colors are touched.
                if (_selectedTool == value) return;
                _selectedTool = value;
                // Every control in a visible panel is reset to the grey background, and then only
                // the one button of the chosen tool gets the highlight color below.
                if (ToolsPanel.Visible)
                {
                    foreach (Control b in ToolsPanel.Controls)
                    {
                        {
                            b.BackColor = DarkUI.Config.Colors.GreyBackground;
                        }
                    }
                }
                if (FenceToolsPanel.Visible)
                {
                    foreach (Control c in FenceToolsPanel.Controls)
                    {
                        c.BackColor = DarkUI.Config.Colors.GreyBackground;
                    }
                }
                if (RallyToolsPanel.Visible)
                {
                    foreach (Control c in RallyToolsPanel.Controls)
                    {
                        c.BackColor = DarkUI.Config.Colors.GreyBackground;
                    }
                }

                Color _activeTool = Color.FromArgb(72, 95, 154);
                // Each tool maps to exactly one button; a tool with no case here leaves every
                // button grey.
                switch (_selectedTool)
                {
                    case GdPlannerTools.TAKEOFF:
                        BTN_wp_Takeoff.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.WAYPOINT:
                        BTN_wp_Waypoint.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.LOITER:
                        BTN_wp_Loiter.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.SURVEY_GRID_PATTERN:
                        BTN_wp_Survey.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.CORRIDOR_PATTERN:
                        BTN_wp_Coridor.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.LAND:
                        BTN_wp_Land.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.POI:
                        BTN_wp_POI.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.GEOFENCE:
                        BTN_wp_NoFlyRect.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.GEOFENCE_CIRCLE:
                        BTN_wp_NoFlyCircle.BackColor = _activeTool;
                        break;
                    case GdPlannerTools.RALLY:
                        BTN_wp_RallyPoint.BackColor = _activeTool;
                        break;
                }
            }
        }

        /// <summary>
        /// Each read calls UpdateWeather first and then returns WF.WindSpeed, so reading this
        /// property does more than return a stored value.
        /// </summary>
        public float GetWindForecast { get { UpdateWeather(); return WF.WindSpeed; } }


        public DockMap()
            {
            InitializeComponent();

            // Mono does not move a hidden anchored control when the map is resized and anchors it from
            // where it stood once shown; place it from its designed distances to the edges instead.
            Size designed = ClientSize;
            // Captures each hidden control's designed location and the designed client size, so
            // later moves are measured from the layout as designed.
            foreach (Control hidden in Controls)
            {
                if (hidden.Visible) continue;
                Control c = hidden;
                Point at = c.Location;
                c.VisibleChanged += (s, e) =>
                {
                    if (!c.Visible) return;
                    AnchorStyles a = c.Anchor;
                    int dw = ClientSize.Width - designed.Width, dh = ClientSize.Height - designed.Height;
                    // Worked example: designed client 800x600, now 1000x700, so dw=200 and dh=100.
                    // A control anchored Bottom|Right moves by (200,100); one anchored Top|Left
                    // stays put; one anchored to neither side on an axis moves by half, 100
                    // horizontally or 50 vertically.
                    c.Location = new Point(at.X + ((a & AnchorStyles.Left) != 0 ? 0 : (a & AnchorStyles.Right) != 0 ? dw : dw / 2),
                        at.Y + ((a & AnchorStyles.Top) != 0 ? 0 : (a & AnchorStyles.Bottom) != 0 ? dh : dh / 2));
                };
            }
            Map.InitializeMap(MainMap);

            MainMap.MaxZoom = 21;
            MainMap.ForceDoubleBuffer = true;
            // Google Hybrid is the default; a saved setting replaces it only when it exactly
            // matches one of the three provider type names, and any other saved value keeps the
            // default.
            MainMap.MapProvider = GMap.NET.MapProviders.GoogleHybridMapProvider.Instance;
            try
            {
                if (Utilities.Settings.Instance.ContainsKey("MapProvider"))
                {
                    if (Utilities.Settings.Instance["MapProvider"] == typeof(GMap.NET.MapProviders.GoogleHybridMapProvider).ToString())
                    {
                        MainMap.MapProvider = GMap.NET.MapProviders.GoogleHybridMapProvider.Instance;
                    }
                    else if (Utilities.Settings.Instance["MapProvider"] == typeof(GMap.NET.MapProviders.GoogleTerrainMapProvider).ToString())
                    {
                        MainMap.MapProvider = GMap.NET.MapProviders.GoogleTerrainMapProvider.Instance;
                    }
                    else if (Utilities.Settings.Instance["MapProvider"] == typeof(GMap.NET.MapProviders.OpenStreetMapProvider).ToString())
                    {
                        MainMap.MapProvider = GMap.NET.MapProviders.OpenStreetMapProvider.Instance;
                    }
                }
            }
            catch (Exception ex) { } // ignore if no map type saved

            // GMap.NET then fetches tiles from the server and also stores them in the cache
            // directory taken from settings.
            GMaps.Instance.Mode = AccessMode.ServerAndCache;
            MainMap.CacheLocation = Utilities.Settings.GetMapCacheDirectory();
            MainMap.MapScaleInfoEnabled = true;
            MainMap.DisableFocusOnMouseEnter = true;

            //Mouse regsitering events
            MainMap.MouseDown += new MouseEventHandler(onMouseDown);
            MainMap.MouseUp += new MouseEventHandler(onMouseUp);
            MainMap.MouseMove += new MouseEventHandler(onMouseMove);
            MainMap.OnMarkerEnter += new MarkerEnter(onMarkerEnter);
            MainMap.OnMarkerLeave += new MarkerLeave(onMarkerLeave);
            MainMap.OnMarkerClick += new MarkerClick(onMarkerClick);

            // Each tool button only changes SelectedTool; the setter does the highlighting.
            BTN_wp_Takeoff.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.TAKEOFF;
            BTN_wp_Waypoint.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.WAYPOINT;
            BTN_wp_Loiter.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.LOITER;
            BTN_wp_Survey.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.SURVEY_GRID_PATTERN;
            BTN_wp_Coridor.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.CORRIDOR_PATTERN;
            BTN_wp_Land.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.LAND;
            BTN_wp_POI.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.POI;
            BTN_wp_NoFlyRect.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.GEOFENCE;
            BTN_wp_NoFlyCircle.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.GEOFENCE_CIRCLE;
            BTN_wp_RallyPoint.Click += (object sender, EventArgs e) => SelectedTool = GdPlannerTools.RALLY;


            // Both info labels resize the bottom info panel whenever their text changes, so the
            // panel tracks the length of the distance and altitude text.
            LBL_MissionDistance.TextChanged += (object sender, EventArgs e) => { resizeBottomInfoPanel(); };
            LBL_ASL.TextChanged += (object sender, EventArgs e) => { resizeBottomInfoPanel(); };

            // Differs from the initial WAYPOINT, so the setter runs and the takeoff button starts
            // highlighted.
            SelectedTool = GdPlannerTools.TAKEOFF;


            //Set helping messages
            toolTip.SetToolTip(BTN_wp_Takeoff, L.GetResourceValue("Takeoff waypoint tool"));
            toolTip.SetToolTip(BTN_wp_Waypoint, L.GetResourceValue("Navigation waypoint tool"));
            toolTip.SetToolTip(BTN_wp_Loiter, L.GetResourceValue("Loiter waypoint tool"));
            toolTip.SetToolTip(BTN_wp_Survey, L.GetResourceValue("Grid survey tool"));
            toolTip.SetToolTip(BTN_wp_Coridor, L.GetResourceValue("Coridor survey tool"));
            toolTip.SetToolTip(BTN_wp_Land, L.GetResourceValue("Land waypoint tool"));
            toolTip.SetToolTip(BTN_wp_NoFlyRect, L.GetResourceValue("Define no-fly zone polygon area"));
            toolTip.SetToolTip(BTN_wp_NoFlyCircle, L.GetResourceValue("Define no-fly zone circle area"));
            toolTip.SetToolTip(BTN_wp_RallyPoint, L.GetResourceValue("Define Rally point position"));
            toolTip.SetToolTip(ITB_ChangeAirspeed, L.GetResourceValue("Change mission airspeed"));
            toolTip.SetToolTip(ITB_ChangeAltitude, L.GetResourceValue("Change loiter altitude"));
            toolTip.SetToolTip(ITB_ChangeLoiterRadius, L.GetResourceValue("Change loiter radius parameter"));
            toolTip.SetToolTip(ITB_ChangeLoiterYaw, L.GetResourceValue("Change loiter yaw parameter"));
            toolTip.SetToolTip(BTN_StartAutoMission, L.GetResourceValue("Start mission flight immediately"));
            toolTip.SetToolTip(BTN_Hold, L.GetResourceValue("Start loitering at current position"));
            toolTip.SetToolTip(BTN_Resume, L.GetResourceValue("Resume mission flight mode"));
            toolTip.SetToolTip(BTN_Return, L.GetResourceValue("Go to take-off position and wait"));
            toolTip.SetToolTip(BTN_Land, L.GetResourceValue("Emergency land at current position immediately"));

            FenceToolsPanel.Visible = false;
            // The fence and rally panels are placed exactly over the mission tool panel;
            // SetToolsMode keeps at most one of the three visible.
            FenceToolsPanel.Location = ToolsPanel.Location;
            RallyToolsPanel.Visible = false;
            RallyToolsPanel.Location = ToolsPanel.Location;      

            this.DockText = "Main Map";
            MainMap.ShowWarningOverlay = false;

            //quick flight controls
            BTN_StartAutoMission.Click += StartAutoMissionQuick;
            BTN_Hold.Click += HoldQuick;
            BTN_Resume.Click += ResumeMissionQuick;
            BTN_Return.Click += ReturnQuick;
            BTN_Land.Click += LandQuick;


            HookEvents();

            disableContextMenu();


            // Until a connection is made the map shows a single "Not connected" warning, after any
            // earlier messages are cleared.
            MainMap.ShowWarningOverlay = true;
            MainMap.CleanWarningMessages();
            MainMap.PushWarningMessage(L.GetResourceValue("Not connected"));
            MapPlanningToolsMenu.Closing += (object sender, ToolStripDropDownClosingEventArgs e) =>
            {
                // The selected map point is kept only when the menu closed because an item was
                // clicked, so the clicked item's action still has it; closing any other way resets
                // it.
                if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
                    Map.SelectedPointReset();
            };
            // Yaw starts at 0, steps by 10 and is allowed from 0 to 359.
            SetInitialValuesToITB(ITB_ChangeLoiterYaw, 0.0f, 10.0f, new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = 0.0f, maxValue = 359.0f } });
            // Radius: default 80, step 10, and two allowed ranges, -1000 to -80 and 80 to 1000,
            // each bound converted to display units.
            SetInitialValuesToITB(ITB_ChangeLoiterRadius, (float)MainView.UnitsConverter.DistanceToDisplayUnits(DEFAULT_LOITER_RADIUS), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10.0d), new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000.0d), maxValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(-DEFAULT_LOITER_RADIUS) }, new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(DEFAULT_LOITER_RADIUS), maxValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000.0d) } });
            // Altitude: default 100, step 10, allowed from -10000 to 10000, converted to display
            // altitude units.
            SetInitialValuesToITB(ITB_ChangeAltitude, (float)MainView.UnitsConverter.AltitudeToDisplayUnits(100.0d), (float)MainView.UnitsConverter.AltitudeToDisplayUnits(10.0d), new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(-10000.0d), maxValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(10000.0d) } });
            // Airspeed: default 18, step 0.5, allowed from 17 to 35, converted to display speed
            // units.
            SetInitialValuesToITB(ITB_ChangeAirspeed, (float)MainView.UnitsConverter.SpeedToDisplayUnits(18.0d), (float)MainView.UnitsConverter.SpeedToDisplayUnits(0.5), new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.SpeedToDisplayUnits(17.0d), maxValue = (float)MainView.UnitsConverter.SpeedToDisplayUnits(35.0d) } });
            HookEventsToITB();

            // On connect the VTOL-state handler is attached, the quick buttons are set from the
            // current flight mode, and the plane route and track from the previous session are
            // cleared; a failure while clearing is logged and does not stop the handler.
            MainView.Connected += (object s, EventArgs e) =>
            {
                MainView.MavConnection.OnVtolStatusChanged += Cs_OnVtolStatusChanged;
                ToggleQuickActions(MainView.MavConnection.CurrentState.VehicleFlightMode);
                ToggleQuickControls(MainView.MavConnection.CurrentState.VehicleFlightMode);

                try
                {
                    Map.planeoverlay.Routes.Clear();
                    Map.planetrack.Points.Clear();
                }
                catch (Exception ex)
                {
                    MainView.log.Error("Routes clear on BTN_Connect failed.", ex);
                }
            };

            MainView.Disconnected += (object s, EventArgs e) =>
            {
                // Detaches the handler attached on connect, so a reconnect does not leave it
                // subscribed twice.
                MainView.MavConnection.OnVtolStatusChanged -= Cs_OnVtolStatusChanged;
                ToggleQuickActions(MainView.MavConnection.CurrentState.VehicleFlightMode);
                ToggleQuickControls(MainView.MavConnection.CurrentState.VehicleFlightMode);
            };
            // Seven special-action entries, each told apart by its Name, are added under the
            // insert-special-action menu.
            insertSpecialActionWaypoint.DropDownItems.AddRange(new ToolStripItem[] {

                    new ToolStripMenuItem() { Name = "do_TransitionToPlane", Text = L.GetResourceValue("Transition to Plane") },
                    new ToolStripMenuItem() { Name = "do_TransitionToCopter", Text = L.GetResourceValue("Transition to Copter") },
                    new ToolStripMenuItem() { Name = "do_ChangeSpeed", Text = L.GetResourceValue("Change Airspeed") },
                    new ToolStripMenuItem() { Name = "do_LandStart", Text = L.GetResourceValue("Land Start") },
                    new ToolStripMenuItem() { Name = "do_Trigger", Text = L.GetResourceValue("Trigger Camera") },
                    new ToolStripMenuItem() { Name = "do_JumpToWp", Text = L.GetResourceValue("Jump to Waypoint") },
                    new ToolStripMenuItem() { Name = "do_Delay", Text = L.GetResourceValue("Delay") }

                });

            // All entries share one click handler, which receives the clicked item as sender.
            foreach (ToolStripMenuItem item in insertSpecialActionWaypoint.DropDownItems)
                item.Click += addSpecialCommand_Click;

            MainMap.WindSpeedUnits = MainView.UnitsConverter.GetSpeedUnits;

            InitGeolocationUpdate();
        }

        private void InitGeolocationUpdate()
        {
            geoLocation = SeldaTra.Geolocation.GetInstance();
            // A Windows Forms timer ticks on the UI thread, so updateLaptopMarker can change map
            // overlays directly every 5000 ms.
            Timer geoLocSchedulder = new Timer() { Enabled = true, Interval = 5000 };
            geoLocSchedulder.Tick += (sender, e) => updateLaptopMarker();
        }

        /// <summary>
        /// Modifies Laptop marker on map (yellow square icon)
        /// </summary>
        private void updateLaptopMarker()
        {
            // Redraws only when the location is known (not Empty) and differs from the last one
            // drawn; an unchanged location leaves the overlay untouched.
            if (!laptopMarkerPosition.Equals(geoLocation.GetLocation) && geoLocation.GetLocation != PointLatLng.Empty)
            {
                // The ground overlay is cleared, so it holds just this one marker; the marker is
                // excluded from hit tests and never shows a tooltip.
                Map.groundoverlay.Markers.Clear();
                Map.groundoverlay.Markers.Add(new GMapMarkerGCS(geoLocation.GetLocation) { ToolTipMode = MarkerTooltipMode.Never, IsHitTestVisible = false });
                System.Diagnostics.Debug.WriteLine("Geolocation Changed");
                // Remembering the drawn position is what stops the next tick from redrawing the
                // same spot.
                laptopMarkerPosition = geoLocation.GetLocation;
            }
        }

        private void Cs_OnVtolStatusChanged(object sender, uint e)
        {
            // Only these two states are handled; both set the same altitude range and redraw the
            // loiter marker, and any other value is ignored.
            switch(e)
            {
                case (uint)4: //MAV_VTOL_STATE_FW
                    {
                        System.Diagnostics.Debug.WriteLine("FIXED WING");
                        ITB_ChangeAltitude.SetAllowedRange(new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(-10000.0d), maxValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(10000.0d) } });
                        updateLoiterMarker(true);
                    }
                    break;
                case (uint)3: //MAV_VTOL_STATE_MC
                    {
                        System.Diagnostics.Debug.WriteLine("COPTER");
                        ITB_ChangeAltitude.SetAllowedRange(new List<InteractiveTextBox.Range>() { new InteractiveTextBox.Range { minValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(-10000.0d), maxValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(10000.0d) } });
                        updateLoiterMarker(true); 
                    }
                    break;
            }
        }

        private void SetInitialValuesToITB(torsaFen.Forms.CustomControls.InteractiveTextBox control, float value, float increment, List<InteractiveTextBox.Range> allowedRange)
        {
            // The allowed range is set first, then the value as text, then the step used by the
            // increase and decrease buttons.
            control.SetAllowedRange(allowedRange);
            control.Value = value.ToString();
            control.Increment = increment;
        }
        private void HookEventsToITB()
        {
            // The main button fills the box with the vehicle's current guided relative altitude,
            // converted and truncated: 123.7 display units shows as "123".
            ITB_ChangeAltitude.OnMainButtonClicked += (object sender, EventArgs e) => { ITB_ChangeAltitude.Value = ((int)MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavConnection.CurrentState.GuidedPositionRelativeAlt)).ToString(); };
            ITB_ChangeAltitude.OnValueChanged += (object sender, EventArgs e) => BTN_ChangeAltitude_Click(sender, e);
            ITB_ChangeAltitude.OnIncreaseClicked += (object sender, EventArgs e) => { BTN_IncreaseAltitude_Click(sender, e); };
            ITB_ChangeAltitude.OnDecreaseClicked += (object sender, EventArgs e) => { BTN_DecreaseAltitude_Click(sender, e); };

            // Two decimals, with a comma separator turned into a dot, so 18.5 shows as "18.50" in
            // any culture; radius below is formatted the same way.
            ITB_ChangeAirspeed.OnMainButtonClicked += (object sender, EventArgs e) => { ITB_ChangeAirspeed.Value = MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.VehicleAirSpeed).ToString("0.00").Replace(',', '.'); ; };
            ITB_ChangeAirspeed.OnValueChanged += (object sender, EventArgs e) => BTN_ChangeAirspeed_Click(sender, e);
            ITB_ChangeAirspeed.OnIncreaseClicked += (object sender, EventArgs e) => { BTN_IncreaseAirspeed_Click(sender, e); };
            ITB_ChangeAirspeed.OnDecreaseClicked += (object sender, EventArgs e) => { BTN_DecreaseAirspeed_Click(sender, e); };

            ITB_ChangeLoiterRadius.OnMainButtonClicked += (object sender, EventArgs e) => { ITB_ChangeLoiterRadius.Value = MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavConnection.CurrentState.GuidedPositionRadius).ToString("0.00").Replace(',', '.'); };
            ITB_ChangeLoiterRadius.OnValueChanged += (object sender, EventArgs e) => BTN_ChangeLoiterRadius_Click(sender, e);
            // Radius and yaw send increase, decrease and value changes to one change handler,
            // while altitude and airspeed have separate increase and decrease handlers.
            ITB_ChangeLoiterRadius.OnIncreaseClicked += (object sender, EventArgs e) => BTN_ChangeLoiterRadius_Click(sender, e);
            ITB_ChangeLoiterRadius.OnDecreaseClicked += (object sender, EventArgs e) => BTN_ChangeLoiterRadius_Click(sender, e);

            // A NaN guided yaw shows as "NaN"; otherwise it is rounded to a whole degree, so 359.6
            // shows as "360".
            ITB_ChangeLoiterYaw.OnMainButtonClicked += (object sender, EventArgs e) => { ITB_ChangeLoiterYaw.Value = double.IsNaN(MainView.MavConnection.CurrentState.GuidedPositionYaw) ? "NaN" : ((int)Math.Round(MainView.MavConnection.CurrentState.GuidedPositionYaw)).ToString(); };
            ITB_ChangeLoiterYaw.OnValueChanged += (object sender, EventArgs e) => BTN_ChangeLoiterYaw_Click(sender, e);
            ITB_ChangeLoiterYaw.OnIncreaseClicked += (object sender, EventArgs e) => BTN_ChangeLoiterYaw_Click(sender, e);
            ITB_ChangeLoiterYaw.OnDecreaseClicked += (object sender, EventArgs e) => BTN_ChangeLoiterYaw_Click(sender, e);
            // With the reset function enabled, the yaw box can go back to NaN as its default
            // value.
            ITB_ChangeLoiterYaw.DefaultValue = float.NaN;
            ITB_ChangeLoiterYaw.UseResetFunction = true;
        }

        private void HookEvents()
        {
            // Mission collection and geofence selection changes reach this map whether or not a
            // vehicle is connected.
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
            MainView.Mission.SelectedGeofenceChanged += Mission_SelectedGeofenceChanged;
            // Each connect calls RunThread and subscribes to active-connection changes; each
            // disconnect calls StopThread and unsubscribes, keeping the two paired.
            MainView.Connected += (object cs, EventArgs ce) => { RunThread(); MainView.GetInstance().OnActiveConnectionChanged += DockMap_OnActiveConnectionChanged; };
            MainView.Disconnected += (object cs, EventArgs ce) => { StopThread(); MainView.GetInstance().OnActiveConnectionChanged -= DockMap_OnActiveConnectionChanged; };
        }

        private void DockMap_OnActiveConnectionChanged(object sender, string e)
        {
            // Puts the cached mode and arming state back to their starting values for the newly
            // active vehicle, then hands its current position to followUAV.
            flightModeState = "";
            armingState = -1;
            followUAV(MainView.MavConnection.CurrentState.VehiclePosition);
        }


        private void toggleFlightModeChanged()
        {
            try
            {
                // Invoke runs the toggles on the UI thread and waits for them, so the buttons are
                // updated before the flight mode is spoken.
                Invoke((MethodInvoker)(() =>
                {
                    ToggleQuickActions(flightModeState);
                    ToggleQuickControls(flightModeState);
                }));
                // The spoken text comes from the connection's current flight mode, not from the
                // cached flightModeState.
                SpeechEngine.GetInstance().Say(MainView.MavConnection.CurrentState.VehicleFlightMode);
            }
            catch (Exception ie)
            {
                // Any failure, including from Invoke, is only logged with its message.
                MainView.log.Error("Map toggle controls failed: " + ie.Message);
            }
        }
    }
}
