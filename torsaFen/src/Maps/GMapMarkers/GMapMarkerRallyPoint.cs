/*
 * Draws a rally point as a 24 px black disc with a light gray ring, centred on its position, with
 * its caption centred inside. The caption is rendered to a bitmap once in the constructor. Its
 * measured size is kept so each render can centre it without measuring again.
 */
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    public class GMapMarkerRallyPoint: GMapMarker
    {
        SizeF m_TxtSize;

        readonly string m_wpno = "";
        readonly string m_caption = "";
        readonly int m_wprad = 24;

        readonly Color m_wpcolor = Color.LightGray;

        Dictionary<string, Bitmap> m_fontBitmaps = new Dictionary<string, Bitmap>();


        public GMapMarkerRallyPoint(PointLatLng p, string wpno, string caption) : base(p)
        {
            m_wpno = wpno;
            m_caption = caption;

            if (!m_fontBitmaps.ContainsKey(caption))
            {
                m_fontBitmaps[caption] = MakeCaption(caption, m_wprad, out m_TxtSize);
            }
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            // Half the disc size, so the 24 px disc and ring are centred on the marker's local
            // position.
            int drawRad = m_wprad / 2;
            g.FillEllipse(Brushes.Black, LocalPosition.X - drawRad, LocalPosition.Y - drawRad, m_wprad, m_wprad);
            using (Pen wpPen = new Pen(m_wpcolor, 2))
                g.DrawArc(wpPen, LocalPosition.X - drawRad, LocalPosition.Y - drawRad, m_wprad, m_wprad, 0, 360);

            g.DrawImageUnscaled(m_fontBitmaps[m_caption], (int)(LocalPosition.X - m_TxtSize.Width * 0.5), (int)(LocalPosition.Y - m_TxtSize.Height * 0.5));
        }
    }
}
