/*
 * Handles the main window's menu and toolbar commands and its shutdown sequence. Order commands
 * get a contract in one of two ways: from the active chart document, or, for a market watch, from
 * the DDFDataManager whose key plus " MW" matches the active document's title. The contract is
 * then passed to the shared order form. The market-watch path also stores that manager in
 * m_ctlData, which later commands such as settings and the book views pass on. Book and holdings
 * views each appear as a single document found by title, so a repeated click activates the
 * existing tab. The close handler confirms exit, lets each chart veto, saves workspace and window
 * settings, stops the feed and then persists settings.
 */
using M4.Forms;
using M4.Properties;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace M4
{
    public partial class frmMain : NForm
    {
        #region Event Members

        /// <summary>
        /// Runs the close steps in a fixed order: confirmation, chart save prompts, workspace save,
        /// cleanup, then settings persistence. Every way of cancelling comes before
        /// DeregisterEvents, so a cancelled close leaves the form's event wiring in place.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The exit question is asked only when CountSession is zero and the session is still
            // valid; in every other case the close goes on without asking.
            if (CountSession == 0 && !sessionInvalidFlag)
            {
                // A new TopMost form is passed as owner so the question is shown above other
                // windows.
                if (MessageBox.Show(new Form { TopMost = true }, "Do you really want to exit?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // WindowState is always stored, but location and size only in Normal state, so closing
            // while maximized or minimized keeps the last restored bounds for the next start.
            Settings.Default.WindowState = WindowState;

            if (WindowState == FormWindowState.Normal)
            {
                Settings.Default.LastPos = Location;
                Settings.Default.LastSize = Size;
            }
            // Each open chart is asked QuerySaveChanges; the first one that returns false cancels
            // the whole close and the charts after it are not asked. Documents whose client is not
            // named ctlChart are skipped.
            foreach (NUIDocument m_sdoc in m_DocMan.Documents)
            {
                if (m_sdoc != null && m_sdoc.Client != null && m_sdoc.Client.Name != null)
                {
                    if (m_sdoc.Client.Name == "ctlChart")
                    {
                        if (!(m_sdoc.Client as ctlChart).QuerySaveChanges())
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            // Events are deregistered once no chart can cancel the close any more.
            DeregisterEvents();
            // Set only after every chart has agreed, so it is never raised for a close that gets
            // cancelled.
            exityesOrNo = true;

            // With an invalid session or with the MarketWatch font setting off, the workspace is
            // saved without asking; otherwise the user decides. DefaultWorkspace is raised for
            // SaveWorkspace and lowered again further down whichever way the choice went.
            if (sessionInvalidFlag || !AppSettings.FontSettings.MarketWatch)
            {
                DefaultWorkspace = true;
                SaveWorkspace();
            }
            else if (!sessionInvalidFlag)
            {
                var dr = MessageBox.Show("Save the market watch?", "Market watch", MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    DefaultWorkspace = true;
                    SaveWorkspace();
                }
            }

            try
            {
                // Every subfolder under Res\Drawings is deleted with its contents on each close,
                // while files lying directly in that folder stay. Any exception, such as a missing
                // folder or a locked file, ends the loop and is swallowed, so the remaining
                // folders are left as they are.
                string serverRootDirectory = Application.StartupPath + @"\Res\Drawings\";
                string[] serverDirectories = Directory.GetDirectories(serverRootDirectory);
                foreach (string dirPath in serverDirectories)
                    Directory.Delete(dirPath, true);
            }
            catch
            {
            }

            DefaultWorkspace = false;

            // Reports the user to the platform service as username and broker name joined by a
            // colon, with the value 0; any exception from the call is ignored so the close
            // continues.
            M4.jalvador.platform.Service objService = new M4.jalvador.platform.Service();

            try
            {
                objService.LoggedUsers(Settings.Default.Username + ":" + Global.BrokerName, 0);
            }
            catch (Exception)
            {
            }

            // The feed is stopped before the reference is cleared, so StopData still runs on the
            // live instance.
            if (m_ctlData != null)
            {
                m_ctlData.StopData();
            }

            if (m_ctlData != null)
            {
                m_ctlData = null;
            }

            // The periodic update timer is stopped after the feed has been released.
            frmMainUpdateTimetimer.Stop();

            // frmMarketIndices.Instance receives m_ctlData, which is null at this point; only the
            // window's location and size are read here, for the next start.
            frmMarketIndices orderMarketIndicesWindow = frmMarketIndices.Instance(this, m_ctlData);
            Settings.Default.LastLocationMarketIndices = orderMarketIndicesWindow.Location;
            Settings.Default.LastSizeMarketIndices = orderMarketIndicesWindow.Size;

            // Settings are written to disk last, so all values set above go out together; a close
            // cancelled earlier returns before this and saves none of them.
            Settings.Default.Save();

        }

        /// <summary>
        /// Turns all chart-dependent menu items and toolbar commands on or off together, for
        /// example when the active document starts or stops being a chart. While the splash screen
        /// is loading, and the call is not for a document change, Application.DoEvents pumps
        /// pending window messages so the UI keeps painting during startup.
        /// </summary>
        private void EnableControls(bool Enable, bool docChanged = false)
        {
            mnuNN.Enabled = Enable;
            mnuConsensusReport.Enabled = Enable;
            mnuChart.Enabled = Enable;
            mnuApplyExpertAdvisor.Enabled = Enable;
            mnuFileSaveChart.Enabled = Enable;

            cmdZoomIn.Enabled = Enable;
            cmdZoomOut.Enabled = Enable;
            cmdScrollLeft.Enabled = Enable;
            cmdTemplate.Enabled = Enable;
            cmdScrollRight.Enabled = Enable;
            cmdDelete.Enabled = Enable;

            mnuExcel.Enabled = Enable;
            mnuFileSaveImage.Enabled = Enable;
            mnuFilePrint.Enabled = Enable;
            mnuFileSaveTemplate.Enabled = Enable;
            mnuFileExport.Enabled = Enable;
            mnuColors.Enabled = Enable;
            mnuTools.Enabled = Enable;
            mnuZoomIn.Enabled = Enable;
            mnuZoomOut.Enabled = Enable;
            mnuApplyTemplate.Enabled = Enable;
            mnuScrollLeft.Enabled = Enable;
            mnuScrollRight.Enabled = Enable;
            mnuPatternRecognition.Enabled = Enable;

            cmdTrendLine.Enabled = Enable;
            cmdEllipse.Enabled = Enable;
            cmdSpeedLines.Enabled = Enable;
            cmdFibonacciArcs.Enabled = Enable;
            cmdGannFan.Enabled = Enable;
            cmdFibRetracements.Enabled = Enable;
            cmdFibFan.Enabled = Enable;
            cmdFibTimeZones.Enabled = Enable;
            cmdFibonacciArcs.Enabled = Enable;
            cmdTironeLevels.Enabled = Enable;
            cmdQuadLines.Enabled = Enable;
            cmdRaffRegression.Enabled = Enable;
            cmdErrorChannel.Enabled = Enable;
            cmdRectangle.Enabled = Enable;
            cmdFreeHandDrawing.Enabled = Enable;

            cmdDayFixed.Enabled = Enable;
            cmdMTFCFixed.Enabled = Enable;
            cmdSellSymbolFixed.Enabled = Enable;
            cmdSearchScripFixed.Enabled = Enable;
            cmdBuySymbolFixed.Enabled = Enable;
            cmdChartTypeFixed.Enabled = Enable;
            cmdStudyFixed.Enabled = Enable;
            cmdHorzLineFixed.Enabled = Enable;
            cmdVertLineFixed.Enabled = Enable;
            cmdExitSymbolFixed.Enabled = Enable;
            cmdTextFixed.Enabled = Enable;

            if (SplashscreenLoad && !docChanged)
                Application.DoEvents();
        }

        /// <summary>
        /// Opens the chart file dialog with the default filter and the Charts folder.
        /// </summary>
        private static string OpenDialog()
        {
            return (OpenDialog("", ""));
        }
        /// <summary>
        /// Chooses the setup by comparing Filter with two exact strings. The workspace filter
        /// starts in the Workspace folder and the chart template filter in Chart Template. Any
        /// other filter, including an empty one, starts in Charts, with Chart Files|*.icx as the
        /// fallback. An empty Directory selects the default folder. The returned name is the empty
        /// string when the user cancels, so callers must test for that.
        /// </summary>
        private static string OpenDialog(string Filter, string Directory)
        {
            if (Filter == "Workspaces|*.workspace")
            {
                // Only the workspace dialog is kept in the static field flOpenDialogWorkspace; the
                // other two dialogs are locals.
                flOpenDialogWorkspace = new OpenFileDialog
                {
                    Filter = string.IsNullOrEmpty(Filter) ? "Stock Chart Files|*.icx" : Filter,
                    InitialDirectory = Directory == "" ? Application.StartupPath + @"\Workspace" : Directory,
                    Title = "Open",
                    CheckFileExists = true,
                };

                // When the start folder does not exist, the Workspace folder under the startup
                // path is created first and the dialog is shown either way.
                if (System.IO.Directory.Exists(flOpenDialogWorkspace.InitialDirectory))
                    flOpenDialogWorkspace.ShowDialog();
                else
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + @"\Workspace");
                    flOpenDialogWorkspace.ShowDialog();
                }
                return flOpenDialogWorkspace.FileName;
            }
            else if (Filter == "Chart Template|*.sct")
            {
                OpenFileDialog aFileDialog = new OpenFileDialog
                {
                    Filter = string.IsNullOrEmpty(Filter) ? "Stock Chart Files|*.icx" : Filter,
                    InitialDirectory = Directory == "" ? Application.StartupPath + @"\Chart Template" : Directory,
                    Title = "Open",
                    CheckFileExists = true,
                };

                if (System.IO.Directory.Exists(aFileDialog.InitialDirectory))
                    aFileDialog.ShowDialog();
                else
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + @"\Chart Template");
                    aFileDialog.ShowDialog();
                }
                return aFileDialog.FileName;
            }
            else
            {
                OpenFileDialog aFileDialog = new OpenFileDialog
                {
                    Filter = string.IsNullOrEmpty(Filter) ? "Chart Files|*.icx" : Filter,
                    InitialDirectory = Directory == "" ? System.IO.Path.Combine(Application.StartupPath, "Charts") : Directory,
                    Title = "Open",
                    CheckFileExists = true,
                };

                // Example: Directory "" and no Charts folder yet; the folder is created under the
                // startup path, and the dialog then opens in it.
                if (System.IO.Directory.Exists(aFileDialog.InitialDirectory))
                    aFileDialog.ShowDialog();
                else
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.StartupPath, "Charts"));
                    aFileDialog.ShowDialog();
                }
                return aFileDialog.FileName;

            }
        }

        /// <summary>
        /// Shows a save dialog. The workspace filter starts in Workspace; any other filter starts
        /// in Chart Template, and an empty one falls back to Stock Chart Files|*.icx.
        /// CheckFileExists is off so a new name can be typed. Both paths store the chosen name in
        /// the static templateFileName before returning it, and on cancel both hold the empty
        /// string.
        /// </summary>
        private static string SaveDialog(string Filter, string Directory)
        {

            if (Filter == "Workspaces|*.workspace")
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = string.IsNullOrEmpty(Filter) ? "Chart Files|*.icx" : Filter,
                    Title = "Save",
                    CheckFileExists = false,
                    InitialDirectory = Directory == "" ? Application.StartupPath + @"\Workspace" : Directory,
                };

                if (System.IO.Directory.Exists(saveFileDialog.InitialDirectory))
                    saveFileDialog.ShowDialog();
                else
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + @"\Workspace");
                    saveFileDialog.ShowDialog();
                }

                M4.frmMain.templateFileName = saveFileDialog.FileName;
                return saveFileDialog.FileName;
            }
            else
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = string.IsNullOrEmpty(Filter) ? "Stock Chart Files|*.icx" : Filter,
                    Title = "Save",
                    CheckFileExists = false,
                    InitialDirectory = Directory == "" ? Application.StartupPath + @"\Chart Template" : Directory,
                };
                if (System.IO.Directory.Exists(saveFileDialog.InitialDirectory))
                    saveFileDialog.ShowDialog();
                else
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + @"\Chart Template");
                    saveFileDialog.ShowDialog();
                }

                M4.frmMain.templateFileName = saveFileDialog.FileName;
                return saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Fills the quantity box of the shared order form from a suggested qty, the contract's lot
        /// size and a multiplier from the order settings. The multiplier is OrderQtyCm when the
        /// exchange name contains NSE and OrderQtyFnO otherwise. A null contract does nothing. A
        /// lot size of zero makes the modulo throw DivideByZeroException.
        /// </summary>
        internal void OrderQty(DataFeed.Contract c, int qty = 1)
        {
            if (c == null)
                return;

            frmOrder m_Order = frmOrder.GetInstance(m_ctlData, this);
            if (!c.Exchange.Contains("NSE"))
            {
                // A qty that is a whole number of lots is multiplied by the setting, or kept as it
                // is when the setting's text is empty. Example: qty 50, LLotSize 25, OrderQtyFnO 2
                // gives 50 % 25 = 0, so the box shows 100.
                if (qty % c.LLotSize == 0)
                {
                    qty = Convert.ToInt32(string.IsNullOrEmpty(AppSettings.OrderSettings.OrderQtyFnO.ToString()) ? qty.ToString(CultureInfo.InvariantCulture) : ((qty * AppSettings.OrderSettings.OrderQtyFnO).ToString(CultureInfo.InvariantCulture)));
                    m_Order.txtQty.Text = Convert.ToString(qty);
                }
                else
                {
                    // Otherwise one lot replaces qty before multiplying, and for exchanges
                    // containing MCX the setting alone becomes the quantity. Example: qty 30,
                    // LLotSize 25, OrderQtyFnO 2 gives 50 outside MCX and 2 on MCX.
                    if (!c.Exchange.Contains("MCX"))
                    {
                        qty = Convert.ToInt32(string.IsNullOrEmpty(AppSettings.OrderSettings.OrderQtyFnO.ToString()) ? c.LLotSize.ToString(CultureInfo.InvariantCulture) : ((c.LLotSize * AppSettings.OrderSettings.OrderQtyFnO).ToString(CultureInfo.InvariantCulture)));
                    }
                    else
                    {
                        qty = Convert.ToInt32((AppSettings.OrderSettings.OrderQtyFnO).ToString(CultureInfo.InvariantCulture));
                    }

                    m_Order.txtQty.Text = Convert.ToString(qty);
                }
            }
            else
            {
                // The NSE branch follows the same rule with OrderQtyCm and has no MCX case.
                // Example: qty 7, LLotSize 1, OrderQtyCm 10 gives 7 % 1 = 0 and a quantity of 70.
                if (qty % c.LLotSize == 0)
                {
                    qty = Convert.ToInt32(string.IsNullOrEmpty(AppSettings.OrderSettings.OrderQtyCm.ToString()) ? qty.ToString(CultureInfo.InvariantCulture) : ((qty * AppSettings.OrderSettings.OrderQtyCm).ToString(CultureInfo.InvariantCulture)));
                    m_Order.txtQty.Text = Convert.ToString(qty);
                }
                else
                {
                    qty = Convert.ToInt32(string.IsNullOrEmpty(AppSettings.OrderSettings.OrderQtyCm.ToString()) ? c.LLotSize.ToString(CultureInfo.InvariantCulture) : ((c.LLotSize * AppSettings.OrderSettings.OrderQtyCm).ToString(CultureInfo.InvariantCulture)));
                    m_Order.txtQty.Text = Convert.ToString(qty);
                }
            }
        }

        /// <summary>
        /// Opens a BUY order with quantity 1 and product CNC for whatever the active document
        /// shows. A chart supplies its own contract and data manager; any other document is treated
        /// as a market watch, whose selected grid row supplies the contract.
        /// </summary>
        private void mnuBuyorder_Click(object sender, CommandEventArgs e)
        {
            NUIDocument doc = m_DockManager.DocumentManager.ActiveDocument;

            if (doc.Client.Name == "ctlChart")
            {
                ctlChart x = (doc.Client as ctlChart);
                frmOrder MarketWatchOrder = frmOrder.GetInstance(x.m_ctlData, this);
                // For a popped-out chart the order form is made TopMost so it can stay in front of
                // that separate window.
                if (x.PoppedOut)
                {
                    MarketWatchOrder.TopMost = true;
                }

                // A chart with no symbol, a chart with no contract, or a SPREAD contract opens
                // nothing.
                if (!String.IsNullOrEmpty(x.StockChartX1.Symbol))
                {
                    var c = x._contract;
                    if (c == null)
                        return;

                    if (c.MarketType != "SPREAD")
                    {
                        MarketWatchOrder.FrmNewOrder(c, "BUY", 1, "CNC", false);
                        MarketWatchOrder.Activate();
                    }
                }
            }
            else
            {
                DDFDataManager marketWatchData = null;

                // The market watch is found by title: a dictionary key, trimmed and followed by "
                // MW", must equal the active document text. For example, key "Banks " matches a
                // tab titled "Banks MW". The first match is used.
                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
                {
                    if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                    {
                        marketWatchData = item.Value;
                        break;
                    }
                }

                if (marketWatchData == null)
                    return;
                // The found manager replaces the shared m_ctlData, so later commands that read
                // m_ctlData work on this market watch.
                m_ctlData = marketWatchData;

                string selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
                string selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();

                if (!string.IsNullOrEmpty(selectedExchange))
                {
                    selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
                }

                frmOrder frmOrder = frmOrder.GetInstance(m_ctlData, this);

                // Any exception from the contract lookup or from filling the order form is
                // swallowed, and no order form is shown for it.
                try
                {
                    frmOrder.FrmNewOrder(m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol), "BUY", 1, "CNC", false);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same flow as the buy command but passes SELL: the same chart path, market watch lookup
        /// and swallowed exceptions.
        /// </summary>
        private void mnuSellOrder_Click(object sender, CommandEventArgs e)
        {
            NUIDocument doc = m_DockManager.DocumentManager.ActiveDocument;

            if (doc.Client.Name == "ctlChart")
            {
                ctlChart x = (doc.Client as ctlChart);
                frmOrder MarketWatchOrder = frmOrder.GetInstance(x.m_ctlData, this);
                if (x.PoppedOut)
                {
                    MarketWatchOrder.TopMost = true;
                }
                if (!String.IsNullOrEmpty(x.StockChartX1.Symbol))
                {
                    var c = x._contract;
                    if (c == null)
                        return;

                    if (c.MarketType != "SPREAD")
                    {
                        MarketWatchOrder.FrmNewOrder(c, "SELL", 1, "CNC", false);
                        MarketWatchOrder.Activate();
                    }
                }
            }
            else
            {
                DDFDataManager marketWatchData = null;

                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
                {
                    if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                    {
                        marketWatchData = item.Value;
                        break;
                    }
                }

                if (marketWatchData == null)
                    return;
                m_ctlData = marketWatchData;

                string selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
                string selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();

                if (!string.IsNullOrEmpty(selectedExchange))
                {
                    selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
                }

                frmOrder frmOrder = frmOrder.GetInstance(m_ctlData, this);

                try
                {
                    frmOrder.FrmNewOrder(m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol), "SELL", 1, "CNC", false);
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Opens a BUY cover order through the data manager's CreateOrderWindow. That call may
        /// return null, and then nothing is shown.
        /// </summary>
        private void mnuCoverOrderBuy_Click(object sender, CommandEventArgs e)
        {
            NUIDocument doc = m_DockManager.DocumentManager.ActiveDocument;

            if (doc.Client.Name == "ctlChart")
            {
                ctlChart x = (doc.Client as ctlChart);
                if (!String.IsNullOrEmpty(x.StockChartX1.Symbol))
                {
                    var c = x._contract;
                    if (c == null)
                        return;

                    if (c.MarketType == "SPREAD")
                        return;

                    // On a chart, spreads are refused, and so are contracts whose series is INDEX
                    // or FUTIRT or contains UND.
                    if (c.StrSeries == "INDEX" || c.StrSeries == "FUTIRT" || c.StrSeries.Contains("UND"))
                        return;

                    frmOrder orderWindow = x.m_ctlData.CreateOrderWindow(c, "BUY");
                    if (orderWindow == null)
                        return;
                    if (x.PoppedOut)
                    {
                        orderWindow.TopMost = true;
                    }

                    orderWindow.FrmCoverOrder(c, "BUY", 1);
                    orderWindow.Activate();
                }
            }
            else
            {
                DDFDataManager marketWatchData = null;

                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
                {
                    if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                    {
                        marketWatchData = item.Value;
                        break;
                    }
                }

                if (marketWatchData == null)
                    return;
                m_ctlData = marketWatchData;

                // The market watch path stops on an empty exchange. The looked-up contract is used
                // only for the FUTIRT and UND series check; the order form itself is filled from
                // frmOrder.ContractObj.
                string selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
                if (selectedExchange == "")
                    return;
                string selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
                var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol);

                if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
                    return;

                frmOrder orderWindow = m_ctlData.CreateOrderWindow("BUY");
                if (orderWindow == null)
                    return;

                orderWindow.FrmCoverOrder(frmOrder.ContractObj, "BUY", 1);
                orderWindow.Activate();
            }
        }

        /// <summary>
        /// Same flow as the buy cover order with SELL; here the exchange test also treats null as
        /// empty.
        /// </summary>
        private void mnuCoverOrderSell_Click(object sender, CommandEventArgs e)
        {
            NUIDocument doc = m_DockManager.DocumentManager.ActiveDocument;

            if (doc.Client.Name == "ctlChart")
            {
                ctlChart x = (doc.Client as ctlChart);
                if (!String.IsNullOrEmpty(x.StockChartX1.Symbol))
                {
                    var c = x._contract;
                    if (c == null)
                        return;

                    if (c.MarketType == "SPREAD")
                        return;

                    if (c.StrSeries == "INDEX" || c.StrSeries == "FUTIRT" || c.StrSeries.Contains("UND"))
                        return;

                    frmOrder orderWindow = x.m_ctlData.CreateOrderWindow(c, "SELL");
                    if (orderWindow == null)
                        return;
                    if (x.PoppedOut)
                    {
                        orderWindow.TopMost = true;
                    }

                    orderWindow.FrmCoverOrder(c, "SELL", 1);
                    orderWindow.Activate();
                }
            }
            else
            {
                DDFDataManager marketWatchData = null;

                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
                {
                    if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                    {
                        marketWatchData = item.Value;
                        break;
                    }
                }

                if (marketWatchData == null)
                    return;
                m_ctlData = marketWatchData;

                var selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
                if (string.IsNullOrEmpty(selectedExchange))
                    return;
                var selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
                var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol);

                if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
                    return;

                frmOrder orderWindow = m_ctlData.CreateOrderWindow("SELL");
                if (orderWindow == null)
                    return;

                orderWindow.FrmCoverOrder(frmOrder.ContractObj, "SELL", 1);
                orderWindow.Activate();
            }
        }

        /// <summary>
        /// Opens a BUY after-market order from the selected market watch row only; charts are not
        /// considered. An empty exchange or trading symbol stops it, and so does a FUTIRT or UND
        /// series.
        /// </summary>
        private void mnuAfterMarketOrderBuy_Click(object sender, CommandEventArgs e)
        {
            DDFDataManager marketWatchData = null;
            // This loop does not break on a match, so when several keys match the title the last
            // one is used.
            foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
            {
                if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                {
                    marketWatchData = item.Value;
                }
            }

            if (marketWatchData == null)
                return;
            m_ctlData = marketWatchData;

            var selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
            if (string.IsNullOrEmpty(selectedExchange))
                return;
            var selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            if (string.IsNullOrEmpty(selectedTrdSymbol))
                return;
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol);

            if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
                return;

            frmOrder orderWindow = m_ctlData.CreateOrderWindow("BUY");
            if (orderWindow == null)
                return;

            // The order form is filled from frmOrder.ContractObj, not from the contract looked up
            // above.
            orderWindow.FrmAfterMarketOrder(frmOrder.ContractObj, "BUY", 1);
            orderWindow.Activate();
        }

        /// <summary>
        /// SELL counterpart of the after-market buy; unlike it, this one stops at the first
        /// matching market watch.
        /// </summary>
        private void mnuAfterMarketOrderSell_Click(object sender, CommandEventArgs e)
        {
            DDFDataManager marketWatchData = null;

            foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
            {
                if (item.Key.Trim() + " MW" == m_ActiveDocument.Text)
                {
                    marketWatchData = item.Value;
                    break;
                }
            }

            if (marketWatchData == null)
                return;
            m_ctlData = marketWatchData;

            var selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
            if (string.IsNullOrEmpty(selectedExchange))
                return;
            var selectedTrdSymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            if (string.IsNullOrEmpty(selectedTrdSymbol))
                return;
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedTrdSymbol);

            if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
                return;


            frmOrder orderWindow = m_ctlData.CreateOrderWindow("SELL");
            if (orderWindow == null)
                return;
            // The exchange is read from the grid again after the window is created; if it is empty
            // now, the window is neither filled nor activated.
            if (m_ctlData.GetSelectedExchangeFromGrid() == "")
                return;

            orderWindow.FrmAfterMarketOrder(frmOrder.ContractObj, "SELL", 1);
            orderWindow.Activate();
        }

        /// <summary>
        /// Shows the settings dialog modally, with the current data manager, active chart and
        /// colour set. The using block disposes the dialog after it closes, and the main window is
        /// then brought back to the front.
        /// </summary>
        private void mnuUserSettings_Click(object sender, CommandEventArgs e)
        {
            using (frmSettings w = frmSettings.GetInstance(this, m_ctlData, m_ActiveChart, m_Color))
            {
                if (w != null)
                    w.ShowDialog();
                this.BringToFront();
            }
        }
        /// <summary>
        /// Shows the positions view as a single document titled Positions, first applying
        /// PositionSymbolForFilter when one is set. The menu item is disabled while this runs and
        /// enabled again on both exit paths.
        /// </summary>
        private void mnuRmsHoldings_Click(object sender, CommandEventArgs e)
        {
            mnuRmsHoldings.Enabled = false;
            ctlHoldings = M4.User_Controls.ctlHoldings.GetInstance(this, m_ctlData);
            if (ctlHoldings != null && PositionSymbolForFilter != null)
            {
                ctlHoldings.ShowDataWithFiltersFromAnyModule(PositionSymbolForFilter);
            }
            ctlHoldings.Dock = DockStyle.Fill;

            bool isDocAvailable = false;
            NUIDocument existingDoc = null;
            // Documents are matched by title, so when a Positions tab already exists it is
            // activated instead of the same control being added again.
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Positions"))
            {
                existingDoc = doc;
                isDocAvailable = true;
                break;
            }

            if (isDocAvailable)
            {
                m_DocMan.ActiveDocument = existingDoc;
                mnuRmsHoldings.Enabled = true;
                return;
            }

            var doc1 = new NUIDocument("Positions", -1, ctlHoldings);
            m_DockManager.DocumentManager.AddDocument(doc1);
            // a view made before it had a parent (for the PiBridge) lays its grid's scrollbars out only now
            ctlHoldings.AdminPositionDataGridView.PerformLayout();
            mnuRmsHoldings.Enabled = true;
        }

        /// <summary>
        /// Same single-document pattern for the demat holdings view, titled Holdings, passing false
        /// to GetInstance; no symbol filter is applied.
        /// </summary>
        private void mnuT1Holdings_Click(object sender, CommandEventArgs e)
        {
            mnuT1Holdings.Enabled = false;
            t1Holdings = ctlDematHoldings.GetInstance(this, m_ctlData, false);
            t1Holdings.Dock = DockStyle.Fill;

            bool isDocAvailable = false;
            NUIDocument existingDoc = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Holdings"))
            {
                existingDoc = doc;
                isDocAvailable = true;
                break;
            }

            if (isDocAvailable)
            {
                m_DocMan.ActiveDocument = existingDoc;
                mnuT1Holdings.Enabled = true;
                return;
            }

            var doc1 = new NUIDocument("Holdings", -1, t1Holdings);
            m_DockManager.DocumentManager.AddDocument(doc1);
            mnuT1Holdings.Enabled = true;
        }


        /// <summary>
        /// Same pattern for Order Book, applying OrderSymbolForFilter when set. Its menu item is
        /// not disabled at the start, but it is re-enabled when the tab already exists.
        /// </summary>
        internal void mnuOrderbook_Click(object sender, CommandEventArgs e)
        {
            _orderBook = OrderBook.GetInstance(this, m_ctlData);
            if (_orderBook != null && OrderSymbolForFilter != null)
            {
                _orderBook.ShowDataWithFiltersFromAnyModule(OrderSymbolForFilter);
            }
            _orderBook.Dock = DockStyle.Fill;

            bool isDocAvailable = false;
            NUIDocument existingDoc = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Order Book"))
            {
                existingDoc = doc;
                isDocAvailable = true;
                break;
            }

            if (isDocAvailable)
            {
                m_DocMan.ActiveDocument = existingDoc;
                mnuOrderbook.Enabled = true;
                return;
            }

            var doc1 = new NUIDocument("Order Book", -1, _orderBook);
            m_DockManager.DocumentManager.AddDocument(doc1);
        }

        /// <summary>
        /// Trade Book version of the same pattern, applying TradingSymbolForFilter when set.
        /// </summary>
        internal void mnuTradebook_Click(object sender, CommandEventArgs e)
        {
            mnuTradebook.Enabled = false;
            m_ctlTradeBook = TradeBook.GetInstance(this, m_ctlData);
            if (m_ctlTradeBook != null && TradingSymbolForFilter != null)
            {
                m_ctlTradeBook.ShowDataWithFiltersFromAnyModule(TradingSymbolForFilter);
            }
            m_ctlTradeBook.Dock = DockStyle.Fill;

            bool isDocAvailable = false;
            NUIDocument existingDoc = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Trade Book"))
            {
                existingDoc = doc;
                isDocAvailable = true;
                break;
            }

            if (isDocAvailable)
            {
                m_DocMan.ActiveDocument = existingDoc;
                mnuTradebook.Enabled = true;
                return;
            }

            var doc1 = new NUIDocument("Trade Book", -1, m_ctlTradeBook);
            m_DockManager.DocumentManager.AddDocument(doc1);
            mnuTradebook.Enabled = true;
        }

        /// <summary>
        /// Fund View version of the same pattern, using the cash position control and no filter.
        /// </summary>
        private void mnuAccounts_Click(object sender, CommandEventArgs e)
        {
            mnuAccounts.Enabled = false;
            ctlAccounts = CashPosition.GetInstance(this, m_ctlData);
            ctlAccounts.Dock = DockStyle.Fill;
            bool isDocAvailable = false;
            NUIDocument existingDoc = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Fund View"))
            {
                existingDoc = doc;
                isDocAvailable = true;
                break;
            }

            if (isDocAvailable)
            {
                m_DocMan.ActiveDocument = existingDoc;
                mnuAccounts.Enabled = true;
                return;
            }

            var doc1 = new NUIDocument("Fund View", -1, ctlAccounts);
            m_DockManager.DocumentManager.AddDocument(doc1);
            mnuAccounts.Enabled = true;
        }

        /// <summary>
        /// Close raises FormClosing, so leaving through the menu goes through the same
        /// confirmation, chart prompts and saving as closing the window.
        /// </summary>
        private void mnuFileExit_Click(object sender, CommandEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Does nothing when no chart is active; otherwise prints the active chart through its
        /// StockChartX1 control.
        /// </summary>
        private void mnuFilePrint_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null)
                return;

            m_ActiveChart.StockChartX1.PrintChart();
        }

        /// <summary>
        /// Does nothing when no chart is active; otherwise saves the active chart as an image
        /// through the chart itself.
        /// </summary>
        private void mnuFileSaveImage_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null)
                return;
            m_ActiveChart.SaveChartImage();
        }

        private void mnuFileLoadChart_Click(object sender, CommandEventArgs e)
        {
            LoadChartFileFromDisk();
        }
        #endregion
    }
}
