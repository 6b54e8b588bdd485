/*
 * Keeps an editable mission: waypoint, geofence and rally point lists held on a MissionOriginator,
 * plus selection indexes, a dirty flag and a home position. Each editing method changes a list in
 * place and then, unless told to be silent, calls OnCollectionChanged. That hook marks the mission
 * dirty, recomputes home and waypoint tags, forwards CollectionChanged and asks the Caretaker for
 * a backup, which Undo and Redo rely on. The same lists are flattened to plain Locationwp
 * sequences for MAVLink upload and CSV export, rebuilt from a vehicle download, and read from or
 * written to a JSON plan through the QGPlan types. Uploads and downloads block the calling thread,
 * polling flags set by controller callbacks until they finish, are cancelled or the connection
 * drops.
 */
using MavLinkNet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Utilities;

using torsaFen.Mavlink;
using torsaFen.Planning.MissionFile;


namespace torsaFen.MissionStorage
{
    public class Mission
    {
        /// <summary>
        /// Kinds of change reported through CollectionChanged. OnCollectionChanged treats three of
        /// them specially: Modify can limit retagging to survey and corridor items, Load raised by
        /// this Mission skips the backup, and Reset also resets the caretaker.
        /// </summary>
        public enum Action : int { Add = 0, Insert, Remove, Modify, Reverse, Load, Reset, Swapped, BoundChanged };

        /// <summary>
        /// Payload of CollectionChanged. ItemID is the affected list index, or -1 when a change
        /// touches the whole list; the event's sender tells which list changed.
        /// </summary>
        public class CollectionChangedEventArguments : EventArgs
        {
            public Action Action { get; set; }
            public int ItemID { get; set; }
        }

        private int _selectedWaypoint = 0;
        /// <summary>
        /// Index that the parameter-less editing methods act on (ModifyCommand, ModifyPosition,
        /// ModifyWaypointFrame, DeleteCurrentWaypoint and both Insert methods). Several methods
        /// write _selectedWaypoint directly, which bypasses this setter, its clamping and its
        /// event.
        /// </summary>
        public int SelectedWaypoint
        {
            get
            {
                return _selectedWaypoint;
            }
            set
            {
                // Listeners get the requested value before any clamping, and even when it equals
                // the current one. A handler may therefore see 12 while the stored index ends up
                // as 4.
                if (SelectedWaypointChanged != null)
                    SelectedWaypointChanged(this, value);

                if (value != _selectedWaypoint)
                {
                    // Out-of-range requests are clamped rather than rejected: with five waypoints,
                    // -3 stores 0 and 9 stores 4. With an empty list, any non-negative request
                    // that differs from the current index stores Count - 1, which is -1.
                    if (value < 0)
                    {
                        _selectedWaypoint = 0;
                    }
                    else if (value >= missionOriginator._waypoints.Count)
                    {
                        _selectedWaypoint = missionOriginator._waypoints.Count - 1;
                    }
                    else
                        _selectedWaypoint = value;
                }
            }
        }

        private int _selectedRallyWaypoint = 0;
        /// <summary>
        /// Same event-then-clamp rules as SelectedWaypoint, checked against the rally point list.
        /// </summary>
        public int SelectedRallyWaypoint
        {
            get
            {
                return _selectedRallyWaypoint;
            }
            set
            {
                if (SelectedRallyPointChanged != null)
                    SelectedRallyPointChanged(this, value);

                if (value != _selectedRallyWaypoint)
                {
                    if (value < 0)
                    {
                        _selectedRallyWaypoint = 0;
                    }
                    else if (value >= missionOriginator._rallypoints.Count)
                    {
                        _selectedRallyWaypoint = missionOriginator._rallypoints.Count - 1;
                    }
                    else
                        _selectedRallyWaypoint = value;
                }
            }
        }

        private int _selectedGeofence = 0;
        /// <summary>
        /// Same event-then-clamp rules as SelectedWaypoint, checked against the geofence list.
        /// </summary>
        public int SelectedGeofence
        {
            get
            {
                return _selectedGeofence;
            }
            set
            {
                if (SelectedGeofenceChanged != null)
                    SelectedGeofenceChanged(this, value);

                if (value != _selectedGeofence)
                {
                    if (value < 0)
                    {
                        _selectedGeofence = 0;
                    }
                    else if (value >= missionOriginator._geofences.Count)
                    {
                        _selectedGeofence = missionOriginator._geofences.Count - 1;
                    }
                    else
                        _selectedGeofence = value;
                }
            }
        }

        private bool _isDirty;
        /// <summary>
        /// Becomes true on every change that reaches OnCollectionChanged, file loads included. It
        /// returns to false after a successful download or mission upload. Silent edits and
        /// SaveToFile leave it as it is.
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set => _isDirty = value;
        }

        /// <summary>
        /// Recomputed from the first waypoint on every collection change. LoadFromFile copies its
        /// lat and lng into new survey and corridor items. SaveToFile writes it as the planned
        /// home, and SaveToFile_CSV adds its altitude to frame-3 waypoints.
        /// </summary>
        public Utilities.Locationwp HomePosition;

        /// <summary>
        /// Time at which the sync flag last went from false to true. SyncInProgress compares
        /// against it so that a stuck flag expires.
        /// </summary>
        private DateTime _syncTimeLock;
        private bool _syncInProgress;
        public bool SyncInProgress
        {
            get
            {
                // The getter clears the flag once more than 30 seconds separate now from the lock
                // time, in either direction. A flag set 31 seconds ago therefore reads false, so a
                // hung transfer cannot block later syncs indefinitely.
                if (Math.Abs((_syncTimeLock - DateTime.Now).TotalSeconds) > 30)
                    _syncInProgress = false;
                return _syncInProgress;
            }
            set
            {
                // Only a false-to-true transition restamps the time. Setting true again while
                // already true keeps the original stamp, so the 30-second window is not extended.
                if (value && !_syncInProgress)
                    _syncTimeLock = DateTime.Now;

                _syncInProgress = value;
            }
        }

        // Mission file name used in a save, load or save/load as
        public string MissionFilename { get; set; }

        // Track selected waypoint, if changed trigger property changed
        public event EventHandler<int> SelectedWaypointChanged;
        public event EventHandler<int> SelectedRallyPointChanged;
        public event EventHandler<int> SelectedGeofenceChanged;

        /// <summary>
        /// Raised with the sender given to OnCollectionChanged: one of the three lists, or this
        /// Mission for whole-mission loads. Listeners can use ReferenceEquals on the sender to tell
        /// which list changed.
        /// </summary>
        public event EventHandler<CollectionChangedEventArguments> CollectionChanged;

        /// <summary>
        /// The caretaker is built around missionOriginator, the object that owns the three lists.
        /// OnCollectionChanged calls Backup on it after changes, and Undo and Redo call into it
        /// before refreshing listeners.
        /// </summary>
        private Caretaker caretaker;
        private MissionOriginator missionOriginator;

        // Mission representation
        public float ReturnAltitude = 0;

        /// <summary>
        /// Central post-change hook, and its order matters. The dirty flag, home and tags are
        /// updated before listeners run, so handlers see current tags. The backup is taken only
        /// after the listeners have returned.
        /// </summary>
        private void OnCollectionChanged(object sender, CollectionChangedEventArguments e)
        {
            // Mark mission not saved
            _isDirty = true;
            
            // Update home
            if (missionOriginator._waypoints.Count > 0)
            {
                HomePosition = missionOriginator._waypoints[0].Waypoint;
                // The altitude is the value srtm.getAltitude returns at the first waypoint's lat
                // and lng, not the waypoint's own alt.
                HomePosition.alt = (float)srtm.getAltitude(missionOriginator._waypoints[0].Waypoint.lat, missionOriginator._waypoints[0].Waypoint.lng, 16).alt;
            }


            // Updates any tags
            if (e.Action == Action.Modify && e.ItemID != -1)
            {
                var wpNo = e.ItemID;
                // A Modify of a single waypoint retags only when the item is a survey or corridor.
                // Only those expand to a variable number of generated waypoints and so shift the
                // tags of everything after them. Index 0, and Modify events sent by the fence or
                // rally lists, skip retagging. Every other action, and a Modify with ItemID -1,
                // retags the whole list.
                if (ReferenceEquals(sender, missionOriginator._waypoints) && wpNo > 0 && wpNo < missionOriginator._waypoints.Count)
                {
                    if (missionOriginator._waypoints[wpNo] is SurveyMissionItem || missionOriginator._waypoints[wpNo] is CorridorMissionItem)
                    {
                        UpdateWaypointTags();
                    }
                }
            }
            else
            {
                UpdateWaypointTags();
            }

            // Forward event for any registered listners
            if (CollectionChanged != null)
            {
                // Listeners see the original sender. Afterwards a caretaker backup is taken for
                // every change except a Load raised with this Mission as sender (Undo, Redo,
                // download, file loads), because those replaced the lists wholesale. A Reset also
                // calls caretaker.Reset after its backup.
                CollectionChanged(sender, e);
            }

            // Create new backup point, but not where undo, redo or a load has just replaced the mission
            if (e.Action != Action.Load || sender != this)
                caretaker.Backup();

            // Build new backup ontop of first backup
            if (e.Action == Action.Reset)
                caretaker.Reset();
        }

        /// <summary>
        /// Optimized handler for WP tags
        /// 
        /// Only update on non move
        /// Only upate on survey or corridor
        /// 
        /// Eventhough we may insert or remove waypoints, we know that we'll get another tag update, once the mission is sent
        /// therefore this update is only approximated
        /// 
        /// </summary>
        void UpdateWaypointTags()
        {
            // Tags map list positions onto the numbering of the flattened mission built by
            // GeneratePlainMission. Each item gets the running count as its tag. Survey (50000)
            // and corridor (50001) items advance the count by the number of waypoints they
            // generate, and other items by one. Example: [simple, survey generating 12, simple]
            // gets tags 0, 1 and 13.
            int newTag = 0;
            for (int a = 0; a < missionOriginator._waypoints.Count; a++)
            {
                switch (missionOriginator._waypoints[a].Waypoint.id)
                {
                    case (ushort)50000: //survey
                    case (ushort)50001: //corridor scan
                        missionOriginator._waypoints[a].WaypointTag = newTag;
                        // GenerateWaypoints runs for every survey or corridor on every retag, so
                        // the cost grows with each grid's size.
                        newTag += missionOriginator._waypoints[a].GenerateWaypoints().Count;
                        break;
                    default:
                        missionOriginator._waypoints[a].WaypointTag = newTag;
                        newTag++;
                        break;
                }
            }
        }

        /// <summary>
        /// Magic function, allows to create an enitrely new "Collection Changed Event".
        /// Used by plugins to re-trigger a collectionchanged event without changing the underlying Mission.
        /// 
        /// Use with care.
        /// </summary>
        /// <param name="wpId"></param>
        public void ForceMissionUpdate(int wpId, Action action = Action.Modify)
        {
            // Values above WaypointCount are treated as tags and turned into a list index through
            // GetWaypointIndexByTag on MainView.Mission. Smaller values are used as list indexes
            // directly. Example: with 5 items, 3 stays index 3 while 40 is searched as a tag.
            int wpno = wpId;
            if (wpId > WaypointCount)
                wpno = MainView.Mission.GetWaypointIndexByTag(wpId);

            // A tag that matches no item yields -1 from FindLastIndex, and the method then returns
            // without raising anything.
            if (wpno < 0)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = action, ItemID = wpno });
        }

        public void Undo()
        {
            // Raised as a Load from this Mission, so OnCollectionChanged refreshes tags, home and
            // listeners without backing up the state just restored.
            caretaker.Undo();
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        public void Redo()
        {
            // Same pattern as Undo: restore through the caretaker, then a Load from this Mission
            // with no new backup.
            caretaker.Redo();
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        public List<GenericMissionItem> GetWaypoints()
        {
            // Returns a new list holding the same item objects. Callers may reorder or trim it
            // freely, but editing an item changes the mission without any event.
            return new List<GenericMissionItem>(missionOriginator._waypoints);
        }
        public int WaypointCount { get => missionOriginator._waypoints.Count; }

        public List<GeoFence> GetGeoFences()
        {
            return new List<GeoFence>(missionOriginator._geofences);
        }
        public int GeofenceCount { get => missionOriginator._geofences.Count; }


        public List<RallyPoint> GetRallyPoints()
        {
            return new List<RallyPoint>(missionOriginator._rallypoints);
        }
        public int RallypointCount { get => missionOriginator._rallypoints.Count; }

        // Private variables
        private CancellationTokenSource cancelationToken = new CancellationTokenSource();

        // Constructor
        public Mission()
        {
            // The caretaker is created before the lists are assigned. All three lists and the
            // filename start empty.
            missionOriginator = new MissionOriginator();
            caretaker = new Caretaker(missionOriginator);

            missionOriginator._waypoints = new List<GenericMissionItem>();
            missionOriginator._geofences = new List<GeoFence>();
            missionOriginator._rallypoints = new List<RallyPoint>();

            MissionFilename = "";
        }

        #region Rally Point Methods

        public void AddRally(Locationwp wp)
        {
            missionOriginator._rallypoints.Add(new RallyPoint(wp));
            // ItemID is the index of the appended point, which is Count - 1 after the Add.
            OnCollectionChanged(missionOriginator._rallypoints, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = missionOriginator._rallypoints.Count - 1 });
        }

        /// <summary>
        /// An index outside 0..Count-1 throws IndexOutOfRangeException. With silent set, the point
        /// is removed without an event, so the mission is not marked dirty and no backup is
        /// recorded.
        /// </summary>
        public void DeleteRally(int index, bool silent = false)
        {
            if (index < 0 || index >= missionOriginator._rallypoints.Count)
                throw new IndexOutOfRangeException();
            int curViewCount = index;
            missionOriginator._rallypoints.RemoveAt(curViewCount);
            if (silent)
                return;
            OnCollectionChanged(missionOriginator._rallypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = index });
        }

        public void ModifyRallyPosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= missionOriginator._rallypoints.Count)
                throw new IndexOutOfRangeException();

            // Waypoint is read into a local, edited and assigned back through the property. Only
            // lat and lng change; altitude and parameters are kept.
            Locationwp waypoint = missionOriginator._rallypoints[index].Waypoint;
            waypoint.lat = pnew.Lat;
            waypoint.lng = pnew.Lng;

            missionOriginator._rallypoints[index].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._rallypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }

        public void SetRallyName(int index, string name)
        {
            // Sets only the name and raises no event, so the mission is not marked dirty and no
            // backup is taken. SetFenceName behaves the same way for fences.
            missionOriginator._rallypoints[index].Name = name;
        }

        public RallyPoint GetRally(int id)
        {
            if (id >= 0 && id < missionOriginator._rallypoints.Count)
                return missionOriginator._rallypoints[id];
            else
                throw new IndexOutOfRangeException();
        }
        #endregion

        #region Geofences methods

        public void AddFence(GeoFence gf)
        {
            missionOriginator._geofences.Add(gf);
            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = missionOriginator._geofences.Count - 1 });
        }

        public void AddFence(Locationwp wp)
        {
            // Builds the fence around the location, passing 100 to the GeoFence constructor, then
            // stores the given Locationwp as its Waypoint. The id of that Locationwp decides
            // whether later code treats the fence as a polygon or a circle.
            var gf = new GeoFence(new PointLatLngAlt(wp), 100) { Waypoint = wp };
            missionOriginator._geofences.Add(gf);
            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = missionOriginator._geofences.Count - 1 });
        }

        /// <summary>
        /// Same contract as DeleteRally: a bad index throws, and silent skips the event.
        /// </summary>
        public void DeleteFence(int index, bool silent = false)
        {
            if (index < 0 || index >= missionOriginator._geofences.Count)
            {
                throw new IndexOutOfRangeException();
            }

            int curGeoCount = index;
            missionOriginator._geofences.RemoveAt(curGeoCount);

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = index });
        }

        public void ModifyFencePosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= missionOriginator._geofences.Count)
                throw new IndexOutOfRangeException();

            Locationwp waypoint = missionOriginator._geofences[index].Waypoint;
            waypoint.lat = pnew.Lat;
            waypoint.lng = pnew.Lng;

            missionOriginator._geofences[index].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }

        public GeoFence GetFence(int id)
        {
            if (id >= 0 && id < missionOriginator._geofences.Count)
                return missionOriginator._geofences[id];
            else
                throw new IndexOutOfRangeException();
        }

        public void SetFenceName(int index, string name)
        {
            missionOriginator._geofences[index].Name = name;
        }

        public void ModifyFenceRadius(int index, float radius)
        {
            Locationwp waypoint = missionOriginator._geofences[index].Waypoint;
            // Circle fences keep their radius in p1. GeneratePlainFences, SaveToFile and
            // ImportGeofence read and write it there too. No bounds check is made here beyond the
            // list indexer's own.
            waypoint.p1 = radius; //radius
            missionOriginator._geofences[index].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }

        public void ModifyFence(int index, bool exclusion)
        {
            Locationwp waypoint = missionOriginator._geofences[index].Waypoint;

            bool isPoly = false;
            // Only the inclusion or exclusion side changes; the shape is kept. Any id other than
            // 5001 or 5002 is treated as a circle, so a fence with another id ends up as 5003 or
            // 5004.
            if (waypoint.id == 5002 || waypoint.id == 5001)
                isPoly = true;

            //exclusion - 5002 = polygon, 5004 = circle
            //inclusion - 5001 = polygon, 5003 = circle
            if (isPoly)
                waypoint.id = (ushort)(exclusion ? 5002 : 5001);
            else
                waypoint.id = (ushort)(exclusion ? 5004 : 5003);

            missionOriginator._geofences[index].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }

        public void ModifyFence(int index, GeoFence fence)
        {
            // Replaces the fence object at index outright and raises no event. No dirty flag, tag
            // refresh or backup follows.
            missionOriginator._geofences[index] = fence;
        }
        #endregion

        #region WP methods

        /// <summary>
        /// Each location becomes a SimpleMissionItem whatever its id, so survey or corridor ids
        /// added here stay simple items. The event carries ItemID -1 because several items arrive
        /// at once.
        /// </summary>
        public void AddWPRange(List<Locationwp> wps, bool silent = false)
        {
            var rangetoadd = new List<GenericMissionItem>();
            foreach (var locationwp in wps)
            {
                rangetoadd.Add(new SimpleMissionItem() { Waypoint = locationwp });
            }

            missionOriginator._waypoints.AddRange(rangetoadd);

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = -1 });
        }

        public void AddWP(Locationwp wp, bool autoAltitude = false)
        {
            // Altitude inheritance needs autoAltitude, at least one existing waypoint and a
            // command other than LAND or VTOL_LAND. Landing commands keep their own altitude.
            if ((missionOriginator._waypoints.Count > 0
                && wp.id != (ushort)MAVLink.MAV_CMD.LAND
                && wp.id != (ushort)MAVLink.MAV_CMD.VTOL_LAND) & autoAltitude)
            {
                // The last item's alt and frame are the fallback. The loop then replaces them with
                // those of the nearest navigation command, searching backward. Example: [WAYPOINT
                // alt 80, DO_CHANGE_SPEED] gives 80, not the speed command's value.
                float lastValidAlt = missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.alt;
                byte lastValidFrame = missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.frame;

                // Do not set altitude from DO-commands
                for (int i = missionOriginator._waypoints.Count - 1; i >= 0; i--)
                {
                    ushort cmd = missionOriginator._waypoints[i].Waypoint.id;
                    if (Common.isNavigationCommand(cmd))
                    {
                        lastValidAlt = missionOriginator._waypoints[i].Waypoint.alt;
                        lastValidFrame = missionOriginator._waypoints[i].Waypoint.frame;
                        break;
                    }
                }

                // An inherited altitude of zero or less is not copied, and the new waypoint keeps
                // its own alt and frame.
                if (lastValidAlt > 0)
                {
                    wp.alt = lastValidAlt;
                    wp.frame = lastValidFrame;
                }
            }

            // The command id picks the item type. 50000 and 50001 become survey and corridor items
            // built around the location with the constructor argument 100; everything else becomes
            // a SimpleMissionItem.
            switch (wp.id)
            {
                case (ushort)50000: //survey
                    missionOriginator._waypoints.Add(new SurveyMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                    break;
                case (ushort)50001: //corridor scan
                    missionOriginator._waypoints.Add(new CorridorMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                    break;
                default:
                    missionOriginator._waypoints.Add(new SimpleMissionItem() { Waypoint = wp });
                    break;
            }

            // Only auto-altitude additions move the selection to the new last item. They write the
            // field directly, so no SelectedWaypointChanged event fires.
            if (autoAltitude)
                _selectedWaypoint = missionOriginator._waypoints.Count - 1;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = missionOriginator._waypoints.Count - 1 });
        }

        public void ModifyWaypointFrame(MavFrame frame, bool silent = false)
        {
            ModifyWaypointFrame(_selectedWaypoint, frame, silent);
        }

        public void ModifyWaypointFrame(int wpID, MavFrame frame, bool silent = false)
        {
            // Only the frame byte changes. An out-of-range wpID throws from the list indexer.
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            waypoint.frame = (byte)frame;
            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyCommand(ushort commandID)
        {
            ModifyCommand(_selectedWaypoint, commandID);
        }

        /// <summary>
        /// Changing the command of a survey or corridor item first replaces it with a
        /// SimpleMissionItem carrying the same Waypoint. Its grid, camera and polygon settings are
        /// dropped, and it no longer expands. The id is then set, SetDefaultValues overwrites
        /// parameters for known commands, and a Modify event follows.
        /// </summary>
        public void ModifyCommand(int wpID, ushort commandID)
        {
            Locationwp waypoint;
            if (missionOriginator._waypoints[wpID] is SurveyMissionItem || missionOriginator._waypoints[wpID] is CorridorMissionItem)
            {
                Locationwp surveywp = missionOriginator._waypoints[wpID].Waypoint;

                missionOriginator._waypoints.RemoveAt(wpID);

                missionOriginator._waypoints.Insert(wpID, new SimpleMissionItem());

                missionOriginator._waypoints[wpID].Waypoint = surveywp;
            }

            waypoint = missionOriginator._waypoints[wpID].Waypoint;
            waypoint.id = commandID;

            // For DO_SET_ROI_LOCATION the altitude becomes the srtm.getAltitude value at the
            // point. SetDefaultValues has no assignments for that command, so the value survives.
            if (waypoint.id == (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION)
                waypoint.alt = (float)srtm.getAltitude(waypoint.lat, waypoint.lng, 16).alt;

            SetDefaultValues(ref waypoint);

            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Fills command-specific defaults after a command change. Altitude is only pushed into
        /// range: raised to 35 or 100 when zero or less, or forced to 0 for landings. p1 to p4 are
        /// overwritten, some of them with NaN. Commands without a case keep every value.
        /// </summary>
        private void SetDefaultValues(ref Locationwp waypoint)
        {
            switch (waypoint.id)
            {
                case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 35;
                    waypoint.p1 = 0;
                    waypoint.p2 = 3;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.LAND:
                case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                    if (waypoint.alt > 0)
                        waypoint.alt = 0;
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                    waypoint.p1 = float.NaN;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                    // p1 keeps 3 or 4; any other value becomes 3.
                    if (waypoint.p1 != 3 && waypoint.p1 != 4)
                        waypoint.p1 = 3;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = 100;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = 1;
                    break;
                case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.LOITER_TURNS:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 5;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 60;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                    waypoint.p1 = 0;
                    waypoint.p2 = 18;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                    waypoint.p1 = 25;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                // No values change, so the altitude ModifyCommand just took from srtm.getAltitude
                // is kept.
                case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    // Unlike the other cases, this one also rewrites lat, lng and alt.
                    waypoint.lat = 1;
                    waypoint.lng = 0;
                    waypoint.alt = 0;
                    break;
                case (ushort)MAVLink.MAV_CMD.DELAY:
                    waypoint.p1 = 30;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                    waypoint.p1 = 1;
                    waypoint.p2 = 1;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                    waypoint.p1 = float.NaN;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                case (ushort)MAVLink.MAV_CMD.WAYPOINT:
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
            }
        }

        /// <summary>
        /// ModifyParam1 to ModifyParam4 each replace one parameter with no range check. silent
        /// skips the event, leaving the dirty flag, tags and backups untouched.
        /// </summary>
        public void ModifyParam1(int wpID, float p1, bool silent = false)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;

            waypoint.p1 = p1;

            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam2(int wpID, float p2, bool silent = false)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            waypoint.p2 = p2;
            missionOriginator._waypoints[wpID].Waypoint = waypoint;
            if (silent)
                return;
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam3(int wpID, float p3, bool silent = false)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            waypoint.p3 = p3;
            missionOriginator._waypoints[wpID].Waypoint = waypoint;
            if (silent)
                return;
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyParam4(int wpID, float p4, bool silent = false)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            waypoint.p4 = p4;
            missionOriginator._waypoints[wpID].Waypoint = waypoint;
            if (silent)
                return;
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// NaN means "keep": only arguments that are not NaN replace their parameter, so
        /// ModifyParams(3, p2: 50) changes p2 alone. A parameter therefore cannot be set to NaN
        /// through this method.
        /// </summary>
        public void ModifyParams(int wpID, float p1 = float.NaN, float p2 = float.NaN, float p3 = float.NaN, float p4 = float.NaN, bool silent = false)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            if (!float.IsNaN(p1))
                waypoint.p1 = p1;
            if (!float.IsNaN(p2))
                waypoint.p2 = p2;
            if (!float.IsNaN(p3))
                waypoint.p3 = p3;
            if (!float.IsNaN(p4))
                waypoint.p4 = p4;

            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyAltitude(int wpID, float alt, bool silent = false)
        {
            // An index at or past the end returns without effect. A negative index throws from the
            // indexer.
            if (wpID >= missionOriginator._waypoints.Count) return;
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;
            switch (waypoint.id)
            {
                // Survey and corridor items hold their own Altitude as well, which is updated
                // together with Waypoint.alt so the two agree.
                case 50000:
                    (missionOriginator._waypoints[wpID] as SurveyMissionItem).Altitude = alt;
                    break;
                case 50001:
                    (missionOriginator._waypoints[wpID] as CorridorMissionItem).Altitude = alt;
                    break;
            }
            waypoint.alt = alt;
            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Loiter commands keep their radius in different slots: p3 for LOITER_TIME, LOITER_TURNS
        /// and LOITER_UNLIM, and p2 for LOITER_TO_ALT. This matches SetDefaultValues and
        /// GetMissionDistance. For other commands nothing changes, but a Modify event is still
        /// raised.
        /// </summary>
        public void ModifyLoiterRadius(int wpID, float radius)
        {
            Locationwp waypoint = missionOriginator._waypoints[wpID].Waypoint;

            switch (waypoint.id)
            {
                case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                case (ushort)MAVLink.MAV_CMD.LOITER_TURNS:
                case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                    waypoint.p3 = radius;
                    break;
                case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                    waypoint.p2 = radius;
                    break;
            }

            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        public void ModifyPosition(PointLatLngAlt pnew)
        {
            // Acts on the current selection and always raises the event.
            ModifyPosition(_selectedWaypoint, pnew, true, false);
        }

        public void ModifyPosition(int wpID, PointLatLngAlt pnew, bool userAction = true, bool silent = false)
        {
            // Negative indexes return quietly; indexes past the end throw from the indexer.
            if (wpID < 0)
                return;

            // The item's Position and its Waypoint are updated separately: Position first, then
            // Waypoint through a local copy.
            missionOriginator._waypoints[wpID].Position = pnew;

            var waypoint = missionOriginator._waypoints[wpID].Waypoint;

            waypoint.lat = pnew.Lat;
            waypoint.lng = pnew.Lng;

            // A NaN altitude in pnew keeps the existing alt, so a point without altitude moves
            // only lat and lng.
            if (!double.IsNaN(pnew.Alt))
                waypoint.alt = (float)pnew.Alt;

            // ROI locations always take the srtm.getAltitude value, overriding any altitude in
            // pnew.
            if (waypoint.id == (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION)
                waypoint.alt = (float)srtm.getAltitude(waypoint.lat, waypoint.lng, 16).alt;

            missionOriginator._waypoints[wpID].Waypoint = waypoint;

            if (!silent)
            {
                OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
            }
        }

        public void SwapWaypoints(int indexA, int indexB)
        {
            GenericMissionItem temp = missionOriginator._waypoints[indexA];
            missionOriginator._waypoints[indexA] = missionOriginator._waypoints[indexB];
            missionOriginator._waypoints[indexB] = temp;
            // Reported as Swapped with ItemID -1, which makes OnCollectionChanged retag the whole
            // list.
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Swapped, ItemID = -1 });
        }

        /// <summary>
        /// indexB is a position in the list after the removal. Example: [A,B,C,D] with (0, 2)
        /// removes A, giving [B,C,D], then inserts it at 2, giving [B,C,A,D].
        /// </summary>
        public void ReorderWaypoints(int indexA, int indexB)
        {
            if (indexA == indexB)
                return;
            GenericMissionItem item = missionOriginator._waypoints[indexA];
            missionOriginator._waypoints.Remove(item);
            missionOriginator._waypoints.Insert(indexB, item);
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Swapped, ItemID = -1 });
        }

        /// <summary>
        /// Returns the last item whose WaypointTag equals tag, or null when none does. Tags come
        /// from UpdateWaypointTags, so with tags 0, 1 and 13, tag 5 (inside a survey's generated
        /// range) matches nothing.
        /// </summary>
        public GenericMissionItem GetWaypointByTag(int tag)
        {
            var tmp = missionOriginator._waypoints.FindLast(x => x.WaypointTag == tag);
            return tmp;
        }

        /// <summary>
        /// Index form of GetWaypointByTag; returns -1 when no item carries the tag.
        /// </summary>
        public int GetWaypointIndexByTag(int tag)
        {
            var tmp = missionOriginator._waypoints.FindLastIndex(x => x.WaypointTag == tag);
            return tmp;
        }

        public GenericMissionItem GetWaypoint(int id)
        {
            if (id >= 0 && id < missionOriginator._waypoints.Count)
                return missionOriginator._waypoints[id];
            else
                throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Throws IndexOutOfRangeException when the selection lies outside the list, for example -1
        /// after clamping against an empty list.
        /// </summary>
        public GenericMissionItem GetCurrentWaypoint()
        {
            return GetWaypoint(_selectedWaypoint);
        }

        /// <summary>
        /// Throws on an empty list instead of returning null.
        /// </summary>
        public GenericMissionItem GetLastWaypoint()
        {
            if (missionOriginator._waypoints.Count > 0)
                return missionOriginator._waypoints[missionOriginator._waypoints.Count - 1];
            else
                throw new IndexOutOfRangeException();
        }

        public void ClearWaypoints()
        {
            missionOriginator._waypoints.Clear();
            // TrimExcess releases spare capacity after clearing. The Reset event backs up the
            // empty state and then calls caretaker.Reset.
            missionOriginator._waypoints.TrimExcess();
            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }

        public void ClearGeofences()
        {
            missionOriginator._geofences.Clear();
            missionOriginator._geofences.TrimExcess();
            OnCollectionChanged(missionOriginator._geofences, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }

        public void ClearRallyPoints()
        {
            missionOriginator._rallypoints.Clear();
            missionOriginator._rallypoints.TrimExcess();
            OnCollectionChanged(missionOriginator._rallypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }

        /// <summary>
        /// Clears all three lists and the filename but raises only one Reset, with the waypoint
        /// list as sender. With downloading set, no event fires at all, so no backup or caretaker
        /// reset follows.
        /// </summary>
        public void ClearMission(bool downloading = false)
        {
            missionOriginator._waypoints.Clear();
            missionOriginator._geofences.Clear();
            missionOriginator._rallypoints.Clear();
            MissionFilename = "";
            if (!downloading)
            {
                OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
            }
        }

        /// <summary>
        /// Removes the selected item without moving the selection. The selection then points at the
        /// item that followed, or past the end if the last item was removed.
        /// </summary>
        public void DeleteCurrentWaypoint()
        {
            if (_selectedWaypoint < 0 || _selectedWaypoint >= missionOriginator._waypoints.Count)
            {
                throw new IndexOutOfRangeException();
            }

            int curViewCount = _selectedWaypoint;
            missionOriginator._waypoints.RemoveAt(curViewCount);

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = curViewCount });
        }

        /// <summary>
        /// Unlike DeleteCurrentWaypoint and DeleteRally, an invalid index is ignored without an
        /// exception.
        /// </summary>
        public void DeleteWaypoint(int index, bool silent = false)
        {
            if (index < 0 || index >= missionOriginator._waypoints.Count)
            {
                return;
            }

            int curViewCount = index;
            missionOriginator._waypoints.RemoveAt(curViewCount);

            if (silent)
                return;

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = curViewCount });
        }

        /// <summary>
        /// Inserts a plain WAYPOINT halfway between the nearest navigation command before the
        /// selection and the selected item, and returns the insert index. A selection below 1
        /// throws.
        /// </summary>
        public int InsertWaypointBefore()
        {
            if (_selectedWaypoint - 1 < 0)
            {
                throw new IndexOutOfRangeException();
            }

            int nextLocationComandOffset = 1;               // Calculate navigation chain offset if N "DO" commands are inserted. Must be minimum of 1, as it is the offset to the command we are editing
            Locationwp prevWP = missionOriginator._waypoints[_selectedWaypoint - 1].Waypoint;

            int index = _selectedWaypoint - 1;
            int extraVisualWaypoints = 0;
            // Walks backward from the item before the selection to the first navigation command,
            // counting items with id 189 on the way, the stopping item included. If no navigation
            // command is found, prevWP stays the item just before the selection.
            while (index >= 0)
            {
                if (missionOriginator._waypoints[index].Waypoint.id == 189)
                    extraVisualWaypoints++;

                if (Common.isNavigationCommand(missionOriginator._waypoints[index].Waypoint))
                {
                    prevWP = missionOriginator._waypoints[index].Waypoint;
                    // For a survey or corridor, the leg starts at the last point of its Grid
                    // rather than at the item's own location.
                    if (prevWP.id == 50001 || prevWP.id == 50000)
                    {
                        prevWP.lat = missionOriginator._waypoints[index].Grid.Last().Lat;
                        prevWP.lng = missionOriginator._waypoints[index].Grid.Last().Lng;
                        prevWP.alt = (float)missionOriginator._waypoints[index].Grid.Last().Alt;
                    }
                    break;
                }
                index--;
                nextLocationComandOffset++;
            }

            // The far end is always the selected item itself, whatever command it carries.
            Locationwp next = missionOriginator._waypoints[_selectedWaypoint].Waypoint;

            // The new waypoint starts as a copy of prevWP, so its frame comes from there. Its
            // command, position, altitude and parameters are then replaced.
            Locationwp newwp = prevWP;
            newwp.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;

            PointLatLngAlt p1 = new PointLatLngAlt(prevWP.lat, prevWP.lng, prevWP.alt);
            PointLatLngAlt p2 = new PointLatLngAlt(next.lat, next.lng, next.alt);

            // Altitude is the average of both ends, and position is the point halfway along the
            // bearing. Example: ends at 100 m and 50 m, 400 m apart, give a waypoint 200 m from
            // the first at 75 m.
            var midpointalt = p1.Alt + ((p2.Alt - p1.Alt) / 2);
            double heading = p1.GetBearing(p2);
            double distance = p1.GetDistance(p2);

            var mid = p1.newpos(heading, distance / 2);

            newwp.lat = mid.Lat;
            newwp.lng = mid.Lng;
            newwp.alt = (float)midpointalt;
            newwp.p1 = 0;
            newwp.p2 = 0;
            newwp.p3 = 0;
            newwp.p4 = float.NaN;

            // Make sure _selectedWaypoint is pointed at the waypoint we want to edit
            if (extraVisualWaypoints > 0)
                _selectedWaypoint -= extraVisualWaypoints;

            // This seems to have occurred as 0 was inserted, due to the index becomming -1, but the selectedwaypoint was still in index
            if (_selectedWaypoint < 0)
                return 0;

            // The item goes in at the selection index, possibly reduced by the id-189 count,
            // pushing the item there one place down. The selection field is not moved afterwards,
            // so it now points at the new waypoint.
            missionOriginator._waypoints.Insert(_selectedWaypoint, new SimpleMissionItem() { Waypoint = newwp });

            OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = _selectedWaypoint });

            return _selectedWaypoint;
        }

        /// <summary>
        /// Inserts a plain WAYPOINT halfway between the selected item and the next navigation
        /// command after it, and returns the new item's index. Throws when nothing follows the
        /// selection.
        /// </summary>
        public int InsertWaypointAfter()
        {
            if (_selectedWaypoint + 1 >= missionOriginator._waypoints.Count)
            {
                throw new IndexOutOfRangeException();
            }

            Locationwp prevWP = missionOriginator._waypoints[_selectedWaypoint].Waypoint;
            int nextLocationComandOffset = 0;               // Calculate navigation chain offset if N "DO" commands are inserted

            int index = _selectedWaypoint + 1;
            Locationwp nextWP = missionOriginator._waypoints[_selectedWaypoint + 1].Waypoint;
            int extraVisualWaypoints = 0;
            // Scans forward from the item after the selection, counting id-189 items; a survey or
            // corridor target uses the first point of its Grid. If no navigation command is found,
            // index ends at Count and nextWP stays the item right after the selection.
            while (index < missionOriginator._waypoints.Count)
            {
                if (missionOriginator._waypoints[index].Waypoint.id == 189)
                    extraVisualWaypoints++;

                if (Common.isNavigationCommand(missionOriginator._waypoints[index].Waypoint))
                {
                    nextWP = missionOriginator._waypoints[index].Waypoint;
                    if (nextWP.id == 50001 || nextWP.id == 50000)
                    {
                        nextWP.lat = missionOriginator._waypoints[index].Grid.First().Lat;
                        nextWP.lng = missionOriginator._waypoints[index].Grid.First().Lng;
                        nextWP.alt = (float)missionOriginator._waypoints[index].Grid.First().Alt;
                    }
                    break;
                }
                index++;
                nextLocationComandOffset++;
            }

            // Here the leg starts at the selected item itself, with no backward search.
            Locationwp newwp = prevWP;
            newwp.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;

            PointLatLngAlt p1 = new PointLatLngAlt(prevWP.lat, prevWP.lng, prevWP.alt);
            PointLatLngAlt p2 = new PointLatLngAlt(nextWP.lat, nextWP.lng, nextWP.alt);

            var midpointalt = p1.Alt + ((p2.Alt - p1.Alt) / 2);
            double heading = p1.GetBearing(p2);
            double distance = p1.GetDistance(p2);

            var mid = p1.newpos(heading, distance / 2);

            newwp.lat = mid.Lat;
            newwp.lng = mid.Lng;
            newwp.alt = (float)midpointalt;
            newwp.p1 = 0;
            newwp.p2 = 0;
            newwp.p3 = 0;
            newwp.p4 = float.NaN;

            // Just check if the offet has been changed, and if so use that offset instead.
            if (Math.Abs(_selectedWaypoint - index) > 1)
            {
                // When the next navigation command lies two or more places away, or none was
                // found, the new waypoint goes just before it, moved back by the number of id-189
                // items seen. Example: selection 3, DO items at 4 and 5, navigation at 6 gives
                // index 6, or 5 if one of them has id 189.
                if (extraVisualWaypoints > 0 && index > 0)
                    index -= extraVisualWaypoints;

                missionOriginator._waypoints.Insert(index, new SimpleMissionItem() { Waypoint = newwp });
                OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = index });
                return index;
            }
            else
            {
                // Adjacent case: insert directly after the selection. The event reports the
                // selection index, while the return value is the inserted item's index, one
                // higher.
                missionOriginator._waypoints.Insert(_selectedWaypoint + 1, new SimpleMissionItem() { Waypoint = newwp });
                OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = _selectedWaypoint });
                return _selectedWaypoint + 1;
            }
        }

        /// <summary>
        /// Reverses waypoint order in place and swaps VTOL landing and takeoff at the ends. Each
        /// ModifyCommand and ModifyAltitude call raises its own Modify event, so one reversal
        /// records several backups before the final Reverse event.
        /// </summary>
        public void ReverseMission()
        {
            if (missionOriginator._waypoints.Count > 0)
            {
                missionOriginator._waypoints.Reverse();

                // Example: reversed [VTOL_LAND alt 0, ..., VTOL_TAKEOFF alt 40]. The first item
                // becomes VTOL_TAKEOFF, SetDefaultValues lifts it to 35, and because it landed at
                // zero it then takes 40 from the old takeoff. The last item becomes VTOL_LAND at
                // alt 0.
                if (missionOriginator._waypoints[0].Waypoint.id == (int)MAVLink.MAV_CMD.VTOL_LAND)
                {
                    bool landedAtZero = missionOriginator._waypoints[0].Waypoint.alt == 0;
                    ModifyCommand(0, (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF);
                    float alt = 35;
                    if (missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.id == (int)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                        alt = missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.alt;
                    if (landedAtZero)
                        ModifyAltitude(0, alt, false);
                }

                // The last item is checked after the first has been changed. In a one-item list,
                // the new VTOL_TAKEOFF at index 0 is also the last item and is turned back into
                // VTOL_LAND.
                if (missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.id == (int)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                {
                    ModifyCommand(missionOriginator._waypoints.Count - 1, (ushort)MAVLink.MAV_CMD.VTOL_LAND);
                    if (missionOriginator._waypoints[missionOriginator._waypoints.Count - 1].Waypoint.alt > 0)
                        ModifyAltitude(missionOriginator._waypoints.Count - 1, 0, false);
                }

                OnCollectionChanged(missionOriginator._waypoints, new CollectionChangedEventArguments() { Action = Action.Reverse, ItemID = -1 });
            }
        }

        /// <summary>
        /// Flattens fences into the form sent to the vehicle. Each polygon vertex becomes a copy of
        /// the fence's Waypoint with that vertex's lat and lng, p1 set to the vertex count, and
        /// frame GLOBAL. Circle fences go out as their Waypoint unchanged. Example: a 4-vertex
        /// exclusion polygon yields four 5002 items, each with p1 = 4. Fences with other ids are
        /// left out.
        /// </summary>
        public List<Locationwp> GeneratePlainFences()
        {
            List<Locationwp> ret = new List<Locationwp>();

            foreach (var fence in missionOriginator._geofences)
            {
                if (fence.Waypoint.id == 5001 || fence.Waypoint.id == 5002)
                {
                    for (int a = 0; a < fence.Bounds.Count; a++)
                    {
                        var temp = fence.Bounds[a];

                        var point = fence.Waypoint;
                        point.lat = temp.Lat;
                        point.lng = temp.Lng;

                        point.p1 = (ushort)fence.Bounds.Count();
                        point.frame = (byte)MAVLink.MAV_FRAME.GLOBAL;

                        ret.Add(point);
                    }
                }
                else if (fence.Waypoint.id == 5003 || fence.Waypoint.id == 5004)
                {
                    var point = fence.Waypoint;
                    ret.Add(point);
                }
            }

            return ret;
        }

        /// <summary>
        /// Copies an object graph by serializing it to memory with BinaryFormatter and reading it
        /// back. Every type reached must be serializable, or Serialize throws.
        /// </summary>
        public static object DeepClone(object obj)
        {
            object objResult = null;
            using (MemoryStream ms = new MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                bf.Serialize(ms, obj);

                ms.Position = 0;
                objResult = bf.Deserialize(ms);
            }
            return objResult;
        }

        public List<Locationwp> GeneratePlainMission()
        {
            List<Locationwp> ret = new List<Locationwp>();
            // Items are taken from a deep copy, so the Locationwp values collected and the frames
            // rewritten below belong to the copy, not the stored list.
            List<GenericMissionItem> newwps = (List<GenericMissionItem>)DeepClone(missionOriginator._waypoints);

            foreach (var item in newwps)
            {
                switch (item.Waypoint.id)
                {
                    case 50000:
                    case 50001:
                        // Survey and corridor items expand in place into their generated
                        // waypoints, so the result can be longer than the list. The number each
                        // adds matches its tag step in UpdateWaypointTags.
                        ret.AddRange(item.GenerateWaypoints());
                        break;
                    default:
                        ret.Add(item.Waypoint);
                        break;
                }
            }
            // Each frame is replaced by Common.getWaypointFrame for its command and current frame
            // before the list is returned.
            var retarray = ret.ToArray();
            for (int a = 0; a < retarray.Length; a++)
                retarray[a].frame = (byte)Common.getWaypointFrame(retarray[a].id, (MavFrame)retarray[a].frame);

            return new List<Locationwp>(retarray);
        }
        /// <summary>
        /// This would be better on the mainclass, but plugins need to use it to.
        /// </summary>
        public void DoCancel()
        {
            // Clears the sync flag and cancels whichever token the current transfer created. The
            // transfer's polling loop then stops at its next check.
            SyncInProgress = false;
            cancelationToken.Cancel();
        }

        /// <summary>
        /// Downloads the mission and then the fence from the vehicle, blocking the calling thread.
        /// Returns false if a sync is already running, if the mission step is cancelled or fails,
        /// or if the connection drops. A cancelled fence step still leads to true. Rally points are
        /// left as they were.
        /// </summary>
        public bool DownloadWPS(ProgressBar progressBar)
        {
            if (SyncInProgress)
                return false;

            SyncInProgress = true;

            // A fresh token per transfer, so a cancel from an earlier transfer does not stop this
            // one.
            cancelationToken = new CancellationTokenSource();

            MissionMavlinkController missionController = new MissionMavlinkController(MainView.MavConnection);

            // Progress values reach the bar's Value property through
            // ControlPropertyHelper.SetControlPropertyThreadSafe.
            missionController.OnProgressReport += (s, progress) => ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value", progress);

            missionController.OnMessagePosted += (s, message) => MainView.MavConnection.CurrentState.AddMessage(message, "MIS");

            bool downloadFinished = false;

            // On success, the callback replaces the waypoint list with new SimpleMissionItems, so
            // items arriving with survey or corridor ids stay simple. A failed result calls
            // DoCancel, which the wait loop below detects.
            missionController.LoadFromVehicle(MavMissionType.MISSION, (result, waypoints) =>
            {
                if (result)
                {
                    var newwps = new List<GenericMissionItem>();
                    foreach (var item in waypoints)
                    {
                        newwps.Add(new SimpleMissionItem(new PointLatLngAlt(item.lat, item.lng, item.alt)) { Waypoint = item });
                    }
                    missionOriginator._waypoints = new List<GenericMissionItem>(newwps);
                    downloadFinished = true;
                    _isDirty = false;
                }
                else
                {
                    DoCancel();
                }
            });

            // Polls every 25 ms until the callback sets downloadFinished, the token is cancelled,
            // or the connection drops. The lambda captures the flag, so the callback's write is
            // what ends the wait.
            while (!downloadFinished)
            {
                if (cancelationToken.IsCancellationRequested)
                {
                    return false;
                }

                if (!MainView.MavConnection.IsConnected)
                {
                    DoCancel();
                    return false;
                }

                Thread.Sleep(25);
            }

            // The same flag serves the fence phase, so it is reset before the second request.
            downloadFinished = false;

            missionController.LoadFromVehicle(MavMissionType.FENCE, (result, waypoints) =>
            {
                if (result)
                {
                    var newfence = new List<GeoFence>();

                    for (int a = 0; a < waypoints.Count(); a++)
                    {
                        var wp = waypoints[a];

                        GeoFence fence = new GeoFence(wp);

                        if (fence.Waypoint.id == 5001 || fence.Waypoint.id == 5002)
                        {
                            fence.Bounds.Add(new PointLatLngAlt(fence.Waypoint.lat, fence.Waypoint.lng, fence.Waypoint.alt));
                            // A polygon arrives as one item per vertex, each with p1 set to the
                            // vertex count. The first item starts the fence, and the loop consumes
                            // p1 - 1 more items through ++a. Example: p1 = 4 reads items a to a +
                            // 3 into one fence. Each circle item becomes its own fence.
                            for (int b = 1; b < fence.Waypoint.p1; b++)
                            {
                                wp = waypoints[++a];
                                fence.Bounds.Add(new PointLatLngAlt(wp.lat, wp.lng, wp.alt));
                            }
                        }
                        newfence.Add(fence);
                    }
                    missionOriginator._geofences = new List<GeoFence>(newfence);
                    downloadFinished = true;
                }
                else
                {
                    DoCancel();
                }
            });

            while (!downloadFinished)
            {
                if (cancelationToken.IsCancellationRequested)
                {
                    // Cancellation here only leaves the wait. Unlike the mission phase, the method
                    // goes on to raise Load and return true with whatever fence list is in place.
                    break;
                }

                if (!MainView.MavConnection.IsConnected)
                {
                    DoCancel();
                    return false;
                }

                Thread.Sleep(25);
            }

            // Inform Main window
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = _selectedWaypoint });
            // Raised as a Load from this Mission, so listeners refresh but no backup is recorded.
            // The flags are reset afterwards because the event handler sets _isDirty to true.
            _isDirty = false;
            SyncInProgress = false;
            return true;
        }

        /// <summary>
        /// Uploads the fence and then the flattened mission, blocking the calling thread. Returns
        /// true only when both write callbacks reported success.
        /// </summary>
        public bool UploadWPS(ProgressBar progressBar)
        {
            if (SyncInProgress)
                return false;

            SyncInProgress = true;

            cancelationToken = new CancellationTokenSource();

            // The mission is flattened before the transfer starts, so edits made during it do not
            // change what is sent.
            List<Locationwp> wps = GeneratePlainMission();

            MissionMavlinkController missionController = new MissionMavlinkController(MainView.MavConnection);

            bool uploadFinished = false;
            bool fenceUploaded = false;
            bool missionUploaded = false;

            missionController.OnProgressReport += (s, progress) => ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value", progress);

            missionController.OnMessagePosted += (s, message) =>
            {
                MainView.MavConnection.CurrentState.AddMessage(message, "MIS");
                // Any message starting with "Error" ends the current wait by setting
                // uploadFinished, and the result flags stay false.
                if (message != null && message.StartsWith("Error"))
                    uploadFinished = true;
            };

            List<Locationwp> points = GeneratePlainFences();

            // Fences go first, in the per-vertex form from GeneratePlainFences.
            missionController.WriteMissionItems(MavMissionType.FENCE, points, (result, count) =>
            {
                if (result)
                {
                    fenceUploaded = true;
                    uploadFinished = true;
                }
                else
                    DoCancel();
            }, false);

            // This wait ends on the finished flag or on cancellation; the connection state is not
            // polled here.
            while (!uploadFinished)
            {
                if (cancelationToken.IsCancellationRequested)
                {
                    break;
                }
                Thread.Sleep(25);
            }


            // Once cancelled, a token stays cancelled. After a failed fence step the mission write
            // is still started, but the second wait ends on its first check and the method returns
            // false.
            uploadFinished = false;

            missionController.WriteMissionItems(MavMissionType.MISSION, wps, (result, count) =>
            {
                if (result)
                {
                    missionUploaded = true;
                    uploadFinished = true;
                    MainView.MavConnection.CurrentState.AddMessage("Uploaded " + count + " waypoints.", "MIS");
                    // Only a successful mission write clears the dirty flag.
                    _isDirty = false;
                }
                else
                {
                    DoCancel();
                }
            }, false);

            while (!uploadFinished)
            {
                if (cancelationToken.IsCancellationRequested)
                {
                    break;
                }

                Thread.Sleep(25);
            }

            SyncInProgress = false;
            // SyncInProgress is released on every path that reaches this point.
            return fenceUploaded && missionUploaded;
        }

        /// <summary>
        /// Loads a JSON plan into emptied lists: fences and rally points first, then mission items
        /// in file order. On any exception the error is logged, the mission is cleared again, and
        /// no Load event is raised.
        /// </summary>
        public void LoadFromFile(string file)
        {
            // ClearMission raises a Reset, so the emptied mission is backed up and the caretaker
            // reset before anything is read.
            ClearMission();

            MissionFilename = file;

            // The field is written directly, so no SelectedWaypointChanged event fires.
            _selectedWaypoint = 0;

            try
            {
                var qgroundplan = Newtonsoft.Json.JsonConvert.DeserializeObject<QGPlan>(File.ReadAllText(file));

                ImportGeofence(qgroundplan);

                ImportRally(qgroundplan);

                foreach (QGMissionItem missionItem in qgroundplan.mission.items)
                {
                    // ComplexItem entries are rebuilt as corridor or survey items. Other
                    // complexItemType values fall through the switch and are skipped by the
                    // continue.
                    bool complex = missionItem.type == "ComplexItem";

                    if (complex)
                    {
                        switch (missionItem.complexItemType)
                        {
                            case "corridor":
                                Locationwp corridorwp = new Locationwp();
                                corridorwp.id = (ushort)50001;
                                corridorwp.alt = missionItem.grid.altitude;
                                // Complex items take HomePosition's lat and lng as their Waypoint
                                // location. At this point that is still the home from before the
                                // load, because clearing the lists does not update it.
                                corridorwp.lat = HomePosition.lat;
                                corridorwp.lng = HomePosition.lng;
                                // Version 1 plans give every item frame 3; later versions use the
                                // frame stored on each item.
                                corridorwp.frame = (byte)(qgroundplan.version == 1 ? 3 : missionItem.frame);

                                CorridorMissionItem corridor = new CorridorMissionItem()
                                {
                                    Waypoint = corridorwp
                                };

                                corridor.Altitude = missionItem.grid.altitude;
                                corridor.GridStartPoint = missionItem.grid.entryLocation;
                                corridor.Width = missionItem.grid.width;
                                corridor.Overshoot = missionItem.grid.turnAroundDistance;
                                corridor.isGrid = missionItem.grid.isGrid;
                                corridor.DoTerrainFollowing = missionItem.grid.doTerrainFollow;
                                corridor.terrain_follow_alt_range_m = missionItem.grid.terrainAccuracy;

                                corridor.frame = (byte)(qgroundplan.version == 1 ? 3 : missionItem.frame);

                                // Polygon vertices become Bounds at the item's altitude. Position
                                // is overwritten on every pass and ends as the last vertex.
                                // Unparsable coordinates become 0, because TryParse sets its out
                                // value to 0 on failure.
                                for (int a = 0; a < missionItem.polygon.Count; a++)
                                {
                                    float.TryParse(missionItem.polygon[a][0], NumberStyles.Any, CultureInfo.InvariantCulture, out float alat);
                                    float.TryParse(missionItem.polygon[a][1], NumberStyles.Any, CultureInfo.InvariantCulture, out float alng);
                                    PointLatLngAlt p1 = new PointLatLngAlt(alat, alng, corridor.Altitude);
                                    corridor.Bounds.Add(p1);
                                    corridor.Position = p1;
                                }

                                corridor.Camera.focalLength = missionItem.camera.focalLength;
                                corridor.Camera.sensorHeight = missionItem.camera.sensorHeight;
                                corridor.Camera.sensorWidth = missionItem.camera.sensorWidth;
                                corridor.Camera.imageHeight = missionItem.camera.resolutionHeight;
                                corridor.Camera.imageWidth = missionItem.camera.resolutionWidth;
                                corridor.Camera.Overlap = missionItem.camera.imageFrontalOverlap;
                                corridor.Camera.Sidelap = missionItem.camera.imageSideOverlap;
                                corridor.Camera.CameraPresetName = missionItem.camera.name == null ? "" : missionItem.camera.name;
                                // UpdateCameraSettings runs once the camera fields are copied.
                                // TrigDist and Spacing are assigned after it, so the file's values
                                // are the ones that remain.
                                corridor.UpdateCameraSettings();
                                corridor.TrigDist = missionItem.cameraTriggerDistance;
                                corridor.Spacing = missionItem.grid.spacing;

                                missionOriginator._waypoints.Add(corridor);
                                break;
                            case "survey":
                                Locationwp surveywp = new Locationwp();
                                surveywp.id = (ushort)50000;
                                surveywp.alt = missionItem.grid.altitude;
                                surveywp.lat = HomePosition.lat;
                                surveywp.lng = HomePosition.lng;
                                surveywp.frame = (byte)(qgroundplan.version == 1 ? 3 : missionItem.frame);

                                SurveyMissionItem survey = new SurveyMissionItem()
                                {
                                    Waypoint = surveywp
                                };

                                survey.Altitude = missionItem.grid.altitude;
                                survey.Altitude2 = missionItem.grid.altitude2;
                                survey.Angle = missionItem.grid.angle;
                                survey.DoCrosspattern = missionItem.grid.doCrossPattern;
                                survey.GridStartPoint = missionItem.grid.entryLocation;
                                survey.Overshoot = missionItem.grid.turnAroundDistance;
                                survey.LaneSeparation = missionItem.grid.laneSeparation;
                                survey.DoTerrainFollowing = missionItem.grid.doTerrainFollow;
                                survey.terrain_follow_alt_range_m = missionItem.grid.terrainAccuracy;

                                survey.frame = (byte)(qgroundplan.version == 1 ? 3 : missionItem.frame);

                                for (int a = 0; a < missionItem.polygon.Count; a++)
                                {
                                    float.TryParse(missionItem.polygon[a][0], NumberStyles.Any, CultureInfo.InvariantCulture, out float alat);
                                    float.TryParse(missionItem.polygon[a][1], NumberStyles.Any, CultureInfo.InvariantCulture, out float alng);
                                    PointLatLngAlt p1 = new PointLatLngAlt(alat, alng, survey.Altitude);
                                    survey.Bounds.Add(p1);
                                    survey.Position = p1;
                                }

                                survey.Camera.focalLength = missionItem.camera.focalLength;
                                survey.Camera.sensorHeight = missionItem.camera.sensorHeight;
                                survey.Camera.sensorWidth = missionItem.camera.sensorWidth;
                                survey.Camera.imageHeight = missionItem.camera.resolutionHeight;
                                survey.Camera.imageWidth = missionItem.camera.resolutionWidth;
                                survey.Camera.Overlap = missionItem.camera.imageFrontalOverlap;
                                survey.Camera.Sidelap = missionItem.camera.imageSideOverlap;
                                survey.Camera.CameraPresetName = missionItem.camera.name == null ? "" : missionItem.camera.name;
                                survey.UpdateCameraSettings();
                                survey.TrigDist = missionItem.cameraTriggerDistance;
                                survey.Spacing = missionItem.grid.spacing;

                                missionOriginator._waypoints.Add(survey);
                                break;
                        }
                        continue;
                    }


                    // only simples
                    Locationwp generic = new Locationwp();
                    generic.id = (ushort)missionItem.command;

                    // Simple items store seven params in the order p1, p2, p3, p4, lat, lng, alt,
                    // the same order SaveToFile writes. A value that fails to parse becomes 0.
                    double.TryParse(missionItem._params[4], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.lat);
                    double.TryParse(missionItem._params[5], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.lng);
                    float.TryParse(missionItem._params[6], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.alt);
                    float.TryParse(missionItem._params[0], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.p1);
                    float.TryParse(missionItem._params[1], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.p2);
                    float.TryParse(missionItem._params[2], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.p3);
                    float.TryParse(missionItem._params[3], NumberStyles.Any, CultureInfo.InvariantCulture, out generic.p4);
                    generic.frame = (byte)(qgroundplan.version == 1 ? 3 : missionItem.frame);

                    SimpleMissionItem simple = new SimpleMissionItem(new PointLatLngAlt(generic.lat, generic.lng, generic.alt))
                    {
                        Waypoint = generic
                    };

                    missionOriginator._waypoints.Add(simple);
                }
            }
            catch (Exception ex) { MainView.log.Error("Mission: Load mission from file failed", ex); ClearMission(); return; }

            // Inform Main window
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        /// <summary>
        /// Each rally point is read as [lat, lng, alt] from its point array and appended. A null
        /// points list adds nothing.
        /// </summary>
        private void ImportRally(QGPlan plan)
        {
            if (plan.rallyPoints.points != null)
            {
                foreach (var coord in plan.rallyPoints.points)
                {
                    RallyPoint rally = new RallyPoint(new PointLatLngAlt(coord.point[0], coord.point[1], coord.point[2]));
                    missionOriginator._rallypoints.Add(rally);
                }
            }
        }

        /// <summary>
        /// Appends fences from the plan without clearing existing ones. Polygon vertices get
        /// altitude 0 because the plan stores only lat and lng. The exclusion flag picks 5002 or
        /// 5001 for polygons and 5004 or 5003 for circles.
        /// </summary>
        private void ImportGeofence(QGPlan plan)
        {
            if (plan.geoFence.polygons != null)
            {
                foreach (var fence in plan.geoFence.polygons)
                {
                    GeoFence fen = new GeoFence();
                    fen.Bounds = new List<PointLatLngAlt>();

                    for (int b = 0; b < fence.polygon.Count; b++)
                    {
                        float.TryParse(fence.polygon[b][0], NumberStyles.Any, CultureInfo.InvariantCulture, out float alat);
                        float.TryParse(fence.polygon[b][1], NumberStyles.Any, CultureInfo.InvariantCulture, out float alng);
                        PointLatLngAlt p1 = new PointLatLngAlt(alat, alng, 0);
                        fen.Bounds.Add(p1);
                    }

                    Locationwp wp = new Locationwp();
                    if (fence.exclusion)
                        wp.id = (ushort)5002;
                    else
                        wp.id = (ushort)5001;
                    fen.Waypoint = wp;
                    fen.Name = fence.name;

                    // Example: bounds 0 and 0, as when both are absent, are replaced by the
                    // GeoFence defaults, while 0 and 120 are kept as read.
                    fen.alt_lower_bound_m = fence.alt_lower_bound_m;
                    fen.alt_upper_bound_m = fence.alt_upper_bound_m;

                    // Checking if mandatory upper and lower bounds were defined (sometimes it is missing). Setting up default values if needed
                    if (fen.alt_upper_bound_m == fen.alt_lower_bound_m)
                    {
                        fen.alt_lower_bound_m = GeoFence.DEFAULT_ALT_LOWER_BOUND_M;
                        fen.alt_upper_bound_m = GeoFence.DEFAULT_ALT_UPPER_BOUND_M;
                    }

                    missionOriginator._geofences.Add(fen);
                }
            }
            if (plan.geoFence.circles != null)
            {
                foreach (var fence in plan.geoFence.circles)
                {
                    GeoFence fen = new GeoFence();
                    fen.Bounds = new List<PointLatLngAlt>();

                    // Circle params are [lat, lng, radius]; the radius goes to p1, as with
                    // ModifyFenceRadius.
                    float.TryParse(fence._params[0], NumberStyles.Any, CultureInfo.InvariantCulture, out float lat);
                    float.TryParse(fence._params[1], NumberStyles.Any, CultureInfo.InvariantCulture, out float lng);
                    float.TryParse(fence._params[2], NumberStyles.Any, CultureInfo.InvariantCulture, out float radius);

                    Locationwp wp = new Locationwp();
                    if (fence.exclusion)
                        wp.id = (ushort)5004;
                    else
                        wp.id = (ushort)5003;
                    wp.lat = lat;
                    wp.lng = lng;
                    wp.p1 = radius;

                    fen.Waypoint = wp;
                    fen.Name = fence.name;

                    fen.alt_lower_bound_m = fence.alt_lower_bound_m;
                    fen.alt_upper_bound_m = fence.alt_upper_bound_m;

                    // Checking if mandatory upper and lower bounds were defined (sometimes it is missing). Setting up default values if needed
                    if (fen.alt_upper_bound_m == fen.alt_lower_bound_m)
                    {
                        fen.alt_lower_bound_m = GeoFence.DEFAULT_ALT_LOWER_BOUND_M;
                        fen.alt_upper_bound_m = GeoFence.DEFAULT_ALT_UPPER_BOUND_M;
                    }

                    missionOriginator._geofences.Add(fen);
                }
            }
        }

        /// <summary>
        /// Appends fences from a plan to the current list. On failure, the entries added after the
        /// stored count are removed again, so a partly read plan leaves the earlier fences as they
        /// were.
        /// </summary>
        public void ImportGeofenceFromFile(string file)
        {
            int fenceCount = missionOriginator._geofences.Count;
            try
            {
                var qgroundplan = Newtonsoft.Json.JsonConvert.DeserializeObject<QGPlan>(File.ReadAllText(file));

                ImportGeofence(qgroundplan);
            }
            catch (Exception ex) { MainView.log.Error("Mission: Load mission from file failed", ex); missionOriginator._geofences.RemoveRange(fenceCount, missionOriginator._geofences.Count - fenceCount); return; }

            // Inform Main window
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        /// <summary>
        /// Writes the lists as an indented JSON plan. On any exception it logs and returns false.
        /// MissionFilename is set only on success, and the dirty flag is not changed.
        /// </summary>
        public bool SaveToFile(string file)
        {
            try
            {
                QGPlan plan = new QGPlan();
                plan.fileType = "Plan";
                plan.groundStation = "TORSAFEN";
                plan.version = 2;
                plan.geoFence = new QGGeofence();
                plan.geoFence.polygons = new List<QGGeofencePolygon>();
                plan.geoFence.circles = new List<QGGeofenceCircle>();
                // Polygons are written in one pass and circles in a second. After a save and
                // reload, a mixed fence list comes back with all polygons ahead of the circles.
                foreach (var fence in missionOriginator._geofences)
                {
                    if (fence.Waypoint.id == 5002 || fence.Waypoint.id == 5001)
                    {
                        QGGeofencePolygon qgpoly = new QGGeofencePolygon();
                        qgpoly.polygon = new List<List<string>>();

                        qgpoly.exclusion = fence.Waypoint.id == 5002;
                        qgpoly.name = fence.Name;
                        qgpoly.alt_lower_bound_m = fence.alt_lower_bound_m;
                        qgpoly.alt_upper_bound_m = fence.alt_upper_bound_m;
                        foreach (var point in fence.Bounds)
                        {
                            List<string> coords = new List<string>();
                            coords.Add(point.Lat.ToString(CultureInfo.InvariantCulture));
                            coords.Add(point.Lng.ToString(CultureInfo.InvariantCulture));
                            qgpoly.polygon.Add(coords);
                        }
                        plan.geoFence.polygons.Add(qgpoly);
                    }
                }
                foreach (var fence in missionOriginator._geofences)
                {
                    if (fence.Waypoint.id == 5004 || fence.Waypoint.id == 5003)
                    {
                        QGGeofenceCircle qgcircle = new QGGeofenceCircle();
                        qgcircle._params = new List<string>();

                        qgcircle.exclusion = fence.Waypoint.id == 5004;
                        qgcircle.name = fence.Name;

                        qgcircle.alt_upper_bound_m = fence.alt_upper_bound_m;
                        qgcircle.alt_lower_bound_m = fence.alt_lower_bound_m;

                        qgcircle._params.Add(fence.Waypoint.lat.ToString(CultureInfo.InvariantCulture));
                        qgcircle._params.Add(fence.Waypoint.lng.ToString(CultureInfo.InvariantCulture));
                        qgcircle._params.Add(fence.Waypoint.p1.ToString(CultureInfo.InvariantCulture)); //radius

                        plan.geoFence.circles.Add(qgcircle);
                    }
                }

                plan.rallyPoints = new QGRallyPoints();
                plan.rallyPoints.version = 2;
                plan.rallyPoints.points = new List<QGRallyPoint>();
                foreach (var rally in missionOriginator._rallypoints)
                {
                    // Rally lat and lng are doubles cast to float here; ImportRally reads them
                    // back as [lat, lng, alt].
                    plan.rallyPoints.points.Add(new QGRallyPoint()
                    {
                        point = new float[] { (float)rally.Waypoint.lat, (float)rally.Waypoint.lng, (float)rally.Waypoint.alt }
                    });
                }

                // cruiseSpeed, hoverSpeed, firmwareType and vehicleType are written as fixed
                // numbers, not taken from the mission.
                plan.mission = new QGMission();
                plan.mission.cruiseSpeed = 18;
                plan.mission.firmwareType = 12;
                plan.mission.hoverSpeed = 5;
                plan.mission.items = new List<QGMissionItem>();
                plan.mission.vehicleType = 20;
                plan.mission.version = 2;

                foreach (var waypoint in missionOriginator._waypoints)
                {
                    switch (waypoint.Waypoint.id)
                    {
                        case (ushort)50001: //Corridor scan
                            CorridorMissionItem cor = waypoint as CorridorMissionItem;
                            QGMissionItem complexItem = new QGMissionItem();
                            complexItem.autoContinue = true;
                            complexItem.command = waypoint.Waypoint.id;
                            complexItem.frame = cor.frame;
                            complexItem.complexItemType = "corridor";
                            complexItem.grid = new QGGrid();
                            complexItem.polygon = new List<List<string>>();
                            complexItem.camera = new QGCameraSetting();
                            // Focal length, resolution, grid width and turnaround distance (and
                            // the survey angle below) are truncated to int, so fractional values
                            // do not survive a save and reload.
                            complexItem.camera.focalLength = (int)cor.Camera.focalLength;
                            complexItem.camera.sensorHeight = cor.Camera.sensorHeight;
                            complexItem.camera.sensorWidth = cor.Camera.sensorWidth;
                            complexItem.camera.resolutionHeight = (int)cor.Camera.imageHeight;
                            complexItem.camera.resolutionWidth = (int)cor.Camera.imageWidth;
                            complexItem.camera.imageFrontalOverlap = cor.Camera.Overlap;
                            complexItem.camera.imageSideOverlap = cor.Camera.Sidelap;
                            complexItem.camera.name = cor.Camera.CameraPresetName;
                            complexItem.grid.altitude = (float)cor.Altitude;
                            complexItem.grid.entryLocation = cor.GridStartPoint;
                            complexItem.cameraTriggerDistance = (float)cor.TrigDist;
                            complexItem.grid.spacing = (float)cor.Spacing;
                            complexItem.grid.width = (int)cor.Width;
                            complexItem.grid.turnAroundDistance = (int)cor.Overshoot;
                            complexItem.grid.isGrid = cor.isGrid;
                            complexItem.grid.doTerrainFollow = cor.DoTerrainFollowing;
                            complexItem.grid.terrainAccuracy = (float)cor.terrain_follow_alt_range_m;
                            foreach (var p in cor.Bounds)
                            {
                                List<string> coords = new List<string>();
                                coords.Add(p.Lat.ToString(CultureInfo.InvariantCulture));
                                coords.Add(p.Lng.ToString(CultureInfo.InvariantCulture));
                                complexItem.polygon.Add(coords);
                            }
                            complexItem.type = "ComplexItem";
                            plan.mission.items.Add(complexItem);
                            break;
                        case (ushort)50000: //Survey
                            SurveyMissionItem surv = waypoint as SurveyMissionItem;
                            QGMissionItem complexItem2 = new QGMissionItem();
                            complexItem2.autoContinue = true;
                            complexItem2.command = waypoint.Waypoint.id;
                            complexItem2.frame = surv.frame;
                            complexItem2.complexItemType = "survey";
                            complexItem2.grid = new QGGrid();
                            complexItem2.polygon = new List<List<string>>();
                            complexItem2.camera = new QGCameraSetting();
                            complexItem2.camera.focalLength = (int)surv.Camera.focalLength;
                            complexItem2.camera.sensorHeight = surv.Camera.sensorHeight;
                            complexItem2.camera.sensorWidth = surv.Camera.sensorWidth;
                            complexItem2.camera.resolutionHeight = (int)surv.Camera.imageHeight;
                            complexItem2.camera.resolutionWidth = (int)surv.Camera.imageWidth;
                            complexItem2.camera.imageFrontalOverlap = surv.Camera.Overlap;
                            complexItem2.camera.imageSideOverlap = surv.Camera.Sidelap;
                            complexItem2.camera.name = surv.Camera.CameraPresetName;
                            complexItem2.grid.altitude = (float)surv.Altitude;
                            complexItem2.grid.altitude2 = (float)surv.Altitude2;
                            complexItem2.grid.doCrossPattern = surv.DoCrosspattern;
                            complexItem2.grid.angle = (int)surv.Angle;
                            complexItem2.grid.entryLocation = surv.GridStartPoint;
                            complexItem2.cameraTriggerDistance = (float)surv.TrigDist;
                            complexItem2.grid.spacing = (float)surv.Spacing;
                            complexItem2.grid.turnAroundDistance = (int)surv.Overshoot;
                            complexItem2.grid.laneSeparation = surv.LaneSeparation;
                            complexItem2.grid.doTerrainFollow = surv.DoTerrainFollowing;
                            complexItem2.grid.terrainAccuracy = (float)surv.terrain_follow_alt_range_m;
                            foreach (var p in surv.Bounds)
                            {
                                List<string> coords = new List<string>();
                                coords.Add(p.Lat.ToString(CultureInfo.InvariantCulture));
                                coords.Add(p.Lng.ToString(CultureInfo.InvariantCulture));
                                complexItem2.polygon.Add(coords);
                            }
                            complexItem2.type = "ComplexItem";
                            plan.mission.items.Add(complexItem2);
                            break;
                        default:
                            QGMissionItem generic = new QGMissionItem();
                            generic.autoContinue = true;
                            generic.command = waypoint.Waypoint.id;
                            // Simple items write their params in the order LoadFromFile reads them
                            // back: p1 to p4, then lat, lng and alt.
                            generic.frame = (int)waypoint.Waypoint.frame;
                            generic._params = new List<string>();
                            generic._params.Add(waypoint.Waypoint.p1.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.p2.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.p3.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.p4.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.lat.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.lng.ToString(CultureInfo.InvariantCulture));
                            generic._params.Add(waypoint.Waypoint.alt.ToString(CultureInfo.InvariantCulture));
                            generic.type = "SimpleItem";
                            plan.mission.items.Add(generic);
                            break;
                    }
                }
                // The planned home is HomePosition as [lat, lng, alt], as set by the last
                // collection change.
                plan.mission.plannedHomePosition = new List<string>();
                plan.mission.plannedHomePosition.Add(HomePosition.lat.ToString(CultureInfo.InvariantCulture));
                plan.mission.plannedHomePosition.Add(HomePosition.lng.ToString(CultureInfo.InvariantCulture));
                plan.mission.plannedHomePosition.Add(HomePosition.alt.ToString(CultureInfo.InvariantCulture));

                File.WriteAllText(file, Newtonsoft.Json.JsonConvert.SerializeObject(plan, Newtonsoft.Json.Formatting.Indented));
                MissionFilename = file;
                return true;
            }
            catch (Exception ex) { MainView.log.Error("Mission: Save mission to file failed", ex); return false; }
        }

        /// <summary>
        /// Internal use for CSV exporting
        /// </summary>
        /// <param name="fs"></param>
        /// <param name="value"></param>
        void addCSVText(FileStream fs, string value)
        {
            // Converts the value to a byte array.
            byte[] fileContents = new System.Text.UTF8Encoding(true).GetBytes(value);
            // A null stream is skipped; otherwise the text is written as UTF-8 bytes.
            if (fs != null)
                fs.Write(fileContents, 0, fileContents.Length);
        }

        /// <summary>
        /// Exports the navigation commands of the flattened mission as semicolon-separated rows
        /// under a header. Other commands are skipped, and numbering counts only exported rows,
        /// starting at 1.
        /// </summary>
        public void SaveToFile_CSV(string file)
        {
            FileStream fs = File.Create(file);

            addCSVText(fs, "Waypoint #;Lattitude;Longitude;AMSL(meter);AMSL(feets);\r\n"); // QGC v.3.2.x coloumns

            var wpList = GeneratePlainMission();

            int count = 0;
            foreach (var wp in wpList)
            {
                if (!Common.isNavigationCommand(wp))
                    continue;
                count++;
                string line = "";

                // QGC v.3.2.x
                line += count + ";";
                line += wp.lat.ToString(CultureInfo.InvariantCulture) + ";";
                line += wp.lng.ToString(CultureInfo.InvariantCulture) + ";";

                // QGC v.3.2.x
                float wp_altamsl = wp.alt; // If it uses a relative frame
                // Frame 3 altitudes are treated as relative to home and converted to AMSL by
                // adding HomePosition.alt; other frames are written unchanged. Example: home 120 m
                // and alt 50 m in frame 3 give 170 m, and 170 × 3.281 = 557.77 ft.
                if (wp.frame == 3)
                    wp_altamsl = this.HomePosition.alt + wp.alt;
                line += (wp_altamsl).ToString(CultureInfo.InvariantCulture) + ";";
                line += (wp_altamsl * 3.281f).ToString(CultureInfo.InvariantCulture) + ";";

                line += "\r\n";

                addCSVText(fs, line);
            }

            fs.Close();
        }

        // Calculate mission distance from point to the point, considering Loiter points and always staring from point "0" as HOMEm return full mission distance is -1
        public int GetMissionDistance (int fromPoint = 0, int toPoint = -1)
        {
            // Sums straight-line leg lengths in meters along the flattened mission, truncating
            // each leg to an int, from fromPoint to toPoint inclusive. A toPoint outside the list,
            // including the default -1, means the last item. An empty mission returns 0.
            var wps = GeneratePlainMission();
            int distance = 0;

            // Check correctness of input
            if (toPoint >= wps.Count || toPoint < 0) toPoint = wps.Count - 1; // If endPoint is not correct - take full mission
                        
            // Loop through all points in the midle
            for (int index = fromPoint; index <= toPoint; index++)
            {
                // Check that point in input range
                if (index >= wps.Count)
                    break;

                // Check that it is a navigation command
                if (!Common.isNavigationCommand(wps[index]))
                    continue;

                // Calculate between points, ignoring start point and index, heading to itself
                if (index > 0)
                {
                    // Each navigation item is measured from the nearest earlier navigation item;
                    // the search stops at index 0 whatever that item holds. A fromPoint above 0
                    // therefore still counts the leg leading into fromPoint.
                    int prev = index - 1;
                    while (prev > 0 && !Common.isNavigationCommand(wps[prev]))
                        prev--;
                    Locationwp wp1 = wps[prev];
                    Locationwp wp2 = wps[index];
                    distance += (int)wp1.toLatLonAlt().GetDistance(wp2.toLatLonAlt());
                    // Check if it's loiter command, then subtract half of perimeter and add full perimeter instead as we will always enter loiter command
                    if (wp2.id == (ushort)MAVLink.MAV_CMD.LOITER_TURNS || wp2.id == (ushort)MAVLink.MAV_CMD.LOITER_TIME || wp2.id == (ushort)MAVLink.MAV_CMD.LOITER_UNLIM)
                    {
                        // Loiter items add a full circle in place of one radius of the incoming
                        // leg. Example: a 500 m leg to a LOITER_TURNS with p3 = 100 counts 500 −
                        // 100 + 628 = 1028. The radius is the absolute value of the floored p3, or
                        // of p2 for LOITER_TO_ALT, the same slots ModifyLoiterRadius writes.
                        int radius = (int)Math.Abs(Math.Floor(wp2.p3));
                        distance -= radius;  //Loiter entry in fact to be not radius, but leave 1m margin why not... the drone will wonder the corner a bit so little bit mor...
                        distance += (int)(2 * Math.PI * radius);
                    }
                    if (wp2.id == (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT)
                    {
                        int radius = (int)Math.Abs(Math.Floor(wp2.p2));
                        distance -= radius;
                        distance += (int)(2 * Math.PI * radius);
                    }
                }
            }

            return distance;
        }
        #endregion
    }
}
