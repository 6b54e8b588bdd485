/*
 * Adds simulator controls to the ground station's Settings menu and draws the position reported
 * over MAVLink as an arrow marker on a separate map overlay. RunOnStart builds the menu items and
 * inserts the overlay, then subscribes to connection events so packet handling follows the link.
 * Each received packet is routed by message type to a handler that converts its coordinates and
 * replaces the marker. Menu clicks send commands: a map click picks a new home position, two
 * dialogs collect wind speeds, and a reboot command restarts the vehicle. The overlay, its enable
 * flag and the saved cursor are shared between these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GMap.NET;
using torsaFen.Maps.GMapMarkers;
using Plugins;
using System.Drawing;
using DarkUI.Docking;
using _Localization = global::Localization;
namespace SimulatorSettingsPlugin
{
    public class SimulatorSettings: IPlugin
    {
        
        private Localization.LanguageProvider L = new Localization.LanguageProvider(typeof(SimulatorSettings));
        /// <summary>
        /// Holds at most one marker at a time, because UpdateMarkerPosition clears it before each
        /// add.
        /// </summary>
        GMap.NET.WindowsForms.GMapOverlay SimulatorOverlay = new GMap.NET.WindowsForms.GMapOverlay("SimulatorOverlay");

        /// <summary>
        /// Starts true so the menu item is created checked, and is read on every marker update.
        /// </summary>
        private bool IsSimulatorOverlayEnabled = true;
        /// <summary>
        /// Captured when the plugin is constructed and used to restore the map cursor after
        /// home-position picking ends or is cancelled with Escape.
        /// </summary>
        Cursor cursorState = torsaFen.MainView._dockMap.MainMap.Cursor;

        public DarkUI.Docking.DarkToolWindow pluginUI { get; set; }

        public string Name
        {
            get { return "Simulator Settings"; }
        }

        public string MenuPath
        {
            get { return ""; }
        }

        public string gcsVersion
        {
            get { return "1.5.0.x"; }
        }

        public bool isWidget
        {
            get { return false; }
        }

        public bool isLicenseValidated { get; set; }

        void InitializeMenu()
        {
            torsaFen.MainView MV = torsaFen.MainView.GetInstance();
            // The false argument limits the search to top-level items, so the Settings button must
            // sit directly on the top strip. If it is missing, no menu items are added, but the
            // overlay is still inserted below.
            ToolStripItem[] foundItems = ((ToolStrip)MV.TopMenuToolStrip).Items.Find("Menu_Settings", false);
            if (foundItems.Length > 0)
            {
                ToolStripMenuItem setSimHomeItem = new ToolStripMenuItem()
                {
                    ForeColor = Color.FromArgb(220, 220, 220),
                    Name = "setSimulatorHomeToolStripMenuItem",
                    Text = L.GetResourceValue("Set simulator home position"),
                    Size = new Size(180, 22)
                };

                ToolStripMenuItem setSimWindItem = new ToolStripMenuItem()
                {
                    ForeColor = Color.FromArgb(220, 220, 220),
                    Name = "setSimulatorWindToolStripMenuItem",
                    Text = L.GetResourceValue("Set simulator wind direction"),
                    Size = new Size(180, 22)
                };

                ToolStripMenuItem restartSimItem = new ToolStripMenuItem()
                {
                    ForeColor = Color.FromArgb(220, 220, 220),
                    Name = "restartSimulatorToolStripMenuItem",
                    Text = L.GetResourceValue("Restart simulator/UAV"),
                    Size = new Size(180, 22)
                };

                ToolStripMenuItem EnableSimOverlayItem = new ToolStripMenuItem()
                {
                    ForeColor = Color.FromArgb(220, 220, 220),
                    Name = "enableSimulatorOverlayToolStripMenuItem",
                    Text = L.GetResourceValue("Show simulator overlay"),
                    Size = new Size(180, 22),
                    Checked = IsSimulatorOverlayEnabled
                };

                setSimHomeItem.Click += SetSimulatorHomeToolStripMenuItem_Click;
                setSimWindItem.Click += SetSimulatorWindToolStripMenuItem_Click;
                restartSimItem.Click += RestartSimulatorToolStripMenuItem_Click;
                EnableSimOverlayItem.Click += EnableSimulatorOverlayToolStripMenuItem_Click;

                ((ToolStripDropDownButton)foundItems[0]).DropDownItems.AddRange(new ToolStripItem[] { new ToolStripSeparator(), setSimHomeItem, setSimWindItem, restartSimItem, EnableSimOverlayItem ,new ToolStripSeparator() });
            }

            // The Contains check keeps a second call from inserting the overlay twice. Index 0
            // puts it ahead of the overlays already in the collection.
            if (!torsaFen.MainView._dockMap.Map.MapControl.Overlays.Contains(SimulatorOverlay))
                torsaFen.MainView._dockMap.Map.MapControl.Overlays.Insert(0, SimulatorOverlay);
        }

        void HookEvents()
        {
            torsaFen.MainView.Connected += OnConnectEventHandle;
            torsaFen.MainView.Disconnected += OnDisconnectEventHandle;            

            // The Connected event only reports later connections, so a link that is already up
            // when the plugin starts is subscribed here directly.
            if (torsaFen.MainView.MavConnection != null)
            {
                if (torsaFen.MainView.MavConnection.IsConnected)
                    ConnectToMavlink();
            }
        }

        private void OnConnectEventHandle(Object sender, EventArgs e)
        {
            ConnectToMavlink();
        }

        void OnDisconnectEventHandle(Object sender, EventArgs e)
        {
            DisconnectFromMavlink();
        }

        void ConnectToMavlink()
        {
            // Both subscribe and unsubscribe read the current MavConnection, so they must see the
            // same connection object for removal to detach the handler.
            if (torsaFen.MainView.MavConnection != null)
                torsaFen.MainView.MavConnection.OnPacketReceived += MavConnection_OnPacketReceived;
        }

        void DisconnectFromMavlink()
        {
            if (torsaFen.MainView.MavConnection != null)
                torsaFen.MainView.MavConnection.OnPacketReceived -= MavConnection_OnPacketReceived;
        }
        private void MavConnection_OnPacketReceived(object sender, MavLinkNet.MavLinkPacketBase e)
        {
            handleHilMessage(e.Message);
        }

        void handleHilMessage(MavLinkNet.UasMessage message)
        {
            // Only the two HIL state messages and raw GPS are handled, and any other message type
            // is ignored.
            if (message is MavLinkNet.UasHilState)
            {
                handleHilState(message as MavLinkNet.UasHilState);
            }
            else if (message is MavLinkNet.UasHilStateQuaternion)
            {
                handleHilStateQuaternion(message as MavLinkNet.UasHilStateQuaternion);
            }
            else if (message is MavLinkNet.UasGpsRawInt)
            {
                handleGPSState(message as MavLinkNet.UasGpsRawInt);
            }
        }

        void handleGPSState(MavLinkNet.UasGpsRawInt gpsraw)
        {
            // Both coordinates must be non-zero, so a packet without a fix is skipped. A real fix
            // lying exactly on the equator or prime meridian is skipped too.
            if (gpsraw.Lat != 0 && gpsraw.Lon != 0)
            {
                // MAVLink sends latitude and longitude as integer degrees times 1E7, so 473977420
                // becomes 47.397742.
                PointLatLng position = new PointLatLng(gpsraw.Lat / 1E7, gpsraw.Lon / 1E7);
                // Raw GPS carries no attitude, so the heading comes from the connection's current
                // yaw and the marker is labelled GPS rather than the default HIL.
                UpdateMarkerPosition(position, torsaFen.MainView.MavConnection.CurrentState.VehicleYaw,"GPS");
            }
        }

        void handleHilState(MavLinkNet.UasHilState hilState)
        {
            PointLatLng position = new PointLatLng(hilState.Lat / 1E7, hilState.Lon / 1E7);
            UpdateMarkerPosition(position, torsaFen.MainView.MavConnection.CurrentState.VehicleYaw);
        }

        void handleHilStateQuaternion(MavLinkNet.UasHilStateQuaternion hilStateQuaternion)
        {
            PointLatLng position = new PointLatLng(hilStateQuaternion.Lat / 1E7, hilStateQuaternion.Lon / 1E7);
            float heading = torsaFen.MainView.MavConnection.CurrentState.VehicleYaw;

            // The heading falls back to the current vehicle yaw unless a full four-element
            // quaternion is present.
            if (hilStateQuaternion.AttitudeQuaternion.Length == 4)
            {
                // Element 0 is passed last, so the scalar part of the array moves to the end of
                // the argument list.
                var quat = Utilities.MathHelper.QuaternionToEuler(hilStateQuaternion.AttitudeQuaternion[1], hilStateQuaternion.AttitudeQuaternion[2], hilStateQuaternion.AttitudeQuaternion[3], hilStateQuaternion.AttitudeQuaternion[0]);
                // Z is converted from radians to degrees, so π/2 gives a heading of 90.
                heading = (float)(quat.Z * (180.0 / Math.PI));
            }

            UpdateMarkerPosition(position, heading);
        }

        void UpdateMarkerPosition(PointLatLng position, float heading, string name = "HIL")
        {
            // Clearing first means that turning the overlay off removes the old marker on the next
            // packet, before the enable check returns.
            if (SimulatorOverlay.Markers.Count > 0)
                SimulatorOverlay.Markers.Clear();

            if (!IsSimulatorOverlayEnabled) return;

            // The marker is only added when the horizontal position-accuracy value is above 5.0.
            // At or below that the overlay stays empty after the clear.
            if (torsaFen.MainView.MavConnection.CurrentState.EstimatorPosAccuracy_Horiz > 5.0F)
            {
                GMapMarkerArrow _uav = new GMapMarkerArrow(position, heading, 0.0F, false, name);

                SimulatorOverlay.Markers.Add(_uav);
            }
        }

        private void EnableSimulatorOverlayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag toggles and the checkmark is copied from it, so the two stay in step.
            IsSimulatorOverlayEnabled = !IsSimulatorOverlayEnabled;
            (sender as ToolStripMenuItem).Checked = IsSimulatorOverlayEnabled;
        }

        /// <summary>
        /// Home picking is armed here. A cross cursor appears, the next map mouse-down chooses the
        /// point, and Escape on the main window cancels it. Either path removes both handlers and
        /// restores the saved cursor.
        /// </summary>
        private void SetSimulatorHomeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ((Control)torsaFen.MainView._dockMap.MainMap).Cursor = Cursors.Cross;
            ((Control)torsaFen.MainView._dockMap.MainMap).MouseDown += MainMap_MouseDown;
            ((Control)torsaFen.MainView.GetInstance()).KeyDown += SimulatorSettings_KeyDown;
        }

        private void SimulatorSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                ((Control)torsaFen.MainView._dockMap.MainMap).MouseDown -= MainMap_MouseDown;
                ((Control)torsaFen.MainView.GetInstance()).KeyDown -= SimulatorSettings_KeyDown;
                ((Control)torsaFen.MainView._dockMap.MainMap).Cursor = cursorState;
            }
        }

        /// <summary>
        /// Both handlers are removed before the command is sent, so each menu click yields at most
        /// one home command.
        /// </summary>
        private void MainMap_MouseDown(object sender, MouseEventArgs e)
        {
            ((Control)torsaFen.MainView._dockMap.MainMap).MouseDown -= MainMap_MouseDown;
            ((Control)torsaFen.MainView.GetInstance()).KeyDown -= SimulatorSettings_KeyDown;
            ((Control)torsaFen.MainView._dockMap.MainMap).Cursor = cursorState;

            // The pixel position of the click is converted to map latitude and longitude.
            GMap.NET.PointLatLng p = torsaFen.MainView._dockMap.Map.MapControl.FromLocalToLatLng(e.X, e.Y);
            SendSimulatorHomePosition(p);
        }

        private void SendSimulatorHomePosition(PointLatLng position)
        {
            if(torsaFen.MainView.MavConnection == null)
            {
                DarkUI.Forms.DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error", DarkUI.Forms.DarkDialogButton.Ok);
                return;
            }
            // When no link is up, this returns silently with no error shown.
            if (!torsaFen.MainView.GetInstance().IsConnected)
            {
                return;
            }

            // The terrain height at the point is raised by one and rounded up, so a terrain height
            // of 123.4 gives 125.
            double alt = Math.Ceiling(Utilities.srtm.getAltitude(position.Lat, position.Lng, 16).alt + 1);

            // The NaN entries fill the first four parameters, and the last three carry latitude,
            // longitude and altitude as floats.
            torsaFen.MainView.MavConnection.DoCommandFast(MavLinkNet.MavCmd.DO_SET_HOME, Single.NaN, Single.NaN, Single.NaN, Single.NaN, (float)position.Lat, (float)position.Lng, (float)alt);
        }

        private void SetSimulatorWindToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if(torsaFen.MainView.MavConnection == null)
            {
                DarkUI.Forms.DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error", DarkUI.Forms.DarkDialogButton.Ok);
                return;
            }

            if (!torsaFen.MainView.GetInstance().IsConnected)
            {
                return;
            }

            float windSpeed_X = 0;
            float windSpeed_Y = 0;

            // Cancelling either dialog returns before any command is sent. Values are parsed with
            // the invariant culture, so "3.5" reads as 3.5 whatever the system locale.
            torsaFen.Forms.Dialogs.ValueInputDialog inputDialog = new torsaFen.Forms.Dialogs.ValueInputDialog(L.GetResourceValue("Enter simulation wind speed north(m/s):"), "0.0", float.MinValue, float.MaxValue, true, true, L.GetResourceValue("Set"), L.GetResourceValue("Cancel"));
            if (inputDialog.Result == System.Windows.Forms.DialogResult.OK)
                windSpeed_X = Single.Parse(inputDialog.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture); else return;

            inputDialog = new torsaFen.Forms.Dialogs.ValueInputDialog(L.GetResourceValue("Enter simulation wind speed east(m/s):"), "0.0", float.MinValue, float.MaxValue, true, true, L.GetResourceValue("Set"), L.GetResourceValue("Cancel"));
            if (inputDialog.Result == System.Windows.Forms.DialogResult.OK)
                windSpeed_Y = Single.Parse(inputDialog.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture); else return;

            // The north and east speeds go in the first two parameters of USER_1, and the rest are
            // NaN.
            torsaFen.MainView.MavConnection.DoCommandFast(MavLinkNet.MavCmd.USER_1, windSpeed_X, windSpeed_Y, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN);
        }

        private void RestartSimulatorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!torsaFen.MainView.GetInstance().IsConnected)
            {
                return;
            }            
            // A first parameter of 1 requests an autopilot reboot under the MAVLink command
            // definition.
            torsaFen.MainView.MavConnection.DoCommandFast(MavLinkNet.MavCmd.PREFLIGHT_REBOOT_SHUTDOWN, 1.0F, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN, Single.NaN);
        }

        public void Run()
        {
            
        }

        public void RunOnClose()
        {
            
        }

        /// <summary>
        /// The menu and overlay are set up before the events are hooked, so the overlay is already
        /// in the map when the first packet arrives.
        /// </summary>
        public void RunOnStart()
        {
            InitializeMenu();
            HookEvents();
        }
    }
}
