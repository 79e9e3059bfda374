using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ignition
{
    /// <summary>
    /// Placeholder for editing a sign-in user. No menu item opens it (MainForm.LayoutAndLanguage.cs
    /// EditUsertoolStripMenuItem_Click has no control), and users are not stored by the program.
    /// </summary>
    public class FormEditUser : Form
    {
        private MainForm _parentForm;

        public FormEditUser()
        {
            this.ClientSize = new Size(290, 120);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditUser";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Edit User";
        }

        public void InitSettings(MainForm aParentForm)
        {
            _parentForm = aParentForm;
        }
    }
}
