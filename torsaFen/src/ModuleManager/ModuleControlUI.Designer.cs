using DarkUI.Controls;

namespace torsaFen.ModuleManager
{
    partial class ModuleControlUI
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
            this.panel2 = new System.Windows.Forms.Panel();
            this.LBL_Description = new DarkUI.Controls.DarkLabel();
            this.LBL_CompanyName = new DarkUI.Controls.DarkLabel();
            this.GUID_Label = new DarkUI.Controls.DarkLabel();
            this.InstallProgress = new System.Windows.Forms.ProgressBar();
            this.LBL_Title = new DarkUI.Controls.DarkLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.LBL_InstalledVersion = new DarkUI.Controls.DarkLabel();
            this.BTN_Update = new DarkUI.Controls.DarkButton();
            this.BTN_Uninstall = new DarkUI.Controls.DarkButton();
            this.BTN_Install = new DarkUI.Controls.DarkButton();
            this.LBL_Version = new DarkUI.Controls.DarkLabel();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.LBL_Description);
            this.panel2.Controls.Add(this.LBL_CompanyName);
            this.panel2.Controls.Add(this.GUID_Label);
            this.panel2.Controls.Add(this.InstallProgress);
            this.panel2.Controls.Add(this.LBL_Title);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(5, 5);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(3);
            this.panel2.Size = new System.Drawing.Size(520, 120);
            this.panel2.TabIndex = 1;
            // 
            // LBL_Description
            // 
            this.LBL_Description.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_Description.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_Description.Location = new System.Drawing.Point(3, 43);
            this.LBL_Description.Name = "LBL_Description";
            this.LBL_Description.Size = new System.Drawing.Size(403, 47);
            this.LBL_Description.TabIndex = 3;
            this.LBL_Description.Text = "Empty description";
            // 
            // LBL_CompanyName
            // 
            this.LBL_CompanyName.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_CompanyName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.LBL_CompanyName.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_CompanyName.Location = new System.Drawing.Point(3, 23);
            this.LBL_CompanyName.Name = "LBL_CompanyName";
            this.LBL_CompanyName.Size = new System.Drawing.Size(403, 20);
            this.LBL_CompanyName.TabIndex = 5;
            this.LBL_CompanyName.Text = "Unnamed Module";
            this.LBL_CompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GUID_Label
            // 
            this.GUID_Label.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.GUID_Label.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.GUID_Label.Location = new System.Drawing.Point(3, 92);
            this.GUID_Label.Name = "GUID_Label";
            this.GUID_Label.Size = new System.Drawing.Size(403, 20);
            this.GUID_Label.TabIndex = 4;
            this.GUID_Label.Text = "GUID:";
            this.GUID_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InstallProgress
            // 
            this.InstallProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.InstallProgress.Location = new System.Drawing.Point(3, 112);
            this.InstallProgress.Name = "InstallProgress";
            this.InstallProgress.Size = new System.Drawing.Size(403, 5);
            this.InstallProgress.TabIndex = 6;
            this.InstallProgress.Visible = false;
            // 
            // LBL_Title
            // 
            this.LBL_Title.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.LBL_Title.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_Title.Location = new System.Drawing.Point(3, 3);
            this.LBL_Title.Name = "LBL_Title";
            this.LBL_Title.Size = new System.Drawing.Size(403, 20);
            this.LBL_Title.TabIndex = 2;
            this.LBL_Title.Text = "Unnamed Module";
            this.LBL_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.LBL_InstalledVersion);
            this.panel3.Controls.Add(this.BTN_Update);
            this.panel3.Controls.Add(this.BTN_Uninstall);
            this.panel3.Controls.Add(this.BTN_Install);
            this.panel3.Controls.Add(this.LBL_Version);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(406, 3);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(2);
            this.panel3.Size = new System.Drawing.Size(111, 114);
            this.panel3.TabIndex = 1;
            // 
            // LBL_InstalledVersion
            // 
            this.LBL_InstalledVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_InstalledVersion.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_InstalledVersion.Location = new System.Drawing.Point(2, 22);
            this.LBL_InstalledVersion.Name = "LBL_InstalledVersion";
            this.LBL_InstalledVersion.Size = new System.Drawing.Size(107, 20);
            this.LBL_InstalledVersion.TabIndex = 4;
            this.LBL_InstalledVersion.Text = "Version: 0.0.0";
            this.LBL_InstalledVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BTN_Update
            // 
            this.BTN_Update.BackColor = System.Drawing.Color.Green;
            this.BTN_Update.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BTN_Update.Location = new System.Drawing.Point(2, 37);
            this.BTN_Update.Name = "BTN_Update";
            this.BTN_Update.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Update.Size = new System.Drawing.Size(107, 25);
            this.BTN_Update.TabIndex = 2;
            this.BTN_Update.Text = "Update";
            // 
            // BTN_Uninstall
            // 
            this.BTN_Uninstall.BackColor = System.Drawing.Color.Maroon;
            this.BTN_Uninstall.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BTN_Uninstall.Location = new System.Drawing.Point(2, 62);
            this.BTN_Uninstall.Name = "BTN_Uninstall";
            this.BTN_Uninstall.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Uninstall.Size = new System.Drawing.Size(107, 25);
            this.BTN_Uninstall.TabIndex = 3;
            this.BTN_Uninstall.Text = "Uninstall";
            this.BTN_Uninstall.Visible = false;
            // 
            // BTN_Install
            // 
            this.BTN_Install.BackColor = System.Drawing.Color.Green;
            this.BTN_Install.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BTN_Install.Location = new System.Drawing.Point(2, 87);
            this.BTN_Install.Name = "BTN_Install";
            this.BTN_Install.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Install.Size = new System.Drawing.Size(107, 25);
            this.BTN_Install.TabIndex = 1;
            this.BTN_Install.Text = "Install";
            // 
            // LBL_Version
            // 
            this.LBL_Version.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_Version.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_Version.Location = new System.Drawing.Point(2, 2);
            this.LBL_Version.Name = "LBL_Version";
            this.LBL_Version.Size = new System.Drawing.Size(107, 20);
            this.LBL_Version.TabIndex = 0;
            this.LBL_Version.Text = "Version: 0.0.0";
            this.LBL_Version.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ModuleControlUI
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.panel2);
            this.Name = "ModuleControlUI";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(530, 130);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Panel panel2;
        private DarkLabel LBL_Description;
        private DarkLabel LBL_Title;
        private System.Windows.Forms.Panel panel3;
        public DarkButton BTN_Update;
        public DarkButton BTN_Install;
        private DarkLabel LBL_Version;
        private DarkLabel GUID_Label;
        private DarkLabel LBL_CompanyName;
        public DarkButton BTN_Uninstall;
        private DarkLabel LBL_InstalledVersion;
        private System.Windows.Forms.ProgressBar InstallProgress;
    }
}
