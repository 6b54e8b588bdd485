/*
 * Shows one module row. Setting its properties fills the labels and decides which of Install,
 * Update and Uninstall are visible. Install and Update download a zip from ModulePathRemote with
 * WebClient and extract it into the user plugins directory when the download completes. Uninstall
 * only queues ProductName in to_be_deleted.txt. Progress and status appear on InstallProgress and
 * as suffixes built from the stored _title, so messages replace each other instead of piling up.
 * Version must be set before InstalledVersion, and InstalledVersion after IsInstalled, because
 * InstalledVersion reads Version and each of these setters overwrites the Update button's
 * visibility.
 */
using DarkUI.Forms;
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    public partial class ModuleControlUI : UserControl
    {
        /// <summary>
        /// Holds the plain title without any status suffix, so the label text can differ from Title
        /// while a status is shown.
        /// </summary>
        private string _title;
        public string Title
        {
            get
            {
                return _title;                
            }
            set
            {
                _title = value;
                LBL_Title.Text = _title;
            }
        }

        public string Description { get => LBL_Description.Text; set => LBL_Description.Text = value; }
        public string Company { get => LBL_CompanyName.Text; set => LBL_CompanyName.Text = value; }

        private string _version;
        public string Version 
        { 
            get
            {
                return _version;
            }
            set
            {
                // The raw string is kept for the comparison in InstalledVersion, and only the
                // label gets the prefix.
                _version = value;
                LBL_Version.Text = $"Version: {_version}";
            } 
        }

        private string _installedVersion;
        public string InstalledVersion
        {
            get
            {
                return _installedVersion;
            }
            set
            {
                _installedVersion = value;
                // Null or empty means nothing is installed. Update and the installed label are
                // hidden, overriding whatever IsInstalled set.
                if (string.IsNullOrEmpty(_installedVersion))
                {
                    BTN_Update.Visible = false;
                    LBL_InstalledVersion.Visible = false;
                }
                else
                {
                    LBL_InstalledVersion.Text = $"Installed: {_installedVersion}";

                    bool showUpdateButton = true;
                    try
                    {
                        // Compares the offered version with the installed one. For example,
                        // offered 1.2.0 against installed 1.1.5 gives 1.2.0 > 1.1.5, so Update
                        // shows. Equal versions, or a newer installed version, hide it.
                        System.Version ver1 = System.Version.Parse(_version);
                        System.Version ver2 = System.Version.Parse(_installedVersion);

                        showUpdateButton = ver1 > ver2;
                    }
                    catch
                    {
                        // Any parse failure, such as a non-numeric string or _version still being
                        // null, hides Update instead of letting the setter throw.
                        showUpdateButton = false;
                    }

                    BTN_Update.Visible = showUpdateButton;
                    LBL_InstalledVersion.Visible= true;
                }
            }
        }

        private string _guid_string;
        public string GuidString 
        {
            get
            {
                return _guid_string;
            }
            set
            {
                _guid_string = value;
                GUID_Label.Text = $"GUID: {_guid_string}";
            }
        }


        private bool _isInstalled = false;
        public bool IsInstalled
        {
            get
            {
                return _isInstalled;
            }
            set
            {
                // Install is shown exactly when Update and Uninstall are hidden. A later
                // InstalledVersion assignment may hide Update again.
                _isInstalled = value;
                BTN_Install.Visible = !_isInstalled;
                BTN_Update.Visible = _isInstalled;
                BTN_Uninstall.Visible = _isInstalled;
            }
        }

        public string ModulePathRemote { get; set; }

        public string ProductName { get; set; }        

        public ModuleControlUI()
        {
            InitializeComponent();
            HookEvents();
        }

        private void HookEvents()
        {
            BTN_Install.Click += BTN_Install_Click;
            BTN_Update.Click += BTN_Update_Click;
            BTN_Uninstall.Click += BTN_Uninstall_Click;
        }

        private void BTN_Uninstall_Click(object sender, EventArgs e)
        {
            // No files are removed here. ProductName is added as one line to to_be_deleted.txt in
            // the user data directory: the file is created on the first uninstall and appended to
            // afterwards.
            string tempPath = Path.Combine(Utilities.Settings.GetUserDataDirectory(), "to_be_deleted.txt");
            if (!File.Exists(tempPath))
            {                
                using (var tw = File.CreateText(tempPath))
                {
                    tw.WriteLine(ProductName);
                }
            }
            else
            {
                using (var tw = File.AppendText(tempPath))
                {
                    tw.WriteLine(ProductName);
                }
            }

            // The pending note stays on the title until the row is rebuilt. IsInstalled = false
            // then shows Install and hides Update and Uninstall.
            this.BeginInvoke(new MethodInvoker(() =>
            {               
                LBL_Title.Text = $"{_title} - Pending... Reload required...";
            }));

            IsInstalled = false;
        }

        private void BTN_Update_Click(object sender, EventArgs e)
        {
            DownloadModuleAndExtract();
            // The download continues in the background, so Update is hidden at once and can't be
            // clicked again while it runs.
            BTN_Update.Visible = false;
        }

        private void BTN_Install_Click(object sender, EventArgs e)
        {            
            DownloadModuleAndExtract();

            BTN_Update.Visible = false;
        }

        /// <summary>
        /// Returns true as soon as the download has started, not when it ends. Failures during the
        /// transfer or the extraction appear only in the completion handler and on the title label.
        /// The catch covers setup failures, for example a null or malformed ModulePathRemote
        /// rejected by Uri.
        /// </summary>
        private bool DownloadModuleAndExtract()
        {
            if (!Directory.Exists(Utilities.Settings.GetUserPluginsDirectory()))
                Directory.CreateDirectory(Utilities.Settings.GetUserPluginsDirectory());

            // The same path serves as the download target, as the extraction source and, when a
            // reload is required, as the entry queued in to_be_updated.txt.
            string zipFile = Utilities.Settings.GetUserPluginsDirectory() + this.ProductName + ".zip";

            try
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    LBL_Title.Text = $"{_title} - Downloading...";
                }));


                WebClient wc = new WebClient();


                wc.DownloadProgressChanged += (object s, DownloadProgressChangedEventArgs e) =>
                {
                    InstallProgress.Visible = true;
                    // The bar appears on the first progress event and then tracks the reported
                    // percentage, 0 to 100.
                    InstallProgress.Value = e.ProgressPercentage;
                };

                wc.DownloadFileCompleted += (object s, System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    InstallProgress.Visible = false;
                    // The client is disposed here because this handler is the point where the
                    // transfer is known to be over.
                    wc.Dispose();

                    // A failed or cancelled download stops here, with the error message, if any,
                    // appended to the title.
                    if (e.Error != null || e.Cancelled)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            LBL_Title.Text = $"{_title} - Failed... " + e.Error?.Message;
                        }));
                        return;
                    }

                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        LBL_Title.Text = $"{_title} - Installing...";
                    }));                    

                    var rebootRequired = false;

                    // Extraction starts only after a successful download and fills rebootRequired.
                    // That flag decides whether the zip is kept for a later update or deleted now.
                    using (FileStream zipToOpen = File.OpenRead(zipFile))
                    {
                        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zipToOpen))
                        {
                            Plugins.PluginLoader.ExtractToDirectory(archive, Utilities.Settings.GetUserPluginsDirectory(), true, out rebootRequired);
                        }
                    }

                    IsInstalled = true;
                    // Setting IsInstalled to true makes Update visible, so Update is hidden again
                    // straight after.
                    BTN_Update.Visible = false;


                    if (rebootRequired)
                    {
                        // The zip path is queued one per line, with the file created or appended
                        // in the same way as to_be_deleted.txt. Install is then locked as Pending
                        // until a reload.
                        string tempPath = Path.Combine(Utilities.Settings.GetUserDataDirectory(), "to_be_updated.txt");
                        if (!File.Exists(tempPath))
                        {
                            using (var tw = File.CreateText(tempPath))
                            {
                                tw.WriteLine(zipFile);
                            }
                        }
                        else
                        {
                            using (var tw = File.AppendText(tempPath))
                            {
                                tw.WriteLine(zipFile);
                            }
                        }

                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            LBL_Title.Text = $"{_title} - Pending... Reload required.";

                            BTN_Install.Text = "Pending...";
                            BTN_Install.Enabled = false;
                        }));
                    }
                    else
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                        {
                            LBL_Title.Text = $"{_title} - Installed. Reload required.";
                        }));

                        // With no reload pending the zip has already been extracted, so it is
                        // removed.
                        if (File.Exists(zipFile))
                            File.Delete(zipFile);
                    }

                    
                };

                wc.DownloadFileAsync(new Uri(ModulePathRemote), zipFile);
            }
            catch (Exception ex)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    // Setup failures also lock Install as Pending.
                    LBL_Title.Text = $"{_title} - Failed... Reload required. " + ex.Message;
                    BTN_Install.Text = "Pending...";
                    BTN_Install.Enabled = false;
                }));
                
                return false;
            }

            return true;
        }
    }
}
