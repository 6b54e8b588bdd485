/*
 * Runs a dockable window that feeds BatteryDisplayControl from MAVLink battery status packets. It
 * attaches to static MainView events for connect, disconnect and colour mode, and subscribes to
 * the connection's packet event while connected. Each packet is marshalled to the UI thread, where
 * battery status messages are stored by Id and UpdateUI turns them into the display's percentage,
 * temperature and voltage arrays. isSubscribed prevents double subscription, and disconnecting or
 * disposing detaches the handlers.
 */
using DarkUI.Docking;
using DarkUI.Forms;
using torsaFen;
using MavLinkNet;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BatteryWidgetPlugin
{
    public class BatteryWidgetDock : DarkToolWindow
    {
        #region Member Vars
        private bool isSubscribed = false;
        /// <summary>
        /// The initial vehicle status holds six 0 entries and four 65535 entries, so an UpdateUI
        /// that runs before any packet shows six 0.00V cells.
        /// </summary>
        private MavLinkNet.UasBatteryStatus _battery_status_vehicle = new UasBatteryStatus() { Voltages = new ushort[10] { 0, 0, 0, 0, 0, 0, 65535, 65535, 65535, 65535 } };
        /// <summary>
        /// Stays null until a status with Id 1 arrives; isSecondBatteryPresent guards every read of
        /// it.
        /// </summary>
        private MavLinkNet.UasBatteryStatus _battery_status_payload;
        private bool isSecondBatteryPresent = false;
        private BatteryDisplayControl batteryDisplay;
        private System.Windows.Forms.Panel panel1;
        #endregion
        public BatteryWidgetDock() 
        {
            InitializeComponent();
            HookEvents();
        }
        #region Events
        private void HookEvents()
        {
            MainView.Connected += MainView_Connected;
            MainView.Disconnected += MainView_Disconnected;
            // Subscribes at once when the connection is already open while the dock is being
            // built, instead of waiting for Connected.
            if (MainView.GetInstance().IsConnected)
                SubscribeToMessage();
            // Resizing refreshes the values and repaints.
            this.Resize += (object sender, EventArgs e) => UpdateUI();
            torsaFen.MainView.ColorModeSwitched += MainView_ColorModeSwitched;
        }
        private void MainView_Connected(object sender, EventArgs e) => OnConnectEventHandle();
        private void MainView_Disconnected(object sender, EventArgs e) => OnDisconnectEventHandle();
        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
                // The new colours take effect on the control's next paint, because OnPaint reads
                // them each time.
                if (MainView.isDayMode)
                {
                    batteryDisplay.ValueColor = Color.White;
                    batteryDisplay.FrameColor = Color.DimGray;
                    batteryDisplay.CaptionColor = Color.LightGray;
                }
                else
                {
                    batteryDisplay.ValueColor = Color.Black;
                    batteryDisplay.FrameColor = Color.DimGray;
                    batteryDisplay.CaptionColor = Color.DimGray;
                }
        }
        protected override void Dispose(bool disposing)
        {
            // The MainView events are static, so removing these handlers lets the disposed dock be
            // garbage collected.
            if (disposing)
            {
                MainView.Connected -= MainView_Connected;
                MainView.Disconnected -= MainView_Disconnected;
                torsaFen.MainView.ColorModeSwitched -= MainView_ColorModeSwitched;
                if (isSubscribed && MainView.MavConnection != null)
                {
                    MainView.MavConnection.OnPacketReceived -= MAV_OnPacketReceived;
                    isSubscribed = false;
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region On Connet/Disconnect
        private void OnConnectEventHandle()
        {
            SubscribeToMessage();
        }
        private void OnDisconnectEventHandle()
        {
            UnSubscribeToMessage();
        }
        #endregion
        #region Subscribe/Unsubscribe to Message
        /// <summary>
        /// isSubscribed keeps the handler attached at most once, even when both HookEvents and
        /// Connected call this. With no connection the flag stays false.
        /// </summary>
        private void SubscribeToMessage()
        {
            if (!isSubscribed)
            {
                if(MainView.MavConnection != null)
                {
                    MainView.MavConnection.OnPacketReceived += MAV_OnPacketReceived;
                    isSubscribed = true;
                }
                
            }
        }
        private void UnSubscribeToMessage()
        {
            if (isSubscribed)
            {
                if (MainView.MavConnection != null)
                {
                    MainView.MavConnection.OnPacketReceived -= MAV_OnPacketReceived;
                    isSubscribed = false;
                    // Clears the second-battery flag and blanks the display, so values from the
                    // previous connection are not shown.
                    isSecondBatteryPresent = false;
                    ResetUI();
                }
                
            }
        }
        #endregion
        #region Process Messages

        private void MAV_OnPacketReceived(object sender, MavLinkPacketBase packet)
        {
            var message = packet.Message;
            // BeginInvoke needs a created window handle. It queues the lambda on the thread that
            // owns that handle, so the fields and the display are changed on the UI thread.
            if (!IsHandleCreated || IsDisposed) return;
            BeginInvoke((Action)(() =>
            {
                if (message is UasBatteryStatus)
                {
                    var battery_data = message as UasBatteryStatus;
                    // Id 1 is stored as the payload battery and marks a second battery as present;
                    // every other Id overwrites the vehicle status.
                    switch (battery_data.Id)
                    {
                        case 1: _battery_status_payload = battery_data; isSecondBatteryPresent = true; break;
                        default: _battery_status_vehicle = battery_data ; break;
                    }
                    UpdateUI();
                }
                
            }));   
        }

        #endregion
        #region Update UI
        private void UpdateUI()
        {
            if(MainView.MavConnection != null)
            {
                // The percentage comes from the connection's CurrentState, while temperature and
                // cells come from the last vehicle status. Both statuses must carry at least ten
                // voltage entries.
                batteryDisplay.BatteryPercentage = MainView.MavConnection.CurrentState.VehicleBatteryRemaining;
                batteryDisplay.BatteryTemperature = _battery_status_vehicle.Temperature;
                int cell_count = 0;
                var voltages = new double[10];
                for (int i = 0; i < 10; i++)
                {
                    // Divides raw values by 1000, so 3850 gives 3.85. A value of 65535 becomes NaN
                    // and is not counted, so cell_count is the number of non-65535 entries, and
                    // OnPaint draws that many leading entries.
                    voltages[i] = _battery_status_vehicle.Voltages[i] == 65535 ? double.NaN : _battery_status_vehicle.Voltages[i] / 1000.0;
                    if (!double.IsNaN(voltages[i])) cell_count++;
                }
                batteryDisplay.BatteryCellsCount = cell_count;
                batteryDisplay.CellsVoltages = voltages;
                if (isSecondBatteryPresent)
                {
                    var voltages_2 = new double[10];
                    // The second set is converted the same way but does not change the cell count.
                    for (int i = 0; i < 10; i++) voltages_2[i] = _battery_status_payload.Voltages[i] == 65535 ? double.NaN : _battery_status_payload.Voltages[i] / 1000.0;
                    batteryDisplay.CellsVoltages_2 = voltages_2;
                }
            }
            // Runs even with no connection, so a resize still repaints.
            batteryDisplay.Invalidate();
        }
        private void ResetUI()
        {
            batteryDisplay.BatteryPercentage = 0;
            // After a reset the display shows six empty frames labelled 0.00V and an empty gauge.
            batteryDisplay.BatteryCellsCount = 6;
            batteryDisplay.CellsVoltages = new double[10] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN };
            batteryDisplay.CellsVoltages_2 = new double[10] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN };
            batteryDisplay.Invalidate();
        }
        #endregion


        /// <summary>
        /// Designer layout: the display is docked to the top of a filling panel with padding
        /// 3,10,3,3 and preset to 100 percent with three 3.0V cells until live data replaces them.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.batteryDisplay = new BatteryWidgetPlugin.BatteryDisplayControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.batteryDisplay);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.panel1.Size = new System.Drawing.Size(348, 293);
            this.panel1.TabIndex = 1;
            // 
            // batteryDisplay
            // 
            this.batteryDisplay.BatteryPercentage = 100;
            this.batteryDisplay.CellsVoltages = new double[] {
        3D,
        3D,
        3D,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN};
            this.batteryDisplay.CellsVoltages_2 = new double[] {
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN,
        double.NaN};
            this.batteryDisplay.Dock = System.Windows.Forms.DockStyle.Top;
            this.batteryDisplay.FrameColor = System.Drawing.Color.DimGray;
            this.batteryDisplay.Location = new System.Drawing.Point(3, 10);
            this.batteryDisplay.Name = "batteryDisplay";
            this.batteryDisplay.Size = new System.Drawing.Size(342, 110);
            this.batteryDisplay.TabIndex = 0;
            this.batteryDisplay.CaptionColor = System.Drawing.Color.LightGray;
            this.batteryDisplay.ValueColor = System.Drawing.Color.White;
            // 
            // BatteryWidgetDock
            // 
            this.Controls.Add(this.panel1);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
            this.DockText = "Battery Widget";
            this.Name = "BatteryWidgetDock";
            this.Size = new System.Drawing.Size(348, 318);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
