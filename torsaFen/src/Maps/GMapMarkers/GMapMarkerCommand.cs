/*
 * Draws a command marker as a 24 px black disc with a gray ring and a pre-rendered caption in its
 * centre, shifted sideways by a multiple of the disc size. The caption bitmap and its measured
 * size are built once in the constructor and reused on every render. The disc turns green while
 * the connected vehicle's next waypoint, as text, equals the caption.
 */
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    internal class GMapMarkerCommand : GMapMarker
    {
        SizeF m_TxtSize;

        public string Caption
        {
            get
            {
                return m_caption;
            }
        }

        readonly string m_wpno = "";
        readonly string m_caption = "";
        readonly int m_wprad = 24;
        readonly int m_shift = 1;

        readonly Color m_wpcolor = Color.Gray;

        Dictionary<string, Bitmap> m_fontBitmaps = new Dictionary<string, Bitmap>();


        public GMapMarkerCommand(PointLatLng p, string wpno, string caption, int shift) : base(p)
        {
            m_wpno = wpno;
            m_caption = caption;
            m_shift = shift;

            // Renders the caption once; m_TxtSize keeps its size so OnRender can centre it.
            if (!m_fontBitmaps.ContainsKey(caption))
            {
                m_fontBitmaps[caption] = MakeCaption(caption, m_wprad, out m_TxtSize);
            }
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (m_wprad == 0 || Overlay.Control == null)
                return;

            int drawRad = m_wprad / 2;

            // Horizontal pixel shift for disc and caption: a shift of 2 moves both 48 px right of
            // the point.
            int eqShift = m_shift*m_wprad;

            Brush backBrush = Brushes.Black;

            // Without a connection the disc stays black.
            if (MainView.MavConnection != null)
            {
                if(MainView.MavConnection.CurrentState.NextWaypoint.ToString() == m_caption)
                    backBrush = Brushes.Green;
                else
                    backBrush = Brushes.Black;
            }

            g.FillEllipse(backBrush, LocalPosition.X - drawRad + eqShift, LocalPosition.Y - drawRad, m_wprad, m_wprad);
            using (Pen wpPen = new Pen(m_wpcolor, 2))
                g.DrawArc(wpPen, LocalPosition.X - drawRad + eqShift, LocalPosition.Y - drawRad, m_wprad, m_wprad, 0, 360);

            g.DrawImageUnscaled(m_fontBitmaps[m_caption], (int)(LocalPosition.X - (m_TxtSize.Width) * 0.5) + eqShift, (int)(LocalPosition.Y - m_TxtSize.Height * 0.5));
        }

        
    }
}
