using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Ignition.Tests
{
    [CollectionDefinition("Device")]
    public class DeviceCollection : ICollectionFixture<DeviceFixture>
    {
    }

    /// <summary>
    /// The device stand-in for tests, set up as stubs/start.sh does minus the program: a socat pty pair
    /// (program side <see cref="PortName"/>, device side /tmp/ignition-device), the FTDI by-id link and
    /// stubs/Device (IgnitionDevice.exe under mono) seeded from stubs/Device/registers.txt.
    /// The test process must run with the pty shim preloaded (LD_PRELOAD=.../Ignition/bin/Debug/libptyshim.so)
    /// for SerialPort to open the port.
    /// </summary>
    public class DeviceFixture : IDisposable
    {
        public string PortName = "/dev/ttyUSB9";
        public const string DevicePort = "/tmp/ignition-device";
        public const string ByIdLink = "/dev/serial/by-id/usb-FTDI_FT230X_Basic_UART_IGN00001-if00-port0";

        private static readonly Regex LinePattern = new Regex(@"^([WV]) (\d+) = (\d+)$");

        private readonly object _locker = new object();
        private readonly List<string> _lines = new List<string>();
        private int _writesFrom;
        private Process _socat;
        private Process _device;
        private readonly string _deviceExe;
        private readonly string _seedFile;

        public DeviceFixture()
        {
            string root = FindRepositoryRoot();
            _seedFile = Path.Combine(root, "stubs", "Device", "registers.txt");
            _deviceExe = FindDeviceExe(root);
            StartPort();
            Start();
        }

        /// <summary>Starts the device program (again), keeping the port. Its registers are seeded anew.</summary>
        public void Start()
        {
            if (_device != null)
            {
                return;
            }
            ProcessStartInfo info = new ProcessStartInfo("mono",
                string.Format("\"{0}\" \"{1}\" \"{2}\"", _deviceExe, DevicePort, _seedFile));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Process device = new Process { StartInfo = info };
            device.OutputDataReceived += (s, e) => AddLine(e.Data);
            device.ErrorDataReceived += (s, e) => AddLine(e.Data == null ? null : "# stderr: " + e.Data);
            int from;
            lock (_locker)
            {
                from = _lines.Count;
            }
            device.Start();
            device.BeginOutputReadLine();
            device.BeginErrorReadLine();
            _device = device;
            if (WaitForLine(from, line => line.StartsWith("# device stand-in on"), 20000) == null)
            {
                throw new InvalidOperationException("The device stand-in did not start: " + string.Join(Environment.NewLine, Lines()));
            }
            // The stand-in drops what arrives in its first 100 ms (requests queued while it was away).
            Thread.Sleep(150);
        }

        /// <summary>Stops the device program; the port stays, so the program sees a silent device.</summary>
        public void Stop()
        {
            if (_device == null)
            {
                return;
            }
            Kill(_device);
            _device = null;
        }

        /// <summary>Removes the adapter's by-id link: the USB stand-ins then see the adapter gone.</summary>
        public void Unplug()
        {
            File.Delete(ByIdLink);
        }

        /// <summary>Puts the adapter's by-id link back.</summary>
        public void Plug()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ByIdLink));
            if (!File.Exists(ByIdLink))
            {
                Run("ln", "-sf ../../ttyUSB9 " + ByIdLink);
            }
        }

        /// <summary>Forgets the writes seen so far; WaitForWrite then only finds later ones.</summary>
        public void ClearWrites()
        {
            lock (_locker)
            {
                _writesFrom = _lines.Count;
            }
        }

        /// <summary>
        /// True once the device has stored <paramref name="value"/> at <paramref name="address"/> from a
        /// function 6 or 16 write since the fixture started or the last ClearWrites().
        /// </summary>
        public bool WaitForWrite(int address, int value, int timeoutMs)
        {
            int from;
            lock (_locker)
            {
                from = _writesFrom;
            }
            string wanted = string.Format("W {0} = {1}", address, (ushort)value);
            return WaitForLine(from, line => line == wanted, timeoutMs) != null;
        }

        /// <summary>The values written at <paramref name="address"/> since the fixture started or the last ClearWrites().</summary>
        public List<int> Writes(int address)
        {
            List<int> values = new List<int>();
            lock (_locker)
            {
                for (int i = _writesFrom; i < _lines.Count; i++)
                {
                    Match m = LinePattern.Match(_lines[i]);
                    if (m.Success && m.Groups[1].Value == "W" && int.Parse(m.Groups[2].Value) == address)
                    {
                        values.Add(int.Parse(m.Groups[3].Value));
                    }
                }
            }
            return values;
        }

        /// <summary>Sets a register in the running device (a live register moves around the new value).</summary>
        public void SetRegister(int address, int value)
        {
            Command(string.Format("S {0} = {1}", address, (ushort)value), address);
        }

        /// <summary>Sets consecutive registers from <paramref name="address"/> in the running device.</summary>
        public void SetRegisters(int address, ushort[] values)
        {
            for (int i = 0; i < values.Length - 1; i++)
            {
                _device.StandardInput.WriteLine(string.Format("S {0} = {1}", address + i, values[i]));
            }
            SetRegister(address + values.Length - 1, values[values.Length - 1]);
        }

        /// <summary>Reads a register of the running device.</summary>
        public int ReadRegister(int address)
        {
            return Command(string.Format("G {0}", address), address);
        }

        private int Command(string command, int address)
        {
            int from;
            lock (_locker)
            {
                from = _lines.Count;
            }
            _device.StandardInput.WriteLine(command);
            _device.StandardInput.Flush();
            string prefix = string.Format("V {0} = ", address);
            string line = WaitForLine(from, l => l.StartsWith(prefix), 5000);
            if (line == null)
            {
                throw new TimeoutException("The device stand-in did not answer " + command);
            }
            return int.Parse(line.Substring(prefix.Length));
        }

        /// <summary>Everything the device program printed.</summary>
        public List<string> Lines()
        {
            lock (_locker)
            {
                return new List<string>(_lines);
            }
        }

        public void Dispose()
        {
            Stop();
            if (_socat != null)
            {
                Kill(_socat);
                _socat = null;
            }
            DeleteLink(ByIdLink);
            DeleteLink(PortName);
            DeleteLink(DevicePort);
        }

        private void StartPort()
        {
            // CBUS levels left by an earlier run would start the device in bootloader mode.
            File.Delete("/tmp/ignition-cbus");
            if (IsLink(PortName))
            {
                // A link left by a run that was killed points at a pty that is gone.
                if (!File.Exists(PortName))
                {
                    DeleteLink(PortName);
                    DeleteLink(DevicePort);
                }
                else
                {
                    throw new InvalidOperationException(PortName + " is in use (stubs/start.sh running?)");
                }
            }
            ProcessStartInfo info = new ProcessStartInfo("socat",
                string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", PortName, DevicePort));
            info.UseShellExecute = false;
            _socat = Process.Start(info);
            Stopwatch watch = Stopwatch.StartNew();
            while (!(File.Exists(PortName) && File.Exists(DevicePort)))
            {
                if (watch.ElapsedMilliseconds > 5000 || _socat.HasExited)
                {
                    throw new InvalidOperationException("socat did not create " + PortName + " and " + DevicePort);
                }
                Thread.Sleep(50);
            }
            Plug();
        }

        private void AddLine(string line)
        {
            if (line == null)
            {
                return;
            }
            lock (_locker)
            {
                _lines.Add(line);
                Monitor.PulseAll(_locker);
            }
        }

        private string WaitForLine(int from, Func<string, bool> match, int timeoutMs)
        {
            Stopwatch watch = Stopwatch.StartNew();
            lock (_locker)
            {
                int i = from;
                while (true)
                {
                    for (; i < _lines.Count; i++)
                    {
                        if (match(_lines[i]))
                        {
                            return _lines[i];
                        }
                    }
                    int left = timeoutMs - (int)watch.ElapsedMilliseconds;
                    if (left <= 0)
                    {
                        return null;
                    }
                    Monitor.Wait(_locker, left);
                }
            }
        }

        private static void Kill(Process process)
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }

        private static void Run(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }

        private static bool IsLink(string path)
        {
            try
            {
                return (File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static void DeleteLink(string path)
        {
            if (IsLink(path))
            {
                File.Delete(path);
            }
        }

        private static string FindRepositoryRoot()
        {
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null)
            {
                if (File.Exists(Path.Combine(dir.FullName, "stubs", "Device", "registers.txt")))
                {
                    return dir.FullName;
                }
                dir = dir.Parent;
            }
            throw new InvalidOperationException("stubs/Device/registers.txt not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        private static string FindDeviceExe(string root)
        {
            string[] candidates =
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IgnitionDevice.exe"),
                Path.Combine(root, "stubs", "Device", "bin", "Debug", "IgnitionDevice.exe"),
                Path.Combine(root, "stubs", "Device", "bin", "Release", "IgnitionDevice.exe"),
            };
            foreach (string candidate in candidates)
            {
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new InvalidOperationException("IgnitionDevice.exe not found; build stubs/Device/Device.csproj");
        }
    }
}
