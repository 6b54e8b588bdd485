/*
 * Extension helpers that run a delegate on the thread owning a control. All four behave alike
 * despite their two names. From another thread the delegate is queued with BeginInvoke and the
 * call returns without waiting. On the owning thread it runs at once, before the call returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace torsaFen.SeldaTra
{
    public static class ControlHelpers
    {
        /// <summary>
        /// The generic forms pass the control itself to the action.
        /// </summary>
        public static void InvokeIfRequired<T>(this T control, Action<T> action) where T : ISynchronizeInvoke
        {
            if (control.InvokeRequired)
                control.BeginInvoke((Action)(() => action(control)), null);
            else
            {
                action(control);
            }

        }
        public static void InvokeIfRequired(this ISynchronizeInvoke control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action, null);
            }
            else
            {
                action();
            }

        }

        public static void BeginInvokeIfRequired<T>(this T control, Action<T> action) where T : ISynchronizeInvoke
        {
            if (control.InvokeRequired)
                control.BeginInvoke((Action)(() => action(control)), null);
            else
            {
                action(control);
            }

        }
        public static void BeginInvokeIfRequired(this ISynchronizeInvoke control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action, null);
            }
            else
            {
                action();
            }

        }
    }

}
