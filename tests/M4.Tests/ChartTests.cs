/*
 * Drives charts, expert advisors, the market indices window and find symbol through the running
 * main window. Most tests open a chart with OpenChart, which selects a market watch row, answers
 * the chart dialog through Ui.OnDialog and waits for a new chart document with bars. They then
 * feed ticks with Bars, which calls the data API's RealTimeUpdate, and close the chart in a
 * finally block. Dialog handlers built by Once and FileDialog are set before the command that
 * raises the dialog. Every touch of a control goes through Ui.Run on the UI thread. Settings,
 * files and the workspace a test changes are put back or deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using StockChartX;
using Xunit;

namespace M4.Tests
{
    /// <summary>Charts, expert advisors, the market indices window and find symbol.</summary>
    [Collection("Program")]
    public class ChartTests
    {
        /// <summary>
        /// The main window that every test of the Program collection shares.
        /// </summary>
        private static frmMain Main => Session.Main;
        /// <summary>
        /// The market watch that the tests add rows to and open charts from.
        /// </summary>
        private static DDFDataManager Watch => Main.m_ctlData;

        #region Helpers

        /// <summary>Clicks a command of the main window's menus or toolbars.</summary>
        private static void Cmd(string name) => Session.Field<NCommand>(Main, name).PerformClick();

        /// <summary>
        /// Builds a new list on each call, so rows added since the last call are included.
        /// </summary>
        private static List<DataGridViewRow> Rows(string trdSymbol) =>
            Watch.dgvPrices.Rows.Cast<DataGridViewRow>().Where(r => Convert.ToString(r.Cells["TradingSymbol"].Value) == trdSymbol).ToList();

        /// <summary>Selects the market watch row of the contract, adding it through find symbol when it is not there.</summary>
        private static void SelectRow(string exchange, string trdSymbol)
        {
            // A null Main fails the test here, before any UI call.
            Assert.NotNull(Main);
            Ui.Run(() =>
            {
                // Default MW is made the active document before its grid is read and changed.
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                // The contract is added only when the grid lacks it, so repeated calls never add a
                // second row.
                if (Rows(trdSymbol).Count == 0)
                    FrmFindSymbol.GetInstance(Watch, Main).AddSymbol(exchange, trdSymbol);
                // Selection is cleared first, so only this row is selected, and that row is the
                // one the chart dialog proposes.
                Watch.dgvPrices.ClearSelection();
                Rows(trdSymbol).First().Selected = true;
            });
        }

        /// <summary>Opens a chart of the row through the market watch's Chart command, as the dialog proposes it.</summary>
        internal static ctlChart OpenChart(string exchange, string trdSymbol, int interval = 1)
        {
            // The chart dialog handler records what it proposes and sets the interval before
            // pressing OK. The handler runs later through BeginInvoke, so proposed is read only
            // after the wait for the new chart.
            SelectRow(exchange, trdSymbol);
            ChartSelection proposed = null;
            Ui.OnDialog = Once<frmSelectChart>(select =>
            {
                proposed = select.Selection();
                select.numInterval.Value = interval;
                Session.Field<NButton>(select, "btnOK").PerformClick();
            });
            // The number of charts before the command tells when one more has opened.
            var count = Charts().Count;
            Ui.Run(() => Watch.ctmCharts_Click(null, EventArgs.Empty));
            Assert.True(Ui.WaitUntil(() => Charts().Count > count));
            Assert.Equal(trdSymbol, proposed.Symbol);
            // The new chart is taken as the main window's active chart once the count has grown.
            var chart = Ui.Run(() => Main.m_ActiveChart);
            // Waiting for at least one bar means Bars can start from the last bar's date.
            Assert.True(Ui.WaitUntil(() => chart.StockChartX1.RecordCount > 0));
            return chart;
        }

        /// <summary>Runs the test on a chart of the contract opened from the market watch, then closes it.</summary>
        private static void WithChart(string exchange, string trdSymbol, Action<ctlChart> test) => WithChart(exchange, trdSymbol, 1, test);

        /// <summary>
        /// The chart is closed even when the test fails, so later tests do not find it open.
        /// </summary>
        private static void WithChart(string exchange, string trdSymbol, int interval, Action<ctlChart> test)
        {
            var chart = OpenChart(exchange, trdSymbol, interval);
            try
            {
                test(chart);
            }
            finally
            {
                Close(chart);
            }
        }

        /// <summary>
        /// Lists the documents whose client is a ctlChart, read on the UI thread.
        /// </summary>
        private static List<ctlChart> Charts() => Ui.Run(() => Main.m_DocMan.Documents.Select(d => d.Client).OfType<ctlChart>().ToList());

        internal static void Close(ctlChart chart)
        {
            // A null Main fails the test here, before any UI call.
            Assert.NotNull(Main);
            // Any message box raised while the chart closes is answered No. Yes is set back
            // afterwards for the tests that follow.
            Ui.Answer = DialogResult.No;
            // (the tab control of the document stand-in fails to remove the selected last tab under Mono)
            Ui.Run(() =>
            {
                // Default MW is made active first, per the note above, so the chart's tab is not
                // the selected one when it is removed.
                Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW");
                Main.m_DocMan.CloseDocument(chart.document);
            });
            Ui.Answer = DialogResult.Yes;
        }

        /// <summary>
        /// Hands the feed's bar builder one tick a minute after the chart's last bar for each
        /// (open, high, low, close) given: four ticks in that order.
        /// </summary>
        private static void Bars(ctlChart chart, params double[][] ohlc)
        {
            // Each (open, high, low, close) array becomes four ticks at seconds 0-3 of the minute
            // after the previous bar. For example, if the last bar is at 10:00, two arrays send
            // ticks at 10:01:00-03 and 10:02:00-03. The first tick opens each bar and the last one
            // closes it.
            Ui.Run(() =>
            {
                var t = chart.StockChartX1.Bars.Last().Date;
                foreach (var bar in ohlc)
                {
                    t = t.AddMinutes(1);
                    for (int k = 0; k < 4; k++)
                        Main.DataApi.RealTimeUpdate(chart.m_Symbol, t.AddSeconds(k), bar[k], 0, true, chart.exchange, 1);
                }
            });
        }

        /// <summary>
        /// Bar i opens at from+i, with high +2, low -1 and close +1. Rising(1600, 2) gives
        /// 1600/1602/1599/1601 and then 1601/1603/1600/1602, so every close is above the close
        /// before it.
        /// </summary>
        private static double[][] Rising(double from, int count) =>
            Enumerable.Range(0, count).Select(i => new[] { from + i, from + i + 2, from + i - 1, from + i + 1 }).ToArray();

        /// <summary>Fills the first modal window of the type, once.</summary>
        private static Func<Form, bool> Once<T>(Action<T> fill) where T : Form
        {
            // The done flag lives in the closure, so only the first form of exactly type T is
            // filled. Subclasses and every later form get false. The fill is queued, so this
            // returns before fill runs.
            var done = false;
            return f =>
            {
                if (done || f.GetType() != typeof(T)) return false;
                done = true;
                // out of the sweep, so that the message boxes it raises are answered
                f.BeginInvoke(new Action(() => fill((T)f)));
                return true;
            };
        }

        /// <summary>Answers a file dialog with the path (Mono's dialog: the editable combo takes the name).</summary>
        private static Func<Form, bool> FileDialog(string path) => f =>
        {
            // Takes any form whose type name contains CommonDialog. The editable combo that is not
            // the DirComboBox gets the path, then Save or Open, whichever exists, is clicked. It
            // is not limited to one use: it answers every file dialog until OnDialog is replaced.
            if (!f.GetType().FullName.Contains("CommonDialog")) return false;
            f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && !(c.GetType().Name == "DirComboBox")).Text = path;
            f.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            return true;
        };

        private static string TempFile(string name)
        {
            // Every temp file goes into one m4charts folder under the system temp path.
            // CreateDirectory does nothing if the folder already exists.
            var dir = Path.Combine(Path.GetTempPath(), "m4charts");
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            // A file left from an earlier run is deleted, so a later File.Exists check shows this
            // run's write.
            File.Delete(path);
            return path;
        }

        #endregion

        #region Opening a chart and its bars

        [Fact]
        public void NewChartFromTheChartMenuShowsTheMarketWatchContractAndFollowsTheFeed()
        {
            // The market watch row is selected first, so the chart menu's dialog proposes INFY-EQ
            // and OK accepts it.
            SelectRow("NSE", "INFY-EQ");
            Ui.OnDialog = Once<frmSelectChart>(f => Session.Field<NButton>(f, "btnOK").PerformClick());
            var count = Charts().Count;
            Ui.Run(() => Cmd("mnuCreateChart"));
            Assert.True(Ui.WaitUntil(() => Charts().Count > count));
            var chart = Ui.Run(() => Main.m_ActiveChart);
            try
            {
                // The document title is the trading symbol followed by the interval, here "INFY-EQ
                // 1 Min".
                Assert.Equal("INFY-EQ 1 Min", Ui.Run(() => chart.document.Text));
                Assert.Equal("1594", chart._contract.Token);
                // the newest bar closes at the feed's last price, tick after tick
                var closes = new HashSet<double>();
                // Waits up to 20 seconds for two different closes, each equal to the feed's last
                // price divided by its Divisor at the time. For example, a Price of 150000 with a
                // Divisor of 100 matches a close of 1500.
                Assert.True(Ui.WaitUntil(() =>
                {
                    var quote = Main.DataApi.GetLatestMarketData("NSE", "1594");
                    var bar = chart.StockChartX1.Bars.LastOrDefault();
                    if (bar != null && quote != null && Math.Abs(bar.Close - quote.Price / quote.Divisor) < 1e-6)
                        closes.Add(bar.Close);
                    return closes.Count >= 2;
                }, 20000));
            }
            finally
            {
                Close(chart);
            }
            // After Close the chart is no longer among the documents.
            Assert.DoesNotContain(chart, Charts());
        }

        [Fact]
        public void ChartBarsGrowAMinuteAtATimeFromTheFeedsTicks()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                var count = Ui.Run(() => chart.StockChartX1.RecordCount);
                Ui.Run(() =>
                {
                    // (in one step of the UI thread, before the feed's next tick edits the last bar)
                    Bars(chart, new[] { 1620.0, 1625, 1610, 1622 }, new[] { 1622.0, 1630, 1621, 1628 });
                    // Two new bars, and the first of them holds the four prices of the first array
                    // in order.
                    Assert.Equal(count + 2, chart.StockChartX1.RecordCount);
                    var bar = chart.StockChartX1.Bars[count];
                    Assert.Equal(new[] { 1620.0, 1625, 1610, 1622 }, new[] { bar.Open, bar.High, bar.Low, bar.Close });
                    // a price far off the last close (a bad tick) is not taken
                    var t = chart.StockChartX1.Bars.Last().Date;
                    // A tick at 5000 one minute after the last bar would start a new bar if it
                    // were taken. The count and the last close of 1628 both stay unchanged.
                    Main.DataApi.RealTimeUpdate(chart.m_Symbol, t.AddMinutes(1), 5000, 0, true, "NSE", 1);
                    Assert.Equal(count + 2, chart.StockChartX1.RecordCount);
                    Assert.Equal(1628, chart.StockChartX1.Bars.Last().Close);
                });
            });
        }

        [Fact]
        public void FiveMinuteBarsStartOnTheFiveMinutesFromTheSessionOpen()
        {
            WithChart("NSE", "HDFCBANK-EQ", 5, chart =>
            {
                Ui.Run(() =>
                {
                    // The document title shows the five-minute interval picked in the chart
                    // dialog.
                    Assert.Equal("HDFCBANK-EQ 5 Min", chart.document.Text);
                    var x = chart.StockChartX1;
                    var count = x.RecordCount;
                    // ticks of tomorrow at 10:01, 10:04 and 10:05 (the session opens at 09:15)
                    var t = x.Bars.Last().Date.Date.AddDays(1).AddHours(10);
                    // Ticks at 10:01 (1621), 10:04 (1625) and 10:05 (1619).
                    foreach (var tick in new[] { Tuple.Create(1, 1621.0), Tuple.Create(4, 1625.0), Tuple.Create(5, 1619.0) })
                        Main.DataApi.RealTimeUpdate(chart.m_Symbol, t.AddMinutes(tick.Item1), tick.Item2, 0, true, "NSE", 1);
                    // 10:00 is 45 minutes, nine five-minute steps, after 09:15, so a bar starts
                    // there. The 10:01 and 10:04 ticks fall into it, and 10:05 starts the next
                    // bar.
                    Assert.Equal(new[] { t, t.AddMinutes(5) }, x.Bars.Skip(count).Select(b => b.Date));
                    // The 10:00 bar opens at 1621, reaches 1625 as high and close, and its low
                    // stays 1621.
                    Assert.Equal(new[] { 1621.0, 1625, 1621, 1625 }, new[] { x.Bars[count].Open, x.Bars[count].High, x.Bars[count].Low, x.Bars[count].Close });
                });
            });
        }

        [Fact]
        public void ChartDialogProposesTheSelectedRowsContractAndRefusesOkWithoutOne()
        {
            // An NFO contract also opens, and the chart's title is its trading symbol with the
            // interval.
            var chart = OpenChart("NFO", "NIFTY26DEC22000CE");
            Assert.Equal("NIFTY26DEC22000CE 1 Min", Ui.Run(() => chart.Title));
            Close(chart);

            var count = Charts().Count;
            Ui.ClearMessages();
            var stays = false;
            // OK is pressed with no row selected. The dialog still being visible shows OK was
            // refused, and Cancel then closes it.
            Ui.OnDialog = Once<frmSelectChart>(f =>
            {
                Session.Field<NButton>(f, "btnOK").PerformClick();
                stays = f.Visible;
                Session.Field<NButton>(f, "btnCancel").PerformClick();
            });
            Ui.Run(() =>
            {
                // With the selection cleared, the dialog has no contract to propose.
                Watch.dgvPrices.ClearSelection();
                Cmd("mnuCreateChart");
            });
            Assert.Contains("Please select a symbol.", Ui.Messages);
            Assert.True(stays);
            // No chart was opened by the refused dialog.
            Assert.Equal(count, Charts().Count);
        }

        [Fact]
        public void ChartsSymbolSearchChangesItsScrip()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                // The selection lists are set in the order exchange, instrument, symbol, trading
                // symbol, and then Add is pressed.
                Ui.OnDialog = Once<frmSymbolSelectionAlertsBacktest>(f =>
                {
                    f.cboExng.SelectedItem = "NSE";
                    f.cboInstName.SelectedItem = "EQ";
                    f.cboSymbol.SelectedItem = "TCS";
                    f.cboTrdSymbol.SelectedItem = "TCS-EQ";
                    f.AddBtn.PerformClick();
                });
                Ui.Run(() => Cmd("cmdSearchScripFixed"));
                Assert.Equal("TCS-EQ 1 Min", Ui.Run(() => chart.document.Text));
                Assert.Equal("11536", chart._contract.Token);
                // Waits until the last close is within 5% of 3550.
                Assert.True(Ui.WaitUntil(() => Math.Abs(chart.StockChartX1.Bars.Last().Close / 3550 - 1) < 0.05));
            });
        }

        #endregion

        #region Chart commands

        [Fact]
        public void ZoomScrollAndPriceStyleChangeTheView()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                // Forty rising bars give enough records to zoom and scroll.
                Bars(chart, Rising(1600, 40));
                Ui.Run(() =>
                {
                    var x = chart.StockChartX1;
                    var shown = x.VisibleRecordCount;
                    Cmd("mnuZoomIn");
                    Assert.True(x.VisibleRecordCount < shown);
                    var zoomed = x.VisibleRecordCount;
                    Cmd("mnuZoomOut");
                    Assert.True(x.VisibleRecordCount > zoomed);
                    var last = x.LastVisibleRecord;
                    Cmd("mnuScrollLeft");
                    Assert.True(x.LastVisibleRecord < last);
                    var scrolled = x.LastVisibleRecord;
                    Cmd("mnuScrollRight");
                    Assert.True(x.LastVisibleRecord > scrolled);
                    var styles = new Dictionary<string, PriceStyle> { { "Bar", PriceStyle.Bar }, { "Line", PriceStyle.Line }, { "Candle", PriceStyle.Candlestick } };
                    // The currently selected style is sorted last, because false sorts before
                    // true. Every assignment therefore changes SelectedItem and sets the chart's
                    // style.
                    foreach (var style in styles.OrderBy(p => p.Key == (string)Main.cboPriceStyleChartFixed.SelectedItem))
                    {
                        Main.cboPriceStyleChartFixed.SelectedItem = style.Key;
                        Assert.Equal(style.Value, x.PriceStyle);
                    }
                });
            });
        }

        [Fact]
        public void PatternRecognitionMarksTheCandlePatternsAndDeleteDrawingsRemovesThemOnly()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                Ui.Run(() =>
                {
                    Bars(chart,
                        new[] { 1610.0, 1611, 1600, 1601 },   // falling
                        new[] { 1600.0, 1615, 1599, 1612 },   // bullish engulfing
                        new[] { 1612.0, 1620, 1604, 1612.2 }, // doji
                        new[] { 1605.0, 1611, 1590, 1610 });  // hammer
                    // Pattern marks get keys starting with "Pattern:", and their text names the
                    // pattern.
                    Cmd("mnuPatternRecognition");
                    var marks = chart.StockChartX1.Objects.Where(o => o.Key.StartsWith("Pattern:")).Select(o => o.Text).ToList();
                    Assert.Contains("Bullish Engulfing", marks);
                    Assert.Contains("Doji", marks);
                    Assert.Contains("Hammer", marks);
                    // A hand-made object with an EA: key, which cmdDelete must leave in place.
                    chart.StockChartX1.AddObject(new ChartObject { Key = "EA:x:Buy:1", Type = PiCHARTLib.ObjectType.Text, Text = "Buy" });
                    Cmd("cmdDelete");
                    // After delete only the EA object remains, so every pattern mark was removed.
                    Assert.Equal(new[] { "EA:x:Buy:1" }, chart.StockChartX1.Objects.Select(o => o.Key));
                });
            });
        }

        [Fact]
        public void ConsensusReportGivesTheMajorityVoteOfTheIndicators()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                // Thirty rising bars, more than the 20 that SMA(20) needs.
                Bars(chart, Rising(1600, 30));
                Ui.Run(() => Cmd("mnuConsensusReport"));
                // The last open form whose title starts "Consensus Report" is the newest one. Its
                // first control holds the report text.
                var report = Ui.Run(() => Application.OpenForms.Cast<Form>().Last(f => f.Text.StartsWith("Consensus Report")));
                var text = Ui.Run(() => report.Controls[0].Text);
                Ui.Run(() => report.Close());
                // The line pads the indicator name into a column before the vote.
                Assert.Contains("Price vs SMA(20)                Buy", text);
                Assert.Contains("Consensus: Buy", text);
            });
        }

        [Fact]
        public void ChartSavesAsAnImageAndPrints()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                var file = TempFile("chart.png");
                Ui.OnDialog = FileDialog(file);
                Ui.Run(() => Cmd("mnuFileSaveImage"));
                // The image is disposed as soon as its width is read, so the file is not left
                // locked.
                Assert.True(Ui.Run(() => { using (var image = Image.FromFile(file)) return image.Width; }) >= 640);
                Ui.ClearMessages();
                Ui.Run(() => Cmd("mnuFilePrint"));
                // Printing raises no message.
                Assert.Empty(Ui.Messages);
            });
        }

        [Fact]
        public void ChartAndItsImageAreSavedInTheChartsFolderTheDialogsOffer()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                // The file dialogs are given a bare name with no folder. The files landing under
                // Charts shows that this is the folder the dialogs offer.
                var folder = Path.Combine(Ui.Run(() => Application.StartupPath), "Charts");
                // A GUID makes the name unique, so the cleanup's wildcard deletes only this test's
                // files.
                var name = "i15-" + Guid.NewGuid().ToString("N");
                try
                {
                    Ui.OnDialog = FileDialog(name + ".chart");
                    Ui.Run(() => Cmd("mnuFileSaveChart"));
                    Ui.OnDialog = FileDialog(name + ".png");
                    Ui.Run(() => Cmd("mnuFileSaveImage"));
                    Assert.True(File.Exists(Path.Combine(folder, name + ".chart")));
                    Assert.True(Ui.Run(() => { using (var image = Image.FromFile(Path.Combine(folder, name + ".png"))) return image.Width; }) >= 640);
                }
                finally
                {
                    foreach (var file in Directory.GetFiles(folder, name + ".*")) File.Delete(file);
                }
            });
        }

        [Fact]
        public void SavedChartLoadsFromDiskWithItsOlderBarsAndStyle()
        {
            var chart = OpenChart("NSE", "HDFCBANK-EQ");
            var file = TempFile("hdfc.chart");
            try
            {
                // Ten rising bars and the Line style are saved with the chart.
                Bars(chart, Rising(1600, 10));
                Ui.OnDialog = FileDialog(file);
                Ui.Run(() =>
                {
                    Main.cboPriceStyleChartFixed.SelectedItem = "Line";
                    Cmd("mnuFileSaveChart");
                });
            }
            finally
            {
                Close(chart);
            }
            Assert.True(File.Exists(file));
            var count = Charts().Count;
            // as if it was saved yesterday: its bars come before today's
            var lines = File.ReadAllLines(file);
            // Each line after "Bars" begins with a fourteen-digit yyyyMMddHHmmss stamp, which is
            // moved back one day while the rest of the line is kept. A bar at 10:00 today becomes
            // 10:00 yesterday.
            for (int i = Array.IndexOf(lines, "Bars") + 1; i < lines.Length; i++)
                lines[i] = DateTime.ParseExact(lines[i].Substring(0, 14), "yyyyMMddHHmmss", null).AddDays(-1).ToString("yyyyMMddHHmmss") + lines[i].Substring(14);
            File.WriteAllLines(file, lines);
            Ui.OnDialog = FileDialog(file);
            Ui.Run(() => Cmd("mnuFileLoadChart"));
            Assert.True(Ui.WaitUntil(() => Charts().Count > count));
            var loaded = Ui.Run(() => Main.m_ActiveChart);
            try
            {
                Assert.Equal("HDFCBANK-EQ 1 Min", Ui.Run(() => loaded.document.Text));
                // At least 12 records are expected, the ten rising bars among them.
                Assert.True(Ui.Run(() => loaded.StockChartX1.RecordCount) >= 12);
                Assert.Equal(PriceStyle.Line, Ui.Run(() => loaded.StockChartX1.PriceStyle));
            }
            finally
            {
                Close(loaded);
            }

            // the start, with the settings' SaveCharts on, loads the charts of the workspace once
            // (a chart it can't read is reported once)
            var workspace = Path.Combine(Ui.Run(() => Application.StartupPath), "default.workspace");
            // The workspace file's text, or null if it does not exist, is kept so it can be
            // restored.
            var before = File.Exists(workspace) ? File.ReadAllText(workspace) : null;
            bool saveCharts = Main.AppSettings.FontSettings.SaveCharts, bridgeUser = Global.PUser;
            var broken = TempFile("broken.chart");
            count = Charts().Count;
            try
            {
                // A chart file whose bar line has "x" where the timestamp should be.
                File.WriteAllLines(broken, new[] { "Bars", "x,1,1,1,1,1" });
                // The workspace names the saved chart and the broken one after its Charts heading.
                File.WriteAllLines(workspace, new[] { "Charts", file, broken });
                Main.AppSettings.FontSettings.SaveCharts = true;
                Global.PUser = false; // (the bridge tests start the bridge on a free port)
                Ui.ClearMessages();
                Ui.Run(() => Main.LoadingCustomWorkspacewithSavedCharts());
                Func<int> reported = () => Ui.Messages.Count(m => m.StartsWith("Unable to load the chart"));
                // A one-second wait for a second report or a second chart. It is expected to time
                // out, which shows each happened only once.
                Assert.False(Ui.WaitUntil(() => reported() > 1 || Charts().Count > count + 1, 1000));
                // One more chart and one report, compared as one string such as "3 1".
                Assert.Equal((count + 1) + " 1", Charts().Count + " " + reported());
            }
            finally
            {
                Main.AppSettings.FontSettings.SaveCharts = saveCharts;
                Global.PUser = bridgeUser;
                // Restores the workspace text, or deletes the file if there was none before.
                if (before == null) File.Delete(workspace); else File.WriteAllText(workspace, before);
                File.Delete(broken);
                // Closes every chart beyond the count taken before the load.
                foreach (var opened in Charts().Skip(count)) Close(opened);
            }
        }

        [Fact]
        public void PoppedOutChartGoesBackToItsDocumentWhenItsWindowCloses()
        {
            WithChart("NSE", "HDFCBANK-EQ", chart =>
            {
                // The chart's parent before the pop-out is the one it must return to.
                var parent = Ui.Run(() => chart.Parent);
                Ui.Run(() => Cmd("mnuPopoutChart"));
                var window = Ui.Run(() => chart.Parent as frmPopoutChart);
                Assert.NotNull(window);
                // The pop-out window is now the chart's parent, and the chart reports PoppedOut.
                Assert.True(Ui.Run(() => window.Visible && chart.PoppedOut));
                Assert.Equal("HDFCBANK-EQ 1 Min", Ui.Run(() => window.Text));
                Ui.Run(() => window.Close());
                Assert.Same(parent, Ui.Run(() => chart.Parent));
                Assert.False(chart.PoppedOut);
            });
        }

        [Fact]
        public void TemplateSavedFromOneChartBringsItsDrawingsToAnother()
        {
            var first = OpenChart("NSE", "HDFCBANK-EQ");
            var second = OpenChart("NSE", "TCS-EQ");
            var template = TempFile("t8.sct");
            try
            {
                Ui.Run(() =>
                {
                    // (recognised before the feed's next tick edits the last bar)
                    Bars(first, new[] { 1610.0, 1611, 1600, 1601 }, new[] { 1600.0, 1615, 1599, 1612 });
                    // The first chart's document is made active so the command marks its patterns.
                    Main.m_DocMan.ActiveDocument = first.document;
                    Cmd("mnuPatternRecognition");
                });
                Ui.OnDialog = FileDialog(template);
                // The template saved from the first chart holds its drawings, including the
                // pattern marks.
                Ui.Run(() => Cmd("mnuFileSaveTemplate"));
                Assert.True(File.Exists(template));
                Ui.OnDialog = FileDialog(template);
                Ui.Run(() =>
                {
                    // The second chart is made active, so the template is applied to it.
                    Main.m_DocMan.ActiveDocument = second.document;
                    Cmd("mnuApplyTemplate");
                });
                Assert.Contains("Bullish Engulfing", Ui.Run(() => second.StockChartX1.Objects.Select(o => o.Text).ToList()));
            }
            finally
            {
                Close(first);
                Close(second);
            }
        }

        #endregion

        #region Expert advisors

        [Fact]
        public void ExpertAdvisorIsSavedListedAppliedToTheChartAndRemoved()
        {
            const string name = "T8 Rising";
            var chart = OpenChart("NSE", "HDFCBANK-EQ");
            try
            {
                // Five rising bars, so the buy script, close above the previous close, holds on
                // the latest bar.
                Bars(chart, Rising(1600, 5));
                Ui.OnDialog = Once<frmExpertAdvisors>(f =>
                {
                    f.txtName.Text = name;
                    f.txtBuyScript.Text = "CLOSE > REF(CLOSE,1)";
                    f.txtSellScript.Text = "CLOSE < REF(CLOSE,1)";
                    f.txtMessage.Text = "Price [up|down]";
                    f.btnSave.PerformClick();
                    f.btnClose.PerformClick();
                });
                Ui.Run(() => Cmd("mnuCreateExpertAdvisor"));
                // Saving adds the advisor to the main window's list of expert advisors.
                Assert.Contains(name, Ui.Run(() => Main.m_ExpertAdvisors.Keys.ToList()));

                // Each call builds a new Once handler that checks or unchecks the advisor and then
                // presses Apply.
                Action<bool> apply = on => Ui.OnDialog = Once<frmExpertAdvisors>(f =>
                {
                    f.lstExpertAdvisors.SetItemChecked(f.lstExpertAdvisors.Items.IndexOf(name), on);
                    f.btnApply.PerformClick();
                });
                apply(true);
                Ui.Run(() => Cmd("mnuApplyExpertAdvisor"));
                Assert.True(Ui.Run(() => chart.FindExpertAdvisor(name)));
                // Applying marks a Buy signal as an object whose key starts "EA:" and the
                // advisor's name.
                Assert.Contains("Buy", Ui.Run(() => chart.StockChartX1.Objects.Where(o => o.Key.StartsWith("EA:" + name)).Select(o => o.Text).ToList()));
                apply(false);
                Ui.Run(() => Cmd("mnuApplyExpertAdvisor"));
                Assert.False(Ui.Run(() => chart.FindExpertAdvisor(name)));
                // Removing the advisor takes away every EA: object.
                Assert.DoesNotContain(Ui.Run(() => chart.StockChartX1.Objects.ToList()), o => o.Key.StartsWith("EA:"));
            }
            finally
            {
                Close(chart);
                // The advisor is deleted through the manage dialog even when the test fails, so it
                // does not stay saved.
                Ui.OnDialog = Once<frmEditExpertAdvisor>(f =>
                {
                    f.lstExpertAdvisors.SelectedItem = name;
                    f.btnDelete.PerformClick();
                    f.btnClose.PerformClick();
                });
                Ui.Run(() => Cmd("mnuManageExpertAdvisors"));
            }
            Assert.DoesNotContain(name, Ui.Run(() => Main.m_ExpertAdvisors.Keys.ToList()));
        }

        [Theory]
        [InlineData("", "CLOSE > 1", "Please enter a name and a buy or sell script.")]
        [InlineData("T8 Bad", "", "Please enter a name and a buy or sell script.")]
        [InlineData("T8 Bad", "CLOSE >", "The expert advisor was not saved: Unexpected end of script")]
        [InlineData("T8 Bad", "AVG(CLOSE,3) > 1", "The expert advisor was not saved: Unknown function 'AVG' in script")]
        [InlineData("T8 Bad", "(CLOSE > 1", "The expert advisor was not saved: ')' expected in script")]
        public void ExpertAdvisorWithoutNameOrWithABadScriptIsNotSaved(string name, string buy, string message)
        {
            Assert.NotNull(Main);
            Ui.ClearMessages();
            var saved = Ui.Run(() =>
            {
                // A new dialog over an empty dictionary. SaveExpertAdvisor returns false and shows
                // exactly one message for each bad case.
                using (var f = new frmExpertAdvisors(new Dictionary<string, ExpertAdvisor>(), true, null))
                {
                    f.txtName.Text = name;
                    f.txtBuyScript.Text = buy;
                    return f.SaveExpertAdvisor();
                }
            });
            Assert.False(saved);
            Assert.Equal(new[] { message }, Ui.Messages);
            // The bad advisor was not written to the advisors stored on disk.
            Assert.DoesNotContain("T8 Bad", new ExpertAdvisorIO().LoadExpertAdvisors().Keys);
        }

        /// <summary>Five bars (open, close), high and low half a point beyond, volume 500.</summary>
        private static readonly List<DataManager.BarData> Five = new[] { (10.0, 10.5), (10.5, 11.0), (11.0, 9.0), (9.0, 8.0), (8.0, 12.0) }
            .Select(b => new DataManager.BarData { OpenPrice = b.Item1, ClosePrice = b.Item2, HighPrice = Math.Max(b.Item1, b.Item2) + 0.5, LowPrice = Math.Min(b.Item1, b.Item2) - 0.5, Volume = 500 })
            .ToList();

        /// <summary>
        /// The closes of Five are 10.5, 11, 9, 8, 12. At bar 4 the close of 12 tops SMA3 ≈ 9.67
        /// after bar 3 was below 9.33, so CROSSOVER holds there and not at 3. MAX(HIGH,3) 12.5 −
        /// MIN(LOW,3) 7.5 = 5. At bar 2 the close of 9 is below 11, so NOT gives false. Ten bars
        /// are not available for SMA(CLOSE,10). At bar 3 the changes +0.5, −2, −1 put RSI(3) near
        /// 14 with plain averages.
        /// </summary>
        [Theory]
        [InlineData("CLOSE > OPEN", 4, true)]
        [InlineData("CLOSE > OPEN", 3, false)]
        [InlineData("CROSSOVER(CLOSE, SMA(CLOSE,3))", 4, true)]
        [InlineData("CROSSOVER(CLOSE, SMA(CLOSE,3))", 3, false)]
        [InlineData("RSI(CLOSE,3) < 30 AND VOLUME >= 500", 3, true)]
        [InlineData("MAX(HIGH,3) - MIN(LOW,3) > 3 OR 1 = 0", 4, true)]
        [InlineData("NOT CLOSE < REF(CLOSE,1)", 2, false)]
        [InlineData("SMA(CLOSE,10) > 0", 4, false)]
        [InlineData("", 4, false)]
        public void ExpertAdvisorScriptHoldsOnABarAsWritten(string script, int bar, bool signal)
        {
            // Only the buy script is set, and it is tested on the given bar of Five.
            var ea = new ExpertAdvisor { BuyScript = script };
            Assert.Equal(signal, ea.IsSignal(ExpertAdvisor.BuyOrSell.Buy, Five, bar));
        }

        [Theory]
        [InlineData("Price [up|down] now", ExpertAdvisor.BuyOrSell.Buy, "Buy : Price up now")]
        [InlineData("Price [up|down] now", ExpertAdvisor.BuyOrSell.Sell, "Sell : Price down now")]
        [InlineData("[note] here", ExpertAdvisor.BuyOrSell.Sell, "Sell : note here")]
        public void ExpertAdvisorMessageTakesTheBuyOrSellWordOfEachBracket(string message, ExpertAdvisor.BuyOrSell side, string text)
        {
            // The side word and " : " go first. Each [a|b] bracket takes a on Buy and b on Sell,
            // and a bracket without "|" keeps its text on either side.
            Assert.Equal(text, new ExpertAdvisor { Message = message }.ParseMessage(side));
        }

        #endregion

        #region Indices and find symbol

        [Fact]
        public void MarketIndicesWindowShowsTheIndicesChosenInTheSettings()
        {
            Assert.NotNull(Main);
            // The settings objects are kept so the finally block can put them back, because the
            // settings dialog replaces them.
            var settings = Main.UserApplicationSettings;
            var appSettings = Main.AppSettings;
            var indices = Ui.Run(() => frmMarketIndices.Instance(Main, Watch));
            try
            {
                // with no user settings file the View menu has no indices to show
                Ui.Run(() => { Main.UserApplicationSettings = null; Cmd("mnuViewIndices"); });
                Assert.False(Ui.Run(() => indices.Visible));

                // The settings dialog turns on the indices window for two indices and saves.
                Ui.OnDialog = Once<frmSettings>(f =>
                {
                    Session.Field<NCheckBox>(f, "chkShowMarketIndices").Checked = true;
                    Session.Field<NTextBox>(f, "txtMarketIndices").Text = "NSE:NIFTY 50,BSE:SENSEX";
                    Session.Field<NButton>(f, "btnSave").PerformClick();
                });
                Ui.Run(() => Cmd("mnuUserSettings"));
                Assert.True(Ui.Run(() => indices.Visible));
                // Reads the Value cell of the named index's row. A cell that does not parse counts
                // as 0.
                Func<string, double> value = index => Ui.Run(() => indices.nDataGridView1.Rows.Cast<DataGridViewRow>()
                    .Where(r => (string)r.Cells["Index"].Value == index).Select(r => double.TryParse(Convert.ToString(r.Cells["Value"].Value), out var v) ? v : 0).Single());
                // Waits until each index is within 5% of 22100 and 73000 respectively.
                Assert.True(Ui.WaitUntil(() => Math.Abs(value("NIFTY 50") / 22100 - 1) < 0.05 && Math.Abs(value("SENSEX") / 73000 - 1) < 0.05));

                // the View menu hides it and stops its feed, then shows it again
                Ui.Run(() => Cmd("mnuViewIndices"));
                Assert.False(Ui.Run(() => indices.Visible || Main.mnuViewIndices.Checked));
                // Hiding empties the grid. Showing it again brings back the two rows.
                Assert.Equal(0, Ui.Run(() => indices.nDataGridView1.Rows.Count));
                Ui.Run(() => Cmd("mnuViewIndices"));
                Assert.True(Ui.Run(() => indices.Visible && indices.nDataGridView1.Rows.Count == 2));
            }
            finally
            {
                Ui.Run(() =>
                {
                    // Hides the window if it is still shown, and restores the settings objects.
                    if (indices.Visible) Cmd("mnuViewIndices");
                    Main.UserApplicationSettings = settings;
                    Main.AppSettings = appSettings;
                });
                // Deletes the user settings file that the dialog's Save wrote.
                File.Delete(Path.Combine(Application.StartupPath, "Res", "userSettings.xml"));
            }
        }

        [Fact]
        public void MarketIndicesWindowKeepsTheSizeItWasLeftAtWhenTheNextStartRestoresIt()
        {
            var indices = Main.AppSettings.MarketIndicesSettings;
            // The current indices settings and the saved last size are kept so the finally block
            // can restore them.
            bool show = indices.ShowMarketIndices;
            var map = indices.MarketIndicesMap;
            var size = Properties.Settings.Default.LastSizeMarketIndices;
            try
            {
                Ui.Run(() =>
                {
                    indices.ShowMarketIndices = true;
                    indices.MarketIndicesMap = new Dictionary<string, List<string>> { { "NSE", new List<string> { "NIFTY 50" } } };
                    // The size left by the last start.
                    Properties.Settings.Default.LastSizeMarketIndices = new Size(520, 180);
                    frmMarketIndices.Instance(Main, Watch).Close();
                    frmMarketIndices.Instance(Main, Watch).Dispose();   // the window of the last start
                    // the start's restore of the indices window
                    using (var settings = frmSettings.GetInstance(Main, Watch, null, null))
                        settings.Marketindicesrestore(false);
                    // The restore opens the window at the 520 by 180 size stored in the settings.
                    Assert.Equal(new Size(520, 180), frmMarketIndices.Instance(Main, Watch).Size);
                });
            }
            finally
            {
                Ui.Run(() =>
                {
                    frmMarketIndices.Instance(Main, Watch).Close();
                    indices.ShowMarketIndices = show;
                    indices.MarketIndicesMap = map;
                    Properties.Settings.Default.LastSizeMarketIndices = size;
                });
            }
        }

        [Fact]
        public void FindSymbolAddsAKnownSymbolToTheMarketWatchAndRefusesAnUnknownOne()
        {
            Assert.NotNull(Main);
            Ui.Run(() => Main.m_DocMan.ActiveDocument = Main.m_DocMan.GetDocumentByText("Default MW"));
            Ui.Run(() => Cmd("mnuFileSymbol"));
            // The menu opens exactly one find symbol window.
            var find = Ui.Run(() => Application.OpenForms.OfType<FrmFindSymbol>().Single());
            try
            {
                Ui.Run(() =>
                {
                    Assert.True(find.Visible);
                    // Typing filters the results, and the first row is the USDINR26DECFUT
                    // contract.
                    find.txtSymbol.Text = "USDINR";
                    Assert.Equal("USDINR26DECFUT", find.dgvResults.Rows[0].Cells["TradingSymbol"].Value);
                    find.btnAdd.PerformClick();
                    // Add puts exactly one row of that contract in the watch.
                    Assert.Single(Rows("USDINR26DECFUT"));
                    var rows = Watch.dgvPrices.Rows.Count;
                    find.txtSymbol.Text = "NOSUCHSYMBOL";
                    // An unknown symbol leaves no results. Add then only sets the status text, and
                    // the watch's row count stays the same.
                    Assert.Equal(0, find.dgvResults.Rows.Count);
                    find.btnAdd.PerformClick();
                    Assert.Equal("Symbol not found: NOSUCHSYMBOL", find.lblStatus.Text);
                    Assert.Equal(rows, Watch.dgvPrices.Rows.Count);
                });
            }
            finally
            {
                Ui.Run(() => find.Close());
            }
        }

        #endregion
    }
}
