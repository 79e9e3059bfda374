// Stand-in for the ignition controller the program talks to over its USB serial adapter.
// It holds the device end of a socat pty pair and answers as a Modbus RTU slave (ModbusSlave)
// from one register space (RegisterBank) seeded from registers.txt, or as the bootloader
// (Bootloader) while the adapter's CBUS pins select it (CbusPins).
//
// usage: mono IgnitionDevice.exe [device-path] [registers-file]
//   device-path     default /tmp/ignition-device (the program side is /dev/ttyUSB9)
//   registers-file  default registers.txt next to this exe
//
// stdout: "W <address> = <value>" for every register a host write stores; other lines start with "#"
// (among them "# CBUS 0x60: bootloader mode" / "# CBUS 0x66: application mode" on each pin change).
// stdin (optional; stubs/start.sh hands it the terminal, the tests their own pipe): "S <address> = <value>"
// sets a register, "G <address>" prints "V <address> = <value>".
using System;
using System.IO;
using System.Threading;

namespace Ignition.Device
{
    static class Program
    {
        public const byte SlaveId = 1;

        static int Main(string[] args)
        {
            string devicePath = args.Length > 0 ? args[0] : "/tmp/ignition-device";
            string seedPath = args.Length > 1 ? args[1] :
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registers.txt");

            RegisterBank bank = new RegisterBank();
            bank.Load(seedPath);
            bank.Changed += (address, value) => Console.WriteLine("W {0} = {1}", address, value);
            bank.Info += text => Console.WriteLine("# " + text);

            Thread stdinThread = new Thread(() => ReadStdin(bank));
            stdinThread.IsBackground = true;
            stdinThread.Start();

            Timer liveTimer = new Timer(state => bank.UpdateLiveValues(), null, 0, 200);

            CbusPins pins = new CbusPins();
            pins.Info += text => Console.WriteLine("# " + text);
            Timer pinsTimer = new Timer(state => pins.BootloaderMode(), null, 0, 50);

            using (FileStream port = new FileStream(devicePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 8))
            {
                Console.WriteLine("# device stand-in on {0}, slave id {1}, seed {2}", devicePath, SlaveId, seedPath);
                IDeviceProtocol modbus = new ModbusSlave(bank, SlaveId);
                Bootloader bootloader = new Bootloader();
                bootloader.Info += text => Console.WriteLine("# " + text);
                byte[] buffer = new byte[512];
                // socat keeps the pty open while no device runs, so requests sent meanwhile are
                // still queued: whatever arrives right after opening is dropped.
                DateTime stale = DateTime.UtcNow.AddMilliseconds(100);
                while (true)
                {
                    int count;
                    try
                    {
                        count = port.Read(buffer, 0, buffer.Length);
                    }
                    catch (IOException ex)
                    {
                        Console.WriteLine("# port closed: " + ex.Message);
                        break;
                    }
                    if (count <= 0)
                    {
                        Console.WriteLine("# port closed");
                        break;
                    }
                    if (DateTime.UtcNow < stale)
                    {
                        continue;
                    }
                    IDeviceProtocol protocol = pins.BootloaderMode() ? (IDeviceProtocol)bootloader : modbus;
                    byte[] reply = protocol.Receive(buffer, count, DateTime.UtcNow);
                    if (reply != null)
                    {
                        port.Write(reply, 0, reply.Length);
                        port.Flush();
                    }
                }
            }
            liveTimer.Dispose();
            pinsTimer.Dispose();
            return 0;
        }

        static void ReadStdin(RegisterBank bank)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] parts = line.Replace("=", " ").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int address, value;
                if (parts.Length == 3 && parts[0] == "S" && int.TryParse(parts[1], out address) && int.TryParse(parts[2], out value))
                {
                    bank.Set(address, (ushort)value);
                    Console.WriteLine("V {0} = {1}", address, bank.Get(address));
                }
                else if (parts.Length == 2 && parts[0] == "G" && int.TryParse(parts[1], out address))
                {
                    Console.WriteLine("V {0} = {1}", address, bank.Get(address));
                }
            }
        }
    }
}
