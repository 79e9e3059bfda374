/*
 * Mirrors device status reports onto the engine layout controls of the main form. Each public
 * On...Changed handler is first re-posted to the UI thread with BeginInvoke, then parses the
 * reported string and shows, hides, enables or fills controls. The handlers share state: the last
 * working mode, the engine-running flag, the manufacturer type and the firmware version on
 * CommPort. The per-combo "changable" flags are set by the Enter handlers and cleared by the Leave
 * handlers, so a value the user is editing is not overwritten by an incoming report. The result of
 * one handler can depend on the handlers that ran before it: the pickup layout reads the stored
 * working mode, and the sensor handlers read the pickup selection.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

#endregion

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Engine state and the last working mode and manufacturer type the device reported
        private bool IsEngineRunning = false;
        /// <summary>
        /// Holds 1, 2 or 3 once a valid mode is accepted (standard, master, slave, following the
        /// branches in OnWorkingModeChanged). It stays at 0 until then and is put back to 0 when
        /// the user enters the working mode box. Comparisons against 3 pick the slave layout in the
        /// pickup and running-flag handlers.
        /// </summary>
        private int _previousWorkingMode = 0;
        /// <summary>
        /// Only compared with 1 in this file; together with a firmware version of 10000 or less, or
        /// advanced user mode, it allows configuration controls to be enabled.
        /// </summary>
        private ushort _previousManufacturerTypeValue;

        // Set while the user edits the box, so device updates leave it alone
        private bool _comboBoxPickupsChangable = false;
        /// <summary>
        /// Each flag pairs with an Enter/Leave handler pair; the matching device handler skips that
        /// combo while the flag is true.
        /// </summary>
        private bool _comboBoxWorkingModeChangable = false;
        private bool _comboBoxPickupSensorTypeChangable = false;
        private bool _comboBoxPickupSensorTypeBChangable = false;

        #region Device Status Event Region
        public void OnPickUpsChanged(string status)
        {
            // Device callbacks may arrive on a non-UI thread. The handler re-posts itself
            // asynchronously with the same string and returns, so the rest always runs on the UI
            // thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnPickUpsChanged), new object[] { status });
                return;
            }
            // This locking runs before the user-edit check below, so these inputs are disabled for
            // a running engine or a slave unit even while the pickup box has focus.
            if (IsEngineRunning || _previousWorkingMode == 3)
            {
                textBoxVAngle.Enabled = false;
                txtAngleZero.Enabled = false;
                txtNoofTriggers.Enabled = false;
                cbResetMarker.Enabled = false;
            }
            // Convert.ToInt32 throws on text that is not a number and gives 0 for null. A reported
            // 0 becomes SelectedIndex -1 at the assignment below and then takes the final else
            // branch of the layout.
            int pickups = Convert.ToInt32(status);
            // While the user edits the pickup box, the device value is parsed but nothing is
            // changed.
            if (_comboBoxPickupsChangable)
                return;
            // Counts from 1 to 4 map to indexes 0 to 3, so 3 pickups selects index 2. Anything
            // above 4 clears the selection and skips all layout work, including the advanced-user
            // block at the end.
            if (pickups > 4)
            {
                comboBoxPickups.SelectedIndex = -1;
                return;
            }
            comboBoxPickups.SelectedIndex = pickups - 1;
            int index;
            // The whole layout rebuild below is skipped while the engine runs. Controls keep the
            // state they had when the engine started.
            if (!IsEngineRunning)
            {
                // Default captions and offset-angle controls are set first; the index 3 branch
                // later relabels or hides some of them.
                groupBoxFiringAngle.Text = "Firing Order and Individual Timing Adjustment";
                label10.Text = "Firing" + Environment.NewLine + "Sequence";
                lbFiringorder.Text = "Channel" + Environment.NewLine + "Number";
                lbSlaveChNo.Text = "Channel" + Environment.NewLine + "Number";
                groupBoxOffsetAngle.Text = "Offset Angle";
                groupBoxOffseAngle.Visible = true;
                labelOffsetAngle.Visible = true;
                textBoxOffsetAngle.Visible = true;
                labelOffsetUnit.Visible = true;

                // Slave units hide their own firing order and angle inputs
                bool showFiringControls = _previousWorkingMode != 3;
                // Only the first _selectedCylinders entries are touched. Entries beyond the
                // cylinder count keep their current visibility.
                index = 0;
                foreach (ComboBox comboBox in comboBoxFiringOrder)
                {
                    if (index < _selectedCylinders)
                        comboBox.Visible = showFiringControls;
                    index++;
                }
                index = 0;
                foreach (TextBox textBox in numericUpDownFiringAngle)
                {
                    if (index < _selectedCylinders)
                        textBox.Visible = showFiringControls;
                    index++;
                }

                // True when the firmware is outside 9000–9099 and is not 9113. With any other
                // firmware the pickup captions and the proximity controls below are left as they
                // were.
                bool standardFirmware = (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099) &&
                                        CommPort.nfirmwareVer != 9113;

                // Indexes 0 and 1 are single-pickup layouts and hide the second sensor type box;
                // they differ only in the caption of pickup A.
                if (comboBoxPickups.SelectedIndex == 0)
                {
                    if (standardFirmware)
                        lbPickupA.Text = "Trigger Type (Cam/Timing)";
                    cbSensorTypeB.Visible = false;
                    lbPickupB.Visible = false;
                }
                if (comboBoxPickups.SelectedIndex == 1)
                {
                    if (standardFirmware)
                        lbPickupA.Text = "Trigger Type (Crank/Timing)";
                    cbSensorTypeB.Visible = false;
                    lbPickupB.Visible = false;
                }
                // Index 2 is the crank plus cam/reset layout. It shows sensor B and the reset
                // marker, and hides the reset tooth selector and the trigger-count/angle-zero
                // inputs.
                if (comboBoxPickups.SelectedIndex == 2)
                {
                    cbSensorTypeB.Enabled = true;
                    comboBoxResetTooth.Enabled = false;
                    comboBoxResetTooth.Visible = false;
                    labelResetTooth.Visible = false;
                    lbReserMarker.Visible = true;
                    lbReserMarker1.Visible = true;
                    cbResetMarker.Visible = true;
                    if (standardFirmware)
                    {
                        lbPickupA.Text = "Trigger Type (Crank/Timing)";
                        lbPickupB.Text = "Trigger Type (Cam/Reset)";
                    }
                    cbSensorTypeB.Visible = true;
                    lbPickupB.Visible = true;
                    if (standardFirmware)
                    {
                        lbProximityOfResetToCrankTooth.Visible = true;
                        txtProximityOfResetToCrankTooth.Visible = true;
                        lbProximityOfResetToCrankToothUnit.Visible = true;
                        // Asks the communication layer to also fetch the proximity value that
                        // these controls display.
                        CommPort.RequestProximityOfResetToCrankTooth = true;
                    }
                    lbNoofTriggers.Visible = false;
                    txtNoofTriggers.Visible = false;
                    lbAgglezero1.Visible = false;
                    txtAngleZero.Visible = false;
                    lbzeo1.Visible = false;
                    txtAngleZero.Enabled = false;
                    txtNoofTriggers.Enabled = false;

                    // In this layout the slave TDC angles appear only when the unit is a slave
                    // (mode 3); master TDC angles and the adjust button are always hidden.
                    bool showSlaveTdc = _previousWorkingMode == 3;
                    foreach (TextBox textBox in TxtSlaveTDCAngle)
                    {
                        textBox.Visible = showSlaveTdc;
                        lbSlaveTDC.Visible = showSlaveTdc;
                    }
                    foreach (TextBox textBox in TxtMasterTDCAngle)
                    {
                        textBox.Visible = false;
                    }
                    btnAdjTDC.Visible = false;
                }
                else
                {
                    // Index 3 uses a trigger count and an angle zero in place of the offset angle,
                    // so the offset-angle group is hidden and its title cleared.
                    if (comboBoxPickups.SelectedIndex == 3)
                    {
                        groupBoxOffsetAngle.Text = "";
                        groupBoxOffseAngle.Visible = false;
                        labelOffsetAngle.Visible = false;
                        textBoxOffsetAngle.Visible = false;
                        labelOffsetUnit.Visible = false;
                        lbNoofTriggers.Visible = true;
                        txtNoofTriggers.Visible = true;
                        lbAgglezero1.Visible = true;
                        txtAngleZero.Visible = true;
                        lbzeo1.Visible = true;
                        cbSensorTypeB.Enabled = true;
                        cbSensorTypeB.Visible = true;
                        lbPickupB.Visible = true;
                        if (standardFirmware)
                        {
                            lbPickupA.Text = "Trigger Type (Crank/Timing)";
                            lbPickupB.Text = "Trigger Type (Cam/Reset)";
                            lbProximityOfResetToCrankTooth.Visible = true;
                            txtProximityOfResetToCrankTooth.Visible = true;
                            lbProximityOfResetToCrankToothUnit.Visible = true;
                            CommPort.RequestProximityOfResetToCrankTooth = true;
                        }
                        txtAngleZero.Enabled = true;
                        txtNoofTriggers.Enabled = true;
                        lbSlaveTDC.Visible = false;
                        comboBoxResetTooth.Visible = false;
                        labelResetTooth.Visible = false;
                        // Standard and master units (mode below 3) keep the trigger inputs and
                        // gain the master TDC angle table. A slave takes the else branch and hides
                        // all of them.
                        if (_previousWorkingMode < 3)
                        {
                            txtAngleZero.Enabled = true;
                            txtNoofTriggers.Enabled = true;
                            // Only mode 2 (master) also shows the slave TDC column, limited to the
                            // first _selectedCylinders rows.
                            if (_previousWorkingMode > 1)
                            {
                                lbSlaveTDC.Visible = true;
                                index = 0;
                                foreach (TextBox textBox in TxtSlaveTDCAngle)
                                {
                                    if (index < _selectedCylinders)
                                        textBox.Visible = true;
                                    index++;
                                }
                            }
                            else
                            {
                                lbSlaveTDC.Visible = false;
                                foreach (TextBox textBox in TxtSlaveTDCAngle)
                                {
                                    textBox.Visible = false;
                                }
                            }
                            // In this layout the columns are relabelled: the first becomes the
                            // channel number, the firing-order column becomes a TDC angle in
                            // degrees, and the slave column becomes the firing sequence.
                            groupBoxFiringAngle.Text = "Firing Angles and Individual Timing Adjustment";
                            label10.Text = "Channel" + Environment.NewLine + "Number";
                            lbFiringorder.Text = "TDC Angle" + Environment.NewLine + " [deg.]";
                            lbSlaveChNo.Text = "Firing" + Environment.NewLine + "Sequence";
                            index = 0;
                            foreach (TextBox textBox in TxtMasterTDCAngle)
                            {
                                if (index < _selectedCylinders)
                                    textBox.Visible = true;
                                index++;
                            }
                            btnAdjTDC.Visible = true;
                        }
                        else
                        {
                            lbNoofTriggers.Visible = false;
                            txtNoofTriggers.Visible = false;
                            lbAgglezero1.Visible = false;
                            txtAngleZero.Visible = false;
                            lbzeo1.Visible = false;
                            lbProximityOfResetToCrankTooth.Visible = false;
                            txtProximityOfResetToCrankTooth.Visible = false;
                            lbProximityOfResetToCrankToothUnit.Visible = false;
                            CommPort.RequestProximityOfResetToCrankTooth = false;
                            txtAngleZero.Enabled = false;
                            txtNoofTriggers.Enabled = false;
                            lbReserMarker.Visible = false;
                            lbReserMarker1.Visible = false;
                            cbResetMarker.Visible = false;
                        }
                        // Firing order combos are hidden for index 3 in every mode. The
                        // advanced-user block at the end does not bring them back for index 3.
                        foreach (ComboBox comboBox in comboBoxFiringOrder)
                        {
                            comboBox.Visible = false;
                        }
                    }
                    else
                    {
                        // Reached for indexes 0 and 1, and for -1 when the device reported 0
                        // pickups. Every trigger, proximity and TDC control is hidden here.
                        lbNoofTriggers.Visible = false;
                        txtNoofTriggers.Visible = false;
                        lbAgglezero1.Visible = false;
                        txtAngleZero.Visible = false;
                        lbzeo1.Visible = false;
                        lbProximityOfResetToCrankTooth.Visible = false;
                        txtProximityOfResetToCrankTooth.Visible = false;
                        lbProximityOfResetToCrankToothUnit.Visible = false;
                        CommPort.RequestProximityOfResetToCrankTooth = false;
                        txtAngleZero.Enabled = false;
                        txtNoofTriggers.Enabled = false;
                        foreach (TextBox textBox in TxtSlaveTDCAngle)
                        {
                            textBox.Visible = false;
                            lbSlaveTDC.Visible = false;
                        }
                        foreach (TextBox textBox in TxtMasterTDCAngle)
                        {
                            textBox.Visible = false;
                        }
                        btnAdjTDC.Visible = false;
                    }
                    // Runs for every layout except index 2, which disabled the reset tooth
                    // selector above. This line only enables it and never disables it.
                    if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000)
                        comboBoxResetTooth.Enabled = true;
                    // The reset tooth selector is shown only for non-slave units outside the index
                    // 3 layout.
                    if (_previousWorkingMode != 3 && comboBoxPickups.SelectedIndex != 3)
                    {
                        comboBoxResetTooth.Visible = true;
                        labelResetTooth.Visible = true;
                    }
                    // The reset marker belongs only to the index 2 layout, so it is hidden for
                    // every other selection, including index 3.
                    lbReserMarker.Visible = false;
                    lbReserMarker1.Visible = false;
                    cbResetMarker.Visible = false;
                }
            }
            // Advanced users get the full firing tables whether or not the engine is running. Only
            // visibility changes here, and only for the first _selectedCylinders rows.
            if (CommPort.IsAdvancedUser)
            {
                // Index 3 uses TDC angles in place of firing order, so it shows the slave TDC
                // column instead of the firing order combos.
                if (comboBoxPickups.SelectedIndex != 3)
                {
                    index = 0;
                    foreach (ComboBox comboBox in comboBoxFiringOrder)
                    {
                        if (index < _selectedCylinders)
                            comboBox.Visible = true;
                        index++;
                    }
                }
                else
                {
                    index = 0;
                    foreach (TextBox textBox in TxtSlaveTDCAngle)
                    {
                        if (index < _selectedCylinders)
                        {
                            textBox.Visible = true;
                            lbSlaveTDC.Visible = true;
                        }
                        index++;
                    }
                }
                index = 0;
                foreach (TextBox textBox in numericUpDownFiringAngle)
                {
                    if (index < _selectedCylinders)
                        textBox.Visible = true;
                    index++;
                }
                index = 0;
                foreach (TextBox textBox in TxtSlaveFiringAngle)
                {
                    if (index < _selectedCylinders)
                        textBox.Visible = true;
                    index++;
                }
            }
        }

        private void comboBoxPickups_Enter(object sender, EventArgs e)
        {
            // Setting the flag makes OnPickUpsChanged stop overwriting the box until focus leaves
            // it. The text shown on entry is kept in _inputTextStore.
            _comboBoxPickupsChangable = true;
            _inputTextStore = comboBoxPickups.Text;
        }

        private void comboBoxPickups_Leave(object sender, EventArgs e)
        {
            _comboBoxPickupsChangable = false;
        }

        /// <summary>
        /// Receives the working mode as text and switches the form between the standard (1), master
        /// (2) and slave (3) layouts. It then stores the mode for the other handlers to read.
        /// </summary>
        public void OnWorkingModeChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnWorkingModeChanged), new object[] { status });
                return;
            }
            // Empty, null or non-integer text is ignored and leaves the stored mode unchanged.
            if (string.IsNullOrEmpty(status))
                return;
            int workingMode;
            if (!int.TryParse(status, out workingMode))
                return;
            // On tab index 1 with the disconnect flag set, the flag is consumed and the layout is
            // rebuilt even if the mode has not changed. Otherwise a repeat of the stored mode is
            // ignored.
            if (tabControlText.SelectedIndex == 1 && CommPort.disconnectFlag)
                CommPort.disconnectFlag = false;
            else if (_previousWorkingMode == workingMode)
                return;

            // When the user is editing the box, the layout is not touched. The new mode is still
            // stored at the end, so a later identical report is treated as a repeat.
            if (!_comboBoxWorkingModeChangable)
            {
                // Out-of-range modes clear the selection, are logged and return before the stored
                // mode is updated.
                if (workingMode < 1 || workingMode > 3)
                {
                    comboBoxWorkingMode.SelectedIndex = -1;
                    Log.Error("Invalid Working mode from Device : " + workingMode);
                    return;
                }
                comboBoxWorkingMode.SelectedIndex = workingMode - 1;

                // Moving out of slave mode shows a 2-second hint placed 150 px left of and 65 px
                // above the combo's location.
                if (_previousWorkingMode == 3 && workingMode != 3)
                {
                    toolTipFromCode.Show("Please Verify Pickup Sensor Locations.", comboBoxWorkingMode,
                                         new Point(comboBoxWorkingMode.Location.X - 150, comboBoxWorkingMode.Location.Y - 65), 2000);
                    _toolTipOffsetAngleShow = false;
                }

                int index;
                // Mode 1 gives the standard layout only for non-advanced users. In advanced mode,
                // mode 1 falls through to the master layout at the last branch, while mode 3
                // always gives the slave layout.
                if (workingMode == 1 && !CommPort.IsAdvancedUser)
                {
                    // Standard unit
                    groupBoxFiringAngle.Visible = true;
                    label10.Visible = true;
                    lbSlaveIndication.Visible = false;
                    lbMaster.Text = "";
                    textBoxVAngle.Visible = false;
                    lbslave.Visible = false;
                    lbSlaveChNo.Visible = false;
                    lbSlaveOffset.Visible = false;
                    labelResetTooth.Visible = true;
                    labelVAngle.Visible = false;
                    // Cylinder count and V-angle become editable only for manufacturer type 1 or
                    // firmware 10000 and below; otherwise their enabled state is left as it was.
                    if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000)
                        comboBoxCylinders.Enabled = true;
                    comboBoxPickups.Visible = true;
                    cbSensorType.Visible = true;
                    comboBoxResetTooth.Visible = true;
                    textBoxDwellTime.Enabled = true;
                    groupBoxOffseAngle.Visible = true;
                    textBoxOffsetAngle.Enabled = true;
                    if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000)
                        textBoxVAngle.Enabled = true;
                    textBoxSpeedLimit.Enabled = true;
                    textBoxMaxCoilCurrent.Enabled = true;
                    txtCurrentDeviationThres.Enabled = true;
                    labelVAngleUnit.Visible = false;
                    labelPickUp.Visible = true;
                    lbPickupA.Visible = true;
                    lbMaster.Visible = true;
                    lbFiringorder.Visible = true;
                    lbOffsetAngle.Visible = true;
                    groupBoxInterTable1.Visible = true;
                    groupBoxInterTable2.Visible = true;
                    comboBoxAngleMode.Visible = true;
                    chartInterpolation.Visible = true;
                    lblAnalogInput.Visible = true;
                    labelAnalogInput.Visible = true;
                    // A standard unit has no slave columns, so all slave firing order, slave angle
                    // and slave TDC controls are hidden regardless of cylinder count.
                    foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
                    {
                        comboBox.Visible = false;
                    }
                    foreach (TextBox textBox in TxtSlaveFiringAngle)
                    {
                        textBox.Visible = false;
                    }
                    foreach (TextBox textBox in TxtSlaveTDCAngle)
                    {
                        textBox.Visible = false;
                    }
                    lbSlaveTDC.Visible = false;
                }
                else if (workingMode == 3)
                {
                    // Slave unit
                    groupBoxFiringAngle.Visible = false;
                    label10.Visible = false;
                    lbSlaveIndication.Visible = true;
                    labelVAngle.Visible = false;
                    lbMaster.Text = "Slave Unit";
                    textBoxVAngle.Visible = false;
                    labelResetTooth.Visible = false;
                    comboBoxCylinders.Enabled = false;
                    comboBoxPickups.Visible = false;
                    cbSensorType.Visible = false;
                    comboBoxResetTooth.Visible = false;
                    textBoxDwellTime.Enabled = false;
                    groupBoxOffseAngle.Visible = false;
                    textBoxOffsetAngle.Enabled = false;
                    textBoxVAngle.Enabled = false;
                    textBoxSpeedLimit.Enabled = false;
                    textBoxMaxCoilCurrent.Enabled = false;
                    groupBoxInterTable1.Visible = false;
                    groupBoxInterTable2.Visible = false;
                    lbMaster.Visible = false;
                    lbFiringorder.Visible = false;
                    lbOffsetAngle.Visible = false;
                    comboBoxAngleMode.Visible = false;
                    chartInterpolation.Visible = false;
                    lblAnalogInput.Visible = false;
                    labelAnalogInput.Visible = false;
                    lbslave.Visible = false;
                    lbSlaveChNo.Visible = false;
                    lbSlaveOffset.Visible = false;
                    labelVAngleUnit.Visible = false;
                    // Only the first _selectedCylinders slave rows are hidden here. Rows past that
                    // count keep their current visibility.
                    index = 0;
                    foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
                    {
                        if (index < _selectedCylinders)
                            comboBox.Visible = false;
                        index++;
                    }
                    index = 0;
                    foreach (TextBox textBox in TxtSlaveFiringAngle)
                    {
                        if (index < _selectedCylinders)
                            textBox.Visible = false;
                        index++;
                    }
                    index = 0;
                    foreach (TextBox textBox in TxtSlaveTDCAngle)
                    {
                        if (index < _selectedCylinders)
                        {
                            textBox.Visible = false;
                            lbSlaveTDC.Visible = false;
                        }
                        index++;
                    }
                    // Master TDC angles and the adjust button are hidden on every row for a slave.
                    foreach (TextBox textBox in TxtMasterTDCAngle)
                    {
                        textBox.Visible = false;
                    }
                    btnAdjTDC.Visible = false;
                    textBoxMaxCoilCurrent2.Enabled = false;
                    txtVolCurveLenThres.Enabled = false;
                    txtCurrentDeviationThres.Enabled = false;
                    labelPickUp.Visible = false;
                    lbPickupA.Visible = false;
                    lbPickupB.Visible = false;
                }
                else if (workingMode == 2 || CommPort.IsAdvancedUser)
                {
                    // Master unit
                    groupBoxFiringAngle.Visible = true;
                    label10.Visible = true;
                    lbSlaveIndication.Visible = false;
                    textBoxVAngle.Visible = true;
                    labelVAngle.Visible = true;
                    labelPickUp.Visible = false;
                    lbPickupA.Visible = false;
                    lbPickupB.Visible = false;
                    labelResetTooth.Visible = false;
                    labelVAngleUnit.Visible = true;
                    lbMaster.Text = "Master Unit";
                    // Without manufacturer type 1 or firmware 10000 and below, these four controls
                    // keep their previous state rather than being hidden or disabled.
                    if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000)
                    {
                        comboBoxCylinders.Enabled = true;
                        comboBoxPickups.Visible = true;
                        cbSensorType.Visible = true;
                        textBoxVAngle.Enabled = true;
                    }
                    comboBoxResetTooth.Visible = true;
                    textBoxDwellTime.Enabled = true;
                    groupBoxOffseAngle.Visible = true;
                    textBoxOffsetAngle.Enabled = true;
                    textBoxSpeedLimit.Enabled = true;
                    textBoxMaxCoilCurrent.Enabled = true;
                    txtCurrentDeviationThres.Enabled = true;
                    groupBoxInterTable1.Visible = true;
                    groupBoxInterTable2.Visible = true;
                    lbMaster.Visible = true;
                    lbFiringorder.Visible = true;
                    lbOffsetAngle.Visible = true;
                    comboBoxAngleMode.Visible = true;
                    chartInterpolation.Visible = true;
                    lblAnalogInput.Visible = true;
                    labelAnalogInput.Visible = true;
                    lbslave.Visible = true;
                    lbSlaveChNo.Visible = true;
                    lbSlaveOffset.Visible = true;
                    lbSlaveTDC.Visible = true;
                    // The slave columns are shown for the first _selectedCylinders rows so a
                    // master can set the slave unit's firing order and angles.
                    index = 0;
                    foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
                    {
                        if (index < _selectedCylinders)
                            comboBox.Visible = true;
                        index++;
                    }
                    index = 0;
                    foreach (TextBox textBox in TxtSlaveFiringAngle)
                    {
                        if (index < _selectedCylinders)
                            textBox.Visible = true;
                        index++;
                    }
                    index = 0;
                    foreach (TextBox textBox in TxtSlaveTDCAngle)
                    {
                        if (index < _selectedCylinders)
                        {
                            textBox.Visible = true;
                            lbSlaveTDC.Visible = true;
                        }
                        index++;
                    }
                    // These three end up visible in the master layout, overriding the false values
                    // set near the top of this branch.
                    labelPickUp.Visible = true;
                    lbPickupA.Visible = true;
                    labelResetTooth.Visible = true;
                }
            }
            // Reached for every valid mode, including while the user is editing. This is the value
            // later compared in the repeat check and read by the pickup and running-flag handlers.
            _previousWorkingMode = workingMode;
        }

        public void OnCanNodeChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnCanNodeChanged), new object[] { status });
                return;
            }
            // Shows which kind of unit the CAN node reports on the bus. 0 is shown as alone in
            // black, and 1 to 3 as a connected standard, master or slave unit in green.
            // Convert.ToInt32 throws on non-numeric text.
            switch (Convert.ToInt32(status))
            {
                case 0:
                    toolStripStatusLabelCanNoInfo.ForeColor = Color.Black;
                    toolStripStatusLabelCanNoInfo.Text = "Alone on bus ";
                    break;
                case 1:
                    toolStripStatusLabelCanNoInfo.ForeColor = Color.Green;
                    toolStripStatusLabelCanNoInfo.Text = "Standard unit connected ";
                    break;
                case 2:
                    toolStripStatusLabelCanNoInfo.ForeColor = Color.Green;
                    toolStripStatusLabelCanNoInfo.Text = "Master unit connected ";
                    break;
                case 3:
                    toolStripStatusLabelCanNoInfo.ForeColor = Color.Green;
                    toolStripStatusLabelCanNoInfo.Text = "Slave unit connected ";
                    break;
                default:
                    // Unknown values clear the text but leave the colour from the last known
                    // value.
                    toolStripStatusLabelCanNoInfo.Text = "";
                    break;
            }
        }

        public void OnSensorStatusChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnSensorStatusChanged), new object[] { status });
                return;
            }
            // Sensor status is used only by firmware 9000–9099. Other firmware reports sensor
            // types through the trigger disc handlers below.
            if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                return;
            // With fewer than two pickups (index 0, 1 or -1), the value fills sensor A, where 1 to
            // 3 select indexes 0 to 2. Otherwise it fills sensor B, which accepts only 1 and 2.
            if (!_comboBoxPickupSensorTypeChangable && comboBoxPickups.SelectedIndex < 2)
            {
                int sensorType = Convert.ToInt32(status);
                if (sensorType > 0 && sensorType < 4)
                    cbSensorType.SelectedIndex = sensorType - 1;
                else
                    cbSensorType.SelectedIndex = -1;
                // Returns so a one-pickup report never reaches the sensor B branch.
                return;
            }
            if (!_comboBoxPickupSensorTypeBChangable && comboBoxPickups.SelectedIndex >= 2)
            {
                int sensorType = Convert.ToInt32(status);
                if (sensorType > 0 && sensorType < 3)
                    cbSensorTypeB.SelectedIndex = sensorType - 1;
                else
                    cbSensorTypeB.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// In the 9000–9099 firmware range, this report clears and disables sensor B for one-pickup
        /// layouts. In layout index 2 it fills sensor A instead. Index 3 is left unchanged.
        /// </summary>
        public void OnSensorBStatusChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnSensorBStatusChanged), new object[] { status });
                return;
            }
            if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                return;
            if (!_comboBoxPickupSensorTypeBChangable && comboBoxPickups.SelectedIndex < 2)
            {
                cbSensorTypeB.SelectedIndex = -1;
                cbSensorTypeB.Enabled = false;
                return;
            }
            if (!_comboBoxPickupSensorTypeChangable && comboBoxPickups.SelectedIndex == 2)
            {
                // In layout index 2 the B report carries the crank sensor type, so it maps to
                // cbSensorType. 1 to 3 map to indexes 0 to 2, and anything else clears the box.
                int sensorType = Convert.ToInt32(status);
                if (sensorType > 0 && sensorType < 4)
                    cbSensorType.SelectedIndex = sensorType - 1;
                else
                    cbSensorType.SelectedIndex = -1;
            }
        }

        public void OnTriggerDiscTypeChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnTriggerDiscTypeChanged), new object[] { status });
                return;
            }
            // Trigger disc types apply to firmware outside 9000–9099, including 9113. Only 1 and 2
            // are valid, giving indexes 0 and 1.
            if ((CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099) && !_comboBoxPickupSensorTypeChangable)
            {
                int discType = Convert.ToInt32(status);
                if (discType > 0 && discType < 3)
                    cbSensorType.SelectedIndex = discType - 1;
                else
                    cbSensorType.SelectedIndex = -1;
            }
        }

        public void OnTriggerDiscTypeBChanged(string type)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnTriggerDiscTypeBChanged), new object[] { type });
                return;
            }
            // Mirrors OnTriggerDiscTypeChanged for the second pickup. The skip depends on the
            // sensor B edit flag, so editing the A box does not block it.
            if ((CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099) && !_comboBoxPickupSensorTypeBChangable)
            {
                int discType = Convert.ToInt32(type);
                if (discType > 0 && discType < 3)
                    cbSensorTypeB.SelectedIndex = discType - 1;
                else
                    cbSensorTypeB.SelectedIndex = -1;
            }
        }

        private void comboBoxWorkingMode_Enter(object sender, EventArgs e)
        {
            // Zeroing the stored mode makes the next device report pass the repeat check in
            // OnWorkingModeChanged. While the box has focus, checks against mode 3 in other
            // handlers see a non-slave unit.
            _comboBoxWorkingModeChangable = true;
            _inputTextStore = comboBoxWorkingMode.Text;
            _previousWorkingMode = 0;
        }

        private void comboBoxWorkingMode_Leave(object sender, EventArgs e)
        {
            _comboBoxWorkingModeChangable = false;
        }

        /// <summary>
        /// Locks the configuration when the device reports running (1) and unlocks it for any other
        /// integer. The outcome is passed to the output flags form when that form is open.
        /// </summary>
        public void OnEnginRunningFlagChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnEnginRunningFlagChanged), new object[] { status });
                return;
            }
            if (string.IsNullOrEmpty(status))
                return;
            int runningFlag;
            if (!int.TryParse(status, out runningFlag))
                return;

            // Locking sets IsEngineRunning, which makes OnPickUpsChanged skip its layout rebuild
            // and disable the V-angle and trigger inputs. CommPort is told as well.
            if (runningFlag == 1)
            {
                // Lock the configuration while the engine runs
                comboBoxCylinders.Enabled = false;
                comboBoxWorkingMode.Enabled = false;
                comboBoxPickups.Enabled = false;
                cbSensorType.Enabled = false;
                comboBoxResetTooth.Enabled = false;
                cbSensorTypeB.Enabled = false;
                cbResetMarker.Enabled = false;
                textBoxVAngle.Enabled = false;
                IsEngineRunning = true;
                comboBoxManufacturer.Enabled = false;
                comboBoxManufacturerType.Enabled = false;
                CommPort.IsEngineRunningFlag = true;
                foreach (ComboBox comboBox in comboBoxFiringOrder)
                {
                    comboBox.Enabled = false;
                }
                foreach (TextBox textBox in TxtMasterTDCAngle)
                {
                    textBox.Enabled = false;
                }
                btnAdjTDC.Enabled = false;
                foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
                {
                    comboBox.Enabled = false;
                }
                loadConfigurationSettingsToolStripMenuItem.Enabled = false;
                firmwareUpdateToolStripMenuItem.Enabled = false;
            }
            else
            {
                // Manufacturer type 1 or advanced mode re-enables the full set, including working
                // mode and reset tooth. Otherwise non-slave units on firmware 10000 and below get
                // the basic inputs back.
                if (_previousManufacturerTypeValue == 1 || CommPort.IsAdvancedUser)
                {
                    comboBoxCylinders.Enabled = true;
                    comboBoxPickups.Enabled = true;
                    cbSensorType.Enabled = true;
                    textBoxVAngle.Enabled = true;
                    comboBoxWorkingMode.Enabled = true;
                    comboBoxResetTooth.Enabled = true;
                }
                else
                {
                    if (_previousWorkingMode != 3 && CommPort.nfirmwareVer <= 10000)
                    {
                        comboBoxCylinders.Enabled = true;
                        comboBoxPickups.Enabled = true;
                        cbSensorType.Enabled = true;
                        textBoxVAngle.Enabled = true;
                    }
                    if (CommPort.nfirmwareVer <= 10000)
                        comboBoxWorkingMode.Enabled = true;
                }
                IsEngineRunning = false;
                CommPort.IsEngineRunningFlag = false;
                // The crank plus cam layout (index 2) uses the reset marker instead of the reset
                // tooth, so this overrides the reset tooth enabling done just above.
                if (comboBoxPickups.SelectedIndex == 2)
                {
                    comboBoxResetTooth.Enabled = false;
                    cbSensorTypeB.Enabled = true;
                    cbResetMarker.Enabled = true;
                }
                // The same rule enables or disables both the master and slave firing order combos
                // on every row.
                bool firingOrderEditable = _previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000 ||
                                           CommPort.IsAdvancedUser;
                foreach (ComboBox comboBox in comboBoxFiringOrder)
                {
                    comboBox.Enabled = firingOrderEditable;
                }
                foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
                {
                    comboBox.Enabled = firingOrderEditable;
                }
                // Master TDC angle boxes stay disabled even after the engine stops, while
                // btnAdjTDC is re-enabled.
                foreach (TextBox textBox in TxtMasterTDCAngle)
                {
                    textBox.Enabled = false;
                }
                btnAdjTDC.Enabled = true;
                loadConfigurationSettingsToolStripMenuItem.Enabled = true;
                firmwareUpdateToolStripMenuItem.Enabled = true;
                // Manufacturer selection is re-enabled only on firmware above 10000; on older
                // firmware it keeps its current state.
                if (CommPort.nfirmwareVer > 10000)
                {
                    comboBoxManufacturerType.Enabled = true;
                    comboBoxManufacturer.Enabled = true;
                }
            }
            // Runs on both paths, so the output flags form sees every parsed running flag, not
            // only changes.
            if (_OutputflagsFormOpened)
                formOutPutFlags.nBoutRunningFlagChanged(runningFlag);
        }

        /// <summary>
        /// Formats a fixed-point integer as text with digitsAfter decimals. The integer is
        /// zero-padded to at least digitsAfter + 1 digits, and the culture's decimal separator is
        /// inserted digitsAfter characters from the end. For example, 125 with 2 gives "125" and
        /// then "1.25", and 5 with 2 gives "005" and then "0.05".
        /// </summary>
        private string convertDigitsToDouble(int inputNumber, int digitsAfter)
        {
            string result;
            switch (digitsAfter)
            {
                case 1:
                    result = inputNumber.ToString("00");
                    break;
                case 2:
                    result = inputNumber.ToString("000");
                    break;
                case 3:
                    result = inputNumber.ToString("0000");
                    break;
                case 4:
                    result = inputNumber.ToString("00000");
                    break;
                default:
                    // Digit counts other than 1 to 4 return the five-digit padded number with no
                    // separator, so 42 gives "00042".
                    return inputNumber.ToString("00000");
            }
            int length = result.Length;
            // Uses the current culture, so the same value can display as "1,25" on systems whose
            // separator is a comma.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (length >= digitsAfter)
                result = result.Insert(length - digitsAfter, separator);
            return result;
        }

        /// <summary>
        /// The reverse of convertDigitsToDouble: "12.5" with 1 digit gives "125", "12" gives "120".
        /// A leading minus sign stays in front of the integer part, so signed text converts the
        /// same way and the caller's TryParse decides whether the sign is allowed.
        /// </summary>
        private static string ConvertDoubleToIntegerDigits(string inputText, int digitsAfterPoint, bool signed)
        {
            // Forwards the text and the digit count to FormAdjTDC.ConvertDoubleToIntegerDigits, so
            // both forms convert user input the same way.
            return FormAdjTDC.ConvertDoubleToIntegerDigits(inputText, digitsAfterPoint);
        }

        public void OnCoilsCurrentChanged(ushort[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayDelegate(OnCoilsCurrentChanged), new object[] { dataArray });
                return;
            }
            // Reads exactly eight entries from dataArray and writes eight labels. Each raw value
            // is shown with two decimals, so 1234 appears as "12.34".
            for (int coil = 0; coil < 8; coil++)
            {
                lblCoilCurrentValue[coil].Text = convertDigitsToDouble(dataArray[coil], 2);
            }
        }
        #endregion
    }
}
