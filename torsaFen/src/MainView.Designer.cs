namespace torsaFen
{
    partial class MainView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainView));
            this.TopMenuToolStrip = new DarkUI.Controls.DarkToolStrip();
            this.Menu_File = new System.Windows.Forms.ToolStripDropDownButton();
            this.planNewMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadMissionFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importGeofenceFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMissionToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_View = new System.Windows.Forms.ToolStripDropDownButton();
            this.Menu_Map_Tools = new System.Windows.Forms.ToolStripDropDownButton();
            this.switchMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.googleSateliteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hybridTerrainToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openStreetMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cleanMapCacheToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Settings = new System.Windows.Forms.ToolStripDropDownButton();
            this.safetySettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testCameraTriggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Tools = new System.Windows.Forms.ToolStripDropDownButton();
            this.downloadLogFilesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manageModulesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BTN_DayNight = new System.Windows.Forms.ToolStripButton();
            this.BTN_Connect = new System.Windows.Forms.ToolStripButton();
            this.CMB_ConnectionDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripDropDownButton4 = new System.Windows.Forms.ToolStripDropDownButton();
            this.BTN_Upload = new System.Windows.Forms.ToolStripMenuItem();
            this.BTN_Download = new System.Windows.Forms.ToolStripMenuItem();
            this.BTN_Cancel = new System.Windows.Forms.ToolStripMenuItem();
            this.BTN_FollowUAV = new System.Windows.Forms.ToolStripButton();
            this.BTN_ShowDistances = new System.Windows.Forms.ToolStripButton();
            this.BTN_Fullscreen = new System.Windows.Forms.ToolStripButton();
            this.BTN_NetworkStatus = new System.Windows.Forms.ToolStripButton();
            this.BTN_TurnGPS_On = new System.Windows.Forms.ToolStripButton();
            this.BTN_TurnGPS_Off = new System.Windows.Forms.ToolStripButton();
            this.sQualityIndicator = new torsaFen.Forms.CustomControls.SignalQuality();
            this.sHealthIndicator = new torsaFen.Forms.CustomControls.SensorHealthControl();
            this.MissionWarning = new System.Windows.Forms.ToolStripButton();
            this.TS_Help = new System.Windows.Forms.ToolStripDropDownButton();
            this.userManualToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.russianToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DockPanel = new DarkUI.Docking.DarkDockPanel();
            this.MainProgressBar = new System.Windows.Forms.ProgressBar();
            this.activeConnectionsContextMenu = new DarkUI.Controls.DarkContextMenu();
            this.TopMenuToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // TopMenuToolStrip
            // 
            this.TopMenuToolStrip.AutoSize = false;
            this.TopMenuToolStrip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.TopMenuToolStrip.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.TopMenuToolStrip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TopMenuToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Menu_File,
            this.Menu_View,
            this.Menu_Map_Tools,
            this.Menu_Settings,
            this.Menu_Tools,
            this.BTN_DayNight,
            this.BTN_Connect,
            this.CMB_ConnectionDropDown,
            this.toolStripDropDownButton4,
            this.BTN_FollowUAV,
            this.BTN_ShowDistances,
            this.BTN_Fullscreen,
            this.BTN_NetworkStatus,
            this.BTN_TurnGPS_On,
            this.BTN_TurnGPS_Off,
            this.sQualityIndicator,
            this.sHealthIndicator,
            this.MissionWarning,
            this.TS_Help});
            this.TopMenuToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.TopMenuToolStrip.Location = new System.Drawing.Point(0, 0);
            this.TopMenuToolStrip.Name = "TopMenuToolStrip";
            this.TopMenuToolStrip.Padding = new System.Windows.Forms.Padding(5, 0, 1, 0);
            this.TopMenuToolStrip.Size = new System.Drawing.Size(1290, 32);
            this.TopMenuToolStrip.TabIndex = 19;
            this.TopMenuToolStrip.Text = "darkToolStrip1";
            // 
            // Menu_File
            // 
            this.Menu_File.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Menu_File.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.planNewMissionToolStripMenuItem,
            this.loadMissionFromFileToolStripMenuItem,
            this.importGeofenceFromFileToolStripMenuItem,
            this.saveMissionToFileToolStripMenuItem,
            this.exportMissionToolStripMenuItem});
            this.Menu_File.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Menu_File.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Menu_File.Name = "Menu_File";
            this.Menu_File.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.Menu_File.Size = new System.Drawing.Size(41, 29);
            this.Menu_File.Text = "File";
            // 
            // planNewMissionToolStripMenuItem
            // 
            this.planNewMissionToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.planNewMissionToolStripMenuItem.Name = "planNewMissionToolStripMenuItem";
            this.planNewMissionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.planNewMissionToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.planNewMissionToolStripMenuItem.Text = "Plan new mission";
            this.planNewMissionToolStripMenuItem.Click += new System.EventHandler(this.planNewMissionToolStripMenuItem1_Click);
            // 
            // loadMissionFromFileToolStripMenuItem
            // 
            this.loadMissionFromFileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.loadMissionFromFileToolStripMenuItem.Name = "loadMissionFromFileToolStripMenuItem";
            this.loadMissionFromFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.loadMissionFromFileToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.loadMissionFromFileToolStripMenuItem.Text = "Open mission from file";
            this.loadMissionFromFileToolStripMenuItem.Click += new System.EventHandler(this.loadMissionFromFileToolStripMenuItem_Click);
            // 
            // importGeofenceFromFileToolStripMenuItem
            // 
            this.importGeofenceFromFileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.importGeofenceFromFileToolStripMenuItem.Name = "importGeofenceFromFileToolStripMenuItem";
            this.importGeofenceFromFileToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.importGeofenceFromFileToolStripMenuItem.Text = "Import geofence from file";
            this.importGeofenceFromFileToolStripMenuItem.Click += new System.EventHandler(this.importGeofenceFromPlanFile);
            // 
            // saveMissionToFileToolStripMenuItem
            // 
            this.saveMissionToFileToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.saveMissionToFileToolStripMenuItem.Name = "saveMissionToFileToolStripMenuItem";
            this.saveMissionToFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.saveMissionToFileToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.saveMissionToFileToolStripMenuItem.Text = "Save mission to file";
            this.saveMissionToFileToolStripMenuItem.Click += new System.EventHandler(this.saveMissionToFileToolStripMenuItem_Click);
            // 
            // exportMissionToolStripMenuItem
            // 
            this.exportMissionToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.exportMissionToolStripMenuItem.Name = "exportMissionToolStripMenuItem";
            this.exportMissionToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.exportMissionToolStripMenuItem.Text = "Export mission csv";
            this.exportMissionToolStripMenuItem.Click += new System.EventHandler(this.exportMissionToolStripMenuItem_Click);
            // 
            // Menu_View
            // 
            this.Menu_View.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Menu_View.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Menu_View.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Menu_View.Name = "Menu_View";
            this.Menu_View.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.Menu_View.Size = new System.Drawing.Size(48, 29);
            this.Menu_View.Text = "View";
            // 
            // Menu_Map_Tools
            // 
            this.Menu_Map_Tools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Menu_Map_Tools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.switchMapToolStripMenuItem,
            this.cleanMapCacheToolStripMenuItem});
            this.Menu_Map_Tools.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Menu_Map_Tools.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Menu_Map_Tools.Name = "Menu_Map_Tools";
            this.Menu_Map_Tools.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.Menu_Map_Tools.Size = new System.Drawing.Size(71, 29);
            this.Menu_Map_Tools.Text = "Map tools";
            // 
            // switchMapToolStripMenuItem
            // 
            this.switchMapToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.googleSateliteToolStripMenuItem,
            this.hybridTerrainToolStripMenuItem,
            this.openStreetMapToolStripMenuItem});
            this.switchMapToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.switchMapToolStripMenuItem.Name = "switchMapToolStripMenuItem";
            this.switchMapToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.switchMapToolStripMenuItem.Text = "Map provider";
            // 
            // googleSateliteToolStripMenuItem
            // 
            this.googleSateliteToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.googleSateliteToolStripMenuItem.Name = "googleSateliteToolStripMenuItem";
            this.googleSateliteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D1)));
            this.googleSateliteToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.googleSateliteToolStripMenuItem.Text = "Google Satelite Map";
            this.googleSateliteToolStripMenuItem.Click += new System.EventHandler(this.googleSateliteToolStripMenuItem_Click);
            // 
            // hybridTerrainToolStripMenuItem
            // 
            this.hybridTerrainToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.hybridTerrainToolStripMenuItem.Name = "hybridTerrainToolStripMenuItem";
            this.hybridTerrainToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D2)));
            this.hybridTerrainToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.hybridTerrainToolStripMenuItem.Text = "Google Terrain Map";
            this.hybridTerrainToolStripMenuItem.Click += new System.EventHandler(this.hybridTerrainToolStripMenuItem_Click);
            // 
            // openStreetMapToolStripMenuItem
            // 
            this.openStreetMapToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.openStreetMapToolStripMenuItem.Name = "openStreetMapToolStripMenuItem";
            this.openStreetMapToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D3)));
            this.openStreetMapToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
            this.openStreetMapToolStripMenuItem.Text = "Open Street Map";
            this.openStreetMapToolStripMenuItem.Click += new System.EventHandler(this.openStreetMapToolStripMenuItem_Click);
            // 
            // cleanMapCacheToolStripMenuItem
            // 
            this.cleanMapCacheToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.cleanMapCacheToolStripMenuItem.Name = "cleanMapCacheToolStripMenuItem";
            this.cleanMapCacheToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.cleanMapCacheToolStripMenuItem.Text = "Clean map cache";
            this.cleanMapCacheToolStripMenuItem.Click += new System.EventHandler(this.cleanMapCacheToolStripMenuItem_Click);
            // 
            // Menu_Settings
            // 
            this.Menu_Settings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Menu_Settings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.safetySettingsToolStripMenuItem,
            this.testCameraTriggerToolStripMenuItem});
            this.Menu_Settings.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Menu_Settings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Menu_Settings.Name = "Menu_Settings";
            this.Menu_Settings.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.Menu_Settings.Size = new System.Drawing.Size(63, 29);
            this.Menu_Settings.Text = "Settings";
            // 
            // safetySettingsToolStripMenuItem
            // 
            this.safetySettingsToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.safetySettingsToolStripMenuItem.Name = "safetySettingsToolStripMenuItem";
            this.safetySettingsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.safetySettingsToolStripMenuItem.Text = "Emergency actions";
            this.safetySettingsToolStripMenuItem.Click += new System.EventHandler(this.safetySettingsToolStripMenuItem_Click);
            // 
            // testCameraTriggerToolStripMenuItem
            // 
            this.testCameraTriggerToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.testCameraTriggerToolStripMenuItem.Name = "testCameraTriggerToolStripMenuItem";
            this.testCameraTriggerToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.testCameraTriggerToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.testCameraTriggerToolStripMenuItem.Text = "Test camera trigger";
            this.testCameraTriggerToolStripMenuItem.Click += new System.EventHandler(this.testCameraTriggerToolStripMenuItem_Click);
            // 
            // Menu_Tools
            // 
            this.Menu_Tools.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.Menu_Tools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.downloadLogFilesToolStripMenuItem1,
            this.checkForUpdatesToolStripMenuItem,
            this.manageModulesToolStripMenuItem});
            this.Menu_Tools.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.Menu_Tools.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Menu_Tools.Name = "Menu_Tools";
            this.Menu_Tools.Size = new System.Drawing.Size(46, 29);
            this.Menu_Tools.Text = "Tools";
            // 
            // downloadLogFilesToolStripMenuItem1
            // 
            this.downloadLogFilesToolStripMenuItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.downloadLogFilesToolStripMenuItem1.Name = "downloadLogFilesToolStripMenuItem1";
            this.downloadLogFilesToolStripMenuItem1.Size = new System.Drawing.Size(166, 22);
            this.downloadLogFilesToolStripMenuItem1.Text = "Download log files";
            this.downloadLogFilesToolStripMenuItem1.Click += new System.EventHandler(this.downloadLogFilesToolStripMenuItem1_Click);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for updates";
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // manageModulesToolStripMenuItem
            // 
            this.manageModulesToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.manageModulesToolStripMenuItem.Name = "manageModulesToolStripMenuItem";
            this.manageModulesToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.manageModulesToolStripMenuItem.Text = "Manage extensions";
            this.manageModulesToolStripMenuItem.Click += new System.EventHandler(this.manageModulesToolStripMenuItem_Click);
            // 
            // BTN_DayNight
            // 
            this.BTN_DayNight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BTN_DayNight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_DayNight.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_DayNight.Name = "BTN_DayNight";
            this.BTN_DayNight.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.BTN_DayNight.Size = new System.Drawing.Size(65, 29);
            this.BTN_DayNight.Text = "Day/Night";
            this.BTN_DayNight.Click += new System.EventHandler(this.dayNightToolStripMenuItem_Click);
            // 
            // BTN_Connect
            // 
            this.BTN_Connect.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_Connect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BTN_Connect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.BTN_Connect.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_Connect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_Connect.Margin = new System.Windows.Forms.Padding(7, 1, 7, 2);
            this.BTN_Connect.Name = "BTN_Connect";
            this.BTN_Connect.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.BTN_Connect.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.BTN_Connect.RightToLeftAutoMirrorImage = true;
            this.BTN_Connect.Size = new System.Drawing.Size(73, 29);
            this.BTN_Connect.Text = "Connect";
            this.BTN_Connect.Click += new System.EventHandler(this.BTN_Connect_Click);
            // 
            // CMB_ConnectionDropDown
            // 
            this.CMB_ConnectionDropDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.CMB_ConnectionDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.CMB_ConnectionDropDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.CMB_ConnectionDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.CMB_ConnectionDropDown.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.CMB_ConnectionDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CMB_ConnectionDropDown.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.CMB_ConnectionDropDown.Name = "CMB_ConnectionDropDown";
            this.CMB_ConnectionDropDown.Size = new System.Drawing.Size(56, 29);
            this.CMB_ConnectionDropDown.Text = "AUTO";
            // 
            // toolStripDropDownButton4
            // 
            this.toolStripDropDownButton4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripDropDownButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton4.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BTN_Upload,
            this.BTN_Download,
            this.BTN_Cancel});
            this.toolStripDropDownButton4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.toolStripDropDownButton4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.toolStripDropDownButton4.Image = global::torsaFen.Properties.Resources.sync_b;
            this.toolStripDropDownButton4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripDropDownButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton4.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.toolStripDropDownButton4.Name = "toolStripDropDownButton4";
            this.toolStripDropDownButton4.Size = new System.Drawing.Size(35, 29);
            this.toolStripDropDownButton4.Text = "Sync";
            // 
            // BTN_Upload
            // 
            this.BTN_Upload.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_Upload.Name = "BTN_Upload";
            this.BTN_Upload.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.U)));
            this.BTN_Upload.Size = new System.Drawing.Size(306, 22);
            this.BTN_Upload.Text = "Upload mission";
            this.BTN_Upload.Click += new System.EventHandler(this.BTN_Upload_Click);
            // 
            // BTN_Download
            // 
            this.BTN_Download.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_Download.Name = "BTN_Download";
            this.BTN_Download.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.D)));
            this.BTN_Download.Size = new System.Drawing.Size(306, 22);
            this.BTN_Download.Text = "Download mission";
            this.BTN_Download.Click += new System.EventHandler(this.BTN_Download_Click);
            // 
            // BTN_Cancel
            // 
            this.BTN_Cancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_Cancel.Name = "BTN_Cancel";
            this.BTN_Cancel.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.C)));
            this.BTN_Cancel.Size = new System.Drawing.Size(306, 22);
            this.BTN_Cancel.Text = "Cancel";
            this.BTN_Cancel.Click += new System.EventHandler(this.BTN_Cancel_Click);
            // 
            // BTN_FollowUAV
            // 
            this.BTN_FollowUAV.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_FollowUAV.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_FollowUAV.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_FollowUAV.Image = global::torsaFen.Properties.Resources.folowDisabled;
            this.BTN_FollowUAV.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_FollowUAV.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_FollowUAV.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_FollowUAV.Name = "BTN_FollowUAV";
            this.BTN_FollowUAV.Size = new System.Drawing.Size(26, 29);
            this.BTN_FollowUAV.Text = "Follow UAV";
            this.BTN_FollowUAV.ToolTipText = "Follow UAV";
            // 
            // BTN_ShowDistances
            // 
            this.BTN_ShowDistances.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_ShowDistances.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_ShowDistances.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_ShowDistances.Image = global::torsaFen.Properties.Resources.ruler;
            this.BTN_ShowDistances.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_ShowDistances.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_ShowDistances.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_ShowDistances.Name = "BTN_ShowDistances";
            this.BTN_ShowDistances.Size = new System.Drawing.Size(26, 29);
            this.BTN_ShowDistances.Text = "Show Distances";
            this.BTN_ShowDistances.ToolTipText = "Show/Hide distances between waypoints";
            // 
            // BTN_Fullscreen
            // 
            this.BTN_Fullscreen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_Fullscreen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_Fullscreen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_Fullscreen.Image = global::torsaFen.Properties.Resources.droneSize;
            this.BTN_Fullscreen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_Fullscreen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_Fullscreen.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_Fullscreen.Name = "BTN_Fullscreen";
            this.BTN_Fullscreen.Size = new System.Drawing.Size(26, 29);
            this.BTN_Fullscreen.Text = "Toggle Fullscreen";
            this.BTN_Fullscreen.ToolTipText = "Toggle fullscreen";
            // 
            // BTN_NetworkStatus
            // 
            this.BTN_NetworkStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_NetworkStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_NetworkStatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_NetworkStatus.Image = global::torsaFen.Properties.Resources.offline;
            this.BTN_NetworkStatus.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_NetworkStatus.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_NetworkStatus.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_NetworkStatus.Name = "BTN_NetworkStatus";
            this.BTN_NetworkStatus.Size = new System.Drawing.Size(26, 29);
            this.BTN_NetworkStatus.Text = "Internet Status";
            this.BTN_NetworkStatus.ToolTipText = "Internet status";
            // 
            // BTN_TurnGPS_On
            // 
            this.BTN_TurnGPS_On.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_TurnGPS_On.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_TurnGPS_On.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_TurnGPS_On.Image = global::torsaFen.Properties.Resources.gps_on;
            this.BTN_TurnGPS_On.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_TurnGPS_On.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_TurnGPS_On.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_TurnGPS_On.Name = "BTN_TurnGPS_On";
            this.BTN_TurnGPS_On.Size = new System.Drawing.Size(26, 29);
            this.BTN_TurnGPS_On.Text = "GPS on";
            this.BTN_TurnGPS_On.ToolTipText = "GPS on";
            // 
            // BTN_TurnGPS_Off
            // 
            this.BTN_TurnGPS_Off.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.BTN_TurnGPS_Off.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BTN_TurnGPS_Off.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.BTN_TurnGPS_Off.Image = global::torsaFen.Properties.Resources.gps_off;
            this.BTN_TurnGPS_Off.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.BTN_TurnGPS_Off.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BTN_TurnGPS_Off.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.BTN_TurnGPS_Off.Name = "BTN_TurnGPS_Off";
            this.BTN_TurnGPS_Off.Size = new System.Drawing.Size(26, 29);
            this.BTN_TurnGPS_Off.Text = "GPS off";
            this.BTN_TurnGPS_Off.ToolTipText = "GPS off";
            // 
            // sQualityIndicator
            // 
            this.sQualityIndicator.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.sQualityIndicator.AutoSize = false;
            this.sQualityIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.sQualityIndicator.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.sQualityIndicator.Name = "sQualityIndicator";
            this.sQualityIndicator.Size = new System.Drawing.Size(95, 29);
            this.sQualityIndicator.ToolTipText = "Signal quality indicator";
            // 
            // sHealthIndicator
            // 
            this.sHealthIndicator.AccelEnabled = false;
            this.sHealthIndicator.AccelHealth = false;
            this.sHealthIndicator.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.sHealthIndicator.AutoSize = false;
            this.sHealthIndicator.BaroEnabled = false;
            this.sHealthIndicator.BaroHealth = false;
            this.sHealthIndicator.CompassEnabled = false;
            this.sHealthIndicator.CompassHealth = false;
            this.sHealthIndicator.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.sHealthIndicator.GyroEnabled = false;
            this.sHealthIndicator.GyroHealth = false;
            this.sHealthIndicator.Margin = new System.Windows.Forms.Padding(7, 1, 0, 2);
            this.sHealthIndicator.Name = "sHealthIndicator";
            this.sHealthIndicator.Size = new System.Drawing.Size(100, 29);
            this.sHealthIndicator.ToolTipText = "Sensors health indicator";
            // 
            // MissionWarning
            // 
            this.MissionWarning.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.MissionWarning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.MissionWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.MissionWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.MissionWarning.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MissionWarning.Margin = new System.Windows.Forms.Padding(0, 1, 7, 2);
            this.MissionWarning.Name = "MissionWarning";
            this.MissionWarning.Size = new System.Drawing.Size(128, 29);
            this.MissionWarning.Text = "UPLOAD MISSION";
            this.MissionWarning.Visible = false;
            this.MissionWarning.Click += new System.EventHandler(this.BTN_Upload_Click);
            // 
            // TS_Help
            // 
            this.TS_Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TS_Help.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userManualToolStripMenuItem,
            this.languageToolStripMenuItem,
            this.checkListToolStripMenuItem});
            this.TS_Help.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TS_Help.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TS_Help.Name = "TS_Help";
            this.TS_Help.Size = new System.Drawing.Size(42, 29);
            this.TS_Help.Text = "Help";
            // 
            // userManualToolStripMenuItem
            // 
            this.userManualToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.userManualToolStripMenuItem.Name = "userManualToolStripMenuItem";
            this.userManualToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.userManualToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.userManualToolStripMenuItem.Text = "User manual";
            this.userManualToolStripMenuItem.ToolTipText = "Opens user manual";
            this.userManualToolStripMenuItem.Click += new System.EventHandler(this.userManualToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.russianToolStripMenuItem});
            this.languageToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.languageToolStripMenuItem.Text = "Language";
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // russianToolStripMenuItem
            // 
            this.russianToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.russianToolStripMenuItem.Name = "russianToolStripMenuItem";
            this.russianToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.russianToolStripMenuItem.Text = "Русский";
            this.russianToolStripMenuItem.Click += new System.EventHandler(this.russianToolStripMenuItem_Click);
            // 
            // checkListToolStripMenuItem
            // 
            this.checkListToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.checkListToolStripMenuItem.Name = "checkListToolStripMenuItem";
            this.checkListToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.checkListToolStripMenuItem.Text = "Check List";
            this.checkListToolStripMenuItem.Click += new System.EventHandler(this.checkListToolStripMenuItem_Click);
            // 
            // DockPanel
            // 
            this.DockPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.DockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DockPanel.Location = new System.Drawing.Point(0, 0);
            this.DockPanel.Name = "DockPanel";
            this.DockPanel.Padding = new System.Windows.Forms.Padding(2, 36, 2, 2);
            this.DockPanel.Size = new System.Drawing.Size(1290, 734);
            this.DockPanel.TabIndex = 16;
            // 
            // MainProgressBar
            // 
            this.MainProgressBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.MainProgressBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.MainProgressBar.Location = new System.Drawing.Point(0, 32);
            this.MainProgressBar.Margin = new System.Windows.Forms.Padding(2);
            this.MainProgressBar.Name = "MainProgressBar";
            this.MainProgressBar.Size = new System.Drawing.Size(1290, 3);
            this.MainProgressBar.TabIndex = 20;
            this.MainProgressBar.Visible = false;
            // 
            // activeConnectionsContextMenu
            // 
            this.activeConnectionsContextMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.activeConnectionsContextMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.activeConnectionsContextMenu.Name = "activeConnectionsContextMenu";
            this.activeConnectionsContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // MainView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1290, 734);
            this.Controls.Add(this.MainProgressBar);
            this.Controls.Add(this.TopMenuToolStrip);
            this.Controls.Add(this.DockPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "MainView";
            this.Text = MainFormTitle;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainView_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainView_FormClosed);
            this.TopMenuToolStrip.ResumeLayout(false);
            this.TopMenuToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public DarkUI.Docking.DarkDockPanel DockPanel;
        private System.Windows.Forms.ToolStripDropDownButton Menu_File;
        private System.Windows.Forms.ToolStripMenuItem planNewMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadMissionFromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importGeofenceFromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveMissionToFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton Menu_Map_Tools;
        private System.Windows.Forms.ToolStripDropDownButton Menu_View;
        private System.Windows.Forms.ToolStripDropDownButton Menu_Settings;
        private System.Windows.Forms.ToolStripButton BTN_DayNight;
        private System.Windows.Forms.ToolStripButton BTN_Connect;
        private System.Windows.Forms.ToolStripDropDownButton CMB_ConnectionDropDown;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton4;
        public System.Windows.Forms.ToolStripMenuItem BTN_Upload;
        private System.Windows.Forms.ToolStripMenuItem BTN_Download;
        private System.Windows.Forms.ToolStripMenuItem BTN_Cancel;
        public DarkUI.Controls.DarkToolStrip TopMenuToolStrip;
        private System.Windows.Forms.ToolStripMenuItem switchMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem safetySettingsToolStripMenuItem;
        public System.Windows.Forms.ToolStripButton BTN_FollowUAV;
        public System.Windows.Forms.ToolStripButton MissionWarning;
        public System.Windows.Forms.ToolStripButton BTN_ShowDistances;
        public System.Windows.Forms.ToolStripButton BTN_Fullscreen;
        private System.Windows.Forms.ToolStripMenuItem exportMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton BTN_NetworkStatus;
        private System.Windows.Forms.ToolStripButton BTN_TurnGPS_Off;
        private System.Windows.Forms.ToolStripButton BTN_TurnGPS_On;
        private torsaFen.Forms.CustomControls.SignalQuality sQualityIndicator;
        private torsaFen.Forms.CustomControls.SensorHealthControl sHealthIndicator;
        private System.Windows.Forms.ToolStripDropDownButton Menu_Tools;
        private System.Windows.Forms.ToolStripMenuItem downloadLogFilesToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem googleSateliteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hybridTerrainToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openStreetMapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cleanMapCacheToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testCameraTriggerToolStripMenuItem;
        public System.Windows.Forms.ProgressBar MainProgressBar;
        private System.Windows.Forms.ToolStripMenuItem manageModulesToolStripMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton TS_Help;
        private System.Windows.Forms.ToolStripMenuItem userManualToolStripMenuItem;
        private DarkUI.Controls.DarkContextMenu activeConnectionsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem russianToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkListToolStripMenuItem;
    }
}
