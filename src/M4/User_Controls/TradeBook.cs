/*
 * Shows the user's trades in a grid backed by one DataTable. A single shared instance, made
 * through GetInstance, fetches the trade list from the API when it is built or refreshed, and then
 * prepends each live trade that the market data source pushes. Each fetch or live trade reruns
 * tbFilter, which binds either the full table sorted newest first or a filtered copy, and then
 * UpdateFooterValues, which recounts the grid rows into buy and sell totals and the header count.
 * A second filter works inside the grid: it inserts an editable top row, and the text typed there
 * hides rows that don't match; FilterFlagComplete, cntObject and PreviousControl track its state.
 * Key previews add hotkeys that act on the selected row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using M4.DataFeed;
using M4.ExpandableDataGridView;
using M4.Forms;
using Newtonsoft.Json;
using Obbetro;

namespace M4.User_Controls
{
    public partial class TradeBook : UserControl
    {
        /// <summary>
        /// Single shared instance returned by GetInstance; nothing here clears it, so the main
        /// window and data manager passed on the first call stay bound to it.
        /// </summary>
        private static TradeBook _instance;
        /// <summary>
        /// Native PeekMessage, used by RemovePendingMessages with remove set to 1 to take queued
        /// character messages off this control's queue.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool PeekMessage([In, Out] ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        /// <summary>
        /// Main window; it supplies the API client, the market data source, the saved column
        /// settings, speech output and the menus that the hotkeys click.
        /// </summary>
        private readonly frmMain _main;
        private readonly Dictionary<string, Order> _tradeOrders = new Dictionary<string, Order>();

        private readonly Dictionary<string, TreeGridNode> _tradesDataGridViewRows =
            new Dictionary<string, TreeGridNode>();

        /// <summary>
        /// Unix epoch shifted by 5 h 30 min. Adding server seconds to it gives a wall-clock time
        /// with no ToLocalTime step. Fetched rows use this base, while live rows
        /// (MarketDataSource_TradeUpdateEvent) use Global.UnixBaseTimeOrders with ToLocalTime, so
        /// both must yield the same clock for the tb_updateTime DESC sort to interleave them.
        /// </summary>
        private DateTime _baseTime = new DateTime(1970, 1, 1, 5, 30, 0);
        /// <summary>
        /// Map from header text to visibility, rebuilt on every header click and handed to the
        /// column profile dialog.
        /// </summary>
        private Dictionary<string, bool> _columnVisibility = new Dictionary<string, bool>();

        /// <summary>
        /// Buy and sell totals recomputed by UpdateFooterValues; the values multiply quantity by
        /// the MCX lot ratio, the price and the contract multiplier.
        /// </summary>
        private int _buyQty;
        /// <summary>
        /// Scaled buy quantity; UpdateFooterValues adds to it without clearing it first, so it
        /// accumulates across every recount, as does _localSellQty.
        /// </summary>
        private int _localBuyQty;
        private int _sellQty;
        private int _localSellQty;
        private double _buyVal;
        private double _sellVal;
        /// <summary>
        /// Contract lookup used to check each trade's exchange and token, choose the price
        /// precision and read the MCX lot ratios.
        /// </summary>
        private DDFDataManager _ctlData;
        /// <summary>
        /// Grid that last received a header click; it is passed to the column profile dialog.
        /// </summary>
        private DataGridView _dataGrid;
        /// <summary>
        /// Saved column settings from the main window. ctlTradeBook_Load reads one comma-separated
        /// entry per column: a visible flag, a display index and an optional width.
        /// </summary>
        private string[] _columnVisible;    // Columns Visiblity
        /// <summary>
        /// Master table of all trades; new rows go in at index 0, and both filters read from this
        /// table.
        /// </summary>
        DataTable datatable = new DataTable();
        /// <summary>
        /// Copy built by tbFilter or ShowDataWithFiltersFromAnyModule; rows added to datatable
        /// later do not appear in it until the filter runs again.
        /// </summary>
        DataTable tradebookFilter = new DataTable();
        /// <summary>
        /// True while the editable filter row sits at grid row 0; UpdateFooterValues then skips
        /// that row and leaves it out of the count.
        /// </summary>
        private bool FilterFlagComplete;
        /// <summary>
        /// Set by ProcessCmdKey when the latest command key was Escape; the grid filter ignores
        /// text changes while it is set.
        /// </summary>
        private bool _escapekey;
        /// <summary>
        /// Editor control of the filter row; its Name is set to the column being edited, so
        /// TextChanged knows which cells to compare.
        /// </summary>
        internal Control cntObject;
        /// <summary>
        /// Set to the grid when Leave closed the filter row, which lets FilterData skip reopening
        /// it once.
        /// </summary>
        internal Control PreviousControl;

        /// <summary>
        /// Designer-style instance held by the main window until the menu opens the book through
        /// GetInstance.
        /// </summary>
        public TradeBook()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the live instance: it stores the dependencies, creates the bound columns, wires
        /// the menu handlers and starts the first fetch.
        /// </summary>
        private TradeBook(frmMain main,DDFDataManager ctlData)
        {
            _ctlData = ctlData;
            _main = main;
            // Stored before InitializeComponent; ctlTradeBook_Load applies it when the control
            // first loads.
            _columnVisible = main.TradeBookColumnVisible;    // Columns Visiblity
            InitializeComponent();
            gboxTrades.Dock = DockStyle.Fill;

            _buyQty = 0;
            _buyVal = 0.00d;
            _sellQty = 0;
            _sellVal = 0.00d;

            // Binds datatable before any fetch, so the column names used by
            // LoadDataGridProperties, the filters and the cell lookups already exist.
            LoadDataTable();
            // Mono rebuilds the bound columns on docking and on each new data source, dropping their headers.
            tradeBookDataGrid.DataBindingComplete += (s, e) => LoadDataGridProperties();

            // The context menu commands are wired here and not in InitializeComponent, so the
            // parameterless constructor leaves them without handlers.
            chooseColumnsToolStripMenuItem.Click += tradeBookCMS_ItemClicked;
            writeToExceToolStripMenuItem.Click += writeToExceToolStripMenuItem_Click;
            bestFitAllToolStripMenuItem.Click += BestFitAllToolStripMenuItem_Click;

            // Runs asynchronously; the constructor returns before trades arrive. It attaches the
            // trade updates, which reach the UI thread through the handle made here first.
            CreateHandle();
            FetchTrades();

            // Turns on double buffering through an extension method, since the DataGridView
            // property of that name is protected.
            tradeBookDataGrid.DoubleBuffered(true);

            // Right-aligns the header cell of each column whose trimmed header text equals one of
            // the listed strings exactly.
            foreach (DataGridViewColumn col in tradeBookDataGrid.Columns)
            {
                if (col.HeaderText.Trim() == "Traded qty" || col.HeaderText.Trim() == "Trade price" || col.HeaderText.Trim() == "Tradeid" ||
                    col.HeaderText.Trim() == "Oms orderid" || col.HeaderText.Trim() == "Exchange orderid")
                {
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }
        }

        /// <summary>
        /// Only delegates to AddColumns; calling it a second time would throw, because DataTable
        /// rejects a duplicate column name.
        /// </summary>
        private void LoadDataTable()
       {
            AddColumns();
        }

        /// <summary>
        /// Defines the schema. Its column names double as grid column names, and the filter
        /// expressions, sorts and cell lookups elsewhere all use them.
        /// </summary>
        private void AddColumns()
        {
            datatable.Columns.Add("clientid", Type.GetType("System.String"));
            datatable.Columns.Add("userid", Type.GetType("System.String"));
            datatable.Columns.Add("tb_exchange", Type.GetType("System.String"));
            datatable.Columns.Add("proclient", Type.GetType("System.String"));
            datatable.Columns.Add("tb_trdSymbol", Type.GetType("System.String"));
            // Typed columns convert the values assigned to them; a value that cannot convert makes
            // the row assignment throw.
            datatable.Columns.Add("tb_instruToken", Type.GetType("System.Int32"));
            datatable.Columns.Add("tb_txnType", Type.GetType("System.String"));
            datatable.Columns.Add("tb_productType", Type.GetType("System.String"));
            datatable.Columns.Add("tb_tradedQty", Type.GetType("System.Int32"));
            datatable.Columns.Add("remainingqty", Type.GetType("System.Int32"));
            // Decimal column, so the formatted price strings written to it are converted back to
            // decimal values when assigned.
            datatable.Columns.Add("tb_trdPrice", Type.GetType("System.Decimal"));
            // DateTime column; every rebinding sorts on it newest first, which interleaves fetched
            // and live rows.
            datatable.Columns.Add("tb_updateTime", Type.GetType("System.DateTime"));
            datatable.Columns.Add("tb_trdId", Type.GetType("System.Int32"));
            datatable.Columns.Add("tb_omsOrderId", Type.GetType("System.String"));
            datatable.Columns.Add("tb_exchangeOrderId", Type.GetType("System.Int64"));

            // Binding generates one grid column per table column, named after it; the next call
            // then replaces the header texts with readable ones.
            tradeBookDataGrid.DataSource = datatable;
            LoadDataGridProperties();
        }

        // Headers for Headers
        void LoadDataGridProperties()
        {
            // Columns["name"] returns null for a missing column and the assignment then throws, so
            // this may run only once the table schema is bound.
            tradeBookDataGrid.Columns["clientid"].HeaderText = "Client Id";
            tradeBookDataGrid.Columns["userid"].HeaderText = "User Id";
            // tb_exchange is shown as Segment, which matches the Segment filter option that
            // tbFilter maps to this column.
            tradeBookDataGrid.Columns["tb_exchange"].HeaderText = "Segment";
            tradeBookDataGrid.Columns["proclient"].HeaderText = "Pro/Cli";
            tradeBookDataGrid.Columns["tb_trdSymbol"].HeaderText = "Trading Symbol";
            tradeBookDataGrid.Columns["tb_instruToken"].HeaderText = "Token";
            tradeBookDataGrid.Columns["tb_txnType"].HeaderText = "Buy/Sell";
            tradeBookDataGrid.Columns["tb_productType"].HeaderText = "Product Type";
            tradeBookDataGrid.Columns["tb_tradedQty"].HeaderText = "Traded Qty";
            tradeBookDataGrid.Columns["remainingqty"].HeaderText = "Remaining Qty";
            tradeBookDataGrid.Columns["tb_trdPrice"].HeaderText = "Trade Price";
            tradeBookDataGrid.Columns["tb_updateTime"].HeaderText = "Update Time";
            tradeBookDataGrid.Columns["tb_trdId"].HeaderText = "Trade Id";
            tradeBookDataGrid.Columns["tb_omsOrderId"].HeaderText = "Order Id";
            tradeBookDataGrid.Columns["tb_exchangeOrderId"].HeaderText = "Exchange Order Id";
        }
        private void BestFitAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sizes each column once to fit all of its cells, header included; later rows do not
            // resize it.
            tradeBookDataGrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

        }
        /// <summary>
        /// Records whether the current command key is Escape before normal processing, so that text
        /// changes caused by an Escape are skipped by the grid filter.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                _escapekey = true;
            }
            else
            {
                _escapekey = false;
            }
            return base.ProcessCmdKey(ref msg, keyData);

        }

        /// <summary>
        /// async void, so callers such as the constructor and Refresh cannot await it; the rows
        /// arrive later, after the awaited API call completes.
        /// </summary>
        private async void FetchTrades()
        {
            // Detached first so repeated refreshes never stack a second handler.
            _main._octopusInstance.MarketDataSource.TradeUpdateEvent -= MarketDataSource_TradeUpdateEvent;
            _main._octopusInstance.MarketDataSource.TradeUpdateEvent += MarketDataSource_TradeUpdateEvent;

            // The response is read as a JSON object holding either errors or status, message and
            // data.trades.
            var tradesJSON = await _main.api1.TradesAsync(UserProfile.LoginId);

            // Values come back as Json.NET tokens used through dynamic; a key missing from the
            // dictionary makes its indexer throw.
            var data = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(tradesJSON);

            dynamic dataObject = null;

            // An errors object takes precedence over status; its detail text, if present, is added
            // to the message box.
            if (data.ContainsKey("errors"))

            {
                var Message = "Error occurred: ";
                dynamic errors = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(data["errors"].ToString());
                if (errors.ContainsKey("detail"))
                    Message += errors["detail"];
                MessageBox.Show(Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            else if (data["status"] == "success" && data["message"].Trim() == "No Trades")
            {
                // A success whose message is No Trades leaves the table untouched, so the rows
                // from an earlier fetch stay on screen.
                return;
            }

            else if (data["status"] == "success")
            {
                // The trades array is serialized again and parsed by Global.JsonDeserialize. The
                // table is cleared only on this path, so a failed refresh keeps the old rows.
                dataObject = Global.JsonDeserialize<object>((string)JsonConvert.SerializeObject(data["data"]["trades"]));
                datatable.Rows.Clear();
            }

            else if ((data["status"] == "error"))
            {
                // An unauthorised message ends the process with exit code 0 once the box is
                // closed; any other error is only reported, and the current rows stay.
                if (JsonConvert.SerializeObject(data["message"]).ToString().ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                    Environment.Exit(0);

                }

                MessageBox.Show($@" Trade book not fetched. Error reason : +  {JsonConvert.SerializeObject(data["message"])}.");
                return;
            }

            var count = 0;

            if (dataObject != null)
            {
                // Each row is inserted at index 0, so the API order is reversed: trades A, B, C
                // end up shown as C, B, A.
                foreach (dynamic trade in dataObject)
                {
                    var exchange = Convert.ToString(trade["exchange"]);
                    var token = trade["instrument_token"];

                    var scrip = _ctlData.ReturnContractGivenExchangeAndToken(exchange, Convert.ToString(token));

                    // A trade whose exchange and token resolve to no known contract is skipped, so
                    // the grid can hold fewer rows than the API returned.
                    if (scrip == null) continue;

                    var strFormat = "{0:0.00}";
                    // Contracts with precision 4 show four decimals, so 12.3 becomes 12.3000; all
                    // others show two, 12.30.
                    if (scrip.LPrecision == 4)
                        strFormat = "{0:0.0000}";

                    var preProCli = trade["pro_cli"];       // Pro/Cli

                    ProCli proCliA;                //  Pro/Cli
                    // When pro_cli does not parse, TryParse leaves proCliA at the enum's default
                    // value, and the row is still added.
                    Enum.TryParse<ProCli>(preProCli.ToString(), out proCliA);

                    var rows = datatable.NewRow();
                    rows["clientid"] = trade["client_id"].ToString();
                    rows["userid"] = trade["login_id"].ToString();
                    rows["tb_exchange"] = trade["exchange"];         // segment
                    // The enum goes into a string column, so the cell holds the enum's name.
                    rows["proclient"] = proCliA;    // Pro/Cli
                    rows["tb_trdSymbol"] = trade["trading_symbol"];  // trading symbol                    
                    rows["tb_instruToken"] = trade["instrument_token"];      // token
                    rows["tb_txnType"] = trade["order_side"];   // buy /sell
                    rows["tb_tradedQty"] = trade["trade_quantity"];
                    // remaining_quantity is cast to int explicitly, while the other fields rely on
                    // the column's own conversion.
                    rows["remainingqty"] = (int)trade["remaining_quantity"];
                    rows["tb_trdPrice"] = String.Format(strFormat, trade["trade_price"]);
                    rows["tb_trdId"] = trade["trade_number"];
                    rows["tb_omsOrderId"] = trade["oms_order_id"];
                    rows["tb_exchangeOrderId"] = trade["exchange_order_id"];
                    rows["tb_productType"] = trade["product"];   // product type
                    rows["tb_updateTime"] =
                        _baseTime.AddSeconds((long)trade["exchange_time"]);

                    datatable.Rows.InsertAt(rows, 0); // insert row at top of datagridview
                    count++;
                }
                // Binds the same table again; tbFilter right after may swap in a filtered copy.
                tradeBookDataGrid.DataSource = datatable;
                tbFilter();
                UpdateFooterValues();
            }
        }


        /// <summary>
        /// Constructs only on the first call; later calls ignore both arguments and return the
        /// existing instance.
        /// </summary>
        public static TradeBook GetInstance(frmMain main, DDFDataManager ctlData)
        {
            return _instance ?? (_instance = new TradeBook(main,ctlData));
        }

        private void UpdateFooterValues()
        {
            // Reads the grid rows, so a call from another thread is posted to the UI thread and
            // returns before the recount runs.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)UpdateFooterValues);
                return;
            }

            // Totals are rebuilt from scratch over the rows the grid currently binds, which after
            // tbFilter may be the filtered copy; rows hidden by the grid filter still count.
            _buyQty = 0;
            _buyVal = 0.00d;
            _sellQty = 0;
            _sellVal = 0.00d;
            int temp_i = 0;

            foreach (DataGridViewRow row in tradeBookDataGrid.Rows)
            {
                // While the filter row is open it is row 0, so the first row is skipped.
                if (FilterFlagComplete && temp_i == 0)
                {
                    temp_i = temp_i + 1;
                    continue;
                }
                var exchange = row.Cells["tb_exchange"].Value.ToString();
                var instrumentToken = row.Cells["tb_instruToken"].Value.ToString();

                var scrip = _ctlData.ReturnContractGivenExchangeAndToken(exchange, instrumentToken);

                if (scrip == null) continue;

                var buySell = row.Cells["tb_txnType"].Value.ToString();
                // The stored price is read back as text and parsed with the current culture.
                var tradedQty = Convert.ToInt32(row.Cells["tb_tradedQty"].Value.ToString());
                var tradedPrice = Convert.ToDouble(row.Cells["tb_trdPrice"].Value.ToString());

                var ratio = 1;

                // For an exchange name containing MCX, the lot size from mcxRatios scales quantity
                // and value, and the lookup throws if the symbol has no entry. Example: 2 at
                // 100.50 with lot size 10 and multiplier 1 gives a buy value of 2 × 10 × 100.50 ×
                // 1 = 2010.
                if (exchange.Contains("MCX"))
                    ratio = _ctlData.mcxRatios[scrip.StrSymbolName].LotSize;

                // A side other than exactly BUY or SELL is left out of the totals but still
                // counted in the header.
                switch (buySell)
                {
                    case "BUY":
                        _buyQty += tradedQty;
                        _localBuyQty += (tradedQty*ratio*scrip.LMultiplier);
                        _buyVal += tradedQty * ratio * tradedPrice * scrip.LMultiplier;
                        break;
                    case "SELL":
                        _sellQty += tradedQty;
                        _localSellQty += (tradedQty*ratio*scrip.LMultiplier);
                        _sellVal += tradedQty * ratio * tradedPrice * scrip.LMultiplier;
                        break;
                }
            }

            // The header shows the row count, minus one for the filter row while it is open.
            if (FilterFlagComplete)
            {
                gboxTrades.HeaderItem.Text = "Trades [" + (tradeBookDataGrid.Rows.Count - 1) + "]";
            }
            else
            {
                gboxTrades.HeaderItem.Text = "Trades [" + tradeBookDataGrid.Rows.Count + "]";
            }
        }

        /// <summary>
        /// Handles a pushed trade: it moves to the UI thread, then builds and prepends a row the
        /// way FetchTrades does for one fetched trade.
        /// </summary>
        private void MarketDataSource_TradeUpdateEvent(TradeUpdate tradeObj)
        {

            if (InvokeRequired)
            {
                // The posted call re-enters this method on the UI thread, so the rest of the work
                // runs once, there.
                BeginInvoke((MethodInvoker)(() =>
                {
                    MarketDataSource_TradeUpdateEvent(tradeObj);

                }));
                return;
            }

            var scrip = _ctlData.ReturnContractGivenExchangeAndToken(tradeObj.Exchange, tradeObj.InstrumentToken.ToString());

            // A trade for an unknown contract is dropped without notice.
            if (scrip == null) return;

            var strFormat = scrip.LPrecision == 4 ? "{0:0.0000}" : "{0:0.00}";

            var symbolRow = datatable.NewRow();
            symbolRow["clientid"] = tradeObj.ClientId;
            symbolRow["userid"] = tradeObj.LoginId;
            // Live rows always get CLIENT for Pro/Cli, while fetched rows take the value from the
            // trade.
            symbolRow["proclient"] = "CLIENT";
            symbolRow["remainingqty"] = tradeObj.RemQty;
            symbolRow["tb_exchange"] = tradeObj.Exchange;
            symbolRow["tb_trdSymbol"] = tradeObj.TradingSymbol;
            symbolRow["tb_instruToken"] = tradeObj.InstrumentToken;
            symbolRow["tb_txnType"] = tradeObj.OrderSide;
            symbolRow["tb_tradedQty"] = tradeObj.TradeQuantity;
            symbolRow["tb_trdPrice"] = String.Format(strFormat, tradeObj.TradePrice);
            symbolRow["tb_trdId"] = tradeObj.TradeNumber;
            symbolRow["tb_omsOrderId"] = tradeObj.OmsOrderId;
            symbolRow["tb_exchangeOrderId"] = tradeObj.ExchangeOrderId;
            symbolRow["tb_productType"] = tradeObj.Product;
            symbolRow["tb_updateTime"] = Global.UnixBaseTimeOrders.AddSeconds(tradeObj.TradeTime).ToLocalTime();
            datatable.Rows.InsertAt(symbolRow, 0); // insert row at top of datagridview
            // The new row reaches the screen through tbFilter; with a filter active the copy is
            // rebuilt, so the trade shows only if it matches.
            tbFilter();
            UpdateFooterValues();
            // Announces the fill through the main window's speech, with the quantity and symbol in
            // brackets.
            _main.Speak("an order has been updated to, filled ,[" + Convert.ToString(symbolRow["tb_tradedQty"]) + "],shares of,symbol,[" + tradeObj.TradingSymbol + "]");

        }

        #region UI Events

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Reloads the whole book; the rows are replaced only if the API answers with a trade
            // list.
            FetchTrades();
        }

        private void tradeBookDataGrid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var d = sender as DataGridView;
            if (d != null)
            {
                int totalColumn = d.Columns.Count;
                // Any header click, left or right, rebuilds the map from every column, so the
                // dialog receives the current state.
                _columnVisibility.Clear();
                for (int counter = 0; counter < totalColumn; counter++)
                {
                    var key = d.Columns[counter].HeaderText;
                    // A column whose header text is exactly UserId is left out of the map.
                    if (key != "UserId")
                    {
                        _columnVisibility[key] = d.Columns[counter].Visible;
                    }
                }
            }

            _dataGrid = d;
            // Only a right click whose hit test reports a column header opens the Choose Columns
            // menu at the cursor.
            if (e.Button == MouseButtons.Right && tradeBookDataGrid.HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader)
            {
                tradeBookCMS.Show(Cursor.Position);   // to show in cursor position
            }
        }
        private void tradeBookCMS_ItemClicked(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // Opens the column profile dialog modally on the grid from the last header click;
            // _dataGrid stays null until a header has been clicked.
            using (var frm = new M4.Forms.frmColumnProfile(_dataGrid, _columnVisibility))
            {
                frm.TopMost = true;
                frm.ShowDialog();
            }
        }


        private void writeToExceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tradeBookDataGrid.WriteToExcel();

        }

        private void tradeBookDataGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Ignores clicks that are not right clicks, empty grids and clicks on the header row,
            // whose index is -1.
            if (e.Button != MouseButtons.Right || tradeBookDataGrid.Rows.Count <= 0 || e.RowIndex == -1) return;
            // Moving the current cell first makes the clicked row the target of the hotkeys and
            // the export before the menu opens.
            tradeBookDataGrid.CurrentCell = tradeBookDataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            tradeBookDataGrid.Rows[e.RowIndex].Selected = true;
            tradeBookDataGrid.Focus();
            writeToExceToolStripMenuItem.Enabled = true;
            TradeBookCtms.Show(tradeBookDataGrid, Cursor.Position);   // to show in cursor position
        }

        private void ctlTradeBook_Load(object sender, EventArgs e)
        {
            var index = 0;

            // Settings apply only when _columnVisible has exactly one more entry than
            // Global.TradeBookColumnList; for example, 15 names need 16 entries. Otherwise the
            // default layout stays.
            if (_columnVisible == null || Global.TradeBookColumnList.Count != _columnVisible.Length - 1) return;

            foreach (var colName in Global.TradeBookColumnList)
            {
                var dataGridViewColumn = tradeBookDataGrid.Columns[colName];
                // Entries pair with names by position: the name at index n reads entry n, even
                // when its column is missing.
                var visibilityValues = _columnVisible[index].Split(',');
                index++;

                if (dataGridViewColumn == null) continue;

                // Any first field other than 0 makes the column visible.
                dataGridViewColumn.Visible = visibilityValues[0].Trim() != "0";

                // An unparsable second field leaves the display order unchanged; a third field,
                // when present, sets the width and throws if it is not numeric.
                if (Int16.TryParse(visibilityValues[1].Trim(), out short columnDisplayIndex))
                {
                    dataGridViewColumn.DisplayIndex = columnDisplayIndex;
                }
                if (visibilityValues.Count() > 2) dataGridViewColumn.Width = (int)Convert.ToInt16(visibilityValues[2]);
            }
        }
        #endregion
        /// <summary>
        /// Sees key messages meant for child controls before they handle them, and turns key-down
        /// messages into KeyEventArgs for TrappedKeyDown.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            const int WM_SYSKEYDOWN = 0x0104;
            const int WM_KEYDOWN = 0x0100;
            const int WM_CHAR = 0x0102;
            const int WM_SYSCHAR = 0x0106;
            const int WM_IME_CHAR = 0x0286;
            KeyEventArgs e = null;

            // Character messages pass straight through; every other message is turned into key
            // data with the current modifier keys ORed in.
            if ((m.Msg != WM_CHAR) && (m.Msg != WM_SYSCHAR) && (m.Msg != WM_IME_CHAR))
            {
                e = new KeyEventArgs((Keys)(long)m.WParam | ModifierKeys);

                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                    TrappedKeyDown(e);

                // When a hotkey suppresses its key press, the queued character messages are
                // drained, so the key does not also type into the focused control.
                if (e.SuppressKeyPress)
                {
                    RemovePendingMessages(WM_CHAR, WM_CHAR);
                    RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                    RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                }

                // Setting SuppressKeyPress also sets Handled, so a suppressed hotkey ends preview
                // processing here and returns true.
                if (e.Handled) return e.Handled;
            }

            return base.ProcessKeyPreview(ref m);

        }
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            // Skipped once the control is disposed.
            if (!IsDisposed)
            {
                var msg = default(MSG);
                IntPtr hWnd = Handle;

                try
                {
                    // Loops until PeekMessage finds no message in the range; the final argument 1
                    // removes each message as it is read.
                    while (PeekMessage(ref msg, new HandleRef(this, hWnd), msgMin, msgMax, 1)) { }
                }
                // No user32 off Windows (Mono): there is no native queue to drain.
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { }
            }
        }

        #region US40347-TradeBook-HotKeyActions

        private void TrappedKeyDown(KeyEventArgs e)
        {
            // Acts on the first selected row: F1 or numeric plus opens a buy order, and F2 or
            // numeric minus opens a sell order, each with quantity 1 and product CNC.
            if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2 || e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract)
            {
                var side = "BUY";
                if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Subtract)
                    side = "SELL";

                var frm = frmOrder.GetInstance(_ctlData, _main);
                var selectedRows = tradeBookDataGrid.SelectedRows;
                if (selectedRows == null || selectedRows.Count <= 0) return;
                var row = selectedRows[0];
                var trdsymbol = row.Cells["tb_trdSymbol"].Value.ToString();
                var exchange = row.Cells["tb_exchange"].Value.ToString();
                // An empty exchange, an unknown symbol or a SPREAD contract opens no order.
                if (string.IsNullOrEmpty(exchange)) return;
                var selected = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
                if (selected == null || selected.MarketType == "SPREAD") return;
                var qty = 1;
                // A contract whose StrTrdSymbol is null is passed on as null.
                frm.FrmNewOrder(selected.StrTrdSymbol == null ? null : selected, side, qty,
                    "CNC", false);
            }

            // F6 with Shift, Alt or Control alone does not open a snap quote. Modifiers is
            // compared as a whole, so a combination such as Ctrl+Shift still opens one.
            if (e.KeyCode == Keys.F6 && e.Modifiers != Keys.Shift && e.Modifiers != Keys.Alt && e.Modifiers != Keys.Control)
                openSnapQuote();

            // F3 hands the selected symbol, or null when nothing is selected, to the main window
            // and opens the order book.
            if (e.KeyCode == Keys.F3)
            {
                _main.OrderSymbolForFilter =
                    tradeBookDataGrid.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["tb_trdSymbol"].Value)).FirstOrDefault();
                _main.mnuOrderbook.PerformClick();
                e.SuppressKeyPress = true;
            }

            // F8 resets to the full table, newest first, and clears both filter inputs; setting
            // the combo to All also runs cboFilter_SelectedIndexChanged when the selection
            // changes.
            if(e.KeyCode == Keys.F8)
            {
                datatable.DefaultView.Sort = "tb_updateTime DESC";
                tradeBookDataGrid.DataSource = datatable;
                cboFilter.SelectedItem = "All";
                txtFilter.Text = "";
                e.SuppressKeyPress = true;
            }

            // Alt+F6 hands the selected symbol to the main window and opens holdings.
            if (e.KeyCode == Keys.F6 && e.Modifiers == Keys.Alt )
            {
                _main.PositionSymbolForFilter =
tradeBookDataGrid.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["tb_trdSymbol"].Value)).FirstOrDefault();
                _main.mnuRmsHoldings.PerformClick();
                e.SuppressKeyPress = true;
            }

        }


        /// <summary>
        /// Opens a new snap quote window on each call for the selected row's contract, at the last
        /// saved position if one is stored.
        /// </summary>
        private void openSnapQuote()
        {
            var selectedRows = tradeBookDataGrid.SelectedRows;
            if (selectedRows == null || selectedRows.Count <= 0) return;
            var row = selectedRows[0];
            var trdsymbol = row.Cells["tb_trdSymbol"].Value.ToString();
            var exchange = row.Cells["tb_exchange"].Value.ToString();
            var m_SelectedScrip = this._main.m_ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
            M4.Forms.frmSnapQuote frmSnapQuote = new M4.Forms.frmSnapQuote(this._main.m_ctlData, m_SelectedScrip, this._main);
            // Throws if the contract lookup returns null or if ExchangeMap has no entry for its
            // exchange.
            frmSnapQuote.Text = "SnapQuote: " + Global.ExchangeMap[m_SelectedScrip.Exchange] + ", " + trdsymbol;
            frmSnapQuote.ContractData = m_SelectedScrip;
            if (!(M4.Properties.Settings.Default.LastPositionSnapQuote.IsEmpty))
            {
                frmSnapQuote.StartPosition = FormStartPosition.Manual;
                frmSnapQuote.Location = M4.Properties.Settings.Default.LastPositionSnapQuote;
            }
            frmSnapQuote.Show();
            // Focus goes to the symbol box after Show, once the window exists.
            frmSnapQuote.cboSymbol.Focus();
        }
        #endregion

        private void ctmLinktoexcel_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // Ctrl+E command of m_ContextMenuStrip; it exports the same way as Write to Excel.
            tradeBookDataGrid.WriteToExcel();
        }

        #region UI Work
                    // UI Work
        internal void ShowDataWithFiltersFromAnyModule(string tradingsymbol = null)
        {
            // Other modules call this with a symbol to show only that symbol's trades; null does
            // nothing.
            if(tradingsymbol != null)
            {
                // The combo must be set before the text, because its change handler clears
                // txtFilter.
                cboFilter.SelectedItem = "Trading Symbol";
                txtFilter.Text = tradingsymbol;

                DataView dv = new DataView(datatable);
                // Prefix match: AB matches ABC and ABD. The value is escaped, so brackets,
                // wildcards and quotes in the symbol match as themselves.
                dv.RowFilter = string.Format("tb_trdSymbol LIKE '{0}%'", EscapeLikeValue(tradingsymbol));
                // ToTable copies the matches, so later live trades join this view only when the
                // filter runs again.
                tradebookFilter = dv.ToTable();
                tradebookFilter.DefaultView.Sort = "tb_updateTime DESC";
                tradeBookDataGrid.DataSource = tradebookFilter;
            }
            
        }

        // For FDF Use
        private void FilterData()
        {
            // Toggles the grid filter row. When closed, it inserts an editable light-blue row 0
            // and makes the data rows read-only; when open, it unhides all rows and removes row 0.
            // Any exception is swallowed, and the state stays as far as the code got.
            try
            {
                // Nothing happens on an empty grid.
                if (tradeBookDataGrid.Rows.Count > 0)
                {
                    if (FilterFlagComplete == false)
                    {
                        cntObject = null;

                        // tradeBookDataGrid_Leave sets PreviousControl when it has already closed
                        // the filter row. A button click that caused that Leave then only clears
                        // the marker instead of reopening the row.
                        if (tradeBookDataGrid == PreviousControl)
                        {
                            PreviousControl = null;
                            return;
                        }

                        DataGridViewRow _newRow = new DataGridViewRow();
                        // Inserted straight into the grid's rows, not into the data table, so
                        // datatable never contains it.
                        tradeBookDataGrid.Rows.Insert(0, _newRow);
                        tradeBookDataGrid.Rows[0].DefaultCellStyle.BackColor = System.Drawing.Color.LightBlue;
                        // EditOnEnter starts editing in row 0 as soon as a cell gets focus;
                        // EditingControlShowing then hooks the editor.
                        tradeBookDataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
                        tradeBookDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                        FilterFlagComplete = true;
                        tradeBookDataGrid.ReadOnly = false;

                        for (int i = 0; i < tradeBookDataGrid.Rows.Count; i++)
                        {
                            tradeBookDataGrid.Rows[i].Visible = true;
                            if (i == 0)
                            {
                                tradeBookDataGrid.Rows[i].ReadOnly = false;
                            }
                            else
                            {
                                tradeBookDataGrid.Rows[i].ReadOnly = true;
                            }
                        }
                    }
                    else if (FilterFlagComplete == true)
                    {
                        // Closing unhides every row before removing the filter row, so no row
                        // stays hidden by the last filter text.
                        foreach (DataGridViewRow _curr in tradeBookDataGrid.Rows)
                        {
                            _curr.Visible = true;
                        }
                        if (tradeBookDataGrid.Rows.Count > 0)
                        {
                            tradeBookDataGrid.Rows.RemoveAt(0);
                        }

                        FilterFlagComplete = false;
                        tradeBookDataGrid.ReadOnly = true;
                        PreviousControl = null;

                    }
                }
            }
            catch (Exception) { }
        }
        private void btnFilterComplete_Click(object sender, EventArgs e)
        {
            FilterData();
        }


        private void tradeBookDataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Each time a filter cell opens an editor, the control is renamed after its column and
            // subscribed to TextChanged.
            if (FilterFlagComplete)
            {
                cntObject = e.Control;
                cntObject.Name = tradeBookDataGrid.Columns[tradeBookDataGrid.CurrentCell.ColumnIndex].Name;
                cntObject.TextChanged += tradeBookDataGrid_TextChanged;
            }
        }
        private void tradeBookDataGrid_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Filters as the user types in row 0: rows whose cell in the edited column
                // contains the text, ignoring case, stay visible. Example: typing bu keeps BUY and
                // hides SELL.
                if (cntObject != null && (!_escapekey))
                {
                    if (cntObject.Text != string.Empty)
                    {

                        int temp_i = 0;
                        foreach (DataGridViewRow Item in tradeBookDataGrid.Rows)
                        {
                            // Every row is made visible first, so each keystroke filters from the
                            // full set.
                            Item.Visible = true;
                            if (temp_i == 0)
                            {
                                temp_i = temp_i + 1;
                                continue;
                            }
                            // Rows with a null or empty cell in that column stay visible.
                            if (Item.Cells[cntObject.Name].Value != null && !string.IsNullOrEmpty(Item.Cells[cntObject.Name].Value.ToString()))
                            {
                                if (Item.Cells[cntObject.Name].Value.ToString().ToUpper().Contains(cntObject.Text.ToUpper()))
                                {
                                    Item.Visible = true;
                                }
                                else
                                {
                                    Item.Visible = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Clearing the text closes the filter: all rows reappear, row 0 is removed
                        // and the grid becomes read-only again.
                        foreach (DataGridViewRow _curr in tradeBookDataGrid.Rows)
                        {
                            _curr.Visible = true;
                        }
                        if (FilterFlagComplete)
                        {
                            if (tradeBookDataGrid.Rows.Count > 0)
                            {
                                tradeBookDataGrid.Rows.RemoveAt(0);
                            }
                            tradeBookDataGrid.ReadOnly = true;
                            FilterFlagComplete = false;
                            PreviousControl = null;
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion
        #region FilterPanelEvents
        private void cboFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing All rebinds the full table, newest first, provided it has rows. Any choice
            // clears the text, and Clear does not run tbFilter, which is driven by KeyUp, so a
            // filtered binding stays until the next key or trade.
            if (cboFilter.SelectedItem.ToString() == "All" && datatable.Rows.Count > 0)
            {

                this.datatable.DefaultView.Sort = "tb_updateTime DESC";
                tradeBookDataGrid.DataSource = datatable;
            }
            txtFilter.Clear();
        }

        private void txtFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only letters, digits and backspace reach the text box, so typing never puts spaces
            // or punctuation into the LIKE value.
            e.Handled = !char.IsLetter(e.KeyChar) && e.KeyChar != '\b' && !char.IsNumber(e.KeyChar);
        }

        private void txtFilter_KeyUp(object sender, KeyEventArgs e)
        {
            // Filters again on every key release, navigation keys included.
            tbFilter();
        }

        private void tbFilter()
        {
            if (datatable != null && cboFilter.SelectedItem != null)
            {
                // Maps the combo text to a column by lower-casing it and removing
                // non-alphanumerics, so Trading Symbol becomes tradingsymbol, Buy/Sell buysell and
                // Segment segment; each is then replaced by its table column name.
                string columnname = Regex.Replace(cboFilter.SelectedItem.ToString().ToLower(), @"[^0-9a-zA-Z]+", "");
                if (columnname == "tradingsymbol")
                {
                    columnname = "tb_trdSymbol";
                }
                else if (columnname == "buysell")
                {
                    columnname = "tb_txnType";
                }
                else if (columnname == "segment")
                {
                    columnname = "tb_exchange";
                }
                var query = txtFilter.Text.ToString();
                // All, or an empty query, rebinds the full table sorted newest first.
                if ((columnname.ToString() == "all" || (string.IsNullOrEmpty(query))))
                {
                    this.datatable.DefaultView.Sort = "tb_updateTime DESC";
                    tradeBookDataGrid.DataSource = datatable;
                    return;

                }
                else
                {
                    // An empty table keeps whatever binding is current.
                    if (datatable.Rows.Count > 0)
                    {
                        DataView dv = new DataView(datatable);
                        // Builds, for example, tb_txnType LIKE 'B%' for the query B; this is a
                        // prefix match that ignores case under the default DataTable settings.
                        dv.RowFilter = string.Format(columnname + " LIKE '{0}%'", EscapeLikeValue(query));
                        tradebookFilter = dv.ToTable();
                        // The sort is set on the copy's default view, which is what the grid shows
                        // once the table is bound.
                        tradebookFilter.DefaultView.Sort = "tb_updateTime DESC";
                        tradeBookDataGrid.DataSource = tradebookFilter;
                    }
                }
            }
        }

        /// <summary>
        /// Escapes a value for a DataView LIKE pattern: [, ], * and % are wrapped in brackets and a
        /// quote is doubled, so a*b'c becomes a[*]b''c. Null or empty is returned unchanged.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;

            var escaped = new StringBuilder(value.Length);
            foreach (var ch in value)
            {
                switch (ch)
                {
                    case '[':
                    case ']':
                    case '*':
                    case '%':
                        escaped.Append('[').Append(ch).Append(']');
                        break;
                    case '\'':
                        escaped.Append("''");
                        break;
                    default:
                        escaped.Append(ch);
                        break;
                }
            }
            return escaped.ToString();
        }

        private void cboFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            var cb = sender as ComboBox;

            if (cb == null) return;

            // Typing in the drop-down list selects the first item that starts with the typed
            // prefix.
            AutoSearch(cb, e, false);
        }
        private static void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            // Backspace with the caret at or before position 1 clears the text; any other
            // backspace is left to the combo.
            if (e.KeyChar == 8)
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                }
                return;
            }

            // A selection start outside the text stops here without handling the key.
            if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0)
            {
                return;
            }

            string sFindStr;
            // With no selection the key extends the whole text; otherwise it replaces everything
            // from the selection start. Example: typing S on empty text searches S and selects
            // Segment.
            if (xcb.SelectionLength == 0)
                sFindStr = xcb.Text + e.KeyChar;
            else
                sFindStr = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar;

            int Pos = xcb.FindString(sFindStr);
            // On a match the item is selected and the part after the prefix is highlighted; every
            // other key is swallowed, so the choice moves only through matches.
            if ((Pos != -1))
            {
                xcb.SelectedText = "";
                xcb.SelectedIndex = Pos;
                xcb.SelectionStart = sFindStr.Length;
                xcb.SelectionLength = xcb.Text.Length;
                e.Handled = true;
                return;
            }

            e.Handled = true;
        }
        #endregion

        private void tradeBookDataGrid_Leave(object sender, EventArgs e)
        {
            // When focus leaves the grid with no filter text, an open filter row is closed and
            // PreviousControl is set, so the next FilterData call does not reopen it at once.
            if (cntObject == null || cntObject.Text == string.Empty)
            {
                if (FilterFlagComplete)
                {
                    foreach (DataGridViewRow _curr in tradeBookDataGrid.Rows)
                    {
                        _curr.Visible = true;
                    }
                    if (tradeBookDataGrid.Rows.Count > 0)
                    {
                        tradeBookDataGrid.Rows.RemoveAt(0);
                    }
                    FilterFlagComplete = false;
                    tradeBookDataGrid.ReadOnly = true;
                    PreviousControl = tradeBookDataGrid;
                }
            }
        }
    }

    /// <summary>
    /// Layout of the Win32 MSG record that PeekMessage fills; field order and sizes must match it,
    /// with the point split into pt_x and pt_y.
    /// </summary>
    internal struct MSG
    {
        public IntPtr hwnd;
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        public int time;
        public int pt_x;
        public int pt_y;
    }
}
