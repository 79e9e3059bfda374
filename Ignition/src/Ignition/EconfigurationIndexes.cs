namespace Ignition.ConfigurationFileHandler
{
    /// <summary>
    /// Item codes of single-register writes; CommPort reports "... written." for most of them.
    /// </summary>
    public enum EconfigurationIndexes
    {
        NoCmdResetCount = 208,
        ncVoltageCurveLengthThreshold = 215,
        ncCurrentDeviationThreshold = 216,
        ncResetMarker = 218,
        ncModelIdRegister = 223,
        ncDeviceIdRegister = 224,
        incNoofTriggers = 259,
        incZeroDegrees = 301
    }
}
