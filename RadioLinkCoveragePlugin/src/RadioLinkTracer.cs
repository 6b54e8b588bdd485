/*
 * Estimates line-of-sight radio coverage along a mission route over terrain. The constructor turns
 * the navigation waypoints into probe points spaced along each leg. It places the ground station
 * at the first probe point, raised DeviceHeight above the srtm terrain height. It then marks each
 * probe as reachable or blocked by sampling terrain along the straight line from station to probe.
 * RadioLink keeps the route order, so it can be drawn as a path.
 */
using System;
using System.Collections.Generic;
using Utilities;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen;

namespace RadioLinkCoveragePlugin
{
    /// <summary>
    /// One traced route point; Signal is 1 when the line of sight is clear and 0 when terrain
    /// blocks it.
    /// </summary>
    public struct RadioCoverage
    {
        public float Lat;
        public float Lng;
        public UInt16 Signal;
    }

    public class RadioLinkTracer
    {
        private PointLatLng _devicePosition;
        private float _deviceHeight;
        public List<PointLatLngAlt> PointCloud;
        public List<RadioCoverage> RadioLink;
        public float DeviceHeight
        {
            get
            {
                return this._deviceHeight;
            }
            set
            {
                if (this._deviceHeight != value)
                {
                    this._deviceHeight = value;
                }
            }
        }

        public PointLatLng DevicePosition
        {
            get
            {
                return this._devicePosition;
            }
            set
            {
                if (this._devicePosition != value)
                {
                    this._devicePosition = value;
                }
            }
        }

        public PointLatLngAlt UAVCrashPoint = new PointLatLngAlt();

        public RadioLinkTracer(PointLatLng DevicePosition,List<Locationwp> wps,float DeviceHeight)
        {
            this._devicePosition = DevicePosition;
            this._deviceHeight = DeviceHeight;
            this.PointCloud = new List<PointLatLngAlt>();
            PointCloud = generatePointCloud(wps);
            RadioLink = new List<RadioCoverage>();
            if (PointCloud.Count > 0)
            {   
                // The station position is taken from the first probe point rather than the
                // DevicePosition argument, and its altitude is the srtm terrain height plus
                // DeviceHeight.
                PointLatLngAlt startPoint = new PointLatLngAlt(PointCloud[0].Lat, PointCloud[0].Lng);
                startPoint.Alt = (float)srtm.getAltitude(startPoint.Lat, startPoint.Lng, 16).alt + DeviceHeight;
                RadioLink.Clear();
                foreach (PointLatLngAlt p in PointCloud)
                {
                    RadioCoverage newRadioPoint = new RadioCoverage();
                    newRadioPoint.Lat = (float)p.Lat;
                    newRadioPoint.Lng = (float)p.Lng;
                    // Probe altitudes are shifted by the station altitude, so waypoint altitudes
                    // are treated as relative to it. This changes the PointCloud entries in place:
                    // a station at 105 and a probe at 100 give 205.
                    p.Alt = startPoint.Alt + p.Alt;
                    newRadioPoint.Signal = getSignalQuality(startPoint, p, 10);

                    RadioLink.Add(newRadioPoint);
                }
            }
        }

        private List<PointLatLngAlt> generatePointCloud(List<Locationwp> wps)
        {
            List<PointLatLngAlt> PointCloud = new List<PointLatLngAlt>();
            if (wps.Count == 0) return null;

            PointLatLngAlt DevicePt = wps[0].toLatLonAlt();

            int pidx = 0;
            for (int i = 0; i < wps.Count; i++)
            {
                // Only navigation commands form legs. Each one after the first is paired with an
                // earlier item, found by walking back past items that are not navigation commands,
                // and the leg between them is probed.
                if (!Common.isNavigationCommand(wps[i])) continue;
                if (pidx > 0)
                {
                    PointLatLngAlt PtB = wps[i].toLatLonAlt();
                    int ii = 1;
                    Locationwp wp = wps[i - ii];
                    while (!Common.isNavigationCommand(wp))
                    {
                        if (i - ii < 0)
                        {
                            break;
                        }
                        wp = wps[i - ii];
                        ii++;
                    }
                    PointLatLngAlt PtA = wp.toLatLonAlt();
                    PointCloud.AddRange(generateProbePoints(PtA, PtB));
                }
                pidx++;
            }

            return PointCloud;
        }

        private List<PointLatLngAlt> generateProbePoints(PointLatLngAlt startPt, PointLatLngAlt endPt, int probe_range = 30)
        {
            List<PointLatLngAlt> probe_list = new List<PointLatLngAlt>();
            float dist = (float)startPt.GetDistance(endPt);
            float bearing = (float)startPt.GetBearing(endPt);
            // The probe count is the leg length divided by probe_range, rounded. A leg of 100 with
            // the default 30 gives 3 probes at 0, 30 and 60 along the bearing, so the leg end
            // itself is not probed here.
            int probe_count = (int)Math.Round(dist / probe_range);
            float step_altitude = (float)((endPt.Alt - startPt.Alt) / probe_count);
            for(int i = 0; i<probe_count; i++)
            {
                PointLatLngAlt p = startPt.newpos(bearing, i * probe_range);
                startPt.Alt += step_altitude;
                probe_list.Add(p);
            }
            return probe_list;
        }

        /// <summary>
        /// Returns 1 if the straight line from startPt to endPt stays at or above the terrain at
        /// each of probes evenly spaced samples, endPt included. It returns 0 at the first sample
        /// where the terrain is higher, and a count below 2 is raised to 2.
        /// </summary>
        private UInt16 getSignalQuality(PointLatLngAlt startPt, PointLatLngAlt endPt, int probes=30)
        {
            if (probes < 2) probes = 2;
            float dist = (float)startPt.GetDistance(endPt);
            float step_dist = dist / probes;
            float bearing = (float)startPt.GetBearing(endPt);
            float step_altitude = (float)((endPt.Alt - startPt.Alt) / probes);
            for (int i = 1; i <= probes; i++)
            {
                var probe = startPt.newpos(bearing, i * step_dist);
                float altitude = (float)srtm.getAltitude(probe.Lat, probe.Lng, 16).alt;
                // The line height at sample i is linear between the two ends: with start 105, end
                // 205 and 10 probes, sample 3 blocks only if the terrain there is above 135.
                if(altitude > (startPt.Alt + i * step_altitude))
                {
                    return 0;
                }
            }
            return 1;
        }
    }
}
