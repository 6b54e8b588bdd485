/*
 * Draws one mission waypoint as a coloured ring on a filled disc, with its caption image centred
 * on it. The disc turns dark green and gets an orange outer ring when this waypoint is the
 * vehicle's next one, or when it is an active home point captioned "H". The caption is rendered to
 * a bitmap once, in the constructor, and reused on every frame. ButtonPicker hit-tests two button
 * positions and records which one was hit in buttonPressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    class GMapMarkerWP : GMapMarker
    {
        private readonly int m_waypointId;
        
        private readonly string m_caption = "";
        public string Caption 
        {
            get { return m_caption; }
        }

        private readonly bool m_isActive = false;

        private readonly int m_wprad = 24;
        private readonly Color m_wpcolor = Color.LimeGreen;

        // internal variables
        private SizeF m_TxtSize;

        /// <summary>
        /// Caption bitmaps are keyed by caption text; OnRender looks up m_caption here, so the
        /// constructor must have filled in that key.
        /// </summary>
        private Dictionary<string, Bitmap> m_fontBitmaps = new Dictionary<string, Bitmap>();

        /// <summary>
        /// 0 means the increase button was hit, 1 the decrease button, and -1 neither.
        /// </summary>
        public int buttonPressed = -1;
        private GPoint increaseBtn = new GPoint(0, 0);
        private GPoint decreaseBtn = new GPoint(0, 0);
        public bool drawButtons = false;
        

        public GMapMarkerWP(PointLatLng p, int waypointId, string caption, Color? color, bool isActive = false) : base(p)
        {
            m_waypointId = waypointId;
            m_caption = caption;
            // A null colour falls back to lime green.
            m_wpcolor = color ?? Color.LimeGreen;
            m_isActive = isActive;

            if (!m_fontBitmaps.ContainsKey(caption))
            {
                m_fontBitmaps[caption] = MakeCaption(caption, m_wprad, out m_TxtSize);
            }
        }

        public bool ButtonPicker(int x, int y, int picker_offset = 7)
        {
            // |offset - (x - btn.X)| < offset holds only when x - btn.X lies strictly between 0
            // and 2*offset. With 7, x must be btn.X+1 to btn.X+13, and the same applies to y. The
            // increase button wins if both boxes match.
            if (Math.Abs(picker_offset - (x - increaseBtn.X)) < picker_offset &&
               Math.Abs(picker_offset - (y - increaseBtn.Y)) < picker_offset)
            {
                buttonPressed = 0;
                return true;
            }
            else if (Math.Abs(picker_offset - (x - decreaseBtn.X)) < picker_offset &&
                     Math.Abs(picker_offset - (y - decreaseBtn.Y)) < picker_offset)
            {
                buttonPressed = 1;
                return true;
            }
            buttonPressed = -1;
            return false;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (m_wprad == 0 || Overlay.Control == null)
                return;

            int pointRad = (int)(m_wprad * 0.5);

            // The vehicle's next waypoint number is reduced by one to compare with this marker's
            // id; without a connection, id 0 counts as next.
            int nextWPIdx = MainView.MavConnection == null ? 0 : MainView.MavConnection.CurrentState.NextWaypoint - 1;
            Brush bgBrush = (m_waypointId == nextWPIdx) ? Brushes.DarkGreen : Brushes.Black;

            if (m_caption.Equals("H") && m_isActive)
            {
                bgBrush = Brushes.DarkGreen;
            }

            // The orange ring has a 30 px diameter, so it sits just outside the 24 px waypoint
            // disc.
            if (m_waypointId == nextWPIdx || (m_caption.Equals("H") && m_isActive))
                using (Pen activePen = new Pen(Color.Orange, 2))
                    g.DrawArc(activePen, LocalPosition.X - 15, LocalPosition.Y - 15, 30, 30, 0, 360);

            g.FillEllipse(bgBrush, LocalPosition.X - pointRad, LocalPosition.Y - pointRad, m_wprad, m_wprad);
            using (Pen wpPen = new Pen(m_wpcolor, 2))
                g.DrawArc(wpPen, LocalPosition.X - pointRad, LocalPosition.Y - pointRad, m_wprad, m_wprad, 0, 360);

            // The cached caption bitmap is drawn unscaled and centred on the marker, using the
            // text size measured when it was built.
            g.DrawImageUnscaled(m_fontBitmaps[m_caption],
                (int)(LocalPosition.X - m_TxtSize.Width * 0.5),
                (int)(LocalPosition.Y - m_TxtSize.Height * 0.5));
        }
    }
}
