/*
 * Drives the event log tab of the main form. It loads log records from the SQLite log database
 * into a grid, merges live records into that grid as they arrive, and saves and restores the
 * grid's column widths and visible columns. A reload request starts bgWorker, whose DoWork runs
 * UILogRecordRowsChange on the UI thread. That method builds a filtered query from the ini options
 * and passes it to UpdateDataGridView, which calls ModifyDgvRowData, SetDgvHeader and
 * ResetDgvColumnShow in that order. Live records wait in two paired queues, and
 * processEventRecords merges them only while no reload is running and the settings dialog is
 * closed. The file also tracks which dialogs are open and forwards parameter updates to the open
 * settings dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using log4net;
using System.Data;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using MelbeRen;

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Event log grid: its table, saved column widths and the queues of live records
        private DataTable logDataTable = new DataTable();
        /// <summary>
        /// Receives the raw Col_name/width rows of the Log_gdv table; GetDgvColumnWidth fills it
        /// and turns it into _logGdvWidthdata.
        /// </summary>
        private DataTable LogGrdDataTable = new DataTable();
        /// <summary>
        /// Saved width per column name. It stays null until GetDgvColumnWidth runs, so SetDgvHeader
        /// needs that call first.
        /// </summary>
        private Dictionary<string, int> _logGdvWidthdata;
        /// <summary>
        /// Per column name, a running count of non-null values seen by HideDgvEmptyColumn;
        /// InitDgvColumnShowDict resets every count to zero.
        /// </summary>
        private Dictionary<string, int> _dgvColumnShow = new Dictionary<string, int>();
        /// <summary>
        /// Integer fields of each live record, paired one-to-one with event_record.
        /// processEventRecords always dequeues one entry from each queue together, so the two
        /// queues must always be enqueued together.
        /// </summary>
        private Queue<Dictionary<string, int>> event_initdata = new Queue<Dictionary<string, int>>();
        /// <summary>
        /// String fields of each live record, kept in the same order as event_initdata.
        /// </summary>
        private Queue<Dictionary<string, string>> event_record = new Queue<Dictionary<string, string>>();
        /// <summary>
        /// Log table that the next reload queries; UILogRecordRowsChange falls back to
        /// CommPort.currLogTable when this is empty.
        /// </summary>
        private string _tableName;
        /// <summary>
        /// Copied from each reload request along with the table name.
        /// </summary>
        private bool _update = false;
        /// <summary>
        /// True from a reload request until bgWorker_RunWorkerCompleted clears it; while it is set,
        /// processEventRecords leaves live records queued.
        /// </summary>
        public static bool IsLogDataUpdate = false;
        /// <summary>
        /// When set, the end of the next reload posts an up-to-date status message and then clears
        /// this flag.
        /// </summary>
        public static bool IsManualReload = false;
        /// <summary>
        /// UILogRecordRowsChange builds and runs its query only when this is true.
        /// </summary>
        public static bool _reLoad = false;
        // Set when a reload is asked for while the worker is busy
        private bool _reLoadPending = false;
        /// <summary>
        /// Runs bgWorker_DoWork for reloads. Cancelling it only sets a request flag, so the code
        /// checks IsBusy and uses _reLoadPending rather than waiting for it to stop.
        /// </summary>
        private BackgroundWorker bgWorker;

        /// <summary>
        /// A new instance is created on each open in SetLogParameters; OnEventLogParametersChanged
        /// forwards device data to it while _eventLogSettingFormOpened is set.
        /// </summary>
        private FormEventLogConfig formEventLogConfig;
        /// <summary>
        /// A new instance is created on each open in SetLogViewParameters.
        /// </summary>
        private FormEventLogView formEventLogView;

        // Set while the dialog is open
        private bool _eventLogSettingFormOpened = false;
        /// <summary>
        /// Set and cleared by DwellTimeFormOpened and DwellTimeFormClosed.
        /// </summary>
        private bool _dwellTimeFormOpened = false;
        /// <summary>
        /// Set and cleared by AdjTDCFormOpened and AdjTDCFormClosed.
        /// </summary>
        private bool _AdjTDCFormOpened = false;
        /// <summary>
        /// Set and cleared by SynchronizeTimeFormOpened and SynchronizeTimeFormClosed.
        /// </summary>
        private bool _synchronizeTimeFormOpened = false;

        #region Methods
        /// <summary>
        /// Keeps the trimmed angle text in _inputTextStore and empties the box. The correct-offset
        /// button is disabled unless the mouse is over it at that moment. Clicking that button
        /// moves focus and fires Leave first, so this check keeps the button enabled long enough
        /// for the click to go through.
        /// </summary>
        private void textBoxFiringAngle_Leave(object sender, EventArgs e)
        {
            _inputTextStore = textBoxFiringAngle.Text.Trim();
            textBoxFiringAngle.Text = "";
            if (!buttonCorrectOffsetAngle.ClientRectangle.Contains(buttonCorrectOffsetAngle.PointToClient(MousePosition)))
            {
                buttonCorrectOffsetAngle.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the event log settings dialog modally. Before it does, it flags the attribute read
        /// and a tab change for the communication side, and asks the reload worker to stop.
        /// </summary>
        private void SetLogParameters()
        {
            Cursor.Current = Cursors.WaitCursor;
            
            // Both flags are set under the tab-page lock, so the communication side reads them as
            // one change.
            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems.ReadingEventLogAttribute = true;
                UpdatedItems.TabPageChanged = true;
            }

            // CancelAsync only requests a stop. The 200 ms sleep blocks the UI thread to give a
            // running worker time to finish before the dialog opens.
            bgWorker.CancelAsync();
            Thread.Sleep(200);

            formEventLogConfig = new FormEventLogConfig();

            // InitSettings receives this form before ShowDialog so the dialog can call back, for
            // example EventLogSettingsFormOpened and EventLogSettingsFormClosed.
            formEventLogConfig.InitSettings(this);
            formEventLogConfig.ShowDialog();

            // Reached only after the modal dialog has closed, so the wait cursor covers the whole
            // setup.
            Cursor.Current = Cursors.Default;
        }

        private void btnlogSave_Click(object sender, EventArgs e)
        {
            // Passes the grid as currently shown to EventlogViewForm.SaveToCSV for export.
            EventlogViewForm.SaveToCSV(dataGridViewEventRecord);
        }

        /// <summary>
        /// Opens the log view parameter dialog modally, after asking the reload worker to stop and
        /// waiting 200 ms, in the same way as SetLogParameters but without setting the tab-page
        /// flags.
        /// </summary>
        private void SetLogViewParameters(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            bgWorker.CancelAsync();
            Thread.Sleep(200);

            formEventLogView = new FormEventLogView();

            formEventLogView.InitSettings(this);
            formEventLogView.ShowDialog();

            Cursor.Current = Cursors.Default;

        }

        private void configureEventLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetLogParameters();

        }

        /// <summary>
        /// Run when the settings dialog closes. It marks the log table as not ready, clears the
        /// current table name and asks for a switch to the event log tab, so the communication side
        /// reselects and reloads the log.
        /// </summary>
        public void EventLogSettingsFormClosed()
        {
            // DatabaseTableReady is changed under the database lock that the query code also
            // holds.
            lock (CommPort.LockLogdatabase)
                CommPort.DatabaseTableReady= false;


            // The table name and the tab request change together under the tab-page lock, so a
            // reader never sees one without the other.
            lock (UpdatedItems.LockerTabPage)
            {
                CommPort.currLogTable = "";
                UpdatedItems.CurrentTabPage = UpdatedItems.TabPage.EventLog;
                UpdatedItems.TabPageChanged = true;
            }

            // These two flags are cleared after the lock. Until then, processEventRecords keeps
            // skipping live records; those queued meanwhile are merged here.
            UpdatedItems.ReadingEventLogAttribute = false;
            _eventLogSettingFormOpened = false;
            processEventRecords();
        }

        /// <summary>
        /// Asks the reload worker to stop and sets the flag that makes processEventRecords queue
        /// live records and lets OnEventLogParametersChanged forward to the dialog.
        /// </summary>
        public void EventLogSettingsFormOpened()
        {
            bgWorker.CancelAsync();
            _eventLogSettingFormOpened = true;

        }


        public void DwellTimeFormClosed()
        {
            _dwellTimeFormOpened = false;
        }

        public void DwellTimeFormOpened()
        {
            _dwellTimeFormOpened = true;
        }

        public void AdjTDCFormClosed()
        {
            _AdjTDCFormOpened = false;
        }

        public void AdjTDCFormOpened()
        {
            _AdjTDCFormOpened = true;
        }

        public void OutputflagsFormClosed()
        {
            _OutputflagsFormOpened = false;
        }

        /// <summary>
        /// Besides setting the flag, resets the four output-flag values in CommPort to zero each
        /// time the dialog opens.
        /// </summary>
        public void OutputflagsFormOpened()
        {
            _OutputflagsFormOpened = true;
            CommPort.nOutflagsNo = 0;
            CommPort.nBoutPulsesNegativeFlag = 0;
            CommPort.nBinaryOutputSignalConfig = 0;
            CommPort.nOutputLatchFlags = 0;
        }

        public void SynchronizeTimeFormOpened()
        {
            _synchronizeTimeFormOpened = true;
        }

        public void SynchronizeTimeFormClosed()
        {
            _synchronizeTimeFormOpened = false;
        }

        /// <summary>
        /// Enables the admin controls and always returns true.
        /// </summary>
        public bool VerifyLoginDetails()
        {
            InitializeControlsForAdmin();

            return true;
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Device callback carrying new log parameters. When called off the UI thread, it reposts
        /// itself with BeginInvoke, which does not wait, and returns at once.
        /// </summary>
        public void OnEventLogParametersChanged(UInt16[] dataArray)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnEventLogParametersChanged), new object[] { dataArray });
                return;
            }

            // Updates are forwarded only while the settings dialog is open; otherwise they are
            // dropped.
            if (_eventLogSettingFormOpened)
            {
                formEventLogConfig.UpdateEventLogPapameters(dataArray);
            }
        }
        #endregion
        #region Event Log Records

        /// <summary>
        /// Replaces the stored widths with the grid's current ones: it empties Log_gdv and inserts
        /// one row per named column.
        /// </summary>
        private void SaveDgvColumnWidth()
        {
            CommPort.LogDatabase.ClearTable("Log_gdv");
            string sql = "";
            foreach (DataGridViewColumn dgvc in dataGridViewEventRecord.Columns)
            {
                if (!string.IsNullOrEmpty(dgvc.Name))
                {
                    string gW = dgvc.Width.ToString();
                    if (!string.IsNullOrEmpty(gW))
                    {
                        // Single quotes in the column name are doubled so the name stays a valid
                        // SQL string literal.
                        sql = "INSERT into Log_gdv (Col_name,width)  VALUES ('" + dgvc.Name.Replace("'", "''") +
                                     "', '" + gW + "');";
                        CommPort.LogDatabase.ExecuteNonQuery(sql);
                    }
                }
            }

        }

        /// <summary>
        /// Loads saved column widths from Log_gdv into a new _logGdvWidthdata, creating the table
        /// first if needed.
        /// </summary>
        private void GetDgvColumnWidth()
        {
            CommPort.CheckLogdgvDBTable("Log_gdv");

            _logGdvWidthdata = new Dictionary<string, int>();
            var connectionString = CommPort.LogDatabase.GetConnection();
            
            const string query = "select * from Log_gdv";
            using (var cn = new SQLiteConnection(connectionString))
            {
                cn.Open();

                using (var da = new SQLiteDataAdapter(query, cn))
                {
                    // The adapter fills the LogGrdDataTable field, whose rows are then parsed
                    // below.
                    da.Fill(LogGrdDataTable);
                }
                cn.Close();
            }


            for (int i = 0; i < LogGrdDataTable.Rows.Count; ++i)
            {
                string colname = "";
                string wstr = "";
                int w = 0;

                if (LogGrdDataTable.Rows[i]["Col_name"] != null)
                {
                    colname = LogGrdDataTable.Rows[i]["Col_name"].ToString();

                }
                if (LogGrdDataTable.Rows[i]["width"] != null)
                {
                    wstr = LogGrdDataTable.Rows[i]["width"].ToString();
                }
                colname = colname.Trim();

                // A row is kept only when its width parses as an integer and its trimmed name is
                // not blank. For example, a row ("firing_angle", "120") becomes the entry
                // firing_angle → 120.
                if (
                    int.TryParse(wstr.Trim(), out w) &&
                    !string.IsNullOrEmpty(colname))
                {
                    _logGdvWidthdata.Add(colname, w);
                }


            }

        }
        #endregion
        #region View LogGrdGData from Db


        /// <summary>
        /// Restores default column widths, visibility and order from the LogView_Parameter table.
        /// </summary>
        public void ResetDgvColumnShow()
        {

            foreach (DataGridViewColumn dgvc in dataGridViewEventRecord.Columns)
            {
                // The first two grid columns always get a width of 90.
                if (dgvc.Index < 2)
                    dgvc.Width = 90;


                // A column named in LogView_Parameter is shown. Otherwise only columns at index
                // 0–4 or above 16 are shown, so unlisted columns at index 5 to 16 are hidden.
                if (CommPort.LogDatabase.IsLogColumnExists("LogView_Parameter", dgvc.Name))
                    dgvc.Visible = true;
                else if (dgvc.Index <= 4 || dgvc.Index > 16)
                    dgvc.Visible = true;
                else
                    dgvc.Visible = false;
            }


            DataTable dt = new DataTable();
            string table = "SELECT * from LogView_Parameter ORDER BY SeqNo ASC ";
            string colName = "";

            dt = CommPort.LogDatabase.GetDataTable(table);

            // Reordering runs only when the table holds more than one row. The rows come sorted by
            // SeqNo, so the first listed parameter gets display index 5, the second gets 6, and so
            // on, placing them right after the fixed leading columns.
            if (dt.Rows.Count > 1)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["Paramater"] != null)
                    {
                        colName = dt.Rows[i]["Paramater"].ToString();
                    }

                    if (dt.Rows[i]["SeqNo"] != null)
                    {
                        Convert.ToInt32(dt.Rows[i]["SeqNo"]);
                    }

                    if (dataGridViewEventRecord.Columns.Count > 5)
                    {
                        dataGridViewEventRecord.Columns[colName].DisplayIndex = 5 + i;
                    }
                }

            }
            // Lets the grid repaint before control returns.
            Application.DoEvents();
        }
        /// <summary>
        /// Sets a zero count for every grid column; HideDgvEmptyColumn then adds to these counts.
        /// </summary>
        public void InitDgvColumnShowDict()
        {
            _dgvColumnShow.Clear();
            foreach (DataGridViewColumn dgvc in dataGridViewEventRecord.Columns)
            {
                _dgvColumnShow[dgvc.Name] = 0;
            }
        }

        /// <summary>
        /// Sets the header text and wrap mode of the known columns and applies their saved widths
        /// scaled by factor. For example, a saved width of 120 with factor 1.5 gives 180. A column
        /// with no saved width gets 0, and its current width is left unchanged.
        /// </summary>
        public void SetDgvHeader(double factor = 1)
        {

            foreach (DataGridViewColumn dgvc in dataGridViewEventRecord.Columns)
            {
                int width = 0;
                if (_logGdvWidthdata.Count > 0 && _logGdvWidthdata.ContainsKey(dgvc.Name))
                    width = _logGdvWidthdata[dgvc.Name];

                width = (int)(width * factor);

                switch (dgvc.Name)
                {
                    // The id, log_id and event_count cases set only header text and wrapping; they
                    // never apply a saved width.
                    case "id": dgvc.HeaderText = "ID"; break;
                    case "log_id":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Record" +
                        Environment.NewLine +
                        "Sequential" +
                        Environment.NewLine +
                        "Number";
                        break;
                    case "running":
                        dgvc.HeaderText = "Running";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "firing_angle":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Firing" +
                        Environment.NewLine +
                        "Angle" +
                        Environment.NewLine +
                        "[Deg]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "raw_speed":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Raw Speed" +
                        Environment.NewLine +
                        "[RPM]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "filtered_speed":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Filtered" +
                        Environment.NewLine +
                        "Speed" +
                        Environment.NewLine +
                        "[RPM]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "dwell_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Dwell Time" +
                        Environment.NewLine +
                        "[ms]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "max_dwell_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Max Dwell" +
                        Environment.NewLine +
                        "Time [ms]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "interpo_analog_input":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Interpolation" +
                        Environment.NewLine +
                        "Analog Input [V]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "alternative_anaolog_input":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Alternative" +
                          Environment.NewLine +
                        "Analog Input [V]";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "suply_voltage":
                            dgvc.HeaderText = "Supply" +
                        Environment.NewLine +
                        "Voltage" +
                        Environment.NewLine +
                        "[V]";
                            dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "peak_charging_current":
                            dgvc.HeaderText = "Peak Charging" +
                            Environment.NewLine +
                            "Current [A]";
                            dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "peak_voltage":
                            dgvc.HeaderText = "Peak" +
                            Environment.NewLine +
                            "Voltage" +
                            Environment.NewLine +
                           "[V]";
                            dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                      case "misfiring_count":
                            dgvc.HeaderText = "Misfiring" +
                            Environment.NewLine +
                            "Count";
                            dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "event_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                        dgvc.HeaderText = "Event Time";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "written_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                        dgvc.HeaderText = "Download Time";
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "event_count":
                        dgvc.HeaderText = "Event" +
                        Environment.NewLine +
                        "Counter";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        break;
                    case "event_type_text":
                        dgvc.HeaderText = "Event Name";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                    case "event_attribute_text":
                            dgvc.HeaderText = "Event" + 
                            Environment.NewLine +
                            "Category";
                            dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                            dgvc.Width = width;
                        break;
                }
            }
        }


        /// <summary>
        /// Hides columns that no row of logDataTable fills, unless the column is a chosen parameter
        /// in LogView_Parameter.
        /// </summary>
        public void HideDgvEmptyColumn()
        {
            //Show not null record column
            Dictionary<string, int> tdgvColumnShow = new Dictionary<string, int>(_dgvColumnShow);

            // Rows marked deleted by ModifyDgvRowData are skipped, since their values can no
            // longer be read.
            foreach (DataRow dr in logDataTable.Rows)
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    foreach (KeyValuePair<string, int> kvp in _dgvColumnShow)
                    {
                        if (DBNull.Value != dr[kvp.Key])
                        {
                            tdgvColumnShow[kvp.Key] = tdgvColumnShow[kvp.Key] + 1;
                        }
                    }
                }
            }
            DataTable dt = new DataTable();
            string table = "SELECT * from LogView_Parameter";
            List<string> colNames = new List<string>();

            dt = CommPort.LogDatabase.GetDataTable(table);

            // When LogView_Parameter is empty, nothing is hidden and the counts are not written
            // back.
            if (dt.Rows.Count > 0)
            {
                // Every chosen parameter stays visible; any other column is hidden when no row
                // has a value in it.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["Paramater"] != null)
                    {
                        colNames.Add(dt.Rows[i]["Paramater"].ToString());
                    }


                }


                foreach (KeyValuePair<string, int> kvp in tdgvColumnShow)
                {
                    if (kvp.Value == 0 && !colNames.Contains(kvp.Key))
                    {
                        DataGridViewColumn dgvc = dataGridViewEventRecord.Columns[kvp.Key];
                        if (dgvc != null)
                        {
                            dgvc.Visible = false;
                        }
                    }

                    // The counts start from the stored values and are written back here, so they
                    // carry over between calls. A column found non-empty once stays shown until
                    // InitDgvColumnShowDict resets the counts.
                    this._dgvColumnShow[kvp.Key] = kvp.Value;
                }

                Application.DoEvents();
            }
        }

        /*
         * 修改Datagridview control 显示的数据格式，数据等格式
         * 
         */

        public void ModifyDgvRowData(DataTable sourceTable)
        {
            // Reads LogViewDays from the ini file. A value above 0 keeps only records within that
            // many days of the newest event_time; 0 or less keeps everything.
            IniFile appIni = new IniFile("C:/IgnitionData/" + "\\Ignition.ini");
            int VALive = appIni.ReadValue("Option", "LogViewDays", Settings.Option.LogViewDays);
            double d = VALive * (-1.0);

            DateTime ldt = new DateTime();

            // The newest event time comes from a sorted copy of the view, so the source row order
            // is left unchanged.
            if (sourceTable.Rows.Count > 0 && VALive > 0)
            {
                sourceTable.DefaultView.Sort = "event_time DESC";
                DateTime.TryParse(
                            sourceTable.DefaultView.ToTable().Rows[0]["event_time"].ToString(),
                            out ldt);
            }
            // logDataTable is replaced by an empty table with the same columns. Kept rows are then
            // added to it as copies through ItemArray.
            logDataTable.Clear();
            logDataTable = sourceTable.Clone();


            foreach (DataRow dr in sourceTable.Rows)
            {
                string eventTime = dr["event_time"].ToString();
                string eventTimeW = dr["written_time"].ToString();

                Application.DoEvents();

                dr.BeginEdit();
                DateTime dt;
                if (
                !string.IsNullOrEmpty(eventTime) &&
                DateTime.TryParse(eventTime, out dt))
                {
                    // Rows dated more than VALive days before the newest day are deleted and not
                    // copied. For example, with VALive 7 and the newest record on day D, a row
                    // from D−8 is dropped, while a row from D−7 is kept.
                    if (VALive > 0)
                        if (dt.Date < ldt.Date.AddDays(d))
                        {
                            dr.Delete();
                            dr.EndEdit();
                            continue;
                        }

                    // Both time columns are rewritten as short date, two spaces, then long time;
                    // values that do not parse are kept as they are.
                    dr["event_time"] = (
                            dt.ToShortDateString() +
                            "  " +
                            dt.ToLongTimeString());
                }
                if (
                !string.IsNullOrEmpty(eventTimeW) &&
                DateTime.TryParse(eventTimeW, out dt))
                {

                    dr["written_time"] = (
                            dt.ToShortDateString() +
                            "  " +
                            dt.ToLongTimeString());
                }
                dr.EndEdit();
                logDataTable.Rows.Add(dr.ItemArray);
            }

            // Binds the grid to the new table. The grid and processEventRecords both work on
            // logDataTable after this point.
            dataGridViewEventRecord.DataSource = logDataTable;
            int count = dataGridViewEventRecord.RowCount;
            // When the user is holding the mouse on the grid, the sort and the scroll to the top
            // are skipped so the grid does not move under the pointer.
            if (count > 0 && !CommPort.IsLogdataGridViewMousehold)
            {
                btnlogParameterView.Enabled = true;
                cbDays.Enabled = true;
                Application.DoEvents();
                dataGridViewEventRecord.ColumnHeadersVisible = true;
                dataGridViewEventRecord.Sort(dataGridViewEventRecord.Columns["log_id"],
                    ListSortDirection.Descending);
                dataGridViewEventRecord.CurrentCell = dataGridViewEventRecord[0, 0];
                dataGridViewEventRecord.FirstDisplayedScrollingRowIndex = 0;
            }

            // With no rows, the headers are hidden.
            if (count <= 0)
                dataGridViewEventRecord.ColumnHeadersVisible = false;

        }

        /// <summary>
        /// Runs a reload query and rebuilds the grid while holding the database lock, keeping the
        /// settings button disabled until the grid is rebuilt.
        /// </summary>
        private void UpdateDataGridView(string sqlQuery)
        {

            DataTable dt = new DataTable();
            lock (CommPort.LockLogdatabase)
            {
                var connectionString = CommPort.LogDatabase.GetConnection();

                buttonSetLogParas.Enabled = false;
                using (var cn = new SQLiteConnection(connectionString))
                {
                    cn.Open();

                    using (var da = new SQLiteDataAdapter(sqlQuery, cn))
                    {
                        da.Fill(dt);
                    }
                    cn.Close();
                    // Order matters here: ModifyDgvRowData creates the table the grid is bound to,
                    // and the header and column steps then act on the columns that binding
                    // created.
                    ModifyDgvRowData(dt);
                    SetDgvHeader();
                    ResetDgvColumnShow();
                    // The newest and oldest record shown are where the previous and next pages start.
                    if (logDataTable.Rows.Count > 0)
                    {
                        // Rows[0] and the last row follow the query's log_id DESC order, because
                        // sorting the grid does not reorder the table's rows; they are therefore
                        // the highest and lowest log_id on the page.
                        _dgvLogIdPageHead = Convert.ToInt32(logDataTable.Rows[0]["log_id"]);
                        _dgvLogIdPageTail = Convert.ToInt32(logDataTable.Rows[logDataTable.Rows.Count - 1]["log_id"]);
                    }
                }
                buttonSetLogParas.Enabled = true;
            }
        }


        /// <summary>
        /// Entry point for log changes from the communication side. All the work runs in the branch
        /// taken off the UI thread: the call reposted with BeginInvoke finds InvokeRequired false
        /// and does nothing more.
        /// </summary>
        public void OnEventLogRecordRowsChanged(string tableName, bool reLoad, bool update, 
            Dictionary<string, int> intData, Dictionary<string, string> record)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandlerStringAndDictionary(OnEventLogRecordRowsChanged), new object[] { tableName, reLoad, update, intData, record });
                try
                {
                    if (reLoad)
                    {
                        // CancelAsync only sets a flag; a worker that is still busy runs this
                        // reload again when it ends.
                        if (bgWorker.IsBusy)
                        {
                            bgWorker.CancelAsync();
                        }
                        _tableName = tableName;
                        _reLoad = reLoad;
                        _update = update;
                        IsLogDataUpdate = true;
                        // A reload starts with fresh queues, so live records queued before it are
                        // dropped, because the reload reads them from the database.
                        event_initdata = new Queue<Dictionary<string, int>>();
                        event_record = new Queue<Dictionary<string, string>>();
                        if (bgWorker.IsBusy)
                            _reLoadPending = true;
                        else
                            this.bgWorker.RunWorkerAsync();
                    }
                    else
                    {


                        // A live record's two parts are enqueued together so the queues stay
                        // paired.
                        event_initdata.Enqueue(intData);
                        event_record.Enqueue(record);
                        // When an older record is still queued, this call only enqueues. The
                        // queued records are merged by a pass already running, or after the reload
                        // ends or the dialog closes.
                        if (event_record.Count > 1)
                            return;
                        processEventRecords();
                        Invoke(new MethodInvoker(
                            () =>
                            {
                                buttonSetLogParas.Enabled = true;
                                btnlogParameterView.Enabled = true;
                                cbDays.Enabled = true;

                                Application.DoEvents();
                                return;
                            }));
                    }
                }
                catch (Exception Exc)
                {
                    Log.Error(Exc.Message);
                }
            }
        }

        /// <summary>
        /// Moves queued live records into logDataTable, one record per synchronous Invoke on the UI
        /// thread. It is called from the communication thread and, on the UI thread, from the end
        /// of a reload and from the closing of the settings dialog.
        /// </summary>
        private void processEventRecords()
        {
            while (event_initdata.Count > 0 && event_record.Count > 0)
            {
                // When the loop breaks here, the remaining records stay queued, later calls only
                // enqueue, and bgWorker_RunWorkerCompleted merges them when the reload ends,
                // EventLogSettingsFormClosed when the dialog closes.
                if (MainForm.IsLogDataUpdate || this._eventLogSettingFormOpened)
                    break;
                Dictionary<string, int> intData = event_initdata.Dequeue();
                Dictionary<string, string> record = event_record.Dequeue();

                int log_id = 0;
                // A record without a log_id is dequeued and dropped.
                if (intData.TryGetValue("log_id", out log_id))
                {
                    Invoke(new MethodInvoker(
                    () =>
                    {
                        DataRow row = null;
                        try
                        {
                            // A record whose log_id is already in the table updates that row in
                            // place; any other record becomes a new row.
                            DataRow[] matchingRows = logDataTable.Select(string.Format("log_id = {0}", log_id));
                            if (matchingRows.Length == 0)
                                row = logDataTable.NewRow();
                            else
                                row = matchingRows[0];
                            foreach (KeyValuePair<string, int> kvp in intData)
                            {
                                // crc_no is skipped, so no crc_no value is written into the row.
                                if (!(kvp.Key.Equals("crc_no")))
                                    row[kvp.Key] = kvp.Value;
                            }

                            foreach (KeyValuePair<string, string> kvp in record)
                            {
                                string sql = "";

                                switch (kvp.Key.ToString())
                                {

                                    // The attribute id is replaced by its text from
                                    // event_attribute; an id that does not parse leaves the text
                                    // unchanged.
                                    case "event_attribute_id":
                                        int attributeId;
                                        if (!int.TryParse(kvp.Value, out attributeId))
                                            break;
                                        sql = "SELECT event_attribute_text FROM event_attribute WHERE attribute_id ="
                                       + attributeId;
                                        lock (CommPort.LockLogdatabase)
                                            row["event_attribute_text"] = CommPort.LogDatabase.ExecuteScalar(sql);
                                        break;
                                    case "event_type_id":
                                        int typeId;
                                        if (!int.TryParse(kvp.Value, out typeId))
                                            break;
                                        // Firmware versions 9000 to 9099 read type names from
                                        // event_type, and all other versions read them from
                                        // event_type_1. For example, 9050 uses event_type, while
                                        // 8999 and 9100 use event_type_1. UILogRecordRowsChange
                                        // makes the same choice.
                                        if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                                        {
                                            sql = "SELECT event_type_text FROM event_type_1 WHERE type_id ="
                                        + typeId;
                                        }

                                        else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
                                        {
                                            sql = "SELECT event_type_text FROM event_type WHERE type_id ="
                                        + typeId;
                                        }

                                        lock (CommPort.LockLogdatabase)
                                        {
                                            row["event_type_text"] = CommPort.LogDatabase.ExecuteScalar(sql);
                                        }
                                        break;
                                    case "event_time":
                                        DateTime dt;
                                        if (
                                        string.IsNullOrEmpty(kvp.Value) ||
                                        !DateTime.TryParse(kvp.Value, out dt))
                                            break;
                                        // Formatted like the reloaded rows in ModifyDgvRowData, so
                                        // live and reloaded times look the same.
                                        row["event_time"] = (
                                                dt.ToShortDateString() +
                                                "  " +
                                                dt.ToLongTimeString());
                                        break;
                                    default:
                                        row[kvp.Key] = kvp.Value;
                                        break;
                                }

                            }

                            // The scroll position is saved before sorting so it can be restored
                            // when the user holds the mouse on the grid.
                            int curRow = dataGridViewEventRecord.FirstDisplayedScrollingRowIndex;
                            if (matchingRows.Length == 0)
                            {
                                logDataTable.Rows.Add(row);
                                // A newer record is where the first page and the shown page now start.
                                _dgvLogIdHead = Math.Max(_dgvLogIdHead, log_id);
                                _dgvLogIdPageHead = Math.Max(_dgvLogIdPageHead, log_id);
                            }

                            // A new or changed row is put back in log_id order, newest first.
                            dataGridViewEventRecord.Sort(dataGridViewEventRecord.Columns["log_id"]
                                                            , ListSortDirection.Descending);
                            if (dataGridViewEventRecord.RowCount > 0 && !CommPort.IsLogdataGridViewMousehold)
                            {
                                dataGridViewEventRecord.FirstDisplayedScrollingRowIndex = 0;
                                dataGridViewEventRecord.CurrentCell = dataGridViewEventRecord[0, 0];
                            }
                            else
                                dataGridViewEventRecord.FirstDisplayedScrollingRowIndex = curRow;
                        }
                        catch (Exception exc)
                        {
                            // A failure on one record is logged, and the loop goes on with the
                            // next record.
                            Log.Warn("EvetLog:" + exc.ToString());
                        }

                        Application.DoEvents();

                        return;
                    }
                    ));

                }

                    
            }
        }
        #endregion
        #region EventLogView()
        /// <summary>
        /// Runs on the worker thread but does all its work on the UI thread through Invoke; the
        /// worker only waits until the reload has finished.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Invoke(new MethodInvoker(
                () =>
                {
                    UILogRecordRowsChange(sender, e);
                    return;
                }
                ));
            }
            catch(Exception Exc)
            {
                // The frame one level up gives a file name and line number only where debug
                // symbols are available.
                StackFrame frame = new StackFrame(1, true);
                string LogMessege = System.IO.Path.GetFileName(frame.GetFileName()) + ", Line: " + frame.GetFileLineNumber() + ">>";
                string ErrorMessage = Exc.Message + "\n" + Exc.StackTrace + "\n" + LogMessege ;
                Log.Warn("bgWorker_DoWork : " + ErrorMessage);
            }
        }

        private void mLogbgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Like bgWorker_DoWork, runs the maintenance log update on the UI thread and waits for
            // it.
            Invoke(new MethodInvoker(
            () =>
            {
                dgvMaintenceLogUpdate();
                return;
            }
            ));
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Checked first, because CancelAsync throws on a worker that does not support
            // cancellation.
            if (this.bgWorker.WorkerSupportsCancellation)
            {
                this.bgWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Ends a reload: it starts a pending reload if there is one; otherwise it reports a manual
        /// reload, releases the queued live records and re-enables the log controls.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A reload asked for while the worker was busy runs now that it has ended.
            if (_reLoadPending)
            {
                _reLoadPending = false;
                bgWorker.RunWorkerAsync();
                // Returning here keeps IsLogDataUpdate set, so live records stay queued until the
                // rerun ends too.
                return;
            }
            CommPort commPort = CommPort.Instance;
            if (MainForm.IsManualReload)
            {
                // Posts a green status message, and only for a reload that was asked for manually.
                commPort.LogScanInfoChanged("Event Log up to date", Color.LimeGreen);
                MainForm.IsManualReload = false;
            }

            // Clearing this flag lets processEventRecords merge the live records queued meanwhile.
            MainForm.IsLogDataUpdate = false;
            processEventRecords();
            Invoke(new MethodInvoker(() =>
            {
                Application.DoEvents();
                buttonSetLogParas.Enabled = true;
                btnlogParameterView.Enabled = true;
                cbDays.Enabled = true;
                return;
            }));
                           
        }

        private void mLogbgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A record queued while the worker was ending is listed by a new pass.
            if (mLogQ.Count > 0)
                mLogbgWorker.RunWorkerAsync();
        }

        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Builds the reload query for _tableName from the ini options and loads its result into
        /// the grid. It does nothing unless _reLoad is set.
        /// </summary>
        public void UILogRecordRowsChange(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            
            if (_reLoad)
            {
                string sqlQuery = ""; 
                string dateQuery = "";
                string whereQuery ="";
                string tixingQuery = "";


                Ignition.IniFile appIni = new Ignition.IniFile("C:/IgnitionData/" + "\\Ignition.ini");
                if (string.IsNullOrEmpty(_tableName))
                    _tableName = CommPort.currLogTable;

                int VALive = appIni.ReadValue(
                    "Option",
                    "LogViewDays",
                    Settings.Option.LogViewDays);
                int VAInformation = appIni.ReadValue(
                    "Option",
                    "EventTypeInformation",
                    Settings.Option.EventTypeInformation);
                int VAWaring = appIni.ReadValue(
                    "Option",
                    "EventTypeWarning",
                    Settings.Option.EventTypeWarning);
                int VAError = appIni.ReadValue(
                    "Option",
                    "EventTypeError",
                    Settings.Option.EventTypeError);
                // With a day limit set, slashes in stored event_time values are first rewritten as
                // dashes in the database, before the query reads them.
                if (VALive > 0 &&
                    !string.IsNullOrEmpty(_tableName))
                {
                    dateQuery = "UPDATE " + _tableName + " SET event_time = replace( event_time , '/', '-')";
                    if (CommPort.LogDatabase.TableExists(_tableName))
                    {
                        lock (CommPort.LockLogdatabase)
                        {
                            CommPort.LogDatabase.ExecuteNonQuery(dateQuery);
                          
                        }
                    }
                }

                // When all three categories are enabled, no filter is added. Otherwise attribute
                // ids 1, 2 and 3, for the information, warning and error options, are joined with
                // OR. For example, with information and error on and warning off, the result is "
                // where T.event_attribute_id  = 1 OR T.event_attribute_id  = 3", where T is the
                // table name.
                if (VAInformation == 1 && VAWaring == 1 && VAError == 1)
                {
                    tixingQuery = "";
                }
                else
                {
                    if (string.IsNullOrEmpty(whereQuery))
                        tixingQuery += " where";
                    else
                        tixingQuery += " AND";

                    if (VAInformation == 1)
                    {
                        tixingQuery += string.Format(" {0}.event_attribute_id  = {1}", _tableName, 1);
                    }
                    if (VAWaring == 1)
                    {
                        if (string.IsNullOrEmpty(tixingQuery))
                            tixingQuery += "where ";
                        else if (tixingQuery.IndexOf("event_attribute_id") != -1)
                            tixingQuery += " OR";

                        tixingQuery += string.Format(" {0}.event_attribute_id  = {1}", _tableName, 2);
                    }
                    if (VAError == 1)
                    {
                        if (string.IsNullOrEmpty(tixingQuery))
                            tixingQuery += "where ";
                        else if (tixingQuery.IndexOf("event_attribute_id") != -1)
                            tixingQuery += " OR";

                        tixingQuery += string.Format(" {0}.event_attribute_id  = {1}", _tableName, 3);
                    }
                    // With no category enabled no id test follows " where", and no record is
                    // selected.
                    if (tixingQuery.IndexOf("event_attribute_id") == -1)
                        tixingQuery += " 0";
                }

                // Every branch below selects the same 18 columns and joins the type and attribute
                // tables, so the type and category texts come from those tables.
                sqlQuery = "";

                if (string.IsNullOrEmpty(tixingQuery))
                {
                    if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                    {
                        sqlQuery = " SELECT log_id,event_count,event_type_text, event_attribute_text,event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time FROM " + _tableName
                        + " LEFT JOIN event_type_1 ON event_type_1.type_id=" + _tableName + ".event_type_id "
                        + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id "
                        + whereQuery
                        +" ORDER BY log_id DESC";
                    }
                    

                    else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
                    {
                        sqlQuery = " SELECT log_id,event_count,event_type_text, event_attribute_text,event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time FROM " + _tableName
                        + " LEFT JOIN event_type ON event_type.type_id=" + _tableName + ".event_type_id "
                        + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id "
                        + whereQuery
                        +"ORDER BY log_id DESC";
                    }

                }
                else
                {

                    if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                    {
                        sqlQuery = " SELECT log_id,event_count,event_type_text, event_attribute_text,event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time FROM " + _tableName
                        + " LEFT JOIN event_type_1 ON event_type_1.type_id=" + _tableName + ".event_type_id "
                        + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id "
                        + whereQuery + tixingQuery
                        + " ORDER BY log_id DESC";
                    }

                    else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
                    {

                        sqlQuery = " SELECT log_id,event_count,event_type_text, event_attribute_text,event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time FROM " + _tableName
                        + " LEFT JOIN event_type ON event_type.type_id=" + _tableName + ".event_type_id "
                        + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id "
                        + whereQuery + tixingQuery 
                        + " ORDER BY log_id DESC";
                    }
                }
                // The query runs only when the table exists in the log database. Otherwise the
                // grid is left as it was.
                if (!string.IsNullOrEmpty(_tableName) &&  CommPort.LogDatabase.TableExists(_tableName))
                {
                    UpdateDataGridView(sqlQuery);
                    // After a full reload, the first page is the one shown, so its head is also
                    // the overall head.
                    _dgvLogIdHead = _dgvLogIdPageHead;
                }
                

            }

        }
        #endregion
        #region 暂时不用
        /// <summary>
        /// Shows the current-limitation mask on the coil indicators. Each one starts off, and then
        /// indicator i lights when bit i of dataArray[0] is set, for as many indicators as there
        /// are cylinders. For example, a mask of 0x05 with 4 cylinders lights indicators 0 and 2.
        /// Nothing changes when the cylinder count does not parse.
        /// </summary>
        public void OnCurrentLimitationMaskChanged(byte[] dataArray)
        {
            if (InvokeRequired)
            {
                // When called off the UI thread, the call is reposted with BeginInvoke and does
                // nothing else.
                BeginInvoke(new ByteArrayDelegate(OnCurrentLimitationMaskChanged), new object[] { dataArray });
            }
            else
            {
                int  numOfCylinders;

                if (int.TryParse(comboBoxCylinders.Text, out numOfCylinders))
                {
                    for (int i = 0; i < 8; i++)
                    {

                        lblCoilCurrentIndicator[i].On = false;
                    }
                
                    for (int i = 0; i < numOfCylinders; i++)
                    {
                        lblCoilCurrentIndicator[i].On = (dataArray[0] & (1 << i)) == (1 << i);
                    }
                }
            }
        
        }
        #endregion
    }
}
