// Stand-in for the GMap.NET library's marker namespace. The program names it in `using` lines
// (GMapMarkerArrow, DockMap.3, DockMap.7) but uses none of its markers, so it holds only the pin colours.
namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType
    {
        green,
        red,
        blue
    }
}
