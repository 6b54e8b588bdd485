/*
 * Hosts the module manager page: a top bar of package buttons, a scrolling list of ModuleControlUI
 * rows and a Close button. Construction starts two async loads from RepositoryClient without
 * awaiting them: the package buttons, and the module list for an empty package name. Clicking a
 * package button reloads the list for that package. Any Install, Update or Uninstall click marks a
 * reload as required, and Close then restarts the app through MainView before setting Result to
 * Cancel. ResizePanel keeps the list and its rows sized to the window.
 */
using DarkUI.Docking;
using DarkUI.Forms;
using System;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
    public partial class ModuleManagerUI : DarkDocument
    {
        /// <summary>
        /// Stays Abort unless the page is left through Close, which sets Cancel.
        /// </summary>
        public DialogResult Result = DialogResult.Abort;

        /// <summary>
        /// Set only by ToggleReloadRequired, never reset, and read only when Close is clicked.
        /// </summary>
        private bool IsReloadRequired = false;

        public ModuleManagerUI()
        {
            InitializeComponent();
            HookEvents();
            // Both loads are async void, so the constructor returns before either finishes and
            // ResizePanel sizes an empty list. Rows added later take their width from PanelMain
            // when they are created.
            BuildPackagesListAsync();
            BuildModulesListAsync(string.Empty);

            ResizePanel();
        }

        private void HookEvents()
        {
            BTN_Close.Click += (object sender, EventArgs e) =>
            {
                if (IsReloadRequired)
                    MainView.GetInstance().RestartApp();

                Result = DialogResult.Cancel;
                this.Close();
            };

            BTN_InstallAll.Click += (object sender, EventArgs e) =>
            {
                // For each row, clicks Install if it is shown, otherwise Update if it is shown;
                // installed rows that are up to date are skipped. PerformClick fires both the
                // row's own handler and the reload handler added in BuildModulesListAsync.
                foreach (var item in PanelMain.Controls)
                {
                    if (item is ModuleControlUI)
                    {
                        ModuleControlUI MCUI = item as ModuleControlUI;
                        if (MCUI.BTN_Install.Visible)
                            ((Button)MCUI.BTN_Install).PerformClick();
                        else if (MCUI.BTN_Update.Visible)
                            ((Button)MCUI.BTN_Update).PerformClick();
                    }
                }
            };

            this.Resize += (object sender, EventArgs e) =>
            {
                ResizePanel();
            };
        }

        private void ResizePanel()
        {
            // Docking is switched off so PanelMain can be placed by hand between the top bar and
            // the bottom panel. With the designer sizes, Top = 31 + 20 = 51 and Height = 512 - 31
            // - 10 - 10 - 10 - 31 - 10 = 410.
            PanelMain.Dock = DockStyle.None;
            PanelMain.Left = TopMenuPanel.Left;
            PanelMain.Width = TopMenuPanel.Width;
            PanelMain.Top = TopMenuPanel.Height + 20;
            PanelMain.Height = MainContainer.Height - PanelBottom.Height - MainContainer.Padding.Top - MainContainer.Padding.Bottom - 10 - TopMenuPanel.Height - 10;

            foreach (var item in PanelMain.Controls)
            {
                if (item is ModuleControlUI)
                {
                    ModuleControlUI MCUI = item as ModuleControlUI;
                    // Rows are kept 35 pixels narrower than the list.
                    MCUI.Width = PanelMain.Width - 35;
                }
            }
        }

        private async void BuildPackagesListAsync()
        {
            var packagesAvailable = new System.Collections.Generic.List<ModulePackage>();

            try
            {
                packagesAvailable = await RepositoryClient.GetInstance().GetAllPackages();
            }
            catch
            {
                // If the repository call throws, the top bar is emptied and collapsed to zero
                // height, which the next ResizePanel uses to place the list.
                TopMenuPanel.Controls.Clear();
                TopMenuPanel.Height = 0;
                return;
            }

            TopMenuPanel.Controls.Clear();
            if (packagesAvailable.Count == 0) TopMenuPanel.Height = 0;

            // Buttons are laid out left to right, 100 pixels wide with 10 pixel gaps, giving left
            // edges of 10, 120, 230 and so on.
            int left = 10;
            packagesAvailable.ForEach(p =>
            {
                // Tag holds the package title, which is passed back as the package name filter on
                // click.
                DarkUI.Controls.DarkButton btn = new DarkUI.Controls.DarkButton() { Text = p.PackageTitle, Tag = p.PackageTitle, Left = left, Width = 100, Top = 3 };
                left += btn.Width + 10;

                btn.Click += (object s, EventArgs e) =>
                {
                    string selectedPackageName = ((s as DarkUI.Controls.DarkButton).Tag).ToString();
                    BuildModulesListAsync(selectedPackageName);
                };

                TopMenuPanel.Controls.Add(btn);
            });
        }

        /// <summary>
        /// Each call clears and rebuilds every row, so switching packages drops the previous rows
        /// along with any status they showed.
        /// </summary>
        private async void BuildModulesListAsync(string packageName)
        {
            var modulesAvailable = new System.Collections.Generic.List<ModuleData>();
            var modulesInstalled = new System.Collections.Generic.List<string>();

            // get installed modules
            string path = $"{Utilities.Settings.GetUserPluginsDirectory()}{System.IO.Path.DirectorySeparatorChar}Plugins";
            if (System.IO.Directory.Exists(path))
            {
                // Installed modules are the .dll files in the Plugins subfolder of the user
                // plugins directory, kept as full paths.
                string[] dllFileNames = System.IO.Directory.GetFiles(path, "*.dll");

                modulesInstalled = new System.Collections.Generic.List<string>(dllFileNames);
            }


            try
            {
                modulesAvailable = await RepositoryClient.GetInstance().GetAllModules(packageName);
            }
            catch
            {
                // On a service error the current rows are left untouched, because the clear comes
                // after this call.
                DarkUI.Forms.DarkMessageBox.ShowError("Update service not available. Please retry later.", "Module Manager", DarkUI.Forms.DarkDialogButton.OkCancel);
                return;
            }

            PanelMain.Controls.Clear();

            // A null result leaves the list empty.
            if (modulesAvailable == null)
                return;

            // Create availabble modules list

            foreach (var module in modulesAvailable)
            {
                // A module counts as installed when any dll path contains its ProductName,
                // ignoring case. For example, ProductName "Foo" matches
                // ".../Plugins/FooTools.dll".
                bool isInstalled = modulesInstalled.Exists(x => x.ToLower().Contains(module.ProductName.ToLower()));
                string installedVersion = string.Empty;

                if (isInstalled)
                {
                    if (Plugins.PluginLoader.InstalledPluginsInfo != null)
                    {
                        // The installed version comes from the first PluginLoader entry whose file
                        // name contains ProductName, matched the same way.
                        Plugins.PluginInfo pluginInfo = Plugins.PluginLoader.InstalledPluginsInfo.Find(item => item.PluginFileName.ToLower().Contains(module.ProductName.ToLower()));
                        installedVersion = pluginInfo.PluginVersion;
                    }
                }



                // The initializer sets Version before InstalledVersion, which needs it for the
                // comparison. It sets IsInstalled before InstalledVersion, so the version check
                // decides Update's visibility last.
                ModuleControlUI MCUI = new ModuleControlUI()
                {
                    Dock = DockStyle.Top,
                    Width = PanelMain.Width - 35,
                    Height = 130,

                    Title = module.Title,
                    Description = module.Description,
                    Version = module.AssemblyVersion,
                    GuidString = module.Guid.ToString(),
                    ModulePathRemote = module.FilePathUri,
                    Company = module.Company,
                    ProductName = module.ProductName,
                    IsInstalled = isInstalled,
                    InstalledVersion = installedVersion
                };

                // Add events

                MCUI.BTN_Install.Click += (object bs, EventArgs be) =>
                {
                    // These handlers are added after the row's own handlers from its constructor,
                    // so they run after the download or uninstall has been started.
                    ToggleReloadRequired();
                };

                MCUI.BTN_Update.Click += (object bs, EventArgs be) =>
                {
                    ToggleReloadRequired();
                };

                MCUI.BTN_Uninstall.Click += (object bs, EventArgs be) =>
                {
                    ToggleReloadRequired();
                };

                PanelMain.Controls.Add(MCUI);
            }

            // Add bottom spacer
            PanelMain.Controls.Add(new Panel() { BorderStyle = BorderStyle.None, Dock = DockStyle.Top, Width = PanelMain.Width - 35, Height = 2 });
        }

        private void ToggleReloadRequired()
        {
            IsReloadRequired = true;
            // The Close button is relabelled to show that closing will restart the app.
            if (IsReloadRequired) BTN_Close.Text = "Reload...";
        }
    }
}
