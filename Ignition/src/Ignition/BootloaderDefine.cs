namespace Ignition
{
    public enum T_COMMANDS
    {
        READ_BOOT_INFO = 0x01,
        ERASE_FLASH = 0x02,
        PROGRAM_FLASH = 0x03,
        READ_CRC = 0x04,
        JMP_TO_APP = 0x05

    }
    public enum T_PORTTYPE
    {
        USB = 0,
        COM = 1,
        ETH = 2
    }
    static class DefineConstants

    {
        public const int WINVER = 0x0510;		// Change this to the appropriate value to target other versions of Windows.
        public const int _WIN32_WINNT = 0x0400;
        public const int _WIN32_WINDOWS = 0x0410; // 98 or higher
        public const int _WIN32_IE = 0x0400;    // IE 4.0 or higher
        /// <summary>
        /// Attempt markers telling a first send from a retry.
        /// </summary>
        public const int FIRST_TRY = 0;
        public const int RE_TRY = 1;

        /// <summary>
        /// Frame bytes: SOH starts a frame, EOT ends it, and DLE escapes a data byte that equals
        /// one of the three.
        /// </summary>
        public const int SOH = 0x01;
        public const int EOT = 0x04;
        public const int DLE = 0x10;
    }
}
