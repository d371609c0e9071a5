using System;
using System.Drawing;
using System.Windows.Forms;
using M4.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace M4.User_Controls
{
    /// <summary>
    /// The log of generated alerts (broker price alerts and bridge orders). A double click on a
    /// row opens the order window filled from the alert; with the alert prompt setting on, each
    /// new alert also shows a pop-up.
    /// </summary>
    public class ctlAlertsLog : UserControl
    {
        private static ctlAlertsLog _instance;
        private frmMain m_frmMain;
        private DDFDataManager m_ctlData;
        private DataGridView dgvAlerts;

        public ctlAlertsLog()
        {
            InitializeComponent();
        }

        /// <summary>The one shared log.</summary>
        public static ctlAlertsLog GetInstance(frmMain main, DDFDataManager ctlData)
        {
            // The log is kept across calls, but main window and data manager are replaced on each
            // call.
            if (_instance == null || _instance.IsDisposed)
                _instance = new ctlAlertsLog();
            _instance.m_frmMain = main;
            _instance.m_ctlData = ctlData;
            return _instance;
        }

        /// <summary>
        /// Adds the alert as the top row. Matches AlertGeneratedEventHandler; calls from other
        /// threads are passed to the main window's thread.
        /// </summary>
        public void AddAlertsToDataGridView(AlertDetails alert)
        {
            // The main window's handle decides the thread, so this works even before the log
            // itself has a handle.
            if (m_frmMain.InvokeRequired)
            {
                m_frmMain.BeginInvoke((MethodInvoker)(() => AddAlertsToDataGridView(alert)));
                return;
            }
            // The day comes before the month in the time column, e.g. 05-03-2024 14:30:00 for 5
            // March.
            dgvAlerts.Rows.Insert(0, alert.Timestamp.ToString("dd-MM-yyyy HH:mm:ss"), alert.SourceComponent, alert.AlertName,
                alert.Exchange, alert.TradingSymbol, alert.OrderSide, alert.OrderType, alert.ProductType,
                alert.Price, alert.TriggerPrice, alert.Quantity, alert.Validity);
            // Row 0 is the row just inserted. The alert is kept on it for the double click.
            dgvAlerts.Rows[0].Tag = alert;
            if (Global.AlertPromptFlag)
                ShowPopup(alert);
        }

        private void ShowPopup(AlertDetails alert)
        {
            NPopupNotify popup = new NPopupNotify
            {
                Caption = Global.AppName + " Alert",
                ContentText = alert.SourceComponent + " " + alert.AlertName + "\r\n" + alert.Exchange + " " + alert.TradingSymbol + " " + alert.OrderSide + " " + alert.Quantity + " @ " + alert.Price
            };
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Bottom-right corner of the primary screen's work area. With a 1920x1040 area and a
            // 300x120 pop-up, it opens at (1620, 920).
            popup.Show(new Point(area.Right - popup.Width, area.Bottom - popup.Height));
            // A Windows Forms timer ticks on the UI thread. It is disposed on its first tick, so
            // the pop-up closes once, after 10 seconds.
            Timer close = new Timer { Interval = 10000 };
            close.Tick += (s, e) =>
            {
                close.Dispose();
                popup.Close();
            };
            close.Start();
        }

        /// <summary>Opens the order window for the alert's contract, side, quantity and product.</summary>
        private void dgvAlerts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            AlertDetails alert = (AlertDetails)dgvAlerts.Rows[e.RowIndex].Tag;
            // Nothing opens when the data manager has no contract for this exchange and symbol.
            Contract con = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(alert.Exchange, alert.TradingSymbol);
            if (con == null)
                return;
            Forms.frmOrder.GetInstance(m_ctlData, m_frmMain).FrmNewOrder(con, alert.OrderSide, alert.Quantity, alert.ProductType, true);
        }

        private void InitializeComponent()
        {
            dgvAlerts = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)dgvAlerts).BeginInit();
            SuspendLayout();
            dgvAlerts.Name = "dgvAlerts";
            dgvAlerts.Dock = DockStyle.Fill;
            dgvAlerts.AllowUserToAddRows = false;
            dgvAlerts.AllowUserToDeleteRows = false;
            dgvAlerts.ReadOnly = true;
            dgvAlerts.RowHeadersVisible = false;
            dgvAlerts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAlerts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            string[] columns = { "Time", "Source", "Alert", "Exchange", "Trading Symbol", "Side", "Order Type", "Product", "Price", "Trigger Price", "Quantity", "Validity" };
            foreach (string column in columns)
                dgvAlerts.Columns.Add(column.Replace(" ", ""), column);
            dgvAlerts.CellDoubleClick += dgvAlerts_CellDoubleClick;
            Controls.Add(dgvAlerts);
            Name = "ctlAlertsLog";
            Size = new Size(800, 300);
            ((System.ComponentModel.ISupportInitialize)dgvAlerts).EndInit();
            ResumeLayout(false);
        }
    }
}
