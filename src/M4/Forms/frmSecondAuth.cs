using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using M4.Zenberix;
using Newtonsoft.Json;
using Nevron.UI.WinForm.Controls;
using Obbetro;

namespace M4.Forms
{
    /// <summary>
    /// The second step of the login: the PIN or the answers to the (at most two) questions the
    /// broker asked, kept in Global.TwoFAns1/TwoFAns2 for the login to send. When the broker asks
    /// for a new second factor (reset_two_fa), the answers given here are set as the new ones.
    /// </summary>
    public partial class frmSecondAuth : NForm
    {
        private readonly ObbetroApi _api;
        private readonly frmDataZenberixLogin _login;
        private readonly List<int> _questionIds;
        private Label lblQuestion1;
        private Label lblQuestion2;
        private NTextBox txtAnswer1;
        private NTextBox txtAnswer2;
        private NButton btnOK;
        private NButton btnCancel;

        public frmSecondAuth(ObbetroApi api, frmDataZenberixLogin login)
        {
            _api = api;
            _login = login;
            InitializeComponent();
            // Only the first two question ids are kept, in the dictionary's order, matching TwoFQ1
            // and TwoFQ2.
            _questionIds = Global.IdAndQuestionDic.Keys.Take(2).ToList();
            // With no questions the one field asks for the PIN and the second field is hidden.
            Global.TwoFQ1 = Global.IdAndQuestionDic.Count > 0 ? Global.IdAndQuestionDic.Values.First() : "PIN";
            Global.TwoFQ2 = Global.IdAndQuestionDic.Count > 1 ? Global.IdAndQuestionDic.Values.ElementAt(1) : "";
            lblQuestion1.Text = (login.reset_two_fa ? "New " : "") + Global.TwoFQ1;
            lblQuestion2.Text = Global.TwoFQ2;
            lblQuestion2.Visible = txtAnswer2.Visible = Global.TwoFQ2 != "";
        }

        private async void btnOK_Click(object sender, EventArgs e)
        {
            if (txtAnswer1.Text.Trim() == "" || (txtAnswer2.Visible && txtAnswer2.Text.Trim() == ""))
            {
                MessageBox.Show(this, "Please provide answer for all questions.", Global.AppName);
                return;
            }
            Global.TwoFAns1 = txtAnswer1.Text.Trim();
            // With a single question the second answer repeats the first, so TwoFAns2 is never
            // empty after OK.
            Global.TwoFAns2 = txtAnswer2.Visible ? txtAnswer2.Text.Trim() : Global.TwoFAns1;
            if (_login.reset_two_fa)
            {
                var answers = new Dictionary<string, string>();
                // Answers are keyed by question id; in PIN mode there are no ids, so this sends an
                // empty dictionary.
                for (var i = 0; i < _questionIds.Count; i++)
                    answers[_questionIds[i].ToString()] = i == 0 ? Global.TwoFAns1 : Global.TwoFAns2;
                // Disabled while waiting so another click or Enter cannot send a second request.
                btnOK.Enabled = false;
                var reply = JsonConvert.DeserializeObject<Dictionary<string, object>>(await _api.RequesettoSet2Fa(answers, UserProfile.LoginId));
                btnOK.Enabled = true;
                // On failure the dialog stays open, and the answers already stored in Global stay
                // as entered.
                if (Convert.ToString(reply["status"]) != "success")
                {
                    MessageBox.Show(this, Convert.ToString(reply["message"]), Global.AppName);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblQuestion1 = new Label();
            lblQuestion2 = new Label();
            txtAnswer1 = new NTextBox();
            txtAnswer2 = new NTextBox();
            btnOK = new NButton();
            btnCancel = new NButton();
            SuspendLayout();
            lblQuestion1.Location = new Point(12, 12);
            lblQuestion1.Name = "lblQuestion1";
            lblQuestion1.Size = new Size(260, 18);
            txtAnswer1.Location = new Point(12, 32);
            txtAnswer1.Name = "txtAnswer1";
            txtAnswer1.PasswordChar = '*';
            txtAnswer1.Size = new Size(260, 22);
            lblQuestion2.Location = new Point(12, 62);
            lblQuestion2.Name = "lblQuestion2";
            lblQuestion2.Size = new Size(260, 18);
            txtAnswer2.Location = new Point(12, 82);
            txtAnswer2.Name = "txtAnswer2";
            txtAnswer2.PasswordChar = '*';
            txtAnswer2.Size = new Size(260, 22);
            btnOK.Location = new Point(106, 118);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(80, 26);
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(192, 118);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(80, 26);
            btnCancel.Text = "Cancel";
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(284, 156);
            Controls.Add(lblQuestion1);
            Controls.Add(txtAnswer1);
            Controls.Add(lblQuestion2);
            Controls.Add(txtAnswer2);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSecondAuth";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Second Authentication";
            ResumeLayout(false);
        }
    }
}
