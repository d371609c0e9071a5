using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;

namespace M4
{
    /// <summary>
    /// Back-tests a moving-average crossover on a contract's 1-minute bars from the feed and shows
    /// the trades and the result.
    /// </summary>
    public class ctlBacktest : UserControl
    {
        /// <summary>One round trip of a back-test, one unit long.</summary>
        internal class Trade
        {
            public DateTime EntryDate;
            public double EntryPrice;
            public DateTime ExitDate;
            public double ExitPrice;
            /// <summary>
            /// Per one unit bought; negative for a loss.
            /// </summary>
            public double Profit => ExitPrice - EntryPrice;
        }

        private readonly frmMain m_frmMain;
        private readonly DDFDataManager m_ctlData;
        internal TextBox txtExchange;
        internal TextBox txtSymbol;
        internal Button btnSymbolBackTestAdd;
        private NumericUpDown numFast;
        private NumericUpDown numSlow;
        private Button btnRun;
        private DataGridView dgvTrades;
        private Label lblResult;

        /// <summary>Starts on the contract selected in the market watch, if any.</summary>
        public ctlBacktest(frmMain main, DDFDataManager ctlData)
        {
            m_frmMain = main;
            m_ctlData = ctlData;
            InitializeComponent();
            txtExchange.Text = m_ctlData.GetSelectedExchangeFromGrid();
            txtSymbol.Text = m_ctlData.GetSelectedTrdSymbolFromGrid();
        }

        /// <summary>The feed's 1-minute bars of a contract (the last 500); empty when it has none.</summary>
        internal static List<DataManager.BarData> LoadBars(DDFDataManager ctlData, string exchange, string trdSymbol)
        {
            // A null history counts as none, so callers only test Count.
            return ctlData.GetHistory(exchange, trdSymbol, DataManager.Periodicity.Minutely, 1, 500) ?? new List<DataManager.BarData>();
        }

        /// <summary>
        /// Long only, on closing prices: buys where the fast average crosses above the slow one and
        /// sells where it crosses back below; a trade still open is closed on the last bar.
        /// </summary>
        internal static List<Trade> RunCrossover(IList<DataManager.BarData> bars, int fast, int slow)
        {
            List<Trade> trades = new List<Trade>();
            Trade open = null;
            // The previous bar's average reaches back to index i - n, so i must be at least the
            // longer period. With fast 10 and slow 30, signals start at bar 30.
            int first = Math.Max(fast, slow);
            for (int i = first; i < bars.Count; i++)
            {
                bool above = Average(bars, i, fast) > Average(bars, i, slow);
                bool wasAbove = Average(bars, i - 1, fast) > Average(bars, i - 1, slow);
                // Entry only when flat and exit only from a position, so at most one trade is
                // open. Equal averages count as not above.
                if (open == null && above && !wasAbove)
                {
                    open = new Trade { EntryDate = bars[i].TradeDate, EntryPrice = bars[i].ClosePrice };
                }
                else if (open != null && !above && wasAbove)
                {
                    open.ExitDate = bars[i].TradeDate;
                    open.ExitPrice = bars[i].ClosePrice;
                    trades.Add(open);
                    open = null;
                }
            }
            // A trade still open at the end is closed at the last bar's close, so its profit is
            // not a real exit.
            if (open != null)
            {
                open.ExitDate = bars[bars.Count - 1].TradeDate;
                open.ExitPrice = bars[bars.Count - 1].ClosePrice;
                trades.Add(open);
            }
            return trades;
        }

        /// <summary>Sum of the trades' returns, in percent of their entry prices.</summary>
        internal static double ReturnPercent(List<Trade> trades)
        {
            double total = 0;
            foreach (Trade trade in trades)
                total += trade.Profit / trade.EntryPrice * 100;
            return total;
        }

        private static double Average(IList<DataManager.BarData> bars, int end, int count)
        {
            double sum = 0;
            // Closes of bars end - count + 1 through end; the caller keeps that start at 0 or
            // above.
            for (int k = end - count + 1; k <= end; k++)
                sum += bars[k].ClosePrice;
            return sum / count;
        }

        private void btnSymbolBackTestAdd_Click(object sender, EventArgs e)
        {
            using (frmSymbolSelectionAlertsBacktest frm = new frmSymbolSelectionAlertsBacktest(this, m_frmMain))
            {
                frm.ShowDialog(this);
            }
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            dgvTrades.Rows.Clear();
            lblResult.Text = "";
            // Only the symbol is checked. The exchange box is read-only and filled from the market
            // watch selection.
            if (txtSymbol.Text.Trim() == "")
            {
                MessageBox.Show("Please select a symbol.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            List<DataManager.BarData> bars = LoadBars(m_ctlData, txtExchange.Text.Trim(), txtSymbol.Text.Trim());
            if (bars.Count == 0)
            {
                lblResult.Text = "No data for " + txtSymbol.Text.Trim();
                return;
            }
            // Too few bars or no crossing gives no trades, and the result reads 0 trades and a
            // 0.00 % return.
            List<Trade> trades = RunCrossover(bars, (int)numFast.Value, (int)numSlow.Value);
            int winners = 0;
            double net = 0;
            foreach (Trade trade in trades)
            {
                dgvTrades.Rows.Add(trade.EntryDate.ToString("dd-MM-yyyy HH:mm"), trade.EntryPrice.ToString("0.00"), trade.ExitDate.ToString("dd-MM-yyyy HH:mm"),
                    trade.ExitPrice.ToString("0.00"), trade.Profit.ToString("0.00"));
                net += trade.Profit;
                if (trade.Profit > 0)
                    winners++;
            }
            lblResult.Text = string.Format("{0} bars, {1} trades, {2} winners, net {3:0.00} per unit, return {4:0.00} %",
                bars.Count, trades.Count, winners, net, ReturnPercent(trades));
        }

        private void InitializeComponent()
        {
            txtExchange = new TextBox();
            txtSymbol = new TextBox();
            btnSymbolBackTestAdd = new Button();
            numFast = new NumericUpDown();
            numSlow = new NumericUpDown();
            btnRun = new Button();
            dgvTrades = new DataGridView();
            lblResult = new Label();
            Panel pnlTop = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvTrades).BeginInit();
            SuspendLayout();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 64;
            btnSymbolBackTestAdd.Name = "btnSymbolBackTestAdd";
            btnSymbolBackTestAdd.Text = "Select Symbol";
            btnSymbolBackTestAdd.SetBounds(4, 6, 120, 24);
            btnSymbolBackTestAdd.Click += btnSymbolBackTestAdd_Click;
            txtExchange.Name = "txtExchange";
            txtExchange.ReadOnly = true;
            txtExchange.SetBounds(130, 7, 50, 23);
            txtSymbol.Name = "txtSymbol";
            txtSymbol.CharacterCasing = CharacterCasing.Upper;
            txtSymbol.SetBounds(186, 7, 160, 23);
            pnlTop.Controls.Add(new Label { Text = "Fast", Location = new Point(354, 10), AutoSize = true });
            numFast.Name = "numFast";
            numFast.Minimum = 1;
            numFast.Maximum = 200;
            numFast.Value = 10;
            numFast.SetBounds(390, 7, 50, 23);
            pnlTop.Controls.Add(new Label { Text = "Slow", Location = new Point(446, 10), AutoSize = true });
            numSlow.Name = "numSlow";
            numSlow.Minimum = 2;
            numSlow.Maximum = 400;
            numSlow.Value = 30;
            numSlow.SetBounds(484, 7, 50, 23);
            btnRun.Name = "btnRun";
            btnRun.Text = "Run";
            btnRun.SetBounds(540, 6, 75, 24);
            btnRun.Click += btnRun_Click;
            lblResult.Name = "lblResult";
            lblResult.SetBounds(4, 38, 700, 20);
            pnlTop.Controls.AddRange(new Control[] { btnSymbolBackTestAdd, txtExchange, txtSymbol, numFast, numSlow, btnRun, lblResult });
            dgvTrades.Name = "dgvTrades";
            dgvTrades.Dock = DockStyle.Fill;
            dgvTrades.AllowUserToAddRows = false;
            dgvTrades.ReadOnly = true;
            dgvTrades.RowHeadersVisible = false;
            dgvTrades.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvTrades.Columns.Add("EntryDate", "Entry Date");
            dgvTrades.Columns.Add("EntryPrice", "Entry Price");
            dgvTrades.Columns.Add("ExitDate", "Exit Date");
            dgvTrades.Columns.Add("ExitPrice", "Exit Price");
            dgvTrades.Columns.Add("Profit", "Profit");
            Controls.Add(dgvTrades);
            Controls.Add(pnlTop);
            Name = "ctlBacktest";
            Size = new Size(720, 400);
            ((System.ComponentModel.ISupportInitialize)dgvTrades).EndInit();
            ResumeLayout(false);
        }
    }
}
