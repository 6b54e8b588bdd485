/*
 * Shows a docked flight display: an attitude and heading control plus a three-column status grid
 * of flight time, satellite count and battery. Connecting starts a background loop that every 40
 * ms marshals a read of MainView.MavConnection.CurrentState onto the UI thread. It pushes roll,
 * pitch, heading, speeds, altitudes, surface deflections and home bearing into the display and
 * recolors the grid against battery and GPS thresholds; disconnecting stops the loop and zeroes
 * the display. Right-clicking a battery cell while disarmed opens a menu that writes the
 * BAT_CAPACITY parameter and offers a reboot. The grid's child order is fixed by the constructor,
 * and the highlight setters depend on it.
 */
using DarkUI.Config;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using torsaFen.Forms.Dialogs;
using Localization;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.Docking
{
    internal partial class DockAHRS : DarkToolWindow
    {
        /// <summary>
        /// Value labels for row 1 of the status grid; the update loop and updateStatusGridColors
        /// rewrite their Text, while the header labels made in the constructor stay fixed.
        /// </summary>
        readonly Label FlightTimeValue = new Label() { Text = "00:00:00", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        readonly Label GPSValue = new Label() { Text = "Satellites: 0", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        readonly Label BatteryValue = new Label() { Text = "0 %", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        /// <summary>
        /// Rebuilt from scratch by InitBatteryMenu on every right-click, so its entries follow the
        /// current BAT_CAPACITY value and the batt_data folder.
        /// </summary>
        readonly DarkContextMenu BatteryTypeMenu = new DarkContextMenu();

        /// <summary>
        /// Field initializers run before the constructor body, so this is ready when
        /// InitializeComponent reads it for DockText.
        /// </summary>
        readonly LanguageProvider L = new LanguageProvider(typeof(DockAHRS));


        /// <summary>
        /// Maps menu label to capacity in mAh; the label is also the lookup key when a menu item is
        /// clicked, so item text and key must match exactly.
        /// </summary>
        private Dictionary<string, float> BatterySet = new Dictionary<string, float>();

        public DockAHRS()
        {
            InitializeComponent();

            // Units are read once here, at construction.
            PFD.AirspeedUnits = MainView.UnitsConverter.GetSpeedUnits;
            PFD.AltitudeUnits = MainView.UnitsConverter.GetAltitudeUnits;

            Font font = new Font("Calibri", 9, FontStyle.Bold);
            Font fontV = new Font("Calibri", 9, FontStyle.Bold);

            FlightTimeValue.Font = fontV;
            GPSValue.Font = fontV;
            BatteryValue.Font = fontV;

            // Headers go into row 0 and values into row 1, so StatusGrid.Controls holds the
            // headers at indices 0 to 2 and the values at 3 to 5; the highlight setters and the
            // click hook below index by this order.
            StatusGrid.Controls.Add(new Label() { Text = L.GetResourceValue("FLIGHT TIME"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 0, 0);
            StatusGrid.Controls.Add(new Label() { Text = L.GetResourceValue("GPS STATUS"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 1, 0);
            StatusGrid.Controls.Add(new Label() { Text = L.GetResourceValue("BATTERY"), AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 2, 0);
            StatusGrid.Controls.Add(FlightTimeValue, 0, 1);
            StatusGrid.Controls.Add(GPSValue, 1, 1);
            StatusGrid.Controls.Add(BatteryValue, 2, 1);

            BatteryValue.Click += (sender, e) => ActivateBatteryMenu(e as MouseEventArgs);
            // Index 2 is the BATTERY header, so both battery cells open the menu.
            StatusGrid.Controls[2].Click += (sender, e) => ActivateBatteryMenu(e as MouseEventArgs);

            // Replaces the designer's mixed column styles, including the absolute 107-pixel third
            // column, with equal percentage widths.
            UpdateStatusGrid(3);

            // Recolors only when a connection object exists, because updateStatusGridColors
            // dereferences it.
            MainView.ColorModeSwitched += (sender, e) => {
                if (MainView.MavConnection != null)
                    updateStatusGridColors(MainView.MavConnection.CurrentState);
            };

            HookEvents();
        }

        private void HookEvents()
        {
            // The update thread's lifetime follows the connection: RunThread on Connected,
            // StopThread on Disconnected.
            MainView.Connected += (cs, ce) =>
            {
                RunThread();
            };

            MainView.Disconnected += (cs, ce) =>
            {
                StopThread();
            };
        }

        /// <summary>
        /// Warning level for remaining battery percent: the BAT_LOW_THR fraction times 100,
        /// rounded, so 0.15 gives 15; if the parameter is absent or reading it throws, 35 is kept.
        /// </summary>
        private ushort batWarningTreshold
        {
            get
            {
                ushort rv = 35;
                try
                {
                    if (MainView.MavConnection.ParamList["BAT_LOW_THR"] != null)
                        rv = (ushort)Math.Round(MainView.MavConnection.ParamList["BAT_LOW_THR"].GetValue() * 100);
                }
                catch { }
                return rv;
            }
        }

        /// <summary>
        /// Critical level for remaining battery percent: BAT_CRIT_THR times 100 with a default of
        /// 10, then overridden by the per-cell voltage check below.
        /// </summary>
        private ushort batCriticalTreshold
        {
            get
            {
                ushort rv = 10;
                try
                {
                    if (MainView.MavConnection.ParamList["BAT_CRIT_THR"] != null)
                        rv = (ushort)Math.Round(MainView.MavConnection.ParamList["BAT_CRIT_THR"].GetValue() * 100);
                }
                catch { }
                try
                {
                    // BAT1_N_CELLS is read after BAT_N_CELLS, so when both exist it wins; when
                    // neither exists nCells stays -1 and the voltage check is skipped.
                    int nCells = -1;
                    if (MainView.MavConnection.ParamList["BAT_N_CELLS"] != null)
                    {
                        nCells = (int)Math.Round(MainView.MavConnection.ParamList["BAT_N_CELLS"].GetValue());
                    }
                    if (MainView.MavConnection.ParamList["BAT1_N_CELLS"] != null)
                    {
                        nCells = (int)Math.Round(MainView.MavConnection.ParamList["BAT1_N_CELLS"].GetValue());
                    }
                    if (nCells > 0)
                    {
                        // At or below 3.1 V per cell the threshold becomes 100, so any remaining
                        // percent counts as critical; with 4 cells that is 12.4 V, so 12.3 V turns
                        // the cells red even at 80 %.
                        if (MainView.MavConnection.CurrentState.VehicleBateryVoltage <= nCells * 3.1)
                        {
                            rv = 100;
                        }
                    }
                }
                catch { }
                return rv;
            }
        }

        /// <summary>
        /// Activates battery selection menu
        /// </summary>
        /// <param name="e"></param>
        private void ActivateBatteryMenu(MouseEventArgs e)
        {
            // The menu is withheld while armed or without a connection, since choosing an item
            // writes a vehicle parameter.
            if (MainView.MavConnection == null || MainView.MavConnection.CurrentState.IsVehicleArmed)
                return;

            MouseEventArgs me = (MouseEventArgs)e;
            // Only the right button opens the menu.
            if (me.Button == MouseButtons.Right)
            {
                InitBatteryMenu();
                BatteryTypeMenu.Show(BatteryValue, new Point(0, BatteryValue.Height));
            }
        }

        private void InitBatterySet()
        {
            // Cleared first so that repeated openings do not add duplicate keys.
            BatterySet.Clear();

            BatterySet.Add("Nova 10 Ah", 10000);
            BatterySet.Add("Nova 12 Ah", 12000);
            BatterySet.Add("Nova 16 Ah", 16000);
            BatterySet.Add("Nova 20 Ah", 20000);
            BatterySet.Add("Nova 21 Ah", 21000);
            BatterySet.Add("Nova 24 Ah", 24000);

            string Folder = System.IO.Path.Combine(Utilities.Settings.GetUserPluginsDirectory(), "batt_data");
            if (Directory.Exists(Folder))
            {
                // Keeps only .csv or .CSV names and sorts them by full path, so entries are added
                // in name order.
                var files = Directory.GetFiles(Folder, "*.*").Where(s => s.EndsWith(".csv") || s.EndsWith(".CSV")).OrderBy(f => f);
                foreach (string file in files)
                {
                    // Drops everything up to the last backslash; with no backslash LastIndexOf
                    // gives -1 and nothing is removed.
                    string fn = file.Remove(0, file.LastIndexOf('\\') + System.IO.Path.DirectorySeparatorChar.ToString().Length);
                    // The pattern has capture groups, so the captured texts stay in the split
                    // result; for batt_6S16000.csv the parts are "", "batt_6S", "16000", ".csv",
                    // "", and the first one that parses as a float, 16000, is taken.
                    string[] fspl = Regex.Split(fn, @"(batt_{1}[0-9]+S{1})([0-9]+)(.[a-zA-Z]+)", RegexOptions.Singleline);
                    foreach (string part in fspl)
                    {
                        if (float.TryParse(part, out float val))
                        {
                            // A capacity already listed is skipped; a new value of 30000 is added
                            // as "Nova 30 Ah".
                            if (!BatterySet.ContainsValue(val))
                            {
                                BatterySet.Add(string.Format("Nova {0} Ah", val * 0.001f), val);
                            }
                            // Stops at the first numeric part, so each file adds at most one
                            // entry.
                            break;
                        }
                    }
                }
            }
        }

        private void UncheckAllBatteries()
        {
            // Every item InitBatteryMenu adds is a ToolStripMenuItem, so the cast holds for all of
            // them.
            foreach (object item in BatteryTypeMenu.Items)
            {
                (item as ToolStripMenuItem).Checked = false;
            }
        }

        private void ShowRebootConfirmationDialog()
        {
            ConfirmationDialog confDlg = new ConfirmationDialog(L.GetResourceValue("Battery Capacity"), L.GetResourceValue("Battery capacity is changed, reboot vehicle now?"), "", "");
            if (confDlg.Result == DialogResult.Yes)
            {
                // The armed state is checked again because it can change between choosing a
                // capacity and confirming the reboot.
                if (MainView.MavConnection.CurrentState.IsVehicleArmed)
                {
                    DarkMessageBox.ShowWarning(L.GetResourceValue("Vehicle is armed. Unable reboot vehicle."), L.GetResourceValue("Battery settings"), DarkDialogButton.Ok);
                }
                else
                {
                    // In MAVLink's PREFLIGHT_REBOOT_SHUTDOWN, a first parameter of 1 asks the
                    // autopilot to reboot.
                    MainView.MavConnection.DoCommand(MavCmd.PREFLIGHT_REBOOT_SHUTDOWN, 1, 0, 0, 0, 0, 0, 0, 5);
                }
            }

        }

        private void InitBatteryMenu()
        {
            InitBatterySet();

            BatteryTypeMenu.Items.Clear();
            // Fetches BAT_CAPACITY before the items are marked; a failure is logged and the menu
            // is still built from whatever ParamList then holds.
            try { MainView.MavConnection.GetParam("BAT_CAPACITY", 5, 1500); }
            catch (Exception ex) { MainView.log.Info("DockAHRS: Initbattery menu failed BAT_CAPACITY", ex); }
            // Stays false unless a preset equals the vehicle's value; if it stays false, "Other
            // value" is checked instead.
            bool set = false;
            foreach (KeyValuePair<string, float> Item in BatterySet)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(Item.Key);
                try
                {
                    // Exact float equality: 16000 matches "Nova 16 Ah", but 16001 matches nothing
                    // and falls through to "Other value". A missing parameter throws, is logged,
                    // and leaves the item unchecked.
                    if (MainView.MavConnection.ParamList["BAT_CAPACITY"].GetValue() == Item.Value)
                    {
                        set = true;
                        menuItem.Checked = true;
                    }
                    else
                        menuItem.Checked = false;
                }
                catch (Exception ex) { MainView.log.Info("DockAHRS: Initbattery menu failed set BAT_CAPACITY", ex); }

                BatteryTypeMenu.Items.Add(menuItem);
                menuItem.Click += (sender, e) =>
                {
                    // The check mark moves before the write, so it stays on the chosen item even
                    // if SetParam fails.
                    UncheckAllBatteries();
                    ToolStripMenuItem it = sender as ToolStripMenuItem;
                    it.Checked = true;

                    if (MainView.MavConnection != null)
                    {
                        try
                        {
                            // Finds the capacity by the item's text, which is the dictionary key
                            // it was built from.
                            var val = BatterySet[it.Text];
                            if (MainView.MavConnection.SetParam("BAT_CAPACITY", (double)val))
                            {
                                MainView.MavConnection.CurrentState.AddMessage($"Aircraft battery capacity: {val.ToString()} mAh", "NOTE");
                                ShowRebootConfirmationDialog();
                            }
                            else
                            {
                                // A false return from SetParam is reported to the user and to the
                                // message list; an exception is only logged.
                                DarkMessageBox.ShowError(L.GetResourceValue("Unable to change battery capacity parameter. Please retry."), L.GetResourceValue("Battery settings"), DarkDialogButton.OkCancel);
                                MainView.MavConnection.CurrentState.AddMessage($"Unable to change aircraft battery capacity.", "GCS");
                            }
                        }
                        catch (Exception ex)
                        {
                            MainView.log.Warning("DockAHRS: Unable to change battery capacity", ex);
                        }
                    }
                };
            }

            ToolStripMenuItem customBatValue = new ToolStripMenuItem(L.GetResourceValue("Other value"));
            if (!set)
                customBatValue.Checked = true;
            customBatValue.Click += (sender, e) =>
            {
                ValueInputDialog dlg = new ValueInputDialog(L.GetResourceValue("Enter own battery capacity (mAh):"), "10000", float.MinValue, float.MaxValue, true, false, "Confirm", "Cancel");
                if (dlg.Result == DialogResult.OK)
                {
                    try
                    {
                        // Parsed with the invariant culture, so "12000.5" reads the same under any
                        // system locale; a parse error and a false from SetParam both land in the
                        // catch below.
                        float val = float.Parse(dlg.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                        if (!MainView.MavConnection.SetParam("BAT_CAPACITY", (double)val))
                            throw new Exception();

                        MainView.MavConnection.CurrentState.AddMessage($"Aircraft battery capacity: {val.ToString()} mAh", "NOTE");
                        ShowRebootConfirmationDialog();
                    }
                    catch (Exception ex)
                    {
                        DarkMessageBox.ShowError(L.GetResourceValue("Unable to change battery capacity parameter. Please retry."), L.GetResourceValue("Battery settings"), DarkDialogButton.OkCancel);
                        MainView.MavConnection.CurrentState.AddMessage($"Unable to change aircraft battery capacity.", "GCS");
                        MainView.log.Error("DockAHRS: Unable to change aircraft battery capacity.", ex);
                    }
                }
            };
            BatteryTypeMenu.Items.Add(customBatValue);
        }

        private Thread UI_UpdateThread;
        /// <summary>
        /// Set by RunThread and cleared by StopThread; mainloop checks it on each pass, so a stop
        /// takes effect after the current pass.
        /// </summary>
        private bool UI_UpdateThreadRun = false;
        private void RunThread()
        {
            // Prevents a second loop from starting while one is running.
            if (UI_UpdateThreadRun)
                return;

            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal,
                Name = "AHRS Thread",
            };
            UI_UpdateThreadRun = true;
            UI_UpdateThread.Start();
        }
        private void StopThread()
        {
            UI_UpdateThreadRun = false;
            ResetState();
        }

        bool IsOnDock { get => this.Parent != null ? true : false; }

        private void mainloop()
        {
            // If a stop and a restart happen before the old loop checks the flag, RunThread has
            // replaced UI_UpdateThread, and the identity check makes the older loop exit.
            while (UI_UpdateThreadRun && UI_UpdateThread == Thread.CurrentThread)
            {
                // While the window is not on a dock, the loop polls once a second instead of every
                // 40 ms.
                if (!IsOnDock)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                if (this.IsDisposed)
                {
                    continue;
                }

                try
                {

                    // Invoke waits until the UI thread runs the delegate, so state reads and
                    // control updates happen there; an exception inside it comes back here, is
                    // logged, and the loop carries on.
                    this.Invoke((MethodInvoker)(() =>
                    {
                        // update our hud
                        PFD.Roll = MainView.MavConnection.CurrentState.VehicleRoll;
                        PFD.Pitch = MainView.MavConnection.CurrentState.VehiclePitch;
                        float yaw = MainView.MavConnection.CurrentState.VehicleYaw;
                        if (!float.IsNaN(yaw))
                        {
                            // One 360 is subtracted, so 370 becomes 10; negative values go through
                            // Math.Abs, so -30 becomes 30.
                            if (yaw > 360)
                                yaw -= 360;
                            PFD.Heading = Math.Abs(yaw);
                        }
                        PFD.Airspeed = MainView.MavConnection.CurrentState.VehicleAirSpeed;
                        PFD.TargetAirspeed = MainView.MavConnection.CurrentState.NavTargetAirspeed;
                        PFD.Altitude = MainView.MavConnection.CurrentState.VehicleAltitude;
                        PFD.TargetAltitude = MainView.MavConnection.CurrentState.NavTargetAltitude;
                        PFD.VerticalSpeed = MainView.MavConnection.CurrentState.climbrate;
                        PFD.LidarAltitude = MainView.MavConnection.CurrentState.dist_sensor;
                        try
                        {
                            int channelAileron = 4;
                            // If reading channel 4 throws, the catch sets both ailerons to 0.
                            float actAileron = MainView.MavConnection.CurrentState.ActuatorControlTargetFW.Controls[channelAileron];
                            // Roll between -45 and 45 degrees is mapped onto -7 to 7 and rounded;
                            // the left value is negated, so the two ailerons deflect in opposite
                            // directions.
                            float map1 = MathHelper.map(MainView.MavConnection.CurrentState.VehicleRoll, -45f, 45f, -7f, 7f);
                            int leftAileron = (int)Math.Round(map1);
                            int rightAilerorn = (int)Math.Round(map1);
                            PFD.AileronLeft = -leftAileron;
                            PFD.AileronRight = rightAilerorn;
                        }
                        catch
                        {
                            PFD.AileronLeft = 0;
                            PFD.AileronRight = 0;
                        }
                        try
                        {
                            // Pitch between -20 and 20 degrees is mapped onto -7 to 7; both sides
                            // are negated, so the V-tail surfaces move together.
                            float map1 = MathHelper.map(MainView.MavConnection.CurrentState.VehiclePitch, -20f, 20f, -7f, 7f);
                            int leftVtail = (int)Math.Round(map1);
                            int rightVtail = (int)Math.Round(map1);
                            PFD.VtailLeft = -leftVtail;
                            PFD.VtailRight = -rightVtail;
                        }
                        catch
                        {
                            PFD.VtailLeft = 0;
                            PFD.VtailRight = 0;
                        }

                        try
                        {
                            // Any failure, such as a missing position or home, shows a bearing of
                            // 0.
                            PFD.HomeBearing = CalculateHomeBearing();
                        }
                        catch
                        {
                            PFD.HomeBearing = 0f;
                        }



                        //update screen
                        if (this.Visible)
                        {
                            // Redraw and status text are skipped while the window is hidden,
                            // though the PFD properties above are still set.
                            PFD.Invalidate();
                            FlightTimeValue.Text = MainView.MavConnection.CurrentState.timeInAirHMS;
                            GPSValue.Text = "Sat: " + MainView.MavConnection.CurrentState.VehicleGPS_Count.ToString();
                            // The second receiver's satellite count is appended only when its raw
                            // data is flagged valid.
                            if (MainView.MavConnection.CurrentState.Gps2Raw.IsValid)
                            {
                                GPSValue.Text += " GPS2: " + MainView.MavConnection.CurrentState.VehicleGPS2_Count.ToString();
                            }
                            updateStatusGridColors(MainView.MavConnection.CurrentState);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    MainView.log.Warning("DockAHRS: HUD update failed", ex);
                }

                System.Threading.Thread.Sleep(40);
            }
        }


        /// <summary>
        /// Both thresholds are re-read from the parameter list on every call, so parameter changes
        /// show on the next pass.
        /// </summary>
        private void updateStatusGridColors(Mavlink.MAVCurrentState cs)
        {
            if (MainView.MavConnection.IsConnected)
            {
                setTimeHighlightColor(Colors.LightBackground);
                // Comparisons are inclusive: remaining percent equal to the critical level is red,
                // and equal to the warning level is orange.
                if (cs.VehicleBatteryRemaining <= batCriticalTreshold)
                    setBatteryHighlightColor(Color.Red);
                else if (cs.VehicleBatteryRemaining <= batWarningTreshold)
                    setBatteryHighlightColor(Color.DarkOrange);
                else
                    setBatteryHighlightColor(Colors.LightBackground);

                // 6 or 7 satellites show orange, 5 or fewer red, 8 or more the normal background.
                if (cs.VehicleGPS_Count <= 7 && cs.VehicleGPS_Count > 5)
                    setSateliteHighlightColor(Color.DarkOrange);
                else if (cs.VehicleGPS_Count <= 5)
                    setSateliteHighlightColor(Color.Red);
                else
                    setSateliteHighlightColor(Colors.LightBackground);

            }
            else
            {
                setTimeHighlightColor(Colors.LightBackground);
                setSateliteHighlightColor(Colors.LightBackground);
                setBatteryHighlightColor(Colors.LightBackground);
            }

            // BeginInvoke queues the text update instead of waiting and needs a window handle,
            // hence the IsHandleCreated check; when called from the loop it runs after the current
            // delegate finishes.
            if (this.IsHandleCreated)
                this.BeginInvoke((MethodInvoker)(() => BatteryValue.Text = $"{MainView.MavConnection.CurrentState.VehicleBatteryRemaining} % / {MainView.MavConnection.CurrentState.VehicleBateryVoltage.ToString("0.00")} V"));
        }


        private float CalculateHomeBearing()
        {
            // Bearing from the vehicle's position to home, fed to PFD.HomeBearing; a failed cast
            // or a missing position throws to the caller's catch.
            PointLatLngAlt current = (PointLatLngAlt)MainView.MavConnection.CurrentState.VehiclePosition;
            return (float)current.GetBearing((PointLatLngAlt)MainView.MavConnection.CurrentState.VehicleHomeLatLon);
        }

        private void setTimeHighlightColor(Color color)
        {
            // Index 0 is the FLIGHT TIME header and index 3 its value, per the constructor's add
            // order.
            StatusGrid.Controls[0].BackColor = color;
            StatusGrid.Controls[3].BackColor = color;
        }

        private void setSateliteHighlightColor(Color color)
        {
            StatusGrid.Controls[1].BackColor = color;
            StatusGrid.Controls[4].BackColor = color;
        }

        private void setBatteryHighlightColor(Color color)
        {
            StatusGrid.Controls[2].BackColor = color;
            StatusGrid.Controls[5].BackColor = color;
        }

        private void DockAhrs_Resize(object sender, EventArgs e)
        {
            UpdateStatusGrid(3);
        }

        private void UpdateStatusGrid(int colCount)
        {
            StatusGrid.ColumnCount = colCount;
            // Integer division: 100 / 3 gives 33, so each column gets 33 percent; percentage
            // styles are sized relative to each other, so the columns still split the width
            // equally.
            float widthSize = 100 / StatusGrid.ColumnCount;
            for (int i = 0; i < StatusGrid.ColumnCount; i++)
            {
                // Adds styles when colCount exceeds the number already present.
                if (!(StatusGrid.ColumnStyles.Count > i))
                    StatusGrid.ColumnStyles.Add(new ColumnStyle());
                StatusGrid.ColumnStyles[i].SizeType = SizeType.Percent;
                StatusGrid.ColumnStyles[i].Width = widthSize;
            }
        }

        /// <summary>
        /// Zeroes attitude, heading, airspeed, altitude and home bearing; targets, vertical speed,
        /// lidar altitude and surface deflections keep their last values.
        /// </summary>
        public void ResetState()
        {
            // update our hud
            PFD.Roll = 0f;
            PFD.Pitch = 0f;
            PFD.Heading = 0f;
            PFD.Airspeed = 0f;
            PFD.Altitude = 0f;
            PFD.HomeBearing = 0f;
            PFD.Invalidate();
        }
    }
}
