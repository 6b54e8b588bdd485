// Stand-in for the GMap.NET library: a marker's tooltip, a framed box with the marker's
// ToolTipText drawn beside the marker's point.
using System.Drawing;

namespace GMap.NET.WindowsForms.ToolTips
{
    public class GMapToolTip
    {
        static readonly Font font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);

        public GMapToolTip(GMapMarker marker)
        {
            Marker = marker;
        }

        public GMapMarker Marker { get; private set; }

        public virtual void OnRender(Graphics g)
        {
            if (string.IsNullOrEmpty(Marker.ToolTipText))
                return;
            SizeF size = g.MeasureString(Marker.ToolTipText, font);
            // the marker's own point is LocalPosition without its Offset
            float x = Marker.LocalPosition.X - Marker.Offset.X + 14;
            float y = Marker.LocalPosition.Y - Marker.Offset.Y - size.Height - 14;
            var rect = new RectangleF(x, y, size.Width + 10, size.Height + 6);
            using (var fill = new SolidBrush(Color.FromArgb(222, Color.AliceBlue)))
                g.FillRectangle(fill, rect);
            g.DrawRectangle(Pens.MidnightBlue, rect.X, rect.Y, rect.Width, rect.Height);
            g.DrawString(Marker.ToolTipText, font, Brushes.Navy, x + 5, y + 3);
        }
    }
}
