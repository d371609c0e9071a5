/*
 * Builds the lookup tables behind a cascading contract picker from downloaded contract
 * dictionaries, and handles the market-price grid around it. When an exchange's contract download
 * ends, MarketDataSource_ContractStartEndEvent detaches the download handlers and marks the
 * exchange done. Once every profile exchange is done, it fills the exchange combo and runs the
 * load-complete tasks. StartPopulatingContract walks the profile exchanges, calls
 * PopulateDictionariesForExchange to derive instrument, symbol, expiry, strike and option-chain
 * lists on the main form, then writes each exchange's contract dictionary to a .bin file. The rest
 * covers combo auto-complete, numeric grid sorting, letter-key row search, adding a picked
 * contract to the grid, and exporting the grid to Excel as live RTD formulas.
 */
using Newtonsoft.Json;
using Obbetro;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
namespace M4
{
    public partial class DDFDataManager : DataManager
    {
        /// <summary>
        /// Handles both start and end of one exchange's contract download. When raised off the UI
        /// thread it re-posts itself with BeginInvoke and returns, so the body runs only on the
        /// control's thread. An action of "start" only logs; any other value is treated as an end.
        /// </summary>
        private void MarketDataSource_ContractStartEndEvent(string exchange, string action)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => 
                { 
                    MarketDataSource_ContractStartEndEvent(exchange, action);
                }));
                return;
            }
            
            string msg = "";
            if(action == "start")
            {
                msg = "Contract Download for exchange " + exchange + " has started.";
            }
            else
            {
                msg = "Contract Download for exchange " + exchange + " has ended.";
                // Counts finished exchanges; the completion block below runs when this count
                // equals UserProfile.Exchanges.Count. For example, with three profile exchanges,
                // the third end event brings it to 3.
                _exchangesDownloadedComplete++;
                // Detaches this form's three contract handlers before the map entry is dropped, so
                // that exchange's source no longer calls back here. Removing a newly built
                // delegate works because delegates compare equal by target and method.
                WebsocketMap[exchange].ContractStartEndEvent -= new ContractStartEndDelegate(MarketDataSource_ContractStartEndEvent);
                WebsocketMap[exchange].ContractNewScripEvent -= new ContractNewScripDelegate(MarketDataSource_ContractNewScripEvent);
                WebsocketMap[exchange].ContractRemoveScripEvent -= new ContractRemoveScripDelegate(MarketDataSource_ContractRemoveScripEvent);
                WebsocketMap.Remove(exchange);
                // Marks the exchange's download as finished (1) in the global flag table.
                Global.ContractDownloadFlag[exchange] = 1;
                GC.Collect();

            }
            OutputWindow1.DisplayOrdersAndAlerts(msg, OutputWindow.OutputIcon.Info);
            // Runs after the last exchange finishes. It adds the exchange names to the combo, then
            // starts the load-complete work.
            if (_exchangesDownloadedComplete == UserProfile.Exchanges.Count)
            {
                foreach (string str in UserProfile.Exchanges)
                {
                    // Only adds names not already present, so repeated completion leaves no
                    // duplicates in the combo.
                    if (!cboExng.Items.Contains(str))
                    {
                        cboExng.Items.Add(str);
                    }
                }
                PerformTasksOnLoadComplete();
            }

        }

        /// <summary>
        /// Marshals to the UI thread like the download handler. For each profile exchange it
        /// removes a stale backup, builds the lookup tables, and then writes that exchange's
        /// contract dictionary to disk.
        /// </summary>
        public void StartPopulatingContract()
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => 
                {
                    StartPopulatingContract();
                }));
                return;
            }          
            foreach (string exc in UserProfile.Exchanges)
            {

                // The backup and data files are relative names, so they resolve against the
                // current working directory.
                if (File.Exists(exc + "_contract.bin.bk"))
                {
                    File.Delete(exc + "_contract.bin.bk");
                }


                // Must run before the ContainsKey check below, because it removes an exchange
                // whose dictionary is empty, and that exchange is then skipped.
                PopulateDictionariesForExchange(exc);
                if (!m_frmMain.ContractDictionary.ContainsKey(exc))
                    continue;
                string path = exc + "_contract.bin";

                FileInfo fi = new FileInfo(path);

                // FileMode.Create replaces any existing file. An exchange with no entry in
                // ContractDictionary, or just removed for being empty, is skipped above, so the
                // indexer below always finds its entry.
                using (Stream stream = File.Open(Path.Combine(Directory.GetCurrentDirectory(), path), FileMode.Create))
                {
                    // BinaryFormatter needs the dictionary and its contract type to be
                    // serializable, or Serialize throws.
                    BinaryFormatter bin = new BinaryFormatter();
                    bin.Serialize(stream, m_frmMain.ContractDictionary[exc]);
                }

            }
        }

        /// <summary>
        /// Fills the main form's shared tables from one exchange's contracts. Keys are joined with
        /// underscores from exchange, "NORMAL", instrument name, symbol, and then expiry or strike.
        /// Nothing is cleared first, so tables keep entries from earlier exchanges and calls. Lists
        /// are de-duplicated with Contains, except the per-strike contract lists.
        /// </summary>
        private void PopulateDictionariesForExchange(string exchange)
        {
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange))
                return;
            // An empty dictionary is removed outright, so later code sees the exchange as having
            // no contracts.
            if (m_frmMain.ContractDictionary[exchange].Count <= 0)
            {
                m_frmMain.ContractDictionary.Remove(exchange);
                return;
            }
            foreach (KeyValuePair<string, M4.DataFeed.Contract> kvp in m_frmMain.ContractDictionary[exchange])
            {
                string instname = kvp.Value.StrSeries;
                // Every assignment below sets "NORMAL", so every key built in this loop carries
                // the _NORMAL_ segment.
                string strNormalOrSpread = "NORMAL";

                // NSE and BSE contracts are also indexed by ISIN under their exchange name.
                if (exchange.ToString() == "NSE" || exchange.ToString() == "BSE")
                {
                    string Exchname = exchange.ToString();
                    string exchisin = kvp.Value.StrIsin;
                    // continue skips the whole contract, so a "DUMMY" ISIN keeps it out of every
                    // table below as well as the ISIN map.
                    if (exchisin == "DUMMY")
                    {
                        continue;
                    }
                    if (!m_frmMain.ExchangeIsinContract.ContainsKey(Exchname))
                    {
                        m_frmMain.ExchangeIsinContract.Add(Exchname, new Dictionary<string, DataFeed.Contract>());
                        m_frmMain.ExchangeIsinContract[Exchname].Add(exchisin, kvp.Value);
                    }
                    else
                    {
                        // The first contract seen with a given ISIN is kept; later ones with the
                        // same ISIN leave the map unchanged.
                        if (!m_frmMain.ExchangeIsinContract[Exchname].ContainsKey(exchisin))
                            m_frmMain.ExchangeIsinContract[Exchname].Add(exchisin, kvp.Value);
                        else
                        {
                            var vv = m_frmMain.ExchangeIsinContract[Exchname][exchisin];
                        }
                    }
                }


                // Maps each trading symbol to the contract's dictionary key. The indexer
                // overwrites, so the last contract with a given trading symbol wins.
                if (m_frmMain.TradingSymbolTokenMapDictionary.ContainsKey(exchange))
                {
                    if (!m_frmMain.TradingSymbolTokenMapDictionary[exchange].ContainsKey(kvp.Value.StrTrdSymbol))
                        m_frmMain.TradingSymbolTokenMapDictionary[exchange][kvp.Value.StrTrdSymbol] = kvp.Key;
                    else
                        m_frmMain.TradingSymbolTokenMapDictionary[exchange][kvp.Value.StrTrdSymbol] = kvp.Key;
                }
                else
                {
                    m_frmMain.TradingSymbolTokenMapDictionary[exchange] = new Dictionary<string, string>();
                    m_frmMain.TradingSymbolTokenMapDictionary[exchange][kvp.Value.StrTrdSymbol] = kvp.Key;
                }

                // Contracts with an empty series go no further than the trading-symbol map.
                if (!string.IsNullOrEmpty(kvp.Value.StrSeries))
                {
                    string strInstName = null;

                    // Auction, COM, INDEX and any instrument type containing "UND" are left out of
                    // the picker tables.
                    if (kvp.Value.StrInstType != "AUCSO" &&
                        kvp.Value.StrInstType != "COM" &&
                        kvp.Value.StrInstType != "INDEX" &&
                        !kvp.Value.StrInstType.Contains("UND"))
                    {
                        // Picks the instrument name. NSE and CDS use the series unless it trims to
                        // "XX"; other exchanges use the instrument type when it is non-empty. For
                        // example, an NSE contract with series "EQ" becomes "EQ". An NSE contract
                        // with series "XX" gets no name, because the else-if excludes NSE, so it
                        // is skipped.
                        if (kvp.Value.StrSeries.Trim() != " " && kvp.Value.StrSeries.Trim() != "XX" &&
                            (exchange == Obbetro.Exchange.NSE.ToString() || exchange == Obbetro.Exchange.CDS.ToString()))
                        {
                            strInstName = kvp.Value.StrSeries;
                        }
                        else if (!string.IsNullOrEmpty(kvp.Value.StrInstType) && exchange != Obbetro.Exchange.NSE.ToString()
                             && exchange != Obbetro.Exchange.CDS.ToString())
                        {
                            strInstName = kvp.Value.StrInstType;
                        }
                        if (strInstName != null)
                        {

                            // The first named contract of an exchange creates its NormOrSpread
                            // list with "NORMAL".
                            if (!m_frmMain.NormOrSpread.ContainsKey(exchange))
                            {
                                if (exchange == Obbetro.Exchange.BSE.ToString())
                                {
                                    m_frmMain.NormOrSpread[exchange] = new List<string>() { "NORMAL" };
                                    strNormalOrSpread = "NORMAL";
                                }
                                else
                                {
                                    m_frmMain.NormOrSpread[exchange] = new List<string>() { "NORMAL" };
                                    strNormalOrSpread = "NORMAL";
                                }
                            }
                            else
                            {
                                if (exchange != Obbetro.Exchange.BSE.ToString())
                                {
                                    strNormalOrSpread = "NORMAL";

                                    if (!m_frmMain.NormOrSpread[exchange].Contains("NORMAL"))
                                    {
                                        m_frmMain.NormOrSpread[exchange].Add("NORMAL");
                                    }
                                }

                            }

                            // For example, "NSE_NORMAL" collects the instrument names such as "EQ"
                            // offered for NSE.
                            string nsInstName = exchange + "_" + strNormalOrSpread;
                            if (!m_frmMain.InstName.ContainsKey(nsInstName) && strInstName.Trim() != " ")
                            {
                                m_frmMain.InstName.Add(nsInstName, new List<string>());
                                m_frmMain.InstName[nsInstName].Add(strInstName);
                            }
                            else
                            {
                                if (!m_frmMain.InstName[nsInstName].Contains(strInstName) && strInstName.Trim() != " ")
                                {
                                    m_frmMain.InstName[nsInstName].Add(strInstName);
                                }
                            }

                            // For example, "NFO_NORMAL_OPTIDX" collects the symbol names under
                            // that instrument.
                            string nsInstSym = exchange + "_" + strNormalOrSpread + "_" + strInstName;

                            if (!m_frmMain.Symbols.ContainsKey(nsInstSym))
                            {
                                m_frmMain.Symbols.Add(nsInstSym, new List<string>());
                                m_frmMain.Symbols[nsInstSym].Add(kvp.Value.StrSymbolName);
                            }
                            else
                            {
                                if (!m_frmMain.Symbols[nsInstSym].Contains(kvp.Value.StrSymbolName))
                                {
                                    m_frmMain.Symbols[nsInstSym].Add(kvp.Value.StrSymbolName);

                                }
                            }
                            // Keeps the first symbol name seen for each exchange-plus-ISIN pair.
                            string exchisin = exchange + "_" + kvp.Value.StrIsin;
                            if (!m_frmMain.ExchangeIsinSymbolDic.ContainsKey(exchisin))
                            {
                                m_frmMain.ExchangeIsinSymbolDic.Add(exchisin, kvp.Value.StrSymbolName);
                            }

                            // Option keys go down to expiry, strike and option type. Other
                            // instruments stop at the symbol.
                            if (strInstName.StartsWith("OPT"))
                            {
                                string strExpiryDate;

                                if (exchange != Obbetro.Exchange.BSE.ToString())
                                {
                                    // LExpiryDate is seconds from an exchange-specific base: BSE
                                    // counts from UnixBaseTime, the others from NseBaseTime. The
                                    // result is formatted as day, abbreviated month and two-digit
                                    // year, uppercased.
                                    strExpiryDate = Global.NseBaseTime.AddSeconds(kvp.Value.LExpiryDate).ToString("ddMMMyy").ToUpper();
                                }
                                else
                                {
                                    strExpiryDate = Global.UnixBaseTime.AddSeconds(kvp.Value.LExpiryDate).ToString("ddMMMyy").ToUpper();
                                }

                                // Multipliers of 1 or less fall back to 1, and precisions of 1 or
                                // less fall back to 2.
                                int iMul = kvp.Value.LMultiplier > 1 ? kvp.Value.LMultiplier : 1;
                                int iPrec = kvp.Value.LPrecision > 1 ? kvp.Value.LPrecision : 2;

                                string strStrikePrice;
                                // BSE strikes are used as given. Elsewhere the raw integer strike
                                // is scaled down: "1950000" with multiplier 1 and precision 2
                                // gives 1950000 / (1 × 100) = 19500. A non-integer StrikePrice
                                // makes Convert.ToInt32 throw.
                                if (exchange == Obbetro.Exchange.BSE.ToString())
                                {
                                    strStrikePrice = kvp.Value.StrikePrice;
                                }
                                else
                                {
                                    double strprice = Convert.ToInt32(kvp.Value.StrikePrice) / (iMul * Math.Pow(10, iPrec));
                                    strStrikePrice = strprice.ToString(CultureInfo.InvariantCulture);
                                }
                                // Produces a key of the form
                                // exchange_NORMAL_inst_symbol_expiry_strike_optiontype, which maps
                                // to the exchange trading symbols at that point.
                                string strTrdSym = exchange + "_" + strNormalOrSpread + "_" + strInstName + "_"
                                                  + kvp.Value.StrSymbolName + "_" + strExpiryDate + "_" + strStrikePrice + "_" +
                                                  kvp.Value.StrOptionType;

                                if (!m_frmMain.TrdSymbols.ContainsKey(strTrdSym))
                                {
                                    m_frmMain.TrdSymbols[strTrdSym] = new List<string>();
                                    m_frmMain.TrdSymbols[strTrdSym].Add(kvp.Value.StrTrdSymbol);
                                }
                                else
                                {
                                    if (!m_frmMain.TrdSymbols[strTrdSym].Contains(kvp.Value.StrTrdSymbol))
                                    {
                                        m_frmMain.TrdSymbols[strTrdSym].Add(kvp.Value.StrTrdSymbol);
                                    }
                                }
                            }
                            else
                            {
                                {
                                    // Non-options map exchange_NORMAL_inst_symbol to their trading
                                    // symbols.
                                    if (!m_frmMain.TrdSymbols.ContainsKey(exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName))
                                    {
                                        m_frmMain.TrdSymbols[exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName] = new List<string>() { kvp.Value.StrTrdSymbol };
                                    }
                                    else
                                        if (!m_frmMain.TrdSymbols[exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName].Contains(kvp.Value.StrTrdSymbol))
                                    {
                                        m_frmMain.TrdSymbols[exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName].Add(kvp.Value.StrTrdSymbol);
                                    }
                                }
                            }

                            // Futures and options record expiries per exchange_NORMAL_inst_symbol.
                            // These use the raw StrExpiryDate, not the formatted date from the
                            // option key above.
                            if (strInstName.Contains("FUT") || strInstName.Contains("OPT"))
                            {
                                if (strNormalOrSpread != "SPREAD")
                                {
                                    string eRS = exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName;
                                    if (!m_frmMain.Expiry.ContainsKey(eRS))
                                    {
                                        m_frmMain.Expiry[eRS] = new List<string>();
                                        m_frmMain.Expiry[eRS].Add(kvp.Value.StrExpiryDate);
                                    }
                                    else
                                    {

                                        if (!m_frmMain.Expiry[eRS].Contains(kvp.Value.StrExpiryDate))
                                        {

                                            m_frmMain.Expiry[eRS].Add(kvp.Value.StrExpiryDate);
                                        }

                                    }

                                    // && binds tighter than ||, so OPTIDX qualifies only on NFO,
                                    // while OPTSTK qualifies on any exchange.
                                    if ((exchange.ToString() == "NFO" && strInstName == "OPTIDX") || strInstName == "OPTSTK")
                                    {
                                        if (!m_frmMain.SortOptChainExpiryDic.ContainsKey(kvp.Value.StrSymbolName))
                                        {
                                            m_frmMain.SortOptChainExpiryDic.Add(kvp.Value.StrSymbolName, new List<string>());
                                            m_frmMain.SortOptChainExpiryDic[kvp.Value.StrSymbolName].Add(kvp.Value.StrExpiryDate);

                                        }
                                        else
                                        {
                                            if (!m_frmMain.SortOptChainExpiryDic[kvp.Value.StrSymbolName].Contains(kvp.Value.StrExpiryDate))
                                            {

                                                m_frmMain.SortOptChainExpiryDic[kvp.Value.StrSymbolName].Add(kvp.Value.StrExpiryDate);
                                            }
                                        }
                                    }

                                }

                                else
                                    if (strInstName.Contains("FUT") && strNormalOrSpread == "SPREAD")
                                {
                                    if (exchange != Obbetro.Exchange.BSE.ToString())
                                    {
                                        string spreadToken = Convert.ToInt32(kvp.Value.Token).ToString();
                                        string eRS = exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName;
                                    }
                                }


                            }

                            // Strike values are rebuilt here. The BSE pass-through also requires
                            // an instrument type starting with "OPT"; otherwise the strike is
                            // scaled as above.
                            if (strInstName.Contains("OPT"))
                            {
                                int iMul = kvp.Value.LMultiplier > 1 ? kvp.Value.LMultiplier : 1;
                                int iPrec = kvp.Value.LPrecision > 1 ? kvp.Value.LPrecision : 2;

                                string strStrikePrice;
                                if (exchange == Obbetro.Exchange.BSE.ToString() && kvp.Value.StrInstType.StartsWith("OPT"))
                                {
                                    strStrikePrice = kvp.Value.StrikePrice;
                                }
                                else
                                {
                                    double strprice = Convert.ToInt32(kvp.Value.StrikePrice) / (iMul * Math.Pow(10, iPrec));
                                    strStrikePrice = strprice.ToString(CultureInfo.InvariantCulture);
                                }
                                // The strike list is keyed by exchange_NORMAL_inst_symbol_expiry
                                // using the raw expiry.
                                string strNSE = exchange + "_" + strNormalOrSpread + "_" + strInstName + "_" + kvp.Value.StrSymbolName + "_" + kvp.Value.StrExpiryDate;

                                if ((exchange.ToString() == "NFO" && strInstName == "OPTIDX") || strInstName == "OPTSTK")
                                {
                                    // The option-chain key leaves out the NORMAL segment:
                                    // exchange_inst_symbol_expiry.
                                    string strOIExpiry = exchange.ToString() + "_" + strInstName + "_" + kvp.Value.StrSymbolName + "_" + kvp.Value.StrExpiryDate;

                                    // Nested as chain key, then strike, then contracts. Calls and
                                    // puts sharing a strike are appended to the same list.
                                    if (!m_frmMain.OptionChainDataDictionary.ContainsKey(strOIExpiry))
                                    {
                                        m_frmMain.OptionChainDataDictionary.Add(strOIExpiry, new Dictionary<string, List<M4.DataFeed.Contract>>());

                                        m_frmMain.OptionChainDataDictionary[strOIExpiry].Add(strStrikePrice, new List<DataFeed.Contract>());
                                        m_frmMain.OptionChainDataDictionary[strOIExpiry][strStrikePrice].Add(kvp.Value);
                                    }
                                    else
                                    {
                                        if (!m_frmMain.OptionChainDataDictionary[strOIExpiry].ContainsKey(strStrikePrice))
                                        {
                                            m_frmMain.OptionChainDataDictionary[strOIExpiry].Add(strStrikePrice, new List<DataFeed.Contract>());
                                            m_frmMain.OptionChainDataDictionary[strOIExpiry][strStrikePrice].Add(kvp.Value);
                                        }
                                        else
                                        {
                                            if (m_frmMain.OptionChainDataDictionary[strOIExpiry].ContainsKey(strStrikePrice))
                                            {
                                                m_frmMain.OptionChainDataDictionary[strOIExpiry][strStrikePrice].Add(kvp.Value);
                                            }

                                        }
                                    }

                                    // Keeps the distinct strikes of each chain, sorted numerically
                                    // at the end of the method.
                                    if (!m_frmMain.SortOptChainStrikeDic.ContainsKey(strOIExpiry))
                                    {
                                        m_frmMain.SortOptChainStrikeDic.Add(strOIExpiry, new List<string>());
                                        m_frmMain.SortOptChainStrikeDic[strOIExpiry].Add(strStrikePrice);

                                    }
                                    else
                                    {
                                        if (!m_frmMain.SortOptChainStrikeDic[strOIExpiry].Contains(strStrikePrice))
                                        {

                                            m_frmMain.SortOptChainStrikeDic[strOIExpiry].Add(strStrikePrice);
                                        }

                                    }
                                }

                                // Distinct strikes per exchange_NORMAL_inst_symbol_expiry feed the
                                // strike combo.
                                if (!m_frmMain.Strike.ContainsKey(strNSE))
                                {
                                    m_frmMain.Strike.Add(strNSE, new List<string>());
                                    m_frmMain.Strike[strNSE].Add(strStrikePrice);
                                }
                                else
                                {
                                    if (!m_frmMain.Strike[strNSE].Contains(strStrikePrice))
                                    {
                                        m_frmMain.Strike[strNSE].Add(strStrikePrice);
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // Sorts run over every entry in these tables, including those of exchanges processed
            // earlier, and use the default string order.
            foreach (var kvp in m_frmMain.NormOrSpread)
            {
                kvp.Value.Sort();
            }
            foreach (var kvp in m_frmMain.InstName)
            {
                kvp.Value.Sort();
            }
            foreach (var kvp in m_frmMain.Symbols)
            {
                kvp.Value.Sort();
            }
            foreach (var kvp in m_frmMain.TrdSymbols)
            {
                kvp.Value.Sort();
            }
            // Expiries are ordered by date and strikes by number, so "95" comes before "100"
            // instead of after it as plain string order would place it.
            m_frmMain.Expiry = SortExpiryByDate(m_frmMain.Expiry);
            m_frmMain.Strike = SortStrikeValues(m_frmMain.Strike);
            m_frmMain.SortOptChainExpiryDic = SortExpiryByDate(m_frmMain.SortOptChainExpiryDic);
            m_frmMain.SortOptChainStrikeDic = SortStrikeValues(m_frmMain.SortOptChainStrikeDic);

        }

        /// <summary>
        /// Sorts each list in place and returns the same dictionary. Keys containing "_SPREAD_" are
        /// skipped. If a value does not parse as a date, the comparer's exception is swallowed and
        /// the loop moves on to the next list.
        /// </summary>
        private static Dictionary<string, List<string>> SortExpiryByDate(Dictionary<string, List<string>> expiry)
        {
            foreach (var eRS in expiry.Where(x => !x.Key.Contains("_SPREAD_")))
            {
                try
                {
                    eRS.Value.Sort((a, b) => Convert.ToDateTime(a).CompareTo(Convert.ToDateTime(b)));
                }
                catch (Exception)
                {
                }
            }
            return expiry;
        }

        /// <summary>
        /// Sorts each list in place by numeric value, for example "1000", "95", "100" becomes "95",
        /// "100", "1000". There is no catch here, so a non-numeric strike makes the sort throw out
        /// to the caller.
        /// </summary>
        private Dictionary<string, List<string>> SortStrikeValues(Dictionary<string, List<string>> strike)
        {
            foreach (var eSS in strike)
            {
                eSS.Value.Sort((a, b) => Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)));
            }
            return strike;
        }

        /// <summary>
        /// Forwards key presses from any ComboBox to AutoSearch.
        /// </summary>
        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is System.Windows.Forms.ComboBox)
                AutoSearch(sender as System.Windows.Forms.ComboBox, e, false);
        }

        /// <summary>
        /// Completes the combo text to the first item starting with what has been typed. For
        /// example, with text "NI", no selection and the key "F", it searches "NIF", selects
        /// "NIFTY", puts the caret after three characters and highlights "TY". The next key then
        /// replaces the highlighted tail.
        /// </summary>
        public void AutoSearch(System.Windows.Forms.ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            string strFindStr = "";

            // Backspace (8) at position 0 or 1 clears the text. Further along, it is left to the
            // combo's default handling.
            if (e.KeyChar == 8)
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                    return;
                }

            }
            else
            {
                // A caret outside the text gives no valid prefix, so the key is left to default
                // handling.
                if (xcb.Text.Length < xcb.SelectionStart||xcb.SelectionStart <0)
                    return;

                // With a selection, the text from the caret on is the auto-completed tail, so it
                // is dropped before adding the new key.
                if (xcb.SelectionLength == 0)
                    strFindStr = xcb.Text + e.KeyChar.ToString();
                else
                    strFindStr = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar.ToString();

                int intIdx = -1;
                intIdx = xcb.FindString(strFindStr);

                if (intIdx != -1)
                {
                    // Clears the highlighted tail before selecting the match so the combo text
                    // becomes exactly the item.
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = intIdx;
                    xcb.SelectionStart = strFindStr.Length;
                    xcb.SelectionLength = xcb.Text.Length;
                    e.Handled = true;
                }
                else
                {

                    // Unmatched keys are also marked handled, so they are not inserted. The text
                    // can then only be a prefix of some item.
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Price-like columns compare numerically through Compare; other columns keep the grid's
        /// default comparison.
        /// </summary>
        private void dgvPrices_SortCompare(object sender, DataGridViewSortCompareEventArgs e)

        {
            if (e.Column == ChangePercentage || e.Column == Last || e.Column == Bid
                || e.Column == Ask || e.Column == Open || e.Column == High
                || e.Column == Low || e.Column == PrevClose || e.Column == UpperCktPrice
                || e.Column == LowerCktPrice || e.Column == AverageTradePrice || e.Column == netChange)
            {
                e.Handled = true;
                e.SortResult = Compare(e.CellValue1, e.CellValue2);
            }
        }

        /// <summary>
        /// Returns 0 (equal) when either value is null or does not parse as a double in the current
        /// culture; otherwise it compares numerically. For example, "-1.5" against "2" gives -1.
        /// </summary>
        private int Compare(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return 0;
            double d1, d2;
            var b = double.TryParse(o1.ToString(), out d1);
            var b1 = double.TryParse(o2.ToString(), out d2);

            if (b && b1)
            {

                return d1.CompareTo(d2);
            }
            else
                return 0;
        }
        private void dgvPrices_CellClick(object sender, DataGridViewCellEventArgs e)
        {              
        }

        /// <summary>
        /// Letter keys jump to rows whose TradingSymbol starts with that letter. _oldkey holds at
        /// most one letter and its last matched row. Pressing the same letter again moves the start
        /// index past that row, and a different letter clears it and starts from the top.
        /// </summary>
        private void dgvPrices_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
            {
                string keychar = GetCharsFromKeys(e.KeyCode, false).ToUpper();
                if (_oldkey != null && _oldkey.ContainsKey(keychar))
                {
                    _oldkey[keychar]++;
                    _samekey = true;
                }
                else
                {
                    _oldkey.Clear();
                    _samekey = false;
                }
                search(keychar, _samekey);
            }

        }

        /// <summary>
        /// Passes a zeroed keyboard state, so no Shift or Caps Lock applies and letters come back
        /// lowercase; the caller uppercases them.
        /// </summary>
        private string GetCharsFromKeys(Keys keys, bool shift = false)
        {
            var buf = new System.Text.StringBuilder(256);
            var keyboardState = new byte[256];
            try
            {
                ToUnicode((uint)keys, 0, keyboardState, buf, 256, 0);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // No user32 here (Mono): a letter key (A to Z, the only ones passed) is its own character.
                buf.Append((char)keys);
            }
            return buf.ToString();
        }

        /// <summary>
        /// Selects the first row at or after the stored index whose TradingSymbol starts with the
        /// letter, and stores that row. With matches at rows 2 and 5: the first press finds 2, the
        /// second starts at 3 and finds 5, and the third starts at 6, finds nothing and wraps to 2.
        /// Errors such as an empty cell are swallowed.
        /// </summary>
        private void search(string searchvalue, bool samekey = false)
        {
            dgvPrices.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            try
            {
                if (!samekey)
                {
                    // A new letter starts at row 0. KeyUp cleared the table just before, so Add
                    // does not meet an existing key.
                    _oldkey.Add(searchvalue, 0);
                }

                bool isvalid = false;

                for (int i = _oldkey[searchvalue]; i < dgvPrices.Rows.Count; i++)
                {
                    if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                    {
                        dgvPrices.Rows[i].Selected = true;
                        _oldkey[searchvalue] = i;
                        isvalid = true;
                        break;
                    }
                }
                // A repeated letter that finds nothing below the last match restarts from the top.
                if (samekey && isvalid == false)
                {
                    _oldkey[searchvalue] = 0;
                    for (int i = _oldkey[searchvalue]; i < dgvPrices.Rows.Count; i++)
                    {
                        if (dgvPrices.Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                        {
                            dgvPrices.Rows[i].Selected = true;
                            _oldkey[searchvalue] = i;
                            isvalid = true;
                            break;
                        }

                    }
                }

            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Fills the picker combos from the given values, skipping disabled ones, and then raises
        /// the Add button's click as if the user had picked them.
        /// </summary>
        public void AddToGridViewFromFindSymbol(string exchange, string normalOrSpread, string series,
                                                string symbol, string expiry, string callOrPutType,
                                                string strikePrice, string tradingSymbol, string instrType)

        {

            cboExng.SelectedItem = exchange;
            if (cboNormOrSpread.Enabled)
                cboNormOrSpread.SelectedItem = normalOrSpread;
            if (cboInstName.Enabled)
            {
                // Mirrors the naming rule in PopulateDictionariesForExchange: a series of "XX",
                // empty or null falls back to the instrument type.
                if (series == "XX" || series == "" || series == null)
                {
                    cboInstName.SelectedItem = instrType;

                }
                else
                {
                    cboInstName.SelectedItem = series;
                }
            }
            if (cboSymbol.Enabled)
            {
                cboSymbol.SelectedItem = symbol;

            }
            if (cboExpiry.Enabled)
            {
                cboExpiry.SelectedItem = expiry;

            }
            if (cboType.Enabled)
            {
                cboType.SelectedItem = callOrPutType;

            }
            if (cboStrike.Enabled)
                cboStrike.SelectedItem = strikePrice;

            if (cboTrdSymbol.Enabled)
            {
                cboTrdSymbol.SelectedItem = tradingSymbol;

            }

            cmdAdd.PerformClick();

        }

        /// <summary>
        /// Disposes the form and its controls, then forces a garbage collection.
        /// </summary>
        public void DisposeEx()
        {
            Dispose(true);
            GC.Collect();
        }

        public void DisposePopedUp()
        {
        }

        /// <summary>
        /// Exports the grid to a workbook named after the active market watch in a LinkExcel folder
        /// under the startup path. Each listed column becomes a live RTD formula rather than a
        /// copied value. If the file exists and the user declines to replace it, the existing file
        /// is opened instead. On any error Excel is closed and the message is shown.
        /// </summary>
        private void ctmLinktoexcel_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {            
            try
            {
                string exceldirectory = Application.StartupPath + "\\LinkExcel";
                if (!Directory.Exists(exceldirectory))
                    Directory.CreateDirectory(exceldirectory);

                // Only grid columns whose Name appears here are exported, in grid order.
                List<string> columnlist_normal = new List<string> { "Exchange", "TradingSymbol", "Last", "LTQ", "Ask", "AskSize", "Bid", "BidSize", "Open", "High", "Low", "PrevClose", "Volume", "AverageTradePrice", "UpperCktPrice", "LowerCktPrice", "OpenInterest", "lastTradeTime", "lastUpdateTime", "TotalBidQty", "TotalAskQty" };

                // A version of 0 means Excel was not found. Versions up to 11 use .xls; 12 and
                // later use .xlsx.
                int officeVersion = Convert.ToInt16(excelVersion());
                if (officeVersion == 0)
                {
                    MessageBox.Show("Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                 
                    return;
                }
                //Seems the OS is older than "Server 2008 or Windows  Vista or "XP"
                if (Global.os_version.Major <= 5)
                    MessageBox.Show("This version of Windows OS is old,link to excel may not work!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                
                

                string myfilePath = exceldirectory + "\\" + m_frmMain.activeMarketWatch + ".xlsx";
                if (officeVersion <= 11) //Assume office 2003, use xls version
                {
                    myfilePath = exceldirectory + "\\" + m_frmMain.activeMarketWatch + ".xls";
                }

                if (File.Exists(myfilePath))
                {
                    // A TopMost owner form keeps the prompt above other windows.
                    if (MessageBox.Show(new Form() { TopMost = true }, myfilePath + " already exists, do you want to replace it ?", Global.AppName, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        Microsoft.Office.Interop.Excel.Application excelexist = new Microsoft.Office.Interop.Excel.Application();
                        excelexist.Visible = true;
                        try
                        {
                            // Checks that the file can be read before opening it editable. If the
                            // check or the open throws, the workbook is reopened read-only (third
                            // argument true).
                            File.Open(myfilePath, FileMode.Open, FileAccess.Read).Close();
                            excelexist.Workbooks.Open(myfilePath, 0, false, 5, "", "",
                                                      true,
                                                      Microsoft.Office.Interop.Excel.XlPlatform.xlWindows,
                                                      "\t", false,
                                                      false, 0, true, 1, 0);
                        }
                        catch
                        {
                            excelexist.Workbooks.Open(myfilePath, 0, true,
                                     5, "", "", true,
                                     Microsoft.Office.Interop.Excel.XlPlatform.xlWindows,
                                        "\t", false, false, 0, true,
                                       1, 0);
                        }
                        return;
                    }
                    else
                    {
                        // Excel is closed and given 100 ms before the old file is deleted.
                        closeExcel();
                        Thread.Sleep(100);
                        File.Delete(myfilePath);
                    }
                }


                Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
                excel.Visible = true;
                Thread.Sleep(500);

                Microsoft.Office.Interop.Excel.Workbook workbook;
                Microsoft.Office.Interop.Excel.Worksheet worksheet;

                // Excel worksheet indexes are 1-based, so Worksheets[1] is the first sheet.
                workbook = excel.Workbooks.Add(1);

                worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[1];


                if (officeVersion >= 12) //Implying Excel 2007 onwards ,use default xlsx format
                {
                    worksheet.SaveAs(myfilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
                                     Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                worksheet.Name = m_frmMain.activeMarketWatch;

              
                worksheet.Rows.HorizontalAlignment = HorizontalAlignment.Center;
                int iColumnCount = 0;
                // The column count plus one lets the 1-based loop cover every grid column.
                // iColumnCount packs exported columns leftward with no gaps. For example, if grid
                // columns are Exchange, X, TradingSymbol and X is not listed, they land in Excel
                // columns 1 and 2.
                int noOfColumns = dgvPrices.Columns.Count + 1;
                for (int iHeaderCount = 1; iHeaderCount < noOfColumns; iHeaderCount++)
                {
                    if (columnlist_normal.Contains( dgvPrices.Columns[iHeaderCount - 1].Name ))
                    {
                        worksheet.Cells[1, iColumnCount+ 1] = dgvPrices.Columns[iHeaderCount - 1].HeaderText;
                        iColumnCount++;
                    }
                }

                worksheet.Cells.EntireColumn.AutoFit();           


                //Inserting data in Worksheet

                for (int i = 0, iUpperBound = dgvPrices.Rows.Count; i < iUpperBound; i++)
                {
                    iColumnCount = 0;

                    // The RTD topic for a row is its exchange and trading symbol joined by an
                    // underscore.
                    string rowisname = dgvPrices.Rows[i].Cells["Exchange"].Value + "_" + dgvPrices.Rows[i].Cells["TradingSymbol"].Value;
                    if (rowisname =="")
                    {
                        continue;
                    }

                    // Data goes to Excel row i + 2 because row 1 holds the headers. The same
                    // column packing as the header keeps values under their titles.
                    for (int j = 0; j < noOfColumns-1; j++)
                    {
                        string myColumn = dgvPrices.Columns[j].Name;
                        if (columnlist_normal.Contains(myColumn) )
                        {
                            // Builds an Excel RTD formula naming the server, an empty
                            // server-machine argument, the row topic and the column name. Excel
                            // then keeps the cell updated from that server.
                            string insidevalue = "=RTD(\"Pi.RtdServer\", ,\"" + rowisname + "\", \"" + myColumn + "\")";

                            worksheet.Cells[i + 2, iColumnCount + 1] = insidevalue;
                            iColumnCount++;
                        }
                    }
                }

                // For older formats the workbook is marked saved so closing does not prompt. A
                // copy is written, Excel is closed, and the copy is reopened in a fresh instance.
                if (officeVersion <= 11)
                {
                    workbook.Saved = true;
                    workbook.SaveCopyAs(myfilePath);
                    Thread.Sleep(100);
                    closeExcel();

                    Microsoft.Office.Interop.Excel.Application excelcopy = new Microsoft.Office.Interop.Excel.Application();
                    excelcopy.Visible = true;


                    excelcopy.Workbooks.Open(myfilePath, 0, false, 5, "", "",true,Microsoft.Office.Interop.Excel.XlPlatform.xlWindows,"\t", false,false, 0, true, 1, 0);
                }
               
              
            }
            catch (Exception exce)
            {
                // Excel is closed on any failure. A "Cannot access" message gets a retry prompt;
                // other errors are shown as they are.
                closeExcel();



                if (exce.Message.Contains("Cannot access"))
                {
                    MessageBox.Show("Old instances of excel are closed,please try Link to excel again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(exce.Message + " ,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
              
            }
        }
        
    }

 
}
