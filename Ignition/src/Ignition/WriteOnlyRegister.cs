namespace Ignition
{
    /// <summary>
    /// A register the device accepts writes to but cannot read back; polling skips it.
    /// </summary>
    public class WriteOnlyRegister
    {
        public ushort Id { get; set; }

        public WriteOnlyRegister(ushort id)
        {
            Id = id;
        }
    }
}
