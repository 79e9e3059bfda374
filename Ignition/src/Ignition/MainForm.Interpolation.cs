/*
 * Connects the interpolation, firing-order, tab and event-log parts of the main window to the
 * device. User edits in combo boxes, check boxes and the offset-angle button are not sent at once:
 * each becomes a single-register WrittenItem queued in UpdatedItems.WrittenItems under
 * UpdatedItems.LockerWritten, for a writer running elsewhere. Device values arrive through the
 * public On...Changed handlers, which may be called off the UI thread and re-post themselves with
 * BeginInvoke before touching grids, labels or the chart. Tab changes publish the selected page
 * under UpdatedItems.LockerTabPage, and the firmware tab rebuilds the parameter request list from
 * its grid. Key-press validators, tooltip helpers, a chart overlay and one-shot timers complete
 * the UI side.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using log4net;

namespace Ignition
{
    /// <summary>
    /// Main window
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// True only between the firing-angle check box's Enter event and its Leave or MouseLeave
        /// event. While it is true, OnFiringAngleInputEnabledChanged leaves the box's Checked state
        /// alone, so device reports cannot flip the box while the user is working it.
        /// </summary>
        private bool _checkBoxFiringAngleEnabledChangable = false;
        // Angle mode as the device reported it
        private int _comboBoxAngleMode;

        // Points of the interpolation chart series
        private System.Collections.Generic.List<double> SortedInterpolation1XVal = new System.Collections.Generic.List<double>();
        /// <summary>
        /// X lists hold the raw RPM values of each kept point. Y lists hold the firing angle with
        /// its sign inverted and divided by ten, so a stored pair (2500, -123) becomes the point
        /// (2500, 12.3).
        /// </summary>
        private System.Collections.Generic.List<double> SortedInterpolation1YVal = new System.Collections.Generic.List<double>();
        private System.Collections.Generic.List<double> SortedInterpolation2XVal = new System.Collections.Generic.List<double>();
        private System.Collections.Generic.List<double> SortedInterpolation2YVal = new System.Collections.Generic.List<double>();
        /// <summary>
        /// Filled by OnSortedResultingTableChanged from up to twelve pairs, compared with seven for
        /// each of the two curves.
        /// </summary>
        private System.Collections.Generic.List<double> ResultingInterpolationXVal = new System.Collections.Generic.List<double>();
        private System.Collections.Generic.List<double> ResultingInterpolationYVal = new System.Collections.Generic.List<double>();
        /// <summary>
        /// Incremented once for each update handled by the sorted Curve 1, sorted Curve 2 and
        /// resulting-table handlers, in that order.
        /// </summary>
        private int responseCounter1 = 0;
        private int responseCounter2 = 0;
        private int responseCounter3 = 0;

        // Days of the event log view to the cbDays entry
        private System.Collections.Generic.Dictionary<int, string> logdates;

        /// <summary>
        /// Occurs each time when the button 'Correct Offset Angle' was clicked.
        ///     1) CPU sends 'Correct Offset Angle' command to servo
        ///     2) CPU requests Actual Firing angle
        ///     3) Servo responds in By Analog or SOT Timer
        ///     4) CPU stores the new 'Offset Angle' and updates Angle Correction instantly and saves it in device
        ///        After the Offset Angle is saved in FLASH EEPROM memory, the device reads out the new value continously
        /// </summary>
        private void buttonCorrectOffsetAngle_Click(System.Object sender, System.EventArgs e)
        {
            // With no stored input there is nothing to send, so the button is only disabled and no
            // write is queued.
            if (string.IsNullOrEmpty(_inputTextStore))
            {
                this.buttonCorrectOffsetAngle.Enabled = false;
                return;
            }

            short usFiringAngle;

            // The range check below reads the parsed value as tenths of a degree, matching the
            // -15.0 to 90.0 limits in the message. An input of 12.5 must therefore arrive here as
            // 125.
            if (short.TryParse(ConvertDoubleToIntegerDigits(_inputTextStore, 1, false), out usFiringAngle))
            {
                // Out of range input is discarded: the stored text is cleared and the button
                // disabled before anything is queued.
                if ((usFiringAngle < -150) || (usFiringAngle > 900))
                {
                    MessageBox.Show("Observed Firing Angle Must be between -15.0 and 90.0", "Observed Firing Angle", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _inputTextStore = Settings.GeneralSettings.EmptyString;
                    this.buttonCorrectOffsetAngle.Enabled = false;
                    return;
                }
                // The angle is sent with its sign inverted, the same convention
                // updateInterpolationTable undoes when showing angles. Example: 125 is queued as
                // -125.
                usFiringAngle *= -1;
                // The queue is shared with the thread that drains it, so every enqueue in this
                // file takes LockerWritten first.
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                        MSG.WRITE_SINGLE_REG,
                        (ushort)49000, usFiringAngle, 54));

                }
            }

            // Reached whether or not the text parsed as a short. A failed parse queues nothing but
            // still clears the box and the stored text and disables the button.
            this.textBoxFiringAngle.Text = Settings.GeneralSettings.EmptyString;
            _inputTextStore = Settings.GeneralSettings.EmptyString;
            _toolTipOffsetAngleShow = true;
            this.buttonCorrectOffsetAngle.Enabled = false;
        }

        /// <summary>
        /// Occurs when the mouse pointer leaves the control.
        /// It will prevent the tool tip to do not layover the UI
        /// </summary>
        private void checkBoxPWMEnabled_MouseLeave(object sender, System.EventArgs e)
        {
            // Dropping focus from the check box stops its tooltip from staying over other
            // controls.
            this.ActiveControl = null;
        }

        /// <summary>
        /// Indicates the changed items in 'Working Mode' combo box.
        /// </summary>
        private void comboBoxWorkingMode_SelectionChangeCommitted(System.Object sender, System.EventArgs e)
        {
            // Committing the same text as the stored input writes nothing.
            if (comboBoxWorkingMode.Text == _inputTextStore)
            {
                return;
            }

            // Combo index 0 is written as 1, so the register receives values starting at 1.
            ushort usComboBoxSelectedItem = (ushort)(this.comboBoxWorkingMode.SelectedIndex + 1);

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                    MSG.WRITE_SINGLE_REG,
                    (ushort)41006, usComboBoxSelectedItem, 61));
                // Clearing the selection inside the lock leaves the combo blank after the write is
                // queued.
                this.comboBoxWorkingMode.SelectedIndex = -1;
            }
            this.ActiveControl = null;
            // With _previousWorkingMode at 0, ChangeFiringAngles hides the slave firing-order
            // controls unless the user is an advanced user.
            _previousWorkingMode = 0;

        }

        /// <summary>
        /// Indicates the changed items in 'Cylinders' combo box.
        /// </summary>
        private void comboBoxCylinders_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // Called before the comparison, so it runs even when the handler returns without
            // writing.
            comboBoxCylinders.EndUpdate();
            if (comboBoxCylinders.Text == _inputTextStore)
            {
                return;
            }

            ushort value;
            // The written value is the cylinder count parsed from the combo text, not the item
            // index. Text that is not a ushort queues nothing and keeps the selection.
            if (ushort.TryParse(comboBoxCylinders.Text, out value))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                        MSG.WRITE_SINGLE_REG,
                        (ushort)41002, value, 59));
                }
                this.comboBoxCylinders.SelectedIndex = -1;
            }
            this.ActiveControl = null;

        }

        /// <summary>
        /// Indicates the changed items in 'Pickups' combo box.
        /// </summary>
        private void comboBoxPickups_SelectionChangeCommitted(System.Object sender, System.EventArgs e)
        {
            if (comboBoxPickups.Text == _inputTextStore)
            {
                return;
            }

            // Same rule as the working mode combo: index 0 is written as 1 to register 41005.
            ushort usComboBoxSelectedItem = (ushort)(this.comboBoxPickups.SelectedIndex + 1);

            lock (UpdatedItems.LockerWritten)
            {

                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                    MSG.WRITE_SINGLE_REG,
                    (ushort)41005, usComboBoxSelectedItem, 60));
                this.comboBoxPickups.SelectedIndex = -1;
            }
            this.ActiveControl = null;

        }

        /// <summary>
        /// Indicates the changed items in 'Reset Tooth' combo box.
        /// </summary>
        private void comboBoxResetTooth_SelectionChangeCommitted(System.Object sender, System.EventArgs e)
        {
            if (comboBoxResetTooth.Text == _inputTextStore)
            {
                return;
            }

            // Unlike the other combos, the index is written unchanged, so the first item sends 0.
            ushort value = (ushort)(this.comboBoxResetTooth.SelectedIndex);
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                    MSG.WRITE_SINGLE_REG,
                    (ushort)44000, value, 62));
                this.comboBoxResetTooth.SelectedIndex = -1;
            }
            this.ActiveControl = null;
        }

        /// <summary>
        /// Updates the Firing Order and First Firing Angle UI elements according to current Cylinders value
        /// </summary>
        /// <param name="cylinders">Cylinders count</param>
        private void ChangeFiringAngles(int cylinders)
        {
            // The cylinders argument limits only the first loop. The visibility loops below use
            // _selectedCylinders, and all three loops index the per-channel control arrays, which
            // the last loop assumes hold at least eight entries.
            CommPort port = CommPort.Instance;
            for (int i = 0; i < cylinders; i++)
            {
                comboBoxFiringOrder[i].Items.Clear();
                comboBoxSlaveFiringOrder[i].Items.Clear();
                // Each of the first cylinders order combos gets the choices "1" to cylinders. For
                // cylinders = 4 that is "1", "2", "3", "4". The enable checks inside repeat the
                // same assignment for every j.
                for (int j = 1; j < cylinders + 1; j++)
                {
                    comboBoxFiringOrder[i].Items.Add(j.ToString());
                    comboBoxSlaveFiringOrder[i].Items.Add(j.ToString());
                    // When disconnected, the master order, master angle and slave TDC controls are
                    // all disabled. When connected, the angle and TDC controls are enabled and the
                    // order combo only for MSD units, firmware 10000 or below, or advanced users.
                    if (port.bConnected)
                    {
                        if (_previousManufacturerTypeValue == Convert.ToInt16(Settings.ManufacturerTypes.MSD) || CommPort.nfirmwareVer <= 10000 || CommPort.IsAdvancedUser)
                        {
                            comboBoxFiringOrder[i].Enabled = Settings.GeneralSettings.TrueEnableControl;
                        }
                        else
                        {
                            comboBoxFiringOrder[i].Enabled = Settings.GeneralSettings.FalseDisableControl;
                        }
                        numericUpDownFiringAngle[i].Enabled = Settings.GeneralSettings.TrueEnableControl;
                        TxtSlaveTDCAngle[i].Enabled = Settings.GeneralSettings.TrueEnableControl;
                    }
                    else
                    {
                        comboBoxFiringOrder[i].Enabled = Settings.GeneralSettings.FalseDisableControl;
                        numericUpDownFiringAngle[i].Enabled = Settings.GeneralSettings.FalseDisableControl;
                        TxtSlaveTDCAngle[i].Enabled = Settings.GeneralSettings.FalseDisableControl;
                    }
                }
            }

            for (int k = 0; k < _selectedCylinders; k++)
            {
                labelChannels[k].Visible = Settings.GeneralSettings.TrueShowControl;
                // Firmware versions 9000 to 9099 hide the slave columns and their headings. Other
                // versions show them only in working modes 2 and 3 or for advanced users.
                if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                {
                    // If none of these hold, the slave controls keep whatever visibility they
                    // already had.
                    if (_previousWorkingMode == 3 || _previousWorkingMode == 2 || CommPort.IsAdvancedUser)
                    {
                        comboBoxSlaveFiringOrder[k].Visible = Settings.GeneralSettings.TrueShowControl;
                        TxtSlaveFiringAngle[k].Visible = Settings.GeneralSettings.TrueShowControl;

                        // In mode 3 the slave controls are visible but disabled. Mode 2 or an
                        // advanced user enables them, with the order combo again limited by the
                        // manufacturer and firmware rule.
                        if (_previousWorkingMode == 2 || CommPort.IsAdvancedUser)
                        {
                            if (_previousManufacturerTypeValue == Convert.ToInt16(Settings.ManufacturerTypes.MSD) || CommPort.nfirmwareVer <= 10000 || CommPort.IsAdvancedUser)
                            {
                                comboBoxSlaveFiringOrder[k].Enabled = Settings.GeneralSettings.TrueEnableControl;
                            }
                            else
                            {
                                comboBoxSlaveFiringOrder[k].Enabled = Settings.GeneralSettings.FalseDisableControl;
                            }
                            TxtSlaveFiringAngle[k].Enabled = Settings.GeneralSettings.TrueEnableControl;
                            TxtSlaveTDCAngle[k].Enabled = Settings.GeneralSettings.TrueEnableControl;
                        }
                        else
                        {
                            comboBoxSlaveFiringOrder[k].Enabled = Settings.GeneralSettings.FalseDisableControl;
                            TxtSlaveFiringAngle[k].Enabled = Settings.GeneralSettings.FalseDisableControl;
                            TxtSlaveTDCAngle[k].Enabled = Settings.GeneralSettings.FalseDisableControl;
                        }
                    }
                }
                else
                {
                    comboBoxSlaveFiringOrder[k].Visible = Settings.GeneralSettings.FalseShowControl;
                    TxtSlaveFiringAngle[k].Visible = Settings.GeneralSettings.FalseShowControl;
                    TxtSlaveTDCAngle[k].Visible = Settings.GeneralSettings.FalseShowControl;
                    lbslave.Visible = Settings.GeneralSettings.FalseShowControl;
                    lbSlaveChNo.Visible = Settings.GeneralSettings.FalseShowControl;
                    lbSlaveOffset.Visible = Settings.GeneralSettings.FalseShowControl;
                }
            }

            // Channels from _selectedCylinders up to 7 are hidden and their order lists emptied.
            // With 4 cylinders, channels 4 to 7 are hidden.
            for (int l = _selectedCylinders; l < 8; l++)
            {
                labelChannels[l].Visible = Settings.GeneralSettings.FalseShowControl;
                numericUpDownFiringAngle[l].Visible = Settings.GeneralSettings.FalseShowControl;
                comboBoxFiringOrder[l].Visible = Settings.GeneralSettings.FalseShowControl;
                comboBoxFiringOrder[l].Items.Clear();
                comboBoxSlaveFiringOrder[l].Visible = Settings.GeneralSettings.FalseShowControl;
                comboBoxSlaveFiringOrder[l].Items.Clear();
                TxtSlaveFiringAngle[l].Visible = Settings.GeneralSettings.FalseShowControl;
                TxtSlaveTDCAngle[l].Visible = Settings.GeneralSettings.FalseShowControl;
                TxtMasterTDCAngle[l].Visible = Settings.GeneralSettings.FalseShowControl;
            }
        }


        /// <summary>
        /// Set the current tab page according to user's selection.
        /// </summary>
        private void SetCurrentTabPage()
        {
            // Called for every tab change. It stops the firmware timer first, so that timer runs
            // only while the firmware tab is selected.
            CommPort port = CommPort.Instance;
            // Leaving the event log tab cancels the background event log reader, which is
            // restarted when the event log tab loads.
            if (tabControlText.SelectedIndex != (int)Settings.TabIndex.EventLog)
            {
                MinimizeBox = true;

                //stop background worker to read back event log. resume on display event load event
                if (bgWorker != null)
                    bgWorker.CancelAsync();
            }
            firmwarePageTimer.Enabled = false;
            firmwarePageTimer.Stop();
            // Options are read from Ignition.ini under C:/IgnitionData. The Interval and
            // LogViewDays entries are each read with a Settings.Option value passed as the third
            // argument.
            IniFile m_IniFile = new IniFile(string.Concat("C:/IgnitionData/", "\\Ignition.ini"));

            // The page switch and the TabPageChanged flag are set under the same lock, so a reader
            // that takes LockerTabPage sees both together.
            lock (UpdatedItems.LockerTabPage)
            {
                switch (tabControlText.SelectedIndex)
                {
                    case (int)Settings.TabIndex.Monitoring:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.Monitoring;
                        break;

                    case (int)Settings.TabIndex.Interpolation:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.Interpolation;
                        this.ChangeFiringAngles(_selectedCylinders);
                        break;

                    case (int)Settings.TabIndex.CoilChart:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.CoilGraphs;
                        break;

                    case (int)Settings.TabIndex.Maintenance:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.Maintenance;
                        break;

                    case (int)Settings.TabIndex.EventLog:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.EventLog;
                        // The stored day count is shown through logdates. A count with no entry
                        // there falls back to combo index 1.
                        int days = m_IniFile.ReadValue("Option", "LogViewDays", Settings.Option.LogViewDays);

                        string daybackTxt = string.Empty;
                        if (logdates.TryGetValue(days, out daybackTxt))
                        {
                            cbDays.Text = daybackTxt;
                        }
                        else
                        {
                            cbDays.SelectedIndex = 1;
                        }

                        if (CommPort.Instance.IsOpen)
                        {
                            // A non-zero record pointer resumes reading from that record and shows
                            // a yellow "Checking for new events" status. Zero sets bLogscan
                            // instead. Both happen only while the port is open.
                            if (UpdatedItems.EventLogRecordPointer > 0)
                            {
                                CommPort.bLogscan = false;
                                CommPort.nEvenlogiteruptionNo = UpdatedItems.EventLogRecordPointer;
                                lbLogStatus.Visible = true;
                                lbLogStatus.Text = "Checking for new events....";
                                lbLogStatus.BackColor = Color.Yellow;
                            }
                            else
                            {
                                CommPort.bLogscan = true;
                            }
                        }
                       else
                        {
                            lbLogStatus.Visible = false;
                        }
                        break;

                    case (int)Settings.TabIndex.MisFiring:
                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.MisFiringConfig;
                        break;

                    case (int)Settings.TabIndex.FirmWare:
                        // Transaction ids are incremented before each use, so the first queued
                        // parameter gets 501.
                        int transactionIdCounter = 500;
                        // The request list is rebuilt from scratch on every visit to the firmware
                        // tab.
                        UpdatedItems._ParamRequestItems.Clear();
                        ushort modbusAddress = 0;
                        byte functionCode = 0;
                        int interval = m_IniFile.ReadValue("Option", "Interval", Settings.Option.Interval);
                        nAutoIncrementInterval.Value = (decimal)interval;
                        ushort Min = 0;
                        ushort Max = 0;
                        int Default = 0;

                        UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.FirmWareParas;
                        foreach (DataGridViewRow dr in dgFirmware1.Rows)
                        {
                            // A row is used only when cell 0 parses as a non-zero ushort address
                            // and cell 1 as a non-zero byte function code. Other rows, including
                            // blank ones, are skipped.
                            if (dr.Cells[0].Value != null && dr.Cells[1].Value != null
                                && ushort.TryParse(dr.Cells[0].Value.ToString(), out  modbusAddress)
                                && byte.TryParse(dr.Cells[1].Value.ToString(), out functionCode)
                                && modbusAddress > 0 && functionCode > 0)
                            {
                                // The check box cells 4 and 5 become 1 when checked. A null value
                                // gives 0, because Convert.ToInt32 of a null object returns 0.
                                int nRegNum = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[dr.Index].Cells[4]).Value);
                                int nSigned = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[dr.Index].Cells[5]).Value);

                                // Min, Max and Default start at 0 for every row, so an empty cell
                                // sends 0 and not the previous row's value.
                                Min = 0;
                                Max = 0;
                                Default = 0;
                                // Only string values count. A cell holding a non-string value is
                                // treated as empty and leaves Min at 0.
                                if (!string.IsNullOrEmpty(dr.Cells[7].Value as string))
                                {
                                    short values = 0;
                                    string strValue = dr.Cells[7].Value.ToString();
                                    // Signed rows parse as short and store the bit pattern in the
                                    // ushort: "-5" becomes 65531. A failed parse leaves values at
                                    // 0, clears the cell and sends 0.
                                    if (nSigned == 1)
                                    {
                                        if (!short.TryParse(strValue, out values))
                                        {
                                            // strValue is not a valid 16 bit number.  clear the value in the table.  
                                            // user will need to reenter value.
                                            dr.Cells[7].Value = "";
                                        }
                                        Min = (ushort)values;
                                    }
                                    else
                                    {
                                        // Unsigned rows parse straight into Min. A failed parse
                                        // sets Min to 0 and clears the cell.
                                        if (!ushort.TryParse(strValue, out Min))
                                        {
                                            dr.Cells[7].Value = "";
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(dr.Cells[8].Value as string))
                                {
                                    short values = 0;
                                    string strValue = dr.Cells[8].Value.ToString();
                                    if (nSigned == 1)
                                    {
                                        if (!short.TryParse(strValue, out values))
                                        {
                                            dr.Cells[8].Value = "";
                                        }
                                        Max = (ushort)values;
                                    }
                                    else
                                    {
                                        if (!ushort.TryParse(strValue, out Max))
                                        {
                                            dr.Cells[8].Value = "";
                                        }
                                    }
                                }

                                if (dr.Cells[9].Value != null)
                                {
                                    // A failed parse sets it to 0.
                                    int.TryParse(dr.Cells[9].Value.ToString(), out Default);
                                }

                                // Every row that passes the address check gets its own transaction
                                // id and one ParamRequestItem, in grid order.
                                transactionIdCounter++;
                                UpdatedItems._ParamRequestItems.Add(new ParamRequestItem(modbusAddress, functionCode, transactionIdCounter, nRegNum, Min, Max, Default, 1));
                            }
                        }

                        // The timer is restarted only here, after the request list is complete.
                        firmwarePageTimer.Enabled = true;
                        firmwarePageTimer.Start();
                        break;
                }
                // Set for every tab, including indexes that match no case, so a tab change is
                // always published.
                UpdatedItems.TabPageChanged = true;
            }
        }

        /// <summary>
        /// Indicates the tab page changes.
        /// </summary>
        private void tabControlText_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // Tab indexes 0 to 5 enable the save-config menu item. Higher indexes disable it.
            if (tabControlText.SelectedIndex <= 5)
            {
                saveConfigSettingsToolStripMenuItem1.Enabled = true;
            }
            else
            {
                saveConfigSettingsToolStripMenuItem1.Enabled = false;
            }

            //Deselect the cell/textbox
            dgFirmware1.CurrentCell = null;
            // The current cell is cleared first, so the firmware grid is not left with a cell
            // selected when SetCurrentTabPage reads its rows.
            SetCurrentTabPage();
        }

        /// <summary>
        /// Indicates the check bos changes.
        /// Get the 'clear the firing angle input' instantly when its value equal to 1.
        /// After the 'clear the firing angle input operation executed, the device reset this flag to 0.
        /// </summary>
        private void checkBoxFiringAngleInputEnabled_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // A checked box writes 1 and an unchecked box writes 0 to register 2508.
            ushort usCheckBoxState = (ushort)(this.checkBoxFiringAngleInputEnabled.Checked ? 1 : 0);

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
                    MSG.WRITE_SINGLE_REG,
                    (ushort)2508, usCheckBoxState, 64));
            }
        }

        /// <summary>
        /// Occurs when the control is entered. 
        /// Do not handle the 'Check Box Changed' event caused by the preset the initial state of the check box.
        /// The initial state of the check box is in 'Coil System Status' bit.
        /// </summary>
        private void checkBoxFiringAngleInputEnabled_Enter(System.Object sender, System.EventArgs e)
        {
            // Marks that the user now owns the box, so device reports stop overwriting it.
            _checkBoxFiringAngleEnabledChangable = true;
        }

        /// <summary>
        /// Occurs when the input focus leaves the CheckBox.
        /// </summary>
        private void checkBoxFiringAngleInputEnabled_Leave(System.Object sender, System.EventArgs e)
        {
            // Both Leave and MouseLeave give control back to device reports and drop focus from
            // the box.
            _checkBoxFiringAngleEnabledChangable = false;
            this.ActiveControl = null;
        }

        /// <summary>
        /// Occurs when the mouse pointer leaves the control.
        /// </summary>
        private void checkBoxFiringAngleInputEnabled_MouseLeave(System.Object sender, System.EventArgs e)
        {
            _checkBoxFiringAngleEnabledChangable = false;
            this.ActiveControl = null;
        }

        /// <summary>
        /// Event handler, fires when 'Firing Angle Input Enabled' value changes.
        /// </summary>
        public void OnFiringAngleInputEnabledChanged(string status)
        {
            // Device callbacks may come from another thread. The call is re-posted to the UI
            // thread and this invocation returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnFiringAngleInputEnabledChanged), new object[] { status });

                return;
            }

            // _checkBoxFiringAngleEnabledChangable flag so the user can only click the checkbox to change this value.
            // this way it will release the mouse and allow the user to do other things without showing red flags when clicking other certain objects.
            if (!_checkBoxFiringAngleEnabledChangable)
            {
                // The CheckedChanged handler is detached while Checked is set from the device
                // value, so mirroring the device state does not queue a write back to register
                // 2508.
                this.checkBoxFiringAngleInputEnabled.CheckedChanged -= new System.EventHandler(this.checkBoxFiringAngleInputEnabled_CheckedChanged);
                // Only "0" means disabled. Any other status, including an empty string, checks the
                // box.
                if (status == "0")
                {
                    this.checkBoxFiringAngleInputEnabled.Checked = false;
                    chartInterpolation.Series["Curve 1"].Enabled = false;
                    chartInterpolation.Series["Curve 2"].Enabled = false;
                }
                else
                {
                    this.checkBoxFiringAngleInputEnabled.Checked = true;
                    chartInterpolation.Series["Curve 1"].Enabled = true;
                    chartInterpolation.Series["Curve 2"].Enabled = true;
                }


                this.checkBoxFiringAngleInputEnabled.CheckedChanged += new System.EventHandler(this.checkBoxFiringAngleInputEnabled_CheckedChanged);
            }
            // Runs even while the user owns the box, so the two curve series always follow the
            // device flag.
            if (status == "0")
            {
                chartInterpolation.Series["Curve 1"].Enabled = false;
                chartInterpolation.Series["Curve 2"].Enabled = false;

            }
            else
            {
                chartInterpolation.Series["Curve 1"].Enabled = true;
                chartInterpolation.Series["Curve 2"].Enabled = true;
            }
        }

        /// <summary>
        /// Event handler, fires when 'Analog Input Interpolation' value changes.
        /// </summary>
        public void OnAnalogInputInterpolationChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnAnalogInputInterpolationChanged), new object[] { status });

                return;
            }
            // Empty or non-numeric status is ignored and the label keeps its last value.
            if (string.IsNullOrEmpty(status))
            {
                return;
            }
            double AnalogInputInterpolation = 0;
            if (!double.TryParse(status, out AnalogInputInterpolation))
            {
                return;
            }
            // if input source is sot timer, dont round the value but truncate decimal point
            if (_comboBoxAngleMode != (int)Settings.InverseAngleMode.SOTTimerMode)
            {
                // Truncates toward zero to two decimals: 12.3456 becomes 1234.56, then 1234, then
                // 12.34, and -1.239 becomes -1.23. In SOT timer mode the label is not updated at
                // all.
                AnalogInputInterpolation = Math.Truncate(AnalogInputInterpolation * 100d) / 100d;
                this.lblAnalogInput.Text = AnalogInputInterpolation.ToString();
            }
        }

        /// <summary>
        /// Updates the specified Interpolation DataGridView according to dataArray.
        /// </summary>
        private void updateInterpolationTable(DataGridView dgv, short[] dataArray, int tableLength)
        {

            // The Y axis starts at 0. It is lowered to -20 below when any entry of the array, RPM
            // or angle, is positive.
            if (chartInterpolation.ChartAreas[0].AxisY != null)
            {
                chartInterpolation.ChartAreas[0].AxisY.Minimum = 0d;
            }
            //Change axis Y to priss all loaded data after check box click.
            for (int i = 0; i < dataArray.Length; i++)
            {
                if (dataArray[i] > 0 && chartInterpolation.ChartAreas[0].AxisY.Minimum != -20d)
                {
                    chartInterpolation.ChartAreas[0].AxisY.Minimum = -20d;
                    break;
                }
            }

            // The array alternates RPM and angle. Index i goes to column AISSOTColumn + i/2, on
            // the RPM row for even i and the row below for odd i. A tableLength of 10 fills five
            // columns.
            for (int i = 0; i < tableLength; i++)
            {
                if (i % 2 == 0)
                {
                    if (dataArray[i] != 0) //0 means: no data available
                    {
                        dgv.Rows[i % 2 + (int)Settings.TableIndex.RPMRow].Cells[i / 2 + (int)Settings.TableIndex.AISSOTColumn].Value = dataArray[i].ToString();
                    }
                    else if (dataArray[i] == 0)
                    {
                        // A zero RPM marks an unused point. Both its cells show "-", and i is
                        // advanced past the angle, which is never read.
                        dgv.Rows[i % 2 + (int)Settings.TableIndex.RPMRow].Cells[i / 2 + (int)Settings.TableIndex.AISSOTColumn].Value = "-";
                        i++;
                        dgv.Rows[i % 2 + (int)Settings.TableIndex.RPMRow].Cells[i / 2 + (int)Settings.TableIndex.AISSOTColumn].Value = "-";
                    }
                }
                else
                {
                    //Firing Angle is stored with inverted sign
                    dataArray[i] = (short)((dataArray[i]) * -1);
                    // The angle is un-negated in the caller's array itself before formatting with
                    // one decimal digit. A stored -150 is written back as 150 and formatted from
                    // that.
                    dgv.Rows[i % 2 + (int)Settings.TableIndex.RPMRow].Cells[i / 2 + (int)Settings.TableIndex.AISSOTColumn].Value = convertDigitsToDouble(dataArray[i], 1);
                }
            }
        }

        /// <summary>
        /// Event handler, fires when 'Interpolation Table1' value changes.
        /// </summary>
        public void OnInterpolationTable1Changed(short[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShortArrayDelegate(OnInterpolationTable1Changed), new object[] { dataArray });
                return;
            }

            // Table 1 is shown in every angle mode except SOT timer mode.
            if (_comboBoxAngleMode != (int)Settings.InverseAngleMode.SOTTimerMode)
            {
                updateInterpolationTable(this.dataGridViewCurve1, dataArray, 10);
            }
        }

        /// <summary>
        /// Event handler, fires when 'Interpolation Table2' value changes.
        /// </summary>
        public void OnInterpolationTable2Changed(short[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShortArrayDelegate(OnInterpolationTable2Changed), new object[] { dataArray });

                return;
            }
            // Table 2 is shown only when both inputs are compared.
            if (_comboBoxAngleMode == (int)Settings.InverseAngleMode.CampareBothInputMode)
            {
                updateInterpolationTable(this.dataGridViewCurve2, dataArray, 10);
            }
        }

        /// <summary>
        /// Event handler, fires when 'sorted Interpolation Table1' value changes.
        /// </summary>
        public void OnSortedInterpolationTable1Changed(short[] dataArray)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShortArrayDelegate(OnSortedInterpolationTable1Changed), new object[] { dataArray });

                return;
            }
            SortedInterpolation1XVal.Clear();
            SortedInterpolation1YVal.Clear();

            // Reads seven pairs, so dataArray needs at least 14 entries. Pairs with RPM 0 or below
            // are dropped, and the rest keep their order.
            for (int i = 0; i < 7; i++)
            {
                if (dataArray[i * 2] > 0)
                {
                    SortedInterpolation1XVal.Add(dataArray[i * 2]);
                    dataArray[i * 2 + 1] = (short)(dataArray[i * 2 + 1] * -1);
                    // The angle is negated in the caller's array and scaled to degrees. Example:
                    // (3000, -85) becomes the point (3000, 8.5).
                    SortedInterpolation1YVal.Add((double)dataArray[i * 2 + 1] / 10d);
                }
            }
            // DataBindXY replaces all existing points of the series with the current list
            // contents.
            chartInterpolation.Series["Curve 1"].Points.DataBindXY(SortedInterpolation1XVal, SortedInterpolation1YVal);

            if (chartInterpolation.Series["Curve 1"].Points.Count > 0)
            {
                // In angle mode 0 the X axis ends at the largest RPM of Curve 1.
                if (comboBoxAngleMode.SelectedIndex == 0)
                {
                    double maxValue = chartInterpolation.Series["Curve 1"].Points.FindMaxByValue("X").XValue;
                    chartInterpolation.ChartAreas[0].AxisX.Maximum = maxValue;
                    chartInterpolation.ChartAreas[0].AxisX.IntervalAutoMode =
                        IntervalAutoMode.VariableCount;
                }

                // The first and last points get cross markers. A single point gets only the first.
                chartInterpolation.Series["Curve 1"].Points[0].MarkerStyle = MarkerStyle.Cross;
            }

            if (chartInterpolation.Series["Curve 1"].Points.Count > 1)
            {
                chartInterpolation.Series["Curve 1"].Points[SortedInterpolation1YVal.Count - 1].MarkerStyle = MarkerStyle.Cross;
            }
            responseCounter1++;
        }

        /// <summary>
        /// Event handler, fires when 'sorted Interpolation Table2' value changes.
        /// </summary>
        public void OnSortedInterpolationTable2Changed(short[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShortArrayDelegate(OnSortedInterpolationTable2Changed), new object[] { dataArray });

                return;
            }

            SortedInterpolation2XVal.Clear();
            SortedInterpolation2YVal.Clear();

            for (int i = 0; i < 7; i++)
            {
                if (dataArray[i * 2] > 0)
                {
                    SortedInterpolation2XVal.Add(dataArray[i * 2]);
                    dataArray[i * 2 + 1] = (short)(dataArray[i * 2 + 1] * -1);
                    SortedInterpolation2YVal.Add((double)dataArray[i * 2 + 1] / 10d);
                }
            }
            chartInterpolation.Series["Curve 2"].Points.DataBindXY(SortedInterpolation2XVal, SortedInterpolation2YVal);

            if (chartInterpolation.Series["Curve 2"].Points.Count > 0)
            {
                // In angle mode 1 the X axis ends at the larger of the two curves' largest RPMs.
                // With maxima 6000 and 5500 it ends at 6000.
                if (comboBoxAngleMode.SelectedIndex == 1)
                {
                    double maxValue;
                    double curve1MaxValue;
                    double curve2MaxValue;

                    // Curve 1 may have no points yet; the axis then follows curve 2.
                    curve1MaxValue = chartInterpolation.Series["Curve 1"].Points.Count > 0 ? chartInterpolation.Series["Curve 1"].Points.FindMaxByValue("X").XValue : 0;
                    curve2MaxValue = chartInterpolation.Series["Curve 2"].Points.FindMaxByValue("X").XValue;

                    if (curve1MaxValue == curve2MaxValue)
                    {
                        maxValue = curve1MaxValue;
                    }
                    else
                    {
                        maxValue = Math.Max(curve1MaxValue, curve2MaxValue);
                    }

                    chartInterpolation.ChartAreas[0].AxisX.Maximum = maxValue;
                    chartInterpolation.ChartAreas[0].AxisX.IntervalAutoMode =
                        IntervalAutoMode.VariableCount;
                }

                chartInterpolation.Series["Curve 2"].Points[0].MarkerStyle = MarkerStyle.Cross;
            }

            if (chartInterpolation.Series["Curve 2"].Points.Count > 1)
            {
                chartInterpolation.Series["Curve 2"].Points[SortedInterpolation2YVal.Count - 1].MarkerStyle = MarkerStyle.Cross;
            }
            responseCounter2++;
        }

        /// <summary>
        /// Event handler, fires when 'sorted Resulting Table' value changes.
        /// </summary>
        public void OnSortedResultingTableChanged(short[] dataArray)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ShortArrayDelegate(OnSortedResultingTableChanged), new object[] { dataArray });

                return;
            }
            // Same conversion as the curve handlers, but over twelve pairs, so dataArray needs at
            // least 24 entries.
            ResultingInterpolationXVal.Clear();
            ResultingInterpolationYVal.Clear();

            // Twelve pairs are read, so the array must hold twice that many entries.
            for (int i = 0; i < 12; i++)
            {
                if (dataArray[i * 2] > 0)
                {
                    ResultingInterpolationXVal.Add(dataArray[i * 2]);
                    dataArray[i * 2 + 1] = (short)(dataArray[i * 2 + 1] * -1);
                    ResultingInterpolationYVal.Add((double)dataArray[i * 2 + 1] / 10d);
                }
            }
            chartInterpolation.Series["Resulting Interpolation"].Points.DataBindXY(ResultingInterpolationXVal, ResultingInterpolationYVal);

            if (chartInterpolation.Series["Resulting Interpolation"].Points.Count > 0)
            {
                // The chart-wide DataBind runs only when the resulting series has points, before
                // the markers are set.
                chartInterpolation.DataBind();
                chartInterpolation.Series["Resulting Interpolation"].Points[0].MarkerStyle = MarkerStyle.Cross;
            }

            if (chartInterpolation.Series["Resulting Interpolation"].Points.Count > 1)
            {
                chartInterpolation.Series["Resulting Interpolation"].Points[ResultingInterpolationYVal.Count - 1].MarkerStyle = MarkerStyle.Cross;
            }

            // Forces a repaint, which also redraws the live operating point in
            // chartInterpolation_PostPaint.
            chartInterpolation.Invalidate();
            responseCounter3++;
        }

        /// <summary>
        /// Starts the three interpolation series from the point lists the sorted-table handlers
        /// fill, so the chart is drawn empty until the device sends its tables.
        /// </summary>
        private void ChartPopulatingData()
        {
            // The series are bound to the same lists the handlers clear and refill, so an empty
            // list draws an empty series.
            chartInterpolation.Series["Curve 1"].Points.DataBindXY(SortedInterpolation1XVal, SortedInterpolation1YVal);
            chartInterpolation.Series["Curve 2"].Points.DataBindXY(SortedInterpolation2XVal, SortedInterpolation2YVal);
            chartInterpolation.Series["Resulting Interpolation"].Points.DataBindXY(ResultingInterpolationXVal, ResultingInterpolationYVal);
        }

        /// <summary>
        /// This function received a key pressed event with arguments passed to it, it handles it and processes the validations.
        /// </summary>
        private bool DataGridViewValidationDouble(Object sender, KeyPressEventArgs e, int digitsAfter, int totalDigitsAllowed)
        {
            // Enter drops focus from the editing box and is consumed.
            if (e.KeyChar == '\r')
            {
                this.ActiveControl = null;
                e.Handled = true;
                return false;
            }
            var textBox = sender as TextBox;
            // DecimalPointChar becomes whichever separator the text already holds, comma if
            // present, otherwise point. The later checks compare the key against that one.
            char DecimalPointChar = Settings.Literal.DecimalPoint;
            if (textBox.Text.IndexOf(Settings.Literal.DecimalPoint) > Settings.GeneralSettings.NotFound)
            {
                DecimalPointChar = Settings.Literal.DecimalPoint;
            }

            if (textBox.Text.IndexOf(Settings.Literal.DecimalComma) > Settings.GeneralSettings.NotFound)
            {
                DecimalPointChar = Settings.Literal.DecimalComma;
            }
            // both point and comma wont come in textbox
            if (textBox.Text.IndexOf(Settings.Literal.DecimalPoint) > Settings.GeneralSettings.NotFound
                && textBox.Text.IndexOf(Settings.Literal.DecimalComma) > Settings.GeneralSettings.NotFound)
            {
                // Text holding both separators makes the handler return without marking the key
                // handled.
                return false;
            }
            // Textbox must begin with a digit or -. or -,
            if (textBox.Text.Length == Settings.GeneralSettings.EmptyStringLength)
            {
                // A separator cannot be the first character, and the check below also refuses one
                // right after a leading minus.
                if ((e.KeyChar == Settings.Literal.DecimalPoint) || (e.KeyChar == Settings.Literal.DecimalComma))
                {
                    e.Handled = true;
                    return false;
                }
            }


            // anything other than digit, control character, minus symbol and comma or Point are prohibited
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar) && (e.KeyChar != Settings.Literal.DecimalPoint) && (e.KeyChar != Settings.Literal.DecimalComma) && (e.KeyChar != Settings.Literal.MinusSymbol))
            {
                // Returns false for every refused key. True is returned only when a digit is
                // refused for exceeding the digit limits.
                e.Handled = true;
                return false; // Suppress input if any key other than number is pressed
            }

            // negative symbol is allowed only as first character
            if ((textBox.Text.Length >= 1) && (e.KeyChar == Settings.Literal.MinusSymbol))
            {
                e.Handled = true;
                return false;
            }

            // negative symbol is prohibited as multiple digits
            if (((e.KeyChar == Settings.Literal.MinusSymbol) && (textBox.Text.IndexOf(Settings.Literal.MinusSymbol) > Settings.GeneralSettings.NotFound)))
            {
                e.Handled = true;
                return false;
            }

            // Textbox must begin with a digit or -. or -,
            if ((textBox.Text.Length == 1) && (textBox.Text.IndexOf(Settings.Literal.MinusSymbol) == 0))
            {
                if ((e.KeyChar == Settings.Literal.DecimalPoint) || (e.KeyChar == Settings.Literal.DecimalComma))
                {
                    e.Handled = true;
                    return false;
                }
            }
            //check whether . or , has already been entered and they are the same
            if ((e.KeyChar == Settings.Literal.DecimalPoint) || (e.KeyChar == Settings.Literal.DecimalComma))
            {
                // A second separator of either kind is refused once the text contains the one
                // stored in DecimalPointChar.
                if (textBox.Text.IndexOf(DecimalPointChar) > Settings.GeneralSettings.NotFound)
                {
                    e.Handled = true;
                    return false;
                }
            }


            // Check to ensure the entred character are in the valid range.


            if (Char.IsDigit(e.KeyChar))
            {
                // With a selection the digit passes, because it replaces the selected text.
                if (textBox.SelectionLength > 0)
                {
                    return false;
                }
                //CASE 1:Textbox is still empty
                //CASE 2:Textbox already has a Character . or , case only number of digits after the decimal point are restricted
                //CASE 3:No Character  . or , are present in textbox
                if ((textBox.Text.IndexOf(Settings.Literal.DecimalPoint) > Settings.GeneralSettings.NotFound) || (textBox.Text.IndexOf(Settings.Literal.DecimalComma) > Settings.GeneralSettings.NotFound))
                {
                    // With a separator present, the limit depends on which side the caret is.
                    // Caret after it, digitsAfter = 1: "12.5" (length 4, separator at 2) refuses
                    // because 4 - 1 > 2, while "12." allows one digit.
                    if (textBox.SelectionStart > textBox.Text.IndexOf(DecimalPointChar))
                    {
                        if (textBox.Text.Length - digitsAfter > textBox.Text.IndexOf(DecimalPointChar))
                        {
                            e.Handled = true;

                            return true;
                        }
                    }
                    else
                    {
                        // Before the separator the index of the separator is the count compared.
                        // With totalDigitsAllowed 4 and digitsAfter 1, "123.4" refuses and "12.4"
                        // allows. A leading minus counts in this index.
                        if ((totalDigitsAllowed - digitsAfter) < textBox.Text.IndexOf(DecimalPointChar) + 1)
                        {
                            e.Handled = true;

                            return true;
                        }
                    }
                }
                else // only for CASE 1
                {

                    // Without a separator, a leading minus is not counted. With limits 4 and 1,
                    // both "123" and "-123" refuse a further digit.
                    int length = textBox.Text.Length;
                    if (textBox.Text.IndexOf(Settings.Literal.MinusSymbol) != Settings.GeneralSettings.NotFound)
                    {
                        length -= 1;

                    }
                    // Current length of the string is already the specified value; Suppress input
                    if ((totalDigitsAllowed - digitsAfter) <= length)
                    {
                        e.Handled = true;
                        return true;
                    }
                }
            }
            return false;


        }

        /// <summary>
        /// This function receives a key pressed event with arguments passed to it, it receives it and processes the validation.
        /// </summary>
        private bool DataGridViewTextValidationInteger(Object sender, KeyPressEventArgs e, int digitsAllowed)
        {

            // Only digits and control keys such as Backspace pass. Signs and separators are
            // consumed.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
                return false; // Suppress input if any key other than number is pressed (+,-)
            }
            var textBox = sender as TextBox;

            if (Char.IsDigit(e.KeyChar))
            {
                // A selection lets the digit through, because it replaces the selected text.
                if (textBox.SelectionLength > 0)
                {
                    return false;
                }
                // A digit is refused once the text already holds digitsAllowed characters, and
                // only then is true returned.
                if (digitsAllowed <= textBox.Text.Length)
                {
                    e.Handled = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the edit was refused. The current cell then gets back _inputTextStore,
        /// and a three-second tooltip is shown at the cell centre.
        /// </summary>
        private bool DataGridViewShowLastPointToolTip(Object sender, DataGridViewCellEventArgs e)
        {

            bool validationFlag = false;
            DataGridView dgv = sender as DataGridView;
            // Validation for Interpolation : if last point is selected as 0 then restore the previous value

            if (dgv != null)
            {
                // A zero typed into the only point (column) that is not "-" is refused and the old
                // value restored, so the table always keeps at least one point.
                if ((dgv.CurrentCell.FormattedValue.ToString().Equals("0")) || (dgv.CurrentCell.FormattedValue.ToString().Equals("00")) || (dgv.CurrentCell.FormattedValue.ToString().Equals("000")) || (dgv.CurrentCell.FormattedValue.ToString().Equals("0000")))
                {
                    validationFlag = true;
                    // Checks the other four point columns of the same row. Finding any one not
                    // equal to "-" clears the flag and accepts the zero.
                    for (int i = 0; i < 5; i++)
                    {
                        if (dgv.CurrentCell.ColumnIndex != i + (int)Settings.TableIndex.AISSOTColumn && dgv[i + (int)Settings.TableIndex.AISSOTColumn, dgv.CurrentCell.RowIndex].Value.ToString() != "-")
                        {
                            validationFlag = false;
                            break;
                        }
                    }
                }
            }
            if (validationFlag)
            {
                DataGridViewCell cell = dgv.CurrentCell;
                // The grid's own cell tooltips are turned off and any earlier code tooltip hidden,
                // so only this message shows.
                Rectangle cellImage = dgv.GetCellDisplayRectangle(dgv.CurrentCell.ColumnIndex, dgv.CurrentCell.RowIndex, false);

                dgv.ShowCellToolTips = false;
                toolTipFromCode.Hide(dgv);

                toolTipFromCode.Show("The table must contain at least one active point.", dgv, cellImage.X + cell.Size.Width / 2,
                    cellImage.Y + cell.Size.Height / 2,
                    3000);

                dgv.CurrentCell.Value = this._inputTextStore;
            }
            return validationFlag;
        }

        /// <summary>
        /// For 4 digits the text reads "This field allows 4 digits only".
        /// </summary>
        private string getToolTipStringInteger(int digits)
        {
            return "This field allows " + digits.ToString() + " digits only";
        }

        /// <summary>
        /// For 3 and 1 the text reads "This field allows 3 digit(s) before the decimal point and 1
        /// digit(s) after".
        /// </summary>
        private string getToolTipStringDouble(int digitsBefore, int digitsAfter)
        {
            return "This field allows " + digitsBefore.ToString() + " digit(s) before the decimal point and " + digitsAfter.ToString() + " digit(s) after";
        }

        /// <summary>
        /// Occurs after a chart element has been painted. It is used to paint the current values 
        /// </summary>
        private void chartInterpolation_PostPaint(object sender, ChartPaintEventArgs e)
        {

            // The marker is drawn only while the disconnect menu item is enabled, and only from
            // paint events of series elements.
            if (disconnectToolStripMenuItem.Enabled == false)
            {
                return;
            }

            if (!(e.ChartElement is Series))
            {
                return;
            }

            ushort ushortRPM;
            float floatFiringAngle;
            // Both labels must parse as numbers, the speed as a ushort and the angle as a float.
            // Otherwise nothing is drawn.
            if (!(ushort.TryParse(lblSpeedValue.Text, out ushortRPM) && float.TryParse(lblFiringAngleValue.Text, out floatFiringAngle)))
            {
                return;
            }
            PointF ptPosition = PointF.Empty;
            // GetPositionFromAxis turns the axis values of the "ChartAreaInterpolation" area into
            // relative chart coordinates. GetAbsolutePoint below converts those to pixels.
            ptPosition.X = (float)e.ChartGraphics.GetPositionFromAxis("ChartAreaInterpolation", AxisName.X, ptPosition.X + ushortRPM);
            ptPosition.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartAreaInterpolation", AxisName.Y, ptPosition.Y + floatFiringAngle);

            ptPosition = e.ChartGraphics.GetAbsolutePoint(ptPosition);

            // draw my point
            Graphics g = e.ChartGraphics.Graphics;

            // The two lines form a red X sixteen pixels wide centred on the operating point.
            g.DrawLine(Pens.Red, new PointF(ptPosition.X + 8f, ptPosition.Y - 8f),
                 new PointF(ptPosition.X - 8f, ptPosition.Y + 8f));
            g.DrawLine(Pens.Red, new PointF(ptPosition.X - 8f, ptPosition.Y - 8f),
                 new PointF(ptPosition.X + 8f, ptPosition.Y + 8f));

            // For 3000 RPM and 12.5 degrees the label reads "(3000 , 12.5)", drawn 10 pixels right
            // of and 12 pixels above the point.
            string text = "(" + ushortRPM.ToString() + " , " + floatFiringAngle.ToString() + ")";
            Font f = new Font("Arial", 16f);
            Brush b = Brushes.Crimson;
            g.DrawString(text, f, b, ptPosition.X + 10f,
                    ptPosition.Y - 12f);
            // The font is created on each paint and disposed here. The brush comes from the shared
            // Brushes set and is not disposed.
            f.Dispose();
        }

        /// <summary>
        /// Is called when the ToolTip requires that the owner draw its text.
        /// </summary>
        private void toolTipFromCode_Draw(object sender, DrawToolTipEventArgs e)
        {
            // Owner drawing keeps the standard background, border and text.
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }

        private void timeOutInfoDisplay_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so it acts once and clears the status message.
            timeOutInfoDisplay.Stop();
            toolStripStatusLabelModbusInfo.Text = Settings.GeneralSettings.EmptyString;
        }

        private void timerClearControlsDisconnected_Tick(object sender, EventArgs e)
        {
            // The timer acts once and resets the controls to their disconnected state.
            timerClearControlsDisconnected.Stop();
            InitializeControlsForDisconnect();
        }

        private void textBoxFiringAngle_Enter(object sender, EventArgs e)
        {
            // Clearing _inputTextStore on entry means buttonCorrectOffsetAngle_Click only disables
            // the button unless the text is stored again before the click.
            this.textBoxFiringAngle.ForeColor = Color.Red;
            _inputTextStore = string.Empty;
        }
    }
}
