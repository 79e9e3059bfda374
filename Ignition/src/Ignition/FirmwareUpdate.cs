/*
 * Reads and sets the CBUS pin levels of the FTDI USB device whose COM port matches the configured
 * port, through radio buttons in a small form. InitFirmwareUpdateForm is called after construction
 * to store the parent, scale the form and make the first connection. Each Read or Set click calls
 * FTDIOpen again, which replaces myFtdiDevice with a freshly opened handle. Only C1 and C2 are
 * written; C0 and C3 are only displayed, and their group boxes are disabled in the designer. The
 * Close button and form closing both release the handle.
 */
using System;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using FTD2XX_NET;


namespace Ignition
{
    public partial class FirmwareUpdate : Form
    {
        private static readonly ILog Log = log4net.LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private MainForm _parentForm;
        private FTDI myFtdiDevice;
        
        public FirmwareUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the first connection fails, the Set and Read buttons stay disabled as the designer
        /// leaves them.
        /// </summary>
        public void InitFirmwareUpdateForm(MainForm aParentForm)
        {
            _parentForm = aParentForm;

            FormResizer fmRes = new FormResizer();
            fmRes.ResizeForm(this, 720, 1280, false);

            lbCBUSConfig.Text = "Device Connection Status Unknown";

            FTDIOpen();
        }

        private Boolean FTDIOpen(bool applyBitMode = true)
        {
            uint ftdiDeviceCount = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            lbCBUSConfig.Text = "Device Connection Status Unknown";

            // Any earlier handle is closed before it is replaced, so each call starts from a new
            // FTDI object.
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
            {
                myFtdiDevice.Close();
            }

            myFtdiDevice = new FTD2XX_NET.FTDI();

            ftStatus = myFtdiDevice.GetNumberOfDevices(ref ftdiDeviceCount);
            // A count of zero is also treated as failure, and the message then shows FT_OK as the
            // status.
            if ((ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK) || (ftdiDeviceCount == 0))
            {
                MessageBox.Show("Failed to get  devices (error " + ftStatus.ToString() + ")");
                return false;
            }

            // Allocate storage for device info list
            FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

            // Populate our device list
            ftStatus = myFtdiDevice.GetDeviceList(ftdiDeviceList);

            string lbDescription = "";
            // The loop ends with at most one device open: the one whose COM port matches the
            // configured port.
            foreach (FTDI.FT_DEVICE_INFO_NODE devInfo in ftdiDeviceList)
            {
                // Each device is opened just to read its COM port name, and closed again unless it
                // is the configured port.
                ftStatus = myFtdiDevice.OpenByLocation(devInfo.LocId);
                string comPortName;
                myFtdiDevice.GetCOMPort(out comPortName);
                if (comPortName != null && comPortName != "")
                {
                    if (comPortName.Equals(Settings.Port.PortName))
                    {
                        // The open status matters only for the matching device, because every
                        // other device is closed anyway.
                        if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                        {
                            MessageBox.Show("Unable to Open (error " + ftStatus.ToString() + ")");

                            return false;
                        }
                        else
                        {
                            lbDescription = devInfo.Description;
                            break;
                        }
                    }
                    else
                        myFtdiDevice.Close();
                }
                else
                    myFtdiDevice.Close();
            }

            byte BITBANG_BITMODE_ON = 0xF6; // 0xF6 = 246  0xF6 = 1111 0110 / C3 C2 C1 C0 - TXD RXD RTS# CTS# 
            // 0x20 is the mode argument that selects CBUS bit-bang in SetBitMode.
            byte BITBANG_BITMODE_OFF = 0x20;
            byte PinState = 0x00;

            // 1111 0110 / C3 C2 C1 C0 - TXD RXD RTS# CTS#
            ftStatus = myFtdiDevice.GetPinStates(ref PinState);
            // The read-back holds the levels of C0 to C3 (low nibble). Unless the pins are only
            // read, levels other than the mask's (C1 and C2 high) re-apply it.
            if (applyBitMode && (PinState & 0x0F) != (BITBANG_BITMODE_ON & 0x0F))
            {
                ftStatus = myFtdiDevice.SetBitMode(BITBANG_BITMODE_ON, BITBANG_BITMODE_OFF);
                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    MessageBox.Show("Unable to Set to BITBANG Mode (error " + ftStatus.ToString() + ")");
                    ftStatus = myFtdiDevice.Close();

                    return false;
                }
            }

            // When no port matched, every device was closed, so this returns false and leaves the
            // buttons and label unchanged.
            if (myFtdiDevice.IsOpen)
            {
                btSetBit.Enabled = true;
                btReadBits.Enabled = true;
                lbCBUSConfig.Text = lbDescription + " : Connected";

                return true;
            }
            return false;
        }

        private void Readbit()
        {
            byte PinState = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            // 1111 0110 / C3 C2 C1 C0 - TXD RXD RTS# CTS#
            ftStatus = myFtdiDevice.GetPinStates(ref PinState);
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                MessageBox.Show("Failed to read data from CBUS pins (error " + ftStatus.ToString() + ")");
                return;
            }

            // Bits 0 to 3 of the read-back hold the levels of C0 to C3. Both radio buttons of a
            // pair are set explicitly, so the display always matches the read.
            if ((PinState & 0x1) == 1)
            { rbC0High.Checked = true; rbC0Low.Checked = false; }
            else 
            { rbC0High.Checked = false; rbC0Low.Checked = true; }
            if ((PinState & 0x2) == 2)
            { rbC1High.Checked = true; rbC1Low.Checked = false; }
            else { rbC1High.Checked = false; rbC1Low.Checked = true; }
            if ((PinState & 0x4) == 4)
            { rbC2High.Checked = true; rbC2Low.Checked = false; }
            else { rbC2High.Checked = false; rbC2Low.Checked = true; }
            if ((PinState & 0x8) == 8)
            { rbC3High.Checked = true; rbC3Low.Checked = false; }
            else { rbC3High.Checked = false; rbC3Low.Checked = true; }
        }

        private void OnReadBit(object sender, EventArgs e)
        {
            // The device is reopened with applyBitMode false, so reading does not re-drive the
            // default mask and change the levels it reports.
            if (FTDIOpen(false))
            {
                Readbit();
            }
        }

        private void OnSetBit(object sender, EventArgs e)
        {
            // A full open may first apply the default mask (C1 and C2 high) before the chosen
            // levels below are written.
            if (true != FTDIOpen())
            {
                return;
            }

            byte PinState = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;

            // The upper nibble sets a pin as output and the lower nibble sets its level. For
            // example, C1 High and C2 Low give 0x22 | 0x40 = 0x62. The direction bits for C0 and
            // C3 stay 0, so those pins become inputs.
            if (rbC1High.Checked)
            {
                PinState |= ((byte)0x22);
            }
            else
            {
                PinState |= ((byte)0x20);
            }
            if (rbC2High.Checked)
            {
                PinState |= ((byte)0x44);
            }
            else
            {
                PinState |= ((byte)0x40);
            }
            
            ftStatus = myFtdiDevice.SetBitMode(PinState, 0x20);
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                MessageBox.Show("Unable to Set CBUS pins states (error " + ftStatus.ToString() + ")");
                myFtdiDevice.Close();
                return;
            }

            // The levels are read back to refresh the radio buttons, then the handle is closed;
            // the next action reopens it.
            if (myFtdiDevice.IsOpen)
            {
                Readbit();
                myFtdiDevice.Close();
            }
        }

        private void OnClose(object sender, EventArgs e)
        {   
            // this.Close() below also raises FormClosing, and the IsOpen check there then skips
            // the handle that is already closed.
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
            {
                myFtdiDevice.Close();
            }
            this.Close();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (myFtdiDevice != null && myFtdiDevice.IsOpen)
            {
                myFtdiDevice.Close();
            }

        }


    }
}
