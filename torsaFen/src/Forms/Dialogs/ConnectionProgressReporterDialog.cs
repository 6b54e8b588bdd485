/*
 * Runs caller-supplied work on a thread-pool thread while a modal window shows a status line, a
 * timeout countdown and a growing log of check results. The work reports through UpdateStatus and
 * UpdateStatusList, which only store values. A one-second System.Timers timer copies them onto the
 * controls through BeginInvoke and Invoke. When the work ends or the timeout passes, the window
 * closes. If any entry was reported as FAIL, it stays open showing the log.
 */
using DarkUI.Controls;
using DarkUI.Forms;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Utilities;
using Timer = System.Timers.Timer;

namespace torsaFen.Forms.Dialogs
{
    public class ConnectionProgressReporterDialog : DarkForm, IProgressReporterDialog
    {
        #region private variable

        /// <summary>
        /// Status External for access
        /// </summary>
        internal string _status = "";

        /// <summary>
        /// locker object for status update
        /// </summary>
        internal object locker = new object();

        /// <summary>
        /// UI Update Timer
        /// </summary>
        private Timer StatusUpdateTimer;

        /// <summary>
        /// Collects every non-empty line passed to UpdateStatusList. Each tick copies the whole
        /// text into StatusLogBox.
        /// </summary>
        private StringBuilder StatusLog;
        /// <summary>
        /// Set by the first FAIL and never cleared. It stops the refresh timer and keeps both the
        /// end of work and the timeout from closing the window.
        /// </summary>
        private bool failedCases = false;

        /// <summary>
        /// Set when a close is requested; Shown closes the window if it was requested before the
        /// handle existed.
        /// </summary>
        private volatile bool closeRequested = false;

        /// <summary>
        /// internal start time
        /// </summary>
        private DateTime startTime;

        private DarkLabel ProgressMessage;
        private Panel MainPanel;
        private Panel BottomPanel;
        private DarkButton BTN_Cancel;
        private DarkTextBox StatusLogBox;

        public enum ProgressStatus : int
        {
            OK = 0,
            FAIL,
            PENDING
        }

        #endregion private variable

        #region public Property

        /// <summary>
        /// provides access to the doWorkparams for the exthook
        /// </summary>
        public ProgressWorkerEventArgs doWorkArgs { get; set; }

        /// <summary>
        /// number of seconds after start before we timeout and close
        /// </summary>
        public int TimeoutSeconds { get; set; }

        #endregion

        #region public Event

        /// <summary>
        /// The main doWork function
        /// </summary>
        public event DoWorkEventHandler DoWork;

        /// <summary>
        /// Indicates if the process was aborted
        /// </summary>
        public event EventHandler Aborted;

        #endregion Events

        #region Form Events

        /// <summary>
        /// Form Constructor, setups UI
        /// </summary>
        public ConnectionProgressReporterDialog(bool cancelable = false)
        {
            InitializeComponent();
            Load += (s, e) => Focus();
            Shown += (s, e) => { if (closeRequested) CloseDialog(); };
            // Zero disables the timeout. The countdown suffix is then never shown, and each tick
            // returns before the timeout check.
            TimeoutSeconds = 0;
            BTN_Cancel.Enabled = cancelable;
            BTN_Cancel.Click += BTN_Cancel_Click;
            doWorkArgs = new ProgressWorkerEventArgs();

            StatusLog = new StringBuilder();
            // Created stopped. RunBackgroundOperation starts it on the worker thread after setting
            // startTime. Elapsed fires on a pool thread, which is why the tick marshals to the UI.
            StatusUpdateTimer = new Timer { Interval = 1000, Enabled = false };
            StatusUpdateTimer.Elapsed += StatusUpdateTimer_Elapsed;
        }

        private void BTN_Cancel_Click(object sender, EventArgs e)
        {
            // Closes the window and raises Aborted, but the worker running DoWork is not stopped.
            CloseDialog();
            Aborted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region IProgressReporterDialog Members

        /// <summary>
        /// This will provide users with Update status access
        /// </summary>
        /// <param name="status">write a message when calling this to update the UI</param>
        public void UpdateStatus(string status)
        {
            lock (locker)
                _status = status;
        }

        public void UpdateStatusList(string statusText, ProgressStatus status)
        {
            // Only FAIL has an effect beyond logging; OK and PENDING just add the line.
            if (status == ProgressStatus.FAIL)
                failedCases = true;
            if (statusText.Length > 0)
                lock (StatusLog)
                    StatusLog.AppendLine(statusText);
        }

        private void StatusUpdateTimer_Elapsed(object sender, EventArgs e)
        {
            if (Disposing || IsDisposed)
                return;
            lock (locker)
            {
                if (this is { IsHandleCreated: true })
                {
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        // Example: TimeoutSeconds 10, started 3.4 s ago, gives 6.6, truncated to
                        // 6, and the label reads the status followed by " 6". After the deadline
                        // the value goes negative and is clamped to 0, which hides the number.
                        int secondsRemaining = (int)(startTime.AddSeconds(TimeoutSeconds) - DateTime.Now).TotalSeconds;
                        if (secondsRemaining < 0)
                            secondsRemaining = 0;

                        ProgressMessage.Text = _status;
                        if (secondsRemaining != 0)
                            ProgressMessage.Text += $@" {secondsRemaining}";
                    }));
                    // Invoke blocks this timer thread until the UI has copied the log. Any
                    // exception from it, such as the form going away meanwhile, is ignored so the
                    // tick can continue.
                    try
                    {
                        Invoke((MethodInvoker)(() =>
                        {
                            lock (StatusLog)
                                StatusLogBox.Text = StatusLog.ToString();
                            StatusLogBox.Invalidate();
                        }));
                    }
                    catch
                    {
                    }

                    // After a failure the log is shown once more and refreshing stops, freezing
                    // the status line and countdown.
                    if (failedCases)
                        StatusUpdateTimer.Stop();
                }
            }

            if (TimeoutSeconds == 0)
                return;
            // Example: with TimeoutSeconds 30, the first tick after start plus 30 s posts a close.
            // failedCases is checked again on the UI thread, so a failure reported in between
            // still keeps the window open.
            if (DateTime.Now > startTime.AddSeconds(TimeoutSeconds))
            {
                try
                {
                    if (this is { IsHandleCreated: true })
                        BeginInvoke((MethodInvoker)(() =>
                        {
                            if (!failedCases)
                            {
                                StatusUpdateTimer.Stop();
                                Close();
                            }
                        }));
                }
                catch (Exception ex)
                {
                    MainView.log.Error("ProgressReported Dialog: onTimerUpdate failed", ex);
                }
            }
        }

        /// <summary>
        /// This is the main method to use this dialog, it starts everything up
        /// </summary>
        public void RunBackgroundOperation()
        {
            // The work is queued first because ShowDialog blocks this thread until the window
            // closes.
            ThreadPool.QueueUserWorkItem(RunBackgroundOperation);

            ShowDialog();
        }

        private void RunBackgroundOperation(object o)
        {
            startTime = DateTime.Now;
            StatusUpdateTimer.Start();
            try
            {
                DoWork?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.WriteLine("doWork failed");
                MainView.log.Error("ProgressReported Dialog: dowork failed", e);
            }

            // After a failure the window is left open so the log stays readable.
            if (!failedCases)
                CloseDialog();
        }

        #endregion

        // New methods for form access from background thread
        void CloseDialog()
        {
            // BeginInvoke needs a created window handle; without one, Shown closes the window
            // later. The timer stop and the close then run on the UI thread.
            closeRequested = true;
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)(() =>
                {
                    StatusUpdateTimer.Stop();
                    Close();
                }));
        }

        private void InitializeComponent()
        {
            ProgressMessage = new DarkLabel();
            MainPanel = new Panel();
            StatusLogBox = new DarkTextBox();
            BottomPanel = new Panel();
            BTN_Cancel = new DarkButton();
            MainPanel.SuspendLayout();
            BottomPanel.SuspendLayout();
            SuspendLayout();

            ProgressMessage.Dock = DockStyle.Top;
            ProgressMessage.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ProgressMessage.ForeColor = Color.FromArgb(220, 220, 220);
            ProgressMessage.Location = new Point(10, 0);
            ProgressMessage.Name = "ProgressMessage";
            ProgressMessage.Size = new Size(453, 32);
            ProgressMessage.TabIndex = 3;
            ProgressMessage.Text = "Status";
            ProgressMessage.TextAlign = ContentAlignment.MiddleCenter;

            MainPanel.BorderStyle = BorderStyle.FixedSingle;
            MainPanel.Controls.Add(StatusLogBox);
            MainPanel.Controls.Add(ProgressMessage);
            MainPanel.Controls.Add(BottomPanel);
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.Location = new Point(2, 2);
            MainPanel.Name = "MainPanel";
            MainPanel.Padding = new Padding(10, 0, 10, 0);
            MainPanel.Size = new Size(475, 177);
            MainPanel.TabIndex = 5;

            StatusLogBox.BackColor = Color.FromArgb(69, 73, 74);
            StatusLogBox.BorderStyle = BorderStyle.None;
            StatusLogBox.Dock = DockStyle.Fill;
            StatusLogBox.ForeColor = Color.FromArgb(220, 220, 220);
            StatusLogBox.Location = new Point(10, 32);
            StatusLogBox.Multiline = true;
            StatusLogBox.Name = "StatusLogBox";
            StatusLogBox.Size = new Size(453, 110);
            StatusLogBox.TabIndex = 6;

            BottomPanel.Controls.Add(BTN_Cancel);
            BottomPanel.Dock = DockStyle.Bottom;
            BottomPanel.Location = new Point(10, 142);
            BottomPanel.Name = "BottomPanel";
            BottomPanel.Padding = new Padding(1);
            BottomPanel.Size = new Size(453, 33);
            BottomPanel.TabIndex = 5;

            BTN_Cancel.Location = new Point(194, 6);
            BTN_Cancel.Name = "BTN_Cancel";
            BTN_Cancel.Padding = new Padding(5);
            BTN_Cancel.Size = new Size(82, 24);
            BTN_Cancel.TabIndex = 0;
            BTN_Cancel.Text = "Cancel";

            ClientSize = new Size(479, 181);
            ControlBox = false;
            Controls.Add(MainPanel);
            FlatBorder = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "ConnectionProgressReporterDialog";
            Padding = new Padding(2);
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            MainPanel.ResumeLayout(false);
            MainPanel.PerformLayout();
            BottomPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
