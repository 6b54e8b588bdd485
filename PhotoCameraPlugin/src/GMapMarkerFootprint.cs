/*
 * Draws a map marker as a small dark gray dot with a brown outline, centered on the marker's
 * screen position.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Drawing;

namespace PhotoCameraPlugin
{
    public class GMapMarkerFootprint : GMapMarker
    {
        /// <summary>
        /// Circle diameter in pixels; zero turns drawing off.
        /// </summary>
        private readonly int m_wprad = 12;

        public GMapMarkerFootprint(PointLatLng p) : base(p)
        {
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            // Nothing is drawn until the overlay is attached to a map control.
            if (m_wprad == 0 || Overlay.Control == null)
                return;

            // Offsetting by half the diameter (6 for 12) centers the circle on LocalPosition.
            int radius = m_wprad / 2;

            g.FillEllipse(Brushes.DarkGray, LocalPosition.X - radius, LocalPosition.Y - radius, m_wprad, m_wprad);
            using (var pen = new Pen(Color.Brown, 1))
                g.DrawArc(pen, LocalPosition.X - radius, LocalPosition.Y - radius, m_wprad, m_wprad, 0, 360);
        }
    }
}
