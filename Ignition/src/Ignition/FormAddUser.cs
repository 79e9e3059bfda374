using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Placeholder for adding a sign-in user. No menu item opens it (MainForm.LayoutAndLanguage.cs
    /// AddUsertoolStripMenuItem_Click_1 has no control), and users are not stored by the program.
    /// </summary>
    public class FormAddUser : Form
    {
        private MainForm _parentForm;

        public FormAddUser()
        {
            this.ClientSize = new Size(290, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddUser";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add User";
        }

        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
        }
    }
}
