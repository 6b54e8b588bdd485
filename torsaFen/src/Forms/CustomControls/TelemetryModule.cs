/*
 * A tile that shows a number over a caption and resizes the number's font to fit the tile. Setting
 * Number writes the label, refits the font when the text got longer, and turns the text red when
 * the parsed value is below TresholdMin. OnResize sizes both labels and refits the font. Refresh,
 * invalidation and painting are skipped while the tile is hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using Utilities;
using DarkUI.Config;

namespace torsaFen.Forms.CustomControls
{
    internal class TelemetryModule : UserControl
    {
        public Label Value;
        public Label Caption;
        private ToolTip toolTip;

        [Browsable(true)]
        public float TresholdMin { get; set; }
        [Browsable(true)]
        public float TresholdMax { get; set; }
        [Browsable(true)]
        public float Decimals { get; set; }
        [Browsable(false)]
        public MeasurementType MeasurementType { get; set; }

        [Browsable(true)]
        public string Description
        {
            get => Caption.Text;
            set
            {
                if (Caption.Text == value)
                {
                    return;
                }

                Caption.Text = value;
            }
        }

        /// <summary>
        /// Returns NaN for text that does not parse, such as "N/A", which callers can test with
        /// double.IsNaN.
        /// </summary>
        public double GetDecimalValue()
        {
            if (double.TryParse(Value.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out double val))
                return val;
            else
                return double.NaN;
        }

        [Browsable(true)]
        public string Number
        {
            get => Value.Text;
            set
            {
                // _number holds the last string given to the setter, so repeating it costs
                // nothing. The label check after it covers changes made directly through the
                // public Value label.
                if (_number == value)
                {
                    return;
                }

                _number = value;

                string newValue = value;

                if (Value.Text == newValue)
                {
                    return;
                }

                string oldValue = Value.Text;
                Value.Text = newValue;

                // Only longer text triggers a refit, so a shrinking value keeps its font until the
                // next resize or a longer value.
                if (oldValue.Length < newValue.Length)
                {
                    GetFontSize();
                    Invalidate();
                }

                double val = GetDecimalValue();
                // Non-numeric text keeps its colour. TresholdMin defaults to 0, so "-1.5" turns
                // red and "0.00" stays light.
                if (!double.IsNaN(val)) Value.ForeColor = GetDecimalValue() < TresholdMin ? System.Drawing.Color.Red : Colors.LightText;
            }
        }

        private string _number = "0.00";
        private Font _fittedFont;
        private IContainer components;

        public TelemetryModule()
        {
            InitializeComponent();

            // This equals the initial _number, so the setter returns at once; the label already
            // shows "0.00" from the designer.
            Number = "0.00";
            Description = "Unnamed";
            Decimals = 2;
            MeasurementType = MeasurementType.Default;

            toolTip.SetToolTip(this.Value, "Double click to change value.\n" + "Right click to config rows/columns count.");
            toolTip.SetToolTip(this.Caption, "Double click to change value.\n" + "Right click to config rows/columns count.");
        }

		public override void Refresh()
        {
            if (Visible)
            {
                base.Refresh();
            }
        }

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            if (Visible)
            {
                base.OnInvalidated(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Visible)
            {
                base.OnPaint(e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Makes the whole tile repaint on resize instead of only the newly exposed area.
            ResizeRedraw = true;
            Caption.Size = new Size(Width, Caption.Size.Height);
            Value.Size = new Size(Width, Height - Caption.Size.Height);
            GetFontSize();
        }

        /// <summary>
        /// Scales the control font by the smaller of the height and width fit ratios, then clamps
        /// and subtracts 2, so the label font lies between 6 and 12.5 points. With a 9-point
        /// control font and text measuring 40×13 in a 75×46 label on a 75-wide tile, the ratios are
        /// 3.54 and 1.875. That gives 9 × 1.875 = 16.9, which is clamped to 14.5 and set as 12.5.
        /// </summary>
        public void GetFontSize()
        {
            Size size = TextRenderer.MeasureText(Value.Text, this.Font);
            float ratio = (float)Value.Height / size.Height;
            float ratio2 = (float)this.Width / size.Width;
            float newSize = (ratio < ratio2) ? ratio : ratio2;
            float finalSize = this.Font.Size * newSize;
            if (finalSize < 8) finalSize = 8;
            if (finalSize > 14.5) finalSize = (float)14.5;
            Font oldFont = Value.Font;
            Value.Font = new Font(oldFont.FontFamily, finalSize - 2, oldFont.Style);
            if (ReferenceEquals(oldFont, _fittedFont)) _fittedFont?.Dispose();
            _fittedFont = Value.Font;
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Value = new System.Windows.Forms.Label();
            this.Caption = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // Value
            // 
            this.Value.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Value.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Value.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Bold);
            this.Value.Location = new System.Drawing.Point(0, 0);
            this.Value.Name = "Value";
            this.Value.Size = new System.Drawing.Size(75, 46);
            this.Value.TabIndex = 0;
            this.Value.Text = "0.00";
            this.Value.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Caption
            // 
            this.Caption.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Caption.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Caption.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Bold);
            this.Caption.Location = new System.Drawing.Point(0, 46);
            this.Caption.Name = "Caption";
            this.Caption.Size = new System.Drawing.Size(75, 29);
            this.Caption.TabIndex = 1;
            this.Caption.Text = "Caption LongCaption";
            this.Caption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 32767;
            // 
            // TelemetryModule
            // 
            this.Controls.Add(this.Value);
            this.Controls.Add(this.Caption);
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "TelemetryModule";
            this.Size = new System.Drawing.Size(75, 75);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
