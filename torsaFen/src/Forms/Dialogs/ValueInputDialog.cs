/*
 * A modal dialog that asks for one value and checks it as a number within a min/max range before
 * closing. The constructor shows the dialog itself, so when it returns the caller reads Result and
 * Value. Confirm, or Enter through KeyPreview, runs the format and range checks; a failure turns
 * the text red and keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DarkUI.Forms;

namespace torsaFen.Forms.Dialogs {
    public partial class ValueInputDialog : DarkForm {
        private readonly float _minValue;
        private readonly float _maxValue;

        /// <summary>
        /// Stays Abort unless a button sets it: Cancel sets Cancel, a passing confirm sets OK.
        /// </summary>
        public DialogResult Result = DialogResult.Abort;
        /// <summary>
        /// Written only on a passing confirm; otherwise stays empty.
        /// </summary>
        public string Value = "";

        public ValueInputDialog(string title, string initialValue, float minValue = float.MinValue, float maxValue = float.MaxValue, bool doVerification = true, bool allowNegativeValues = false, string ConfirmText = "Confirm", string AbortText = "Cancel") {
            InitializeComponent();
            _minValue = minValue;
            _maxValue = maxValue;
            DialogTitle.Text = title;
            inputValue.Text = initialValue;
            BackColor = Color.LightGray;
            inputValue.ForeColor = Color.Black;
            DialogTitle.ForeColor = Color.Black;
            BTN_Abort.Text = AbortText;
            BTN_Confirm.Text = ConfirmText;
            BTN_Abort.BackColor = Color.DarkRed;
            BTN_Confirm.BackColor = Color.DarkGreen;

            BTN_Abort.Click += (object sender, EventArgs e) => {
                Result = DialogResult.Cancel;
                Close();
            };

            BTN_Confirm.Click += (object sender, EventArgs e) => {
                // With doVerification false any text, even empty, is accepted; the single & below
                // still evaluates both flags.
                bool formatOk = doVerification ? VerifyInputValue(inputValue.Text, allowNegativeValues) : true;
                bool rangeOk = doVerification ? VerifyInputValueRange(inputValue.Text) : true;
                if (formatOk & rangeOk) {
                    Result = DialogResult.OK;
                    Value = inputValue.Text;
                    Close();
                } else {
                    inputValue.ForeColor = Color.Red;
                }
            };

            KeyPreview = true;
            KeyDown += (object sender, KeyEventArgs e) => {
                if (e.KeyCode == Keys.Return) {
                    BTN_Confirm.PerformClick();
                }
            };

            Shown += (object s, EventArgs e) => {
                Focus();
                inputValue.Focus();
            };

            // Blocks until the dialog closes, so construction returns only after the user has
            // answered.
            ShowDialog();
        }

        /// <summary>
        /// Commas become dots, so "2,5" parses as 2.5 and is checked inclusively against both
        /// bounds. Parse failures, such as empty text, are caught, logged and give false.
        /// </summary>
        private bool VerifyInputValueRange(string value) {
            bool rv = false;
            try {
                if (value.Contains(",")) {
                    value = value.Replace(",", ".");
                }
                float fValue = float.Parse(value, CultureInfo.InvariantCulture);
                rv = _minValue <= fValue && fValue <= _maxValue;
            } catch (Exception ex) {
                rv = false;
                MainView.log.Info("ValueInputDialog VrifyInputValueRange:", ex);
            }
            return rv;
        }

        /// <summary>
        /// Checks characters only. With negatives allowed, a minus must be at index 0 and occur
        /// once: "1-" fails on position, "-1-" splits into 3 parts and fails. Commas and dots
        /// together may form one separator, so "1,2.3" fails.
        /// </summary>
        private bool VerifyInputValue(string value, bool allowNegativeValues) {
            bool rv = false;
            int numInvalid;
            if (allowNegativeValues) {
                numInvalid = Regex.Matches(value, "[^-0-9,.]").Count;
                if (value.IndexOf('-') > 0) {
                    numInvalid++;
                }
                if (value.Split('-').Length > 2) {
                    numInvalid++;
                }
            } else {
                numInvalid = Regex.Matches(value, "[^0-9,.]").Count;
            }
            value = value.Replace(",", ".");
            int numDots = value.Split('.').Length;
            if (numInvalid == 0 && numDots <= 2) {
                rv = true;
            }
            return rv;
        }
    }
}
