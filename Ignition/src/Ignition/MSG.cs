namespace Ignition
{
    public static class MSG
    {
        /// <summary>
        /// Modbus function code 6, write single register.
        /// </summary>
        public const byte WRITE_SINGLE_REG = 6;
    }
}
