/*
 * Talks Modbus RTU to a device over a serial port and turns every reply into calls on public
 * delegate fields that the forms handle. One background thread runs ReadPort in a loop. It reads
 * bytes only while the shared ModbusComState is DataSent, lets ProcessReceivedData assemble and
 * decode a reply, and, when no reply is pending, calls SendCommand, which sends one queued write
 * or the next item of the UpdatedItems request list and restarts a one-second timeout timer.
 * ResetReceiveDataState closes every exchange, whether it ended in data, a checksum error, an
 * exception reply or a timeout. Event-log records go into per-device SQLite tables, configuration
 * reads are saved as XML and customised parameters are streamed to CSV, while request lists, the
 * write queue, the tab page and most counters are static state shared with other code under the
 * locks declared here.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Repository;
using USBClassLibrary;

namespace Ignition
{
    /// <summary>
    /// The private constructor leaves the static instance as the only object. Per-exchange reply
    /// state, such as _requestedItemCode, _expectedDataByteLength, _readDataIndex and
    /// _modbusErrorState, is kept in instance fields that describe a single outstanding request.
    /// SendCommand and ProcessReceivedData both run from the ReadPort loop, so only one request is
    /// in flight at a time.
    /// </summary>
    public sealed class CommPort
    {
        
        /// <summary>
        /// Static logger for this type. XmlConfigurator.Configure in the constructor loads the
        /// log4net settings, and the debug line written right after it shows that logging works.
        /// </summary>
        private static readonly ILog Log = log4net.LogManager.GetLogger
   (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Classifies the reply being assembled and is reset to NotChecked by
        /// ResetReceiveDataState. It decides which length completes a reply: Normal waits for
        /// _expectedDataByteLength bytes, and Error waits for ErrorResponseLength bytes.
        /// </summary>
        public enum ModbusErrorState
        {
            /// <summary>
            /// Fewer than three bytes of the current reply have arrived, so the function code byte
            /// is not judged yet.
            /// </summary>
            NotChecked,
            /// <summary>
            /// The second reply byte is at most 0x80, and the reply is decoded as data for
            /// _requestedItemCode.
            /// </summary>
            Normal,
            /// <summary>
            /// The second reply byte is above 0x80, and byte 2 is read as the Modbus exception
            /// code.
            /// </summary>
            Error
        }

        /// <summary>
        /// Handshake between SendCommand and ReadPort, held in ModbusComState. ReadPort reads the
        /// port only in DataSent, and SendCommand transmits only in DataReadDone. In Initial,
        /// SendCommand rebuilds the request list for the current mode and moves to DataReadDone
        /// without sending anything.
        /// </summary>
        public enum CommunicationState
        {
            // Default value: no code to send
            Initial,
            // Data code sent, waiting for reply 
            DataSent,
            // Data reply received, ready to send more codes 
            DataReadDone
        }

        // This is how we define message we can send to our main form from another tread
        public delegate void EventHandler(string param);
        /// <summary>
        /// Used for unsigned register blocks. Each value is built from two reply bytes, high byte
        /// first, as a ushort, so 0x01 0xF4 arrives as 500.
        /// </summary>
        public delegate void EventHandlerShortArray(ushort[] param);
        /// <summary>
        /// Used for signed firing angle blocks, code 41 for the master and code 48 for the slave.
        /// Each register is cast to short, so 0xFF 0xF6 arrives as -10.
        /// </summary>
        public delegate void EventHandlerFiringAngleShortArray(short[] param);
        /// <summary>
        /// Used for signed interpolation tables. Codes 23 and 24 send 10 values, codes 25 and 26
        /// send 14, and code 27 sends 24.
        /// </summary>
        public delegate void EventHandlerInterpolationShortArray(short[] param);
        /// <summary>
        /// Mask registers arrive as two bytes, low byte then high byte, which is the reverse of the
        /// reply order. Register 0x0102 is therefore passed as {0x02, 0x01}.
        /// </summary>
        public delegate void EventHandlerByteArray(byte[] param);
        /// <summary>
        /// Used by ParameterdataChanged with the value text, the row number (reply code minus 500)
        /// and a flag. The only call that sets the flag passes a null value and row 0; it comes
        /// from a code 221 reply on the FirmWareParas page.
        /// </summary>
        public delegate void EventHandlerParam(string param, int rowno, bool IsLastRow);
        /// <summary>
        /// Used by MaintenanceLogRecordChanged with the six data bytes of one maintenance record
        /// and the record number it is filed under.
        /// </summary>
        public delegate void EventHandlerByteArrayAndIndex(byte[] data, int sequenceId);
        /// <summary>
        /// Used for coil sample blocks together with the coil number. Voltages use (code - 128) / 3
        /// and currents use code - 152.
        /// </summary>
        public delegate void EventHandlerUShortArrayAndIndex(ushort[] data, int whichCoil);
        public delegate void EventHandlerStringAndColor(string param, Color foreColor);
        /// <summary>
        /// Used by EventLogRecordRowsChanged after a record is stored. It passes the table name,
        /// whether the table was just checked, whether an existing row was updated, and the integer
        /// and text column values of the row.
        /// </summary>
        public delegate void EventHandlerStringAndDictionary(string param, bool reLoad,bool update, Dictionary<string, 
            int> integerData, Dictionary<string, string> updatedData);
        /// <summary>
        /// Used by LogScanInfoChanged for the scan status text and its colour, for example the
        /// loading and up-to-date messages.
        /// </summary>
        public delegate void EventHandlerLogScan(string status, Color bkcolor);
        public delegate void EventHandlerStringAndStatus(string param, Color aColor);
        /// <summary>
        /// Used by USBRetryCounterChanged. Every call in this class passes 0.
        /// </summary>
        public delegate void EventHandlerUSBRetryCounter(int usbcounter);
        public delegate void EventHandlerUSBStatus(bool bConnected);
        /// <summary>
        /// Used by DeviceNameChanged with the trimmed name read by code 106.
        /// </summary>
        public delegate void EventHandlerString(string devicename);
        private delegate void SerialErrorReceivedDelegate(object sender, SerialErrorReceivedEventArgs e);
        // Message definitions
        public EventHandler StatusChanged;
        public EventHandler DataReceived;
        /// <summary>
        /// Raised for code 14 with the register as plain decimal text.
        /// </summary>
        public EventHandler SpeedChanged;
        /// <summary>
        /// Raised for code 13 with the angle negated and rounded to one decimal.
        /// </summary>
        public EventHandler AngleChanged;
        /// <summary>
        /// Raised for code 19 on every page with one decimal, so 245 becomes "24.5".
        /// </summary>
        public EventHandler PowerVoltageChanged;
        /// <summary>
        /// Raised for code 1 with two decimals, so 350 becomes "3.50".
        /// </summary>
        public EventHandler DwellTimeChanged;
        /// <summary>
        /// Raised for code 2 with the plain register value.
        /// </summary>
        public EventHandler FrequencyChanged;
        /// <summary>
        /// Raised for code 3 with the plain register value.
        /// </summary>
        public EventHandler DutyCycleChanged;
        /// <summary>
        /// Raised for code 4 with the plain register value.
        /// </summary>
        public EventHandler PwmEnabledChanged;
        /// <summary>
        /// Raised for code 5 with the plain register value.
        /// </summary>
        public EventHandler CylindersChanged;
        /// <summary>
        /// Raised for code 6 with the plain register value.
        /// </summary>
        public EventHandler ResetToothChanged;
        /// <summary>
        /// Raised for code 7 with one decimal, so 125 becomes "12.5".
        /// </summary>
        public EventHandler OffsetAngleChanged;
        /// <summary>
        /// Raised for code 17 with one decimal.
        /// </summary>
        public EventHandler VAngleChanged;
        /// <summary>
        /// Raised for code 35 with the plain register value.
        /// </summary>
        public EventHandler MisFiringCountLimitChanged;
        /// <summary>
        /// Raised for code 34 with the plain register value.
        /// </summary>
        public EventHandler MisFiringDetectionTimeChanged;
        /// <summary>
        /// Raised for code 37 with the plain register value.
        /// </summary>
        public EventHandler AutoDwellTimeChanged;
        /// <summary>
        /// Raised for code 43 with one decimal.
        /// </summary>
        public EventHandler CamResetAngleChanged;
        /// <summary>
        /// Raised for code 44 with the plain register value.
        /// </summary>
        public EventHandler FlyWheelTeethChanged;
        /// <summary>
        /// Raised for code 217 with the plain register value.
        /// </summary>
        public EventHandler ResetMarkerChanged;
        /// <summary>
        /// Raised for code 213 with the plain register value.
        /// </summary>
        public EventHandler VoltageCurvelengthThresholdChanged;
        /// <summary>
        /// Raised for code 214 with two decimals.
        /// </summary>
        public EventHandler CurrentDevThresholdChanged;
        /// <summary>
        /// Raised for code 107 with the plain register value.
        /// </summary>
        public EventHandler SpeedLimitChanged;
        /// <summary>
        /// Raised with the text "Remove Last." when code 77, the removal of the last maintenance
        /// record, is confirmed.
        /// </summary>
        public EventHandler RemoveDgvMaintenanceLastItem;
        /// <summary>
        /// Raised for code 8 with two decimals.
        /// </summary>
        public EventHandler CoilVoltMeasurePeriodChanged;
        /// <summary>
        /// Raised for code 9 with the plain register value.
        /// </summary>
        public EventHandler PickUpsChanged;
        /// <summary>
        /// Raised for code 10 with the plain register value.
        /// </summary>
        public EventHandler WorkingModeChanged;
        /// <summary>
        /// Raised for code 11 with two decimals.
        /// </summary>
        public EventHandler MaxCoilCurrentChanged;
        /// <summary>
        /// Raised for code 12 on every page with the plain register value.
        /// </summary>
        public EventHandler FirmwareVersionChanged;
        /// <summary>
        /// Raised for code 40 with the plain register value.
        /// </summary>
        public EventHandler AngleModeChanged;
        /// <summary>
        /// Raised for code 21 with the plain register value.
        /// </summary>
        public EventHandler FiringAngleInputEnabledChanged;
        /// <summary>
        /// Raised for code 22 with three decimals, so 1500 becomes "1.500".
        /// </summary>
        public EventHandler AnalogInputInterpolationChanged;
        /// <summary>
        /// Raised for code 28 with the plain register value.
        /// </summary>
        public EventHandler Rs485BaudRateChanged;
        /// <summary>
        /// Raised for code 225 with the plain register value.
        /// </summary>
        public EventHandler Rs485SlaveIDChanged;
        /// <summary>
        /// Raised for code 227 with the plain register value.
        /// </summary>
        public EventHandler Rs485PLCFlagchanged;
        /// <summary>
        /// Raised by ReadPort on the second timeout in a row, always with the text "0".
        /// </summary>
        public EventHandler TimeOutErrorLimitReached;
        /// <summary>
        /// Raised for code 202 on every page.
        /// </summary>
        public EventHandler CanNodeChanged;
        /// <summary>
        /// Raised for code 203.
        /// </summary>
        public EventHandler SensorTypeChanged;
        /// <summary>
        /// Raised for code 207.
        /// </summary>
        public EventHandler SensorTypeBChanged;
        /// <summary>
        /// Raised for code 204.
        /// </summary>
        public EventHandler TriggerDiscTypeChanged;
        /// <summary>
        /// Raised for code 219.
        /// </summary>
        public EventHandler TriggerDiscTypeBChanged;
        /// <summary>
        /// Raised for code 221 only on the FirmWareParas page.
        /// </summary>
        public EventHandler BatchIDChanged;
        /// <summary>
        /// Raised for code 222 only on the FirmWareParas page.
        /// </summary>
        public EventHandler DevIDInBatchChanged;
        /// <summary>
        /// Raised for code 46 on every page with "1" when bit 3 of the register is set and "0"
        /// otherwise. A register value of 0x0008 gives "1".
        /// </summary>
        public EventHandler OverSpeed;
        /// <summary>
        /// Raised by the code 222 handler with "clear" when the event table for the device changes.
        /// </summary>
        public EventHandler ClearEventLogView;
        /// <summary>
        /// Raised for code 49.
        /// </summary>
        public EventHandler OutputConfigFlagsChanged;
        /// <summary>
        /// Raised for code 278.
        /// </summary>
        public EventHandler OutputLatchFlagsChanged;
        /// <summary>
        /// Raised for code 274.
        /// </summary>
        public EventHandler BoutPulsesNegativeFlagChanged;
        /// <summary>
        /// Raised for code 275.
        /// </summary>
        public EventHandler BinaryOutputSignalConfigChanged;
        /// <summary>
        /// Raised for code 50.
        /// </summary>
        public EventHandler OneSecMinValueChanged;
        /// <summary>
        /// Raised for code 230.
        /// </summary>
        public EventHandler EventLogConfigFlagsChanged;
        /// <summary>
        /// Raised for code 232.
        /// </summary>
        public EventHandler EventLogCountFlagChanged;
        /// <summary>
        /// Raised for code 235.
        /// </summary>
        public EventHandler FiringOnHoldMaskChanged;
        /// <summary>
        /// Raised for code 236 on every page.
        /// </summary>
        public EventHandler FiringOnHoldFlagsChanged;
        /// <summary>
        /// Raised once the last configuration-load write has been answered. It passes "err" if any
        /// register was not confirmed and an empty string otherwise.
        /// </summary>
        public EventHandler ParametersWrittenChanged;
        /// <summary>
        /// Raised for code 257 on every page.
        /// </summary>
        public EventHandler NoOfCylindersChanged;
        /// <summary>
        /// Raised for code 320.
        /// </summary>
        public EventHandler ManufactureTypeChanged;
        /// <summary>
        /// Raised for code 258.
        /// </summary>
        public EventHandler NoOfFlywheelTriggersChanged;
        /// <summary>
        /// Raised for code 300.
        /// </summary>
        public EventHandler ZeroDegressChanged;
        /// <summary>
        /// Raised for code 273.
        /// </summary>
        public EventHandler ProximityOfResetToCrankToothChanged;
        /// <summary>
        /// Raised on the FirmWareParas page for reply codes above 500, and for code 221 with a null
        /// value.
        /// </summary>
        public EventHandlerParam ParameterdataChanged;
        /// <summary>
        /// Raised for code 18.
        /// </summary>
        public EventHandler EnginRunningFlagChanged;
        /// <summary>
        /// Raised for code 20 with eight values, one per coil.
        /// </summary>
        public EventHandlerShortArray CoilsCurrentChanged;
        /// <summary>
        /// Raised for code 109 with eight values.
        /// </summary>
        public EventHandlerShortArray CyliderBurnTimeChanged;
        /// <summary>
        /// Raised for code 200 with eight values.
        /// </summary>
        public EventHandlerShortArray CylinderActualDwellTimeChanged;
        /// <summary>
        /// Raised for code 254 with eight values.
        /// </summary>
        public EventHandlerShortArray GraphCylinderActualDwellTimeChanged;
        /// <summary>
        /// Raised for code 23 with ten signed values.
        /// </summary>
        public EventHandlerInterpolationShortArray InterpolationTable1Changed;
        /// <summary>
        /// Raised for code 24 with ten signed values.
        /// </summary>
        public EventHandlerInterpolationShortArray InterpolationTable2Changed;
        /// <summary>
        /// Raised for code 25 with fourteen signed values.
        /// </summary>
        public EventHandlerInterpolationShortArray SortedInterpolationTable1Changed;
        /// <summary>
        /// Raised for code 26 with fourteen signed values.
        /// </summary>
        public EventHandlerInterpolationShortArray SortedInterpolationTable2Changed;
        /// <summary>
        /// Raised for code 27 with twenty-four signed values.
        /// </summary>
        public EventHandlerInterpolationShortArray SortedResultingTableChanged;
        /// <summary>
        /// Raised for code 29 with twenty values.
        /// </summary>
        public EventHandlerShortArray EventLogParametersChanged;
        /// <summary>
        /// Raised for code 211 with eight values.
        /// </summary>
        public EventHandlerShortArray CurveLengthChanged;
        /// <summary>
        /// Raised for code 212 with eight values.
        /// </summary>
        public EventHandlerShortArray MisfireCounterChanged;
        /// <summary>
        /// Raised for code 41 with eight signed values.
        /// </summary>
        public EventHandlerFiringAngleShortArray FiringAnglesChanged;
        /// <summary>
        /// Raised for code 42 with eight values.
        /// </summary>
        public EventHandlerShortArray FiringOrdersChanged;
        /// <summary>
        /// Raised for code 48 with eight signed values.
        /// </summary>
        public EventHandlerFiringAngleShortArray SlaveFiringAnglesChanged;
        /// <summary>
        /// Raised for code 47 with eight values.
        /// </summary>
        public EventHandlerShortArray SlaveFiringOrdersChanged;
        /// <summary>
        /// Raised for code 302 with eight unsigned values.
        /// </summary>
        public EventHandlerShortArray SlaveTDCAngleChanged;
        /// <summary>
        /// Raised for code 303 with eight unsigned values.
        /// </summary>
        public EventHandlerShortArray MasterTDCAngleChanged;
        /// <summary>
        /// Raised for code 33 on every page with six registers, in the order year, month, day,
        /// hour, minute and second.
        /// </summary>
        public EventHandlerShortArray DateTimeChanged;
        /// <summary>
        /// Raised for code 32 with eight values.
        /// </summary>
        public EventHandlerShortArray MisfiringCounterChanged;
        /// <summary>
        /// Raised for code 36 with nine values.
        /// </summary>
        public EventHandlerShortArray MisFiringCriteriaTableChanged;
        /// <summary>
        /// Raised after the third chunk of a coil's voltage samples arrives, with all 256 samples
        /// and the coil number.
        /// </summary>
        public EventHandlerUShortArrayAndIndex CoilVoltageDataChanged;
        /// <summary>
        /// Raised for codes 152 to 159 with 32 samples and the coil number.
        /// </summary>
        public EventHandlerUShortArrayAndIndex CoilCurrentDataChanged;
        /// <summary>
        /// Raised for code 31.
        /// </summary>
        public EventHandlerByteArray CurrentLimitationMaskChanged;
        /// <summary>
        /// Raised for code 209.
        /// </summary>
        public EventHandlerByteArray CurrentDeviationMaskChanged;
        /// <summary>
        /// Raised for code 210.
        /// </summary>
        public EventHandlerByteArray MisfiringMaskChanged;
        /// <summary>
        /// Raised for each code 38 reply whose record CRC matches.
        /// </summary>
        public EventHandlerByteArrayAndIndex MaintenanceLogRecordChanged;
        /// <summary>
        /// Raised by CollectEventRecord when a record is new or changed, or when the table was just
        /// checked.
        /// </summary>
        public EventHandlerStringAndDictionary EventLogRecordRowsChanged;
        /// <summary>
        /// Like every delegate field here, this is invoked without a null check, so a handler must
        /// be attached before the matching reply or timeout can happen. Handlers run on the reader
        /// thread, not on the form's thread.
        /// </summary>
        public EventHandlerStringAndColor ModbusInfoChanged;
        /// <summary>
        /// Raised by the code 30 handler when a scan completes and by the code 222 handler when the
        /// first log table is chosen.
        /// </summary>
        public EventHandlerLogScan LogScanInfoChanged;
        /// <summary>
        /// Raised when a configuration file is saved or fails to save, and when a load finishes.
        /// </summary>
        public EventHandlerStringAndColor SaveLoadInfoChanged;
        /// <summary>
        /// Raised by Open and Close. Close raises it even when the port was not open.
        /// </summary>
        public EventHandlerStringAndStatus PortStatusChanged;
        /// <summary>
        /// Raised by USBRetry, ReadPort and Write, always with 0.
        /// </summary>
        public EventHandlerUSBRetryCounter USBRetryCounterChanged;
        public EventHandlerUSBStatus USBStatusChanged;
        /// <summary>
        /// Raised for code 106 only when the name read differs from UpdatedItems.currDeviceName.
        /// </summary>
        public EventHandlerString DeviceNameChanged;

        // 1 second long for Modbus Query Execution
        private readonly System.Timers.Timer _modbusTimeoutTimer = new System.Timers.Timer(1000);
        private readonly System.Timers.Timer _USBDetachedTimer = new System.Timers.Timer();
        /// <summary>
        /// Created once in the constructor and given the settings from Settings.Port on each Open.
        /// </summary>
        private readonly SerialPort _serialPort;
        /// <summary>
        /// The thread that runs ReadPort. StartReading creates it, and StopReading aborts it and
        /// sets it to null.
        /// </summary>
        private Thread _readThread;
        /// <summary>
        /// Loop condition of ReadPort. Because it is public, clearing it from outside also ends the
        /// loop after the current pass, without the abort that StopReading uses.
        /// </summary>
        public volatile bool _keepReading;
        /// <summary>
        /// Set by the timer handler and cleared by the recovery block in ReadPort, in both places
        /// under LockModbusTimeoutOccured.
        /// </summary>
        private volatile bool _modbusTimeoutOccured;

        private Stopwatch stopwatch = new Stopwatch();
        public bool bConnected;
        /// <summary>
        /// Guards the one-time table check in CollectEventRecord. It is read and written there
        /// under LockLogdatabase.
        /// </summary>
        public static volatile bool DatabaseTableReady = false;
        /// <summary>
        /// Frame buffer reused for every request. Only the first 8 bytes belong to the current
        /// frame, or 8 plus the data length for function 0x10. The error and debug logs print all
        /// 32 bytes, so the bytes after the frame can be left over from an earlier, longer frame.
        /// </summary>
        private byte[] requestCommand = new byte[32];
        /// <summary>
        /// Shared database wrapper created by the constructor. The event-log code uses it for
        /// Device_Details and for the per-device event tables.
        /// </summary>
        public static SqLiteDatabase LogDatabase;
        public static string m_gDataFolderPath = "C:/IgnitionData";
        /// <summary>
        /// Holds the reply being assembled, starting with byte 0, the slave ID. At 256 bytes it
        /// fits the largest replies decoded here: 123 registers give 123 × 2 + 5 = 251 bytes, and
        /// an event-log pair gives 213.
        /// </summary>
        private byte[] _readDataBuf = new byte[256];
        /// <summary>
        /// Read on the FirmWareParas page for reply codes above 500, keyed by the code minus 500.
        /// An entry whose second element is 1 makes the value show as signed.
        /// </summary>
        public Dictionary<int, int[]> paradic = new Dictionary<int, int[]>();
        public DataTable logTable = new DataTable();
        /// <summary>
        /// Register positions within one event record, matching the indexes CollectEventRecord
        /// reads: 1 for the record number, 2 to 3 for the device key, 4 for the event type, 6 for
        /// the attribute, 7 to 9 for the date and 10 onward for parameter pairs.
        /// </summary>
        public const int RecorNumberOffset = 1;
        public const int BatchIdOffset = 2;
        public const int EventIdOffset = 4;
        public const int AttibutrIdOffset = 6;
        public const int DateTimeOffset = 7;
        public const int LogParameterOffset = 10;
        /// <summary>
        /// Written after every CSV value, including the last one in a row, so each row ends with a
        /// comma before the line break.
        /// </summary>
        private const char Delimiter = ',';
        /// <summary>
        /// Reused for every coil. The three chunks of one coil fill slots 0 to 255, and the same
        /// array object is passed to CoilVoltageDataChanged each time, so a handler that keeps it
        /// sees it overwritten by the next coil.
        /// </summary>
        private ushort[] _coilVoltagesData = new ushort[256];
        /// <summary>
        /// Folder for the CSV files of logged parameters; the writer task creates it if it does not
        /// exist.
        /// </summary>
        const string pathString = @"c:\IgnitionDataFolder";
        public static bool bAlreadysend = false;

        public static ushort nOutflagsNo = 0;
        public static ushort nBoutPulsesNegativeFlag = 0;
        public static ushort nBinaryOutputSignalConfig = 0;
        public static ushort nOutputLatchFlags = 0;
        /// <summary>
        /// Guards _modbusTimeoutOccured between the timer thread and the reader thread.
        /// </summary>
        public static readonly object LockModbusTimeoutOccured = new object();
        /// <summary>
        /// Serialises the table check and the insert or update of event records in
        /// CollectEventRecord.
        /// </summary>
        public static readonly object LockLogdatabase = new object();
        /// <summary>
        /// Byte queue between the port reads and reply assembly. It is a plain Queue&lt;byte&gt;,
        /// not a concurrent collection. ReadPort enqueues into it, ProcessReceivedData dequeues,
        /// and Write and the timeout recovery clear it, all from within the reader loop.
        /// </summary>
        public static Queue<byte> PortReadBuffer = new Queue<byte>();
        public const uint MyDeviceVID = 1004u;
        public const uint MyDevicePID = 6300u;
        /// <summary>
        /// Batch ID from the last code 221 reply on pages other than FirmWareParas. The code 222
        /// handler puts it into the high half of the device key.
        /// </summary>
        public static int nBatchID = 0;
        /// <summary>
        /// Event-log pointer value at which a running scan counts as complete. A value of 0 means
        /// the default target of 100 is used, and reaching the target sets it back to 0.
        /// </summary>
        public static volatile int nEvenlogiteruptionNo = 0;
        private static List<string> errrRegID = new List<string>();
        /// <summary>
        /// When true, the next valid maintenance record is filed one slot back. The code 38 handler
        /// clears it after use.
        /// </summary>
        private static bool IsLogDeleted = false;
        /// <summary>
        /// Cleared by Open each time the port is opened.
        /// </summary>
        public bool disconnectTriggered;
        /// <summary>
        /// Static flag set to true by the timeout recovery in ReadPort.
        /// </summary>
        public static bool disconnectFlag = false;


        /// <summary>
        /// Builds the single instance. Static fields are initialised in declaration order, so this
        /// runs before fields declared below the instance field, such as ModbusComState,
        /// _timeOutErrorCounter and _configWritesQueued, get their initial values. This constructor
        /// must not depend on those fields.
        /// </summary>
        private CommPort()
        {
            _serialPort = new SerialPort();
            _readThread = null;
            _keepReading = false;
            // The timer is enabled and then stopped immediately, so it stays idle until the first
            // request starts it. With AutoReset, it keeps re-flagging the timeout every second
            // until it is stopped.
            _modbusTimeoutTimer.Enabled = true;
            _modbusTimeoutTimer.Stop();
            _modbusTimeoutTimer.Interval = 1000;
            _modbusTimeoutTimer.AutoReset = true;
            // The handler is attached only here, once, so opening and closing the port many times
            // never adds a second subscription.
            _modbusTimeoutTimer.Elapsed +=
                new ElapsedEventHandler(modbusTimeoutTimer_Elapsed);
            bConnected = false;
            // init log4net
            log4net.Config.XmlConfigurator.Configure();
            Log.Debug("Log4net started!");
            // A static field assigned by the instance constructor. The table checks below use it
            // at once, so it has to be created first.
            LogDatabase = new SqLiteDatabase();
            // The fixed tables are created only if they are missing. Per-device event tables are
            // handled later, by CheckDatabaseTable.
            CheckDeviceTable("Device_Details");
            CheckLogdgvDBTable("Log_gdv");
            CheckLogdgvDBTable("Offline_Log_gdv");
            CheckParamDatabaseTable("Firmware_Param");

        }

      

        /// <summary>
        /// Reverses the SuppressFinalize done in Open by registering the port's base stream for
        /// finalisation again; it does not close the port. SerialPort.BaseStream throws when the
        /// port is not open, and that exception, like any other, is swallowed here, so on a closed
        /// port this method does nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_serialPort.BaseStream.CanRead)
                {
                    GC.ReRegisterForFinalize(_serialPort.BaseStream);

                }
            }
            catch
            {
                //do nothing
            }
        }

        
        /// <summary>
        /// Compares two boxed ints by value. A boxed value of any other type fails the unboxing
        /// cast and falls back to Equals. A null first argument throws from the fallback.
        /// </summary>
        public static bool EqualCheck(object a, object b)
        {

            try
            {
                int aa = (int)a;
                // (int)b throws for anything that is not a boxed int, and that also falls through
                // to a.Equals(b). For example, EqualCheck(5, 5L) ends in Int32.Equals with a boxed
                // long and returns false.
                return aa.Equals((int)b);

            }
            catch
            {
              
                return a.Equals(b);

            }
        }
       
        public static int nPreviousSeqID=0;
        public static int uSubqueryAddress=0;
        public static bool IsLogdataGridViewMousehold = false;
        public static List<string> logparalist = new List<string>();
        /// <summary>
        /// Firmware version used to choose skipped registers, event table names and the firmware
        /// text in the saved XML. While it is 0, Unknown Register exceptions are not shown and the
        /// 9000–9119 skips do not apply. Even so, 41018 is still skipped, and the branch for other
        /// firmware also applies, because 0 is both at most 10000 and below 9000.
        /// </summary>
        public static int nfirmwareVer = 0;
        /// <summary>
        /// When true, the request's register address is added to the Value out of Range message.
        /// </summary>
        public static bool IsAdvancedUser = false;
        public static bool IsFirmwareUser = false;
        public static bool IsEngineRunningFlag = false;
        /// <summary>
        /// Serial number from the code 253 reply, with the three header characters removed. It is
        /// filtered into event table names and into the saved XML.
        /// </summary>
        public static string strSerilaNo="";
        /// <summary>
        /// Device name from the code 106 reply, written to the saved XML.
        /// </summary>
        public static string unitname="";

        /// <summary>
        /// These six values come from the replies to codes 270, 271, 221, 222, 272 and 257, and are
        /// written into the Version_Unitdetails element of every saved configuration file. A value
        /// that has not been read yet is saved as 0.
        /// </summary>
        public static ushort NonVolatileMemoryParameterAddressChecksum = 0; 
        public static ushort EventSequentialNumber = 0;
        public static ushort ProductionBatchID = 0;
        public static ushort DeviceIDInBatch = 0;
        public static ushort HardwareID = 0;
        public static ushort NumberOfCylindersMax = 0;

        public static ushort ManufactureType = 0;
        /// <summary>
        /// While this is false, any request item at address 31015 is skipped without being sent.
        /// </summary>
        public static bool RequestProximityOfResetToCrankTooth = false;

        public static bool bTabledeleted = false;
        /// <summary>
        /// Turns on hex logging of every sent frame and every completed reply buffer.
        /// </summary>
        public static bool bdebuglog = false;
        /// <summary>
        /// True while an event-log scan is running. The code 30 handler clears it when the pointer
        /// reaches the target, and the code 222 handler sets it when a new log table is chosen.
        /// </summary>
        public static volatile bool bLogscan=true;
        /// <summary>
        /// Separator looked for in the code 13 angle text; its default is '.'.
        /// </summary>
        public static string strNumericSeperator = ".";
        public static string currentdevicename="";
        public USBClass USBPort;
        /// <summary>
        /// Set to true by Open once the port is open.
        /// </summary>
        public bool MyUSBDeviceConnected;
        /// <summary>
        /// Counts one-second waits in USBRetry. It is reset to 0 whenever a port error finds the
        /// port closed or missing.
        /// </summary>
        public int USBRetrycounter;
        /// <summary>
        /// Blocks the calling thread for one second. Every second call resets the counter to 0 and
        /// raises USBRetryCounterChanged with 0.
        /// </summary>
        public void USBRetry()
        {
            // Runs on the thread that hit the port error. When called from ReadPort that is the
            // reader thread, so reading pauses for the whole second.
            System.Threading.Thread.Sleep(1000);
            USBRetrycounter++;
            if (USBRetrycounter >1)//you can change this value for timeout retry 
            {
                USBRetrycounter = 0;
                USBRetryCounterChanged(USBRetrycounter);

            }

            }

        /// <summary>
        /// Keeps only ASCII letters and digits; for example, "AB-12 x" gives "AB12x". The result is
        /// used in table names.
        /// </summary>
        public string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                // Only ASCII ranges are tested, so a letter such as 'é' is removed here, although
                // Char.IsLetterOrDigit in ContailsSpecialChar accepts it.
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Like RemoveSpecialCharacters but also keeps '.', '_', ',', '-' and space; used for the
        /// serial number and name written to XML.
        /// </summary>
        public string formatCharacters(string str)
        {
			StringBuilder sb = new StringBuilder();
			foreach (char c in str)
			{
                // A null str throws from the foreach. The XML writers call this only after an
                // IsNullOrEmpty check.
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_' || c == ',' || c == '-' || c == ' ')
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}


        /// <summary>
        /// Runs on a thread-pool thread; it only raises the flag that ReadPort consumes.
        /// </summary>
        private void modbusTimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (LockModbusTimeoutOccured)
            {
                // The flag is set, not counted, so several elapses before ReadPort looks at it
                // count as one timeout.
                _modbusTimeoutOccured = true;
            }
        }
        // Singleton instance
        public static readonly CommPort instance = new CommPort();

        /// <summary>
        /// Returns the object held in the static instance field.
        /// </summary>
        public static CommPort Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Volatile, and every access to it in this class also takes LockerModbusComState.
        /// </summary>
        public static volatile CommPort.CommunicationState ModbusComState = CommPort.CommunicationState.Initial;
        public static readonly object LockerModbusComState = new object();

        /// <summary>
        /// Spawn the thread to read pack reply from the serial port
        /// </summary>
        public void StartReading()
        {
            // Only one reader thread runs at a time; the state is reset to Initial so the first
            // pass rebuilds the request list.
            if (!_keepReading)
            {
                lock (LockerModbusComState)
                {
                    ModbusComState = CommPort.CommunicationState.Initial;
                }
                // A load that was in progress when reading restarted queues its writes again. With
                // this flag cleared, the first Initial pass calls InitConfigurationWrites and
                // resets the count of writes sent.
                _configWritesQueued = false;
                _keepReading = true;
                _readThread = new Thread(new ThreadStart(ReadPort));
                // A background thread does not keep the process alive when the application exits.
                _readThread.IsBackground = true;
                _readThread.Start();
            }
        }
        /// <summary>
        /// Kill the thread for reading pack reply from the serial port
        /// </summary>
        public void StopReading()
        {
            // Does nothing unless the loop is flagged as running. Clearing _keepReading first lets
            // a reader that is between passes leave its loop by itself, and the abort covers one
            // that is sleeping or inside a call.
            if (_keepReading)
            {
                try
                {
                    _keepReading = false;
                    if (_readThread != null && _readThread.IsAlive)
                    {
                        // Thread.Abort raises ThreadAbortException in the reader wherever it is,
                        // including inside a reply handler.
                        _readThread.Abort();
                    }
                    _readThread = null;
                }
                catch (Exception e)
                {
                    _readThread = null;
                    // Failures are logged, not thrown. The thread reference is dropped in every
                    // case, so StartReading can create a new thread.
                    Log.Error("StopReading ->" + e.Message);
                }

            }
        }

        private static int _timeOutErrorCounter = 0;
        public const int TimeOutErrorLimit = 1;
        /// <summary>
        /// Name of the event table for the connected device, set by the code 222 handler.
        /// CollectEventRecord drops every record while this is empty or names another table.
        /// </summary>
        public static volatile string currLogTable = "";
        /// <summary>
        /// Item code of the request whose reply is awaited. It selects the decoding branch in
        /// ProcessReceivedData.
        /// </summary>
        private int _requestedItemCode;
        /// <summary>
        /// Number of bytes in a complete normal reply: 8 for a write echo, or Quantity × 2 + 5 for
        /// a read, so a one-register read expects 7.
        /// </summary>
        private int _expectedDataByteLength;
        /// <summary>
        /// Index in UpdatedItems.RequestedItems of the next item to send. It moves forward after
        /// each send and with each skip rule, wraps to 0 at the end of the list, and is also moved
        /// by the coil voltage error handling.
        /// </summary>
        private int _requestedItemIndex;
        /// <summary>
        /// Count of code 105 writes sent during the current configuration load. Progress and
        /// completion compare it with ConfigurationToWrite.Count.
        /// </summary>
        private static int _configRegistersWritten = 0;
        // Set once the writes of the configuration being loaded are queued
        private static bool _configWritesQueued = false;
        /// <summary>
        /// An exception reply is the slave ID, the function code with the high bit set, the
        /// exception code and two CRC bytes.
        /// </summary>
        private const int ErrorResponseLength = 5;
        /// <summary>
        /// The write most recently taken from the queue. When code 105 is confirmed, its register
        /// address is removed from ConfigurationToWriteDict.
        /// </summary>
        private WrittenItem _itemToWrite;
        private bool _writeItemAvailable;
        private volatile ModbusErrorState _modbusErrorState;
        /// <summary>
        /// Number of bytes of the current reply already copied into _readDataBuf, which is also the
        /// next write position.
        /// </summary>
        private int _readDataIndex = 0;
        /// <summary>
        /// Result of the last code 38 reply: true if its record CRC matched. SendCommand uses it to
        /// decide whether the maintenance pointer moves on.
        /// </summary>
        public static bool _nextMaintenanceLogRecordAvailable = false;
        /// <summary>
        /// True from the moment the CSV writer task is started until it finishes. While it is true,
        /// no new file is started.
        /// </summary>
        private volatile bool _fileWritting = false;
        /// <summary>
        /// Set through SetStopPaprasRecording. While it is false, code 39 replies keep feeding the
        /// CSV file.
        /// </summary>
        private volatile bool _stopRecording = false;
        /// <summary>
        /// Queue between the reader thread and the CSV writer task. The task sets it back to null
        /// when it finishes.
        /// </summary>
        private BlockingCollection<string> _blockingCollection = null;

        /// <summary>
        /// Setting true lets the next code 39 reply that completes a row close the CSV queue; a tab
        /// change can also close it, through EndParasDataWritting. Setting false again starts a new
        /// file on the next code 39 reply once the previous writer has finished.
        /// </summary>
        public void SetStopPaprasRecording(bool stopRecording)
        {
            _stopRecording = stopRecording;
        }
        /// <summary>
        /// Pads to digitsAfter + 1 digits and inserts the current culture's decimal separator. For
        /// example, 1234 with 2 gives "12.34", and 5 with 2 gives "0.05". Any digit count other
        /// than 1 to 4 returns five digits with no separator.
        /// </summary>
        private string convertDigitsToDouble(int inputNumber, int digitsAfter)
        {
            string stringToReturn;
            switch (digitsAfter)
            {
                case 1:
                    stringToReturn = inputNumber.ToString("00");
                    break;
                case 2:
                    stringToReturn = inputNumber.ToString("000");
                    break;
                case 3:
                    stringToReturn = inputNumber.ToString("0000");
                    break;
                case 4:
                    stringToReturn = inputNumber.ToString("00000");
                    break;
                default:
                    stringToReturn = inputNumber.ToString("00000");
                    return stringToReturn;
            }
            int len = stringToReturn.Length;
            // The separator comes from the thread's current culture, so under a culture that uses
            // a comma, 1234 with 2 gives "12,34".
            string CurrentDecimalSeparator = ((System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone()).NumberFormat.NumberDecimalSeparator;
            // A negative value keeps its sign in front of the padding. For example, -5 with 2 is
            // formatted as "-005", and the separator goes in at position 2, giving "-0.05". The
            // length check always holds for the formats above.
            if (len >= digitsAfter)
            {
                 stringToReturn = stringToReturn.Insert(len - digitsAfter, CurrentDecimalSeparator);
            }
            return stringToReturn;
        }
        /// <summary>
        /// Called when the tab page changes. It closes the CSV queue only when recording has been
        /// stopped, so that the writer task can finish. While recording is still on, a tab change
        /// leaves the file open.
        /// </summary>
        private void EndParasDataWritting()
        {
            if (_blockingCollection==null)
            {
                return;
            }
            if (_stopRecording == false)
            {
                return;
            }
            try
            {
                _blockingCollection.CompleteAdding();
            }
            catch (InvalidOperationException)
            {
                // Adding may already have been completed
            }
        }

        /// <summary>
        /// Parsing the pack reply that the device sent;
        /// Update the text info to the proper TextBox.
        /// </summary>
        private void ReadPort()
        {
            // Each pass handles a pending timeout, reads whatever is available while a reply is
            // awaited, decodes it, and sends the next request if no reply is pending. The loop
            // ends when _keepReading is cleared or when a read throws.
            while (_keepReading)
            {
                if (_serialPort.IsOpen)
                {
                    // Modbus timeout
                    // Here we handle exception situation of timeout pack reply
                    // When we expecting to receive pack reply from the device 
                    // and do not receive it, we have a timeout condition
                    lock (LockModbusTimeoutOccured)
                    {
                        // The timer only sets a flag; the recovery runs here on the reader thread,
                        // under the same lock, so it cannot interleave with the flag being set.
                        if (_modbusTimeoutOccured == true)
                        {
                            _modbusTimeoutTimer.Stop();
                            _modbusTimeoutOccured = false;
                            // Clear the reading data buffer
                            // and generate an error message
                            ModbusInfoChanged("Device Communication Lost.", Color.Red);
                            disconnectFlag = true;
                            // Only the bytes received so far are logged as the partial reply, next
                            // to the request frame that went unanswered.
                            byte[] readBuffer =
                                        new byte[_readDataIndex];
                            Array.Copy(_readDataBuf, 0,
                                       readBuffer, 0, _readDataIndex);
                            string readString =
                                ModbusUtility.ByteArrayToString(readBuffer);
                            Log.Error("Modbus TimeOut, Request: " +
                                   ModbusUtility.ByteArrayToString(requestCommand) +
                                   " Reply: " + readString);
                            _timeOutErrorCounter++;
                            // The counter is reset by any reply, so the limit event fires on the
                            // second timeout in a row and is passed "0".
                            if (_timeOutErrorCounter >
                                    TimeOutErrorLimit)
                            {
                                _timeOutErrorCounter = 0;
                                TimeOutErrorLimitReached(
                                    _timeOutErrorCounter.ToString
                                    ());
                            }
                            // Each call shows a modal warning box on this reader thread if its
                            // mode is active, so polling stops until the user closes the box. A
                            // timeout during a save or a load cancels that operation.
                            CheckCancelSaveLoad(
                                "There is response time out error during saving the configuration. The configuration saving will be canceled.",
                                "Response time out error ",
                                ref UpdatedItems.ReadingConfiguration);
                            CheckCancelSaveLoad(
                                "There is response time out error during writing the configuration. The configuration loading will be canceled.",
                                "Response time out error ",
                                ref UpdatedItems.WritingConfiguration);
                           
                   
                               
                            // Queued, driver and partial bytes are all discarded before the state
                            // is reset, so the next request starts from an empty buffer.
                            PortReadBuffer.Clear();
                            _serialPort.DiscardInBuffer();
                            _serialPort.DiscardOutBuffer();
                            // Reset modbus state
                            ResetReceiveDataState();
                        }
                    }


                    // Start tracking if there is any byte available
                    // put into buffer
                    byte[] readBuf =
                                new byte[_serialPort.ReadBufferSize + 1];
                    // A new buffer is made on each pass, one byte larger than the driver buffer,
                    // and at most ReadBufferSize bytes are read into it. The try covers only the
                    // port read: ProcessReceivedData and SendCommand run after it, so exceptions
                    // from reply handlers and the delegates they call are not caught here.
                    try 
                    {
                        int readCount = 0;
                        CommPort.CommunicationState readState;
                        lock (LockerModbusComState)
                        {
                            readState = ModbusComState;
                        }
                        // Read data that available at serial port
                        if (CommPort.CommunicationState.DataSent ==
                                readState &&
                                        IsOpen)
                        {
                            // Read is called only when data is waiting, so it returns at once
                            // instead of waiting for the 50 ms ReadTimeout. With nothing waiting,
                            // the loop sleeps 10 ms instead of spinning.
                            if(_serialPort.BytesToRead >0)
                            readCount = _serialPort.Read(readBuf, 0,
                                                      _serialPort.ReadBufferSize);
                            else
                            {

                                Thread.Sleep(10);

                            }
                        }
                        
                        // Put read data into our reading buffer
                        if (readCount > 0)
                        {
                            // All bytes read are queued, even past what the reply needs.
                            // ProcessReceivedData takes only as many bytes as it expects.
                            for (int i = 0; i < readCount; i++)
                            {
                                PortReadBuffer.Enqueue(readBuf[i]);
                            }
                        }
                    }
                    catch (TimeoutException e)
                    {
                        String msg = "PortError:" + e.Message;
                        Log.Error(msg);
                        // The port checks only decide whether to wait a second in USBRetry or to
                        // report a retry count of zero. Every branch then leaves the loop.
                        if (_serialPort == null)
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);


                        }
                        else if (_serialPort.IsOpen)
                        {
                            USBRetry();// USB is busy, retry
                        }
                        else
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);

                        }
                        // Any read exception ends the reading loop, so reading stops until
                        // StartReading is called again.
                        break;
                    }
                    catch (UnauthorizedAccessException ue)
                    {
                        String msg = "PortError:" + ue.Message;
                        Log.Error(msg);
                        // This can occur if the device is disconnected while communicating
                        // Once the port has closed the read method should end the while loop and kill the thread 

                        if (_serialPort == null)
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);

                        }
                        else if (_serialPort.IsOpen)
                        {
                            USBRetry();// USB is busy, retry
                        }
                        else
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);

                        }
                        break;

                    }
                    catch (Exception e)
                    {

                        String msg = "PortError:" + e.Message;
                        Log.Error(msg);
                        if (_serialPort == null)
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);
                        }
                        else if (_serialPort.IsOpen)
                        {
                             USBRetry();// USB is busy, retry
                        }
                        else
                        {
                            USBRetrycounter = 0;
                            USBRetryCounterChanged(USBRetrycounter);

                        }

                        break;
                    }

                    // Process the data that has been received
                    ProcessReceivedData();
                    CommPort.CommunicationState currentState;
                    lock (LockerModbusComState)
                    {
                        currentState = ModbusComState;
                    }
                    // A new request goes out only when no reply is pending; a tab change first
                    // forces Initial so the request list is rebuilt.
                    if (CommPort.CommunicationState.DataSent !=
                            currentState)
                    {
                        bool tabPageChanged;
                        lock (UpdatedItems.LockerTabPage)
                        {
                            // TabPageChanged is set by reply handlers and by CheckCancelSaveLoad
                            // to ask for the request list to be rebuilt.
                            tabPageChanged = UpdatedItems.TabPageChanged;
                        }
                        if (tabPageChanged)
                        {
                            lock (LockerModbusComState)
                            {
                                ModbusComState =
                                    CommPort.CommunicationState.Initial;
                            }
                            lock (UpdatedItems.LockerTabPage)
                            {
                                UpdatedItems.TabPageChanged = false;
                            }
                            // A tab change also ends the customised-parameter CSV file if
                            // recording has been stopped.
                            EndParasDataWritting();
                        }
                        // Send more code if there is any
                        SendCommand();
                    }
        }
                else
                {
                    // A closed port keeps the thread alive, checking every 50 ms, until the port
                    // opens or StopReading is called.
                    System.Threading.Thread.Sleep(new System.TimeSpan(0, 0, 0, 0, 50));
                }
            }
        }
        /// <summary>
        /// Each byte is written as two lowercase hex digits followed by a space, including after
        /// the last byte; for example, {1, 171} gives "01 ab ".
        /// </summary>
        public static string ByteArrayToHexString(byte[] ba)
        {
            // A null array throws from ba.Length.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
            {
                hex.AppendFormat("{0:x2}", b);
                hex.Append(" ");
            }

            return hex.ToString();
        }
        /// <summary>
        /// Returns true when the current request was a coil voltage chunk, after moving the index
        /// past that coil's remaining chunks. Both the checksum-error path and the exception-reply
        /// path of ProcessReceivedData call it. The index is changed under LockerTabPage, the same
        /// lock SendCommand holds while it picks items.
        /// </summary>
        private bool CheckCoilValtageError()
        {
            if (128 <= _requestedItemCode && 152 > _requestedItemCode)
            {
                // Coil voltage codes 128 to 151 come in groups of three chunks per coil, so (code
                // - 128) % 3 is the chunk number. The index has already moved past the failed
                // chunk, so adding 2 after chunk 0 or 1 after chunk 1 lands on the next coil's
                // chunk 0. After chunk 2 nothing needs skipping.
                int coilNumber = (_requestedItemCode - 128) % 3;
                switch (coilNumber)
                {
                    case 0:
                        lock (UpdatedItems.LockerTabPage)
                        {
                            _requestedItemIndex += 2;
                        }
                        break;
                    case 1:
                        lock (UpdatedItems.LockerTabPage)
                        {
                            ++_requestedItemIndex;
                        }
                        break;
                }
                return true;

            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Runs on every ReadPort pass. It copies queued bytes into _readDataBuf up to the expected
        /// length and decides once per reply whether the reply is normal or an exception. When
        /// enough bytes are present, it checks the CRC, dispatches on _requestedItemCode and then
        /// closes the exchange with ResetReceiveDataState. A partial reply simply returns and
        /// continues on the next pass, with the timeout timer still running.
        /// </summary>
        private void ProcessReceivedData()
        {
            // Holds the decoded device name for code 106.
            string ModbusInfostr = "";
            // If the Data is available then update the data buffer
            while (PortReadBuffer.Count > 0)
            {
                // Due to threading, " while" do not lock the current reading thread,
                // it is possible extra byte retrieved and put into reading buffer
                // when reading buffer is reading,yet this byte has not been 
                // processed.
                // Ignore it if the reading buffer has retrieve all
                // the data expected 
                // Fixed the bug of exceeding  _readDataBuf size
                if (_readDataIndex >= _expectedDataByteLength) break;
                // Bytes are never copied past the expected length, so extra bytes are left in the
                // queue instead of overrunning the 256-byte buffer.
                _readDataBuf[_readDataIndex++] = PortReadBuffer.Dequeue();
            }

            // The check is made once per reply. Later passes reuse the stored result until
            // ResetReceiveDataState clears it.
            if (ModbusErrorState.NotChecked == _modbusErrorState)
            {
                // the second byte contains the error code.  A function that 
                // does not produce an error will return the function code 
                // that has been sent.  A failed function will return the 
                // function code + 80h

                if (_readDataIndex > 2)
                {
                    // A second byte above 0x80 is taken as a Modbus exception reply, which is
                    // ErrorResponseLength (5) bytes long. The decision is made once per reply,
                    // after more than two bytes have arrived.
                    _modbusErrorState =
                        _readDataBuf[1] > 0x80 ?
                            ModbusErrorState.Error :
                            ModbusErrorState.Normal;
                }
                else
                {
                    // Fewer than three bytes so far; wait for the next pass.
                    return;
                }
            }

            // Normal response
            if (ModbusErrorState.Normal == _modbusErrorState)
            {
                
                // An incomplete normal reply waits for the next pass, and the timeout timer keeps
                // running meanwhile.
                if (_readDataIndex >= _expectedDataByteLength)
                {
                    // Stop modbus time out
                    _modbusTimeoutTimer.Stop();
                    // The CRC covers every byte but the last two, which hold the received CRC, low
                    // byte first. For a 9-byte reply the CRC is computed over bytes 0 to 6 and
                    // compared with bytes 7 and 8.
                    byte[] dataBuf = new byte[_expectedDataByteLength - 2];
                    // The debug log prints all 256 bytes of the buffer, so bytes after this reply
                    // can be left over from earlier, longer replies.
                    if (bdebuglog == true)
                    {
                        String readString = ByteArrayToHexString(_readDataBuf);
                        Log.Info("Received: " + readString);
                    }

                    Array.Copy(_readDataBuf, 0, dataBuf, 0, _expectedDataByteLength - 2);
                    byte[] receivedCRC = ModbusUtility.CalculateCrc(dataBuf);
                    if (_readDataBuf[_expectedDataByteLength - 2] != receivedCRC[0] ||
                        _readDataBuf[_expectedDataByteLength - 1] != receivedCRC[1])
                    {

                        // The coil voltage skip is applied first, so the next send goes on to the
                        // following coil instead of this coil's later chunks.
                        bool IsCoilValgeerr = CheckCoilValtageError();
                        
                        ModbusInfoChanged("CheckSum Error", Color.Red);
                        byte[] filledData = new byte[_readDataIndex];
                        Array.Copy(_readDataBuf, 0, filledData, 0, _readDataIndex );
                        String strerror = ModbusUtility.ByteArrayToString(filledData);
                        String crcString = ModbusUtility.ByteArrayToString(receivedCRC);
                        // The log line holds the request frame, the bytes received and the CRC
                        // computed from them.
                        Log.Error("CRC Error, Request : " + ModbusUtility.ByteArrayToString(requestCommand) + " Reply: " + strerror + " - " + crcString);
                        /*When modbus checksum error, read configuration and write configuration is cancelled*/
                        CheckCancelSaveLoad("There is response time out error during saving the configuration. The configuration saving will be canceled.",
                                                   "Response time out error ", ref UpdatedItems.ReadingConfiguration);
                        CheckCancelSaveLoad("There is response time out error during writing the configuration. The configuration loading will be canceled.",
                                                    "Response time out error ", ref UpdatedItems.WritingConfiguration);
                    }
                    else
                    {
                        // Codes 128 to 151 are coil voltage chunks, three per coil, so they cover
                        // eight coils. Chunk data starts at byte 3, after the slave ID, function
                        // code and byte count.
                        if (128 <= _requestedItemCode && 152 > _requestedItemCode) // case CoilsVoltageRequests1
                        {
                            int whichCoil = (_requestedItemCode - 128) % 3;
                            switch (whichCoil)
                            {
                                case 0:
                                    // Each chunk carries 123 registers, which is 246 data bytes
                                    // plus 5, so it fits the 256-byte buffer. Chunk 0 fills slots
                                    // 0 to 122 and chunk 1 fills 123 to 245.
                                    for (int i = 0; i < 123; i++)
                                    {
                                        _coilVoltagesData[123 * whichCoil + i] =
                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                      (_readDataBuf[i * 2 + 4]));
                                    }
                                        break;
                                    case 1:
                                        for (int i = 0; i < 123; i++)
                                        {
                                            _coilVoltagesData[123 * whichCoil + i] =
                                                (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                          (_readDataBuf[i * 2 + 4]));
                                        }
                                        break;
                                    case 2:
                                        // The last chunk fills the remaining 256 - 246 = 10 slots,
                                        // 246 to 255. Only this chunk raises the event, with the
                                        // coil number (code - 128) / 3; for example, code 134 is
                                        // coil 2.
                                        for (int i = 0; i < 256 - 123 * whichCoil; i++)
                                        {
                                            _coilVoltagesData[123 * whichCoil + i] =
                                                (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                          (_readDataBuf[i * 2 + 4]));
                                        }
                                        CoilVoltageDataChanged(_coilVoltagesData, (_requestedItemCode - 128) / 3);
                                        break;
                                        default:
                                        break;
                                }

                            }
                            else if (152 <= _requestedItemCode && 160 > _requestedItemCode)//case CoilCurrentsRequests
                            {
                                // Codes 152 to 159 each return 32 current samples for one coil,
                                // whose number is code - 152.
                                ushort[] coilCurrentsData = new UInt16[32];
                                // Reads bytes 3 to 66, so it needs a request of at least 32
                                // registers.
                                for (int i = 0; i < 32; i++)
                                {
                                    coilCurrentsData[i] =
                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                      (_readDataBuf[i * 2 + 4]));
                                }
                                CoilCurrentDataChanged(coilCurrentsData, _requestedItemCode - 152);
                                
                            }
                            else if (106 == _requestedItemCode)
                            {
                                //Get product name, the name format is Ignition PRO vXX XXXX rX.XX
                                ModbusInfostr = System.Text.Encoding.ASCII.GetString(_readDataBuf.TakeWhile(b => !b.Equals((byte)0)).ToArray());
                                
                                // The first three characters of the name are dropped before
                                // trimming; a name shorter than three characters is kept whole.
                                if (ModbusInfostr.Length >= 3)
                                {
                                    // The text is taken from byte 0 of the buffer, so its first
                                    // three characters are the slave ID, function code and byte
                                    // count; those are what is removed here. TakeWhile above stops
                                    // at the first zero byte.
                                    ModbusInfostr = ModbusInfostr.Remove(0, 3);
                                }
                                ModbusInfostr = ModbusInfostr.Trim();
                                unitname = ModbusInfostr;
                                // Compared ordinally, so a difference only in letter case also
                                // raises the event.
                                if (false == UpdatedItems.currDeviceName.Equals(ModbusInfostr, System.StringComparison.Ordinal))
                                {
                                    DeviceNameChanged(ModbusInfostr);
                                }
                            }
                            else if (_requestedItemCode == 253)
                            {
                                /* Read the device serial number*/
                                strSerilaNo = System.Text.Encoding.ASCII.GetString(_readDataBuf.TakeWhile(b => !b.Equals((byte)0)).ToArray());
                                // The serial number is decoded the same way as the device name:
                                // text up to the first zero byte, without the three header
                                // characters, then trimmed.
                                if (strSerilaNo.Length >= 3)
                                {
                                    strSerilaNo = strSerilaNo.Remove(0, 3);
                                }
                                strSerilaNo = strSerilaNo.Trim();                                 
                              }

                            else
                            {
                                // Single-register values are big-endian at bytes 3 and 4, read as
                                // unsigned 0 to 65535.
                                Int32 registerValue = ((int)_readDataBuf[3] << 8) + _readDataBuf[4];


                                // The plain decimal text of the unsigned value, which many
                                // handlers below pass on unchanged.
                                String StringResult = registerValue.ToString();

                                /*Adding code to calculate Application Data Checksum*/
                                switch (_requestedItemCode)
                                {
                                    // These values are stored for the saved XML whichever page is
                                    // active. TryParse always succeeds here because the value is
                                    // between 0 and 65535.
                                    case 270:
                                        UInt16.TryParse(StringResult, out NonVolatileMemoryParameterAddressChecksum);
                                        break;
                                    case 271:
                                        UInt16.TryParse(StringResult, out EventSequentialNumber);
                                        break;

                                    case 221:
                                        UInt16.TryParse(StringResult, out ProductionBatchID);
                                        break;

                                    case 222:
                                        UInt16.TryParse(StringResult, out DeviceIDInBatch);
                                        break;

                                    case 272:
                                        UInt16.TryParse(StringResult, out HardwareID);
                                        break;

                                    case 257:
                                        UInt16.TryParse(StringResult, out NumberOfCylindersMax);
                                        break;

                                    default:
                                        break;

                                }


                                // On the FirmWareParas page only codes 221, 222, 12, 46, 202, 236,
                                // 257, 19, 33 and codes above 500 are handled, and replies for
                                // every other code are dropped. Codes 221 and 222 set neither
                                // nBatchID nor the event table here; that happens only in the
                                // branch for other pages.
                                if (UpdatedItems.CurrentTabPage == UpdatedItems.TabPage.FirmWareParas)
                                {
                                    int[] paramInfo = new int[2];
                                    int signedValue = 0;
                                    if (_requestedItemCode == 221)
                                    {
                                        // The null value with row 0 and the flag set is sent
                                        // before the batch ID.
                                        this.ParameterdataChanged(null, 0, true);
                                        BatchIDChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 222)
                                    {
                                        DevIDInBatchChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 12)
                                    {
                                        FirmwareVersionChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 46)
                                    {
                                        // Bit 3 of the register is the overspeed flag, sent on as
                                        // "0" or "1".
                                        BitArray updated = new BitArray(BitConverter.GetBytes(registerValue));
                                        bool overspeed = Convert.ToBoolean(updated.Get(3));
                                        OverSpeed((Convert.ToInt16(overspeed)).ToString());
                                    }
                                    else if (_requestedItemCode == 202)
                                    {
                                        CanNodeChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 236)
                                    {
                                        FiringOnHoldFlagsChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 257)
                                    {
                                        NoOfCylindersChanged(StringResult);
                                    }
                                    else if (_requestedItemCode == 19)
                                    {
                                        PowerVoltageChanged(convertDigitsToDouble(registerValue, 1));
                                    }
                                    else if (_requestedItemCode == 33)
                                    {
                                        //1 year,1byte; 2 Month,3 day; 4 hour;5 minute,6 second
                                        ushort[] dateTimeData = new UInt16[6];
                                        for (int i = 0; i < 6; i++)
                                        {
                                            dateTimeData[i] =
                                                    (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                              (_readDataBuf[i * 2 + 4]));
                                        }

                                        DateTimeChanged(dateTimeData);
                                    }
                                    else if (_requestedItemCode > 500)
                                    {
                                        /*getting parameter value instead of formatted with decimal string*/
                                        if (paradic.TryGetValue(_requestedItemCode - 500, out paramInfo))
                                        {
                                            // For example, reply code 512 looks up key 12 and
                                            // reports row 12. With no entry, or an entry that is
                                            // not marked, the unsigned text is kept; for a marked
                                            // entry, 0xFFFE becomes "-2".
                                            if (paramInfo.Count() == 2 && (paramInfo[1] == 1))//step format
                                            {
                                               // For parameters marked with step format, paramInfo[1] ==
                                               // 1, the raw register is shown as a signed 16-bit
                                               // number instead of unsigned.
                                               signedValue = (short)((_readDataBuf[3] << 8) + _readDataBuf[4]);
                                                StringResult = signedValue.ToString();
                                            }
                                        }
                                        // A function code of 6 means this reply echoes a
                                        // single-register write, so the displayed value is not
                                        // replaced with the echoed value.
                                        if (_readDataBuf[1] != MSG.WRITE_SINGLE_REG)
                                        { // Don't update text box if a the function code is a write request (6 means write request)
                                            ParameterdataChanged(StringResult, _requestedItemCode - 500, false);
                                        }

                                    }
                                }
                                else
                                {
                                    // Every other page decodes here. Codes that have no case fall
                                    // to the default and are ignored.
                                    switch (_requestedItemCode)
                                    {
                                        case 258:
                                            {
                                                NoOfFlywheelTriggersChanged(StringResult);
                                            }
                                            break;
                                        case 300:
                                            {
                                                ZeroDegressChanged(StringResult);
                                            }
                                            break;
                                        case 273:
                                            {
                                                ProximityOfResetToCrankToothChanged(StringResult);
                                            } break;
                                        case 257: //Number of cylinders
                                            {
                                                NoOfCylindersChanged(StringResult);
                                            }
                                            break;
                                        case 235:
                                            {
                                                FiringOnHoldMaskChanged(StringResult);
                                            } break;
                                        case 236:
                                            {
                                                FiringOnHoldFlagsChanged(StringResult);
                                            } break;
                                        case 230:
                                            {
                                                EventLogConfigFlagsChanged(StringResult);
                                            } break;
                                        case 232:
                                            {
                                                EventLogCountFlagChanged(StringResult);
                                            } 
                                        break;
                                        case 46:
                                            {
                                                BitArray updated = new BitArray(BitConverter.GetBytes(registerValue));
                                                bool overspeed = Convert.ToBoolean(updated.Get(3));
                                                OverSpeed((Convert.ToInt16(overspeed)).ToString());

                                            }
                                            break;
                                        case 49:
                                            {
                                                OutputConfigFlagsChanged(StringResult);
                                            } break;
                                        case 278:
                                            {
                                                OutputLatchFlagsChanged(StringResult);
                                            } break;
                                        case 274:
                                            {
                                                BoutPulsesNegativeFlagChanged(StringResult);
                                            } break;
                                        case 275:
                                            {
                                                BinaryOutputSignalConfigChanged(StringResult);
                                            } break;
                                        case 50:
                                            {
                                                OneSecMinValueChanged(StringResult);
                                            } break;
                                        case 1:
                                            {
                                                DwellTimeChanged(convertDigitsToDouble(registerValue, 2));
                                            } break;
                                        case 2:
                                            {
                                                FrequencyChanged(StringResult);
                                            } break;
                                        case 3:
                                            {
                                                DutyCycleChanged(StringResult);
                                            } break;
                                        case 4:
                                            {
                                                PwmEnabledChanged(StringResult);
                                            } break;
                                        case 320:
                                            {
                                                ManufactureTypeChanged(StringResult);
                                            }
                                            break;

                                        case 5:
                                            {
                                                CylindersChanged(StringResult);
                                            } break;
                                        case 217:
                                            {
                                                ResetMarkerChanged(StringResult);
                                            } break;
                                        // Cases that only show a message are replies to writes.
                                        // The device echoes the write, and the echoed value is not
                                        // decoded.
                                        case 218:
                                            {
                                                ModbusInfoChanged("Cam Reset Marker Number Written.", Color.Navy);
                                            } break;
                                        case 6:
                                            {
                                                ResetToothChanged(StringResult);
                                            } break;
                                        case 7:
                                            {
                                                OffsetAngleChanged(convertDigitsToDouble(registerValue, 1));
                                            } break;
                                        case 8:
                                            {
                                                CoilVoltMeasurePeriodChanged(convertDigitsToDouble(registerValue, 2));
                                            } break;
                                        case 9:
                                            {
                                                PickUpsChanged(StringResult);
                                            } break;
                                        case 10:
                                            {
                                                WorkingModeChanged(StringResult);
                                            } break;
                                        case 202:
                                            {
                                                CanNodeChanged(StringResult);
                                            } break;
                                        case 203:
                                            {
                                                SensorTypeChanged(StringResult);
                                            } break;
                                        case 207:
                                            {
                                                SensorTypeBChanged(StringResult);
                                            } break;
                                        case 204:
                                            {
                                                TriggerDiscTypeChanged(StringResult);
                                            } break;
                                        case 219:
                                            {
                                                TriggerDiscTypeBChanged(StringResult);
                                            } break;
                                        case 11:
                                            {
                                                MaxCoilCurrentChanged(convertDigitsToDouble(registerValue, 2));
                                            } break;
                                        case 12:
                                            {
                                                FirmwareVersionChanged(StringResult);
                                            } break;

                                        case 18:
                                            {
                                                EnginRunningFlagChanged(StringResult);
                                            }
                                            break;
                                        case 13:
                                            {
                                                // Register 13 is signed with two decimals and is
                                                // shown rounded to one decimal and negated. For
                                                // example, 250 gives -2.5. A whole number gets the
                                                // separator and a 0 appended.
                                                string OffsetAngleStr = convertDigitsToDouble((short)registerValue, 2);
                                                // The offset angle is shown as a negative value
                                                double offsetAngle = (Math.Round(double.Parse(OffsetAngleStr), 1));
                                                offsetAngle *= -1;
                                                OffsetAngleStr = offsetAngle.ToString();
                                                // With the default separator '.', "-2" becomes
                                                // "-2.0", and "-2.5" is left unchanged.
                                                if (OffsetAngleStr.IndexOf(strNumericSeperator)==-1)
                                                {
                                                    OffsetAngleStr = OffsetAngleStr + strNumericSeperator + "0";

                                                }
                                                AngleChanged(OffsetAngleStr);
                                            }
                                            break;
                                        case 14:
                                            {
                                                SpeedChanged(StringResult);
                                            } break;

                                        case 19:
                                            {
                                                PowerVoltageChanged(convertDigitsToDouble(registerValue, 1));
                                            } break;
                                        case 17:
                                            {
                                                VAngleChanged(convertDigitsToDouble(registerValue, 1));
                                            } break;
                                        // Eight registers, one per coil, from bytes 3 to 18.
                                        case 20:
                                            {
                                                ushort[] coilsCurrentsData = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    coilsCurrentsData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                CoilsCurrentChanged(coilsCurrentsData);
                                            }
                                            break;
                                        case 200:
                                            {
                                                ushort[] actualDwellTimeData = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    actualDwellTimeData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                CylinderActualDwellTimeChanged(actualDwellTimeData);
                                            }
                                            break;
                                        case 254:
                                            {
                                                ushort[] actualDwellTimeData = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    actualDwellTimeData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                GraphCylinderActualDwellTimeChanged(actualDwellTimeData);
                                            }
                                            break;
                                        case 109:
                                            {
                                                ushort[] burnTimeData = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    burnTimeData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                CyliderBurnTimeChanged(burnTimeData);
                                            }
                                            break;
                                        case 28:
                                            {
                                                Rs485BaudRateChanged(StringResult);
                                            } break;
                                        case 225:
                                            {
                                                Rs485SlaveIDChanged(StringResult);
                                            } break;
                                        case 227:
                                            {
                                                Rs485PLCFlagchanged(StringResult);
                                            } break;

                                        case 228:
                                            {
                                                ModbusInfoChanged("PLC Support Flag written.", Color.Navy);
                                            } break;
                                        case 51:
                                            {
                                                ModbusInfoChanged("Dwell time written.", Color.Navy);
                                            } break;
                                        case 52:
                                            {
                                                ModbusInfoChanged("Max charging current written.", Color.Navy);
                                            } break;
                                        case 108:
                                            {
                                                ModbusInfoChanged("Max Speed Limit written.", Color.Navy);
                                            } break;
                                        case 53:
                                            {
                                                ModbusInfoChanged("Coil voltage measurement period written.", Color.Navy);
                                            } break;
                                        case 54:
                                            {
                                                ModbusInfoChanged("Observed firing angle written.", Color.Navy);
                                            } break;
                                        case 55:
                                            {
                                                ModbusInfoChanged("Offset angle written.", Color.Navy);
                                            } break;
                                        case 56:
                                            {
                                                ModbusInfoChanged("PWM frequency written.", Color.Navy);
                                            } break;
                                        case 57:
                                            {
                                                ModbusInfoChanged("PWM duty cycle written.", Color.Navy);
                                            } break;
                                        case 58:
                                            {
                                                ModbusInfoChanged("PWM on flag written.", Color.Navy);
                                            } break;
                                        case 59:
                                            {
                                                ModbusInfoChanged("Numbers of cylinder written.", Color.Navy);
                                            } break;
                                        case 61:
                                            {
                                                ModbusInfoChanged("Working Mode written.", Color.Navy);
                                            } break;
                                        case 60:
                                            {
                                                ModbusInfoChanged("Sensors of pickup written.", Color.Navy);
                                            } break;
                                        case 62:
                                            {
                                                ModbusInfoChanged("Reset Tooth written.", Color.Navy);
                                            } break;
                                        case 67:
                                            {
                                                ModbusInfoChanged("RS-485 Baud Rate written.", Color.Navy);
                                            } break;
                                        case 226:
                                            {
                                                ModbusInfoChanged("RS-485 Slave ID written.", Color.Navy);
                                            } break;
                                        case 63:
                                            {
                                                ModbusInfoChanged("V Angle written.", Color.Navy);
                                            } break;
                                        case 21:
                                            {
                                                FiringAngleInputEnabledChanged(StringResult);
                                            } break;
                                        case 64:
                                            {
                                                ModbusInfoChanged("Firing Angle Input Enable written.", Color.Navy);
                                            } break;
                                        case 231:
                                            {
                                                ModbusInfoChanged("EventLog Flags Config written.", Color.Navy);
                                            } break;
                                       case 233:
                                            {
                                                ModbusInfoChanged("EventLog Count flag written.", Color.Navy);
                                            } break;
                                        
                                        case 22:
                                            {
                                                AnalogInputInterpolationChanged(convertDigitsToDouble(registerValue, 3));
                                            } break;
                                        // Ten signed registers from bytes 3 to 22.
                                        case 23:
                                            {
                                                short[] InterpolationData = new short[10];
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    InterpolationData[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                InterpolationTable1Changed(InterpolationData);
                                            }
                                            break;
                                        case 24:
                                            {
                                                short[] InterpolationData = new short[10];
                                                for (int i = 0; i < 10; i++)
                                                {
                                                    InterpolationData[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                InterpolationTable2Changed(InterpolationData);
                                            }
                                            break;
                                        case 25:
                                            {
                                                short[] InterpolationData = new short[14];
                                                for (int i = 0; i < 14; i++)
                                                {
                                                    InterpolationData[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                SortedInterpolationTable1Changed(InterpolationData);
                                            }
                                            break;
                                        case 26:
                                            {
                                                short[] InterpolationData = new short[14];
                                                for (int i = 0; i < 14; i++)
                                                {
                                                    InterpolationData[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                SortedInterpolationTable2Changed(InterpolationData);
                                            }
                                            break;
                                        case 27:
                                            {
                                                short[] InterpolationData = new short[24];
                                                for (int i = 0; i < 24; i++)
                                                {
                                                    InterpolationData[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                SortedResultingTableChanged(InterpolationData);
                                            }
                                            break;

                                        case 65:
                                            {
                                                ModbusInfoChanged("Interpolation Table 1 single value written.", Color.Navy);
                                            } break;
                                        case 66:
                                            {
                                                ModbusInfoChanged("Interpolation Table 2 single value written.", Color.Navy);
                                            } break;
                                        case 29:
                                            {
                                                // Twenty registers from bytes 3 to 42.
                                                ushort[] EventLogParameterData = new UInt16[20];
                                                for (int i = 0; i < 20; i++)
                                                {
                                                    EventLogParameterData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                EventLogParametersChanged(EventLogParameterData);
                                            }
                                            break;
                                        case 68:
                                            {
                                                ModbusInfoChanged("Event Log Parameter written.", Color.Navy);
                                            } break;
                                        case 201:
                                            {
                                                // The whole-frame CRC covers bytes 0 to 210. That
                                                // fits only a 104-register reply: 3 header bytes,
                                                // 208 data bytes and 2 CRC bytes make 213.
                                                byte[] dataBuf1 = new byte[211];
                                                Array.Copy(_readDataBuf, 0, dataBuf1, 0, 211);
                                                byte[] receivedCRC1 = ModbusUtility.CalculateCrc(dataBuf1);

                                                // A bad whole-frame CRC drops both records without
                                                // any message.
                                                if (_readDataBuf[211] != receivedCRC1[0] ||
        _readDataBuf[212] != receivedCRC1[1])
                                                {
                                                    break;
                                                }


                                                // One event record is 51 data registers followed by
                                                // one CRC register, so 52 registers. A 104-register
                                                // request therefore returns two records: data at
                                                // bytes 3 to 104 with CRC at 105 to 106, and data at
                                                // 107 to 208 with CRC at 209 to 210. The CRC of the
                                                // whole frame is at 211 to 212.
                                                ushort regQty = 51;
                                                // First record: data in bytes 3 to 104, with its own
                                                // CRC at 105 and 106.
                                                byte[] firstRecordBuf = new byte[2 * regQty];
                                                Array.Copy(_readDataBuf, 3, firstRecordBuf, 0, (2 * regQty));
                                                byte[] firstRecordCRC = ModbusUtility.CalculateCrc(firstRecordBuf);
                                                ushort[] eventlogdata1 = new ushort[regQty];
                                                ushort[] evenlogdata = new ushort[regQty];
                                                ushort LogRecordNo1 = 0;
                                                ushort LogRecordNo = 0;
                                                if ((_readDataBuf[105] == firstRecordCRC[0]) && (_readDataBuf[106] == firstRecordCRC[1]))
                                                {
                                                    for (int i = 0; i < regQty; i++)
                                                    {
                                                        // Unlike the other replies, event record registers
                                                        // are assembled low byte first: byte i*2+3 is the
                                                        // low byte and i*2+4 is the high byte.
                                                        eventlogdata1[i] = (UInt16)(((_readDataBuf[(i * 2 + 4)]) << 8) + (_readDataBuf[(i * 2 + 3)]));
                                                    }
                                                    // Register 1 of a record is its record number; it
                                                    // stays 0 if that record's own CRC fails.
                                                    LogRecordNo1 = eventlogdata1[RecorNumberOffset];
                                                }
                                                byte[] eventDataBuf = new byte[2 * regQty];
                                                // Second record: data in bytes 107 to 208, with its
                                                // own CRC at 209 and 210.
                                                Array.Copy(_readDataBuf, 107, eventDataBuf, 0, (2 * regQty));
                                                byte[] eventReceivedCRC = ModbusUtility.CalculateCrc(eventDataBuf);
                                                if ((_readDataBuf[209] == eventReceivedCRC[0]) && (_readDataBuf[210] == eventReceivedCRC[1]))
                                                {
                                                    for (int i = 0; i < regQty; i++)
                                                    {
                                                        // (i + 52) * 2 + 3 equals 107 + 2i, which is the
                                                        // start of the second record's data.
                                                        evenlogdata[i] = (UInt16)(((_readDataBuf[((i + 52) * 2 + 4)]) << 8) + (_readDataBuf[((i + 52) * 2 + 3)]));
                                                    }
                                                    LogRecordNo = evenlogdata[RecorNumberOffset];
                                                }
                                                // Items 8 and 9 of the request list are the two
                                                // event-log requests this handler works with. Item 9
                                                // is moved only when the list has more than nine
                                                // items.
                                                int LogRecordNoChg = UpdatedItems.RequestedItems[8].StartingAddress + 52;
                                                // If the record numbers of the two halves differ by
                                                // exactly 199, only the second record is stored.
                                                // Otherwise item 9 is pointed 52 registers past item
                                                // 8, provided that address does not exceed 20296.
                                                if (Math.Abs(LogRecordNo1 - LogRecordNo) == 199)
                                                {
                                                    CollectEventRecord(evenlogdata, eventReceivedCRC);
                                                }
                                                else
                                                {
                                                    // The 20296 ceiling matches the last record-pair
                                                    // start that SendCommand will request.
                                                    if ((LogRecordNoChg <= 20296) && (UpdatedItems.RequestedItems.Count > 9))
                                                    {
                                                        UpdatedItems.RequestedItems[9].StartingAddress = (ushort)(LogRecordNoChg);
                                                        CollectEventRecord(evenlogdata, eventReceivedCRC);
                                                    }
                                                }
                                            } break;
                                        case 30:
                                            {
                                                byte[] dataBuf1 = new byte[211];
                                                Array.Copy(_readDataBuf, 0, dataBuf1, 0, 211);
                                                byte[] receivedCRC1 = ModbusUtility.CalculateCrc(dataBuf1);

                                                // The scan target is 100 unless an interruption
                                                // target has been set.
                                                int eventrecordNo = 0;
                                                // nEvenlogiteruptionNo, when set, is the pointer
                                                // value at which the scan counts as complete;
                                                // otherwise the scan is complete at pointer 100.
                                                if (nEvenlogiteruptionNo > 0)
                                                {
                                                    eventrecordNo = nEvenlogiteruptionNo;
                                                    if (UpdatedItems.EventLogRecordPointer < nEvenlogiteruptionNo)
                                                    {

                                                        bLogscan = true;
                                                        Log.Info(String.Format("EventLogRecordPointer {0} , nEvenlogiteruptionNo {1}",
                                                            UpdatedItems.EventLogRecordPointer, nEvenlogiteruptionNo)); 
                                                    }

                                                }
                                                else
                                                {

                                                    eventrecordNo = 100;
                                                }
                                                if (bLogscan == true)
                                                {

                                                    // Reaching the target clears bLogscan and the
                                                    // target, so "up to date" is reported once per scan.
                                                    if (UpdatedItems.EventLogRecordPointer >= eventrecordNo)
                                                    {
                                                        bLogscan = false;
                                                        nEvenlogiteruptionNo = 0;
                                                        Log.Info(String.Format("Event Log up to date ,EventLogRecordPointer {0} , nEvenlogiteruptionNo {1}",
                                                              UpdatedItems.EventLogRecordPointer, eventrecordNo));
                                                        LogScanInfoChanged("Event Log up to date", Color.LimeGreen);

                                                    }
                                                }
                                                // The per-record CRCs are checked only when the
                                                // whole-frame CRC matches. Each record that passes
                                                // is stored on its own, so one bad half does not
                                                // drop the other.
                                                if (_readDataBuf[211] == receivedCRC1[0] &&
                                                    _readDataBuf[212] == receivedCRC1[1])
                                                {
                                                    ushort regQty = 51;
                                                    byte[] eventDataBuf = new byte[2 * regQty];
                                                    Array.Copy(_readDataBuf, 3, eventDataBuf, 0, (2 * regQty));
                                                    byte[] eventReceivedCRC = ModbusUtility.CalculateCrc(eventDataBuf);

                                                    ushort[] eventlogdata = new ushort[regQty];
                                                    ushort[] eventlogdata1 = new ushort[regQty];
                                                    ushort[] eventlogdata2 = new ushort[regQty];
                                                    // This static value is set back to 0 on every reply
                                                    // to this code.
                                                    uSubqueryAddress = 0;
                                                    if ((_readDataBuf[105] == eventReceivedCRC[0]) && (_readDataBuf[106] == eventReceivedCRC[1]))
                                                    {
                                                        for (int i = 0; i < regQty; i++)
                                                        {
                                                            eventlogdata[i] = (UInt16)(((_readDataBuf[(i * 2 + 4)]) << 8) + (_readDataBuf[(i * 2 + 3)]));
                                                            eventlogdata1[i] = eventlogdata[i];
                                                        }
                                                        CollectEventRecord(eventlogdata1, eventReceivedCRC);
                                                    }
                                                    byte[] dataBuf2 = new byte[2 * regQty];
                                                    Array.Copy(_readDataBuf, 107, dataBuf2, 0, (2 * regQty));
                                                    byte[] receivedCRC2 = ModbusUtility.CalculateCrc(dataBuf2);
                                                    if ((_readDataBuf[209] == receivedCRC2[0]) && (_readDataBuf[210] == receivedCRC2[1]))
                                                    {
                                                        for (int i = 0; i < regQty; i++)
                                                        {
                                                            eventlogdata[i] = (UInt16)(((_readDataBuf[((i + 52) * 2 + 4)]) << 8) + (_readDataBuf[((i + 52) * 2 + 3)]));
                                                            eventlogdata2[i] = eventlogdata[i];
                                                        }
                                                        CollectEventRecord(eventlogdata2, receivedCRC2);
                                                    }
                                                }

                                                {
                                                    // Outside firmware 9000–9099, and once the index is
                                                    // past 16, every event-log reply queues a write of 0
                                                    // to register 46110 with code 234.
                                                    if (((nfirmwareVer >= 9000) && (nfirmwareVer <= 9099)) || (_requestedItemIndex <= 16))
                                                    {
                                                    }
                                                    else
                                                    {

                                                        lock (UpdatedItems.LockerWritten)
                                                            UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 46110, 0, 234));
                                                    }
                                                }
                                            }
                                            break;
                                        case 31:
                                            {
                                                byte[] maskBytes =
                                                    new byte[2];
                                                maskBytes[0] = _readDataBuf[4];
                                                maskBytes[1] = _readDataBuf[3];
                                                CurrentLimitationMaskChanged(maskBytes);
                                            }
                                            break;
                                        case 209:
                                            {
                                                byte[] maskBytes =
                                                    new byte[2];
                                                maskBytes[0] = _readDataBuf[4];
                                                maskBytes[1] = _readDataBuf[3];
                                                CurrentDeviationMaskChanged(maskBytes);
                                            }
                                            break;
                                        case 210:
                                            {
                                                byte[] maskBytes =
                                                    new byte[2];
                                                maskBytes[0] = _readDataBuf[4];
                                                maskBytes[1] = _readDataBuf[3];
                                                MisfiringMaskChanged(maskBytes);
                                            }
                                            break;

                                        case 33:
                                            {
                                                //1 year,1byte; 2 Month,3 day; 4 hour;5 minute,6 second
                                                ushort[] dateTimeData = new UInt16[6];
                                                for (int i = 0; i < 6; i++)
                                                {
                                                    dateTimeData[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }

                                                DateTimeChanged(dateTimeData);
                                            }
                                            break;
                                        case 69:
                                            {
                                                ModbusInfoChanged("Date time written.", Color.Navy);
                                            } break;

                                        case 32:
                                            {
                                                // One counter per cylinder, eight registers in all.
                                                ushort[] MisfiringCounter = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    MisfiringCounter[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                MisfiringCounterChanged(MisfiringCounter);
                                            }
                                            break;
                                        case 35:
                                            {
                                                MisFiringCountLimitChanged(StringResult);
                                            } break;

                                        case 71:
                                            {
                                                ModbusInfoChanged("MisFiring Count Limit written.", Color.Navy);
                                            } break;
                                        case 34:
                                            {
                                                MisFiringDetectionTimeChanged(StringResult);
                                            } break;

                                        case 70:
                                            {
                                                ModbusInfoChanged("MisFiring detection time written.", Color.Navy);
                                            } break;


                                        case 36:
                                            {
                                                // Nine registers, from bytes 3 to 20.
                                                ushort[] misFiringCriteriaTable = new ushort[9];
                                                for (int i = 0; i < 9; i++)
                                                {
                                                    misFiringCriteriaTable[i] =
                                                    (ushort)(((_readDataBuf[i * 2 + 3]) << 8) + (_readDataBuf[i * 2 + 4]));
                                                }
                                                MisFiringCriteriaTableChanged(misFiringCriteriaTable);
                                            } break;
                                        case 72:
                                            {
                                                ModbusInfoChanged("MisFiring Criteria Table single value written.", Color.Navy);
                                            } break;
                                        case 73:
                                            {
                                                ModbusInfoChanged("MisFiring Counter single value written.", Color.Navy);
                                            } break;
                                        case 107:
                                            {
                                                SpeedLimitChanged(StringResult);
                                            } break;

                                        case 37:
                                            {
                                                AutoDwellTimeChanged(StringResult);
                                            } break;
                                        case 75:
                                            {
                                                ModbusInfoChanged("Spark plug adjustment logged.", Color.Navy);
                                            } break;
                                        case 76:
                                            {
                                                ModbusInfoChanged("Spark plug replacement logged.", Color.Navy);
                                            } break;
                                        case 77:
                                            {
                                                ModbusInfoChanged("Last maintenance log removed.", Color.Navy);
                                                RemoveDgvMaintenanceLastItem("Remove Last.");
                                                // The device files its next record in the slot it
                                                // freed, so the log is read on from there.
                                                lock (UpdatedItems.LockerTabPage)
                                                {
                                                    if (UpdatedItems.MaintenanceLogRecordPointer > 0)
                                                        UpdatedItems.MaintenanceLogRecordPointer--;
                                                    UpdatedItems.TabPageChanged = true;
                                                }
                                            } break;
                                        case 74:
                                            {
                                                ModbusInfoChanged("Flag of auto adjustment of dwell time written.", Color.Navy);
                                            } break;
                                        case 38:
                                            {
                                                // A maintenance record is three registers (6 bytes)
                                                // followed by its own CRC at bytes 9 and 10. A bad
                                                // CRC marks that no next record is available.
                                                byte[] maintenanceDataBuf = new byte[]
                                                   {
                                                _readDataBuf[3],_readDataBuf[4],
                                                _readDataBuf[5],_readDataBuf[6],
                                                _readDataBuf[7],_readDataBuf[8]
                                                   };
                                                byte[] maintenanceReceivedCRC = ModbusUtility.CalculateCrc(maintenanceDataBuf);

                                                if ((_readDataBuf[9] == maintenanceReceivedCRC[0]) && (_readDataBuf[10] == maintenanceReceivedCRC[1]))
                                                {
                                                    // The record number starts out as the current
                                                    // pointer.
                                                    int recordNo = 0;
                                                    _nextMaintenanceLogRecordAvailable = true;
                                                    lock (UpdatedItems.LockerTabPage)
                                                    {
                                                        // With IsLogDeleted set, the record is filed one
                                                        // position back, never below 0, and the flag is
                                                        // cleared once it has been used. The "remove last"
                                                        // reply moves the pointer back instead and leaves
                                                        // the flag clear.
                                                        if (false == IsLogDeleted)
                                                        {
                                                            recordNo = UpdatedItems.MaintenanceLogRecordPointer;
                                                        }
                                                        else
                                                        {
                                                            if (UpdatedItems.MaintenanceLogRecordPointer >= 1)
                                                            {
                                                                recordNo = UpdatedItems.MaintenanceLogRecordPointer - 1;
                                                            }
                                                            else
                                                            {
                                                                recordNo = UpdatedItems.MaintenanceLogRecordPointer;
                                                            }

                                                        }
                                                    }
                                                    // The six data bytes are passed as they arrived,
                                                    // high byte first within each register.
                                                    MaintenanceLogRecordChanged(maintenanceDataBuf, recordNo);
                                                    IsLogDeleted = false;
                                                }
                                                else
                                                {
                                                    // A bad CRC also stops the pointer from moving on
                                                    // when SendCommand next reaches the last item.
                                                    _nextMaintenanceLogRecordAvailable = false;
                                                }
                                            }
                                            break;
                                        case 39:
                                           {
                                                ushort customisedParasQuantity;
                                                lock (UpdatedItems.LockerTabPage)
                                                {
                                                   customisedParasQuantity = UpdatedItems.CustomisedParasQuantity;
                                                }
                                                // SendCommand set CustomisedParasQuantity from the
                                                // segment it sent, so this loop reads exactly the
                                                // registers of this reply.
                                                ushort[] customisedParasData = new UInt16[customisedParasQuantity];
                                                for (int i = 0; i < customisedParasQuantity; i++)
                                                {
                                                    customisedParasData[i]= 
                                                            (UInt16)(((_readDataBuf[i*2+3]) << 8) + 
                                                                      (_readDataBuf[i*2+4]));
                                                }
                                                
                                                // While recording, the first reply creates the queue
                                                // and a CSV writer task. The header row lists every
                                                // logged register address, and ";" ends a row. Each
                                                // reply adds its values, and a full row is closed
                                                // once every segment has been read.
                                                if (!_stopRecording)
                                                {
                                                    if (!_fileWritting)
                                                    {
                                                        
                                                        _blockingCollection = new BlockingCollection<string>();
                                                        // The header is built under the list's SyncRoot, the
                                                        // same lock SendCommand takes while reading
                                                        // segments.
                                                        lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                                                        {
                                                          
                                                            foreach (CustomisedRequestItem item in UpdatedItems.CustomisedParasLogItems)
                                                            {
                                                                for (UInt16 i = 0; i < item.Quantity; ++i)
                                                                {
                                                                    UInt16 address = (UInt16)(item.StartingAddress + i);
                                                                    _blockingCollection.Add(address.ToString());
                                                                }
                                                            }
                                                            _blockingCollection.Add(";");
                                                          
                                                        }
                                                     
                                                        // The writer task drains the queue until
                                                        // CompleteAdding, then closes the file and clears
                                                        // the queue and the busy flag, also on an error. The queue being null
                                                        // afterwards is why the adds below check for null.
                                                        Task.Factory.StartNew(() =>
                                                        {
                                                            try
                                                            {
                                                                // The folder is created if it is missing;
                                                                // CreateDirectory does nothing when it already
                                                                // exists.
                                                                Directory.CreateDirectory(pathString);
                                                                // The name carries the date and time down to the
                                                                // second, so each recording gets its own file. The
                                                                // hour uses the H specifier, which has no leading
                                                                // zero.
                                                                string fileName = "LoggedParameters-" + DateTime.Now.ToString("yyMMddHmmss") + ".csv";

                                                                using (StreamWriter sw = new StreamWriter(System.IO.Path.Combine(pathString, fileName)))
                                                                {
                                                                    // GetConsumingEnumerable blocks until items arrive
                                                                    // and ends only after CompleteAdding, so the file
                                                                    // stays open for the whole recording.
                                                                    foreach (string item in _blockingCollection.GetConsumingEnumerable())
                                                                    {
                                                                        // The ";" marker becomes a line break and is never
                                                                        // written as text.
                                                                        if (item.Equals(";"))
                                                                        {
                                                                            sw.WriteLine();
                                                                        }
                                                                        else
                                                                        {
                                                                            sw.Write(item);
                                                                            sw.Write(Delimiter);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            finally
                                                            {
                                                                _blockingCollection = null;
                                                                _fileWritting = false;
                                                            }
                                                        });
                                                        _fileWritting = true;
                                                    }
                                                  
                                                    if (_blockingCollection == null)
                                                    {                                                        
                                                        break;
                                                    }
                                                    // An InvalidOperationException means adding has been
                                                    // completed, and the value is dropped.
                                                    for (int i = 0; i < customisedParasData.Length; ++i)
                                                    {
                                                        try
                                                        {
                                                            _blockingCollection.Add(customisedParasData[i].ToString());
                                                        }
                                                        catch (InvalidOperationException)
                                                        {

                                                        }
                                                    }
                                                
                                                    lock (UpdatedItems.LockerTabPage)
                                                    {           
                                                         lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                                                         {
                                                             // SendCommand increments the segment count before it
                                                             // sends, so after the last segment's request the
                                                             // count equals the number of segments. With three
                                                             // segments, the reply to segment 2 sees a count of 3
                                                             // and ends the row.
                                                             if (UpdatedItems.CustomisedParasLogSegment >=
                                                                    UpdatedItems.CustomisedParasLogItems.Count)
                                                             {
                                                               
                                                                try {
                                                                    _blockingCollection.Add(";");
                                                                }
                                                                catch (InvalidOperationException)
                                                                {
                                                                    // Adding may already have been completed
                                                                }
                                                             }
                                                      }

                                                   }

                                                    // While recording is on, the handler stops here. The
                                                    // code below runs only after recording has been
                                                    // stopped.
                                                    break;
                                                }
                                          
                                                // When recording has been stopped, the last values
                                                // are added, and once the row is complete the queue
                                                // is closed so the writer task can finish.
                                                if (_blockingCollection == null)
                                                {
                                                    break;
                                                }
                                                for (int i = 0; i < customisedParasData.Length; ++i)
                                                {
                                                    try
                                                    {
                                                        _blockingCollection.Add(customisedParasData[i].ToString());
                                                    }
                                                    catch (InvalidOperationException)
                                                    {

                                                    }
                                                }
                                                lock (UpdatedItems.LockerTabPage)
                                                {
                                                    lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                                                    {
                                                        // The queue is closed only at a row boundary, so the
                                                        // file ends with a complete row.
                                                        if (UpdatedItems.CustomisedParasLogSegment >=
                                                               UpdatedItems.CustomisedParasLogItems.Count)
                                                        {

                                                            try
                                                            {
                                                                _blockingCollection.Add(";");
                                                                _blockingCollection.CompleteAdding();
                                                            }
                                                            catch (InvalidOperationException)
                                                            {
                                                                // Adding may already have been completed
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            }
                                        case 78:
                                        case 79:
                                        case 80:
                                        case 81:
                                        case 82:
                                        case 83:
                                        case 84:
                                        case 85:
                                            {
                                               // Codes 78 to 85 are eight separate writes that
                                               // share one message.
                                               ModbusInfoChanged("Individual Dwell Time Written.", Color.Navy);
                                            }
                                            break;
                                        case 40:
                                            {
                                                AngleModeChanged(StringResult);
                                            } break;
                                        case 86:
                                            {
                                                ModbusInfoChanged("Angle Mode written.", Color.Navy);
                                            } break;
                                        case 205:
                                            {
                                                ModbusInfoChanged("Pickup Sensor Type written.", Color.Navy);
                                            }
                                            break;
                                        case 206:
                                            {
                                                ModbusInfoChanged("Trigger TypeA written.", Color.Navy);
                                            }
                                            break;
                                        case 220:
                                            {
                                                ModbusInfoChanged("Trigger TypeB written.", Color.Navy);
                                            }
                                            break;
                                        case 41:
                                            {
                                                short[] firingAnglesIndi = new short[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    firingAnglesIndi[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                FiringAnglesChanged(firingAnglesIndi);
                                            } break;
                                        case 48:
                                            {
                                                short[] slaveFiringAnglesIndi = new short[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    slaveFiringAnglesIndi[i] =
                                                            (short)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                SlaveFiringAnglesChanged(slaveFiringAnglesIndi);
                                            } break;
                                        case 87:
                                        case 88:
                                        case 89:
                                        case 90:
                                        case 91:
                                        case 92:
                                        case 93:
                                        case 94:
                                            {
                                                ModbusInfoChanged("Individual Firing Angle Written.", Color.Navy);
                                            } break;
                                        case 245:
                                        case 246:
                                        case 247:
                                        case 248:
                                        case 249:
                                        case 250:
                                        case 251:
                                        case 252:
                                            {
                                                ModbusInfoChanged("Slave Firing Angle Written.", Color.Navy);
                                            } break;
                                        case 42:
                                            {
                                                ushort[] firingOrders = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    firingOrders[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                FiringOrdersChanged(firingOrders);
                                            } break;
                                        case 47:
                                            {
                                                ushort[] slaveFiringOrders = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    slaveFiringOrders[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));
                                                }
                                                SlaveFiringOrdersChanged(slaveFiringOrders);
                                            } break;
                                        case 302:
                                            {

                                                // Eight unsigned registers. Code 303 below reads the
                                                // same layout for MasterTDCAngleChanged.
                                                ushort[] slaveTDCAngles = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    slaveTDCAngles[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                SlaveTDCAngleChanged(slaveTDCAngles);

                                            }
                                            break;
                                        case 303:
                                            {

                                                ushort[] masterTDCAngles = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    masterTDCAngles[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                MasterTDCAngleChanged(masterTDCAngles);

                                            }
                                            break;


                                        case 95:
                                        case 96:
                                        case 97:
                                        case 98:
                                        case 99:
                                        case 100:
                                        case 101:
                                        case 102:
                                            {
                                                ModbusInfoChanged("Firing Order Written.", Color.Navy);
                                            } break;
                                        case 237:
                                        case 238:
                                        case 239:
                                        case 240:
                                        case 241:
                                        case 242:
                                        case 243:
                                        case 244:
                                            {
                                                ModbusInfoChanged("Slave Firing Order Written.", Color.Navy);
                                            } break;
                                        case 43:
                                            {
                                                CamResetAngleChanged(convertDigitsToDouble(registerValue, 1));
                                            } break;
                                        case 44:
                                            {
                                                FlyWheelTeethChanged(StringResult);
                                            } break;
                                        case 103:
                                            {
                                                ModbusInfoChanged("Cam Tooth Angle written.", Color.Navy);
                                            } break;
                                        case 104:
                                            {
                                                ModbusInfoChanged("Flywheel Teeth written.", Color.Navy);
                                            } break;
                                        case 45:
                                            {

                                                // Added to count how many readings are done, for displaying percentage value
                                                short result = (short)(((_readDataBuf[3]) << 8) + (_readDataBuf[4]));
                                                // The index has already advanced past the item whose
                                                // reply this is, so index 9 is RequestedItems[8],
                                                // the first configuration register.
                                                // ConfigurationRegisters[j] pairs with index j + 9,
                                                // and the save list is cleared at its start.
                                                if (_requestedItemIndex == 9)
                                                {
                                                    UpdatedItems.ConfigurationToSave.Clear();
                                                }
                                                // The register ID and name come from the same
                                                // position in UpdatedItems.ConfigurationRegisters,
                                                // so that list must line up with the request list
                                                // from item 8 onward.
                                                UpdatedItems.ConfigurationToSave.Add(
                                                        new ConfigurationRegister(
                                                            UpdatedItems.ConfigurationRegisters[
                                                                _requestedItemIndex - 9].Id,
                                                            UpdatedItems.ConfigurationRegisters[
                                                                _requestedItemIndex - 9].Name,
                                                                result));
                                                
                                                // Refresh progress when available
                                                if (UpdatedItems.RequestedItems.Count <= _requestedItemIndex)
                                                {
                                                    
                                                    // Save configurations to file
                                                    UpdatedItems.ReadingConfiguration =false;
                                                    // Clearing ReadingConfiguration and setting
                                                    // TabPageChanged make the next ReadPort pass force
                                                    // Initial, so polling returns to the normal list
                                                    // once the file is written.
                                                    lock (UpdatedItems.LockerTabPage)
                                                    {
                                                       UpdatedItems.TabPageChanged=true;
                                                    }
                                                    {
                                                        try
                                                        {
                                                            // Create an XmlWriterSettings object with the correct options.
                                                            XmlWriterSettings writerSettings = new XmlWriterSettings();
                                                            writerSettings.Indent = true;
                                                            writerSettings.NewLineChars = Environment.NewLine;

                                                            // Create the XmlWriter object and write some content.
                                                            using (XmlWriter writer = XmlWriter.Create(UpdatedItems.ConfigurationSaveFilePath, writerSettings))
                                                            {
                                                                writer.WriteStartDocument();
                                                                writer.WriteStartElement("Configuration");

                                                                String elementValue;
                                                                // Firmware 10000 and above is shown as the hundreds
                                                                // with a dot after the first digit; for example,
                                                                // 10512 gives "1.05". Below 10000 the dot goes after
                                                                // the second digit; for example, 9113 gives "91.13".
                                                                // A value under 10 would throw here.
                                                                if (nfirmwareVer >= 10000)
                                                                {
                                                                    elementValue = (nfirmwareVer / 100).ToString();
                                                                    elementValue = elementValue.Insert(1, ".");
                                                                }
                                                                else
                                                                {
                                                                    elementValue = nfirmwareVer.ToString();
                                                                    elementValue = elementValue.Insert(2, ".");
                                                                }
                                                                writer.WriteStartElement("Version_Unitdetails");
                        writer.WriteElementString("Firmware",
                            elementValue);
                                                                elementValue = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                                                                elementValue = elementValue.Substring(2);

                                                                writer.WriteElementString("PC_Software", elementValue);
                                                                if (!string.IsNullOrEmpty(strSerilaNo))
                                                                {
                                                                    // The serial number and the name pass through
                                                                    // formatCharacters, so only letters, digits, '.',
                                                                    // '_', ',', '-' and spaces are saved.
                                                                    writer.WriteElementString("Unit_SerialNo", formatCharacters(strSerilaNo));
                                                                }
                                                                else
                                                                {
                                                                    writer.WriteElementString("Unit_SerialNo", "");
                                                                }
                                                                if (!string.IsNullOrEmpty(unitname))
                                                                {
                                                                    writer.WriteElementString("Unit_Name", formatCharacters(unitname));
                                                                }
                                                                else
                                                                {
                                                                    writer.WriteElementString("Unit_Name", "");
                                                                }

                                                                
                                                                elementValue = NonVolatileMemoryParameterAddressChecksum.ToString();

                                                                writer.WriteElementString("Non-Volatile_Memory_Parameter_Address_Checksum", elementValue);
                                                                elementValue = EventSequentialNumber.ToString();

                                                                writer.WriteElementString("Event_Sequential_Number", elementValue);
                                                                elementValue = ProductionBatchID.ToString();

                                                                writer.WriteElementString("Production_Batch_ID", elementValue);
                                                                elementValue = DeviceIDInBatch.ToString();

                                                                writer.WriteElementString("Device_ID_in_Batch", elementValue);
                                                                elementValue = HardwareID.ToString();

                                                                writer.WriteElementString("Hardware_ID",elementValue);
                                                                elementValue = NumberOfCylindersMax.ToString();

                                                                writer.WriteElementString("Number_of_Cylinders_Max", elementValue);

                                                                // Closes Version_Unitdetails. The registers follow
                                                                // as its siblings inside Configuration.
                                                                writer.WriteEndElement();
 
                                                                writer.WriteString(Environment.NewLine);
                                                                // Registers are written in the order their replies
                                                                // arrived.
                                                                foreach (ConfigurationRegister reg in UpdatedItems.ConfigurationToSave)
                                                                {
                                                                    writer.WriteString(Environment.NewLine);

                                                                    writer.WriteStartElement("HoldingRegister");
                                                                    writer.WriteElementString("ID", reg.Id.ToString());
                                                                    writer.WriteElementString("Name", reg.Name);
                                                                    writer.WriteElementString("Value", reg.Value.ToString());
                                                                    writer.WriteEndElement();
                                                                    writer.WriteString(Environment.NewLine);
                                                                }

                                                                writer.WriteEndElement();
                                                                writer.WriteEndDocument();
                                                            }
                                                            
                                                            // Shown only when the whole file has been written.
                                                            SaveLoadInfoChanged("Done saving configuration file.",
                                                                                          Color.Navy);
                                                        }
                                                        catch (IOException ex)
                                                        {                                                           
                                                            // Only IOException is caught here. The message box
                                                            // blocks the reader thread until it is closed.
                                                            MessageBox.Show(ex.Message);
                                                            SaveLoadInfoChanged("Failed saving configuration file.",
                                                                                        Color.Red);
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                     string progressStr = "Reading configuration registers in progress: ";


                                                    // Progress uses the advanced index. For example,
                                                    // index 30 of 60 items gives 50%.
                                                    int progress = (_requestedItemIndex) * 100 
                                                        / UpdatedItems.RequestedItems.Count;
                                                    string progressMsg = progressStr + progress + "%";
                                                    ModbusInfoChanged(progressMsg, Color.Navy);
                                                }
                                                
                                            }
                                            break;
                                        case 105:
                                            {
                                                
                                                string progressStr = "Writing configuration registers in progress: ";


                                                // _configRegistersWritten is counted when each code
                                                // 105 write is sent, so the percentage counts the
                                                // current write as done.
                                                int progress = (_configRegistersWritten) * 100 /
                                                    UpdatedItems.ConfigurationToWrite.Count;
                                                string progressMsg = progressStr + progress + "%";
                                                ModbusInfoChanged(progressMsg, Color.Navy);
                                                // Registers whose write was confirmed are removed
                                                // from the dictionary. Anything left when the last
                                                // write is answered is reported to the form as
                                                // "err".
                                                UpdatedItems.ConfigurationToWriteDict.Remove(_itemToWrite.RegisterAddress);
                                                if (UpdatedItems.ConfigurationToWrite.Count <=
                                                    _configRegistersWritten)
                                                {
                                                    // The count of writes sent has reached the list
                                                    // size, so this reply answers the last write of the
                                                    // load.
                                                    UpdatedItems.WritingConfiguration = false;
                                                    String writeStatus = "";
                                                    lock (UpdatedItems.LockerTabPage)
                                                    {
                                                        UpdatedItems.TabPageChanged = true;
                                                    }
                                                    // Any address still in the dictionary had no
                                                    // confirmed write, so the status is "err". An empty
                                                    // dictionary gives an empty status.
                                                    if (UpdatedItems.ConfigurationToWriteDict.Count >0)
                                                    {
                                                        writeStatus = "err";
                                                    }
                                                    // The form receives the status before the done
                                                    // message.
                                                    ParametersWrittenChanged(writeStatus);
                                                    SaveLoadInfoChanged("Done loading configuration.",
                                                                        Color.Navy);
    
                                                }
                                            }
                                            break;
                                        case 208:
                                            {
                                                ModbusInfoChanged("Reset Counters Written", Color.Navy);
                                            } break;
                                        case 211:
                                            {
                                                ushort[] curveLengths = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    curveLengths[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                CurveLengthChanged(curveLengths);
                                            } break;
                                        case 212:
                                            {
                                                ushort[] misfireCounter = new UInt16[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    misfireCounter[i] =
                                                            (UInt16)(((_readDataBuf[i * 2 + 3]) << 8) +
                                                                      (_readDataBuf[i * 2 + 4]));

                                                }
                                                MisfireCounterChanged(misfireCounter);
                                            } break;
                                        case 213:
                                            {
                                                VoltageCurvelengthThresholdChanged(StringResult);
                                            } break;
                                        case 214:
                                            {
                                                CurrentDevThresholdChanged(convertDigitsToDouble(registerValue, 2));
                                            } break;
                                        case 215:
                                            {
                                                ModbusInfoChanged("Voltage Curvelength Threshold written.", Color.Navy);
                                            } break;
                                        case 216:
                                            {
                                                ModbusInfoChanged("Current Deviation Threshold written.", Color.Navy);
                                            } break;

                                        case 223:
                                            {
                                                ModbusInfoChanged("BatchID written.", Color.Navy);
                                            } break;
                                        case 224:
                                            {
                                                ModbusInfoChanged("DevID in Batch written", Color.Navy);
                                            } break;

                                        case 229:
                                            {
                                                ModbusInfoChanged("Alarm Conditions Flag written.", Color.Navy);
                                            } break;
                                        case 277:
                                            {
                                                ModbusInfoChanged("Binary Output Config written.", Color.Navy);
                                            } break;
                                        case 276:
                                            {
                                                ModbusInfoChanged("Output Pulses Negative Flag written.", Color.Navy);
                                            } break;

                                        case 321:
                                            {
                                                ModbusInfoChanged("Manufacture and Type written", Color.Navy);
                                            } break;

                                        case 322:
                                            {
                                                ModbusInfoChanged("Reset Tooth Gap Factor written", Color.Navy);
                                            } break;

                                        case 323:
                                            {
                                                ModbusInfoChanged("Use Reset Tooth Gap Factor Flag written", Color.Navy);
                                            } break;



                                        case 221:
                                            {
                                                // Stored for the code 222 reply that follows it.
                                                nBatchID = registerValue;
                                                break;
                                            }

                                        case 222:
                                            {
                                                // The device key is the batch ID in the high 16 bits
                                                // and the ID within the batch in the low 16 bits.
                                                // For example, batch 1 and device 2 give 0x00010002,
                                                // formatted as "0000000000010002". nBatchID comes
                                                // from the code 221 reply, which is requested just
                                                // before 222.
                                                uint deviceId = (uint)((nBatchID << 16) + registerValue);
                                                string firmwareSuffix = "_" + nfirmwareVer.ToString();
                                                // The key is printed as 16 hex digits, and the first
                                                // eight are always 0 because deviceId has only 32
                                                // bits. The int shift above wraps for batch IDs of
                                                // 0x8000 and above, but the cast to uint keeps the
                                                // same 32 bits.
                                                string strid = string.Format("{0:x16}", deviceId);
                                                // The device row is added with the current name, or
                                                // its stored name is updated when it differs. Quotes
                                                // in the name are doubled for the SQL text, and the
                                                // key contains only hex digits.
                                                if (!LogDatabase.DeviceRowExists("Device_Details", strid))
                                                {
                                                    Dictionary<string, string> itemsdevice = new Dictionary<string, string>();
                                                    itemsdevice.Add("Device_id", strid);
                                                    itemsdevice.Add("Device_name", UpdatedItems.currDeviceName);
                                                    LogDatabase.Insert("Device_Details", itemsdevice);
                                                }
                                                else
                                                {
                                                    string SQL1 = string.Format("SELECT Device_name from Device_Details where  Device_id = '{0}';", strid);
                                                    if (!LogDatabase.ExecuteScalar(SQL1).Equals(UpdatedItems.currDeviceName))
                                                    {
                                                        SQL1 = "UPDATE Device_Details set Device_name = '" + UpdatedItems.currDeviceName.Replace("'", "''") + "' where Device_id = '" + strid + "'";
                                                        LogDatabase.ExecuteNonQuery(SQL1);
                                                    }
                                                }
                                                // The table name is eventlog_<16 hex
                                                // digits>_<firmware>, with _<serial> appended when
                                                // the serial number has any ASCII letters or digits.
                                                // CollectEventRecord builds the same name and drops
                                                // records whose name differs from currLogTable.
                                                string strorgtablename = "eventlog_" + string.Format("{0:x16}", deviceId) + firmwareSuffix;
                                                string unitstrSerilaNo = RemoveSpecialCharacters(strSerilaNo);
                                                if (!string.IsNullOrEmpty(unitstrSerilaNo))
                                                {
                                                    strorgtablename = strorgtablename + "_" + unitstrSerilaNo;
                                                }
                                                if (!string.IsNullOrEmpty(currLogTable))
                                                {
                                                    // A change of device, firmware or serial number
                                                    // clears the view and starts a new scan.
                                                    if (!currLogTable.Equals(strorgtablename))
                                                    {
                                                        currLogTable = strorgtablename;
                                                        ClearEventLogView("clear");
                                                        bLogscan = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // First table after start-up: the scan starts with
                                                    // no interruption target, and the view shows a
                                                    // loading message.
                                                    currLogTable = strorgtablename;
                                                    bLogscan = true;
                                                    nEvenlogiteruptionNo = 0;
                                                    LogScanInfoChanged("Event Log Loading....", Color.Yellow);
                                                }
                                                break;
                                            }


                                        default:
                                            break; // No Read Handler code for that request code
                                    }
                                }
                            }
                        }
                    _timeOutErrorCounter = 0;// Device response, reset the error counter
                    ResetReceiveDataState();
                }
                
                
            }
            else if (_readDataIndex >= ErrorResponseLength)
            {
                // An exception reply is handled once five bytes are present, and the timer is
                // stopped as it is for a normal reply.
                _modbusTimeoutTimer.Stop();
                // The CRC covers the slave ID, function code and exception code, and is compared
                // with bytes 3 and 4.
                byte[] dataBuf = new byte[ErrorResponseLength - 2];
                Array.Copy(_readDataBuf, 0, dataBuf, 0, ErrorResponseLength - 2);
                byte[] receivedCRC = ModbusUtility.CalculateCrc(dataBuf);
                string exceptionInfo = "";
                if (_readDataBuf[ErrorResponseLength - 2] !=
                    receivedCRC[0] ||
                    _readDataBuf[ErrorResponseLength - 1] !=
                    receivedCRC[1])
                {

                    exceptionInfo =
                        "CheckSum Error";
                    ModbusInfoChanged(exceptionInfo,
                                                 Color.Red);

                    byte[] filledData =
                                    new byte[_readDataIndex];
                    Array.Copy(_readDataBuf, 0,
                               filledData, 0, _readDataIndex);
                    String strerror = ModbusUtility.
                        ByteArrayToString(filledData);

                    String crcString =
                        ModbusUtility.ByteArrayToString(receivedCRC);
                    Log.Error("CRC Error, Request : " +
                        ModbusUtility.ByteArrayToString(requestCommand)
                        + " Reply: " + strerror
                        + " - " + crcString);
                    /*When modbus checksum error, read configuration and write configuration is cancelled*/
                    CheckCancelSaveLoad("There is response time out error during saving the configuration. The configuration saving will be canceled.",
                                               "Response time out error ", ref UpdatedItems.ReadingConfiguration);
                    CheckCancelSaveLoad("There is response time out error during writing the configuration. The configuration loading will be canceled.",
                                                "Response time out error ", ref UpdatedItems.WritingConfiguration);

                }
                else
                {

                    // The register address is taken from bytes 2 and 3 of the request still held
                    // in requestCommand, where SendCommand put the address of the request that
                    // failed.
                    byte[] startRef = new byte[2];
                    Array.Copy(requestCommand, 2, startRef, 0, 2);
                    int startRefInt = ModbusUtility.ByteArrayToInt(startRef);
                    // Continue with exception code
                    if ((UpdatedItems.ReadingConfiguration == false) &&
                           (UpdatedItems.WritingConfiguration == false))
                    {
                        // Byte 2 is the Modbus exception code. Text is built only outside a
                        // configuration save or load, so during those exceptionInfo stays empty
                        // and only the log line records the exception. A code with no case here,
                        // such as 0x09, also leaves the text empty.
                        switch (_readDataBuf[2])
                        {
                            case 0x01:
                                 exceptionInfo =
                                    "Illegal Function.";
                                break;
                            case 0x02:

                                // An unknown-register exception is not shown until the firmware
                                // version is known. It is also not shown for 41009 and 41010 on
                                // 9000–9099, or for 43403 and 43404 on other firmware, because
                                // SendCommand treats those addresses as optional.
                                if (nfirmwareVer > 0)
                                {
                        
                                    if ((nfirmwareVer >= 9000) && (nfirmwareVer <= 9099))
                                    {
                                        if ((startRefInt != 41009) && (startRefInt != 41010))
                                        {
                                        exceptionInfo =
                                            "Unknown Register: " +
                                             (startRefInt).ToString();

                                        }


                                    }else
                                    {
                                        if ((startRefInt == 43403) || (startRefInt == 43404))
                                        {
                                        }
                                        else
                                        {
                                        
                                            exceptionInfo =
                                             "Unknown Register: " +
                                             (startRefInt).ToString();
                                        }
                                    }
                                    
                                }
                                break;
                            case 0x03:
                                if (IsAdvancedUser)
                                {
                                    exceptionInfo =
                                        "Value out of Range (Address = " +
                                        (ModbusUtility.ByteArrayToInt(startRef)).ToString() +
                                        " )";
                                }
                                else
                                {
                                    exceptionInfo =
                                            "Value out of Range";
                                }
                                break;
                            case 0x04:
                                exceptionInfo =
                                    "Slave Device Failure.Address at: " +
                                    (ModbusUtility.ByteArrayToInt(startRef)).ToString();
                                break;
                            case 0x05:
                                exceptionInfo =
                                    "Acknowledge.";
                                break;
                            case 0x06:
                                exceptionInfo =
                                    "Slave Device Busy.";
                                break;
                            case 0x07:
                                exceptionInfo =
                                    "Negative Acknowledge.";
                                break;
                            case 0x08:
                                exceptionInfo =
                                    "Memory Parity Error.";
                                break;
                            case 0x0A:
                                exceptionInfo =
                                    "Gateway Path Unavailable.";
                                break;
                            case 0x0B:
                                exceptionInfo =
                                    "Gateway Target Device Failed to Respond.";
                                break;

                        }
                    }
                    /*Update progress of read configuration*/
                    if (45 == _requestedItemCode)
                    {
                        // A code 45 read that got an exception adds nothing to
                        // ConfigurationToSave. The save still finishes once the index passes the
                        // end of the list, so that register is missing from the file.
                        if (UpdatedItems.RequestedItems.Count <= _requestedItemIndex)
                        {
                            // Save configurations to file
                            UpdatedItems.ReadingConfiguration = false;
                           
                            lock (UpdatedItems.LockerTabPage)
                            {
                                UpdatedItems.TabPageChanged = true;
                            }
                            {
                                // The file is written with the same layout as in the normal code
                                // 45 path.
                                try
                                {
                                    // Create an XmlWriterSettings object with the correct options.
                                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                                    writerSettings.Indent = true;
                                    writerSettings.NewLineChars = Environment.NewLine;

                                    // Create the XmlWriter object and write some content.
                                    using (XmlWriter writer = XmlWriter.Create(UpdatedItems.ConfigurationSaveFilePath, writerSettings))
                                    {
                                        writer.WriteStartDocument();
                                        writer.WriteStartElement("Configuration");
                                        String elementValue;
                                        if (nfirmwareVer >= 10000)
                                        {
                                            elementValue = (nfirmwareVer / 100).ToString();
                                            elementValue = elementValue.Insert(1, ".");
                                        }
                                        else
                                        {
                                            elementValue = nfirmwareVer.ToString();
                                            elementValue = elementValue.Insert(2, ".");
                                        }
                                        writer.WriteStartElement("Version_Unitdetails");
                                        writer.WriteElementString("Firmware",
                                            elementValue);
                                        elementValue = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                                        elementValue = elementValue.Substring(2);
                                        writer.WriteElementString("PC_Software", elementValue);
                                        if (!string.IsNullOrEmpty(strSerilaNo))
                                        {
                                            writer.WriteElementString("Unit_SerialNo", formatCharacters(strSerilaNo));
                                        }
                                        else
                                        {
                                            writer.WriteElementString("Unit_SerialNo", "");
                                        }
                                        if (!string.IsNullOrEmpty(unitname))
                                        {
                                            writer.WriteElementString("Unit_Name", formatCharacters(unitname));
                                        }
                                        else
                                        {
                                            writer.WriteElementString("Unit_Name", "");
                                        }
                                        elementValue = NonVolatileMemoryParameterAddressChecksum.ToString();

                                        writer.WriteElementString("Non-Volatile_Memory_Parameter_Address_Checksum", elementValue);
                                        elementValue = EventSequentialNumber.ToString();

                                        writer.WriteElementString("Event_Sequential_Number", elementValue);
                                        elementValue = ProductionBatchID.ToString();

                                        writer.WriteElementString("Production_Batch_ID", elementValue);
                                        elementValue = DeviceIDInBatch.ToString();

                                        writer.WriteElementString("Device_ID_in_Batch", elementValue);
                                        elementValue = HardwareID.ToString();

                                        writer.WriteElementString("Hardware_ID", elementValue);
                                        elementValue = NumberOfCylindersMax.ToString();

                                        writer.WriteElementString("Number_of_Cylinders_Max", elementValue);

                                        writer.WriteEndElement();

                                        writer.WriteString(Environment.NewLine);
                                        foreach (ConfigurationRegister reg in UpdatedItems.ConfigurationToSave)
                                        {
                                            writer.WriteString(Environment.NewLine);

                                            writer.WriteStartElement("HoldingRegister");
                                            writer.WriteElementString("ID", reg.Id.ToString());
                                            writer.WriteElementString("Name", reg.Name);
                                            writer.WriteElementString("Value", reg.Value.ToString());
                                            writer.WriteEndElement();
                                            writer.WriteString(Environment.NewLine);
                                        }

                                        writer.WriteEndElement();
                                        writer.WriteEndDocument();
                                    }

                                    SaveLoadInfoChanged("Done saving configuration file.",
                                                                  Color.Navy);
                                }
                                catch (IOException ex)
                                {                                    
                                    MessageBox.Show(ex.Message);
                                    SaveLoadInfoChanged("Failed saving configuration file.",
                                                                Color.Red);
                                }
                            }

                        }
                        else
                        {
                            string progressStr = "Reading configuration registers in progress: ";


                            int progress = (_requestedItemIndex) * 100
                                / UpdatedItems.RequestedItems.Count;
                            string progressMsg = progressStr + progress + "%";
                            ModbusInfoChanged(progressMsg, Color.Navy);
                        }

                    }
                    /*Update progress of write configuration*/
                    if (105 == _requestedItemCode)
                    {
                   
                        

                        // A code 105 write that got an exception still counts toward progress, but
                        // its address stays in ConfigurationToWriteDict, so the final status is
                        // "err".
                        string progressStr = "Writing configuration registers in progress: ";


                        int progress = (_configRegistersWritten) * 100 /
                            UpdatedItems.ConfigurationToWrite.Count;
                        string progressMsg = progressStr + progress + "%";
                        ModbusInfoChanged(progressMsg, Color.Navy);
                        if (UpdatedItems.ConfigurationToWrite.Count <=
                            _configRegistersWritten)
                        {
                            UpdatedItems.WritingConfiguration = false;
                            String writeStatus = "";
                            lock (UpdatedItems.LockerTabPage)
                            {
                                UpdatedItems.TabPageChanged = true;
                            }
                            if (UpdatedItems.ConfigurationToWriteDict.Count > 0)
                            {
                                writeStatus = "err";
                            }
                            ParametersWrittenChanged(writeStatus);
                            SaveLoadInfoChanged("Done loading configuration.",
                                                Color.Navy);

                        }
                        
                    }
                    byte[] filledData = new byte[_readDataIndex];
                    Array.Copy(_readDataBuf, 0,
                               filledData, 0, _readDataIndex);
                    String strerror = ModbusUtility.
                        ByteArrayToString(filledData);
                    // display exception
                    if ((UpdatedItems.ReadingConfiguration==false) &&
                           (UpdatedItems.WritingConfiguration==false))
                    {
                       
                        // Shown in crimson only outside a save or a load.
                        ModbusInfoChanged(exceptionInfo,
                         Color.Crimson);

                    }
                    Log.Error("Modbus Exception, " +
                        exceptionInfo + " ,Request: " +
                    ModbusUtility.ByteArrayToString(requestCommand)
                    + " Reply: " + strerror);
                }
                // An exception reply also resets the timeout counter, because the device did
                // answer.
                _timeOutErrorCounter = 0;// Device response, reset the error counter
                ResetReceiveDataState();
                // After an exception for a coil voltage chunk, the remaining chunks of that coil
                // are skipped as well.
                CheckCoilValtageError();
            }
        }
        /*Update error mesage and progress during read configuration and write configuration*/
        private void CheckCancelSaveLoad(String msg, String tilteMessage, ref bool modeActive)
        {
            // Shows the warning, clears the given mode flag and forces Initial, so polling
            // rebuilds its normal request list. It does nothing if the mode was not active.
            if (modeActive)
            {
                // MessageBox.Show is modal on the calling thread, which for every call in this
                // class is the reader thread, so polling pauses until the box is closed.
                System.Windows.Forms.MessageBox.Show(msg,
                                        tilteMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Passing the flag by reference lets one method clear either ReadingConfiguration
                // or WritingConfiguration.
                modeActive = false;
                lock (UpdatedItems.LockerTabPage)
                {
                    UpdatedItems.TabPageChanged = true;
                }

            }
        }

        /// <summary>
        /// Creates the event table for a device key, or renames an existing table with the same
        /// key. The name is put into the SQL text directly; the shown caller builds it only from
        /// letters, digits and underscores.
        /// </summary>
        private static bool CheckDatabaseTable(string tableName)
        {
          
            // log_id holds the device's record number and crc_no holds the record CRC.
            // CollectEventRecord uses them to tell new, changed and unchanged records apart, and
            // the remaining columns hold formatted text.
            string sql = "CREATE TABLE " + tableName + @" (
                                [id] integer PRIMARY KEY ASC ON CONFLICT Ignore AUTOINCREMENT UNIQUE NOT NULL
                               ,[log_id] integer  NOT NULL
                               ,[running] text
                               ,[firing_angle] text
                               ,[raw_speed] text
                               ,[filtered_speed] text
                               ,[dwell_time] text
                               ,[max_dwell_time] text
                               ,[interpo_analog_input] text
                               ,[alternative_anaolog_input] text
                               ,[suply_voltage] text
                               ,[peak_charging_current] text(200)
                               ,[peak_voltage] text(200)
                               ,[misfiring_count] text(200)
                               ,[event_time] text
                               ,[written_time] text
                               ,[event_type_id] integer
                               ,[event_attribute_id] integer
                               ,[crc_no] integer NOT NULL
                               ,[event_count] text
                               );";
            string fixTablename = "";
            string sqlShowTab = "";
           
            // Table names are matched on their first two underscore parts, that is, on the device
            // key alone. A table from another firmware or serial of the same device is renamed to
            // the new name instead of creating a second table. In LIKE, '_' also matches any
            // single character.
            string[] nameParts = tableName.Split('_');
            if (nameParts.Length >= 3)
            {
                // For example, "eventlog_0000000000010002_9113_AB12" gives the pattern
                // "eventlog_0000000000010002_%".
                fixTablename = nameParts[0] + "_" + nameParts[1] + "_%";
            }
            
            DataTable dt = new DataTable();
            string quotedPattern = string.Format("\"{0}\"", fixTablename);
            sqlShowTab = string.Format("SELECT name from sqlite_master WHERE type = 'table' AND name LIKE {0}",quotedPattern);
            dt=LogDatabase.GetDataTable(sqlShowTab, false);
            // No table with this device key exists yet, so a new one is created.
            if (dt.Rows.Count <= 0)
            {                    
                if (LogDatabase.ExecuteNonQuery(sql) > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            string ExistTableName="";
            // The loop stops on an exact match. Otherwise ExistTableName ends as the last row
            // found, and that table is renamed.
            for (int i = 0; i < dt.Rows.Count; i++)
            { 
               // Rows whose name is null are skipped.
               if(dt.Rows[i]["name"]!=null)
               {
                   
                   ExistTableName = dt.Rows[i]["name"].ToString();
                   ExistTableName = ExistTableName.Trim();
                   if (ExistTableName.Equals(tableName))
                   {
                       break;

                   }
               }

            }
            if (ExistTableName.Equals(tableName))
            {
                return true;
            }
            // The renamed table keeps its rows, so earlier records of the same device stay in the
            // table under the new name.
            String sql1 = "ALTER TABLE " + ExistTableName +" RENAME TO " + tableName;

            if (LogDatabase.ExecuteNonQuery(sql1) > 0)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Like the other fixed-table checks below, this creates the table only when TableExists
        /// reports it missing, so it can run on every start.
        /// </summary>
        public static void CheckParamDatabaseTable(string tableName)
        {

            // Register_id is the key, and an insert with a duplicate key is ignored through ON
            // CONFLICT Ignore.
            string sql = "CREATE TABLE " + tableName + @" (
                                [Register_id] ntext PRIMARY KEY ASC ON CONFLICT Ignore  UNIQUE NOT NULL
                               ,[Function_Code] ntext  NOT NULL
                               ,[Param_Name] ntext
                               ,[AutoIncrement] bool
                               ,[Signed] bool
                               ,[Selected] bool
                               ,[StartValue] ntext
                               ,[EndValue] ntext
                               ,[Step] ntext
                               ,[Timeinterval] ntext
                               );";

            if(!LogDatabase.TableExists(tableName))
            {                    
                 LogDatabase.ExecuteNonQuery(sql);              
            }
          
        }
        /// <summary>
        /// Device_Details holds one row per device key with the device name.
        /// </summary>
        public static void CheckDeviceTable(string tableName)
        {

            string sql = "CREATE TABLE " + tableName + @" (
                                [Device_id] ntext PRIMARY KEY ASC ON CONFLICT Ignore  UNIQUE NOT NULL
                               ,[Device_name] ntext  
                                 );";

            if (!LogDatabase.TableExists(tableName))
            {
                LogDatabase.ExecuteNonQuery(sql);
            }

        }

        /// <summary>
        /// Creates a single-column table only when it is missing.
        /// </summary>
        public static void CheckLogParameterViewTable(string tableName)
        {
            

            string sql = "CREATE TABLE " + tableName + @" (
                                [Paramater] ntext PRIMARY KEY ASC ON CONFLICT Ignore  UNIQUE NOT NULL
                          
                                 );";

            if (!LogDatabase.TableExists(tableName))
            {
                LogDatabase.ExecuteNonQuery(sql);
            }

        }


        /// <summary>
        /// Holds one width per column name; the constructor creates Log_gdv and Offline_Log_gdv
        /// with this layout.
        /// </summary>
        public static void CheckLogdgvDBTable(string tableName)
        {


            string sql = "CREATE TABLE " + tableName + @" (
                                [Col_name] text PRIMARY KEY ASC ON CONFLICT Ignore  UNIQUE NOT NULL
                               ,[width] text NOT NULL
                                );";

            if (!LogDatabase.TableExists(tableName))
            {
                LogDatabase.ExecuteNonQuery(sql);
            }
        }


        /// <summary>
        /// Turns one 51-register event record into a row of the current device's event table and
        /// tells the view when the row is new or changed. The device row in Device_Details is
        /// checked first. The record is dropped unless the table name rebuilt from it equals
        /// currLogTable; otherwise it is decoded into integer and text columns, inserted or updated
        /// under LockLogdatabase, and filtered by the ini view options before
        /// EventLogRecordRowsChanged is raised.
        /// </summary>
        private void CollectEventRecord(ushort[] eventlogdata, byte[] crcdata)
        {
            // A null array is ignored.
            if (eventlogdata != null)
            {
                // Registers 2 and 3 form the device key, high word first, formatted the same way
                // as in the code 222 handler.
                UInt32 deviceid = (((UInt32)eventlogdata[2] << 16) + eventlogdata[3]);
                string strid = string.Format("{0:x16}", deviceid);
                // The device row is kept in step with the current device name for every record
                // stored.
                if (!LogDatabase.DeviceRowExists("Device_Details", strid))
                {
                    Dictionary<string, string> itemsdevice = new Dictionary<string, string>();
                    itemsdevice.Add("Device_id", strid);
                    itemsdevice.Add("Device_name", UpdatedItems.currDeviceName);
                    LogDatabase.Insert("Device_Details", itemsdevice);
                }
                else
                {

                    string SQL1 = string.Format("SELECT Device_name from Device_Details where  Device_id = '{0}';", strid);
                    string strdevname = LogDatabase.ExecuteScalar(SQL1);
                    if (!strdevname.Equals(UpdatedItems.currDeviceName))
                    {
                        SQL1 = "UPDATE Device_Details set Device_name = '" + UpdatedItems.currDeviceName.Replace("'", "''") + "' where Device_id = '" + strid + "'";
                        LogDatabase.ExecuteNonQuery(SQL1);
                    }


                }
                // The name is rebuilt from the record's own key together with the current firmware
                // and serial number, so a record from another device never matches currLogTable.
                string strorgtablename = "eventlog_" + strid + "_" + nfirmwareVer.ToString();
                string unitstrSerilaNo = RemoveSpecialCharacters(strSerilaNo);
                if (!string.IsNullOrEmpty(unitstrSerilaNo))
                {
                    strorgtablename = strorgtablename + "_" + unitstrSerilaNo;
                }
                // With no table chosen yet the record is dropped, after the device row has already
                // been written.
                if (string.IsNullOrEmpty(currLogTable))
                {
                    return;
                }
                else
                {
                    if (!currLogTable.Equals(strorgtablename))
                    {
                        return;
                    }
                    
                }
                bool IsNewTable = false;

                // The two record CRC bytes are read with BitConverter, low byte first on
                // little-endian machines, so {0x34, 0x12} gives 4660.
                UInt16 crcnum = BitConverter.ToUInt16(crcdata,0);

               
              
                 // textRows holds the text columns and integerData holds log_id and crc_no. The
                 // same dictionaries are later passed to the view event.
                 Dictionary<string, string> textRows = new Dictionary<string, string>();

                 Dictionary<string,  int> integerData = new Dictionary<string,  int>();
                 Dictionary<string, DateTime> dateTimeData = new Dictionary<string, DateTime>();
                 string existingValue;

                           // The record number is stored as log_id and serves as the row key.
                           UInt16 recoderno = eventlogdata[RecorNumberOffset];                      

                            // Register 5 is stored as event_count.
                            UInt16 eventItemNo = eventlogdata[5];
                            integerData.Add("log_id", recoderno);
                            integerData.Add("crc_no", crcnum);
                            UInt16 evevntid = eventlogdata[EventIdOffset];
                            textRows.Add("event_type_id", evevntid.ToString());
                            // Only the low four bits of the attribute register are used, so 0x0023
                            // gives level 3.
                            UInt16 eventlevel = (UInt16)(eventlogdata[AttibutrIdOffset] & 0x000F);
                            textRows.Add("event_attribute_id", eventlevel.ToString());
                            // Date layout: register 9 holds the year offset from 2000 in its high
                            // byte and the month in its low byte. Register 8 holds the day in its
                            // high byte and the second in its low byte. Register 7 holds the hour
                            // in its low byte and the minute in its high byte. For example, 0x1803
                            // gives 2024-03.
                            string datetime = string.Format("{0:0000}", 2000 + (eventlogdata[9] >> 8)) + "-" + string.Format("{0:00}", (eventlogdata[9] & 0xff)) + "-" + string.Format("{0:00}", (eventlogdata[8] >> 8))
                            + " " + string.Format("{0:00}", (eventlogdata[7] & 0xff)) + ":" + string.Format("{0:00}", (eventlogdata[7] >> 8)) + ":" + string.Format("{0:00}", (eventlogdata[8] & 0xff));
                            DateTime res;
                            string edatetim = null;
                            // If the fields do not form a valid date, placeholder text is stored.
                            // res is then left at DateTime.MinValue, so the day filter below
                            // depends on the edatetim check.
                            if (DateTime.TryParseExact(datetime, "yyyy-MM-dd HH:mm:ss", null,
                                System.Globalization.DateTimeStyles.None, out res))
                            {
                                // Only a valid date is stored as it stands, and edatetim records
                                // that it parsed.
                                textRows.Add("event_time", datetime);
                                edatetim = datetime;
    
                            }
                            else
                            {
                                textRows.Add("event_time", " -  -  - ");
    
                            }
                            DateTime now = DateTime.Now;

                            // written_time is the PC's local time, in the current culture's short
                            // date and long time formats.
                            textRows.Add("written_time", now.ToShortDateString() + "  " + now.ToLongTimeString());
                            textRows.Add("event_count", eventItemNo.ToString());


                            //Event Parameter ID,Data
                            Dictionary<ushort, ushort> eventparaDict = new Dictionary<ushort, ushort>();
                            
                            // Twenty (id, value) pairs start at register LogParameterOffset (10);
                            // the last index read is 49, inside the 51 registers. Only ids present
                            // in EventLogParameterValues are kept, and for a repeated id the first
                            // value wins.
                            for (int i = 0; i < 20; i++)
                            {
                                UInt16 paraid = eventlogdata[LogParameterOffset + (i * 2)];
                                UInt16 paradata = eventlogdata[LogParameterOffset + (i * 2) + 1];

                                

                                if ((UpdatedItems.EventLogParameterValues.TryGetValue(paraid, out existingValue)))
                                {
                                    if (!eventparaDict.ContainsKey(paraid))
                                    eventparaDict.Add(paraid, paradata);
                                }
                            }

                            String strCurrent = "";
                            String strVolatge = "";
                            String strCylinder = "";


                            // Sorting by id keeps the per-coil and per-cylinder lines in order,
                            // Coil 1 to Coil 8.
                            foreach (KeyValuePair<ushort, ushort> pair in eventparaDict.OrderBy(key => key.Key))
                            {
                                // Each column is filled at most once; the TryGetValue checks skip
                                // a second value for the same column.
                                switch (pair.Key)
                                {
                                    case 31002:
                                        // The same conversion as for the code 13 reply, then
                                        // rounded to a whole degree: 1234 gives -12.3, which is
                                        // stored as "-12".
                                        if (!textRows.TryGetValue("firing_angle", out existingValue))
                                        {
                                            //compatiable old data is int16 type

                                            double Offsetdegree = (Math.Round(double.Parse(convertDigitsToDouble((short)pair.Value, 2)), 1));
                                            Offsetdegree = Offsetdegree * -1;

                                            textRows.Add("firing_angle",string.Format("{0:0}", (Offsetdegree)));
                                        }
                                     break;

                                    case 32000:
                                         if (!textRows.TryGetValue("raw_speed", out existingValue))
                                        {
                                            // Speeds are stored as whole numbers.
                                            textRows.Add("raw_speed", string.Format("{0:0}",pair.Value));
                                        }
                                          
                                    break;
                                    case 32001:
                                        if (!textRows.TryGetValue("filtered_speed", out existingValue))
                                        {
                                            textRows.Add("filtered_speed", string.Format("{0:0}", pair.Value));
                                        }
                                       
                                    break;

                                    case 33000:
                                     if (!textRows.TryGetValue("running", out existingValue))
                                        {
                                            // A value of 1 is stored as Running, and any other
                                            // value as Stopped.
                                            textRows.Add("running", (pair.Value == 1 ? "Running" : "Stopped"));
                                        }
                                       
                                    break;
                                    case 32100:
                                        if (!textRows.TryGetValue("interpo_analog_input", out existingValue))
                                        {
                                            // One decimal, so 123 becomes "12.3".
                                            textRows.Add("interpo_analog_input",
                                                 convertDigitsToDouble(pair.Value, 1));
                                        }
                                      
                                    break;

                                   case 2906:
                                         if (!textRows.TryGetValue("alternative_anaolog_input", out existingValue))
                                        {
                                            textRows.Add("alternative_anaolog_input",
                                             convertDigitsToDouble(pair.Value, 1));
                                        }
                                    break;

                                    case 32101:
                                         if (!textRows.TryGetValue("suply_voltage", out existingValue))
                                        {
                                         textRows.Add("suply_voltage",
                                           convertDigitsToDouble(pair.Value, 1));

                                        }
                                    break;

                                    case 41000:
                                        if (!textRows.TryGetValue("dwell_time", out existingValue))
                                        {
                                            // Two decimals, as for the dwell time reply.
                                            textRows.Add("dwell_time",
                                            convertDigitsToDouble(pair.Value, 2));
                                        }
                                          
                                    break;
                                    case 2908:
                                        if (!textRows.TryGetValue("max_dwell_time", out existingValue))
                                        {
                                            textRows.Add("max_dwell_time",
                                         convertDigitsToDouble(pair.Value, 2));
                                        }
                                    break;

                                    case 34100:
                                    case 34101:
                                    case 34102:
                                    case 34103:
                                    case 34104:
                                    case 34105:
                                    case 34106:
                                    case 34107:
                                          
                                            // Register 34100 + n is coil n + 1; the values have
                                            // two decimals. For example, value 150 is shown as
                                            // "Coil 1: 1.50".
                                            strCurrent += "Coil " + (pair.Key + 1 - 34100).ToString() + ": " +
                                              convertDigitsToDouble(pair.Value, 2) + System.Environment.NewLine;
                                        
                                        
                                    break;
                                    case 34400:
                                    case 34401:
                                    case 34402:
                                    case 34403:
                                    case 34404:
                                    case 34405:
                                    case 34406:
                                    case 34407:
                                        
                                           // Register 34400 + n is coil n + 1, with one decimal.
                                           // Id 34401 with value 2305 gives "Coil 2: 230.5".
                                           strVolatge += "Coil " + (pair.Key + 1 - 34400).ToString() + ": " +
                                            convertDigitsToDouble(pair.Value, 1) + System.Environment.NewLine;
                                       
                                        
                                    break;

                                    case 48300:
                                    case 48301:
                                    case 48302:
                                    case 48303:
                                    case 48304:
                                    case 48305:
                                    case 48306:
                                    case 48307:
                                         // Register 48300 + n is cylinder n + 1, shown as a whole
                                         // count.
                                         strCylinder += "Cylinder " + (pair.Key + 1 - 48300).ToString() + ": " +
                                             string.Format("{0:0}", pair.Value) + System.Environment.NewLine;
                                        
                                        
                                    break;
                                }    
                              
                            }

                            // The per-coil and per-cylinder text is stored only when at least one
                            // id of that group was present.
                            if (!"".Equals(strCurrent))
                                {

                                    if (!textRows.TryGetValue("peak_charging_current", out existingValue))
                                    {
                                        textRows.Add("peak_charging_current", strCurrent);
                                    }

                                }
                                if (!"".Equals(strVolatge))
                                {
                                    if (!textRows.TryGetValue("peak_voltage", out existingValue))
                                    {
                                        textRows.Add("peak_voltage", strVolatge);
                                    }
                                }
                                if (!"".Equals(strCylinder))
                                {
                                     if (!textRows.TryGetValue("misfiring_count", out existingValue))
                                    {
                                         textRows.Add("misfiring_count", strCylinder);
                                    }
                                }

                            /*INSERT OR UPDATE EVENT LOG TABLE*/
                            bool newdata = false;
                            bool newrow = false;
                            // DatabaseTableReady is static and is set on the first record after
                            // start-up, so the table check or rename runs once per process, not
                            // once per device.
                            lock (LockLogdatabase)
                            {
                                if (!DatabaseTableReady)
                                {
                                   
                                    CheckDatabaseTable(strorgtablename);
                                    DatabaseTableReady = true;
                                    IsNewTable = true;

                                }

                                if (LogDatabase != null)
                                {

                                    // A record number not yet in the table is inserted. A known
                                    // record number with a different CRC is updated in place. A
                                    // known number with the same CRC is left alone and not
                                    // reported.
                                    if (!LogDatabase.RowExists(strorgtablename, recoderno.ToString()))
                                    {
                                        // A record number not yet in the table is inserted with
                                        // every decoded column.
                                        LogDatabase.InsertMulti(strorgtablename, integerData, textRows, dateTimeData);
                                        newdata = true;
                                    }
                                    else if (!LogDatabase.RowExists(strorgtablename, (int)recoderno, crcnum))
                                    {
                                        // The update is limited to the row with this log_id.
                                        string cmd = string.Format("log_id = {0} ",recoderno);

                                        // Rebuild this record in the database, keeping the other records
                                        if (LogDatabase.Update(strorgtablename, textRows, crcnum,
                                               cmd) > 0)
                                        {
                                            newrow = true;

                                        }
                                        
                                        else
                                        {
                                            Log.Error(strorgtablename + "Update Error:" + cmd);
                                        }

                                        
                                    }
                                }
                            }

                // The ini file is opened and read for every stored record, so option changes take
                // effect from the next record without a restart.
                string ConfigFileName = "C:/IgnitionData/" + "\\Ignition.ini";
               
                IniFile iniFile = new IniFile(ConfigFileName);

                //Exclue event type information,Warming, Error
                int ExculeEventInformation = iniFile.ReadValue("Option", "EventTypeInformation", Settings.Option.EventTypeInformation);
                int ExculeEventWarming = iniFile.ReadValue("Option", "EventTypeWarning", Settings.Option.EventTypeWarning);
                int ExculeEventError =  iniFile.ReadValue("Option", "EventTypeError", Settings.Option.EventTypeError);
                int LogViewDays = iniFile.ReadValue("Option", "LogViewDays", Settings.Option.LogViewDays);
                //Days
                TimeSpan eventtimespan = now - res;
                // For example, with LogViewDays 1, an event 12 hours old gives 1.5, truncated to
                // 1, and is shown; one 30 hours old gives 2.25, truncated to 2, and is hidden.
                double eventDays = eventtimespan.TotalDays + 1;
                // The view filters apply only to an existing table. Rows are still stored in the
                // database before the filters run; the filters only decide whether the view is
                // told.
                if (IsNewTable == false)
                {
                    // With a day limit set, a record whose date did not parse is not shown.
                    if ((LogViewDays > 0) && string.IsNullOrEmpty(edatetim))//LogViewDays=0 means everything should be view
                    {
                        return;
                    }
                    if ((LogViewDays != 0) && (((int)eventDays) > LogViewDays))//LogViewDays=0 means everything should be view
                    {
                        return;
                    }

                    // Attribute levels 1, 2 and 3 are hidden unless the matching ini option is
                    // exactly 1.
                    if ((eventlevel == 1) && (ExculeEventInformation != 1))
                    {
                        return;  
                    }
                    if ((eventlevel == 2) && (ExculeEventWarming !=1))
                    {
                        return;
                    }
                    if ((eventlevel == 3) && (ExculeEventError !=1))
                    {
                        return;
                    }
                }
                // Right after the table check, every record that gets this far is reported, even
                // one that was already in the table.
                if ((IsNewTable == true) || (newdata == true) ||(newrow==true))
                {
                    EventLogRecordRowsChanged(currLogTable, IsNewTable,newrow, integerData, textRows);
                }

            }
            
                    
        }
      

        /// <summary>
        /// An EncodingType outside the four listed leaves encoding null, so GetString then throws.
        /// </summary>
        public static string ByteArrayToString(byte[] bytes, EncodingType encodingType)
        {
            Encoding encoding = null;
            switch (encodingType)
            {
                case EncodingType.ASCII:
                    encoding = new ASCIIEncoding();
                    break;
                case EncodingType.Unicode:
                    encoding = new UnicodeEncoding();
                    break;
                case EncodingType.UTF7:
                    encoding = new UTF7Encoding();
                    break;
                case EncodingType.UTF8:
                    encoding = new UTF8Encoding();
                    break;
            }
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Selects the encoding ByteArrayToString uses.
        /// </summary>
        public enum EncodingType
        { ASCII = 0, Unicode = 1, UTF7 = 2, UTF8 = 3 };

        /// <summary>
        /// DataReadDone lets the next ReadPort pass send a request; the buffer index and error
        /// check are cleared for the next reply.
        /// </summary>
        private void ResetReceiveDataState()
        {
            lock (LockerModbusComState)
            {
                ModbusComState = CommunicationState.DataReadDone;
            }
            // PortReadBuffer is not cleared here; Write clears it before the next request goes
            // out.
            _readDataIndex = 0;
            _modbusErrorState = ModbusErrorState.NotChecked;
        }

        
        
        /// <summary>
        /// Called from the ReadPort loop whenever no reply is pending. In Initial it rebuilds the
        /// request list for the active mode and returns. In DataReadDone it sends one frame, either
        /// the oldest queued write or the next read item after the page-specific address updates
        /// and skip rules, then sets DataSent and restarts the timeout timer. A skipped read item
        /// returns early without sending and leaves the state unchanged, so the next pass tries the
        /// item after it.
        /// </summary>
        public void SendCommand()
        {
            CommunicationState state;
            lock (LockerModbusComState)
            {
                state = ModbusComState;
            }
            // Initial means the request list must be rebuilt for the active mode. Only one mode is
            // chosen, in this order of priority, and nothing is sent on this pass.
            if (state == CommunicationState.Initial)
            {
                if (!UpdatedItems.WritingConfiguration)
                {
                    // With no load in progress the flag is cleared, so the next load queues its
                    // writes afresh.
                    _configWritesQueued = false;
                }
                if (UpdatedItems.ReadingConfiguration)
                {
                    // A save reads its list from item 0.
                    UpdatedItems.InitConfigurationRequests();
                    _requestedItemIndex = 0;
                }
                else if (UpdatedItems.WritingConfiguration)
                {
                    // A tab change while the load runs forces Initial again: the writes are queued
                    // and counted once per load.
                    if (!_configWritesQueued)
                    {
                        UpdatedItems.InitConfigurationWrites();
                        _configRegistersWritten = 0;
                        _configWritesQueued = true;
                    }
                    _requestedItemIndex = 0;
                }
                else if (UpdatedItems.ReadingEventLogAttribute)
                {
                    UpdatedItems.InitEventlogAttributeRequests();
                    _requestedItemIndex = 0;
                }
                else if (UpdatedItems.ReadingOutPutFlagAttribute)
                {
                    UpdatedItems.InitOutPutFlagAttributeRequests();
                    _requestedItemIndex = 0;
                }
                else if (UpdatedItems.Rs485SetupConfiguration)
                {
                    UpdatedItems.InitRs485SetupRequets();
                    _requestedItemIndex = 0;
                }
                else
                {
                    // Normal polling keeps _requestedItemIndex where it was. The send path wraps
                    // it to 0 if it is past the end of the new list.
                    UpdatedItems.Initialize();
                }
                // The list is ready, so the state moves to DataReadDone and the first frame goes
                // out on a later pass.
                ResetReceiveDataState();
                return;
            }
            // Nothing is sent while a reply is still awaited.
            if (CommunicationState.DataReadDone != state)
            {
                return;
            }
            // Queued writes always go before polling reads.
            lock (UpdatedItems.LockerWritten)
            {
                if (UpdatedItems.WrittenItems.Count > 0)
                {
                    // The write is removed from the queue before it is sent, so if its reply never
                    // comes, it is not sent again.
                    _itemToWrite = UpdatedItems.WrittenItems.Dequeue();
                    _writeItemAvailable = true;
                }
                else
                {
                    _writeItemAvailable = false;
                }
            }
            if (_writeItemAvailable)
            {
                // Function 0x10 frames carry address, register count (RegisterValue), the
                // DataArray bytes, then the CRC. requestCommand is 32 bytes, so DataArray can hold
                // at most 22 bytes.
                if (0x10 == _itemToWrite.FunctionCode)
                {
                    requestCommand[0] = Settings.Option.SlaveID;
                    requestCommand[1] = _itemToWrite.FunctionCode;
                    // Note: 40001 is encoded in the String parameter as 0, 40002 as 1, etc
                    requestCommand[2] =
                        (byte)(_itemToWrite.RegisterAddress >> 8);
                    requestCommand[3] =
                        (byte)(_itemToWrite.RegisterAddress & 0x00FF);
                    requestCommand[4] =
                        (byte)(_itemToWrite.RegisterValue >> 8);
                    requestCommand[5] =
                        (byte)(_itemToWrite.RegisterValue & 0x00FF);
                    // A write reply echoes slave ID, function code, address and quantity or value,
                    // plus CRC, so it is always 8 bytes however long the request was.
                    _expectedDataByteLength = 8; // 4 + 2 byte crc + slaveid
                    _requestedItemCode = _itemToWrite.ItemNameCode;
                    // DataArray is copied in after the six header bytes.
                    Array.Copy(_itemToWrite.DataArray, 0,
                               requestCommand, 6,
                               _itemToWrite.DataArray.Length);
                    // The CRC covers the six header bytes and the data. With four data bytes it is
                    // computed over ten bytes and stored at positions 10 and 11, and twelve bytes
                    // are sent.
                    byte[] headCmd = new byte[6 +
                                  _itemToWrite.DataArray.Length];
                    Array.Copy(requestCommand, 0,
                                    headCmd, 0,
                                    6 +
                                     _itemToWrite.DataArray.Length);
                    byte[] crc = ModbusUtility.CalculateCrc(headCmd);
                    requestCommand[6 + _itemToWrite.DataArray.Length] = crc[0];
                    requestCommand[7 + _itemToWrite.DataArray.Length] = crc[1];
                    Write(requestCommand, 0, 8 + _itemToWrite.DataArray.Length);
                    // After the device name is written, batch ID, device ID and name are queued
                    // for reading back, in that order, because the 222 handler uses the batch ID
                    // from 221.
                    if (_requestedItemCode == 106)//added to read device serial no and device name
                    {
                        UpdatedItems.RequestedItems.Add(
                            new RequestedItem(3, 40100, 1, 221));//BatchID
                        UpdatedItems.RequestedItems.Add(
                            new RequestedItem(3, 40101, 1, 222));//DevID in Batch
                        UpdatedItems.RequestedItems.Add(
                            new RequestedItem(3, 40200, UpdatedItems.DeviceNameSize, 106));//Device Name
                    }

                }
                else
                {
                    requestCommand[0] = Settings.Option.SlaveID;
                    requestCommand[1] = _itemToWrite.FunctionCode;
                    // Note: 40001 is encoded in the String parameter as 0, 40002 as 1, etc
                    requestCommand[2] =
                        (byte)(_itemToWrite.RegisterAddress >> 8);
                    requestCommand[3] =
                        (byte)(_itemToWrite.RegisterAddress & 0x00FF);
                    // A non-zero shortRegisterValue takes precedence over RegisterValue; a value
                    // of 0 falls back to RegisterValue.
                    if (0 == _itemToWrite.shortRegisterValue)
                    {
                        requestCommand[4] =
                            (byte)(_itemToWrite.RegisterValue >> 8);
                        requestCommand[5] =
                            (byte)(_itemToWrite.RegisterValue & 0x00FF);
                    }
                    else
                    {
                        requestCommand[4] =
                            (byte)(_itemToWrite.shortRegisterValue >> 8);
                        requestCommand[5] =
                            (byte)(_itemToWrite.shortRegisterValue & 0x00FF);
                    }
                    _expectedDataByteLength = 8; // 4 + 2 byte crc + slaveid
                    _requestedItemCode = _itemToWrite.ItemNameCode;
                    // Only configuration-load writes, code 105, count toward load progress.
                    if (_requestedItemCode == 105)
                    {
                        _configRegistersWritten++;
                    }
                    // The CRC covers the six header bytes.
                    byte[] headCmd = new byte[6];
                    Array.Copy(requestCommand, 0, headCmd, 0, 6);
                    byte[] crc = ModbusUtility.CalculateCrc(headCmd);
                    requestCommand[6] = crc[0];
                    requestCommand[7] = crc[1];
                    Write(requestCommand, 0, 8);
                    // Single-register writes are logged with their address and item code.
                    Log.Info(string.Format("Send Msg : RegisterAddress {0},ItemNameCode {1} ",
                        (int)_itemToWrite.RegisterAddress,_itemToWrite.ItemNameCode));

                }

            }
            else
            {
                // The lock is held while the item is chosen and its address is updated. Reply
                // handlers take the same lock to move the index or the pointers.
                lock (UpdatedItems.LockerTabPage)
                {
                    // An empty list sends nothing and leaves the state at DataReadDone, so the
                    // next pass tries again.
                    if (0 == UpdatedItems.RequestedItems.Count)
                    {
                        return;
                    }
                    if (_requestedItemIndex >=
                                UpdatedItems.RequestedItems.Count)
                    {
                        // Past the end of the list, the cycle starts again at item 0.
                        _requestedItemIndex = 0;
                    }
                    if (UpdatedItems.TabPage.EventLog ==
                        UpdatedItems.CurrentTabPage)
                    {
                       

                        // On the event-log page, item 13 is the event-log read, and its address is
                        // set just before each send.
                        if (_requestedItemIndex == 13)
                        {
                            // A pointer of 200 or more also restarts at 10000 with the pointer set
                            // to 1, so after a restart the next request reads 10104.
                            if (UpdatedItems.EventLogRecordPointer < 200)
                            {
                                // Each event-log request spans 104 registers from 10000. For
                                // example, pointer 3 gives 10312. 20296 is 10000 + 104 × 99, and
                                // past it the scan wraps to 10000 with the pointer set to 1.
                                int address = 10000 + 104 * UpdatedItems.EventLogRecordPointer;
                                if (address <= 20296)
                                {
                                    UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress = (ushort)address;
                                    UpdatedItems.EventLogRecordPointer++;
                                }
                                else
                                {
                                    UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress = 10000;
                                    UpdatedItems.EventLogRecordPointer = 1;
                                }
                            }
                            else
                            {
                                UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress = 10000;
                                UpdatedItems.EventLogRecordPointer = 1;

                            }
                        }
                    }
                    else if (UpdatedItems.TabPage.Maintenance ==
                        UpdatedItems.CurrentTabPage)
                    {
                        // The maintenance log holds records 0 to 498, four registers each from
                        // 21000; for example, pointer 3 reads 21012. At the last item the pointer
                        // advances only if the previous reply found a record. With no record at
                        // pointer 0, record 0 is read again.
                        if (UpdatedItems.MaintenanceLogRecordPointer >= 499)
                        {
                            _requestedItemIndex = 0;
                        }
                        if (_requestedItemIndex ==
                            UpdatedItems.RequestedItems.Count - 1)
                        {
                            if (_nextMaintenanceLogRecordAvailable)
                            {
                                // Item 0 is the maintenance read, and its address moves to the
                                // next record only when the last reply found one.
                                UpdatedItems.MaintenanceLogRecordPointer++;
                                UpdatedItems.RequestedItems[0].StartingAddress = (ushort)
                                    (21000 + 4 * UpdatedItems.MaintenanceLogRecordPointer);
                            }
                            // If it is saying there is no next log, 
                            // read from the first log again to 
                            // check if there is any log at the begining
                            else if (0 == UpdatedItems.MaintenanceLogRecordPointer)
                            {
                                UpdatedItems.RequestedItems[0].StartingAddress = (ushort)
                                    (21000 + 4 * UpdatedItems.MaintenanceLogRecordPointer);
                            }
                           
                        }
                      }
                    else if (UpdatedItems.TabPage.LogCustomisedParas ==
                        UpdatedItems.CurrentTabPage)
                    {
                        // Each pass reads one segment of the customised list into item 0 and wraps
                        // to segment 0 after the last. The incremented segment count is what tells
                        // the reply handler that a CSV row is complete.
                        lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                        {
                            if (UpdatedItems.CustomisedParasLogItems.Count <=
                                                     UpdatedItems.CustomisedParasLogSegment)
                            {
                                UpdatedItems.CustomisedParasLogSegment = 0;
                            }

                            // Item 0 is reused for each segment, so its address and quantity
                            // change on every pass.
                            UpdatedItems.RequestedItems[0].StartingAddress =
                                             UpdatedItems.CustomisedParasLogItems[
                                                 (int)UpdatedItems.CustomisedParasLogSegment].StartingAddress;
                            UpdatedItems.RequestedItems[0].Quantity =
                                            UpdatedItems.CustomisedParasLogItems[
                                                (int)UpdatedItems.CustomisedParasLogSegment].Quantity;
                            // The segment's start address and quantity are stored in UpdatedItems
                            // for the reply handler.
                            UpdatedItems.CustomisedParas00Id =
                                UpdatedItems.RequestedItems[0].StartingAddress;
                            UpdatedItems.CustomisedParasQuantity =
                                UpdatedItems.RequestedItems[0].Quantity;
                            ++UpdatedItems.CustomisedParasLogSegment;
                        }
                    }

                    ushort startingAddress = UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress;
                    // A skipped item advances the index without sending and leaves the state at
                    // DataReadDone, so the next ReadPort pass sends the following item. The
                    // timeout timer is restarted so the skip is not counted as a lost reply.
                    if (false==RequestProximityOfResetToCrankTooth && startingAddress == 31015)
                    {
                        ++_requestedItemIndex;
                        _modbusTimeoutTimer.Stop();               
                        _modbusTimeoutTimer.Start();
                        return;  // Skip "Extended Reset Tooth Count" if not applicable
                    }
                    // Ignore addresses which are not available for earlier firmware
                    if ((nfirmwareVer >= 9000) && (nfirmwareVer <= 9119))
                    {
                        if ((startingAddress == 44019) || (startingAddress == 41017))
                        {
                           
                            // Without a return here, the same call goes on to send the following
                            // item. The later checks still compare against the skipped item's
                            // address.
                            ++_requestedItemIndex;
                            _modbusTimeoutTimer.Stop();
                            _modbusTimeoutTimer.Start();
                        }
                    }
                    // Firmware 10000 or lower, including 0 before the version is known, skips
                    // 41018 and carries on to send the following item.
                    if (nfirmwareVer <= 10000)
                    {

                        if ((startingAddress == 41018))
                        {
                            ++_requestedItemIndex;
                            _modbusTimeoutTimer.Stop();
                            _modbusTimeoutTimer.Start();
                        }
                    }
                    // Firmware outside 9000–9099, which includes 0, takes this branch.
                    if ((nfirmwareVer < 9000) || (nfirmwareVer > 9099))
                    {
                            if ((startingAddress == 43403) || 
                                (startingAddress == 43404) || 
                                ((startingAddress == 40103) && nfirmwareVer == 9113) ||
                                ((startingAddress == 43102) && nfirmwareVer == 9113))
                            {
                                ++_requestedItemIndex;
                                _modbusTimeoutTimer.Stop();
                                _modbusTimeoutTimer.Start();

                                return;  																											
                            }
                            else if ((startingAddress == 48000) &&
                                     (UpdatedItems.TabPage.FirmWareParas != UpdatedItems.CurrentTabPage) 
                                     && 
                                     (UpdatedItems.RequestedItems[_requestedItemIndex].ItemNameCode != 254))
                            {
                                // Outside the firmware parameter page and the code 254 item,
                                // register 48000 is read from 45050 on firmware outside 9000–9099.
                                // The branch below maps it the other way for 9000–9099.
                                UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress = 45050;
                            }
                    }
                    else if ((nfirmwareVer >= 9000) && (nfirmwareVer <= 9099))
                    {
                        // These addresses are skipped on 9000–9099 and are not sent.
                        if ((startingAddress == 41009) || (startingAddress == 41010) || 
                            (startingAddress == 44011) || (startingAddress == 44020) ||
                           (startingAddress == 45170) || (startingAddress == 45150) ||
                            (startingAddress == 31013) ||
                            (startingAddress == 20400) ||
                            (startingAddress == 31014) ||
                            (startingAddress == 33104) || (startingAddress == 40180)
                            || (startingAddress == 44016) ||(startingAddress == 44003) 
                            || (startingAddress == 40103) || (startingAddress ==43102)
                            )
                        {
                            ++_requestedItemIndex;
                            _modbusTimeoutTimer.Stop();
                            _modbusTimeoutTimer.Start();
                            return;  																											
                        }
                        else if ((startingAddress == 45050) &&
                            (UpdatedItems.TabPage.FirmWareParas != UpdatedItems.CurrentTabPage) 
                            && 
                            (UpdatedItems.RequestedItems[_requestedItemIndex].ItemNameCode != 254))
                        {
                            UpdatedItems.RequestedItems[_requestedItemIndex].StartingAddress = 48000;
                        }
                    }
                    // Write-only registers in the request list are skipped because reading them
                    // would only return exceptions.
                    foreach (WriteOnlyRegister item in UpdatedItems.WriteOnlyRegisterList)
                    {
                        if (startingAddress == item.Id)
                        {
                            ++_requestedItemIndex;
                            _modbusTimeoutTimer.Stop();
                            _modbusTimeoutTimer.Start();
                            return;
                        }
                    }

                    // A read frame is the slave ID, function code, start address, register
                    // quantity and CRC: eight bytes in all.
                    requestCommand[0] = Settings.Option.SlaveID;
                    requestCommand[1] = UpdatedItems.
                        RequestedItems[_requestedItemIndex].FunctionCode;
                    // Note: 40001 is encoded in the String 
                    // parameter as 0, 40002 as 1, etc
                    requestCommand[2] =
                        (byte)(UpdatedItems.RequestedItems
                                    [_requestedItemIndex].StartingAddress >> 8);
                    requestCommand[3] =
                        (byte)(UpdatedItems.RequestedItems
                                    [_requestedItemIndex].StartingAddress & 0x00FF);
                    // The quantity also fixes the expected reply length: 3 header bytes, 2 per
                    // register and 2 CRC bytes, so a 10-register read expects 25 bytes.
                    requestCommand[4] =
                        (byte)(UpdatedItems.RequestedItems
                                    [_requestedItemIndex].Quantity >> 8);
                    requestCommand[5] =
                        (byte)(UpdatedItems.RequestedItems
                                    [_requestedItemIndex].Quantity & 0x00FF);
                    // 5 + 2 byte crc + slaveid + function code
                    _expectedDataByteLength =
                        UpdatedItems.RequestedItems
                                    [_requestedItemIndex].Quantity * 2 + 5;
                    _requestedItemCode = UpdatedItems.
                                RequestedItems[_requestedItemIndex].ItemNameCode;
                    // The CRC over the first six bytes is stored low byte first.
                    byte[] head = new byte[6];
                    Array.Copy(requestCommand, 0, head, 0, 6);
                    byte[] crc = ModbusUtility.CalculateCrc(head);
                    requestCommand[6] = crc[0];
                    requestCommand[7] = crc[1];

                    Write(requestCommand, 0, 8);
                    // The index is advanced right after sending, so reply handlers see the index
                    // of the next item, not the one answered.
                    _requestedItemIndex++;
                }
            }
            // DataSent makes ReadPort start reading. The 1 s timer then runs until a complete
            // reply stops it or a timeout is flagged.
            lock (LockerModbusComState)
            {
                ModbusComState = CommunicationState.DataSent;
            }
            
            // The debug log prints all 32 bytes of requestCommand, not just the frame.
            if (bdebuglog==true)
            {
                Log.Info("WriteCmd: " + ByteArrayToHexString(requestCommand));
            }
            // Stop followed by Start restarts the interval, so the full second is counted from
            // this send.
            _modbusTimeoutTimer.Stop();
            _modbusTimeoutTimer.Start();
        }
        /// <summary> 
        /// Generate checksume for the send data
        /// </summary> 
        /// <param name="message"> 
        /// It's the application data unit where CRC should be applies 
        /// </param> 
        /// <param name="CRC"> 
        /// CRC array reference result 
        /// </param> 
        internal void GetCRC(byte[] message, ref byte[] CRC)
        {

            // Modbus CRC-16: start value 0xFFFF, reflected polynomial 0xA001, low byte first. The
            // last two bytes of message are not included, because they are the CRC slot.
            ushort CRCFull = 0xFFFF;
            // CRCHigh and CRCLow only mirror the bytes written into CRC.
            byte CRCHigh = 0xFF, CRCLow = 0xFF;

            // Only message.Length - 2 bytes are included, so the caller passes the frame with two
            // CRC bytes reserved at its end. For example, 01 03 00 00 00 01 followed by the two
            // reserved bytes gives the CRC 84 0A.
            for (int i = 0; i < (message.Length) - 2; i++)
            {
                CRCFull = (ushort)(CRCFull ^ message[i]);

                for (int j = 0; j < 8; j++)
                {
                    ushort LSB;
                    LSB = (ushort)(CRCFull & 0x0001);
                    CRCFull = (ushort)((CRCFull >> 1) & 0x7FFF);

                    if (LSB == 1)
                        CRCFull = (ushort)(CRCFull ^ 0xA001);
                }
            }
            // CRC[0] receives the low byte, the order in which Modbus frames carry it.
            CRC[1] = CRCHigh = (byte)((CRCFull >> 8) & 0xFF);
            CRC[0] = CRCLow = (byte)(CRCFull & 0xFF);
        }

        /// <summary> 
        /// Check data integrity based on CRC 
        /// </summary> 
        /// <param name="response"> 
        /// The response from Modbus device 
        /// </param> 
        private bool CheckResponse(byte[] response)
        {

            // Checks the whole response in place, whereas ProcessReceivedData uses
            // ModbusUtility.CalculateCrc on a copy without the last two bytes.
            byte[] CRC = new byte[2];
            GetCRC(response, ref CRC);
            // Check whether response from Modbus device 
            // equal the expected response
            if (CRC[0] == response[response.Length - 2] &&
                        CRC[1] == response[response.Length - 1])
                return true;
            else
                return false;

        }
        public void Open()
        {
            // Ensure port is closed before attempting to open
            Close();
            // Close runs first and raises "Connection closed", so every Open reports that before
            // its own result.
            disconnectTriggered = false;
            // Set the port's settings
            try
            {
                // The port settings are read from Settings.Port on each Open.
                _serialPort.PortName = Settings.Port.PortName;
                _serialPort.BaudRate = Settings.Port.BaudRate;
                _serialPort.Parity = Settings.Port.Parity;
                _serialPort.DataBits = Settings.Port.DataBits;
                _serialPort.StopBits = Settings.Port.StopBits;
                _serialPort.Handshake = Settings.Port.Handshake;

                // Set the read/write timeouts
                _serialPort.ReadTimeout = 50;
                _serialPort.WriteTimeout = 50;

                // SerialPort.Open throws IOException for a port that does not exist and
                // UnauthorizedAccessException for one that is in use; the catches below handle
                // both.
                _serialPort.Open();
                // Finalisation of the base stream is suppressed while the port is open; Dispose
                // re-registers it.
                GC.SuppressFinalize(_serialPort.BaseStream);
                _serialPort.DiscardInBuffer();
                _serialPort.DiscardOutBuffer();
                // The reader starts only after a successful open and buffer discard. If any of
                // those steps throws, this line is skipped.
                StartReading();
                if (IsOpen)
                {
                    bConnected = true;
                    MyUSBDeviceConnected = true;
                
                    Log.Debug("Open Port Success");
                        
                }
            }
            catch (IOException ioex)
            {
                PortStatusChanged(string.Format(
                                                "{0} does not exist,{1}",
                                            Settings.Port.PortName, ioex.ToString()),
                                            Color.Red);
                Log.Error(string.Format(
                                                "{0} does not exist,{1}",
                                            Settings.Port.PortName, ioex.ToString()));

                
            }
            catch (UnauthorizedAccessException e)
            {
                PortStatusChanged(string.Format(
                                                "Unable to open port {0},{1}",
                                            Settings.Port.PortName, e.ToString()),
                                            Color.Red);
                Log.Error(string.Format(
                                                "Unable to open port {0},{1}",
                                            Settings.Port.PortName, e.ToString()));
            }
            catch (Exception e)
            {
                PortStatusChanged(string.Format(
                                              "{0}",e.ToString()),
                                            Color.Red);
                Log.Error(string.Format(
                                               "{0}", e.ToString()));
            }
            // If the port is open, send status
            if (_serialPort.IsOpen == true)
            {
                PortStatusChanged(string.Format(
                                                "{0} Connected", Settings.Port.PortName),
                                            Color.Green);
            }
            else
            {
                // Also reached after any failed open, so a failure is reported twice: first the
                // exception text, then this message.
                PortStatusChanged(string.Format(
                                                "Unable to open port {0}", Settings.Port.PortName),
                                            Color.Red);                
            }
        }
        public void Close()
        {
            // Stop reading
            StopReading();
            // Close the serial port
            try
            {
                // Stopping the timer means no timeout is flagged for a request cut off by closing
                // the port.
                _modbusTimeoutTimer.Stop();
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.DiscardInBuffer();
                    _serialPort.Close();
                    _serialPort.Dispose();
                }
            }
            catch (Exception e)
            {
                Log.Error("Close:" + e.Message);
            }
            // Raised even when the port was not open.
            PortStatusChanged("Connection closed", Color.Blue);
        }
        public bool IsOpen
        {
            get
            {            
                return _serialPort.IsOpen;
            }
        }

        //Get the port list which contained the leagal equipment
        
        public List<ComPortInfo> GetAvailablePorts()
        {
            // Lists ports through ComPortInfo.GetComPortsInfo.
            return ComPortInfo.GetComPortsInfo();
        }

        /// <summary>
        /// Failures are logged, not thrown; a closed or missing port also resets the USB retry
        /// counter.
        /// </summary>
        public void Write(byte[] byteArray, int offSet, int size)
        {
            String errorMessage = "";
            try
            {
               

                // When the port is closed, nothing is written and nothing is logged. SendCommand
                // still moves to DataSent, so the missing reply ends as a timeout.
                if (IsOpen)
                {
                    // Stale bytes are discarded immediately before each request, so they cannot be
                    // taken as part of its reply.
                    _serialPort.DiscardOutBuffer();
                    _serialPort.DiscardInBuffer();
                    PortReadBuffer.Clear();
                    _serialPort.Write(byteArray, offSet, size);
                }
            }
            catch (IOException ioex)
            {
                errorMessage = (string.Format(
                                                "{0} does not exist,{1}",
                                            Settings.Port.PortName, ioex.ToString()));
                Log.Error(errorMessage);
                
                // An error resets the retry counter only when the port is missing or closed. On an
                // open port a failed write is just logged, and the wait for its reply then times
                // out.
                if (_serialPort == null)
                {
                    USBRetrycounter =0;
                    USBRetryCounterChanged(USBRetrycounter);
                    

                }
                else if (!_serialPort.IsOpen)
                {
                    USBRetrycounter=0;
                    USBRetryCounterChanged(USBRetrycounter);
                }
                
            }
            catch (UnauthorizedAccessException e)
            {
                errorMessage = (string.Format(
                                                "Unable to open port {0},{1}",
                                            Settings.Port.PortName,e.ToString()));
                Log.Error(errorMessage);

                if (_serialPort == null)
                {
                    USBRetrycounter =0;
                    USBRetryCounterChanged(USBRetrycounter);

                }
                else if (!_serialPort.IsOpen)
                {
                    USBRetrycounter=0;
                    USBRetryCounterChanged(USBRetrycounter);
                }
                            }
            catch (Exception e)
            {
                errorMessage = (string.Format(
                                                "{0}", e.ToString()));
                Log.Error(errorMessage);
                if (_serialPort == null)
                {
                    USBRetrycounter = 0;
                    USBRetryCounterChanged(USBRetrycounter);
                }
                else if (!_serialPort.IsOpen)
                {
                     USBRetrycounter=0;
                     USBRetryCounterChanged(USBRetrycounter);
                }
            
            }
        }

        /// <summary>
        /// Returns true for any character that is not a letter or digit, including spaces; an empty
        /// string gives false.
        /// </summary>
        public bool ContailsSpecialChar(string str)
        {
            // A null string throws from the foreach.
            foreach (char c in str)
            {
                if (!Char.IsLetterOrDigit(c))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
