/*
 * Shows a label beside a numeric CustomTextBox in one fixed-height row docked to the top of its
 * parent, and keeps its own copy of the value and limits. The constructors store the settings in
 * fields, and BuildInterface then creates the child controls from those fields. Property setters
 * made afterwards push changes into the text box. Typed edits are parsed back to a float and
 * reported through OnValueChanged only when the number differs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Controls;
using System.Globalization;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowTextBox : UserControl
    {
        private string _labelText;
        private float _value;
        private float _minValue;
        private float _maxValue;

        private float _increment;
        private bool _onlyPositive;
        private bool _showChevronIcon;

        /// <summary>
        /// Raised when text in the box parses to a number different from the stored value, so a
        /// Value set from code that parses back to the same number raises nothing.
        /// </summary>
        public event EventHandler OnValueChanged;
        protected virtual void onValueChanged(EventArgs e)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler handler = OnValueChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Sets a context menu for the single row text box label
        /// </summary>
        public ContextMenu LabelContextMenu
        {
            set
            {
                // The underline and hand cursor mark the label as having a menu, and the check
                // skips this work when the same menu is assigned again.
                if (inputLabel.ContextMenu != value)
                {
                    inputLabel.ContextMenu = value;
                    inputLabel.Font = new Font(inputLabel.Font, FontStyle.Underline);
                    inputLabel.Cursor = Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Sets or gets the text of the single row control label
        /// </summary>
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
        /// Sets or gets the value of the single row control
        /// </summary>
        public float Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    // The null check covers a set made before BuildInterface has created the text
                    // box. The text is written in the invariant culture, so it uses a dot as the
                    // decimal separator, which matches the parser in BuildInterface.
                    if (inputTextBox != null) inputTextBox.Value = _value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Sets or gets the minimum value of the single row control
        /// </summary>
        public float MinValue
        {
            get { return _minValue; }
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    if (inputTextBox != null) inputTextBox.MinValue = _minValue;
                }
            }
        }

        /// <summary>
        /// Sets or gets the maximum value of the single row control
        /// </summary>
        public float MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    if (inputTextBox != null) inputTextBox.MaxValue = _maxValue;
                }
            }
        }

        /// <summary>
        /// Sets or gets the value increment of the single row numerical control when pressing the arrow up or down keys
        /// </summary>
        public float Increment
        {
            get { return _increment; }
            set
            {
                if (_increment != value)
                {
                    _increment = value;
                    if (inputTextBox != null) inputTextBox.Increment = _increment;
                }
            }
        }

        /// <summary>
        /// Sets or gets whether the allowed values are only positive
        /// </summary>
        public bool OnlyPositive
        {
            get { return _onlyPositive; }
            set
            {
                if (_onlyPositive != value)
                {
                    _onlyPositive = value;
                    if (inputTextBox != null) inputTextBox.OnlyPositive = _onlyPositive;
                }
            }
        }


        private CustomTextBox inputTextBox = null;
        private DarkLabel inputLabel = null;
        #region Initialization
        /// <summary>
        /// Integer overload: each argument is widened to float and stored as in the float
        /// constructor, and the fields are filled before BuildInterface reads them.
        /// </summary>
        public SingleRowTextBox(string labelText, int value, int minValue, int maxValue, int increment = 1, bool onlyPositive = false)
        {

            InitializeComponent();
            _labelText = labelText;
            _value = value;
            _minValue = minValue;
            _maxValue = maxValue;
            _increment = increment;
            _onlyPositive = onlyPositive;
            BuildInterface();

        }
        public SingleRowTextBox(string labelText, float value, float minValue, float maxValue, float increment = 1, bool onlyPositive = false)
        {
            InitializeComponent();
            _labelText = labelText;
            _value = value;
            _minValue = minValue;
            _maxValue = maxValue;
            _increment = increment;
            _onlyPositive = onlyPositive;
            BuildInterface();
        }
        private void BuildInterface()
        {
            // Clearing first keeps a second BuildInterface run from stacking another row on top of
            // the existing children.
            if (Controls.Count != 0) Controls.Clear();
            this.Width = 270;
            this.Dock = DockStyle.Top;

            // The 27-pixel panel holds the label docked left and the 110-pixel text box docked
            // right. The control's height is then set to the panel's height, so rows docked to the
            // top stack without gaps.
            var BasePanel = new Panel { Dock = DockStyle.Top, Height = 27, Padding = new Padding(3) };

            inputLabel = new DarkLabel { Text = _labelText, AutoSize = true, Location = new Point(6, 7), Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(3) };
            BasePanel.Controls.Add(inputLabel);

            inputTextBox = new CustomTextBox { MinValue = _minValue, MaxValue = _maxValue, Increment = _increment, Dock = DockStyle.Right, Width = 110, OnlyPositive = _onlyPositive, Value = _value.ToString(CultureInfo.InvariantCulture) };
            inputTextBox.OnValueChanged += delegate (object sender, EventArgs e) {
                float result;
                // Commas become dots before the invariant parse, so "2,5" reads as 2.5 and "1,000"
                // as 1. Text that fails to parse leaves result at 0, and 0 becomes the value.
                float.TryParse(inputTextBox.Value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out result);

                // Comparing against the stored value filters out echoes of the Value setter and
                // repeats of the same number.
                if (result != _value)
                {
                    _value = result;
                    onValueChanged(EventArgs.Empty);
                }

            };
            BasePanel.Controls.Add(inputTextBox);

            Controls.Add(BasePanel);
            Height = BasePanel.Height;
        }

        /// <summary>
        /// Sets only the name and a starting size, which BuildInterface replaces with a 270-pixel
        /// width and the panel's height.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "SingleRowControl";
            this.Size = new System.Drawing.Size(195, 49);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
