// Stand-in for the DarkUI library: the application-wide scroll message filter. It passes every message on.
using System.Windows.Forms;

namespace DarkUI.Win32
{
    public class ControlScrollFilter : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            return false;
        }
    }
}
