/*
 * Draws the ground station icon above and slightly to the right of its map position, so the
 * image's lower-left corner sits near the point; the graphics transform is restored after drawing.
 */
using torsaFen.Properties;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.Maps.GMapMarkers
{
    public class GMapMarkerGCS : GMapMarker
    {
        readonly Bitmap m_icon = Resources.gcs_position;


        public GMapMarkerGCS(PointLatLng p) : base(p)
        {
            Size = m_icon.Size;

        }


        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            Matrix objtransform = g.Transform;
            g.TranslateTransform(LocalPosition.X, (float)LocalPosition.Y);

            g.DrawImageUnscaled(m_icon, -2, -m_icon.Height + 2);

            g.Transform = objtransform;
            objtransform.Dispose();
        }
    }
}
