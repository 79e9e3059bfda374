using System;

namespace Ignition
{
    /// <summary>
    /// Modbus RTU helpers for CommPort. The CRC and the hex text come from CommPort's own
    /// GetCRC and ByteArrayToHexString.
    /// </summary>
    public static class ModbusUtility
    {
        /// <summary>
        /// CRC-16/MODBUS over all of data, returned as [low byte, high byte], the order it is
        /// sent in. For example 01 03 00 00 00 0A gives C5 CD.
        /// </summary>
        public static byte[] CalculateCrc(byte[] data)
        {
            // GetCRC leaves out the last two bytes of its message, the CRC slot of a frame, so
            // data goes in with two spare bytes on the end.
            byte[] message = new byte[data.Length + 2];
            Array.Copy(data, message, data.Length);
            byte[] crc = new byte[2];
            CommPort.Instance.GetCRC(message, ref crc);
            return crc;
        }

        /// <summary>
        /// Hex text for the log, e.g. {1, 171} gives "01 ab ".
        /// </summary>
        public static string ByteArrayToString(byte[] data)
        {
            return CommPort.ByteArrayToHexString(data);
        }

        /// <summary>
        /// Big-endian: {0x9C, 0xA4} gives 40100.
        /// </summary>
        public static int ByteArrayToInt(byte[] data)
        {
            int value = 0;
            foreach (byte b in data)
            {
                value = (value << 8) | b;
            }
            return value;
        }
    }
}
