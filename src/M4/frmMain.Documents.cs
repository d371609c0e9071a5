/*
 * Runs the main window's document area and session: status bar messages, the docked documents
 * (market watches, charts, alerts, screeners), workspace and layout files, styles, feed callbacks,
 * the clock and the idle lock. Market watches are kept by name in _ddfUserMktWtchDictionary, which
 * quote routing, styling, workspace loading and closing all walk, while m_ctlData holds the one in
 * use and follows document activation. PerformLoadAndUpdateLayout must add the "Default" entry
 * before LoadAllCustomMktWatch and the closing handler rely on it. Callbacks that can come from
 * other threads re-post themselves to the UI thread with BeginInvoke before touching controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.Forms;
using M4.Properties;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace M4
{
    public partial class frmMain : IMessageFilter
    {
        #region Status bar

        /// <summary>Shows a message in the first panel of the status bar.</summary>
        public void ShowStatus(string text)
        {
            ShowStatus(text, SystemColors.ControlText);
        }

        public void ShowStatus(string text, Color color)
        {
            if (InvokeRequired)
            {
                // Marshals the call to the UI thread and returns, so the status bar is only
                // changed on the thread that owns it.
                BeginInvoke(new MethodInvoker(() => ShowStatus(text, color)));
                return;
            }
            nStatusBarPanel1.ForeColor = color;
            nStatusBarPanel1.Text = text;
        }

        /// <summary>Shows the state of the broadcast feed: 1 connected (green), 0 disconnected (red).</summary>
        public void ShowBroadCastStatus(string text, int state)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ShowBroadCastStatus(text, state)));
                return;
            }
            nStatusBarPanel3.Text = text;
            // Any state other than 1 shows the red icon, not only 0.
            nStatusBarPanel3.Icon = state == 1 ? Resources.green1 : Resources.Red;
        }

        #endregion

        #region Documents

        private void M_DocMan_OnActiveDocumentChanged(object sender, DocumentEventArgs e)
        {
            // The active document is recorded even when it is null, but the name, chart and market
            // watch below keep their earlier values in that case.
            m_ActiveDocument = e.Document;
            if (e.Document == null || e.Document.Client == null)
                return;
            m_ActiveDocumentName = e.Document.Client.Name;
            // Becomes null for any document that is not a chart, which also turns the chart
            // controls off through EnableControls.
            m_ActiveChart = e.Document.Client as ctlChart;
            EnableControls(m_ActiveChart != null, true);
            var marketWatch = e.Document.Client as DDFDataManager;
            if (marketWatch != null)
            {
                // Activating a market watch makes it the one that LoadChartFile, LoadWorkspace and
                // the alert and bridge windows work with.
                m_ctlData = marketWatch;
                activeMarketWatch = e.Document.Text;
                UpdateSaveWorkspaceEnabledStatus();
            }
        }

        private void M_DocMan_OnDocumentActivated(object sender, DocumentEventArgs e)
        {
            if (e.Document != null && e.Document.Client != null)
                e.Document.Client.Focus();
        }

        /// <summary>A new market watch takes the current style.</summary>
        private void M_DocMan_OnDocumentInserted(object sender, DocumentEventArgs e)
        {
            var marketWatch = e.Document.Client as DDFDataManager;
            if (marketWatch != null)
                marketWatch.UpdateGridColorsAndIcons(m_Style, mnuMWGridLines.Checked);
        }

        /// <summary>
        /// The default market watch stays open. Another market watch drops its symbols, and the
        /// main window goes back to the default one when it was in use; a chart may refuse to
        /// close when its changes are not saved.
        /// </summary>
        private void M_DocMan_OnDocumentClosing(object sender, DocumentCancelEventArgs e)
        {
            var marketWatch = e.Document.Client as DDFDataManager;
            if (marketWatch != null)
            {
                // The default market watch can never close, which keeps the "Default" entry that
                // the fallback below reads.
                if (marketWatch.isdefaultmw)
                {
                    e.Cancel = true;
                    return;
                }
                // Walks a copy of the symbol list, so the loop stays valid if removing a symbol
                // changes m_symbols; the exchange is the part before the first underscore
                // ("EXCH_123" gives "EXCH").
                foreach (var exngToken in marketWatch.m_symbols.ToList())
                    marketWatch.ZenberixRemove(exngToken, exngToken.Split('_')[0]);
                // Keys are collected into a list first, because removing from a Dictionary while
                // enumerating it throws.
                foreach (var key in _ddfUserMktWtchDictionary.Where(p => p.Value == marketWatch).Select(p => p.Key).ToList())
                    _ddfUserMktWtchDictionary.Remove(key);
                if (m_ctlData == marketWatch)
                {
                    // Falls back to the default market watch so m_ctlData never points at a closed
                    // grid.
                    m_ctlData = _ddfUserMktWtchDictionary["Default"];
                    activeMarketWatch = "Default MW";
                    UpdateSaveWorkspaceEnabledStatus();
                }
                return;
            }
            var chart = e.Document.Client as ctlChart;
            if (chart != null)
            {
                // A chart whose unsaved changes the user does not release keeps the document open.
                if (!chart.QuerySaveChanges())
                {
                    e.Cancel = true;
                    return;
                }
                if (m_ActiveChart == chart)
                    m_ActiveChart = null;
                // The dispose is posted, so it runs after the docking framework has finished
                // closing the document rather than while it still handles it.
                BeginInvoke(new MethodInvoker(chart.Dispose));
            }
        }

        /// <summary>Adds a market watch document named "name MW".</summary>
        private DDFDataManager AddMarketWatch(string name)
        {
            var marketWatch = new DDFDataManager(this) { Dock = DockStyle.Fill };
            // Dictionary.Add throws on a name already present, so callers check ContainsKey first;
            // the document title is the name plus " MW", which mnumktwatch_Click searches for.
            _ddfUserMktWtchDictionary.Add(name, marketWatch);
            mktcount += 1;
            m_DockManager.DocumentManager.AddDocument(new NUIDocument(name + " MW", -1, marketWatch));
            return marketWatch;
        }

        private void mnumktwatch_Click(object sender, CommandEventArgs e)
        {
            // Cleared first so a name left from an earlier call is not reused when the dialog ends
            // without one.
            ClientAddedMktWatchName = null;
            using (var nameForm = new FrmNameYourMktWatch(this))
            {
                nameForm.ShowDialog(this);
            }
            if (string.IsNullOrEmpty(ClientAddedMktWatchName))
                return;
            // An existing name activates its open document instead of adding a second grid.
            if (_ddfUserMktWtchDictionary.ContainsKey(ClientAddedMktWatchName))
            {
                m_DocMan.ActiveDocument = m_DocMan.GetDocumentByText(ClientAddedMktWatchName + " MW");
                return;
            }
            AddMarketWatch(ClientAddedMktWatchName);
        }

        private void mnuGeneratedAlerts_Click(object sender, CommandEventArgs e)
        {
            _alertsLog = ctlAlertsLog.GetInstance(this, m_ctlData);
            // Only one Generated Alerts document is kept; an open one is brought forward.
            var existingDoc = m_DocMan.GetDocumentByText("Generated Alerts");
            if (existingDoc != null)
            {
                m_DocMan.ActiveDocument = existingDoc;
                return;
            }
            _alertsLog.Dock = DockStyle.Fill;
            m_DockManager.DocumentManager.AddDocument(new NUIDocument("Generated Alerts", -1, _alertsLog));
        }

        private void mnuScreeners_Click(object sender, CommandEventArgs e)
        {
            // An open Screeners document is activated instead of opening a second one.
            foreach (NUIDocument doc in m_DocMan.Documents)
            {
                if (doc.Client == ctlScreeners)
                {
                    m_DocMan.ActiveDocument = doc;
                    return;
                }
            }
            ctlScreeners.Dock = DockStyle.Fill;
            m_DockManager.DocumentManager.AddDocument(new NUIDocument("Screeners", -1, ctlScreeners));
        }

        #endregion

        #region Workspace and layout

        /// <summary>
        /// Loads a workspace into the active market watch: at start the default workspace, after
        /// a Load Workspace command the file the user picks.
        /// </summary>
        public void LoadWorkspace()
        {
            // LoadWorkspaceFile sets DefaultWorkspace, so the first call reads default.workspace
            // from the start-up folder and each later call asks the user for a file.
            var fileName = DefaultWorkspace
                ? OpenDialog("Workspaces|*.workspace", "")
                : Path.Combine(Application.StartupPath, "default.workspace");
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName) || m_ctlData == null)
                return;
            LoadWorkspaceFile(fileName, m_ctlData);
        }

        /// <summary>
        /// Reads a workspace file as SaveWorkspace writes it: the symbols, the column layouts of
        /// the market watch and of the other grids, and the saved charts (read by Loadworkspacechart).
        /// </summary>
        private void LoadWorkspaceFile(string fileName, DDFDataManager marketWatch)
        {
            // Remembered so Loadworkspacechart can reopen the charts listed in this file.
            _fileName = fileName;
            var symbols = new List<string>();
            var section = "";
            var headers = new[] { "Symbols", "ColumnList", "Charts", "OrderBookPendingColumnList", "OrderBookCompletedColumnList", "AdminPosColumnList", "TradeBookColumnList", "CashPositionColumnList", "StockHoldingColumnList" };
            // Lines are trimmed and blanks dropped; a line equal to a header switches section, and
            // lines before the first header or under "Charts" are ignored here.
            foreach (var line in File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                if (headers.Contains(line))
                {
                    section = line;
                    continue;
                }
                switch (section)
                {
                    case "Symbols":
                        symbols.Add(line);
                        break;
                    case "ColumnList":
                        // Each ';' entry is "visible,displayIndex,width" for the next column of
                        // Global.ColumnList found in the grid; "1,0,80;0,3,60" shows the first at
                        // position 0 and 80 wide and hides the second at position 3 and 60 wide.
                        var layouts = line.Split(';');
                        // Names missing from the grid are dropped, so entries pair only with
                        // columns that exist; surplus entries or columns are left as they are.
                        var columns = Global.ColumnList.Select(c => marketWatch.dgvPrices.Columns[c]).Where(c => c != null).ToList();
                        for (var i = 0; i < columns.Count && i < layouts.Length; i++)
                        {
                            var values = layouts[i].Split(',');
                            if (values.Length < 3)
                                continue;
                            columns[i].Visible = values[0] == "1";
                            // Clamped to the last position, since a DataGridView rejects a
                            // DisplayIndex at or past its column count.
                            columns[i].DisplayIndex = Math.Min(Convert.ToInt32(values[1]), marketWatch.dgvPrices.Columns.Count - 1);
                            columns[i].Width = Convert.ToInt32(values[2]);
                        }
                        break;
                    case "OrderBookPendingColumnList":
                        // The other grids' column lists are only stored here, as ';'-split arrays
                        // for those grids to read.
                        OrderBookPendingVisible = line.Split(';');
                        break;
                    case "OrderBookCompletedColumnList":
                        OrderBookCompletedVisible = line.Split(';');
                        break;
                    case "AdminPosColumnList":
                        AdminPosColumnVisible = line.Split(';');
                        break;
                    case "TradeBookColumnList":
                        TradeBookColumnVisible = line.Split(';');
                        break;
                    case "CashPositionColumnList":
                        CashPositionColumnVisible = line.Split(';');
                        break;
                    case "StockHoldingColumnList":
                        StockHoldingColumnVisible = line.Split(';');
                        break;
                }
            }
            // Symbols are loaded once, after the whole file is read, in the order they were
            // listed.
            DefaultWorkspace = true;
            marketWatch.LoadSymbols(symbols);
        }

        /// <summary>
        /// Loads the workspaces saved at the last exit: default.workspace into the default market
        /// watch and each "name-default.workspace" into a market watch of that name.
        /// </summary>
        public void LoadAllCustomMktWatch()
        {
            // A null list of saved workspaces loads nothing.
            foreach (var file in _defaultWorkSpaceNames ?? new string[0])
            {
                // Backslashes become slashes so the file name is cut out whichever separator the
                // path uses.
                var name = Path.GetFileName(file.Replace('\\', '/'));
                if (name == "default.workspace")
                {
                    // The default workspace is skipped when no "Default" market watch exists yet.
                    if (_ddfUserMktWtchDictionary.ContainsKey("Default"))
                        LoadWorkspaceFile(file, _ddfUserMktWtchDictionary["Default"]);
                    continue;
                }
                // The market watch name is the file name without "-default.workspace":
                // "Intraday-default.workspace" gives "Intraday".
                var key = name.Substring(0, name.Length - "-default.workspace".Length);
                // An open market watch of that name is reused; otherwise one is added, so a name
                // is never added twice.
                LoadWorkspaceFile(file, _ddfUserMktWtchDictionary.ContainsKey(key) ? _ddfUserMktWtchDictionary[key] : AddMarketWatch(key));
                _loadCustomMktWatchFromDirectory.Add(key);
            }
            // After every workspace is loaded, the default market watch is made active again.
            var defaultDoc = m_DocMan.GetDocumentByText("Default MW");
            if (defaultDoc != null)
                m_DocMan.ActiveDocument = defaultDoc;
        }

        /// <summary>Opens the book and position windows that were open when the layout was saved.</summary>
        public void DocforLayoutRestore()
        {
            // "Layout" is a path relative to the current directory, the same one SaveLayout and
            // Clearlayout use.
            if (!File.Exists("Layout"))
                return;
            var commands = new Dictionary<string, NCommand>
            {
                { "Order Book", mnuOrderbook }, { "Trade Book", mnuTradebook }, { "Positions", mnuRmsHoldings },
                { "Holdings", mnuT1Holdings }, { "Fund View", mnuAccounts }, { "Alert Manager", mnuAlertManager },
                { "Generated Alerts", mnuGeneratedAlerts }, { "News Reader", mnuNewsReader }
            };
            foreach (var title in File.ReadAllLines("Layout"))
            {
                // Each line is taken as a document title; known titles not already open are opened
                // through their menu command, and others are ignored.
                if (commands.ContainsKey(title) && m_DocMan.GetDocumentByText(title) == null)
                    commands[title].PerformClick();
            }
        }

        /// <summary>Opens the default market watch when a saved layout is restored.</summary>
        private void PerformLoadAndUpdateLayout()
        {
            m_ctlData = new M4.DDFDataManager(this) { Dock = DockStyle.Fill };
            m_ctlData.symPanel.Enabled = false;
            // Marks this grid as the one the closing handler keeps open.
            m_ctlData.isdefaultmw = true;
            mktcount += 1;
            // The "Default" key is the one the closing handler and LoadAllCustomMktWatch look up.
            _ddfUserMktWtchDictionary.Add("Default", m_ctlData);
            m_DocMan.AddDocument(new NUIDocument("Default MW", -1, m_ctlData));
            // Styles the new grid along with every other market watch in the dictionary.
            UpdateStyle(true);
        }

        /// <summary>Saves the open documents, in order, to the Layout file.</summary>
        private void SaveLayout()
        {
            // Guards against a nested save starting while one is under way.
            if (layoutsaving)
                return;
            layoutsaving = true;
            _dockingFrameworkState = new NDockingFrameworkState(m_DockManager);
            _dockingFrameworkState.Save("Layout");
            layoutsaving = false;
        }

        private void Clearlayout()
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete("Layout");
        }

        #endregion

        #region Styles

        /// <summary>
        /// Applies the style chosen in the Application Style menu (Settings.Default.Style) to the
        /// window and, with updateMarketWatches, to the market watch grids.
        /// </summary>
        public void UpdateStyle(bool updateMarketWatches)
        {
            // No saved style means the dark theme.
            m_Style = string.IsNullOrEmpty(Settings.Default.Style) ? "DarkTheme" : Settings.Default.Style;
            ImageList images = defaultImageList;
            ImageList chartImages = whitChartIcons;
            switch (m_Style)
            {
                case "Office2007Blue":
                    curColorScheme = ColorScheme.Blue;
                    images = blueImageList;
                    chartImages = blueChartIcons;
                    break;
                case "Office2007Silver":
                    curColorScheme = ColorScheme.Silver;
                    images = silverImageList;
                    chartImages = silverChartIcons;
                    break;
                // The Vista style keeps the white chart icons.
                case "WindowsVista":
                    curColorScheme = ColorScheme.Default;
                    images = velviviaThemeImageList;
                    break;
                case "DarkTheme":
                    curColorScheme = ColorScheme.Black;
                    images = velviviaThemeImageList;
                    chartImages = darkChartIcons;
                    break;
                // "WindowsDefault" and any unknown name use the light scheme with the default
                // images and white chart icons; an unknown name leaves every style menu item
                // unchecked.
                default:
                    curColorScheme = ColorScheme.Light;
                    break;
            }
            NevronPalette = new NPalette { Scheme = curColorScheme };
            Palette.Scheme = curColorScheme;
            m_CmdBarsManager.Palette.Scheme = curColorScheme;
            m_DockManager.Palette.Scheme = curColorScheme;
            nDockingToolbar3.ImageList = images;
            nDockingToolbar4.ImageList = images;
            nDockingToolbar2.ImageList = chartImages;
            nDockingToolbar5.ImageList = chartImages;
            mnuAppOffice2007.Checked = m_Style == "Office2007Blue";
            mnuAppOfficeSilver.Checked = m_Style == "Office2007Silver";
            mnuVista.Checked = m_Style == "WindowsVista";
            mnuCustomTheme.Checked = m_Style == "DarkTheme";
            mnuAppStandard.Checked = m_Style == "WindowsDefault";
            if (updateMarketWatches)
            {
                foreach (var marketWatch in _ddfUserMktWtchDictionary.Values)
                    marketWatch.UpdateGridColorsAndIcons(m_Style, mnuMWGridLines.Checked);
            }
        }

        #endregion

        #region Feed, broker and bridge

        /// <summary>Keeps the latest quote of each "EXCH_token" and shows it in the market watches that hold it.</summary>
        private void CallBackObj_MarketDataUpdate(DDFDataManager.PriceUpdate quote)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => CallBackObj_MarketDataUpdate(quote)));
                return;
            }
            // Quotes are keyed "EXCH_token", the same form the market watches keep in m_symbols.
            var exngToken = quote.Exchange + "_" + quote.Token;
            // Only the latest quote per key is kept; a newer one replaces it.
            m_priceUpdates[exngToken] = quote;
            // Only grids holding the symbol are updated, so a quote for a symbol in no watch is
            // stored but not shown.
            foreach (var marketWatch in _ddfUserMktWtchDictionary.Values.Where(m => m.m_symbols.Contains(exngToken)))
                marketWatch.UpdateGrid(quote, -1);
        }

        /// <summary>The broker's answer to an alert request: shows its message.</summary>
        private void Api1_AlertReply(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => Api1_AlertReply(message)));
                return;
            }
            // The reply is read as JSON with a "status" value and a "data" object holding
            // "message".
            var reply = Global.JsonDeserialize<dynamic>(message);
            ShowStatus("Alert status :" + Convert.ToString(reply["status"]) + " " + Convert.ToString(reply["data"]["message"]), Color.Black);
        }

        /// <summary>Starts the PiBridge server for a user with bridge access.</summary>
        private void StartPiBridge(PiBridgeAccessType bridgeSts)
        {
            if (bridgeSts == PiBridgeAccessType.NONE)
                return;
            var bridge = Bridge.GetInstance(this, m_ctlData);
            // Removing before adding keeps a single handler attached when the bridge is started
            // more than once.
            bridge.PiBridgeConnectionSts -= pibrdg_PiBridgeConnectionSts;
            bridge.PiBridgeConnectionSts += pibrdg_PiBridgeConnectionSts;
        }

        /// <summary>Stops the feed and broker callbacks when the session ends.</summary>
        public void ClearEvent()
        {
            DeregisterEvents();
            // Stopping the timer also stops the clock and the idle lock for the ended session.
            frmMainUpdateTimetimer.Stop();
            sessionInvalidFlag = true;
        }

        private void OpenBO()
        {
            PayIn();
        }

        private void OpenPayin(bool returnval)
        {
            // Nothing opens when no pay-in address is configured.
            if (!string.IsNullOrEmpty(Global.PayInUrl))
                OpenURL(Global.PayInUrl, "Pay In");
        }

        private void OpenPayout()
        {
            if (!string.IsNullOrEmpty(Global.PayOutUrl))
                OpenURL(Global.PayOutUrl, "Pay Out");
        }

        #endregion

        #region Time and inactivity

        /// <summary>
        /// Sets the current and previous trading days (weekends skipped) used when charts fetch
        /// data, and shows the time.
        /// </summary>
        private void ChartTime()
        {
            var day = Global.LatestCurrentTime.Date;
            // Weekends step back to Friday: Sunday gives Friday as the current day and Thursday as
            // the previous one, and Monday gives Friday as the previous day.
            while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                day = day.AddDays(-1);
            var previous = day.AddDays(-1);
            while (previous.DayOfWeek == DayOfWeek.Saturday || previous.DayOfWeek == DayOfWeek.Sunday)
                previous = previous.AddDays(-1);
            ChartCurrentMarketFetchDate = day;
            ChartPreviousMarketFetchDate = previous;
            _prevdumpdate = previous.ToShortDateString();
            ShowTime();
        }

        private void ShowTime()
        {
            _timeDisplayed = Global.LatestCurrentTime.ToString("HH:mm:ss");
            _dateDisplayed = Global.LatestCurrentTime.ToString("dd-MMM-yyyy");
            nStatusBarPanel4.Text = _dateDisplayed + " " + _timeDisplayed;
        }

        /// <summary>
        /// Each second: moves the clock on from the service time, starts a new trading day at
        /// midnight and locks the session after the idle time set in the settings.
        /// </summary>
        private void frmMainUpdateTimetimer_Tick(object sender, EventArgs e)
        {
            if (_currentTimeStopwatch != null)
                Global.LatestCurrentTime = _serverTimefetched.Add(_currentTimeStopwatch.Elapsed);
            // Dates are compared as short-date strings; the first tick of a new date recomputes
            // the trading days.
            if (Global.LatestCurrentTime.Date.ToShortDateString() != _lastdumpdate)
            {
                _lastdumpdate = Global.LatestCurrentTime.Date.ToShortDateString();
                ChartTime();
            }
            ShowTime();

            // A dialog already showing sets reLogin; timers keep firing during a modal dialog, so
            // this check stops a second lock screen from stacking on the first.
            if (reLogin != null || AppSettings.GeneralSettings.DeActivatePiLock || IdleMilliseconds() < Global.Timeout)
                return;
            LockSession();
        }

        /// <summary>
        /// Shows the lock screen (after the idle time, or from File > Lock): the session goes on
        /// once the password is typed again, and the main window closes otherwise.
        /// </summary>
        private void LockSession()
        {
            // The field holds the dialog while it is shown, which is what the timer tests for.
            using (reLogin = new frmUserInactiveReLogin(this))
            {
                if (reLogin.ShowDialog(this) != DialogResult.OK)
                {
                    // Any answer other than OK ends the session and closes the main window.
                    sessionInvalidFlag = true;
                    reLogin = null;
                    Close();
                    return;
                }
            }
            reLogin = null;
            // The counted idle time restarts from the unlock, so the next tick does not lock again
            // at once.
            _lastInputTick = Environment.TickCount;
        }

        /// <summary>
        /// Set once the input-counting fallback is in use; later calls skip the system call.
        /// </summary>
        private bool _inputFilterAdded;
        /// <summary>
        /// The fallback counts idle time from here until the first input arrives.
        /// </summary>
        private int _lastInputTick = Environment.TickCount;

        /// <summary>
        /// Milliseconds since the user's last input. Where the system call is missing (no
        /// User32), the input this program receives is counted instead.
        /// </summary>
        private long IdleMilliseconds()
        {
            if (!_inputFilterAdded)
            {
                try
                {
                    // A missing DLL or entry point switches to the fallback below once, and the
                    // message filter is added only that one time.
                    return GetIdleTime();
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    _inputFilterAdded = true;
                    Application.AddMessageFilter(this);
                }
            }
            // The int subtraction wraps in the default unchecked context and the uint cast keeps
            // the span right across the TickCount wrap: from 2147483000 to -2147483000 gives 1296
            // ms.
            return (uint)(Environment.TickCount - _lastInputTick);
        }

        /// <summary>Notes the time of each key press and mouse action.</summary>
        public bool PreFilterMessage(ref Message m)
        {
            // 0x100 to 0x109 are the Win32 keyboard messages and 0x200 to 0x20E the mouse
            // messages.
            if ((m.Msg >= 0x100 && m.Msg <= 0x109) || (m.Msg >= 0x200 && m.Msg <= 0x20E))
                _lastInputTick = Environment.TickCount;
            // Returning false lets every message go on to its control; the filter only watches.
            return false;
        }

        #endregion
    }
}
