namespace Ignition
{
    /// <summary>
    /// Item codes of the master TDC writes: channel n is tADC_MASTER_TDC_0 + n.
    /// </summary>
    public enum RegADCTags
    {
        tADC_MASTER_TDC_0 = 312
    }
}
