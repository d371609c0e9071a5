/*
 * Runs a market-watch window: a price grid, an exchange picker and an output pane that shows
 * exchange messages, market status and order updates raised by the broadcaster and order sources.
 * The constructor builds the controls and wires the grid's mouse and drag events. It then either
 * subscribes to the live sources, when the splash screen has not loaded and the main form holds no
 * contracts, or fills the exchange list from the user profile. In both cases it loads mcx lot
 * sizes from a tab-separated file beside the program. ProfileAsync, reached through Initialize,
 * reads each exchange's cached contract file; if any is absent or stale, it backs up the caches
 * and starts a fresh download instead. Key presses are previewed so that a handled key can also
 * drop its queued character messages.
 */
using M4.DataFeed;
using M4.Properties;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace M4
{
    public partial class DDFDataManager : DataManager
    {
        /// <summary>
        /// Captured once, while the fields initialize and before the constructor body runs, from
        /// frmMain.GInstance; a later change to that instance is not seen through this field.
        /// </summary>
        public frmMain m_frmMain = frmMain.GInstance;

        public readonly List<string> m_symbols = new List<string>();

        private List<string> chartIndices_symbols = new List<string>();
        public bool _contractDownloaded;
        public int chartInitiated = -1;
        public int chartCount = -1;
        public int m_AlertIntances = 0;
        private int _exchangesDownloadedComplete = 0;
        public int DefaultworkIndex = 0;
        public bool PoppedOut = false;
        public frmPopoutChart PopoutForm;
        public bool isdefaultmw = false;
        /// <summary>
        /// DateTime.MaxValue stands for a timestamp that has not been set yet, so any real server
        /// time compares as earlier.
        /// </summary>
        private DateTime m_serverTimeStamp = DateTime.MaxValue;
        public readonly Dictionary<string, List<BarData>> _ohlcBarData = new Dictionary<string, List<BarData>>();
        public readonly Dictionary<string, List<BarData>> _tempOHLCBarData = new Dictionary<string, List<BarData>>();
        public readonly Dictionary<string, List<BarData>> _multiTimeFrameOHLCBarData = new Dictionary<string, List<BarData>>();
        /// <summary>
        /// Filled by PopulateMcxLots, keyed by the trimmed, upper-cased first column of each line
        /// of mcxLots.txt.
        /// </summary>
        public Dictionary<string, McxLot> mcxRatios = new Dictionary<string, McxLot>();

        public List<string> Wrkspaceloadsymbolslist = new List<string>();

        frmColor m_Color;

        ctlChart m_ctlChart;
        
        public string displaystatus = "";

        private bool _receivedData = false;

        static bool init;

        private readonly CultureInfo usCulture = new CultureInfo("en-US");
        private int m_RowIndex = -1;
        ObbetroCallBack rayCall = ObbetroCallBack.Instance();

        protected ddfplus.Client m_ddfClient;

        /// <summary>
        /// Created during field initialization from Global.data_server and Global.feed_server, so
        /// both must be set before this window is built. RegisterEvents and DeregisterEventsCall
        /// reach the broadcaster through this object.
        /// </summary>
        Obbetro.ObbetroApi api = Obbetro.ObbetroApi.Instance(
            Global.data_server,
            Global.feed_server
        );

        bool _mouseMovement;
        Rectangle _dragBoxFromMouseDown;
        int _rowIndexFromMouseDown;
        int _rowIndexOfItemUnderMouseToDrop;

        public readonly List<string> _addedContractsToDataGrid = new List<string>();

        private Dictionary<string, double> IndexMovingAvg = new Dictionary<string, double>();
        private Dictionary<string, int> QtyMovingAvg = new Dictionary<string, int>();

        private bool SIMULATION = false;

        private List<SimulatedSymbol> _simulatedSymbols = new List<SimulatedSymbol>();

        /// <summary>
        /// The predictive-price window runs from 15:00 to 15:31 as a time of day.
        /// </summary>
        readonly TimeSpan _predictivePriceStartTime = new TimeSpan(15, 00, 0);
        readonly TimeSpan _predictivePriceEndTime = new TimeSpan(15, 31, 0);

        /// <summary>
        /// Session bounds as times of day: NSE runs 9:15 to 15:31 and mcx runs 10:00 to 23:30. The
        /// public startTime and endTime below are separate and end at 15:30.
        /// </summary>
        private readonly TimeSpan _startTimeNse = new TimeSpan(9, 15, 0);
        private readonly TimeSpan _endTimeNse = new TimeSpan(15, 31, 0);

        private readonly TimeSpan _startTimeMcx = new TimeSpan(10, 0, 0);
        private readonly TimeSpan _endTimeMcx = new TimeSpan(23, 30, 0);

        public TimeSpan startTime = new TimeSpan(9, 15, 0);
        public TimeSpan endTime = new TimeSpan(15, 30, 0);

        readonly Dictionary<string, Dictionary<string, M4.DataFeed.Contract>> _contractTobeUpdated =
            new Dictionary<string, Dictionary<string, M4.DataFeed.Contract>>();

        Dictionary<string, Obbetro.MarketTicker> WebsocketMap = new Dictionary<string, Obbetro.MarketTicker>();
        public short ContractReadCount;

        private bool _connected = true;

        /// <summary>
        /// Holds the last exchange message shown; the exchange-message handler suppresses any
        /// message contained in it. It starts as a placeholder, so the first real message is shown
        /// unless it is a substring of that text.
        /// </summary>
        private string lastExchangeMessage = "exchangemessage";

        private bool _samekey = false;
        private Dictionary<string, int> _oldkey = new Dictionary<string, int>();

        /// <summary>
        /// Created in the constructor by AsyncHelper.CreateOperation; being readonly, it cannot be
        /// replaced afterwards.
        /// </summary>
        private readonly AsyncOperation _asyncOp;

        private bool m_Disposed = false;

        private System.ComponentModel.IContainer components;
        internal Nevron.UI.WinForm.Controls.NDockingToolbar m_MenuToolbar;
        internal Nevron.UI.WinForm.Controls.NCommand cmdSave;
        internal Nevron.UI.WinForm.Controls.NCommand cmdOpen;
        internal Nevron.UI.WinForm.Controls.NCommand cmdChart;
        internal System.Windows.Forms.ImageList m_ImgList;
        internal OutputWindow OutputWindow1;
        internal System.Windows.Forms.SplitContainer SplitContainer1;
        internal System.Windows.Forms.Timer Timer1;
        public System.Windows.Forms.ToolTip ToolTip1;
        internal System.Windows.Forms.Timer tmrUpdate;
        internal Nevron.UI.WinForm.Controls.NDataGridView dgvPrices;
        public Panel symPanel;
        public ComboBox cboExng;
        private Nevron.UI.WinForm.Controls.NToolbar m_MenuToolbar1;
        private Nevron.UI.WinForm.Controls.NCommand cmdAdd;
        private ComboBox cboInstName;
        private ComboBox cboSymbol;
        private ComboBox cboNormOrSpread;
        private ComboBox cboType;
        private ComboBox cboStrike;
        private ComboBox cboExpiry;
        private ComboBox cboTrdSymbol;
        private Nevron.UI.WinForm.Controls.NContextMenu m_ContextMenuStrip;
        private Nevron.UI.WinForm.Controls.NCommand ctmBuy;
        private Nevron.UI.WinForm.Controls.NCommand ctmSell;
        private Nevron.UI.WinForm.Controls.NCommand ctmOrderBook;
        private Nevron.UI.WinForm.Controls.NCommand ctmTradeBook;
        private Nevron.UI.WinForm.Controls.NCommand ctmCoverOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmCoverOrderBuy;
        private Nevron.UI.WinForm.Controls.NCommand ctmCoverOrderSell;
        internal Nevron.UI.WinForm.Controls.NCommand ctmBracketOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmBracketOrderBuy;
        private Nevron.UI.WinForm.Controls.NCommand ctmBracketOrderSell;
        private Nevron.UI.WinForm.Controls.NCommand ctmSpreadOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmSpread2LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmBuy2LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmSell2LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmSpread3LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmBuy3LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmSell3LegOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmAfterMarketOrder;
        private Nevron.UI.WinForm.Controls.NCommand ctmAfterMarketOrderBuy;
        private Nevron.UI.WinForm.Controls.NCommand ctmAfterMarketOrderSell;
        private Nevron.UI.WinForm.Controls.NCommand ctmSnapQuote;
        private Nevron.UI.WinForm.Controls.NCommand ctmPosition;
        private Nevron.UI.WinForm.Controls.NCommand ctmRemove;
        private Nevron.UI.WinForm.Controls.NCommand ctmCharts;
        private Nevron.UI.WinForm.Controls.NCommand ctmDemat;
        private Nevron.UI.WinForm.Controls.NCommand ctmAccounts;
        private Nevron.UI.WinForm.Controls.NCommand ctmScripProperty;
        internal System.Windows.Forms.ImageList velviviaThemeImageList;
        internal System.Windows.Forms.ImageList defaultImageList;
        internal System.Windows.Forms.ImageList silverImageList;
        internal System.Windows.Forms.ImageList blueImageList;
        private System.Windows.Forms.DataGridViewTextBoxColumn TradingSymbol;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChangePercentage;
        private DataGridViewTickChartColumn Chart;
        private DataGridViewTextBoxColorColumn Last;
        private System.Windows.Forms.DataGridViewTextBoxColumn BidSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn Bid;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ask;
        private System.Windows.Forms.DataGridViewTextBoxColumn AskSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn LTQ;
        private System.Windows.Forms.DataGridViewTextBoxColumn Open;
        private System.Windows.Forms.DataGridViewTextBoxColumn High;
        private System.Windows.Forms.DataGridViewTextBoxColumn Low;
        private System.Windows.Forms.DataGridViewTextBoxColumn PrevClose;
        private System.Windows.Forms.DataGridViewTextBoxColumn Volume;
        private System.Windows.Forms.DataGridViewTextBoxColumn OpenInterest;
        private System.Windows.Forms.DataGridViewTextBoxColumn Symbol;
        private System.Windows.Forms.DataGridViewTextBoxColumn SeriesExpiry;
        private System.Windows.Forms.DataGridViewTextBoxColumn StrikePrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn AverageTradePrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalBidQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn TotalAskQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExpiryDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn InstrumentName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Exchange;
        private System.Windows.Forms.DataGridViewTextBoxColumn UpperCktPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn LowerCktPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn Token;
        private System.Windows.Forms.DataGridViewTextBoxColumn Market;
        private System.Windows.Forms.DataGridViewTextBoxColumn OptionType;
        private System.Windows.Forms.DataGridViewTextBoxColumn LotQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastTradeDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastTradeTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn lastUpdateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn movingAvgPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn netChange;
        private NCommand ctmLinktoexcel;
        private NCommand btnSearch;
        public NCommand ctmBasicAlert;

        #region Window Event Handlers

        /// <summary>
        /// InitializeComponent must run first, because the code below attaches handlers to
        /// dgvPrices and adds items to cboExng.
        /// </summary>
        public DDFDataManager()
        {
          
            InitializeComponent();

            _asyncOp = AsyncHelper.CreateOperation();

            this.DoubleBuffered = true;

            dgvPrices.MouseUp += new MouseEventHandler(dgvPrices_MouseUp);
            dgvPrices.MouseMove += new MouseEventHandler(dgvPrices_MouseMove);
            dgvPrices.MouseDown += new MouseEventHandler(dgvPrices_MouseDown);

            dgvPrices.DragDrop += new DragEventHandler(dgvPrices_DragDrop);
            dgvPrices.DragOver += new DragEventHandler(dgvPrices_DragOver);
            // This is a method call on the grid, distinct from the form's DoubleBuffered property
            // set above; it turns on buffered painting for the grid itself.
            dgvPrices.DoubleBuffered(true);

            // Text columns keep the default header alignment; every other header, such as Bid or
            // Volume, is right-aligned. Matching is on the trimmed header text, so renaming a
            // header changes its alignment.
            foreach (DataGridViewColumn c in dgvPrices.Columns)
            {
                if (c.HeaderText.Trim() != "Time" && c.HeaderText.Trim() != "Trading symbol" && c.HeaderText.Trim() != "Symbol" && c.HeaderText.Trim() != "Series/Expiry" && c.HeaderText.Trim() != "Expiry date" && c.HeaderText.Trim() != "Exchange" && c.HeaderText.Trim() != "Instrument name" && c.HeaderText.Trim() != "ISIN code" && c.HeaderText.Trim() != "Market type" && c.HeaderText.Trim() != "Option type" && c.HeaderText.Trim() != "Chart")
                {
                    c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }
            #region mcx
            // Live subscriptions are made only in this first branch. Otherwise the exchanges from
            // the user profile are put in the picker, skipping any that are already listed.
            if (!m_frmMain.SplashscreenLoad && m_frmMain.ContractDictionary.Count == 0)
            {
                // the handle first, so that the broker's updates are handed to the UI thread
                CreateHandle();
                RegisterEvents();
            }
            else
            {
                foreach (string exchange in UserProfile.Exchanges)
                {
                    if (!this.cboExng.Items.Contains(exchange))
                    {
                        this.cboExng.Items.Add(exchange);
                    }
                }
            }

            #endregion
            // Runs in both branches, so lot data is loaded even when the subscriptions were
            // skipped.
            PopulateMcxLots();
         
        }
        /// <summary>
        /// Attaches three handlers. Calling it twice would attach each handler twice and show every
        /// message twice, because C# events keep duplicate subscriptions.
        /// </summary>
        private void RegisterEvents()
        {
            api.Broadcaster.MarketDataSource.ExchangeMessageUpdateEvent += MarketDataSource_ExchangeMessageUpdateEvent;
            api.Broadcaster.MarketDataSource.MarketStatusUpdateEvent += MarketDataSource_MarketStatusUpdateEvent;
            m_frmMain._octopusInstance.MarketDataSource.OrderUpdateEvent += MarketDataSource_OrderUpdateEvent;
        }

        /// <summary>
        /// Detaches six handlers: the three attached in RegisterEvents, plus the contract
        /// start/end, remove-scrip and new-scrip handlers. Removing a handler that is not attached
        /// leaves a standard event unchanged.
        /// </summary>
        private void DeregisterEventsCall()
        {
            api.Broadcaster.MarketDataSource.ContractStartEndEvent -= MarketDataSource_ContractStartEndEvent;
            api.Broadcaster.MarketDataSource.ContractRemoveScripEvent -= MarketDataSource_ContractRemoveScripEvent;
            api.Broadcaster.MarketDataSource.ContractNewScripEvent -= MarketDataSource_ContractNewScripEvent;
            api.Broadcaster.MarketDataSource.ExchangeMessageUpdateEvent -= MarketDataSource_ExchangeMessageUpdateEvent;
            api.Broadcaster.MarketDataSource.MarketStatusUpdateEvent -= MarketDataSource_MarketStatusUpdateEvent;
            m_frmMain._octopusInstance.MarketDataSource.OrderUpdateEvent -= MarketDataSource_OrderUpdateEvent;
        }
        /// <summary>
        /// Shows one info line built as Exchange, a colon, MarketType, a space, then Status.
        /// </summary>
        private void MarketDataSource_MarketStatusUpdateEvent(Obbetro.MarketStatus status)
        {
            OutputWindow1.DisplayExchangeMessage((status.Exchange + ":" + status.MarketType + " " + status.Status), OutputWindow.OutputIcon.Info);
        }

        private void MarketDataSource_ExchangeMessageUpdateEvent(Obbetro.ExchangeMessage data)
        {
            Console.WriteLine(data.Exchange + ": : " + data.Message);
            // ExchangeTimeStamp counts seconds from a base of 1970-01-01 shifted by five and a
            // half hours. For example, 3600 gives 1970-01-01 06:30:00.
            DateTime time = new DateTime(1970, 1, 1, 5, 30, 0).AddSeconds(data.ExchangeTimeStamp);
            // Skipped when the text is part of the last shown message, so a repeated message is
            // shown once. An empty message is never shown, because every string contains the empty
            // string.
            if (!lastExchangeMessage.Contains(data.Message))
            {
                lastExchangeMessage = data.Message;
                OutputWindow1.DisplayExchangeMessage(data.Exchange + ": " + time + ": " + lastExchangeMessage, OutputWindow.OutputIcon.Info);
            }
        }

        private void MarketDataSource_OrderUpdateEvent(Obbetro.OrderUpdate orderDetailObj)
        {
            // When this is raised off the UI thread, the call is queued on the UI thread with
            // BeginInvoke and then returns. The body below therefore runs only on the UI thread,
            // and the raising thread is not blocked.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)(() => {
                    MarketDataSource_OrderUpdateEvent(orderDetailObj);
                }));
                return;
            }
            Obbetro.OrderUpdate o = orderDetailObj;
            var orderStatus = o.OrderStatus;

            // Decimal places are 2, or 4 for CDS. The format {0:0.00} turns 1234.5 into 1234.50,
            // and {0:0.0000} turns 74.12 into 74.1200.
            var digit = 2;
            if (o.Exchange == "CDS") { digit = 4; }
            var price = "";
            var AvgTradePrice = "";
            var orderType = o.OrderType;

            // Chooses the price shown in the message: limit orders show their price, market orders
            // their average trade price, SL the trigger price, and SLM both the trigger and limit
            // prices. Any other order type leaves both strings empty.
            switch (orderType)
            {
                case "LIMIT":
                    price = String.Format("{0:0." + new String('0', digit) + "}", o.Price);
                    AvgTradePrice = String.Format("{0:0." + new String('0', digit) + "}", o.AverageTradePrice);
                    break;
                case "MARKET":
                    price = String.Format("{0:0." + new String('0', digit) + "}", o.AverageTradePrice);
                    AvgTradePrice = String.Format("{0:0." + new String('0', digit) + "}", o.AverageTradePrice);
                    break;
                case "SL":
                    price = " Trigger Price: " + String.Format("{0:0." + new String('0', digit) + "}", o.TriggerPrice);
                    AvgTradePrice = String.Format("{0:0." + new String('0', digit) + "}", o.AverageTradePrice);
                    break;
                case "SLM":
                    price = " Trigger Price: " + String.Format("{0:0." + new String('0', digit) + "}", o.TriggerPrice) + " Limit Price: " + String.Format("{0:0." + new String('0', digit) + "}", o.Price);
                    AvgTradePrice = String.Format("{0:0." + new String('0', digit) + "}", o.AverageTradePrice);
                    break;
            }
            // Statuses are matched against enum member names as text, so the feed's status string
            // must equal a name exactly, including case.
            if (orderStatus == Order.StatusNew.CONFIRMED.ToString() || orderStatus == Order.StatusNew.MODCONFIRMED.ToString())
            {
                // The total is rebuilt as remaining plus filled; for example, 30 open and 20
                // filled gives TotalQty 50. The completed branch below uses o.Quantity instead.
                int qty = o.RemainingQuantity + o.FilledQuantity;
                var message = o.Exchange.ToUpper() + " | " + o.OrderSide.ToString() + " | " + o.Product.ToString() + " | " + o.OrderType.ToString() + " | " + o.TradingSymbol + " | DisQty: " + o.DisclosedQuantity + " | TotalQty: " + qty + " | OpenQty: " + o.RemainingQuantity + " | FilledQty: " + o.FilledQuantity + " at ( " + price + " ) for ClientId " + o.ClientId + " | " + o.OrderStatus.ToString() + " | " + o.RejectionReason.ToString();
                // Buys are shown in blue and every other side in firebrick, both in the output
                // pane and in the main form's status.
                if (o.OrderSide == "BUY") { OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), Color.Blue); this.m_frmMain.ShowStatus(message, Color.Blue); }
                else { OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), Color.Firebrick); this.m_frmMain.ShowStatus(message, Color.Firebrick); }
            }
            else if (orderStatus == Order.StatusNew.COMPLETE.ToString() || orderStatus == Order.StatusNew.COMPLETED.ToString() || orderStatus == Order.StatusNew.PARTIALTRADE.ToString() || orderStatus == Order.StatusNew.PARTIAL_TRADE.ToString())
            {
                // Fills show the average trade price rather than the order price.
                var message = o.Exchange.ToUpper() + " | " + o.OrderSide.ToString() + " | " + o.Product.ToString() + " | " + o.OrderType.ToString() + " | " + o.TradingSymbol + " | DisQty: " + o.DisclosedQuantity + " | TotalQty: " + o.Quantity + " | OpenQty: " + o.RemainingQuantity + " | FilledQty: " + o.FilledQuantity + " at ( " + AvgTradePrice + " ) for ClientId " + o.ClientId + " | " + o.OrderStatus.ToString() + " | " + o.RejectionReason.ToString();
                // Only BUY and SELL are shown here; any other side value produces no output.
                if (o.OrderSide == "BUY") { OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), Color.Blue); this.m_frmMain.ShowStatus(message, Color.Blue); }
                else if (o.OrderSide == "SELL") { OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), Color.Firebrick); this.m_frmMain.ShowStatus(message, Color.Firebrick); }
            }
            else if (orderStatus == Order.StatusNew.REJECTED.ToString() || orderStatus == Order.StatusNew.REJECTEDBYOMS.ToString() || orderStatus == Order.StatusNew.REJECTEDBYRMS.ToString())
            {
                // Rejections are shown in the plain text colour whatever the side.
                int qty = o.RemainingQuantity + o.FilledQuantity;
                var message = o.Exchange.ToUpper() + " | " + o.OrderSide.ToString() + " | " + o.Product.ToString() + " | " + o.OrderType.ToString() + " | " + o.TradingSymbol + " | DisQty: " + o.DisclosedQuantity + " | TotalQty: " + qty + " | OpenQty: " + o.RemainingQuantity + " | FilledQty: " + o.FilledQuantity + " at ( " + price + " ) for ClientId " + o.ClientId + " | " + o.OrderStatus.ToString() + " | " + o.RejectionReason.ToString();
                OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), SystemColors.ControlText); this.m_frmMain.ShowStatus(message, SystemColors.ControlText);
            }
            else if (orderStatus == Order.StatusNew.CANCEL_CONFIRMED.ToString() || orderStatus == Order.StatusNew.CANCONFIRMED.ToString())
            {
                // A cancel with zero open, filled and disclosed quantity is dropped without any
                // output.
                if (o.RemainingQuantity == 0 && o.FilledQuantity == 0 && o.DisclosedQuantity == 0) { return; }
                int qty = o.RemainingQuantity + o.FilledQuantity;
                var message = o.Exchange.ToUpper() + " | " + o.OrderSide.ToString() + " | " + o.Product.ToString() + " | " + o.OrderType.ToString() + " | " + o.TradingSymbol + " | DisQty: " + o.DisclosedQuantity + " | TotalQty: " + qty + " | OpenQty: " + o.RemainingQuantity + " | FilledQty: " + o.FilledQuantity + " at ( " + price + " ) for ClientId " + o.ClientId + " | " + o.OrderStatus.ToString() + " | " + o.RejectionReason.ToString();
                OutputWindow1.DisplayOrdStsMessage(message, OutputWindow.OutputIcon.CheckMark, String.Empty, DateTime.Now.ToString(), SystemColors.ControlText); this.m_frmMain.ShowStatus(message, SystemColors.ControlText);
            }
        }
        /// <summary>
        /// Only awaits ProfileAsync, so any exception from it is carried in the returned task until
        /// that task is awaited or observed.
        /// </summary>
        async Task Initialize()
        {

            await ProfileAsync();

        }
   
        /// <summary>
        /// The body contains no await, so it runs to completion on the caller's thread and returns
        /// an already completed task.
        /// </summary>
        async Task ProfileAsync()
        {
        bool allfound = false;
            // Stops at the first exchange whose cache is absent, stale or unreadable. Exchanges
            // after it are not read, and the download path below covers all of them.
            foreach (var exchange in UserProfile.Exchanges)
            {
                allfound = false;
                string filename = exchange + "_contract.bin";
                FileInfo info = new FileInfo(filename);

                DateTime oldw = info.LastWriteTime;
                DateTime neww = info.CreationTime;
                info.Refresh();
                // Stale means last written on a date other than Global.LatestCurrentTime's date,
                // and counts only when Global.DownloadContract is set. When that flag is cleared,
                // an old file is still read.
                if (info.Exists == false || ((oldw.Date != Global.LatestCurrentTime.Date) && Global.DownloadContract))
                {
                    allfound = false;
                    break;
                }
                else
                {
                    OutputWindow1.DisplayOrdersAndAlerts("Reading contracts for exchange " + exchange, OutputWindow.OutputIcon.Info);
                    allfound = ReadSavedContractAndUpdateUi(filename, exchange, true);
                    if (!allfound)
                        break;
                    PopulateDictionariesForExchange(exchange);
                    // The cache holds Contracts only; the NewContracts (scrip properties, order
                    // book) come from the contract master's csv kept beside the program.
                    processContract(exchange);
                }
            }

            // True only if the loop read every exchange. With no exchanges in the profile it stays
            // false, and a download starts.
            if (allfound)
            {
                foreach (var exchange in UserProfile.Exchanges)
                {
                    if (!this.cboExng.Items.Contains(exchange))
                    {
                        this.cboExng.Items.Add(exchange);
                    }
                    // Adds each exchange to the picker and to SubscribedExchangeList, skipping any
                    // already present, before PerformTasksOnLoadComplete runs.
                    if (!SubscribedExchangeList.Contains(exchange)) SubscribedExchangeList.Add(exchange);
                }
                this.PerformTasksOnLoadComplete();
            }
            else
            {
                // Every existing cache file is renamed to .bk before the download, including the
                // ones that loaded correctly. An older .bk file with that name is replaced.
                foreach (string exchange in UserProfile.Exchanges)
                {
                    if (File.Exists(exchange + "_contract.bin"))
                    {
                        // File.Delete does nothing when no .bk file exists, while File.Move fails
                        // if the target is still there, so the delete must come first.
                        File.Delete(exchange + "_contract.bin.bk");
                        File.Move(exchange + "_contract.bin", exchange + "_contract.bin.bk");
                    }
                }
                this.DownloadContracts();
                foreach (string str in UserProfile.Exchanges)
                {
                    DownloadingContractExchangeWise(str);
                }
                ContractToBeDownloadedDecider();
            }
        }

        /// <summary>
        /// Reads mcxLots.txt from the program folder as tab-separated lines of key, trading unit
        /// and lot size. A file that is absent or cannot be opened leaves mcxRatios empty, with no
        /// error raised.
        /// </summary>
        void PopulateMcxLots()
        {
            System.IO.StreamReader file = null;
            try
            {
                file = new System.IO.StreamReader(Application.StartupPath + "\\mcxLots.txt", Encoding.GetEncoding("iso-8859-1"));
            }
            catch (Exception)
            {
            }
            if (file == null) {
                return;
            }


            string line;
            while ((line = file.ReadLine()) != null)
            {
                // Blank lines are skipped here; a line holding only whitespace passes this test
                // but fails the trimmed check below.
                if (line != "")
                {
                    string[] values = line.Split('\t');
                    // The duplicate check uses the trimmed, upper-cased key under which entries
                    // are stored, so a later line that differs only in case is skipped.
                    if(!mcxRatios.ContainsKey(values[0].Trim().ToUpper())){
                        if (values[0] != null && values[0].Trim() != "")
                        {
                            string key = values[0].Trim().ToUpper();
                            mcxRatios.Add(key, new McxLot());
                            mcxRatios[key].TradingUnit = Convert.ToInt32(values[1].Trim());
                            mcxRatios[key].LotSize = Convert.ToInt32(values[2].Trim());
                            // The ratio is lot size divided by trading unit, computed in double;
                            // for example, a trading unit of 100 and a lot size of 10 give 0.1. A
                            // zero trading unit yields infinity, or NaN if the lot size is also
                            // zero, rather than an exception.
                            mcxRatios[key].LotSizeRatio = (double)mcxRatios[key].LotSize / (double)mcxRatios[key].TradingUnit;
                        }
                    } 
                }
            }
        }

        #endregion Window Event Handlers

        #region Keypad Handling
        /// <summary>
        /// Previews keys before the focused control sees them. Character messages go straight to
        /// the base. For key messages, the virtual key in WParam is combined with the current
        /// modifiers, so F5 pressed with Ctrl becomes Keys.F5 | Keys.Control.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            KeyEventArgs e = null;

            if (m.Msg != WM_CHAR && m.Msg != WM_SYSCHAR && m.Msg != WM_IME_CHAR)
            {
                e = new KeyEventArgs((Keys)(int)m.WParam | ModifierKeys);

                // Only key-down messages reach TrappedKeyDown. Key-up messages build the args,
                // stay unhandled and fall through to the base.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                {
                    TrappedKeyDown(e);
                }
                // When the key press is suppressed, the character messages it has already queued
                // are removed, so no text reaches the focused control.
                if (e.SuppressKeyPress)
                {
                    RemovePendingMessages(WM_CHAR, WM_CHAR);
                    RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                    RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                }
                // Returning true marks the message as processed, so neither the base preview nor
                // the control receives it.
                if (e.Handled)
                {
                    return e.Handled;
                }
            }

            return base.ProcessKeyPreview(ref m);
        }
        /// <summary>
        /// Drains every queued message for this window whose id lies between msgMin and msgMax. The
        /// IsDisposed check comes first because reading Handle on a disposed control throws.
        /// </summary>
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            if (IsDisposed)
                return;

            MSG msg = new MSG();
            IntPtr hWnd = Handle;

            try
            {
                // The last argument, 1, makes PeekMessage remove each message it finds. The loop
                // repeats until none remain, and its body is empty.
                while (PeekMessage(ref msg, new HandleRef(this, hWnd), msgMin, msgMax, 1))
                    ;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // No user32 here (Mono): the queued characters are left in the queue.
            }
        }
        #endregion

        /// <summary>
        /// Win32 PeekMessage fills msg with the first queued message for hwnd in the given range
        /// and returns true, removing that message when remove is nonzero.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool PeekMessage([In, Out] ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        /// <summary>
        /// Win32 ToUnicode translates a virtual key and scan code, using a 256-byte keyboard state,
        /// into characters written to receivingBuffer. It returns the number of characters written,
        /// or a negative value for a dead key.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern int ToUnicode(
            uint virtualKeyCode,
            uint scanCode,
            byte[] keyboardState,
            StringBuilder receivingBuffer,
            int bufferSize,
            uint flags);
    }
}
