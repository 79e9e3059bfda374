// Stand-in for the FTDI D2XX .NET wrapper (FTD2XX_NET.FTDI): lists the device stand-in's adapter as
// one FT-X chip (serial IGN00001) whose EEPROM sets CBUS1/CBUS2 to GPIO and whose COM port is the
// stand-in's port. CBUS bit-bang writes (SetBitMode) are kept in /tmp/ignition-cbus as text
// ("0x60"), so GetPinStates reads them back and the device stand-in sees the pin levels.
namespace FTD2XX_NET
{
    using System;
    using System.Globalization;
    using System.IO;
    using Ignition.Stubs;

    public partial class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3,
            FT_IO_ERROR = 4
        }

        public enum FT_DEVICE
        {
            FT_DEVICE_X_SERIES = 9,
            FT_DEVICE_UNKNOWN = 10
        }

        public class FT_DEVICE_INFO_NODE
        {
            public FT_DEVICE Type;
            public uint LocId;
            public string SerialNumber;
            public string Description;
        }

        public class FT_XSERIES_EEPROM_STRUCTURE
        {
            public ushort VendorID;
            public ushort ProductID;
            public string Manufacturer;
            public string Description;
            public string SerialNumber;
            public byte Cbus0;
            public byte Cbus1;
            public byte Cbus2;
            public byte Cbus3;
        }

        public class FT_EXCEPTION : Exception
        {
        }

        private const uint AdapterLocId = 0x11;
        private const byte CbusGpio = 0x08;
        private const string CbusFile = "/tmp/ignition-cbus";

        private string openPort;

        public bool IsOpen
        {
            get { return openPort != null; }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            devcount = AdapterLink.PortName() != null ? 1u : 0u;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Fills every element: the adapter first (when present), empty nodes after it.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            bool present = AdapterLink.PortName() != null;
            for (int i = 0; i < devicelist.Length; i++)
            {
                if (i == 0 && present)
                {
                    devicelist[i] = new FT_DEVICE_INFO_NODE
                    {
                        Type = FT_DEVICE.FT_DEVICE_X_SERIES,
                        LocId = AdapterLocId,
                        SerialNumber = AdapterLink.SerialNumber,
                        Description = AdapterLink.Description
                    };
                }
                else
                {
                    devicelist[i] = new FT_DEVICE_INFO_NODE
                    {
                        Type = FT_DEVICE.FT_DEVICE_UNKNOWN,
                        SerialNumber = "",
                        Description = ""
                    };
                }
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenByLocation(uint location)
        {
            Close();
            return Open(location == AdapterLocId);
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            Close();
            return Open(serialnumber == AdapterLink.SerialNumber);
        }

        private FT_STATUS Open(bool isAdapter)
        {
            string port = isAdapter ? AdapterLink.PortName() : null;
            if (port == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            }
            openPort = port;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            openPort = null;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// The open adapter's port name, or "" when closed.
        /// </summary>
        public FT_STATUS GetCOMPort(out string ComPortName)
        {
            ComPortName = openPort ?? "";
            return IsOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS ReadXSeriesEEPROM(FT_XSERIES_EEPROM_STRUCTURE ee232r)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            ee232r.VendorID = (ushort)AdapterLink.VendorID;
            ee232r.ProductID = (ushort)AdapterLink.ProductID;
            ee232r.Manufacturer = "FTDI";
            ee232r.Description = AdapterLink.Description;
            ee232r.SerialNumber = AdapterLink.SerialNumber;
            ee232r.Cbus0 = 0;
            ee232r.Cbus1 = CbusGpio;
            ee232r.Cbus2 = CbusGpio;
            ee232r.Cbus3 = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// CBUS bit-bang (mode 0x20): the high nibble of mask is the pin direction, the low nibble
        /// the output levels. The byte is kept in the shared file.
        /// </summary>
        public FT_STATUS SetBitMode(byte mask, byte mode)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            try
            {
                File.WriteAllText(CbusFile, "0x" + mask.ToString("X2") + "\n");
            }
            catch (IOException)
            {
                return FT_STATUS.FT_IO_ERROR;
            }
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// CBUS levels in bits 0..3, as last set by SetBitMode (0 before any).
        /// </summary>
        public FT_STATUS GetPinStates(ref byte BitMode)
        {
            if (!IsOpen)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            byte mask = 0;
            if (File.Exists(CbusFile))
            {
                string text = File.ReadAllText(CbusFile).Trim();
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(2);
                }
                byte.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out mask);
            }
            BitMode = (byte)(mask & 0x0F);
            return FT_STATUS.FT_OK;
        }
    }
}
