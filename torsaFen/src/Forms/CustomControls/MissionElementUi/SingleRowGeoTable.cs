/*
 * A blank user control that has only its designer size; the constructor taking map points just
 * runs the parameterless one.
 */
using GMap.NET;
using System.Collections.Generic;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowGeoTable : UserControl
    {
        public SingleRowGeoTable()
        {
            InitializeComponent();
        }

        public SingleRowGeoTable(List<PointLatLng> bounds) : this()
        {
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowGeoTable
            // 
            Name = "SingleRowGeoTable";
            Size = new System.Drawing.Size(211, 98);
            ResumeLayout(false);
        }
    }
}
