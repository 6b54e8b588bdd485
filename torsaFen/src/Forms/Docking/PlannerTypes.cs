using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.Forms.Docking
{
    /// <summary>The map's planning tools; the selected one decides what a click on the map adds.</summary>
    public enum GdPlannerTools
    {
        TAKEOFF,
        WAYPOINT,
        LOITER,
        SURVEY_GRID_PATTERN,
        CORRIDOR_PATTERN,
        LAND,
        POI,
        GEOFENCE,
        GEOFENCE_CIRCLE,
        RALLY
    }

    /// <summary>The flight route DockMap has just drawn.</summary>
    public class FlightRouteEventArgs : EventArgs
    {
        public List<PointLatLngAlt> Route { get; set; }
    }
}
