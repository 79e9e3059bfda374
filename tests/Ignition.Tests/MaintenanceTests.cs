/*
 * Tests for the Maintenance tab, run against a simulated device connected through the main form.
 * The first test opens the port, selects the tab and compares the grid, flattened by Rows, with
 * the expected records after each command. It checks the values written to register 49004, then
 * clears the register slots of the records it added. The second test fills the log by setting the
 * shared record pointer, calls both add handlers directly and checks that no command was queued.
 * Press waits until a button is enabled before clicking it, and DeleteLast answers the
 * confirmation form that follows.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The Maintenance tab: the device's maintenance log (code 38 at 21000 + 4n) and its
    /// commands (49004 &lt;- 1 adjust, 2 replace, 3 delete last).
    /// </summary>
    [Collection("Device")]
    public class MaintenanceTests : IClassFixture<MainFormTests.MainFormHost>
    {
        private const int Timeout = 10000;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        /// <summary>
        /// Pointing the port settings at the fixture's port makes OpenPortDefault connect to the
        /// simulated device.
        /// </summary>
        public MaintenanceTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            Settings.Port.PortName = device.PortName;
        }

        [Fact]
        public void LogListsTheRecordsAddsAdjustmentAndReplacementAndDeletesTheLastWhenConfirmed()
        {
            _host.Run(() => _host.Main.OpenPortDefault());
            // Writes are cleared after the port opens, so the check on 49004 at the end sees only
            // the commands this test sends.
            _device.ClearWrites();
            try
            {
                _host.Run(() => _host.Field<TabControl>("tabControlText").SelectedIndex = 3);
                // The two seeded records, newest on top
                string seeded = "002|Spark plug replacement. |" + new DateTime(2024, 3, 1).ToShortDateString() +
                    " / 001|Spark plug gap adjustment.|" + new DateTime(2024, 2, 12).ToShortDateString();
                // Each row's cells are joined with "|" and rows with " / ", newest first, so this
                // is the whole grid.
                Assert.True(_host.WaitUntil(() => Rows() == seeded, Timeout), "listed: " + Rows());

                Press("buttonPlugAdjustment");
                // The adjustment gets the next number, 003, is dated today and goes on top of the
                // seeded rows.
                string added = "003|Spark plug gap adjustment.|" + DateTime.Today.ToShortDateString() + " / " + seeded;
                Assert.True(_host.WaitUntil(() => Rows() == added, Timeout), "listed: " + Rows());
                Press("buttonPlugReplacement");
                string replaced = "004|Spark plug replacement. |" + DateTime.Today.ToShortDateString() + " / " + added;
                Assert.True(_host.WaitUntil(() => Rows() == replaced, Timeout), "listed: " + Rows());

                // Answering No must leave the list and the device alone; only the Yes answer sends
                // a delete, which removes record 004 and brings the list back to the added state.
                DeleteLast("No");
                DeleteLast("Yes");
                Assert.True(_host.WaitUntil(() => Rows() == added, Timeout), "listed: " + Rows());
                // The freed slot takes the next record: listed at once, and again after a reconnect
                Press("buttonPlugReplacement");
                // The new replacement takes number 004 again, so the grid reads exactly as it did
                // before the delete.
                Assert.True(_host.WaitUntil(() => Rows() == replaced, Timeout), "listed: " + Rows());
                _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
                Assert.True(_host.WaitUntil(() => Rows() == "", Timeout), "listed after a disconnect: " + Rows());
                _host.Run(() => _host.Main.OpenPortDefault());
                Assert.True(_host.WaitUntil(() => Rows() == replaced, Timeout), "listed after a reconnect: " + Rows());
                // Trace: adjust 1, replace 2, delete 3 (the No answer writes nothing), then
                // replace 2 again.
                Assert.Equal(new[] { 1, 2, 3, 2 }, _device.Writes(49004));
            }
            finally
            {
                // The cleanup runs even after a failed assertion: it returns to the first tab and
                // disconnects, so the next test starts disconnected.
                _host.Run(() =>
                {
                    _host.Field<TabControl>("tabControlText").SelectedIndex = 0;
                    _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick();
                });
                // With four registers per record at 21000 + 4n, 21008 to 21015 are the slots of
                // records 003 and 004 that this test added; the seeded records in 21000 to 21007
                // stay.
                for (int a = 21008; a < 21016; a++)
                {
                    _device.SetRegister(a, 0);
                }
            }
            // Disconnecting empties the list
            Assert.Equal("", Rows());
        }

        [Fact]
        public void FullLogRefusesNewRecordsWithItsMessage()
        {
            // A pointer of 499 makes both add handlers treat the log as full.
            UpdatedItems.MaintenanceLogRecordPointer = 499;
            try
            {
                foreach (string handler in new[] { "buttonPlugAdjustment_Click", "buttonPlugReplacement_Click" })
                {
                    // The handlers are called directly instead of through the buttons, so the
                    // button's enabled state plays no part; each call ends with a box captioned
                    // Maintenance Log.
                    _host.CloseMessageBox(() => _host.Handler(handler), "Maintenance Log");
                }
                // WrittenItems is shared with the code that queues writes, so it is read under
                // LockerWritten.
                lock (UpdatedItems.LockerWritten)
                {
                    Assert.DoesNotContain(UpdatedItems.WrittenItems, w => w.RegisterAddress == 49004);
                }
            }
            finally
            {
                // The pointer is reset even on failure, so later tests can still add records.
                UpdatedItems.MaintenanceLogRecordPointer = 0;
            }
        }

        /// <summary>
        /// Clicks the button once it is enabled (the buttons are disabled while records are listed).
        /// </summary>
        private void Press(string name)
        {
            Button button = _host.Field<Button>(name);
            Assert.True(_host.WaitUntil(() => button.Enabled, Timeout), name + " stayed disabled");
            // The click is posted instead of run, so the test can go on while a dialog opened by
            // the click waits for an answer; DeleteLast relies on this.
            _host.Post(() => button.PerformClick());
        }

        /// <summary>
        /// Clicks "Delete last" and answers its question.
        /// </summary>
        private void DeleteLast(string answer)
        {
            Press("buttonDeleteLast");
            // The answer buttons are found by their text on the form captioned Important Question;
            // Single fails the test if there is not exactly one match.
            Form question = _host.WaitForForm<Form>(f => f.Text == "Important Question");
            _host.Run(() => question.Controls.OfType<Button>().Single(b => b.Text == answer).PerformClick());
        }

        private string Rows()
        {
            // An empty grid gives "", which the disconnect checks compare against.
            return _host.Run(() => string.Join(" / ", _host.Field<DataGridView>("dgvMaintenance").Rows.Cast<DataGridViewRow>()
                .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)))));
        }
    }
}
