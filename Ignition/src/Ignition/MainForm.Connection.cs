/*
 * Connects the main form to the ignition device and mirrors device data in its controls. Handlers
 * called from the communication side re-post themselves to the UI thread with BeginInvoke, then
 * fill the per-cylinder labels, the misfiring grid, the dwell time dialog and the RS485 baud rate
 * box. Edits aimed at the device are queued into UpdatedItems.WrittenItems under
 * UpdatedItems.LockerWritten, not sent from here. Connecting goes through OpenPortDefault on the
 * CommPort singleton, and both the Disconnect menu item and the timeout handler lead into
 * ResetControlsForDisconnect, which clears values, closes dialogs and resets log state.
 * InitializeCoilsControls and InitializeMisFiringConfigControls fill eight-slot arrays that the
 * handlers and the reset index directly, so they must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Media;
using System.IO.Ports;
using System.Collections.Concurrent;
using System.Management;
using USBClassLibrary;
using Bulb;
using log4net;
namespace Ignition
{
    public partial class MainForm : Form
    {       
        // Row pitch of the per-cylinder controls
        private const int LabelCoilsVerticalDistance = 32;
        /// <summary>
        /// Height of each per-cylinder label. With a pitch of 32 it leaves a 6-pixel gap between
        /// rows. Row i starts at y = 45 + 32 * i in the coil group, so the eighth row (i = 7)
        /// starts at 269.
        /// </summary>
        private const int FiringAngleControlHight = 26;

        // Per-cylinder controls built by InitializeCoilsControls and
        // InitializeMisFiringConfigControls, 8 each
        private Label[] labelCylinder;
        private Label[] lblCoilCurrentValue;
        private Label[] lblDwellTimeValue;
        private Label[] lblBurnTimeValue;
        private Label[] lbCylinderNumber;
        private Label[] lblVoltageCurveLengthValues;
        private Label[] lbMisfirngCounterValues;
        /// <summary>
        /// Cylinder n sits at index n - 1. ResetControlsForDisconnect walks all eight slots of the
        /// value labels and LED arrays whatever the cylinder count, so each of those slots must
        /// hold a control by then.
        /// </summary>
        private LedBulb[] lblCoilCurrentIndicator;
        private LedBulb[] lblCoilCurrentDeviation;
        private LedBulb[] lblCoilMisfiring;
        /// <summary>
        /// A single label, not one per cylinder. InitializeMisFiringConfigControls places it below
        /// the misfiring group, and it is emptied on disconnect.
        /// </summary>
        private Label lbOnesecondminValue;

        // Actual dwell time per cylinder as read, in hundredths
        private ushort[] _actualDwellTime = new ushort[8];
        /// <summary>
        /// This thread handle is checked only on exit. If the thread is still alive,
        /// exitToolStripMenuItem_Click aborts it and drops the reference.
        /// </summary>
        private System.Threading.Thread _updateEventlog;
        /// <summary>
        /// True while the baud rate box has focus. Its Enter handler sets it, its Leave handler
        /// clears it, and OnRs485BaudRateChanged reads it to skip device readbacks.
        /// </summary>
        private bool _comboBoxRs485BaudRateChangable = false;

        /// <summary>
        /// Shows the burn time of all eight cylinders, so dataArray needs at least eight entries.
        /// The raw value 0xFFFF (65535) is shown as "-" instead of a number. Any other value goes
        /// through convertDigitsToDouble with 2 as the second argument, the same call the dwell
        /// time handlers use.
        /// </summary>
        public void OnCyliderBurnTimeChanged(ushort[] dataArray)
        {
            if (InvokeRequired)
            {
                // From a background thread this only queues a second call on the UI thread and
                // returns. The else branch runs in that second call, where InvokeRequired is
                // false, so the labels are written on the UI thread.
                BeginInvoke(new UShortArrayDelegate(OnCyliderBurnTimeChanged), new object[] { dataArray });
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    lblBurnTimeValue[i].Text = (0xFFFF == dataArray[i]) ? "-" :  convertDigitsToDouble(dataArray[i],2);
                }
            }
        }      
        /// <summary>
        /// Keeps the eight raw dwell times in _actualDwellTime and shows them formatted. There is
        /// no 0xFFFF check here, so 65535 is formatted like any other value.
        /// </summary>
        public void OnGraphCylinderActualDwellTimeChanged(ushort[] dataArray)
        {

            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnGraphCylinderActualDwellTimeChanged), new object[] { dataArray });
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    _actualDwellTime[i] = dataArray[i];
                    lblDwellTimeValue[i].Text = convertDigitsToDouble(dataArray[i],2);
                }
            }
        }
        /// <summary>
        /// Feeds the separate dwell time dialog instead of the main window labels. The eight values
        /// are formatted the same way and passed as strings to formDwellTime.UpdateDwellTimes.
        /// </summary>
        public void OnCylinderActualDwellTimeChanged(ushort[] dataArray)
        {
            
            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnCylinderActualDwellTimeChanged), new object[] { dataArray });
                
            }
            else
            {   if (!_dwellTimeFormOpened)
                {
                    // Values that arrive while the dialog is closed are dropped; formDwellTime is
                    // called only while _dwellTimeFormOpened is true.
                    return;
                }
                string[] data=new string[8];

                for (int i = 0; i < 8; i++)
                {
                    
                    data[i] = convertDigitsToDouble(dataArray[i],2);
                }
                formDwellTime.UpdateDwellTimes(data);
            }
        } 
        /// <summary>
        /// Makes dgvMisFiringCounters hold exactly _selectedCylinders rows, each with the 1-based
        /// cylinder number in column 0 and its counter in column 1. When the counts match, only the
        /// cells are rewritten. Extra rows are trimmed after the rewrite, and missing rows are
        /// appended after the existing ones are rewritten. dataArray must hold at least
        /// _selectedCylinders entries.
        /// </summary>
        public void OnMisfiringCounterChanged(ushort[] dataArray)
        {
           
            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnMisfiringCounterChanged), new object[] { dataArray });

            }
            else
            {
                // The count is read once. The trim and append loops below use this snapshot, not
                // the live count.
                int rowCount = dgvMisFiringCounters.Rows.Count;
                if (rowCount == _selectedCylinders)
                {
                    for (int row = 0; row < _selectedCylinders; row++)
                    {
                        dgvMisFiringCounters.Rows[row].Cells[0].Value = (row + 1).ToString();
                        dgvMisFiringCounters.Rows[row].Cells[1].Value = dataArray[row].ToString();
                    }
                }
                else if (rowCount > _selectedCylinders)
                {
                    for (int row = 0; row < _selectedCylinders; row++)
                    {
                        dgvMisFiringCounters.Rows[row].Cells[0].Value = (row + 1).ToString();
                        dgvMisFiringCounters.Rows[row].Cells[1].Value = dataArray[row].ToString();
                    }
                    // This always removes the row at index _selectedCylinders. The rows after it
                    // shift down each time, so it runs rowCount - _selectedCylinders times. For
                    // example, with 8 rows and 4 cylinders, row 4 is removed four times.
                    for (int i = _selectedCylinders; i < rowCount; i++)
                    {
                        dgvMisFiringCounters.Rows.Remove(dgvMisFiringCounters.Rows[_selectedCylinders]);
                    }
                }
                else
                {
                    // Fewer rows than cylinders: the existing rows are rewritten first, then the
                    // rest are added. With 2 rows and 6 cylinders, rows 0 and 1 are rewritten and
                    // four rows are added.
                    for (int row = 0; row < rowCount; row++)
                    {
                        dgvMisFiringCounters.Rows[row].Cells[0].Value = (row + 1).ToString();
                        dgvMisFiringCounters.Rows[row].Cells[1].Value = dataArray[row].ToString();
                    }
                    for (int i = 0; i < (_selectedCylinders - rowCount); i++)
                    {
                        // Numbering continues after the existing rows. With rowCount 2 and i = 0,
                        // this adds the row ("3", dataArray[2]).
                        string[] row = new string[] { (i + rowCount + 1).ToString(), dataArray[i + rowCount].ToString() };
                        dgvMisFiringCounters.Rows.Add(row);
                    }
                }
            }
        }    
        /// <summary>
        /// Focus entering the box marks a user edit in progress.
        /// </summary>
        private void comboBoxRs485BaudRate_Enter(object sender, EventArgs e)
        {
            _comboBoxRs485BaudRateChangable = true;
        }

        /// <summary>
        /// Focus leaving the box ends the edit, so device readbacks can set the box again.
        /// </summary>
        private void comboBoxRs485BaudRate_Leave(object sender, EventArgs e)
        {
            _comboBoxRs485BaudRateChangable = false;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only on a user's choice in the list, not when
        /// SelectedIndex is set in code, so readbacks in OnRs485BaudRateChanged do not queue
        /// writes. The write to register 41011 is queued, not sent, under the same lock that every
        /// enqueue in this file takes.
        /// </summary>
        private void comboBoxRs485BaudRate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The register takes the index into the baud rate list, as RS485Setup writes it.
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)41011, (ushort)comboBoxRs485BaudRate.SelectedIndex, 67));
            }
            // Clearing ActiveControl takes focus off the box. That raises its Leave event and
            // resets _comboBoxRs485BaudRateChangable, so the next readback from the device can
            // show the value.
            this.ActiveControl = null;
        }

        /// <summary>
        /// status arrives from the device as text. From a background thread the method re-posts
        /// itself and returns, so the checks below run only on the UI thread.
        /// </summary>
        public void OnRs485BaudRateChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnRs485BaudRateChanged), new object[] { status });
                return;
            }
            // the user is choosing a rate, don't overwrite it
            if (_comboBoxRs485BaudRateChangable)
            {
                return;
            }
            // The register holds the index into the baud rate list; any other value clears the box.
            int index;
            // For example, with six items "3" selects the fourth entry, while "6", "-1" or "" fail
            // the checks and clear the selection.
            if (int.TryParse(status, out index) && index >= 0 && index < comboBoxRs485BaudRate.Items.Count)
            {
                comboBoxRs485BaudRate.SelectedIndex = index;
            }
            else
            {
                comboBoxRs485BaudRate.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// The slave id and the PLC flag have no control on the main window; the RS485 Setup
        /// dialog shows them through its own handlers while it is open.
        /// </summary>
        public void OnRs485SlaveIDChanged(string status)
        {
        }

        public void OnRs485PLCFlagchanged(string status)
        {
        }
      
        /// <summary>
        /// Runs when the communication side reaches its timeout limit. It sets
        /// CommPort.nfirmwareVer to -1 for the duration of ResetControlsForDisconnect, which ends
        /// by setting it to 0 after clearing the controls and closing dialogs. It then passes a
        /// window title to Program.NativeMethods.BringWindowToFront.
        /// </summary>
        private void OnTimeOutErrorLimitReached(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnTimeOutErrorLimitReached), new object[] { status });
            }
            else
            {
                CommPort.nfirmwareVer = -1;
                ResetControlsForDisconnect();
                Program.NativeMethods.BringWindowToFront("Device Communication Error");
            }
        }

         /// <summary>
         /// Disables the device setting inputs and hides the second sensor type selector with its
         /// label. Unlike InitializeControlsForDisconnect, it clears no values and touches no
         /// menus.
         /// </summary>
         private void InitializeStatusOfControls()
        {
            comboBoxCylinders.Enabled = false;
            comboBoxWorkingMode.Enabled = false;
            comboBoxPickups.Enabled = false;
            comboBoxResetTooth.Enabled = false;
            comboBoxRs485BaudRate.Enabled = false;
            cbSensorType.Enabled = false;
            cbSensorTypeB.Visible = false;
            lbPickupB.Visible = false;
            comboBoxAngleMode.Enabled = false;

            textBoxFrequency.Enabled = false;
            textBoxDutyCycle.Enabled = false;
            textBoxCoilVoltPeriod.Enabled = false;
            textBoxMaxCoilCurrent2.Enabled = false;
            comboBoxChartSelection.Enabled = false;
            textBoxCoilVoltPeriod.Enabled = false;
            buttonSetDwellTime.Enabled = false;
            textBoxDwellTime.Enabled = false;
            textBoxFiringAngle.Enabled = false;
            textBoxMaxCoilCurrent.Enabled = false;
            textBoxOffsetAngle.Enabled = false;
            textBoxVAngle.Enabled = false;
            checkBoxPWMEnabled.Enabled = false;
            checkBoxAutoDwellTimeEnabled.Enabled = false;
            checkBoxFiringAngleInputEnabled.Enabled = false;
            textBoxSpeedLimit.Enabled = false;
            txtVolCurveLenThres.Enabled = false;
            txtCurrentDeviationThres.Enabled = false;
            btResetMisfiringCounter.Enabled = false;
            cbResetMarker.Enabled = false;
            nBatchID.Enabled = false;
            nDevID.Enabled = false;
        }
         /// <summary>
         /// Enables the setting controls, menus and buttons used while connected. The cylinder,
         /// manufacturer, working mode, pickup and reset tooth boxes stay disabled here.
         /// InitializeControlsForAdmin is the method that enables the cylinder, working mode,
         /// pickup and reset tooth boxes.
         /// </summary>
         private void InitializeControls()
         {
             
             textBoxCoilVoltPeriod.Enabled = true;
             textBoxMaxCoilCurrent2.Enabled = true;
             textBoxMaxCoilCurrent.Enabled = true;
             comboBoxChartSelection.Enabled = true;
             textBoxCoilVoltPeriod.Enabled = true;
             buttonSetDwellTime.Enabled = true;
             textBoxDwellTime.Enabled = true;
             textBoxFiringAngle.Enabled = true;
             textBoxOffsetAngle.Enabled = true;
             // textBoxVAngle is enabled only when _previousManufacturerTypeValue is 1 or the
             // firmware version is at most 10000; otherwise its Enabled state is left as it was.
             // If this runs while nfirmwareVer is still 0 after a reset, the test passes. With
             // version 10001 and type 0, the box is left alone.
             if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000)
             {
                 textBoxVAngle.Enabled = true;
             }
             textBoxSpeedLimit.Enabled = true;
             comboBoxRs485BaudRate.Enabled = true;

             comboBoxCylinders.Enabled = false;
             comboBoxManufacturerType.Enabled = false; 
             comboBoxManufacturer.Enabled = false;
             comboBoxWorkingMode.Enabled = false;
             comboBoxPickups.Enabled = false;
             comboBoxResetTooth.Enabled = false;
             comboBoxAngleMode.Enabled = true;
             checkBoxPWMEnabled.Enabled = true;
             checkBoxAutoDwellTimeEnabled.Enabled = true;
             checkBoxFiringAngleInputEnabled.Enabled = true;
             // The interpolation series is switched on only when chartInterpolation is set.
             if (chartInterpolation != null)
             {
                 chartInterpolation.Series["Resulting Interpolation"].Enabled = true;
             }
             saveConfigSettingsToolStripMenuItem1.Enabled = true;
             loadConfigurationSettingsToolStripMenuItem.Enabled = true;
             synchronizeToolStripMenuItem.Enabled = true;
             contextMenuStripEvent.Items[0].Enabled = true;
             buttonSetLogParas.Enabled = true;
             btnlogParameterView.Enabled = true;
             cbDays.Enabled = true;
             txtVolCurveLenThres.Enabled = true;
             txtCurrentDeviationThres.Enabled = true;
             btResetMisfiringCounter.Enabled = true;
             cbResetMarker.Enabled = true;
             toolStripDevice.Enabled = true;
             nBatchID.Enabled = true;
             nDevID.Enabled = true;
             buttonPlugAdjustment.Enabled = true;
             buttonPlugReplacement.Enabled = true;
             btnChannelDwellTime.Enabled = true;
             ToolStripDropdownFiringConditions.Enabled = true;
             btOutputflags.Enabled = true;
             btndwelltimes.Enabled = true;
             // This block runs only while the port is open. The event grid gets cyan alternating
             // rows, and if EventLogRecordPointer is positive the log status shows a yellow
             // checking message. ResetControlsForDisconnect turns these back to LightSteelBlue and
             // gray.
             if (CommPort.Instance.IsOpen)
             {
                 dataGridViewEventRecord.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.Cyan;
                 if (UpdatedItems.EventLogRecordPointer > 0)
                 {
                     lbLogStatus.Visible = true;
                     lbLogStatus.Text = "Checking for new events....";
                     lbLogStatus.BackColor = System.Drawing.Color.Yellow;
                 }          
             }
         }      
        /// <summary>
        /// Disables the inputs and configuration menus and marks the event log table as not ready.
        /// It then calls ResetControlsForDisconnect to empty the values and reset log state.
        /// disconnectToolStripMenuItem_Click calls it after closing the port.
        /// </summary>
        public void InitializeControlsForDisconnect()
        {
            // Spring makes the port status label take up the spare width of the status strip.
            toolStripStatusLabelPortInfo.Spring = true;
            toolStripStatusLabelPortInfo.AutoSize = true;
            textBoxCoilVoltPeriod.Enabled = false;
            textBoxMaxCoilCurrent2.Enabled = false;
            textBoxDwellTime.Enabled = false;
            comboBoxChartSelection.Enabled = false;
            textBoxCoilVoltPeriod.Enabled = false;
            buttonSetDwellTime.Enabled = false;
            textBoxDutyCycle.Enabled = false;
            textBoxFiringAngle.Enabled = false;
            textBoxFrequency.Enabled = false;
            textBoxMaxCoilCurrent.Enabled = false;
            textBoxOffsetAngle.Enabled = false;
            textBoxVAngle.Enabled = false;
            comboBoxRs485BaudRate.Enabled = false;
            comboBoxCylinders.Enabled = false;
            comboBoxManufacturer.Enabled = false;
            comboBoxManufacturerType.Enabled = false;
            comboBoxPickups.Enabled = false;
            cbSensorType.Enabled = false;
            cbSensorTypeB.Enabled = false;
            comboBoxResetTooth.Enabled = false;
            comboBoxWorkingMode.Enabled = false;
            checkBoxPWMEnabled.Enabled = false;
            checkBoxAutoDwellTimeEnabled.Enabled = false;
            checkBoxFiringAngleInputEnabled.Enabled = false;
            comboBoxAngleMode.Enabled = false;
            saveConfigSettingsToolStripMenuItem1.Enabled = false;
            loadConfigurationSettingsToolStripMenuItem.Enabled = false;
            synchronizeToolStripMenuItem.Enabled = false;
            textBoxSpeedLimit.Enabled = false;
            contextMenuStripEvent.Items[0].Enabled = false;
            buttonSetLogParas.Enabled = false;
            // Taking CommPort.LockLogdatabase means the flag changes only while no other holder of
            // that lock is inside it.
            lock (CommPort.LockLogdatabase)
            {
                
                CommPort.DatabaseTableReady = false;
            }
           // eventlog database is not disposed because to avoid exception when UpdateEventLogDataGriedView() funtion is in process while database.dispose is run.
            ResetControlsForDisconnect();
        }
        /// <summary>
        /// Enables the full set of setting controls, including the frequency, duty cycle, V angle
        /// and sensor type inputs and the cylinder, pickup, reset tooth and working mode boxes. It
        /// leaves the menus, log buttons and manufacturer boxes alone, and it hides the second
        /// sensor selector again.
        /// </summary>
        private void InitializeControlsForAdmin()
        {
            textBoxCoilVoltPeriod.Enabled = true;
            textBoxMaxCoilCurrent2.Enabled = true;
            textBoxDwellTime.Enabled = true;
            comboBoxChartSelection.Enabled = true;
            textBoxCoilVoltPeriod.Enabled = true;
            buttonSetDwellTime.Enabled = true;
            textBoxDutyCycle.Enabled = true;
            textBoxFiringAngle.Enabled = true;
            textBoxFrequency.Enabled = true;
            textBoxMaxCoilCurrent.Enabled = true;
            textBoxOffsetAngle.Enabled = true;
            textBoxVAngle.Enabled = true;
            comboBoxRs485BaudRate.Enabled = true;
            comboBoxCylinders.Enabled = true;
            comboBoxPickups.Enabled = true;
            cbSensorType.Enabled = true;
            cbSensorTypeB.Visible = false;
            lbPickupB.Visible = false;
            comboBoxResetTooth.Enabled = true;
            comboBoxWorkingMode.Enabled = true;
            checkBoxPWMEnabled.Enabled = true;
            checkBoxAutoDwellTimeEnabled.Enabled = true;
            checkBoxFiringAngleInputEnabled.Enabled = true;
            comboBoxAngleMode.Enabled = true;
            textBoxSpeedLimit.Enabled = true;
            cbResetMarker.Enabled = true;
        }
         /// <summary>
         /// Returns the form to its unconnected state. It closes dialogs and owned forms, zeroes
         /// the gauges, empties the value fields and selections, and clears the chart series and
         /// curve grids. It also empties the maintenance log and resets the log pointers and flags
         /// on CommPort and UpdatedItems. Both InitializeControlsForDisconnect and the timeout
         /// handler call it.
         /// </summary>
         private void ResetControlsForDisconnect()
        {
             // Each call passes a dialog caption to Program.NativeMethods.CloseWindow. The firing
             // conditions menu is closed directly if it is visible.
             Program.NativeMethods.CloseWindow("Synchronize Device Time");
             Program.NativeMethods.CloseWindow("RS485 Setup");
             Program.NativeMethods.CloseWindow("Alarm Output");
             Program.NativeMethods.CloseWindow("Set Individual Dwell Time");
             Program.NativeMethods.CloseWindow("Select Events & Parameters to View");
             Program.NativeMethods.CloseWindow("Select Events & Parameters to Log");
             if (FiringConditionsMenuStrip.Visible)
             {
                 FiringConditionsMenuStrip.Close();
             }
            // After a reset, the over-speed status shows image 0 of imageList.
            toolStripStatusOverSpeed.Image = imageList.Images[0];

            // Each widget is pointed at a named slider before its value and text are reset. The
            // angle widget is set up this way for two sliders in turn.
            IndicatorWidgetSpeed.SliderName = "Slider1";
            IndicatorWidgetSpeed.Value = 0;
            IndicatorWidgetSpeed.Text = "";
            IndicatorWidgetAngle.SliderName = "Slider2";
            IndicatorWidgetAngle.Value = 0;
            IndicatorWidgetAngle.Text = "";
            IndicatorWidgetAngle.SliderName = "Slider4";
            IndicatorWidgetAngle.Value = 0;
            IndicatorWidgetAngle.Text = "";
            
                 // The loop covers all eight slots regardless of _selectedCylinders, so the
                 // controls of unused cylinders are cleared too.
                 for (int i = 0; i < 8; i++)
                 {                     
                    lblCoilCurrentValue[i].Text = "";
                    lblDwellTimeValue[i].Text = "";
                    lblCoilCurrentIndicator[i].On = false;
                    lblCoilCurrentDeviation[i].On = false;
                    lblCoilMisfiring[i].On = false;
                    lbMisfirngCounterValues[i].Text = "";
                    lblVoltageCurveLengthValues[i].Text = "";
                 }
                
                lbMenuItemSupplyVoltageValue.Text = "";
                textBoxCoilVoltPeriod.Text = "";
                textBoxDutyCycle.Text = "";
                textBoxDwellTime.Text = "";
                textBoxFiringAngle.Text = "";
                textBoxFrequency.Text = "";
                textBoxMaxCoilCurrent.Text = "";
                textBoxOffsetAngle.Text = "";
                textBoxVAngle.Text = "";
                toolStripStatusLabelVersionValue.Text = "";
                comboBoxRs485BaudRate.SelectedIndex = -1;
                textBoxSpeedLimit.Text = "";
                txtNoofTriggers.Text = "";
                txtAngleZero.Text = "";
                txtProximityOfResetToCrankTooth.Text = "";
                comboBoxCylinders.SelectedIndex = -1;
                comboBoxPickups.SelectedIndex = -1;
                comboBoxResetTooth.SelectedIndex = -1;
                comboBoxWorkingMode.SelectedIndex = -1;
                cbSensorType.SelectedIndex = -1;
                comboBoxManufacturer.SelectedIndex = -1; 
                comboBoxManufacturerType.SelectedIndex = -1;
                cbSensorTypeB.SelectedIndex = -1;
                toolStripStatusLabelModbusInfo.Text = "";
                toolStripStatusLabelCanNoInfo.Text = "";
                chartInterpolation.Invalidate();
                lblAnalogInput.Text = "";
                lblSpeedValue.Text = "";
                lblFiringAngleValue.Text = "";
                chartInterpolation.Series["Curve 1"].Enabled = false;
                chartInterpolation.Series["Curve 2"].Enabled = false;
                chartInterpolation.Series["Resulting Interpolation"].Enabled = false;
                numericUpDownFlywheelTeeth.Value = 0;
                comboBoxAngleMode.SelectedIndex = -1;
                // Clears the series "Coil 1" to "Coil N", where N is _selectedCylinders, which is
                // not reset here. With 4 cylinders that is "Coil 1" to "Coil 4". Each series is
                // looked up in _activeChart by that name.
                if (_activeChart != null)
                {
                    for (int index = 1; index <= _selectedCylinders; index++)
                    {
                        string seriesName = "Coil " + index.ToString().Trim();
                        _activeChart.Series[seriesName].Points.Clear();
                    }
                }

                // The slave firing order boxes only lose their selection. The firing angle, firing
                // order and TDC angle controls below are also disabled, as is the TDC adjust
                // button.
                foreach (ComboBox C in comboBoxSlaveFiringOrder)
                {
                    C.SelectedIndex = -1;
                }         
                foreach (TextBox T in TxtSlaveFiringAngle)
                {
                    T.Text = "";
                    T.Enabled = false;
                }             
                foreach (ComboBox C in comboBoxFiringOrder)
                {
                    C.SelectedIndex = -1;
                    C.Enabled = false;
                }               
                foreach (TextBox T in TxtSlaveTDCAngle)
                {
                    T.Text = "";
                    T.Enabled = false;
                }
                foreach (TextBox T in TxtMasterTDCAngle)
                {
                    T.Text = "";
                    T.Enabled = false;
                }
                btnAdjTDC.Enabled = false;
                foreach (TextBox T in numericUpDownFiringAngle)
                {
                    T.Text = "";
                    T.Enabled = false;
                }
                // DataGridView indexing is [column, row]. This empties columns 1 to 5 of rows 1
                // and 2 in both curve grids, leaving column 0 and row 0 as they are.
                for (int i = 1; i < 6; i++)
                {
                    dataGridViewCurve1[i, 1].Value = "";
                    dataGridViewCurve1[i, 2].Value = "";
                    dataGridViewCurve2[i, 1].Value = "";
                    dataGridViewCurve2[i, 2].Value = "";
                }
            txtVolCurveLenThres.Text = "";
            txtCurrentDeviationThres.Text = "";  
            txtVolCurveLenThres.Enabled = false;
            txtCurrentDeviationThres.Enabled = false;
            btResetMisfiringCounter.Enabled = false;
            cbResetMarker.Enabled = false;
            cbResetMarker.SelectedIndex = -1;
            // InitializeControls later tests this value of 0 against 10000 when it decides on the
            // V angle box.
            CommPort.nfirmwareVer = 0;
            lbMenuItemDateTimeValue.Text = "";
            _deviceTimeSynchronized = false;
            toolStripDevice.Enabled = false;
            nBatchID.Text = ""; nDevID.Text = "";
            nBatchID.Enabled = false;
            nDevID.Enabled = false;
            buttonDeleteLast.Enabled = false;
            buttonPlugAdjustment.Enabled = false;
            buttonPlugReplacement.Enabled = false;
            btnChannelDwellTime.Enabled = false;

            // bLogscan stays true while the maintenance grid and queue are emptied and the log
            // positions are reset. It goes back to false after the event log number is copied
            // below.
            CommPort.bLogscan = true;
            _previousWorkingMode = 0;
            // Rows are removed one at a time while the same collection is being enumerated, so
            // each pass stops early or throws; the outer loop keeps going until no row is left
            // (user row adding is off, so there is no placeholder row).
            do{
               // Mono's row enumerator throws once the collection changed; that ends the pass
               // the same way.
               try
               {
               foreach (DataGridViewRow row in dgvMaintenance.Rows)
               {
                   try
                   {
                       dgvMaintenance.Rows.Remove(row);
                   }
                   catch (Exception)
                   {
                   }
               }
               }
               catch (InvalidOperationException)
               {
               }
            }while(dgvMaintenance.Rows.Count>0);
            // Queued maintenance entries are dropped along with the grid rows.
            mLogQ.Clear();
            dgvMaintenance.Refresh();
            // The maintenance log position goes back to 0 and its next-record flag is cleared.
            // nEvenlogiteruptionNo takes the current EventLogRecordPointer rather than 0.
            UpdatedItems.MaintenanceLogRecordPointer = 0;
            CommPort._nextMaintenanceLogRecordAvailable = false;
            CommPort.nEvenlogiteruptionNo = UpdatedItems.EventLogRecordPointer;
            CommPort.bLogscan = false;//for maintenance log only 
            Rs485SetupMenuiItem.Enabled = false;
            lbLogStatus.BackColor = System.Drawing.Color.Gray;
            dataGridViewEventRecord.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.LightSteelBlue;
            lbLogStatus.Text = "";
            lbOnesecondminValue.Text = "";
            ToolStripDropdownFiringConditions.Enabled = false;
            btOutputflags.Enabled = false;
            btndwelltimes.Enabled = false;
            // disconnectFlag is set here and also before each quick connect opens the port.
            CommPort.disconnectFlag = true;
            // Owned forms are closed according to their open flags; a form whose flag is false is
            // left alone.
            if (_OutputflagsFormOpened)
            { 
                formOutPutFlags.Close(); 
            }
            if (_dwellTimeFormOpened)
            {
                formDwellTime.Close();
            }
            if (_AdjTDCFormOpened)
            {
                formAdjTDC.Close();
            }
        }       
        /// <summary>
        /// Queues 1 or 0 for register 43502. CheckedChanged fires for any change of Checked,
        /// including one made in code, so setting the box from code also queues a write.
        /// </summary>
        private void checkBoxPWMEnabled_CheckedChanged(object sender, EventArgs e)
        {
            ushort register_value = (ushort)(checkBoxPWMEnabled.Checked ? 1 : 0);

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)43502, register_value, 58));
            }
        }
        /// <summary>
        /// ToolStripItem.PerformClick raises Click only while the item is enabled, so the
        /// disconnect runs only if the port was left open. The column widths are then saved, and
        /// the log parameter form is closed if it exists.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            disconnectToolStripMenuItem.PerformClick();
            SaveDgvColumnWidth();
            if (formParasLogConfig != null)
            {
                formParasLogConfig.Close();
            }
        }

        /// <summary>
        /// Requests cancellation of bgWorker, disconnects, aborts the event log thread if it is
        /// running and saves the column widths, then closes the form. Close raises FormClosing,
        /// which saves the widths a second time. Its disconnect click does nothing, because the
        /// menu item is disabled by then.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (bgWorker != null)
            {
                bgWorker.CancelAsync();
            }
            disconnectToolStripMenuItem.PerformClick();
            if ((_updateEventlog!=null) && (_updateEventlog.IsAlive))
            {
                _updateEventlog.Abort();
                _updateEventlog = null;
            }              
            SaveDgvColumnWidth();
            this.Close();
        }

        /// <summary>
        /// Sets disconnectFlag, then opens the port saved in Settings.Port.
        /// connectToolStripMenuItem_Click also ends here, so both connect paths share this
        /// sequence.
        /// </summary>
        private void quickConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommPort.disconnectFlag = true;
            OpenPortDefault();
        }

        /// <summary>
        /// Opens the port saved in Settings.Port. The form takes disconnectToolStripMenuItem.Enabled
        /// as the connected flag, so it follows the result; the controls fill in once the firmware
        /// version is read.
        /// </summary>
        public void OpenPortDefault()
        {
            CommPort port = CommPort.Instance;
            port.Open();
            disconnectToolStripMenuItem.Enabled = port.IsOpen;
        }

        /// <summary>
        /// Lets the user pick a port in a small dialog, keeps it in Settings (and so in the ini
        /// file) and opens it the way Quick connect does.
        /// </summary>
        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The combo items are added in the order of this list, one per port. A combo index is
            // therefore also an index into ports when the choice is read back.
            List<ComPortInfo> ports = CommPort.Instance.GetAvailablePorts();
            using (Form dialog = new Form())
            {
                ComboBox comboBoxPorts = new ComboBox
                {
                    Name = "comboBoxPorts",
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    Location = new System.Drawing.Point(12, 12),
                    Size = new System.Drawing.Size(320, 21)
                };
                // The saved port is preselected, otherwise the first one.
                foreach (ComPortInfo port in ports)
                {
                    comboBoxPorts.Items.Add(port.Name + " - " + port.Description);
                    // The match is an exact, case-sensitive string comparison. If more than one
                    // port matched, the last match would stay selected.
                    if (port.Name.Equals(Settings.Port.PortName))
                    {
                        comboBoxPorts.SelectedIndex = comboBoxPorts.Items.Count - 1;
                    }
                }
                if (comboBoxPorts.SelectedIndex == -1 && comboBoxPorts.Items.Count > 0)
                {
                    comboBoxPorts.SelectedIndex = 0;
                }
                Button buttonConnect = new Button
                {
                    Name = "buttonConnect",
                    Text = "Connect",
                    DialogResult = DialogResult.OK,
                    Location = new System.Drawing.Point(176, 48),
                    Size = new System.Drawing.Size(75, 23)
                };
                Button buttonCancel = new Button
                {
                    Name = "buttonCancel",
                    Text = "Cancel",
                    DialogResult = DialogResult.Cancel,
                    Location = new System.Drawing.Point(257, 48),
                    Size = new System.Drawing.Size(75, 23)
                };
                dialog.Text = "Connect";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new System.Drawing.Size(344, 83);
                dialog.Controls.Add(comboBoxPorts);
                dialog.Controls.Add(buttonConnect);
                dialog.Controls.Add(buttonCancel);
                dialog.AcceptButton = buttonConnect;
                dialog.CancelButton = buttonCancel;

                // Cancel, closing the dialog, or an empty port list all return here, leaving
                // Settings unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK || comboBoxPorts.SelectedIndex == -1)
                {
                    return;
                }
                // The port name is read while ports and the combo are still in scope. The using
                // block then disposes the dialog together with its controls.
                Settings.Port.PortName = ports[comboBoxPorts.SelectedIndex].Name;
            }
            quickConnectToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The port is closed first, then the menu item is disabled. That keeps later PerformClick
        /// calls on the item from running this again until a connect enables it.
        /// </summary>
        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommPort.Instance.Close();
            disconnectToolStripMenuItem.Enabled = false;
            InitializeControlsForDisconnect();
        }

        /// <summary>
        /// Shows a status text in the given color. From another thread, the call is re-posted to
        /// the UI thread through the CommPort delegate type and returns.
        /// </summary>
        public void OnPortStatusChanged(string status, System.Drawing.Color foreColor)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CommPort.EventHandlerStringAndStatus(OnPortStatusChanged), new object[] { status, foreColor });
                return;
            }
            toolStripStatusLabelPortInfo.Text = status;
            toolStripStatusLabelPortInfo.ForeColor = foreColor;
        }

        /// <summary>
        /// The version shown is the version of the executing assembly.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Ignition System Configuration Software" + Environment.NewLine +
                "Version : " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                "About", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
       
        /// <summary>
        /// Builds five controls per cylinder row in groupBoxCylinderParas: the number label at x
        /// 16, coil current at x 100, two LEDs at x 220 and 285, dwell time at x 357 and a misfire
        /// LED at x 500. The 26-pixel labels start 2 pixels below the row and the 20-pixel LEDs 4
        /// below it, so their centres nearly line up. For i = 0, the value label spans y 47 to 73
        /// and the LED spans 49 to 69.
        /// </summary>
        private void InitializeCoilsControls()
        {

            for (int i = 0; i < 8; i++)
            {
                // Name is set to the cylinder number, so within the group's Controls the labels
                // can be found by the keys "1" to "8".
                labelCylinder[i] = new Label
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(16, 45 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(60, FiringAngleControlHight),
                    ForeColor = System.Drawing.Color.MidnightBlue,
                    BackColor = System.Drawing.Color.Transparent,
                    Text = (i + 1).ToString(),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Name = (i + 1).ToString(),
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(labelCylinder[i]);

                lblCoilCurrentValue[i] = new Label
                {
                    BackColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Crimson,
                    Location = new System.Drawing.Point(100, 47 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(66, FiringAngleControlHight),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(lblCoilCurrentValue[i]);

                lblCoilCurrentIndicator[i] = new LedBulb
                {
                    Color = System.Drawing.Color.Red,
                    Location = new System.Drawing.Point(220, 49 + (LabelCoilsVerticalDistance * i)),                 
                    Size = new System.Drawing.Size(20, 20),
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    On = false,

                    
                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(lblCoilCurrentIndicator[i]);

                lblCoilCurrentDeviation[i] = new LedBulb
                {
                    Color = System.Drawing.Color.Red,
                    Location = new System.Drawing.Point(285, 49 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(20, 20),
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    On = false,

                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(lblCoilCurrentDeviation[i]);

                lblDwellTimeValue[i] = new Label
                {
                    BackColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Crimson,
                    Location = new System.Drawing.Point(357, 47 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(66, FiringAngleControlHight),
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(lblDwellTimeValue[i]);

                lblCoilMisfiring[i] = new LedBulb
                {
                    Color = System.Drawing.Color.Red,
                    Location = new System.Drawing.Point(500, 49 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(20, 20),
                    On = false,
                    Anchor = System.Windows.Forms.AnchorStyles.Top,
                    
                    Visible = true
                };
                groupBoxCylinderParas.Controls.Add(lblCoilMisfiring[i]);
            }

        }
        /// <summary>
        /// Builds three controls per cylinder row in grpMisfiringconfig, at x 16, 145 and 320 with
        /// y = 56 + 32 * i, so row 7 sits at 280. These rows start 11 pixels lower than the coil
        /// rows. The one-second label is created after the loop because its position uses the first
        /// voltage curve label.
        /// </summary>
        private void InitializeMisFiringConfigControls()
        {

            for (int i = 0; i < 8; i++)
            {
                lbCylinderNumber[i] = new Label
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(16, 56 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(60, FiringAngleControlHight),
                    ForeColor = System.Drawing.Color.MidnightBlue,
                    BackColor = System.Drawing.Color.Transparent,
                    Text = (i + 1).ToString(),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Name = (i + 1).ToString(),
                    Visible = true
                };
                grpMisfiringconfig.Controls.Add(lbCylinderNumber[i]);

                lblVoltageCurveLengthValues[i] = new Label
                {
                    BackColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Crimson,
                    Location = new System.Drawing.Point(145, 56 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(75, FiringAngleControlHight),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Visible = true
                };
                grpMisfiringconfig.Controls.Add(lblVoltageCurveLengthValues[i]);

                lbMisfirngCounterValues[i] = new Label
                {
                    BackColor = System.Drawing.Color.Black,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Crimson,
                    Location = new System.Drawing.Point(320, 56 + (LabelCoilsVerticalDistance * i)),
                    Size = new System.Drawing.Size(75, FiringAngleControlHight),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                   
                    Visible = true
                };
                grpMisfiringconfig.Controls.Add(lbMisfirngCounterValues[i]);
            }
            // x is the first voltage curve label's 145 plus 23, giving 168. y is 2 pixels below
            // the bottom edge of grpMisfiringconfig, in the coordinates of that group's parent.
            // The label is added to MisfireConfig rather than to the group.
            lbOnesecondminValue = new Label
            { 
                BackColor = System.Drawing.Color.Black,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                ForeColor = System.Drawing.Color.Crimson,
                Location = new System.Drawing.Point(lblVoltageCurveLengthValues[0].Location.X+23, grpMisfiringconfig.Location.Y + grpMisfiringconfig.Height+2),
                Size = new System.Drawing.Size(75, FiringAngleControlHight),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
               
                Visible = true          
            };

            MisfireConfig.Controls.Add(lbOnesecondminValue);
        }
    }
}
