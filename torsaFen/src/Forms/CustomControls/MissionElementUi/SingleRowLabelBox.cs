/*
 * Shows a wrapped, centred DarkLabel, optionally recoloured, inside a panel whose height is
 * estimated from the text's measured width. Setting LabelText rewrites the label directly.
 */
using System.Windows.Forms;
using System.Drawing;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowLabelBox : UserControl
    {
        private string _labelText;
        public string LabelText
        {
            get { return _labelText; }
            set
            {
                if (_labelText != value)
                {
                    _labelText = value;
                    inputLabel.Text = _labelText;
                }
            }
        }

        /// <summary>
        /// Null keeps the DarkLabel's own foreground colour.
        /// </summary>
        private Color? _foreColor = null;

        DarkLabel inputLabel = null;

        public SingleRowLabelBox(string labelText, Color? color)
        {
            InitializeComponent();
            _labelText = labelText;
            _foreColor = color;
            BuildInterface();
        }

        private void BuildInterface()
        {
            if (Controls.Count > 0) Controls.Clear();
            Width = 270;
            Dock = DockStyle.Top;

            Panel parentPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 80,
                Padding = new Padding(3)
            };

            inputLabel = new DarkLabel
            {
                Text = _labelText,
                AutoSize = false,
                AutoEllipsis = true,
                Location = new Point(6, 7),
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.TopCenter,
                Padding = new Padding(3),
            };

            if (_foreColor.HasValue) inputLabel.ForeColor = _foreColor.Value;

            // The text is measured on one line in the label's font, and that width divided by the
            // panel width gives the number of rows; integer division drops the remainder, hence
            // the + 1. Example: 450 px of text over a 200 px panel gives 450 / 200 + 1 = 3 rows,
            // so 60 px at 20 px per row.
            Size size = TextRenderer.MeasureText(_labelText, inputLabel.Font);
            // how many times the control will split text
            int multiplier = size.Width / parentPanel.Width + 1;

            // each text split in two rows means 20px, how many splits?
            parentPanel.Height = multiplier * 20;

            parentPanel.Controls.Add(inputLabel);

            Controls.Add(parentPanel);
            // The control matches the panel height so that stacked rows line up.
            Height = parentPanel.Height;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowControl
            // 
            Name = "SingleRowControl";
            Size = new Size(195, 49);
            ResumeLayout(false);
        }
    }
}
