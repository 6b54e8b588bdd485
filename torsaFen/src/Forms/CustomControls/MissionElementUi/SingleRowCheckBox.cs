/*
 * Builds a one-row check box, with a text label on the left and a 110 px check box docked right.
 * Each toggle of the box is copied into IsChecked before OnValueChanged is raised, and setting
 * IsChecked sets the box. The label text and box text are read only once, when BuildInterface
 * creates the controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowCheckBox : UserControl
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
                }
            }
        }

        private bool _isChecked;
        private string _checkBoxText;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    if (inputCheckBox != null) inputCheckBox.Checked = _isChecked;
                }
            }
        }
        private CheckBox inputCheckBox = null;
        public event EventHandler OnValueChanged;
        protected virtual void onValueChanged(EventArgs e)
        {
            // Taking a local copy keeps a handler that is removed mid-call from leaving a null to
            // invoke.
            EventHandler handler = OnValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public SingleRowCheckBox(string labelText, string checkBoxText, bool isChecked)
        {
            InitializeComponent();
            _labelText = labelText;
            _isChecked = isChecked;
            _checkBoxText = checkBoxText;
            BuildInterface();
        }

        private void BuildInterface()
        {
            // The control is empty at construction, so this clear only matters on a rebuild.
            if (Controls.Count > 0) Controls.Clear();
            Width = 270;
            Dock = DockStyle.Top;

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
                Location = new Point(6, 7)
            });

            // Right-side input control
            inputCheckBox = new CheckBox
            {
                Checked = _isChecked,
                Dock = DockStyle.Right,
                Width = 110,
                Text = _checkBoxText,
            };
            inputCheckBox.CheckedChanged += (sender, e) =>
            {
                // The field is updated before the event, so handlers that read IsChecked see the
                // new state; the calibration row in UI_CorridorGrid depends on this.
                _isChecked = inputCheckBox.Checked;
                onValueChanged(EventArgs.Empty);
            };
            parentPanel.Controls.Add(inputCheckBox);

            // Append parent to control
            Controls.Add(parentPanel);
            // The control takes the 27 px row height so that rows stacked by top docking touch.
            Height = parentPanel.Height;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowCheckBox
            // 
            Name = "SingleRowCheckBox";
            Size = new Size(217, 75);
            ResumeLayout(false);
        }
    }
}
