using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json.Linq;

namespace M4.User_Controls
{
    /// <summary>
    /// The positions view: the broker's net positions of the login, one row per exchange, token
    /// and product, reloaded on every position update the broker sends.
    /// </summary>
    public class ctlHoldings : UserControl
    {
        private static ctlHoldings _instance;

        /// <summary>
        /// The positions last fetched, keyed by exchange, token and product (read by the PiBridge).
        /// </summary>
        internal static Dictionary<string, Position> PositionsMap = new Dictionary<string, Position>();

        /// <summary>
        /// The same positions keyed by trading symbol.
        /// </summary>
        internal Dictionary<string, Position> _openPositionsList = new Dictionary<string, Position>();

        private readonly frmMain _main;
        private readonly DDFDataManager _ctlData;
        private string _filter;

        internal NDataGridView AdminPositionDataGridView;
        private NButton btnConvertPosition;
        private NButton btnRefresh;
        private Panel pnlButtons;

        /// <summary>
        /// Grid columns: name (as in Global.AdminPosColumnList), header, number format.
        /// </summary>
        private static readonly string[,] PositionColumns =
        {
            { "ExchangeSeg", "Exchange", "" }, { "accountId", "Client Id", "" }, { "EntityName", "Symbol", "" },
            { "productType", "Product", "" }, { "tradingSymbol", "Trading Symbol", "" }, { "NetBuyQty", "Net Buy Qty", "" },
            { "overallBuyAvgPrice", "Buy Avg", "0.00##" }, { "NetSellQty", "Net Sell Qty", "" },
            { "overallSellAvgPrice", "Sell Avg", "0.00##" }, { "NetQty", "Net Qty", "" },
            { "LastTradedPrice", "LTP", "0.00##" }, { "PreviousClose", "Prev Close", "0.00##" },
            { "MarkToMarket", "MTM", "0.00" }, { "NetBuyValue", "Net Buy Value", "0.00" },
            { "NetSellValue", "Net Sell Value", "0.00" }, { "NetValue", "Net Value", "0.00" },
            { "UnRealizedM2M", "Unrealized M2M", "0.00" }, { "BuyQty", "Day Buy Qty", "" },
            { "BuyValue", "Day Buy Value", "0.00" }, { "SellQty", "Day Sell Qty", "" },
            { "SellValue", "Day Sell Value", "0.00" }, { "CfBuyQty", "CF Buy Qty", "" }, { "CfSellQty", "CF Sell Qty", "" },
            { "CfBuyAmount", "CF Buy Amount", "0.00" }, { "CfSellAmount", "CF Sell Amount", "0.00" },
            { "RealizedM2M", "Realized M2M", "0.00" }, { "PosHoldType", "Day/CF", "" }, { "token", "Token", "" }
        };

        public ctlHoldings()
        {
            InitializeComponent();
        }

        private ctlHoldings(frmMain main, DDFDataManager ctlData) : this()
        {
            _main = main;
            _ctlData = ctlData;
            _main._octopusInstance.MarketDataSource.PositionUpdateEvent += MarketDataSource_PositionUpdateEvent;
            // Unsubscribed on dispose, so the event source no longer holds or calls a disposed
            // view.
            Disposed += (s, e) => _main._octopusInstance.MarketDataSource.PositionUpdateEvent -= MarketDataSource_PositionUpdateEvent;
            FetchPositions();
        }

        /// <summary>
        /// Single shared view; a new one is built once the old one is disposed.
        /// </summary>
        public static ctlHoldings GetInstance(frmMain main, DDFDataManager ctlData)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new ctlHoldings(main, ctlData);
                // its handle is made at once, so that a view not shown yet (made for the snap quote
                // or the PiBridge) still reloads on the broker's position updates
                _instance.CreateControl();
            }
            return _instance;
        }

        /// <summary>
        /// Shows only the positions whose trading symbol starts with the given text.
        /// </summary>
        internal void ShowDataWithFiltersFromAnyModule(string tradingsymbol = null)
        {
            // Null keeps the current filter; an empty string shows every row.
            if (tradingsymbol != null)
            {
                _filter = tradingsymbol;
                ApplyFilter();
            }
        }

        private void ApplyFilter()
        {
            // A row holding the current cell cannot be hidden, so the current cell is cleared
            // first.
            AdminPositionDataGridView.CurrentCell = null;
            foreach (DataGridViewRow row in AdminPositionDataGridView.Rows)
            {
                row.Visible = string.IsNullOrEmpty(_filter) ||
                              Convert.ToString(row.Cells["tradingSymbol"].Value).StartsWith(_filter, StringComparison.OrdinalIgnoreCase);
            }
        }

        private void MarketDataSource_PositionUpdateEvent(string loginId)
        {
            // Updates come off the UI thread.
            if (IsHandleCreated && !IsDisposed)
            {
                // BeginInvoke needs a window handle; an update arriving before one exists or after
                // disposal is dropped.
                BeginInvoke((MethodInvoker)FetchPositions);
            }
        }

        private static double Num(JToken position, string key)
        {
            // A missing or null field counts as 0.
            return (double?)position[key] ?? 0;
        }

        /// <summary>
        /// Reloads the grid and both position maps from the broker's positions.
        /// </summary>
        private async void FetchPositions()
        {
            JObject reply = JObject.Parse(await _main.api1.PositionsAsync(UserProfile.LoginId));
            if ((string)reply["status"] != "success")
            {
                MessageBox.Show("Positions not fetched. Error reason : " + reply["message"], Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var map = new Dictionary<string, Position>();
            var open = new Dictionary<string, Position>();
            // Cleared only after a success reply; a failed fetch keeps the old rows and maps.
            AdminPositionDataGridView.Rows.Clear();
            foreach (JToken p in reply.SelectToken("data.positions") ?? new JArray())
            {
                string exchange = (string)p["exchange"], token = (string)p["instrument_token"];
                string tradingSymbol = (string)p["trading_symbol"], product = (string)p["product"];
                double buyQty = Num(p, "buy_quantity"), sellQty = Num(p, "sell_quantity");
                double cfBuyQty = Num(p, "cf_buy_quantity"), cfSellQty = Num(p, "cf_sell_quantity");
                double buyValue = Num(p, "buy_amount"), sellValue = Num(p, "sell_amount");
                double cfBuyAmount = Num(p, "cf_buy_amount"), cfSellAmount = Num(p, "cf_sell_amount");
                double ltp = Num(p, "ltp"), close = Num(p, "previous_close");
                double realized = Num(p, "realized_mtm"), unrealized = Num(p, "unrealized_mtm");

                // Net figures add today's and carried-forward trades: buy 10, cf buy 5, sell 3
                // gives net buy 15, net sell 3, net qty 12.
                double netBuyQty = buyQty + cfBuyQty, netSellQty = sellQty + cfSellQty, netQty = netBuyQty - netSellQty;
                double netBuyValue = buyValue + cfBuyAmount, netSellValue = sellValue + cfSellAmount;
                // Zero quantity gives an average of 0 instead of a division by zero; 1500 over 15
                // gives 100.
                double buyAvg = netBuyQty > 0 ? netBuyValue / netBuyQty : 0;
                double sellAvg = netSellQty > 0 ? netSellValue / netSellQty : 0;
                // Today's quantity is what a "DAY" conversion moves; a position with none left
                // today converts its carried-forward quantity.
                string holdType = buyQty != sellQty ? "DAY" : cfBuyQty != cfSellQty ? "CF" : "";

                // Cells follow PositionColumns. Quantities are stored as int because
                // btnConvertPosition_Click unboxes them as int; Net Value is sell value minus buy
                // value and MTM is realized plus unrealized.
                AdminPositionDataGridView.Rows.Add(exchange, (string)p["client_id"], (string)p["symbol"], product, tradingSymbol,
                    (int)netBuyQty, buyAvg, (int)netSellQty, sellAvg, (int)netQty, ltp, close, realized + unrealized,
                    netBuyValue, netSellValue, netSellValue - netBuyValue, unrealized, (int)buyQty, buyValue, (int)sellQty,
                    sellValue, (int)cfBuyQty, (int)cfSellQty, cfBuyAmount, cfSellAmount, realized, holdType, token);

                // TradeType is B for a net long, S for a net short, empty when flat; the average
                // price follows the side.
                var position = new Position
                {
                    Exchange = exchange,
                    TradingSymbol = tradingSymbol,
                    Symbol = (string)p["symbol"],
                    ClientId = (string)p["client_id"],
                    Product = product,
                    TradeType = netQty > 0 ? "B" : netQty < 0 ? "S" : "",
                    AvgPrice = netQty > 0 ? buyAvg : netQty < 0 ? sellAvg : 0,
                    ClosingPrice = close,
                    BuyAvgPrice = buyAvg,
                    SellAvgPrice = sellAvg,
                    FillBuyQty = (int)buyQty,
                    FillSellQty = (int)sellQty,
                    FillBuyAmount = buyValue,
                    FillSellAmount = sellValue,
                    CfBuyQty = (int)cfBuyQty,
                    CfSellQty = (int)cfSellQty
                };
                // A later row with the same exchange, token and product overwrites the earlier
                // one.
                map[exchange + ":" + token + ":" + product] = position;
                // Products of one trading symbol share this key, so only the last in the reply is
                // kept.
                open[tradingSymbol] = position;
            }
            PositionsMap = map;
            _openPositionsList = open;
            // Rebuilt rows start visible; the stored filter is applied to them again.
            ApplyFilter();
        }

        /// <summary>
        /// Opens ConvertPosition for the selected position with its open day (or else carried
        /// forward) quantity and side.
        /// </summary>
        private void btnConvertPosition_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = AdminPositionDataGridView.SelectedRows.Cast<DataGridViewRow>().FirstOrDefault();
            // Nothing happens without a selection or for a flat position (empty Day/CF).
            if (row == null || Convert.ToString(row.Cells["PosHoldType"].Value) == "")
            {
                return;
            }
            var contract = _ctlData.ReturnContractGivenExchangeAndToken(Convert.ToString(row.Cells["ExchangeSeg"].Value), Convert.ToString(row.Cells["token"].Value));
            if (contract == null)
            {
                return;
            }
            bool day = Convert.ToString(row.Cells["PosHoldType"].Value) == "DAY";
            // The sign gives the side: day buy 10, sell 4 converts 6 as BUY; buy 2, sell 5
            // converts 3 as SELL.
            int quantity = day ? (int)row.Cells["BuyQty"].Value - (int)row.Cells["SellQty"].Value
                               : (int)row.Cells["CfBuyQty"].Value - (int)row.Cells["CfSellQty"].Value;
            var convert = ConvertPosition.GetInstance(this, contract, day ? "Daywise" : "Netwise",
                Convert.ToString(row.Cells["productType"].Value), quantity > 0 ? "BUY" : "SELL", Math.Abs(quantity), _main);
            // The form may already be visible; Show is called only if not, and Activate brings it
            // to front.
            if (!convert.Visible)
            {
                convert.Show(_main);
            }
            convert.Activate();
        }

        /// <summary>
        /// Clears the symbol filter and reloads the positions.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refresh drops the filter, so the reload shows every position.
            _filter = null;
            FetchPositions();
        }

        private void InitializeComponent()
        {
            this.AdminPositionDataGridView = new NDataGridView();
            this.pnlButtons = new Panel();
            this.btnConvertPosition = new NButton();
            this.btnRefresh = new NButton();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // AdminPositionDataGridView
            // 
            this.AdminPositionDataGridView.AllowUserToAddRows = false;
            this.AdminPositionDataGridView.AllowUserToDeleteRows = false;
            this.AdminPositionDataGridView.AllowUserToOrderColumns = true;
            this.AdminPositionDataGridView.AllowUserToResizeRows = false;
            this.AdminPositionDataGridView.Dock = DockStyle.Fill;
            this.AdminPositionDataGridView.MultiSelect = false;
            this.AdminPositionDataGridView.Name = "AdminPositionDataGridView";
            this.AdminPositionDataGridView.ReadOnly = true;
            this.AdminPositionDataGridView.RowHeadersVisible = false;
            this.AdminPositionDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            for (int i = 0; i < PositionColumns.GetLength(0); i++)
            {
                var column = new DataGridViewTextBoxColumn { Name = PositionColumns[i, 0], HeaderText = PositionColumns[i, 1] };
                column.DefaultCellStyle.Format = PositionColumns[i, 2];
                this.AdminPositionDataGridView.Columns.Add(column);
            }
            this.AdminPositionDataGridView.Columns["token"].Visible = false;
            // 
            // btnConvertPosition
            // 
            this.btnConvertPosition.Location = new System.Drawing.Point(3, 3);
            this.btnConvertPosition.Name = "btnConvertPosition";
            this.btnConvertPosition.Size = new System.Drawing.Size(120, 26);
            this.btnConvertPosition.Text = "Convert Position";
            this.btnConvertPosition.Click += new EventHandler(this.btnConvertPosition_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(129, 3);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(80, 26);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnConvertPosition);
            this.pnlButtons.Controls.Add(this.btnRefresh);
            this.pnlButtons.Dock = DockStyle.Top;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(800, 32);
            // 
            // ctlHoldings
            // 
            this.Controls.Add(this.AdminPositionDataGridView);
            this.Controls.Add(this.pnlButtons);
            this.Name = "ctlHoldings";
            this.Size = new System.Drawing.Size(800, 400);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
