/*
 * Lists configuration entries from UpdatedItems.ConfigurationToWriteDict in a read-only grid,
 * together with the firmware and PC software versions read from a settings XML file. InitSettings
 * must be called before the form is shown: it resizes the form and fills the two version labels.
 * The Shown handler then adds one numbered grid row per dictionary entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.InteropServices;
using USBClassLibrary;
using System.Resources;
using System.IO;
using System.Xml;
using System.Timers;
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace Ignition
{
    public class FormLoadParamError : Form
    {
        private MainForm _parentForm;

        private IContainer components;
        private DataGridView dgvParamaterError;
        private DataGridViewTextBoxColumn name;
        private Button btnclose;
        private Label label1;
        private DataGridViewTextBoxColumn ParamName;
        private DataGridViewTextBoxColumn RegID;
        private DataGridViewTextBoxColumn value;
        private Label lb;
        private Label lbpc;
        private Label lbfirmwareVer;
        private Label lbpcver;

        public FormLoadParamError()
        {
            InitializeComponent();
        }

        public void InitSettings(MainForm aParentForm, String filename)
        {
            _parentForm = aParentForm;
            FormResizer fmresizer = new FormResizer();
            // FormResizer receives the form and these fixed dimensions before any content is
            // loaded.
            fmresizer.ResizeForm(this, 720, 1280,false);
            using (XmlTextReader textreader = new XmlTextReader(filename))
            {
                // With no resolver, the reader does not fetch external resources the file refers
                // to.
                textreader.XmlResolver = null;
                while (textreader.Read())
                {
                    if (textreader.IsStartElement())
                    {
                        // Both spellings of the firmware tag fill the same label; if a tag
                        // repeats, the last one read wins.
                        switch (textreader.Name)
                        {
                            case "Firmware":
                                lbfirmwareVer.Text = textreader.ReadString();
                                lbfirmwareVer.Visible = true;
                                break;
                            case "FirmWare":
                                lbfirmwareVer.Text = textreader.ReadString();
                                lbfirmwareVer.Visible = true;
                                break;
                            case "PC_Software":
                                lbpcver.Text = textreader.ReadString();
                                lbpcver.Visible = true;
                                break;
                        }
                    }
                }
            }
            btnclose.Focus();
        
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            foreach (var paraM in UpdatedItems.ConfigurationToWriteDict)
            {
                // Each value is "name,value", e.g. "dwell_time,5" gives a row of "dwell time", the
                // key and "5". The value must contain a comma so that strTemp[1] exists.
                string[] strTemp = paraM.Value.Split(',');
                string strPara = strTemp[0].Replace("_", " ");
                string[] row = { strPara, paraM.Key.ToString(), strTemp[1] };
                this.dgvParamaterError.Rows.Add(row);
            }

            // Clearing CurrentCell leaves no cell shown as selected.
            this.dgvParamaterError.CurrentCell = null;

            int i = 1;
            this.dgvParamaterError.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            // Rows[0] needs at least one dictionary entry; the header is made twice the first
            // row's height.
            this.dgvParamaterError.ColumnHeadersHeight = this.dgvParamaterError.Rows[0].Height * 2;
            foreach (DataGridViewRow dr in this.dgvParamaterError.Rows)
            {
                // Row headers are numbered from 1 in display order.
                dr.HeaderCell.Value = i.ToString();
                i++;
            }
        }
        private void OnClose(object sender, EventArgs e)
        {
            this.Close();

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormLoadParamError));
            this.dgvParamaterError = new DataGridView();
            this.ParamName = new DataGridViewTextBoxColumn();
            this.RegID = new DataGridViewTextBoxColumn();
            this.value = new DataGridViewTextBoxColumn();
            this.btnclose = new Button();
            this.label1 = new Label();
            this.lb = new Label();
            this.lbpc = new Label();
            this.lbfirmwareVer = new Label();
            this.lbpcver = new Label();
            ((ISupportInitialize)(this.dgvParamaterError)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvParamaterError
            // 
            this.dgvParamaterError.AllowUserToAddRows = false;
            this.dgvParamaterError.AllowUserToDeleteRows = false;
            this.dgvParamaterError.AllowUserToOrderColumns = true;
            this.dgvParamaterError.AllowUserToResizeColumns = false;
            this.dgvParamaterError.AllowUserToResizeRows = false;
            this.dgvParamaterError.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvParamaterError.BackgroundColor = SystemColors.ButtonFace;
            this.dgvParamaterError.BorderStyle = BorderStyle.None;
            this.dgvParamaterError.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvParamaterError.Columns.AddRange(new DataGridViewColumn[] {
            this.ParamName,
            this.RegID,
            this.value});
            this.dgvParamaterError.Enabled = false;
            this.dgvParamaterError.Location = new Point(26, 86);
            this.dgvParamaterError.Name = "dgvParamaterError";
            this.dgvParamaterError.Size = new Size(569, 448);
            this.dgvParamaterError.TabIndex = 0;
            // 
            // ParamName
            // 
            this.ParamName.FillWeight = 109.3793F;
            this.ParamName.HeaderText = "Parameter Name";
            this.ParamName.MinimumWidth = 275;
            this.ParamName.Name = "ParamName";
            this.ParamName.ReadOnly = true;
            this.ParamName.Resizable = DataGridViewTriState.False;
            this.ParamName.Width = 350;
            // 
            // RegID
            // 
            this.RegID.FillWeight = 1.946549F;
            this.RegID.HeaderText = "Register Address";
            this.RegID.Name = "RegID";
            this.RegID.ReadOnly = true;
            this.RegID.Resizable = DataGridViewTriState.False;
            this.RegID.Width = 112;
            // 
            // value
            // 
            this.value.FillWeight = 3.90261F;
            this.value.HeaderText = "Value";
            this.value.Name = "value";
            this.value.ReadOnly = true;
            this.value.Resizable = DataGridViewTriState.False;
            this.value.Width = 59;
            // 
            // btnclose
            // 
            this.btnclose.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnclose.Location = new Point(230, 543);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new Size(116, 38);
            this.btnclose.TabIndex = 1;
            this.btnclose.Text = "Close";
            this.btnclose.UseVisualStyleBackColor = true;
            this.btnclose.Click += new EventHandler(this.OnClose);
            // 
            // label1
            // 
            this.label1.BackColor = SystemColors.Info;
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(91, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(420, 46);
            this.label1.TabIndex = 2;
            this.label1.Text = "The following settings are not supported by the current TELVOLIX-200 firmware version and were therefore not written.";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lb
            // 
            this.lb.AutoSize = true;
            this.lb.Location = new Point(23, 54);
            this.lb.Name = "lb";
            this.lb.Size = new Size(179, 13);
            this.lb.TabIndex = 3;
            this.lb.Text = "Firmware Version from Settings File : ";
            // 
            // lbpc
            // 
            this.lbpc.AutoSize = true;
            this.lbpc.Location = new Point(23, 70);
            this.lbpc.Name = "lbpc";
            this.lbpc.Size = new Size(196, 13);
            this.lbpc.TabIndex = 4;
            this.lbpc.Text = "PC Software Version from Settings File : ";
            // 
            // lbfirmwareVer
            // 
            this.lbfirmwareVer.AutoSize = true;
            this.lbfirmwareVer.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbfirmwareVer.Location = new Point(259, 54);
            this.lbfirmwareVer.Name = "lbfirmwareVer";
            this.lbfirmwareVer.Size = new Size(0, 13);
            this.lbfirmwareVer.TabIndex = 5;
            // 
            // lbpcver
            // 
            this.lbpcver.AutoSize = true;
            this.lbpcver.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lbpcver.Location = new Point(259, 70);
            this.lbpcver.Name = "lbpcver";
            this.lbpcver.Size = new Size(0, 13);
            this.lbpcver.TabIndex = 6;
            // 
            // FormLoadParamError
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(607, 599);
            this.Controls.Add(this.lbpcver);
            this.Controls.Add(this.lbfirmwareVer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnclose);
            this.Controls.Add(this.dgvParamaterError);
            this.Controls.Add(this.lb);
            this.Controls.Add(this.lbpc);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLoadParamError";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Shown += new EventHandler(this.Form_Shown);
            ((ISupportInitialize)(this.dgvParamaterError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
