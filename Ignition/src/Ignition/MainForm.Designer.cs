namespace Ignition
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.IO.Ports;
    using System.Resources;
    using System.Management;
    using DataGridViewNumericUpDownElements;
    using PerpetuumSoft.Instrumentation.Windows.Forms;
    using PerpetuumSoft.Instrumentation;
    using System.Windows.Forms.DataVisualization.Charting;
    using USBClassLibrary;
    using System.Linq;

    partial class MainForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea13 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend13 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series16 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series17 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series18 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            this.timeOutInfoDisplay = new System.Windows.Forms.Timer(this.components);
            this.tabControlText = new System.Windows.Forms.TabControl();
            this.tabPageBasicSettings = new System.Windows.Forms.TabPage();
            this.label = new System.Windows.Forms.Label();
            this.groupBoxCylinderParas = new System.Windows.Forms.GroupBox();
            this.lbMisfiringIndicator = new System.Windows.Forms.Label();
            this.lbCurrdeviation = new System.Windows.Forms.Label();
            this.lbCurrLmt = new System.Windows.Forms.Label();
            this.labelActualDwellTime = new System.Windows.Forms.Label();
            this.labelCoilPeakCurrent = new System.Windows.Forms.Label();
            this.labelChannel = new System.Windows.Forms.Label();
            this.labelCamResetAngle = new System.Windows.Forms.Label();
            this.groupBoxSpeedMeter = new System.Windows.Forms.GroupBox();
            this.IndicatorWidgetAngle = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
            this.IndicatorWidgetSpeed = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
            this.groupBoxOffsetAngle = new System.Windows.Forms.GroupBox();
            this.labelVAngleUnit = new System.Windows.Forms.Label();
            this.labelOffsetUnit = new System.Windows.Forms.Label();
            this.groupBoxOffseAngle = new System.Windows.Forms.GroupBox();
            this.labelObsevedUnit = new System.Windows.Forms.Label();
            this.buttonCorrectOffsetAngle = new System.Windows.Forms.Button();
            this.labelObservedAngle = new System.Windows.Forms.Label();
            this.textBoxFiringAngle = new System.Windows.Forms.TextBox();
            this.textBoxVAngle = new System.Windows.Forms.TextBox();
            this.labelVAngle = new System.Windows.Forms.Label();
            this.textBoxOffsetAngle = new System.Windows.Forms.TextBox();
            this.labelOffsetAngle = new System.Windows.Forms.Label();
            this.groupBoxBasicSettings = new System.Windows.Forms.GroupBox();
            this.comboBoxManufacturerType = new System.Windows.Forms.ComboBox();
            this.comboBoxManufacturer = new System.Windows.Forms.ComboBox();
            this.labelManufactureAndType = new System.Windows.Forms.Label();
            this.lbAgglezero1 = new System.Windows.Forms.Label();
            this.cbResetMarker = new System.Windows.Forms.ComboBox();
            this.txtProximityOfResetToCrankTooth = new System.Windows.Forms.Label();
            this.lbProximityOfResetToCrankToothUnit = new System.Windows.Forms.Label();
            this.lbProximityOfResetToCrankTooth = new System.Windows.Forms.Label();
            this.lbzeo1 = new System.Windows.Forms.Label();
            this.txtAngleZero = new System.Windows.Forms.TextBox();
            this.txtNoofTriggers = new System.Windows.Forms.TextBox();
            this.btnChannelDwellTime = new System.Windows.Forms.Button();
            this.lbReserMarker1 = new System.Windows.Forms.Label();
            this.lbReserMarker = new System.Windows.Forms.Label();
            this.cbSensorTypeB = new System.Windows.Forms.ComboBox();
            this.lbPickupB = new System.Windows.Forms.Label();
            this.cbSensorType = new System.Windows.Forms.ComboBox();
            this.lbPickupA = new System.Windows.Forms.Label();
            this.labelResetTooth = new System.Windows.Forms.Label();
            this.numericUpDownFlywheelTeeth = new System.Windows.Forms.NumericUpDown();
            this.labelDwellTimeUnit = new System.Windows.Forms.Label();
            this.textBoxDwellTime = new System.Windows.Forms.TextBox();
            this.comboBoxResetTooth = new System.Windows.Forms.ComboBox();
            this.comboBoxPickups = new System.Windows.Forms.ComboBox();
            this.comboBoxWorkingMode = new System.Windows.Forms.ComboBox();
            this.labelDwellTime = new System.Windows.Forms.Label();
            this.labelPickUp = new System.Windows.Forms.Label();
            this.labelWorkingMode = new System.Windows.Forms.Label();
            this.labelCylinders = new System.Windows.Forms.Label();
            this.comboBoxCylinders = new System.Windows.Forms.ComboBox();
            this.lbNoofTriggers = new System.Windows.Forms.Label();
            this.groupBoxRs485BaudRate = new System.Windows.Forms.GroupBox();
            this.comboBoxRs485BaudRate = new System.Windows.Forms.ComboBox();
            this.labelRs485BaudRate = new System.Windows.Forms.Label();
            this.checkBoxAutoDwellTimeEnabled = new System.Windows.Forms.CheckBox();
            this.groupBoxLatestCriticalEvent = new System.Windows.Forms.GroupBox();
            this.textBoxLatestCriticalEvent = new System.Windows.Forms.TextBox();
            this.groupBoxAdvancedSettings = new System.Windows.Forms.GroupBox();
            this.btOutputflags = new System.Windows.Forms.Button();
            this.label21 = new System.Windows.Forms.Label();
            this.txtCurrentDeviationThres = new System.Windows.Forms.TextBox();
            this.lbdeviation = new System.Windows.Forms.Label();
            this.labelMaxCoilCurrent = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.textBoxSpeedLimit = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.labelMaxCurrentUnit = new System.Windows.Forms.Label();
            this.textBoxMaxCoilCurrent = new System.Windows.Forms.TextBox();
            this.groupBoxFiringMode = new System.Windows.Forms.GroupBox();
            this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
            this.labelPercent = new System.Windows.Forms.Label();
            this.labelHz = new System.Windows.Forms.Label();
            this.textBoxDutyCycle = new System.Windows.Forms.TextBox();
            this.labelDutyCycle = new System.Windows.Forms.Label();
            this.textBoxFrequency = new System.Windows.Forms.TextBox();
            this.labelFrequency = new System.Windows.Forms.Label();
            this.checkBoxPWMEnabled = new System.Windows.Forms.CheckBox();
            this.tabPageInterpolation = new System.Windows.Forms.TabPage();
            this.groupBoxInterTable2 = new System.Windows.Forms.GroupBox();
            this.dataGridViewCurve2 = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxFiringAngle = new System.Windows.Forms.GroupBox();
            this.btnAdjTDC = new System.Windows.Forms.Button();
            this.lbSlaveTDC = new System.Windows.Forms.Label();
            this.lbSlaveOffset = new System.Windows.Forms.Label();
            this.lbSlaveChNo = new System.Windows.Forms.Label();
            this.lbslave = new System.Windows.Forms.Label();
            this.lbMaster = new System.Windows.Forms.Label();
            this.lbOffsetAngle = new System.Windows.Forms.Label();
            this.lbFiringorder = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.groupBoxGraph = new System.Windows.Forms.GroupBox();
            this.lbSlaveIndication = new System.Windows.Forms.Label();
            this.labelFiringAngle = new System.Windows.Forms.Label();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelAnalogInput = new System.Windows.Forms.Label();
            this.comboBoxAngleMode = new System.Windows.Forms.ComboBox();
            this.lblAnalogInput = new System.Windows.Forms.Label();
            this.chartInterpolation = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.checkBoxFiringAngleInputEnabled = new System.Windows.Forms.CheckBox();
            this.lblFiringAngleValue = new System.Windows.Forms.Label();
            this.lblSpeedValue = new System.Windows.Forms.Label();
            this.groupBoxInterTable1 = new System.Windows.Forms.GroupBox();
            this.dataGridViewCurve1 = new System.Windows.Forms.DataGridView();
            this.DgvTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DgvTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPageCoilGraphs = new System.Windows.Forms.TabPage();
            this.buttonSetDwellTime = new System.Windows.Forms.Button();
            this.comboBoxChartSelection = new System.Windows.Forms.ComboBox();
            this.textBoxMaxCoilCurrent2 = new System.Windows.Forms.TextBox();
            this.labelMaxCoilCurrent2 = new System.Windows.Forms.Label();
            this.textBoxCoilVoltPeriod = new System.Windows.Forms.TextBox();
            this.labelVoltagePeriod = new System.Windows.Forms.Label();
            this.labelMeasurePeriodUnit = new System.Windows.Forms.Label();
            this.tabPageMisfiring = new System.Windows.Forms.TabPage();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxMisFiringDetectionTime = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxMisFiringCountLimit = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBoxMisfiringCounters = new System.Windows.Forms.GroupBox();
            this.dgvMisFiringCounters = new System.Windows.Forms.DataGridView();
            this.Channel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Reset = new System.Windows.Forms.DataGridViewButtonColumn();
            this.groupBoxCriteria = new System.Windows.Forms.GroupBox();
            this.dgvMisFiringCriteria = new System.Windows.Forms.DataGridView();
            this.DataSet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Voltage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Relation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MisfireConfig = new System.Windows.Forms.TabPage();
            this.btndwelltimes = new System.Windows.Forms.Button();
            this.grpThreshold = new System.Windows.Forms.GroupBox();
            this.txtVolCurveLenThres = new System.Windows.Forms.TextBox();
            this.lbVoltagethreshold = new System.Windows.Forms.Label();
            this.lb1Sec = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.richTextBoxCurveLen = new System.Windows.Forms.RichTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btResetMisfiringCounter = new System.Windows.Forms.Button();
            this.grpMisfiringconfig = new System.Windows.Forms.GroupBox();
            this.lbMisFiringCounter = new System.Windows.Forms.Label();
            this.lbVoltageCurvelength = new System.Windows.Forms.Label();
            this.lbChannel = new System.Windows.Forms.Label();
            this.tabPageMaintenance = new System.Windows.Forms.TabPage();
            this.buttonDeleteLast = new System.Windows.Forms.Button();
            this.dgvMaintenance = new System.Windows.Forms.DataGridView();
            this.RecordId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaintenanceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaintenanceDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonPlugReplacement = new System.Windows.Forms.Button();
            this.buttonPlugAdjustment = new System.Windows.Forms.Button();
            this.tabPageEventlog = new System.Windows.Forms.TabPage();
            this.btnlogSave = new System.Windows.Forms.Button();
            this.cbDays = new System.Windows.Forms.ComboBox();
            this.lbtext = new System.Windows.Forms.Label();
            this.btnlogParameterView = new System.Windows.Forms.Button();
            this.lbLogStatus = new System.Windows.Forms.Label();
            this.comboBoxRecordsPerPage = new System.Windows.Forms.ComboBox();
            this.buttonSetLogParas = new System.Windows.Forms.Button();
            this.buttonNextPage = new System.Windows.Forms.Button();
            this.buttonPreviousPage = new System.Windows.Forms.Button();
            this.dataGridViewEventRecord = new System.Windows.Forms.DataGridView();
            this.contextMenuStripEvent = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configureEventLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FirmwareParam = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnLoadParaTable = new System.Windows.Forms.Button();
            this.btnSaveParaTable = new System.Windows.Forms.Button();
            this.nDevID = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.nBatchID = new System.Windows.Forms.NumericUpDown();
            this.lbBatch = new System.Windows.Forms.Label();
            this.chdebuglog = new System.Windows.Forms.CheckBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.nAutoIncrementInterval = new System.Windows.Forms.NumericUpDown();
            this.bUSBCounterReset = new System.Windows.Forms.Button();
            this.nUSBRetryCounter = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.cbSavefile = new System.Windows.Forms.CheckBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.dgFirmware1 = new MelbeRen.DataGridViewEx();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FunctionCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewValue = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.AutoIncrement = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.SignedValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.WritetoFile = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.StartValue = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.EndValue = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.AutoIncrementStep = new DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.lbMenuItemDateTimeValue = new System.Windows.Forms.Label();
            this.toolTipInterpolation = new System.Windows.Forms.ToolTip(this.components);
            this.FiringConditionsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.IgnitionEnabled = new System.Windows.Forms.ToolStripMenuItem();
            this.CanCommunication = new System.Windows.Forms.ToolStripMenuItem();
            this.OtherCANnodeInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.Overspeed = new System.Windows.Forms.ToolStripMenuItem();
            this.Emergencystop = new System.Windows.Forms.ToolStripMenuItem();
            this.Speed = new System.Windows.Forms.ToolStripMenuItem();
            this.Pickupsignalregular = new System.Windows.Forms.ToolStripMenuItem();
            this.Camsignalinsync = new System.Windows.Forms.ToolStripMenuItem();
            this.CrankCamsignalsinsync = new System.Windows.Forms.ToolStripMenuItem();
            this.Cranksignalinsync = new System.Windows.Forms.ToolStripMenuItem();
            this.EndMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripDropdownFiringConditions = new System.Windows.Forms.ToolStripDropDownButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelVersionValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelPort = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelPortInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelOverSpeed = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusOverSpeed = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelCanBus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelCanNoInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelModbus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelModbusInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.RightClickMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ReadOnlyStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.ReadandWriteStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipFromCode = new System.Windows.Forms.ToolTip(this.components);
            this.timerClearControlsDisconnected = new System.Windows.Forms.Timer(this.components);
            this.firmwarePageTimer = new System.Windows.Forms.Timer(this.components);
            this.connectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quickConnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Rs485SetupMenuiItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.synchronizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveConfigSettingsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.loadConfigurationSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deutschToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.eventLogMaintenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firmwareUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpTopicsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.lbMenuItemSupplyVolatge = new System.Windows.Forms.Label();
            this.lbMenuItemDateTime = new System.Windows.Forms.Label();
            this.lbMenuItemSupplyVoltageValue = new System.Windows.Forms.Label();
            this.tabControlText.SuspendLayout();
            this.tabPageBasicSettings.SuspendLayout();
            this.groupBoxCylinderParas.SuspendLayout();
            this.groupBoxSpeedMeter.SuspendLayout();
            this.groupBoxOffsetAngle.SuspendLayout();
            this.groupBoxOffseAngle.SuspendLayout();
            this.groupBoxBasicSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFlywheelTeeth)).BeginInit();
            this.groupBoxRs485BaudRate.SuspendLayout();
            this.groupBoxLatestCriticalEvent.SuspendLayout();
            this.groupBoxAdvancedSettings.SuspendLayout();
            this.groupBoxFiringMode.SuspendLayout();
            this.tabPageInterpolation.SuspendLayout();
            this.groupBoxInterTable2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurve2)).BeginInit();
            this.groupBoxFiringAngle.SuspendLayout();
            this.groupBoxGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartInterpolation)).BeginInit();
            this.groupBoxInterTable1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurve1)).BeginInit();
            this.tabPageCoilGraphs.SuspendLayout();
            this.tabPageMisfiring.SuspendLayout();
            this.groupBoxMisfiringCounters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMisFiringCounters)).BeginInit();
            this.groupBoxCriteria.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMisFiringCriteria)).BeginInit();
            this.MisfireConfig.SuspendLayout();
            this.grpThreshold.SuspendLayout();
            this.grpMisfiringconfig.SuspendLayout();
            this.tabPageMaintenance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaintenance)).BeginInit();
            this.tabPageEventlog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEventRecord)).BeginInit();
            this.contextMenuStripEvent.SuspendLayout();
            this.FirmwareParam.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nDevID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nBatchID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAutoIncrementInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUSBRetryCounter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgFirmware1)).BeginInit();
            this.FiringConditionsMenuStrip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.RightClickMenuStrip.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // timeOutInfoDisplay
            // 
            this.timeOutInfoDisplay.Enabled = true;
            this.timeOutInfoDisplay.Interval = 5000;
            this.timeOutInfoDisplay.Tick += new System.EventHandler(this.timeOutInfoDisplay_Tick);
            // 
            // tabControlText
            // 
            this.tabControlText.Controls.Add(this.tabPageBasicSettings);
            this.tabControlText.Controls.Add(this.tabPageInterpolation);
            this.tabControlText.Controls.Add(this.tabPageCoilGraphs);
            this.tabControlText.Controls.Add(this.tabPageMisfiring);
            this.tabControlText.Controls.Add(this.MisfireConfig);
            this.tabControlText.Controls.Add(this.tabPageMaintenance);
            this.tabControlText.Controls.Add(this.tabPageEventlog);
            this.tabControlText.Controls.Add(this.FirmwareParam);
            resources.ApplyResources(this.tabControlText, "tabControlText");
            this.tabControlText.Multiline = true;
            this.tabControlText.Name = "tabControlText";
            this.tabControlText.SelectedIndex = 0;
            this.tabControlText.SelectedIndexChanged += new System.EventHandler(this.tabControlText_SelectedIndexChanged);
            this.tabControlText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TabPageMouseDown);
            this.tabControlText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TabPageMouseUp);
            // 
            // tabPageBasicSettings
            // 
            this.tabPageBasicSettings.BackColor = System.Drawing.Color.Transparent;
            this.tabPageBasicSettings.Controls.Add(this.label);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxCylinderParas);
            this.tabPageBasicSettings.Controls.Add(this.labelCamResetAngle);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxSpeedMeter);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxOffsetAngle);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxBasicSettings);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxRs485BaudRate);
            this.tabPageBasicSettings.Controls.Add(this.checkBoxAutoDwellTimeEnabled);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxLatestCriticalEvent);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxAdvancedSettings);
            this.tabPageBasicSettings.Controls.Add(this.groupBoxFiringMode);
            resources.ApplyResources(this.tabPageBasicSettings, "tabPageBasicSettings");
            this.tabPageBasicSettings.Name = "tabPageBasicSettings";
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // groupBoxCylinderParas
            // 
            this.groupBoxCylinderParas.Controls.Add(this.lbMisfiringIndicator);
            this.groupBoxCylinderParas.Controls.Add(this.lbCurrdeviation);
            this.groupBoxCylinderParas.Controls.Add(this.lbCurrLmt);
            this.groupBoxCylinderParas.Controls.Add(this.labelActualDwellTime);
            this.groupBoxCylinderParas.Controls.Add(this.labelCoilPeakCurrent);
            this.groupBoxCylinderParas.Controls.Add(this.labelChannel);
            resources.ApplyResources(this.groupBoxCylinderParas, "groupBoxCylinderParas");
            this.groupBoxCylinderParas.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxCylinderParas.Name = "groupBoxCylinderParas";
            this.groupBoxCylinderParas.TabStop = false;
            this.groupBoxCylinderParas.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBoxCylinderParas_Paint);
            // 
            // lbMisfiringIndicator
            // 
            this.lbMisfiringIndicator.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbMisfiringIndicator, "lbMisfiringIndicator");
            this.lbMisfiringIndicator.Name = "lbMisfiringIndicator";
            this.toolTipFromCode.SetToolTip(this.lbMisfiringIndicator, resources.GetString("lbMisfiringIndicator.ToolTip"));
            // 
            // lbCurrdeviation
            // 
            this.lbCurrdeviation.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbCurrdeviation, "lbCurrdeviation");
            this.lbCurrdeviation.Name = "lbCurrdeviation";
            this.toolTipFromCode.SetToolTip(this.lbCurrdeviation, resources.GetString("lbCurrdeviation.ToolTip"));
            // 
            // lbCurrLmt
            // 
            this.lbCurrLmt.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbCurrLmt, "lbCurrLmt");
            this.lbCurrLmt.Name = "lbCurrLmt";
            this.toolTipFromCode.SetToolTip(this.lbCurrLmt, resources.GetString("lbCurrLmt.ToolTip"));
            // 
            // labelActualDwellTime
            // 
            this.labelActualDwellTime.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelActualDwellTime, "labelActualDwellTime");
            this.labelActualDwellTime.Name = "labelActualDwellTime";
            this.toolTipFromCode.SetToolTip(this.labelActualDwellTime, resources.GetString("labelActualDwellTime.ToolTip"));
            // 
            // labelCoilPeakCurrent
            // 
            this.labelCoilPeakCurrent.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelCoilPeakCurrent, "labelCoilPeakCurrent");
            this.labelCoilPeakCurrent.Name = "labelCoilPeakCurrent";
            this.toolTipFromCode.SetToolTip(this.labelCoilPeakCurrent, resources.GetString("labelCoilPeakCurrent.ToolTip"));
            // 
            // labelChannel
            // 
            this.labelChannel.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelChannel, "labelChannel");
            this.labelChannel.Name = "labelChannel";
            // 
            // labelCamResetAngle
            // 
            resources.ApplyResources(this.labelCamResetAngle, "labelCamResetAngle");
            this.labelCamResetAngle.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelCamResetAngle.Name = "labelCamResetAngle";
            // 
            // groupBoxSpeedMeter
            // 
            this.groupBoxSpeedMeter.Controls.Add(this.IndicatorWidgetAngle);
            this.groupBoxSpeedMeter.Controls.Add(this.IndicatorWidgetSpeed);
            resources.ApplyResources(this.groupBoxSpeedMeter, "groupBoxSpeedMeter");
            this.groupBoxSpeedMeter.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxSpeedMeter.Name = "groupBoxSpeedMeter";
            this.groupBoxSpeedMeter.TabStop = false;
            // 
            // IndicatorWidgetAngle
            // 
            resources.ApplyResources(this.IndicatorWidgetAngle, "IndicatorWidgetAngle");
            this.IndicatorWidgetAngle.Cursor = System.Windows.Forms.Cursors.Default;
            this.IndicatorWidgetAngle.InstrumentationStream = resources.GetString("IndicatorWidgetAngle.InstrumentationStream");
            this.IndicatorWidgetAngle.Maximum = 0D;
            this.IndicatorWidgetAngle.Minimum = 0D;
            this.IndicatorWidgetAngle.Name = "IndicatorWidgetAngle";
            this.IndicatorWidgetAngle.ZoomScale = 0.7D;
            // 
            // IndicatorWidgetSpeed
            // 
            this.IndicatorWidgetSpeed.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.IndicatorWidgetSpeed, "IndicatorWidgetSpeed");
            this.IndicatorWidgetSpeed.InstrumentationStream = resources.GetString("IndicatorWidgetSpeed.InstrumentationStream");
            this.IndicatorWidgetSpeed.Maximum = 0D;
            this.IndicatorWidgetSpeed.Minimum = 0D;
            this.IndicatorWidgetSpeed.Name = "IndicatorWidgetSpeed";
            this.IndicatorWidgetSpeed.ZoomScale = 0.55D;
            // 
            // groupBoxOffsetAngle
            // 
            this.groupBoxOffsetAngle.Controls.Add(this.labelVAngleUnit);
            this.groupBoxOffsetAngle.Controls.Add(this.labelOffsetUnit);
            this.groupBoxOffsetAngle.Controls.Add(this.groupBoxOffseAngle);
            this.groupBoxOffsetAngle.Controls.Add(this.textBoxVAngle);
            this.groupBoxOffsetAngle.Controls.Add(this.labelVAngle);
            this.groupBoxOffsetAngle.Controls.Add(this.textBoxOffsetAngle);
            this.groupBoxOffsetAngle.Controls.Add(this.labelOffsetAngle);
            resources.ApplyResources(this.groupBoxOffsetAngle, "groupBoxOffsetAngle");
            this.groupBoxOffsetAngle.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxOffsetAngle.Name = "groupBoxOffsetAngle";
            this.groupBoxOffsetAngle.TabStop = false;
            // 
            // labelVAngleUnit
            // 
            this.labelVAngleUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelVAngleUnit, "labelVAngleUnit");
            this.labelVAngleUnit.Name = "labelVAngleUnit";
            // 
            // labelOffsetUnit
            // 
            this.labelOffsetUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelOffsetUnit, "labelOffsetUnit");
            this.labelOffsetUnit.Name = "labelOffsetUnit";
            // 
            // groupBoxOffseAngle
            // 
            this.groupBoxOffseAngle.Controls.Add(this.labelObsevedUnit);
            this.groupBoxOffseAngle.Controls.Add(this.buttonCorrectOffsetAngle);
            this.groupBoxOffseAngle.Controls.Add(this.labelObservedAngle);
            this.groupBoxOffseAngle.Controls.Add(this.textBoxFiringAngle);
            resources.ApplyResources(this.groupBoxOffseAngle, "groupBoxOffseAngle");
            this.groupBoxOffseAngle.Name = "groupBoxOffseAngle";
            this.groupBoxOffseAngle.TabStop = false;
            // 
            // labelObsevedUnit
            // 
            this.labelObsevedUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelObsevedUnit, "labelObsevedUnit");
            this.labelObsevedUnit.Name = "labelObsevedUnit";
            // 
            // buttonCorrectOffsetAngle
            // 
            resources.ApplyResources(this.buttonCorrectOffsetAngle, "buttonCorrectOffsetAngle");
            this.buttonCorrectOffsetAngle.ForeColor = System.Drawing.SystemColors.WindowText;
            this.buttonCorrectOffsetAngle.Name = "buttonCorrectOffsetAngle";
            this.buttonCorrectOffsetAngle.UseVisualStyleBackColor = true;
            this.buttonCorrectOffsetAngle.Click += new System.EventHandler(this.buttonCorrectOffsetAngle_Click);
            // 
            // labelObservedAngle
            // 
            resources.ApplyResources(this.labelObservedAngle, "labelObservedAngle");
            this.labelObservedAngle.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelObservedAngle.Name = "labelObservedAngle";
            // 
            // textBoxFiringAngle
            // 
            this.textBoxFiringAngle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxFiringAngle, "textBoxFiringAngle");
            this.textBoxFiringAngle.Name = "textBoxFiringAngle";
            this.textBoxFiringAngle.TextChanged += new System.EventHandler(this.textBoxFiringAngle_TextChanged);
            this.textBoxFiringAngle.Enter += new System.EventHandler(this.textBoxFiringAngle_Enter);
            this.textBoxFiringAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFiringAngle_KeyPress);
            this.textBoxFiringAngle.Leave += new System.EventHandler(this.textBoxFiringAngle_Leave);
            this.textBoxFiringAngle.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.textBoxFiringAngle_PreviewKeydown);
            // 
            // textBoxVAngle
            // 
            this.textBoxVAngle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxVAngle, "textBoxVAngle");
            this.textBoxVAngle.Name = "textBoxVAngle";
            this.textBoxVAngle.Enter += new System.EventHandler(this.textBoxVAngle_Enter);
            this.textBoxVAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxVAngle_KeyPress);
            this.textBoxVAngle.Leave += new System.EventHandler(this.textBoxVAngle_Leave);
            // 
            // labelVAngle
            // 
            resources.ApplyResources(this.labelVAngle, "labelVAngle");
            this.labelVAngle.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelVAngle.Name = "labelVAngle";
            // 
            // textBoxOffsetAngle
            // 
            this.textBoxOffsetAngle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxOffsetAngle, "textBoxOffsetAngle");
            this.textBoxOffsetAngle.Name = "textBoxOffsetAngle";
            this.textBoxOffsetAngle.Enter += new System.EventHandler(this.textBoxOffsetAngle_Enter);
            this.textBoxOffsetAngle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxOffsetAngle_KeyPress);
            this.textBoxOffsetAngle.Leave += new System.EventHandler(this.textBoxOffsetAngle_Leave);
            // 
            // labelOffsetAngle
            // 
            resources.ApplyResources(this.labelOffsetAngle, "labelOffsetAngle");
            this.labelOffsetAngle.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelOffsetAngle.Name = "labelOffsetAngle";
            // 
            // groupBoxBasicSettings
            // 
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxManufacturerType);
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxManufacturer);
            this.groupBoxBasicSettings.Controls.Add(this.labelManufactureAndType);
            this.groupBoxBasicSettings.Controls.Add(this.lbAgglezero1);
            this.groupBoxBasicSettings.Controls.Add(this.cbResetMarker);
            this.groupBoxBasicSettings.Controls.Add(this.txtProximityOfResetToCrankTooth);
            this.groupBoxBasicSettings.Controls.Add(this.lbProximityOfResetToCrankToothUnit);
            this.groupBoxBasicSettings.Controls.Add(this.lbProximityOfResetToCrankTooth);
            this.groupBoxBasicSettings.Controls.Add(this.lbzeo1);
            this.groupBoxBasicSettings.Controls.Add(this.txtAngleZero);
            this.groupBoxBasicSettings.Controls.Add(this.txtNoofTriggers);
            this.groupBoxBasicSettings.Controls.Add(this.btnChannelDwellTime);
            this.groupBoxBasicSettings.Controls.Add(this.lbReserMarker1);
            this.groupBoxBasicSettings.Controls.Add(this.lbReserMarker);
            this.groupBoxBasicSettings.Controls.Add(this.cbSensorTypeB);
            this.groupBoxBasicSettings.Controls.Add(this.lbPickupB);
            this.groupBoxBasicSettings.Controls.Add(this.cbSensorType);
            this.groupBoxBasicSettings.Controls.Add(this.lbPickupA);
            this.groupBoxBasicSettings.Controls.Add(this.labelResetTooth);
            this.groupBoxBasicSettings.Controls.Add(this.numericUpDownFlywheelTeeth);
            this.groupBoxBasicSettings.Controls.Add(this.labelDwellTimeUnit);
            this.groupBoxBasicSettings.Controls.Add(this.textBoxDwellTime);
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxResetTooth);
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxPickups);
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxWorkingMode);
            this.groupBoxBasicSettings.Controls.Add(this.labelDwellTime);
            this.groupBoxBasicSettings.Controls.Add(this.labelPickUp);
            this.groupBoxBasicSettings.Controls.Add(this.labelWorkingMode);
            this.groupBoxBasicSettings.Controls.Add(this.labelCylinders);
            this.groupBoxBasicSettings.Controls.Add(this.comboBoxCylinders);
            this.groupBoxBasicSettings.Controls.Add(this.lbNoofTriggers);
            resources.ApplyResources(this.groupBoxBasicSettings, "groupBoxBasicSettings");
            this.groupBoxBasicSettings.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxBasicSettings.Name = "groupBoxBasicSettings";
            this.groupBoxBasicSettings.TabStop = false;
            // 
            // comboBoxManufacturerType
            // 
            this.comboBoxManufacturerType.AllowDrop = true;
            this.comboBoxManufacturerType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxManufacturerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxManufacturerType, "comboBoxManufacturerType");
            this.comboBoxManufacturerType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.comboBoxManufacturerType.FormattingEnabled = true;
            this.comboBoxManufacturerType.Items.AddRange(new object[] {
            resources.GetString("comboBoxManufacturerType.Items"),
            resources.GetString("comboBoxManufacturerType.Items1"),
            resources.GetString("comboBoxManufacturerType.Items2"),
            resources.GetString("comboBoxManufacturerType.Items3"),
            resources.GetString("comboBoxManufacturerType.Items4"),
            resources.GetString("comboBoxManufacturerType.Items5"),
            resources.GetString("comboBoxManufacturerType.Items6")});
            this.comboBoxManufacturerType.Name = "comboBoxManufacturerType";
            this.comboBoxManufacturerType.SelectionChangeCommitted += new System.EventHandler(this.comboBoxManufacturerType_SelectionChangeCommitted);
            // 
            // comboBoxManufacturer
            // 
            this.comboBoxManufacturer.AllowDrop = true;
            this.comboBoxManufacturer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxManufacturer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxManufacturer, "comboBoxManufacturer");
            this.comboBoxManufacturer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.comboBoxManufacturer.FormattingEnabled = true;
            this.comboBoxManufacturer.Items.AddRange(new object[] {
            resources.GetString("comboBoxManufacturer.Items"),
            resources.GetString("comboBoxManufacturer.Items1"),
            resources.GetString("comboBoxManufacturer.Items2"),
            resources.GetString("comboBoxManufacturer.Items3"),
            resources.GetString("comboBoxManufacturer.Items4")});
            this.comboBoxManufacturer.Name = "comboBoxManufacturer";
            this.comboBoxManufacturer.SelectionChangeCommitted += new System.EventHandler(this.comboBoxManufacturer_SelectionChangeCommitted);
            // 
            // labelManufactureAndType
            // 
            this.labelManufactureAndType.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelManufactureAndType, "labelManufactureAndType");
            this.labelManufactureAndType.Name = "labelManufactureAndType";
            // 
            // lbAgglezero1
            // 
            this.lbAgglezero1.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbAgglezero1, "lbAgglezero1");
            this.lbAgglezero1.Name = "lbAgglezero1";
            // 
            // cbResetMarker
            // 
            this.cbResetMarker.AllowDrop = true;
            this.cbResetMarker.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.cbResetMarker.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbResetMarker, "cbResetMarker");
            this.cbResetMarker.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.cbResetMarker.FormattingEnabled = true;
            this.cbResetMarker.Items.AddRange(new object[] {
            resources.GetString("cbResetMarker.Items"),
            resources.GetString("cbResetMarker.Items1"),
            resources.GetString("cbResetMarker.Items2"),
            resources.GetString("cbResetMarker.Items3"),
            resources.GetString("cbResetMarker.Items4"),
            resources.GetString("cbResetMarker.Items5"),
            resources.GetString("cbResetMarker.Items6")});
            this.cbResetMarker.Name = "cbResetMarker";
            this.cbResetMarker.SelectionChangeCommitted += new System.EventHandler(this.cbResetMarker_ChangeCommited);
            this.cbResetMarker.Enter += new System.EventHandler(this.cbResetMarker_Enter);
            this.cbResetMarker.Leave += new System.EventHandler(this.cbResetMarker_Leave);
            // 
            // txtProximityOfResetToCrankTooth
            // 
            this.txtProximityOfResetToCrankTooth.BackColor = System.Drawing.Color.Black;
            this.txtProximityOfResetToCrankTooth.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.txtProximityOfResetToCrankTooth, "txtProximityOfResetToCrankTooth");
            this.txtProximityOfResetToCrankTooth.Name = "txtProximityOfResetToCrankTooth";
            // 
            // lbProximityOfResetToCrankToothUnit
            // 
            this.lbProximityOfResetToCrankToothUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbProximityOfResetToCrankToothUnit, "lbProximityOfResetToCrankToothUnit");
            this.lbProximityOfResetToCrankToothUnit.Name = "lbProximityOfResetToCrankToothUnit";
            // 
            // lbProximityOfResetToCrankTooth
            // 
            this.lbProximityOfResetToCrankTooth.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbProximityOfResetToCrankTooth, "lbProximityOfResetToCrankTooth");
            this.lbProximityOfResetToCrankTooth.Name = "lbProximityOfResetToCrankTooth";
            // 
            // lbzeo1
            // 
            this.lbzeo1.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbzeo1, "lbzeo1");
            this.lbzeo1.Name = "lbzeo1";
            // 
            // txtAngleZero
            // 
            this.txtAngleZero.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.txtAngleZero, "txtAngleZero");
            this.txtAngleZero.Name = "txtAngleZero";
            this.txtAngleZero.Enter += new System.EventHandler(this.txtAngleZeo_Enter);
            this.txtAngleZero.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAngleZeo_KeyPress);
            this.txtAngleZero.Leave += new System.EventHandler(this.txtAngleZeo_Leave);
            // 
            // txtNoofTriggers
            // 
            this.txtNoofTriggers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.txtNoofTriggers, "txtNoofTriggers");
            this.txtNoofTriggers.Name = "txtNoofTriggers";
            this.txtNoofTriggers.Enter += new System.EventHandler(this.txtNoOfTriggers_Enter);
            this.txtNoofTriggers.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNoOfTriggers_KeyPress);
            this.txtNoofTriggers.Leave += new System.EventHandler(this.txtNoOfTriggers_Leave);
            // 
            // btnChannelDwellTime
            // 
            resources.ApplyResources(this.btnChannelDwellTime, "btnChannelDwellTime");
            this.btnChannelDwellTime.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnChannelDwellTime.Name = "btnChannelDwellTime";
            this.btnChannelDwellTime.UseVisualStyleBackColor = true;
            this.btnChannelDwellTime.Click += new System.EventHandler(this.ChannelDwellTime_Clicked);
            // 
            // lbReserMarker1
            // 
            this.lbReserMarker1.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbReserMarker1, "lbReserMarker1");
            this.lbReserMarker1.Name = "lbReserMarker1";
            // 
            // lbReserMarker
            // 
            this.lbReserMarker.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbReserMarker, "lbReserMarker");
            this.lbReserMarker.Name = "lbReserMarker";
            // 
            // cbSensorTypeB
            // 
            this.cbSensorTypeB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.cbSensorTypeB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbSensorTypeB, "cbSensorTypeB");
            this.cbSensorTypeB.FormattingEnabled = true;
            this.cbSensorTypeB.Items.AddRange(new object[] {
            resources.GetString("cbSensorTypeB.Items"),
            resources.GetString("cbSensorTypeB.Items1")});
            this.cbSensorTypeB.Name = "cbSensorTypeB";
            this.cbSensorTypeB.SelectionChangeCommitted += new System.EventHandler(this.cbPickupSesorBSelection_Commited);
            this.cbSensorTypeB.Enter += new System.EventHandler(this.cbPickupSensorB_Enter);
            this.cbSensorTypeB.Leave += new System.EventHandler(this.cbPickupSensorB_Leave);
            // 
            // lbPickupB
            // 
            this.lbPickupB.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbPickupB, "lbPickupB");
            this.lbPickupB.Name = "lbPickupB";
            // 
            // cbSensorType
            // 
            this.cbSensorType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.cbSensorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbSensorType, "cbSensorType");
            this.cbSensorType.FormattingEnabled = true;
            this.cbSensorType.Items.AddRange(new object[] {
            resources.GetString("cbSensorType.Items"),
            resources.GetString("cbSensorType.Items1"),
            resources.GetString("cbSensorType.Items2")});
            this.cbSensorType.Name = "cbSensorType";
            this.cbSensorType.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPickupType_SelectionChangeCommitted);
            this.cbSensorType.Enter += new System.EventHandler(this.comboBoxPickup_Enter);
            this.cbSensorType.Leave += new System.EventHandler(this.comboBoxPickup_Leave);
            // 
            // lbPickupA
            // 
            this.lbPickupA.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbPickupA, "lbPickupA");
            this.lbPickupA.Name = "lbPickupA";
            // 
            // labelResetTooth
            // 
            this.labelResetTooth.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelResetTooth, "labelResetTooth");
            this.labelResetTooth.Name = "labelResetTooth";
            // 
            // numericUpDownFlywheelTeeth
            // 
            this.numericUpDownFlywheelTeeth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.numericUpDownFlywheelTeeth, "numericUpDownFlywheelTeeth");
            this.numericUpDownFlywheelTeeth.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericUpDownFlywheelTeeth.Name = "numericUpDownFlywheelTeeth";
            this.numericUpDownFlywheelTeeth.Enter += new System.EventHandler(this.numericUpDownFlyWheelTeeth_Enter);
            this.numericUpDownFlywheelTeeth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownFlyWheelTeeth_KeyPress);
            this.numericUpDownFlywheelTeeth.Leave += new System.EventHandler(this.numericUpDownFlyWheelTeeth_Leave);
            this.numericUpDownFlywheelTeeth.MouseDown += new System.Windows.Forms.MouseEventHandler(this.numericUpDownFlyWheelTeeth_MouseDown);
            this.numericUpDownFlywheelTeeth.MouseUp += new System.Windows.Forms.MouseEventHandler(this.numericUpDownFlyWheelTeeth_MouseUp);
            // 
            // labelDwellTimeUnit
            // 
            this.labelDwellTimeUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelDwellTimeUnit, "labelDwellTimeUnit");
            this.labelDwellTimeUnit.Name = "labelDwellTimeUnit";
            // 
            // textBoxDwellTime
            // 
            this.textBoxDwellTime.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.textBoxDwellTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxDwellTime, "textBoxDwellTime");
            this.textBoxDwellTime.Name = "textBoxDwellTime";
            this.textBoxDwellTime.Enter += new System.EventHandler(this.textBoxDwellTime_Enter);
            this.textBoxDwellTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxDwellTime_KeyPress);
            this.textBoxDwellTime.Leave += new System.EventHandler(this.textBoxDwellTime_Leave);
            // 
            // comboBoxResetTooth
            // 
            this.comboBoxResetTooth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxResetTooth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxResetTooth, "comboBoxResetTooth");
            this.comboBoxResetTooth.FormattingEnabled = true;
            this.comboBoxResetTooth.Items.AddRange(new object[] {
            resources.GetString("comboBoxResetTooth.Items"),
            resources.GetString("comboBoxResetTooth.Items1")});
            this.comboBoxResetTooth.Name = "comboBoxResetTooth";
            this.comboBoxResetTooth.SelectionChangeCommitted += new System.EventHandler(this.comboBoxResetTooth_SelectionChangeCommitted);
            this.comboBoxResetTooth.Enter += new System.EventHandler(this.comboBoxResetTooth_Enter);
            this.comboBoxResetTooth.Leave += new System.EventHandler(this.comboBoxResetTooth_Leave);
            // 
            // comboBoxPickups
            // 
            this.comboBoxPickups.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxPickups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPickups, "comboBoxPickups");
            this.comboBoxPickups.FormattingEnabled = true;
            this.comboBoxPickups.Items.AddRange(new object[] {
            resources.GetString("comboBoxPickups.Items"),
            resources.GetString("comboBoxPickups.Items1"),
            resources.GetString("comboBoxPickups.Items2")});
            this.comboBoxPickups.Name = "comboBoxPickups";
            this.comboBoxPickups.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPickups_SelectionChangeCommitted);
            this.comboBoxPickups.Enter += new System.EventHandler(this.comboBoxPickups_Enter);
            this.comboBoxPickups.Leave += new System.EventHandler(this.comboBoxPickups_Leave);
            // 
            // comboBoxWorkingMode
            // 
            this.comboBoxWorkingMode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxWorkingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxWorkingMode, "comboBoxWorkingMode");
            this.comboBoxWorkingMode.FormattingEnabled = true;
            this.comboBoxWorkingMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxWorkingMode.Items"),
            resources.GetString("comboBoxWorkingMode.Items1"),
            resources.GetString("comboBoxWorkingMode.Items2")});
            this.comboBoxWorkingMode.Name = "comboBoxWorkingMode";
            this.comboBoxWorkingMode.SelectionChangeCommitted += new System.EventHandler(this.comboBoxWorkingMode_SelectionChangeCommitted);
            this.comboBoxWorkingMode.Enter += new System.EventHandler(this.comboBoxWorkingMode_Enter);
            this.comboBoxWorkingMode.Leave += new System.EventHandler(this.comboBoxWorkingMode_Leave);
            // 
            // labelDwellTime
            // 
            this.labelDwellTime.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelDwellTime, "labelDwellTime");
            this.labelDwellTime.Name = "labelDwellTime";
            // 
            // labelPickUp
            // 
            this.labelPickUp.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelPickUp, "labelPickUp");
            this.labelPickUp.Name = "labelPickUp";
            // 
            // labelWorkingMode
            // 
            this.labelWorkingMode.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelWorkingMode, "labelWorkingMode");
            this.labelWorkingMode.Name = "labelWorkingMode";
            // 
            // labelCylinders
            // 
            this.labelCylinders.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelCylinders, "labelCylinders");
            this.labelCylinders.Name = "labelCylinders";
            // 
            // comboBoxCylinders
            // 
            this.comboBoxCylinders.AllowDrop = true;
            this.comboBoxCylinders.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxCylinders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxCylinders, "comboBoxCylinders");
            this.comboBoxCylinders.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.comboBoxCylinders.FormattingEnabled = true;
            this.comboBoxCylinders.Items.AddRange(new object[] {
            resources.GetString("comboBoxCylinders.Items"),
            resources.GetString("comboBoxCylinders.Items1"),
            resources.GetString("comboBoxCylinders.Items2"),
            resources.GetString("comboBoxCylinders.Items3"),
            resources.GetString("comboBoxCylinders.Items4"),
            resources.GetString("comboBoxCylinders.Items5"),
            resources.GetString("comboBoxCylinders.Items6")});
            this.comboBoxCylinders.Name = "comboBoxCylinders";
            this.comboBoxCylinders.SelectionChangeCommitted += new System.EventHandler(this.comboBoxCylinders_SelectionChangeCommitted);
            this.comboBoxCylinders.Enter += new System.EventHandler(this.comboBoxCylinders_Enter);
            this.comboBoxCylinders.Leave += new System.EventHandler(this.comboBoxCylinders_Leave);
            // 
            // lbNoofTriggers
            // 
            this.lbNoofTriggers.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbNoofTriggers, "lbNoofTriggers");
            this.lbNoofTriggers.Name = "lbNoofTriggers";
            // 
            // groupBoxRs485BaudRate
            // 
            this.groupBoxRs485BaudRate.Controls.Add(this.comboBoxRs485BaudRate);
            this.groupBoxRs485BaudRate.Controls.Add(this.labelRs485BaudRate);
            resources.ApplyResources(this.groupBoxRs485BaudRate, "groupBoxRs485BaudRate");
            this.groupBoxRs485BaudRate.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxRs485BaudRate.Name = "groupBoxRs485BaudRate";
            this.groupBoxRs485BaudRate.TabStop = false;
            // 
            // comboBoxRs485BaudRate
            // 
            this.comboBoxRs485BaudRate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            resources.ApplyResources(this.comboBoxRs485BaudRate, "comboBoxRs485BaudRate");
            this.comboBoxRs485BaudRate.FormattingEnabled = true;
            this.comboBoxRs485BaudRate.Items.AddRange(new object[] {
            resources.GetString("comboBoxRs485BaudRate.Items"),
            resources.GetString("comboBoxRs485BaudRate.Items1"),
            resources.GetString("comboBoxRs485BaudRate.Items2"),
            resources.GetString("comboBoxRs485BaudRate.Items3"),
            resources.GetString("comboBoxRs485BaudRate.Items4"),
            resources.GetString("comboBoxRs485BaudRate.Items5"),
            resources.GetString("comboBoxRs485BaudRate.Items6")});
            this.comboBoxRs485BaudRate.Name = "comboBoxRs485BaudRate";
            this.comboBoxRs485BaudRate.SelectionChangeCommitted += new System.EventHandler(this.comboBoxRs485BaudRate_SelectionChangeCommitted);
            this.comboBoxRs485BaudRate.Enter += new System.EventHandler(this.comboBoxRs485BaudRate_Enter);
            this.comboBoxRs485BaudRate.Leave += new System.EventHandler(this.comboBoxRs485BaudRate_Leave);
            // 
            // labelRs485BaudRate
            // 
            this.labelRs485BaudRate.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelRs485BaudRate, "labelRs485BaudRate");
            this.labelRs485BaudRate.Name = "labelRs485BaudRate";
            // 
            // checkBoxAutoDwellTimeEnabled
            // 
            resources.ApplyResources(this.checkBoxAutoDwellTimeEnabled, "checkBoxAutoDwellTimeEnabled");
            this.checkBoxAutoDwellTimeEnabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.checkBoxAutoDwellTimeEnabled.ForeColor = System.Drawing.Color.Gray;
            this.checkBoxAutoDwellTimeEnabled.Name = "checkBoxAutoDwellTimeEnabled";
            this.checkBoxAutoDwellTimeEnabled.UseVisualStyleBackColor = false;
            this.checkBoxAutoDwellTimeEnabled.CheckedChanged += new System.EventHandler(this.checkBoxAutoDwellTimeEnabled_CheckedChanged);
            this.checkBoxAutoDwellTimeEnabled.Enter += new System.EventHandler(this.checkBoxAutoDwellTimeEnabled_Enter);
            this.checkBoxAutoDwellTimeEnabled.Leave += new System.EventHandler(this.checkBoxAutoDwellTimeEnabled_Leave);
            this.checkBoxAutoDwellTimeEnabled.MouseLeave += new System.EventHandler(this.checkBoxAutoDwellTimeEnabled_MouseLeave);
            // 
            // groupBoxLatestCriticalEvent
            // 
            this.groupBoxLatestCriticalEvent.Controls.Add(this.textBoxLatestCriticalEvent);
            resources.ApplyResources(this.groupBoxLatestCriticalEvent, "groupBoxLatestCriticalEvent");
            this.groupBoxLatestCriticalEvent.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxLatestCriticalEvent.Name = "groupBoxLatestCriticalEvent";
            this.groupBoxLatestCriticalEvent.TabStop = false;
            // 
            // textBoxLatestCriticalEvent
            // 
            resources.ApplyResources(this.textBoxLatestCriticalEvent, "textBoxLatestCriticalEvent");
            this.textBoxLatestCriticalEvent.Name = "textBoxLatestCriticalEvent";
            // 
            // groupBoxAdvancedSettings
            // 
            this.groupBoxAdvancedSettings.Controls.Add(this.btOutputflags);
            this.groupBoxAdvancedSettings.Controls.Add(this.label21);
            this.groupBoxAdvancedSettings.Controls.Add(this.txtCurrentDeviationThres);
            this.groupBoxAdvancedSettings.Controls.Add(this.lbdeviation);
            this.groupBoxAdvancedSettings.Controls.Add(this.labelMaxCoilCurrent);
            this.groupBoxAdvancedSettings.Controls.Add(this.label16);
            this.groupBoxAdvancedSettings.Controls.Add(this.textBoxSpeedLimit);
            this.groupBoxAdvancedSettings.Controls.Add(this.label15);
            this.groupBoxAdvancedSettings.Controls.Add(this.labelMaxCurrentUnit);
            this.groupBoxAdvancedSettings.Controls.Add(this.textBoxMaxCoilCurrent);
            resources.ApplyResources(this.groupBoxAdvancedSettings, "groupBoxAdvancedSettings");
            this.groupBoxAdvancedSettings.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxAdvancedSettings.Name = "groupBoxAdvancedSettings";
            this.groupBoxAdvancedSettings.TabStop = false;
            // 
            // btOutputflags
            // 
            resources.ApplyResources(this.btOutputflags, "btOutputflags");
            this.btOutputflags.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btOutputflags.Name = "btOutputflags";
            this.btOutputflags.UseVisualStyleBackColor = true;
            this.btOutputflags.Click += new System.EventHandler(this.btnOutPutFlags_Click);
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label21.Name = "label21";
            // 
            // txtCurrentDeviationThres
            // 
            this.txtCurrentDeviationThres.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.txtCurrentDeviationThres.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.txtCurrentDeviationThres, "txtCurrentDeviationThres");
            this.txtCurrentDeviationThres.Name = "txtCurrentDeviationThres";
            this.txtCurrentDeviationThres.Enter += new System.EventHandler(this.txtCurrentDeviationThres_Enter);
            this.txtCurrentDeviationThres.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCurrentDeviationThres_KeyPress);
            this.txtCurrentDeviationThres.Leave += new System.EventHandler(this.txtCurrentDeviationThres_Leave);
            // 
            // lbdeviation
            // 
            this.lbdeviation.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbdeviation, "lbdeviation");
            this.lbdeviation.Name = "lbdeviation";
            // 
            // labelMaxCoilCurrent
            // 
            resources.ApplyResources(this.labelMaxCoilCurrent, "labelMaxCoilCurrent");
            this.labelMaxCoilCurrent.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelMaxCoilCurrent.Name = "labelMaxCoilCurrent";
            // 
            // label16
            // 
            this.label16.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // textBoxSpeedLimit
            // 
            resources.ApplyResources(this.textBoxSpeedLimit, "textBoxSpeedLimit");
            this.textBoxSpeedLimit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.textBoxSpeedLimit.Name = "textBoxSpeedLimit";
            this.textBoxSpeedLimit.Enter += new System.EventHandler(this.textBoxSpeedLimit_Enter);
            this.textBoxSpeedLimit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxSpeedLimit_KeyDown);
            this.textBoxSpeedLimit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSpeedLimit_KeyPress);
            this.textBoxSpeedLimit.Leave += new System.EventHandler(this.textBoxSpeedLimit_Leave);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label15.Name = "label15";
            // 
            // labelMaxCurrentUnit
            // 
            resources.ApplyResources(this.labelMaxCurrentUnit, "labelMaxCurrentUnit");
            this.labelMaxCurrentUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelMaxCurrentUnit.Name = "labelMaxCurrentUnit";
            // 
            // textBoxMaxCoilCurrent
            // 
            resources.ApplyResources(this.textBoxMaxCoilCurrent, "textBoxMaxCoilCurrent");
            this.textBoxMaxCoilCurrent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.textBoxMaxCoilCurrent.Name = "textBoxMaxCoilCurrent";
            this.textBoxMaxCoilCurrent.Enter += new System.EventHandler(this.textBoxMaxCoilCurrent_Enter);
            this.textBoxMaxCoilCurrent.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMaxCoilCurrent_KeyPress);
            this.textBoxMaxCoilCurrent.Leave += new System.EventHandler(this.textBoxMaxCoilCurrent_Leave);
            // 
            // groupBoxFiringMode
            // 
            this.groupBoxFiringMode.Controls.Add(this.comboBoxLanguage);
            this.groupBoxFiringMode.Controls.Add(this.labelPercent);
            this.groupBoxFiringMode.Controls.Add(this.labelHz);
            this.groupBoxFiringMode.Controls.Add(this.textBoxDutyCycle);
            this.groupBoxFiringMode.Controls.Add(this.labelDutyCycle);
            this.groupBoxFiringMode.Controls.Add(this.textBoxFrequency);
            this.groupBoxFiringMode.Controls.Add(this.labelFrequency);
            this.groupBoxFiringMode.Controls.Add(this.checkBoxPWMEnabled);
            resources.ApplyResources(this.groupBoxFiringMode, "groupBoxFiringMode");
            this.groupBoxFiringMode.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxFiringMode.Name = "groupBoxFiringMode";
            this.groupBoxFiringMode.TabStop = false;
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxLanguage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            resources.ApplyResources(this.comboBoxLanguage, "comboBoxLanguage");
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            // 
            // labelPercent
            // 
            this.labelPercent.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelPercent, "labelPercent");
            this.labelPercent.Name = "labelPercent";
            // 
            // labelHz
            // 
            this.labelHz.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.labelHz, "labelHz");
            this.labelHz.Name = "labelHz";
            // 
            // textBoxDutyCycle
            // 
            this.textBoxDutyCycle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxDutyCycle, "textBoxDutyCycle");
            this.textBoxDutyCycle.Name = "textBoxDutyCycle";
            this.textBoxDutyCycle.Enter += new System.EventHandler(this.textBoxDutyCycle_Enter);
            this.textBoxDutyCycle.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxDutyCycle_KeyPress);
            this.textBoxDutyCycle.Leave += new System.EventHandler(this.textBoxDutyCycle_Leave);
            // 
            // labelDutyCycle
            // 
            resources.ApplyResources(this.labelDutyCycle, "labelDutyCycle");
            this.labelDutyCycle.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelDutyCycle.Name = "labelDutyCycle";
            // 
            // textBoxFrequency
            // 
            this.textBoxFrequency.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.textBoxFrequency, "textBoxFrequency");
            this.textBoxFrequency.Name = "textBoxFrequency";
            this.textBoxFrequency.Enter += new System.EventHandler(this.textBoxFrequency_Enter);
            this.textBoxFrequency.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFrequency_KeyPress);
            this.textBoxFrequency.Leave += new System.EventHandler(this.textBoxFrequency_Leave);
            // 
            // labelFrequency
            // 
            resources.ApplyResources(this.labelFrequency, "labelFrequency");
            this.labelFrequency.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelFrequency.Name = "labelFrequency";
            // 
            // checkBoxPWMEnabled
            // 
            resources.ApplyResources(this.checkBoxPWMEnabled, "checkBoxPWMEnabled");
            this.checkBoxPWMEnabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.checkBoxPWMEnabled.ForeColor = System.Drawing.Color.Gray;
            this.checkBoxPWMEnabled.Name = "checkBoxPWMEnabled";
            this.checkBoxPWMEnabled.UseVisualStyleBackColor = false;
            this.checkBoxPWMEnabled.CheckedChanged += new System.EventHandler(this.checkBoxPWMEnabled_CheckedChanged);
            this.checkBoxPWMEnabled.Enter += new System.EventHandler(this.checkBoxPWMEnabled_Enter);
            this.checkBoxPWMEnabled.Leave += new System.EventHandler(this.checkBoxPWMEnabled_Leave);
            this.checkBoxPWMEnabled.MouseLeave += new System.EventHandler(this.checkBoxPWMEnabled_MouseLeave);
            // 
            // tabPageInterpolation
            // 
            this.tabPageInterpolation.Controls.Add(this.groupBoxInterTable2);
            this.tabPageInterpolation.Controls.Add(this.groupBoxFiringAngle);
            this.tabPageInterpolation.Controls.Add(this.groupBoxGraph);
            this.tabPageInterpolation.Controls.Add(this.groupBoxInterTable1);
            resources.ApplyResources(this.tabPageInterpolation, "tabPageInterpolation");
            this.tabPageInterpolation.Name = "tabPageInterpolation";
            this.tabPageInterpolation.UseVisualStyleBackColor = true;
            // 
            // groupBoxInterTable2
            // 
            this.groupBoxInterTable2.Controls.Add(this.dataGridViewCurve2);
            resources.ApplyResources(this.groupBoxInterTable2, "groupBoxInterTable2");
            this.groupBoxInterTable2.Name = "groupBoxInterTable2";
            this.groupBoxInterTable2.TabStop = false;
            // 
            // dataGridViewCurve2
            // 
            this.dataGridViewCurve2.AllowUserToAddRows = false;
            this.dataGridViewCurve2.AllowUserToDeleteRows = false;
            this.dataGridViewCurve2.AllowUserToResizeColumns = false;
            this.dataGridViewCurve2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewCurve2.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewCurve2.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewCurve2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCurve2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCurve2.ColumnHeadersVisible = false;
            this.dataGridViewCurve2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6,
            this.dataGridViewTextBoxColumn7,
            this.dataGridViewTextBoxColumn8,
            this.dataGridViewTextBoxColumn9});
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle14.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCurve2.DefaultCellStyle = dataGridViewCellStyle14;
            resources.ApplyResources(this.dataGridViewCurve2, "dataGridViewCurve2");
            this.dataGridViewCurve2.Name = "dataGridViewCurve2";
            this.dataGridViewCurve2.RowHeadersVisible = false;
            this.dataGridViewCurve2.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewCurve2_CellBeginEdit);
            this.dataGridViewCurve2.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCurve2_CellEndEdit);
            this.dataGridViewCurve2.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewCurve2_EditingControlShowing);
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn8, "dataGridViewTextBoxColumn8");
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9");
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // groupBoxFiringAngle
            // 
            this.groupBoxFiringAngle.Controls.Add(this.btnAdjTDC);
            this.groupBoxFiringAngle.Controls.Add(this.lbSlaveTDC);
            this.groupBoxFiringAngle.Controls.Add(this.lbSlaveOffset);
            this.groupBoxFiringAngle.Controls.Add(this.lbSlaveChNo);
            this.groupBoxFiringAngle.Controls.Add(this.lbslave);
            this.groupBoxFiringAngle.Controls.Add(this.lbMaster);
            this.groupBoxFiringAngle.Controls.Add(this.lbOffsetAngle);
            this.groupBoxFiringAngle.Controls.Add(this.lbFiringorder);
            this.groupBoxFiringAngle.Controls.Add(this.label10);
            resources.ApplyResources(this.groupBoxFiringAngle, "groupBoxFiringAngle");
            this.groupBoxFiringAngle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.groupBoxFiringAngle.Name = "groupBoxFiringAngle";
            this.groupBoxFiringAngle.TabStop = false;
            this.groupBoxFiringAngle.Paint += new System.Windows.Forms.PaintEventHandler(this.groupBoxFiringAngle_Paint);
            // 
            // btnAdjTDC
            // 
            resources.ApplyResources(this.btnAdjTDC, "btnAdjTDC");
            this.btnAdjTDC.Name = "btnAdjTDC";
            this.btnAdjTDC.UseVisualStyleBackColor = true;
            this.btnAdjTDC.Click += new System.EventHandler(this.btnAdjTDC_Click);
            // 
            // lbSlaveTDC
            // 
            this.lbSlaveTDC.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbSlaveTDC, "lbSlaveTDC");
            this.lbSlaveTDC.Name = "lbSlaveTDC";
            // 
            // lbSlaveOffset
            // 
            this.lbSlaveOffset.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbSlaveOffset, "lbSlaveOffset");
            this.lbSlaveOffset.Name = "lbSlaveOffset";
            // 
            // lbSlaveChNo
            // 
            this.lbSlaveChNo.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbSlaveChNo, "lbSlaveChNo");
            this.lbSlaveChNo.Name = "lbSlaveChNo";
            // 
            // lbslave
            // 
            this.lbslave.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbslave, "lbslave");
            this.lbslave.Name = "lbslave";
            // 
            // lbMaster
            // 
            this.lbMaster.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbMaster, "lbMaster");
            this.lbMaster.Name = "lbMaster";
            this.lbMaster.VisibleChanged += new System.EventHandler(this.lbMaster_VisibleChanged);
            // 
            // lbOffsetAngle
            // 
            this.lbOffsetAngle.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbOffsetAngle, "lbOffsetAngle");
            this.lbOffsetAngle.Name = "lbOffsetAngle";
            // 
            // lbFiringorder
            // 
            this.lbFiringorder.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbFiringorder, "lbFiringorder");
            this.lbFiringorder.Name = "lbFiringorder";
            // 
            // label10
            // 
            this.label10.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // groupBoxGraph
            // 
            this.groupBoxGraph.Controls.Add(this.lbSlaveIndication);
            this.groupBoxGraph.Controls.Add(this.labelFiringAngle);
            this.groupBoxGraph.Controls.Add(this.labelSpeed);
            this.groupBoxGraph.Controls.Add(this.labelAnalogInput);
            this.groupBoxGraph.Controls.Add(this.comboBoxAngleMode);
            this.groupBoxGraph.Controls.Add(this.lblAnalogInput);
            this.groupBoxGraph.Controls.Add(this.chartInterpolation);
            this.groupBoxGraph.Controls.Add(this.checkBoxFiringAngleInputEnabled);
            this.groupBoxGraph.Controls.Add(this.lblFiringAngleValue);
            this.groupBoxGraph.Controls.Add(this.lblSpeedValue);
            resources.ApplyResources(this.groupBoxGraph, "groupBoxGraph");
            this.groupBoxGraph.Name = "groupBoxGraph";
            this.groupBoxGraph.TabStop = false;
            // 
            // lbSlaveIndication
            // 
            resources.ApplyResources(this.lbSlaveIndication, "lbSlaveIndication");
            this.lbSlaveIndication.Name = "lbSlaveIndication";
            // 
            // labelFiringAngle
            // 
            resources.ApplyResources(this.labelFiringAngle, "labelFiringAngle");
            this.labelFiringAngle.Name = "labelFiringAngle";
            // 
            // labelSpeed
            // 
            resources.ApplyResources(this.labelSpeed, "labelSpeed");
            this.labelSpeed.Name = "labelSpeed";
            // 
            // labelAnalogInput
            // 
            resources.ApplyResources(this.labelAnalogInput, "labelAnalogInput");
            this.labelAnalogInput.Name = "labelAnalogInput";
            // 
            // comboBoxAngleMode
            // 
            resources.ApplyResources(this.comboBoxAngleMode, "comboBoxAngleMode");
            this.comboBoxAngleMode.FormattingEnabled = true;
            this.comboBoxAngleMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxAngleMode.Items"),
            resources.GetString("comboBoxAngleMode.Items1")});
            this.comboBoxAngleMode.Name = "comboBoxAngleMode";
            this.comboBoxAngleMode.SelectionChangeCommitted += new System.EventHandler(this.comboBoxAngleMode_SelectionChangeCommitted);
            this.comboBoxAngleMode.Enter += new System.EventHandler(this.comboBoxAngleMode_Enter);
            this.comboBoxAngleMode.Leave += new System.EventHandler(this.comboBoxAngleMode_Leave);
            // 
            // lblAnalogInput
            // 
            this.lblAnalogInput.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblAnalogInput, "lblAnalogInput");
            this.lblAnalogInput.ForeColor = System.Drawing.Color.Crimson;
            this.lblAnalogInput.Name = "lblAnalogInput";
            // 
            // chartInterpolation
            // 
            this.chartInterpolation.BackColor = System.Drawing.Color.SkyBlue;
            this.chartInterpolation.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
            chartArea13.AxisX.Minimum = 0D;
            chartArea13.AxisX.Title = "Speed [rpm]";
            chartArea13.AxisX.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea13.AxisX.TitleForeColor = System.Drawing.Color.Navy;
            chartArea13.AxisX2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea13.AxisY.Title = "Friring Angle [deg]";
            chartArea13.AxisY.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            chartArea13.AxisY.TitleForeColor = System.Drawing.Color.Navy;
            chartArea13.AxisY2.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea13.InnerPlotPosition.Auto = false;
            chartArea13.InnerPlotPosition.Height = 80F;
            chartArea13.InnerPlotPosition.Width = 90F;
            chartArea13.InnerPlotPosition.X = 10F;
            chartArea13.InnerPlotPosition.Y = 7F;
            chartArea13.Name = "ChartAreaInterpolation";
            chartArea13.Position.Auto = false;
            chartArea13.Position.Height = 94F;
            chartArea13.Position.Width = 94F;
            chartArea13.Position.X = 3F;
            chartArea13.Position.Y = 3F;
            this.chartInterpolation.ChartAreas.Add(chartArea13);
            legend13.BackColor = System.Drawing.Color.White;
            legend13.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
            legend13.BackSecondaryColor = System.Drawing.Color.Transparent;
            legend13.BorderColor = System.Drawing.Color.Transparent;
            legend13.DockedToChartArea = "ChartAreaInterpolation";
            legend13.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
            legend13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            legend13.IsTextAutoFit = false;
            legend13.LegendItemOrder = System.Windows.Forms.DataVisualization.Charting.LegendItemOrder.ReversedSeriesOrder;
            legend13.LegendStyle = System.Windows.Forms.DataVisualization.Charting.LegendStyle.Row;
            legend13.Name = "LegendInterpo";
            legend13.Position.Auto = false;
            legend13.Position.Height = 7F;
            legend13.Position.Width = 60F;
            legend13.Position.X = Charts8Width1;
            legend13.Position.Y = 2F;
            legend13.ShadowColor = System.Drawing.Color.White;
            legend13.TableStyle = System.Windows.Forms.DataVisualization.Charting.LegendTableStyle.Wide;
            this.chartInterpolation.Legends.Add(legend13);
            resources.ApplyResources(this.chartInterpolation, "chartInterpolation");
            this.chartInterpolation.Name = "chartInterpolation";
            series16.BorderWidth = 3;
            series16.ChartArea = "ChartAreaInterpolation";
            series16.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series16.Legend = "LegendInterpo";
            series16.MarkerColor = System.Drawing.Color.Navy;
            series16.MarkerSize = 8;
            series16.MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
            series16.Name = "Resulting Interpolation";
            series17.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
            series17.BorderWidth = 3;
            series17.ChartArea = "ChartAreaInterpolation";
            series17.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series17.Color = System.Drawing.Color.LimeGreen;
            series17.Legend = "LegendInterpo";
            series17.MarkerColor = System.Drawing.Color.DarkGreen;
            series17.MarkerSize = 7;
            series17.MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
            series17.Name = "Curve 1";
            series18.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
            series18.BorderWidth = 3;
            series18.ChartArea = "ChartAreaInterpolation";
            series18.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series18.Legend = "LegendInterpo";
            series18.MarkerColor = System.Drawing.Color.SaddleBrown;
            series18.MarkerSize = 7;
            series18.MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Circle;
            series18.Name = "Curve 2";
            this.chartInterpolation.Series.Add(series16);
            this.chartInterpolation.Series.Add(series17);
            this.chartInterpolation.Series.Add(series18);
            this.chartInterpolation.PostPaint += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ChartPaintEventArgs>(this.chartInterpolation_PostPaint);
            this.chartInterpolation.Paint += new System.Windows.Forms.PaintEventHandler(this.Chart_paint);
            // 
            // checkBoxFiringAngleInputEnabled
            // 
            resources.ApplyResources(this.checkBoxFiringAngleInputEnabled, "checkBoxFiringAngleInputEnabled");
            this.checkBoxFiringAngleInputEnabled.Checked = true;
            this.checkBoxFiringAngleInputEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFiringAngleInputEnabled.Name = "checkBoxFiringAngleInputEnabled";
            this.toolTipInterpolation.SetToolTip(this.checkBoxFiringAngleInputEnabled, resources.GetString("checkBoxFiringAngleInputEnabled.ToolTip"));
            this.checkBoxFiringAngleInputEnabled.UseVisualStyleBackColor = true;
            this.checkBoxFiringAngleInputEnabled.CheckedChanged += new System.EventHandler(this.checkBoxFiringAngleInputEnabled_CheckedChanged);
            this.checkBoxFiringAngleInputEnabled.Enter += new System.EventHandler(this.checkBoxFiringAngleInputEnabled_Enter);
            this.checkBoxFiringAngleInputEnabled.Leave += new System.EventHandler(this.checkBoxFiringAngleInputEnabled_Leave);
            this.checkBoxFiringAngleInputEnabled.MouseLeave += new System.EventHandler(this.checkBoxFiringAngleInputEnabled_MouseLeave);
            // 
            // lblFiringAngleValue
            // 
            this.lblFiringAngleValue.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblFiringAngleValue, "lblFiringAngleValue");
            this.lblFiringAngleValue.ForeColor = System.Drawing.Color.Crimson;
            this.lblFiringAngleValue.Name = "lblFiringAngleValue";
            // 
            // lblSpeedValue
            // 
            this.lblSpeedValue.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblSpeedValue, "lblSpeedValue");
            this.lblSpeedValue.ForeColor = System.Drawing.Color.Crimson;
            this.lblSpeedValue.Name = "lblSpeedValue";
            // 
            // groupBoxInterTable1
            // 
            this.groupBoxInterTable1.BackColor = System.Drawing.Color.White;
            this.groupBoxInterTable1.Controls.Add(this.dataGridViewCurve1);
            this.groupBoxInterTable1.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.groupBoxInterTable1, "groupBoxInterTable1");
            this.groupBoxInterTable1.Name = "groupBoxInterTable1";
            this.groupBoxInterTable1.TabStop = false;
            // 
            // dataGridViewCurve1
            // 
            this.dataGridViewCurve1.AllowUserToAddRows = false;
            this.dataGridViewCurve1.AllowUserToDeleteRows = false;
            this.dataGridViewCurve1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewCurve1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewCurve1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewCurve1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewCurve1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewCurve1.ColumnHeadersVisible = false;
            this.dataGridViewCurve1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DgvTextBoxColumn1,
            this.DgvTextBoxColumn2,
            this.DgvTextBoxColumn3,
            this.DgvTextBoxColumn4,
            this.DgvTextBoxColumn5,
            this.DgvTextBoxColumn6});
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            dataGridViewCellStyle15.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle15.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCurve1.DefaultCellStyle = dataGridViewCellStyle15;
            resources.ApplyResources(this.dataGridViewCurve1, "dataGridViewCurve1");
            this.dataGridViewCurve1.Name = "dataGridViewCurve1";
            this.dataGridViewCurve1.RowHeadersVisible = false;
            this.dataGridViewCurve1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridViewCurve1_CellBeginEdit);
            this.dataGridViewCurve1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewCurve1_CellEndEdit);
            this.dataGridViewCurve1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewCurve1_EditingControlShowing);
            // 
            // DgvTextBoxColumn1
            // 
            resources.ApplyResources(this.DgvTextBoxColumn1, "DgvTextBoxColumn1");
            this.DgvTextBoxColumn1.Name = "DgvTextBoxColumn1";
            this.DgvTextBoxColumn1.ReadOnly = true;
            this.DgvTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // DgvTextBoxColumn2
            // 
            resources.ApplyResources(this.DgvTextBoxColumn2, "DgvTextBoxColumn2");
            this.DgvTextBoxColumn2.Name = "DgvTextBoxColumn2";
            // 
            // DgvTextBoxColumn3
            // 
            resources.ApplyResources(this.DgvTextBoxColumn3, "DgvTextBoxColumn3");
            this.DgvTextBoxColumn3.Name = "DgvTextBoxColumn3";
            // 
            // DgvTextBoxColumn4
            // 
            resources.ApplyResources(this.DgvTextBoxColumn4, "DgvTextBoxColumn4");
            this.DgvTextBoxColumn4.Name = "DgvTextBoxColumn4";
            // 
            // DgvTextBoxColumn5
            // 
            resources.ApplyResources(this.DgvTextBoxColumn5, "DgvTextBoxColumn5");
            this.DgvTextBoxColumn5.Name = "DgvTextBoxColumn5";
            this.DgvTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // DgvTextBoxColumn6
            // 
            resources.ApplyResources(this.DgvTextBoxColumn6, "DgvTextBoxColumn6");
            this.DgvTextBoxColumn6.Name = "DgvTextBoxColumn6";
            this.DgvTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // tabPageCoilGraphs
            // 
            this.tabPageCoilGraphs.Controls.Add(this.buttonSetDwellTime);
            this.tabPageCoilGraphs.Controls.Add(this.comboBoxChartSelection);
            this.tabPageCoilGraphs.Controls.Add(this.textBoxMaxCoilCurrent2);
            this.tabPageCoilGraphs.Controls.Add(this.labelMaxCoilCurrent2);
            this.tabPageCoilGraphs.Controls.Add(this.textBoxCoilVoltPeriod);
            this.tabPageCoilGraphs.Controls.Add(this.labelVoltagePeriod);
            this.tabPageCoilGraphs.Controls.Add(this.labelMeasurePeriodUnit);
            resources.ApplyResources(this.tabPageCoilGraphs, "tabPageCoilGraphs");
            this.tabPageCoilGraphs.Name = "tabPageCoilGraphs";
            this.tabPageCoilGraphs.UseVisualStyleBackColor = true;
            // 
            // buttonSetDwellTime
            // 
            resources.ApplyResources(this.buttonSetDwellTime, "buttonSetDwellTime");
            this.buttonSetDwellTime.Name = "buttonSetDwellTime";
            this.buttonSetDwellTime.UseVisualStyleBackColor = true;
            this.buttonSetDwellTime.Click += new System.EventHandler(this.buttonSetDwellTime_Click);
            // 
            // comboBoxChartSelection
            // 
            resources.ApplyResources(this.comboBoxChartSelection, "comboBoxChartSelection");
            this.comboBoxChartSelection.FormattingEnabled = true;
            this.comboBoxChartSelection.Items.AddRange(new object[] {
            resources.GetString("comboBoxChartSelection.Items"),
            resources.GetString("comboBoxChartSelection.Items1"),
            resources.GetString("comboBoxChartSelection.Items2"),
            resources.GetString("comboBoxChartSelection.Items3")});
            this.comboBoxChartSelection.Name = "comboBoxChartSelection";
            this.comboBoxChartSelection.SelectionChangeCommitted += new System.EventHandler(this.comboBoxChartSelection_SelectionChangeCommitted);
            // 
            // textBoxMaxCoilCurrent2
            // 
            resources.ApplyResources(this.textBoxMaxCoilCurrent2, "textBoxMaxCoilCurrent2");
            this.textBoxMaxCoilCurrent2.Name = "textBoxMaxCoilCurrent2";
            this.textBoxMaxCoilCurrent2.Enter += new System.EventHandler(this.textBoxMaxCoilCurrent2_Enter);
            this.textBoxMaxCoilCurrent2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMaxCoilCurrent2_KeyPress);
            this.textBoxMaxCoilCurrent2.Leave += new System.EventHandler(this.textBoxMaxCoilCurrent2_Leave);
            // 
            // labelMaxCoilCurrent2
            // 
            resources.ApplyResources(this.labelMaxCoilCurrent2, "labelMaxCoilCurrent2");
            this.labelMaxCoilCurrent2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelMaxCoilCurrent2.Name = "labelMaxCoilCurrent2";
            // 
            // textBoxCoilVoltPeriod
            // 
            resources.ApplyResources(this.textBoxCoilVoltPeriod, "textBoxCoilVoltPeriod");
            this.textBoxCoilVoltPeriod.Name = "textBoxCoilVoltPeriod";
            this.textBoxCoilVoltPeriod.Enter += new System.EventHandler(this.textBoxCoilVoltPeriod_Enter);
            this.textBoxCoilVoltPeriod.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCoilVoltPeriod_KeyPress);
            this.textBoxCoilVoltPeriod.Leave += new System.EventHandler(this.textBoxCoilVoltPeriod_Leave);
            // 
            // labelVoltagePeriod
            // 
            resources.ApplyResources(this.labelVoltagePeriod, "labelVoltagePeriod");
            this.labelVoltagePeriod.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelVoltagePeriod.Name = "labelVoltagePeriod";
            // 
            // labelMeasurePeriodUnit
            // 
            resources.ApplyResources(this.labelMeasurePeriodUnit, "labelMeasurePeriodUnit");
            this.labelMeasurePeriodUnit.ForeColor = System.Drawing.Color.MidnightBlue;
            this.labelMeasurePeriodUnit.Name = "labelMeasurePeriodUnit";
            // 
            // tabPageMisfiring
            // 
            this.tabPageMisfiring.Controls.Add(this.textBox1);
            this.tabPageMisfiring.Controls.Add(this.label3);
            this.tabPageMisfiring.Controls.Add(this.textBoxMisFiringDetectionTime);
            this.tabPageMisfiring.Controls.Add(this.label4);
            this.tabPageMisfiring.Controls.Add(this.textBoxMisFiringCountLimit);
            this.tabPageMisfiring.Controls.Add(this.label2);
            this.tabPageMisfiring.Controls.Add(this.groupBoxMisfiringCounters);
            this.tabPageMisfiring.Controls.Add(this.groupBoxCriteria);
            resources.ApplyResources(this.tabPageMisfiring, "tabPageMisfiring");
            this.tabPageMisfiring.Name = "tabPageMisfiring";
            this.tabPageMisfiring.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textBoxMisFiringDetectionTime
            // 
            resources.ApplyResources(this.textBoxMisFiringDetectionTime, "textBoxMisFiringDetectionTime");
            this.textBoxMisFiringDetectionTime.Name = "textBoxMisFiringDetectionTime";
            this.textBoxMisFiringDetectionTime.Enter += new System.EventHandler(this.textBoxMisFiringDetectionTime_Enter);
            this.textBoxMisFiringDetectionTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMisFiringDetectionTime_KeyPress);
            this.textBoxMisFiringDetectionTime.Leave += new System.EventHandler(this.textBoxMisFiringDetectionTime_Leave);
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxMisFiringCountLimit
            // 
            resources.ApplyResources(this.textBoxMisFiringCountLimit, "textBoxMisFiringCountLimit");
            this.textBoxMisFiringCountLimit.Name = "textBoxMisFiringCountLimit";
            this.textBoxMisFiringCountLimit.Enter += new System.EventHandler(this.textBoxMisFiringCountLimit_Enter);
            this.textBoxMisFiringCountLimit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMisFiringCountLimit_KeyPress);
            this.textBoxMisFiringCountLimit.Leave += new System.EventHandler(this.textBoxMisFiringCountLimit_Leave);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBoxMisfiringCounters
            // 
            this.groupBoxMisfiringCounters.Controls.Add(this.dgvMisFiringCounters);
            resources.ApplyResources(this.groupBoxMisfiringCounters, "groupBoxMisfiringCounters");
            this.groupBoxMisfiringCounters.Name = "groupBoxMisfiringCounters";
            this.groupBoxMisfiringCounters.TabStop = false;
            // 
            // dgvMisFiringCounters
            // 
            this.dgvMisFiringCounters.AllowUserToAddRows = false;
            this.dgvMisFiringCounters.AllowUserToDeleteRows = false;
            this.dgvMisFiringCounters.BackgroundColor = System.Drawing.Color.SkyBlue;
            this.dgvMisFiringCounters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Channel,
            this.Count,
            this.Reset});
            resources.ApplyResources(this.dgvMisFiringCounters, "dgvMisFiringCounters");
            this.dgvMisFiringCounters.Name = "dgvMisFiringCounters";
            this.dgvMisFiringCounters.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dvgMisFiringCounters_CellClick);
            // 
            // Channel
            // 
            resources.ApplyResources(this.Channel, "Channel");
            this.Channel.Name = "Channel";
            this.Channel.ReadOnly = true;
            // 
            // Count
            // 
            resources.ApplyResources(this.Count, "Count");
            this.Count.Name = "Count";
            this.Count.ReadOnly = true;
            // 
            // Reset
            // 
            resources.ApplyResources(this.Reset, "Reset");
            this.Reset.Name = "Reset";
            this.Reset.Text = "Reset";
            this.Reset.UseColumnTextForButtonValue = true;
            // 
            // groupBoxCriteria
            // 
            this.groupBoxCriteria.Controls.Add(this.dgvMisFiringCriteria);
            resources.ApplyResources(this.groupBoxCriteria, "groupBoxCriteria");
            this.groupBoxCriteria.Name = "groupBoxCriteria";
            this.groupBoxCriteria.TabStop = false;
            // 
            // dgvMisFiringCriteria
            // 
            this.dgvMisFiringCriteria.AllowUserToAddRows = false;
            this.dgvMisFiringCriteria.AllowUserToDeleteRows = false;
            this.dgvMisFiringCriteria.BackgroundColor = System.Drawing.Color.SkyBlue;
            this.dgvMisFiringCriteria.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DataSet,
            this.Time,
            this.Voltage,
            this.Relation});
            resources.ApplyResources(this.dgvMisFiringCriteria, "dgvMisFiringCriteria");
            this.dgvMisFiringCriteria.Name = "dgvMisFiringCriteria";
            this.dgvMisFiringCriteria.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dvgMisFiringCriteria_CellBeginEdit);
            this.dgvMisFiringCriteria.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dvgMisFiringCriteria_CellEndEdit);
            this.dgvMisFiringCriteria.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dvgMisFiringCriteria_CellEnter);
            this.dgvMisFiringCriteria.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dvgMisFiringCriteria_CellLeave);
            this.dgvMisFiringCriteria.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dvgMisFiringCriteria_DataError);
            this.dgvMisFiringCriteria.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dvgMisFiringCriteria_EditingControlShowing);
            // 
            // DataSet
            // 
            this.DataSet.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.DataSet, "DataSet");
            this.DataSet.Name = "DataSet";
            this.DataSet.ReadOnly = true;
            // 
            // Time
            // 
            resources.ApplyResources(this.Time, "Time");
            this.Time.Name = "Time";
            // 
            // Voltage
            // 
            resources.ApplyResources(this.Voltage, "Voltage");
            this.Voltage.Name = "Voltage";
            // 
            // Relation
            // 
            resources.ApplyResources(this.Relation, "Relation");
            this.Relation.Name = "Relation";
            this.Relation.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // MisfireConfig
            // 
            this.MisfireConfig.Controls.Add(this.btndwelltimes);
            this.MisfireConfig.Controls.Add(this.grpThreshold);
            this.MisfireConfig.Controls.Add(this.lb1Sec);
            this.MisfireConfig.Controls.Add(this.richTextBox1);
            this.MisfireConfig.Controls.Add(this.label12);
            this.MisfireConfig.Controls.Add(this.richTextBoxCurveLen);
            this.MisfireConfig.Controls.Add(this.label8);
            this.MisfireConfig.Controls.Add(this.btResetMisfiringCounter);
            this.MisfireConfig.Controls.Add(this.grpMisfiringconfig);
            resources.ApplyResources(this.MisfireConfig, "MisfireConfig");
            this.MisfireConfig.Name = "MisfireConfig";
            this.MisfireConfig.UseVisualStyleBackColor = true;
            // 
            // btndwelltimes
            // 
            resources.ApplyResources(this.btndwelltimes, "btndwelltimes");
            this.btndwelltimes.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btndwelltimes.Name = "btndwelltimes";
            this.btndwelltimes.UseVisualStyleBackColor = true;
            this.btndwelltimes.Click += new System.EventHandler(this.btndwell_Clicked);
            // 
            // grpThreshold
            // 
            this.grpThreshold.Controls.Add(this.txtVolCurveLenThres);
            this.grpThreshold.Controls.Add(this.lbVoltagethreshold);
            resources.ApplyResources(this.grpThreshold, "grpThreshold");
            this.grpThreshold.Name = "grpThreshold";
            this.grpThreshold.TabStop = false;
            // 
            // txtVolCurveLenThres
            // 
            this.txtVolCurveLenThres.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.txtVolCurveLenThres.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.txtVolCurveLenThres, "txtVolCurveLenThres");
            this.txtVolCurveLenThres.Name = "txtVolCurveLenThres";
            this.txtVolCurveLenThres.Enter += new System.EventHandler(this.txtvolCurveLenEnter);
            this.txtVolCurveLenThres.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtvolCurveLenKeyPress);
            this.txtVolCurveLenThres.Leave += new System.EventHandler(this.txtvolCurveLenLeave);
            // 
            // lbVoltagethreshold
            // 
            this.lbVoltagethreshold.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lbVoltagethreshold, "lbVoltagethreshold");
            this.lbVoltagethreshold.Name = "lbVoltagethreshold";
            // 
            // lb1Sec
            // 
            this.lb1Sec.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lb1Sec, "lb1Sec");
            this.lb1Sec.Name = "lb1Sec";
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.ShortcutsEnabled = false;
            // 
            // label12
            // 
            this.label12.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // richTextBoxCurveLen
            // 
            this.richTextBoxCurveLen.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.richTextBoxCurveLen, "richTextBoxCurveLen");
            this.richTextBoxCurveLen.Name = "richTextBoxCurveLen";
            this.richTextBoxCurveLen.ReadOnly = true;
            this.richTextBoxCurveLen.ShortcutsEnabled = false;
            // 
            // label8
            // 
            this.label8.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // btResetMisfiringCounter
            // 
            resources.ApplyResources(this.btResetMisfiringCounter, "btResetMisfiringCounter");
            this.btResetMisfiringCounter.Name = "btResetMisfiringCounter";
            this.btResetMisfiringCounter.Tag = "";
            this.btResetMisfiringCounter.UseVisualStyleBackColor = true;
            this.btResetMisfiringCounter.Click += new System.EventHandler(this.btnResetCounters);
            // 
            // grpMisfiringconfig
            // 
            this.grpMisfiringconfig.Controls.Add(this.lbMisFiringCounter);
            this.grpMisfiringconfig.Controls.Add(this.lbVoltageCurvelength);
            this.grpMisfiringconfig.Controls.Add(this.lbChannel);
            resources.ApplyResources(this.grpMisfiringconfig, "grpMisfiringconfig");
            this.grpMisfiringconfig.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.grpMisfiringconfig.Name = "grpMisfiringconfig";
            this.grpMisfiringconfig.TabStop = false;
            this.grpMisfiringconfig.Paint += new System.Windows.Forms.PaintEventHandler(this.grpMisFiringPaint);
            // 
            // lbMisFiringCounter
            // 
            this.lbMisFiringCounter.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbMisFiringCounter, "lbMisFiringCounter");
            this.lbMisFiringCounter.Name = "lbMisFiringCounter";
            // 
            // lbVoltageCurvelength
            // 
            this.lbVoltageCurvelength.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbVoltageCurvelength, "lbVoltageCurvelength");
            this.lbVoltageCurvelength.Name = "lbVoltageCurvelength";
            // 
            // lbChannel
            // 
            this.lbChannel.ForeColor = System.Drawing.Color.MidnightBlue;
            resources.ApplyResources(this.lbChannel, "lbChannel");
            this.lbChannel.Name = "lbChannel";
            // 
            // tabPageMaintenance
            // 
            this.tabPageMaintenance.Controls.Add(this.buttonDeleteLast);
            this.tabPageMaintenance.Controls.Add(this.dgvMaintenance);
            this.tabPageMaintenance.Controls.Add(this.buttonPlugReplacement);
            this.tabPageMaintenance.Controls.Add(this.buttonPlugAdjustment);
            resources.ApplyResources(this.tabPageMaintenance, "tabPageMaintenance");
            this.tabPageMaintenance.Name = "tabPageMaintenance";
            this.tabPageMaintenance.UseVisualStyleBackColor = true;
            // 
            // buttonDeleteLast
            // 
            resources.ApplyResources(this.buttonDeleteLast, "buttonDeleteLast");
            this.buttonDeleteLast.Name = "buttonDeleteLast";
            this.buttonDeleteLast.UseVisualStyleBackColor = true;
            this.buttonDeleteLast.Click += new System.EventHandler(this.buttonDeleteLast_Click);
            // 
            // dgvMaintenance
            // 
            this.dgvMaintenance.AllowUserToAddRows = false;
            this.dgvMaintenance.AllowUserToDeleteRows = false;
            this.dgvMaintenance.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvMaintenance.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvMaintenance.BackgroundColor = System.Drawing.Color.SkyBlue;
            this.dgvMaintenance.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMaintenance.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RecordId,
            this.MaintenanceType,
            this.MaintenanceDate});
            resources.ApplyResources(this.dgvMaintenance, "dgvMaintenance");
            this.dgvMaintenance.Name = "dgvMaintenance";
            // 
            // RecordId
            // 
            this.RecordId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.RecordId.FillWeight = 60.91371F;
            resources.ApplyResources(this.RecordId, "RecordId");
            this.RecordId.Name = "RecordId";
            // 
            // MaintenanceType
            // 
            this.MaintenanceType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MaintenanceType.FillWeight = 125.9427F;
            resources.ApplyResources(this.MaintenanceType, "MaintenanceType");
            this.MaintenanceType.Name = "MaintenanceType";
            // 
            // MaintenanceDate
            // 
            this.MaintenanceDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.MaintenanceDate.FillWeight = 113.1436F;
            resources.ApplyResources(this.MaintenanceDate, "MaintenanceDate");
            this.MaintenanceDate.Name = "MaintenanceDate";
            // 
            // buttonPlugReplacement
            // 
            resources.ApplyResources(this.buttonPlugReplacement, "buttonPlugReplacement");
            this.buttonPlugReplacement.Name = "buttonPlugReplacement";
            this.buttonPlugReplacement.UseVisualStyleBackColor = true;
            this.buttonPlugReplacement.Click += new System.EventHandler(this.buttonPlugReplacement_Click);
            // 
            // buttonPlugAdjustment
            // 
            resources.ApplyResources(this.buttonPlugAdjustment, "buttonPlugAdjustment");
            this.buttonPlugAdjustment.Name = "buttonPlugAdjustment";
            this.buttonPlugAdjustment.UseVisualStyleBackColor = true;
            this.buttonPlugAdjustment.Click += new System.EventHandler(this.buttonPlugAdjustment_Click);
            // 
            // tabPageEventlog
            // 
            this.tabPageEventlog.Controls.Add(this.btnlogSave);
            this.tabPageEventlog.Controls.Add(this.cbDays);
            this.tabPageEventlog.Controls.Add(this.lbtext);
            this.tabPageEventlog.Controls.Add(this.btnlogParameterView);
            this.tabPageEventlog.Controls.Add(this.lbLogStatus);
            this.tabPageEventlog.Controls.Add(this.comboBoxRecordsPerPage);
            this.tabPageEventlog.Controls.Add(this.buttonSetLogParas);
            this.tabPageEventlog.Controls.Add(this.buttonNextPage);
            this.tabPageEventlog.Controls.Add(this.buttonPreviousPage);
            this.tabPageEventlog.Controls.Add(this.dataGridViewEventRecord);
            resources.ApplyResources(this.tabPageEventlog, "tabPageEventlog");
            this.tabPageEventlog.Name = "tabPageEventlog";
            this.tabPageEventlog.UseVisualStyleBackColor = true;
            // 
            // btnlogSave
            // 
            resources.ApplyResources(this.btnlogSave, "btnlogSave");
            this.btnlogSave.Name = "btnlogSave";
            this.btnlogSave.Tag = "2";
            this.btnlogSave.UseVisualStyleBackColor = true;
            this.btnlogSave.Click += new System.EventHandler(this.btnlogSave_Click);
            // 
            // cbDays
            // 
            this.cbDays.DisplayMember = "2";
            this.cbDays.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDays, "cbDays");
            this.cbDays.FormattingEnabled = true;
            this.cbDays.Name = "cbDays";
            this.cbDays.Tag = "3";
            this.cbDays.SelectionChangeCommitted += new System.EventHandler(this.cbLogViewDaysChanged);
            // 
            // lbtext
            // 
            resources.ApplyResources(this.lbtext, "lbtext");
            this.lbtext.Name = "lbtext";
            // 
            // btnlogParameterView
            // 
            resources.ApplyResources(this.btnlogParameterView, "btnlogParameterView");
            this.btnlogParameterView.Name = "btnlogParameterView";
            this.btnlogParameterView.Tag = "2";
            this.btnlogParameterView.UseVisualStyleBackColor = true;
            this.btnlogParameterView.Click += new System.EventHandler(this.SetLogViewParameters);
            // 
            // lbLogStatus
            // 
            this.lbLogStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
            resources.ApplyResources(this.lbLogStatus, "lbLogStatus");
            this.lbLogStatus.Name = "lbLogStatus";
            // 
            // comboBoxRecordsPerPage
            // 
            this.comboBoxRecordsPerPage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxRecordsPerPage, "comboBoxRecordsPerPage");
            this.comboBoxRecordsPerPage.FormattingEnabled = true;
            this.comboBoxRecordsPerPage.Items.AddRange(new object[] {
            resources.GetString("comboBoxRecordsPerPage.Items"),
            resources.GetString("comboBoxRecordsPerPage.Items1"),
            resources.GetString("comboBoxRecordsPerPage.Items2"),
            resources.GetString("comboBoxRecordsPerPage.Items3"),
            resources.GetString("comboBoxRecordsPerPage.Items4")});
            this.comboBoxRecordsPerPage.Name = "comboBoxRecordsPerPage";
            this.comboBoxRecordsPerPage.SelectionChangeCommitted += new System.EventHandler(this.comboBoxRecordsPerPage_SelectionChangeCommitted);
            this.comboBoxRecordsPerPage.Enter += new System.EventHandler(this.comboBoxRecordsPerPage_Enter);
            // 
            // buttonSetLogParas
            // 
            resources.ApplyResources(this.buttonSetLogParas, "buttonSetLogParas");
            this.buttonSetLogParas.Name = "buttonSetLogParas";
            this.buttonSetLogParas.Tag = "1";
            this.buttonSetLogParas.UseVisualStyleBackColor = true;
            this.buttonSetLogParas.Click += new System.EventHandler(this.buttonSetLogParas_Click);
            // 
            // buttonNextPage
            // 
            resources.ApplyResources(this.buttonNextPage, "buttonNextPage");
            this.buttonNextPage.Name = "buttonNextPage";
            this.buttonNextPage.UseVisualStyleBackColor = true;
            this.buttonNextPage.Click += new System.EventHandler(this.buttonNextPage_Click);
            // 
            // buttonPreviousPage
            // 
            resources.ApplyResources(this.buttonPreviousPage, "buttonPreviousPage");
            this.buttonPreviousPage.Name = "buttonPreviousPage";
            this.buttonPreviousPage.UseVisualStyleBackColor = true;
            this.buttonPreviousPage.Click += new System.EventHandler(this.buttonPreviousPage_Click);
            // 
            // dataGridViewEventRecord
            // 
            this.dataGridViewEventRecord.AllowUserToAddRows = false;
            this.dataGridViewEventRecord.AllowUserToDeleteRows = false;
            dataGridViewCellStyle16.BackColor = System.Drawing.Color.Cyan;
            this.dataGridViewEventRecord.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle16;
            this.dataGridViewEventRecord.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewEventRecord.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dataGridViewEventRecord.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewEventRecord.ContextMenuStrip = this.contextMenuStripEvent;
            this.dataGridViewEventRecord.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.dataGridViewEventRecord, "dataGridViewEventRecord");
            this.dataGridViewEventRecord.MultiSelect = false;
            this.dataGridViewEventRecord.Name = "dataGridViewEventRecord";
            this.dataGridViewEventRecord.ReadOnly = true;
            this.dataGridViewEventRecord.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.dataGridViewEventRecord.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewEventRecord.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewEventRecord.RowTemplate.ReadOnly = true;
            this.dataGridViewEventRecord.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewEventRecord.Tag = "4";
            this.dataGridViewEventRecord.VirtualMode = true;
            this.dataGridViewEventRecord.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgLogViewCellValidating);
            this.dataGridViewEventRecord.Scroll += new System.Windows.Forms.ScrollEventHandler(this.LogdataGridView_Scroll);
            // 
            // contextMenuStripEvent
            // 
            this.contextMenuStripEvent.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripEvent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configureEventLogToolStripMenuItem});
            this.contextMenuStripEvent.Name = "contextMenuStripEvent";
            resources.ApplyResources(this.contextMenuStripEvent, "contextMenuStripEvent");
            // 
            // configureEventLogToolStripMenuItem
            // 
            resources.ApplyResources(this.configureEventLogToolStripMenuItem, "configureEventLogToolStripMenuItem");
            this.configureEventLogToolStripMenuItem.Name = "configureEventLogToolStripMenuItem";
            this.configureEventLogToolStripMenuItem.Click += new System.EventHandler(this.configureEventLogToolStripMenuItem_Click);
            // 
            // FirmwareParam
            // 
            this.FirmwareParam.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.FirmwareParam, "FirmwareParam");
            this.FirmwareParam.Name = "FirmwareParam";
            this.FirmwareParam.UseVisualStyleBackColor = true;
            this.FirmwareParam.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFirwarePageMouseClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnLoadParaTable);
            this.groupBox1.Controls.Add(this.btnSaveParaTable);
            this.groupBox1.Controls.Add(this.nDevID);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.nBatchID);
            this.groupBox1.Controls.Add(this.lbBatch);
            this.groupBox1.Controls.Add(this.chdebuglog);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.label19);
            this.groupBox1.Controls.Add(this.nAutoIncrementInterval);
            this.groupBox1.Controls.Add(this.bUSBCounterReset);
            this.groupBox1.Controls.Add(this.nUSBRetryCounter);
            this.groupBox1.Controls.Add(this.label17);
            this.groupBox1.Controls.Add(this.cbSavefile);
            this.groupBox1.Controls.Add(this.btnSave);
            this.groupBox1.Controls.Add(this.dgFirmware1);
            this.groupBox1.Controls.Add(this.btnRemove);
            this.groupBox1.Controls.Add(this.btnAdd);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnLoadParaTable
            // 
            resources.ApplyResources(this.btnLoadParaTable, "btnLoadParaTable");
            this.btnLoadParaTable.BackColor = System.Drawing.Color.Khaki;
            this.btnLoadParaTable.Name = "btnLoadParaTable";
            this.btnLoadParaTable.UseVisualStyleBackColor = false;
            this.btnLoadParaTable.Click += new System.EventHandler(this.btnLoadParaTable_Click);
            // 
            // btnSaveParaTable
            // 
            resources.ApplyResources(this.btnSaveParaTable, "btnSaveParaTable");
            this.btnSaveParaTable.BackColor = System.Drawing.Color.Khaki;
            this.btnSaveParaTable.Name = "btnSaveParaTable";
            this.btnSaveParaTable.UseVisualStyleBackColor = false;
            this.btnSaveParaTable.Click += new System.EventHandler(this.btnSaveParaTable_Click);
            // 
            // nDevID
            // 
            resources.ApplyResources(this.nDevID, "nDevID");
            this.nDevID.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nDevID.Name = "nDevID";
            this.nDevID.Enter += new System.EventHandler(this.nDevID_Enter);
            this.nDevID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nDevID_KeyPress);
            this.nDevID.Leave += new System.EventHandler(this.nDevID_Leave);
            this.nDevID.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nDevID_Mousedown);
            this.nDevID.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nDevID_MouseUp);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // nBatchID
            // 
            resources.ApplyResources(this.nBatchID, "nBatchID");
            this.nBatchID.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nBatchID.Name = "nBatchID";
            this.nBatchID.Enter += new System.EventHandler(this.nBatchID_Enter);
            this.nBatchID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nBatchID_KeyPress);
            this.nBatchID.Leave += new System.EventHandler(this.nBatchID_Leave);
            this.nBatchID.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nBatchID_Mousedown);
            this.nBatchID.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nBatchID_MouseUp);
            // 
            // lbBatch
            // 
            resources.ApplyResources(this.lbBatch, "lbBatch");
            this.lbBatch.Name = "lbBatch";
            // 
            // chdebuglog
            // 
            resources.ApplyResources(this.chdebuglog, "chdebuglog");
            this.chdebuglog.Name = "chdebuglog";
            this.chdebuglog.UseVisualStyleBackColor = true;
            this.chdebuglog.CheckedChanged += new System.EventHandler(this.onChkDebugLogChanged);
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // nAutoIncrementInterval
            // 
            resources.ApplyResources(this.nAutoIncrementInterval, "nAutoIncrementInterval");
            this.nAutoIncrementInterval.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nAutoIncrementInterval.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nAutoIncrementInterval.Name = "nAutoIncrementInterval";
            this.nAutoIncrementInterval.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nAutoIncrementInterval.ValueChanged += new System.EventHandler(this.Autointervalchanged);
            // 
            // bUSBCounterReset
            // 
            this.bUSBCounterReset.BackColor = System.Drawing.Color.Khaki;
            resources.ApplyResources(this.bUSBCounterReset, "bUSBCounterReset");
            this.bUSBCounterReset.Name = "bUSBCounterReset";
            this.bUSBCounterReset.UseVisualStyleBackColor = false;
            this.bUSBCounterReset.Click += new System.EventHandler(this.UsbConterReset);
            // 
            // nUSBRetryCounter
            // 
            resources.ApplyResources(this.nUSBRetryCounter, "nUSBRetryCounter");
            this.nUSBRetryCounter.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nUSBRetryCounter.Name = "nUSBRetryCounter";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // cbSavefile
            // 
            resources.ApplyResources(this.cbSavefile, "cbSavefile");
            this.cbSavefile.Name = "cbSavefile";
            this.cbSavefile.UseVisualStyleBackColor = true;
            this.cbSavefile.CheckedChanged += new System.EventHandler(this.chkWitetoCSVChange);
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.GreenYellow;
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.ParamSave);
            // 
            // dgFirmware1
            // 
            this.dgFirmware1.AllowUserToAddRows = false;
            this.dgFirmware1.AllowUserToDeleteRows = false;
            this.dgFirmware1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgFirmware1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.dgFirmware1.BackgroundColor = System.Drawing.Color.Azure;
            this.dgFirmware1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFirmware1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.FunctionCode,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewValue,
            this.AutoIncrement,
            this.SignedValue,
            this.WritetoFile,
            this.StartValue,
            this.EndValue,
            this.AutoIncrementStep});
            this.dgFirmware1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.dgFirmware1, "dgFirmware1");
            this.dgFirmware1.Name = "dgFirmware1";
            this.dgFirmware1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFirwware_ContentClick);
            this.dgFirmware1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dg1OnCellEditDone);
            this.dgFirmware1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFirmware_CellEnter);
            this.dgFirmware1.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFirmware_CellLeave);
            this.dgFirmware1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgCellMouseDown);
            this.dgFirmware1.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgCellMouseUp);
            this.dgFirmware1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgFirm);
            this.dgFirmware1.Sorted += new System.EventHandler(this.ondgFirmwareSort);
            this.dgFirmware1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgFirware1_KeyDown);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 113.8624F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FunctionCode
            // 
            this.FunctionCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.FunctionCode.FillWeight = 4.232163F;
            resources.ApplyResources(this.FunctionCode, "FunctionCode");
            this.FunctionCode.Name = "FunctionCode";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.FillWeight = 194.9384F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewValue
            // 
            this.dataGridViewValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewValue.FillWeight = 91.47785F;
            resources.ApplyResources(this.dataGridViewValue, "dataGridViewValue");
            this.dataGridViewValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.dataGridViewValue.Minimum = new decimal(new int[] {
            DBT_DEVICEARRIVAL,
            0,
            0,
            -2147483648});
            this.dataGridViewValue.Name = "dataGridViewValue";
            this.dataGridViewValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // AutoIncrement
            // 
            this.AutoIncrement.FillWeight = 99.08599F;
            resources.ApplyResources(this.AutoIncrement, "AutoIncrement");
            this.AutoIncrement.Name = "AutoIncrement";
            // 
            // SignedValue
            // 
            this.SignedValue.FillWeight = 106.815F;
            resources.ApplyResources(this.SignedValue, "SignedValue");
            this.SignedValue.Name = "SignedValue";
            // 
            // WritetoFile
            // 
            this.WritetoFile.FillWeight = 54.51268F;
            resources.ApplyResources(this.WritetoFile, "WritetoFile");
            this.WritetoFile.Name = "WritetoFile";
            // 
            // StartValue
            // 
            this.StartValue.FillWeight = 102.9695F;
            resources.ApplyResources(this.StartValue, "StartValue");
            this.StartValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.StartValue.Minimum = new decimal(new int[] {
            DBT_DEVICEARRIVAL,
            0,
            0,
            -2147483648});
            this.StartValue.Name = "StartValue";
            this.StartValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.StartValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // EndValue
            // 
            this.EndValue.FillWeight = 100.0254F;
            resources.ApplyResources(this.EndValue, "EndValue");
            this.EndValue.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.EndValue.Minimum = new decimal(new int[] {
            DBT_DEVICEARRIVAL,
            0,
            0,
            -2147483648});
            this.EndValue.Name = "EndValue";
            this.EndValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.EndValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // AutoIncrementStep
            // 
            this.AutoIncrementStep.FillWeight = 96.55629F;
            resources.ApplyResources(this.AutoIncrementStep, "AutoIncrementStep");
            this.AutoIncrementStep.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.AutoIncrementStep.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.AutoIncrementStep.Name = "AutoIncrementStep";
            this.AutoIncrementStep.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.AutoIncrementStep.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // btnRemove
            // 
            this.btnRemove.BackColor = System.Drawing.Color.LightCoral;
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new System.EventHandler(this.onFirmwareParamdelete);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.Color.Beige;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.Dg1AddnewRow);
            // 
            // lbMenuItemDateTimeValue
            // 
            resources.ApplyResources(this.lbMenuItemDateTimeValue, "lbMenuItemDateTimeValue");
            this.lbMenuItemDateTimeValue.Name = "lbMenuItemDateTimeValue";
            // 
            // toolTipInterpolation
            // 
            this.toolTipInterpolation.Active = false;
            // 
            // FiringConditionsMenuStrip
            // 
            this.FiringConditionsMenuStrip.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.FiringConditionsMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.FiringConditionsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuTitle,
            this.IgnitionEnabled,
            this.CanCommunication,
            this.OtherCANnodeInfo,
            this.Overspeed,
            this.Emergencystop,
            this.Speed,
            this.Pickupsignalregular,
            this.Camsignalinsync,
            this.CrankCamsignalsinsync,
            this.Cranksignalinsync,
            this.EndMenu});
            resources.ApplyResources(this.FiringConditionsMenuStrip, "FiringConditionsMenuStrip");
            this.FiringConditionsMenuStrip.Name = "RightClickMenuStrip";
            this.FiringConditionsMenuStrip.OwnerItem = this.ToolStripDropdownFiringConditions;
            this.FiringConditionsMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            // 
            // toolStripMenuTitle
            // 
            this.toolStripMenuTitle.BackColor = System.Drawing.SystemColors.Info;
            this.toolStripMenuTitle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripMenuTitle, "toolStripMenuTitle");
            this.toolStripMenuTitle.ForeColor = System.Drawing.Color.RoyalBlue;
            this.toolStripMenuTitle.Name = "toolStripMenuTitle";
            // 
            // IgnitionEnabled
            // 
            this.IgnitionEnabled.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.IgnitionEnabled, "IgnitionEnabled");
            this.IgnitionEnabled.Name = "IgnitionEnabled";
            // 
            // CanCommunication
            // 
            this.CanCommunication.BackColor = System.Drawing.SystemColors.Window;
            this.CanCommunication.DoubleClickEnabled = true;
            resources.ApplyResources(this.CanCommunication, "CanCommunication");
            this.CanCommunication.Name = "CanCommunication";
            // 
            // OtherCANnodeInfo
            // 
            resources.ApplyResources(this.OtherCANnodeInfo, "OtherCANnodeInfo");
            this.OtherCANnodeInfo.Name = "OtherCANnodeInfo";
            // 
            // Overspeed
            // 
            this.Overspeed.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.Overspeed, "Overspeed");
            this.Overspeed.Name = "Overspeed";
            // 
            // Emergencystop
            // 
            resources.ApplyResources(this.Emergencystop, "Emergencystop");
            this.Emergencystop.Name = "Emergencystop";
            // 
            // Speed
            // 
            resources.ApplyResources(this.Speed, "Speed");
            this.Speed.Name = "Speed";
            // 
            // Pickupsignalregular
            // 
            resources.ApplyResources(this.Pickupsignalregular, "Pickupsignalregular");
            this.Pickupsignalregular.Name = "Pickupsignalregular";
            // 
            // Camsignalinsync
            // 
            resources.ApplyResources(this.Camsignalinsync, "Camsignalinsync");
            this.Camsignalinsync.Name = "Camsignalinsync";
            // 
            // CrankCamsignalsinsync
            // 
            resources.ApplyResources(this.CrankCamsignalsinsync, "CrankCamsignalsinsync");
            this.CrankCamsignalsinsync.Name = "CrankCamsignalsinsync";
            // 
            // Cranksignalinsync
            // 
            this.Cranksignalinsync.Checked = true;
            this.Cranksignalinsync.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.Cranksignalinsync, "Cranksignalinsync");
            this.Cranksignalinsync.Name = "Cranksignalinsync";
            // 
            // EndMenu
            // 
            this.EndMenu.BackColor = System.Drawing.SystemColors.Info;
            this.EndMenu.Name = "EndMenu";
            resources.ApplyResources(this.EndMenu, "EndMenu");
            // 
            // ToolStripDropdownFiringConditions
            // 
            this.ToolStripDropdownFiringConditions.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.ToolStripDropdownFiringConditions, "ToolStripDropdownFiringConditions");
            this.ToolStripDropdownFiringConditions.BackColor = System.Drawing.SystemColors.Control;
            this.ToolStripDropdownFiringConditions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToolStripDropdownFiringConditions.DropDown = this.FiringConditionsMenuStrip;
            this.ToolStripDropdownFiringConditions.Margin = new System.Windows.Forms.Padding(1);
            this.ToolStripDropdownFiringConditions.Name = "ToolStripDropdownFiringConditions";
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelVersion,
            this.toolStripStatusLabelVersionValue,
            this.toolStripStatusLabelPort,
            this.toolStripStatusLabelPortInfo,
            this.toolStripStatusLabelOverSpeed,
            this.toolStripStatusOverSpeed,
            this.toolStripStatusLabelCanBus,
            this.toolStripStatusLabelCanNoInfo,
            this.toolStripStatusLabelModbus,
            this.toolStripStatusLabelModbusInfo,
            this.ToolStripDropdownFiringConditions});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabelVersion
            // 
            resources.ApplyResources(this.toolStripStatusLabelVersion, "toolStripStatusLabelVersion");
            this.toolStripStatusLabelVersion.Name = "toolStripStatusLabelVersion";
            // 
            // toolStripStatusLabelVersionValue
            // 
            resources.ApplyResources(this.toolStripStatusLabelVersionValue, "toolStripStatusLabelVersionValue");
            this.toolStripStatusLabelVersionValue.Name = "toolStripStatusLabelVersionValue";
            // 
            // toolStripStatusLabelPort
            // 
            resources.ApplyResources(this.toolStripStatusLabelPort, "toolStripStatusLabelPort");
            this.toolStripStatusLabelPort.Margin = new System.Windows.Forms.Padding(50, 3, 0, 2);
            this.toolStripStatusLabelPort.Name = "toolStripStatusLabelPort";
            // 
            // toolStripStatusLabelPortInfo
            // 
            resources.ApplyResources(this.toolStripStatusLabelPortInfo, "toolStripStatusLabelPortInfo");
            this.toolStripStatusLabelPortInfo.Name = "toolStripStatusLabelPortInfo";
            // 
            // toolStripStatusLabelOverSpeed
            // 
            resources.ApplyResources(this.toolStripStatusLabelOverSpeed, "toolStripStatusLabelOverSpeed");
            this.toolStripStatusLabelOverSpeed.Margin = new System.Windows.Forms.Padding(50, 3, 0, 2);
            this.toolStripStatusLabelOverSpeed.Name = "toolStripStatusLabelOverSpeed";
            // 
            // toolStripStatusOverSpeed
            // 
            resources.ApplyResources(this.toolStripStatusOverSpeed, "toolStripStatusOverSpeed");
            this.toolStripStatusOverSpeed.BackColor = System.Drawing.Color.Transparent;
            this.toolStripStatusOverSpeed.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusOverSpeed.ForeColor = System.Drawing.Color.Crimson;
            this.toolStripStatusOverSpeed.Name = "toolStripStatusOverSpeed";
            // 
            // toolStripStatusLabelCanBus
            // 
            resources.ApplyResources(this.toolStripStatusLabelCanBus, "toolStripStatusLabelCanBus");
            this.toolStripStatusLabelCanBus.Margin = new System.Windows.Forms.Padding(50, 3, 0, 2);
            this.toolStripStatusLabelCanBus.Name = "toolStripStatusLabelCanBus";
            // 
            // toolStripStatusLabelCanNoInfo
            // 
            resources.ApplyResources(this.toolStripStatusLabelCanNoInfo, "toolStripStatusLabelCanNoInfo");
            this.toolStripStatusLabelCanNoInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripStatusLabelCanNoInfo.Name = "toolStripStatusLabelCanNoInfo";
            // 
            // toolStripStatusLabelModbus
            // 
            resources.ApplyResources(this.toolStripStatusLabelModbus, "toolStripStatusLabelModbus");
            this.toolStripStatusLabelModbus.Margin = new System.Windows.Forms.Padding(50, 3, 0, 2);
            this.toolStripStatusLabelModbus.Name = "toolStripStatusLabelModbus";
            // 
            // toolStripStatusLabelModbusInfo
            // 
            resources.ApplyResources(this.toolStripStatusLabelModbusInfo, "toolStripStatusLabelModbusInfo");
            this.toolStripStatusLabelModbusInfo.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripStatusLabelModbusInfo.Name = "toolStripStatusLabelModbusInfo";
            // 
            // RightClickMenuStrip
            // 
            this.RightClickMenuStrip.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.RightClickMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.RightClickMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ReadOnlyStrip,
            this.ReadandWriteStrip});
            this.RightClickMenuStrip.Name = "RightClickMenuStrip";
            resources.ApplyResources(this.RightClickMenuStrip, "RightClickMenuStrip");
            // 
            // ReadOnlyStrip
            // 
            this.ReadOnlyStrip.CheckOnClick = true;
            this.ReadOnlyStrip.DoubleClickEnabled = true;
            this.ReadOnlyStrip.Name = "ReadOnlyStrip";
            resources.ApplyResources(this.ReadOnlyStrip, "ReadOnlyStrip");
            // 
            // ReadandWriteStrip
            // 
            this.ReadandWriteStrip.CheckOnClick = true;
            this.ReadandWriteStrip.Name = "ReadandWriteStrip";
            resources.ApplyResources(this.ReadandWriteStrip, "ReadandWriteStrip");
            // 
            // toolTipFromCode
            // 
            this.toolTipFromCode.BackColor = System.Drawing.Color.Yellow;
            this.toolTipFromCode.ForeColor = System.Drawing.Color.Black;
            this.toolTipFromCode.OwnerDraw = true;
            this.toolTipFromCode.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTipFromCode_Draw);
            // 
            // timerClearControlsDisconnected
            // 
            this.timerClearControlsDisconnected.Enabled = true;
            this.timerClearControlsDisconnected.Interval = 1200;
            this.timerClearControlsDisconnected.Tick += new System.EventHandler(this.timerClearControlsDisconnected_Tick);
            // 
            // firmwarePageTimer
            // 
            this.firmwarePageTimer.Interval = 1000;
            this.firmwarePageTimer.Tick += new System.EventHandler(this.AutoIncrementTick);
            // 
            // connectionToolStripMenuItem
            // 
            this.connectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem,
            this.quickConnectToolStripMenuItem,
            this.Rs485SetupMenuiItem,
            this.exitToolStripMenuItem});
            this.connectionToolStripMenuItem.Margin = new System.Windows.Forms.Padding(2, 0, 20, 0);
            this.connectionToolStripMenuItem.Name = "connectionToolStripMenuItem";
            this.connectionToolStripMenuItem.Padding = new System.Windows.Forms.Padding(2);
            resources.ApplyResources(this.connectionToolStripMenuItem, "connectionToolStripMenuItem");
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            resources.ApplyResources(this.connectToolStripMenuItem, "connectToolStripMenuItem");
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            resources.ApplyResources(this.disconnectToolStripMenuItem, "disconnectToolStripMenuItem");
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // quickConnectToolStripMenuItem
            // 
            this.quickConnectToolStripMenuItem.Name = "quickConnectToolStripMenuItem";
            resources.ApplyResources(this.quickConnectToolStripMenuItem, "quickConnectToolStripMenuItem");
            this.quickConnectToolStripMenuItem.Click += new System.EventHandler(this.quickConnectToolStripMenuItem_Click);
            // 
            // Rs485SetupMenuiItem
            // 
            resources.ApplyResources(this.Rs485SetupMenuiItem, "Rs485SetupMenuiItem");
            this.Rs485SetupMenuiItem.Name = "Rs485SetupMenuiItem";
            this.Rs485SetupMenuiItem.Click += new System.EventHandler(this.Rs485SetupClicked);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.synchronizeToolStripMenuItem,
            this.logToolStripMenuItem,
            this.saveConfigSettingsToolStripMenuItem1,
            this.loadConfigurationSettingsToolStripMenuItem,
            this.languageToolStripMenuItem,
            this.toolStripDevice,
            this.eventLogMaintenceToolStripMenuItem,
            this.firmwareUpdateToolStripMenuItem,
            this.advancedUserToolStripMenuItem});
            this.setupToolStripMenuItem.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Padding = new System.Windows.Forms.Padding(2);
            resources.ApplyResources(this.setupToolStripMenuItem, "setupToolStripMenuItem");
            // 
            // synchronizeToolStripMenuItem
            // 
            resources.ApplyResources(this.synchronizeToolStripMenuItem, "synchronizeToolStripMenuItem");
            this.synchronizeToolStripMenuItem.Name = "synchronizeToolStripMenuItem";
            this.synchronizeToolStripMenuItem.Click += new System.EventHandler(this.synchronizeToolStripMenuItem_Click);
            // 
            // logToolStripMenuItem
            // 
            resources.ApplyResources(this.logToolStripMenuItem, "logToolStripMenuItem");
            this.logToolStripMenuItem.Name = "logToolStripMenuItem";
            this.logToolStripMenuItem.Click += new System.EventHandler(this.logToolStripMenuItem_Click);
            // 
            // saveConfigSettingsToolStripMenuItem1
            // 
            resources.ApplyResources(this.saveConfigSettingsToolStripMenuItem1, "saveConfigSettingsToolStripMenuItem1");
            this.saveConfigSettingsToolStripMenuItem1.Name = "saveConfigSettingsToolStripMenuItem1";
            this.saveConfigSettingsToolStripMenuItem1.Click += new System.EventHandler(this.saveConfigSettingsToolStripMenuItem1_Click);
            // 
            // loadConfigurationSettingsToolStripMenuItem
            // 
            resources.ApplyResources(this.loadConfigurationSettingsToolStripMenuItem, "loadConfigurationSettingsToolStripMenuItem");
            this.loadConfigurationSettingsToolStripMenuItem.Name = "loadConfigurationSettingsToolStripMenuItem";
            this.loadConfigurationSettingsToolStripMenuItem.Click += new System.EventHandler(this.readInitialSettingsToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.deutschToolStripMenuItem});
            resources.ApplyResources(this.languageToolStripMenuItem, "languageToolStripMenuItem");
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Checked = true;
            this.englishToolStripMenuItem.CheckOnClick = true;
            this.englishToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            resources.ApplyResources(this.englishToolStripMenuItem, "englishToolStripMenuItem");
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.OnEnglishToolStripClick);
            // 
            // deutschToolStripMenuItem
            // 
            this.deutschToolStripMenuItem.CheckOnClick = true;
            this.deutschToolStripMenuItem.Name = "deutschToolStripMenuItem";
            resources.ApplyResources(this.deutschToolStripMenuItem, "deutschToolStripMenuItem");
            this.deutschToolStripMenuItem.Click += new System.EventHandler(this.deutschToolStripMenuItem_Click);
            // 
            // toolStripDevice
            // 
            resources.ApplyResources(this.toolStripDevice, "toolStripDevice");
            this.toolStripDevice.Name = "toolStripDevice";
            this.toolStripDevice.Click += new System.EventHandler(this.DeviceMenuClick);
            // 
            // eventLogMaintenceToolStripMenuItem
            // 
            this.eventLogMaintenceToolStripMenuItem.Name = "eventLogMaintenceToolStripMenuItem";
            resources.ApplyResources(this.eventLogMaintenceToolStripMenuItem, "eventLogMaintenceToolStripMenuItem");
            this.eventLogMaintenceToolStripMenuItem.Click += new System.EventHandler(this.EventLog_Click);
            // 
            // firmwareUpdateToolStripMenuItem
            // 
            resources.ApplyResources(this.firmwareUpdateToolStripMenuItem, "firmwareUpdateToolStripMenuItem");
            this.firmwareUpdateToolStripMenuItem.Name = "firmwareUpdateToolStripMenuItem";
            this.firmwareUpdateToolStripMenuItem.Click += new System.EventHandler(this.OnFirmwareupdate);
            // 
            // advancedUserToolStripMenuItem
            // 
            this.advancedUserToolStripMenuItem.Name = "advancedUserToolStripMenuItem";
            resources.ApplyResources(this.advancedUserToolStripMenuItem, "advancedUserToolStripMenuItem");
            this.advancedUserToolStripMenuItem.Click += new System.EventHandler(this.advanceduser_clicked);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpTopicsToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Padding = new System.Windows.Forms.Padding(2);
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // helpTopicsToolStripMenuItem
            // 
            this.helpTopicsToolStripMenuItem.Name = "helpTopicsToolStripMenuItem";
            resources.ApplyResources(this.helpTopicsToolStripMenuItem, "helpTopicsToolStripMenuItem");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // menuStripMain
            // 
            resources.ApplyResources(this.menuStripMain, "menuStripMain");
            this.menuStripMain.GripMargin = new System.Windows.Forms.Padding(2);
            this.menuStripMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionToolStripMenuItem,
            this.setupToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "LedOFF.jpg");
            this.imageList.Images.SetKeyName(1, "LedON.jpg");
            this.imageList.Images.SetKeyName(2, "LedGreen.jpg");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // lbMenuItemSupplyVolatge
            // 
            resources.ApplyResources(this.lbMenuItemSupplyVolatge, "lbMenuItemSupplyVolatge");
            this.lbMenuItemSupplyVolatge.Name = "lbMenuItemSupplyVolatge";
            // 
            // lbMenuItemDateTime
            // 
            resources.ApplyResources(this.lbMenuItemDateTime, "lbMenuItemDateTime");
            this.lbMenuItemDateTime.Name = "lbMenuItemDateTime";
            // 
            // lbMenuItemSupplyVoltageValue
            // 
            this.lbMenuItemSupplyVoltageValue.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lbMenuItemSupplyVoltageValue, "lbMenuItemSupplyVoltageValue");
            this.lbMenuItemSupplyVoltageValue.ForeColor = System.Drawing.Color.Red;
            this.lbMenuItemSupplyVoltageValue.Name = "lbMenuItemSupplyVoltageValue";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lbMenuItemDateTimeValue);
            this.Controls.Add(this.lbMenuItemSupplyVoltageValue);
            this.Controls.Add(this.lbMenuItemDateTime);
            this.Controls.Add(this.lbMenuItemSupplyVolatge);
            this.Controls.Add(this.tabControlText);
            this.Controls.Add(this.menuStripMain);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStripMain;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainFormLoad);
            this.Shown += new System.EventHandler(this.MainFormShown);
            this.ResizeBegin += new System.EventHandler(this.OnResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.OnResizeEnd);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnFormMouseClick);
            this.tabControlText.ResumeLayout(false);
            this.tabPageBasicSettings.ResumeLayout(false);
            this.tabPageBasicSettings.PerformLayout();
            this.groupBoxCylinderParas.ResumeLayout(false);
            this.groupBoxSpeedMeter.ResumeLayout(false);
            this.groupBoxSpeedMeter.PerformLayout();
            this.groupBoxOffsetAngle.ResumeLayout(false);
            this.groupBoxOffsetAngle.PerformLayout();
            this.groupBoxOffseAngle.ResumeLayout(false);
            this.groupBoxOffseAngle.PerformLayout();
            this.groupBoxBasicSettings.ResumeLayout(false);
            this.groupBoxBasicSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFlywheelTeeth)).EndInit();
            this.groupBoxRs485BaudRate.ResumeLayout(false);
            this.groupBoxLatestCriticalEvent.ResumeLayout(false);
            this.groupBoxLatestCriticalEvent.PerformLayout();
            this.groupBoxAdvancedSettings.ResumeLayout(false);
            this.groupBoxAdvancedSettings.PerformLayout();
            this.groupBoxFiringMode.ResumeLayout(false);
            this.groupBoxFiringMode.PerformLayout();
            this.tabPageInterpolation.ResumeLayout(false);
            this.groupBoxInterTable2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurve2)).EndInit();
            this.groupBoxFiringAngle.ResumeLayout(false);
            this.groupBoxFiringAngle.PerformLayout();
            this.groupBoxGraph.ResumeLayout(false);
            this.groupBoxGraph.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartInterpolation)).EndInit();
            this.groupBoxInterTable1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurve1)).EndInit();
            this.tabPageCoilGraphs.ResumeLayout(false);
            this.tabPageCoilGraphs.PerformLayout();
            this.tabPageMisfiring.ResumeLayout(false);
            this.tabPageMisfiring.PerformLayout();
            this.groupBoxMisfiringCounters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMisFiringCounters)).EndInit();
            this.groupBoxCriteria.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMisFiringCriteria)).EndInit();
            this.MisfireConfig.ResumeLayout(false);
            this.grpThreshold.ResumeLayout(false);
            this.grpThreshold.PerformLayout();
            this.grpMisfiringconfig.ResumeLayout(false);
            this.tabPageMaintenance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMaintenance)).EndInit();
            this.tabPageEventlog.ResumeLayout(false);
            this.tabPageEventlog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewEventRecord)).EndInit();
            this.contextMenuStripEvent.ResumeLayout(false);
            this.FirmwareParam.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nDevID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nBatchID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nAutoIncrementInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nUSBRetryCounter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgFirmware1)).EndInit();
            this.FiringConditionsMenuStrip.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.RightClickMenuStrip.ResumeLayout(false);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Timer timeOutInfoDisplay;
        private System.Windows.Forms.TabControl tabControlText;
        private System.Windows.Forms.TabPage tabPageBasicSettings;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.GroupBox groupBoxCylinderParas;
        private System.Windows.Forms.Label lbMisfiringIndicator;
        private System.Windows.Forms.Label lbCurrdeviation;
        private System.Windows.Forms.Label lbCurrLmt;
        private System.Windows.Forms.Label labelActualDwellTime;
        private System.Windows.Forms.Label labelCoilPeakCurrent;
        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.Label labelCamResetAngle;
        private System.Windows.Forms.GroupBox groupBoxSpeedMeter;
        private PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget IndicatorWidgetAngle;
        private PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget IndicatorWidgetSpeed;
        private System.Windows.Forms.GroupBox groupBoxOffsetAngle;
        private System.Windows.Forms.Label labelVAngleUnit;
        private System.Windows.Forms.Label labelOffsetUnit;
        private System.Windows.Forms.GroupBox groupBoxOffseAngle;
        private System.Windows.Forms.Label labelObsevedUnit;
        private System.Windows.Forms.Button buttonCorrectOffsetAngle;
        private System.Windows.Forms.Label labelObservedAngle;
        private System.Windows.Forms.TextBox textBoxFiringAngle;
        private System.Windows.Forms.TextBox textBoxVAngle;
        private System.Windows.Forms.Label labelVAngle;
        private System.Windows.Forms.TextBox textBoxOffsetAngle;
        private System.Windows.Forms.Label labelOffsetAngle;
        private System.Windows.Forms.GroupBox groupBoxBasicSettings;
        private System.Windows.Forms.ComboBox comboBoxManufacturerType;
        private System.Windows.Forms.ComboBox comboBoxManufacturer;
        private System.Windows.Forms.Label labelManufactureAndType;
        private System.Windows.Forms.Label lbAgglezero1;
        private System.Windows.Forms.ComboBox cbResetMarker;
        private System.Windows.Forms.Label txtProximityOfResetToCrankTooth;
        private System.Windows.Forms.Label lbProximityOfResetToCrankToothUnit;
        private System.Windows.Forms.Label lbProximityOfResetToCrankTooth;
        private System.Windows.Forms.Label lbzeo1;
        private System.Windows.Forms.TextBox txtAngleZero;
        private System.Windows.Forms.TextBox txtNoofTriggers;
        private System.Windows.Forms.Button btnChannelDwellTime;
        private System.Windows.Forms.Label lbReserMarker1;
        private System.Windows.Forms.Label lbReserMarker;
        private System.Windows.Forms.ComboBox cbSensorTypeB;
        private System.Windows.Forms.Label lbPickupB;
        private System.Windows.Forms.ComboBox cbSensorType;
        private System.Windows.Forms.Label lbPickupA;
        private System.Windows.Forms.Label labelResetTooth;
        private System.Windows.Forms.NumericUpDown numericUpDownFlywheelTeeth;
        private System.Windows.Forms.Label labelDwellTimeUnit;
        private System.Windows.Forms.TextBox textBoxDwellTime;
        private System.Windows.Forms.ComboBox comboBoxResetTooth;
        private System.Windows.Forms.ComboBox comboBoxPickups;
        private System.Windows.Forms.ComboBox comboBoxWorkingMode;
        private System.Windows.Forms.Label labelDwellTime;
        private System.Windows.Forms.Label labelPickUp;
        private System.Windows.Forms.Label labelWorkingMode;
        private System.Windows.Forms.Label labelCylinders;
        private System.Windows.Forms.ComboBox comboBoxCylinders;
        private System.Windows.Forms.Label lbNoofTriggers;
        private System.Windows.Forms.GroupBox groupBoxRs485BaudRate;
        private System.Windows.Forms.ComboBox comboBoxRs485BaudRate;
        private System.Windows.Forms.Label labelRs485BaudRate;
        private System.Windows.Forms.CheckBox checkBoxAutoDwellTimeEnabled;
        private System.Windows.Forms.GroupBox groupBoxLatestCriticalEvent;
        private System.Windows.Forms.TextBox textBoxLatestCriticalEvent;
        private System.Windows.Forms.GroupBox groupBoxAdvancedSettings;
        private System.Windows.Forms.Button btOutputflags;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtCurrentDeviationThres;
        private System.Windows.Forms.Label lbdeviation;
        private System.Windows.Forms.Label labelMaxCoilCurrent;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox textBoxSpeedLimit;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label labelMaxCurrentUnit;
        private System.Windows.Forms.TextBox textBoxMaxCoilCurrent;
        private System.Windows.Forms.GroupBox groupBoxFiringMode;
        private System.Windows.Forms.ComboBox comboBoxLanguage;
        private System.Windows.Forms.Label labelPercent;
        private System.Windows.Forms.Label labelHz;
        private System.Windows.Forms.TextBox textBoxDutyCycle;
        private System.Windows.Forms.Label labelDutyCycle;
        private System.Windows.Forms.TextBox textBoxFrequency;
        private System.Windows.Forms.Label labelFrequency;
        private System.Windows.Forms.CheckBox checkBoxPWMEnabled;
        private System.Windows.Forms.TabPage tabPageInterpolation;
        private System.Windows.Forms.GroupBox groupBoxInterTable2;
        private System.Windows.Forms.DataGridView dataGridViewCurve2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.GroupBox groupBoxFiringAngle;
        private System.Windows.Forms.Button btnAdjTDC;
        private System.Windows.Forms.Label lbSlaveTDC;
        private System.Windows.Forms.Label lbSlaveOffset;
        private System.Windows.Forms.Label lbSlaveChNo;
        private System.Windows.Forms.Label lbslave;
        private System.Windows.Forms.Label lbMaster;
        private System.Windows.Forms.Label lbOffsetAngle;
        private System.Windows.Forms.Label lbFiringorder;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.GroupBox groupBoxGraph;
        private System.Windows.Forms.Label lbSlaveIndication;
        private System.Windows.Forms.Label labelFiringAngle;
        private System.Windows.Forms.Label labelSpeed;
        private System.Windows.Forms.Label labelAnalogInput;
        private System.Windows.Forms.ComboBox comboBoxAngleMode;
        private System.Windows.Forms.Label lblAnalogInput;
        private System.Windows.Forms.DataVisualization.Charting.Chart chartInterpolation;
        private System.Windows.Forms.CheckBox checkBoxFiringAngleInputEnabled;
        private System.Windows.Forms.Label lblFiringAngleValue;
        private System.Windows.Forms.Label lblSpeedValue;
        private System.Windows.Forms.GroupBox groupBoxInterTable1;
        private System.Windows.Forms.DataGridView dataGridViewCurve1;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn DgvTextBoxColumn6;
        private System.Windows.Forms.TabPage tabPageCoilGraphs;
        private System.Windows.Forms.Button buttonSetDwellTime;
        private System.Windows.Forms.ComboBox comboBoxChartSelection;
        private System.Windows.Forms.TextBox textBoxMaxCoilCurrent2;
        private System.Windows.Forms.Label labelMaxCoilCurrent2;
        private System.Windows.Forms.TextBox textBoxCoilVoltPeriod;
        private System.Windows.Forms.Label labelVoltagePeriod;
        private System.Windows.Forms.Label labelMeasurePeriodUnit;
        private System.Windows.Forms.TabPage tabPageMisfiring;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxMisFiringDetectionTime;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxMisFiringCountLimit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBoxMisfiringCounters;
        private System.Windows.Forms.DataGridView dgvMisFiringCounters;
        private System.Windows.Forms.DataGridViewTextBoxColumn Channel;
        private System.Windows.Forms.DataGridViewButtonColumn Reset;
        private System.Windows.Forms.GroupBox groupBoxCriteria;
        private System.Windows.Forms.DataGridView dgvMisFiringCriteria;
        private System.Windows.Forms.DataGridViewTextBoxColumn DataSet;
        private System.Windows.Forms.DataGridViewTextBoxColumn Time;
        private System.Windows.Forms.DataGridViewTextBoxColumn Voltage;
        private System.Windows.Forms.DataGridViewTextBoxColumn Relation;
        private System.Windows.Forms.TabPage MisfireConfig;
        private System.Windows.Forms.Button btndwelltimes;
        private System.Windows.Forms.GroupBox grpThreshold;
        private System.Windows.Forms.TextBox txtVolCurveLenThres;
        private System.Windows.Forms.Label lbVoltagethreshold;
        private System.Windows.Forms.Label lb1Sec;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.RichTextBox richTextBoxCurveLen;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btResetMisfiringCounter;
        private System.Windows.Forms.GroupBox grpMisfiringconfig;
        private System.Windows.Forms.Label lbMisFiringCounter;
        private System.Windows.Forms.Label lbVoltageCurvelength;
        private System.Windows.Forms.Label lbChannel;
        private System.Windows.Forms.TabPage tabPageMaintenance;
        private System.Windows.Forms.Button buttonDeleteLast;
        private System.Windows.Forms.DataGridView dgvMaintenance;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecordId;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaintenanceType;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaintenanceDate;
        private System.Windows.Forms.Button buttonPlugReplacement;
        private System.Windows.Forms.Button buttonPlugAdjustment;
        private System.Windows.Forms.TabPage tabPageEventlog;
        private System.Windows.Forms.Button btnlogSave;
        private System.Windows.Forms.ComboBox cbDays;
        private System.Windows.Forms.Label lbtext;
        private System.Windows.Forms.Button btnlogParameterView;
        private System.Windows.Forms.Label lbLogStatus;
        private System.Windows.Forms.ComboBox comboBoxRecordsPerPage;
        private System.Windows.Forms.Button buttonSetLogParas;
        private System.Windows.Forms.Button buttonNextPage;
        private System.Windows.Forms.Button buttonPreviousPage;
        private System.Windows.Forms.DataGridView dataGridViewEventRecord;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripEvent;
        private System.Windows.Forms.ToolStripMenuItem configureEventLogToolStripMenuItem;
        private System.Windows.Forms.TabPage FirmwareParam;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnLoadParaTable;
        private System.Windows.Forms.Button btnSaveParaTable;
        private System.Windows.Forms.NumericUpDown nDevID;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.NumericUpDown nBatchID;
        private System.Windows.Forms.Label lbBatch;
        private System.Windows.Forms.CheckBox chdebuglog;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.NumericUpDown nAutoIncrementInterval;
        private System.Windows.Forms.Button bUSBCounterReset;
        private System.Windows.Forms.NumericUpDown nUSBRetryCounter;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn FunctionCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn dataGridViewValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SignedValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn WritetoFile;
        private DataGridViewNumericUpDownElements.DataGridViewNumericUpDownColumn AutoIncrementStep;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label lbMenuItemDateTimeValue;
        private System.Windows.Forms.ToolTip toolTipInterpolation;
        private System.Windows.Forms.ContextMenuStrip FiringConditionsMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuTitle;
        private System.Windows.Forms.ToolStripMenuItem IgnitionEnabled;
        private System.Windows.Forms.ToolStripMenuItem CanCommunication;
        private System.Windows.Forms.ToolStripMenuItem OtherCANnodeInfo;
        private System.Windows.Forms.ToolStripMenuItem Overspeed;
        private System.Windows.Forms.ToolStripMenuItem Emergencystop;
        private System.Windows.Forms.ToolStripMenuItem Speed;
        private System.Windows.Forms.ToolStripMenuItem Pickupsignalregular;
        private System.Windows.Forms.ToolStripMenuItem Camsignalinsync;
        private System.Windows.Forms.ToolStripMenuItem CrankCamsignalsinsync;
        private System.Windows.Forms.ToolStripMenuItem Cranksignalinsync;
        private System.Windows.Forms.ToolStripMenuItem EndMenu;
        private System.Windows.Forms.ToolStripDropDownButton ToolStripDropdownFiringConditions;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelVersion;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelVersionValue;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelPort;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelPortInfo;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelOverSpeed;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusOverSpeed;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCanBus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCanNoInfo;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelModbus;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelModbusInfo;
        private System.Windows.Forms.ContextMenuStrip RightClickMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem ReadOnlyStrip;
        private System.Windows.Forms.ToolStripMenuItem ReadandWriteStrip;
        private System.Windows.Forms.ToolTip toolTipFromCode;
        private System.Windows.Forms.Timer timerClearControlsDisconnected;
        private System.Windows.Forms.ToolStripMenuItem connectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quickConnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem Rs485SetupMenuiItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem synchronizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveConfigSettingsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem loadConfigurationSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deutschToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripDevice;
        private System.Windows.Forms.ToolStripMenuItem eventLogMaintenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firmwareUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem advancedUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpTopicsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.Label lbMenuItemSupplyVolatge;
        private System.Windows.Forms.Label lbMenuItemDateTime;
        private System.Windows.Forms.Label lbMenuItemSupplyVoltageValue;
    }
}
