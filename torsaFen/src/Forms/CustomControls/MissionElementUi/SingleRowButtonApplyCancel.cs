/*
 * Builds a one-row strip of two bold DarkButtons, with Apply docked left and Cancel docked right,
 * and turns their clicks into the OnApplyPressed and OnCancelPressed events. The constructor
 * stores the texts and enabled flags and then builds all controls once in BuildInterface. A resize
 * handler keeps both buttons at half the row width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DarkUI.Controls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowButtonApplyCancel : UserControl
    {
        private string _buttonApplyText;
        public event EventHandler OnApplyPressed;
        protected virtual void onApplyPressed(EventArgs e)
        {
            // Copying the delegate into a local first means a subscriber removed between the null
            // check and the call cannot leave a null to invoke.
            EventHandler handler = OnApplyPressed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private string _buttonCancelText;
        public event EventHandler OnCancelPressed;
        protected virtual void onCancelPressed(EventArgs e)
        {
            EventHandler handler = OnCancelPressed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private bool _isApplyEnabled;
        private bool _isCancelEnabled;

        DarkButton BTN_Apply = null;
        DarkButton BTN_Cancel = null;

        public SingleRowButtonApplyCancel(string buttonApplyText = "Apply",
            string buttonCancelText = "Cancel",
            bool isApplyEnabled = true,
            bool isCancelEnabled = true)
        {
            // The fields must be set before BuildInterface runs, because it reads them to create
            // the buttons.
            InitializeComponent();
            _buttonApplyText = buttonApplyText;
            _buttonCancelText = buttonCancelText;
            _isApplyEnabled = isApplyEnabled;
            _isCancelEnabled = isCancelEnabled;
            BuildInterface();
        }

        private void BuildInterface()
        {
            // The control is still empty at construction, so this clear only matters if the
            // interface is built again.
            if (Controls.Count > 0) Controls.Clear();
            Width = 270;
            Dock = DockStyle.Top;

            Padding = new Padding(6, 0, 6, 0);

            Panel parentPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 30,
                Padding = new Padding(3),
            };

            BTN_Apply = new DarkButton
            {
                Text = _buttonApplyText,
                Dock = DockStyle.Left,
                Enabled = _isApplyEnabled,
                Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold),
            };
            BTN_Cancel = new DarkButton
            {
                Text = _buttonCancelText,
                Dock = DockStyle.Right,
                Enabled = _isCancelEnabled,
                Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold),
            };

            BTN_Apply.Click += (sender, e) => onApplyPressed(EventArgs.Empty);
            BTN_Cancel.Click += (sender, e) => onCancelPressed(EventArgs.Empty);

            parentPanel.Resize += (sender, e) =>
            {
                // The buttons are sized only here, whenever docking stretches the panel. Example:
                // while the control is 270 px wide with 6 px side padding, the panel is 258 px,
                // and floor(129) - 5 gives 124 px per button, leaving a small gap inside the
                // panel's 3 px padding.
                int buttonWidth = (int)(Math.Floor(parentPanel.Width * 0.5f) - 5);
                // A panel narrower than 10 px would give a negative width, so it is clamped to
                // zero.
                if (buttonWidth < 0) buttonWidth = 0;
                BTN_Apply.Width = buttonWidth;
                BTN_Cancel.Width = buttonWidth;
            };

            parentPanel.Controls.AddRange(new Control[]
            {
                BTN_Apply,
                BTN_Cancel
            });

            Controls.Add(parentPanel);
            // The control takes the row's 30 px height so that stacked rows leave no gap.
            Height = parentPanel.Height;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SingleRowButtonApplyCancel
            // 
            Name = "SingleRowButtonApplyCancel";
            Size = new Size(168, 32);
            ResumeLayout(false);
        }
    }
}
