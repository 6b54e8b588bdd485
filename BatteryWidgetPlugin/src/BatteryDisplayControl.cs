/*
 * Draws a battery panel with GDI+: a circular gauge on the left, whose coloured arc follows
 * BatteryPercentage and which shows temperature text in its centre, and to its right one framed
 * bar per cell, filled from two parallel voltage arrays. Callers set the public values and
 * colours, then invalidate the control. OnPaint reads every value on each repaint, draws the gauge
 * through DrawPercentage and then the cell bars through DrawCellVoltage. The three DrawTextInRect
 * helpers place labels relative to a rectangle. The only state kept from one paint to the next is
 * the temperature text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Utilities;

namespace BatteryWidgetPlugin
{
    public class BatteryDisplayControl : UserControl
    {
        #region input values
        /// <summary>
        /// Holds the last temperature text between paints. DrawPercentage overwrites it unless
        /// BatteryTemperature is 32767, in which case the previous text (initially N/A) keeps
        /// showing.
        /// </summary>
        private string batTemperature = "N/A";    // N/A or temperature to be displayed.
        /// <summary>
        /// Primary cell voltages. OnPaint reads the first BatteryCellsCount entries; a NaN entry
        /// draws no bar and is labelled 0.00V.
        /// </summary>
        private double[] cellsVoltages;
        /// <summary>
        /// Second set of cell voltages. A non-NaN entry splits that cell's frame, so this value
        /// fills the right half and the primary value fills the left half.
        /// </summary>
        private double[] cellsVoltages_2;
        [Browsable(true), Category("Values"), Description("Battery percentage 0-100"), DefaultValue(0)]
        public int BatteryPercentage { get; set; }
        [Browsable(true), Category("Values"), Description("Battery temperature 0-100"), DefaultValue(0)]
        public int BatteryTemperature { get; set; }
        /// <summary>
        /// Sets how many cell frames are drawn. Zero or less hides the cells area and its caption;
        /// a positive value must not exceed the length of either array, because both are indexed up
        /// to it.
        /// </summary>
        [Browsable(true), Category("Values"), Description("Cells count to be displayed.")]
        public int BatteryCellsCount { get; set; }
        public double[] CellsVoltages { get => cellsVoltages; set => cellsVoltages = value; }
        public double[] CellsVoltages_2 { get => cellsVoltages_2; set => cellsVoltages_2 = value; }

        #endregion
        #region Design
        [Browsable(true), Category("Appearance"), DefaultValue(typeof(Color),"LightGray")]
        public Color CaptionColor { get; set; }
        [Browsable(true), Category("Appearance"), DefaultValue(typeof(Color), "White")]
        public Color ValueColor { get; set; }
        [Browsable(true), Category("Appearance"), DefaultValue(typeof(Color), "DimGray")]
        public Color FrameColor { get; set; }

        #endregion

        public BatteryDisplayControl():base()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            // Both arrays start as ten NaN entries, so a paint that runs before any values are set
            // can still index them and draws empty frames.
            CellsVoltages = new double[10] {
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN
            };
            CellsVoltages_2 = new double[10] {
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN,
                double.NaN
            };
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BatteryDisplayControl
            // 
            this.Name = "BatteryDisplayControl";
            this.Size = new System.Drawing.Size(198, 140);
            this.ResumeLayout(false);

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The gauge sits in a square of side Height-20 at (5,10). At the designer height of
            // 110 it is 90 wide, and the cell area begins just to its right at x=Height.
            DrawPercentage(g, 5, 10, this.Height - 20, this.Height - 20, 5 );
            if(BatteryCellsCount > 0)
            {
                // Splits the width to the right of the gauge evenly among the cells, capped at 50.
                // With Width 342 and Height 110, six cells get 232/6 = 38 pixels each, while three
                // cells would get 77, capped to 50.
                int cell_width = (this.Width - this.Height) / BatteryCellsCount;
                if (cell_width > 50) cell_width = 50;

                // The caption rectangle starts at y=15, so DrawTextInRectTop places the text near
                // the control's top edge, above the cells.
                using (SolidBrush captionBrush = new SolidBrush(CaptionColor))
                    DrawTextInRectTop(g, new Rectangle(this.Height, 15, (this.Width - this.Height), this.Height), "Cells Voltage".ToUpper(), 8, "Consolas", FontStyle.Regular, captionBrush);
                for (int i = 0; i < BatteryCellsCount; i++)
                {
                    // Each cell is shifted 5 pixels left of its slot and padded by 10 at the top
                    // and bottom and by 3 at each side.
                    DrawCellVoltage(g, this.Height + (i * cell_width) - 5, 5, cell_width, this.Height - 20, 10, 3, CellsVoltages[i], CellsVoltages_2[i]);
                }
            }
            // Separator line on the last pixel row, inset 20 pixels at each end.
            using (Pen framePen = new Pen(this.FrameColor, 1))
                g.DrawLine(framePen, 20, this.Height-1, this.Width-20, this.Height-1);
        }
        private void DrawPercentage(Graphics g, int locationX, int locationY, int width, int height, int padding)
        {
            // Shrinks the square by the padding on every side; with 5, 10, 90, 90, 5 the circle
            // bounds become (10,15,80,80).
            Rectangle bounds = new Rectangle(locationX + padding, locationY + padding, width - (padding * 2), height - (padding * 2));
            // The sweep angle comes from passing the percentage and the 0-100 and 0-360 ranges to
            // MathHelper.map. It is drawn from angle 0 over the full grey ring.
            int angle = MathHelper.map(BatteryPercentage, 0, 100, 0, 360);
            using (Pen framePen = new Pen(FrameColor, 1))
                g.DrawArc(framePen, bounds, 0, 360);
            // Colour bands: below 15 is red, 15 to 29 is orange, and 30 and above is lime green.
            Color angleColor = Color.LimeGreen;
            if (BatteryPercentage >= 15 && BatteryPercentage < 30) angleColor = Color.Orange;
            if (BatteryPercentage < 15) angleColor = Color.Red;
            using (Pen anglePen = new Pen(angleColor, 4))
                g.DrawArc(anglePen, bounds, 0, angle);
            // Scales the raw value by 0.01 and formats it with one decimal, so 2534 gives "25.3C".
            // The comma replacement keeps a dot in cultures that write decimals with a comma.
            if (BatteryTemperature != 32767) batTemperature = (BatteryTemperature * 0.01f).ToString("0.0").Replace(',', '.') + "C";
            using (SolidBrush valueBrush = new SolidBrush(ValueColor))
                DrawTextInRectMiddle(g, bounds, batTemperature, 12, "Consolas", FontStyle.Bold, valueBrush);
            // The caption goes above the circle rather than inside it.
            using (SolidBrush captionBrush = new SolidBrush(CaptionColor))
                DrawTextInRectTop(g, bounds, "Temperature".ToUpper(), 8, "Consolas", FontStyle.Regular, captionBrush);

        }
        private void DrawCellVoltage(Graphics g, int locationX, int locationY, int width, int height, int paddingTop, int paddingLeft, double value, double value2 = double.NaN)
        {
            // Frame inside the slot after padding: a 38-pixel slot with paddingLeft 3 gives a
            // 32-pixel frame, and so an inner bar width of 28.
            Rectangle bounds = new Rectangle(locationX + paddingLeft, locationY + paddingTop, width - (paddingLeft * 2), height - (paddingTop * 2));
            using (Pen framePen = new Pen(FrameColor, 1))
                g.DrawRectangle(framePen, bounds);
            int voltageBarWidth = bounds.Width - 4;
            // When a second value exists, the bar width is halved (28 to 14) and the second bar
            // starts that many pixels to the right of the first.
            if (!double.IsNaN(value2))
            {
                voltageBarWidth = voltageBarWidth / 2;
                // Height comes from MathHelper.map over 3.0-4.2 onto 0 to bounds.Height-2 and is
                // clamped so the bar never passes the frame top. The bar grows upward from the
                // frame bottom.
                int value2Height = (int)Math.Round(MathHelper.map(value2, 3.0, 4.2f, 0.0, bounds.Height - 2));  // Battery Cell Voltage range is from 3.0v to 4.2v
                if (value2Height > (bounds.Height - 2)) value2Height = bounds.Height - 2;
                Brush barColor = Brushes.LimeGreen;
                // Uses the same thresholds as the primary bar (below 3.5, 3.5 up to 3.7,
                // otherwise), but in different shades so the two halves can be told apart.
                if (value2 >= 3.5 && value2 < 3.7f) barColor = Brushes.DarkOrange;
                if (value2 < 3.5) barColor = Brushes.Red;
                g.FillRectangle(barColor, bounds.X + 2 + voltageBarWidth, bounds.Y + bounds.Height - value2Height, voltageBarWidth, value2Height-2);
            }

            // The primary bar fills the left half, or the full inner width when there is no second
            // value.
            if(!double.IsNaN(value))
            {
                int valueHeight = (int)Math.Round(MathHelper.map(value, 3.0, 4.2f, 0.0, bounds.Height - 2));  // Battery Cell Voltage range is from 3.0v to 4.2v
                if (valueHeight > (bounds.Height - 2)) valueHeight = bounds.Height - 2;
                Brush barColor = Brushes.Lime;
                if (value >= 3.5 && value < 3.7f) barColor = Brushes.Orange;
                if (value < 3.5) barColor = Brushes.OrangeRed;
                g.FillRectangle(barColor, bounds.X + 2, bounds.Y + bounds.Height - valueHeight, voltageBarWidth, valueHeight - 2);
            }
            // A missing primary value is labelled 0.00V; only the primary value is printed, below
            // the frame.
            if (Double.IsNaN(value)) value = 0;
            using (SolidBrush valueBrush = new SolidBrush(ValueColor))
                DrawTextInRectBottom(g, bounds, value.ToString("0.00") + "V", 6, "Consolas", FontStyle.Regular, valueBrush);

        }
        /// <summary>
        /// All three helpers centre the text horizontally on the bounds (plus 2 pixels) using
        /// TextRenderer.MeasureText and differ only in vertical placement. This one sets the text
        /// one text height below the rectangle's bottom edge. Each call creates and disposes its
        /// own Font.
        /// </summary>
        private void DrawTextInRectBottom(Graphics g, Rectangle bounds, string text, int fontSize, string fontFamily, FontStyle fontStyle, Brush textColor)
        {
            using (Font font = new Font(fontFamily, fontSize, fontStyle))
            {
                Size txtSize = TextRenderer.MeasureText(text, font);

                g.DrawString(text, font, textColor,
                      bounds.X + (bounds.Width - txtSize.Width) * 0.5f + 2,
                      bounds.Y + bounds.Height + txtSize.Height);
            }
        }
        /// <summary>
        /// Puts the text's top at bounds.Y minus the text height minus 5, so the text sits above
        /// the rectangle.
        /// </summary>
        private void DrawTextInRectTop(Graphics g, Rectangle bounds, string text, int fontSize, string fontFamily, FontStyle fontStyle, Brush textColor)
        {
            using (Font font = new Font(fontFamily, fontSize, fontStyle))
            {
                Size txtSize = TextRenderer.MeasureText(text, font);

                g.DrawString(text, font, textColor,
                      bounds.X + (bounds.Width - txtSize.Width) * 0.5f + 2,
                      bounds.Y - txtSize.Height - 5);
            }
        }
        /// <summary>
        /// Centres the text vertically as well, inside the rectangle.
        /// </summary>
        private void DrawTextInRectMiddle(Graphics g, Rectangle bounds, string text, int fontSize, string fontFamily, FontStyle fontStyle, Brush textColor)
        {
            using (Font font = new Font(fontFamily, fontSize, fontStyle))
            {
                Size txtSize = TextRenderer.MeasureText(text, font);

                g.DrawString(text, font, textColor,
                      bounds.X + (bounds.Width - txtSize.Width) * 0.5f + 2,
                      bounds.Y + (bounds.Height - txtSize.Height) * 0.5f);
            }

        }


    }



}
