using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Plugins;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using torsaFen.ModuleManager;
using Utilities;

namespace torsaFen.Tests
{
    /// <summary>Update check, extension repository and weather against the stubs/WebServices server; PluginLoader's rules.</summary>
    [TestClass]
    public class WebServicesTests
    {
        static string folder;
        static WebServices.Server server;

        [ClassInitialize]
        public static void StartServer(TestContext context)
        {
            folder = Path.Combine(Path.GetTempPath(), "webservices-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "updates"));
            File.WriteAllText(Path.Combine(folder, "updates", "torsaFen-1.8.11.msi"), "old");
            File.WriteAllText(Path.Combine(folder, "updates", "torsaFen-1.9.0.msi"), "new");
            Directory.CreateDirectory(Path.Combine(folder, "modules", "Tools"));
            WriteZip(Path.Combine(folder, "modules", "Tools", "Utilities.zip"), "Plugins/Utilities.dll", File.ReadAllBytes(typeof(Settings).Assembly.Location));
            File.WriteAllText(Path.Combine(folder, "weather.csv"), "# lat,lon,...\n46.05,14.51,18.5,62,1016,2.3,200,10,few clouds,10000\n0,0,30,90,1000,1,90,100,rain,500\n");

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new WebServices.Server(port, folder);
            server.Start();
            Settings.Instance["UpdateServerUrl"] = server.BaseUrl;
            Settings.Instance["WeatherServiceUrl"] = server.BaseUrl;
        }

        [ClassCleanup]
        public static void StopServer()
        {
            server.Dispose();
            Settings.Instance["UpdateServerUrl"] = null;
            Settings.Instance["WeatherServiceUrl"] = null;
            Directory.Delete(folder, true);
        }

        static void WriteZip(string file, string entryName, byte[] content)
        {
            using (ZipArchive zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
            using (Stream s = zip.CreateEntry(entryName).Open())
                s.Write(content, 0, content.Length);
        }

        // A context that never runs what is posted to it, like a UI thread blocked on .Result.
        class BlockedContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { }
        }

        [TestMethod]
        public void UpdateCheck_FindsTheNewerVersion_WithoutNeedingTheCallersThread()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new BlockedContext());
            try
            {
                using (UpdateWizard updater = new UpdateWizard())
                {
                    var check = updater.CheckForUpdateService(Settings.Instance["UpdateServerUrl"] + "gcs-manager/SoftwareVersion/latest");
                    Assert.IsTrue(check.Wait(20000));
                    Assert.AreEqual("1.9.0", check.Result.Version);
                    Assert.IsTrue(new Version(check.Result.Version) > typeof(MainView).Assembly.GetName().Version);
                    updater.updateURL = Settings.Instance["UpdateServerUrl"] + "pub/gcs/";
                    updater.UpdateFile = new Version(check.Result.Version) + ".msi";
                    Assert.AreEqual("new", new WebClient().DownloadString(updater.updateURL + updater.UpdateFile));
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        [TestMethod]
        public void Repository_ListsPackagesAndModules_AndTheModuleZipExtractsIntoPlugins()
        {
            var packages = RepositoryClient.GetInstance().GetAllPackages().Result;
            Assert.AreEqual("Tools", packages.Single().PackageTitle);

            ModuleData module = RepositoryClient.GetInstance().GetAllModules("Tools").Result.Single();
            Assert.AreEqual("Utilities", module.ProductName);
            Assert.AreEqual(typeof(Settings).Assembly.GetName().Version.ToString(), module.AssemblyVersion);

            string target = Path.Combine(folder, "install");
            bool failed;
            using (ZipArchive zip = new ZipArchive(new MemoryStream(new WebClient().DownloadData(module.FilePathUri))))
                PluginLoader.ExtractToDirectory(zip, target, true, out failed);
            Assert.IsFalse(failed);
            Assert.IsTrue(File.Exists(Path.Combine(target, "Plugins", "Utilities.dll")));
        }

        [TestMethod]
        public void ModuleInstall_FailedDownload_LeavesTheModuleNotInstalled()
        {
            var module = new ModuleControlUI { Title = "Missing", ProductName = "Missing", ModulePathRemote = server.BaseUrl + "modules/Tools/Missing.zip" };
            var form = new Form();
            form.Controls.Add(module);
            form.Show();
            Control title = module.Controls.Find("LBL_Title", true)[0];
            SynchronizationContext.SetSynchronizationContext(null);   // Mono would post the download's end to the first UI thread of the run
            typeof(ModuleControlUI).GetMethod("BTN_Install_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { null, EventArgs.Empty });
            Assert.IsFalse(module.IsInstalled);
            for (int i = 0; i < 200 && !title.Text.Contains("Failed"); i++) { Application.DoEvents(); Thread.Sleep(50); }
            StringAssert.Contains(title.Text, "Failed");
            Assert.IsFalse(module.IsInstalled);
            form.Close();
        }

        [TestMethod]
        public void Weather_IsParsedForTheNearestPosition()
        {
            Type type = typeof(MainView).Assembly.GetType("torsaFen.WeatherForecast");
            object forecast = Activator.CreateInstance(type, true);
            Func<string, object> read = name => type.GetProperty(name).GetValue(forecast);

            Assert.AreEqual(true, type.GetMethod("GetForecast", new[] { typeof(double), typeof(double) }).Invoke(forecast, new object[] { 46.0, 14.5 }));
            Assert.AreEqual(18.5f, read("Temperature"));
            Assert.AreEqual(1016f, read("Pressure"));
            Assert.AreEqual(200f, read("WindDirection"));
            Assert.AreEqual("few clouds", read("CloudsType"));
            Assert.AreEqual(10000f, read("Visibility"));
        }

        [TestMethod]
        public void PluginLoader_VersionCheck_ComparesMajorMinorPatch()
        {
            Assert.IsTrue(PluginLoader.isPluginCompatible("1.8.11.0", "1.8.11"));
            Assert.IsTrue(PluginLoader.isPluginCompatible("2.3.0", "2.2.9"));
            Assert.IsTrue(PluginLoader.isPluginCompatible("2.0.0", "1.9.9"));
            Assert.IsFalse(PluginLoader.isPluginCompatible("2.3.0", "2.3.1"));
            Assert.IsFalse(PluginLoader.isPluginCompatible("1.9.0", "2.0.0"));
            Assert.IsFalse(PluginLoader.isPluginCompatible("1.8", "1.8.0"));
            Assert.IsFalse(PluginLoader.isPluginCompatible("1.8.11", null));
        }

        [TestMethod]
        public void PluginLoader_AppliesPendingDeleteAndExtract()
        {
            string plugins = Path.Combine(Settings.GetUserPluginsDirectory(), "Plugins");
            string deleteList = Path.Combine(Settings.GetUserDataDirectory(), "to_be_deleted.txt");
            string updateList = Path.Combine(Settings.GetUserDataDirectory(), "to_be_updated.txt");
            string zipFile = Path.Combine(folder, "ZzPending.zip");
            StringBuilder log = new StringBuilder();
            Directory.CreateDirectory(plugins);
            try
            {
                File.WriteAllText(Path.Combine(plugins, "ZzGone.dll"), "x");
                File.WriteAllText(deleteList, "ZzGone\nZzMissing\n");
                Assert.IsTrue(PluginLoader.DeletePengingPlugins(ref log));
                Assert.IsFalse(File.Exists(Path.Combine(plugins, "ZzGone.dll")));
                Assert.IsFalse(File.Exists(deleteList));

                WriteZip(zipFile, "Plugins/ZzPending.dll", Encoding.ASCII.GetBytes("new"));
                File.WriteAllText(updateList, zipFile + "\n");
                Assert.IsTrue(PluginLoader.ExtractPengingPlugins(ref log));
                Assert.AreEqual("new", File.ReadAllText(Path.Combine(plugins, "ZzPending.dll")));
                Assert.IsFalse(File.Exists(zipFile));
                Assert.IsFalse(File.Exists(updateList));
                Assert.AreEqual(string.Empty, log.ToString());
            }
            finally
            {
                File.Delete(Path.Combine(plugins, "ZzPending.dll"));
            }
        }

        [TestMethod]
        public void PluginLoader_ExtractToDirectory_KeepsEntriesInsideTheTarget()
        {
            string root = Path.Combine(folder, "root");
            string zipFile = Path.Combine(folder, "guard.zip");
            using (ZipArchive zip = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
            {
                foreach (string name in new[] { "Plugins/Ok.dll", "Plugins/Localization.dll", "../Escaped.dll", "../rootOld/Sibling.dll" })
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
                        w.Write(name);
            }

            bool failed;
            using (ZipArchive zip = ZipFileOpen(zipFile))
                PluginLoader.ExtractToDirectory(zip, root, true, out failed);
            Assert.IsTrue(failed);
            Assert.IsTrue(File.Exists(Path.Combine(root, "Plugins", "Ok.dll")));
            Assert.IsFalse(File.Exists(Path.Combine(root, "Plugins", "Localization.dll")));
            Assert.IsFalse(File.Exists(Path.Combine(folder, "Escaped.dll")));
            Assert.IsFalse(File.Exists(Path.Combine(folder, "rootOld", "Sibling.dll")));

            // Overwriting the same good entry again reports no failure.
            string safeZip = Path.Combine(folder, "safe.zip");
            WriteZip(safeZip, "Plugins/Ok.dll", Encoding.ASCII.GetBytes("again"));
            using (ZipArchive zip = ZipFileOpen(safeZip))
                PluginLoader.ExtractToDirectory(zip, root, true, out failed);
            Assert.IsFalse(failed);
            Assert.AreEqual("again", File.ReadAllText(Path.Combine(root, "Plugins", "Ok.dll")));
        }

        static ZipArchive ZipFileOpen(string file)
        {
            return new ZipArchive(File.OpenRead(file));
        }
    }
}
