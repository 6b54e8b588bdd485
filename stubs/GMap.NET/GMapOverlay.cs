// Stand-in for the GMap.NET library: an overlay (a named layer of markers, routes and polygons)
// and the collections the map items live in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GMap.NET.WindowsForms
{
    /// <summary>A list that tells its owner about every item added and every change.</summary>
    public class GMapCollection<T> : Collection<T>
    {
        readonly Action<T> added;
        readonly Action changed;

        internal GMapCollection(Action<T> added, Action changed)
        {
            this.added = added;
            this.changed = changed;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added(item);
            changed();
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            added(item);
            changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            changed();
        }

        /// <summary>A copy taken under the collection's lock (callers lock the collection itself).</summary>
        internal List<T> Snapshot()
        {
            lock (this)
            {
                var copy = new List<T>(Count);
                foreach (T item in Items)
                    if (item != null)
                        copy.Add(item);
                return copy;
            }
        }
    }

    public class GMapOverlay
    {
        public GMapOverlay(string id)
        {
            Id = id;
            Markers = new GMapCollection<GMapMarker>(AttachMarker, Changed);
            Routes = new GMapCollection<GMapRoute>(r => { }, Changed);
            Polygons = new GMapCollection<GMapPolygon>(p => { }, Changed);
        }

        public string Id { get; private set; }
        public GMapControl Control { get; internal set; }
        public GMapCollection<GMapMarker> Markers { get; private set; }
        public GMapCollection<GMapRoute> Routes { get; private set; }
        public GMapCollection<GMapPolygon> Polygons { get; private set; }

        public void Clear()
        {
            Markers.Clear();
            Routes.Clear();
            Polygons.Clear();
        }

        void AttachMarker(GMapMarker marker)
        {
            marker.Overlay = this;
            if (Control != null)
                Control.UpdateLocalPosition(marker);
        }

        void Changed()
        {
            if (Control != null)
                Control.RequestRepaint();
        }
    }
}
