/*
 * A fixed dialog for three device settings. Form_Shown subscribes to CommPort's three change
 * events and switches the polling set; Form_Closing undoes both in reverse order. The event
 * handlers move to the UI thread and fill a control unless its edit guard is up. Each control
 * raises its guard on Enter, and a committed change is enqueued as a single-register write under
 * LockerWritten; moving the focus away then lowers the guard so the value read back shows.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// RS-485 baud rate, slave id and PLC support flag. While the form is open CommPort polls only
    /// these three (UpdatedItems.Rs485SetupConfiguration, item codes 28, 225 and 227); a change is
    /// written at once (codes 67, 226 and 228) and shows when it is read back.
    /// </summary>
    public class RS485Setup : Form
    {
        /// <summary>
        /// Same shape as the change handlers, so BeginInvoke can post them again with the read
        /// value.
        /// </summary>
        internal delegate void StringDelegate(string data);

        // Holding registers, the same for read and write (see UpdatedItems.InitRs485SetupRequets).
        private const ushort BaudRateRegister = 41011;
        private const ushort SlaveIdRegister = 41012;
        private const ushort PlcFlagRegister = 41013;

        // The baud rate register holds the index into this list.
        private static readonly string[] BaudRates = { "1200", "2400", "4800", "9600", "19200", "38400", "57600" };

        private MainForm _parentForm;

        /// <summary>
        /// Edit guards: while true, the value read back from the device does not overwrite the
        /// control the user is working with.
        /// </summary>
        private bool _baudRateChangable = false;
        private bool _slaveIdChangable = false;
        private bool _plcFlagChangable = false;

        /// <summary>
        /// Shared by the baud rate box and the slave ID box, since only one holds the focus: their
        /// text on Enter, compared on commit and restored by Escape.
        /// </summary>
        private string _inputTextStore;

        private Label labelBaudRate;
        private ComboBox comboBoxBaudRate;
        private Label labelSlaveId;
        private TextBox textBoxSlaveId;
        private CheckBox checkBoxPlcFlag;
        private Button buttonClose;

        public RS485Setup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handlers take the focus off a control with ActiveControl = null, so its Leave writes
        /// the value. Mono ignores null there and the focus stays, so the focus goes to a caption
        /// label instead, which takes no input.
        /// </summary>
        public new Control ActiveControl
        {
            get { return base.ActiveControl; }
            set
            {
                base.ActiveControl = value;
                // A value that is still set after assigning null is the ignored case; moving the
                // focus to the label fires Leave on the edited control just as null would.
                if (value == null && base.ActiveControl != null)
                {
                    base.ActiveControl = labelSlaveId;
                }
            }
        }

        public void InitRS485Setup(MainForm aParentForm)
        {
            _parentForm = aParentForm;
        }

        /// <summary>
        /// Switches the polling to the RS-485 registers; the flag and the tab change are set under
        /// LockerTabPage so the reader picks them up as one step.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            CommPort port = CommPort.Instance;
            port.Rs485BaudRateChanged += new CommPort.EventHandler(OnRs485BaudRateChanged);
            port.Rs485SlaveIDChanged += new CommPort.EventHandler(OnRs485SlaveIDChanged);
            port.Rs485PLCFlagchanged += new CommPort.EventHandler(OnRs485PLCFlagchanged);

            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.Rs485SetupConfiguration = true;
                UpdatedItems.TabPageChanged = true;
            }
            // Leaves no control focused at start, so every control is filled by the first values
            // read back.
            this.ActiveControl = null;
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.Rs485SetupConfiguration = false;
                UpdatedItems.TabPageChanged = true;
            }

            CommPort port = CommPort.Instance;
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in Form_Shown; without it CommPort would keep calling into the closed
            // form.
            port.Rs485BaudRateChanged -= new CommPort.EventHandler(OnRs485BaudRateChanged);
            port.Rs485SlaveIDChanged -= new CommPort.EventHandler(OnRs485SlaveIDChanged);
            port.Rs485PLCFlagchanged -= new CommPort.EventHandler(OnRs485PLCFlagchanged);
        }

        #region CommPort events

        public void OnRs485BaudRateChanged(string value)
        {
            // Raised off the UI thread, the call is posted to it with the same value; BeginInvoke
            // returns at once, so the raising thread never waits on the form.
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnRs485BaudRateChanged), new object[] { value });
                return;
            }
            // The user is editing this control, so the device value must not overwrite it.
            if (_baudRateChangable)
            {
                return;
            }
            int index;
            // An index outside the list leaves the box empty.
            if (Int32.TryParse(value, out index) && index >= 0 && index < comboBoxBaudRate.Items.Count)
            {
                comboBoxBaudRate.SelectedIndex = index;
            }
            else
            {
                comboBoxBaudRate.SelectedIndex = -1;
            }
        }

        public void OnRs485SlaveIDChanged(string value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnRs485SlaveIDChanged), new object[] { value });
                return;
            }
            if (_slaveIdChangable)
            {
                return;
            }
            textBoxSlaveId.Text = value;
        }

        public void OnRs485PLCFlagchanged(string value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnRs485PLCFlagchanged), new object[] { value });
                return;
            }
            if (_plcFlagChangable)
            {
                return;
            }
            // Any text other than "1", "0" included, clears the box.
            checkBoxPlcFlag.Checked = value.Equals("1");
        }

        #endregion

        #region Baud rate

        private void comboBoxBaudRate_Enter(object sender, EventArgs e)
        {
            _baudRateChangable = true;
            // The box is a DropDownList, so Text is one of BaudRates or empty, e.g. "9600".
            _inputTextStore = comboBoxBaudRate.Text;
        }

        private void comboBoxBaudRate_Leave(object sender, EventArgs e)
        {
            _baudRateChangable = false;
        }

        /// <summary>
        /// Re-picking the shown rate queues no write.
        /// </summary>
        private void comboBoxBaudRate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Index -1 would fall outside BaudRates. If "9600" was shown on Enter, picking "19200"
            // gives index 4.
            if (comboBoxBaudRate.SelectedIndex < 0 || BaudRates[comboBoxBaudRate.SelectedIndex].Equals(_inputTextStore))
            {
                return;
            }
            lock (UpdatedItems.LockerWritten)
            {
                // Writes the index, 4 in the example, not the rate, to register 41011 under item
                // code 67.
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, BaudRateRegister, (ushort)comboBoxBaudRate.SelectedIndex, 67));
            }
            // Moving the focus fires Leave, which lowers the guard so the read-back value shows.
            this.ActiveControl = null;
        }

        #endregion

        #region Slave ID

        private void textBoxSlaveId_Enter(object sender, EventArgs e)
        {
            _slaveIdChangable = true;
            _inputTextStore = textBoxSlaveId.Text;
            // Red marks the text as an uncommitted edit until Leave.
            textBoxSlaveId.ForeColor = Color.Red;
        }

        /// <summary>
        /// Digits only; Enter commits through Leave, Escape discards the typed value.
        /// </summary>
        private void textBoxSlaveId_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                // Enter arrives as '\r'; moving the focus away runs Leave, which commits.
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }
            if (e.KeyChar == (char)Keys.Escape)
            {
                // Restoring first makes Leave see the stored text and queue nothing.
                textBoxSlaveId.Text = _inputTextStore;
                this.ActiveControl = null;
                e.Handled = true;
                return;
            }
            // Control characters such as Backspace still pass; MaxLength 3 caps typed values at
            // 999.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void textBoxSlaveId_Leave(object sender, EventArgs e)
        {
            textBoxSlaveId.ForeColor = Color.Black;
            string text = textBoxSlaveId.Text.Trim();
            // An empty or unchanged entry queues nothing; the box is left as typed until the next
            // read-back refills it.
            if (string.IsNullOrEmpty(text) || text.Equals(_inputTextStore))
            {
                _slaveIdChangable = false;
                return;
            }

            ushort slaveId;
            // Modbus slave addresses are 1 to 247.
            if (!ushort.TryParse(text, out slaveId) || slaveId < 1 || slaveId > 247)
            {
                MessageBox.Show("The slave ID must be between 1 and 247.", "RS485 Setup", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                textBoxSlaveId.Text = _inputTextStore;
                _slaveIdChangable = false;
                return;
            }
            lock (UpdatedItems.LockerWritten)
            {
                // Register 41012 under item code 226.
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, SlaveIdRegister, slaveId, 226));
            }
            _slaveIdChangable = false;
        }

        #endregion

        #region PLC flag

        private void checkBoxPlcFlag_Enter(object sender, EventArgs e)
        {
            _plcFlagChangable = true;
        }

        private void checkBoxPlcFlag_Leave(object sender, EventArgs e)
        {
            _plcFlagChangable = false;
        }

        private void checkBoxPlcFlag_MouseDown(object sender, MouseEventArgs e)
        {
            // The guard goes up on press, before Click, so a read-back that lands while the box is
            // clicked cannot change what Click reads.
            _plcFlagChangable = true;
        }

        /// <summary>
        /// 1 when checked, 0 otherwise.
        /// </summary>
        private void checkBoxPlcFlag_Click(object sender, EventArgs e)
        {
            // Click runs after the box has toggled, so Checked is already the new state.
            ushort plcFlag = checkBoxPlcFlag.Checked ? (ushort)1 : (ushort)0;
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, PlcFlagRegister, plcFlag, 228));
            }
            // The guard drops though the focus stays, so the next read-back shows the device's
            // value.
            _plcFlagChangable = false;
        }

        #endregion

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Closing runs Form_Closing, which returns the polling to the main set.
            Close();
        }

        /// <summary>
        /// Tab order is Close, baud rate, slave ID, PLC flag.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelBaudRate = new Label();
            this.comboBoxBaudRate = new ComboBox();
            this.labelSlaveId = new Label();
            this.textBoxSlaveId = new TextBox();
            this.checkBoxPlcFlag = new CheckBox();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // labelBaudRate
            // 
            this.labelBaudRate.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelBaudRate.Location = new Point(12, 18);
            this.labelBaudRate.Name = "labelBaudRate";
            this.labelBaudRate.Size = new Size(100, 20);
            this.labelBaudRate.Text = "Baud Rate";
            // 
            // comboBoxBaudRate
            // 
            this.comboBoxBaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxBaudRate.Items.AddRange(BaudRates);
            this.comboBoxBaudRate.Location = new Point(130, 15);
            this.comboBoxBaudRate.Name = "comboBoxBaudRate";
            this.comboBoxBaudRate.Size = new Size(100, 21);
            this.comboBoxBaudRate.TabIndex = 1;
            this.comboBoxBaudRate.Enter += new EventHandler(this.comboBoxBaudRate_Enter);
            this.comboBoxBaudRate.Leave += new EventHandler(this.comboBoxBaudRate_Leave);
            this.comboBoxBaudRate.SelectionChangeCommitted += new EventHandler(this.comboBoxBaudRate_SelectionChangeCommitted);
            // 
            // labelSlaveId
            // 
            this.labelSlaveId.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSlaveId.Location = new Point(12, 50);
            this.labelSlaveId.Name = "labelSlaveId";
            this.labelSlaveId.Size = new Size(100, 20);
            this.labelSlaveId.Text = "Slave ID";
            // 
            // textBoxSlaveId
            // 
            this.textBoxSlaveId.Location = new Point(130, 47);
            this.textBoxSlaveId.MaxLength = 3;
            this.textBoxSlaveId.Name = "textBoxSlaveId";
            this.textBoxSlaveId.Size = new Size(100, 20);
            this.textBoxSlaveId.TabIndex = 2;
            this.textBoxSlaveId.Enter += new EventHandler(this.textBoxSlaveId_Enter);
            this.textBoxSlaveId.KeyPress += new KeyPressEventHandler(this.textBoxSlaveId_KeyPress);
            this.textBoxSlaveId.Leave += new EventHandler(this.textBoxSlaveId_Leave);
            // 
            // checkBoxPlcFlag
            // 
            this.checkBoxPlcFlag.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxPlcFlag.Location = new Point(12, 80);
            this.checkBoxPlcFlag.Name = "checkBoxPlcFlag";
            this.checkBoxPlcFlag.Size = new Size(218, 20);
            this.checkBoxPlcFlag.TabIndex = 3;
            this.checkBoxPlcFlag.Text = "PLC Support";
            this.checkBoxPlcFlag.Click += new EventHandler(this.checkBoxPlcFlag_Click);
            this.checkBoxPlcFlag.Enter += new EventHandler(this.checkBoxPlcFlag_Enter);
            this.checkBoxPlcFlag.Leave += new EventHandler(this.checkBoxPlcFlag_Leave);
            this.checkBoxPlcFlag.MouseDown += new MouseEventHandler(this.checkBoxPlcFlag_MouseDown);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(130, 112);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(100, 28);
            // First in the tab order, so no edit guard is raised when the form opens.
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // RS485Setup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(244, 152);
            this.Controls.Add(this.labelBaudRate);
            this.Controls.Add(this.comboBoxBaudRate);
            this.Controls.Add(this.labelSlaveId);
            this.Controls.Add(this.textBoxSlaveId);
            this.Controls.Add(this.checkBoxPlcFlag);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RS485Setup";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // MainForm closes this dialog by its title when the device disconnects.
            this.Text = "RS485 Setup";
            this.FormClosing += new FormClosingEventHandler(this.Form_Closing);
            this.Shown += new EventHandler(this.Form_Shown);
            this.ResumeLayout(false);
        }
    }
}
