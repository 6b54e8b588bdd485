/*
 * Draws a mission's radio coverage as a polyline on the map. The marker is anchored at the first
 * coverage point. On each render it converts every point to pixels and joins neighbours with a
 * thick line coloured by signal.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Collections.Generic;
using System.Drawing;
using Utilities;

namespace RadioLinkCoveragePlugin
{
    class GMapMarkerRadioLink : GMapMarker
    {
        private PointF[] m_polygon;
        private List<RadioCoverage> m_RadioLink = new List<RadioCoverage>();
        
        /// <summary>
        /// The list must hold at least one point, because its first entry becomes the marker
        /// position; the plugin only builds this marker for non-empty lists.
        /// </summary>
        public GMapMarkerRadioLink(List<RadioCoverage> RadioLink) : base(new PointLatLngAlt(RadioLink[0].Lat,RadioLink[0].Lng))
        {
            m_RadioLink.Clear();
            m_RadioLink = RadioLink;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            int c = 0;
            m_polygon = new PointF[m_RadioLink.Count];
            PointF prePoint = new PointF();
            foreach (RadioCoverage item in m_RadioLink)
            {
                PointLatLng itemPointLatLng = new PointLatLng(item.Lat, item.Lng);
                // The pixel position is the marker's LocalPosition shifted by the point's offset
                // from the marker in control coordinates, so the line stays aligned with where the
                // marker itself is drawn.
                GPoint itemGPoint = new GPoint((LocalPosition.X - ((Overlay.Control.FromLatLngToLocal(Position).X) - (Overlay.Control.FromLatLngToLocal(itemPointLatLng).X))), (LocalPosition.Y - ((Overlay.Control.FromLatLngToLocal(Position).Y) - (Overlay.Control.FromLatLngToLocal(itemPointLatLng).Y))));
                if (c == 0) prePoint = new PointF((float)itemGPoint.X, (float)itemGPoint.Y);
                m_polygon[c] = new PointF((float)itemGPoint.X, (float)itemGPoint.Y);
                if(c > 0)
                {
                    // Colour comes from the segment's end point: blue when its Signal is above
                    // zero, red when the tracer found terrain in the way.
                    using (Pen pen = new Pen(item.Signal > 0 ? Color.Blue : Color.Red, 5))
                        g.DrawLine(pen, m_polygon[c - 1], m_polygon[c]);
                }
                c++;
            }
        }
    }
}
