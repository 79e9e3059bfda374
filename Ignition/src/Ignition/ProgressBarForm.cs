/*
 * A fixed dialog driven by a 200 ms timer: InitSettings sizes the bar to the configuration
 * registers to write and starts the timer, which must happen before the form is shown or it never
 * closes itself. Each tick then moves the bar by how many registers are no longer pending, and the
 * first tick that finds both transfer flags false fills the bar and closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Shown modally by MainForm.DataLoadProgress while a configuration is read from or written
    /// to the device. It follows the configuration registers still to be confirmed
    /// (UpdatedItems.ConfigurationToWriteDict) and closes itself once CommPort has cleared both
    /// ReadingConfiguration and WritingConfiguration; MainForm then disposes it.
    /// </summary>
    public class ProgressBarForm : Form
    {
        private MainForm _parentForm;

        private Label labelProgress;
        private ProgressBar progressBarLoad;
        private Timer timerProgress;

        public ProgressBarForm()
        {
            InitializeComponent();
        }

        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
            // Math.Max keeps Maximum at 1 or more, so an empty write list still gives a bar that
            // the closing tick can fill.
            progressBarLoad.Maximum = Math.Max(1, UpdatedItems.ConfigurationToWrite.Count);
            progressBarLoad.Value = 0;
            timerProgress.Start();
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            if (!UpdatedItems.ReadingConfiguration && !UpdatedItems.WritingConfiguration)
            {
                timerProgress.Stop();
                progressBarLoad.Value = progressBarLoad.Maximum;
                Close();
                return;
            }
            if (UpdatedItems.WritingConfiguration)
            {
                // Confirmed registers leave the dictionary, so 40 to write with 15 pending shows
                // 25; the clamp keeps Value in 0..Maximum, outside which ProgressBar throws.
                // During a read the bar does not move.
                int done = UpdatedItems.ConfigurationToWrite.Count - UpdatedItems.ConfigurationToWriteDict.Count;
                progressBarLoad.Value = Math.Max(0, Math.Min(progressBarLoad.Maximum, done));
            }
        }

        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
            // Stops ticks from reaching a closed form.
            timerProgress.Stop();
        }

        private void InitializeComponent()
        {
            this.labelProgress = new Label();
            this.progressBarLoad = new ProgressBar();
            this.timerProgress = new Timer();
            this.SuspendLayout();
            // 
            // labelProgress
            // 
            this.labelProgress.Location = new Point(12, 12);
            this.labelProgress.Name = "labelProgress";
            this.labelProgress.Size = new Size(300, 20);
            this.labelProgress.Text = "Loading configuration, please wait...";
            // 
            // progressBarLoad
            // 
            this.progressBarLoad.Location = new Point(12, 38);
            this.progressBarLoad.Name = "progressBarLoad";
            this.progressBarLoad.Size = new Size(300, 23);
            // 
            // timerProgress
            // 
            this.timerProgress.Interval = 200;
            this.timerProgress.Tick += new EventHandler(this.timerProgress_Tick);
            // 
            // ProgressBarForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 74);
            this.ControlBox = false;
            this.Controls.Add(this.labelProgress);
            this.Controls.Add(this.progressBarLoad);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressBarForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Loading Configuration";
            this.FormClosing += new FormClosingEventHandler(this.Form_Closing);
            this.ResumeLayout(false);
        }
    }
}
