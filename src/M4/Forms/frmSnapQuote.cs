/*
 * Shows a live quote window for one contract, with prices, order-book depth and the user's open
 * positions, average prices and MTM for that contract. The constructor attaches three handlers to
 * the main window's data API, replays the cached quote and order book through the same handlers,
 * loads positions, starts the timer and subscribes the instrument on the broadcaster. Each feed
 * handler first re-posts itself to the UI thread with BeginInvoke, then resolves the contract
 * through the main window's two-level ContractDictionary. Order-book updates keep one scaled
 * PriceUpdate per token before display. Trade fills fold into the main window's shared
 * average-price list. The combo boxes form a cascade (exchange, normal/spread, instrument, symbol,
 * expiry, strike and type, trading symbol), where selecting an index raises the next level's
 * handler and each level looks up the main window's dictionaries with a key of combo texts joined
 * by underscores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Obbetro;
using Nevron.UI.WinForm.Controls;
using System.Linq;
using System.Web.Services.Description;


namespace M4.Forms
{
    public partial class frmSnapQuote : NForm
    {
        /// <summary>
        /// Data manager passed in by the caller. It supplies the exchange list, the last price and
        /// the MCX lot ratios. The feed handlers return early when it is null.
        /// </summary>
        private readonly DDFDataManager _mCtlData;
        /// <summary>
        /// Contract shown by this window. Its Exchange and Token key the cached quote lookups, the
        /// feed subscription and the position filter.
        /// </summary>
        public M4.DataFeed.Contract ContractData
        {
            get; set;
        }
        /// <summary>
        /// Static, so it holds the most recently constructed window; each new window replaces it.
        /// </summary>
        static frmSnapQuote _instance;
        public double LastOpenInterest = 0;
        /// <summary>
        /// Static and shared by every window. Each constructor overwrites it, and all handlers
        /// reach ContractDictionary, the lookup dictionaries and the average-price list through it.
        /// </summary>
        static frmMain _main = null;
        /// <summary>
        /// Fill totals summed from the positions. ShowSnapQuotePositionValue resets them to zero
        /// and rebuilds them on each call, so repeated timer calls do not accumulate.
        /// </summary>
        double _totalFillBuyQty;
        double _totalFillSellQty;
        /// <summary>
        /// Amounts are stored as price × quantity × divisor × multiplier, so the averages divide by
        /// the same factors to get back to a price.
        /// </summary>
        double _totalFillBuyAmt;
        double _totalFillSellAmt;
        private string lasttime;
        private string lastupdtime;
        private string lastchange;
        /// <summary>
        /// Open positions of the shown contract by product; the timer takes them again at each tick.
        /// </summary>
        private readonly Dictionary<string, M4.DataFeed.SnapQuoteAvgPrice> _positionDictionary = new Dictionary<string, M4.DataFeed.SnapQuoteAvgPrice>();

        private System.ComponentModel.IContainer components;
        private NButton ShowBtn;
        private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
        private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private NUIPanel nuiPanel1;
        internal NRichTextLabel percChangeOpnIntLabel;
        internal NRichTextLabel OpnInterestLabel;
        internal NRichTextLabel yearLowlbl;
        internal NRichTextLabel yearHighlbl;
        internal NRichTextLabel lastUpdatedTimelbl;
        internal NRichTextLabel lastTradeTimelbl;
        internal NRichTextLabel TotalBidQtyLabel;
        internal NRichTextLabel LastTradedPriceLabel;
        internal NRichTextLabel LastTradedQtyLabel;
        internal NRichTextLabel PercentageChangeLabel;
        internal NRichTextLabel UpperCktLimitLabel;
        internal NRichTextLabel LowerCktLimitLabel;
        internal NRichTextLabel VolumeLabel;
        internal NRichTextLabel CloseLabel;
        internal NRichTextLabel LowLabel;
        internal NRichTextLabel HighLabel;
        internal NRichTextLabel OpenLabel;
        public NRichTextLabel TotalAskQtyLabel;
        internal NRichTextLabel highValueLabel;
        internal NRichTextLabel openValueLabel;
        internal NRichTextLabel closeValueLabel;
        internal NRichTextLabel lowValueLabel;
        internal NRichTextLabel yrlyLowValueLabel;
        internal NRichTextLabel yrlyHighValueLabel;
        internal NRichTextLabel ltqValueLabel;
        internal NRichTextLabel ltpValueLabel;
        internal NRichTextLabel upperCktValueLabel;
        internal NRichTextLabel lowCktLimitValueLabel;
        internal NRichTextLabel percChangeValueLabel;
        internal NRichTextLabel volValueLabel;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label MtmLabel;
        private System.Windows.Forms.Label AvgSellPriceLabel;
        private System.Windows.Forms.Label AvgBuyPriceLabel;
        private System.Windows.Forms.Label QtyLabel;
        private System.Windows.Forms.ComboBox cboExng;
        private System.Windows.Forms.ComboBox cboInstName;
        public System.Windows.Forms.ComboBox cboSymbol;
        private System.Windows.Forms.ComboBox cboType;
        private System.Windows.Forms.ComboBox cboStrike;
        private System.Windows.Forms.ComboBox cboNormOrSpread;
        private System.Windows.Forms.ComboBox cboExpiry;
        private System.Windows.Forms.Panel symPanel;
        internal NDataGridView SellSideOrderBookGridView;
        internal NDataGridView BuySideOrderBookGridView;
        private System.Windows.Forms.ComboBox cboTrdSymbol;
        internal NRichTextLabel AtpValuetxt;
        internal NRichTextLabel AvgTradePriceLabel;
        internal System.Windows.Forms.Label Vollbl;
        internal System.Windows.Forms.Label Lowlbl;
        internal System.Windows.Forms.Label Openlbl;
        internal System.Windows.Forms.Label Qtylbl;
        internal System.Windows.Forms.Label YrLlbl;
        internal System.Windows.Forms.Label YrHlbl;
        internal System.Windows.Forms.Label LCktlbl;
        internal System.Windows.Forms.Label UCktlbl;
        internal System.Windows.Forms.Label Atplbl;
        internal System.Windows.Forms.Label Ltqlbl;
        internal System.Windows.Forms.Label Ltplbl;
        internal System.Windows.Forms.Label PerChangelbl;
        internal System.Windows.Forms.Label Closelbl;
        internal System.Windows.Forms.Label Highlbl;
        internal System.Windows.Forms.Label PerChngOpnIntlbl;
        internal System.Windows.Forms.Label OpnIntlbl;
        internal System.Windows.Forms.Label LUTlbl;
        internal System.Windows.Forms.Label LTTlbl;
        internal System.Windows.Forms.Label AvgSellPricelbl;
        internal System.Windows.Forms.Label AvgBuyPricelbl;
        internal System.Windows.Forms.Label MTMlbl;
        private System.Windows.Forms.DataGridViewTextBoxColumn BestSellPrice;
        private System.Windows.Forms.DataGridViewButtonColumn BestSellQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn BestSellSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn BestBuySize;
        private System.Windows.Forms.DataGridViewButtonColumn BestBuyQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn BestBuyPrice;

        ~frmSnapQuote()
        {
            Dispose(false);
        }
        /// <summary>
        /// API instance for the data and feed servers; the constructor uses its broadcaster to
        /// subscribe the contract's snap quote and price feeds.
        /// </summary>
        Obbetro.ObbetroApi api = Obbetro.ObbetroApi.Instance(Global.data_server, Global.feed_server);
        #region snapquote        
        /// <summary>
        /// Keyed by instrument token (the quote's StrSymbol). The entry is created on the first
        /// order-book update for a token and reused afterwards, so a field that a later update does
        /// not carry keeps its earlier value.
        /// </summary>
        public readonly Dictionary<string, DDFDataManager.PriceUpdate> SnapQuoteDictionary = new Dictionary<string, DDFDataManager.PriceUpdate>();
        private string _prevSymbol = "";
        private string _prevExchange = "";

        /// <summary>
        /// The three feed handlers are attached to _main.DataApi, which outlives this window;
        /// Dispose detaches them.
        /// </summary>
        public frmSnapQuote(DDFDataManager ctlData, M4.DataFeed.Contract contract, frmMain main)
        {
            _instance = this;
            _mCtlData = ctlData;
            _main = main;
            ContractData = contract;

            // KeyPreview lets the form's KeyDown handler see keys before the focused control does.
            KeyPreview = true;
            this.KeyDown += new KeyEventHandler(frmSnapQuote_KeyDown);
            // As an owned form, the window stays above the main window and is minimised and closed
            // with it.
            this.Owner = main;
            this._totalFillBuyQty = 0;
            this._totalFillSellQty = 0;
            this._totalFillBuyAmt = 0;
            this._totalFillSellAmt = 0;
            // Creates the labels, grids, combo boxes and timer. It must run before anything below
            // touches them, such as the replayed updates, ShowPositions, timer1.Start or the
            // exchange combo.
            InitializeComponent();

            // The icon is replaced only when the icon file exists; otherwise the form keeps its
            // default icon.
            if (new FileInfo(Global.IconPath).Exists)
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);

            if (frmMain.NevronPalette != null)
                (this).ApplyPalette(frmMain.NevronPalette);

            // Its handle is made before the feed's handlers are attached, so that updates raised on
            // the feed's thread are handed to the UI thread. The handlers are attached before the
            // cached quote and order book are read. An update that arrives between the two steps
            // is therefore still delivered, not lost.
            CreateHandle();
            _main.DataApi.MarketDataUpdate += this.CallBackObj_MarketDataUpdate;
            _main.DataApi.OrderBookSnapUpdate += this.CallBackObj_OrderBookSnapUpdate;
            _main.DataApi.TrdUpdtEvent += DataApi_TrdUpdtEvent;

            // Replays the last cached quote, if any. The handle exists and this runs on the UI
            // thread, so the handler updates the display at once instead of queuing.
            DDFDataManager.PriceUpdate quote = _main.DataApi.GetLatestMarketData(contract.Exchange, contract.Token);
            if (quote != null)
                CallBackObj_MarketDataUpdate(quote);

            // Same replay for the last cached order book, so depth shows before the first live
            // update arrives.
            M4.DataFeed.SnapQuote ob = _main.DataApi.GetLatestSnapQuote(contract.Exchange, contract.Token);
            if (ob != null)
                CallBackObj_OrderBookSnapUpdate(ob);
            // Positions are loaded once here; the timer refreshes them afterwards.
            ShowPositions();
            timer1.Start();

            // A token that is not numeric ends the constructor here. The instrument is then not
            // subscribed, and the exchange combo is not filled from the data manager.
            int instrumentToken = 0;
            if (!int.TryParse(this.ContractData.Token, out instrumentToken))
                return;

            List<Tuple<int, int>> instruments = new List<Tuple<int, int>>();

            // One (exchange code, token) pair. The exchange code is looked up in
            // Global.ExchangeCodeMap by the contract's exchange name.
            instruments.Add(Tuple.Create(Global.ExchangeCodeMap[contract.Exchange], Convert.ToInt32(contract.Token)));
            // Subscribes both the depth (snap quote) feed and the market price feed for this
            // instrument; their updates arrive through the handlers attached above.
            api.Broadcaster.MarketDataSource.SubscribeSnapQuoteFeed(instruments);
            api.Broadcaster.MarketDataSource.SubscribeMktPriceFeed(instruments, false);

            // Copies the data manager's exchange list into this window's exchange combo, skipping
            // items already present.
            foreach (object item in _mCtlData.cboExng.Items)
            {
                if (!cboExng.Items.Contains(item))
                {
                    cboExng.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Folds a trade fill into the matching entries of the main window's shared average-price
        /// list, then refreshes the displayed averages. A fill for a token missing from
        /// ContractDictionary is ignored.
        /// </summary>
        private void DataApi_TrdUpdtEvent(StTradeUpdate tradeObj)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once. The
                // queued call finds InvokeRequired false and falls through to the work below.
                this.BeginInvoke(new MethodInvoker(() => DataApi_TrdUpdtEvent(tradeObj)));
                return;
            }
            if (_mCtlData == null)
                return;

            if (!_main.ContractDictionary.ContainsKey(tradeObj.exchange))
                return;

            if (!_main.ContractDictionary[tradeObj.exchange].ContainsKey(tradeObj.instruToken))
                return;

            M4.DataFeed.Contract contract = _main.ContractDictionary[tradeObj.exchange][tradeObj.instruToken];

            // The list belongs to the main window, and its entries are changed in place, so every
            // window reading it sees the new averages.
            for (int i = 0; i < _main._SnapQuoteAvgPriceList.Count; i++)
            {
                DataFeed.SnapQuoteAvgPrice snapQuoteAvgPrice = _main._SnapQuoteAvgPriceList[i];

                if (_main._SnapQuoteAvgPriceList.Contains(snapQuoteAvgPrice))
                {
                    // An entry matches when both the trading symbol and the product code are
                    // equal, so one contract can have a separate entry for each product.
                    if (snapQuoteAvgPrice.TradingSymbol == contract.StrTrdSymbol && snapQuoteAvgPrice.ProductCode == tradeObj.Product)
                    {
                        // Exact, case-sensitive test: any transaction type other than "BUY" is
                        // counted on the sell side.
                        if (tradeObj.txnType == "BUY")
                        {
                            if (tradeObj.filledQty.ToString() != null)
                            {
                                // The quantity is added before the average is recomputed, so the
                                // formula below subtracts this fill to get back the previous
                                // quantity.
                                snapQuoteAvgPrice.BuyAvgQty = snapQuoteAvgPrice.BuyAvgQty + tradeObj.filledQty;
                            }
                            if (tradeObj.trdPrice.ToString() != null && tradeObj.filledQty.ToString() != null && tradeObj.filledQty > 0)
                            {
                                // Weighted average of the previous average and this fill. Example:
                                // 10 filled at 100 plus a fill of 5 at 200 gives 2000 / 15 ≈ 133.33.
                                snapQuoteAvgPrice.BuyAvgPrice = (snapQuoteAvgPrice.BuyAvgPrice * (snapQuoteAvgPrice.BuyAvgQty - tradeObj.filledQty) + Convert.ToDouble(tradeObj.trdPrice) * tradeObj.filledQty) / snapQuoteAvgPrice.BuyAvgQty;
                            }
                        }
                        else
                        {
                            if (tradeObj.filledQty.ToString() != null)
                            {
                                snapQuoteAvgPrice.SellAvgQty = snapQuoteAvgPrice.SellAvgQty + tradeObj.filledQty;
                            }
                            if (tradeObj.trdPrice.ToString() != null && tradeObj.filledQty > 0)
                            {
                                // Mirror of the buy side. Example: 4 sold at 50, then a fill of 6
                                // at 60, gives (50 × 4 + 60 × 6) / 10 = 56.
                                snapQuoteAvgPrice.SellAvgPrice = (snapQuoteAvgPrice.SellAvgPrice * (snapQuoteAvgPrice.SellAvgQty - tradeObj.filledQty) + Convert.ToDouble(tradeObj.trdPrice) * tradeObj.filledQty) / snapQuoteAvgPrice.SellAvgQty;
                            }
                        }
                        if (tradeObj.filledQty.ToString() != null)
                        {
                            // Net quantity is bought minus sold, for example 15 bought and 10 sold
                            // gives 5. A negative value means a net short position.
                            snapQuoteAvgPrice.NetQty = snapQuoteAvgPrice.BuyAvgQty - snapQuoteAvgPrice.SellAvgQty;
                        }
                    }
                }
                else
                {
                    _main._SnapQuoteAvgPriceList.Add(snapQuoteAvgPrice);
                    break;
                }
            }

            // Refreshes the averages for the traded contract's symbol, which may differ from the
            // contract this window shows.
            UpdateAvgValues(contract.StrTrdSymbol);

        }

        /// <summary>
        /// Handles a price update by pairing it with the latest cached order book for the same
        /// exchange and token, and passing both to UpdateSnapQuote.
        /// </summary>
        private void CallBackObj_MarketDataUpdate(DDFDataManager.PriceUpdate quote)
        {
            if (this.InvokeRequired)
            {
                // Marshals the feed thread's call onto the UI thread before any control is
                // touched.
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_MarketDataUpdate(quote)));
                return;
            }

            M4.DataFeed.SnapQuote lastOrderBk = _main.DataApi.GetLatestSnapQuote(quote.Exchange, quote.StrSymbol);
            UpdateSnapQuote(lastOrderBk, quote);

            // Only refreshes averages when a trading symbol is chosen. The symbol is read from Text,
            // which also holds it when it was typed rather than picked.
            if (cboTrdSymbol.Items.Count > 0 && !string.IsNullOrEmpty(cboTrdSymbol.Text))
            {
                UpdateAvgValues(cboTrdSymbol.Text);
            }
        }

        /// <summary>
        /// Turns an order-book update into the per-token PriceUpdate, holding scale, best bid and
        /// ask with sizes, and passes it to UpdateSnapQuote together with the raw depth.
        /// </summary>
        private void CallBackObj_OrderBookSnapUpdate(M4.DataFeed.SnapQuote quote)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => CallBackObj_OrderBookSnapUpdate(quote)));
                return;
            }
            if (_mCtlData == null)
                return;

            // Updates for an exchange or token missing from ContractDictionary are dropped, so
            // only known contracts get an entry in SnapQuoteDictionary.
            if (!_main.ContractDictionary.ContainsKey(quote.StrExchange))
                return;

            if (!_main.ContractDictionary[quote.StrExchange].ContainsKey(quote.StrSymbol))
                return;

            M4.DataFeed.Contract contract = _main.ContractDictionary[quote.StrExchange][quote.StrSymbol];

            String strSymbol = contract.StrTrdSymbol;

            // First update for this token: the scale is fixed here and kept for later updates.
            if (!SnapQuoteDictionary.ContainsKey(quote.StrSymbol))
            {
                DDFDataManager.PriceUpdate data = new DDFDataManager.PriceUpdate()
                {
                    OhlcBarData = new DataManager.BarData()
                    ,
                    Key = quote.StrSymbol
                    ,
                    TradingSymbol = strSymbol
                };
                // TradeDate is set only when the entry is created; later updates change
                // TradeDateTime instead.
                data.OhlcBarData.TradeDate = DateTime.Now;
                data.MarketType = contract.MarketType;
                // The divisor is 10^LPrecision × LMultiplier on both branches. For example,
                // LPrecision 2 and LMultiplier 1 give 100. CDS contracts are shown with four
                // decimals and all other exchanges with two.
                if (String.Compare(quote.StrExchange, "CDS", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    data.Divisor = Convert.ToInt32(Math.Pow(10, contract.LPrecision)) * contract.LMultiplier;
                    data.Precision =4;
                    data.DivFormat = "{0:0.0000}";
                }
                else
                {
                    data.Divisor = Convert.ToInt32(Math.Pow(10, contract.LPrecision)) * contract.LMultiplier;
                    data.Precision = 2; 
                    data.DivFormat = "{0:0.00}";
                }
                SnapQuoteDictionary.Add(quote.StrSymbol, data);
            }
            DDFDataManager.PriceUpdate priceData = SnapQuoteDictionary[quote.StrSymbol];

            priceData.TradingSymbol = strSymbol;
            // Convert.ToDateTime parses the exchange timestamp with the current culture and throws
            // FormatException on text it cannot read.
            priceData.TradeDateTime = Convert.ToDateTime(quote.StrExchTimeStamp);

            // The multiplier is raised to at least 1, so bid and ask are never divided by zero or
            // by a negative value.
            int multiplier = (contract.LMultiplier < 1 ? 1 : contract.LMultiplier);
            // Only the top level [0] is used. A price of zero or below leaves the previous bid in
            // place. Example: 1234.567 rounds to 1234.57 and, with multiplier 10, becomes 123.457.
            if (quote.BestBuyPrice[0] > 0)
            {
                priceData.Bid = (float)Math.Round(quote.BestBuyPrice[0], 2);
                if (multiplier > 0)
                    priceData.Bid = priceData.Bid / multiplier;
            }
            // Sizes are truncated to Int32. A size of zero keeps the previous size, just as the
            // price does.
            if (quote.BestBuySize[0] > 0)
            {
                priceData.BidSize = (Int32)(quote.BestBuySize[0]);
            }

            if (quote.BestSellPrice[0] > 0)
            {
                priceData.Ask = (float)Math.Round(quote.BestSellPrice[0], 2);
                if (multiplier > 0)
                    priceData.Ask = priceData.Ask / multiplier;
            }
            if (quote.BestSellSize[0] > 0)
            {
                priceData.AskSize = (Int32)(quote.BestSellSize[0]);
            }

            // Passes the raw depth for the grids and the scaled PriceUpdate for the quote fields.
            UpdateSnapQuote(quote, priceData);
        }

        /// <summary>
        /// Fills the position dictionary, one entry a product, with the user's positions in the
        /// contract shown (as the positions view last fetched them), then shows their quantity,
        /// averages and MTM; the timer calls it again at each tick.
        /// </summary>
        private void ShowPositions()
        {
            _positionDictionary.Clear();
            // Called before PositionsMap is read; its return value is not used.
            User_Controls.ctlHoldings.GetInstance(_main, _mCtlData);
            // Keys are filtered by the prefix "exchange:token:". The trailing colon keeps token
            // 123 from matching a key for token 1234.
            foreach (var entry in User_Controls.ctlHoldings.PositionsMap.Where(p => p.Key.StartsWith(ContractData.Exchange + ":" + ContractData.Token + ":")))
            {
                var position = entry.Value;
                // The indexer overwrites by product, so when two map entries share a product the
                // later one is kept.
                _positionDictionary[position.Product] = new M4.DataFeed.SnapQuoteAvgPrice
                {
                    TradingSymbol = position.TradingSymbol, ProductCode = position.Product, NetQty = position.BuyQty - position.SellQty,
                    BuyAvgQty = position.BuyQty, SellAvgQty = position.SellQty, BuyAvgPrice = position.BuyAvgPrice, SellAvgPrice = position.SellAvgPrice
                };
            }
            ShowSnapQuotePositionValue();
        }

        /// <summary>
        /// Sums the fill totals of the held positions (amounts in the feed's units) and shows the
        /// net quantity, the average prices and MTM.
        /// </summary>
        public void ShowSnapQuotePositionValue()
        {
            // Multiplier raised to at least 1, as in the order-book handler, so it can scale
            // amounts and divide them back safely.
            int multiplier = (ContractData.LMultiplier < 1 ? 1 : ContractData.LMultiplier);
            string symbol = ContractData.StrTrdSymbol;

            // The last price object's scale fields are set below from LPrecision alone. Precision
            // 4 gives a divisor of 10000 and any other precision gives 100, whatever LMultiplier
            // is.
            DDFDataManager.PriceUpdate priceUpdate = _mCtlData.GetLastPriceAndVolume(ContractData);
            this._totalFillBuyQty = 0;
            this._totalFillSellQty = 0;
            this._totalFillBuyAmt = 0;
            this._totalFillSellAmt = 0;

            if (ContractData.LPrecision == 4)
            {
                priceUpdate.Divisor = 10000;
                priceUpdate.Precision =4;
                priceUpdate.DivFormat = "{0:0.0000}";
            }
            else
            {
                priceUpdate.Divisor = 100;
                priceUpdate.Precision = 2;
                priceUpdate.DivFormat = "{0:0.00}";
            }
            foreach (var position in _positionDictionary.Values)
            {
                _totalFillBuyQty += position.BuyAvgQty;
                _totalFillSellQty += position.SellAvgQty;
                // Example: 10 bought at 100.50 with divisor 100 and multiplier 1 adds 100.50 × 10
                // × 100 = 100500 to the buy amount.
                _totalFillBuyAmt += position.BuyAvgPrice * position.BuyAvgQty * priceUpdate.Divisor * multiplier;
                _totalFillSellAmt += position.SellAvgPrice * position.SellAvgQty * priceUpdate.Divisor * multiplier;
            }

            double ltp;
            double mtm = 0;
            double netQty;

            // The last price comes in feed units. For example, Price 10050 with divisor 100 gives
            // 100.50.
            ltp = Math.Round(priceUpdate.Price / priceUpdate.Divisor, priceUpdate.Precision);

            // MCX net quantity is shown in lots, for example 200 units with lot size 100 gives 2;
            // other exchanges show units.
            netQty = ContractData.Exchange =="MCX" ? (_totalFillBuyQty - _totalFillSellQty) /ContractData.LLotSize : (_totalFillBuyQty - _totalFillSellQty) ;
            // A net quantity of zero is shown in green, like a long position.
            QtyLabel.ForeColor = (netQty) >= 0 ? Color.LimeGreen : Color.Tomato;
            QtyLabel.Text = "Qty:  " + (netQty).ToString(CultureInfo.InvariantCulture);


            // The average reverses the scaling from the loop above, for example 100500 / (100 × 1
            // × 10) = 100.50. With no buys the label is not rewritten and keeps its earlier text.
            if (_totalFillBuyQty > 0)
            {
                AvgBuyPriceLabel.Text = "Avg Buy Price:  " + string.Format(priceUpdate.DivFormat,
                    Math.Round((_totalFillBuyAmt / (priceUpdate.Divisor * multiplier * _totalFillBuyQty)), priceUpdate.Precision));
            }

            if (_totalFillSellQty > 0)
            {
                AvgSellPriceLabel.Text = "Avg Sell Price:  " + string.Format(priceUpdate.DivFormat,
                    Math.Round((_totalFillSellAmt / (priceUpdate.Divisor * multiplier * _totalFillSellQty)), priceUpdate.Precision));
            }

            // MCX MTM adds a LotSizeRatio factor to the open-quantity term. A symbol without an
            // entry in mcxRatios leaves MTM at 0.
            if (ContractData.Exchange.Contains("MCX"))
            {
                if (_mCtlData.mcxRatios.ContainsKey(ContractData.StrSymbolName))
                {
                    mtm = Math.Round((_totalFillSellAmt - _totalFillBuyAmt) / priceUpdate.Divisor, priceUpdate.Precision) + (_totalFillBuyQty - _totalFillSellQty) * ContractData.LMultiplier * ltp * _mCtlData.mcxRatios[ContractData.StrSymbolName].LotSizeRatio;
                }
            }
            else
            {
                // Realised part plus the open quantity valued at the last price. Example: 10
                // bought at 100 and 4 sold at 110, with divisor 100, multiplier 1 and last price
                // 105, gives (44000 − 100000) / 100 = −560, plus 6 × 105 = 630, so MTM is 70.
                mtm = Math.Round((_totalFillSellAmt - _totalFillBuyAmt) / priceUpdate.Divisor, priceUpdate.Precision) + (_totalFillBuyQty - _totalFillSellQty) * ContractData.LMultiplier * ltp;
            }
            // N4 uses the current culture's group separator and four decimals. Zero is shown red
            // because the colour test is strictly greater than zero.
            MtmLabel.Text = "MTM:  " + mtm.ToString("N4");
            MtmLabel.ForeColor = (mtm) > 0 ? Color.LimeGreen : Color.Tomato;
            // The compact labels are updated only while the resize flag is set, and there a zero
            // quantity writes 0 in the price format, such as "0.00", instead of leaving the old
            // text.
            if (Global.SnapQuoteResizeFlag == true)
            {
                MTMlbl.Text = "MTM:  " + mtm.ToString("N4");
                MTMlbl.ForeColor = (mtm) > 0 ? Color.LimeGreen : Color.Tomato;

                Qtylbl.ForeColor = (netQty) >= 0 ? Color.LimeGreen : Color.Tomato;
                Qtylbl.Text = "Qty:  " + (netQty).ToString(CultureInfo.InvariantCulture);


                if (_totalFillBuyQty > 0)
                {
                    AvgBuyPricelbl.Text = "Avg(B)Price:  " + string.Format(priceUpdate.DivFormat,
                        Math.Round((_totalFillBuyAmt / (priceUpdate.Divisor * multiplier * _totalFillBuyQty)), priceUpdate.Precision));

                }
                else if (_totalFillBuyQty.Equals(0))
                {
                    AvgBuyPricelbl.Text = "Avg(B)Price:  " + string.Format(priceUpdate.DivFormat,
                        _totalFillBuyQty);
                }
                if (_totalFillSellQty > 0)
                {
                    AvgSellPricelbl.Text = "Avg(S)Price:  " + string.Format(priceUpdate.DivFormat,
                        Math.Round((_totalFillSellAmt / (_totalFillSellQty * priceUpdate.Divisor * multiplier)), priceUpdate.Precision));
                }
                else if (_totalFillSellQty.Equals(0))
                {
                    AvgSellPricelbl.Text = "Avg(S)Price:  " + string.Format(priceUpdate.DivFormat,
                        _totalFillSellQty);
                }
            }
        }
        /// <summary>
        /// Fills strikes for the key exchange_normOrSpread_instrument_symbol_expiry. The list is
        /// cleared even when the key is absent. Selecting the first strike raises
        /// cboStrike_SelectedIndexChanged, which refills the trading symbols.
        /// </summary>
        private void PopulateStrikePrice()
        {
            // With no symbol, it returns before clearing, so the old strikes stay listed.
            if (cboSymbol.Text == "")
            {
                return;
            }
            cboStrike.Items.Clear();
            if (_main.Strike.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" +
                                         cboSymbol.Text + "_" + cboExpiry.Text))
            {
                cboStrike.Items.AddRange(
                    _main.Strike[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" +
                                 cboSymbol.Text + "_" + cboExpiry.Text].ToArray());
            }
            cboStrike.ResetText();
            if (cboStrike.Items.Count > 0)
            {
                cboStrike.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills expiries for the four-part key without expiry. Selecting the first expiry raises
        /// cboExpiry_SelectedIndexChanged, which loads strikes for options and matches the future's
        /// symbol.
        /// </summary>
        private void PopulateExpiry()
        {
            if (cboSymbol.Text == "")
            {
                return;
            }
            cboExpiry.Items.Clear();
            var key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (_main.Expiry.ContainsKey(key))
            {
                cboExpiry.Items.AddRange(
                    _main.Expiry[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text]
                        .ToArray());
            }
            cboExpiry.ResetText();
            if (cboExpiry.Items.Count > 0)
            {
                cboExpiry.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Resets the instrument and symbol levels for the current exchange and segment. It leaves
        /// only the instrument and symbol combos enabled until an instrument is chosen.
        /// </summary>
        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            cboInstName.Enabled = true;
            cboSymbol.Enabled = true;
            cboType.Enabled = false;
            cboStrike.Enabled = false;
            cboExpiry.Enabled = false;

            cboType.ResetText();
            cboType.SelectedText = "CE";
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();
            if (_main.InstName.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text))
            {
                cboInstName.Items.AddRange(_main.InstName[cboExng.Text + "_" + cboNormOrSpread.Text].ToArray());
            }

            // Cash exchanges NSE and BSE preselect the "EQ" instrument; other exchanges take the
            // first listed instrument.
            if (cboExng.Text == "NSE" || cboExng.Text == "BSE")
            {
                cboInstName.SelectedItem = "EQ";
            }
            else if (cboInstName.Items.Count > 0)
            {
                cboInstName.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the normal/spread list for the current exchange and selects its first entry,
        /// which raises cboNormOrSpread_SelectedIndexChanged.
        /// </summary>
        private void PopulateNormOrSpreadCombobox()
        {
            cboNormOrSpread.Items.Clear();
            if (_main.NormOrSpread.ContainsKey(cboExng.Text))
            {
                cboNormOrSpread.Items.AddRange(_main.NormOrSpread[cboExng.Text].ToArray());
            }
            cboNormOrSpread.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills trading symbols for the four-part key and selects the first. For names starting
        /// with FUT or OPT, it then also fills the expiries.
        /// </summary>
        private void FillTrdSymbolComboBox()
        {

            if (cboSymbol.Text == null || cboSymbol.Text.Trim() == "")
            {
                return;
            }
            cboTrdSymbol.Items.Clear();
            var key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (_main.TrdSymbols.ContainsKey(key))
            {
                cboTrdSymbol.Items.AddRange(
                    _main.TrdSymbols[cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text]
                        .ToArray());
            }

            if (cboTrdSymbol.Items.Count > 0)
            {
                cboTrdSymbol.SelectedIndex = 0;
            }
            if (cboInstName.Text.StartsWith("FUT") ||
                cboInstName.Text.StartsWith("OPT")
                )
            {
                PopulateExpiry();
            }
        }


        /// <summary>
        /// Top of the cascade: clears and disables every lower level, then fills the normal/spread
        /// list. Selecting its first entry raises cboNormOrSpread_SelectedIndexChanged, which fills
        /// the instruments in turn.
        /// </summary>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExng.Text))
                return;

            cboNormOrSpread.Items.Clear();
            ClearAndDisablecbs();
            // The checks come after the lower levels are cleared, so an exchange with no segments
            // leaves the form with every lower combo empty and disabled.
            if (_main == null)
                return;
            if (!_main.NormOrSpread.ContainsKey(cboExng.Text))
                return;
            cboNormOrSpread.Items.AddRange(_main.NormOrSpread[cboExng.Text].ToArray());
            if (cboNormOrSpread.Items.Count > 0)
            {
                cboNormOrSpread.Enabled = true;
                cboNormOrSpread.SelectedIndex = 0;
                cboNormOrSpread.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Loads symbols for the three-part key exchange_normOrSpread_instrument, then enables
        /// expiry, strike and type according to the instrument name.
        /// </summary>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboInstName.Text))
                return;

            cboSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            cboExpiry.Enabled = false;
            cboStrike.Enabled = false;
            cboType.Enabled = false;

            string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text;
            if (_main.Symbols.ContainsKey(key) == true)
            {
                cboSymbol.Items.AddRange(_main.Symbols[key].ToArray());

                if (cboSymbol.Items.Count > 0)
                {
                    cboSymbol.Enabled = true;
                    // Selecting the first symbol raises cboSymbol_SelectedIndexChanged at once, so
                    // trading symbols and expiries are filled before the enable rules below run.
                    cboSymbol.SelectedIndex = 0;
                }
            }

            // Substring tests checked in order, so the first match wins. These rules run after the
            // symbol handler and override the expiry enabling it did. A name that matches none
            // keeps whatever that handler set.
            if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SO"))
            {
                cboStrike.Enabled = true;
                cboType.Enabled = true;
                cboExpiry.Enabled = true;
                // Selecting the first option type raises cboType_SelectedIndexChanged, which looks
                // up trading symbols for the current strike and type.
                cboType.SelectedIndex = 0;
            }
            else if (cboInstName.Text.Contains("FUT") || cboInstName.Text.Contains("IF") || cboInstName.Text.Contains("SF"))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = true;
            }
            else if (cboInstName.Text.Contains("INDICES"))
            {
                cboStrike.Enabled = false;
                cboExpiry.Enabled = false;
                cboType.Enabled = false;
            }
            else if (cboInstName.Text.Contains("UND"))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = false;
            }
        }
        /// <summary>
        /// Uses the four-part key both for trading symbols and for expiries. Expiries are loaded
        /// only when the instrument name contains OPT or FUT.
        /// </summary>
        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboSymbol.Text))
                return;

            cboTrdSymbol.Items.Clear();
            cboExpiry.Items.Clear();
            cboStrike.Items.Clear();
            string key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (_main.TrdSymbols.ContainsKey(key) == true)
            {
                cboTrdSymbol.Items.AddRange(_main.TrdSymbols[key].ToArray());
            }

            if (cboTrdSymbol.Items.Count > 0)
            {
                cboTrdSymbol.Enabled = true;
                cboTrdSymbol.SelectedIndex = 0;
            }

            if (_main.Expiry.ContainsKey(key) == true)
            {
                if (cboInstName.Text.Contains("OPT") || cboInstName.Text.Contains("FUT"))
                {
                    cboExpiry.Items.AddRange(_main.Expiry[key].ToArray());
                    if (cboExpiry.Items.Count > 0)
                    {
                        cboExpiry.Enabled = true;
                        // Selecting the first expiry raises cboExpiry_SelectedIndexChanged, which
                        // loads strikes for options.
                        cboExpiry.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Clears and disables every level below normal/spread. The option type list keeps its
        /// items and is only disabled.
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

        /// <summary>
        /// For options, loads strikes for the five-part key. For futures, builds the expected
        /// trading symbol from the expiry text and selects it when present.
        /// </summary>
        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExpiry.Text))
                return;

            if (cboInstName.Text.Contains("OPT"))
            {

                cboStrike.Items.Clear();
                var key = cboExng.Text + "_" + cboNormOrSpread.Text + "_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text;
                cboStrike.Items.AddRange(_main.Strike[key].ToArray());
                if (cboStrike.Items.Count > 0)
                {
                    cboStrike.Enabled = true;
                    cboStrike.SelectedIndex = 0;
                }
                cboType.SelectedIndex = 0;
                cboType.Enabled = true;
            }
            // Takes the three characters from index 2 and the two from index 5. Expiry text
            // shorter than seven characters makes Substring throw ArgumentOutOfRangeException.
            var cboBoxExpiry = cboExpiry.Text.Substring(2, 3);
            var cboBoxyear = cboExpiry.Text.Substring(5, 2);
            if (cboInstName.Text.Contains("FUT"))
            {
                // The symbol is formed as symbol, then the two-character part, then the
                // three-character part, then "FUT", and is uppercased to match the list's entries.
                var token = (cboSymbol.Text) + cboBoxyear + cboBoxExpiry + "FUT";
                token = token.ToUpper();
                if (cboTrdSymbol.Items.Contains(token))
                {
                    cboTrdSymbol.Text = token;
                }
            }
        }
        /// <summary>
        /// Looks up trading symbols for the full seven-part key, ending in strike and option type.
        /// Any exception is swallowed, which leaves the trading-symbol list as cleared.
        /// </summary>
        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var cboBoxExng = cboExng.Text;
                var cboBoxType = cboNormOrSpread.Text;
                var cboBoxInst = cboInstName.Text;
                var cboBoxSymbol = cboSymbol.Text;
                var cboBoxExpiry = cboExpiry.Text;
                var cboBoxStrike = cboStrike.Text;
                var cboBoxOption = cboType.Text;
                var key = cboBoxExng + "_" + cboBoxType + "_" + cboBoxInst + "_" +
                          cboBoxSymbol + "_" + cboBoxExpiry + "_" + cboBoxStrike +
                          "_" + cboBoxOption;
                cboTrdSymbol.Items.Clear();
                var finalList = _main.TrdSymbols;
                // Scans the keys for one equal to the built key; at most one key matches, so at
                // most one list is added.
                foreach (var listKey in finalList.Keys)
                {
                    if (listKey == key)
                    {
                        cboTrdSymbol.Items.AddRange(finalList[key].ToArray());
                    }
                }
                if (cboTrdSymbol.Items.Count > 0)
                {
                    cboTrdSymbol.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Same seven-part lookup as the strike handler, raised when the option type changes, so
        /// either change refreshes the trading symbols.
        /// </summary>
        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var cboBoxExng = cboExng.Text;
                var cboBoxType = cboNormOrSpread.Text;
                var cboBoxInst = cboInstName.Text;
                var cboBoxSymbol = cboSymbol.Text;
                var cboBoxExpiry = cboExpiry.Text;
                var cboBoxStrike = cboStrike.Text;
                var cboBoxOption = cboType.Text;
                var key = cboBoxExng + "_" + cboBoxType + "_" + cboBoxInst + "_" +
                          cboBoxSymbol + "_" + cboBoxExpiry + "_" + cboBoxStrike +
                          "_" + cboBoxOption;
                cboTrdSymbol.Items.Clear();
                var finalList = _main.TrdSymbols;
                foreach (var listKey in finalList.Keys)
                {
                    if (listKey == key)
                    {
                        cboTrdSymbol.Items.AddRange(finalList[key].ToArray());
                    }
                }
                if (cboTrdSymbol.Items.Count > 0)
                {
                    cboTrdSymbol.SelectedIndex = 0;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the instrument list for exchange_normOrSpread and drops the "INDEX" entry. For
        /// MCX NORMAL, only names starting with FUT or OPT are kept.
        /// </summary>
        private void cboNormOrSpread_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cboExng.Text))
                return;

            ClearAndDisablecbs();
            if (_main.InstName.ContainsKey(cboExng.Text + "_" + cboNormOrSpread.Text))
            {
                foreach (var item in _main.InstName[cboExng.Text + "_" + cboNormOrSpread.Text].ToArray())
                {
                    if (!item.Equals("INDEX"))
                    {
                        if (cboExng.Text.Equals("MCX")
                               && cboNormOrSpread.Text.Equals("NORMAL"))
                        {
                            if (item.StartsWith("FUT")
                                || item.StartsWith("OPT"))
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

                    // On NSE, "EQ" is chosen through Text when it is listed, and otherwise nothing
                    // is selected. Other exchanges select the first instrument, which raises
                    // cboInstName_SelectedIndexChanged.
                    if (cboExng.Text == Exchange.NSE.ToString())
                    {
                        if (cboInstName.Items.Contains("EQ"))
                        {
                            cboInstName.Text = "EQ";
                        }
                    }
                    else
                    {
                        cboInstName.SelectedIndex = 0;
                    }
                }
            }
        }

        #endregion
    }
}
