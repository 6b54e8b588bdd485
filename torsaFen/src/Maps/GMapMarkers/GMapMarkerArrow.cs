/*
 * Draws an aircraft arrow icon turned to its heading relative to the map's bearing. Active
 * aircraft get a green ring. When a horizontal position accuracy is given, an orange ring of that
 * size is drawn as well. The constructors store these values once. PickMarker lets a caller test a
 * screen click against the marker and read back the aircraft name. OnRender works out
 * metres-to-pixels from the current view on each frame. Inactive markers always show their name as
 * a tooltip.
 */
using torsaFen.Properties;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerArrow : GMapMarker
    {
        readonly Bitmap m_icon = Resources.planetrackerArrow;

        readonly float m_heading = 0;
        readonly bool m_isActive = true;

        readonly string m_planeName = "";

        readonly bool m_drawSafetyRadius = true;
        readonly float m_takeoffMinDistance = 0;

        readonly float m_pos_hor_accuracy = float.NaN;


        /// <summary>
        /// Leaves the accuracy at NaN, so no accuracy ring is drawn.
        /// </summary>
        public GMapMarkerArrow(PointLatLng p, float heading, float takeoff_min_distance = 0, bool isActive = true, string planeName = "") : base(p)
        {
            m_heading = heading;
            IsHitTestVisible = false;
            ToolTipMode = MarkerTooltipMode.Never;

            m_takeoffMinDistance = takeoff_min_distance;
            // A safety radius is flagged only for a positive take-off distance.
            m_drawSafetyRadius = takeoff_min_distance > 0 ? true : false;

            m_isActive = isActive;

            m_planeName = planeName;


            ToolTipText = planeName;

            // Replaces the Never set above: inactive aircraft show the name tooltip permanently,
            // active ones never do.
            ToolTipMode = isActive ? MarkerTooltipMode.Never : MarkerTooltipMode.Always;
            Size = m_icon.Size;
            
        }

        public GMapMarkerArrow(PointLatLng p, float heading, float takeoff_min_distance = 0, bool isActive = true, string planeName = "", float pos_hor_accuracy = float.NaN) : base(p)
        {
            m_heading = heading;
            IsHitTestVisible = false;
            ToolTipMode = MarkerTooltipMode.Never;

            m_takeoffMinDistance = takeoff_min_distance;
            m_drawSafetyRadius = takeoff_min_distance > 0 ? true : false;

            m_isActive = isActive;
            m_planeName = planeName;
            m_pos_hor_accuracy = pos_hor_accuracy;

            ToolTipText = planeName;

            ToolTipMode = isActive ? MarkerTooltipMode.Never : MarkerTooltipMode.Always;
            Size = m_icon.Size;
        }

        /// <summary>
        /// Hit test in screen pixels. It returns true when the point lies within picker_offset of
        /// the marker's local position on both axes, which makes a square rather than a circle.
        /// plane_name is written before the test, so it is set even on a miss.
        /// </summary>
        public bool PickMarker(int x, int y, ref string plane_name, int picker_offset = 60)
        {
            plane_name = m_planeName;
            if (Math.Abs(x - LocalPosition.X) < picker_offset && Math.Abs(y - LocalPosition.Y) < picker_offset)
                return true;
            else
                return false;
        }

        public override void OnRender(Graphics g)
        {
            if (Overlay == null)
                return;

            double meterPerPixels = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                                                                           Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;

            // Pixels per metre for the current view, from the ground distance spanned by the
            // control's width.
            double pixelRadii = Overlay.Control.Width / meterPerPixels;

            var tpix = new GPoint((int)((this.LocalPosition.X) - pixelRadii * m_takeoffMinDistance * 2), (long)(this.LocalPosition.Y));

            int sp = (int)Math.Abs(tpix.X - LocalPosition.X);
            var rec = sp / 2;


            // Saves the current transform so the rotation below affects only the icon and active
            // ring; it is restored and disposed after drawing.
            var objtransform = g.Transform;
            g.TranslateTransform(LocalPosition.X, (float)LocalPosition.Y);
            // The map's bearing is undone first, then the heading is applied, so heading 90 on a
            // map rotated by 30 gives a net 60 degree turn on screen. A NaN heading leaves the
            // arrow aligned with map north.
            g.RotateTransform(-Overlay.Control.Bearing);
            try
            {
                if (!float.IsNaN(m_heading))
                    g.RotateTransform(m_heading);
            }
            catch { }

            // The icon is centred on the origin, which is now the marker position; active markers
            // also get a 90 px green ring around it.
            if (m_isActive)
            {
                using (Pen activePen = new Pen(System.Drawing.Color.Green, 2))
                    g.DrawEllipse(activePen, -45, -45, 90, 90);
                g.DrawImage(m_icon, m_icon.Width / -2, m_icon.Height / -2, m_icon.Width, m_icon.Height);
            }
            else
            {
                g.DrawImage(m_icon, m_icon.Width / -2, m_icon.Height / -2, m_icon.Width, m_icon.Height);
            }

            g.Transform = objtransform;
            objtransform.Dispose();

            //draw pos_horizontal_accuracy
            if (!float.IsNaN(m_pos_hor_accuracy))
            {
                // Accuracy in metres, with the sign ignored; values of 5 or less draw no ring.
                // Example: 10 m at 2 px per metre gives a 40 px ring centred on the position.
                float accuracy = Math.Abs(m_pos_hor_accuracy);

                if (accuracy > 5)
                {
                    tpix = new GPoint((int)((this.LocalPosition.X) - pixelRadii * accuracy*2), (long)(this.LocalPosition.Y));

                    sp = (int)Math.Abs(tpix.X - LocalPosition.X);
                    rec = sp / 2;

                    using (Pen accuracyPen = new Pen(Color.Orange, 3))
                        g.DrawArc(accuracyPen, LocalPosition.X - rec, LocalPosition.Y - rec, sp, sp, 0, 359);
                }
            }
        }
    }
}
