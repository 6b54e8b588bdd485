/*
 * Draws an aircraft icon turned to its heading relative to the map bearing. The active aircraft
 * gets a green ring, and an orange ring shows horizontal position accuracy above 5 metres. The
 * marker opts out of the map's own hit testing, so callers pick it through PickMarker, which also
 * returns its name.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Drawing;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerPlane : GMapMarker
    {
        private readonly Bitmap m_icon = Properties.Resources.planetracker;
        private readonly float m_heading = 0f;
        private readonly bool m_isActive = true;
        private readonly string m_planeName = "";
        private readonly bool m_drawSafetyRadius = true;
        private readonly float m_takeoffMinDistance = 0;
        private readonly float m_pos_hor_accuracy = float.NaN;

        public GMapMarkerPlane(PointLatLng p, float heading, float takeoff_min_distance = 0, bool isActive = true, string planeName = "", float pos_hor_accuracy = float.NaN) : base(p)
        {
            m_heading = heading;
            IsHitTestVisible = false;
            m_takeoffMinDistance = takeoff_min_distance;
            m_drawSafetyRadius = takeoff_min_distance > 0;
            m_isActive = isActive;
            m_planeName = planeName;
            m_pos_hor_accuracy = pos_hor_accuracy;
            ToolTipText = planeName;
            // Inactive aircraft always show their name as a tooltip, and the active one never
            // does.
            ToolTipMode = isActive ? MarkerTooltipMode.Never : MarkerTooltipMode.Always;
            base.Size = m_icon.Size;
        }

        /// <summary>
        /// plane_name is written even on a miss. The hit area is a square extending picker_offset
        /// pixels each way from the marker.
        /// </summary>
        public bool PickMarker(int x, int y, ref string plane_name, int picker_offset = 60)
        {
            plane_name = m_planeName;
            if (Math.Abs(x - LocalPosition.X) < picker_offset && Math.Abs(y - LocalPosition.Y) < picker_offset) return true; else return false;
        }

        public override void OnRender(Graphics g)
        {
            // Pixels per metre along the top edge of the control; the accuracy ring uses this to
            // turn metres into pixels.
            double meter_pixel_x = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0), Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
            double pixelDensity_x = Overlay.Control.Width / meter_pixel_x;
            GPoint p = new GPoint((int)(LocalPosition.X - pixelDensity_x * m_takeoffMinDistance * 2), (int)LocalPosition.Y);
            int inner_wid = (int)Math.Abs(p.X - LocalPosition.X);
            int inner_size_off = inner_wid / 2;

            //canvas spacing
            var transform = g.Transform;
            // The canvas is moved to the marker and turned against the map bearing, then by the
            // heading when it is a number, so the icon can be drawn centred on the origin.
            g.TranslateTransform(LocalPosition.X, (int)LocalPosition.Y);
            g.RotateTransform(-Overlay.Control.Bearing);
            try
            {
                if (!float.IsNaN(m_heading))
                    g.RotateTransform(m_heading);
            }
            catch { }

            //draw
            if (m_isActive)
            {
                // A 90-pixel green circle marks the active aircraft.
                using (Pen activePen = new Pen(Color.Green, 2))
                    g.DrawEllipse(activePen, -45, -45, 90, 90);
                g.DrawImage(m_icon, m_icon.Width / -2, m_icon.Height / -2, m_icon.Width, m_icon.Height);
            }
            else
            {
                g.DrawImage(m_icon, m_icon.Width / -2, m_icon.Height / -2, m_icon.Width, m_icon.Height);
            }

            //draw hor pos offset
            g.Transform = transform;
            transform.Dispose();
            // The transform was restored first, so this ring is not rotated. Its radius is the
            // absolute accuracy in metres, and values of 5 or less draw nothing.
            if (!float.IsNaN(m_pos_hor_accuracy))
            {
                float temp_rad = Math.Abs(m_pos_hor_accuracy);
                if (temp_rad > 5)
                {
                    p = new GPoint((int)(LocalPosition.X - pixelDensity_x * temp_rad * 2), (int)LocalPosition.Y);
                    inner_wid = (int)Math.Abs(p.X - LocalPosition.X);
                    inner_size_off = inner_wid / 2;

                    using (Pen accuracyPen = new Pen(Color.Orange, 3))
                        g.DrawArc(accuracyPen, LocalPosition.X - inner_size_off, LocalPosition.Y - inner_size_off, inner_wid, inner_wid, 0, 359);
                }
            }
        }
    }
}
