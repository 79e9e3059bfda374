/*
 * Runs a delegate on the thread that owns an ISynchronizeInvoke target, or calls it directly when
 * already on that thread.
 */
using System;
using System.ComponentModel;

namespace Ignition
{
    public static class ExtensionMethod
    {
        public static TResult SafeInvoke<T, TResult>(this T isi, Func<T, TResult> call)
            where T : ISynchronizeInvoke
        {
            if (isi.InvokeRequired)
            {
                // EndInvoke right after BeginInvoke blocks until the call finishes, so the result
                // comes back synchronously. The Action overload does not wait.
                IAsyncResult result = isi.BeginInvoke(call, new object[] { isi });
                object endResult = isi.EndInvoke(result);
                return (TResult)endResult;
            }
            else
                return call(isi);
        }

        public static void SafeInvoke<T>(this T isi, Action<T> call)
            where T : ISynchronizeInvoke
        {
            if (isi.InvokeRequired)
            {
                isi.BeginInvoke(call, new object[] { isi });
            }
            else
                call(isi);
        }
    }
}
