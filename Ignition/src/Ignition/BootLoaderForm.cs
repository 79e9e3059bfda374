/*
 * Connects to a USB serial adapter, switches it into the device's bootloader and drives a firmware
 * update. FTDIOpen picks the adapter whose COM name matches the saved or chosen port.
 * setbootloaderMode then drives CBUS pins low before the CBootLoader is handed this form. Response
 * callbacks chain erase, program and verify while EraseProgVer is set, and a CRC check ends the
 * chain. InitBootLoaderUpdateForm must run before the form is used, and closing restores the pins
 * and asks the parent form to reopen its port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Resources;
using System.IO;
using log4net;
using FTD2XX_NET;




namespace Ignition
{
    /// <summary>
    /// Holds one FTDI handle and one CBootLoader for the form's lifetime. All status output goes to
    /// txtStatus, and the buttons are enabled or disabled to follow the connection state.
    /// </summary>
    public class BootLoaderForm : Form
    {
        /// <summary>
        /// Set by InitBootLoaderUpdateForm and used only on close to call OpenPortDefault; if it is
        /// still null, the resulting exception is caught and shown in a message box.
        /// </summary>
        MainForm _parentForm;
        /// <summary>
        /// Static, and written only by FTDIOpen with the trimmed COM name of the adapter that
        /// matched.
        /// </summary>
        private static string _portname = "";
        /// <summary>
        /// FTDIOpen replaces this with a new instance on every call, after closing any previous
        /// handle that is still open.
        /// </summary>
        public FTD2XX_NET.FTDI myFtdiDevice;

        /// <summary>
        /// Created in the constructor with both response events subscribed, and bound to the port
        /// through PortConnected only after the CBUS pins are set.
        /// </summary>
        CBootLoader mBootLoader;

        //NOTE : This Variable used for Erase Program Verify switch statement
        protected bool EraseProgVer = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox txtStatus;
        private System.Windows.Forms.Button btExit;
        private System.Windows.Forms.Button btUpdate;
        private System.Windows.Forms.Button btHexFile;
        private System.Windows.Forms.Button btReconnect;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ProgressBar pbProgress;
        private System.Windows.Forms.GroupBox grpPorts;
        private System.Windows.Forms.Button btsearch;
        private System.Windows.Forms.ListBox PortsList;
        private System.Windows.Forms.OpenFileDialog openFileDg;

        /// <summary>
        /// Timestamp taken at init and at each reconnect, then prefixed to every later message, so
        /// messages show the time of the last connect attempt rather than their own.
        /// </summary>
        string time = "";

        /// <summary>
        /// Delegate types matching the two handlers, so BeginInvoke can re-queue a callback onto
        /// the UI thread.
        /// </summary>
        internal delegate void NoResponseDelegate(byte cmd);
        internal delegate void ResponseDelegate(byte cmd, System.IntPtr RxDataPtrAdrs);

        /// <summary>
        /// Initialize the Bootloader Form Elements
        /// </summary>
        public BootLoaderForm()
        {           
            // Must run first, because the constructor's later steps and every handler use the
            // controls it creates.
            InitializeComponent();

            mBootLoader = new CBootLoader();
            mBootLoader.OnReceiveResponse += new CBootLoader.EventHandlerParam(ReceiveResponse);
            mBootLoader.OnReceiveNoResponse += new CBootLoader.EventHandlerNoResponse(ReceiveNoResponse);
            
        }
       
        /// <summary>
        /// Handle the Command for Respose
        /// </summary>
        private void ReceiveResponse(byte cmd, System.IntPtr RxDataPtrAdrs)
        {
            // Callbacks may arrive on a non-UI thread; BeginInvoke queues the same call on the UI
            // thread and returns, and the queued run finds InvokeRequired false and falls through.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ResponseDelegate(ReceiveResponse), new object[] { cmd, RxDataPtrAdrs });
                return;
            }
            // Reads a null-terminated string from the pointer, which is only touched once the
            // handler is running on the UI thread.
            string RxData = Marshal.PtrToStringAuto(RxDataPtrAdrs);
            
            // The first two characters, cast to sbyte, are shown as the version numbers;
            // characters with values 1 and 4 print as "1.4".
            sbyte Prefix = (sbyte)RxData[0];
            
            sbyte Suffix = (sbyte)RxData[1];
                
            // Each handled response starts the next step only while EraseProgVer is true: an erase
            // response sends program, a program response sends verify, and a verify response
            // clears the flag.
            switch (cmd)
            {
                case (byte)eCommands.GetHardwareVersion:
                    // The status box is reset with the connected message only if the adapter
                    // handle is still open; the version text is appended either way.
                    if (myFtdiDevice.IsOpen)
                    {
                        txtStatus.Clear();
                        txtStatus.ForeColor = System.Drawing.Color.DarkKhaki;
                        txtStatus.Text = time + " Device Connected Succeessfuly in BootLoaderMode...";
                    }
                    string msg = string.Format(" Bootloader Firmware Version : {0}.{1} ", Prefix, Suffix);
                    txtStatus.Text += time + msg;
                    break;
                case (byte)eCommands.Erasecommand:
                    if (EraseProgVer)
                    {
                        // Continues the update chain begun in OnUpdate.
                        mBootLoader.SendCommand((byte)eCommands.Programmcommand, 3, 500);
                    }
                break;
                case (byte)eCommands.Programmcommand:

                    // Appended with no line break, directly after the earlier status text.
                    txtStatus.Text += time + "Programming completed";

                    if (EraseProgVer)//for verify
                    {
                        mBootLoader.SendCommand((byte)eCommands.Verifycommand, 3, 5000);
                    }
                break;
                case (byte)eCommands.Verifycommand:
                    ushort FlashCRC;

                    // Little-endian: the first character is the low byte and the second the high
                    // byte, so characters 0x34 and 0x12 give 0x1234.
                    FlashCRC = Convert.ToUInt16(((RxData[1] << 8) & 0xff00) | (RxData[0] & 0xff));

                    string verifyMessage = "";
                    // Success only if the device's value equals the one returned by
                    // mBootLoader.CalculateFlashCRC.
                    if (FlashCRC == mBootLoader.CalculateFlashCRC())
                    {
                       verifyMessage = " Verification successfull";
                    }
                    else
                    {
                         verifyMessage = " Verification failed";
                    }
                    

                    txtStatus.Text += time + verifyMessage;

                    // Ends the chain, so a later erase response does not start programming unless
                    // OnUpdate sets the flag again.
                    EraseProgVer = false;

                break;
            }

          
        }
        /// <summary>
        /// Handle the NO Respose from MicroController
        /// </summary>
        private void ReceiveNoResponse(byte cmd)
        {
            // Same UI-thread marshalling as in ReceiveResponse.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new NoResponseDelegate(ReceiveNoResponse), new object[] { cmd });               
                return;
            }
            // Clears the chain flag, so a late response after a timeout cannot continue erase,
            // program or verify.
            EraseProgVer = false;
            
            txtStatus.ForeColor = System.Drawing.Color.Red;
            // Replaces all earlier status text instead of appending to it.
            txtStatus.Text = time + " No Respose from device ,Operation failed...";

        }
        /// <summary>
        /// Init Bootloader Form
        /// </summary>
        /// <param name="aParentForm"> to Handle the Exit Closing OF Boot loader Form Event</param>
        public void InitBootLoaderUpdateForm(MainForm aParentForm)
        {

            _parentForm = aParentForm;
            string portname = "";
           
            FormResizer frmResizer = new FormResizer();
            
            frmResizer.ResizeForm(this, 720,1280,false);

            txtStatus.Clear();
            txtStatus.Refresh();
             // Captured once here; later messages reuse this value until onReconnect refreshes it.
             time = System.DateTime.Now.ToString();
            
            // Entries are written as "name - description", and both the selection loop below and
            // onReconnect rely on that format.
            List<ComPortInfo> ComPortsList = CommPort.Instance.GetAvailablePorts();
            PortsList.Items.Clear();
            foreach (ComPortInfo port in ComPortsList)
            {
                 string Name = port.Name + " - " +port.Description;
                 PortsList.Items.Add(Name);              
            }
            
            
            // A null port name makes FTDIOpen fall back to Settings.Port.PortName; despite its
            // name, portname receives FTDIOpen's error text.
            if (FTDIOpen(null, ref portname, false)==true )
            {
                txtStatus.ForeColor = System.Drawing.Color.DarkKhaki;
                txtStatus.Text = time + " Device Connected Succeessfuly in BootLoaderMode...";
                for (int i = 0; i < PortsList.Items.Count; i++)
                {
                    // The entry of the saved port name ("name - description") is selected.
                    if (PortsList.Items[i].ToString().StartsWith(Settings.Port.PortName + " - "))
                    {
                        PortsList.SelectedIndex = i;
                        break;
                    }
                }
                // Once connected, port selection is locked and only the hex file button is
                // enabled; Update stays disabled until a hex file loads.
                PortsList.Enabled = false;
                btReconnect.Enabled = false;
                btsearch.Enabled = false;
                btHexFile.Enabled = true;
                // If the CBUS pins cannot be set, setbootloaderMode closes the device and the
                // bootloader is never given the port.
                if (setbootloaderMode() == true)
                {
                    mBootLoader.PortConnected(this);
                }
            }
            else
            {
                txtStatus.ForeColor = System.Drawing.Color.Red;
                txtStatus.Text = time + " Device Connection Error : " + portname;
                btReconnect.Enabled = true;
                PortsList.Enabled = true;
                btReconnect.Enabled = true;
                btsearch.Enabled = true;
                btHexFile.Enabled = false;
            }

            // Opens browsing in the process's current directory and lists only .hex files.
            openFileDg.InitialDirectory = Directory.GetCurrentDirectory();
            openFileDg.Filter = "Hex files (*.HEX)|*.hex";

        }
        /// <summary>
        /// Get Handle to USB Bootloader Device Connected in Copmuter Based on Port Name
        /// </summary>
        private bool FTDIOpen(string portname, ref string err , bool bbooltloaderMode=false)
        {
            uint ftdiDeviceCount = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            // Left null on success, so callers see error text only after a failure.
            err = null;


            
            // The old handle is closed before being replaced, so the same adapter can be opened
            // again below.
            if (myFtdiDevice != null)
            {
                if (myFtdiDevice.IsOpen)
                    myFtdiDevice.Close();
            }

            // Create new instance of the FTDI device class
            myFtdiDevice = new FTD2XX_NET.FTDI();
            // Determine the number of FTDI devices connected to the machine

            ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount);
            // Check status
            if ((ftStatus!=FTDI.FT_STATUS.FT_OK)|| ftdiDeviceCount<=0)
            {
                // Zero attached adapters is treated the same as a failed query.
                err = "Failed to get Device " + ftStatus.ToString();
                return false; 
            }

            // Allocate storage for device info list
            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

            // Populate our device list
            ftStatus = myFtdiDevice.GetDeviceList(ftdiDeviceList);
            // Opens each adapter by location and reads its COM name; the first one whose trimmed
            // name equals the target stays open and every other one is closed. The match is
            // case-sensitive.
            foreach (FTDI.FT_DEVICE_INFO_NODE device in ftdiDeviceList)
            {
                    // The open status is checked only once the COM name matches, so failures on
                    // other adapters are ignored.
                    ftStatus = myFtdiDevice.OpenByLocation(device.LocId);
                    string COM;
                    myFtdiDevice.GetCOMPort(out COM);
                    if (!string.IsNullOrEmpty(COM))
                    {
                        string com_port = "";
                        // An explicit port name overrides the saved setting.
                        if (!string.IsNullOrEmpty(portname))
                        {
                            com_port = portname;
                            
                        }
                        else
                        {
                            com_port =Settings.Port.PortName;
                        }
                        // Trimming is needed because onReconnect passes the text before the
                        // hyphen, for example "COM5 " taken from "COM5 - USB Serial".
                        com_port = com_port.Trim();
                        COM = COM.Trim();
                        if (COM.Equals(com_port))
                        {
                            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                            {
                                err = "Unable to Open Port " + ftStatus.ToString();
                                return false;
                            }

                            string des =device.Description;
                            _portname = com_port;

                            break;
                        }
                        else
                        {
                            myFtdiDevice.Close();
                        }

                    }
                    else
                    {
                        myFtdiDevice.Close();
                    }
            }

            // No adapter has the requested port name.
            if (!myFtdiDevice.IsOpen)
            {
                err = "Unable to find Port " + (string.IsNullOrEmpty(portname) ? Settings.Port.PortName : portname).Trim();
                return false;
            }

            
            
            // With this flag set, the device is returned open with its pin mode left unchanged.
            if (bbooltloaderMode) //from Bootloader
            {
                return true;
            }


            //Set Bit Mode After Connection
            byte Mask = (1 << 1) | (1 << 2) | (1 << 4) | (1 << 5) | (1 << 6) | (1 << 7);
            // 0x20 selects CBUS bit-bang in the D2XX API; the high nibble of the mask sets the pin
            // directions and the low nibble sets the output levels.
            byte Mode = 0x20;
            byte CurrMode=0;
            // The current pin levels are read first, so the mode is written only when they differ.
            ftStatus = myFtdiDevice.GetPinStates(ref CurrMode);
            // Bit mode is only reapplied when the pin levels (low nibble) differ from Mask's
            // (0x02|0x04|0x10|0x20|0x40|0x80 = 0xF6).
            if ((CurrMode & 0x0F) != (Mask & 0x0F))
            {
                ftStatus = myFtdiDevice.SetBitMode(Mask, Mode);
                if (ftStatus != FTDI.FT_STATUS.FT_OK)
                {
                    err = "Unable to Set to BITBANG Mode " + ftStatus.ToString();
                    ftStatus = myFtdiDevice.Close();
                    
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Handle the Exit button and Closing event of bootloader form
        /// to dispose communication and close port. 
        /// </summary>
        private void onClose(object sender, EventArgs e)
        {
            // The bootloader thread is stopped before the device is touched or closed.
            if (mBootLoader.RxTxThread.IsAlive)
            {
                mBootLoader.RxTxThread.Abort();
            }
            if (myFtdiDevice != null)
            {
                if (myFtdiDevice.IsOpen)
                {
                    // CBUS1 and CBUS2 high again (0x66): the device leaves its bootloader before
                    // the port is handed back.
                    myFtdiDevice.SetBitMode(0x02 | 0x04 | 0x20 | 0x40, 0x20);
                    myFtdiDevice.Close();
                }
            }
            
            
            try
            {
                // An exception from the parent is shown in a message box instead of being
                // propagated.
                _parentForm.OpenPortDefault();
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            // Close raises FormClosing, so onFormClosing repeats this teardown, including another
            // OpenPortDefault call.
            this.Close();
        }
        private void OnUpdate(object sender, EventArgs e)
        {
            // Set before the erase command, so that the erase response continues on to
            // programming.
            EraseProgVer = true;
            mBootLoader.SendCommand((byte)eCommands.Erasecommand, 3, 5000);
        }
        private void OnOpenFile(object sender, EventArgs e)
        {
            if (openFileDg.ShowDialog() == DialogResult.OK)
            {
                string FilePath = openFileDg.FileName;
                // Update is enabled only when LoadHexFile returns true, so a failed load disables
                // it again.
                btUpdate.Enabled = mBootLoader.LoadHexFile(FilePath);
            }
        }

        private void onReconnect(object sender, EventArgs e)
        {
            string portname=""; 
            time = System.DateTime.Now.ToString();
            //Check Port List count
            int index = PortsList.SelectedIndex;
            if (index < 0)
            {
                MessageBox.Show("Select a PortName from the List");
                return;
            }
            // Splits at every hyphen and keeps the text before the first one; "COM5 - FT232R"
            // gives "COM5 ", which FTDIOpen trims.
            string[] names = PortsList.Items[index].ToString().Split('-');
          
            // On success only the text colour changes; the earlier error text stays in the box.
            if (FTDIOpen(names[0], ref portname,false) == true)
            {
                txtStatus.ForeColor = System.Drawing.Color.DarkKhaki;
            
                btReconnect.Enabled = false;
                PortsList.Enabled = false;
                btsearch.Enabled = false;
                btHexFile.Enabled = true;
                if (setbootloaderMode () == true)
                {
                    mBootLoader.PortConnected(this);
                }
            }
            else
            {
                txtStatus.ForeColor = System.Drawing.Color.Red;
                // Appended on a new line, keeping the history of failed attempts.
                txtStatus.Text +=System.Environment.NewLine +  time + " Device Connection Error : " + portname;
                btReconnect.Enabled = true;
                PortsList.Enabled = true;
                btsearch.Enabled = true;
                btHexFile.Enabled = false;
            }
        }

        private bool setbootloaderMode()
        {
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            // Set pins state to low
            byte pinState = 0;

            // 0x60 makes CBUS1 and CBUS2 outputs (high nibble) with every output level low (low
            // nibble).
            pinState |= 1 << 5;
            pinState |= 1 << 6;

            // Set pins states 
            ftStatus = myFtdiDevice.SetBitMode(pinState, 0x20); // Enable CBUS mode
            // On failure the device is closed, so a later reconnect has to open it again.
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                MessageBox.Show("Unable to Set CBUS pins states to Low (error " + ftStatus.ToString() + ")");
                myFtdiDevice.Close();

                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs for both the window close box and the Close call in onClose, doing the same pin
        /// restore and port hand-back.
        /// </summary>
        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            if (mBootLoader.RxTxThread.IsAlive)
            {
                mBootLoader.RxTxThread.Abort();
            }
            if (myFtdiDevice != null)
            {
                if (myFtdiDevice.IsOpen)
                {
                    // CBUS1 and CBUS2 high again (0x66): the device leaves its bootloader before
                    // the port is handed back.
                    myFtdiDevice.SetBitMode(0x02 | 0x04 | 0x20 | 0x40, 0x20);
                    myFtdiDevice.Close();
                }
            }

          

            try
            {
                _parentForm.OpenPortDefault();
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The components container owns imageList1 and disposes of it here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; Update, hex file, reconnect and search start disabled, and Exit,
        /// Update, hex file and reconnect are wired to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BootLoaderForm));
            this.txtStatus = new System.Windows.Forms.RichTextBox();
            this.btExit = new System.Windows.Forms.Button();
            this.btUpdate = new System.Windows.Forms.Button();
            this.btHexFile = new System.Windows.Forms.Button();
            this.btReconnect = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.grpPorts = new System.Windows.Forms.GroupBox();
            this.btsearch = new System.Windows.Forms.Button();
            this.PortsList = new System.Windows.Forms.ListBox();
            this.openFileDg = new System.Windows.Forms.OpenFileDialog();
            this.grpPorts.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(12, 41);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.Size = new System.Drawing.Size(494, 329);
            this.txtStatus.TabIndex = 1;
            this.txtStatus.Text = "";
            // 
            // btExit
            // 
            this.btExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btExit.Image = ((System.Drawing.Image)(resources.GetObject("btExit.Image")));
            this.btExit.Location = new System.Drawing.Point(617, 299);
            this.btExit.Name = "btExit";
            this.btExit.Size = new System.Drawing.Size(83, 61);
            this.btExit.TabIndex = 2;
            this.btExit.UseVisualStyleBackColor = true;
            this.btExit.Click += new System.EventHandler(this.onClose);
            // 
            // btUpdate
            // 
            this.btUpdate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btUpdate.Enabled = false;
            this.btUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btUpdate.Image")));
            this.btUpdate.Location = new System.Drawing.Point(617, 232);
            this.btUpdate.Name = "btUpdate";
            this.btUpdate.Size = new System.Drawing.Size(83, 61);
            this.btUpdate.TabIndex = 3;
            this.btUpdate.UseVisualStyleBackColor = true;
            this.btUpdate.Click += new System.EventHandler(this.OnUpdate);
            // 
            // btHexFile
            // 
            this.btHexFile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btHexFile.Enabled = false;
            this.btHexFile.Image = ((System.Drawing.Image)(resources.GetObject("btHexFile.Image")));
            this.btHexFile.Location = new System.Drawing.Point(528, 232);
            this.btHexFile.Name = "btHexFile";
            this.btHexFile.Size = new System.Drawing.Size(83, 61);
            this.btHexFile.TabIndex = 4;
            this.btHexFile.UseVisualStyleBackColor = true;
            this.btHexFile.Click += new System.EventHandler(this.OnOpenFile);
            // 
            // btReconnect
            // 
            this.btReconnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btReconnect.Enabled = false;
            this.btReconnect.Image = ((System.Drawing.Image)(resources.GetObject("btReconnect.Image")));
            this.btReconnect.Location = new System.Drawing.Point(16, 95);
            this.btReconnect.Name = "btReconnect";
            this.btReconnect.Size = new System.Drawing.Size(83, 67);
            this.btReconnect.TabIndex = 5;
            this.btReconnect.UseVisualStyleBackColor = true;
            this.btReconnect.Click += new System.EventHandler(this.onReconnect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "connect_ok.bmp");
            this.imageList1.Images.SetKeyName(1, "connect_Fail.png");
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 12);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(494, 23);
            this.pbProgress.TabIndex = 8;
            // 
            // grpPorts
            // 
            this.grpPorts.Controls.Add(this.btsearch);
            this.grpPorts.Controls.Add(this.PortsList);
            this.grpPorts.Controls.Add(this.btReconnect);
            this.grpPorts.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpPorts.Location = new System.Drawing.Point(512, 12);
            this.grpPorts.Name = "grpPorts";
            this.grpPorts.Size = new System.Drawing.Size(197, 173);
            this.grpPorts.TabIndex = 9;
            this.grpPorts.TabStop = false;
            this.grpPorts.Text = "Serial Com Port";
            // 
            // btsearch
            // 
            this.btsearch.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btsearch.Enabled = false;
            this.btsearch.Image = ((System.Drawing.Image)(resources.GetObject("btsearch.Image")));
            this.btsearch.Location = new System.Drawing.Point(105, 95);
            this.btsearch.Name = "btsearch";
            this.btsearch.Size = new System.Drawing.Size(83, 67);
            this.btsearch.TabIndex = 6;
            this.btsearch.UseVisualStyleBackColor = true;
            // 
            // PortsList
            // 
            this.PortsList.FormattingEnabled = true;
            this.PortsList.ItemHeight = 15;
            this.PortsList.Location = new System.Drawing.Point(16, 25);
            this.PortsList.Name = "PortsList";
            this.PortsList.Size = new System.Drawing.Size(172, 64);
            this.PortsList.TabIndex = 0;
            // 
            // openFileDg
            // 
            this.openFileDg.AddExtension = false;
            this.openFileDg.FileName = "openFileDg";
            this.openFileDg.RestoreDirectory = true;
            // 
            // BootLoaderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(719, 382);
            this.Controls.Add(this.grpPorts);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.btHexFile);
            this.Controls.Add(this.btUpdate);
            this.Controls.Add(this.btExit);
            this.Controls.Add(this.txtStatus);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BootLoaderForm";
            this.Text = "BootLoaderForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.grpPorts.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
