/*
 * Tests of the interpolation tab and the Adjust TDC dialog run against a shared MainForm host and
 * a device fixture. Each test sets registers, drives the window's handlers by name on the UI
 * thread, then waits for the expected register writes and for the values read back. The
 * constructor opens the connection or resyncs the reader's page through Jobs.Open, selects the tab
 * and clears the write log, and Dispose disconnects. Tests that change registers set them back in
 * a finally block, since the device fixture is shared across the Device collection. Jobs holds the
 * connect, handler-call and control-lookup helpers.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The Interpolation tab (curve tables, chart, angle mode, analog input, firing orders, firing
    /// angles and TDCs) and the Adjust TDC dialog, driven through MainForm's own handlers against
    /// the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class InterpolationTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        /// <summary>
        /// Milliseconds; every wait in this class uses it except the short negative check in the
        /// zeroing test.
        /// </summary>
        private const int Timeout = 10000;
        /// <summary>
        /// Index into tabControlText; after start-up the interpolation page is the second tab
        /// there.
        /// </summary>
        private const int InterpolationTab = 1;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts connected, on the
        /// interpolation tab and with no earlier writes logged, while the host window is shared by
        /// the whole class.
        /// </summary>
        public InterpolationTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            Jobs.Open(_host, _device, InterpolationTab);
        }

        public void Dispose()
        {
            Jobs.Close(_host);
        }

        [Fact]
        public void TabShowsTheDeviceCurvesAndAnglesAndWritesAnEditedPoint()
        {
            // Grid cells are addressed [column, row]: column c is curve point c, row 1 its speed
            // and row 2 its angle, so point c's speed sits at register 45200 + 2(c - 1) and its
            // angle at the register after.
            DataGridView curve1 = _host.Field<DataGridView>("dataGridViewCurve1");
            // The curves, chart, analog input and angle boxes fill in as the reader goes through
            // the tab, so the test waits for all of them together; the five chart points match the
            // five curve columns.
            Assert.True(_host.WaitUntil(() => "500".Equals(curve1[1, 1].Value) && "10.0".Equals(curve1[1, 2].Value)
                && _host.Field<Chart>("chartInterpolation").Series["Curve 1"].Points.Count == 5
                && _host.Field<Chart>("chartInterpolation").Series["Resulting Interpolation"].Points.Count == 5
                && _host.Field<Label>("lblAnalogInput").Text == "2.5"
                && _host.Field<ComboBox[]>("comboBoxFiringOrder")[1].Text == "5"
                && _host.Field<TextBox[]>("numericUpDownFiringAngle")[1].Text == "120.0"
                && _host.Field<TextBox[]>("TxtMasterTDCAngle")[1].Text == "120.0", Timeout), "the tab did not show the device values");

            try
            {
                // Point 2's speed goes to 45202 as typed.
                EditCurveCell(curve1, 2, 1, "1100");
                // Angles are stored with the opposite sign, in tenths
                EditCurveCell(curve1, 2, 2, "12.5");
                Assert.True(_device.WaitForWrite(45202, 1100, Timeout), "the speed was not written");
                // 12.5 degrees becomes 125 tenths, stored as -125.
                Assert.True(_device.WaitForWrite(45203, -125, Timeout), "the angle was not written negated");
                Assert.True(_host.WaitUntil(() => "1100".Equals(curve1[2, 1].Value) && "12.5".Equals(curve1[2, 2].Value), Timeout),
                    "the written point was not read back");
            }
            finally
            {
                // Seeded values put back: speed 1000 and angle -150, which the grid shows as 15.0.
                _device.SetRegister(45202, 1000);
                _device.SetRegister(45203, -150);
            }
        }

        [Fact]
        public void ZeroingTheLastActivePointIsRefused()
        {
            DataGridView curve1 = _host.Field<DataGridView>("dataGridViewCurve1");
            try
            {
                // Speeds of points 2 to 5 (registers 45202 to 45208) are zeroed, leaving point 1
                // at 500 as the only active point.
                for (int point = 1; point < 5; point++)
                {
                    _device.SetRegister(45200 + 2 * point, 0);
                }
                // A zero speed is shown as "-", so this waits until the zeroing has been read
                // back.
                Assert.True(_host.WaitUntil(() => "500".Equals(curve1[1, 1].Value) && "-".Equals(curve1[5, 1].Value), Timeout));

                // Only writes made by the edit below are then in the log.
                _device.ClearWrites();
                EditCurveCell(curve1, 1, 1, "0");
                // The cell keeps 500 instead of taking the 0.
                Assert.Equal("500", _host.Run(() => curve1[1, 1].Value));
                // Here a pass means waiting out the whole timeout, so 1.5 s is used rather than
                // the usual 10 s.
                Assert.False(_device.WaitForWrite(45200, 0, 1500), "the last point was zeroed");
            }
            finally
            {
                for (int point = 1; point < 5; point++)
                {
                    // Back to the seeded speeds 1000, 1500, 2000 and 2500 for points 2 to 5.
                    _device.SetRegister(45200 + 2 * point, 500 * (point + 1));
                }
            }
        }

        [Fact]
        public void CompareBothModeShowsTheSecondCurve()
        {
            DataGridView curve2 = _host.Field<DataGridView>("dataGridViewCurve2");
            ComboBox mode = _host.Field<ComboBox>("comboBoxAngleMode");
            // Index 0 shows only curve 1, so curve 2's angle cell starts empty.
            Assert.True(_host.WaitUntil(() => mode.Enabled && mode.SelectedIndex == 0, Timeout));
            Assert.Equal("", _host.Run(() => curve2[1, 2].Value));
            try
            {
                // The handler hands the focus on to the chart, which ends the edit
                Assert.True(_host.Run(() => mode.Focus()), "the angle mode box took no focus");
                _host.Run(() =>
                {
                    // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so
                    // the handler is called by name right after.
                    mode.SelectedIndex = 1;
                    Jobs.Call(_host.Main, "comboBoxAngleMode_SelectionChangeCommitted", mode, EventArgs.Empty);
                });
                // The register holds the index plus one: index 1 is written as 2, and the 1 put
                // back in finally is index 0.
                Assert.True(_device.WaitForWrite(41004, 2, Timeout), "the angle mode was not written");
                // Curve 2's first angle reads 8.0 once the new mode has been read back.
                Assert.True(_host.WaitUntil(() => mode.SelectedIndex == 1 && "8.0".Equals(curve2[1, 2].Value)
                    && _host.Field<Chart>("chartInterpolation").Series["Curve 2"].Enabled, Timeout), "curve 2 was not shown");
            }
            finally
            {
                _device.SetRegister(41004, 1);
            }
        }

        [Fact]
        public void FiringAngleInputBoxWritesTheFlagAndShowsBothCurves()
        {
            CheckBox input = _host.Field<CheckBox>("checkBoxFiringAngleInputEnabled");
            Chart chart = _host.Field<Chart>("chartInterpolation");
            // The box must be enabled with the angle mode at 0 and the flag off before the test
            // starts.
            Assert.True(_host.WaitUntil(() => _host.Field<ComboBox>("comboBoxAngleMode").SelectedIndex == 0 && input.Enabled && !input.Checked, Timeout));
            try
            {
                _host.Run(() =>
                {
                    input.Focus();
                    // No handler is called by name here; the box's own change event is relied on
                    // to write the flag.
                    input.Checked = true;
                });
                Assert.True(_device.WaitForWrite(2508, 1, Timeout), "the flag was not written");
                Assert.True(_host.WaitUntil(() => chart.Series["Curve 1"].Enabled && chart.Series["Curve 2"].Enabled, Timeout),
                    "the curves were not shown");
            }
            finally
            {
                _host.Run(() => chart.Focus());
                _device.SetRegister(2508, 0);
            }
        }

        [Theory]
        [InlineData("numericUpDownFiringAngle", 45110)]
        [InlineData("TxtSlaveFiringAngle", 45170)]
        [InlineData("TxtMasterTDCAngle", 45130)]
        [InlineData("TxtSlaveTDCAngle", 39150)]
        public void AngleBoxesWriteTheirChannelInTenthsAndShowItBack(string boxes, int firstRegister)
        {
            // Each field is an array of boxes, one per channel from index 0, so index 2 is channel
            // 3 at firstRegister + 2.
            TextBox box = _host.Field<TextBox[]>(boxes)[2];
            // Kept so that the seeded value can be put back in finally.
            int seed = _device.ReadRegister(firstRegister + 2);
            try
            {
                _host.Run(() =>
                {
                    // Enter and Leave are called by name because setting Text in code moves no
                    // focus; the write is expected after Leave.
                    Jobs.Call(_host.Main, boxes + "_Enter", box, EventArgs.Empty);
                    box.Text = "250.5";
                    Jobs.Call(_host.Main, boxes + "_Leave", box, EventArgs.Empty);
                });
                // 250.5 degrees is written in tenths as 2505.
                Assert.True(_device.WaitForWrite(firstRegister + 2, 2505, Timeout), boxes + " did not write channel 3");
                Assert.True(_host.WaitUntil(() => box.Text == "250.5", Timeout), boxes + " did not show the value back");
            }
            finally
            {
                _device.SetRegister(firstRegister + 2, seed);
            }
        }

        [Theory]
        [InlineData("comboBoxFiringOrder", 45000)]
        [InlineData("comboBoxSlaveFiringOrder", 45150)]
        public void FiringOrderBoxesWriteTheChosenCylinder(string boxes, int firstRegister)
        {
            // Index 1 is channel 2, at firstRegister + 1.
            ComboBox box = _host.Field<ComboBox[]>(boxes)[1];
            int seed = _device.ReadRegister(firstRegister + 1);
            try
            {
                // The choices follow the cylinder count, the six that Jobs.Open waited for.
                Assert.True(_host.WaitUntil(() => box.Items.Count == 6, Timeout), "the choices were not built for 6 cylinders");
                _host.Run(() =>
                {
                    Jobs.Call(_host.Main, boxes + "_Enter", box, EventArgs.Empty);
                    // Index 3 is expected to be written and shown as 4.
                    box.SelectedIndex = 3;
                    // Called in the order a user's pick raises them: enter, commit, leave.
                    Jobs.Call(_host.Main, boxes + "_SelectionChangeCommitted", box, EventArgs.Empty);
                    Jobs.Call(_host.Main, boxes + "_Leave", box, EventArgs.Empty);
                });
                Assert.True(_device.WaitForWrite(firstRegister + 1, 4, Timeout), boxes + " did not write channel 2");
                Assert.True(_host.WaitUntil(() => box.Text == "4", Timeout), boxes + " did not show the value back");
            }
            finally
            {
                _device.SetRegister(firstRegister + 1, seed);
            }
        }

        [Fact]
        public void AdjustTdcShiftsAllChannelsAndWritesThem()
        {
            // The dialog opens on master TDCs of 1200 * channel tenths, 0.0 to 600.0 degrees.
            FormAdjTDC dialog = OpenAdjustTdc();
            try
            {
                // The offset box starts at 10 degrees
                _host.Run(() => Jobs.Find<Button>(dialog, "buttonAdd").PerformClick());
                // Adding the 10 degrees moves channel 1 from 0.0 to 10.0.
                Assert.Equal("10.0", _host.Run(() => TdcBox(dialog, 0).Text));

                _device.ClearWrites();
                // Posted, since the click shows a modal message box and would not return until
                // that box closes.
                _host.Post(() => Jobs.Find<Button>(dialog, "buttonWrite").PerformClick());
                Form done = _host.WaitForForm<Form>(f => f.Text == "Done");
                Assert.Equal("Values are verified and written.", MonitoringPage.MessageText(done));
                _host.Run(() => done.Close());

                for (int channel = 0; channel < 6; channel++)
                {
                    // Each channel gains 100 tenths: channel 1 goes from 0 to 100 and channel 6
                    // from 6000 to 6100.
                    Assert.True(_device.WaitForWrite(45130 + channel, 1200 * channel + 100, Timeout), "channel " + (channel + 1) + " not written");
                }
                // 6100 tenths is shown as 610.0 once the dialog reads the new values back.
                Assert.True(_host.WaitUntil(() => TdcBox(dialog, 5).Text == "610.0", Timeout), "the new TDCs were not read back");
            }
            finally
            {
                CloseAdjustTdc(dialog);
                for (int channel = 0; channel < 6; channel++)
                {
                    // Back to the seeded values, 1200 tenths apart.
                    _device.SetRegister(45130 + channel, 1200 * channel);
                }
            }
        }

        /// <summary>
        /// With no change the dialog refuses the write; with channel 1 at 5.0 and channel 2 at
        /// 120.0 the gap is 115.0, not the 120.0 the message asks for.
        /// </summary>
        [Theory]
        [InlineData(null, "There is no change has been made, \nplease check again.")]
        [InlineData("5.0", "The TDC gap should be: 120.0 degree,\nplease check again.")]
        public void AdjustTdcRefusesUnchangedOrUnevenAngles(string channel1, string message)
        {
            FormAdjTDC dialog = OpenAdjustTdc();
            try
            {
                if (channel1 != null)
                {
                    // Typed into the focused box and taken with the Enter key
                    TextBox box = TdcBox(dialog, 0);
                    Assert.True(_host.Run(() => box.Focus()), "the box took no focus");
                    _host.Run(() =>
                    {
                        box.Text = channel1;
                        // '\r' is the character the Enter key gives in KeyPress.
                        Jobs.Call(dialog, "textBoxTDCm_KeyPress", box, new KeyPressEventArgs('\r'));
                    });
                }
                _device.ClearWrites();
                // Posted, as the error message box is modal.
                _host.Post(() => Jobs.Find<Button>(dialog, "buttonWrite").PerformClick());
                Form error = _host.WaitForForm<Form>(f => f.Text == "Error");
                Assert.Equal(message, MonitoringPage.MessageText(error));
                _host.Run(() => error.Close());
                // No write at all has reached channel 1's register 45130.
                Assert.Empty(_device.Writes(45130));
            }
            finally
            {
                CloseAdjustTdc(dialog);
            }
        }

        private void EditCurveCell(DataGridView grid, int column, int row, string text)
        {
            // The handlers are named after the grid, as dataGridViewCurve1_CellBeginEdit.
            string handler = grid.Name;
            _host.Run(() =>
            {
                // The current cell is set first, the way a user's click would place it before
                // editing.
                grid.CurrentCell = grid[column, row];
                Jobs.Call(_host.Main, handler + "_CellBeginEdit", grid, new DataGridViewCellCancelEventArgs(column, row));
                grid.CurrentCell.Value = text;
                Jobs.Call(_host.Main, handler + "_CellEndEdit", grid, new DataGridViewCellEventArgs(column, row));
            });
        }

        private FormAdjTDC OpenAdjustTdc()
        {
            // Posted, as the handler opens the dialog and may not return while it is open.
            _host.Post(() => Jobs.Call(_host.Main, "btnAdjTDC_Click", _host.Main, EventArgs.Empty));
            FormAdjTDC dialog = _host.WaitForForm<FormAdjTDC>();
            // Channel 6 at 600.0 shows that the dialog has read the master TDCs.
            Assert.True(_host.WaitUntil(() => TdcBox(dialog, 5).Text == "600.0", Timeout), "the dialog did not show the master TDCs");
            return dialog;
        }

        private void CloseAdjustTdc(FormAdjTDC dialog)
        {
            // Exit asks before discarding changes; closing directly skips the question
            _host.Run(() => dialog.Close());
            // The dialog must take its handler off the shared CommPort's MasterTDCAngleChanged
            // when it closes, or a later TDC reading would still reach it.
            Assert.DoesNotContain(CommPort.Instance.MasterTDCAngleChanged.GetInvocationList(), d => d.Target == dialog);
        }

        private static TextBox TdcBox(FormAdjTDC dialog, int channel)
        {
            // The dialog's non-public textTDCn array is read by reflection; index 0 is channel 1.
            return ((TextBox[])typeof(FormAdjTDC).GetField("textTDCn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog))[channel];
        }
    }

    /// <summary>
    /// Small helpers the job tests share: the main window connected on a tab, handlers with their
    /// own arguments and controls of a dialog.
    /// </summary>
    internal static class Jobs
    {
        /// <summary>
        /// Milliseconds, for the waits in Open, Connect and WaitForReader.
        /// </summary>
        private const int Timeout = 10000;

        public static void Open(MainFormTests.MainFormHost host, DeviceFixture device, int tab)
        {
            // The port is one per process, so it may still be open from an earlier test.
            if (!CommPort.Instance.IsOpen)
            {
                Connect(host, device);
            }
            else
            {
                // Another window may have left the port on another page
                host.Run(() => Call(host.Main, "SetCurrentTabPage"));
            }
            // The firing order tests rely on six cylinders having been read before they start.
            Assert.True(host.WaitUntil(() => host.Field<int>("_selectedCylinders") == 6, Timeout), "the cylinders were not read");
            host.Run(() => host.Field<TabControl>("tabControlText").SelectedIndex = tab);
            // Writes made while connecting and reading are cleared, so each test sees only its
            // own.
            device.ClearWrites();
        }

        /// <summary>
        /// Connects on a page that reads the device id, and waits until the connection has settled.
        /// The reader names the event log table from the firmware version, which the window takes
        /// on its own thread: the first name after a connect may still lack it, and each change of
        /// the name clears the log view inside a call that holds the reader until the window has
        /// done it. A dialog that a click opens meanwhile opens inside that call, and the reader
        /// stays held until it closes. So the tests click once the name holds the version and the
        /// reader has come back to its loop.
        /// </summary>
        public static void Connect(MainFormTests.MainFormHost host, DeviceFixture device)
        {
            // As at start-up, so that only this connection's replies name the table
            CommPort.currLogTable = "";
            // The device fixture's port, which OpenPortDefault then opens.
            Settings.Port.PortName = device.PortName;
            host.Run(() =>
            {
                // Another window may have left the port on another page
                Call(host.Main, "SetCurrentTabPage");
                host.Main.OpenPortDefault();
            });
            // The table name holds the firmware version only once this connection's reply has been
            // taken, which is why currLogTable was emptied first.
            Assert.True(host.WaitUntil(() => CommPort.currLogTable == EventLogTests.Table, Timeout), "the event log was named " + CommPort.currLogTable);
            WaitForReader(host);
        }

        /// <summary>
        /// Waits until the reader takes up a page change, which it does between requests: by then
        /// every call it was making into the window has returned.
        /// </summary>
        public static void WaitForReader(MainFormTests.MainFormHost host)
        {
            host.Run(() => Call(host.Main, "SetCurrentTabPage"));
            Assert.True(host.WaitUntil(() => !UpdatedItems.TabPageChanged, Timeout), "the reader did not come back");
        }

        public static void Close(MainFormTests.MainFormHost host)
        {
            // Back on tab 0 with the port closed, so the next Open starts with a fresh connect.
            host.Run(() =>
            {
                host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick();
            });
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Public and non-public instance methods of the target's runtime type are searched; an
            // overloaded name makes GetMethod throw and an unknown one leaves null, so the name
            // must be unique and exact.
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Every descendant is searched, and Single throws unless exactly one control has the
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
