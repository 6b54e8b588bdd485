/*
 * Shows a dockable telemetry panel: a grid of tiles, each bound by name to a property of the
 * connection's current vehicle state, plus a status strip with flight mode, arm state and VTOL
 * state. A background thread starts when the main view connects and stops when it disconnects.
 * About every 40 ms it marshals one refresh onto the UI thread, which reads each tile's property
 * by reflection and formats it using the decimals taken from that property's DisplayTextAttribute.
 * Double-clicking a tile opens a picker that rebinds it. Grid size and per-tile bindings are saved
 * in Settings and restored in the constructor.
 */
using DarkUI.Docking;
using torsaFen.Forms.CustomControls;
using torsaFen.Forms.Dialogs;
using torsaFen.Mavlink;
using Localization;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.Docking
{
    class DockTelemetry : DarkToolWindow
    {
        /// <summary>
        /// Localizes every visible string. Field initializers run before the constructor body, so
        /// this is ready when InitializeComponent calls it.
        /// </summary>
        LanguageProvider L = new LanguageProvider(typeof(DockTelemetry));

        /// <summary>
        /// Background worker that runs mainloop; it is created in RunThread and is never joined.
        /// </summary>
        private Thread UI_UpdateThread;
        /// <summary>
        /// Loop flag shared between the UI side and the worker. RunThread sets it and StopThread
        /// clears it, and the worker finishes its current pass before it exits.
        /// </summary>
        private bool UI_UpdateThreadRun = false;

        /// <summary>
        /// Zero-based mission index last seen by updateRemainingTime. The remaining-route distance
        /// is recomputed only when the vehicle's next waypoint moves away from this index.
        /// </summary>
        private int currentNavPoint = 0;
        /// <summary>
        /// Route length from currentNavPoint to the mission end. It is written by a pool task, so
        /// the old value stays in use until that task finishes.
        /// </summary>
        private int remainingDistance = 0;
        /// <summary>
        /// Starts as DateTime.MinValue, so the first updateRemainingTime pass while armed
        /// recalculates at once.
        /// </summary>
        private DateTime lastUpdate;

        private System.ComponentModel.IContainer components = null;
        private DarkUI.Controls.DarkContextMenu darkContextMenu1;
        private System.Windows.Forms.ToolStripMenuItem changeColumnRowCountToolStripMenuItem;
        /// <summary>
        /// Designer-created tiles; after the first grid update they are ordered TM1..TM9 by
        /// SortControlsByName.
        /// </summary>
        private TelemetryModule TM1;
        private TelemetryModule TM8;
        private TelemetryModule TM7;
        private TelemetryModule TM6;
        private TelemetryModule TM5;
        private TelemetryModule TM4;
        private TelemetryModule TM3;
        private TelemetryModule TM2;
        private TelemetryModule TM9;
        /// <summary>
        /// Holds only TelemetryModule children. Several loops cast every child to that type.
        /// </summary>
        public System.Windows.Forms.TableLayoutPanel TelemetryGrid;
        private System.Windows.Forms.TableLayoutPanel ModeStatusGrid;
        public System.Windows.Forms.Label isArmed_Label;
        private System.Windows.Forms.Label ModeStatus2;
        private System.Windows.Forms.Label ModeStatus1;
        private DarkUI.Controls.DarkContextMenu ChangeModeMenu;
        private DarkUI.Controls.DarkContextMenu ChangeVTOL_Mode;
        private System.Windows.Forms.ToolStripMenuItem multirotorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fixedWingToolStripMenuItem;

        /// <summary>
        /// Sets default bindings, builds the menus, then lets saved settings override both the grid
        /// size and each tile's binding, and only after that subscribes to connect/disconnect.
        /// </summary>
        public DockTelemetry()
        {
            InitializeComponent();

            // Each Tag is the name of a property looked up by reflection on the vehicle state. A
            // name with no matching property leaves the tile untouched in mainloop.
            TM1.Description = L.GetResourceValue("Ground Speed (m/s)");
            TM1.Tag = "VehicleGroundSpeed";
            TM2.Description = L.GetResourceValue("Battery Remaining (H:M)");
            TM2.Tag = "VehicleBatteryTimeRemaining";
            TM3.Description = L.GetResourceValue("Next Waypoint");
            TM3.Tag = "NextWaypoint";
            TM4.Description = L.GetResourceValue("Battery Current (A)");
            TM4.Tag = "VehicleBatteryCurrent";
            TM5.Description = L.GetResourceValue("Battery Used (mAh)");
            TM5.Tag = "VehicleBatteryConsumed";
            TM6.Description = L.GetResourceValue("PDB Temperature (C)");
            TM6.Tag = "PDBTemperature";
            TM7.Description = L.GetResourceValue("Battery Voltage (V)");
            TM7.Tag = "VehicleBateryVoltage";
            TM8.Description = L.GetResourceValue("Radio RSSI");
            TM8.Tag = "Radio_RSSI";
            TM9.Description = L.GetResourceValue("Airspeed (m/s)");
            TM9.Tag = "VehicleAirSpeed";

            isArmed_Label.Text = L.GetResourceValue("DISARMED");
            isArmed_Label.BackColor = Color.Red;

            // Tiles are composite controls, so the handler is attached to both inner labels.
            // TM_DoubleClick relies on the sender being a Label whose parent is the tile.
            foreach (TelemetryModule tm in TelemetryGrid.Controls)
            {
                tm.Value.DoubleClick += TM_DoubleClick;
                tm.Caption.DoubleClick += TM_DoubleClick;
            }
            // The designer adds TM9 first and TM1 last; this call also sorts them into TM1..TM9
            // reading order.
            updateTelemetryGrid(3, 3);

            ModeStatus1.Text = L.GetResourceValue("MANUAL");
            ModeStatus2.Text = L.GetResourceValue("COPTER");
            ChangeModeMenu.Items.Clear();

            // Each menu item keeps the raw mode key in Tag for sending to the vehicle, and the
            // localized form only in Text.
            foreach (var mode in Common.GetAvailableModes())
            {
                ToolStripMenuItem itemm = new ToolStripMenuItem() { Text = L.GetResourceValue(mode), Tag = mode };
                itemm.Click += changeModeMenuItem_Click;
                ChangeModeMenu.Items.Add(itemm);
            }

            ModeStatus1.Cursor = Cursors.Hand;
            ModeStatus2.Cursor = Cursors.Hand;
            // Drops the menu just below the clicked label: (0, Height) in label coordinates is
            // converted to screen coordinates.
            ModeStatus1.Click += (sender, e) =>
            {
                Label o = (Label)sender;
                Point p = new Point(0, o.Height);
                p = o.PointToScreen(p);
                ChangeModeMenu.Show(p);
            };
            ModeStatus2.Click += (sender, e) =>
            {
                Label o = (Label)sender;
                Point p = new Point(0, o.Height);
                p = o.PointToScreen(p);
                ChangeVTOL_Mode.Show(p);
            };

            // Only the rows key is tested. If the cols key is absent or unparsable, TryParse
            // leaves 0, and any exception from the resulting update is caught and logged here.
            if (Settings.Instance.ContainsKey("quickViewRows"))
            {
                try
                {
                    int cols = 0, rows = 0;
                    int.TryParse(Settings.Instance["quickViewCols"], out cols);
                    int.TryParse(Settings.Instance["quickViewRows"], out rows);

                    updateTelemetryGrid(rows, cols);
                }
                catch (Exception ex) { MainView.log.Error("DockTelemetry: restore from settings failed.", ex); }
            }

            // Runs after the grid resize so that tiles created from the saved size (for example
            // TM10) also get their saved binding, keyed by tile name as written in
            // chk_box_quickview_CheckedChanged.
            foreach (TelemetryModule tmControl in TelemetryGrid.Controls)
            {
                if (Settings.Instance.ContainsKey(tmControl.Name))
                {
                    string lvc = Settings.Instance[tmControl.Name];
                    tmControl.Tag = lvc;
                    // The resource key includes the unit suffix built by GetNameandUnit, so the
                    // translation tables must contain the suffixed form.
                    tmControl.Description = L.GetResourceValue(GetNameandUnit(lvc));
                    GetTresholds(lvc, out float minTreshold, out float maxTreshold);
                    tmControl.TresholdMin = minTreshold;
                    tmControl.TresholdMax = maxTreshold;
                    GetDecimalPlaces(lvc, out int dec);
                    tmControl.Decimals = dec;
                    GetMeasurementType(lvc, out var meas);
                    tmControl.MeasurementType = meas;
                }
                tmControl.Number = "0.00";
            }

            changeColumnRowCountToolStripMenuItem.Text = L.GetResourceValue("Change Column/Row Count");

            HookEvents();
        }

        /// <summary>
        /// The lambdas are never unsubscribed, so this panel stays referenced by MainView's static
        /// events.
        /// </summary>
        private void HookEvents()
        {
            MainView.Connected += (cs, ce) => { RunThread(); };
            MainView.Disconnected += (cs, ce) => { StopThread(); };
        }

        /// <summary>
        /// Restores the offline look: red DISARMED, default mode texts and "0.00" in every tile.
        /// Tile bindings are kept.
        /// </summary>
        public void ResetState()
        {
            isArmed_Label.Text = L.GetResourceValue("DISARMED");
            isArmed_Label.BackColor = Color.Red;
            ModeStatus1.Text = L.GetResourceValue("MANUAL");
            ModeStatus2.Text = L.GetResourceValue("COPTER");

            foreach (TelemetryModule tmControl in TelemetryGrid.Controls)
            {
                tmControl.Number = "0.00";
            }
        }

        /// <summary>
        /// The flag check stops repeated Connected events from starting a second worker while one
        /// is running.
        /// </summary>
        void RunThread()
        {
            if (UI_UpdateThreadRun) return;

            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal,
                Name = "Telemetry Thread"
            };

            UI_UpdateThreadRun = true;
            UI_UpdateThread.Start();
        }

        /// <summary>
        /// Only clears the flag; the worker sees it on its next loop check, up to one sleep (40 ms,
        /// or 1 s while hidden) later.
        /// </summary>
        void StopThread()
        {
            UI_UpdateThreadRun = false;
            ResetState();
        }

        /// <summary>
        /// Does nothing but sleep while the panel is undocked or hidden. Otherwise it does one
        /// synchronous Invoke per pass, so passes never pile up on the UI thread, then sleeps 40 ms
        /// (roughly 25 refreshes a second at most).
        /// </summary>
        void mainloop()
        {
            while (UI_UpdateThreadRun)
            {
                if (!IsOnDock || !Visible) { Thread.Sleep(1000); continue; }
                // creates invoke request to update ui. is limited to ui refresh speed
                try
                {
                    // Set inside the UI-thread delegate and read after Invoke returns. Because
                    // Invoke blocks, the value is final when it is tested.
                    bool timeRemainIsActive = false;
                    Invoke((MethodInvoker)(() =>
                    {
                        // update arm status
                        if (MainView.GetInstance().IsConnected && MainView.MavConnection.CurrentState.IsVehicleArmed)
                        {

                            // Changes the label and clears the travelled distance only on the
                            // disarmed-to-armed edge, not on every pass while armed.
                            if (!isArmed_Label.Text.Equals(L.GetResourceValue("ARMED")))
                            {
                                isArmed_Label.Text = L.GetResourceValue("ARMED");
                                isArmed_Label.BackColor = Color.Green;
                                MainView.MavConnection.CurrentState.distTraveled = 0;
                            }
                        }
                        else
                        {
                            // Falling edge to disarmed. The connection test stops a disconnect
                            // from being mistaken for a landing.
                            if (!isArmed_Label.Text.Equals(L.GetResourceValue("DISARMED")) && MainView.GetInstance().IsConnected)
                            {
                                isArmed_Label.Text = L.GetResourceValue("DISARMED");
                                isArmed_Label.BackColor = Color.Red;

                                // Queries total flight time on a pool thread after a 1 s delay, so
                                // neither the UI thread nor the telemetry loop waits for it.
                                Task.Run(() =>
                                {
                                    Thread.Sleep(1000);
                                    MainView.MavConnection.GetAPTotalFlightTime();
                                });
                            }
                        }

                        ModeStatus1.Text = L.GetResourceValue(MainView.MavConnection.CurrentState.VehicleFlightMode);
                        // LOITER is shown as GUIDED while MainView reports a guided target set, so
                        // the label follows the operator's intent, not the raw mode.
                        if (MainView.MavConnection.CurrentState.VehicleFlightMode.Equals("LOITER") && MainView.isGuidedModeSet)
                            ModeStatus1.Text = L.GetResourceValue("GUIDED");

                        // Values follow the MAVLink VTOL state order (undefined, to fixed-wing, to
                        // multicopter, multicopter, fixed-wing). Any other value leaves the
                        // previous text.
                        switch (MainView.MavConnection.CurrentState.VehicleVTOL_Status)
                        {
                            case 0:
                                ModeStatus2.Text = L.GetResourceValue("UNKNOWN");
                                break;
                            case 1:
                                ModeStatus2.Text = L.GetResourceValue("TO AIRPLANE");
                                break;
                            case 2:
                                ModeStatus2.Text = L.GetResourceValue("TO COPTER");
                                break;
                            case 3:
                                ModeStatus2.Text = L.GetResourceValue("COPTER");
                                break;                            
                            case 4:
                                ModeStatus2.Text = L.GetResourceValue("AIRPLANE");
                                break;
                        }                        

                        foreach (TelemetryModule tmControl in TelemetryGrid.Controls)
                        {
                            //proceed only if corresponding tag is passed to control
                            if (tmControl.Tag != null)
                            {
                                // Reflection per tile per pass. A Tag of "None", as new tiles get,
                                // matches no property and is skipped.
                                PropertyInfo propInfo = MainView.MavConnection.CurrentState.GetType().GetProperty(tmControl.Tag.ToString());
                                if (propInfo == null) { continue; }
                                // A tile showing missionTimeLeft is the only trigger for
                                // updateRemainingTime, so the estimate is computed only while
                                // someone is looking at it.
                                if (tmControl.Tag.ToString().Contains("missionTimeLeft")) timeRemainIsActive = true;

                                var type = Type.GetTypeCode(propInfo.GetValue(MainView.MavConnection.CurrentState).GetType());
                                switch (type)
                                {
                                    case TypeCode.Single:
                                    case TypeCode.Double:
                                        // Builds a format like {0:F2} from the tile's decimals.
                                        // The comma swap makes comma-decimal cultures show dots:
                                        // 12.3456 with Decimals 2 gives "12.35" in every locale.
                                        tmControl.Number = string.Format("{0:F" + tmControl.Decimals.ToString() + "}",
                                            propInfo.GetValue(MainView.MavConnection.CurrentState)).Replace(',', '.');
                                        if (tmControl.Number.Contains("NaN")) tmControl.Number = "unknown";
                                        break;
                                    case TypeCode.Int16:
                                    case TypeCode.Int32:
                                        // D accepts only integer values, which this case
                                        // guarantees.
                                        tmControl.Number = string.Format("{0:D}", 
                                            propInfo.GetValue(MainView.MavConnection.CurrentState));
                                        if (tmControl.Number.Contains("NaN")) tmControl.Number = "unknown";
                                        break;
                                    case TypeCode.String:
                                        tmControl.Number = propInfo.GetValue(MainView.MavConnection.CurrentState).ToString();
                                        if (string.IsNullOrEmpty(tmControl.Number)) tmControl.Number = "N/A";
                                        break;
                                    default:
                                        tmControl.Number = propInfo.GetValue(MainView.MavConnection.CurrentState).ToString();
                                        if (tmControl.Number.Contains("NaN")) tmControl.Number = "unknown";
                                        break;
                                }
                            }
                        }

                    }));

                    if (timeRemainIsActive)
                        updateRemainingTime();
                }
                catch (Exception ex) { System.Diagnostics.Debug.WriteLine("Dock telemetry Invoke failed"); MainView.log.Error("DockTelemetry: mainloop invoke failed.", ex); }

                // Runs even after an exception, so a failed pass only skips one refresh.
                Thread.Sleep(40);
            }
        }

        /// <summary>
        /// A tool window taken out of every dock region has no Parent, which is how hidden panels
        /// are detected here.
        /// </summary>
        private bool IsOnDock
        {
            get { return Parent != null; }
        }

        /// <summary>
        /// Validates connection on the UI thread, then sends the mode change on a pool thread so
        /// the menu returns at once.
        /// </summary>
        private void changeModeMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkUI.Forms.DarkMessageBox.ShowError(L.GetResourceValue("Please connect to UAV."),
                    L.GetResourceValue("UAV is not connected"),
                    DarkUI.Forms.DarkDialogButton.Close);
                return;
            }

            var item = sender as ToolStripMenuItem;

            //Check whether the flight mode changes
            bool isModeChanged = false;
            // Compares the raw mode key in Tag, not the localized text, with the vehicle's current
            // mode string.
            if (!MainView.MavConnection.CurrentState.VehicleFlightMode.Equals(item.Tag))
            {
                isModeChanged = true;
            }

            Task.Run(() =>
            {
                try
                {
                    // Item text equals localized LOITER only for the LOITER entry, so the map's
                    // hold marker moves to the vehicle's position only when actually entering
                    // LOITER.
                    if (isModeChanged && item.Text.Equals(L.GetResourceValue("LOITER")))
                    {
                        MainView._dockMap.holdLocationModify(MainView.MavConnection.CurrentState.VehicleLatitude,
                            MainView.MavConnection.CurrentState.VehicleLongitude);
                    }
                    MainView.MavConnection.setFlightModeAndValidate(item.Tag.ToString());
                }
                catch (Exception ex) { MainView.log.Error("DockTelemetry: change mode failed.", ex); }
            });
        }

        /// <summary>
        /// Reorders grid children so the TableLayoutPanel flows them in numeric name order, TM1,
        /// TM2 … TM10, where plain string order would put TM10 before TM2.
        /// </summary>
        private void SortControlsByName()
        {
            try
            {
                // create a copy of the controls so we can sort them
                List<TelemetryModule> copy = TelemetryGrid.Controls.OfType<TelemetryModule>().ToList();

                // sort the copy
                copy.Sort((c1, c2) =>
                {
                    string c1name = c1.Name;
                    string c2name = c2.Name;

                    // When both names contain TM, the first two characters are stripped and the
                    // rest is parsed: TM10 versus TM9 gives 10 - 9 = 1, so TM9 comes first. A name
                    // that fails to parse throws, and the catch below logs it and leaves the order
                    // unchanged.
                    if (c1name.Contains("TM") && c2name.Contains("TM"))
                    {
                        c1name = c1name.Remove(0, 2);
                        c2name = c2name.Remove(0, 2);

                        return int.Parse(c1name) - int.Parse(c2name);
                    }
                    else
                    {
                        return c1.Name.CompareTo(c2.Name);
                    }
                });

                // empty and re-add
                TelemetryGrid.Controls.Clear();
                // Re-adding without positions lets the panel place tiles left to right, top to
                // bottom in list order.
                TelemetryGrid.Controls.AddRange(copy.ToArray());
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: sort controls failed.", ex); }
        }

        /// <summary>
        /// Resizes the tile grid to rowCount x colCount. It trims surplus tiles from the end, sets
        /// equal-percent columns and fixed 65 px rows, and creates "None" tiles until the count
        /// matches. Extra tiles are removed from the tail, and the list is sorted at the end of
        /// every call, so TM tiles removed are the highest numbered. New ones continue from
        /// Count+1.
        /// </summary>
        private void updateTelemetryGrid(int rowCount, int colCount)
        {
            int elementCount = colCount * rowCount;           

            while (TelemetryGrid.Controls.Count > elementCount)
            {                
                // Removed tiles are detached from the grid, not disposed.
                TelemetryGrid.Controls.RemoveAt(TelemetryGrid.Controls.Count - 1);
            }

            TelemetryGrid.RowCount = rowCount;
            TelemetryGrid.ColumnCount = colCount;            

            // Integer division happens before the float conversion: 3 columns give 33 each, not
            // 33.33. Percent columns are scaled by the panel, so the slack is shared out.
            float colstylepercentWidth = 100 / TelemetryGrid.ColumnCount;           

            TelemetryGrid.Height = (TelemetryGrid.Width / TelemetryGrid.ColumnCount) * TelemetryGrid.RowCount;            

            for (int i = 0; i < TelemetryGrid.ColumnCount; i++)
            {
                // Styles are only added when missing and otherwise overwritten. Any designer
                // styles at higher indices stay in the collection.
                if (TelemetryGrid.ColumnStyles.Count <= i)
                    TelemetryGrid.ColumnStyles.Add(new ColumnStyle());

                TelemetryGrid.ColumnStyles[i].SizeType = SizeType.Percent;
                TelemetryGrid.ColumnStyles[i].Width = colstylepercentWidth;
            }

            for (int i = 0; i < TelemetryGrid.RowCount; i++)
            {
                if (TelemetryGrid.RowStyles.Count <= i)
                    TelemetryGrid.RowStyles.Add(new RowStyle());

                TelemetryGrid.RowStyles[i].SizeType = SizeType.Absolute;
                TelemetryGrid.RowStyles[i].Height = 65; 
            }

            // With sorted names TM1..TMn, naming by Count+1 yields names not already present:
            // growing from 9 to 12 adds TM10, TM11, TM12.
            while (elementCount != TelemetryGrid.Controls.Count)
            {
                TelemetryModule newControl = new TelemetryModule()
                {
                    Name = "TM" + (TelemetryGrid.Controls.Count + 1).ToString(),
                    Dock = DockStyle.Fill,
                    Number = "0.00",
                    Description = L.GetResourceValue("None"),
                    Decimals = 2,
                    Tag = "None",
                    BorderStyle = BorderStyle.FixedSingle,
                    MeasurementType = MeasurementType.None
                };
                newControl.Value.DoubleClick += TM_DoubleClick;
                newControl.Caption.DoubleClick += TM_DoubleClick;

                TelemetryGrid.Controls.Add(newControl);
                // Called only after the tile has a parent in the grid.
                newControl.GetFontSize();
            }

            // Final height is 65 px per row to match the absolute row styles, replacing the
            // width-based estimate set earlier.
            TelemetryGrid.Height = (TelemetryGrid.RowCount) * 65;
            UpdateModeStatusGrid(3);

            SortControlsByName();

        }

        /// <summary>
        /// Gives the middle column (arm state) less room than the side columns: with 3 columns the
        /// base is 100/3 = 33, so the middle gets 28 and each side 35.5.
        /// </summary>
        private void UpdateModeStatusGrid(int colCount)
        {
            ModeStatusGrid.ColumnCount = colCount;
            float colstylepercentWidth = 100 / ModeStatusGrid.ColumnCount;
            float spacingOffset = 5; //Middle gap

            for (int i = 0; i < ModeStatusGrid.ColumnCount; i++)
            {
                if (ModeStatusGrid.ColumnStyles.Count <= i)
                    ModeStatusGrid.ColumnStyles.Add(new ColumnStyle());

                ModeStatusGrid.ColumnStyles[i].SizeType = SizeType.Percent;
                if (i == 1)
                {
                    ModeStatusGrid.ColumnStyles[i].Width = colstylepercentWidth - spacingOffset;
                }
                else
                {
                    ModeStatusGrid.ColumnStyles[i].Width = colstylepercentWidth + spacingOffset / 2;
                }                
            }
        }

        /// <summary>
        /// Asks for columns first, then rows. Cancel or a value of zero or less at either step
        /// aborts with no change.
        /// </summary>
        private void changeColumnRowCountToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int rows = TelemetryGrid.RowCount;
            int cols = TelemetryGrid.ColumnCount;

            ValueInputDialog inputDialog = new ValueInputDialog(L.GetResourceValue("Enter columns count:"), cols.ToString(),
                float.MinValue, float.MaxValue,
                true, false,
                "Confirm", "Cancel");

            if (inputDialog.Result == DialogResult.OK)
            {
                // The dialog allows any float range, so int.Parse is the only integer check here.
                cols = int.Parse(inputDialog.Value);
                if (cols <= 0) return;
            }
            else return;

            ValueInputDialog inputDialog2 = new ValueInputDialog(L.GetResourceValue("Enter rows count:"), rows.ToString(),
                float.MinValue, float.MaxValue,
                true, false,
                "Confirm", "Cancel");

            if (inputDialog2.Result == DialogResult.OK)
            {
                rows = int.Parse(inputDialog2.Value);
                if (rows <= 0) return;
            }
            else return;
           
            updateTelemetryGrid(rows, cols);

            // Saved from the grid's own counts after the update, matching the keys the constructor
            // restores.
            Settings.Instance["quickViewRows"] = TelemetryGrid.RowCount.ToString();
            Settings.Instance["quickViewCols"] = TelemetryGrid.ColumnCount.ToString();
        }

        /// <summary>
        /// Builds a modal checkbox list of displayable vehicle-state properties. Ticking one
        /// rebinds the double-clicked tile through chk_box_quickview_CheckedChanged.
        /// </summary>
        private void TM_DoubleClick(object sender, EventArgs e)
        {
            // Sender is the Value or Caption label inside a tile, so its Parent is the tile to
            // rebind.
            TelemetryModule tmControl = (TelemetryModule)((Label)sender).Parent;
            // build a form
            Form selection = new Form()
            {
                Name = "select",
                Width = 50,
                Height = 50,
                Text = L.GetResourceValue("Display this"),
                AutoSize = true,
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                MinimizeBox = false,
                AutoScroll = true,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                BackColor = DarkUI.Config.Colors.GreyBackground,
                ForeColor = DarkUI.Config.Colors.LightText,
            };

            // Get variable names to list
            var test = new MAVCurrentState();
            // A fresh instance is used only to see which properties hold values of a displayable
            // type. Properties whose default is null are never offered.
            Type myType = test.GetType();

            int max_width = 0;
            List<string> name_of_params = new List<string>();

            // Iterate through all variables
            foreach (PropertyInfo prop in myType.GetProperties())
            {
                object propValue = prop.GetValue(test, null);

                // Get only displayable types
                if (propValue == null) { continue; }
                var type = Type.GetTypeCode(propValue.GetType());
                switch (type)
                {
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Int32:
                    case TypeCode.UInt16:
                    case TypeCode.String:
                        break;
                    default:
                        continue;
                }

                // Width is measured for every displayable property before filtering, so it may
                // come from a name that is not listed.
                max_width = Math.Max(max_width, TextRenderer.MeasureText(prop.Name, selection.Font).Width);
                // When GetNameandUnit gives back the bare name, as happens without a
                // DisplayTextAttribute, the property is left out of the list.
                if (GetNameandUnit(prop.Name) == prop.Name) { continue; }
                name_of_params.Add(prop.Name);
            }

            max_width = max_width + 15;

            name_of_params.Sort();

            int rows = 5;
            // Ceiling of Count/5, used below as items per visual column: 12 properties give 2 + 1
            // = 3, so item i = 7 lands in visual column 7 / 3 = 2, row 7 % 3 = 1.
            int columns = name_of_params.Count / rows + (name_of_params.Count % rows == 0 ? 0 : 1);
            int item_height = 20;

            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            for (int u = 0; u < name_of_params.Count; u++)
            {
                dictionary.Add(u, GetNameandUnit(name_of_params[u]));
            }

            // Keys are indexes into name_of_params and values are display labels. Ordering by
            // label lets the loop below read Keys and Values by position to emit checkboxes in
            // label order.
            dictionary = dictionary.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            for (int i = 0; i < name_of_params.Count; i++)
            {
                string attributeUnit = dictionary.Values.ToArray()[i];
                int attributeNameIndex = dictionary.Keys.ToArray()[i];
                // create a checkbox for each listed variable
                CheckBox chk_box = new CheckBox()
                {
                    Checked = (tmControl.Tag == null) ? false : (tmControl.Tag.ToString() == name_of_params[attributeNameIndex]),
                    Text = L.GetResourceValue(attributeUnit),
                    Name = name_of_params[attributeNameIndex],
                    Tag = tmControl,
                    Location = new Point(5 + (i / columns) * (max_width + 5), 2 + (i % columns) * item_height),
                    Size = new Size(max_width, item_height),
                };
                chk_box.CheckedChanged += chk_box_quickview_CheckedChanged;
                if (chk_box.Checked)
                    chk_box.BackColor = Color.Green;

                selection.Controls.Add(chk_box);
            }
            // Modal; it returns when the user closes the window or a checkbox handler closes it.
            selection.ShowDialog(this);
            selection.Dispose();
        }

        /// <summary>
        /// Acts only on ticking. It saves the choice under the tile's name, copies thresholds,
        /// decimals and measurement type from the property's attribute, then closes the picker.
        /// Unticking does nothing.
        /// </summary>
        private void chk_box_quickview_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox sendr = (CheckBox)sender;
            if (sendr.Checked)
            {
                // Saved first, under the same key the constructor reads, so the binding persists
                // even if a later step throws.
                Settings.Instance[((TelemetryModule)sendr.Tag).Name] = sendr.Name;

                string lvcname = sendr.Name;
                ((TelemetryModule)sendr.Tag).Tag = lvcname;
                GetTresholds(lvcname, out float minTreshold, out float maxTreshold);
                ((TelemetryModule)sendr.Tag).TresholdMin = minTreshold;
                ((TelemetryModule)sendr.Tag).TresholdMax = maxTreshold;
                GetDecimalPlaces(lvcname, out int dec);
                ((TelemetryModule)sendr.Tag).Decimals = dec;
                GetMeasurementType(lvcname, out var meas);
                ((TelemetryModule)sendr.Tag).MeasurementType = meas;

                lvcname = GetNameandUnit(lvcname);

                ((TelemetryModule)sendr.Tag).Description = L.GetResourceValue(lvcname);                
                ((Form)sendr.Parent).Close();               
            }
        }

        /// <summary>
        /// Re-runs the layout with unchanged counts so the 65 px row heights and percent widths are
        /// reapplied after a resize.
        /// </summary>
        private void DockTelemetry_Resize(object sender, EventArgs e)
        {
            updateTelemetryGrid(TelemetryGrid.RowCount, TelemetryGrid.ColumnCount);          
        }

        /// <summary>
        /// Reads limits from the property's first custom attribute. An unknown name, no attribute,
        /// or a first attribute of another type (the cast fails and is logged) leaves both limits
        /// as NaN.
        /// </summary>
        private void GetTresholds(string name, out float tresholdMin, out float tresholdMax)
        {
            tresholdMin = float.NaN;
            tresholdMax = float.NaN;
            try
            {
                PropertyInfo pinfo = typeof(MAVCurrentState).GetProperty(name);

                if (pinfo != null)
                {
                    object[] attrs = pinfo.GetCustomAttributes(false);
                    if (attrs.Length > 0)
                    {
                        DisplayTextAttribute tttrib = (DisplayTextAttribute)attrs[0];
                        tresholdMin = tttrib.TresholdMin;
                        tresholdMax = tttrib.TresholdMax;
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get tresholds failed.", ex); }
        }

        /// <summary>
        /// Returns the attribute's display text, plus the user's current unit in brackets for
        /// altitude, distance, speed and temperature. For example, attribute text Alt with altitude
        /// units m gives "Alt (m)". Any failure returns the property name unchanged.
        /// </summary>
        private string GetNameandUnit(string name)
        {
            string attributeName = name;
            try
            {
                PropertyInfo pinfo = typeof(MAVCurrentState).GetProperty(name);

                if (pinfo != null)
                {
                    object[] attrs = pinfo.GetCustomAttributes(false);
                    if (attrs.Length > 0)
                    {
                        DisplayTextAttribute tttrib = (DisplayTextAttribute)attrs[0];
                        attributeName = tttrib.Text;
                        switch (tttrib.MeasurementType)
                        {
                            case MeasurementType.Altitude:
                                attributeName = attributeName + " (" + MainView.UnitsConverter.GetAltitudeUnits + ")";
                                break;
                            case MeasurementType.Distance:
                                attributeName = attributeName + " (" + MainView.UnitsConverter.GetDistanceUnits + ")";
                                break;
                            case MeasurementType.Speed:
                                attributeName = attributeName + " (" + MainView.UnitsConverter.GetSpeedUnits + ")";
                                break;
                            case MeasurementType.Temperature:
                                attributeName = attributeName + " (" + MainView.UnitsConverter.GetTemperatureUnits + ")";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }

            return attributeName;
        }        

        /// <summary>
        /// Like GetTresholds, but a missing attribute gives 2 decimals, the same default new tiles
        /// use.
        /// </summary>
        private void GetDecimalPlaces(string name, out int decimals)
        {            
            decimals = 2; //Default
            try
            {
                PropertyInfo pinfo = typeof(MAVCurrentState).GetProperty(name);

                if (pinfo != null)
                {
                    object[] attrs = pinfo.GetCustomAttributes(false);
                    if (attrs.Length > 0)
                    {
                        DisplayTextAttribute tttrib = (DisplayTextAttribute)attrs[0];
                        decimals = tttrib.Decimals;                        
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }
            
        }

        /// <summary>
        /// Falls back to MeasurementType.None when the property or attribute is missing.
        /// </summary>
        private void GetMeasurementType(string name, out MeasurementType measurementType)
        {
            measurementType = MeasurementType.None;
            try
            {
                PropertyInfo pinfo = typeof(MAVCurrentState).GetProperty(name);

                if (pinfo != null)
                {
                    object[] attrs = pinfo.GetCustomAttributes(false);
                    if (attrs.Length > 0)
                    {
                        DisplayTextAttribute tttrib = (DisplayTextAttribute)attrs[0];
                        measurementType = tttrib.MeasurementType;
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }
        }

        /// <summary>
        /// Runs on the telemetry thread, not the UI thread. At most once a second while armed, it
        /// estimates the seconds left as (remaining route + distance to next waypoint) / ground
        /// speed, and writes the result into missionTimeLeft for the tile to show.
        /// </summary>
        private void updateRemainingTime()
        {
            if (!MainView.GetInstance().IsConnected) return;

            if (MainView.MavConnection.CurrentState.IsVehicleArmed)
            {
                // NextWaypoint is converted to a zero-based index. The expensive route-length
                // query runs only when that index changes, on a pool thread, so the loop keeps the
                // old distance until it finishes.
                if (MainView.MavConnection.CurrentState.NextWaypoint - 1 != currentNavPoint)
                {
                    currentNavPoint = MainView.MavConnection.CurrentState.NextWaypoint - 1;
                    Task.Run(() => {
                        remainingDistance = MainView.Mission.GetMissionDistance(currentNavPoint, -1);
                        System.Diagnostics.Debug.WriteLine($"Task update distance: {remainingDistance}");
                    });
                }

                if (DateTime.Now >= lastUpdate.AddSeconds(1))
                {
                    float distance = 0; //Distance to next wp;

                    if (currentNavPoint >= 0 && currentNavPoint < MainView.Mission.WaypointCount)
                    {
                        distance = (float)MainView.Mission.GetWaypoint(currentNavPoint).Waypoint.toLatLonAlt().GetDistance(MainView.MavConnection.CurrentState.VehiclePosition);
                    }

                    // Below 3 the division would blow up toward infinity, so the previous estimate
                    // is kept instead: (1200 + 300) / 15 = 100 s.
                    if (MainView.MavConnection.CurrentState.VehicleGroundSpeed > 3)
                    {
                        float secondsReaming = (remainingDistance + distance) / MainView.MavConnection.CurrentState.VehicleGroundSpeed;
                        MainView.MavConnection.CurrentState.missionTimeLeft = (int)Math.Floor(secondsReaming);
                    }
                    lastUpdate = DateTime.Now;
                }
            }            
        }

        /// <summary>
        /// Requests a transition to multicopter flight: MAVLink DO_VTOL_TRANSITION with state 3,
        /// the same value mainloop shows as COPTER.
        /// </summary>
        private void multirotorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkUI.Forms.DarkMessageBox.ShowError(L.GetResourceValue("Please connect to UAV."),
                L.GetResourceValue("UAV is not connected"),
                DarkUI.Forms.DarkDialogButton.Close);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    // A success message is posted only when DoCommand reports true. A false result
                    // posts nothing, and an exception posts a GCS failure message.
                    if (MainView.MavConnection.DoCommand(MavCmd.DO_VTOL_TRANSITION, 3f, 0, 0, 0, 0, 0, 0, 5))
                        MainView.MavConnection.CurrentState.AddMessage(L.GetResourceValue("VTOL mode switched to : COPTER") ?? "", "INFO");
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage(L.GetResourceValue("Change VTOL mode command failed") ?? "", "GCS");
                }
            });
        }

        /// <summary>
        /// Same as the multirotor handler but with VTOL state 4, which mainloop shows as AIRPLANE.
        /// </summary>
        private void fixedWingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkUI.Forms.DarkMessageBox.ShowError(L.GetResourceValue("Please connect to UAV."),
                    L.GetResourceValue("UAV is not connected"),
                    DarkUI.Forms.DarkDialogButton.Close);
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    if (MainView.MavConnection.DoCommand(MavCmd.DO_VTOL_TRANSITION, 4f, 0, 0, 0, 0, 0, 0, 5))
                        MainView.MavConnection.CurrentState.AddMessage(L.GetResourceValue("VTOL mode switched to : AIRPLANE") ?? "", "INFO");
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage(L.GetResourceValue("Change VTOL mode command failed") ?? "", "GCS");
                }
            });
        }

        /// <summary>
        /// Disposes the designer component container when present, then the base window and its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Its column and row styles and tile placements are replaced by the
        /// constructor's first updateTelemetryGrid and SortControlsByName, and its tile captions by
        /// the constructor's bindings.
        /// </summary>
        private void InitializeComponent()
        {
            this.TelemetryGrid = new System.Windows.Forms.TableLayoutPanel();
            this.darkContextMenu1 = new DarkUI.Controls.DarkContextMenu();
            this.changeColumnRowCountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TM9 = new TelemetryModule();
            this.TM8 = new TelemetryModule();
            this.TM7 = new TelemetryModule();
            this.TM6 = new TelemetryModule();
            this.TM5 = new TelemetryModule();
            this.TM4 = new TelemetryModule();
            this.TM3 = new TelemetryModule();
            this.TM2 = new TelemetryModule();
            this.TM1 = new TelemetryModule();
            this.ModeStatusGrid = new System.Windows.Forms.TableLayoutPanel();
            this.isArmed_Label = new System.Windows.Forms.Label();
            this.ModeStatus2 = new System.Windows.Forms.Label();
            this.ModeStatus1 = new System.Windows.Forms.Label();
            this.ChangeModeMenu = new DarkUI.Controls.DarkContextMenu();
            this.ChangeVTOL_Mode = new DarkUI.Controls.DarkContextMenu();
            this.multirotorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fixedWingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TelemetryGrid.SuspendLayout();
            this.darkContextMenu1.SuspendLayout();
            this.ModeStatusGrid.SuspendLayout();
            this.ChangeVTOL_Mode.SuspendLayout();
            this.SuspendLayout();
            // 
            // TelemetryGrid
            // 
            this.TelemetryGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TelemetryGrid.ColumnCount = 3;
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            this.TelemetryGrid.ContextMenuStrip = this.darkContextMenu1;
            this.TelemetryGrid.Controls.Add(this.TM9, 0, 2);
            this.TelemetryGrid.Controls.Add(this.TM8, 3, 1);
            this.TelemetryGrid.Controls.Add(this.TM7, 2, 1);
            this.TelemetryGrid.Controls.Add(this.TM6, 1, 1);
            this.TelemetryGrid.Controls.Add(this.TM5, 0, 1);
            this.TelemetryGrid.Controls.Add(this.TM4, 3, 0);
            this.TelemetryGrid.Controls.Add(this.TM3, 2, 0);
            this.TelemetryGrid.Controls.Add(this.TM2, 1, 0);
            this.TelemetryGrid.Controls.Add(this.TM1, 0, 0);
            this.TelemetryGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.TelemetryGrid.Location = new System.Drawing.Point(0, 50);
            this.TelemetryGrid.Name = "TelemetryGrid";
            this.TelemetryGrid.RowCount = 3;
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53.57143F));
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46.42857F));
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.TelemetryGrid.Size = new System.Drawing.Size(306, 217);
            this.TelemetryGrid.TabIndex = 17;
            // 
            // darkContextMenu1
            // 
            this.darkContextMenu1.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.darkContextMenu1.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.darkContextMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeColumnRowCountToolStripMenuItem});
            this.darkContextMenu1.Name = "darkContextMenu1";
            this.darkContextMenu1.Size = new System.Drawing.Size(226, 26);
            // 
            // changeColumnRowCountToolStripMenuItem
            // 
            this.changeColumnRowCountToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.changeColumnRowCountToolStripMenuItem.Name = "changeColumnRowCountToolStripMenuItem";
            this.changeColumnRowCountToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.changeColumnRowCountToolStripMenuItem.Text = "Change Column/Row Count";
            this.changeColumnRowCountToolStripMenuItem.Click += new System.EventHandler(this.changeColumnRowCountToolStripMenuItem_Click);
            // 
            // TM9
            // 
            this.TM9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM9.Description = "Unnamed";
            this.TM9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM9.Location = new System.Drawing.Point(211, 152);
            this.TM9.Margin = new System.Windows.Forms.Padding(1);
            this.TM9.Name = "TM9";
            this.TM9.Number = "N/A";
            this.TM9.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM9.Size = new System.Drawing.Size(94, 64);
            this.TM9.TabIndex = 8;
            this.TM9.TresholdMax = 0F;
            this.TM9.TresholdMin = 0F;
            // 
            // TM8
            // 
            this.TM8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM8.Description = "Unnamed";
            this.TM8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM8.Location = new System.Drawing.Point(106, 152);
            this.TM8.Margin = new System.Windows.Forms.Padding(1);
            this.TM8.Name = "TM8";
            this.TM8.Number = "N/A";
            this.TM8.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM8.Size = new System.Drawing.Size(103, 64);
            this.TM8.TabIndex = 7;
            this.TM8.TresholdMax = 0F;
            this.TM8.TresholdMin = 0F;
            // 
            // TM7
            // 
            this.TM7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM7.Description = "Unnamed";
            this.TM7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM7.Location = new System.Drawing.Point(1, 152);
            this.TM7.Margin = new System.Windows.Forms.Padding(1);
            this.TM7.Name = "TM7";
            this.TM7.Number = "N/A";
            this.TM7.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM7.Size = new System.Drawing.Size(103, 64);
            this.TM7.TabIndex = 6;
            this.TM7.TresholdMax = 0F;
            this.TM7.TresholdMin = 0F;
            // 
            // TM6
            // 
            this.TM6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM6.Description = "Unnamed";
            this.TM6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM6.Location = new System.Drawing.Point(211, 82);
            this.TM6.Margin = new System.Windows.Forms.Padding(1);
            this.TM6.Name = "TM6";
            this.TM6.Number = "N/A";
            this.TM6.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM6.Size = new System.Drawing.Size(94, 68);
            this.TM6.TabIndex = 5;
            this.TM6.TresholdMax = 0F;
            this.TM6.TresholdMin = 0F;
            // 
            // TM5
            // 
            this.TM5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM5.Description = "Unnamed";
            this.TM5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM5.Location = new System.Drawing.Point(106, 82);
            this.TM5.Margin = new System.Windows.Forms.Padding(1);
            this.TM5.Name = "TM5";
            this.TM5.Number = "N/A";
            this.TM5.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM5.Size = new System.Drawing.Size(103, 68);
            this.TM5.TabIndex = 4;
            this.TM5.TresholdMax = 0F;
            this.TM5.TresholdMin = 0F;
            // 
            // TM4
            // 
            this.TM4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM4.Description = "Unnamed";
            this.TM4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM4.Location = new System.Drawing.Point(1, 82);
            this.TM4.Margin = new System.Windows.Forms.Padding(1);
            this.TM4.Name = "TM4";
            this.TM4.Number = "N/A";
            this.TM4.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM4.Size = new System.Drawing.Size(103, 68);
            this.TM4.TabIndex = 3;
            this.TM4.TresholdMax = 0F;
            this.TM4.TresholdMin = 0F;
            // 
            // TM3
            // 
            this.TM3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM3.Description = "Unnamed";
            this.TM3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM3.Location = new System.Drawing.Point(211, 1);
            this.TM3.Margin = new System.Windows.Forms.Padding(1);
            this.TM3.Name = "TM3";
            this.TM3.Number = "N/A";
            this.TM3.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM3.Size = new System.Drawing.Size(94, 79);
            this.TM3.TabIndex = 2;
            this.TM3.TresholdMax = 0F;
            this.TM3.TresholdMin = 0F;
            // 
            // TM2
            // 
            this.TM2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM2.Description = "Unnamed";
            this.TM2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM2.Location = new System.Drawing.Point(106, 1);
            this.TM2.Margin = new System.Windows.Forms.Padding(1);
            this.TM2.Name = "TM2";
            this.TM2.Number = "N/A";
            this.TM2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM2.Size = new System.Drawing.Size(103, 79);
            this.TM2.TabIndex = 1;
            this.TM2.TresholdMax = 0F;
            this.TM2.TresholdMin = 0F;
            // 
            // TM1
            // 
            this.TM1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM1.Description = "Unnamed";
            this.TM1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM1.Location = new System.Drawing.Point(1, 1);
            this.TM1.Margin = new System.Windows.Forms.Padding(1);
            this.TM1.Name = "TM1";
            this.TM1.Number = "N/A";
            this.TM1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TM1.Size = new System.Drawing.Size(103, 79);
            this.TM1.TabIndex = 0;
            this.TM1.TresholdMax = 0F;
            this.TM1.TresholdMin = 0F;
            // 
            // ModeStatusGrid
            // 
            this.ModeStatusGrid.ColumnCount = 3;
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.5F));
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.5F));
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.ModeStatusGrid.Controls.Add(this.isArmed_Label, 1, 0);
            this.ModeStatusGrid.Controls.Add(this.ModeStatus2, 2, 0);
            this.ModeStatusGrid.Controls.Add(this.ModeStatus1, 0, 0);
            this.ModeStatusGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.ModeStatusGrid.Location = new System.Drawing.Point(0, 20);
            this.ModeStatusGrid.Name = "ModeStatusGrid";
            this.ModeStatusGrid.RowCount = 1;
            this.ModeStatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ModeStatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ModeStatusGrid.Size = new System.Drawing.Size(306, 30);
            this.ModeStatusGrid.TabIndex = 20;
            // 
            // isArmed_Label
            // 
            this.isArmed_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.isArmed_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isArmed_Label.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            this.isArmed_Label.Location = new System.Drawing.Point(90, 1);
            this.isArmed_Label.Margin = new System.Windows.Forms.Padding(1);
            this.isArmed_Label.Name = "isArmed_Label";
            this.isArmed_Label.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.isArmed_Label.Size = new System.Drawing.Size(124, 28);
            this.isArmed_Label.TabIndex = 8;
            this.isArmed_Label.Text = "DISARMED";
            this.isArmed_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ModeStatus2
            // 
            this.ModeStatus2.AutoSize = true;
            this.ModeStatus2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModeStatus2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModeStatus2.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            this.ModeStatus2.Location = new System.Drawing.Point(216, 1);
            this.ModeStatus2.Margin = new System.Windows.Forms.Padding(1);
            this.ModeStatus2.Name = "ModeStatus2";
            this.ModeStatus2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ModeStatus2.Size = new System.Drawing.Size(89, 28);
            this.ModeStatus2.TabIndex = 2;
            this.ModeStatus2.Text = "MODE";
            this.ModeStatus2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ModeStatus1
            // 
            this.ModeStatus1.AutoSize = true;
            this.ModeStatus1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModeStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModeStatus1.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            this.ModeStatus1.Location = new System.Drawing.Point(1, 1);
            this.ModeStatus1.Margin = new System.Windows.Forms.Padding(1);
            this.ModeStatus1.Name = "ModeStatus1";
            this.ModeStatus1.Padding = new System.Windows.Forms.Padding(2);
            this.ModeStatus1.Size = new System.Drawing.Size(87, 28);
            this.ModeStatus1.TabIndex = 0;
            this.ModeStatus1.Text = "MODE";
            this.ModeStatus1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChangeModeMenu
            // 
            this.ChangeModeMenu.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.ChangeModeMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.ChangeModeMenu.Name = "ChangeModeMenu";
            this.ChangeModeMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // ChangeVTOL_Mode
            // 
            this.ChangeVTOL_Mode.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.ChangeVTOL_Mode.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.ChangeVTOL_Mode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.multirotorToolStripMenuItem,
            this.fixedWingToolStripMenuItem});
            this.ChangeVTOL_Mode.Name = "ChangeVTOL_Mode";
            this.ChangeVTOL_Mode.Size = new System.Drawing.Size(129, 48);
            // 
            // multirotorToolStripMenuItem
            // 
            this.multirotorToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.multirotorToolStripMenuItem.Name = "multirotorToolStripMenuItem";
            this.multirotorToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.multirotorToolStripMenuItem.Text = L.GetResourceValue("COPTER");
            this.multirotorToolStripMenuItem.Click += new System.EventHandler(this.multirotorToolStripMenuItem_Click);
            // 
            // fixedWingToolStripMenuItem
            // 
            this.fixedWingToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.fixedWingToolStripMenuItem.Name = "fixedWingToolStripMenuItem";
            this.fixedWingToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.fixedWingToolStripMenuItem.Text = L.GetResourceValue("AIRPLANE");
            this.fixedWingToolStripMenuItem.Click += new System.EventHandler(this.fixedWingToolStripMenuItem_Click);
            // 
            // DockTelemetry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.Controls.Add(this.TelemetryGrid);
            this.Controls.Add(this.ModeStatusGrid);
            this.DefaultDockArea = DarkDockArea.Left;
            this.DockText = L.GetResourceValue("Telemetry");
            this.Name = "DockTelemetry";
            this.SerializationKey = "DockTelemetry";
            this.Size = new System.Drawing.Size(306, 296);
            this.Tag = "Telemetry";
            this.Resize += new System.EventHandler(this.DockTelemetry_Resize);
            this.TelemetryGrid.ResumeLayout(false);
            this.darkContextMenu1.ResumeLayout(false);
            this.ModeStatusGrid.ResumeLayout(false);
            this.ModeStatusGrid.PerformLayout();
            this.ChangeVTOL_Mode.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
