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
    /// Asks the broker for a new password: the client ID and the PAN registered with it.
    /// </summary>
    public partial class ForgetPasswordForm : NForm
    {
        private NTextBox txtUserId;
        private NTextBox txtPan;
        private NButton btnSubmit;
        private NButton btnCancel;

        public ForgetPasswordForm()
        {
            InitializeComponent();
            // The form starts with the saved username, which can be edited.
            txtUserId.Text = Settings.Default.Username;
        }

        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            if (txtUserId.Text.Trim() == "" || txtPan.Text.Trim() == "")
            {
                MessageBox.Show(this, "Please enter the client ID and the PAN.", Global.AppName);
                return;
            }
            btnSubmit.Enabled = false;
            // This form is given no API, so it builds one from the global data and feed servers.
            var api = ObbetroApi.Instance(Global.data_server, Global.feed_server);
            // Both values are sent trimmed and upper-cased, whatever way the text got into the
            // boxes.
            var reply = JsonConvert.DeserializeObject<Dictionary<string, object>>(await api.ForgotPasswordAsync(txtUserId.Text.Trim().ToUpper(), txtPan.Text.Trim().ToUpper()));
            btnSubmit.Enabled = true;
            MessageBox.Show(this, Convert.ToString(reply["message"]), Global.AppName);
            if (Convert.ToString(reply["status"]) == "success")
            {
                // Only a "success" status closes the form with OK. On any other status the form
                // stays open for another try.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void InitializeComponent()
        {
            txtUserId = new NTextBox();
            txtPan = new NTextBox();
            btnSubmit = new NButton();
            btnCancel = new NButton();
            SuspendLayout();
            Controls.Add(new Label { Location = new Point(12, 15), Size = new Size(90, 20), Text = "Client ID" });
            Controls.Add(new Label { Location = new Point(12, 47), Size = new Size(90, 20), Text = "PAN" });
            txtUserId.CharacterCasing = CharacterCasing.Upper;
            txtUserId.Location = new Point(106, 12);
            txtUserId.Name = "txtUserId";
            txtUserId.Size = new Size(170, 22);
            txtPan.CharacterCasing = CharacterCasing.Upper;
            txtPan.Location = new Point(106, 44);
            txtPan.Name = "txtPan";
            txtPan.Size = new Size(170, 22);
            btnSubmit.Location = new Point(110, 80);
            btnSubmit.Name = "btnSubmit";
            btnSubmit.Size = new Size(80, 26);
            btnSubmit.Text = "Submit";
            btnSubmit.Click += new EventHandler(btnSubmit_Click);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(196, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(80, 26);
            btnCancel.Text = "Cancel";
            Controls.Add(txtUserId);
            Controls.Add(txtPan);
            Controls.Add(btnSubmit);
            Controls.Add(btnCancel);
            AcceptButton = btnSubmit;
            CancelButton = btnCancel;
            ClientSize = new Size(290, 118);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ForgetPasswordForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Forgot Password";
            ResumeLayout(false);
        }
    }
}
