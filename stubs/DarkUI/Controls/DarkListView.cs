// Stand-in for the DarkUI library: a drawn list of text items with single or multiple selection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Controls
{
    public class DarkListItem
    {
        private string _text;
        private Color _textColor = Colors.LightText;

        internal event EventHandler Changed;

        public DarkListItem(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    public class DarkListView : Control
    {
        private readonly VScrollBar _scroll = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        private int _anchor = -1;

        public ObservableCollection<DarkListItem> Items { get; } = new ObservableCollection<DarkListItem>();
        /// <summary>Indices of the selected items, in the order they were selected.</summary>
        public List<int> SelectedIndices { get; } = new List<int>();
        public bool MultiSelect { get; set; }

        public event EventHandler SelectedIndicesChanged;

        public DarkListView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
            Controls.Add(_scroll);
            _scroll.ValueChanged += (s, e) => Invalidate();
            Items.CollectionChanged += Items_CollectionChanged;
        }

        private int ItemHeight { get { return Font.Height + 6; } }

        /// <summary>The visible part of the list, in list coordinates (Top is the scroll offset).</summary>
        public Rectangle Viewport
        {
            get { return new Rectangle(0, _scroll.Visible ? _scroll.Value : 0, ClientSize.Width - (_scroll.Visible ? _scroll.Width : 0), ClientSize.Height); }
        }

        /// <summary>The item index at a point in list coordinates, or -1.</summary>
        public int IndexFromPoint(Point point)
        {
            if (point.Y < 0)
                return -1;
            int index = point.Y / ItemHeight;
            return index < Items.Count ? index : -1;
        }

        public void VScrollTo(int value)
        {
            UpdateScrollBar();
            _scroll.Value = Math.Max(0, Math.Min(value, Math.Max(0, _scroll.Maximum - _scroll.LargeChange + 1)));
            Invalidate();
        }

        public void SelectItem(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;
            SelectedIndices.Clear();
            SelectedIndices.Add(index);
            _anchor = index;
            EnsureVisible(index);
            OnSelectedIndicesChanged();
        }

        private void OnSelectedIndicesChanged()
        {
            Invalidate();
            SelectedIndicesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void EnsureVisible(int index)
        {
            UpdateScrollBar();
            var vp = Viewport;
            int top = index * ItemHeight;
            if (top < vp.Top)
                VScrollTo(top);
            else if (top + ItemHeight > vp.Bottom)
                VScrollTo(top + ItemHeight - vp.Height);
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (DarkListItem item in e.OldItems)
                    item.Changed -= Item_Changed;
            if (e.NewItems != null)
                foreach (DarkListItem item in e.NewItems)
                    item.Changed += Item_Changed;

            // keep the selection on the same items
            int count = SelectedIndices.Count;
            if (e.Action == NotifyCollectionChangedAction.Reset)
                SelectedIndices.Clear();
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                SelectedIndices.Remove(e.OldStartingIndex);
                for (int i = 0; i < SelectedIndices.Count; i++)
                    if (SelectedIndices[i] > e.OldStartingIndex)
                        SelectedIndices[i]--;
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                for (int i = 0; i < SelectedIndices.Count; i++)
                    if (SelectedIndices[i] >= e.NewStartingIndex)
                        SelectedIndices[i]++;
            }
            UpdateScrollBar();
            Invalidate();
            if (count != SelectedIndices.Count)
                SelectedIndicesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Item_Changed(object sender, EventArgs e)
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke((Action)Invalidate);
            else
                Invalidate();
        }

        private void UpdateScrollBar()
        {
            int total = Items.Count * ItemHeight;
            bool show = total > ClientSize.Height && ClientSize.Height > 0;
            if (show)
            {
                _scroll.Maximum = total - 1;
                _scroll.LargeChange = ClientSize.Height;
                _scroll.SmallChange = ItemHeight;
                if (_scroll.Value > total - ClientSize.Height)
                    _scroll.Value = total - ClientSize.Height;
            }
            else if (_scroll.Visible)
                _scroll.Value = 0;
            _scroll.Visible = show;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_scroll.Visible)
                VScrollTo(_scroll.Value - Math.Sign(e.Delta) * 3 * ItemHeight);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            var vp = Viewport;
            int index = IndexFromPoint(new Point(e.X + vp.Left, e.Y + vp.Top));
            if (index >= 0)
            {
                bool multi = MultiSelect && e.Button == MouseButtons.Left;
                if (multi && (ModifierKeys & Keys.Shift) != 0 && _anchor >= 0 && _anchor < Items.Count)
                {
                    SelectedIndices.Clear();
                    for (int i = Math.Min(_anchor, index); i <= Math.Max(_anchor, index); i++)
                        SelectedIndices.Add(i);
                    OnSelectedIndicesChanged();
                }
                else if (multi && (ModifierKeys & Keys.Control) != 0)
                {
                    if (!SelectedIndices.Remove(index))
                        SelectedIndices.Add(index);
                    _anchor = index;
                    OnSelectedIndicesChanged();
                }
                else if (e.Button == MouseButtons.Left || !SelectedIndices.Contains(index))
                {
                    if (SelectedIndices.Count != 1 || SelectedIndices[0] != index)
                        SelectItem(index);
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            var vp = Viewport;
            int h = ItemHeight;
            int first = vp.Top / h;
            for (int i = first; i < Items.Count && i * h - vp.Top < vp.Height; i++)
            {
                var row = new Rectangle(0, i * h - vp.Top, vp.Width, h);
                if (SelectedIndices.Contains(i))
                    using (var b = new SolidBrush(Focused ? Colors.BlueSelection : Colors.GreySelection))
                        g.FillRectangle(b, row);
                var item = Items[i];
                if (item == null)
                    continue;
                row.Inflate(-3, 0);
                TextRenderer.DrawText(g, item.Text, Font, row, item.TextColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.ExpandTabs);
            }
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
