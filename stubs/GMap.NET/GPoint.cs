// Stand-in for the GMap.NET library: an integer pixel point (long coordinates).
namespace GMap.NET
{
    public struct GPoint
    {
        public GPoint(long x, long y)
        {
            X = x;
            Y = y;
        }

        public long X { get; set; }
        public long Y { get; set; }

        public static GPoint operator +(GPoint a, GPoint b) { return new GPoint(a.X + b.X, a.Y + b.Y); }
    }
}
