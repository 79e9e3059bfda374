using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Ignition.HelperSupport
{
    /// <summary>
    /// user32/gdi32 calls for showing, hiding and measuring the main window.
    /// </summary>
    public static class WinAPI
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public enum eShowWindow
        {
            SW_HIDE = 0,
            SW_SHOWMAXIMIZED = 3,
            SW_RESTORE = 9
        }

        public enum DeviceCap
        {
            VERTRES = 10,
            LOGPIXELSY = 90,
            DESKTOPVERTRES = 117
        }

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(Point point);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
    }
}
