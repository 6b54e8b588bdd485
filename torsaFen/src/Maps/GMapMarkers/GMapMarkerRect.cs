/*
 * Draws a circle wprad pixels across at the marker, using a pen whose first assigned colour can be
 * restored later.
 */
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace torsaFen.Maps.GMapMarkers
{
    [Serializable]
    public class GMapMarkerRect : GMapMarker
    {
        public GMapMarker InnerMarker;

        public Pen Pen = new Pen(Brushes.White, 2);

        public Color Color
        {
            get { return Pen.Color; }
            set
            {
                // Only the first colour ever assigned is remembered; ResetColor goes back to it,
                // or to white when none was set.
                if (!initcolor.HasValue)
                    initcolor = value;
                Pen.Color = value;
            }
        }

        public void ResetColor()
        {
            if (initcolor.HasValue)
                Color = (Color)initcolor;
            else
                Color = Color.White;
        }

        public bool IsSelected = false;

        Color? initcolor = null;
        public int wprad = 24;

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
            Pen.DashStyle = DashStyle.Solid;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (wprad == 0)
                return;

            if (Overlay.Control == null)
                return;

            // Size and Offset follow wprad on every render, and a wprad of 0 draws nothing.
            Size = new System.Drawing.Size(wprad, wprad);
            Offset = new System.Drawing.Point(-Size.Width / 2, -Size.Height / 2);
            g.DrawArc(Pen, LocalPosition.X, LocalPosition.Y, wprad, wprad, 0, 360);
        }
    }
}
