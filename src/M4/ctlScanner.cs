using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using M4.DataFeed;

namespace M4
{
    /// <summary>
    /// Lists the contracts of an exchange whose last traded price, as last received from the
    /// feed, meets a condition.
    /// </summary>
    public class ctlScanner : UserControl
    {
        private readonly frmMain m_frmMain;
        private ComboBox cboExchange;
        private ComboBox cboCondition;
        private TextBox txtPrice;
        private Button btnScan;
        private Label lblCount;
        private DataGridView dgvResults;

        public ctlScanner(frmMain main, DDFDataManager ctlData)
        {
            m_frmMain = main;
            InitializeComponent();
            foreach (string exchange in m_frmMain.ContractDictionary.Keys)
                cboExchange.Items.Add(exchange);
            if (cboExchange.Items.Count > 0)
                cboExchange.SelectedIndex = 0;
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            double price;
            // Parsed with the invariant culture, so the decimal separator is always a point and
            // thousands separators are rejected.
            if (!double.TryParse(txtPrice.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out price))
            {
                MessageBox.Show("Please enter a valid price.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // An invalid price returns before this, so the previous results stay on screen.
            dgvResults.Rows.Clear();
            string exchange = cboExchange.Text;
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange))
                return;
            // Any condition other than ">=" is treated as "<=".
            bool above = cboCondition.Text == ">=";
            foreach (Contract con in m_frmMain.ContractDictionary[exchange].Values)
            {
                DDFDataManager.PriceUpdate last = m_frmMain.DataApi.GetLatestMarketData(exchange, con.Token);
                // Skips contracts with no data received yet and those whose divisor is zero or
                // negative, so the division below never uses them.
                if (last == null || last.Divisor <= 0)
                    continue;
                double ltp = last.Price / last.Divisor;
                if (above ? ltp >= price : ltp <= price)
                    dgvResults.Rows.Add(con.Exchange, con.StrTrdSymbol, ltp.ToString("0.00##"), last.Volume);
            }
            // Counts only matches, since the grid has no new-row placeholder.
            lblCount.Text = dgvResults.Rows.Count + " contracts";
        }

        private void InitializeComponent()
        {
            cboExchange = new ComboBox();
            cboCondition = new ComboBox();
            txtPrice = new TextBox();
            btnScan = new Button();
            lblCount = new Label();
            dgvResults = new DataGridView();
            Panel pnlTop = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvResults).BeginInit();
            SuspendLayout();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 36;
            cboExchange.Name = "cboExchange";
            cboExchange.DropDownStyle = ComboBoxStyle.DropDownList;
            cboExchange.SetBounds(4, 7, 70, 23);
            pnlTop.Controls.Add(new Label { Text = "Last price", Location = new Point(82, 10), AutoSize = true });
            cboCondition.Name = "cboCondition";
            cboCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCondition.Items.AddRange(new object[] { ">=", "<=" });
            cboCondition.SelectedIndex = 0;
            cboCondition.SetBounds(150, 7, 45, 23);
            txtPrice.Name = "txtPrice";
            txtPrice.SetBounds(200, 7, 80, 23);
            btnScan.Name = "btnScan";
            btnScan.Text = "Scan";
            btnScan.SetBounds(286, 6, 75, 24);
            btnScan.Click += btnScan_Click;
            lblCount.Name = "lblCount";
            lblCount.SetBounds(370, 10, 200, 20);
            pnlTop.Controls.AddRange(new Control[] { cboExchange, cboCondition, txtPrice, btnScan, lblCount });
            dgvResults.Name = "dgvResults";
            dgvResults.Dock = DockStyle.Fill;
            dgvResults.AllowUserToAddRows = false;
            dgvResults.ReadOnly = true;
            dgvResults.RowHeadersVisible = false;
            dgvResults.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvResults.Columns.Add("Exchange", "Exchange");
            dgvResults.Columns.Add("TradingSymbol", "Trading Symbol");
            dgvResults.Columns.Add("Last", "Last Price");
            dgvResults.Columns.Add("Volume", "Volume");
            Controls.Add(dgvResults);
            Controls.Add(pnlTop);
            Name = "ctlScanner";
            Size = new Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)dgvResults).EndInit();
            ResumeLayout(false);
        }
    }
}
