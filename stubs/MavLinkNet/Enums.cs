// Stand-in for the MavLinkNet library: the MAVLink enumerations the program uses, with the values
// of the public MAVLink definitions (common.xml) and the member names the program's code spells.
using System;

namespace MavLinkNet
{
    /// <summary>MAV_CMD. Int-based because callers unbox Enum.Parse results to int; uint16 on the wire.</summary>
    public enum MavCmd
    {
        WAYPOINT = 16,
        NAV_LOITER_UNLIM = 17,
        NAV_LOITER_TURNS = 18,
        NAV_LOITER_TIME = 19,
        RETURN_TO_LAUNCH = 20,
        NAV_LAND = 21,
        NAV_TAKEOFF = 22,
        NavContinueAndChangeAlt = 30,
        NAV_LOITER_TO_ALT = 31,
        NAV_VTOL_TAKEOFF = 84,
        NAV_VTOL_LAND = 85,
        NavGuidedEnable = 92,
        NAV_DELAY = 93,
        NavLast = 95,
        DO_SET_MODE = 176,
        DO_JUMP = 177,
        DO_CHANGE_SPEED = 178,
        DO_SET_HOME = 179,
        DO_LAND_START = 189,
        DO_REPOSITION = 192,
        DO_SET_ROI_LOCATION = 195,
        DoSetRoi = 201,
        DO_DIGICAM_CONTROL = 203,
        DO_SET_CAM_TRIGG_DIST = 206,
        PREFLIGHT_REBOOT_SHUTDOWN = 246,
        COMPONENT_ARM_DISARM = 400,
        SET_MESSAGE_INTERVAL = 511,
        REQUEST_MESSAGE = 512,
        REQUEST_AUTOPILOT_CAPABILITIES = 520,
        SetCameraMode = 530,
        DO_VTOL_TRANSITION = 3000,
        FENCE_POLYGON_VERTEX_INCLUSION = 5001,
        FENCE_POLYGON_VERTEX_EXCLUSION = 5002,
        FENCE_CIRCLE_INCLUSION = 5003,
        FENCE_CIRCLE_EXCLUSION = 5004,
        RALLY_POINT = 5100,
        USER_1 = 31010,
        // Not in common.xml: the program's own mission items for the survey and corridor tools.
        SURVEY_MISSION = 50000,
        CORRIDOR_SCAN = 50001
    }

    /// <summary>MAV_FRAME</summary>
    public enum MavFrame : byte
    {
        Global = 0,
        LocalNed = 1,
        Mission = 2,
        GlobalRelativeAlt = 3,
        GlobalInt = 5,
        GlobalRelativeAltInt = 6,
        GlobalTerrainAlt = 10,
        GlobalTerrainAltInt = 11
    }

    /// <summary>MAV_MISSION_TYPE</summary>
    public enum MavMissionType : byte { MISSION = 0, FENCE = 1, RALLY = 2, ALL = 255 }

    /// <summary>MAV_MISSION_RESULT</summary>
    public enum MavMissionResult : byte
    {
        OK = 0, ERROR = 1, UNSUPPORTED_FRAME = 2, UNSUPPORTED = 3, NO_SPACE = 4, INVALID = 5,
        INVALID_PARAM1 = 6, INVALID_PARAM2 = 7, INVALID_PARAM3 = 8, INVALID_PARAM4 = 9,
        INVALID_PARAM5_X = 10, INVALID_PARAM6_Y = 11, INVALID_PARAM7 = 12, INVALID_SEQUENCE = 13,
        DENIED = 14, OPERATION_CANCELLED = 15
    }

    /// <summary>MAV_RESULT (COMMAND_ACK.result)</summary>
    public enum MavResult : byte
    {
        ACCEPTED = 0, TEMPORARILY_REJECTED = 1, DENIED = 2, UNSUPPORTED = 3, FAILED = 4, IN_PROGRESS = 5, CANCELLED = 6
    }

    /// <summary>MAV_MODE_FLAG (HEARTBEAT.base_mode)</summary>
    [Flags]
    public enum UasModeFlag : byte
    {
        CustomMode = 1, Test = 2, Auto = 4, Guided = 8, Stabilize = 16, Hil = 32, ManualInput = 64, SafetyArmed = 128
    }

    /// <summary>MAV_STATE (HEARTBEAT.system_status)</summary>
    public enum UasState : byte
    {
        MAV_STATE_UNINIT = 0, MAV_STATE_BOOT = 1, MAV_STATE_CALIBRATING = 2, MAV_STATE_STANDBY = 3, MAV_STATE_ACTIVE = 4,
        MAV_STATE_CRITICAL = 5, MAV_STATE_EMERGENCY = 6, MAV_STATE_POWEROFF = 7, MAV_STATE_FLIGHT_TERMINATION = 8
    }

    /// <summary>MAV_TYPE (the values a ground station meets most)</summary>
    public enum MavType : byte
    {
        Generic = 0, FixedWing = 1, Quadrotor = 2, Helicopter = 4, Gcs = 6, Hexarotor = 13, Octorotor = 14,
        VtolTailsitterDuorotor = 19, VtolTailsitterQuadrotor = 20, VtolTiltrotor = 21, VtolFixedrotor = 22, VtolTailsitter = 23
    }

    /// <summary>MAV_AUTOPILOT</summary>
    public enum MavAutopilot : byte { Generic = 0, Invalid = 8, Px4 = 12 }

    /// <summary>STORAGE_STATUS</summary>
    public enum StorageStatus : byte { Empty = 0, Unformatted = 1, Ready = 2, NotSupported = 3 }

    /// <summary>MAV_SEVERITY (STATUSTEXT.severity)</summary>
    public enum MavSeverity : byte { Emergency = 0, Alert = 1, Critical = 2, Error = 3, Warning = 4, Notice = 5, Info = 6, Debug = 7 }

    /// <summary>MAV_PARAM_TYPE</summary>
    public enum MavParamType : byte
    {
        Uint8 = 1, Int8 = 2, Uint16 = 3, Int16 = 4, Uint32 = 5, Int32 = 6, Uint64 = 7, Int64 = 8, Real32 = 9, Real64 = 10
    }

    /// <summary>MAVLink frame format: v1 (0xFE) or v2 (0xFD).</summary>
    public enum WireProtocolVersion { v10, v20 }
}
