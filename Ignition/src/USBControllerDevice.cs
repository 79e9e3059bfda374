/// <summary>
/// 从wmi中获取的到usb设备的结构体
/// </summary>
public struct USBControllerDevice
{
    public string Antecedent;
    public string Dependent;
}
