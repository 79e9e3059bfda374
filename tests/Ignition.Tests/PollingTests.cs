/*
 * Drives CommPort's polling from the tests. Each test sets UpdatedItems' current tab page and its
 * change flag, opens the port on the fixture's port name, and waits for a chosen CommPort event to
 * carry the page's values. CommPort's events are public delegate fields, so listeners are attached
 * and detached by reflection. MakeHandler compiles a handler of each field's delegate type that
 * passes its arguments as an object array to a lambda. The constructor resets flags in
 * UpdatedItems' static state and fills every empty event field with a no-op handler. Dispose
 * closes the port after each test, so the next WaitFor opens it again.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Ignition.Tests
{
    /// <summary>
    /// UpdatedItems' request lists driven through CommPort against the device stand-in, the way
    /// MainForm drives them: pick a tab page, flag the change, and the page's values arrive.
    /// </summary>
    [Collection("Device")]
    public class PollingTests : IDisposable
    {
        /// <summary>
        /// Supplies the port name and the record of register writes that the write test checks.
        /// </summary>
        private readonly DeviceFixture _device;

        public PollingTests(DeviceFixture device)
        {
            _device = device;
            // UpdatedItems is static and outlives each test instance, so these flags are reset
            // here rather than carried over from an earlier test.
            UpdatedItems.ReadingConfiguration = false;
            UpdatedItems.WritingConfiguration = false;
            UpdatedItems.ReadingEventLogAttribute = false;
            UpdatedItems.ReadingOutPutFlagAttribute = false;
            UpdatedItems.Rs485SetupConfiguration = false;
            // CommPort raises its events without null checks
            foreach (FieldInfo field in EventFields())
            {
                // Only empty fields get the no-op handler, so listeners that are already attached
                // stay in place.
                if (field.GetValue(CommPort.Instance) == null)
                {
                    field.SetValue(CommPort.Instance, MakeHandler(field.FieldType, args => { }));
                }
            }
        }

        public void Dispose()
        {
            CommPort.Instance.Close();
        }

        [Fact]
        public void MonitoringPageReadsTheSpeed()
        {
            // The speed arrives as text and must parse to a positive number.
            object[] args = WaitFor(UpdatedItems.TabPage.Monitoring, "SpeedChanged", a => true);
            Assert.True(int.Parse((string)args[0]) > 0);
        }

        [Fact]
        public void InterpolationPageReadsTable1()
        {
            object[] args = WaitFor(UpdatedItems.TabPage.Interpolation, "InterpolationTable1Changed", a => true);
            // Assert.Equal compares the arrays element by element, so both the order and the
            // length of the table must match.
            Assert.Equal(new short[] { 500, -100, 1000, -150, 1500, -200, 2000, -250, 2500, -300 }, (short[])args[0]);
        }

        [Fact]
        public void CoilGraphsPageReadsOnlyTheSelectedCoil()
        {
            // Selects coil 2 for currents and no coil for voltages, so only one current curve
            // should be requested.
            for (int i = 0; i < 8; i++)
            {
                UpdatedItems.CoilVoltagesSelection[i] = false;
                UpdatedItems.CoilCurrentsSelection[i] = (i == 2);
            }
            int otherCoils = 0;
            // a[1] is the coil index. Events for any other coil are counted and rejected, and only
            // coil 2 is accepted.
            object[] args = WaitFor(UpdatedItems.TabPage.CoilGraphs, "CoilCurrentDataChanged",
                a => { if ((int)a[1] != 2) { otherCoils++; } return (int)a[1] == 2; });
            // The selection arrays are static, so coil 2 is cleared again to keep it out of later
            // tests.
            UpdatedItems.CoilCurrentsSelection[2] = false;
            Assert.Equal(32, ((ushort[])args[0]).Length);
            Assert.Equal(0, otherCoils);
        }

        [Fact]
        public void MaintenancePageReadsTheFirstRecord()
        {
            // Starts at the first record, and the filter takes only the event whose index argument
            // is 0.
            UpdatedItems.MaintenanceLogRecordPointer = 0;
            object[] args = WaitFor(UpdatedItems.TabPage.Maintenance, "MaintenanceLogRecordChanged", a => (int)a[1] == 0);
            Assert.Equal(1, ((byte[])args[0])[0]);
        }

        [Fact]
        public void EventLogPageStoresTheDeviceRecords()
        {
            UpdatedItems.EventLogRecordPointer = 0;
            // The first record stored after this counts as a new table and is always reported
            CommPort.DatabaseTableReady = false;
            // Allows 20 seconds here instead of the default 5.
            object[] args = WaitFor(UpdatedItems.TabPage.EventLog, "EventLogRecordRowsChanged", a => true, 20);
            // The event names the table that was filled, which must be CommPort's current log
            // table.
            Assert.Equal(CommPort.currLogTable, (string)args[0]);
        }

        [Fact]
        public void MisfireConfigPageReadsTheCurveLengthThreshold()
        {
            object[] args = WaitFor(UpdatedItems.TabPage.MisFiringConfig, "VoltageCurvelengthThresholdChanged", a => true);
            Assert.Equal("150", (string)args[0]);
        }

        [Fact]
        public void FirmwarePageReadsTheGridRegisters()
        {
            // The request list is shared with CommPort's polling, so it is changed only under
            // LockerTabPage, the same lock WaitFor uses for the page switch.
            lock (UpdatedItems.LockerTabPage)
            {
                UpdatedItems._ParamRequestItems.Clear();
                UpdatedItems._ParamRequestItems.Add(new ParamRequestItem(45200, 3, 501, 0, 0, 0, 0));
            }
            object[] args = WaitFor(UpdatedItems.TabPage.FirmWareParas, "ParameterdataChanged", a => (int)a[1] == 1);
            lock (UpdatedItems.LockerTabPage)
            {
                // Emptying the list afterwards leaves no parameter request behind for later tests.
                UpdatedItems._ParamRequestItems.Clear();
            }
            Assert.Equal("500", (string)args[0]);
        }

        [Fact]
        public void QueuedWriteGoesOutBeforeTheNextPollAndIsReadBack()
        {
            // Seeing a first cylinder count ensures polling is running before the write is queued.
            WaitFor(UpdatedItems.TabPage.Monitoring, "CylindersChanged", a => true);
            bool echoed = false;
            bool echoedBeforeReadBack = false;
            // The echoed flag is set when CommPort reports the confirmation text for the cylinder
            // write.
            Delegate info = Subscribe("ModbusInfoChanged",
                a => { if ("Numbers of cylinder written.".Equals(a[0])) { echoed = true; } });
            try
            {
                // Old writes are cleared, so WaitForWrite can see only the one queued below.
                _device.ClearWrites();
                lock (UpdatedItems.LockerWritten)
                {
                    // The queue is shared with polling and is filled only under LockerWritten. The
                    // item carries register 41002 and value 4, the same pair WaitForWrite looks
                    // for.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(6, 41002, (ushort)4, 59));
                }
                // Gives the fixture up to 3000 ms to receive that write.
                Assert.True(_device.WaitForWrite(41002, 4, 3000));
                // null keeps the current page. The filter records whether the confirmation had
                // already arrived when the count of 4 is first read back.
                WaitFor(null, "CylindersChanged", a => { echoedBeforeReadBack = echoed; return "4".Equals(a[0]); });
                Assert.True(echoedBeforeReadBack);
            }
            finally
            {
                Unsubscribe("ModbusInfoChanged", info);
                lock (UpdatedItems.LockerWritten)
                {
                    // Runs even after a failed assert, so the count is always queued to go back to
                    // 6.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(6, 41002, (ushort)6, 59));
                }
            }
            // Waits until 6 is read back, so the next test starts from that count.
            WaitFor(null, "CylindersChanged", a => "6".Equals(a[0]));
        }

        /// <summary>
        /// Switches to the page (null keeps the current one), opens the port if needed and waits
        /// for the first raise of the event that accept takes; returns its arguments.
        /// </summary>
        private object[] WaitFor(UpdatedItems.TabPage? page, string eventName, Func<object[], bool> accept, int seconds = 5)
        {
            // got stays null until the first accepted raise, and any later raises are ignored.
            object[] got = null;
            ManualResetEventSlim arrived = new ManualResetEventSlim(false);
            Delegate listener = Subscribe(eventName, a =>
            {
                if (got == null && accept(a))
                {
                    // MainForm's handlers may change a shared array in place later on.
                    got = Array.ConvertAll(a, x => x is Array ? ((Array)x).Clone() : x);
                    arrived.Set();
                }
            });
            try
            {
                // The page and its flag are set together under the lock, so polling sees the
                // switch as a single change.
                if (page.HasValue)
                {
                    lock (UpdatedItems.LockerTabPage)
                    {
                        UpdatedItems.CurrentTabPage = page.Value;
                        UpdatedItems.TabPageChanged = true;
                    }
                }
                // The page is set before this open, so a freshly opened port starts with the page
                // flag already raised.
                if (!CommPort.Instance.IsOpen)
                {
                    Settings.Port.PortName = _device.PortName;
                    CommPort.Instance.Open();
                }
                // A timeout fails the test with the event's name. got is read only after Set has
                // run.
                Assert.True(arrived.Wait(TimeSpan.FromSeconds(seconds)), eventName + " did not arrive");
                return got;
            }
            finally
            {
                // Removing the listener in finally keeps a timed-out wait from leaving a handler
                // that fires during later tests.
                Unsubscribe(eventName, listener);
            }
        }

        private static Delegate Subscribe(string eventName, Action<object[]> body)
        {
            // The new listener is combined with whatever is already attached. The listener itself
            // is returned, so Unsubscribe can remove exactly that delegate.
            FieldInfo field = typeof(CommPort).GetField(eventName);
            Delegate listener = MakeHandler(field.FieldType, body);
            field.SetValue(CommPort.Instance, Delegate.Combine((Delegate)field.GetValue(CommPort.Instance), listener));
            return listener;
        }

        private static void Unsubscribe(string eventName, Delegate listener)
        {
            FieldInfo field = typeof(CommPort).GetField(eventName);
            // Delegate.Remove takes out only the given listener and leaves the others attached.
            field.SetValue(CommPort.Instance, Delegate.Remove((Delegate)field.GetValue(CommPort.Instance), listener));
        }

        private static FieldInfo[] EventFields()
        {
            // CommPort's events are taken to be its public instance fields of a delegate type.
            return typeof(CommPort).GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray();
        }

        /// <summary>
        /// A delegate of any CommPort event type that hands its arguments to body.
        /// </summary>
        private static Delegate MakeHandler(Type delegateType, Action<object[]> body)
        {
            // Builds one parameter per argument of the delegate's Invoke method and boxes each
            // into an object array before calling body. For example, a (string, int) event gives
            // body an array of { text, index }.
            ParameterExpression[] parameters = delegateType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression args = Expression.NewArrayInit(typeof(object),
                parameters.Select(p => (Expression)Expression.Convert(p, typeof(object))));
            return Expression.Lambda(delegateType, Expression.Invoke(Expression.Constant(body), args), parameters).Compile();
        }
    }
}
