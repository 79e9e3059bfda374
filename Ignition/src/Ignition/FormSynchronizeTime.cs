/*
 * Displays the two clock readings that MainForm hands in through UpdateDateTimes while the dialog
 * is open. The Shown and FormClosing handlers tell MainForm when to start and stop passing them
 * on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Shows the device clock next to the PC clock. Closing it with Synchronize returns
    /// DialogResult.OK, and the caller then writes the PC time to the device
    /// (MainForm.SynchronizeDeviceTime).
    /// </summary>
    public class FormSynchronizeTime : Form
    {
        private MainForm _parentForm;

        private Label labelInfo;
        private Label labelDeviceTime;
        private Label labelDeviceTimeValue;
        private Label labelPcTime;
        private Label labelPcTimeValue;
        private Button buttonSynchronize;
        private Button buttonCancel;

        public FormSynchronizeTime()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the parent told about opening and closing, so it can pass on the clock readings
        /// while this dialog is shown. The PC time is filled in at once; the device time comes with
        /// the next clock reading.
        /// </summary>
        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
            labelPcTimeValue.Text = FormatTimestamp(DateTime.Now);
        }

        /// <summary>
        /// timeStamps[0] is the device time, timeStamps[1] the PC time. An unreadable device
        /// clock is shown as placeholders.
        /// </summary>
        public void UpdateDateTimes(DateTime[] timeStamps, bool deviceTimestampValid)
        {
            if (deviceTimestampValid)
            {
                labelDeviceTimeValue.Text = FormatTimestamp(timeStamps[0]);
            }
            else
            {
                // Same placeholder text the designer puts in the label before any reading.
                labelDeviceTimeValue.Text = "xxxx-xx-xx xx:xx:xx";
            }
            labelPcTimeValue.Text = FormatTimestamp(timeStamps[1]);
        }

        private static string FormatTimestamp(DateTime timestamp)
        {
            // Uses the current culture's short date and long time patterns, joined by three
            // spaces.
            return timestamp.ToShortDateString() + "   " + timestamp.ToLongTimeString();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _parentForm.SynchronizeTimeFormOpened();
            // Clearing ActiveControl leaves neither button drawn with focus; Enter and Escape
            // still act through AcceptButton and CancelButton.
            this.ActiveControl = null;
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // Runs alike for Synchronize, Cancel, the close box and a close from MainForm, so the
            // parent hears that the dialog is gone in each case.
            _parentForm.SynchronizeTimeFormClosed();
        }

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.labelDeviceTime = new Label();
            this.labelDeviceTimeValue = new Label();
            this.labelPcTime = new Label();
            this.labelPcTimeValue = new Label();
            this.buttonSynchronize = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelInfo
            // 
            this.labelInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new Point(12, 12);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new Size(316, 32);
            this.labelInfo.Text = "Set the device clock to the PC time?";
            // 
            // labelDeviceTime
            // 
            this.labelDeviceTime.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceTime.Location = new Point(12, 52);
            this.labelDeviceTime.Name = "labelDeviceTime";
            this.labelDeviceTime.Size = new Size(100, 20);
            this.labelDeviceTime.Text = "Device time:";
            // 
            // labelDeviceTimeValue
            // 
            this.labelDeviceTimeValue.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceTimeValue.Location = new Point(118, 52);
            this.labelDeviceTimeValue.Name = "labelDeviceTimeValue";
            this.labelDeviceTimeValue.Size = new Size(210, 20);
            this.labelDeviceTimeValue.Text = "xxxx-xx-xx xx:xx:xx";
            // 
            // labelPcTime
            // 
            this.labelPcTime.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelPcTime.Location = new Point(12, 78);
            this.labelPcTime.Name = "labelPcTime";
            this.labelPcTime.Size = new Size(100, 20);
            this.labelPcTime.Text = "PC time:";
            // 
            // labelPcTimeValue
            // 
            this.labelPcTimeValue.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPcTimeValue.Location = new Point(118, 78);
            this.labelPcTimeValue.Name = "labelPcTimeValue";
            this.labelPcTimeValue.Size = new Size(210, 20);
            // 
            // buttonSynchronize
            // 
            this.buttonSynchronize.DialogResult = DialogResult.OK;
            this.buttonSynchronize.Location = new Point(118, 112);
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.Size = new Size(100, 28);
            this.buttonSynchronize.TabIndex = 0;
            this.buttonSynchronize.Text = "Synchronize";
            this.buttonSynchronize.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(228, 112);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(100, 28);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FormSynchronizeTime
            // 
            this.AcceptButton = this.buttonSynchronize;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(340, 152);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.labelDeviceTime);
            this.Controls.Add(this.labelDeviceTimeValue);
            this.Controls.Add(this.labelPcTime);
            this.Controls.Add(this.labelPcTimeValue);
            this.Controls.Add(this.buttonSynchronize);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSynchronizeTime";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // MainForm closes this dialog by its title when the device disconnects.
            this.Text = "Synchronize Device Time";
            this.FormClosing += new FormClosingEventHandler(this.Form_Closing);
            this.Shown += new EventHandler(this.Form_Shown);
            this.ResumeLayout(false);
        }
    }
}
