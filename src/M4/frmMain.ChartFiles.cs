using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using StockChartX;

namespace M4
{
    /// <summary>
    /// Chart members of the main window: charts saved with the workspace or on disk, the saved
    /// template of a chart changing its scrip, the days shown on the chart toolbar and the
    /// expert advisors' first load.
    /// </summary>
    public partial class frmMain : NForm
    {
        #region Chart files

        /// <summary>Lets the user pick a saved chart file and opens it.</summary>
        private void LoadChartFileFromDisk()
        {
            string fileName = OpenDialog("Chart Files|*.chart", "");
            if (String.IsNullOrEmpty(fileName))
                return;
            LoadChartFile(fileName);
        }

        /// <summary>
        /// Reopens the charts listed under "Charts" in the workspace file last loaded (else
        /// default.workspace), as Savechartworkspace wrote them; a chart already open is not opened
        /// again. Ends the start-up splash.
        /// </summary>
        internal void Loadworkspacechart()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Loadworkspacechart));
                return;
            }
            string[] lines = !String.IsNullOrEmpty(_fileName) && File.Exists(_fileName) ? File.ReadAllLines(_fileName) : new string[0];
            string workspace = Application.StartupPath + "//" + "default.workspace";
            if (!lines.Any(l => l.Trim() == "Charts") && File.Exists(workspace))
                lines = File.ReadAllLines(workspace);
            bool charts = false;
            foreach (string line in lines.Select(l => l.Trim()))
            {
                if (line == "Charts")
                    charts = true;
                else if (charts && line.EndsWith(".chart") && File.Exists(line))
                    LoadChartFile(line);
            }
            activeMarketWatch = "Default MW";
            SplashScreenHelper.Hide();
            SplashscreenLoad = true;
        }

        /// <summary>
        /// Opens the chart of a chart file: its selection, the template and drawings saved beside
        /// it (ApplyTemplateMtFnViewScrip with loadfromChart) and its bars older than the feed's.
        /// </summary>
        private void LoadChartFile(string fileName)
        {
            ChartSelection selection;
            try
            {
                selection = ctlChart.ReadChartSelection(fileName);
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to load the chart " + fileName, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (m_ctlData == null || String.IsNullOrEmpty(selection.Symbol))
                return;
            Contract cnt = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selection.Exchange, selection.Symbol);
            if (cnt == null)
                return;
            string title = m_ctlData.GetChartTitle(selection.Exchange, selection.Symbol, selection.Periodicity, selection.Interval);
            if (m_DocMan.Documents.Any(d => d.Client is ctlChart && d.Text == title))
                return;

            int cut = fileName.LastIndexOfAny(new[] { '\\', '/' });
            _savefolder = cut >= 0 ? fileName.Substring(0, cut) : Application.StartupPath;
            _drawingpath = _savefolder + "\\" + "LD_" + cnt.Exchange + "_" + cnt.Token;
            loadfromChart = true;
            try
            {
                CreateNewChart(selection);
            }
            finally
            {
                loadfromChart = false;
            }
            var chart = m_DockManager.DocumentManager.ActiveDocument == null ? null : m_DockManager.DocumentManager.ActiveDocument.Client as ctlChart;
            if (chart != null && chart._contract == cnt)
                chart.LoadChart(fileName);
        }

        private void mnuFileSaveChart_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null)
                return;
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "Charts"));
            string fileName = SaveDialog("Chart Files|*.chart", Path.Combine(Application.StartupPath, "Charts"));
            if (String.IsNullOrEmpty(fileName))
                return;
            m_ActiveChart.SaveChart(fileName);
        }

        #endregion

        #region Templates

        /// <summary>
        /// Saves the active chart's template with its drawings (Res\Data\Draw\ plus the template's
        /// file name, as mnuApplyTemplate_Click reads them).
        /// </summary>
        private void mnuFileSaveTemplate_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null)
                return;
            string templateName = SaveDialog("Chart Template|*.sct", "");
            if (String.IsNullOrEmpty(templateName))
                return;
            string folder = Application.StartupPath + @"\Res\Data\Draw\";
            Directory.CreateDirectory(folder);
            string drawing = folder + templateName.Split('\\', '/').Last();
            m_ActiveChart.SaveTemplate(templateName, drawing, drawing + ".hrz");
        }

        /// <summary>
        /// Saves the active chart's template, drawings and lines before its scrip changes, where
        /// ApplyTemplateMtFnViewScrip reads them back: MF_ files for a multiframe chart, else
        /// Template.sct and the SC_ files of the old contract.
        /// </summary>
        internal void SaveTemplateMtFnViewScrip()
        {
            if (m_ActiveChart == null || m_ActiveChart._contract == null)
                return;
            m_ActiveChart.TemplatePath();
            Directory.CreateDirectory(Pathdrawing);
            Contract c = m_ActiveChart._contract;
            if (m_ActiveChart.MultiframeFlag)
            {
                string baseName = Pathdrawing + "\\" + "MF_" + c.Exchange + "_" + c.Token;
                m_ActiveChart.SaveTemplate(baseName + "_" + m_ActiveChart.MfBarSize + ".sct", baseName + "_" + m_ActiveChart.MfBarSize, baseName + ".hrz");
            }
            else
            {
                string baseName = Pathdrawing + "\\" + "SC_" + c.Exchange + "_" + c.Token;
                m_ActiveChart.SaveTemplate(Pathdrawing + "\\Template.sct", baseName, baseName + ".hrz");
            }
        }

        #endregion

        #region Chart toolbar

        /// <summary>Shows the day span of the chart on the toolbar's Days command ("5D").</summary>
        internal void DisplayToolbarDaysMenu(int days)
        {
            cmdDayFixed.Properties.Text = days + "D";
            foreach (NCommand command in cmdDayFixed.Commands)
                command.Checked = command.Properties.Text == cmdDayFixed.Properties.Text;
        }

        /// <summary>Shows the month span of a daily chart on the Days command, in years when whole ("1Y", "18M").</summary>
        internal void ChangeMonthtoyear(int months)
        {
            cmdDayFixed.Properties.Text = months > 0 && months % 12 == 0 ? months / 12 + "Y" : months + "M";
            foreach (NCommand command in cmdDayFixed.Commands)
                command.Checked = false;
        }

        /// <summary>Opens the symbol picker of the active chart.</summary>
        private void cmdSearchScripFixed_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null)
                return;
            m_ActiveChart.SearchScrip();
        }

        private void cboPriceStyleChartFixed_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_ActiveChart == null)
                return;
            m_ActiveChart.ChangePriceStyle(cboPriceStyleChartFixed.Text);
        }

        #endregion

        /// <summary>Loads the expert advisors once (before they are applied or listed).</summary>
        private void LoadEA()
        {
            LoadExpertAdvisors();
            _expertAdvisorLoaded = m_ExpertAdvisors != null;
        }
    }
}
