// Stand-in for the DarkUI library: a plain modal message box with an icon, a text and a row of buttons.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Controls;

namespace DarkUI.Forms
{
    public enum DarkDialogButton
    {
        Ok,
        Close,
        OkCancel,
        YesNo
    }

    public class DarkMessageBox : DarkForm
    {
        private DarkMessageBox(string text, string caption, Icon icon, DarkDialogButton buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            var picture = new PictureBox { Image = icon.ToBitmap(), Size = new Size(32, 32), Location = new Point(12, 12) };
            // Wrapped at 400 pixels and as tall as that takes (Mono gives an AutoSize label under MaximumSize one line only).
            var label = new DarkLabel { Text = text, Location = new Point(56, 12) };
            label.Size = TextRenderer.MeasureText(text, label.Font, new Size(400, 0), TextFormatFlags.WordBreak);
            Controls.Add(picture);
            Controls.Add(label);

            var row = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Location = new Point(12, 12 + System.Math.Max(32, label.Height) + 12),
                MinimumSize = new Size(System.Math.Max(label.Width + 44, 200), 0)
            };
            var list = new List<DarkButton>();
            foreach (var b in Buttons(buttons))
            {
                var button = new DarkButton { Text = b.Key, DialogResult = b.Value, Size = new Size(80, 26) };
                row.Controls.Add(button);
                list.Add(button);
            }
            Controls.Add(row);
            AcceptButton = list[list.Count - 1];
            CancelButton = list[0];
        }

        /// <summary>Button captions and results, the rightmost first.</summary>
        private static IEnumerable<KeyValuePair<string, DialogResult>> Buttons(DarkDialogButton buttons)
        {
            switch (buttons)
            {
                case DarkDialogButton.Close:
                    yield return new KeyValuePair<string, DialogResult>("Close", DialogResult.Cancel);
                    break;
                case DarkDialogButton.OkCancel:
                    yield return new KeyValuePair<string, DialogResult>("Cancel", DialogResult.Cancel);
                    yield return new KeyValuePair<string, DialogResult>("Ok", DialogResult.OK);
                    break;
                case DarkDialogButton.YesNo:
                    yield return new KeyValuePair<string, DialogResult>("No", DialogResult.No);
                    yield return new KeyValuePair<string, DialogResult>("Yes", DialogResult.Yes);
                    break;
                default:
                    yield return new KeyValuePair<string, DialogResult>("Ok", DialogResult.OK);
                    break;
            }
        }

        private static DialogResult Show(string text, string caption, Icon icon, DarkDialogButton buttons)
        {
            using (var box = new DarkMessageBox(text, caption, icon, buttons))
                return box.ShowDialog();
        }

        public static DialogResult ShowError(string text, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
        {
            return Show(text, caption, SystemIcons.Error, buttons);
        }

        public static DialogResult ShowWarning(string text, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
        {
            return Show(text, caption, SystemIcons.Warning, buttons);
        }

        public static DialogResult ShowInformation(string text, string caption, DarkDialogButton buttons = DarkDialogButton.Ok)
        {
            return Show(text, caption, SystemIcons.Information, buttons);
        }
    }
}
