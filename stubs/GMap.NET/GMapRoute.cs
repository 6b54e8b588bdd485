// Stand-in for the GMap.NET library: a polyline through geographic points, drawn by the control.
using System.Collections.Generic;
using System.Drawing;

namespace GMap.NET.WindowsForms
{
    public class GMapRoute
    {
        public GMapRoute(string name) : this(null, name)
        {
        }

        public GMapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Name = name;
            Points = points == null ? new List<PointLatLng>() : new List<PointLatLng>(points);
            Stroke = new Pen(Color.FromArgb(144, Color.MidnightBlue), 5);
        }

        public string Name { get; set; }
        public List<PointLatLng> Points { get; private set; }
        public Pen Stroke { get; set; }
    }

    public class GMapPolygon
    {
        public GMapPolygon(List<PointLatLng> points, string name)
        {
            Name = name;
            Points = new List<PointLatLng>(points);
            Stroke = new Pen(Color.FromArgb(155, Color.MidnightBlue), 5);
            Fill = new SolidBrush(Color.FromArgb(155, Color.AliceBlue));
        }

        public string Name { get; set; }
        public List<PointLatLng> Points { get; private set; }
        public Pen Stroke { get; set; }
        public Brush Fill { get; set; }
    }
}
