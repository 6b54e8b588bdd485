/*
 * The main map's content: its overlays (flight route, mission objects, guided target, ground
 * station, vehicles with their track), the markers DockMap draws the mission with, and the state of
 * the mouse and of the marker being edited.
 * Mission markers carry their mission tag in Tag. Waypoint-like markers get a GMapMarkerRect on
 * top with the same Tag and the marker as InnerMarker: the rectangle is what the map hit-tests,
 * picks and drags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.Maps.GMapMarkers;
using Utilities;

namespace torsaFen.Maps
{
    public class GMapClass
    {
        public GMapControl MapControl;

        public GMapOverlay objectsoverlay;
        public GMapOverlay planeoverlay;
        public GMapOverlay guidedoverlay;
        public GMapOverlay groundoverlay;
        private GMapOverlay routesoverlay;

        /// <summary>The vehicle's track, kept in planeoverlay's routes.</summary>
        public GMapRoute planetrack;

        /// <summary>Follows the mouse; a double click adds a waypoint at its position.</summary>
        public GMapMarker CurrentMarker;

        public GMapMarkerRect CurrentRectMarker;
        public GMapMarkerFence CurrentFenceMarker;
        public GMapMarkerFenceCircle CurrentFenceMarkerCircle;
        public GMapMarkerLoiter CurrentLoiterMarker;
        public GMapMarkerSurvey CurrentSurveyMarker;
        public GMapMarkerCoridor CurrentCoridorMarker;

        public PointLatLng MouseDownStart;
        public PointLatLng MouseDownEnd;
        public bool isMouseDown;
        public bool isMouseDraging;
        public bool isMouseClickOffMenu;

        /// <summary>Tag of the picked mission marker, or -1.</summary>
        public int SelectedPoint = -1;
        /// <summary>Number of the picked rally point, or -1.</summary>
        public int SelectedRallyPoint = -1;

        public void InitializeMap(GMapControl map)
        {
            MapControl = map;
            routesoverlay = new GMapOverlay("routes");
            objectsoverlay = new GMapOverlay("objects");
            guidedoverlay = new GMapOverlay("guided");
            groundoverlay = new GMapOverlay("ground");
            planeoverlay = new GMapOverlay("planes");
            foreach (var overlay in new[] { routesoverlay, objectsoverlay, guidedoverlay, groundoverlay, planeoverlay })
                map.Overlays.Add(overlay);

            planetrack = new GMapRoute("track") { Stroke = new Pen(Color.Red, 2) };
            CurrentMarker = new GMapMarkerRect(map.Position) { wprad = 0 };
        }

        public void SelectedPointReset()
        {
            SelectedPoint = -1;
            SelectedRallyPoint = -1;
        }

        /// <summary>Removes the mission's markers and route and forgets the marker being edited.</summary>
        public void MapCleanup()
        {
            objectsoverlay.Clear();
            lock (routesoverlay.Routes)
                routesoverlay.Clear();
            CurrentRectMarker = null;
            CurrentFenceMarker = null;
            CurrentFenceMarkerCircle = null;
            CurrentLoiterMarker = null;
            CurrentSurveyMarker = null;
            CurrentCoridorMarker = null;
            SelectedPointReset();
        }

        /// <summary>
        /// Draws the flight route through the points, solid up to the point at jumpStart (the first
        /// unlimited loiter, -1 for none) and dashed after it, with each leg's length when
        /// displayDistances is set. Points at 0,0 (no position yet) are left out.
        /// </summary>
        public void RegeneratePolygon(List<PointLatLngAlt> route, bool displayDistances, int jumpStart, bool clear)
        {
            lock (routesoverlay.Routes)
            {
                if (clear)
                    routesoverlay.Clear();

                int split = jumpStart >= 0 && jumpStart < route.Count ? jumpStart : route.Count - 1;
                routesoverlay.Routes.Add(new GMapRoute(Located(route.GetRange(0, split + 1)), "route")
                    { Stroke = new Pen(Color.Yellow, 2) });
                if (split < route.Count - 1)
                    routesoverlay.Routes.Add(new GMapRoute(Located(route.GetRange(split, route.Count - split)), "route after loiter")
                        { Stroke = new Pen(Color.Yellow, 2) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash } });

                if (!displayDistances)
                    return;
                List<PointLatLng> points = Located(route);
                for (int i = 1; i < points.Count; i++)
                {
                    double metres = new PointLatLngAlt(points[i - 1].Lat, points[i - 1].Lng, 0).GetDistance(new PointLatLngAlt(points[i].Lat, points[i].Lng, 0));
                    if (metres < 1)
                        continue;
                    string text = Math.Round(MainView.UnitsConverter.DistanceToDisplayUnits(metres)) + " " + MainView.UnitsConverter.GetDistanceUnits;
                    routesoverlay.Markers.Add(new DistanceLabel(new PointLatLng((points[i - 1].Lat + points[i].Lat) / 2, (points[i - 1].Lng + points[i].Lng) / 2), text));
                }
            }
        }

        /// <summary>Length of the route in metres, leaving out points at 0,0.</summary>
        public double getMissionDistance(List<PointLatLngAlt> route)
        {
            double distance = 0;
            PointLatLngAlt previous = null;
            foreach (PointLatLngAlt p in route)
            {
                if (p.Lat == 0 && p.Lng == 0)
                    continue;
                if (previous != null)
                    distance += previous.GetDistance(p);
                previous = p;
            }
            return distance;
        }

        private static List<PointLatLng> Located(List<PointLatLngAlt> route)
        {
            var points = new List<PointLatLng>();
            foreach (PointLatLngAlt p in route)
                if (p.Lat != 0 || p.Lng != 0)
                    points.Add(new PointLatLng(p.Lat, p.Lng));
            return points;
        }

        /// <summary>A non-navigation command, drawn as a small disc shifted sideways from its waypoint.</summary>
        public void addCommandMarker(string tag, string caption, string info, double lng, double lat, int shift)
        {
            objectsoverlay.Markers.Add(new GMapMarkerCommand(new PointLatLng(lat, lng), tag, caption, shift)
                { Tag = tag, ToolTipText = info, Size = new Size(24, 24) });
        }

        public void addTakeoffMarker(int index, string info, double lng, double lat)
        {
            AddPickable(new GMapMarkerWP(new PointLatLng(lat, lng), index, "T", null), index.ToString(), info);
        }

        public void addLandMarker(int index, string info, double lng, double lat)
        {
            AddPickable(new GMapMarkerWP(new PointLatLng(lat, lng), index, "L", null), index.ToString(), info);
        }

        /// <summary>A navigation waypoint numbered from 1; a pickable one can be selected and dragged.</summary>
        public void addWaypointMarker(int index, string info, double lng, double lat, Color? color, bool pickable, bool drawButtons)
        {
            var marker = new GMapMarkerWP(new PointLatLng(lat, lng), index, (index + 1).ToString(), color) { drawButtons = drawButtons };
            if (pickable)
                AddPickable(marker, index.ToString(), info);
            else
            {
                marker.Tag = index.ToString();
                objectsoverlay.Markers.Add(marker);
            }
        }

        /// <summary>A loiter with its circle (radius in metres); the caption defaults to the waypoint number.</summary>
        public void addLoiterMarker(int index, string info, double lng, double lat, string caption, int radius, float yaw)
        {
            AddPickable(new GMapMarkerLoiter(new PointLatLng(lat, lng), radius, index, caption ?? (index + 1).ToString(), yaw), index.ToString(), info);
        }

        /// <summary>The guided (fly here) target, with its details always shown.</summary>
        public void addGotoHereMarker(int index, double lng, double lat, double radius, double yaw, string info)
        {
            guidedoverlay.Markers.Add(new GMapMarkerLoiter(new PointLatLng(lat, lng), radius, index, "", (float)yaw, false)
                { ToolTipText = info, ToolTipMode = MarkerTooltipMode.Always });
        }

        public void addSurveyGridMarker(string tag, List<PointLatLngAlt> bounds, List<Locationwp> calibrationLocations, PointLatLngAlt position, string info, bool editable)
        {
            if (position == null)
                return;
            objectsoverlay.Markers.Add(new GMapMarkerSurvey(bounds, calibrationLocations, new PointLatLng(position.Lat, position.Lng), info, editable) { Tag = tag });
        }

        public void addCoridorGridMarker(string tag, List<PointLatLngAlt> bounds, List<Locationwp> calibrationLocations, PointLatLngAlt position, bool editable)
        {
            if (position == null)
                return;
            objectsoverlay.Markers.Add(new GMapMarkerCoridor(bounds, calibrationLocations, new PointLatLng(position.Lat, position.Lng), tag, editable) { Tag = tag });
        }

        public void addROIMarker(string tag, string caption, double lng, double lat)
        {
            AddPickable(new GMapMarkerROI(new PointLatLng(lat, lng), tag, caption), tag, null);
        }

        /// <summary>A fence polygon; type 0 includes, 1 excludes. Tag is the fence's number.</summary>
        public void addGeoFenceMarker(string tag, List<PointLatLngAlt> bounds, int type, bool editable)
        {
            if (bounds == null || bounds.Count == 0)
                return;
            objectsoverlay.Markers.Add(new GMapMarkerFence(bounds, tag, type, editable) { Tag = tag });
        }

        public void addGeoFenceCircleMarker(string tag, double lng, double lat, double radius, int type, bool editable)
        {
            AddPickable(new GMapMarkerFenceCircle(new PointLatLng(lat, lng), radius, type, tag, editable), tag, null);
        }

        public void addRallyPointMarker(string tag, string caption, double lng, double lat)
        {
            AddPickable(new GMapMarkerRallyPoint(new PointLatLng(lat, lng), tag, caption), tag, null);
        }

        private void AddPickable(GMapMarker marker, string tag, string info)
        {
            marker.Tag = tag;
            objectsoverlay.Markers.Add(marker);
            objectsoverlay.Markers.Add(new GMapMarkerRect(marker.Position) { InnerMarker = marker, Tag = tag, ToolTipText = info });
        }

        /// <summary>A leg's length written at its middle.</summary>
        private class DistanceLabel : GMapMarker
        {
            private readonly string text;

            public DistanceLabel(PointLatLng p, string text) : base(p)
            {
                this.text = text;
                IsHitTestVisible = false;
                ToolTipMode = MarkerTooltipMode.Never;
            }

            public override void OnRender(Graphics g)
            {
                using (var font = new Font(FontFamily.GenericSansSerif, 8f))
                {
                    SizeF size = g.MeasureString(text, font);
                    g.FillRectangle(Brushes.Black, LocalPosition.X - size.Width / 2, LocalPosition.Y - size.Height / 2, size.Width, size.Height);
                    g.DrawString(text, font, Brushes.White, LocalPosition.X - size.Width / 2, LocalPosition.Y - size.Height / 2);
                }
            }
        }
    }
}
