// Opens one of the two firmware dialogs that no code of the program opens, over a MainForm made
// the way Program.Main makes it:
//   IgnitionExamples.exe bootloader   BootLoaderForm: hex file, erase, program, verify
//   IgnitionExamples.exe cbus         FirmwareUpdate: read and set the adapter's CBUS1/CBUS2
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition.Examples
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm form = new MainForm();
            form.Size = new Size(200, 200);
            form.FormBorderStyle = FormBorderStyle.Fixed3D;
            form.Shown += (sender, e) =>
            {
                if (args.Length > 0 && args[0] == "cbus")
                {
                    FirmwareUpdate dialog = new FirmwareUpdate();
                    dialog.InitFirmwareUpdateForm(form);
                    dialog.ShowDialog(form);
                }
                else
                {
                    BootLoaderForm dialog = new BootLoaderForm();
                    dialog.InitBootLoaderUpdateForm(form);
                    dialog.ShowDialog(form);
                }
            };
            Application.Run(form);
        }
    }
}
