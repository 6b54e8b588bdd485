/*
 * Draws a loiter waypoint as a filled disc with its caption, plus a loiter circle or figure-eight
 * scaled from metres to pixels. When the marker is editable it also draws a handle on the circle's
 * right edge for dragging the radius. Caption bitmaps and their sizes are built once per caption
 * text and kept in static dictionaries shared by every instance. OnRender records the handle's
 * pixel position, RadiusPicker hit-tests against it, and DragRadius turns a map position into a
 * new radius that keeps the old sign.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.Maps.GMapMarkers;
using Utilities;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerLoiter : GMapMarker
    {
        private readonly int m_waypointId;
        /// <summary>
        /// Loiter radius in metres. Its sign selects the arrow direction, and DragRadius preserves
        /// it.
        /// </summary>
        public int m_loiterRadius;
        public float m_loiterYaw;
        private bool m_isEditable;
        /// <summary>
        /// Handle position from the last render. It keeps its default until an editable render with
        /// a non-zero radius sets it.
        /// </summary>
        private GPoint m_radiusScroller;
        private SizeF m_TxtSize;
        /// <summary>
        /// Keyed by caption text and shared across instances, so each distinct caption is drawn to
        /// a bitmap once.
        /// </summary>
        private static Dictionary<string, Bitmap> m_fontBitmaps = new Dictionary<string, Bitmap>();
        private static Dictionary<string, SizeF> m_fontSizes = new Dictionary<string, SizeF>();
        private readonly string m_caption = "";

        public GMapMarkerLoiter(PointLatLng p, double loiterRadius, int waypointId, string caption, float loiterYaw, bool isEditable = true)
            : base(p)
        {
            m_loiterRadius = (int)loiterRadius;
            m_waypointId = waypointId;
            m_caption = caption;
            m_loiterYaw = loiterYaw;
            m_isEditable = isEditable;

            //Build caption
            if (!m_fontBitmaps.ContainsKey(caption))
            {
                // The bitmap and its size are always stored together, so a cached caption also
                // finds its size.
                m_fontBitmaps[caption] = MakeCaption(caption, 40, out m_TxtSize);
                m_fontSizes[caption] = m_TxtSize;
            }
            else if (m_fontSizes.ContainsKey(caption))
            {
                m_TxtSize = m_fontSizes[caption];
            }
        }

        /// <summary>
        /// True when x,y is within picker_offset pixels each way of the handle from the last
        /// render.
        /// </summary>
        public bool RadiusPicker(int x, int y, int picker_offset = 15)
        {
            if (!m_isEditable || m_loiterRadius == 0)
                return false;
            if (Math.Abs(x - m_radiusScroller.X) < picker_offset && Math.Abs(y - m_radiusScroller.Y) < picker_offset)
            {
                return true;
            }
            return false;
        }

        public void DragRadius(PointLatLng pnew)
        {
            PointLatLngAlt pos_aux = new PointLatLngAlt(Position.Lat, Position.Lng, 0);
            PointLatLngAlt p_aux = new PointLatLngAlt(pnew.Lat, pnew.Lng, 0);
            double dist = pos_aux.GetDistance(p_aux);
            // The distance from the centre, floored, takes the sign of the old radius: a drag 87.6
            // away from a radius of -50 gives -87. A radius of 0 stays 0, because its sign is 0.
            m_loiterRadius = (int)Math.Floor(dist) * Math.Sign(m_loiterRadius);
        }

        private Point rotatePoint(Point pt, Point anchor, float angle)
        {
            float xNew = (float)(anchor.X + (pt.X - anchor.X) * Math.Cos(angle) 
                       - (pt.Y - anchor.Y) * Math.Sin(angle));
            float yNew = (float)(anchor.Y + (pt.X - anchor.X) * Math.Sin(angle) 
                         + (pt.Y - anchor.Y) * Math.Cos(angle));
            return new Point((int)xNew, (int)yNew);

        }

        /// <summary>
        /// Draws the same figure-eight as the corridor marker, centred on LocalPosition: two Bézier
        /// lobes with control points 1.35 radii out on the diagonals and an arrow triangle at each
        /// side, all turned by m_loiterYaw.
        /// </summary>
        private void Draw8ShapePattern(Graphics g, int t_radius)
        {
            Pen p = new Pen(Color.FromArgb(150, 200, 200, 200), 8);
            SolidBrush sb = new SolidBrush(Color.FromArgb(150, 200, 200, 200));
            int loiterOvalRadius = (int)(t_radius*1.35f);

            Point[] left_pts = {new Point(LocalPosition.X, LocalPosition.Y),
                            new Point(LocalPosition.X - loiterOvalRadius, LocalPosition.Y + loiterOvalRadius),
                            new Point(LocalPosition.X - loiterOvalRadius, LocalPosition.Y - loiterOvalRadius),
                            new Point(LocalPosition.X, LocalPosition.Y)};
            Point[] right_pts = {new Point(LocalPosition.X, LocalPosition.Y),
                            new Point(LocalPosition.X + loiterOvalRadius, LocalPosition.Y + loiterOvalRadius),
                            new Point(LocalPosition.X + loiterOvalRadius, LocalPosition.Y - loiterOvalRadius),
                            new Point(LocalPosition.X, LocalPosition.Y)};
            float rotAngle = m_loiterYaw;
            for (int i = 0; i < 4; ++i)
            {
                left_pts[i] = rotatePoint(left_pts[i], new Point(LocalPosition.X, LocalPosition.Y), rotAngle * 0.017453292f);
                right_pts[i] = rotatePoint(right_pts[i], new Point(LocalPosition.X, LocalPosition.Y), rotAngle * 0.017453292f);
            }
            g.DrawBeziers(p, left_pts);
            g.DrawBeziers(p, right_pts);

            //arrows
            int arrow_height = 10;
            Point[] left_arrow_pts = { new Point(LocalPosition.X-t_radius, LocalPosition.Y-5),
                            new Point(LocalPosition.X-t_radius - arrow_height, LocalPosition.Y+arrow_height),
                            new Point(LocalPosition.X-t_radius + arrow_height, LocalPosition.Y+arrow_height),
                            };
            Point[] right_arrow_pts = { new Point(LocalPosition.X+t_radius, LocalPosition.Y-5),
                            new Point(LocalPosition.X+t_radius - arrow_height, LocalPosition.Y+arrow_height),
                            new Point(LocalPosition.X+t_radius + arrow_height, LocalPosition.Y+arrow_height),
                            };

            for (int i = 0; i < 3; ++i)
            {
                left_arrow_pts[i] = rotatePoint(left_arrow_pts[i], new Point(LocalPosition.X, LocalPosition.Y), rotAngle * 0.017453292f);
                right_arrow_pts[i] = rotatePoint(right_arrow_pts[i], new Point(LocalPosition.X, LocalPosition.Y), rotAngle * 0.017453292f);
            }
            g.FillPolygon(sb, left_arrow_pts);
            g.FillPolygon(sb, right_arrow_pts);
            p.Dispose();
            sb.Dispose();
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            // Drawing is skipped while the marker has no control, or when reaching the control
            // throws.
            try
            {
                if (Overlay.Control == null) return;
            }
            catch 
            {
                return;
            }
            Brush m_brush = Brushes.Black;

            if (MainView.MavConnection != null)
            {
                // The waypoint whose id is one less than the connection's NextWaypoint gets a dark
                // green disc and an extra orange 30-pixel ring.
                int nextWaypointId = MainView.MavConnection.CurrentState.NextWaypoint - 1;
                m_brush = m_waypointId == nextWaypointId ? Brushes.DarkGreen : Brushes.Black;
                if (m_waypointId == nextWaypointId) 
                    using (Pen ringPen = new Pen(Color.Orange, 2))
                        g.DrawArc(ringPen, LocalPosition.X - 15, LocalPosition.Y - 15, 30, 30, 0, 360);
            }

            if (m_loiterRadius != 0)
            {
                double meter_pixel_x = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                    Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
                // Pixels per metre along the control's top edge; this turns the radius below into
                // inner_size_off, the radius in pixels.
                double pixelDensity_x = Overlay.Control.Width / meter_pixel_x;

                GPoint p = new GPoint((int)(LocalPosition.X - pixelDensity_x * m_loiterRadius * 2), (int)LocalPosition.Y);
                int inner_wid = (int)Math.Abs(p.X - LocalPosition.X);
                int inner_size_off = inner_wid / 2;
                
                // The figure-eight needs a numeric yaw and a radius above 150, so a negative
                // radius always gets the circle. A thin full circle at the loiter radius is drawn
                // with it.
                if (!float.IsNaN(m_loiterYaw) && m_loiterRadius > 150)  //draw 8 shaped loiter plot
                {
                    Draw8ShapePattern(g, inner_size_off);
                    using (Pen circlePen = new Pen(Color.FromArgb(150, 200, 200, 200), 1))
                        g.DrawArc(circlePen, LocalPosition.X - inner_size_off, LocalPosition.Y - inner_size_off, inner_wid, inner_wid, 0, 359);
                }
                else if (inner_size_off != 0 && inner_wid != 0)
                {
                    Pen p1 = new Pen(Color.FromArgb(150, 200, 200, 200), 8);
                    // A negative radius puts the arrowhead at the start of the 350-degree arc; any
                    // other value puts it at the end.
                    if (m_loiterRadius < 0)
                        p1.StartCap = LineCap.ArrowAnchor;
                    else
                        p1.EndCap = LineCap.ArrowAnchor;
                    g.DrawArc(p1, LocalPosition.X - inner_size_off, LocalPosition.Y - inner_size_off, inner_wid, inner_wid, 0, 350);
                    p1.Dispose();
                }

                // inner_size_off is never negative, so the handle sits on the right edge of the
                // circle whatever the sign of the radius.
                if (m_isEditable)
                {
                    //draw point for user to drag to adjust radius
                    m_radiusScroller = new GPoint(LocalPosition.X + inner_size_off, LocalPosition.Y);
                    using (SolidBrush handleBrush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                        g.FillEllipse(handleBrush, m_radiusScroller.X - 8, m_radiusScroller.Y - 8, 16, 16);
                    using (Pen handlePen = new Pen(Color.Black, 2))
                        g.DrawEllipse(handlePen, m_radiusScroller.X - 8, m_radiusScroller.Y - 8, 16, 16);
                }
            }

            // draw Marker
            g.FillEllipse(m_brush, LocalPosition.X - 12, LocalPosition.Y - 12, 24, 24);
            using (Pen markerPen = new Pen(Color.Orange, 2))
                g.DrawArc(markerPen, LocalPosition.X - 12, LocalPosition.Y - 12, 24, 24, 0, 360);

            // The caption bitmap is centred on the marker using the size stored with it.
            g.DrawImageUnscaled(m_fontBitmaps[m_caption], (int)(LocalPosition.X - m_TxtSize.Width * 0.5), (int)(LocalPosition.Y - m_TxtSize.Height * 0.5));
        }
    }
}
