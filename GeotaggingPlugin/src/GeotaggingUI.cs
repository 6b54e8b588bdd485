/*
 * Geo tagging tool: the user picks a PX4 flight log (.ulg) and a folder of photos. The log's
 * successful camera_capture records (in log order) are paired with the folder's JPEG photos sorted
 * by file name: the n-th capture goes with the n-th photo, and extra captures or photos stay
 * unpaired. The pairs are listed, and "Write geotags" writes each photo's latitude, longitude and
 * altitude into that photo's EXIF GPS tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using ULogDecoder;

namespace GeotaggingPlugin
{
    public class GeotaggingUI : DarkDocument
    {
        /// <summary>Keeps the camera_capture records the decoder hands over.</summary>
        class CaptureLog : ULog
        {
            public readonly List<ULog_camera_capture> Captures = new List<ULog_camera_capture>();

            public override void StoreData(object data)
            {
                if (data is ULog_camera_capture)
                    Captures.Add((ULog_camera_capture)data);
            }
        }

        /// <summary>The log's camera_capture records whose capture succeeded (result 1), in log order.</summary>
        public static List<ULog_camera_capture> ReadCaptures(string logFile)
        {
            var log = new CaptureLog();
            log.FileOpen(logFile);
            return log.Captures.Where(c => c.result == 1).ToList();
        }

        /// <summary>The folder's .jpg/.jpeg files, sorted by file name (case ignored).</summary>
        public static List<string> ReadPhotos(string folder)
        {
            return Directory.GetFiles(folder)
                .Where(f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>The n-th photo with the n-th capture; the longer list's extra entries are left out.</summary>
        public static List<KeyValuePair<string, ULog_camera_capture>> Pair(List<string> photos, List<ULog_camera_capture> captures)
        {
            return photos.Zip(captures, (p, c) => new KeyValuePair<string, ULog_camera_capture>(p, c)).ToList();
        }

        /// <summary>Writes each capture's latitude, longitude and altitude into its photo's EXIF.</summary>
        public static void WriteTags(List<KeyValuePair<string, ULog_camera_capture>> pairs)
        {
            foreach (var p in pairs)
                using (var file = TagLib.File.Create(p.Key))
                {
                    file.GetTag(TagLib.TagTypes.TiffIFD, true);
                    var tag = (TagLib.Image.CombinedImageTag)file.Tag;
                    tag.Latitude = p.Value.lat;
                    tag.Longitude = p.Value.lon;
                    tag.Altitude = p.Value.alt;
                    file.Save();
                }
        }

        private readonly DarkLabel LB_Log = new DarkLabel { AutoSize = true, Text = "No flight log" };
        private readonly DarkLabel LB_Folder = new DarkLabel { AutoSize = true, Text = "No photo folder" };
        private readonly DarkListView LV_Pairs = new DarkListView { Dock = DockStyle.Fill };
        private readonly DarkButton BTN_Write = new DarkButton { Text = "Write geotags", AutoSize = true, Enabled = false };
        private string logFile, folder;
        private List<KeyValuePair<string, ULog_camera_capture>> pairs = new List<KeyValuePair<string, ULog_camera_capture>>();

        public GeotaggingUI()
        {
            DockText = "Geo tagging tool";
            var BTN_Log = new DarkButton { Text = "Flight log...", AutoSize = true };
            var BTN_Folder = new DarkButton { Text = "Photo folder...", AutoSize = true };
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { BTN_Log, LB_Log, BTN_Folder, LB_Folder, BTN_Write });
            Controls.Add(LV_Pairs);
            Controls.Add(top);

            BTN_Log.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Flight log (*.ulg)|*.ulg" })
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        logFile = dialog.FileName;
                        LB_Log.Text = Path.GetFileName(logFile);
                        LoadPairs();
                    }
            };
            BTN_Folder.Click += (s, e) =>
            {
                using (var dialog = new FolderBrowserDialog())
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        folder = dialog.SelectedPath;
                        LB_Folder.Text = folder;
                        LoadPairs();
                    }
            };
            BTN_Write.Click += (s, e) =>
            {
                try
                {
                    WriteTags(pairs);
                    DarkMessageBox.ShowInformation(pairs.Count + " positions written to the photos in " + folder, "Geo tagging tool");
                }
                catch (Exception ex)
                {
                    DarkMessageBox.ShowError(ex.Message, "Geo tagging tool");
                }
            };
        }

        /// <summary>Once both a log and a folder are chosen, reads them and lists the pairs.</summary>
        private void LoadPairs()
        {
            LV_Pairs.Items.Clear();
            pairs.Clear();
            BTN_Write.Enabled = false;
            if (logFile == null || folder == null)
                return;

            List<ULog_camera_capture> captures;
            List<string> photos;
            try
            {
                captures = ReadCaptures(logFile);
                photos = ReadPhotos(folder);
            }
            catch (Exception ex)
            {
                DarkMessageBox.ShowError(ex.Message, "Geo tagging tool");
                return;
            }

            if (captures.Count == 0)
            {
                DarkMessageBox.ShowWarning("The flight log holds no camera capture records.", "Geo tagging tool");
                return;
            }
            if (photos.Count == 0)
            {
                DarkMessageBox.ShowWarning("The folder holds no .jpg photos.", "Geo tagging tool");
                return;
            }
            if (captures.Count != photos.Count)
                DarkMessageBox.ShowWarning(string.Format("{0} captures and {1} photos: only the first {2} are paired.",
                    captures.Count, photos.Count, Math.Min(captures.Count, photos.Count)), "Geo tagging tool");

            pairs = Pair(photos, captures);
            foreach (var p in pairs)
                LV_Pairs.Items.Add(new DarkListItem(string.Format(CultureInfo.InvariantCulture, "{0}    {1:F7}, {2:F7}, {3:F1} m",
                    Path.GetFileName(p.Key), p.Value.lat, p.Value.lon, p.Value.alt)));
            BTN_Write.Enabled = true;
        }
    }
}
