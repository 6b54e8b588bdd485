/*
 * Shows a modal confirm-or-abort box and records which button closed it. The constructor fills in
 * the texts and colours, wires both buttons to set Result and close, then blocks in ShowDialog. So
 * once the constructor returns, the caller can read the user's choice from Result.
 */
using DarkUI.Controls;
using DarkUI.Forms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.Dialogs
{
    public class ConfirmationDialog : DarkForm
    {
        private Panel panel1;
        private DarkLabel DialogTitle;
        private DarkLabel DialogText;
        private Button BTN_Confirm;
        private Button BTN_Abort;
        private Panel panel2;

        /// <summary>
        /// Starts as Abort, so any close other than the confirm button is reported as Abort.
        /// </summary>
        public DialogResult Result = DialogResult.Abort;

        private System.ComponentModel.IContainer components = null;

        public ConfirmationDialog(string Title, string Text, string confirmBtnText = "", string abortBtnText = "")
        {
            InitializeComponent();

            DialogTitle.Text = Title;
            DialogText.Text = Text;

            // Overrides the light-on-dark colours set in InitializeComponent, so it must run after
            // it.
            BackColor = Color.LightGray;
            DialogText.ForeColor = Color.Black;
            DialogTitle.ForeColor = Color.Black;

            BTN_Abort.BackColor = Color.DarkRed;
            BTN_Confirm.BackColor = Color.DarkGreen;

            // An empty string keeps the captions "Confirm" and "Abort". Passing null throws at
            // Length.
            if (confirmBtnText.Length > 0)
                BTN_Confirm.Text = confirmBtnText;
            if (abortBtnText.Length > 0)
                BTN_Abort.Text = abortBtnText;

            BTN_Abort.Click += ((object sender, EventArgs e) =>
            {
                Result = DialogResult.Abort;
                Close();
            });
            BTN_Confirm.Click += ((object sender, EventArgs e) =>
            {
                Result = DialogResult.Yes;
                Close();
            });

            // Blocks inside the constructor until a button closes the form, so Result is final
            // when construction returns.
            ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            DialogTitle = new DarkLabel();
            DialogText = new DarkLabel();
            BTN_Confirm = new Button();
            BTN_Abort = new Button();
            panel2 = new Panel();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();

            panel1.Controls.Add(DialogTitle);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(264, 27);
            panel1.TabIndex = 0;

            DialogTitle.Dock = DockStyle.Fill;
            DialogTitle.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            DialogTitle.ForeColor = Color.FromArgb(220, 220, 220);
            DialogTitle.Location = new Point(0, 0);
            DialogTitle.Name = "DialogTitle";
            DialogTitle.Size = new Size(264, 27);
            DialogTitle.TabIndex = 0;
            DialogTitle.Text = "Title";
            DialogTitle.TextAlign = ContentAlignment.MiddleCenter;

            DialogText.Dock = DockStyle.Top;
            DialogText.ForeColor = Color.FromArgb(220, 220, 220);
            DialogText.Location = new Point(0, 27);
            DialogText.Name = "DialogText";
            DialogText.Size = new Size(264, 27);
            DialogText.TabIndex = 1;
            DialogText.Text = "Text";
            DialogText.TextAlign = ContentAlignment.MiddleCenter;

            BTN_Confirm.FlatStyle = FlatStyle.Flat;
            BTN_Confirm.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BTN_Confirm.ForeColor = Color.LightGray;
            BTN_Confirm.Location = new Point(27, 12);
            BTN_Confirm.Name = "BTN_Confirm";
            BTN_Confirm.Size = new Size(86, 28);
            BTN_Confirm.TabIndex = 4;
            BTN_Confirm.Text = "Confirm";
            BTN_Confirm.UseVisualStyleBackColor = true;

            BTN_Abort.FlatStyle = FlatStyle.Flat;
            BTN_Abort.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BTN_Abort.ForeColor = Color.LightGray;
            BTN_Abort.Location = new Point(153, 12);
            BTN_Abort.Name = "BTN_Abort";
            BTN_Abort.Size = new Size(86, 28);
            BTN_Abort.TabIndex = 5;
            BTN_Abort.Text = "Abort";
            BTN_Abort.UseVisualStyleBackColor = true;

            panel2.Controls.Add(BTN_Confirm);
            panel2.Controls.Add(BTN_Abort);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 54);
            panel2.Name = "panel2";
            panel2.Size = new Size(264, 52);
            panel2.TabIndex = 6;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(264, 106);
            Controls.Add(panel2);
            Controls.Add(DialogText);
            Controls.Add(panel1);
            FlatBorder = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "ConfirmationDialog";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ConfirmationDialog";
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
