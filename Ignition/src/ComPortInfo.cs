using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;

/// <summary>
/// A serial port of this machine with the identity the system gives its adapter. On Linux the
/// identity is the udev link under /dev/serial/by-id that leads to the same device, for example
/// usb-FTDI_FT230X_Basic_UART_IGN00001-if00-port0; it carries the adapter's maker. Ports without
/// such a link (and Windows COM names) have an empty Description and DeviceID.
/// </summary>
public class ComPortInfo
{
    private const string ByIdFolder = "/dev/serial/by-id";

    public string Name { get; set; }
    public string Description { get; set; }
    public string DeviceID { get; set; }

    public static List<ComPortInfo> GetComPortsInfo()
    {
        List<ComPortInfo> ports = new List<ComPortInfo>();
        foreach (string portName in SerialPort.GetPortNames())
        {
            ComPortInfo info = new ComPortInfo();
            info.Name = portName;
            info.Description = "";
            info.DeviceID = "";
            string byIdName = FindByIdName(portName);
            if (byIdName != null)
            {
                info.DeviceID = byIdName;
                info.Description = DescriptionOf(byIdName);
            }
            ports.Add(info);
        }
        return ports;
    }

    /// <summary>
    /// The name of the by-id link that resolves to the same device as portName, or null.
    /// </summary>
    private static string FindByIdName(string portName)
    {
        if (Path.DirectorySeparatorChar != '/' || !Directory.Exists(ByIdFolder))
        {
            return null;
        }
        string device = RealPath(portName);
        if (device == null)
        {
            return null;
        }
        foreach (string link in Directory.GetFileSystemEntries(ByIdFolder))
        {
            if (device.Equals(RealPath(link)))
            {
                return Path.GetFileName(link);
            }
        }
        return null;
    }

    /// <summary>
    /// "usb-FTDI_FT230X_Basic_UART_IGN00001-if00-port0" gives "FTDI FT230X Basic UART IGN00001".
    /// </summary>
    private static string DescriptionOf(string byIdName)
    {
        string text = byIdName;
        int dash = text.IndexOf('-');
        if (dash >= 0)
        {
            text = text.Substring(dash + 1);
        }
        int usbInterface = text.LastIndexOf("-if", StringComparison.Ordinal);
        if (usbInterface > 0)
        {
            text = text.Substring(0, usbInterface);
        }
        return text.Replace('_', ' ');
    }

    [DllImport("libc", EntryPoint = "realpath")]
    private static extern IntPtr realpath(string path, IntPtr resolvedPath);

    [DllImport("libc", EntryPoint = "free")]
    private static extern void free(IntPtr ptr);

    /// <summary>
    /// The path with every symbolic link resolved, or null when it leads nowhere.
    /// </summary>
    private static string RealPath(string path)
    {
        IntPtr resolved = realpath(path, IntPtr.Zero);
        if (resolved == IntPtr.Zero)
        {
            return null;
        }
        string result = Marshal.PtrToStringAnsi(resolved);
        free(resolved);
        return result;
    }
}
