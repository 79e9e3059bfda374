namespace Ignition
{
    /// <summary>
    /// Bootloader commands, the values of T_COMMANDS.
    /// </summary>
    public enum eCommands
    {
        GetHardwareVersion = (int)T_COMMANDS.READ_BOOT_INFO,
        Erasecommand = (int)T_COMMANDS.ERASE_FLASH,
        Programmcommand = (int)T_COMMANDS.PROGRAM_FLASH,
        Verifycommand = (int)T_COMMANDS.READ_CRC
    }
}
