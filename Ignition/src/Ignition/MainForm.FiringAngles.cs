/*
 * Handles the MainForm events for misfiring criteria and counters, automatic dwell time, the
 * maintenance log, the customised-parameter log window, the angle mode with its two interpolation
 * curves, and the per-channel firing angles. Every user change is sent the same way: a
 * WRITE_SINGLE_REG WrittenItem is enqueued on UpdatedItems.WrittenItems while holding
 * UpdatedItems.LockerWritten. Values coming back from the device enter through the public On...
 * methods, which marshal to the UI thread with BeginInvoke when called from another thread. The
 * Enter and Leave handlers set per-control edit flags, and those flags stop the incoming updates
 * from overwriting a field the user is editing. _inputTextStore keeps the text a field had when
 * editing began, so an unchanged value is not sent again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ignition
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set by the Enter handler and cleared by the Leave handler of the check box; while it is
        /// true OnAutoDwellTimeChanged leaves the box alone.
        /// </summary>
        private bool _checkBoxAutoDwellTimeEnabledChangable = false;
        /// <summary>
        /// True while the angle mode combo box has focus; OnAngleModeChanged does nothing while it
        /// is set.
        /// </summary>
        private bool _comboBoxAngleModeChangable = false;
        /// <summary>
        /// One flag per channel, indexed by the channel number parsed from the text box name, so
        /// that number must be 0 to 7; the Enter handler sets it and the Leave handler clears it.
        /// </summary>
        private bool[] _numericUpDownFiringAngleEditEnabled = new bool[8];
        private bool[] _txtSlaveFiringAngleEditEnabled = new bool[8];
        private bool[] _txtSlaveTDCAngleEditEnabled = new bool[8];

        // Misfiring criteria as read: time [ms], voltage [V] and relation (true = above)
        private double[] _criteriaTime = new double[3];
        /// <summary>
        /// Paired by index with _criteriaTime; the chart draws point (time, voltage) for each of
        /// the three entries.
        /// </summary>
        private double[] _criteriaVoltage = new double[3];
        /// <summary>
        /// Decides which side of the cross the relation bar and the coordinate label go in
        /// chartConfigureMisfiring_PostPaint.
        /// </summary>
        private bool[] _criteriaRelation = new bool[3];

        // Maintenance log records waiting for the grid; emptied on disconnect
        private System.Collections.Generic.Queue<string[]> mLogQ = new System.Collections.Generic.Queue<string[]>();
        /// <summary>
        /// Started from OnMaintenanceLogRecordChanged only when it is not already running, so
        /// records that arrive during a run wait in mLogQ.
        /// </summary>
        private BackgroundWorker mLogbgWorker;
        /// <summary>
        /// Holds the open parameter-log window; it is released in EnableLogToolStripMenuItem.
        /// </summary>
        private CommonPaprasForm formParasLogConfig;

        // Left end of the separators
        private const int FiringAngleDrawLineXStart = 12;
        // Divider positions, set in groupBoxFiringAngle_Paint
        private int FiringAngleDrawLineVx1;
        /// <summary>
        /// The X of the right divider, at the right edge of lbOffsetAngle.
        /// </summary>
        private int FiringAngleDrawLineVx2;
        /// <summary>
        /// The bottom of both vertical dividers, taken as the group box's Y plus its height.
        /// </summary>
        private int FiringAngleDrawLineYEnd;

        #region Misfiring configuration

        /// <summary>
        /// Leaving a cell in the Relation column clears its edit flag, so the grid can be refreshed
        /// again. Leaving any other column keeps the flag as it is.
        /// </summary>
        private void dvgMisFiringCriteria_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == dgvMisFiringCriteria.Columns["Relation"].Index)
            {
                _dgvMisFiringCiteriaRelationCellEditEnabled = false;
            }
        }

        /// <summary>
        /// Draws each configured misfiring criterion on top of the coil-test chart after the chart
        /// has painted. A criterion gets a crimson cross at its (time, voltage) point, a blue bar
        /// showing its relation, and a text label with its coordinates.
        /// </summary>
        private void chartConfigureMisfiring_PostPaint(object sender, ChartPaintEventArgs e)
        {
            // The menu item is enabled only while connected, so nothing is overlaid when offline.
            if (!disconnectToolStripMenuItem.Enabled)
            {
                return;
            }

            // PostPaint fires for several chart elements, and checking for Series draws the
            // overlay once per series pass rather than once per element.
            if (!(e.ChartElement is Series))
            {
                return;
            }

            Font labelFont = new Font("Arial", 10f);
            Brush labelBrush = Brushes.DarkRed;
            Pen crossPen = new Pen(Color.Crimson, 2f);
            Pen relationPen = new Pen(Color.Blue, 2f);

            for (int index = 0; index < 3; index++)
            {
                // A time of zero or less marks an unused criterion slot, so nothing is drawn for
                // it.
                if (_criteriaTime[index] <= 0d)
                {
                    continue;
                }

                PointF point = PointF.Empty;
                // GetPositionFromAxis turns the data value into relative chart coordinates on a 0
                // to 100 scale, and GetAbsolutePoint then turns those into pixels. Because point
                // starts out empty, the X value is simply the criterion time.
                point.X = (float)e.ChartGraphics.GetPositionFromAxis("ChartAreaCoilTest", AxisName.X, point.X + _criteriaTime[index]);
                point.Y = (float)e.ChartGraphics.GetPositionFromAxis("ChartAreaCoilTest", AxisName.Y, point.Y + _criteriaVoltage[index]);
                point = e.ChartGraphics.GetAbsolutePoint(point);

                // The crosses span 5 px each way from the point, and the relation bar is 14 px
                // wide, placed 10 px above or below the point.
                Graphics graphics = e.ChartGraphics.Graphics;

                // mark the criteria point with a cross
                graphics.DrawLine(crossPen, new PointF(point.X + 5f, point.Y - 5f), new PointF(point.X - 5f, point.Y + 5f));
                graphics.DrawLine(crossPen, new PointF(point.X - 5f, point.Y - 5f), new PointF(point.X + 5f, point.Y + 5f));

                // Uses the default ToString of each double, so the label follows the current
                // culture's decimal separator, for example "(2.5, 300)" or "(2,5, 300)".
                string label = "(" + _criteriaTime[index].ToString() + ", " + _criteriaVoltage[index].ToString() + ")";
                int labelWidth = (int)graphics.MeasureString(label, labelFont).Width;
                // The label is centred on the point by subtracting half its measured width.
                int labelHeight = (int)graphics.MeasureString(label, labelFont).Height;

                // the relation bar is drawn below the point for "greater than", above it otherwise
                if (_criteriaRelation[index])
                {
                    // For a true relation the label goes above the point, one label height plus 6
                    // px higher, and the bar sits below it.
                    graphics.DrawLine(relationPen, new PointF(point.X - 7f, point.Y + 10f), new PointF(point.X + 7f, point.Y + 10f));
                    graphics.DrawString(label, labelFont, labelBrush, point.X - labelWidth / 2, point.Y - labelHeight - 6f);
                }
                else
                {
                    // For a false relation the bar is above the point and the label is placed
                    // below it.
                    graphics.DrawLine(relationPen, new PointF(point.X - 7f, point.Y - 10f), new PointF(point.X + 7f, point.Y - 10f));
                    graphics.DrawString(label, labelFont, labelBrush, point.X - labelWidth / 2, point.Y + labelHeight - 8f);
                }
            }

            // The pens and the font are made anew on every paint and disposed here. The brush
            // comes from the shared Brushes class and is not disposed.
            crossPen.Dispose();
            relationPen.Dispose();
            labelFont.Dispose();
        }

        /// <summary>
        /// A click on the Reset column queues a write of 0 to the counter register of the cylinder
        /// in that row. Header clicks have RowIndex -1 and are ignored.
        /// </summary>
        private void dvgMisFiringCounters_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != dgvMisFiringCounters.Columns["Reset"].Index)
            {
                return;
            }

            uint cylinderNo;
            object cylinderCell = dgvMisFiringCounters.Rows[e.RowIndex].Cells[0].FormattedValue;
            // The first cell must parse as a cylinder number of 1 or more; if it does not, nothing
            // is written.
            if (cylinderCell == null || !uint.TryParse(cylinderCell.ToString(), out cylinderNo))
            {
                return;
            }

            lock (UpdatedItems.LockerWritten)
            {
                // Cylinder n maps to register 48300 + n - 1, so cylinder 1 resets register 48300
                // and cylinder 4 resets 48303. The last argument is the tag value carried with
                // this write.
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(48300u + cylinderNo - 1u), (short)0, 73));
            }
        }

        #endregion Misfiring configuration

        #region Auto dwell time

        private void checkBoxAutoDwellTimeEnabled_Enter(object sender, EventArgs e)
        {
            // Focus on the check box stops the polled status from overwriting it until focus
            // leaves.
            _checkBoxAutoDwellTimeEnabledChangable = true;
        }

        private void checkBoxAutoDwellTimeEnabled_Leave(object sender, EventArgs e)
        {
            _checkBoxAutoDwellTimeEnabledChangable = false;
        }

        /// <summary>
        /// Runs only for user changes, because OnAutoDwellTimeChanged unhooks this handler while it
        /// sets Checked from the device status.
        /// </summary>
        private void checkBoxAutoDwellTimeEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state is written as 0 or 1 to the register the monitoring poll reads.
            ushort register_value = (ushort)(checkBoxAutoDwellTimeEnabled.Checked ? 1 : 0);
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)41001, register_value, 74));
            }
        }

        /// <summary>
        /// Applies the auto dwell status read from the device. The text "0" unchecks the box and
        /// any other text, null included, checks it. The text colour shows the state: MidnightBlue
        /// when on and Gray when off.
        /// </summary>
        public void OnAutoDwellTimeChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnAutoDwellTimeChanged), new object[] { status });
                return;
            }

            // the user is editing the check box, don't overwrite it
            if (_checkBoxAutoDwellTimeEnabledChangable)
            {
                return;
            }

            // The handler is detached for this update; otherwise setting Checked here would queue
            // a write of the value just read.
            checkBoxAutoDwellTimeEnabled.CheckedChanged -= new EventHandler(checkBoxAutoDwellTimeEnabled_CheckedChanged);
            checkBoxAutoDwellTimeEnabled.Checked = !"0".Equals(status);
            checkBoxAutoDwellTimeEnabled.ForeColor = checkBoxAutoDwellTimeEnabled.Checked ? Color.MidnightBlue : Color.Gray;
            checkBoxAutoDwellTimeEnabled.CheckedChanged += new EventHandler(checkBoxAutoDwellTimeEnabled_CheckedChanged);
        }

        /// <summary>
        /// Clearing ActiveControl raises the Leave event, which clears the edit flag, so polled
        /// updates resume as soon as the pointer moves away.
        /// </summary>
        private void checkBoxAutoDwellTimeEnabled_MouseLeave(object sender, EventArgs e)
        {
            this.ActiveControl = null;
        }

        #endregion Auto dwell time

        #region Maintenance log

        /// <summary>
        /// Queues command 1 to register 49004, which asks the device to add an adjustment record.
        /// The request is refused with a message when the record pointer is 499 or higher.
        /// </summary>
        private void buttonPlugAdjustment_Click(object sender, EventArgs e)
        {
            if (UpdatedItems.MaintenanceLogRecordPointer >= 499)
            {
                MessageBox.Show("Maintenance Log Full", "Maintenance Log", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 49004, (ushort)1, 75));
            }
        }

        /// <summary>
        /// Does the same as the adjustment button but sends command 2 to register 49004, with the
        /// same full-log check.
        /// </summary>
        private void buttonPlugReplacement_Click(object sender, EventArgs e)
        {
            if (UpdatedItems.MaintenanceLogRecordPointer >= 499)
            {
                MessageBox.Show("Maintenance Log Full", "Maintenance Log", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 49004, (ushort)2, 76));
            }
        }

        /// <summary>
        /// Sends command 3 to register 49004 only after the user answers Yes. There is no full-log
        /// check, and it runs even when the log is empty.
        /// </summary>
        private void buttonDeleteLast_Click(object sender, EventArgs e)
        {
            DialogResult answer = MessageBox.Show("Do you really want to delete the lastest record ?", "Important Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer != DialogResult.Yes)
            {
                return;
            }

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 49004, (ushort)3, 77));
            }
        }

        /// <summary>
        /// Turns one raw maintenance record into a grid row {id, description, date} and queues it
        /// in mLogQ. Byte 0 selects the description: 1 means adjustment, 2 means replacement, and
        /// any other value is unknown. Bytes 1 to 3 hold the date.
        /// </summary>
        public void OnMaintenanceLogRecordChanged(byte[] dataArray, int sequenceId)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ByteArrayAndIndexDelegate(OnMaintenanceLogRecordChanged), new object[] { dataArray, sequenceId });
                return;
            }

                string behaviour;
                if (dataArray[0] == 1)
                {
                    behaviour = "Spark plug gap adjustment.";
                }
                else if (dataArray[0] == 2)
                {
                    behaviour = "Spark plug replacement. ";
                }
                else
                {
                    behaviour = "Unknown maintenance behaviour. ";
                }

                // the record holds the date as day, month and two-digit year
                string dateText = "20" + dataArray[3].ToString("00") + "-" + dataArray[2].ToString("00") + "-" + dataArray[1].ToString("00");
                string recordDate = "";
                DateTime parsedDate;
                if (DateTime.TryParse(dateText, out parsedDate))
                {
                    recordDate = parsedDate.ToShortDateString();
                }

                // The id shown is one-based and has three digits, so sequenceId 0 becomes "001"
                // and 41 becomes "042". dgvMaintenceLogUpdate relies on this text to find
                // duplicates.
                sequenceId++;
                string[] record = new string[] { sequenceId.ToString("000"), behaviour, recordDate };
                mLogQ.Enqueue(record);

                if (mLogbgWorker != null && !mLogbgWorker.IsBusy)
                {
                    mLogbgWorker.RunWorkerAsync();
                }
        }

        /// <summary>
        /// Drains mLogQ into dgvMaintenance and skips any record whose id text already matches
        /// column 0 of an existing row. The three log buttons stay disabled while records are being
        /// added, and they are re-enabled at the end even if the queue was empty.
        /// </summary>
        private void dgvMaintenceLogUpdate()
        {
            if (mLogQ.Count > 0)
            {
                buttonDeleteLast.Enabled = false;
                buttonPlugReplacement.Enabled = false;
                buttonPlugAdjustment.Enabled = false;
            }

            while (mLogQ.Count > 0)
            {
                string[] record = mLogQ.Dequeue();

                bool alreadyListed = false;
                foreach (DataGridViewRow row in dgvMaintenance.Rows)
                {
                    // Compares with Equals against the string id, so a row matches only if its
                    // cell holds the same three-digit text.
                    if (row.Cells[0].Value.Equals(record[0]))
                    {
                        alreadyListed = true;
                        break;
                    }
                }

                if (!alreadyListed)
                {
                    dgvMaintenance.Rows.Add(record);
                    // The grid is re-sorted after every add so the highest RecordId stays in row
                    // 0, which OnRemoveDgvMaintenanceLastItem relies on. DoEvents lets the grid
                    // repaint between records.
                    dgvMaintenance.Sort(dgvMaintenance.Columns["RecordId"], ListSortDirection.Descending);
                    Application.DoEvents();
                }
            }

            buttonDeleteLast.Enabled = true;
            buttonPlugReplacement.Enabled = true;
            buttonPlugAdjustment.Enabled = true;
        }

        /// <summary>
        /// Removes the newest row after the device reports a deletion, whatever the status text
        /// says. The delete button is left disabled when the grid is empty.
        /// </summary>
        private void OnRemoveDgvMaintenanceLastItem(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnRemoveDgvMaintenanceLastItem), new object[] { status });
                return;
            }

            buttonDeleteLast.Enabled = false;

            // the newest record is on top after sorting descending
            dgvMaintenance.Sort(dgvMaintenance.Columns["RecordId"], ListSortDirection.Descending);
            if (dgvMaintenance.Rows.Count > 0)
            {
                dgvMaintenance.Rows.RemoveAt(0);
            }

            buttonDeleteLast.Enabled = true;
            if (dgvMaintenance.Rows.Count <= 0)
            {
                buttonDeleteLast.Enabled = false;
            }
        }

        #endregion Maintenance log

        #region Customised parameters log

        /// <summary>
        /// Opens the parameter-log window without making it modal. The menu item is disabled so
        /// that only one window can be open; EnableLogToolStripMenuItem enables it again.
        /// </summary>
        private void logToolStripMenuItem_Click(object sender, EventArgs e)
        {
            formParasLogConfig = new CommonPaprasForm();
            formParasLogConfig.InitSettings(this);
            logToolStripMenuItem.Enabled = false;
            formParasLogConfig.Show();
        }

        /// <summary>
        /// Called by the log window when it closes. It enables the menu again and drops the
        /// reference to the window.
        /// </summary>
        public void EnableLogToolStripMenuItem()
        {
            logToolStripMenuItem.Enabled = true;
            formParasLogConfig = null;
            // Mono without a window manager never activates the main window again, so the polling
            // is switched back here as MainForm_Activated would.
            MainForm_Activated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes the stop or resume recording request on to the CommPort singleton.
        /// </summary>
        public void SetStopParasRecoding(bool stopCmd)
        {
            CommPort.Instance.SetStopPaprasRecording(stopCmd);
        }

        /// <summary>
        /// The tab page is read under LockerTabPage, and SetCurrentTabPage is called after the lock
        /// is released. The call is made only when the customised-parameter log tab is the current
        /// one.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            bool isLogTabPage = false;
            lock (UpdatedItems.LockerTabPage)
            {
                if (UpdatedItems.CurrentTabPage == UpdatedItems.TabPage.LogCustomisedParas)
                {
                    isLogTabPage = true;
                }
            }

            if (isLogTabPage)
            {
                SetCurrentTabPage();
            }
        }

        #endregion Customised parameters log

        #region Dwell time and angle mode

        /// <summary>
        /// The dwell time dialog is modal. It gets the current cylinder selection and is disposed
        /// as soon as it closes.
        /// </summary>
        private void buttonSetDwellTime_Click(object sender, EventArgs e)
        {
            formDwellTime = new FormIndividualDwellTime();
            formDwellTime.InitSettings(this, _selectedCylinders);
            formDwellTime.ShowDialog();
            formDwellTime.Dispose();
        }

        private void comboBoxAngleMode_Leave(object sender, EventArgs e)
        {
            _comboBoxAngleModeChangable = false;
        }

        private void comboBoxAngleMode_Enter(object sender, EventArgs e)
        {
            _comboBoxAngleModeChangable = true;
            // Stores the text shown when focus arrived.
            _inputTextStore = comboBoxAngleMode.Text;
        }

        /// <summary>
        /// Combo index 0 becomes mode 1 and index 1 becomes mode 2, which is written to register
        /// 41004. The selection is then cleared to -1, and moving focus to the chart fires Leave,
        /// so the next OnAngleModeChanged shows the mode the device reports.
        /// </summary>
        private void comboBoxAngleMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ushort angleMode = (ushort)(comboBoxAngleMode.SelectedIndex + 1);
            lock (UpdatedItems.LockerWritten)
            {
                comboBoxAngleMode.SelectedIndex = -1;
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41004, angleMode, 86));
            }
            chartInterpolation.Focus();
        }

        /// <summary>
        /// Shows the angle mode reported by the device. The text "1" shows only the resulting
        /// interpolation and greys out curve 2's grid, while "2" shows and enables both curves. Any
        /// other text changes nothing except _comboBoxAngleMode, which int.TryParse sets to 0 when
        /// the text is not a number.
        /// </summary>
        public void OnAngleModeChanged(string status)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnAngleModeChanged), new object[] { status });
                return;
            }

            if (_comboBoxAngleModeChangable)
            {
                return;
            }

            int.TryParse(status, out _comboBoxAngleMode);

            if ("1".Equals(status))
            {
                // one curve: only the resulting interpolation is shown, curve 2 is greyed out
                comboBoxAngleMode.SelectedIndex = 0;
                chartInterpolation.Series["Curve 1"].Enabled = false;
                chartInterpolation.Series["Curve 2"].Enabled = false;
                chartInterpolation.Series["Resulting Interpolation"].Enabled = true;
                dataGridViewCurve1.Enabled = true;
                dataGridViewCurve2.Enabled = true;
                lblAnalogInput.BackColor = Color.Black;
                lblSpeedValue.BackColor = Color.Black;
                lblFiringAngleValue.BackColor = Color.Black;
                dataGridViewCurve1.Enabled = true;
                dataGridViewCurve2.Enabled = false;

                // Both loops run up to dataGridViewCurve1.RowCount, so curve 2 must have at least
                // as many rows as curve 1.
                for (int rowIndex = 0; rowIndex < dataGridViewCurve1.RowCount; rowIndex++)
                {
                    dataGridViewCurve2.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Gray;
                }
                for (int rowIndex = 0; rowIndex < dataGridViewCurve1.RowCount; rowIndex++)
                {
                    dataGridViewCurve1.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;
                }

                // Mode 1 returns here so that the mode 2 branch below is not checked as well.
                UpdateFiringOrderComboBoxes();
                return;
            }

            if ("2".Equals(status))
            {
                // two curves: both curves are shown and editable
                comboBoxAngleMode.SelectedIndex = 1;
                chartInterpolation.Series["Curve 1"].Enabled = true;
                chartInterpolation.Series["Curve 2"].Enabled = true;
                dataGridViewCurve1.Enabled = true;
                dataGridViewCurve2.Enabled = true;
                lblAnalogInput.BackColor = Color.Black;
                lblSpeedValue.BackColor = Color.Black;
                lblFiringAngleValue.BackColor = Color.Black;
                dataGridViewCurve1.Enabled = true;
                dataGridViewCurve2.Enabled = true;

                for (int rowIndex = 0; rowIndex < dataGridViewCurve1.RowCount; rowIndex++)
                {
                    dataGridViewCurve1.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;
                    dataGridViewCurve2.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;
                }

                UpdateFiringOrderComboBoxes();
            }
        }

        /// <summary>
        /// Applies the same enable rule to the master and the slave firing-order combo boxes.
        /// </summary>
        private void UpdateFiringOrderComboBoxes()
        {
            foreach (ComboBox comboBox in comboBoxFiringOrder)
            {
                UpdateFiringOrderComboBoxEnabled(comboBox);
            }
            foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
            {
                UpdateFiringOrderComboBoxEnabled(comboBox);
            }
        }

        /// <summary>
        /// A running engine always disables the box. When the engine is stopped, the box is enabled
        /// for manufacturer type 1, firmware version 10000 or lower, or an advanced user. In every
        /// other case Enabled is left as it was.
        /// </summary>
        private void UpdateFiringOrderComboBoxEnabled(ComboBox comboBox)
        {
            if (CommPort.IsEngineRunningFlag)
            {
                comboBox.Enabled = false;
            }
            else if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000 || CommPort.IsAdvancedUser)
            {
                comboBox.Enabled = true;
            }
        }

        #endregion Dwell time and angle mode

        #region Interpolation curves

        /// <summary>
        /// Filters the keys typed into a curve cell while it is being edited. Escape drops focus
        /// without sending anything. Row 1 is checked as an integer of up to 4 digits and row 2 as
        /// a decimal, and the validator's true result shows a hint for 2000 ms.
        /// </summary>
        private void DvgTextboxNumeric_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\x1b')
            {
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }

            // The sender is the grid's editing control, and the grid is found through it. Any
            // other sender gets no validation.
            DataGridViewTextBoxEditingControl editingControl = sender as DataGridViewTextBoxEditingControl;
            if (editingControl == null)
            {
                return;
            }

            toolTipFromCode.Hide(editingControl);
            DataGridView dataGridView = editingControl.EditingControlDataGridView;
            Point toolTipLocation = new Point(dataGridView.CurrentCellAddress.X, dataGridView.CurrentCellAddress.Y - 45);

            switch (dataGridView.CurrentCell.RowIndex)
            {
                case 1:
                    // speed row
                    if (DataGridViewTextValidationInteger(sender, e, 4))
                    {
                        toolTipFromCode.Show(getToolTipStringInteger(4), editingControl, toolTipLocation, 2000);
                    }
                    break;
                case 2:
                    // ignition angle row
                    if (DataGridViewValidationDouble(sender, e, 1, 3))
                    {
                        toolTipFromCode.Show(getToolTipStringDouble(2, 1), editingControl, toolTipLocation, 2000);
                    }
                    break;
            }
        }

        /// <summary>
        /// The key filter is attached only to data cells. Column 0 and row 0 are skipped, since
        /// they hold headers.
        /// </summary>
        private void dataGridViewCurve1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            if (dataGridView.CurrentCell.ColumnIndex <= 0 || dataGridView.CurrentCell.RowIndex <= 0)
            {
                return;
            }

            // DataGridView reuses its editing control, so the handler is removed before it is
            // added; this stops it being attached more than once.
            e.Control.KeyPress -= new KeyPressEventHandler(DvgTextboxNumeric_KeyPress);
            e.Control.KeyPress += new KeyPressEventHandler(DvgTextboxNumeric_KeyPress);
        }

        /// <summary>
        /// Keeps the value from before the edit so CellEndEdit can skip sending a value that did
        /// not change.
        /// </summary>
        private void dataGridViewCurve1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _inputTextStore = dataGridViewCurve1.CurrentCell.Value.ToString();
        }

        private void dataGridViewCurve1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Curve 1 registers start at 45200, and 65 is the tag for writes from this grid.
            CellEndEdit((DataGridView)sender, e, 45200, 65);
        }

        private void dataGridViewCurve2_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            if (dataGridView.CurrentCell.ColumnIndex <= 0 || dataGridView.CurrentCell.RowIndex <= 0)
            {
                return;
            }

            e.Control.KeyPress -= new KeyPressEventHandler(DvgTextboxNumeric_KeyPress);
            e.Control.KeyPress += new KeyPressEventHandler(DvgTextboxNumeric_KeyPress);
        }

        private void dataGridViewCurve2_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _inputTextStore = dataGridViewCurve2.CurrentCell.Value.ToString();
        }

        private void dataGridViewCurve2_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Curve 2 uses the same layout, with base 45300 and tag 66.
            CellEndEdit((DataGridView)sender, e, 45300, 66);
        }

        /// <summary>
        /// Turns a finished curve-cell edit into one register write. Nothing is written for empty
        /// text, a bare "-", an unchanged value, or a cell that DataGridViewShowLastPointToolTip
        /// marks. Speeds are written unchanged as ushort, and angles are written with their sign
        /// flipped. The cell is cleared after queuing, so it shows blank until it is filled again.
        /// </summary>
        private void CellEndEdit(DataGridView dgv, DataGridViewCellEventArgs e, ushort registerAddress, int caseNumber)
        {
            string inputText = dgv.CurrentCell.FormattedValue.ToString();
            string minus = "-";
            inputText = inputText.Trim();

            if (dgv.CurrentCell.FormattedValue == null)
            {
                dgv.CurrentCell.Value = _inputTextStore;
                return;
            }
            if (inputText.Equals("-") || string.IsNullOrEmpty(inputText))
            {
                return;
            }
            if (DataGridViewShowLastPointToolTip(dgv, e))
            {
                return;
            }
            if (_inputTextStore.Equals(dgv.CurrentCell.FormattedValue.ToString()))
            {
                return;
            }

            // each column holds two registers: speed (row 1) and ignition angle (row 2)
            ushort register = (ushort)(registerAddress + (dgv.CurrentCell.ColumnIndex - 1) * 2 + dgv.CurrentCell.RowIndex - 1);

            if (dgv.CurrentCell.RowIndex == 1)
            {
                ushort speed;
                if (!ushort.TryParse(inputText, out speed))
                {
                    return;
                }

                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, register, speed, caseNumber));
                }
            }

            // For instance "12.5" becomes "-12.5" and "-3" becomes "3" before the text is
            // converted with one decimal digit. Text that does not parse as a short is dropped
            // without a message.
            if (dgv.CurrentCell.RowIndex == 2)
            {
                // the angle is stored with the opposite sign
                if (inputText.IndexOf(minus) == 0)
                {
                    inputText = inputText.Replace(minus, "");
                }
                else
                {
                    inputText = minus + inputText;
                }

                short angle;
                if (!short.TryParse(ConvertDoubleToIntegerDigits(inputText, 1, false), out angle))
                {
                    return;
                }

                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, register, angle, caseNumber));
                }
            }

            dgv.CurrentCell.Value = "";
        }

        #endregion Interpolation curves

        #region Firing angles

        /// <summary>
        /// Draws the light grid lines of the firing-angle panel and then refreshes which
        /// firing-order, slave-angle and TDC controls are enabled. Running this on every paint
        /// keeps their enabled state matched to the engine state, the user level and the working
        /// mode.
        /// </summary>
        private void groupBoxFiringAngle_Paint(object sender, PaintEventArgs e)
        {
            int lineY;
            int lineXEnd;

            // horizontal separators below each channel row
            for (int channel = 0; channel < 7; channel++)
            {
                lineY = labelChannels[channel].Location.Y + labelChannels[channel].Size.Height - 2;
                lineXEnd = groupBoxFiringAngle.Width + groupBoxFiringAngle.Location.X;
                e.Graphics.DrawLine(Pens.LightGray, new Point(FiringAngleDrawLineXStart, lineY + 7), new Point(lineXEnd, lineY + 7));

                if (channel == 0)
                {
                    lineY = lbOffsetAngle.Location.Y + lbOffsetAngle.Size.Height;
                    e.Graphics.DrawLine(Pens.DarkGray, new Point(FiringAngleDrawLineXStart, lineY + 7), new Point(lineXEnd, lineY + 7));
                }
            }

            // vertical separators
            FiringAngleDrawLineVx1 = labelChannels[0].Location.X + labelChannels[0].Width + 5 + FiringAngleControlHight;
            FiringAngleDrawLineYEnd = groupBoxFiringAngle.Location.Y + groupBoxFiringAngle.Height;
            FiringAngleDrawLineVx2 = lbOffsetAngle.Location.X + lbOffsetAngle.Width;
            e.Graphics.DrawLine(Pens.LightGray, new Point(FiringAngleDrawLineVx1, 16), new Point(FiringAngleDrawLineVx1, FiringAngleDrawLineYEnd));
            e.Graphics.DrawLine(Pens.LightGray, new Point(FiringAngleDrawLineVx2, 16), new Point(FiringAngleDrawLineVx2, FiringAngleDrawLineYEnd));

            foreach (ComboBox comboBox in comboBoxFiringOrder)
            {
                UpdateFiringOrderComboBoxEnabled(comboBox);
            }

            // Slave controls are editable for advanced users or in working mode 2.
            bool slaveEditable = CommPort.IsAdvancedUser || _previousWorkingMode == 2;

            foreach (ComboBox comboBox in comboBoxSlaveFiringOrder)
            {
                // Slave combo boxes are disabled when they are not editable or the engine is
                // running. Otherwise they follow the same rule as
                // UpdateFiringOrderComboBoxEnabled, and they are left unchanged when that rule
                // does not enable them.
                if (slaveEditable && !CommPort.IsEngineRunningFlag)
                {
                    if (_previousManufacturerTypeValue == 1 || CommPort.nfirmwareVer <= 10000 || CommPort.IsAdvancedUser)
                    {
                        comboBox.Enabled = true;
                    }
                }
                else
                {
                    comboBox.Enabled = false;
                }
            }

            foreach (TextBox textBox in TxtSlaveFiringAngle)
            {
                textBox.Enabled = slaveEditable;
            }

            // TDC boxes are disabled on every paint, whatever the user level.
            foreach (TextBox textBox in TxtSlaveTDCAngle)
            {
                textBox.Enabled = false;
            }
        }

        /// <summary>
        /// Shared by the master firing-angle boxes. The box turns red and its text is kept so that
        /// the Leave handler can spot an unchanged value.
        /// </summary>
        private void numericUpDownFiringAngle_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // the text box name holds its channel index
            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            // A box name above 7 would index past the 8-entry flag array.
            _numericUpDownFiringAngleEditEnabled[channel] = true;
            _inputTextStore = textBox.Text;
            textBox.ForeColor = Color.Red;
        }

        /// <summary>
        /// Sends the edited master firing angle when focus leaves. Empty text, a bare "-" or
        /// unchanged text only clears the flag. Otherwise the text is converted with one decimal
        /// digit, and a value that parses as a short goes to register 45110 + channel with tag 87 +
        /// channel; channel 2, for example, gives 45112 and tag 89.
        /// </summary>
        private void numericUpDownFiringAngle_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            textBox.ForeColor = Color.Black;

            if (string.IsNullOrEmpty(textBox.Text.Trim()) || textBox.Text.Equals("-") || textBox.Text.Equals(_inputTextStore))
            {
                _numericUpDownFiringAngleEditEnabled[channel] = false;
                return;
            }

            short angle;
            if (short.TryParse(ConvertDoubleToIntegerDigits(textBox.Text, 1, true), out angle))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(45110 + channel), angle, 87 + channel));
                }
            }

            _numericUpDownFiringAngleEditEnabled[channel] = false;
            // The box is cleared even when the value did not parse, so nothing is written and the
            // text is lost.
            textBox.Text = "";
        }

        /// <summary>
        /// Escape clears the text and drops focus, and Leave then finds the text empty and sends
        /// nothing. Enter drops focus as well, which fires Leave and so sends the value.
        /// </summary>
        private void numericUpDownFiringAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.KeyChar == '\x1b')
            {
                textBox.Text = "";
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }

            // A true result means the key was rejected, and a range hint is shown for 2000 ms.
            bool isInvalid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 3, true);
            toolTipFromCode.Hide(textBox);
            if (isInvalid)
            {
                toolTipFromCode.Show(getToolTipStringDouble(2, 1), textBox, new Point(textBox.Location.X - 300, textBox.Location.Y - 150), 2000);
            }

            if (e.KeyChar == '\r')
            {
                this.ActiveControl = null;
            }
        }

        /// <summary>
        /// Works like numericUpDownFiringAngle_Enter but for the slave firing-angle boxes, with its
        /// own per-channel flag array.
        /// </summary>
        private void TxtSlaveFiringAngle_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            _txtSlaveFiringAngleEditEnabled[channel] = true;
            _inputTextStore = textBox.Text;
            textBox.ForeColor = Color.Red;
        }

        /// <summary>
        /// Works like the master Leave handler, but writes to register 45170 + channel with tag 245
        /// + channel; channel 0, for example, gives 45170 and tag 245.
        /// </summary>
        private void TxtSlaveFiringAngle_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            textBox.ForeColor = Color.Black;

            if (string.IsNullOrEmpty(textBox.Text.Trim()) || textBox.Text.Equals("-") || textBox.Text.Equals(_inputTextStore))
            {
                _txtSlaveFiringAngleEditEnabled[channel] = false;
                return;
            }

            short angle;
            if (short.TryParse(ConvertDoubleToIntegerDigits(textBox.Text, 1, true), out angle))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(45170 + channel), angle, 245 + channel));
                }
            }

            _txtSlaveFiringAngleEditEnabled[channel] = false;
            textBox.Text = "";
        }

        /// <summary>
        /// Uses the same key handling as the master boxes: Escape discards, Enter commits through
        /// Leave, and rejected keys show the hint.
        /// </summary>
        private void TxtSlaveFiringAngle_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (e.KeyChar == '\x1b')
            {
                textBox.Text = "";
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }

            bool isInvalid = TextValidationDouble(sender, e, IndicatorWidgetAngle, 1, 3, true);
            toolTipFromCode.Hide(textBox);
            if (isInvalid)
            {
                toolTipFromCode.Show(getToolTipStringDouble(2, 1), textBox, new Point(textBox.Location.X - 300, textBox.Location.Y - 150), 2000);
            }

            if (e.KeyChar == '\r')
            {
                this.ActiveControl = null;
            }
        }

        /// <summary>
        /// The TDC boxes are disabled on every panel paint, so this runs only if focus can reach
        /// one while it is enabled.
        /// </summary>
        private void TxtSlaveTDCAngle_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            _txtSlaveTDCAngleEditEnabled[channel] = true;
            _inputTextStore = textBox.Text;
            textBox.ForeColor = Color.Red;
        }

        /// <summary>
        /// Unlike the firing-angle handlers, a bare "-" is not skipped here and goes on to
        /// conversion. A value that parses is written to register 39150 + channel with tag 304 +
        /// channel; channel 1, for example, gives 39151 and tag 305.
        /// </summary>
        private void TxtSlaveTDCAngle_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort channel;
            if (!ushort.TryParse(textBox.Name, out channel))
            {
                return;
            }

            textBox.ForeColor = Color.Black;

            if (string.IsNullOrEmpty(textBox.Text.Trim()) || textBox.Text.Equals(_inputTextStore))
            {
                _txtSlaveTDCAngleEditEnabled[channel] = false;
                return;
            }

            short angle;
            if (short.TryParse(ConvertDoubleToIntegerDigits(textBox.Text, 1, true), out angle))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(39150 + channel), angle, 304 + channel));
                }
            }

            _txtSlaveTDCAngleEditEnabled[channel] = false;
            textBox.Text = "";
        }

        #endregion Firing angles
    }
}
