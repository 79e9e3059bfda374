// Stand-in for the UART part of the FTDI D2XX .NET wrapper (FTD2XX_NET.FTDI), used by the
// bootloader (CBootLoader) while it holds the adapter through D2XX: the data goes through the open
// adapter's port (the device stand-in's pty, e.g. /dev/ttyUSB9). A pty has no line settings, so
// the baud rate, data characteristics and flow control are accepted and ignored.
namespace FTD2XX_NET
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    public partial class FTDI
    {
        public class FT_DATA_BITS
        {
            public const byte FT_BITS_8 = 0x08;
        }

        public class FT_STOP_BITS
        {
            public const byte FT_STOP_BITS_1 = 0x00;
        }

        public class FT_PARITY
        {
            public const byte FT_PARITY_NONE = 0x00;
        }

        public class FT_FLOW_CONTROL
        {
            public const ushort FT_FLOW_NONE = 0x0000;
        }

        public class FT_PURGE
        {
            public const byte FT_PURGE_RX = 0x01;
            public const byte FT_PURGE_TX = 0x02;
        }

        private const int FIONREAD = 0x541B;

        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, IntPtr request, ref int count);

        private FileStream ioStream;
        private string ioPort;

        public FT_STATUS SetBaudRate(uint BaudRate)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS SetDataCharacteristics(byte DataBits, byte StopBits, byte Parity)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS SetFlowControl(ushort FlowControl, byte Xon, byte Xoff)
        {
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        /// <summary>
        /// FT_PURGE_RX drops what has arrived and not been read; nothing waits to be sent.
        /// </summary>
        public FT_STATUS Purge(uint purgemask)
        {
            FileStream stream = IoStream();
            if (stream == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            if ((purgemask & FT_PURGE.FT_PURGE_RX) != 0)
            {
                int count;
                byte[] buffer = new byte[256];
                while ((count = Available(stream)) > 0)
                {
                    stream.Read(buffer, 0, Math.Min(count, buffer.Length));
                }
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            numBytesWritten = 0;
            FileStream stream = IoStream();
            if (stream == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            try
            {
                stream.Write(dataBuffer, 0, numBytesToWrite);
                stream.Flush();
            }
            catch (IOException)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
            numBytesWritten = (uint)numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Waits until numBytesToRead bytes have arrived (D2XX without read timeout).
        /// </summary>
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            numBytesRead = 0;
            FileStream stream = IoStream();
            if (stream == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            try
            {
                while (numBytesRead < numBytesToRead)
                {
                    int count = stream.Read(dataBuffer, (int)numBytesRead, (int)(numBytesToRead - numBytesRead));
                    if (count <= 0)
                    {
                        return FT_STATUS.FT_IO_ERROR;
                    }
                    numBytesRead += (uint)count;
                }
            }
            catch (IOException)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint RxQueue)
        {
            RxQueue = 0;
            FileStream stream = IoStream();
            if (stream == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            int count = Available(stream);
            if (count < 0)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
            RxQueue = (uint)count;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The port of the open adapter, opened on first use; null (and the port let go) once the
        /// adapter is closed.
        /// </summary>
        private FileStream IoStream()
        {
            if (ioStream != null && ioPort != openPort)
            {
                ioStream.Dispose();
                ioStream = null;
            }
            if (ioStream == null && openPort != null)
            {
                ioStream = new FileStream(openPort, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                ioPort = openPort;
            }
            return ioStream;
        }

        private static int Available(FileStream stream)
        {
            int count = 0;
            if (ioctl(stream.SafeFileHandle.DangerousGetHandle().ToInt32(), new IntPtr(FIONREAD), ref count) != 0)
            {
                return -1;
            }
            return count;
        }
    }
}
