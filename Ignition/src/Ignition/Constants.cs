namespace Ignition
{
    public static class Constants
    {
        /// <summary>
        /// Modbus function code 6, write single register.
        /// </summary>
        public const byte MBPUG_WriteSingleRegister = 6;
    }
}
