// Part of the device stand-in (see Program.cs): the controller's one 65536-register space,
// served to function 3 and 4 alike, with the clock, the live values and the commands it acts on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Ignition.Device
{
    public class RegisterBank
    {
        // Addresses are the registers that the program reads and writes (Ignition/src/Ignition/CommPort.cs and UpdatedItems.cs).
        public const int FiringAngle = 31002;
        public const int Speed = 32000;
        public const int Speed2 = 32001;
        public const int CoilCurrents = 34100;
        public const int CoilVoltageSamples = 35000;   // + 256 * coil, 256 registers, V x10
        public const int CoilCurrentSamples = 37100;   // + 32 * coil, 32 registers, A x100
        public const int Clock = 46000;                // hour, min, sec, day, month, year
        public const int EventLogPointer = 46110;
        public const int MaintenanceLog = 21000;       // + 4 * n, n < 499
        public const int MaintenanceCommand = 49004;   // 1 adjust, 2 replace, 3 delete last
        public const int MisfireReset = 49001;
        public const int MisfireCounters = 48300;
        public const int Coils = 8;
        public const int MaintenanceRecords = 499;

        public event Action<int, ushort> Changed;
        public event Action<string> Info;

        private readonly ushort[] _registers = new ushort[65536];
        // The registers the controller has: those seeded and those set through stdin.
        private readonly bool[] _present = new bool[65536];
        private readonly object _locker = new object();
        private readonly Dictionary<int, ushort> _liveBase = new Dictionary<int, ushort>();
        private readonly DateTime _started = DateTime.UtcNow;
        private TimeSpan _clockOffset = TimeSpan.Zero;

        public void Load(string path)
        {
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw;
                int hash = line.IndexOf('#');
                if (hash >= 0)
                {
                    line = line.Substring(0, hash);
                }
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq < 0)
                {
                    throw new FormatException(string.Format("{0}:{1}: expected 'address = value'", path, lineNo));
                }
                // `first .. last = value` fills a block with one value
                string[] range = line.Substring(0, eq).Split(new[] { ".." }, StringSplitOptions.None);
                int address = ParseNumber(range[0]);
                int last = range.Length > 1 ? ParseNumber(range[1]) : -1;
                string[] items = line.Substring(eq + 1).Split(',');
                for (int i = 0; i < items.Length || address <= last; i++)
                {
                    _registers[address & 0xFFFF] = (ushort)ParseNumber(items[Math.Min(i, items.Length - 1)]);
                    _present[address & 0xFFFF] = true;
                    address++;
                }
            }
            lock (_locker)
            {
                AddLiveBase(FiringAngle, 1);
                AddLiveBase(Speed, 2);
                AddLiveBase(CoilCurrents, Coils);
                for (int coil = 0; coil < Coils; coil++)
                {
                    AddLiveBase(CoilVoltageSamples + 256 * coil, 256);
                    AddLiveBase(CoilCurrentSamples + 32 * coil, 32);
                }
            }
        }

        private static int ParseNumber(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private void AddLiveBase(int address, int count)
        {
            for (int i = 0; i < count; i++)
            {
                _liveBase[address + i] = _registers[address + i];
            }
        }

        public ushort Get(int address)
        {
            lock (_locker)
            {
                RefreshClock();
                return _registers[address & 0xFFFF];
            }
        }

        // True when the controller has every register from address on (Modbus exception 02 otherwise).
        public bool Has(int address, int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (!_present[(address + i) & 0xFFFF])
                {
                    return false;
                }
            }
            return true;
        }

        // For the stdin hook: sets a register, which the controller has from then on; a live
        // register keeps moving around the new value.
        public void Set(int address, ushort value)
        {
            lock (_locker)
            {
                _registers[address & 0xFFFF] = value;
                _present[address & 0xFFFF] = true;
                if (_liveBase.ContainsKey(address & 0xFFFF))
                {
                    _liveBase[address & 0xFFFF] = value;
                }
            }
        }

        public ushort[] Read(int address, int count)
        {
            ushort[] values = new ushort[count];
            lock (_locker)
            {
                if (address <= Clock + 5 && address + count > Clock)
                {
                    RefreshClock();
                }
                for (int i = 0; i < count; i++)
                {
                    values[i] = _registers[(address + i) & 0xFFFF];
                }
            }
            return values;
        }

        // A host write (function 6 or 16): stores the registers, reports them, then acts on commands.
        public void Write(int address, ushort[] values)
        {
            lock (_locker)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    _registers[(address + i) & 0xFFFF] = values[i];
                }
            }
            for (int i = 0; i < values.Length; i++)
            {
                OnChanged((address + i) & 0xFFFF, values[i]);
            }
            lock (_locker)
            {
                if (address == Clock && values.Length >= 6)
                {
                    SetClock(values);
                }
                else if (address == MaintenanceCommand && values.Length == 1)
                {
                    MaintenanceCommandWritten(values[0]);
                }
                else if (address == MisfireReset && values.Length == 1 && values[0] == 0)
                {
                    for (int i = 0; i < Coils; i++)
                    {
                        _registers[MisfireCounters + i] = 0;
                    }
                    OnInfo("misfire counters reset");
                }
                else if (address == EventLogPointer && values.Length == 1 && values[0] == 0)
                {
                    OnInfo("event-log pointer reset");
                }
            }
        }

        public DateTime Now
        {
            get
            {
                return DateTime.Now + _clockOffset;
            }
        }

        private void RefreshClock()
        {
            DateTime now = Now;
            _registers[Clock] = (ushort)now.Hour;
            _registers[Clock + 1] = (ushort)now.Minute;
            _registers[Clock + 2] = (ushort)now.Second;
            _registers[Clock + 3] = (ushort)now.Day;
            _registers[Clock + 4] = (ushort)now.Month;
            _registers[Clock + 5] = (ushort)now.Year;
        }

        private void SetClock(ushort[] v)
        {
            try
            {
                DateTime set = new DateTime(v[5], v[4], v[3], v[0], v[1], v[2]);
                _clockOffset = set - DateTime.Now;
                OnInfo("clock set to " + set.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            catch (ArgumentOutOfRangeException)
            {
                OnInfo("clock not set: invalid date");
            }
        }

        private void MaintenanceCommandWritten(ushort command)
        {
            int last = -1;
            for (int n = 0; n < MaintenanceRecords; n++)
            {
                if (MaintenanceRecordValid(n))
                {
                    last = n;
                }
            }
            if (command == 1 || command == 2)
            {
                int n = last + 1;
                if (n >= MaintenanceRecords)
                {
                    OnInfo("maintenance log full");
                    return;
                }
                DateTime today = Now;
                byte[] record = { (byte)command, (byte)today.Day, (byte)today.Month, (byte)(today.Year - 2000), 0, 0 };
                ushort crc = Crc16.Compute(record, 0, record.Length);
                int a = MaintenanceLog + 4 * n;
                _registers[a] = (ushort)((record[0] << 8) | record[1]);
                _registers[a + 1] = (ushort)((record[2] << 8) | record[3]);
                _registers[a + 2] = 0;
                _registers[a + 3] = (ushort)(((crc & 0xFF) << 8) | (crc >> 8));
                OnInfo(string.Format("maintenance record {0} appended (type {1})", n, command));
            }
            else if (command == 3 && last >= 0)
            {
                int a = MaintenanceLog + 4 * last;
                for (int i = 0; i < 4; i++)
                {
                    _registers[a + i] = 0;
                }
                OnInfo(string.Format("maintenance record {0} deleted", last));
            }
        }

        // A record is the bytes type, day, month, yy, -, - followed by their CRC-16 [lo][hi].
        private bool MaintenanceRecordValid(int n)
        {
            int a = MaintenanceLog + 4 * n;
            byte[] bytes = new byte[6];
            for (int i = 0; i < 3; i++)
            {
                bytes[2 * i] = (byte)(_registers[a + i] >> 8);
                bytes[2 * i + 1] = (byte)_registers[a + i];
            }
            ushort crc = Crc16.Compute(bytes, 0, bytes.Length);
            return _registers[a + 3] == (ushort)(((crc & 0xFF) << 8) | (crc >> 8));
        }

        // Moves speed, firing angle, coil currents and the coil samples around their seed values.
        public void UpdateLiveValues()
        {
            double t = (DateTime.UtcNow - _started).TotalSeconds;
            lock (_locker)
            {
                _registers[Speed] = (ushort)(_liveBase[Speed] + (int)Math.Round(40 * Math.Sin(t / 3)));
                _registers[Speed2] = (ushort)(_liveBase[Speed2] + (int)Math.Round(35 * Math.Sin((t - 0.5) / 3)));
                _registers[FiringAngle] = (ushort)((short)_liveBase[FiringAngle] + (int)Math.Round(30 * Math.Sin(t / 5)));
                for (int coil = 0; coil < Coils; coil++)
                {
                    double factor = 1 + 0.04 * Math.Sin(t / 2 + coil);
                    _registers[CoilCurrents + coil] = (ushort)Math.Round(_liveBase[CoilCurrents + coil] * factor);
                    for (int i = 0; i < 256; i++)
                    {
                        int a = CoilVoltageSamples + 256 * coil + i;
                        _registers[a] = (ushort)Math.Round(_liveBase[a] * factor);
                    }
                    for (int i = 0; i < 32; i++)
                    {
                        int a = CoilCurrentSamples + 32 * coil + i;
                        _registers[a] = (ushort)Math.Round(_liveBase[a] * factor);
                    }
                }
            }
        }

        private void OnChanged(int address, ushort value)
        {
            Action<int, ushort> handler = Changed;
            if (handler != null)
            {
                handler(address, value);
            }
        }

        private void OnInfo(string text)
        {
            Action<string> handler = Info;
            if (handler != null)
            {
                handler(text);
            }
        }
    }
}
