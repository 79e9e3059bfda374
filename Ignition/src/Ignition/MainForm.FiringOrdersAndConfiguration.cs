/*
 * Connects the form's eight-entry firing-order, firing-angle and TDC-angle controls, the cam reset
 * angle box and the flywheel tooth count box to a shared write queue, and lets device updates
 * refresh those controls. Most edits follow one path. Enter marks the control as being edited and
 * saves its text in _inputTextStore. Key handlers filter keystrokes. Leave, the Enter key or a
 * combo commit then converts the value and enqueues a WrittenItem on UpdatedItems.WrittenItems
 * under UpdatedItems.LockerWritten. The On...Changed callbacks re-post themselves to the GUI
 * thread with BeginInvoke and skip any control whose edit flag is set, so incoming data does not
 * overwrite a value being typed. The menu handlers read HoldingRegister entries from XML into
 * UpdatedItems lists and raise ReadingConfiguration or WritingConfiguration together with
 * TabPageChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Configuration;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml;
using System.Security.AccessControl;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Appender;
using log4net.Config;
using System.Runtime.CompilerServices;
using PerpetuumSoft.Instrumentation;
using PerpetuumSoft.Instrumentation.Windows.Forms;


namespace Ignition
{
    public partial class MainForm : Form
    {
		/// <summary>
		/// Per-entry flags for indices 0 to 7, set while the matching combo box or text box has
		/// focus, so the On...Changed callbacks leave that entry's text alone. The index comes from
		/// the control's Name, so these arrays only fit controls named "0" through "7".
		/// </summary>
		private bool[] _comboBoxFiringOrdersEditEnabled = new bool[8];
		private bool[] _comboBoxSlaveFiringOrdersEditEnabled = new bool[8];
		private bool[] _txtMasterTDCAngleEditEnabled = new bool[8];
		/// <summary>
		/// True after a mouse button is released over firing-angle control i;
		/// numericUpDownValidationDouble reads it to decide what the Enter key does.
		/// </summary>
		private bool[] _numericUpDownFiringAngleMousedUp = new bool[8];
		/// <summary>
		/// The edit flag holds off OnFlyWheelTeethChanged while the teeth box is being edited. The
		/// moused-up flag below is passed by ref to NumericTextValidationInteger.
		/// </summary>
		private bool _numericUpDownFlyWheelTeethEditEnabled = false;
		private bool _numericUpDownFlyWheelTeethMousedUp = false;
		/// <summary>
		/// Passed by ref to the six-argument numericUpDownValidationDouble overload; the cam reset
		/// angle has no edit flag of its own.
		/// </summary>
		private bool _numericUpDownCamResetAngleMousedUp = false;

		#region Events
		#region Leave
        /// <summary>
        /// Key filter for the slave TDC angle boxes. Escape blanks the box and drops focus, and
        /// Enter drops focus too. Every other key goes through TextValidationDouble with one digit
        /// after the point and four in all, and the hint tooltip is shown whenever that call
        /// returns true.
        /// </summary>
        private void TxtSlaveTDCAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox Temp = sender as TextBox;
            if (e.KeyChar == (char)27) //escape
            {
                Temp.Text = "";
                this.ActiveControl = null;
                // Marking Escape handled keeps the character out of the box, and returning early
                // skips validation and the tooltip.
                e.Handled = true;
                return;
            }
            
            bool validKey = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 4, false);

            // The hint from the previous keystroke is hidden first, so only the latest one shows;
            // a new one stays up for 2000 ms, 300 px left of and 150 px above the box.
            toolTipFromCode.Hide(Temp);
            if (validKey)
            {
                toolTipFromCode.Show(getToolTipStringDouble(3, 1), Temp, new Point(Temp.Location.X - 300, Temp.Location.Y - 150), 2000);
            }
            
            if (e.KeyChar == '\r') //Enter key
            {
                // Clearing ActiveControl moves focus off the box, which raises its Leave event;
                // Enter itself is not marked handled.
                this.ActiveControl = null;
            }
        }

        /// <summary>
        /// Starts an edit of master TDC box iDx. The flag stops OnMasterTDCAngleChanged from
        /// overwriting the text, the text is kept in _inputTextStore for Leave to compare, and the
        /// red colour marks the box as being edited.
        /// </summary>
        private void TxtMasterTDCAngle_Enter(object sender, EventArgs e)
        {
            TextBox myTextBox = sender as TextBox;
            if (myTextBox == null)
            {
                return;
            }
            ushort iDx;
            // The box's Name must be its index digits, for example "3" for entry 3; any other name
            // ends the handler with nothing marked.
            if (!ushort.TryParse(myTextBox.Name, out iDx))
            {
                return;
            }

            _txtMasterTDCAngleEditEnabled[iDx] = true;
            _inputTextStore = myTextBox.Text;
            myTextBox.ForeColor = Color.Red;
        }

        /// <summary>
        /// Ends an edit of master TDC box iDx and queues one single-register write when the text
        /// changed. Every exit path after the index is found clears the edit flag, so the next
        /// OnMasterTDCAngleChanged refreshes the box again.
        /// </summary>
        private void TxtMasterTDCAngle_Leave(object sender, EventArgs e)
        {
            TextBox myTextBox = sender as TextBox;
            if (myTextBox == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(myTextBox.Name, out iDx))
            {
                return;
            }

            myTextBox.ForeColor = Color.Black;
            // A blank box, as Escape leaves it, means there is nothing to write.
            if (string.IsNullOrEmpty(myTextBox.Text.ToString().Trim()))
            {
                _txtMasterTDCAngleEditEnabled[iDx] = false;
                return;
            }
            
            //equal value as before, no changes
            if (myTextBox.Text.Equals(_inputTextStore))
            {
                _txtMasterTDCAngleEditEnabled[iDx] = false;
                return;
            }
            //cast allowed char
            string str = ConvertDoubleToIntegerDigits(myTextBox.Text, 1, true);

            //conver ok
            short val;
            // The text from ConvertDoubleToIntegerDigits (one digit after the point, true as its
            // third argument) must fit a short. Otherwise nothing is queued, but the flag and the
            // text are still reset below.
            if (short.TryParse(str, out val))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    // The register address is 45130 plus the index, so entry 3 writes register
                    // 45133 with 312 + 3 = 315 as the last WrittenItem argument. Every enqueue in
                    // this file takes the same LockerWritten lock.
                    UpdatedItems.WrittenItems.Enqueue(
                        new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(45130 + iDx), val, 312 + iDx));
                }

            }
            _txtMasterTDCAngleEditEnabled[iDx] = false;
            
            // Blanking the box after queuing leaves it empty until the next
            // OnMasterTDCAngleChanged fills in the value the device reports.
            myTextBox.Text = "";
        }
        /// <summary>
        /// Same keystroke filter as the slave TDC boxes, used for the master TDC boxes.
        /// </summary>
        private void TxtMasterTDCAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox Temp = sender as TextBox;
            
            if (e.KeyChar == (char)27) //escape
            {
                // The text is blanked before focus is dropped, so TxtMasterTDCAngle_Leave sees an
                // empty box, writes nothing and only clears the edit flag.
                Temp.Text = "";
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }
            
            bool validKey = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 4, false);
    
            toolTipFromCode.Hide(Temp);
            if (validKey)
            {
                toolTipFromCode.Show(getToolTipStringDouble(3, 1), Temp, new Point(Temp.Location.X - 300, Temp.Location.Y - 150), 2000);
            }
            
            if (e.KeyChar == '\r') //Enter key
            {
                // Dropping focus raises TxtMasterTDCAngle_Leave, which is where the typed value is
                // compared and queued.
                this.ActiveControl = null;
            }
            
        }
		#endregion

		#region OnChanged
        /// <summary>
        /// Keystroke check for a firing-angle NumericUpDown, indexed by its Tag. It returns 0 when
        /// nothing more is to be done (key passed through or swallowed), 1 when a digit is refused
        /// for going over the digit limits so the caller can show a hint, and 2 when Enter is
        /// pressed and the mouse-up flag for that index is not set.
        /// </summary>
        private int numericUpDownValidationDouble(object sender, KeyPressEventArgs e, Control focusObject, int digitsAfter, int totalDigitsAllowed)
        {
            NumericUpDown temp = sender as NumericUpDown;

            // Child 1 of the NumericUpDown is taken as its edit box; the direct cast throws if
            // that child is not a TextBox.
            TextBox Temp = (TextBox)temp.Controls[1];
            if (Temp == null)
            {
                return (0);
            }

            ushort iDx;
            // The mouse handlers take the index from Name, but this method reads it from Tag.
            if (!ushort.TryParse(temp.Tag.ToString(), out iDx))
            {
                return (0);
            }
            
            if (e.KeyChar == '\r')  //enter key
            {
                e.Handled = true;
                // After a mouse release on this control, Enter only sends focus to focusObject and
                // reports 0 instead of 2.
                if (this._numericUpDownFiringAngleMousedUp[iDx])
                {
                    focusObject.Focus();
                    return (0);    //already moved one step forward
                }
                else
                {
                    return (2);     //valid
                }
            }


            // Control characters such as Backspace pass through; any other key that is not a digit
            // or '.' is swallowed.
            if (!char.IsControl(e.KeyChar)
                                    && !char.IsDigit(e.KeyChar)
                                    && (e.KeyChar != '.'))
            {
                e.Handled = true;
                return (0); //invalid
            }
            
            // only allow one decimal point
            if (e.KeyChar == '.' && Temp.Text.IndexOf('.') > -1)
            {
                e.Handled = true;
                return (0);
            }

            // only allow digitsAfter digits after the decimal point
            if (char.IsDigit(e.KeyChar))
            {
                //selected some text, such as ctrl+a
                if (Temp.SelectionLength > 0)
                {
                    // With text selected the digit replaces the selection, so the length checks
                    // below are skipped and the key goes through unhandled.
                    return (0);
                }

                if (Temp.Text.IndexOf('.') > -1)
                {
                    // Caret after the point: a digit is refused once the fraction is full. With
                    // digitsAfter 1, "12." gives 3 - 1 = 2, not above the point index 2, so a
                    // digit is allowed; "12.5" gives 3 > 2, so the next one is refused.
                    if (Temp.SelectionStart > Temp.Text.IndexOf('.'))
                    {
                        if (Temp.Text.Length - digitsAfter > Temp.Text.IndexOf('.'))
                        {
                            e.Handled = true;
                            return (1);
                        }
                    }
                    else
                    {
                        // Caret before the point: the integer part may hold totalDigitsAllowed -
                        // digitsAfter digits, which is 3 for 4 and 1. For "12.4" the point is at
                        // index 2 and 3 < 3 is false, so a digit is allowed; for "123.4" it is at
                        // 3 and 3 < 4, so the digit is refused.
                        if (totalDigitsAllowed - digitsAfter < Temp.Text.IndexOf('.') + 1)
                        {        //future error
                            e.Handled = true;
                            return (1);
                        }
                    }
                }
                else
                {
                    // No point yet: with 4 and 1, "123" has length 3 and 3 <= 3, so a fourth
                    // integer digit is refused and 1 is returned.
                    if (totalDigitsAllowed - digitsAfter <= Temp.Text.Length)
                    {        //future error
                        e.Handled = true;
                        return (1);
                    }
                }
            }
            // Accepted digits, Backspace and the first '.' all end here with 0 and are not marked
            // handled.
            return (0);
        }

        /// <summary>
        /// Device update for the eight firing angles; dataArray needs at least eight entries. Off
        /// the GUI thread the method re-posts itself with BeginInvoke and returns at once, so the
        /// update runs later on the GUI thread.
        /// </summary>
        public void OnFiringAnglesChanged(short[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new ShortArrayDelegate(OnFiringAnglesChanged), new object[] { dataArray });
                return;
            }
            
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                // Each control is enabled on every update, even one being edited; only its text is
                // held back while _numericUpDownFiringAngleEditEnabled is set.
                numericUpDownFiringAngle[i].Enabled = true;
                if (_numericUpDownFiringAngleEditEnabled[i] == false)
                {
                    // The raw value is shown through convertDigitsToDouble with 1 as its second
                    // argument, the same count of digits after the point that the key filters
                    // allow.
                    numericUpDownFiringAngle[i].Text = convertDigitsToDouble(dataArray[i], 1);
                }
            }
        }
        /// <summary>
        /// Same marshaling; each combo box shows the raw firing order number unless it is being
        /// edited.
        /// </summary>
        public void OnFiringOrdersChanged(ushort[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new UShortArrayDelegate(OnFiringOrdersChanged), new object[] { dataArray });
                return;
            }
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                if (_comboBoxFiringOrdersEditEnabled[i] == false)
                {
                    comboBoxFiringOrder[i].Text = dataArray[i].ToString();
                }
            }
        }
        /// <summary>
        /// Slave firing angles, formatted as in OnFiringAnglesChanged and held back per entry by
        /// _txtSlaveFiringAngleEditEnabled.
        /// </summary>
        public void OnSlaveFiringAnglesChanged(short[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new ShortArrayDelegate(OnSlaveFiringAnglesChanged), new object[] { dataArray });
                return;
            }
            
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                if (_txtSlaveFiringAngleEditEnabled[i] == false)
                {
                    TxtSlaveFiringAngle[i].Text = convertDigitsToDouble(dataArray[i], 1);
                }
            }
        }
        /// <summary>
        /// Slave firing orders, held back by _comboBoxSlaveFiringOrdersEditEnabled, which is set
        /// only between the combo's Enter and Leave.
        /// </summary>
        public void OnSlaveFiringOrdersChanged(ushort[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new UShortArrayDelegate(OnSlaveFiringOrdersChanged), new object[] { dataArray });
                return;
            }
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                if (_comboBoxSlaveFiringOrdersEditEnabled[i] == false)
                {
                    comboBoxSlaveFiringOrder[i].Text = dataArray[i].ToString();
                }
            }
        }

        /// <summary>
        /// Slave TDC angles arrive as ushort but are shown through the same one-decimal formatting
        /// as the signed firing angles.
        /// </summary>
        public void OnSlaveTDCAngleChanged(ushort[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new UShortArrayDelegate(OnSlaveTDCAngleChanged), new object[] { dataArray });
                return;
            }
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                if (_txtSlaveTDCAngleEditEnabled[i] == false)
                {
                    TxtSlaveTDCAngle[i].Text = convertDigitsToDouble(dataArray[i], 1);
                }
            }
        }
        /// <summary>
        /// Master TDC angles. Besides the eight text boxes, the whole array is passed to the TDC
        /// adjustment form when _AdjTDCFormOpened is set, whether or not a box is being edited.
        /// </summary>
        public void OnMasterTDCAngleChanged(ushort[] dataArray)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new UShortArrayDelegate(OnMasterTDCAngleChanged), new object[] { dataArray });
                return;
            }
            //We're now on the GUI thread...
            for (int i = 0; i < 8; i++)
            {
                if (_txtMasterTDCAngleEditEnabled[i] == false)
                {
                    TxtMasterTDCAngle[i].Text = convertDigitsToDouble(dataArray[i], 1);
                }
            }
            
            //dataArray is ushort
            if (_AdjTDCFormOpened)
                formAdjTDC.UpdateTDCm(dataArray);
        }
		#endregion

		#region firing angle
        /// <summary>
        /// A mouse press on firing-angle control iDx clears its moused-up flag, and the matching
        /// release sets it again.
        /// </summary>
        private void numericUpDownFiringAngle_MouseDown(object sender, MouseEventArgs e)
        {
            NumericUpDown temp = sender as NumericUpDown;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _numericUpDownFiringAngleMousedUp[iDx] = false;
        }

        /// <summary>
        /// Sets the moused-up flag and takes focus off the control, which raises its Leave event.
        /// </summary>
        private void numericUpDownFiringAngle_MouseUp(object sender, MouseEventArgs e)
        {
            NumericUpDown temp = sender as NumericUpDown;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _numericUpDownFiringAngleMousedUp[iDx] = true;
            this.ActiveControl = null;
        }
		#endregion

		#region firing order
        /// <summary>
        /// Committing a list choice queues the firing order at once instead of waiting for Leave.
        /// </summary>
        private void comboBoxFiringOrder_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            // The value is the selected position plus one, so the first item writes 1. Entry iDx
            // goes to register 45000 + iDx with 95 + iDx as the last argument; for example, entry
            // 2 writes register 45002 with 97.
            ushort value = (ushort)(temp.SelectedIndex + 1);
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(
                    new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(45000 + iDx), value, (byte)(95 + iDx)));
                // Clearing the selection blanks the box until OnFiringOrdersChanged shows the
                // value the device reports.
                temp.SelectedIndex = -1;
            }
            // Moving focus to the chart raises this combo's Leave, which clears its edit flag so
            // that refresh is not skipped.
            chartInterpolation.Focus();
        }
        /// <summary>
        /// Marks combo iDx as being edited, so OnFiringOrdersChanged leaves its text alone while
        /// the user is choosing.
        /// </summary>
        private void comboBoxFiringOrder_Enter(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _comboBoxFiringOrdersEditEnabled[iDx] = true;
            _inputTextStore = temp.Text;
        }

        /// <summary>
        /// Only clears the edit flag; the write happens in SelectionChangeCommitted.
        /// </summary>
        private void comboBoxFiringOrder_Leave(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _comboBoxFiringOrdersEditEnabled[iDx] = false;
        }
		#endregion

		#region Slave firing order
        /// <summary>
        /// Slave version of the commit handler: entry iDx writes register 45150 + iDx with 237 +
        /// iDx as the last argument. For example, entry 7 gives 45157 and 244, which still fits in
        /// a byte.
        /// </summary>
        private void comboBoxSlaveFiringOrder_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            ushort value = (ushort)(temp.SelectedIndex + 1);
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(
                    new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(45150 + iDx), value, (byte)(237 + iDx)));
                temp.SelectedIndex = -1;
            }
            // Focus leaves the combo, so its Leave clears the slave edit flag and
            // OnSlaveFiringOrdersChanged can refill the blanked box.
            chartInterpolation.Focus();
        }

        /// <summary>
        /// Enter and Leave below pair up like the master combos, guarding
        /// OnSlaveFiringOrdersChanged for the time the combo has focus.
        /// </summary>
        private void comboBoxSlaveFiringOrder_Enter(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _comboBoxSlaveFiringOrdersEditEnabled[iDx] = true;
            _inputTextStore = temp.Text;
        }
        private void comboBoxSlaveFiringOrder_Leave(object sender, EventArgs e)
        {
            ComboBox temp = sender as ComboBox;
            if (temp == null)
            {
                return;
            }
            ushort iDx;
            if (!ushort.TryParse(temp.Name, out iDx))
            {
                return;
            }

            _comboBoxSlaveFiringOrdersEditEnabled[iDx] = false;
        }
		#endregion
                #endregion

        #region MenuStrip
        /// <summary>
        /// Save flow. It proposes a timestamped file name, checks write permission, loads the
        /// register list from ConfigurationTemplate.xml into UpdatedItems.ConfigurationTemplat, and
        /// then sets ReadingConfiguration and TabPageChanged. No file is written in this method;
        /// only the chosen path is stored in UpdatedItems.ConfigurationSaveFilePath.
        /// </summary>
        private void saveConfigSettingsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            DateTime Datefilename = DateTime.Now;
            // The yyyyMMdd_HHmmss stamp runs from year down to second, so saved names sort in time
            // order.
            string dtfmt = Datefilename.ToString("yyyyMMdd_HHmmss");
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = "IgnitionConfiguration_" + dtfmt;
            dlg.Filter = "LEF|*.lef|*.*|";
            dlg.OverwritePrompt = true;
            dlg.InitialDirectory = @"C:\IgnitionData\SettingFiles\";
            DialogResult result = dlg.ShowDialog(this);
            // Cancelling the dialog returns before any menu item is disabled.
            if (result != DialogResult.OK)
            {
                return;
            }
            
            // Both menu items are disabled while the save runs.
            saveConfigSettingsToolStripMenuItem1.Enabled = false;
            loadConfigurationSettingsToolStripMenuItem.Enabled = false;

            UpdatedItems.ConfigurationSaveFilePath = dlg.FileName;
            // The menu items are already disabled at this point, so this failure path turns them
            // back on before returning.
            if (!HasWritePermission(UpdatedItems.ConfigurationSaveFilePath))
            {
                MessageBox.Show(UpdatedItems.ConfigurationSaveFilePath + "\n This File PATH Don't Have Permission to write",
                    "Directory Permisssion Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                saveConfigSettingsToolStripMenuItem1.Enabled = true;
                loadConfigurationSettingsToolStripMenuItem.Enabled = true;
                return;
            }

            // The name is relative, so the template is looked up in the process's current
            // directory. If it is missing, the list stays empty and the flags below are still
            // raised.
            string file = "ConfigurationTemplate.xml";
            UpdatedItems.ConfigurationTemplat.Clear();
            
            

            if (File.Exists(file))
            {
                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    // With no resolver, the reader fetches no external entities or DTDs.
                    reader.XmlResolver = null;
                    // Counter i tracks one register. A HoldingRegister start adds 1 and an ID that
                    // parses as ushort adds 1, so i reaches 2 only when both were seen since the
                    // last Value.
                    int i = 0;
                    ushort iD = 0;
                    short iVal = 0;
                    string name = " ";

                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            switch (reader.Name)
                            {
                                case "Configuration":
                                    break;
                                #region HoldingRegister Search
                                case "HoldingRegister":
                                    i++;
                                    break;
                                case "ID":
                                    if (ushort.TryParse(reader.ReadString(), out iD))
                                    {
                                        i++;
                                    };
                                    break;
                                case "Name":
                                    // Name is not reset between registers, so a register without a
                                    // Name reuses the previous register's name.
                                    name = reader.ReadString();
                                    break;
                                case "Value":
                                    short tempIn;
                                    // For
                                    // <HoldingRegister><ID>45000</ID><Name>x</Name><Value>3</Value></HoldingRegister>,
                                    // i goes to 1 and then 2, and (45000, "x", 3) is added. A
                                    // Value after an ID that did not parse sees i = 1 and is
                                    // skipped.
                                    if (i == 2)
                                    {
                                        if (short.TryParse(reader.ReadString(), out tempIn))
                                        {
                                            iVal = tempIn;
                                            UpdatedItems.ConfigurationTemplat.Add(new ConfigurationRegister(iD, name, iVal));
                                        }
                                    }
                                    // Every Value resets the counter whether or not it was added,
                                    // so each register needs its own HoldingRegister and ID.
                                    i = 0;
                                    break;
                                #endregion
                            }
                        }
                    }
                }
            }
            // On this path the menu items stay disabled; this method does not re-enable them.
            UpdatedItems.ReadingConfiguration = true;
            // TabPageChanged is only written under LockerTabPage.
            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.TabPageChanged = true;
            }
        }

        /// <summary>
        /// This walks both explicit and inherited ACL rules for the file, or for its folder if the
        /// file does not exist yet. Any matching Deny returns false at once; otherwise a matching
        /// Allow is needed. Any other exception than the platform having no ACLs counts as no
        /// permission.
        /// </summary>
        private static bool HasWritePermission(string FilePath)
        {
            try
            {
                FileSystemSecurity security;
                // An existing file is checked against its own ACL, and a new file against the ACL
                // of the folder it would be created in.
                if (File.Exists(FilePath))
                {
                    security = File.GetAccessControl(FilePath);
                }
                else
                {
                    security = Directory.GetAccessControl(Path.GetDirectoryName(FilePath));
                }
                // Both explicit and inherited rules are included, with identities requested as
                // account names.
                var rules = security.GetAccessRules(true, true, typeof(NTAccount));

                var currentuser = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                bool result = false;
                foreach (FileSystemAccessRule rule in rules)
                {
                    // Rules that grant or deny neither WriteData nor Write say nothing about
                    // writing and are skipped.
                    if (0 == (rule.FileSystemRights &
                        (FileSystemRights.WriteData | FileSystemRights.Write)))
                    {
                        continue;
                    }

                    // An identity that still reads as a SID string (starting "S-1-") is matched as
                    // a SecurityIdentifier. Any other identity is matched by account or group name
                    // against the current Windows user.
                    if (rule.IdentityReference.Value.StartsWith("S-1-"))
                    {
                        var sid = new SecurityIdentifier(rule.IdentityReference.Value);
                        if (!currentuser.IsInRole(sid))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!currentuser.IsInRole(rule.IdentityReference.Value))
                        {
                            continue;
                        }
                    }

                    // A matching Deny wins at once even if an Allow was already seen; an Allow
                    // only sets result, and the loop keeps looking for a Deny.
                    if (rule.AccessControlType == AccessControlType.Deny)
                        return false;
                    if (rule.AccessControlType == AccessControlType.Allow)
                        result = true;
                }
                // Without a matching Allow rule, including when the rule list is empty, the result
                // is false.
                return result;
            }
            catch (PlatformNotSupportedException)
            {
                // Mono keeps no ACLs: there only the folder has to exist, the rest is up to the OS
                return Directory.Exists(Path.GetDirectoryName(FilePath));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Load flow. It parses the chosen .lef file with the same HoldingRegister/ID/Name/Value
        /// rules as the save template, filling ConfigurationToWrite and ConfigurationToWriteDict.
        /// It then raises WritingConfiguration and TabPageChanged if at least one register was
        /// read.
        /// </summary>
        private void readInitialSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "LEF File|*.lef";
            dlg.InitialDirectory = @"C:\IgnitionData\SettingFiles\";
            
            // Both collections are reset before the dialog opens, so a cancelled dialog leaves
            // them empty and the Count check below starts nothing.
            UpdatedItems.ConfigurationToWrite.Clear();
            UpdatedItems.ConfigurationToWriteDict = new Dictionary<ushort, string>();
            

            DialogResult result = dlg.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                // sFilename keeps the chosen path.
                sFilename = dlg.FileName;
                using (XmlTextReader reader = new XmlTextReader(dlg.FileName))
                {
                    reader.XmlResolver = null;

                    int i = 0;
                    ushort iD = 0;
                    short iVal = 0;
                    string name = "";

                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            switch (reader.Name)
                            {
                                case "Configuration":
                                    break;
                                #region HoldingRegister Search
                                case "HoldingRegister":
                                    i++;
                                    break;
                                case "ID":
                                    if (ushort.TryParse(reader.ReadString(), out iD))
                                    {
                                        i++;
                                    };
                                    break;
                                case "Name":
                                    name = reader.ReadString();
                                    break;
                                case "Value":
                                    if (i == 2)
                                    {
                                        short tempIn;
                                        if (short.TryParse(reader.ReadString(), out tempIn))
                                        {
                                            iVal = tempIn;
                                            UpdatedItems.ConfigurationToWrite.Add(new ConfigurationRegister(iD, name, iVal));

                                            // The list keeps every occurrence of an ID, while the
                                            // dictionary keeps only the first one as "name,value"
                                            // text, for example "x,3".
                                            if (!UpdatedItems.ConfigurationToWriteDict.ContainsKey(iD))
                                            {
                                                UpdatedItems.ConfigurationToWriteDict.Add(iD, name + "," + iVal.ToString());
                                            }
                                        }
                                    }
                                    i = 0;
                                    break;
                                #endregion
                            }
                        }
                    }
                }
                
                
            }
            // A file with no usable register, or a cancelled dialog, starts nothing and leaves the
            // menu items enabled.
            if (UpdatedItems.ConfigurationToWrite.Count > 0)
            {
                saveConfigSettingsToolStripMenuItem1.Enabled = false;
                loadConfigurationSettingsToolStripMenuItem.Enabled = false;
                UpdatedItems.WritingConfiguration = true;
                lock (UpdatedItems.LockerTabPage)
                {
                    UpdatedItems.TabPageChanged = true;
                }
            }

        }

        /// <summary>
        /// Only marshals itself onto the GUI thread; the re-posted call finds InvokeRequired false
        /// and returns without updating any control.
        /// </summary>
        public void OnCamResetAngleChanged(string status)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new CommPort.EventHandler(OnCamResetAngleChanged), new object[] { status });
                return;
            }
        }
        /// <summary>
        /// The status string goes into the teeth control as is, unless that control is being
        /// edited.
        /// </summary>
        public void OnFlyWheelTeethChanged(string status)
        {
            if (InvokeRequired) //true here if we are on a non-gui thread
            {
                // we are on a non-Gui thread, specifically the threadpool
                BeginInvoke(new CommPort.EventHandler(OnFlyWheelTeethChanged), new object[] { status });
                return;
            }
            
            if (_numericUpDownFlyWheelTeethEditEnabled == false)
            {
                numericUpDownFlywheelTeeth.Text = status;
            }
        }
        /// <summary>
        /// Starts a cam reset angle edit: it remembers the text for Leave and shows it in red; no
        /// edit flag is set.
        /// </summary>
        private void numericUpDownCamResetAngle_Enter(object sender, EventArgs e)
        {
            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return;
            }

            _inputTextStore = myTextBox.Text;
            myTextBox.ForeColor = Color.Red;
        }
        /// <summary>
        /// Writes the cam reset angle when the text differs from what Enter stored. The text goes
        /// through ConvertDoubleToIntegerDigits with one digit after the point and must parse as a
        /// ushort. Register 43100 is then written with 103 as the last argument.
        /// </summary>
        private void numericUpDownCamResetAngle_Leave(object sender, EventArgs e)
        {
            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return;
            }

            myTextBox.ForeColor = Color.Black;
            
            //equal value as before, no changes
            if (myTextBox.Text.Equals(_inputTextStore))
            {
                return;
            }
            
            ushort input_val;
            string str = ConvertDoubleToIntegerDigits(myTextBox.Text, 1, false);
            if (ushort.TryParse(str, out input_val))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(
                        new WrittenItem(MSG.WRITE_SINGLE_REG, 43100, input_val, (byte)103));
                        
                }

            }
            // The box is blanked even when nothing was queued.
            myTextBox.Text = "";
        }

        /// <summary>
        /// Keystroke handler for the cam reset angle. Validation allows one digit after the point
        /// and four in all, and a refused digit shows a hint centred on the edit box.
        /// </summary>
        private void numericUpDownCamResetAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            NumericUpDown nmrControl = sender as NumericUpDown;
            if (nmrControl == null)
            {
                return;
            }
            TextBox myTextBox = (TextBox)nmrControl.Controls[1];
            if (myTextBox == null)
            {
                return;
            }
            // Enter (return code 2) queues the value right away and saves the text, so Leave does
            // not queue it again.
            int retVal = numericUpDownValidationDouble(sender, e, 
                            IndicatorWidgetSpeed, 1, 4, ref _numericUpDownCamResetAngleMousedUp);

            // The previous hint is hidden on every key, so a stale one does not linger.
            toolTipFromCode.Hide(myTextBox);
            if (retVal == 1)
            {
                toolTipFromCode.Show(getToolTipStringDouble(3, 1), myTextBox,
                    new Point(myTextBox.Location.X + myTextBox.Size.Width / 2,
                              myTextBox.Location.Y + myTextBox.Size.Height / 2), 2000);

            }
            if (retVal == 2)
            {
                ushort input_val;
                if (ushort.TryParse(ConvertDoubleToIntegerDigits(myTextBox.Text, 1, false), out input_val))
                {
                    lock (UpdatedItems.LockerWritten)
                    {
                        UpdatedItems.WrittenItems.Enqueue(
                            new WrittenItem(MSG.WRITE_SINGLE_REG, 43100, input_val, (byte)103));
                    }
                    _inputTextStore = myTextBox.Text;
                }
            }
        }

        /// <summary>
        /// A press clears the moused-up flag; unlike the firing-angle handlers, the release here
        /// does not move focus.
        /// </summary>
        private void numericUpDownCamResetAngle_MouseDown(object sender, MouseEventArgs e)
        {
            NumericUpDown temp = sender as NumericUpDown;
            if (temp == null)
            {
                return;
            }
            _numericUpDownCamResetAngleMousedUp = false;
        }

        private void numericUpDownCamResetAngle_MouseUp(object sender, MouseEventArgs e)
        {
            NumericUpDown temp = sender as NumericUpDown;
            if (temp == null)
            {
                return;
            }
            _numericUpDownCamResetAngleMousedUp = true;
        }

        /// <summary>
        /// Same checks and return codes as the Tag-indexed overload above, but the mouse-up state
        /// comes by ref from the caller's own field, so single controls outside the eight-entry
        /// arrays can use it. The flag is only read, never changed.
        /// </summary>
        private int numericUpDownValidationDouble(object sender, KeyPressEventArgs e, Control focusObject, int digitsAfter, int totalDigitsAllowed, ref bool mouseUpStatus)
        {
            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return (0);
            }

            if (e.KeyChar == '\r')  //enter key
            {
                e.Handled = true;
                // With mouseUpStatus set, Enter only moves focus to focusObject; otherwise 2 tells
                // the caller to write now.
                if (mouseUpStatus)
                {
                    focusObject.Focus();     
                    return (0);
                }
                else
                {
                    return (2);
                }
            }

            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
                return (0);
            }

           
            
            // only allow one decimal point
            if (e.KeyChar == '.' && myTextBox.Text.IndexOf('.') > -1)
            {
                e.Handled = true;
                return (0);
            }

            // only allow digitsAfter digits after the decimal point
            if (char.IsDigit(e.KeyChar))
            {
                //selected some text, such as ctrl+a
                if (myTextBox.SelectionLength > 0)
                {
                    return (0);
                }

                if (myTextBox.Text.IndexOf('.') > -1)
                {
                    // Same digit limits as the other overload: with 1 and 4, at most three digits
                    // before the point and one after.
                    if (myTextBox.SelectionStart > myTextBox.Text.IndexOf('.'))
                    {
                        if (myTextBox.Text.Length - digitsAfter > myTextBox.Text.IndexOf('.'))
                        {
                            e.Handled = true;
                            return (1);
                        }
                    }
                    else
                    {
                        if (totalDigitsAllowed - digitsAfter < myTextBox.Text.IndexOf('.') + 1)
                        {        //future error
                            e.Handled = true;
                            return (1);
                        }
                    }
                }
                else
                {
                    if (totalDigitsAllowed - digitsAfter <= myTextBox.Text.Length)
                    {        //future error
                        e.Handled = true;
                        return (1);
                    }
                }
            }
            return (0);
        }
        /// <summary>
        /// Whole-number version with the same 0/1/2 return codes. It accepts no '.' and refuses a
        /// digit once the box holds digitsAllowed characters.
        /// </summary>
        public int NumericTextValidationInteger(object sender, KeyPressEventArgs e, Control focusObject, int digitsAllowed, ref bool mouseUpStatus)
        {
            // Enter is checked before the edit box is looked up, so its result never depends on
            // the box's content.
            if (e.KeyChar == '\r')  //enter key
            {
                e.Handled = true;
                if (mouseUpStatus)
                {
                    focusObject.Focus();      
                    return (0);     //already moved one step forward
                }
                else
                {
                    return (2);     //valid
                }
            }

            else if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
                return (0); //invalid
            }

            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return (0);
            }
            
            if (char.IsDigit(e.KeyChar))
            {
                //selected some text, such as ctrl+a
                if (myTextBox.SelectionLength > 0)
                {
                    return (0);
                }
                // With digitsAllowed 3, "999" has length 3 and 3 <= 3, so a fourth digit is
                // refused and 1 is returned.
                if (digitsAllowed <= myTextBox.Text.Length)
                {        //future error
                    e.Handled = true;
                    return (1);
                }
            }
            return (0);
        }
        /// <summary>
        /// Sets the edit flag so OnFlyWheelTeethChanged holds off, stores the text for Leave and
        /// shows it in red.
        /// </summary>
        private void numericUpDownFlyWheelTeeth_Enter(object sender, EventArgs e)
        {
            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return;
            }

            _numericUpDownFlyWheelTeethEditEnabled = true;
            _inputTextStore = myTextBox.Text;
            myTextBox.ForeColor = Color.Red;
        }
        /// <summary>
        /// Leave for the teeth count. Unchanged text only clears the flag. Otherwise the value is
        /// written to register 43101 with 104 as the last argument.
        /// </summary>
        private void numericUpDownFlyWheelTeeth_Leave(object sender, EventArgs e)
        {
            TextBox myTextBox = (sender as NumericUpDown).Controls[1] as TextBox;
            if (myTextBox == null)
            {
                return;
            }

            myTextBox.ForeColor = Color.Black;

            //equal value as before, no changes
            if (myTextBox.Text.Equals(_inputTextStore))
            {
                _numericUpDownFlyWheelTeethEditEnabled = false;
                return;
            }
            
            ushort input_val;
            // Parsed from the NumericUpDown's own Text as a whole number with no decimal
            // conversion, unlike the cam reset angle.
            if (ushort.TryParse(numericUpDownFlywheelTeeth.Text, out input_val))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(
                        new WrittenItem(MSG.WRITE_SINGLE_REG, 43101, input_val, (byte)104));
                }
            }
            
            // The flag is cleared and the box blanked, so the next OnFlyWheelTeethChanged refills
            // the control.
            _numericUpDownFlyWheelTeethEditEnabled = false;
            myTextBox.Text = "";
        }

        /// <summary>
        /// Enter (return code 2) writes right away and stores the text, so Leave sees no change and
        /// does not write it again; an overflowing digit shows the integer hint instead.
        /// </summary>
        private void numericUpDownFlyWheelTeeth_KeyPress(object sender, KeyPressEventArgs e)
        {
            NumericUpDown nmrControl = sender as NumericUpDown;
            if (nmrControl == null)
            {
                return;
            }
            TextBox myTextBox = (TextBox)nmrControl.Controls[1];
            if (myTextBox == null)
            {
                return;
            }
            // At most 3 digits are accepted for the teeth count, as the tooltip on overflow says.
            int retVal = NumericTextValidationInteger(sender, e, 
                                    IndicatorWidgetSpeed, 3, ref _numericUpDownFlyWheelTeethMousedUp);

            toolTipFromCode.Hide(myTextBox);
            if (retVal == 1)
            {
                toolTipFromCode.Show(getToolTipStringInteger(3), myTextBox,
                    new Point(myTextBox.Location.X + myTextBox.Size.Width / 2, 
                              myTextBox.Location.Y + myTextBox.Size.Height / 2), 2000);

            }
            if (retVal == 2)
            {
                ushort input_val;
                if (ushort.TryParse(numericUpDownFlywheelTeeth.Text, out input_val))
                {
                    lock (UpdatedItems.LockerWritten)
                    {
                        UpdatedItems.WrittenItems.Enqueue(
                        new WrittenItem(MSG.WRITE_SINGLE_REG, 43101, input_val, (byte)104));
                    }
                    _inputTextStore = myTextBox.Text;
                }
                
            }
        }
        /// <summary>
        /// Uses a type test instead of a cast. The press clears and the release sets the flag that
        /// NumericTextValidationInteger reads.
        /// </summary>
        private void numericUpDownFlyWheelTeeth_MouseDown(object sender, MouseEventArgs e)
        {
            if ( ! (sender is NumericUpDown))
            {
                return;
            }
            _numericUpDownFlyWheelTeethMousedUp = false;
        }

        private void numericUpDownFlyWheelTeeth_MouseUp(object sender, MouseEventArgs e)
        {
            if ( ! (sender is NumericUpDown))
            {
                return;
            }
            _numericUpDownFlyWheelTeethMousedUp = true;
        }
        #endregion
        #region MenuStrip
        /// <summary>
        /// Opens log.txt in Notepad; the relative name is resolved against the current working
        /// directory.
        /// </summary>
        private void openLogFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start("notepad.exe", "log.txt");
        }
        #endregion


	}
}
