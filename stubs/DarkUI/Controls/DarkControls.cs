// Stand-in for the DarkUI library: plain dark-coloured subclasses of the Windows Forms controls.
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Controls
{
    public class DarkButton : Button
    {
        public DarkButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Colors.LightBorder;
            BackColor = Colors.LightBackground;
            ForeColor = Colors.LightText;
        }
    }

    public class DarkLabel : Label
    {
        public DarkLabel()
        {
            ForeColor = Colors.LightText;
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
