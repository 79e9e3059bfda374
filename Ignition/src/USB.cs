using System.Management;

/// <summary>
/// Reads the USB controller and device out of a WMI Win32_USBControllerDevice event.
/// </summary>
public static class USB
{
    /// <summary>
    /// One entry for a Win32_USBControllerDevice event, none for any other. Antecedent and
    /// Dependent hold the device ids from the WMI references, for example
    /// USB\\VID_0403&amp;PID_6015\\IGN00001.
    /// </summary>
    public static USBControllerDevice[] WhoUSBControllerDevice(EventArrivedEventArgs e)
    {
        ManagementBaseObject target = e.NewEvent["TargetInstance"] as ManagementBaseObject;
        if (target == null || target.ClassPath.ClassName != "Win32_USBControllerDevice")
        {
            return new USBControllerDevice[0];
        }
        USBControllerDevice device;
        device.Antecedent = DeviceIdOf(target["Antecedent"] as string);
        device.Dependent = DeviceIdOf(target["Dependent"] as string);
        return new USBControllerDevice[] { device };
    }

    /// <summary>
    /// \\PC\root\cimv2:Win32_PnPEntity.DeviceID="USB\\VID_0403&amp;PID_6015\\IGN00001" gives
    /// USB\\VID_0403&amp;PID_6015\\IGN00001.
    /// </summary>
    private static string DeviceIdOf(string reference)
    {
        return reference.Substring(reference.IndexOf('=') + 1).Replace("\"", string.Empty);
    }
}
