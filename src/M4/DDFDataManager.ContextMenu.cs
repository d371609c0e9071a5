/*
 * Context-menu, toolbar and combo-box handlers for the data manager's price grid. Grid actions
 * read the first selected row through the GetSelected*FromGrid helpers, resolve exchange and
 * trading symbol into a Contract, and pass it to order, snap-quote, alert, property or chart
 * windows, with charts capped at 12 open documents. The contract-picker combos cascade through
 * their SelectedIndexChanged handlers: exchange, then norm/spread, instrument, symbol, expiry,
 * strike and type. Each step builds an underscore-joined key and looks up the lookup dictionaries
 * held by m_frmMain. ContractToBeDownloadedDecider fills those dictionaries on the UI thread for
 * each subscribed exchange, then runs the load-complete steps.
 */
#region Override

using M4.DataFeed;
using M4.Properties;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace M4
{
    public partial class DDFDataManager : DataManager
    {
        private void ctm2LegOrderBuy_Click(System.Object sender, System.EventArgs e)
        {
            // CreateOrderWindow returns null only when an exchange is selected but no trading
            // symbol is. The null check skips the two-leg layout in that case.
            Forms.frmOrder OrderWindow = CreateOrderWindow("BUY");
            if (OrderWindow != null)
            {
                OrderWindow.Frm2LOrder();
                OrderWindow.Activate();
            }
        }

        private void ctm2LegOrderSell_Click(System.Object sender, System.EventArgs e)
        {
            Forms.frmOrder OrderWindow = CreateOrderWindow("SELL");
            if (OrderWindow != null)
            {
                OrderWindow.Frm2LOrder();
                OrderWindow.Activate();
            }
        }

        private void ctm3LegOrderBuy_Click(System.Object sender, System.EventArgs e)
        {
            Forms.frmOrder OrderWindow = CreateOrderWindow("BUY");
            if (OrderWindow != null)
            {
                OrderWindow.Frm3LOrder();
                OrderWindow.Activate();
            }
        }

        private void ctm3LegOrderSell_Click(System.Object sender, System.EventArgs e)
        {
            Forms.frmOrder OrderWindow = CreateOrderWindow("SELL");
            if (OrderWindow != null)
            {
                OrderWindow.Frm3LOrder();
                OrderWindow.Activate();
            }
        }

        private void ctmAfterMarketOrderBuy_Click(System.Object sender, System.EventArgs e)
        {
            Forms.frmOrder OrderWindow = CreateOrderWindow("BUY");
            if (OrderWindow != null)
            {
                // Quantity 1 and the static frmOrder.ContractObj are passed, not the grid
                // contract. The grid contract was already loaded into the window by
                // CreateOrderWindow.
                OrderWindow.FrmAfterMarketOrder(Forms.frmOrder.ContractObj, "BUY", 1);
                OrderWindow.Activate();
            }
        }

        private void ctmAfterMarketOrderSell_Click(System.Object sender, System.EventArgs e)
        {
            Forms.frmOrder OrderWindow = CreateOrderWindow("SELL");
            if (OrderWindow != null)
            {
                OrderWindow.FrmAfterMarketOrder(Forms.frmOrder.ContractObj, "SELL", 1);
                OrderWindow.Activate();
            }
        }

        private void ctmPosition_Click(System.Object sender, System.EventArgs e)
        {
            if (m_frmMain != null)
            {
                // Reuses the main form's menu command, so the holdings window opens exactly as
                // from the menu. Nothing happens while no main form is attached.
                m_frmMain.mnuRmsHoldings.PerformClick();
            }
        }

        private void ctmDemat_Click(System.Object sender, System.EventArgs e)
        {
            if (m_frmMain != null)
            {
                m_frmMain.mnuT1Holdings.PerformClick();
            }
        }

        private void ctmAccounts_Click(System.Object sender, System.EventArgs e)
        {
            if (m_frmMain != null)
            {
                m_frmMain.mnuAccounts.PerformClick();
            }
        }

        private void ctmSnapQuote_Click(object sender, EventArgs e)
        {
            // get the selected trading symbol and exchange from the grid
            string trdSymbol = GetSelectedTrdSymbolFromGrid();
            string exchange = GetSelectedExchangeFromGrid();
            // Stops silently when the row has no matching contract, including when nothing is
            // selected and both getters return null.
            Contract contract = ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);
            if (contract == null)
                return;
            Forms.frmSnapQuote frmSnapQuote = new Forms.frmSnapQuote(this, contract, m_frmMain);
            // This assumes the contract's exchange is in ExchangeMap. Otherwise the lookup throws
            // before the window is shown.
            frmSnapQuote.Text = "SnapQuote: " + Global.ExchangeMap[contract.Exchange] + ", " + trdSymbol;
            frmSnapQuote.ContractData = contract;

            // Point.IsEmpty is true for (0,0), so a position saved at the screen origin is treated
            // as unset and the default start position is used.
            if (!(Settings.Default.LastPositionSnapQuote.IsEmpty))
            {
                frmSnapQuote.StartPosition = FormStartPosition.Manual;
                frmSnapQuote.Location = Settings.Default.LastPositionSnapQuote;
            }
            frmSnapQuote.Show();
            frmSnapQuote.cboSymbol.Focus();
        }

        private void ctmScripProperty_Click(object sender, EventArgs e)
        {
            string trdSymbol = GetSelectedTrdSymbolFromGrid();
            string exchange = GetSelectedExchangeFromGrid();

            // The contract is looked up by trading symbol only. The exchange read above plays no
            // part in it.
            var frmScriptProperties = Forms.frmScriptProperties.GetInstance(NewReturnContractGivenSymbol(trdSymbol), this.m_frmMain);
            
            if (frmScriptProperties != null)
            {
                frmScriptProperties.Show();
            }
        }

        private void ctmRemove_Click(System.Object sender, System.EventArgs e)
        {
            // Stores the exchange_token key (e.g. "NSE_22"). cmdRemove_Click and ZenberixRemove
            // receive this value directly.
            Settings.Default.Symbol = GetSelectedExchangeAppendedTokenFromGrid();
            string exchange = GetSelectedExchangeFromGrid();
            // Exchanges not in the user's subscribed list are removed by the plain exchange_token
            // key. Subscribed ones go through ZenberixRemove with the exchange as well.
            if (!UserProfile.Exchanges.Contains(exchange))
            {
                this.cmdRemove_Click(Settings.Default.Symbol);
                return;
            }
            this.ZenberixRemove(
            Settings.Default.Symbol, exchange);
        }

        internal void ctmCharts_Click(System.Object sender, System.EventArgs e)
        {
            // The method is internal and may be called directly, so the menu item's Enabled flag
            // is checked here as well as by the UI.
            if (ctmCharts.Enabled == false)
                return;
            Settings.Default.Symbol = GetSelectedTrdSymbolFromGrid();
            // The grid is read again for each argument. Both reads return the same row as long as
            // the selection does not change in between.
            m_frmMain.CreateNewChart(GetSelectedExchangeFromGrid(), GetSelectedTrdSymbolFromGrid());
            this.dgvPrices.Cursor = Cursors.Arrow;
        }

        public string GetSelectedTrdSymbolFromGrid()
        {
            // Convert.ToString turns a null cell into an empty string. FirstOrDefault returns null
            // when no row is selected, so callers see either null or text.
            return
            (from DataGridViewRow row in (IEnumerable)dgvPrices.SelectedRows
             select Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
        }

        public string GetSelectedExchangeFromGrid()
        {
            return
            (from DataGridViewRow row in (IEnumerable)dgvPrices.SelectedRows
             select Convert.ToString(row.Cells["Exchange"].Value)).FirstOrDefault();
        }

        public string GetSelectedExchangeAppendedTokenFromGrid()
        {
            return
            (from DataGridViewRow row in (IEnumerable)dgvPrices.SelectedRows
             select Convert.ToString(row.Cells["Exchange"].Value.ToString() + "_" + row.Cells["Token"].Value.ToString())).FirstOrDefault();
        }

        /// <summary>
        /// Gets the shared order window and, for a selected non-spread contract, preloads it via
        /// FrmNewOrder with quantity 1 and product "CNC". With no exchange selected, the window
        /// comes back unloaded. With an exchange but no symbol, null is returned.
        /// </summary>
        public Forms.frmOrder CreateOrderWindow(string buyOrSell = "BUY")
        {
            var orderWindow = Forms.frmOrder.GetInstance(this, m_frmMain);
            string TrdSym = GetSelectedTrdSymbolFromGrid();
            string exchange = GetSelectedExchangeFromGrid();
            if (string.IsNullOrEmpty(exchange))
                return orderWindow;
            exchange = GetSelectedExchangeFromGrid();

            if (string.IsNullOrEmpty(TrdSym))
                return null;

            Contract contract = ReturnContractGivenExcgAndTrdSymbol(exchange, TrdSym);
            // Spread contracts and unresolved symbols leave the window without a preloaded order.
            // TrdSym is non-empty here, so the contract itself is passed.
            if ((contract != null) && contract.MarketType != "SPREAD")
                orderWindow.FrmNewOrder(TrdSym == null ? null : contract, buyOrSell, 1, "CNC", false);
            
            return orderWindow;
        }

        /// <summary>
        /// Same rules as the grid overload, but the symbol and exchange come from the given
        /// contract. contract.StrSymbolName is read before any null check, so the contract must not
        /// be null.
        /// </summary>
        public Forms.frmOrder CreateOrderWindow(Contract contract, string buyOrSell = "BUY")
        {
            var orderWindow = Forms.frmOrder.GetInstance(this, m_frmMain);
            string TrdSym = contract.StrSymbolName;
            if (string.IsNullOrEmpty(contract.Exchange))
                return orderWindow;

            if (string.IsNullOrEmpty(TrdSym))
                return null;

            if ((contract != null) && contract.MarketType != "SPREAD")
                orderWindow.FrmNewOrder(TrdSym == null ? null : contract, buyOrSell, 1, "CNC", false);
            return orderWindow;
        }

        internal void ctmBasicAlert_Click(System.Object sender, System.EventArgs e)
        {
            string TrdSym = GetSelectedTrdSymbolFromGrid();
            string exchange = GetSelectedExchangeFromGrid();
            Contract contract = ReturnContractGivenExcgAndTrdSymbol(exchange, TrdSym);
            if (contract == null)
                return;

            // LTP is the grid's "Last" cell as text, possibly empty. It is passed unparsed to the
            // alert form.
            string ltp = GetSelectedLTPFromGrid();

            Forms.frmBasicAlert frm = new Forms.frmBasicAlert(contract, this.m_frmMain, ltp);
            frm.ContractData = contract;
            frm.Show();
        }

        public string GetSelectedLTPFromGrid()
        {
            return
            (from DataGridViewRow row in (IEnumerable)dgvPrices.SelectedRows
             select Convert.ToString(row.Cells["Last"].Value)).FirstOrDefault();
        }

        private void cmdChart_Click(System.Object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            m_frmMain.CreateNewChart(GetSelectedExchangeFromGrid(), GetSelectedTrdSymbolFromGrid());
        }       

        /// <summary>
        /// Reuse-first lookup: CreateNew is false, and the optional flags keep their defaults
        /// (tempApply and adToolmenu true).
        /// </summary>
        public ctlChart GetChart(ChartSelection Selection)
        {
            return GetChart(Selection, false);
        }

        /// <summary>
        /// Returns an open chart that can serve the selection, or builds, docks and returns a new
        /// one. Returns null when the 12-chart cap is hit or when the new chart loads 3 or fewer
        /// records.
        /// </summary>
        public ctlChart GetChart(ChartSelection Selection, bool CreateNew, bool tempApply = true,bool adToolmenu = true)
        {
            ctlChart ChartModule;

            string StartupChartTitle;

            // reuse an open chart that already shows this selection
            if (!CreateNew)
            {
                foreach (Nevron.UI.WinForm.Controls.NUIDocument openDocument in m_frmMain.m_DockManager.DocumentManager.Documents)
                {
                    if (openDocument.Client.Name == "ctlChart")
                    {
                        ChartModule = (ctlChart)(object)openDocument.Client;
                        // An open chart matches when symbol, periodicity and bar size are equal
                        // and it already holds at least the requested bar count. Example: a chart
                        // with 500 bars serves a request for 300, but not one for 800.
                        if (ChartModule.m_Symbol == Selection.Symbol && ChartModule.m_Bars >= Selection.Bars && ChartModule.m_Periodicity == Selection.Periodicity && ChartModule.m_BarSize == Selection.Interval)
                            return ChartModule;
                    }
                }
            }

            StartupChartTitle = GetChartTitle(Selection.Exchange, Selection.Symbol, Selection.Periodicity, Selection.Interval);
            // Only documents whose client is named "ctlChart" count toward the cap. Other docked
            // documents are ignored.
            chartCount = m_frmMain.m_DockManager.DocumentManager.Documents.Count(document => document.Client.Name == "ctlChart");
            if (chartCount >= 12)
            {
                // chartInitiated is set to 1 before the warning, in both chart paths, whenever the
                // cap blocks a new chart.
                chartInitiated = 1;
                MessageBox.Show("Maximum limit of opening charts has reached. Please close an opened chart to create a new chart.", Global.AppName);
                return null;
            }
            m_frmMain.ShowStatus("Requesting " + StartupChartTitle + ".", Color.Black);
            ChartModule = new ctlChart(m_frmMain, this, Selection.Symbol, Selection.Exchange, Selection.Periodicity, Selection.Interval, Selection.Bars, false, tempApply);

            // Fewer than 4 records is treated as a failed or timed-out load. The control is then
            // never added to the dock manager, and null is returned after the warning.
            if (ChartModule.StockChartX1.RecordCount > 3)
            {
                ChartModule.Dock = DockStyle.Fill;

                Nevron.UI.WinForm.Controls.NUIDocument Document = new Nevron.UI.WinForm.Controls.NUIDocument(StartupChartTitle, -1, ChartModule);
                this.m_frmMain.m_DockManager.DocumentManager.AddDocument(Document);
                ChartModule.document = Document;
                m_frmMain.ShowStatus("");
                return ChartModule;
            }
            else
            {
                MessageBox.Show("Failed to load " + StartupChartTitle, "Timeout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                m_frmMain.ShowStatus("Failed to load " + StartupChartTitle, Color.Black);
            }

            return null;
        }

        /// <summary>
        /// Same cap check as GetChart, but with no reuse lookup and no record-count check. The new
        /// chart is always docked. Everything runs on the calling thread, and onCompleted fires
        /// before return, with null when the cap blocks the chart.
        /// </summary>
        public void LoadRealTimeChartAsync(ChartSelection selection, Action<ctlChart> onCompleted)
        {
            string StartupChartTitle;

            StartupChartTitle = GetChartTitle(selection.Exchange, selection.Symbol, selection.Periodicity, selection.Interval);
            chartCount = m_frmMain.m_DockManager.DocumentManager.Documents.Count(document => document.Client.Name == "ctlChart");

            if (chartCount >= 12)
            {
                chartInitiated = 1;
                MessageBox.Show("Maximum limit of opening charts has reached. Please close an opened chart to create a new chart.", Global.AppName);
                onCompleted?.Invoke(null);
                return;
            }
            // displaystatus keeps the title of the chart most recently requested through this
            // method.
            displaystatus = StartupChartTitle;

            // Update status bar
            m_frmMain.ShowStatus("Requesting " + displaystatus + ".", Color.Black);

            ctlChart chartModule = new ctlChart(m_frmMain, this, selection.Symbol, selection.Exchange, selection.Periodicity, selection.Interval, selection.Bars, false, true);

            chartModule.Dock = DockStyle.Fill;

            Nevron.UI.WinForm.Controls.NUIDocument document = new Nevron.UI.WinForm.Controls.NUIDocument(StartupChartTitle, -1, chartModule);
            this.m_frmMain.m_DockManager.DocumentManager.AddDocument(document);
            chartModule.document = document;
            m_frmMain.ShowStatus("");
            onCompleted?.Invoke(chartModule);

        }

        /// <summary>
        /// Builds the dock tab title from symbol, periodicity and bar size. Example: "NIFTY 50"
        /// with series INDEX, Minutely, 5 gives "NIFTY50 5 Min". Daily with size 1 gives
        /// "&lt;symbol&gt; Daily", while size 3 gives "&lt;symbol&gt; 3 Day". Periodicities not
        /// listed leave the bare symbol.
        /// </summary>
        public string GetChartTitle(string exchange, string symbol, DataManager.Periodicity BarPeriodicity, int BarSize)
        {
            var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, symbol);
            if (contract != null && contract.StrSeries == "INDEX")
            {
                // Whitespace is stripped only for contracts whose StrSeries is "INDEX". Other
                // symbols keep their spaces in the title.
                symbol = Regex.Replace(symbol, @"\s", "");
            }
            string ChartTitle = symbol;
            // givethe chart a more appropriate title
            switch (BarPeriodicity)
            {
                case DataManager.Periodicity.Secondly:
                    ChartTitle = ChartTitle + " " + BarSize + " Sec";
                    break;
                case DataManager.Periodicity.Minutely:
                    ChartTitle = ChartTitle + " " + BarSize + " Min";
                    break;
                case DataManager.Periodicity.Hourly:
                    ChartTitle = ChartTitle + " " + BarSize + " Hour";
                    break;
                case DataManager.Periodicity.Daily:
                    if (BarSize > 1)
                        ChartTitle = ChartTitle + " " + BarSize + " Day";
                    else
                        ChartTitle = ChartTitle + " Daily";
                    break;
                case DataManager.Periodicity.Weekly:
                    if (BarSize > 1)
                        ChartTitle = ChartTitle + " " + BarSize + " Wk";
                    else
                        ChartTitle = ChartTitle + " Weekly";
                    break;
                case DataManager.Periodicity.Monthly:
                    if (BarSize > 1)
                        ChartTitle = ChartTitle + " " + BarSize + " Mon";
                    else
                        ChartTitle = ChartTitle + " Monthly";
                    break;
            }
            return ChartTitle;
        }

        public PriceUpdate GetLastPriceAndVolume(Contract contract)
        {
            return GetLastPriceAndVolume(contract, false);
        }

        /// <summary>
        /// Always returns null, so callers that look up by symbol string must handle a null result.
        /// </summary>
        public PriceUpdate GetLastPriceAndVolume(String symbol)
        {
            return null;
        }

        /// <summary>
        /// Looks up the latest tick under the "Exchange_Token" key in m_frmMain.m_priceUpdates.
        /// When none exists, it returns a new placeholder stamped with the current time. The
        /// placeholder is not stored, and SystemWatch only affects it, never an existing entry.
        /// </summary>
        public PriceUpdate GetLastPriceAndVolume(Contract contract, bool SystemWatch = false)
        {
            String exchangeToken = contract.Exchange + "_" + contract.Token;

            foreach (var pair in m_frmMain.m_priceUpdates)
            {
                if (pair.Key == exchangeToken)
                {
                    return pair.Value;
                }
            }

            return new PriceUpdate() { TradingSymbol = contract.StrTrdSymbol, SystemWatch = SystemWatch, TradeDateTime=System.DateTime.Now };
        }

        /// <summary>
        /// Reports the SystemWatch flag of the stored update for an exchange_token key, or false
        /// when no update exists for it.
        /// </summary>
        private bool IsWatchedBySystem(string ExngToken)
        {
            foreach (var pair in m_frmMain.m_priceUpdates)
            {
                if (pair.Key == ExngToken)
                {
                    return pair.Value.SystemWatch;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the Thursdays from the 1st of the current month through the expiry's day, giving
        /// the expiry's week index within the month. Example: if the 1st is a Thursday and expiry
        /// falls on the 15th, Thursdays 1, 8 and 15 give 3. The date is parsed with
        /// Convert.ToDateTime, so unparsable text throws.
        /// </summary>
        private int FindIndexOfExpiryDate(string date)
        {
            DateTime expiryDate = Convert.ToDateTime(date);
            int day = expiryDate.Day;
            int expiryMonth = expiryDate.Month;
            DateTime currentDateTime = DateTime.Now;
            // Any expiry outside the current month returns 5, as a value beyond the counted range.
            // Only the month is compared, not the year.
            if (currentDateTime.Month != expiryMonth)
                return 5;
            int thursdayCount = 0;
            for (int i = 0; i < day; i++)
            {
                DateTime dateTime = new DateTime(currentDateTime.Year, currentDateTime.Month, i + 1);
                if (dateTime.DayOfWeek == DayOfWeek.Thursday)
                    thursdayCount += 1;
            }
            return thursdayCount;
        }

        private void PopulateStrikePrice()
        {
            if (cboSymbol.Text == "")
                return;
            cboStrike.Items.Clear();
            // The strike key joins exchange, norm/spread, instrument, symbol and expiry with "_".
            // A missing key leaves the list empty and nothing selected.
            if (m_frmMain.Strike.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text))
                cboStrike.Items.AddRange(m_frmMain.Strike[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text].ToArray());
            cboStrike.ResetText();
            if (cboStrike.Items.Count > 0)
                cboStrike.SelectedIndex = 0;
        }

        private void PopulateExpiry()
        {
            if (cboSymbol.Text == "")
                return;
            cboExpiry.Items.Clear();
            String str = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (m_frmMain.Expiry.ContainsKey(str))
            {
                // The expiry key is the strike key without the expiry part. Selecting index 0
                // afterwards fires cboExpiry_SelectedIndexChanged, which fills strikes.
                string[] listofExpiry = m_frmMain.Expiry[str].ToArray();
                cboExpiry.Items.AddRange(listofExpiry);
            }
            cboExpiry.ResetText();
            if (cboExpiry.Items.Count > 0)
                cboExpiry.SelectedIndex = 0;
        }

        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            cboInstName.Enabled = true;
            cboSymbol.Enabled = true;
            cboType.Enabled = false;
            cboStrike.Enabled = false;
            cboExpiry.Enabled = false;
            cboType.ResetText();
            // Type defaults to "CE" text while the type, strike and expiry combos stay disabled
            // until an option instrument is chosen.
            cboType.SelectedText = "CE";
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();

            // first see whether the dictionary contains the key to start with (it won't otherwise)
            if (m_frmMain.InstName.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text))
                cboInstName.Items.AddRange(m_frmMain.InstName[cboExng.Text + "_" + cboNormOrSpread.Text].ToArray());
            if (cboExng.Text == "NSE")
            {
                // NSE selects "EQ" and returns early, skipping the first-item fallback below.
                cboInstName.SelectedItem = "EQ";
                return;
            }
            if (cboInstName.Items.Count > 0)
                cboInstName.SelectedIndex = 0;
        }

        private void PopulateNormOrSpreadCombobox()
        {
            cboNormOrSpread.Items.Clear();
            // first see whether the dictionary contains the key to start with (it won't otherwise)
            if (m_frmMain.NormOrSpread.ContainsKey(cboExng.Text))
                cboNormOrSpread.Items.AddRange(m_frmMain.NormOrSpread[cboExng.Text].ToArray());
            // Requires at least one entry for the exchange. With an empty list, setting
            // SelectedIndex to 0 throws.
            cboNormOrSpread.SelectedIndex = 0;
        }

        /// <summary>
        /// Refills trading symbols for the current four-part key and selects the first. For
        /// instruments starting with FUT or OPT, it also reloads expiries, which cascades into the
        /// strike and trading-symbol combos.
        /// </summary>
        private void FillTrdSymbolComboBox()
        {
            if (cboSymbol.Text == null || cboSymbol.Text.Trim() == "")
                return;
            cboTrdSymbol.Items.Clear();

            string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;

            // The lookup key is rebuilt inline here. It equals key, since the combo texts do not
            // change in between.
            if (m_frmMain.TrdSymbols.ContainsKey(key))
                cboTrdSymbol.Items.AddRange(m_frmMain.TrdSymbols[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text].ToArray());
            if (cboTrdSymbol.Items.Count > 0)
                cboTrdSymbol.SelectedIndex = 0;
            if ((cboInstName.Text.StartsWith("FUT") || cboInstName.Text.StartsWith("OPT")))
            {
                PopulateExpiry();
            }
        }

        private void cboExng_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExng.Text))
                return;
            cboNormOrSpread.Items.Clear();

            //*should clear each time when we move to next combo ..
            ClearAndDisablecbs();

            // first see whether the dictionary contains the key to start with (it won't otherwise)
            if (!m_frmMain.NormOrSpread.ContainsKey(cboExng.Text))
                return;

            cboNormOrSpread.Items.AddRange(m_frmMain.NormOrSpread[cboExng.Text].ToArray());
            if (cboNormOrSpread.Items.Count > 0)
            {
                cboNormOrSpread.Enabled = true;
                // Selecting index 0 fires cboNormOrSpread_SelectedIndexChanged, which continues
                // the cascade to the instrument list.
                cboNormOrSpread.SelectedIndex = 0;
            }

        }

        private void cboNormOrSpread_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExng.Text))
                return;

            //*should clear each time when we move to next combo..
            ClearAndDisablecbs();

            // first see whether the dictionary contains the key to start with (it won't otherwise) and then populate the combo
            if (m_frmMain.InstName.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text))
            {
                var itemsToBeIgnored = m_frmMain.InstName[cboExng.Text + "_" + cboNormOrSpread.Text].ToArray();
                // we do not support Index Funds for trading purpose as of now ..step
                foreach (string item in itemsToBeIgnored)
                {
                    // INDEX instruments are never offered. For MCX NORMAL, only names starting
                    // with FUT or OPT are kept. Every other exchange and segment keeps all
                    // remaining names.
                    if (!item.Equals("INDEX"))
                    {
                        if(cboExng.Text.Equals("MCX") && cboNormOrSpread.Text.Equals("NORMAL"))
                        {
                            if (item.StartsWith("FUT") || item.StartsWith("OPT"))
                            {
                                cboInstName.Items.Add(item);
                            }
                        }
                        else
                        {
                            cboInstName.Items.Add(item);
                        }
                    }

                }

                if (cboInstName.Items.Count > 0)
                {
                    cboInstName.Enabled = true;
                    if (cboExng.Text == Convert.ToString(Obbetro.Exchange.NSE))
                    {
                        // NSE prefers "EQ". If EQ is absent, no instrument is chosen here and the
                        // cascade stops until the user picks one.
                        if (cboInstName.Items.Contains("EQ"))
                            cboInstName.Text = "EQ";
                    }
                    else
                        cboInstName.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Empties and disables every combo below exchange and norm/spread. Type is only disabled,
        /// so its items and text stay.
        /// </summary>
        public void ClearAndDisablecbs()
        {
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            cboTrdSymbol.Items.Clear();
            cboInstName.Enabled = false;
            cboSymbol.Enabled = false;
            cboExpiry.Enabled = false;
            cboType.Enabled = false;
            cboStrike.Enabled = false;
            cboTrdSymbol.Enabled = false;
        }

        private void cboInstName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(cboInstName.Text))
                return;

            //Clearing the comboboxes in order to avoid double entry..
            cboSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            cboExpiry.Enabled = false;
            cboStrike.Enabled = false;
            cboType.Enabled = false;

            // Symbols are keyed by exchange, norm/spread and instrument. Selecting index 0 runs
            // cboSymbol_SelectedIndexChanged before the enable rules below, so those rules decide
            // the final enabled state.
            string str = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text;
            if (m_frmMain.Symbols.ContainsKey(str))
            {
                cboSymbol.Items.AddRange(m_frmMain.Symbols[str].ToArray());
                if (cboSymbol.Items.Count > 0)
                {
                    cboSymbol.Enabled = true;
                    cboSymbol.SelectedIndex = 0;
                }
            }

            // Enable rules go by substring, in this order: OPT, IO or SO counts as an option; FUT,
            // IF or SF as a future; INDICES and UND disable all three. A name matching an earlier
            // group never reaches a later one.
            if ((cboInstName.Text.Contains("OPT")) || (cboInstName.Text.Contains("IO")) || (cboInstName.Text.Contains("SO")))
            {
                cboStrike.Enabled = true;
                cboType.Enabled = true;
                cboExpiry.Enabled = true;
                // Setting the type index fires cboType_SelectedIndexChanged, which rebuilds
                // trading symbols from the full seven-part key.
                cboType.SelectedIndex = 0;
            }

            else if ((cboInstName.Text.Contains("FUT")) || (cboInstName.Text.Contains("IF")) || (cboInstName.Text.Contains("SF")))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = true;
            }

            else if ((cboInstName.Text.Contains("INDICES")))
            {
                cboStrike.Enabled = false;
                cboExpiry.Enabled = false;
                cboType.Enabled = false;
            }

            else if ((cboInstName.Text.Contains("UND")))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = false;
            }
        }

        private void cboSymbol_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(cboSymbol.Text))
                return;
            cboTrdSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            // One key serves both lookups: trading symbols for the symbol, and the expiry list
            // when the instrument contains OPT or FUT.
            string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (m_frmMain.TrdSymbols.ContainsKey(key))
            {
                cboTrdSymbol.Items.AddRange(m_frmMain.TrdSymbols[key].ToArray());
            }
            if (cboTrdSymbol.Items.Count > 0)
            {
                cboTrdSymbol.Enabled = true;
                cboTrdSymbol.SelectedIndex = 0;
            }
            // fill expiry here ...instead at similar place ..instrumentName
            if (m_frmMain.Expiry.ContainsKey(key))
            {
                if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("FUT"))
                {
                    cboExpiry.Items.AddRange(m_frmMain.Expiry[key].ToArray());
                    if (cboExpiry.Items.Count > 0)
                    {
                        cboExpiry.Enabled = true;
                        // Selecting the first expiry fires cboExpiry_SelectedIndexChanged, which
                        // loads strikes for options or picks the matching future.
                        cboExpiry.SelectedIndex = 0;
                    }
                }
            }
        }

        private void cboExpiry_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExpiry.Text))
                return;

            if (cboInstName.Text.Contains("OPT"))
            {
                cboStrike.Items.Clear();
                string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text;

                // Strike is indexed directly, so the five-part key must exist for every listed
                // option expiry. A missing key throws KeyNotFoundException.
                cboStrike.Items.AddRange(m_frmMain.Strike[key].ToArray());

                if (cboStrike.Items.Count > 0)
                {
                    cboStrike.Enabled = true;
                    cboStrike.SelectedIndex = 0;
                }
                cboType.SelectedIndex = 0;
                cboType.Enabled = true;
            }

            // Requires expiry text of at least 7 characters: day holds characters 2–4 and year
            // characters 5–6. Example: "01ABC23" gives day "ABC", year "23", and the future's
            // trading symbol becomes symbol + "23ABCFUT", upper-cased.
            string day = cboExpiry.Text.Substring(2, 3);
            string year = cboExpiry.Text.Substring(5, 2);
            if (cboInstName.Text.Contains("FUT"))
            {
                string trdsym = cboSymbol.Text + year + day + "FUT";
                trdsym = trdsym.ToUpper();
                if (
                cboTrdSymbol.Items.Contains(trdsym))
                    cboTrdSymbol.Text = trdsym;
            }
        }

        private void cboStrike_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The full key adds strike and type to the expiry key. The scan over all keys is
                // an exact-match lookup, adding the list at most once.
                string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboType.Text;
                cboTrdSymbol.Items.Clear();

                var dictionary = m_frmMain.TrdSymbols;
                foreach (string str in dictionary.Keys)
                {
                    if (str == key)
                        cboTrdSymbol.Items.AddRange(dictionary[key].ToArray());
                }

                if (cboTrdSymbol.Items.Count > 0)
                    cboTrdSymbol.SelectedIndex = 0;
            }
            catch (Exception)
            {

            }


        }

        private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Same seven-part lookup as the strike handler, so a change to either strike or
                // type refreshes the trading symbols.
                string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text + "_" + cboStrike.Text + "_" + cboType.Text;
                cboTrdSymbol.Items.Clear();
                var dictionary = m_frmMain.TrdSymbols;
                foreach (string str in dictionary.Keys)
                {
                    if (str == key)
                        cboTrdSymbol.Items.AddRange(dictionary[key].ToArray());
                }
                if (cboTrdSymbol.Items.Count > 0)
                    cboTrdSymbol.SelectedIndex = 0;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread with BeginInvoke when called from another thread,
        /// because it updates the output window and UI state.
        /// </summary>
        private void ContractToBeDownloadedDecider()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(ContractToBeDownloadedDecider));
            }
            else
            {
                // A null exchange list stops loading after a message. An empty list leads to no
                // loads, and the completion check below then compares two counts.
                if (UserProfile.Exchanges == null)
                {
                    MessageBox.Show("Please check for subscribed exchanges with administrator.");
                    return;
                }
                foreach (string exchange in UserProfile.Exchanges)
                {
                    // Only the six listed exchanges are added to SubscribedExchangeList, each
                    // once. Any other profile exchange is skipped by the default branch.
                    switch (exchange)
                    {
                        case "NSE":
                            if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                            break;
                        case "NFO":
                            if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                            break;
                        case "CDS":
                            if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                            break;
                        case "MCX":
                            if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                            break;
                        case "MCXSX":
                            if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                            break;
                        case "BSE":                            
                            if (!SubscribedExchangeList.Contains(exchange))
                                SubscribedExchangeList.Add(exchange);
                            break;
                        default:
                            continue;
                    }
                }

                foreach(string exchange in SubscribedExchangeList)
                {
                    var fileInfo = new FileInfo(exchange + "_contract.bin");
                    //Loading Contracts
                    OutputWindow1.DisplayOrdersAndAlerts($"[{exchange.ToString().PadRight(6)}] [Loading] contract read started.",OutputWindow.OutputIcon.Info);
                    // Loads the lookup dictionaries read by the combo handlers for this exchange.
                    // ContractReadCount then records one more finished exchange.
                    PopulateDictionariesForExchange(exchange); // Populate All Exchange Dictionary from File
                    
                    OutputWindow1.DisplayOrdersAndAlerts($"[{exchange.ToString().PadRight(6)}] [Loading] contract loaded.", OutputWindow.OutputIcon.Info);
                    ContractReadCount++;
                }

                // The load-complete steps run only when ContractReadCount equals the number of
                // subscribed exchanges. StartPopulatingContract runs before
                // PerformTasksOnLoadComplete.
                if (SubscribedExchangeList.Count == ContractReadCount)
                {
                    StartPopulatingContract();
                    PerformTasksOnLoadComplete();
                    
                }
            }
            
        }
        #endregion End of Override
    }
}
