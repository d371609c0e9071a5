using System;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// Locks the main window after the idle time of the settings: the user goes on by typing the
    /// password of the session, or exits.
    /// </summary>
    public partial class frmUserInactiveReLogin : NForm
    {
        private readonly frmMain _main;
        private Label lblMessage;
        private NTextBox txtPassword;
        private NButton btnLogin;
        private NButton btnExit;

        public frmUserInactiveReLogin(frmMain main)
        {
            _main = main;
            InitializeComponent();
            lblMessage.Text = "The session of " + UserProfile.LoginId + " was locked after inactivity. Enter your password to continue.";
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Exact, case-sensitive match with the password the main window holds. A wrong entry
            // leaves the form open, so the lock never lifts without it.
            if (txtPassword.Text == _main.Password)
            {
                // OK tells the caller the session goes on. Exit returns Abort, and with no control
                // box these two buttons are the only ways out.
                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            MessageBox.Show(this, "Invalid password.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtPassword.Clear();
            txtPassword.Focus();
        }

        private void InitializeComponent()
        {
            lblMessage = new Label();
            txtPassword = new NTextBox();
            btnLogin = new NButton();
            btnExit = new NButton();
            SuspendLayout();
            lblMessage.Location = new Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(300, 40);
            txtPassword.Location = new Point(12, 60);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(300, 22);
            btnLogin.Location = new Point(146, 96);
            btnLogin.Name = "btnLogin";
            btnLogin.Size = new Size(80, 26);
            btnLogin.Text = "Login";
            btnLogin.Click += new EventHandler(btnLogin_Click);
            btnExit.DialogResult = DialogResult.Abort;
            btnExit.Location = new Point(232, 96);
            btnExit.Name = "btnExit";
            btnExit.Size = new Size(80, 26);
            btnExit.Text = "Exit";
            AcceptButton = btnLogin;
            ClientSize = new Size(324, 134);
            ControlBox = false;
            Controls.Add(lblMessage);
            Controls.Add(txtPassword);
            Controls.Add(btnLogin);
            Controls.Add(btnExit);
            Name = "frmUserInactiveReLogin";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = Global.AppName + " - Locked";
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
