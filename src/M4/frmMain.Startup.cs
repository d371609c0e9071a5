/*
 * Startup for the main window. Both constructors make the UI-thread async operation, set the
 * global instance and hook the document manager events. Only the parameterless one also sets the
 * icon, tab style, bridge hook and order, trade and position subscriptions. frmMain_Load runs the
 * boot sequence: license check, alert clearing, window restore, data feed creation, event
 * registration, then either a fresh default market watch or a saved layout. When LoadComplete is
 * already set, it also restores indices and workspaces. Controls disabled early in the load are
 * enabled again at the end of the success path or in the catch.
 */
using ddfplus;
using M4.Forms;
using M4.jalvador.platform;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obbetro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace M4
{
    public partial class frmMain : NForm
    {
        public frmMain()
        {
            // This is created first, on the constructing thread, so CreateUIAsyncOperation can
            // later hand work back to this thread through it.
            _asyncOperation = AsyncHelper.CreateOperation();
            InitializeComponent();

            // App Icon Load
            if ((new FileInfo(Global.IconPath)).Exists)
            {
                // Without the icon file, the designer's icon is kept.
                this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Global.IconPath);
            }

            // m_DocMan is only a shorter name for the dock manager's document manager, so handlers
            // attached to either reach the same object.
            m_DocMan = m_DockManager.DocumentManager;

            // assign global instance
            GInstance = this;

            // set the tab alignment
            m_DockManager.DocumentStyle.TabAlign = TabAlign.Bottom;
            // The close and pin strip buttons, together with a close button on each tab, let every
            // document be closed from its own tab.
            m_DockManager.DocumentStyle.StripButtons = DocumentStripButtons.Close | DocumentStripButtons.Pin;
            m_DockManager.DocumentStyle.DocumentViewStyle = DocumentViewStyle.OfficeDocument;
            m_DockManager.DocumentManager.ShowCloseOnEachTab = true;

            // register some notifications
            m_DocMan.ActiveDocumentChanged += new DocumentEventHandler(M_DocMan_OnActiveDocumentChanged);
            // These four handlers are attached in both constructors, so document activation and
            // closing are tracked in either startup mode.
            m_DocMan.DocumentActivated += new DocumentEventHandler(M_DocMan_OnDocumentActivated);
            m_DocMan.DocumentClosing += new DocumentCancelEventHandler(M_DocMan_OnDocumentClosing);
            m_DocMan.DocumentInserted += new DocumentEventHandler(M_DocMan_OnDocumentInserted);

            // Only this constructor hooks the bridge status to StartPiBridge, so a form built for
            // a single chart never starts the bridge through this event.
            ReceivedPiBridgeStatus += new PiBridgeStatusComplete(StartPiBridge);

            // For getting Avg Prices of Instrument from API
            _SnapQuoteAvgPriceList = new List<DataFeed.SnapQuoteAvgPrice>();

            //  octopus Subscriptions
           _octopusInstance = Broadcaster.Instance(Global.AuthToken, UserProfile.LoginId, Global.feed_server);
           // Global.AuthToken, UserProfile.LoginId and Global.feed_server must already be set
           // before the form is built. Both subscriptions use the login id and the "web" channel.
           _octopusInstance.MarketDataSource.SubscribeOrderTradeUpdates(UserProfile.LoginId, "web");
           _octopusInstance.MarketDataSource.SubscribePositionUpdates(UserProfile.LoginId, "web");
        }

        // Constructor for loading chart from Alertpage
        public frmMain(string LoadChart)
        {
            _asyncOperation = AsyncHelper.CreateOperation();
            InitializeComponent();

            // assign global instance
            GInstance = this;

            m_DocMan = m_DockManager.DocumentManager;
            // m_CmdArg keeps the chart passed in from the alert page. This constructor sets no
            // icon, tab style, bridge hook or subscriptions.
            m_CmdArg = LoadChart;
            m_DocMan.ActiveDocumentChanged += new DocumentEventHandler(M_DocMan_OnActiveDocumentChanged);
            m_DocMan.DocumentActivated += new DocumentEventHandler(M_DocMan_OnDocumentActivated);
            m_DocMan.DocumentClosing += new DocumentCancelEventHandler(M_DocMan_OnDocumentClosing);
            m_DocMan.DocumentInserted += new DocumentEventHandler(M_DocMan_OnDocumentInserted);
        }

        /// <summary>
        /// System.ComponentModel specific
        /// </summary>
        public AsyncOperation CreateUIAsyncOperation()
        {
            // The delegate runs through AsyncHelper.Send on the operation captured in the
            // constructor. If it did not run or produced nothing, asyncOp stays null and the
            // exception below is thrown.
            AsyncOperation asyncOp = null;
            AsyncHelper.Send(_asyncOperation, delegate ()
            {
                 asyncOp = AsyncHelper.CreateOperation();
            });
            if (asyncOp == null)
            {
                throw new ApplicationException("Error creating async operation.");
            }

            // return async op and call it anywhere asyncOp.Post(raiseProgressEvent, e);
            return asyncOp;
        }

        public virtual void OnAlertGenerated(DataFeed.AlertDetails alert)
        {
            // raised by the PiBridge's thread: the alerts log is made and filled on the UI thread
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once, so the
                // raising thread does not wait for the grid update.
                BeginInvoke(new MethodInvoker(() => OnAlertGenerated(alert)));
                return;
            }
            // The delegate is copied to a local first, so a handler removed between the check and
            // the call cannot leave a null to invoke.
            AlertGeneratedEventHandler handler = AlertGenerated;
            handler?.Invoke(alert);
        }

        public bool CheckLicense()
        {
            LicenseKey = Properties.Settings.Default.Username;
            M4.jalvador.platform.Service wObj = new M4.jalvador.platform.Service();
            try
            {
                // Local time is set first, so the clock has a value even if the service calls
                // below throw.
                Global.LatestCurrentTime = DateTime.Now;
                wObj.LoggedUsers(Properties.Settings.Default.Username + ":" + Global.BrokerName, 1);

                // The server reply is taken as a count of seconds added to the fixed base built
                // here. For example, 3600 gives one hour past the base.
                Global.LatestCurrentTime = new DateTime(1970, 01, 1, 05, 30, 00, 0, System.DateTimeKind.Utc).AddSeconds(wObj.LatestTime(Global.versiondate, Properties.Settings.Default.Username));
                // The fetched server time and a fresh stopwatch start together, so the time
                // elapsed since the fetch can be added to the server time later.
                _serverTimefetched = Global.LatestCurrentTime;
                _currentTimeStopwatch = new Stopwatch();
                _currentTimeStopwatch.Start();
                // A null or empty validation result counts as an invalid key. The stored LSTR is
                // blanked and saved before the process exits.
                if (String.IsNullOrEmpty(wObj.ValidateLicenseKey(ClientID, ClientPassword, LicenseKey, Properties.Settings.Default.Username)))
                {
                    MessageBox.Show(new Form { TopMost = true }, "Invalid license key.", "Error: ", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Properties.Settings.Default.LSTR = "";
                    Properties.Settings.Default.Save();
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Only this exact message leads to activation. Activation failures are swallowed,
                // and on success LSTR is set in memory but not saved here.
                if (ex.Message == "License key not activated")
                {
                    try
                    {
                        if (wObj.ActivateLicenseKey(ClientID, ClientPassword, LicenseKey, Properties.Settings.Default.Username))
                        {
                            Properties.Settings.Default.LSTR = LicenseKey;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Any other failure falls back to the local clock, even if the server time was
                    // already fetched. In that case _serverTimefetched keeps the server value.
                    Global.LatestCurrentTime = DateTime.Now;
                }
            }
            // Every path that returns reaches this line, so the result is true whenever the method
            // returns.
            return true;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {

            var obj = GInstance;
            // The window stays hidden during the license check. It is shown again only when no
            // password reset is pending.
            obj.Hide();
            KeyPreview = true;
            Resize += new EventHandler(frmMain_Resize);
            frmMainUpdateTimetimer.Tick += frmMainUpdateTimetimer_Tick;
            mnuVelviviaRegDetails.Properties.Text = "Registration details";
            mnuAbout.Properties.Text = "&About  " + Global.AppName;
            mnuFilePiLock.Properties.Text = "Lock  " + Global.AppName;
            mnuCustomTheme.Properties.Text = "Dark";
           
            try
            {
                // The saved password is moved into Password and blanked in settings before any
                // other startup step runs.
                Password = Properties.Settings.Default.Password;
                Properties.Settings.Default.Password = "";
                Properties.Settings.Default.Save();

                if (!UserProfile.Reset_password)
                {
                    SplashScreenHelper.BootTimeInformer.SetStatus("Checking License...");
                    if (!CheckLicense())
                    {
                        Environment.Exit(0);
                    }


                    obj.Show();
                }
                // On the reset-password path CheckLicense is skipped, so this date comes from
                // whatever value LatestCurrentTime already had.
                _lastdumpdate = Global.LatestCurrentTime.Date.ToShortDateString();



                if (!UserProfile.Reset_password)
                {
                    SplashScreenHelper.BootTimeInformer.SetStatus("Clear Alerts");
                }

                // Clear Alerts every day at beginning of market
                ClearAlerts();

                // Disable certain toolbars until user actually adds contracts
                EnableControls(false, false);

                // These five commands are enabled again right after EnableControls(false, false),
                // so workspaces and Excel imports stay usable on an empty market watch.
                cmdSaveWorkspace.Enabled = true;
                cmdLoadWorkspace.Enabled = true;
                mnuFileLoadChart.Enabled = true;
                mnuFileImportExcel.Enabled = true;
                cmdImportExcel.Enabled = true;

                // store in global file last position
                if (!Properties.Settings.Default.LastPos.IsEmpty)
                {
                    // An empty LastPos means no saved position. The size is raised to at least 800
                    // by 550, so a saved 640 by 480 becomes 800 by 550.
                    Location = Properties.Settings.Default.LastPos;
                    Size = Properties.Settings.Default.LastSize;

                    if (Width < 800)
                    {
                        Width = 800;
                    }
                    if (Height < 550)
                    {
                        Height = 550;
                    }

                }

                if (Properties.Settings.Default.WindowState == FormWindowState.Maximized)
                {
                    // The form is hidden while it is sized to the primary screen and maximized.
                    // LastSize is assigned afterwards, and DoEvents lets the pending size messages
                    // run before it is shown.
                    Visible = false;
                    Application.DoEvents();
                    Height = Screen.PrimaryScreen.Bounds.Height;
                    Width = Screen.PrimaryScreen.Bounds.Width;
                    WindowState = FormWindowState.Maximized;
                    Width = Properties.Settings.Default.LastSize.Width;
                    Height = Properties.Settings.Default.LastSize.Height;
                    Application.DoEvents();
                    Visible = true;
                }


                if (!UserProfile.Reset_password)
                {
                    SplashScreenHelper.BootTimeInformer.SetStatus("Loading Market Watch...");
                }

                nStatusBarPanel5.Text = "0";
                // -1 marks a missing "Layout" file and 0 an empty one. Both lead to a fresh
                // default market watch below.
                long length = -1;
                if (File.Exists("Layout"))
                {
                    FileInfo file = new FileInfo("Layout");
                    length = file.Length;
                }

                // DataApi must exist before RegisterEvents, which subscribes to its events.
                DataApi = DataFeed.DataFeed.GetInstance(this, ObbetroApi.Instance(Global.data_server, Global.feed_server));

                ChartTime();

                if (UserProfile.Reset_password)
                {
                    // During a password reset this modal dialog blocks the rest of the load until
                    // it is closed.
                    using (DataFeed.ResetPasswordLogin resetpwd = new DataFeed.ResetPasswordLogin(this, false))
                    {
                        resetpwd.ShowDialog();
                    }
                }

                RegisterEvents();
                LoadExcelTradingMenu();

                if (length <= 0)
                {
                    // The key "Default" plus " MW" matches the document text "Default MW". Lookups
                    // that compare key + " MW" with document text depend on this pairing, as does
                    // the activation below.
                    m_ctlData = new M4.DDFDataManager(this) { Dock = DockStyle.Fill };
                    m_ctlData.symPanel.Enabled = false;
                    NUIDocument doc = new NUIDocument("Default MW", -1, m_ctlData);
                    m_ctlData.isdefaultmw = true;
                    mktcount += 1;
                    m_DocMan.AddDocument(doc);
                    // A second "Default" key would throw here, which sends the load into the catch
                    // below.
                    _ddfUserMktWtchDictionary.Add("Default", m_ctlData);
                    UpdateStyle(true);
                }
                else
                {
                    // The layout load must leave m_ctlData set, because its toolbar is used a few
                    // lines below.
                    PerformLoadAndUpdateLayout();
                }

                // below stuff needed  if no chart exists in Layout file or no layout file exists
                m_MenuBar.Enabled = false;
                // The menu, exchange and status controls stay disabled until workspaces finish
                // loading, so the user cannot act on half-built state.
                nDockingToolbar3.Enabled = false;
                nExchangeCb.Enabled = false;
                nMarketStatusCb.Enabled = false;
                nDockingToolbar5.Visible = false;
                nDockingToolbar2.Visible = false;
                m_ctlData.m_MenuToolbar.Enabled = false;
                // UserApplicationSettings may be null, which is why each use below checks it
                // first.
                UserApplicationSettings = UserSetting();

                //All Settings and all panes are ready for loading

                if (LoadComplete)
                {


                    Forms.frmMarketIndices indices = frmMarketIndices.Instance(this, m_ctlData);
                    int MarketIndicesCount = 0;
                    // Without a user settings file no indices are counted.
                    foreach (var item in UserApplicationSettings?.MarketIndicesSettings.MarketIndicesMap ?? new Dictionary<string, List<string>>())
                    {
                        // Index symbols are summed across all groups. Lists of 3 and 2 give 5, and
                        // any nonzero total allows the indices window.
                        if (item.Value.Count > 0)
                        {
                            MarketIndicesCount += item.Value.Count;
                        }
                    }
                    if (UserApplicationSettings != null)
                    {
                        // A FloatingToolbar value of false shows the two docked toolbars that were
                        // hidden above.
                        if (!UserApplicationSettings.ChartColorSettings.FloatingToolbar)
                        {
                            nDockingToolbar5.Visible = true;
                            nDockingToolbar2.Visible = true;
                        }
                    }

                    if (UserApplicationSettings != null && UserApplicationSettings.MarketIndicesSettings.ShowMarketIndices)
                    {
                        mnuViewIndices.Checked = true;
                    }
                    else
                    {
                        mnuViewIndices.Checked = false;
                    }


                    // The indices form is shown and subscribed only when the menu is checked and
                    // at least one index symbol is configured.
                    if (mnuViewIndices.Checked && MarketIndicesCount > 0)
                    {
                        indices.Show();
                        if (UserApplicationSettings != null)
                            frmMarketIndices.MIndex = UserApplicationSettings.MarketIndicesSettings.MarketIndicesMap;
                        indices.SubscribeIndex();
                    }

                    // DefaultWorkspace is cleared before LoadWorkspace. SaveWorkspace writes
                    // default workspace files only while this flag is true.
                    DefaultWorkspace = false;

                    LoadWorkspace();

                    if (UserApplicationSettings != null)
                    {
                        if (UserApplicationSettings.FontSettings.Layout)
                        {
                            DocforLayoutRestore();
                        }
                    }

                    // for loading custom mktwatch into new workspace
                    _defaultWorkSpaceNames = Directory.GetFiles(Application.StartupPath, "*default.workspace");
                    LoadAllCustomMktWatch();
                    Application.DoEvents();

                    // loading custom workspace
                    LoadingCustomWorkspacewithSavedCharts();

                    // enable below controls at the end
                    m_ctlData.m_MenuToolbar.Enabled = true;
                    // The grid, symbol panel and command bars are enabled only here, after every
                    // workspace and custom market watch is in place.
                    m_ctlData.dgvPrices.Enabled = true;
                    m_ctlData.symPanel.Enabled = true;
                    m_MenuBar.Enabled = true;
                    nDockingToolbar3.Enabled = true;
                    nExchangeCb.Enabled = true;
                    nMarketStatusCb.Enabled = true;

                    //  Make Default Market Watch Active Document
                    NUIDocument ActiveMarketWatch2;
                    // The market watch document is found by its text, so it must still be titled
                    // "Default MW".
                    ActiveMarketWatch2 = m_DocMan.GetDocumentByText("Default MW");
                    m_DockManager.DocumentManager.ActiveDocument = ActiveMarketWatch2;
                }
                else
                {
                    // When LoadComplete was false on entry, the restore block is skipped and the
                    // flag is only set.
                    LoadComplete = true;
                }
                Logoutsavedchart = false;
                // The update timer starts last, so its ticks never run during startup.
                frmMainUpdateTimetimer.Start();
            }
            
            catch (Exception ex)
            {
                // The full exception is shown before the network warning. A saved "Layout" file is
                // then cleared, so the next start builds a fresh default market watch.
                MessageBox.Show(ex.ToString());
                SplashScreenHelper.Hide();
                MessageBox.Show(new Form { TopMost = true }, "Not able to fetch complete data due to network disconnection, please relogin!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                if (File.Exists("Layout"))
                {
                    Clearlayout();
                }
                SplashscreenLoad = true;
                // m_ctlData may still be null if the failure came before the default market watch
                // or layout was created.
                if (m_ctlData != null)
                {
                    m_ctlData.symPanel.Enabled = true;
                    m_ctlData.m_MenuToolbar.Enabled = true;
                    m_ctlData.dgvPrices.Enabled = true;
                }
                m_MenuBar.Enabled = true;
                nDockingToolbar3.Enabled = true;
                nExchangeCb.Enabled = true;
                nMarketStatusCb.Enabled = true;
            }
        }

        // callbacks

        private void RegisterEvents()
        {
            // register callback that to receive price updates
            this.DataApi.MarketDataUpdate += CallBackObj_MarketDataUpdate;

            // The order, scrip info and alert replies from api1 are attached alongside the DataApi
            // price feed.
            this.api1.OrderReply += Api1_OrderReply;
            this.api1.ScripInfoReply += Api_ScripInfoReply;
            this.api1.AlertReply += Api1_AlertReply;

            // Alert updates from the data feed are handled by DataApi_AlertUpdtEvent, separately
            // from the AlertGenerated log handler.
            this.DataApi.AlertUpdtEvent += DataApi_AlertUpdtEvent;
            // the log in use when the alert comes (a closed log is made anew)
            this.AlertGenerated += alert => M4.User_Controls.ctlAlertsLog.GetInstance(this, m_ctlData).AddAlertsToDataGridView(alert);
        }

        private async void DeregisterEvents()
        {
            // Four handlers are removed here. AlertUpdtEvent and the AlertGenerated log handler
            // stay attached after this call.
            this.DataApi.MarketDataUpdate -= CallBackObj_MarketDataUpdate;

            this.api1.OrderReply -= Api1_OrderReply;
            this.api1.ScripInfoReply -= Api_ScripInfoReply;
            this.api1.AlertReply -= Api1_AlertReply;

        }
    }
}
