using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using DarkUI.Forms;
using Newtonsoft.Json;

namespace torsaFen
{
    /// <summary>
    /// Asks the update server for the newest version, downloads its installer (updateURL +
    /// UpdateFile) and starts it. updateFailed tells the caller that the installer did not start.
    /// </summary>
    public class UpdateWizard : IDisposable
    {
        public string updateURL;
        public string UpdateFile;
        public bool updateFailed;

        /// <summary>Root of the update server (setting "UpdateServerUrl"); the extension repository lives there too.</summary>
        public static string ServerUrl => Utilities.Settings.Instance["UpdateServerUrl"] ?? "https://gcs-updates.example/";

        private readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Runs on the thread pool, so a caller may wait on .Result on the UI thread.
        /// </summary>
        public Task<SoftwareVersion> CheckForUpdateService(string url)
        {
            return Task.Run(async () => JsonConvert.DeserializeObject<SoftwareVersion>(await client.GetStringAsync(url).ConfigureAwait(false)));
        }

        /// <summary>
        /// Download errors are thrown to the caller; an installer that can't be started sets updateFailed.
        /// </summary>
        public void doUpdate()
        {
            updateFailed = false;
            string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(UpdateFile));
            File.WriteAllBytes(file, Task.Run(() => client.GetByteArrayAsync(updateURL + UpdateFile)).Result);
            try
            {
                Process.Start(new ProcessStartInfo("msiexec", "/i \"" + file + "\"") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                updateFailed = true;
                DarkMessageBox.ShowError("The installer could not be started:\n" + file, "Update wizard", DarkDialogButton.Close);
            }
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
