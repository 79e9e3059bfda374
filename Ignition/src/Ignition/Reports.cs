namespace Ignition
{
    /// <summary>
    /// Modbus function codes.
    /// </summary>
    public enum Reports
    {
        CmdWriteSingle = 6
    }
}
