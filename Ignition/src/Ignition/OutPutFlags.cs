/*
 * Shows and edits the device's binary-output settings: the output mode combo, the negative-pulse
 * box, four alarm-condition bits and the latch flag. A user click builds a register value and
 * enqueues it on UpdatedItems.WrittenItems under LockerWritten. Values passed into the public
 * ...Changed methods refresh the controls and return true, or return false and change nothing
 * while the matching edit guard is set. A guard is raised on Enter (and on MouseDown for the check
 * boxes) and dropped on Leave or after the click's write, so an incoming value never overwrites a
 * control the user is changing. InitSettings must run before the form is shown, because Form_Shown
 * and Form_Closing call into the parent form it stores.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;

namespace Ignition
{
    public partial class OutPutFlags : Form
    {
        public OutPutFlags()
        {
            InitializeComponent();

        }

        internal delegate void UShortDelegate(UInt16[] data);
        /// <summary>
        /// Set only by InitSettings; Form_Shown and Form_Closing dereference it, so it must be
        /// assigned before Show.
        /// </summary>
        private MainForm _parentForm;

        /// <summary>
        /// The handlers take the focus off a control with ActiveControl = null, so its Leave ends
        /// the edit guard. Mono ignores null there and the focus stays, so the focus goes to the
        /// separator instead, which takes no input.
        /// </summary>
        public new Control ActiveControl
        {
            get { return base.ActiveControl; }
            set
            {
                base.ActiveControl = value;
                // The base property is read back after the assignment to detect that null was
                // ignored.
                if (value == null && base.ActiveControl != null)
                {
                    base.ActiveControl = separator;
                }
            }
        }

        /// <summary>
        /// Guard for the latch box; OutputLatchFlagsChanged refuses values while it is true.
        /// </summary>
        private bool bChkBoxLatchEditEnabled;
        /// <summary>
        /// One guard per alarm box, indexed by the digit in the box name (chk0 gives 0, chk3 gives
        /// 3). OutputflagChanged refuses an update if any of the four is set, not only the one for
        /// a given bit.
        /// </summary>
        private bool[] bChkBoxEditEnabled = new bool[4];

        /// <summary>
        /// Combo text captured on Enter; a committed pick that matches it is not written.
        /// </summary>
        private string _inputTextStore;

        /// <summary>
        /// Guards for the combo and the pulse box; while false, nBinaryOutputSignalConfigChanged
        /// and nBoutPulsesNegativeFlagChanged apply incoming values.
        /// </summary>
        private bool _comboBoxBinOutConfigChangable = false;
        private bool _checkBoxOutPulsesNegChangable = false;

        /// <summary>
        /// Stores the parent, scales the form, lays out the alarm boxes by user level and starts in
        /// mode 0 until a device value arrives.
        /// </summary>
        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;

            FormResizer fr = new FormResizer();
            fr.ResizeForm(this, 720, 1280, false);

            // chk1 is hidden by the designer. For non-advanced users chk2 and chk3 move up into
            // the slots of chk1 and chk2 (y 98 to 64 and 132 to 98), so no gap is left; advanced
            // users keep the layout and see chk1.
            Point ori_chk1 = chk1.Location;
            Point ori_chk2 = chk2.Location;
            if (CommPort.IsAdvancedUser == false)
            {
                chk2.Location = ori_chk1;
                chk3.Location = ori_chk2;
            }
            else
            {
                chk1.Visible = true;
            }


            comboBoxBinOutConfig.SelectedIndex = 0;
        }


        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Notifies the parent, then sets TabPageChanged and ReadingOutPutFlagAttribute together
        /// under LockerTabPage so the two flags change as one step.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _parentForm.OutputflagsFormOpened();

            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.TabPageChanged = true;
                UpdatedItems.ReadingOutPutFlagAttribute = true;
            }
            this.ActiveControl = null;
            // Mono focuses the first alarm box only after Shown, which would leave its edit guard
            // set; the focus is taken off again once that has happened.
            BeginInvoke((MethodInvoker)delegate { this.ActiveControl = null; });

            // Firmware versions outside 9000 to 9119 inclusive get an editable combo. Inside that
            // range the combo and pulse box are locked at mode 0 and unchecked, and all alarm
            // boxes are enabled. For example, 9050 takes the else branch and 9120 takes the first.
            if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9119)
            {
                comboBoxBinOutConfig.Enabled = true;
                comboBoxBinOutConfig.SelectedIndex = 0;
            }
            else
            {
                this.checkBoxOutPulsesNeg.Enabled = false;
                this.checkBoxOutPulsesNeg.Checked = false;
                this.comboBoxBinOutConfig.Enabled = false;
                this.comboBoxBinOutConfig.SelectedIndex = 0;
                chk0.Enabled = true;
                chk1.Enabled = true;
                chk2.Enabled = true;
                chk3.Enabled = true;
                chk_Latch.Enabled = true;
            }
        }

        /// <summary>
        /// Reverses Form_Shown: clears the reading flag, marks TabPageChanged under the lock and
        /// tells the parent the form is gone.
        /// </summary>
        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            UpdatedItems.ReadingOutPutFlagAttribute = false;

            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.TabPageChanged = true;
            }
            _parentForm.OutputflagsFormClosed();
        }

        /// <summary>
        /// Maps chk0..chk3 to bits 1..4 (values 2, 4, 8, 16), so bit 0 is never written here. The
        /// new mask is built from CommPort.nOutflagsNo, the last value read or written.
        /// </summary>
        private void chk_Clicked(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            // For any other sender name flag stays 0; OR with 0 and AND with ~0 both leave the
            // mask unchanged.
            int flag = 0;

            if( chk.Name.Equals("chk0") )
            {
                flag = 2;
            }

            if (chk.Name.Equals("chk1"))
            {
                flag = 4;
            }

            if (chk.Name.Equals("chk2"))
            {
                flag = 8;
            }

            if (chk.Name.Equals("chk3"))
            {
                flag = 16;
            }

            UInt16 val;
            // The box's bit is set or cleared, and the mask is kept as the base for the next
            // click before the device reads back. Example: 6 with chk2 newly checked gives 14.
            if (chk.Checked)
            {
                val = (UInt16)(CommPort.nOutflagsNo | flag);
            }
            else 
            {
                // Clearing example: 14 with chk1 unchecked gives 14 & ~4 = 10.
                val = (UInt16)(CommPort.nOutflagsNo & ~flag);
            }
            CommPort.nOutflagsNo = val;

            lock (UpdatedItems.LockerWritten)
            {
                // Every write in this form goes through this queue under LockerWritten, as a
                // single-register write to the given address.
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (UInt16)44011, val, 229));
            }

            // Dropping the guard after the write lets later values reach the boxes again, even
            // while focus stays on this box.
            if (chk.Name.Equals("chk0"))
            {
                bChkBoxEditEnabled[0] = false;
            }

            if (chk.Name.Equals("chk1"))
            {
                bChkBoxEditEnabled[1] = false;
            }

            if (chk.Name.Equals("chk2"))
            {
                bChkBoxEditEnabled[2] = false;
            }

            if (chk.Name.Equals("chk3"))
            {
                bChkBoxEditEnabled[3] = false;
            }
        }

        /// <summary>
        /// Entering a box blocks OutputflagChanged until the click's write or Leave.
        /// </summary>
        private void chk_Enter(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk0"))
            {
                bChkBoxEditEnabled[0] = true;
            }

            if (chk.Name.Equals("chk1"))
            {
                bChkBoxEditEnabled[1] = true;
            }

            if (chk.Name.Equals("chk2"))
            {
                bChkBoxEditEnabled[2] = true;
            }

            if (chk.Name.Equals("chk3"))
            {
                bChkBoxEditEnabled[3] = true;
            }

        }

        /// <summary>
        /// Leaving clears the guard even without a click, so incoming values apply again.
        /// </summary>
        private void chk_Leave(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk0"))
            {
                bChkBoxEditEnabled[0] = false;
            }

            if (chk.Name.Equals("chk1"))
            {
                bChkBoxEditEnabled[1] = false;
            }

            if (chk.Name.Equals("chk2"))
            {
                bChkBoxEditEnabled[2] = false;
            }

            if (chk.Name.Equals("chk3"))
            {
                bChkBoxEditEnabled[3] = false;
            }
        }

        /// <summary>
        /// A click on a box that already has focus raises no new Enter. MouseDown sets the guard
        /// for that case, and the Click handler clears it after writing.
        /// </summary>
        private void chk_Mousedown(object sender, MouseEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk0"))
            {
                bChkBoxEditEnabled[0] = true;
            }

            if (chk.Name.Equals("chk1"))
            {
                bChkBoxEditEnabled[1] = true;
            }

            if (chk.Name.Equals("chk2"))
            {
                bChkBoxEditEnabled[2] = true;
            }

            if (chk.Name.Equals("chk3"))
            {
                bChkBoxEditEnabled[3] = true;
            }
        }

        /// <summary>
        /// Writes 1 or 0 for the latch to its own register, separate from the alarm mask.
        /// </summary>
        private void chk_Latch_Clicked(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            UInt16 val;
            if (chk_Latch.Checked)
            {
                val = 1;
            }
            else
            {
                val = 0;
            }

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (UInt16)44020, val, 279));
            }

            if (chk.Name.Equals("chk_Latch"))
            {
                bChkBoxLatchEditEnabled = false;
            }
        }

        private void chk_Latch_Enter(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk_Latch"))
            {
                bChkBoxLatchEditEnabled = true;
            }
        }

        private void chk_Latch_Leave(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk_Latch"))
            {
                bChkBoxLatchEditEnabled = false;
            }
        }

        /// <summary>
        /// Covers clicks on the latch box while it already has focus, as chk_Mousedown does for the
        /// alarm boxes.
        /// </summary>
        private void chk_Latch_Mousedown(object sender, MouseEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("chk_Latch"))
            {
                bChkBoxLatchEditEnabled = true;
            }
        }

        /// <summary>
        /// Any value other than 1 unlocks the combo, and the pulse box follows the mode: disabled
        /// in mode 0, enabled in 1 or 2. The value 1 locks both. With SelectedIndex at -1, as left
        /// after a commit, the pulse box keeps its state.
        /// </summary>
        public void nBoutRunningFlagChanged(int val)
        {
            if (val != 1)//Stop
            {
                this.comboBoxBinOutConfig.Enabled = true;
                if (this.comboBoxBinOutConfig.SelectedIndex == 0)
                {
                    checkBoxOutPulsesNeg.Enabled = false;
                }
                else if ((this.comboBoxBinOutConfig.SelectedIndex == 1) || (this.comboBoxBinOutConfig.SelectedIndex == 2))
                {
                    checkBoxOutPulsesNeg.Enabled = true;
                }
            }
            else//Run
            {
                this.comboBoxBinOutConfig.Enabled = false;
                this.checkBoxOutPulsesNeg.Enabled = false;
            }

        }

        /// <summary>
        /// Returns false while any alarm guard is set. Otherwise BitArray indexes bits from the
        /// least significant bit of the first byte, which on little-endian platforms is the low
        /// byte, so bits 1 to 4 drive chk0 to chk3. For example, 10 (binary 1010) checks chk0 and
        /// chk2 only; bit 0 and the high byte are ignored.
        /// </summary>
        public bool OutputflagChanged(UInt16 val)
        {
            foreach (bool b in bChkBoxEditEnabled)
            {
                if (b == true)
                {
                    return false;
                }
            }

            var binary = new BitArray(BitConverter.GetBytes(val));

            chk0.Checked = binary.Get(1);
            chk1.Checked = binary.Get(2);
            chk2.Checked = binary.Get(3);
            chk3.Checked = binary.Get(4);

            return true;
        }

        /// <summary>
        /// Only exactly 1 checks the latch; any other value, such as 2, unchecks it.
        /// </summary>
        public bool OutputLatchFlagsChanged(UInt16 val)
        {
            if ((bChkBoxLatchEditEnabled == true))
            {
                return false;
            }

            if (val == 1)
            {
                chk_Latch.Checked = true;
            }
            else
            {
                chk_Latch.Checked = false;
            }
            return true;
        }

        /// <summary>
        /// Same rule as the latch: 1 checks the box and any other value unchecks it, unless the
        /// pulse guard is set.
        /// </summary>
        public bool nBoutPulsesNegativeFlagChanged(UInt16 val)
        {
            if (_checkBoxOutPulsesNegChangable == true)
            {
                return false;
            }

            if (val == 1)
            {
                checkBoxOutPulsesNeg.Checked = true;
            }
            else
            {
                checkBoxOutPulsesNeg.Checked = false;
            }

            return true;
        }

        /// <summary>
        /// Values 0 to 2 select the mode and set the enables. Mode 0 enables the alarm boxes and
        /// disables the pulse box, and modes 1 and 2 do the reverse. Any other value, such as 5,
        /// resets the selection to 0, leaves the enables as they were and returns false. A
        /// programmatic SelectedIndex change does not raise SelectionChangeCommitted, so nothing is
        /// queued back.
        /// </summary>
        public bool nBinaryOutputSignalConfigChanged(UInt16 val)
        {
            if (_comboBoxBinOutConfigChangable == true)
            {
                return false;
            }

            if ((val == 0) || (val == 1) || (val == 2))
            {
                comboBoxBinOutConfig.SelectedIndex = val;
                if (comboBoxBinOutConfig.SelectedIndex == 0)
                {
                    checkBoxOutPulsesNeg.Enabled = false;
                    this.chk0.Enabled = true;
                    this.chk1.Enabled = true;
                    this.chk2.Enabled = true;
                    this.chk3.Enabled = true;
                    this.chk_Latch.Enabled = true;
                }
                else if ((comboBoxBinOutConfig.SelectedIndex == 1) || (comboBoxBinOutConfig.SelectedIndex == 2))
                {
                    checkBoxOutPulsesNeg.Enabled = true;
                    this.chk0.Enabled = false;
                    this.chk1.Enabled = false;
                    this.chk2.Enabled = false;
                    this.chk3.Enabled = false;
                    this.chk_Latch.Enabled = false;
                }

                return true;
            }
            else
            {
                comboBoxBinOutConfig.SelectedIndex = 0;
                return false;
            }
        }

        /// <summary>
        /// Setting Result without calling base means no default handling runs for that message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Listen for operating system messages.
            switch (m.Msg)
            {
                // WM_LBUTTONDBLCLK: swallow double clicks on the form.
                case 0x0203:
                    m.Result = IntPtr.Zero;
                    break;
                default:
                    // Pass every other message to the default message handler.
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// A pick equal to the text stored on Enter writes nothing. After the -1 reset below, the
        /// next Enter stores empty text, so any later pick differs from it and is written.
        /// </summary>
        private void comboBoxBinOutConfig_SelectionChangeCommitted(object sender, EventArgs e)
        {
            comboBoxBinOutConfig.EndUpdate();


            if (comboBoxBinOutConfig.Text.Equals(_inputTextStore))
            {
                return;
   
            }

            // The enables follow the new mode with the same rule as
            // nBinaryOutputSignalConfigChanged.
            if (comboBoxBinOutConfig.SelectedIndex == 0)
            {
                checkBoxOutPulsesNeg.Enabled = false;
                this.chk0.Enabled = true;
                this.chk1.Enabled = true;
                this.chk2.Enabled = true;
                this.chk3.Enabled = true;
                this.chk_Latch.Enabled = true;
            }
            else if ((comboBoxBinOutConfig.SelectedIndex == 1) || (comboBoxBinOutConfig.SelectedIndex == 2))
            {
                checkBoxOutPulsesNeg.Enabled = true;
                this.chk0.Enabled = false;
                this.chk1.Enabled = false;
                this.chk2.Enabled = false;
                this.chk3.Enabled = false;
                this.chk_Latch.Enabled = false;
            }

            UInt16 val;
            // The index is read before the reset below; read after it, (UInt16)(-1) would be
            // 65535.
            val = (UInt16)comboBoxBinOutConfig.SelectedIndex;

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (UInt16)41017, val, 277));
            }

            // Leaves the combo blank until a mode arrives through
            // nBinaryOutputSignalConfigChanged.
            comboBoxBinOutConfig.SelectedIndex = -1;

            // Dropping focus fires Leave, which clears the combo guard so incoming modes apply
            // again.
            this.ActiveControl = null;

        }

        /// <summary>
        /// Writes 1 or 0 for the pulse polarity, then drops the guard set by Enter or MouseDown.
        /// </summary>
        private void checkBoxOutPulsesNeg_Click(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            UInt16 val;
            if (chk.Checked)
            {
                val = 1;
            }
            else
            {
                val = 0;
            }

            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (UInt16)44019, val, 276));
            }
            if (chk.Name.Equals("checkBoxOutPulsesNeg"))
            {
                _checkBoxOutPulsesNegChangable = false;
            }
        }

        /// <summary>
        /// The combo has no MouseDown handler, so its guard rises only on focus.
        /// </summary>
        private void comboBoxBinOutConfig_Enter(object sender, EventArgs e)
        {
            _comboBoxBinOutConfigChangable = true;
            _inputTextStore = comboBoxBinOutConfig.Text;
        }

        private void comboBoxBinOutConfig_Leave(object sender, EventArgs e)
        {
            _comboBoxBinOutConfigChangable = false;
        }

        private void checkBoxOutPulsesNeg_Enter(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("checkBoxOutPulsesNeg"))
            {
                _checkBoxOutPulsesNegChangable = true;
            }
        }

        private void checkBoxOutPulsesNeg_Leave(object sender, EventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("checkBoxOutPulsesNeg"))
            {
                _checkBoxOutPulsesNegChangable = false;
            }
        }

        /// <summary>
        /// Covers a click while the box already has focus, when no Enter occurs.
        /// </summary>
        private void checkBoxOutPulsesNeg_MouseDown(object sender, MouseEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;
            if (chk.Name.Equals("checkBoxOutPulsesNeg"))
            {
                _checkBoxOutPulsesNegChangable = true;
            }
        }
    }
}
