/*
 * Log download document (Tools -> Download log files): lists the vehicle's logs through a
 * LogDownloadController on the active connection, downloads the selected ones one after the other
 * into a folder the user picks, and erases all logs. The controller answers on its own threads;
 * every answer is handed to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;
using Localization;
using MavLinkNet;
using torsaFen.Forms.Dialogs;
using torsaFen.Mavlink;
using Utilities;

namespace torsaFen.Forms
{
    /// <summary>
    /// Lists the vehicle's logs and runs downloads as a chain. The download button fills a queue
    /// from the selection. DownloadNext takes one entry and starts the controller on it, and is
    /// called again from the completion callback on the UI thread until the queue is empty. The
    /// buttons stay disabled while a list read or a download chain runs, and
    /// MainView.LogIsDownloading stays set for the whole chain.
    /// </summary>
    internal class LogDownload : DarkDocument
    {
        private readonly LanguageProvider L = new LanguageProvider(typeof(LogDownload));
        private readonly LogDownloadController controller;
        /// <summary>
        /// Holds the logs still to fetch. Only DownloadNext dequeues, one entry per call, so two
        /// downloads never run at once.
        /// </summary>
        private readonly Queue<UasLogEntry> toDownload = new Queue<UasLogEntry>();
        private string targetFolder;
        /// <summary>
        /// Counts for the current chain. They are reset when a download starts and reported in the
        /// final status line.
        /// </summary>
        private int downloaded, failed;

        private ListView LogList;
        private DarkButton BTN_Refresh;
        private DarkButton BTN_Download;
        private DarkButton BTN_EraseAll;
        private ProgressBar DownloadProgress;
        private DarkLabel StatusLabel;

        public LogDownload()
        {
            InitializeComponent();
            controller = new LogDownloadController(MainView.MavConnection);
            // Progress is clamped to the bar's Maximum, which DownloadNext sets from the log size.
            // For example, 5000 bytes against a Maximum of 4096 shows 4096 instead of throwing.
            controller.OnProgressReport += (s, bytes) => OnUi(() => DownloadProgress.Value = (int)Math.Min(bytes, (uint)DownloadProgress.Maximum));
            controller.OnMessagePosted += (s, text) => OnUi(() => StatusLabel.Text = text);
            Load += (s, e) => RefreshList();
        }

        /// <summary>
        /// Runs a callback from a controller thread on the UI thread. It skips the call once the
        /// form is disposed or before its handle exists, and ignores the exception BeginInvoke
        /// raises if the handle goes away in between.
        /// </summary>
        private void OnUi(Action action)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            try
            {
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void SetBusy(bool busy)
        {
            BTN_Refresh.Enabled = BTN_Download.Enabled = BTN_EraseAll.Enabled = !busy;
        }

        private static DateTime LogDate(UasLogEntry entry)
        {
            // TimeUtc counts seconds since the Unix epoch. For example, 86400 gives midnight UTC
            // one day later, then converted to local time.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(entry.TimeUtc).ToLocalTime();
        }

        private void RefreshList()
        {
            SetBusy(true);
            StatusLabel.Text = L.GetResourceValue("Reading log list...");
            controller.ReadLogListFromVehicle((ok, logs) =>
            {
                // The entries are sorted by Id on the controller thread, and only the list update
                // is marshalled.
                List<UasLogEntry> entries = logs.Values.OrderBy(x => x.Id).ToList();
                OnUi(() =>
                {
                    LogList.Items.Clear();
                    foreach (UasLogEntry entry in entries)
                        LogList.Items.Add(new ListViewItem(new[] { entry.Id.ToString(), LogDate(entry).ToString("yyyy-MM-dd HH:mm:ss"), entry.Size.ToString() }) { Tag = entry });
                    // The list is rebuilt even when the request fails, showing whatever entries
                    // came back.
                    StatusLabel.Text = ok ? string.Format(L.GetResourceValue("Logs on the vehicle: {0}"), entries.Count) : L.GetResourceValue("Log list request failed.");
                    SetBusy(false);
                });
            });
        }

        private void BTN_Download_Click(object sender, EventArgs e)
        {
            if (LogList.SelectedItems.Count == 0)
            {
                StatusLabel.Text = L.GetResourceValue("Select the logs to download.");
                return;
            }
            using (var dialog = new FolderBrowserDialog { SelectedPath = Settings.Instance.LogDir })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                targetFolder = dialog.SelectedPath;
            }
            toDownload.Clear();
            foreach (ListViewItem item in LogList.SelectedItems)
                toDownload.Enqueue((UasLogEntry)item.Tag);
            downloaded = failed = 0;
            SetBusy(true);
            MainView.LogIsDownloading = true;
            DownloadNext();
        }

        private void DownloadNext()
        {
            if (toDownload.Count == 0)
            {
                MainView.LogIsDownloading = false;
                SetBusy(false);
                StatusLabel.Text = string.Format(L.GetResourceValue("Downloaded {0} of {1} logs to {2}"), downloaded, downloaded + failed, targetFolder);
                return;
            }
            UasLogEntry entry = toDownload.Dequeue();
            // Dashes replace colons in the time part because Windows file names cannot contain
            // colons.
            string path = Path.Combine(targetFolder, LogDate(entry).ToString("yyyy-MM-dd HH-mm-ss") + " log" + entry.Id + ".BIN");
            // Clamped to the range 1 to int.MaxValue, so a zero-size log still gives a valid bar
            // and a large size does not overflow the int cast.
            DownloadProgress.Maximum = (int)Math.Max(1, Math.Min(entry.Size, int.MaxValue));
            DownloadProgress.Value = 0;
            StatusLabel.Text = string.Format(L.GetResourceValue("Downloading log {0}..."), entry.Id);
            try
            {
                // The callback calls DownloadNext again through OnUi, so the next log starts only
                // after this one reports.
                controller.DownloadLogFromVehicle(success => OnUi(() =>
                {
                    if (success) downloaded++; else failed++;
                    DownloadNext();
                }), entry.Id, path, entry.Size);
            }
            catch (Exception ex)
            {
                // The file could not be created.
                failed++;
                MainView.log.Error("Log download: " + ex.Message);
                // The chain continues with the next entry, so one failed file does not stop the
                // rest.
                DownloadNext();
            }
        }

        private void BTN_EraseAll_Click(object sender, EventArgs e)
        {
            var dialog = new ConfirmationDialog(L.GetResourceValue("ERASE ALL LOGS"), L.GetResourceValue("Erase all logs on the vehicle?"), L.GetResourceValue("Yes"), L.GetResourceValue("No"));
            // Any result other than Yes cancels the erase.
            if (dialog.Result != DialogResult.Yes)
                return;
            controller.EraseAll();
            RefreshList();
        }

        /// <summary>
        /// LogList, with Fill docking, is added first, so it takes whatever space the top and
        /// bottom controls added after it leave. DownloadProgress is added last, so it sits at the
        /// very bottom, below StatusLabel.
        /// </summary>
        private void InitializeComponent()
        {
            LogList = new ListView { Name = "LogList", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = true, HideSelection = false };
            LogList.Columns.Add(L.GetResourceValue("Id"), 60);
            LogList.Columns.Add(L.GetResourceValue("Date"), 160);
            LogList.Columns.Add(L.GetResourceValue("Size (bytes)"), 120);

            BTN_Refresh = new DarkButton { Name = "BTN_Refresh", Text = L.GetResourceValue("Refresh"), AutoSize = true };
            BTN_Download = new DarkButton { Name = "BTN_Download", Text = L.GetResourceValue("Download"), AutoSize = true };
            BTN_EraseAll = new DarkButton { Name = "BTN_EraseAll", Text = L.GetResourceValue("Erase all"), AutoSize = true };
            BTN_Refresh.Click += (s, e) => RefreshList();
            BTN_Download.Click += BTN_Download_Click;
            BTN_EraseAll.Click += BTN_EraseAll_Click;
            var buttons = new FlowLayoutPanel { Name = "ButtonsPanel", Dock = DockStyle.Top, Height = 34 };
            buttons.Controls.AddRange(new Control[] { BTN_Refresh, BTN_Download, BTN_EraseAll });

            DownloadProgress = new ProgressBar { Name = "DownloadProgress", Dock = DockStyle.Bottom, Height = 20 };
            StatusLabel = new DarkLabel { Name = "StatusLabel", Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

            Controls.Add(LogList);
            Controls.Add(buttons);
            Controls.Add(StatusLabel);
            Controls.Add(DownloadProgress);
            DefaultDockArea = DarkDockArea.Document;
            DockText = L.GetResourceValue("Log download");
            Name = "LogDownload";
            Padding = new Padding(5);
            Size = new Size(600, 400);
        }
    }
}
