namespace Ignition
{
    partial class OutPutFlags
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutPutFlags));
            this.btnclose = new System.Windows.Forms.Button();
            this.groupBoxAlarmCondition = new System.Windows.Forms.GroupBox();
            this.chk_Latch = new System.Windows.Forms.CheckBox();
            this.chk3 = new System.Windows.Forms.CheckBox();
            this.chk2 = new System.Windows.Forms.CheckBox();
            this.chk1 = new System.Windows.Forms.CheckBox();
            this.chk0 = new System.Windows.Forms.CheckBox();
            this.groupBoxBinOutConfig = new System.Windows.Forms.GroupBox();
            this.comboBoxBinOutConfig = new System.Windows.Forms.ComboBox();
            this.checkBoxOutPulsesNeg = new System.Windows.Forms.CheckBox();
            this.separator = new System.Windows.Forms.Panel();
            this.groupBoxAlarmCondition.SuspendLayout();
            this.groupBoxBinOutConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnclose
            // 
            this.btnclose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnclose.Location = new System.Drawing.Point(100, 372);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new System.Drawing.Size(94, 33);
            this.btnclose.TabIndex = 4;
            this.btnclose.Text = "Close";
            this.btnclose.UseVisualStyleBackColor = true;
            this.btnclose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBoxAlarmCondition
            // 
            this.groupBoxAlarmCondition.Controls.Add(this.separator);
            this.groupBoxAlarmCondition.Controls.Add(this.chk_Latch);
            this.groupBoxAlarmCondition.Controls.Add(this.chk3);
            this.groupBoxAlarmCondition.Controls.Add(this.chk2);
            this.groupBoxAlarmCondition.Controls.Add(this.chk1);
            this.groupBoxAlarmCondition.Controls.Add(this.chk0);
            this.groupBoxAlarmCondition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxAlarmCondition.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxAlarmCondition.Location = new System.Drawing.Point(21, 142);
            this.groupBoxAlarmCondition.Name = "groupBoxAlarmCondition";
            this.groupBoxAlarmCondition.Size = new System.Drawing.Size(255, 214);
            this.groupBoxAlarmCondition.TabIndex = 1;
            this.groupBoxAlarmCondition.TabStop = false;
            this.groupBoxAlarmCondition.Text = "Alarm Conditions";
            // 
            // chk_Latch
            // 
            this.chk_Latch.BackColor = System.Drawing.SystemColors.Control;
            this.chk_Latch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk_Latch.ForeColor = System.Drawing.Color.DarkBlue;
            this.chk_Latch.Location = new System.Drawing.Point(18, 181);
            this.chk_Latch.Name = "chk_Latch";
            this.chk_Latch.Size = new System.Drawing.Size(155, 20);
            this.chk_Latch.TabIndex = 4;
            this.chk_Latch.Text = "Latch Alarm Output";
            this.chk_Latch.UseVisualStyleBackColor = false;
            this.chk_Latch.Click += new System.EventHandler(this.chk_Latch_Clicked);
            this.chk_Latch.Enter += new System.EventHandler(this.chk_Latch_Enter);
            this.chk_Latch.Leave += new System.EventHandler(this.chk_Latch_Leave);
            this.chk_Latch.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_Latch_Mousedown);
            // 
            // chk3
            // 
            this.chk3.BackColor = System.Drawing.SystemColors.Control;
            this.chk3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk3.ForeColor = System.Drawing.Color.DarkBlue;
            this.chk3.Location = new System.Drawing.Point(18, 132);
            this.chk3.Name = "chk3";
            this.chk3.Size = new System.Drawing.Size(134, 20);
            this.chk3.TabIndex = 3;
            this.chk3.Text = "Current Limitation";
            this.chk3.UseVisualStyleBackColor = false;
            this.chk3.Click += new System.EventHandler(this.chk_Clicked);
            this.chk3.Enter += new System.EventHandler(this.chk_Enter);
            this.chk3.Leave += new System.EventHandler(this.chk_Leave);
            this.chk3.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_Mousedown);
            // 
            // chk2
            // 
            this.chk2.BackColor = System.Drawing.SystemColors.Control;
            this.chk2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk2.ForeColor = System.Drawing.Color.DarkBlue;
            this.chk2.Location = new System.Drawing.Point(18, 98);
            this.chk2.Name = "chk2";
            this.chk2.Size = new System.Drawing.Size(134, 20);
            this.chk2.TabIndex = 2;
            this.chk2.Text = "Current Deviation";
            this.chk2.UseVisualStyleBackColor = false;
            this.chk2.Click += new System.EventHandler(this.chk_Clicked);
            this.chk2.Enter += new System.EventHandler(this.chk_Enter);
            this.chk2.Leave += new System.EventHandler(this.chk_Leave);
            this.chk2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_Mousedown);
            // 
            // chk1
            // 
            this.chk1.BackColor = System.Drawing.SystemColors.Control;
            this.chk1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk1.ForeColor = System.Drawing.Color.DarkBlue;
            this.chk1.Location = new System.Drawing.Point(18, 64);
            this.chk1.Name = "chk1";
            this.chk1.Size = new System.Drawing.Size(83, 20);
            this.chk1.TabIndex = 1;
            this.chk1.Text = "Misfiring";
            this.chk1.UseVisualStyleBackColor = false;
            this.chk1.Visible = false;
            this.chk1.Click += new System.EventHandler(this.chk_Clicked);
            this.chk1.Enter += new System.EventHandler(this.chk_Enter);
            this.chk1.Leave += new System.EventHandler(this.chk_Leave);
            this.chk1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_Mousedown);
            // 
            // chk0
            // 
            this.chk0.BackColor = System.Drawing.SystemColors.Control;
            this.chk0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chk0.ForeColor = System.Drawing.Color.DarkBlue;
            this.chk0.Location = new System.Drawing.Point(18, 30);
            this.chk0.Name = "chk0";
            this.chk0.Size = new System.Drawing.Size(122, 20);
            this.chk0.TabIndex = 0;
            this.chk0.Text = "Over Speed";
            this.chk0.UseVisualStyleBackColor = false;
            this.chk0.Click += new System.EventHandler(this.chk_Clicked);
            this.chk0.Enter += new System.EventHandler(this.chk_Enter);
            this.chk0.Leave += new System.EventHandler(this.chk_Leave);
            this.chk0.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chk_Mousedown);
            // 
            // groupBoxBinOutConfig
            // 
            this.groupBoxBinOutConfig.Controls.Add(this.comboBoxBinOutConfig);
            this.groupBoxBinOutConfig.Controls.Add(this.checkBoxOutPulsesNeg);
            this.groupBoxBinOutConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxBinOutConfig.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBoxBinOutConfig.Location = new System.Drawing.Point(21, 14);
            this.groupBoxBinOutConfig.Name = "groupBoxBinOutConfig";
            this.groupBoxBinOutConfig.Size = new System.Drawing.Size(255, 113);
            this.groupBoxBinOutConfig.TabIndex = 5;
            this.groupBoxBinOutConfig.TabStop = false;
            this.groupBoxBinOutConfig.Text = "Binary Output Configuration";
            // 
            // comboBoxBinOutConfig
            // 
            this.comboBoxBinOutConfig.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.comboBoxBinOutConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBinOutConfig.ForeColor = System.Drawing.SystemColors.WindowText;
            this.comboBoxBinOutConfig.FormattingEnabled = true;
            this.comboBoxBinOutConfig.Items.AddRange(new object[] {
            "Alarm (no timing signal)",
            "Timing signal at first firing point",
            "Timing signal follows trigger disc"});
            this.comboBoxBinOutConfig.Location = new System.Drawing.Point(18, 34);
            this.comboBoxBinOutConfig.Name = "comboBoxBinOutConfig";
            this.comboBoxBinOutConfig.Size = new System.Drawing.Size(221, 21);
            this.comboBoxBinOutConfig.TabIndex = 1;
            this.comboBoxBinOutConfig.SelectionChangeCommitted += new System.EventHandler(this.comboBoxBinOutConfig_SelectionChangeCommitted);
            this.comboBoxBinOutConfig.Enter += new System.EventHandler(this.comboBoxBinOutConfig_Enter);
            this.comboBoxBinOutConfig.Leave += new System.EventHandler(this.comboBoxBinOutConfig_Leave);
            // 
            // checkBoxOutPulsesNeg
            // 
            this.checkBoxOutPulsesNeg.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxOutPulsesNeg.Enabled = false;
            this.checkBoxOutPulsesNeg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxOutPulsesNeg.ForeColor = System.Drawing.Color.DarkBlue;
            this.checkBoxOutPulsesNeg.Location = new System.Drawing.Point(18, 76);
            this.checkBoxOutPulsesNeg.Name = "checkBoxOutPulsesNeg";
            this.checkBoxOutPulsesNeg.Size = new System.Drawing.Size(184, 20);
            this.checkBoxOutPulsesNeg.TabIndex = 0;
            this.checkBoxOutPulsesNeg.Text = "Output pulses negative";
            this.checkBoxOutPulsesNeg.UseVisualStyleBackColor = false;
            this.checkBoxOutPulsesNeg.Click += new System.EventHandler(this.checkBoxOutPulsesNeg_Click);
            this.checkBoxOutPulsesNeg.Enter += new System.EventHandler(this.checkBoxOutPulsesNeg_Enter);
            this.checkBoxOutPulsesNeg.Leave += new System.EventHandler(this.checkBoxOutPulsesNeg_Leave);
            this.checkBoxOutPulsesNeg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.checkBoxOutPulsesNeg_MouseDown);
            // 
            // separator
            // 
            this.separator.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.separator.Location = new System.Drawing.Point(6, 166);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(243, 1);
            this.separator.TabIndex = 5;
            // 
            // OutPutFlags
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(296, 414);
            this.Controls.Add(this.groupBoxBinOutConfig);
            this.Controls.Add(this.groupBoxAlarmCondition);
            this.Controls.Add(this.btnclose);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OutPutFlags";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Binary Output Configuration";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Shown += new System.EventHandler(this.Form_Shown);
            this.groupBoxAlarmCondition.ResumeLayout(false);
            this.groupBoxBinOutConfig.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnclose;
        private System.Windows.Forms.GroupBox groupBoxAlarmCondition;
        private System.Windows.Forms.CheckBox chk1;
        private System.Windows.Forms.CheckBox chk0;
        private System.Windows.Forms.CheckBox chk2;
        private System.Windows.Forms.CheckBox chk3;
        private System.Windows.Forms.GroupBox groupBoxBinOutConfig;
        private System.Windows.Forms.CheckBox checkBoxOutPulsesNeg;
        private System.Windows.Forms.ComboBox comboBoxBinOutConfig;
        private System.Windows.Forms.CheckBox chk_Latch;
        private System.Windows.Forms.Panel separator;
    }
}
