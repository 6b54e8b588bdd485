// Stand-in for the support library's progress-dialog contract: a dialog that runs DoWork on a
// background thread while it shows the status text the work reports.
using System;

namespace Utilities
{
    public delegate void DoWorkEventHandler(IProgressReporterDialog sender);

    public interface IProgressReporterDialog : IDisposable
    {
        event DoWorkEventHandler DoWork;
        void UpdateStatus(string status);
        void RunBackgroundOperation();
    }

    public class ProgressWorkerEventArgs : EventArgs
    {
        public string[] Arguments { get; set; }
    }
}
