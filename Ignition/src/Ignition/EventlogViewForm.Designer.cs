namespace Ignition
{
    partial class EventlogViewForm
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventlogViewForm));
            this.btClose = new System.Windows.Forms.Button();
            this.lbDeviceName = new System.Windows.Forms.Label();
            this.dgLogView = new System.Windows.Forms.DataGridView();
            this.btn_save = new System.Windows.Forms.Button();
            this.lbFirmwareVer = new System.Windows.Forms.Label();
            this.lbDevname = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgLogView)).BeginInit();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btClose.Location = new System.Drawing.Point(539, 613);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(121, 35);
            this.btClose.TabIndex = 2;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.onClose);
            // 
            // lbDeviceName
            // 
            this.lbDeviceName.AutoSize = true;
            this.lbDeviceName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lbDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDeviceName.Location = new System.Drawing.Point(373, 8);
            this.lbDeviceName.Name = "lbDeviceName";
            this.lbDeviceName.Size = new System.Drawing.Size(57, 20);
            this.lbDeviceName.TabIndex = 1;
            this.lbDeviceName.Text = "label1";
            // 
            // dgLogView
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightSteelBlue;
            this.dgLogView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgLogView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgLogView.Location = new System.Drawing.Point(11, 37);
            this.dgLogView.Name = "dgLogView";
            this.dgLogView.Size = new System.Drawing.Size(1097, 570);
            this.dgLogView.TabIndex = 0;
            // 
            // btn_save
            // 
            this.btn_save.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_save.Location = new System.Drawing.Point(354, 613);
            this.btn_save.Name = "btn_save";
            this.btn_save.Size = new System.Drawing.Size(147, 35);
            this.btn_save.TabIndex = 3;
            this.btn_save.Text = "Save Log Data";
            this.btn_save.UseVisualStyleBackColor = true;
            this.btn_save.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // lbFirmwareVer
            // 
            this.lbFirmwareVer.AutoSize = true;
            this.lbFirmwareVer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lbFirmwareVer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFirmwareVer.Location = new System.Drawing.Point(656, 9);
            this.lbFirmwareVer.Name = "lbFirmwareVer";
            this.lbFirmwareVer.Size = new System.Drawing.Size(137, 20);
            this.lbFirmwareVer.TabIndex = 4;
            this.lbFirmwareVer.Text = "Serial Number : ";
            // 
            // lbDevname
            // 
            this.lbDevname.AutoSize = true;
            this.lbDevname.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lbDevname.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDevname.Location = new System.Drawing.Point(12, 9);
            this.lbDevname.Name = "lbDevname";
            this.lbDevname.Size = new System.Drawing.Size(124, 20);
            this.lbDevname.TabIndex = 5;
            this.lbDevname.Text = "Device Name :";
            // 
            // EventlogViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1120, 653);
            this.Controls.Add(this.lbDevname);
            this.Controls.Add(this.lbFirmwareVer);
            this.Controls.Add(this.btn_save);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.lbDeviceName);
            this.Controls.Add(this.dgLogView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EventlogViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "EventlogViewForm";
            ((System.ComponentModel.ISupportInitialize)(this.dgLogView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Label lbDeviceName;
        private System.Windows.Forms.DataGridView dgLogView;
        private System.Windows.Forms.Button btn_save;
        private System.Windows.Forms.Label lbFirmwareVer;
        private System.Windows.Forms.Label lbDevname;
    }
}
