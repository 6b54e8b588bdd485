// Stand-in for the DarkUI library: the dock panel. Controls[0] is the document region (Fill),
// Controls[1..3] the bottom, left and right regions; each region holds groups of contents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Docking
{
    public class DarkDockPanel : Panel
    {
        private readonly Dictionary<DarkDockArea, DarkDockRegion> _regions = new Dictionary<DarkDockArea, DarkDockRegion>();

        public event EventHandler<DockContentEventArgs> ContentAdded;
        public event EventHandler<DockContentEventArgs> ContentRemoved;

        public DarkDockPanel()
        {
            BackColor = Colors.GreyBackground;
            foreach (var area in new[] { DarkDockArea.Document, DarkDockArea.Bottom, DarkDockArea.Left, DarkDockArea.Right })
            {
                var region = new DarkDockRegion(area);
                _regions[area] = region;
                Controls.Add(region);
            }
        }

        /// <summary>Message filters for dragging and resizing; this panel drags with its own grips, so they pass every message on.</summary>
        public IMessageFilter DockContentDragFilter { get; } = new PassFilter();
        public IMessageFilter DockResizeFilter { get; } = new PassFilter();

        /// <summary>Docks the content in its DefaultDockArea: documents share one tabbed group, tool windows get a group each.</summary>
        public void AddContent(DarkDockContent content)
        {
            if (content == null || content.DockPanel == this)
                return;
            content.DockPanel?.RemoveContent(content);
            var region = _regions[content.DefaultDockArea];
            var group = region.Area == DarkDockArea.Document && region.Groups.Count > 0 ? region.Groups[0] : region.AddGroup(content.Size);
            AddContent(content, group);
        }

        private void AddContent(DarkDockContent content, DarkDockGroup group)
        {
            group.AddContent(content);
            content.DockPanel = this;
            ContentAdded?.Invoke(this, new DockContentEventArgs());
            content.RaiseDockChanged();
        }

        public void RemoveContent(DarkDockContent content)
        {
            if (content == null || content.DockPanel != this)
                return;
            var group = content.Parent as DarkDockGroup;
            if (group != null)
            {
                group.RemoveContent(content);
                if (group.Contents.Count == 0)
                    ((DarkDockRegion)group.Parent).RemoveGroup(group);
            }
            content.DockPanel = null;
            ContentRemoved?.Invoke(this, new DockContentEventArgs());
            content.RaiseDockChanged();
        }

        public bool ContainsContent(DarkDockContent content)
        {
            return content != null && content.DockPanel == this;
        }

        /// <summary>A copy of the list of documents, in tab order.</summary>
        public List<DarkDockContent> GetDocuments()
        {
            var documents = new List<DarkDockContent>();
            foreach (var group in _regions[DarkDockArea.Document].Groups)
                documents.AddRange(group.Contents);
            return documents;
        }

        public DockPanelState GetDockPanelState()
        {
            var state = new DockPanelState();
            foreach (var region in _regions.Values)
            {
                var regionState = new DockRegionState { Area = region.Area, Size = region.Size };
                foreach (var group in region.Groups)
                {
                    var groupState = new DockGroupState { Size = group.Size };
                    foreach (var content in group.Contents)
                        if (content.SerializationKey != null)
                            groupState.Contents.Add(content.SerializationKey);
                    if (groupState.Contents.Count > 0)
                        regionState.Groups.Add(groupState);
                }
                state.Regions.Add(regionState);
            }
            return state;
        }

        /// <summary>Docks the contents a saved state names, looked up by serialization key; unknown keys are skipped.</summary>
        public void RestoreDockPanelState(DockPanelState state, Func<string, DarkDockContent> getContentBySerializationKey)
        {
            foreach (var regionState in state.Regions)
            {
                var region = _regions[regionState.Area];
                if (region.Area != DarkDockArea.Document && !regionState.Size.IsEmpty)
                    region.Size = regionState.Size;
                foreach (var groupState in regionState.Groups)
                {
                    DarkDockGroup group = null;
                    foreach (var key in groupState.Contents)
                    {
                        var content = getContentBySerializationKey(key);
                        if (content == null)
                            continue;
                        content.DockPanel?.RemoveContent(content);
                        if (group == null)
                            group = region.Area == DarkDockArea.Document && region.Groups.Count > 0
                                ? region.Groups[0]
                                : region.AddGroup(groupState.Size.IsEmpty ? content.Size : groupState.Size);
                        AddContent(content, group);
                    }
                }
            }
        }

        private class PassFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                return false;
            }
        }
    }

    /// <summary>A saved layout: regions, their groups, and each group's content keys (serialised with Newtonsoft.Json).</summary>
    public class DockPanelState
    {
        public List<DockRegionState> Regions { get; set; } = new List<DockRegionState>();
    }

    public class DockRegionState
    {
        public DarkDockArea Area { get; set; }
        public Size Size { get; set; }
        public List<DockGroupState> Groups { get; set; } = new List<DockGroupState>();
    }

    public class DockGroupState
    {
        public Size Size { get; set; }
        public List<string> Contents { get; set; } = new List<string>();
    }
}
