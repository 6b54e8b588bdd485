/*
 * Draws an editable survey area on a GMap.NET map: a translucent filled polygon through the bound
 * coordinates, with loiter patterns for any calibration waypoints beneath it. When editable, it
 * also draws round vertex handles, plus-marked midpoint handles and a centred text label. Each
 * OnRender call first rebuilds the pixel points, polygon and midpoints from m_bounds.
 * BoundsPicker, MidpointsPicker and MoveSelectedBound then hit-test against the pixel positions
 * from the last render and change m_bounds directly. Those edits appear on the next render.
 * MoveSelectedBound only has an effect after BoundsPicker has set m_selectedIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    /// <summary>
    /// Survey polygon marker whose bound list is shared with the caller by reference, so picker
    /// edits change the caller's list as well.
    /// </summary>
    [Serializable]
    public class GMapMarkerSurvey : GMapMarker
    {
        /// <summary>
        /// Degrees-to-radians factor (pi/180), used to turn the figure-eight yaw into the radians
        /// that rotatePoint expects.
        /// </summary>
        private const float deg2Rad = 0.017453292f;

        /// <summary>
        /// Index into m_bounds of the vertex being dragged; -1 means nothing is selected and
        /// MoveSelectedBound does nothing.
        /// </summary>
        public int m_selectedIndex = -1;
        /// <summary>
        /// Handle diameter in pixels; OnRender offsets each handle by half of this (8) so the
        /// circle is centred on its point.
        /// </summary>
        private readonly int m_wprad = 16;
        private string m_textInfo = "";
        public bool m_editable = false;
        /// <summary>
        /// Pixel polygon rebuilt on each render, one entry per bound in the same order.
        /// </summary>
        private PointF[] m_polygon;

        /// <summary>
        /// Pixel positions of the bounds from the last render; index k here matches index k in
        /// m_bounds at that time.
        /// </summary>
        private List<GPoint> m_points = new List<GPoint>();
        /// <summary>
        /// Pixel midpoints of each edge; entry k lies between vertices k and k+1, and the last
        /// entry lies between the last and first vertices.
        /// </summary>
        private List<GPoint> m_midPoints = new List<GPoint>();
        private List<Utilities.PointLatLngAlt> m_bounds = new List<Utilities.PointLatLngAlt>();
        
        /// <summary>
        /// The below are used to render calibration path if the survey was generated using adaptive survey (calibration runs)
        /// </summary>
        private List<Utilities.Locationwp> m_calibrationLocations = new List<Utilities.Locationwp>();

        public GMapMarkerSurvey(List<Utilities.PointLatLngAlt> bounds, List<Utilities.Locationwp> calibrationLocations, PointLatLng p, string textInfo, bool editable) : base(p)
        {
            // The list is replaced on the next line, so the caller's list is used directly from
            // here on.
            m_bounds.Clear();
            m_bounds = bounds;
            m_calibrationLocations = calibrationLocations;
            m_textInfo = textInfo;
            m_editable = editable;
        }

        /// <summary>
        ///  Re-Generates the points of the polygon with current position & bounds
        /// </summary>
        private void ReGenerateBoundPoints()
        {
            // Both lists are cleared so that the indices line up with m_bounds again after any
            // inserts or deletes.
            m_points.Clear();
            m_midPoints.Clear();

            m_polygon = new PointF[m_bounds.Count];

            var count = 0;
            foreach (Utilities.PointLatLngAlt plla_bound in m_bounds)
            {
                PointLatLng plla = (PointLatLng)plla_bound;
                // Each bound's pixel position is the marker's own LocalPosition shifted by the
                // projected offset between the marker's Position and the bound.
                var pnt2 = new GPoint(
                    LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(plla).X),
                    LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(plla).Y));

                m_polygon[count++] = new PointF((float)pnt2.X, (float)pnt2.Y);

                m_points.Add(pnt2);
                // From the second vertex on, the midpoint of the previous edge is added; the
                // half-offset is truncated to int, so (10,0)→(15,0) gives (12,0).
                if (count > 1)
                {
                    m_midPoints.Add(m_points[count - 2] + 
                        new GPoint((int)((m_points[count - 1].X - m_points[count - 2].X) * 0.5), 
                                   (int)((m_points[count - 1].Y - m_points[count - 2].Y) * 0.5)));
                }
            }

            // Final midpoint (1st & last points)
            if (m_points.Count > 0)
                m_midPoints.Add(m_points[0] + 
                    new GPoint((int) ((m_points[m_points.Count - 1].X - m_points[0].X) * 0.5),
                               (int)((m_points[m_points.Count - 1].Y - m_points[0].Y) * 0.5)));
        }

        /// <summary>
        /// Bounds point picker routine (deletes the picked bound point or selects it for shifting)
        /// </summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, bool doDeletePt = false)
        {
            // A non-editable survey ignores picks entirely and keeps its current selection.
            if (!m_editable)
                return false;

            // Any earlier selection is cleared up front, so a miss leaves nothing selected.
            m_selectedIndex = -1;

            var count = 0;
            foreach (var point in m_points)
            {
                // Square hit box: both axes must be strictly within picker_offset pixels, so with
                // 15 a click 14 px away hits and one 15 px away misses.
                if (Math.Abs(x - point.X) < picker_offset && Math.Abs(y - point.Y) < picker_offset)
                {
                    // Deletion only happens while more than 3 bounds remain, so the polygon keeps
                    // at least a triangle; at exactly 3 a delete request selects the vertex
                    // instead.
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
        /// Midpoints to insert extra bounds if missing
        /// </summary>
        public bool MidpointsPicker(int x, int y, int cusorX, int cursorY, int picker_offset = 15)
        {
            var count = 0;
            foreach (var mpoint in m_midPoints)
            {
                if (Math.Abs(x - mpoint.X) < picker_offset && Math.Abs(y - mpoint.Y) < picker_offset)
                {
                    // The new bound goes at the cursor position rather than at the midpoint
                    // itself, and its altitude is set to 0.
                    PointLatLng pll = Overlay.Control.FromLocalToLatLng(cusorX, cursorY);

                    Utilities.PointLatLngAlt pllaMpoint = new Utilities.PointLatLngAlt(pll.Lat, pll.Lng, 0);

                    // Midpoint k sits between vertices k and k+1, so inserting at k+1 splits that
                    // edge. The closing midpoint (k = n-1) inserts at n, which appends it between
                    // the last and first vertices.
                    m_bounds.Insert(count + 1, pllaMpoint);
                    return true;
                }
                count++;
            }

            return false;
        }
   
        /// <summary>
        /// Move selected bound
        /// </summary>
        public void MoveSelectedBound(PointLatLng pnew)
        {
            if (m_selectedIndex < 0)
                return;

            // Only latitude and longitude change; the bound object is edited in place, so the
            // caller's list sees the move.
            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }

        /// <summary>
        /// On Render driver - manages all the rendering on map
        /// </summary>
        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            var pointRad = (int)(m_wprad * 0.5);

            // Re-calculate current poly points
            ReGenerateBoundPoints();

            m_calibrationLocations.ForEach(l =>
            {
                // Ground width of the visible map, taken along the top edge of the control, turned
                // into metres for the pixels-per-metre scale.
                var mapWidthM = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0),
                                       Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000; // mapWidth in meters

                // Example: a control 1000 px wide showing 2000 m gives 0.5 px per metre.
                var pxPerM = Overlay.Control.Width / mapWidthM; // px per m

                PointLatLng plla = (PointLatLng)l.toLatLonAlt();
                var loiterMarker = new GPoint(
                    LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(plla).X),
                    LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(plla).Y));
                // p3 is used as a signed loiter radius; its sign selects the circling direction in
                // DrawCirclePattern.
                var loiterRadius = l.p3;

                // This point lies two radii to the left in pixels. With 0.5 px/m and p3 = 100 it
                // is 100 px left, so pixelRadius becomes 100 and radiusInt becomes 50 (one radius
                // in pixels).
                var bezierStartingMapPosition = new GPoint(
                    (long)(loiterMarker.X - (pxPerM * loiterRadius) * 2),
                    loiterMarker.Y);

                // The sign of the radius is put back here because the subtraction above loses it.
                var pixelRadius = (int)Math.Abs(bezierStartingMapPosition.X - loiterMarker.X) * Math.Sign(loiterRadius);
                var radiusInt = pixelRadius / 2;

                // A figure-eight is drawn only when p4 holds a yaw and the radius is at least 150.
                // Negative radii therefore always get a circle.
                if (!float.IsNaN(l.p4) && l.p3 >= 150)
                    Draw8ShapePattern(g, loiterMarker, radiusInt, l.p4);
                else
                    DrawCirclePattern(g, loiterMarker, radiusInt);

                // A small red dot marks the loiter centre on top of the pattern.
                using (var redPen = new Pen(Color.Red, 2))
                    g.DrawEllipse(redPen, (float)(loiterMarker.X - 2), (float)(loiterMarker.Y - 2), 4.0f, 4.0f);
            });

            // The translucent fill is drawn first. Then a wide light outline and a narrower dark
            // outline go on top of it, giving a two-tone border.
            using (var fillBrush = new SolidBrush(Color.FromArgb(50, Color.LightBlue)))
                g.FillPolygon(fillBrush, m_polygon);
            using (var lightPen = new Pen(Color.WhiteSmoke, 3))
                g.DrawPolygon(lightPen, m_polygon);
            using (var darkPen = new Pen(Color.DarkGray, 2))
                g.DrawPolygon(darkPen, m_polygon);

            // Handles and the label are drawn only for editable surveys.
            if (!m_editable)
                return;

            SolidBrush handleBrush = new SolidBrush(Color.White);
            Pen handlePen = new Pen(Color.Black, 2);
            if (m_points.Count > 0)
            {
                long minX, maxX, minY, maxY;
                // The bounding box starts at the first vertex and grows in the loop below; it is
                // used only to centre the label.
                minX = maxX = m_points[0].X;
                minY = maxY = m_points[0].Y;

                foreach (var point in m_points)
                {
                    if (point.X > maxX)
                        maxX = point.X;
                    if (point.X < minX)
                        minX = point.X;
                    if (point.Y > maxY)
                        maxY = point.Y;
                    if (point.Y < minY)
                        minY = point.Y;

                    g.FillEllipse(handleBrush, (float)(point.X - pointRad), (float)(point.Y - pointRad), m_wprad, m_wprad);
                    g.DrawEllipse(handlePen, (float)(point.X - pointRad), (float)(point.Y - pointRad), m_wprad, m_wprad);
                }
                // Rendering of polygon, at this time also adding the polyon label outline
                if (!string.IsNullOrEmpty(m_textInfo) && MainView._dockMap.MainMap.Zoom > 14)
                {

                    using (var textBoxFont = new Font(FontFamily.GenericSansSerif, 11))
                    {

                    var txtsize = TextRenderer.MeasureText(m_textInfo, textBoxFont);

                    // The text is centred in the vertex bounding box. For example, minX 100, maxX
                    // 300 and a text width of 60 give 100 + 100 - 30 = 170.
                    long minXMaxXMid = minX + (int)Math.Round((maxX - minX) / 2.0, 0) - (int)Math.Round(txtsize.Width / 2.0, 0);
                    long minYMaxYMid = minY + (int)Math.Round((maxY - minY) / 2.0, 0) - (int)Math.Round(txtsize.Height / 2.0, 0);

                    // A black copy one pixel up and left, followed by the white text, gives a
                    // shadowed label that stays readable over any map tiles.
                    g.DrawString(m_textInfo, textBoxFont, Brushes.Black,
                        new PointF(minXMaxXMid - 1, minYMaxYMid - 1));

                    g.DrawString(m_textInfo, textBoxFont, Brushes.White,
                        new PointF(minXMaxXMid, minYMaxYMid));
                    }
                }
            }

            foreach (var mpoint in m_midPoints)
            {
                g.FillEllipse(handleBrush, (float)(mpoint.X - pointRad), (float)(mpoint.Y - pointRad), m_wprad, m_wprad);
                g.DrawEllipse(handlePen, (float)(mpoint.X - pointRad), (float)(mpoint.Y - pointRad), m_wprad, m_wprad);
                // The two short lines, inset 3 px from the handle edge, form the plus sign that
                // marks a midpoint as an insert handle.
                g.DrawLine(handlePen, (float)mpoint.X - pointRad + 3, (float)mpoint.Y, mpoint.X + pointRad - 3, mpoint.Y);
                g.DrawLine(handlePen, (float)mpoint.X, mpoint.Y - pointRad + 3, mpoint.X, mpoint.Y + pointRad - 3);
            }
            handleBrush.Dispose();
            handlePen.Dispose();
        }

        void DrawCirclePattern(Graphics g, GPoint location, int loiterRadius)
        {
            Pen p = new Pen(Color.FromArgb(150, 200, 200, 200), 8);

            // A negative radius puts the arrowhead at the start of the arc, so it points the
            // opposite way to a positive radius.
            if (loiterRadius < 0)
                p.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            else
                p.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;

            var r = Math.Abs(loiterRadius);
            // The arc spans 350 degrees, not a full circle, so the gap leaves room for the
            // arrowhead.
            g.DrawArc(p,(float)location.X - r, (float)location.Y - r,
                          r * 2, r * 2, 0, 350);
            p.Dispose();
        }

        void Draw8ShapePattern(Graphics g, GPoint location, int loiterRadius, float loiterYaw)
        {
            Pen p = new Pen(Color.FromArgb(150, 200, 200, 200), 8);
            SolidBrush br = new SolidBrush(Color.FromArgb(150, 200, 200, 200));

            // The Bezier control points sit 1.35 radii out diagonally so that each lobe reaches
            // about one radius from the centre.
            int m = (int)(loiterRadius * 1.35f);
            Point cp1 = new Point((int)location.X, (int)location.Y);

            // Each array is one cubic Bezier (start, two control points, end) that starts and ends
            // at the centre. Together they make a left lobe and a right lobe.
            Point[] eight1 = new Point[] { cp1, new Point(cp1.X - m, cp1.Y + m), new Point(cp1.X - m, cp1.Y - m), cp1 };
            Point[] eight2 = new Point[] { cp1, new Point(cp1.X + m, cp1.Y + m), new Point(cp1.X + m, cp1.Y - m), cp1 };
            float f = loiterYaw;

            // All four points of both curves are turned about the centre by the yaw in degrees;
            // the centre itself stays fixed.
            for (int i = 0; i < 4; i++)
            {
                eight1[i] = rotatePoint(eight1[i], new Point(cp1.X, cp1.Y), f * deg2Rad);
                eight2[i] = rotatePoint(eight2[i], new Point(cp1.X, cp1.Y), f * deg2Rad);
            }

            g.DrawBeziers(p, eight1);
            g.DrawBeziers(p, eight2);

            // draw arrows on bezier lines
            int a = 10;
            // The arrows are upward-pointing triangles placed one radius left and right of the
            // centre. They are rotated with the same yaw so they stay on the lobes.
            Point[] arrow1 = new Point[] {
                new Point(cp1.X - loiterRadius, cp1.Y - 5),     // apex
                new Point(cp1.X - loiterRadius - a, cp1.Y + a), // bottom left
                new Point(cp1.X - loiterRadius + a, cp1.Y + a)  // bottom right
            };

            Point[] arrow2 = new Point[] {
                new Point(cp1.X + loiterRadius, cp1.Y - 5),     // apex
                new Point(cp1.X + loiterRadius - a, cp1.Y + a), // bottom left
                new Point(cp1.X + loiterRadius + a, cp1.Y + a)  // bottom right
            };

            for (int i = 0; i < 3; i++)
            {
                arrow1[i] = rotatePoint(arrow1[i], new Point(cp1.X, cp1.Y), f * deg2Rad);
                arrow2[i] = rotatePoint(arrow2[i], new Point(cp1.X, cp1.Y), f * deg2Rad);
            }


            g.FillPolygon(br, arrow1);
            g.FillPolygon(br, arrow2);
            p.Dispose();
            br.Dispose();
        }

        /// <summary>
        /// Standard 2D rotation about anchor. Because screen Y grows downward, a positive angle
        /// looks clockwise on screen. Results are truncated to whole pixels.
        /// </summary>
        Point rotatePoint(Point pt, Point anchor, float angle)
        {
            float x2 = (float)(anchor.X + (pt.X - anchor.X) * Math.Cos(angle) - (pt.Y - anchor.Y) * Math.Sin(angle));
            float y2 = (float)(anchor.Y + (pt.X - anchor.X) * Math.Sin(angle) + (pt.Y - anchor.Y) * Math.Cos(angle));

            return new Point((int)x2, (int)y2);
        }
    }
}
