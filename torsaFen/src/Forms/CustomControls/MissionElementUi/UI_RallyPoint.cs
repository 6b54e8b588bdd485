/*
 * Returns an empty control array, so a rally point item gets no edit rows and no Apply/Cancel row.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using Utilities;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_RallyPoint
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp, ref LanguageProvider L)
        {
            List<Control> controlsList = new List<Control>();

            return controlsList.ToArray();
        }
    }
}
