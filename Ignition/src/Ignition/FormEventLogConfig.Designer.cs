namespace Ignition
{
    partial class FormEventLogConfig
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEventLogConfig));
            this.groupBoxEventlogConfig = new System.Windows.Forms.GroupBox();
            this.buttonClose = new System.Windows.Forms.Button();
            this.cbeventcount = new System.Windows.Forms.CheckBox();
            this.cb0 = new System.Windows.Forms.CheckBox();
            this.cb1 = new System.Windows.Forms.CheckBox();
            this.cb2 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // groupBoxEventlogConfig
            // 
            this.groupBoxEventlogConfig.Enabled = false;
            this.groupBoxEventlogConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxEventlogConfig.Location = new System.Drawing.Point(17, 98);
            this.groupBoxEventlogConfig.Name = "groupBoxEventlogConfig";
            this.groupBoxEventlogConfig.Size = new System.Drawing.Size(587, 402);
            this.groupBoxEventlogConfig.TabIndex = 2;
            this.groupBoxEventlogConfig.TabStop = false;
            this.groupBoxEventlogConfig.Text = "Event Log Configuration ";
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClose.Location = new System.Drawing.Point(255, 513);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 28);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // cbeventcount
            // 
            this.cbeventcount.AutoSize = true;
            this.cbeventcount.BackColor = System.Drawing.SystemColors.Control;
            this.cbeventcount.Enabled = false;
            this.cbeventcount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbeventcount.ForeColor = System.Drawing.Color.DarkBlue;
            this.cbeventcount.Location = new System.Drawing.Point(266, 29);
            this.cbeventcount.Name = "cbeventcount";
            this.cbeventcount.Size = new System.Drawing.Size(250, 17);
            this.cbeventcount.TabIndex = 9;
            this.cbeventcount.Text = "Count frequent events of the same type";
            this.cbeventcount.UseVisualStyleBackColor = false;
            this.cbeventcount.Click += new System.EventHandler(this.cbEventCountFlagClicked);
            // 
            // cb0
            // 
            this.cb0.AutoSize = true;
            this.cb0.BackColor = System.Drawing.SystemColors.Control;
            this.cb0.Enabled = false;
            this.cb0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb0.Location = new System.Drawing.Point(23, 12);
            this.cb0.Name = "cb0";
            this.cb0.Size = new System.Drawing.Size(132, 17);
            this.cb0.TabIndex = 10;
            this.cb0.Text = "Information Events";
            this.cb0.UseVisualStyleBackColor = false;
            this.cb0.CheckedChanged += new System.EventHandler(this.cb_chnged);
            this.cb0.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cb_MouseClick);
            // 
            // cb1
            // 
            this.cb1.AutoSize = true;
            this.cb1.BackColor = System.Drawing.SystemColors.Control;
            this.cb1.Enabled = false;
            this.cb1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb1.Location = new System.Drawing.Point(23, 41);
            this.cb1.Name = "cb1";
            this.cb1.Size = new System.Drawing.Size(116, 17);
            this.cb1.TabIndex = 11;
            this.cb1.Text = "Warning Events";
            this.cb1.UseVisualStyleBackColor = false;
            this.cb1.CheckedChanged += new System.EventHandler(this.cb_chnged);
            this.cb1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cb1_MouseClick);
            // 
            // cb2
            // 
            this.cb2.AutoSize = true;
            this.cb2.BackColor = System.Drawing.SystemColors.Control;
            this.cb2.Enabled = false;
            this.cb2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb2.Location = new System.Drawing.Point(23, 70);
            this.cb2.Name = "cb2";
            this.cb2.Size = new System.Drawing.Size(96, 17);
            this.cb2.TabIndex = 12;
            this.cb2.Text = "Error Events";
            this.cb2.UseVisualStyleBackColor = false;
            this.cb2.CheckedChanged += new System.EventHandler(this.cb_chnged);
            this.cb2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cb2_MouseClick);
            // 
            // FormEventLogConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 553);
            this.Controls.Add(this.cb2);
            this.Controls.Add(this.cb1);
            this.Controls.Add(this.cb0);
            this.Controls.Add(this.cbeventcount);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.groupBoxEventlogConfig);
            this.ForeColor = System.Drawing.Color.DarkBlue;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEventLogConfig";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Events & Parameters to Log";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEventLogConfig_FormClosing);
            this.Shown += new System.EventHandler(this.FormEventLogConfig_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxEventlogConfig;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.CheckBox cbeventcount;
        private System.Windows.Forms.CheckBox cb0;
        private System.Windows.Forms.CheckBox cb1;
        private System.Windows.Forms.CheckBox cb2;
    }
}
