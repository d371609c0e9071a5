/*
 * Holds the state of the application's main window, frmMain, a Nevron NForm. It has static hooks
 * shared by every instance, and docked trading panels, two DataFeed objects and an ObbetroApi that
 * are all built when the form is constructed. It also has many lookup tables, mostly nested
 * dictionaries keyed by strings or by Exchange, that index contracts, option and future chains,
 * and DDFDataManager objects. Collections start empty, while most single references start null
 * until other form code fills them. A null-safe helper raises the PiBridge status event, and idle
 * time is measured by subtracting the Windows tick of the last user input from the current tick
 * count.
 */
using M4.DataFeed;
using M4.Forms;
using M4.User_Controls;

using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;


using Obbetro;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace M4
{
    public partial class frmMain : NForm
    {
        /// <summary>
        /// Static, so one reference is shared across the whole process no matter how many frmMain
        /// objects exist; it has no initializer and stays null until assigned.
        /// </summary>
        public static frmMain GInstance;
        /// <summary>
        /// Static and shared by all instances; null until assigned.
        /// </summary>
        public static string LicenseKey;

        #region ColorScheme
        /// <summary>
        /// Static palette shared by all instances; null until assigned.
        /// </summary>
        public static NPalette NevronPalette;

        /// <summary>
        /// The scheme starts as Light on every new form.
        /// </summary>
        public ColorScheme curColorScheme = ColorScheme.Light; // Set initial color scheme

        /// <summary>
        /// Starts false; protected internal, so code anywhere in this assembly and in derived forms
        /// can set it.
        /// </summary>
        protected internal bool exityesOrNo = false;
        #endregion

        public string m_Style;
        /// <summary>
        /// No initializer, so the map from string keys to ExpertAdvisor objects must be created
        /// before anything is added to it.
        /// </summary>
        public Dictionary<string, ExpertAdvisor> m_ExpertAdvisors;
        private M4.Forms.frmSettings m_frmSettings;
        public ctlChart m_ActiveChart;
        public DDFDataManager m_ActiveCtlData;
        private frmColor m_Color;
        public bool LoadComplete;

        /// <summary>
        /// Created with the form, so each frmMain owns its own document manager. The active
        /// document name starts as an empty string rather than null.
        /// </summary>
        internal NDocumentManager m_DocMan = new NDocumentManager();
        internal string m_ActiveDocumentName = "";
        public NUIDocument m_ActiveDocument;

        #region CommandLine
        /// <summary>
        /// Readonly, so it can only be assigned here or in a frmMain constructor and cannot change
        /// after construction.
        /// </summary>
        private readonly string m_CmdArg;
        #endregion

        /// <summary>
        /// Defaults to false until the form records that it has closed.
        /// </summary>
        private bool m_Closed;
        /// <summary>
        /// The active market watch; the default one is created in frmMain_Load.
        /// </summary>
        internal DDFDataManager m_ctlData;
        /// <summary>
        /// Null until a docking state object is assigned.
        /// </summary>
        private NDockingFrameworkState _dockingFrameworkState;

        #region Form Controls

        /// <summary>
        /// Field initializers like these run before any constructor body, so each frmMain creates
        /// its own order book, news reader and genetic programming control as soon as it is
        /// instantiated.
        /// </summary>
        private M4.User_Controls.OrderBook _orderBook = new M4.User_Controls.OrderBook();
        private NewsReader _newsReader = new NewsReader();
        private ctlGeneticProgramming _geneticAlgorithm = new ctlGeneticProgramming();
        #endregion

        #region Trade
        /// <summary>
        /// Trading panels, each created once per form at construction; their references can still
        /// be swapped later because none is readonly.
        /// </summary>
        private M4.User_Controls.ctlHoldings ctlHoldings = new M4.User_Controls.ctlHoldings();
        private M4.User_Controls.TradeBook m_ctlTradeBook = new M4.User_Controls.TradeBook();
        private M4.User_Controls.CashPosition ctlAccounts = new M4.User_Controls.CashPosition();
        private M4.User_Controls.ctlDematHoldings t1Holdings = new M4.User_Controls.ctlDematHoldings();
        private M4.User_Controls.ctlScreeners ctlScreeners = new M4.User_Controls.ctlScreeners();
        /// <summary>
        /// This public instance and the private _alertsmanager further down are two separate
        /// ctlAlertManager objects.
        /// </summary>
        public M4.User_Controls.ctlAlertManager ctlAlertManager = new M4.User_Controls.ctlAlertManager();
        #endregion

        #region Variables

        /// <summary>
        /// Static and initialized once with the type, so every frmMain shares this single dialog
        /// and whatever folder or filter was last set on it.
        /// </summary>
        public static OpenFileDialog flOpenDialogWorkspace = new OpenFileDialog(); // For Load Workspace
        #endregion

        private NPopupNotify m_popup;
        private AsyncOperation _asyncOperation;
        public string _timeDisplayed;
        private string _dateDisplayed;
        public M4.Forms.AppSettings UserApplicationSettings;
        public bool tweetTrades;
        /// <summary>
        /// Column-visibility arrays for several grids; none has an initializer, so each is null
        /// until assigned.
        /// </summary>
        public string[] AdminPosColumnVisible;
        public string[] TradeBookColumnVisible;
        public string[] OrderBookPendingVisible;
        public string[] OrderBookCompletedVisible;
        public string[] CashPositionColumnVisible;
        public string[] StockHoldingColumnVisible;
        /// <summary>
        /// Readonly, so it can only be set at declaration or in a constructor.
        /// </summary>
        private readonly string _ipoLink;
        public PiBridgeAccessType AccessType;
        public int Count;

        #region Trade
        public string Status;
        #endregion

        #region Log Out
        /// <summary>
        /// Null until a re-login form is assigned.
        /// </summary>
        public M4.Forms.frmUserInactiveReLogin reLogin;
        public bool SplashscreenLoad;
        #endregion

        private M4.User_Controls.ctlAlertsLog _alertsLog = new M4.User_Controls.ctlAlertsLog();
        /// <summary>
        /// A second alert manager object, distinct from the public ctlAlertManager field.
        /// </summary>
        private M4.User_Controls.ctlAlertManager _alertsmanager = new M4.User_Controls.ctlAlertManager();

        #region Constructors
        private string _exchangeAll = "ALL";
        /// <summary>
        /// Created with the form, unlike UserApplicationSettings of the same type, which starts
        /// null.
        /// </summary>
        internal M4.Forms.AppSettings AppSettings = new M4.Forms.AppSettings();
        #endregion

        #region Public Functions

        public int CountSession;
        #endregion

        #region Married with PiIntegration Dll

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string Password = "";
        #endregion
        /// <summary>
        /// Explicitly null until a market watch name is stored.
        /// </summary>
        private string LoadMWName = null;

        #region session frmMain members

        protected internal bool sessionInvalidFlag;
        #endregion

        #region Profile save

        internal bool UserSettingsActiveChart = false;
        #endregion

        public bool ColumnClickChart;
        #region flags for CurrentMarketFetchDate to call GetPreviousDayClosing

        /// <summary>
        /// DateTime defaults to DateTime.MinValue, and the Stopwatch below is null until created,
        /// so both must be set before they are read.
        /// </summary>
        private DateTime _serverTimefetched;
        private Stopwatch _currentTimeStopwatch;

        #endregion

        #region PiUpdate

        /// <summary>
        /// Copies the string reference from Global when the form is constructed; if
        /// Global._piUpdateLink is reassigned later, this field keeps the old value.
        /// </summary>
        private string _piUpdateLink = Global._piUpdateLink;
        private int _updatetype = 1;

        #endregion
        #region LasttradingDate

        /// <summary>
        /// The date strings start null, and the two DateTime fields start at DateTime.MinValue
        /// until a fetch fills them.
        /// </summary>
        public string _lastdumpdate;
        public string _prevdumpdate;
        public DateTime ChartCurrentMarketFetchDate;
        public DateTime ChartPreviousMarketFetchDate;
        #endregion

        private bool savecharttodisk = false;
        public bool isNSEMarketLive = false;
        /// <summary>
        /// Per-form price colors, Lime for up and Red for down by default; because these are
        /// instance fields, changing them on one form does not affect another.
        /// </summary>
        internal System.Drawing.Color UpPrice = System.Drawing.Color.Lime;
        internal System.Drawing.Color DownPrice = System.Drawing.Color.Red;
        public bool bracketorder;
        public bool Logoutsavedchart;

        private bool layoutsaving = false;
        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        public int mktcount = 1;

        #region Per Tab Details       
        internal bool FindSymbolAdd;

        /// <summary>
        /// Check if Script Already Loaded.
        /// </summary>
        internal bool _expertAdvisorLoaded;

        public string ClientAddedMktWatchName;

        /// <summary>
        /// KEY: Symbols
        /// 
        /// VALUE: Count of MktWtchToken 
        /// 
        /// Purpose : To Get count of MktWtchToken , when client deletes the Mkt Watch.  If count = 0 (only value at that time) Request for RemoveDataFromBroadcaster
        /// </summary>
        public Dictionary<string, int> SymbolAcrossAllMktWtchDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Empty at construction; looks up DDFDataManager objects, the same type as m_ctlData and
        /// m_ActiveCtlData, by a string key.
        /// </summary>
        internal Dictionary<string, DDFDataManager> _ddfUserMktWtchDictionary = new Dictionary<string, DDFDataManager>();

        /// <summary>
        /// Readonly fixes only the dictionary reference; entries of DDFDataManager.PriceUpdate can
        /// still be added and removed.
        /// </summary>
        public readonly Dictionary<string, DDFDataManager.PriceUpdate> m_priceUpdates = new Dictionary<string, DDFDataManager.PriceUpdate>();

        #endregion

        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        private List<string> _loadCustomMktWatchFromDirectory = new List<string>();

        internal string activeMarketWatch;

        public int SymbolCountAcrossAllMw;

        #region DDE

        #region AB Streaming
        /// <summary>
        /// This DataFeed and DataApi below are two separate objects, both created with the form.
        /// </summary>
        internal M4.DataFeed.DataFeed marketData = new M4.DataFeed.DataFeed();

        #endregion

        #region Contract Descriptor

        /// <summary>
        /// Two-level lookup: an outer string key selects an inner dictionary, and an inner string
        /// key selects a Contract; the inner dictionaries must be created before entries are added
        /// under a new outer key.
        /// </summary>
        public Dictionary<string, Dictionary<string, M4.DataFeed.Contract>> ContractDictionary = new Dictionary<string, Dictionary<string, M4.DataFeed.Contract>>();

        /// <summary>
        /// Indexes NewContract objects first by Exchange, then by an int key.
        /// </summary>
        public Dictionary<Exchange, Dictionary<int, NewContract>> NewContractDictionary =
            new Dictionary<Exchange, Dictionary<int, NewContract>>();

        /// <summary>
        /// A second index over NewContract objects, keyed by Exchange and then by a string.
        /// </summary>
        public Dictionary<Exchange, Dictionary<string, NewContract>> newContractIsinDic =
            new Dictionary<Exchange, Dictionary<string, NewContract>>();


        /// <summary>
        /// RayContract and M4.DataFeed.RayContract name the same type through the using directive
        /// at the top.
        /// </summary>
        public Dictionary<string, Dictionary<string, M4.DataFeed.RayContract>> RayContractDictionary = new Dictionary<string, Dictionary<string, RayContract>>();

        #endregion

        #region DDE Control

        /// <summary>
        /// A separate DataFeed object from marketData; both exist for the lifetime of the form.
        /// </summary>
        internal M4.DataFeed.DataFeed DataApi = new M4.DataFeed.DataFeed();

        #endregion
        #endregion
        #region Data API initiailization

        #region Obbetro Functionality Changes
        /// <summary>
        /// Created together with the form, so one ObbetroApi instance exists for each frmMain.
        /// </summary>
        public ObbetroApi api1 = new ObbetroApi();
        #endregion
        #endregion

        #region ResyncChart

        public int ResyncChart;

        #endregion
        #region DDF
        /// <summary>
        /// No initializer, so it stays null until a Broadcaster is assigned.
        /// </summary>
        public Obbetro.Broadcaster _octopusInstance;
        #region Symbols and Token Mapping

        /// <summary>
        /// These readonly dictionaries cannot be replaced, but their contents can change at any
        /// time.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, M4.DataFeed.Contract>> ExchangeIsinContract =
            new Dictionary<string, Dictionary<string, M4.DataFeed.Contract>>();

        public readonly Dictionary<string, Dictionary<string, string>> TradingSymbolTokenMapDictionary =
            new Dictionary<string, Dictionary<string, string>>();

        public readonly Dictionary<string, M4.DataFeed.Contract> ExchangeIsinTokenDic = new Dictionary<string, Contract>();
        public readonly Dictionary<string, string> ExchangeIsinSymbolDic = new Dictionary<string, string>();
        #endregion

        #region Option And Future Chain
        /// <summary>
        /// The outer string key selects an inner map whose string keys each hold a list of Contract
        /// objects; the future chain map below holds a single Contract per inner key instead.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<Contract>>> OptionChainDataDictionary = new Dictionary<string, Dictionary<string, List<Contract>>>();
        public Dictionary<string, Dictionary<string, Contract>> FutureChainDataDictionary = new Dictionary<string, Dictionary<string, Contract>>();

        /// <summary>
        /// Lists of strings keyed by string; nothing in them keeps the lists ordered.
        /// </summary>
        public Dictionary<string, List<string>> SortOptChainExpiryDic = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> SortOptChainStrikeDic = new Dictionary<string, List<string>>();

        /// <summary>
        /// Parallel string-keyed lists of values, all empty at construction.
        /// </summary>
        public Dictionary<string, List<string>> NormOrSpread = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> InstName = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Expiry = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Option = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Strike = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> Symbols = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> TrdSymbols = new Dictionary<string, List<string>>();
        /// <summary>
        /// The filter strings default to null until a value is set.
        /// </summary>
        internal string OrderSymbolForFilter;
        internal string TradingSymbolForFilter;
        internal string PositionSymbolForFilter;
        internal List<string> SymbolsToLoad = new List<string>();

        #endregion

        #region Remove Asassigned Script Exchanges if Any.
        /// <summary>
        /// Readonly reference, but its lists can still be added to and cleared.
        /// </summary>
        public readonly Dictionary<string, List<string>> ExchangeStatus = new Dictionary<string, List<string>>();

        #endregion

        #region AvgRate
        public List<SnapQuoteAvgPrice> _SnapQuoteAvgPriceList = new List<SnapQuoteAvgPrice>();
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool MasterExcelLoaded = false;
        #endregion

        #endregion


        #region UDPAlerts
        /// <summary>
        /// Both start null until a UdpClient and an endpoint are created.
        /// </summary>
        public UdpClient WinSocket;
        public IPEndPoint RemoteEp;

        #endregion

        #region workspace

        internal bool loadfromChart = false;
        private string _fileName;
        private string _drawingpath;
        private string _pathNamedrawing;
        private string[] _folderName;
        private string[] _newbarsize;
        private string _templateName;
        /// <summary>
        /// Built once at construction: a leading backslash followed by the Windows user name, for
        /// example "\trader" for the user trader, so it can be appended directly to a folder path.
        /// </summary>
        internal string Pathdrawing = @"\" + Environment.UserName;
        private string _drawingpathName;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _savefolder = "";


        public ctlAlert alert;
        public ctlBacktest test;

        /// <summary>
        /// Starts as an empty list, while _defaultWorkSpaceNames starts null.
        /// </summary>
        private List<ChartSelection> _storedCharts = new List<ChartSelection>();
        public string[] _defaultWorkSpaceNames = null;
        public bool WindowSwitchFlag = false;
        public bool DefaultWorkspace = false;
        #endregion

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool m_Disposed;

        #region Designer Controls

        /// <summary>
        /// Container and control fields in the Windows Forms designer style; none has an
        /// initializer, so each is null until it is assigned.
        /// </summary>
        private IContainer components;
        internal ImageList darkChartIcons;
        internal ImageList m_ImgList3;
        /// <summary>
        /// Timer here is System.Windows.Forms.Timer through the using alias, so its Tick event runs
        /// on the UI thread.
        /// </summary>
        internal Timer tmrClearAlerts;
        /// <summary>
        /// A BackgroundWorker runs DoWork on a thread-pool thread and raises ProgressChanged and
        /// RunWorkerCompleted on the context that started it.
        /// </summary>
        internal BackgroundWorker BackgroundWorker1;
        private NCommandBarsManager m_CmdBarsManager;
        public NMenuBar m_MenuBar;
        private NCommand mnuFile;
        private NCommand mnuView;
        private NCommand mnuData;
        private NCommand mnuOrder;
        public NCommand mnuChart;
        public NCommand mnuTools;
        private NCommand mnuHelp;
        private NCommand mnuFileLoadWorkspace;
        public NCommand mnuFileImportExcel;
        private NCommand mnuFileSymbol;
        private NCommand mnuFileExit;
        private NCommand mnuAppStyle;
        private NCommand mnuStartPage;
        private NCommand mnuViewForex;
        private NCommand mnuViewIndex;
        private NCommand mnuAppOffice2007;
        private NCommand mnuAppOfficeSilver;
        private NCommand mnuVista;
        private NCommand mnuCustomTheme;
        private NCommand mnuAppStandard;
        private NCommand mnuCreateChart;
        private NCommand mnuAlert;
        private NCommand mnuBackTest;
        private NCommand mnuScanner;
        internal NCommand mnuBuyorder;
        internal NCommand mnuTradebook;
        internal NCommand mnuOrderbook;
        public NCommand mnuZoomIn;
        public NCommand mnuZoomOut;
        public NCommand mnuScrollLeft;
        public NCommand mnuScrollRight;
        public NCommand mnuApplyTemplate;
        public NCommand mnuText;
        public NCommand mnuBuySymbol;
        public NCommand mnuSellSymbol;
        public NCommand mnuExitSymbol;
        public NCommand mnuTrendLine;
        public NCommand mnuEllipse;
        public NCommand mnuSpeedLines;
        public NCommand mnuGannFan;
        public NCommand mnuFibonacciArcs;
        public NCommand mnuFibonacciRetracements;
        public NCommand mnuFibonacciFan;
        public NCommand mnuFibonacciTimeZones;
        public NCommand mnuTironeLevels;
        public NCommand mnuQuadrantLines;
        public NCommand mnuRaffRegression;
        public NCommand mnuErrorChannels;
        public NCommand mnuRectangle;
        private NCommand mnuContents;
        private NCommand mnuAbout;
        private NCommand mnuChatbot;
        private NDockingToolbar nDockingToolbar1;
        private NCommand nCommand1;
        public NComboBoxCommand cboPriceStyles;
        private NCommand nCommand2;
        public NComboBoxCommand cboIndicators;
        internal NDockingToolbar nDockingToolbar2;
        private NDockingToolbar nDockingToolbar4;
        public NCommand cmdZoomIn;
        public NCommand cmdZoomOut;
        public NCommand cmdScrollLeft;
        public NCommand cmdScrollRight;
        public NCommand cmdTemplate;
        public NCommand cmdDelete;
        public NCommand mnuFileSaveWorkspace;
        public NCommand mnuFreehand;
        public NCommand mnuColors;
        private NCommand mnuForeColor;
        private NCommand mnuBackColor;
        private NCommand mnuGridColor;
        private NCommand mnuGradientTop;
        private NCommand mnuGradientBottom;
        public NCommand mnuAI;
        public NCommand mnuApplyExpertAdvisor;
        private NCommand mnuManageExpertAdvisors;
        private NCommand mnuCreateExpertAdvisor;
        private NRichTextLabel nRichTextLabel1;
        internal NDockManager m_DockManager;
        private NCommand mnuScriptHelp;
        public NCommand mnuConsensusReport;
        /// <summary>
        /// Nevron combo boxes, unlike the cbo...Fixed fields further down, which are standard
        /// WinForms ComboBox controls.
        /// </summary>
        public NComboBox nMarketStatusCb;
        public NComboBox nExchangeCb;
        public NCommand mnuNN;
        private NCommand mnuGeneticAlgorithm;
        public NCommand mnuPatternRecognition;
        private NCommand mnuTwitter;
        private NCommand mnuPopoutChart;
        private NCommand mnuNewsReader;
        private NCommand nCommand3;
        private NCommand nCommand4;
        private NCommand nCommand5;
        private NCommand nCommand6;
        private NCommand nCommand7;
        private NCommand nCommand8;
        private NStatusBar nStatusBar1;
        public NStatusBarPanel nStatusBarPanel1;
        public NStatusBarPanel nStatusBarPanel2;
        public NStatusBarPanel nStatusBarPanel3;
        public NStatusBarPanel nStatusBarPanel4;
        public NStatusBarPanel nStatusBarPanel5;
        public NCommand mnuViewIndices;
        public NCommand mnuViewQuickOrder;
        public NCommand mnuOutWindow;
        public NCommand mnuMWGridLines;
        private NCommand mnuFileChangePassword;
        private NCommand mnuWebLinks;
        private NCommand submnuSEBI;
        private NCommand submnuBSE;
        private NCommand submnuNSE;
        private NCommand submnuOptionCalculator;
        private NCommand mnuShortcuts;
        /// <summary>
        /// Also the WinForms Timer through the alias, so its ticks are handled on the UI thread.
        /// </summary>
        private Timer frmMainUpdateTimetimer;
        private NCommand mnuVelviviaRegDetails;
        internal NCommand mnuSellOrder;
        private NCommand mnuCoverOrder;
        internal NCommand mnuCoverOrderBuy;
        internal NCommand mnuCoverOrderSell;
        private NCommand mnuAfterMarketOrder;
        private NCommand mnuAfterMarketOrderBuy;
        private NCommand mnuAfterMarketOrderSell;
        private NCommand mnuUserSettings;
        internal ImageList blueImageList;
        internal ImageList silverImageList;
        internal ImageList defaultImageList;
        internal ImageList velviviaThemeImageList;
        internal ImageList blueImageList1;
        internal ImageList silverImageList1;
        internal ImageList defaultImageList1;
        internal ImageList velviviaThemeImageList1;
        public NCommand mnuExcel;
        public NCommand cmdImportExcel;
        private NCommand cmdNewChart;
        private NCommand cmdAlert;
        private NCommand cmdLoadWorkspace;
        public NCommand cmdSaveWorkspace;
        private NCommand cmdHelp;
        public NDockingToolbar nDockingToolbar3;
        public NDockingToolbar nDockingToolbar5;
        private NCommand mnuPosition;
        private NCommand mnuFund;
        public NCommand mnuRmsHoldings;
        public NCommand mnuAccounts;
        public NCommand mnuT1Holdings;
        private NCommand mnuPayIn;
        private NCommand mnuBO;
        private NCommand mnuPayOut;
        private NCommand submnuMCX;
        private NCommand submnuFMC;
        private NCommand submnuCorporateActions;
        private NCommand submnuMasterLink;
        private NCommand mnuRemoveAllDrawing;
        public NCommand mnuSave;
        public NCommand mnuFileSaveChart;
        public NCommand mnuFileSaveImage;
        public NCommand mnuFileSaveTemplate;
        private NCommand mnuPopoutWindow;
        private NCommand mnuFileLoadChart;
        private NCommand mnuFilePrint;
        public NCommand mnuCrossHair;
        private NCommand cmdOrdrBook;
        private NCommand cmdTrdBook;
        private NCommand cmdAdminPosition;
        private NCommand cmdCashPosition;
        private NCommand cmdHoldings;
        public NCommand cmdTrendLine;
        public NCommand cmdEllipse;
        public NCommand cmdSpeedLines;
        public NCommand cmdGannFan;
        public NCommand cmdFibonacciArcs;
        public NCommand cmdFibRetracements;
        public NCommand cmdFibFan;
        public NCommand cmdFibTimeZones;
        public NCommand cmdTironeLevels;
        public NCommand cmdQuadLines;
        public NCommand cmdRaffRegression;
        public NCommand cmdErrorChannel;
        public NCommand cmdRectangle;
        public NCommand cmdFreeHandDrawing;
        internal NCommand mnuGeneratedAlerts;
        internal ImageList blueChartIcons;
        internal ImageList silverChartIcons;
        internal ImageList whitChartIcons;
        internal NCommand mnuFilePiLock;
        private NCommand mnuTradeQA;
        internal NCommand mnuCheckUpdates;
        private NCommand mnuBracketOrder;
        internal NCommand mnuBracketOrderBuy;
        internal NCommand mnuBracketOrderSell;
        public NCommand mnuFileExport;
        internal NCommand mnuPredefinedWorkSpace;
        private NCommand mnuBankNifty;
        private NCommand mnuNifty50;
        private NCommand mnuNiftyNext50;
        private NCommand mnuNiftyMidCap50;
        private NCommand mnuNiftyEnergy;
        private NCommand mnuNiftyAuto;
        private NCommand mnuNiftyIT;
        private NCommand mnuNiftyfmcg;
        private NCommand mnuNiftyInfra;
        private NCommand mnuNiftyPharma;
        private NCommand mnuNiftyRealty;
        private NCommand mnuNiftyMetal;
        private NCommand mnuNiftyCommodities;
        private NCommand mnuNiftyConsumption;
        private NCommand mnuNiftyMedia;
        private NCommand mnuNiftyMNC;
        private NCommand mnuNiftyPSE;
        private NCommand mnuNiftyPSUBank;
        private NCommand mnuNiftyServSector;
        private NCommand mnuBSEAuto;
        private NCommand mnuBSEFMC;
        private NCommand mnuBSEIT;
        private NCommand mnuBSEMetal;
        private NCommand mnuBSERealty;
        private NCommand mnuBSEOnG;
        private NCommand mnuBSEPower;
        internal NCommand mnuNSE;
        internal NCommand mnuBSE;
        internal NCommand cmdSearchScripFixed;
        internal NCommand cmdMTFCFixed;
        internal NCommand cmdStudyFixed;
        internal NCommand cmdChartTypeFixed;
        internal NCommand cmdHorzLineFixed;
        internal NCommand cmdVertLineFixed;
        internal NCommand cmdBuySymbolFixed;
        internal NCommand cmdSellSymbolFixed;
        internal NCommand cmdExitSymbolFixed;
        internal NCommand cmdTextFixed;
        /// <summary>
        /// Plain System.Windows.Forms.ComboBox controls rather than Nevron NComboBox.
        /// </summary>
        internal ComboBox cboIntervalFrameFixed;
        internal ComboBox cboTechnicalAnalysisFixed;
        internal ComboBox cboPriceStyleChartFixed;
        internal ComboBox cboDaysChartFixed;
        internal NCommand cmdDayFixed;
        /// <summary>
        /// Day-range commands, each a separate NCommand field.
        /// </summary>
        private NCommand n0DFixed;
        private NCommand n1DFixed;
        private NCommand n2DFixed;
        private NCommand n5DFixed;
        private NCommand n10DFixed;
        private NCommand n15DFixed;
        private NCommand n30DFixed;
        private NCommand n45DFixed;
        private NCommand n60DFixed;
        private NCommand mnumktwatch;
        public NCommand mnuScreeners;
        public NCommand mnuBasicAlerts;
        private NCommand mnuAlertManager;
        private NCommand mnuExcelTrading;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Both events start with no subscribers; raising either while it is null would throw,
        /// which the helper below guards against.
        /// </summary>
        public event AlertGeneratedEventHandler AlertGenerated;
        public event PiBridgeStatusComplete ReceivedPiBridgeStatus;
        /// <summary>
        /// Raises ReceivedPiBridgeStatus with the given access type. When nothing is subscribed, it
        /// does nothing.
        /// </summary>
        protected virtual void OnReceivedPiBridgeStatusFromQ(PiBridgeAccessType piBridgeSts)
        {
            // Copying the delegate to a local first means that if the last subscriber detaches
            // between the check and the call, the call still uses the captured non-null delegate.
            PiBridgeStatusComplete handler = ReceivedPiBridgeStatus;
            if (handler != null)
            {
                handler(piBridgeSts);
            }
        }

        #endregion

        #region IdleTime
        /// <summary>
        /// P/Invoke into User32 that locks the Windows session and returns false if the lock could
        /// not be started.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern bool LockWorkStation();

        /// <summary>
        /// Sequential layout gives the same field order and size as the Win32 LASTINPUTINFO
        /// structure: two 32-bit values, eight bytes in all.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal struct LASTINPUTINFO
        {
            public UInt32 cbSize;
            public UInt32 dwTime;
        }

        /// <summary>
        /// The structure is passed by ref so Windows can write dwTime back into it; cbSize must be
        /// set before the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO Dummy);

        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        private static extern uint GetLastError();

        /// <summary>
        /// Returns the milliseconds since the last keyboard or mouse input. For example, if the
        /// current tick is 120000 and the last input was at 90000, the result is 30000.
        /// </summary>
        public uint GetIdleTime()
        {
            LASTINPUTINFO lastInPut = new LASTINPUTINFO();
            // Marshal.SizeOf reports 8 for this structure, and Windows expects cbSize to hold
            // exactly that size.
            lastInPut.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInPut);
            GetLastInputInfo(ref lastInPut);

            // TickCount is a signed int that turns negative after about 24.9 days; casting it to
            // uint gives the same 32 bits as the Windows tick. Unsigned subtraction then wraps
            // correctly, so 5 minus 4294967290 still yields 11.
            return ((uint)System.Environment.TickCount - lastInPut.dwTime);
        }
        #endregion
    }
}
