/*
 * Sets up and shows one shared order-entry window that places new, cover and modified orders.
 * GetInstance creates the window on first use and records the main form on every call; the
 * constructor reads that main form, fills the client and exchange lists, and wires focus and key
 * handlers. FrmNewOrder, FrmCoverOrder and FrmModify each reconfigure the same instance's controls
 * for their mode and then show it. They share state through static properties (ContractObj,
 * TransType, OrderObjModifyOnly) and the ExecType field. Each one first requests fresh scrip info
 * asynchronously when the contract has no price band or tick size, or is an NFO option.
 */
using M4.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataGridView = System.Windows.Forms.DataGridView;
using M4.Forms;
using M4.User_Controls;
using Obbetro;
using Nevron.UI.WinForm.Controls;
using M4.DataFeed;
using System.Xml.Serialization;
using Order = M4.DataFeed.Order;


namespace M4.Forms
{
    public partial class frmOrder : NForm
    {
        /// <summary>
        /// The one shared form, created lazily by GetInstance and kept for later calls.
        /// </summary>
        private static frmOrder _instance;
        private DDFDataManager m_ctlData;
        /// <summary>
        /// Overwritten on every GetInstance call. The constructor dereferences it, so it must be
        /// assigned before the form is created, which GetInstance does.
        /// </summary>
        private static frmMain main;
        List<string> _tradingSymbolList;
        string _strategyname;
        /// <summary>
        /// True only while FrmNewOrder fills the controls and reset just before Show. An early
        /// return for spread, index or underlying contracts leaves it true.
        /// </summary>
        bool openorderwindow;
        LorberelOrderType _lorberelOrderType;

        /// <summary>
        /// Holds the string form of an ExecutionType value. It starts as REGULAR, is copied from
        /// the order in FrmModify, and is read from the radio buttons in FrmNewOrder.
        /// </summary>
        public string ExecType;

        public string Exng;
        public string NormOrSpread;
        public string Instrument;
        public string Symbol;
        public string Expiry;
        public string Strike;
        public string OptType;
        public string TradingSymbol;
        public string frmName;
        /// <summary>
        /// FrmCoverOrder stores CoverOrder in _lorberelOrderType. The other values are not assigned
        /// in these methods.
        /// </summary>
        enum LorberelOrderType
        {
            BracketOrder,
            CoverOrder,
            NormalOrder,
            ThreeLegOrder,
            TwoLegOrder,
            AmoOrder
        }
        public RadioButton rboBuy;
        public RadioButton rboSell;
        private GroupBox buysellGrpBox;
        private Label lbExchange;
        private ComboBox cboValidity;
        private Label label16;
        private Button btnSubmit;
        private Panel pnlNormalOrder;
        private Panel pnlOrderType;
        public RadioButton rboBracketOrder;
        public RadioButton rboCoverOrder;
        public RadioButton rboNormalOrder;
        private Panel pnlCoverOrder;
        private Panel pnlBracket;
        private GroupBox brpBoxStopLoss;
        private Label lbTriggerPriceRange;
        private Label txtTriggerPriceRange;
        private Label txtPercMax;
        private Label lbPercMax;
        private Label lbTriggerPrice;
        public TextBox txtCoTriggerPrice;
        private Button btnModify;
        private Label label15;
        private Label label4;
        private Panel buysellPanel;
        private RadioButton rbo3lOrder;
        private RadioButton rbo2lOrder;
        private ComboBox cbo3lOrder;
        private ComboBox cbo2lOrder;
        private Panel pnl2lOrder;
        private Panel pnl3lOrder;
        private Label label19;

        private Label label20;

        private Label label21;

        private Label label22;
        private Label label23;
        private Label label24;
        private Label label17;
        private Label label18;
        private Panel panel1;
        private RadioButton rboSell2lOrder;
        private RadioButton rboBuy2lOrder;
        private Label label25;
        private Label label26;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label label31;
        private Label label32;
        private Panel panel4;
        private RadioButton rboSell3lOrder;
        private RadioButton rboBuy3lOrder;
        private ctlContract ctlContract2Leg;
        private ctlContract ctlContract3Leg;
        private Label label33;
        private TextBox txtQty2Leg;
        private Label label34;
        private TextBox txtPrice2Leg;
        private Label label35;
        private TextBox txtQty3Leg;
        private Label label36;
        private TextBox txtPrice3Leg;
        private Label label37;
        private TextBox txtDiscQty2lOrder;
        private Label label38;
        private TextBox txtDiscQty3lOrder;
        /// <summary>
        /// Set by FrmModify to a new Order built from the order being modified.
        /// </summary>
        static M4.DataFeed.Order OrderObjModifyOnly { get; set; }
        public static string Exchange { get; set; }
        /// <summary>
        /// Static, so the contract chosen by the last Frm* call is visible to any code using the
        /// class, not just this instance.
        /// </summary>
        public static M4.DataFeed.Contract ContractObj { get; set; }
        public static DDFDataManager.PriceUpdate PriceObj { get; set; }
        /// <summary>
        /// Either "BUY" or "SELL" in the shown paths. The constructor defaults it to "BUY".
        /// </summary>
        public static string TransType { get; set; }
        /// <summary>
        /// A reference to the main form's contract dictionary, taken once at construction.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, Contract>> _contractDictionary;
        // ReSharper disable once NotAccessedField.Local
        readonly Dictionary<string, bool> _enabled;
        /// <summary>
        /// Taken from UserProfile.LoginId at construction, the same value placed in the client code
        /// list.
        /// </summary>
        readonly string _accounts;
        Obbetro.ObbetroApi api1;
        private Timer timer1;
        private System.ComponentModel.IContainer components;
        private RadioButton rboAfterMarketOrder;
        private GroupBox BracketOrderGrpBox;
        private Label SquareOffLabel;
        private GroupBox AtpLtpGrpBox;
        private GroupBox AbsTicksGrpBox;
        private TextBox SquareOffTextBox;
        private RadioButton TicksSqOffRadioBtn;
        private RadioButton AbsoluteSqOffRadioBtn;
        private RadioButton ATPSqOffRadioBtn;
        private RadioButton LTPSqOffRadioBtn;
        private GroupBox stopLossGrpBox;
        private TextBox trailingTicksTextBox;
        private Label TrailingTicksLabel;
        private TextBox StopLossTextBox;
        private RadioButton TicksSLRadioBtn;
        private Label StopLossLabel;
        private GroupBox stopLossLtpOrAtpGrpBox;
        private RadioButton ATPSLRadioBtn;
        private RadioButton LTPSLRadioBtn;
        private CheckBox TrailingStopLossChkBox;
        private RadioButton AbsoluteSLRadioBtn;
        private Panel symPanel;
        private ComboBox cboExng;
        private ComboBox cboInstName;
        private ComboBox cboSymbol;
        private ComboBox cboType;
        private ComboBox cboStrike;
        private Label label10;
        private Label label1;
        private Label label14;
        private Label label11;
        private Label label13;
        private Label label12;
        private Label label2;
        public ComboBox cboProduct;
        private Label label3;
        public ComboBox cboOrderType;
        private Label label5;
        public TextBox txtQty;
        private Label label6;
        public TextBox txtPrice;
        private Label label7;
        private ComboBox cboClientCode;
        private Label label9;
        private TextBox txtTriggerPrice;
        private TextBox txtDiscQty;
        private Label label8;
        private ComboBox cboExpiry;
        private Panel pnlExecType;
        public RadioButton amoRBTN;

        #region UI access

        #region Open frmOrder
        /// <summary>
        /// Returns the single form. ctlData is used only when the form is first created; later
        /// calls ignore it but still replace the stored main form.
        /// </summary>
        public static frmOrder GetInstance(DDFDataManager ctlData, frmMain m_frmMain)
        {
            main = m_frmMain;
            if (_instance == null)
            {
                _instance = new frmOrder(ctlData);
                return _instance;
            }
            return _instance;
        }

        /// <summary>
        /// The order matters: main must already be set because _contractDictionary and Owner come
        /// from it. InitializeComponent must run before any control below is touched.
        /// </summary>
        private frmOrder(DDFDataManager ctlData)
        {
            ExecType = DataFeed.ExecutionType.REGULAR.ToString();
            _enabled = new Dictionary<string, bool>();
            api1 = ObbetroApi.Instance(Global.data_server, Global.feed_server);
            TransType = "BUY";
            m_ctlData = ctlData;
            _contractDictionary = main.ContractDictionary;

            _accounts = UserProfile.LoginId;

            //Set the owner of the form to main form. If we do not do this, frmOrder window flickers whenever a child form is activated.
            Owner = main;

            InitializeComponent();


            // Uses the configured icon only when the file exists, so a missing file leaves the
            // default icon.
            if (new FileInfo(Global.IconPath).Exists)
            {
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            if (frmMain.NevronPalette != null)
            {
                ApplyPalette(frmMain.NevronPalette);
            }
            // With KeyPreview on, frmOrder_KeyDown receives keys before the focused control does.
            KeyPreview = true;
            this.KeyDown += frmOrder_KeyDown;


            cboClientCode.SelectedIndexChanged += cboClientCode_SelectedIndexChanged;
            txtQty.GotFocus += textBox_GotFocus;
            txtDiscQty.GotFocus += textBox_GotFocus;
            txtPrice.GotFocus += textBox_GotFocus;
            txtTriggerPrice.GotFocus += textBox_GotFocus;
            txtCoTriggerPrice.GotFocus += textBox_GotFocus;

            // Fills a large scratch array with the single login id and then trims it to the used
            // length i. For example, i ends at 1, so exactly one item is added.
            int i = 0;
            var obje = new object[1000000];
            obje[i++] = UserProfile.LoginId;
            System.Array.Resize(ref obje, i);
            this.cboClientCode.Items.AddRange(obje);
            // With the one login id, index 0 is selected and, since the count is below 2, the
            // combo is disabled.
            if (cboClientCode.Items.Count > 0)
                cboClientCode.SelectedIndex = 0;
            if (cboClientCode.Items.Count < 2)
                cboClientCode.Enabled = false;

            // Selects the first designer-defined product and validity entries.
            cboProduct.SelectedIndex = 0;
            cboValidity.SelectedIndex = 0;
            cboInstName.Enabled = false;
            // The "N1" format gives one decimal place using the current culture's separator, for
            // example "1.5" or "1,5".
            txtPercMax.Text = 1.5.ToString("N1");

            // The OrderQty setting decides whether quantity or price gets the initial focus.
            if (main.AppSettings.OrderSettings.OrderQty)
                txtQty.Select();
            else
                txtPrice.Select();


            _tradingSymbolList = new List<string>();

            cboExng.Items.Clear();
            // Each exchange code in the user profile is turned into its display name through
            // Global.ExchangeMap.
            cboExng.Items.AddRange(
                UserProfile.Exchanges.Select(exchange => Global.ExchangeMap[exchange]).ToArray()
                );
        }

        #endregion
        #region FrmModify
        /// <summary>
        /// Reconfigures the form to modify an existing order. If the contract cannot be found, it
        /// shows a message and returns without opening the form.
        /// </summary>
        public void FrmModify(M4.DataFeed.Order ord)
        {
            btnSubmit.Hide();
            btnModify.Show();

            Contract cont = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(ord.Exchange, ord.TrdSymbol);
            if (cont == null)
            {
                MessageBox.Show("Contract missing. Contact " + Global.BrokerName, "Order");
                return;
            }
            // The scrip info request is asynchronous, so band and tick values may arrive after the
            // fields below are filled. NFO options are always refreshed.
            if (cont.Hpr == 0 || cont.Lpr == 0 || cont.LTickSize == 0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(cont.Exchange, cont.Token);
            }
            if (cont.Exchange == "NFO" && cont.StrSeries.Contains("OPT"))
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(cont.Exchange, cont.Token);
            }
            // Derives the side from the order, because buysellPanel is disabled below and the user
            // cannot change it.
            TransType = ord.OrdSide == M4.DataFeed.Order.Side.BUY ? "BUY" : "SELL";


            ContractObj = new Contract(cont);

            CompleteVisibleEvents();

            SetContractToOrderForm(cont);

            OrderObjModifyOnly = new M4.DataFeed.Order(ord);

            // Product, client, symbol and side stay locked while modifying; order type and
            // validity remain editable.
            cboProduct.Enabled = false;
            cboOrderType.Enabled = true;
            cboClientCode.Enabled = false;
            cboValidity.Enabled = true;
            symPanel.Enabled = false;
            buysellPanel.Enabled = false;

            ExecType = ord.ExecType;

            // The radio button matching the order's execution type is checked, then pnlExecType is
            // disabled so the type cannot be switched.
            if (ExecType == M4.DataFeed.ExecutionType.REGULAR.ToString())
            {
                rboNormalOrder.Checked = true;
                rboNormalOrder.Visible = true;
                amoRBTN.Visible = true;
            }
            else if (ExecType == M4.DataFeed.ExecutionType.AMO.ToString())
            {
                amoRBTN.Checked = true;
                amoRBTN.Visible = true;
                rboNormalOrder.Visible = true;
            }

            pnlExecType.Enabled = false;


            // For MCX, orders of type LIMIT or MARKET (or L, MKT) are offered only LIMIT and
            // MARKET, and orders whose type contains SL get all four types. Other exchanges always
            // get all four.
            if (ord.Exchange.Equals("MCX"))
            {
                if (ord.OrdTypeStr == "LIMIT" || ord.OrdTypeStr == "L" || ord.OrdTypeStr == "MKT" || ord.OrdTypeStr == "MARKET")
                {
                    cboOrderType.Items.Add("LIMIT");
                    cboOrderType.Items.Add("MARKET");
                }
                else if (ord.OrdTypeStr.Contains("SL"))
                {
                    cboOrderType.Items.Add("LIMIT");
                    cboOrderType.Items.Add("MARKET");
                    cboOrderType.Items.Add("SL");
                    cboOrderType.Items.Add("SLM");
                }
            }
            else
            {
                cboOrderType.Items.Add("LIMIT");
                cboOrderType.Items.Add("MARKET");
                cboOrderType.Items.Add("SL");
                cboOrderType.Items.Add("SLM");
            }
            // Applies the default index from settings first. The SelectedItem assignment below
            // then replaces it when the order's type is in the list.
            cboOrderType.SelectedIndex = main.AppSettings.OrderSettings.Ordertype;



            cboProduct.SelectedItem = ord.ProdTypeStr;
            // Converts short codes so they match the combo text, for example "L" becomes "LIMIT".
            // This rewrites OrdTypeStr on the caller's object after the copy above was made.
            if (ord.OrdTypeStr == "L")
                ord.OrdTypeStr = "LIMIT";
            else if (ord.OrdTypeStr == "MKT")
                ord.OrdTypeStr = "MARKET";
            cboOrderType.SelectedItem = ord.OrdTypeStr;
            cboClientCode.SelectedItem = ord.AccountId;
            cboValidity.SelectedItem = ord.Validity;

            // Shows only the unfilled quantity. For example, 100 ordered with 40 traded gives 60.
            txtQty.Text = (ord.InitQuantity - ord.TradedQuantity).ToString(CultureInfo.InvariantCulture);

            // The disclosed quantity is filled only when the box is enabled. NFO and BFO then
            // force it to 0 and lock it.
            if (txtDiscQty.Enabled)
            {
                txtDiscQty.Text = ord.DiscQuantity.ToString(CultureInfo.InvariantCulture);
            }
            txtTriggerPrice.Text = ord.TriggerPrice.ToString(CultureInfo.InvariantCulture);
            txtPrice.Text = ord.LimitPrice.ToString(CultureInfo.InvariantCulture);

            if (ContractObj.Exchange == "NFO" || ContractObj.Exchange == "BFO")
            {
                txtDiscQty.Text = "0";
                txtDiscQty.Enabled = false;
            }


            // Bracket orders lock almost everything. Only price or trigger remains editable,
            // depending on the order type.
            if (ord.ProdTypeStr == "BO")
            {
                buysellGrpBox.Enabled = false;
                cboProduct.Items.Add("BO");
                cboProduct.SelectedItem = "BO";
                symPanel.Enabled = false;
                cboProduct.Enabled = false;
                cboValidity.Enabled = false;
                txtQty.Enabled = false;
                cboClientCode.Enabled = false;
                txtDiscQty.Enabled = false;
                if (cboOrderType.Text == "LIMIT")
                {
                    txtTriggerPrice.Enabled = false;
                }
                else if (cboOrderType.Text == "SL")
                {
                    // For an SL bracket order, the price is editable only when the order book's
                    // pending entry for this order id has an empty LegOrder.
                    if (string.IsNullOrEmpty(M4.User_Controls.OrderBook.GetInstance(main, m_ctlData).PendingOrders[ord.OmsOrderId].LegOrder))
                    {
                        txtPrice.Enabled = true;
                    }
                    else
                    {
                        txtPrice.Enabled = false;
                    }
                }
                else
                {
                    txtPrice.Enabled = false;
                }
                cboOrderType.Enabled = false;
            }
            // A cover LIMIT order may switch between MARKET and LIMIT; index 1 keeps LIMIT
            // selected. Only the price is editable.
            if (ord.ProdTypeStr == "CO" && ord.OrdTypeStr == "LIMIT")
            {
                cboOrderType.Items.Clear();
                cboOrderType.Items.Add("MARKET");
                cboOrderType.Items.Add("LIMIT");
                cboOrderType.SelectedIndex = 1;
                cboOrderType.Enabled = true;
                txtTriggerPrice.Enabled = false;
                txtPrice.Enabled = true;
                txtQty.Enabled = false;
                txtDiscQty.Enabled = false;
                rboBuy.Checked = ord.OrdSide == M4.DataFeed.Order.Side.BUY;
                rboSell.Checked = !rboBuy.Checked;


                cboValidity.SelectedIndex = 0;
                cboValidity.Enabled = false;

            }
            else if (ord.ProdTypeStr == "CO" && ord.OrdTypeStr == "SLM")
            {
                cboOrderType.Items.Clear();
                cboOrderType.Items.Add("SLM");
                cboOrderType.SelectedIndex = 0;
                cboOrderType.Enabled = false;
                txtTriggerPrice.Enabled = false;
                txtPrice.Enabled = false;
                txtQty.Enabled = false;
                txtDiscQty.Enabled = false;
                txtCoTriggerPrice.Enabled = true;
                rboBuy.Checked = ord.OrdSide == M4.DataFeed.Order.Side.BUY;
                rboSell.Checked = !rboBuy.Checked;
                cboValidity.SelectedIndex = 0;
                cboValidity.Enabled = false;



                // The trigger range is computed for the opposite side of the order. For example, a
                // BUY order uses "SELL".
                string buysellflag = "BUY";

                if (TransType == "BUY")
                    buysellflag = "SELL";

                triggerRange(ContractObj, buysellflag);


                pnlCoverOrder.Show();
                // Grows the form to fit the cover panel: the sum of the three panel heights plus
                // 35 pixels.
                Size = new Size(Size.Width, pnlOrderType.Size.Height + pnlNormalOrder.Size.Height + pnlCoverOrder.Size.Height + 35);

            }

            // Shows the form through the base class.
            base.Show();
        }
        #endregion
        /// <summary>
        /// This function is used for opening a 'New order' window
        /// </summary>
        /// <param name="c"></param>
        /// <param name="buySellFlag"></param>
        /// <param name="qty"></param>
        #region FrmNewOrder
        public void FrmNewOrder(M4.DataFeed.Contract c, string buySellFlag, int qty = 1, string productType = "CNC", bool alertLog = false)
        {
            if (c == null)
                return;
            openorderwindow = true;

            if (c.Hpr == 0 || c.Lpr == 0 || c.LTickSize == 0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }

            if (c.Exchange == "NFO" && c.StrSeries.Contains("OPT"))
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }

            if (c.MarketType == "SPREAD") // for diabling order form when spread symbols are selected
            {
                return;
            }
            if (c.StrSeries == "INDEX" || c.StrSeries == "FUTIRT" || c.StrSeries.Contains("UND"))
            {
                return;
            }
            if (qty == 0)
            {
                qty = 1;
            }

            this.SetContractObj(c);

            TransType = buySellFlag;
            // Any flag other than "BUY" checks the sell button.
            if (TransType == "BUY")
            {
                rboBuy.Checked = true;
            }
            else
            {
                rboSell.Checked = true;
            }
            pnlExecType.Enabled = true;

            // ExecType is read from the radio buttons before rboNormalOrder is forced on below, so
            // it reflects the button state left over from the previous use of the form.
            if (rboNormalOrder.Checked)
            {
                ExecType = DataFeed.ExecutionType.REGULAR.ToString();
            }
            else if (amoRBTN.Checked)
            {
                ExecType = DataFeed.ExecutionType.AMO.ToString();
            }

            btnSubmit.Show();
            btnModify.Hide();
            txtPrice.Enabled = true;
            txtQty.Enabled = true;
            pnlOrderType.Visible = true;
            cboProduct.Enabled = true;
            cboOrderType.Enabled = true;
            cboClientCode.Enabled = true;
            cboValidity.Enabled = true;
            symPanel.Enabled = true;
            buysellPanel.Enabled = true;
            rboNormalOrder.Enabled = true;
            // New orders offer normal and cover only; bracket and leg orders are disabled.
            rboBracketOrder.Enabled = false;
            rbo2lOrder.Enabled = false;
            rbo3lOrder.Enabled = false;
            rboCoverOrder.Visible = true;
            rboNormalOrder.Visible = true;
            rboCoverOrder.Enabled = true;
            rboNormalOrder.Checked = true;
            // BeginUpdate and EndUpdate suppress redraws of these combos while
            // SetContractToOrderForm fills them.
            cboExpiry.BeginUpdate();
            cboStrike.BeginUpdate();
            cboSymbol.BeginUpdate();
            cboInstName.BeginUpdate();

            CompleteVisibleEvents();


            SetContractToOrderForm(c);

            cboExpiry.EndUpdate();
            cboStrike.EndUpdate();
            cboSymbol.EndUpdate();
            cboInstName.EndUpdate();


            main.OrderQty(c, qty);

            // A token containing a space is treated as multi-leg. The order types become SP, 2L
            // and 3L, and futures series switch to the two-leg layout.
            if (c.Token.Split(' ').Length > 1)
            {
                cboOrderType.Items.Clear();
                cboOrderType.Items.Add("SP");
                cboOrderType.Items.Add("2L");
                cboOrderType.Items.Add("3L");
                rbo2lOrder.Checked = true;
                cbo2lOrder.SelectedIndex = 0;
                cboOrderType.SelectedIndex = 0;
                if (c != null && c.StrSeries.StartsWith("FUT"))
                {
                    Frm2LOrder();
                }

            }
            else
            {

                cboOrderType.Items.Clear();
                cboOrderType.Items.Add("LIMIT");
                cboOrderType.Items.Add("MARKET");
                cboOrderType.Items.Add("SL");
                cboOrderType.Items.Add("SLM");







                // The default order type index comes from settings and indexes the four types just
                // added.
                cboOrderType.SelectedIndex = main.AppSettings.OrderSettings.Ordertype;

                if (Convert.ToString(main.AppSettings.OrderSettings.DisclosedQty) != null)
                {
                    // The disclosed quantity is a percentage of the quantity box, rounded up. For
                    // example, 10 percent of 25 is 2.5, which becomes 3.
                    txtDiscQty.Text = Convert.ToString(Math.Ceiling(Convert.ToDouble(main.AppSettings.OrderSettings.DisclosedQty) * 0.01 * Convert.ToDouble(txtQty.Text)));
                }
                // Cash segments list every enabled product except those containing NRML. The
                // selection comes from settings unless an alert supplies a specific product, which
                // FindString matches by prefix; if nothing matches, it returns -1 and the
                // selection is cleared.
                if (c.Exchange == "NSE" || c.Exchange == "BSE")
                {
                    cboProduct.Items.Clear();
                    foreach (string product in Global.ProductEnabled)
                    {
                        if (product.Contains("NRML"))
                        {
                            continue;
                        }
                        cboProduct.Items.Add(product);
                    }

                    if (!alertLog || productType == "NA")
                    {
                        cboProduct.SelectedIndex = main.AppSettings.OrderSettings.ProducttypeCM;
                    }
                    else
                    {
                        cboProduct.SelectedIndex = cboProduct.FindString(productType);
                    }
                }
                else
                {
                    // Outside alerts, derivatives always get exactly NRML and MIS, selected by the
                    // F&O default from settings.
                    if (!alertLog)
                    {
                        if (productType == "CNC")
                        {
                            productType = "NRML";
                        }
                        cboProduct.Items.Clear();
                        cboProduct.Items.Add("NRML");
                        cboProduct.Items.Add("MIS");
                        cboProduct.SelectedIndex = main.AppSettings.OrderSettings.ProducttypeFO;

                    }
                    else
                    {
                        // For alerts, the product list is filtered from Global.ProductEnabled. A
                        // productType of "NA" falls back to the F&O default from settings.
                        cboProduct.Items.Clear();
                        foreach (string product in Global.ProductEnabled)
                        {
                            if (product.Contains("NRML") || product.Contains("BTST"))
                            // if product is NRML or BTST no allowed in FNO scripts
                            {
                                continue;
                            }
                            cboProduct.Items.Add(product);

                        }
                        if (productType == "NA")
                        {
                            cboProduct.SelectedIndex = main.AppSettings.OrderSettings.ProducttypeFO;
                        }
                        else
                        {
                            cboProduct.SelectedIndex = cboProduct.FindString(productType);
                        }
                    }

                    // NFO and BFO do not take a disclosed quantity here, so the value is forced to
                    // 0 and locked.
                    if (c.Exchange == "NFO" || c.Exchange == "BFO")
                    {
                        txtDiscQty.Text = "0";
                        txtDiscQty.Enabled = false;
                    }
                }


            }

            // Restores the saved window position. StartPosition must be Manual for Location to
            // take effect when the form is shown.
            if (!M4.Properties.Settings.Default.LastPositionOrderForm.IsEmpty)
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = M4.Properties.Settings.Default.LastPositionOrderForm;
            }

            openorderwindow = false;

            Show();
        }
        #endregion
        /// <summary>
        /// This function is used for opening a 'Cover order' window
        /// </summary>
        /// <param name="c"></param>
        /// <param name="buySellFlag"></param>
        /// <param name="qty"></param>
        #region FrmCoverOrder
        public void FrmCoverOrder(M4.DataFeed.Contract c, string buySellFlag = "BUY", int qty = 1)
        {
            if (c == null)
                return;

            if (c.Hpr == 0 || c.Lpr == 0 || c.LTickSize == 0)
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }

            if (c.Exchange == "NFO" && c.StrSeries.Contains("OPT"))
            {
                ObbetroApi.Instance(Global.data_server, Global.feed_server).ScripinfoAsync(c.Exchange, c.Token);
            }
            // Copies the contract into the shared static so later handlers read this contract.
            ContractObj = new Contract(c);
            _lorberelOrderType = LorberelOrderType.CoverOrder;
            TransType = buySellFlag;
            //Set the Exchange

            cboExng.SelectedItem = Global.ExchangeMap[c.Exchange];
            // Both normal and cover remain selectable; cover is checked after the contract fields
            // are filled.
            rboNormalOrder.Enabled = true;
            rboNormalOrder.Visible = true;
            rboBracketOrder.Enabled = false;
            rbo2lOrder.Enabled = false;
            rbo3lOrder.Enabled = false;
            rboAfterMarketOrder.Enabled = false;
            rboCoverOrder.Enabled = true;
            rboCoverOrder.Visible = true;
            SetContractToOrderForm(c);

            rboCoverOrder.Checked = true;
            cboValidity.SelectedIndex = 0;
            cboValidity.Enabled = false;



            // The quantity is set through the main form using the copied contract.
            main.OrderQty(ContractObj, qty);

            cboOrderType.Items.Clear();
            cboOrderType.Items.Add("LIMIT");
            cboOrderType.Items.Add("MARKET");

            cboOrderType.SelectedItem = "LIMIT";
            cboOrderType.Enabled = true;

            // Unlike FrmModify, the trigger range here uses the order's own side, not the opposite
            // one.
            triggerRange(ContractObj, TransType);

            Show();
        }
        #endregion
        #endregion
    }
}
