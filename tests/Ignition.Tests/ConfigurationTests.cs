/*
 * End-to-end tests that drive the main window through its own handlers and check the results
 * against a simulated device reached over a serial port. The device fixture sets and reads
 * registers and records every write, so each test seeds registers, triggers a menu, button or grid
 * action on the window's thread, then polls until the expected write or display appears. Modal
 * windows are answered from the test thread: the handler that opens them is posted, and
 * AnswerFileDialog or CloseMessage finds the window by its title and presses its button. The
 * window is shared by all tests in the class, so each test puts registers, grid rows, tabs,
 * connection and sign-in back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// Setup > Save / Load configuration (.lef), the firmware parameters tab behind the advanced
    /// sign-in (entered from behind: what a successful sign-in calls) and the language menu. File
    /// dialogs are answered in their own window, the way a user types a path and presses the button.
    /// </summary>
    [Collection("Device")]
    public class ConfigurationTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        /// <summary>
        /// Milliseconds every poll waits before its assertion fails; message boxes get twice this.
        /// </summary>
        private const int Timeout = 15000;
        // A holding register no other part of the program uses
        private const int Scratch = 40300;

        /// <summary>
        /// Shared with every test in the "Device" collection, so these tests run one at a time
        /// against the same registers.
        /// </summary>
        private readonly DeviceFixture _device;
        /// <summary>
        /// One main window for the whole class; state a test leaves in it carries over to the next
        /// test.
        /// </summary>
        private readonly MainFormTests.MainFormHost _host;
        /// <summary>
        /// Path with no extension; the tests add ".lef" or ".par", and Dispose deletes both.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "ignition-config-test");

        /// <summary>
        /// Runs before each test, so each one starts on the fixture's port with the scratch
        /// register at zero.
        /// </summary>
        public ConfigurationTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            Settings.Port.PortName = device.PortName;
            // The stand-in has the scratch register from here on
            _device.SetRegister(Scratch, 0);
        }

        /// <summary>
        /// File.Delete does not throw when the file is absent, so this also works after tests that
        /// never write a file.
        /// </summary>
        public void Dispose()
        {
            File.Delete(_file + ".lef");
            File.Delete(_file + ".par");
        }

        /// <summary>
        /// The whole round trip: save, change the device, load, then check that the saved value
        /// comes back exactly once.
        /// </summary>
        [Fact]
        public void SavedConfigurationIsReadFromTheDeviceAndWrittenBackByLoad()
        {
            // Kept so the finally block can restore the device's real cylinder count.
            int cylinders = _device.ReadRegister(41002);
            Connect();
            try
            {
                // Posted rather than run, because the handler opens a modal save dialog that the
                // next line has to answer from this thread.
                _host.Post(() => _host.Handler("saveConfigSettingsToolStripMenuItem1_Click"));
                AnswerFileDialog("Save As", _file + ".lef");
                // Written by CommPort once the last register is read, then reported in a message box
                CloseMessage("Save Settings", "Done saving configuration file.");
                XElement saved = XElement.Load(_file + ".lef");
                // The file records the firmware version read at connect time as well as the
                // register values.
                Assert.Equal("1.10", (string)saved.Element("Version_Unitdetails").Element("Firmware"));
                Assert.Equal(cylinders.ToString(), Register(saved, 41002));

                // Changes the device so that the load has to write a different value back;
                // ClearWrites makes Writes show only the load's own writes.
                _device.SetRegister(41002, 4);
                _device.ClearWrites();
                _host.Post(() => _host.Handler("readInitialSettingsToolStripMenuItem_Click"));
                AnswerFileDialog("Open", _file + ".lef");
                // A tab change once the load is writing
                Assert.True(_host.WaitUntil(() => _device.Writes(41000).Any(), Timeout), "the load did not start");
                // Switches tabs mid-load, so the next assertion shows the write-back carries on
                // through the change.
                _host.Run(() => _host.Field<TabControl>("tabControlText").SelectedIndex = 1);
                // The register must return to the value the file recorded, not the 4 set just
                // above.
                Assert.True(_device.WaitForWrite(41002, cylinders, Timeout), "the saved cylinders were not written back");
                CloseMessage("Load Settings", "Settings Written to Device Successfully.");
                // The load menu item is enabled again once the load reports success.
                Assert.True(_host.Run(() => _host.Field<ToolStripMenuItem>("loadConfigurationSettingsToolStripMenuItem").Enabled));
                // does not write the configuration twice
                Thread.Sleep(2000);
                // Exactly one write to 41002, after the 2-second pause, shows that the load ran
                // only once.
                Assert.Single(_device.Writes(41002));
            }
            finally
            {
                // Back on the first tab and disconnected, so the next test starts from the same
                // place.
                _host.Run(() =>
                {
                    _host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                    _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick();
                });
                // Restores the device's original cylinder count even if an assertion failed.
                _device.SetRegister(41002, cylinders);
            }
        }

        /// <summary>
        /// A template in the working directory decides which registers a save includes and in what
        /// order.
        /// </summary>
        [Fact]
        public void TemplateChoosesTheSavedRegisters()
        {
            // Written in the working directory, where the save looks for its template; the finally
            // block deletes it.
            string template = Path.GetFullPath("ConfigurationTemplate.xml");
            // The second entry's ID does not parse, so its value does not count
            File.WriteAllText(template, "<Configuration>" +
                "<HoldingRegister><ID>42000</ID><Name>V_Angle</Name><Value>0</Value></HoldingRegister>" +
                "<HoldingRegister><ID>4x</ID><Name>Bad</Name><Value>0</Value></HoldingRegister>" +
                "<HoldingRegister><ID>41002</ID><Name>Cylinders</Name><Value>0</Value></HoldingRegister>" +
                "</Configuration>");
            // The save reads values from the device, so it must be connected first.
            Connect();
            try
            {
                _host.Post(() => _host.Handler("saveConfigSettingsToolStripMenuItem1_Click"));
                AnswerFileDialog("Save As", _file + ".lef");
                CloseMessage("Save Settings", "Done saving configuration file.");

                XElement saved = XElement.Load(_file + ".lef");
                // Order matters: 42000 comes before 41002, as in the template, and the "4x" entry
                // leaves no element at all.
                Assert.Equal(new[] { "42000=" + _device.ReadRegister(42000), "41002=" + _device.ReadRegister(41002) },
                    saved.Elements("HoldingRegister").Select(r => r.Element("ID").Value + "=" + r.Element("Value").Value).ToArray());
            }
            finally
            {
                // Removed so later saves fall back to their default register list.
                File.Delete(template);
                _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
            }
        }

        /// <summary>
        /// No connection is needed: the save fails on the path before any register is read.
        /// </summary>
        [Fact]
        public void SaveIntoAMissingFolderIsRefusedWithItsMessage()
        {
            // The folder does not exist, so the save cannot create the file.
            string path = Path.Combine(Path.GetTempPath(), "ignition-no-such-folder", "x.lef");
            _host.Post(() => _host.Handler("saveConfigSettingsToolStripMenuItem1_Click"));
            AnswerFileDialog("Save As", path);
            // The expected text must match exactly, including its spelling, line break and
            // spacing.
            CloseMessage("Directory Permisssion Info", path + "\n This File PATH Don't Have Permission to write");

            // A failed save must not leave the static reading flag set, or later saves and loads
            // would see a read still running.
            Assert.False(UpdatedItems.ReadingConfiguration);
            // Enabled once the box has returned to the handler
            Assert.True(_host.WaitUntil(() => _host.Field<ToolStripMenuItem>("saveConfigSettingsToolStripMenuItem1").Enabled &&
                _host.Field<ToolStripMenuItem>("loadConfigurationSettingsToolStripMenuItem").Enabled, Timeout), "the menu items stayed off");
        }

        /// <summary>
        /// A load writes every valid entry; registers it could not confirm are then listed in a
        /// separate window.
        /// </summary>
        [Fact]
        public void RegistersLeftUnconfirmedAreListedWithTheFileVersions()
        {
            // An entry counts only with an ID that parses and a value that fits a short; the device
            // has no register 41500
            File.WriteAllText(_file + ".lef", "<Configuration><Version_Unitdetails><Firmware>91.13</Firmware><PC_Software>1.2.3</PC_Software></Version_Unitdetails>" +
                "<HoldingRegister><ID>41002</ID><Name>Number_of_Cylinders</Name><Value>6</Value></HoldingRegister>" +
                "<HoldingRegister><ID>x</ID><Name>Bad_Id</Name><Value>1</Value></HoldingRegister>" +
                "<HoldingRegister><ID>42000</ID><Name>V_Angle</Name><Value>70000</Value></HoldingRegister>" +
                "<HoldingRegister><ID>41500</ID><Name>Spare</Name><Value>1</Value></HoldingRegister>" +
                "</Configuration>");
            // Saved so the finally block can restore it.
            int cylinders = _device.ReadRegister(41002);
            Connect();
            try
            {
                // Seeded with 4 so that the write of 6 from the file can be told apart from the
                // old value.
                _device.SetRegister(41002, 4);
                _device.ClearWrites();
                _host.Post(() => _host.Handler("readInitialSettingsToolStripMenuItem_Click"));
                AnswerFileDialog("Open", _file + ".lef");
                // Only 41002 is checked: "x" does not parse, and 70000 does not fit a short, so
                // neither entry is written.
                Assert.True(_device.WaitForWrite(41002, 6, Timeout), "41002 was not written");

                // The list window opens after the writes, so the test waits for it rather than
                // assuming it is already up.
                FormLoadParamError list = _host.WaitForForm<FormLoadParamError>();
                string[] rows = null;
                // Each row is joined as "name|id|value" and polled until rows appear, because the
                // window may fill them after it opens.
                _host.WaitUntil(() => (rows = Find<DataGridView>(list, "dgvParamaterError").Rows.Cast<DataGridViewRow>()
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToArray()).Length > 0, Timeout);
                // Only 41500 is listed, because the device has no such register; the skipped
                // entries are not reported either.
                Assert.Equal(new[] { "Spare|41500|1" }, rows);
                // The labels show the versions stored in the file, not the connected device's.
                Assert.Equal("91.13", _host.Run(() => Find<Label>(list, "lbfirmwareVer").Text));
                Assert.Equal("1.2.3", _host.Run(() => Find<Label>(list, "lbpcver").Text));
                _host.Run(() => Find<Button>(list, "btnclose").PerformClick());
            }
            finally
            {
                _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
                _device.SetRegister(41002, cylinders);
            }
        }

        /// <summary>
        /// Adds a row for the scratch register, reads it, writes it by editing the value cell, and
        /// logs it to a CSV file.
        /// </summary>
        [Fact]
        public void FirmwareParameterIsAddedReadWrittenAndLoggedToCsv()
        {
            // The folder the program writes its CSV logs to. Files already there are listed first,
            // so the new log can be told apart.
            string folder = Path.GetFullPath("C:/IgnitionData");
            string[] before = Directory.GetFiles(folder, "ParameterData_*.csv");
            // Seeds a known value, so the first read can be checked.
            _device.SetRegister(Scratch, 4321);
            OpenFirmwareTab();
            try
            {
                _host.Run(() =>
                {
                    _host.Field<Button>("btnAdd").PerformClick();
                    // The new row is the last one; toFile marks it for the CSV log.
                    SetRow(Grid().Rows.Count - 1, Scratch, "Scratch", signed: false, toFile: true);
                    _host.Field<Button>("btnSave").PerformClick();
                });
                // Saving the table starts reading it, and column 3 shows the register's value as
                // text.
                Assert.True(_host.WaitUntil(() => Cell(0, 3) == "4321", Timeout), "shown: " + Cell(0, 3));

                // Clears the record, so the wait below sees only the edit's write.
                _device.ClearWrites();
                // Typed into the value cell and committed with Enter
                _host.Run(() =>
                {
                    // The cell is set directly and then committed by Enter, as when a user types a
                    // value.
                    Grid().Rows[0].Cells[3].Value = "1234";
                    Grid().CurrentCell = Grid().Rows[0].Cells[3];
                    PressEnter();
                });
                Assert.True(_device.WaitForWrite(Scratch, 1234, Timeout), "the value was not written");
                // After the write the grid reads the register back and shows the new value.
                Assert.True(_host.WaitUntil(() => Cell(0, 3) == "1234", Timeout), "shown: " + Cell(0, 3));

                // Ticking the box starts logging the rows marked for the file.
                _host.Run(() => _host.Field<CheckBox>("cbSavefile").Checked = true);
                string file = null;
                // Polls until a new ParameterData_*.csv file appears and holds a header and at
                // least one data row.
                Assert.True(_host.WaitUntil(() => (file = Directory.GetFiles(folder, "ParameterData_*.csv").Except(before).FirstOrDefault()) != null
                    && ReadLines(file).Length >= 2, Timeout), "no CSV rows were logged");
                string[] lines = ReadLines(file);
                // The header is the time column followed by the names of the logged rows.
                Assert.Equal("DateTime,Scratch", lines[0]);
                Assert.EndsWith(",1234", lines[1]);
            }
            finally
            {
                // Logging is stopped before the table is emptied, so no file keeps growing after
                // the test.
                _host.Run(() => _host.Field<CheckBox>("cbSavefile").Checked = false);
                CloseFirmwareTab();
                _device.SetRegister(Scratch, 0);
            }
        }

        /// <summary>
        /// Rows are added straight to the grid with no connection, so the queued write stays in
        /// UpdatedItems.WrittenItems for inspection.
        /// </summary>
        [Theory]
        [InlineData(false, "70000", null)]
        [InlineData(true, "-5", 65531)]
        public void EnteredValueIsWrittenInTheRangeItsSignednessAllows(bool signed, string typed, int? written)
        {
            // Rows.Add is used rather than btnAdd, so the tab is not opened and no connection is
            // made.
            _host.Run(() =>
            {
                Grid().Rows.Add();
                SetRow(Grid().Rows.Count - 1, Scratch, "Scratch", signed, false);
                Grid().Rows[Grid().Rows.Count - 1].Cells[3].Value = typed;
                Grid().CurrentCell = Grid().Rows[Grid().Rows.Count - 1].Cells[3];
                PressEnter();
            });
            try
            {
                // Disconnected, so what the grid queued stays in the queue
                lock (UpdatedItems.LockerWritten)
                {
                    // The queued value is read back as 16 bits: a signed -5 becomes (ushort)-5 =
                    // 65531. The unsigned 70000 is above 65535, so nothing is queued and the
                    // expected array is empty.
                    Assert.Equal(written.HasValue ? new[] { written.Value } : new int[0],
                        UpdatedItems.WrittenItems.Where(w => w.RegisterAddress == Scratch).Select(w => w.shortRegisterValue != 0 ? (ushort)w.shortRegisterValue : w.RegisterValue).Select(v => (int)v).ToArray());
                }
            }
            finally
            {
                // Empties the queue under its lock, so a later connection does not send the
                // leftover writes to the device.
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Clear();
                }
                // Leaves the grid empty for the next test.
                _host.Run(() => Grid().Rows.Clear());
            }
        }

        /// <summary>
        /// With auto increment ticked, the register is rewritten from its lower limit up by the
        /// step, then back down.
        /// </summary>
        [Fact]
        public void AutoIncrementSweepsTheRegisterBetweenItsLimits()
        {
            OpenFirmwareTab();
            try
            {
                _host.Run(() =>
                {
                    _host.Field<Button>("btnAdd").PerformClick();
                    SetRow(0, Scratch, "Sweep", false, false);
                    // Columns 7, 8 and 9 hold the lower limit, the upper limit and the step: 10,
                    // 20 and 5.
                    Grid().Rows[0].Cells[7].Value = "10";
                    Grid().Rows[0].Cells[8].Value = "20";
                    Grid().Rows[0].Cells[9].Value = "5";
                    _host.Field<Button>("btnSave").PerformClick();
                });
                // The first click ticks the box and starts the sweep.
                ClickAutoIncrement();
                // Up from the lower limit and back down once the upper one is reached
                int[] sweep = { 10, 15, 20, 15 };
                int[] seen = null;
                // Repeated writes of one value are collapsed first; 20 s allows for the time the
                // sweep needs to reach four steps.
                Assert.True(_host.WaitUntil(() => (seen = Distinct(_device.Writes(Scratch))).Length >= sweep.Length, 20000), "written: " + string.Join(",", _device.Writes(Scratch)));
                // 10, 15, 20 and then 15 again shows the direction turns at the upper limit.
                Assert.Equal(sweep, seen.Take(sweep.Length).ToArray());

                // Unticked, the sweep stops
                ClickAutoIncrement();
                // Gives any write already under way time to land before the record is cleared.
                Thread.Sleep(1500);
                _device.ClearWrites();
                Thread.Sleep(3000);
                // Three quiet seconds with no writes shows the sweep has stopped.
                Assert.Empty(_device.Writes(Scratch));
            }
            finally
            {
                CloseFirmwareTab();
                _device.SetRegister(Scratch, 0);
            }
        }

        /// <summary>
        /// Saves the table to an XML .par file, empties the grid, loads the file back, then checks
        /// that a malformed Signed value is refused.
        /// </summary>
        [Fact]
        public void ParameterTableIsSavedToAParFileAndLoadedBack()
        {
            // 65531 is -5 when read as a signed 16-bit value, which the loaded row must show.
            _device.SetRegister(Scratch, 65531);
            OpenFirmwareTab();
            try
            {
                _host.Run(() =>
                {
                    // A row with no parameter name is left out; the rows after it are saved
                    _host.Field<Button>("btnAdd").PerformClick();
                    // Scratch + 1 with a null name, in the row before the named one.
                    SetRow(0, Scratch + 1, null, signed: false, toFile: false);
                    _host.Field<Button>("btnAdd").PerformClick();
                    SetRow(1, Scratch, "Scratch", signed: true, toFile: false);
                    _host.Field<Button>("btnSave").PerformClick();
                    // Only the named row stays in the grid for the table save.
                    Grid().Rows.RemoveAt(0);
                });
                _host.Post(() => _host.Handler("btnSaveParaTable_Click"));
                AnswerFileDialog("Save As", _file + ".par");
                // The load button is enabled again once the save is done, and waiting for the file
                // as well avoids reading a partial write.
                Assert.True(_host.WaitUntil(() => _host.Field<Button>("btnLoadParaTable").Enabled && File.Exists(_file + ".par"), Timeout), "the .par was not written");
                // Only the first Row element is checked; it must be the scratch register, with its
                // signed flag kept as "True".
                XElement row = XElement.Load(_file + ".par").Element("Row");
                Assert.Equal(Scratch.ToString(), row.Element("Register_ID").Value);
                Assert.Equal("True", row.Element("Signed").Value);

                _host.Run(() =>
                {
                    // btnRemove acts on the selected rows, so the single row is selected first.
                    Grid().Rows[0].Selected = true;
                    _host.Field<Button>("btnRemove").PerformClick();
                });
                Assert.Equal(0, _host.Run(() => Grid().Rows.Count));

                // The load first asks for confirmation and then opens the file dialog, so both
                // windows are answered in that order.
                _host.Post(() => _host.Handler("btnLoadParaTable_Click"));
                Form question = _host.WaitForForm<Form>(f => f.Text == "Load Parameter Table");
                _host.Run(() => question.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick());
                AnswerFileDialog("Open", _file + ".par");
                // Column 2 holds the parameter name from the file.
                Assert.True(_host.WaitUntil(() => Grid().Rows.Count == 1 && (string)Grid().Rows[0].Cells[2].Value == "Scratch", Timeout), "the table was not loaded");
                // Read as signed, as the file says
                Assert.True(_host.WaitUntil(() => Cell(0, 3) == "-5", Timeout), "shown: " + Cell(0, 3));

                // A Signed text that is no boolean is refused with the code's message, and both buttons work again
                File.WriteAllText(_file + ".par", File.ReadAllText(_file + ".par").Replace(">True<", ">yes<"));
                _host.Post(() => _host.Handler("btnLoadParaTable_Click"));
                question = _host.WaitForForm<Form>(f => f.Text == "Load Parameter Table");
                _host.Run(() => question.Controls.OfType<Button>().Single(b => b.Text == "Yes").PerformClick());
                AnswerFileDialog("Open", _file + ".par");
                // The failure is shown as a message box whose text is checked exactly.
                CloseMessage("Load Parameter Table", "Failed loading parameters table from file");
                Assert.True(_host.WaitUntil(() => _host.Field<Button>("btnLoadParaTable").Enabled && _host.Field<Button>("btnSaveParaTable").Enabled, Timeout),
                    "the buttons stayed disabled");
            }
            finally
            {
                CloseFirmwareTab();
                _device.SetRegister(Scratch, 0);
            }
        }

        /// <summary>
        /// Sorting the grid must not mix up which register each row shows after later reads.
        /// </summary>
        [Fact]
        public void SortedRowsKeepShowingTheirOwnRegisters()
        {
            // Seeds the scratch register, so the two rows show different values before sorting.
            _device.SetRegister(Scratch, 4321);
            OpenFirmwareTab();
            try
            {
                _host.Run(() =>
                {
                    // Scratch (40300) is added before 40000, so sorting by register swaps the two
                    // rows.
                    foreach (int register in new[] { Scratch, 40000 })
                    {
                        _host.Field<Button>("btnAdd").PerformClick();
                        SetRow(Grid().Rows.Count - 1, register, "R" + register, false, false);
                    }
                    _host.Field<Button>("btnSave").PerformClick();
                });
                // 11000 is the value the device holds in register 40000, which these tests leave
                // unchanged.
                Assert.True(_host.WaitUntil(() => Cell(0, 3) == "4321" && Cell(1, 3) == "11000", Timeout), "shown: " + Cell(0, 3) + ", " + Cell(1, 3));

                // By register, as a click on the column header sorts
                _host.Run(() => Grid().Sort(Grid().Columns[0], System.ComponentModel.ListSortDirection.Ascending));
                // A new value after sorting: it must show in the row that now holds Scratch, which
                // is row 1.
                _device.SetRegister(Scratch, 1111);
                Assert.True(_host.WaitUntil(() => Cell(0, 3) == "11000" && Cell(1, 3) == "1111", Timeout), "shown: " + Cell(0, 3) + ", " + Cell(1, 3));
            }
            finally
            {
                CloseFirmwareTab();
                _device.SetRegister(Scratch, 0);
            }
        }

        /// <summary>
        /// Each box shows its register's value, and editing it writes the register.
        /// </summary>
        [Fact]
        public void BatchAndDeviceIdAreShownAndWritten()
        {
            OpenFirmwareTab();
            try
            {
                // Each box is paired with the register it shows and writes.
                foreach (KeyValuePair<string, int> box in new Dictionary<string, int> { { "nBatchID", 40100 }, { "nDevID", 40101 } })
                {
                    NumericUpDown control = _host.Field<NumericUpDown>(box.Key);
                    string seed = _device.ReadRegister(box.Value).ToString();
                    Assert.True(_host.WaitUntil(() => control.Text == seed, Timeout), box.Key + " shows " + control.Text);
                    _host.Run(() =>
                    {
                        Invoke(box.Key + "_Enter", control);
                        // Controls[1] of a NumericUpDown is its inner text box, so this stands in
                        // for typing between the Enter and Leave handlers.
                        control.Controls[1].Text = "77";
                        Invoke(box.Key + "_Leave", control);
                    });
                    // Leaving the box writes the typed value to its register.
                    Assert.True(_device.WaitForWrite(box.Value, 77, Timeout), box.Key + " was not written");
                    Assert.True(_host.WaitUntil(() => control.Text == "77", Timeout), box.Key + " shows " + control.Text);
                }
            }
            finally
            {
                CloseFirmwareTab();
                // Puts both registers back to fixed values after the test.
                _device.SetRegister(40100, 1);
                _device.SetRegister(40101, 2);
            }
        }

        /// <summary>
        /// Counts detaches of the USB adapter while disconnected; the reset button sets the count
        /// back to zero.
        /// </summary>
        [Fact]
        public void UsbDetachIsCountedAndTheCounterResets()
        {
            NumericUpDown counter = _host.Field<NumericUpDown>("nUSBRetryCounter");
            // Counted while disconnected
            OpenFirmwareTab(false);
            // Resets first, so a detach from earlier does not count here.
            _host.Run(() => _host.Field<Button>("bUSBCounterReset").PerformClick());
            // Detaching the adapter must raise the count from 0 to 1.
            _device.Unplug();
            try
            {
                Assert.True(_host.WaitUntil(() => counter.Value == 1, Timeout), "counted " + counter.Value);
                _host.Run(() => _host.Field<Button>("bUSBCounterReset").PerformClick());
                // The reset takes effect at once, with no wait.
                Assert.Equal(0, _host.Run(() => counter.Value));
            }
            finally
            {
                // Plugged back in, the adapter is connected again
                _device.Plug();
                // Waits for the port to reopen, so the tests after this one find it connected.
                _host.WaitUntil(() => CommPort.Instance.IsOpen, Timeout);
                CloseFirmwareTab();
            }
        }

        /// <summary>
        /// The language menu changes grid headers, writes the choice to the INI file, and a new
        /// window reads it from there.
        /// </summary>
        [Fact]
        public void LanguageSetsTheGridHeadersAndIsStoredInTheIni()
        {
            // The INI file in the program's data folder, where the language is stored.
            IniFile ini = new IniFile(CommPort.m_gDataFolderPath + @"\Ignition.ini");
            try
            {
                _host.Run(() => _host.Field<ToolStripMenuItem>("deutschToolStripMenuItem").PerformClick());
                Assert.Equal("deutsch", ini.ReadValue("InstallSettings", "Language", ""));
                // Three captions: the maintenance grid headers, firmware grid columns 0, 1 and 3,
                // and the first cell of the curve grid.
                string[] german = { "Datensatz-ID|Wartungstyp|Wartungsdatum", "ID registrieren|Funktionscode|Wert", "Punkt" };
                Assert.Equal(german, Captions(_host));
                // The two language items act as a pair: ticking one unticks the other.
                Assert.False(_host.Run(() => _host.Field<ToolStripMenuItem>("englishToolStripMenuItem").Checked));
                // Clicking the ticked language again keeps it
                _host.Run(() => _host.Field<ToolStripMenuItem>("deutschToolStripMenuItem").PerformClick());
                Assert.True(_host.Run(() => _host.Field<ToolStripMenuItem>("deutschToolStripMenuItem").Checked));
                Assert.Equal(german, Captions(_host));
                // A new window comes up in the stored language
                using (MainFormTests.MainFormHost again = new MainFormTests.MainFormHost(_host))
                {
                    // Built from the same host, so it reads the INI file just written and starts
                    // in German.
                    Assert.True(again.Run(() => again.Field<ToolStripMenuItem>("deutschToolStripMenuItem").Checked));
                    Assert.Equal(german, Captions(again));
                }

                _host.Run(() => _host.Field<ToolStripMenuItem>("englishToolStripMenuItem").PerformClick());
                Assert.Equal("english", ini.ReadValue("InstallSettings", "Language", ""));
                Assert.Equal(new[] { "RecordID|Maintenance Type|Maintenance Date", "RegisterID|FunctionCode|Value", "Point" }, Captions(_host));
                Assert.False(_host.Run(() => _host.Field<ToolStripMenuItem>("deutschToolStripMenuItem").Checked));

                // The window still lays itself out afterwards: the status bar stays at the bottom
                _host.Run(() => _host.Main.Size = new System.Drawing.Size(900, 700));
                // After changing the language, the layout still follows a resize: the status bar's
                // bottom edge must equal the client height.
                Assert.True(_host.WaitUntil(() => _host.Field<StatusStrip>("statusStrip1").Bottom == _host.Main.ClientSize.Height, Timeout),
                    "status bar at " + _host.Run(() => _host.Field<StatusStrip>("statusStrip1").Bounds + " in " + _host.Main.ClientSize));
            }
            finally
            {
                _host.Run(() =>
                {
                    // Sets the ticks back to English even if an assertion failed.
                    _host.Field<ToolStripMenuItem>("englishToolStripMenuItem").Checked = true;
                    _host.Field<ToolStripMenuItem>("deutschToolStripMenuItem").Checked = false;
                });
            }
        }

        /// <summary>
        /// Reads on the window's thread the three captions that a language change affects, in the
        /// order the tests compare them.
        /// </summary>
        private static string[] Captions(MainFormTests.MainFormHost host)
        {
            return host.Run(() => new[]
            {
                string.Join("|", host.Field<DataGridView>("dgvMaintenance").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)),
                string.Join("|", new[] { 0, 1, 3 }.Select(i => host.Field<DataGridView>("dgFirmware1").Columns[i].HeaderText)),
                (string)host.Field<DataGridView>("dataGridViewCurve1").Rows[0].Cells[0].Value
            });
        }

        /// <summary>
        /// Connects and waits for the firmware version, as the user sees the connection made.
        /// </summary>
        private void Connect()
        {
            // Runs on the window's thread, because opening the port updates controls.
            _host.Run(() => _host.Main.OpenPortDefault());
            // A firmware version of 11000 shows the connection has been made and read from.
            Assert.True(_host.WaitUntil(() => CommPort.nfirmwareVer == 11000, Timeout), "no firmware version");
        }

        /// <summary>
        /// What a successful advanced sign-in calls, then the firmware parameters tab.
        /// </summary>
        private void OpenFirmwareTab(bool connect = true)
        {
            // All on the window's thread: sets the advanced-user flag, then calls what the sign-in
            // calls after checking the login.
            _host.Run(() =>
            {
                CommPort.IsAdvancedUser = true;
                if (_host.Main.VerifyLoginDetails())
                {
                    _host.Main.ShowAdancedOptions();
                }
                if (connect)
                {
                    _host.Main.OpenPortDefault();
                }
                // The firmware parameters tab is chosen by its index in Settings.TabIndex.
                _host.Field<TabControl>("tabControlText").SelectedIndex = (int)Settings.TabIndex.FirmWare;
            });
            // Writes made while connecting or selecting the tab are cleared, so tests see only
            // their own.
            _device.ClearWrites();
        }

        /// <summary>
        /// Empties the parameter table the way the user does (remove every row, save), back on the
        /// first tab, disconnected and signed out.
        /// </summary>
        private void CloseFirmwareTab()
        {
            _host.Run(() =>
            {
                Grid().Rows.Clear();
                // Saving the empty table means the next test that opens the tab starts with no
                // rows.
                _host.Field<Button>("btnSave").PerformClick();
                _host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick();
            });
            // A static flag, so it must be reset or later tests would still act as signed in.
            CommPort.IsAdvancedUser = false;
        }

        /// <summary>A click on the first row's Auto Increment box, as the grid takes it.</summary>
        private void ClickAutoIncrement()
        {
            _host.Run(() =>
            {
                // Column 4 is the Auto Increment check box of the first row.
                Grid().CurrentCell = Grid().Rows[0].Cells[4];
                // OnCellContentClick is protected, so it is called through reflection; it raises
                // CellContentClick, which the form handles as a tick or untick.
                typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Grid(), new object[] { new DataGridViewCellEventArgs(4, 0) });
            });
        }

        /// <summary>
        /// The firmware parameters grid; every helper below works on row and column indexes of this
        /// grid.
        /// </summary>
        private DataGridView Grid()
        {
            return _host.Field<DataGridView>("dgFirmware1");
        }

        private string Cell(int row, int column)
        {
            // Returns null while the row does not exist yet or the cell holds no string, so polls
            // keep waiting instead of throwing.
            return _host.Run(() => Grid().Rows.Count > row ? Grid().Rows[row].Cells[column].Value as string : null);
        }

        /// <summary>
        /// Must run on the window's thread. The columns are: 0 register, 1 function code, 2 name, 5
        /// signed, 6 log to file.
        /// </summary>
        private void SetRow(int row, int register, string name, bool signed, bool toFile)
        {
            // Ends the edit the new row starts in, as a click elsewhere does
            Grid().CurrentCell = null;
            // Values are written as text, as a user would type them; the check boxes take
            // booleans.
            DataGridViewCellCollection cells = Grid().Rows[row].Cells;
            cells[0].Value = register.ToString();
            cells[1].Value = "3";
            cells[2].Value = name;
            cells[5].Value = signed;
            cells[6].Value = toFile;
        }

        /// <summary>
        /// Enter in the grid, as the key reaches it.
        /// </summary>
        private void PressEnter()
        {
            // ProcessDialogKey is protected; invoking it through Control's method still runs the
            // DataGridView override, which commits the edit on Enter.
            typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Grid(), new object[] { Keys.Return });
        }

        /// <summary>
        /// Calls a private MainForm handler by name with the given sender; it throws if no method
        /// of that name exists.
        /// </summary>
        private void Invoke(string handler, object sender)
        {
            typeof(MainForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_host.Main, new[] { sender, EventArgs.Empty });
        }

        /// <summary>
        /// Types the path into the file dialog's name box and presses its Save / Open button.
        /// </summary>
        private void AnswerFileDialog(string title, string path)
        {
            // The dialog is a Form found by its title, so "Save As" and "Open" select which button
            // is pressed.
            Form dialog = _host.WaitForForm<Form>(f => f.Text == title);
            _host.Run(() =>
            {
                Label label = dialog.Controls.OfType<Label>().Single(l => l.Text == "File name:");
                // The name box is the combo box closest in height to the "File name:" label.
                dialog.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First().Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text == (title == "Open" ? "Open" : "Save")).PerformClick();
            });
        }

        /// <summary>
        /// Checks and closes a message box, on the thread that shows it.
        /// </summary>
        private void CloseMessage(string title, string text)
        {
            // Messages can come after a long device read, so the wait is twice Timeout.
            Form message = _host.WaitForForm<Form>(f => f.Text == title, 2 * Timeout);
            // A message box created on another thread would report InvokeRequired from the
            // window's thread, and this fails it.
            Assert.False(_host.Run(() => message.InvokeRequired), title + " opened off the window's thread");
            // The text is read from the box's private msgbox_text field, not from its labels.
            Assert.Equal(text, message.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(message));
            // Closed on its own thread, which owns it.
            message.Invoke((MethodInvoker)message.Close);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws when there is no match or more than one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static string Register(XElement configuration, int id)
        {
            // Throws unless exactly one HoldingRegister has that ID, which also catches duplicates
            // in the saved file.
            return configuration.Elements("HoldingRegister").Single(r => r.Element("ID").Value == id.ToString()).Element("Value").Value;
        }

        private static string[] ReadLines(string file)
        {
            // The program keeps appending
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // Splits on the platform's line break and drops empty entries, so a trailing
                // newline does not count as a row.
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private static int[] Distinct(List<int> values)
        {
            // Drops only repeats that follow each other: 10,10,15,20,20,15 gives 10,15,20,15, so
            // the return to 15 is kept.
            return values.Where((v, i) => i == 0 || values[i - 1] != v).ToArray();
        }
    }
}
