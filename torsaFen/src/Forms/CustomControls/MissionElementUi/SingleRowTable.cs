/*
 * Shows a read-only caption and value on one 27 px row, with the caption at the left and the value
 * in an 80 px label docked right. Setting Value after construction rewrites the visible value
 * label.
 */
using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowTable : UserControl
    {
        private string _labelText;
        public string LabelText
        {
            get { return _labelText; }
            set
            {
                if(_labelText != value)
                {
                    _labelText = value;
                }
            }
        }

        private string _value;
        public string Value
        {
            get { return _value; }
            set
            {
                if(_value != value)
                {
                    _value = value;
                    // valueLabel is created in BuildInterface; this check covers any assignment
                    // made before it exists.
                    if (valueLabel != null)
                        valueLabel.Text = _value;
                }
            }
        }

        /// <summary>
        /// Kept as a field, unlike the caption label, so that the Value setter can reach it.
        /// </summary>
        Label valueLabel;

        public SingleRowTable(string labelText, string value)
        {
            InitializeComponent();
            _labelText = labelText;
            _value = value;
            BuildInterface();
        }

        private void BuildInterface()
        {
            if (Controls.Count > 0) Controls.Clear();
            Width = 270;
            Dock = DockStyle.Top;

            // The 6 px side padding insets the panel, and so both labels, from the control's
            // edges.
            Padding = new Padding(6, 0, 6, 0);

            Panel parentPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 27,
                Padding = new Padding(3)
            };

            // Left-side label control
            parentPanel.Controls.Add(new Label
            {
                Text = _labelText,
                AutoSize = true,
                TextAlign = ContentAlignment.MiddleLeft,
                Top = 7
            });

            // Right-side input control
            valueLabel = new Label
            {
                Text = _value,
                AutoSize = false,
                Dock = DockStyle.Right,
                Top = 7,
                TextAlign = ContentAlignment.MiddleLeft,
                Width = 80,
            };
            parentPanel.Controls.Add(valueLabel);

            Controls.Add(parentPanel);
            // The control takes the row height so that rows stacked by top docking touch.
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
