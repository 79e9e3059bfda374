/*
 * Shows the device name and lets the user rename it: a click packs the trimmed name into a byte
 * buffer and queues it as a WrittenItem. The result only shows up when CommPort raises
 * DeviceNameChanged, which is attached while the form is shown and marshalled onto the UI thread.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Shows the device name and writes a new one: function 16 at 40200 over
    /// UpdatedItems.DeviceNameSize registers, item code 106. CommPort then reads batch id,
    /// device id and name back, and the name read back is shown here and in MainForm's title.
    /// </summary>
    public class FormDevice : Form
    {
        /// <summary>
        /// Signature used to re-post OnDeviceNameChanged to the UI thread through BeginInvoke.
        /// </summary>
        internal delegate void StringDelegate(string data);

        private MainForm _parentForm;

        private Label labelCurrentName;
        private Label labelCurrentNameValue;
        private Label labelNewName;
        private TextBox textBoxNewName;
        private Button buttonWrite;
        private Button buttonClose;

        public FormDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The name is read up to its first NUL (CommPort code 106), so it may fill every register
        /// but the last byte.
        /// </summary>
        public void InitDeviceSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
            labelCurrentNameValue.Text = UpdatedItems.currDeviceName;
            textBoxNewName.MaxLength = UpdatedItems.DeviceNameSize * 2 - 1;
        }

        private void buttonWrite_Click(object sender, EventArgs e)
        {
            string newName = textBoxNewName.Text.Trim();
            if (string.IsNullOrEmpty(newName))
            {
                MessageBox.Show("Enter a device name.", "Device Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // DataArray starts with the byte count, then the name in ASCII, NUL padded to
            // DeviceNameSize registers (high byte first).
            int byteCount = UpdatedItems.DeviceNameSize * 2;
            // One extra byte holds the count; e.g. DeviceNameSize 10 gives 21 bytes, count 20 and
            // at most 19 name bytes, so the last byte always stays zero from allocation.
            byte[] dataArray = new byte[byteCount + 1];
            dataArray[0] = (byte)byteCount;
            byte[] nameBytes = Encoding.ASCII.GetBytes(newName);
            Array.Copy(nameBytes, 0, dataArray, 1, Math.Min(nameBytes.Length, byteCount - 1));

            // The shared queue is changed only while holding UpdatedItems.LockerWritten, so no
            // other holder of that lock sees it half updated.
            lock (UpdatedItems.LockerWritten)
            {
                WrittenItem writtenItem = new WrittenItem((byte)16, (ushort)40200, UpdatedItems.DeviceNameSize, 106);
                writtenItem.DataArray = dataArray;
                UpdatedItems.WrittenItems.Enqueue(writtenItem);
            }
            // The label is not touched here; it changes when OnDeviceNameChanged reports the name
            // read back.
            textBoxNewName.Text = "";
            this.ActiveControl = null;
        }

        public void OnDeviceNameChanged(string deviceName)
        {
            // DeviceNameChanged may fire off the UI thread; BeginInvoke queues the same call there
            // without blocking the caller.
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnDeviceNameChanged), new object[] { deviceName });
                return;
            }
            labelCurrentNameValue.Text = deviceName;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            CommPort.Instance.DeviceNameChanged += new CommPort.EventHandlerString(OnDeviceNameChanged);
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in Form_Shown; left attached, the CommPort singleton would keep
            // calling this closed form.
            CommPort.Instance.DeviceNameChanged -= new CommPort.EventHandlerString(OnDeviceNameChanged);
        }

        private void InitializeComponent()
        {
            this.labelCurrentName = new Label();
            this.labelCurrentNameValue = new Label();
            this.labelNewName = new Label();
            this.textBoxNewName = new TextBox();
            this.buttonWrite = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // labelCurrentName
            // 
            this.labelCurrentName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelCurrentName.Location = new Point(12, 15);
            this.labelCurrentName.Name = "labelCurrentName";
            this.labelCurrentName.Size = new Size(100, 20);
            this.labelCurrentName.Text = "Device name:";
            // 
            // labelCurrentNameValue
            // 
            this.labelCurrentNameValue.Location = new Point(118, 15);
            this.labelCurrentNameValue.Name = "labelCurrentNameValue";
            this.labelCurrentNameValue.Size = new Size(190, 20);
            // 
            // labelNewName
            // 
            this.labelNewName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelNewName.Location = new Point(12, 45);
            this.labelNewName.Name = "labelNewName";
            this.labelNewName.Size = new Size(100, 20);
            this.labelNewName.Text = "New name:";
            // 
            // textBoxNewName
            // 
            this.textBoxNewName.Location = new Point(118, 42);
            this.textBoxNewName.Name = "textBoxNewName";
            this.textBoxNewName.Size = new Size(190, 20);
            this.textBoxNewName.TabIndex = 0;
            // 
            // buttonWrite
            // 
            this.buttonWrite.Location = new Point(118, 78);
            this.buttonWrite.Name = "buttonWrite";
            this.buttonWrite.Size = new Size(90, 28);
            this.buttonWrite.TabIndex = 1;
            this.buttonWrite.Text = "Write";
            this.buttonWrite.UseVisualStyleBackColor = true;
            this.buttonWrite.Click += new EventHandler(this.buttonWrite_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(218, 78);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(90, 28);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // FormDevice
            // 
            this.AcceptButton = this.buttonWrite;
            this.CancelButton = this.buttonClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(320, 118);
            this.Controls.Add(this.labelCurrentName);
            this.Controls.Add(this.labelCurrentNameValue);
            this.Controls.Add(this.labelNewName);
            this.Controls.Add(this.textBoxNewName);
            this.Controls.Add(this.buttonWrite);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDevice";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Device Name";
            this.FormClosing += new FormClosingEventHandler(this.Form_Closing);
            this.Shown += new EventHandler(this.Form_Shown);
            this.ResumeLayout(false);
        }
    }
}
