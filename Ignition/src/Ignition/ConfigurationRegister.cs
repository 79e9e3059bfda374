namespace Ignition
{
    /// <summary>
    /// One holding register of a saved or loaded configuration (.lef): register number, name and
    /// value.
    /// </summary>
    public class ConfigurationRegister
    {
        public ushort Id { get; set; }
        public string Name { get; set; }
        public short Value { get; set; }

        public ConfigurationRegister(ushort id, string name, short value)
        {
            Id = id;
            Name = name;
            Value = value;
        }
    }
}
