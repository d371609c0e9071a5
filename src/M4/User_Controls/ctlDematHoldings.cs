using System;
using System.Collections.Generic;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json.Linq;
using Obbetro.Forms;

namespace M4.User_Controls
{
    /// <summary>
    /// The demat holdings view: the broker's holdings of the login, with pledge and unpledge of the
    /// selected holding.
    /// </summary>
    public class ctlDematHoldings : UserControl
    {
        /// <summary>
        /// The one view handed out by GetInstance; a new one is built only after this one is
        /// disposed.
        /// </summary>
        private static ctlDematHoldings _instance;
        private readonly frmMain _main;

        internal NDataGridView DematHoldingDataGridView;
        internal NButton btnHoldings;
        private NButton btnPledge;
        private NButton btnUnpledge;
        private Panel pnlButtons;

        /// <summary>
        /// Grid columns: name (frmPledgeUnPledge reads dh_symbol, isin, dh_clientId, dh_exchange and
        /// dh_series), header.
        /// </summary>
        private static readonly string[,] HoldingColumns =
        {
            { "dh_exchange", "Exchange" }, { "dh_symbol", "Symbol" }, { "dh_trdSymbol", "Trading Symbol" },
            { "dh_series", "Series" }, { "isin", "ISIN" }, { "dh_clientId", "Client Id" }, { "dh_product", "Product" },
            { "dh_qty", "Qty" }, { "dh_t1Qty", "T1 Qty" }, { "dh_freeQty", "Free Qty" }, { "dh_pledgeQty", "Pledged Qty" },
            { "dh_usedQty", "Used Qty" }, { "dh_collateralQty", "Collateral Qty" }, { "dh_haircut", "Haircut" },
            { "dh_buyAvg", "Buy Avg" }, { "dh_nseLtp", "NSE LTP" }, { "dh_bseLtp", "BSE LTP" }
        };

        public ctlDematHoldings()
        {
            InitializeComponent();
        }

        private ctlDematHoldings(frmMain main) : this()
        {
            // _main is set before the first fetch, which calls _main.api1.
            _main = main;
            FetchHoldings();
        }

        /// <summary>
        /// Single shared view; an existing one reloads its holdings when refresh is set.
        /// </summary>
        public static ctlDematHoldings GetInstance(frmMain main, DDFDataManager ctlData, bool refresh)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new ctlDematHoldings(main);
            }
            else if (refresh)
            {
                // Without refresh an existing view keeps the rows it last loaded.
                _instance.FetchHoldings();
            }
            return _instance;
        }

        private async void FetchHoldings()
        {
            JObject reply = JObject.Parse(await _main.api1.DematHoldingsAsync(UserProfile.LoginId));
            if ((string)reply["status"] != "success")
            {
                MessageBox.Show("Holdings not fetched. Error reason : " + reply["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Rows are cleared only after a success reply, so a failed fetch leaves the previous
            // holdings shown.
            DematHoldingDataGridView.Rows.Clear();
            // A reply without data.holdings leaves the grid empty.
            foreach (DematHoldings h in reply.SelectToken("data.holdings")?.ToObject<List<DematHoldings>>() ?? new List<DematHoldings>())
            {
                // Values go in the order of HoldingColumns; a change to one needs the same change
                // to the other.
                DematHoldingDataGridView.Rows.Add(h.Exchange, h.symbol, h.TrdSymbol, h.series, h.Isin, h.ClientId, h.Product,
                    h.Qty, h.T1Qty, h.freeQty, h.pledgeQty, h.UsedQty, h.CollateralQty, h.Haircut, h.BuyAvg, h.NseLtp, h.BseLtp);
            }
        }

        private void btnHoldings_Click(object sender, EventArgs e)
        {
            FetchHoldings();
        }

        private void btnPledge_Click(object sender, EventArgs e)
        {
            OpenPledgeUnPledge("PLEDGE");
        }

        private void btnUnpledge_Click(object sender, EventArgs e)
        {
            OpenPledgeUnPledge("UNPLEDGE");
        }

        /// <summary>
        /// Opens the pledge form for the selected holding; it reloads the holdings after a reply.
        /// </summary>
        private void OpenPledgeUnPledge(string pledgeUnPledgeFlag)
        {
            // MultiSelect is off, so at most one row is selected; with none selected the buttons
            // do nothing.
            if (DematHoldingDataGridView.SelectedRows.Count == 0)
            {
                return;
            }
            using (var pledge = new frmPledgeUnPledge(this, _main, pledgeUnPledgeFlag))
            {
                // Modal over the main form; the using block disposes the form once it closes.
                pledge.ShowDialog(_main);
            }
        }

        private void InitializeComponent()
        {
            this.DematHoldingDataGridView = new NDataGridView();
            this.pnlButtons = new Panel();
            this.btnHoldings = new NButton();
            this.btnPledge = new NButton();
            this.btnUnpledge = new NButton();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // DematHoldingDataGridView
            // 
            this.DematHoldingDataGridView.AllowUserToAddRows = false;
            this.DematHoldingDataGridView.AllowUserToDeleteRows = false;
            this.DematHoldingDataGridView.AllowUserToOrderColumns = true;
            this.DematHoldingDataGridView.AllowUserToResizeRows = false;
            this.DematHoldingDataGridView.Dock = DockStyle.Fill;
            this.DematHoldingDataGridView.MultiSelect = false;
            this.DematHoldingDataGridView.Name = "DematHoldingDataGridView";
            this.DematHoldingDataGridView.ReadOnly = true;
            this.DematHoldingDataGridView.RowHeadersVisible = false;
            this.DematHoldingDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            for (int i = 0; i < HoldingColumns.GetLength(0); i++)
            {
                this.DematHoldingDataGridView.Columns.Add(HoldingColumns[i, 0], HoldingColumns[i, 1]);
            }
            // 
            // btnHoldings
            // 
            this.btnHoldings.Location = new System.Drawing.Point(3, 3);
            this.btnHoldings.Name = "btnHoldings";
            this.btnHoldings.Size = new System.Drawing.Size(80, 26);
            this.btnHoldings.Text = "Holdings";
            this.btnHoldings.Click += new EventHandler(this.btnHoldings_Click);
            // 
            // btnPledge
            // 
            this.btnPledge.Location = new System.Drawing.Point(89, 3);
            this.btnPledge.Name = "btnPledge";
            this.btnPledge.Size = new System.Drawing.Size(80, 26);
            this.btnPledge.Text = "Pledge";
            this.btnPledge.Click += new EventHandler(this.btnPledge_Click);
            // 
            // btnUnpledge
            // 
            this.btnUnpledge.Location = new System.Drawing.Point(175, 3);
            this.btnUnpledge.Name = "btnUnpledge";
            this.btnUnpledge.Size = new System.Drawing.Size(80, 26);
            this.btnUnpledge.Text = "Unpledge";
            this.btnUnpledge.Click += new EventHandler(this.btnUnpledge_Click);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnHoldings);
            this.pnlButtons.Controls.Add(this.btnPledge);
            this.pnlButtons.Controls.Add(this.btnUnpledge);
            this.pnlButtons.Dock = DockStyle.Top;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(800, 32);
            // 
            // ctlDematHoldings
            // 
            this.Controls.Add(this.DematHoldingDataGridView);
            this.Controls.Add(this.pnlButtons);
            this.Name = "ctlDematHoldings";
            this.Size = new System.Drawing.Size(800, 400);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
