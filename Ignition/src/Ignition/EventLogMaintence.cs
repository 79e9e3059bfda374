/*
 * Lists the per-device event log tables in the log database with their record counts in a
 * read-only grid, and lets the user view or clear the selected one. InitEventlogSettings must run
 * after construction and before the form is used, because it stores the parent form that both
 * button handlers rely on and it fills the grid. Each grid row is built by taking a table name
 * apart, and the Show and Delete handlers rebuild the table key from the row's cells, so the
 * parsing and the rebuilding must stay mirror images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;

namespace Ignition
{
    public class EventLogMaintence : Form
    {
        /// <summary>
        /// Set by InitEventlogSettings; used to open the view form and to clear the parent's log
        /// grid after a delete.
        /// </summary>
        private MainForm _parentForm;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dgEventLog;
        private System.Windows.Forms.Button btnView;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceID;
        private System.Windows.Forms.DataGridViewTextBoxColumn DeviceName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ver;
        private System.Windows.Forms.DataGridViewTextBoxColumn FirmwareVer;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecordCount;

        /***********Function to Handle Window OPEN Events**********/
        public EventLogMaintence()
        {
            this.InitializeComponent();
            // Rows come only from the database scan, so the user cannot edit, add or delete them.
            this.dgEventLog.AllowUserToDeleteRows = false;
            this.dgEventLog.AllowUserToAddRows = false;
            this.dgEventLog.ReadOnly = true;   
            //set the title of the event log form.
            this.Text = "Event Log Maintenance";     
        }

        /***********Function to Handle Window INIT Events**********/
        public void InitEventlogSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;

            //display all the table names.
            DataTable sensorLogRecords = new DataTable();

            //FormResizer for auto adjusting forms with the resolution.
            FormResizer resize = new FormResizer();
            resize.ResizeForm(this, 720, 1280, false);

            // Matches tables whose names start with eventlog; in LIKE the underscore also matches
            // any single character.
            string queryString = "SELECT name from sqlite_master WHERE type = 'table' AND name LIKE \"eventlog_%\"";
            string deviceId = "", serial = "";

            sensorLogRecords = CommPort.LogDatabase.GetDataTable(queryString, false);

            // With no event log tables the method returns here, and View and Delete stay disabled
            // as the designer set them.
            if (sensorLogRecords.Rows.Count <= 0)
                return;

            // Index of the last inserted row. It advances only for tables that pass every check,
            // so rows are appended in scan order.
            int row = -1;
            for (int i = 0; i < sensorLogRecords.Rows.Count; i++)
            {
                if (sensorLogRecords.Rows[i]["name"] != null)
                {
                    deviceId = sensorLogRecords.Rows[i]["name"].ToString();
                    // The count query uses the full table name before deviceId is overwritten with
                    // its parsed part. Embedded double quotes are doubled so the name stays one
                    // quoted identifier.
                    queryString = "SELECT count(*) from \"" + deviceId.Replace("\"", "\"\"") + "\"";
                    // Names are read as eventlog_<id>_<firmware>[_<serial>]. Tables without a
                    // firmware part of at least four characters are skipped.
                    if (deviceId.IndexOf("_") > 0)
                    {
                        string[] value = deviceId.Split('_');
                        string firmware = "";
                        deviceId = value[1];
                        if (value.Length > 2)
                        {
                            firmware = value[2];
                            if (firmware.Length >= 4)
                            {
                                // Example: eventlog_00000000000001ab_0102_123 gives id
                                // 00000000000001ab, firmware 01.02 and serial 123.
                                firmware = firmware.Insert(2, ".");

                                serial = "";
                                if (value.Length > 3)// we have the serial number also
                                    serial = value[3];

                                string sensorLogRecCount = CommPort.LogDatabase.ExecuteScalar(queryString);
                                long count = 0;
                                long.TryParse(sensorLogRecCount, out count);
                                // Tables with no records, or with a count that cannot be parsed,
                                // are left out of the grid.
                                if (count > 0)
                                {

                                    // The name lookup uses the id text exactly as it appears in
                                    // the table name, before the x removal below.
                                    queryString = string.Format("SELECT Device_name from Device_Details where  Device_id = '{0}';", deviceId.Replace("'", "''"));
                                    string deviceName = CommPort.LogDatabase.ExecuteScalar(queryString);
                                    row++;
                                    deviceId = deviceId.Replace("x", string.Empty);
                                    long numericId = 0;
                                    // The hex id is shown in decimal, so 1ab in the example
                                    // becomes 427. A failed parse leaves 0.
                                    long.TryParse(deviceId, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out numericId);
                                    // The handlers depend on this column order: cell 2 is the
                                    // hidden Ver column holding the firmware, and cell 3, headed
                                    // Serial Number, holds the serial.
                                    this.dgEventLog.Rows.Insert(row, numericId.ToString(), deviceName, firmware, serial, sensorLogRecCount);
                                }
                            }
                        }
                    }
                }
            }
            if (this.dgEventLog.Rows.Count > 0)
            {
                this.btnView.Enabled = true;
                this.btnDelete.Enabled = true;
            }
            // Leaves no cell current when the form opens.
            this.dgEventLog.CurrentCell = null;
        }


        /***********Button handler to close the EventLog window**********/
        private void Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /***********Button handler to delete a particular Table **********/
        private void delete_Click(object sender, EventArgs e)
        {
            string tableName = "";
            int rowIndex = -1;
            string firmware = "";
            foreach (DataGridViewRow row in this.dgEventLog.SelectedRows)
            {
                string serialNumber = "";
                long id = 0;
                // Rebuilds the table name from the row. If several rows are selected, only the
                // last one visited counts. Example: 427 formats as 00000000000001ab and firmware
                // 01.02 loses its dot to become 0102, which gives
                // eventlog_00000000000001ab_0102_123.
                tableName = row.Cells[0].Value.ToString();
                long.TryParse(tableName, out id);
                tableName = string.Format("{0:x16}", id);

                rowIndex = row.Index;
                firmware = row.Cells[2].Value.ToString();
                int dotIndex = firmware.IndexOf('.');
                if (dotIndex > 0)
                    firmware = firmware.Remove(dotIndex, 1);
                tableName = tableName + "_" + firmware;

                if (row.Cells[3].Value != null)
                    serialNumber = row.Cells[3].Value.ToString();

                if (!string.IsNullOrEmpty(serialNumber))
                    tableName = tableName + "_" + serialNumber;
            }
            // The hex format always yields 16 characters, so the name is empty only when no row is
            // selected.
            if (string.IsNullOrEmpty(tableName))
            {
                MessageBox.Show("Select Any one Decive");
                return;
            }
            tableName = "eventlog_" + tableName;

            if (CommPort.LogDatabase.TableExists(tableName))
            {
                // The row is removed only when the table exists and ClearTable reports success;
                // otherwise the grid stays as it is.
                if (CommPort.LogDatabase.ClearTable(tableName) && rowIndex != -1)
                {
                    this.dgEventLog.Rows.RemoveAt(rowIndex);
                    this.dgEventLog.Refresh();
                }
            }
            if (this.dgEventLog.Rows.Count <= 0)
            {
                this.btnView.Enabled = false;
                this.btnDelete.Enabled = false;
            }
            // Runs on every attempt that gets past the selection check, whether or not a table was
            // cleared.
            _parentForm.ClearLogDatagrid();
        }


        /***********Button handler to display the Events***********/
        private void Show_Click(object sender, EventArgs e)
        {
            string deviceId = "";
            string firmware = "";
            string deviceName = "";
            string serialNumber = "";
            // As in delete_Click, the last selected row wins. The id goes back to its 16-digit hex
            // form, while the firmware keeps its dot.
            foreach (DataGridViewRow row in this.dgEventLog.SelectedRows)
            {
                long id = 0;
                deviceId = row.Cells[0].Value.ToString();
                long.TryParse(deviceId, out id);
                deviceId = string.Format("{0:x16}", id);

                deviceName = row.Cells[1].Value.ToString();
                firmware = row.Cells[2].Value.ToString();
                if (row.Cells[3].Value != null)
                    serialNumber = row.Cells[3].Value.ToString();
            }
            if (string.IsNullOrEmpty(deviceId))
            {
                MessageBox.Show("Select Any one Decive");
                return;
            }
            EventlogViewForm eventLogView = new EventlogViewForm();
            eventLogView.InitEventlogViewForm(_parentForm, deviceId, deviceName, firmware, serialNumber);
            // Shown modally, so this form waits until the view form closes.
            eventLogView.ShowDialog();
        }


        /***********Function handler to get the selected row from the list ***********/
        private void onCellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Selects the whole row on any cell click so SelectedRows is filled for the buttons.
            // Mono selects the clicked cell alone after this event, so the row is selected once
            // the click is handled. A header click (row -1) selects nothing.
            if (e.RowIndex < 0)
                return;
            BeginInvoke(new MethodInvoker(() => this.dgEventLog.Rows[e.RowIndex].Selected = true));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventLogMaintence));
            this.dgEventLog = new System.Windows.Forms.DataGridView();
            this.btnView = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ver = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FirmwareVer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RecordCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgEventLog)).BeginInit();
            this.SuspendLayout();
            // 
            // dgEventLog
            // 
            this.dgEventLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgEventLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DeviceID,
            this.DeviceName,
            this.Ver,
            this.FirmwareVer,
            this.RecordCount});
            this.dgEventLog.Location = new System.Drawing.Point(15, 29);
            this.dgEventLog.Name = "dgEventLog";
            this.dgEventLog.Size = new System.Drawing.Size(727, 196);
            this.dgEventLog.TabIndex = 0;
            this.dgEventLog.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.onCellClick);
            // 
            // btnView
            // 
            this.btnView.Enabled = false;
            this.btnView.Location = new System.Drawing.Point(235, 242);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(89, 35);
            this.btnView.TabIndex = 1;
            this.btnView.Text = "Show Data";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(this.Show_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(340, 242);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(89, 35);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.delete_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(451, 242);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(89, 35);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.Close_Click);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "DeviceID";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 220;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "RecordCount";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // DeviceID
            // 
            this.DeviceID.HeaderText = "DeviceID";
            this.DeviceID.Name = "DeviceID";
            this.DeviceID.ReadOnly = true;
            this.DeviceID.Width = 180;
            // 
            // DeviceName
            // 
            this.DeviceName.HeaderText = "Device Name";
            this.DeviceName.Name = "DeviceName";
            this.DeviceName.ReadOnly = true;
            this.DeviceName.Width = 180;
            // 
            // Ver
            // 
            this.Ver.HeaderText = "Ver";
            this.Ver.Name = "Ver";
            this.Ver.Visible = false;
            // 
            // FirmwareVer
            // 
            this.FirmwareVer.HeaderText = "Serial Number";
            this.FirmwareVer.MinimumWidth = 10;
            this.FirmwareVer.Name = "FirmwareVer";
            this.FirmwareVer.Width = 200;
            // 
            // RecordCount
            // 
            this.RecordCount.HeaderText = "Record Count";
            this.RecordCount.Name = "RecordCount";
            this.RecordCount.ReadOnly = true;
            this.RecordCount.Width = 120;
            // 
            // EventLogMaintence
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(772, 289);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnView);
            this.Controls.Add(this.dgEventLog);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EventLogMaintence";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EventLogMaintence";
            ((System.ComponentModel.ISupportInitialize)(this.dgEventLog)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
