/*
 * A numeric input control that shows either an action button or a text box between minus and plus
 * buttons, plus an optional reset button. Clicking the action button switches to the text box, and
 * leaving the control switches back. Typed keys, the plus/minus steps and the reset button all
 * write the text box. ValidateInput checks the text against the allowed ranges and recolours the
 * box before any public event is raised. Layout is recomputed on every Paint, so the buttons stay
 * square to the control's height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls {
    public sealed partial class InteractiveTextBox : UserControl {
        /// <summary>
        /// When true, the text box is shown instead of the action button; change it through
        /// IsInputActive so ToggleAction runs.
        /// </summary>
        private bool _isInputActive = false;

        /// <summary>
        /// Step used by the plus and minus buttons; any float is accepted, including zero or
        /// negative.
        /// </summary>
        public float Increment { get => _increment; set => _increment = value; }

        /// <summary>
        /// One inclusive interval; a value is allowed when it lies inside at least one interval of
        /// the list.
        /// </summary>
        public struct Range {
            public float minValue;
            public float maxValue;
        }

        // checkes for allowed min/max range
        private List<Range> _allowedRange;

        /// <summary>
        /// The list is kept by reference, so later edits by the caller change what is accepted.
        /// Passing a different list empties the previously held one first. An empty list makes
        /// every number fail, leaving only "NaN" valid.
        /// </summary>
        public void SetAllowedRange(List<Range> range) {
            if (!ReferenceEquals(_allowedRange, range)) {
                _allowedRange.Clear();
            }
            _allowedRange = range;
        }

        public List<Range> GetAllowedRange() {
            return _allowedRange;
        }

        // toggles between action button and input field
        public bool IsInputActive {
            get => _isInputActive;

            set {
                if (_isInputActive != value) {
                    _isInputActive = value;
                    ToggleAction();
                }
            }
        }

        // Is the value in degree? -> shifts probles of modulo with increase/decrease
        private bool _isDegreesValue;

        public bool IsDegreesValue {
            get => _isDegreesValue;
            set => _isDegreesValue = value;
        }

        public string ActionText { get => BTN_Action.Text; set => BTN_Action.Text = value; }

        /// <summary>
        /// The setter drops text that fails ValidateInput and keeps the old text.
        /// </summary>
        public string Value {
            get => TB_ValueInput.Text;

            set {
                if (ValidateInput(value)) {
                    TB_ValueInput.Text = value;
                }
            }
        }

        private float _increment = 5;

        /// <summary>
        /// NaN makes the reset button write the literal "NaN", which ValidateInput accepts as a
        /// special case.
        /// </summary>
        public float DefaultValue = float.NaN;

        private bool _useResetFunction = false;

        /// <summary>
        /// Shows or hides the reset button; on the next paint UpdateLayout shrinks the action
        /// button and text box by its width.
        /// </summary>
        public bool UseResetFunction {
            get => _useResetFunction;

            set {
                if (_useResetFunction != value) {
                    _useResetFunction = value;
                    BTN_ResetValue.Visible = _useResetFunction;
                }
            }
        }

        /// <summary>
        /// ToggleAction runs with input inactive, so the control starts with the action button
        /// visible; the default range covers every finite float.
        /// </summary>
        public InteractiveTextBox() {
            InitializeComponent();
            HookEvents();
            ToggleAction();
            _allowedRange = new List<Range> { new Range {
                minValue = float.MinValue,
                maxValue = float.MaxValue

            } };
        }

        // EVENTS
        public event EventHandler OnValueChanged;

        /// <summary>
        /// Each of the four raisers below calls its handlers only when the current text passes
        /// ValidateInput.
        /// </summary>
        private void onValueChanged(EventArgs e) {
            if (ValidateInput(TB_ValueInput.Text)) {
                OnValueChanged?.Invoke(this, e);
            }
        }

        public event EventHandler OnMainButtonClicked;

        private void onMainButtonClicked(EventArgs e) {
            if (ValidateInput(TB_ValueInput.Text)) {
                OnMainButtonClicked?.Invoke(this, e);
            }
        }

        public event EventHandler OnIncreaseClicked;

        private void onIncreaseClicked(EventArgs e) {
            if (ValidateInput(TB_ValueInput.Text)) {
                OnIncreaseClicked?.Invoke(this, e);
            }
        }

        public event EventHandler OnDecreaseClicked;

        private void onDecreaseClicked(EventArgs e) {
            if (ValidateInput(TB_ValueInput.Text)) {
                OnDecreaseClicked?.Invoke(this, e);
            }
        }


        // PRIVATE
        private void HookEvents() {
            // Layout is redone on every Paint, so size changes take effect at the next repaint.
            Paint += (object sender, PaintEventArgs e) => UpdateLayout();
            // action is cliked and input becomes visible
            BTN_Action.Click += (object sender, EventArgs e) => {
                // Input is activated before the event is raised, so handlers see the text box
                // already visible and focused.
                IsInputActive = true;
                onMainButtonClicked(EventArgs.Empty);
            };

            // lost focus
            Leave += (object sender, EventArgs e) => {
                // Leaving the control returns to the action button; the typed text stays in the
                // box.
                IsInputActive = false;
            };

            TB_ValueInput.TextChanged += (object sender, EventArgs e) => {
                // The result is ignored; this call only recolours the box while the user types.
                ValidateInput(TB_ValueInput.Text);
            };

            // pure input allows only digits, one decimal (.) and a leading minus
            TB_ValueInput.KeyPress += InputField_KeyPress;

            BTN_DecreaseValue.Click += (object sender, EventArgs e) => DecreaseValue();
            BTN_IncreaseValue.Click += (object sender, EventArgs e) => IncreaseValue();

            BTN_ResetValue.Click += (object sender, EventArgs e) => {
                // Invariant culture writes 2.5 as "2.5", which the invariant parse in the step
                // methods reads back unchanged.
                TB_ValueInput.Text = float.IsNaN(DefaultValue) ? "NaN" : DefaultValue.ToString(CultureInfo.InvariantCulture);
                onValueChanged(EventArgs.Empty);
            };
        }


        private void UpdateLayout() {
            // Example: a 226×28 control with reset hidden gets 28-pixel buttons, and the action
            // button and text box are 226 - 28 - 28 = 170 wide from x = 28; with reset shown they
            // are 142 wide.
            BTN_DecreaseValue.Width = Height;
            BTN_IncreaseValue.Width = Height;
            BTN_ResetValue.Width = Height;
            int b = BTN_ResetValue.Visible ? BTN_ResetValue.Width : 0;

            BTN_Action.Location = new Point(BTN_DecreaseValue.Width, 0);
            BTN_Action.Size = new Size(Width - BTN_DecreaseValue.Width - BTN_IncreaseValue.Width - b, Height);
            TB_ValueInput.Size = new Size(Width - BTN_DecreaseValue.Width - BTN_IncreaseValue.Width - b, Height);
            // Centres the text box vertically: height 28 and a 21-pixel box give (28 - 21) * 0.5 =
            // 3.5, truncated to 3.
            int c = (int)((Height - TB_ValueInput.Height) * .5f);
            TB_ValueInput.Location = new Point(BTN_DecreaseValue.Width, c);
        }

        /// <summary>
        /// Day mode uses the resources with the _b suffix; otherwise the ones set in
        /// InitializeComponent are restored.
        /// </summary>
        public void SwitchIcons(bool isDayMode = false) {
            if (isDayMode) {
                BTN_IncreaseValue.BackgroundImage = torsaFen.Properties.Resources.plus_b;
                BTN_DecreaseValue.BackgroundImage = torsaFen.Properties.Resources.minus_b;
                BTN_ResetValue.BackgroundImage = torsaFen.Properties.Resources.reset_b;
            } else {
                BTN_IncreaseValue.BackgroundImage = torsaFen.Properties.Resources.plus;
                BTN_DecreaseValue.BackgroundImage = torsaFen.Properties.Resources.minus;
                BTN_ResetValue.BackgroundImage = torsaFen.Properties.Resources.reset;
            }
        }

        /// <summary>
        /// Exactly one of action button and text box is visible; focus moves to the text box so
        /// typing starts at once.
        /// </summary>
        private void ToggleAction() {
            BTN_Action.Visible = !_isInputActive;
            TB_ValueInput.Visible = _isInputActive;
            if (TB_ValueInput.Visible) {
                TB_ValueInput.Focus();
            }
        }

        private void DecreaseValue() {
            try {
                // A failed parse leaves value at 0, so empty or unparsable text steps from 0.
                _ = float.TryParse(TB_ValueInput.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out float value);
                // The range check uses the unwrapped result, before the degree wrap below.
                if (isValueInRange(value - _increment) == false) {
                    return;
                }
                value -= _increment;
                // Degree wrap: 2 minus 5 gives -3, stored as 357.
                if (_isDegreesValue && value < 0) {
                    value = 360 + value;
                }
                TB_ValueInput.Text = value.ToString(CultureInfo.InvariantCulture);
                // Setting Text fires TextChanged validation; the event then fires only if the new
                // text passes.
                onDecreaseClicked(EventArgs.Empty);
                IsInputActive = true;
            } catch (Exception e) {
                MainView.log.Error("InteractiveTextBox: Decrease Action", e);
            }
        }

        /// <summary>
        /// Inclusive on both ends; returns true at the first interval containing the value, false
        /// for an empty list.
        /// </summary>
        private bool isValueInRange(in float value) {
            bool rv = false;
            foreach (var item in _allowedRange) {
                if (value >= item.minValue && value <= item.maxValue) {
                    rv = true;
                    break;
                }
            }
            return rv;
        }

        private void IncreaseValue() {
            try {
                _ = float.TryParse(TB_ValueInput.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out float value);
                if (isValueInRange(value + _increment) == false) {
                    return;
                }
                value += _increment;
                // Degree wrap: 358 plus 5 gives 363, stored as 3; exactly 360 becomes 0.
                if (_isDegreesValue && value >= 360) {
                    value -= 360;
                }
                TB_ValueInput.Text = value.ToString(CultureInfo.InvariantCulture);
                onIncreaseClicked(EventArgs.Empty);
                IsInputActive = true;
            } catch (Exception e) {
                MainView.log.Error("InteractiveTextBox: Increase Action", e);
            }
        }

        private bool RegexCheck(string value) {
            bool rv = false;
            // Counts characters other than digits, comma, dot and minus; the position of a minus
            // is not checked here.
            int numOps = Regex.Matches(value, "[^0-9,.,.-]").Count;
            value = value.Replace(",", ".");
            // Comma and dot both count as separators: "1,5" splits into 2 parts and passes,
            // "1.2,3" becomes "1.2.3" with 3 parts and fails.
            int numDots = value.Split('.').Length;
            if (numOps == 0 && numDots <= 2) {
                rv = true;
            }
            return rv;
        }

        private bool ValidateInput(string value) {
            bool rv;
            // The exact text "NaN" is accepted before any other check; the reset button relies on
            // this.
            if (value.Contains("NaN") && value.Length == 3) {
                return true;
            }
            // Format failures return without recolouring the box.
            if (!RegexCheck(value)) {
                return (false);
            }
            // A failed parse leaves fValue at 0, so text such as "-" is judged as 0.
            _ = float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out float fValue);
            int rangeOk = 0;
            foreach (var item in _allowedRange) {
                if (fValue >= item.minValue && fValue <= item.maxValue) {
                    rangeOk++;
                }
            }
            // Side effect: red box with white text when no interval matches, white with black text
            // otherwise.
            if (rangeOk == 0) {
                TB_ValueInput.BackColor = Color.Red;
                TB_ValueInput.ForeColor = Color.White;
                rv = false;
            } else {
                TB_ValueInput.BackColor = Color.White;
                TB_ValueInput.ForeColor = Color.Black;
                rv = true;
            }
            return rv;
        }

        private void InputField_KeyPress(object sender, KeyPressEventArgs e) {
            if (
                !char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar)
                && e.KeyChar != '.'
                && e.KeyChar != '-'
             ) {
                // Only control keys, digits, dot and minus get through this first filter.
                e.Handled = true;
            }
            // A second dot is blocked while the text holds one, even if that dot is selected and
            // would be replaced.
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1) {
                e.Handled = true;
            }
            if (e.KeyChar == '-' && (sender as TextBox).Text.IndexOf('-') > -1) {
                e.Handled = true;
            }
            // Minus is accepted only with the caret at the start and only when none is present
            // yet.
            if (e.KeyChar == '-' && (sender as TextBox).SelectionStart != 0) {
                e.Handled = true;
            }
            // Enter raises OnValueChanged, still subject to validation, and is marked handled so
            // the text box does not process it.
            if (e.KeyChar == (char)13) {
                onValueChanged(EventArgs.Empty);
                e.Handled = true;
            }
        }

    }
}
