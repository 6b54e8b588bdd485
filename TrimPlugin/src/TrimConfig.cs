/*
 * Shows the vehicle's four trim parameters and live roll and pitch, and sends trim changes back to
 * the vehicle. Trim button clicks step a property by 0.01; the setter limits the range and calls
 * SetParam, which disables the buttons until the vehicle confirms that parameter. Values requested
 * in GetParameters come back through MAV_OnParameterReceived and are written straight into the
 * fields and labels. A one-second timer reads attitude and turns the trim buttons on or off.
 * BTN_Close_Click detaches the timer and parameter handlers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Forms;
using Localization;
using MavLinkNet;
using torsaFen;
using torsaFen.Mavlink;

namespace TrimPlugin
{
	partial class TrimConfig : DarkUI.Docking.DarkDocument
	{
		/// <summary>
		/// Limit in degrees of absolute roll (and below, pitch): above it the value turns red and
		/// the trim buttons are disabled; exactly 5 still counts as level.
		/// </summary>
		const float MIN_ALLOWED_ROLL = 5;
		const float MIN_ALLOWED_PITCH = 5;
        
		/// <summary>
		/// Name of the parameter whose set confirmation is pending; empty means none is pending.
		/// Only one name is held, so a newer SetParam replaces an older one.
		/// </summary>
		private String AWAIT_CURRENT_PARAM = "";

        /// <summary>
        /// Last known trim values, written both by the property setters and by
        /// MAV_OnParameterReceived, which bypasses the setters so received values are not sent
        /// back.
        /// </summary>
        float aileronLeft;
        float aileronRight;
        float vtailLeft;
        float vtailRight;

        public TrimConfig()
        {
			// Controls must exist before the hooks below attach handlers to them.
			InitializeComponent();
			HookEvents();
			HookTrimButtonsEvents();
        }
        
        #region "Init/Draw functions"
        /// <summary>
        /// Resets the box to 500x250 and centers it in ContentPanel; for example, with ContentPanel
        /// at 783x340, Left = round(391.5 - 250) = 142 and Top = round(170 - 125) = 45. If
        /// ContentPanel is smaller than the box, the offsets go negative.
        /// </summary>
        private void CenterImageContainer()
        {
            ImageContainer.Width = 500;
            ImageContainer.Height = 250;
            
            int scaledWidth = ImageContainer.Width;
            int scaledHeight = ImageContainer.Height;

            int maxWidth = ContentPanel.Width;
            int maxHeight = ContentPanel.Height;

            ImageContainer.Left = (int)Math.Round((maxWidth * 0.5f) - (scaledWidth * 0.5f));
            ImageContainer.Top = (int)Math.Round((maxHeight * 0.5f) - (scaledHeight * 0.5f));
        }

        private void ToggleTrimButtons(bool enabled)
        {
            // Invoke runs the change on the UI thread, so callers on other threads can use it; it
            // needs the window handle to exist.
            this.Invoke((MethodInvoker)(() => {

                BTN_AileronLeftUp.Enabled = enabled;
                BTN_AileronLeftDown.Enabled = enabled;
                BTN_AileronRightUp.Enabled = enabled;
                BTN_AileronRightDown.Enabled = enabled;
                BTN_VtailLeftUp.Enabled = enabled;
                BTN_VtailLeftDown.Enabled = enabled;
                BTN_VtailRightUp.Enabled = enabled;
                BTN_VtailRightDown.Enabled = enabled;

            }));
            
        }

        /// <summary>
        /// Each click goes through a property setter, so every step is range-checked and sent to
        /// the vehicle at once. Left surfaces subtract on Up while right surfaces add, so the two
        /// sides move with opposite signs.
        /// </summary>
        private void HookTrimButtonsEvents()
        {
            BTN_AileronLeftUp.Click += (object s, EventArgs e) => {
                AileronLeft -= 0.01f;
            };

            BTN_AileronLeftDown.Click += (object s, EventArgs e) => {
                AileronLeft += 0.01f;
            };

            BTN_AileronRightUp.Click += (object s, EventArgs e) => {
                AileronRight += 0.01f;
            };

            BTN_AileronRightDown.Click += (object s, EventArgs e) => {
                AileronRight -= 0.01f;
            };

            BTN_VtailLeftUp.Click += (object s, EventArgs e) => {
                VtailLeft -= 0.01f;
            };

            BTN_VtailLeftDown.Click += (object s, EventArgs e) => {
                VtailLeft += 0.01f;
            };

            BTN_VtailRightUp.Click += (object s, EventArgs e) => {
                VtailRight += 0.01f;
            };

            BTN_VtailRightDown.Click += (object s, EventArgs e) => {
                VtailRight -= 0.01f;
            };
        }
        #endregion

        #region "Event Handlers"
        private void HookEvents()
        {
            this.BTN_Close.Click += BTN_Close_Click;
            this.BTN_Reboot.Click += BTN_Reboot_Click;
            this.HandleCreated += TrimUI_HandleCreated;
            this.TelemetryUpdateTimer.Tick += TelemetryUpdateTimer_Tick;
            // The box has a fixed size, so it is recentered on every resize.
            this.Resize += (object sender, EventArgs e) => CenterImageContainer();
            MainView.ColorModeSwitched += MainView_ColorModeSwitched;
            this.Disposed += TrimConfig_Disposed;
            // The received-parameter handler is attached only if a connection exists and is live
            // when the panel is built; otherwise the labels keep their design-time text.
            if (MainView.MavConnection != null)
            {
                if (MainView.GetInstance().IsConnected)
                {
                    MainView.MavConnection.OnParameterReceived += MAV_OnParameterReceived;
                }
            }
        }

        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
            ToggleColorMode();
        }

        private void TrimConfig_Disposed(object sender, EventArgs e)
        {
            MainView.ColorModeSwitched -= MainView_ColorModeSwitched;
            if (MainView.MavConnection != null)
                MainView.MavConnection.OnParameterReceived -= MAV_OnParameterReceived;
        }

        /// <summary>
        /// Matches the four trim parameter names and ignores every other parameter.
        /// </summary>
        private void MAV_OnParameterReceived(object sender, MAVLinkParam e)
        {
            switch (e.Name)
            {

                case "PWM_AUX_TRIM1":

                    // The field is set directly, not through AileronLeft, so no SetParam call or
                    // range check happens for received values.
                    this.aileronLeft = (float)e.GetValue();

                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.LB_AileronLeftValue.Text = aileronLeft.ToString("0.00");
                    }));

                    break;

                case "PWM_AUX_TRIM2":

                    this.aileronRight = (float)e.GetValue();

                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.LB_AileronRightValue.Text = aileronRight.ToString("0.00");
                    }));

                    break;

                case "PWM_AUX_TRIM3":

                    this.vtailLeft = (float)e.GetValue();

                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.LB_VtailLeftValue.Text = vtailLeft.ToString("0.00");
                    }));

                    break;

                case "PWM_AUX_TRIM4":

                    this.vtailRight = (float)e.GetValue();

                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.LB_VtailRightValue.Text = vtailRight.ToString("0.00");
                    }));

                    break;
            }
        }

        private void BTN_Reboot_Click(object sender, EventArgs e)
        {
            if(MainView.MavConnection == null)
            {
                DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error");
                return;
            }

			// An armed vehicle is not rebooted, and no message is shown.
			if (MainView.MavConnection.CurrentState.IsVehicleArmed)
				return;

            // The first command parameter, 1, asks for an autopilot reboot under MAVLink's
            // preflight reboot command.
            MainView.MavConnection.DoCommand(MavLinkNet.MavCmd.PREFLIGHT_REBOOT_SHUTDOWN, 1.0f, 0f, 0f, 0f, 0f, 0f, 0f, 5);
			this.Close();
        }

		/// <summary>
		/// Normal text color of the roll and pitch labels; red replaces it when a limit is passed.
		/// The new color shows on the next timer tick.
		/// </summary>
		private Color textForeColor = Color.White;
		private LanguageProvider L = new LanguageProvider(typeof(TrimConfig));
		private void ToggleColorMode()
		{
			// Day mode uses white text and the white outline image, any other mode black.
			if (MainView.isDayMode)
			{
				textForeColor = Color.White;
				SB_Image.BackgroundImage = Properties.Resources.Songbird_outline_white;
			}
			else
			{
				textForeColor = Color.Black;
				SB_Image.BackgroundImage = Properties.Resources.Songbird_outline_black;
			}

		}

        /// <summary>
        /// Runs every 1000 ms. Example: roll 6.2 gives a red roll label and disabled buttons; roll
        /// -3 with pitch 4 enables them. Nothing changes while disconnected, so the buttons keep
        /// their last state.
        /// </summary>
        private void TelemetryUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (MainView.MavConnection != null)
            {
                if (MainView.GetInstance().IsConnected)
                {

                    var roll = MainView.MavConnection.CurrentState.VehicleRoll;
                    var pitch = MainView.MavConnection.CurrentState.VehiclePitch;

                    LBL_RollValue.Text = roll.ToString("0.00");
                    LBL_PitchValue.Text = pitch.ToString("0.00");

                    LBL_RollValue.ForeColor = (Math.Abs(roll) > MIN_ALLOWED_ROLL)? Color.Red : textForeColor;
                    LBL_PitchValue.ForeColor = (Math.Abs(pitch) > MIN_ALLOWED_PITCH) ? Color.Red : textForeColor;

                    // Only attitude is checked, not armed state or a pending set, so a level
                    // vehicle gets its buttons enabled again on the next tick.
                    if(Math.Abs(roll) > MIN_ALLOWED_ROLL || Math.Abs(pitch) > MIN_ALLOWED_PITCH)
                    {
                        ToggleTrimButtons(false);
                    }
                    else
                    {
                        ToggleTrimButtons(true);
                    }

                    
                }
            }
        }

        /// <summary>
        /// Runs once the handle exists, which GetParameters needs because ToggleTrimButtons uses
        /// Invoke; the timer starts last, after the first parameter requests go out.
        /// </summary>
        private void TrimUI_HandleCreated(object sender, EventArgs e)
        {
            this.GetParameters();
            CenterImageContainer();
			ToggleColorMode();

            this.TelemetryUpdateTimer.Enabled = true;
        }

        /// <summary>
        /// Detaching the handlers stops them from updating this panel after it closes.
        /// </summary>
        private void BTN_Close_Click(object sender, EventArgs e)
        {
            this.TelemetryUpdateTimer.Tick -= TelemetryUpdateTimer_Tick;

            // Mirrors the condition used to attach the handler in HookEvents.
            if (MainView.MavConnection != null)
            {
                if (MainView.GetInstance().IsConnected)
                {
                    MainView.MavConnection.OnParameterReceived -= MAV_OnParameterReceived;
                }
            }

            this.Close();
        }
        #endregion;

        #region "Props/parser Functions"
        public float AileronLeft
        {
            get
            {
                return this.aileronLeft;
            }
            set
            {
                // Values with a magnitude above 0.2 are dropped silently and the field stays
                // unchanged; the other three setters share this rule.
                if (Math.Abs(value) > 0.2)
                    return;

                // Equal values are skipped so nothing is sent again.
                if (aileronLeft != value)
                {
                    // The field takes the new value only after SetParam succeeds; otherwise the
                    // field and the label keep the old value.
                    if (this.SetParam("PWM_AUX_TRIM1", value))
                    {
                        this.aileronLeft = value;
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.LB_AileronLeftValue.Text = aileronLeft.ToString("0.00");
                        }));
                    }
                }
            }
        }

        public float AileronRight
        {
            get
            {
                return this.aileronRight;
            }
            set
            {
                if (Math.Abs(value) > 0.2)
                    return;

                if (aileronRight != value)
                {
                    if (this.SetParam("PWM_AUX_TRIM2", value))
                    {
                        this.aileronRight = value;
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.LB_AileronRightValue.Text = aileronRight.ToString("0.00");
                        }));
                    }
                }
            }
        }

        public float VtailLeft
        {
            get
            {
                return this.vtailLeft;
            }
            set
            {
                if (Math.Abs(value) > 0.2)
                    return;

                if (vtailLeft != value)
                {
                    if (this.SetParam("PWM_AUX_TRIM3", value))
                    {
                        this.vtailLeft = value;
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.LB_VtailLeftValue.Text = vtailLeft.ToString("0.00");
                        }));
                    }
                }
            }
        }

        public float VtailRight
        {
            get
            {
                return this.vtailRight;
            }
            set
            {
                if (Math.Abs(value) > 0.2)
                    return;

                if (vtailRight != value)
                {

                    
                    if (this.SetParam("PWM_AUX_TRIM4", value))
                    {
                        this.vtailRight = value;
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.LB_VtailRightValue.Text = vtailRight.ToString("0.00");
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Only asks for the four values; the replies arrive later through MAV_OnParameterReceived.
        /// When disconnected or armed, a warning is shown and the buttons are disabled instead.
        /// </summary>
        private void GetParameters()
        {
            if (MainView.GetInstance().IsConnected != true)
            {
                DarkMessageBox.ShowWarning(
                        this.L.GetResourceValue("GCS is not connected to UAV. Please connect first."),
                        this.L.GetResourceValue("Please connect first.")
                        );

                this.ToggleTrimButtons(false);
                return;
            }

            if (MainView.MavConnection.CurrentState.IsVehicleArmed == true)
            {
                DarkMessageBox.ShowWarning(
                        this.L.GetResourceValue("UAV is armed. Trimming not allowed. Please land and disarm."),
                        this.L.GetResourceValue("Please land and disarm.")
                        );

                this.ToggleTrimButtons(false);
                return;
            }


			MainView.MavConnection.GetParam("PWM_AUX_TRIM1", 5, 1500);
			MainView.MavConnection.GetParam("PWM_AUX_TRIM2", 5, 1500);
			MainView.MavConnection.GetParam("PWM_AUX_TRIM3", 5, 1500);
			MainView.MavConnection.GetParam("PWM_AUX_TRIM4", 5, 1500);

        }

        /// <summary>
        /// Returns false, with a warning, when disconnected or armed; otherwise it disables the
        /// trim buttons and returns the result of the send. The buttons come back on when
        /// MavInterface_OnParameterSet sees the matching name, or earlier from a timer tick.
        /// </summary>
        private bool SetParam(String name, float value)
        {
            if (MainView.GetInstance().IsConnected != true)
            {
                DarkMessageBox.ShowWarning(
                        this.L.GetResourceValue("GCS is not connected to UAV. Please connect first."),
                        this.L.GetResourceValue("Please connect first.")
                        );
                return false;
            }

            if (MainView.MavConnection.CurrentState.IsVehicleArmed == true)
            {
                DarkMessageBox.ShowWarning(
                        this.L.GetResourceValue("UAV is armed. Trimming not allowed. Please land and disarm."),
                        this.L.GetResourceValue("Please land and disarm.")
                        );
                return false;
            }

            System.Diagnostics.Debug.WriteLine(String.Format("Setting Param {0}, value: {1}", name, value));
            this.ToggleTrimButtons(false);
            // The name is stored before the handler is attached so a quick confirmation can
            // already be matched.
            this.AWAIT_CURRENT_PARAM = name;
            MainView.MavConnection.OnParameterSet -= MavInterface_OnParameterSet;
            MainView.MavConnection.OnParameterSet += MavInterface_OnParameterSet;
            return MainView.MavConnection.SetParam(name, value);
        }

        private void MavInterface_OnParameterSet(object sender, MAVLinkParam e)
        {
            // Confirmations for other names are ignored and leave the handler attached; a match
            // clears the pending name, detaches the handler and enables the buttons.
            if (e.Name.Equals(this.AWAIT_CURRENT_PARAM))
            {
                this.AWAIT_CURRENT_PARAM = "";
                MainView.MavConnection.OnParameterSet -= MavInterface_OnParameterSet;
                this.ToggleTrimButtons(true);
            }
        }
        #endregion
    }
}
