/*
 * Holds process-wide settings, lookup tables and small helpers that the rest of the client reads
 * directly as static fields. Startup calls SetClientVariables with a broker key. That call sets
 * branding and default endpoints, then runs loadini, which overlays values from client.ini and
 * ends by calling UpdateApp. UpdateApp relies on CheckUpdateIsavailable, which fetches a text file
 * from the host resolved into winser under the BrokerName folder, so both must be set before it
 * runs. The timezone helpers keep symbolTimeZones in step with SymbolInfo.dat, and the remaining
 * methods are stateless conversions and lookups.
 */
using M4.Forms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// Because every member is static, field initializers run once before first use, and later
    /// assignments change the value seen by every reader in the process.
    /// </summary>
    internal static class Global
    {
        #region variable

        #region client.ini Settings

        public static int PiBridgePort = 18579;

        /// <summary>
        /// Stays empty until SetClientVariables recognizes a broker key; the message boxes in
        /// UpdateApp concatenate it, so before that they show no application name.
        /// </summary>
        public static string AppName = "";
        /// <summary>
        /// Becomes a path segment of the update-check URL built in CheckUpdateIsavailable.
        /// </summary>
        public static string BrokerName = "";


        /// <summary>
        /// Relative default; SetClientVariables replaces it with an absolute path only when the
        /// broker-specific icon file exists.
        /// </summary>
        public static string IconPath = "app.ico";
        public static string Splash = "splash.png";

        /// <summary>
        /// Built after loadini has resolved winser, so it carries the resolved address as its host.
        /// </summary>
        public static string WebServiceUrl = "";

        /// <summary>
        /// Holds several feed URLs in one string, separated by "\r\n"; readers must split on that
        /// pair.
        /// </summary>
        public static string ActiveNewsFeeds = "";

        public static string PayInUrl = "";
        public static string PayOutUrl = "";

        public static Dictionary<int, string> IdAndQuestionDic = new Dictionary<int, string> { };

        /// <summary>
        /// Starts with the broker default from SetClientVariables and is replaced from FEED_URL
        /// only when LIVE is true.
        /// </summary>
        public static string feed_server = "";

        /// <summary>
        /// Overwritten by loadini from LIVE before FEED_URL is read, because this value decides
        /// whether FEED_URL is applied.
        /// </summary>
        public static bool IsLive = true;

        /// <summary>
        /// Kept as text and parsed into ServerPort by SetClientVariables, e.g. "5021" becomes 5021.
        /// </summary>
        public static string data_port = "";

        public static string host_name = "";

        public static string bkp_host_name = "";

        /// <summary>
        /// Copied into localdb by loadini; no client.ini key changes it.
        /// </summary>
        public static bool use_local = true;

        /// <summary>
        /// Set from BRIDGE through Convert.ToBoolean, which accepts "true" or "false" in any letter
        /// case, gives false for null and throws FormatException on any other text.
        /// </summary>
        public static bool PUser = true;

        public static bool MWCheck = false;

        /// <summary>
        /// Compared with the exact text "TRUE", so unlike the Convert.ToBoolean flags, "true" or
        /// "True" leave it false.
        /// </summary>
        public static bool EAadmin = false;

        /// <summary>
        /// A literal placeholder; nothing in this class expands environment variables in it.
        /// </summary>
        public static string USER = "%USERNAME%";

        public static string MML_LOG_TYPE = "log_net";

        public static string MML_LOGGER_ADDR = "127.0.0.1:45454";

        public static string MML_LOGGER_FILE = "logger_file.mnm";

        public static string MML_DOMAIN_NAME = "";

        public static string MML_LOC_BROK_ADDR = "";

        public static string MML_DMN_SRVR_ADDR = "";

        public static string MML_DS_FO_ADDR = "";

        public static string MML_LIC_SRVR_ADDR = "";

        /// <summary>
        /// These relative paths resolve against the process's current directory whenever a file is
        /// opened with them.
        /// </summary>
        public static string MML_SSL_CLNT_AUTH_FILE = @"Data Feed\Zenberix\ssl\zenberix_ssl_nest_auth_certificate.cer";
        public static string MML_SSL_CLNT_CERT_FILE = @"Data Feed\Zenberix\ssl\zenberix_ssl_nest_client_certificate.cer";
        public static string MML_SSL_CLNT_KEY_FILE = @"Data Feed\Zenberix\ssl\zenberix_ssl_nest_client_private_key.key";

        public static string REG_DETAILS = "";

        /// <summary>
        /// These link fields are null until loadini assigns them, and they stay null when
        /// client.ini is absent.
        /// </summary>
        public static string _sebiLink;
        public static string _bseLink;
        public static string _nseLink;
        public static string _mcxLink;
        public static string _fmcLink;
        public static string _piQALink;
        public static string _optcalc;
        public static string _cdslLink;
        public static string _rbiLink;
        public static string _corporateActionLink;
        public static string _masterLink;
        public static string _newListingLink;

        public static string AboutText = "";

        public static System.Version os_version = new System.Version("6.1"); // Windows 7

        #region PI Settings text fields

        public static string TwoFAns1 = "";
        public static string TwoFAns2 = "";
        public static string TwoFQ1 = "";
        public static string TwoFQ2 = "";

        #endregion

        public static string versiondate = "";

        /// <summary>
        /// Filled from ENV_SETTINGS DATA_SERVER_ADDR in loadini.
        /// </summary>
        public static string ServerIp;
        public static string McxServerIp;

        /// <summary>
        /// Set from data_port in SetClientVariables.
        /// </summary>
        public static int ServerPort;
        public static int MCXServerPort;
        #region PI and Eod
        public static string _brokerId;
        public static string _registrationDetail;
        #endregion
        public static int ScripCount = 50;

        #endregion

        public static string AuthToken = "";

        public static string ChatBotUrl = "";

        /// <summary>
        /// Stays null until loadini builds it from DATA_SERVER. The Uri constructor throws on
        /// relative or malformed text, and loadini does not catch that.
        /// </summary>
        public static System.Uri data_server = null;
        public static bool localdb = false;
        public static bool DownloadContract = true; // Set to false to stop contract downloads

        /// <summary>
        /// Holds default(DateTime), the minimum value, until assigned.
        /// </summary>
        public static DateTime LatestCurrentTime;

        /// <summary>
        /// Holds the text form of the first address that DNS returns for SERVER_ADDR.
        /// SetClientVariables clears it before loadini, so it stays empty when client.ini is
        /// missing.
        /// </summary>
        public static string winser;
        /// <summary>
        /// A later epoch than UnixBaseTime, so counts measured from the two bases are not
        /// interchangeable.
        /// </summary>
        public static DateTime NseBaseTime = new DateTime(1980, 1, 1, 0, 0, 0);

        /// <summary>
        /// Same instant as UnixBaseTimeOrders; all three base times have DateTimeKind.Unspecified,
        /// so no UTC or local conversion is implied.
        /// </summary>
        public static DateTime UnixBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public static DateTime UnixBaseTimeOrders = new DateTime(1970, 1, 1, 0, 0, 0);

        public static Dictionary<string, string> profiledetails = new Dictionary<string, string>();

        /// <summary>
        /// 0 and 2 mean an optional update and 1 means a critical one, as UpdateApp reads them. It
        /// is written only when a newer version is found, so otherwise it keeps its previous value.
        /// </summary>
        private static int _updatetype;

        /// <summary>
        /// Initially read from PIUPDATE in loadini, then overwritten by CheckUpdateIsavailable with
        /// the second token of the update file, even when no newer version exists.
        /// </summary>
        internal static string _piUpdateLink;

        public static string MulticastGroup = "";
        public static string MulticastAddress = "";
        /// <summary>
        /// Parsed by Convert.ToInt32, which gives 0 for null and throws FormatException on
        /// non-numeric text.
        /// </summary>
        public static int MulticastPort;


        #region Base Time

        /// <summary>
        /// Every entry is the Unix epoch plus five and a half hours, so adding a second count gives
        /// wall-clock time at a +05:30 offset rather than UTC. For example, 3600 seconds gives
        /// 06:30 on that base day. Keys are case-sensitive exchange codes.
        /// </summary>
        public static Dictionary<string, DateTime> ExchangeBaseTime = new Dictionary<string, DateTime>
        {
            { "NSE", new DateTime(1970, 1, 1, 5, 30, 0, 0)},
            { "NFO", new DateTime(1970, 1, 1, 5, 30, 0, 0)},
            { "CDS", new DateTime(1970, 1, 1, 5, 30, 0, 0)},
            { "MCX", new DateTime(1970, 1, 1, 5, 30, 0, 0)},
            { "BSE", new DateTime(1970, 1, 1, 5, 30, 0, 0)},
            { "BFO", new DateTime(1970, 1, 1, 5, 30, 0, 0)}
        };
        #endregion

        #region User Given EAs list

        /// <summary>
        /// Starts empty and uses the default case-sensitive string comparer.
        /// </summary>
        public static HashSet<string> ProductEnabled = new HashSet<string> { };

        #endregion

        #region User selected Flags

        public static bool ReconcileFlag = false;

        public static bool AlertPromptFlag = false;

        public static bool SaveLayoutFlag = false;

        public static bool SaveChartsFlag = false;

        public static bool MarketWatchFlag = false;

        #endregion

        //Widget hook flags START

        public static bool InQtyFlag = true;

        public static bool InLotsFlag = false;

        public static bool SnapQuoteResizeFlag = false;

        //Widget hook flags END

        //ChartPreference hook flags START

        public static bool SemilogScaleFlag = false;

        public static bool XGridFlag = true;

        public static bool YGridFlag = true;

        public static bool PanelSeparatorFlag = true;

        public static bool ThreeDStyleFlag = true;

        public static bool DarvasBoxFlag = true;

        public static bool VolumePanelFlag = true;

        public static bool CrossHairFlag = true;

        public static bool DataBoxFlag = true;

        public static bool DaySeparatorFlag = true;

        public static bool PivotLinesFlag = true;

        public static bool BasicPivot = true;

        public static bool CamarillaPivot = true;

        public static bool FibonacciPivot = true;

        public static bool WoodiesPivot = true;

        #region QuickOrderPanel hook flags

        public static bool QuickOrderPanelFlag = true;

        public static bool ConfirmationQloFlag = true;
        #endregion

        //ChartPreference hook flags END

        //QuickOrderPanel hook flags START

        public static bool DefaultTemplateFlag = false;

        public static bool RboTemplate1Flag = true;

        public static bool RboTemplate2Flag = true;

        public static bool RboTemplate3Flag = true;

        public static bool EnableBtnSearch3Flag = false;

        public static bool EnableBtnSearch2Flag = false;

        public static bool EnableBtnSearch1Flag = false;
        //QuickOrderPanel hook flags END

        //Market Watch definition

        public static int IntervalIntraday = 1;

        public static int AllMwScripCount = 50;

        /// <summary>
        /// The up and down price colors can be packed into a single ARGB number with ColorToUInt.
        /// </summary>
        public static Color MwupPrice = Color.LimeGreen;

        public static Color MwdownPrice = Color.Tomato;

        public static int ChartToolsThick = 2;

        public static bool ToolbarFloating = false;

        public static bool QuickLimitOrderFlag = true;

        public static bool DefaultMwPopout = false;

        #region Symbol TimeZone --> used by TLR

        /// <summary>
        /// Maps a symbol to its timezone text; LoadTimeZones fills it from SymbolInfo.dat and
        /// SaveTimeZones writes it back.
        /// </summary>
        internal static Dictionary<string, string> symbolTimeZones = new Dictionary<string, string>();

        public static long Timeout = 360000000L;

        #endregion
        /// <summary>
        /// JAN starts at 1 so the values line up with DateTime.Month: (int)Month.OCT is 10, and
        /// (Month)date.Month gives the name.
        /// </summary>
        public enum Month
        {
            JAN = 1,
            FEB,
            MAR,
            APR,
            MAY,
            JUN,
            JUL,
            AUG,
            SEP,
            OCT,
            NOV,
            DEC
        }

        // Validations for contract term
        public static Dictionary<string, char> BfoMonthMapping = new Dictionary<string, char>()
        {
            {"JAN", '1'},
            {"FEB", '2'},
            {"MAR", '3'},
            {"APR", '4'},
            {"MAY", '5'},
            {"JUN", '6'},
            {"JUL", '7'},
            {"AUG", '8'},
            {"SEP", '9'},
            {"OCT", 'O'},
            {"NOV", 'N'},
            {"DEC", 'D'}
        };
        /// <summary>
        /// Weeks 1 to 4 map to the letters A to D, and week 5 maps to the digit '5'. Any other key,
        /// such as 0 or 6, is absent, so the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, char> BfoWeekExpiryMapping = new Dictionary<int, char>()
        {
            {1, 'A'},
            {2, 'B'},
            {3, 'C'},
            {4, 'D'},
            {5, '5'}
        };
        /// <summary>
        /// Column keys in the order listed. List lookups such as Contains compare with case
        /// sensitivity, so "lastTradeDate" and "LastTradeDate" would not match.
        /// </summary>
        internal static List<string> ColumnList = new List<string>()
        {
            "TradingSymbol",
            "Last",
            "BidSize",
            "Bid",
            "Ask",
            "AskSize",
            "LTQ",
            "Open",
            "High",
            "Low",
            "PrevClose",
            "ChangePercentage",
            "Volume",
            "OpenInterest",
            "Symbol",
            "SeriesExpiry",
            "StrikePrice",
            "AverageTradePrice",
            "TotalBidQty",
            "TotalAskQty",
            "ExpiryDate",
            "InstrumentName",
            "Exchange",
            "UpperCktPrice",
            "LowerCktPrice",
            "Token",
            "Market",
            "OptionType",
            "LotQuantity",
            "lastTradeDate",
            "lastTradeTime",
            "lastUpdateTime",
            "movingAvgPrice",
            "netChange",
            "Chart"
        };
        /// <summary>
        /// Position columns keep the exact mixed casing shown, such as "accountId" beside
        /// "EntityName", and lookups must match it.
        /// </summary>
        internal static List<string> AdminPosColumnList = new List<string>()
        {
            "ExchangeSeg",
            "accountId",
            "EntityName",
            "productType",
            "tradingSymbol",
            "NetBuyQty",
            "overallBuyAvgPrice",
            "NetSellQty",
            "overallSellAvgPrice",
            "NetQty",
            "LastTradedPrice",
            "PreviousClose",
            "MarkToMarket",
            "NetBuyValue",
            "NetSellValue",
            "NetValue",
            "UnRealizedM2M",
            "BuyQty",
            "BuyValue",
            "SellQty",
            "SellValue",
            "CfBuyQty",
            "CfSellQty",
            "CfBuyAmount",
            "CfSellAmount",
            "RealizedM2M",
            "PosHoldType",
        };
        /// <summary>
        /// Each key carries the tb_ prefix, so none collides with a name in the other column lists.
        /// </summary>
        internal static List<string> TradeBookColumnList = new List<string>()
        {
            "tb_exchange",
            "tb_trdSymbol",
            "tb_instruToken",
            "tb_txnType",
            "tb_productType",
            "tb_tradedQty",
            "tb_trdPrice",
            "tb_updateTime",
            "tb_trdId",
            "tb_omsOrderId",
            "tb_exchangeOrderId"
        };
        /// <summary>
        /// The P prefix keeps these pending-order keys apart from the unprefixed completed-order
        /// keys, which share names like "Exchange" and "TradingSymbol" with ColumnList.
        /// </summary>
        internal static List<string> OrderBookPendingColumnList = new List<string>()
        {
            "PExchange",
            "PProductType",
            "PTradingSymbol",
            "POrderType",
            "PBuySell",
            "PTotalQuantity",
            "PPendingQuantity",
            "PDisclosedQuantity",
            "PPrice",
            "PTriggerPrice",
            "PStatus",
            "PRejectionReason",
            "PAveragePrice",
            "PUpdateTime",
            "POmsOrderId",
            "PExchangeOrderId",
            "PUserID",
            "PClientId"
        };
        /// <summary>
        /// Unlike the pending list, this one also has TradedQuantity and Validity, and it puts
        /// PendingQuantity before TotalQuantity.
        /// </summary>
        internal static List<string> OrderBookCompletedColumnList = new List<string>()
        {
            "Exchange",
            "ProductType",
            "TradingSymbol",
            "OrderType",
            "BuySell",
            "PendingQuantity",
            "TotalQuantity",
            "TradedQuantity",
            "DisclosedQuantity",
            "Price",
            "TriggerPrice",
            "Status",
            "Validity",
            "RejectionReason",
            "AveragePrice",
            "UpdateTime",
            "OmsOrderId",
            "ExchangeOrderId",
            "UserId",
            "ClientId"
        };
        /// <summary>
        /// Funds keys all carry the fv_ prefix.
        /// </summary>
        internal static List<string> CashPositionColumnList = new List<string>()
        {
            "fv_LedgerBal",
            "fv_CollVal",
            "fv_Payin",
            "fv_Payout",
            "fv_DirectColl",
            "fv_Adhoc",
            "fv_SpanMrgn",
            "fv_ExposureMrgn",
            "fv_FnoSpreadbenefit",
            "fv_CurrSpreadBenefit",
            "fv_NetOptPremium",
            "fv_CncMrgn",
            "fv_NrmlMisSplMrgn",
            "fv_COMrgn",
            "fv_BOMrgn",
            "fv_RealisedMtm",
            "fv_UnrealisedLoss",
            "fv_OtherMrgn",
            "fv_MtfMrgn"
        };
        /// <summary>
        /// Holding keys all carry the ob_ prefix and are mostly lower case, with exceptions such as
        /// "ob_Exchange" and "ob_Qty".
        /// </summary>
        internal static List<string> StockHoldingColumnList = new List<string>()
        {
              "ob_Exchange",
              "ob_symbol",
              "ob_clientid",
              "ob_productcode",
              "ob_collateraltype",
              "ob_Qty",
              "ob_usedqty",
              "ob_t1qty",
              "ob_price",
              "ob_haircut",
              "ob_targetproduct",
              "ob_LastTradedPrice",
              "ob_nsevaluation",
              "ob_TotalPnlNse",
              "ob_collateralQty",
              "ob_collateralupdateqty",
              "ob_holdingupdateqty",
              "ob_withheldholdingqty",
              "ob_withheldcollateralqty",
              "ob_bseltp",
              "ob_bseltpvaluation",
              "ob_scriptcode",
              "ob_nsedaymtm",
              "ob_bsedaymtm",
              "ob_nsepercentchange",
              "ob_bsepercentchange",
              "ob_nsenetchange",
              "ob_bsenetchange"
        };
        /// <summary>
        /// Starts empty.
        /// </summary>
        public static List<string> UserExchangeList = new List<string>();

        /// <summary>
        /// Declared without an initializer, so this map and CodeExchangeMap are null until
        /// assigned, and reading them earlier throws NullReferenceException.
        /// </summary>
        public static Dictionary<string, int> ExchangeCodeMap;

        public static Dictionary<int, string> CodeExchangeMap;

        /// <summary>
        /// Each exchange code maps to itself, so a lookup only checks that the code is one of the
        /// six listed.
        /// </summary>
        public static Dictionary<string, string> ExchangeMap = new Dictionary<string, string>
        {
            {"NSE", "NSE"},
            {"NFO", "NFO"},
            {"BSE", "BSE"},
            {"BFO", "BFO"},
            {"MCX", "MCX"},
            {"CDS", "CDS"}
        };

        /// <summary>
        /// The same six identity pairs as ExchangeMap, listed alphabetically.
        /// </summary>
        public static Dictionary<string, string> ComboBoxExchangeMap = new Dictionary<string, string>
        {
            {"BFO", "BFO"},
            {"BSE", "BSE"},
            {"CDS", "CDS"},
            {"MCX", "MCX"},
            {"NFO", "NFO"},
            {"NSE", "NSE"}
        };
        /// <summary>
        /// Readonly fixes only the reference; entries can still be added or removed.
        /// </summary>
        public static readonly Dictionary<string, double> MIndexL = new Dictionary<string, double>();

        // Contract file manager download flags
        public static Dictionary<string, int> ContractDownloadFlag = new Dictionary<string, int>
        {
            {"NSE", 0},
            {"NFO", 0},
            {"BSE", 0},
            {"BFO", 0},
            {"MCX", 0},
            {"CDS", 0}
        };

        // Validations for contract term
        public static List<string> Months = new List<string>()
        {
            "JAN",
            "FEB",
            "MAR",
            "APR",
            "MAY",
            "JUN",
            "JUL",
            "AUG",
            "SEP",
            "OCT",
            "NOV",
            "DEC"
        };

        /// <summary>
        /// Maps a display name to an identifier. Several names share the same identifier, so the
        /// map cannot be reversed to a unique display name.
        /// </summary>
        public static Dictionary<string, string> IndicatorPiStockChartxMap = new Dictionary<string, string>()
        {
            { "Accumulative Swing Index","indAccumulativeSwingIndex" },
            { "Aroon", "indAroon"},
            { "Aroon Oscillator", "indAroonOscillator"},
            { "Average True Range", "indTrueRange"},
            { "Bollinger Bands", "indBollingerBands"},
            { "Center of Gravity", "indCenterOfGravity"},
            { "Chaikin Money Flow", "indChaikinMoneyFlow"},
            { "Chaikin Volatility", "indChaikinVolatility"},
            { "Chande Forecast Oscillator", "indChandeForecastOscillator"},
            { "Chande Momentum Oscillator", "indChandeMomentumOscillator" },
            { "Commodity Channel Index", "indCommodityChannelIndex" },
            { "Comparative RSI", "indComparativeRelativeStrength"},
            { "Coppock Curve", "indCoppockCurve"},
            { "Detrended Price Oscillator", "indDetrendedPriceOscillator"},
            { "Directional Movement System", "indDirectionalMovementSystem"},
            { "Donchian Channel", "indPrimeNumberBands"},
            { "Ease Of Movement", "indEaseOfMovement"},
            { "Ehler Fisher Transform", "indEhlerFisherTransform"},
            { "Elder Force Index", "indElderForceIndex"},
            { "Elder Ray Bear Power", "indElderRayBearPower"},
            { "Elder Ray Bull Power", "indElderRayBullPower"},
            { "Elder Thermometer", "indElderThermometer"},
            { "Exponential Moving Average", "indExponentialMovingAverage"},
            { "Fractal Chaos Bands","indFractalChaosBands" },
            { "Fractal Chaos Oscillator", "indFractalChaosOscillator"},
            { "Gopalakrishnan Range Index", "indGopalakrishnanRangeIndex"},
            { "High Minus Low", "indHighMinusLow"},
            { "High/Low Bands", "indHighLowBands"},
            { "Historical Volatility", "indHistoricalVolatility" },
            { "Hull Moving Average", "indWeightedMovingAverage" },
            { "Ichimoku Clouds", "indStochasticMomentumIndex"},
            { "Intraday Momentum Index", "indIntradayMomentumIndex" },
            { "Keltner Channel", "indKeltnerChannel" },
            { "Klinger Volume Oscillator", "indKlingerVolumeOscillator" },
            { "Linear Regression Forecast","indLinearRegressionForecast" },
            { "Linear Regression Intercept", "indLinearRegressionIntercept"},
            { "Linear Regression R-Squared", "indLinearRegressionRSquared"},
            { "Linear Regression Slope", "indLinearRegressionSlope"},
            { "MACD", "indMACD" },
            { "MACD Histogram", "indMACDHistogram"},
            { "Market Facilitation Index", "indMarketFacilitationIndex"},
            { "Mass Index", "indMassIndex" },
            { "Median Price", "indMedian" },
            { "Momentum Oscillator", "indMomentumOscillator" },
            { "Money Flow Index", "indMoneyFlowIndex"},
            { "Moving Average Envelope", "indMovingAverageEnvelope"},
            { "Negative Volume Index", "indNegativeVolumeIndex" },
            { "On Balance Volume","indOnBalanceVolume"},
            { "Parabolic SAR","indParabolicSAR" },
            { "Performance Index", "indPerformanceIndex"},
            { "Positive Volume Index", "indPositiveVolumeIndex"},
            { "Pretty Good Oscillator", "indPrettyGoodOscillator"},
            { "Price Oscillator", "indPriceOscillator"},
            { "Price ROC", "indPriceROC"},
            { "Price Volume Trend", "indPriceVolumeTrend"},
            { "Prime Number Bands", "indPrimeNumberBands"},
            { "Prime Number Oscillator", "indPrimeNumberOscillator"},
            { "QStick", "indQStick" },
            { "Rainbow Oscillator", "indRainbowOscillator"},
            { "Random Walk Index", "indRandomWalkIndex"},
            { "RAVI", "indRAVI" },
            { "Relative Strength Index", "indRelativeStrengthIndex"},
            { "Schaff Trend Cycle", "indSchaffTrendCycle"},
            { "Simple Moving Average", "indSimpleMovingAverage"},
            { "Standard Deviation", "indStandardDeviation"},
            { "STARC", "indSTARC" },
            { "Stochastic Momentum Index", "indStochasticMomentumIndex"},
            { "Stochastic Oscillator", "indStochasticOscillator"},
            { "Supertrend", "indSchaffTrendCycle"},
            { "Swing Index", "indSwingIndex"},
            { "Trade Volume Index", "indTradeVolumeIndex"},
            { "Time Series Moving Average", "indTimeSeriesMovingAverage"},
            { "Triangular Moving Average", "indTriangularMovingAverage"},
            { "TRIX", "indTRIX" },
            { "True Range", "indTrueRange"},
            { "Twiggs Money Flow", "indTwiggsMoneyFlow"},
            { "Typical Price", "indTypicalPrice"},
            { "Ultimate Oscillator", "indUltimateOscillator"},
            { "Variable Moving Average", "indVariableMovingAverage"},
            { "Vertical Horizontal Filter","indVerticalHorizontalFilter" },
            { "VIDYA Moving Average", "indVIDYA"},
            { "Volume Oscillator", "indVolumeOscillator"},
            { "Volume ROC", "indVolumeROC"},
            { "Volume Weighted Moving Average", "indVolumeWeightedMovingAverage"},
            { "Weighted Close", "indWeightedClose" },
            { "Weighted Moving Average", "indWeightedMovingAverage"},
            { "Welles Wilder Smoothing", "indWellesWilderSmoothing"},
            { "Williams %R", "indWilliamsPctR" },
            { "Williams Accumulation Distribution", "indWilliamsAccumulationDistribution"}
        };

        /// <summary>
        /// Maps the same kind of display names to short labels. The entry order differs from
        /// IndicatorPiStockChartxMap, so match entries by key, not by position.
        /// </summary>
        public static Dictionary<string,string> IndicatorNameMapped = new Dictionary<string, string>
        {
            { "Accumulative Swing Index", "ACC SWING"} ,
            { "Aroon", "AROON" },
            { "Aroon Oscillator", "AROON OSC"},
            { "Bollinger Bands", "BB"},
            { "Center of Gravity", "COG"},
            { "Chaikin Money Flow", "CHAIKIN MF"},
            { "Chaikin Volatility", "CHAIKIN VOL"},
            { "Chande Forecast Oscillator", "CHANDE FCST"},
            { "Chande Momentum Oscillator", "CHANDE MTM" },
            { "Commodity Channel Index", "CCI" },
            { "Comparative RSI", "CRS"},
            { "Coppock Curve", "COPPOCK" },
            { "Detrended Price Oscillator", "DETRENDED"},
            { "Directional Movement System", "DMS"},
            { "Donchian Channel", "DC"},
            { "Ease Of Movement", "EOM" },
            { "Ehler Fisher Transform", "EHLER FISHER"},
            { "Elder Force Index", "ELDER FI" },
            { "Elder Ray Bear Power", "ELDER BEAR"},
            { "Elder Ray Bull Power", "ELDER BULL"},
            { "Elder Thermometer", "ELDER THERMO"},
            { "Exponential Moving Average", "EMA"},
            { "Fractal Chaos Bands","FCB" },
            { "Fractal Chaos Oscillator", "FCO"},
            { "Gopalakrishnan Range Index", "GOPAL RI"},
            { "High Minus Low", "HIGH-LOW"},
            { "High/Low Bands", "HLB"},
            { "Historical Volatility", "HIST VOL" },
            { "Hull Moving Average", "HMA" },
            { "Intraday Momentum Index", "INTRADAY MTM" },
            { "Ichimoku Clouds", "IC"},
            { "Keltner Channel", "KELTNER" },
            { "Klinger Volume Oscillator", "KLINGER" },
            { "Linear Regression Forecast","LR FCST" },
            { "Linear Regression Intercept", "LR INCPT"},
            { "Linear Regression R-Squared", "LR R2"},
            { "Linear Regression Slope", "LR SLOPE"},
            { "MACD", "MACD" },
            { "MACD Histogram", "MACD HIST" },
            { "Market Facilitation Index", "MARKET FI"},
            { "Mass Index", "MASS IDX" },
            { "Median Price", "MED PRICE" },
            { "Momentum Oscillator", "MOMENTUM" },
            { "Money Flow Index", "M FLOW"},
            { "Moving Average Envelope", "MA ENV"},
            { "Negative Volume Index", "NEG VOL" },
            { "On Balance Volume","BAL VOL" },
            { "Parabolic SAR","PSAR" },
            { "Performance Index", "PERFORMANCE IDX"},
            { "Positive Volume Index", "+ VOL IDX"},
            { "Pretty Good Oscillator", "PRETTY GOOD"},
            { "Price Oscillator", "PRICE OSC"},
            { "Price ROC", "PRICE ROC"},
            { "Price Volume Trend", "PRICE VOL"},
            { "Prime Number Bands", "PNB"},
            { "Prime Number Oscillator", "PNO"},
            { "QStick", "QSTICK" },
            { "Rainbow Oscillator", "RAINBOW"},
            { "Random Walk Index", "RWI"},
            { "RAVI", "RAVI" },
            { "Relative Strength Index", "RSI"},
            { "Schaff Trend Cycle", "SCHAFF"},
            { "Simple Moving Average", "SMA"},
            { "Standard Deviation", "SD"},
            { "STARC", "STARC" },
            { "Stochastic Momentum Index", "STCH MTM"},
            { "Stochastic Oscillator", "STOCH "},
            { "Supertrend", "STR"},
            { "Swing Index", "SWING"},
            { "Trade Volume Index", "TRADE VOL"},
            { "Time Series Moving Average", "TIME MA"},
            { "Triangular Moving Average", "TRIANGULAR MA"},
            { "TRIX", "TRIX" },
            { "True Range", "TR"},
            { "Average True Range", "ATR"},
            { "Twiggs Money Flow", "TWIGGS"},
            { "Typical Price", "TP"},
            { "Ultimate Oscillator", "ULTIMATE"},
            { "Variable Moving Average", "VMA"},
            { "Vertical Horizontal Filter","VERTICAL HF" },
            { "VIDYA Moving Average", "VIDYA"},
            { "Volume Oscillator", "VOLUME OSC"},
            { "Volume ROC", "VOLUME ROC"},
            { "Volume Weighted Moving Average", "VWMA"},
            { "Weighted Close", "WEIGHTED" },
            { "Weighted Moving Average", "WEIGHTED MA"},
            { "Welles Wilder Smoothing", "WELLES"},
            { "Williams %R", "WPR" },
            { "Williams Accumulation Distribution", "W ACC DIST"}
        };

        /// <summary>
        /// Counts of minutes offered. A value not in the list, such as 7, is not offered.
        /// </summary>
        public static List<int> ChartMinuteTimeFrame = new List<int>()
        {
            1,2,3,4,5,10,15,20,30
        };

        /// <summary>
        /// Counts of hours offered.
        /// </summary>
        public static List<int> ChartHourTimeFrame = new List<int>()
        {
            1,2,4,6,8
        };

        /// <summary>
        /// Counts of weeks offered.
        /// </summary>
        public static List<int> ChartWeekTimeFrame = new List<int>()
        {
            1,2,4
        };

        #endregion

        public const double StopLossRange = 1.5;

        /// <summary>
        /// This and cstTimeZone are Windows time zone IDs usable with
        /// TimeZoneInfo.FindSystemTimeZoneById; despite the names, these IDs cover daylight saving
        /// time as well.
        /// </summary>
        public const string estTimeZone = "Eastern Standard Time";

        public const string cstTimeZone = "Central Standard Time";

        #region Funtions

        /// <summary>
        /// Overlays settings from client.ini onto the broker defaults. If the file is absent,
        /// nothing is changed and no update check runs. Exceptions from DNS, Uri or conversion
        /// calls are not caught here and propagate to SetClientVariables.
        /// </summary>
        private static void loadini()
        {
            // A relative path, resolved against the process working directory, not against
            // Application.StartupPath as SymbolInfo.dat is.
            string filepath = "client.ini";
            if (File.Exists(filepath))
            {
                var ini = new IniFile();
                ini.Load(filepath);

                // Read first because the FEED_URL step below depends on it.
                IsLive = Convert.ToBoolean(ini.GetKeyValue("LIVE", "VALUE"));
                _sebiLink = ini.GetKeyValue("URL_SEBI", "VALUE");
                _bseLink = ini.GetKeyValue("URL_BSE", "VALUE");
                _nseLink = ini.GetKeyValue("URL_NSE", "VALUE");
                _mcxLink = ini.GetKeyValue("URL_MCX", "VALUE");
                _fmcLink = ini.GetKeyValue("URL_FMC", "VALUE");
                // Fixed here rather than read from the ini file.
                _piQALink = "http://help.example/category/qa";
                _optcalc = ini.GetKeyValue("URL_OptCal", "VALUE");
                _corporateActionLink = ini.GetKeyValue("URL_Forthcoming_Corporate_Actions", "VALUE");
                _masterLink = ini.GetKeyValue("URL_LINK", "VALUE");
                _newListingLink = ini.GetKeyValue("URL_New_Listing", "VALUE");
            
                ServerIp = ini.GetKeyValue("ENV_SETTINGS", "DATA_SERVER_ADDR");
                // Resolves SERVER_ADDR through DNS and keeps the first address as text; that text
                // may be an IPv6 address. A failed lookup throws, and an empty address list throws
                // IndexOutOfRangeException.
                winser = Dns.GetHostEntry(ini.GetKeyValue("ENV_SETTINGS", "SERVER_ADDR")).AddressList[0].ToString();
                _brokerId = ini.GetKeyValue("BROKER ID", "DETAILS");
                _registrationDetail = ini.GetKeyValue("REGISTRATION DETAILS", "DETAILS");

                PUser = Convert.ToBoolean(ini.GetKeyValue("BRIDGE", "VALUE"));
                MWCheck = Convert.ToBoolean(ini.GetKeyValue("MW", "VALUE"));
                // An exact, case-sensitive comparison with "TRUE".
                EAadmin = ini.GetKeyValue("SCANNER_EA_ADMIN", "VALUE") == "TRUE";

                // Copies the compiled-in default, which is true unless changed before this runs.
                localdb = use_local;
                data_server = new Uri(ini.GetKeyValue("DATA_SERVER", "VALUE"));

                // When LIVE is false, feed_server keeps the broker default set before loadini.
                if (IsLive)
                {
                    feed_server = ini.GetKeyValue("FEED_URL", "VALUE");
                }
                _piUpdateLink = ini.GetKeyValue("PIUPDATE", "PATH");
                MulticastGroup = ini.GetKeyValue("MULTICAST", "GROUP");
                MulticastAddress = ini.GetKeyValue("MULTICAST", "ADDRESS");
                // A missing or non-numeric PORT either yields 0 or throws, following
                // Convert.ToInt32.
                MulticastPort = Convert.ToInt32(ini.GetKeyValue("MULTICAST", "PORT"));

                // Runs last so that winser and BrokerName, which form the update URL, are already
                // set.
                UpdateApp();
            }
        }

        /// <summary>
        /// Shows the updater dialog when a newer build is published. message is true for a
        /// user-requested check; then every outcome is reported, while a startup call stays silent
        /// except for update types 0 and 1. Every exception from the check is swallowed.
        /// </summary>
        public static void UpdateApp(bool message = false)
        {
            try
            {
                if (CheckUpdateIsavailable())
                {
                    // Type 2 updates are offered only when the user asks; a silent startup check
                    // returns here.
                    if (_updatetype == 2 && !message)
                        return;

                    // The using block disposes the dialog once ShowDialog returns.
                    using (var up = new M4.Forms.PiUpdater(_piUpdateLink))
                    {
                        // Types 0 and 2 offer a deferrable update with a "Later" button.
                        if (_updatetype == 0 || _updatetype == 2)
                        {
                            up.PiupdaterText1.Text = "New Update is available.";
                            up.PiupdaterText2.Text = "Do You want to download?";
                            up.piupdaterNo.Text = "Later";
                        }
                        else if (_updatetype == 1)
                        {
                            // Type 1 relabels the decline button as exiting the application. Any
                            // other type shows the dialog with its default texts.
                            up.PiupdaterText1.Text = "Critical Update is available.";
                            up.piupdaterNo.Text = "Exit " + Global.AppName;
                        }
                        up.StartPosition = FormStartPosition.CenterScreen;
                        up.TopMost = true;
                        // ShowDialog blocks the caller until the user closes the dialog.
                        up.ShowDialog();
                    }
                }
                else
                {
                    if (message)
                        MessageBox.Show("This version of " + Global.AppName + " is latest,no new update is available!", Global.AppName);

                }
            }
            catch (Exception)
            {
                // Reached on any failure, including network errors, timeouts, malformed version
                // text or missing tokens, so the user sees this message instead of an error.
                if (message)
                    MessageBox.Show("No " + Global.AppName + " Update is available, please try later!", Global.AppName);
            }
        }

        /// <summary>
        /// Returns true when the published build date is later than the compiled-in one. As a side
        /// effect it overwrites _piUpdateLink and, only when true, _updatetype. Any failure throws
        /// to the caller.
        /// </summary>
        static private bool CheckUpdateIsavailable()
        {
            // Only the part after the hyphen is compared; the dotted number before it is ignored.
            var currentVersion = "1.0.0.0-10092020".Split('-');
            // The host is winser, which loadini filled with a resolved IP address, and the path
            // includes BrokerName, so both must be set before this call.
            var request = (HttpWebRequest)WebRequest.Create("https://" + winser + "/zion/" + BrokerName + "/updatezionplus.txt");
            // A 5000 millisecond limit on GetResponse; exceeding it throws a WebException.
            request.Timeout = 5000;
            // A null separator splits on any whitespace, and empty entries are kept, so "\r\n"
            // between tokens inserts an empty token and shifts the indexes. Token 0 is
            // version-date, token 1 the download link and token 2 the update type.
            var updateInfo = new StreamReader(request.GetResponse().GetResponseStream()).ReadToEnd().Split((char[])null);
            // Token 0 needs a hyphen; without one, index 1 below throws IndexOutOfRangeException.
            var updateVersion = updateInfo[0].Split('-');
            // Stored before the comparison, so the link changes even when no update is offered.
            _piUpdateLink = updateInfo[1];
            // Both date parts must be exactly eight digits in ddMMyyyy order; anything else throws
            // FormatException.
            var currentDateVersion = DateTime.ParseExact(currentVersion[1], "ddMMyyyy", CultureInfo.InvariantCulture);
            var updateDateVersion = DateTime.ParseExact(updateVersion[1], "ddMMyyyy", CultureInfo.InvariantCulture);
            // A strict comparison, so an equal date counts as no update.
            if (currentDateVersion < updateDateVersion)
            {
                // Parsed from token 2; a missing or non-numeric token throws and leaves
                // _updatetype unchanged.
                _updatetype = Convert.ToInt16(updateInfo[2]);
                return true;
            }
            else
                return false;
        }

        #region Setting Client Variables
        /// <summary>
        /// Applies branding, endpoint defaults and client.ini values for a known broker key. Order
        /// matters: defaults are set first, loadini may override them and run the update check, and
        /// values assigned after loadini always win.
        /// </summary>
        public static void SetClientVariables(string brokerName)
        {
            // Assigned before the switch because the update check inside loadini builds its URL
            // from it.
            BrokerName = brokerName;

            // An exact, case-sensitive match. An unknown key falls to default, which leaves every
            // other field at its previous value and never reads client.ini.
            switch (brokerName)
            {
                case "bralavel":
                    AppName = "Cash Plus";

                    // Path.Combine with a single argument returns it unchanged, so the path is the
                    // executable's folder followed by Brokers and the broker folder. If the file
                    // is missing, IconPath keeps its relative default.
                    if (new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\app.ico").Exists)
                        IconPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\app.ico";

                    // Same pattern for the splash image, with the same fallback to the relative
                    // default.
                    if (new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\splash.png").Exists)
                        Splash = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\splash.png";

                    // A default that loadini replaces from FEED_URL when LIVE is true.
                    feed_server = "cash.broker-one.example";
                    data_port = "5021";
                    ServerPort = Convert.ToInt32(data_port);
                    REG_DETAILS = "Bralavel";
                    // Cleared so an address from an earlier call cannot carry over; loadini
                    // refills it only when client.ini exists.
                    winser = "";
                    // Runs after the defaults so ini values override them, and before the lines
                    // below, which overwrite anything it set for the same fields.
                    loadini();

                    versiondate = "01/08/2020";
                    AboutText = "v1.0.0.0";
                    PayInUrl = "";
                    PayOutUrl = "";

                    // Built after loadini so it uses the resolved winser. When client.ini is
                    // absent, winser is empty and the URL has no host.
                    WebServiceUrl = "http://" + winser + "/Service.asmx";
                    ActiveNewsFeeds = "http://www.forbes.com/business/index.xml\r\nhttp://www.forbes.com/markets/index.xml\r\nhttp://rss.businessweek.com/bw_rss/bwdaily\r\nhttp://rss.businessweek.com/bw_rss/bwdaily\r\nhttp://rss.businessweek.com/bw_rss/asiaindex";

                    break;

                // The same step sequence as the previous case with different literals; changes to
                // the order in one case need to be mirrored in the other.
                case "lordavel":
                    AppName = "Priratra Client";

                    if (new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\app.ico").Exists)
                        IconPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\app.ico";

                    if (new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\splash.png").Exists)
                        Splash = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) + @"\Brokers\\" + brokerName + @"\splash.png";

                    feed_server = "trader.broker-two.example";
                    data_port = "5021";
                    ServerPort = Convert.ToInt32(data_port);
                    REG_DETAILS = "Lordavel";
                    winser = "";
                    loadini();

                    versiondate = "10/09/2020";
                    AboutText = "v1.0.0.0";
                    PayInUrl = "";
                    PayOutUrl = "";

                    // As in the previous case, built only after loadini has resolved winser.
                    WebServiceUrl = "http://" + winser + "/Service.asmx";
                    ActiveNewsFeeds = "http://www.forbes.com/business/index.xml\r\nhttp://www.forbes.com/markets/index.xml\r\nhttp://rss.businessweek.com/bw_rss/bwdaily\r\nhttp://rss.businessweek.com/bw_rss/bwdaily\r\nhttp://rss.businessweek.com/bw_rss/asiaindex";

                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Local Environment TimeZones
        /// <summary>
        /// Rebuilds symbolTimeZones from SymbolInfo.dat in the executable's folder. Every error
        /// ends loading silently, and the entries read so far are kept.
        /// </summary>
        internal static void LoadTimeZones()
        {
            try
            {
                // Cleared first so a reload replaces entries instead of merging them; a missing
                // file therefore leaves the map empty.
                symbolTimeZones.Clear();

                StreamReader tzr = new StreamReader(Application.StartupPath + @"\SymbolInfo.dat");
                while (!tzr.EndOfStream)
                {
                    // Splits on commas and keeps only the first two fields. A line without a comma
                    // throws IndexOutOfRangeException, and a repeated symbol makes Add throw
                    // ArgumentException; either one stops the loop.
                    string[] details = tzr.ReadLine().Split(',');
                    symbolTimeZones.Add(details[0], details[1]);
                }
                tzr.Close();
            }
            catch
            {
            }
        }
        #endregion

        #region Color to UInt Converter
        /// <summary>
        /// Packs a color into ARGB order, alpha in the top byte. For example, A=255, R=16, G=32,
        /// B=64 gives 0xFF102040. An alpha of 128 or more makes the shifted int negative, and the
        /// unchecked cast to uint keeps the same bits.
        /// </summary>
        public static uint ColorToUInt(Color color)
        {
            return (uint)((color.A << 24) | (color.R << 16) | (color.G << 8) | (color.B << 0));
        }
        #endregion

        #region Save StartupTimeZones
        /// <summary>
        /// Overwrites SymbolInfo.dat with one "symbol,zone" line per entry, the format
        /// LoadTimeZones reads. A zone text containing a comma would come back cut at that comma.
        /// Errors are swallowed.
        /// </summary>
        internal static void SaveTimeZones()
        {
            try
            {
                StreamWriter tzw = new StreamWriter(Application.StartupPath + @"\SymbolInfo.dat");
                foreach (string symbol in symbolTimeZones.Keys)
                {
                    tzw.WriteLine(symbol + "," + symbolTimeZones[symbol]);
                }
                tzw.Close();
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Downloads a URL's body as text, bypassing the system proxy because Proxy is null. It
        /// returns an empty string on a WebException or a null stream; other exception types
        /// propagate.
        /// </summary>
        public static string OpenURL(string URL)
        {
            string response = "";

            try
            {
                WebClient client = new WebClient() { Proxy = null };

                Stream strm = client.OpenRead(URL);
                if (strm == null) return "";

                StreamReader sr2 = new StreamReader(strm);
                // StreamReader defaults to UTF-8 and switches encoding only when a byte order mark
                // is present.
                response = sr2.ReadToEnd();
            }
            catch (System.Net.WebException)
            {
                return response;
            }

            return response;
        }

        /// <summary>
        /// Replaces any existing contract.log in the given folder with one line holding today's
        /// local date as dd-MM-yyyy. A missing folder throws DirectoryNotFoundException.
        /// </summary>
        public static void WriteContractLog(string directory)
        {
            using (StreamWriter w = File.CreateText(Path.Combine(directory, "contract.log")))
            {
                w.WriteLine("{0:dd-MM-yyyy}", DateTime.Now);
            }
        }

        /// <summary>
        /// Returns the session start as HH:mm text. For example, "CDS" gives "09:00" and "MCX"
        /// gives "10:00". Every other value, including "mcx" because the comparison is
        /// case-sensitive, gives "09:15".
        /// </summary>
        public static string ReturnExchangeStartTime(string exchange)
        {
            string st = "09:15";

            if (exchange == "CDS")
                st = "09:00";

            else if (exchange == "MCX")
                st = "10:00";

            return st;
        }

        /// <summary>
        /// The matching session end: "CDS" gives "17:00", "MCX" gives "23:55", and any other value
        /// gives "15:30".
        /// </summary>
        public static string ReturnExchangeEndTime(string exchange)
        {
            string et = "15:30";

            if (exchange == "CDS")
                et = "17:00";

            else if (exchange == "MCX")
                et = "23:55";

            return et;
        }
        /// <summary>
        /// Uses Json.NET's default settings. Malformed JSON throws a JsonException to the caller.
        /// </summary>
        public static T JsonDeserialize<T>(string response)
        {
            return JsonConvert.DeserializeObject<T>(response);
        }

        #endregion
    }
}
