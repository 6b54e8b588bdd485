// Stand-in for the System.Device location API (laptop GPS watcher) that Mono lacks: a device with no
// position, so the watcher starts but PositionChanged never fires.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class GeoPosition<T>
    {
        public T Location { get; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPosition<T> Position { get; }
    }

    public class GeoCoordinateWatcher
    {
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            return true;
        }
    }
}
