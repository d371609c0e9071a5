using System;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Obbetro;

namespace M4.User_Controls
{
    /// <summary>
    /// Lists the price alerts the user has set with the broker and removes the selected ones.
    /// One shared instance is docked by the Alert Manager menu.
    /// </summary>
    public class ctlAlertManager : UserControl
    {
        private static ctlAlertManager _instance;
        private frmMain m_frmMain;
        private DataGridView dgvAlerts;
        private Button btnRefresh;
        private Button btnRemove;

        public ctlAlertManager()
        {
            InitializeComponent();
        }

        /// <summary>The shared instance, with its list reloaded from the broker.</summary>
        public static ctlAlertManager GetInstance(frmMain main, DDFDataManager ctlData)
        {
            // Every call reloads the list from the broker, even for an existing instance.
            if (_instance == null || _instance.IsDisposed)
                _instance = new ctlAlertManager();
            _instance.m_frmMain = main;
            _instance.LoadAlerts();
            return _instance;
        }

        /// <summary>Reloads the shared instance, if there is one, after an alert is set.</summary>
        internal static void RefreshAlerts()
        {
            // Until GetInstance has run there is no main window to call the broker through, so
            // nothing is loaded.
            if (_instance != null && !_instance.IsDisposed && _instance.m_frmMain != null)
                _instance.LoadAlerts();
        }

        private void LoadAlerts()
        {
            dgvAlerts.Rows.Clear();
            // Expiry counts seconds from 1970-01-01 UTC, e.g. 86400 gives 1970-01-02 00:00 UTC,
            // shown in local time.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
            foreach (StBasicAlert alert in m_frmMain.api1.GetBasicAlerts())
            {
                // Only the first user-set value is shown, under Price; the arguments follow the
                // column order.
                dgvAlerts.Rows.Add(alert.AlertId, alert.Exchange, alert.TradingSymbol, alert.Condition,
                    alert.UserSetValues[0], alert.UserMessage, epoch.AddSeconds(alert.Expiry));
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            LoadAlerts();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // One delete request per selected row. A failure is reported and the remaining rows
            // are still tried, then the list is reloaded once.
            foreach (DataGridViewRow row in dgvAlerts.SelectedRows)
            {
                JObject reply = JObject.Parse(m_frmMain.api1.DeleteBasicAlert(Convert.ToInt32(row.Cells["AlertId"].Value)));
                if (Convert.ToString(reply["status"]) != "success")
                    MessageBox.Show(Convert.ToString(reply["data"]?["message"]), Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            LoadAlerts();
        }

        private void InitializeComponent()
        {
            dgvAlerts = new DataGridView();
            btnRefresh = new Button();
            btnRemove = new Button();
            Panel pnlButtons = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvAlerts).BeginInit();
            SuspendLayout();
            dgvAlerts.Name = "dgvAlerts";
            dgvAlerts.Dock = DockStyle.Fill;
            dgvAlerts.AllowUserToAddRows = false;
            dgvAlerts.AllowUserToDeleteRows = false;
            dgvAlerts.ReadOnly = true;
            dgvAlerts.RowHeadersVisible = false;
            dgvAlerts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAlerts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvAlerts.Columns.Add("AlertId", "Alert Id");
            dgvAlerts.Columns.Add("Exchange", "Exchange");
            dgvAlerts.Columns.Add("TradingSymbol", "Trading Symbol");
            dgvAlerts.Columns.Add("Condition", "Condition");
            dgvAlerts.Columns.Add("Price", "Price");
            dgvAlerts.Columns.Add("Message", "Name");
            dgvAlerts.Columns.Add("Expiry", "Valid Till");
            pnlButtons.Dock = DockStyle.Top;
            pnlButtons.Height = 32;
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Text = "Refresh";
            btnRefresh.Location = new Point(4, 4);
            btnRefresh.Click += btnRefresh_Click;
            btnRemove.Name = "btnRemove";
            btnRemove.Text = "Remove";
            btnRemove.Location = new Point(84, 4);
            btnRemove.Click += btnRemove_Click;
            pnlButtons.Controls.Add(btnRefresh);
            pnlButtons.Controls.Add(btnRemove);
            Controls.Add(dgvAlerts);
            Controls.Add(pnlButtons);
            Name = "ctlAlertManager";
            Size = new Size(640, 300);
            ((System.ComponentModel.ISupportInitialize)dgvAlerts).EndInit();
            ResumeLayout(false);
        }
    }
}
