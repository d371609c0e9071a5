/*
 * Builds an alert form in code, starting from the contract selected in the market watch, and sends
 * a price alert to the broker through SendAlert. When a contract resolves and the window handle
 * exists, WatchSymbol subscribes it with the feed and shows its latest price; StopWatch releases
 * it on a change of contract or on dispose. m_Handle and m_WatchContract are the shared state.
 * Feed callbacks arrive off the UI thread and go through Post, which marshals them only while a
 * handle exists.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Newtonsoft.Json.Linq;

namespace M4
{
    /// <summary>
    /// Sets a price alert on one contract with the broker (symbol, condition, price). The broker
    /// raises the alert when the feed's last price meets the condition; while the control is open
    /// it shows the contract's live price.
    /// </summary>
    public partial class ctlAlert
    {
        private readonly frmMain m_frmMain;
        private readonly DDFDataManager m_ctlData;
        /// <summary>
        /// Zero means there is no handle; set in OnHandleCreated, cleared in OnHandleDestroyed, and
        /// checked by WatchSymbol and Post.
        /// </summary>
        private IntPtr m_Handle = IntPtr.Zero;
        /// <summary>
        /// The contract subscribed with the feed, or null when none is.
        /// </summary>
        private Contract m_WatchContract;

        /// <summary>Name of the alert; the document tab shows it.</summary>
        public string alertName = "";

        internal TextBox ExchangeTextBox;
        internal TextBox txtSymbol;
        internal Button btnAlertSelectSymbol;
        internal ComboBox ProdTypeCb;
        private ComboBox cboCondition;
        private TextBox Text1;
        private TextBox Text2;
        private TextBox Text3;
        private TextBox Text4;
        private TextBox Text5;
        private Button btnSetAlert;

        /// <summary>
        /// Starts on the contract selected in the market watch, if any.
        /// </summary>
        public ctlAlert(frmMain main, DDFDataManager ctlData)
        {
            m_frmMain = main;
            m_ctlData = ctlData;
            // Must run first: the text boxes assigned below are created there.
            InitializeComponent();
            string exchange = m_ctlData.GetSelectedExchangeFromGrid();
            string trdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            if (!string.IsNullOrEmpty(exchange) && !string.IsNullOrEmpty(trdSymbol))
            {
                ExchangeTextBox.Text = exchange;
                txtSymbol.Text = trdSymbol;
                btnAlertSelectSymbol.Text = trdSymbol;
                alertName = trdSymbol;
                // The name starts as the symbol, so a later symbol pick treats it as unedited and
                // renames it.
                Text1.Text = alertName;
            }
        }

        private void Text_Focus(TextBoxBase textBox)
        {
            // Selecting all lets typing replace the whole field.
            textBox.SelectAll();
        }

        private void btnAlertSelectSymbol_Click(object sender, EventArgs e)
        {
            // a name that is still the previous symbol follows the newly picked one
            string previous = txtSymbol.Text.Trim();
            using (frmSymbolSelectionAlertsBacktest frm = new frmSymbolSelectionAlertsBacktest(this, m_frmMain))
            {
                frm.ShowDialog(this);
            }
            // Example: the previous symbol and the name are both "ABC", then "XYZ" is picked, so
            // the name becomes "XYZ". A name the user typed, such as "my alert", stays.
            if (Text1.Text.Trim() == "" || Text1.Text.Trim() == previous)
                Text1.Text = txtSymbol.Text.Trim();
            WatchSymbol();
        }

        private void txtSymbol_Leave(object sender, EventArgs e)
        {
            WatchSymbol();
        }

        /// <summary>
        /// Registers the control with the feed for the chosen contract, subscribes its quotes as
        /// a chart does, and shows its last price. Waits for the window handle, because the feed
        /// drops subscribers without one.
        /// </summary>
        private void WatchSymbol()
        {
            Contract con = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(ExchangeTextBox.Text.Trim(), txtSymbol.Text.Trim());
            // Before the handle exists this does nothing; OnHandleCreated calls it again. Choosing
            // the same contract again keeps the existing subscription.
            if (con == null || m_Handle == IntPtr.Zero || con == m_WatchContract)
                return;
            // Releases the old contract before the new one is subscribed.
            StopWatch();
            m_WatchContract = con;
            // The watch uses the trading symbol, which PriceUpdate compares against.
            m_frmMain.DataApi.AddWatch(con.StrTrdSymbol, this, DataManager.Periodicity.Minutely, 1);
            m_ctlData.AddSymbol(con);
            DDFDataManager.PriceUpdate last = m_frmMain.DataApi.GetLatestMarketData(con.Exchange, con.Token);
            // Stored prices are scaled. Example: price 250050 with divisor 100 shows 2500.50. A
            // zero divisor skips the display.
            if (last != null && last.Divisor > 0)
                ShowPrice(last.TradeDateTime, last.Price / last.Divisor, last.Volume);
        }

        /// <summary>Ends the feed's updates of the watched contract, if any.</summary>
        private void StopWatch()
        {
            if (m_WatchContract == null)
                return;
            // Same key format the subscription uses, Exchange_Token.
            string key = m_WatchContract.Exchange + "_" + m_WatchContract.Token;
            m_ctlData.RemoveSymbolWatch(key, this);
            m_ctlData.RemoveAllsubscriptionsChart(key);
            m_WatchContract = null;
        }

        protected override void Dispose(bool disposing)
        {
            // Only on managed disposal; a finalizer pass does not touch the feed.
            if (disposing)
                StopWatch();
            base.Dispose(disposing);
        }

        private void ShowPrice(DateTime tradeDate, double lastPrice, long volume)
        {
            BroadcastAlertlastTime = tradeDate;
            // Example: 2500.5 shows "2500.50", 12.34567 shows "12.3457".
            Text3.Text = lastPrice.ToString("0.00##", usCulture);
            Text4.Text = volume.ToString(usCulture);
            Text5.Text = BroadcastAlertlastTime.ToString("HH:mm:ss", usCulture);
        }

        /// <summary>
        /// An empty symbol or price is refused with a message; otherwise the alert is sent to the
        /// broker and the tab shows its name.
        /// </summary>
        private void btnSetAlert_Click(object sender, EventArgs e)
        {
            string symbol = txtSymbol.Text.Trim();
            if (symbol == "")
            {
                MessageBox.Show("Please select a symbol.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Contract con = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(ExchangeTextBox.Text.Trim(), symbol);
            if (con == null)
            {
                MessageBox.Show("Symbol " + symbol + " not found.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // An empty name falls back to the trading symbol.
            string name = Text1.Text.Trim() == "" ? con.StrTrdSymbol : Text1.Text.Trim();
            if (!SendAlert(m_frmMain, con, cboCondition.Text, Text2.Text, name))
                return;
            alertName = name;
            // Renames only the dock tab that hosts this control.
            foreach (NUIDocument doc in m_frmMain.m_DockManager.DocumentManager.Documents)
            {
                if (doc.Client == this)
                    doc.Text = "Alert: " + alertName;
            }
        }

        /// <summary>
        /// Refuses an empty or unreadable price with a message; otherwise sets the alert with the
        /// broker, valid until the end of the day (alerts are cleared daily). True when the broker
        /// accepted it.
        /// </summary>
        internal static bool SendAlert(frmMain main, Contract con, string condition, string priceText, string name)
        {
            double price;
            // NumberStyles.Float takes a sign, decimal point and exponent but no thousands
            // separator, so "1,234" is refused.
            if (priceText.Trim() == "" || !double.TryParse(priceText.Trim(), NumberStyles.Float, usCulture, out price))
            {
                MessageBox.Show("Please enter a valid price.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Tomorrow's local midnight, as Unix seconds with the local offset.
            long expiry = new DateTimeOffset(DateTime.Today.AddDays(1)).ToUnixTimeSeconds();
            JObject reply = JObject.Parse(main.api1.SetBasicAlert(con.Exchange, con.StrTrdSymbol, condition, price, name, expiry));
            if (Convert.ToString(reply["status"]) != "success")
            {
                // Shows the message under data when one is there, otherwise the top-level message.
                MessageBox.Show(Convert.ToString(reply["data"]?["message"] ?? reply["message"]), Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // The alert list is refreshed only after the broker accepts.
            ctlAlertManager.RefreshAlerts();
            return true;
        }

        #region IDataSubscriber

        public IntPtr GetHandle()
        {
            return m_Handle;
        }

        /// <summary>The alert watches the price only; bars are not shown.</summary>
        public void BarUpdate(string Symbol, DataManager.Periodicity BarType, int BarSize, DataManager.BarData Bar, bool IsNewBar)
        {
        }

        public void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume)
        {
            // a price queued for the contract watched before another was picked is not shown
            Post(() =>
            {
                // The comparison ignores case; a price for any other symbol is dropped.
                if (m_WatchContract != null && string.Equals(Symbol, m_WatchContract.StrTrdSymbol, StringComparison.OrdinalIgnoreCase))
                    ShowPrice(TradeDate, LastPrice, Volume);
            });
        }

        public void NewTimeStamp(DateTime TimeStamp)
        {
            Post(() =>
            {
                BroadcastAlertlastTime = TimeStamp;
                Text5.Text = TimeStamp.ToString("HH:mm:ss", usCulture);
            });
        }

        /// <summary>Feed calls come off the UI thread; a control closed meanwhile is skipped.</summary>
        private void Post(MethodInvoker action)
        {
            // With no handle, BeginInvoke cannot run, so the update is dropped.
            if (m_Handle == IntPtr.Zero)
                return;
            try
            {
                // Returns without waiting. If the handle is destroyed between the check and this
                // call, the exception is caught and the update is lost.
                BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        #endregion

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handle must be stored before WatchSymbol, which returns while m_Handle is zero.
            m_Handle = Handle;
            WatchSymbol();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The feed subscription remains; a recreated handle calls WatchSymbol, which keeps it
            // because the contract is unchanged.
            m_Handle = IntPtr.Zero;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The loop lays each label and field out on one row, 28 pixels apart. The order of the
        /// fields array is the tab order, with the Set Alert button placed after the last row.
        /// </summary>
        private void InitializeComponent()
        {
            ExchangeTextBox = new TextBox();
            txtSymbol = new TextBox();
            btnAlertSelectSymbol = new Button();
            ProdTypeCb = new ComboBox();
            cboCondition = new ComboBox();
            Text1 = new TextBox();
            Text2 = new TextBox();
            Text3 = new TextBox();
            Text4 = new TextBox();
            Text5 = new TextBox();
            btnSetAlert = new Button();
            SuspendLayout();
            string[] labels = { "Name", "Symbol", "Exchange", "Trading symbol", "Product", "Condition", "Price", "Last price", "Volume", "Last update" };
            Control[] fields = { Text1, btnAlertSelectSymbol, ExchangeTextBox, txtSymbol, ProdTypeCb, cboCondition, Text2, Text3, Text4, Text5 };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + i * 28), Size = new Size(100, 20) });
                fields[i].Location = new Point(115, 12 + i * 28);
                fields[i].Size = new Size(180, 23);
                fields[i].TabIndex = i;
                Controls.Add(fields[i]);
            }
            btnAlertSelectSymbol.Name = "btnAlertSelectSymbol";
            btnAlertSelectSymbol.Text = "Select Symbol";
            btnAlertSelectSymbol.Click += btnAlertSelectSymbol_Click;
            ExchangeTextBox.Name = "ExchangeTextBox";
            ExchangeTextBox.ReadOnly = true;
            txtSymbol.Name = "txtSymbol";
            txtSymbol.CharacterCasing = CharacterCasing.Upper;
            txtSymbol.Leave += txtSymbol_Leave;
            ProdTypeCb.Name = "ProdTypeCb";
            ProdTypeCb.DropDownStyle = ComboBoxStyle.DropDownList;
            ProdTypeCb.Items.AddRange(new object[] { "MIS", "CNC" });
            ProdTypeCb.SelectedIndex = 0;
            cboCondition.Name = "cboCondition";
            cboCondition.DropDownStyle = ComboBoxStyle.DropDownList;
            cboCondition.Items.AddRange(new object[] { ">=", "<=" });
            cboCondition.SelectedIndex = 0;
            Text1.Name = "Text1";
            Text1.GotFocus += Text1_GotFocus;
            Text2.Name = "Text2";
            Text2.GotFocus += Text2_GotFocus;
            Text3.Name = "Text3";
            Text3.ReadOnly = true;
            Text3.GotFocus += Text3_GotFocus;
            Text4.Name = "Text4";
            Text4.ReadOnly = true;
            Text4.GotFocus += Text4_GotFocus;
            Text5.Name = "Text5";
            Text5.ReadOnly = true;
            Text5.GotFocus += Text5_GotFocus;
            btnSetAlert.Name = "btnSetAlert";
            btnSetAlert.Text = "Set Alert";
            btnSetAlert.Location = new Point(115, 12 + fields.Length * 28);
            btnSetAlert.Size = new Size(100, 25);
            btnSetAlert.TabIndex = fields.Length;
            btnSetAlert.Click += btnSetAlert_Click;
            Controls.Add(btnSetAlert);
            Name = "ctlAlert";
            Size = new Size(320, 330);
            ResumeLayout(false);
        }
    }
}
