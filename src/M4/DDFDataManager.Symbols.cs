using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace M4
{
    public partial class DDFDataManager : DataManager
    {
        /// <summary>
        /// A market watch of the given main window.
        /// </summary>
        public DDFDataManager(frmMain main) : this()
        {
            m_frmMain = main;
        }

        #region Contract lookup

        /// <summary>
        /// The contract of an exchange with the given trading symbol, through the symbol-to-token
        /// map and else by a case-insensitive search of the exchange's contracts; null when the
        /// exchange or symbol is empty or unknown.
        /// </summary>
        public Contract ReturnContractGivenExcgAndTrdSymbol(string exchange, string trdSymbol)
        {
            Dictionary<string, Contract> contracts;
            if (string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(trdSymbol) || !m_frmMain.ContractDictionary.TryGetValue(exchange, out contracts))
                return null;
            Dictionary<string, string> tokens;
            string token;
            if (m_frmMain.TradingSymbolTokenMapDictionary.TryGetValue(exchange, out tokens) && tokens.TryGetValue(trdSymbol, out token) && contracts.ContainsKey(token))
                return contracts[token];
            return contracts.Values.FirstOrDefault(c => string.Equals(c.StrTrdSymbol, trdSymbol, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The contract of an exchange with the given token; null when unknown.
        /// </summary>
        public Contract ReturnContractGivenExchangeAndToken(string exchange, string token)
        {
            Dictionary<string, Contract> contracts;
            Contract contract;
            if (exchange == null || token == null || !m_frmMain.ContractDictionary.TryGetValue(exchange, out contracts) || !contracts.TryGetValue(token, out contract))
                return null;
            return contract;
        }

        #endregion

        #region Feed subscriptions

        /// <summary>
        /// Subscribes the contract's quotes at the broker feed. Windows showing the same contract
        /// share one subscription, counted in SymbolAcrossAllMktWtchDictionary by exchange_token.
        /// </summary>
        public void AddSymbol(Contract contract)
        {
            string exngToken = contract.Exchange + "_" + contract.Token;
            int count;
            m_frmMain.SymbolAcrossAllMktWtchDictionary.TryGetValue(exngToken, out count);
            m_frmMain.SymbolAcrossAllMktWtchDictionary[exngToken] = count + 1;
            if (count == 0)
                api.Broadcaster.MarketDataSource.SubscribeMktPriceFeed(FeedInstrument(contract), false);
        }

        /// <summary>
        /// Drops one window's use of an exchange_token; the last one unsubscribes it at the feed.
        /// </summary>
        private void RemoveSymbolBasedOnExngToken(string exngToken)
        {
            int count;
            if (!m_frmMain.SymbolAcrossAllMktWtchDictionary.TryGetValue(exngToken, out count))
                return;
            if (count > 1)
            {
                m_frmMain.SymbolAcrossAllMktWtchDictionary[exngToken] = count - 1;
                return;
            }
            m_frmMain.SymbolAcrossAllMktWtchDictionary.Remove(exngToken);
            var tokens = exngToken.Split('_');
            Contract contract = ReturnContractGivenExchangeAndToken(tokens[0], tokens.Length > 1 ? tokens[1] : null);
            if (contract != null)
                api.Broadcaster.MarketDataSource.UnSubMktPriceFeed(FeedInstrument(contract));
        }

        private static List<Tuple<int, int>> FeedInstrument(Contract contract)
        {
            return new List<Tuple<int, int>> { Tuple.Create(Global.ExchangeCodeMap[contract.Exchange], Convert.ToInt32(contract.Token)) };
        }

        #endregion

        #region Adding and removing symbols

        /// <summary>
        /// Adds the contract picked in the symbol bar (exchange and trading symbol) to the end of
        /// the grid and watches it. An empty or unknown symbol, or one already in this watch, is
        /// not added.
        /// </summary>
        private void cmdAdd_Click(object sender, CommandEventArgs e)
        {
            Contract contract = ReturnContractValue(cboExng.Text, cboTrdSymbol.Text);
            if (contract == null)
                return;
            string exngToken = contract.Exchange + "_" + contract.Token;
            if (m_symbols.Contains(exngToken))
                return;
            AddToDataGrid(contract);
            ZenberixWatch(exngToken);
        }

        /// <summary>
        /// Appends an empty row for the contract; the feed fills its prices.
        /// </summary>
        private void AddToDataGrid(Contract contract)
        {
            AddGridRecord(contract.Exchange + "_" + contract.Token, contract, dgvPrices.Rows.Count);
        }

        /// <summary>
        /// Puts a cell into a row's column in place of the one there. Mono's cell collection
        /// inserts on assignment instead of replacing, so the cell pushed aside is taken out.
        /// </summary>
        private void SetCell(DataGridViewRow row, string column, DataGridViewCell cell)
        {
            int index = dgvPrices.Columns[column].Index;
            row.Cells[index] = cell;
            if (row.Cells.Count > dgvPrices.ColumnCount)
                row.Cells.RemoveAt(index + 1);
        }

        /// <summary>
        /// Removes a symbol given by its exchange_token key.
        /// </summary>
        private void cmdRemove_Click(string exngToken)
        {
            ZenberixRemove(exngToken);
        }

        #endregion

        #region History

        /// <summary>
        /// The bars of a contract since the program started: the feed's 1-minute bars
        /// (DataFeed._ohlcBarData) merged into bars of barSize x periodicity, at most the last
        /// <paramref name="bars"/>, oldest first; empty when there are none.
        /// </summary>
        public List<BarData> GetHistory(string exchange, string trdSymbol, Periodicity periodicity, int barSize, int bars)
        {
            var result = new List<BarData>();
            Contract contract = ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);
            if (contract == null)
                return result;
            barSize = Math.Max(barSize, 1);
            lock (m_frmMain.DataApi._ohlcBarData)
            {
                List<BarData> minuteBars;
                if (!m_frmMain.DataApi._ohlcBarData.TryGetValue(contract.Exchange + "_" + contract.Token, out minuteBars))
                    return result;
                foreach (BarData bar in minuteBars)
                {
                    DateTime t = bar.TradeDate;
                    DateTime start;
                    switch (periodicity)
                    {
                        case Periodicity.Hourly:
                            start = t.Date.AddHours(t.Hour - t.Hour % barSize);
                            break;
                        case Periodicity.Daily:
                            start = t.Date;
                            break;
                        case Periodicity.Weekly:
                            start = t.Date.AddDays(-(int)t.DayOfWeek);
                            break;
                        case Periodicity.Monthly:
                            start = new DateTime(t.Year, t.Month, 1);
                            break;
                        case Periodicity.Yearly:
                            start = new DateTime(t.Year, 1, 1);
                            break;
                        default:
                            start = t.Date.AddMinutes((int)t.TimeOfDay.TotalMinutes / barSize * barSize);
                            break;
                    }
                    BarData last = result.LastOrDefault();
                    if (last == null || last.TradeDate != start)
                    {
                        result.Add(new BarData { TradeDate = start, OpenPrice = bar.OpenPrice, HighPrice = bar.HighPrice, LowPrice = bar.LowPrice, ClosePrice = bar.ClosePrice, Volume = bar.Volume });
                        continue;
                    }
                    last.HighPrice = Math.Max(last.HighPrice, bar.HighPrice);
                    last.LowPrice = Math.Min(last.LowPrice, bar.LowPrice);
                    last.ClosePrice = bar.ClosePrice;
                    last.Volume += bar.Volume;
                }
            }
            return result.Skip(Math.Max(0, result.Count - bars)).ToList();
        }

        #endregion
    }
}
