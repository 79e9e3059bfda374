namespace Ignition
{
    /// <summary>
    /// Holding registers of the coil and misfiring settings. The misfiring criteria table starts
    /// at MisFireTV: three registers (time, voltage, relation) per row.
    /// </summary>
    public enum Commands
    {
        MaxCoilCurrent = 41007,
        MisFireTime = 42100,
        MisFireCount = 42101,
        MisFireTV = 42110
    }
}
