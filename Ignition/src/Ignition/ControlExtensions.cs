using System;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Helpers for running UI code on the thread that owns the control.
    /// </summary>
    static class ControlExtensions
    {
        /// <summary>
        /// 藉由 BeginInvoke 通知(改變) UI
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThread(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                // Queued without waiting, so the caller continues before the code runs.
                control.BeginInvoke(code);
                return;
            }
            code.Invoke();
        }

        /// <summary>
        /// 藉由 Invoke 通知(改變) UI
        /// </summary>
        /// <param name="control"></param>
        /// <param name="code"></param>
        public static void UIThreadInvoke(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                // Blocks until the UI thread has run the code, so its effects are visible on
                // return.
                control.Invoke(code);
                return;
            }
            code.Invoke();
        }
    }
}
