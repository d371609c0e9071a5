/*
 * Keeps a price-grid watch list in step with live feed subscriptions. Symbols are keyed as
 * "Exchange_Token" strings, held in m_symbols, shown as rows of dgvPrices, and counted in the main
 * form's SymbolCountAcrossAllMw, which is mirrored to status panel 5. Single symbols are added
 * through ZenberixWatch and removed through the ZenberixRemove overloads. Both bulk loaders first
 * take every current key off the count, unsubscribe it and clear the grid, then rebuild from a
 * filtered key list. Feed updates arrive in UpdateGrid, which finds the matching row and rewrites
 * its cells with scaled, rounded prices and derived figures, while connection status changes are
 * marshalled onto the UI thread and reported in the output window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ddfplus;
using M4.DataFeed;
using Obbetro;
using Timer = System.Windows.Forms.Timer;
using System.Linq;


namespace M4
{
    public partial class DDFDataManager:DataManager
    {
        #region IDataManager Members
        /// <summary>
        /// Subscribes one "Exchange_Token" key. The part before the first '_' is the exchange and
        /// the part after it is the token, so a key without '_' makes tokens[1] throw. A null or
        /// empty key, or one with no contract, returns before any subscription, count or flag
        /// change.
        /// </summary>
        public void ZenberixWatch(string exngToken)
        {
            if (string.IsNullOrEmpty(exngToken)) { return; }
            var tokens = exngToken.Split('_');
            Contract contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
            if (contract == null)
            {
                return;
            }
            // AddSymbol runs before the duplicate check, so it is called even when the key is
            // already in m_symbols.
            AddSymbol(contract);
            // This is the room left under a 50-row limit, taken after AddSymbol has run: with 48
            // rows it is 2, and with 50 or more rows it is zero or negative.
            int rowCount = 50 - this.dgvPrices.RowCount;
            // List IndexOf compares case-sensitively, so a key that differs only in case is stored
            // as a second entry.
            if (m_symbols.IndexOf(exngToken) == -1)
            {
                m_symbols.Add(exngToken);
                
                // The key is stored whatever the room, but the shared count and panel 5 grow only
                // while the grid is under 50 rows. A key added at the limit is held in m_symbols
                // without being counted.
                if (rowCount > 0)
                {
                    this.m_frmMain.SymbolCountAcrossAllMw++;
                    this.m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                }
            }
            // The flag is cleared and the save state refreshed even when the key was already
            // present.
            m_frmMain.WindowSwitchFlag = false;
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();
        }


        /// <summary>
        /// Remove a symbol
        /// </summary>
        /// <param name="ExchangeToken">Symbol Exchange to remove</param>
        /// <returns></returns>
        private bool ZenberixRemove(string ExchangeToken)
        {
            // Returns false with nothing changed when the system watches the key. Otherwise the
            // first matching m_symbols entry is removed and the shared count drops by one, the
            // first matching grid row is removed, and status panel 1 is blanked. The feed
            // subscription is dropped, and true returned, only when no m_WatchList entry has
            // exactly this Symbol.
            if (IsWatchedBySystem(ExchangeToken))
            {
                return false;
            }
            for (int i = 0; i < m_symbols.Count; i++)
            {
                // This list match ignores case under the current culture, while the grid match
                // below is ordinal.
                if (string.Compare(m_symbols[i], ExchangeToken, true) == 0)
                {
                    m_symbols.RemoveAt(i);
                    m_frmMain.SymbolCountAcrossAllMw--;
                    m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                    // Only the first match is removed; a duplicate entry stays in both the list
                    // and the count.
                    break;
                }
            }
            m_frmMain.WindowSwitchFlag = false;
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();
            for (int i = 0; i < dgvPrices.RowCount; i++)
            {
                // This builds the row key from Exchange and Token; a row with an empty Exchange
                // or Token cell throws here.
                if (string.Compare(dgvPrices.Rows[i].Cells["Exchange"].Value.ToString() + "_" + dgvPrices.Rows[i].Cells["Token"].Value.ToString(), ExchangeToken,
                        StringComparison.OrdinalIgnoreCase) == 0)
                {
                    dgvPrices.Rows.RemoveAt(i);
                    break;
                }

            }
            m_frmMain.nStatusBarPanel1.Text = "";

            // If a watch-list entry still uses this key, the subscription is kept and false is
            // returned, even though the list entry and row are already gone. This comparison is
            // exact and case-sensitive.
            for (int i = 0; i < m_WatchList.Count; i++)
            {

                if (m_WatchList[i].Symbol == ExchangeToken)
                {
                    return false;
                }
            }
            RemoveSymbolBasedOnExngToken(ExchangeToken);
            return true;

        }
        /// <summary>
        /// Drops the feed subscription for the key through RemoveSymbolBasedOnExngToken. It leaves
        /// m_symbols, the grid rows and the shared count as they are.
        /// </summary>
        public void RemoveAllsubscriptionsChart(string exchangeToken)
        {
            for (int i = 0; i < m_symbols.Count; i++)
            {
                if (string.Compare(m_symbols[i], exchangeToken, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    break;
                }
            }
            RemoveSymbolBasedOnExngToken(exchangeToken);
        }

        /// <summary>
        /// Same steps as the other ZenberixRemove, but rows are matched by "Exchange_Token" and rows
        /// with no Exchange value are skipped.
        /// </summary>
        internal bool ZenberixRemove(string ExngToken, string exchange)
        {
            // False has two meanings here. It means nothing changed when the system watches the
            // key, and it means the list entry, count and row were removed while the subscription
            // stayed when an m_WatchList entry still uses the key. True means the feed
            // subscription was dropped as well.
            if (IsWatchedBySystem(ExngToken))
            {
                return false;
            }
            for (int i = 0; i < m_symbols.Count; i++)
            {
                if (string.Compare(m_symbols[i], ExngToken, true) == 0)
                {
                    m_symbols.RemoveAt(i);
                    this.m_frmMain.SymbolCountAcrossAllMw--;
                    this.m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                    break;
                }
            }
            m_frmMain.WindowSwitchFlag = false;
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();
            for (int i = 0; i < dgvPrices.RowCount; i++)
            {
                if (dgvPrices.Rows[i].Cells["Exchange"].Value != null)
                {
                    string exig = dgvPrices.Rows[i].Cells["Exchange"].Value.ToString() + "_" +
                          dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                    if (exig != null && string.Compare(exig, ExngToken, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        dgvPrices.Rows.RemoveAt(i);
                        break;
                    }
                }
               
            }
            m_frmMain.nStatusBarPanel1.Text = "";

            for (int i = 0; i < m_WatchList.Count; i++)
            {

                if (m_WatchList[i].Symbol == ExngToken)
                {
                    return false;
                }
            }

            RemoveSymbolBasedOnExngToken(ExngToken);
            return true;

        }
        /// <summary>
        /// Replaces the whole watch list with the given keys, which may mix "Exchange_Token"
        /// entries with placeholder entries containing "space" that become blank grid rows. The
        /// caller's list is edited in place: keys with no contract are removed before it is kept as
        /// Wrkspaceloadsymbolslist, and grid rows take their positions from the filtered list.
        /// </summary>
        public void LoadSymbols(List<string> ExngToken, string exch = "")
        {
            DefaultworkIndex = 0;
            for (int i = 0; i < ExngToken.Count; i++)
            {
                Contract contract = null;
                var tokens = ExngToken[i].Split('_');
                // Placeholder keys are not looked up and always survive the filtering. The test is
                // a case-sensitive substring match anywhere in the key.
                if (!ExngToken[i].Contains("space"))
                {
                    if (exch == "")
                    {
                        contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
                    }
                    else
                    {
                        contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
                    }
                    if (contract == null)
                    {
                        // Removing shifts later keys down one place, so i steps back to test the
                        // key that moved into this slot. For example, ["A_1","B_2","C_3"] with B_2
                        // unresolved becomes ["A_1","C_3"], and C_3 is checked next at index 1.
                        ExngToken.Remove(ExngToken[i]);
                        i--;
                    }
                }
            }
            Wrkspaceloadsymbolslist = ExngToken;
            int count = m_symbols.Count - 1;
            if (count >= 0)
            {
                // Every currently held key comes off the shared count before it is unsubscribed;
                // with 3 keys held and a total of 10, the total becomes 7.
                this.m_frmMain.SymbolCountAcrossAllMw -= this.m_symbols.Count;
            }
            for (int symbolIndex = 0; symbolIndex <= count; symbolIndex++)
            {
                RemoveSymbolBasedOnExngToken(m_symbols[symbolIndex]);
            }
            // The grid and list are emptied only after each old key has been unsubscribed by index
            // from m_symbols.
            this.dgvPrices.Rows.Clear();
            m_symbols.Clear();
            count = ExngToken.Count - 1;
            for (int i = 0; i <= count; i++)
            {
                if (ExngToken[i].Contains("space"))
                {
                    // A placeholder gets a grid row at its list position i, but it never enters
                    // m_symbols, the count or the feed.
                    AddGridRecord(ExngToken[i].ToString(), null, i);
                    continue;
                }
                // The shared count is raised here, so ZenberixWatch below finds the key already
                // present and does not count it again.
                if (m_symbols.IndexOf(ExngToken[i]) == -1)
                {
                    m_symbols.Add(ExngToken[i]);
                    m_frmMain.SymbolCountAcrossAllMw++;
                    m_frmMain.nStatusBarPanel5.Text = m_frmMain.SymbolCountAcrossAllMw.ToString();
                }
                Contract contract = null;
                var tokens = ExngToken[i].Split('_');
                if (exch == "")
                {
                    contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
                }
                else
                {
                    contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
                }
                if (contract != null)
                {
                    // The row is placed at position i before subscribing, so grid order follows
                    // the filtered list.
                    AddGridRecord(ExngToken[i].ToString(), contract, i);
                                 // While circuit limits or tick size are still zero, contract
                                 // details are requested asynchronously, and the load continues
                                 // without waiting for them.
                                 if (contract.Hpr == 0 || contract.Lpr == 0 || contract.LTickSize == 0)
                    {
                        var obbetro = Obbetro.ObbetroApi.Instance(Global.data_server, Global.feed_server);
                        obbetro.ScripinfoAsync(contract.Exchange, contract.Token);
                    }
                    ZenberixWatch(ExngToken[i]);
                }
            }
            m_frmMain.WindowSwitchFlag = false;
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();
        }

        /// <summary>
        /// Works like LoadSymbols, except every entry is a bare token on the single exchange exch
        /// and there are no placeholder entries. Unresolved tokens are removed from the caller's
        /// list in place, with i stepped back the same way.
        /// </summary>
        public void LoadPreDefMwSymbols(List<string> token, string exch)
        {
            DefaultworkIndex = 0;
            for (int i = 0; i < token.Count; i++)
            {
                Contract contract = ReturnContractGivenExchangeAndToken(exch, token[i]);
                if (contract == null)
                {
                    token.Remove(token[i]);
                    i--;
                }
            }

            Wrkspaceloadsymbolslist = token;
            // The same clearing as in LoadSymbols. Here ZenberixWatch does the counting, so only rows
            // added while the grid is under 50 are counted.
            int count = m_symbols.Count - 1;
            if (count >= 0)
            {
                this.m_frmMain.SymbolCountAcrossAllMw -= this.m_symbols.Count;
            }
            for (int symbolIndex = 0; symbolIndex <= count; symbolIndex++)
            {
                RemoveSymbolBasedOnExngToken(m_symbols[symbolIndex]);
            }
            this.dgvPrices.Rows.Clear();
            m_symbols.Clear();
            count = token.Count - 1;
            for (int i = 0; i <= count; i++)
            {
                var contract = ReturnContractGivenExchangeAndToken(exch, token[i]);
                if (contract != null)
                {
                    // The key is rebuilt from the contract's own exchange and token, in the same
                    // Exchange_Token form that UpdateGrid and the remove methods build.
                    var exchangetoken = contract.Exchange + "_" + contract.Token;
                    // The row is added before ZenberixWatch runs its row-count check.
                    AddToDataGrid(contract);
                    ZenberixWatch(exchangetoken);
                    if (contract.Hpr == 0 || contract.Lpr == 0 || contract.LTickSize == 0)
                    {
                        var obbetro = Obbetro.ObbetroApi.Instance(Global.data_server, Global.feed_server);
                        obbetro.ScripinfoAsync(contract.Exchange, contract.Token);
                    }
                }
            }
            m_frmMain.WindowSwitchFlag = false;
            m_frmMain.UpdateSaveWorkspaceEnabledStatus();
        }
        #endregion
        /// <summary>
        /// Remove a symbol
        /// </summary>
        /// <param name="ExchangeToken">Exchange_token string</param>
        /// <param name="Subscriber"></param>
        /// <returns></returns>

        #region IDataManager Members

        public bool RemoveSymbolWatch(string ExchangeToken, IDataSubscriber Subscriber)
        {
            // Splits the key the same way ZenberixWatch does. The key leaves chartIndices_symbols
            // even when no contract is found or the feed refuses the removal. True is returned
            // only when a contract exists and DataApi.RemoveWatch succeeds for its trading symbol.
            // m_symbols, the grid and the shared count are not changed.
            var tokens = ExchangeToken.Split('_');
            Contract contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens[1]);
            if (chartIndices_symbols.Contains(ExchangeToken))
            {
                chartIndices_symbols.Remove(ExchangeToken);
            }
            if (contract != null && m_frmMain.DataApi.RemoveWatch(contract.StrTrdSymbol, Subscriber))
            {
                IsWatchedBySystem(ExchangeToken);
                return true;
            }
            return false;
        }

        #endregion

        #region callback functions to handle updated, new symbol lists, new Prices, and new connection statuses
        /// <summary>
        /// Handles the feed's status events, which may arrive off the UI thread, and does nothing
        /// once m_Disposed is set.
        /// </summary>
        private void Connection_StatusChange(object sender, ddfplus.Net.StatusChangeEventArgs e)
        {
            if (m_Disposed) return;
            if (InvokeRequired)
            {
                // Re-enters this handler on the UI thread through Invoke, which waits for it to
                // run there. Any exception from Invoke is caught, and that status is then never
                // shown.
                try
                {
                    NewConnectionStatusDelegate d = Connection_StatusChange;
                    Invoke(d, new[] { sender, e });
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Statuses not listed here produce no message.
                switch (e.NewStatus)
                {
                    case ddfplus.Net.Status.Connected:
                        OutputWindow1.DisplayOrdersAndAlerts("Connected to data server!", OutputWindow.OutputIcon.Info);
                        break;
                    case ddfplus.Net.Status.Connecting:
                        OutputWindow1.DisplayOrdersAndAlerts("Connecting to data server...",
                            OutputWindow.OutputIcon.Info);
                        break;
                    case ddfplus.Net.Status.Disconnecting:
                        OutputWindow1.DisplayOrdersAndAlerts("Disconnecting from data server!",
                            OutputWindow.OutputIcon.Warning);
                        break;
                    case ddfplus.Net.Status.Idle:
                        OutputWindow1.DisplayOrdersAndAlerts("Disconnected from data server!",
                            OutputWindow.OutputIcon.Warning);
                        break;
                    case ddfplus.Net.Status.Error:
                        OutputWindow1.DisplayOrdersAndAlerts("Data server connection error!",
                            OutputWindow.OutputIcon.Warning);
                        break;
                    case ddfplus.Net.Status.Retrying:
                        OutputWindow1.DisplayOrdersAndAlerts("Retrying data server connection...",
                            OutputWindow.OutputIcon.Report);
                        break;
                }
            }
        }

        #endregion

        #region update data grid functions
        /// <summary>
        /// Applies one feed update to the grid. No row changes unless pu.Exchange + "_" + pu.Token
        /// is in m_symbols, ignoring case. The contract comes from the main form's
        /// ContractDictionary, and an "XX" option type on it is rewritten to empty, which alters
        /// that contract object itself. Only the first matching row is written.
        /// </summary>
        public void UpdateGrid(PriceUpdate pu, int multiplier)
        {
            bool exists = false;
            var total = m_symbols.Count - 1;
            var exchange = pu.Exchange + "_" + pu.Token;
            if (string.IsNullOrEmpty(exchange)) return;

            // Scans the whole list without stopping early; exists ends true if any entry matches.
            for (int i = 0; i <= total; i++)
            {
                if (string.Compare(m_symbols[i], exchange, StringComparison.OrdinalIgnoreCase) == 0)
                    exists = true;
            }
            var contract = m_frmMain.ContractDictionary[pu.Exchange][pu.Token];
            if (contract == null) return;
            if (contract.StrOptionType == "XX")
            {
                contract.StrOptionType = string.Empty;
            }
            if (exists)
            {
                var total1 = dgvPrices.RowCount;
                for (int i = 0 ; i <= total1 - 1; i++)
                {
                    // Rows with no Token, or with a placeholder Token containing "space", are
                    // skipped.
                    if (dgvPrices.Rows[i].Cells["Token"].Value != null && !dgvPrices.Rows[i].Cells["Token"].Value.ToString().Contains("space"))
                    {
                        var exig = dgvPrices.Rows[i].Cells["Exchange"].Value.ToString() + "_" + dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                        if (exig != null && string.Compare(exig, exchange, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Feed prices are divided by Divisor and rounded to Precision before
                            // DivFormat is applied. For example, Price 245000 with Divisor 100 and
                            // Precision 2 gives 2450.
                            dgvPrices.Rows[i].Cells["Last"].Value = string.Format(pu.DivFormat, Math.Round(((pu.Price) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["Bid"].Value = string.Format(pu.DivFormat, Math.Round(((pu.Bid) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["Ask"].Value = string.Format(pu.DivFormat, Math.Round(((pu.Ask) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["BidSize"].Value = (int)pu.BidSize;
                            dgvPrices.Rows[i].Cells["AskSize"].Value = (int)pu.AskSize;
                            dgvPrices.Rows[i].Cells["Volume"].Value = (int)pu.Volume;
                            dgvPrices.Rows[i].Cells["Open"].Value = string.Format(pu.DivFormat, Math.Round(((pu.OpenPrice) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["High"].Value = string.Format(pu.DivFormat, Math.Round(((pu.HighPrice) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["Low"].Value = string.Format(pu.DivFormat, Math.Round(((pu.LowPrice) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["PrevClose"].Value = string.Format(pu.DivFormat, Math.Round(((pu.PrevClose) / pu.Divisor), pu.Precision));
                            dgvPrices.Rows[i].Cells["LTQ"].Value = pu.LastTradeQty;
                            dgvPrices.Rows[i].Cells["AverageTradePrice"].Value = string.Format(pu.DivFormat, ((pu.AvgPrice) / pu.Divisor));
                            dgvPrices.Rows[i].Cells["OpenInterest"].Value = pu.CurrentOpenInterest;
                            dgvPrices.Rows[i].Cells["TotalBidQty"].Value = pu.TotBuyQuan;
                            dgvPrices.Rows[i].Cells["TotalAskQty"].Value = pu.TotSellQuan;
                            dgvPrices.Rows[i].Cells["LotQuantity"].Value = pu.LotQuantity;
                            dgvPrices.Rows[i].Cells["OptionType"].Value = contract.StrOptionType;
                            dgvPrices.Rows[i].Cells["Token"].Value = pu.Token;
                            dgvPrices.Rows[i].Cells["SeriesExpiry"].Value = pu.SeriesExpiry;                            
                            if (multiplier == -1) { multiplier = 1; }
                            // Strike prices are shown divided by 10 to the power Precision, times
                            // the contract's LMultiplier. With Precision 2 and LMultiplier 1 the
                            // divisor is 100, so a StrikePrice of "1800000" shows as 18000.
                            int _Multiplier = Convert.ToInt32(Math.Pow(10, Convert.ToInt32(pu.Precision))) * contract.LMultiplier;
                            if (!string.IsNullOrEmpty(contract.StrikePrice))
                            {
                                dgvPrices.Rows[i].Cells["StrikePrice"].Value = Convert.ToDecimal(contract.StrikePrice) / _Multiplier;
                            }
                            dgvPrices.Rows[i].Cells["InstrumentName"].Value = pu.InstrumentName;
                            if (pu.Exchange != null && Global.ExchangeMap.ContainsKey(pu.Exchange))
                            {
                                // The Exchange cell gets its display name from ExchangeMap. The
                                // NSE/NFO/BSE test further down reads this cell, so it sees the
                                // mapped name.
                                dgvPrices.Rows[i].Cells["Exchange"].Value = Global.ExchangeMap[pu.Exchange];
                            }
                            dgvPrices.Rows[i].Cells["ExpiryDate"].Value = ((pu.SeriesExpiry == "NSE" || pu.Exchange  == "BSE") ? "" : contract.DtExpiryData);
                            dgvPrices.Rows[i].Cells["Market"].Value = pu.MarketType;
                            // A positive circuit limit from the feed is scaled like the prices.
                            // Failing that, a positive contract Hpr or Lpr is written as stored.
                            // If both are zero or less, the cell keeps its previous value.
                            if (pu.HighPriceRange > 0)
                            {
                                dgvPrices.Rows[i].Cells["UpperCktPrice"].Value = string.Format(pu.DivFormat, Math.Round(((pu.HighPriceRange) / pu.Divisor), pu.Precision));
                            }
                            else if (contract.Hpr > 0)
                            {
                                dgvPrices.Rows[i].Cells["UpperCktPrice"].Value = contract.Hpr;
                            }
                            if (pu.LowPriceRange > 0)
                            {
                                dgvPrices.Rows[i].Cells["LowerCktPrice"].Value = string.Format(pu.DivFormat, Math.Round(((pu.LowPriceRange) / pu.Divisor), pu.Precision));
                            }
                            else if (contract.Lpr > 0)
                            {
                                dgvPrices.Rows[i].Cells["LowerCktPrice"].Value = contract.Lpr;
                            }
                            dgvPrices.Rows[i].Cells["Symbol"].Value = pu.Symbol;
                            // The percentage uses raw prices, so Divisor cancels out: Price 2450
                            // against PrevClose 2400 gives 2.08. A PrevClose within 0.0001 of zero
                            // shows "N.A" instead of being divided by.
                            dgvPrices.Rows[i].Cells["ChangePercentage"].Value = Math.Abs(pu.PrevClose - 0) > 0.0001 ? string.Format("{0:0.00}", Math.Round((((pu.Price) - pu.PrevClose) / pu.PrevClose) * 100, pu.Precision)) : "N.A";
                            // A timestamp left at its zero default hashes to 0, so unset times do
                            // not overwrite the shown values.
                            if (pu.TradeDateTime.GetHashCode() != 0)
                            {
                                dgvPrices.Rows[i].Cells["lastUpdateTime"].Value = String.Format("{0:dd/MM/yyyy HH:mm:ss}", pu.TradeDateTime);
                            }
                            if (pu.ExchangeTradeTime.GetHashCode() != 0)
                            {
                                dgvPrices.Rows[i].Cells["lastTradeDate"].Value = String.Format("{0:dd/MM/yyyy}", pu.ExchangeTradeTime);
                                dgvPrices.Rows[i].Cells["lastTradeTime"].Value = String.Format("{0:HH:mm:ss }", pu.ExchangeTradeTime);
                            }
                            // Net change shows the rounded price itself when that rounds to 0.
                            // Otherwise it is the rounded price minus the rounded previous close,
                            // so 2450 against 2400 gives 50.
                            dgvPrices.Rows[i].Cells["netChange"].Value = Math.Round((pu.Price) / pu.Divisor, pu.Precision) == 0 ? string.Format(pu.DivFormat, Math.Round((pu.Price) / pu.Divisor, pu.Precision)) : string.Format(pu.DivFormat, Math.Round(((pu.Price) / pu.Divisor), pu.Precision) - Math.Round(((pu.PrevClose) / pu.Divisor), pu.Precision));
                            if (pu.TradeDateTime.GetHashCode() != 0)
                            {
                                if ((dgvPrices.Rows[i].Cells["Exchange"].Value as string) == "NSE" || (dgvPrices.Rows[i].Cells["Exchange"].Value as string) == "NFO" || (dgvPrices.Rows[i].Cells["Exchange"].Value as string) == "BSE")
                                {
                                    // The running average is updated only when the trade's time of
                                    // day falls within the inclusive window from
                                    // _predictivePriceStartTime to _predictivePriceEndTime.
                                    if (pu.TradeDateTime.TimeOfDay >= _predictivePriceStartTime && pu.TradeDateTime.TimeOfDay <= _predictivePriceEndTime)
                                    {
                                        // The price passes through DivFormat and back to double,
                                        // so it carries the displayed rounding.
                                        double currentPriceMulVol = Convert.ToDouble(string.Format(pu.DivFormat, Math.Round((pu.Price) / pu.Divisor, pu.Precision))) * pu.LastTradeQty;
                                        long sumOfVolume = pu.QtyWindow + pu.LastTradeQty;
                                        if (sumOfVolume > 0)
                                        {
                                            // The average is weighted by quantity: a QtyWindow of
                                            // 100 at MovingAvg 2400, plus 50 traded at 2450, gives
                                            // (240000 + 122500) / 150 = 2416.67. The new average
                                            // and window are stored back on pu, and sumOfVolume >
                                            // 0 keeps the divisor nonzero.
                                            double avgPrice = ((pu.QtyWindow * pu.MovingAvg + currentPriceMulVol) / sumOfVolume);
                                            dgvPrices.Rows[i].Cells["movingAvgPrice"].Value = string.Format(pu.DivFormat, Math.Round(avgPrice, pu.Precision));
                                            pu.MovingAvg = avgPrice;
                                            pu.QtyWindow = sumOfVolume;
                                        }
                                    }
                                }

                            }
                            ((DataGridViewTickChartCell)dgvPrices.Rows[i].Cells["Chart"]).UpdateTickChart((pu.Price));
                            // The chart cell above receives the raw feed price, not the scaled
                            // one, and stopping here leaves any later row with the same key
                            // unchanged.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row keyed only by trading symbol, unless some row already shows that symbol,
        /// compared ordinally ignoring case. The stored symbol is upper-cased, and the scan reads
        /// every row's TradingSymbol cell, so each row must hold a value there.
        /// </summary>
        private void TryAddSymbolToGrid(string symbol)
        {
            if (dgvPrices.Rows.Cast<DataGridViewRow>().Any(row => string.Compare(row.Cells["TradingSymbol"].Value.ToString(), symbol, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return;
            }
            AddGridRecord(new PriceUpdate { TradingSymbol = symbol.ToUpper() });
        }
        #endregion
    }
}
