// Part of the device stand-in (see Program.cs): the controller's Modbus RTU slave.
// Reads (3, 4) of 1..125 registers, writes (6, 16), exception 01 for any other function,
// exception 02 for a register the controller does not have, silence on a bad CRC or another
// slave id. Replies have the exact length the host parses by.
using System;
using System.Collections.Generic;

namespace Ignition.Device
{
    // What the device speaks on its port. The Modbus slave is the normal mode; the bootloader
    // protocol would be a second implementation the program switches to.
    public interface IDeviceProtocol
    {
        // Takes bytes as they arrive; returns a reply to send, or null.
        byte[] Receive(byte[] data, int count, DateTime now);
    }

    public static class Crc16
    {
        // CRC-16/MODBUS: init 0xFFFF, polynomial 0xA001; sent low byte first.
        public static ushort Compute(byte[] data, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        public static bool Check(List<byte> frame, int length)
        {
            byte[] bytes = frame.GetRange(0, length).ToArray();
            ushort crc = Compute(bytes, 0, length - 2);
            return bytes[length - 2] == (byte)crc && bytes[length - 1] == (byte)(crc >> 8);
        }

        public static byte[] Append(List<byte> frame)
        {
            byte[] bytes = frame.ToArray();
            ushort crc = Compute(bytes, 0, bytes.Length);
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            return frame.ToArray();
        }
    }

    public class ModbusSlave : IDeviceProtocol
    {
        // A gap longer than this starts a new frame (the host waits for each reply).
        private static readonly TimeSpan FrameGap = TimeSpan.FromMilliseconds(50);

        private readonly RegisterBank _bank;
        private readonly byte _slaveId;
        private readonly List<byte> _frame = new List<byte>();
        private DateTime _lastByte = DateTime.MinValue;

        public ModbusSlave(RegisterBank bank, byte slaveId)
        {
            _bank = bank;
            _slaveId = slaveId;
        }

        public byte[] Receive(byte[] data, int count, DateTime now)
        {
            if (now - _lastByte > FrameGap)
            {
                _frame.Clear();
            }
            _lastByte = now;
            for (int i = 0; i < count; i++)
            {
                _frame.Add(data[i]);
            }

            int length = FrameLength();
            if (length == 0)
            {
                return null;
            }
            if (length < 0)
            {
                _frame.Clear();
                return null;
            }
            List<byte> request = _frame.GetRange(0, length);
            _frame.Clear();
            if (request[0] != _slaveId)
            {
                return null;
            }
            return Answer(request);
        }

        // The length of a complete frame with a good CRC at the start of _frame,
        // 0 while more bytes are needed, -1 for a bad frame.
        private int FrameLength()
        {
            if (_frame.Count < 2)
            {
                return 0;
            }
            if (_frame[1] == 0x10)
            {
                if (_frame.Count < 7)
                {
                    return 0;
                }
                // Framed by the byte count; a frame whose byte count disagrees with the quantity
                // is also taken when its CRC fits 2 * quantity data bytes.
                int byQuantity = 9 + 2 * ((_frame[4] << 8) | _frame[5]);
                int byCount = 9 + _frame[6];
                int shorter = Math.Min(byQuantity, byCount);
                int longer = Math.Max(byQuantity, byCount);
                if (_frame.Count >= shorter && Crc16.Check(_frame, shorter))
                {
                    return shorter;
                }
                if (_frame.Count >= longer && Crc16.Check(_frame, longer))
                {
                    return longer;
                }
                return _frame.Count >= longer ? -1 : 0;
            }
            // Functions 1 to 6 and any other request: address, quantity or value, CRC.
            if (_frame.Count < 8)
            {
                return 0;
            }
            return Crc16.Check(_frame, 8) ? 8 : -1;
        }

        private byte[] Answer(List<byte> request)
        {
            byte function = request[1];
            int address = (request[2] << 8) | request[3];
            int value = (request[4] << 8) | request[5];
            List<byte> reply = new List<byte> { request[0], function };
            switch (function)
            {
                case 3:
                case 4:
                    if (value < 1 || value > 125)
                    {
                        return Exception(request, 3);
                    }
                    if (!_bank.Has(address, value))
                    {
                        return Exception(request, 2);
                    }
                    ushort[] values = _bank.Read(address, value);
                    reply.Add((byte)(2 * value));
                    foreach (ushort v in values)
                    {
                        reply.Add((byte)(v >> 8));
                        reply.Add((byte)v);
                    }
                    break;
                case 6:
                    if (!_bank.Has(address, 1))
                    {
                        return Exception(request, 2);
                    }
                    _bank.Write(address, new[] { (ushort)value });
                    reply.AddRange(request.GetRange(2, 4));
                    break;
                case 0x10:
                    int available = (request.Count - 9) / 2;
                    ushort[] written = new ushort[Math.Min(value, available)];
                    for (int i = 0; i < written.Length; i++)
                    {
                        written[i] = (ushort)((request[7 + 2 * i] << 8) | request[8 + 2 * i]);
                    }
                    if (!_bank.Has(address, written.Length))
                    {
                        return Exception(request, 2);
                    }
                    _bank.Write(address, written);
                    reply.AddRange(request.GetRange(2, 4));
                    break;
                default:
                    return Exception(request, 1);
            }
            return Crc16.Append(reply);
        }

        private static byte[] Exception(List<byte> request, byte code)
        {
            return Crc16.Append(new List<byte> { request[0], (byte)(request[1] | 0x80), code });
        }
    }
}
