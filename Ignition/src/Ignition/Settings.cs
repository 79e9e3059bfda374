using System.IO.Ports;

namespace Ignition
{
    /// <summary>
    /// Fixed program settings and the defaults used when Ignition.ini has no entry.
    /// </summary>
    public static class Settings
    {
        private const string IniFilePath = "C:/IgnitionData/" + "\\Ignition.ini";

        /// <summary>
        /// Serial line to the device: 19200 baud, 8 data bits, no parity, one stop bit, no
        /// handshake.
        /// </summary>
        public static class Port
        {
            private static string _portName = new IniFile(IniFilePath).ReadValue("Port", "PortName", "");

            /// <summary>
            /// The port last chosen, kept in Ignition.ini ([Port] PortName) so that Quick connect
            /// opens it again after a restart. Setting it writes the ini at once. "" when none was
            /// chosen yet.
            /// </summary>
            public static string PortName
            {
                get
                {
                    return _portName;
                }
                set
                {
                    _portName = value;
                    new IniFile(IniFilePath).WriteValue("Port", "PortName", value);
                }
            }

            public const int BaudRate = 19200;
            public const Parity Parity = System.IO.Ports.Parity.None;
            public const int DataBits = 8;
            public const StopBits StopBits = System.IO.Ports.StopBits.One;
            public const Handshake Handshake = System.IO.Ports.Handshake.None;
        }

        public static class Option
        {
            /// <summary>
            /// Modbus address of the device.
            /// </summary>
            public static byte SlaveID = 1;

            /// <summary>
            /// USB identity of the device's adapter (FTDI FT-X), as hex strings.
            /// </summary>
            public static string VID = "0403";
            public static string PID = "6015";

            /// <summary>
            /// Event log view defaults: 1 shows the attribute, LogViewDays 0 shows every day.
            /// </summary>
            public static int EventTypeInformation = 1;
            public static int EventTypeWarning = 1;
            public static int EventTypeError = 1;
            public static int LogViewDays = 0;

            /// <summary>
            /// Auto-increment interval on the firmware parameter page, in ms.
            /// </summary>
            public static int Interval = 1000;

            /// <summary>
            /// 1 while firmware parameter values are written to CSV.
            /// </summary>
            public static int WritetoCSV = 0;
        }

        public static class GeneralSettings
        {
            public const string EmptyString = "";
            public const int EmptyStringLength = 0;
            public const int NotFound = -1;
            public const bool TrueEnableControl = true;
            public const bool TrueShowControl = true;
            public const bool FalseDisableControl = false;
            public const bool FalseShowControl = false;
        }

        public static class Literal
        {
            public const char DecimalPoint = '.';
            public const char DecimalComma = ',';
            public const char MinusSymbol = '-';
        }

        /// <summary>
        /// Manufacturer and type code of the generic (MSD) setting.
        /// </summary>
        public enum ManufacturerTypes
        {
            MSD = 1
        }

        /// <summary>
        /// Angle mode read from the device: 1 one curve, 2 both curves compared.
        /// </summary>
        public enum InverseAngleMode
        {
            CampareBothInputMode = 2,
            SOTTimerMode = 3
        }

        /// <summary>
        /// Tab positions once the misfiring tab is removed and the advanced tabs are inserted.
        /// </summary>
        public enum TabIndex
        {
            Monitoring = 0,
            Interpolation = 1,
            CoilChart = 2,
            Maintenance = 3,
            EventLog = 4,
            MisFiring = 5,
            FirmWare = 6
        }

        /// <summary>
        /// Interpolation grids: row 0 and column 0 are captions, RPM is row 1 and the angle row 2,
        /// points start in column 1.
        /// </summary>
        public enum TableIndex
        {
            RPMRow = 1,
            AISSOTColumn = 1
        }
    }
}
