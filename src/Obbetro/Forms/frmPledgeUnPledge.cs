using M4.User_Controls;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using M4;

namespace Obbetro.Forms
{
    public partial class frmPledgeUnPledge : Form
    {

        private static ctlDematHoldings _ctlDematHoldings;
        
        private frmMain _main;
        private string _pledge_unPledgeFlag;
        private ObbetroApi _httpCalls;
        private ObbetroApi api1 = ObbetroApi.Instance(M4.Global.data_server, M4.Global.feed_server);

        public frmPledgeUnPledge(ctlDematHoldings ctlDematHoldings, frmMain frmMain, string pledge_unPledgeFlag)
        {
            InitializeComponent();
            // the handle first, so that a reply from the broker's thread is handed to this one
            CreateHandle();
            api1.MessageReply += Api1_MessageReply;
            FormClosed += (sender, e) => api1.MessageReply -= Api1_MessageReply;
            _ctlDematHoldings = ctlDematHoldings;
            _main = frmMain;
            _pledge_unPledgeFlag = pledge_unPledgeFlag;
            if(new System.IO.FileInfo(M4.Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(M4.Global.IconPath);
            }
            FillDetails();
            txtBxQty.Select();

            // KeyPreview lets the form see Enter and Esc before the focused text box does.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(frmPledgeUnPledge_KeyDown);
        }

        private void Api1_MessageReply(string message)
        {
            if (this.InvokeRequired)
            {
                // Replies can arrive off the UI thread, so the handler re-enters itself on the
                // form's thread before it touches any control.
                this.BeginInvoke(new MethodInvoker(() => Api1_MessageReply(message)));
                return;
            }

            dynamic dynamicObject = M4.Global.JsonDeserialize<dynamic>(message);

            // Access the properties of the dynamicObject
            dynamic msg = Convert.ToString(dynamicObject["message"]);
            dynamic sts = Convert.ToString(dynamicObject["status"]);
            dynamic data = Convert.ToString(dynamicObject["data"]);

            // Any status other than "success", including a missing one, is shown as an error and
            // the dialog stays open.
            if (sts == "success")
            {
                MessageBox.Show(msg, M4.Global.AppName);
                Close();
            }

            else if (sts != "success")
            {
                MessageBox.Show(msg, "Error");

            }
        }

        private void FillDetails()
        {
            // Every field comes from the first selected row of the holdings grid. With no
            // selection, FirstOrDefault gives null and the box shows blank.
            Text = ((DataGridView)_ctlDematHoldings.DematHoldingDataGridView).SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["dh_symbol"].Value)).FirstOrDefault();
            txtBxISIN.Text = ((DataGridView)_ctlDematHoldings.DematHoldingDataGridView).SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["isin"].Value)).FirstOrDefault();
            txtBxTrnscTpe.Text = _pledge_unPledgeFlag;
            txtBxClientId.Text = ((DataGridView)_ctlDematHoldings.DematHoldingDataGridView).SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["dh_clientId"].Value)).FirstOrDefault();

            txtBxQty.Text = "";

            txtBxExchng.Text = ((DataGridView)_ctlDematHoldings.DematHoldingDataGridView).SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["dh_exchange"].Value)).FirstOrDefault();
            txtSeg.Text = ((DataGridView)_ctlDematHoldings.DematHoldingDataGridView).SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["dh_series"].Value)).FirstOrDefault();

            // Only the quantity is editable; the other fields mirror the chosen holding.
            txtBxISIN.Enabled = false;
            txtBxTrnscTpe.Enabled = false;
            txtBxClientId.Enabled = false;
            txtBxExchng.Enabled = false;
            txtSeg.Enabled = false;
        }

        private async void btnSubmit_Click(object sender, EventArgs e)
        {

            string isin = txtBxISIN.Text.ToString();
            string transactionType = txtBxTrnscTpe.Text.ToString();
            int quantity;
            // Empty, non-numeric or out-of-range input for int stops here, and no request is sent.
            if (!int.TryParse(txtBxQty.Text, out quantity))
            {
                MessageBox.Show("Enter valid qty");
                return;
            }
            string clientId = txtBxClientId.Text.ToString();
            string exchange = txtBxExchng.Text.ToString();
            // The request always carries "Capital"; txtSeg is for display only.
            string segment = "Capital";
            // Disabled while the request is out, so that a second click or Enter sends no second one.
            btnSubmit.Enabled = false;
            string histTxnData = await api1.PledgeUnpledge(isin, transactionType, quantity, clientId, exchange, segment);

            dynamic dynamicObject = JsonConvert.DeserializeObject<dynamic>(histTxnData);
            string stringmsg = JsonConvert.SerializeObject(dynamicObject["message"]);

            // The dialog closes first, and the holdings list is reloaded only after the user
            // dismisses the reply box.
            Close();
            if (MessageBox.Show(stringmsg, M4.Global.AppName, MessageBoxButtons.OK) == DialogResult.OK)
            {
                ((Button)_ctlDematHoldings.btnHoldings).PerformClick();
            }
        }

        private void frmPledgeUnPledge_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnSubmit.PerformClick();
                // Suppressing the key keeps it from reaching the focused control.
                e.SuppressKeyPress = true;
            }
            if (e.KeyCode == Keys.Escape)
            {
                Close();
                e.SuppressKeyPress = true;
            }
        }
    }
}
