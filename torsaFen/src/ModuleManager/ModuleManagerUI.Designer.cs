using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    partial class ModuleManagerUI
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
            this.PanelBottom = new System.Windows.Forms.Panel();
            this.BTN_InstallAll = new DarkUI.Controls.DarkButton();
            this.BTN_Close = new DarkUI.Controls.DarkButton();
            this.PanelMain = new System.Windows.Forms.FlowLayoutPanel();
            this.MainContainer = new System.Windows.Forms.Panel();
            this.TopMenuPanel = new System.Windows.Forms.Panel();
            this.PanelBottom.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelBottom
            // 
            this.PanelBottom.Controls.Add(this.BTN_InstallAll);
            this.PanelBottom.Controls.Add(this.BTN_Close);
            this.PanelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PanelBottom.Location = new System.Drawing.Point(10, 471);
            this.PanelBottom.Name = "PanelBottom";
            this.PanelBottom.Size = new System.Drawing.Size(695, 31);
            this.PanelBottom.TabIndex = 0;
            // 
            // BTN_InstallAll
            // 
            this.BTN_InstallAll.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BTN_InstallAll.Location = new System.Drawing.Point(577, 4);
            this.BTN_InstallAll.Name = "BTN_InstallAll";
            this.BTN_InstallAll.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_InstallAll.Size = new System.Drawing.Size(115, 23);
            this.BTN_InstallAll.TabIndex = 0;
            this.BTN_InstallAll.Text = "Install/Update All";
            this.BTN_InstallAll.Visible = false;
            // 
            // BTN_Close
            // 
            this.BTN_Close.Location = new System.Drawing.Point(3, 4);
            this.BTN_Close.Name = "BTN_Close";
            this.BTN_Close.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Close.Size = new System.Drawing.Size(75, 23);
            this.BTN_Close.TabIndex = 0;
            this.BTN_Close.Text = "Close";
            // 
            // PanelMain
            // 
            this.PanelMain.AutoScroll = true;
            this.PanelMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelMain.Location = new System.Drawing.Point(10, 41);
            this.PanelMain.Name = "PanelMain";
            this.PanelMain.Padding = new System.Windows.Forms.Padding(5);
            this.PanelMain.Size = new System.Drawing.Size(695, 393);
            this.PanelMain.TabIndex = 1;
            // 
            // MainContainer
            // 
            this.MainContainer.Controls.Add(this.PanelBottom);
            this.MainContainer.Controls.Add(this.PanelMain);
            this.MainContainer.Controls.Add(this.TopMenuPanel);
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainContainer.Location = new System.Drawing.Point(5, 5);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Padding = new System.Windows.Forms.Padding(10);
            this.MainContainer.Size = new System.Drawing.Size(715, 512);
            this.MainContainer.TabIndex = 2;
            // 
            // TopMenuPanel
            // 
            this.TopMenuPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopMenuPanel.Location = new System.Drawing.Point(10, 10);
            this.TopMenuPanel.Name = "TopMenuPanel";
            this.TopMenuPanel.Size = new System.Drawing.Size(695, 31);
            this.TopMenuPanel.TabIndex = 2;
            // 
            // ModuleManagerUI
            // 
            this.Controls.Add(this.MainContainer);
            this.Name = "ModuleManagerUI";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(725, 522);
            this.PanelBottom.ResumeLayout(false);
            this.MainContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Panel PanelBottom;
        private DarkUI.Controls.DarkButton BTN_Close;
        private System.Windows.Forms.FlowLayoutPanel PanelMain;
        private System.Windows.Forms.Panel MainContainer;
        private System.Windows.Forms.Panel TopMenuPanel;
        private DarkUI.Controls.DarkButton BTN_InstallAll;
    }
}
