namespace Ignition
{
    public static class Modbus
    {
        /// <summary>
        /// Modbus function codes.
        /// </summary>
        public enum AccessCode
        {
            ADU_WR_HREG = 6
        }
    }
}
