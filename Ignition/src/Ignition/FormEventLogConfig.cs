/*
 * Shows a window for picking which named parameters fill 20 event-log record slots and which event
 * types (information, warning, error) are logged, along with the frequent-event count flag. Edits
 * never change device state directly: each handler puts a single-register WrittenItem on
 * UpdatedItems.WrittenItems under LockerWritten, and the controls are later repainted from device
 * data through UpdateEventLogPapameters, UpdateConfigFlags and UpdateCountFlag. Per-control edit
 * flags stop those repaints from overwriting a control the user is editing. InitSettings must be
 * called before the form is shown or closed, since the Shown and FormClosing handlers call into
 * the parent form. Several fields are static, so their state carries over between instances.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using log4net;

namespace Ignition
{
    public partial class FormEventLogConfig : Form
    {
        public FormEventLogConfig()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it adds the new labels and combo
            // boxes to groupBoxEventlogConfig, which the designer code creates.
            InitializeEventParameterControls();
        }

        #region Data Members

        /// <summary>
        /// Stays null until InitSettings runs. The Shown, FormClosing and combo-box handlers
        /// dereference it.
        /// </summary>
        private MainForm _parentForm;
        /// <summary>
        /// Holds the last event-type flag word passed to UpdateConfigFlags. The value -1 means no
        /// current value, and while it is below zero the event-type checkbox clicks are ignored. It
        /// is static, so one value is shared by every instance.
        /// </summary>
        private static int eventlogFlagVal = -1;
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// While this is true, UpdateCountFlag leaves cbeventcount untouched.
        /// </summary>
        private bool _ParameterCountFlagEditEnabled;
        /// <summary>
        /// Gives the pixel step between rows. For example, the label in row 3 is placed at y = 34 +
        /// 37 * 3 = 145.
        /// </summary>
        public const int LABEL_PARAS_VERTICAL_DISTANCE = 37;
        /// <summary>
        /// Stays true while an event-type checkbox click is being written. UpdateConfigFlags stops
        /// before touching the checkboxes while it is set.
        /// </summary>
        private static bool bChkBoxEditEnabled = false;
        /// <summary>
        /// Holds one flag per slot, true while that slot's combo box has focus, so
        /// UpdateEventLogPapameters skips it. It is replaced with a new all-false array each time
        /// the form is shown.
        /// </summary>
        private static bool[] bCBEditEnabled = new bool[20];
        // Each slot's name when its box got the focus. Under Mono the box's text is already the
        // picked item when SelectionChangeCommitted runs.
        private string[] comboBoxTextOnEnter = new string[20];
        private static readonly object LockerChkbox = new object();

        /// <summary>
        /// Both arrays are indexed by slot number 0 to 19, which is the same value stored in each
        /// combo box's Tag.
        /// </summary>
        private Label[] labelParameterLogInRecord = new Label[20];
        private ComboBox[] comboBoxParameterLogInRecord = new ComboBox[20];

        #endregion

        #region Initialization

        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
        }

        /// <summary>
        /// Builds the 20 slots in two columns of ten. Slots 0 to 9 go at x 10 (label) and x 95
        /// (combo box). Slots 10 to 19 go at x 298 and x 382 on the same rows. Label text is
        /// one-based, so slot 10 reads "Parameter 11".
        /// </summary>
        private void InitializeEventParameterControls()
        {
            for (int i = 0; i < 10; ++i)
            {
                this.labelParameterLogInRecord[i] = new Label();
                this.labelParameterLogInRecord[i].AutoSize = true;
                this.labelParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.labelParameterLogInRecord[i].Location = new System.Drawing.Point(10, 34 + LABEL_PARAS_VERTICAL_DISTANCE * i);
                this.labelParameterLogInRecord[i].Size = new System.Drawing.Size(82, 13);
                this.labelParameterLogInRecord[i].ForeColor = System.Drawing.Color.MidnightBlue;
                this.labelParameterLogInRecord[i].Text = "Parameter " + (i + 1);
                this.labelParameterLogInRecord[i].Visible = true;
                this.groupBoxEventlogConfig.Controls.Add(this.labelParameterLogInRecord[i]);

                this.comboBoxParameterLogInRecord[i] = new ComboBox();
                this.comboBoxParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.comboBoxParameterLogInRecord[i].FormattingEnabled = true;
                this.comboBoxParameterLogInRecord[i].Location = new System.Drawing.Point(95, 31 + LABEL_PARAS_VERTICAL_DISTANCE * i);
                this.comboBoxParameterLogInRecord[i].Size = new System.Drawing.Size(188, 21);
                // The boxed slot index is what the handlers cast back with (int)Tag to find their
                // slot and the register to write.
                this.comboBoxParameterLogInRecord[i].Tag = i;
                this.groupBoxEventlogConfig.Controls.Add(this.comboBoxParameterLogInRecord[i]);
            }
            for (int i = 10; i < 20; ++i)
            {
                this.labelParameterLogInRecord[i] = new Label();
                this.labelParameterLogInRecord[i].AutoSize = true;
                this.labelParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.labelParameterLogInRecord[i].Location = new System.Drawing.Point(298, 34 + LABEL_PARAS_VERTICAL_DISTANCE * (i - 10));
                this.labelParameterLogInRecord[i].Size = new System.Drawing.Size(82, 13);
                this.labelParameterLogInRecord[i].Text = "Parameter " + (i + 1);
                this.labelParameterLogInRecord[i].Visible = true;
                this.labelParameterLogInRecord[i].ForeColor = System.Drawing.Color.MidnightBlue;
                this.groupBoxEventlogConfig.Controls.Add(this.labelParameterLogInRecord[i]);

                this.comboBoxParameterLogInRecord[i] = new ComboBox();
                this.comboBoxParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                this.comboBoxParameterLogInRecord[i].FormattingEnabled = true;
                this.comboBoxParameterLogInRecord[i].Location = new System.Drawing.Point(382, 31 + LABEL_PARAS_VERTICAL_DISTANCE * (i - 10));
                this.comboBoxParameterLogInRecord[i].Size = new System.Drawing.Size(188, 21);
                this.comboBoxParameterLogInRecord[i].Tag = i;
                this.groupBoxEventlogConfig.Controls.Add(this.comboBoxParameterLogInRecord[i]);
            }
            // Every combo box shares the same four handlers, which tell slots apart only by Tag.
            foreach (ComboBox cb in this.comboBoxParameterLogInRecord)
            {
                cb.SelectionChangeCommitted += new System.EventHandler(this.comboBox_SelectionChangeCommitted);
                cb.Click += new System.EventHandler(this.comboBox_Click);
                cb.Enter += new System.EventHandler(this.comboBox_Enter);
                cb.Leave += new System.EventHandler(this.comboBox_Leave);
            }
            // When the version is zero or less, checkbox visibility stays as the designer set it.
            // Versions 9000 to 9099 hide the three event-type boxes and the count box, and any
            // other positive version shows them. The else-if test is the exact complement, so
            // exactly one branch runs.
            if (CommPort.nfirmwareVer > 0)
            {
                if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                {
                    this.cb0.Visible = true;
                    this.cb1.Visible = true;
                    this.cb2.Visible = true;
                    this.cbeventcount.Visible = true;
                }
                else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
                {
                    this.cb0.Visible = false;
                    this.cb1.Visible = false;
                    this.cb2.Visible = false;
                    this.cbeventcount.Visible = false;
                }
            }
            // Everything starts disabled. UpdateConfigFlags enables the controls once it gets a
            // flag value of zero or more, and UpdateEventLogPapameters enables the group box for
            // firmware 9000 to 9099.
            this.cb0.Enabled = false;
            this.cb1.Enabled = false;
            this.cb2.Enabled = false;
            this.cbeventcount.Enabled = false;
            this.groupBoxEventlogConfig.Enabled = false;
            this.ActiveControl = null;
        }

        /// <summary>
        /// Rebuilds the item list on every click, so it always reflects the current
        /// EventLogParameterNames. The list is "None" first, then names sorted by their code in
        /// ascending order. Names removed from that dictionary because another slot uses them do
        /// not appear.
        /// </summary>
        private void comboBox_Click(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            comboBox.Items.Clear();
            var sortedDict = (from entry in UpdatedItems.EventLogParameterNames orderby entry.Value ascending select entry);
            comboBox.Items.Add("None");
            foreach (var option in sortedDict)
            {
                comboBox.Items.Add(option.Key);
            }
        }

        /// <summary>
        /// Writes the chosen parameter for the slot to register 45700 + slot, so slot 3 writes
        /// 45703. "None" writes 65534, and any other name writes its code from
        /// EventLogParameterNames. A name missing from that dictionary writes nothing. In both
        /// write cases the name the slot held on entry goes back into the pick list, and the text
        /// is cleared until the next refresh fills it from device data.
        /// </summary>
        private void comboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // A slot that was never entered has a null entry, which becomes "" so no name is
            // returned to the list.
            string previousText = comboBoxTextOnEnter[(int)cb.Tag] ?? "";
            int index;
            ushort indexParameterRange = 0;
            // Tag always holds an int here. If parsing ever failed, the register would stay 0.
            if (int.TryParse(cb.Tag.ToString(), out index))
            {
                indexParameterRange = (ushort)(45700 + index);
            }
            if (cb.SelectedItem.Equals("None"))
            {
                // Clears the parent's flag that UpdateEventLogPapameters reads through
                // GetEventLogUpdateEnabled before it removes names from the pick list.
                _parentForm.SetEventLogUpdateEnabled(false);
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, indexParameterRange, (ushort)65534, 68));
                }
                ushort index_in_list;
                // previousText is the name that was previously in this slot. It is returned to
                // the pick list, taking its code from the original full list, because the slot no
                // longer uses it. Dictionary.Add throws if that name is already present in the
                // list.
                if (!previousText.Equals("")
                    && UpdatedItems.EventLogParameterNamesOri.TryGetValue(previousText, out index_in_list))
                {
                    UpdatedItems.EventLogParameterNames.Add(previousText, index_in_list);
                }
                cb.Text = "";
            }
            else
            {
                ushort index_selected;
                if (UpdatedItems.EventLogParameterNames.TryGetValue(cb.SelectedItem.ToString(), out index_selected))
                {
                    _parentForm.SetEventLogUpdateEnabled(false);
                    lock (UpdatedItems.LockerWritten)
                    {
                        UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, indexParameterRange, index_selected, 68));
                    }
                    ushort index_in_list;
                    if (!previousText.Equals("")
                    && UpdatedItems.EventLogParameterNamesOri.TryGetValue(previousText, out index_in_list))
                    {
                        UpdatedItems.EventLogParameterNames.Add(previousText, index_in_list);
                    }
                    cb.Text = "";
                }
            }
            // The slot's edit flag is cleared even when nothing was written, so the next refresh
            // repaints this slot.
            this.ActiveControl = null;
            bCBEditEnabled[((int)cb.Tag)] = false;
        }

        /// <summary>
        /// Records the slot's text on entry so a later commit knows which name to return to the
        /// pick list. It also blocks refreshes of this slot while it has focus.
        /// </summary>
        private void comboBox_Enter(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            bCBEditEnabled[((int)comboBox.Tag)] = true;
            comboBoxTextOnEnter[((int)comboBox.Tag)] = comboBox.Text;
        }

        /// <summary>
        /// Leaving without committing resumes refreshes, and the device value then overwrites any
        /// typed text.
        /// </summary>
        private void comboBox_Leave(object sender, EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            bCBEditEnabled[((int)comboBox.Tag)] = false;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormEventLogConfig_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Relies on InitSettings having been called, because _parentForm is null otherwise.
            _parentForm.EventLogSettingsFormClosed();
        }

        /// <summary>
        /// Resets the static state that a previous instance may have left behind. Setting the flag
        /// value to -1 makes the next UpdateConfigFlags repaint the checkboxes, and clicks are
        /// ignored until that happens.
        /// </summary>
        private void FormEventLogConfig_Shown(object sender, EventArgs e)
        {
            bChkBoxEditEnabled = false;
            _parentForm.EventLogSettingsFormOpened();
            eventlogFlagVal = -1;
            this.ActiveControl = null;
            bCBEditEnabled = new bool[20];
        }

        /// <summary>
        /// dataArray must hold at least 20 entries, where entry i is the parameter code for slot i.
        /// A code found in EventLogParameterValues shows its name, and any other code blanks the
        /// slot. When the parent's update flag is set, each displayed name is removed from the pick
        /// list so two slots are not offered the same name. The TryGetValue check keeps Remove from
        /// being called for names already gone.
        /// </summary>
        public void UpdateEventLogPapameters(UInt16[] dataArray)
        {
            if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
            {
                this.groupBoxEventlogConfig.Enabled = true;
            }
            for (int i = 0; i < 20; i++)
            {
                if (!bCBEditEnabled[i])
                {
                    string param_name;
                    if (UpdatedItems.EventLogParameterValues.TryGetValue(dataArray[i], out param_name))
                    {
                        comboBoxParameterLogInRecord[i].Text = param_name;
                        ushort index_in_list;
                        if (_parentForm.GetEventLogUpdateEnabled() && param_name != null
                            && UpdatedItems.EventLogParameterNames.TryGetValue(param_name, out index_in_list))
                        {
                            UpdatedItems.EventLogParameterNames.Remove(param_name);
                        }
                    }
                    else
                    {
                        comboBoxParameterLogInRecord[i].Text = "";
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// When either of the first two event boxes is still disabled, resetting to -1 makes sure
        /// the next UpdateConfigFlags call does not take its early return.
        /// </summary>
        public void VerifyUI()
        {
            if (!this.cb0.Enabled || !this.cb1.Enabled)
            {
                eventlogFlagVal = -1;
            }
        }

        /// <summary>
        /// Bit 0 of the value sets cb0, bit 1 sets cb1, and bit 2 sets cb2. For example, 5 (binary
        /// 101) checks information and error but leaves warning unchecked. A negative value leaves
        /// the controls disabled yet still repaints them, and -1 has every bit set, so all three
        /// boxes come out checked.
        /// </summary>
        public void UpdateConfigFlags(int nval)
        {
            // Skips the work when nothing changed and the controls are already live.
            if (nval == eventlogFlagVal && this.cb0.Enabled) return;
            eventlogFlagVal = nval;
            if (eventlogFlagVal >= 0)
            {
                this.cb0.Enabled = true;
                this.cb1.Enabled = true;
                this.cb2.Enabled = true;
                this.cbeventcount.Enabled = true;
                this.groupBoxEventlogConfig.Enabled = true;
            }
            if (bChkBoxEditEnabled) return;
            bool c;
            // BitArray numbers bits from the lowest bit of the first byte, so with the
            // little-endian bytes from GetBytes, index 0 is the value's least significant bit.
            System.Collections.BitArray b = new System.Collections.BitArray(System.BitConverter.GetBytes(eventlogFlagVal));
            c = false;
            if (b.Get(0) == true)
            {
                c = true;
            }
            // Checked is only assigned when it differs, so CheckedChanged is not raised for a
            // value that did not change.
            if (this.cb0.Checked != c)
            {
                this.cb0.Checked = c;
            }
            if (b.Get(1) == true)
            {
                c = true;
            }
            else
            {
                c = false;
            }
            if (this.cb1.Checked != c)
            {
                this.cb1.Checked = c;
            }
            if (b.Get(2) == true)
            {
                c = true;
            }
            else
            {
                c = false;
            }
            if (this.cb2.Checked != c)
            {
                this.cb2.Checked = c;
            }
        }

        public void UpdateCountFlag(bool b)
        {
            if (_ParameterCountFlagEditEnabled == false) this.cbeventcount.Checked = b;
        }

        /// <summary>
        /// Drops left double-click messages sent to the form's own window, so base handling never
        /// sees them. Messages to child controls do not pass through here.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_LBUTTONDBLCLK = 0x0203;
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Click fires after the box has toggled, so Checked already holds the new state. That
        /// state is written to register 44003 as 1 or 0, and the box is flipped back so it keeps
        /// showing the device value until UpdateCountFlag reports the change.
        /// </summary>
        private void cbEventCountFlagClicked(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            ushort val = 0;
            if (cb.Checked)
            {
                val = 1;
                cb.Checked = false;
            }
            else
            {
                val = 0;
                cb.Checked = true;
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44003, val, 233));
            }
            _ParameterCountFlagEditEnabled = false;
        }

        private void cb_chnged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// MouseClick fires after the toggle, so Checked is the new state. The mask is added when
        /// the box is checked and subtracted when it is not. For example, a flag of 5 with error
        /// (mask 4) unchecked writes 1 to register 44016. A sender with an unrecognised name gets
        /// mask 0 and rewrites the flag unchanged.
        /// </summary>
        private void cb_MouseClick(object sender, MouseEventArgs e)
        {
            if (bChkBoxEditEnabled || eventlogFlagVal < 0) return;

            CheckBox c = (CheckBox)sender;
            c.ForeColor = System.Drawing.Color.Yellow;
            this.Cursor = Cursors.WaitCursor;
            bChkBoxEditEnabled = true;
            int mask = 0;
            if (c.Name.Equals("cb0")) { mask = 1; }
            else if (c.Name.Equals("cb1")) { mask = 2; }
            else if (c.Name.Equals("cb2")) { mask = 4; }
            ushort value;
            if (c.Checked)
            {
                value = (ushort)(eventlogFlagVal + mask);
            }
            else
            {
                value = (ushort)(eventlogFlagVal - mask);
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44016, value, 231));
            }
            bChkBoxEditEnabled = false;
            // Setting the flag to -1 ignores further clicks until UpdateConfigFlags delivers the
            // device's new value, and that call then skips its early return.
            eventlogFlagVal = -1;
            // Blocks the UI thread for 10 ms before the colour and cursor are restored.
            System.Threading.Thread.Sleep(10);
            c.ForeColor = System.Drawing.Color.DarkBlue;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Has the same body as cb_MouseClick. The mask comes from the sender's Name, not from
        /// which handler runs.
        /// </summary>
        private void cb1_MouseClick(object sender, MouseEventArgs e)
        {
            if (bChkBoxEditEnabled || eventlogFlagVal < 0) return;

            CheckBox c = (CheckBox)sender;
            c.ForeColor = System.Drawing.Color.Yellow;
            this.Cursor = Cursors.WaitCursor;
            bChkBoxEditEnabled = true;
            int mask = 0;
            if (c.Name.Equals("cb0")) { mask = 1; }
            else if (c.Name.Equals("cb1")) { mask = 2; }
            else if (c.Name.Equals("cb2")) { mask = 4; }
            ushort value;
            if (c.Checked)
            {
                value = (ushort)(eventlogFlagVal + mask);
            }
            else
            {
                value = (ushort)(eventlogFlagVal - mask);
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44016, value, 231));
            }
            bChkBoxEditEnabled = false;
            eventlogFlagVal = -1;
            System.Threading.Thread.Sleep(10);
            c.ForeColor = System.Drawing.Color.DarkBlue;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Has the same body as cb_MouseClick, so a click on any of the three boxes writes the same
        /// way through this handler.
        /// </summary>
        private void cb2_MouseClick(object sender, MouseEventArgs e)
        {
            if (bChkBoxEditEnabled || eventlogFlagVal < 0) return;

            CheckBox c = (CheckBox)sender;
            c.ForeColor = System.Drawing.Color.Yellow;
            this.Cursor = Cursors.WaitCursor;
            bChkBoxEditEnabled = true;
            int mask = 0;
            if (c.Name.Equals("cb0")) { mask = 1; }
            else if (c.Name.Equals("cb1")) { mask = 2; }
            else if (c.Name.Equals("cb2")) { mask = 4; }
            ushort value;
            if (c.Checked)
            {
                value = (ushort)(eventlogFlagVal + mask);
            }
            else
            {
                value = (ushort)(eventlogFlagVal - mask);
            }
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44016, value, 231));
            }
            bChkBoxEditEnabled = false;
            eventlogFlagVal = -1;
            System.Threading.Thread.Sleep(10);
            c.ForeColor = System.Drawing.Color.DarkBlue;
            this.Cursor = Cursors.Default;
        }
    }
}
