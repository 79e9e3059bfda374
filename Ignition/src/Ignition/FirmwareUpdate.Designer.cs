namespace Ignition
{
    partial class FirmwareUpdate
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareUpdate));
            this.btSetBit = new System.Windows.Forms.Button();
            this.btReadBits = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.lbCBUSConfig = new System.Windows.Forms.Label();
            this.rbC0High = new System.Windows.Forms.RadioButton();
            this.rbC1Low = new System.Windows.Forms.RadioButton();
            this.rbC0Low = new System.Windows.Forms.RadioButton();
            this.rbC2Low = new System.Windows.Forms.RadioButton();
            this.rbC3Low = new System.Windows.Forms.RadioButton();
            this.rbC1High = new System.Windows.Forms.RadioButton();
            this.rbC2High = new System.Windows.Forms.RadioButton();
            this.lbC3 = new System.Windows.Forms.Label();
            this.rbC3High = new System.Windows.Forms.RadioButton();
            this.lbC2 = new System.Windows.Forms.Label();
            this.lbC1 = new System.Windows.Forms.Label();
            this.lbC0 = new System.Windows.Forms.Label();
            this.grpCBus = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grpCBus.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btSetBit
            // 
            this.btSetBit.Enabled = false;
            this.btSetBit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btSetBit.Location = new System.Drawing.Point(339, 140);
            this.btSetBit.Name = "btSetBit";
            this.btSetBit.Size = new System.Drawing.Size(78, 23);
            this.btSetBit.TabIndex = 13;
            this.btSetBit.Text = "Set Bits";
            this.btSetBit.UseVisualStyleBackColor = true;
            this.btSetBit.Click += new System.EventHandler(this.OnSetBit);
            // 
            // btReadBits
            // 
            this.btReadBits.Enabled = false;
            this.btReadBits.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btReadBits.Location = new System.Drawing.Point(339, 189);
            this.btReadBits.Name = "btReadBits";
            this.btReadBits.Size = new System.Drawing.Size(78, 23);
            this.btReadBits.TabIndex = 14;
            this.btReadBits.Text = "Read Bits";
            this.btReadBits.UseVisualStyleBackColor = true;
            this.btReadBits.Click += new System.EventHandler(this.OnReadBit);
            // 
            // btClose
            // 
            this.btClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btClose.Location = new System.Drawing.Point(339, 310);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(87, 40);
            this.btClose.TabIndex = 15;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.OnClose);
            // 
            // lbCBUSConfig
            // 
            this.lbCBUSConfig.AutoSize = true;
            this.lbCBUSConfig.BackColor = System.Drawing.Color.MintCream;
            this.lbCBUSConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCBUSConfig.ForeColor = System.Drawing.SystemColors.InfoText;
            this.lbCBUSConfig.Location = new System.Drawing.Point(9, 9);
            this.lbCBUSConfig.Name = "lbCBUSConfig";
            this.lbCBUSConfig.Size = new System.Drawing.Size(163, 16);
            this.lbCBUSConfig.TabIndex = 20;
            this.lbCBUSConfig.Text = "Device Not Connected";
            // 
            // rbC0High
            // 
            this.rbC0High.Location = new System.Drawing.Point(120, 17);
            this.rbC0High.Name = "rbC0High";
            this.rbC0High.Size = new System.Drawing.Size(55, 17);
            this.rbC0High.TabIndex = 3;
            this.rbC0High.Text = "High";
            this.rbC0High.UseVisualStyleBackColor = true;
            // 
            // rbC1Low
            // 
            this.rbC1Low.AutoSize = true;
            this.rbC1Low.Location = new System.Drawing.Point(66, 14);
            this.rbC1Low.Name = "rbC1Low";
            this.rbC1Low.Size = new System.Drawing.Size(48, 17);
            this.rbC1Low.TabIndex = 5;
            this.rbC1Low.Text = "Low";
            this.rbC1Low.UseVisualStyleBackColor = true;
            // 
            // rbC0Low
            // 
            this.rbC0Low.AutoSize = true;
            this.rbC0Low.Location = new System.Drawing.Point(66, 17);
            this.rbC0Low.Name = "rbC0Low";
            this.rbC0Low.Size = new System.Drawing.Size(48, 17);
            this.rbC0Low.TabIndex = 2;
            this.rbC0Low.Text = "Low";
            this.rbC0Low.UseVisualStyleBackColor = true;
            // 
            // rbC2Low
            // 
            this.rbC2Low.AutoSize = true;
            this.rbC2Low.Location = new System.Drawing.Point(66, 13);
            this.rbC2Low.Name = "rbC2Low";
            this.rbC2Low.Size = new System.Drawing.Size(48, 17);
            this.rbC2Low.TabIndex = 8;
            this.rbC2Low.Text = "Low";
            this.rbC2Low.UseVisualStyleBackColor = true;
            // 
            // rbC3Low
            // 
            this.rbC3Low.AutoSize = true;
            this.rbC3Low.Location = new System.Drawing.Point(66, 12);
            this.rbC3Low.Name = "rbC3Low";
            this.rbC3Low.Size = new System.Drawing.Size(48, 17);
            this.rbC3Low.TabIndex = 11;
            this.rbC3Low.Text = "Low";
            this.rbC3Low.UseVisualStyleBackColor = true;
            // 
            // rbC1High
            // 
            this.rbC1High.Location = new System.Drawing.Point(120, 14);
            this.rbC1High.Name = "rbC1High";
            this.rbC1High.Size = new System.Drawing.Size(55, 20);
            this.rbC1High.TabIndex = 6;
            this.rbC1High.Text = "High";
            this.rbC1High.UseVisualStyleBackColor = true;
            // 
            // rbC2High
            // 
            this.rbC2High.Location = new System.Drawing.Point(120, 12);
            this.rbC2High.Name = "rbC2High";
            this.rbC2High.Size = new System.Drawing.Size(61, 20);
            this.rbC2High.TabIndex = 9;
            this.rbC2High.Text = "High";
            this.rbC2High.UseVisualStyleBackColor = true;
            // 
            // lbC3
            // 
            this.lbC3.AutoSize = true;
            this.lbC3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbC3.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbC3.Location = new System.Drawing.Point(6, 16);
            this.lbC3.Name = "lbC3";
            this.lbC3.Size = new System.Drawing.Size(50, 16);
            this.lbC3.TabIndex = 3;
            this.lbC3.Text = "CBus 3";
            // 
            // rbC3High
            // 
            this.rbC3High.Location = new System.Drawing.Point(120, 12);
            this.rbC3High.Name = "rbC3High";
            this.rbC3High.Size = new System.Drawing.Size(55, 20);
            this.rbC3High.TabIndex = 12;
            this.rbC3High.Text = "High";
            this.rbC3High.UseVisualStyleBackColor = true;
            // 
            // lbC2
            // 
            this.lbC2.AutoSize = true;
            this.lbC2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbC2.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbC2.Location = new System.Drawing.Point(6, 16);
            this.lbC2.Name = "lbC2";
            this.lbC2.Size = new System.Drawing.Size(50, 16);
            this.lbC2.TabIndex = 2;
            this.lbC2.Text = "CBus 2";
            // 
            // lbC1
            // 
            this.lbC1.AutoSize = true;
            this.lbC1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbC1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbC1.Location = new System.Drawing.Point(6, 15);
            this.lbC1.Name = "lbC1";
            this.lbC1.Size = new System.Drawing.Size(50, 16);
            this.lbC1.TabIndex = 1;
            this.lbC1.Text = "CBus 1";
            // 
            // lbC0
            // 
            this.lbC0.AutoSize = true;
            this.lbC0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbC0.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbC0.Location = new System.Drawing.Point(6, 18);
            this.lbC0.Name = "lbC0";
            this.lbC0.Size = new System.Drawing.Size(50, 16);
            this.lbC0.TabIndex = 0;
            this.lbC0.Text = "CBus 0";
            // 
            // grpCBus
            // 
            this.grpCBus.Controls.Add(this.groupBox4);
            this.grpCBus.Controls.Add(this.groupBox3);
            this.grpCBus.Controls.Add(this.groupBox2);
            this.grpCBus.Controls.Add(this.groupBox1);
            this.grpCBus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.grpCBus.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.grpCBus.Location = new System.Drawing.Point(34, 41);
            this.grpCBus.Name = "grpCBus";
            this.grpCBus.Size = new System.Drawing.Size(286, 245);
            this.grpCBus.TabIndex = 19;
            this.grpCBus.TabStop = false;
            this.grpCBus.Text = "CBus Bit Settings";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lbC3);
            this.groupBox4.Controls.Add(this.rbC3Low);
            this.groupBox4.Controls.Add(this.rbC3High);
            this.groupBox4.Enabled = false;
            this.groupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox4.Location = new System.Drawing.Point(24, 178);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(208, 43);
            this.groupBox4.TabIndex = 25;
            this.groupBox4.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbC2Low);
            this.groupBox3.Controls.Add(this.rbC2High);
            this.groupBox3.Controls.Add(this.lbC2);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox3.Location = new System.Drawing.Point(24, 128);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(208, 43);
            this.groupBox3.TabIndex = 24;
            this.groupBox3.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbC1Low);
            this.groupBox2.Controls.Add(this.rbC1High);
            this.groupBox2.Controls.Add(this.lbC1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox2.Location = new System.Drawing.Point(24, 79);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(208, 43);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbC0Low);
            this.groupBox1.Controls.Add(this.lbC0);
            this.groupBox1.Controls.Add(this.rbC0High);
            this.groupBox1.Enabled = false;
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.groupBox1.Location = new System.Drawing.Point(24, 29);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(208, 43);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            // 
            // FirmwareUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 381);
            this.Controls.Add(this.lbCBUSConfig);
            this.Controls.Add(this.grpCBus);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btReadBits);
            this.Controls.Add(this.btSetBit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirmwareUpdate";
            this.Text = "FirmwareUpdate";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.grpCBus.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btSetBit;
        private System.Windows.Forms.Button btReadBits;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label lbCBUSConfig;
        private System.Windows.Forms.RadioButton rbC0High;
        private System.Windows.Forms.RadioButton rbC1Low;
        private System.Windows.Forms.RadioButton rbC0Low;
        private System.Windows.Forms.RadioButton rbC2Low;
        private System.Windows.Forms.RadioButton rbC3Low;
        private System.Windows.Forms.RadioButton rbC1High;
        private System.Windows.Forms.RadioButton rbC2High;
        private System.Windows.Forms.Label lbC3;
        private System.Windows.Forms.RadioButton rbC3High;
        private System.Windows.Forms.Label lbC2;
        private System.Windows.Forms.Label lbC1;
        private System.Windows.Forms.Label lbC0;
        private System.Windows.Forms.GroupBox grpCBus;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
