/*
 * Starts the application. It installs logging handlers for unhandled exceptions, builds the main
 * form and runs it only when no other instance holds the named mutex or the temp-file lock;
 * otherwise it raises the running window by its title. Either check reporting an existing owner
 * sends control to the raise path. The user32 imports serve the window helpers in NativeMethods.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Drawing;
using log4net;

namespace Ignition
{
    static class Program
    {

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("USER32.DLL")]
        public static extern int ShowWindow(int hwnd, int cmdShow);

        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        public static class NativeMethods
        {
            private const UInt32 WM_CLOSE = 0x0010;

            /// <summary>
            /// Values are the Win32 SW_* show commands; MAXIMIZE and SHOWMAXIMIZED share 3.
            /// </summary>
            public enum ShowWindowOptions
            {
                FORCEMINIMIZE = 11,
                HIDE = 0,
                MAXIMIZE = 3,
                MINIMIZE = 6,
                RESTORE = 9,
                SHOW = 5,
                SHOWDEFAULT = 10,
                SHOWMAXIMIZED = 3,
                SHOWMINIMIZED = 2,
                SHOWMINNOACTIVE = 7,
                SHOWNA = 8,
                SHOWNOACTIVATE = 4,
                SHOWNORMAL = 1,
            }

            /// <summary>
            /// Finds a top-level window by exact title with any class. It returns false if none is
            /// found; otherwise it shows the window with SW_SHOWDEFAULT and asks for it to become
            /// the foreground window.
            /// </summary>
            public static bool BringWindowToFront(string windowTitle)
            {
                IntPtr windowHandle = FindWindow(null, windowTitle);
                if (windowHandle.Equals(IntPtr.Zero))
                {
                    // Window not found
                    return false;
                }
                ShowWindow((int)windowHandle, (int)ShowWindowOptions.SHOWDEFAULT);// SW_SHOWDEFAULT
                SetForegroundWindow(windowHandle);
                return true;
            }

            /// <summary>
            /// SendMessage is synchronous, so this returns after the target has processed WM_CLOSE;
            /// a missing window is a silent no-op.
            /// </summary>
            public static void CloseWindow(string windowTitle)
            {
                IntPtr windowHandle = FindWindow(null, windowTitle);
                if (windowHandle.Equals(IntPtr.Zero))
                {
                    return;
                }
                SendMessage(windowHandle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Attached before the main form is built, so an exception from its constructor also
            // reaches the AppDomain handler.
            AppDomain.CurrentDomain.UnhandledException +=
   new UnhandledExceptionEventHandler(GlobalUnhandledExceptionHandler);

            System.Windows.Forms.Application.ThreadException +=
                new System.Threading.ThreadExceptionEventHandler(GlobalThreadExceptionHandler);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool createdNew = true;

            // The form is built before the instance check, so a second instance constructs a
            // MainForm that it never runs.
            Form form = new MainForm();
            form.Size = new Size(200,200);
            form.FormBorderStyle = FormBorderStyle.Fixed3D;

            // The named mutex "Ignition" allows one instance per session. A second instance raises
            // the existing window by title, which only finds it if the main window's caption is
            // exactly "Ignition".
            // Under Mono a named mutex is seen by its own process only. A lock on a file in the
            // temp folder is seen by every process; named after the X display, it keeps one
            // instance per display as the mutex keeps one per Windows session.
            string lockFile = Path.Combine(Path.GetTempPath(), "Ignition" + Environment.GetEnvironmentVariable("DISPLAY") + ".lock");
            // FileShare.ReadWrite lets every instance open the file; exclusivity comes from
            // locking its first byte. Both the file and the mutex are disposed when Main ends,
            // after Application.Run returns.
            using (FileStream instanceLock = new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            using (Mutex mutex = new Mutex(true, "Ignition", out createdNew))
            {
                try
                {
                    instanceLock.Lock(0, 1);
                }
                catch (IOException)
                {
                    // Lock throws IOException when another process holds the byte, which overrides
                    // createdNew.
                    createdNew = false;
                }
                if (createdNew)
                {
                    Application.Run(form);
                }
                else
                {
                    NativeMethods.BringWindowToFront("Ignition");
                }
            }
        }

        /// <summary>
        /// Flips the sender's form between Fixed3D and Sizable.
        /// </summary>
        static void ToggleBorder(object sender, EventArgs e)
        {
            Form form = ((Control)sender).FindForm();
            form.FormBorderStyle = form.FormBorderStyle==FormBorderStyle.Fixed3D ? FormBorderStyle.Sizable : FormBorderStyle.Fixed3D;
        }

        /// <summary>
        /// Logs the message, the stack trace and the file and line of the calling frame, then
        /// throws an ArgumentException carrying that text. File and line come from debug symbols;
        /// without them the name is empty and the line is 0.
        /// </summary>
        private static void GlobalUnhandledExceptionHandler(object sender,
UnhandledExceptionEventArgs e)
        {
            Exception ex = null;

            ex = (Exception)e.ExceptionObject;

            var frame = new StackFrame(1, true);
            var line = frame.GetFileLineNumber();
            string location = Path.GetFileName(frame.GetFileName()) + ", Line: " + line.ToString() + ">>";

            string strLog = ex.Message + "\n" + ex.StackTrace + "\n" + location;
            LogManager.GetLogger(typeof(Program)).Error(strLog);
            throw new ArgumentException(strLog);
        }

        private static void GlobalUnhandledExceptionHandler(object sender, ObjectDisposedException e)
        {
            var frame = new StackFrame(1, true);
            var line = frame.GetFileLineNumber();
            string location = Path.GetFileName(frame.GetFileName()) + ", Line: " + line.ToString() + ">>";

            string strLog = e.Message + "\n" + e.StackTrace + "\n" + location;
            LogManager.GetLogger(typeof(Program)).Error(strLog);
        }

        /// <summary>
        /// Logs UI-thread exceptions in the same format and returns, so the message loop keeps
        /// running.
        /// </summary>
        private static void GlobalThreadExceptionHandler(object sender,
System.Threading.ThreadExceptionEventArgs e)
        {
            Exception ex = null;

            ex = e.Exception;

            var frame = new StackFrame(1, true);
            var line = frame.GetFileLineNumber();
            string location = Path.GetFileName(frame.GetFileName()) + ", Line: " + line.ToString() + ">>";

            string strLog = ex.Message + "\n" + ex.StackTrace + "\n" + location;
            LogManager.GetLogger(typeof(Program)).Error(strLog);
        }
    }
}
