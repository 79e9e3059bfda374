/*
 * Drives the real main window, hosted by the shared MainFormHost, through its connection life
 * cycle against the device program held by DeviceFixture: choosing a port in the Connect dialog,
 * quick connect, a silent device, unplugging the adapter, a firmware value, a foreign USB removal,
 * the clock check and About. Window state is read and changed inside _host.Run or _host.Post,
 * while the device side is driven through the fixture's Stop, Start, Unplug, Plug and register
 * calls. Tests that connect end with Disconnect in a finally block, and Settings or registers they
 * change are put back there too. The single-instance test instead starts two processes and counts
 * window loads in their log file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// One instance per display, Connection menu, the timeout report, USB attach/remove, the device
    /// clock check and About, through the main window's own menus and handlers against the device
    /// stand-in.
    /// </summary>
    [Collection("Device")]
    public class ConnectionTests : IClassFixture<MainFormTests.MainFormHost>
    {
        /// <summary>
        /// Upper bound in milliseconds for each wait on the window or the device; the process test
        /// uses its own longer limits.
        /// </summary>
        private const int Timeout = 10000;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        /// <summary>
        /// xUnit builds a new instance for each test, so the disconnect below runs before every
        /// test, whatever the previous one left open.
        /// </summary>
        public ConnectionTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            // The firmware version is static in CommPort: a disconnect clears it, so it shows again
            Disconnect();
        }

        [Fact]
        public void SecondStartOpensNoSecondWindow()
        {
            // Program.Main in two processes on this display; MainFormLoad logs once the window loads
            string exe = typeof(MainForm).Assembly.Location;
            // log.txt is read from the built program's folder, which StartProgram also makes the
            // working directory.
            string log = Path.Combine(Path.GetDirectoryName(exe), "log.txt");
            int loads = Loads(log);
            Process first = StartProgram(exe);
            Process second = null;
            try
            {
                // Up to 60 s, longer than Timeout, since this wait includes starting a whole
                // process.
                Assert.True(WaitUntil(() => Loads(log) > loads, 60000), "the first window did not load");
                second = StartProgram(exe);
                // The second process must end on its own while the first keeps running, and no
                // second load line may appear.
                Assert.True(second.WaitForExit(30000), "the second start kept running");
                Assert.False(first.HasExited, "the first instance ended");
                Assert.Equal(loads + 1, Loads(log));
            }
            finally
            {
                // second is still null if the first wait failed; Kill returns at once for null.
                Kill(second);
                Kill(first);
            }
        }

        [Fact]
        public void ConnectTakesTheChosenPortAndQuickConnectOpensItAgain()
        {
            Settings.Port.PortName = "COM1";
            try
            {
                // Post rather than Run: the handler shows the Connect dialog, which is then found
                // by its title and driven in a separate Run.
                _host.Post(() => _host.Handler("connectToolStripMenuItem_Click"));
                Form dialog = _host.WaitForForm<Form>(f => f.Text == "Connect");
                _host.Run(() =>
                {
                    ComboBox ports = (ComboBox)dialog.Controls["comboBoxPorts"];
                    // Picks the entry that starts with the device's port name and a space;
                    // FindIndex gives -1 when none matches, which leaves nothing selected.
                    ports.SelectedIndex = ports.Items.Cast<string>().ToList().FindIndex(p => p.StartsWith(_device.PortName + " "));
                    ((Button)dialog.Controls["buttonConnect"]).PerformClick();
                });
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelPortInfo") == _device.PortName + " Connected", Timeout), "not connected");
                // The firmware label fills only after the device answers, so it is waited for
                // separately from the port label.
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelVersionValue") == "110.00", Timeout), "no firmware version");
                Assert.Equal(_device.PortName, Settings.Port.PortName);

                Disconnect();
                _host.Run(() => _host.Field<ToolStripMenuItem>("quickConnectToolStripMenuItem").PerformClick());
                Assert.True(CommPort.Instance.IsOpen, "Quick connect did not open the saved port");
                Assert.Equal(_device.PortName + " Connected", Status("toolStripStatusLabelPortInfo"));
            }
            finally
            {
                // Restores the saved port the other tests expect, even when an assertion above
                // failed.
                Settings.Port.PortName = _device.PortName;
                Disconnect();
            }
        }

        [Fact]
        public void SilentDeviceIsReportedLostAndTheWindowReset()
        {
            Connect();
            try
            {
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelVersionValue") == "110.00", Timeout), "no firmware version");
                // Killing the device program keeps the pty, so requests still go out but nothing
                // answers.
                _device.Stop();
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelModbusInfo") == "Device Communication Lost.", Timeout), "no timeout report");
                // The second timeout in a row resets the window; the port stays open
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelVersionValue") == "", Timeout), "the window was not reset");
                Assert.True(CommPort.Instance.IsOpen);

                // The restarted device is seeded anew and must be read again without reconnecting.
                _device.Start();
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelVersionValue") == "110.00", Timeout), "the device was not read again");
            }
            finally
            {
                // Start returns at once if the device is already running, so this only acts when
                // an assertion failed while it was stopped.
                _device.Start();
                Disconnect();
            }
        }

        [Fact]
        public void UnplugDisconnectsAndPlugConnectsAgain()
        {
            Connect();
            try
            {
                // Deleting the by-id link makes the adapter look removed; the program must close
                // the port and disable Disconnect.
                _device.Unplug();
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelPortInfo") == "Connection closed", Timeout), "not disconnected");
                Assert.False(CommPort.Instance.IsOpen);
                Assert.False(_host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled));

                // Recreating the link must reconnect without any menu click.
                _device.Plug();
                Assert.True(_host.WaitUntil(() => Status("toolStripStatusLabelPortInfo") == _device.PortName + " Connected", Timeout), "not connected again");
                Assert.True(_host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled));
            }
            finally
            {
                // Plug does nothing when the link already exists.
                _device.Plug();
                Disconnect();
            }
        }

        [Fact]
        public void Firmware9000IsTakenAsReportedAndKeepsTheManufacturerLocked()
        {
            _device.SetRegister(40000, 9000);
            try
            {
                Connect();
                // Waits on the static nfirmwareVer itself rather than the label, and puts the last
                // value in the failure message.
                Assert.True(_host.WaitUntil(() => CommPort.nfirmwareVer == 9000, Timeout), "firmware " + CommPort.nfirmwareVer);
                Assert.False(_host.Run(() => _host.Field<ComboBox>("comboBoxManufacturer").Enabled));
            }
            finally
            {
                Disconnect();
                _device.SetRegister(40000, 11000);
            }
        }

        [Fact]
        public void AnotherUsbDeviceRemovedKeepsTheConnection()
        {
            Connect();
            try
            {
                // The adapter stays plugged in
                _host.Run(() => Jobs.Call(_host.Main, "USBPort_USBDeviceRemoved", null, new USBClassLibrary.USBClass.USBDeviceEventArgs()));
                // The removal handler ran while the by-id link still exists, so the port must stay
                // open.
                Assert.True(CommPort.Instance.IsOpen, "the connection was cut");
            }
            finally
            {
                Disconnect();
            }
        }

        [Fact]
        public void ClockOffByMinutesIsOfferedForSynchronizingOnce()
        {
            Connect();
            try
            {
                // The first reading after connecting is the one checked
                Assert.True(_host.WaitUntil(() => _host.Field<Label>("lbMenuItemDateTimeValue").Text != "", Timeout), "no device time");
                // Writes seen so far are forgotten, so the wait below matches only the skewed
                // clock write.
                _device.ClearWrites();
                DateTime skewed = DateTime.Now.AddMinutes(-5);
                WriteDeviceClock(skewed);
                Assert.True(_device.WaitForWrite(46001, skewed.Minute, Timeout), "the clock was not set back");
                // Reconnecting makes the skewed time the first reading checked, which must offer
                // FormSynchronizeTime.
                Disconnect();
                Connect();

                FormSynchronizeTime dialog = _host.WaitForForm<FormSynchronizeTime>();
                _device.ClearWrites();
                _host.Run(() => ((Button)dialog.Controls["buttonCancel"]).PerformClick());
                // Gives the window 3 s to offer the dialog again or write the clock before both
                // are checked as absent.
                Thread.Sleep(3000);
                Assert.False(_host.Run(() => Application.OpenForms.OfType<FormSynchronizeTime>().Any()), "offered again");
                Assert.Empty(_device.Writes(46000));
            }
            finally
            {
                // Closes any dialog still open, for example after a failed assertion, before the
                // clock is restored.
                _host.Run(() =>
                {
                    foreach (FormSynchronizeTime open in Application.OpenForms.OfType<FormSynchronizeTime>().ToList())
                    {
                        open.Close();
                    }
                });
                // Puts the device clock back to PC time and waits for the year, the last of the
                // six registers, to arrive.
                WriteDeviceClock(DateTime.Now);
                _device.WaitForWrite(46005, DateTime.Now.Year, Timeout);
                Disconnect();
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            // Posted, as the handler opens a dialog that is found afterwards by its title.
            _host.Post(() => _host.Handler("aboutToolStripMenuItem_Click"));
            Form about = _host.WaitForForm<Form>(f => f.Text == "About");
            try
            {
                // The build declares the version
                Assert.NotEqual(new Version(0, 0, 0, 0), typeof(MainForm).Assembly.GetName().Version);
                // MessageText reads the dialog's text, which must contain "Version : " followed by
                // the assembly version.
                Assert.Contains("Version : " + typeof(MainForm).Assembly.GetName().Version, MonitoringPage.MessageText(about));
            }
            finally
            {
                _host.Run(() => about.Close());
            }
        }

        private void Connect()
        {
            // The saved port is set before OpenPortDefault, and the assert right after expects the
            // port open once the call returns.
            Settings.Port.PortName = _device.PortName;
            _host.Run(() => _host.Main.OpenPortDefault());
            Assert.True(CommPort.Instance.IsOpen, "the port did not open");
        }

        private void Disconnect()
        {
            _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
        }

        private string Status(string label)
        {
            return _host.Run(() => _host.Field<ToolStripStatusLabel>(label).Text);
        }

        /// <summary>
        /// Queues the clock write (function 16 at 46000) as SynchronizeDeviceTime does, with any time.
        /// </summary>
        private static void WriteDeviceClock(DateTime time)
        {
            // Function 16 writes six registers from 46000; the 12 bytes below are six two-byte
            // registers, high byte first.
            WrittenItem item = new WrittenItem(16, 46000, (ushort)6, 69);
            // Hour, minute, second, day and month get a zero high byte, so hour 14 becomes 0, 14;
            // the year is split by the shift and truncating cast into its high and low byte.
            item.DataArray = new byte[] { 12, 0, (byte)time.Hour, 0, (byte)time.Minute, 0, (byte)time.Second, 0, (byte)time.Day, 0, (byte)time.Month, (byte)(time.Year >> 8), (byte)time.Year };
            // The queue is filled under UpdatedItems.LockerWritten, the lock kept alongside it.
            lock (UpdatedItems.LockerWritten)
            {
                UpdatedItems.WrittenItems.Enqueue(item);
            }
        }

        private static Process StartProgram(string exe)
        {
            // Runs the program under mono with its path quoted, from its own folder.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = Path.GetDirectoryName(exe);
            return Process.Start(info);
        }

        private static void Kill(Process process)
        {
            if (process == null)
            {
                return;
            }
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(5000);
            }
            process.Dispose();
        }

        /// <summary>How often a main window has loaded, by MainFormLoad's first log line.</summary>
        private static int Loads(string log)
        {
            if (!File.Exists(log))
            {
                return 0;
            }
            // FileShare.ReadWrite lets the log be read while a running instance still has it open
            // for writing.
            using (FileStream stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                // Each load writes one line with this text, so counting such lines counts loads.
                return reader.ReadToEnd().Split('\n').Count(l => l.Contains("Ignition PC Software Ver"));
            }
        }

        /// <summary>
        /// Polls on the test thread every 100 ms, for conditions outside the window such as the log
        /// file; returns false only once the deadline has passed with the condition still false.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(100);
            }
            return true;
        }
    }
}
