/*
 * Shows one device's event log from the SQLite log database in a read-only grid and lets the user
 * export it to CSV. The constructor loads saved column widths from the Offline_Log_gdv table into
 * _logGdvWidthdata. InitEventlogViewForm must be called next. It builds the log table name from
 * the device, firmware and serial values, queries that table, reformats event times and binds the
 * result. It then sets headers and widths, makes every column visible and hides columns that have
 * no non-null value. onClose writes the current column widths back, so the next form opens with
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.SQLite;
using System.Data;

namespace Ignition
{
    public partial class EventlogViewForm : Form
    {
        private MainForm _parentForm;

        /// <summary>
        /// Grid data source. InitEventlogViewForm replaces it with a new table rather than
        /// refilling it, so the grid has to be rebound after that.
        /// </summary>
        private DataTable logDataTable = new DataTable();

        // 各欄位是否有資料存在 (有資料顯示，圖表可使用)
        // 1 = data exist
        private Dictionary<string, Int32> _dgvColumnShow = new Dictionary<string, Int32>();

        /// <summary>
        /// Maps a column name to its saved pixel width. GetDgvColumnWidth fills it in the
        /// constructor, and it stays null until then, so SetDgvHeader must not run earlier.
        /// </summary>
        Dictionary<string, Int32> _logGdvWidthdata;

        /// <summary>
        /// Holds the raw rows of Offline_Log_gdv. Fill adds to it, so a second GetDgvColumnWidth
        /// call would read earlier rows again.
        /// </summary>
        DataTable LogGrdDataTable = new DataTable();
        //---------------------------------------------------------------------------
        //---------------------------------------------------------------------------
        public EventlogViewForm()
        {
            InitializeComponent();

            dgLogView.AllowUserToDeleteRows = false;   
            dgLogView.AllowUserToAddRows = false;
            dgLogView.ReadOnly = true;

            // Binds through Invoke when called off the UI thread and directly otherwise. Either
            // way the grid starts bound to the empty logDataTable.
            if (dgLogView.InvokeRequired)
            {
                dgLogView.Invoke((MethodInvoker)(() =>
                {
                    dgLogView.DataSource = logDataTable;
                }));
            }
            else
            {
                dgLogView.DataSource = logDataTable;
 
            }
            // Selection colors are copied from the normal colors, so selected cells look the same
            // as unselected ones.
            dgLogView.DefaultCellStyle.SelectionBackColor = dgLogView.DefaultCellStyle.BackColor;
            dgLogView.DefaultCellStyle.SelectionForeColor = dgLogView.DefaultCellStyle.ForeColor;
            // This must run before InitEventlogViewForm calls SetDgvHeader, which reads
            // _logGdvWidthdata.
            GetDgvColumnWidth();

        }
        /// <summary>
        /// Keeps only ASCII letters and digits; for example "AB-12 34" becomes "AB1234". str must
        /// not be null, because foreach over null throws.
        /// </summary>
        private string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Requires non-null tablename, firmwareVer and SerialNo, and a firmwareVer at least three
        /// characters long.
        /// </summary>
        public void InitEventlogViewForm(MainForm aParentForm, string tablename, string Devname, string firmwareVer, string SerialNo)
        {
            _parentForm = aParentForm;

            

            DataTable dt = new DataTable();

            FormResizer re = new FormResizer();
            const int baseH = 720;
            const int baseW = 1280;

            //窗體縮放大小
            re.ResizeForm(this, baseH, baseW, false);

            string select_string = "";
            string Table ; Table = tablename;
            // Removes every 'x', so a name such as "0x1A" becomes "01A".
            Table = Table.Replace("x", string.Empty);
            long deviceID = 0;
            // Parses the result as hex, so "01A" gives 26 for the DeviceID label. A failed parse
            // leaves 0.
            long.TryParse(Table, System.Globalization.NumberStyles.HexNumber, null, out deviceID);
            lbDeviceName.Text = "DeviceID : " + deviceID.ToString();
            lbFirmwareVer.Text += SerialNo;
            lbDevname.Text += Devname;

            // Drops the third character; for example "12.34" becomes "1234". A firmwareVer shorter
            // than three characters throws ArgumentOutOfRangeException.
            string FW = firmwareVer.Remove(2, 1);
            int FW_Int = 0;
            // FW_Int only chooses the query below. A failed parse leaves it 0. The table name uses
            // the string FW.
            int.TryParse(FW, out FW_Int);
            // Uses the tablename parameter as given, still with its 'x'. For example "0x1A", FW
            // "1234" and serial "AB12" give eventlog_0x1A_1234_AB12.
            tablename = "eventlog_" + tablename + "_" + FW;

            SerialNo = RemoveSpecialCharacters(SerialNo);

            // An empty cleaned serial adds no suffix, so the name ends after the firmware part.
            if (SerialNo != "" && SerialNo != null)
            {
                tablename = tablename + "_" + SerialNo;
            }

            // Wraps the name as an SQL quoted identifier and doubles any embedded double quote, so
            // the whole name is read as one identifier.
            string quotedTable = "\"" + tablename.Replace("\"", "\"\"") + "\"";

            // Firmware values outside 9000 to 9099, including 0 from a failed parse, join
            // event_type_1 for event names; values inside that range join event_type. Otherwise
            // the two queries select the same columns, newest log_id first.
            if (FW_Int < 9000 || FW_Int > 9099)
            {
   
                select_string = "SELECT log_id,event_count,event_type_text, event_attribute_text,"
                    + "event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, "
                    + "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,"
                    + "written_time FROM " + quotedTable + " LEFT JOIN event_type_1 ON event_type_1.type_id=" + quotedTable + ".event_type_id "
                    + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + quotedTable + ".event_attribute_id "
                    + " ORDER BY log_id DESC";

            }
            else if (FW_Int >= 9000 && FW_Int <= 9099)
            {
                select_string = "SELECT log_id,event_count,event_type_text, event_attribute_text,"
                + "event_time,running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, "
                + "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,"
                + "written_time FROM " + quotedTable + " LEFT JOIN event_type ON event_type.type_id=" + quotedTable + ".event_type_id "
                + " LEFT JOIN event_attribute ON event_attribute.attribute_id=" + quotedTable + ".event_attribute_id "
                + " ORDER BY log_id DESC";
            }

            var connection = CommPort.LogDatabase.GetConnection();

            DataTable loadedTable = new DataTable();

            // The connection is opened for this one fill and disposed when the using block ends.
            using (SQLiteConnection cn = new SQLiteConnection(connection))
            {
                cn.Open();
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(select_string, cn))
                {
                    da.Fill(loadedTable);
                }
                cn.Close();
            }
            logDataTable.Clear();

            // Clone copies only the column structure, not rows, so the rows are added one by one
            // below.
            logDataTable = loadedTable.Clone();//複製欄位資料結構
            foreach (DataRow dr in loadedTable.Rows)
            {
                string eventTime = dr["event_time"].ToString();
                string writtenTime = dr["written_time"].ToString();


                dr.BeginEdit();

                //取得時間資料
                DateTime dt1;
                // Only event_time is reformatted, and a null, empty or unparsable value is kept as
                // loaded. The new text is the current culture's short date and long time, joined
                // by two spaces.
                if (!string.IsNullOrEmpty(eventTime))
                {
                    if (DateTime.TryParse(eventTime, out dt1))
                    {
                        dr["event_time"] = dt1.ToShortDateString() + "  " + dt1.ToLongTimeString();
                    }
                }


                dr.EndEdit();
                // ItemArray copies the edited values into the new table. loadedTable itself is
                // never bound.
                logDataTable.Rows.Add(dr.ItemArray);
            }
            // Rebinding is needed because logDataTable now refers to a new object. The grid
            // creates one column per table column, named after the query's column names.
            dgLogView.DataSource = logDataTable;


            // A factor of 1 applies the stored widths unscaled.
            SetDgvHeader(1);

            // 顯示全部欄位
            ResetDgvColumnShow();

            // 顯示欄位初始化
            InitDgvColumnShowDict();

            // 依據資料數量隱藏不必要欄位
            HideDgvEmptyColumn();

            // 將Selected Cell置為空 (不會有藍色框框)
            dgLogView.CurrentCell = null;
            this.ActiveControl = null;
        }

        /// <summary>
        /// Does the same pass as SetDgvHeader, but with single-line header texts and only for some
        /// columns. It also applies the saved width to id, log_id and event_count. A missing entry
        /// gives 0, which leaves the current width.
        /// </summary>
        private void old_SetDgvHeader(double factor = 1)
        {
            foreach (DataGridViewColumn dgvc in dgLogView.Columns)
            {

                int width = 0;

                if (_logGdvWidthdata.Count > 0 && _logGdvWidthdata.ContainsKey(dgvc.Name))
                {
                    width = _logGdvWidthdata[dgvc.Name];
                }
                width = (Int32)((double)width * factor);

                switch (dgvc.Name)
                {
                    case "id":
                        dgvc.HeaderText = "ID";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "log_id":
                        dgvc.HeaderText = "Record Sequential Number";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "raw_speed":
                        dgvc.HeaderText = "Raw Speed [RPM]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "suply_voltage":
                        dgvc.HeaderText = "Supply Voltage [V]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_time":
                        dgvc.HeaderText = "Event Time";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "written_time":
                        dgvc.HeaderText = "Download Time";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_type_text":
                        dgvc.HeaderText = "Event Name";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_attribute_text":
                        dgvc.HeaderText = "Event Category";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_count":
                        dgvc.HeaderText = "Event Counter";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 設定Header文字資訊
        /// </summary>
        public void SetDgvHeader(double factor = 1)
        {
            // Scales the saved width by factor and truncates it; for example 120 with factor 1.5
            // gives 180. A column with no saved width gets 0 and keeps its current width.
            foreach (DataGridViewColumn dgvc in dgLogView.Columns)
            {

                int width = 0;

                if (_logGdvWidthdata.Count > 0 && _logGdvWidthdata.ContainsKey(dgvc.Name))
                {
                    width = _logGdvWidthdata[dgvc.Name];
                }
                width = (Int32)((double)width * factor);

                // id, log_id and event_count only get header text, never a saved width. Multi-line
                // headers use Environment.NewLine. WrapMode True lets long cell text wrap, while
                // the two time columns stay on one line.
                switch (dgvc.Name)
                {
                    case "id":
                        dgvc.HeaderText = "ID";
                        break;
                    case "log_id":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Record" + Environment.NewLine + "Sequential" + Environment.NewLine + "Number";
                        break;
                    case "running":
                        dgvc.HeaderText = "Running";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "firing_angle":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Firing" + Environment.NewLine + "Angle" + Environment.NewLine + "[Deg]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "raw_speed":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Raw Speed" + Environment.NewLine + "[RPM]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "filtered_speed":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Filtered" + Environment.NewLine + "Speed" + Environment.NewLine + "[RPM]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "dwell_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Dwell Time" + Environment.NewLine + "[ms]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "max_dwell_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Max Dwell" + Environment.NewLine + "Time [ms]";
                        if (width > 0)
                        {

                            dgvc.Width = width;

                        }
                        break;
                    case "interpo_analog_input":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Interpolation"+Environment.NewLine+"Analog Input [V]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "alternative_anaolog_input":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        dgvc.HeaderText = "Alternative"+Environment.NewLine+"Analog Input [V]";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "suply_voltage":
                        dgvc.HeaderText = "Supply" + Environment.NewLine+ "Voltage" + Environment.NewLine + "[V]";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "peak_charging_current":
                        dgvc.HeaderText = "Peak Charging"+ Environment.NewLine+"Current [A]";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "peak_voltage":
                        dgvc.HeaderText = "Peak"+Environment.NewLine+"Voltage" + Environment.NewLine + "[V]";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "misfiring_count":
                        dgvc.HeaderText = "Misfiring"+Environment.NewLine+"Count";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                        dgvc.HeaderText = "Event Time";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "written_time":
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
                        dgvc.HeaderText = "Download Time";
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_count":
                        dgvc.HeaderText = "Event"+Environment.NewLine+"Counter";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        break;
                    case "event_type_text":
                        dgvc.HeaderText = "Event Name";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                    case "event_attribute_text":
                        dgvc.HeaderText = "Event"+Environment.NewLine+"Category";
                        dgvc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                        if (width > 0)
                        {
                            dgvc.Width = width;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 顯示全部欄位
        /// </summary>
        private void ResetDgvColumnShow()
        {
            // Undoes any hiding from an earlier load before the empty-column check counts again.
            foreach (DataGridViewColumn gc in dgLogView.Columns)
            {
                gc.Visible = true;
            }
        }

        /// <summary>
        /// 初始化原各欄位是否有資料存在 (有資料顯示，圖表可使用)
        /// </summary>
        public void InitDgvColumnShowDict()
        {
            // Every current grid column starts at 0 so HideDgvEmptyColumn counts from zero. Clear
            // drops names left from an earlier load.
            _dgvColumnShow.Clear();
            foreach (DataGridViewColumn gc in dgLogView.Columns)
            {
                _dgvColumnShow[gc.Name] = 0;
            }
        }

        /// <summary>
        /// 依據資料隱藏欄位
        /// </summary>
        public void HideDgvEmptyColumn()
        {

            // Counts go into a copy because changing _dgvColumnShow while enumerating it would
            // throw InvalidOperationException.
            Dictionary<string, Int32> dict = new Dictionary<string, int>(_dgvColumnShow);

            foreach (DataRow dr in logDataTable.Rows)
            {
                // Deleted rows are skipped, since reading their current values throws.
                if (dr.RowState != DataRowState.Deleted)
                {
                    foreach (KeyValuePair<string, Int32> kv in _dgvColumnShow)
                    {
                        // 資料不為空
                        if (dr[kv.Key] != DBNull.Value)
                        {
                            // The keys are grid column names, which match the bound table's column
                            // names, so dr[kv.Key] finds the column. For example, a column that is
                            // null in all 50 rows keeps count 0 and is hidden below.
                            dict[kv.Key]++;
                        }
                    }
                }
            }

            // get result
            foreach (KeyValuePair<string, Int32> kv in dict)
            {
                if (kv.Value == 0)
                {
                    DataGridViewColumn dgvc = dgLogView.Columns[kv.Key];
                    if (dgvc != null)
                    {
                        dgvc.Visible = false;
                    }
                }
                // 修改 _dgvColumnShow 欄位存在狀態
                _dgvColumnShow[kv.Key] = kv.Value;
            }
        }


        private void GetDgvColumnWidth()
        {
            CommPort.CheckLogdgvDBTable("Offline_Log_gdv");

            _logGdvWidthdata = new Dictionary<string, Int32>();

            string connection = CommPort.LogDatabase.GetConnection();

            string select_string = "select * from Offline_Log_gdv";
            using (SQLiteConnection cn = new SQLiteConnection(connection))
            {
                cn.Open();
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(select_string, cn))
                {
                    da.Fill(LogGrdDataTable);
                }
                cn.Close();
            }
            for (int ii = 0; ii < LogGrdDataTable.Rows.Count; ii++)
            {
                string Col_name = "";
                string width = "";
                int width_result = 0;

                // ToString on DBNull gives an empty string, so a null name or width reaches the
                // test below as "".
                if (LogGrdDataTable.Rows[ii]["Col_name"] != null)
                {
                    Col_name = LogGrdDataTable.Rows[ii]["Col_name"].ToString();
                }
                if (LogGrdDataTable.Rows[ii]["width"] != null)
                {
                    width = LogGrdDataTable.Rows[ii]["width"].ToString();
                }
                Col_name = Col_name.Trim();

                // Rows with a blank name or a non-integer width are dropped. A column name that
                // appears twice makes Add throw ArgumentException.
                if (int.TryParse(width.Trim(), out width_result) && !string.IsNullOrEmpty(Col_name))
                {
                    _logGdvWidthdata.Add(Col_name, width_result);
                }
            }
        }



        private void SaveDgvColumnWidth()
        {
            // The table is cleared first, so after saving it holds exactly one row per named grid
            // column, hidden ones included.
            CommPort.LogDatabase.ClearTable("Offline_Log_gdv");
            string insertSql = "";
            foreach (DataGridViewColumn c in dgLogView.Columns)
            {
                if (!string.IsNullOrEmpty(c.Name))
                {
                    string width_value = c.Width.ToString();
                    if (!string.IsNullOrEmpty(width_value))
                    {
                        // Single quotes in the name are doubled so they stay inside the SQL string
                        // literal. The width is an int's text, which GetDgvColumnWidth parses back
                        // at the next open.
                        insertSql = "INSERT into Offline_Log_gdv (Col_name,width)  VALUES ('" + c.Name.Replace("'", "''") + "', '" + width_value + "');";
                        CommPort.LogDatabase.ExecuteNonQuery(insertSql);
                    }
                }
            }
        }

        /// <summary>
        /// Exports every grid column, hidden ones included. The header line uses column Name, which
        /// is the query column name, not the header text.
        /// </summary>
        internal static void SaveToCSV(DataGridView DGV)
        {
            string path = "";
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "CSV (*.csv)|*.csv";
            saveFileDialog1.FileName = "LEF100_Logdata.csv";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (IOException ex)
                    {
                        MessageBox.Show("It wasn't possible to write the data to the disk." + ex.Message);
                    }
                }

                int columnCount = DGV.ColumnCount;
                string columnNames = "";
                // Holds one slot for the header line plus one per grid row. Values are written
                // with ToString and no quoting, and each line ends with a trailing comma; for
                // example, two columns give "log_id,event_time,".
                string[] output = new string[DGV.RowCount + 1];
                for (int i = 0; i < columnCount; i++)
                {
                    columnNames += DGV.Columns[i].Name.ToString() + ",";
                }
                output[0] += columnNames;

                // i runs from 1 to RowCount and reads grid row i - 1, so each data line follows
                // the header at output[0].
                for (int i = 1; (i - 1) < DGV.RowCount; i++)
                {
                    for (int j = 0; j < columnCount; j++)
                    {
                        output[i] += DGV.Rows[i - 1].Cells[j].Value.ToString() + ",";
                    }
                }

                // Writes to the chosen file as UTF-8 with a byte order mark and replaces any
                // existing file.
                File.WriteAllLines(saveFileDialog1.FileName, output, Encoding.UTF8);
                MessageBox.Show("Your file was generated and its ready for use.");
            }
        }

        private void onClose(object sender, EventArgs e)
        {
            // Widths are saved before Close so the next EventlogViewForm opens with them.
            SaveDgvColumnWidth();
            this.Close();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveToCSV(dgLogView);
        }
    }
}
