namespace Ignition
{
    /// <summary>
    /// Modbus function code used to write a register block.
    /// </summary>
    public enum RegAddrBase
    {
        BlkADC = 6
    }
}
