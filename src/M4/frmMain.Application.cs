using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using M4.Forms;
using M4.User_Controls;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Obbetro;
using Color = System.Drawing.Color;
using M4.jalvador.platform;
using M4.DataFeed;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace M4
{
    public partial class frmMain
    {
        /// <summary>
        /// Turns one basic alert from the data API into an AlertDetails row and shows it in the
        /// generated-alerts log and the output window. Side, order type, product type and validity
        /// are fixed values. The price comes from the alert's first user-set value and the quantity
        /// is one lot of the matching contract.
        /// </summary>
        private void DataApi_AlertUpdtEvent(StBasicAlert alertDetailObj)
        {
            // Calls can arrive off the UI thread, so the method queues itself on the form's thread
            // and leaves. The row is added later, asynchronously, not before the caller returns.
            if (this.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => {DataApi_AlertUpdtEvent(alertDetailObj);}));
                return;
            }
            var trdSymbol = alertDetailObj.TradingSymbol;
            var excg = alertDetailObj.Exchange;
            // The contract is looked up by exchange and trading symbol. If no contract matches,
            // the alert is dropped without any message, because the lot size below needs the
            // contract.
            var con = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(excg, trdSymbol);
            if (con == null)
                return;
            AlertDetails alert = new AlertDetails();
            alert.AlertName = alertDetailObj.UserMessage;
            alert.Exchange = alertDetailObj.Exchange;
            alert.OrderSide = "BUY";
            alert.OrderType = "LIMIT";
            alert.Price = Convert.ToDouble(alertDetailObj.UserSetValues[0]);
            alert.ProductType = "MIS";
            // The quantity is exactly one lot: a contract with LLotSize 50 gives an alert quantity
            // of 50.
            alert.Quantity = con.LLotSize;
            alert.SourceComponent = "Basic Alert id:" + alertDetailObj.AlertId;
            // Expiry is taken as seconds after the Unix epoch, counted from the epoch converted to
            // local time. For example, Expiry 3600 on a machine at UTC+05:30 gives 05:30 + 1 hour
            // = 06:30 on 1 Jan 1970 local time.
            var dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var dtBasicAlerExpy = dtEpoch.ToLocalTime().AddSeconds(alertDetailObj.Expiry);
            alert.Timestamp = dtBasicAlerExpy;
            alert.TradingSymbol = alertDetailObj.TradingSymbol;
            alert.TriggerPrice = 0;
            alert.Validity = "DAY";
            ctlAlertsLog MyAlert = ctlAlertsLog.GetInstance(this, m_ctlData);
            bool IsDocOpen = false;
            // The loop only checks whether a document titled "Generated Alerts" exists, and stops
            // at the first match.
            foreach (var doc in m_DocMan.Documents.Where(doc => doc.Text == "Generated Alerts"))
            {
                IsDocOpen = true;
                break;
            }
            if (!IsDocOpen)
            {
                // When the log is not open, clicking these two menu items runs their own handlers,
                // the same as a user doing it. The alert manager opens first, then the
                // generated-alerts view, before the row is added.
                mnuAlertManager.PerformClick();
                mnuGeneratedAlerts.PerformClick();
            }
            MyAlert.AddAlertsToDataGridView(alert);
            // The output line joins the source text and the user message, for example "Basic Alert
            // id:17 price crossed".
            m_ctlData.OutputWindow1.DisplayOrdersAndAlerts( alert.SourceComponent + " " + alert.AlertName, OutputWindow.OutputIcon.Info);
        }

        /// <summary>
        /// Joins the multicast group and sends to the endpoint named in client.ini.
        /// The caller swallows any exception raised here.
        /// </summary>
        private void InitMulticastSocket()
        {
            WinSocket = new UdpClient();
            // IPAddress.Parse throws on a malformed or null address string, so a bad group address
            // leaves WinSocket created but not joined.
            IPAddress multicastaddress = IPAddress.Parse(Global.MulticastGroup);
            WinSocket.JoinMulticastGroup(multicastaddress);
            // RemoteEp is built from a different setting than the joined group, so the send target
            // and the joined group can be different addresses.
            RemoteEp = new IPEndPoint(IPAddress.Parse(Global.MulticastAddress), Global.MulticastPort);
        }
        /// <summary>
        /// Runs the rest of startup in this order: toolbar style, settings or market indices
        /// restore, PiBridge status, market-watch count, multicast socket, then either saved-chart
        /// loading or closing the splash screen. Later steps depend on globals set by the earlier
        /// ones.
        /// </summary>
        public void LoadingCustomWorkspacewithSavedCharts()
        {
            if (UserApplicationSettings != null)
            {
                // With the floating toolbar off, the fixed price-style combo is set to its second
                // entry.
                if (!UserApplicationSettings.ChartColorSettings.FloatingToolbar)
                {
                    cboPriceStyleChartFixed.SelectedIndex = 1;
                }
                // The settings form is taken from its GetInstance accessor and disposed when this
                // block ends.
                using (var frm = (frmSettings.GetInstance(this, m_ctlData, m_ActiveChart, m_Color)))
                {
                    if (frm != null)
                    {
                        // When market indices are shown, the settings form restores them.
                        // Otherwise the settings are applied with mainWindowLoading false, so the
                        // indices branch in ApplyUserApplSettings runs and, with ShowMarketIndices
                        // false, hides and clears the indices window.
                        if (AppSettings.MarketIndicesSettings.ShowMarketIndices)
                        {
                            frm.Marketindicesrestore(false);
                        }
                        else
                        {
                            ApplyUserApplSettings(AppSettings, false);
                        }
                    }
                }
            }
            // GetPiBridgeStatus always reports FULLYAUTO, so a PUser start always goes through the
            // fully-automatic path in OnReceivedPiBridgeStatusFromQ.
            if (Global.PUser)
            {
                GetPiBridgeStatus();
            }
            if (Global.MWCheck)
            {
                GetMWCount();
            }
            // A multicast setup failure is ignored on purpose, so that a bad address or a network
            // error does not stop the application from opening.
            try
            {
                InitMulticastSocket();
            }
            catch (Exception)
            {
            }
            // With saved charts on, the workspace loader opens them on this thread.
            if (AppSettings.FontSettings.SaveCharts)
            {
                // Logoutsavedchart is set before Loadworkspacechart runs, so the loader can see
                // that charts are being restored. SplashscreenLoad is not set on this path.
                Logoutsavedchart = true;
                Loadworkspacechart();
            }
            else
            {
                // Without saved charts, "Default MW" becomes the active market watch and the
                // splash screen is hidden here. SplashscreenLoad true then stops frmMain_Resize
                // from showing it again and lets PiBridgeTabs run.
                activeMarketWatch = "Default MW";
                SplashScreenHelper.Hide();                
                SplashscreenLoad = true;
            }
        }

        /// <summary>
        /// Asks the web service for the user's market-watch script count under the key "PiBridge
        /// Access: &lt;username&gt;:MW" and stores it as a 16-bit number. For example, the reply
        /// "250" sets Global.ScripCount to 250.
        /// </summary>
        private void GetMWCount()
        {
            Service msthk = new Service();
            // Any failure is swallowed and leaves Global.ScripCount at its previous value. That
            // includes a network error, a non-numeric reply, or a number above 32767, which
            // overflows Int16.
            try
            {
                var key = Properties.Settings.Default.Username + ":MW";
                Global.ScripCount =
                    Convert.ToInt16(msthk.GetUserData(ClientID, ClientPassword, AdminLicenseKey,
                        "PiBridge Access: " + key));

            }
            catch (Exception) { }
        }
               

        /// <summary>
        /// Runs only after the splash screen has finished (SplashscreenLoad) and only for PiBridge
        /// users with FULLYAUTO or TWOWAYSEMI access. The unbraced outer if covers the whole inner
        /// if block.
        /// </summary>
        public void PiBridgeTabs()
        {
            if(SplashscreenLoad && Global .PUser)
                 if (AccessType == PiBridgeAccessType.FULLYAUTO ||
                     AccessType == PiBridgeAccessType.TWOWAYSEMI)
                {
                    // Opening the RMS and T1 holdings documents makes each of them active in turn,
                    // so "Default MW" is made the active document again afterwards to put it back
                    // in front.
                    mnuRmsHoldings.PerformClick();
                    mnuT1Holdings.PerformClick();
                    var document = m_DocMan.GetDocumentByText("Default MW");
                    m_DockManager.DocumentManager.ActiveDocument = document;
                }                         
        }

        /// <summary>
        /// Shows the PiBridge connection state as a green or red status-bar icon, moving to the UI
        /// thread first when it is called from another thread.
        /// </summary>
        void pibrdg_PiBridgeConnectionSts(bool connectionSts)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => {pibrdg_PiBridgeConnectionSts(connectionSts);}));
                return;
            }
            nStatusBarPanel2.Icon = connectionSts ? Properties.Resources.green1 : Properties.Resources.Red;
        }

        /// <summary>
        /// Sets AccessType to FULLYAUTO without any query, then passes it on to the same handler
        /// that a received status would use.
        /// </summary>
        void GetPiBridgeStatus()
        {
            AccessType = PiBridgeAccessType.FULLYAUTO;
            OnReceivedPiBridgeStatusFromQ(AccessType);
        }

       
        public void CloseApplication()
        {
            // Closes the main form, which runs its normal closing events.
            Close();
        }


        AppSettings UserSetting()
        {
            string configFile = Application.StartupPath + @"\Res\userSettings.xml";
            if (!File.Exists(configFile))
            {
               return (null);
            }

            // The field is replaced with fresh default sections before parsing, so any element
            // missing from the file leaves that setting at its section's default.
            AppSettings = new AppSettings()
                {
                    GeneralSettings = new GeneralSettings(),
                    SoundSettings = new SoundSettings(),
                    FontSettings = new FontSettings(),
                    MarketIndicesSettings = new MarketIndicesSettings(),
                    PiBridgeSetting = new PiBridgeSettings(),
                    OrderSettings = new OrderSettings(),
                    ChartColorSettings = new ChartColorSettings()
                };

            // currentElement holds the name of the last start or end tag read. Each text node is
            // matched against it.
            string currentElement = null;
            // XmlResolver is null, so no external DTDs or entities are fetched while the file is
            // read.
            using (var textReader = new XmlTextReader(configFile) { XmlResolver = null })
            {
                while (textReader.Read())
                {
                    switch (textReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            currentElement = textReader.Name;
                            break;
                        case XmlNodeType.Text:
                            // Element names not listed below are ignored. Parse errors from
                            // Convert, Enum.Parse or ColorTranslator are not caught here, so they
                            // reach the caller.
                            if (currentElement == "sessionExpiryTime")
                            {
                                AppSettings.GeneralSettings.SessionExpiryTime = textReader.Value;
                            }
                            else if (currentElement == "DeActivatePiLockFlag")
                            {
                                // A flag compared with == "True" is true only for that exact
                                // casing; "true" or "TRUE" read as false, and no exception is
                                // thrown.
                                AppSettings.GeneralSettings.DeActivatePiLock = textReader.Value == "True";
                            }
                            else if (currentElement == "reconcilePromptFlag")
                            {
                                AppSettings.GeneralSettings.ReconcilePrompt = textReader.Value == "True";
                            }
                            else if (currentElement == "alertPromptFlag")
                            {
                                AppSettings.GeneralSettings.AlertPrompt = textReader.Value == "True";
                            }
                            else if (currentElement == "InQty")
                            {
                                // Text placed right after a closing tag is matched against the
                                // name of the element just closed, because EndElement also sets
                                // currentElement.
                                AppSettings.GeneralSettings.InQty = textReader.Value == "True" ? true : false;
                            }
                            else if (currentElement == "InLots")
                            {
                                AppSettings.GeneralSettings.InLots = textReader.Value == "True" ? true : false;
                            }
                            else if (currentElement == "SnapQuoteResizeAuthorization")
                            {
                                AppSettings.GeneralSettings.AuthorizeToResize = textReader.Value == "True" ? true : false;
                            }
                            else if (currentElement == "saveChartsFlag")
                            {
                                AppSettings.FontSettings.SaveCharts = textReader.Value == "True";
                            }
                            else if (currentElement == "SaveLayoutFlag")
                            {
                                AppSettings.FontSettings.Layout = textReader.Value == "True";
                            }
                            else if (currentElement == "marketWatchFlag")
                            {
                                AppSettings.FontSettings.MarketWatch = textReader.Value == "True";
                            }
                            else if (currentElement == "alerts")
                            {
                                AppSettings.SoundSettings.Alerts = textReader.Value == "True";

                            }
                            else if (currentElement == "expertAdvisor")
                            {
                                AppSettings.SoundSettings.ExpertAdvisor = textReader.Value == "True";

                            }
                            else if (currentElement == "orderEvent")
                            {
                                AppSettings.SoundSettings.OrderEvent = textReader.Value == "True";
                            }
                            else if (currentElement == "UpPrice")
                            {
                                // FromHtml accepts forms such as "#FF0000" or a named colour. This
                                // setting and DownPrice also update the market-watch Global
                                // colours at once, during parsing.
                                AppSettings.FontSettings.UpPriceColor = ColorTranslator.FromHtml(textReader.Value);
                                Global.MwupPrice = AppSettings.FontSettings.UpPriceColor;
                            }
                            else if (currentElement == "DownPrice")
                            {
                                AppSettings.FontSettings.DownPriceColor = ColorTranslator.FromHtml(textReader.Value);
                                Global.MwdownPrice = AppSettings.FontSettings.DownPriceColor;
                            }
                            else if (currentElement == "IntraDayInterval")
                            {

                                // Convert.ToInt32 uses the current culture and throws on empty or
                                // non-numeric text.
                                AppSettings.FontSettings.IntraDayinterval = Convert.ToInt32(textReader.Value);
                            }
                            else if (currentElement == "font")
                            {
                                AppSettings.GeneralSettings.Font = textReader.Value;
                            }
                            else if (currentElement == "fontStyle")
                            {
                                // The style name is parsed without regard to case and may combine
                                // flags: "bold, italic" gives Bold | Italic.
                                AppSettings.GeneralSettings.FontStyle = (FontStyle)(Enum.Parse(typeof(FontStyle), textReader.Value, true));
                            }
                            else if (currentElement == "fontSize")
                            {
                                // The size stays a string here. ApplyUserApplSettings parses it
                                // later with the invariant culture, so "9.75" must use a dot.
                                AppSettings.GeneralSettings.Size = textReader.Value;
                            }
                            else if (currentElement == "fontColor")
                            {
                                AppSettings.GeneralSettings.Color = ColorTranslator.FromHtml(textReader.Value);
                            }
                            else if (currentElement == "showMarketIndices")
                            {
                                AppSettings.MarketIndicesSettings.ShowMarketIndices = textReader.Value == "True";
                            }
                            else if (currentElement == "MarketIndicesList")
                            {
                                // The list is "exchange:index" pairs separated by commas and
                                // grouped by exchange. For example, "X:A,X:B,Y:C" gives {X:[A,B],
                                // Y:[C]}.
                                string[] list = Regex.Split(textReader.Value, ",");

                                Dictionary<string, List<string>> IndicesMap = new Dictionary<string, List<string>>();
                                foreach (var item in list)
                                {
                                    string[] ExcIndexName = Regex.Split(item, ":");
                                    // Items without a colon are skipped, and any text after a
                                    // second colon is dropped. A repeated pair is added twice to
                                    // the same exchange's list.
                                    if (ExcIndexName.Count() >= 2)
                                    {
                                        if (IndicesMap.ContainsKey(ExcIndexName[0]))
                                        {
                                            IndicesMap[ExcIndexName[0]].Add(ExcIndexName[1]);
                                        }
                                        else
                                        {
                                            IndicesMap[ExcIndexName[0]] = new List<string>() { ExcIndexName[1] };

                                        }
                                    }
                                }

                                // The map replaces any earlier one, so only the last
                                // MarketIndicesList element in the file is kept.
                                AppSettings.MarketIndicesSettings.MarketIndicesMap = IndicesMap;

                            }
                            else if (currentElement == "PiBridgeMode")
                            {
                                // Enum.Parse is case-sensitive here and throws if the mode name is
                                // not a PiBridgeAccessType member.
                                AppSettings.PiBridgeSetting.Mode = (PiBridgeAccessType)Enum.Parse(typeof(PiBridgeAccessType), textReader.Value);
                            }
                            else if (currentElement == "PiBridgeServer")
                            {
                                AppSettings.PiBridgeSetting.StartPiBridgeServerAutomatically = textReader.Value == "True";
                            }
                            else if (currentElement == "ProducttypeFO")
                            {
                                AppSettings.OrderSettings.ProducttypeFO =
                                    Convert.ToInt32(textReader.Value);
                            }
                            else if (currentElement == "ProducttypeCM")
                            {
                                AppSettings.OrderSettings.ProducttypeCM =
                                    Convert.ToInt32(textReader.Value);
                            }
                            else if (currentElement == "Ordertype")
                            {
                                AppSettings.OrderSettings.Ordertype = Convert.ToInt32(textReader.Value);
                            }
                            else if (currentElement == "OrderQty")
                            {
                                // Convert.ToBoolean accepts "true" or "false" in any case and
                                // throws on other text, unlike the == "True" checks.
                                AppSettings.OrderSettings.OrderQty = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "DisQty")
                            {
                                // Quantities are parsed as doubles in the current culture, so a
                                // comma decimal separator is read differently on different
                                // locales.
                                AppSettings.OrderSettings.DisclosedQty = Convert.ToDouble(textReader.Value);
                            }
                            else if (currentElement == "OrderQtyFnO")
                            {
                                AppSettings.OrderSettings.OrderQtyFnO =
                                    Convert.ToDouble(textReader.Value);
                            }
                            else if (currentElement == "OrderQtyCM")
                            {
                                AppSettings.OrderSettings.OrderQtyCm =
                                    Convert.ToDouble(textReader.Value);
                            }
                            else if (currentElement == "DefaultQty")
                            {
                                AppSettings.OrderSettings.DefaultQty = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "ConfirmOrder")
                            {
                                AppSettings.OrderSettings.ConfirmOrder =
                                    Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "TransactionPassword")
                            {
                                AppSettings.OrderSettings.TransactionPassword =
                                    Convert.ToBoolean(textReader.Value);
                            }

                            else if (currentElement == "UpTick")
                            {
                                AppSettings.ChartColorSettings.UpTickColor = ColorTranslator.FromHtml(textReader.Value);
                            }
                            else if (currentElement == "DownTick")
                            {
                                AppSettings.ChartColorSettings.DownTickColor = ColorTranslator.FromHtml(textReader.Value);
                            }
                            else if (currentElement == "ToolColor")
                            {
                                AppSettings.ChartColorSettings.ToolColor = ColorTranslator.FromHtml(textReader.Value);
                            }
                            else if (currentElement == "SemilogFlag")
                            {
                                AppSettings.ChartColorSettings.SemilogScale = textReader.Value == "True";
                            }
                            else if (currentElement == "XGridFlag")
                            {
                                AppSettings.ChartColorSettings.XGrid = textReader.Value == "True";
                            }
                            else if (currentElement == "YGridFlag")
                            {
                                AppSettings.ChartColorSettings.YGrid = textReader.Value == "True";
                            }
                            else if (currentElement == "PanelSepFlag")
                            {
                                AppSettings.ChartColorSettings.PanelSeparator = textReader.Value == "True";
                            }
                            else if (currentElement == "ThreeDFlag")
                            {
                                AppSettings.ChartColorSettings.ThreeDStyle = textReader.Value == "True";
                            }
                            else if (currentElement == "DarvasBoxFlag")
                            {
                                AppSettings.ChartColorSettings.DarvasBox = textReader.Value == "True";
                            }
                            else if (currentElement == "VolumePanelFlag")
                            {
                                AppSettings.ChartColorSettings.PanelVolume = textReader.Value == "True";
                            }
                            else if (currentElement == "CrossHairFlag")
                            {
                                AppSettings.ChartColorSettings.CrossHair = textReader.Value == "True";
                            }
                            else if (currentElement == "DataBoxFlag")
                            {
                                AppSettings.ChartColorSettings.DataBox = textReader.Value == "True";
                            }
                            else if (currentElement == "DaySeparatorFlag")
                            {
                                AppSettings.ChartColorSettings.DaySeparator = textReader.Value == "True";
                            }
                            else if (currentElement == "PivotLinesFlag")
                            {
                                AppSettings.ChartColorSettings.PivotLines = textReader.Value == "True";
                            }
                            else if (currentElement == "BasicPivotFlag")
                            {
                                AppSettings.ChartColorSettings.BasicPivot = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "CamarillaPivotFlag")
                            {
                                AppSettings.ChartColorSettings.CamarillaPivot = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "FibonacciPivotFlag")
                            {
                                AppSettings.ChartColorSettings.FibonacciPivot = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "WoodiesPivotFlag")
                            {
                                AppSettings.ChartColorSettings.WoodiesPivot = Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "QuickOrderPanelFlag")
                            {
                                AppSettings.ChartColorSettings.QuickOrderPanel = textReader.Value == "True";
                                // The quick order menu check is set while the file is still being
                                // read, so the menu matches the stored value before any settings
                                // are applied.
                                mnuViewQuickOrder.Checked = AppSettings.ChartColorSettings.QuickOrderPanel;
                            }
                            else if (currentElement == "ConfirmationQloFlag")
                            {
                                AppSettings.ChartColorSettings.QloConfirm = textReader.Value == "True";
                            }
                            else if (currentElement == "DefaultTemplateFlag")
                            {
                                AppSettings.ChartColorSettings.DefaultTemplate = textReader.Value == "True";
                            }
                            else if (currentElement == "TemplateAddress1Flag")
                            {
                                AppSettings.ChartColorSettings.TemplateAddress1 = textReader.Value;
                            }
                            else if (currentElement == "TemplateAddress2Flag")
                            {
                                AppSettings.ChartColorSettings.TemplateAddress2 = textReader.Value;
                            }
                            else if (currentElement == "TemplateAddress3Flag")
                            {
                                AppSettings.ChartColorSettings.TemplateAddress3 = textReader.Value;
                            }
                            else if (currentElement == "RboTemplate1Flag")
                            {
                                AppSettings.ChartColorSettings.RboTemplate1 = textReader.Value == "True";
                            }
                            else if (currentElement == "RboTemplate2Flag")
                            {
                                AppSettings.ChartColorSettings.RboTemplate2 = textReader.Value == "True";
                            }
                            else if (currentElement == "RboTemplate3Flag")
                            {
                                AppSettings.ChartColorSettings.RboTemplate3 = textReader.Value == "True";
                            }
                            else if (currentElement == "EnableBtnSearch3Flag")
                            {
                                AppSettings.ChartColorSettings.EnableBtnSearch3 = textReader.Value == "True";
                            }
                            else if (currentElement == "EnableBtnSearch2Flag")
                            {
                                AppSettings.ChartColorSettings.EnableBtnSearch2 = textReader.Value == "True";
                            }
                            else if (currentElement == "EnableBtnSearch1Flag")
                            {
                                AppSettings.ChartColorSettings.EnableBtnSearch1 = textReader.Value == "True";
                            }
                            else if (currentElement == "ChartToolsThick")
                            {
                                AppSettings.ChartColorSettings.ThickChartTools = Convert.ToInt32(textReader.Value);
                            }
                            else if (currentElement == "FloatingToolbar")
                            {
                                AppSettings.ChartColorSettings.FloatingToolbar =
                                    Convert.ToBoolean(textReader.Value);
                            }
                            else if (currentElement == "QLimit")
                            {
                                AppSettings.ChartColorSettings.QuickLimitOrder = Convert.ToBoolean(textReader.Value);
                            }                           
                            break;
                        case XmlNodeType.EndElement:
                            currentElement = textReader.Name;
                            break;
                    }
                }
            }
            // The returned object is the same instance stored in the AppSettings field.
            return AppSettings;
        }

        /// <summary>
        /// Copies a settings object into Global flags, the active chart's colours, the sound
        /// settings and the fonts of open documents. When mainWindowLoading is false it also
        /// rebuilds or hides the market indices window.
        /// </summary>
        internal void ApplyUserApplSettings(AppSettings applSetting, bool mainWindowLoading)
        {
            if (applSetting.GeneralSettings.SessionExpiryTime !=null)
            {
               // The session expiry is stored in minutes and converted to milliseconds: "30" gives
               // 30 × 60000 = 1,800,000. Non-numeric text throws.
               Global.Timeout =Convert.ToInt64( applSetting.GeneralSettings.SessionExpiryTime)*60000;
            }

            Global.ReconcileFlag = applSetting.GeneralSettings.ReconcilePrompt;
            Global.AlertPromptFlag =applSetting.GeneralSettings.AlertPrompt;
            Global.SaveChartsFlag = applSetting.FontSettings.SaveCharts;
            Global.SaveLayoutFlag = applSetting.FontSettings.Layout;
            Global.MarketWatchFlag = applSetting.FontSettings.MarketWatch;
            Global.IntervalIntraday = applSetting.FontSettings.IntraDayinterval;
            Global.InQtyFlag = applSetting.GeneralSettings.InQty;
            Global.InLotsFlag = applSetting.GeneralSettings.InLots;
            Global.SnapQuoteResizeFlag = applSetting.GeneralSettings.AuthorizeToResize;

            // Chart colours and chart flags are copied only when a chart document is active.
            // Otherwise only the floating-toolbar flag is set and m_ActiveChart is cleared, so the
            // chart Global flags keep their previous values.
            if (m_ActiveChart != null && m_ActiveDocumentName == "ctlChart")
            {                
                m_ActiveChart.StockChartX1.UpColor = applSetting.ChartColorSettings.UpTickColor;
                m_ActiveChart.StockChartX1.DownColor = applSetting.ChartColorSettings.DownTickColor;
                m_ActiveChart.StockChartX1.LineColor = applSetting.ChartColorSettings.ToolColor;
                Global.SemilogScaleFlag = applSetting.ChartColorSettings.SemilogScale;
                Global.XGridFlag = applSetting.ChartColorSettings.XGrid;
                Global.YGridFlag = applSetting.ChartColorSettings.YGrid;
                Global.PanelSeparatorFlag = applSetting.ChartColorSettings.PanelSeparator;
                Global.ThreeDStyleFlag = applSetting.ChartColorSettings.ThreeDStyle;
                Global.DarvasBoxFlag = applSetting.ChartColorSettings.DarvasBox;
                Global.VolumePanelFlag = applSetting.ChartColorSettings.PanelVolume;
                Global.CrossHairFlag = applSetting.ChartColorSettings.CrossHair;
                Global.DataBoxFlag = applSetting.ChartColorSettings.DataBox;
                Global.DaySeparatorFlag = applSetting.ChartColorSettings.DaySeparator;
                Global.PivotLinesFlag = applSetting.ChartColorSettings.PivotLines;
                Global.BasicPivot = applSetting.ChartColorSettings.BasicPivot;
                Global.CamarillaPivot = applSetting.ChartColorSettings.CamarillaPivot;
                Global.FibonacciPivot = applSetting.ChartColorSettings.FibonacciPivot;
                Global.WoodiesPivot = applSetting.ChartColorSettings.WoodiesPivot;
                Global.QuickOrderPanelFlag = applSetting.ChartColorSettings.QuickOrderPanel;
                Global.ConfirmationQloFlag = applSetting.ChartColorSettings.QloConfirm;
                Global.RboTemplate1Flag = applSetting.ChartColorSettings.RboTemplate1;
                Global.RboTemplate2Flag = applSetting.ChartColorSettings.RboTemplate2;
                Global.RboTemplate3Flag = applSetting.ChartColorSettings.RboTemplate3;
                Global.EnableBtnSearch3Flag = applSetting.ChartColorSettings.EnableBtnSearch3;
                Global.EnableBtnSearch2Flag = applSetting.ChartColorSettings.EnableBtnSearch2;
                Global.EnableBtnSearch1Flag = applSetting.ChartColorSettings.EnableBtnSearch1;
                Global.DefaultTemplateFlag = applSetting.ChartColorSettings.DefaultTemplate;
                Global.ChartToolsThick = applSetting.ChartColorSettings.ThickChartTools;
                Global.QuickLimitOrderFlag = applSetting.ChartColorSettings.QuickLimitOrder;
            }
            else
            {

                Global.ToolbarFloating = applSetting.ChartColorSettings.FloatingToolbar;
                m_ActiveChart = null;
            }
            // The sound choices are written to the application's Settings.Default in memory.
            Properties.Settings.Default.SoundAlertEnabled = applSetting.SoundSettings.Alerts;
            Properties.Settings.Default.SoundExpertAdvisorEnabled = applSetting.SoundSettings.ExpertAdvisor;
            Properties.Settings.Default.SoundOrderEventEnabled = applSetting.SoundSettings.OrderEvent;
            UpPrice = applSetting.FontSettings.UpPriceColor;
            DownPrice = applSetting.FontSettings.DownPriceColor;
            Global.MwupPrice = applSetting.FontSettings.UpPriceColor;
            Global.MwdownPrice = applSetting.FontSettings.DownPriceColor;

            // The font check runs once. If the font is missing, documents keep their current font
            // but still get the new text colour.
            var isInstalled = IsFontInstalled(applSetting.GeneralSettings.Font);
            // Titles are matched by substring, so any document whose title contains "MW",
            // "Positions" or "Holdings" gets the font, including "Default MW".
            foreach (var doc in m_DocMan.Documents.Where(doc => doc.Text.Contains("MW") || doc.Text.Contains("Positions") || doc.Text.Contains("Holdings")))
            {
                if (isInstalled)
                {
                    // The size is parsed with the invariant culture, so "9.75" means 9.75 points
                    // on any locale. Text that cannot be parsed throws.
                    doc.Client.Font = new Font(new FontFamily(applSetting.GeneralSettings.Font), float.Parse(applSetting.GeneralSettings.Size, System.Globalization.CultureInfo.InvariantCulture), applSetting.GeneralSettings.FontStyle);
                }
                
                doc.Client.ForeColor =applSetting.GeneralSettings.Color;
            }

            // During main-window loading the indices window is left alone.
            // LoadingCustomWorkspacewithSavedCharts instead calls this method with false, or
            // restores the indices through the settings form.
            if (!mainWindowLoading)
            {
                var indi = frmMarketIndices.Instance(this, m_ctlData);

                var count = 0;
                // Counts all index names across exchanges: {X:[A,B], Y:[]} gives 2.
                foreach (var i in applSetting.MarketIndicesSettings.MarketIndicesMap)
                {
                    if (i.Value.Count > 0)
                    {
                        count += i.Value.Count;
                    }
                }

                // The window is shown only when the flag is on and at least one index is
                // configured. Otherwise the else branch hides it and clears it.
                if (applSetting.MarketIndicesSettings.ShowMarketIndices && count > 0)
                {
                    indi.Show();
                    mnuViewIndices.Checked = true;
                    frmMarketIndices.MIndex = applSetting.MarketIndicesSettings.MarketIndicesMap;
                    // The old subscriptions, grid rows and static index lists are cleared before
                    // SubscribeIndex, so rows from the previous map are not left behind or
                    // subscribed twice.
                    indi.UnsubscribeIndex();
                    indi.nDataGridView1.Rows.Clear();
                    frmMarketIndices.MIndexL.Clear();
                    frmMarketIndices._indices.Clear();
                    indi.SubscribeIndex();
                    // The map is also stored on the shared AppSettings field, so later reads use
                    // the applied list even when applSetting is a different object.
                    AppSettings.MarketIndicesSettings.MarketIndicesMap = applSetting.MarketIndicesSettings.MarketIndicesMap;
                    // As in the document loop above, a font that is not installed is not applied.
                    if (isInstalled)
                        indi.Font = new Font(new FontFamily(applSetting.GeneralSettings.Font), float.Parse(applSetting.GeneralSettings.Size, System.Globalization.CultureInfo.InvariantCulture), applSetting.GeneralSettings.FontStyle);

                }
                else
                {
                    indi.Hide();
                    mnuViewIndices.Checked = false;
                    indi.UnsubscribeIndex();
                    indi.nDataGridView1.Rows.Clear();
                    frmMarketIndices.MIndexL.Clear();
                    frmMarketIndices._indices.Clear();
                }
            }
        }

        /// <summary>
        /// Returns true only when an installed font family has the same name, compared ordinally
        /// and without regard to case. A null or blank name returns false without listing the
        /// fonts.
        /// </summary>
        static bool IsFontInstalled(string fontName)
        {
            if (string.IsNullOrWhiteSpace(fontName))
            {
                return false;
            }

            var isInstalled = false;
            // InstalledFontCollection is disposable, so it is released once the check is done.
            using (var fonts = new System.Drawing.Text.InstalledFontCollection())
            {
                if (fonts.Families.Any(fontFamily => string.Compare(fontFamily.Name, fontName, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    isInstalled = true;
                }
            }

            return isInstalled;
        }

        /// <summary>
        /// Minimizes every form owned by the parent, then each of their owned forms, depth first,
        /// so dialogs at any depth follow the main window down.
        /// </summary>
        public void MinimizeAllChildForms(Form parent)
        {
            foreach (var child in parent.OwnedForms)
            {
                child.WindowState = FormWindowState.Minimized;
                MinimizeAllChildForms(child);
            }
        }

        /// <summary>
        /// Shows the splash form above all others (TopMost) or hides it. A disposed form is
        /// ignored.
        /// </summary>
        public void SplashMaximize(Form form, bool splashmax)
        {
            if (!form.IsDisposed)
            {
                // Invoke is synchronous: a caller on another thread waits until the form's thread
                // has shown or hidden the splash screen.
                if (form.InvokeRequired)
                {
                    var d = new MaximizeSplashCall(SplashMaximize);
                    form.Invoke(d, new object[] { form, splashmax });
                }
                else
                {
                    if (splashmax)
                    {
                        form.TopMost = true;
                        form.Show();
                        form.Focus();
                    }
                    else
                        form.Hide();
                }
            }
        }

        /// <summary>
        /// Keeps owned forms and the splash screen in step with the main window. The splash screen
        /// follows only while SplashscreenLoad is false, that is, while startup is still running.
        /// </summary>
        private void frmMain_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                MinimizeAllChildForms(this);
                if (!SplashscreenLoad)
                {
                    FormCollection fc = Application.OpenForms;
                    foreach (Form frm in fc)
                    {
                        // Only the first open form whose Name contains "SplashScreen" is changed.
                        if (frm.Name.Contains("SplashScreen"))
                        {
                            SplashMaximize(frm, false);
                            break;
                        }
                    }

                }
            }
            else if (WindowState == FormWindowState.Maximized || WindowState == FormWindowState.Normal)
            {
                if (!SplashscreenLoad)
                {
                    FormCollection fc = Application.OpenForms;
                    foreach (Form frm in fc)
                    {
                        if (frm.Name.Contains("SplashScreen"))
                        {
                            SplashMaximize(frm, true);
                            break;
                        }
                    }
                }
            }
        }
          
        /// <summary>
        /// Toggles the market indices window. It opens only when the menu is unchecked and at least
        /// one index is configured. Otherwise it hides the window, unsubscribes and clears the
        /// lists, so with no indices the menu stays unchecked.
        /// </summary>
        private void mnuViewIndices_Click(object sender, CommandEventArgs e)
        {
            var indi = frmMarketIndices.Instance(this, m_ctlData);
            var count = 0;
            // Without a user settings file no indices are counted.
            foreach (var i in UserApplicationSettings?.MarketIndicesSettings.MarketIndicesMap ?? new Dictionary<string, List<string>>())
            {
                if (i.Value.Count > 0)
                {
                    count += i.Value.Count;
                }
            }
            if (!mnuViewIndices.Checked && count > 0)
            {
                indi.WindowState = FormWindowState.Normal;
                indi.Show();
                mnuViewIndices.Checked = true;
                // MIndex is filled from the user settings only when it is empty, so a map already
                // set by ApplyUserApplSettings is kept.
                if (frmMarketIndices.MIndex.Count <= 0 && UserApplicationSettings!=null)
                {
                    frmMarketIndices.MIndex = UserApplicationSettings.MarketIndicesSettings.MarketIndicesMap;
                }
                indi.SubscribeIndex();
            }
            else
            {
                indi.Hide();
                mnuViewIndices.Checked = false;
                indi.UnsubscribeIndex();
                indi.nDataGridView1.Rows.Clear();
                frmMarketIndices.MIndexL.Clear();
                frmMarketIndices._indices.Clear();
            }
            // Focus goes back to the main form after the indices window is shown or hidden.
            Focus();
        }
        
        /// <summary>
        /// Toggles the quick order panel on every chart document except the one titled "Excel
        /// Chart", then flips the menu check to match.
        /// </summary>
        private void mnuViewQuickOrder_Click(object sender, CommandEventArgs e)
        {
            if (!mnuViewQuickOrder.Checked)
            {
                foreach (var document in m_DocMan.Documents)
                {
                    var type = document.Client.Name;
                    if (type == "ctlChart" && document.Text != "Excel Chart")
                    {
                        // When the panel is turned on, it stays hidden for contracts whose series
                        // is "INDEX" or "FUTIRT" or contains "UND". Every other chart shows it at
                        // (5, 48) from the chart's top-left corner.
                        if (((ctlChart)document.Client)._contract.StrSeries == "INDEX" || ((ctlChart)document.Client)._contract.StrSeries == "FUTIRT" || ((ctlChart)document.Client)._contract.StrSeries.Contains("UND"))
                        {
                            ((ctlChart)document.Client).QuickOrderNPanel.Visible = false;
                        }
                        else
                        {
                            ((ctlChart)document.Client).QuickOrderNPanel.Visible = true;
                        }
                        ((ctlChart)document.Client).QuickOrderNPanel.Location = new Point(5, 48);
                    }
                }
                mnuViewQuickOrder.Checked = true;

            }
            else
            {
                // Turning the panel off hides it on every chart except "Excel Chart", whatever the
                // series.
                foreach (var document in m_DocMan.Documents)
                {
                    var type = document.Client.Name;
                    if (type == "ctlChart" && document.Text != "Excel Chart")
                    {
                        ((ctlChart)document.Client).QuickOrderNPanel.Visible = false;
                    }
                }
                mnuViewQuickOrder.Checked = false;
            }
        }

        void InstallHotKeys()
        {
        }
    }
}
