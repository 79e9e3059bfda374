// Stand-in for the USBClassLibrary USB device notifier (USBClass): finds the device stand-in's
// adapter by VID/PID and tells attach/remove. Instead of WM_DEVICECHANGE it polls the adapter's
// by-id link once a second with a WinForms timer, so the events are raised on the thread that
// created the USBClass (create it on the UI thread).
namespace USBClassLibrary
{
    using System;
    using System.Windows.Forms;
    using Ignition.Stubs;

    public class USBClass
    {
        public struct DeviceProperties
        {
            public string COMPort;
        }

        public class USBDeviceEventArgs : EventArgs
        {
        }

        public delegate void USBDeviceEventHandler(object sender, USBDeviceEventArgs e);

        public event USBDeviceEventHandler USBDeviceAttached;
        public event USBDeviceEventHandler USBDeviceRemoved;

        private readonly Timer pollTimer;
        private bool present;

        public USBClass()
        {
            present = AdapterLink.PortName() != null;
            pollTimer = new Timer();
            pollTimer.Interval = 1000;
            pollTimer.Tick += OnPoll;
            pollTimer.Start();
        }

        /// <summary>
        /// True when the adapter with this VID/PID is plugged in; fills COMPort when asked to.
        /// MI (the interface number) is ignored: the adapter has one.
        /// </summary>
        public static bool GetUSBDevice(uint VID, uint PID, ref DeviceProperties DP, bool GetCOMPort, uint? MI = null)
        {
            if (VID != AdapterLink.VendorID || PID != AdapterLink.ProductID)
            {
                return false;
            }
            string port = AdapterLink.PortName();
            if (port == null)
            {
                return false;
            }
            if (GetCOMPort)
            {
                DP.COMPort = port;
            }
            return true;
        }

        /// <summary>
        /// Called for every window message. Changes are found by the poll timer, so this does nothing.
        /// </summary>
        public void ProcessWindowsMessage(ref Message m)
        {
        }

        private void OnPoll(object sender, EventArgs e)
        {
            bool now = AdapterLink.PortName() != null;
            if (now == present)
            {
                return;
            }
            present = now;
            USBDeviceEventHandler handler = now ? USBDeviceAttached : USBDeviceRemoved;
            if (handler != null)
            {
                handler(this, new USBDeviceEventArgs());
            }
        }
    }
}
