using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GDLicenseEngine;
using MavLinkNet;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using torsaFen.Mavlink;
using Utilities;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using System.Threading.Tasks;
using torsaFen.Forms.Dialogs;
using torsaFen.SeldaTra;
using torsaFen.SeldaTra.Lic;
using torsaFen.Forms.Docking;
using torsaFen.Forms;
using torsaFen.MissionStorage;

namespace torsaFen
{
    public partial class MainView : Form
    {
        private torsaFen.SeldaTra.Lic.License _license;
        private static MainView m_mainViewInstance;
        private bool isReloadRequested = false;
        private string[] startArgs = null;
        private List<DarkDockContent> _toolWindows = new List<DarkDockContent>();
        private bool isFullscreen = false;
        public static readonly DLogger.ILogger log = DLogger.LogManager.GetLogger();
        Localization.LanguageProvider L = new Localization.LanguageProvider(typeof(MainView));
        public static bool isDayMode = false;
        public static bool isRadioLinkShow = false;

        public static bool isGuidedModeSet = false;
        public static DateTime isGuidedModeSetTime = DateTime.MinValue;
        public static bool drawAltitudeButtons = false;
        public static bool isNetworkAvailable = false;

        public static float MissionMinAirspeed = 16f;
        public static int TelemetryWarningTimeout = 3;

        public const string MainFormTitle = "Drone Intelligence";

        public static DockMap _dockMap;
        internal static DockTelemetry _dockTelemetry;
        internal static DockAHRS _dockAHRS;
        internal static DockWaypointManager _dockWpManager;
        internal static DockMessages _dockMessages;
        internal static DockElevationPlot _dockElevationPlot;

        public static UnitsConverter UnitsConverter;
        public static bool LogIsDownloading;
        //Mission object
        public static MissionStorage.Mission Mission = new MissionStorage.Mission();
        public static SeldaTra.TextLogger Logger = new SeldaTra.TextLogger();
        
        public ComponentResourceManager ResourceManager;
        private Thread deviceManagerThread;
        private Size formPrevSize;
        private Point formPrevLocation;
        private System.Windows.Forms.Timer observerTimer = new System.Windows.Forms.Timer();

        public event EventHandler<string> OnActiveConnectionChanged;

        public string ActiveConnection
        {
            get { return activeConnection; }
            set
            {
                if (!(activeConnection.Equals(value)))
                {
                    activeConnection = value;

                    if (OnActiveConnectionChanged != null)
                        OnActiveConnectionChanged(this, activeConnection);
                }
            }
        }
        protected static string activeConnection = "main";
        private static MAVManager mavManager = new MAVManager();

        public static int MavManagerCapacity
        {
            get { return mavManager.GetAllConnections().Count; }
        }

        public static bool MissionLocked
        {
            get
            {
                MAVConnection connection = mavManager.GetByName(activeConnection);
                if (connection != null)
                    return connection.CurrentState.IsVehicleArmed;

                return false;
            }
        }

        public static MAVConnection MavConnection
        {
            get { return mavManager.GetByName(activeConnection); }
        }

        public static MAVConnection GetConnectionByName(string connectionName)
            => mavManager.GetByName(connectionName);

        public bool IsConnected
        {
            get
            {
                MAVConnection connection = mavManager.GetByName(ActiveConnection);
                if (connection != null)
                    return connection.IsConnected;

                return false;
            }
        }

        public static List<Tuple<PointLatLng, float, string>> GetPlanesPositions()
        {
            List<Tuple<PointLatLng, float, string>> ret = new List<Tuple<PointLatLng, float, string>>();
            foreach (MAVConnection mav in mavManager.GetAllConnections())
            {
                if (mav.IsConnected)
                {
                    ret.Add(new Tuple<PointLatLng, float, string>(mav.CurrentState.VehiclePosition, mav.CurrentState.VehicleYaw,mav.ConnectionName));
                }
            }
            return ret;
        }

        public MainView(bool startModuleManager = false, bool ignoreLicenseCheck = false, string[] args = null)
        {
            InitializeComponent();
            InitLicense();

            if (args != null)
            {
                startArgs = new string[args.Length];
                Array.Copy(args, startArgs, args.Length);
            }

            try
            {
                Settings.Instance.Load();
            }
            catch
            {
                log.Info("There was a problem during restore config.");
            }

            Application.AddMessageFilter(new DarkUI.Win32.ControlScrollFilter());
            Application.AddMessageFilter(DockPanel.DockContentDragFilter);
            Application.AddMessageFilter(DockPanel.DockResizeFilter);

            UnitsConverter = new UnitsConverter();
            if (Settings.Instance["Units"] != null)
            {
                switch (Settings.Instance["Units"].ToString())
                {
                    case "METRIC":
                        UnitsConverter.Initialize(UNITS_TYPE.METRIC);
                        break;
                    case "IMPERIAL":
                        UnitsConverter.Initialize(UNITS_TYPE.IMPERIAL);
                        break;
                }
            }

            _dockAHRS = new DockAHRS();
            _dockTelemetry = new DockTelemetry();
            _dockMessages = new DockMessages();
            _dockMap = new DockMap();
            _dockElevationPlot = new DockElevationPlot();
            _dockWpManager = new DockWaypointManager();

            _toolWindows.Add(_dockAHRS);
            _toolWindows.Add(_dockTelemetry);
            _toolWindows.Add(_dockMessages);
            _toolWindows.Add(_dockElevationPlot);
            _toolWindows.Add(_dockWpManager);
            _toolWindows.Add(_dockMap);

            InitUI(true);
            HookEvents();
            HookEventsTopActions();
            InitializeObserverTimer(500);
            StartObserverTimer();

            m_mainViewInstance = this;

            InitWindowMenu();

            try
            {
                ReadPlugins();
            }
            catch { }

            RestoreDockLayout();
            BuildWindowMenu();
            ToggleMapCacheMode();
            upDateReminder();

            if (startModuleManager)
                CreateActivateDocument(new ModuleManager.ModuleManagerUI(), "ModuleManagerUI");

            if (Settings.Instance.ContainsKey("Language") && !string.IsNullOrEmpty(Settings.Instance["Language"]))
                ChangeLanguage(Localization.CultureInfoEx.GetCultureInfo(Settings.Instance["Language"]));

            if (Settings.Instance["ColorTheme"] != null)
            {
                if (Settings.Instance["ColorTheme"].Equals("Light"))
                    ToggleColorTheme(ColorTheme.ColorScheme.Night);
            }

            if (startArgs != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    if (arg.Contains(".uav"))
                    {
                        if (File.Exists(arg))
                        {
                            ConnectionConfig config = ConnectionConfigs.GetInstance().ReadFromFile(arg);
                            SilentConnectAction(config);
                        }
                    }
                    else if (arg == "--connect")
                    {
                        string port = StartupArgs.Length > i + 1 ? StartupArgs[++i] : "";
                        if (!string.IsNullOrEmpty(port))
                            SilentConnectAction(port);
                    }
                }
            }
        }

        public static MainView GetInstance()
        {
            return m_mainViewInstance;
        }

        #region Events

        public static event EventHandler Connected;

        protected virtual void onConnected(EventArgs e)
        {
            if (Connected != null)
            {
                Connected(this, e);
            }

            Invoke((MethodInvoker)(() =>
            {
                BTN_Connect.Text = "Disconnect";
                Text = "Drone Intelligence " + getAppVersion() + " " + CMB_ConnectionDropDown.Text;
            }));
        }

        public static event EventHandler Disconnected;

        protected virtual void onDisconnected(EventArgs e)
        {
            if (Disconnected != null)
            {
                Disconnected(this, e);
            }

            Invoke((MethodInvoker)(() =>
            {
                BTN_Connect.Text = "Connect";
                Text = "Drone Intelligence " + getAppVersion();
            }));
        }

        public string[] StartupArgs
        {
            get { return this.startArgs; }
        }

        string getAppVersion()=> Application.ProductVersion.Split('.')[0] + "." + Application.ProductVersion.Split('.')[1] + "." + Application.ProductVersion.Split('.')[2];
        public static event EventHandler ColorModeSwitched;
        protected virtual void OnColorModeSwitched(EventArgs e)
        {
            if (ColorModeSwitched != null) {
                ColorModeSwitched(this, e);
            }
            try
            {
                ApplyThemeToConnectionMenu();
            }
            catch
            {
                log.Error("Rebuild connection menu on theme change is failed");
            }
        }

        #endregion Events

        #region GUI Initialization

        public void InitUI(bool mode_dark = true)
        {
            this.Text = "Drone Intelligence " + getAppVersion();
            if (UnitsConverter.GetUnitsType != UNITS_TYPE.METRIC) Text += " imperial units";

            log.Info($"GCS Application version {Text} started at {DateTime.Now}");

            try
            {
                if (Settings.Instance["MainWidth"] != null)
                    this.Width = Settings.Instance.GetInt32("MainWidth");
                else
                    this.Width = 1024;
                if (Settings.Instance["MainHeight"] != null)
                    this.Height = Settings.Instance.GetInt32("MainHeight");
                else
                    this.Height = 768;

                if ((Settings.Instance["MainLocX"] != null) && (Settings.Instance["MainLocY"] != null))
                {
                    int state = 0;
                    if (Settings.Instance["WindowState"].Contains("Maximized")) state = 8;
                    int tmpx = Settings.Instance.GetInt32("MainLocX");
                    int tmpy = Settings.Instance.GetInt32("MainLocY");

                    foreach (Screen s in Screen.AllScreens)
                    {
                        if (s.Bounds.Contains(new Point(tmpx - (Math.Sign(tmpx) * state), tmpy + (Math.Sign(tmpy) * state))))
                        {
                            this.StartPosition = FormStartPosition.Manual;
                            this.Location = new Point(tmpx, tmpy);
                            break;
                        }
                    }
                }

                if (Settings.Instance["WindowState"] != null)
                {
                    if (Settings.Instance["WindowState"].Contains("Maximized"))
                        this.WindowState = FormWindowState.Maximized;
                }
            }
            catch(Exception e)
            {
                log.Error("GCS crashed at InitUI",e);
            }

            //Set last used position and zoom
            if ((Settings.Instance["maplast_lat"] != null) && (Settings.Instance["maplast_lng"] != null))
            {
                try
                {
                    _dockMap.MainMap.Position = new PointLatLng(Settings.Instance.GetDouble("maplast_lat"), Settings.Instance.GetDouble("maplast_lng"));
                }
                catch { }
            }
            else
            {
                try
                {
                    _dockMap.MainMap.Position = new PointLatLng(51.0526914623712, 10.3271484375);
                }
                catch { }
            }

            if (Settings.Instance["maplast_zoom"] != null)
                _dockMap.MainMap.Zoom = Settings.Instance.GetFloat("maplast_zoom");
            else
                _dockMap.MainMap.Zoom = 7;

            //Load settings
            if (!string.IsNullOrEmpty(Settings.Instance["PortName"]))
                CMB_ConnectionDropDown.Text = Settings.Instance["PortName"];
            else
                CMB_ConnectionDropDown.Text = "AUTO";

            if (Settings.Instance["TelemetryWarningTimeout"]!=null)
                TelemetryWarningTimeout = int.Parse(Settings.Instance["TelemetryWarningTimeout"]);

            ColorTheme theme = new ColorTheme();
            theme.Theme = ColorTheme.ColorScheme.Night;
            theme.ApplyTheme(Controls);
            foreach (DarkDockContent dd in _toolWindows)
                theme.ApplyTheme(dd.Controls);
        }

        //multilanguage changer
        public void ChangeLanguage(CultureInfo info)
        {
            if (info != null && !Thread.CurrentThread.CurrentUICulture.Equals(info))
            {
                Thread.CurrentThread.CurrentUICulture = info;
                Settings.Instance["Language"] = info.Name;
            }
            ResourceManager = new ComponentResourceManager(typeof(MainView));
            foreach (Control c in Controls)
            {
                Localization.ComponentResourceManagerEx.ApplyResource(ResourceManager, c);
            }
            foreach (DarkDockContent dw in _toolWindows)
            {
                Localization.ComponentResourceManagerEx.ApplyResource(ResourceManager, dw);
            }
        }

        private List<string> GetSerializationKeysFromConfig()
        {
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string configDir = Path.DirectorySeparatorChar  + "torsaFen" + Path.DirectorySeparatorChar ;
            string appDir = personal + configDir;
            string dockConfigFile = Path.Combine(appDir, "dockpanel.config");
            if (!File.Exists(dockConfigFile))
                return new List<string>();
            DockPanelState dockPanelState = SerializerHelper.Deserialize<DockPanelState>(dockConfigFile);
            List<string> keys = new List<string>();
            foreach (var r in dockPanelState.Regions)
            {
                foreach (var g in r.Groups)
                {
                    keys.AddRange(g.Contents.ToArray());
                }
            }
            return keys;
        }

        private void RestoreDockLayout()
        {
            // restore dock layout
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string configDir = Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string appDir = personal + configDir;
            string dockConfigFile = Path.Combine(appDir, "dockpanel.config");

            var exePath = Assembly.GetExecutingAssembly().Location;
            var exeDir = Path.GetDirectoryName(exePath);
            var defaultLayoutFile = Path.Combine(exeDir, "xml_definitions", "defaultLayout.xml");

            if (!DeserializeDockPanel(dockConfigFile))
            {
                if (!DeserializeDockPanel(defaultLayoutFile))
                {
                    _dockAHRS.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockTelemetry.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockMessages.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockWpManager.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
                    _dockElevationPlot.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
                    foreach (DarkDockContent window in _toolWindows)
                        DockPanel.AddContent(window);
                    DockPanel.Controls[1].Height = 230;
                    DockPanel.Controls[2].Width = 325;
                    DockPanel.Controls[3].Width = 245;
                    foreach (DarkDockContent w in _toolWindows)
                    {
                        if (w.MinimumSize.Width == 0)
                            w.Parent.Size = new Size(300,300);
                        else
                            w.Parent.Size = w.MinimumSize;
                    }
                }
            }
        }

        public bool RestartApp()
        {
            var fileName = Application.ExecutablePath; // under Mono the process's main module is the mono binary
            Close();

            Process p = new Process();
            p.StartInfo.FileName = fileName;
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.Arguments = "--module_manager";
            p.Start();
            try
            {
                Process.GetCurrentProcess().Kill();
            }catch(Exception ce)
            {
                ;
            }
            return true;
        }

        private void ReadPlugins()
        {
            StringBuilder pluginsReportOutput = new StringBuilder();
            Plugins.PluginLoader.DeletePengingPlugins(ref pluginsReportOutput);
            Plugins.PluginLoader.ExtractPengingPlugins(ref pluginsReportOutput);
            var plugins = Plugins.PluginLoader.LoadPlugins(ref pluginsReportOutput);

            if (plugins == null)
                return;

            ToolStripDropDownButton pluginsMenuItem = new ToolStripDropDownButton
            {
                Name = "Plugins",
                Alignment = ToolStripItemAlignment.Left,
                Text = "Plugins"
            };
            List<string> serializationKeys = GetSerializationKeysFromConfig();

            foreach (var plugin in plugins)
            {
                try
                {
                    plugin.RunOnStart();
                    FormClosing += (object sender, FormClosingEventArgs e) =>
                    {
                        plugin.RunOnClose();
                    };
                    if (plugin.MenuPath.Length> 0)
                    {
                        ToolStripMenuItem newItem = new ToolStripMenuItem(plugin.Name);
                        newItem.Name = plugin.Name.ToLower().Replace(' ', '_');
                        string serializationKey = "PG_"+plugin.Name.Replace(" ", "_");
                        newItem.Click += (object sender, EventArgs e) =>
                        {
                            if (!newItem.Checked)
                                plugin.Run();

                            if (plugin.pluginUI != null)
                            {
                                plugin.pluginUI.SerializationKey = serializationKey;
                                plugin.pluginUI.DockText = plugin.Name;

                                for (int i = 0; i < DockPanel.Controls.Count; i++)
                                {
                                    foreach (Control c in DockPanel.Controls[i].Controls)
                                    {
                                        if (c is DarkDockGroup)
                                        {
                                            foreach (var d in c.Controls)
                                            {
                                                if (d is DarkToolWindow)
                                                    if ((d as DarkToolWindow).SerializationKey == plugin.pluginUI.SerializationKey)
                                                    {
                                                        (d as DarkToolWindow).Close();
                                                        (sender as ToolStripMenuItem).Checked = false;
                                                        return;
                                                    }
                                            }
                                        }
                                    }
                                }


                                DockPanel.AddContent(plugin.pluginUI);
                                (sender as ToolStripMenuItem).Checked = DockPanel.ContainsContent(plugin.pluginUI);

                                plugin.pluginUI.WindowClosed += (object UI_sender, EventArgs UI_e) =>
                                {
                                    newItem.Checked = false;
                                };
                            }

                        };

                        if (plugin.isWidget)
                        {
                            if (plugin.pluginUI == null)
                                plugin.Run();

                            if (plugin.pluginUI != null)
                            {
                                plugin.pluginUI.SerializationKey = serializationKey;
                                plugin.pluginUI.DockText = plugin.Name;
                                _toolWindows.Add(plugin.pluginUI);
                                if (serializationKeys.Contains(serializationKey))
                                    newItem.Checked = true;
                            }
                        }
                        
                        if (plugin.MenuPath.Split('/').Length > 1)
                        {
                            string[] temp = plugin.MenuPath.Split('/');
                            bool found = false;
                            foreach (var item in TopMenuToolStrip.Items)
                            {
                                if (item is ToolStripDropDownButton)
                                {
                                    if ((item as ToolStripDropDownButton).Text.Equals(temp[0]))
                                    {
                                        found = true;
                                        ToolStripDropDownButton targetMenu = item as ToolStripDropDownButton;
                                        targetMenu.DropDownItems.Add(newItem);
                                        break;
                                    }
                                }
                            }

                            if (!found)
                            {
                                ToolStripDropDownButton newMenu = new ToolStripDropDownButton
                                {
                                    Text = temp[0]
                                };
                                newMenu.DropDownItems.Add(newItem);
                                TopMenuToolStrip.Items.Add(newMenu);
                            }
                        }
                        else
                        {
                            ToolStripMenuItem targetMenu = null;
                            foreach (ToolStripMenuItem item in pluginsMenuItem.DropDownItems)
                            {
                                if (item.Text == plugin.MenuPath)
                                    targetMenu = item;
                            }
                            if(targetMenu==null)
                            {
                                targetMenu = new ToolStripMenuItem
                                {
                                    Name = plugin.MenuPath,
                                    Alignment = ToolStripItemAlignment.Left,
                                    Text = plugin.MenuPath
                                };
                                pluginsMenuItem.DropDownItems.Add(targetMenu);
                            }
                            targetMenu.DropDownItems.Add(newItem);
                        }

                        if(pluginsMenuItem.DropDownItems.Count>0)
                            TopMenuToolStrip.Items.Add(pluginsMenuItem);
                    }
                }
                catch(Exception ex)
                {
                    pluginsReportOutput.AppendLine("Plugin " + plugin.Name + " was not loaded, Error:" + ex.Message);
                    Debug.WriteLine("Plugin "+plugin.Name+" was not loaded, skipped. "+ex.Message);
#if DEBUG
                    log.Error("Plugin " + plugin.Name + " was not loaded, skipped", ex);
#endif
                }
            }
            if (pluginsReportOutput.Length > 0)
                _dockMessages.MessagesBox.Text = pluginsReportOutput.ToString();
        }

        #endregion GUI Initialization

        #region License Windows

        private bool isLicenseValidated => _license.IsValidLicense;

        private void InitLicense()
        {
            if (_license == null)
                _license = new torsaFen.SeldaTra.Lic.License();
        }

        private void ShowActivationForm()
        {

            Enabled = false;
            LicenseForm licenceForm = new LicenseForm(_license.GetGuid())
            {
                TopMost = true,
                StartPosition = FormStartPosition.CenterScreen,
                FormBorderStyle = FormBorderStyle.None
            };
            licenceForm.Show();
        }

        #endregion License Windows

        #region Dock Layout

        private void SerializeDockPanel(string filename)
        {

            DockPanelState state = DockPanel.GetDockPanelState();

            SerializerHelper.Serialize(state, filename);
        }

        private bool DeserializeDockPanel(string filename)
        {
            if (System.IO.File.Exists(filename))
            {

                try
                {

                    // the user control instances restored from the serialization are stored in an external lookup list. The unique 
                    // identifier allows us to look them up during de-serialization; if an instance with the stored identifier is 
                    // found in the list, that instance is used rather than instantiating a new one.

                    DockPanelState state = SerializerHelper.Deserialize<DockPanelState>(filename);
                    DockPanel.RestoreDockPanelState(state, GetContentBySerializationKey);

                    for (int i = 0; i < DockPanel.Controls.Count; i++)
                    {
                        if (DockPanel.Controls[i].Width > DockPanel.Width)
                            DockPanel.Controls[i].Width = 325;

                        if (DockPanel.Controls[i].Height > DockPanel.Height)
                            DockPanel.Controls[i].Height = 230;
                    }
                    return true;

                }
                catch (Exception ex)
                {
                    // File might be corrupt or non-existant.
                    log.Warning("Deserialize dock panel failed.",ex);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private DarkDockContent GetContentBySerializationKey(string key)
        {
            return _toolWindows.Find((DarkDockContent x) => x.SerializationKey == key);
        }

        private void StartDeviceManager()
        {
            deviceManagerThread = new Thread(new ThreadStart(DeviceManager)) { IsBackground = true, Priority = ThreadPriority.Lowest, Name = "Device Manager Thread" };
            deviceManagerThreadRun = true;
            deviceManagerThread.Start();
        }

        private bool deviceManagerThreadRun = false;

        private void DeviceManager()
        {
            while (deviceManagerThreadRun)
            {
                if (!IsConnected)
                {
                    try
                    {
                        if (this.Created)
                        {
                            this.BeginInvoke((MethodInvoker)(() =>
                            {
                                CMB_ConnectionDropDown.Enabled = true;
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warning("Can't invoke CMB_SerialPort", ex);
                    }
                    RebuildConnectionMenu(false);
                }
                else
                {
                    try
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            CMB_ConnectionDropDown.Enabled = false;
                        }));
                    }
                    catch (Exception ex)
                    {
                        log.Warning("Can't invoke CMB_SerialPort in thread", ex);
                    }
                }

                Thread.Sleep(1000);
            }
        }

        private void ApplyThemeToConnectionMenu()
        {
            foreach (var item in CMB_ConnectionDropDown.DropDownItems)
            {
                if (item is ToolStripDropDownButton)
                {
                    ToolStripDropDownButton extendedItem = item as ToolStripDropDownButton;
                    if (!isDayMode)
                        extendedItem.ForeColor = Color.Black;
                    else
                        extendedItem.ForeColor = Color.White;
                    extendedItem.Invalidate();
                }
            }
        }

        private void RebuildConnectionMenu(bool forceRebuild = false)
        {
            try
            {
                string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string configDir = Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
                string appDir = personal + configDir;

                string[] uavFiles = Directory.GetFiles(appDir, "*.uav", SearchOption.TopDirectoryOnly);

                if (uavFiles.Length != ConnectionConfigs.GetInstance().Count)
                    ConnectionConfigs.GetInstance().ReadAllFromDirectory(appDir);

                string[] ports = Helpers.GetPortNames();

                foreach (string p in ports)
                {
                    bool found = false;
                    foreach (var subitem in CMB_ConnectionDropDown.DropDownItems)
                        if (((ToolStripItem)subitem).Text.Equals(p))
                        {
                            found = true;
                        }
                    if (!found)
                    {
                        forceRebuild = true;
                        break;
                    }
                }

                int fixedSize = 5;

                if ((CMB_ConnectionDropDown.DropDownItems.Count != (ports.Length + fixedSize + ConnectionConfigs.GetInstance().Count)) || forceRebuild)
                {
                    if (this.Created)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            CMB_ConnectionDropDown.DropDownItems.Clear();
                            AddConnectionToDropDown("AUTO", null, true);
                            foreach (string port in ports)
                            {
                                AddConnectionToDropDown(port, Properties.Resources.radioTelemetry, true);
                            }
                            CMB_ConnectionDropDown.DropDownItems.Add(new ToolStripSeparator());

                            //read uav configs
                            foreach (ConnectionConfig config in ConnectionConfigs.GetInstance().Configs)
                            {
                                AddConnectionToDropDown(config.Name, Properties.Resources.lte_telemetry, true);
                            }
                            CMB_ConnectionDropDown.DropDownItems.Add(new ToolStripSeparator());
                            AddConnectionToDropDown("Add new...", null, true);
                            AddConnectionToDropDown("TLog replay...", null, true);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Crashed at usb plug-unplug moment", ex);
            }
        }
        private void AddConnectionToDropDown(string text, Bitmap image = null,bool enabled = true)
        {
            CMB_ConnectionDropDown.DropDownItems.Add(new ToolStripDropDownButton(
                            text,
                            image,
                            new EventHandler(
                                (object sender, EventArgs e) =>
                                {
                                    CMB_ConnectionDropDown.Text = (sender as ToolStripDropDownButton).Text;
                                }))
            {
                ShowDropDownArrow = false,
                ImageAlign = ContentAlignment.MiddleLeft,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                Enabled = enabled,
                Height = 30
            });
        }

        private void StopDeviceManager()
        {
            deviceManagerThreadRun = false;
        }

        #endregion Dock Layout

        #region WinForms Events

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            Point mousePosition = Cursor.Position;
            Point relativePosition = PointToClient(mousePosition);
            Control activeControl = GetChildAtPoint(relativePosition);

            if (activeControl != null)
            {
            }
        }

        #endregion WinForms Events

        #region Menu Events

        //вешаем недостающие события
        private void HookEvents()
        {
                DockPanel.ContentAdded += (object sender, DockContentEventArgs e) =>
                {
                    BuildWindowMenu();
                };
                DockPanel.ContentRemoved += (object sender, DockContentEventArgs e) =>
                {
                    BuildWindowMenu();
                };

                isNetworkAvailable = GetIsNetworkAvailable();
                System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAvailabilityChanged;

                //Hook refresh devices list
                StartDeviceManager();

                this.KeyPreview = true;
                this.KeyDown += ParseHotkeyAction;
        }
        private bool GetIsNetworkAvailable()
        {
            try
            {
                bool isOnline = false;

                Ping ping = new Ping();
                byte[] buffer = new byte[32];
                PingOptions options = new PingOptions();

                if ((ping.Send(Utilities.Settings.Instance["NetworkCheckHost"] ?? "google.com", 1000, buffer, options).Status != IPStatus.Success) &&
                    (ping.Send("youtube.com", 1000, buffer, options).Status != IPStatus.Success) &&
                    (ping.Send(Utilities.Settings.Instance["NetworkCheckHost"] ?? "8.8.8.8", 1000, buffer, options).Status != IPStatus.Success))
                {
                    //All IP-base services are offline - assuming Mode = Offline

                    isOnline = false;
                }
                else
                {
                    isOnline = true;
                }
                return isOnline;

            }
            catch (Exception)
            {
                return false;
            }
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, EventArgs e)
        {
            isNetworkAvailable = GetIsNetworkAvailable();

            ToggleMapCacheMode();
        }

        protected void ToggleMapCacheMode()
        {
            if (isNetworkAvailable)
            {
                GMap.NET.GMaps.Instance.Mode = AccessMode.ServerAndCache;
                if (_dockMap.IsHandleCreated)
                    _dockMap.MainMap.ReloadMap();
                try
                {
                    if (this.Created)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            BTN_NetworkStatus.Image = Properties.Resources.online;
                            BTN_NetworkStatus.ToolTipText = "Online";
                        }));
                    }
                    else
                    {
                        BTN_NetworkStatus.Image = Properties.Resources.online;
                        BTN_NetworkStatus.ToolTipText = "Online";
                    }
                }
                catch
                {
                    log.Warning("Crashed on networkstatus icons switch");
                }

                Debug.WriteLine("Online!");
            }
            else
            {
                if (_dockMap.MainMap.MapProvider is FileSystemMapProvider)
                    GMap.NET.GMaps.Instance.Mode = AccessMode.ServerOnly;
                else
                    GMap.NET.GMaps.Instance.Mode = AccessMode.CacheOnly;
                try
                {
                    if (this.Created)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            BTN_NetworkStatus.Image = Properties.Resources.offline;
                            BTN_NetworkStatus.ToolTipText = "Offline";

                        }));
                    }
                    else
                    {
                        BTN_NetworkStatus.Image = Properties.Resources.offline;
                        BTN_NetworkStatus.ToolTipText = "Offline";
                    }
                }
                catch
                {
                    log.Warning("Crashed on networkstatus icons switch");
                }

                Debug.WriteLine("Offline!");
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F11)
            {
                ToggleFullScreen();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MainView_FormClosing(object sender, FormClosingEventArgs e)
        {
            try { 
                Logger.StopBackgroundLogger();
            }catch
            { }
            Utilities.srtm.StopRunner();
            Thread.Sleep(500);

            StopObserverTimer();
            StopDeviceManager();

            //Save dock layout
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string configDir = Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string appDir = personal + configDir;
            string dockConfigFile = Path.Combine(appDir, "dockpanel.config");
            SerializeDockPanel(dockConfigFile);
            //Remove backup logs without errors
            try
            {
                Debug.WriteLine("In application found Errors: " + log.GetErrorCount() + ", Warnings: " + log.GetWarningCount() + ", Infos: " + log.GetInfoCount());
                if (log.GetErrorCount() == 0)
                    log.ClearLog();
            }
            catch { }

            GMaps.Instance.CacheOnIdleRead = false;
            GMaps.Instance.BoostCacheEngine = true;

            // save form size
            Settings.Instance["MainHeight"] = this.Height.ToString();
            Settings.Instance["MainWidth"] = this.Width.ToString();
            Settings.Instance["WindowState"] = this.WindowState.ToString();
            Settings.Instance["MainLocX"] = this.Location.X.ToString();
            Settings.Instance["MainLocY"] = this.Location.Y.ToString();

            // save map settings
            Settings.Instance["maplast_zoom"] = _dockMap.MainMap.Zoom.ToString();
            Settings.Instance["maplast_lat"] = _dockMap.MainMap.Position.Lat.ToString();
            Settings.Instance["maplast_lng"] = _dockMap.MainMap.Position.Lng.ToString();
            Settings.Instance["MapProvider"] = _dockMap.MainMap.MapProvider.GetType().ToString();

            // save settings
            Settings.Instance["PortName"] = CMB_ConnectionDropDown.Text;
            Settings.Instance["ColorTheme"] = isDayMode ? "Light" : "Dark";
            if (TelemetryWarningTimeout > 0)
                Settings.Instance["TelemetryWarningTimeout"] = TelemetryWarningTimeout.ToString();
            else
                Settings.Instance["TelemetryWarningTimeout"] = "3";
            Settings.Instance["Units"] = System.Enum.GetName(typeof(UNITS_TYPE), UnitsConverter.GetUnitsType);

            Settings.Instance.Save();
        }

        private void SilentConnectAction(ConnectionConfig config)
        {
            ConnectionConfigs.GetInstance().Configs.Add(config);

            HandleCreated += (object s, EventArgs e) => Invoke((MethodInvoker)(() =>
            {
                CMB_ConnectionDropDown.Text = config.Name;
                BTN_Connect.PerformClick();
            }));
        }
        private void SilentConnectAction(string serialPort)
        {
            List<string> ports = new List<string>(Helpers.GetPortNames());
            if (!ports.Contains(serialPort))
            {
                DarkMessageBox.ShowError("Serial port " + serialPort + " not found in system.", "Communication error");
            }
            else
                HandleCreated += (object s, EventArgs e) => Invoke((MethodInvoker)(() =>
                {
                    CMB_ConnectionDropDown.Text = serialPort;
                    BTN_Connect.PerformClick();
                }));
        }

        private void BTN_Connect_Click(object sender, EventArgs e)
        {
            if (IsConnected)
            {
                doDisconnect();
            }
            else
            {
                string portName = CMB_ConnectionDropDown.Text;

                string[] parameters = { "", "", "", "" };

                if (portName.Equals("AUTO"))
                {
                    SerialScan.Scan(false);

                    while (!SerialScan.foundport)
                        if (SerialScan.running == 0)
                        {
                            break;
                        }

                    if (SerialScan.portName == null)
                    {
                        DarkMessageBox.ShowWarning("No serial ports were found", "Communication error");
                        return;
                    }

                    if (SerialScan.portName.Length > 0)
                    {
                        portName = SerialScan.portName;
                    }
                    else
                    {
                        DarkMessageBox.ShowWarning("No serial ports were found", "Communication error");
                        return;
                    }

                    parameters = new string[] { "SERIAL_PORT", portName, "57600", "main" };

                    Invoke((MethodInvoker)(() =>
                    {
                        CMB_ConnectionDropDown.Text = portName;
                    }));
                }

                if (portName.Equals("Add new..."))
                {
                    string newConnection = ConfigureNewConnection();
                    parameters = new string[] { "UAV_FILE", newConnection, string.Empty, "main" };
                }
                else if (portName.Equals("TLog replay..."))
                {
                    using (OpenFileDialog openFileDialog = new OpenFileDialog())
                    {
                        openFileDialog.Filter = "tLog file |*.tlog";
                        openFileDialog.InitialDirectory = Settings.Instance.LogDir;

                        DialogResult result = openFileDialog.ShowDialog();
                        string selectedFileName = openFileDialog.FileName;

                        if (File.Exists(selectedFileName))
                            parameters = new string[] { "TLOG_FILE", selectedFileName, string.Empty, "main" };
                    }
                }
                else
                {
                    bool uavFileExists = false;
                    try
                    {
                        ConnectionConfig uavConfig = ConnectionConfigs.GetInstance().Configs.First(x => x.Name.Equals(portName));
                        uavFileExists = true;
                    }
                    catch
                    {

                    }
                    if (uavFileExists)
                        parameters = new string[] { "UAV_FILE", portName, string.Empty, "main" };
                    else
                        parameters = new string[] { "SERIAL_PORT", portName, "57600", "main" };
                }

                ConnectionConfig connectionConfig = ConnectionConfigs.GetInstance().GetByName(portName);
                int extra_time=15;
                if (connectionConfig.Uavs != null)
                    extra_time = extra_time + connectionConfig.Uavs.Count * 10;

                using (ConnectionProgressReporterDialog dialog = new ConnectionProgressReporterDialog(true)
                {
                    StartPosition = FormStartPosition.CenterParent,
                    Text = "Connecting..." + portName,
                    TimeoutSeconds = extra_time,
                    TopMost = true
                })
                {
                    ColorTheme theme = new ColorTheme() { Theme = isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night };
                    theme.ApplyTheme(dialog.Controls);

                    dialog.doWorkArgs = new ProgressWorkerEventArgs() { Arguments = parameters };
                    dialog.DoWork += new Utilities.DoWorkEventHandler(doConnectWorker);
                    dialog.RunBackgroundOperation();
                }


                if (MavConnection == null)
                    return;

                if (MavConnection.ConnectionName.ToUpper().Equals("TLOG_LOCAL"))
                    return;

                if (MavConnection != null)
                {
                    MavConnection.OnParameterReceived += MAV_OnParameterReceived;

                    if (Mission.WaypointCount == 0)
                        BTN_Download_Click(this, EventArgs.Empty);
                    else
                        Mission.IsDirty = true;
                }

            }
        }

        private void doDisconnect()
        {
            if (IsHandleCreated)
                this.Invoke((MethodInvoker)(() =>
                {
                    mavManager.StopAllConnections();

                    CMB_ConnectionDropDown.Enabled = true;

                    try {
                        Logger.StopBackgroundLogger();
                    }
                    catch
                    { }
                    _dockMap.GenerateFlightRoute();

                    _dockMap.MainMap.ShowWarningOverlay = true;
                    _dockMap.MainMap.CleanWarningMessages();
                    _dockMap.MainMap.PushWarningMessage("Not connected");
                    MavConnection.OnParameterReceived -= MAV_OnParameterReceived;
                    onDisconnected(EventArgs.Empty);
                }));
        }

        private void doConnectWorker(IProgressReporterDialog progress_sender)
        {
            ConnectionProgressReporterDialog sender;

            if (progress_sender is ConnectionProgressReporterDialog)
                sender = progress_sender as ConnectionProgressReporterDialog;
            else
                return;

            string connectionName = "main";
            string connectionType = string.Empty;
            if (sender.doWorkArgs.Arguments != null)
                if (sender.doWorkArgs.Arguments.Length == 4)
                {
                    connectionType = sender.doWorkArgs.Arguments[0];
                    connectionName = sender.doWorkArgs.Arguments[3];
                }
                else
                {
                    sender.UpdateStatus("Connection failure.");
                    sender.UpdateStatusList("Arguments in connection setting are wrong.", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                    return;
                }

            if (string.IsNullOrEmpty(connectionType))
            {
                sender.UpdateStatus("Connection failure.");
                sender.UpdateStatusList("Connection type argument is empty.", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                return;
            }

            if (string.IsNullOrEmpty(sender.doWorkArgs.Arguments[1]))
            {
                sender.UpdateStatus("Connection failure.");
                sender.UpdateStatusList("Connection target argument is empty.", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                return;
            }

            List<MAVConnection> tmp = null;

            switch (connectionType)
            {
                case "SERIAL_PORT":
                    string portName = sender.doWorkArgs.Arguments[1];
                    string baudVal = sender.doWorkArgs.Arguments[2];

                    sender.UpdateStatus("Connecting... " + portName);

                    tmp = CreateConnection(sender, portName, baudVal, connectionName);
                    break;

                case "UAV_FILE":
                    string uavFile = sender.doWorkArgs.Arguments[1];
                    
                    sender.UpdateStatus("Connecting... " + uavFile);

                    tmp = CreateConnection(sender, uavFile, connectionName);
                    break;

                case "TLOG_FILE":
                    string tname = sender.doWorkArgs.Arguments[1];

                    sender.UpdateStatus("Opening TLog... " + tname);

                    tmp = CreateConnection(sender, tname);
                    break;
            }

            if (tmp != null)
            {
                mavManager.RemoveAll();
                tmp.ForEach(mc => {
                    mavManager.AddConnection(mc);
                });
                if (tmp.Count > 0)
                    ActiveConnection = tmp.FirstOrDefault().ConnectionName;
                sender.UpdateStatusList("Create connection. OK", ConnectionProgressReporterDialog.ProgressStatus.OK);
            }
            else
            {
                sender.UpdateStatusList("Create connection. FAILED", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                return;
            }

            if (MavConnection == null)
            {
                sender.UpdateStatusList("Unable to create connection", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                return;
            }

            if (!MavConnection.IsConnected)
            {
                sender.UpdateStatusList("Unable to create connection", ConnectionProgressReporterDialog.ProgressStatus.FAIL);
                return;
            }
            
            
            {
                try
                {
                    string now = System.DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
                    Logger.StartBackgroundLogger(Settings.Instance.LogDir+ System.IO.Path.DirectorySeparatorChar+ now+".csv");
                }
                catch
                {
                    MavConnection.CurrentState.AddMessage("Background logger unable to create file.", "GCS");
                }
            }
            
            onConnected(EventArgs.Empty);
        }

        private void RequestAPData()
        {
            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 0);
            List<string> toRequest = new List<string>() {
                "LND_FLIGHT_T_HI",
                "LND_FLIGHT_T_LO",
                "FW_AIRSPD_MIN",
                "FW_AIRSPD_MAX",
                "RTL_RETURN_ALT",
                "FW_AIRSPD_TRIM",
                "BAT_CAPACITY",
                "BAT1_CAPACITY",
                "BAT_N_CELLS",
                "BAT1_N_CELLS",
                "LND_FLIGHT_COUNT",
                "NAV_LOITER_RAD",
                "RTL_TYPE",
                "BAT_LOW_THR",
                "BAT_CRIT_THR",
                "PWM_AUX_TRIM1",
                "PWM_AUX_TRIM2",
                "PWM_AUX_TRIM3",
                "PWM_AUX_TRIM4",
                "_HASH_CHECK"
            };

            int size = toRequest.Count + SafetyConfig.paramsStack.Count;
            int current = 0;
            foreach (var item in toRequest)
            {
                MavConnection.GetParam(item, false, 2, 1500);

                current++;
                int percent = (int)(current / (size * 0.01f));
                if (percent > 100) percent = 100;
                ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", percent);
                Thread.Sleep(100);
            }

            foreach (var item in SafetyConfig.paramsStack)
            {
                MavConnection.GetParam(item.Key, false, 2, 1500);

                current++;
                int percent = (int)(current / (size * 0.01f));
                if (percent > 100) percent = 100;
                ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", percent);
                Thread.Sleep(100);
            }

            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 100);
        }

        private void MAV_OnParameterReceived(object sender, MAVLinkParam param)
        {
            if (MavConnection.stopMessageTime > DateTime.Now)
                return;

            switch (param.Name)
            {
                case "FW_AIRSPD_MIN":
                    MavConnection.CurrentState.AddMessage("Aircraft minimum allowed airspeed is " + UnitsConverter.SpeedToDisplayUnits(param.GetValue()).ToString("0.0").Replace(',', '.') + " " + UnitsConverter.GetSpeedUnits, "INFO");
                    break;

                case "RTL_RETURN_ALT":
                    Mission.ReturnAltitude = (float)param.GetValue();
                    break;

                case "FW_AIRSPD_TRIM":
                    MavConnection.CurrentState.AddMessage("Aircraft cruise airspeed is " + UnitsConverter.SpeedToDisplayUnits(param.GetValue()).ToString("0.0").Replace(',', '.') + " " + UnitsConverter.GetSpeedUnits, "INFO");
                    break;

                case "BAT_CAPACITY":
                    int batmah = (int)param.GetValue();
                    MavConnection.CurrentState.AddMessage("Aircraft battery capacity: " + batmah.ToString() + " mAh", "INFO");
                    break;
                case "BAT_N_CELLS":
                    int batcn = (int)param.GetValue();
                    MavConnection.CurrentState.AddMessage("Aircraft battery cells: " + batcn.ToString(), "INFO");
                    break;

                case "LND_FLIGHT_COUNT":
                    int flightcount = (int)param.GetValue();
                    MavConnection.CurrentState.AddMessage("Aircraft total flights: " + flightcount.ToString() + " times.", "INFO");
                    break;

                default:
                    break;
            }
        }

        private void googleSateliteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;

            _dockMap.MainMap.MapProvider = GMap.NET.MapProviders.GoogleHybridMapProvider.Instance;
        }

        private void hybridTerrainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;

            _dockMap.MainMap.MapProvider = GMap.NET.MapProviders.GoogleTerrainMapProvider.Instance;
        }

        private void openStreetMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;

            _dockMap.MainMap.MapProvider = GMap.NET.MapProviders.OpenStreetMapProvider.Instance;
        }

        private void cleanMapCacheToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AccessMode prevMode = GMaps.Instance.Mode;
            GMapProvider prevProvider = _dockMap.MainMap.MapProvider;
            try
            {
                GMaps.Instance.Mode = AccessMode.ServerOnly;
                GMaps.Instance.PrimaryCache.CleanCache();
                GMaps.Instance.MemoryCache.Clear();

                _dockMap.MainMap.MapProvider = GMap.NET.MapProviders.EmptyProvider.Instance;
                Thread.Sleep(100);
            }
            catch
            {
                DarkMessageBox.ShowError("Unable to delete cache folder. Folder is read-only.", "Write protection error.");
            }
            GMaps.Instance.Mode = prevMode;
            _dockMap.MainMap.MapProvider = prevProvider;

            _dockMap.MainMap.CacheLocation = Utilities.Settings.GetMapCacheDirectory();
        }

        #endregion Menu Events

        #region Bottom Buttons

        public void BTN_Cancel_Click(object sender, EventArgs e)
        {
            Mission.DoCancel();
        }

        public async void BTN_Download_Click(object sender, EventArgs e)
        {
            if (MavConnection == null) {
                DarkMessageBox.ShowInformation("Please check your connection", "Communication error");
                return;
            }

            if (!IsConnected)
            {
                DarkMessageBox.ShowInformation("Please check your connection", "Communication error");
                return;
            }

            if (Mission == null)
                return;

            try
            {
                if (Mission.SyncInProgress)
                {
                    if (DarkMessageBox.ShowWarning("Mission uploading in progress, cancel?", "Warning", DarkDialogButton.YesNo) == DialogResult.Yes)
                    {
                        Mission.DoCancel();
                        Mission.SyncInProgress = false;
                    }
                    else
                        return;
                }

                await Task.Run(() =>
                {
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", true);
                    bool res = Mission.DownloadWPS(MainProgressBar);
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    Mission.IsDirty = !res;
                });
            }
            catch (Exception ex)
            {
                ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                Mission.IsDirty = true;
                log.Error("BTN_Download click action fails.",ex);
            }
            try
            {
                if (Mission.WaypointCount > 0)
                {
                    if (_dockMap.IsHandleCreated)
                    {
                        _dockMap.BeginInvoke((MethodInvoker)(() =>
                        {
                            _dockMap.Map.MapControl.ZoomAndCenterMarkers("objects");
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Zoom and center markers failed at btn_docnload_click method.", ex);
            }
        }

        public async void BTN_Upload_Click(object sender, EventArgs e)
        {
            if (!IsConnected)
            {
                DarkMessageBox.ShowInformation("Please check your connection", "Communication error");
                return;
            }

            if (MavConnection.CurrentState.VehicleFlightMode.Equals("MISSION") &&
                MavConnection.CurrentState.IsVehicleArmed)
                return;

            try
            {
                if (Mission.SyncInProgress)
                {
                    if (DarkMessageBox.ShowWarning("Mission uploading in progress, cancel?", "Warning", DarkDialogButton.YesNo) == DialogResult.Yes)
                    {
                        Mission.DoCancel();
                        Mission.SyncInProgress = false;
                    }
                    else
                        return;
                }

                await Task.Run(() =>
                {
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", true);
                    bool res = Mission.UploadWPS(MainProgressBar);
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    Mission.IsDirty = !res;
                });
            }
            catch (Exception ex)
            {
                ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                Mission.IsDirty = true;
                log.Error("BTN_Upload click action fails.",ex);
            }
        }
        #endregion Bottom Buttons

        #region Menu Items

        private void loadMissionFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Mission File|*.plan";

                DialogResult result = openFileDialog.ShowDialog();
                string selectedFileName = openFileDialog.FileName;

                if (File.Exists(selectedFileName))
                {
                    Mission.LoadFromFile(selectedFileName);
                    Text = "Drone Intelligence " + getAppVersion() + "  [" + Mission.MissionFilename + "]";
                }
            }

            _dockMap.Map.MapControl.ZoomAndCenterMarkers("objects");
            Mission.IsDirty = true;
        }

        private void importGeofenceFromPlanFile(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Mission File|*.plan";

                DialogResult result = openFileDialog.ShowDialog();
                string selectedFileName = openFileDialog.FileName;

                if (File.Exists(selectedFileName))
                {
                    Mission.ImportGeofenceFromFile(selectedFileName);
                }
            }

            _dockMap.Map.MapControl.ZoomAndCenterMarkers("objects");
            Mission.IsDirty = true;
        }

        private void exportMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog openFileDialog = new SaveFileDialog())
            {
                openFileDialog.Filter = "CSV File|*.csv";
                openFileDialog.DefaultExt = ".csv";
                openFileDialog.FileName = "export";

                DialogResult result = openFileDialog.ShowDialog();
                if (result != DialogResult.OK) return;

                Mission.SaveToFile_CSV(openFileDialog.FileName);
            }
        }

        private void saveMissionToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog openFileDialog = new SaveFileDialog())
            {
                openFileDialog.Filter = "Mission File|*.plan";
                openFileDialog.DefaultExt = ".plan";
                openFileDialog.FileName = Mission.MissionFilename.Length > 0 ? Mission.MissionFilename : "untitled";

                DialogResult result = openFileDialog.ShowDialog();
                if (result != DialogResult.OK) return;

                if (!Mission.SaveToFile(openFileDialog.FileName))
                    DarkMessageBox.ShowError("Unable to save mission to " + openFileDialog.FileName + ".", "Save error");
                Text = "Drone Intelligence " + getAppVersion() + "  [" + Mission.MissionFilename + "]";
            }
        }

        private void ToggleToolWindow(DarkToolWindow toolWindow)
        {
            if (toolWindow.DockPanel == null)
                DockPanel.AddContent(toolWindow);
            else
                DockPanel.RemoveContent(toolWindow);
        }

        private void InitWindowMenu()
        {
            Menu_View.DropDownItems.Clear();

            foreach (DarkDockContent tool in _toolWindows)
            {
                if (tool is DockMap)
                    continue;
                if (tool.DockText == null)
                    continue;
                if (tool.DockText.Length == 0)
                    continue;

                var windowItem = new ToolStripMenuItem(tool.DockText)
                {
                    Name = tool.Name
                };
                windowItem.Checked = DockPanel.ContainsContent(tool);
                windowItem.Click += (object sender, EventArgs e) =>
                {
                    ToggleToolWindow(tool as DarkToolWindow);
                    var menuItem1 = sender as ToolStripMenuItem;
                    menuItem1.Checked = DockPanel.Contains(tool);
                };
                Menu_View.DropDownItems.Add(windowItem);
                }
        }

        /// <summary>
        /// Adds the list of opened tool windows as dynamic items in the Windows menu.
        /// </summary>
        private void BuildWindowMenu()
        {
            IEnumerator enumerator = Menu_View.DropDownItems.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    var item = (ToolStripMenuItem)enumerator.Current;
                    DarkDockContent window = _toolWindows.Find((DarkDockContent x) => x.DockText == item.Text);
                    item.Checked = DockPanel.ContainsContent(window);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        public void addMessageLine(string message)
        {
            Invoke((MethodInvoker)(() =>
            {
                _dockMessages.MessagesBox.Text = _dockMessages.MessagesBox.Text.Insert(0, message + "\r\n");
            }));
        }

        private void planNewMissionToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            createNewMission();
        }

        private void createNewMission()
        {
            if (MavConnection != null)
                if (MavConnection.CurrentState.IsVehicleArmed)
                    if (!MavConnection.CurrentState.VehicleFlightMode.Equals("LOITER"))
                    {
                        DarkMessageBox.ShowWarning("Not in loiter mode! Mission can't be cleared now.", "Warning");
                        return;
                    }

            if (Mission.WaypointCount > 0) 
                if (DarkMessageBox.ShowWarning("This action will create a new empty mission. \nContinue?","Create new mission.", DarkDialogButton.YesNo) == DialogResult.No)
                    return;

            Mission.ClearMission(false);
            Text = "Drone Intelligence " + getAppVersion();
        }

        private void MainView_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }
        
        private void safetySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (IsConnected)
            {
                CreateActivateDocument(new SafetyConfig(), "SafetyConfigUI");
            }
            else
            {
                DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error");
            }
        }

        private void testCameraTriggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MavConnection != null)
            {
                if (!IsConnected)
                {
                    MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                }
                else
                    Task.Run(()=>
                    { 
                        try
                        {
                            MavConnection.DoCommand(MavCmd.DO_DIGICAM_CONTROL, 0, 0, 0, 0, 1, 0, 1,5);
                        }
                        catch
                        {
                            MavConnection.CurrentState.AddMessage("Camera trigger command failed", "GCS");
                        }
                    });
            }
            else
            {
                DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error");
            }
        }

        private void downloadLogFilesToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (MavConnection != null)
            {
                if (MavConnection.CurrentState.IsVehicleArmed && IsConnected)
                {
                    DarkMessageBox.ShowWarning("UAV is Armed! Log download function is not allowed.", "Warning");
                    return;
                }

                CreateActivateDocument(new LogDownload(), "LogDownloadTool");
            }
            else
            {
                DarkMessageBox.ShowWarning("UAV is not connected!", "Warning");
            }
        }
        public void CreateActivateDocument(DarkDockContent dockContent, string serializationKey)
        {
            dockContent.SerializationKey = serializationKey;

            List<DarkDockContent> foundContents = DockPanel.GetDocuments().FindAll((DarkDockContent x) => x.SerializationKey.Equals(serializationKey));
            if (foundContents.Count > 1)
            {
                foreach (DarkDockContent content in foundContents)
                    DockPanel.RemoveContent(content);
            }
            else if (foundContents.Count == 1)
            {
                foundContents[0].Select();
                return;
            }

            ColorTheme theme = new ColorTheme() { Theme = isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night };
            theme.ApplyTheme(dockContent.Controls);

            DockPanel.AddContent(dockContent);

            foreach (DarkDockContent content in DockPanel.GetDocuments())
            {
                if (content.SerializationKey.Equals("DockMap") || content.SerializationKey.Equals(serializationKey))
                    continue;
                content.Close();
            }

            Debug.WriteLine("*** DOCUMENTS LIST ***");
            foreach (DarkDockContent doc in DockPanel.GetDocuments())
                Debug.WriteLine(doc.SerializationKey ?? string.Empty);
            Debug.WriteLine("*** END ***");
        }

        private void upDateReminder()
        {
            UpdateWizard updateWizard = new UpdateWizard();
            updateWizard.updateURL = UpdateWizard.ServerUrl + "pub/gcs/";
           
            using (UpdateWizard updater = updateWizard)

            {
                bool updateRequired = false;
                string newVersion = string.Empty;
                string remoteVersion = "";

                try
                {
                    SoftwareVersion service = updater.CheckForUpdateService(UpdateWizard.ServerUrl + "gcs-manager/SoftwareVersion/latest").Result;

                    string[] localVer = System.Windows.Forms.Application.ProductVersion.Split('.');

                    Version localVersion = new Version(int.Parse(localVer[0]), int.Parse(localVer[1]), int.Parse(localVer[2]), int.Parse(localVer[3]));
                    Version latestVersion = new Version(service.Version);

                    
                    remoteVersion = latestVersion.ToString();

                    if (localVersion < latestVersion)
                        updateRequired = true;
                    if (updateRequired)
                    { 
                        _dockMessages.MessagesBox.Text = _dockMessages.MessagesBox.Text.Insert(0, "\r\n" + "Please refer to menu : Tools => Check For updates \n\r " );
                        _dockMessages.MessagesBox.Text = _dockMessages.MessagesBox.Text.Insert(0, "\r\n" + "New version "+ remoteVersion + " Drone Intelligence is available!\n\r ");
                        _dockMessages.MessagesBox.Text = _dockMessages.MessagesBox.Text.Insert(0, "\r\n" + "Your Current Version is : " + localVersion);
                    }
                }
                catch
                {
                }
            }
            
        }
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateWizard updateWizard = new UpdateWizard();
            updateWizard.updateURL = UpdateWizard.ServerUrl + "pub/gcs/";
            using (UpdateWizard updater = updateWizard)
            {
                bool updateRequired = false;
                string newVersion = string.Empty;
                string remoteVersion = "";
                try
                {
                    SoftwareVersion service = updater.CheckForUpdateService(UpdateWizard.ServerUrl + "gcs-manager/SoftwareVersion/latest").Result;
                    
                    string[] localVer = System.Windows.Forms.Application.ProductVersion.Split('.');

                    Version localVersion = new Version(int.Parse(localVer[0]), int.Parse(localVer[1]), int.Parse(localVer[2]), int.Parse(localVer[3]));
                    Version latestVersion = new Version(service.Version);

                    if (localVersion < latestVersion)
                        updateRequired = true;

                    remoteVersion = latestVersion.ToString();
                    updater.UpdateFile = latestVersion.ToString() + ".msi";
                }
                catch
                {
                    DarkMessageBox.ShowError("Update service not available. Please retry later.", "Update wizard", DarkDialogButton.Close);
                    return;
                }

                if (updateRequired)
                {
                    if (DarkMessageBox.ShowInformation("New software " + remoteVersion + " update is available. Proceed update?", "Update wizard", DarkDialogButton.YesNo) == DialogResult.Yes)
                    {
                        try { 
                            updater.doUpdate();
                            if (!updater.updateFailed)
                                this.Close();
                        }catch
                        {
                            DarkMessageBox.ShowError("Update service not available. Please retry later.", "Update wizard", DarkDialogButton.Close);
                            return;
                        }
                    }
                }
                else
                {
                    DarkMessageBox.ShowInformation("No new update were published. Already up to date. "+ remoteVersion, "Update wizard", DarkDialogButton.Close);
                }
            }

        }

        private void HookEventsTopActions()
        {
            _dockMap.FollowUAV_StatusChanged += (object sender, EventArgs e) => ToggleFollowUAV();

            BTN_Fullscreen.Click += (object sender, EventArgs e) =>
            {
                ToggleFullScreen();
            };
            BTN_ShowDistances.Click += (object sender, EventArgs e) =>
            {
                _dockMap.DisplayDistances = !_dockMap.DisplayDistances;
                _dockMap.GenerateFlightRoute();
            };
            BTN_FollowUAV.Click += (object sender, EventArgs e) => ToggleFollowUAV();
            BTN_TurnGPS_On.Click += (object sender, EventArgs e) => TurnGPS_On();
            BTN_TurnGPS_Off.Click += (object sender, EventArgs e) => TurnGPS_Off();
            sQualityIndicator.MouseDown += SQualityIndicator_Click;
        }

        private void SQualityIndicator_Click(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                activeConnectionsContextMenu.Items.Clear();
                List<MAVConnection> connections = mavManager.GetAllConnections();
                foreach (MAVConnection c in connections)
                {
                    ToolStripMenuItem newItem = new ToolStripMenuItem(c.ConnectionName);
                    newItem.Enabled = c.IsConnected;
                    newItem.Click += (object s, EventArgs itemArgs) =>
                      {
                          lock (ActiveConnection)
                          {
                              ActiveConnection = newItem.Text;
                          }
                      };
                    newItem.Checked = ActiveConnection.Equals(c.ConnectionName);
                    activeConnectionsContextMenu.Items.Add(newItem);
                }

                activeConnectionsContextMenu.Show(Cursor.Position);
            }
        }

        private void dayNightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleColorTheme(ColorTheme.ColorScheme.Night);
        }

        public void TurnGPS_On()
        {
            if(MavConnection!=null)
                MavConnection.doGPS_on();
        }

        public void TurnGPS_Off()
        {
            if (MavConnection != null)
            {
                ConfirmationDialog confirm = new ConfirmationDialog(
                L.GetResourceValue("TURN GPS OFF"), L.GetResourceValue("Disable onboard GPS?"), L.GetResourceValue("Yes"), L.GetResourceValue("No"));
                if (confirm.Result == DialogResult.Abort)
                    return;
                MavConnection.doGPS_off();
            }
        }

        public void ToggleFollowUAV()
        {
            _dockMap.FollowUAV = !_dockMap.FollowUAV;

            if (_dockMap.FollowUAV)
                BTN_FollowUAV.Image = (isDayMode) ? Properties.Resources.folowEnabled : Properties.Resources.folowEnabled_b;
            else
                BTN_FollowUAV.Image = (isDayMode) ? Properties.Resources.folowDisabled : Properties.Resources.folowDisabled_b;
        }

        private void ToggleColorTheme(ColorTheme.ColorScheme scheme = ColorTheme.ColorScheme.Night)
        {
            ColorTheme selectedTheme = new ColorTheme();

            isDayMode = !isDayMode;
            selectedTheme.Theme = isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night;

            selectedTheme.ApplyTheme(Controls);

            selectedTheme.SwitchIcons(isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night);

            foreach (DarkDockContent dd in _toolWindows)
                selectedTheme.ApplyTheme(dd.Controls);

            _dockMap.BackColor = selectedTheme.BackColor;

            foreach (var item in TopMenuToolStrip.Items)
            {
                if (item is ToolStripButton)
                {
                    ((item as ToolStripButton)).ForeColor = (selectedTheme.ForeColor);
                }
                else if (item is ToolStripDropDownButton)
                {
                    (item as ToolStripDropDownButton).ForeColor = selectedTheme.ForeColor;
                }
            }

            if (isDayMode)
            {
                BTN_Fullscreen.Image = Properties.Resources.droneSize;
                BTN_ShowDistances.Image = Properties.Resources.ruler;
                BTN_FollowUAV.Image = (_dockMap.FollowUAV) ? Properties.Resources.folowEnabled : Properties.Resources.folowDisabled;
                toolStripDropDownButton4.Image = Properties.Resources.sync_b;
            }
            else
            {
                BTN_Fullscreen.Image = Properties.Resources.droneSize_b;
                BTN_ShowDistances.Image = Properties.Resources.ruler_b;
                BTN_FollowUAV.Image = (_dockMap.FollowUAV) ? Properties.Resources.folowEnabled_b : Properties.Resources.folowDisabled_b;
                toolStripDropDownButton4.Image = Properties.Resources.sync;
            }
            sQualityIndicator.ForeColor = selectedTheme.ForeColor;

            OnColorModeSwitched(EventArgs.Empty);
        }

        private void ToggleFullScreen()
        {
            if (!isFullscreen)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Normal;
                formPrevSize = Size;
                formPrevLocation = Location;

                foreach (Screen s in Screen.AllScreens)
                {
                    Rectangle workingArea = s.Bounds;
                    if(workingArea.Contains(new Point(this.Left,this.Top)))
                    {
                        this.Left = workingArea.X;
                        this.Top = workingArea.Y;
                        this.Width = workingArea.Width;
                        this.Height = workingArea.Height;
                        isFullscreen = true;
                        return;
                    }
                }
                this.Left = 0;
                this.Top = 0;
                this.Width = Screen.PrimaryScreen.Bounds.Width;
                this.Height = Screen.PrimaryScreen.Bounds.Height;
                isFullscreen = true;
            }
            else
            {
                Size = formPrevSize;
                Location = formPrevLocation;
                FormBorderStyle = FormBorderStyle.Sizable;
                WindowState = FormWindowState.Normal;
                isFullscreen = false;
            }
        }
 
        private void ParseHotkeyAction(object sender, KeyEventArgs e)
        {
            if(e.Modifiers==Keys.Control)
            {
                switch(e.KeyCode)
                {
                    case Keys.C:
                        Debug.WriteLine("COPY action");
                        break;
                    case Keys.V:
                        Debug.WriteLine("PASTE action");
                        break;
                    case Keys.E:
                        Debug.WriteLine("EXPORT action");
                        break;
                    case Keys.Z:
                        if(MavConnection!=null)
                            if(MavConnection.CurrentState.IsVehicleArmed)
                                break;
                        Mission.Undo();
                        break;
                    case Keys.Y:
                        if (MavConnection != null)
                            if (MavConnection.CurrentState.IsVehicleArmed)
                                break;
                        Mission.Redo();
                        break;
                    case Keys.W:
                        break;
                    case Keys.X:
                        break;
                    default:
                        break;
                }
            }
            else
            if (e.Modifiers == Keys.Shift)
            {

            }
            else
            if (e.Modifiers == Keys.Alt)
            {

            }
            else
            if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.Prior:
                        _dockMap.MainMap.Zoom++;
                        break;
                    case Keys.Next:
                        _dockMap.MainMap.Zoom--;
                        break;
                    default:
                        break;
                }
            }
        }

        private void fn(object sender, EventArgs e)
        {
            if (IsConnected)
            {
                sQualityIndicator.SetValues(mavManager.GetByName(activeConnection).RSSI_percent, (float)mavManager.GetByName(activeConnection).RxBps / 1024, (float)mavManager.GetByName(activeConnection).TxBps / 1024);
            }
            else
            {
                sQualityIndicator.SetValues(0, 0, 0);
            }

            if (Mission.IsDirty && IsConnected)
            {
                MissionWarning.Visible = true;
                MissionWarning.AutoSize = true;
                if(MissionWarning.ForeColor!=Color.Orange)
                    MissionWarning.ForeColor = Color.Orange;
                else
                    MissionWarning.ForeColor = DarkUI.Config.Colors.LightText;


            }
            else
            if ((!Mission.IsDirty)||(!IsConnected))
            {
                MissionWarning.Visible = false;
            }
            if (IsConnected && !MavConnection.CurrentState.SysStatus.IsEmpty)
            {
                sHealthIndicator.GyroEnabled = true;
                sHealthIndicator.AccelEnabled = true;
                sHealthIndicator.CompassEnabled = true;
                sHealthIndicator.BaroEnabled = true;

                var statusReport = new StringBuilder();

                try
                {
                    var m_gyro = MavConnection.CurrentState.sensors_health.gyro;
                    var m_accel = MavConnection.CurrentState.sensors_health.accelerometer;
                    var m_compass = MavConnection.CurrentState.sensors_health.compass;
                    var m_baro = MavConnection.CurrentState.sensors_health.barometer && MavConnection.CurrentState.sensors_health.differential_pressure;

                    sHealthIndicator.GyroHealth = m_gyro;
                    sHealthIndicator.AccelHealth = m_accel;
                    sHealthIndicator.CompassHealth = m_compass;
                    sHealthIndicator.BaroHealth = m_baro;

                    if (!MavConnection.CurrentState.sensors_health.gyro) {
                        statusReport.AppendLine("Gyro: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.gyro2 && MavConnection.CurrentState.sensors_enabled.gyro2) {
                        statusReport.AppendLine("Gyro2: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.accelerometer) {
                        statusReport.AppendLine("Accelerometer: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.accel2 && MavConnection.CurrentState.sensors_enabled.accel2) {
                        statusReport.AppendLine("Accelerometer2: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.compass) {
                        statusReport.AppendLine("Magnetometer: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.mag2 && MavConnection.CurrentState.sensors_enabled.mag2) {
                        statusReport.AppendLine("Magnetometer2: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.barometer) {
                        statusReport.AppendLine("Barometer: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.differential_pressure) {
                        statusReport.AppendLine("Airspeed: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.gps) {
                        statusReport.AppendLine("GPS: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.ahrs) {
                        statusReport.AppendLine("AHRS: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.Battery) {
                        statusReport.AppendLine("Battery: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.PrearmCheck) {
                        statusReport.AppendLine("PreArm: Fail");
                    }
                    if (!MavConnection.CurrentState.sensors_health.rc_receiver) {
                        statusReport.AppendLine("RC receiver: Fail");
                    }
                }
                catch (ArgumentOutOfRangeException e1)
                {
                    
                }

                if (MavConnection.CurrentState.EstimatorStatus.IsValid)
                {
                    ushort status = (ushort)(int)(MavConnection.CurrentState.EstimatorStatus.Flags);
                    statusReport.AppendLine("Velocity HV: " + Helpers.GetBitDigit(status, 1) + ' ' + Helpers.GetBitDigit(status, 2));
                    statusReport.AppendLine("Rel.Pos.H: " + Helpers.GetBitDigit(status, 3));
                    statusReport.AppendLine("Abs.Pos.HV: " + Helpers.GetBitDigit(status, 4) + ' ' + Helpers.GetBitDigit(status, 5));
                    statusReport.AppendLine("GNSS glitch: " + Helpers.GetBitDigit(status,10));
                }
                sHealthIndicator.SetToolTipText(statusReport.ToString());
            }
            else //Not connected or empty message
            {
                sHealthIndicator.GyroEnabled = false;
                sHealthIndicator.AccelEnabled = false;
                sHealthIndicator.CompassEnabled = false;
                sHealthIndicator.BaroEnabled = false;
                sHealthIndicator.SetToolTipText("Sensors health indicator");
            }
        }

        private void InitializeObserverTimer(int interval = 500)
        {
            observerTimer.Enabled = false;
            observerTimer.Interval = interval;
            observerTimer.Tick += new EventHandler(fn);
        }

        private void StartObserverTimer()
        {
            observerTimer.Enabled = true;
        }
        private void StopObserverTimer()
        {
            observerTimer.Enabled = false;
        }

        private void manageModulesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateActivateDocument(new ModuleManager.ModuleManagerUI(), "ModuleManagerUI");
        }

        private void userManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Get current start path
            string executingPath = System.IO.Directory.GetCurrentDirectory();
            string manualPath = executingPath + "\\" + "Manual" + "\\";

            if (System.IO.Directory.Exists(manualPath)) {
                string[] filePaths = Directory.GetFiles(manualPath, "Technical_Manual_Songbird_3.1*.pdf");
                if (filePaths.Length > 0)
                {                    
                   

                    System.Diagnostics.Process.Start(filePaths[0]);
                }
            }
        }

        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Instance["Language"] = "EN";
            DarkMessageBox.ShowInformation("Please restart GCS to activate changes.", "Change language");
        }

        private void russianToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Instance["Language"] = "RU";
            DarkMessageBox.ShowInformation("Пожалуйста, перезапустите приложение что-бы настройки вступили в силу.", "Change language");
        }

        private void checkListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Get current start path
            string executingPath = System.IO.Directory.GetCurrentDirectory();
            string manualPath = executingPath + "\\" + "Manual" + "\\";

            if (System.IO.Directory.Exists(manualPath))
            {
                string[] filePaths = Directory.GetFiles(manualPath, "Preflight_Checklist_short_List*.pdf");
                if (filePaths.Length > 0)
                {

                    System.Diagnostics.Process.Start(filePaths[0]);
                }
            }
        }

        #endregion Menu Items

        #region Others

        private List<MAVConnection> CreateConnection(ConnectionProgressReporterDialog reporter, string tLogFileName)
        {
            List<MAVConnection> ret = new List<MAVConnection>();
            ret.Add(new MAVConnection(reporter, "tlog://" + tLogFileName, 1, "TLOG_LOCAL"));
            return ret;
        }

        private List<MAVConnection> CreateConnection(ConnectionProgressReporterDialog reporter, string uavFileName, string connectionName)
        {
            int systemID = 0;
            List<MAVConnection> ret = new List<MAVConnection>();
            ConnectionConfig config = ConnectionConfigs.GetInstance().GetByName(uavFileName);

            if (config.Uavs.Count > 0)
            {
                config.Uavs.ForEach((UavSystem uav) =>
                {
                    if (uav.Endpoints.Count == 1)
                    {
                        ConnectionEndpoint endpoint = uav.Endpoints.First();
                        systemID = 0;
                        if (config.SystemID.Length > 0)
                        {
                            int.TryParse(config.SystemID, out systemID);
                        }
                        ret.Add(new MAVConnection(reporter,
                            "udp://" + endpoint.Address + ":" + endpoint.Port + ":" + endpoint.ListeningPort + ":" + endpoint.Key,
                            systemID,
                            uav.UavSystemName + "-" + endpoint.Address + ":" + endpoint.Port + "/" + endpoint.ListeningPort));
                    }

                    if (uav.Endpoints.Count > 1)
                    {
                        ret.Add(new MAVConnection(reporter, uav.Endpoints.ToArray(), uav.UavSystemName + "-channels"));
                    }

                    if (uav.Channels.Count > 0)
                        ret.Add(new MAVConnection(reporter, uav.Channels.ToArray(), uav.UavSystemName + "-channels"));
                });
            }
            else
            {
                if (config.SystemID.Length > 0)
                    int.TryParse(config.SystemID, out systemID);

                if (config.Address.Length > 0 && config.Port.Length > 0)
                {
                    ret.Add(new MAVConnection(reporter, "udp://" + config.Address + ":" + config.Port + ":" + config.ListeningPort + ":" + config.Key, systemID, connectionName));
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Please check uav file. Wrong format.");
                    return null;
                }
            }
            return ret;
        }

        private List<MAVConnection> CreateConnection(ConnectionProgressReporterDialog reporter, string portname, string baud, string connectionName)
        {
            if (portname == null)
                return null;

            if (portname.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("Please select Port");
                return null;
            }

            List<MAVConnection> ret = new List<MAVConnection>();
            int systemID = 0;
            ret.Add(new MAVConnection(reporter, "serial://" + portname + ":" + baud, systemID, portname + ":" + baud));
            return ret;
        }

        private string ConfigureNewConnection()
        {
            ValueInputDialog inputBox;
            ConnectionConfig config = new ConnectionConfig()
            {
                Key = "",
                Name = "",
                SystemID = "1",
                ListeningPort = "",
                Uavs = new List<UavSystem>()
            };

            inputBox = new ValueInputDialog("Enter Vehicle address: ", "", float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
            if (inputBox.Result == DialogResult.OK)
            {
                config.Address = inputBox.Value;
            }
            else
                return string.Empty;

            inputBox = new ValueInputDialog("Enter destination port(14550): ", "14550", float.MinValue, float.MaxValue, true, false, "Confirm", "Cancel");
            if (inputBox.Result == DialogResult.OK)
            {
                config.Port = inputBox.Value;
            }
            else
                return string.Empty;

            inputBox = new ValueInputDialog("Enter listen port(0): ", "", float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
            if (inputBox.Result == DialogResult.OK)
            {
                config.ListeningPort = inputBox.Value;
            }

            do
            {
                inputBox = new ValueInputDialog("Enter encryption key AES-256 (optional): ", "", float.MinValue, float.MaxValue, false, false, "Confirm", "Skip");
                if (inputBox.Result == DialogResult.OK)
                {
                    config.Key = inputBox.Value;
                    try
                    {
                        byte[] key = Convert.FromBase64String(config.Key);
                        if (key.Length != 32)
                            throw new Exception();

                    }
                    catch
                    {
                        DarkMessageBox.ShowError("Wrong AES key length.", "AES key error");
                        continue;
                    }
                    break;
                }else
                {
                    config.Key = "";
                }

            } while (inputBox.Result == DialogResult.OK);

            inputBox = new ValueInputDialog("Enter UAV system ID (default is 1): ", "1", float.MinValue, float.MaxValue, true, false, "Confirm", "Skip");
            if (inputBox.Result == DialogResult.OK)
            {
                config.SystemID = inputBox.Value;
                byte ID;
                byte.TryParse(config.SystemID, out ID);
                if ((ID <= 0) || (ID > 255))
                    DarkMessageBox.ShowError("Wrong UAV system ID. (must be in range 1-255)", "System ID error");
            }

            config.Name = config.Address.ToString();
            if (config.Key.Length > 0)
            {
                config.Name += "-AES";
            }
            while (true)
            {
                inputBox = new ValueInputDialog("Enter connection name to save (optional): ", config.Name, float.MinValue, float.MaxValue, false, false, "Confirm", "Skip");
                if (inputBox.Result == DialogResult.OK)
                {
                    config.Name = inputBox.Value;
                    if (config.Name.Length == 0)
                    {
                        continue;
                    }

                    if (ConnectionConfigs.GetInstance().GetByName(config.Name).Name != null)
                    {
                        DarkMessageBox.ShowWarning("Given connection name is already exists. Please enter other name.", "Connection exists.");
                        continue;
                    }

                    ConnectionConfigs.GetInstance().WritetoFile(config.Name + ".uav", config);
                    CMB_ConnectionDropDown.Text = config.Name;
                    break;
                }
                break;
            }

            ConnectionConfigs.GetInstance().Configs.Add(config);
            return config.Name;
        }
        #endregion Others
    }
}
