using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// Firmware update against the device stand-in, whose CBUS pins (kept by the FTDI stand-in)
    /// choose between its application (Modbus) and its bootloader: Setup > Firmware update with the
    /// updater stand-in, and BootLoaderForm's erase, program and verify chain through CBootLoader.
    /// </summary>
    [Collection("Device")]
    public class FirmwareTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        private const int Timeout = 15000;
        private const string PinsFile = "/tmp/ignition-cbus";

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;
        private readonly string _hexFile = Path.Combine(Path.GetTempPath(), "ignition-firmware-test.hex");
        private Exception _postError;

        public FirmwareTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            Settings.Port.PortName = device.PortName;
        }

        public void Dispose()
        {
            File.Delete(_hexFile);
        }

        [Fact]
        public void FirmwareUpdateRunsTheUpdaterInBootloaderModeThenRestoresThePinsAndReconnects()
        {
            CopyUpdaterToWorkingDirectory();
            _host.Run(() => _host.Main.OpenPortDefault());
            Assert.True(WaitUntil(() => CommPort.Instance.IsOpen, Timeout), "the port did not open");
            bool firmwareUser = CommPort.IsFirmwareUser;
            CommPort.IsFirmwareUser = true;
            int from = _device.Lines().Count;
            try
            {
                // The handler waits for the updater on the UI thread and then shows a message box
                Post(() => _host.Handler("OnFirmwareupdate"));
                Form message = WaitForForm(f => f.Text == "Firmware Update Info", 30000);
                _host.Run(() => message.Close());
                Assert.True(WaitUntil(() => CommPort.Instance.IsOpen, Timeout), "the port was not reopened");
            }
            finally
            {
                CommPort.IsFirmwareUser = firmwareUser;
            }

            Assert.Equal("0x66", File.ReadAllText(PinsFile).Trim());
            // The updater stand-in asks the bootloader for its version. 0xF6 (both pins high) is
            // set first by the pin setup.
            List<string> steps = _device.Lines().Skip(from)
                .Where(l => (l.StartsWith("# CBUS") || l.StartsWith("# bootloader")) && l != "# CBUS 0xF6: application mode").ToList();
            Assert.Equal(new[] { "# CBUS 0x60: bootloader mode", "# bootloader: version 1.2 sent", "# CBUS 0x66: application mode" }, steps);
        }

        [Fact]
        public void HexFileIsErasedProgrammedAndVerified()
        {
            File.WriteAllLines(_hexFile, HexFile());
            BootLoaderForm form = OpenBootLoaderInBootloaderMode();
            try
            {
                Assert.True(WaitForStatus(form, "Bootloader Firmware Version : 1.2"), "no version: " + Status(form));
                SelectHexFile(form, _hexFile);
                Assert.True(_host.Run(() => Find<Button>(form, "btUpdate").Enabled), "the hex file was not taken");

                int from = _device.Lines().Count;
                _host.Run(() => Find<Button>(form, "btUpdate").PerformClick());
                Assert.True(WaitForStatus(form, "Verification"), "not verified: " + Status(form));

                Assert.Contains("Programming completed", Status(form));
                Assert.Contains("Verification successfull", Status(form));
                List<string> steps = _device.Lines().Skip(from).Where(l => l.StartsWith("# bootloader")).ToList();
                Assert.Equal("# bootloader: application flash erased", steps.First());
                Assert.Contains("# bootloader: end of hex file, 13 data records received", steps);
            }
            finally
            {
                CloseBootLoader(form);
            }
        }

        [Fact]
        public void HexFileWithACorruptedRecordIsRefused()
        {
            string[] lines = HexFile();
            // One data byte changed: the record's checksum no longer fits
            lines[3] = lines[3].Substring(0, 9) + (lines[3][9] == '0' ? '1' : '0') + lines[3].Substring(10);
            string corrupted = _hexFile + ".bad.hex";
            File.WriteAllLines(_hexFile, HexFile());
            File.WriteAllLines(corrupted, lines);
            BootLoaderForm form = OpenBootLoader();
            try
            {
                SelectHexFile(form, _hexFile);
                Assert.True(_host.Run(() => Find<Button>(form, "btUpdate").Enabled), "the good hex file was not taken");
                SelectHexFile(form, corrupted);
                Assert.False(_host.Run(() => Find<Button>(form, "btUpdate").Enabled), "the corrupted hex file was taken");
            }
            finally
            {
                CloseBootLoader(form);
                File.Delete(corrupted);
            }
        }

        /// <summary>
        /// 8 records of 16 bytes at 0x1D000000, a gap, 4 records at 0x1D000200 holding SOH, EOT and
        /// DLE bytes, and one for boot flash (0x1FC02FF0) that stays out of the image. 13 data records.
        /// </summary>
        private static string[] HexFile()
        {
            List<string> lines = new List<string> { Record(0, 4, 0x1D, 0x00) };
            for (int i = 0; i < 8; i++)
            {
                lines.Add(Record(16 * i, 0, Enumerable.Range(16 * i, 16).Select(b => (byte)b).ToArray()));
            }
            for (int i = 0; i < 4; i++)
            {
                lines.Add(Record(0x200 + 16 * i, 0, new byte[] { 0x10, 0x01, 0x04 }.Concat(Enumerable.Repeat((byte)i, 13)).ToArray()));
            }
            lines.Add(Record(0, 4, 0x1F, 0xC0));
            lines.Add(Record(0x2FF0, 0, Enumerable.Repeat((byte)0xAA, 16).ToArray()));
            lines.Add(Record(0, 1));
            return lines.ToArray();
        }

        private static string Record(int address, byte type, params byte[] data)
        {
            List<byte> record = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, type };
            record.AddRange(data);
            record.Add((byte)-record.Sum(b => b));
            return ":" + string.Concat(record.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// The serial connection is dropped first: the adapter is used through D2XX while the dialog
        /// is open. BootLoaderForm's own connect (its Init) takes the saved port.
        /// </summary>
        private BootLoaderForm OpenBootLoader()
        {
            BootLoaderForm form = null;
            _host.Run(() =>
            {
                _host.Handler("disconnectToolStripMenuItem_Click");
                form = new BootLoaderForm();
                form.InitBootLoaderUpdateForm(_host.Main);
                form.Show(_host.Main);
            });
            return form;
        }

        /// <summary>
        /// Only Reconnect puts the device in bootloader mode and connects the bootloader, so the
        /// saved port is another one for the dialog's Init; the adapter's port is then picked from
        /// the dialog's list.
        /// </summary>
        private BootLoaderForm OpenBootLoaderInBootloaderMode()
        {
            Settings.Port.PortName = "COM1";
            BootLoaderForm form;
            try
            {
                form = OpenBootLoader();
            }
            finally
            {
                Settings.Port.PortName = _device.PortName;
            }
            _host.Run(() =>
            {
                ListBox ports = Find<ListBox>(form, "PortsList");
                ports.SelectedIndex = ports.Items.Cast<object>().ToList().FindIndex(p => p.ToString().StartsWith(_device.PortName + " "));
                Find<Button>(form, "btReconnect").PerformClick();
            });
            return form;
        }

        /// <summary>
        /// Exit: the dialog sets CBUS1/CBUS2 back high and hands the port back, and the device
        /// answers the main window's polling again.
        /// </summary>
        private void CloseBootLoader(BootLoaderForm form)
        {
            if (form == null)
            {
                return;
            }
            _host.Run(() => Find<Button>(form, "btExit").PerformClick());
            Assert.True(WaitUntil(() => CommPort.Instance.IsOpen, Timeout), "the port was not reopened");
            Assert.True(_host.WaitUntil(() => _host.Field<ToolStripStatusLabel>("toolStripStatusLabelVersionValue").Text == "110.00", Timeout),
                "the main window's polling was not answered");
        }

        /// <summary>
        /// Clicks "Hex file" and picks the file in the (modal) file dialog.
        /// </summary>
        private void SelectHexFile(BootLoaderForm form, string path)
        {
            ManualResetEventSlim done = Post(() => Find<Button>(form, "btHexFile").PerformClick());
            Form dialog = WaitForForm(f => f.GetType().Name == "DialogForm", Timeout);
            _host.Run(() =>
            {
                Controls(dialog).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Controls(dialog).OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            });
            Assert.True(done.Wait(Timeout), "the file dialog did not return");
            CheckPostError();
        }

        private bool WaitForStatus(BootLoaderForm form, string text)
        {
            return WaitUntil(() => Status(form).Contains(text), Timeout);
        }

        private string Status(BootLoaderForm form)
        {
            return _host.Run(() => Find<RichTextBox>(form, "txtStatus").Text);
        }

        /// <summary>
        /// Runs the action on the UI thread without waiting for it (it may open a modal window).
        /// </summary>
        private ManualResetEventSlim Post(Action action)
        {
            ManualResetEventSlim done = new ManualResetEventSlim(false);
            _host.Main.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    _postError = ex;
                }
                done.Set();
            });
            return done;
        }

        private void CheckPostError()
        {
            Exception error = _postError;
            _postError = null;
            Assert.True(error == null, "the UI action threw: " + error);
        }

        private Form WaitForForm(Func<Form, bool> match, int timeoutMs)
        {
            Form found = null;
            _host.WaitUntil(() => (found = Application.OpenForms.Cast<Form>().FirstOrDefault(match)) != null, timeoutMs);
            CheckPostError();
            Assert.True(found != null, "the expected window did not open");
            return found;
        }

        private static bool WaitUntil(Func<bool> condition, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandchild in Controls(child))
                {
                    yield return grandchild;
                }
            }
        }

        /// <summary>
        /// Setup > Firmware update starts FirmwareUpdate.exe from the working directory, as
        /// stubs/start.sh puts it next to Ignition.exe.
        /// </summary>
        private static void CopyUpdaterToWorkingDirectory()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "Updater")))
            {
                dir = dir.Parent;
            }
            Assert.True(dir != null, "stubs/Updater not found");
            string updater = new[] { "Debug", "Release" }
                .Select(c => Path.Combine(dir.FullName, "stubs", "Updater", "bin", c, "FirmwareUpdate.exe"))
                .FirstOrDefault(File.Exists);
            Assert.True(updater != null, "FirmwareUpdate.exe not found; build stubs/Updater/Updater.csproj");
            File.Copy(updater, Path.Combine(Directory.GetCurrentDirectory(), "FirmwareUpdate.exe"), true);
        }
    }
}
