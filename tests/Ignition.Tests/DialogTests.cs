using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The dialogs MainForm opens, each driven from MainForm's own handler against the device
    /// stand-in. MainForm runs on its own UI thread (Application.Run) the way the program runs it;
    /// the tests reach into it with Invoke.
    /// </summary>
    [Collection("Device")]
    public class DialogTests
    {
        private const int Timeout = 10000;

        private readonly DeviceFixture _device;
        private readonly UiHost _ui;

        public DialogTests(DeviceFixture device)
        {
            _device = device;
            _ui = UiHost.Get(device.PortName);
            _ui.Connect();
            _device.ClearWrites();
        }

        [Fact]
        public void SynchronizeWritesThePcClockToTheDevice()
        {
            _ui.Menu("synchronizeToolStripMenuItem_Click");
            FormSynchronizeTime dialog = _ui.WaitForForm<FormSynchronizeTime>();
            _ui.Run(() => Find<Button>(dialog, "buttonSynchronize").PerformClick());

            // 46000..46005 = hour, min, sec, day, month, year
            Assert.True(_device.WaitForWrite(46005, DateTime.Now.Year, Timeout), "the year was not written");
            Assert.Contains(DateTime.Now.Month, _device.Writes(46004));
        }

        [Fact]
        public void Rs485SetupWritesBaudRateSlaveIdAndPlcFlag()
        {
            _ui.Menu("Rs485SetupClicked");
            RS485Setup dialog = _ui.WaitForForm<RS485Setup>();
            try
            {
                _ui.Run(() =>
                {
                    Find<ComboBox>(dialog, "comboBoxBaudRate").SelectedIndex = 3;
                    Handler(dialog, "comboBoxBaudRate_SelectionChangeCommitted");
                    Find<TextBox>(dialog, "textBoxSlaveId").Text = "5";
                    Handler(dialog, "textBoxSlaveId_Leave");
                    Find<CheckBox>(dialog, "checkBoxPlcFlag").Checked = true;
                    Handler(dialog, "checkBoxPlcFlag_Click");
                });

                Assert.True(_device.WaitForWrite(41011, 3, Timeout), "baud rate index not written");
                Assert.True(_device.WaitForWrite(41012, 5, Timeout), "slave id not written");
                Assert.True(_device.WaitForWrite(41013, 1, Timeout), "PLC flag not written");
            }
            finally
            {
                _ui.Run(() => dialog.Close());
                _device.SetRegister(41011, 4);
                _device.SetRegister(41012, 1);
                _device.SetRegister(41013, 0);
            }
        }

        [Fact]
        public void DeviceNameIsWrittenAndReadBack()
        {
            int[] seed = Enumerable.Range(40200, 10).Select(a => _device.ReadRegister(a)).ToArray();
            _ui.Menu("DeviceMenuClick");
            FormDevice dialog = _ui.WaitForForm<FormDevice>();
            try
            {
                _ui.Run(() =>
                {
                    Find<TextBox>(dialog, "textBoxNewName").Text = "Test Unit 7";
                    Find<Button>(dialog, "buttonWrite").PerformClick();
                });

                Assert.True(_device.WaitForWrite(40200, ('T' << 8) | 'e', Timeout), "the name was not written");
                Assert.True(_device.WaitForWrite(40205, ('7' << 8), Timeout), "the name was not NUL terminated");
                Assert.True(_ui.WaitUntil(() => Find<Label>(dialog, "labelCurrentNameValue").Text == "Test Unit 7", Timeout),
                    "the name was not read back");
            }
            finally
            {
                _ui.Run(() => dialog.Close());
                for (int i = 0; i < seed.Length; i++)
                {
                    _device.SetRegister(40200 + i, seed[i]);
                }
            }
        }

        [Fact]
        public void CustomisedLogWritesItsCsv()
        {
            // CommPort's folder; on Linux the "c:\..." name is relative to the working directory
            string folder = Path.GetFullPath(@"c:\IgnitionDataFolder");
            string[] before = LogFiles(folder);
            _ui.Menu("logToolStripMenuItem_Click");
            CommonPaprasForm dialog = _ui.WaitForForm<CommonPaprasForm>();
            try
            {
                _ui.Run(() =>
                {
                    Find<DataGridView>(dialog, "dataGridViewRegisters").Rows.Add("40100", "2");
                    Find<Button>(dialog, "buttonStart").PerformClick();
                });
                string file = null;
                Assert.True(WaitUntil(() => (file = LogFiles(folder).Except(before).FirstOrDefault()) != null, Timeout),
                    "no LoggedParameters CSV was created");
                _ui.Run(() => Find<Button>(dialog, "buttonStop").PerformClick());

                // The file is written out when the row in progress is complete
                Assert.True(WaitUntil(() => ReadLines(file).Length >= 2, Timeout), "the CSV was not completed");
                string[] lines = ReadLines(file);
                Assert.Equal("40100,40101,", lines[0]);
                Assert.Equal("1,2,", lines[1]);
            }
            finally
            {
                _ui.Run(() => dialog.Close());
            }
        }

        [Fact]
        public void SignInRefusesAWrongEntry()
        {
            _ui.Menu("advanceduser_clicked");
            AdvancedUser dialog = _ui.WaitForForm<AdvancedUser>();
            try
            {
                _ui.Run(() =>
                {
                    Find<TextBox>(dialog, "textBoxUser").Text = "admin";
                    Find<TextBox>(dialog, "textBoxPassword").Text = "admin";
                });
                // The refusal is a modal message box, so the click is posted, not waited for
                _ui.Post(() => Find<Button>(dialog, "buttonLogin").PerformClick());
                Form message = _ui.WaitForForm<Form>(f => !(f is AdvancedUser) && f.Text == "Advanced User");
                _ui.Run(() => message.Close());

                Assert.False(CommPort.IsAdvancedUser);
                Assert.False(CommPort.IsFirmwareUser);
                Assert.True(_ui.Run(() => dialog.Visible), "the sign-in closed on a wrong entry");
            }
            finally
            {
                _ui.Run(() => dialog.Close());
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Handler(Form form, string name)
        {
            form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        private static string[] LogFiles(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "LoggedParameters-*.csv") : new string[0];
        }

        private static string[] ReadLines(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.TrimEnd('\r')).ToArray();
            }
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

        /// <summary>
        /// One MainForm for all tests, on its own thread running Application.Run.
        /// </summary>
        private sealed class UiHost
        {
            private static readonly object Locker = new object();
            private static UiHost _instance;

            private readonly string _portName;
            private MainForm _main;
            private Exception _error;

            public static UiHost Get(string portName)
            {
                lock (Locker)
                {
                    if (_instance == null)
                    {
                        _instance = new UiHost(portName);
                    }
                    return _instance;
                }
            }

            private UiHost(string portName)
            {
                _portName = portName;
                ManualResetEventSlim shown = new ManualResetEventSlim(false);
                Thread thread = new Thread(() =>
                {
                    Application.ThreadException += (s, e) => _error = e.Exception;
                    try
                    {
                        Settings.Port.PortName = portName;
                        _main = new MainForm();
                        _main.Shown += (s, e) => shown.Set();
                        Application.Run(_main);
                    }
                    catch (Exception ex)
                    {
                        _error = ex;
                        shown.Set();
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                Assert.True(shown.Wait(60000), "MainForm did not show");
                CheckError();
            }

            /// <summary>
            /// Opens the saved port the way Quick connect does, unless it is open.
            /// </summary>
            public void Connect()
            {
                if (CommPort.Instance.IsOpen)
                {
                    return;
                }
                Settings.Port.PortName = _portName;
                Post(() => _main.OpenPortDefault());
                Assert.True(WaitUntil(() => CommPort.Instance.IsOpen, Timeout), "the port did not open");
            }

            /// <summary>
            /// Posts one of MainForm's menu handlers; it may open a modal dialog.
            /// </summary>
            public void Menu(string handler)
            {
                MethodInfo method = typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                Post(() => method.Invoke(_main, new object[] { _main, EventArgs.Empty }));
            }

            public void Post(Action action)
            {
                _main.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        _error = ex;
                    }
                });
            }

            public void Run(Action action)
            {
                Run(() =>
                {
                    action();
                    return true;
                });
            }

            public T Run<T>(Func<T> func)
            {
                CheckError();
                return (T)_main.Invoke(func);
            }

            public bool WaitUntil(Func<bool> condition, int timeoutMs)
            {
                return DialogTests.WaitUntil(() => Run(condition), timeoutMs);
            }

            public T WaitForForm<T>(Func<T, bool> match = null) where T : Form
            {
                T found = null;
                WaitUntil(() => (found = Application.OpenForms.OfType<T>().FirstOrDefault(f => match == null || match(f))) != null, Timeout);
                CheckError();
                Assert.True(found != null, typeof(T).Name + " did not open");
                return found;
            }

            private void CheckError()
            {
                Exception error = _error;
                if (error != null)
                {
                    _error = null;
                    throw new InvalidOperationException("MainForm's thread failed", error);
                }
            }
        }
    }
}
