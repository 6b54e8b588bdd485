/*
 * Builds the settings rows for one corridor survey item and wires them to its CorridorMissionItem.
 * Editing a numeric row only reveals the Apply/Cancel strip. Apply copies the rows into cGrid,
 * converting distances from display units, and Cancel reloads the rows from cGrid. The preset
 * choice, grid mode, start-point swap, calibration and altitude-mode menu change cGrid at once.
 * Each change ends with cGrid.Update and MainView.Mission.ForceMissionUpdate for WaypointID. All
 * handlers capture cGrid and the rows in closures, so they act on the same objects for as long as
 * the controls live.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;

using torsaFen.MissionStorage;
using torsaFen.SeldaTra;

namespace torsaFen.Forms.CustomControls.MissionElementUi {
    public static class UI_CorridorGrid {
        /// <summary>
        /// Returns the rows as an array for the caller to add; L is only read here, to fetch
        /// localized strings.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, CorridorMissionItem cGrid, ref Localization.LanguageProvider L) {
            // This is needed to render all the controls for corridor grid element
            List<Control> ControlList = new List<Control>();

            #region build ui components

            // Shown only for a Lidar payload flown above the camera's maximum recommended height;
            // Apply and Cancel recompute the same test.
            SingleRowLabelBox altitudeWarningBox = new SingleRowLabelBox(L.GetResourceValue("Note: for the best results and to achieve a 3cm accuracy and precision, it is advised to plan your mission at a height of 50 meters."), null)
            {
                Visible = cGrid.Altitude > cGrid.Camera.maxRecomendedHeight && cGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar,
            };
            // Hidden at first and shown by any change to a numeric row; Apply and Cancel hide it
            // again.
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"), true, true)
            {
                Name = "ApplyButton",
                Visible = false,
            };

            // Elevation of the corridor grid mission element
            SingleRowTextBox corridorAltitude = new SingleRowTextBox(
                cGrid.frame == 3 ? L.GetResourceValue("Altitude Relative (m):") :
                cGrid.DoTerrainFollowing ? L.GetResourceValue("Over Terrain (m):") : L.GetResourceValue("Altitude Absolute (m):"),
                (float)cGrid.Altitude,
                20, float.MaxValue, 10, false);

            // Terrain following altitude range
            SingleRowTextBox surveyAltitudeRange = new SingleRowTextBox(
                L.GetResourceValue("Terrain Range (m):"),
                (float)cGrid.terrain_follow_alt_range_m,
                0, 100, 1, true);
            // A zero height hides the terrain range row while keeping it in the list. The row
            // takes the altitude row's height only while terrain following is on, and every
            // handler that changes the mode or applies values repeats this test.
            surveyAltitudeRange.Height = cGrid.DoTerrainFollowing ? corridorAltitude.Height : 0;
            

            // Mission Spacing
            string spacingText = L.GetResourceValue("Spacing") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):";
            // The stored spacing and the bounds 1, 100000 and 10 all pass through the same
            // converter, so the value and its bounds share the display unit. Apply turns the value
            // back with DistanceToApUnits. The trigger distance, width and turnaround rows follow
            // the same pattern.
            SingleRowTextBox corridorSpacingRow = new SingleRowTextBox(
                spacingText,
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10),
                true);

            corridorSpacingRow.Enabled = cGrid.isGrid;

            // Trigger distance
            string triggerDistanceText = L.GetResourceValue("Trigger distance") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):";
            SingleRowTextBox corridorTriggerDistanceRow = new SingleRowTextBox(
                triggerDistanceText,
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10),
                true);

            // Survey width
            string surveyWidthText = L.GetResourceValue("Width") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):";
            SingleRowTextBox corridorWidthRow = new SingleRowTextBox(
                surveyWidthText,
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Width),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10),
                true);

            // lane turnaround
            string turnAroundText = L.GetResourceValue("Turnaround") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):";
            // Unlike the other distance rows, turnaround passes 0 rather than 1 as its first
            // bound.
            SingleRowTextBox corridorTurnaroundRow = new SingleRowTextBox(
                turnAroundText,
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Overshoot),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(0),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10),
                true);

            // Camera Preset
            SingleRowComboBox cameraPreset = new SingleRowComboBox(L.GetResourceValue("Camera preset:"), cGrid.Camera.CameraPresetName.Length > 0 ? cGrid.Camera.CameraPresetName : L.GetResourceValue("Not Set"), CameraPreset.GetInstance().GetCameraPresets());
            // An empty preset name is shown as the localized Not Set placeholder; the choices come
            // from the CameraPreset instance.
            SingleRowTextBox corridorSidelap = new SingleRowTextBox(L.GetResourceValue("Sidelap %:"), cGrid.Camera.Sidelap, 1, 90, 1, true);
            SingleRowTextBox corridorOverlap = new SingleRowTextBox(L.GetResourceValue("Overlap %:"), cGrid.Camera.Overlap, 1, 90, 1, true);

            // Its box state is written to EnableCalibrationShapes as soon as it changes, not
            // through Apply.
            SingleRowCheckBox enableCalibration = new SingleRowCheckBox("Calibration: ", "Enabled", cGrid.EnableCalibrationShapes);


            // The grid mode row is built by hand with the same 27 px height, label position and
            // 110 px right-docked box as SingleRowCheckBox. This lines it up with the other rows
            // while keeping its CheckBox reachable for the handler below.
            Panel corridorTypeCheckbox = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };

            // Left-side label control
            corridorTypeCheckbox.Controls.Add(new Label
            {
                Text = L.GetResourceValue("Corridor type:"),
                AutoSize = true,
                Location = new System.Drawing.Point(6, 7)
            });

            // Right-side input control
            CheckBox corridorTypeCB = new CheckBox
            {
                Checked = cGrid.isGrid,
                Dock = DockStyle.Right,
                Width = 110,
                Text = L.GetResourceValue("Grid Mode"),
            };

            corridorTypeCheckbox.Controls.Add(corridorTypeCB);

            SingleRowButton swapStartPointButton = new SingleRowButton(L.GetResourceValue("Swap start point"), true);

            // Attached to the altitude row's label, this menu switches the altitude mode
            // immediately, without Apply. Each item sets DoTerrainFollowing and frame, pushes the
            // matching MAVLink frame to the waypoint, then relabels the altitude row and shows or
            // hides the terrain range row.
            ContextMenu locationTypeContextMenu = new ContextMenu();
            corridorAltitude.LabelContextMenu = locationTypeContextMenu;
            MenuItem absoluteAltitude = new MenuItem(L.GetResourceValue("Absolute"));
            MenuItem relativeAltitude = new MenuItem(L.GetResourceValue("Relative"));
            MenuItem terrainFollowing = new MenuItem(L.GetResourceValue("Terrain"));
            absoluteAltitude.Click += (s, e) =>
            {
                cGrid.DoTerrainFollowing = false;
                cGrid.frame = 0; // MAV_FRAME_GLOBAL
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavLinkNet.MavFrame.Global, false);
                // The label uses the same order of tests as the constructor call: frame 3 means
                // relative, otherwise the terrain flag chooses between over-terrain and absolute.
                corridorAltitude.LabelText = cGrid.frame == 3 ? "Altitude Relative (m):" :
                    cGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitudeRange.Height = cGrid.DoTerrainFollowing ? corridorAltitude.Height : 0;
            };
            relativeAltitude.Click += (s, e) =>
            {
                cGrid.DoTerrainFollowing = false;
                cGrid.frame = 3; // MAV_FRAME_GLOBAL_RELATIVE_ALT
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavLinkNet.MavFrame.GlobalRelativeAlt, false);
                corridorAltitude.LabelText = cGrid.frame == 3 ? "Altitude Relative (m):" :
                    cGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitudeRange.Height = cGrid.DoTerrainFollowing ? corridorAltitude.Height : 0;
            };
            terrainFollowing.Click += (s, e) =>
            {
                // Terrain following keeps the global frame 0, so only DoTerrainFollowing
                // distinguishes it from the absolute mode.
                cGrid.DoTerrainFollowing = true;
                cGrid.frame = 0; // MAV_FRAME_GLOBAL
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavLinkNet.MavFrame.Global, false);
                corridorAltitude.LabelText = cGrid.frame == 3 ? "Altitude Relative (m):" :
                    cGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitudeRange.Height = cGrid.DoTerrainFollowing ? corridorAltitude.Height : 0;
            };
            locationTypeContextMenu.MenuItems.AddRange(new MenuItem[]
            { absoluteAltitude , relativeAltitude, terrainFollowing});

            // Shows the rows that suit the payload. A photo camera gets trigger distance and
            // overlap and hides calibration, and a Lidar gets the reverse. Any other type also
            // falls to the Lidar layout, because cameraMode starts false. Sidelap stays visible
            // either way, and the int result is always 0.
            var toggler = new Func<PhotoCamera.PayloadType, int>((type) => {
                bool cameraMode = false;
                switch (type)
                {
                    case PhotoCamera.PayloadType.PhotoCamera:
                        cameraMode = true;
                        break;
                    case PhotoCamera.PayloadType.Lidar:
                        cameraMode = false;
                        break;
                }

                corridorTriggerDistanceRow.Visible = cameraMode;
                corridorOverlap.Visible = cameraMode;
                enableCalibration.Visible = !cameraMode;

                return 0;
            });
            // Runs once now so the starting layout matches the stored payload; the preset handler
            // runs it again.
            toggler.Invoke(cGrid.Camera.payloadType);

            // Editing a numeric row only reveals Apply; cGrid keeps its old values until Apply is
            // pressed.
            corridorAltitude.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorSpacingRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorTriggerDistanceRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorWidthRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorTurnaroundRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorSidelap.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            corridorOverlap.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyAltitudeRange.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            applyActionButton.OnApplyPressed += (sender, e) => {

                cGrid.Altitude = corridorAltitude.Value;
                cGrid.Width = MainView.UnitsConverter.DistanceToApUnits(corridorWidthRow.Value);
                cGrid.Overshoot = MainView.UnitsConverter.DistanceToApUnits(corridorTurnaroundRow.Value);
                cGrid.terrain_follow_alt_range_m = surveyAltitudeRange.Value;

                surveyAltitudeRange.Height = cGrid.DoTerrainFollowing ? corridorAltitude.Height : 0;

                // If the percentage rows still equal the camera's values but trigger distance or
                // spacing was edited, the distances lead: they are stored and the overlap and
                // sidelap rows are recomputed from them. If a percentage was edited, this block is
                // skipped and the typed percentages are kept.
                if (cGrid.Camera.Sidelap == (int)corridorSidelap.Value && cGrid.Camera.Overlap == (int)corridorOverlap.Value)
                {
                    if (corridorTriggerDistanceRow.Value != (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist) || corridorSpacingRow.Value != (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing))
                    {
                        // TrigDist must be stored before GetOverlap, which is passed
                        // cGrid.TrigDist; the same holds for Spacing and GetSidelap.
                        cGrid.TrigDist = MainView.UnitsConverter.DistanceToApUnits(corridorTriggerDistanceRow.Value);
                        corridorOverlap.Value = (int)cGrid.Camera.GetOverlap(cGrid.TrigDist, cGrid.GroundRes.GroundResHeight);
                        cGrid.Spacing = MainView.UnitsConverter.DistanceToApUnits(corridorSpacingRow.Value);
                        corridorSidelap.Value = (int)cGrid.Camera.GetSidelap(cGrid.Spacing, cGrid.GroundRes.GroundResWidth);
                    }
                } 
                // The percentages, whether edited or recomputed, reach the camera before
                // UpdateCameraSettings runs.
                cGrid.Camera.Sidelap = (int)corridorSidelap.Value;
                cGrid.Camera.Overlap = (int)corridorOverlap.Value;

                cGrid.UpdateCameraSettings();

                // The rows are then reloaded from Spacing and TrigDist as UpdateCameraSettings
                // left them.
                corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);

                // The item is updated before the mission is told to refresh it, and the immediate
                // handlers below keep the same order.
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                applyActionButton.Visible = false;

                // The altitude may have changed, so the Lidar height warning is tested again.
                altitudeWarningBox.Visible = cGrid.Altitude > cGrid.Camera.maxRecomendedHeight && cGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar;


            };
            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // Cancel drops every pending edit by reloading each numeric row from cGrid and
                // hiding the strip; cGrid itself is not changed.
                corridorAltitude.Value = (float)cGrid.Altitude;
                corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);
                corridorWidthRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Width);
                corridorTurnaroundRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Overshoot);
                corridorSidelap.Value = cGrid.Camera.Sidelap;
                corridorOverlap.Value = cGrid.Camera.Overlap;
                applyActionButton.Visible = false;
                altitudeWarningBox.Visible = cGrid.Altitude > cGrid.Camera.maxRecomendedHeight && cGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar;
                surveyAltitudeRange.Value = (float)cGrid.terrain_follow_alt_range_m;
            };
            cameraPreset.OnValueChanged += (sender, e) => {

                // SelectedValue is null until a pick, so the stored preset name is replaced only
                // by a real choice.
                if (cameraPreset.SelectedValue != null)
                    cGrid.Camera.CameraPresetName = cameraPreset.SelectedValue;
                // The payload type is read after the name is stored, so the row layout follows the
                // chosen preset.
                toggler.Invoke(cGrid.Camera.payloadType);
                // A photo camera keeps its altitude and gets spacing and trigger distance
                // recalculated. Any other payload first has its altitude set to the camera's
                // maximum recommended height, which no longer exceeds it.
                if(cGrid.Camera.payloadType == PhotoCamera.PayloadType.PhotoCamera)
                {
                    cGrid.UpdateCameraSettings();
                    corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                    corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);
                    cGrid.Update();
                }
                else
                {
                    cGrid.Altitude = cGrid.Camera.maxRecomendedHeight;
                    cGrid.UpdateCameraSettings();
                    corridorAltitude.Value = cGrid.Camera.maxRecomendedHeight;
                    corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                    cGrid.Update();
                }

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            // Grid mode is stored immediately, and the spacing row is enabled only while grid mode
            // is on.
            corridorTypeCB.CheckedChanged += (sender, e) => {
                cGrid.isGrid = (sender as CheckBox).Checked;
                corridorSpacingRow.Enabled = corridorTypeCB.Checked;
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            // Swapping the start point changes the item directly, without Apply.
            swapStartPointButton.OnPressed += (sender, e) => {
                cGrid.SwitchGridStartPoint();
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            enableCalibration.OnValueChanged += (sender, e) =>
            {
                cGrid.EnableCalibrationShapes = enableCalibration.IsChecked;
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            #endregion
            // Add evrything to the control list

            ControlList.Add(applyActionButton);
            // The list runs from the bottom of the panel upward. If the caller adds these in order
            // to a container where they dock to the top, the last one added is docked first, so
            // the altitude row ends up topmost and Apply at the bottom.
            ControlList.Add(corridorSidelap);
            ControlList.Add(corridorOverlap);
            ControlList.Add(cameraPreset);
            ControlList.Add(swapStartPointButton);
            ControlList.Add(enableCalibration);
            ControlList.Add(corridorTypeCheckbox);
            ControlList.Add(corridorTurnaroundRow);
            ControlList.Add(corridorWidthRow);
            ControlList.Add(corridorTriggerDistanceRow);
            ControlList.Add(corridorSpacingRow);
            ControlList.Add(altitudeWarningBox);
            ControlList.Add(surveyAltitudeRange);
            ControlList.Add(corridorAltitude);

            return ControlList.ToArray();
        }
    }
}
