// Stand-in for the DarkUI library: plain dark-coloured subclasses of the Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Controls
{
    public class DarkButton : Button
    {
        private bool _painting;

        public DarkButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Colors.LightBorder;
            BackColor = Colors.LightBackground;
            ForeColor = Colors.LightText;
        }

        /// <summary>Empty while Mono paints the button: Mono lays the caption out inside Padding and margins of its own and
        /// drops it when a line does not fit there (a 25-pixel button with Padding 5, a 21-pixel one without).</summary>
        public override string Text
        {
            get { return _painting ? string.Empty : base.Text; }
            set { base.Text = value; }
        }

        /// <summary>The caption is drawn here, centred on the whole button.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            _painting = true;
            try
            {
                base.OnPaint(e);
            }
            finally
            {
                _painting = false;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : Colors.DisabledText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    public class DarkLabel : Label
    {
        public DarkLabel()
        {
            ForeColor = Colors.LightText;
        }

        /// <summary>Mono drops a line that does not fit a label whole: a label less than a line high shows nothing, and one
        /// line high it wraps a line too wide (Mono's fonts run wider than Windows') at a space and drops the rest. Such a
        /// line is drawn here, whole, in a font just small enough for the width (a label with AutoEllipsis keeps its ellipsis).</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var area = new Rectangle(Padding.Left, Padding.Top, ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);
            Size size = TextRenderer.MeasureText(Text, Font, Size.Empty, TextFormatFlags.NoPadding);
            if (AutoEllipsis || area.Width <= 0 || area.Height >= 2 * size.Height || (size.Width <= area.Width && size.Height <= area.Height))
            {
                base.OnPaint(e);
                return;
            }
            var flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPadding;
            int align = (int)TextAlign;
            if ((align & 0x222) != 0) flags |= TextFormatFlags.HorizontalCenter;
            else if ((align & 0x444) != 0) flags |= TextFormatFlags.Right;
            if ((align & 0x070) != 0) flags |= TextFormatFlags.VerticalCenter;
            else if ((align & 0x700) != 0) flags |= TextFormatFlags.Bottom;
            using (var font = new Font(Font.FontFamily, Font.Size * Math.Min(1f, (float)area.Width / size.Width), Font.Style))
                TextRenderer.DrawText(e.Graphics, Text, font, area, Enabled ? ForeColor : Colors.DisabledText, flags);
        }
    }

    public class DarkTextBox : TextBox
    {
        public DarkTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            BackColor = Colors.LightBackground;
            ForeColor = Colors.LightText;
        }
    }

    public class DarkRadioButton : RadioButton
    {
        public DarkRadioButton()
        {
            ForeColor = Colors.LightText;
        }
    }

    public class DarkContextMenu : ContextMenuStrip
    {
        public DarkContextMenu()
        {
            Renderer = new DarkToolStripRenderer();
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }
    }

    public class DarkToolStrip : ToolStrip
    {
        public DarkToolStrip()
        {
            Renderer = new DarkToolStripRenderer();
            GripStyle = ToolStripGripStyle.Hidden;
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }

        /// <summary>Mono's ToolStrip keeps a BackColor of its own beside Control's; one set through Control (as a theme
        /// walking the controls sets it) is taken over, or the strip would stay in the colour it had.</summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            BackColor = ((Control)this).BackColor;
            base.OnBackColorChanged(e);
        }

        /// <summary>Menus dropping down from the strip are drawn the same way.</summary>
        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            base.OnItemAdded(e);
            var item = e.Item as ToolStripDropDownItem;
            if (item != null)
            {
                item.DropDown.Renderer = Renderer;
                item.DropDown.BackColor = BackColor;
                item.DropDown.ForeColor = ForeColor;
            }
        }
    }

    /// <summary>Fills tool strips with their BackColor and marks the item under the mouse.</summary>
    internal class DarkToolStripRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (var b = new SolidBrush(e.ToolStrip.BackColor))
                e.Graphics.FillRectangle(b, e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
                using (var p = new Pen(Colors.LightBorder))
                    e.Graphics.DrawRectangle(p, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) { Highlight(e); }
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) { Highlight(e); }
        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e) { Highlight(e); }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            var r = e.ImageRectangle;
            if (r.Width <= 0 || r.Height <= 0)
                r = new Rectangle(4, 0, e.Item.Height, e.Item.Height);
            using (var p = new Pen(e.Item.ForeColor, 2))
                e.Graphics.DrawLines(p, new[] { new Point(r.Left + r.Width / 4, r.Top + r.Height / 2), new Point(r.Left + r.Width / 2 - 1, r.Bottom - r.Height / 4), new Point(r.Right - r.Width / 4, r.Top + r.Height / 4) });
        }

        private static void Highlight(ToolStripItemRenderEventArgs e)
        {
            if (!e.Item.Selected && !e.Item.Pressed && !(e.Item is ToolStripButton && ((ToolStripButton)e.Item).Checked))
                return;
            using (var b = new SolidBrush(Colors.GreySelection))
                e.Graphics.FillRectangle(b, new Rectangle(Point.Empty, e.Item.Size));
        }
    }
}
