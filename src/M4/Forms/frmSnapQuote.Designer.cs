using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    partial class frmSnapQuote
    {
        /// <summary>
        /// Creates the snap quote window: the contract pickers and Show button on top, then the bid
        /// and ask depth grids with the quote labels beside them. The compact-layout labels start
        /// hidden (EnableNewControls shows them).
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer1 = new Timer(components) { Interval = 1000 };

            symPanel = new Panel { Location = new Point(0, 0), Size = new Size(745, 28) };
            cboExng = Put(symPanel, new ComboBox(), "", 3, 3, 70);
            cboNormOrSpread = Put(symPanel, new ComboBox(), "", 76, 3, 75);
            cboInstName = Put(symPanel, new ComboBox(), "", 154, 3, 80);
            cboSymbol = Put(symPanel, new ComboBox(), "", 237, 3, 110);
            cboExpiry = Put(symPanel, new ComboBox(), "", 350, 3, 90);
            cboType = Put(symPanel, new ComboBox(), "", 443, 3, 50);
            cboStrike = Put(symPanel, new ComboBox(), "", 496, 3, 80);
            cboTrdSymbol = Put(symPanel, new ComboBox(), "", 579, 3, 160);
            cboType.Items.AddRange(new object[] { "CE", "PE" });
            ShowBtn = Put(this, new NButton(), "Show", 748, 3, 60, 22);

            nuiPanel1 = new NUIPanel { Location = new Point(0, 30), Size = new Size(905, 190) };
            BestBuySize = new DataGridViewTextBoxColumn { Name = "BestBuySize", HeaderText = "Orders" };
            BestBuyQty = new DataGridViewButtonColumn { Name = "BestBuyQty", HeaderText = "Qty" };
            BestBuyPrice = new DataGridViewTextBoxColumn { Name = "BestBuyPrice", HeaderText = "Bid" };
            BestSellPrice = new DataGridViewTextBoxColumn { Name = "BestSellPrice", HeaderText = "Ask" };
            BestSellQty = new DataGridViewButtonColumn { Name = "BestSellQty", HeaderText = "Qty" };
            BestSellSize = new DataGridViewTextBoxColumn { Name = "BestSellSize", HeaderText = "Orders" };
            BuySideOrderBookGridView = Put(nuiPanel1, DepthGrid(BestBuySize, BestBuyQty, BestBuyPrice), "", 0, 0, 230, 130);
            SellSideOrderBookGridView = Put(nuiPanel1, DepthGrid(BestSellPrice, BestSellQty, BestSellSize), "", 232, 0, 230, 130);
            TotalBidQtyLabel = Put(nuiPanel1, new NRichTextLabel(), "TBQ:", 3, 132, 225, 18);
            TotalAskQtyLabel = Put(nuiPanel1, new NRichTextLabel(), "TSQ:", 235, 132, 225, 18);
            lastTradeTimelbl = Put(nuiPanel1, new NRichTextLabel(), "LTT", 3, 152, 225, 18);
            lastUpdatedTimelbl = Put(nuiPanel1, new NRichTextLabel(), "LUT", 235, 152, 225, 18);
            OpnInterestLabel = Put(nuiPanel1, new NRichTextLabel(), "OpenInterest: 0", 3, 170, 225, 18);
            percChangeOpnIntLabel = Put(nuiPanel1, new NRichTextLabel(), "%Change Open Interest:  0", 235, 170, 225, 18);

            // Full layout: caption and value pairs in two columns, position values in a third.
            OpenLabel = Put(nuiPanel1, new NRichTextLabel(), "Open:", 470, 0, 70, 18);
            openValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 540, 0, 70, 18);
            HighLabel = Put(nuiPanel1, new NRichTextLabel(), "High", 470, 18, 70, 18);
            highValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 540, 18, 70, 18);
            LowLabel = Put(nuiPanel1, new NRichTextLabel(), "Low", 470, 36, 70, 18);
            lowValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 540, 36, 70, 18);
            CloseLabel = Put(nuiPanel1, new NRichTextLabel(), "Close", 470, 54, 70, 18);
            closeValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 540, 54, 70, 18);
            VolumeLabel = Put(nuiPanel1, new NRichTextLabel(), "Volume:", 470, 72, 70, 18);
            volValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 540, 72, 70, 18);
            AvgTradePriceLabel = Put(nuiPanel1, new NRichTextLabel(), "ATP:", 470, 90, 70, 18);
            AtpValuetxt = Put(nuiPanel1, new NRichTextLabel(), "", 540, 90, 70, 18);
            LastTradedPriceLabel = Put(nuiPanel1, new NRichTextLabel(), "LTP", 615, 0, 90, 18);
            ltpValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 705, 0, 70, 18);
            LastTradedQtyLabel = Put(nuiPanel1, new NRichTextLabel(), "LTQ", 615, 18, 90, 18);
            ltqValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 705, 18, 70, 18);
            PercentageChangeLabel = Put(nuiPanel1, new NRichTextLabel(), "%Change:", 615, 36, 90, 18);
            percChangeValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 705, 36, 70, 18);
            UpperCktLimitLabel = Put(nuiPanel1, new NRichTextLabel(), "Upper Ckt Limit:", 615, 54, 90, 18);
            upperCktValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 705, 54, 70, 18);
            LowerCktLimitLabel = Put(nuiPanel1, new NRichTextLabel(), "Low Ckt limit", 615, 72, 90, 18);
            lowCktLimitValueLabel = Put(nuiPanel1, new NRichTextLabel(), "", 705, 72, 70, 18);
            yearHighlbl = Put(nuiPanel1, new NRichTextLabel(), "52 Wk High", 615, 90, 90, 18);
            yrlyHighValueLabel = Put(nuiPanel1, new NRichTextLabel(), "N.A.", 705, 90, 70, 18);
            yearLowlbl = Put(nuiPanel1, new NRichTextLabel(), "52 Wk Low", 615, 108, 90, 18);
            yrlyLowValueLabel = Put(nuiPanel1, new NRichTextLabel(), "N.A.", 705, 108, 70, 18);
            // two lines each, so that a price shows below its caption where it does not fit beside it
            QtyLabel = Put(nuiPanel1, new Label(), "Qty:", 780, 0, 125, 34);
            AvgBuyPriceLabel = Put(nuiPanel1, new Label(), "Avg Buy Price", 780, 34, 125, 34);
            AvgSellPriceLabel = Put(nuiPanel1, new Label(), "Avg Sell Price", 780, 68, 125, 34);
            MtmLabel = Put(nuiPanel1, new Label(), "MTM:", 780, 102, 125, 34);

            // Compact layout: prefixed labels above and below the side-by-side grids.
            Ltplbl = Compact(0, 0); Ltqlbl = Compact(1, 0); Atplbl = Compact(2, 0); PerChangelbl = Compact(3, 0);
            Openlbl = Compact(0, 1); Highlbl = Compact(1, 1); Lowlbl = Compact(2, 1); Closelbl = Compact(3, 1);
            Vollbl = Compact(0, 2); UCktlbl = Compact(1, 2); LCktlbl = Compact(2, 2); YrHlbl = Compact(3, 2);
            YrLlbl = Compact(0, 3); LTTlbl = Compact(1, 3); LUTlbl = Compact(2, 3); OpnIntlbl = Compact(3, 3);
            PerChngOpnIntlbl = Put(nuiPanel1, new Label { Visible = false }, "", 0, 242, 126, 18);
            Qtylbl = Put(nuiPanel1, new Label { Visible = false }, "", 126, 242, 126, 18);
            MTMlbl = Put(nuiPanel1, new Label { Visible = false }, "", 252, 242, 126, 18);
            AvgBuyPricelbl = Put(nuiPanel1, new Label { Visible = false }, "", 0, 262, 126, 18);
            AvgSellPricelbl = Put(nuiPanel1, new Label { Visible = false }, "", 126, 262, 126, 18);

            Controls.Add(nuiPanel1);
            Controls.Add(symPanel);
            ClientSize = new Size(905, 220);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SnapQuote";

            Load += frmSnapQuote_Load;
            ShowBtn.Click += ShowBtn_Click;
            cboExng.SelectedIndexChanged += cboExng_SelectedIndexChanged;
            cboNormOrSpread.SelectedIndexChanged += cboNormOrSpread_SelectedIndexChanged;
            cboInstName.SelectedIndexChanged += cboInstName_SelectedIndexChanged;
            cboSymbol.SelectedIndexChanged += cboSymbol_SelectedIndexChanged;
            cboSymbol.KeyPress += cboSymbol_KeyPress;
            cboExpiry.SelectedIndexChanged += cboExpiry_SelectedIndexChanged;
            cboType.SelectedIndexChanged += cboType_SelectedIndexChanged;
            cboStrike.SelectedIndexChanged += cboStrike_SelectedIndexChanged;
            cboTrdSymbol.Leave += cboTrdSymbol_Leave;
            BuySideOrderBookGridView.CellClick += BuySideOrderBookGridView_CellClick;
            SellSideOrderBookGridView.CellClick += SellSideOrderBookGridView_CellClick;
            timer1.Tick += timer1_Tick;
        }

        /// <summary>
        /// A five-level depth grid; the quantity column is a button that opens an order.
        /// </summary>
        private static NDataGridView DepthGrid(params DataGridViewColumn[] columns)
        {
            var grid = new NDataGridView
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 22
            };
            // five rows and the header fit the grid's height without a scroll bar
            grid.RowTemplate.Height = 20;
            grid.Columns.AddRange(columns);
            return grid;
        }

        /// <summary>
        /// A hidden compact-layout label in the four-column block above the grids.
        /// </summary>
        private Label Compact(int column, int row)
        {
            return Put(nuiPanel1, new Label { Visible = false }, "", column * 94, row * 19, 94, 18);
        }

        /// <summary>
        /// Sets a control's text and bounds and adds it to its parent.
        /// </summary>
        private static T Put<T>(Control parent, T control, string text, int x, int y, int width, int height = 21) where T : Control
        {
            control.Text = text;
            control.SetBounds(x, y, width, height);
            parent.Controls.Add(control);
            return control;
        }
    }
}
