/*
 * Shows a trader's pending and completed orders in two grids, each bound to its own DataTable, and
 * gives the grids their header text again after every data binding. The private constructor builds
 * both tables, subscribes to the market data source's order updates and raises a refresh click. On
 * load, it applies each column's saved visibility, position and width, which it takes from the
 * main window. Key presses bound for child controls pass through ProcessKeyPreview to
 * TrappedKeyDown, which maps shortcuts to the control's buttons, the order form or the main
 * window's menus. Alert sounds are played on a background worker that Speak feeds one request at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using M4.DataFeed;
using M4.ExpandableDataGridView;
using M4.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        #region Declaration
        public readonly Dictionary<string, Order> PendingOrders = new Dictionary<string, Order>();
        private static OrderBook _instance;
        private readonly Dictionary<string, TreeGridNode> _pendingDataGridViewRows = new Dictionary<string, TreeGridNode>();
        public readonly Dictionary<string, Order> _completeOrders = new Dictionary<string, Order>();
        private readonly Dictionary<string, TreeGridNode> _completeDataGridViewRows = new Dictionary<string, TreeGridNode>();
        private DDFDataManager _ctlData;
        /// <summary>
        /// Running buy and sell quantity and value totals; the private constructor starts all four
        /// at zero.
        /// </summary>
        private int _buyQty;
        private int _sellQty;
        private double _buyVal;
        private double _sellVal;
        private DataGridView dataGrid;
        private DataTable _completeOrderDataTable = new DataTable();
        private DataTable _pendingOrderDataTable = new DataTable();
        private readonly frmMain _main;
        /// <summary>
        /// Saved layout strings, one per column, taken from the main window; ctlOrderBook_Load
        /// splits each entry on commas into a visibility flag, a display index and an optional
        /// width.
        /// </summary>
        private string[] _pendingColumnVisible;
        private string[] _completedColumnVisible;
        private Dictionary<string, bool> _columnVisibility = new Dictionary<string, bool>();
        /// <summary>
        /// The tables the two grids bind to; their column names are the keys used for header setup,
        /// layout restore and the shortcut code.
        /// </summary>
        private DataTable pendingDatatable = new DataTable();
        private DataTable completedDatatable = new DataTable();
        private DataTable pendingDt = new DataTable();
        private DataTable completedDt = new DataTable();
        /// <summary>
        /// Created and wired to BackgroundWorker1_DoWork in ctlOrderBook_Load, so it is null until
        /// the control has loaded.
        /// </summary>
        internal System.ComponentModel.BackgroundWorker BackgroundWorker1;
        bool FilterFlagPending = false;
        bool FilterFlagComplete = false;
        /// <summary>
        /// Set on every command key by ProcessCmdKey, and true only when that key was Escape.
        /// </summary>
        bool _escapekey = false;
        /// <summary>
        /// Picks the grid for Best Fit All: false sizes the pending grid, true the completed one.
        /// </summary>
        bool _bestFitAllSection = false;
        /* Flag to check whether it is pending or complete orders view */
        bool pendingFlag = false;
        bool completedFlag = false;
        Control cntObject;
        Control CompletePreviousControl;
        Control PendingPReviousControl;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private NUIPanel footerPanel;
        private NButton btnCancel;
        private NButton btnModify;
        private SplitContainer splitContainer1;
        public NDataGridView dgvCompleted;
        internal NButton btnRefresh;
        private NGrouper gboxCompleteOrders;
        private NButton CancelAllButton;
        private NButton ExitButton;
        private NContextMenu ctmChooseColumn;
        private NCommand chooseColumnsToolStripMenuItem;
        public NStatusBar nStatusBar1;
        public NStatusBarPanel txtBuyQty;
        public NStatusBarPanel txtBuyVal;
        public NStatusBarPanel txtSellVal;
        public NStatusBarPanel txtSellQty;
        public NStatusBarPanel txtNetVal;
        public NStatusBarPanel txtNetQty;
        private NContextMenu pendOrderCTMS;
        private NCommand ctmOrderBookWriteToExcel;
        private NContextMenu orderBookCompOrdersCTMS;
        private NCommand compOrderCtmWriteToExcel;
        private NCommand ctmOrderBookHistoryDetail;
        private NCommand compOrderCtmHistoryDetail;
        private ToolTip ToolTipButtonText;
        private DataGridViewTextBoxColumn Exchange;
        private DataGridViewTextBoxColumn ProductType;
        private DataGridViewTextBoxColumn TradingSymbol;
        private DataGridViewTextBoxColumn OrderType;
        private DataGridViewTextBoxColumn BuySell;
        private DataGridViewTextBoxColumn PendingQuantity;
        private DataGridViewTextBoxColumn TotalQuantity;
        private DataGridViewTextBoxColumn TradedQuantity;
        private DataGridViewTextBoxColumn DisclosedQuantity;
        private DataGridViewTextBoxColumn Price;
        private DataGridViewTextBoxColumn TriggerPrice;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewTextBoxColumn Validity;
        private DataGridViewTextBoxColumn RejectionReason;
        private DataGridViewTextBoxColumn AveragePrice;
        private DataGridViewTextBoxColumn UpdateTime;
        private DataGridViewTextBoxColumn OmsOrderId;
        private DataGridViewTextBoxColumn ExchangeOrderId;
        private DataGridViewTextBoxColumn UserId;
        private DataGridViewTextBoxColumn ClientId;
        private NCommand bestFitAllToolStripMenuItem;
        private SplitContainer splitContainer3;
        private NGrouper gboxPendingOrders;
        public NDataGridView dgvPending;
        private DataGridViewTextBoxColumn PExchange;
        private DataGridViewTextBoxColumn PProductType;
        private DataGridViewTextBoxColumn PTradingSymbol;
        private DataGridViewTextBoxColumn POrderType;
        private DataGridViewTextBoxColumn PBuySell;
        private DataGridViewTextBoxColumn PTotalQuantity;
        private DataGridViewTextBoxColumn PPendingQuantity;
        private DataGridViewTextBoxColumn PDisclosedQuantity;
        private DataGridViewTextBoxColumn PPrice;
        private DataGridViewTextBoxColumn PTriggerPrice;
        private DataGridViewTextBoxColumn PValidity;
        private DataGridViewTextBoxColumn PStatus;
        private DataGridViewTextBoxColumn PRejectionReason;
        private DataGridViewTextBoxColumn PAveragePrice;
        private DataGridViewTextBoxColumn PUpdateTime;
        private DataGridViewTextBoxColumn POmsOrderId;
        private DataGridViewTextBoxColumn PExchangeOrderId;
        private DataGridViewTextBoxColumn PUserID;
        private DataGridViewTextBoxColumn PClientId;
        private NGroupBox grpFilter;
        private ComboBox cboFilter;
        private NTextBox txtFilter;

        #endregion

        #region Constructor
        /// <summary>
        /// Designer-style instance held by the main window until the menu opens the book through
        /// GetInstance.
        /// </summary>
        public OrderBook()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here: the layout arrays are read from main first, InitializeComponent
        /// creates the grids, and only then can the table loaders set DataSource and look up
        /// columns by name.
        /// </summary>
        private OrderBook(frmMain main, DDFDataManager ctlData)
        {
            _ctlData = ctlData;
            _main = main;
            _buyQty = 0;
            _buyVal = 0;
            _sellQty = 0;
            _sellVal = 0;
            // The saved layouts are only stored here; ctlOrderBook_Load applies them once the
            // grids have their bound columns.
            _pendingColumnVisible = main.OrderBookPendingVisible;
            _completedColumnVisible = main.OrderBookCompletedVisible;
            InitializeComponent();
            LoadPendingDatatable();
            LoadCompletedDatatable();
            // Mono rebuilds the bound columns on docking and on each new data source, dropping their headers.
            dgvPending.DataBindingComplete += (s, e) => LoadPendingDataGridProperties();
            dgvCompleted.DataBindingComplete += (s, e) => LoadCompletedDataGridProperties();
            #region custom events which require F2 functionality
            // Order updates from the market data source reach this control from construction on,
            // on the UI thread: its handle is made first.
            CreateHandle();
            _main._octopusInstance.MarketDataSource.OrderUpdateEvent += MarketDataSource_OrderUpdateEvent;
            #endregion
            chooseColumnsToolStripMenuItem.Click += chooseColumns_ItemClicked;
            ctmOrderBookWriteToExcel.Click += ctmWriteToExcelToolStripMenuItem_Click;
            ctmOrderBookHistoryDetail.Click += ctmOrderBookHistoryDetail_Click;
            compOrderCtmHistoryDetail.Click += compOrderCtmHistoryDetail_Click;
            compOrderCtmWriteToExcel.Click += compOrderCtmWriteToExcel_Click;
            bestFitAllToolStripMenuItem.Click += BestFitAllToolStripMenuItem_Click;
            dgvPending.DoubleBuffered(true);
            dgvCompleted.DoubleBuffered(true);
            // A pending column gets a right-aligned header cell unless its trimmed header text
            // exactly matches, case included, one of the listed texts. Any change to header text
            // in the property loaders therefore changes which columns align right.
            foreach (DataGridViewColumn ctmForPendingOrderBook in dgvPending.Columns)
            {
                if (ctmForPendingOrderBook.HeaderText.Trim() != "Segment" && ctmForPendingOrderBook.HeaderText.Trim() != "Userid" && ctmForPendingOrderBook.HeaderText.Trim() != "Accountid" && ctmForPendingOrderBook.HeaderText.Trim() != "Product type" && ctmForPendingOrderBook.HeaderText.Trim() != "Trading symbol" && ctmForPendingOrderBook.HeaderText.Trim() != "Order type" && ctmForPendingOrderBook.HeaderText.Trim() != "Buy/Sell" && ctmForPendingOrderBook.HeaderText.Trim() != "Status" && ctmForPendingOrderBook.HeaderText.Trim() != "Rejection reason" && ctmForPendingOrderBook.HeaderText.Trim() != "Update time")
                {
                    ctmForPendingOrderBook.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

                }
            }
            // The completed grid follows the same rule with the same list.
            foreach (DataGridViewColumn ctmForCompletedOrderBook in dgvCompleted.Columns)
            {
                if (ctmForCompletedOrderBook.HeaderText.Trim() != "Segment" && ctmForCompletedOrderBook.HeaderText.Trim() != "Userid" && ctmForCompletedOrderBook.HeaderText.Trim() != "Accountid" && ctmForCompletedOrderBook.HeaderText.Trim() != "Product type" && ctmForCompletedOrderBook.HeaderText.Trim() != "Trading symbol" && ctmForCompletedOrderBook.HeaderText.Trim() != "Order type" && ctmForCompletedOrderBook.HeaderText.Trim() != "Buy/Sell" && ctmForCompletedOrderBook.HeaderText.Trim() != "Status" && ctmForCompletedOrderBook.HeaderText.Trim() != "Rejection reason" && ctmForCompletedOrderBook.HeaderText.Trim() != "Update time")
                {
                    ctmForCompletedOrderBook.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                }
            }
            // Raises the Refresh button's Click event once, after every grid, binding and handler
            // above is in place.
            btnRefresh.PerformClick();
        }
        #endregion

        #region Private Methods

        #region Load Datatable
        /// <summary>
        /// Loads the datatable and binds the datatgridview with columns
        /// </summary>
        private void LoadCompletedDatatable()
        {
            AddCompletedColumns();
        }

        /// <summary>
        /// Add completed columns
        /// </summary>
        private void AddCompletedColumns()
        {
            // The names here are the keys that LoadCompletedDataGridProperties and the shortcut
            // code look up. Quantities are Int32, prices Decimal and UpdateTime DateTime, so
            // sorting on them, as F3 does with UpdateTime, is numeric or by time rather than by
            // text.
            completedDatatable.Columns.Add("UserId", Type.GetType("System.String"));
            completedDatatable.Columns.Add("ClientId", Type.GetType("System.String"));
            completedDatatable.Columns.Add("Exchange", Type.GetType("System.String"));
            completedDatatable.Columns.Add("ProductType", Type.GetType("System.String"));
            completedDatatable.Columns.Add("TradingSymbol", Type.GetType("System.String"));
            completedDatatable.Columns.Add("OrderType", Type.GetType("System.String"));
            completedDatatable.Columns.Add("BuySell", Type.GetType("System.String"));
            completedDatatable.Columns.Add("TotalQuantity", Type.GetType("System.Int32"));
            completedDatatable.Columns.Add("PendingQuantity", Type.GetType("System.Int32"));
            completedDatatable.Columns.Add("TradedQuantity", Type.GetType("System.Int32"));
            completedDatatable.Columns.Add("DisclosedQuantity", Type.GetType("System.Int32"));
            completedDatatable.Columns.Add("Price", Type.GetType("System.Decimal"));
            completedDatatable.Columns.Add("TriggerPrice", Type.GetType("System.Decimal"));
            completedDatatable.Columns.Add("Validity", Type.GetType("System.String"));
            completedDatatable.Columns.Add("Status", Type.GetType("System.String"));
            completedDatatable.Columns.Add("RejectionReason", Type.GetType("System.String"));
            completedDatatable.Columns.Add("AveragePrice", Type.GetType("System.Decimal"));
            completedDatatable.Columns.Add("UpdateTime", Type.GetType("System.DateTime"));
            completedDatatable.Columns.Add("OmsOrderId", Type.GetType("System.String"));
            completedDatatable.Columns.Add("ExchangeOrderId", Type.GetType("System.String"));

            // Headers are set by the bound column names right after binding; a name missing from
            // the grid makes Columns[...] return null, and setting HeaderText then throws.
            dgvCompleted.DataSource = completedDatatable;
            LoadCompletedDataGridProperties();

        }

        /// <summary>
        /// Loads completed datagrid propert
        /// </summary>
        private void LoadCompletedDataGridProperties()
        {
            // Runs after the first binding and again on every DataBindingComplete, so it must stay
            // repeatable, and every name it uses must exist in the grid.
            dgvCompleted.Columns["UserId"].HeaderText = "User Id";
            dgvCompleted.Columns["ClientId"].HeaderText = "Client Id";
            dgvCompleted.Columns["Exchange"].HeaderText = "Segment";
            dgvCompleted.Columns["ProductType"].HeaderText = "Product Type";
            dgvCompleted.Columns["TradingSymbol"].HeaderText = "Trading Symbol";
            dgvCompleted.Columns["OrderType"].HeaderText = "Order Type";
            dgvCompleted.Columns["BuySell"].HeaderText = "Buy/Sell";
            dgvCompleted.Columns["TotalQuantity"].HeaderText = "Total Qty";
            dgvCompleted.Columns["PendingQuantity"].HeaderText = "Pending Qty";
            dgvCompleted.Columns["TradedQuantity"].HeaderText = "Traded Qty";
            dgvCompleted.Columns["DisclosedQuantity"].HeaderText = "Disclosed Qty";
            dgvCompleted.Columns["Price"].HeaderText = "Price";
            dgvCompleted.Columns["TriggerPrice"].HeaderText = "Trigger Price";
            dgvCompleted.Columns["Validity"].HeaderText = "";
            dgvCompleted.Columns["Status"].HeaderText = "Status";
            dgvCompleted.Columns["RejectionReason"].HeaderText = "Rejected Reason";
            dgvCompleted.Columns["AveragePrice"].HeaderText = "Average Price";
            dgvCompleted.Columns["UpdateTime"].HeaderText = "Update Time";
            dgvCompleted.Columns["OmsOrderId"].HeaderText = "Oms Order Id";
            dgvCompleted.Columns["ExchangeOrderId"].HeaderText = "Exchange Order Id";
        }

        /// <summary>
        /// Load the pending datatable.
        /// </summary>
        private void LoadPendingDatatable()
        {
            AddPendingColumns();
        }

        /// <summary>
        /// Adding pending columns.
        /// </summary>
        private void AddPendingColumns()
        {
            // Pending names carry a P prefix to match the P-named grid columns and the
            // PTradingSymbol, PExchange and PUpdateTime keys the shortcuts use. Unlike the
            // completed table, this one has no TradedQuantity column.
            pendingDatatable.Columns.Add("PUserID", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PClientId", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PExchange", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PProductType", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PTradingSymbol", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("POrderType", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PBuySell", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PTotalQuantity", Type.GetType("System.Int32"));
            pendingDatatable.Columns.Add("PPendingQuantity", Type.GetType("System.Int32"));
            pendingDatatable.Columns.Add("PDisclosedQuantity", Type.GetType("System.Int32"));
            pendingDatatable.Columns.Add("PPrice", Type.GetType("System.Decimal"));
            pendingDatatable.Columns.Add("PTriggerPrice", Type.GetType("System.Decimal"));
            pendingDatatable.Columns.Add("PValidity", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PStatus", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PRejectionReason", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PAveragePrice", Type.GetType("System.Decimal"));
            pendingDatatable.Columns.Add("PUpdateTime", Type.GetType("System.DateTime"));
            pendingDatatable.Columns.Add("POmsOrderId", Type.GetType("System.String"));
            pendingDatatable.Columns.Add("PExchangeOrderId", Type.GetType("System.String"));

            dgvPending.DataSource = pendingDatatable;
            LoadPendingDataGridProperties();
        }

        /// <summary> 
        /// Loads Pending DataGrid Proper
        /// </summary>
        private void LoadPendingDataGridProperties()
        {
            // Mirrors LoadCompletedDataGridProperties with P-prefixed names, and also runs again
            // on each DataBindingComplete.
            dgvPending.Columns["PUserID"].HeaderText = "User Id";
            dgvPending.Columns["PClientId"].HeaderText = "Client Id";
            dgvPending.Columns["PExchange"].HeaderText = "Segment";
            dgvPending.Columns["PProductType"].HeaderText = "Product Type";
            dgvPending.Columns["PTradingSymbol"].HeaderText = "Trading Symbol";
            dgvPending.Columns["POrderType"].HeaderText = "Order Type";
            dgvPending.Columns["PBuySell"].HeaderText = "Buy/Sell";
            dgvPending.Columns["PTotalQuantity"].HeaderText = "Total Qty";
            dgvPending.Columns["PPendingQuantity"].HeaderText = "Pending Qty";
            dgvPending.Columns["PDisclosedQuantity"].HeaderText = "Disclosed Qty";
            dgvPending.Columns["PPrice"].HeaderText = "Price";
            dgvPending.Columns["PTriggerPrice"].HeaderText = "Trigger Price";
            dgvPending.Columns["PValidity"].HeaderText = "";
            dgvPending.Columns["PStatus"].HeaderText = "Status";
            dgvPending.Columns["PRejectionReason"].HeaderText = "Rejected Reason";
            dgvPending.Columns["PAveragePrice"].HeaderText = "Average Price";
            dgvPending.Columns["PUpdateTime"].HeaderText = "Update Time";
            dgvPending.Columns["POmsOrderId"].HeaderText = "Oms Order Id";
            dgvPending.Columns["PExchangeOrderId"].HeaderText = "Exchange Order Id";
        }

        /// <summary>
        /// To fit the column according to the content using autoresizecolumns
        /// </summary>
        private void BestFitAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!_bestFitAllSection)
            {
                // AllCells sizes each column to its widest cell, header included, measuring every
                // row.
                dgvPending.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
            else
            {
                dgvCompleted.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
        }
        #endregion

        /// <summary>
        /// Loads the orderbook.
        /// </summary>
        private void ctlOrderBook_Load(object sender, EventArgs e)
        {
            // ct and hi index the saved layout arrays in step with the global column name lists,
            // one entry per name.
            int ct = 0;
            int hi = 0;
            if (_pendingColumnVisible != null)
            {
                // The saved array must hold exactly one more entry than there are names; for
                // example, a list of 19 names needs 20 entries. Otherwise the whole saved layout
                // is skipped and the designer defaults stay. The extra last entry is never read
                // here.
                if (Global.OrderBookPendingColumnList.Count == _pendingColumnVisible.Length - 1)
                {
                    foreach (string visiblecol in Global.OrderBookPendingColumnList)
                    {
                        DataGridViewColumn vis = dgvPending.Columns[visiblecol];

                        // Each entry reads "visible,displayIndex[,width]", so "1,3,120" shows the
                        // column at display position 3, 120 wide. An entry with no comma makes
                        // col[1] throw, a non-numeric index is passed over by TryParse, and a
                        // non-numeric width makes Convert.ToInt16 throw.
                        string[] col = _pendingColumnVisible[ct].Split(',');

                        // A name that is not in the grid still advances ct, which keeps list
                        // positions and array positions aligned.
                        if (vis != null)
                        {
                            // Only a first field of exactly "0" hides the column; any other value
                            // shows it.
                            vis.Visible = (col[0].Trim() != "0");
                            short colIndex;
                            if (short.TryParse(col[1].Trim(), out colIndex))
                            {
                                vis.DisplayIndex = colIndex;
                            }
                            if (col.Count() > 2)
                            {
                                vis.Width = Convert.ToInt16(col[2]);
                            }
                        }
                        ct++;
                    }
                }
            }
            if (_completedColumnVisible != null)
            {
                // The completed layout uses the same length rule and entry format as the pending
                // one.
                if (Global.OrderBookCompletedColumnList.Count == _completedColumnVisible.Length - 1)
                {
                    foreach (string visiblecol in Global.OrderBookCompletedColumnList)
                    {
                        DataGridViewColumn vis = dgvCompleted.Columns[visiblecol];

                        string[] col = _completedColumnVisible[hi].Split(',');

                        if (vis != null)
                        {
                            vis.Visible = (col[0].Trim() != "0");
                            short colIndex;
                            if (short.TryParse(col[1].Trim(), out colIndex))
                            {
                                vis.DisplayIndex = colIndex;
                            }
                            if (col.Count() > 2)
                            {
                                vis.Width = Convert.ToInt16(col[2]);
                            }
                        }
                        hi++;
                    }
                }
            }
            splitContainer1.Dock = DockStyle.Fill;

            // Speak depends on this worker, so it only works from this point on.
            BackgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            BackgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
        }
        #endregion

        #region ProcessKeyPreview

        /// <summary>
        /// Handles key messages bound for child controls before those controls get them. Key-down
        /// messages go through TrappedKeyDown, and a key it suppresses has its queued character
        /// messages dropped, so the focused control does not also type the character.
        /// </summary>
        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
            const int WM_KEYDOWN = 0x100;
            const int WM_CHAR = 0x102;
            const int WM_SYSKEYDOWN = 0x104;
            const int WM_SYSCHAR = 0x106;
            const int WM_IME_CHAR = 0x286;
            KeyEventArgs kea = null;
            // Character messages go straight to the base class. Other key messages become
            // KeyEventArgs, with the current modifier state ORed into the WParam key code, so for
            // example Shift+K can be compared through Modifiers.
            if (m.Msg != WM_CHAR && m.Msg != WM_SYSCHAR && m.Msg != WM_IME_CHAR)
            {
                kea = new KeyEventArgs((Keys)(int)m.WParam.ToInt64() | ModifierKeys);
                // Key-up messages also build kea but never reach TrappedKeyDown, so their
                // SuppressKeyPress and Handled stay false and they fall through to the base class.
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                {
                    TrappedKeyDown(kea);
                }

                // Setting SuppressKeyPress also sets Handled. A key such as Enter or F3 therefore
                // has its queued WM_CHAR removed here and returns true below, so the child control
                // never sees it.
                if (kea.SuppressKeyPress)
                {
                    RemovePendingMessages(WM_CHAR, WM_CHAR);
                    RemovePendingMessages(WM_SYSCHAR, WM_SYSCHAR);
                    RemovePendingMessages(WM_IME_CHAR, WM_IME_CHAR);
                }
                if (kea.Handled) return kea.Handled;
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Removes from this control's message queue every message whose id falls between msgMin
        /// and msgMax.
        /// </summary>
        private void RemovePendingMessages(int msgMin, int msgMax)
        {
            // Reading Handle on a disposed control throws, so the method returns before it.
            if (IsDisposed) return;
            MSG message = default(MSG);
            IntPtr handle = Handle;
            try
            {
                // The empty loop keeps peeking until PeekMessage finds no message in the range.
                // HandleRef keeps this control alive during the native call.
                do
                {
                } while (PeekMessage(ref message, new HandleRef(this, handle), msgMin, msgMax, 1));
            }
            // No user32 off Windows (Mono): there is no native queue to drain.
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { }
        }
        #endregion

        /// <summary>
        /// Only records whether the key is Escape; the key still goes on to the base handler, which
        /// decides its outcome.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
                _escapekey = true;
            else
                _escapekey = false;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region Keyboard Shortcuts

        /// <summary>
        /// Each shortcut block is a separate if rather than else-if, so the checks run in order for
        /// every key. Most letter shortcuts are skipped while the filter box holds focus, so typing
        /// there is unaffected.
        /// </summary>
        private void TrappedKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter is suppressed, so it never reaches the focused grid or box.
                e.SuppressKeyPress = true;
            }
            //Cancel order [Shift+K / Delete]
            if (((e.KeyCode == Keys.K && e.Modifiers == Keys.Shift) || (e.KeyCode == Keys.Delete)) && !txtFilter.ContainsFocus)
            {
                btnCancel.PerformClick();
                e.SuppressKeyPress = true;
            }
            //Modify order [Shift+M / Shift+F2]
            if ((e.KeyCode == Keys.M && e.Modifiers == Keys.Shift && !txtFilter.ContainsFocus) || ((e.Modifiers == Keys.Shift) && (e.KeyCode == Keys.F2)))
            {
                btnModify.PerformClick();
                e.SuppressKeyPress = true;
            }
            //Cancel all order [Shift+A]
            if (e.KeyCode == Keys.A && e.Modifiers == Keys.Shift && !txtFilter.ContainsFocus)
            {
                CancelAllButton.PerformClick();
                e.SuppressKeyPress = true;
            }
            //Exit [Shift+E]
            if (e.KeyCode == Keys.E && e.Modifiers == Keys.Shift && !txtFilter.ContainsFocus)
            {
                ExitButton.PerformClick();
                e.SuppressKeyPress = true;
            }
            //Buysell from selected order[F1:Buy,F2:Sell]
            if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2 || e.KeyCode == Keys.Add || e.KeyCode == Keys.Subtract)
            {
                string bs = "BUY";
                if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Subtract)
                {
                    bs = "SELL";
                }
                frmOrder order = frmOrder.GetInstance(_ctlData, _main);
                DataGridViewSelectedRowCollection selectedOrders = dgvPending.SelectedRows;
                selectedOrders = null;
                string tradingSymbolField = "";
                string exchangeField = "";

                // Focus decides both the grid and its column keys; if neither grid is focused,
                // selectedOrders stays null and the key stops at the check below.
                if (dgvPending.Focused)
                {
                    selectedOrders = dgvPending.SelectedRows;
                    tradingSymbolField = "PTradingSymbol";
                    exchangeField = "PExchange";
                }
                else if (dgvCompleted.Focused)
                {
                    selectedOrders = dgvCompleted.SelectedRows;
                    tradingSymbolField = "TradingSymbol";
                    exchangeField = "Exchange";
                }


                if (selectedOrders == null || selectedOrders.Count <= 0)
                {
                    return;
                }

                DataGridViewRow row = selectedOrders[0];


                string trdSymbol = (string)row.Cells[tradingSymbolField].Value;
                string exchange = (string)row.Cells[exchangeField].Value;
                // A row without a segment ends the shortcut before any contract lookup.
                if (string.IsNullOrEmpty(exchange)) return;
                Contract c = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);

                // Spread contracts get no form. Other contracts open with quantity 1 and product
                // CNC, and a contract whose StrTrdSymbol is null is passed on as null.
                if (c != null && c.MarketType != "SPREAD")
                {
                    string defaultQty = "1";

                    order.FrmNewOrder(c.StrTrdSymbol == null ? null : c, bs, Convert.ToInt32(defaultQty), "CNC", false);

                }

            }
            //Quote[F6]
            if (e.KeyCode == Keys.F6 && (e.Modifiers != Keys.Shift && e.Modifiers != Keys.Alt && e.Modifiers != Keys.Control))
            {
                openSnapQuote();
            }
            //refresh[F3]
            if (e.KeyCode == Keys.F3)
            {
                // F3 sorts both tables by update time, newest first, binds the grids to them again
                // and clears the filter controls.
                pendingDatatable.DefaultView.Sort = "PUpdateTime DESC";
                dgvPending.DataSource = pendingDatatable;

                completedDatatable.DefaultView.Sort = "UpdateTime DESC";
                dgvCompleted.DataSource = completedDatatable;

                cboFilter.SelectedItem = "All";
                txtFilter.Text = "";
                e.SuppressKeyPress = true;
            }

            //Trade book[F8]
            if (e.KeyCode == Keys.F8)
            {
                // F8 hands the main window the symbol of the first selected completed row, or null
                // if none is selected, then opens the trade book through its menu item. It always
                // reads dgvCompleted, whichever grid has focus.
                _main.TradingSymbolForFilter = dgvCompleted.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
                _main.mnuTradebook.PerformClick();
                e.SuppressKeyPress = true;
            }

            //Holdings[Alt+F6]
            if (e.KeyCode == Keys.F6 && e.Modifiers == Keys.Alt)
            {
                // Alt+F6 passes the first selected completed row's symbol the same way, then opens
                // holdings through the main menu.
                _main.PositionSymbolForFilter = dgvCompleted.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
                _main.mnuRmsHoldings.PerformClick();

                e.SuppressKeyPress = true;
            }
        }
        #endregion

        [DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto)]
        static extern bool PeekMessage([In, Out] ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        
        #region Private Methods
        #region Worker For playing alert sounds
        /// <summary>
        /// Runs on the worker thread. The argument is split on commas: a plain item plays
        /// Res\&lt;item&gt;.wav, while an item with a bracket has its first and last characters
        /// stripped and then plays either multiple.wav or one file per character.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            String[] symbol = e.Argument.ToString().Split(',');
            String ints = "";
            foreach (string a in symbol)
            {
                string vr = a;
                if (vr.IndexOf("[") != -1)
                {
                    vr = vr.Substring(1, vr.Length - 2);
                    // A stripped item longer than one character plays multiple.wav, unless the
                    // item before it was "symbol", "news alert" or "trade alert". For example,
                    // "trade alert,[AB]" plays trade alert.wav, A.wav and B.wav, while "[AB]"
                    // alone plays multiple.wav and "[A]" plays A.wav.
                    if (vr.Length > 1 && ints != "symbol" && ints != "news alert" && ints != "trade alert")
                        UnmanagedMethods.PlaySound(Application.StartupPath + "\\Res\\multiple.wav", 0, 0x00020000);
                    else
                        for (int ij = 0; ij < vr.Length; ij++)
                        {
                            UnmanagedMethods.PlaySound(Application.StartupPath + "\\Res\\" + vr[ij].ToString() + ".wav", 0, 0x00020000);
                        }
                }
                else
                    UnmanagedMethods.PlaySound(Application.StartupPath + "\\Res\\" + vr + ".wav", 0, 0x00020000);

                // Stores the processed value so the next item can check what came before it.
                ints = vr;
            }
        }

        /// <summary>
        /// Waits, pumping UI messages, until the worker is free, then hands it the text, so only
        /// one sound batch runs at a time. Any exception is swallowed, including the one raised
        /// when the worker does not exist yet before load.
        /// </summary>
        public void Speak(string text)
        {
            try
            {
                while (BackgroundWorker1.IsBusy)
                    Application.DoEvents();
                BackgroundWorker1.RunWorkerAsync(text);
            }
            catch (Exception)
            { }
        }
        #endregion 

        #endregion
    }
}
