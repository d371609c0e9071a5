using System;
using System.Collections.Generic;
using System.Windows.Forms;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json;

namespace M4.Forms
{
    /// <summary>
    /// The history of one order (every state it went through), fetched from the broker.
    /// </summary>
    public class frmOrderHistoryForm : NForm
    {
        private static frmOrderHistoryForm _instance;
        private readonly frmMain _main;
        private NDataGridView dgvHistory;

        private frmOrderHistoryForm(frmMain main)
        {
            _main = main;
            InitializeComponent();
        }

        /// <summary>
        /// The one history window, (re)loaded with the given order; the caller shows it.
        /// </summary>
        public static frmOrderHistoryForm Instance(frmMain main, string omsOrderId, string loginId)
        {
            // A closed window is disposed, so a new one is built; otherwise the open window is
            // reused and only reloaded.
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new frmOrderHistoryForm(main);
            }
            _instance.Text = "Order History: " + omsOrderId;
            // LoadHistory is async void and returns at its first await, so the caller shows the
            // window before the rows arrive.
            _instance.LoadHistory(omsOrderId, loginId);
            return _instance;
        }

        private void InitializeComponent()
        {
            dgvHistory = new NDataGridView();
            ((System.ComponentModel.ISupportInitialize)dgvHistory).BeginInit();
            SuspendLayout();
            dgvHistory.AllowUserToAddRows = false;
            dgvHistory.AllowUserToDeleteRows = false;
            dgvHistory.ReadOnly = true;
            dgvHistory.RowHeadersVisible = false;
            dgvHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvHistory.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dgvHistory.Dock = DockStyle.Fill;
            dgvHistory.Name = "dgvHistory";
            ClientSize = new System.Drawing.Size(900, 260);
            Controls.Add(dgvHistory);
            Name = "frmOrderHistoryForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)dgvHistory).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Asks the broker for the order's history and lists it as sent.
        /// </summary>
        private async void LoadHistory(string omsOrderId, string loginId)
        {
            var reply = await _main.api1.OrderHistoryAsync(omsOrderId, loginId);
            var objects = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(reply);
            if (objects == null) return;
            if (objects.ContainsKey("errors"))
            {
                var errors = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(objects["errors"].ToString());
                MessageBox.Show("Error occurred: " + (errors.ContainsKey("detail") ? errors["detail"] : ""), Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (objects["status"] != "success")
            {
                var message = Convert.ToString(JsonConvert.SerializeObject(objects["message"]));
                if (message.ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + loginId + " logged out,please relogin", Global.AppName);
                    // An unauthorised reply ends the whole process, so the message below is never
                    // shown in that case.
                    Environment.Exit(0);
                }
                MessageBox.Show(string.Format(" Orderhistory not fetched. Error reason : {0}.", message), Global.AppName);
                return;
            }
            // The dynamic "data" value goes through a JSON round trip to become a typed
            // OrderDetails list the grid can bind columns to.
            dgvHistory.DataSource = JsonConvert.DeserializeObject<List<OrderDetails>>(JsonConvert.SerializeObject(objects["data"]));
        }
    }
}
