#pragma warning disable IDE0017 // Simplify object initialization

namespace torsaFen.Forms.Dialogs {
    partial class ValueInputDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.DialogTitle = new DarkUI.Controls.DarkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.BTN_Confirm = new System.Windows.Forms.Button();
            this.BTN_Abort = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.inputValue = new System.Windows.Forms.TextBox();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // DialogTitle
            // 
            this.DialogTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.DialogTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.DialogTitle.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.DialogTitle.Location = new System.Drawing.Point(0, 0);
            this.DialogTitle.Name = "DialogTitle";
            this.DialogTitle.Size = new System.Drawing.Size(264, 27);
            this.DialogTitle.TabIndex = 2;
            this.DialogTitle.Text = "Title";
            this.DialogTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.BTN_Confirm);
            this.panel2.Controls.Add(this.BTN_Abort);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 64);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(264, 42);
            this.panel2.TabIndex = 7;
            // 
            // BTN_Confirm
            // 
            this.BTN_Confirm.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Confirm.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.BTN_Confirm.ForeColor = System.Drawing.Color.LightGray;
            this.BTN_Confirm.Location = new System.Drawing.Point(27, 7);
            this.BTN_Confirm.Name = "BTN_Confirm";
            this.BTN_Confirm.Size = new System.Drawing.Size(86, 28);
            this.BTN_Confirm.TabIndex = 4;
            this.BTN_Confirm.Text = "Confirm";
            this.BTN_Confirm.UseVisualStyleBackColor = true;
            // 
            // BTN_Abort
            // 
            this.BTN_Abort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_Abort.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.BTN_Abort.ForeColor = System.Drawing.Color.LightGray;
            this.BTN_Abort.Location = new System.Drawing.Point(153, 7);
            this.BTN_Abort.Name = "BTN_Abort";
            this.BTN_Abort.Size = new System.Drawing.Size(86, 28);
            this.BTN_Abort.TabIndex = 5;
            this.BTN_Abort.Text = "Cancel";
            this.BTN_Abort.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.inputValue);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 27);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(7);
            this.panel1.Size = new System.Drawing.Size(264, 37);
            this.panel1.TabIndex = 8;
            // 
            // inputValue
            // 
            this.inputValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.inputValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.inputValue.Location = new System.Drawing.Point(7, 7);
            this.inputValue.Name = "inputValue";
            this.inputValue.Size = new System.Drawing.Size(250, 20);
            this.inputValue.TabIndex = 0;
            // 
            // ValueInputDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(264, 106);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.DialogTitle);
            this.FlatBorder = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ValueInputDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ValueInputDialog";
            this.TopMost = true;
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private DarkUI.Controls.DarkLabel DialogTitle;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button BTN_Confirm;
        private System.Windows.Forms.Button BTN_Abort;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox inputValue;
    }
}
#pragma warning restore IDE0017 // Simplify object initialization
