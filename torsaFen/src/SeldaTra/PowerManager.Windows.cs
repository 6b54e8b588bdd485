/*
 * The laptop's power plans through Windows' powercfg, and its battery state through Windows Forms.
 * Where powercfg cannot run (another system), there are no plans and the current plan is null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    public class PowerManager : IPowerManager
    {
        private static readonly Regex SchemeLine = new Regex(@"([0-9a-fA-F]{8}-[0-9a-fA-F-]{27})\s+\((.*)\)");

        public List<PowerPlan> GetPlans()
        {
            var plans = new List<PowerPlan>();
            foreach (Match m in SchemeLine.Matches(Powercfg("/list")))
                plans.Add(new PowerPlan(m.Groups[2].Value, new Guid(m.Groups[1].Value)));
            return plans;
        }

        public PowerPlan GetCurrentPlan()
        {
            Match m = SchemeLine.Match(Powercfg("/getactivescheme"));
            return m.Success ? new PowerPlan(m.Groups[2].Value, new Guid(m.Groups[1].Value)) : null;
        }

        public void SetActive(PowerPlan plan) => Powercfg("/setactive " + plan.guid);

        public bool IsCharging() => SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Online;

        /// <summary>Battery charge in percent.</summary>
        public int GetChargeValue() => (int)Math.Round(SystemInformation.PowerStatus.BatteryLifePercent * 100);

        public void OpenControlPanel()
        {
            try { Process.Start("control.exe", "powercfg.cpl"); }
            catch (Exception ex) { MainView.log.Warning("PowerManager: the power options cannot be opened.", ex); }
        }

        private static string Powercfg(string arguments)
        {
            try
            {
                var info = new ProcessStartInfo("powercfg", arguments) { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
                using (Process p = Process.Start(info))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return output;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
