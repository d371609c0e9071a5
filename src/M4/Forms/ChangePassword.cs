using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using M4.Properties;
using Newtonsoft.Json;
using Nevron.UI.WinForm.Controls;
using Obbetro;

namespace M4.Forms
{
    /// <summary>
    /// Changes the user's password at the broker: the old password, the new one twice.
    /// </summary>
    public partial class ChangePassword : NForm
    {
        protected readonly frmMain _main;
        private readonly ObbetroApi _api;
        private NTextBox txtUserId;
        private NTextBox txtOldPassword;
        private NTextBox txtNewPassword;
        private NTextBox txtConfirmPassword;
        private NButton btnSubmit;
        private NButton btnCancel;

        public static ChangePassword GetInstance(frmMain main, ObbetroApi api)
        {
            return new ChangePassword(main, api);
        }

        protected ChangePassword(frmMain main, ObbetroApi api)
        {
            _main = main;
            _api = api;
            InitializeComponent();
            // The client ID comes from the logged-in profile and falls back to the saved username
            // when that is empty. The box is read-only.
            txtUserId.Text = string.IsNullOrEmpty(UserProfile.LoginId) ? Settings.Default.Username : UserProfile.LoginId;
        }

        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            // The old and new passwords must not be empty. They are not trimmed, so spaces count
            // as characters, and the confirmation only has to equal the new one.
            if (txtOldPassword.Text == "" || txtNewPassword.Text == "")
            {
                MessageBox.Show(this, "Please enter the old and the new password.", Global.AppName);
                return;
            }
            if (txtNewPassword.Text != txtConfirmPassword.Text)
            {
                MessageBox.Show(this, "The new passwords do not match.", Global.AppName);
                return;
            }
            // Submit stays off while the request is pending, so a second click cannot send a
            // second change.
            btnSubmit.Enabled = false;
            var reply = JsonConvert.DeserializeObject<Dictionary<string, object>>(await _api.ChangePasswordAsync(txtUserId.Text.Trim(), txtOldPassword.Text, txtNewPassword.Text));
            btnSubmit.Enabled = true;
            // The reply must carry both "message" and "status". The message is shown whatever the
            // status is.
            MessageBox.Show(this, Convert.ToString(reply["message"]), Global.AppName);
            if (Convert.ToString(reply["status"]) == "success")
            {
                // With no main window there is nothing to update. The profile's reset flag is
                // still cleared.
                if (_main != null)
                    _main.Password = txtNewPassword.Text;
                UserProfile.Reset_password = false;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void InitializeComponent()
        {
            txtUserId = new NTextBox();
            txtOldPassword = new NTextBox();
            txtNewPassword = new NTextBox();
            txtConfirmPassword = new NTextBox();
            btnSubmit = new NButton();
            btnCancel = new NButton();
            SuspendLayout();
            var labels = new[] { "Client ID", "Old password", "New password", "Confirm new password" };
            var boxes = new[] { txtUserId, txtOldPassword, txtNewPassword, txtConfirmPassword };
            for (var i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Location = new Point(12, 15 + i * 32), Size = new Size(140, 20), Text = labels[i] });
                boxes[i].Location = new Point(156, 12 + i * 32);
                boxes[i].Size = new Size(170, 22);
                boxes[i].PasswordChar = i == 0 ? '\0' : '*';
                Controls.Add(boxes[i]);
            }
            txtUserId.Name = "txtUserId";
            txtUserId.ReadOnly = true;
            txtOldPassword.Name = "txtOldPassword";
            txtNewPassword.Name = "txtNewPassword";
            txtConfirmPassword.Name = "txtConfirmPassword";
            btnSubmit.Location = new Point(160, 146);
            btnSubmit.Name = "btnSubmit";
            btnSubmit.Size = new Size(80, 26);
            btnSubmit.Text = "Submit";
            btnSubmit.Click += new EventHandler(btnSubmit_Click);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(246, 146);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(80, 26);
            btnCancel.Text = "Cancel";
            Controls.Add(btnSubmit);
            Controls.Add(btnCancel);
            AcceptButton = btnSubmit;
            CancelButton = btnCancel;
            ClientSize = new Size(340, 184);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangePassword";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Change Password";
            ResumeLayout(false);
        }
    }
}
