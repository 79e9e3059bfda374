/*
 * Keeps the main window in step with the ignition device and turns user edits into queued register
 * writes. The constructor builds the eight-slot per-cylinder control arrays, lays out the control
 * groups, and prepares the workers and the resolution thread. It subscribes the GUI handlers to
 * the CommPort singleton's events last. Those events can arrive off the UI thread, so each handler
 * that checks InvokeRequired re-posts itself with BeginInvoke and does its work only on the UI
 * thread. Every numeric box follows one cycle: Enter sets its edit flag and stores the current
 * text, device reports skip the box while the flag is set, and Leave parses non-empty changed
 * text, enqueues a WrittenItem under UpdatedItems.LockerWritten and clears the box so the next
 * report refills it. Reports of firmware version, manufacturer type and cylinder count reshape
 * which lists and controls are offered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Bulb;
using Microsoft.Win32;
using USBClassLibrary;
using static System.UInt16;

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Text of the box being edited, taken on Enter; Leave writes only when it changed
        private string _inputTextStore = "";
        /// <summary>
        /// Last cylinder count applied to the layout. OnCylindersChanged compares each report
        /// against it, and because it starts at 0, the first non-zero count rebuilds labels, charts
        /// and firing angles.
        /// </summary>
        private int _selectedCylinders = 0;
        /// <summary>
        /// Upper bound OnCylindersChanged uses when it builds the cylinder list. At 0 the pickup-2
        /// branch offers nothing, and the general branch rebuilds only if the list holds fewer than
        /// two items.
        /// </summary>
        private int nMaxCylinders = 0;

        // Set while the user edits the control, so device updates leave it alone
        private bool _comboBoxCylindersChangable = false;
        /// <summary>
        /// Same Enter/Leave fence as the cylinder box, here for the reset tooth box, so
        /// OnResetToothChanged leaves the selection alone during an edit.
        /// </summary>
        private bool _comboBoxResetToothChangable = false;
        /// <summary>
        /// Each text box flag is set in that box's Enter and cleared on every Leave path, including
        /// the early returns for empty or unchanged text. A path that left it set would stop device
        /// reports from ever refilling the box.
        /// </summary>
        private bool _textBoxOffsetAngleEditEnabled = false;
        private bool _textBoxVAngleEditEnabled = false;
        private bool _textBoxCoilVoltPeriodEditEnabled = false;
        private bool _textBoxMaxCoilCurrentEditEnabled = false;
        private bool _textBoxDwellTimeEditEnabled = false;
        private bool _textBoxFrequencyEditEnabled = false;
        private bool _textBoxDutyCycleEditEnabled = false;
        /// <summary>
        /// Cleared only by the check box's Leave. While it is set, OnPwmEnabledChanged returns
        /// before touching the box.
        /// </summary>
        private bool _checkBoxPWMEnabledChangable = false;
        // Shows the "Offset Angle Updated" tip once after a correction was sent
        private bool _toolTipOffsetAngleShow = false;

        /// <summary>
        /// The order is significant. USBPort comes before the designer controls, the control arrays
        /// come before the groups are filled, the layout values are read before the resolution
        /// thread starts, and CommPort handlers come last.
        /// </summary>
        public MainForm()
        {
            // WndProc hands every message to USBPort, so it has to exist before the window handle.
            USBPort = new USBClass();
            InitializeComponent();

            // Every per-cylinder array is sized 8. UpdatePaprasShown walks indices 0 to 7 of the
            // monitoring arrays, so these sizes and that loop have to agree.
            labelCylinder = new Label[8];
            lblCoilCurrentValue = new Label[8];
            lblDwellTimeValue = new Label[8];
            lblBurnTimeValue = new Label[8];
            lbCylinderNumber = new Label[8];
            lblVoltageCurveLengthValues = new Label[8];
            lbMisfirngCounterValues = new Label[8];
            lblCoilCurrentIndicator = new LedBulb[8];
            lblCoilCurrentDeviation = new LedBulb[8];
            lblCoilMisfiring = new LedBulb[8];
            labelChannels = new Label[8];
            comboBoxFiringOrder = new ComboBox[8];
            comboBoxSlaveFiringOrder = new ComboBox[8];
            // The firing angle boxes are TextBox instances despite the NumericUpDown-style name.
            numericUpDownFiringAngle = new TextBox[8];
            TxtMasterTDCAngle = new TextBox[8];
            TxtSlaveTDCAngle = new TextBox[8];
            TxtSlaveFiringAngle = new TextBox[8];
            // The burn times have no column on the monitoring page; these labels only hold the
            // values OnCyliderBurnTimeChanged writes.
            for (int i = 0; i < 8; i++)
            {
                lblBurnTimeValue[i] = new Label();
            }

            // MainFormLoad and rResize scale the gauges from their designer zoom and size.
            WidgetSpeedZoomScale = IndicatorWidgetSpeed.ZoomScale;
            WidgetAngleZoomScale = IndicatorWidgetAngle.ZoomScale;
            WidgetSpeedSize = IndicatorWidgetSpeed.Size;
            WidgetAngleSize = IndicatorWidgetAngle.Size;
            // Startup folder of the running executable, taken once here.
            applicationPath = Application.StartupPath;

            // One layout per group once its rows are in; laying out after every added control
            // moves the top-anchored rows.
            groupBoxCylinderParas.SuspendLayout();
            grpMisfiringconfig.SuspendLayout();
            groupBoxFiringAngle.SuspendLayout();
            InitializeCoilsControls();
            InitializeMisFiringConfigControls();
            InitializeFiringAngleControls();
            groupBoxCylinderParas.ResumeLayout(false);
            grpMisfiringconfig.ResumeLayout(false);
            groupBoxFiringAngle.ResumeLayout(false);
            // Runs after the three groups have resumed layout, so it works on controls already
            // placed.
            InitGrapgPage();
            // Rows 0 to 2 of both curve tables and of the misfiring criteria table
            InitDatagridReset();
            InitializeStatusOfControls();
            FirwarePageUpdate();
            // Starts empty on every form creation.
            _ParamCols = new Dictionary<string, string>();

            // Event log grid, set up as EventlogViewForm does; SetDgvHeader needs the widths.
            dataGridViewEventRecord.DataSource = logDataTable;
            GetDgvColumnWidth();
            cbDays.Items.AddRange(new object[] { "3 Days", "1 Week", "1 Month", "ALL" });
            // Keys are day counts and values are the same strings added to cbDays above, so a
            // selected text can be matched back to its span. Key 0 pairs with ALL.
            logdates = new Dictionary<int, string>
            {
                { 3, "3 Days" },
                { 7, "1 Week" },
                { 31, "1 Month" },
                { 0, "ALL" }
            };

            // bgWorker accepts CancelAsync because WorkerSupportsCancellation is set. Its three
            // handlers are attached before any RunWorkerAsync can start it.
            bgWorker = new BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
            // mLogbgWorker keeps the BackgroundWorker defaults, so it neither accepts cancellation
            // nor reports progress. Only DoWork and RunWorkerCompleted are wired.
            mLogbgWorker = new BackgroundWorker();
            mLogbgWorker.DoWork += new DoWorkEventHandler(mLogbgWorker_DoWork);
            mLogbgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mLogbgWorker_RunWorkerCompleted);

            // The firmware parameter grid raises CallAlert, and OndgEnter answers it.
            dgFirmware1.CallAlert += new MelbeRen.DataGridViewEx.AlertEventHandler(OndgEnter);
            Resize += new EventHandler(MainForm_Resize);
            // SystemEvents is static and lives for the process, so this subscription lasts as long
            // as the form instance is referenced by it.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // Attach and removal notifications come through USBPort, which was created first so
            // WndProc can route messages to it.
            USBPort.USBDeviceAttached += new USBClass.USBDeviceEventHandler(USBPort_USBDeviceAttached);
            USBPort.USBDeviceRemoved += new USBClass.USBDeviceEventHandler(USBPort_USBDeviceRemoved);

            // Not connected: the disconnect item's Enabled is the connected flag the form reads.
            disconnectToolStripMenuItem.Enabled = false;

            // The working area is the size rResize scales from and the smallest it allows.
            resolution = Screen.FromHandle(Handle).WorkingArea;
            // rW/rH and fW/fH both start from the same working area, so the first resize compares
            // the screen against itself.
            rW = resolution.Width;
            rH = resolution.Height;
            fW = resolution.Width;
            fH = resolution.Height;
            // rResize reads the design layout from every control's Tag.
            updateControlsdata();
            // Created signalled, so any wait on it passes until something resets it.
            m_OkayToRunResThr = new ManualResetEvent(true);
            Thread resolutionThread = new Thread(Resolution);
            // As a background thread it does not keep the process running once the last foreground
            // thread ends.
            resolutionThread.IsBackground = true;
            resolutionThread.Start();

            // CommPort raises its events without a null check, so each one needs a handler; they are
            // added last, once the handle exists for BeginInvoke. Other forms add theirs to the same
            // fields, hence +=.
            CommPort port = CommPort.Instance;
            // Each plain EventHandler delivers its value as a string, and the handler converts it
            // itself, for example OnCylindersChanged with Convert.ToInt32 or
            // OnCoilVoltMeasurePeriodChanged with double.TryParse.
            port.SpeedChanged += new CommPort.EventHandler(OnSpeedChanged);
            port.AngleChanged += new CommPort.EventHandler(OnAngleChanged);
            port.PowerVoltageChanged += new CommPort.EventHandler(OnPowerVoltageChanged);
            port.DwellTimeChanged += new CommPort.EventHandler(OnDwellTimeChanged);
            port.FrequencyChanged += new CommPort.EventHandler(OnFrequencyChanged);
            port.DutyCycleChanged += new CommPort.EventHandler(OnDutyCycleChanged);
            port.PwmEnabledChanged += new CommPort.EventHandler(OnPwmEnabledChanged);
            port.CylindersChanged += new CommPort.EventHandler(OnCylindersChanged);
            port.ResetToothChanged += new CommPort.EventHandler(OnResetToothChanged);
            port.OffsetAngleChanged += new CommPort.EventHandler(OnOffsetAngleChanged);
            port.VAngleChanged += new CommPort.EventHandler(OnVAngleChanged);
            port.MisFiringCountLimitChanged += new CommPort.EventHandler(OnMisFiringCountLimitChanged);
            port.MisFiringDetectionTimeChanged += new CommPort.EventHandler(OnMisFiringDetectionTimeChanged);
            port.AutoDwellTimeChanged += new CommPort.EventHandler(OnAutoDwellTimeChanged);
            port.CamResetAngleChanged += new CommPort.EventHandler(OnCamResetAngleChanged);
            port.FlyWheelTeethChanged += new CommPort.EventHandler(OnFlyWheelTeethChanged);
            port.ResetMarkerChanged += new CommPort.EventHandler(OnResetMarketNoChanged);
            port.VoltageCurvelengthThresholdChanged += new CommPort.EventHandler(OnVoltageCurvelengthThresholdChanged);
            port.CurrentDevThresholdChanged += new CommPort.EventHandler(OnCurrentDevThresholdChanged);
            port.SpeedLimitChanged += new CommPort.EventHandler(OnSpeedLimitChanged);
            port.RemoveDgvMaintenanceLastItem += new CommPort.EventHandler(OnRemoveDgvMaintenanceLastItem);
            port.CoilVoltMeasurePeriodChanged += new CommPort.EventHandler(OnCoilVoltMeasurePeriodChanged);
            port.PickUpsChanged += new CommPort.EventHandler(OnPickUpsChanged);
            port.WorkingModeChanged += new CommPort.EventHandler(OnWorkingModeChanged);
            port.MaxCoilCurrentChanged += new CommPort.EventHandler(OnMaxCoilCurrentChanged);
            port.FirmwareVersionChanged += new CommPort.EventHandler(OnFirmwareVersionChanged);
            port.AngleModeChanged += new CommPort.EventHandler(OnAngleModeChanged);
            port.FiringAngleInputEnabledChanged += new CommPort.EventHandler(OnFiringAngleInputEnabledChanged);
            port.AnalogInputInterpolationChanged += new CommPort.EventHandler(OnAnalogInputInterpolationChanged);
            port.Rs485BaudRateChanged += new CommPort.EventHandler(OnRs485BaudRateChanged);
            port.Rs485SlaveIDChanged += new CommPort.EventHandler(OnRs485SlaveIDChanged);
            port.Rs485PLCFlagchanged += new CommPort.EventHandler(OnRs485PLCFlagchanged);
            port.TimeOutErrorLimitReached += new CommPort.EventHandler(OnTimeOutErrorLimitReached);
            port.CanNodeChanged += new CommPort.EventHandler(OnCanNodeChanged);
            port.SensorTypeChanged += new CommPort.EventHandler(OnSensorStatusChanged);
            port.SensorTypeBChanged += new CommPort.EventHandler(OnSensorBStatusChanged);
            port.TriggerDiscTypeChanged += new CommPort.EventHandler(OnTriggerDiscTypeChanged);
            port.TriggerDiscTypeBChanged += new CommPort.EventHandler(OnTriggerDiscTypeBChanged);
            port.BatchIDChanged += new CommPort.EventHandler(OnBatchIDChanged);
            port.DevIDInBatchChanged += new CommPort.EventHandler(OnDevIDInBatchChanged);
            port.OverSpeed += new CommPort.EventHandler(OnOverSpeedChanged);
            port.ClearEventLogView += new CommPort.EventHandler(OnClearEventLogView);
            port.OutputConfigFlagsChanged += new CommPort.EventHandler(OnOutputConfigFlagsChanged);
            port.OutputLatchFlagsChanged += new CommPort.EventHandler(OnOutputLatchFlagsChanged);
            port.BoutPulsesNegativeFlagChanged += new CommPort.EventHandler(OnBoutPulsesNegativeFlagChanged);
            port.BinaryOutputSignalConfigChanged += new CommPort.EventHandler(OnBinaryOutputSignalConfigChanged);
            port.OneSecMinValueChanged += new CommPort.EventHandler(OnOneSecMinValueChanged);
            port.EventLogConfigFlagsChanged += new CommPort.EventHandler(OnEventLogConfigFlagsChanged);
            port.EventLogCountFlagChanged += new CommPort.EventHandler(OnEventLogCountFlagChanged);
            port.FiringOnHoldMaskChanged += new CommPort.EventHandler(OnFiringOnHoldMaskChanged);
            port.FiringOnHoldFlagsChanged += new CommPort.EventHandler(OnFiringOnHoldFlagsChanged);
            port.ParametersWrittenChanged += new CommPort.EventHandler(OnParametersWrittenChanged);
            port.NoOfCylindersChanged += new CommPort.EventHandler(OnNoOfCylindersChanged);
            port.ManufactureTypeChanged += new CommPort.EventHandler(OnManufactureTypeChanged);
            port.NoOfFlywheelTriggersChanged += new CommPort.EventHandler(OnNoOfFlywheelTriggersChanged);
            port.ZeroDegressChanged += new CommPort.EventHandler(OnZeroDegressChanged);
            port.ProximityOfResetToCrankToothChanged += new CommPort.EventHandler(OnProximityOfResetToCrankToothChanged);
            // Parameter rows arrive through their own delegate type, EventHandlerParam, not as a
            // single string.
            port.ParameterdataChanged += new CommPort.EventHandlerParam(OnParameterdataChanged);
            port.EnginRunningFlagChanged += new CommPort.EventHandler(OnEnginRunningFlagChanged);
            // From here the events deliver arrays of short values, typically one entry per
            // cylinder, instead of a single string.
            port.CoilsCurrentChanged += new CommPort.EventHandlerShortArray(OnCoilsCurrentChanged);
            port.CyliderBurnTimeChanged += new CommPort.EventHandlerShortArray(OnCyliderBurnTimeChanged);
            port.CylinderActualDwellTimeChanged += new CommPort.EventHandlerShortArray(OnCylinderActualDwellTimeChanged);
            port.GraphCylinderActualDwellTimeChanged += new CommPort.EventHandlerShortArray(OnGraphCylinderActualDwellTimeChanged);
            port.InterpolationTable1Changed += new CommPort.EventHandlerInterpolationShortArray(OnInterpolationTable1Changed);
            port.InterpolationTable2Changed += new CommPort.EventHandlerInterpolationShortArray(OnInterpolationTable2Changed);
            port.SortedInterpolationTable1Changed += new CommPort.EventHandlerInterpolationShortArray(OnSortedInterpolationTable1Changed);
            port.SortedInterpolationTable2Changed += new CommPort.EventHandlerInterpolationShortArray(OnSortedInterpolationTable2Changed);
            port.SortedResultingTableChanged += new CommPort.EventHandlerInterpolationShortArray(OnSortedResultingTableChanged);
            port.EventLogParametersChanged += new CommPort.EventHandlerShortArray(OnEventLogParametersChanged);
            port.CurveLengthChanged += new CommPort.EventHandlerShortArray(OnCurveLengthChanged);
            port.MisfireCounterChanged += new CommPort.EventHandlerShortArray(OnMisfireCounterChanged);
            // Firing angle arrays, master and slave, use a separate delegate type from the other
            // short-array events.
            port.FiringAnglesChanged += new CommPort.EventHandlerFiringAngleShortArray(OnFiringAnglesChanged);
            port.FiringOrdersChanged += new CommPort.EventHandlerShortArray(OnFiringOrdersChanged);
            port.SlaveFiringAnglesChanged += new CommPort.EventHandlerFiringAngleShortArray(OnSlaveFiringAnglesChanged);
            port.SlaveFiringOrdersChanged += new CommPort.EventHandlerShortArray(OnSlaveFiringOrdersChanged);
            port.SlaveTDCAngleChanged += new CommPort.EventHandlerShortArray(OnSlaveTDCAngleChanged);
            port.MasterTDCAngleChanged += new CommPort.EventHandlerShortArray(OnMasterTDCAngleChanged);
            port.DateTimeChanged += new CommPort.EventHandlerShortArray(OnDateTimeChanged);
            port.MisfiringCounterChanged += new CommPort.EventHandlerShortArray(OnMisfiringCounterChanged);
            port.MisFiringCriteriaTableChanged += new CommPort.EventHandlerShortArray(OnMisFiringCriteriaTableChanged);
            // Coil voltage and current samples come as an unsigned array plus an index, each
            // handled by its own method.
            port.CoilVoltageDataChanged += new CommPort.EventHandlerUShortArrayAndIndex(OnCoilVoldageDataChanged);
            port.CoilCurrentDataChanged += new CommPort.EventHandlerUShortArrayAndIndex(OnCoilCurrentDataChanged);
            port.CurrentLimitationMaskChanged += new CommPort.EventHandlerByteArray(OnCurrentLimitationMaskChanged);
            port.CurrentDeviationMaskChanged += new CommPort.EventHandlerByteArray(OnCurrentDeviationMaskChanged);
            port.MisfiringMaskChanged += new CommPort.EventHandlerByteArray(OnMisfiringMaskChanged);
            port.MaintenanceLogRecordChanged += new CommPort.EventHandlerByteArrayAndIndex(OnMaintenanceLogRecordChanged);
            port.EventLogRecordRowsChanged += new CommPort.EventHandlerStringAndDictionary(OnEventLogRecordRowsChanged);
            // Status-bar messages come with a colour. OnSaveLoadInfoChanged reuses
            // OnModbusInfoChanged for the display and also re-enables the save and load menu
            // items.
            port.ModbusInfoChanged += new CommPort.EventHandlerStringAndColor(OnModbusInfoChanged);
            port.LogScanInfoChanged += new CommPort.EventHandlerLogScan(OnLogScanInfoChanged);
            port.SaveLoadInfoChanged += new CommPort.EventHandlerStringAndColor(OnSaveLoadInfoChanged);
            // Port status, the USB retry count and the device name each have their own delegate
            // shape.
            port.PortStatusChanged += new CommPort.EventHandlerStringAndStatus(OnPortStatusChanged);
            port.USBRetryCounterChanged += new CommPort.EventHandlerUSBRetryCounter(OnUSBRetryCounterChanged);
            port.DeviceNameChanged += new CommPort.EventHandlerString(OnDeviceNameChanged);
        }

        /// <summary>
        /// The handlers take the focus off a box with ActiveControl = null, so its Leave writes
        /// the value. Mono ignores null there and the focus stays, so the focus goes to a caption
        /// label instead, which takes no input.
        /// </summary>
        public new Control ActiveControl
        {
            // Reads pass straight through. Only the setter adds behaviour.
            get { return base.ActiveControl; }
            set
            {
                // The base setter runs first. Checking afterwards tells whether a null was really
                // applied.
                base.ActiveControl = value;
                // Still non-null after a null assignment means the platform kept the old focus, so
                // the fallback label is used.
                if (value == null && base.ActiveControl != null)
                {
                    // ContainerControl accepts only controls inside this form, so the label has to
                    // stay a child of the form.
                    base.ActiveControl = lbMenuItemSupplyVolatge;
                }
            }
        }

        #region "GUI Handlers"

        /// <summary>
        /// Maps a device manufacturer type code onto the two manufacturer combo boxes and decides
        /// whether the engine layout fields can be edited.
        /// </summary>
        public void OnManufactureTypeChanged(string status)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once. The rerun
                // finds InvokeRequired false and carries on below.
                BeginInvoke(new StringDelegate(OnManufactureTypeChanged), status);
                return;
            }
            // A null status converts to 0. Text that is not a number, or falls outside 0 to 65535,
            // throws here before anything changes.
            var selectedManufacturerType = Convert.ToUInt16(status);

            // Work is done only on the first report (nothing selected yet) or when the type
            // differs from the last one seen, so repeated polls do not rebuild the lists.
            if (comboBoxManufacturer.SelectedIndex == -1 ||
                _previousManufacturerTypeValue != selectedManufacturerType)
            {
                // Type 50 changes neither list nor queued write but still runs the enable logic
                // below.
                if (selectedManufacturerType != 50)
                {
                    if (selectedManufacturerType == 0)
                    {
                        // Types 0 and any code outside the known bands queue the same write to
                        // register 41018 with value 1.
                        lock (UpdatedItems.LockerWritten)
                            UpdatedItems.WrittenItems.Enqueue(
                                new WrittenItem(MSG.WRITE_SINGLE_REG, 41018, 1, 321));
                    }
                    else if (selectedManufacturerType == 1)
                    {
                        // Type 1 is shown as the generic preset. Setting SelectedIndex from code
                        // raises no SelectionChangeCommitted, so none of the register writes that
                        // the user's own selection would queue happen here.
                        comboBoxManufacturer.SelectedIndex = 0;
                        comboBoxManufacturerType.Items.Clear();
                        comboBoxManufacturerType.Items.Add("GENERIC");
                        comboBoxManufacturerType.SelectedIndex = 0;
                    }
                    else if (selectedManufacturerType > 100
                             && selectedManufacturerType < 200)
                    {
                        // The band check is strict: 101 to 199 land here, while 100 and 200 fall
                        // through to the final else and queue the 41018 write.
                        comboBoxManufacturer.SelectedIndex = 1;
                        comboBoxManufacturerType.Items.Clear();
                        comboBoxManufacturerType.Items.Add("E3262E…/LE…");
                        comboBoxManufacturerType.Items.Add("E2842E…/LE…");
                        comboBoxManufacturerType.Items.Add("E3268LE2..");
                        comboBoxManufacturerType.Items.Add("E2848E…/LE");
                        comboBoxManufacturerType.Items.Add("E2876E…/LE…");
                        comboBoxManufacturerType.Items.Add("E2676LE2..");
                        comboBoxManufacturerType.Items.Add("E0826/E0836");
                        comboBoxManufacturerType.Items.Add("E0824");
                        // The model index comes straight from the code: 101 selects the first
                        // entry, 108 the eighth. Codes 109 to 199 fall past the eight entries and
                        // throw on SelectedIndex.
                        comboBoxManufacturerType.SelectedIndex = selectedManufacturerType - 101;
                    }
                    else if (selectedManufacturerType > 200
                             && selectedManufacturerType < 300)
                    {
                        // Every code from 201 to 299 selects the one model entry, whatever the low
                        // digits are.
                        comboBoxManufacturer.SelectedIndex = 2;
                        comboBoxManufacturerType.Items.Clear();
                        comboBoxManufacturerType.Items.Add("GV222TIC");
                        comboBoxManufacturerType.SelectedIndex = 0;
                    }
                    else if (selectedManufacturerType > 300
                             && selectedManufacturerType < 400)
                    {
                        // 301 to 399 land in this band. The model index below is taken from the
                        // code.
                        comboBoxManufacturer.SelectedIndex = 3;
                        comboBoxManufacturerType.Items.Clear();
                        comboBoxManufacturerType.Items.Add("320S");
                        comboBoxManufacturerType.Items.Add("434S");
                        comboBoxManufacturerType.Items.Add("634S/645S");
                        // Same mapping as above: 301 to 303 select the three entries; higher codes
                        // in this band would throw.
                        comboBoxManufacturerType.SelectedIndex = selectedManufacturerType - 301;
                    }
                    else if (selectedManufacturerType > 400
                             && selectedManufacturerType < 500)
                    {
                        // Codes 401 to 499 all select the single model entry.
                        comboBoxManufacturer.SelectedIndex = 4;
                        comboBoxManufacturerType.Items.Clear();
                        comboBoxManufacturerType.Items.Add("YC6J-150");
                        comboBoxManufacturerType.SelectedIndex = 0;
                    }
                    else
                    {
                        // Reached for 2 to 49, 51 to 100, exactly 200, 300, 400, and 500 or above.
                        // Each queues register 41018 with value 1, as type 0 does.
                        lock (UpdatedItems.LockerWritten)
                            UpdatedItems.WrittenItems.Enqueue(
                                new WrittenItem(MSG.WRITE_SINGLE_REG, 41018, 1, 321));
                    }
                }
                // Type 1 or an advanced user unlocks the engine layout controls; all other types
                // keep them read-only.
                if (selectedManufacturerType == 1 || CommPort.IsAdvancedUser)
                {
                    // Enabled here even for named maker types when CommPort.IsAdvancedUser is
                    // true.
                    comboBoxWorkingMode.Enabled = true;
                    comboBoxCylinders.Enabled = true;
                    comboBoxResetTooth.Enabled = true;
                    cbSensorType.Enabled = true;
                    comboBoxPickups.Enabled = true;
                    textBoxVAngle.Enabled = true;
                }
                else
                {
                    // For every other type the six fields stay read-only, matching what the manual
                    // maker selection does for named makers.
                    comboBoxWorkingMode.Enabled = false;
                    comboBoxCylinders.Enabled = false;
                    comboBoxResetTooth.Enabled = false;
                    cbSensorType.Enabled = false;
                    comboBoxPickups.Enabled = false;
                    textBoxVAngle.Enabled = false;
                }
            }
            // Stored even when nothing changed, so the next call compares against the latest
            // report.
            _previousManufacturerTypeValue = selectedManufacturerType;
        }

        /// <summary>
        /// Applies the device's cylinder count to the cylinder combo box, whose entries depend on
        /// the pickup mode, and rebuilds the per-cylinder displays only when the count changes.
        /// </summary>
        public void OnCylindersChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnCylindersChanged), status);
                return;
            }

            // Device updates are ignored while the user is editing the cylinder box, so a poll
            // cannot overwrite an unfinished choice.
            if (!_comboBoxCylindersChangable)
            {
                // Convert.ToInt32 throws on non-numeric text. A null status converts to 0, which
                // leaves an empty marker list and zero-length plot arrays.
                var iCylinderCount = Convert.ToInt32(status);
                // Pickup index 1 allows only a 3-cylinder layout; any other reported count leaves
                // no selection.
                if (comboBoxPickups.SelectedIndex == 1)
                {
                    // The list is reset to the single entry 3 only when it holds more than two
                    // items, so a shorter list is kept as it stands.
                    if (comboBoxCylinders.Items.Count > 2)
                    {
                        comboBoxCylinders.Items.Clear();
                        comboBoxCylinders.Items.Add(3);
                    }
                    if (iCylinderCount == 3)
                    {
                        comboBoxCylinders.SelectedIndex = 0;
                    }
                    else
                    {
                        comboBoxCylinders.SelectedIndex = -1;
                    }
                }
                else if (comboBoxPickups.SelectedIndex == 2)
                {
                    // Unlike the index-1 branch, this branch rebuilds the list on every report.
                    comboBoxCylinders.Items.Clear();
                    if (nMaxCylinders >= 2)
                    {
                        // Index 2 offers even counts only, so the index is count/2 - 1: 6
                        // cylinders selects index 2. Odd counts get no selection.
                        for (var iLoop = 2; iLoop <= nMaxCylinders; iLoop += 2)
                        {
                            comboBoxCylinders.Items.Add(iLoop);
                            if (iCylinderCount == iLoop)
                            {
                                comboBoxCylinders.SelectedIndex = (iLoop / 2) - 1;
                            }
                        }
                        // Items.Clear already left no selection, so a count of 7 also ends
                        // unselected even though the switch names only 1, 3 and 5.
                        switch (iCylinderCount)
                        {
                            case 1:
                            case 3:
                            case 5:
                                comboBoxCylinders.SelectedIndex = -1;
                                break;
                        }
                    }
                    else
                    {
                        // With a maximum below 2 the list stays empty, so no count can be
                        // selected.
                        comboBoxCylinders.SelectedIndex = -1;
                    }
                }
                else
                {
                    // Seven entries skip 7, so 8 sits at index 6; a reported 7 has no entry and
                    // clears the selection.
                    if (comboBoxCylinders.Items.Count < 2 || nMaxCylinders == 8)
                    {
                        // Rebuilt when the list is short, for example just after pickup mode 1
                        // left the single entry 3, or whenever the maximum is 8.
                        comboBoxCylinders.Items.Clear();
                        comboBoxCylinders.Items.Add(1);
                        comboBoxCylinders.Items.Add(2);
                        comboBoxCylinders.Items.Add(3);
                        comboBoxCylinders.Items.Add(4);
                        comboBoxCylinders.Items.Add(5);
                        comboBoxCylinders.Items.Add(6);
                        comboBoxCylinders.Items.Add(8);
                    }
                    else if (nMaxCylinders == 7)
                    {
                        // With a maximum of 7 the list stops at 6. Selecting 7 is not offered.
                        comboBoxCylinders.Items.Clear();
                        comboBoxCylinders.Items.Add(1);
                        comboBoxCylinders.Items.Add(2);
                        comboBoxCylinders.Items.Add(3);
                        comboBoxCylinders.Items.Add(4);
                        comboBoxCylinders.Items.Add(5);
                        comboBoxCylinders.Items.Add(6);
                    }
                    else if (nMaxCylinders > 0)
                    {
                        comboBoxCylinders.Items.Clear();
                        // For other maxima the list runs 1..nMaxCylinders, so count - 1 is the
                        // index for counts up to 6.
                        for (var iLoop = 1; iLoop <= nMaxCylinders; iLoop++)
                        {
                            comboBoxCylinders.Items.Add(iLoop);
                        }
                    }
                    if (iCylinderCount > 0 && iCylinderCount < 7)
                    {
                        // Example: count 4 selects index 3, which holds 4 in all three list shapes
                        // above.
                        comboBoxCylinders.SelectedIndex = iCylinderCount - 1;
                    }
                    else if (iCylinderCount == 8)
                    {
                        // Index 6 is the entry 8 only in the seven-entry list built above.
                        comboBoxCylinders.SelectedIndex = 6;
                    }
                    else if (iCylinderCount == 7)
                    {
                        comboBoxCylinders.SelectedIndex = -1;
                    }
                }
                // The plot arrays are resized on every report, even when the count is unchanged.
                xVals = new double[iCylinderCount];
                yVals = new double[iCylinderCount];
                // Labels, charts and firing angles are rebuilt only when the count actually
                // changes.
                if (_selectedCylinders != iCylinderCount)
                {
                    // Stored before the rebuild, so the calls below all receive the new count.
                    _selectedCylinders = iCylinderCount;
                    // The marker list is rebuilt with one ordinal label per cylinder. The loop
                    // adds nothing past "8th", so a larger count still yields eight entries.
                    cbResetMarker.Items.Clear();

                    for (var i = 1; i <= iCylinderCount; i++)
                    {
                        if (i == 1)
                        {
                            cbResetMarker.Items.Add("1st");
                        }
                        if (i == 2)
                        {
                            cbResetMarker.Items.Add("2nd");
                        }
                        if (i == 3)
                        {
                            cbResetMarker.Items.Add("3rd");
                        }
                        if (i == 4)
                        {
                            cbResetMarker.Items.Add("4th");
                        }
                        if (i == 5)
                        {
                            cbResetMarker.Items.Add("5th");
                        }
                        if (i == 6)
                        {
                            cbResetMarker.Items.Add("6th");
                        }
                        if (i == 7)
                        {
                            cbResetMarker.Items.Add("7th");
                        }
                        if (i == 8)
                        {
                            cbResetMarker.Items.Add("8th");
                        }
                    }
                    // Hides or shows the monitoring rows for the new count. Its loops index the
                    // eight-slot arrays, so the count must stay within 8.
                    UpdatePaprasShown(_selectedCylinders);
                    // The chart is redrawn with the current chart selection kept.
                    ChangeChart(_selectedCylinders,
                        comboBoxChartSelection.SelectedIndex);
                    ChangeMisFiringChart(_selectedCylinders);
                    ChangeFiringAngles(_selectedCylinders);
                }
            }
        }

        /// <summary>
        /// Selects the reset marker entry the device reports. The list is the one
        /// OnCylindersChanged built from the cylinder count.
        /// </summary>
        public void OnResetMarketNoChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnResetMarketNoChanged), status);
                return;
            }

            // With an empty marker list there is nothing to select, and setting an index would
            // throw.
            if (cbResetMarker.Items.Count == 0)
            {
                return;
            }
            // _comboBoxPreRestMarkNoChangable fences this box during a user edit, the same way the
            // cylinder flag does.
            if (!_comboBoxPreRestMarkNoChangable)
            {
                // Despite the variable name, this is the marker number. Example: "3" selects index
                // 2, the "3rd" entry.
                var iCylinderCount = Convert.ToInt32(status);
                if (iCylinderCount > 0 && iCylinderCount < 7)
                {
                    cbResetMarker.SelectedIndex = iCylinderCount - 1;
                }
                else if (iCylinderCount == 8)
                {
                    // An 8 maps to the last entry, matching the list built from the cylinder
                    // count; 7 is not mapped.
                    cbResetMarker.SelectedIndex = cbResetMarker.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Shows the monitoring row for each of the first cylinders slots and hides the rest. The
        /// burn time labels are not toggled here.
        /// </summary>
        private void UpdatePaprasShown(int cylinders)
        {
            // Every row is hidden first, then the first cylinders rows shown again, so shrinking
            // the count hides the rows beyond it. The count must not exceed 8.
            for (var i = 0; i < 8; i++)
            {
                labelCylinder[i].Visible = false;
                lblCoilCurrentValue[i].Visible = false;
                lblCoilCurrentIndicator[i].Visible = false;
                lblDwellTimeValue[i].Visible = false;
                lblCoilCurrentDeviation[i].Visible = false;
                lblCoilMisfiring[i].Visible = false;
                lblVoltageCurveLengthValues[i].Visible = false;
                lbMisfirngCounterValues[i].Visible = false;
                lbCylinderNumber[i].Visible = false;
            }
            for (var i = 0; i < cylinders; i++)
            {
                labelCylinder[i].Visible = true;
                lblCoilCurrentValue[i].Visible = true;
                lblCoilCurrentIndicator[i].Visible = true;
                lblDwellTimeValue[i].Visible = true;
                lblCoilCurrentDeviation[i].Visible = true;
                lblCoilMisfiring[i].Visible = true;
                lbMisfirngCounterValues[i].Visible = true;
                lblVoltageCurveLengthValues[i].Visible = true;
                lbCylinderNumber[i].Visible = true;
            }
        }

        /// <summary>
        /// Setting the flag on Enter and clearing it on Leave fences out device updates for the
        /// whole edit.
        /// </summary>
        private void comboBoxCylinders_Enter(object sender, EventArgs e)
        {
            // The text goes into the shared _inputTextStore. This combo box's Leave only clears
            // the flag and never compares that text.
            _comboBoxCylindersChangable = true;
            _inputTextStore = comboBoxCylinders.Text;
        }

        /// <summary>
        /// Clearing the flag lets the next device report overwrite the selection again.
        /// </summary>
        private void comboBoxCylinders_Leave(object sender, EventArgs e)
        {
            _comboBoxCylindersChangable = false;
        }

        /// <summary>
        /// Applies the device's reset tooth choice unless the user is editing that box.
        /// </summary>
        public void OnResetToothChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnResetToothChanged), status);
                return;
            }

            if (!_comboBoxResetToothChangable)
            {
                // Non-numeric text throws here. Values outside 0 and 1 pass through silently.
                var iResetTooth = Convert.ToInt32(status);
                // Only indices 0 and 1 exist in the reset tooth box; other values leave the
                // selection as is.
                if (iResetTooth >= 0 && iResetTooth < 2)
                {
                    comboBoxResetTooth.SelectedIndex = iResetTooth;
                }
            }
        }

        private void comboBoxResetTooth_Enter(object sender, EventArgs e)
        {
            // Set before any key is handled, so a report arriving mid-edit is ignored.
            _comboBoxResetToothChangable = true;
            _inputTextStore = comboBoxResetTooth.Text;
        }

        private void comboBoxResetTooth_Leave(object sender, EventArgs e)
        {
            _comboBoxResetToothChangable = false;
        }

        /// <summary>
        /// Refreshes the offset angle box from the device and, if the tip flag is set, shows the
        /// update tip once.
        /// </summary>
        public void OnOffsetAngleChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnOffsetAngleChanged), status);
                return;
            }

            // The tooltip fires only when the device value differs from the box text, and only
            // once until the flag is set again.
            if (!textBoxOffsetAngle.Text.Equals(status))
            {
                // While the box is being edited its text is kept, but the tip can still show.
                if (!_textBoxOffsetAngleEditEnabled)
                {
                    textBoxOffsetAngle.Text = status;
                }

                if (_toolTipOffsetAngleShow)
                {
                    toolTipFromCode.Show("Offset Angle Updated", textBoxOffsetAngle, new Point(40, 20), 2000);
                    // Cleared after one showing, so later reports stay silent until the flag is
                    // set again.
                    _toolTipOffsetAngleShow = false;
                }
            }
        }

        /// <summary>
        /// Escape abandons the edit. Any other key goes through the decimal validator, and the hint
        /// tooltip follows its result.
        /// </summary>
        private void textBoxOffsetAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape clears the box and drops focus; Leave then sees empty text and sends nothing.
            if (e.KeyChar == 27)
            {
                textBoxOffsetAngle.Text = "";
                // Goes through the ActiveControl override, so focus really leaves the box and its
                // Leave handler runs.
                ActiveControl = null;
                // Marked handled so the Escape character is not passed on to the text box.
                e.Handled = true;
            }
            else
            {
                // Unlike the V angle box, this handler does not react to Enter ('\r'). The value
                // is written only when focus moves away.
                var valid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 4, false);
                // The hint is hidden on every key and shown again only when the validator returns
                // true.
                toolTipFromCode.Hide(textBoxOffsetAngle);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringDouble(2, 1), textBoxOffsetAngle,
                        new Point(textBoxOffsetAngle.Location.X - 98, textBoxOffsetAngle.Location.Y - 190),
                        3000);
                }
            }
        }

        private void textBoxOffsetAngle_Enter(object sender, EventArgs e)
        {
            // Red marks the box as being edited. Every Leave path resets it to black first.
            textBoxOffsetAngle.ForeColor = Color.Red;
            _textBoxOffsetAngleEditEnabled = true;
            // Only one control can hold focus, so one shared field is enough for the stored text.
            _inputTextStore = textBoxOffsetAngle.Text;
        }

        private void textBoxOffsetAngle_Leave(object sender, EventArgs e)
        {
            textBoxOffsetAngle.ForeColor = Color.Black;
            // Empty or unchanged text sends nothing, so just tabbing through a field never writes
            // to the device.
            if (string.IsNullOrEmpty(textBoxOffsetAngle.Text.ToString().Trim()))
            {
                _textBoxOffsetAngleEditEnabled = false;
                return;
            }
            if (textBoxOffsetAngle.Text.Equals(_inputTextStore))
            {
                _textBoxOffsetAngleEditEnabled = false;
                return;
            }
            // TryParse here is UInt16.TryParse, brought in by the using static directive, so the
            // value must fit 0 to 65535.
            ushort registerValue;

            // The text is scaled to a whole register value with one decimal digit before parsing;
            // values outside 0 to 65535 fail TryParse and are not written.
            if (TryParse(ConvertDoubleToIntegerDigits(textBoxOffsetAngle.Text,
                    1, false), out registerValue))
            {
                // The write queue is shared with the serial thread, so each enqueue holds its
                // lock.
                lock (UpdatedItems.LockerWritten)
                {
                    // The serial side takes items off this queue. Enqueueing under the same lock
                    // keeps the two threads from touching it at once.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41003,
                        registerValue, 55));
                }
            }
            // Reached whether or not TryParse succeeded. Text that fails to parse is dropped
            // without a message, and the box is cleared anyway.
            _textBoxOffsetAngleEditEnabled = false;
            // The box is cleared after a write so the next device report fills in the value the
            // device accepted.
            textBoxOffsetAngle.Text = "";
        }

        /// <summary>
        /// Fills the V angle box from the device unless it is being edited.
        /// </summary>
        public void OnVAngleChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnVAngleChanged), status);
                return;
            }

            if (!_textBoxVAngleEditEnabled)
            {
                textBoxVAngle.Text = status;
            }
        }

        /// <summary>
        /// Escape abandons the edit. Enter ('\r') ends it by dropping focus, which runs Leave and
        /// writes the value.
        /// </summary>
        private void textBoxVAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxVAngle.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                var valid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 3, false);
                toolTipFromCode.Hide(textBoxVAngle);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringDouble(2, 1), textBoxVAngle,
                        new Point(0, 20), 1500);
                }
                // Checked after validation, so the hint may flash just before focus leaves.
                if(e.KeyChar== '\r')
                {
                    ActiveControl = null;
                }
            }
        }

        /// <summary>
        /// Same edit fence as the offset angle box.
        /// </summary>
        private void textBoxVAngle_Enter(object sender, EventArgs e)
        {
            textBoxVAngle.ForeColor = Color.Red;
            _textBoxVAngleEditEnabled = true;
            _inputTextStore = textBoxVAngle.Text;
        }

        /// <summary>
        /// Same sequence as the offset angle Leave: skip empty or unchanged text, parse with one
        /// decimal digit, queue, clear.
        /// </summary>
        private void textBoxVAngle_Leave(object sender, EventArgs e)
        {
            textBoxVAngle.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxVAngle.Text.ToString().Trim()))
            {
                _textBoxVAngleEditEnabled = false;
                return;
            }
            if (textBoxVAngle.Text.Equals(_inputTextStore))
            {
                _textBoxVAngleEditEnabled = false;
                return;
            }
            ushort registerValue;

            // Same rule as the offset angle: one decimal digit, written to register 42000.
            if (TryParse(ConvertDoubleToIntegerDigits(textBoxVAngle.Text,
                    1, false), out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 42000,
                        registerValue, 63));
                }
            }
            // Cleared even when parsing failed, so the next report restores the device's value.
            _textBoxVAngleEditEnabled = false;
            textBoxVAngle.Text = "";
        }

        /// <summary>
        /// Stores the coil voltage measuring period from the device, and shows it unless the user
        /// is editing.
        /// </summary>
        public void OnCoilVoltMeasurePeriodChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnCoilVoltMeasurePeriodChanged), status);
                return;
            }

            // A status that does not parse leaves both the stored period and the box unchanged.
            double period;
            // double.TryParse follows the current culture's decimal separator.
            if (!double.TryParse(status, out period))
            {
                return;
            }
            // Updated even while the box is being edited, so code reading the stored period sees
            // the device's value, not the partly typed one.
            _coilVoltageMeasurePeriod = period;

            if (!_textBoxCoilVoltPeriodEditEnabled)
            {
                textBoxCoilVoltPeriod.Text = status;
            }
        }

        /// <summary>
        /// Escape abandons the edit. Other keys go through the decimal validator with two decimal
        /// places.
        /// </summary>
        private void textBoxCoilVoltPeriod_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxCoilVoltPeriod.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                var valid = TextValidationDouble(sender, e, _activeChart, 2, 3, false);
                toolTipFromCode.Hide(textBoxCoilVoltPeriod);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringDouble(1, 2), textBoxCoilVoltPeriod,
                        new Point(-285, -35), 2000);
                }
            }
        }

        /// <summary>
        /// Same edit fence as the other text boxes.
        /// </summary>
        private void textBoxCoilVoltPeriod_Enter(object sender, EventArgs e)
        {
            textBoxCoilVoltPeriod.ForeColor = Color.Red;
            _textBoxCoilVoltPeriodEditEnabled = true;
            _inputTextStore = textBoxCoilVoltPeriod.Text;
        }

        /// <summary>
        /// Writes the changed period to register 41008. Empty or unchanged text writes nothing.
        /// </summary>
        private void textBoxCoilVoltPeriod_Leave(object sender, EventArgs e)
        {
            textBoxCoilVoltPeriod.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxCoilVoltPeriod.Text.ToString().Trim()))
            {
                _textBoxCoilVoltPeriodEditEnabled = false;
                return;
            }
            if (textBoxCoilVoltPeriod.Text.Equals(_inputTextStore))
            {
                _textBoxCoilVoltPeriodEditEnabled = false;
                return;
            }
            ushort registerValue;

            // Two decimal digits are kept here, unlike the angle fields.
            if (TryParse(ConvertDoubleToIntegerDigits(textBoxCoilVoltPeriod.Text,
                    2, false), out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41008,
                        registerValue, 53));
                }
            }
            // Cleared whether or not a write was queued.
            _textBoxCoilVoltPeriodEditEnabled = false;
            textBoxCoilVoltPeriod.Text = "";
        }

        /// <summary>
        /// Reshapes the firmware-dependent controls when a new version is reported, then shows the
        /// version in the status bar.
        /// </summary>
        public void OnFirmwareVersionChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnFirmwareVersionChanged), status);
                return;
            }
            // A non-positive stored version means no version has been taken yet, so the controls
            // are first reset to their starting state.
            if (CommPort.nfirmwareVer <= 0)
            {
                // Runs before the version is compared, so even a first report that returns early
                // resets the controls.
                InitializeControls();
            }
            var nWripperFWVer = 0;
            // An empty status is treated as version 0.
            if (!string.IsNullOrEmpty(status))
            {
                // Convert.ToInt32 throws on non-numeric text.
                nWripperFWVer = Convert.ToInt32(status);
            }
            // The device may report the version either as stored or divided by 100; 91 matches a
            // stored 9100, so a repeat report returns here before any control is rebuilt.
            if (nWripperFWVer == CommPort.nfirmwareVer || nWripperFWVer == (CommPort.nfirmwareVer / 100))
            {
                return; // dont change if the banner already holds the firmware version.
            }
            // Stored before scaling. Example: a report of "110" is kept as 110, then becomes 11000
            // below; a repeat "110" then matches 11000 / 100 and returns early.
            CommPort.nfirmwareVer = nWripperFWVer;
            // Both branches below rebuild the pickup list, and together they cover every version,
            // so it is never left empty after this point.
            comboBoxPickups.Items.Clear();
            // Short versions are scaled up by 100 so later range checks compare one form; 9050
            // stays 9050, 110 becomes 11000. Values from 9000 up are left unscaled, so 9113 and the
            // 9000 to 9099 band are tested as reported.
            if (CommPort.nfirmwareVer >= 100 && CommPort.nfirmwareVer < 9000)
            {
                // Values below 100 are not scaled, so 91 stays 91 and takes the general branch
                // below.
                CommPort.nfirmwareVer = CommPort.nfirmwareVer * 100;
            }
            // Only versions above 10000 after scaling unlock the manufacturer choice; anything
            // else is forced to the single GENERIC entry.
            if (CommPort.nfirmwareVer > 10000)
            {
                // Above 10000 the user may choose a maker. The current selections are kept.
                comboBoxManufacturerType.Enabled = true;
                comboBoxManufacturer.Enabled = true;
            }
            else
            {
                comboBoxManufacturer.Enabled = false;
                // Set from code, so SelectionChangeCommitted does not fire and no register writes
                // are queued.
                comboBoxManufacturer.SelectedIndex = 0;
                comboBoxManufacturerType.Enabled = false;
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("GENERIC");
                comboBoxManufacturerType.SelectedIndex = 0;
            }

            // Versions 9000 to 9099 get their own pickup labels, sensor names and hidden slave
            // controls; every other version takes the general branch.
            if (CommPort.nfirmwareVer < 9000 ||
                CommPort.nfirmwareVer > 9099)
            {
                // Both sensor lists are rebuilt with the two trigger shapes on every new version
                // in this branch.
                cbSensorTypeB.Items.Clear();
                cbSensorType.Items.Clear();
                // Version 9113 is offered only the first three pickup modes; the timing wheel mode
                // is left out.
                if (CommPort.nfirmwareVer == 9113)
                {
                    comboBoxPickups.Items.Add("Cam (trigger disc)");
                    comboBoxPickups.Items.Add("Crank (trigger disc - wasted spark)");
                    comboBoxPickups.Items.Add("Crank (triggers) & Cam (reset)");
                }
                else
                {
                    comboBoxPickups.Items.Add("Cam (trigger disc)");
                    comboBoxPickups.Items.Add("Crank (trigger disc - wasted spark)");
                    comboBoxPickups.Items.Add("Crank (triggers) & Cam (reset)");
                    comboBoxPickups.Items.Add("Crank (timing wheel) & Cam (reset)");
                }
                lbPickupA.Text = "Trigger Type (Cam)";
                lbPickupB.Text = "Trigger Type (Crank)";
                cbSensorType.Items.Add("Tooth");
                cbSensorType.Items.Add("Notch");
                cbSensorTypeB.Items.Add("Tooth");
                cbSensorTypeB.Items.Add("Notch");
                // The RS485 setup menu is offered only for this one USB vendor/product pair from
                // Settings.Option.
                if (Settings.Option.VID.Equals("0403") && Settings.Option.PID.Equals("6015"))
                {
                    Rs485SetupMenuiItem.Enabled = true;
                }
                else
                {
                    Rs485SetupMenuiItem.Enabled = false;
                }
                // Slave firing controls are shown only when the last working mode was not 1, and
                // only for the first _selectedCylinders entries of each array.
                if (_previousWorkingMode != 1)
                {
                    lb1Sec.Visible = true;
                    lbslave.Visible = true;
                    lbSlaveChNo.Visible = true;
                    lbSlaveOffset.Visible = true;
                    // One-based counter, so the first _selectedCylinders controls of each
                    // eight-slot array are shown.
                    var ncbSlaveFiringOrderLoop = 1;
                    foreach (var cbSlaveFiringOrder in comboBoxSlaveFiringOrder)
                    {
                        if (ncbSlaveFiringOrderLoop <= _selectedCylinders)
                        {
                            cbSlaveFiringOrder.Visible = true;
                        }
                        else
                        {
                            cbSlaveFiringOrder.Visible = false;
                        }
                        ncbSlaveFiringOrderLoop += 1;
                    }
                    ncbSlaveFiringOrderLoop = 1;
                    foreach (var txtSlaveFiringAngle in TxtSlaveFiringAngle)
                    {
                        if (ncbSlaveFiringOrderLoop <= _selectedCylinders)
                        {
                            txtSlaveFiringAngle.Visible = true;
                        }
                        else
                        {
                            txtSlaveFiringAngle.Visible = false;
                        }
                        ncbSlaveFiringOrderLoop += 1;
                    }
                    ncbSlaveFiringOrderLoop = 1;
                    // The TDC label is hidden first and turned back on only if at least one TDC
                    // box is shown, so with zero cylinders it stays hidden.
                    lbSlaveTDC.Visible = false;
                    foreach (var txtSlaveTDCangle in TxtSlaveTDCAngle)
                    {
                        if (ncbSlaveFiringOrderLoop <= _selectedCylinders)
                        {
                            txtSlaveTDCangle.Visible = true;
                            lbSlaveTDC.Visible = true;
                        }
                        else
                        {
                            txtSlaveTDCangle.Visible = false;
                        }
                        ncbSlaveFiringOrderLoop += 1;
                    }
                }
                // The one-second/minute label may be null, so it is checked before use.
                if (lbOnesecondminValue != null)
                {
                    lbOnesecondminValue.Visible = true;
                }
                btOutputflags.Visible = true;
                ToolStripDropdownFiringConditions.Visible = true;
                // These three labels are shown in this branch whatever the working mode, including
                // when the mode-1 check above skipped them.
                lbslave.Visible = true;
                lbSlaveChNo.Visible = true;
                lbSlaveOffset.Visible = true;
            }
            else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
            {
                // The third pickup label is spelled without spaces here, unlike the general
                // branch.
                comboBoxPickups.Items.Add("Cam (trigger disc)");
                comboBoxPickups.Items.Add("Crank (trigger disc - wasted spark)");
                comboBoxPickups.Items.Add("Crank(triggers) & Cam(reset)");
                // The sensor lists are rebuilt only when fewer than three cam entries exist, so a
                // repeat call in this band keeps the current selection.
                if (cbSensorType.Items.Count < 3)
                {
                    cbSensorTypeB.Items.Clear();
                    cbSensorType.Items.Clear();
                    lbPickupA.Text = "Pickup Cam";
                    lbPickupB.Text = "Pickup Crank";
                    cbSensorType.Items.Add("MSP-LEF-L75-VR");
                    cbSensorType.Items.Add("MSP-LEF-HT");
                    cbSensorType.Items.Add("Signal from Master");
                    cbSensorTypeB.Items.Add("MSP-LEF-L75-VR");
                    cbSensorTypeB.Items.Add("MSP-LEF-HT");
                }
                // RS485 setup stays off in this band, whatever the USB IDs are.
                Rs485SetupMenuiItem.Enabled = false;
                lb1Sec.Visible = false;
                lbslave.Visible = false;
                lbSlaveChNo.Visible = false;
                lbSlaveOffset.Visible = false;
                if (lbOnesecondminValue != null)
                {
                    lbOnesecondminValue.Visible = false;
                }
                // Every slave control is hidden, not just those beyond the cylinder count.
                foreach (var cbSlaveFiringOrder in comboBoxSlaveFiringOrder)
                {
                    cbSlaveFiringOrder.Visible = false;
                }
                foreach (var txtSlaveFiringAngle in TxtSlaveFiringAngle)
                {
                    txtSlaveFiringAngle.Visible = false;
                }
                foreach (var txtSlaveTDCangle in TxtSlaveTDCAngle)
                {
                    txtSlaveTDCangle.Visible = false;
                }
                lbSlaveTDC.Visible = false;
                btOutputflags.Visible = false;
                ToolStripDropdownFiringConditions.Visible = false;
                lbslave.Visible = false;
                lbSlaveChNo.Visible = false;
                lbSlaveOffset.Visible = false;
            }


            // The last two digits are shown after a decimal point: "9113" displays as "91.13".
            // Strings of two characters or fewer leave the label unchanged.
            if (status.Length > 2)
            {
                // Uses the status text as received, not the scaled stored version, so "9113" shows
                // as "91.13".
                var sFirmwareStatusVal = status.Insert(status.Length - 2, ".");
                Log.Info("Firmware Ver : " + sFirmwareStatusVal);
                toolStripStatusLabelVersionValue.Text = sFirmwareStatusVal;
                // Spring lets the label take the free width in the status strip.
                toolStripStatusLabelVersionValue.Spring = true;
            }
        }

        /// <summary>
        /// Shows a status message in the status bar and restarts its display timer.
        /// </summary>
        public void OnModbusInfoChanged(string infoText, Color foreColor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CommPort.EventHandlerStringAndColor(OnModbusInfoChanged), infoText, foreColor);
                return;
            }
            // AutoSize and Spring are set on every call, so the label sizes to each message.
            toolStripStatusLabelModbusInfo.Spring = true;
            toolStripStatusLabelModbusInfo.AutoSize = true;
            toolStripStatusLabelModbusInfo.Text = infoText;
            toolStripStatusLabelModbusInfo.ForeColor = foreColor;
            // A message starting with "Event Log" turns event log updates back on.
            if (infoText.StartsWith("Event Log"))
            {
                // Only turns updates on. Nothing in this method turns them off.
                _eventLogUpdateEnabled = true;
            }
            // Restarting the timer gives each new message the full display time.
            timeOutInfoDisplay.Stop();
            timeOutInfoDisplay.Start();
        }

        /// <summary>
        /// Shows save and load progress on the status bar and lets the user start another save or
        /// load.
        /// </summary>
        public void OnSaveLoadInfoChanged(string infoText, Color foreColor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CommPort.EventHandlerStringAndColor(OnSaveLoadInfoChanged), infoText, foreColor);
                return;
            }
            // Already on the UI thread here, so the direct call does not post again.
            OnModbusInfoChanged(infoText, foreColor);
            // The menu items come back on for every message, success or failure.
            saveConfigSettingsToolStripMenuItem1.Enabled = true;
            loadConfigurationSettingsToolStripMenuItem.Enabled = true;
            // Shown here on the UI thread: a box on the reader thread made that thread a second UI
            // thread, whose message loop took the main window's events.
            if (infoText == "Done saving configuration file.")
            {
                // The exact success text is needed. Any other wording shows no box.
                MessageBox.Show(infoText, "Save Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Fills both coil current boxes from one device value unless either is being edited.
        /// </summary>
        public void OnMaxCoilCurrentChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnMaxCoilCurrentChanged), status);
                return;
            }
            // While either coil current box is being edited, both are left alone, since one device
            // value feeds both.
            if (_textBoxMaxCoilCurrentEditEnabled || _textBoxMaxCoilCurrent2EditEnabled)
            {
                return;
            }
            // Both boxes always get the same text.
            textBoxMaxCoilCurrent.Text = status;
            textBoxMaxCoilCurrent2.Text = status;
        }

        /// <summary>
        /// Escape abandons the edit. Enter ('\r') commits by dropping focus. Other keys go through
        /// the decimal validator with two decimal places.
        /// </summary>
        private void textBoxMaxCoilCurrent_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxMaxCoilCurrent.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                var valid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 2, 4, false);
                toolTipFromCode.Hide(textBoxMaxCoilCurrent);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringDouble(2, 2), textBoxMaxCoilCurrent,
                        new Point(textBoxMaxCoilCurrent.Location.X - 135, textBoxMaxCoilCurrent.Location.Y - 52), 1500);
                }
                
                if(e.KeyChar== '\r')
                {
                    ActiveControl = null;
                }
            }
        }

        /// <summary>
        /// The flag is set before the text is stored, so a report that slips in between cannot
        /// change the stored text.
        /// </summary>
        private void textBoxMaxCoilCurrent_Enter(object sender, EventArgs e)
        {
            _textBoxMaxCoilCurrentEditEnabled = true;
            _inputTextStore = textBoxMaxCoilCurrent.Text;
            textBoxMaxCoilCurrent.ForeColor = Color.Red;
        }

        /// <summary>
        /// Writes the changed maximum coil current. Empty or unchanged text writes nothing.
        /// </summary>
        private void textBoxMaxCoilCurrent_Leave(object sender, EventArgs e)
        {
            textBoxMaxCoilCurrent.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxMaxCoilCurrent.Text.ToString().Trim()))
            {
                _textBoxMaxCoilCurrentEditEnabled = false;
                return;
            }
            if (textBoxMaxCoilCurrent.Text.Equals(_inputTextStore))
            {
                _textBoxMaxCoilCurrentEditEnabled = false;
                return;
            }
            ushort registerValue;

            // Two decimal digits are kept, and the result goes to register 41007.
            if (TryParse(ConvertDoubleToIntegerDigits(textBoxMaxCoilCurrent.Text,
                    2, false), out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41007,
                        registerValue, 52));
                }
            }
            // Cleared even when parsing failed.
            _textBoxMaxCoilCurrentEditEnabled = false;
            textBoxMaxCoilCurrent.Text = "";
        }

        /// <summary>
        /// Updates the speed label and needle. Empty text is ignored.
        /// </summary>
        public void OnSpeedChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnSpeedChanged), status);
                return;
            }
            if (string.IsNullOrEmpty(status))
            {
                return;
            }
            lblSpeedValue.Text = status;
            // Slider1 is the speed needle; Slider4 on the same gauge is the speed limit.
            IndicatorWidgetSpeed.SliderName = "Slider1";
            IndicatorWidgetSpeed.Value = Convert.ToDouble(status);
        }

        /// <summary>
        /// Updates the firing angle label and the Slider2 needle of the angle gauge.
        /// </summary>
        public void OnAngleChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnAngleChanged), status);
                return;
            }
            if (string.IsNullOrEmpty(status))
            {
                return;
            }
            lblFiringAngleValue.Text = status;
            IndicatorWidgetAngle.SliderName = "Slider2";
            // Same order as the speed gauge: name the slider, then assign the value.
            IndicatorWidgetAngle.Value = Convert.ToDouble(status);
        }

        /// <summary>
        /// The supply voltage label takes the text as is. There is no empty check and no edit
        /// fence.
        /// </summary>
        public void OnPowerVoltageChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnPowerVoltageChanged), status);
                return;
            }
            lbMenuItemSupplyVoltageValue.Text = status;
        }

        /// <summary>
        /// Fills the dwell time box from the device unless it is being edited.
        /// </summary>
        public void OnDwellTimeChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnDwellTimeChanged), status);
                return;
            }

            if (!_textBoxDwellTimeEditEnabled)
            {
                textBoxDwellTime.Text = status;
            }
        }

        /// <summary>
        /// Escape abandons the edit. Other keys go through the decimal validator with two decimal
        /// places. Enter does not commit here.
        /// </summary>
        private void textBoxDwellTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxDwellTime.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                var valid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 2, 4, false);
                toolTipFromCode.Hide(textBoxDwellTime);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringDouble(2, 2), textBoxDwellTime,
                        new Point(0, 20), 1500);
                }
            }
        }

        /// <summary>
        /// Same edit fence as the other boxes.
        /// </summary>
        private void textBoxDwellTime_Enter(object sender, EventArgs e)
        {
            textBoxDwellTime.ForeColor = Color.Red;
            _textBoxDwellTimeEditEnabled = true;
            _inputTextStore = textBoxDwellTime.Text;
        }

        /// <summary>
        /// Writes the changed dwell time. Empty or unchanged text writes nothing.
        /// </summary>
        private void textBoxDwellTime_Leave(object sender, EventArgs e)
        {
            textBoxDwellTime.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxDwellTime.Text.ToString().Trim()))
            {
                _textBoxDwellTimeEditEnabled = false;
                return;
            }
            if (textBoxDwellTime.Text.Equals(_inputTextStore))
            {
                _textBoxDwellTimeEditEnabled = false;
                return;
            }
            ushort registerValue;

            // Two decimal digits are kept, as the device reports the dwell time in hundredths;
            // the result goes to register 41000.
            if (TryParse(ConvertDoubleToIntegerDigits(textBoxDwellTime.Text,
                    2, false), out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41000,
                        registerValue, 51));
                }
            }
            // Cleared whether or not a write was queued.
            _textBoxDwellTimeEditEnabled = false;
            textBoxDwellTime.Text = "";
        }

        /// <summary>
        /// Fills the PWM frequency box unless it is being edited.
        /// </summary>
        public void OnFrequencyChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnFrequencyChanged), status);
                return;
            }

            if (!_textBoxFrequencyEditEnabled)
            {
                textBoxFrequency.Text = status;
            }
        }

        private void textBoxFrequency_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxFrequency.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                // Whole numbers up to 5 digits, the register holds 0 to 65535.
                var valid = TextValidationInteger(sender, e, textBoxFrequency, 5);
                toolTipFromCode.Hide(textBoxFrequency);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringInteger(5), textBoxFrequency,
                        new Point(0, 20), 1500);
                }
                if (e.KeyChar == '\r')
                {
                    // Enter commits by moving focus away, which runs Leave.
                    ActiveControl = null;
                }
            }
        }

        /// <summary>
        /// Same edit fence as the other boxes.
        /// </summary>
        private void textBoxFrequency_Enter(object sender, EventArgs e)
        {
            textBoxFrequency.ForeColor = Color.Red;
            _textBoxFrequencyEditEnabled = true;
            _inputTextStore = textBoxFrequency.Text;
        }

        /// <summary>
        /// Writes the changed frequency. Empty or unchanged text writes nothing.
        /// </summary>
        private void textBoxFrequency_Leave(object sender, EventArgs e)
        {
            textBoxFrequency.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxFrequency.Text.ToString().Trim()))
            {
                _textBoxFrequencyEditEnabled = false;
                return;
            }
            if (textBoxFrequency.Text.Equals(_inputTextStore))
            {
                _textBoxFrequencyEditEnabled = false;
                return;
            }
            ushort registerValue;

            // The PWM frequency is written as typed to register 43500.
            if (TryParse(textBoxFrequency.Text, out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 43500,
                        registerValue, 56));
                }
            }
            _textBoxFrequencyEditEnabled = false;
            textBoxFrequency.Text = "";
        }

        /// <summary>
        /// Fills the PWM duty cycle box unless it is being edited.
        /// </summary>
        public void OnDutyCycleChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnDutyCycleChanged), status);
                return;
            }

            if (!_textBoxDutyCycleEditEnabled)
            {
                textBoxDutyCycle.Text = status;
            }
        }

        /// <summary>
        /// Escape abandons the edit. Enter commits by dropping focus. Other keys go through the
        /// integer validator.
        /// </summary>
        private void textBoxDutyCycle_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)
            {
                textBoxDutyCycle.Text = "";
                ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                // A percentage, so at most 3 digits.
                var valid = TextValidationInteger(sender, e, textBoxDutyCycle, 3);
                toolTipFromCode.Hide(textBoxDutyCycle);
                if (valid)
                {
                    toolTipFromCode.Show(getToolTipStringInteger(3), textBoxDutyCycle,
                        new Point(0, 20), 1500);
                }
                if (e.KeyChar == '\r')
                {
                    ActiveControl = null;
                }
            }
        }

        /// <summary>
        /// Same edit fence as the other boxes.
        /// </summary>
        private void textBoxDutyCycle_Enter(object sender, EventArgs e)
        {
            textBoxDutyCycle.ForeColor = Color.Red;
            _textBoxDutyCycleEditEnabled = true;
            _inputTextStore = textBoxDutyCycle.Text;
        }

        /// <summary>
        /// Writes the changed duty cycle. Empty or unchanged text writes nothing.
        /// </summary>
        private void textBoxDutyCycle_Leave(object sender, EventArgs e)
        {
            textBoxDutyCycle.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxDutyCycle.Text.ToString().Trim()))
            {
                _textBoxDutyCycleEditEnabled = false;
                return;
            }
            if (textBoxDutyCycle.Text.Equals(_inputTextStore))
            {
                _textBoxDutyCycleEditEnabled = false;
                return;
            }
            ushort registerValue;

            // The PWM duty cycle is written as typed to register 43501.
            if (TryParse(textBoxDutyCycle.Text, out registerValue))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 43501,
                        registerValue, 57));
                }
            }
            // Cleared whether or not a write was queued.
            _textBoxDutyCycleEditEnabled = false;
            textBoxDutyCycle.Text = "";
        }

        /// <summary>
        /// Mirrors the device's PWM enabled flag in the check box unless the box has focus.
        /// </summary>
        public void OnPwmEnabledChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnPwmEnabledChanged), status);
                return;
            }

            if (_checkBoxPWMEnabledChangable)
            {
                return;
            }

            // CheckedChanged writes the box to the device, so it is detached while the box is set
            // from device data.
            checkBoxPWMEnabled.CheckedChanged -= new EventHandler(checkBoxPWMEnabled_CheckedChanged);
            // Only the exact text "0" unchecks the box. Any other status, including an empty one,
            // checks it.
            checkBoxPWMEnabled.Checked = !"0".Equals(status);
            checkBoxPWMEnabled.CheckedChanged += new EventHandler(checkBoxPWMEnabled_CheckedChanged);
        }

        /// <summary>
        /// Focus, not a click, starts the fence, so a report cannot flip the box while the user is
        /// on it.
        /// </summary>
        private void checkBoxPWMEnabled_Enter(object sender, EventArgs e)
        {
            _checkBoxPWMEnabledChangable = true;
        }

        /// <summary>
        /// After Leave, device reports can set the box again.
        /// </summary>
        private void checkBoxPWMEnabled_Leave(object sender, EventArgs e)
        {
            _checkBoxPWMEnabledChangable = false;
        }

        #endregion
    }
}
