// Stand-in for the DarkUI library: a dark form that can draw a one-pixel border.
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Config;

namespace DarkUI.Forms
{
    public class DarkForm : Form
    {
        private bool _flatBorder;

        public DarkForm()
        {
            BackColor = Colors.GreyBackground;
            ForeColor = Colors.LightText;
        }

        /// <summary>Draws a thin border round the client area (for forms without a window frame).</summary>
        public bool FlatBorder
        {
            get { return _flatBorder; }
            set { _flatBorder = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (_flatBorder)
                using (var p = new Pen(Colors.DarkBorder))
                    e.Graphics.DrawRectangle(p, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
