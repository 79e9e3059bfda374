/*
 * Checks support code against local files: the Modbus CRC of a fixed request, the insert and
 * update steps on an event log table in a new SQLite file, and an ini file written and read back
 * through a path that mixes slash styles. ComPortInfoTests, in the Device collection, checks that
 * the fixture's port is listed with the adapter name that firmware updates require.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Ignition.Tests
{
    public class SupportTests
    {
        [Fact]
        public void CrcOfAReadRequestComesLowByteFirst()
        {
            byte[] request = { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A };
            // The expected pair is the CRC's low byte followed by its high byte.
            Assert.Equal(new byte[] { 0xC5, 0xCD }, ModbusUtility.CalculateCrc(request));
        }

        /// <summary>
        /// The steps CommPort.CollectEventRecord takes: a new log_id is inserted, the same log_id
        /// with another CRC is updated, and the type text comes from the shipped event_type_1.
        /// </summary>
        [Fact]
        public void EventRecordIsInsertedThenUpdatedWhenItsCrcChanges()
        {
            // A unique name keeps runs from sharing a database. The finally block deletes the
            // file.
            string file = Path.Combine(Path.GetTempPath(), "ignition-support-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                // The test queries event_type_1 and event_attribute without creating them, so they
                // must come with the database that SqLiteDatabase opens.
                SqLiteDatabase db = new SqLiteDatabase(file);
                const string table = "eventlog_0000000000010002_11000";
                db.ExecuteNonQuery("CREATE TABLE " + table + " ([id] integer PRIMARY KEY AUTOINCREMENT, [log_id] integer NOT NULL, " +
                                   "[running] text, [event_type_id] integer, [event_attribute_id] integer, [crc_no] integer NOT NULL)");
                // Integer and text columns go in separate dictionaries. crc_no holds the same
                // value as the CRC bytes checked above.
                Dictionary<string, int> integerData = new Dictionary<string, int> { { "log_id", 7 }, { "crc_no", 0xC5CD } };
                // The apostrophe checks that a text value survives being stored and read back.
                Dictionary<string, string> textRows = new Dictionary<string, string>
                {
                    { "event_type_id", "5" }, { "event_attribute_id", "3" }, { "running", "it's running" }
                };

                // With a log_id only, RowExists ignores the CRC. The overload with a CRC must
                // match both values.
                Assert.False(db.RowExists(table, "7"));
                db.InsertMulti(table, integerData, textRows, new Dictionary<string, DateTime>());
                Assert.True(db.RowExists(table, "7"));
                Assert.True(db.RowExists(table, 7, 0xC5CD));
                Assert.False(db.RowExists(table, 7, 0x1234));

                textRows["event_type_id"] = "6";
                // Sets the text columns and the new CRC on rows matching the where clause. The
                // result must be 1 because exactly one row matches.
                Assert.Equal(1, db.Update(table, textRows, 0x1234, "log_id = 7 "));
                Assert.True(db.RowExists(table, 7, 0x1234));
                // The running text is unchanged after the update, apostrophe included.
                Assert.Equal("it's running", db.ExecuteScalar("SELECT running FROM " + table + " WHERE log_id = 7"));
                // Type id 6, set by the update, joins to "Event 6" in event_type_1.
                Assert.Equal("Event 6", db.ExecuteScalar("SELECT event_type_text FROM " + table +
                                                         " LEFT JOIN event_type_1 ON event_type_1.type_id = " + table + ".event_type_id"));
                Assert.Equal("Error", db.ExecuteScalar("SELECT event_attribute_text FROM event_attribute WHERE attribute_id = 3"));
                // No row has log_id 8, and the result expected then is an empty string.
                Assert.Equal("", db.ExecuteScalar("SELECT running FROM " + table + " WHERE log_id = 8"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void IniValueWrittenThroughTheProgramsWindowsStylePathIsReadBack()
        {
            // Same form as the program's "C:/IgnitionData/" + "\\Ignition.ini", in a folder that
            // does not exist yet.
            string folder = Path.Combine(Path.GetTempPath(), "IgnitionData-" + Guid.NewGuid().ToString("N"));
            // Produces folder + "/\Ignition.ini", and the Exists check below expects that to land
            // as Ignition.ini inside folder.
            string path = folder + "/" + "\\Ignition.ini";
            try
            {
                // The folder does not exist yet, so it must be created on the way to the first
                // write.
                IniFile ini = new IniFile(path);
                ini.WriteValue("Option", "LogViewDays", 7);
                ini.WriteValue("InstallSettings", "Language", "deutsch");
                // Writing the key a second time must replace the 7 with 31.
                ini.WriteValue("Option", "LogViewDays", 31);

                // A second instance on the same path must read back what the first one wrote.
                IniFile again = new IniFile(path);
                Assert.True(File.Exists(Path.Combine(folder, "Ignition.ini")));
                Assert.Equal(31, again.ReadValue("Option", "LogViewDays", 0));
                // A key that was never written returns the default that is passed in, 1.
                Assert.Equal(1, again.ReadValue("Option", "EventTypeError", 1));
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }

    [Collection("Device")]
    public class ComPortInfoTests
    {
        private readonly DeviceFixture _device;

        public ComPortInfoTests(DeviceFixture device)
        {
            _device = device;
        }

        /// <summary>
        /// The firmware update goes ahead only for a port whose DeviceID names FTDI.
        /// </summary>
        [Fact]
        public void TheDevicesPortIsListedAsAnFtdiAdapter()
        {
            // Single fails if the fixture's port is missing from the list or appears more than
            // once.
            ComPortInfo port = CommPort.Instance.GetAvailablePorts().Single(p => p.Name == _device.PortName);
            Assert.Contains("FTDI", port.DeviceID);
        }
    }
}
