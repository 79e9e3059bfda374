/*
 * Lets the user choose which event types and which log parameters are shown, using twenty numbered
 * slot combo boxes. The constructor fills the shared CommPort.logparalist once. InitSettings then
 * builds the slot controls from that list, restores each slot from the LogView_Parameter table and
 * restores the three event-type checks from the INI file. Each committed combo choice immediately
 * rewrites that slot's row in the table, keyed by the slot index held in the combo's Tag. The
 * close button writes the event-type checks back to the INI file and resets CommPort.currLogTable
 * and CommPort.DatabaseTableReady before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using System.Runtime;
using System.Runtime.InteropServices;
using USBClassLibrary;
using System.Resources;
using System.Management;
using System.Media;


namespace Ignition
{
    public class FormEventLogView : Form
    {
        MainForm _parentForm;
        /// <summary>
        /// Row pitch in pixels shared by both columns of slots, e.g. slot 3 puts its label at y =
        /// 34 + 37 * 3 = 145 and its combo at y = 142.
        /// </summary>
        public const int LABEL_PARAS_VERTICAL_DISTANCE = 37;

        private IContainer components;
        private Label lbDeviceName;
        private Button btnClose;
        private GroupBox groupBoxEventlogView;
        private CheckedListBox lbParameterAttributeType;

        /// <summary>
        /// Parallel arrays where the index is the slot number, the same number stored in each
        /// combo's Tag and in the table's SeqNo column.
        /// </summary>
        Label[] labelParameterLogInRecord = new Label[20];
        ComboBox[] comboBoxParameterLogInRecord = new ComboBox[20];

        public FormEventLogView()
        {
            InitializeComponent();

            // The list is static on CommPort, so it is filled only when empty; later instances of
            // this form reuse it instead of adding the names twice.
            if (CommPort.logparalist.Count <= 0)
            {
                CommPort.logparalist.Add("firing_angle");  //0
                CommPort.logparalist.Add("raw_speed");
                CommPort.logparalist.Add("filtered_speed");
                CommPort.logparalist.Add("running");
                CommPort.logparalist.Add("interpo_analog_input");
                CommPort.logparalist.Add("alternative_anaolog_input");
                CommPort.logparalist.Add("suply_voltage");
                CommPort.logparalist.Add("dwell_time");
                CommPort.logparalist.Add("max_dwell_time");
                CommPort.logparalist.Add("peak_charging_current");
                CommPort.logparalist.Add("peak_voltage");
                CommPort.logparalist.Add("misfiring_count");
            }
        }

        /// <summary>
        /// Must run after the constructor, because InitializeEventParameterControls reads the list
        /// the constructor fills.
        /// </summary>
        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;

			InitializeEventParameterControls();

            String appDataPath = "C:/IgnitionData/";
            String IniFilePath = appDataPath + @"\" + "Ignition.ini";
            // DgRefresh rebuilds this same path and writes the keys read here, so the two must
            // stay in step.
            IniFile myIni = new IniFile(IniFilePath);
            int informationCheck = myIni.ReadValue("Option", "EventTypeInformation", Settings.Option.EventTypeInformation);
            int WarningCheck = myIni.ReadValue("Option", "EventTypeWarning", Settings.Option.EventTypeWarning);
            int ErrorCheck = myIni.ReadValue("Option", "EventTypeError", Settings.Option.EventTypeError);

            // Only the value 1 checks an item; any other value unchecks it. Items 0, 1 and 2 are
            // Information, Warning and Error, in the order InitializeComponent adds them.
            if (informationCheck == 1)
            {
                lbParameterAttributeType.SetItemChecked(0, true);
            }
            else
            {
                lbParameterAttributeType.SetItemChecked(0, false);
            }
            if (WarningCheck == 1)
            {
                lbParameterAttributeType.SetItemChecked(1, true);
            }
            else
            {
                lbParameterAttributeType.SetItemChecked(1, false);
            }
            if (ErrorCheck == 1)
            {
                lbParameterAttributeType.SetItemChecked(2, true);
            }
            else
            {
                lbParameterAttributeType.SetItemChecked(2, false);
            }
        }




        private void InitializeEventParameterControls()
        {
            // Slots 0 to 9 form the left column at x = 10 and x = 95.
            for (int i = 0; i < 10; i++)
            {
                labelParameterLogInRecord[i] = new Label();
                labelParameterLogInRecord[i].AutoSize = true;
                labelParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                labelParameterLogInRecord[i].Location = new System.Drawing.Point(10, 34 + LABEL_PARAS_VERTICAL_DISTANCE * i);
                labelParameterLogInRecord[i].Size = new System.Drawing.Size(82, 13);
                labelParameterLogInRecord[i].ForeColor = Color.MidnightBlue;
                labelParameterLogInRecord[i].Text = "Parameter " + (i + 1);
                labelParameterLogInRecord[i].Visible = true;
                groupBoxEventlogView.Controls.Add(labelParameterLogInRecord[i]);

                comboBoxParameterLogInRecord[i] = new System.Windows.Forms.ComboBox();
                comboBoxParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                comboBoxParameterLogInRecord[i].FormattingEnabled = true;
                comboBoxParameterLogInRecord[i].Location = new System.Drawing.Point(95, 31 + LABEL_PARAS_VERTICAL_DISTANCE * i);
                comboBoxParameterLogInRecord[i].Size = new System.Drawing.Size(188, 21);
                comboBoxParameterLogInRecord[i].Tag = i;
                groupBoxEventlogView.Controls.Add(comboBoxParameterLogInRecord[i]);
                // "None" is item 0, so a parameter at list index j becomes combo item j + 1.
                comboBoxParameterLogInRecord[i].Items.Add("None");

                for (int j = 0; j < CommPort.logparalist.Count; j++)
                {
                    // For display, "raw_speed" becomes "Raw_speed" and then "Raw speed"; the
                    // handler reverses this before writing to the table.
                    string item = ToUpperFirstLetter(CommPort.logparalist[j]).Replace("_", " ");
                    comboBoxParameterLogInRecord[i].Items.Add(item);
                }
            }

            // Slots 10 to 19 form the right column, using i - 10 as the row, e.g. i = 12 gives a
            // label at (298, 108) with the text "Parameter 13". Only these combos are set to
            // DropDownList.
            for (int i = 10; i < 20; i++)
            {
                labelParameterLogInRecord[i] = new Label();
                labelParameterLogInRecord[i].AutoSize = true;
                labelParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                labelParameterLogInRecord[i].Location = new System.Drawing.Point(298, 34 + LABEL_PARAS_VERTICAL_DISTANCE * (i - 10));
                labelParameterLogInRecord[i].Size = new System.Drawing.Size(82, 13);
                labelParameterLogInRecord[i].Text = "Parameter " + (i + 1);
                labelParameterLogInRecord[i].Visible = true;
                labelParameterLogInRecord[i].ForeColor = Color.MidnightBlue;
                groupBoxEventlogView.Controls.Add(labelParameterLogInRecord[i]);

                comboBoxParameterLogInRecord[i] = new System.Windows.Forms.ComboBox();
                comboBoxParameterLogInRecord[i].Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                comboBoxParameterLogInRecord[i].FormattingEnabled = true;
                comboBoxParameterLogInRecord[i].Location = new System.Drawing.Point(382, 31 + LABEL_PARAS_VERTICAL_DISTANCE * (i - 10));
                comboBoxParameterLogInRecord[i].Size = new System.Drawing.Size(188, 21);
                comboBoxParameterLogInRecord[i].Tag = i;
                comboBoxParameterLogInRecord[i].DropDownStyle = ComboBoxStyle.DropDownList;
                groupBoxEventlogView.Controls.Add(comboBoxParameterLogInRecord[i]);
                comboBoxParameterLogInRecord[i].Items.Add("None");

                for (int j = 0; j < CommPort.logparalist.Count; j++)
                {
                    string item = ToUpperFirstLetter(CommPort.logparalist[j]).Replace("_", " ");
                    comboBoxParameterLogInRecord[i].Items.Add(item);
                }
            }

            DataTable datatable = new DataTable();
            string sql = "SELECT * from LogView_Parameter";
            String par = "";
            int slot = -1;
            // Each stored row names a parameter and the slot that shows it; the slot's Text is set
            // to the same display form the items use.
            datatable = CommPort.LogDatabase.GetDataTable(sql, false);
            if (datatable.Rows.Count > 0)
            {
                for (int j = 0; j < datatable.Rows.Count; j++)
                {
                    // par and slot are declared outside the loop. A row with a missing value keeps
                    // the previous row's value.
                    if (datatable.Rows[j]["Paramater"] != null)
                    {
                        par = datatable.Rows[j]["Paramater"].ToString();
                    }
                    if (datatable.Rows[j]["SeqNo"] != null)
                    {
                        slot = Convert.ToInt32(datatable.Rows[j]["SeqNo"]);
                    }
                    string item = ToUpperFirstLetter(par).Replace("_", " ");
                    // SeqNo is used directly as the array index, so stored values must lie in 0 to
                    // 19, the Tag values the handler writes.
                    comboBoxParameterLogInRecord[slot].Text = item;
                }
            }

            // Every array element has been created by the two loops above, so none is null here.
            // Handlers are attached only after the stored selections are applied.
            foreach (var comboBox in comboBoxParameterLogInRecord)
            {
                comboBox.SelectionChangeCommitted += comboBox_SelectionChangeCommitted;
            }
        }

        /// <summary>
        /// Null or empty input gives an empty string; otherwise only the first character changes.
        /// </summary>
        public string ToUpperFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            char[] letters = source.ToCharArray();
            letters[0] = char.ToUpper(letters[0]);

            return new string(letters);
        }

        public string ToLowerFirstLetter(string source)
        {
            if (string.IsNullOrEmpty(source))
                return string.Empty;

            char[] letters = source.ToCharArray();
            letters[0] = char.ToLower(letters[0]);

            return new string(letters);
        }

        /// <summary>
        /// Runs on a user's committed choice and keeps the table in step with that one slot.
        /// </summary>
        private void comboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            var value = cb.SelectedItem.ToString();

            object tag = cb.Tag;
            string sql = "";
            // Choosing "None" clears the slot by deleting its row.
            if (string.IsNullOrEmpty(value) || value.Equals("None"))
            {
                sql = string.Format("delete from LogView_Parameter where SeqNo = {0}", tag);
                CommPort.LogDatabase.ExecuteNonQuery(sql);
            }
            else
            {
                // Reverses the display form, e.g. "Misfiring count" becomes "misfiring count" and
                // then "misfiring_count". Round-tripping works because every list entry starts in
                // lower case.
                var para = ToLowerFirstLetter(value).Replace(" ", "_");
                if (CommPort.LogDatabase.IsLogColumnExists("LogView_Parameter", para.Trim()))
                {
                    sql = string.Format("delete from LogView_Parameter where SeqNo = {0}", tag);
                    CommPort.LogDatabase.ExecuteNonQuery(sql);
                }
                // The insert runs whether or not the delete above ran; Tag holds a boxed int, so
                // the cast unboxes it.
                CommPort.LogDatabase.Insert((int)tag, para.Trim());
            }

        }
        /// <summary>
        /// The form stays open with a message when DgRefresh refuses, that is when no event type is
        /// checked.
        /// </summary>
        private void btn_close(object sender, EventArgs e)
        {
            if (DgRefresh())
                Close();
            else
                MessageBox.Show("Select any One Event Type to View");
        }

        private bool DgRefresh()
        {

            // Checked indices map 0, 1 and 2 to Information, Warning and Error.
            int[] checkedTypes = lbParameterAttributeType.CheckedIndices.Cast<int>().ToArray();

            if (checkedTypes.Count() == 0)
                return false;
            String appDataPath = "C:/IgnitionData/";
            String IniFilePath = appDataPath + @"\" + "Ignition.ini";
            IniFile myIni = new IniFile(IniFilePath);
            // Each flag is written as "1" or "0", matching the comparison with 1 in InitSettings.
            if (checkedTypes.Contains(0))
            {
                myIni.WriteValue("Option", "EventTypeInformation", "1");
            }
            else
            {
                myIni.WriteValue("Option", "EventTypeInformation", "0");
            }
            if (checkedTypes.Contains(1))
            {
                myIni.WriteValue("Option", "EventTypeWarning", "1");
            }
            else
            {
                myIni.WriteValue("Option", "EventTypeWarning", "0");
            }
            if (checkedTypes.Contains(2))
            {
                myIni.WriteValue("Option", "EventTypeError", "1");
            }
            else
            {
                myIni.WriteValue("Option", "EventTypeError", "0");
            }

            btnClose.Enabled = false;

            CommPort.currLogTable = "";

            // The flag is changed under CommPort.LockLogdatabase so it is set in turn with other
            // code that takes the same lock.
            lock (CommPort.LockLogdatabase)
            {
                CommPort.DatabaseTableReady = false;
            }

            btnClose.Enabled = true;
            return true;
        }


        void OnShown(object sender, EventArgs e)
        {
            // Clearing ActiveControl leaves no control focused when the form opens.
            this.ActiveControl = null;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEventLogView));
            this.lbDeviceName = new Label();
            this.btnClose = new Button();
            this.groupBoxEventlogView = new GroupBox();
            this.lbParameterAttributeType = new CheckedListBox();
            this.SuspendLayout();
            // 
            // lbDeviceName
            // 
            this.lbDeviceName.AutoSize = true;
            this.lbDeviceName.BackColor = Color.FromArgb(255, 255, 192);
            this.lbDeviceName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbDeviceName.Location = new Point(300, -50);
            this.lbDeviceName.Name = "lbDeviceName";
            this.lbDeviceName.Size = new Size(57, 20);
            this.lbDeviceName.TabIndex = 4;
            this.lbDeviceName.Text = "label1";
            // 
            // btnClose
            // 
            this.btnClose.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.Location = new Point(241, 500);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(140, 42);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Refesh and  Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btn_close);
            // 
            // groupBoxEventlogView
            // 
            this.groupBoxEventlogView.BackColor = SystemColors.HighlightText;
            this.groupBoxEventlogView.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxEventlogView.Location = new Point(12, 67);
            this.groupBoxEventlogView.Name = "groupBoxEventlogView";
            this.groupBoxEventlogView.Size = new Size(607, 427);
            this.groupBoxEventlogView.TabIndex = 5;
            this.groupBoxEventlogView.TabStop = false;
            this.groupBoxEventlogView.Text = "Parameters to View";
            // 
            // lbParameterAttributeType
            // 
            this.lbParameterAttributeType.BackColor = SystemColors.Control;
            this.lbParameterAttributeType.BorderStyle = BorderStyle.None;
            this.lbParameterAttributeType.CheckOnClick = true;
            this.lbParameterAttributeType.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbParameterAttributeType.ForeColor = Color.DarkBlue;
            this.lbParameterAttributeType.FormattingEnabled = true;
            this.lbParameterAttributeType.Items.AddRange(new object[] {
            "Information Events",
            "Warning Events",
            "Error Events"});
            this.lbParameterAttributeType.Location = new Point(12, 12);
            this.lbParameterAttributeType.Name = "lbParameterAttributeType";
            this.lbParameterAttributeType.Size = new Size(165, 45);
            this.lbParameterAttributeType.TabIndex = 7;
            this.lbParameterAttributeType.ThreeDCheckBoxes = true;
            // 
            // FormEventLogView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(643, 550);
            this.Controls.Add(this.lbParameterAttributeType);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBoxEventlogView);
            this.Controls.Add(this.lbDeviceName);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEventLogView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Events & Parameters to View";
            this.Shown += new EventHandler(this.OnShown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
