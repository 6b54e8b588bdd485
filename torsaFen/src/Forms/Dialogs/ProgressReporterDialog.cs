using DarkUI.Controls;
using DarkUI.Forms;
using torsaFen.Properties;
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Utilities;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using Timer = System.Windows.Forms.Timer;
using DoWorkEventHandler = Utilities.DoWorkEventHandler;

namespace torsaFen.Forms.Dialogs
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [GeneratedCode("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "3.0.0.0")]
    [DebuggerNonUserCode]
    public class ProgressReporterDialog : DarkForm, IProgressReporterDialog
    {
        #region private variable

        /// <summary>
        /// Status External for access
        /// </summary>
        internal string _status = "";

        /// <summary>
        /// locker
        /// </summary>
        internal object locker = new object();

        /// <summary>
        /// UI Update
        /// </summary>
        private Timer UpdateTimer;

        /// <summary>
        /// Background thread
        /// </summary>
        private Thread BGThread;

        /// <summary>
        /// internal start time
        /// </summary>
        private DateTime startTime;

        private IContainer components;
        private DarkLabel ProgressMessage;
        private PictureBox ProgressLoop;
        private Panel panel1;
        private Panel panel2;
        private DarkButton BTN_Cancel;

        private static ResourceManager _resourceManager;
        private static object _internalSyncObject;
        private static CultureInfo _resourceCulture;

        #endregion private variable

        #region public Property

        /// <summary>
        /// provides access to the doWorkParams for the exthook
        /// </summary>
        public ProgressWorkerEventArgs doWorkArgs { get; set; }

        /// <summary>
        /// number of seconds after start before we timeout and abort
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
        public ProgressReporterDialog(bool cancelable = false)
        {
            InitializeComponent();

            TimeoutSeconds = 0;

            BTN_Cancel.Enabled = cancelable;
            BTN_Cancel.Click += BTN_Cancel_Click;

            doWorkArgs = new ProgressWorkerEventArgs();
        }

        private void BTN_Cancel_Click(object sender, EventArgs e)
        {
            BGThread?.Abort();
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

        /// <summary>
        /// This is the main method to use this dialog, it starts everything up
        /// </summary>
        public void RunBackgroundOperation()
        {
            Shown += (s, e) => ThreadPool.QueueUserWorkItem(RunBackgroundOperation);

            ShowDialog();
        }

        private void RunBackgroundOperation(object o)
        {
            startTime = DateTime.Now;
            BGThread = Thread.CurrentThread;
            try
            {
                DoWork?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.WriteLine("doWork failed");
                MainView.log.Error("ProgressReported Dialog: dowork failed", e);
            }

            BGThread = null;
            CloseDialog();
        }

        #endregion

        // New methods for form access from background thread
        void CloseDialog()
        {
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)(() =>
                {
                    UpdateTimer.Stop();
                    Close();
                }));
            }
        }

        private void onTimerUpdate(object sender, EventArgs e)
        {
            if (Disposing || IsDisposed)
                return;

            lock (locker)
            {
                ProgressMessage.Text = _status;
            }

            if (TimeoutSeconds == 0)
                return;
            if (DateTime.Now > startTime.AddSeconds(TimeoutSeconds))
            {
                if (BGThread is { IsAlive: true })
                {
                    try
                    {
                        BGThread.Abort();
                        BeginInvoke((MethodInvoker)Close);
                    }
                    catch (Exception ex)
                    {
                        MainView.log.Error("ProgressReported Dialog: onTimerUpdate failed", ex);
                    }
                }
            }
        }

        private void ProgressReporterDialogLoad(object sender, EventArgs e)
        {
            Focus();
        }

        private void InitializeComponent()
        {
            components = new Container();
            UpdateTimer = new Timer(components);
            ProgressMessage = new DarkLabel();
            ProgressLoop = new PictureBox();
            panel1 = new Panel();
            panel2 = new Panel();
            BTN_Cancel = new DarkButton();
            ((ISupportInitialize)ProgressLoop).BeginInit();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();

            UpdateTimer.Enabled = true;
            UpdateTimer.Interval = 50;
            UpdateTimer.Tick += onTimerUpdate;

            ProgressMessage.Dock = DockStyle.Bottom;
            ProgressMessage.Font = new Font("Microsoft Sans Serif", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ProgressMessage.ForeColor = Color.FromArgb(220, 220, 220);
            ProgressMessage.Location = new Point(0, 35);
            ProgressMessage.Name = "ProgressMessage";
            ProgressMessage.Size = new Size(400, 30);
            ProgressMessage.TabIndex = 3;
            ProgressMessage.Text = "Status";
            ProgressMessage.TextAlign = ContentAlignment.MiddleCenter;

            ProgressLoop.BackgroundImageLayout = ImageLayout.Stretch;
            ProgressLoop.Image = Resources.idle_circle;
            ProgressLoop.Location = new Point(188, 7);
            ProgressLoop.Name = "ProgressLoop";
            ProgressLoop.Size = new Size(25, 25);
            ProgressLoop.SizeMode = PictureBoxSizeMode.StretchImage;
            ProgressLoop.TabIndex = 4;
            ProgressLoop.TabStop = false;

            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ProgressLoop);
            panel1.Controls.Add(ProgressMessage);
            panel1.Controls.Add(panel2);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(2, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(402, 100);
            panel1.TabIndex = 5;

            panel2.Controls.Add(BTN_Cancel);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new Point(0, 65);
            panel2.Name = "panel2";
            panel2.Padding = new Padding(1);
            panel2.Size = new Size(400, 33);
            panel2.TabIndex = 5;

            BTN_Cancel.Location = new Point(160, 5);
            BTN_Cancel.Name = "BTN_Cancel";
            BTN_Cancel.Padding = new Padding(5);
            BTN_Cancel.Size = new Size(82, 24);
            BTN_Cancel.TabIndex = 0;
            BTN_Cancel.Text = "Cancel";

            ClientSize = new Size(406, 104);
            ControlBox = false;
            Controls.Add(panel1);
            FlatBorder = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = "ProgressReporterDialog";
            Padding = new Padding(2);
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Load += ProgressReporterDialogLoad;
            ((ISupportInitialize)ProgressLoop).EndInit();
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        #region Resources

        public static object InternalSyncObject
        {
            get
            {
                if (_internalSyncObject == null)
                    Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                return _internalSyncObject;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    Monitor.Enter(InternalSyncObject);
                    try
                    {
                        if (_resourceManager == null)
                            Interlocked.Exchange(ref _resourceManager, new ResourceManager("torsaFen.Forms.ProgressReporterDialogue", typeof(ProgressReporterDialog).Assembly));
                    }
                    finally
                    {
                        Monitor.Exit(InternalSyncObject);
                    }
                }
                return _resourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return _resourceCulture; }
            set { _resourceCulture = value; }
        }

        public static Point timer1_TrayLocation
        {
            get { return (Point)ResourceManager.GetObject("timer1.TrayLocation", _resourceCulture); }
        }

        public class ResourceNames
        {
            public const string timer1_TrayLocation = "timer1.TrayLocation";
        }

        #endregion
    }
}
