/*
 * Saves the firmware parameter table to an XML .par file, loads one back into the database, and
 * reacts to the manufacturer selection. Save reads every Firmware_Param record from SQLite into
 * ParamDataTable and writes one Row element per record. Load clears the table and the grid, reads
 * the same element names back, inserts a record each time eight fields have been read, and then
 * rebuilds the grid. Both file handlers disable the save and load buttons while they work and
 * re-enable them on their normal and handled-error exits. A manufacturer change refills the type
 * list, switches the generic engine controls on or off, and queues two register writes under
 * UpdatedItems.LockerWritten.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Management;
using USBClassLibrary;
using MelbeRen;
using DataGridViewNumericUpDownElements;
using log4net;
using System.Xml;
using System.Data.SQLite;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Firmware parameter rows as stored in the database
        private System.Data.DataTable ParamDataTable = new System.Data.DataTable();

        /// <summary>
        /// Works in this order: reread the whole table, stop if it is empty, ask for a path, check
        /// write permission, mark the tab page changed, then write the XML. The default name joins
        /// a fixed prefix with a yyyyMMdd_HHmmss timestamp, so saves made in different seconds get
        /// different suggested names.
        /// </summary>
        private void btnSaveParaTable_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            string timeStr = now.ToString("yyyyMMdd_HHmmss");
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = "Parameters_" + timeStr;
            sfd.Filter = "PAR|*.par"
                       + "|*.*|";
            sfd.OverwritePrompt = true;
            sfd.InitialDirectory = "C:\\IgnitionData\\Parameters\\";

            // Both buttons stay disabled until the handler finishes, so a load cannot start
            // against the table while it is being read and written out; each early return below
            // re-enables them first.
            btnSaveParaTable.Enabled = false;
            btnLoadParaTable.Enabled = false;

            // These hold the current record's field values and are reused across loop iterations;
            // each is written out as element text.
            string regid = "";
            string funcode = "";
            string name = "";
            bool signed = false;
            bool selected = false;
            string pstart = "";
            string pend = "";
            string pstep = "";

            // Read all parameters from the database table, not only the ones shown in the grid
            ParamDataTable.Clear();
            CommPort.CheckParamDatabaseTable("Firmware_Param");
            string connection = CommPort.LogDatabase.GetConnection();
            // CommPort.Instance.paradic is emptied before the table is reread, and this handler
            // does not refill it.
            CommPort.Instance.paradic.Clear();
            string query = String.Format("select * from Firmware_Param");
            // ParamDataTable was cleared just above, so Fill adds only the current database rows
            // instead of appending to those from an earlier save; the using blocks dispose the
            // adapter and connection even if Fill throws.
            using (SQLiteConnection cnn = new SQLiteConnection(connection))
            {
                cnn.Open();

                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(query, cnn))
                {
                    adapter.Fill(ParamDataTable);//allows us to populate our datatable with our query results
                    cnn.Close();
                }
            }
            // The empty check comes before the file dialog, so the user is never asked for a path
            // when there is nothing to write.
            if (ParamDataTable.Rows.Count <= 0)
            {
                System.Windows.Forms.MessageBox.Show("There is no data in the parameter table, nothing to be saved.", "Save Parameter Table", MessageBoxButtons.OK);
                btnSaveParaTable.Enabled = true;
                btnLoadParaTable.Enabled = true;
                return;
            }
            if (sfd.ShowDialog(this) == DialogResult.OK)
            {
                // The chosen path is kept in the shared UpdatedItems.ParameterSaveFilePath before
                // the permission check, so it holds the new path even when the write is refused.
                UpdatedItems.ParameterSaveFilePath = sfd.FileName;
                if (!HasWritePermission(UpdatedItems.ParameterSaveFilePath))
                {
                    System.Windows.Forms.MessageBox.Show(UpdatedItems.ParameterSaveFilePath + "\n This File PATH Don't Have Permission to write", "Directory Permisssion Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    btnSaveParaTable.Enabled = true;
                    btnLoadParaTable.Enabled = true;
                    return;
                }
                lock (UpdatedItems.LockerTabPage)
                {
                    // The flag is written while holding UpdatedItems.LockerTabPage.
                    UpdatedItems.TabPageChanged = true;
                }

                try
                {
                    System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();

                    settings.Indent = true;
                    settings.NewLineChars = Environment.NewLine;

                    // XmlWriter.Create creates or overwrites the file at the chosen path; the
                    // dialog's OverwritePrompt has already asked the user about replacing an
                    // existing file.
                    using (XmlWriter writer = System.Xml.XmlWriter.Create(UpdatedItems.ParameterSaveFilePath, settings))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement("Parameters");
                        // These explicit newline strings become whitespace text inside Parameters;
                        // the load loop ignores them because it only acts on start elements.
                        writer.WriteString(Environment.NewLine);

                        // Each record becomes one Row with eight children in a fixed order:
                        // Register_ID, Function_Code, Parameter_Name, Signed, To_File,
                        // Start_Value, End_Value, Step. The load handler matches these exact names
                        // and counts to eight, so renaming, adding or dropping an element here
                        // changes what it inserts.
                        for (int i = 0; i < ParamDataTable.Rows.Count; i++)
                        {                        
                            writer.WriteString(Environment.NewLine);
                            writer.WriteStartElement("Row");                           

                            if (ParamDataTable.Rows[i]["Register_id"] != null)
                            {
                                regid = ParamDataTable.Rows[i]["Register_id"].ToString();
                            }
                            writer.WriteElementString("Register_ID", regid.ToString());

                            if (ParamDataTable.Rows[i]["Function_Code"] != null)
                            {
                                funcode = ParamDataTable.Rows[i]["Function_Code"].ToString();
                            }
                            writer.WriteElementString("Function_Code", funcode.ToString());

                            if (ParamDataTable.Rows[i]["Param_Name"] != null)
                            {
                                name = ParamDataTable.Rows[i]["Param_Name"].ToString();
                            }
                            writer.WriteElementString("Parameter_Name", name.ToString());

                            if (ParamDataTable.Rows[i]["Signed"] != null)
                            {
                                // Convert.ToBoolean turns the stored number into a bool, which is
                                // written as "True" or "False"; for example, a stored 1 comes out
                                // as "True", the text the load side expects.
                                signed = Convert.ToBoolean(ParamDataTable.Rows[i]["Signed"]);
                            }
                            writer.WriteElementString("Signed", signed.ToString());

                            if (ParamDataTable.Rows[i]["Selected"] != null)
                            {
                                selected = Convert.ToBoolean(ParamDataTable.Rows[i]["Selected"]);
                            }
                            // The database column Selected is written under the element name
                            // To_File, and the load handler maps To_File back to Selected.
                            writer.WriteElementString("To_File", selected.ToString());

                            if (ParamDataTable.Rows[i]["StartValue"] != null)
                            {
                                pstart = ParamDataTable.Rows[i]["StartValue"].ToString();
                            }
                            writer.WriteElementString("Start_Value", pstart.ToString());

                            if (ParamDataTable.Rows[i]["EndValue"] != null)
                            {
                                pend = ParamDataTable.Rows[i]["EndValue"].ToString();
                            }
                            writer.WriteElementString("End_Value", pend.ToString());

                            if (ParamDataTable.Rows[i]["Step"] != null)
                            {
                                pstep = ParamDataTable.Rows[i]["Step"].ToString();
                            }
                            writer.WriteElementString("Step", pstep.ToString());
                            writer.WriteEndElement();
                            writer.WriteString(Environment.NewLine);
                        }
                        writer.WriteString(Environment.NewLine);
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                }
                catch (System.IO.IOException ex)
                {
                    // Only IOException is handled here; the message is shown, the status line is
                    // set to the failure text in red, and the buttons are re-enabled after the if
                    // block.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    this.OnSaveLoadInfoChanged("Failed saving parameters table.", Color.Red);
                }
            }
            btnSaveParaTable.Enabled = true;
            btnLoadParaTable.Enabled = true;
        }

        /// <summary>
        /// Works in this order: confirm with the user, pick a file, clear the database table, clear
        /// the grid, then parse the file and insert rows as they complete. The confirmation comes
        /// first because the table is emptied before the file is read.
        /// </summary>
        private void btnLoadParaTable_Click(object sender, EventArgs e)
        {
            DialogResult dr = System.Windows.Forms.MessageBox.Show("The current parameter table will be cleared and replaced. Please make sure the important data have been saved. Continue to load?", "Load Parameter Table", MessageBoxButtons.YesNo);
            if (dr == System.Windows.Forms.DialogResult.Yes)
            {
                btnSaveParaTable.Enabled = false;
                btnLoadParaTable.Enabled = false;

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "PAR File|*.par";
                openFileDialog.InitialDirectory = "C:\\IgnitionData\\Parameters\\";

                DialogResult dresult;

                dresult = openFileDialog.ShowDialog(this);
                if (dresult == DialogResult.OK)
                {
                    // The table is cleared as soon as a file is chosen and before it is opened; if
                    // ClearTable reports failure, the grid and the file are left untouched and the
                    // handler returns.
                    if (!CommPort.LogDatabase.ClearTable("Firmware_Param"))
                    {
                        System.Windows.Forms.MessageBox.Show("Failed loading parameters table from file", "Load Parameter Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.btnSaveParaTable.Enabled = true;
                        this.btnLoadParaTable.Enabled = true;
                        return;
                    }

                    // Clear the older entries in the data grid
                    dgFirmware1.Rows.Clear();
                    dgFirmware1.Refresh();

                    // The chosen path is also stored in the form's sFilename field.
                    sFilename = openFileDialog.FileName;
                    // i counts the recognised field elements read since the last insert; when it
                    // reaches eight, a record is inserted and i restarts at zero.
                    int i = 0;
                    string regid = "";
                    string funcode = "";
                    string name = "";
                    bool signed = false;
                    bool selected = false;
                    string pstart = "";
                    string pend = "";
                    string pstep = "";

                    try
                    {
                    using (XmlTextReader reader = new XmlTextReader(openFileDialog.FileName))
                    {
                        // With XmlResolver set to null, the reader does not resolve external
                        // resources that the file refers to, such as a DTD.
                        reader.XmlResolver = null;
                        while (reader.Read())
                        {
                            // IsStartElement skips whitespace and other non-content nodes, and
                            // ReadString returns an element's text and stops at its end tag, so
                            // Row and Parameters themselves match no case and add nothing to i.
                            if (reader.IsStartElement())
                            {
                                switch (reader.Name)
                                {
                                    // Each case stores its value and increments i; a field keeps
                                    // its last value until the next element of the same name
                                    // replaces it.
                                    case "Register_ID":
                                        regid = reader.ReadString();
                                        i++;
                                        break;
                                    case "Function_Code":
                                        funcode = reader.ReadString();
                                        i++;
                                        break;
                                    case "Parameter_Name":
                                        name = reader.ReadString();
                                        i++;
                                        break;
                                    case "Signed":
                                        // Save writes bool.ToString(), so "True" and "False" are
                                        // expected here. Any other text makes Convert.ToBoolean
                                        // throw a FormatException, which ends the load.
                                        signed = Convert.ToBoolean(reader.ReadString());
                                        i++;
                                        break;
                                    case "To_File":
                                        selected = Convert.ToBoolean(reader.ReadString());
                                        i++;
                                        break;
                                    case "Start_Value":
                                        pstart = reader.ReadString();
                                        i++;
                                        break;
                                    case "End_Value":
                                        pend = reader.ReadString();
                                        i++;
                                        break;
                                    case "Step":
                                        pstep = reader.ReadString();
                                        i++;
                                        break;
                                }
                            }

                            // The check runs after every Read, so the insert happens right after
                            // the eighth field. For a well-formed Row, i goes from 1 to 8 and the
                            // insert fires after Step. The count is of matched elements, not
                            // distinct names or Row boundaries, so each Row must carry exactly the
                            // eight elements Save writes.
                            if (i == 8)
                            {
                                // Signed and Selected are stored as integers 1 or 0. Text fields
                                // have each single quote doubled so the SQL literal stays closed;
                                // for example, Coil's Gap is inserted as 'Coil''s Gap'.
                                int i_sel = selected ? 1 : 0;
                                int i_sig = signed ? 1 : 0;
                                String sqlstr = "INSERT into Firmware_Param (Register_id,Function_Code,Param_name,Signed,Selected,StartValue,EndValue,Step)  VALUES ('" + regid.Replace("'", "''") + "','" + funcode.Replace("'", "''") + "','" + name.Replace("'", "''") + "'," + i_sig.ToString() + "," + i_sel.ToString() + ",'" + pstart.Replace("'", "''") + "','" + pend.Replace("'", "''") + "','" + pstep.Replace("'", "''") + "');";

                                CommPort.LogDatabase.ExecuteNonQuery(sqlstr);
                                i = 0;
                            }
                        }

                        // The grid is rebuilt from the database only after the whole file has been
                        // read, then the current tab page is set.
                        UpdateParameterDataGridView();
                        SetCurrentTabPage();

                        btnSaveParaTable.Enabled = true;
                        btnLoadParaTable.Enabled = true;
                    }
                    }
                    catch (Exception ex) when (ex is XmlException || ex is FormatException)
                    {
                        // A malformed file or a Signed/To_File text that is not a boolean: the
                        // rows read before it stay, and both buttons work again.
                        Log.Error(ex.Message);
                        System.Windows.Forms.MessageBox.Show("Failed loading parameters table from file", "Load Parameter Table", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // The grid is rebuilt here as well, so it shows exactly what reached the
                        // database before the failure.
                        UpdateParameterDataGridView();
                        btnSaveParaTable.Enabled = true;
                        btnLoadParaTable.Enabled = true;
                    }
                }
                else if (dresult == DialogResult.Cancel)
                {
                    // Cancelling the file dialog happens before ClearTable, so the table and the
                    // grid keep their contents.
                    btnSaveParaTable.Enabled = true;
                    btnLoadParaTable.Enabled = true;
                    return;
                }
            }
            else if (dr == System.Windows.Forms.DialogResult.No)
            {
                btnSaveParaTable.Enabled = true;
                btnLoadParaTable.Enabled = true;
                return;
            }
        }

        /// <summary>
        /// Index 0 adds the single GENERIC type, selects it and enables the generic engine
        /// controls; any other index disables them. Both branches queue the same first write, but
        /// the second write carries 1 for index 0 and 50 otherwise. The writes are enqueued while
        /// holding UpdatedItems.LockerWritten.
        /// </summary>
        private void comboBoxManufacturer_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;

            if (comboBoxManufacturer.SelectedIndex == 0)
            {
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("GENERIC");
                comboBoxWorkingMode.Enabled = true;
                comboBoxCylinders.Enabled = true;
                comboBoxResetTooth.Enabled = true;
                cbSensorType.Enabled = true;
                comboBoxPickups.Enabled = true;
                textBoxVAngle.Enabled = true;
                comboBoxManufacturerType.SelectedIndex = 0;
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44018, 0, 323));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41018, 1, 321));
                }
            }
            else
            {
                comboBoxWorkingMode.Enabled = false;
                comboBoxCylinders.Enabled = false;
                comboBoxResetTooth.Enabled = false;
                cbSensorType.Enabled = false;
                comboBoxPickups.Enabled = false;
                textBoxVAngle.Enabled = false;
                lock(UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 44018, 0, 323));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 41018, 50, 321));
                }
            }

            // Indices 1 to 4 each replace the type list but, unlike index 0, select no entry; an
            // index above 4 leaves the previous list in place.
            if (comboBoxManufacturer.SelectedIndex == 1)
            {
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("E3262E…/LE…");
                comboBoxManufacturerType.Items.Add("E2842E…/LE…");
                comboBoxManufacturerType.Items.Add("E3268LE2..");
                comboBoxManufacturerType.Items.Add("E2848E…/LE");
                comboBoxManufacturerType.Items.Add("E2876E…/LE…");
                comboBoxManufacturerType.Items.Add("E2676LE2..");
                comboBoxManufacturerType.Items.Add("E0826/E0836");
                comboBoxManufacturerType.Items.Add("E0824");
            }
            if (comboBoxManufacturer.SelectedIndex == 2)
            {
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("GV222TIC");
            }
            if (comboBoxManufacturer.SelectedIndex == 3)
            {
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("320S");
                comboBoxManufacturerType.Items.Add("434S");
                comboBoxManufacturerType.Items.Add("634S/645S");
            }
            if (comboBoxManufacturer.SelectedIndex == 4)
            {
                comboBoxManufacturerType.Items.Clear();
                comboBoxManufacturerType.Items.Add("YC6J-150");
            }
        }
    }
}
