/*
 * Rescales the main window's controls from a recorded layout, watches the screen resolution,
 * switches the grid captions between English and German, and keeps the firmware parameter grid in
 * step with the port's parameter map and request list. updateControlsdata and updatemenudata write
 * each control's name, position, size and font size into its Tag. DoGUIResize stores the window
 * size those values are scaled against. rResize multiplies the recorded values, so repeated
 * resizes do not compound. rResize and the Resolution polling loop share m_OkayToRunResThr:
 * rResize resets it while it works, and the loop waits on it between polls. The firmware grid is
 * filled from the Firmware_Param table and, after edits, turned back into the port's paradic and
 * UpdatedItems.RequestedItems under UpdatedItems.LockerTabPage.
 */
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics.Eventing;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using log4net;
using log4net.Repository.Hierarchy;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using USBClassLibrary;



namespace Ignition
{
    public partial class MainForm : Form
    {
        // Reference size for rResize (rW, rH) and the smallest size the window may take (fW, fH)
        private double rW, rH;
        private int fW, fH;
        /// <summary>
        /// Last primary-screen size seen by Resolution; a poll that finds a different size copies
        /// it here, so each change is acted on once.
        /// </summary>
        private Rectangle resolution;
        // Holds the resolution monitor thread while rResize runs
        private ManualResetEvent m_OkayToRunResThr;
        /// <summary>
        /// Gate for rescaling: while false, MainForm_Resize returns at once and the Deutsch handler
        /// skips rResize.
        /// </summary>
        private bool bresize = false;
        /// <summary>
        /// Set by a right-button release in TabPageMouseUp and cleared by the next mouse press, so
        /// one click toggles the context menu only once.
        /// </summary>
        private bool HandlingRightClick = false;
        /// <summary>
        /// 0-based index of the last Firmware_Param row whose Selected column is true, set while
        /// UpdateParameterDataGridView fills the grid; with no selected row it keeps its earlier
        /// value.
        /// </summary>
        private int maxRowno;
        /// <summary>
        /// Progress dialog shown by DataLoadProgress; set back to null once it has been closed.
        /// </summary>
        private ProgressBarForm formProgressBar;


        #region Resize Event of the Ignition Software
        /// <summary>
        /// Resize event of the main Ignition Window.
        /// The Window Resize Event, Triggers the Every Control Resize Event, To visualize the Maintainance screen according to the Main Window size.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="hasTabs"></param>
        private void rResize(Control t, bool hasTabs )
        {
             // The resolution monitor thread blocks on this event, so it stays paused while
             // controls are being rescaled. It is set again when the method ends, however it ends.
             m_OkayToRunResThr.Reset();
             try
             {
             string[] values = null;
             double scalingH = 0, scalingV = 0;
             Rectangle Size1 = Screen.FromControl(this).Bounds;
             int height = this.Height;
             int widtth = this.Width;
             int new_h = ClientRectangle.Height;
             int new_w = ClientRectangle.Width;
             Log.Info("Orig W : " + fW.ToString() + ",Orig h : " + fH.ToString() + ",h : " + new_h.ToString() + ",w : " + new_w.ToString());
             // No rescale when the client area is within 20 pixels of fW x fH on both axes.
             // Example: fW = 1280, fH = 768 and a 1270 x 740 client area give differences of 10
             // and 28, so the method goes on because 28 > 20.
             if ((Math.Abs(new_w - fW) <= 20) && (Math.Abs(new_h - fH) <= 20))
                 return;

             // If either dimension fell below the size DoGUIResize recorded, both are put back to
             // it: a 1100 x 800 window with fW x fH = 1280 x 768 becomes 1280 x 768. Because rW
             // and rH are set together with fW and fH, this also keeps the form at least as large
             // as the reference used for the factors below.
             if (widtth < fW || height < fH)
                 {
                 this.Width = fW;
                 this.Height = fH;
            }
                 MenuStrip ms = menuStripMain;
             // Scroll bars on the two grids are removed while bounds change and set back to Both
             // near the end of the try; an exception thrown in between skips that restore.
             dataGridViewEventRecord.ScrollBars = ScrollBars.None;
             dgFirmware1.ScrollBars = ScrollBars.None;

             foreach (Control ctrl in t.Controls)
             {
                 // t is the form in both callers. With the snap-back above, the window is at least
                 // the reference size, so each factor is the current size over the reference.
                 // Example: rW = 1280 and a 1600-wide window give scalingH = 1.25. The pair does
                 // not change between iterations, and the menu and status loops below reuse it.
                 scalingH = t.Width > rW ? t.Width / rW : rW / t.Width;
                 scalingV = t.Height > rH ? t.Height / rH : rH / t.Height;

                 // Tags come from updateControlsdata as Name/Left/Top/Width/Height/FontSize. A
                 // control without a Tag is left as it is, and its children are not visited
                 // either, even for a TabControl.
                 if (ctrl.Tag != null)
                 {
                     values = ctrl.Tag.ToString().Split('/');
                     ctrl.AutoSize = false;
                     // The name check skips a Tag that does not belong to this control. Example:
                     // Tag "btnRead/100/50/80/30/9" with both factors 1.25 gives Width 100, Height
                     // 37 (37.5 truncated), Left 125, Top 62 and an 11.25-point font. A Tag with
                     // fewer than six parts or a non-numeric part throws, and MainForm_Resize logs
                     // it.
                     if (ctrl.Name == values[0].ToString())
                     {
                         ctrl.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                         ctrl.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                         ctrl.Left = (int)(Convert.ToInt32(values[1]) * scalingH);
                         ctrl.Top = (int)(Convert.ToInt32(values[2]) * scalingV);
                         // Font size follows the vertical factor only. Top-level controls get the
                         // regular style, while the tab contents below are set to bold.
                         ctrl.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV));
                     }


                     // With hasTabs, each TabControl's pages are walked three levels down (page
                     // children, their children, and theirs), the same depth updateControlsdata
                     // tags. The tab pages themselves are not resized.
                     if (hasTabs)
                     {
                         // The exact type check does not match a class derived from TabControl, so
                         // its contents are left unscaled.
                         if (ctrl.GetType() == typeof(TabControl))
                         {
                             foreach (Control tc in ctrl.Controls)
                             {

                                 foreach (Control ta in tc.Controls)
                                 {
                                     // A control added after updateControlsdata set the Tags (a
                                     // grid's editing control) has none and is skipped.
                                     if (ta.Tag != null && !string.IsNullOrEmpty(ta.Tag.ToString()))
                                     {
                                         values = ta.Tag.ToString().Split('/');
                                         ta.AutoSize = false;
                                         if (ta.Name == values[0].ToString())
                                         {
                                             ta.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                                             ta.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                                             ta.Left = (int)(Convert.ToInt32(values[1]) * scalingH);
                                             ta.Top = (int)(Convert.ToInt32(values[2]) * scalingV);
                                             ta.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV), FontStyle.Bold);
                                         }
                                     // Children are visited only when their parent had a non-empty
                                     // Tag, which holds for every level updateControlsdata
                                     // descends.
                                     foreach (Control tchd in ta.Controls)
                                     {
                                         if (tchd.Tag != null && !string.IsNullOrEmpty(tchd.Tag.ToString()))
                                         {
                                             values = tchd.Tag.ToString().Split('/');
                                             tchd.AutoSize = false;
                                             if (tchd.Name == values[0].ToString())
                                             {
                                                 tchd.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                                                 tchd.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                                                 tchd.Left = (int)(Convert.ToInt32(values[1]) * scalingH);
                                                 tchd.Top = (int)(Convert.ToInt32(values[2]) * scalingV);
                                                 tchd.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV), FontStyle.Bold);
                                             }
                                             foreach (Control tchde in tchd.Controls)
                                             {
                                                 if (tchde.Tag != null && !string.IsNullOrEmpty(tchde.Tag.ToString()))
                                                 {
                                                     values = tchde.Tag.ToString().Split('/');
                                                     tchde.AutoSize = false;
                                                     if (tchde.Name == values[0].ToString())
                                                     {
                                                         tchde.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                                                         tchde.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                                                         tchde.Left = (int)(Convert.ToInt32(values[1]) * scalingH);
                                                         tchde.Top = (int)(Convert.ToInt32(values[2]) * scalingV);
                                                         tchde.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV), FontStyle.Bold);
                                                     }
                                                 }
                                             }

                                         }
                                     }
                                     }

                                 }
                             }
                         }
                     }
                 }
             }

             StatusStrip status = statusStrip1;
             // Menu and status items get only size and font. Fields 1 and 2 of their Tags hold
             // margins, not a position, so no Left or Top is set.
             foreach (ToolStripItem tsmi in ms.Items)
             {
                 if (tsmi.Tag != null)
                 {
                     values = tsmi.Tag.ToString().Split('/');
                     tsmi.AutoSize = true;
                     values = tsmi.Tag.ToString().Split('/');
                     if (tsmi.Name == values[0].ToString())
                     {
                         tsmi.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                         tsmi.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                         tsmi.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV), FontStyle.Bold);
                     }
                 }
             }
             foreach (ToolStripItem tsmi in status.Items)
             {
                 if (tsmi.Tag != null)
                 {
                     values = tsmi.Tag.ToString().Split('/');
                     tsmi.AutoSize = true;
                     values = tsmi.Tag.ToString().Split('/');
                     if (tsmi.Name == values[0].ToString())
                     {
                         tsmi.Width = (int)(Convert.ToInt32(values[3]) * scalingH);
                         tsmi.Height = (int)(Convert.ToInt32(values[4]) * scalingV);
                         tsmi.Font = new Font(this.Font.FontFamily, (float)(Convert.ToInt32(values[5]) * scalingV), FontStyle.Bold);
                     }
                 }
             }
             // The two gauges are hidden while their zoom and size change and are shown again
             // after Invalidate.
             IndicatorWidgetSpeed.Visible = false;
             IndicatorWidgetAngle.Visible = false;
            
            

             Rectangle size2 = Screen.FromControl(this).WorkingArea;
             int height1 = size2.Height;
             int widtth1 = size2.Width;
             // These factors use a fixed 1260 x 768 base instead of rW and rH. Example: a 1575 x
             // 960 window gives 1.25 on both axes, so a gauge stored as 200 x 200 becomes 250 x
             // 250.
             double scalingH1 = this.Width / 1260.0;
             double scalingV1 = this.Height / 768.0;

             Log.Info("Width : " + this.Width.ToString() + "ScaleFactor :" + getScalingFactor().ToString());
             // The zoom gets an extra offset in two cases. Below 1300 pixels wide at a scaling
             // factor of exactly 1.0, it loses 0.07 (speed) and 0.09 (angle). Above 1300 at a
             // factor over 1.0, it loses 0.1 and 0.14. A width of exactly 1300, or a narrow window
             // with a factor over 1.0, takes the plain branch. Example: base zoom 1.0 at height
             // 768, width 1260 and factor 1.0 gives 1.0 x 1.0 - 0.07 = 0.93 for the speed gauge.
             if (this.Width < 1300 && getScalingFactor() == 1.0)
             {
                 IndicatorWidgetSpeed.ZoomScale = (WidgetSpeedZoomScale * scalingV1) - (0.07);
                 IndicatorWidgetAngle.ZoomScale = (WidgetAngleZoomScale * scalingV1) - (0.09);
             }
             else if (this.Width > 1300 && getScalingFactor() > 1.0)
             { 
                 IndicatorWidgetSpeed.ZoomScale = (WidgetSpeedZoomScale * scalingV1) - (0.1);
                 IndicatorWidgetAngle.ZoomScale = (WidgetAngleZoomScale * scalingV1) - (0.14);
             }
             else
             {
                 IndicatorWidgetSpeed.ZoomScale = (WidgetSpeedZoomScale * scalingV1);
                 IndicatorWidgetAngle.ZoomScale = (WidgetAngleZoomScale * scalingV1);
             }
             IndicatorWidgetSpeed.Size = new Size((int)(WidgetSpeedSize.Width * scalingH1), (int)(WidgetSpeedSize.Height * scalingV1));
             IndicatorWidgetAngle.Size = new Size((int)(WidgetAngleSize.Width * scalingH1), (int)(WidgetAngleSize.Height * scalingV1));
             dataGridViewEventRecord.ScrollBars = ScrollBars.Both;
             dgFirmware1.ScrollBars = ScrollBars.Both;
             
             this.Invalidate();

             IndicatorWidgetSpeed.Visible = true;
             IndicatorWidgetAngle.Visible = true;
             }
             finally
             {
                 m_OkayToRunResThr.Set();
             }


            }
      
        /// <summary>
        /// Resize Trigger for resize event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (!( bresize))
            {
                return;
            }
                // A minimized window is not rescaled; restoring it changes the size again and
                // raises another Resize.
                if (this.WindowState == FormWindowState.Minimized)
                    return;
                // Layout is suspended so the many bound changes in rResize lead to one layout pass
                // at ResumeLayout. The catch lets ResumeLayout still be reached when a Tag fails
                // to parse.
                this.SuspendLayout();
                try
                {
                    rResize(this, true);
                }
                catch (Exception error)
                {
                    Log.Info(CMyError.getFileAndLineDetails() + "rResize:" + error.ToString());
                }

                this.ResumeLayout();
        }

        /// <summary>
        /// Thrad Function for Resolution Monitoring
        /// </summary>
        private void Resolution()
        {
            Rectangle res;
            string msg = "";
            do
            {
                // Polls the primary screen's full bounds once a second. Only a change from the
                // stored size acts, and the new size is stored first so the same size is not
                // handled twice.
                res = Screen.PrimaryScreen.Bounds;
                if ((res.Height != resolution.Height) || (res.Width != resolution.Width))
                {
                    resolution.Height = res.Height;
                    resolution.Width = res.Width;
                    // Below 1280 x 720 the user is told. Invoke runs the message box on the UI
                    // thread and blocks this loop until it is dismissed. Example: 1366 x 768 goes
                    // to DoGUIResize, while 1024 x 768 gets the message.
                    if ((resolution.Width < 1280) || (resolution.Height < 720))
                    {
                        msg = String.Format("Current Windows Resolution is {0} x {1} Not Optimal Resolution, Pls Choose Higher Resolution", resolution.Width, resolution.Height);
                        this.Invoke(new MethodInvoker(() => { MessageBox.Show(msg, "Screen Resolution Notification"); }));
                    }
                    else
                    {
                        // DoGUIResize moves itself to the UI thread and makes the current window
                        // size the new reference and minimum.
                        this.DoGUIResize(true);
                    }
                }

                // WaitOne returns at once while the event is set and blocks while rResize has it
                // reset, so the loop waits out a rescale in progress when it reaches this point.
                Thread.Sleep(1000);
            } while (m_OkayToRunResThr.WaitOne());
        }

        /// <summary>
        /// Display Setting Change event for Display resolution Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Unlike Resolution, this uses the working area of the screen holding the window,
            // which leaves out areas such as the taskbar. Example: a 1280 x 720 screen with a
            // 40-pixel taskbar gives a height of 680, so it takes the first branch and the
            // application does not restart.
            int Height = Screen.FromHandle(this.Handle).WorkingArea.Height;
            int Width = Screen.FromHandle(this.Handle).WorkingArea.Width;
            Log.Info("Screen Height : " + Height.ToString() +
                "Screen Width : " + Width.ToString());
            if ((Width < 1280) || (Height < 720))
            {
                string msg1 = String.Format("Current Windows Resolution is {0} x {1} Not Optimal Resolution, Pls Choose Higher Resolution", Width, Height);
            }
            else
            {
                // At or above 1280 x 720 the user is warned, then Application.Restart shuts the
                // application down and starts a new instance.
                MessageBox.Show("Ignition will be Auto Restarted to Adopt New Resolution ",
                   "Windows Resolution Change Notification!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Application.Restart();
            }
       }

        /// <summary>
        /// Location change event of the main window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Update the Resize parameters For Resize process
        /// </summary>
        private void updateControlsdata()
        {
            // Records each top-level control's current bounds and font size in its Tag as
            // Name/Left/Top/Width/Height/FontSize, the format rResize parses. This must run before
            // the first rescale, and running it again makes the current layout the new base. Font
            // sizes are truncated, so 8.25 points is stored as 8.
            foreach (Control Ctrl in Controls)
            {
                int nFontsize = 0;
                nFontsize = (int)Ctrl.Font.Size;
                Ctrl.Tag = Ctrl.Name + "/" + Ctrl.Left + "/" + Ctrl.Top + "/" + Ctrl.Width + "/" + Ctrl.Height + "/" + nFontsize;
                // AutoSize is switched off so the sizes rResize sets are kept rather than
                // recomputed from content.
                Ctrl.AutoSize = false;
                // Only an exact TabControl is descended, three levels below its pages, matching
                // the depth rResize walks. Children of other top-level containers get no Tag and
                // are not rescaled.
                if (Ctrl.GetType() == typeof(TabControl))
                {
                    foreach (Control tabPages in Ctrl.Controls)
                    {
                        foreach (Control tabControls in tabPages.Controls)
                        {
                            tabControls.AutoSize = false;
                            nFontsize = (int)tabControls.Font.Size;
                            tabControls.Tag = tabControls.Name + "/" + tabControls.Left + "/" + tabControls.Top + "/" + tabControls.Width + "/" + tabControls.Height + "/" + (int)tabControls.Font.Size;
                            foreach (Control t in tabControls.Controls)
                            {
                                t.AutoSize = false;
                                nFontsize = (int)t.Font.Size;
                                t.Tag = t.Name + "/" + t.Left + "/" + t.Top + "/" + t.Width + "/" + t.Height + "/" + (int)t.Font.Size;
                                foreach (Control c in t.Controls)
                                {
                                    nFontsize = (int)c.Font.Size;
                                    c.AutoSize = false;
                                    c.Tag = c.Name + "/" + c.Left + "/" + c.Top + "/" + c.Width + "/" + c.Height + "/" + (int)c.Font.Size;
                                }
                            }
                        }
                    }
                }
            }
            // Tool strip items are tagged separately because they are not part of any Controls
            // collection.
            updatemenudata();
        }

        /// <summary>
        /// update the menu items
        /// </summary>
        private void updatemenudata()
        {
            MenuStrip menu = MainMenuStrip;
            int i = menu.Items.Count;
            foreach (ToolStripItem c in menu.Items)
            {
                // Fields 1 and 2 hold the left and right margin rather than a position; rResize
                // reads only the name, width, height and font size of an item.
                c.Tag = c.Name + "/" + c.Margin.Left + "/" + c.Margin.Right + "/" + c.Width + "/" + c.Height + "/" + (int)c.Font.Size;
            }

            // Status bar items are tagged in the same format as menu items.
            foreach (ToolStripItem stsc in statusStrip1.Items)
            {
                stsc.Tag = stsc.Name + "/" + stsc.Margin.Left + "/" + stsc.Margin.Right + "/" + stsc.Width + "/" + stsc.Height + "/" + (int)stsc.Font.Size;
            }
        }
        /// <summary>
        /// Execute Resize Trigger events
        /// </summary>
        /// <param name="bflag"></param>
        public void DoGUIResize(bool bflag)
        {
            // When called off the UI thread, as Resolution does, Invoke reruns the method on the
            // UI thread and blocks the caller until it finishes.
            if (this.InvokeRequired)
            {
                GUIDelegate d = new GUIDelegate(DoGUIResize);
                this.Invoke(d, new object[] { bflag });
                return;
            }

            try
            {
                // The current outer size becomes the reference rResize divides by, the minimum it
                // snaps back to, and the pair its 20-pixel early return compares the client area
                // against.
                rW = this.Width;
                rH = this.Height;
                fW = this.Width;
                fH = this.Height;
            }
            catch (Exception error)
            {
                System.Windows.Forms.MessageBox.Show(CMyError.getFileAndLineDetails() + "rResize:" + error.ToString(),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        /// <summary>
        /// Progress bar enable and disable.
        /// </summary>

        public void DataLoadProgress()
        {

            // The tab control is disabled while data loads. ShowDialog blocks until the progress
            // form closes, and only then does the loop below wait for the tab-page lock.
            tabControlText.Enabled = false;
            formProgressBar = new ProgressBarForm();
            formProgressBar.InitSettings(this);
            formProgressBar.ShowDialog();

            // Polls every 100 ms until UpdatedItems.LockerTabPage is free; TryEnter returns false
            // at once while another thread holds it. The UI thread does nothing else during this
            // wait.
            do
            {
                Thread.Sleep(100);
            }
            while (!Monitor.TryEnter(UpdatedItems.LockerTabPage));
            // This runs while holding the lock, so the tabs are re-enabled only after the other
            // holder has let go. The finally releases the lock even if Close throws.
            try
            {
                formProgressBar.Close();
                formProgressBar = null;
                tabControlText.Enabled = true;
            }
            finally
            {
                Monitor.Exit(UpdatedItems.LockerTabPage);
            }
 
        }   

        /// <summary>
        /// Language select event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplyLanguage(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Add user button click event
        /// Allow user with special previlage to create new user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddUsertoolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            // The dialog is modal, so the handler returns only after it closes.
            FormAddUser formAddUser = new FormAddUser();
            formAddUser.InitSettings(this);
            formAddUser.ShowDialog();
        }

        /// <summary>
        /// Update existing user with new datas
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditUsertoolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormEditUser formEditUser = new FormEditUser();
            formEditUser.InitSettings(this);
            formEditUser.ShowDialog();
        }

        /// <summary>
        /// Selection of Language
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbLanguage_DrawItem(object sender, DrawItemEventArgs e)
        {

        }
     
        /// <summary>
        /// Right click button Tab page trigger event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
         private void TabPageMouseUp(Object sender, MouseEventArgs e)
        {
            // Only a right-button release acts, and only once per press. It shows the context menu
            // at the click point on the sender, or hides it if it is already showing. The sender
            // must be a Control for the cast.
            if (e.Button == MouseButtons.Right && HandlingRightClick == false)
            {
                HandlingRightClick = true;
                if (!RightClickMenuStrip.Visible)
                {
                    // e.Location is relative to the tab control that was clicked.
                    RightClickMenuStrip.Show((Control)sender, e.Location);
                }
                else
                {
                    RightClickMenuStrip.Hide();
                }
            }
            base.OnMouseDown(e);
        }
         /// <summary>
         /// Function for Mouse down
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
        private void TabPageMouseDown(Object sender, MouseEventArgs e)
        {
            // A press clears the flag so the next right-button release may toggle the menu again.
            HandlingRightClick = false;
            base.OnMouseUp(e);
        }
        /// <summary>
        /// Change the Language of software
        /// </summary>
        /// <param name="lang"></param>
        private void ChangeLanguage(string lang)
        {
            foreach (Control ctrl in Controls)
            {
                // Applies MainForm's resources for the given culture to each top-level control,
                // using the control's name as the resource key prefix. An unknown culture name
                // throws from the CultureInfo constructor.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
                resources.ApplyResources(ctrl, ctrl.Name, new CultureInfo(lang));
                // A menu strip is recognized by the start of its ToString text, which begins with
                // the type's full name; its child controls get the same treatment.
                if (ctrl.ToString().StartsWith("System.Windows.Forms.MenuStrip"))
                {
                    foreach (Control ctrl1 in ctrl.Controls)
                    {
                        ComponentResourceManager resources1 = new ComponentResourceManager(typeof(MainForm));
                        resources1.ApplyResources(ctrl1, ctrl1.Name, new CultureInfo(lang));
                    }
                }

            }
        }

        /// <summary>
        /// Set the language as English
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEnglishToolStripClick(object sender, EventArgs e)
        {
            IniFile m_gINIFile = new IniFile(CommPort.m_gDataFolderPath + @"\Ignition.ini");
            // The choice is saved to Ignition.ini under InstallSettings/Language before the screen
            // changes.
            m_gINIFile.WriteValue("InstallSettings", "Language", "english");  
            this.SuspendLayout();
            // The check marks are set before InitDatagridReset because it reads
            // deutschToolStripMenuItem.Checked to pick the row captions; in the other order the
            // old language would be used.
            englishToolStripMenuItem.Checked = true;
            deutschToolStripMenuItem.Checked = false;
            InitDatagridReset();
            // Header captions are matched by column index; column 2 of dgFirmware1 keeps its
            // caption.
            foreach (DataGridViewColumn col in dgvMaintenance.Columns)
            {
                if (col.Index == 0)
                {
                    col.HeaderText = "RecordID";
                }

                if (col.Index == 1)
                {
                    col.HeaderText = "Maintenance Type";
                }

                if (col.Index == 2)
                {
                    col.HeaderText = "Maintenance Date";
                }
            }

            foreach (DataGridViewColumn col in dgFirmware1.Columns)
            {
                if (col.Index == 0)
                {
                    col.HeaderText = "RegisterID";
                }

                if (col.Index == 1)
                {
                    col.HeaderText = "FunctionCode";
                }

                if (col.Index == 3)
                {
                    col.HeaderText = "Value";
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Set the Language as Deutsch
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void deutschToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IniFile m_gINIFile = new IniFile(CommPort.m_gDataFolderPath + @"\Ignition.ini");
            m_gINIFile.WriteValue("InstallSettings", "Language", "deutsch");          
            englishToolStripMenuItem.Checked = false;
            deutschToolStripMenuItem.Checked = true;
            // As in the English handler, the check marks are set first so InitDatagridReset builds
            // German captions.
            InitDatagridReset();

            foreach (DataGridViewColumn col in dgvMaintenance.Columns)
            {
                if (col.Index == 0)
                {
                    col.HeaderText = "Datensatz-ID";
                }
                if (col.Index == 1)
                {
                    col.HeaderText = "Wartungstyp";
                }

                if (col.Index == 2)
                {
                    col.HeaderText = "Wartungsdatum";
                }
            }

            foreach (DataGridViewColumn col in dgFirmware1.Columns)
            {
                if (col.Index == 0)
                {
                    col.HeaderText = "ID registrieren";
                }
                if (col.Index == 1)
                {
                    col.HeaderText = "Funktionscode";
                }
                if (col.Index == 3)
                {
                    col.HeaderText = "Wert";
                }
            }

            // After the German captions, the layout is rescaled when bresize is set. Unlike
            // MainForm_Resize, there is no SuspendLayout and no catch around this call.
            if (!( bresize))
            {
                return;
            }
            rResize(this, true);
        }

        /// <summary>
        /// Puts both curve tables and the misfiring criteria table back to their three rows, with
        /// the captions in the chosen language. The values come back with the next device read.
        /// </summary>
        private void InitDatagridReset()
        {
            // The caption language follows the menu check mark, not the value stored in the ini
            // file.
            bool deutsch = deutschToolStripMenuItem.Checked;
            foreach (DataGridView dgv in new DataGridView[] { dataGridViewCurve1, dataGridViewCurve2 })
            {
                dgv.Rows.Clear();
                // Row 0 numbers the five points and column 0 holds the captions, so neither is
                // edited; speed is row 1 and the firing angle row 2 (Settings.TableIndex).
                dgv.Rows.Add(deutsch ? "Punkt" : "Point", "1", "2", "3", "4", "5");
                dgv.Rows.Add(deutsch ? "Drehzahl" : "Speed", "", "", "", "", "");
                dgv.Rows.Add(deutsch ? "Winkel" : "Angle", "", "", "", "", "");
                dgv.Rows[0].ReadOnly = true;
            }

            // Each criterion row has four cells: the criterion number and three empty values.
            dgvMisFiringCriteria.Rows.Clear();
            // Column 0 is the criterion number the register block is taken from.
            for (int i = 1; i <= 3; i++)
            {
                dgvMisFiringCriteria.Rows.Add(i.ToString(), "", "", "");
            }
        }


        /// <summary>
        /// Firmware Page updates
        /// </summary>
        private void FirwarePageUpdate()
        {
            // The value editor's range spans both 16-bit views of a register: -32768 is the signed
            // minimum and 65535 the unsigned maximum, so a value can be entered in either form.
            dataGridViewValue.Minimum = -32768;
            dataGridViewValue.Maximum = 65535;
            dataGridViewValue.Increment = 1;
            dataGridViewValue.Selected = true;
        }

        /// <summary>
        /// set items to Datagrid view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Dg1AddnewRow(object sender, EventArgs e)
        {
            // A blank row is appended and every row header is renumbered 1-based with a trailing
            // space, so the numbers stay continuous.
            dgFirmware1.Rows.Add();
            
            foreach (DataGridViewRow row in dgFirmware1.Rows)
            {
                row.HeaderCell.Value = row.HeaderCell.Value = String.Format("{0} ", row.Index + 1); ;
            }
        } 
      
        /// <summary>
        /// DatagridView key down for item deletion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgFirware1_KeyDown(object sender, KeyEventArgs e)
        {
            // The selected count is taken once, and each pass removes the first remaining selected
            // row, so the selection shrinks by one every time. Example: with rows 2 and 5 selected
            // there are two passes, removing row 2 and then the row that was 5.
            int selectedRowCount = dgFirmware1.Rows.GetRowCount(DataGridViewElementStates.Selected);
            if (e.KeyCode == Keys.Delete)
            {
                if (selectedRowCount > 0)
                {
                    for (int i = 0; i < selectedRowCount; i++)
                    {
                        dgFirmware1.Rows.RemoveAt(dgFirmware1.SelectedRows[0].Index);
                    }
                }

                foreach (DataGridViewRow row in dgFirmware1.Rows)
                {
                    // Headers are renumbered after every Delete press so they match the rows' new
                    // positions.
                    row.HeaderCell.Value = row.HeaderCell.Value = String.Format("{0} ", row.Index + 1);
                }
            }   
        }

        /// <summary>
        /// Firmware parameter delete function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onFirmwareParamdelete(object sender, EventArgs e)
        {
            // Removes the selected rows the same way as the Delete key and renumbers the headers
            // (without the trailing space used elsewhere). It then rebuilds the port's parameter
            // map and request list from the rows that remain.
            int selectedRowCount = dgFirmware1.Rows.GetRowCount(DataGridViewElementStates.Selected);
            CommPort comport = CommPort.Instance;

            if (selectedRowCount > 0)
            {
                for (int i = 0; i < selectedRowCount; i++)
                {
                    dgFirmware1.Rows.RemoveAt(dgFirmware1.SelectedRows[0].Index);
                }
            }

            foreach (DataGridViewRow row in dgFirmware1.Rows)
            {
                row.HeaderCell.Value = row.HeaderCell.Value = String.Format("{0}", row.Index + 1);
            }

            // Request numbers start at 501: the counter is raised before each add, so the first
            // valid row gets 501, the second 502, and so on.
            int counter = 500;

            // Both collections are rebuilt from scratch, so deleted rows drop out of them.
            comport.paradic.Clear();
            UpdatedItems.RequestedItems.Clear();
            // The rebuild runs under LockerTabPage, the same lock DataLoadProgress waits for.
            lock (UpdatedItems.LockerTabPage)
            {
                foreach (DataGridViewRow row in dgFirmware1.Rows)
                {
                    ushort reg_id = 0;
                    byte funk_code = 0;
                    // A row needs both a register id and a function code. A value that does not
                    // parse, such as "70000" (beyond ushort) or "300" (beyond byte), leaves 0, and
                    // a zero skips the row.
                    if (row.Cells[0].Value != null && row.Cells[1].Value != null)
                    {
                        ushort.TryParse(row.Cells[0].Value.ToString(), out reg_id);
                        byte.TryParse(row.Cells[1].Value.ToString(), out funk_code);
                    }
                    if (reg_id > 0 && funk_code > 0)
                    {
                        // Cell 5 is the Signed flag, the position UpdateParameterDataGridView
                        // inserts it at. Convert.ToInt32 turns true into 1 and a null or false
                        // value into 0.
                        DataGridViewCheckBoxCell cbCell = (DataGridViewCheckBoxCell)this.dgFirmware1.Rows[row.Index].Cells[5];
                        int[] cbVal = new int[2];
                        int checked_value = (System.Convert.ToInt32(cbCell.Value));

                        if (Int32.TryParse(this.dgFirmware1.Rows[row.Index].Cells[0].Value.ToString().Trim(), out cbVal[0]))
                        {
                            cbVal[1] = checked_value;
                            // The key is the 1-based row number shown in the header; the value
                            // holds the register id and the signed flag.
                            comport.paradic.Add(row.Index + 1, cbVal);
                        }
                        counter = counter + 1;
                        UpdatedItems.RequestedItems.Add(new RequestedItem(funk_code, reg_id, 1, counter));
                    }
                }
            }

        }
        
        /// <summary>
        /// Update Parameter Datagridview from Firmware table from database
        /// </summary>
        private void UpdateParameterDataGridView()
        {
            string reg_id = "";
            string f_code = "";
            string p_name = "";
            bool signed = false;
            bool sel = false;
            string e_value = "";
            string step = "";
            string s_value = "";
            // The shared table is emptied first so Fill does not add to rows from an earlier load.
            ParamDataTable.Clear();

            CommPort.CheckParamDatabaseTable("Firmware_Param");
            string connectionString = CommPort.LogDatabase.GetConnection();
            CommPort comport = CommPort.Instance;
            comport.paradic.Clear();
            string queryString = "select * from Firmware_Param";
            using (SQLiteConnection conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                using (SQLiteDataAdapter da = new SQLiteDataAdapter(queryString, conn))
                {
                    da.Fill(ParamDataTable);

                    for (Int32 i = 0; i < ParamDataTable.Rows.Count; i++)
                    {
                        // A DataRow indexer returns DBNull.Value rather than null for a database
                        // NULL, so these checks pass and DBNull's ToString gives an empty string.
                        // A NULL register id therefore becomes an empty cell.
                        if (ParamDataTable.Rows[i]["Register_id"] != null)
                        {
                            reg_id = ParamDataTable.Rows[i]["Register_id"].ToString();
                        }
                        if (ParamDataTable.Rows[i]["Function_Code"] != null)
                        {
                            f_code = ParamDataTable.Rows[i]["Function_Code"].ToString();
                        }
                        if (ParamDataTable.Rows[i]["Param_Name"] != null)
                        {
                            p_name = ParamDataTable.Rows[i]["Param_Name"].ToString();
                        }
                        // Signed and Selected do test for DBNull. When NULL, they keep the
                        // previous row's value because the variables live outside the loop, and
                        // they stay false for the first row.
                        if (ParamDataTable.Rows[i]["Signed"] != DBNull.Value)
                        {
                            signed = Convert.ToBoolean(ParamDataTable.Rows[i]["Signed"]);
                        }
                        if (ParamDataTable.Rows[i]["Selected"] != DBNull.Value)
                        {
                            sel = Convert.ToBoolean(ParamDataTable.Rows[i]["Selected"]);
                        }
                        if (ParamDataTable.Rows[i]["StartValue"] != null)
                        {
                            s_value = ParamDataTable.Rows[i]["StartValue"].ToString();
                        }
                        if (ParamDataTable.Rows[i]["EndValue"] != null)
                        {
                            e_value = ParamDataTable.Rows[i]["EndValue"].ToString();
                        }
                        if (ParamDataTable.Rows[i]["Step"] != null)
                        {
                            step = ParamDataTable.Rows[i]["Step"].ToString();
                        }

                        // Cell order: register id, function code, name, empty Value (column 3),
                        // unchecked column 4, Signed, Selected, start, end and step. Inserting at
                        // i keeps the table's row order.
                        dgFirmware1.Rows.Insert(i, new object[] { reg_id, f_code, p_name, "", false, signed, sel, s_value, e_value, step });

                        // Example: with Selected true on rows 0, 2 and 3, maxRowno ends as 3.
                        if (sel == true)
                        {
                            maxRowno = i;
                        }
                    }
                }

                conn.Close();
            }

            // The parameter map is rebuilt from every grid row as in onFirmwareParamdelete, but
            // here only the register id has to parse, not the function code.
            foreach (DataGridViewRow row in dgFirmware1.Rows)
            {
                row.HeaderCell.Value = row.HeaderCell.Value = String.Format("{0} ", row.Index + 1);
                DataGridViewCheckBoxCell cbCell = (DataGridViewCheckBoxCell)this.dgFirmware1.Rows[row.Index].Cells[5];
                int[] cbVal = new int[2];
                int checked_value = (System.Convert.ToInt32(cbCell.Value));
                // A row whose cell 0 is null (the new-row placeholder) adds no register id.
                reg_id = "";
                if(dgFirmware1.Rows[row.Index].Cells[0].Value!=null)
                {
                     reg_id = dgFirmware1.Rows[row.Index].Cells[0].Value.ToString().Trim();
                }
                if (Int32.TryParse(reg_id, out cbVal[0]))
                {
                    cbVal[1] = checked_value;
                    comport.paradic.Add(row.Index + 1, cbVal);
                }
            }
            // The auto-increment interval is read from the Option/Interval key of the same
            // Ignition.ini the language handlers write to.
            IniFile m_gINIFile = new IniFile(CommPort.m_gDataFolderPath + @"\Ignition.ini");
            nAutoIncrementInterval.Value = m_gINIFile.ReadValue("Option", "Interval", Settings.Option.Interval);
        }

    }   
}
