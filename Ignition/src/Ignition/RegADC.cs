namespace Ignition
{
    /// <summary>
    /// Master TDC registers: channel n is ADC_MASTER_TDC_0 + n.
    /// </summary>
    public enum RegADC
    {
        ADC_MASTER_TDC_0 = 45130
    }
}
