/*
 * Builds a generic editor for a mission item that has no dedicated panel: four raw parameters,
 * latitude, longitude and the shared altitude rows. Edits only reveal the Apply/Cancel row. Apply
 * sends the parameters through ModifyParams and the position through ModifyPosition, and Cancel
 * reloads every row from wp.
 */
using Localization;
using Utilities;
using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.MissionStorage;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_UnknownCommand
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> uiElements = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel(L.GetResourceValue("Apply"), L.GetResourceValue("Cancel"))
            {
                Name = "ApplyButton",
                Visible = false
            };

            // The altitude control receives a one-element ID array and a callback that reveals
            // Apply. Its last control is taken as the altitude row; the as-cast yields null if
            // that control is not a SingleRowTextBox.
            Control[] SRAC = SingleRowAltitudeControl.GenerateControls(new[] { (int)WaypointID }, wp, () => applyActionButton.Visible = true, ref L);
            SingleRowTextBox altitudeRow = SRAC[SRAC.Length - 1] as SingleRowTextBox;

            // Coordinates and parameters accept the whole float range, and the values from wp are
            // narrowed to float for display.
            SingleRowTextBox latitudeRow = new SingleRowTextBox(L.GetResourceValue("Latitude:"), (float)wp.lat, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox longitudeRow = new SingleRowTextBox(L.GetResourceValue("Longitude:"), (float)wp.lng, float.MinValue, float.MaxValue, 1f, false);


            SingleRowTextBox holdParam1Row = new SingleRowTextBox(L.GetResourceValue("Parameter 1:"), (float)wp.p1, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox holdParam2Row = new SingleRowTextBox(L.GetResourceValue("Parameter 2:"), (float)wp.p2, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox holdParam3Row = new SingleRowTextBox(L.GetResourceValue("Parameter 3:"), (float)wp.p3, float.MinValue, float.MaxValue, 1f, false);
            SingleRowTextBox holdParam4Row = new SingleRowTextBox(L.GetResourceValue("Parameter 4:"), (float)wp.p4, float.MinValue, float.MaxValue, 1f, false);


            holdParam1Row.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            holdParam2Row.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            holdParam3Row.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            holdParam4Row.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            latitudeRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;
            longitudeRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // The parameters are written first. The three rows are then widened back to double
                // to build the position passed to ModifyPosition.
                MainView.Mission.ModifyParams(WaypointID, holdParam1Row.Value, holdParam2Row.Value, holdParam3Row.Value, holdParam4Row.Value, true);
                PointLatLngAlt p = new PointLatLngAlt((double)latitudeRow.Value, (double)longitudeRow.Value, (double)altitudeRow.Value);
                MainView.Mission.ModifyPosition(p);
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // Every row, including the altitude row taken from SRAC, is reset from wp, which
                // discards unsaved edits.
                altitudeRow.Value = wp.alt;
                latitudeRow.Value = (float)wp.lat;
                longitudeRow.Value = (float)wp.lng;

                holdParam1Row.Value = wp.p1;
                holdParam2Row.Value = wp.p2;
                holdParam3Row.Value = wp.p3;
                holdParam4Row.Value = wp.p4;

                applyActionButton.Visible = false;
            };

            // The Apply row comes first and the altitude controls last, which keeps the altitude
            // row at the index read above.
            uiElements.Add(applyActionButton);
            uiElements.Add(holdParam4Row);
            uiElements.Add(holdParam3Row);
            uiElements.Add(holdParam2Row);
            uiElements.Add(holdParam1Row);
            uiElements.Add(longitudeRow);
            uiElements.Add(latitudeRow);
            uiElements.AddRange(SRAC);

            return uiElements.ToArray();
        }
    }
}
