/*
 * Handles MainForm's window messages, title text, live speed-limit editing, the firmware parameter
 * grid, firmware flashing through an FTDI chip, event-log reloads and pickup-sensor choices. Most
 * edits follow one pattern: an Enter handler stores the starting text in _inputTextStore, and the
 * Leave or commit handler compares against it. When the value has changed, that handler enqueues a
 * single-register write on UpdatedItems.WrittenItems while holding UpdatedItems.LockerWritten.
 * Updates raised on other threads reach the controls through BeginInvoke with the delegates
 * declared here. A firmware update runs in a fixed order: FTDIOpen, then setbootloaderMode, then
 * the external FirmwareUpdate.exe until it exits, then ExitBootLoaderMode, then a reconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Media;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using USBClassLibrary;
using FTD2XX_NET;
using System.Management;
using System.Security.Permissions;
using log4net;
using log4net.Core;

namespace Ignition
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Win32 message numbers compared in WndProc and sent by Suspend and Resume.
        /// </summary>
        private const int WM_PARENTNOTIFY = 0x210;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_SETREDRAW = 0x0B;
        private const int DBT_DEVICEARRIVAL = 0x8000;

        // ExStyle before composited painting was added; -1 until CreateParams is first read
        private int originalExStyle = -1;
        /// <summary>
        /// Read only by the CreateParams override, so a change takes effect only the next time
        /// WinForms reads CreateParams.
        /// </summary>
        private bool enableFormLevelDoubleBuffering = false;
        /// <summary>
        /// True while the speed-limit box has focus. OnSpeedLimitChanged checks it so that values
        /// polled from the device do not overwrite what the user is typing.
        /// </summary>
        private bool _textBoxSpeedLimittEditEnabled = false;
        /// <summary>
        /// One D2XX handle shared by FTDIOpen, setbootloaderMode and ExitBootLoaderMode. FTDIOpen
        /// replaces it with a new instance on each call, closing the previous one first if it is
        /// still open.
        /// </summary>
        private FTD2XX_NET.FTDI myFtdiDevice;

        /// <summary>
        /// In design mode only base.WndProc runs. At run time, a left click anywhere on a child
        /// control moves focus off the focused control, unless the focused control is the
        /// correct-offset button. Every message, not only click notifications, is then passed to
        /// the USB class library before the default handling.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {

            if (!this.DesignMode)
            {
                if (m.Msg == WM_PARENTNOTIFY)
                {
                    if (m.WParam.ToInt32() == WM_LBUTTONDOWN)
                    {
                        // Clicking while the correct-offset button itself has focus keeps focus
                        // there, so that button's own click can complete.
                        if (this.ActiveControl != buttonCorrectOffsetAngle)
                        {
                            // The button stays enabled only while the firing-angle box is the
                            // focused control, because that box is what it acts on.
                            if (this.ActiveControl != textBoxFiringAngle)
                            {
                                this.buttonCorrectOffsetAngle.Enabled = false;
                            }
                            // Clearing ActiveControl moves focus off the current control, so its
                            // Leave handler runs. For example, a pending speed-limit edit is
                            // committed when the user clicks elsewhere.
                            this.ActiveControl = null;
                        }
                    }
                    else if (m.WParam.ToInt32() == WM_LBUTTONUP)
                    {
                        // On button release, an empty stored input means no edit is in progress,
                        // so the correct-offset button is disabled again.
                        if (String.IsNullOrEmpty(_inputTextStore))
                        {
                            this.buttonCorrectOffsetAngle.Enabled = false;

                        }

                    }
                }
                // Passing every message lets the USB class library see device-change notifications
                // as they arrive.
                this.USBPort.ProcessWindowsMessage(ref m);
            }
            base.WndProc(ref m);
            return;
        }
       
        /// <summary>
        /// Centres the device name in the caption by padding it with spaces on both sides. Each
        /// loop pass adds five spaces and one half of the text width. For example, with a form 800
        /// px wide and text 200 px wide, result = 400 - 100 = 300 and len = 100. Pass one gives a
        /// sum of 100, and 200 &lt; 300 repeats the loop. Pass two gives 200, and 300 &lt; 300 ends
        /// it. Each side therefore gets 9 + 10 = 19 spaces.
        /// </summary>
        private void UpdateTextPosition()
        {
            UpdatedItems.currDeviceName = this.Text.Trim();
            if (String.IsNullOrEmpty(UpdatedItems.currDeviceName))
                return;
            // The Graphics object is used only to measure the text and is disposed straight after
            // measuring.
            Graphics g = this.CreateGraphics();
            double result = (double)(this.Width / 2) 
            - ((double)g.MeasureString(this.Text.Trim(), this.Font).Width / 2);
            double len = (double)g.MeasureString(this.Text.Trim(), this.Font).Width / 2;
            g.Dispose();
            string  str_empty = "         ";
            double emp_len_sum = 0;
            // A do-while is used, so at least one block of five spaces is added even when the text
            // is already wider than half the form.
            do
            {
                str_empty = str_empty + "     ";
                emp_len_sum = emp_len_sum + len;
            } while ((emp_len_sum+len)<result);
            this.Text = str_empty + UpdatedItems.currDeviceName + str_empty;
        }

        private void DeviceMenuClick(object sender, EventArgs e)
        {
            FormDevice fm = new FormDevice();
            fm.InitDeviceSettings(this);
            fm.ShowDialog();
        }

 
        public delegate void deviceDelegate(string decvice);

        /// <summary>
        /// BeginInvoke queues the call on the UI thread and returns at once, so the reporting
        /// thread never waits for the caption update.
        /// </summary>
        private void OnDeviceNameChanged(string decvice)
        {
            if (this.InvokeRequired == true)
            {

                this.BeginInvoke(new deviceDelegate(OnDeviceNameChanged), new object[] { decvice });
                return;
            }
            UpdatedItems.currDeviceName = decvice;
            this.Text = "Ignition System Configuration Software Version : " +
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(2) + "                     " +
                "Device Name : " + decvice;
        }
        public delegate void logDelegate(string status, Color bkcolor);
        /// <summary>
        /// After marshalling, this runs on the UI thread, where Invoke executes the delegate
        /// immediately. An empty or null status hides the label; any other status shows it with the
        /// given background colour.
        /// </summary>
        private void OnLogScanInfoChanged(string status, Color bkcolor)
        {
            if (InvokeRequired == true)
            {
                BeginInvoke(new logDelegate(OnLogScanInfoChanged), new object[] { status, bkcolor });
                return;
            }
            Invoke(new MethodInvoker(delegate
                {
                    if (string.IsNullOrEmpty(status))
                    {
                        lbLogStatus.Text = status;
                        lbLogStatus.Visible = false;
                        return;
                    }
                    lbLogStatus.Text.ToString();
                    lbLogStatus.Visible = true;
                    lbLogStatus.Text = status;
                    lbLogStatus.BackColor = bkcolor;
                }));
        }

        /// <summary>
        /// Each read starts from base.CreateParams. The flag then decides whether the composited
        /// bit is OR-ed in or the saved original ExStyle is restored. The window therefore follows
        /// enableFormLevelDoubleBuffering whenever WinForms rereads its styles.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
            get
            {
                if (originalExStyle == -1)
                    originalExStyle = base.CreateParams.ExStyle;
                CreateParams cp = base.CreateParams;
                if (enableFormLevelDoubleBuffering)
                {
                    cp.ExStyle |= 0x02000000; //<<<--- 0x02000000 = WS_EX_COMPOSITED
                }
                else
                {
                    cp.ExStyle = originalExStyle;
                }
                return cp;
            }
        }

        /// <summary>
        /// Assigning MaximizeBox makes WinForms reapply the form styles, which reads CreateParams
        /// again and drops the composited bit.
        /// </summary>
        public void TurnOffFormLevelDoubleBuffering()
        {
            enableFormLevelDoubleBuffering = false;
            this.MaximizeBox = true;
        }


        /// <summary>
        /// Sends WM_SETREDRAW with a wParam of 0 straight to the default window procedure, so the
        /// control stops repainting until Resume is called with the same control.
        /// </summary>
        public static void Suspend(Control control)
        {
            Message msgSuspendUpdate = Message.Create(control.Handle,
            WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);
        }

        /// <summary>
        /// Turns redraw back on with a wParam of 1. Invalidate is still needed, because re-enabling
        /// redraw does not repaint changes made while painting was suspended.
        /// </summary>
        public static void Resume(Control control)
        {
            // Create a C "true" boolean as an IntPtr
            IntPtr wparam = new IntPtr(1);
            Message msgResumeUpdate = Message.Create(control.Handle,
            WM_SETREDRAW, wparam, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgResumeUpdate);

            control.Invalidate();
        }

        /// <summary>
        /// Delegate signatures used with BeginInvoke to move calls from worker threads onto the UI
        /// thread.
        /// </summary>
        public delegate void StringDelegate(string status);
        public delegate void UShortArrayDelegate(ushort[] dataArray);
        public delegate void ShortArrayDelegate(short[] dataArray);
        public delegate void ByteArrayDelegate(byte[] dataArray);
        public delegate void UShortArrayAndIndexDelegate(ushort[] dataArray, int index);
        public delegate void ByteArrayAndIndexDelegate(byte[] dataArray, int index);
        public delegate void EventHandlerStringAndDictionary(string tableName, bool reLoad, bool update,
            Dictionary<string, int> intData, Dictionary<string, string> record);
        public delegate void GUIDelegate(bool bflag);
        public delegate void SetComboBoxCellType(int iRowIndex);

        /// <summary>
        /// Shows the device's speed limit in the text box and on the gauge, unless the text is
        /// empty or the user is editing the box. status must be an integer string, because
        /// Convert.ToInt32 throws on anything else.
        /// </summary>
        public void OnSpeedLimitChanged(string status)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new StringDelegate(OnSpeedLimitChanged), new object[] { status });
                return;
            }

            if (String.IsNullOrEmpty(status))
                return;
            if (_textBoxSpeedLimittEditEnabled)
                return;
            this.textBoxSpeedLimit.Text = status;

            PerpetuumSoft.Instrumentation.Model.Scale scale = null;
            scale = (PerpetuumSoft.Instrumentation.Model.Scale)(IndicatorWidgetSpeed.Instrument as PerpetuumSoft.Instrumentation.Model.Instrument).GetByName("Scale1");
            this.IndicatorWidgetSpeed.SliderName = "Slider4";
            this.IndicatorWidgetSpeed.Value = System.Convert.ToDouble(status);

            // Rounds down to a whole hundred and adds 200. For example, "1234" gives 12 * 100 +
            // 200 = 1400, and "50" gives 0 + 200 = 200. For non-negative values the maximum
            // therefore stays 101 to 200 above the shown speed.
            int newScaleMaximum = System.Convert.ToInt32(status) / 100 * 100 + 200;
            // The maximum is assigned only when it actually changes.
            if (scale.Maximum != newScaleMaximum)
            {
                scale.Maximum = newScaleMaximum;
            }


        }

        // ## TextBoxSpeedLimit Event Handler
        private void textBoxSpeedLimit_Enter(object sender, EventArgs e)
        {
            // Marks the box as being edited and stores its starting text. The Leave handler
            // compares against this text to detect a real change.
            _textBoxSpeedLimittEditEnabled = true;
            _inputTextStore = this.textBoxSpeedLimit.Text;

            // Red text signals edit mode until the Leave handler turns it back to black.
            this.textBoxSpeedLimit.ForeColor = Color.Red;
        }

        /// <summary>
        /// Commits the speed-limit edit. Blank or unchanged text writes nothing. Otherwise the text
        /// must parse as a ushort (0 to 65535); values that fail the parse, such as negative ones,
        /// are dropped without a message. This handler can run twice for one Enter key press: once
        /// from KeyDown and once when KeyPress clears focus. The second run sees the box already
        /// emptied and returns early.
        /// </summary>
        private void textBoxSpeedLimit_Leave(object sender, EventArgs e)
        {

            this.textBoxSpeedLimit.ForeColor = Color.Black;
            if (String.IsNullOrEmpty(this.textBoxSpeedLimit.Text.ToString().Trim()))
            {
                _textBoxSpeedLimittEditEnabled = false;
                return;
            }
            if (this.textBoxSpeedLimit.Text.Equals(_inputTextStore))
            {
                _textBoxSpeedLimittEditEnabled = false;
                return;
            }

            ushort newSpeedlimit;
            if (ushort.TryParse(this.textBoxSpeedLimit.Text, out newSpeedlimit))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    // Queues the write of the new limit to register 42002, tagged 108, for the
                    // communication side to send.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 42002, newSpeedlimit, 108));
                }
            }
            _textBoxSpeedLimittEditEnabled = false;
            // The box is emptied whether or not the write was queued, and refills on the next
            // OnSpeedLimitChanged.
            this.textBoxSpeedLimit.Text = "";

        }

        /// <summary>
        /// Escape empties the box and drops focus, so Leave finds it blank and writes nothing. For
        /// other keys, TextValidationInteger checks the key against a 4-digit limit. When it
        /// returns true, a range tooltip is shown for 1500 ms. Hiding the tooltip first restarts it
        /// on each key press.
        /// </summary>
        private void textBoxSpeedLimit_KeyPress(object sender, KeyPressEventArgs e)
        {
            if ((int)e.KeyChar == (int)Keys.Escape)
            {
                this.textBoxSpeedLimit.Text = "";
                this.ActiveControl = null;
                e.Handled = true;
            }
            else
            {
                bool isvalidated = false;
                isvalidated = TextValidationInteger(sender, e, this.textBoxSpeedLimit, 4); // 0 to 9999



                toolTipFromCode.Hide(this.textBoxSpeedLimit);
                if (isvalidated)
                {
                    toolTipFromCode.Show(getToolTipStringInteger(4), this.textBoxSpeedLimit, new Point(this.textBoxSpeedLimit.Location.X - 135, this.textBoxSpeedLimit.Location.Y - 52), 1500);
                }
                // Enter clears focus, which raises Leave. By then KeyDown has already committed
                // and emptied the box.
                if ((int)e.KeyChar == (int)Keys.Enter)
                {
                    this.ActiveControl = null;

                }
            }
        }

        private void textBoxSpeedLimit_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is handled here because KeyDown arrives before KeyPress, so the value is
            // committed straight away.
            if (e.KeyValue == (int)Keys.Return)
            {
                e.Handled = true;
                textBoxSpeedLimit_Leave(sender, e);
            }
        }

        /// <summary>
        /// Resets both the static detach counter and the retry counter shown on screen.
        /// </summary>
        private void UsbConterReset(object sender, EventArgs e)
        {
            MainForm.nUSBDetachCounter = 0;
            this.nUSBRetryCounter.Value = 0;
        }

        /// <summary>
        /// Marshals the counter update onto the UI thread with the CommPort delegate type.
        /// </summary>
        public void OnUSBRetryCounterChanged(int usbcounter)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new CommPort.EventHandlerUSBRetryCounter(OnUSBRetryCounterChanged), new object[] { usbcounter });
                return;
            }
            this.nUSBRetryCounter.Value = usbcounter;
        }

        /// <summary>
        /// CommPort.IsLogdataGridViewMousehold is true only during a vertical large-step scroll
        /// with the left button held, that is, while the scroll-bar track is pressed. Every other
        /// scroll event clears it.
        /// </summary>
        private void LogdataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            {
                if (System.Windows.Forms.Control.MouseButtons == MouseButtons.Left)
                {

                    if (e.Type == ScrollEventType.LargeIncrement || e.Type == ScrollEventType.LargeDecrement)
                    {
                        CommPort.IsLogdataGridViewMousehold = true;
                    }
                    else
                    {
                        CommPort.IsLogdataGridViewMousehold = false;
                    }
                }
                else
                {
                    CommPort.IsLogdataGridViewMousehold = false;
                }
            }
            else
            {
                CommPort.IsLogdataGridViewMousehold = false;
            }
        }

        /// <summary>
        /// Switches to the first text tab, then shows the event-log maintenance dialog modally.
        /// </summary>
        private void EventLog_Click(object sender, EventArgs e)
        {
            this.tabControlText.SelectedIndex = 0;
            EventLogMaintence eventlogMtn = new EventLogMaintence();
            eventlogMtn.InitEventlogSettings(this);
            eventlogMtn.ShowDialog();
        }
        /// <summary>
        /// On each timer tick, steps the value of each auto-increment row back and forth between
        /// its limits, one step per tick, and queues a register write. Row i of dgFirmware1 must
        /// match _ParamRequestItems[i]. Column 3 holds the current value, 5 the signed flag, 7 the
        /// lower limit, 8 the upper limit and 9 the step.
        /// </summary>
        private void AutoIncrementTick(object sender, EventArgs e)
        {
            for (int i = 0; i < UpdatedItems._ParamRequestItems.Count; i++)
            {
                if ((UpdatedItems._ParamRequestItems[i].AutoIncrement) > 0)
                {
                    if ((UpdatedItems._ParamRequestItems[i].Step) > 0)
                    {
                        // Rows with no current value are skipped this tick.
                        if (dgFirmware1.Rows[i].Cells[3].Value != null)
                        {
                            ushort Reg_ID = UpdatedItems._ParamRequestItems[i].RegID;
                            int low_int = 0, up_int = 0, step = 0;
                            int issigned = Convert.ToInt32((dgFirmware1.Rows[i].Cells[5] as DataGridViewCheckBoxCell).Value);
                            int startvalue = 0;
                            ushort startStringUshortValue = 0;

                            // A blank limit or step cell skips this row only.
                            if (!string.IsNullOrEmpty(dgFirmware1.Rows[i].Cells[7].Value as string))
                                int.TryParse(dgFirmware1.Rows[i].Cells[7].Value.ToString(), out low_int);
                            else
                            {
                                continue;
                            }
                            if (!string.IsNullOrEmpty(dgFirmware1.Rows[i].Cells[8].Value as string))
                                int.TryParse(dgFirmware1.Rows[i].Cells[8].Value.ToString(), out up_int);
                            else
                            {
                                continue;
                            }
                            if (!string.IsNullOrEmpty(dgFirmware1.Rows[i].Cells[9].Value as string))
                                int.TryParse(dgFirmware1.Rows[i].Cells[9].Value.ToString(), out step);
                            else
                            {
                                continue;
                            }
                            // Reversed limits end the whole tick, so later rows are not stepped
                            // until the limits are fixed.
                            if (low_int > up_int)
                            {
                                return;
                            }
                            int.TryParse(dgFirmware1.Rows[i].Cells[3].Value.ToString(), out startvalue);

                            // A value outside the limits is snapped to the lower limit and
                            // written. The method then returns, so the remaining rows wait for the
                            // next tick.
                            if (startvalue < low_int || startvalue > up_int)
                            {
                                dgFirmware1.Rows[i].Cells[3].Value = (low_int).ToString();
                                startvalue = low_int;
                                // Signed rows go through short and are cast to ushort, so -5 is
                                // sent as 65531. Values outside the short range fail the parse and
                                // are sent as 0.
                                if (issigned == 1)
                                {
                                    short realvalue = 0;
                                    short.TryParse(startvalue.ToString(), out realvalue);
                                    startStringUshortValue = (ushort)realvalue;
                                }
                                else
                                    ushort.TryParse(startvalue.ToString(), out startStringUshortValue);

                                lock (UpdatedItems.LockerWritten)
                                {
                                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, Reg_ID, startStringUshortValue, i));
                                }


                                return;
                            }
                            int totalcal = 0;



                            // IsdecrementMode holds the row's direction between ticks.
                            if (UpdatedItems._ParamRequestItems[i].IsdecrementMode)
                                totalcal = startvalue - step;
                            else
                                totalcal = startvalue + step;

                            // When a step would cross a limit, the direction flips and the value
                            // moves one step the other way. For example, with limits 0 to 10, a
                            // step of 4 and the value 8 going up, 12 > 10 gives 4 and switches to
                            // decrementing. From 4 the next step gives 0, and from 0 the next
                            // gives -4 < 0, so the direction switches back and the value becomes
                            // 4.
                            if (totalcal > up_int)
                            {
                                startvalue = (startvalue - step);
                                UpdatedItems._ParamRequestItems[i].IsdecrementMode = true;
                            }
                            else if (totalcal < low_int)
                            {
                                UpdatedItems._ParamRequestItems[i].IsdecrementMode = false;
                                startvalue = startvalue + step;
                            }
                            else
                                startvalue = totalcal;

                            if (issigned == 1)
                            {
                                short realvalue = 0;
                                short.TryParse(startvalue.ToString(), out realvalue);
                                startStringUshortValue = (ushort)realvalue;
                            }
                            else
                                ushort.TryParse(startvalue.ToString(), out startStringUshortValue);

                            lock (UpdatedItems.LockerWritten)
                            {
                                // The row index i is used as the write's tag.
                                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, Reg_ID, startStringUshortValue, i));
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// The timer is stopped while its Interval changes and restarted afterwards. The new
        /// interval is saved under Option/Interval in the INI file so it persists.
        /// </summary>
        private void Autointervalchanged(object sender, EventArgs e)
        {
            this.firmwarePageTimer.Stop();
            this.firmwarePageTimer.Interval = (int)this.nAutoIncrementInterval.Value;
            IniFile ini = new IniFile("C:/IgnitionData/" + "\\Ignition.ini");
            String strValue = this.nAutoIncrementInterval.Value.ToString();
            ini.WriteValue("Option", "Interval", strValue);
            this.firmwarePageTimer.Start();
        }

        /// <summary>
        /// For check-box cells, ends the edit straight away so the cell value is current.
        /// Auto-increment settings are then updated for every check-box column except column 5,
        /// which is the signed flag.
        /// </summary>
        private void dgFirwware_ContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (dgFirmware1.CurrentCell.GetType() == typeof(DataGridViewCheckBoxCell))
            {
                // Mono's check box cell toggles without marking the cell dirty
                if (dgFirmware1.CurrentCell.IsInEditMode && (dgFirmware1.IsCurrentCellDirty
                    || ((DataGridViewCheckBoxCell)dgFirmware1.CurrentCell).EditingCellValueChanged))
                {

                    dgFirmware1.EndEdit();
                    if (e.ColumnIndex != 5)
                        updateAutoincrementValues(e);
                }
            }


        }
        /// <summary>
        /// After a sort, renumbers the row headers from 1 and rebuilds both lookup tables from the
        /// new row order. paradic maps the display position to {register id, signed flag}. Each row
        /// whose register id and function code are both non-zero gets a RequestedItem tagged 500 +
        /// position. For example, when the first row has register 0 and is skipped, the second row
        /// is keyed 2 and tagged 502.
        /// </summary>
        private void ondgFirmwareSort(object sender, EventArgs e)
        {
                foreach (DataGridViewRow r in dgFirmware1.Rows)
                    r.HeaderCell.Value = String.Format("{0}", r.Index + 1);

                int incr = 0;
                CommPort comPort = CommPort.Instance;

                // Both tables are cleared first so that no entry from the old order remains.
                comPort.paradic.Clear();
                UpdatedItems.RequestedItems.Clear();
                foreach (DataGridViewRow r in dgFirmware1.Rows)
                {

                    incr = incr + 1;

                    // Columns 0 and 1 must hold numbers, because ushort.Parse and byte.Parse throw
                    // on empty or non-numeric text.
                    ushort regId = ushort.Parse(r.Cells[0].Value.ToString());

                    byte funcCode = byte.Parse(r.Cells[1].Value.ToString());
                    if (regId > 0 && funcCode > 0)
                    {
                        DataGridViewCheckBoxCell cell = dgFirmware1.Rows[r.Index].Cells[5] as DataGridViewCheckBoxCell;
                        int[] valueArr = new int[2];
                        int signed = Convert.ToInt32(cell.Value);
                        {
                            if (int.TryParse(dgFirmware1.Rows[r.Index].Cells[0].Value.ToString().Trim(), out valueArr[0]))
                            {
                                valueArr[1] = signed;
                                comPort.paradic.Add(r.Index + 1, valueArr);
                            }
                        }

                        UpdatedItems.RequestedItems.Add(new RequestedItem(funcCode, regId, 0x01, 500 + incr));
                    }
                }

        }

        /// <summary>
        /// Copies the check box state into the static debug-logging flag on CommPort.
        /// </summary>
        private void onChkDebugLogChanged(object sender, EventArgs e)
        {

            CommPort.bdebuglog = chdebuglog.Checked;

        }

        /// <summary>
        /// Starts a firmware update. If the user is neither an advanced nor a firmware user, the
        /// login dialog is shown once; if the user still has neither role, nothing happens. The COM
        /// port must be open and must match an available port whose device ID contains "FTDI". The
        /// app's own connection is then closed, and the chip is opened and switched by FTDIOpen.
        /// FirmwareUpdate.exe runs from the working directory, and the UI thread blocks until it
        /// exits. After that, ExitBootLoaderMode runs and the app quick-connects again.
        /// </summary>
        private void OnFirmwareupdate(object sender, EventArgs e)
        {
            if (CommPort.IsAdvancedUser == false && CommPort.IsFirmwareUser == false)
            {
                AdvancedUser adv = new AdvancedUser();
                adv.InitAdvancedUser(this, true);
                adv.ShowDialog();

            }
            if (CommPort.IsAdvancedUser == false && CommPort.IsFirmwareUser == false)
                return;

            if (CommPort.IsAdvancedUser)
                logToolStripMenuItem.Visible = true;

            CommPort comPort = CommPort.Instance;
            if (comPort.IsOpen == false)
            {
                MessageBox.Show("Connect to the USB Serial COM Port from Connecion Setup", "USB Connection Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var availablePorts = comPort.GetAvailablePorts();
            string errmsg = "";
            var bportChk = false;
            if (!String.IsNullOrEmpty(Settings.Port.PortName))
            {

                foreach (var port in availablePorts)
                {
                    if (port.Name.Equals(Settings.Port.PortName))
                    {
                        if (port.DeviceID.Contains("FTDI"))
                        {
                            // The application's serial connection is closed through the menu
                            // command before the chip is opened through D2XX.
                            this.disconnectToolStripMenuItem.PerformClick();
                            this.toolStripStatusLabelPortInfo.Text = "";
                            bportChk = true;
                            if (FTDIOpen(Settings.Port.PortName, ref errmsg))
                            {
                                ProcessStartInfo startInfo = new ProcessStartInfo();
                                startInfo.FileName = "FirmwareUpdate.exe";
                                using (var prcs = Process.Start(startInfo))
                                {


                                    // WaitForExit blocks the UI thread for the whole update.
                                    prcs.WaitForExit();
                                    if (prcs.HasExited)
                                    {
                                        ExitBootLoaderMode();
                                        this.quickConnectToolStripMenuItem.PerformClick();
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(errmsg, "FTDI Chip Connection Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);


                                // Once FTDIOpen has failed, scanning stops. bportChk is already
                                // true, so the generic warning below is not shown as well.
                                break;
                            }



                        }
                    }

                }
            }
            if (bportChk == false)
                MessageBox.Show("Connect to USB Serial Port From Connection Setup Menu", "USB Connection Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Opens the FTDI X-series chip whose COM port matches portname, checks its EEPROM, sets
        /// the bit-bang mode when needed and calls setbootloaderMode. It returns true only if every
        /// step succeeds. On failure err usually holds the reason, but it stays null when no listed
        /// device is found or none matches the port.
        /// </summary>
        private Boolean FTDIOpen(string portname, ref string err)
        {
            FTD2XX_NET.FTDI.FT_STATUS ftStatus = new FTD2XX_NET.FTDI.FT_STATUS();
            FTD2XX_NET.FTDI.FT_XSERIES_EEPROM_STRUCTURE ftEEPROMData = new FTD2XX_NET.FTDI.FT_XSERIES_EEPROM_STRUCTURE();
            UInt32 ftDeviceCount = 0;
            err = null;
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
                myFtdiDevice.Close();

            myFtdiDevice = new FTD2XX_NET.FTDI();
            // Determine the number of FTDI devices connected to the machine
            ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftDeviceCount);

            // Check status
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK || ftDeviceCount == 0)
            {
                err = "Failed to get Device " + ftStatus.ToString();
                return false;
            }
            // Allocate storage for device info list
            FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] ftDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[ftDeviceCount];

            // Populate our device list
            ftStatus = myFtdiDevice.GetDeviceList(ftDeviceList);

            int ftIndex = 0;
            if (ftDeviceList.Length == 0)
            {
                err = null;
                return false;
            }
            bool bOpen = false;
            UInt32 ftTmpLocation = 0;
            foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE ftNode in ftDeviceList)
            {
                string com = "";
                ftIndex += 1;
                // ftIndex - 1 is the current node's position, so this tests the same node as
                // ftNode. Nodes that are not X-series are never opened.
                if (ftDeviceList[ftIndex - 1].Type == FTD2XX_NET.FTDI.FT_DEVICE.FT_DEVICE_X_SERIES)
                {

                    // Each X-series chip is opened by serial number only to read its COM port
                    // name. Chips whose port does not match are closed again, and an open failure
                    // is reported only for the chip that matches.
                    ftStatus = myFtdiDevice.OpenBySerialNumber(ftNode.SerialNumber);
                    myFtdiDevice.GetCOMPort(out com);
                    com = com.Trim();
                    if (com.Equals(portname.Trim()))
                    {
                        if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                        {
                            err = "Unable to Open Port " + ftStatus.ToString();

                            return false;
                        }
                        else
                        {
                            ftTmpLocation = ftNode.LocId;




                            Log.Info("FTDI Open ->  " + ftNode.Description + " , " + portname + " ," + ftTmpLocation.ToString() + " ," + ftNode.SerialNumber.ToString());
                            bOpen = true;
                            break;
                        }
                    }
                    else
                        myFtdiDevice.Close();
                }
            }
            if (bOpen == false)
                return false;
            // Read XSeries EEPROM

            try
            {
                ftStatus = myFtdiDevice.ReadXSeriesEEPROM(ftEEPROMData);
            }
            catch (FTD2XX_NET.FTDI.FT_EXCEPTION)
            {
                // Code to catch exception in library call if we haven't opened device
                err = "Exception thrown when calling ReadXSeriesEEPROM";
                Log.Error(err);
                return false;
            }
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                err = "Failed to read device EEPROM (error " + ftStatus.ToString() + ")";
                Log.Error(err);
                myFtdiDevice.Close();
                return false;
            }

            Log.Info("EEPROM Contents for device");
            Log.Info("Vendor ID: " + String.Format("{0:x}", ftEEPROMData.VendorID));
            Log.Info("Product ID: " + String.Format("{0:x}", ftEEPROMData.ProductID));
            Log.Info("Manufacturer: " + ftEEPROMData.Manufacturer);
            Log.Info("Description: " + ftEEPROMData.Description);
            Log.Info("Serial Number: " + ftEEPROMData.SerialNumber);
            Log.Info(String.Format("CBUS0 = {0:x}", ftEEPROMData.Cbus0));
            Log.Info(String.Format("CBUS1 = {0:x}", ftEEPROMData.Cbus1));
            Log.Info(String.Format("CBUS2 = {0:x}", ftEEPROMData.Cbus2));
            Log.Info(String.Format("CBUS3 = {0:x}", ftEEPROMData.Cbus3));
            // The update goes ahead only when CBUS1 and CBUS2 both read 0x08 in the EEPROM;
            // otherwise the chip is closed and reported as not configured.
            if (ftEEPROMData.Cbus1 != 0x08 || ftEEPROMData.Cbus2 != 0x08)
            {
                err = "FTDI Chip had not been Configured !!.";
                Log.Info(err);
                myFtdiDevice.Close();
                return false;
            }

            // Direction is the mask and BitBang the mode passed to SetBitMode.
            byte Direction = 0xF6;
            byte BitBang = 0x20;
            byte PinState = 0;

            ftStatus = myFtdiDevice.GetPinStates(ref PinState);

            // The bit mode is only set when the pin levels (low nibble) differ from the mask's.
            if ((PinState & 0x0F) != (Direction & 0x0F))
            {
                ftStatus = myFtdiDevice.SetBitMode(Direction, BitBang);
                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    err = "Unable to Set Device to BITBANG Mode " + ftStatus.ToString();
                    Log.Error(err);
                    ftStatus = myFtdiDevice.Close();
                    return false;

                }

            }

            // The chip is still open here; setbootloaderMode sets the pins and then closes it.
            return setbootloaderMode(ref err);

        }

        /// <summary>
        /// Waits one second, then sets the mask 0x20 | 0x40 = 0x60 in mode 0x20. The device is
        /// closed whether or not the call succeeded, so the port is free for the external updater.
        /// </summary>
        private Boolean setbootloaderMode(ref string errMsg)
        {
            byte PinStates = 0;
            errMsg = null;
            bool result = true;
            Thread.Sleep(1000);
            PinStates |= 0x20;
            PinStates |= 0x40;

            if (myFtdiDevice.SetBitMode(PinStates, 0x20) != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                errMsg = "Unable to Set Device to BootLooader Mode (CBUS pins states to Low)";
                Log.Error(errMsg);
                result = false;
            }
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
                myFtdiDevice.Close();
            return result;
        }
        /// <summary>
        /// Looks up the chip again after the external updater has exited, because setbootloaderMode
        /// closed the handle. Each listed device is opened by location and kept open only if its
        /// COM port matches Settings.Port.PortName. The matched chip is then given the mask 0x02 |
        /// 0x04 | 0x20 | 0x40 = 0x66 in mode 0x20, and the user is asked to repower the device. It
        /// relies on myFtdiDevice already having been created by FTDIOpen.
        /// </summary>
        private void ExitBootLoaderMode()
        {

            FTD2XX_NET.FTDI.FT_STATUS ftStatus = new FTD2XX_NET.FTDI.FT_STATUS();
            byte PinStates = 0;
            uint ftDeviceCount = 0;
            // Determine the number of FTDI devices connected to the machine
            ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftDeviceCount);

            // Check status
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK || ftDeviceCount == 0)
            {
                MessageBox.Show("Failed to get Device " + ftStatus.ToString());
            }
            // Allocate storage for device info list
            FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] ftDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[ftDeviceCount];

            // Populate our device list
            ftStatus = myFtdiDevice.GetDeviceList(ftDeviceList);

            // With zero devices the list is empty, so the loop does not run and the pin write
            // below is skipped.
            foreach (FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE ftNode in ftDeviceList)
            {

                ftStatus = myFtdiDevice.OpenByLocation(ftNode.LocId);
                string com;
                myFtdiDevice.GetCOMPort(out com);
                if (!String.IsNullOrEmpty(com))
                {
                    string whichPort = "";
                    if (!String.IsNullOrEmpty(Settings.Port.PortName))
                    {
                        whichPort = Settings.Port.PortName;
                    }
                    else
                    {
                        whichPort = Settings.Port.PortName;
                    }
                    whichPort = whichPort.Trim();
                    com = com.Trim();
                    // The matching device is left open even if OpenByLocation failed. In that case
                    // IsOpen is false, so no pins are written.
                    if (com.Equals(whichPort))
                    {
                        if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                        {
                            MessageBox.Show("Unable to Open Port " + ftStatus.ToString());
                        }
                        break;
                    }
                    else
                        myFtdiDevice.Close();
                }
                else
                    myFtdiDevice.Close();

            }
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
            {
                PinStates |= 0x02 | 0x04 | 0x20 | 0x40;
                ftStatus = myFtdiDevice.SetBitMode(PinStates, 0x20);
                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    MessageBox.Show("Unable to Exit BootLoaderMode");
                else
                    MessageBox.Show("Repower the Device!", "Firmware Update Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Closes the handle at the end in every case.
            myFtdiDevice.Close();

        }
        
       
        /// <summary>
        /// Empties the table behind the event grid and then redraws the grid.
        /// </summary>
        public void ClearLogDatagrid()
        {
            logDataTable.Clear();

            this.dataGridViewEventRecord.Refresh();
        }
        /// <summary>
        /// Writes the chosen pickup sensor type as SelectedIndex + 1, so the first entry sends 1.
        /// Nothing is written if the text matches the value stored on Enter. Firmware 9000 to 9099
        /// uses register 43404 when comboBoxPickups has index 2 or more, otherwise 43403, with tag
        /// 205. All other versions use register 41009 with tag 206. The two version tests are exact
        /// opposites, so one of them always applies.
        /// </summary>
        private void comboBoxPickupType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.cbSensorType.Text.Equals(_inputTextStore))
                return;
            ushort newPickupSensorType = (ushort)(this.cbSensorType.SelectedIndex + 1);
            ushort target = 0;
            int firmware_id = 0;
            if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
            {

                if (this.comboBoxPickups.SelectedIndex >= 2)
                    target = 43404;
                else
                    target = 43403;
                firmware_id = 205;
            }
            else if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
            {
                target = 41009;  //Register ID for PickupSensorType.
                firmware_id = 206;
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, target, newPickupSensorType, firmware_id));
                // The selection is cleared and focus removed after queuing, so the next change
                // counts as a new commit.
                this.cbSensorType.SelectedIndex = -1;
            }

            this.ActiveControl = null;


        }

        /// <summary>
        /// Stores the text on entry for the unchanged-value check in the commit handler.
        /// </summary>
        private void comboBoxPickup_Enter(object sender, EventArgs e)
        {
            _comboBoxPickupSensorTypeChangable = true;
            _inputTextStore = this.cbSensorType.Text;

        }

        private void comboBoxPickup_Leave(object sender, EventArgs e)
        {
            _comboBoxPickupSensorTypeChangable = false;
        }

        /// <summary>
        /// Clears the tab caption and sets both Enabled and Visible on the page's direct children.
        /// Nested controls follow their parent. The caption is cleared even when enabling.
        /// </summary>
        public static void EnableTab(TabPage page, Boolean enable)
        {
            // Enable/disable all of the page's immediate children.
            page.Text = "";
            foreach (Control c in page.Controls)
            {
                c.Enabled = enable;
                c.Visible = enable;
            }
        }

        /// <summary>
        /// Stores cbSensorType's text as the baseline for the unchanged-value check.
        /// </summary>
        private void cb_tiggerdiscEnter(object sender, EventArgs e)
        {
            _inputTextStore = this.cbSensorType.Text;
        }

        private void cb_triggerdiscLeave(object sender, EventArgs e)
        {

        }
        private void SetLogViewParameters()
        {

        }
        /// <summary>
        /// Turns the selected entry into a number of days and saves it under Option/LogViewDays.
        /// The number before 'D' is used, so "3 Days" gives 3. Any text with 'W' after the first
        /// character gives 7, 'M' gives 31 and "ALL" gives 0. An entry that matches none of these
        /// also gives 0, and the first-character position is not checked. The grid is then cleared
        /// and the worker reloads the log.
        /// </summary>
        private void cbLogViewDaysChanged(object sender, EventArgs e)
        {
            string val;
            if (cbDays.SelectedIndex != -1)
            {
                CommPort.Instance.LogScanInfoChanged("Event Log Loading....", Color.Yellow);
                    val = cbDays.SelectedItem.ToString();
                    int days = 0;
                    int loc;
                    loc = val.IndexOf('D');
                    if (loc > 0)
                        days = Convert.ToInt32(val.Substring(0, loc).Trim());
                    else if (val.IndexOf('W') > 0)
                        days = 7;
                    else if (val.IndexOf('M') > 0)
                        days = 31;
                    else if (val.Equals("ALL"))
                        days = 0;

                    Settings.Option.LogViewDays = days;
                    IniFile ini = new IniFile("C:/IgnitionData/" + "\\Ignition.ini");
                    ini.WriteValue("Option", "LogViewDays", Settings.Option.LogViewDays);

                    // Without a worker the setting is saved but no reload happens.
                    if (bgWorker == null)
                        return;
                    ClearLogDatagrid();

                    IsLogDataUpdate = true;
                    // CancelAsync only asks a busy worker to stop; it runs this reload again when
                    // it ends.
                    if (bgWorker.IsBusy)
                        bgWorker.CancelAsync();
                    MainForm._reLoad = true;
                    // New queues are created so that a reload starts empty, even while a cancelled
                    // worker is still finishing.
                    event_initdata = new Queue<Dictionary<string, int>>();
                    event_record = new Queue<Dictionary<string, string>>();

                    IsManualReload = true;
                    if (bgWorker.IsBusy)
                        _reLoadPending = true;
                    else
                        bgWorker.RunWorkerAsync();

            }
        }

        /// <summary>
        /// Reloads the log with the days already in Settings, doing the same as the combo handler
        /// but without saving anything. It sets the label directly, so it must be called on the UI
        /// thread. The 10 ms sleep blocks the calling thread.
        /// </summary>
        public void logReload()
        {

            if (bgWorker == null)
                return;
            event_initdata = new Queue<Dictionary<string, int>>();
            event_record = new Queue<Dictionary<string, string>>();


            lbLogStatus.Visible = true;
            lbLogStatus.Text = "Event Log Loading....";
            lbLogStatus.BackColor = Color.Yellow;
            ClearLogDatagrid();

            IsLogDataUpdate = true;
            if (bgWorker.IsBusy)
                bgWorker.CancelAsync();
            _reLoad = true;
            Thread.Sleep(10);
            IsManualReload = true;
            // RunWorkerAsync throws InvalidOperationException when the worker is busy. Any
            // exception is logged and the reload is dropped.
            try
            {
                if (bgWorker.IsBusy)
                    _reLoadPending = true;
                else
                    bgWorker.RunWorkerAsync();
            }
            catch (Exception e1)
            {
                Log.Info(e1.Message);
                return;
            }
            return;
        }
        /// <summary>
        /// Stores the starting text for sensor B's unchanged-value check and marks sensor B as
        /// changeable.
        /// </summary>
        private void cbPickupSensorB_Enter(object sender, EventArgs e)
        {
            _comboBoxPickupSensorTypeBChangable = true;
            _inputTextStore = this.cbSensorTypeB.Text;
        }

        private void cbPickupSensorB_Leave(object sender, EventArgs e)
        {
            _comboBoxPickupSensorTypeBChangable = false;
        }

        /// <summary>
        /// Writes sensor B's type as SelectedIndex + 1, but only when comboBoxPickups has index 2
        /// or more and the text has changed from its value on Enter. Firmware 9000 to 9099 writes
        /// register 43403 with tag 205. Other versions write register 41010 with tag 220.
        /// </summary>
        private void cbPickupSesorBSelection_Commited(object sender, EventArgs e)
        {

            if (this.cbSensorTypeB.Text.Equals(_inputTextStore))
                return;
            ushort newPickupSensorTypeB = (ushort)(this.cbSensorTypeB.SelectedIndex + 1);
            if (this.comboBoxPickups.SelectedIndex < 2)
                return;
            ushort target = 0;
            int firmware_id = 0;
            if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
            {
                target = 43403;
                firmware_id = 205;
            }
            else if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
            {
                target = 41010;  //Register ID for PickupSensorTypeB.
                firmware_id = 220;
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, target, newPickupSensorTypeB, firmware_id));
                this.cbSensorTypeB.SelectedIndex = -1;
            }

            this.ActiveControl = null;
        }
        /// <summary>
        /// Shows the login dialog with false as its second argument. Once the user is an advanced
        /// user, the menu item is disabled so the dialog cannot be opened again.
        /// </summary>
        private void advanceduser_clicked(Object sender, EventArgs e)
        {
            AdvancedUser AdvancedUserFrm = new AdvancedUser();
            AdvancedUserFrm.InitAdvancedUser(this, false);
            AdvancedUserFrm.ShowDialog();
            if (CommPort.IsAdvancedUser)
            {
                this.advancedUserToolStripMenuItem.Enabled = false;
            }
        }
    }

}
