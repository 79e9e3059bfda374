/*
 * Drives the firmware parameter grid. Typing a value into a row's value cell parses it as a signed
 * or unsigned 16-bit number and queues a single-register write; editing the auto-increment cells
 * copies start, end and step into the matching entry of UpdatedItems._ParamRequestItems. Values
 * reported back arrive through OnParameterdataChanged, which fills the value cell and, while
 * saving is checked, gathers selected parameters by name into _ParamCols, appending one
 * timestamped CSV line when the last row reports. CommPort.Instance.paradic, keyed by 1-based row
 * number, is shared by the write paths. ParamSave stores the grid into Firmware_Param and stops
 * CSV logging.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using log4net;
using System.Threading;
using System.Management;
using DataGridViewNumericUpDownElements;
using USBClassLibrary;
using MelbeRen;

namespace Ignition
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// True once a CSV file exists for the current logging session; false makes the next
        /// last-row report start a new file through CreateFile.
        /// </summary>
        bool csvFileContinue;
        /// <summary>
        /// Path of the CSV file currently appended to, set by CreateFile.
        /// </summary>
        string csvFile;
        /// <summary>
        /// Set when row 1 is reported while _ParamCols is empty, so collection of values begins at
        /// the top of the grid rather than partway through a cycle.
        /// </summary>
        bool _ParamColsStartFlag;
        /// <summary>
        /// Parameter name to latest reported value for rows selected in column 6; its keys form the
        /// CSV header and its values each data line.
        /// </summary>
        Dictionary<string, string> _ParamCols;
        private System.Windows.Forms.DataGridViewTextBoxColumn Count;
        private System.Windows.Forms.CheckBox cbSavefile;
        /// <summary>
        /// Columns are used by index: 0 register address, 1 function code, 2 parameter name, 3
        /// value, 4 auto-increment, 5 signed, 6 selected, 7 start, 8 end, 9 step. Grid row index i
        /// is row number i + 1 in paradic, WrittenItem and OnParameterdataChanged.
        /// </summary>
        private MelbeRen.DataGridViewEx dgFirmware1;
        private System.Windows.Forms.Timer firmwarePageTimer;
        private System.Windows.Forms.DataGridViewCheckBoxColumn AutoIncrement;
        private DataGridViewNumericUpDownColumn StartValue;
        private DataGridViewNumericUpDownColumn EndValue;

        readonly ILog Log = LogManager.GetLogger(typeof(MainForm));
        /// <summary>
        /// Value-cell text captured on mouse down, compared on mouse up so an unchanged value is
        /// not written again.
        /// </summary>
        string preVal = string.Empty;

        /// <summary>
        /// Handles a finished edit in the value column: records the row's address and signed flag
        /// in paradic, then queues a write of the typed value. Other columns, including the signed
        /// checkbox, do nothing here.
        /// </summary>
        private void dg1OnCellEditDone(object sender, DataGridViewCellEventArgs e)
        {
            ushort RegAddr = 0;
            ushort val = 0;
            short valshort = 0;
            int[] Paravalue = new int[2] { 0, 0 };

            if (e.ColumnIndex == 5)
                return;

            if (e.ColumnIndex == 3)
            {
                // The address, function code and value cells must all be filled before anything is
                // sent.
                if (dgFirmware1.Rows[e.RowIndex].Cells[0].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[1].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[3].Value == null)
                    return;
                if (string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[3].Value.ToString().Trim()))
                    return;
                // Commits the edit so the checkbox and value cells read below hold their current
                // content.
                dgFirmware1.EndEdit();
                if (!int.TryParse(dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString().Trim(), out Paravalue[0]))
                    return;
                // The signed checkbox is unchecked (false) or checked (true); Convert turns these
                // into 0 or 1, and a null value also gives 0.
                int signed = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[e.RowIndex].Cells[5]).Value);
                Paravalue[1] = signed;
                CommPort cp = CommPort.Instance;
                // paradic entry for this row: index 0 is the register address, index 1 the signed
                // flag, later read by dgCellMouseUp to choose how to parse.
                if (!cp.paradic.ContainsKey(e.RowIndex + 1))
                    cp.paradic.Add(e.RowIndex + 1, Paravalue);
                else
                    cp.paradic[e.RowIndex + 1] = Paravalue;


                string regaddress = dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString();
                string regval = dgFirmware1.Rows[e.RowIndex].Cells[3].Value.ToString();
                if (string.IsNullOrEmpty(regval) || string.IsNullOrEmpty(regaddress))
                    return;

                // The value cell is emptied before parsing; the next value reported for the row by
                // OnParameterdataChanged fills it again.
                dgFirmware1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";

                if (!ushort.TryParse(regaddress, out RegAddr))
                    return;

                // Signed rows accept -32768..32767, unsigned rows 0..65535; text outside the range
                // or not a number ends the method with nothing queued.
                if (signed == 1)
                {
                    if (!short.TryParse(regval, out valshort))
                        return;
                    // WrittenItems is shared with whatever dequeues it, so every enqueue here
                    // takes LockerWritten.
                    lock (UpdatedItems.LockerWritten)
                        UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, RegAddr, valshort, e.RowIndex + 1));
                }
                else
                {
                    if (!ushort.TryParse(regval, out val))
                        return;
                    lock (UpdatedItems.LockerWritten)
                        UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, RegAddr, val, e.RowIndex + 1));
                }

            }
        }
        
        /// <summary>
        /// Reads the auto-increment checkbox, start, end and step of the edited row and copies them
        /// into the _ParamRequestItems entry whose RegID equals the row's register address.
        /// </summary>
        void updateAutoincrementValues(DataGridViewCellEventArgs e)
        {
            ushort endValue = 0;
            int step = 0;
            ushort regID = 0;
            ushort startValue = 0;

            if (dgFirmware1.Rows[e.RowIndex].Cells[4].Value == null)
                return;

            // Checkbox values become 0 or 1 through Convert.ToInt32.
            int autoincrement = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[e.RowIndex].Cells[4]).Value);
            int signed = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[e.RowIndex].Cells[5]).Value);
            // Only string cell values are considered; an empty or non-string start cell leaves
            // startValue at 0.
            if (!string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[7].Value as string))
            {
                string strStartVal = dgFirmware1.Rows[e.RowIndex].Cells[7].Value.ToString();
                short shStartVal = 0;
                if (signed == 1)
                {
                    // A signed start is parsed as short and kept as its 16-bit pattern, e.g. "-1"
                    // becomes 65535. Text that fails to parse clears the cell and the start stays
                    // 0.
                    if (!short.TryParse(strStartVal, out shStartVal))
                        dgFirmware1.Rows[e.RowIndex].Cells[7].Value = "";
                    startValue = (ushort)shStartVal;
                }
                else
                {
                    if (!ushort.TryParse(strStartVal, out startValue))
                        dgFirmware1.Rows[e.RowIndex].Cells[7].Value = "";
                }
            }
            // The end value follows the same rules as the start value, e.g. signed "-2" is stored
            // as 65534.
            if (!string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[8].Value as string))
            {
                string strEndVal = dgFirmware1.Rows[e.RowIndex].Cells[8].Value.ToString();
                short shEndVal = 0;
                if (signed == 1)
                {
                    if (!short.TryParse(strEndVal, out shEndVal))
                        dgFirmware1.Rows[e.RowIndex].Cells[8].Value = "";
                    endValue = (ushort)shEndVal;
                }
                else
                {
                    if (!ushort.TryParse(strEndVal, out endValue))
                        dgFirmware1.Rows[e.RowIndex].Cells[8].Value = "";
                }
            }
            // Step is taken as int with no range limit; unparsable or missing text leaves it 0.
            if (!string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[9].Value as string))
                int.TryParse(dgFirmware1.Rows[e.RowIndex].Cells[9].Value.ToString(), out step);

            ushort.TryParse(dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString(), out regID);
            // The page timer is stopped while the request item is changed and started again
            // afterward, which also restarts its interval.
            firmwarePageTimer.Enabled = false;
            firmwarePageTimer.Stop();
            // Only the first item with a matching RegID is updated; with no match nothing changes.
            for (int i = 0; i < UpdatedItems._ParamRequestItems.Count; i++)
            {
                if (regID == UpdatedItems._ParamRequestItems[i].RegID && regID == UpdatedItems._ParamRequestItems[i].RegID)
                {
                    UpdatedItems._ParamRequestItems[i].EndValue = endValue;
                    UpdatedItems._ParamRequestItems[i].Step = step;
                    UpdatedItems._ParamRequestItems[i].AutoIncrement = autoincrement;
                    UpdatedItems._ParamRequestItems[i].StartValue = startValue;
                    break;
                }
            }
            firmwarePageTimer.Enabled = true;
            firmwarePageTimer.Start();
        }
        /// <summary>
        /// Same as the event-args overload but takes a row index directly; in addition it writes an
        /// empty string into the step cell when that cell is not a non-empty string.
        /// </summary>
        void updateAutoincrementValues(int rowid)
        {
            ushort endValue = 0;
            int step = 0;
            ushort regID = 0;
            ushort startValue = 0;

            if (dgFirmware1.Rows[rowid].Cells[4].Value == null)
                return;

            int autoincrement = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[rowid].Cells[4]).Value);
            int signed = Convert.ToInt32(((DataGridViewCheckBoxCell)dgFirmware1.Rows[dgFirmware1.Rows[rowid].Index].Cells[5]).Value);
            if(!string.IsNullOrEmpty(dgFirmware1.Rows[rowid].Cells[7].Value as string))
            {
                string strStartVal = dgFirmware1.Rows[rowid].Cells[7].Value.ToString();
                short shStartVal = 0;
                if (signed == 1)
                {
                    if (!short.TryParse(strStartVal, out shStartVal))
                        dgFirmware1.Rows[rowid].Cells[7].Value = "";
                    startValue = (ushort)shStartVal;
                }
                else
                {
                    if (!ushort.TryParse(strStartVal, out startValue))
                        dgFirmware1.Rows[rowid].Cells[7].Value = "";
                }
            }
            if (!string.IsNullOrEmpty(dgFirmware1.Rows[rowid].Cells[8].Value as string))
            {
                string strEndVal = dgFirmware1.Rows[rowid].Cells[8].Value.ToString();
                short shEndVal = 0;
                if (signed == 1)
                {
                    if (!short.TryParse(strEndVal, out shEndVal))
                        dgFirmware1.Rows[rowid].Cells[8].Value = "";
                    endValue = (ushort)shEndVal;
                }
                else
                {
                    if (!ushort.TryParse(strEndVal, out endValue))
                        dgFirmware1.Rows[rowid].Cells[8].Value = "";
                }
            }
            if (!string.IsNullOrEmpty(dgFirmware1.Rows[rowid].Cells[9].Value as string))
                int.TryParse(dgFirmware1.Rows[rowid].Cells[9].Value.ToString(), out step);
            else
                dgFirmware1.Rows[rowid].Cells[9].Value = "";

            ushort.TryParse(dgFirmware1.Rows[rowid].Cells[0].Value.ToString(), out regID);
            firmwarePageTimer.Enabled = false;
            firmwarePageTimer.Stop();
            for (int i = 0; i < UpdatedItems._ParamRequestItems.Count; i++)
            {
                if (regID == UpdatedItems._ParamRequestItems[i].RegID && regID == UpdatedItems._ParamRequestItems[i].RegID)
                {
                    UpdatedItems._ParamRequestItems[i].EndValue = endValue;
                    UpdatedItems._ParamRequestItems[i].Step = step;
                    UpdatedItems._ParamRequestItems[i].AutoIncrement = autoincrement;
                    UpdatedItems._ParamRequestItems[i].StartValue = startValue;
                    break;
                }
            }
            firmwarePageTimer.Enabled = true;
            firmwarePageTimer.Start();
        }
        /// <summary>
        /// Handles the grid's AlertEventArgs for a row: in the start, end or step column it
        /// deselects the cell and refreshes the request item; in the value or signed column it
        /// writes the value like dg1OnCellEditDone; in any other column it only refreshes the
        /// request item.
        /// </summary>
        private void OndgEnter(object sender, AlertEventArgs e)
        {
            if (dgFirmware1.Rows[e.rowid].Cells[0].Value == null || dgFirmware1.Rows[e.rowid].Cells[1].Value == null || dgFirmware1.Rows[e.rowid].Cells[3].Value == null)
                return;
            dgFirmware1.EndEdit();
            // Setting CurrentCell to null moves focus off the edited cell before the values are
            // read.
            if (dgFirmware1.CurrentCell.ColumnIndex == 7)
            {
                dgFirmware1.CurrentCell = null;
                updateAutoincrementValues(e.rowid);
                return;
            }
            else if (dgFirmware1.CurrentCell.ColumnIndex == 8)
            {
                dgFirmware1.CurrentCell = null;
                updateAutoincrementValues(e.rowid);
                return;
            }
            else if (dgFirmware1.CurrentCell.ColumnIndex == 9)
            {
                dgFirmware1.CurrentCell = null;
                updateAutoincrementValues(e.rowid);
                return;
            }

            // Column 5 is included so that acting on the signed checkbox also resends the current
            // value with the new signedness.
            if (dgFirmware1.CurrentCell.ColumnIndex != 3 && dgFirmware1.CurrentCell.ColumnIndex != 5)
            {
                updateAutoincrementValues(e.rowid);
                return;
            }
            short valshort = 0;
            int[] Paravalue = new int[2] { 0, 0 };

            if (!int.TryParse(dgFirmware1.Rows[e.rowid].Cells[0].Value.ToString().Trim(), out Paravalue[0]))
                return;
            DataGridViewCheckBoxCell CheckBoxhcell = (DataGridViewCheckBoxCell)dgFirmware1.Rows[e.rowid].Cells[5];

            ushort Regaddress = 0;
            ushort regval = 0;
            string strregadd = "";
            string strregval = "";
            int signed = Convert.ToInt32(CheckBoxhcell.Value);
            Paravalue[1] = signed;
            strregadd = dgFirmware1.Rows[e.rowid].Cells[0].Value.ToString();
            strregval = dgFirmware1.Rows[e.rowid].Cells[3].Value.ToString();
            if (string.IsNullOrEmpty(strregval) || string.IsNullOrEmpty(strregadd))
                return;
            if (!ushort.TryParse(strregadd, out Regaddress))
                return;
            CommPort cp = CommPort.Instance;
            // Adds or replaces the row's entry so the signed flag seen by dgCellMouseUp matches
            // the checkbox.
            if (!cp.paradic.ContainsKey(e.rowid + 1))
                cp.paradic.Add(e.rowid + 1, Paravalue);
            else
                cp.paradic[e.rowid + 1] = Paravalue;
            if (string.IsNullOrEmpty(strregval))
                return;

            // Clears the value cell; the written value shows again once the row is reported back.
            dgFirmware1.Rows[e.rowid].Cells[3].Value = "";
            if (signed == 1)
            {
                if (!short.TryParse(strregval, out valshort))
                    return;
                lock (UpdatedItems.LockerWritten)
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, Regaddress, valshort, e.rowid + 1));
            }
            else
            {
                if (!ushort.TryParse(strregval, out regval))
                    return;
                lock (UpdatedItems.LockerWritten)
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, Regaddress, regval, e.rowid + 1));
            }
            // Drops the current cell so the row is left out of editing after the write is queued.
            dgFirmware1.CurrentCell = null;

        }
        /// <summary>
        /// Replaces the whole Firmware_Param table with the grid's rows, after first ending any CSV
        /// logging session, then calls SetCurrentTabPage.
        /// </summary>
        private void ParamSave(object sender, EventArgs e)
        {
            int i = 0;
            ushort regaddr = 0;
            byte funccode = 0;
            // The table is emptied first, so rows removed from the grid disappear from the
            // database too.
            CommPort.LogDatabase.ClearTable("Firmware_Param");
            string strSQL = "";
            // Saving ends CSV logging: the checkbox is cleared, the option reset and the collected
            // columns dropped, so the next session starts a fresh file.
            if (Settings.Option.WritetoCSV == 1)
            {
                cbSavefile.Checked = false;
                Settings.Option.WritetoCSV = 0;
                csvFileContinue = false;
                _ParamCols.Clear();
                _ParamColsStartFlag = false;
            }
            foreach (DataGridViewRow r in dgFirmware1.Rows)
            {
                if (dgFirmware1.RowCount <= 0)
                    break;

                bool Selected = false;
                bool IsSigned = false;
                i++;
                if (r.Cells[0].Value != null && r.Cells[1].Value != null)
                {
                    string endval = "";
                    string stepsize = "";
                    string startval = "";
                    // A row with no parameter name is not stored; the rows after it are.
                    if (r.Cells[0].Value == null || r.Cells[1].Value == null || r.Cells[2].Value == null)
                        continue;

                    string regaddress = r.Cells[0].Value.ToString();
                    string functioncode = r.Cells[1].Value.ToString();
                    string paramname = r.Cells[2].Value.ToString();
                    IsSigned = Convert.ToBoolean(r.Cells[5].Value);
                    Selected = Convert.ToBoolean(r.Cells[6].Value);
                    if (r.Cells[7].Value != null) //startvalue
                        startval = r.Cells[7].Value.ToString();
                    if (r.Cells[8].Value != null) //endvalue
                        endval = r.Cells[8].Value.ToString();
                    if (r.Cells[9].Value != null) //step
                        stepsize = r.Cells[9].Value.ToString();
                    // A row is stored only when the address parses as ushort and the function code
                    // as byte, and both are above zero; e.g. address "0" or code "300" is skipped.
                    if (ushort.TryParse(regaddress, out regaddr) && byte.TryParse(functioncode, out funccode) && regaddr > 0 && funccode > 0)
                    {
                        int iselected = (Selected) ? 1 : 0;
                        int sig = (IsSigned) ? 1 : 0;
                        // Text values are quoted with single quotes doubled, so "a'b" is written
                        // as 'a''b'; Signed and Selected are written as bare 0 or 1.
                        strSQL = "INSERT into Firmware_Param (Register_id,Function_Code,Param_name,Signed,Selected,StartValue,EndValue,Step)  VALUES ('" + regaddress.Replace("'", "''") + "','" + functioncode.Replace("'", "''") + "','" + paramname.Replace("'", "''") + "'," + sig.ToString() + "," + iselected.ToString() + ",'" +
                                          startval.Replace("'", "''") + "','" + endval.Replace("'", "''") + "','" + stepsize.Replace("'", "''") + "');";
                        CommPort.LogDatabase.ExecuteNonQuery(strSQL);
                    }
                }
            }
            SetCurrentTabPage();
        }
        /// <summary>
        /// Rewrites a text file with a new first line, keeping every other line, by copying into
        /// filename + ".TEMP" and then replacing the original.
        /// </summary>
        public void ModifyFirstRow(string filename, string newFirstRow)
        {
            // A missing file is left alone; nothing is created.
            if (!File.Exists(filename))
                return;

            string replacementFile = filename + ".TEMP";

            // Prepare the final output file
            using (StreamWriter sw = File.CreateText(replacementFile))
            {
                // Write the new first line
                sw.WriteLine(newFirstRow);
                try
                {
                    using (StreamReader sr = File.OpenText(filename))
                    {
                        // skipLine drops only the first line read; an empty original yields a file
                        // containing just the new line.
                        bool skipLine = true;
                        while (true)
                        {
                            string currentLine = sr.ReadLine();
                            if (currentLine == null)
                                break;

                            if (!skipLine)
                                sw.WriteLine(currentLine);
                            else
                                skipLine = false;
                        }
                    }
                    // The writer is closed before the delete and move so the temp file is not held
                    // open when it is renamed.
                    sw.Close();
                    File.Delete(filename);
                    File.Move(replacementFile, filename);
                }
                catch (IOException exp)
                {
                    Log.Info(exp.Message);
                }
            }
        }
        /// <summary>
        /// Starts a new CSV file named from the current time to the second, with a header of
        /// DateTime followed by each _ParamCols key. If that name already exists, the header is
        /// only rewritten when bCheckHeader is true.
        /// </summary>
        public void CreateFile(bool bCheckHeader = false)
        {
            csvFile = "C:/IgnitionData/ParameterData_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv";
            if (!File.Exists(csvFile))
            {
                // The file is created and closed first, then reopened for append through
                // CsvFileWriter.
                File.Create(csvFile).Close();
                try
                {
                    CsvFileWriter writeFile = new CsvFileWriter(new FileStream(@csvFile, FileMode.Append, FileAccess.Write, FileShare.Read));
                    CsvRow rowadd = new CsvRow();
                    rowadd.Add("DateTime");
                    foreach (KeyValuePair<string, string> param in _ParamCols)
                    {
                        rowadd.Add(param.Key);
                    }
                    writeFile.WriteRow(rowadd);
                    writeFile.Close();
                    writeFile.Dispose();
                    // rowCnt counts lines in the current file, so a new file with only its header
                    // starts at 1.
                    rowCnt = 1;
                }
                catch (IOException exp)
                {
                    Log.Info("IOException:\r\n\r\n" + exp.Message);
                }
            }
            else
            {
                if (!bCheckHeader)
                    return;

                string headerLine = "DateTime";
                foreach (KeyValuePair<string, string> param in _ParamCols)
                {
                    headerLine += "," + param.Key;
                }
                ModifyFirstRow(csvFile, headerLine);
            }
        }
        /// <summary>
        /// Static, so the line count is shared by every MainForm; below 1 it is recomputed from the
        /// file on the next write.
        /// </summary>
        private static long rowCnt = 0;
        delegate void ParameterDelegate(string value,int rowno,bool IslastRow);
        /// <summary>
        /// Receives one reported value per grid row; may be called off the UI thread. A call with
        /// IslastRow and saving active writes a CSV line from _ParamCols; other calls put the value
        /// into the row's value cell and, for selected rows, into _ParamCols.
        /// </summary>
        private void OnParameterdataChanged(string value, int rowno,bool IslastRow)
        {
            if (this.InvokeRequired)
            {
                // The same call is queued on the UI thread, where the rest runs.
                this.BeginInvoke(new ParameterDelegate(OnParameterdataChanged), new object[] { value, rowno,IslastRow });
                return;
            }

                string paramname = "";
                // The last-row call writes the CSV line and returns without touching the grid, so
                // its value is not shown in the value cell.
                if (IslastRow && _ParamCols.Count > 0 && cbSavefile.Checked)
                {
                    try
                    {
                        if (csvFileContinue)
                        {
                            // A count below 1 means the length is unknown, so the existing file is
                            // read once to set it.
                            if (rowCnt < 1)
                            {
                                string[] allLines = File.ReadAllLines(csvFile);
                                rowCnt = allLines.Length;
                            }
                            // Past 1,000,000 lines the file is renamed with an "_old" suffix and a
                            // new one created; the current line is not written in that call.
                            if (rowCnt > 1000000)
                            {
                                string csvOldFile = "C:/IgnitionData/ParameterData_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_old") + ".csv";
                                File.Move(csvFile, csvOldFile);
                                CreateFile();
                                return;
                            }
                        }
                        // The first write of a session creates the file and marks the session as
                        // continuing, so later writes append to it.
                        if (!csvFileContinue)
                        {
                            CreateFile();
                            csvFileContinue = true;
                        }
                        string[] fieldstr = null;
                        using (StreamReader sr = new StreamReader(csvFile))
                        {
                            // Reads only the header line of the file.
                            while (sr.Peek() != -1)
                            {
                                fieldstr = sr.ReadLine().Split(',');
                                break;
                            }
                        }
                        int hdrCnt = fieldstr.Length;
                        int paramcnt = _ParamCols.Count;
                        CsvFileWriter writeFile = new CsvFileWriter(new FileStream(@csvFile, FileMode.Append, FileAccess.Write, FileShare.Read));
                        CsvRow rowadd = new CsvRow();
                        // Timestamp to the millisecond with dashes between all parts, e.g. 2-digit
                        // month, day, hour, minute and second then 3-digit milliseconds.
                        rowadd.Add(DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fff"));
                        // Values are added in the same enumeration of _ParamCols that built the
                        // header, one per key.
                        foreach (KeyValuePair<string, string> param in _ParamCols)
                        {
                            rowadd.Add(_ParamCols[param.Key]);
                        }
                        writeFile.WriteRow(rowadd);
                        rowCnt++;
                        writeFile.Close();
                        writeFile.Dispose();
                        return;
                    }
                    catch (IOException exp)
                    {
                        Log.Error("IOException:\r\n\r\n" + exp.Message);
                    }
                    catch (Exception exp)
                    {
                        Log.Error("IOException:\r\n\r\n" + exp.Message);
                    }
                    return;
                }
                // Row numbers are 1-based; 0, negative or beyond the grid's row count are ignored,
                // as are rows lacking address or function code.
                if (string.IsNullOrEmpty(value) || rowno <= 0)
                    return;

                if (dgFirmware1.Rows.Count < rowno)
                    return;
                if (dgFirmware1.Rows[rowno - 1].Cells[0].Value == null || dgFirmware1.Rows[rowno - 1].Cells[1].Value == null)
                    return;

                dgFirmware1.Rows[rowno - 1].Cells[3].Value = value;
                DataGridViewCheckBoxCell chkboxsel = (DataGridViewCheckBoxCell)dgFirmware1.Rows[rowno - 1].Cells[6];

                // Convert.ToInt32 gives 0 for a null or unchecked cell, so unselected rows stop
                // here with only the cell updated.
                if (Convert.ToInt32(chkboxsel.Value) == 0 || chkboxsel.Value == null)
                    return;

                paramname = dgFirmware1.Rows[rowno - 1].Cells[2].Value.ToString();
                if (!cbSavefile.Checked)
                    return;
                // Collection begins when row 1 arrives with nothing gathered yet; until then
                // reports for later rows are skipped.
                if (_ParamCols.Count == 0 && rowno == 1)
                    _ParamColsStartFlag = true;
                if (_ParamColsStartFlag)
                {
                    // Keyed by parameter name, so two rows with the same name share one CSV column
                    // holding the later value.
                    if (_ParamCols.ContainsKey(paramname))
                        _ParamCols[paramname] = value;
                    else
                        _ParamCols.Add(paramname, value);
                }
        }

        /// <summary>
        /// Scales every visible column of the grid by the change in width since the last call, then
        /// gives the last visible column whatever width remains. prevWidth keeps the width seen
        /// last time and is 0 on the first call.
        /// </summary>
        public void ResizeGrid(DataGridView dataGrid, ref int prevWidth)
        {
            // The first call only records the width; an unchanged width returns without resizing.
            if (prevWidth == 0)
                prevWidth = dataGrid.Width;
            if (prevWidth == dataGrid.Width)
                return;

            // Width not available to columns: the vertical scrollbar, the row headers and 2 extra
            // pixels.
            int nonColumnWidth = SystemInformation.VerticalScrollBarWidth + dataGrid.RowHeadersWidth + 2;
            // Percentage of new to old column space, in integer arithmetic. E.g. old 600, new 900,
            // non-column 60 gives 100 * 840 / 540 = 155.
            int ratio = 100 * (dataGrid.Width - nonColumnWidth) / (prevWidth - nonColumnWidth);

            int newWidth;
            int colsWidth = 0;
            DataGridViewColumn lastColumn = null;

            for (int i = 0; i < dataGrid.ColumnCount; i++)
            {
                if (!dataGrid.Columns[i].Visible)
                    continue;
                // Adding 50 before dividing by 100 rounds to nearest: at 155%, a 100-pixel column
                // becomes (15500 + 50) / 100 = 155. MinimumWidth still wins if larger.
                newWidth = (dataGrid.Columns[i].Width * ratio + 50) / 100;
                dataGrid.Columns[i].Width = Math.Max(newWidth, dataGrid.Columns[i].MinimumWidth);
                colsWidth += dataGrid.Columns[i].Width;
                lastColumn = dataGrid.Columns[i];
            }
            if (lastColumn == null)
                return;
            // The last visible column takes up the rounding difference so the columns fill the
            // grid's width minus the non-column part.
            newWidth = dataGrid.Width - colsWidth + lastColumn.Width - nonColumnWidth;
            lastColumn.Width = Math.Max(newWidth, lastColumn.MinimumWidth);

            prevWidth = dataGrid.Width;
        }
        /// <summary>
        /// Mirrors the save checkbox into Settings.Option.WritetoCSV; unchecking also ends the
        /// logging session.
        /// </summary>
        private void chkWitetoCSVChange(object sender, EventArgs e)
        {
            if (cbSavefile.Checked)
                Settings.Option.WritetoCSV = 1;
            else
            {
                Settings.Option.WritetoCSV = 0;
                csvFileContinue = false;//New csv file when user checks again
                _ParamCols.Clear();
                _ParamColsStartFlag = false;
            }
        }
        /// <summary>
        /// Keeps the value cell's text at mouse down so mouse up can tell whether it changed.
        /// </summary>
        private void dgCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                if (dgFirmware1.Rows[e.RowIndex].Cells[3].Value != null)
                    preVal = dgFirmware1.Rows[e.RowIndex].Cells[3].Value.ToString();
            }

        }
        /// <summary>
        /// Handles mouse up in the grid: in the value column it writes a changed value; in the
        /// signed column it records the new flag and converts the start and end texts; in the
        /// start, end or step columns it refreshes the request item.
        /// </summary>
        private void dgCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 3)
            {
                if (e.RowIndex < 0)
                    return;
                dgFirmware1.EndEdit();
                if (dgFirmware1.Rows[e.RowIndex].Cells[0].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[1].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[3].Value == null)
                    return;
                ushort addr = 0;
                ushort val = 0;
                string regaddress = "";
                string regval = "";
                int[] Paravalue = new int[2] { 0, 0 };
                short valshort = 0;
                // The whole read-check-enqueue sequence in the value column runs under
                // LockerWritten.
                lock (UpdatedItems.LockerWritten)
                {
                    regaddress = dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString();
                    regval = dgFirmware1.Rows[e.RowIndex].Cells[3].Value.ToString();
                    if (string.IsNullOrEmpty(regaddress) || string.IsNullOrEmpty(regval))
                        return;
                    // A value equal to the text at mouse down is not sent again.
                    if (regval.Equals(preVal))
                        return;
                    if (!ushort.TryParse(regaddress, out addr))
                        return;

                    CommPort cp = CommPort.Instance;
                    // Signedness here comes from paradic, set by earlier edits, not from the
                    // checkbox; a row never entered in paradic is treated as unsigned. The signed
                    // path returns without clearing the value cell.
                    if (cp.paradic.ContainsKey(e.RowIndex + 1) && cp.paradic[e.RowIndex + 1][1] == 1) //signed=true
                    {
                        if (!short.TryParse(regval, out valshort))
                            return;
                        UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, addr, valshort, e.RowIndex + 1));
                        return;
                    }
                    if (!ushort.TryParse(regval, out val))
                        return;
                    dgFirmware1.Rows[e.RowIndex].Cells[3].Value = "";
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, addr, val, e.RowIndex + 1));
                }
                // After an unsigned write the value cell ends up null; the next report for the row
                // refills it.
                dgFirmware1[3, e.RowIndex].Value = null;
            }
            else if (e.ColumnIndex == 5)//sign
            {
                if (e.RowIndex < 0)
                    return;
                if (dgFirmware1.Rows[e.RowIndex].Cells[0].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[1].Value == null || dgFirmware1.Rows[e.RowIndex].Cells[3].Value == null)
                    return;
                int[] Paravalue = new int[2] { 0, 0 };
                dgFirmware1.EndEdit();
                if (!int.TryParse(dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString().Trim(), out Paravalue[0]))
                    return;


                DataGridViewCheckBoxCell CheckBoxhcell = (DataGridViewCheckBoxCell)dgFirmware1.Rows[e.RowIndex].Cells[5];

                ushort Regaddress = 0;
                string strregadd = "";
                string strregval = "";
                int signed = Convert.ToInt32(CheckBoxhcell.Value);
                Paravalue[1] = signed;
                strregadd = dgFirmware1.Rows[e.RowIndex].Cells[0].Value.ToString();
                strregval = dgFirmware1.Rows[e.RowIndex].Cells[3].Value.ToString();
                if (string.IsNullOrEmpty(strregadd) || string.IsNullOrEmpty(strregval))
                    return;
                if (!ushort.TryParse(strregadd, out Regaddress))
                    return;
                CommPort cp = CommPort.Instance;
                if (!cp.paradic.ContainsKey(e.RowIndex + 1))
                    cp.paradic.Add(e.RowIndex + 1, Paravalue);
                else
                    cp.paradic[e.RowIndex + 1] = Paravalue;
                if (!string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[7].Value as string))
                {
                    short shStartVal = 0;
                    ushort ushStartVal = 0;
                    string strStartVal = dgFirmware1.Rows[e.RowIndex].Cells[7].Value.ToString();
                    // Now signed: the text is read as unsigned and shown as its signed equivalent,
                    // e.g. "65535" becomes "-1".
                    if (signed == 1)
                    {
                        if (!ushort.TryParse(strStartVal, out ushStartVal))
                            dgFirmware1.Rows[e.RowIndex].Cells[7].Value = "";
                        else
                        {
                            shStartVal = (short)ushStartVal;
                            dgFirmware1.Rows[e.RowIndex].Cells[7].Value = shStartVal.ToString();
                        }
                    }
                    else
                    {
                        // Now unsigned: the text is read as signed and shown as its unsigned
                        // equivalent, e.g. "-1" becomes "65535".
                        if (!short.TryParse(strStartVal, out shStartVal))
                            dgFirmware1.Rows[e.RowIndex].Cells[7].Value = "";
                        else
                        {
                            ushStartVal = (ushort)shStartVal;
                            dgFirmware1.Rows[e.RowIndex].Cells[7].Value = ushStartVal.ToString();
                        }
                    }


                }
                if (!string.IsNullOrEmpty(dgFirmware1.Rows[e.RowIndex].Cells[8].Value as string))
                {
                    short shEndVal = 0;
                    ushort ushEndVal = 0;
                    string strEndVal = dgFirmware1.Rows[e.RowIndex].Cells[8].Value.ToString();
                    // The end value is converted the same way, e.g. signed "65534" becomes "-2";
                    // both branches return after it.
                    if (signed == 1)
                    {
                        if (!ushort.TryParse(strEndVal, out ushEndVal))
                            dgFirmware1.Rows[e.RowIndex].Cells[8].Value = "";
                        shEndVal = (short)ushEndVal;
                        dgFirmware1.Rows[e.RowIndex].Cells[8].Value = shEndVal.ToString();
                        return;
                    }
                    else
                    {
                        if (!short.TryParse(strEndVal, out shEndVal))
                            dgFirmware1.Rows[e.RowIndex].Cells[8].Value = "";
                        ushEndVal = (ushort)shEndVal;
                        dgFirmware1.Rows[e.RowIndex].Cells[8].Value = ushEndVal.ToString();
                        return;
                    }
                }
            }
            else if (e.ColumnIndex == 7 || e.ColumnIndex == 8 || e.ColumnIndex == 9)
            {
                if (e.RowIndex < 0)
                    return;
                // Commits the edit so updateAutoincrementValues reads the new start, end or step
                // text.
                dgFirmware1.EndEdit();
                updateAutoincrementValues(e.RowIndex);
            }
        }
        /// <summary>
        /// Clicking the form clears ActiveControl, taking keyboard focus off the control that held
        /// it.
        /// </summary>
        private void OnFormMouseClick(object sender, MouseEventArgs e)
        {
            ActiveControl = null;
        }
        /// <summary>
        /// Same as for the form: a click on the firmware page clears ActiveControl.
        /// </summary>
        private void OnFirwarePageMouseClick(object sender, MouseEventArgs e)
        {
            ActiveControl = null;
        }
    }
}
