/*
 * Draws a polygon geofence and, when editable, lets the user select, drag, delete and insert its
 * vertices. OnRender first recomputes the screen points of the vertices and the midpoints of every
 * edge, including the closing edge from last back to first. It then outlines the polygon, fills it
 * for exclusion fences and draws handles. The picker methods hit-test against the screen points
 * from the latest render, so they rely on a render having happened. They change the bounds list in
 * place, and that list is the same object the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Utilities;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerFence : GMapMarker
    {
        /// <summary>
        /// Square hit test against each vertex handle; only the first match counts. A hit stores
        /// its index in m_selectedIndex for MoveSelectedBound and returns false. With doDeletePt
        /// the vertex is removed instead and true is returned, but only while more than three
        /// vertices remain.
        /// </summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, bool doDeletePt = false)
        {
            if (!m_editable)
            {
                return false;
            }

            m_selectedIndex = -1;

            int idx = 0;

            foreach (var item in m_points)
            {
                if (Math.Abs(x - item.X) < picker_offset && Math.Abs(y - item.Y) < picker_offset)
                {
                    if (doDeletePt && m_bounds.Count > 3)
                    {
                        m_bounds.RemoveAt(idx);
                        m_selectedIndex = -1;
                        return true;
                    }

                    m_selectedIndex = idx;

                    return false;
                }
                idx++;
            }

            return false;
        }


        /// <summary>
        /// Midpoint idx lies on the edge from vertex idx to idx+1, so a new vertex at the cursor's
        /// map position is inserted at idx+1. The last midpoint belongs to the closing edge, so
        /// with four vertices a hit on midpoint 3 appends at index 4. Returns true only when a
        /// vertex was inserted.
        /// </summary>
        public bool MidpointsPicker(int x, int y, int cusorX, int cursorY, int picker_offset = 15)
        {
            if (!m_editable)
            {
                return false;
            }

            int idx = 0;

            foreach (var item in m_midPoints)
            {
                if (Math.Abs(x - item.X) < picker_offset && Math.Abs(y - item.Y) < picker_offset)
                {
                    PointLatLng pnew = this.Overlay.Control.FromLocalToLatLng(cusorX, cursorY);
                    PointLatLngAlt newItem = new PointLatLngAlt(pnew.Lat, pnew.Lng, 0);
                    m_bounds.Insert(idx+1, newItem);
                    return true;
                }
                idx++;
            }

            return false;
        }


        /// <summary>
        /// Moves the selected vertex by changing its Lat and Lng in place; does nothing when no
        /// vertex is selected.
        /// </summary>
        public void MoveSelectedBound(PointLatLng pnew)
        {
            if (m_selectedIndex < 0)
                return;

            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }



        readonly int m_wprad = 16;
        readonly int m_fenceType = 0;

        System.Drawing.PointF[] m_polygon;

        /// <summary>
        /// Index into m_bounds of the vertex chosen by BoundsPicker, or −1 for none.
        /// </summary>
        public int m_selectedIndex = -1;

        public bool m_editable = false;

        /// <summary>
        /// Screen positions of the vertices and edge midpoints as of the last render, in the same
        /// order as m_bounds.
        /// </summary>
        List<GPoint> m_points = new List<GPoint>();
        List<GPoint> m_midPoints = new List<GPoint>();

        List<PointLatLngAlt> m_bounds = new List<PointLatLngAlt>();

        /// <summary>
        /// The marker position is the first vertex, so an empty list throws. The list itself is
        /// kept, not copied.
        /// </summary>
        public GMapMarkerFence(List<PointLatLngAlt> bounds, string tag, int gf_type, bool editable) : base((PointLatLng) bounds[0])
        {
            m_bounds.Clear();
            m_bounds = bounds;
            m_fenceType = gf_type;
            m_editable = editable;
        }

        void ReGenerateBoundPoints()
        {
            m_points.Clear();
            m_midPoints.Clear();

            m_polygon = new PointF[m_bounds.Count];

            int c = 0;

            foreach (var item in m_bounds)
            {
                PointLatLng pc = (PointLatLng)item;
                // Each vertex is placed at the marker's local position plus the vertex's screen
                // offset from the marker's own geographic position.
                GPoint point = new GPoint(LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(pc).X), 
                                          LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(pc).Y));
                
                m_polygon[c++] = new PointF((float)point.X, (float)point.Y);

                
                m_points.Add(point);

                // From the second vertex on, adds the midpoint of the edge back to the previous
                // vertex.
                if (c > 1)
                {
                    m_midPoints.Add(m_points[c-2] + new GPoint((int)((m_points[c-1].X - m_points[c-2].X) * 0.5),
                                                               (int)((m_points[c-1].Y - m_points[c-2].Y) * 0.5)));
                }
            }

            // Closing-edge midpoint. Example: vertices (0,0), (10,0), (10,20) give midpoints
            // (5,0), (10,10) and then (5,10).
            m_midPoints.Add(m_points[0] + new GPoint((int)((m_points[m_points.Count - 1].X - m_points[0].X) * 0.5),
                                                     (int)((m_points[m_points.Count - 1].Y - m_points[0].Y) * 0.5)));
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            int drawRad = (int)(m_wprad * 0.5);

            // Rebuilt every frame so the shape follows panning, zooming and edits.
            ReGenerateBoundPoints();

            using (var fillBrush = new SolidBrush(Color.FromArgb(50, Color.Red)))
            using (var redPen = new Pen(Color.Red, 2))
            using (var whiteBrush = new SolidBrush(Color.White))
            using (var blackPen = new Pen(Color.Black, 2))
            {
                // Only exclusion fences (type 1) get the translucent red fill; every fence gets
                // the red outline.
                if (m_fenceType == 1)  // fenceExclusion
                    g.FillPolygon(fillBrush, m_polygon);

                g.DrawPolygon(redPen, m_polygon);

                if (m_editable)
                {
                    foreach (var item in m_points)
                    {
                        g.FillEllipse(whiteBrush, item.X - drawRad, item.Y - drawRad, (float)m_wprad, (float)m_wprad);
                        g.DrawEllipse(blackPen, item.X - drawRad, item.Y - drawRad, (float)m_wprad, (float)m_wprad);
                    }
                }

                if (m_editable)
                {
                    // Midpoint handles carry a plus sign so they can be told apart from vertex
                    // handles.
                    foreach (var item in m_midPoints)
                    {
                        g.FillEllipse(whiteBrush, item.X - drawRad, item.Y - drawRad, (float)m_wprad, (float)m_wprad);
                        g.DrawEllipse(blackPen, item.X - drawRad, item.Y - drawRad, (float)m_wprad, (float)m_wprad);
                        g.DrawLine(blackPen, item.X - drawRad + 3, item.Y, item.X + drawRad - 3, item.Y);
                        g.DrawLine(blackPen, item.X, item.Y - drawRad + 3, item.X, item.Y + drawRad - 3);
                    }
                }
            }
        }
    }
}
