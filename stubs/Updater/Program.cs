// Stand-in for the external firmware updater, FirmwareUpdate.exe: a separate program that
// Setup > Firmware update starts from the working directory once it has driven the adapter's CBUS1
// and CBUS2 low (the controller's bootloader mode), and waits for. It flashes nothing. It prints
// the CBUS pins as the FTDI stand-in keeps them (/tmp/ignition-cbus, the byte SetBitMode was given
// last, e.g. "0x60"), asks the device on the adapter's port for its bootloader version (command 1;
// only the bootloader answers it) and exits: 0 when the bootloader answered, 1 otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace Ignition.Updater
{
    static class Program
    {
        private const string PinsFile = "/tmp/ignition-cbus";
        private const string PortName = "/dev/ttyUSB9";
        private const byte Soh = 0x01;
        private const byte Eot = 0x04;
        private const byte Dle = 0x10;

        static int Main()
        {
            Console.WriteLine("FirmwareUpdate stand-in: CBUS pins {0}",
                File.Exists(PinsFile) ? File.ReadAllText(PinsFile).Trim() : "not set");
            byte[] answer = null;
            using (SerialPort port = new SerialPort(PortName, 115200, Parity.None, 8, StopBits.One))
            {
                port.ReadTimeout = 200;
                port.Open();
                ushort crc = Crc(new byte[] { 1 });
                List<byte> request = new List<byte> { Soh };
                foreach (byte b in new byte[] { 1, (byte)crc, (byte)(crc >> 8) })
                {
                    if (b == Soh || b == Eot || b == Dle)
                    {
                        request.Add(Dle);
                    }
                    request.Add(b);
                }
                request.Add(Eot);
                for (int i = 0; i < 10 && answer == null; i++)
                {
                    port.Write(request.ToArray(), 0, request.Count);
                    answer = ReadFrame(port);
                }
            }
            if (answer == null || answer.Length < 3 || answer[0] != 1)
            {
                Console.WriteLine("FirmwareUpdate stand-in: the device's bootloader does not answer on " + PortName);
                return 1;
            }
            Console.WriteLine("FirmwareUpdate stand-in: bootloader {0}.{1} answers on {2}", answer[1], answer[2], PortName);
            return 0;
        }

        // Command and data of the next good frame, or null when none comes in time.
        private static byte[] ReadFrame(SerialPort port)
        {
            List<byte> frame = new List<byte>();
            bool inFrame = false;
            try
            {
                while (true)
                {
                    int b = port.ReadByte();
                    if (b == Soh)
                    {
                        frame.Clear();
                        inFrame = true;
                    }
                    else if (!inFrame)
                    {
                    }
                    else if (b == Dle)
                    {
                        frame.Add((byte)port.ReadByte());
                    }
                    else if (b == Eot)
                    {
                        break;
                    }
                    else
                    {
                        frame.Add((byte)b);
                    }
                }
            }
            catch (TimeoutException)
            {
                return null;
            }
            if (frame.Count < 3)
            {
                return null;
            }
            byte[] data = frame.GetRange(0, frame.Count - 2).ToArray();
            ushort crc = Crc(data);
            return frame[frame.Count - 2] == (byte)crc && frame[frame.Count - 1] == (byte)(crc >> 8) ? data : null;
        }

        // CRC-16/XMODEM, sent low byte first
        private static ushort Crc(byte[] data)
        {
            ushort crc = 0;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
