/*
 * Keeps a mission's waypoint, geofence and rally point lists and snapshots them through mementos;
 * Restore swaps in deep copies of a memento's lists, so later edits cannot reach the saved
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.MissionStorage
{
    [Serializable]
    public class MissionOriginator
    {
        public List<GenericMissionItem> _waypoints;
        public List<GeoFence> _geofences;
        public List<RallyPoint> _rallypoints;

        public MissionOriginator()
        {
            _waypoints = new List<GenericMissionItem>();
            _geofences = new List<GeoFence>();
            _rallypoints = new List<RallyPoint>();
        }

        public IMemento Save()
        {
            return new ConcreteMemento(this);
        }

        public void Restore(IMemento memento)
        {
            // Mementos of any other type are ignored, leaving all three lists as they were.
            if(memento is ConcreteMemento)
            {
                _waypoints = Common.DeepCopy(memento.GetState()._waypoints);
                _geofences = Common.DeepCopy(memento.GetState()._geofences);
                _rallypoints = Common.DeepCopy(memento.GetState()._rallypoints);
            }
        }
    }
}
