namespace M4.User_Controls
{
    partial class TradeBook
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnRefresh = new Nevron.UI.WinForm.Controls.NButton();
            this.gboxTrades = new Nevron.UI.WinForm.Controls.NGrouper();
            this.tradeBookDataGrid = new Nevron.UI.WinForm.Controls.NDataGridView();
            this.tradeBookCMS = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.chooseColumnsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.TradeBookCtms = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.writeToExceToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.bestFitAllToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmLinktoexcel = new Nevron.UI.WinForm.Controls.NCommand();
            this.m_ContextMenuStrip = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.cboFilter = new System.Windows.Forms.ComboBox();
            this.txtFilter = new Nevron.UI.WinForm.Controls.NTextBox();
            this.clientid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.userid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_exchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.proclient = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_trdSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_instruToken = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_txnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_productType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_tradedQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.remainingqty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.filledqty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_trdPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_updateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_trdId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_omsOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tb_exchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gboxTrades)).BeginInit();
            this.gboxTrades.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tradeBookDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            this.btnRefresh.Border.Style = Nevron.UI.BorderStyle3D.Flat;
            this.btnRefresh.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.Location = new System.Drawing.Point(328, 23);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Palette.Border = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.btnRefresh.Palette.Caption = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(11)))), ((int)(((byte)(11)))));
            this.btnRefresh.Palette.CaptionText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.btnRefresh.Palette.CheckedDark = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.btnRefresh.Palette.CheckedLight = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            this.btnRefresh.Palette.Control = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.btnRefresh.Palette.ControlBorder = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.btnRefresh.Palette.ControlDark = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.btnRefresh.Palette.ControlLight = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.btnRefresh.Palette.ControlText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.btnRefresh.Palette.Highlight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.btnRefresh.Palette.HighlightDark = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.btnRefresh.Palette.HighlightLight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.btnRefresh.Palette.HighlightText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btnRefresh.Palette.Menu = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.btnRefresh.Palette.MenuText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.btnRefresh.Palette.PressedDark = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))));
            this.btnRefresh.Palette.PressedLight = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.btnRefresh.Palette.SelectedBorder = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.btnRefresh.Palette.Window = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.btnRefresh.Palette.WindowText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.btnRefresh.Size = new System.Drawing.Size(87, 25);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // gboxTrades
            // 
            this.gboxTrades.Controls.Add(this.tradeBookDataGrid);
            this.gboxTrades.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gboxTrades.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gboxTrades.FooterItem.ContentAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.gboxTrades.FooterItem.Text = "Footer";
            this.gboxTrades.FooterItem.Visible = false;
            this.gboxTrades.HeaderItem.Text = "Trades [0]";
            this.gboxTrades.Location = new System.Drawing.Point(0, 0);
            this.gboxTrades.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gboxTrades.Name = "gboxTrades";
            this.gboxTrades.Size = new System.Drawing.Size(1268, 605);
            this.gboxTrades.TabIndex = 0;
            this.gboxTrades.Text = "Trades";
            this.gboxTrades.TooltipInfo.AnimationInfo = new Nevron.UI.NPopupAnimationInfo(15, 15, false, false);
            this.gboxTrades.TooltipInfo.TirggerEvent = Nevron.UI.TooltipTriggerEvent.MouseHover;
            // 
            // tradeBookDataGrid
            // 
            this.tradeBookDataGrid.AllowUserToAddRows = false;
            this.tradeBookDataGrid.AllowUserToDeleteRows = false;
            this.tradeBookDataGrid.AllowUserToOrderColumns = true;
            this.tradeBookDataGrid.AllowUserToResizeRows = false;
            this.tradeBookDataGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.tradeBookDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tradeBookDataGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.tradeBookDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.tradeBookDataGrid.ColumnHeadersHeight = 22;
            this.tradeBookDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.Gray;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.tradeBookDataGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.tradeBookDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tradeBookDataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.tradeBookDataGrid.EnableHeadersVisualStyles = false;
            this.tradeBookDataGrid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.tradeBookDataGrid.Location = new System.Drawing.Point(1, 22);
            this.tradeBookDataGrid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tradeBookDataGrid.Name = "tradeBookDataGrid";
            this.tradeBookDataGrid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.tradeBookDataGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.tradeBookDataGrid.RowHeadersVisible = false;
            this.tradeBookDataGrid.RowHeadersWidth = 4;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.tradeBookDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.tradeBookDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.tradeBookDataGrid.ShowCellToolTips = false;
            this.tradeBookDataGrid.Size = new System.Drawing.Size(1261, 577);
            this.tradeBookDataGrid.TabIndex = 0;
            this.tradeBookDataGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.tradeBookDataGrid_CellMouseDown);
            this.tradeBookDataGrid.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.tradeBookDataGrid_ColumnHeaderMouseClick);
            this.tradeBookDataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.tradeBookDataGrid_EditingControlShowing);
            this.tradeBookDataGrid.Leave += new System.EventHandler(this.tradeBookDataGrid_Leave);
            // 
            // tradeBookCMS
            // 
            this.tradeBookCMS.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.chooseColumnsToolStripMenuItem});
            // 
            // chooseColumnsToolStripMenuItem
            // 
            this.chooseColumnsToolStripMenuItem.Properties.Text = "Choose Columns";
            // 
            // TradeBookCtms
            // 
            this.TradeBookCtms.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.writeToExceToolStripMenuItem,
            this.bestFitAllToolStripMenuItem});
            // 
            // writeToExceToolStripMenuItem
            // 
            this.writeToExceToolStripMenuItem.Properties.Text = "Write to Excel";
            // 
            // bestFitAllToolStripMenuItem
            // 
            this.bestFitAllToolStripMenuItem.Properties.Text = "Best Fit All";
            // 
            // ctmLinktoexcel
            // 
            this.ctmLinktoexcel.Properties.Shortcut = new Nevron.UI.WinForm.Controls.NShortcut(System.Windows.Forms.Keys.E, Nevron.UI.WinForm.Controls.ModifierKeys.Control);
            this.ctmLinktoexcel.Properties.Text = "Write to excel";
            this.ctmLinktoexcel.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmLinktoexcel_Click);
            // 
            // m_ContextMenuStrip
            // 
            this.m_ContextMenuStrip.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmLinktoexcel});
            this.m_ContextMenuStrip.MenuOptions.BackgroundImageInfo.Shadow = true;
            this.m_ContextMenuStrip.MenuOptions.ColumnOnLeft = false;
            this.m_ContextMenuStrip.MenuOptions.CommandSize = new System.Drawing.Size(50, 20);
            this.m_ContextMenuStrip.MenuOptions.DisplayTooltips = true;
            this.m_ContextMenuStrip.MenuOptions.FitInWorkingArea = true;
            this.m_ContextMenuStrip.MenuOptions.ImageSpace = false;
            this.m_ContextMenuStrip.MenuOptions.Shadow = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1.Controls.Add(this.btnRefresh);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gboxTrades);
            this.splitContainer1.Size = new System.Drawing.Size(1268, 670);
            this.splitContainer1.SplitterDistance = 61;
            this.splitContainer1.TabIndex = 6;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cboFilter);
            this.groupBox1.Controls.Add(this.txtFilter);
            this.groupBox1.Location = new System.Drawing.Point(15, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Palette.Border = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.groupBox1.Palette.Caption = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(11)))), ((int)(((byte)(11)))));
            this.groupBox1.Palette.CaptionText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.groupBox1.Palette.CheckedDark = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.groupBox1.Palette.CheckedLight = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            this.groupBox1.Palette.Control = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.groupBox1.Palette.ControlBorder = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.groupBox1.Palette.ControlDark = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.groupBox1.Palette.ControlLight = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.groupBox1.Palette.ControlText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.groupBox1.Palette.Highlight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.groupBox1.Palette.HighlightDark = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.groupBox1.Palette.HighlightLight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.groupBox1.Palette.HighlightText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.groupBox1.Palette.Menu = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.groupBox1.Palette.MenuText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.groupBox1.Palette.PressedDark = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))));
            this.groupBox1.Palette.PressedLight = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.groupBox1.Palette.SelectedBorder = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.groupBox1.Palette.Window = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.groupBox1.Palette.WindowText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.groupBox1.Size = new System.Drawing.Size(307, 53);
            this.groupBox1.Style = Nevron.UI.WinForm.Controls.GroupBoxStyle.Standard;
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Filter";
            // 
            // cboFilter
            // 
            this.cboFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFilter.Items.AddRange(new object[] {
            "All",
            "Buy/Sell",
            "Trading Symbol",
            "Segment"});
            this.cboFilter.Location = new System.Drawing.Point(19, 19);
            this.cboFilter.Name = "cboFilter";
            this.cboFilter.Size = new System.Drawing.Size(121, 25);
            this.cboFilter.TabIndex = 0;
            this.cboFilter.SelectedIndexChanged += new System.EventHandler(this.cboFilter_SelectedIndexChanged);
            this.cboFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboFilter_KeyPress);
            // 
            // txtFilter
            // 
            this.txtFilter.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtFilter.Location = new System.Drawing.Point(149, 19);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Palette.Border = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.txtFilter.Palette.Caption = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(11)))), ((int)(((byte)(11)))));
            this.txtFilter.Palette.CaptionText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.txtFilter.Palette.CheckedDark = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.txtFilter.Palette.CheckedLight = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
            this.txtFilter.Palette.Control = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtFilter.Palette.ControlBorder = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.txtFilter.Palette.ControlDark = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.txtFilter.Palette.ControlLight = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtFilter.Palette.ControlText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.txtFilter.Palette.Highlight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.txtFilter.Palette.HighlightDark = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtFilter.Palette.HighlightLight = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.txtFilter.Palette.HighlightText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtFilter.Palette.Menu = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.txtFilter.Palette.MenuText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.txtFilter.Palette.PressedDark = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(123)))), ((int)(((byte)(123)))));
            this.txtFilter.Palette.PressedLight = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.txtFilter.Palette.SelectedBorder = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.txtFilter.Palette.Window = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.txtFilter.Palette.WindowText = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.txtFilter.Size = new System.Drawing.Size(145, 22);
            this.txtFilter.TabIndex = 1;
            this.txtFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtFilter_KeyPress);
            this.txtFilter.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtFilter_KeyUp);
            // 
            // clientid
            // 
            this.clientid.HeaderText = "Client Id";
            this.clientid.Name = "clientid";
            this.clientid.ReadOnly = true;
            this.clientid.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.clientid.Width = 84;
            // 
            // userid
            // 
            this.userid.HeaderText = "User Id";
            this.userid.Name = "userid";
            this.userid.ReadOnly = true;
            this.userid.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.userid.Width = 75;
            // 
            // tb_exchange
            // 
            this.tb_exchange.HeaderText = "Exchange";
            this.tb_exchange.Name = "tb_exchange";
            this.tb_exchange.ReadOnly = true;
            this.tb_exchange.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_exchange.Width = 95;
            // 
            // proclient
            // 
            this.proclient.HeaderText = "Pro/Cli";
            this.proclient.Name = "proclient";
            this.proclient.ReadOnly = true;
            this.proclient.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.proclient.Width = 72;
            // 
            // tb_trdSymbol
            // 
            this.tb_trdSymbol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.tb_trdSymbol.DefaultCellStyle = dataGridViewCellStyle5;
            this.tb_trdSymbol.FillWeight = 137.3793F;
            this.tb_trdSymbol.HeaderText = "Trading Symbol";
            this.tb_trdSymbol.Name = "tb_trdSymbol";
            this.tb_trdSymbol.ReadOnly = true;
            this.tb_trdSymbol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_trdSymbol.Width = 75;
            // 
            // tb_instruToken
            // 
            this.tb_instruToken.HeaderText = "Token";
            this.tb_instruToken.Name = "tb_instruToken";
            this.tb_instruToken.ReadOnly = true;
            this.tb_instruToken.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_instruToken.Width = 66;
            // 
            // tb_txnType
            // 
            this.tb_txnType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.tb_txnType.DefaultCellStyle = dataGridViewCellStyle6;
            this.tb_txnType.FillWeight = 32.29147F;
            this.tb_txnType.HeaderText = "Buy/Sell";
            this.tb_txnType.Name = "tb_txnType";
            this.tb_txnType.ReadOnly = true;
            this.tb_txnType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_txnType.Width = 65;
            // 
            // tb_productType
            // 
            this.tb_productType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.tb_productType.DefaultCellStyle = dataGridViewCellStyle7;
            this.tb_productType.FillWeight = 101.193F;
            this.tb_productType.HeaderText = "Product Type";
            this.tb_productType.Name = "tb_productType";
            this.tb_productType.ReadOnly = true;
            this.tb_productType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_productType.Width = 65;
            // 
            // tb_tradedQty
            // 
            this.tb_tradedQty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.tb_tradedQty.DefaultCellStyle = dataGridViewCellStyle8;
            this.tb_tradedQty.FillWeight = 63.68846F;
            this.tb_tradedQty.HeaderText = "Traded Quantity";
            this.tb_tradedQty.Name = "tb_tradedQty";
            this.tb_tradedQty.ReadOnly = true;
            this.tb_tradedQty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_tradedQty.Width = 65;
            // 
            // remainingqty
            // 
            this.remainingqty.HeaderText = "Remaning Qty";
            this.remainingqty.Name = "remainingqty";
            this.remainingqty.ReadOnly = true;
            this.remainingqty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.remainingqty.Width = 134;
            // 
            // filledqty
            // 
            this.filledqty.HeaderText = "Filled Qty";
            this.filledqty.Name = "filledqty";
            this.filledqty.ReadOnly = true;
            this.filledqty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.filledqty.Width = 94;
            // 
            // tb_trdPrice
            // 
            this.tb_trdPrice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.tb_trdPrice.DefaultCellStyle = dataGridViewCellStyle9;
            this.tb_trdPrice.FillWeight = 94.07707F;
            this.tb_trdPrice.HeaderText = "Trade Price";
            this.tb_trdPrice.Name = "tb_trdPrice";
            this.tb_trdPrice.ReadOnly = true;
            this.tb_trdPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_trdPrice.Width = 65;
            // 
            // tb_updateTime
            // 
            this.tb_updateTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.tb_updateTime.DefaultCellStyle = dataGridViewCellStyle10;
            this.tb_updateTime.FillWeight = 126.8194F;
            this.tb_updateTime.HeaderText = "Update Time";
            this.tb_updateTime.Name = "tb_updateTime";
            this.tb_updateTime.ReadOnly = true;
            this.tb_updateTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_updateTime.Width = 85;
            // 
            // tb_trdId
            // 
            this.tb_trdId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.tb_trdId.DefaultCellStyle = dataGridViewCellStyle11;
            this.tb_trdId.FillWeight = 131.9797F;
            this.tb_trdId.HeaderText = "Trade ID";
            this.tb_trdId.Name = "tb_trdId";
            this.tb_trdId.ReadOnly = true;
            this.tb_trdId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_trdId.Width = 75;
            // 
            // tb_omsOrderId
            // 
            this.tb_omsOrderId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.tb_omsOrderId.DefaultCellStyle = dataGridViewCellStyle12;
            this.tb_omsOrderId.FillWeight = 130.0725F;
            this.tb_omsOrderId.HeaderText = "Oms Order ID";
            this.tb_omsOrderId.Name = "tb_omsOrderId";
            this.tb_omsOrderId.ReadOnly = true;
            this.tb_omsOrderId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_omsOrderId.Width = 75;
            // 
            // tb_exchangeOrderId
            // 
            this.tb_exchangeOrderId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.tb_exchangeOrderId.DefaultCellStyle = dataGridViewCellStyle13;
            this.tb_exchangeOrderId.FillWeight = 128.359F;
            this.tb_exchangeOrderId.HeaderText = "Exchange Order ID";
            this.tb_exchangeOrderId.Name = "tb_exchangeOrderId";
            this.tb_exchangeOrderId.ReadOnly = true;
            this.tb_exchangeOrderId.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.tb_exchangeOrderId.Width = 118;
            // 
            // TradeBook
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "TradeBook";
            this.Size = new System.Drawing.Size(1268, 670);
            this.Load += new System.EventHandler(this.ctlTradeBook_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gboxTrades)).EndInit();
            this.gboxTrades.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tradeBookDataGrid)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public Nevron.UI.WinForm.Controls.NDataGridView tradeBookDataGrid;
        internal Nevron.UI.WinForm.Controls.NButton btnRefresh;
        private Nevron.UI.WinForm.Controls.NGrouper gboxTrades;
        private Nevron.UI.WinForm.Controls.NContextMenu tradeBookCMS;
        private Nevron.UI.WinForm.Controls.NCommand chooseColumnsToolStripMenuItem;
        private Nevron.UI.WinForm.Controls.NContextMenu TradeBookCtms;
        private Nevron.UI.WinForm.Controls.NCommand writeToExceToolStripMenuItem;
        private Nevron.UI.WinForm.Controls.NContextMenu m_ContextMenuStrip;
        private Nevron.UI.WinForm.Controls.NCommand ctmLinktoexcel;
        private Nevron.UI.WinForm.Controls.NCommand bestFitAllToolStripMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn clientid;
        private System.Windows.Forms.DataGridViewTextBoxColumn userid;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_exchange;
        private System.Windows.Forms.DataGridViewTextBoxColumn proclient;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_trdSymbol;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_instruToken;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_txnType;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_productType;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_tradedQty;
        private System.Windows.Forms.DataGridViewTextBoxColumn remainingqty;
        private System.Windows.Forms.DataGridViewTextBoxColumn filledqty;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_trdPrice;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_updateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_trdId;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_omsOrderId;
        private System.Windows.Forms.DataGridViewTextBoxColumn tb_exchangeOrderId;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Nevron.UI.WinForm.Controls.NGroupBox groupBox1;
        private System.Windows.Forms.ComboBox cboFilter;
        private Nevron.UI.WinForm.Controls.NTextBox txtFilter;
    }
}
