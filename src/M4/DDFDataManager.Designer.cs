using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4
{
    public partial class DDFDataManager
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CHAR = 0x0102;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSCHAR = 0x0106;
        private const int WM_IME_CHAR = 0x0286;

        /// <summary>
        /// Builds the market watch: the toolbar with the symbol bar, the price grid with its
        /// context menu, and the output window below.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SplitContainer1 = new SplitContainer();
            m_MenuToolbar = new NDockingToolbar();
            cmdSave = new NCommand();
            cmdOpen = new NCommand();
            cmdChart = new NCommand();
            symPanel = new Panel();
            cboExng = new ComboBox();
            cboNormOrSpread = new ComboBox();
            cboInstName = new ComboBox();
            cboSymbol = new ComboBox();
            cboExpiry = new ComboBox();
            cboStrike = new ComboBox();
            cboType = new ComboBox();
            cboTrdSymbol = new ComboBox();
            m_MenuToolbar1 = new NToolbar();
            cmdAdd = new NCommand();
            btnSearch = new NCommand();
            dgvPrices = new NDataGridView();
            OutputWindow1 = new OutputWindow();
            m_ContextMenuStrip = new NContextMenu(components);
            ctmBuy = new NCommand();
            ctmSell = new NCommand();
            ctmCoverOrder = new NCommand();
            ctmCoverOrderBuy = new NCommand();
            ctmCoverOrderSell = new NCommand();
            ctmBracketOrder = new NCommand();
            ctmBracketOrderBuy = new NCommand();
            ctmBracketOrderSell = new NCommand();
            ctmSpreadOrder = new NCommand();
            ctmSpread2LegOrder = new NCommand();
            ctmBuy2LegOrder = new NCommand();
            ctmSell2LegOrder = new NCommand();
            ctmSpread3LegOrder = new NCommand();
            ctmBuy3LegOrder = new NCommand();
            ctmSell3LegOrder = new NCommand();
            ctmAfterMarketOrder = new NCommand();
            ctmAfterMarketOrderBuy = new NCommand();
            ctmAfterMarketOrderSell = new NCommand();
            ctmSnapQuote = new NCommand();
            ctmOrderBook = new NCommand();
            ctmTradeBook = new NCommand();
            ctmPosition = new NCommand();
            ctmDemat = new NCommand();
            ctmAccounts = new NCommand();
            ctmCharts = new NCommand();
            ctmScripProperty = new NCommand();
            ctmBasicAlert = new NCommand();
            ctmLinktoexcel = new NCommand();
            ctmRemove = new NCommand();
            m_ImgList = new ImageList(components);
            velviviaThemeImageList = new ImageList(components);
            defaultImageList = new ImageList(components);
            silverImageList = new ImageList(components);
            blueImageList = new ImageList(components);
            Timer1 = new Timer(components);
            tmrUpdate = new Timer(components);
            ToolTip1 = new ToolTip(components);
            TradingSymbol = new DataGridViewTextBoxColumn();
            ChangePercentage = new DataGridViewTextBoxColumn();
            Chart = new DataGridViewTickChartColumn();
            Last = new DataGridViewTextBoxColorColumn();
            BidSize = new DataGridViewTextBoxColumn();
            Bid = new DataGridViewTextBoxColumn();
            Ask = new DataGridViewTextBoxColumn();
            AskSize = new DataGridViewTextBoxColumn();
            LTQ = new DataGridViewTextBoxColumn();
            Open = new DataGridViewTextBoxColumn();
            High = new DataGridViewTextBoxColumn();
            Low = new DataGridViewTextBoxColumn();
            PrevClose = new DataGridViewTextBoxColumn();
            Volume = new DataGridViewTextBoxColumn();
            OpenInterest = new DataGridViewTextBoxColumn();
            Symbol = new DataGridViewTextBoxColumn();
            SeriesExpiry = new DataGridViewTextBoxColumn();
            StrikePrice = new DataGridViewTextBoxColumn();
            AverageTradePrice = new DataGridViewTextBoxColumn();
            TotalBidQty = new DataGridViewTextBoxColumn();
            TotalAskQty = new DataGridViewTextBoxColumn();
            ExpiryDate = new DataGridViewTextBoxColumn();
            InstrumentName = new DataGridViewTextBoxColumn();
            Exchange = new DataGridViewTextBoxColumn();
            UpperCktPrice = new DataGridViewTextBoxColumn();
            LowerCktPrice = new DataGridViewTextBoxColumn();
            Token = new DataGridViewTextBoxColumn();
            Market = new DataGridViewTextBoxColumn();
            OptionType = new DataGridViewTextBoxColumn();
            LotQuantity = new DataGridViewTextBoxColumn();
            lastTradeDate = new DataGridViewTextBoxColumn();
            lastTradeTime = new DataGridViewTextBoxColumn();
            lastUpdateTime = new DataGridViewTextBoxColumn();
            movingAvgPrice = new DataGridViewTextBoxColumn();
            netChange = new DataGridViewTextBoxColumn();
            SplitContainer1.SuspendLayout();
            symPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvPrices).BeginInit();
            SuspendLayout();
            // 
            // symbol bar: exchange, market, instrument, symbol, expiry, strike, option type,
            // trading symbol, then Add and Search
            // 
            ComboBox[] pickers = { cboExng, cboNormOrSpread, cboInstName, cboSymbol, cboExpiry, cboStrike, cboType, cboTrdSymbol };
            string[] pickerNames = { "cboExng", "cboNormOrSpread", "cboInstName", "cboSymbol", "cboExpiry", "cboStrike", "cboType", "cboTrdSymbol" };
            int[] pickerWidths = { 65, 80, 80, 110, 85, 75, 50, 160 };
            int left = 2;
            for (int i = 0; i < pickers.Length; i++)
            {
                pickers[i].Name = pickerNames[i];
                pickers[i].DropDownStyle = ComboBoxStyle.DropDownList;
                pickers[i].Location = new Point(left, 2);
                pickers[i].Size = new Size(pickerWidths[i], 21);
                pickers[i].TabIndex = i;
                pickers[i].Enabled = i == 0;
                left += pickerWidths[i] + 3;
                symPanel.Controls.Add(pickers[i]);
            }
            cboSymbol.DropDownStyle = ComboBoxStyle.DropDown;
            cboType.Items.AddRange(new object[] { "CE", "PE" });
            ToolTip1.SetToolTip(cboExng, "Exchange");
            ToolTip1.SetToolTip(cboNormOrSpread, "Market");
            ToolTip1.SetToolTip(cboInstName, "Instrument");
            ToolTip1.SetToolTip(cboSymbol, "Symbol");
            ToolTip1.SetToolTip(cboExpiry, "Expiry");
            ToolTip1.SetToolTip(cboStrike, "Strike price");
            ToolTip1.SetToolTip(cboType, "Option type");
            ToolTip1.SetToolTip(cboTrdSymbol, "Trading symbol");
            cboExng.SelectedIndexChanged += cboExng_SelectedIndexChanged;
            cboNormOrSpread.SelectedIndexChanged += cboNormOrSpread_SelectedIndexChanged;
            cboInstName.SelectedIndexChanged += cboInstName_SelectedIndexChanged;
            cboSymbol.SelectedIndexChanged += cboSymbol_SelectedIndexChanged;
            cboSymbol.KeyPress += cboSymbol_KeyPress;
            cboExpiry.SelectedIndexChanged += cboExpiry_SelectedIndexChanged;
            cboStrike.SelectedIndexChanged += cboStrike_SelectedIndexChanged;
            cboType.SelectedIndexChanged += cboType_SelectedIndexChanged;
            cboTrdSymbol.SelectedIndexChanged += cboTrdSymbol_SelectedIndexChanged;
            cmdAdd.Name = "cmdAdd";
            cmdAdd.Properties.Text = "Add";
            cmdAdd.Click += cmdAdd_Click;
            btnSearch.Name = "btnSearch";
            btnSearch.Properties.Text = "Search";
            btnSearch.Click += btnSearch_Click;
            m_MenuToolbar1.Name = "m_MenuToolbar1";
            m_MenuToolbar1.Dock = DockStyle.None;
            m_MenuToolbar1.GripStyle = ToolStripGripStyle.Hidden;
            m_MenuToolbar1.Location = new Point(left, 0);
            m_MenuToolbar1.Commands.AddRange(new NCommand[] { cmdAdd, btnSearch });
            symPanel.Controls.Add(m_MenuToolbar1);
            symPanel.Name = "symPanel";
            symPanel.Dock = DockStyle.Top;
            symPanel.Size = new Size(left + 110, 26);
            // 
            // m_MenuToolbar: workspace and chart commands; the symbol bar below it
            // 
            cmdSave.Name = "cmdSave";
            cmdSave.Properties.Text = "Save";
            cmdSave.ToolTipText = "Save workspace";
            cmdSave.Click += cmdSave_Click;
            cmdOpen.Name = "cmdOpen";
            cmdOpen.Properties.Text = "Open";
            cmdOpen.ToolTipText = "Load workspace";
            cmdOpen.Click += cmdOpen_Click;
            cmdChart.Name = "cmdChart";
            cmdChart.Properties.Text = "Chart";
            cmdChart.ToolTipText = "Chart of the selected symbol";
            cmdChart.Click += cmdChart_Click;
            m_MenuToolbar.Name = "m_MenuToolbar";
            m_MenuToolbar.Dock = DockStyle.Top;
            m_MenuToolbar.GripStyle = ToolStripGripStyle.Hidden;
            m_MenuToolbar.ImageList = m_ImgList;
            m_MenuToolbar.Commands.AddRange(new NCommand[] { cmdSave, cmdOpen, cmdChart });
            // 
            // dgvPrices
            // 
            dgvPrices.Name = "dgvPrices";
            dgvPrices.Dock = DockStyle.Fill;
            dgvPrices.AllowDrop = true;
            dgvPrices.AllowUserToAddRows = false;
            dgvPrices.AllowUserToDeleteRows = false;
            dgvPrices.AllowUserToOrderColumns = true;
            dgvPrices.AllowUserToResizeRows = false;
            dgvPrices.ReadOnly = true;
            dgvPrices.MultiSelect = false;
            dgvPrices.RowHeadersVisible = false;
            dgvPrices.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvPrices.BackgroundColor = Color.White;
            dgvPrices.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridViewColumn[] columns = { TradingSymbol, ChangePercentage, Chart, Last, BidSize, Bid, Ask, AskSize, LTQ, Open, High, Low, PrevClose, Volume, OpenInterest, Symbol, SeriesExpiry, StrikePrice, AverageTradePrice, TotalBidQty, TotalAskQty, ExpiryDate, InstrumentName, Exchange, UpperCktPrice, LowerCktPrice, Token, Market, OptionType, LotQuantity, lastTradeDate, lastTradeTime, lastUpdateTime, movingAvgPrice, netChange };
            string[] columnNames = { "TradingSymbol", "ChangePercentage", "Chart", "Last", "BidSize", "Bid", "Ask", "AskSize", "LTQ", "Open", "High", "Low", "PrevClose", "Volume", "OpenInterest", "Symbol", "SeriesExpiry", "StrikePrice", "AverageTradePrice", "TotalBidQty", "TotalAskQty", "ExpiryDate", "InstrumentName", "Exchange", "UpperCktPrice", "LowerCktPrice", "Token", "Market", "OptionType", "LotQuantity", "lastTradeDate", "lastTradeTime", "lastUpdateTime", "movingAvgPrice", "netChange" };
            string[] headers = { "Trading symbol", "% Change", "Chart", "LTP", "Bid qty", "Bid", "Ask", "Ask qty", "LTQ", "Open", "High", "Low", "Close", "Volume", "Open interest", "Symbol", "Series/Expiry", "Strike price", "ATP", "Total bid qty", "Total ask qty", "Expiry date", "Instrument name", "Exchange", "Upper circuit", "Lower circuit", "Token", "Market type", "Option type", "Lot qty", "Last trade date", "Last trade time", "Time", "Moving avg price", "Net change" };
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i].Name = columnNames[i];
                columns[i].HeaderText = headers[i];
                columns[i].ReadOnly = true;
                columns[i].Width = 75;
            }
            TradingSymbol.Width = 140;
            Chart.Width = 90;
            Token.Visible = false;
            dgvPrices.Columns.AddRange(columns);
            dgvPrices.ContextMenuStrip = null;
            dgvPrices.CellDoubleClick += dgvPrices_CellDoubleClick;
            dgvPrices.CellClick += dgvPrices_CellClick;
            dgvPrices.SortCompare += dgvPrices_SortCompare;
            dgvPrices.KeyUp += dgvPrices_KeyUp;
            // 
            // m_ContextMenuStrip: the row menu shown by dgvPrices_MouseUp
            // 
            SetCommand(ctmBuy, "ctmBuy", "Buy (F1)", ctmBuy_Click);
            SetCommand(ctmSell, "ctmSell", "Sell (F2)", ctmSell_Click);
            SetCommand(ctmCoverOrder, "ctmCoverOrder", "Cover order", null);
            SetCommand(ctmCoverOrderBuy, "ctmCoverOrderBuy", "Buy (Shift+F1)", ctmCoverOrderBuy_Click);
            SetCommand(ctmCoverOrderSell, "ctmCoverOrderSell", "Sell (Shift+F2)", ctmCoverOrderSell_Click);
            SetCommand(ctmBracketOrder, "ctmBracketOrder", "Bracket order", null);
            SetCommand(ctmBracketOrderBuy, "ctmBracketOrderBuy", "Buy (Shift+F3)", ctmBracketOrderBuy_Click);
            SetCommand(ctmBracketOrderSell, "ctmBracketOrderSell", "Sell (Shift+F4)", ctmBracketOrderSell_Click);
            SetCommand(ctmSpreadOrder, "ctmSpreadOrder", "Spread order", null);
            SetCommand(ctmSpread2LegOrder, "ctmSpread2LegOrder", "2 leg order", null);
            SetCommand(ctmBuy2LegOrder, "ctmBuy2LegOrder", "Buy (Ctrl+Shift+F1)", ctm2LegOrderBuy_Click);
            SetCommand(ctmSell2LegOrder, "ctmSell2LegOrder", "Sell (Ctrl+Shift+F2)", ctm2LegOrderSell_Click);
            SetCommand(ctmSpread3LegOrder, "ctmSpread3LegOrder", "3 leg order", null);
            SetCommand(ctmBuy3LegOrder, "ctmBuy3LegOrder", "Buy (Alt+Shift+F1)", ctm3LegOrderBuy_Click);
            SetCommand(ctmSell3LegOrder, "ctmSell3LegOrder", "Sell (Alt+Shift+F2)", ctm3LegOrderSell_Click);
            SetCommand(ctmAfterMarketOrder, "ctmAfterMarketOrder", "After market order", null);
            SetCommand(ctmAfterMarketOrderBuy, "ctmAfterMarketOrderBuy", "Buy (Ctrl+F1)", ctmAfterMarketOrderBuy_Click);
            SetCommand(ctmAfterMarketOrderSell, "ctmAfterMarketOrderSell", "Sell (Ctrl+F2)", ctmAfterMarketOrderSell_Click);
            SetCommand(ctmSnapQuote, "ctmSnapQuote", "Snap quote (F6)", ctmSnapQuote_Click);
            SetCommand(ctmOrderBook, "ctmOrderBook", "Order book (F3)", ctmOrderBook_Click);
            SetCommand(ctmTradeBook, "ctmTradeBook", "Trade book (F8)", ctmTradeBook_Click);
            SetCommand(ctmPosition, "ctmPosition", "Positions (Alt+F6)", ctmPosition_Click);
            SetCommand(ctmDemat, "ctmDemat", "Demat holdings", ctmDemat_Click);
            SetCommand(ctmAccounts, "ctmAccounts", "Accounts", ctmAccounts_Click);
            SetCommand(ctmCharts, "ctmCharts", "Chart (Shift+C)", ctmCharts_Click);
            SetCommand(ctmScripProperty, "ctmScripProperty", "Scrip properties (Shift+F7)", ctmScripProperty_Click);
            SetCommand(ctmBasicAlert, "ctmBasicAlert", "Set alert", ctmBasicAlert_Click);
            SetCommand(ctmLinktoexcel, "ctmLinktoexcel", "Link to Excel (Ctrl+E)", null);
            ctmLinktoexcel.Click += ctmLinktoexcel_Click;
            SetCommand(ctmRemove, "ctmRemove", "Remove (Del)", ctmRemove_Click);
            ctmCoverOrder.Commands.AddRange(new NCommand[] { ctmCoverOrderBuy, ctmCoverOrderSell });
            ctmBracketOrder.Commands.AddRange(new NCommand[] { ctmBracketOrderBuy, ctmBracketOrderSell });
            ctmSpread2LegOrder.Commands.AddRange(new NCommand[] { ctmBuy2LegOrder, ctmSell2LegOrder });
            ctmSpread3LegOrder.Commands.AddRange(new NCommand[] { ctmBuy3LegOrder, ctmSell3LegOrder });
            ctmSpreadOrder.Commands.AddRange(new NCommand[] { ctmSpread2LegOrder, ctmSpread3LegOrder });
            ctmAfterMarketOrder.Commands.AddRange(new NCommand[] { ctmAfterMarketOrderBuy, ctmAfterMarketOrderSell });
            m_ContextMenuStrip.Name = "m_ContextMenuStrip";
            m_ContextMenuStrip.Commands.AddRange(new NCommand[] { ctmBuy, ctmSell, ctmCoverOrder, ctmBracketOrder, ctmSpreadOrder, ctmAfterMarketOrder, ctmSnapQuote, ctmOrderBook, ctmTradeBook, ctmPosition, ctmDemat, ctmAccounts, ctmCharts, ctmScripProperty, ctmBasicAlert, ctmLinktoexcel, ctmRemove });
            // 
            // SplitContainer1: the grid above, the output window below
            // 
            OutputWindow1.Name = "OutputWindow1";
            OutputWindow1.Dock = DockStyle.Fill;
            SplitContainer1.Name = "SplitContainer1";
            SplitContainer1.Dock = DockStyle.Fill;
            SplitContainer1.Orientation = Orientation.Horizontal;
            SplitContainer1.Panel1.Controls.Add(dgvPrices);
            SplitContainer1.Panel1.Controls.Add(symPanel);
            SplitContainer1.Panel1.Controls.Add(m_MenuToolbar);
            SplitContainer1.Panel2.Controls.Add(OutputWindow1);
            SplitContainer1.Size = new Size(900, 500);
            SplitContainer1.SplitterDistance = 360;
            SplitContainer1.SplitterMoved += SplitContainer1_SplitterMoved;
            // 
            // DDFDataManager
            // 
            Controls.Add(SplitContainer1);
            Name = "ctlData";
            Size = new Size(900, 500);
            Load += DDFDataManager_Load;
            Resize += DDFDataManager_Resize;
            symPanel.ResumeLayout(false);
            SplitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvPrices).EndInit();
            ResumeLayout(false);
        }

        private static void SetCommand(NCommand command, string name, string text, System.EventHandler click)
        {
            command.Name = name;
            command.Properties.Text = text;
            if (click != null)
                command.Click += (sender, e) => click(sender, e);
        }
    }
}
