/*
 * Draws a circular geofence whose radius is given in metres and, when editable, a handle on its
 * right edge that the user can drag to resize it. OnRender converts the radius to pixels from the
 * current view and records the handle's screen position. RadiusPicker hit-tests against that
 * recorded position. DragRadius then sets the radius from the distance between the centre and the
 * dragged map point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utilities;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerFenceCircle : GMapMarker
    {
        /// <summary>
        /// Radius in whole metres, truncated from the constructor argument.
        /// </summary>
        public int m_fenceRadius;
        GPoint m_radiusScroller;

        int m_fenceType = 0;          // 0 regular, 1 exclusion

        bool m_editable = false;

        public GMapMarkerFenceCircle(PointLatLng p, double radius, int gf_type, string tag, bool editable)
            : base(p)
        {
            m_fenceRadius = (int)radius;
            m_fenceType = gf_type;
            m_editable = editable;
        }

        /// <summary>
        /// True when the point lies within picker_offset pixels of the handle on both axes; always
        /// false when not editable.
        /// </summary>
        public bool RadiusPicker(int x, int y, int picker_offset = 15)
        {
            if (!m_editable)
                return false;

            if (Math.Abs(x - m_radiusScroller.X) < picker_offset && Math.Abs(y - m_radiusScroller.Y) < picker_offset)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The radius becomes the centre-to-point distance rounded down, e.g. 152.7 becomes 152.
        /// </summary>
        public void DragRadius(PointLatLng pnew)
        {
            PointLatLngAlt center = new PointLatLngAlt(Position.Lat, Position.Lng, 0);
            PointLatLngAlt pt = new PointLatLngAlt(pnew.Lat, pnew.Lng, 0);

            double distance = center.GetDistance(pt);

            m_fenceRadius = (int)Math.Floor(distance);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (Overlay.Control == null)
                return;


            double meterPerPixels = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                                                                           Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;

            double pixelRadii = Overlay.Control.Width / meterPerPixels;

            // Diameter in pixels: at 0.02 px per metre a 500 m radius gives 20 px, so rec is 10.
            var tpix = new GPoint((int)((this.LocalPosition.X) - pixelRadii * m_fenceRadius * 2), (long)(this.LocalPosition.Y));

            int sp = (int)Math.Abs(tpix.X - LocalPosition.X);
            int rec = sp / 2;

            
            if (m_fenceType == 1)  // fenceExclusion
                using (var fillBrush = new SolidBrush(Color.FromArgb(50, Color.Red))) g.FillEllipse(fillBrush, LocalPosition.X - rec, LocalPosition.Y - rec, sp, sp);

            // The outline is skipped when the diameter truncates to zero pixels.
            if (sp > 0)
                using (var arcPen = new Pen(Color.Red, 2)) g.DrawArc(arcPen, LocalPosition.X - rec, LocalPosition.Y - rec, sp, sp, 0, 360);

            if (m_editable)
            {
                // The handle sits where the circle meets the horizontal line through its centre,
                // on the right; RadiusPicker reads this stored position.
                m_radiusScroller = new GPoint(LocalPosition.X + rec, LocalPosition.Y);

                using (var whiteBrush = new SolidBrush(Color.White)) g.FillEllipse(whiteBrush, (float)(m_radiusScroller.X - 8), (float)(m_radiusScroller.Y - 8), 16, 16);
                using (var blackPen = new Pen(Color.Black, 2)) g.DrawEllipse(blackPen, (float)(m_radiusScroller.X - 8), (float)(m_radiusScroller.Y - 8), 16, 16);
            }
        }
    }
}
