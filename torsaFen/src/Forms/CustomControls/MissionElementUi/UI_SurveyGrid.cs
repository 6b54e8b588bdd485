/*
 * Builds the property-panel rows for one survey-grid mission item and wires each row straight to
 * the SurveyMissionItem passed in. Editing a numeric row only reveals the shared Apply/Cancel row.
 * Apply copies the rows into sGrid, recomputes the camera-dependent figures, calls sGrid.Update
 * and then MainView.Mission.ForceMissionUpdate. Cancel reloads the rows from sGrid. Checkbox,
 * button, camera-preset and altitude-frame-menu changes skip Apply and write to sGrid or the
 * mission at once. Every handler is a closure over the local rows and sGrid, so the controls stay
 * bound to that one item.
 */
using Localization;
using torsaFen.MissionStorage;
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_SurveyGrid
    {
        /// <summary>
        /// WaypointID names the item inside MainView.Mission; it is passed to the frame change and
        /// to every forced mission update. L is used only to look up display text.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, SurveyMissionItem sGrid, ref LanguageProvider L)
        {
            List<Control> uiElements = new List<Control>();

            // These three rows are read-only text. They are refreshed from sGrid.GroundRes after
            // each Apply and each preset change, formatted to two or one decimal places, e.g.
            // 2.456 becomes "2.46".
            SingleRowTable groundSampling = new SingleRowTable(L.GetResourceValue("Ground Sampling(cm/pix):"), sGrid.GroundRes.GSD_CM.ToString("0.00"));
            SingleRowTable groundResWidth = new SingleRowTable(L.GetResourceValue("GroundRes Width(m):"), sGrid.GroundRes.GroundResWidth.ToString("0.0"));
            SingleRowTable groundResHeight = new SingleRowTable(L.GetResourceValue("GroundRes Height(m):"), sGrid.GroundRes.GroundResHeight.ToString("0.0"));

            // The warning shows only for a Lidar payload planned above the camera's
            // maxRecomendedHeight, e.g. a maximum of 50 and an altitude of 80 shows it. Apply and
            // Cancel repeat the same test.
            SingleRowLabelBox altitudeWarningBox = new SingleRowLabelBox(L.GetResourceValue("Note: for the best results and to achieve a 3cm accuracy and precision, it is advised to plan your mission at a height of 50 meters."), null)
            {
                Visible = sGrid.Altitude > sGrid.Camera.maxRecomendedHeight
                && sGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar,
            };


            // One Apply/Cancel row serves every numeric row. It starts hidden, any numeric edit
            // shows it, and both of its buttons hide it again (except the early returns in Apply).
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"))
            {
                Name = "ApplyButton",
                Visible = false
            };

            // The label is picked by precedence: the relative frame wins, then terrain following,
            // otherwise absolute. The minimum is 20. Apply requires the value to be strictly below
            // MaxValue.
            SingleRowTextBox surveyAltitude = new SingleRowTextBox(

                    sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? L.GetResourceValue("Altitude Relative (m):") :
                    sGrid.DoTerrainFollowing ? L.GetResourceValue("Over Terrain (m):") :
                    L.GetResourceValue("Altitude Absolute (m):"),
                    (float)sGrid.Altitude,
                    20f, float.MaxValue, 10f, false);

            SingleRowTextBox surveyAltitude2 = new SingleRowTextBox(

                    sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? L.GetResourceValue("Altitude2 Relative (m):") :
                    sGrid.DoTerrainFollowing ? L.GetResourceValue("Over Terrain2 (m):") :
                    L.GetResourceValue("Altitude2 Absolute (m):"),
                    (float)sGrid.Altitude2,
                    20f, float.MaxValue, 10f, false);
            // The second altitude is collapsed to zero height rather than hidden unless cross
            // pattern is on. The cross-pattern checkbox handler applies the same rule.
            surveyAltitude2.Height = sGrid.DoCrosspattern ? surveyAltitude.Height : 0;

            // The terrain range is limited to 0..100 and collapsed unless terrain following is on.
            // The altitude-frame menu items re-evaluate this.
            SingleRowTextBox surveyAltitudeRange = new SingleRowTextBox(L.GetResourceValue("Terrain Range (m):"), (float)sGrid.terrain_follow_alt_range_m, 0, 100, 1, true);
            surveyAltitudeRange.Height = sGrid.DoTerrainFollowing ? surveyAltitude.Height : 0;

            // The angle is limited to 0..359 degrees.
            SingleRowTextBox surveyAngleRow = new SingleRowTextBox(L.GetResourceValue("Angle (deg):"), (float)sGrid.Angle, 0f, 359f, 10f, false);

            // The value and both limits pass through DistanceToDisplayUnits, so the bounds (5 to
            // 100000 in autopilot units) stay consistent with the unit shown. Apply converts back
            // with DistanceToApUnits.
            SingleRowTextBox surveySpacingRow = new SingleRowTextBox(L.GetResourceValue("Spacing") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(5),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);

            SingleRowTextBox surveyTriggerDistanceRow = new SingleRowTextBox(L.GetResourceValue("Trigger distance") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);

            SingleRowTextBox surveyTurnaroundDistanceRow = new SingleRowTextBox(L.GetResourceValue("Turnaround") + " (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Overshoot),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);

            // Lane separation is limited to 0..30 and truncated to int when applied.
            SingleRowTextBox surveySeparationRow = new SingleRowTextBox(L.GetResourceValue("Lane separation:"), sGrid.LaneSeparation, 0, 30, 1, true);

            // An empty preset name displays the localized "Not Set". The choices come from the
            // CameraPreset singleton.
            SingleRowComboBox cameraPreset = new SingleRowComboBox(L.GetResourceValue("Camera preset:"), sGrid.Camera.CameraPresetName.Length > 0 ? sGrid.Camera.CameraPresetName : L.GetResourceValue("Not Set"), SeldaTra.CameraPreset.GetInstance().GetCameraPresets());


            SingleRowTextBox surveySidelap = new SingleRowTextBox(L.GetResourceValue("Sidelap %:"), (float)sGrid.Camera.Sidelap, 0, 99, 1, true);
            SingleRowTextBox surveyOverlap = new SingleRowTextBox(L.GetResourceValue("Overlap %:"), (float)sGrid.Camera.Overlap, 0, 99, 1, true);
            SingleRowCheckBox enableCalibration = new SingleRowCheckBox("Calibration: ", "Enabled", sGrid.EnableCalibrationShapes);
            SingleRowButton startPointSwitch = new SingleRowButton(L.GetResourceValue("Swap start point"));
            SingleRowCheckBox footprintDrawRow = new SingleRowCheckBox(L.GetResourceValue("Helper:"), L.GetResourceValue("Draw footprints"), sGrid.CalculateFootPrints);

            SingleRowCheckBox doCrossFlight = new SingleRowCheckBox(L.GetResourceValue("Cross pattern:"), L.GetResourceValue("Enable"), sGrid.DoCrosspattern);

            // A single menu is shared by both altitude labels, so choosing a frame on either one
            // relabels both rows together.
            ContextMenu menu = new ContextMenu();
            surveyAltitude.LabelContextMenu = menu;
            surveyAltitude2.LabelContextMenu = menu;

            MenuItem armAbsolute = new MenuItem(L.GetResourceValue("Absolute"));
            MenuItem armRelative = new MenuItem(L.GetResourceValue("Relative"));
            MenuItem armTerrain = new MenuItem(L.GetResourceValue("Terrain"));
            // Absolute clears terrain following and uses the Global frame. The mission is told
            // through ModifyWaypointFrame, and the labels and the range row are then recomputed
            // from the new state.
            armAbsolute.Click += (s, e) =>
            {
                sGrid.DoTerrainFollowing = false;
                sGrid.frame = (int)MavFrame.Global;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavFrame.Global, false);

                surveyAltitude.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitude2.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude2 Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):";
                surveyAltitudeRange.Height = sGrid.DoTerrainFollowing ? surveyAltitude.Height : 0;
            };
            armRelative.Click += (s, e) =>
            {
                sGrid.DoTerrainFollowing = false;
                sGrid.frame = (int)MavFrame.GlobalRelativeAlt;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavFrame.GlobalRelativeAlt, false);

                surveyAltitude.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitude2.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude2 Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):";
                surveyAltitudeRange.Height = sGrid.DoTerrainFollowing ? surveyAltitude.Height : 0;
            };
            // Terrain keeps the Global frame but sets DoTerrainFollowing. The label chain
            // therefore falls through to "Over Terrain", and the range row grows to the altitude
            // row's height.
            armTerrain.Click += (s, e) =>
            {
                sGrid.DoTerrainFollowing = true;
                sGrid.frame = (int)MavFrame.Global;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MavFrame.Global, false);
                surveyAltitude.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):";
                surveyAltitude2.LabelText = sGrid.frame == (int)MavFrame.GlobalRelativeAlt ? "Altitude2 Relative (m):" : sGrid.DoTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):";
                surveyAltitudeRange.Height = sGrid.DoTerrainFollowing ? surveyAltitude.Height : 0;
            };

            menu.MenuItems.AddRange(new MenuItem[] { armAbsolute, armRelative, armTerrain });

            // The Func always returns 0 and is used only for its side effects. PhotoCamera gives
            // true; Lidar and any other payload give false. The calibration row is shown only when
            // the others are hidden. Width, sidelap and spacing are not touched here.
            Func<PhotoCamera.PayloadType, int> toggler = (PhotoCamera.PayloadType type) =>
            {
                bool photoCamActive = false;
                switch (type)
                {
                    case PhotoCamera.PayloadType.PhotoCamera:
                        photoCamActive = true;
                        break;
                    case PhotoCamera.PayloadType.Lidar:
                        photoCamActive = false;
                        break;
                }
                surveyTriggerDistanceRow.Visible = photoCamActive;
                doCrossFlight.Visible = photoCamActive;
                footprintDrawRow.Visible = photoCamActive;

                surveyOverlap.Visible = photoCamActive;
                enableCalibration.Visible = !photoCamActive;
                groundResHeight.Visible = photoCamActive;
                groundSampling.Visible = photoCamActive;
                return 0;
            };
            // Runs once at build time so that the initial visibility matches the current payload.
            toggler(sGrid.Camera.payloadType);

            // Numeric edits only reveal Apply; nothing reaches sGrid until Apply is pressed.
            surveyAltitude.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyAltitude2.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyAngleRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyAltitudeRange.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveySpacingRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyTriggerDistanceRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyTurnaroundDistanceRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveySeparationRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveySidelap.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            surveyOverlap.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // The range test includes the minimum and excludes the maximum. An out-of-range
                // altitude returns at once, leaving the Apply row visible and the later fields
                // unwritten. If only Altitude2 fails, Altitude has already been stored.
                if (surveyAltitude.Value >= surveyAltitude.MinValue && surveyAltitude.Value < surveyAltitude.MaxValue)
                    sGrid.Altitude = surveyAltitude.Value;
                else
                    return;

                if (surveyAltitude2.Value >= surveyAltitude2.MinValue && surveyAltitude2.Value < surveyAltitude2.MaxValue)
                    sGrid.Altitude2 = surveyAltitude2.Value;
                else
                    return;

                sGrid.Angle = surveyAngleRow.Value;

                sGrid.terrain_follow_alt_range_m = surveyAltitudeRange.Value;


                // The turnaround distance is converted back to autopilot units before it is
                // stored.
                sGrid.Overshoot = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTurnaroundDistanceRow.Value);
                sGrid.LaneSeparation = (int)surveySeparationRow.Value;

                // Directly edited distances count only when both percentages are unchanged
                // (compared after int truncation). Example: the camera holds sidelap 60 and
                // overlap 75, the rows show 60 and 75, and spacing is 25 against a stored 20, so
                // the branch runs and both percentages are re-derived. If a percentage was also
                // edited, the percentages win.
                if (sGrid.Camera.Sidelap == (int)surveySidelap.Value && sGrid.Camera.Overlap == (int)surveyOverlap.Value)
                    if (surveyTriggerDistanceRow.Value != (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist) || surveySpacingRow.Value != (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing))
                    {
                        // TrigDist is stored before GetOverlap so that the overlap is derived from
                        // the new distance. Writing the overlap row lets the assignment after this
                        // branch store the derived percentage. Sidelap follows the same pattern
                        // from Spacing and the ground width.
                        sGrid.TrigDist = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTriggerDistanceRow.Value);

                        surveyOverlap.Value = (int)sGrid.Camera.GetOverlap(sGrid.TrigDist, sGrid.GroundRes.GroundResHeight);
                        sGrid.Spacing = (float)MainView.UnitsConverter.DistanceToApUnits(surveySpacingRow.Value);

                        surveySidelap.Value = (int)sGrid.Camera.GetSidelap(sGrid.Spacing, sGrid.GroundRes.GroundResWidth);
                    }

                // The percentages are stored whichever path was taken. UpdateCameraSettings then
                // runs on them, and the ground rows are refreshed afterwards.
                sGrid.Camera.Sidelap = (int)surveySidelap.Value;
                sGrid.Camera.Overlap = (int)surveyOverlap.Value;

                sGrid.UpdateCameraSettings();

                groundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                groundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                groundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");

                // A positive overlap means the row shows sGrid.TrigDist as it stands after
                // UpdateCameraSettings. A zero overlap keeps the row's value as a manual trigger
                // distance, e.g. overlap 0 with a row of 30 gives TrigDist =
                // DistanceToApUnits(30). Sidelap and Spacing follow the same rule.
                if (sGrid.Camera.Overlap > 0)
                    surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                else
                    sGrid.TrigDist = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTriggerDistanceRow.Value);

                if (sGrid.Camera.Sidelap > 0)
                    surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                else
                    sGrid.Spacing = (float)MainView.UnitsConverter.DistanceToApUnits(surveySpacingRow.Value);

                // Update runs before ForceMissionUpdate, so the mission is refreshed from the
                // regenerated grid.
                sGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                applyActionButton.Visible = false;
                altitudeWarningBox.Visible = sGrid.Altitude > sGrid.Camera.maxRecomendedHeight
                    && sGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar;
            };

            // Apply is the only path that writes these values, so reloading every row from sGrid
            // discards the pending edits.
            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                surveyAltitude.Value = (float)sGrid.Altitude;
                surveyAltitudeRange.Value = (float)sGrid.terrain_follow_alt_range_m;
                surveyAltitude2.Value = (float)sGrid.Altitude2;
                surveyAngleRow.Value = (float)sGrid.Angle;
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                surveyTurnaroundDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Overshoot);
                surveySeparationRow.Value = sGrid.LaneSeparation;
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                surveySidelap.Value = sGrid.Camera.Sidelap;
                surveyOverlap.Value = sGrid.Camera.Overlap;
                applyActionButton.Visible = false;
                altitudeWarningBox.Visible = sGrid.Altitude > sGrid.Camera.maxRecomendedHeight
                    && sGrid.Camera.payloadType == PhotoCamera.PayloadType.Lidar;
            };

            cameraPreset.OnValueChanged += (sender, e) =>
            {
                // The name is set only when a value is selected. The toggler then reads
                // payloadType back from the camera, so row visibility follows the resulting
                // payload type.
                if (cameraPreset.SelectedValue != null)
                    sGrid.Camera.CameraPresetName = cameraPreset.SelectedValue;

                toggler(sGrid.Camera.payloadType);

                // The photo branch copies the current checkbox states into sGrid, recomputes the
                // camera figures, and refreshes the ground, spacing and trigger rows before
                // regenerating.
                if (sGrid.Camera.payloadType == PhotoCamera.PayloadType.PhotoCamera)
                {
                    sGrid.CalculateFootPrints = footprintDrawRow.IsChecked;
                    sGrid.DoCrosspattern = doCrossFlight.IsChecked;

                    sGrid.UpdateCameraSettings();

                    groundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                    groundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                    groundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");

                    surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                    surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);

                    sGrid.Update();
                    MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                }
                else
                {
                    // Any non-photo payload forces the altitude to maxRecomendedHeight and clears
                    // cross pattern and footprints before the recompute. The altitude row is set
                    // to match. The trigger row is left alone because the toggler has hidden it.
                    sGrid.Altitude = sGrid.Camera.maxRecomendedHeight;
                    sGrid.DoCrosspattern = false; //cross pattern is not supported now by lidars
                    sGrid.CalculateFootPrints = false;
                    sGrid.UpdateCameraSettings();
                    surveyAltitude.Value = sGrid.Camera.maxRecomendedHeight;

                    groundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                    groundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                    groundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");

                    surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                    sGrid.Update();
                    MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                }

            };

            // Swapping the start point, toggling footprints, calibration or cross pattern all take
            // effect immediately, each followed by Update and a forced mission update.
            startPointSwitch.OnPressed += (sender, e) =>
            {
                sGrid.SwitchGridStartPoint();
                sGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };

            footprintDrawRow.OnValueChanged += (sender, e) =>
            {
                sGrid.CalculateFootPrints = footprintDrawRow.IsChecked;
                sGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };

            enableCalibration.OnValueChanged += (sender, e) =>
            {
                sGrid.EnableCalibrationShapes = enableCalibration.IsChecked;
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };

            doCrossFlight.OnValueChanged += (sender, e) =>
            {
                sGrid.DoCrosspattern = doCrossFlight.IsChecked;
                // Turning cross pattern on grows the second altitude row to the first's height;
                // turning it off collapses it to zero.
                surveyAltitude2.Height = sGrid.DoCrosspattern ? surveyAltitude.Height : 0;

                sGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };

            // The returned order puts the ground rows and the Apply row first and the altitude row
            // last, as the other generators here also end with the altitude controls.
            uiElements.Add(groundSampling);
            uiElements.Add(groundResWidth);
            uiElements.Add(groundResHeight);

            uiElements.Add(applyActionButton);

            uiElements.Add(surveySidelap);
            uiElements.Add(surveyOverlap);
            uiElements.Add(cameraPreset);
            uiElements.Add(enableCalibration);
            uiElements.Add(footprintDrawRow);
            uiElements.Add(doCrossFlight);
            uiElements.Add(startPointSwitch);
            uiElements.Add(surveySeparationRow);
            uiElements.Add(surveyTurnaroundDistanceRow);
            uiElements.Add(surveyTriggerDistanceRow);
            uiElements.Add(surveySpacingRow);
            uiElements.Add(surveyAngleRow);
            uiElements.Add(altitudeWarningBox);
            uiElements.Add(surveyAltitudeRange);
            uiElements.Add(surveyAltitude2);
            uiElements.Add(surveyAltitude);

            return uiElements.ToArray();
        }
    }
}
