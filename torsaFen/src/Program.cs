using System;
using System.Linq;
using System.Windows.Forms;
using torsaFen.Forms.Dialogs;

namespace torsaFen
{
    static class Program
    {
        /// <summary>
        /// Shows the splash screen, which opens MainView. "--module_manager" (given by
        /// MainView.RestartApp) opens the module manager as well; every argument is passed on to
        /// MainView, which handles a .uav file and "--connect PORT".
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool startModuleManager = args.Contains("--module_manager");
            Application.Run(new SplashScreenEx(startModuleManager, args));
        }
    }
}
