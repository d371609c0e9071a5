/*
 * Turns broker callbacks into application events, price caches and bar series. Market-data ticks
 * and snap quotes arrive from the ObbetroApi handlers wired in the private constructor. Each is
 * keyed as exchange_token, cached in static dictionaries, enriched from frmMain.ContractDictionary
 * and raised as MarketDataUpdate or OrderBookSnapUpdate. Each price tick then extends the 1-minute
 * bars in _ohlcBarData and the bars of every matching watch in the inherited m_WatchList, whose
 * subscribers get PriceUpdate and BarUpdate calls. Order, trade and alert callbacks are re-raised
 * unchanged. GetInstance must create the broker-bound instance, since only that constructor
 * attaches the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Obbetro;
using System.Windows.Forms;

namespace M4.DataFeed
{
    ///
    /// Covers Apis for Interactive and MarketData related communication
    ///
    public class DataFeed : DataManager
    {
       
        /// <summary>
        /// Set by the first GetInstance call and returned by every later one.
        /// </summary>
        private static DataFeed _instance;
        private frmMain _main;
        /// <summary>
        /// Latest merged tick per exchange_token. It is static, so all instances share it; entries
        /// are created once and then mutated in place by later ticks.
        /// </summary>
        private static readonly Dictionary<string, DDFDataManager.PriceUpdate> _marketDataDictionary = new Dictionary<string, DDFDataManager.PriceUpdate>();
        /// <summary>
        /// Latest 5-level depth per exchange_token; each snap quote replaces the previous entry for
        /// its key.
        /// </summary>
        private static readonly Dictionary<string, SnapQuote> _snapQuoteDictionary = new Dictionary<string, SnapQuote>();
        private ObbetroApi _api;
        public event OrderBookSnapEventHandler OrderBookSnapUpdate;
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke; the other On… methods use the same pattern.
        /// </summary>
        protected virtual void OnSnapQuoteUpdate(SnapQuote data)
        {
            OrderBookSnapEventHandler temp = OrderBookSnapUpdate;
            if (temp != null)
                temp(data);
        }       
        public event MarketDataEventHandler MarketDataUpdate;

        protected virtual void OnMarketDataUpdate(DDFDataManager.PriceUpdate data)
        {
            MarketDataEventHandler temp = MarketDataUpdate;
            if (temp != null)
                temp(data);
        }

        /// <summary>
        /// Per-key map from subscription type to an integer count.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<SubscriptionTYpe, int>> SubscriptionMap = new Dictionary<string, Dictionary<SubscriptionTYpe, int>>(); 
         #region Interactive Event Methods
        /// <summary>
        /// Event raised when get any orderupdate
        /// </summary>
        public event OrdUpdtEventHandler OrdUpdtEvent;

        protected virtual void OnOrdUpdtEvent(StOrderUpdate ordupdate)
        {
            OrdUpdtEventHandler temp = OrdUpdtEvent;
            if (temp != null)
                temp(ordupdate);
        }
        //Event raised when trade update is received
        public event TrdUpdtEventHandler TrdUpdtEvent;

        protected virtual void OnTrdUpdtEvent(StTradeUpdate trdupdate)
        {
            TrdUpdtEventHandler temp = TrdUpdtEvent;
            if (temp != null)
                temp(trdupdate);
        }

        //Event raised when trade related alert is received
        public event AlertUpdtEventHandler AlertUpdtEvent;

       
        /// <summary>
        /// Shares its name with the trade overload; C# picks this one by the StBasicAlert parameter
        /// type, and it raises AlertUpdtEvent, not TrdUpdtEvent.
        /// </summary>
        protected virtual void OnTrdUpdtEvent(StBasicAlert AlertUpdate)
        {
            AlertUpdtEventHandler temp = AlertUpdtEvent;
            if (temp != null)
                temp(AlertUpdate);
        }
        #endregion Interactive Event Methods

        /// <summary>
        /// 1-minute bars keyed exchange_token, built by AddToMinuteBars; lock the dictionary before
        /// reading it.
        /// </summary>
        public readonly Dictionary<string, List<BarData>> _ohlcBarData = new Dictionary<string, List<BarData>>();
        /// <summary>
        /// Session start and end times as HH:mm:ss strings per exchange group; RealTimeUpdate uses
        /// its own TimeSpan values for the session start.
        /// </summary>
        public string _nsebseStartTime = "09:15:00";
        public string _cdsStartTime = "09:00:00";
        public string _mcxStartTime = "10:00:00";

        public string _nsebseEndTime = "15:29:59";
        public string _cdsEndTime = "16:59:59";
        public string _mcxEndTime = "23:55:59";

        /// <summary>
        /// A feed bound to no broker; frmMain holds one until GetInstance hands out the live one.
        /// </summary>
        public DataFeed()
        {
        }

        /// <summary>
        /// Construct a DataFeed from the _main
        /// </summary>
        /// <param name="main">Form containing _main App control</param>
        private DataFeed(frmMain main,ObbetroApi api)
        {
            _main = main;
            _api = api;
            // made before the broker's handlers are attached, so that InvokeRequired holds on the
            // broker's threads
            CreateHandle();

            _api.Broadcaster.MarketDataSource.PriceUpdateEvent += MarketDataSource_PriceUpdateEvent;
            _api.Broadcaster.MarketDataSource.ConnectionUpdateEvent += MarketDataSource_ConnectionUpdateEvent;
            _api.Broadcaster.MarketDataSource.SnapQuoteDataUpdateEvent += MarketDataSource_SnapQuoteDataUpdateEvent;
            _api.Orders.OrderUpdateEvent += Orders_OrderUpdateEvent;
            _api.Orders.TradeUpdateEvent += Orders_TradeUpdateEvent;
            _api.Orders.AlertUpdateEvent += Orders_AlertUpdateEvent;
        }
        private void MarketDataSource_ConnectionUpdateEvent(bool isConnected, string message)
        {
            // Broker callbacks can arrive on a socket thread; BeginInvoke re-enters this method on
            // the thread that owns the handle and returns at once, so _main is only touched from
            // that thread.
            if (InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => { MarketDataSource_ConnectionUpdateEvent(isConnected, message); }));
                return;
            }
            else
            {
                // Only these two message texts change the status; any other message is ignored.
                if (message.Contains("Socket Closed"))
                    _main.ShowBroadCastStatus("Disconnected", 0);
                else if (message.Contains("Socket Connected"))
                {
                    _main.ShowBroadCastStatus("Broadcast", 1);
                }
            }
        }


        private void Orders_AlertUpdateEvent(StBasicAlert Alert)
        {
            // Resolves to the StBasicAlert overload, so alerts go out on AlertUpdtEvent.
            OnTrdUpdtEvent(Alert);
        }

        private void Orders_TradeUpdateEvent(StTradeUpdate trades)
        {
            // Resolves to the StTradeUpdate overload. Trade, order and alert events are not
            // marshaled here, so subscribers run on the thread the broker raises them on.
            OnTrdUpdtEvent(trades);
        }

        private void Orders_OrderUpdateEvent(StOrderUpdate orders)
        {
            OnOrdUpdtEvent(orders);
        }

        /// <summary>
        /// Create a singleton instance of DataFeed
        /// </summary>
        /// <param name="main">Control containing _main App control</param>
        /// <returns>The singleton instance Datafeed</returns>
        public static DataFeed GetInstance(frmMain main, ObbetroApi api)
        {
            // Only the first call constructs; later calls return the existing instance and ignore
            // both arguments.
            var datafeed = _instance ?? new DataFeed(main, api);
            _instance = datafeed;
            return datafeed;
        }

        //Event raised when exchange message is received
        private void MarketDataSource_ExchangeMessageUpdateEvent(ExchangeMessage me)
        {
        }

        private void MarketDataSource_IndexUpdateEvent(string data)
        {
        }

        //Event raised when MarketStatus message is received(market open,close,pre-open,closed etc.)
        private void MarketDataSource_MarketStatusUpdateEvent(MarketStatus status)
        {
        }
        private void MarketDataSource_SnapQuoteDataUpdateEvent(FullSnapQuote quote)
        {
            // Depth of 5; the loop below copies exactly five bid and ask levels, so the quote
            // arrays must hold at least five entries.
            SnapQuote sq = new SnapQuote(5);
            sq.StrSymbol = quote.InstrumentToken.ToString();
            sq.StrExchange = ((Obbetro.Exchange)quote.Exchange).ToString();
            // Same exchange_token key format as the market-data cache, with the exchange as the
            // Obbetro.Exchange enum name.
            string key = sq.StrExchange + "_" + sq.StrSymbol;
            for (int i = 0; i < 5; i++)
            {
                sq.BestBuyPrice[i] = quote.BidPrice[i];
                sq.BestSellPrice[i] = quote.AskPrice[i];
                sq.BestBuyQuan[i] = quote.BidQty[i];
                sq.BestSellQuan[i] = quote.AskQty[i];
                sq.BestBuySize[i] = quote.Buyers[i];
                sq.BestSellSize[i] = quote.Sellers[i];
            }
            _snapQuoteDictionary[key] = sq;
            var _snapQuote = _snapQuoteDictionary[key];
            // ContractDictionary is indexed by exchange name and then by token string.
            string tradingSymbol = _main.ContractDictionary[sq.StrExchange][sq.StrSymbol].StrTrdSymbol;
            _snapQuote.TrdSymbol = tradingSymbol;

            double exchtimeStamp = 0;
            // The timestamp is parsed from its string form; if parsing fails, StrExchTimeStamp
            // keeps its previous value.
            if (Double.TryParse(quote.ExchangeTimestamp.ToString(), out exchtimeStamp))
            {
                // Exchange times are seconds after a per-exchange base time; for example, base
                // plus 3600 gives one hour after the base. ToLongTimeString formats with the
                // current culture's long time pattern.
                _snapQuote.StrExchTimeStamp = Global.ExchangeBaseTime[_snapQuote.StrExchange].AddSeconds(exchtimeStamp).ToLongTimeString();
            }
            _snapQuote.LastTradeTime = Global.ExchangeBaseTime[_snapQuote.StrExchange].AddSeconds(quote.LastTradeTime).ToLongTimeString();

            OnSnapQuoteUpdate(_snapQuote);
        }

        //Event raised when data is received
        //This event will only raise when there are updates in TotalBuyQuantity, totalSellQuantity, LTP,LTQ,AvgPrice,ClosePrice,High,Low,OpenPrice,Volume,HighPriceRange
        //LowPriceRange,SnapQuote and HighLowPrice(year), Best5Buyers_sellers, Best5Bid_Ask
        private void MarketDataSource_PriceUpdateEvent(FullMarketTick tick)
        {
            DDFDataManager.PriceUpdate priceUpdate = new DDFDataManager.PriceUpdate();
            priceUpdate.Exchange = ((Obbetro.Exchange) tick.Exchange).ToString();
            priceUpdate.StrSymbol = tick.InstrumentToken.ToString();
            string key = priceUpdate.Exchange + "_" + priceUpdate.StrSymbol;
            // Reusing the cached object makes ticks accumulate: a tick that is not DT_LITE changes
            // none of the fields below and keeps the previous values.
            if (_marketDataDictionary.ContainsKey(key))
                priceUpdate = _marketDataDictionary[key];

            if (tick.Type == MarketDataType.DT_LITE)
            {
                priceUpdate.YearlyLow = tick.YearlyLow;
                priceUpdate.YearlyHigh = tick.YearlyHigh;
                priceUpdate.LastTradeQty = tick.LastTradeQty;
                priceUpdate.Price = tick.LastTradedPrice;
                priceUpdate.PrevClose = tick.ClosePrice;
                priceUpdate.OpenPrice = tick.OpenPrice;
                priceUpdate.HighPrice = tick.HighPrice;
                priceUpdate.LowPrice = tick.LowPrice;
                priceUpdate.AvgPrice = tick.AverageTradePrice;
                priceUpdate.Bid = tick.BestBidPrice;
                priceUpdate.BidSize = tick.BestBidQty;
                priceUpdate.Ask = tick.BestAskPrice;
                priceUpdate.AskSize = tick.BestAskQty;
                priceUpdate.TotBuyQuan = (int)tick.TotalBuyQty;
                priceUpdate.TotSellQuan = (int)tick.TotalSellQty;
                priceUpdate.Volume = tick.Volume;
                // Both times are seconds after the exchange's base time in
                // Global.ExchangeBaseTime.
                priceUpdate.TradeDateTime = Global.ExchangeBaseTime[priceUpdate.Exchange].AddSeconds(tick.ExchangeTimeStamp);
                priceUpdate.ExchangeTradeTime = Global.ExchangeBaseTime[priceUpdate.Exchange].AddSeconds(tick.LastTradeTime);
                // Prices arrive as integers. CDS divides by 10,000,000 (825000000 gives 82.5000),
                // and every other exchange divides by 100 (245050 gives 2450.50).
                if (priceUpdate.Exchange == "CDS")
                {
                    priceUpdate.Divisor = 10000000;
                    priceUpdate.Precision = 4;
                    priceUpdate.DivFormat = "{0:0.0000}";
                }
                else
                {
                    priceUpdate.Divisor = 100;
                    priceUpdate.Precision = 2;
                    priceUpdate.DivFormat = "{0:0.00}";
                }
                priceUpdate.HighPriceRange = tick.HighCircuitLimit;
                priceUpdate.LowPriceRange = tick.LowCircuitLimit;
                priceUpdate.CurrentOpenInterest = tick.CurrentOpenInterest;
                priceUpdate.InitialOpenInterest = tick.InitialOpenInterest;
            }

            // Only the first tick for a key is stored; later ticks changed the cached object
            // directly.
            if (!_marketDataDictionary.ContainsKey(key))
                _marketDataDictionary[key] = priceUpdate;
            // The null-conditional leaves tradingSymbol null when the contract entry is null,
            // which the check below then turns into an early return.
            string tradingSymbol = _main.ContractDictionary[priceUpdate.Exchange][priceUpdate.StrSymbol]?.StrTrdSymbol;
            priceUpdate = _marketDataDictionary[key];
            priceUpdate.TradingSymbol = tradingSymbol;

            Contract contract = _main.ContractDictionary[priceUpdate.Exchange][priceUpdate.StrSymbol];
            // With no contract, the cache is updated but no event is raised and no bars are built.
            if (contract == null)
                return;
            priceUpdate.Key = contract.Token;
            priceUpdate.IsinCode = contract.StrIsin;
            // Exchange, StrSymbol and Token are overwritten with the contract's values, and the
            // bar keys and watch matching below use these overwritten values.
            priceUpdate.Exchange = contract.Exchange;
            if (contract.StrSeries != null)
            {
                // Non-option series get strike "0" and an empty option type. When StrSeries is
                // null, both keep their earlier values.
                priceUpdate.Strike = contract.StrSeries.StartsWith("OPT") ? contract.StrikePrice : "0";
                priceUpdate.OptionType = contract.StrSeries.StartsWith("OPT") ? contract.StrOptionType : "";
            }
            // Fixed at 1 here, so the MCX lot division in RealTimeUpdate divides by 1 for ticks
            // from this path.
            priceUpdate.LotQuantity = 1;
            priceUpdate.InstrumentName = contract.StrSeries;
            priceUpdate.SeriesExpiry = contract.StrSeries == "EQ" ? "EQ" : contract.StrExpiryDate;
            priceUpdate.Symbol = contract.StrSymbolName;
            priceUpdate.StrSymbol = priceUpdate.Token = contract.Token;

            OnMarketDataUpdate(priceUpdate);
            // The tick also grows the 1-minute bars and the bars of the chart and alert watches.
            if (priceUpdate.Divisor > 0)
            {
                AddToMinuteBars(priceUpdate);
                // Watches are matched by TradingSymbol, and the price passed is already scaled by
                // Divisor.
                RealTimeUpdate(priceUpdate.TradingSymbol, priceUpdate.TradeDateTime, priceUpdate.Price / priceUpdate.Divisor, priceUpdate.Volume, true, priceUpdate.Exchange, priceUpdate.LotQuantity);
            }
        }

        /// <summary>
        /// Adds a tick to the 1-minute bars of its exchange_token in _ohlcBarData: the bars since
        /// the program started, oldest first. Readers lock _ohlcBarData.
        /// </summary>
        private void AddToMinuteBars(DDFDataManager.PriceUpdate priceUpdate)
        {
            // GetTickVolume is called before the price check, so it sees every tick, including
            // ones that are then dropped for a non-positive price.
            double price = priceUpdate.Price / priceUpdate.Divisor;
            string key = priceUpdate.Exchange + "_" + priceUpdate.Token;
            long volume = GetTickVolume(key, priceUpdate.Volume);
            if (price <= 0)
                return;
            // Floors the trade time to its minute; 10:17:42 becomes 10:17:00.
            DateTime minute = priceUpdate.TradeDateTime.Date.AddMinutes((int)priceUpdate.TradeDateTime.TimeOfDay.TotalMinutes);
            lock (_ohlcBarData)
            {
                List<BarData> bars;
                if (!_ohlcBarData.TryGetValue(key, out bars))
                    _ohlcBarData[key] = bars = new List<BarData>();
                BarData bar = bars.Count > 0 ? bars[bars.Count - 1] : null;
                // A new bar starts only when the tick's minute is later than the last bar's. A
                // tick stamped at or before the last bar's minute is merged into that last bar.
                if (bar == null || bar.TradeDate < minute)
                {
                    bars.Add(new BarData { TradeDate = minute, OpenPrice = price, HighPrice = price, LowPrice = price, ClosePrice = price, Volume = volume });
                    return;
                }
                bar.HighPrice = Math.Max(bar.HighPrice, price);
                bar.LowPrice = Math.Min(bar.LowPrice, price);
                bar.ClosePrice = price;
                bar.Volume += volume;
            }
        }


        public List<BarData> RealTimeUpdate(string Symbol, DateTime TradeDateTime, double LastPrice, long Volume, bool StandardHours, string exchange, int lotqty, bool Refresh = false)
        {
            List<BarData> ret = null;
            // A price of about zero produces no bars and no notifications, and the method returns
            // null.
            if (Math.Abs(LastPrice) < 0.0001)
                return null;

            // The volume passes through GetTickVolume keyed by the symbol. For MCX it is then
            // divided by the lot quantity, for example 1000 over a lot of 10 gives 100.
            Volume = GetTickVolume(Symbol, Volume);

            if (exchange.Contains("MCX") && lotqty > 0)
            {
                Volume /= lotqty;
            }

            DateTime LastDate = DateTime.MaxValue;
            for (int i = 0; i < m_WatchList.Count; i++)
            {
                if (i >= m_WatchList.Count)
                    break;
                if (m_WatchList[i].Symbol.ToUpper() != Symbol.ToUpper())
                    continue;

                DateTime BarDate = DateTime.MaxValue;
                List<BarData> M = m_WatchList[i].Bars;

               
                TimeSpan tmpstartTime = new TimeSpan();

                // The session start for minute and hour alignment; an exchange not listed keeps a
                // zero TimeSpan, so its bars align to midnight.
                switch (exchange)
                {
                    case "CDS":
                        tmpstartTime = new TimeSpan(09, 00, 00);
                        break;
                    case "BSE":
                    case "BFO":
                    case "NSE":
                    case "NFO":
                        tmpstartTime = new TimeSpan(09, 15, 00);
                        break;
                    case "MCX":
                        tmpstartTime = new TimeSpan(10, 00, 00);
                        break;
                }
                double CurBar = 0;
                // With no bars, LastDate is set one day back so the distance is at least one bar
                // for the time-based periodicities, and the first tick opens a bar.
                if (M.Count <= 0)
                {
                    CurBar = 0;
                    LastDate = TradeDateTime.AddDays(-1);
                }
                else
                {
                    // Strips seconds from the last bar's time before measuring the distance, so a
                    // bar opened at 09:45:30 counts from 09:45:00.
                    M[M.Count - 1].TradeDate = M[M.Count - 1].TradeDate.AddSeconds(-M[M.Count - 1].TradeDate.Second);
                    LastDate = M[M.Count - 1].TradeDate;
                    double ClosePrice = M[M.Count - 1].ClosePrice;

                    // Spike filter: with a last close of 100, a price above 180 or below 20 is
                    // ignored. The method returns at once, so later watches for this symbol are
                    // skipped and no subscriber is notified.
                    if (LastPrice > ClosePrice * 1.8 || LastPrice < ClosePrice * 0.2)
                    {
                        return M;
                    }
                }
               
                switch (m_WatchList[i].BarType)
                {
                    case Periodicity.Secondly:
                        CurBar = (TradeDateTime - LastDate).TotalSeconds / m_WatchList[i].BarSize;
                        BarDate = LastDate.AddSeconds((int)CurBar * m_WatchList[i].BarSize);
                        break;
                    case Periodicity.Minutely:
                        {
                            // Minutes since session start. With the NSE start of 09:15, a tick at
                            // 09:47:30 gives 32. For a BarSize of 5, the remainder is 2, so the
                            // bar time becomes 09:45:30. If the last bar is at 09:40, CurBar is
                            // 7.5 / 5 = 1.5, which opens a new bar.
                            int minutes = (int)new TimeSpan(TradeDateTime.Hour - tmpstartTime.Hours, TradeDateTime.Minute - tmpstartTime.Minutes, TradeDateTime.Second).TotalMinutes;

                            if (minutes % m_WatchList[i].BarSize == 0)
                            {
                                CurBar = (TradeDateTime - LastDate).TotalMinutes / m_WatchList[i].BarSize;
                                BarDate = TradeDateTime;
                                BarDate = BarDate.AddSeconds(-BarDate.Second);
                            }
                            else
                            {
                                int remainder = minutes % m_WatchList[i].BarSize;
                                DateTime rTime = TradeDateTime.AddMinutes(-remainder);
                                CurBar = (TradeDateTime - LastDate).TotalMinutes / m_WatchList[i].BarSize;
                                BarDate = rTime;
                            }
                        }
                        break;
                    case Periodicity.Hourly:
                        {
                            // Whole hours since session start, aligned to BarSize the same way as
                            // minutes; in the remainder branch the distance is measured from the
                            // aligned time.
                            int intStartHour = (int)new TimeSpan(TradeDateTime.Hour - tmpstartTime.Hours, TradeDateTime.Minute - tmpstartTime.Minutes, TradeDateTime.Second).TotalHours;

                            if (intStartHour % m_WatchList[i].BarSize == 0)
                            {
                                CurBar = (TradeDateTime - LastDate).TotalHours / m_WatchList[i].BarSize;
                                BarDate = TradeDateTime;
                            }
                            else
                            {
                                int remainder = intStartHour % m_WatchList[i].BarSize;
                                DateTime rTime = TradeDateTime.AddHours(-remainder);
                                CurBar = (rTime - LastDate).TotalHours / m_WatchList[i].BarSize;
                                BarDate = rTime;
                            }
                        }
                        break;
                    case Periodicity.Daily:
                    case Periodicity.Weekly:
                        // Daily and weekly share this formula, so BarSize holds the number of days
                        // per bar.
                        CurBar = (TradeDateTime - LastDate).TotalDays / m_WatchList[i].BarSize;
                        BarDate = LastDate.AddDays((int)CurBar * m_WatchList[i].BarSize);
                        break;
                    case Periodicity.Monthly:
                        // Calendar-month difference. With no bars, LastDate is the previous day,
                        // so this is 0 except across a month boundary, and the empty-list return
                        // below is taken.
                        CurBar = (TradeDateTime.Year - LastDate.Year) * 12 + TradeDateTime.Month - LastDate.Month;
                        BarDate = (CurBar >= 1) ? TradeDateTime : LastDate;
                        break;
                    case Periodicity.Yearly:
                        // A year is counted as 252 days here.
                        CurBar = (TradeDateTime - LastDate).TotalDays / 252;
                        BarDate = LastDate.AddDays((int)((TradeDateTime - LastDate).TotalDays / 252) * m_WatchList[i].BarSize);
                        break;
                }

                // CurBar is fractional; any value of 1 or more opens exactly one bar, however many
                // periods were skipped.
                if (CurBar >= 1)
                {
                    M.Add(new BarData());
                    M[M.Count - 1].TradeDate = BarDate;
                    M[M.Count - 1].OpenPrice = LastPrice;
                    M[M.Count - 1].HighPrice = LastPrice;
                    M[M.Count - 1].LowPrice = LastPrice;
                    M[M.Count - 1].ClosePrice = LastPrice;
                    M[M.Count - 1].Volume += Volume;
                    m_WatchList[i].IsNewBar = true;
                    m_WatchList[i].Bars = M;
                    m_WatchList[i].RTLastTradeTime = BarDate;
                }
                else
                {
                    // A tick that opens no bar has nothing to update when the list is empty.
                    if (M.Count <= 0)
                        return M;

                    M[M.Count - 1].ClosePrice = LastPrice;
                    if (LastPrice > M[M.Count - 1].HighPrice)
                        M[M.Count - 1].HighPrice = LastPrice;
                    if (LastPrice < M[M.Count - 1].LowPrice)
                        M[M.Count - 1].LowPrice = LastPrice;

                    M[M.Count - 1].Volume += Volume;
                    m_WatchList[i].IsNewBar = false;
                    m_WatchList[i].Bars = M;
                }
                // When several watches share the symbol, the bars of the last one are returned.
                ret = M;
            }
            // Notification happens under the lock, after every matching watch has been updated.
            lock (m_WatchList)
            {
                for (int i = 0; i < m_WatchList.Count; i++)
                {
                    if (m_WatchList[i].Symbol.ToUpper() != Symbol.ToUpper())
                        continue;

                    // A subscriber whose handle is zero has gone away, so its watch is dropped;
                    // the i-- keeps the item that shifts into slot i from being skipped.
                    if (m_WatchList[i].Subscriber.GetHandle() == IntPtr.Zero)
                        m_WatchList.RemoveAt(i--);
                    else
                    {
                        m_WatchList[i].Subscriber.PriceUpdate(Symbol, TradeDateTime, LastPrice, Volume);
                        // BarUpdate gets the last bar and IsNewBar, so subscribers can tell
                        // whether it opened a bar or extended one.
                        m_WatchList[i].Subscriber.BarUpdate(Symbol, m_WatchList[i].BarType, m_WatchList[i].BarSize, m_WatchList[i].Bars[m_WatchList[i].Bars.Count - 1], m_WatchList[i].IsNewBar);
                    }
                }
            }
            return ret;
        }

        public void UpdateOhlc(DDFDataManager.PriceUpdate priceUpdate)
        {
            // An open of about zero marks a fresh bar, which is seeded entirely from this price,
            // volume included. Volume is set only at seeding.
            if (Math.Abs(priceUpdate.OhlcBarData.OpenPrice) < 0.0001)
            {
                priceUpdate.OhlcBarData.OpenPrice = priceUpdate.Price/priceUpdate.Divisor;
                priceUpdate.OhlcBarData.HighPrice = priceUpdate.Price/priceUpdate.Divisor;
                priceUpdate.OhlcBarData.LowPrice = priceUpdate.Price/priceUpdate.Divisor;
                priceUpdate.OhlcBarData.ClosePrice = priceUpdate.Price/priceUpdate.Divisor;
                priceUpdate.OhlcBarData.Volume = priceUpdate.Volume;
            }
            if (priceUpdate.Price/(double)priceUpdate.Divisor > priceUpdate.OhlcBarData.HighPrice)
                priceUpdate.OhlcBarData.HighPrice = priceUpdate.Price/priceUpdate.Divisor;
            if (priceUpdate.Price/(double)priceUpdate.Divisor < priceUpdate.OhlcBarData.LowPrice)
                priceUpdate.OhlcBarData.LowPrice = priceUpdate.Price/priceUpdate.Divisor;

            priceUpdate.OhlcBarData.ClosePrice = priceUpdate.Price/priceUpdate.Divisor;

            // Measured against wall-clock time. After 60 seconds the bar is replaced by a zeroed
            // one stamped now, and the next call seeds it again through the open check above.
            if (DateTime.Now.Subtract(priceUpdate.OhlcBarData.TradeDate).TotalSeconds >= 60)
            {
                priceUpdate.OhlcBarData = new BarData
                {
                    TradeDate = DateTime.Now,
                    ClosePrice = 0,
                    OpenPrice = 0,
                    HighPrice = 0,
                    LowPrice = 0,
                    Volume = 0
                };
            }
        }


        /// <summary>
        /// The key must be built like the handler's: the Obbetro.Exchange name, an underscore, and
        /// the instrument token. Returns null when nothing has arrived for that key.
        /// </summary>
        public SnapQuote GetLatestSnapQuote(string exchange, string token)
        {
            var key = exchange + "_" + token;

            return !_snapQuoteDictionary.ContainsKey(key) ? null : _snapQuoteDictionary[key];
        }
        /// <summary>
        /// Returns the shared cached object, not a copy, so later ticks change what the caller
        /// holds; returns null before the first tick for the key.
        /// </summary>
        public DDFDataManager.PriceUpdate GetLatestMarketData(string exchange, string token)
        {
            var key = exchange + "_" + token;

            return !_marketDataDictionary.ContainsKey(key) ? null : _marketDataDictionary[key];
        }
        
        /// <summary>
        /// A null subscriber is ignored. The watch starts with no bars, so its first tick opens
        /// one; a Monthly watch starts only at a month boundary.
        /// </summary>
        public void AddWatch(string Symbol, IDataSubscriber Subscriber, Periodicity BarType, int BarSize)
        {
            if (Subscriber == null)
                return;

            m_WatchList.Add(new WatchItem() { Symbol = Symbol, BarType = BarType, BarSize = BarSize, Subscriber = Subscriber, Bars = new List<BarData>() });
        }

        public void AddWatch(string Symbol, IDataSubscriber Subscriber, Periodicity BarType, int BarSize, List<BarData> bars)
        {
            if (Subscriber == null)
                return;

            // The list is copied, so bars added later do not touch the caller's list; the BarData
            // objects themselves are shared.
            m_WatchList.Add(new WatchItem() { Symbol = Symbol, BarType = BarType, BarSize = BarSize, Subscriber = Subscriber, Bars = new List<BarData>(bars) });
        }

        public bool RemoveWatch(string Symbol, IDataSubscriber Subscriber)
        {
            bool ret = false;
            for (int i = 0; i < m_WatchList.Count; i++)
            {
                if (i >= m_WatchList.Count)
                    break;

                // A watch matches on a case-insensitive symbol and the same subscriber handle.
                if (m_WatchList[i].Symbol.ToUpper() == Symbol.ToUpper() &&
                    m_WatchList[i].Subscriber != null &&
                    m_WatchList[i].Subscriber.GetHandle() == Subscriber.GetHandle())
                {
                    m_WatchList.RemoveAt(i);
                    ret = true;
                }
            }
            // True if at least one watch was removed.
            return ret;
        }

    }
}
