/*
 * Keeps the main form's workspace and several menu actions. Market-watch symbols and grid column
 * layouts are written as CRLF-separated sections ("Symbols", "ColumnList", module column lists,
 * "Charts") into .workspace files, and open charts can be saved to a Charts folder. The rest
 * handles spoken alerts played from wav files on a background worker, a daily server-side alert
 * clear, expert advisor menus, popping documents into separate windows, the exchange and
 * market-status combos, and opening external links. UpdateSaveWorkspaceEnabledStatus and
 * SaveWorkspace both reassign the shared m_ctlData, which the popout and genetic-algorithm
 * handlers later read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using M4.User_Controls;
using M4.Forms;
using Newtonsoft.Json;
using System.ComponentModel;
using Nevron.UI.WinForm.Docking;
using Nevron.UI.WinForm.Controls;
using Timer = System.Threading.Timer;

namespace M4
{
    public partial class frmMain : NForm
    {
        /// <summary>
        /// update save wokrspace and save icon
        /// </summary>
        public void UpdateSaveWorkspaceEnabledStatus()
        {
            // WindowSwitchFlag decides which title is matched: the stored m_ActiveDocumentName or
            // the current active document's text. Market watch documents are titled with the
            // trimmed dictionary key plus " MW", so key "Intraday" matches "Intraday MW"; only the
            // first match is taken.
            if (WindowSwitchFlag)
            {
                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary.Where(item => item.Key.Trim() + " MW" == m_ActiveDocumentName))
                {
                    m_ctlData = item.Value;
                    break;
                }
            }
            else
            {
                foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary.Where(item => item.Key.Trim() + " MW" == m_ActiveDocument.Text))
                {
                    m_ctlData = item.Value;
                    break;
                }
            }
            // When nothing matches, m_ctlData keeps whatever it held before, and the method
            // returns only if that value is null.
            if (m_ctlData == null) { return; }
            // Saving the workspace and opening a new chart are enabled only when the selected
            // market watch holds at least one symbol.
            var isEnable = m_ctlData.m_symbols.Count > 0;
            mnuFileSaveWorkspace.Enabled = isEnable;
            m_ctlData.cmdSave.Enabled = isEnable;
            cmdSaveWorkspace.Enabled = isEnable;
            cmdNewChart.Enabled = isEnable;
        }

        /// <summary>
        /// save current workspace and save default workspace
        /// </summary>
        public void SaveWorkspace()
        {
            // Collects the default-workspace file names written in this pass so older default
            // files that were not rewritten can be deleted afterwards.
            var newDefaultworkspacelist = new List<string>();
            foreach (KeyValuePair<string, DDFDataManager> item in _ddfUserMktWtchDictionary)
            {
                // m_ctlData is reassigned to each market watch in turn, so after the loop it
                // refers to the last entry enumerated.
                m_ctlData = item.Value;
                // A null entry ends the whole method, so later market watches, old-file deletion
                // and layout saving are skipped too.
                if (m_ctlData == null) { return; }
                string output = "Symbols\r\n";   // marketwatch symbols
                List<string> symbols = new List<string>();
                string symbol = "";
                for (int i = 0; i < m_ctlData.dgvPrices.RowCount; i++)
                {
                    // Tokens containing "space" are stored as the token alone; every other row is
                    // stored as Exchange_Token, so exchange "NSE" with token "2885" becomes
                    // "NSE_2885". The cell values are dereferenced directly, so each row needs
                    // non-null Token and Exchange values.
                    if (m_ctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString().Contains("space"))
                        symbol = m_ctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                    else
                        symbol = m_ctlData.dgvPrices.Rows[i].Cells["Exchange"].Value.ToString() + "_" + m_ctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                    // Both branches add the symbol, so in effect every non-empty symbol is kept in
                    // grid row order.
                    if (symbol != null && symbol.Contains("space"))
                    {
                        symbols.Add(symbol.ToString());
                    }
                    else if (!String.IsNullOrEmpty(symbol))
                    {
                        symbols.Add(symbol);
                    }
                }
                // Symbols follow the "Symbols" header one per line, each ended with CRLF.
                for (int i = 0; i < symbols.Count; i++)
                    output = output + symbols[i] + "\r\n";

                // columns in marketwatch
                output = output + "ColumnList" + "\r\n";

                // Each column of Global.ColumnList found in the grid writes
                // "visible,displayIndex,width;"; a visible column at display index 2 and width 80
                // writes "1,2,80;". Names not present in the grid write nothing.
                foreach (var columnName in Global.ColumnList)
                {
                    var dataGridViewColumn = m_ctlData.dgvPrices.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        output += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        output += dataGridViewColumn.DisplayIndex + ",";
                        output += dataGridViewColumn.Width + ";";
                    }
                }
                // Only the Default market watch carries the column layouts of the other modules,
                // appended directly after its ColumnList entries.
                if (item.Key == "Default")
                    SaveOtherModulesDataGridViewColumnPositionSize(ref output);
                // Ends the column line, or the last module section for the Default entry.
                output = output + "\r\n";


                // charts open
                if (item.Key == "Default")
                    output = output + "Charts" + "\r\n";
                // Chart file paths are appended after the "Charts" header only for the Default
                // entry and only when SaveCharts is set.
                if (AppSettings.FontSettings.SaveCharts && item.Key.Trim() == "Default")
                {
                    output = Savechartworkspace(output);
                }

                // fn stays null unless DefaultWorkspace is set, in which case the text is built
                // but not written. Default goes to default.workspace; any other key is written
                // only when Layout is on, as "<key>-default.workspace", for example
                // "Intraday-default.workspace".
                string fn = null;
                if (DefaultWorkspace)
                {
                    if (item.Key == "Default")
                    {
                        fn = Application.StartupPath + "//" + "default.workspace";
                        newDefaultworkspacelist.Add("default.workspace");
                    }
                    else if (AppSettings.FontSettings.Layout)
                    {
                        fn = Application.StartupPath + "//" + item.Key + "-" + "default.workspace";
                        newDefaultworkspacelist.Add(item.Key + "-" + "default.workspace");
                    }
                }

                if (fn != null)
                {
                    // The writer replaces any existing file of that name.
                    StreamWriter sw = new StreamWriter(fn);
                    sw.Write(output);
                    sw.Close();
                }
            }
            // With Layout on, old default files not rewritten in this pass are removed and the
            // layout is then saved.
            if (AppSettings.FontSettings.Layout)
            {
                // A null name list also skips SaveLayout, not just the deletion.
                if (_defaultWorkSpaceNames == null) return;
                // Only file names are compared: each old default workspace path is split on
                // either path separator and its last part is kept only if this save did not write
                // it again.
                // For example, "C:\\App\\Intraday-default.workspace" is deleted when no "Intraday"
                // market watch exists now.
                var oldfilesPath = _defaultWorkSpaceNames.Select(file => new { file, oldfilepath = file.Split('\\', '/') }).Where(a => !newDefaultworkspacelist.Contains(a.oldfilepath[a.oldfilepath.Length - 1])).Select(a => a.file);
                foreach (var file in oldfilesPath)
                {
                    File.Delete(file);
                }
                SaveLayout();
            }
            else
            {
                // Without Layout only the main file survives: every old default path whose last
                // part is not exactly "default.workspace" is deleted, so
                // "...\\Intraday-default.workspace" goes while "...\\default.workspace" stays.
                if (_defaultWorkSpaceNames == null) return;
                var oldfilesPath = _defaultWorkSpaceNames.Select(file => new { file, oldfilepath = file.Split('\\', '/') }).Select(e => new { a = e, oldfilename = e.oldfilepath[e.oldfilepath.Length - 1] }).Where(a => a.oldfilename != "default.workspace").Select(a => a.a.file);
                foreach (var file in oldfilesPath)
                {
                    File.Delete(file);
                }
                // "Layout" is a relative path, so it is looked up in the current working directory
                // rather than the startup folder.
                if (File.Exists("Layout"))
                    Clearlayout();
            }
        }

        /// <summary>
        /// save current open charts to be reopened in next session
        /// </summary>
        /// <param name="output"> output temp string  </param>
        private string Savechartworkspace(string output)
        {
            // The Charts folder sits under the startup path; CreateDirectory does nothing when it
            // already exists.
            string filepath = Application.StartupPath + "\\" + "Charts" + "\\";
            Directory.CreateDirectory(filepath);
            // Only documents whose client control is named "ctlChart" are saved.
            for (int i=0;i<m_DocMan.Documents.Length;i++)
            {
                if (m_DocMan.Documents[i].Client.Name == "ctlChart")
                {
                    ctlChart tempChart = (ctlChart) m_DocMan.Documents[i].Client;
                    string fileName;
                    // The file name is Exchange_Symbol_Periodicity_BarSize_Span.chart. Minutely
                    // and hourly charts use localvardays as the span and prefer MfBarSize over
                    // m_BarSize when it is non-zero; other periodicities use Localvarmonths. For
                    // example, exchange NSE, symbol ABC, Minutely, bar size 5 and 10 days give
                    // "NSE_ABC_Minutely_5_10.chart".
                    if (tempChart.m_Periodicity == DataManager.Periodicity.Minutely || tempChart.m_Periodicity == DataManager.Periodicity.Hourly)
                    {
                        if (tempChart.MfBarSize == 0)
                        {
                            fileName = tempChart._contract.Exchange + "_" + tempChart._contract.StrTrdSymbol + "_" + tempChart.m_Periodicity + "_" + Convert.ToString(tempChart.m_BarSize) + "_" + Convert.ToString(tempChart.localvardays) +".chart";
                        }
                        else
                        {
                            fileName = tempChart._contract.Exchange + "_" + tempChart._contract.StrTrdSymbol + "_" + tempChart.m_Periodicity + "_" + Convert.ToString(tempChart.MfBarSize) + "_" + Convert.ToString(tempChart.localvardays) +".chart";
                        }
                    }
                    else
                    {
                        fileName = tempChart._contract.Exchange + "_" + tempChart._contract.StrTrdSymbol + "_" + tempChart.m_Periodicity + "_" + Convert.ToString(tempChart.m_BarSize) + "_" + Convert.ToString(tempChart.Localvarmonths) + ".chart";
                    }
                    // Two charts with identical fields map to the same file, so the later save
                    // overwrites the earlier and the path is listed twice.
                    tempChart.SaveChart(filepath + fileName);
                    // Each saved chart adds its full path as one line after the "Charts" header.
                    output = output + filepath + fileName + "\r\n";
                }
            }
            return output;
        }

        /// <summary>
        ///  save current workspace to specified file
        /// </summary>
        public void SaveWorkspaceDialog()
        {
            // Finds the market watch whose key plus " MW" equals the active document's title; the
            // key is not trimmed here and, with no break, the last match wins.
            DDFDataManager tempctlData = null;
            foreach (
                KeyValuePair<string, DDFDataManager> item in
                    _ddfUserMktWtchDictionary.Select(item => new {item, name = item.Key + " MW"})
                        .Where(a => a.name == m_ActiveDocument.Text)
                        .Select(a => a.item))
            {
                tempctlData = item.Value;
            }
            // Nothing is saved when the active document is not a market watch.
            if (tempctlData == null) { return; }
            var symbols = new List<string>();
            string symbol = "";
            // Symbols are formed with the same "space" and Exchange_Token rule used by
            // SaveWorkspace.
            for (int i=0; i<tempctlData.dgvPrices.Rows.Count; i++)
            {
                if (tempctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString().Contains("space"))
                    symbol = tempctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                else
                    symbol = tempctlData.dgvPrices.Rows[i].Cells["Exchange"].Value.ToString() + "_" + tempctlData.dgvPrices.Rows[i].Cells["Token"].Value.ToString();
                if (!String.IsNullOrEmpty(symbol))
                    symbols.Add(symbol);
            }
            // Aggregate starts from the "Symbols" header and appends each symbol followed by CRLF.
            string output = symbols.Aggregate("Symbols\r\n", (current, t) => current + (t + "\r\n"));   // marketwatch symbols
            // columns in marketwatch
            output += "ColumnList\r\n";

            // Only columns from Global.ColumnList that exist in this grid are written, in the
            // list's order.
            var dataGridViewColumns = Global.ColumnList.Select(column => tempctlData.dgvPrices.Columns[column]).Where(dataGridViewColumn => dataGridViewColumn != null);

            foreach (var dataGridViewColumn in dataGridViewColumns)
            {
                output += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                output += dataGridViewColumn.DisplayIndex + ",";
                output += dataGridViewColumn.Width + ";";
            }
            output = output + "\r\n";
            // The "Charts" header is always written here, but charts are appended only when
            // SaveCharts is set; no other modules' column sections are included.
            output = output + "Charts" + "\r\n";
            if (AppSettings.FontSettings.SaveCharts)
            {
                output = Savechartworkspace(output);
            }
            
            // used for selecting a file name and path to save workspace
            var fileName = SaveDialog("Workspaces|*.workspace", "");
            if (fileName == "") return;
            var stream = new StreamWriter(fileName);
            stream.Write(output);
            stream.Close();
        }
        /// <summary>
        /// save the data gridview columns and thier positions acc to their display index
        /// </summary>
        /// <param name="value">a string which stores the saved data in a particular sequence and format</param>
        private void SaveOtherModulesDataGridViewColumnPositionSize(ref string value)
        {
            // Each module that is open adds a CRLF, a header line and its
            // "visible,displayIndex,width;" entries; a null module adds nothing. The sections come
            // in a fixed order: pending orders, completed orders, admin positions, trade book,
            // cash positions, stock holdings. No CRLF follows the last section; the caller adds
            // it.
            if (_orderBook != null)
            {
                //OrderBook
                value = value + "\r\n";
                value = value + "OrderBookPendingColumnList" + "\r\n";
                foreach (string columnName in Global.OrderBookPendingColumnList)
                {
                    var dataGridViewColumn = _orderBook.dgvPending.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
                value = value + "\r\n";
                // The completed-orders header follows the pending entries after a single CRLF.
                value = value + "OrderBookCompletedColumnList" + "\r\n";
                foreach (string columnName in Global.OrderBookCompletedColumnList)
                {
                    var dataGridViewColumn = _orderBook.dgvCompleted.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
            }
            // Admin position columns are read from ctlHoldings' grid.
            if (ctlHoldings != null)
            {
                //AdminPos
                value = value + "\r\n";
                value = value + "AdminPosColumnList" + "\r\n";
                foreach (string columnName in Global.AdminPosColumnList)
                {
                    var dataGridViewColumn = ctlHoldings.AdminPositionDataGridView.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
            }
            // Trade book columns are read from tradeBookDataGrid.
            if (m_ctlTradeBook != null)
            {
                //TradeBook
                value = value + "\r\n";
                value = value + "TradeBookColumnList" + "\r\n";
                foreach (string columnName in Global.TradeBookColumnList)
                {
                    var dataGridViewColumn = m_ctlTradeBook.tradeBookDataGrid.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
            }
            // Cash position columns are read from the accounts control's fund view grid.
            if (ctlAccounts != null)
            {
                //MyAccounts
                value = value + "\r\n";
                value = value + "CashPositionColumnList" + "\r\n";
                foreach (string columnName in Global.CashPositionColumnList)
                {
                    var dataGridViewColumn = ctlAccounts.dgvFundView.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
            }
            // Stock holding columns are read from t1Holdings' demat grid.
            if (t1Holdings != null)
            {
                //ctl DMAT Holdings
                value = value + "\r\n";
                value = value + "StockHoldingColumnList" + "\r\n";
                foreach (string columnName in Global.StockHoldingColumnList)
                {
                    var dataGridViewColumn = t1Holdings.DematHoldingDataGridView.Columns[columnName];

                    //hide column
                    if (dataGridViewColumn != null)
                    {
                        value += (dataGridViewColumn.Visible ? "1" : "0") + ",";
                        value += dataGridViewColumn.DisplayIndex + ",";
                        value += dataGridViewColumn.Width + ";";
                    }
                }
            }
        }

        /// <summary>
        /// The menu command saves to a file the user picks, not to the default workspace files.
        /// </summary>
        private void mnuFileSaveWorkspace_Click(object sender, CommandEventArgs e)
        {
            SaveWorkspaceDialog();
        }

        /// <summary>
        /// delete all the alerts set on server side.
        /// </summary>
        private static void ClearAlerts()
        {
            // The service object is disposed by the using block, and any exception from the call
            // is swallowed, so a failed clear leaves no trace.
            using (M4.jalvador.platform.Service objService = new M4.jalvador.platform.Service())
            {
                try
                {
                    objService.ClearAlerts(ClientID, ClientPassword, LicenseKey);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Clears alerts at most once per calendar day: the first tick whose local date differs
        /// from lastDate records the new date and clears.
        /// </summary>
        private void tmrClearAlerts_Tick(object sender, EventArgs e)
        {
            if (lastDate != DateTime.Now.Date)
            {
                lastDate = DateTime.Now.Date;
                ClearAlerts();
            }
        }

        /// <summary>
        /// read the given text
        /// </summary>
        /// <param name="text">text to be read</param>
        public void Speak(string text)
        {
            try
            {
                // Waits for the previous announcement to finish while pumping UI messages with
                // DoEvents, so other handlers, including another Speak call, can run during the
                // wait. Any exception from starting the worker is swallowed and that text is not
                // spoken.
                while (BackgroundWorker1.IsBusy)
                {
                    Application.DoEvents();
                }
                BackgroundWorker1.RunWorkerAsync(text);
            }
            catch (Exception)
            { }
        }

        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is split on commas and each part plays a wav file from the Res folder
            // under the startup path, in order.
            string[] arr = e.Argument.ToString().Split(',');
            string temp = "";
            foreach (string str in arr)
            {
                string str1 = str;
                // A part containing "[" has its first and last characters stripped and is then
                // either spelled or replaced by multiple.wav.
                if (str1.IndexOf("[") != -1)
                {
                    str1 = str1.Substring(1, str1.Length - 2);
                    // A bracketed value longer than one character plays multiple.wav unless the
                    // previous part was "symbol", "news alert" or "trade alert". So "symbol,[ABC]"
                    // plays symbol.wav, A.wav, B.wav and C.wav, while "price,[12]" plays price.wav
                    // and then multiple.wav.
                    if (str1.Length > 1 && temp != "symbol" && temp != "news alert" && temp != "trade alert")
                    {
                        UnmanagedMethods.PlaySound(Application.StartupPath + "\\" + "Res" + "\\" + "multiple.wav", 0, 0x00020000);
                    }
                    else
                    {
                        // Spelling plays one file per character; a one-character value such as
                        // "[X]" is always spelled, and "[]" plays nothing.
                        for (int i = 0; i < str1.Length; i++)
                        {
                            UnmanagedMethods.PlaySound(Application.StartupPath + "\\" + "Res" + "\\" + str1[i] + ".wav", 0, 0x00020000);
                        }
                    }
                }
                else
                {
                    // A plain part such as "symbol" plays symbol.wav.
                    UnmanagedMethods.PlaySound(Application.StartupPath + "\\" + "Res" + "\\" + str1 + ".wav", 0, 0x00020000);
                }
                // temp keeps the stripped value, so the next part is compared with "ABC" rather
                // than "[ABC]".
                temp = str1;
            }
        }

        public void LoadExpertAdvisors()
        {
            ExpertAdvisorIO expertAdvisorIO = new ExpertAdvisorIO();
            try
            {
                // On an ExpertAdvisorIOException, m_ExpertAdvisors keeps its previous value; other
                // exception types are not caught here.
                m_ExpertAdvisors =  expertAdvisorIO.LoadExpertAdvisors();
            }
            catch (ExpertAdvisorIOException)
            {
                // The new TopMost form is the owner, which keeps the warning above other windows.
                MessageBox.Show(new Form {TopMost = true}, "Not able to fetch EA data due to network disconnection, please try again!", Global.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void ExpertAdvisor_Click(object sender, CommandEventArgs e)
        {
            Application.DoEvents();
            // The command text is used as the key into m_ExpertAdvisors.
            string name = e.Command.Properties.Text;
            ExpertAdvisor expertAdvisor = m_ExpertAdvisors[name];
            if (expertAdvisor == null)
            {
                MessageBox.Show("The '" + name + "' expert advisor could not be loaded", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The check mark is toggled first, and its new state decides whether the advisor is
            // added to or removed from the active chart.
            e.Command.Checked = !e.Command.Checked;

            if (e.Command.Checked)
                m_ActiveChart.AddExpertAdvisor(expertAdvisor);
            else
                m_ActiveChart.RemoveExpertAdvisor(expertAdvisor);
        }
        private void ExpertAdvisor_Select(object sender, CommandEventArgs e)
        {
            string name = e.Command.Properties.Text;
            ExpertAdvisor expertAdvisor = m_ExpertAdvisors[name];
        }

        private void mnuApplyExpertAdvisor_Click(object sender, CommandEventArgs e)
        {
            // Loads expert advisors on first use, before the dialog needs the collection.
            if (!_expertAdvisorLoaded)
                LoadEA();
            // Opens the advisor dialog for the active chart with the second argument false;
            // creation below passes true.
            using (frmExpertAdvisors apply = new frmExpertAdvisors(m_ExpertAdvisors, false, m_ActiveChart))
                apply.ShowDialog(this);
        }

        private void ExpertAdvisor_Deselect(object sender, CommandEventArgs e)
        {
        }

        private void mnuManageExpertAdvisors_Click(object sender, CommandEventArgs e)
        {
            using (frmEditExpertAdvisor ea = new frmEditExpertAdvisor(m_ExpertAdvisors))
            {
                ea.ShowDialog(this);
                // The collection is reloaded only when the editor reports that it saved.
                if (ea.FormSaveFlag)
                    LoadExpertAdvisors();
            }
        }

        private void mnuCreateExpertAdvisor_Click(object sender, CommandEventArgs e)
        {
            if (!_expertAdvisorLoaded)
                LoadEA();
            // Creation opens the same dialog with the second argument true and switches it to edit
            // mode before showing it.
            using (frmExpertAdvisors ea = new frmExpertAdvisors(m_ExpertAdvisors, true, m_ActiveChart))
            {
                ea.SetEditMode(true);
                ea.ShowDialog(this);
                // The collection is reloaded when the dialog reports Iscancelled.
                if (ea.Iscancelled)
                    LoadExpertAdvisors();
            }
        }

        private void mnuConsensusReport_Click(object sender, CommandEventArgs e)
        {
            if (!_expertAdvisorLoaded)
                LoadEA();

            // Without an active chart, the advisors are still loaded but no report runs.
            if (m_ActiveChart != null)
                m_ActiveChart.RunConsensusReport();
        }

        private void mnuNN_Click(object sender, CommandEventArgs e)
        {
            // Opens the neural network form modally with no owner.
            frmNN neuralNet = new frmNN();
            neuralNet.ShowDialog();
        }


        public bool SendTweet(string message)
        {
            // Uses the OAuth token and secret kept in the user settings.
            oAuth.oAuthTwitter OAuth = new oAuth.oAuthTwitter();
            OAuth.Token = M4.Properties.Settings.Default.oauth_token;
            OAuth.TokenSecret = M4.Properties.Settings.Default.oauth_secret;

            const string twitPostUrl = "https://api.twitter.com/1.1/statuses/update.json";
            try
            {
                // The message is URL-encoded into a "status" form parameter of a POST to Twitter's
                // status update endpoint.
                OAuth.oAuthWebRequest(oAuth.oAuthTwitter.Method.POST, twitPostUrl, "status=" + OAuth.UrlEncode(message));
            }
            catch (Exception)
            {
                // Any exception means false; otherwise the response is not inspected and true is
                // returned.
                return false;
            }
            return true;
        }

        private void mnuPopoutChart_Click(object sender, CommandEventArgs e)
        {
            frmPopoutChart frm = new frmPopoutChart();
            // The chart's current parent is kept on the popout so the chart can be returned to it;
            // setting Parent moves the control into the new window.
            frm._myParent = m_ActiveChart.Parent;
            m_ActiveChart.Parent = frm;
            // Multiframe charts take their title from m_ctlData.GetChartTitle with MfBarSize;
            // other charts reuse their own Title.
            frm.Text = m_ActiveChart.MultiframeFlag
                ? (m_ctlData.GetChartTitle(m_ActiveChart._contract.Exchange, m_ActiveChart._contract.StrTrdSymbol,
                    m_ActiveChart.m_Periodicity, m_ActiveChart.MfBarSize))
                : m_ActiveChart.Title;
            frm.Show();
        }

        private void mnuPopoutActiveDoc_Click(object sender, CommandEventArgs e)
        {
            // A document already shown in a popout window is left as it is.
            if (m_ActiveDocument.Client.Parent.GetType() == typeof(frmPopoutChart)) return;

            frmPopoutChart frm = new frmPopoutChart();
            frm._myParent = m_ActiveDocument.Client.Parent;
            frm._client = m_ActiveDocument.Client;
            // Charts are titled like mnuPopoutChart, except non-multiframe charts use the
            // document's text.
            if (m_ActiveDocument.Client.Name == "ctlChart")
            {
                frm.Text = m_ActiveChart.MultiframeFlag
                    ? (m_ctlData.GetChartTitle(m_ActiveChart._contract.Exchange, m_ActiveChart._contract.StrTrdSymbol,
                        m_ActiveChart.m_Periodicity, m_ActiveChart.MfBarSize))
                    : m_ActiveDocument.Text;
            }
            else if (m_ActiveDocument.Client.Name == "ctlData" && m_ActiveDocument.Text.Contains("Default MW"))
            {
                frm.Text = m_ActiveDocument.Text;
                // Global.DefaultMwPopout records that the default market watch now lives in a
                // popout.
                Global.DefaultMwPopout = true;
            }
            else if (m_ActiveDocument.Client.Name == "ctlData" && m_ActiveDocument.Text.Contains("MW"))
            {
                // Any other market watch is refused before its control is moved, so it stays
                // docked.
                MessageBox.Show("Only Default MW can be popped out.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                frm.Text = m_ActiveDocument.Text;
            }
            // The client is reparented only after a title has been chosen.
            m_ActiveDocument.Client.Parent = frm;
            frm.Show();
        }

        private void mnuNewsReader_Click(object sender, CommandEventArgs e)
        {
            // Keeps a single News Reader: an existing document whose client is named "NewsReader"
            // is activated instead of adding another.
            foreach (NUIDocument doc in m_DocMan.Documents)
            {
                if (doc.Client.Name == "NewsReader")
                {
                    m_DocMan.ActiveDocument = doc;
                    return;
                }
            }
            NewsReader newsReader = new NewsReader {Dock = DockStyle.Fill};
            var doc1 = new NUIDocument("News Reader", -1, newsReader);
            m_DockManager.DocumentManager.AddDocument(doc1);
        }

        private void mnuGeneticAlgorithm_Click(object sender, CommandEventArgs e)
        {
            foreach (NUIDocument doc in m_DocMan.Documents)
            {
                if (doc.Client.Name == "ctlGeneticProgramming")
                {
                    m_DocMan.ActiveDocument = doc;
                    return;
                }
            }
            // Only one genetic algorithm document is kept; a new one gets the form and the current
            // m_ctlData and is stored in _geneticAlgorithm.
            _geneticAlgorithm = new ctlGeneticProgramming(this,m_ctlData) {Dock = DockStyle.Fill};
            var doc1 = new NUIDocument("Genetic Algorithm", -1, _geneticAlgorithm);
            m_DockManager.DocumentManager.AddDocument(doc1);
        }

        #region exchange combo
        /// <summary>
        /// updates market status and exchanges into the combo boxes
        /// </summary>
        /// <param name="strexchseg">Exchange name</param>
        /// <param name="strmarketstatus">Exchange State</param>
        public void UpdateMarketStatus(string strexchseg, string strmarketstatus)
        {
            // Calls from other threads are queued to the UI thread with BeginInvoke and return at
            // once, so the update happens later.
            if (InvokeRequired)
            {
                BeginInvoke(
                (MethodInvoker)delegate { UpdateMarketStatus(strexchseg, strmarketstatus); });
                return;
            }

            // Blank segments or statuses are ignored, as are segments with no display name in
            // Global.ExchangeMap.
            if (strexchseg == null || strexchseg.Trim() == "") { return; }
            if (strmarketstatus == null || strmarketstatus.Trim() == "") { return; }
            if (!Global.ExchangeMap.ContainsKey(strexchseg)) { return; }
            string exchangeName = Global.ExchangeMap[strexchseg];
            // ExchangeStatus keeps the distinct statuses of each exchange in arrival order;
            // "Open", "Open", "Closed" are stored as ["Open", "Closed"].
            if (!ExchangeStatus.ContainsKey(exchangeName))
            {
                ExchangeStatus.Add(exchangeName, new List<string>());
                ExchangeStatus[exchangeName].Add(strmarketstatus);
            }
            else if (!ExchangeStatus[exchangeName].Contains(strmarketstatus))
                ExchangeStatus[exchangeName].Add(strmarketstatus);
            

            // Selects the first item in the exchange combo whose text equals the exchange's
            // display name.
            foreach (NListBoxItem nb in nExchangeCb.Items)
            {
                if (nb.Text == exchangeName)
                {
                    nExchangeCb.SelectedIndex = nb.Index;
                    break;
                }
            }
        }

        /// <summary>
        /// on exchange selection changed in exchange combo
        /// sets market status in market status combo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void nExchangeCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An exchange with no recorded statuses leaves the status combo as it was, not
            // cleared.
            if (!ExchangeStatus.ContainsKey(Convert.ToString(nExchangeCb.Text))) return;
            List<string> statuses = ExchangeStatus[Convert.ToString(nExchangeCb.Text)];
            // The status combo is rebuilt from the stored list.
            nMarketStatusCb.Items.Clear();
            if (statuses.Count > 0)
            {

                foreach (string status in statuses)
                {
                    nMarketStatusCb.Items.Add(new NListBoxItem(status));
                    // Setting index 0 on each pass leaves the first status selected; ["Open",
                    // "Closed"] shows "Open".
                    nMarketStatusCb.SelectedIndex = 0;
                }
            }
        }
        #endregion
        #region Importants Links
        /// <summary>
        /// Each link handler here opens a stored address through the shell and shows the same
        /// warning if starting it throws; this one reads the form's _ipoLink field rather than a
        /// Global value.
        /// </summary>
        private void submnuIPO_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                // UseShellExecute lets the shell open the address with its default handler instead
                // of running it as an executable.
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = _ipoLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again",Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._sebiLink the same way.
        /// </summary>
        private void submnuSEBI_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._sebiLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._bseLink the same way.
        /// </summary>
        private void submnuBSE_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._bseLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._nseLink the same way.
        /// </summary>
        private void submnuNSE_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._nseLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._mcxLink the same way.
        /// </summary>
        private void submnuMCX_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._mcxLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._fmcLink the same way.
        /// </summary>
        private void submnuFMC_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._fmcLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._corporateActionLink the same way.
        /// </summary>
        private void submnuCorporateActions_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._corporateActionLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._masterLink the same way.
        /// </summary>
        private void submnuMasterLink_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._masterLink;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Opens Global._optcalc the same way; whatever that value holds is passed to the shell.
        /// </summary>
        private void submnuOptionCalculator_Click(object sender, CommandEventArgs e)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            try
            {
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.FileName = Global._optcalc;
                p.Start();
            }
            catch (System.Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion
    }
}
