using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// Coil graphs, the individual dwell time dialog, the misfiring settings behind the advanced
    /// sign-in and the output flags dialog, driven through MainForm's own handlers against the
    /// device stand-in.
    /// </summary>
    [Collection("Device")]
    public class CoilAndMisfireTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        /// <summary>
        /// Wait limit passed to every WaitUntil and WaitForWrite in this class.
        /// </summary>
        private const int Timeout = 10000;
        /// <summary>
        /// Tab indices handed to Jobs.Open; the misfire tab is only used after SignIn.
        /// </summary>
        private const int MonitoringTab = 0;
        private const int CoilGraphsTab = 2;
        private const int MisfireConfigTab = 5;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        /// <summary>
        /// xUnit builds a new instance for each test, so these references are the only state
        /// carried from one test to the next.
        /// </summary>
        public CoilAndMisfireTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
        }

        /// <summary>
        /// Runs after each test, whether it passed or not, so a failed assertion still leaves the
        /// form closed for the next test.
        /// </summary>
        public void Dispose()
        {
            Jobs.Close(_host);
        }

        [Fact]
        public void CoilGraphsShowTheVoltageThenTheCurrentCurveOfEveryCoil()
        {
            // The coil graphs tab opens on chart index 1 (multi voltage), which is also what the
            // finally block restores.
            Jobs.Open(_host, _device, CoilGraphsTab);
            try
            {
                // Multi voltage chart: 256 samples over the 5.00 ms measure period
                Assert.True(_host.WaitUntil(() => Enumerable.Range(1, 6).All(c => Points(c).Count == 256)
                    && Points(6).Last().XValue == 5.0 && Points(1).Max(p => p.YValues[0]) > 0, Timeout), "no voltage curves");

                // Index 3 is the multi current chart; Points follows it because it reads
                // _activeChart.
                SelectChart(3);
                // Multi current chart: 32 samples over each coil's dwell time (the device moves the currents around 8 A)
                _device.SetRegister(45052, 200);
                Assert.True(_host.WaitUntil(() => Enumerable.Range(1, 6).All(c => Points(c).Count == 32)
                    && Points(1).Last().XValue == 2.5 && Points(3).Last().XValue == 2.0 && Points(1).Max(p => p.YValues[0]) > 5, Timeout),
                    "no current curves over the dwell times");
            }
            finally
            {
                // Puts the voltage chart and the default 2.50 ms dwell back for the tests after
                // this one.
                SelectChart(1);
                _device.SetRegister(45052, 250);
            }
        }

        [Fact]
        public void LegendTickShowsAndHidesACoil()
        {
            Jobs.Open(_host, _device, CoilGraphsTab);
            try
            {
                // Index 0 shows _chartCoilSingle, where the legend items carry the tick boxes.
                SelectChart(0);
                Chart chart = _host.Field<Chart>("_chartCoilSingle");
                // LegendItemAt paints the chart and hit-tests it, so it has to run on the UI
                // thread.
                Point tick = _host.Run(() => LegendItemAt(chart, "Coil 2"));
                // Coil 2 starts hidden, so the first click must enable it and the second must hide
                // it again.
                Assert.False(_host.Run(() => chart.Series["Coil 2"].Enabled));

                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, tick.X, tick.Y, 0);
                // The click is passed with the coordinates of the legend item that LegendItemAt
                // found.
                _host.Run(() => Jobs.Call(_host.Main, "ChartCoilSingle_MouseDown", chart, click));
                Assert.True(_host.Run(() => chart.Series["Coil 2"].Enabled));
                Assert.EndsWith("chk_checked.png", _host.Run(() => chart.Legends["LegendDefault"].CustomItems[1].Cells[0].Image));
                // The tick art lies beside the program, where that path leads
                string folder = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "pngs");
                Assert.True(File.Exists(Path.Combine(folder, "chk_checked.png")) && File.Exists(Path.Combine(folder, "chk_unchecked.png")));

                // A second click at the same point toggles the series back, leaving the chart as
                // it was found.
                _host.Run(() => Jobs.Call(_host.Main, "ChartCoilSingle_MouseDown", chart, click));
                Assert.False(_host.Run(() => chart.Series["Coil 2"].Enabled));
            }
            finally
            {
                SelectChart(1);
            }
        }

        /// <summary>
        /// The typed value is stored as hundredths: "4.5" becomes 450 and is shown back with two
        /// decimals as "4.50".
        /// </summary>
        [Theory]
        [InlineData("textBoxCoilVoltPeriod", "4.5", 41008, 450, "4.50")]
        [InlineData("textBoxMaxCoilCurrent2", "11.5", 41007, 1150, "11.50")]
        public void CoilGraphBoxesWriteTheirSettingAndShowItBack(string box, string text, int register, int value, string shown)
        {
            Jobs.Open(_host, _device, CoilGraphsTab);
            // Seed read before the edit so that finally can restore the device's own value.
            int seed = _device.ReadRegister(register);
            TextBox textBox = _host.Field<TextBox>(box);
            try
            {
                // Enter, the text change and Leave run together on the UI thread, in the order a
                // user's focus change would raise them.
                _host.Run(() =>
                {
                    _host.Handler(box + "_Enter");
                    textBox.Text = text;
                    _host.Handler(box + "_Leave");
                });
                Assert.True(_device.WaitForWrite(register, value, Timeout), box + " was not written");
                Assert.True(_host.WaitUntil(() => textBox.Text == shown, Timeout), box + " did not show the value back");
            }
            finally
            {
                _device.SetRegister(register, seed);
            }
        }

        /// <summary>
        /// Three buttons on three tabs open the same dialog; the misfire tab needs the advanced
        /// sign-in before it is opened.
        /// </summary>
        [Theory]
        [InlineData("ChannelDwellTime_Clicked", MonitoringTab)]
        [InlineData("buttonSetDwellTime_Click", CoilGraphsTab)]
        [InlineData("btndwell_Clicked", MisfireConfigTab)]
        public void DwellTimeDialogShowsWritesAChannelAndLetsGoOnClose(string button, int tab)
        {
            if (tab == MisfireConfigTab)
            {
                SignIn();
            }
            Jobs.Open(_host, _device, tab);
            // The handler is posted, and the test then waits for the dialog it opens to appear.
            _host.Post(() => _host.Handler(button));
            FormIndividualDwellTime dialog = _host.WaitForForm<FormIndividualDwellTime>();
            // Index 2 of the dialog's zero-based box array is channel 3, the channel that register
            // 45052 holds.
            TextBox channel3 = DwellBox(dialog, 2);
            try
            {
                Assert.True(_host.WaitUntil(() => channel3.Text == "2.50", Timeout), "the dialog did not show the dwell times");
                // Typed into the focused box and committed with the Enter key
                Assert.True(_host.Run(() => channel3.Focus()), "the box took no focus");
                _host.Run(() =>
                {
                    channel3.Text = "1.25";
                    // A carriage return key press is what commits the typed value; "1.25" is
                    // written as 125.
                    Jobs.Call(dialog, "textBoxDwellTime_KeyPress", channel3, new KeyPressEventArgs('\r'));
                });
                Assert.True(_device.WaitForWrite(45052, 125, Timeout), "channel 3 was not written");
                Assert.True(_host.WaitUntil(() => _host.Field<ToolStripStatusLabel>("toolStripStatusLabelModbusInfo").Text == "Individual Dwell Time Written.", Timeout),
                    "the write's reply was not reported");
                Assert.True(_host.WaitUntil(() => channel3.Text == "1.25", Timeout), "the new dwell time was not read back");
            }
            finally
            {
                // Closing through btnExit must unhook the dialog from
                // CylinderActualDwellTimeChanged, which the check after finally confirms.
                _host.Run(() => Jobs.Find<Button>(dialog, "btnExit").PerformClick());
                _device.SetRegister(45052, 250);
                CommPort.IsAdvancedUser = false;
            }
            // Runs after the cleanup, so a dialog left subscribed fails the test even when the
            // steps above passed.
            Assert.DoesNotContain(CommPort.Instance.CylinderActualDwellTimeChanged.GetInvocationList(), d => d.Target == dialog);
        }

        [Fact]
        public void MisfireSettingsAreShownAndWritten()
        {
            SignIn();
            int[] addresses = { 42007, 42100, 42101, 42113 };
            // Seeds for all four registers, restored in the same order in finally.
            int[] seeds = addresses.Select(a => _device.ReadRegister(a)).ToArray();
            try
            {
                Jobs.Open(_host, _device, MisfireConfigTab);
                TextBox threshold = _host.Field<TextBox>("txtVolCurveLenThres");
                TextBox limit = _host.Field<TextBox>("textBoxMisFiringCountLimit");
                TextBox time = _host.Field<TextBox>("textBoxMisFiringDetectionTime");
                DataGridView criteria = _host.Field<DataGridView>("dgvMisFiringCriteria");
                Assert.True(_host.WaitUntil(() => threshold.Text == "150" && limit.Text == "5" && time.Text == "10"
                    && "1.00".Equals(criteria[1, 0].Value) && "15.0".Equals(criteria[2, 0].Value) && "Above".Equals(criteria[3, 0].Value)
                    && _host.Field<Label[]>("lblVoltageCurveLengthValues")[0].Text == "120"
                    && "3".Equals(_host.Field<DataGridView>("dgvMisFiringCounters")[1, 0].Value), Timeout), "the misfiring settings were not shown");

                _host.Run(() =>
                {
                    // Each box goes through its own Enter and Leave handlers, named as MainForm
                    // names them.
                    EditBox(threshold, "txtvolCurveLenEnter", "txtvolCurveLenLeave", "160");
                    EditBox(limit, "textBoxMisFiringCountLimit_Enter", "textBoxMisFiringCountLimit_Leave", "7");
                    EditBox(time, "textBoxMisFiringDetectionTime_Enter", "textBoxMisFiringDetectionTime_Leave", "12");
                    // Row 2's time, entered in ms with two decimals
                    criteria.CurrentCell = criteria[1, 1];
                    Jobs.Call(_host.Main, "dvgMisFiringCriteria_CellBeginEdit", criteria, new DataGridViewCellCancelEventArgs(1, 1));
                    criteria.CurrentCell.Value = "2.5";
                    Jobs.Call(_host.Main, "dvgMisFiringCriteria_CellEndEdit", criteria, new DataGridViewCellEventArgs(1, 1));
                });
                // The count limit lives at 42101 and the detection time at 42100, the reverse of
                // their order on the form.
                Assert.True(_device.WaitForWrite(42007, 160, Timeout), "the curve length threshold was not written");
                Assert.True(_device.WaitForWrite(42101, 7, Timeout), "the count limit was not written");
                Assert.True(_device.WaitForWrite(42100, 12, Timeout), "the detection time was not written");
                // "2.5" ms is stored as hundredths, 250, and shown back as "2.50".
                Assert.True(_device.WaitForWrite(42113, 250, Timeout), "the criteria time was not written");
                Assert.True(_host.WaitUntil(() => threshold.Text == "160" && limit.Text == "7" && time.Text == "12"
                    && "2.50".Equals(criteria[1, 1].Value), Timeout), "the written settings were not read back");
            }
            finally
            {
                CommPort.IsAdvancedUser = false;
                for (int i = 0; i < addresses.Length; i++)
                {
                    _device.SetRegister(addresses[i], seeds[i]);
                }
            }
        }

        [Fact]
        public void MisfireCountersAreResetAllOrOneCylinder()
        {
            SignIn();
            // Counters of cylinders 1 to 6 sit at 48300 to 48305.
            int[] seeds = Enumerable.Range(48300, 6).Select(a => _device.ReadRegister(a)).ToArray();
            try
            {
                Jobs.Open(_host, _device, MisfireConfigTab);
                DataGridView counters = _host.Field<DataGridView>("dgvMisFiringCounters");
                Assert.True(_host.WaitUntil(() => counters.RowCount == 6 && "2".Equals(counters[1, 5].Value), Timeout), "no counters");

                // Clicking the Reset column of row 5 resets cylinder 6 only: 48305 gets 0 while
                // cylinder 1 still shows 3.
                _host.Run(() => Jobs.Call(_host.Main, "dvgMisFiringCounters_CellClick", counters,
                    new DataGridViewCellEventArgs(counters.Columns["Reset"].Index, 5)));
                Assert.True(_device.WaitForWrite(48305, 0, Timeout), "cylinder 6 was not reset");
                Assert.True(_host.WaitUntil(() => "0".Equals(counters[1, 5].Value) && "3".Equals(counters[1, 0].Value), Timeout));

                // Resetting all counters is a single command write of 0 to 49001; the counters
                // then read back 0 in both the grid and the labels.
                _host.Run(() => _host.Handler("btnResetCounters"));
                Assert.True(_device.WaitForWrite(49001, 0, Timeout), "the reset command was not written");
                Assert.True(_host.WaitUntil(() => "0".Equals(counters[1, 0].Value)
                    && _host.Field<Label[]>("lbMisfirngCounterValues")[0].Text == "0", Timeout), "the counters were not reset");
            }
            finally
            {
                CommPort.IsAdvancedUser = false;
                for (int i = 0; i < seeds.Length; i++)
                {
                    _device.SetRegister(48300 + i, seeds[i]);
                }
            }
        }

        [Fact]
        public void OutputFlagsDialogShowsTheDeviceFlagsAndWritesAClickedAlarm()
        {
            Jobs.Open(_host, _device, MonitoringTab);
            // Over speed and misfiring alarms (bits 1 and 2), latched
            _device.SetRegister(44011, 6);
            _device.SetRegister(44020, 1);
            _host.Post(() => _host.Handler("btnOutPutFlags_Click"));
            OutPutFlags dialog = _host.WaitForForm<OutPutFlags>();
            try
            {
                CheckBox deviation = Jobs.Find<CheckBox>(dialog, "chk2");
                Assert.True(_host.WaitUntil(() => Jobs.Find<CheckBox>(dialog, "chk0").Checked && Jobs.Find<CheckBox>(dialog, "chk_Latch").Checked
                    && !deviation.Checked, Timeout), "the dialog did not show the device flags");

                CheckBox current = Jobs.Find<CheckBox>(dialog, "chk3");
                _host.Run(() =>
                {
                    // chk2 adds bit 3: 6 | 8 = 14 is written to 44011.
                    deviation.Checked = true;
                    Jobs.Call(dialog, "chk_Clicked", deviation, EventArgs.Empty);
                    // a second alarm before the device reads back keeps the first one
                    current.Checked = true;
                    Jobs.Call(dialog, "chk_Clicked", current, EventArgs.Empty);
                });
                Assert.True(_device.WaitForWrite(44011, 14, Timeout), "the current deviation alarm was not added");
                Assert.True(_device.WaitForWrite(44011, 30, Timeout), "the second alarm dropped the first");

                // Timing signal output: the box shows the device's mode again once it is written
                ComboBox mode = Jobs.Find<ComboBox>(dialog, "comboBoxBinOutConfig");
                Assert.True(_host.Run(() => mode.Focus()), "the output mode box took no focus");
                _host.Run(() =>
                {
                    // Setting SelectedIndex does not raise SelectionChangeCommitted, so the
                    // handler is called directly with the box focused.
                    mode.SelectedIndex = 1;
                    Jobs.Call(dialog, "comboBoxBinOutConfig_SelectionChangeCommitted", mode, EventArgs.Empty);
                });
                Assert.True(_device.WaitForWrite(41017, 1, Timeout), "the output mode was not written");
                Assert.True(_host.WaitUntil(() => mode.SelectedIndex == 1, Timeout), "the output mode was not shown back");
            }
            finally
            {
                // Clears the flags, the latch and the output mode so the next test starts from
                // zeros.
                _host.Run(() => Jobs.Find<Button>(dialog, "btnclose").PerformClick());
                _device.SetRegister(44011, 0);
                _device.SetRegister(44020, 0);
                _device.SetRegister(41017, 0);
            }
            // After close, the dialog must no longer be marked as reading the output flags.
            Assert.False(UpdatedItems.ReadingOutPutFlagAttribute);
        }

        /// <summary>What a successful advanced sign-in calls (AdvancedUser).</summary>
        private void SignIn()
        {
            // The flag is set before the calls because they act on it; every test using SignIn
            // sets it back to false in finally.
            CommPort.IsAdvancedUser = true;
            _host.Run(() =>
            {
                _host.Main.VerifyLoginDetails();
                _host.Main.ShowAdancedOptions();
            });
        }

        private void EditBox(TextBox box, string enter, string leave, string text)
        {
            // Called inside _host.Run, so the handlers and the text change run on the UI thread.
            Jobs.Call(_host.Main, enter, box, EventArgs.Empty);
            box.Text = text;
            Jobs.Call(_host.Main, leave, box, EventArgs.Empty);
        }

        /// <summary>
        /// Setting SelectedIndex from code raises no SelectionChangeCommitted, so the handler is
        /// invoked explicitly.
        /// </summary>
        private void SelectChart(int index)
        {
            _host.Run(() =>
            {
                ComboBox selection = _host.Field<ComboBox>("comboBoxChartSelection");
                selection.SelectedIndex = index;
                _host.Handler("comboBoxChartSelection_SelectionChangeCommitted");
            });
        }

        private DataPointCollection Points(int coil)
        {
            // Series are named "Coil 1" to "Coil 6" on whichever chart is active.
            return _host.Field<Chart>("_activeChart").Series["Coil " + coil].Points;
        }

        /// <summary>Paints the chart once (which lays out its legend) and finds a point on the named legend item.</summary>
        private static Point LegendItemAt(Chart chart, string name)
        {
            // Only the painting matters here; the bitmap is thrown away, but the legend now has a
            // layout that HitTest can use.
            using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
            {
                chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
            }
            // Scans every second pixel in both directions, up to a quarter of the chart's pixels,
            // and stops at the first hit on the named item.
            for (int y = 0; y < chart.Height; y += 2)
            {
                for (int x = 0; x < chart.Width; x += 2)
                {
                    LegendItem item = chart.HitTest(x, y).Object as LegendItem;
                    if (item != null && item.Name == name)
                    {
                        return new Point(x, y);
                    }
                }
            }
            throw new InvalidOperationException(name + " is not in the legend");
        }

        private static TextBox DwellBox(FormIndividualDwellTime dialog, int channel)
        {
            // The dialog's boxes are a private array, read by reflection; the index is zero-based.
            return ((TextBox[])typeof(FormIndividualDwellTime).GetField("textBoxDwellTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog))[channel];
        }
    }
}
