/*
 * Draws a toolbar button with a four-bar signal meter driven by an RSSI percentage, plus Rx and Tx
 * rates as two text lines. SetValues stores the numbers and invalidates. OnPaint turns the
 * percentage into a count of lit bars, draws the bars, adds a red cross when that count is zero or
 * less, and writes the rates beside the bars.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace torsaFen.Forms.CustomControls
{
    public class SignalQuality : ToolStripButton
    {
        private int _RSSI_percent = 0;
        private float _RxValue = 0f;
        private float _TxValue = 0f;

        public SignalQuality() : base()
        {
            _RSSI_percent = 0;
            _RxValue = 0f;
            _TxValue = 0f;
        }

        /// <summary>
        /// The int overload widens both rates to float, so painting is the same as with the float
        /// overload.
        /// </summary>
        public void SetValues(int RSSI_percent, int RxValue, int TxValue)
        {
            _RSSI_percent = RSSI_percent;
            _RxValue = RxValue;
            _TxValue = TxValue;
            Invalidate();
        }

        public void SetValues(int RSSI_percent, float RxValue, float TxValue)
        {
            _RSSI_percent = RSSI_percent;
            _RxValue = RxValue;
            _TxValue = TxValue;
            Invalidate();
        }

        private void DrawIndicator(Graphics g, int treshold)
        {
            Rectangle r = new Rectangle(2, 2, 24, 23);

            using (Pen inactivePen = new Pen(Color.Gray, 4.0f))
            using (Pen activePen = new Pen(Color.LimeGreen, 4.0f))
            for (int i = 0; i < 4; i++)
            {
                // With r.Width 24, bar i sits at x 4, 10, 16 or 22 once r.X is added. Its top
                // rises by a quarter of r.Height per step, so bar 0 is only a short stub and bar 3
                // is the tallest.
                int x = (int)Math.Round(r.Width * 0.25f * i) + 2;
                 // Bars whose index is below treshold are lit, so a treshold of 4 or more lights
                 // all four.
                 if (i < treshold)
                    g.DrawLine(activePen, x + r.X, r.Height, x + r.X, r.Height - r.Height * 0.25f * i - 4 + r.Y);
                else
                    g.DrawLine(inactivePen, x + r.X, r.Height, x + r.X, r.Height - r.Height * 0.25f * i - 4 + r.Y);
            }
            // A non-positive treshold, from a percentage under 12.5 or a negative one, adds a red
            // X over the bars.
            if (treshold <= 0)
            {
                int padding = 5;
                using (Pen redPen = new Pen(Color.Red, 2.0f))
                {
                    g.DrawLine(redPen, r.X + padding, r.Y + padding, r.Width - padding, r.Height - padding);
                    g.DrawLine(redPen, r.Width - padding, r.Y + padding, r.X + padding, r.Height - padding);
                }
            }
        }

        private void DrawTextInfo(Graphics g, string textLine1, string textLine2)
        {
            using (Font font = new Font("Consolas", 7.5f))
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                g.DrawString(textLine1, font, brush, 30, 2);
                g.DrawString(textLine2, font, brush, 30, 14);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            int percent = _RSSI_percent;

            // Rounds to the nearest quarter: 60 gives 2.4, so 2 bars, and 63 gives 2.52, so 3
            // bars. Values above 100 still give 4 or more.
            int treshold = (int)Math.Round(percent / 25.0f);

            DrawIndicator(g, treshold);
            // Both rates are shown with two decimals using the current culture's number format.
            DrawTextInfo(g, "Rx:" + _RxValue.ToString("0.00") + "KBps", "Tx:" + _TxValue.ToString("0.00") + "KBps");
        }
    }
}
