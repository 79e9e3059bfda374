namespace Ignition
{
	partial class FormIndividualDwellTime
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormIndividualDwellTime));
			this.toolTipFromCode = new System.Windows.Forms.ToolTip(this.components);
			this.btnExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// toolTipFromCode
			// 
			this.toolTipFromCode.BackColor = System.Drawing.Color.Yellow;
			this.toolTipFromCode.ForeColor = System.Drawing.Color.Black;
			this.toolTipFromCode.OwnerDraw = true;
			this.toolTipFromCode.Draw += new System.Windows.Forms.DrawToolTipEventHandler(this.toolTipFromCode_Draw);
			// 
			// btnExit
			// 
			this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnExit.Location = new System.Drawing.Point(233, 256);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(56, 33);
			this.btnExit.TabIndex = 0;
			this.btnExit.Text = "Exit";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.OnExit);
			// 
			// FormIndividualDwellTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(314, 306);
			this.Controls.Add(this.btnExit);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormIndividualDwellTime";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Set Individual Dwell Times";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormIndividualDwellTime_FormClosing);
			this.Shown += new System.EventHandler(this.FormIndividualDwellTime_Shown);
			this.Resize += new System.EventHandler(this.OnResize);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolTip toolTipFromCode;
		private System.Windows.Forms.Button btnExit;
	}
}
