/*
 * Drives the main window's Event Log tab and its dialogs through the shared form host against the
 * device fixture. Each test connects with Open, waits for records to reach the grid, then works
 * controls found by field name or by reflection, and checks the grid, the SQLite table or the
 * registers written. The constructor empties the table, the grid and the record pointer so each
 * test reads as if for the first time, and Dispose returns to tab 0 and disconnects. The host and
 * device are shared, so any test that changes settings, registers or stored rows puts them back in
 * a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The Event Log tab (the device's records, code 30, stored in SQLite and shown in pages), its
    /// two dialogs and Setup > Event Log Maintenance, against the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class EventLogTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        /// <summary>
        /// Upper bound in milliseconds for each wait, since the grid fills from a worker some time
        /// after the UI action.
        /// </summary>
        private const int Timeout = 60000;
        /// <summary>
        /// Internal, so the rest of the test assembly can reach the table name that is counted,
        /// cleared and emptied by maintenance.
        /// </summary>
        internal const string Table = "eventlog_0000000000010002_11000_SN123456";

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        public EventLogTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            Settings.Port.PortName = device.PortName;
            // Every record is new to the database and to the view, as on a first read
            if (CommPort.LogDatabase.TableExists(Table))
            {
                // The TableExists guard skips clearing on a run where no table has been created
                // yet.
                CommPort.LogDatabase.ClearTable(Table);
            }
            // Runs through the host on the UI thread, as WinForms controls require.
            _host.Run(() => _host.Main.ClearLogDatagrid());
            // and is read from the first one
            UpdatedItems.EventLogRecordPointer = 0;
        }

        public void Dispose()
        {
            _host.Run(() =>
            {
                // Leaves the Event Log tab before disconnecting; each test's Open selects tab 4
                // again.
                _host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick();
            });
        }

        [Fact]
        public void FirstReadShowsEveryRecordNewestFirstAndThePagesReachThemAll()
        {
            // 45 records, 22 hours apart: more than a page, read while the first one reloads the grid
            DateTime first = new DateTime(2024, 1, 1, 6, 0, 0);
            // Record n fills 52 registers from 10000 + 52·(n−1), 51 words plus the CRC, so record
            // 2 starts at 10052 and record 45 at 12288.
            for (int n = 1; n <= 45; n++)
            {
                // Record n is stamped 22·(n−1) hours after the first, so record 2 falls at 04:00
                // on the next day.
                _device.SetRegisters(10000 + 52 * (n - 1), Record(n, first.AddHours(22 * (n - 1))));
            }
            try
            {
                Open();
                // Range(45, 1) means all 45 ids in descending order, newest first.
                Assert.True(_host.WaitUntil(() => Ids().SequenceEqual(Range(45, 1)), Timeout), "shown: " + string.Join(",", Ids()));
                // Each of the 45 records is also stored in the table, not only shown.
                Assert.Equal("45", CommPort.LogDatabase.ExecuteScalar("SELECT COUNT(*) FROM " + Table));

                _host.Run(() =>
                {
                    // Enter is raised before the index changes and the commit handler after it,
                    // because setting SelectedIndex in code raises no SelectionChangeCommitted.
                    _host.Handler("comboBoxRecordsPerPage_Enter");
                    _host.Field<ComboBox>("comboBoxRecordsPerPage").SelectedIndex = 0;
                    _host.Handler("comboBoxRecordsPerPage_SelectionChangeCommitted");
                });
                // Index 0 gives 20 rows a page: 45..26, then 25..6, then 5..1 on the last page.
                Assert.Equal(Range(45, 26), Ids());
                Page("buttonNextPage", Range(25, 6));
                Page("buttonNextPage", Range(5, 1));
                // Previous walks back through the same pages, so the page offsets are checked in
                // both directions.
                Page("buttonPreviousPage", Range(25, 6));
                Page("buttonPreviousPage", Range(45, 26));

                // One week back from the newest record's day
                _host.Run(() =>
                {
                    // Mono's WindowsFormsSynchronizationContext posts to the first UI thread of the
                    // process, gone with an earlier test class's window: the reload worker reports
                    // to the pool, as for the reloads the device starts.
                    SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                    _host.Field<ComboBox>("cbDays").SelectedIndex = 1;
                    _host.Handler("cbLogViewDaysChanged");
                });
                // Record 45 is 968 hours (40 days 8 hours) after the first, so from is midnight
                // seven days before that record's day.
                DateTime from = first.AddHours(22 * 44).Date.AddDays(-7);
                // A whole day counts, so records 37..45 are kept: record 37 is 798 hours in, on
                // day 33, and record 36 is on day 32.
                int[] week = Range(45, 1).Where(n => first.AddHours(22 * (n - 1)).Date >= from).ToArray();
                Assert.True(_host.WaitUntil(() => Ids().SequenceEqual(week), Timeout), "shown: " + string.Join(",", Ids()));
            }
            finally
            {
                // Sets LogViewDays back to 0 in both the ini file and Settings, so the week choice
                // does not carry into later tests.
                new IniFile("C:/IgnitionData/" + "\\Ignition.ini").WriteValue("Option", "LogViewDays", 0);
                Settings.Option.LogViewDays = 0;
                Dispose();
                // Seeded anew
                _device.Stop();
                // Restarting the device reseeds it, replacing the 45 records with the five the
                // other tests wait for.
                _device.Start();
            }
        }

        [Fact]
        public void ChosenEventTypesAndParametersAreTheOnesShown()
        {
            Open();
            WaitForLog();
            // Posted rather than run, so the test thread stays free to find the dialog while the
            // click is handled.
            _host.Post(() => _host.Field<Button>("btnlogParameterView").PerformClick());
            FormEventLogView view = _host.WaitForForm<FormEventLogView>();
            try
            {
                _host.Run(() =>
                {
                    CheckedListBox types = DialogTests.Find<CheckedListBox>(view, "lbParameterAttributeType");
                    // Only item 0 stays checked; the finally block turns EventTypeWarning and
                    // EventTypeError back on.
                    types.SetItemChecked(1, false);
                    types.SetItemChecked(2, false);
                    // The first parameter slot, taken from the dialog's private combo box array.
                    ComboBox slot = Combos(view)[0];
                    slot.SelectedItem = "Raw speed";
                    // Called by hand, because setting SelectedItem in code raises no commit.
                    DialogTests.Handler(view, "comboBox_SelectionChangeCommitted", slot);
                    DialogTests.Find<Button>(view, "btnClose").PerformClick();
                });
                // Records 4 and 1 are the information events
                Assert.True(_host.WaitUntil(() => Ids().SequenceEqual(new[] { 4, 1 }), Timeout), "shown: " + string.Join(",", Ids()));
                // The chosen parameter shows as the visible raw_speed column of the main grid.
                Assert.True(_host.Run(() => _host.Field<DataGridView>("dataGridViewEventRecord").Columns["raw_speed"].Visible));
            }
            finally
            {
                IniFile ini = new IniFile("C:/IgnitionData/" + "\\Ignition.ini");
                ini.WriteValue("Option", "EventTypeWarning", 1);
                ini.WriteValue("Option", "EventTypeError", 1);
                // Removes the stored parameter choice so later tests start without it.
                CommPort.LogDatabase.ExecuteNonQuery("delete from LogView_Parameter where SeqNo = 0");
            }
        }

        [Fact]
        public void DeviceLogConfigurationShowsTheDeviceSlotsAndWritesAChoice()
        {
            Open();
            WaitForLog();
            Button configure = _host.Field<Button>("buttonSetLogParas");
            // PerformClick does nothing on a disabled button, so the test waits for the button to
            // be enabled.
            Assert.True(_host.WaitUntil(() => configure.Enabled, Timeout));
            _host.Post(() => configure.PerformClick());
            FormEventLogConfig config = _host.WaitForForm<FormEventLogConfig>();
            ComboBox[] slots = Combos(config);
            try
            {
                // Seeded: 45700 = 32000, 45706 empty
                Assert.True(_host.WaitUntil(() => slots[0].Text == "Raw Speed" && slots[6].Text == "", Timeout), "slot 1: " + _host.Run(() => slots[0].Text));
                // Drops earlier writes, so WaitForWrite sees only the one this choice causes.
                _device.ClearWrites();
                _host.Run(() =>
                {
                    // Raises Enter, Click and the commit around the selection, in the order a
                    // user's pick would.
                    DialogTests.Handler(config, "comboBox_Enter", slots[6]);
                    DialogTests.Handler(config, "comboBox_Click", slots[6]);
                    slots[6].SelectedItem = "Filtered Speed";
                    DialogTests.Handler(config, "comboBox_SelectionChangeCommitted", slots[6]);
                });
                // Slot 1 maps to 45700, so slot 7 is 45706; Filtered Speed is written as 32001.
                Assert.True(_device.WaitForWrite(45706, 32001, Timeout), "slot 7 was not written");
                Assert.True(_host.WaitUntil(() => slots[6].Text == "Filtered Speed", Timeout), "slot 7 was not read back");
            }
            finally
            {
                _host.Run(() => config.Close());
                // Register 45706 is set back to 65534 for the tests that follow.
                _device.SetRegister(45706, 65534);
            }
        }

        [Fact]
        public void MaintenanceListsTheStoredLogShowsItOfflineAndDeletesIt()
        {
            Open();
            WaitForLog();
            // The five records must be stored before maintenance can list them.
            Assert.Equal("5", CommPort.LogDatabase.ExecuteScalar("SELECT COUNT(*) FROM " + Table));
            ToolStripMenuItem item = _host.Field<ToolStripMenuItem>("eventLogMaintenceToolStripMenuItem");
            _host.Post(() => item.PerformClick());
            EventLogMaintence maintenance = _host.WaitForForm<EventLogMaintence>();
            DataGridView devices = DialogTests.Find<DataGridView>(maintenance, "dgEventLog");
            try
            {
                // Joins only the visible cells of the first row: the number, device name, serial
                // and record count.
                Assert.Equal("65538|IGN Demo Unit|SN123456|5", _host.Run(() => string.Join("|",
                    devices.Rows[0].Cells.Cast<DataGridViewCell>().Where(c => c.Visible).Select(c => c.Value))));

                // A mouse press on the row comes before each button press.
                ClickCell(devices);
                _host.Post(() => DialogTests.Find<Button>(maintenance, "btnView").PerformClick());
                EventlogViewForm offline = _host.WaitForForm<EventlogViewForm>();
                Assert.Equal(5, _host.Run(() => DialogTests.Find<DataGridView>(offline, "dgLogView").Rows.Count));
                _host.Run(() => offline.Close());

                ClickCell(devices);
                _host.Post(() => DialogTests.Find<Button>(maintenance, "btnDelete").PerformClick());
                // Posted because Delete may block on a modal window; the finally block closes any
                // that stay open.
                Assert.True(_host.WaitUntil(() => devices.Rows.Count == 0, Timeout), "the log was not deleted from the list");
                // Deleting from the list also empties the SQLite table.
                Assert.Equal("0", CommPort.LogDatabase.ExecuteScalar("SELECT COUNT(*) FROM " + Table));
            }
            finally
            {
                // A message box a failure left open first
                _host.Run(() => Application.OpenForms.Cast<Form>().Where(f => f != _host.Main).Reverse().ToList().ForEach(f => f.Close()));
            }
        }

        /// <summary>Connects and shows the Event Log tab.</summary>
        private void Open()
        {
            Jobs.Connect(_host, _device);
            // Index 4 is the Event Log tab.
            _host.Run(() => _host.Field<TabControl>("tabControlText").SelectedIndex = 4);
        }

        /// <summary>
        /// Waits, as a user waits for the log to load, until the five seeded records are shown
        /// and the reload is over; the reader then has no record left to hand the window.
        /// </summary>
        private void WaitForLog()
        {
            // IsLogDataUpdate is checked too, since all five rows can show while a reload is still
            // running.
            Assert.True(_host.WaitUntil(() => Ids().SequenceEqual(Range(5, 1)) && !MainForm.IsLogDataUpdate, Timeout), "shown: " + string.Join(",", Ids()));
            Jobs.WaitForReader(_host);
        }

        private void Page(string button, int[] expected)
        {
            // No wait follows the click: the grid is read right after it.
            _host.Run(() => _host.Field<Button>(button).PerformClick());
            Assert.Equal(expected, Ids());
        }

        /// <summary>A mouse press on the first row's second cell, as the grid receives it.</summary>
        private void ClickCell(DataGridView grid)
        {
            _host.Run(() =>
            {
                // With cutOverflow true the rectangle is clipped to the visible part, and the
                // press lands at its centre.
                Rectangle cell = grid.GetCellDisplayRectangle(1, 0, true);
                // OnMouseDown is protected, so reflection hands the grid the press as real input
                // would.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0) });
            });
        }

        private int[] Ids()
        {
            // Convert.ToInt32 accepts whatever numeric type the log_id column holds.
            return _host.Run(() => _host.Field<DataGridView>("dataGridViewEventRecord").Rows.Cast<DataGridViewRow>()
                .Select(r => Convert.ToInt32(r.Cells["log_id"].Value)).ToArray());
        }

        private static int[] Range(int newest, int oldest)
        {
            // Range(45, 26) gives 20 ids from 45 down to 26; if newest is below oldest the count
            // is negative and Enumerable.Range throws.
            return Enumerable.Range(oldest, newest - oldest + 1).Reverse().ToArray();
        }

        private static ComboBox[] Combos(Form form)
        {
            // Both dialogs hold this private array, so one reflection call serves the view and the
            // config form.
            return (ComboBox[])form.GetType().GetField("comboBoxParameterLogInRecord", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Event record n as the device holds it: 51 registers (r1 number, r2/r3 batch/device id,
        /// r4 type, r5 count, r6 attribute 1..3 in turn, r7..r9 the time), little-endian inside,
        /// then their CRC.
        /// </summary>
        private static ushort[] Record(int n, DateTime time)
        {
            // Cycles 1, 2, 3, so record 4 gets 1 and record 5 gets 2.
            int attribute = 1 + (n - 1) % 3;
            // r[0] and r[10..50] stay zero.
            int[] r = new int[51];
            r[1] = n;
            r[2] = 1;
            r[3] = 2;
            r[4] = attribute;
            r[5] = 1;
            r[6] = attribute;
            // Packs two fields, the first in the low byte: 06:30 gives 6 | 30<<8 = 7686.
            r[7] = time.Hour | (time.Minute << 8);
            r[8] = time.Second | (time.Day << 8);
            // The year is kept as its offset from 2000, in the high byte.
            r[9] = time.Month | ((time.Year - 2000) << 8);
            // The CRC covers 102 bytes, each word written low byte first.
            byte[] crc = ModbusUtility.CalculateCrc(r.SelectMany(v => new[] { (byte)v, (byte)(v >> 8) }).ToArray());
            // Each word's bytes are swapped for the register, and the CRC's two bytes fill the
            // 52nd register in order.
            return r.Select(v => (ushort)(((v & 0xFF) << 8) | (v >> 8))).Concat(new[] { (ushort)((crc[0] << 8) | crc[1]) }).ToArray();
        }
    }
}
