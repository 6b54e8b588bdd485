/*
 * Holds the PX4 flight-mode table and the MAVLink mission-command rules used by the station.
 * Flight modes are a fixed list that pairs a main mode and an AUTO sub mode with a display name.
 * GetModeByName turns a name back into those two numbers, and GetAvailableModes lists the names an
 * operator may select. The command helpers classify mission item ids: whether an item counts as
 * navigation, whether it is drawn, and which frame it is sent in. DeepCopy clones an object graph
 * through binary serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace torsaFen
{
    public class Common
    {
        /// <summary>
        /// Px4 main mode.
        /// </summary>
        public enum PX4_CUSTOM_MAIN_MODE
        {
            /// <summary>
            /// Numbering starts at 1 and each following member counts up by one, so MANUAL=1,
            /// ALTCTL=2 and so on up to SIMPLE=9. Inserting or reordering members would change
            /// every later value stored in Modes2Name.
            /// </summary>
            PX4_CUSTOM_MAIN_MODE_MANUAL = 1,
            PX4_CUSTOM_MAIN_MODE_ALTCTL,
            PX4_CUSTOM_MAIN_MODE_POSCTL,
            PX4_CUSTOM_MAIN_MODE_AUTO,
            PX4_CUSTOM_MAIN_MODE_ACRO,
            PX4_CUSTOM_MAIN_MODE_OFFBOARD,
            PX4_CUSTOM_MAIN_MODE_STABILIZED,
            PX4_CUSTOM_MAIN_MODE_RATTITUDE,
            PX4_CUSTOM_MAIN_MODE_SIMPLE, // unused, but reserved for future use
        }

        /*
         *   PX4 sub mode
         */
        public enum PX4_CUSTOM_SUB_MODE_AUTO
        {
            /// <summary>
            /// Also numbered from 1: READY=1, TAKEOFF=2, LOITER=3, MISSION=4, RTL=5, LAND=6,
            /// RTGS=7, FOLLOW_TARGET=8, PRECLAND=9.
            /// </summary>
            PX4_CUSTOM_SUB_MODE_AUTO_READY = 1,
            PX4_CUSTOM_SUB_MODE_AUTO_TAKEOFF,
            PX4_CUSTOM_SUB_MODE_AUTO_LOITER,
            PX4_CUSTOM_SUB_MODE_AUTO_MISSION,
            PX4_CUSTOM_SUB_MODE_AUTO_RTL,
            PX4_CUSTOM_SUB_MODE_AUTO_LAND,
            PX4_CUSTOM_SUB_MODE_AUTO_RTGS,
            PX4_CUSTOM_SUB_MODE_AUTO_FOLLOW_TARGET,
            PX4_CUSTOM_SUB_MODE_AUTO_PRECLAND
        };

        /// <summary>
        /// The key of one mode entry. sub_mode is 0 for every main mode except AUTO, canBeSet marks
        /// the modes returned by GetAvailableModes, and both airframe flags are true for every
        /// entry in the table.
        /// </summary>
        public struct Modes2Name
        {
            public Modes2Name(uint main_mode, uint sub_mode, bool canBeSet, bool fixedWing, bool multiRotor)
            {
                this.main_mode = main_mode;
                this.sub_mode = sub_mode;
                this.canBeSet = canBeSet;
                this.fixedWing = fixedWing;
                this.multiRotor = multiRotor;
            }

            public uint main_mode;
            public uint sub_mode;
            public bool canBeSet;
            public bool fixedWing;
            public bool multiRotor;
        }

        /// <summary>
        /// Builds a fresh list on every call, so callers may change it freely. Order matters to
        /// GetModeByName, which takes the first name containing the search text: LAND sits ahead of
        /// PRECLAND, so a search for "land" resolves to (AUTO, LAND).
        /// </summary>
        public static List<KeyValuePair<Modes2Name, string>> getAvailableModesList()
        {
            // Main    Sub     Name       canBeSet  fixedWing   MultiRotor

            List<KeyValuePair<Modes2Name, string>> list = new List<KeyValuePair<Modes2Name, string>>
            {
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_MANUAL, 0, false, true, true ), "MANUAL"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_STABILIZED, 0, false, true, true ), "STABILIZED"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_ACRO, 0, false, true, true ), "ACRO"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_RATTITUDE, 0, false, true, true ), "RATTITUDE"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_ALTCTL, 0, false, true, true ), "ALTITUDE"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_POSCTL, 0, false, true, true ), "POSITION"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_OFFBOARD, 0, false, true, true ), "OFFBOARD"),

                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_LOITER, true, true, true ), "LOITER"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_MISSION, true, true, true ), "MISSION"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_RTL, true, true, true ), "RETURN"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_FOLLOW_TARGET, false, true, true ), "FOLLOWME"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_LAND, true, true, true ), "LAND"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_PRECLAND, false, true, true ), "PRECLAND"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_READY, false, true, true ), "READY"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_RTGS, false, true, true ), "RTGS"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO, (uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_TAKEOFF, false, true, true ), "TAKEOFF")
            };

            return list;
        }

        public static void GetModeByName(string ModeName, out uint mainMode, out uint subMode)
        {
            // Zero for both outputs means no entry matched.
            mainMode = 0;
            subMode = 0;

            List<KeyValuePair<Modes2Name, string>> layers = getAvailableModesList();

            // Matching is by substring on the upper-cased input, not by equality. For example,
            // "pos" finds POSITION, and an empty string matches the first entry, MANUAL (1, 0). A
            // null name throws.
            for (int i = 0; i < layers.Count; i++)
                if (layers.ElementAt(i).Value.Contains(ModeName.ToUpper()))
                {
                    mainMode = layers.ElementAt(i).Key.main_mode;
                    subMode = layers.ElementAt(i).Key.sub_mode;
                    return;
                }

        }

        public static List<string> GetAvailableModes()
        {
            // Only LOITER, MISSION, RETURN and LAND have canBeSet, so this returns those four
            // names in table order.
            List<string> resultList = new List<string>();

            List<KeyValuePair<Modes2Name, string>> layers = getAvailableModesList();

            foreach (KeyValuePair<Modes2Name, string> l in layers)
                if (l.Key.canBeSet)
                    resultList.Add(l.Value);

            return resultList;
        }

        /// <summary>
        /// Classifies the item by its id alone.
        /// </summary>
        public static bool isNavigationCommand(Utilities.Locationwp waypoint)
        {
            return isNavigationCommand(waypoint.id);
        }

        public static bool isNavigationCommand(ushort command)
        {
            // The listed commands return false. Every other id, including ones MavLinkNet doesn't
            // name, returns true, so items are treated as navigation by default.
            switch (command)
            {
                // Make sure only condition/navigation commands are uploaded, and no restricted commands
                case (ushort)MavLinkNet.MavCmd.RETURN_TO_LAUNCH:
                case (ushort)MavLinkNet.MavCmd.NAV_DELAY:
                case (ushort)MavLinkNet.MavCmd.DO_JUMP:
                case (ushort)MavLinkNet.MavCmd.DO_CHANGE_SPEED:
                case (ushort)MavLinkNet.MavCmd.DO_LAND_START:
                case (ushort)MavLinkNet.MavCmd.DO_SET_ROI_LOCATION:
                case (ushort)MavLinkNet.MavCmd.DO_DIGICAM_CONTROL:
                case (ushort)MavLinkNet.MavCmd.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MavLinkNet.MavCmd.SetCameraMode:
                case (ushort)MavLinkNet.MavCmd.DO_VTOL_TRANSITION:
                case (ushort)MavLinkNet.MavCmd.RALLY_POINT:
                    return false;
            }

            return true;
        }

        public static bool isWaypointDrawable(ushort command)
        {
            // Every id below NavLast is drawable except NavContinueAndChangeAlt and
            // NavGuidedEnable. The switch below doesn't list those two either, so they return
            // false.
            if (command < (ushort)MavLinkNet.MavCmd.NavLast &&
                command != (ushort)MavLinkNet.MavCmd.NavContinueAndChangeAlt &&
                command != (ushort)MavLinkNet.MavCmd.NavGuidedEnable)
                return true;

            // Ids at or above NavLast are drawable only if listed here; 50000 and 50001 are
            // matched as raw numbers.
            switch (command)
            {
                case (ushort)MavLinkNet.MavCmd.RETURN_TO_LAUNCH:
                case (ushort)MavLinkNet.MavCmd.NAV_DELAY:
                case (ushort)MavLinkNet.MavCmd.DO_JUMP:
                case (ushort)MavLinkNet.MavCmd.DO_CHANGE_SPEED:
                case (ushort)MavLinkNet.MavCmd.DO_LAND_START:
                case (ushort)MavLinkNet.MavCmd.DO_SET_ROI_LOCATION:
                case (ushort)MavLinkNet.MavCmd.DoSetRoi:
                case (ushort)MavLinkNet.MavCmd.DO_DIGICAM_CONTROL:
                case (ushort)MavLinkNet.MavCmd.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MavLinkNet.MavCmd.DO_VTOL_TRANSITION:
                case 50000:
                case 50001:
                    return true;
            }

            return false;
        }

        public static MavLinkNet.MavFrame getWaypointFrame(ushort command, MavLinkNet.MavFrame wp_defined_frame)
        {
            // The listed non-positional commands are forced into the Mission frame and
            // DoSetRoiLocation into Global, whatever frame the item carried. All other commands,
            // including DoSetRoi, keep wp_defined_frame.
            switch (command)
            {
                case (ushort)MavLinkNet.MavCmd.RETURN_TO_LAUNCH:
                case (ushort)MavLinkNet.MavCmd.NAV_DELAY:
                case (ushort)MavLinkNet.MavCmd.DO_JUMP:
                case (ushort)MavLinkNet.MavCmd.DO_CHANGE_SPEED:
                case (ushort)MavLinkNet.MavCmd.DO_LAND_START:
                case (ushort)MavLinkNet.MavCmd.DO_DIGICAM_CONTROL:
                case (ushort)MavLinkNet.MavCmd.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MavLinkNet.MavCmd.SetCameraMode:
                case (ushort)MavLinkNet.MavCmd.DO_VTOL_TRANSITION:
                    return MavLinkNet.MavFrame.Mission;
                case (ushort)MavLinkNet.MavCmd.DO_SET_ROI_LOCATION:
                    return MavLinkNet.MavFrame.Global;
                default:
                    return wp_defined_frame;
            }
        }

        /// <summary>
        /// Deep copy class using serialization, berfore modifying or changing anything inside
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <returns></returns>
        public static T DeepCopy<T>(T item)
        {
            // BinaryFormatter needs T and every object it references to be marked serializable,
            // otherwise Serialize throws SerializationException. The whole reachable graph is
            // copied, and references shared inside the original stay shared within the copy.
            BinaryFormatter formatter = new BinaryFormatter();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            formatter.Serialize(stream, item);
            // Rewinds so that deserialization reads from the first byte just written.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            T result = (T)formatter.Deserialize(stream);
            stream.Close();
            return result;
        }
    }
}
