/*
 * Shows a borderless splash image. Once it is visible, a one-shot 100 ms Windows Forms timer
 * creates and shows MainView with the stored start-up options. The splash then hides itself rather
 * than closing.
 */
using torsaFen.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.Dialogs
{
    public class SplashScreenEx : Form
    {
        private Timer SplashTimer;

        private bool doStartModuleManager;
        private string[] StartupArgs;

        private PictureBox pictureBox1;
        private System.ComponentModel.IContainer components = null;

        public SplashScreenEx(bool startModuleManager = false, string[] args = null)
        {
            doStartModuleManager = startModuleManager;
            if (args != null)
            {
                // Copies the arguments, so later changes to the caller's array do not reach
                // MainView. With null, StartupArgs stays null.
                StartupArgs = new string[args.Length];
                Array.Copy(args, StartupArgs, args.Length);
            }

            InitializeComponent();
        }

        private void SplashScreen_Shown(object sender, EventArgs e)
        {
            SplashTimer = new Timer { Interval = 100 };
            SplashTimer.Start();
            SplashTimer.Tick += SplashTimerTick;
        }

        private void SplashTimerTick(object sender, EventArgs e)
        {
            // Stopping first makes the tick run once. The wait after Shown lets the splash appear
            // before MainView is built on the UI thread.
            SplashTimer.Stop();

            var view = new MainView(doStartModuleManager, false, StartupArgs);
            view.Show();
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();

            pictureBox1.BackgroundImage = Resources.GD_splash;
            pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.InitialImage = null;
            pictureBox1.Location = new Point(0, 0);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(603, 292);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(603, 292);
            Controls.Add(pictureBox1);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SplashScreenEx";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SplashScreen";
            Shown += SplashScreen_Shown;
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
