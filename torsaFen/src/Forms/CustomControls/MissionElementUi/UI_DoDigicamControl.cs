/*
 * Builds the edit rows for a camera-control mission item: an action combo box plus three
 * radio-button panels, at most one of them visible. wp.p1 selects the action and wp.p2 carries its
 * setting. The combo box and the radio buttons write to the mission at once, with no Apply step.
 * Changing the action hides every panel, shows the one that belongs to the new choice and writes
 * that action's code into param 1. Each panel's radio pair writes param 2.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Localization;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoDigicamControl
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> c = new List<Control>();

            Panel recordingControlPanel = new Panel { Name = "recordingControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            RadioButton cb_rec_on = new RadioButton { Text = L.GetResourceValue("Record on."), Dock = DockStyle.Right, Checked = (wp.p2 == 1) };
            RadioButton cb_rec_off = new RadioButton { Text = L.GetResourceValue("Record off."), Dock = DockStyle.Right, Checked = (wp.p2 == 0) };

            // When the pair toggles, both buttons fire CheckedChanged. Both handlers read
            // cb_rec_on, so each switch writes the same value: 1 for on, 0 for off.
            cb_rec_on.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_rec_on.Checked) ? 1 : 0);
            cb_rec_off.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_rec_on.Checked) ? 1 : 0);

            recordingControlPanel.Controls.Add(cb_rec_on);
            recordingControlPanel.Controls.Add(cb_rec_off);

            Panel IrStatusControlPanel = new Panel { Name = "IrStatusControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            // Day mode is checked when p2 is 0 and IR mode when p2 is 1; any other p2 leaves both
            // unchecked.
            RadioButton cb_dayMode = new RadioButton { Text = L.GetResourceValue("Day mode."), Dock = DockStyle.Right, Checked = (wp.p2 == 0) };
            RadioButton cb_lrfMode = new RadioButton { Text = L.GetResourceValue("IR mode."), Dock = DockStyle.Right, Checked = (wp.p2 == 1) };

            // As with the recording pair, both handlers read cb_dayMode, writing 0 for day and 1
            // for IR.
            cb_dayMode.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_dayMode.Checked) ? 0 : 1);
            cb_lrfMode.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_dayMode.Checked) ? 0 : 1);

            IrStatusControlPanel.Controls.Add(cb_dayMode);
            IrStatusControlPanel.Controls.Add(cb_lrfMode);

            Panel ChangeCamModeControlPanel = new Panel { Name = "ChangeCamModeControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            // Pilot is checked for any nonzero p2 and Stow only for 0, so exactly one of the pair
            // starts checked. Pilot writes -35 into param 2 and Stow writes 0.
            RadioButton cb_pilotMode = new RadioButton { Text = L.GetResourceValue("Pilot"), Dock = DockStyle.Right, Checked = (wp.p2 != 0) };
            RadioButton cb_stowMode = new RadioButton { Text = L.GetResourceValue("Stow"), Dock = DockStyle.Right, Checked = (wp.p2 == 0) };

            cb_pilotMode.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_pilotMode.Checked) ? -35 : 0);
            cb_stowMode.CheckedChanged += (_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_pilotMode.Checked) ? -35 : 0);

            ChangeCamModeControlPanel.Controls.Add(cb_pilotMode);
            ChangeCamModeControlPanel.Controls.Add(cb_stowMode);

            // The index of each label is the actionType used below. The combo box matches
            // selections against these localized strings.
            string[] possibleActions = new string[]
            {
                L.GetResourceValue("Trigger camera"),
                L.GetResourceValue("Recording control"),
                L.GetResourceValue("IR status Day/Night"),
                L.GetResourceValue("Change camera mode")
            };

            int actionType = 0;
            // Maps the stored param 1 code to an action index: 0 gives Trigger camera, 2 Recording
            // control, 3 IR status and 26 Change camera mode. Any other code falls back to index 0
            // and leaves every panel hidden.
            switch (wp.p1)
            {
                case 0 :
                    actionType = 0;
                    break;

                case 2 :
                    actionType = 1;
                    recordingControlPanel.Visible = true;
                    break;


                case 3:
                    actionType = 2;
                    IrStatusControlPanel.Visible = true;
                    break;


                case 26:
                    actionType = 3;
                    ChangeCamModeControlPanel.Visible = true;
                    break;

                default:
                    actionType = 0;
                    break;
            }

            SingleRowComboBox ActionType = new SingleRowComboBox(L.GetResourceValue("Action:"),
                ((actionType >= 0) && (actionType < possibleActions.Length)) ? possibleActions[actionType] : L.GetResourceValue("Not Set"), possibleActions);

            // All three panels are hidden first, so only the panel for the new choice ends up
            // visible.
            ActionType.OnValueChanged += (_sender, _e) =>
            {
                recordingControlPanel.Visible = false;
                IrStatusControlPanel.Visible = false;
                ChangeCamModeControlPanel.Visible = false;
                switch (ActionType.SelectedValue)
                {
                    case string value when value.Equals(possibleActions[0]):
                        // Trigger camera replaces the item's position and then zeroes all four
                        // params, clearing whatever the previous action had stored.
                        MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(1,0,0), true, true);
                        MainView.Mission.ModifyParams(WaypointID, 0, 0, 0, 0);
                        break;

                    case string value when value.Equals(possibleActions[1]):
                        recordingControlPanel.Visible = true;
                        MainView.Mission.ModifyParam1(WaypointID, 2);
                        break;

                    case string value when value.Equals(possibleActions[2]):
                        IrStatusControlPanel.Visible = true;
                        MainView.Mission.ModifyParam1(WaypointID, 3);
                        break;

                    case string value when value.Equals(possibleActions[3]):
                        ChangeCamModeControlPanel.Visible = true;
                        MainView.Mission.ModifyParam1(WaypointID, 26);
                        break;

                    default:
                        break;
                }
            };

            //done
            c.Add(ChangeCamModeControlPanel);
            c.Add(IrStatusControlPanel);
            c.Add(recordingControlPanel);
            c.Add(ActionType);

            return c.ToArray();
        }
    }
}
