#pragma warning disable IDE0017 // Simplify object initialization
#pragma warning disable CA1303 // Do not pass literals as localized parameters

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls {
    partial class InteractiveTextBox {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private DarkUI.Controls.DarkTextBox TB_ValueInput;
        private Button BTN_Action;
        private Button BTN_DecreaseValue;
        private Button BTN_IncreaseValue;
        private Button BTN_ResetValue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            TB_ValueInput = new DarkUI.Controls.DarkTextBox();
            BTN_DecreaseValue = new Button();
            BTN_IncreaseValue = new Button();
            BTN_ResetValue = new Button();
            BTN_Action = new Button();
            SuspendLayout();
            // 
            // TB_ValueInput
            // 
            TB_ValueInput.BackColor = Color.FromArgb(69, 73, 74);
            TB_ValueInput.BorderStyle = BorderStyle.FixedSingle;
            TB_ValueInput.Font = new Font("Microsoft Sans Serif", 9F);
            TB_ValueInput.ForeColor = Color.FromArgb(220, 220, 220);
            TB_ValueInput.Location = new Point(52, 2);
            TB_ValueInput.Name = "TB_ValueInput";
            TB_ValueInput.Size = new Size(50, 21);
            TB_ValueInput.TabIndex = 4;
            TB_ValueInput.Text = "<value>";
            TB_ValueInput.TextAlign = HorizontalAlignment.Center;
            // 
            // BTN_DecreaseValue
            // 
            try {
                BTN_DecreaseValue.BackgroundImage = Properties.Resources.minus;
            } catch (Exception ex) {
                MainView.log.Error("InteractiveTextBox: bad resources", ex);
            }
            BTN_DecreaseValue.BackgroundImageLayout = ImageLayout.Stretch;
            BTN_DecreaseValue.Dock = DockStyle.Left;
            BTN_DecreaseValue.FlatAppearance.BorderSize = 0;
            BTN_DecreaseValue.FlatStyle = FlatStyle.Flat;
            BTN_DecreaseValue.Location = new Point(0, 0);
            BTN_DecreaseValue.Name = "BTN_DecreaseValue";
            BTN_DecreaseValue.Padding = new Padding(5);
            BTN_DecreaseValue.Size = new Size(28, 28);
            BTN_DecreaseValue.TabIndex = 6;
            // 
            // BTN_IncreaseValue
            // 
            try {
                BTN_IncreaseValue.BackgroundImage = Properties.Resources.plus;
            } catch (Exception ex) {
                MainView.log.Error("InteractiveTextBox: bad resources", ex);
            }
            BTN_IncreaseValue.BackgroundImageLayout = ImageLayout.Stretch;
            BTN_IncreaseValue.Dock = DockStyle.Right;
            BTN_IncreaseValue.FlatAppearance.BorderSize = 0;
            BTN_IncreaseValue.FlatStyle = FlatStyle.Flat;
            BTN_IncreaseValue.Location = new Point(192, 0);
            BTN_IncreaseValue.Name = "BTN_IncreaseValue";
            BTN_IncreaseValue.Padding = new Padding(5);
            BTN_IncreaseValue.Size = new Size(28, 28);
            BTN_IncreaseValue.TabIndex = 7;
            BTN_IncreaseValue.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // BTN_ResetValue
            // 
            try {
                BTN_ResetValue.BackgroundImage = Properties.Resources.reset;
            } catch (Exception ex) {
                MainView.log.Error("InteractiveTextBox: bad resources", ex);
            }
            BTN_ResetValue.BackgroundImageLayout = ImageLayout.Center;
            BTN_ResetValue.Dock = DockStyle.Right;
            BTN_ResetValue.FlatAppearance.BorderSize = 0;
            BTN_ResetValue.FlatStyle = FlatStyle.Flat;
            BTN_ResetValue.Location = new Point(192, 0);
            BTN_ResetValue.Name = "BTN_ResetValue";
            BTN_ResetValue.Padding = new Padding(5);
            BTN_ResetValue.Size = new Size(28, 28);
            BTN_ResetValue.TabIndex = 7;
            BTN_ResetValue.Visible = false;
            BTN_ResetValue.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // BTN_Action
            // 
            BTN_Action.FlatAppearance.BorderSize = 0;
            BTN_Action.FlatStyle = FlatStyle.Flat;
            BTN_Action.Location = new Point(108, 2);
            BTN_Action.Name = "BTN_Action";
            BTN_Action.Size = new Size(90, 24);
            BTN_Action.TabIndex = 8;
            BTN_Action.Text = "<action>";
            BTN_Action.UseVisualStyleBackColor = true;
            // 
            // InteractiveTextBox
            // 
            Controls.Add(BTN_Action);
            Controls.Add(BTN_ResetValue);
            Controls.Add(BTN_IncreaseValue);
            Controls.Add(BTN_DecreaseValue);
            Controls.Add(TB_ValueInput);
            Name = "InteractiveTextBox";
            Size = new Size(226, 28);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
#pragma warning restore IDE0017 // Simplify object initialization
#pragma warning restore CA1303 // Do not pass literals as localized parameters
