/*
 * Tests for the monitoring tab of the main form, connected to a simulated device. Values are set
 * directly in device registers, and the test waits for the form to show them; for user actions the
 * test checks the values the device receives. MonitoringPage opens the connection once per window
 * and reuses it afterwards. It also imitates focus, key presses, picks and clicks by calling the
 * controls' protected handlers through reflection. Tests that change registers or the layout put
 * them back in finally blocks, because the same device and window serve every test in the
 * collection. AdvancedSettingsTests first signs in as an advanced user and signs out again in
 * Dispose.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bulb;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The monitoring tab against the device stand-in: the live values it shows, and the settings
    /// a user changes there the way a user does it (focus, type or pick, Enter or click elsewhere),
    /// written to the device and read back.
    /// </summary>
    [Collection("Device")]
    public class MonitoringTests : IClassFixture<MainFormTests.MainFormHost>
    {
        private readonly MonitoringPage _page;
        private readonly DeviceFixture _device;

        public MonitoringTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            // Each test gets a new page, but the page reconnects only when the window is not
            // already connected.
            _page = new MonitoringPage(device, host);
        }

        [Fact]
        public void LiveValuesShow()
        {
            // Seeds: speed 1500 and firing angle -12.50 (shown negated), both moving a little;
            // supply 24.0 V, coil currents around 4.5 A, dwell 2.50 ms on 6 cylinders, CAN node 1
            Assert.True(_page.WaitUntil(() =>
            {
                IndicatorWidget speed = _page.Field<IndicatorWidget>("IndicatorWidgetSpeed");
                speed.SliderName = "Slider1";
                IndicatorWidget angle = _page.Field<IndicatorWidget>("IndicatorWidgetAngle");
                angle.SliderName = "Slider2";
                // Speed and angle drift around their seeds, so they are compared within 50 rpm and
                // 0.5 degrees rather than exactly.
                return Math.Abs(speed.Value - 1500) <= 50 && Math.Abs(angle.Value - 12.5) <= 0.5
                    && _page.Field<Label>("lbMenuItemSupplyVoltageValue").Text == "24.0"
                    && _page.Field<ToolStripStatusLabel>("toolStripStatusLabelCanNoInfo").Text == "Standard unit connected ";
            }), "speed, angle, supply voltage or CAN node not shown");
            _page.Run(() =>
            {
                Label[] currents = _page.Field<Label[]>("lblCoilCurrentValue");
                // Around 4.5 A, allowing 1 A of drift either way.
                Assert.All(currents.Take(6), l => Assert.InRange(double.Parse(l.Text), 3.5, 5.5));
                Assert.Equal(new[] { "2.50", "2.50", "2.50", "2.50", "2.50", "2.50" },
                    _page.Field<Label[]>("lblDwellTimeValue").Take(6).Select(l => l.Text).ToArray());
                // Eight current labels exist, and with 6 cylinders only the first six are visible.
                Assert.Equal(new[] { true, true, true, true, true, true, false, false }, currents.Select(l => l.Visible).ToArray());
                // The device clock is the PC's, shown as date and time
                DateTime shown = DateTime.Parse(_page.Field<Label>("lbMenuItemDateTimeValue").Text);
                // The shown time may lag by the poll interval or drop seconds in its format, so a
                // minute either way is accepted.
                Assert.InRange((DateTime.Now - shown).TotalSeconds, -60, 60);
            });
        }

        [Fact]
        public void LampsLightOnlyForTheSelectedCylinders()
        {
            try
            {
                // Bit n is cylinder n + 1; bit 6 is beyond the 6 cylinders
                _device.SetRegister(33100, 0x45);
                _device.SetRegister(33101, 0x22);
                _device.SetRegister(33102, 0x01);
                // Trace: 0x45 sets bits 0, 2 and 6, so limit lamps 1 and 3 light and bit 6 lights
                // nothing, giving 10100000; 0x22 sets bits 1 and 5, so deviation lamps 2 and 6
                // light, giving 01000100.
                Assert.True(_page.WaitUntil(() => Lamps("lblCoilCurrentIndicator") == "10100000" && Lamps("lblCoilCurrentDeviation") == "01000100"),
                    "limit " + _page.Run(() => Lamps("lblCoilCurrentIndicator")) + ", deviation " + _page.Run(() => Lamps("lblCoilCurrentDeviation")));
                // Misfire lamps follow the device only for a signed-in user
                Assert.Equal("00000000", _page.Run(() => Lamps("lblCoilMisfiring")));
            }
            finally
            {
                // All three lamp registers are cleared even on failure, so other tests see no
                // lamps lit.
                _device.SetRegister(33100, 0);
                _device.SetRegister(33101, 0);
                _device.SetRegister(33102, 0);
            }
        }

        [Fact]
        public void OverspeedAndFiringConditionsFollowTheStatusRegisters()
        {
            // Images 0 and 1 are the cleared and set overspeed pictures, and images 1 and 2 are
            // the set and clear condition pictures, as the assertions below use them.
            ImageList images = _page.Field<ImageList>("imageList");
            ToolStripStatusLabel overspeed = _page.Field<ToolStripStatusLabel>("toolStripStatusOverSpeed");
            ContextMenuStrip menu = _page.Field<ContextMenuStrip>("FiringConditionsMenuStrip");
            try
            {
                // Status bit 3 is overspeed. Conditions mask 0x05 keeps entries 1 and 3, flag 0x04
                // marks entry 3 as set; the menu is updated while it is open.
                _device.SetRegister(33001, 0x08);
                _device.SetRegister(31013, 0x05);
                _device.SetRegister(31014, 0x04);
                _page.Run(() => _page.Field<ToolStripDropDownButton>("ToolStripDropdownFiringConditions").ShowDropDown());
                Assert.True(_page.WaitUntil(() => SamePicture(overspeed.Image, images.Images[1])), "no overspeed shown");
                // Four items are available in all, entries 1 and 3 among them; the failure message
                // lists the names of the items that were available.
                Assert.True(_page.WaitUntil(() => menu.Items.Cast<ToolStripItem>().Count(i => i.Available) == 4),
                    "conditions shown: " + string.Join(",", _page.Run(() => menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Name).ToArray())));
                _page.Run(() =>
                {
                    Assert.True(menu.Items[1].Available && menu.Items[3].Available);
                    Assert.True(SamePicture(menu.Items[1].Image, images.Images[2]), "a clear condition is not shown clear");
                    Assert.True(SamePicture(menu.Items[3].Image, images.Images[1]), "a set condition is not shown set");
                });
                _device.SetRegister(33001, 0);
                Assert.True(_page.WaitUntil(() => SamePicture(overspeed.Image, images.Images[0])), "overspeed not cleared");
            }
            finally
            {
                // The menu is closed and the mask put back to 7 with status and flags cleared,
                // whatever the outcome.
                _page.Run(() => menu.Close());
                _device.SetRegister(33001, 0);
                _device.SetRegister(31013, 7);
                _device.SetRegister(31014, 0);
            }
        }

        [Theory]
        [InlineData("comboBoxCylinders", 3, 41002, 4, "4", 0)]
        [InlineData("comboBoxWorkingMode", 1, 41006, 2, "Master", 0)]
        [InlineData("comboBoxPickups", 1, 41005, 2, "Crank (trigger disc - wasted spark)", 0)]
        [InlineData("comboBoxResetTooth", 1, 44000, 1, "1", 0)]
        [InlineData("cbSensorType", 1, 41009, 2, "Notch", 0)]
        // Sensor B and the reset marker belong to the crank and cam reset layout (pickups 3)
        [InlineData("cbSensorTypeB", 1, 41010, 2, "Notch", 3)]
        [InlineData("cbResetMarker", 2, 42006, 3, "3rd", 3)]
        [InlineData("comboBoxRs485BaudRate", 5, 41011, 5, "38400", 0)]
        public void PickedSettingIsWrittenAndReadBack(string name, int index, int address, int value, string shown, int pickups)
        {
            ComboBox combo = _page.Field<ComboBox>(name);
            // StopEngine unlocks the layout, switches pickups for sensor B and the reset marker,
            // and clears earlier writes.
            _page.StopEngine(pickups);
            // The seed is read after StopEngine, so pickups written there are not taken as the
            // seed.
            int seed = _device.ReadRegister(address);
            string before = _page.Run(() => combo.Text);
            try
            {
                _page.Pick(combo, index);
                // Index and register value differ per box: cylinders index 3 writes 4, the reset
                // marker index 2 writes 3, and baud rate index 5 writes 5.
                Assert.True(_device.WaitForWrite(address, value, MonitoringPage.Timeout), name + " did not write " + value + " to " + address);
                Assert.True(_page.WaitUntil(() => combo.Text == shown), name + " shows '" + _page.Run(() => combo.Text) + "'");
            }
            finally
            {
                _device.SetRegister(address, seed);
                // The wait results in the cleanup are ignored, so cleanup cannot hide the real
                // failure.
                _page.WaitUntil(() => combo.Text == before);
                _page.RestoreLayout();
            }
        }

        [Theory]
        // Typing ends with Enter, or with a click elsewhere
        [InlineData("textBoxOffsetAngle", "2.5", 41003, 25, "2.5", 0)]
        [InlineData("textBoxMaxCoilCurrent", "10.5\r", 41007, 1050, "10.50", 0)]
        [InlineData("textBoxSpeedLimit", "2500\r", 42002, 2500, "2500", 0)]
        [InlineData("txtCurrentDeviationThres", "0.75\r", 42008, 75, "0.75", 0)]
        [InlineData("numericUpDownFlywheelTeeth", "72\r", 43101, 72, "72", 0)]
        // Trigger count and zero angle belong to the timing wheel layout (pickups 4)
        [InlineData("txtNoofTriggers", "36\r", 43101, 36, "36", 4)]
        [InlineData("txtAngleZero", "5\r", 43102, 5, "5", 4)]
        public void TypedSettingIsWrittenAndReadBack(string name, string keys, int address, int value, string shown, int pickups)
        {
            Control box = _page.Field<Control>(name);
            _page.StopEngine(pickups);
            int seed = _device.ReadRegister(address);
            string before = _page.Run(() => box.Text);
            try
            {
                // Scaling trace: "2.5" is written as 25 tenths, "10.5" as 1050 hundredths and
                // shown as "10.50", and "0.75" as 75.
                _page.TypeInto(box, keys);
                if (!keys.EndsWith("\r"))
                {
                    // A value typed without Enter is only written once the box loses focus.
                    _page.Run(() => _page.ClickElsewhere());
                }
                Assert.True(_device.WaitForWrite(address, value, MonitoringPage.Timeout), name + " did not write " + value + " to " + address);
                _page.Run(() =>
                {
                    // If the box still has focus after Enter, the focus is moved away before the
                    // shown text is checked against the device value.
                    if (box.ContainsFocus)
                    {
                        _page.ClickElsewhere();
                    }
                });
                Assert.True(_page.WaitUntil(() => box.Text == shown), name + " shows '" + _page.Run(() => box.Text) + "'");
            }
            finally
            {
                _device.SetRegister(address, seed);
                _page.WaitUntil(() => box.Text == before);
                _page.RestoreLayout();
            }
        }

        [Theory]
        [InlineData("textBoxSpeedLimit", "12345", "1234", "This field allows 4 digits only", 42002)]
        [InlineData("textBoxMaxCoilCurrent", "123", "12", "This field allows 2 digit(s) before the decimal point and 2 digit(s) after", 41007)]
        public void DigitBeyondTheLimitIsRefusedAndEscapeWritesNothing(string name, string keys, string kept, string tip, int address)
        {
            TextBox box = _page.Field<TextBox>(name);
            string before = _page.Run(() => box.Text);
            // Writes are cleared first, so the final check covers only what this test causes.
            _device.ClearWrites();
            _page.TypeInto(box, keys);
            _page.Run(() =>
            {
                // The extra digit is refused: "12345" keeps "1234" for the 4-digit speed limit,
                // and "123" keeps "12" for the 2.2 current format; the tip explains the limit.
                Assert.Equal(kept, box.Text);
                Assert.Equal(tip, _page.ShownTip());
                // Escape is a control character, so Type passes it to the handlers but inserts
                // nothing.
                _page.Type(box, "\u001b");
            });
            // The device value comes back into the emptied box
            Assert.True(_page.WaitUntil(() => box.Text == before && !box.ContainsFocus), name + " shows '" + _page.Run(() => box.Text) + "'");
            // No write reaches the device, whether from the refused digit or from the cancel.
            Assert.Empty(_device.Writes(address));
        }

        [Fact]
        public void ObservedFiringAngleCorrectsTheOffset()
        {
            _page.CorrectOffset("12.5");
            // Sent negated in tenths of a degree
            Assert.True(_device.WaitForWrite(49000, -125, MonitoringPage.Timeout), "the observed angle was not written");
        }

        [Fact]
        public void ObservedFiringAngleOutOfRangeIsRefusedWithTheCodesMessage()
        {
            _device.ClearWrites();
            // 95 is above the upper bound of 90.0, so a message box opens and nothing is sent.
            Form message = _page.CorrectOffsetExpectingMessage("95", "Observed Firing Angle");
            Assert.Equal("Observed Firing Angle Must be between -15.0 and 90.0", MonitoringPage.MessageText(message));
            _page.Run(() => message.Close());
            Assert.Empty(_device.Writes(49000));
        }

        [Theory]
        [InlineData("checkBoxPWMEnabled", 43502)]
        [InlineData("checkBoxAutoDwellTimeEnabled", 41001)]
        public void CheckBoxIsWrittenAndReadBack(string name, int address)
        {
            CheckBox box = _page.Field<CheckBox>(name);
            try
            {
                _page.Run(() =>
                {
                    box.Focus();
                    // Click and mouse leave are raised through reflection because both are
                    // protected; OnClick toggles the box as a user click does.
                    typeof(CheckBox).GetMethod("OnClick", MonitoringPage.Any).Invoke(box, new object[] { EventArgs.Empty });
                    typeof(Control).GetMethod("OnMouseLeave", MonitoringPage.Any).Invoke(box, new object[] { EventArgs.Empty });
                });
                Assert.True(_device.WaitForWrite(address, 1, MonitoringPage.Timeout), name + " on was not written");
                // The box ends checked and no longer focused once the write has been made.
                Assert.True(_page.WaitUntil(() => box.Checked && !box.ContainsFocus));
                // Read back: the device's value replaces the box's
                _device.SetRegister(address, 0);
                Assert.True(_page.WaitUntil(() => !box.Checked), name + " off not read back");
            }
            finally
            {
                _device.SetRegister(address, 0);
            }
        }

        [Fact]
        public void RunningEngineLocksTheLayoutAndTheLoadAndUpdateMenus()
        {
            ComboBox cylinders = _page.Field<ComboBox>("comboBoxCylinders");
            ToolStripMenuItem load = _page.Field<ToolStripMenuItem>("loadConfigurationSettingsToolStripMenuItem");
            ToolStripMenuItem update = _page.Field<ToolStripMenuItem>("firmwareUpdateToolStripMenuItem");
            _page.StopEngine(0);
            // Stopped, the load and update menus start enabled, so the lock below is a change
            // caused by the running flag.
            Assert.True(_page.Run(() => load.Enabled && update.Enabled));
            _device.SetRegister(33000, 1);
            try
            {
                Assert.True(_page.WaitUntil(() => !cylinders.Enabled && !load.Enabled && !update.Enabled), "a running engine did not lock");
            }
            finally
            {
                // The engine is stopped again in finally, so a failed lock check does not leave
                // the layout locked for later tests.
                _device.SetRegister(33000, 0);
            }
            Assert.True(_page.WaitUntil(() => cylinders.Enabled && load.Enabled && update.Enabled), "a stopped engine did not unlock");
        }

        [Fact]
        public void ManufacturerPresetIsWrittenAndReadBack()
        {
            // Manufacturer A, first type: pickups 1, mode master, 6 cylinders, disc type 2, reset
            // tooth 1, V angle 90.0, firing orders, then type code 101
            int[] touched = { 41002, 41005, 41006, 41009, 41018, 42000, 44000, 44018 };
            // The seeds of the preset's registers and of both firing order ranges (45000 to 45005
            // and 45150 to 45155) are kept for the cleanup.
            int[] seeds = touched.Select(a => _device.ReadRegister(a)).ToArray();
            int[] orders = Enumerable.Range(45000, 6).Concat(Enumerable.Range(45150, 6)).ToArray();
            int[] orderSeeds = orders.Select(a => _device.ReadRegister(a)).ToArray();
            _page.StopEngine(0);
            try
            {
                _page.Pick(_page.Field<ComboBox>("comboBoxManufacturer"), 1);
                // Picking the maker writes 50 to 41018 first; the type pick then replaces it with
                // 101.
                Assert.True(_device.WaitForWrite(41018, 50, MonitoringPage.Timeout), "the maker was not written");
                _page.Pick(_page.Field<ComboBox>("comboBoxManufacturerType"), 0);
                Assert.True(_device.WaitForWrite(41018, 101, MonitoringPage.Timeout), "the preset was not written");
                // Expected values in the order of touched; the V angle of 90.0 is stored in tenths
                // as 900.
                Assert.Equal(new[] { 6, 1, 2, 2, 101, 900, 1, 0 }, touched.Select(a => _device.ReadRegister(a)).ToArray());
                // Read back, the preset locks the engine layout
                Assert.True(_page.WaitUntil(() => _page.Field<ComboBox>("comboBoxManufacturerType").Text == "E3262E…/LE…"
                    && _page.Field<ComboBox>("comboBoxWorkingMode").Text == "Master" && !_page.Field<ComboBox>("comboBoxCylinders").Enabled),
                    "the preset was not read back");
            }
            finally
            {
                for (int i = 0; i < touched.Length; i++)
                {
                    _device.SetRegister(touched[i], seeds[i]);
                }
                for (int i = 0; i < orders.Length; i++)
                {
                    _device.SetRegister(orders[i], orderSeeds[i]);
                }
                // Restoring the seed in 41018 brings the maker box back to Generic before the
                // layout is restored.
                _page.WaitUntil(() => _page.Field<ComboBox>("comboBoxManufacturer").Text == "Generic");
                _page.RestoreLayout();
            }
        }

        [Fact]
        public void BaudRateAndAutoDwellShowWhatTheDeviceHolds()
        {
            try
            {
                _device.SetRegister(41011, 3);
                _device.SetRegister(41001, 1);
                // Value 3 is shown as 9600, in contrast to the 19200 the page waits for at
                // connect.
                Assert.True(_page.WaitUntil(() => _page.Field<ComboBox>("comboBoxRs485BaudRate").Text == "9600"
                    && _page.Field<CheckBox>("checkBoxAutoDwellTimeEnabled").Checked));
            }
            finally
            {
                // The baud rate is put back to 4 and auto dwell switched off.
                _device.SetRegister(41011, 4);
                _device.SetRegister(41001, 0);
            }
        }

        private string Lamps(string name)
        {
            // One character per bulb, "1" for lit, in array order.
            return string.Concat(_page.Field<LedBulb[]>(name).Select(l => l.On ? "1" : "0"));
        }

        /// <summary>
        /// Pictures are compared pixel by pixel, not by reference. A null picture or a size
        /// mismatch counts as different; otherwise the first differing pixel ends the loop.
        /// </summary>
        private static bool SamePicture(Image a, Image b)
        {
            if (a == null || b == null || a.Size != b.Size)
            {
                return false;
            }
            using (Bitmap x = new Bitmap(a))
            using (Bitmap y = new Bitmap(b))
            {
                for (int i = 0; i < x.Width; i++)
                {
                    for (int j = 0; j < x.Height; j++)
                    {
                        if (x.GetPixel(i, j) != y.GetPixel(i, j))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The settings behind the advanced sign-in, tried from behind it: what a successful sign-in
    /// calls (CommPort.IsAdvancedUser, VerifyLoginDetails, ShowAdancedOptions), in a window of
    /// its own.
    /// </summary>
    [Collection("Device")]
    public class AdvancedSettingsTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        private readonly MonitoringPage _page;
        private readonly DeviceFixture _device;

        public AdvancedSettingsTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            // The flag is set before the check, since the sign-in path reads it; the advanced
            // options are shown only if VerifyLoginDetails succeeds.
            CommPort.IsAdvancedUser = true;
            host.Run(() =>
            {
                if (host.Main.VerifyLoginDetails())
                {
                    host.Main.ShowAdancedOptions();
                }
            });
            _page = new MonitoringPage(device, host);
        }

        /// <summary>
        /// xUnit disposes each test's instance, so the advanced flag is cleared after every test in
        /// this class.
        /// </summary>
        public void Dispose()
        {
            CommPort.IsAdvancedUser = false;
        }

        [Fact]
        public void LayoutLockedByAPresetAndTheVAngleAreWritten()
        {
            ComboBox cylinders = _page.Field<ComboBox>("comboBoxCylinders");
            TextBox vAngle = _page.Field<TextBox>("textBoxVAngle");
            _page.StopEngine(0);
            try
            {
                // A preset type locks the layout for everyone else
                _device.SetRegister(41018, 101);
                // For the advanced user the preset is read back but the cylinders box stays
                // enabled, unlike in ManufacturerPresetIsWrittenAndReadBack.
                Assert.True(_page.WaitUntil(() => _page.Field<ComboBox>("comboBoxManufacturerType").Text == "E3262E…/LE…" && cylinders.Enabled));
                _page.Pick(cylinders, 3);
                Assert.True(_device.WaitForWrite(41002, 4, MonitoringPage.Timeout), "the cylinders were not written");
                Assert.True(_page.WaitUntil(() => cylinders.Text == "4"));

                // The V angle, a master unit's setting, is offered in standard mode too
                Assert.True(_page.WaitUntil(() => vAngle.Visible && vAngle.Enabled), "no V angle");
                _page.TypeInto(vAngle, "45.5\r");
                // 45.5 degrees is written in tenths as 455.
                Assert.True(_device.WaitForWrite(42000, 455, MonitoringPage.Timeout), "the V angle was not written");
                Assert.True(_page.WaitUntil(() => vAngle.Text == "45.5"));
            }
            finally
            {
                // The preset, cylinders and V angle are put back to 1, 6 and 600.
                _device.SetRegister(41018, 1);
                _device.SetRegister(41002, 6);
                _device.SetRegister(42000, 600);
                _page.WaitUntil(() => _page.Field<ComboBox>("comboBoxManufacturer").Text == "Generic");
                _page.RestoreLayout();
            }
        }

        [Fact]
        public void MisfireLampsFollowTheDevice()
        {
            try
            {
                _device.SetRegister(33102, 0x09);
                // 0x09 sets bits 0 and 3, so misfire lamps 1 and 4 light: 10010000.
                Assert.True(_page.WaitUntil(() => string.Concat(_page.Field<LedBulb[]>("lblCoilMisfiring").Select(l => l.On ? "1" : "0")) == "10010000"));
            }
            finally
            {
                _device.SetRegister(33102, 0);
            }
        }
    }

    /// <summary>
    /// The monitoring tab of a MainFormHost connected to the device stand-in, and what a user does
    /// on it.
    /// </summary>
    internal sealed class MonitoringPage
    {
        /// <summary>
        /// The wait limit in milliseconds for every wait the page makes.
        /// </summary>
        public const int Timeout = 10000;
        /// <summary>
        /// Covers public and non-public instance members, for the protected handlers and private
        /// fields reached through reflection.
        /// </summary>
        public static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        public MonitoringPage(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            // Writes are cleared on every construction, so each test starts with an empty write
            // record.
            _device.ClearWrites();
            // The window stays connected for the tests of a class; closing it disconnects.
            if (_host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").Enabled && CommPort.Instance.IsOpen))
            {
                return;
            }
            Settings.Port.PortName = device.PortName;
            _host.Run(() =>
            {
                // As a click on the monitoring tab does; other tests leave other pages polled
                _host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                // The handler is called explicitly because setting SelectedIndex to the index
                // already selected raises no change event.
                _host.Handler("tabControlText_SelectedIndexChanged");
                _host.Main.OpenPortDefault();
            });
            Assert.True(CommPort.Instance.IsOpen, "the port did not open");
            // The baud rate is the last setting polled
            Assert.True(WaitUntil(() => Field<ComboBox>("comboBoxCylinders").Text == "6" && Field<ComboBox>("comboBoxRs485BaudRate").Text == "19200"),
                "the settings were not read");
        }

        public T Field<T>(string name)
        {
            return _host.Field<T>(name);
        }

        public void Run(Action action)
        {
            _host.Run(action);
        }

        public T Run<T>(Func<T> func)
        {
            return _host.Run(func);
        }

        public bool WaitUntil(Func<bool> condition)
        {
            return _host.WaitUntil(condition, Timeout);
        }

        /// <summary>
        /// Stops the engine (the engine layout is locked while it runs), as seeded, and, unless 0,
        /// sets the device's pickups for the layout a setting belongs to.
        /// </summary>
        public void StopEngine(int pickups)
        {
            _device.SetRegister(33000, 0);
            if (pickups != 0)
            {
                _device.SetRegister(41005, pickups);
            }
            ComboBox pickupsBox = Field<ComboBox>("comboBoxPickups");
            // With pickups 3, for example, the test waits until the pickups box shows index 2.
            // Writes are then cleared, so the test sees only its own writes.
            Assert.True(WaitUntil(() => Field<ComboBox>("comboBoxCylinders").Enabled
                && (pickups == 0 || pickupsBox.SelectedIndex == pickups - 1)), "the engine layout was not unlocked");
            _device.ClearWrites();
        }

        /// <summary>Puts the seeded layout back: pickups 1, engine stopped.</summary>
        public void RestoreLayout()
        {
            _device.SetRegister(41005, 1);
            _device.SetRegister(33000, 0);
            // The wait result is ignored, since this runs in cleanup.
            WaitUntil(() => Field<ComboBox>("comboBoxPickups").SelectedIndex == 0);
        }

        /// <summary>The user opens the box and picks an entry.</summary>
        public void Pick(ComboBox combo, int index)
        {
            Assert.True(WaitUntil(() => combo.CanFocus), combo.Name + " is not offered");
            Run(() =>
            {
                Assert.True(combo.Focus(), combo.Name + " cannot take the focus");
                combo.SelectedIndex = index;
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so that
                // event is raised through reflection, as a user's pick would.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", Any).Invoke(combo, new object[] { EventArgs.Empty });
            });
        }

        /// <summary>The user clicks into the box, selects its text and types over it.</summary>
        public void TypeInto(Control box, string keys)
        {
            Assert.True(WaitUntil(() => box.CanFocus), box.Name + " is not offered");
            Run(() =>
            {
                // For a composite control such as a NumericUpDown, the focus and the selection go
                // to its inner text box.
                Assert.True(EditOf(box).Focus(), box.Name + " cannot take the focus");
                // Selecting all text makes the first inserted character replace the old value.
                EditOf(box).SelectAll();
                Type(box, keys);
            });
        }

        /// <summary>Key presses as the box gets them: its KeyPress handlers, then the character. UI thread.</summary>
        public void Type(Control box, string keys)
        {
            MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", Any);
            foreach (char key in keys)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                // Handlers see the key on the outer control; setting Handled refuses it.
                onKeyPress.Invoke(box, new object[] { e });
                if (!e.Handled && !char.IsControl(key))
                {
                    // Only keys that are printable and not refused are inserted, replacing the
                    // selection; Enter and Escape reach the handlers only.
                    EditOf(box).SelectedText = key.ToString();
                }
            }
        }

        /// <summary>The user clicks on the tab strip. UI thread.</summary>
        public void ClickElsewhere()
        {
            // Moving the focus to the tab strip makes the edited control lose focus, as a real
            // click elsewhere would.
            Field<TabControl>("tabControlText").Focus();
        }

        /// <summary>The text of the tooltip the window shows. UI thread.</summary>
        public string ShownTip()
        {
            // The tooltip's window is read from a private field, and null is returned while the
            // window is hidden.
            Control window = (Control)typeof(ToolTip).GetField("tooltip_window", Any).GetValue(Field<ToolTip>("toolTipFromCode"));
            return window.Visible ? window.Text : null;
        }

        /// <summary>The user types the observed angle and clicks Correct Offset.</summary>
        public void CorrectOffset(string angle)
        {
            TypeIntoAndPointAtCorrect(angle);
            // Run makes the click complete before returning, since no dialog is expected.
            Run(() => Field<Button>("buttonCorrectOffsetAngle").PerformClick());
        }

        /// <summary>As CorrectOffset, for a click that ends in a message box; returns the box.</summary>
        public Form CorrectOffsetExpectingMessage(string angle, string caption)
        {
            TypeIntoAndPointAtCorrect(angle);
            // The click is posted because the message box it opens would otherwise block until
            // closed.
            _host.Post(() => Field<Button>("buttonCorrectOffsetAngle").PerformClick());
            return _host.WaitForForm<Form>(f => f.Text == caption);
        }

        /// <summary>The text of a MessageBox, which under Mono is a Form.</summary>
        public static string MessageText(Form message)
        {
            return (string)message.GetType().GetField("msgbox_text", Any).GetValue(message);
        }

        private void TypeIntoAndPointAtCorrect(string angle)
        {
            TypeInto(Field<TextBox>("textBoxFiringAngle"), angle);
            Run(() =>
            {
                // Pressing the mouse on the button takes the focus from the box first
                Button correct = Field<Button>("buttonCorrectOffsetAngle");
                Assert.True(correct.Enabled, "Correct Offset not offered for " + angle);
                // The cursor is put over the button's centre and the button takes the focus, so
                // the angle box loses focus before the click, as with a real mouse press.
                Cursor.Position = correct.PointToScreen(new Point(correct.Width / 2, correct.Height / 2));
                Assert.True(correct.Focus());
            });
        }

        private static TextBox EditOf(Control box)
        {
            // Single throws if the control is not a TextBox and has no inner TextBox, or has
            // several.
            return box as TextBox ?? box.Controls.OfType<TextBox>().Single();
        }
    }
}
