/*
 * Handles the advanced-settings part of the main form: edit boxes whose committed values are
 * queued as single-register writes, UI-thread updates from incoming device values, window
 * show/hide decisions, and custom painting of the misfiring grid. Each editable field follows the
 * same order: Enter sets an edit flag, saves the current text in the shared _inputTextStore and
 * turns the text red. Leave compares against that snapshot, parses the text, enqueues a
 * WrittenItem into UpdatedItems.WrittenItems under UpdatedItems.LockerWritten, and then clears the
 * flag and the text. While a flag is set, the matching On...Changed callback leaves the box alone
 * so that incoming device values do not overwrite what the user is typing.
 */
using Ignition.ConfigurationFileHandler;
using log4net;
using log4net.Appender;
using Ignition.HelperSupport;
using log4net.Core;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ignition
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set while the reset-marker combo box has focus and cleared on Leave.
        /// </summary>
        private bool _comboBoxPreRestMarkNoChangable = false;
        /// <summary>
        /// True while the batch ID box has focus, from Enter until Leave finishes.
        /// </summary>
        private bool _nBatchIdChangable = false;
        /// <summary>
        /// Set by MouseUp and cleared by MouseDown on the batch ID control; the Enter key moves
        /// focus away only while this is true.
        /// </summary>
        private bool _nBatchIdMouseUp = false;
        private bool _nDevIDChangable = false;
        private bool _nDevIDMouseUp = false;
        /// <summary>
        /// While true, OnVoltageCurvelengthThresholdChanged does not overwrite txtVolCurveLenThres.
        /// </summary>
        private bool _nVoltageCurveLengthThresholdChangable = false;
        /// <summary>
        /// While true, OnCurrentDevThresholdChanged does not overwrite txtCurrentDeviationThres.
        /// </summary>
        private bool _nCurrentDeviationThresholdChangable = false;
        /// <summary>
        /// While true, OnNoOfFlywheelTriggersChanged skips updating txtNoofTriggers.
        /// </summary>
        private bool _txtNoOfTriggersEditEnabled = false;
        private bool _txtAngleZeoEditEnabled = false;
        /// <summary>
        /// Last mask value received by OnFiringOnHoldMaskChanged; OnFiringOnHoldFlagsChanged reads
        /// it to decide which menu items are shown.
        /// </summary>
        private UInt16 nFireOnHoldMask;

        private FormIndividualDwellTime formDwellTime;
        /// <summary>
        /// Reopened by OnParametersWrittenChanged each time a parameter write reports errors.
        /// </summary>
        private FormLoadParamError formParamError;
        // Last configuration or parameter file chosen
        private string sFilename;

        private void grpMisFiringPaint(object sender, PaintEventArgs e)
        {
            for (int i = 0; i < 7; i++)
            {
                // Baseline of row i; the separator is drawn 5 px below it, from x = 7 to the
                // group's right edge in parent coordinates.
                int NoCrylindersSeperatorY = lblVoltageCurveLengthValues[i].Location.Y + lblVoltageCurveLengthValues[i].Size.Height;
                int CylinderParasDrawLineYEnd = grpMisfiringconfig.Width + grpMisfiringconfig.Location.X;
                e.Graphics.DrawLine(Pens.DarkGray, new Point(7, NoCrylindersSeperatorY + 5), new Point(CylinderParasDrawLineYEnd, NoCrylindersSeperatorY + 5));
                // The header separator is drawn once, on the first pass only.
                if (i == 0)
                {
                    NoCrylindersSeperatorY = lbVoltageCurvelength.Location.Y + lbVoltageCurvelength.Size.Height;
                    e.Graphics.DrawLine(Pens.DarkGray, new Point(7, NoCrylindersSeperatorY + 5), new Point(CylinderParasDrawLineYEnd, NoCrylindersSeperatorY + 5));
                }
            }
            // Both vertical lines run from y = 16 down to the group's bottom edge, placed 5 px
            // right of their label.
            CylinderParasDrawLineVx1 = lbChannel.Location.X + lbChannel.Width + 5;
            CylinderParasDrawLineYEnd = grpMisfiringconfig.Location.Y + grpMisfiringconfig.Height;
            CylinderParasDrawLineVx2 = lbVoltageCurvelength.Location.X + lbVoltageCurvelength.Width + 5;
            e.Graphics.DrawLine(Pens.DarkGray, new Point(CylinderParasDrawLineVx1, 16), new Point(CylinderParasDrawLineVx1, CylinderParasDrawLineYEnd));
            e.Graphics.DrawLine(Pens.DarkGray, new Point(CylinderParasDrawLineVx2, 16), new Point(CylinderParasDrawLineVx2, CylinderParasDrawLineYEnd));
        }

        /// <summary>
        /// Queues a write of 0 to register 49001, tagged with NoCmdResetCount.
        /// </summary>
        private void btnResetCounters(object sender, EventArgs e)
        {
            // The write queue is shared with whatever drains it, so every enqueue in this form
            // happens under LockerWritten.
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 49001, 0, (int)EconfigurationIndexes.NoCmdResetCount));

            }
        }
        /// <summary>
        /// Called with a new threshold value, possibly from another thread. It re-posts itself to
        /// the UI thread and then shows the value unless the user is editing the box.
        /// </summary>
        public void OnVoltageCurvelengthThresholdChanged(string status)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the call without waiting; the early return keeps the control
                // from being touched on the calling thread.
                this.BeginInvoke(new MainForm.StringDelegate(OnVoltageCurvelengthThresholdChanged), new[] { status });
                return;
            }
            if (_nVoltageCurveLengthThresholdChangable == false)
            {
                txtVolCurveLenThres.Text = status;
            }
        }

        public void OnCurrentDevThresholdChanged(string status)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new MainForm.StringDelegate(OnCurrentDevThresholdChanged), new[] { status });
                return;
            }
            if (_nCurrentDeviationThresholdChangable == false)
            {
                txtCurrentDeviationThres.Text = status;
            }
        }
        /// <summary>
        /// DataError handler for the firmware grid. DataGridViewErrorContexts is a flags value, so
        /// each == test matches only when that single context bit is set. Exact Commit,
        /// CurrentCellChange, Parsing or LeaveControl contexts are logged and rethrown as
        /// ArgumentException. Any other context whose exception is a ConstraintException marks the
        /// row and cell with error text and suppresses the exception.
        /// </summary>
        private void dgFirm(object sender, DataGridViewDataErrorEventArgs e)
        {

            String temp = "Error happened " + e.Context.ToString();
            Log.Error(temp);
            if (e.Context == DataGridViewDataErrorContexts.Commit)
            {
                temp = "Commit error";
                Log.Info(temp);
                throw (new ArgumentException(temp));
            }
            if (e.Context == DataGridViewDataErrorContexts.CurrentCellChange)
            {
                temp = "Cell change";
                Log.Info(temp);
                throw (new ArgumentException(temp));
            }
            if (e.Context == DataGridViewDataErrorContexts.Parsing)
            {
                temp = "parsing error";
                Log.Info(temp);
                throw (new ArgumentException(temp));
            }
            if (e.Context == DataGridViewDataErrorContexts.LeaveControl)
            {
                temp = "leave control error";
                Log.Info(temp);
                throw (new ArgumentException(temp));
            }

            if (e.Exception is ConstraintException)
            {
                DataGridView view = (DataGridView)sender;
                view.Rows[e.RowIndex].ErrorText = "an error";
                view.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = "an error";

                // Stops the grid from rethrowing the ConstraintException after the error text is
                // shown.
                e.ThrowException = false;
            }



        }
        /// <summary>
        /// Highlights columns 3, 7, 8 and 9 yellow with red text while they hold the current cell;
        /// CellLeave restores them.
        /// </summary>
        private void dgFirmware_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex == 3))
            {
                dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { BackColor = Color.Yellow, ForeColor = Color.Red };
            }

            if ((e.ColumnIndex == 7))
            {
                dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { BackColor = Color.Yellow, ForeColor = Color.Red };

            }
            if ((e.ColumnIndex == 8))
            {
                dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { BackColor = Color.Yellow, ForeColor = Color.Red };

            }
            if ((e.ColumnIndex == 9))
            {
                dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = new DataGridViewCellStyle { BackColor = Color.Yellow, ForeColor = Color.Red };

            }
        }

        /// <summary>
        /// Resets the highlighted columns to the grid's default style. It then calls
        /// dg1OnCellEditDone for every cell left, whatever the column.
        /// </summary>
        private void dgFirmware_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            {
                if ((e.ColumnIndex == 3))
                {
                    dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = dgFirmware1.DefaultCellStyle;
                }

                if ((e.ColumnIndex == 7))
                {
                    dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = dgFirmware1.DefaultCellStyle;
                }
                if ((e.ColumnIndex == 8))
                {
                    dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = dgFirmware1.DefaultCellStyle;
                }
                if ((e.ColumnIndex == 9))
                {
                    dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style = dgFirmware1.DefaultCellStyle;
                }
                dg1OnCellEditDone(sender, e);
            }
        }
        /// <summary>
        /// Commits a reset-marker choice. The ordinal text "1st" to "8th" maps to 1..8 and is
        /// written to register 42006. Any other text maps to 0, and nothing is written.
        /// </summary>
        private void cbResetMarker_ChangeCommited(object sender, EventArgs e)
        {

            cbResetMarker.EndUpdate();


            // _inputTextStore was saved in cbResetMarker_Enter, so reselecting the same text sends
            // nothing.
            if (cbResetMarker.Text.Equals(_inputTextStore))
            {
                return;
            }

            string resetMarkerValue = cbResetMarker.Text;
            UInt16 resetMarkerNo = 0;

            if (resetMarkerValue.Equals("1st"))
            {
                resetMarkerNo = 1;
            }
            if (resetMarkerValue.Equals("2nd"))
            {
                resetMarkerNo = 2;
            }
            if (resetMarkerValue.Equals("3rd"))
            {
                resetMarkerNo = 3;
            }

            if (resetMarkerValue.Equals("4th"))
            {
                resetMarkerNo = 4;
            }
            if (resetMarkerValue.Equals("5th"))
            {
                resetMarkerNo = 5;
            }

            if (resetMarkerValue.Equals("6th"))
            {
                resetMarkerNo = 6;
            }
            if (resetMarkerValue.Equals("7th"))
            {
                resetMarkerNo = 7;
            }

            if (resetMarkerValue.Equals("8th"))
            {
                resetMarkerNo = 8;
            }

            if (resetMarkerNo != 0)
            {

                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 42006, resetMarkerNo, (int)EconfigurationIndexes.ncResetMarker));
                }
                // Clearing the selection leaves the box blank until the next choice is made.
                cbResetMarker.SelectedIndex = -1;
            }

            // Dropping focus fires cbResetMarker_Leave, which clears the edit flag.
            ActiveControl = null;
        }

        /// <summary>
        /// Saves the text shown on entry so that ChangeCommited can tell whether the selection
        /// really changed.
        /// </summary>
        private void cbResetMarker_Enter(object sender, EventArgs e)
        {
            _comboBoxPreRestMarkNoChangable = true;
            _inputTextStore = cbResetMarker.Text;
        }

        private void cbResetMarker_Leave(object sender, EventArgs e)
        {
            _comboBoxPreRestMarkNoChangable = false;
        }

        /// <summary>
        /// Toggles the window using the states from GetWindowVisibleState: a fully visible window
        /// (1) is hidden, and a hidden, covered or partly covered one (0, 21, 3) is restored and
        /// brought to the foreground.
        /// </summary>
        private void ShowHideWindow()
        {
            // Application "double" clicked.
            var WindowVisibleState = GetWindowVisibleState(this.Handle, 0, 0);

            // Check the windows visible state.
            switch (WindowVisibleState)
            {
                // Window is in normal mode.
                case (1):

                    // Hide application window.
                    WinAPI.ShowWindow(this.Handle, (int)WinAPI.eShowWindow.SW_HIDE);
                    break;

                case (21):
                case (0):
                case (3):
                    // Show application window.
                    WinAPI.ShowWindow(this.Handle, (int)WinAPI.eShowWindow.SW_RESTORE);
                    WinAPI.SetForegroundWindow(this.Handle);
                    // Bring pop-up window to front and make active.

                    break;
            }
        }

        /*
        ---------------------------------DESCRIPTION--------------------
            Returns the visible state of the given window

            0  - window hidden or minimized
            1  - window fully visible
            21 - window completely covered by others
            3  - window partly visible

            iStepX and iStepY define the sample step
        ------------------------------------------------------------------
        */
        internal int GetWindowVisibleState(IntPtr hWnd, int iStepX, int iStepY)
        {
            // Samples a grid of screen points across the window rectangle and counts how many
            // resolve to hWnd's top-level window. For example, with an 800x600 window and the
            // default steps 4 and 16, x advances by 200 and y by 37 (integer division). That gives
            // 4 columns and 17 rows, so a ends at 68 samples; f is how many of them hit the
            // window.
            WinAPI.RECT r = new WinAPI.RECT();
            Point pt = new Point();
            int x = 0, y = 0, w = 0, h = 0,
                a = 0, f = 0;
            IntPtr h_ = IntPtr.Zero;

            // if step is too small set to default
            if (iStepX <= 0)
            {
                iStepX = 4;
            }
            if (iStepY <= 0)
            {
                iStepY = 16;
            }

            // This test uses this form's own Visible and WindowState, not those of hWnd.
            if (!this.Visible || this.WindowState == FormWindowState.Minimized)
            {
                // window is not in visible state
                return (0);
            }

            WinAPI.GetWindowRect(hWnd, ref r);

            // window dimensions
            w = r.right - r.left;
            h = r.bottom - r.top;
            y = r.top;
            while (y < r.bottom)
            {
                pt.Y = y;
                x = r.left;

                while (x < r.right)
                {
                    pt.X = x;
                    h_ = WinAPI.WindowFromPoint(pt);
                    // WindowFromPoint can return a child control, so the parent chain is walked up
                    // to the top-level window before it is compared with hWnd.
                    while (WinAPI.GetParent(h_) != IntPtr.Zero)
                    {
                        h_ = WinAPI.GetParent(h_);
                    }
                    if (h_ == hWnd)
                    {
                        f++;
                    }
                    a++;

                    x += (w / iStepX);
                }

                y += (h / iStepY);
            }

            if (f == a)
                return (1); // window is visible on the screen

            if (f == 0)
                return (21); // window is completely covered by others

            return (3); // window visible due to other windows position

        }
        /// <summary>
        /// On activation, any state other than fully visible (0, 21 or 3) switches between sizes: a
        /// maximized window is restored, and any other window is shown maximized.
        /// </summary>
        private void Form_Activated(object sender, EventArgs e)
        {
            var WindowVisibleState = GetWindowVisibleState(this.Handle, 0, 0);

            switch (WindowVisibleState)
            {
                case (0):
                case (21):
                case (3):
                    // Show pop-up window.
                    if (WindowState == FormWindowState.Maximized)
                    {
                        WinAPI.ShowWindow(this.Handle, (int)WinAPI.eShowWindow.SW_RESTORE);
                    }
                    else
                    {
                        WinAPI.ShowWindow(this.Handle, (int)WinAPI.eShowWindow.SW_SHOWMAXIMIZED);
                    }

                    break;
                case (1):
                    //Currently nothing to do when in visible status.
                    break;
            }
        }
        void MainFormShown(object sender, EventArgs e)
        {
            // Registry.GetValue returns the supplied 96 when the LogPixels value is absent from
            // the Desktop key.
            var dpi = (int)Registry.GetValue("HKEY_CURRENT_USER\\Control Panel\\Desktop", "LogPixels", 96);
            var nn = (float)dpi;
            Log.Info("Windows DPI Setting : " + nn.ToString());
        }

        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
        }
        void OnResizeBegin(object sender, EventArgs e)
        {

            // Only switched on here; OnResizeEnd leaves it as it is.
            enableFormLevelDoubleBuffering = true;
        }
        void OnResizeEnd(object sender, EventArgs e)
        {
        }
        private void Chart_paint(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Returns the display scale. Physical vertical resolution divided by logical vertical
        /// resolution is preferred when it exceeds 1; otherwise LOGPIXELSY / 96 is used when it
        /// exceeds 1; otherwise the physical ratio is returned. For example, 1440 physical over 960
        /// logical gives 1.5. An unvirtualized 144 DPI screen gives a ratio of 1.0 and 144/96 =
        /// 1.5.
        /// </summary>
        float getScalingFactor()
        {
            // A Graphics created for the zero window handle works on the whole desktop's device
            // context.
            var g = Graphics.FromHwnd(IntPtr.Zero);
            var desktop = g.GetHdc();

            var LogicalScreenHeight = WinAPI.GetDeviceCaps(desktop, (int)WinAPI.DeviceCap.VERTRES);
            var PhysicalScreenHeight = WinAPI.GetDeviceCaps(desktop, (int)WinAPI.DeviceCap.DESKTOPVERTRES);
            var DpiAbleScreenHeight = WinAPI.GetDeviceCaps(desktop, (int)WinAPI.DeviceCap.LOGPIXELSY);
            // A Graphics still holding its HDC cannot be finalized cleanly (Mono aborts), so the
            // HDC is handed back once the device caps are read.
            g.ReleaseHdc(desktop);
            g.Dispose();

            var ScreenScalingFactor = (float)PhysicalScreenHeight / (float)LogicalScreenHeight;
            var normalFactor = DpiAbleScreenHeight / 96f;
            if (ScreenScalingFactor == 1.0f && normalFactor == 1.0f)
            {
                return ScreenScalingFactor;
            }
            else
            {
                if (ScreenScalingFactor > 1.0f)
                {
                    return ScreenScalingFactor;
                }
                else
                {
                    if (normalFactor > 1.0f)
                    {
                        return normalFactor;
                    }
                    else
                    {
                        return ScreenScalingFactor;
                    }
                }
            }
        }

        private void dgLogViewCellValidating(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// The second child of the NumericUpDown is treated as its edit text box; its text is saved
        /// and turned red for the duration of the edit.
        /// </summary>
        private void nBatchID_Enter(object sender, EventArgs e)
        {
            var tb = (TextBox)((NumericUpDown)sender).Controls[1];
            if (tb == null) { return; }
            _nBatchIdChangable = true;
            _inputTextStore = tb.Text;
            tb.ForeColor = Color.Red;
        }
        /// <summary>
        /// Writes the batch ID to register 40100 when the text differs from what it held on Enter
        /// and parses as a UInt16 (0 to 65535). Text that fails to parse is discarded without a
        /// write.
        /// </summary>
        private void nBatchID_Leave(object sender, EventArgs e)
        {
            var tb = (TextBox)((NumericUpDown)sender).Controls[1];
            if (tb == null) { return; }
            tb.ForeColor = Color.Black;
            if (tb.Text.Equals(_inputTextStore))
            {
                _nBatchIdChangable = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(tb.Text, out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 40100, temp, (int)EconfigurationIndexes.ncModelIdRegister));
                }
            }
            _nBatchIdChangable = false;
            // The box is left empty after Leave; the edit flag is now false, so the next incoming
            // value can refill it.
            tb.Text = "";

        }

        // Added to ignore 'Enter'
        private void nBatchID_KeyPress(object sender, KeyPressEventArgs e)
        {
            var numericUpDown = sender as NumericUpDown;
            if (numericUpDown == null) { return; }
            var tb = (TextBox)numericUpDown.Controls[1];
            if (tb == null) { return; }
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                if (_nBatchIdMouseUp)
                {
                    lbBatch.Focus();
                }
            }
        }

        /// <summary>
        /// Clears the mouse-up flag on press so that an Enter pressed while the button is held does
        /// not move focus.
        /// </summary>
        private void nBatchID_Mousedown(object sender, MouseEventArgs e)
        {

            if (!(sender is NumericUpDown))
            {
                return;
            }
            _nBatchIdMouseUp = false;
        }

        private void nDevID_Enter(object sender, EventArgs e)
        {
            var tb = (TextBox)((NumericUpDown)sender).Controls[1];
            if (tb == null) { return; }
            _nDevIDChangable = true;
            _inputTextStore = tb.Text;
            tb.ForeColor = Color.Red;
        }
        /// <summary>
        /// Same commit rule as nBatchID_Leave, but the value is written to register 40101 with the
        /// ncDeviceIdRegister index.
        /// </summary>
        private void nDevID_Leave(object sender, EventArgs e)
        {
            var tb = (TextBox)((NumericUpDown)sender).Controls[1];
            if (tb == null) { return; }
            tb.ForeColor = Color.Black;

            if (tb.Text.Equals(_inputTextStore))
            {
                _nDevIDChangable = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(tb.Text, out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 40101, temp, (int)EconfigurationIndexes.ncDeviceIdRegister));
                }
            }
            _nDevIDChangable = false;
            tb.Text = "";
        }

        // Added to ignore 'Enter'
        private void nDevID_KeyPress(object sender, KeyPressEventArgs e)
        {
            var numericUpDown = sender as NumericUpDown;
            if (numericUpDown == null) { return; }
            var tb = (TextBox)numericUpDown.Controls[1];
            if (tb == null) { return; }
            if (e.KeyChar == (char)Keys.Enter)
            {
                e.Handled = true;
                if (_nDevIDMouseUp)
                {
                    lbBatch.Focus();
                }
            }
        }
        private void nDevID_Mousedown(object sender, MouseEventArgs e)
        {

            if (!(sender is NumericUpDown))
            {
                return;
            }
            _nDevIDMouseUp = false;
        }

        private void nDevID_MouseUp(object sender, MouseEventArgs e)
        {
            if (!(sender is NumericUpDown))
            {
                return;
            }
            _nDevIDMouseUp = true;
        }

        private void nBatchID_MouseUp(object sender, MouseEventArgs e)
        {
            if (!(sender is NumericUpDown))
            {
                return;
            }
            _nBatchIdMouseUp = true;
        }

        /// <summary>
        /// Opens the per-cylinder dwell-time dialog with the current _selectedCylinders, waits for
        /// it to close and then disposes it.
        /// </summary>
        private void ChannelDwellTime_Clicked(object sender, EventArgs e)
        {
            formDwellTime = new FormIndividualDwellTime();
            formDwellTime.InitSettings(this, _selectedCylinders);
            formDwellTime.ShowDialog();
            formDwellTime.Dispose();

        }
        private void nLeave(object sender, EventArgs e)
        {
        }

        private void nKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void nEnter(object sender, EventArgs e)
        {
        }

        private void nMouseDown(object sender, MouseEventArgs e)
        {
        }

        private void nMouseUp(object sender, MouseEventArgs e)
        {
        }

        private void txtvolCurveLenEnter(object sender, EventArgs e)
        {
            _nVoltageCurveLengthThresholdChangable = true;
            _inputTextStore = txtVolCurveLenThres.Text;
            txtVolCurveLenThres.ForeColor = Color.Red;
        }
        /// <summary>
        /// Writes the voltage-curve-length threshold to register 42007. Empty text, unchanged text
        /// and text that does not parse as a UInt16 produce no write.
        /// </summary>
        private void txtvolCurveLenLeave(object sender, EventArgs e)
        {
            txtVolCurveLenThres.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(txtVolCurveLenThres.Text.ToString()))
            {
                _nVoltageCurveLengthThresholdChangable = false;
                return;
            }
            if (txtVolCurveLenThres.Text.Equals(_inputTextStore))
            {
                _nVoltageCurveLengthThresholdChangable = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(txtVolCurveLenThres.Text.ToString(), out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 42007, temp, (int)EconfigurationIndexes.ncVoltageCurveLengthThreshold));
                }
            }
            _nVoltageCurveLengthThresholdChangable = false;
            txtVolCurveLenThres.Text = "";
        }

        /// <summary>
        /// Escape clears the box and drops focus. Leave then sees empty text and sends nothing, so
        /// Escape cancels the edit.
        /// </summary>
        private void txtvolCurveLenKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                txtVolCurveLenThres.Text = "";
                this.ActiveControl = null;
                e.Handled = true; // do not add key to textbox
                return;
            }
            // Only digits and control keys such as Backspace reach the box; any other character is
            // swallowed.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
            // Dropping focus on Enter fires Leave, which performs the commit.
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ActiveControl = null;
            }
        }
        /// <summary>
        /// Escape cancels the same way as for the voltage threshold. Other keys are checked by
        /// TextValidationDouble with the arguments 2, 3 and false, and a true result shows a
        /// tooltip for 2000 ms.
        /// </summary>
        private void txtCurrentDeviationThres_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                txtCurrentDeviationThres.Text = "";
                this.ActiveControl = null;
                e.Handled = true; // do not add key to textbox
                return;
            }

            // Validation runs against IndicatorWidgetAngle; the tooltip is placed at this box.
            var ValidateEntry = TextValidationDouble(sender, e, IndicatorWidgetAngle, 2, 3, false);

            // Any previous tooltip is hidden first, so at most one is visible per key press.
            toolTipFromCode.Hide(this.txtCurrentDeviationThres);
            if (ValidateEntry)
            {
                toolTipFromCode.Show(getToolTipStringDouble(1, 2), this.txtCurrentDeviationThres, new System.Drawing.Point(txtCurrentDeviationThres.Location.X - 150, txtCurrentDeviationThres.Location.Y - 210), 2000);
            }
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ActiveControl = null;
            }

        }
        private void txtCurrentDeviationThres_Enter(object sender, EventArgs e)
        {
            _nCurrentDeviationThresholdChangable = true;
            _inputTextStore = txtCurrentDeviationThres.Text;
            txtCurrentDeviationThres.ForeColor = Color.Red;
        }
        /// <summary>
        /// The text is converted by ConvertDoubleToIntegerDigits with 2 and false before being
        /// parsed as a UInt16 and written to register 42008. Empty or unchanged text and a failed
        /// parse send nothing.
        /// </summary>
        private void txtCurrentDeviationThres_Leave(object sender, EventArgs e)
        {
            txtCurrentDeviationThres.ForeColor = Color.Black;

            if (string.IsNullOrEmpty(txtCurrentDeviationThres.Text.ToString()))
            {
                _nCurrentDeviationThresholdChangable = false;
                return;
            }
            if (txtCurrentDeviationThres.Text.Equals(_inputTextStore))
            {
                _nCurrentDeviationThresholdChangable = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(ConvertDoubleToIntegerDigits(txtCurrentDeviationThres.Text, 2, false), out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 42008, temp, (int)EconfigurationIndexes.ncCurrentDeviationThreshold));
                }
            }
            _nCurrentDeviationThresholdChangable = false;
            txtCurrentDeviationThres.Text = "";
        }

        /// <summary>
        /// Opens the RS485 setup dialog modally after passing it this form.
        /// </summary>
        private void Rs485SetupClicked(object sender, EventArgs e)
        {
            RS485Setup rSSetup = new RS485Setup();
            rSSetup.InitRS485Setup(this);
            rSSetup.ShowDialog();
        }

        /// <summary>
        /// Escape only clears the firing-angle text. Tab also clears it and disables
        /// buttonCorrectOffsetAngle.
        /// </summary>
        private void textBoxFiringAngle_PreviewKeydown(object sender, PreviewKeyDownEventArgs e)
        {

            if (e.KeyCode == Keys.Escape)
            {
                textBoxFiringAngle.Text = "";
                return;
            }

            if (e.KeyCode == Keys.Tab)
            {
                textBoxFiringAngle.Text = "";
                buttonCorrectOffsetAngle.Enabled = false;
            }
        }
        /// <summary>
        /// The dialog is kept in formOutPutFlags and shown modally.
        /// </summary>
        private void btnOutPutFlags_Click(object sender, EventArgs e)
        {
            formOutPutFlags = new OutPutFlags();
            formOutPutFlags.InitSettings(this);
            formOutPutFlags.ShowDialog();
        }
        /// <summary>
        /// Stores the mask used by OnFiringOnHoldFlagsChanged. A non-empty value that fails to
        /// parse leaves the mask at 0, because TryParse sets its out value to 0 on failure.
        /// </summary>
        public void OnFiringOnHoldMaskChanged(string val)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new MainForm.StringDelegate(OnFiringOnHoldMaskChanged), new[] { val });
                return;
            }
            if (string.IsNullOrEmpty(val))
            {
                return;
            }
            UInt16.TryParse(val, out nFireOnHoldMask);
        }

        /// <summary>
        /// Updates the firing-condition menu from a flags word, only while the menu is open. Items
        /// 1 through Count-2 map to bits 0, 1, 2 and so on; the first and last items are left
        /// unchanged. A cleared mask bit hides the item. A set mask bit shows it with image 1 if
        /// the flag bit is set and image 2 otherwise.
        /// </summary>
        public void OnFiringOnHoldFlagsChanged(string val)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new MainForm.StringDelegate(OnFiringOnHoldFlagsChanged), new[] { val });
                return;
            }
            if (FiringConditionsMenuStrip.Visible == false)
            {
                return;
            }
            if (string.IsNullOrEmpty(val))
            {
                return;
            }
            UInt16 nFireOnHold;
            bool IsFireOnHoldParsed = UInt16.TryParse(val, out nFireOnHold);
            if (!IsFireOnHoldParsed)
            {
                return;
            }
            // On a little-endian machine, bit 0 of the BitArray is the least significant bit. For
            // example, mask 5 (binary 101) and flags 1, with five items: item 1 is shown with
            // image 1, item 2 is hidden, and item 3 is shown with image 2.
            var maskFlagArray = new System.Collections.BitArray(BitConverter.GetBytes(nFireOnHoldMask));
            var flagsArray = new System.Collections.BitArray(BitConverter.GetBytes(nFireOnHold));
            for (int i = 1; i < (FiringConditionsMenuStrip.Items.Count - 1); i++)
            {
                if (false == maskFlagArray.Get(i - 1))
                {
                    FiringConditionsMenuStrip.Items[i].Visible = false;
                    continue;
                }
                FiringConditionsMenuStrip.Items[i].Visible = true;
                if (false == flagsArray.Get(i - 1))
                {

                    FiringConditionsMenuStrip.Items[i].Image = imageList.Images[2];
                    continue;
                }
                FiringConditionsMenuStrip.Items[i].Image = imageList.Images[1];

            }
        }
        /// <summary>
        /// An empty value reports success in a message box. Any other value opens the
        /// parameter-error dialog for sFilename, the last file chosen.
        /// </summary>
        public void OnParametersWrittenChanged(string val)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new MainForm.StringDelegate(OnParametersWrittenChanged), new[] { val });
                return;
            }
            if (string.IsNullOrEmpty(val))
            {
                MessageBox.Show("Settings Written to Device Successfully.", "Load Settings", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            formParamError = new FormLoadParamError();
            formParamError.InitSettings(this, sFilename);
            formParamError.ShowDialog();
        }
        private void btndwell_Clicked(object sender, EventArgs e)
        {
            formDwellTime = new FormIndividualDwellTime();
            formDwellTime.InitSettings(this, _selectedCylinders);
            formDwellTime.ShowDialog();
            formDwellTime.Dispose();

        }

        /// <summary>
        /// Only acts when called off the UI thread. It posts itself with BeginInvoke and also
        /// parses the value at once. Invoke then blocks until the UI thread has forwarded the
        /// flags, which happens only if the event-log settings form is open.
        /// </summary>
        public void OnEventLogConfigFlagsChanged(string val)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnEventLogConfigFlagsChanged), new[] { val });
                if (string.IsNullOrEmpty(val))
                {
                    return;
                }
                int nval = 0;
                if (!int.TryParse(val, out nval))
                {
                    return;
                }
                this.Invoke((MethodInvoker)delegate
                {
                    if (_eventLogSettingFormOpened)
                    {
                        formEventLogConfig.UpdateConfigFlags(nval);
                    }
                });
            }
        }

        /// <summary>
        /// Only the value 1 sets the count flag to true; any other integer sets it to false. The
        /// flag is passed on only while the event-log settings form is open.
        /// </summary>
        public void OnEventLogCountFlagChanged(string value)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnEventLogCountFlagChanged), new[] { value });
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int nlogCount = 0;
            bool logCount = false;
            if (!int.TryParse(value, out nlogCount))
            {
                return;
            }
            if (nlogCount == 1)
                logCount = true;

            if (_eventLogSettingFormOpened)
            {
                formEventLogConfig.UpdateCountFlag(logCount);
            }
        }

        /// <summary>
        /// Stores a new cylinder count and rewrites the window title's device-variant suffix; the
        /// same count received again changes nothing.
        /// </summary>
        public void OnNoOfCylindersChanged(string value)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnNoOfCylindersChanged), new[] { value });
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int val = 0;
            if (!int.TryParse(value, out val))
            {
                return;
            }
            if (nMaxCylinders == val)
            {
                return;
            }

            nMaxCylinders = val;

            String text = this.Text;
            // Anything from "Device Variant" onward is cut before the new suffix is added. A title
            // that starts with that text gives an index of 0, so it goes to the append branch
            // instead.
            var index = text.IndexOf("Device Variant");
            if (index > 0)
            {
                var split = text.Substring(0, index).Trim();
                this.Text = split + "               Device Variant : LEF-200-" + value.Trim();

            }
            else
            {
                this.Text = text.Trim() + "               Device Variant : LEF-200-" + value.Trim();
            }
        }

        /// <summary>
        /// The value must parse as an integer but is shown as trimmed text. It is skipped while the
        /// user is editing the trigger count.
        /// </summary>
        public void OnNoOfFlywheelTriggersChanged(string value)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnNoOfFlywheelTriggersChanged), new[] { value });
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int val = 0;
            if (!int.TryParse(value, out val))
            {
                return;
            }
            if (_txtNoOfTriggersEditEnabled)
            {
                return;
            }
            txtNoofTriggers.Text = value.Trim();
        }
        public void OnZeroDegressChanged(string value)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnZeroDegressChanged), new[] { value });
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int val = 0;
            if (!int.TryParse(value, out val))
            {
                return;
            }
            if (_txtAngleZeoEditEnabled)
            {
                return;
            }
            txtAngleZero.Text = value.Trim();
        }


        /// <summary>
        /// Unlike the trigger and zero-degree fields, this box has no edit flag, so every valid
        /// integer value is shown immediately.
        /// </summary>
        public void OnProximityOfResetToCrankToothChanged(string value)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new StringDelegate(OnProximityOfResetToCrankToothChanged), new[] { value });
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            int val = 0;
            if (!int.TryParse(value, out val))
            {
                return;
            }
            txtProximityOfResetToCrankTooth.Text = value.Trim();
        }

        private void txtNoOfTriggers_Enter(object sender, EventArgs e)
        {
            _txtNoOfTriggersEditEnabled = true;
            _inputTextStore = txtNoofTriggers.Text;
            txtNoofTriggers.ForeColor = Color.Red;
        }


        /// <summary>
        /// The emptiness test uses the trimmed text, while the unchanged test compares the
        /// untrimmed text with the Enter snapshot. A valid UInt16 is written to register 43101.
        /// </summary>
        private void txtNoOfTriggers_Leave(object sender, EventArgs e)
        {
            txtNoofTriggers.ForeColor = Color.Black;

            var val = txtNoofTriggers.Text.ToString().Trim();
            if (string.IsNullOrEmpty(val))
            {
                _txtNoOfTriggersEditEnabled = false;
                return;
            }
            if (txtNoofTriggers.Text.Equals(_inputTextStore))
            {
                _txtNoOfTriggersEditEnabled = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(val, out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 43101, temp, (int)EconfigurationIndexes.incNoofTriggers));
                }
            }
            _txtNoOfTriggersEditEnabled = false;
            txtNoofTriggers.Text = "";
        }

        /// <summary>
        /// Escape cancels the edit. TextValidationInteger is called with 3, and a true result shows
        /// the getToolTipStringInteger(2) tooltip for 1500 ms; Enter drops focus so that Leave
        /// commits.
        /// </summary>
        private void txtNoOfTriggers_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                txtNoofTriggers.Text = "";
                this.ActiveControl = null;
                e.Handled = true; // do not add key to textbox
                return;
            }
            var ValidateEntry = TextValidationInteger(sender, e, IndicatorWidgetAngle, 3);
            toolTipFromCode.Hide(this.txtNoofTriggers);

            if (ValidateEntry)
            {
                toolTipFromCode.Show(getToolTipStringInteger(2), this.txtNoofTriggers, new System.Drawing.Point(txtNoofTriggers.Location.X - 100, txtNoofTriggers.Location.Y - 135), 1500);
            }
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ActiveControl = null;
            }
        }

        private void txtAngleZeo_Enter(object sender, EventArgs e)
        {
            _txtAngleZeoEditEnabled = true;
            _inputTextStore = txtAngleZero.Text;
            txtAngleZero.ForeColor = Color.Red;
        }

        /// <summary>
        /// Same commit rule as the trigger count, but the value is written to register 43102 with
        /// the incZeroDegrees index.
        /// </summary>
        private void txtAngleZeo_Leave(object sender, EventArgs e)
        {
            txtAngleZero.ForeColor = Color.Black;
            var val = txtAngleZero.Text.ToString().Trim();
            if (string.IsNullOrEmpty(val))
            {
                _txtAngleZeoEditEnabled = false;
                return;
            }
            if (txtAngleZero.Text.Equals(_inputTextStore))
            {
                _txtAngleZeoEditEnabled = false;
                return;
            }
            UInt16 temp;
            if (UInt16.TryParse(val, out temp))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 43102, temp, (int)EconfigurationIndexes.incZeroDegrees));
                }
            }
            _txtAngleZeoEditEnabled = false;
            txtAngleZero.Text = "";
        }

        /// <summary>
        /// Same key handling as txtNoOfTriggers_KeyPress, applied to txtAngleZero.
        /// </summary>
        private void txtAngleZeo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
            {
                txtAngleZero.Text = "";
                this.ActiveControl = null;
                e.Handled = true; // do not add key to textbox
                return;
            }

            var ValidateEntry = TextValidationInteger(sender, e, IndicatorWidgetAngle, 3);
            toolTipFromCode.Hide(this.txtAngleZero);

            if (ValidateEntry)
            {
                toolTipFromCode.Show(getToolTipStringInteger(2), this.txtAngleZero, new System.Drawing.Point(txtAngleZero.Location.X - 100, txtAngleZero.Location.Y - 135), 1500);
            }
            if (e.KeyChar == (char)Keys.Enter)
            {
                this.ActiveControl = null;
            }
        }

        /// <summary>
        /// Hiding the master label also hides the slave labels and every box in TxtSlaveTDCAngle.
        /// Showing it again does not make them visible here.
        /// </summary>
        private void lbMaster_VisibleChanged(object sender, EventArgs e)
        {
            if (lbMaster.Visible == false)
            {
                lbSlaveTDC.Visible = false;
                lbSlaveChNo.Visible = false;
                lbSlaveOffset.Visible = false;
                lbslave.Visible = false;
                foreach (TextBox slaveChannelCnt in TxtSlaveTDCAngle)
                    slaveChannelCnt.Visible = false;
            }
        }
    }
}
