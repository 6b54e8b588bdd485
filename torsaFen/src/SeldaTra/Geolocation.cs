/*
 * Keeps the most recent position reported by the Windows location service in one shared instance.
 * The constructor starts the watcher and subscribes to position changes, and GetLocation returns
 * the last value seen.
 */
using GMap.NET;
using System;
using System.Device.Location;
using System.Diagnostics;
using System.Security;

namespace torsaFen.SeldaTra
{
    [SecurityCritical]
    public class Geolocation
    {
        private GeoCoordinateWatcher watcher;
        private PointLatLng Location;

        public static Geolocation _instance;

        private Geolocation() {
            Location = PointLatLng.Empty;

            watcher = new GeoCoordinateWatcher();

            // Waits up to one second for the service to start, allowing the permission prompt. If
            // it fails, no handler is attached and GetLocation stays PointLatLng.Empty.
            bool started = watcher.TryStart(false, TimeSpan.FromMilliseconds(1000));
            if (started)
                watcher.PositionChanged += Watcher_PositionChanged;
            else
                Debug.WriteLine("Failed to start GeoCoordinateWatcher");
            
        }

        private void Watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            Location = new PointLatLng(e.Position.Location.Latitude, e.Position.Location.Longitude);
        }

        public static Geolocation GetInstance()
        {
            if (_instance == null)
                _instance = new Geolocation();
            return _instance;
        }

        public PointLatLng GetLocation
        {
            get
            {
                // PointLatLng.Empty until the first position event arrives.
                return Location;
            }
        }
    }
}
