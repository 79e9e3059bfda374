// Part of the device stand-in (see Program.cs): the controller's bootloader, which answers instead
// of the application while the adapter's CBUS1 and CBUS2 are driven low (CbusPins).
// Frames: SOH, then command, data and CRC-16/XMODEM (low byte first), with DLE before any SOH, EOT
// or DLE byte, then EOT; a bad frame is dropped. Every answer echoes the command first:
//   1 version                      -> 1, major, minor
//   2 erase application flash      -> 2
//   3 program one Intel-HEX record -> 3 (nothing when the record's checksum is wrong)
//     (len, addrH, addrL, type, data, checksum)
//   4 CRC of [start, start + len)  -> 4, crcL, crcH
//     (start and len u32, low byte first)
//   5 jump to the application      -> no answer
// Application flash is 5 MB at 0x1D000000 (physical; the KSEG0/KSEG1 addresses 0x9D.. and 0xBD..
// name the same bytes). It holds an old application (all 0) until erased.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Ignition.Device
{
    public class Bootloader : IDeviceProtocol
    {
        public const byte Major = 1;
        public const byte Minor = 2;

        private const byte Soh = 0x01;
        private const byte Eot = 0x04;
        private const byte Dle = 0x10;
        private const uint FlashStart = 0x1D000000;
        private const int FlashSize = 5 * 1024 * 1024;

        public event Action<string> Info;

        private readonly byte[] _flash = new byte[FlashSize];
        private readonly List<byte> _frame = new List<byte>();
        private bool _inFrame;
        private bool _escape;
        private uint _extendedAddress;
        private int _records;

        public byte[] Receive(byte[] data, int count, DateTime now)
        {
            List<byte> reply = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                byte b = data[i];
                if (_escape)
                {
                    _frame.Add(b);
                    _escape = false;
                }
                else if (b == Soh)
                {
                    _frame.Clear();
                    _inFrame = true;
                }
                else if (!_inFrame)
                {
                }
                else if (b == Dle)
                {
                    _escape = true;
                }
                else if (b == Eot)
                {
                    _inFrame = false;
                    List<byte> answer = Answer(_frame);
                    if (answer != null)
                    {
                        reply.AddRange(Frame(answer));
                    }
                }
                else
                {
                    _frame.Add(b);
                }
            }
            return reply.Count > 0 ? reply.ToArray() : null;
        }

        private List<byte> Answer(List<byte> frame)
        {
            int length = frame.Count - 2;
            if (length < 1)
            {
                return null;
            }
            ushort crc = Crc(frame.ToArray(), 0, length);
            if (frame[length] != (byte)crc || frame[length + 1] != (byte)(crc >> 8))
            {
                return null;
            }
            byte command = frame[0];
            switch (command)
            {
                case 1:
                    OnInfo(string.Format("bootloader: version {0}.{1} sent", Major, Minor));
                    return new List<byte> { command, Major, Minor };
                case 2:
                    for (int i = 0; i < _flash.Length; i++)
                    {
                        _flash[i] = 0xFF;
                    }
                    _extendedAddress = 0;
                    _records = 0;
                    OnInfo("bootloader: application flash erased");
                    return new List<byte> { command };
                case 3:
                    return ProgramRecord(frame.GetRange(1, length - 1)) ? new List<byte> { command } : null;
                case 4:
                    if (length != 9)
                    {
                        return null;
                    }
                    uint start = UInt32(frame, 1);
                    uint count = UInt32(frame, 5);
                    long index = (long)(start & 0x1FFFFFFF) - FlashStart;
                    if (index < 0 || index + count > FlashSize)
                    {
                        return null;
                    }
                    ushort flashCrc = Crc(_flash, (int)index, (int)count);
                    OnInfo(string.Format("bootloader: CRC of 0x{0:X8} + {1} = 0x{2:X4}", start, count, flashCrc));
                    return new List<byte> { command, (byte)flashCrc, (byte)(flashCrc >> 8) };
                case 5:
                    OnInfo("bootloader: jump to the application");
                    return null;
                default:
                    return null;
            }
        }

        // One hex record; false when it is malformed or its checksum is wrong.
        private bool ProgramRecord(List<byte> record)
        {
            byte sum = 0;
            foreach (byte b in record)
            {
                sum += b;
            }
            if (record.Count < 5 || record.Count != record[0] + 5 || sum != 0)
            {
                OnInfo("bootloader: hex record refused (length or checksum)");
                return false;
            }
            int dataLength = record[0];
            uint offset = (uint)((record[1] << 8) | record[2]);
            switch (record[3])
            {
                case 0:
                    // Boot flash and configuration words (0x1FC00000..) are not written
                    long index = (long)((_extendedAddress + offset) & 0x1FFFFFFF) - FlashStart;
                    if (index >= 0 && index + dataLength <= FlashSize)
                    {
                        record.CopyTo(4, _flash, (int)index, dataLength);
                    }
                    _records++;
                    break;
                case 1:
                    OnInfo(string.Format("bootloader: end of hex file, {0} data records received", _records));
                    break;
                case 2:
                    _extendedAddress = (uint)((record[4] << 16) | (record[5] << 8));
                    break;
                case 4:
                    _extendedAddress = (uint)((record[4] << 24) | (record[5] << 16));
                    break;
            }
            return true;
        }

        private static List<byte> Frame(List<byte> answer)
        {
            ushort crc = Crc(answer.ToArray(), 0, answer.Count);
            answer.Add((byte)crc);
            answer.Add((byte)(crc >> 8));
            List<byte> frame = new List<byte> { Soh };
            foreach (byte b in answer)
            {
                if (b == Soh || b == Eot || b == Dle)
                {
                    frame.Add(Dle);
                }
                frame.Add(b);
            }
            frame.Add(Eot);
            return frame;
        }

        private static uint UInt32(List<byte> frame, int at)
        {
            return (uint)(frame[at] | (frame[at + 1] << 8) | (frame[at + 2] << 16) | (frame[at + 3] << 24));
        }

        // CRC-16/XMODEM: polynomial 0x1021, initial value 0, no reflection.
        public static ushort Crc(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        private void OnInfo(string text)
        {
            Action<string> info = Info;
            if (info != null)
            {
                info(text);
            }
        }
    }

    // The adapter's CBUS pins as the FTDI stand-in keeps them: the byte SetBitMode was given last,
    // as text ("0x60") in /tmp/ignition-cbus. High nibble = outputs, low nibble = levels.
    public class CbusPins
    {
        public const string PinsFile = "/tmp/ignition-cbus";

        public event Action<string> Info;

        private readonly object _locker = new object();
        private int _pins = -2;
        private bool _bootloader;

        // True while CBUS1 and CBUS2 are outputs driven low (0x20 and 0x40 set, 0x02 and 0x04
        // clear). Reports each change.
        public bool BootloaderMode()
        {
            int? pins = Read();
            lock (_locker)
            {
                if (pins.HasValue && pins.Value != _pins)
                {
                    _pins = pins.Value;
                    _bootloader = _pins >= 0 && (_pins & 0x66) == 0x60;
                    Action<string> info = Info;
                    if (info != null)
                    {
                        info(string.Format("CBUS {0}: {1} mode", _pins < 0 ? "not set" : "0x" + _pins.ToString("X2"),
                            _bootloader ? "bootloader" : "application"));
                    }
                }
                return _bootloader;
            }
        }

        // -1 without the file; null while it can't be read (e.g. being rewritten).
        private static int? Read()
        {
            try
            {
                if (!File.Exists(PinsFile))
                {
                    return -1;
                }
                string text = File.ReadAllText(PinsFile).Trim();
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(2);
                }
                byte pins;
                if (!byte.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pins))
                {
                    return null;
                }
                return pins;
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
