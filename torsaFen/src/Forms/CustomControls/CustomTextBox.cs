/*
 * A numeric entry field with a minus button on the left and a plus button on the right. Each
 * button parses the current text with the invariant culture, steps it by Increment, clamps it and
 * writes it back as text. That write runs the TextChanged handler, which checks the text, colours
 * out-of-range values red, forces negatives to 0 when OnlyPositive is set and raises
 * OnValueChanged. KeyPress filters typed characters before they reach the text.
 */
using System;
using DarkUI.Controls;
using DarkUI.Config;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;
using torsaFen.Properties;

namespace torsaFen.Forms.CustomControls
{
    class CustomTextBox : UserControl
    {
        public Button BTN_Decrease;
        public Button BTN_Increase;
        public DarkTextBox InputField;
        /// <summary>
        /// The field fills the space between the two 20-pixel docked buttons. The icons pick the
        /// day or dark variant from MainView.isDayMode only here, at construction.
        /// </summary>
        public void InitializeComponent()
        {
            InputField = new DarkTextBox();
            BTN_Increase = new Button();
            BTN_Decrease = new Button();
            SuspendLayout();
            // 
            // InputField
            // 
            InputField.BorderStyle = BorderStyle.FixedSingle;
            InputField.Dock = DockStyle.Fill;
            InputField.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            InputField.Location = new Point(20, 0);
            InputField.Name = "InputField";
            InputField.Size = new Size(141, 21);
            InputField.TabIndex = 2;
            InputField.Text = "0";
            InputField.TextAlign = HorizontalAlignment.Center;
            InputField.MouseClick += new MouseEventHandler(InputField_MouseClick);
            InputField.TextChanged += new EventHandler(textBox1_TextChanged);
            InputField.KeyPress += InputField_KeyPress;
            // 
            // BTN_Increase
            // 
            BTN_Increase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BTN_Increase.BackgroundImage = MainView.isDayMode ? Resources.plus : Resources.plus_b;
            BTN_Increase.BackgroundImageLayout = ImageLayout.Center;
            BTN_Increase.Cursor = Cursors.Hand;
            BTN_Increase.Dock = DockStyle.Right;
            BTN_Increase.FlatAppearance.BorderSize = 0;
            BTN_Increase.FlatStyle = FlatStyle.Flat;
            BTN_Increase.Location = new Point(161, 0);
            BTN_Increase.Name = "BTN_Increase";
            BTN_Increase.Size = new Size(20, 21);
            BTN_Increase.TabIndex = 1;
            BTN_Increase.UseVisualStyleBackColor = true;
            BTN_Increase.Click += new EventHandler(BTN_Increase_Click);
            // 
            // BTN_Decrease
            // 
            BTN_Decrease.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BTN_Decrease.BackgroundImage = MainView.isDayMode ? Resources.minus : Resources.minus_b;
            BTN_Decrease.BackgroundImageLayout = ImageLayout.Center;
            BTN_Decrease.Cursor = Cursors.Hand;
            BTN_Decrease.Dock = DockStyle.Left;
            BTN_Decrease.FlatAppearance.BorderSize = 0;
            BTN_Decrease.FlatStyle = FlatStyle.Flat;
            BTN_Decrease.Location = new Point(0, 0);
            BTN_Decrease.Name = "BTN_Decrease";
            BTN_Decrease.Size = new Size(20, 21);
            BTN_Decrease.TabIndex = 0;
            BTN_Decrease.UseVisualStyleBackColor = true;
            BTN_Decrease.Click += new EventHandler(BTN_Decrease_Click);
            // 
            // CustomTextBox
            // 
            Controls.Add(InputField);
            Controls.Add(BTN_Increase);
            Controls.Add(BTN_Decrease);
            Name = "CustomTextBox";
            Size = new Size(181, 21);
            ResumeLayout(false);
            PerformLayout();
        }

        private float _increment = 5;
        /// <summary>
        /// The whole float range by default, so no clamping or red marking happens until these are
        /// set.
        /// </summary>
        private float _minValue = float.MinValue;
        private float _maxValue = float.MaxValue;
        /// <summary>
        /// On by default, so negative results become 0 even when MinValue is below zero.
        /// </summary>
        private bool _onlyPositive = true;

        public CustomTextBox()
        {
            InitializeComponent();
        }

        [Description("Increment"), Category("Data")]
        public float Increment
        {
            get
            {
                return _increment;
            }
            set
            {
                _increment = value;
            }
        }

        [Description("MinValue"), Category("Data")]
        public float MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }

        [Description("MaxValue"), Category("Data")]
        public float MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
            }
        }

        [Description("OnlyPositive"), Category("Data")]
        public bool OnlyPositive
        {
            get
            {
                return _onlyPositive;
            }
            set
            {
                _onlyPositive = value;
            }
        }

        /// <summary>
        /// Setting this goes through TextChanged, so it gets the same checks and raises
        /// OnValueChanged.
        /// </summary>
        [Description("Value"), Category("Data")]
        public string Value
        {
            get
            {
                return InputField.Text;
            }
            set
            {
                InputField.Text = value;
            }
        }

        public event EventHandler OnValueChanged;

        private void BTN_Increase_Click(object sender, EventArgs e)
        {
            try
            {
                // A failed parse leaves val at 0, so text such as "abc" becomes 0 + 5 = 5 with the
                // default increment.
                float.TryParse(InputField.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float val);
                val = val + _increment;
                if (val > _maxValue) val = _maxValue;
                InputField.Text = val.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                MainView.log.Error("CustomTextBox Increase action: ", ex);
            }
        }

        private void BTN_Decrease_Click(object sender, EventArgs e)
        {
            try
            {
                float.TryParse(InputField.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float val);
                val = val - _increment;
                if (val < _minValue) val = _minValue;
                // The zero floor applies after the MinValue clamp; with text "3" and increment 5,
                // -2 becomes 0.
                if (_onlyPositive && val < 0) val = 0;
                InputField.Text = val.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                MainView.log.Error("CustomTextBox Decrease action: ", ex);
            }
        }

        bool ValidateInput(string value)
        {
            bool ret = false;
            int strangeCharCnt;
            // Counts characters other than digits, comma, period and hyphen. Commas then count as
            // periods, so more than one separator in total is rejected: "1,5.2" gives three parts.
            strangeCharCnt = Regex.Matches(value, @"[^0-9,.,.-]").Count;
            value = value.Replace(",", ".");
            int splitCnt = value.Split('.').Length;
            if (strangeCharCnt == 0 && splitCnt <= 2)
                ret = true;

            return ret;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Rejected text returns before the colouring and the event, so the field keeps its
            // previous colours.
            if (!ValidateInput(InputField.Text)) return;
            float.TryParse(InputField.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out float val);
            if (val > _maxValue || val < _minValue)
            {
                InputField.BackColor = System.Drawing.Color.Red;
                InputField.ForeColor = System.Drawing.Color.White;
            }
            else
            {
                InputField.BackColor = System.Drawing.Color.White;
                InputField.ForeColor = System.Drawing.Color.Black;
            }

            if (_onlyPositive)
            {
                if (val < 0)
                {
                    val = 0;
                    // Writing Text runs this handler again with "0", which raises OnValueChanged
                    // first; the outer call then raises it a second time.
                    InputField.Text = val.ToString(CultureInfo.InvariantCulture);
                }
            }

            OnValueChanged?.Invoke(this, e);
        }

        private void InputField_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled drops the character; control characters such as Backspace still pass
            // through. Pasted text does not go through this filter, so ValidateInput in
            // TextChanged is the only check on it.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && (e.KeyChar != '-'))
                e.Handled = true;

            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
                e.Handled = true;

            if (e.KeyChar == '-' && (sender as TextBox).Text.IndexOf('-') > -1)
                e.Handled = true;

            // A minus sign is allowed only with the caret at the start and only if the text has
            // none yet.
            if (e.KeyChar == '-' && (sender as TextBox).SelectionStart != 0)
                e.Handled = true;
        }

        private void InputField_MouseClick(object sender, MouseEventArgs e)
        {
            (sender as TextBox).Focus();
        }
    }
}
