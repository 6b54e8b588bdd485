/*
 * Draws a small filled orange-red dot centred on the marker's map position, and skips drawing
 * while the marker is not attached to a control.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    public class GMapMarkerFootprint : GMapMarker
    {
        readonly int m_wprad = 10;

        public GMapMarkerFootprint(PointLatLng p) : base(p)
        {

        }


        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (m_wprad == 0 || Overlay.Control == null)
                return;

            // Half the 10-pixel diameter shifts the bounding box so the dot is centred: 10 / 2 = 5
            // pixels each way.
            int drawRad = m_wprad / 2;
            g.FillEllipse(Brushes.OrangeRed, LocalPosition.X - drawRad, LocalPosition.Y - drawRad, m_wprad, m_wprad);
        }
    }
}
