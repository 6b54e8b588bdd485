// Stand-in for the GMap.NET library: a plain coloured pin marker.
using System.Drawing;

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType
    {
        green,
        red,
        blue
    }

    public class GMarkerGoogle : GMapMarker
    {
        readonly Color color;

        public GMarkerGoogle(PointLatLng p, GMarkerGoogleType type) : base(p)
        {
            color = type == GMarkerGoogleType.green ? Color.LimeGreen : type == GMarkerGoogleType.red ? Color.Red : Color.DodgerBlue;
            Size = new Size(20, 32);
            Offset = new Point(-10, -32);
        }

        public override void OnRender(Graphics g)
        {
            // pin head at the top of the marker area, tip at the marker's point
            var head = new Rectangle(LocalPosition.X, LocalPosition.Y, 20, 20);
            var tip = new Point(LocalPosition.X + 10, LocalPosition.Y + 32);
            using (var brush = new SolidBrush(color))
            {
                g.FillPolygon(brush, new[] { new Point(LocalPosition.X + 3, LocalPosition.Y + 15), tip, new Point(LocalPosition.X + 17, LocalPosition.Y + 15) });
                g.FillEllipse(brush, head);
            }
            g.DrawEllipse(Pens.Black, head);
            g.FillEllipse(Brushes.White, LocalPosition.X + 7, LocalPosition.Y + 7, 6, 6);
        }
    }
}
