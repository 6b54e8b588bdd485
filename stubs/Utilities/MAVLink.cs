// Stand-in for the support library's MAVLink enums: the mission command ids (public MAVLink
// common set, plus 50000/50001 for survey and corridor items) and frames the mission code uses.

public class MAVLink
{
    public enum MAV_CMD : ushort
    {
        WAYPOINT = 16,
        LOITER_UNLIM = 17,
        LOITER_TURNS = 18,
        LOITER_TIME = 19,
        RETURN_TO_LAUNCH = 20,
        LAND = 21,
        TAKEOFF = 22,
        LOITER_TO_ALT = 31,
        VTOL_TAKEOFF = 84,
        VTOL_LAND = 85,
        DELAY = 93,
        DO_JUMP = 177,
        DO_CHANGE_SPEED = 178,
        DO_LAND_START = 189,
        DO_SET_ROI_LOCATION = 195,
        DO_DIGICAM_CONTROL = 203,
        DO_SET_CAM_TRIGG_DIST = 206,
        DO_VTOL_TRANSITION = 3000,
        FENCE_POLYGON_VERTEX_INCLUSION = 5001,
        FENCE_POLYGON_VERTEX_EXCLUSION = 5002,
        FENCE_CIRCLE_INCLUSION = 5003,
        FENCE_CIRCLE_EXCLUSION = 5004,
        RALLY_POINT = 5100,
        SURVEY_GRID = 50000,
        CORRIDOR_SCAN = 50001,
    }

    public enum MAV_FRAME : byte
    {
        GLOBAL = 0,
        GLOBAL_RELATIVE_ALT = 3,
    }

    public enum MAV_VTOL_STATE : byte
    {
        UNDEFINED = 0,
        TRANSITION_TO_FW = 1,
        TRANSITION_TO_MC = 2,
        MC = 3,
        FW = 4,
    }
}
