using System;
using System.Drawing;
using System.Windows.Forms;

namespace GDLicenseEngine
{
    /// <summary>Shows the GUID a licence key is issued for, in a box it can be copied from.</summary>
    public class LicenseForm : Form
    {
        public LicenseForm(string guid)
        {
            Text = "Licence";
            ClientSize = new Size(360, 110);
            var label = new Label { Text = "GUID for licence activation:", Location = new Point(12, 12), AutoSize = true };
            var box = new TextBox { Text = guid, ReadOnly = true, Location = new Point(12, 36), Width = 336 };
            var close = new Button { Text = "Close", Location = new Point(273, 72), DialogResult = DialogResult.Cancel };
            close.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { label, box, close });
            CancelButton = close;
        }
    }
}
