/*
 * Shows a single combo box for a VTOL transition item. A param 1 of 3 or 4 selects one of two
 * named modes, and any other value displays as unknown. Choosing an entry writes param 1 at once,
 * with no Apply row.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Localization;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_VtolTransitionMode
    {
        public static Control[] GenerateControls(int WaypointID, Utilities.Locationwp wp, ref LanguageProvider L)
        {
            List<Control> uiElements = new List<Control>();

            string curMode = "";
            if (wp.p1 == 3)
                curMode = L.GetResourceValue("Copter mode");
            else if (wp.p1 == 4)
                curMode = L.GetResourceValue("Airplane mode");
            else
                curMode = L.GetResourceValue("Unknown mode");

            SingleRowComboBox transitionModeRow = new SingleRowComboBox(L.GetResourceValue("Mode:"), curMode,
                new string[] { L.GetResourceValue("Copter mode"), L.GetResourceValue("Airplane mode") });

            transitionModeRow.OnValueChanged += (sender, e) => {
            // SelectedIndex + 3 maps index 0 to 3 and index 1 to 4, the inverse of the check that
            // picks the initial text.
            MainView.Mission.ModifyParam1(WaypointID, transitionModeRow.SelectedIndex + 3, false);
            };

            uiElements.Add(transitionModeRow);


            return uiElements.ToArray();
        }
    }
}
