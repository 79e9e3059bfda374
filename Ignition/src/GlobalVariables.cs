using System;

public static class GlobalMembersHex
{
	// sizes for virtual flash and memory
	public const int KB = 1024;
	/// <summary>
	/// MB equals KB * KB, so VirtualFlash spans 5 * 1048576 = 5242880 bytes.
	/// </summary>
	public const int MB = 1048576;
	
	// some specific memory boundaries
	public const uint BOOT_SECTOR_BEGIN = 0x9FC00000; // Boot address MCU without translating
    public const uint APPLICATION_START = 0x9D000000; // Application start address MCU without translating
	
	// integer flags for record type
	public const int DATA_RECORD = 0;
	public const int END_OF_FILE_RECORD = 1;
	public const int EXT_SEG_ADRS_RECORD = 2;
	public const int EXT_LIN_ADRS_RECORD = 4;
	
	// used for the virtual flash
	internal static byte[] VirtualFlash = new byte[5 * MB];
	
	// ascii char string
	internal static string Ascii = new string('\0', 1000);
}
public class T_HEX_RECORD
{
	public byte RecDataLen;
    public UInt32 Address;
    public UInt32 MaxAddress;
    public UInt32 MinAddress;
	/// <summary>
	/// The record type constants in GlobalMembersHex also define 2 and 4, besides 0 and 1.
	/// </summary>
	public byte RecType; // this specifies if this is a data record or an end record will be 0 or 1
	public byte[] Data = null;
	public byte CheckSum;
	public UInt32 ExtSegAddress;
	public UInt32 ExtLinAddress;
}
