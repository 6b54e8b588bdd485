/*
 * Shows the vehicle's failsafe settings as a dockable form: low battery, RC loss, data link loss,
 * geofence breach, return home and cruise airspeed. It reads and writes them as named parameters
 * over MainView.MavConnection. When the window handle is created, RequestSafetyParams polls on a
 * worker thread for the names in paramsStack. Back on the UI thread, the radio-button handlers are
 * then hooked, UpdateUI fills the controls and the tooltips are set. Apply reads the radio groups
 * and text boxes, checks each box with ValidateFields and sends the values that pass, turning
 * battery percentages into fractions. The flags isClosed and allTestsPassed link these steps: the
 * first stops the polling loop when Close is pressed, and the second decides whether Apply closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;

namespace torsaFen.Forms
{
  /// <summary>
  /// A DarkDocument whose control fields below are created and laid out by InitializeComponent; the
  /// numbered ToolTipIcon boxes get their hover texts from SetTooltips.
  /// </summary>
  internal class SafetyConfig : DarkDocument
  {
    private GroupBox GB_LowBatteryActions;
    private DarkTextBox TB_BatteryEmergency;
    private DarkTextBox TB_BatteryFailsafe;
    private DarkTextBox TB_BatteryWarn;
    private DarkLabel BatteryEmergencyLabel;
    private DarkLabel BatteryActionLabel;
    private DarkLabel BatteryWarningLabel;
    private GroupBox groupBox2;
    private DarkTextBox TB_RcLossTimeout;
    private DarkLabel darkLabel6;
    private GroupBox groupBox3;
    private GroupBox groupBox4;
    private GroupBox groupBox5;
    private DarkTextBox TB_DataLinkLossTimeout;
    private DarkLabel darkLabel7;
    private DarkTextBox TB_GeofenceAltitude;
    private DarkTextBox TB_GeofenceRadius;
    private DarkTextBox TB_RTL_LoiterAltitude;
    private DarkLabel darkLabel13;
    private DarkTextBox TB_RTL_Altitude;
    private DarkLabel darkLabel10;
    private DarkButton BTN_Apply;
    private DarkButton darkButton2;
    private DarkRadioButton RTL_Type0;
    private DarkRadioButton RTL_Type1;
    private DarkRadioButton LowBatteryOption_2;
    private DarkRadioButton LowBatteryOption_1;
    private DarkRadioButton RCLossOption_1;
    private DarkRadioButton LowBatteryOption_3;
    private DarkRadioButton LowBatteryOption_4;
    private DarkRadioButton RCLossOption_4;
    private DarkRadioButton RCLossOption_3;
    private DarkRadioButton RCLossOption_2;
    private DarkRadioButton TelemetryLossOption_4;
    private DarkRadioButton TelemetryLossOption_3;
    private DarkRadioButton TelemetryLossOption_2;
    private DarkRadioButton TelemetryLossOption_1;
    private DarkRadioButton GeoBreachOption_4;
    private DarkRadioButton GeoBreachOption_3;
    private DarkRadioButton GeoBreachOption_2;
    private DarkRadioButton GeoBreachOption_1;
    private DarkLabel darkLabel5;
    private DarkLabel darkLabel1;
    private PictureBox ToolTipIcon_1;
    private PictureBox ToolTipIcon_2;
    private PictureBox ToolTipIcon_3;
    private PictureBox ToolTipIcon_4;
    private PictureBox ToolTipIcon_5;
    private PictureBox ToolTipIcon_6;
    private PictureBox ToolTipIcon_7;
    private PictureBox ToolTipIcon_8;
    private PictureBox ToolTipIcon_9;
    private PictureBox ToolTipIcon_10;
    private PictureBox ToolTipIcon_11;
    private PictureBox ToolTipIcon_12;
    private PictureBox ToolTipIcon_13;
    private PictureBox ToolTipIcon_14;
    private PictureBox ToolTipIcon_15;
    private PictureBox ToolTipIcon_16;
    private PictureBox ToolTipIcon_17;
    private PictureBox ToolTipIcon_18;
    private ToolTip uiToolTip;
    private PictureBox ToolTipIcon_19;
    private PictureBox ToolTipIcon_20;
    private Panel panel1;
    private Panel panel2;
    private GroupBox groupBox6;
    private PictureBox ToolTipIcon_21;
    private DarkTextBox TB_CruiseAirspeed;
    private DarkLabel darkLabel8;
    private DarkRadioButton RTL_Type3;
    private DarkRadioButton RTL_Type2;
    private PictureBox ToolTipIcon_23;
    private PictureBox ToolTipIcon_22;
    private DarkTextBox TB_TelemetryLostWarningTimeout;
    private DarkLabel darkLabel2;
    /// <summary>
    /// Localization lookup keyed by this type. When its resource manager exists, the constructor
    /// applies resources to the controls. ToggleRTLType and SetToolTip look up label and tooltip
    /// texts through it.
    /// </summary>
    private Localization.LanguageProvider L = new Localization.LanguageProvider(typeof (SafetyConfig));
    /// <summary>
    /// Set by the Close button. RequestSafetyParams checks it after each polling round and returns
    /// false, so the background loop ends and the handle-created continuation takes its failure
    /// branch.
    /// </summary>
    private bool isClosed = false;
    /// <summary>
    /// Cleared by ValidateFields on any failed field and by a failed parameter write.
    /// BTN_Apply_Click sets it to true before checking, so it reflects only the latest Apply.
    /// </summary>
    private bool allTestsPassed = true;
    private IContainer components = null;

    /// <summary>
    /// Every parameter name the form reads, each with a received flag that RequestSafetyParams sets
    /// once the name appears in ParamList. The dictionary is static and flags are only ever set to
    /// true, so flags marked by an earlier instance of the form stay true for later ones.
    /// </summary>
    public static Dictionary<string, bool> paramsStack = new Dictionary<string, bool>()
    {
      { "COM_LOW_BAT_ACT", false },
      { "BAT_LOW_THR", false },
      { "BAT_CRIT_THR", false },
      { "BAT_EMERGEN_THR", false },
      { "NAV_RCL_ACT", false },
      { "COM_RC_LOSS_T", false },
      { "NAV_DLL_ACT", false },
      { "COM_DL_LOSS_T", false },
      { "GF_ACTION", false },
      { "GF_MAX_HOR_DIST", false },
      { "GF_MAX_VER_DIST", false },
      { "RTL_RETURN_ALT", false },
      { "RTL_TYPE", false },
      { "RTL_DESCEND_ALT", false },
      { "FW_AIRSPD_TRIM", false }
    };

    public SafetyConfig()
    {
      this.InitializeComponent();
      // Resources are applied only when a resource manager exists, and ApplyResource is called
      // once for each direct child of the form.
      if (this.L.GetResourcesManager() != null)
      {
        foreach (Control control in this.Controls)
          Localization.ComponentResourceManagerEx.ApplyResource(this.L.GetResourcesManager(), control);
      }
      // The parameter request waits for the window handle so that the await resumes on the
      // WinForms UI thread, while the blocking requests and sleeps run on the thread pool.
      // HookEvents runs before UpdateUI so that checking radio buttons from parameter values
      // already drives the dependent controls.
      this.HandleCreated += (EventHandler) (async (s, e) =>
      {
        // On false (no connection, or the form was closed) nothing is filled and the designer
        // defaults stay; a notice goes into the connection's message list when there is a
        // connection.
        if (await Task.Run(() => this.RequestSafetyParams()))
        {
          this.HookEvents();
          this.UpdateUI();
          this.SetTooltips();
        }
        else if (MainView.MavConnection != null)
          MainView.MavConnection.CurrentState.AddMessage("Not all safety parameters received.", "GCS");
      });
    }

    /// <summary>
    /// Runs on a worker thread. Each round pauses message posting, marks names already in ParamList
    /// and requests the rest with GetParam. It stops after ten rounds or once no flag is false,
    /// sleeping two seconds between rounds. With parameters still missing, that is ten rounds and
    /// nine sleeps, about 18 s plus request time. It returns true whenever the loop ends this way,
    /// even with flags still false, which is why each UpdateUI block checks for null entries. It
    /// returns false only with no connection or when isClosed is set.
    /// </summary>
    private bool RequestSafetyParams()
    {
      if (MainView.MavConnection == null)
        return false;
      // The keys are copied to an array so the loop can write flags into paramsStack without
      // enumerating the dictionary it is changing.
      string[] paramNames = new string[SafetyConfig.paramsStack.Keys.Count];
      SafetyConfig.paramsStack.Keys.CopyTo(paramNames, 0);
      int attemptsLeft = 10;
      while (true)
      {
        // StopMessagePosting is called at the start of every round, and ResumeMessagePosting is
        // called once after the loop.
        MainView.MavConnection.StopMessagePosting(15);
        for (int index = 0; index < paramNames.Length; ++index)
        {
          // A name counts as received only when its ParamList entry is non-null; a requested value
          // gets its flag set in a later round, once it has arrived.
          if (MainView.MavConnection.ParamList[paramNames[index]] != null)
            SafetyConfig.paramsStack[paramNames[index]] = true;
          else
            MainView.MavConnection.GetParam(paramNames[index], 5, 1500);
        }
        if (this.isClosed)
          return false;
        // The counter is decremented before the test, so starting at 10 allows exactly ten rounds.
        if (--attemptsLeft <= 0 || !SafetyConfig.paramsStack.ContainsValue(false))
          break;
        Thread.Sleep(2000);
      }
      MainView.MavConnection.ResumeMessagePosting();
      return true;
    }

    /// <summary>
    /// Uses the localized text stored under the icon's control name when there is one. A lookup
    /// that returns the name itself or an empty string counts as no translation, and the English
    /// text passed in is used.
    /// </summary>
    private void SetToolTip(PictureBox targetToolTipIcon, string toolTipText)
    {
      string resourceValue = this.L.GetResourceValue(targetToolTipIcon.Name);
      if (resourceValue.Equals(targetToolTipIcon.Name) || string.IsNullOrEmpty(resourceValue))
        this.uiToolTip.SetToolTip((Control) targetToolTipIcon, toolTipText);
      else
        this.uiToolTip.SetToolTip((Control) targetToolTipIcon, resourceValue);
    }

    /// <summary>
    /// Icon numbers follow the layout groups, not the order of the calls: 1, 2, 22 and 23 sit by
    /// the return types, 3–6 by the battery options, 7–10 by RC loss, 11–14 by telemetry loss,
    /// 15–20 by the geofence options and limits, and 21 by the airspeed.
    /// </summary>
    private void SetTooltips()
    {
      this.SetToolTip(this.ToolTipIcon_1, "Return to arming position via direct path. \nClimb to 'Return Home Altitude' if lower, otherwise stay at current altitude. \nDo a transition to fixed-wing when in copter and far away from arming point. \nFly toward the arming position in a strait line at constant altitude. \nBegin a loiter down to 'Loiter Altitude' when close to the home point. \nDo transition to multi-rotor when reaching 'Loiter Altitude'. \nLand vertical at arming position.");
      this.SetToolTip(this.ToolTipIcon_2, "Return to a planned mission landing, if available, via direct path, \nelse return to home via direct path.");
      this.SetToolTip(this.ToolTipIcon_22, "This return type uses the mission (if defined) to provide a safe return path, \nand the mission landing pattern (if defined) to provide landing behaviour. \nIf there is a mission but no mission landing pattern, the mission is flown in reverse. \nRally points, if any, are ignored.");
      this.SetToolTip(this.ToolTipIcon_23, "Return via direct path to closest destination: home, start of mission \nlanding pattern or safe point. If the destination is a mission landing pattern, follow the pattern to land.");
      this.SetToolTip(this.ToolTipIcon_3, "Only display warning messages. \nNo automatic action will be triggered at any battery level. \nThe pilot has the full responsibility to land before the battery is empty.");
      this.SetToolTip(this.ToolTipIcon_4, "The 'Return Home Mode' is activated \nwhen reaching the 'Battery Action Level' according to the settings for 'Return Home Settings'.  \nIt can be overruled by sending variant commands via the GCS or manual flight control.");
      this.SetToolTip(this.ToolTipIcon_5, "When reaching the 'Battery Action Level', \na transition to copter mode is performed immediately and a vertical descent \nwith maximum sink rate is performed at the current position. \nThis emergency landing could damage the airframe even when landing on a level surface.\nIt can be aborted by sending variant commands via the GCS or manual flight control.");
      this.SetToolTip(this.ToolTipIcon_6, "A combination of the above: \nThe 'Return Mode' is activated when reaching the 'Battery Action Level'. \nIf the landing is not completed when the 'Battery Emergency Level' is reached, \na transition to multi-rotor mode and fast descent at the current position are performed. \nAll actions can be overruled by sending variant commands via the GCS or manual flight control.");
      this.SetToolTip(this.ToolTipIcon_7, "No Action, the current Flight mode is not changed.");
      this.SetToolTip(this.ToolTipIcon_8, "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
      this.SetToolTip(this.ToolTipIcon_9, "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
      this.SetToolTip(this.ToolTipIcon_10, "A transition to copter mode is performed and a vertical decent with maximum sink rate \nat the current position and altitude. \nThis emergency landing could damage the airframe even when landing on a level surface");
      this.SetToolTip(this.ToolTipIcon_11, "No Action, the current Flight mode is not changed.");
      this.SetToolTip(this.ToolTipIcon_12, "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
      this.SetToolTip(this.ToolTipIcon_13, "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
      this.SetToolTip(this.ToolTipIcon_14, "A transition to copter mode is performed and a vertical decent with maximum sink rate \nat the current position and altitude. \nThis emergency landing could damage the airframe even when landing on a level surface");
      this.SetToolTip(this.ToolTipIcon_15, "No Action, the current Flight mode is not changed.");
      this.SetToolTip(this.ToolTipIcon_16, "Only display warning messages. No automatic action will be triggered.");
      this.SetToolTip(this.ToolTipIcon_17, "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
      this.SetToolTip(this.ToolTipIcon_18, "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
      this.SetToolTip(this.ToolTipIcon_19, "Default geofence radius around the home point(arming position). \nthis will independent of other geofences that are defined in mission. \nSet to 0 when the function is not in use.");
      this.SetToolTip(this.ToolTipIcon_20, "Default geofence altitude around the home point(arming position). \nthis will independent of other geofences that are defined in mission. \nSet to 0 when the function is not in use.");
      this.SetToolTip(this.ToolTipIcon_21, "Default fixed wing cruise airspeed.");
    }

    /// <summary>
    /// The two timeout boxes read the first option's current Checked state, so they end up enabled
    /// for every option but the first, whichever button raised the event. Each battery option calls
    /// ToggleRTLType with its own index. In a radio group, both the button being unchecked and the
    /// one being checked raise CheckedChanged, so the layout follows whichever event runs last;
    /// UpdateUI therefore calls ToggleRTLType again itself.
    /// </summary>
    private void HookEvents()
    {
      this.TelemetryLossOption_1.CheckedChanged += (EventHandler) ((sender, e) => ((Control) this.TB_DataLinkLossTimeout).Enabled = !((RadioButton) this.TelemetryLossOption_1).Checked);
      this.RCLossOption_1.CheckedChanged += (EventHandler) ((sender, e) => ((Control) this.TB_RcLossTimeout).Enabled = !((RadioButton) this.RCLossOption_1).Checked);
      this.LowBatteryOption_1.CheckedChanged += (EventHandler) ((s, e) => this.ToggleRTLType(0));
      this.LowBatteryOption_2.CheckedChanged += (EventHandler) ((s, e) => this.ToggleRTLType(1));
      this.LowBatteryOption_3.CheckedChanged += (EventHandler) ((s, e) => this.ToggleRTLType(2));
      this.LowBatteryOption_4.CheckedChanged += (EventHandler) ((s, e) => this.ToggleRTLType(3));
    }

    /// <summary>
    /// Shows the battery threshold boxes that the chosen low-battery action uses and relabels them.
    /// 0 shows only the warning level. 1 and 2 add the action level, labelled as return or land
    /// level. 3 shows all three, with the middle labelled return level and the last land level. Any
    /// other value shows all three with their current labels. The warning box is enabled in every
    /// case.
    /// </summary>
    private void ToggleRTLType(int type)
    {
      switch (type)
      {
        case 0:
          ((Control) this.TB_BatteryWarn).Enabled = true;
          ((Control) this.BatteryWarningLabel).Visible = true;
          ((Control) this.TB_BatteryFailsafe).Visible = false;
          ((Control) this.BatteryActionLabel).Visible = false;
          ((Control) this.TB_BatteryEmergency).Visible = false;
          ((Control) this.BatteryEmergencyLabel).Visible = false;
          break;
        case 1:
          ((Control) this.TB_BatteryWarn).Enabled = true;
          ((Control) this.BatteryWarningLabel).Visible = true;
          ((Control) this.TB_BatteryFailsafe).Visible = true;
          ((Control) this.BatteryActionLabel).Visible = true;
          ((Control) this.BatteryActionLabel).Text = this.L.GetResourceValue("Battery return level %:");
          ((Control) this.TB_BatteryEmergency).Visible = false;
          ((Control) this.BatteryEmergencyLabel).Visible = false;
          break;
        case 2:
          ((Control) this.TB_BatteryWarn).Enabled = true;
          ((Control) this.BatteryWarningLabel).Visible = true;
          ((Control) this.TB_BatteryFailsafe).Visible = true;
          ((Control) this.BatteryActionLabel).Visible = true;
          ((Control) this.BatteryActionLabel).Text = this.L.GetResourceValue("Battery land level %:");
          ((Control) this.TB_BatteryEmergency).Visible = false;
          ((Control) this.BatteryEmergencyLabel).Visible = false;
          break;
        case 3:
          ((Control) this.TB_BatteryWarn).Enabled = true;
          ((Control) this.BatteryWarningLabel).Visible = true;
          ((Control) this.TB_BatteryFailsafe).Visible = true;
          ((Control) this.BatteryActionLabel).Visible = true;
          ((Control) this.BatteryActionLabel).Text = this.L.GetResourceValue("Battery return level %:");
          ((Control) this.TB_BatteryEmergency).Visible = true;
          ((Control) this.BatteryEmergencyLabel).Visible = true;
          ((Control) this.BatteryEmergencyLabel).Text = this.L.GetResourceValue("Battery land level %:");
          break;
        default:
          ((Control) this.TB_BatteryWarn).Enabled = true;
          ((Control) this.BatteryWarningLabel).Visible = true;
          ((Control) this.TB_BatteryFailsafe).Visible = true;
          ((Control) this.BatteryActionLabel).Visible = true;
          ((Control) this.TB_BatteryEmergency).Visible = true;
          ((Control) this.BatteryEmergencyLabel).Visible = true;
          break;
      }
    }

    /// <summary>
    /// Copies parameter values into the controls in eight guarded blocks: battery, RC loss, data
    /// link loss, geofence, return altitude, return type, loiter altitude and airspeed. In each of
    /// the first seven, a missing ParamList entry throws, so the catch shows an error and returns
    /// false. The blocks after it keep their designer defaults. The caller discards the return
    /// value.
    /// </summary>
    private bool UpdateUI()
    {
      try
      {
        if (MainView.MavConnection.ParamList["COM_LOW_BAT_ACT"] == null)
          throw new NullReferenceException();
        // Values 0–3 check options 1–4; any other value leaves the current choice and only writes
        // a debug line.
        switch ((int) MainView.MavConnection.ParamList["COM_LOW_BAT_ACT"])
        {
          case 0:
            ((RadioButton) this.LowBatteryOption_1).Checked = true;
            break;
          case 1:
            ((RadioButton) this.LowBatteryOption_2).Checked = true;
            break;
          case 2:
            ((RadioButton) this.LowBatteryOption_3).Checked = true;
            break;
          case 3:
            ((RadioButton) this.LowBatteryOption_4).Checked = true;
            break;
          default:
            Debug.WriteLine("Error on parsing BAT_ACT");
            break;
        }
        // Called directly so the layout matches the stored action whatever order the
        // CheckedChanged handlers ran in; an unknown value reaches the default branch and shows
        // every box.
        this.ToggleRTLType((int) MainView.MavConnection.ParamList["COM_LOW_BAT_ACT"]);
        // Stored thresholds are fractions and the boxes show whole percentages: 0.15 × 100 rounds
        // to 15. The int cast is needed because the D format accepts only integer types.
        if (MainView.MavConnection.ParamList["BAT_LOW_THR"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_BatteryWarn).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["BAT_LOW_THR"].GetValue() * 100.0));
        if (MainView.MavConnection.ParamList["BAT_CRIT_THR"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_BatteryFailsafe).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["BAT_CRIT_THR"].GetValue() * 100.0));
        if (MainView.MavConnection.ParamList["BAT_EMERGEN_THR"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_BatteryEmergency).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["BAT_EMERGEN_THR"].GetValue() * 100.0));
      }
      catch
      {
        DarkMessageBox.ShowError("Battery parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["NAV_RCL_ACT"] == null)
          throw new NullReferenceException();
        switch ((int) MainView.MavConnection.ParamList["NAV_RCL_ACT"].GetValue())
        {
          case 0:
            ((RadioButton) this.RCLossOption_1).Checked = true;
            break;
          case 1:
            ((RadioButton) this.RCLossOption_2).Checked = true;
            break;
          case 2:
            ((RadioButton) this.RCLossOption_3).Checked = true;
            break;
          case 3:
            ((RadioButton) this.RCLossOption_4).Checked = true;
            break;
          default:
            Debug.WriteLine("Error on parsing RCL_ACT");
            break;
        }
        // F2 formats with the current culture, so on a comma-decimal system 3 shows as "3,00";
        // ValidateFields turns commas back into points before parsing.
        if (MainView.MavConnection.ParamList["COM_RC_LOSS_T"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_RcLossTimeout).Text = string.Format("{0:F2}", (object) (float) MainView.MavConnection.ParamList["COM_RC_LOSS_T"].GetValue());
        ((Control) this.TB_RcLossTimeout).Enabled = !((RadioButton) this.RCLossOption_1).Checked;
      }
      catch
      {
        DarkMessageBox.ShowError("RC Link loss parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["NAV_DLL_ACT"] == null)
          throw new NullReferenceException();
        switch ((int) MainView.MavConnection.ParamList["NAV_DLL_ACT"].GetValue())
        {
          case 0:
            ((RadioButton) this.TelemetryLossOption_1).Checked = true;
            break;
          case 1:
            ((RadioButton) this.TelemetryLossOption_2).Checked = true;
            break;
          case 2:
            ((RadioButton) this.TelemetryLossOption_3).Checked = true;
            break;
          case 3:
            ((RadioButton) this.TelemetryLossOption_4).Checked = true;
            break;
          default:
            Debug.WriteLine("Error on parsing DLL_ACT");
            break;
        }
        if (MainView.MavConnection.ParamList["COM_DL_LOSS_T"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_DataLinkLossTimeout).Text = string.Format("{0:F2}", (object) (float) MainView.MavConnection.ParamList["COM_DL_LOSS_T"].GetValue());
        ((Control) this.TB_DataLinkLossTimeout).Enabled = !((RadioButton) this.TelemetryLossOption_1).Checked;
      }
      catch
      {
        DarkMessageBox.ShowError("Data Link loss parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["GF_ACTION"] == null)
          throw new NullReferenceException();
        switch ((int) MainView.MavConnection.ParamList["GF_ACTION"].GetValue())
        {
          case 0:
            ((RadioButton) this.GeoBreachOption_1).Checked = true;
            break;
          case 1:
            ((RadioButton) this.GeoBreachOption_2).Checked = true;
            break;
          case 2:
            ((RadioButton) this.GeoBreachOption_3).Checked = true;
            break;
          case 3:
            ((RadioButton) this.GeoBreachOption_4).Checked = true;
            break;
          default:
            Debug.WriteLine("Error on parsing GF_ACTION");
            break;
        }
        // Geofence radius and altitude are shown rounded to whole units, e.g. 499.6 becomes 500.
        if (MainView.MavConnection.ParamList["GF_MAX_HOR_DIST"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_GeofenceRadius).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["GF_MAX_HOR_DIST"].GetValue()));
        if (MainView.MavConnection.ParamList["GF_MAX_VER_DIST"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_GeofenceAltitude).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["GF_MAX_VER_DIST"].GetValue()));
      }
      catch
      {
        DarkMessageBox.ShowError("Geofence parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["RTL_RETURN_ALT"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_RTL_Altitude).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["RTL_RETURN_ALT"].GetValue()));
        // The return altitude is also copied to the shared mission object, as Apply does when it
        // writes RTL_RETURN_ALT.
        MainView.Mission.ReturnAltitude = (float) MainView.MavConnection.ParamList["RTL_RETURN_ALT"].GetValue();
      }
      catch
      {
        DarkMessageBox.ShowError("RTL altitude parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["RTL_TYPE"] == null)
          throw new NullReferenceException();
        // Unlike the other switches, an unknown return type checks the first option instead of
        // leaving the current choice.
        switch ((int) MainView.MavConnection.ParamList["RTL_TYPE"].GetValue())
        {
          case 0:
            ((RadioButton) this.RTL_Type0).Checked = true;
            break;
          case 1:
            ((RadioButton) this.RTL_Type1).Checked = true;
            break;
          case 2:
            ((RadioButton) this.RTL_Type2).Checked = true;
            break;
          case 3:
            ((RadioButton) this.RTL_Type3).Checked = true;
            break;
          default:
            ((RadioButton) this.RTL_Type0).Checked = true;
            break;
        }
      }
      catch
      {
        DarkMessageBox.ShowError("RTL type parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["RTL_DESCEND_ALT"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_RTL_LoiterAltitude).Text = string.Format("{0:D}", (object) (int) Math.Round(MainView.MavConnection.ParamList["RTL_DESCEND_ALT"].GetValue()));
      }
      catch
      {
        DarkMessageBox.ShowError("RTL loiter parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
        return false;
      }
      try
      {
        if (MainView.MavConnection.ParamList["FW_AIRSPD_TRIM"] == null)
          throw new NullReferenceException();
        ((Control) this.TB_CruiseAirspeed).Text = string.Format("{0:F2}", (object) (float) MainView.MavConnection.ParamList["FW_AIRSPD_TRIM"].GetValue());
      }
      catch
      {
        // This catch does not return, so the telemetry warning timeout below is still filled from
        // MainView and the method returns true.
        DarkMessageBox.ShowError("Fixed wing mission cruise airspeed not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel);
      }
      ((Control) this.TB_TelemetryLostWarningTimeout).Text = MainView.TelemetryWarningTimeout.ToString();
      return true;
    }

    /// <summary>
    /// Marks the form closed before closing so that a RequestSafetyParams loop still running ends
    /// at its next check.
    /// </summary>
    private void darkButton2_Click(object sender, EventArgs e)
    {
      this.isClosed = true;
      this.Close();
    }

    /// <summary>
    /// Checks only the text's shape; value and range are left to ValidateFields. Characters other
    /// than digits, comma, point and minus count as invalid. Commas then count as points, and at
    /// most one point is allowed. "12,5" passes, "1.2.3" splits into three parts and fails, ".5"
    /// fails for its leading point, and "ab" fails with two invalid characters.
    /// </summary>
    private bool ValidateInput(string value)
    {
      bool isValid = false;
      int invalidCount = Regex.Matches(value, "[^0-9,.,.-]").Count;
      value = value.Replace(",", ".");
      int partCount = value.Split('.').Length;
      // The length test comes first so value[0] is never read on an empty string; an empty entry
      // always fails.
      if (value.Length <= 0 || value[0] == '.' || value[0] == ',')
        ++invalidCount;
      if (invalidCount == 0 && partCount <= 2)
        isValid = true;
      return isValid;
    }

    /// <summary>
    /// Validates one input control, colours it and reports the result. A ComboBox passes when its
    /// text is non-empty and is one of its items. A DarkTextBox has its commas replaced by points
    /// in place, so the corrected text stays in the box for BTN_Apply_Click's own TryParse. It
    /// passes when ValidateInput accepts it and it parses to a value within minValue..maxValue,
    /// both ends included. Any other control type fails. A failure paints the control orange and
    /// clears allTestsPassed; a pass restores the theme colours.
    /// </summary>
    private bool ValidateFields(Control ctr, float minValue = float.MinValue, float maxValue = float.MaxValue)
    {
      bool isValid = false;
      if (ctr is ComboBox)
      {
        ComboBox comboBox = ctr as ComboBox;
        isValid = true;
        if (comboBox.Text.Length == 0)
          isValid = false;
        if (!comboBox.Items.Contains((object) comboBox.Text))
          isValid = false;
      }
      else if (ctr is DarkTextBox)
      {
        DarkTextBox darkTextBox = ctr as DarkTextBox;
        darkTextBox.Text = darkTextBox.Text.Replace(",", ".");
        isValid = this.ValidateInput(darkTextBox.Text);
        if (darkTextBox.Text.Length == 0)
          isValid = false;
        float result = float.NaN;
        // Parsing uses the invariant culture, so only a point is a decimal separator: "0,5" became
        // "0.5" above and parses to 0.5, while a 0..100 range rejects "150".
        if (float.TryParse(darkTextBox.Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
        {
          // Bounds are compared as doubles; with the default float.MinValue and float.MaxValue,
          // any finite parsed number passes.
          if ((double) result > (double) maxValue || (double) result < (double) minValue)
            isValid = false;
        }
        else
          isValid = false;
      }
      else
        isValid = false;
      if (!isValid)
      {
        ctr.BackColor = Color.Orange;
        ctr.ForeColor = Color.Black;
        this.allTestsPassed = false;
      }
      else
      {
        // A new ColorTheme is built on each pass, so the colours match MainView.isDayMode at that
        // moment.
        SeldaTra.ColorTheme colorTheme = new SeldaTra.ColorTheme();
        colorTheme.Theme = MainView.isDayMode ? SeldaTra.ColorTheme.ColorScheme.Day : SeldaTra.ColorTheme.ColorScheme.Night;
        ctr.BackColor = colorTheme.BackColorLight;
        ctr.ForeColor = colorTheme.ForeColor;
      }
      return isValid;
    }

    /// <summary>
    /// Writes the form's values to the vehicle only when MainView reports a connection. Each radio
    /// group is sent as its option index 0–3 without further checks. Each text box is sent only
    /// when it passes ValidateFields and parses, so a bad field is skipped while the other
    /// parameters are still written. An exception from any write ends the remaining writes, shows
    /// an error and keeps the form open. The telemetry warning timeout sits outside that try block
    /// and is stored locally, not sent.
    /// </summary>
    private void BTN_Apply_Click(object sender, EventArgs e)
    {
      if (MainView.GetInstance().IsConnected)
      {
        this.allTestsPassed = true;
        try
        {
          // If no option were checked the value stays 0, the same as the first option.
          int lowBatteryAction = 0;
          if (((RadioButton) this.LowBatteryOption_1).Checked)
            lowBatteryAction = 0;
          else if (((RadioButton) this.LowBatteryOption_2).Checked)
            lowBatteryAction = 1;
          else if (((RadioButton) this.LowBatteryOption_3).Checked)
            lowBatteryAction = 2;
          else if (((RadioButton) this.LowBatteryOption_4).Checked)
            lowBatteryAction = 3;
          MainView.MavConnection.SetParam("COM_LOW_BAT_ACT", lowBatteryAction);
          // Battery levels are entered as percent in 0..100 and sent as fractions, the reverse of
          // UpdateUI's ×100: 20 becomes 0.2.
          if (this.ValidateFields((Control) this.TB_BatteryWarn, 0.0f, 100f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_BatteryWarn).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("BAT_LOW_THR", (double) (result * 0.01f));
          }
          if (this.ValidateFields((Control) this.TB_BatteryFailsafe, 0.0f, 100f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_BatteryFailsafe).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("BAT_CRIT_THR", (double) (result * 0.01f));
          }
          if (this.ValidateFields((Control) this.TB_BatteryEmergency, 0.0f, 100f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_BatteryEmergency).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("BAT_EMERGEN_THR", (double) (result * 0.01f));
          }
          int rcLossAction = 0;
          if (((RadioButton) this.RCLossOption_1).Checked)
            rcLossAction = 0;
          else if (((RadioButton) this.RCLossOption_2).Checked)
            rcLossAction = 1;
          else if (((RadioButton) this.RCLossOption_3).Checked)
            rcLossAction = 2;
          else if (((RadioButton) this.RCLossOption_4).Checked)
            rcLossAction = 3;
          MainView.MavConnection.SetParam("NAV_RCL_ACT", rcLossAction);
          // The RC loss timeout is limited to 0..300 and sent as a double, keeping fractions such
          // as 2.5.
          if (this.ValidateFields((Control) this.TB_RcLossTimeout, 0.0f, 300f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_RcLossTimeout).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("COM_RC_LOSS_T", (double) result);
          }
          int dataLinkLossAction = 0;
          if (((RadioButton) this.TelemetryLossOption_1).Checked)
            dataLinkLossAction = 0;
          else if (((RadioButton) this.TelemetryLossOption_2).Checked)
            dataLinkLossAction = 1;
          else if (((RadioButton) this.TelemetryLossOption_3).Checked)
            dataLinkLossAction = 2;
          else if (((RadioButton) this.TelemetryLossOption_4).Checked)
            dataLinkLossAction = 3;
          MainView.MavConnection.SetParam("NAV_DLL_ACT", dataLinkLossAction);
          // The data-link timeout has the same 0..300 range but is sent rounded to an int: 12.6
          // becomes 13.
          if (this.ValidateFields((Control) this.TB_DataLinkLossTimeout, 0.0f, 300f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_DataLinkLossTimeout).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("COM_DL_LOSS_T", (int) Math.Round(result));
          }
          int geofenceAction = 0;
          if (((RadioButton) this.GeoBreachOption_1).Checked)
            geofenceAction = 0;
          else if (((RadioButton) this.GeoBreachOption_2).Checked)
            geofenceAction = 1;
          else if (((RadioButton) this.GeoBreachOption_3).Checked)
            geofenceAction = 2;
          else if (((RadioButton) this.GeoBreachOption_4).Checked)
            geofenceAction = 3;
          MainView.MavConnection.SetParam("GF_ACTION", geofenceAction);
          // No range is passed for the geofence limits, so any number that ValidateInput and
          // TryParse accept is sent, 0 included.
          if (this.ValidateFields((Control) this.TB_GeofenceRadius))
          {
            float result;
            if (float.TryParse(((Control) this.TB_GeofenceRadius).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("GF_MAX_HOR_DIST", (double) result);
          }
          if (this.ValidateFields((Control) this.TB_GeofenceAltitude))
          {
            float result;
            if (float.TryParse(((Control) this.TB_GeofenceAltitude).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("GF_MAX_VER_DIST", (double) result);
          }
          // The return type falls back to 0 when no option is checked, matching UpdateUI's
          // fallback for unknown values.
          if (((RadioButton) this.RTL_Type0).Checked)
            MainView.MavConnection.SetParam("RTL_TYPE", 0);
          else if (((RadioButton) this.RTL_Type1).Checked)
            MainView.MavConnection.SetParam("RTL_TYPE", 1);
          else if (((RadioButton) this.RTL_Type2).Checked)
            MainView.MavConnection.SetParam("RTL_TYPE", 2);
          else if (((RadioButton) this.RTL_Type3).Checked)
            MainView.MavConnection.SetParam("RTL_TYPE", 3);
          else
            MainView.MavConnection.SetParam("RTL_TYPE", 0);
          // Altitudes must be at least 0 and have no upper bound. A written return altitude is
          // also copied to MainView.Mission so the mission side uses the new value.
          if (this.ValidateFields((Control) this.TB_RTL_Altitude, 0.0f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_RTL_Altitude).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
            {
              MainView.MavConnection.SetParam("RTL_RETURN_ALT", (double) result);
              MainView.Mission.ReturnAltitude = result;
            }
          }
          if (this.ValidateFields((Control) this.TB_RTL_LoiterAltitude, 0.0f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_RTL_LoiterAltitude).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("RTL_DESCEND_ALT", (double) result);
          }
          // Cruise airspeed must lie within 14..37; 12, for example, turns the box orange and
          // nothing is sent for it.
          if (this.ValidateFields((Control) this.TB_CruiseAirspeed, 14f, 37f))
          {
            float result;
            if (float.TryParse(((Control) this.TB_CruiseAirspeed).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              MainView.MavConnection.SetParam("FW_AIRSPD_TRIM", (double) result);
          }
        }
        catch
        {
          DarkMessageBox.ShowError("Unable to write parameters. Please retry...", "Ooops, something went wrong", DarkDialogButton.OkCancel);
          this.allTestsPassed = false;
        }
        // The minimum is 1 and the int.MaxValue bound is converted to float. The value is rounded
        // before it is stored: 4.4 becomes 4.
        if (this.ValidateFields((Control) this.TB_TelemetryLostWarningTimeout, 1f, int.MaxValue))
        {
          float result;
          if (float.TryParse(((Control) this.TB_TelemetryLostWarningTimeout).Text, NumberStyles.Any, (IFormatProvider) CultureInfo.InvariantCulture, out result))
            MainView.TelemetryWarningTimeout = (int) Math.Round(result);
        }
        // With any failed check the form stays open with the orange boxes to correct; values that
        // passed have already been written.
        if (this.allTestsPassed)
        {
          this.Close();
          DarkMessageBox.ShowInformation("Safety parameters are changed. Please replug aircraft battery.", "Safety settings");
        }
      }
      else
        DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error");
    }

    /// <summary>
    /// Disposes the designer container, which owns uiToolTip, before the base DarkDocument cleanup;
    /// the controls themselves belong to the control tree.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: two columns of group boxes inside a scrolling panel, with Apply and Close
    /// docked at its bottom and wired to their click handlers. The first option of each radio group
    /// starts checked until UpdateUI replaces it. The tooltip's AutomaticDelay is set first because
    /// it resets the other delays, which are then overridden so each tip appears after 500 ms and
    /// stays up for 32767 ms.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      this.GB_LowBatteryActions = new GroupBox();
      this.LowBatteryOption_4 = new DarkRadioButton();
      this.LowBatteryOption_3 = new DarkRadioButton();
      this.LowBatteryOption_2 = new DarkRadioButton();
      this.LowBatteryOption_1 = new DarkRadioButton();
      this.TB_BatteryEmergency = new DarkTextBox();
      this.TB_BatteryFailsafe = new DarkTextBox();
      this.TB_BatteryWarn = new DarkTextBox();
      this.BatteryEmergencyLabel = new DarkLabel();
      this.BatteryActionLabel = new DarkLabel();
      this.BatteryWarningLabel = new DarkLabel();
      this.ToolTipIcon_3 = new PictureBox();
      this.ToolTipIcon_4 = new PictureBox();
      this.ToolTipIcon_6 = new PictureBox();
      this.ToolTipIcon_5 = new PictureBox();
      this.groupBox2 = new GroupBox();
      this.RCLossOption_4 = new DarkRadioButton();
      this.RCLossOption_3 = new DarkRadioButton();
      this.RCLossOption_2 = new DarkRadioButton();
      this.TB_RcLossTimeout = new DarkTextBox();
      this.darkLabel6 = new DarkLabel();
      this.RCLossOption_1 = new DarkRadioButton();
      this.ToolTipIcon_7 = new PictureBox();
      this.ToolTipIcon_8 = new PictureBox();
      this.ToolTipIcon_10 = new PictureBox();
      this.ToolTipIcon_9 = new PictureBox();
      this.groupBox3 = new GroupBox();
      this.TelemetryLossOption_4 = new DarkRadioButton();
      this.TelemetryLossOption_3 = new DarkRadioButton();
      this.TelemetryLossOption_2 = new DarkRadioButton();
      this.TelemetryLossOption_1 = new DarkRadioButton();
      this.ToolTipIcon_14 = new PictureBox();
      this.TB_DataLinkLossTimeout = new DarkTextBox();
      this.ToolTipIcon_13 = new PictureBox();
      this.darkLabel7 = new DarkLabel();
      this.ToolTipIcon_12 = new PictureBox();
      this.ToolTipIcon_11 = new PictureBox();
      this.groupBox4 = new GroupBox();
      this.ToolTipIcon_19 = new PictureBox();
      this.ToolTipIcon_20 = new PictureBox();
      this.ToolTipIcon_18 = new PictureBox();
      this.darkLabel5 = new DarkLabel();
      this.ToolTipIcon_17 = new PictureBox();
      this.darkLabel1 = new DarkLabel();
      this.ToolTipIcon_16 = new PictureBox();
      this.GeoBreachOption_4 = new DarkRadioButton();
      this.ToolTipIcon_15 = new PictureBox();
      this.GeoBreachOption_3 = new DarkRadioButton();
      this.GeoBreachOption_2 = new DarkRadioButton();
      this.GeoBreachOption_1 = new DarkRadioButton();
      this.TB_GeofenceAltitude = new DarkTextBox();
      this.TB_GeofenceRadius = new DarkTextBox();
      this.groupBox5 = new GroupBox();
      this.ToolTipIcon_23 = new PictureBox();
      this.ToolTipIcon_22 = new PictureBox();
      this.RTL_Type3 = new DarkRadioButton();
      this.RTL_Type2 = new DarkRadioButton();
      this.RTL_Type1 = new DarkRadioButton();
      this.RTL_Type0 = new DarkRadioButton();
      this.TB_RTL_LoiterAltitude = new DarkTextBox();
      this.darkLabel13 = new DarkLabel();
      this.TB_RTL_Altitude = new DarkTextBox();
      this.darkLabel10 = new DarkLabel();
      this.ToolTipIcon_1 = new PictureBox();
      this.ToolTipIcon_2 = new PictureBox();
      this.BTN_Apply = new DarkButton();
      this.darkButton2 = new DarkButton();
      this.uiToolTip = new ToolTip(this.components);
      this.panel1 = new Panel();
      this.groupBox6 = new GroupBox();
      this.ToolTipIcon_21 = new PictureBox();
      this.TB_CruiseAirspeed = new DarkTextBox();
      this.darkLabel8 = new DarkLabel();
      this.panel2 = new Panel();
      this.darkLabel2 = new DarkLabel();
      this.TB_TelemetryLostWarningTimeout = new DarkTextBox();
      this.GB_LowBatteryActions.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_3).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_4).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_6).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_5).BeginInit();
      this.groupBox2.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_7).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_8).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_10).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_9).BeginInit();
      this.groupBox3.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_14).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_13).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_12).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_11).BeginInit();
      this.groupBox4.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_19).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_20).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_18).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_17).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_16).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_15).BeginInit();
      this.groupBox5.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_23).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_22).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_1).BeginInit();
      ((ISupportInitialize) this.ToolTipIcon_2).BeginInit();
      this.panel1.SuspendLayout();
      this.groupBox6.SuspendLayout();
      ((ISupportInitialize) this.ToolTipIcon_21).BeginInit();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // GB_LowBatteryActions
      this.GB_LowBatteryActions.Controls.Add((Control) this.LowBatteryOption_4);
      this.GB_LowBatteryActions.Controls.Add((Control) this.LowBatteryOption_3);
      this.GB_LowBatteryActions.Controls.Add((Control) this.LowBatteryOption_2);
      this.GB_LowBatteryActions.Controls.Add((Control) this.LowBatteryOption_1);
      this.GB_LowBatteryActions.Controls.Add((Control) this.TB_BatteryEmergency);
      this.GB_LowBatteryActions.Controls.Add((Control) this.TB_BatteryFailsafe);
      this.GB_LowBatteryActions.Controls.Add((Control) this.TB_BatteryWarn);
      this.GB_LowBatteryActions.Controls.Add((Control) this.BatteryEmergencyLabel);
      this.GB_LowBatteryActions.Controls.Add((Control) this.BatteryActionLabel);
      this.GB_LowBatteryActions.Controls.Add((Control) this.BatteryWarningLabel);
      this.GB_LowBatteryActions.Controls.Add((Control) this.ToolTipIcon_3);
      this.GB_LowBatteryActions.Controls.Add((Control) this.ToolTipIcon_4);
      this.GB_LowBatteryActions.Controls.Add((Control) this.ToolTipIcon_6);
      this.GB_LowBatteryActions.Controls.Add((Control) this.ToolTipIcon_5);
      this.GB_LowBatteryActions.FlatStyle = FlatStyle.Flat;
      this.GB_LowBatteryActions.ForeColor = SystemColors.ControlLightLight;
      this.GB_LowBatteryActions.Location = new Point(341, 13);
      this.GB_LowBatteryActions.Name = "GB_LowBatteryActions";
      this.GB_LowBatteryActions.Size = new Size(322, 228);
      this.GB_LowBatteryActions.TabIndex = 0;
      this.GB_LowBatteryActions.TabStop = false;
      this.GB_LowBatteryActions.Text = "Low battery emergency actions";
      // LowBatteryOption_4
      this.LowBatteryOption_4.Location = new Point(6, 102);
      this.LowBatteryOption_4.Name = "LowBatteryOption_4";
      this.LowBatteryOption_4.Size = new Size(286, 38);
      this.LowBatteryOption_4.TabIndex = 12;
      this.LowBatteryOption_4.Text = "A combination of the above.";
      // LowBatteryOption_3
      this.LowBatteryOption_3.Location = new Point(6, 80);
      this.LowBatteryOption_3.Name = "LowBatteryOption_3";
      this.LowBatteryOption_3.Size = new Size(286, 21);
      this.LowBatteryOption_3.TabIndex = 11;
      this.LowBatteryOption_3.Text = "The 'Land' mode is activated.";
      // LowBatteryOption_2
      this.LowBatteryOption_2.Location = new Point(6, 49);
      this.LowBatteryOption_2.Name = "LowBatteryOption_2";
      this.LowBatteryOption_2.Size = new Size(286, 21);
      this.LowBatteryOption_2.TabIndex = 10;
      this.LowBatteryOption_2.Text = "The 'Return' mode is activated.";
      // LowBatteryOption_1
      this.LowBatteryOption_1.Checked = true;
      this.LowBatteryOption_1.Location = new Point(6, 19);
      this.LowBatteryOption_1.Name = "LowBatteryOption_1";
      this.LowBatteryOption_1.Size = new Size(286, 21);
      this.LowBatteryOption_1.TabIndex = 9;
      this.LowBatteryOption_1.TabStop = true;
      this.LowBatteryOption_1.Text = "Only display warning messages.";
      // TB_BatteryEmergency
      this.TB_BatteryEmergency.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_BatteryEmergency.BorderStyle = BorderStyle.FixedSingle;
      this.TB_BatteryEmergency.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_BatteryEmergency.Location = new Point(196, 200);
      this.TB_BatteryEmergency.Name = "TB_BatteryEmergency";
      this.TB_BatteryEmergency.Size = new Size(121, 20);
      this.TB_BatteryEmergency.TabIndex = 7;
      // TB_BatteryFailsafe
      this.TB_BatteryFailsafe.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_BatteryFailsafe.BorderStyle = BorderStyle.FixedSingle;
      this.TB_BatteryFailsafe.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_BatteryFailsafe.Location = new Point(196, 174);
      this.TB_BatteryFailsafe.Name = "TB_BatteryFailsafe";
      this.TB_BatteryFailsafe.Size = new Size(121, 20);
      this.TB_BatteryFailsafe.TabIndex = 6;
      // TB_BatteryWarn
      this.TB_BatteryWarn.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_BatteryWarn.BorderStyle = BorderStyle.FixedSingle;
      this.TB_BatteryWarn.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_BatteryWarn.Location = new Point(196, 148);
      this.TB_BatteryWarn.Name = "TB_BatteryWarn";
      this.TB_BatteryWarn.Size = new Size(121, 20);
      this.TB_BatteryWarn.TabIndex = 5;
      // BatteryEmergencyLabel
      this.BatteryEmergencyLabel.AutoSize = true;
      this.BatteryEmergencyLabel.ForeColor = Color.FromArgb(220, 220, 220);
      this.BatteryEmergencyLabel.Location = new Point(4, 202);
      this.BatteryEmergencyLabel.Name = "BatteryEmergencyLabel";
      this.BatteryEmergencyLabel.Size = new Size(134, 13);
      this.BatteryEmergencyLabel.TabIndex = 3;
      this.BatteryEmergencyLabel.Text = "Battery emergency level %:";
      // BatteryActionLabel
      this.BatteryActionLabel.AutoSize = true;
      this.BatteryActionLabel.ForeColor = Color.FromArgb(220, 220, 220);
      this.BatteryActionLabel.Location = new Point(4, 176);
      this.BatteryActionLabel.Name = "BatteryActionLabel";
      this.BatteryActionLabel.Size = new Size(111, 13);
      this.BatteryActionLabel.TabIndex = 2;
      this.BatteryActionLabel.Text = "Battery action level %:";
      // BatteryWarningLabel
      this.BatteryWarningLabel.AutoSize = true;
      this.BatteryWarningLabel.ForeColor = Color.FromArgb(220, 220, 220);
      this.BatteryWarningLabel.Location = new Point(4, 150);
      this.BatteryWarningLabel.Name = "BatteryWarningLabel";
      this.BatteryWarningLabel.Size = new Size(119, 13);
      this.BatteryWarningLabel.TabIndex = 1;
      this.BatteryWarningLabel.Text = "Battery warning level %:";
      // ToolTipIcon_3
      this.ToolTipIcon_3.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_3.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_3.Location = new Point(300, 19);
      this.ToolTipIcon_3.Margin = new Padding(2);
      this.ToolTipIcon_3.Name = "ToolTipIcon_3";
      this.ToolTipIcon_3.Size = new Size(16, 16);
      this.ToolTipIcon_3.TabIndex = 10;
      this.ToolTipIcon_3.TabStop = false;
      // ToolTipIcon_4
      this.ToolTipIcon_4.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_4.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_4.Location = new Point(300, 49);
      this.ToolTipIcon_4.Margin = new Padding(2);
      this.ToolTipIcon_4.Name = "ToolTipIcon_4";
      this.ToolTipIcon_4.Size = new Size(16, 16);
      this.ToolTipIcon_4.TabIndex = 11;
      this.ToolTipIcon_4.TabStop = false;
      // ToolTipIcon_6
      this.ToolTipIcon_6.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_6.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_6.Location = new Point(300, 114);
      this.ToolTipIcon_6.Margin = new Padding(2);
      this.ToolTipIcon_6.Name = "ToolTipIcon_6";
      this.ToolTipIcon_6.Size = new Size(16, 16);
      this.ToolTipIcon_6.TabIndex = 13;
      this.ToolTipIcon_6.TabStop = false;
      // ToolTipIcon_5
      this.ToolTipIcon_5.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_5.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_5.Location = new Point(300, 82);
      this.ToolTipIcon_5.Margin = new Padding(2);
      this.ToolTipIcon_5.Name = "ToolTipIcon_5";
      this.ToolTipIcon_5.Size = new Size(16, 16);
      this.ToolTipIcon_5.TabIndex = 12;
      this.ToolTipIcon_5.TabStop = false;
      // groupBox2
      this.groupBox2.Controls.Add((Control) this.RCLossOption_4);
      this.groupBox2.Controls.Add((Control) this.RCLossOption_3);
      this.groupBox2.Controls.Add((Control) this.RCLossOption_2);
      this.groupBox2.Controls.Add((Control) this.TB_RcLossTimeout);
      this.groupBox2.Controls.Add((Control) this.darkLabel6);
      this.groupBox2.Controls.Add((Control) this.RCLossOption_1);
      this.groupBox2.Controls.Add((Control) this.ToolTipIcon_7);
      this.groupBox2.Controls.Add((Control) this.ToolTipIcon_8);
      this.groupBox2.Controls.Add((Control) this.ToolTipIcon_10);
      this.groupBox2.Controls.Add((Control) this.ToolTipIcon_9);
      this.groupBox2.FlatStyle = FlatStyle.Flat;
      this.groupBox2.ForeColor = SystemColors.ControlLightLight;
      this.groupBox2.Location = new Point(13, 246);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new Size(322, 179);
      this.groupBox2.TabIndex = 1;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "RC loss action";
      // RCLossOption_4
      this.RCLossOption_4.Location = new Point(6, 102);
      this.RCLossOption_4.Name = "RCLossOption_4";
      this.RCLossOption_4.Size = new Size(286, 21);
      this.RCLossOption_4.TabIndex = 12;
      this.RCLossOption_4.Text = "The 'Land' mode is activated.";
      // RCLossOption_3
      this.RCLossOption_3.Location = new Point(6, 74);
      this.RCLossOption_3.Name = "RCLossOption_3";
      this.RCLossOption_3.Size = new Size(286, 21);
      this.RCLossOption_3.TabIndex = 11;
      this.RCLossOption_3.Text = "The 'Return' mode is activated.";
      // RCLossOption_2
      this.RCLossOption_2.Location = new Point(6, 46);
      this.RCLossOption_2.Name = "RCLossOption_2";
      this.RCLossOption_2.Size = new Size(286, 21);
      this.RCLossOption_2.TabIndex = 9;
      this.RCLossOption_2.TabStop = true;
      this.RCLossOption_2.Text = "Switch to 'Loiter' mode.";
      // TB_RcLossTimeout
      this.TB_RcLossTimeout.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_RcLossTimeout.BorderStyle = BorderStyle.FixedSingle;
      this.TB_RcLossTimeout.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_RcLossTimeout.Location = new Point(194, 132);
      this.TB_RcLossTimeout.Name = "TB_RcLossTimeout";
      this.TB_RcLossTimeout.Size = new Size(121, 20);
      this.TB_RcLossTimeout.TabIndex = 8;
      // darkLabel6
      this.darkLabel6.AutoSize = true;
      this.darkLabel6.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel6.Location = new Point(4, 133);
      this.darkLabel6.Name = "darkLabel6";
      this.darkLabel6.Size = new Size(105, 13);
      this.darkLabel6.TabIndex = 7;
      this.darkLabel6.Text = "RC Loss Timeout (s):";
      // RCLossOption_1
      this.RCLossOption_1.Checked = true;
      this.RCLossOption_1.Location = new Point(6, 19);
      this.RCLossOption_1.Name = "RCLossOption_1";
      this.RCLossOption_1.Size = new Size(286, 21);
      this.RCLossOption_1.TabIndex = 8;
      this.RCLossOption_1.TabStop = true;
      this.RCLossOption_1.Text = "No Action, the current Flight mode is not changed.";
      // ToolTipIcon_7
      this.ToolTipIcon_7.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_7.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_7.Location = new Point(298, 19);
      this.ToolTipIcon_7.Margin = new Padding(2);
      this.ToolTipIcon_7.Name = "ToolTipIcon_7";
      this.ToolTipIcon_7.Size = new Size(16, 16);
      this.ToolTipIcon_7.TabIndex = 14;
      this.ToolTipIcon_7.TabStop = false;
      // ToolTipIcon_8
      this.ToolTipIcon_8.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_8.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_8.Location = new Point(298, 46);
      this.ToolTipIcon_8.Margin = new Padding(2);
      this.ToolTipIcon_8.Name = "ToolTipIcon_8";
      this.ToolTipIcon_8.Size = new Size(16, 16);
      this.ToolTipIcon_8.TabIndex = 15;
      this.ToolTipIcon_8.TabStop = false;
      // ToolTipIcon_10
      this.ToolTipIcon_10.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_10.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_10.Location = new Point(298, 102);
      this.ToolTipIcon_10.Margin = new Padding(2);
      this.ToolTipIcon_10.Name = "ToolTipIcon_10";
      this.ToolTipIcon_10.Size = new Size(16, 16);
      this.ToolTipIcon_10.TabIndex = 17;
      this.ToolTipIcon_10.TabStop = false;
      // ToolTipIcon_9
      this.ToolTipIcon_9.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_9.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_9.Location = new Point(298, 74);
      this.ToolTipIcon_9.Margin = new Padding(2);
      this.ToolTipIcon_9.Name = "ToolTipIcon_9";
      this.ToolTipIcon_9.Size = new Size(16, 16);
      this.ToolTipIcon_9.TabIndex = 16;
      this.ToolTipIcon_9.TabStop = false;
      // groupBox3
      this.groupBox3.Controls.Add((Control) this.TB_TelemetryLostWarningTimeout);
      this.groupBox3.Controls.Add((Control) this.darkLabel2);
      this.groupBox3.Controls.Add((Control) this.TelemetryLossOption_4);
      this.groupBox3.Controls.Add((Control) this.TelemetryLossOption_3);
      this.groupBox3.Controls.Add((Control) this.TelemetryLossOption_2);
      this.groupBox3.Controls.Add((Control) this.TelemetryLossOption_1);
      this.groupBox3.Controls.Add((Control) this.ToolTipIcon_14);
      this.groupBox3.Controls.Add((Control) this.TB_DataLinkLossTimeout);
      this.groupBox3.Controls.Add((Control) this.ToolTipIcon_13);
      this.groupBox3.Controls.Add((Control) this.darkLabel7);
      this.groupBox3.Controls.Add((Control) this.ToolTipIcon_12);
      this.groupBox3.Controls.Add((Control) this.ToolTipIcon_11);
      this.groupBox3.FlatStyle = FlatStyle.Flat;
      this.groupBox3.ForeColor = SystemColors.ControlLightLight;
      this.groupBox3.Location = new Point(13, 431);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new Size(322, 190);
      this.groupBox3.TabIndex = 2;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Telemetry loss action";
      // TelemetryLossOption_4
      this.TelemetryLossOption_4.Location = new Point(6, 102);
      this.TelemetryLossOption_4.Name = "TelemetryLossOption_4";
      this.TelemetryLossOption_4.Size = new Size(286, 21);
      this.TelemetryLossOption_4.TabIndex = 16;
      this.TelemetryLossOption_4.Text = "The 'Land' mode is activated.";
      // TelemetryLossOption_3
      this.TelemetryLossOption_3.Location = new Point(6, 74);
      this.TelemetryLossOption_3.Name = "TelemetryLossOption_3";
      this.TelemetryLossOption_3.Size = new Size(286, 21);
      this.TelemetryLossOption_3.TabIndex = 15;
      this.TelemetryLossOption_3.Text = "The 'Return' mode is activated.";
      // TelemetryLossOption_2
      this.TelemetryLossOption_2.Location = new Point(6, 46);
      this.TelemetryLossOption_2.Name = "TelemetryLossOption_2";
      this.TelemetryLossOption_2.Size = new Size(286, 21);
      this.TelemetryLossOption_2.TabIndex = 14;
      this.TelemetryLossOption_2.TabStop = true;
      this.TelemetryLossOption_2.Text = "Switch to 'Loiter' mode.";
      // TelemetryLossOption_1
      this.TelemetryLossOption_1.Checked = true;
      this.TelemetryLossOption_1.Location = new Point(6, 19);
      this.TelemetryLossOption_1.Name = "TelemetryLossOption_1";
      this.TelemetryLossOption_1.Size = new Size(286, 21);
      this.TelemetryLossOption_1.TabIndex = 13;
      this.TelemetryLossOption_1.TabStop = true;
      this.TelemetryLossOption_1.Text = "No Action, the current Flight mode is not changed.";
      // ToolTipIcon_14
      this.ToolTipIcon_14.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_14.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_14.Location = new Point(298, 102);
      this.ToolTipIcon_14.Margin = new Padding(2);
      this.ToolTipIcon_14.Name = "ToolTipIcon_14";
      this.ToolTipIcon_14.Size = new Size(16, 16);
      this.ToolTipIcon_14.TabIndex = 21;
      this.ToolTipIcon_14.TabStop = false;
      // TB_DataLinkLossTimeout
      this.TB_DataLinkLossTimeout.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_DataLinkLossTimeout.BorderStyle = BorderStyle.FixedSingle;
      this.TB_DataLinkLossTimeout.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_DataLinkLossTimeout.Location = new Point(194, 132);
      this.TB_DataLinkLossTimeout.Name = "TB_DataLinkLossTimeout";
      this.TB_DataLinkLossTimeout.Size = new Size(121, 20);
      this.TB_DataLinkLossTimeout.TabIndex = 12;
      // ToolTipIcon_13
      this.ToolTipIcon_13.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_13.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_13.Location = new Point(298, 74);
      this.ToolTipIcon_13.Margin = new Padding(2);
      this.ToolTipIcon_13.Name = "ToolTipIcon_13";
      this.ToolTipIcon_13.Size = new Size(16, 16);
      this.ToolTipIcon_13.TabIndex = 20;
      this.ToolTipIcon_13.TabStop = false;
      // darkLabel7
      this.darkLabel7.AutoSize = true;
      this.darkLabel7.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel7.Location = new Point(4, 133);
      this.darkLabel7.Name = "darkLabel7";
      this.darkLabel7.Size = new Size(136, 13);
      this.darkLabel7.TabIndex = 11;
      this.darkLabel7.Text = "Data Link Loss Timeout (s):";
      // ToolTipIcon_12
      this.ToolTipIcon_12.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_12.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_12.Location = new Point(298, 46);
      this.ToolTipIcon_12.Margin = new Padding(2);
      this.ToolTipIcon_12.Name = "ToolTipIcon_12";
      this.ToolTipIcon_12.Size = new Size(16, 16);
      this.ToolTipIcon_12.TabIndex = 19;
      this.ToolTipIcon_12.TabStop = false;
      // ToolTipIcon_11
      this.ToolTipIcon_11.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_11.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_11.Location = new Point(298, 19);
      this.ToolTipIcon_11.Margin = new Padding(2);
      this.ToolTipIcon_11.Name = "ToolTipIcon_11";
      this.ToolTipIcon_11.Size = new Size(16, 16);
      this.ToolTipIcon_11.TabIndex = 18;
      this.ToolTipIcon_11.TabStop = false;
      // groupBox4
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_19);
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_20);
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_18);
      this.groupBox4.Controls.Add((Control) this.darkLabel5);
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_17);
      this.groupBox4.Controls.Add((Control) this.darkLabel1);
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_16);
      this.groupBox4.Controls.Add((Control) this.GeoBreachOption_4);
      this.groupBox4.Controls.Add((Control) this.ToolTipIcon_15);
      this.groupBox4.Controls.Add((Control) this.GeoBreachOption_3);
      this.groupBox4.Controls.Add((Control) this.GeoBreachOption_2);
      this.groupBox4.Controls.Add((Control) this.GeoBreachOption_1);
      this.groupBox4.Controls.Add((Control) this.TB_GeofenceAltitude);
      this.groupBox4.Controls.Add((Control) this.TB_GeofenceRadius);
      this.groupBox4.FlatStyle = FlatStyle.Flat;
      this.groupBox4.ForeColor = SystemColors.ControlLightLight;
      this.groupBox4.Location = new Point(341, 247);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new Size(322, 179);
      this.groupBox4.TabIndex = 3;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Geofence breach action";
      // ToolTipIcon_19
      this.ToolTipIcon_19.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_19.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_19.Location = new Point(300, 130);
      this.ToolTipIcon_19.Margin = new Padding(2);
      this.ToolTipIcon_19.Name = "ToolTipIcon_19";
      this.ToolTipIcon_19.Size = new Size(16, 16);
      this.ToolTipIcon_19.TabIndex = 27;
      this.ToolTipIcon_19.TabStop = false;
      // ToolTipIcon_20
      this.ToolTipIcon_20.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_20.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_20.Location = new Point(300, 155);
      this.ToolTipIcon_20.Margin = new Padding(2);
      this.ToolTipIcon_20.Name = "ToolTipIcon_20";
      this.ToolTipIcon_20.Size = new Size(16, 16);
      this.ToolTipIcon_20.TabIndex = 26;
      this.ToolTipIcon_20.TabStop = false;
      // ToolTipIcon_18
      this.ToolTipIcon_18.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_18.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_18.Location = new Point(300, 102);
      this.ToolTipIcon_18.Margin = new Padding(2);
      this.ToolTipIcon_18.Name = "ToolTipIcon_18";
      this.ToolTipIcon_18.Size = new Size(16, 16);
      this.ToolTipIcon_18.TabIndex = 25;
      this.ToolTipIcon_18.TabStop = false;
      // darkLabel5
      this.darkLabel5.AutoSize = true;
      this.darkLabel5.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel5.Location = new Point(4, 155);
      this.darkLabel5.Name = "darkLabel5";
      this.darkLabel5.Size = new Size(84, 13);
      this.darkLabel5.TabIndex = 22;
      this.darkLabel5.Text = "Max altitude (m):";
      // ToolTipIcon_17
      this.ToolTipIcon_17.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_17.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_17.Location = new Point(300, 74);
      this.ToolTipIcon_17.Margin = new Padding(2);
      this.ToolTipIcon_17.Name = "ToolTipIcon_17";
      this.ToolTipIcon_17.Size = new Size(16, 16);
      this.ToolTipIcon_17.TabIndex = 24;
      this.ToolTipIcon_17.TabStop = false;
      // darkLabel1
      this.darkLabel1.AutoSize = true;
      this.darkLabel1.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel1.Location = new Point(4, 130);
      this.darkLabel1.Name = "darkLabel1";
      this.darkLabel1.Size = new Size(78, 13);
      this.darkLabel1.TabIndex = 21;
      this.darkLabel1.Text = "Max radius (m):";
      // ToolTipIcon_16
      this.ToolTipIcon_16.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_16.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_16.Location = new Point(300, 46);
      this.ToolTipIcon_16.Margin = new Padding(2);
      this.ToolTipIcon_16.Name = "ToolTipIcon_16";
      this.ToolTipIcon_16.Size = new Size(16, 16);
      this.ToolTipIcon_16.TabIndex = 23;
      this.ToolTipIcon_16.TabStop = false;
      // GeoBreachOption_4
      this.GeoBreachOption_4.Location = new Point(6, 102);
      this.GeoBreachOption_4.Name = "GeoBreachOption_4";
      this.GeoBreachOption_4.Size = new Size(286, 21);
      this.GeoBreachOption_4.TabIndex = 20;
      this.GeoBreachOption_4.Text = "The 'Return' mode is activated.";
      // ToolTipIcon_15
      this.ToolTipIcon_15.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_15.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_15.Location = new Point(300, 19);
      this.ToolTipIcon_15.Margin = new Padding(2);
      this.ToolTipIcon_15.Name = "ToolTipIcon_15";
      this.ToolTipIcon_15.Size = new Size(16, 16);
      this.ToolTipIcon_15.TabIndex = 22;
      this.ToolTipIcon_15.TabStop = false;
      // GeoBreachOption_3
      this.GeoBreachOption_3.Location = new Point(6, 74);
      this.GeoBreachOption_3.Name = "GeoBreachOption_3";
      this.GeoBreachOption_3.Size = new Size(286, 21);
      this.GeoBreachOption_3.TabIndex = 19;
      this.GeoBreachOption_3.TabStop = true;
      this.GeoBreachOption_3.Text = "Switch to 'Loiter' mode.";
      // GeoBreachOption_2
      this.GeoBreachOption_2.Location = new Point(6, 46);
      this.GeoBreachOption_2.Name = "GeoBreachOption_2";
      this.GeoBreachOption_2.Size = new Size(286, 21);
      this.GeoBreachOption_2.TabIndex = 18;
      this.GeoBreachOption_2.Text = "Only display warning messages.";
      // GeoBreachOption_1
      this.GeoBreachOption_1.Checked = true;
      this.GeoBreachOption_1.Location = new Point(6, 19);
      this.GeoBreachOption_1.Name = "GeoBreachOption_1";
      this.GeoBreachOption_1.Size = new Size(286, 21);
      this.GeoBreachOption_1.TabIndex = 17;
      this.GeoBreachOption_1.TabStop = true;
      this.GeoBreachOption_1.Text = "No Action, the current Flight mode is not changed.";
      // TB_GeofenceAltitude
      this.TB_GeofenceAltitude.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_GeofenceAltitude.BorderStyle = BorderStyle.FixedSingle;
      this.TB_GeofenceAltitude.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_GeofenceAltitude.Location = new Point(196, 154);
      this.TB_GeofenceAltitude.Name = "TB_GeofenceAltitude";
      this.TB_GeofenceAltitude.Size = new Size(96, 20);
      this.TB_GeofenceAltitude.TabIndex = 14;
      // TB_GeofenceRadius
      this.TB_GeofenceRadius.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_GeofenceRadius.BorderStyle = BorderStyle.FixedSingle;
      this.TB_GeofenceRadius.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_GeofenceRadius.Location = new Point(196, 128);
      this.TB_GeofenceRadius.Name = "TB_GeofenceRadius";
      this.TB_GeofenceRadius.Size = new Size(96, 20);
      this.TB_GeofenceRadius.TabIndex = 13;
      // groupBox5
      this.groupBox5.Controls.Add((Control) this.ToolTipIcon_23);
      this.groupBox5.Controls.Add((Control) this.ToolTipIcon_22);
      this.groupBox5.Controls.Add((Control) this.RTL_Type3);
      this.groupBox5.Controls.Add((Control) this.RTL_Type2);
      this.groupBox5.Controls.Add((Control) this.RTL_Type1);
      this.groupBox5.Controls.Add((Control) this.RTL_Type0);
      this.groupBox5.Controls.Add((Control) this.TB_RTL_LoiterAltitude);
      this.groupBox5.Controls.Add((Control) this.darkLabel13);
      this.groupBox5.Controls.Add((Control) this.TB_RTL_Altitude);
      this.groupBox5.Controls.Add((Control) this.darkLabel10);
      this.groupBox5.Controls.Add((Control) this.ToolTipIcon_1);
      this.groupBox5.Controls.Add((Control) this.ToolTipIcon_2);
      this.groupBox5.FlatStyle = FlatStyle.Flat;
      this.groupBox5.ForeColor = SystemColors.ControlLightLight;
      this.groupBox5.Location = new Point(13, 13);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new Size(322, 227);
      this.groupBox5.TabIndex = 4;
      this.groupBox5.TabStop = false;
      this.groupBox5.Text = "Return home settings";
      // ToolTipIcon_23
      this.ToolTipIcon_23.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_23.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_23.Location = new Point(298, 108);
      this.ToolTipIcon_23.Margin = new Padding(2);
      this.ToolTipIcon_23.Name = "ToolTipIcon_23";
      this.ToolTipIcon_23.Size = new Size(15, 15);
      this.ToolTipIcon_23.TabIndex = 29;
      this.ToolTipIcon_23.TabStop = false;
      // ToolTipIcon_22
      this.ToolTipIcon_22.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_22.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_22.Location = new Point(298, 75);
      this.ToolTipIcon_22.Margin = new Padding(2);
      this.ToolTipIcon_22.Name = "ToolTipIcon_22";
      this.ToolTipIcon_22.Size = new Size(15, 15);
      this.ToolTipIcon_22.TabIndex = 28;
      this.ToolTipIcon_22.TabStop = false;
      // RTL_Type3
      this.RTL_Type3.Location = new Point(6, 108);
      this.RTL_Type3.Name = "RTL_Type3";
      this.RTL_Type3.Size = new Size(286, 32);
      this.RTL_Type3.TabIndex = 27;
      this.RTL_Type3.TabStop = true;
      this.RTL_Type3.Text = "Return via direct path to closest destination: home, start of mission landing patern or safe point";
      // RTL_Type2
      this.RTL_Type2.Location = new Point(6, 74);
      this.RTL_Type2.Name = "RTL_Type2";
      this.RTL_Type2.Size = new Size(286, 32);
      this.RTL_Type2.TabIndex = 26;
      this.RTL_Type2.TabStop = true;
      this.RTL_Type2.Text = "Return type uses the mission (if defined) to provide a safe return path";
      // RTL_Type1
      this.RTL_Type1.Location = new Point(6, 48);
      this.RTL_Type1.Name = "RTL_Type1";
      this.RTL_Type1.Size = new Size(286, 21);
      this.RTL_Type1.TabIndex = 25;
      this.RTL_Type1.TabStop = true;
      this.RTL_Type1.Text = "Return to a planned mission landing.";
      // RTL_Type0
      this.RTL_Type0.Checked = true;
      this.RTL_Type0.Location = new Point(6, 19);
      this.RTL_Type0.Name = "RTL_Type0";
      this.RTL_Type0.Size = new Size(286, 21);
      this.RTL_Type0.TabIndex = 24;
      this.RTL_Type0.TabStop = true;
      this.RTL_Type0.Text = "Return to arming position via direct path.";
      // TB_RTL_LoiterAltitude
      this.TB_RTL_LoiterAltitude.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_RTL_LoiterAltitude.BorderStyle = BorderStyle.FixedSingle;
      this.TB_RTL_LoiterAltitude.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_RTL_LoiterAltitude.Location = new Point(194, 174);
      this.TB_RTL_LoiterAltitude.Name = "TB_RTL_LoiterAltitude";
      this.TB_RTL_LoiterAltitude.Size = new Size(121, 20);
      this.TB_RTL_LoiterAltitude.TabIndex = 22;
      // darkLabel13
      this.darkLabel13.AutoSize = true;
      this.darkLabel13.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel13.Location = new Point(7, 176);
      this.darkLabel13.Name = "darkLabel13";
      this.darkLabel13.Size = new Size(91, 13);
      this.darkLabel13.TabIndex = 21;
      this.darkLabel13.Text = "Loiter Altitude (m):";
      // TB_RTL_Altitude
      this.TB_RTL_Altitude.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_RTL_Altitude.BorderStyle = BorderStyle.FixedSingle;
      this.TB_RTL_Altitude.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_RTL_Altitude.Location = new Point(194, 148);
      this.TB_RTL_Altitude.Name = "TB_RTL_Altitude";
      this.TB_RTL_Altitude.Size = new Size(121, 20);
      this.TB_RTL_Altitude.TabIndex = 14;
      // darkLabel10
      this.darkLabel10.AutoSize = true;
      this.darkLabel10.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel10.Location = new Point(7, 150);
      this.darkLabel10.Name = "darkLabel10";
      this.darkLabel10.Size = new Size(125, 13);
      this.darkLabel10.TabIndex = 13;
      this.darkLabel10.Text = "Return home altitude (m):";
      // ToolTipIcon_1
      this.ToolTipIcon_1.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_1.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_1.Location = new Point(298, 21);
      this.ToolTipIcon_1.Margin = new Padding(2);
      this.ToolTipIcon_1.Name = "ToolTipIcon_1";
      this.ToolTipIcon_1.Size = new Size(15, 15);
      this.ToolTipIcon_1.TabIndex = 8;
      this.ToolTipIcon_1.TabStop = false;
      // ToolTipIcon_2
      this.ToolTipIcon_2.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_2.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_2.Location = new Point(298, 48);
      this.ToolTipIcon_2.Margin = new Padding(2);
      this.ToolTipIcon_2.Name = "ToolTipIcon_2";
      this.ToolTipIcon_2.Size = new Size(15, 15);
      this.ToolTipIcon_2.TabIndex = 9;
      this.ToolTipIcon_2.TabStop = false;
      // BTN_Apply
      this.BTN_Apply.Location = new Point(3, 3);
      this.BTN_Apply.Name = "BTN_Apply";
      this.BTN_Apply.Padding = new Padding(5);
      this.BTN_Apply.Size = new Size(102, 27);
      this.BTN_Apply.TabIndex = 5;
      this.BTN_Apply.Text = "Apply Settings";
      this.BTN_Apply.Click += new EventHandler(this.BTN_Apply_Click);
      // darkButton2
      this.darkButton2.Location = new Point(111, 3);
      this.darkButton2.Name = "darkButton2";
      this.darkButton2.Padding = new Padding(5);
      this.darkButton2.Size = new Size(102, 27);
      this.darkButton2.TabIndex = 6;
      this.darkButton2.Text = "Close";
      this.darkButton2.Click += new EventHandler(this.darkButton2_Click);
      // uiToolTip
      this.uiToolTip.AutomaticDelay = 32767;
      this.uiToolTip.AutoPopDelay = 32767;
      this.uiToolTip.InitialDelay = 500;
      this.uiToolTip.ReshowDelay = 100;
      // panel1
      this.panel1.AutoScroll = true;
      this.panel1.AutoScrollMargin = new Size(20, 20);
      this.panel1.Controls.Add((Control) this.groupBox6);
      this.panel1.Controls.Add((Control) this.panel2);
      this.panel1.Controls.Add((Control) this.groupBox4);
      this.panel1.Controls.Add((Control) this.groupBox5);
      this.panel1.Controls.Add((Control) this.GB_LowBatteryActions);
      this.panel1.Controls.Add((Control) this.groupBox3);
      this.panel1.Controls.Add((Control) this.groupBox2);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(5, 5);
      this.panel1.Name = "panel1";
      this.panel1.Padding = new Padding(10);
      this.panel1.Size = new Size(816, 685);
      this.panel1.TabIndex = 7;
      // groupBox6
      this.groupBox6.Controls.Add((Control) this.ToolTipIcon_21);
      this.groupBox6.Controls.Add((Control) this.TB_CruiseAirspeed);
      this.groupBox6.Controls.Add((Control) this.darkLabel8);
      this.groupBox6.FlatStyle = FlatStyle.Flat;
      this.groupBox6.ForeColor = SystemColors.ControlLightLight;
      this.groupBox6.Location = new Point(341, 432);
      this.groupBox6.Name = "groupBox6";
      this.groupBox6.Size = new Size(322, 51);
      this.groupBox6.TabIndex = 5;
      this.groupBox6.TabStop = false;
      this.groupBox6.Text = "Default airspeed settings";
      // ToolTipIcon_21
      this.ToolTipIcon_21.BackgroundImage = (Image) Properties.Resources.questionMark;
      this.ToolTipIcon_21.BackgroundImageLayout = ImageLayout.Stretch;
      this.ToolTipIcon_21.Location = new Point(301, 22);
      this.ToolTipIcon_21.Margin = new Padding(2);
      this.ToolTipIcon_21.Name = "ToolTipIcon_21";
      this.ToolTipIcon_21.Size = new Size(16, 16);
      this.ToolTipIcon_21.TabIndex = 27;
      this.ToolTipIcon_21.TabStop = false;
      // TB_CruiseAirspeed
      this.TB_CruiseAirspeed.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_CruiseAirspeed.BorderStyle = BorderStyle.FixedSingle;
      this.TB_CruiseAirspeed.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_CruiseAirspeed.Location = new Point(196, 19);
      this.TB_CruiseAirspeed.Name = "TB_CruiseAirspeed";
      this.TB_CruiseAirspeed.Size = new Size(96, 20);
      this.TB_CruiseAirspeed.TabIndex = 24;
      // darkLabel8
      this.darkLabel8.AutoSize = true;
      this.darkLabel8.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel8.Location = new Point(6, 22);
      this.darkLabel8.Name = "darkLabel8";
      this.darkLabel8.Size = new Size(149, 13);
      this.darkLabel8.TabIndex = 23;
      this.darkLabel8.Text = "Mission cruise airspeed  (m/s):";
      // panel2
      this.panel2.Controls.Add((Control) this.darkButton2);
      this.panel2.Controls.Add((Control) this.BTN_Apply);
      this.panel2.Dock = DockStyle.Bottom;
      this.panel2.Location = new Point(10, 641);
      this.panel2.Name = "panel2";
      this.panel2.Size = new Size(796, 34);
      this.panel2.TabIndex = 0;
      // darkLabel2
      this.darkLabel2.AutoSize = true;
      this.darkLabel2.ForeColor = Color.FromArgb(220, 220, 220);
      this.darkLabel2.Location = new Point(4, 160);
      this.darkLabel2.Name = "darkLabel2";
      this.darkLabel2.Size = new Size(132, 13);
      this.darkLabel2.TabIndex = 22;
      this.darkLabel2.Text = "Show warning Timeout (s):";
      // TB_TelemetryLostWarningTimeout
      this.TB_TelemetryLostWarningTimeout.BackColor = Color.FromArgb(69, 73, 74);
      this.TB_TelemetryLostWarningTimeout.BorderStyle = BorderStyle.FixedSingle;
      this.TB_TelemetryLostWarningTimeout.ForeColor = Color.FromArgb(220, 220, 220);
      this.TB_TelemetryLostWarningTimeout.Location = new Point(194, 158);
      this.TB_TelemetryLostWarningTimeout.Name = "TB_TelemetryLostWarningTimeout";
      this.TB_TelemetryLostWarningTimeout.Size = new Size(121, 20);
      this.TB_TelemetryLostWarningTimeout.TabIndex = 23;
      // SafetyConfig
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoScroll = true;
      this.Controls.Add((Control) this.panel1);
      this.Name = "SafetyConfig";
      this.Padding = new Padding(5);
      this.Size = new Size(826, 695);
      this.Tag = (object) "SafetyConfigTool";
      this.GB_LowBatteryActions.ResumeLayout(false);
      this.GB_LowBatteryActions.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_3).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_4).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_6).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_5).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_7).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_8).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_10).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_9).EndInit();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_14).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_13).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_12).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_11).EndInit();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_19).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_20).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_18).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_17).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_16).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_15).EndInit();
      this.groupBox5.ResumeLayout(false);
      this.groupBox5.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_23).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_22).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_1).EndInit();
      ((ISupportInitialize) this.ToolTipIcon_2).EndInit();
      this.panel1.ResumeLayout(false);
      this.groupBox6.ResumeLayout(false);
      this.groupBox6.PerformLayout();
      ((ISupportInitialize) this.ToolTipIcon_21).EndInit();
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
