using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using log4net;

namespace Ignition
{
    /// <summary>
    /// Sign-in for the advanced and the firmware role. An advanced sign-in sets
    /// CommPort.IsAdvancedUser and unlocks MainForm's advanced controls (VerifyLoginDetails, then
    /// ShowAdancedOptions); a firmware sign-in, accepted only when opened for the firmware update,
    /// sets CommPort.IsFirmwareUser. No sign-in is shipped with the program, so every entry is
    /// refused.
    /// </summary>
    public class AdvancedUser : Form
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AdvancedUser));

        private enum UserRole
        {
            Advanced,
            Firmware
        }

        private class UserEntry
        {
            public string PasswordHash;
            public UserRole Role;
        }

        /// <summary>
        /// User name -> SHA-256 of the password (hex) and role. Empty: the program ships no user.
        /// </summary>
        private static readonly Dictionary<string, UserEntry> Users = new Dictionary<string, UserEntry>();

        private MainForm _parentForm;
        private bool _firmwareUpdate;

        private Label labelUser;
        private TextBox textBoxUser;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonLogin;
        private Button buttonCancel;

        public AdvancedUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// firmwareUpdate is true when the sign-in is asked for by the firmware update, which also
        /// accepts the firmware role.
        /// </summary>
        public void InitAdvancedUser(MainForm aParentForm, bool firmwareUpdate)
        {
            _parentForm = aParentForm;
            _firmwareUpdate = firmwareUpdate;
        }

        /// <summary>
        /// Lower-case hex of the SHA-256 of the UTF-8 bytes. 32 hash bytes give 64 characters, and
        /// the stored hashes must use this same form because they are compared ordinally.
        /// </summary>
        private static string HashPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(password));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // Only the user name is trimmed, so spaces in the password count. The lookup uses the
            // dictionary's default comparer, so it is case-sensitive.
            string user = textBoxUser.Text.Trim();
            UserEntry entry;
            // Unknown user, wrong password and a firmware role outside the firmware update all get
            // the same message and log line, so neither tells which check failed.
            if (!Users.TryGetValue(user, out entry) ||
                !entry.PasswordHash.Equals(HashPassword(textBoxPassword.Text), StringComparison.Ordinal) ||
                (entry.Role == UserRole.Firmware && !_firmwareUpdate))
            {
                // The user name is logged; the password never is.
                Log.Info("Sign-in refused for user '" + user + "'.");
                // Only the password is cleared, so the user can retry without retyping the name.
                textBoxPassword.Text = "";
                MessageBox.Show("Invalid user name or password.", "Advanced User", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Log.Info("Sign-in accepted for user '" + user + "' (" + entry.Role + ").");
            if (entry.Role == UserRole.Advanced)
            {
                // The flag stays set even when VerifyLoginDetails returns false; only
                // ShowAdancedOptions depends on that result.
                CommPort.IsAdvancedUser = true;
                if (_parentForm.VerifyLoginDetails())
                {
                    _parentForm.ShowAdancedOptions();
                }
            }
            else
            {
                CommPort.IsFirmwareUser = true;
            }
            // OK is returned only after an accepted sign-in. A refusal keeps the dialog open, and
            // Cancel returns Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.labelUser = new Label();
            this.textBoxUser = new TextBox();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonLogin = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // labelUser
            // 
            this.labelUser.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelUser.Location = new Point(12, 18);
            this.labelUser.Name = "labelUser";
            this.labelUser.Size = new Size(90, 20);
            this.labelUser.Text = "User name";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new Point(108, 15);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new Size(170, 20);
            this.textBoxUser.TabIndex = 0;
            // 
            // labelPassword
            // 
            this.labelPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new Point(12, 48);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(90, 20);
            this.labelPassword.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(108, 45);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new Size(170, 20);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // buttonLogin
            // 
            this.buttonLogin.Location = new Point(108, 80);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(80, 28);
            this.buttonLogin.TabIndex = 2;
            this.buttonLogin.Text = "Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new EventHandler(this.buttonLogin_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(198, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 28);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // AdvancedUser
            // 
            this.AcceptButton = this.buttonLogin;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(290, 120);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonLogin);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedUser";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Advanced User";
            this.ResumeLayout(false);
        }
    }
}
