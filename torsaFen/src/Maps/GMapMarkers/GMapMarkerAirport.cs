/*
 * Draws a fixed-radius circle around an airport location on a GMap.NET map. The constructor picks
 * a radius in metres from the coordinate and gives the marker a 50×50 box that ignores hit tests
 * and never shows a tooltip. Each render converts that radius to pixels from the current view's
 * scale and draws a red outline with a faint red fill.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerAirport : GMapMarker
    {
        public GMapMarker InnerMarker;

        readonly int m_wprad;

        public GMapMarkerAirport(PointLatLng p) : base(p)
        {
            // Radius in metres: 5559 for points south of latitude −10 with longitude between 109
            // and 180, otherwise 9000.
            m_wprad = 9000;

            if (p.Lng < -25)
                m_wprad = 9000;

            if (p.Lat < -10 && p.Lng > 109 && p.Lng < 180)
                m_wprad = 5559; // Australia

            Size = new Size(50, 50);

            Offset = new Point(-Size.Width / 2, -Size.Height / 2);

            IsHitTestVisible = false;

            ToolTipMode = MarkerTooltipMode.Never;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if ( m_wprad == 0 || Overlay.Control == null)
                return;

            // Ground distance across the control's full width, times 1000 to turn the projection's
            // kilometres into metres.
            double meterPerPixels = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                                                                           Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
            double meterPerPixelsH = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                                                                           Overlay.Control.FromLocalToLatLng(Overlay.Control.Height, 0)) * 1000.0;


            // Pixels per metre. Example: a 1000 px wide view spanning 50,000 m gives 0.02, so a
            // 9000 m radius becomes a 360 px diameter below.
            double pixelRadius = Overlay.Control.Width / meterPerPixels;
            double pixelRadiusH = Overlay.Control.Height / meterPerPixelsH;

            var tpix = new GPoint((int)((LocalPosition.X) - pixelRadius*m_wprad*2), (long)(LocalPosition.Y));

           
            // Subtracting the (−25, −25) Offset and half the diameter places the circle's bounding
            // box so the circle centres on the middle of the 50×50 marker box.
            int rec_x = LocalPosition.X - Offset.X - (int)(Math.Abs(tpix.X - LocalPosition.X) / 2);
            int rec_y = LocalPosition.Y - Offset.Y - (int)Math.Abs(tpix.X - LocalPosition.X) / 2;

            int sp = (int)Math.Abs(tpix.X - LocalPosition.X);

            int sv = (int)Math.Abs(tpix.X - LocalPosition.X);

            // Nothing is drawn at zoom 3 or below, when the diameter truncates to zero, or when it
            // is very large.
            if (sp > 0 && sp < 200000000 && Overlay.Control.Zoom > 3) {
                using (var pen = new Pen(Color.Red, 1))
                    g.DrawEllipse(pen, rec_x, rec_y, sp, sv);
                using (var brush = new SolidBrush(Color.FromArgb(25, Color.Red)))
                    g.FillPie(brush, rec_x, rec_y, sp, sv, 0, 360);
            }

        }


    }
}
