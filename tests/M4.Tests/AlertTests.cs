using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.Forms;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// Alerts (set, fired into the log and the pop-up, listed and removed in the manager, refused),
    /// back-test, scanner, genetic algorithm, neural network, news reader, about box and chatbot.
    /// </summary>
    [Collection("Program")]
    public class AlertTests
    {
        /// <summary>
        /// All tests here drive one running main form; the Program collection keeps xUnit from
        /// running them alongside each other, so the globals they set and restore don't overlap.
        /// </summary>
        private static frmMain Main => Session.Main;

        #region Helpers

        /// <summary>Answers the next Select Symbol dialog with the exchange and symbol.</summary>
        private static void PickSymbol(string exchange, string symbol)
        {
            // The handler answers only the Select Symbol dialog and returns false for any other
            // form.
            Ui.OnDialog = form =>
            {
                var dialog = form as frmSymbolSelectionAlertsBacktest;
                if (dialog == null) return false;
                dialog.cboExng.SelectedItem = exchange;
                dialog.cboSymbol.SelectedItem = symbol;
                dialog.AddBtn.PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Calls the private menu handler by name and returns the client of the document that is
        /// then active; the cast throws if the handler activated some other window.
        /// </summary>
        private static T Menu<T>(string handler) where T : Control
        {
            return Ui.Run(() =>
            {
                Session.Call(Main, handler, null, null);
                return (T)Main.m_DocMan.ActiveDocument.Client;
            });
        }

        /// <summary>New Alert from the menu, on a contract picked with its Select Symbol button.</summary>
        private static ctlAlert NewAlert(string exchange, string symbol)
        {
            var alert = Menu<ctlAlert>("mnuAlert_Click");
            // The handler must be in place before the click, because the click is what shows the
            // dialog.
            PickSymbol(exchange, symbol);
            Ui.Run(() => Session.Field<Button>(alert, "btnAlertSelectSymbol").PerformClick());
            return alert;
        }

        private static void SetAlert(ctlAlert alert, string condition, string price)
        {
            Ui.Run(() =>
            {
                Session.Field<ComboBox>(alert, "cboCondition").SelectedItem = condition;
                Session.Field<TextBox>(alert, "Text2").Text = price;
                Session.Field<Button>(alert, "btnSetAlert").PerformClick();
            });
        }

        private static string Text(Control owner, string field) => Ui.Run(() => Session.Field<Control>(owner, field).Text);

        /// <summary>
        /// Cell values become invariant-culture text, so the asserts below don't depend on the
        /// machine's locale.
        /// </summary>
        private static List<string[]> Rows(Control owner, string grid) => Ui.Run(() =>
            Session.Field<DataGridView>(owner, grid).Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value, CultureInfo.InvariantCulture)).ToArray()).ToList());

        /// <summary>
        /// Closes the document of a window (and disposes the window unless it is a shared one). The
        /// market watch is activated first: Mono's tab control fails removing the selected tab while
        /// a control in it has the focus.
        /// </summary>
        private static void Close(Control client, bool dispose = true) => Ui.Run(() =>
        {
            Main.m_DocMan.ActiveDocument = Main.m_DocMan.Documents[0];
            Main.m_DocMan.Documents.FirstOrDefault(d => d.Client == client)?.Close();
            if (dispose && !(client is ctlChart)) client.Dispose();
        });

        /// <summary>
        /// 1-minute closes from 09:15 today for the feed's bar store of a contract, standing for a
        /// session of the feed, while the action runs; the store is put back afterwards.
        /// </summary>
        private static void WithBars(string key, double[] closes, Action action)
        {
            // The swap and the restore both lock the store itself, so they don't interleave with
            // other code that locks it.
            var store = Main.DataApi._ohlcBarData;
            List<DataManager.BarData> saved;
            lock (store)
            {
                store.TryGetValue(key, out saved);
                // 555 minutes is 09:15, so bar i is stamped 09:15 + i minutes: 16 closes run 09:15
                // to 09:30. Open, high, low and close are equal, so each bar is flat.
                store[key] = closes.Select((c, i) => new DataManager.BarData
                {
                    TradeDate = DateTime.Today.AddMinutes(555 + i), OpenPrice = c, HighPrice = c, LowPrice = c, ClosePrice = c, Volume = 100
                }).ToList();
            }
            try
            {
                action();
            }
            finally
            {
                lock (store)
                {
                    // A contract with no bars before gets its key removed rather than keeping the
                    // made-up bars.
                    if (saved == null) store.Remove(key); else store[key] = saved;
                }
            }
        }

        /// <summary>
        /// Same values on every run: a slow swing of ±150 around 4000 plus a ±20 ripple, rounded to
        /// 2 places (bar 0 is 4000), so moving averages cross several times.
        /// </summary>
        private static double[] Wave(int count) =>
            Enumerable.Range(0, count).Select(i => Math.Round(4000 + 150 * Math.Sin(i / 12.0) + 20 * Math.Sin(i * 1.7), 2)).ToArray();

        #endregion

        #region Alerts

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnAlertFiresWhenTheFeedCrossesItsPriceAndShowsInTheLogAndThePopUpWhenPromptIsOn(bool prompt)
        {
            var before = Global.AlertPromptFlag;
            Global.AlertPromptFlag = prompt;
            var alert = NewAlert("NSE", "INFY");
            try
            {
                // The live price must be showing before it is read as the base for the alert
                // price.
                Assert.True(Ui.WaitUntil(() => Text(alert, "Text3") != ""), "the alert window shows no live price");
                var ltp = double.Parse(Text(alert, "Text3"), CultureInfo.InvariantCulture);
                // a price the feed queued for another contract (the one shown before INFY was picked) is not shown
                Ui.Run(() => alert.PriceUpdate("HDFCBANK-EQ", DateTime.Now, 9999, 1));
                Assert.NotEqual("9999.00", Text(alert, "Text3"));
                // 1 % under the last price, so ">=" holds at once: a last price of 1500 gives
                // 1485.
                var price = Math.Round(ltp * 0.99, 1).ToString(CultureInfo.InvariantCulture);
                var log = Ui.Run(() => ctlAlertsLog.GetInstance(Main, Main.m_ctlData));
                var count = Rows(log, "dgvAlerts").Count;
                // Cleared so the empty check below sees only messages raised by setting the alert.
                Ui.ClearMessages();

                SetAlert(alert, ">=", price);

                Assert.Empty(Ui.Messages);
                Assert.Equal("Alert: INFY-EQ", Ui.Run(() => Main.m_DocMan.Documents.First(d => d.Client == alert).Text));
                Assert.True(Ui.WaitUntil(() => Rows(log, "dgvAlerts").Count > count), "the alert did not fire into the log");
                // The newest log entry is expected in the first row; its id in column 1 is what
                // the pop-up text is matched on.
                var row = Rows(log, "dgvAlerts")[0];
                Assert.StartsWith("Basic Alert id:", row[1]);
                Assert.Equal(new[] { "INFY-EQ", "NSE", "INFY-EQ", "BUY", price }, new[] { row[2], row[3], row[4], row[5], row[8] });
                Assert.NotNull(Ui.Run(() => Main.m_DocMan.GetDocumentByText("Generated Alerts")));
                var popups = Ui.Run(() => Application.OpenForms.OfType<NPopupNotify>().Where(p => p.ContentText.Contains(row[1] + " INFY-EQ")).ToList());
                // With prompting off the alert must still reach the log, but with no pop-up.
                Assert.Equal(prompt ? 1 : 0, popups.Count);
                Ui.Run(() => popups.ForEach(p => p.Close()));
                // Both windows are expected to be open by now; they are shared, so they are closed
                // without being disposed.
                Close(Ui.Run(() => Main.m_DocMan.GetDocumentByText("Generated Alerts").Client), false);
                Close(Ui.Run(() => Main.m_DocMan.GetDocumentByText("Alert Manager").Client), false);
            }
            finally
            {
                Global.AlertPromptFlag = before;
                Close(alert);
            }
        }

        [Fact]
        public void TheAlertManagerListsAnAlertThatHasNotFiredAndRemovesIt()
        {
            var alert = NewAlert("NSE", "INFY");
            try
            {
                // A price far above the market, so the alert stays unfired and is still listed.
                SetAlert(alert, ">=", "9999.95");
                var manager = Menu<ctlAlertManager>("mnuAlertManager_Click");
                Assert.Equal("Alert Manager", Ui.Run(() => Main.m_DocMan.ActiveDocument.Text));
                // Single fails if another alert on INFY-EQ at 9999.95 is still listed.
                var row = Rows(manager, "dgvAlerts").Single(r => r[2] == "INFY-EQ" && r[4] == "9999.95");
                Assert.Equal(new[] { "NSE", ">=", "INFY-EQ" }, new[] { row[1], row[3], row[5] });
                var id = int.Parse(row[0]);
                Assert.Contains(Ui.Run(() => Main.api1.GetBasicAlerts()), a => a.AlertId == id);

                Ui.Run(() =>
                {
                    var grid = Session.Field<DataGridView>(manager, "dgvAlerts");
                    // Only the row of this alert is selected, so Remove takes out nothing else.
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[0].Value) == row[0]).Selected = true;
                    Session.Field<Button>(manager, "btnRemove").PerformClick();
                });

                Assert.DoesNotContain(Rows(manager, "dgvAlerts"), r => r[0] == row[0]);
                Assert.DoesNotContain(Ui.Run(() => Main.api1.GetBasicAlerts()), a => a.AlertId == id);
                Close(manager, false);
            }
            finally
            {
                Close(alert);
            }
        }

        [Theory]
        [InlineData("", "1500", "Please select a symbol.")]
        [InlineData("INFY-EQ", "", "Please enter a valid price.")]
        [InlineData("INFY-EQ", "15o0", "Please enter a valid price.")]
        [InlineData("INFY-EQ", "0", "Price must be greater than zero")]
        public void AnAlertWithoutASymbolOrAValidPriceIsRefused(string symbol, string price, string message)
        {
            var alert = Menu<ctlAlert>("mnuAlert_Click");
            try
            {
                var count = Ui.Run(() => Main.api1.GetBasicAlerts().Count);
                Ui.Run(() =>
                {
                    alert.ExchangeTextBox.Text = "NSE";
                    alert.txtSymbol.Text = symbol;
                });
                Ui.ClearMessages();
                SetAlert(alert, "<=", price);
                Assert.True(Ui.WaitForMessage(message), string.Join(" | ", Ui.Messages));
                // A refused alert must not reach the API's list.
                Assert.Equal(count, Ui.Run(() => Main.api1.GetBasicAlerts().Count));
            }
            finally
            {
                Close(alert);
            }
        }

        #endregion

        #region Back-test, scanner, genetic algorithm, neural network

        [Fact]
        public void TheBackTestListsTheTradesOfTheMovingAverageCrossoverOnTheFeedsBars()
        {
            Ui.Run(() => Session.Call(Main, "mnuBackTest_Click", null, null));
            // The back-test window is reached through the main form's field, not through the
            // active document.
            var test = Main.test;
            try
            {
                PickSymbol("BSE", "TCS");
                Ui.Run(() => test.btnSymbolBackTestAdd.PerformClick());
                Assert.Equal("TCS", Text(test, "txtSymbol"));
                // fast 2 / slow 4: in at 12 (bar 5), out at 13 (bar 9); in at 12 (bar 14), closed on the last bar at 16
                WithBars("BSE_532540", new double[] { 10, 10, 10, 10, 10, 12, 14, 16, 14, 13, 10, 8, 8, 8, 12, 16 }, () => Ui.Run(() =>
                {
                    Session.Field<NumericUpDown>(test, "numFast").Value = 2;
                    Session.Field<NumericUpDown>(test, "numSlow").Value = 4;
                    Session.Field<Button>(test, "btnRun").PerformClick();
                }));
                var rows = Rows(test, "dgvTrades");
                // Profits per trade: 13 - 12 = 1 and 16 - 12 = 4.
                Assert.Equal(new[] { "12.00", "13.00", "1.00", "12.00", "16.00", "4.00" }, rows.SelectMany(r => new[] { r[1], r[3], r[4] }));
                // Net 1 + 4 = 5 per unit against an entry of 12: 5 / 12 = 41.67 %.
                Assert.Equal("16 bars, 2 trades, 2 winners, net 5.00 per unit, return 41.67 %", Text(test, "lblResult"));
            }
            finally
            {
                Close(test);
            }
        }

        [Fact]
        public void TheScannerListsTheContractsWhoseLastPriceMeetsTheCondition()
        {
            // The contract is added to the watch so the feed quotes it; the subscription is
            // dropped in finally.
            var tcs = Ui.Run(() => Main.m_ctlData.ReturnContractGivenExcgAndTrdSymbol("NSE", "TCS-EQ"));
            Ui.Run(() => Main.m_ctlData.AddSymbol(tcs));
            var scanner = Menu<ctlScanner>("mnuScanner_Click");
            try
            {
                Assert.True(Ui.WaitUntil(() => Main.DataApi.GetLatestMarketData("NSE", tcs.Token) != null), "no quote for TCS-EQ");
                Func<string, string, List<string[]>> scan = (condition, price) =>
                {
                    Ui.Run(() =>
                    {
                        Session.Field<ComboBox>(scanner, "cboExchange").SelectedItem = "NSE";
                        Session.Field<ComboBox>(scanner, "cboCondition").SelectedItem = condition;
                        Session.Field<TextBox>(scanner, "txtPrice").Text = price;
                        Session.Field<Button>(scanner, "btnScan").PerformClick();
                    });
                    return Rows(scanner, "dgvResults");
                };
                // Passes only while the feed quotes TCS-EQ at 3000 or more.
                var above = scan(">=", "3000");
                Assert.Contains(above, r => r[1] == "TCS-EQ");
                Assert.All(above, r => Assert.True(r[0] == "NSE" && double.Parse(r[2], CultureInfo.InvariantCulture) >= 3000));
                // The label counts every contract the scan returned.
                Assert.Equal(above.Count + " contracts", Text(scanner, "lblCount"));
                Assert.DoesNotContain(scan("<=", "3000"), r => r[1] == "TCS-EQ");
                Ui.ClearMessages();
                // A price that doesn't parse is refused with a message.
                scan(">=", "abc");
                Assert.True(Ui.WaitForMessage("Please enter a valid price."));
            }
            finally
            {
                Close(scanner);
                Ui.Run(() => Main.m_ctlData.RemoveAllsubscriptionsChart("NSE_" + tcs.Token));
            }
        }

        [Fact]
        public void TheGeneticAlgorithmEvolvesTheCrossoverPeriodsKeepingTheBestRuleOfEachGeneration()
        {
            var ga = Ui.Run(() =>
            {
                Session.Field<NCommand>(Main, "mnuGeneticAlgorithm").PerformClick();
                // Single fails if a genetic algorithm window is already open.
                return Main.m_DocMan.Documents.Select(d => d.Client).OfType<ctlGeneticProgramming>().Single();
            });
            try
            {
                // 240 bars here are what the result label must report.
                WithBars("BSE_532540", Wave(240), () => Ui.Run(() =>
                {
                    Session.Field<TextBox>(ga, "txtExchange").Text = "BSE";
                    Session.Field<TextBox>(ga, "txtSymbol").Text = "TCS";
                    Session.Field<NumericUpDown>(ga, "numPopulation").Value = 12;
                    Session.Field<NumericUpDown>(ga, "numGenerations").Value = 6;
                    Session.Field<Button>(ga, "btnRun").PerformClick();
                }));
                var rows = Rows(ga, "dgvGenerations");
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, rows.Select(r => r[0]));
                var returns = rows.Select(r => double.Parse(r[3], CultureInfo.InvariantCulture)).ToList();
                // Each generation keeps the best rule so far, so the best return never drops from
                // one generation to the next.
                Assert.Equal(returns.OrderBy(r => r), returns);
                // In every generation's best rule the fast period is shorter than the slow one.
                Assert.All(rows, r => Assert.True(int.Parse(r[1]) < int.Parse(r[2])));
                var best = rows.Last();
                Assert.Equal("Best rule: buy when SMA(" + best[1] + ") crosses above SMA(" + best[2] + "), return " + best[3] + " % on 240 bars", Text(ga, "lblResult"));
            }
            finally
            {
                Close(ga);
            }
        }

        [Fact]
        public void TheNeuralNetworkTrainsOnTheActiveChartsBarsAndForecastsTheNextBar()
        {
            WithBars("BSE_532540", Wave(200), () =>
            {
                // The chart is opened inside WithBars so it loads the made-up bars.
                Ui.Run(() => Main.CreateNewChart(new ChartSelection { Exchange = "BSE", Symbol = "TCS" }));
                Assert.True(Ui.WaitUntil(() => Main.m_ActiveChart != null && Main.m_ActiveChart.m_Symbol == "TCS"), "no chart");
                var chart = Main.m_ActiveChart;
                string title = null, result = null;
                // Trains, reads the result and closes the form, so the menu call returns.
                Ui.OnDialog = form =>
                {
                    if (!(form is frmNN)) return false;
                    Session.Field<Button>(form, "btnTrain").PerformClick();
                    title = Session.Field<Label>(form, "lblChart").Text;
                    result = Session.Field<TextBox>(form, "txtResult").Text;
                    form.Close();
                    return true;
                };
                try
                {
                    Ui.Run(() => Session.Call(Main, "mnuNN_Click", null, null));
                }
                finally
                {
                    // The chart is closed before the asserts, so a failing assert doesn't leave it
                    // open.
                    Close(chart);
                }
                Assert.Equal("TCS 1 Min", title);
                var lines = result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // The first line starts "Bars: N," and splitting on space and comma puts N at
                // index 1.
                var bars = int.Parse(lines[0].Split(' ', ',')[1]);
                // Allows up to three bars beyond the 200 stored.
                Assert.InRange(bars, 200, 203);
                // Each sample takes 6 bars: 200 bars give 194 samples.
                Assert.StartsWith("Bars: " + bars + ", samples: " + (bars - 6) + ", epochs: 200", lines[0]);
                // Four fifths go to training, rounded down: 194 samples give 155 for training and
                // 39 for testing.
                Assert.StartsWith("Accuracy on " + (bars - 6) * 4 / 5 + " training samples: ", lines[1]);
                Assert.StartsWith("Accuracy on " + ((bars - 6) - (bars - 6) * 4 / 5) + " test samples: ", lines[2]);
                Assert.Matches(@"^Next bar: (Up|Down) \(probability of a higher close [\d.]+ %\)$", lines[3]);
            });
        }

        #endregion

        #region News, help

        [Fact]
        public void TheNewsReaderListsTheStoriesOfTheFirstFeed()
        {
            // A file of its own, so runs don't read each other's feed.
            var feed = Path.Combine(Path.GetTempPath(), "m4-news-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(feed, "<rss><channel><item><title>Markets rally</title><link>http://127.0.0.1/a</link><pubDate>Mon, 14 Dec 2026</pubDate>"
                + "<description>Stocks rose.</description></item><item><title>Rupee steady</title><pubDate>Mon, 14 Dec 2026</pubDate></item></channel></rss>");
            var before = Global.ActiveNewsFeeds;
            // The same feed listed twice must appear only once in the feed box.
            Global.ActiveNewsFeeds = new Uri(feed).AbsoluteUri + "\r\n" + new Uri(feed).AbsoluteUri;
            NewsReader news = null;
            try
            {
                news = Menu<NewsReader>("mnuNewsReader_Click");
                Assert.Equal(1, Ui.Run(() => Session.Field<ComboBox>(news, "cboFeeds").Items.Count));
                // The feed is read in the background, so the test waits for the status line.
                Assert.True(Ui.WaitUntil(() => Text(news, "lblStatus") == "2 stories"), Text(news, "lblStatus"));
                Assert.Equal(new[] { "Markets rally", "Rupee steady" }, Rows(news, "dgvNews").Select(r => r[0]));
                // The first story's description is shown without a click; the second story has no
                // link or description.
                Assert.Equal("Stocks rose.", Text(news, "txtDescription"));
            }
            finally
            {
                Global.ActiveNewsFeeds = before;
                File.Delete(feed);
                if (news != null) Close(news);
            }
        }

        [Fact]
        public void AboutShowsTheApplicationsNameVersionAndDate()
        {
            string caption = null, text = null;
            Ui.OnDialog = form =>
            {
                if (!(form is frmHelp)) return false;
                caption = form.Text;
                text = Session.Field<Label>(form, "lblAbout").Text;
                form.Close();
                return true;
            };
            Ui.Run(() => Session.Call(Main, "mnuAbout_Click", null, null));
            Assert.Equal("About " + Global.AppName, caption);
            // The four parts are joined by CRLF.
            Assert.Equal(Global.AppName + "\r\n" + Global.AboutText + "\r\n" + Global.versiondate + "\r\n" + Global.REG_DETAILS, text);
        }

        [Fact]
        public void ChatOpensTheChatbotPageInOneWebDocument()
        {
            var before = Global.ChatBotUrl;
            // Spaces around the address must be trimmed before it is opened.
            Global.ChatBotUrl = " http://127.0.0.1/chat ";
            try
            {
                Ui.Run(() => Session.Call(Main, "mnuChatbot_Click", null, null));
                // A second click must reuse the open chat document, not add another.
                Ui.Run(() => Session.Call(Main, "mnuChatbot_Click", null, null));
                var docs = Ui.Run(() => Main.m_DocMan.Documents.Where(d => d.Text == "Chat with us").ToList());
                Assert.Single(docs);
                var web = Assert.IsType<ctlWeb>(docs[0].Client);
                Assert.Equal("http://127.0.0.1/chat", web.URL);
                Assert.Same(docs[0], Ui.Run(() => Main.m_DocMan.ActiveDocument));
                Close(web);
            }
            finally
            {
                Global.ChatBotUrl = before;
            }
        }

        #endregion
    }
}
