/*
 * Opens the dialogs of the main window through their menu items and checks what reaches the device
 * program held by DeviceFixture. A new instance per test connects in the constructor and clears
 * the recorded writes, so WaitForWrite and Writes see only that test's writes, and Dispose clicks
 * Disconnect afterwards. Menu waits until the item is enabled and posts the click; the dialog is
 * then found by type, and its controls and private handlers are reached through Find and Handler
 * inside _host.Run. Message boxes are closed through CloseMessageBox by their title, and
 * registers, users and flags a test changes are put back in its finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// The dialogs MainForm opens, each from its menu item, against the device stand-in.
    /// </summary>
    [Collection("Device")]
    public class DialogTests : IClassFixture<MainFormTests.MainFormHost>, IDisposable
    {
        /// <summary>
        /// Upper bound in milliseconds for each wait on the window or the device.
        /// </summary>
        private const int Timeout = 10000;

        private readonly DeviceFixture _device;
        private readonly MainFormTests.MainFormHost _host;

        public DialogTests(DeviceFixture device, MainFormTests.MainFormHost host)
        {
            _device = device;
            _host = host;
            // Connecting first is what enables the menu items the tests click.
            Jobs.Connect(_host, _device);
            _device.ClearWrites();
        }

        public void Dispose()
        {
            _host.Run(() => _host.Field<ToolStripMenuItem>("disconnectToolStripMenuItem").PerformClick());
        }

        [Fact]
        public void SynchronizeWritesThePcClockToTheDevice()
        {
            Menu("synchronizeToolStripMenuItem");
            FormSynchronizeTime dialog = _host.WaitForForm<FormSynchronizeTime>();
            _host.Run(() => Find<Button>(dialog, "buttonSynchronize").PerformClick());

            // 46000..46005 = hour, min, sec, day, month, year
            Assert.True(_device.WaitForWrite(46005, DateTime.Now.Year, Timeout), "the year was not written");
            // Writes returns every month value written since the clear, so it is checked only
            // after the year at 46005 has arrived.
            Assert.Contains(DateTime.Now.Month, _device.Writes(46004));
        }

        [Fact]
        public void Rs485SetupShowsTheDeviceValuesWritesChangesAndRefusesABadSlaveId()
        {
            Menu("Rs485SetupMenuiItem");
            RS485Setup dialog = _host.WaitForForm<RS485Setup>();
            // Found once here and read again inside each later wait.
            TextBox slaveId = Find<TextBox>(dialog, "textBoxSlaveId");
            try
            {
                // Seeded: baud rate index 4, slave id 1
                Assert.True(_host.WaitUntil(() => Find<ComboBox>(dialog, "comboBoxBaudRate").Text == "19200" && slaveId.Text == "1", Timeout),
                    "the device's values were not shown");

                _host.Run(() =>
                {
                    // The Enter handler runs before the change, as when a user moves into the box.
                    Handler(dialog, "textBoxSlaveId_Enter");
                    slaveId.Text = "300";
                });
                // 300 is refused with a message box titled "RS485 Setup", which is closed, and the
                // box must go back to the device's value 1.
                _host.CloseMessageBox(() => Handler(dialog, "textBoxSlaveId_Leave"), "RS485 Setup");
                Assert.True(_host.WaitUntil(() => slaveId.Text == "1", Timeout), "the refused slave id was kept");

                _host.Run(() =>
                {
                    Handler(dialog, "comboBoxBaudRate_Enter");
                    Find<ComboBox>(dialog, "comboBoxBaudRate").SelectedIndex = 3;
                    // Setting SelectedIndex in code doesn't raise SelectionChangeCommitted, so its
                    // handler is called directly.
                    Handler(dialog, "comboBoxBaudRate_SelectionChangeCommitted");
                    // Typed and ended with Enter
                    Assert.True(slaveId.Focus());
                    slaveId.Text = "5";
                    // OnKeyPress is protected, so reflection raises KeyPress with '\r' as pressing
                    // Enter would.
                    typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(slaveId, new object[] { new KeyPressEventArgs('\r') });
                    Find<CheckBox>(dialog, "checkBoxPlcFlag").Checked = true;
                    Handler(dialog, "checkBoxPlcFlag_Click");
                });

                Assert.True(_device.WaitForWrite(41011, 3, Timeout), "baud rate index not written");
                Assert.True(_device.WaitForWrite(41012, 5, Timeout), "slave id not written");
                Assert.True(_device.WaitForWrite(41013, 1, Timeout), "PLC flag not written");
                // The refused 300 must never have reached the device.
                Assert.DoesNotContain(300, _device.Writes(41012));
            }
            finally
            {
                _host.Run(() => dialog.Close());
                // Restores the seeded values 4, 1 and 0 whatever the outcome.
                _device.SetRegister(41011, 4);
                _device.SetRegister(41012, 1);
                _device.SetRegister(41013, 0);
            }
        }

        [Fact]
        public void DeviceNameIsWrittenAndReadBack()
        {
            // Saves registers 40200 to 40209 so the finally block can write each back.
            int[] seed = Enumerable.Range(40200, 10).Select(a => _device.ReadRegister(a)).ToArray();
            Menu("toolStripDevice");
            FormDevice dialog = _host.WaitForForm<FormDevice>();
            try
            {
                // Writing while the new name is still empty gives a message box titled "Device
                // Name", closed here.
                _host.CloseMessageBox(() => Find<Button>(dialog, "buttonWrite").PerformClick(), "Device Name");
                _host.Run(() =>
                {
                    Find<TextBox>(dialog, "textBoxNewName").Text = "Test Unit 7";
                    Find<Button>(dialog, "buttonWrite").PerformClick();
                });

                // Two characters per register, the first in the high byte: "Te" is 84 << 8 | 101 =
                // 21605.
                Assert.True(_device.WaitForWrite(40200, ('T' << 8) | 'e', Timeout), "the name was not written");
                // "Test Unit 7" has 11 characters, so 40205 holds '7' with a zero low byte: 55 <<
                // 8 = 14080.
                Assert.True(_device.WaitForWrite(40205, ('7' << 8), Timeout), "the name was not NUL terminated");
                Assert.True(_host.WaitUntil(() => Find<Label>(dialog, "labelCurrentNameValue").Text == "Test Unit 7", Timeout),
                    "the name was not read back");
                // The main window's title must show the name read back as well.
                Assert.Contains("Test Unit 7", _host.Run(() => _host.Main.Text));
            }
            finally
            {
                _host.Run(() => dialog.Close());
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
            // Files present before the start, so Except can tell the new CSV apart.
            string[] before = LogFiles(folder);
            Menu("logToolStripMenuItem");
            CommonPaprasForm dialog = _host.WaitForForm<CommonPaprasForm>();
            try
            {
                // Starting with no register rows gives a message box titled "Parameters Log".
                _host.CloseMessageBox(() => Find<Button>(dialog, "buttonStart").PerformClick(), "Parameters Log");
                _host.Run(() =>
                {
                    // One row with 40100 and 2; the header checked below then lists 40100 and
                    // 40101.
                    Find<DataGridView>(dialog, "dataGridViewRegisters").Rows.Add("40100", "2");
                    Find<Button>(dialog, "buttonStart").PerformClick();
                });
                string file = null;
                // The assignment inside the lambda keeps the found file for after the wait.
                Assert.True(_host.WaitUntil(() => (file = LogFiles(folder).Except(before).FirstOrDefault()) != null, Timeout),
                    "no LoggedParameters CSV was created");
                _host.Run(() => Find<Button>(dialog, "buttonStop").PerformClick());

                // The file is written out when the row in progress is complete
                Assert.True(_host.WaitUntil(() => ReadLines(file).Length >= 2, Timeout), "the CSV was not completed");
                string[] lines = ReadLines(file);
                Assert.Equal("40100,40101,", lines[0]);
                Assert.Equal("1,2,", lines[1]);
            }
            finally
            {
                _host.Run(() => dialog.Close());
            }
            // MainForm's polling is back on its own tab
            Assert.Equal(UpdatedItems.TabPage.Monitoring, UpdatedItems.CurrentTabPage);
        }

        [Fact]
        public void SignInRefusesAWrongEntryAndUnlocksTheAdvancedOptionsOnARightOne()
        {
            // No user is shipped: one is added for this test only
            IDictionary users = (IDictionary)typeof(AdvancedUser).GetField("Users", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            object user = Activator.CreateInstance(typeof(AdvancedUser).GetNestedType("UserEntry", BindingFlags.NonPublic), true);
            user.GetType().GetField("PasswordHash").SetValue(user,
                typeof(AdvancedUser).GetMethod("HashPassword", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "right" }));
            users["tester"] = user;
            Menu("advancedUserToolStripMenuItem");
            AdvancedUser dialog = _host.WaitForForm<AdvancedUser>();
            try
            {
                _host.Run(() =>
                {
                    Find<TextBox>(dialog, "textBoxUser").Text = "tester";
                    Find<TextBox>(dialog, "textBoxPassword").Text = "wrong";
                });
                // A wrong password gives a message box titled "Advanced User"; the flag must stay
                // false and the dialog open.
                _host.CloseMessageBox(() => Find<Button>(dialog, "buttonLogin").PerformClick(), "Advanced User");
                Assert.False(CommPort.IsAdvancedUser);
                Assert.True(_host.Run(() => dialog.Visible), "the sign-in closed on a wrong entry");

                _host.Run(() =>
                {
                    Find<TextBox>(dialog, "textBoxPassword").Text = "right";
                    Find<Button>(dialog, "buttonLogin").PerformClick();
                });
                ToolStripMenuItem menuItem = _host.Field<ToolStripMenuItem>("advancedUserToolStripMenuItem");
                // Waits for the menu item to turn disabled, then checks the flag and the two tabs
                // added for advanced users.
                Assert.True(_host.WaitUntil(() => !menuItem.Enabled, Timeout), "the menu item stayed enabled");
                Assert.True(CommPort.IsAdvancedUser);
                string[] tabs = _host.Run(() => _host.Field<TabControl>("tabControlText").TabPages.Cast<TabPage>().Select(p => p.Name).ToArray());
                Assert.Contains("MisfireConfig", tabs);
                Assert.Contains("FirmwareParam", tabs);
            }
            finally
            {
                // The user list and IsAdvancedUser are static and the menu item belongs to the
                // shared window, so all are reset for later tests.
                users.Remove("tester");
                CommPort.IsAdvancedUser = false;
                _host.Run(() =>
                {
                    dialog.Close();
                    _host.Field<ToolStripMenuItem>("advancedUserToolStripMenuItem").Enabled = true;
                });
            }
        }

        /// <summary>
        /// Clicks a menu item once the connection has enabled it; it may open a modal dialog.
        /// </summary>
        private void Menu(string item)
        {
            ToolStripMenuItem menuItem = _host.Field<ToolStripMenuItem>(item);
            // The item is enabled once the connection is up; the failure names the item.
            Assert.True(_host.WaitUntil(() => menuItem.Enabled, Timeout), item + " is not enabled");
            // Posted so a modal dialog opened by the click does not hold the test thread.
            _host.Post(() => menuItem.PerformClick());
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; Single throws if none or more than one has the name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        internal static void Handler(Form form, string name, object sender = null)
        {
            // Calls a private instance handler with sender defaulting to the form and
            // EventArgs.Empty, the (object, EventArgs) form every handler here takes.
            form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { sender ?? form, EventArgs.Empty });
        }

        private static string[] LogFiles(string folder)
        {
            // An empty array while the folder does not exist yet, as before the first log.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "LoggedParameters-*.csv") : new string[0];
        }

        private static string[] ReadLines(string file)
        {
            // ReadWrite sharing lets the CSV be read while the dialog may still hold it open.
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                // Empty entries are dropped and a trailing '\r' trimmed, so lines ended by "\r\n"
                // compare equal.
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(l => l.TrimEnd('\r')).ToArray();
            }
        }
    }
}
