/*
 * Draws a toolbar button as four sensor icons side by side: gyro, accelerometer, compass and
 * barometer. Each icon is lime green when its sensor is enabled and healthy, orange-red when
 * enabled but unhealthy, and gray when disabled. OnPaint first stores the Graphics transform in
 * origin. Every draw helper then translates or rotates from there and resets to origin, so the
 * next icon starts from the item's own coordinates. The helpers rely on OnPaint having set origin
 * first.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace torsaFen.Forms.CustomControls
{
    public class SensorHealthControl : ToolStripButton
    {
        /// <summary>
        /// Setting an Enabled flag does not call Invalidate, so the new color only shows at the
        /// next repaint from another cause, such as a Health change.
        /// </summary>
        public bool GyroEnabled { get; set; }
        private bool gyroHealth = false;
        /// <summary>
        /// Repaints only when the value actually changes, so setting the same health on every
        /// update causes no extra redraws.
        /// </summary>
        public bool GyroHealth
        {
            get { return gyroHealth; }
            set
            {
                if (gyroHealth != value)
                {
                    gyroHealth = value;
                    Invalidate();
                }
            }
        }
        public bool AccelEnabled { get; set; }
        private bool accelHealth = false;
        public bool AccelHealth
        {
            get { return accelHealth; }
            set
            {
                if (accelHealth != value)
                {
                    accelHealth = value;
                    Invalidate();
                }
            }
        }
        public bool CompassEnabled { get; set; }
        private bool compassHealth = false;
        public bool CompassHealth
        {
            get { return compassHealth; }
            set
            {
                if (compassHealth != value)
                {
                    compassHealth = value;
                    Invalidate();
                }
            }
        }
        public bool BaroEnabled { get; set; }
        private bool baroHealth = false;
        public bool BaroHealth
        {
            get { return baroHealth; }
            set
            {
                if (baroHealth != value)
                {
                    baroHealth = value;
                    Invalidate();
                }
            }
        }

        public void SetToolTipText(string toolTipText)
        {
            ToolTipText = toolTipText;
        }

        // The item's own origin on the Graphics it is painted with (Mono translates it to the item).
        private Matrix origin = new Matrix();

        public SensorHealthControl() : base()
        {
        }

        /// <summary>
        /// Draws two 23x7 ellipses crossed at 45 and 135 degrees with a dot at the centre. With
        /// x=5, the first ellipse is translated to (9,3).
        /// </summary>
        private void DrawGyroIndicator(Graphics g, Color color, int x = 0, int y = 0)
        {
            Pen pen = new Pen(color, 2.0f);
            SolidBrush brush = new SolidBrush(color);
            g.TranslateTransform(x + 4, y + 3);
            g.RotateTransform(45);
            g.DrawEllipse(pen, 0, 0, 23, 7);
            // RotateTransform adds to the current matrix, so the transform is reset before the
            // second ellipse is placed. Without this, the second rotation would stack onto the
            // first.
            g.Transform = origin;
            g.TranslateTransform(x + 20, y + 8);
            g.RotateTransform(135);
            g.DrawEllipse(pen, 0, 0, 23, 7);
            g.Transform = origin;
            // Drawn after the reset, so the dot uses untransformed coordinates offset only by x
            // and y.
            g.FillEllipse(brush, x + 8, y + 12, 3, 3);
            pen.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Draws a vertical stroke that splits into two legs from its midpoint, in a 2px pen.
        /// </summary>
        private void DrawAccelIndicator(Graphics g, Color color, int x = 0, int y = 0)
        {
            Pen pen = new Pen(color, 2.0f);
            Pen thinPen = new Pen(color, 1.0f);
            g.TranslateTransform(x + 10, y + 3);
            g.DrawLine(pen, 0, 0, 0, 10);
            g.DrawLine(pen, 0, 10, -10, 20);
            g.DrawLine(pen, 0, 10, 10, 20);

            // The 1px strokes add arrowheads at the top tip and at the ends of both legs.
            g.DrawLine(thinPen, 0, 0, 3, 4);
            g.DrawLine(thinPen, 0, 0, -3, 4);
            g.DrawLine(thinPen, -11, 20, -9, 15);
            g.DrawLine(thinPen, -11, 20, -6, 20);
            g.DrawLine(thinPen, 11, 20, 9, 15);
            g.DrawLine(thinPen, 11, 20, 6, 20);
            g.Transform = origin;
            pen.Dispose();
            thinPen.Dispose();
        }

        /// <summary>
        /// Draws an N-shaped polyline with a filled triangle above it, both relative to (x+5, y+3).
        /// </summary>
        private void DrawCompassIndicator(Graphics g, Color color, int x = 0, int y = 0)
        {
            Pen pen = new Pen(color, 2.0f);
            SolidBrush brush = new SolidBrush(color);
            g.TranslateTransform(x + 5, y + 3);
            g.DrawLines(pen, new PointF[] { new Point(0, 20), new Point(0, 9), new Point(1, 9), new Point(7, 19), new Point(8, 19), new Point(8, 8) });
            g.FillPolygon(brush, new PointF[] { new Point(-2, 6), new Point(10, 6), new Point(4, -1) });
            g.Transform = origin;
            pen.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Draws a thermometer-like shape: a nearly closed arc as the bulb, two vertical walls, a
        /// half-circle cap on top and a filled bulb.
        /// </summary>
        private void DrawBaroIndicator(Graphics g, Color color, int x = 0, int y = 0)
        {
            Pen pen = new Pen(color, 2.0f);
            SolidBrush brush = new SolidBrush(color);
            g.TranslateTransform(x + 5, y + 3);
            g.DrawArc(pen, 0, 10, 10, 10, -55, 290);
            g.DrawLine(pen, 3, 12, 3, 3);
            g.DrawLine(pen, 7, 12, 7, 3);
            g.DrawArc(pen, 3, 2, 4, 4, 180, 180);
            g.FillEllipse(brush, 2, 12, 6, 6);
            g.Transform = origin;
            pen.Dispose();
            brush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // Taken after base.OnPaint, so origin holds whatever transform the Graphics has for
            // this item. Each helper resets to it.
            origin = g.Transform;

            // Anti-aliasing stays on for the whole Graphics, so all four icons and their rotated
            // ellipses are smoothed.
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The x offsets 5, 32, 57 and 77 place the icons left to right without overlapping.
            if (GyroEnabled)
                DrawGyroIndicator(g, GyroHealth ? Color.LimeGreen : Color.OrangeRed, 5, 0);
            else
                DrawGyroIndicator(g, Color.Gray, 5, 0);

            if (AccelEnabled)
                DrawAccelIndicator(g, AccelHealth ? Color.LimeGreen : Color.OrangeRed, 32, 0);
            else
                DrawAccelIndicator(g, Color.Gray, 32, 0);

            if (CompassEnabled)
                DrawCompassIndicator(g, CompassHealth ? Color.LimeGreen : Color.OrangeRed, 57, 0);
            else
                DrawCompassIndicator(g, Color.Gray, 57, 0);

            if (BaroEnabled)
                DrawBaroIndicator(g, BaroHealth ? Color.LimeGreen : Color.OrangeRed, 77, 0);
            else
                DrawBaroIndicator(g, Color.Gray, 77, 0);
        }
    }
}
