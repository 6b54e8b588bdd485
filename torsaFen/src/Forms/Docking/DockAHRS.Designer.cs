namespace torsaFen.Forms.Docking
{
    partial class DockAHRS
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StatusGrid = new System.Windows.Forms.TableLayoutPanel();
            this.PFD = new torsaFen.Forms.CustomControls.AHRS_Garmin();
            this.StatusGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusGrid
            // 
            this.StatusGrid.ColumnCount = 3;
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.20635F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.79365F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.StatusGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.StatusGrid.Location = new System.Drawing.Point(0, 25);
            this.StatusGrid.Name = "ModeStatusGrid";
            this.StatusGrid.RowCount = 2;
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.Size = new System.Drawing.Size(283, 35);
            this.StatusGrid.TabIndex = 20;
            // 
            // PFD
            // 
            this.PFD.BackColor = System.Drawing.Color.Black;
            this.PFD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PFD.Location = new System.Drawing.Point(0, 25);
            this.PFD.Name = "ahrS_HUD1";
            this.PFD.Size = new System.Drawing.Size(400, 400);
            this.PFD.TabIndex = 15;
            this.PFD.VSync = false;
            // 
            // DockAHRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PFD);
            this.Controls.Add(this.StatusGrid);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
            this.DockText = L.GetResourceValue("Artificial Horizon");
            this.Name = "DockAHRS";
            this.SerializationKey = "DockAHRS";
            this.Size = new System.Drawing.Size(410, 410);
            this.Resize += new System.EventHandler(this.DockAhrs_Resize);
            this.StatusGrid.ResumeLayout(false);
            this.StatusGrid.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel StatusGrid;
        internal CustomControls.AHRS_Garmin PFD;
    }
}
