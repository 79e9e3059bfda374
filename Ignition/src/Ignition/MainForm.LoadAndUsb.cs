/*
 * Builds the eight-channel firing-angle controls, scales the two gauges to the window on load,
 * pushes device values into the form, follows USB plug and unplug events, and filters keystrokes
 * in numeric text boxes. Most value callbacks can be called from a non-UI thread; they re-post
 * themselves to the UI thread with BeginInvoke and only touch controls there. The output-flag
 * callbacks keep the last value in the shared CommPort fields and pass a change to formOutPutFlags
 * only while _OutputflagsFormOpened is true. The seven per-channel arrays and the gauge zoom and
 * size fields must be set before InitializeFiringAngleControls and MainFormLoad run, because those
 * methods only assign into existing slots or read the stored values. USB attach and removal end in
 * clicks on the Quick Connect and Disconnect menu items, so connecting and disconnecting go
 * through those items' own handlers.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Reflection;
using System.Threading;
using log4net;
using Microsoft.Win32;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using USBClassLibrary;
namespace Ignition
{
    public partial class MainForm : Form
    {
        // Per-channel controls built by InitializeFiringAngleControls, 8 each
        private Label[] labelChannels;
        /// <summary>
        /// Row i of each of these arrays belongs to channel i + 1, and each control's Name is set
        /// to the string of i so the shared Enter, KeyPress, Leave and selection handlers can tell
        /// the channel from the sender.
        /// </summary>
        private ComboBox[] comboBoxFiringOrder;
        private ComboBox[] comboBoxSlaveFiringOrder;
        /// <summary>
        /// Holds TextBox controls placed in the column under lbOffsetAngle.
        /// </summary>
        private TextBox[] numericUpDownFiringAngle;
        private TextBox[] TxtMasterTDCAngle;
        private TextBox[] TxtSlaveTDCAngle;
        private TextBox[] TxtSlaveFiringAngle;

        // Designer zoom and size of the gauges, the base the window scaling starts from
        private double WidgetSpeedZoomScale;
        private double WidgetAngleZoomScale;
        private Size WidgetSpeedSize;
        private Size WidgetAngleSize;

        private USBClass USBPort;
        /// <summary>
        /// Filled through ref by USBClass.GetUSBDevice; its COMPort is compared with the configured
        /// port name.
        /// </summary>
        private USBClass.DeviceProperties USBDeviceProperties;
        /// <summary>
        /// Static, so it is shared by every MainForm instance; it counts removals of the configured
        /// device and is shown in nUSBRetryCounter.
        /// </summary>
        private static int nUSBDetachCounter = 0;

        /// <summary>
        /// The flag callbacks call into this form only while _OutputflagsFormOpened is true.
        /// </summary>
        private OutPutFlags formOutPutFlags;
        private bool _OutputflagsFormOpened = false;

        private void InitializeFiringAngleControls()
        {
            // Rows start 10 pixels below the bottom of lbOffsetAngle and step down by
            // LabelCoilsVerticalDistance; for example a label at Y 40 with height 20 gives 70, and
            // with a distance of 30 channel 4 (i = 3) sits at Y 160.
            int offset = lbOffsetAngle.Location.Y + lbOffsetAngle.Size.Height + 10;

            // Exactly eight channels are created, so every array needs at least eight slots or the
            // assignment throws IndexOutOfRangeException.
            for (int i = 0; i < 8; i++)
            {
                // The label shows the one-based channel number, while the other controls carry the
                // zero-based index in Name.
                labelChannels[i] = new Label
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(16, offset + LabelCoilsVerticalDistance * i),
                    Size = new System.Drawing.Size(FiringAngleControlHight, FiringAngleControlHight),
                    ForeColor = System.Drawing.Color.MidnightBlue,
                    BackColor = Color.Transparent,
                    Text = (i + 1).ToString(),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Visible = true
                };
                this.groupBoxFiringAngle.Controls.Add(labelChannels[i]);

                // comboBoxFiringOrder
                comboBoxFiringOrder[i] = new System.Windows.Forms.ComboBox
                {
                    FormattingEnabled = true,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(lbFiringorder.Location.X + 5, offset + LabelCoilsVerticalDistance * i),
                    Visible = true,
                    Enabled = false,
                    DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                    Name = i.ToString(),
                    Size = new System.Drawing.Size(30, 21)
                };
                comboBoxFiringOrder[i].Enter += new System.EventHandler(this.comboBoxFiringOrder_Enter);
                comboBoxFiringOrder[i].SelectionChangeCommitted += new System.EventHandler(this.comboBoxFiringOrder_SelectionChangeCommitted);
                comboBoxFiringOrder[i].Leave += new System.EventHandler(this.comboBoxFiringOrder_Leave);

                this.groupBoxFiringAngle.Controls.Add(comboBoxFiringOrder[i]);

                // TxtMasterTDCAngle

                TxtMasterTDCAngle[i] = new System.Windows.Forms.TextBox
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Black,
                    BackColor = Color.LightGray,
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Location = new System.Drawing.Point(lbFiringorder.Location.X + 5, offset + LabelCoilsVerticalDistance * i),
                    Visible = false,
                    Enabled = false,
                    Size = new System.Drawing.Size(50, 30)
                };
                TxtMasterTDCAngle[i].Enter += new System.EventHandler(this.TxtMasterTDCAngle_Enter);
                TxtMasterTDCAngle[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtMasterTDCAngle_KeyPress);
                TxtMasterTDCAngle[i].Leave += new System.EventHandler(this.TxtMasterTDCAngle_Leave);

                this.groupBoxFiringAngle.Controls.Add(TxtMasterTDCAngle[i]);
                TxtMasterTDCAngle[i].Name = i.ToString();


                // numericUpDownFiringAngle
                numericUpDownFiringAngle[i] = new System.Windows.Forms.TextBox
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Black,
                    BackColor = Color.LightGray,
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Location = new System.Drawing.Point(lbOffsetAngle.Location.X, offset + LabelCoilsVerticalDistance * i),
                    Visible = true,
                    Enabled = false,
                    Size = new System.Drawing.Size(50, 30)
                };
                this.groupBoxFiringAngle.Controls.Add(numericUpDownFiringAngle[i]);
                numericUpDownFiringAngle[i].Name = i.ToString();
                numericUpDownFiringAngle[i].Enter += new System.EventHandler(this.numericUpDownFiringAngle_Enter);
                numericUpDownFiringAngle[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownFiringAngle_KeyPress);
                numericUpDownFiringAngle[i].Leave += new System.EventHandler(this.numericUpDownFiringAngle_Leave);

                // comboBoxSlaveFiringOrder
                comboBoxSlaveFiringOrder[i] = new System.Windows.Forms.ComboBox
                {
                    FormattingEnabled = true,
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    Location = new System.Drawing.Point(lbSlaveChNo.Location.X, offset + LabelCoilsVerticalDistance * i),
                    Visible = true,
                    Enabled = false,
                    DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList,
                    Name = i.ToString(),
                    Size = new System.Drawing.Size(30, 21)
                };
                comboBoxSlaveFiringOrder[i].Enter += new System.EventHandler(this.comboBoxSlaveFiringOrder_Enter);
                comboBoxSlaveFiringOrder[i].SelectionChangeCommitted += new System.EventHandler(this.comboBoxSlaveFiringOrder_SelectionChangeCommitted);
                comboBoxSlaveFiringOrder[i].Leave += new System.EventHandler(this.comboBoxSlaveFiringOrder_Leave);

                this.groupBoxFiringAngle.Controls.Add(comboBoxSlaveFiringOrder[i]);

                // TxtSlaveTDCAngle

                TxtSlaveTDCAngle[i] = new System.Windows.Forms.TextBox
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Black,
                    BackColor = Color.LightGray,
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Location = new System.Drawing.Point(lbSlaveTDC.Location.X, offset + LabelCoilsVerticalDistance * i),
                    Visible = true,
                    Enabled = false,
                    Size = new System.Drawing.Size(50, 30)
                };
                TxtSlaveTDCAngle[i].Enter += new System.EventHandler(this.TxtSlaveTDCAngle_Enter);
                TxtSlaveTDCAngle[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtSlaveTDCAngle_KeyPress);
                TxtSlaveTDCAngle[i].Leave += new System.EventHandler(this.TxtSlaveTDCAngle_Leave);

                this.groupBoxFiringAngle.Controls.Add(TxtSlaveTDCAngle[i]);
                TxtSlaveTDCAngle[i].Name = i.ToString();

                // TxtSlaveFiringAngle

                TxtSlaveFiringAngle[i] = new System.Windows.Forms.TextBox
                {
                    Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0))),
                    ForeColor = System.Drawing.Color.Black,
                    BackColor = Color.LightGray,
                    TextAlign = System.Windows.Forms.HorizontalAlignment.Center,
                    Location = new System.Drawing.Point(lbSlaveOffset.Location.X, offset + LabelCoilsVerticalDistance * i),
                    Visible = true,
                    Enabled = false,
                    Size = new System.Drawing.Size(50, 30)
                };
                TxtSlaveFiringAngle[i].Enter += new System.EventHandler(this.TxtSlaveFiringAngle_Enter);
                TxtSlaveFiringAngle[i].KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtSlaveFiringAngle_KeyPress);
                TxtSlaveFiringAngle[i].Leave += new System.EventHandler(this.TxtSlaveFiringAngle_Leave);

                this.groupBoxFiringAngle.Controls.Add(TxtSlaveFiringAngle[i]);
                TxtSlaveFiringAngle[i].Name = i.ToString();
            }
        }
        /// <summary>
        /// Called from another thread, it posts itself to the UI thread with BeginInvoke and
        /// returns at once, so the labels update later; dataArray and lblVoltageCurveLengthValues
        /// need at least eight entries.
        /// </summary>
        public void OnCurveLengthChanged(UInt16[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayDelegate(OnCurveLengthChanged), new object[] { dataArray });
                return;
            }
            for (int i = 0; i < 8; i++)
                lblVoltageCurveLengthValues[i].Text = dataArray[i].ToString();
        }
        public void OnBatchIDChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnBatchIDChanged), new object[] { value });
                return;
            }
            // A received batch ID is written only while _nBatchIdChangable is false; while it is
            // true the text box keeps its current text.
            if (_nBatchIdChangable == false)
                nBatchID.Text = value;
        }
        public void OnDevIDInBatchChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnDevIDInBatchChanged), new object[] { value });
                return;
            }
            // Same rule as the batch ID, gated by _nDevIDChangable.
            if (_nDevIDChangable == false)
                nDevID.Text = value;
        }
        public void OnOverSpeedChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnOverSpeedChanged), new object[] { value });
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;

            // A value that fails to parse leaves flag at 0 and so shows image 0; for example "1"
            // picks image 1, and "2" or higher leaves the icon as it is.
            int flag = 0;
            int.TryParse(value.Trim(), out flag);

            if (flag < 2)
                toolStripStatusOverSpeed.Image = imageList.Images[flag];
        }
        public void OnClearEventLogView(string value)
        {
            // Only the branch taken from a non-UI thread does any work; called on the UI thread,
            // the method returns without clearing anything.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnOverSpeedChanged), new object[] { value });

                // Invoke waits until the reset has run on the UI thread, so the caller resumes
                // with empty queues, a cleared table and a record pointer of 0.
                this.Invoke(new MethodInvoker(() =>
                {
                    // CancelAsync only requests a stop; the worker may still be finishing while
                    // the queues below are replaced with new ones.
                    if (bgWorker != null && bgWorker.IsBusy)
                        bgWorker.CancelAsync();

                    event_initdata = new Queue<Dictionary<string, int>>();
                    event_record = new Queue<Dictionary<string, string>>();

                    logDataTable.Clear();
                    dataGridViewEventRecord.Refresh();

                    lbLogStatus.Visible = true;
                    lbLogStatus.Text = "Event Log Loading....";
                    lbLogStatus.BackColor = Color.Yellow;

                    // DoEvents lets the yellow loading label paint before the pointer and the
                    // ready flag are reset.
                    Application.DoEvents();
                    UpdatedItems.EventLogRecordPointer = 0;
                    CommPort.DatabaseTableReady = false;
                }));
                return;
            }
        }
        public void OnOutputConfigFlagsChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnOutputConfigFlagsChanged), new object[] { value });
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;

            // A value that fails to parse becomes 0 and is stored like a real 0. An unchanged
            // value returns early; for example with nOutflagsNo at 12, "12" does nothing and "13"
            // is stored and passed to the open flags form.
            UInt16 flag = 0;
            UInt16.TryParse(value.Trim(), out flag);
            if (CommPort.nOutflagsNo == flag)
                return;

            CommPort.nOutflagsNo = flag;
            if (_OutputflagsFormOpened == true)
                formOutPutFlags.OutputflagChanged(CommPort.nOutflagsNo);
        }
        public void OnOutputLatchFlagsChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnOutputLatchFlagsChanged), new object[] { value });
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;

            UInt16 flag = 0;
            UInt16.TryParse(value.Trim(), out flag);
            // Same pattern as the output config flags: store only on change, then pass it on only
            // if the flags form is open.
            if (CommPort.nOutputLatchFlags == flag)
                return;
            CommPort.nOutputLatchFlags = flag;

            if (_OutputflagsFormOpened == true)
                formOutPutFlags.OutputLatchFlagsChanged(CommPort.nOutputLatchFlags);
        }
        public void OnBoutPulsesNegativeFlagChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnBoutPulsesNegativeFlagChanged), new object[] { value });
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;

            UInt16 flag = 0;
            UInt16.TryParse(value.Trim(), out flag);
            if (CommPort.nBoutPulsesNegativeFlag == flag)
                return;
            CommPort.nBoutPulsesNegativeFlag = flag;

            if (_OutputflagsFormOpened == true)
                formOutPutFlags.nBoutPulsesNegativeFlagChanged(CommPort.nBoutPulsesNegativeFlag);
        }
        public void OnBinaryOutputSignalConfigChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnBinaryOutputSignalConfigChanged), new object[] { value });
                return;
            }

            if (string.IsNullOrEmpty(value))
                return;

            UInt16 flag = 0;
            UInt16.TryParse(value.Trim(), out flag);
            if (CommPort.nBinaryOutputSignalConfig == flag)
                return;
            CommPort.nBinaryOutputSignalConfig = flag;

            if (_OutputflagsFormOpened == true)
                formOutPutFlags.nBinaryOutputSignalConfigChanged(CommPort.nBinaryOutputSignalConfig);
        }
        public void OnOneSecMinValueChanged(string value)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnOneSecMinValueChanged), new object[] { value });
                return;
            }
            lbOnesecondminValue.Text = value;
        }
        public void OnMisfireCounterChanged(UInt16[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayDelegate(OnMisfireCounterChanged), new object[] { dataArray });
                return;
            }
            // Expects at least eight counts in dataArray and eight labels in
            // lbMisfirngCounterValues.
            for (int i = 0; i < 8; i++)
                lbMisfirngCounterValues[i].Text = dataArray[i].ToString();
        }
        private void MainFormLoad(object sender, EventArgs e)
        {
            Log.Info("Ignition PC Software Ver : " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            ChartPopulatingData();

            //Disables the form updation to speeup load time
            this.SuspendLayout();
            UpdateParameterDataGridView();
            csvFile = "C:/IgnitionData/";

            // Columns of dgFirmware1 are made non-sortable, so clicking a header keeps the rows in
            // their loaded order.
            foreach (DataGridViewColumn c in dgFirmware1.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            // The working area excludes the taskbar; the client area is set to its full size, so
            // the outer window with its borders is larger than the working area.
            int height = Screen.FromHandle(this.Handle).WorkingArea.Height;
            int width = Screen.FromHandle(this.Handle).WorkingArea.Width;

            ClientSize = new Size(width, height);
            
                
            // Scale factors against a design size of 1260 by 768, with 20 pixels taken off the
            // width; for example a 1940 by 1040 window gives Xratio 1920 / 1260 ≈ 1.52 and Yratio
            // 1040 / 768 ≈ 1.35.
            double Xratio = (this.Width - 20) / 1260.0;
            double Yratio = (this.Height) / 768.0;
       
            // Zoom follows Yratio only. A window narrower than 1300 with a scaling factor of 1.0
            // subtracts 0.07 and 0.09, a wider one with a factor above 1.0 subtracts 0.10 and
            // 0.14, and every other case, including a width of exactly 1300, uses the plain
            // product; for example a zoom of 1.0 with Yratio 0.9 in the first case gives 0.83.
            if ((this.Width < 1300) && (getScalingFactor() == 1.0f))
            {
                IndicatorWidgetSpeed.ZoomScale = WidgetSpeedZoomScale * Yratio - 0.07;
                IndicatorWidgetAngle.ZoomScale = WidgetAngleZoomScale * Yratio - 0.09;
            }
            else if ((this.Width > 1300) && (getScalingFactor() > 1.0f))
            {
                IndicatorWidgetSpeed.ZoomScale = WidgetSpeedZoomScale * Yratio - 0.10;
                IndicatorWidgetAngle.ZoomScale = WidgetAngleZoomScale * Yratio - 0.14;
            }
            else
            {
                IndicatorWidgetSpeed.ZoomScale = WidgetSpeedZoomScale * Yratio;
                IndicatorWidgetAngle.ZoomScale = WidgetAngleZoomScale * Yratio;
            }

            // Sizes scale on both axes from the stored designer size and are truncated to whole
            // pixels; a width of 300 at Xratio 1.52 becomes 456.
            IndicatorWidgetSpeed.Size = new Size((int)(WidgetSpeedSize.Width * Xratio), (int)(WidgetSpeedSize.Height * Yratio));
            IndicatorWidgetAngle.Size = new Size((int)(WidgetAngleSize.Width * Xratio), (int)(WidgetAngleSize.Height * Yratio));

            //Clear the focussed controls to avoid the small box beside first textbox.
            this.ActiveControl = null;
          
            //Remove the tab pages thats should not be visiable at first.
            tabControlText.TabPages.RemoveByKey("tabPageMisfiring");
            // ShowAdancedOptions inserts MisfireConfig and FirmwareParam back through their page
            // references; tabPageMisfiring is not reinserted there.
            tabControlText.TabPages.RemoveByKey("MisfireConfig");
            tabControlText.TabPages.RemoveByKey("FirmwareParam");

            // Double buffering on these grids reduces flicker while they repaint.
            DataGridViewExtensioncs.DoubleBuffered(dataGridViewCurve1, true);
            DataGridViewExtensioncs.DoubleBuffered(dataGridViewCurve2, true);
            DataGridViewExtensioncs.DoubleBuffered(dataGridViewEventRecord, true);
            DataGridViewExtensioncs.DoubleBuffered(dgFirmware1, true);

            // DisplayedCells sizes each event column to fit the rows currently on screen.
            foreach (DataGridViewColumn col in dataGridViewEventRecord.Columns)
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            }
            dataGridViewCurve1.AllowUserToResizeColumns = false;
            dataGridViewCurve2.AllowUserToResizeColumns = false;
            // The language chosen last time, applied as its menu item applies it
            if ("deutsch".Equals(new IniFile(CommPort.m_gDataFolderPath + @"\Ignition.ini").ReadValue("InstallSettings", "Language", "english")))
            {
                deutschToolStripMenuItem.PerformClick();
            }
            this.ResumeLayout();
            this.ActiveControl = null;
            // bresize is set last, once the gauges already have their scaled sizes.
            bresize = true;
        }
        public void ShowAdancedOptions()
        {
            Cursor.Current = Cursors.WaitCursor;
            lbMisfiringIndicator.Visible = true;
            //Adjust the position of the Cylinder parameters.
            Point pt1 = groupBoxSpeedMeter.Location;
            Point pt2 = groupBoxAdvancedSettings.Location;
            groupBoxCylinderParas.Location = new Point(pt1.X, pt2.Y);
            groupBoxCylinderParas.Width = groupBoxSpeedMeter.Width;
            //Enable Advance windows

            if (tabControlText.TabPages.Contains(MisfireConfig) == false)
            {
                // The pages go in at fixed positions 5 and 6, and the Contains checks keep
                // repeated calls from adding a page twice.
                tabControlText.TabPages.Insert(5, MisfireConfig);
                System.Threading.Thread.Sleep(5);
            }
            if (tabControlText.TabPages.Contains(FirmwareParam) == false)
            {
                tabControlText.TabPages.Insert(6, FirmwareParam);
                System.Threading.Thread.Sleep(5);
            }
            // Every per-cylinder array is indexed by the same i, so each must be at least as long
            // as labelCylinder. Each value column is lined up on its header's X plus a small fixed
            // margin, and each control keeps its own Y.
            for (int i = 0; i < labelCylinder.Length; i++)
            {
                Point pt = labelChannel.Location;
                Point pnt3 = labelCylinder[i].Location;
                pnt3.X = pt.X + 8;
                labelCylinder[i].Location = pnt3;
                pt = labelCoilPeakCurrent.Location;
                pnt3 = lblCoilCurrentValue[i].Location;
                pnt3.X = pt.X + 20;
                lblCoilCurrentValue[i].Location = pnt3;
                pt = lbCurrLmt.Location;
                pnt3 = lblCoilCurrentIndicator[i].Location;
                pnt3.X = pt.X + 20;
                lblCoilCurrentIndicator[i].Location = pnt3;
                pt = lbCurrdeviation.Location;
                pnt3 = lblCoilCurrentDeviation[i].Location;
                pnt3.X = pt.X + 15;
                lblCoilCurrentDeviation[i].Location = pnt3;
                pt = lbCurrdeviation.Location;
                pnt3 = lblCoilCurrentDeviation[i].Location;
                pnt3.X = pt.X + 5;
                lblCoilCurrentDeviation[i].Location = pnt3;
                pt = labelActualDwellTime.Location;
                pnt3 = lblDwellTimeValue[i].Location;
                pnt3.X = pt.X + 5;
                lblDwellTimeValue[i].Location = pnt3;
                pt = lbMisfiringIndicator.Location;
                pnt3 = lblCoilMisfiring[i].Location;
                pnt3.X = pt.X + 15;
                lblCoilMisfiring[i].Location = pnt3;
            }

            Cursor.Current = Cursors.Default;


            // These configuration inputs are enabled here; the firing-order combo boxes below were
            // created disabled in InitializeFiringAngleControls.
            comboBoxCylinders.Enabled = true;
            comboBoxPickups.Enabled = true;
            cbSensorType.Enabled = true;
            textBoxVAngle.Enabled = true;
            comboBoxWorkingMode.Enabled = true;
            comboBoxResetTooth.Enabled = true;


            foreach (ComboBox comboBox in comboBoxFiringOrder)
            {
                comboBox.Enabled = true;
            }
            foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
            {
                comboBox.Enabled = true;
            }

        }
        /// <summary>
        /// Handles WMI device events. Each reported device string with "PID_" after its first
        /// character is checked: the four characters after "PID_" and after "VID_" must equal the
        /// configured IDs, or the whole event is ignored; for example a string holding
        /// VID_0403&amp;PID_6001 passes only when the settings hold 6001 and 0403, compared
        /// case-sensitively.
        /// </summary>
        private void USBEventHandler(Object sender, EventArrivedEventArgs e)
        {
            int nVID_LocIdx = 0;
            CommPort cp = CommPort.Instance;

            USBControllerDevice[] WhoUSBControllerDevices = USB.WhoUSBControllerDevice(e);
            foreach (USBControllerDevice Device in WhoUSBControllerDevices)
            {
                Log.Error("\tDependent?" + Device.Dependent + "\r\n");
                // The test is IndexOf > 0, so a string without "PID_" skips the check and does not
                // reject the event.
                nVID_LocIdx = Device.Dependent.IndexOf("PID_");
                if (nVID_LocIdx > 0)
                {
                    if (Settings.Option.PID.Equals(Device.Dependent.Substring(nVID_LocIdx + 4, 4).Trim()) == false)
                        return;
                    nVID_LocIdx = Device.Dependent.IndexOf("VID_");
                    if (Settings.Option.VID.Equals(Device.Dependent.Substring(nVID_LocIdx + 4, 4).Trim()) == false)
                        return;
                }
            }

            if (e.NewEvent.ClassPath.ClassName == "__InstanceCreationEvent")
            {
                // On arrival a reconnect is tried only while cp.bConnected is true and the port is
                // closed, and only off the UI thread, through a synchronous Invoke of Quick
                // Connect.
                if (cp.bConnected == false)
                    return;
                Log.Error("USB_Pluged :" + System.DateTime.Now.ToString() + "\r\n");
                if (!cp.IsOpen)
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            quickConnectToolStripMenuItem.PerformClick();
                        }));
                        return;
                    }
                }
            }
            else if (e.NewEvent.ClassPath.ClassName == "__InstanceDeletionEvent")
            {
                Log.Error("USB_unpluged :" + System.DateTime.Now.ToString() + "\r\n");
                // On removal Disconnect is clicked through Invoke; a call already on the UI thread
                // falls through without clicking.
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        disconnectToolStripMenuItem.PerformClick();
                    }));
                    return;
                }
            }
            return;
        }
        /// <summary>
        /// Returns true only when the configured VID and PID are present, the device's COMPort
        /// equals the configured port name, and the port is not open yet.
        /// </summary>
        private bool USBTryMyDeviceConnection()
        {
            Nullable<uint> Interface = new Nullable<uint>(0);
            CommPort cp = CommPort.Instance;
            Interface = null;

            // UInt32.Parse reads the settings as hex, so "0403" becomes 1027; text that is not hex
            // throws FormatException to the caller.
            if (USBClass.GetUSBDevice(UInt32.Parse(Settings.Option.VID, System.Globalization.NumberStyles.AllowHexSpecifier), UInt32.Parse(Settings.Option.PID, System.Globalization.NumberStyles.AllowHexSpecifier), ref USBDeviceProperties, true, null))
            {
                if (Settings.Port.PortName.Equals(USBDeviceProperties.COMPort))
                {
                    if (!cp.IsOpen)
                    {
                        Log.Info("USBTryMyDeviceConnection return true :" + System.DateTime.Now.ToString() + "\r\n");
                        return true;
                    }
                }
                else
                {
                    // A device found on a different COM port is only logged, and the method
                    // returns false.
                    Log.Info(Settings.Port.PortName + "::" + USBDeviceProperties.COMPort);
                }
            }
            return false;
        }
        private void USBPort_USBDeviceAttached(object sender, USBClass.USBDeviceEventArgs e)
        {
            Log.Info("USBAttached Event Received :" + System.DateTime.Now.ToString() + "\r\n");
            CommPort com;
            if (USBTryMyDeviceConnection())
            {
                com = CommPort.Instance;
                // Invoke runs the click on the UI thread and waits for it; if Quick Connect did
                // not leave the port open, Disconnect is clicked when that item is enabled.
                this.Invoke(new MethodInvoker(() =>
                {
                    quickConnectToolStripMenuItem.PerformClick();
                    Log.Info("COM Connection Tried:" + System.DateTime.Now.ToString() + "\r\n");
                    if (!com.IsOpen)
                    {
                        if (disconnectToolStripMenuItem.Enabled)
                            disconnectToolStripMenuItem.PerformClick();
                    }
                }));
                return;
            }
        }
        private void USBPort_USBDeviceRemoved(object sender, USBClass.USBDeviceEventArgs e)
        {
            CommPort com = CommPort.Instance;
            Log.Info("USBRemoved Event Received :" + System.DateTime.Now.ToString() + "\r\n");

            try
            {
                // The configured device is gone. Disconnect is clicked only if the port is already
                // closed, and the detach counter is increased. Windows reports the port closed once
                // its adapter is gone; Mono's SerialPort stays open until Close, so there the
                // adapter being gone is enough.
                if (!USBClass.GetUSBDevice(UInt32.Parse(Settings.Option.VID, System.Globalization.NumberStyles.AllowHexSpecifier), UInt32.Parse(Settings.Option.PID, System.Globalization.NumberStyles.AllowHexSpecifier), ref USBDeviceProperties, true, null))
                {
                    if (!com.IsOpen || Type.GetType("Mono.Runtime") != null)
                    {
                        this.Invoke(new MethodInvoker(() =>
                        {
                            disconnectToolStripMenuItem.PerformClick();
                            com.Close();
                            nUSBDetachCounter++;
                            nUSBRetryCounter.Value = nUSBDetachCounter;
                        }));
                        return;
                    }

                }
                else
                {
                    // The configured device is still present, so another device was removed. The
                    // port is closed only when it is no longer open.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        if (!com.IsOpen)
                        {
                            if (disconnectToolStripMenuItem.Enabled)
                                disconnectToolStripMenuItem.PerformClick();
                            com.Close();
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a FormatException from parsing the VID or PID settings
                // or one thrown through Invoke, is logged and not rethrown.
                Log.Error("USBPort_USBDeviceRemove : " + ex.Message);
            }
        }
        private void SetText(string text)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (textBox1.InvokeRequired)
            {
                // BeginInvoke does not wait; calls posted from one thread run in order on the UI
                // thread, so appended text keeps its sequence.
                textBox1.BeginInvoke(new Action<string>((string msg) =>
                {
                    textBox1.AppendText(msg);
                }), new object[] { text });
            }
            else
            {
                textBox1.AppendText(text);
            }
        }
        private void textBoxFiringAngle_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Returns true only when a digit is refused for breaking a digit limit, which callers use
        /// to show a hint; every other outcome returns false, and e.Handled says whether the key
        /// was dropped. The limits are digitsAfter decimal places and totalDigitsAllowed -
        /// digitsAfter integer digits.
        /// </summary>
        private bool TextValidationDouble(object sender, KeyPressEventArgs e, Control focusObject, int digitsAfter, int totalDigitsAllowed, bool IsSigned = false)
        {
            TextBox textBox = sender as TextBox;
            if (textBox.Name.Equals("textBoxFiringAngle"))
            {
                // In textBoxFiringAngle a Tab key is let through unchanged.
                if (e.KeyChar == '\t')
                {
                    e.Handled = false;
                    return false;
                }
            }
            // treating only \r character to be focus change.
            if (e.KeyChar == '\r')
            {
                this.ActiveControl = null;
                e.Handled = true;
                return false;
            }

            // Either '.' or ',' is accepted as the decimal separator; if the text holds a comma,
            // the comma is used for the limits below.
            char separator = '.';

            if (textBox.Text.IndexOf('.') > -1)
                separator = '.';

            if (textBox.Text.IndexOf(',') > -1)
                separator = ',';

            // Text holding both separators returns false without setting Handled, so the key is
            // let through unchecked.
            if ((textBox.Text.IndexOf('.') > -1) && (textBox.Text.IndexOf(',') > -1))
            {
                return false;
            }

            // A separator cannot be the first character.
            if (textBox.Text.Length == 0)
            {
                if (e.KeyChar == '.' || e.KeyChar == ',')
                {
                    e.Handled = true;
                    return false;
                }
            }

            if (IsSigned)
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && (e.KeyChar != ',') && (e.KeyChar != '-'))
                {
                    e.Handled = true;
                    return false;
                }
                // The minus sign is accepted only into empty text, so it can only be the first
                // character typed; a separator right after a lone "-" is refused.
                if (textBox.Text.Length >= (1) && e.KeyChar == '-')
                {
                    e.Handled = true;
                    return false;
                }
                if (e.KeyChar == '-' && textBox.Text.IndexOf('-') > -1)
                {
                    e.Handled = true;
                    return false;
                }
                if ((textBox.Text.Length == 1) && (textBox.Text.IndexOf('-') == 0) && ((e.KeyChar == '.' || e.KeyChar == ',')))
                {
                    e.Handled = true;
                    return false;
                }
            }
            else
            {
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.') && (e.KeyChar != ','))
                {
                    e.Handled = true;
                    return false;
                }
            }

            // Once the text holds either separator, both separator keys are refused, because the
            // detected separator is found in the text in either case.
            if (e.KeyChar == '.' || e.KeyChar == ',')
            {
                if (textBox.Text.IndexOf(separator) > -1)
                {
                    e.Handled = true;
                    return false;
                }
            }

            if (char.IsDigit(e.KeyChar))
            {
                // With a selection the typed digit replaces the selected text, so no limit check
                // is done.
                if (textBox.SelectionLength > 0)
                {
                    return false;
                }

                if (textBox.Text.IndexOf('.') > -1 | textBox.Text.IndexOf(',') > -1)
                {
                    // With the caret after the separator the decimal places are limited:
                    // digitsAfter 1 with "12.5" gives 4 - 1 = 3 > 2 and is refused, while "12."
                    // gives 2 > 2 and is allowed.
                    if (textBox.SelectionStart > textBox.Text.IndexOf(separator))
                    {
                        if ((textBox.Text.Length -  digitsAfter) > textBox.Text.IndexOf(separator))
                        {
                            e.Handled = true;
                            return true;
                        }
                    }
                    else
                    {
                        // With the caret before the separator the integer digits are limited:
                        // totalDigitsAllowed 3 and digitsAfter 1 allow 2, so "12.5" (separator at
                        // 2) gives 2 < 3 and is refused, while "1.5" is allowed.
                        if ((totalDigitsAllowed - digitsAfter) < (textBox.Text.IndexOf(separator) + 1))
                        {
                            e.Handled = true;
                            return true;
                        }
                    }
                }
                else
                {
                    // Without a separator the minus sign is not counted: with 2 integer digits
                    // allowed, "-1" accepts another digit and "-12" refuses it.
                    int nLength = textBox.Text.Length;
                    if (textBox.Text.IndexOf('-') != -1)
                    {
                        nLength = nLength - 1;
                    }
                    
                    if ((totalDigitsAllowed - digitsAfter) <= nLength)
                    {
                        e.Handled = true;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Lets through control keys and digits up to digitsAllowed characters, and Enter moves
        /// focus to focusObject. Returns true only when a digit is refused for length, for example
        /// digitsAllowed 3 with "123" already typed.
        /// </summary>
        public bool TextValidationInteger(object sender, KeyPressEventArgs e, Control focusObject, int digitsAllowed)
        {
            if (e.KeyChar == '\r')
            {
                focusObject.Focus();
                e.Handled = true;
                return false;
            }

            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
                return false;
            }

            TextBox textBox = sender as TextBox;
            if (char.IsDigit(e.KeyChar))
            {
                //if length is selected ... it means either the full/partial length of text in txtevnto will be replaced with the new value. So no check required... return false..
                if (textBox.SelectionLength > 0)
                {
                    return false;
                }

                if (digitsAllowed <= textBox.Text.Length)
                {
                    e.Handled = true;
                    return true;
                }
            }
            return false;
        }
        private void textBoxFiringAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape empties the box and disables the correct-offset button; Enter is passed on
            // with Handled false, so the Enter branch of TextValidationDouble is not reached from
            // here.
            if (e.KeyChar == (char)27)
            {
                textBoxFiringAngle.Text = "";
                this.ActiveControl = null;
                e.Handled = true;
                buttonCorrectOffsetAngle.Enabled = false;
                return;
            }
            if (e.KeyChar == '\r')
            {
                e.Handled = false;
                return;
            }

            // Allows a signed value with 1 decimal place and 3 digits in total, such as "-12.5".
            // Its result and e.Handled stand, while the checks below only set the button state,
            // judged from the text before this key is applied.
            bool result = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 3, true);
            TextBox textBox = sender as TextBox;

            // An empty box or one holding only "-" is not a usable angle, so the button is
            // disabled for those keystrokes, including a Backspace that would leave the box empty
            // or holding a lone "-".
            if (textBox.Text.Length == 0 && !char.IsDigit(e.KeyChar) && e.KeyChar != '-' && e.KeyChar != (char)8)
            {
                e.Handled = true;
                buttonCorrectOffsetAngle.Enabled = false;
                return;
            }
            if (textBox.Text.Length == 0 && e.KeyChar == '-')
            {
                buttonCorrectOffsetAngle.Enabled = false;
                return;
            }
            if (textBox.Text.Length <= (1) && e.KeyChar == (char)8) //8= BackSpace
            {
                buttonCorrectOffsetAngle.Enabled = false;
                return;
            }
            if (textBox.Text.Length == (2) && textBox.Text.IndexOf('-') == 0 && e.KeyChar == (char)8)
            {
                buttonCorrectOffsetAngle.Enabled = false;
                return;
            }
            if ((textBox.Text.Length == 1) && (textBox.Text.IndexOf('-') == 0))
            {
                if (e.KeyChar == '.' || e.KeyChar == ',' || e.KeyChar == '-' || !char.IsDigit(e.KeyChar))
                {
                    buttonCorrectOffsetAngle.Enabled = false;
                    return;
                }
            }
            // Any key that passes the checks hides the hint; a digit refused for length shows it
            // for 4 seconds, 30 pixels above the box, and leaves the button state unchanged.
            toolTipFromCode.Hide(textBoxFiringAngle);
            if (result == false)
            {
                // A false result enables the correct-offset button, also for keys that
                // TextValidationDouble dropped for another reason.
                buttonCorrectOffsetAngle.Enabled = true;
                return;
            }
            else
            {
                toolTipFromCode.Show(getToolTipStringDouble(2, 1), textBoxFiringAngle, new Point(0, -30), 4000);
            }
        }

    }
}
