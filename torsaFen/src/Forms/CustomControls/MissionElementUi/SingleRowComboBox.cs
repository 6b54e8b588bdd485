/*
 * Builds a two-line row with a label on top and, beneath it, a combo box filled from the given
 * strings. The combo box shows placeholder text until the user picks an item. Each pick copies the
 * index and the item text into SelectedIndex and SelectedValue and then raises OnValueChanged, so
 * subscribers read the new choice from the control rather than from the event arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowComboBox : UserControl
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

        private string _valueText;
        private List<string> _valueSet;

        /// <summary>
        /// Until the first pick, SelectedIndex stays at its default of 0 and SelectedValue stays
        /// null. Callers should test SelectedValue for null, as UI_CorridorGrid does.
        /// </summary>
        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        private string _selectedValue;
        public string SelectedValue
        {
            get { return _selectedValue; }
        }

        public event EventHandler OnValueChanged;
        protected virtual void onValueChanged(EventArgs e)
        {
            EventHandler handler = OnValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public SingleRowComboBox(string labelText, string valueText, string[] values)
        {
            InitializeComponent();
            _labelText = labelText;
            _valueText = valueText;
            _valueSet = new List<string>();
            // ToList copies the array, so later changes to the caller's array do not reach this
            // list.
            _valueSet = values.ToList();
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
                Height = 50,
                Padding = new Padding(6, 0, 6, 0)
            };

            // Left-side label control
            Label inputLabel = new Label
            {
                Text = _labelText,
                AutoSize = false,
                Height = 23,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Top
            };

            // Right-side input control
            Panel inputControlHolder = new Panel
            {
                Dock = DockStyle.Top,
                Padding = new Padding(2, 0, 2, 0),
            };
            // The placeholder need not be one of the items; it only sets the box's starting text.
            ComboBox userInputComboBox = new ComboBox
            {
                Dock = DockStyle.Fill,
                Text = _valueText
            };
            userInputComboBox.Items.Clear();
            foreach (var val in _valueSet)
                userInputComboBox.Items.Add(val);
            userInputComboBox.SelectedValueChanged += (sender, e) => {
                // Both fields are set before the event is raised, so handlers see the new
                // selection.
                if (userInputComboBox.SelectedIndex < 0) return;
                _selectedIndex = userInputComboBox.SelectedIndex;
                _selectedValue = userInputComboBox.Items[_selectedIndex].ToString();
                onValueChanged(EventArgs.Empty);
            };

            // Both panels dock to the top, and the one added last is docked first, so adding the
            // label after the combo holder puts the label above the box.
            inputControlHolder.Controls.Add(userInputComboBox);
            parentPanel.Controls.Add(inputControlHolder);
            parentPanel.Controls.Add(inputLabel);

            // Append parent to control
            Controls.Add(parentPanel);
            Height = parentPanel.Height;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowComboBox
            // 
            Name = "SingleRowComboBox";
            Size = new Size(180, 29);
            ResumeLayout(false);
        }
    }
}
