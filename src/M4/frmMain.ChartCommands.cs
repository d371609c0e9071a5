/*
 * Handles the main form's chart, help, theme, window and workspace commands.
 * ApplyTemplateMtFnViewScrip and mnuApplyTemplate_Click share one flow. They pick a .sct template
 * and a drawings path, and read the indicator names listed after the "AddedIndicatorInTemplate"
 * line into the chart's addedIndicatorMap. They then load the general template, the .hrz line file
 * and the drawings, and restyle the form. The zoom, scroll and menu handlers do nothing when
 * m_ActiveChart is null. Chart creation is gated by m_ctlData.chartInitiated: a value of 0 means a
 * fetch is in progress, and new requests are refused until it changes.
 */
extern alias ddffeed;
using Nevron;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using Microsoft.Win32;

namespace M4
{
	public partial class frmMain : NForm
	{
		/// <summary>
		/// Chooses paths by the first matching mode: MultiframeFlag, then ChangeScripFlag, then
		/// loadfromChart. The same order picks the loading branch further down. If no mode matches,
		/// the _templateName left by an earlier call is used.
		/// </summary>
		internal void ApplyTemplateMtFnViewScrip(Contract cnt)
		{
			string graphpath = "";
			if (m_ActiveChart.MultiframeFlag)
			{
				m_ActiveChart.TemplatePath();
				// Multiframe drawings are keyed by exchange, token and bar size. For example,
				// Pathdrawing "D", exchange "X", token "101" and MfBarSize "5" give
				// "D\MF_X_101_5". The .hrz base in graphpath leaves out the bar size, so every bar
				// size shares one line file.
				_drawingpathName = Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + m_ActiveChart.MfBarSize;
				var autoSavePath = Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + m_ActiveChart.m_BarSize;
				graphpath = Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
				// If there are no drawings for the multiframe bar size but there are for the
				// chart's own bar size, they are copied to the multiframe name. Loading then uses
				// the original auto-save file.
				if (!File.Exists(_drawingpathName) && File.Exists(autoSavePath))
				{
					File.Copy(autoSavePath, _drawingpathName, true);
					_drawingpathName = autoSavePath;
				}
				// Prefers the template for the multiframe bar size and falls back to the chart's
				// own bar size. The fallback's existence is checked later, when a missing file
				// ends the call.
				if (File.Exists(Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + m_ActiveChart.MfBarSize + ".sct"))
				{
					_templateName = Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + m_ActiveChart.MfBarSize + ".sct";
				}
				else
				{
					_templateName = Pathdrawing + "\\" + "MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + m_ActiveChart.m_BarSize + ".sct";
				}
			}
			else if (m_ActiveChart.ChangeScripFlag)
			{
				m_ActiveChart.TemplatePath();
				// Change-scrip mode uses one shared Template.sct. Its drawings path is built from
				// the cnt argument in the loading stage below.
				_templateName = Pathdrawing + "\\Template.sct";
			}
			else if (loadfromChart)
			{
				// With no save folder, loadfromChart mode returns before anything is read or
				// restyled.
				if (!Directory.Exists(_savefolder))
				{
					return;
				}
				// Base name without bar size or extension. It is the drawings file itself and,
				// when _drawingpath is null, the base for the .hrz file.
				_drawingpathName = _savefolder + "\\" + "LD_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
				graphpath = _drawingpath;
				// If no bar-size template exists, _templateName is cleared so nothing is applied.
				if (File.Exists(_drawingpathName + "_" + m_ActiveChart.m_BarSize + ".sct"))
				{
					_templateName = _drawingpathName + "_" + m_ActiveChart.m_BarSize + ".sct";
				}
				else
				{
					_templateName = "";
				}
			}

			// An empty template name ends the call without UpdateStyle.
			if (String.IsNullOrEmpty(_templateName))
				return;
			List<string> sTemplateFiles = new List<string>();
			// A missing template file also clears DefaultWorkspace.
			if (!File.Exists(_templateName))
			{
				DefaultWorkspace = false;
				return;
			}
			// Only lines after the marker line count. Each is trimmed, and blank or repeated lines
			// are skipped. Without the marker the list stays empty, so the general template is not
			// loaded below.
			System.IO.StreamReader reader = new System.IO.StreamReader(_templateName);
			int flag = -1;
			while (!(reader.EndOfStream))
			{
				string line = reader.ReadLine();
				if ((line == "AddedIndicatorInTemplate"))
				{
					flag = 1;
				}
				else if ((flag == 1))
				{
					line = line.Trim();
					if ((line.Length > 0) & (sTemplateFiles.IndexOf(line) == -1))
					{
						sTemplateFiles.Add(line);
					}
				}
			}
			reader.Close();
			// Cleared first so indicators from an earlier template do not linger. The map is left
			// empty when the template lists none.
			m_ActiveChart.addedIndicatorMap.Clear();
			for (int i = 1; (i <= sTemplateFiles.Count); i++)
			{
				// The value strips as many trailing characters as the first digit run anywhere in
				// the name is long. For example, "RSI 14" finds "14" and maps to "RSI". A name
				// with no digits maps to itself, trimmed.
				string number = System.Text.RegularExpressions.Regex.Match(sTemplateFiles[i - 1], "\\d+").Value;
				if ((!m_ActiveChart.addedIndicatorMap.ContainsKey(sTemplateFiles[i - 1])))
				{
					m_ActiveChart.addedIndicatorMap.Add(sTemplateFiles[i - 1], sTemplateFiles[i - 1].Substring(0, (sTemplateFiles[i - 1].Length - number.Length)).Trim());
				}
			}
			if (m_ActiveChart.MultiframeFlag)
			{
				if ((!Directory.Exists(Pathdrawing)))
				{
					return;
				}
				// The price style is reapplied here only when no drawings file exists. Otherwise
				// it is reapplied after the drawings load.
				if ((sTemplateFiles.Count > 0))
				{
					m_ActiveChart.StockChartX1.LoadGeneralTemplate(_templateName);
					if ((!File.Exists(_drawingpathName)))
					{
						m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
					}
				}
				// The line file is read even when there are no drawings to load.
				m_ActiveChart.HorzvertlinesRead(graphpath+".hrz");

				// Without a drawings file this branch returns before the final UpdateStyle.
				if ((!File.Exists(_drawingpathName)))
				{
					return;
				}
				if ((String.IsNullOrEmpty(_drawingpathName)))
				{
					return;
				}
				// Blocks the calling thread for 400 ms before the drawings load.
				Thread.Sleep(400);
				m_ActiveChart.StockChartX1.LoadObjectTemplate(_drawingpathName);
				m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);

			}
			else if (m_ActiveChart.ChangeScripFlag)
			{
				if ((!Directory.Exists(Pathdrawing)))
				{
					return;
				}
				// Built from the cnt argument rather than the active chart's contract, so drawings
				// and lines are looked up for that contract.
				_drawingpathName = Pathdrawing + "\\" + "SC_" + cnt.Exchange + "_" + cnt.Token;
				graphpath = _drawingpathName;
				if ((sTemplateFiles.Count > 0))
				{
					m_ActiveChart.StockChartX1.LoadGeneralTemplate(_templateName);
					if ((!File.Exists(_drawingpathName)))
					{
						m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
					}
				}
				m_ActiveChart.HorzvertlinesRead(graphpath+".hrz");
				if ((!File.Exists(_drawingpathName)))
				{
					return;
				}
				if ((String.IsNullOrEmpty(_drawingpathName)))
				{
					UpdateStyle(true);
					return;
				}
				Thread.Sleep(400);
				m_ActiveChart.StockChartX1.LoadObjectTemplate(_drawingpathName);
				m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
			}
			else if (loadfromChart)
			{
				if (!Directory.Exists(_savefolder))
				{
					return;
				}
				if ((sTemplateFiles.Count > 0))
				{
					m_ActiveChart.StockChartX1.LoadGeneralTemplate(_templateName);
					if ((!File.Exists(_drawingpathName)))
					{
						m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
					}
				}
				// graphpath came from _drawingpath. If that is null, the line file sits beside the
				// LD_ drawings base.
				if (graphpath == null)
				{
					graphpath = _drawingpathName;
				}
				m_ActiveChart.HorzvertlinesRead(graphpath + ".hrz");
				if ((!File.Exists(_drawingpathName)))
				{
					return;
				}
				if ((String.IsNullOrEmpty(_drawingpathName)))
				{
					return;
				}
				Thread.Sleep(400);
				m_ActiveChart.StockChartX1.LoadObjectTemplate(_drawingpathName);
				m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
			}

			// Reached after a branch loads drawings, or at once when no mode flag is set.
			UpdateStyle(true);
		}

		/// <summary>
		/// Same flow as above, but the template comes from a file dialog. The drawings and lines
		/// come from a same-named file under Res\Data\Draw in the startup folder.
		/// </summary>
		private void mnuApplyTemplate_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			_templateName = OpenDialog("Chart Template|*.sct", "");
			if (String.IsNullOrEmpty(_templateName))
				return;

			List<string> sTemplateFiles = new List<string>();
			if (!File.Exists(_templateName))
			{
				DefaultWorkspace = false;
				return;
			}
			System.IO.StreamReader reader = new System.IO.StreamReader(_templateName);
			int flag = -1;
			while (!(reader.EndOfStream))
			{
				string line = reader.ReadLine();
				if ((line == "AddedIndicatorInTemplate"))
				{
					flag = 1;
				}
				else if ((flag == 1))
				{
					line = line.Trim();
					if ((line.Length > 0) & (sTemplateFiles.IndexOf(line) == -1))
					{
						sTemplateFiles.Add(line);
					}
				}
			}
			reader.Close();
			m_ActiveChart.addedIndicatorMap.Clear();
			for (int i = 1; (i <= sTemplateFiles.Count); i++)
			{
				string number = System.Text.RegularExpressions.Regex.Match(sTemplateFiles[i - 1], "\\d+").Value;
				if ((!m_ActiveChart.addedIndicatorMap.ContainsKey(sTemplateFiles[i - 1])))
				{
					m_ActiveChart.addedIndicatorMap.Add(sTemplateFiles[i - 1], sTemplateFiles[i - 1].Substring(0, (sTemplateFiles[i - 1].Length - number.Length)).Trim());
				}
			}

			// Takes the file name from the last segment after '\' or '/'. For example, "C:\T\my.sct"
			// gives "my.sct".
			var t = _templateName.Split('\\', '/');
			// Keeps the .sct extension. For example, "C:\T\my.sct" looks for drawings at
			// "...\Draw\my.sct" and lines at "...\Draw\my.sct.hrz".
			var filePath = Application.StartupPath + @"\Res\Data\Draw\" + t[t.Length - 1];
			// The general template loads before the Draw folder check. Its indicators stay applied
			// even if the method returns next without restyling.
			if ((sTemplateFiles.Count > 0))
			{
				m_ActiveChart.StockChartX1.LoadGeneralTemplate(_templateName);
				if ((!File.Exists(filePath)))
				{
					m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
				}
			}
			if ((!Directory.Exists(Application.StartupPath + @"\Res\Data\Draw\")))
			{
				return;
			}

			// When there are no saved drawings, only the style is refreshed.
			if ((!File.Exists(filePath)))
			{
				UpdateStyle(true);
				return;
			}

			m_ActiveChart.StockChartX1.Update();
			m_ActiveChart.HorzvertlinesRead(filePath+".hrz");
			if ((String.IsNullOrEmpty(filePath)))
			{
				return;
			}
			Thread.Sleep(400);
			m_ActiveChart.StockChartX1.LoadObjectTemplate(filePath);
			m_ActiveChart.ChangePriceStyle(m_ActiveChart.mnuPriceStyleChart.Properties.Text);
			UpdateStyle(true);
		}

		private void cmdZoomIn_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.ZoomIn();
		}

		private void cmdZoomOut_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.ZoomOut();
		}

		/// <summary>
		/// Menu items forward to the toolbar commands, so the null-chart check lives only in the
		/// cmd handlers.
		/// </summary>
		private void mnuZoomIn_Click(object sender, CommandEventArgs e)
		{
			this.cmdZoomIn.PerformClick();
		}

		private void mnuZoomOut_Click(object sender, CommandEventArgs e)
		{
			this.cmdZoomOut.PerformClick();
		}

		private void mnuScrollLeft_Click(object sender, CommandEventArgs e)
		{
			this.cmdScrollLeft.PerformClick();
		}

		private void mnuScrollRight_Click(object sender, CommandEventArgs e)
		{
			this.cmdScrollRight.PerformClick();
		}

		private void cmdScrollLeft_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.ScrollLeft();
		}

		private void cmdScrollRight_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.ScrollRight();
		}

		private void mnuPatternRecognition_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.RunPatternRecognition();
		}

		private void cmdDelete_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;
			m_ActiveChart.DeleteDrawings(true);
		}

		#region Others

		private void mnuFileSymbol_Click(object sender, CommandEventArgs e)
		{
			// GetInstance may give null, which ends the call. A stored location is applied only
			// when it is not empty.
			FrmFindSymbol frm = M4.Forms.FrmFindSymbol.GetInstance(m_ctlData, this);
			if (frm == null)
				return;
			if (!M4.Properties.Settings.Default.LastLocationFindSymbol.IsEmpty)
			{
				frm.Location = M4.Properties.Settings.Default.LastLocationFindSymbol;
			}
			frm.Show();
		}

		private void mnuFileChangePassword_Click(object sender, CommandEventArgs e)
		{
			ResetPasswordLogin chngpwd = new ResetPasswordLogin(this, true);
			chngpwd.ShowDialog();
		}

		private void mnuContents_Click(object sender, CommandEventArgs e)
		{
			DisplayHelp();
		}

		private void cmdHelp_Click(object sender, CommandEventArgs e)
		{
			DisplayHelp();

		}
		/// <summary>
		/// Opens Res\Help.pdf through the shell, so the system's default handler for .pdf files is
		/// used. Any failure to start it, such as a missing file, shows a warning instead of
		/// throwing.
		/// </summary>
		private void DisplayHelp()
		{
			var extern_proc = new Process();
			try
			{
				extern_proc.StartInfo.UseShellExecute = true;
				extern_proc.StartInfo.FileName = Application.StartupPath + @"\Res\Help.pdf";
				extern_proc.Start();
			}
			catch (Exception)
			{
				MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void mnuAbout_Click(object sender, CommandEventArgs e)
		{
			using (frmHelp frm = new frmHelp())
			{
				frm.ShowDialog();
			}
		}

		private void mnuChatbot_Click(object sender, CommandEventArgs e)
		{
			// OpenURL reuses an open web document that has the same title.
			if (!String.IsNullOrEmpty(Global.ChatBotUrl))
			{
				OpenURL(Global.ChatBotUrl.Trim(), "Chat with us");
			}
		}

		/// <summary>
		/// Each theme handler stores a style name in Settings.Default.Style. UpdateStyle(true) then
		/// applies it.
		/// </summary>
		private void mnuAppOffice2007_Click(object sender, CommandEventArgs e)
		{
			M4.Properties.Settings.Default.Style = "Office2007Blue";
			UpdateStyle(true);
		}

		private void mnuAppOfficeSilver_Click(object sender, CommandEventArgs e)
		{
			M4.Properties.Settings.Default.Style = "Office2007Silver";
			UpdateStyle(true);
		}

		private void mnuCustomTheme_Click(object sender, CommandEventArgs e)
		{
			M4.Properties.Settings.Default.Style = "DarkTheme";
			UpdateStyle(true);
		}

		private void mnuVista_Click(object sender, CommandEventArgs e)
		{
			M4.Properties.Settings.Default.Style = "WindowsVista";
			UpdateStyle(true);
		}

		private void mnuAppStandard_Click(object sender, CommandEventArgs e)
		{
			M4.Properties.Settings.Default.Style = "WindowsDefault";
			UpdateStyle(true);
		}

		private void cmdNewChart_Click(object sender, CommandEventArgs e)
		{
			// The grid's exchange and symbol are only used when ColumnClickChart is set. Otherwise
			// the user picks in frmSelectChart.
			CreateNewChart(m_ctlData.GetSelectedExchangeFromGrid(), m_ctlData.GetSelectedTrdSymbolFromGrid());
		}
		private void mnuCreateChart_Click(object sender, CommandEventArgs e)
		{
			CreateNewChart(m_ctlData.GetSelectedExchangeFromGrid(), m_ctlData.GetSelectedTrdSymbolFromGrid());
		}

		private void cmdAlert_Click(object sender, CommandEventArgs e)
		{
			CreateAlert();
		}

		private void mnuAlert_Click(object sender, CommandEventArgs e)
		{
			CreateAlert();
		}

		/// <summary>
		/// The control is kept in the alert field. The tab is titled "New Alert" and renamed when
		/// the new control already has a non-blank alertName.
		/// </summary>
		private void CreateAlert()
		{
			alert = new ctlAlert(this, m_ctlData);
			alert.Dock = DockStyle.Fill;
			NUIDocument doc = new NUIDocument("New Alert", -1, alert);
			m_DockManager.DocumentManager.AddDocument(doc);
			if (alert.alertName.Trim() != "")
			{
				doc.Text = "Alert: " + alert.alertName;
			}
		}

		private void mnuBackTest_Click(object sender, CommandEventArgs e)
		{
			RunBacktest();
		}

		public void RunBacktest()
		{
			// The control is kept in the test field, unlike the scanner, which is only held by its
			// document.
			test = new ctlBacktest(this, m_ctlData);
			test.Dock = DockStyle.Fill;
			NUIDocument doc = new NUIDocument("Back Test", -1, test);
			m_DockManager.DocumentManager.AddDocument(doc);
		}

		private void mnuScanner_Click(object sender, CommandEventArgs e)
		{
			RunScanner();
		}

		public void RunScanner()
		{
			ctlScanner scanner = new ctlScanner(this, m_ctlData);
			scanner.Dock = DockStyle.Fill;
			NUIDocument doc = new NUIDocument("New Scanner", -1, scanner);
			m_DockManager.DocumentManager.AddDocument(doc);
		}

		public void CreateNewChart(string exchange, string symbol)
		{
			// Counts open documents whose client is named "ctlChart".
			m_ctlData.chartCount = m_DockManager.DocumentManager.Documents.Count(document => document.Client.Name == "ctlChart");
			if (m_ctlData.chartInitiated == 0)
			{
				// When a fetch is in progress, a pending column-click request is dropped as well
				// as refused.
				if (ColumnClickChart)
					ColumnClickChart = false;
				m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Please wait,previous fetch request of chart is in progress.", OutputWindow.OutputIcon.Chart);
				ShowStatus("Please wait,previous fetch request of " + m_ctlData.displaystatus + " is still in progress.", Color.Crimson);
				return;
			}

			ChartSelection selection = new ChartSelection();
			if (ColumnClickChart == false)
			{
				DDFDataManager dc = null;
				// Finds the market watch behind the active document. For example, the key "Watch1"
				// matches the document text "Watch1 MW". With no match the request ends silently.
				foreach (var e in _ddfUserMktWtchDictionary)
				{
					if (e.Key.Trim() + " MW" == m_ActiveDocument.Text)
					{
						dc = e.Value;
						break;
					}
				}
				if (dc == null)
					return;
				selection = new frmSelectChart(dc).GetChartSelection();
			}
			else
			{
				// A column click charts minute bars at the configured intraday interval with Days
				// 0, without showing a dialog.
				selection.Symbol = symbol;
				selection.Exchange = exchange;
				selection.Periodicity = DataManager.Periodicity.Minutely;
				selection.Interval = AppSettings.FontSettings.IntraDayinterval;
				selection.Days = 0;
			}
			CreateNewChart(selection);
			if (m_ActiveChart == null)
				return;

			// Restyles when either the global or the chart's own default-template flag is set.
			if (Global.DefaultTemplateFlag || m_ActiveChart.EnableDefTemp)
			{
				UpdateStyle(true);
			}
		}

		public void CreateNewChart(ChartSelection Selection)
		{
			// Calls from other threads are queued onto the UI thread, and this call returns before
			// the chart is created.
			if (InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(() => { CreateNewChart(Selection); }));
				return;
			}
			if (m_ctlData == null)
				return;
			if (m_ctlData.chartInitiated == 0)
			{
				m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Please wait,previous fetch request of chart is in progress.", OutputWindow.OutputIcon.Chart);
				ShowStatus("Please wait,previous fetch request of " + m_ctlData.displaystatus + " is still in progress.", Color.Crimson);
				return;
			}
			// An empty symbol, or one with no matching contract, creates nothing.
			if (String.IsNullOrEmpty(Selection.Symbol) == false)
			{
				Contract cnt = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(Selection.Exchange, Selection.Symbol);
				if (cnt == null)
					return;
				// Above 10000 bars, the document whose client is named "ctlData" is brought to the
				// front along with a warning message.
				if (Selection.Bars > 10000)
				{
					m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Loading extremely large selection for " + Selection.Symbol + " - this may take awhile...", OutputWindow.OutputIcon.Chart);
					foreach (var v in m_DocMan.Documents)
					{
						if (v.Client.Name == "ctlData")
						{
							m_DockManager.DocumentManager.ActiveDocument = v;
							break;
						}
					}
				}
				else
				{
					m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Loading " + Selection.Symbol + "...", OutputWindow.OutputIcon.Chart);
				}
				// Marks a fetch as in progress, so later create requests are refused until
				// chartInitiated changes.
				m_ctlData.chartInitiated = 0;
				if (Logoutsavedchart || loadfromChart)
				{
					M4.Properties.Settings.Default.Days = Selection.Days;
				}
				// Passes an empty callback, so nothing runs here when the chart is delivered.
				m_ctlData.LoadRealTimeChartAsync(Selection, (ctlChart chart) => { });
				if (Logoutsavedchart || loadfromChart)
				{
					// Only daily, minutely and hourly selections update the toolbar day menus.
					// Other periodicities leave them unchanged.
					switch (Selection.Periodicity)
					{
						case DataManager.Periodicity.Daily:
							ChangeMonthtoyear(Selection.Days);
							break;
						case DataManager.Periodicity.Minutely:
						case DataManager.Periodicity.Hourly:
							DisplayToolbarDaysMenu(Selection.Days);
							break;
					}
				}
				if (loadfromChart)
					ApplyTemplateMtFnViewScrip(cnt);
			}
		}

		public void OpenURL(string URL, string Title)
		{
			try
			{
				// An existing web document with the same title is activated and sent to its own
				// stored URL. The URL argument is not used in that case.
				foreach (NUIDocument v in m_DocMan.Documents)
				{
					if (v.Client.Name == "ctlWeb")
					{
						ctlWeb w = (ctlWeb)v.Client;
						if (w.Title == Title)
						{
							w.WebBrowser1.Navigate(w.URL);
							m_DocMan.ActiveDocument = v;
							return;
						}
					}
				}
				// The emulation level is the browser control's major version times 1000. For
				// example, version 11.0 gives 11000.
				int browserlevel = (Convert.ToInt32(new WebBrowser().Version.ToString().Split('.').First()) * 1000);
				FixBrowserVersion(Global.AppName, browserlevel);
				ctlWeb webctl = new ctlWeb(URL, Title, this);
				webctl.Dock = DockStyle.Fill;
				NUIDocument doc = new NUIDocument(Title, -1, webctl);
				m_DockManager.DocumentManager.AddDocument(doc);
			}
			catch (Exception)
			{
				MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

			}
		}

		/// <summary>
		/// Writes the level for appName.exe under HKEY_LOCAL_MACHINE and for appName.vshost.exe
		/// under HKEY_CURRENT_USER.
		/// </summary>
		private static void FixBrowserVersion(string appName, int lvl)
		{
			FixBrowserVersion2(@"HKEY_LOCAL_MACHINE", appName + ".exe", lvl);
			FixBrowserVersion2(@"HKEY_LOCAL_MACHINE", appName + ".exe", lvl);
			FixBrowserVersion2(@"HKEY_CURRENT_USER", appName + ".vshost.exe", lvl);
			FixBrowserVersion2(@"HKEY_CURRENT_USER", appName + ".vshost.exe", lvl);
		}

		private static void FixBrowserVersion2(string root, string appName, int lvl)
		{
			try
			{
				// Registry.SetValue creates the key if needed and stores the int as a DWORD.
				// Errors, such as being denied write access to HKEY_LOCAL_MACHINE, are swallowed.
				Registry.SetValue(root + @"\Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION",
									 appName, lvl);
			}
			catch (Exception)
			{
				// Ignore failures
			}
		}

		private void cmdLoadWorkspace_Click(object sender, CommandEventArgs e)
		{
			// DefaultWorkspace is set before loading. Saved charts are reloaded only when the
			// SaveCharts setting is on.
			DefaultWorkspace = true;
			LoadWorkspace();
			if ((AppSettings.FontSettings.SaveCharts))
			{
				Loadworkspacechart();
			}
		}

		private void cmdSaveWorkspace_Click(object sender, CommandEventArgs e)
		{
			SaveWorkspaceDialog();
		}
		#endregion
	}
}
