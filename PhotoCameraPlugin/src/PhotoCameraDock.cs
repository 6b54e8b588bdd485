/*
 * Shows the fields of each camera capture message in a two-column table and marks recent capture
 * positions on the main map. The constructor builds the controls, subscribes to connection,
 * mission and resize events, fills ReportFields with ten rows and draws the table. Each received
 * packet goes through MavConnection_OnPacketReceived into UpdateValue, which first rewrites the
 * stored tuple in ReportFields and then the matching value label. ReportFields is the single
 * source for the table: CreateGrid rebuilds every label from it, and the one-second timer appends
 * a heartbeat-age row once a heartbeat has been seen.
 */
using DarkUI.Docking;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen;
using Localization;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoCameraPlugin
{
    internal class PhotoCameraDock : DarkToolWindow
    {
        private Panel MiddlePanelSpacer;
        private Panel TopPanelDivider;
        private TableLayoutPanel ReporterTable;
        /// <summary>
        /// Each tuple holds a row id, its localized label and its current value text. Tuples are
        /// immutable, so a value change replaces the whole entry, and rows are looked up by id
        /// rather than by list position.
        /// </summary>
        private List<Tuple<int, string, string>> ReportFields;

        private Timer timer1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds up to 50 capture markers; it is attached to the map only once the map handle is
        /// created (see HookEvents).
        /// </summary>
        private GMapOverlay photoFootprintOverlay = new GMapOverlay("photoFootprintOverlay");

        private LanguageProvider L = new LanguageProvider(typeof(PhotoCameraDock));
        /// <summary>
        /// Remembers which connection object the arming handler was attached to, so a reconnect
        /// over the same object does not attach a second handler.
        /// </summary>
        private object armingHookedConnection;
        /// <summary>
        /// MinValue means no heartbeat from component 100 has arrived yet; the timer shows nothing
        /// until this changes.
        /// </summary>
        private DateTime lastAltumHeartbeat = DateTime.MinValue;


        public PhotoCameraDock()
        {
            // InitializeComponent must run first because CreateGrid uses ReporterTable, and
            // InitFields must run before CreateGrid or the table would be empty.
            InitializeComponent();
            ReportFields = new List<Tuple<int, string, string>>();
            HookEvents();
            InitFields();
            CreateGrid();
        }

        private void HookEvents()
        {

            MainView.Connected += MainView_Connected;
            MainView.Disconnected += MainView_Disconnected;
            // A connection that is already open when the dock is built gets its packet
            // subscription here instead of waiting for Connected.
            if (MainView.MavConnection != null)
            {
                if (MainView.MavConnection.IsConnected)
                    ConnectToMavlink();
            }
            // Resizing rebuilds the whole table from ReportFields, so a value written only to a
            // label would be lost; UpdateValue stores it in the list first.
            this.Resize += (object sender, EventArgs e) => CreateGrid();
            MainView._dockMap.MainMap.HandleCreated += (s, e) =>
            {
                // The Contains check keeps a recreated map handle from adding the overlay twice;
                // inserting at index 0 places it ahead of the map's other overlays.
                if (!MainView._dockMap.Map.MapControl.Overlays.Contains(photoFootprintOverlay))
                    MainView._dockMap.Map.MapControl.Overlays.Insert(0, photoFootprintOverlay);
            };
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
        }

        private void MainView_Connected(object sender, EventArgs e) => OnConnectEventHandle();
        private void MainView_Disconnected(object sender, EventArgs e) => OnDisconnectEventHandle();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the shared MainView events so they no longer call into the
                // disposed dock.
                MainView.Connected -= MainView_Connected;
                MainView.Disconnected -= MainView_Disconnected;
                MainView.Mission.CollectionChanged -= Mission_CollectionChanged;
                DisconnectFromMavlink();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Mission_CollectionChanged(object sender, torsaFen.MissionStorage.Mission.CollectionChangedEventArguments e)
        {
            // Only a full mission reset clears the footprints; other mission edits leave them.
            if (e.Action == torsaFen.MissionStorage.Mission.Action.Reset)
                photoFootprintOverlay.Clear();
        }

        private void OnConnectEventHandle()
        {
            ConnectToMavlink();
            if (armingHookedConnection == MainView.MavConnection)
                return;
            armingHookedConnection = MainView.MavConnection;
            // Arming or disarming clears the markers but keeps the overlay itself.
            MainView.MavConnection.OnArmingStateChanged += (s, e) =>
            {
                if (photoFootprintOverlay != null)
                {
                    photoFootprintOverlay.Markers.Clear();
                }
            };
        }

        private void OnDisconnectEventHandle()
        {
            DisconnectFromMavlink();
            // Sets every stored row and its label to "0" through the int overload, including the
            // heartbeat row if it was added.
            ResetFields();
        }

        private void ConnectToMavlink()
        {
            if (MainView.MavConnection != null)
                MainView.MavConnection.OnPacketReceived += MavConnection_OnPacketReceived;
        }

        private void DisconnectFromMavlink()
        {
            if (MainView.MavConnection != null)
                MainView.MavConnection.OnPacketReceived -= MavConnection_OnPacketReceived;
        }

        private void MavConnection_OnPacketReceived(object sender, MavLinkPacketBase e)
        {
            var message = e.Message;

            switch (message.MessageId)
            {
                case 0:
                    // Only messages with id 0 from component 100 refresh the age shown by the
                    // timer; those from other components are ignored.
                    if (e.ComponentId == 100)
                    {
                        lastAltumHeartbeat = DateTime.Now;
                    }
                    break;

                case 263:
                    var imgCapture = message as UasCameraImageCaptured;
                    UpdateValue(0, (int)imgCapture.CameraId);
                    // Latitude and longitude arrive as integers scaled by 1e7 and altitudes by
                    // 1e3. For example, Lat 473977420 gives 47.3977420, shown as "47.398", and Alt
                    // 488000 gives "488.000".
                    UpdateValue(1, (imgCapture.Lat * 1E-07).ToString("0.000"));
                    UpdateValue(2, (imgCapture.Lon * 1E-07).ToString("0.000"));
                    UpdateValue(3, (imgCapture.Alt * 1E-03).ToString("0.000"));
                    UpdateValue(4, (imgCapture.RelativeAlt * 1E-03).ToString("0.000"));
                    // Q is passed as received; a null array shows as "NaN".
                    UpdateValue(5, GetRoll(imgCapture.Q).ToString("0.00"));
                    UpdateValue(6, GetPitch(imgCapture.Q).ToString("0.00"));
                    UpdateValue(7, GetYaw(imgCapture.Q).ToString("0.00"));
                    UpdateValue(8, imgCapture.ImageIndex);
                    UpdateValue(9, (int)imgCapture.CaptureResult);

                    if (photoFootprintOverlay != null)
                    {
                        photoFootprintOverlay.Markers.Add(new GMapMarkerFootprint(new PointLatLng(imgCapture.Lat * 1E-07,
                                                                                           imgCapture.Lon * 1E-07)));
                        // Keeps only the newest 50 markers: with 51 markers, the loop removes
                        // index 0, the oldest, once.
                        while (photoFootprintOverlay.Markers.Count - 50 > 0)
                        {
                            photoFootprintOverlay.Markers.RemoveAt(0);
                            Debug.WriteLine("Removing old photo tag marker");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Roll from a quaternion whose formula treats q0 as the scalar part; Math.Atan2 returns
        /// radians, and multiplying by 57.3 turns them into approximate degrees. The identity
        /// quaternion [1,0,0,0] gives atan2(0, 1) = 0. A null array returns NaN; otherwise the
        /// array needs at least four elements.
        /// </summary>
        private double GetRoll(float[] q)
        {
            if (q != null)
            {
                float q0 = q[0];
                float q1 = q[1];
                float q2 = q[2];
                float q3 = q[3];
                double roll = (Math.Atan2(2 * (q0 * q1 + q2 * q3), (1 - 2 * (q1 * q1 + q2 * q2))));
                return (roll * 57.3);
            }
            else
                return double.NaN;
        }

        /// <summary>
        /// Pitch uses Asin with the same 57.3 scaling; if the argument falls outside -1..1,
        /// Math.Asin returns NaN.
        /// </summary>
        private double GetPitch(float[] q)
        {
            if (q != null)
                return (Math.Asin(2 * (q[0] * q[2] - q[3] * q[1])) * 57.3);
            else
                return double.NaN;
        }

        /// <summary>
        /// Yaw uses the same Atan2 form as roll with the q3 and q2 terms; [1,0,0,0] again yields 0.
        /// </summary>
        private double GetYaw(float[] q)
        {
            if (q != null)
            {
                float q0 = q[0];
                float q1 = q[1];
                float q2 = q[2];
                float q3 = q[3];
                double yaw = (Math.Atan2(2f * (q0 * q3 + q1 * q2), (1 - 2 * (q2 * q2 + q3 * q3))));
                return (yaw * 57.3);
            }
            else
                return double.NaN;
        }

        #region Reporter

        /// <summary>
        /// Ids 0 to 9 match the UpdateValue calls in the packet handler; the labels pass through
        /// the localization provider.
        /// </summary>
        private void InitFields()
        {
            ReportFields.Add(new Tuple<int, string, string>(0, L.GetResourceValue("Camera ID:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(1, L.GetResourceValue("Latitude:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(2, L.GetResourceValue("Longitude:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(3, L.GetResourceValue("Altitude(m):"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(4, L.GetResourceValue("Relative Altitude(m):"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(5, L.GetResourceValue("Cam Roll:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(6, L.GetResourceValue("Cam Pitch:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(7, L.GetResourceValue("Cam Yaw:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(8, L.GetResourceValue("Capture ID:"), "0"));
            ReportFields.Add(new Tuple<int, string, string>(9, L.GetResourceValue("Capture Result:"), "0"));
        }

        /// <summary>
        /// Rebuilds the table from ReportFields. Each field gets one 20-pixel row, with a
        /// right-aligned name label in the 70% column and a centered label named "value" plus the
        /// id in the 30% column.
        /// </summary>
        private void CreateGrid()
        {
            //Reset Graph
            while (ReporterTable.Controls.Count > 0)
                ReporterTable.Controls[0].Dispose();
            ReporterTable.Controls.Clear();
            ReporterTable.ColumnStyles.Clear();
            ReporterTable.RowStyles.Clear();
            ReporterTable.RowCount = 0;
            ReporterTable.ColumnCount = 2;
            // These styles replace the 50/50 split set in InitializeComponent.
            ReporterTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
            ReporterTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));

            // Locks the list because the timer and ChangeValueByID also modify it.
            lock (ReportFields)
            foreach (Tuple<int, string, string> field in ReportFields)
            {
                ReporterTable.RowCount += 1;
                ReporterTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));

                ReporterTable.Controls.Add(new Label()
                {
                    Text = field.Item2,
                    Name = string.Format("name{0}", field.Item1),
                    Dock = DockStyle.Fill,
                    TextAlign = System.Drawing.ContentAlignment.MiddleRight,
                }, 0, ReporterTable.RowCount - 1);

                ReporterTable.Controls.Add(new Label()
                {
                    Text = field.Item3,
                    Name = string.Format("value{0}", field.Item1),
                    Dock = DockStyle.Fill,
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                }, 1, ReporterTable.RowCount - 1);
            }
            // The height fits the rows exactly: 10 rows give 200 pixels, and 11 give 220.
            ReporterTable.Height = (int)(ReporterTable.RowCount * 20);
        }

        private void ResetFields()
        {
            for (int i = 0; i < ReportFields.Count; i++)
                UpdateValue(ReportFields[i].Item1, 0);
        }

        private bool UpdateValue(int id, float value) { return UpdateValue(id, string.Format("{0:F}", value).Replace(',', '.')); }
        private bool UpdateValue(int id, int value) { return UpdateValue(id, value.ToString()); }
        /// <summary>
        /// Returns true only when both the stored row and its label were updated; an unknown id
        /// returns false without touching the table.
        /// </summary>
        private bool UpdateValue(int id, string value)
        {
            if (ChangeValueByID(id, value))
                return ChangeTableValueByID(id, value);
            else
                return false;
        }

        private bool ChangeTableValueByID(int id, string value)
        {
            // Before the handle exists, Invoke cannot run, so only the stored value changes and
            // the next CreateGrid shows it.
            if (!this.IsHandleCreated)
                return false;

            //Getting controls with tag = widget id
            Control[] valueControl = ReporterTable.Controls.Find(string.Format("value{0}", id), false);

            //Updating controls
            if (valueControl.Length == 1)
            {
                // Invoke runs the assignment on the thread that owns the dock's handle and waits
                // for it, so this method can be called from the packet callback.
                this.Invoke((MethodInvoker)delegate
                {
                    (valueControl[0] as Label).Text = value;
                });
            }
            else if (valueControl.Length > 1)
            {
                // Controls.Find with false searches direct children only, and CreateGrid gives
                // each id one value label, so more than one match means duplicate ids.
                Debug.WriteLine("Something went wrong with controls indexing.");
                return false;
            }
            else
                return false;

            return true;
        }

        private bool ChangeValueByID(int id, string value)
        {
            lock (ReportFields)
            {
            int findIndex = -1;
            findIndex = ReportFields.FindIndex(s => s.Item1 == id);

            //Changing value
            if (findIndex >= 0)
            {
                // Keeps the existing label and swaps in a new tuple carrying only the new value
                // text.
                var label = ReportFields[findIndex].Item2;
                ReportFields[findIndex] = Tuple.Create(id, label, value);
            }
            else
                return false;

            return true;
            }
        }

		#endregion Reporter

		/// <summary>
		/// Lays out three panels docked to the top and a timer that ticks timer1_Tick every 1000
		/// ms. The constructor's CreateGrid later overwrites the rows and columns set here for
		/// ReporterTable.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TopPanelDivider = new System.Windows.Forms.Panel();
            this.ReporterTable = new System.Windows.Forms.TableLayoutPanel();
            this.MiddlePanelSpacer = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // TopPanelDivider
            // 
            this.TopPanelDivider.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanelDivider.Location = new System.Drawing.Point(0, 25);
            this.TopPanelDivider.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this.TopPanelDivider.Name = "TopPanelDivider";
            this.TopPanelDivider.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.TopPanelDivider.Size = new System.Drawing.Size(225, 10);
            this.TopPanelDivider.TabIndex = 4;
            // 
            // ReporterTable
            // 
            this.ReporterTable.ColumnCount = 2;
            this.ReporterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ReporterTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ReporterTable.Dock = System.Windows.Forms.DockStyle.Top;
            this.ReporterTable.Location = new System.Drawing.Point(0, 35);
            this.ReporterTable.Name = "ReporterTable";
            this.ReporterTable.RowCount = 2;
            this.ReporterTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ReporterTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.ReporterTable.Size = new System.Drawing.Size(225, 189);
            this.ReporterTable.TabIndex = 5;
            // 
            // MiddlePanelSpacer
            // 
            this.MiddlePanelSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            this.MiddlePanelSpacer.Location = new System.Drawing.Point(0, 224);
            this.MiddlePanelSpacer.Name = "MiddlePanelSpacer";
            this.MiddlePanelSpacer.Size = new System.Drawing.Size(225, 15);
            this.MiddlePanelSpacer.TabIndex = 6;
            //
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

            // 
            // PhotoCameraDock
            // 
            this.Controls.Add(this.MiddlePanelSpacer);
            this.Controls.Add(this.ReporterTable);
            this.Controls.Add(this.TopPanelDivider);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
            this.DockText = "Photo Camera";
            this.Name = "PhotoCameraDock";
            this.SerializationKey = "PhotoCameraDock";
            this.Size = new System.Drawing.Size(225, 351);
            this.ResumeLayout(false);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (lastAltumHeartbeat != DateTime.MinValue)
            {
                // With the ten initial rows, this adds the heartbeat row (id 10) only once, then
                // rebuilds the table so the row gets its labels.
                if (ReportFields.Count < 11)
                {
                    lock (ReportFields)
                        ReportFields.Add(new Tuple<int, string, string>(10, L.GetResourceValue("Camera Heartbeat age:"), "0.0"));
                    CreateGrid();
                }
                // Shows the seconds since the last heartbeat with one decimal and a literal "s";
                // for example, 12.34 becomes "12.3s".
                UpdateValue(10, (DateTime.Now - lastAltumHeartbeat).TotalSeconds.ToString("0.0s"));
            }
        }
    }
}
