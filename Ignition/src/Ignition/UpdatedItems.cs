using System.Collections.Generic;
using System.Linq;

namespace Ignition
{
    /// <summary>
    /// The polling and write model CommPort runs on: the request list of the active tab page, the
    /// write queue, and the lists used to save and load the configuration. Addresses are sent as
    /// raw numbers; input registers (3xxxx) are read with function 4, everything else with
    /// function 3.
    /// </summary>
    public static class UpdatedItems
    {
        public enum TabPage
        {
            Monitoring,
            Interpolation,
            CoilGraphs,
            Maintenance,
            EventLog,
            MisFiringConfig,
            FirmWareParas,
            LogCustomisedParas
        }

        // Device name and serial number: ASCII, high byte first, NUL padded
        public const ushort DeviceNameSize = 10;

        public static readonly object LockerWritten = new object();
        public static readonly object LockerTabPage = new object();

        public static Queue<WrittenItem> WrittenItems = new Queue<WrittenItem>();
        public static List<RequestedItem> RequestedItems = new List<RequestedItem>();
        public static List<ParamRequestItem> _ParamRequestItems = new List<ParamRequestItem>();
        public static List<CustomisedRequestItem> CustomisedParasLogItems = new List<CustomisedRequestItem>();

        public static TabPage CurrentTabPage = TabPage.Monitoring;
        public static bool TabPageChanged = false;

        // Fields, not properties: CommPort passes both by ref to CheckCancelSaveLoad
        public static bool ReadingConfiguration = false;
        public static bool WritingConfiguration = false;
        public static bool ReadingEventLogAttribute = false;
        public static bool ReadingOutPutFlagAttribute = false;
        public static bool Rs485SetupConfiguration = false;

        public static int EventLogRecordPointer = 0;
        public static int MaintenanceLogRecordPointer = 0;

        public static ushort CustomisedParasLogSegment = 0;
        public static ushort CustomisedParasQuantity = 0;
        public static ushort CustomisedParas00Id = 0;

        public static bool[] CoilVoltagesSelection = new bool[8];
        public static bool[] CoilCurrentsSelection = new bool[8];

        public static string currDeviceName = "";
        public static string ConfigurationSaveFilePath = "";
        public static string ParameterSaveFilePath = "";

        public static List<ConfigurationRegister> ConfigurationTemplat = new List<ConfigurationRegister>();
        public static List<ConfigurationRegister> ConfigurationRegisters = new List<ConfigurationRegister>();
        public static List<ConfigurationRegister> ConfigurationToSave = new List<ConfigurationRegister>();
        public static List<ConfigurationRegister> ConfigurationToWrite = new List<ConfigurationRegister>();
        public static Dictionary<ushort, string> ConfigurationToWriteDict = new Dictionary<ushort, string>();

        // Command registers: writing them triggers an action, reading them is never valid
        public static List<WriteOnlyRegister> WriteOnlyRegisterList = new List<WriteOnlyRegister>
        {
            new WriteOnlyRegister(46110), // event log pointer reset
            new WriteOnlyRegister(49000), // observed firing angle
            new WriteOnlyRegister(49001), // reset misfiring counters
            new WriteOnlyRegister(49004)  // maintenance log command
        };

        /// <summary>
        /// The parameters an event record can carry, by register id. The ids are the ones
        /// CommPort.CollectEventRecord turns into columns. EventLogParameterNames is the pick list
        /// of the event log configuration form; names in use are taken out of it.
        /// </summary>
        public static Dictionary<string, ushort> EventLogParameterNamesOri = new Dictionary<string, ushort>
        {
            { "Firing Angle", 31002 },
            { "Raw Speed", 32000 },
            { "Filtered Speed", 32001 },
            { "Engine Running", 33000 },
            { "Interpolation Analog Input", 32100 },
            { "Supply Voltage", 32101 },
            { "Alternative Analog Input", 2906 },
            { "Max Dwell Time", 2908 },
            { "Dwell Time", 41000 },
            { "Peak Charging Current Coil 1", 34100 },
            { "Peak Charging Current Coil 2", 34101 },
            { "Peak Charging Current Coil 3", 34102 },
            { "Peak Charging Current Coil 4", 34103 },
            { "Peak Charging Current Coil 5", 34104 },
            { "Peak Charging Current Coil 6", 34105 },
            { "Peak Charging Current Coil 7", 34106 },
            { "Peak Charging Current Coil 8", 34107 },
            { "Peak Voltage Coil 1", 34400 },
            { "Peak Voltage Coil 2", 34401 },
            { "Peak Voltage Coil 3", 34402 },
            { "Peak Voltage Coil 4", 34403 },
            { "Peak Voltage Coil 5", 34404 },
            { "Peak Voltage Coil 6", 34405 },
            { "Peak Voltage Coil 7", 34406 },
            { "Peak Voltage Coil 8", 34407 },
            { "Misfiring Count Cylinder 1", 48300 },
            { "Misfiring Count Cylinder 2", 48301 },
            { "Misfiring Count Cylinder 3", 48302 },
            { "Misfiring Count Cylinder 4", 48303 },
            { "Misfiring Count Cylinder 5", 48304 },
            { "Misfiring Count Cylinder 6", 48305 },
            { "Misfiring Count Cylinder 7", 48306 },
            { "Misfiring Count Cylinder 8", 48307 }
        };
        public static Dictionary<string, ushort> EventLogParameterNames =
            new Dictionary<string, ushort>(EventLogParameterNamesOri);
        public static Dictionary<ushort, string> EventLogParameterValues =
            EventLogParameterNamesOri.ToDictionary(entry => entry.Value, entry => entry.Key);

        /// <summary>
        /// Builds the request list of the current tab page. CommPort calls it on the reader thread
        /// whenever TabPageChanged was set and no other mode is active.
        /// </summary>
        public static void Initialize()
        {
            lock (LockerTabPage)
            {
                RequestedItems.Clear();
                switch (CurrentTabPage)
                {
                    case TabPage.Monitoring:
                        // Firmware version first: CommPort's skips depend on it
                        RequestedItems.Add(new RequestedItem(3, 40000, 1, 12));
                        AddUnitDetailRequests();
                        RequestedItems.Add(new RequestedItem(3, 46000, 6, 33));      // date and time
                        RequestedItems.Add(new RequestedItem(3, 41014, 1, 202));     // CAN node
                        RequestedItems.Add(new RequestedItem(4, 33001, 1, 46));      // status, bit 3 overspeed
                        RequestedItems.Add(new RequestedItem(4, 32101, 1, 19));      // supply voltage
                        RequestedItems.Add(new RequestedItem(4, 33000, 1, 18));      // engine running
                        RequestedItems.Add(new RequestedItem(4, 31013, 1, 235));     // firing on hold mask
                        RequestedItems.Add(new RequestedItem(4, 31014, 1, 236));     // firing on hold flags
                        RequestedItems.Add(new RequestedItem(4, 32000, 1, 14));      // speed
                        RequestedItems.Add(new RequestedItem(4, 31002, 1, 13));      // firing angle
                        RequestedItems.Add(new RequestedItem(4, 34100, 8, 20));      // coil currents
                        RequestedItems.Add(new RequestedItem(4, 33100, 1, 31));      // current limitation mask
                        RequestedItems.Add(new RequestedItem(4, 33101, 1, 209));     // current deviation mask
                        RequestedItems.Add(new RequestedItem(4, 33102, 1, 210));     // misfiring mask
                        RequestedItems.Add(new RequestedItem(3, 45050, 8, 254));     // dwell time per cylinder
                        RequestedItems.Add(new RequestedItem(3, 48000, 8, 200));     // dwell time per cylinder (dialog)
                        RequestedItems.Add(new RequestedItem(3, 41000, 1, 1));       // dwell time
                        RequestedItems.Add(new RequestedItem(3, 41001, 1, 37));      // auto dwell time
                        RequestedItems.Add(new RequestedItem(3, 41002, 1, 5));       // cylinders
                        RequestedItems.Add(new RequestedItem(3, 41003, 1, 7));       // offset angle
                        RequestedItems.Add(new RequestedItem(3, 41005, 1, 9));       // pickups
                        RequestedItems.Add(new RequestedItem(3, 41006, 1, 10));      // working mode
                        RequestedItems.Add(new RequestedItem(3, 41007, 1, 11));      // max coil current
                        // CommPort skips 41018 on early firmware without returning and sends the
                        // next item instead, so it is never the last one
                        RequestedItems.Add(new RequestedItem(3, 41018, 1, 320));     // manufacturer type
                        RequestedItems.Add(new RequestedItem(3, 41009, 1, 204));     // trigger disc type A
                        RequestedItems.Add(new RequestedItem(3, 41010, 1, 219));     // trigger disc type B
                        RequestedItems.Add(new RequestedItem(3, 43403, 1, 203));     // sensor type A (firmware 90xx)
                        RequestedItems.Add(new RequestedItem(3, 43404, 1, 207));     // sensor type B (firmware 90xx)
                        RequestedItems.Add(new RequestedItem(3, 44000, 1, 6));       // reset tooth
                        RequestedItems.Add(new RequestedItem(3, 42006, 1, 217));     // cam reset marker
                        RequestedItems.Add(new RequestedItem(3, 42000, 1, 17));      // V angle
                        RequestedItems.Add(new RequestedItem(3, 42002, 1, 107));     // speed limit
                        RequestedItems.Add(new RequestedItem(3, 42008, 1, 214));     // current deviation threshold
                        RequestedItems.Add(new RequestedItem(3, 43100, 1, 43));      // cam reset angle
                        RequestedItems.Add(new RequestedItem(3, 43101, 1, 44));      // flywheel teeth
                        RequestedItems.Add(new RequestedItem(3, 43101, 1, 258));     // flywheel triggers
                        RequestedItems.Add(new RequestedItem(3, 43102, 1, 300));     // zero degrees
                        RequestedItems.Add(new RequestedItem(4, 31015, 1, 273));     // proximity of reset to crank tooth
                        RequestedItems.Add(new RequestedItem(3, 43500, 1, 2));       // PWM frequency
                        RequestedItems.Add(new RequestedItem(3, 43501, 1, 3));       // PWM duty cycle
                        RequestedItems.Add(new RequestedItem(3, 43502, 1, 4));       // PWM on
                        RequestedItems.Add(new RequestedItem(3, 41011, 1, 28));      // RS-485 baud rate
                        break;

                    case TabPage.Interpolation:
                        AddStatusRequests();
                        RequestedItems.Add(new RequestedItem(3, 41002, 1, 5));
                        RequestedItems.Add(new RequestedItem(3, 41005, 1, 9));
                        RequestedItems.Add(new RequestedItem(3, 41006, 1, 10));
                        RequestedItems.Add(new RequestedItem(3, 41004, 1, 40));      // angle mode
                        RequestedItems.Add(new RequestedItem(3, 2508, 1, 21));       // firing angle input enabled
                        RequestedItems.Add(new RequestedItem(4, 32100, 1, 22));      // analog input
                        RequestedItems.Add(new RequestedItem(3, 45200, 10, 23));     // interpolation table 1
                        RequestedItems.Add(new RequestedItem(3, 45300, 10, 24));     // interpolation table 2
                        RequestedItems.Add(new RequestedItem(4, 38000, 14, 25));     // sorted table 1
                        RequestedItems.Add(new RequestedItem(4, 38020, 14, 26));     // sorted table 2
                        RequestedItems.Add(new RequestedItem(4, 38040, 24, 27));     // resulting table
                        RequestedItems.Add(new RequestedItem(3, 45000, 8, 42));      // firing orders
                        RequestedItems.Add(new RequestedItem(3, 45110, 8, 41));      // firing angles
                        RequestedItems.Add(new RequestedItem(3, 45150, 8, 47));      // slave firing orders
                        RequestedItems.Add(new RequestedItem(3, 45170, 8, 48));      // slave firing angles
                        RequestedItems.Add(new RequestedItem(3, 45130, 8, 303));     // master TDC angles
                        RequestedItems.Add(new RequestedItem(3, 39150, 8, 302));     // slave TDC angles
                        break;

                    case TabPage.CoilGraphs:
                        AddStatusRequests();
                        RequestedItems.Add(new RequestedItem(3, 41008, 1, 8));       // coil voltage measure period
                        RequestedItems.Add(new RequestedItem(3, 41007, 1, 11));
                        RequestedItems.Add(new RequestedItem(3, 48000, 8, 200));
                        RequestedItems.Add(new RequestedItem(3, 45050, 8, 254));     // dwell times, the current chart's time axis
                        // 256 voltage samples per coil in chunks of 123, 123 and 10 registers,
                        // 32 current samples per coil
                        for (int coil = 0; coil < 8; coil++)
                        {
                            if (CoilVoltagesSelection[coil])
                            {
                                ushort address = (ushort)(35000 + 256 * coil);
                                RequestedItems.Add(new RequestedItem(4, address, 123, 128 + 3 * coil));
                                RequestedItems.Add(new RequestedItem(4, (ushort)(address + 123), 123, 129 + 3 * coil));
                                RequestedItems.Add(new RequestedItem(4, (ushort)(address + 246), 10, 130 + 3 * coil));
                            }
                        }
                        for (int coil = 0; coil < 8; coil++)
                        {
                            if (CoilCurrentsSelection[coil])
                            {
                                RequestedItems.Add(new RequestedItem(4, (ushort)(37100 + 32 * coil), 32, 152 + coil));
                            }
                        }
                        break;

                    case TabPage.Maintenance:
                        // Item 0 is the record read; CommPort moves it on record by record
                        RequestedItems.Add(new RequestedItem(3, (ushort)(21000 + 4 * MaintenanceLogRecordPointer), 4, 38));
                        AddStatusRequests();
                        break;

                    case TabPage.EventLog:
                        // The record pair read must sit at index 13, where CommPort sets its
                        // address. Serial number, firmware, batch and device id come first: the
                        // 222 reply names the table the records go to.
                        RequestedItems.Add(new RequestedItem(3, 40000, 1, 12));
                        RequestedItems.Add(new RequestedItem(3, 40180, DeviceNameSize, 253));
                        RequestedItems.Add(new RequestedItem(3, 40200, DeviceNameSize, 106));
                        RequestedItems.Add(new RequestedItem(3, 40100, 1, 221));
                        RequestedItems.Add(new RequestedItem(3, 40101, 1, 222));
                        RequestedItems.Add(new RequestedItem(3, 46000, 6, 33));
                        RequestedItems.Add(new RequestedItem(3, 41014, 1, 202));
                        RequestedItems.Add(new RequestedItem(3, 40103, 1, 257));
                        RequestedItems.Add(new RequestedItem(4, 33001, 1, 46));
                        RequestedItems.Add(new RequestedItem(4, 32101, 1, 19));
                        RequestedItems.Add(new RequestedItem(4, 33000, 1, 18));
                        RequestedItems.Add(new RequestedItem(4, 31013, 1, 235));
                        RequestedItems.Add(new RequestedItem(4, 31014, 1, 236));
                        RequestedItems.Add(new RequestedItem(3, 10000, 104, 30));    // two event records
                        break;

                    case TabPage.MisFiringConfig:
                        AddStatusRequests();
                        RequestedItems.Add(new RequestedItem(3, 41002, 1, 5));
                        RequestedItems.Add(new RequestedItem(4, 34200, 8, 211));     // voltage curve lengths
                        RequestedItems.Add(new RequestedItem(3, 48300, 8, 212));     // misfire counters
                        RequestedItems.Add(new RequestedItem(3, 42007, 1, 213));     // voltage curve length threshold
                        RequestedItems.Add(new RequestedItem(4, 33104, 1, 50));      // one second minimum value
                        RequestedItems.Add(new RequestedItem(3, 48000, 8, 200));
                        RequestedItems.Add(new RequestedItem(3, 48300, 8, 32));      // misfiring counters
                        RequestedItems.Add(new RequestedItem(3, 42100, 1, 34));      // misfiring detection time
                        RequestedItems.Add(new RequestedItem(3, 42101, 1, 35));      // misfiring count limit
                        RequestedItems.Add(new RequestedItem(3, 42110, 9, 36));      // misfiring criteria table
                        break;

                    case TabPage.FirmWareParas:
                        // The grid rows (codes 501 and up), then 221, which closes a row of the
                        // parameter log
                        foreach (ParamRequestItem item in _ParamRequestItems)
                        {
                            RequestedItems.Add(new RequestedItem(item.FunctionCode, item.RegID, item.Quantity, item.ItemNameCode));
                        }
                        RequestedItems.Add(new RequestedItem(3, 40100, 1, 221));
                        RequestedItems.Add(new RequestedItem(3, 40101, 1, 222));
                        RequestedItems.Add(new RequestedItem(3, 40000, 1, 12));
                        RequestedItems.Add(new RequestedItem(4, 32101, 1, 19));
                        RequestedItems.Add(new RequestedItem(3, 46000, 6, 33));
                        RequestedItems.Add(new RequestedItem(4, 33001, 1, 46));
                        RequestedItems.Add(new RequestedItem(3, 41014, 1, 202));
                        RequestedItems.Add(new RequestedItem(4, 31014, 1, 236));
                        RequestedItems.Add(new RequestedItem(3, 40103, 1, 257));
                        break;

                    case TabPage.LogCustomisedParas:
                        // One item; before each send CommPort loads the next segment into it
                        CustomisedParasLogSegment = 0;
                        lock (((System.Collections.ICollection)CustomisedParasLogItems).SyncRoot)
                        {
                            if (CustomisedParasLogItems.Count > 0)
                            {
                                RequestedItems.Add(new RequestedItem(3, CustomisedParasLogItems[0].StartingAddress,
                                    CustomisedParasLogItems[0].Quantity, 39));
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Request list for saving the configuration: eight unit-detail items, then one code 45
        /// item per register of ConfigurationRegisters (CommPort pairs RequestedItems[j + 8] with
        /// ConfigurationRegisters[j]). The registers come from ConfigurationTemplate.xml when it
        /// was read, else from the built-in list.
        /// </summary>
        public static void InitConfigurationRequests()
        {
            lock (LockerTabPage)
            {
                if (ConfigurationTemplat.Count > 0)
                {
                    ConfigurationRegisters = new List<ConfigurationRegister>(ConfigurationTemplat);
                }
                else
                {
                    ConfigurationRegisters = DefaultConfigurationRegisters();
                }
                RequestedItems.Clear();
                AddUnitDetailRequests();
                foreach (ConfigurationRegister reg in ConfigurationRegisters)
                {
                    RequestedItems.Add(new RequestedItem(3, reg.Id, 1, 45));
                }
            }
        }

        /// <summary>
        /// Queues one single-register write (code 105) per register of the loaded configuration.
        /// </summary>
        public static void InitConfigurationWrites()
        {
            lock (LockerWritten)
            {
                foreach (ConfigurationRegister reg in ConfigurationToWrite)
                {
                    WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, reg.Id, reg.Value, 105));
                }
            }
        }

        public static void InitEventlogAttributeRequests()
        {
            lock (LockerTabPage)
            {
                RequestedItems.Clear();
                RequestedItems.Add(new RequestedItem(3, 45700, 20, 29));         // event log parameter slots
                RequestedItems.Add(new RequestedItem(3, 44016, 1, 230));         // event log config flags
                RequestedItems.Add(new RequestedItem(3, 44003, 1, 232));         // event log count flag
            }
        }

        public static void InitOutPutFlagAttributeRequests()
        {
            lock (LockerTabPage)
            {
                // 44019 and 41017 are skipped on firmware 9000-9119 without a return, so each is
                // followed by another item
                RequestedItems.Clear();
                RequestedItems.Add(new RequestedItem(3, 44019, 1, 274));         // output pulses negative
                RequestedItems.Add(new RequestedItem(3, 44011, 1, 49));          // output config flags
                RequestedItems.Add(new RequestedItem(3, 41017, 1, 275));         // binary output signal config
                RequestedItems.Add(new RequestedItem(3, 44020, 1, 278));         // output latch flags
            }
        }

        public static void InitRs485SetupRequets()
        {
            lock (LockerTabPage)
            {
                RequestedItems.Clear();
                RequestedItems.Add(new RequestedItem(3, 41011, 1, 28));          // baud rate (index)
                RequestedItems.Add(new RequestedItem(3, 41012, 1, 225));         // slave id
                RequestedItems.Add(new RequestedItem(3, 41013, 1, 227));         // PLC support flag
            }
        }

        /// <summary>
        /// The unit details the configuration file header is written from, batch id before
        /// device id (the 222 reply uses the 221 value).
        /// </summary>
        private static void AddUnitDetailRequests()
        {
            RequestedItems.Add(new RequestedItem(3, 40180, DeviceNameSize, 253)); // serial number
            RequestedItems.Add(new RequestedItem(3, 40200, DeviceNameSize, 106)); // device name
            RequestedItems.Add(new RequestedItem(3, 40100, 1, 221));             // batch id
            RequestedItems.Add(new RequestedItem(3, 40101, 1, 222));             // device id in batch
            RequestedItems.Add(new RequestedItem(3, 40102, 1, 270));             // parameter checksum
            RequestedItems.Add(new RequestedItem(3, 20400, 1, 271));             // event sequence number
            RequestedItems.Add(new RequestedItem(3, 40104, 1, 272));             // hardware id
            RequestedItems.Add(new RequestedItem(3, 40103, 1, 257));             // cylinders max
        }

        /// <summary>
        /// What the main window shows on every tab: firmware, clock, CAN node, cylinders max in
        /// the title, status, supply voltage, engine running and the firing conditions menu.
        /// </summary>
        private static void AddStatusRequests()
        {
            RequestedItems.Add(new RequestedItem(3, 40000, 1, 12));
            RequestedItems.Add(new RequestedItem(3, 46000, 6, 33));
            RequestedItems.Add(new RequestedItem(3, 41014, 1, 202));
            RequestedItems.Add(new RequestedItem(3, 40103, 1, 257));
            RequestedItems.Add(new RequestedItem(4, 33001, 1, 46));
            RequestedItems.Add(new RequestedItem(4, 32101, 1, 19));
            RequestedItems.Add(new RequestedItem(4, 33000, 1, 18));
            RequestedItems.Add(new RequestedItem(4, 31013, 1, 235));
            RequestedItems.Add(new RequestedItem(4, 31014, 1, 236));
        }

        /// <summary>
        /// The holding registers the program writes, saved to and loaded from a .lef file. The
        /// first and the last are registers no firmware skips: the save list is cleared at the
        /// first reply and written to the file at the last.
        /// </summary>
        private static List<ConfigurationRegister> DefaultConfigurationRegisters()
        {
            List<ConfigurationRegister> registers = new List<ConfigurationRegister>
            {
                new ConfigurationRegister(41000, "Dwell Time", 0),
                new ConfigurationRegister(41001, "Auto Dwell Time", 0),
                new ConfigurationRegister(41002, "Number of Cylinders", 0),
                new ConfigurationRegister(41003, "Offset Angle", 0),
                new ConfigurationRegister(41004, "Angle Mode", 0),
                new ConfigurationRegister(41005, "Pickups", 0),
                new ConfigurationRegister(41006, "Working Mode", 0),
                new ConfigurationRegister(41007, "Max Coil Current", 0),
                new ConfigurationRegister(41008, "Coil Voltage Measure Period", 0),
                new ConfigurationRegister(41009, "Trigger Disc Type A", 0),
                new ConfigurationRegister(41010, "Trigger Disc Type B", 0),
                new ConfigurationRegister(41017, "Binary Output Signal Config", 0),
                new ConfigurationRegister(41018, "Manufacturer Type", 0),
                new ConfigurationRegister(42000, "V Angle", 0),
                new ConfigurationRegister(42002, "Speed Limit", 0),
                new ConfigurationRegister(42006, "Cam Reset Marker", 0),
                new ConfigurationRegister(42007, "Voltage Curve Length Threshold", 0),
                new ConfigurationRegister(42008, "Current Deviation Threshold", 0),
                new ConfigurationRegister(42011, "Reset Tooth Gap Factor", 0),
                new ConfigurationRegister(42100, "Misfiring Detection Time", 0),
                new ConfigurationRegister(42101, "Misfiring Count Limit", 0),
                new ConfigurationRegister(43100, "Cam Reset Angle", 0),
                new ConfigurationRegister(43101, "Flywheel Teeth", 0),
                new ConfigurationRegister(43102, "Zero Degrees", 0),
                new ConfigurationRegister(43500, "PWM Frequency", 0),
                new ConfigurationRegister(43501, "PWM Duty Cycle", 0),
                new ConfigurationRegister(43502, "PWM On", 0),
                new ConfigurationRegister(44000, "Reset Tooth", 0),
                new ConfigurationRegister(44003, "Event Log Count Flag", 0),
                new ConfigurationRegister(44011, "Output Config Flags", 0),
                new ConfigurationRegister(44016, "Event Log Config Flags", 0),
                new ConfigurationRegister(44018, "Use Reset Tooth Gap Factor", 0),
                new ConfigurationRegister(44019, "Output Pulses Negative", 0),
                new ConfigurationRegister(44020, "Output Latch Flags", 0)
            };
            for (int row = 0; row < 3; row++)
            {
                registers.Add(new ConfigurationRegister((ushort)(42110 + 3 * row), "Misfiring Criteria " + (row + 1) + " Time", 0));
                registers.Add(new ConfigurationRegister((ushort)(42111 + 3 * row), "Misfiring Criteria " + (row + 1) + " Voltage", 0));
                registers.Add(new ConfigurationRegister((ushort)(42112 + 3 * row), "Misfiring Criteria " + (row + 1) + " Relation", 0));
            }
            for (int channel = 0; channel < 8; channel++)
            {
                registers.Add(new ConfigurationRegister((ushort)(45000 + channel), "Firing Order " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45050 + channel), "Dwell Time Cylinder " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45110 + channel), "Firing Angle " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45130 + channel), "Master TDC Angle " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45150 + channel), "Slave Firing Order " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45170 + channel), "Slave Firing Angle " + (channel + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(39150 + channel), "Slave TDC Angle " + (channel + 1), 0));
            }
            for (int point = 0; point < 5; point++)
            {
                registers.Add(new ConfigurationRegister((ushort)(45200 + 2 * point), "Interpolation Table 1 Speed " + (point + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45201 + 2 * point), "Interpolation Table 1 Angle " + (point + 1), 0));
            }
            for (int point = 0; point < 5; point++)
            {
                registers.Add(new ConfigurationRegister((ushort)(45300 + 2 * point), "Interpolation Table 2 Speed " + (point + 1), 0));
                registers.Add(new ConfigurationRegister((ushort)(45301 + 2 * point), "Interpolation Table 2 Angle " + (point + 1), 0));
            }
            for (int slot = 0; slot < 20; slot++)
            {
                registers.Add(new ConfigurationRegister((ushort)(45700 + slot), "Event Log Parameter " + (slot + 1), 0));
            }
            return registers;
        }
    }
}
