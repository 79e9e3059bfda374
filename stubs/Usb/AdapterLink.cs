// Stand-in helper shared by the USBClass and FTDI stand-ins: the device stand-in's USB serial
// adapter (FTDI FT-X, VID 0403 / PID 6015, serial IGN00001) counts as plugged in while its udev
// by-id link exists and points at an existing port. Its COM port is the link target, made absolute.
namespace Ignition.Stubs
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    internal static class AdapterLink
    {
        public const uint VendorID = 0x0403;
        public const uint ProductID = 0x6015;
        public const string SerialNumber = "IGN00001";
        public const string Description = "FT230X Basic UART";

        private const string ById = "/dev/serial/by-id/usb-FTDI_FT230X_Basic_UART_IGN00001-if00-port0";

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buf, int bufsiz);

        [DllImport("libc", SetLastError = true)]
        private static extern int access(string path, int mode);

        /// <summary>
        /// The adapter's port (e.g. /dev/ttyUSB9), or null while the adapter is absent.
        /// </summary>
        public static string PortName()
        {
            // access() follows the link (Mono's File.Exists does not), so a dangling link counts
            // as absent.
            if (access(ById, 0) != 0)
            {
                return null;
            }
            byte[] buf = new byte[1024];
            int n = readlink(ById, buf, buf.Length);
            if (n <= 0)
            {
                return null;
            }
            string target = Encoding.UTF8.GetString(buf, 0, n);
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ById), target));
        }
    }
}
