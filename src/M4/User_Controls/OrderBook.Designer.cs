using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderBook));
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle27 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle28 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle29 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle30 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle31 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle32 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle33 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle34 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle35 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle36 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle37 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle38 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle39 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle40 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle41 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle42 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle43 = new System.Windows.Forms.DataGridViewCellStyle();
            footerPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            nStatusBar1 = new Nevron.UI.WinForm.Controls.NStatusBar();
            txtBuyQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            txtBuyVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            txtSellVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            txtSellQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            txtNetVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            txtNetQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            CancelAllButton = new Nevron.UI.WinForm.Controls.NButton();
            ExitButton = new Nevron.UI.WinForm.Controls.NButton();
            btnCancel = new Nevron.UI.WinForm.Controls.NButton();
            btnModify = new Nevron.UI.WinForm.Controls.NButton();
            btnRefresh = new Nevron.UI.WinForm.Controls.NButton();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            grpFilter = new Nevron.UI.WinForm.Controls.NGroupBox();
            cboFilter = new System.Windows.Forms.ComboBox();
            txtFilter = new Nevron.UI.WinForm.Controls.NTextBox();
            gboxPendingOrders = new Nevron.UI.WinForm.Controls.NGrouper();
            dgvPending = new Nevron.UI.WinForm.Controls.NDataGridView();
            gboxCompleteOrders = new Nevron.UI.WinForm.Controls.NGrouper();
            dgvCompleted = new Nevron.UI.WinForm.Controls.NDataGridView();
            Exchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ProductType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            OrderType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BuySell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PendingQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TotalQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TradedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            DisclosedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Price = new System.Windows.Forms.DataGridViewTextBoxColumn();
            TriggerPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Validity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            RejectionReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            AveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            OmsOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ExchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            UserId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ToolTipButtonText = new System.Windows.Forms.ToolTip(components);
            timer1 = new System.Windows.Forms.Timer(components);
            ctmChooseColumn = new Nevron.UI.WinForm.Controls.NContextMenu();
            chooseColumnsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            pendOrderCTMS = new Nevron.UI.WinForm.Controls.NContextMenu();
            ctmOrderBookWriteToExcel = new Nevron.UI.WinForm.Controls.NCommand();
            ctmOrderBookHistoryDetail = new Nevron.UI.WinForm.Controls.NCommand();
            bestFitAllToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            orderBookCompOrdersCTMS = new Nevron.UI.WinForm.Controls.NContextMenu();
            compOrderCtmWriteToExcel = new Nevron.UI.WinForm.Controls.NCommand();
            compOrderCtmHistoryDetail = new Nevron.UI.WinForm.Controls.NCommand();
            PExchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PProductType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PTradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            POrderType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PBuySell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PTotalQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PPendingQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PDisclosedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PTriggerPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PValidity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PRejectionReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PAveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PUpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            POmsOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PExchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PUserID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            PClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            footerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtBuyQty).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtBuyVal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtSellVal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtSellQty).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtNetVal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtNetQty).BeginInit();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer3).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            grpFilter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)gboxPendingOrders).BeginInit();
            gboxPendingOrders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvPending).BeginInit();
            ((System.ComponentModel.ISupportInitialize)gboxCompleteOrders).BeginInit();
            gboxCompleteOrders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvCompleted).BeginInit();
            SuspendLayout();
            // 
            // footerPanel
            // 
            footerPanel.Controls.Add(nStatusBar1);
            footerPanel.Controls.Add(CancelAllButton);
            footerPanel.Controls.Add(ExitButton);
            footerPanel.Controls.Add(btnCancel);
            footerPanel.Controls.Add(btnModify);
            footerPanel.Dock = DockStyle.Bottom;
            footerPanel.FillInfo.FillStyle = Nevron.UI.WinForm.Controls.FillStyle.Solid;
            footerPanel.ForeColor = System.Drawing.SystemColors.Control;
            footerPanel.Location = new System.Drawing.Point(0, 632);
            footerPanel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            footerPanel.Name = "footerPanel";
            footerPanel.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            footerPanel.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            footerPanel.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            footerPanel.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            footerPanel.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            footerPanel.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            footerPanel.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            footerPanel.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            footerPanel.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            footerPanel.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            footerPanel.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            footerPanel.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            footerPanel.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            footerPanel.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            footerPanel.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            footerPanel.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            footerPanel.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            footerPanel.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            footerPanel.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            footerPanel.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            footerPanel.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            footerPanel.Size = new System.Drawing.Size(1160, 91);
            footerPanel.TabIndex = 3;
            footerPanel.Text = "nuiPanel1";
            // 
            // nStatusBar1
            // 
            nStatusBar1.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            nStatusBar1.Location = new System.Drawing.Point(0, 64);
            nStatusBar1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            nStatusBar1.Name = "nStatusBar1";
            nStatusBar1.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
            nStatusBar1.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            nStatusBar1.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            nStatusBar1.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            nStatusBar1.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            nStatusBar1.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            nStatusBar1.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            nStatusBar1.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            nStatusBar1.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            nStatusBar1.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            nStatusBar1.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            nStatusBar1.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            nStatusBar1.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            nStatusBar1.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            nStatusBar1.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            nStatusBar1.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            nStatusBar1.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            nStatusBar1.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            nStatusBar1.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            nStatusBar1.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            nStatusBar1.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            nStatusBar1.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            nStatusBar1.Panels.AddRange(new Nevron.UI.WinForm.Controls.NStatusBarPanel[] { txtBuyQty, txtBuyVal, txtSellVal, txtSellQty, txtNetVal, txtNetQty });
            nStatusBar1.ShowPanels = true;
            nStatusBar1.Size = new System.Drawing.Size(1158, 25);
            nStatusBar1.SizingGrip = false;
            nStatusBar1.TabIndex = 12;
            nStatusBar1.Text = "nStatusBar1";
            nStatusBar1.Visible = false;
            // 
            // txtBuyQty
            // 
            txtBuyQty.AutoSize = StatusBarPanelAutoSize.Spring;
            txtBuyQty.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtBuyQty.ForeColor = System.Drawing.SystemColors.ControlText;
            txtBuyQty.Name = "txtBuyQty";
            txtBuyQty.Text = "BQ: 0";
            txtBuyQty.Width = 193;
            // 
            // txtBuyVal
            // 
            txtBuyVal.AutoSize = StatusBarPanelAutoSize.Spring;
            txtBuyVal.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtBuyVal.ForeColor = System.Drawing.SystemColors.ControlText;
            txtBuyVal.Name = "txtBuyVal";
            txtBuyVal.Text = "BV: 0";
            txtBuyVal.Width = 193;
            // 
            // txtSellVal
            // 
            txtSellVal.AutoSize = StatusBarPanelAutoSize.Spring;
            txtSellVal.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtSellVal.ForeColor = System.Drawing.SystemColors.ControlText;
            txtSellVal.Name = "txtSellVal";
            txtSellVal.Text = "SV: 0";
            txtSellVal.Width = 193;
            // 
            // txtSellQty
            // 
            txtSellQty.AutoSize = StatusBarPanelAutoSize.Spring;
            txtSellQty.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtSellQty.ForeColor = System.Drawing.SystemColors.ControlText;
            txtSellQty.Name = "txtSellQty";
            txtSellQty.Text = "SQ: 0";
            txtSellQty.Width = 193;
            // 
            // txtNetVal
            // 
            txtNetVal.AutoSize = StatusBarPanelAutoSize.Spring;
            txtNetVal.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtNetVal.ForeColor = System.Drawing.SystemColors.ControlText;
            txtNetVal.Name = "txtNetVal";
            txtNetVal.Text = "NV: 0";
            txtNetVal.Width = 193;
            // 
            // txtNetQty
            // 
            txtNetQty.AutoSize = StatusBarPanelAutoSize.Spring;
            txtNetQty.BorderStyle = Nevron.UI.BorderStyle3D.Etched;
            txtNetQty.ForeColor = System.Drawing.SystemColors.ControlText;
            txtNetQty.Name = "txtNetQty";
            txtNetQty.Text = "NQ: 0";
            txtNetQty.Width = 193;
            // 
            // CancelAllButton
            // 
            CancelAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CancelAllButton.Border.Style = Nevron.UI.BorderStyle3D.RaisedThin;
            CancelAllButton.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            CancelAllButton.Location = new System.Drawing.Point(840, 25);
            CancelAllButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            CancelAllButton.Name = "CancelAllButton";
            CancelAllButton.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            CancelAllButton.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            CancelAllButton.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            CancelAllButton.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            CancelAllButton.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            CancelAllButton.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            CancelAllButton.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            CancelAllButton.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            CancelAllButton.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            CancelAllButton.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            CancelAllButton.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            CancelAllButton.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            CancelAllButton.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            CancelAllButton.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            CancelAllButton.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            CancelAllButton.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            CancelAllButton.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            CancelAllButton.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            CancelAllButton.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            CancelAllButton.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            CancelAllButton.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            CancelAllButton.Size = new System.Drawing.Size(119, 25);
            CancelAllButton.TabIndex = 10;
            CancelAllButton.Text = "Cancel all";
            ToolTipButtonText.SetToolTip(CancelAllButton, "Use Shift+A");
            CancelAllButton.UseVisualStyleBackColor = false;
            CancelAllButton.Click += CancelAllButton_Click;
            // 
            // ExitButton
            // 
            ExitButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ExitButton.Border.Style = Nevron.UI.BorderStyle3D.RaisedThin;
            ExitButton.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ExitButton.Location = new System.Drawing.Point(1024, 25);
            ExitButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            ExitButton.Name = "ExitButton";
            ExitButton.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            ExitButton.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            ExitButton.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            ExitButton.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            ExitButton.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            ExitButton.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            ExitButton.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            ExitButton.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            ExitButton.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            ExitButton.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            ExitButton.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            ExitButton.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            ExitButton.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            ExitButton.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            ExitButton.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            ExitButton.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            ExitButton.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            ExitButton.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            ExitButton.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            ExitButton.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            ExitButton.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            ExitButton.Size = new System.Drawing.Size(119, 25);
            ExitButton.TabIndex = 9;
            ExitButton.Text = "Exit";
            ToolTipButtonText.SetToolTip(ExitButton, "Use Shift+E");
            ExitButton.UseVisualStyleBackColor = false;
            ExitButton.Visible = false;
            ExitButton.Click += ExitButton_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Border.Style = Nevron.UI.BorderStyle3D.RaisedThin;
            btnCancel.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnCancel.Location = new System.Drawing.Point(714, 25);
            btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            btnCancel.Name = "btnCancel";
            btnCancel.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            btnCancel.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            btnCancel.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnCancel.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            btnCancel.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            btnCancel.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            btnCancel.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            btnCancel.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            btnCancel.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            btnCancel.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnCancel.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnCancel.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            btnCancel.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnCancel.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            btnCancel.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            btnCancel.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnCancel.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            btnCancel.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            btnCancel.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            btnCancel.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            btnCancel.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnCancel.Size = new System.Drawing.Size(119, 25);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            ToolTipButtonText.SetToolTip(btnCancel, "Use Shift+K");
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnModify
            // 
            btnModify.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnModify.Border.Style = Nevron.UI.BorderStyle3D.RaisedThin;
            btnModify.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnModify.Location = new System.Drawing.Point(588, 25);
            btnModify.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            btnModify.Name = "btnModify";
            btnModify.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            btnModify.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            btnModify.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnModify.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            btnModify.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            btnModify.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            btnModify.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            btnModify.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            btnModify.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            btnModify.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnModify.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnModify.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            btnModify.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnModify.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            btnModify.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            btnModify.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnModify.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            btnModify.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            btnModify.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            btnModify.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            btnModify.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnModify.Size = new System.Drawing.Size(119, 25);
            btnModify.TabIndex = 7;
            btnModify.Text = "Modify";
            ToolTipButtonText.SetToolTip(btnModify, "Use Shift+M or Shift+F2");
            btnModify.UseVisualStyleBackColor = false;
            btnModify.Click += btnModify_Click;
            // 
            // btnRefresh
            // 
            btnRefresh.Border.Style = Nevron.UI.BorderStyle3D.RaisedThin;
            btnRefresh.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            btnRefresh.Location = new System.Drawing.Point(365, 16);
            btnRefresh.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            btnRefresh.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            btnRefresh.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnRefresh.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            btnRefresh.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            btnRefresh.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            btnRefresh.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            btnRefresh.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            btnRefresh.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            btnRefresh.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnRefresh.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnRefresh.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            btnRefresh.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            btnRefresh.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            btnRefresh.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            btnRefresh.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnRefresh.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            btnRefresh.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            btnRefresh.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            btnRefresh.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            btnRefresh.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            btnRefresh.Size = new System.Drawing.Size(88, 31);
            btnRefresh.TabIndex = 1;
            btnRefresh.Text = "Refresh";
            btnRefresh.UseVisualStyleBackColor = false;
            btnRefresh.Click += btnRefresh_Click;
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(splitContainer3);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(gboxCompleteOrders);
            splitContainer1.Size = new System.Drawing.Size(1160, 632);
            splitContainer1.SplitterDistance = 334;
            splitContainer1.SplitterWidth = 1;
            splitContainer1.TabIndex = 4;
            // 
            // splitContainer3
            // 
            splitContainer3.Dock = DockStyle.Fill;
            splitContainer3.Location = new System.Drawing.Point(0, 0);
            splitContainer3.Name = "splitContainer3";
            splitContainer3.Orientation = Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(grpFilter);
            splitContainer3.Panel1.Controls.Add(btnRefresh);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(gboxPendingOrders);
            splitContainer3.Size = new System.Drawing.Size(1160, 334);
            splitContainer3.SplitterDistance = 60;
            splitContainer3.TabIndex = 0;
            // 
            // grpFilter
            // 
            grpFilter.Controls.Add(cboFilter);
            grpFilter.Controls.Add(txtFilter);
            grpFilter.ForeColor = System.Drawing.Color.White;
            grpFilter.Location = new System.Drawing.Point(5, 2);
            grpFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            grpFilter.Name = "grpFilter";
            grpFilter.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            grpFilter.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            grpFilter.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            grpFilter.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            grpFilter.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            grpFilter.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            grpFilter.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            grpFilter.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            grpFilter.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            grpFilter.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            grpFilter.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            grpFilter.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            grpFilter.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            grpFilter.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            grpFilter.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            grpFilter.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            grpFilter.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            grpFilter.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            grpFilter.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            grpFilter.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            grpFilter.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            grpFilter.Size = new System.Drawing.Size(339, 53);
            grpFilter.Style = Nevron.UI.WinForm.Controls.GroupBoxStyle.Normal;
            grpFilter.TabIndex = 0;
            grpFilter.TabStop = false;
            grpFilter.Text = "Filter";
            // 
            // cboFilter
            // 
            cboFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFilter.FormattingEnabled = true;
            cboFilter.Items.AddRange(new object[] { "All", "Buy/Sell", "Trading Symbol", "Segment" });
            cboFilter.Location = new System.Drawing.Point(19, 20);
            cboFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            cboFilter.Name = "cboFilter";
            cboFilter.Size = new System.Drawing.Size(153, 25);
            cboFilter.TabIndex = 0;
            cboFilter.SelectedValueChanged += cboFilter_SelectedValueChanged;
            cboFilter.KeyPress += cboFilter_KeyPress;
            // 
            // txtFilter
            // 
            txtFilter.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtFilter.Location = new System.Drawing.Point(183, 20);
            txtFilter.Name = "txtFilter";
            txtFilter.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            txtFilter.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            txtFilter.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            txtFilter.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            txtFilter.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            txtFilter.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            txtFilter.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            txtFilter.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            txtFilter.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            txtFilter.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            txtFilter.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            txtFilter.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            txtFilter.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            txtFilter.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            txtFilter.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            txtFilter.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            txtFilter.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            txtFilter.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            txtFilter.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            txtFilter.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            txtFilter.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            txtFilter.Size = new System.Drawing.Size(145, 22);
            txtFilter.TabIndex = 1;
            txtFilter.KeyPress += txtFilter_KeyPress;
            txtFilter.KeyUp += txtFilter_KeyUp;
            // 
            // gboxPendingOrders
            // 
            gboxPendingOrders.BackColor = System.Drawing.SystemColors.Control;
            gboxPendingOrders.Controls.Add(dgvPending);
            gboxPendingOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            gboxPendingOrders.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            gboxPendingOrders.FooterFillInfo.Draw = false;
            gboxPendingOrders.FooterItem.AllowCapture = false;
            gboxPendingOrders.FooterItem.AllowFocus = false;
            gboxPendingOrders.FooterItem.AutoPaintImage = false;
            gboxPendingOrders.FooterItem.AutoPaintText = false;
            gboxPendingOrders.FooterItem.ContentAlign = System.Drawing.ContentAlignment.MiddleRight;
            gboxPendingOrders.FooterItem.Enabled = false;
            gboxPendingOrders.FooterItem.Text = "Footer";
            gboxPendingOrders.FooterStrokeInfo.Draw = false;
            gboxPendingOrders.HeaderFillInfo.FillStyle = Nevron.UI.WinForm.Controls.FillStyle.MatteGradient;
            gboxPendingOrders.HeaderItem.Enabled = false;
            gboxPendingOrders.HeaderItem.Style.FontInfo = new Nevron.UI.NThemeFontInfo("Open Sans", 8F, Nevron.GraphicsCore.FontStyleEx.Regular);
            gboxPendingOrders.HeaderItem.Text = "Pending Orders";
            gboxPendingOrders.Location = new System.Drawing.Point(0, 0);
            gboxPendingOrders.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            gboxPendingOrders.Name = "gboxPendingOrders";
            gboxPendingOrders.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxPendingOrders.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            gboxPendingOrders.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxPendingOrders.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxPendingOrders.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            gboxPendingOrders.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxPendingOrders.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxPendingOrders.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            gboxPendingOrders.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxPendingOrders.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxPendingOrders.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxPendingOrders.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxPendingOrders.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxPendingOrders.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            gboxPendingOrders.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxPendingOrders.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxPendingOrders.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            gboxPendingOrders.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            gboxPendingOrders.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            gboxPendingOrders.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxPendingOrders.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxPendingOrders.ShadowInfo.Draw = false;
            gboxPendingOrders.Size = new System.Drawing.Size(1160, 270);
            gboxPendingOrders.StrokeInfo.Draw = false;
            gboxPendingOrders.TabIndex = 0;
            gboxPendingOrders.Text = "nGroupBoxEx1";
            // 
            // dgvPending
            // 
            dgvPending.AllowUserToAddRows = false;
            dgvPending.AllowUserToDeleteRows = false;
            dgvPending.AllowUserToOrderColumns = true;
            dgvPending.AllowUserToResizeRows = false;
            dgvPending.BackgroundColor = System.Drawing.Color.FromArgb(34, 34, 34);
            dgvPending.BorderStyle = BorderStyle.None;
            dgvPending.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            dgvPending.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvPending.ColumnHeadersHeight = 22;
            dgvPending.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.Gray;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvPending.DefaultCellStyle = dataGridViewCellStyle2;
            dgvPending.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvPending.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvPending.EnableHeadersVisualStyles = false;
            dgvPending.GridColor = System.Drawing.Color.FromArgb(51, 51, 51);
            dgvPending.Location = new System.Drawing.Point(0, 23);
            dgvPending.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            dgvPending.Name = "dgvPending";
            dgvPending.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            dgvPending.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dgvPending.RowHeadersVisible = false;
            dgvPending.RowHeadersWidth = 4;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dgvPending.RowsDefaultCellStyle = dataGridViewCellStyle4;
            dgvPending.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvPending.ShowCellToolTips = false;
            dgvPending.Size = new System.Drawing.Size(1161, 227);
            dgvPending.TabIndex = 0;
            dgvPending.CellMouseDown += dgvPending_CellMouseDown;
            dgvPending.ColumnHeaderMouseClick += dgvPending_ColumnHeaderMouseClick;
            dgvPending.EditingControlShowing += dgvPending_EditingControlShowing;
            dgvPending.Leave += dgvPending_Leave;
            dgvPending.MouseDoubleClick += dgvPending_MouseDoubleClick;
            // 
            // gboxCompleteOrders
            // 
            gboxCompleteOrders.Controls.Add(dgvCompleted);
            gboxCompleteOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            gboxCompleteOrders.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            gboxCompleteOrders.FooterFillInfo.Draw = false;
            gboxCompleteOrders.FooterItem.ContentAlign = System.Drawing.ContentAlignment.MiddleRight;
            gboxCompleteOrders.FooterItem.Text = "";
            gboxCompleteOrders.FooterStrokeInfo.Draw = false;
            gboxCompleteOrders.HeaderFillInfo.FillStyle = Nevron.UI.WinForm.Controls.FillStyle.MatteGradient;
            gboxCompleteOrders.HeaderItem.Style.FontInfo = new Nevron.UI.NThemeFontInfo("Open Sans", 8F, Nevron.GraphicsCore.FontStyleEx.Regular);
            gboxCompleteOrders.HeaderItem.Text = "Complete Orders";
            gboxCompleteOrders.Location = new System.Drawing.Point(0, 0);
            gboxCompleteOrders.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            gboxCompleteOrders.Name = "gboxCompleteOrders";
            gboxCompleteOrders.Palette.Border = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxCompleteOrders.Palette.Caption = System.Drawing.Color.FromArgb(11, 11, 11);
            gboxCompleteOrders.Palette.CaptionText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxCompleteOrders.Palette.CheckedDark = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxCompleteOrders.Palette.CheckedLight = System.Drawing.Color.FromArgb(58, 58, 58);
            gboxCompleteOrders.Palette.Control = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxCompleteOrders.Palette.ControlBorder = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxCompleteOrders.Palette.ControlDark = System.Drawing.Color.FromArgb(34, 34, 34);
            gboxCompleteOrders.Palette.ControlLight = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxCompleteOrders.Palette.ControlText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxCompleteOrders.Palette.Highlight = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxCompleteOrders.Palette.HighlightDark = System.Drawing.Color.FromArgb(68, 68, 68);
            gboxCompleteOrders.Palette.HighlightLight = System.Drawing.Color.FromArgb(80, 80, 80);
            gboxCompleteOrders.Palette.HighlightText = System.Drawing.Color.FromArgb(255, 255, 255);
            gboxCompleteOrders.Palette.Menu = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxCompleteOrders.Palette.MenuText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxCompleteOrders.Palette.PressedDark = System.Drawing.Color.FromArgb(123, 123, 123);
            gboxCompleteOrders.Palette.PressedLight = System.Drawing.Color.FromArgb(34, 34, 34);
            gboxCompleteOrders.Palette.SelectedBorder = System.Drawing.Color.FromArgb(102, 102, 102);
            gboxCompleteOrders.Palette.Window = System.Drawing.Color.FromArgb(51, 51, 51);
            gboxCompleteOrders.Palette.WindowText = System.Drawing.Color.FromArgb(204, 204, 204);
            gboxCompleteOrders.ShadowInfo.Draw = false;
            gboxCompleteOrders.Size = new System.Drawing.Size(1160, 297);
            gboxCompleteOrders.StrokeInfo.Draw = false;
            gboxCompleteOrders.TabIndex = 0;
            gboxCompleteOrders.Text = "nGroupBoxEx1";
            // 
            // dgvCompleted
            // 
            dgvCompleted.AllowUserToAddRows = false;
            dgvCompleted.AllowUserToDeleteRows = false;
            dgvCompleted.AllowUserToOrderColumns = true;
            dgvCompleted.AllowUserToResizeRows = false;
            dgvCompleted.BackgroundColor = System.Drawing.Color.FromArgb(34, 34, 34);
            dgvCompleted.BorderStyle = BorderStyle.None;
            dgvCompleted.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.True;
            dgvCompleted.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            dgvCompleted.ColumnHeadersHeight = 22;
            dgvCompleted.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.Gray;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.False;
            dgvCompleted.DefaultCellStyle = dataGridViewCellStyle6;
            dgvCompleted.Dock = System.Windows.Forms.DockStyle.Fill;
            dgvCompleted.EditMode = DataGridViewEditMode.EditOnEnter;
            dgvCompleted.EnableHeadersVisualStyles = false;
            dgvCompleted.GridColor = System.Drawing.Color.FromArgb(51, 51, 51);
            dgvCompleted.Location = new System.Drawing.Point(0, 23);
            dgvCompleted.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            dgvCompleted.Name = "dgvCompleted";
            dgvCompleted.ReadOnly = true;
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.ButtonShadow;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
            dgvCompleted.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            dgvCompleted.RowHeadersVisible = false;
            dgvCompleted.RowHeadersWidth = 4;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dgvCompleted.RowsDefaultCellStyle = dataGridViewCellStyle8;
            dgvCompleted.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCompleted.ShowCellToolTips = false;
            dgvCompleted.Size = new System.Drawing.Size(1161, 275);
            dgvCompleted.TabIndex = 0;
            dgvCompleted.CellMouseDown += dgvCompleted_CellMouseDown;
            dgvCompleted.ColumnHeaderMouseClick += dgvCompleted_ColumnHeaderMouseClick;
            dgvCompleted.EditingControlShowing += dgvCompleted_EditingControlShowing;
            dgvCompleted.Leave += dgvCompleted_Leave;
            dgvCompleted.MouseDoubleClick += dgvCompleted_MouseDoubleClick;
            // 
            // Exchange
            // 
            Exchange.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Exchange.HeaderText = "Exchange";
            Exchange.Name = "Exchange";
            Exchange.ReadOnly = true;
            Exchange.Width = 67;
            // 
            // ProductType
            // 
            ProductType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleLeft;
            ProductType.DefaultCellStyle = dataGridViewCellStyle9;
            ProductType.FillWeight = 56.27562F;
            ProductType.HeaderText = "Product Type";
            ProductType.Name = "ProductType";
            ProductType.ReadOnly = true;
            ProductType.Width = 70;
            // 
            // TradingSymbol
            // 
            TradingSymbol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleLeft;
            TradingSymbol.DefaultCellStyle = dataGridViewCellStyle10;
            TradingSymbol.FillWeight = 184.152F;
            TradingSymbol.HeaderText = "Trading Symbol";
            TradingSymbol.Name = "TradingSymbol";
            TradingSymbol.ReadOnly = true;
            TradingSymbol.Resizable = DataGridViewTriState.True;
            TradingSymbol.Width = 88;
            // 
            // OrderType
            // 
            OrderType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle11.Alignment = DataGridViewContentAlignment.MiddleLeft;
            OrderType.DefaultCellStyle = dataGridViewCellStyle11;
            OrderType.FillWeight = 89.90488F;
            OrderType.HeaderText = "Order Type";
            OrderType.Name = "OrderType";
            OrderType.ReadOnly = true;
            OrderType.Width = 70;
            // 
            // BuySell
            // 
            BuySell.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleLeft;
            BuySell.DefaultCellStyle = dataGridViewCellStyle12;
            BuySell.FillWeight = 42.66798F;
            BuySell.HeaderText = "Buy/Sell";
            BuySell.Name = "BuySell";
            BuySell.ReadOnly = true;
            BuySell.Width = 70;
            // 
            // PendingQuantity
            // 
            PendingQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleRight;
            PendingQuantity.DefaultCellStyle = dataGridViewCellStyle13;
            PendingQuantity.HeaderText = "Pending Quantity";
            PendingQuantity.Name = "PendingQuantity";
            PendingQuantity.ReadOnly = true;
            PendingQuantity.Width = 93;
            // 
            // TotalQuantity
            // 
            TotalQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle14.Alignment = DataGridViewContentAlignment.MiddleRight;
            TotalQuantity.DefaultCellStyle = dataGridViewCellStyle14;
            TotalQuantity.FillWeight = 82.80441F;
            TotalQuantity.HeaderText = "Total Quantity";
            TotalQuantity.Name = "TotalQuantity";
            TotalQuantity.ReadOnly = true;
            TotalQuantity.Width = 70;
            // 
            // TradedQuantity
            // 
            TradedQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleRight;
            TradedQuantity.DefaultCellStyle = dataGridViewCellStyle15;
            TradedQuantity.FillWeight = 80.13748F;
            TradedQuantity.HeaderText = "Traded Quantity";
            TradedQuantity.Name = "TradedQuantity";
            TradedQuantity.ReadOnly = true;
            TradedQuantity.Width = 70;
            // 
            // DisclosedQuantity
            // 
            DisclosedQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle16.Alignment = DataGridViewContentAlignment.MiddleRight;
            DisclosedQuantity.DefaultCellStyle = dataGridViewCellStyle16;
            DisclosedQuantity.HeaderText = "Disclosed Quantity";
            DisclosedQuantity.Name = "DisclosedQuantity";
            DisclosedQuantity.ReadOnly = true;
            DisclosedQuantity.Width = 117;
            // 
            // Price
            // 
            Price.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle17.Alignment = DataGridViewContentAlignment.MiddleRight;
            Price.DefaultCellStyle = dataGridViewCellStyle17;
            Price.FillWeight = 119.1785F;
            Price.HeaderText = "Price";
            Price.Name = "Price";
            Price.ReadOnly = true;
            Price.Width = 70;
            // 
            // TriggerPrice
            // 
            TriggerPrice.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle18.Alignment = DataGridViewContentAlignment.MiddleRight;
            TriggerPrice.DefaultCellStyle = dataGridViewCellStyle18;
            TriggerPrice.HeaderText = "Trigger Price";
            TriggerPrice.Name = "TriggerPrice";
            TriggerPrice.ReadOnly = true;
            TriggerPrice.Width = 90;
            // 
            // Status
            // 
            Status.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle19.Alignment = DataGridViewContentAlignment.MiddleLeft;
            Status.DefaultCellStyle = dataGridViewCellStyle19;
            Status.FillWeight = 76.60616F;
            Status.HeaderText = "Status";
            Status.Name = "Status";
            Status.ReadOnly = true;
            Status.Width = 70;
            // 
            // Validity
            // 
            Validity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Validity.HeaderText = "Validity";
            Validity.Name = "Validity";
            Validity.ReadOnly = true;
            Validity.Width = 53;
            // 
            // RejectionReason
            // 
            RejectionReason.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle20.Alignment = DataGridViewContentAlignment.MiddleLeft;
            RejectionReason.DefaultCellStyle = dataGridViewCellStyle20;
            RejectionReason.FillWeight = 200.0676F;
            RejectionReason.HeaderText = "Rejection Reason";
            RejectionReason.Name = "RejectionReason";
            RejectionReason.ReadOnly = true;
            RejectionReason.Width = 95;
            // 
            // AveragePrice
            // 
            AveragePrice.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle21.Alignment = DataGridViewContentAlignment.MiddleRight;
            AveragePrice.DefaultCellStyle = dataGridViewCellStyle21;
            AveragePrice.HeaderText = "Average Price";
            AveragePrice.Name = "AveragePrice";
            AveragePrice.ReadOnly = true;
            AveragePrice.Width = 70;
            // 
            // UpdateTime
            // 
            UpdateTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle22.Alignment = DataGridViewContentAlignment.MiddleLeft;
            UpdateTime.DefaultCellStyle = dataGridViewCellStyle22;
            UpdateTime.FillWeight = 77.21159F;
            UpdateTime.HeaderText = "Update Time";
            UpdateTime.Name = "UpdateTime";
            UpdateTime.ReadOnly = true;
            UpdateTime.Width = 70;
            // 
            // OmsOrderId
            // 
            OmsOrderId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle23.Alignment = DataGridViewContentAlignment.MiddleRight;
            OmsOrderId.DefaultCellStyle = dataGridViewCellStyle23;
            OmsOrderId.FillWeight = 156.8804F;
            OmsOrderId.HeaderText = "Oms Order ID";
            OmsOrderId.Name = "OmsOrderId";
            OmsOrderId.ReadOnly = true;
            OmsOrderId.Width = 75;
            // 
            // ExchangeOrderId
            // 
            ExchangeOrderId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle24.Alignment = DataGridViewContentAlignment.MiddleRight;
            ExchangeOrderId.DefaultCellStyle = dataGridViewCellStyle24;
            ExchangeOrderId.FillWeight = 159.6155F;
            ExchangeOrderId.HeaderText = "Exchange Order ID";
            ExchangeOrderId.Name = "ExchangeOrderId";
            ExchangeOrderId.ReadOnly = true;
            ExchangeOrderId.Width = 77;
            // 
            // UserId
            // 
            UserId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle25.Alignment = DataGridViewContentAlignment.MiddleLeft;
            UserId.DefaultCellStyle = dataGridViewCellStyle25;
            UserId.FillWeight = 95.89415F;
            UserId.HeaderText = "User ID";
            UserId.Name = "UserId";
            UserId.ReadOnly = true;
            UserId.Resizable = DataGridViewTriState.True;
            UserId.Width = 70;
            // 
            // ClientId
            // 
            ClientId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle26.Alignment = DataGridViewContentAlignment.MiddleLeft;
            ClientId.DefaultCellStyle = dataGridViewCellStyle26;
            ClientId.FillWeight = 93.92721F;
            ClientId.HeaderText = "Client ID";
            ClientId.Name = "ClientId";
            ClientId.ReadOnly = true;
            ClientId.Visible = false;
            ClientId.Width = 70;
            // 
            // timer1
            // 
            timer1.Interval = 1000;
            timer1.Tick += timer1_Tick;
            // 
            // ctmChooseColumn
            // 
            ctmChooseColumn.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { chooseColumnsToolStripMenuItem });
            // 
            // chooseColumnsToolStripMenuItem
            // 
            chooseColumnsToolStripMenuItem.Properties.Text = "Choose Columns";
            // 
            // pendOrderCTMS
            // 
            pendOrderCTMS.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { ctmOrderBookWriteToExcel, ctmOrderBookHistoryDetail, bestFitAllToolStripMenuItem });
            // 
            // ctmOrderBookWriteToExcel
            // 
            ctmOrderBookWriteToExcel.Properties.Text = "Write to excel";
            // 
            // ctmOrderBookHistoryDetail
            // 
            ctmOrderBookHistoryDetail.Properties.Text = "View order history";
            // 
            // bestFitAllToolStripMenuItem
            // 
            bestFitAllToolStripMenuItem.Properties.Text = "Best Fit All";
            // 
            // orderBookCompOrdersCTMS
            // 
            orderBookCompOrdersCTMS.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { compOrderCtmWriteToExcel, compOrderCtmHistoryDetail, bestFitAllToolStripMenuItem });
            // 
            // compOrderCtmWriteToExcel
            // 
            compOrderCtmWriteToExcel.Properties.Text = "Write to excel";
            // 
            // compOrderCtmHistoryDetail
            // 
            compOrderCtmHistoryDetail.Properties.Text = "View order history";
            // 
            // PExchange
            // 
            PExchange.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            PExchange.HeaderText = "Exchange";
            PExchange.Name = "PExchange";
            PExchange.ReadOnly = true;
            PExchange.Width = 67;
            // 
            // PProductType
            // 
            PProductType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle27.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PProductType.DefaultCellStyle = dataGridViewCellStyle27;
            PProductType.FillWeight = 82.98668F;
            PProductType.HeaderText = "Product Type";
            PProductType.Name = "PProductType";
            PProductType.ReadOnly = true;
            PProductType.Width = 70;
            // 
            // PTradingSymbol
            // 
            PTradingSymbol.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle28.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PTradingSymbol.DefaultCellStyle = dataGridViewCellStyle28;
            PTradingSymbol.FillWeight = 171.1832F;
            PTradingSymbol.HeaderText = "Trading Symbol";
            PTradingSymbol.Name = "PTradingSymbol";
            PTradingSymbol.ReadOnly = true;
            PTradingSymbol.Resizable = DataGridViewTriState.True;
            PTradingSymbol.Width = 77;
            // 
            // POrderType
            // 
            POrderType.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle29.Alignment = DataGridViewContentAlignment.MiddleLeft;
            POrderType.DefaultCellStyle = dataGridViewCellStyle29;
            POrderType.FillWeight = 83.75873F;
            POrderType.HeaderText = "Order Type";
            POrderType.Name = "POrderType";
            POrderType.ReadOnly = true;
            POrderType.Width = 70;
            // 
            // PBuySell
            // 
            PBuySell.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle30.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PBuySell.DefaultCellStyle = dataGridViewCellStyle30;
            PBuySell.FillWeight = 39.84846F;
            PBuySell.HeaderText = "Buy/Sell";
            PBuySell.Name = "PBuySell";
            PBuySell.ReadOnly = true;
            PBuySell.Width = 70;
            // 
            // PTotalQuantity
            // 
            PTotalQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle31.Alignment = DataGridViewContentAlignment.MiddleRight;
            PTotalQuantity.DefaultCellStyle = dataGridViewCellStyle31;
            PTotalQuantity.FillWeight = 77.54882F;
            PTotalQuantity.HeaderText = "Total Quantity";
            PTotalQuantity.Name = "PTotalQuantity";
            PTotalQuantity.ReadOnly = true;
            PTotalQuantity.Width = 70;
            // 
            // PPendingQuantity
            // 
            PPendingQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle32.Alignment = DataGridViewContentAlignment.MiddleRight;
            PPendingQuantity.DefaultCellStyle = dataGridViewCellStyle32;
            PPendingQuantity.FillWeight = 75.28581F;
            PPendingQuantity.HeaderText = "Pending Quantity";
            PPendingQuantity.Name = "PPendingQuantity";
            PPendingQuantity.ReadOnly = true;
            PPendingQuantity.Width = 70;
            // 
            // PDisclosedQuantity
            // 
            PDisclosedQuantity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle33.Alignment = DataGridViewContentAlignment.MiddleRight;
            PDisclosedQuantity.DefaultCellStyle = dataGridViewCellStyle33;
            PDisclosedQuantity.HeaderText = "Disclosed Quantity";
            PDisclosedQuantity.Name = "PDisclosedQuantity";
            PDisclosedQuantity.ReadOnly = true;
            PDisclosedQuantity.Width = 117;
            // 
            // PPrice
            // 
            PPrice.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle34.Alignment = DataGridViewContentAlignment.MiddleRight;
            PPrice.DefaultCellStyle = dataGridViewCellStyle34;
            PPrice.FillWeight = 112.357F;
            PPrice.HeaderText = "Price";
            PPrice.Name = "PPrice";
            PPrice.ReadOnly = true;
            PPrice.Width = 70;
            // 
            // PTriggerPrice
            // 
            PTriggerPrice.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle35.Alignment = DataGridViewContentAlignment.MiddleRight;
            PTriggerPrice.DefaultCellStyle = dataGridViewCellStyle35;
            PTriggerPrice.HeaderText = "Trigger Price";
            PTriggerPrice.Name = "PTriggerPrice";
            PTriggerPrice.ReadOnly = true;
            PTriggerPrice.Width = 90;
            // 
            // PValidity
            // 
            PValidity.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            PValidity.HeaderText = "Validity";
            PValidity.Name = "PValidity";
            PValidity.ReadOnly = true;
            PValidity.Width = 53;
            // 
            // PStatus
            // 
            PStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle36.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PStatus.DefaultCellStyle = dataGridViewCellStyle36;
            PStatus.FillWeight = 72.50025F;
            PStatus.HeaderText = "Status";
            PStatus.Name = "PStatus";
            PStatus.ReadOnly = true;
            PStatus.Width = 70;
            // 
            // PRejectionReason
            // 
            PRejectionReason.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle37.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PRejectionReason.DefaultCellStyle = dataGridViewCellStyle37;
            PRejectionReason.FillWeight = 190.1728F;
            PRejectionReason.HeaderText = "Rejection Reason";
            PRejectionReason.Name = "PRejectionReason";
            PRejectionReason.ReadOnly = true;
            PRejectionReason.Width = 86;
            // 
            // PAveragePrice
            // 
            PAveragePrice.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle38.Alignment = DataGridViewContentAlignment.MiddleRight;
            PAveragePrice.DefaultCellStyle = dataGridViewCellStyle38;
            PAveragePrice.HeaderText = "Average Price";
            PAveragePrice.Name = "PAveragePrice";
            PAveragePrice.ReadOnly = true;
            PAveragePrice.Width = 70;
            // 
            // PUpdateTime
            // 
            PUpdateTime.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle39.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PUpdateTime.DefaultCellStyle = dataGridViewCellStyle39;
            PUpdateTime.FillWeight = 120.5906F;
            PUpdateTime.HeaderText = "Update Time";
            PUpdateTime.Name = "PUpdateTime";
            PUpdateTime.ReadOnly = true;
            PUpdateTime.Width = 70;
            // 
            // POmsOrderId
            // 
            POmsOrderId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle40.Alignment = DataGridViewContentAlignment.MiddleRight;
            POmsOrderId.DefaultCellStyle = dataGridViewCellStyle40;
            POmsOrderId.FillWeight = 159.8432F;
            POmsOrderId.HeaderText = "Oms Order ID";
            POmsOrderId.Name = "POmsOrderId";
            POmsOrderId.ReadOnly = true;
            POmsOrderId.Width = 72;
            // 
            // PExchangeOrderId
            // 
            PExchangeOrderId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle41.Alignment = DataGridViewContentAlignment.MiddleRight;
            PExchangeOrderId.DefaultCellStyle = dataGridViewCellStyle41;
            PExchangeOrderId.FillWeight = 164.3604F;
            PExchangeOrderId.HeaderText = "Exchange Order ID";
            PExchangeOrderId.Name = "PExchangeOrderId";
            PExchangeOrderId.ReadOnly = true;
            PExchangeOrderId.Width = 75;
            // 
            // PUserID
            // 
            PUserID.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle42.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PUserID.DefaultCellStyle = dataGridViewCellStyle42;
            PUserID.FillWeight = 86.63578F;
            PUserID.HeaderText = "User ID";
            PUserID.Name = "PUserID";
            PUserID.ReadOnly = true;
            PUserID.Width = 70;
            // 
            // PClientId
            // 
            PClientId.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle43.Alignment = DataGridViewContentAlignment.MiddleLeft;
            PClientId.DefaultCellStyle = dataGridViewCellStyle43;
            PClientId.FillWeight = 84.85879F;
            PClientId.HeaderText = "Client ID";
            PClientId.Name = "PClientId";
            PClientId.ReadOnly = true;
            PClientId.Visible = false;
            PClientId.Width = 70;
            // 
            // OrderBook
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            Controls.Add(splitContainer1);
            Controls.Add(footerPanel);
            Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "OrderBook";
            Size = new System.Drawing.Size(1160, 723);
            Load += ctlOrderBook_Load;
            footerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)txtBuyQty).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtBuyVal).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtSellVal).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtSellQty).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtNetVal).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtNetQty).EndInit();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer3).EndInit();
            splitContainer3.ResumeLayout(false);
            grpFilter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)gboxPendingOrders).EndInit();
            gboxPendingOrders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvPending).EndInit();
            ((System.ComponentModel.ISupportInitialize)gboxCompleteOrders).EndInit();
            gboxCompleteOrders.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvCompleted).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
