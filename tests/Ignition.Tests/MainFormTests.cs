using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Bulb;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The main window built and run the way Program.Main does it, on its own UI thread.
    /// </summary>
    [Collection("Device")]
    public class MainFormTests : IClassFixture<MainFormTests.MainFormHost>
    {
        private const int Timeout = 10000;

        private readonly DeviceFixture _device;
        private readonly MainFormHost _host;

        public MainFormTests(DeviceFixture device, MainFormHost host)
        {
            _device = device;
            _host = host;
        }

        [Fact]
        public void StartsWithItsTabsMenusAndBuiltControls()
        {
            _host.Run(() =>
            {
                // MainFormLoad takes the misfiring, misfire config and firmware tabs out
                string[] tabs = _host.Field<TabControl>("tabControlText").TabPages.Cast<TabPage>().Select(p => p.Name).ToArray();
                Assert.Equal(new[] { "tabPageBasicSettings", "tabPageInterpolation", "tabPageCoilGraphs", "tabPageMaintenance", "tabPageEventlog" }, tabs);

                MenuStrip menu = _host.Field<MenuStrip>("menuStripMain");
                Assert.Equal(new[] { "connectionToolStripMenuItem", "setupToolStripMenuItem", "helpToolStripMenuItem" },
                    menu.Items.Cast<ToolStripItem>().Select(i => i.Name).ToArray());
                ToolStripMenuItem connection = (ToolStripMenuItem)menu.Items[0];
                Assert.Contains("quickConnectToolStripMenuItem", connection.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name));
                Assert.False(_host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled);

                // One row of labels and lamps per cylinder, one row of inputs per channel
                GroupBox cylinders = _host.Field<GroupBox>("groupBoxCylinderParas");
                Assert.Equal(24, cylinders.Controls.OfType<LedBulb>().Count());
                for (int i = 0; i < 8; i++)
                {
                    Assert.NotEmpty(cylinders.Controls.Find((i + 1).ToString(), false));
                    Assert.Equal(4, _host.Field<GroupBox>("groupBoxFiringAngle").Controls.Find(i.ToString(), false).OfType<TextBox>().Count());
                    Assert.NotEmpty(_host.Field<GroupBox>("grpMisfiringconfig").Controls.Find((i + 1).ToString(), false));
                }
                Assert.Single(_host.Field<TabPage>("tabPageCoilGraphs").Controls.OfType<Chart>());
                Assert.Single(_host.Field<TabPage>("tabPageMisfiring").Controls.OfType<Chart>());

                Assert.Equal(3, _host.Field<DataGridView>("dataGridViewCurve1").RowCount);
                Assert.Equal(3, _host.Field<DataGridView>("dataGridViewCurve2").RowCount);
                DataGridView criteria = _host.Field<DataGridView>("dgvMisFiringCriteria");
                Assert.Equal(new[] { "1", "2", "3" }, criteria.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray());
                Assert.Equal(4, _host.Field<ComboBox>("cbDays").Items.Count);
            });
        }

        [Fact]
        public void EveryEventCommPortRaisesReachesTheMainWindow()
        {
            // Never raised by CommPort
            string[] unused = { "StatusChanged", "DataReceived", "USBStatusChanged" };
            foreach (FieldInfo field in typeof(CommPort).GetFields(BindingFlags.Instance | BindingFlags.Public)
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !unused.Contains(f.Name)))
            {
                Delegate handlers = (Delegate)field.GetValue(CommPort.Instance);
                Assert.True(handlers != null && handlers.GetInvocationList().Any(d => d.Target == _host.Main),
                    field.Name + " has no MainForm handler");
            }
        }

        [Fact]
        public void ConnectAndDisconnectFollowThePort()
        {
            Settings.Port.PortName = _device.PortName;
            _host.Run(() => _host.Main.OpenPortDefault());
            Assert.True(CommPort.Instance.IsOpen);
            Assert.True(_host.WaitUntil(() => _host.Field<ToolStripStatusLabel>("toolStripStatusLabelPortInfo").Text == _device.PortName + " Connected", Timeout));
            Assert.True(_host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled));

            _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
            Assert.False(CommPort.Instance.IsOpen);
            Assert.True(_host.WaitUntil(() => _host.Field<ToolStripStatusLabel>("toolStripStatusLabelPortInfo").Text == "Connection closed", Timeout));
            Assert.False(_host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled));
        }

        [Theory]
        [InlineData("textBoxDwellTime", "2.5", 41000, 250)]
        [InlineData("textBoxFrequency", "120", 43500, 120)]
        [InlineData("textBoxDutyCycle", "45", 43501, 45)]
        public void PwmBoxesWriteTheirRegisterOnLeave(string box, string text, int address, int value)
        {
            int seed = _device.ReadRegister(address);
            Settings.Port.PortName = _device.PortName;
            _host.Run(() => _host.Main.OpenPortDefault());
            try
            {
                _device.ClearWrites();
                _host.Run(() =>
                {
                    _host.Handler(box + "_Enter");
                    _host.Field<TextBox>(box).Text = text;
                    _host.Handler(box + "_Leave");
                });
                Assert.True(_device.WaitForWrite(address, value, Timeout), box + " did not write " + value + " to " + address);
            }
            finally
            {
                _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
                _device.SetRegister(address, seed);
            }
        }

        /// <summary>Posts to the thread of the window it was made for.</summary>
        private sealed class WindowContext : SynchronizationContext
        {
            private readonly Control _window;

            public WindowContext(Control window)
            {
                _window = window;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _window.BeginInvoke(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _window.Invoke(d, state);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        public sealed class MainFormHost : IDisposable
        {
            private readonly Thread _thread;
            private Exception _error;

            public MainForm Main;

            public MainFormHost()
            {
                // Mono's file dialogs open in the folder that ~/.mono/mwf_config names last; where an
                // earlier run's folder is gone they turn to ~/Desktop, and without one they stop at a
                // message box. Here they start in the working folder, as with no such file.
                Type config = typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig");
                if (config != null)
                {
                    config.GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", Environment.CurrentDirectory });
                }
                ManualResetEventSlim shown = new ManualResetEventSlim(false);
                _thread = new Thread(() =>
                {
                    Application.ThreadException += (s, e) => _error = e.Exception;
                    try
                    {
                        // As Program.Main builds and runs it
                        Main = new MainForm();
                        Main.Size = new Size(200, 200);
                        Main.FormBorderStyle = FormBorderStyle.Fixed3D;
                        Main.Shown += (s, e) =>
                        {
                            // Mono's WindowsFormsSynchronizationContext posts to the process's first
                            // UI thread, gone with an earlier test class's window: this window's
                            // BackgroundWorkers report to this window's thread, as in the program.
                            SynchronizationContext.SetSynchronizationContext(new WindowContext(Main));
                            shown.Set();
                        };
                        Application.Run(Main);
                    }
                    catch (Exception ex)
                    {
                        _error = ex;
                        shown.Set();
                    }
                });
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.IsBackground = true;
                _thread.Start();
                Assert.True(shown.Wait(60000), "MainForm did not show");
                CheckError();
                // 1.2 s after start the window clears its device controls once; a connection made
                // before that would be cleared under way
                Assert.True(WaitUntil(() => !Field<System.Windows.Forms.Timer>("timerClearControlsDisconnected").Enabled, 10000), "the start-up clear did not run");
            }

            /// <summary>
            /// A second window on the UI thread of <paramref name="first"/>, as Program.Main shows
            /// one: Mono's X11 driver serves the window system's events to one UI thread at a time.
            /// </summary>
            internal MainFormHost(MainFormHost first)
            {
                Main = first.Run(() =>
                {
                    MainForm main = new MainForm();
                    main.Size = new Size(200, 200);
                    main.FormBorderStyle = FormBorderStyle.Fixed3D;
                    main.Show();
                    return main;
                });
            }

            public T Field<T>(string name)
            {
                return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main);
            }

            public void Handler(string name)
            {
                typeof(MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Main, new object[] { Main, EventArgs.Empty });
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
                T result = (T)Main.Invoke(func);
                CheckError();
                return result;
            }

            /// <summary>
            /// Runs the action on the UI thread without waiting for it (it may open a modal
            /// window); what it throws fails the next Run.
            /// </summary>
            public void Post(Action action)
            {
                Main.BeginInvoke((MethodInvoker)delegate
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

            /// <summary>
            /// An open window of type T (a MessageBox is a Form under Mono), found by match.
            /// </summary>
            public T WaitForForm<T>(Func<T, bool> match = null, int timeoutMs = 10000) where T : Form
            {
                T found = null;
                WaitUntil(() => (found = Application.OpenForms.OfType<T>().FirstOrDefault(f => match == null || match(f))) != null, timeoutMs);
                Assert.True(found != null, typeof(T).Name + " did not open");
                return found;
            }

            /// <summary>
            /// Posts the action, waits for the message box with this title that it shows, and closes it.
            /// </summary>
            public void CloseMessageBox(Action action, string title)
            {
                Post(action);
                Form message = WaitForForm<Form>(f => f.GetType().Name == "MessageBoxForm" && f.Text == title);
                Run(() => message.Close());
            }

            public bool WaitUntil(Func<bool> condition, int timeoutMs)
            {
                DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
                while (!Run(condition))
                {
                    if (DateTime.Now > end)
                    {
                        return false;
                    }
                    Thread.Sleep(50);
                }
                return true;
            }

            private void CheckError()
            {
                Exception error = _error;
                _error = null;
                Assert.True(error == null, "MainForm threw: " + error);
            }

            public void Dispose()
            {
                if (Main != null && !Main.IsDisposed)
                {
                    Main.Invoke((MethodInvoker)(() => Main.Close()));
                }
                if (_thread != null && !_thread.Join(10000))
                {
                    // Under Mono the quit message that the close posts is at times dropped once the
                    // window is gone, and Application.Run waits on; a second thread that takes the
                    // window system's events would hold up the next window's, so this one is ended.
                    _thread.Abort();
                    _thread.Join(10000);
                }
                // CommPort is one per process and other tests run their own MainForm, so this
                // window's handlers are taken off its events again.
                foreach (FieldInfo field in typeof(CommPort).GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                {
                    Delegate handlers = (Delegate)field.GetValue(CommPort.Instance);
                    if (handlers == null)
                    {
                        continue;
                    }
                    foreach (Delegate d in handlers.GetInvocationList().Where(d => d.Target == Main))
                    {
                        handlers = Delegate.Remove(handlers, d);
                    }
                    field.SetValue(CommPort.Instance, handlers);
                }
            }
        }
    }
}
