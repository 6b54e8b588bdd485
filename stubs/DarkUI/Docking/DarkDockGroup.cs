// Stand-in for the DarkUI library: a group of contents shown one at a time under a tab strip,
// the regions that stack groups, and the grips that resize them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Docking
{
    public class DarkDockGroup : Panel
    {
        private readonly List<DarkDockContent> _contents = new List<DarkDockContent>();
        private readonly Header _header;

        internal DarkDockGroup()
        {
            BackColor = Colors.GreyBackground;
            _header = new Header(this) { Dock = DockStyle.Top };
            Controls.Add(_header);
        }

        internal List<DarkDockContent> Contents { get { return _contents; } }
        internal DarkDockContent ActiveContent { get; private set; }
        /// <summary>The size last given from outside the region's layout; the region shares its space in proportion to it.</summary>
        internal Size Preferred { get; set; }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            var region = Parent as DarkDockRegion;
            if (region == null || !region.InLayout)
            {
                Preferred = Size;
                region?.PerformLayout();
            }
        }

        internal void AddContent(DarkDockContent content)
        {
            _contents.Add(content);
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            content.BringToFront();
            SetActive(content);
        }

        internal void RemoveContent(DarkDockContent content)
        {
            _contents.Remove(content);
            Controls.Remove(content);
            if (ActiveContent == content)
            {
                ActiveContent = null;
                if (_contents.Count > 0)
                    SetActive(_contents[_contents.Count - 1]);
            }
            RefreshHeader();
        }

        internal void SetActive(DarkDockContent content)
        {
            if (!_contents.Contains(content))
                return;
            ActiveContent = content;
            foreach (var c in _contents)
                c.Visible = c == content;
            RefreshHeader();
        }

        internal void RefreshHeader()
        {
            _header.Invalidate();
        }

        /// <summary>One tab per content; the close mark closes the active tool window.</summary>
        private class Header : Control
        {
            private readonly DarkDockGroup _group;

            public Header(DarkDockGroup group)
            {
                _group = group;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
                Height = Font.Height + 8;
            }

            private Rectangle CloseBox
            {
                get { return _group.ActiveContent is DarkToolWindow ? new Rectangle(Width - Height, 0, Height, Height) : Rectangle.Empty; }
            }

            private IEnumerable<KeyValuePair<DarkDockContent, Rectangle>> Tabs()
            {
                int x = 0;
                foreach (var c in _group._contents)
                {
                    int w = TextRenderer.MeasureText(Caption(c), Font).Width + 16;
                    yield return new KeyValuePair<DarkDockContent, Rectangle>(c, new Rectangle(x, 0, w, Height));
                    x += w + 1;
                }
            }

            /// <summary>The content's DockText; a content that sets none is named by its Name.</summary>
            private static string Caption(DarkDockContent content)
            {
                return string.IsNullOrEmpty(content.DockText) ? content.Name : content.DockText;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                using (var b = new SolidBrush(Colors.HeaderBackground))
                    g.FillRectangle(b, ClientRectangle);
                foreach (var tab in Tabs())
                {
                    bool active = tab.Key == _group.ActiveContent;
                    using (var b = new SolidBrush(active ? Colors.BlueBackground : Colors.MediumBackground))
                        g.FillRectangle(b, tab.Value);
                    TextRenderer.DrawText(g, Caption(tab.Key), Font, tab.Value, active ? Colors.LightText : Colors.DisabledText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                }
                var close = CloseBox;
                if (!close.IsEmpty)
                {
                    close.Inflate(-Height / 3, -Height / 3);
                    using (var p = new Pen(Colors.LightText, 2))
                    {
                        g.DrawLine(p, close.Left, close.Top, close.Right, close.Bottom);
                        g.DrawLine(p, close.Left, close.Bottom, close.Right, close.Top);
                    }
                }
                using (var p = new Pen(Colors.BlueBackground))
                    g.DrawLine(p, 0, Height - 1, Width, Height - 1);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                if (e.Button != MouseButtons.Left)
                    return;
                if (CloseBox.Contains(e.Location))
                {
                    _group.ActiveContent.Close();
                    return;
                }
                foreach (var tab in Tabs())
                    if (tab.Value.Contains(e.Location))
                        _group.SetActive(tab.Key);
            }
        }
    }

    /// <summary>One side of a dock panel (or its middle, for documents): stacks its groups.</summary>
    internal class DarkDockRegion : Panel
    {
        private const int GripSize = 4;
        private readonly Grip _edge;
        private readonly List<Grip> _between = new List<Grip>();
        internal bool InLayout { get; private set; }

        internal readonly DarkDockArea Area;
        internal readonly List<DarkDockGroup> Groups = new List<DarkDockGroup>();

        internal DarkDockRegion(DarkDockArea area)
        {
            Area = area;
            BackColor = Colors.GreyBackground;
            switch (area)
            {
                case DarkDockArea.Left: Dock = DockStyle.Left; Width = 250; break;
                case DarkDockArea.Right: Dock = DockStyle.Right; Width = 250; break;
                case DarkDockArea.Bottom: Dock = DockStyle.Bottom; Height = 200; break;
                default: Dock = DockStyle.Fill; break;
            }
            Visible = area == DarkDockArea.Document;
            if (area != DarkDockArea.Document)
            {
                _edge = new Grip(area != DarkDockArea.Bottom, ResizeRegion);
                Controls.Add(_edge);
            }
        }

        /// <summary>Groups stack top to bottom at the sides and left to right at the bottom.</summary>
        private bool Vertical { get { return Area != DarkDockArea.Bottom; } }

        internal DarkDockGroup AddGroup(Size size)
        {
            var group = new DarkDockGroup { Size = size, Preferred = size };
            Groups.Add(group);
            Controls.Add(group);
            if (Groups.Count > 1)
            {
                int i = _between.Count;
                var grip = new Grip(!Vertical, d => ResizeGroups(i, d));
                _between.Add(grip);
                Controls.Add(grip);
            }
            Visible = true;
            PerformLayout();
            return group;
        }

        internal void RemoveGroup(DarkDockGroup group)
        {
            Groups.Remove(group);
            Controls.Remove(group);
            if (_between.Count > Math.Max(0, Groups.Count - 1))
            {
                Controls.Remove(_between[_between.Count - 1]);
                _between.RemoveAt(_between.Count - 1);
            }
            if (Groups.Count == 0 && Area != DarkDockArea.Document)
                Visible = false;
            PerformLayout();
        }

        private void ResizeRegion(int delta)
        {
            int max = Parent == null ? int.MaxValue : (Vertical ? Parent.ClientSize.Width : Parent.ClientSize.Height) - 50;
            if (Area == DarkDockArea.Left)
                Width = Math.Max(50, Math.Min(max, Width + delta));
            else if (Area == DarkDockArea.Right)
                Width = Math.Max(50, Math.Min(max, Width - delta));
            else
                Height = Math.Max(50, Math.Min(max, Height - delta));
        }

        private void ResizeGroups(int index, int delta)
        {
            if (index + 1 >= Groups.Count)
                return;
            DarkDockGroup a = Groups[index], b = Groups[index + 1];
            int lenA = Vertical ? a.Height : a.Width, lenB = Vertical ? b.Height : b.Width;
            delta = Math.Max(30 - lenA, Math.Min(lenB - 30, delta));
            a.Preferred = Vertical ? new Size(a.Width, lenA + delta) : new Size(lenA + delta, a.Height);
            b.Preferred = Vertical ? new Size(b.Width, lenB - delta) : new Size(lenB - delta, b.Height);
            PerformLayout();
        }

        /// <summary>Shares the region among the groups in proportion to their current sizes.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (InLayout)
                return;
            InLayout = true;
            try
            {
                var r = DisplayRectangle;
                if (_edge != null)
                {
                    switch (Area)
                    {
                        case DarkDockArea.Left: _edge.Bounds = new Rectangle(r.Right - GripSize, r.Top, GripSize, r.Height); r.Width -= GripSize; break;
                        case DarkDockArea.Right: _edge.Bounds = new Rectangle(r.Left, r.Top, GripSize, r.Height); r.X += GripSize; r.Width -= GripSize; break;
                        default: _edge.Bounds = new Rectangle(r.Left, r.Top, r.Width, GripSize); r.Y += GripSize; r.Height -= GripSize; break;
                    }
                }
                if (Groups.Count == 0)
                    return;
                int free = Math.Max(0, (Vertical ? r.Height : r.Width) - (Groups.Count - 1) * GripSize);
                long sum = 0;
                foreach (var g in Groups)
                    sum += Math.Max(1, Vertical ? g.Preferred.Height : g.Preferred.Width);
                int pos = Vertical ? r.Top : r.Left;
                for (int i = 0; i < Groups.Count; i++)
                {
                    var g = Groups[i];
                    int len = i == Groups.Count - 1
                        ? (Vertical ? r.Bottom : r.Right) - pos
                        : (int)(free * Math.Max(1, Vertical ? g.Preferred.Height : g.Preferred.Width) / sum);
                    g.Bounds = Vertical ? new Rectangle(r.Left, pos, r.Width, len) : new Rectangle(pos, r.Top, len, r.Height);
                    pos += len;
                    if (i < _between.Count)
                    {
                        _between[i].Bounds = Vertical ? new Rectangle(r.Left, pos, r.Width, GripSize) : new Rectangle(pos, r.Top, GripSize, r.Height);
                        pos += GripSize;
                    }
                }
            }
            finally
            {
                InLayout = false;
            }
        }

        /// <summary>A thin bar that reports how far it is dragged.</summary>
        private class Grip : Control
        {
            private readonly bool _vertical;
            private readonly Action<int> _moved;
            private int _last;

            public Grip(bool vertical, Action<int> moved)
            {
                _vertical = vertical;
                _moved = moved;
                Cursor = vertical ? Cursors.VSplit : Cursors.HSplit;
                BackColor = Colors.DarkBorder;
            }

            private int Position { get { return _vertical ? MousePosition.X : MousePosition.Y; } }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                _last = Position;
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.Button != MouseButtons.Left)
                    return;
                int p = Position;
                if (p != _last)
                {
                    _moved(p - _last);
                    _last = p;
                }
            }
        }
    }
}
