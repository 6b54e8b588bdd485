/*
 * A fixed-width row holding one DarkButton inside a padded panel. Button clicks are raised again
 * as OnPressed with this control as sender, and IsEnabled is copied onto the button.
 */
using DarkUI.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public class SingleRowButton : UserControl
	{
		private string _buttonText;
		private bool _isEnabled = false;

		public event EventHandler OnPressed;

		protected virtual void onPressed(EventArgs e)
		{
			// The handler is copied to a local first, so an unsubscribe between the check and the
			// call cannot leave it null.
			EventHandler handler = this.OnPressed;
			if (handler != null) handler(this, e);
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				if (_isEnabled != value)
				{
					_isEnabled = value;
					this.BTN_Control.Enabled = _isEnabled;
					Invalidate();
				}
			}
		}

		private DarkButton BTN_Control = null;

		public SingleRowButton(string buttonText, bool isEnabled = true)
		{
			InitializeComponent();
			_buttonText = buttonText;
			// The field is set directly because the button does not exist until BuildInterface
			// runs.
			_isEnabled = isEnabled;
			BuildInterface();
		}

		private void BuildInterface()
		{
			// Clearing first keeps a rebuild from stacking a second panel and button.
			if (this.Controls.Count != 0) this.Controls.Clear();

			this.Width = 270;
			this.Dock = DockStyle.Top;

			Panel controlPanel = new Panel
			{
				Dock = DockStyle.Top,
				Height = 30,
				Padding = new Padding(7, 3, 7, 3),
			};

			this.BTN_Control = new DarkButton
			{
				Text = _buttonText,
				Dock = DockStyle.Fill,
				Enabled = _isEnabled,
				Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold)
			};

			this.BTN_Control.Click += new EventHandler((sender, e) =>
			{
				onPressed(EventArgs.Empty);
			});

			controlPanel.Controls.Add(this.BTN_Control);

			this.Controls.Add(controlPanel);
			// The row takes the panel's 30-pixel height, replacing the designer's 32.
			this.Height = controlPanel.Height;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// SingleRowButton
			// 
			this.Name = "SingleRowButton";
			this.Size = new System.Drawing.Size(172, 32);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
