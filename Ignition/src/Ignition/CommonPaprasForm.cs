using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace Ignition
{
    /// <summary>
    /// Chooses the registers for the customised parameter log. Start puts them in
    /// UpdatedItems.CustomisedParasLogItems and switches the polling to
    /// TabPage.LogCustomisedParas; CommPort (item code 39) then writes one CSV row per pass to
    /// c:\IgnitionDataFolder\LoggedParameters-*.csv. Stop ends the file after the current row.
    /// </summary>
    public class CommonPaprasForm : Form
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CommonPaprasForm));

        // One read reply must fit CommPort's 256-byte buffer: 2 * 125 + 5 bytes.
        private const int MaxQuantity = 125;

        private MainForm _parentForm;
        private bool _recording = false;

        private DataGridView dataGridViewRegisters;
        private DataGridViewTextBoxColumn columnAddress;
        private DataGridViewTextBoxColumn columnQuantity;
        private Label labelStatus;
        private Button buttonStart;
        private Button buttonStop;
        private Button buttonClose;

        public CommonPaprasForm()
        {
            InitializeComponent();
        }

        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
        }

        /// <summary>
        /// Every filled row needs an address and a count of 1 to 125; empty rows are skipped.
        /// </summary>
        private bool ReadRegisterRows(List<CustomisedRequestItem> items)
        {
            // Rows are checked in grid order. The first bad row stops the loop and returns false
            // with earlier rows already added, so the caller must discard the list.
            foreach (DataGridViewRow row in dataGridViewRegisters.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                object addressValue = row.Cells[0].Value;
                object quantityValue = row.Cells[1].Value;
                // A row with both cells empty is skipped, but one empty cell is an error.
                if (addressValue == null && quantityValue == null)
                {
                    continue;
                }
                ushort address;
                ushort quantity;
                // Addresses must parse as ushort, 0 to 65535, so "65536", "-1" or text are
                // refused.
                if (addressValue == null || quantityValue == null ||
                    !ushort.TryParse(addressValue.ToString().Trim(), out address) ||
                    !ushort.TryParse(quantityValue.ToString().Trim(), out quantity) ||
                    quantity < 1 || quantity > MaxQuantity)
                {
                    MessageBox.Show("Row " + (row.Index + 1) + ": enter a register address and a count from 1 to " + MaxQuantity + ".",
                        "Parameters Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                items.Add(new CustomisedRequestItem(address, quantity));
            }
            if (items.Count == 0)
            {
                MessageBox.Show("Enter at least one register to log.", "Parameters Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same lock order as CommPort: LockerTabPage, then the list's SyncRoot.
        /// </summary>
        private void SelectLogTabPage(bool restartSegments)
        {
            lock (UpdatedItems.LockerTabPage)
            {
                if (restartSegments)
                {
                    lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                    {
                        // A new list is read from its first block. Resuming passes false and keeps
                        // the current segment.
                        UpdatedItems.CustomisedParasLogSegment = 0;
                    }
                }
                UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.LogCustomisedParas;
                UpdatedItems.TabPageChanged = true;
            }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            List<CustomisedRequestItem> items = new List<CustomisedRequestItem>();
            if (!ReadRegisterRows(items))
            {
                return;
            }
            // Both locks are taken in CommPort's order, LockerTabPage first, before the list is
            // replaced.
            lock (UpdatedItems.LockerTabPage)
            {
                lock (((ICollection)UpdatedItems.CustomisedParasLogItems).SyncRoot)
                {
                    UpdatedItems.CustomisedParasLogItems.Clear();
                    UpdatedItems.CustomisedParasLogItems.AddRange(items);
                }
            }
            // The stop flag is cleared before the polling is pointed at the log page, so a flag
            // left from an earlier run cannot end the new file at once.
            _parentForm.SetStopParasRecoding(false);
            SelectLogTabPage(true);
            _recording = true;
            Log.Info("Parameters log started, " + items.Count + " register block(s).");

            // The grid is read-only while logging, so the rows shown match the list in use.
            dataGridViewRegisters.ReadOnly = true;
            buttonStart.Enabled = false;
            buttonStop.Enabled = true;
            labelStatus.Text = "Logging...";
        }

        /// <summary>
        /// The polling stays on the log page, so the current row is completed and the file closed.
        /// </summary>
        private void StopRecording()
        {
            // Stop and closing both call this. The guard sends the stop only once and does nothing
            // when nothing is logging.
            if (!_recording)
            {
                return;
            }
            _parentForm.SetStopParasRecoding(true);
            _recording = false;
            Log.Info("Parameters log stopped.");
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            StopRecording();
            dataGridViewRegisters.ReadOnly = false;
            buttonStart.Enabled = true;
            buttonStop.Enabled = false;
            labelStatus.Text = "Stopped.";
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// MainForm switches the polling back to its own tab when it is activated; coming back
        /// here while recording resumes the log.
        /// </summary>
        private void Form_Activated(object sender, EventArgs e)
        {
            // Without a running log, activation leaves the polling where MainForm put it.
            if (_recording)
            {
                SelectLogTabPage(false);
            }
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // Closing while logging stops the file before the menu item is enabled again.
            StopRecording();
            _parentForm.EnableLogToolStripMenuItem();
        }

        private void InitializeComponent()
        {
            this.dataGridViewRegisters = new DataGridView();
            this.columnAddress = new DataGridViewTextBoxColumn();
            this.columnQuantity = new DataGridViewTextBoxColumn();
            this.labelStatus = new Label();
            this.buttonStart = new Button();
            this.buttonStop = new Button();
            this.buttonClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegisters)).BeginInit();
            this.SuspendLayout();
            // 
            // columnAddress
            // 
            this.columnAddress.HeaderText = "Register";
            this.columnAddress.Name = "columnAddress";
            this.columnAddress.Width = 110;
            // 
            // columnQuantity
            // 
            this.columnQuantity.HeaderText = "Count";
            this.columnQuantity.Name = "columnQuantity";
            this.columnQuantity.Width = 80;
            // 
            // dataGridViewRegisters
            // 
            this.dataGridViewRegisters.AllowUserToResizeRows = false;
            this.dataGridViewRegisters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRegisters.Columns.AddRange(new DataGridViewColumn[] { this.columnAddress, this.columnQuantity });
            this.dataGridViewRegisters.Location = new Point(12, 12);
            this.dataGridViewRegisters.Name = "dataGridViewRegisters";
            this.dataGridViewRegisters.RowHeadersWidth = 30;
            this.dataGridViewRegisters.Size = new Size(236, 200);
            this.dataGridViewRegisters.TabIndex = 0;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new Point(12, 220);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new Size(236, 20);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new Point(12, 246);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new Size(74, 28);
            this.buttonStart.TabIndex = 1;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new Point(93, 246);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new Size(74, 28);
            this.buttonStop.TabIndex = 2;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new EventHandler(this.buttonStop_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(174, 246);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(74, 28);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // CommonPaprasForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(260, 286);
            this.Controls.Add(this.dataGridViewRegisters);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "CommonPaprasForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Log Parameters";
            this.Activated += new EventHandler(this.Form_Activated);
            this.FormClosing += new FormClosingEventHandler(this.Form_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRegisters)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
