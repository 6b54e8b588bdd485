namespace VibrationPlotPlugin
{
    partial class VibrationPlotDock
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LivePlotOxy = new OxyPlot.WindowsForms.PlotView();
            this.SuspendLayout();
            // 
            // LivePlotOxy
            // 
            this.LivePlotOxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LivePlotOxy.Location = new System.Drawing.Point(0, 25);
            this.LivePlotOxy.Name = "LivePlotOxy";
            this.LivePlotOxy.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.LivePlotOxy.Size = new System.Drawing.Size(659, 125);
            this.LivePlotOxy.TabIndex = 0;
            this.LivePlotOxy.Text = "plotView1";
            this.LivePlotOxy.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.LivePlotOxy.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.LivePlotOxy.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // VibrationPlotDock
            // 
            this.Controls.Add(this.LivePlotOxy);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
            this.DockText = "Vibration Plot";
            this.Name = "VibrationPlotDock";
            this.Size = new System.Drawing.Size(659, 150);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
