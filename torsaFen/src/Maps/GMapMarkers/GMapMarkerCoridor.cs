/*
 * Draws a corridor as an open polyline through lat/lng bounds, with a loiter circle or
 * figure-eight and a red dot at each calibration location. OnRender turns every bound into a pixel
 * position cached in m_points, and caches the halfway point of each segment in m_midPoints. The
 * pickers hit-test mouse pixels against those caches, so they act on the layout of the last
 * render. BoundsPicker selects or deletes a corner, MoveSelectedBound moves the selected one, and
 * MidpointsPicker inserts a corner, all editing the bounds list held by reference.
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
    public class GMapMarkerCoridor : GMapMarker
    {
        private readonly int m_wprad = 16;
        /// <summary>
        /// Index into m_bounds of the corner being dragged, or -1 when none; BoundsPicker sets it
        /// and MoveSelectedBound reads it.
        /// </summary>
        public int m_selectedIndex = -1;
        public bool m_editable = false;
        /// <summary>
        /// Pixel positions of m_bounds from the last render, in the same order, so an index here is
        /// also an index into m_bounds.
        /// </summary>
        private List<GPoint> m_points = new List<GPoint>();
        /// <summary>
        /// Entry i is halfway between cached corners i and i+1, so there is one entry fewer than
        /// there are corners.
        /// </summary>
        private List<GPoint> m_midPoints = new List<GPoint>();
        private List<PointLatLngAlt> m_bounds = new List<PointLatLngAlt>();
        private List<Locationwp> m_calibrationLocations = new List<Locationwp>();

        public GMapMarkerCoridor(List<PointLatLngAlt> bounds, List<Locationwp> calibrationLocations,
            PointLatLng p, string tag, bool editable) : base(p)
        {
            m_bounds.Clear();
            // Keeps the caller's list itself, so the edits made by the picker methods appear in
            // the caller's list.
            m_bounds = bounds;
            m_calibrationLocations = calibrationLocations;
            m_editable = editable;
        }

        /// <summary>
        /// Takes the first cached corner within picker_offset pixels each way of x,y. With
        /// doDeletePt the matching bound is removed instead of selected, but only while more than
        /// three remain; at three the click just selects it. Returns false without touching the
        /// selection when the marker is not editable.
        /// </summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, bool doDeletePt = false)
        {
            if (!m_editable) return false;

            m_selectedIndex = -1;
            int count = 0;
            foreach (GPoint point in m_points)
            {
                if (Math.Abs(x - point.X) < picker_offset && Math.Abs(y - point.Y) < picker_offset)
                {
                    if (doDeletePt && m_bounds.Count > 3)
                    {
                        m_bounds.RemoveAt(count);
                        m_selectedIndex = -1;
                        return true;
                    }
                    m_selectedIndex = count;
                    return true;
                }
                count++;
            }
            return false;
        }

        /// <summary>
        /// A hit on midpoint i inserts a bound at i+1, between the two corners that midpoint
        /// splits, placed at the cursor pixel with altitude 0. For example, a hit on the middle of
        /// segment 0-1 gives the new bound index 1 and moves the old index 1 to 2.
        /// </summary>
        public bool MidpointsPicker(int x, int y, int cusorX, int cursorY, int picker_offset = 15)
        {
            int count = 0;
            foreach (GPoint point in m_midPoints)
            {
                if (Math.Abs(x - point.X) < picker_offset && Math.Abs(y - point.Y) < picker_offset)
                {
                    PointLatLng pt = Overlay.Control.FromLocalToLatLng(cusorX, cursorY);
                    PointLatLngAlt pnt = new PointLatLngAlt(pt.Lat, pt.Lng, 0);
                    m_bounds.Insert(count+1, pnt);
                    return true;
                }
                count++;
            }
            return false;
        }

        /// <summary>
        /// Changes Lat and Lng of the existing bound object in place, so its altitude is kept.
        /// </summary>
        public void MoveSelectedBound(PointLatLng pnew)
        {
            if (m_selectedIndex < 0) return;
            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            int wprad_offset = (int)(m_wprad * 0.5);

            // The caches are rebuilt on every render, which keeps the pickers' indices in step
            // with m_bounds.
            m_points.Clear();
            m_midPoints.Clear();

            PointF[] pts_array = new PointF[m_bounds.Count];

            int count = 0;
            foreach (PointLatLngAlt c in m_bounds)
            {
                PointLatLng c_pt = (PointLatLng)c;
                // The bound's offset from the marker in control pixels is applied to
                // LocalPosition, so corners share the coordinate space the marker is drawn in.
                GPoint c_gpt = new GPoint(LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(c_pt).X),
                    LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(c_pt).Y));
                pts_array[count++] = new PointF((float)c_gpt.X, (float)c_gpt.Y);
                m_points.Add(c_gpt);
                if (count > 1)
                {
                    // Adds the midpoint of the segment just completed, the previous corner plus
                    // half the difference truncated: corners (100,40) and (151,80) give (125,60).
                    m_midPoints.Add(m_points[count-2]+new GPoint((int)((m_points[count-1].X - m_points[count-2].X)*0.5), (int)((m_points[count - 1].Y - m_points[count - 2].Y) * 0.5)));
                }
            }

            m_calibrationLocations.ForEach(l => {

                // Map width in metres along the top edge of the control; the control width in
                // pixels divided by it gives pixels per metre.
                double meter_pixel_x = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0), Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
                double pixelDensity_x = Overlay.Control.Width / meter_pixel_x;

                PointLatLng c_calibration = (PointLatLng)l.toLatLonAlt();
                GPoint c_calibration_gpt = new GPoint(LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(c_calibration).X),
                    LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(c_calibration).Y));

                float c_cpt_radius = l.p3;
                // Stepping left by twice the radius makes inner_wid the diameter and
                // inner_size_off the radius in pixels: at 0.5 px/m a 100 m radius gives 100 and
                // 50.
                GPoint cpt_2_gpt = new GPoint((int)(c_calibration_gpt.X - pixelDensity_x * c_cpt_radius * 2), c_calibration_gpt.Y);
                int inner_wid = (int)(c_calibration_gpt.X - cpt_2_gpt.X);
                int inner_size_off = inner_wid / 2;
                // A numeric yaw together with a radius of 150 or more selects the figure-eight;
                // every other case gets the circle.
                if(!float.IsNaN(l.p4) && l.p3 >= 150) Draw8ShapePattern(g, c_calibration_gpt, inner_size_off, l.p4);
                else DrawCirclePattern(g, c_calibration_gpt, inner_size_off);

                //draw calibration point
                using (Pen redPen = new Pen(Color.Red, 2))
                    g.DrawEllipse(redPen, c_calibration_gpt.X - 2, c_calibration_gpt.Y - 2, 4, 4);
            });

            // A wide light stroke goes under a narrower dark one. DrawLines does not close the
            // path, so no segment joins the last bound to the first.
            using (Pen lightPen = new Pen(Color.WhiteSmoke, 3))
                g.DrawLines(lightPen, pts_array);
            using (Pen darkPen = new Pen(Color.DarkGray, 2))
                g.DrawLines(darkPen, pts_array);
            

            if (!m_editable) return;

            using (SolidBrush whiteBrush = new SolidBrush(Color.White))
            using (Pen blackPen = new Pen(Color.Black, 2))
            {
                //Draw corners
                foreach (var x in m_points)
                {
                    g.FillEllipse(whiteBrush, x.X - wprad_offset, x.Y - wprad_offset, m_wprad, m_wprad);
                    g.DrawEllipse(blackPen, x.X - wprad_offset, x.Y - wprad_offset, m_wprad, m_wprad);
                }
                //Draw midpoints
                foreach (var x in m_midPoints)
                {
                    //Draw midpoint
                    g.FillEllipse(whiteBrush, x.X - wprad_offset, x.Y - wprad_offset, m_wprad, m_wprad);
                    g.DrawEllipse(blackPen, x.X - wprad_offset, x.Y - wprad_offset, m_wprad, m_wprad);
                    // These two short lines draw a plus sign inside the midpoint handle, 3 pixels in
                    // from its edge.
                    g.DrawLine(blackPen, (int)x.X - wprad_offset + 3, (int)x.Y, (int)x.X + wprad_offset - 3, (int)x.Y);
                    g.DrawLine(blackPen, (int)x.X, (int)x.Y - wprad_offset + 3, (int)x.X, (int)x.Y + wprad_offset - 3);
                }
            }
        }

        /// <summary>
        /// Draws 350 of 360 degrees, which leaves a gap for the arrowhead. A negative radius puts
        /// the arrow at the start of the arc, otherwise at the end, so the sign shows the direction
        /// of travel.
        /// </summary>
        private void DrawCirclePattern(Graphics g, GPoint location, int loiterRadius)
        {
            Pen p = new Pen(Color.FromArgb(150, 200, 200, 200), 8);
            if (loiterRadius < 0)
                p.StartCap = LineCap.ArrowAnchor;
            else
                p.EndCap = LineCap.ArrowAnchor;
            var r = Math.Abs(loiterRadius);
            g.DrawArc(p,
                (int)(location.X - r),
                (int)(location.Y - r),
                (int)(r * 2),
                (int)(r * 2),
                0, 350);
            p.Dispose();
        }

        /// <summary>
        /// Each lobe is one cubic Bézier that starts and ends at the centre, with its control
        /// points at the diagonal corners 1.35 radii to one side. The two lobes form the eight, and
        /// they and the side arrows are all turned about the centre by loiterYaw.
        /// </summary>
        private void Draw8ShapePattern(Graphics g, GPoint location, int loiterRadius, float loiterYaw)
        {
            Pen p = new Pen(Color.FromArgb(150, 200, 200, 200), 8);
            SolidBrush sb = new SolidBrush(Color.FromArgb(150, 200, 200, 200));
            int loiterOvalRadius = (int)(loiterRadius * 1.35f);

            Point center = new Point((int)location.X, (int)location.Y);
            Point[] left_pts = {center,
                            new Point(center.X - loiterOvalRadius, center.Y + loiterOvalRadius),
                            new Point(center.X - loiterOvalRadius, center.Y - loiterOvalRadius),
                            center};
            Point[] right_pts = {center,
                            new Point(center.X + loiterOvalRadius, center.Y + loiterOvalRadius),
                            new Point(center.X + loiterOvalRadius, center.Y - loiterOvalRadius),
                            center};
            float rotAngle = loiterYaw;
            for (int i = 0; i < 4; ++i)
            {
                left_pts[i] = rotatePoint(left_pts[i], new Point(center.X, center.Y), rotAngle * 0.017453292f);
                right_pts[i] = rotatePoint(right_pts[i], new Point(center.X, center.Y), rotAngle * 0.017453292f);
            }
            g.DrawBeziers(p, left_pts);
            g.DrawBeziers(p, right_pts);

            //arrows
            int arrow_height = 10;
            // Each arrow is a 20-pixel-wide triangle with its tip 5 pixels above the centre line
            // and its base 10 pixels below, so before rotation it points up the screen.
            Point[] left_arrow_pts = { new Point(center.X-loiterRadius, center.Y-5),
                            new Point(center.X-loiterRadius - arrow_height, center.Y+arrow_height),
                            new Point(center.X-loiterRadius + arrow_height, center.Y+arrow_height),
                            };
            Point[] right_arrow_pts = { new Point(center.X+loiterRadius, center.Y-5),
                            new Point(center.X+loiterRadius - arrow_height, center.Y+arrow_height),
                            new Point(center.X+loiterRadius + arrow_height, center.Y+arrow_height),
                            };

            for (int i = 0; i < 3; ++i)
            {
                left_arrow_pts[i] = rotatePoint(left_arrow_pts[i], new Point(center.X, center.Y), rotAngle * 0.017453292f);
                right_arrow_pts[i] = rotatePoint(right_arrow_pts[i], new Point(center.X, center.Y), rotAngle * 0.017453292f);
            }
            g.FillPolygon(sb, left_arrow_pts);
            g.FillPolygon(sb, right_arrow_pts);
            p.Dispose();
            sb.Dispose();
        }

        /// <summary>
        /// Standard 2D rotation about anchor, with angle in radians as Math.Cos and Math.Sin take
        /// it. Screen Y grows downward, so a positive angle turns the point clockwise on screen,
        /// and the result is truncated to whole pixels.
        /// </summary>
        private Point rotatePoint(Point pt, Point anchor, float angle)
        {
            float xNew = (float)(anchor.X + (pt.X - anchor.X) * Math.Cos(angle)
                       - (pt.Y - anchor.Y) * Math.Sin(angle));
            float yNew = (float)(anchor.Y + (pt.X - anchor.X) * Math.Sin(angle)
                         + (pt.Y - anchor.Y) * Math.Cos(angle));
            return new Point((int)xNew, (int)yNew);

        }
    }
}
