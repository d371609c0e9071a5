using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using Obbetro;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// The contract master and its cache, the market watch (add, remove, live quotes, keys), naming
    /// a new market watch, scrip properties and the exchange messages of the output window.
    /// </summary>
    [Collection("Program")]
    public class MarketWatchTests
    {
        /// <summary>
        /// Win32 key messages: the grid removes a symbol on a key down and jumps to a symbol on a
        /// key up, so each test sends the one its handler reacts to.
        /// </summary>
        private const int WM_KEYDOWN = 0x100, WM_KEYUP = 0x101;

        [Fact]
        public void ContractMasterIsDownloadedAndCachedAndTheNextStartReadsTheCache()
        {
            var main = Session.Main;
            var exchanges = UserProfile.Exchanges.ToList();
            // Two seconds of slack so that a cache file written in the same second as the start,
            // on a coarse file clock, still counts as written by this run.
            var started = DateTime.Now.AddSeconds(-2);

            DDFDataManager first = null, second = null;
            try
            {
                first = StartWithoutCache();
                Assert.Contains("Downloading contracts for exchange NSE", Lines(first, "Orders and Alerts"));
                foreach (var exchange in exchanges)
                    Assert.True(File.GetLastWriteTime(exchange + "_contract.bin") >= started, exchange + " cache not written");
                Ui.Run(() =>
                {
                    Assert.Equal("RELIANCE-EQ", main.ContractDictionary["NSE"]["2885"].StrTrdSymbol);
                    Assert.Equal(50, main.ContractDictionary["NFO"]["35001"].LLotSize);
                    Assert.Equal("TCS", main.NewContractDictionary[Exchange.BSE][532540].TrdSymbol);
                });

                // the next start: the cache files are there, so nothing is downloaded
                second = Ui.Run(() =>
                {
                    // Both dictionaries are emptied so the checks below can only pass on contracts
                    // read back from the cache files, not on ones left from the first start.
                    main.ContractDictionary.Clear();
                    main.NewContractDictionary.Clear();
                    return Start();
                });
                var lines = Lines(second, "Orders and Alerts");
                Assert.Contains("Reading contracts for exchange MCX", lines);
                Assert.DoesNotContain(lines, l => l.StartsWith("Downloading"));
                Ui.Run(() =>
                {
                    // Compared as sorted sets: every exchange of the profile was read and nothing
                    // else was added.
                    Assert.Equal(exchanges.OrderBy(e => e), main.ContractDictionary.Keys.OrderBy(e => e));
                    Assert.Equal(0.0025, main.ContractDictionary["CDS"]["1001"].LTickSize);
                    Assert.Equal("GOLD26DECFUT", main.ContractDictionary["MCX"]["2001"].StrTrdSymbol);
                    Assert.Equal("INFY-EQ", main.NewContractDictionary[Exchange.NSE][1594].TrdSymbol);
                });
            }
            finally
            {
                Ui.Run(() =>
                {
                    first?.Dispose();
                    second?.Dispose();
                });
            }
        }

        [Fact]
        public void CacheWrittenOnAnEarlierDayIsDownloadedAgain()
        {
            var start = Ui.Run(() =>
            {
                // SetLastWriteTime needs the file to exist, so a start writes it first if no
                // earlier test did.
                if (!File.Exists("NSE_contract.bin"))
                    Start().Dispose();
                // Backdated against the program's own clock, Global.LatestCurrentTime, because
                // that is the day the re-downloaded file is checked against.
                File.SetLastWriteTime("NSE_contract.bin", Global.LatestCurrentTime.AddDays(-1));
                return Start();
            });
            try
            {
                Assert.Contains("Downloading contracts for exchange NSE", Lines(start, "Orders and Alerts"));
                Assert.Equal(Global.LatestCurrentTime.Date, File.GetLastWriteTime("NSE_contract.bin").Date);
                // A re-download leaves no *.bk backup file behind.
                Assert.Empty(Directory.GetFiles(".", "*_contract.bin.bk"));
            }
            finally
            {
                Ui.Run(() => start.Dispose());
            }
        }

        [Fact]
        public void CacheMissingForTheLastExchangeIsDownloadedAgainAfterTheOthersWereRead()
        {
            Assert.NotNull(Session.Main);
            var last = UserProfile.Exchanges.Last();
            var start = Ui.Run(() =>
            {
                // Every other cache has to be present so that only the last exchange is
                // downloaded. A start refills any gaps before the last file is deleted.
                if (UserProfile.Exchanges.Any(e => !File.Exists(e + "_contract.bin")))
                    Start().Dispose();
                File.Delete(last + "_contract.bin");
                return Start();
            });
            try
            {
                var lines = Lines(start, "Orders and Alerts");
                Assert.Contains("Reading contracts for exchange NSE", lines);
                Assert.Contains("Downloading contracts for exchange " + last, lines);
                Assert.True(File.Exists(last + "_contract.bin"), last + " cache not written");
            }
            finally
            {
                Ui.Run(() => start.Dispose());
            }
        }

        [Fact]
        public void SymbolsAddedWithThePickersShowPricesThatMoveWithTheFeed()
        {
            var mw = NewWatch("T3Live");
            try
            {
                Add(mw, "NSE", "RELIANCE");
                Add(mw, "NSE", "TCS");
                Assert.Equal(new[] { "RELIANCE-EQ", "TCS-EQ" }, Rows(mw));
                Assert.Equal(new[] { "NSE_2885", "NSE_11536" }, Ui.Run(() => mw.m_symbols.ToArray()));
                // Quotes arrive from the feed asynchronously, so the test waits for every row to
                // get a price and then for any price to change.
                Assert.True(Ui.WaitUntil(() => Prices(mw).All(p => p != "")), "no prices");
                var first = Prices(mw);
                Assert.True(Ui.WaitUntil(() => !Prices(mw).SequenceEqual(first)), "prices did not move");
                Ui.Run(() =>
                {
                    var row = mw.dgvPrices.Rows[0];
                    Assert.Equal("RELIANCE", row.Cells["Symbol"].Value);
                    Assert.Equal("NSE", row.Cells["Exchange"].Value);
                    Assert.InRange(Convert.ToDouble(row.Cells["Last"].Value), 2000, 3000);
                });
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void LastPriceShowsItsMoveInTheColourOfTheSettings()
        {
            var mw = NewWatch("T15Colour");
            Color up = Global.MwupPrice, down = Global.MwdownPrice;
            try
            {
                // Up and down both set to magenta, so either direction of the move shows it.
                // Global is shared by the tests of the collection, so the finally restores it.
                Global.MwupPrice = Global.MwdownPrice = Color.Magenta;
                Add(mw, "NSE", "RELIANCE");
                // some text pixel of the Last cell, drawn as the grid paints it, is magenta
                Assert.True(Ui.WaitUntil(() =>
                {
                    var grid = mw.dgvPrices;
                    // With no selection, the highlight colour cannot cover the cell's text colour.
                    grid.ClearSelection();
                    var cell = grid.GetCellDisplayRectangle(grid.Columns["Last"].Index, 0, false);
                    using (var bitmap = new Bitmap(grid.Width, grid.Height))
                    {
                        grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
                        for (var x = cell.Left; x < cell.Right; x++)
                            for (var y = cell.Top; y < cell.Bottom; y++)
                            {
                                var pixel = bitmap.GetPixel(x, y);
                                // The check allows for anti-aliased text: a clearly magenta pixel
                                // has high red and blue and low green, not exactly 255, 0, 255.
                                if (pixel.R > 180 && pixel.B > 180 && pixel.G < 120) return true;
                            }
                    }
                    return false;
                }), "the price moved in another colour");
            }
            finally
            {
                Global.MwupPrice = up;
                Global.MwdownPrice = down;
                CloseWatch(mw);
            }
        }

        [Fact]
        public void AddRefusesAnEmptyPickAndASymbolAlreadyInTheWatch()
        {
            var mw = NewWatch("T3Refuse");
            try
            {
                // Add with nothing picked adds no row.
                Ui.Run(() => Session.Field<NCommand>(mw, "cmdAdd").PerformClick());
                Assert.Empty(Rows(mw));
                Add(mw, "NSE", "INFY");
                Add(mw, "NSE", "INFY");
                Assert.Equal(new[] { "INFY-EQ" }, Rows(mw));
                Assert.Equal(new[] { "NSE_1594" }, Ui.Run(() => mw.m_symbols.ToArray()));
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void WorkspaceLoadDropsUnknownSymbols()
        {
            var mw = NewWatch("T3Load");
            try
            {
                // An unknown token and an unknown exchange are mixed in with two known symbols.
                // The known ones keep their order, and the BSE row shows its trading symbol as the
                // master has it.
                var symbols = new List<string> { "NSE_999999", "NSE_1333", "XYZ_1", "BSE_500325" };
                Ui.Run(() => mw.LoadSymbols(symbols));
                Assert.Equal(new[] { "HDFCBANK-EQ", "RELIANCE" }, Rows(mw));
                Assert.Equal(new[] { "NSE_1333", "BSE_500325" }, Ui.Run(() => mw.m_symbols.ToArray()));
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void DeleteKeyRemovesTheSelectedSymbolAndItsFeed()
        {
            var main = Session.Main;
            var mw = NewWatch("T3Delete");
            try
            {
                Add(mw, "NSE", "RELIANCE");
                Add(mw, "NSE", "TCS");
                // Other watches may hold the same symbol, so the count must drop by exactly one
                // rather than to zero.
                var watching = Ui.Run(() => main.SymbolAcrossAllMktWtchDictionary["NSE_11536"]);
                Ui.Run(() =>
                {
                    Select(mw, 1);
                    Session.Send(mw.dgvPrices, WM_KEYDOWN, (int)Keys.Delete);
                });
                Assert.Equal(new[] { "RELIANCE-EQ" }, Rows(mw));
                Assert.Equal(new[] { "NSE_2885" }, Ui.Run(() => mw.m_symbols.ToArray()));
                // TryGetValue with 0 covers the entry being removed once its count reaches zero.
                Assert.Equal(watching - 1, Ui.Run(() => main.SymbolAcrossAllMktWtchDictionary.TryGetValue("NSE_11536", out var left) ? left : 0));
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void LetterKeySelectsTheSymbolStartingWithIt()
        {
            var mw = NewWatch("T3Letter");
            try
            {
                Add(mw, "NSE", "RELIANCE");
                Add(mw, "NSE", "TCS");
                Add(mw, "NSE", "INFY");
                Ui.Run(() =>
                {
                    Select(mw, 0);
                    Session.Send(mw.dgvPrices, WM_KEYUP, (int)Keys.I);
                    Assert.Equal("INFY-EQ", mw.GetSelectedTrdSymbolFromGrid());
                    Session.Send(mw.dgvPrices, WM_KEYUP, (int)Keys.T);
                    Assert.Equal("TCS-EQ", mw.GetSelectedTrdSymbolFromGrid());
                });
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void NewMarketWatchFromTheViewMenuTakesTheGivenName()
        {
            var main = Session.Main;
            // A null refusal means the name is expected to be accepted.
            NameMarketWatch("Desk 3", null);
            var doc = Ui.Run(() => main.m_DocMan.GetDocumentByText("Desk 3 MW"));
            Assert.NotNull(doc);
            var mw = (DDFDataManager)doc.Client;
            try
            {
                Ui.Run(() =>
                {
                    // The dictionary is keyed by the bare name, while the document title adds "
                    // MW".
                    Assert.Same(mw, main._ddfUserMktWtchDictionary["Desk 3"]);
                    Assert.Same(mw, main.m_ctlData);
                    Assert.Equal(UserProfile.Exchanges.Count, Session.Field<ComboBox>(mw, "cboExng").Items.Count);
                });
                Add(mw, "NSE", "TCS");
                Assert.Equal(new[] { "TCS-EQ" }, Rows(mw));
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void MarketWatchClosesFromItsTabMenuButTheDefaultOneStays()
        {
            var main = Session.Main;
            // the watch opens next to a chart
            var chart = ChartTests.OpenChart("NSE", "HDFCBANK-EQ");
            var mw = NewWatch("T15Close");
            try
            {
                Ui.Run(() =>
                {
                    var tabs = main.Controls.OfType<TabControl>().Single();
                    var menu = Session.Field<ContextMenuStrip>(main.m_DocMan, "_tabMenu");
                    // a right click in the watch (not on its tab) shows no Close
                    Session.Send(mw.dgvPrices, 0x204, 2, 60 << 16 | 20);
                    Session.Send(mw.dgvPrices, 0x205, 0, 60 << 16 | 20);
                    Assert.False(menu.Visible);
                    // Default goes first: its Close must leave it open, and closing T15Close
                    // afterwards shows the main window falling back to it.
                    foreach (var title in new[] { "Default MW", "T15Close MW" })
                    {
                        // a right click on the document's tab, then Close in its menu
                        var doc = main.m_DocMan.GetDocumentByText(title);
                        // The tab page of a document is found through its Tag. The click goes to
                        // the centre of that tab's rectangle.
                        var tab = tabs.GetTabRect(tabs.TabPages.Cast<TabPage>().ToList().FindIndex(p => p.Tag == doc));
                        Session.Send(tabs, 0x204, 2, (tab.Top + tab.Height / 2) << 16 | (tab.Left + tab.Width / 2));
                        Session.Send(tabs, 0x205, 0, (tab.Top + tab.Height / 2) << 16 | (tab.Left + tab.Width / 2));
                        Assert.True(menu.Visible);
                        menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Close").PerformClick();
                    }
                    Assert.NotNull(main.m_DocMan.GetDocumentByText("Default MW"));
                    Assert.Null(main.m_DocMan.GetDocumentByText("T15Close MW"));
                    Assert.False(main._ddfUserMktWtchDictionary.ContainsKey("T15Close"));
                    // the main window is back on the default watch
                    Assert.Same(main._ddfUserMktWtchDictionary["Default"], main.m_ctlData);
                    Assert.Equal("Default MW", main.activeMarketWatch);
                    Assert.True(Session.Field<NCommand>(main, "cmdNewChart").Enabled);
                });
            }
            finally
            {
                // The watch is already closed by now, so CloseWatch finds no document and only
                // disposes it.
                CloseWatch(mw);
                ChartTests.Close(chart);
            }
        }

        [Theory]
        [InlineData(" ", "Please provide a name before opening a new market watch.")]
        [InlineData("Desk-3", "Invalid name, please give another name to continue.")]
        public void NewMarketWatchRefusesAnEmptyOrInvalidName(string name, string message)
        {
            var main = Session.Main;
            // The document count before and after shows that a refused name opens nothing.
            var count = Ui.Run(() => main.m_DocMan.Documents.Length);
            // Cleared so a message left by an earlier test cannot satisfy the check.
            Ui.ClearMessages();
            NameMarketWatch(name, message);
            Assert.Contains(message, Ui.Messages);
            Assert.Equal(count, Ui.Run(() => main.m_DocMan.Documents.Length));
            // A blank name trims to an empty key.
            Assert.False(Ui.Run(() => main._ddfUserMktWtchDictionary.ContainsKey(name.Trim())));
        }

        [Fact]
        public void ScripPropertiesShowTheFieldsOfTheSelectedContract()
        {
            // the window lists a NewContract, read from the contract master's csv at a start
            if (!Ui.Run(() => Session.Main.NewContractDictionary.ContainsKey(Exchange.NSE)))
            {
                // Only a start that downloads fills NewContractDictionary, so the caches are
                // deleted first.
                var start = StartWithoutCache();
                Ui.Run(() => start.Dispose());
            }
            var mw = NewWatch("T3Scrip");
            try
            {
                Add(mw, "NSE", "RELIANCE");
                var form = Ui.Run(() =>
                {
                    Select(mw, 0);
                    Session.Field<NCommand>(mw, "ctmScripProperty").PerformClick();
                    return Application.OpenForms.OfType<frmScriptProperties>().Single();
                });
                try
                {
                    Assert.True(Ui.WaitUntil(() => form.Text == "ScripInfo: NSE, RELIANCE-EQ"), Ui.Run(() => form.Text));
                    var values = Ui.Run(() => Session.Field<DataGridView>(form, "scriptPropertynGridView").Rows.Cast<DataGridViewRow>()
                        .Where(r => r.Cells[0].Value != null).ToDictionary(r => (string)r.Cells[0].Value, r => Convert.ToString(r.Cells[1].Value)));
                    Assert.Equal("RELIANCE-EQ", values["Trading symbol"]);
                    Assert.Equal("2885", values["Token"]);
                    Assert.Equal("INE002A01018", values["Isin"]);
                    Assert.Equal("0.05", values["Tick size"]);
                    Assert.Equal("2940.00", values["Higher circuit limit"]);
                    Assert.Equal("1", values["Board lot qty"]);
                    // The field name is matched exactly as the form would label it.
                    Assert.False(values.ContainsKey("Intrument Name"), "instrument name is not shown for NSE");
                }
                finally
                {
                    Ui.Run(() => form.Dispose());
                }
            }
            finally
            {
                CloseWatch(mw);
            }
        }

        [Fact]
        public void ExchangeMessagesOfTheBrokerAppearInTheOutputWindow()
        {
            var main = Session.Main;
            var mw = Ui.Run(() => main._ddfUserMktWtchDictionary["Default"]);
            var before = Lines(mw, "Exchange Messages").Length;
            System.Threading.Thread.Sleep(1100); // a message of the same second as the last one shown is a repeat
            ObbetroApi.Instance(Global.data_server, Global.feed_server).Broadcaster.MarketDataSource.SubscribeExchangeMessages(new List<int> { 1 });
            Assert.True(Ui.WaitUntil(() =>
            {
                // Lines are newest first, so the first (count − before) items are the ones added
                // since the subscription.
                var added = Lines(mw, "Exchange Messages").Take(Lines(mw, "Exchange Messages").Length - before).ToList();
                return added.Any(l => l.Contains(": Normal market is ")) && added.Any(l => l.EndsWith(":NORMAL OPEN") || l.EndsWith(":NORMAL CLOSED"));
            }), string.Join(" | ", Lines(mw, "Exchange Messages")));
        }

        [Fact]
        public void ExchangeMessageContainedInTheLastOneShownIsNotRepeated()
        {
            var mw = Ui.Run(() => new DDFDataManager(Session.Main));
            try
            {
                // All four share one timestamp. The repeat and "halted", which is contained in the
                // last line shown, are dropped. "Trading resumed" is not contained in it, so it is
                // shown.
                foreach (var text in new[] { "Trading halted in XYZ", "Trading halted in XYZ", "halted", "Trading resumed in XYZ" })
                    Ui.Run(() => Session.Call(mw, "MarketDataSource_ExchangeMessageUpdateEvent",
                        new ExchangeMessage { Exchange = "NSE", Message = text, ExchangeTimeStamp = 3600 }));
                var lines = Lines(mw, "Exchange Messages");
                // The list is newest first, so the resumed line is at index 0 and the halted one
                // at index 1.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("NSE: ", lines[1]);
                Assert.EndsWith(": Trading halted in XYZ", lines[1]);
                Assert.EndsWith(": Trading resumed in XYZ", lines[0]);
            }
            finally
            {
                Ui.Run(() => mw.Dispose());
            }
        }

        /// <summary>A start with no contract cache beside the program: the contract master is downloaded.</summary>
        private static DDFDataManager StartWithoutCache()
        {
            return Ui.Run(() =>
            {
                foreach (var exchange in UserProfile.Exchanges)
                    File.Delete(exchange + "_contract.bin");
                Session.Main.ContractDictionary.Clear();
                Session.Main.NewContractDictionary.Clear();
                return Start();
            });
        }

        /// <summary>The contract load of a start (the default market watch's Load runs Initialize).</summary>
        private static DDFDataManager Start()
        {
            var mw = new DDFDataManager(Session.Main);
            // Initialize returns the load's Task, and a faulted task fails the test here.
            var load = (Task)Session.Call(mw, "Initialize");
            Assert.Null(load.Exception);
            return mw;
        }

        private static DDFDataManager NewWatch(string name) =>
            Ui.Run(() => (DDFDataManager)Session.Call(Session.Main, "AddMarketWatch", name));

        private static void CloseWatch(DDFDataManager mw)
        {
            Ui.Run(() =>
            {
                // A watch built directly, or already closed, has no document, but it is disposed
                // either way.
                var doc = Session.Main.m_DocMan.Documents.FirstOrDefault(d => d.Client == mw);
                if (doc != null)
                    Session.Main.m_DocMan.CloseDocument(doc);
                mw.Dispose();
            });
        }

        /// <summary>Picks the exchange and symbol in the symbol bar (the rest follows) and clicks Add.</summary>
        private static void Add(DDFDataManager mw, string exchange, string symbol)
        {
            Ui.Run(() =>
            {
                // The exchange is set first because it fills the symbol list that the symbol pick
                // is taken from.
                Session.Field<ComboBox>(mw, "cboExng").SelectedItem = exchange;
                Session.Field<ComboBox>(mw, "cboSymbol").SelectedItem = symbol;
                Session.Field<NCommand>(mw, "cmdAdd").PerformClick();
            });
        }

        /// <summary>View > New Market Watch, typing the name; an expected refusal closes the window after it.</summary>
        private static void NameMarketWatch(string name, string refusal)
        {
            var typed = false;
            var previous = Ui.OnDialog;
            // The hook is chained: dialogs other than the naming window go to the earlier handler,
            // and it is restored in the finally.
            Ui.OnDialog = form =>
            {
                if (!(form is FrmNameYourMktWatch))
                    return previous != null && previous(form);
                // The first sweep types the name and clicks Open. Later sweeps close the naming
                // window only once the expected refusal has been shown, so its modal loop ends.
                if (!typed)
                {
                    typed = true;
                    Session.Field<TextBox>(form, "nameYourMWTextBox").Text = name;
                    // clicked from the dialog's own loop: a message box it opens is answered by the next sweep
                    form.BeginInvoke(new MethodInvoker(Session.Field<NButton>(form, "openButton").PerformClick));
                }
                else if (refusal != null && Ui.Messages.Contains(refusal))
                    form.Close();
                return true;
            };
            try
            {
                Ui.Run(() => Session.Field<NCommand>(Session.Main, "mnumktwatch").PerformClick());
            }
            finally
            {
                Ui.OnDialog = previous;
            }
        }

        private static void Select(DDFDataManager mw, int row)
        {
            // Cleared first so that exactly one row is selected.
            mw.dgvPrices.ClearSelection();
            mw.dgvPrices.Rows[row].Selected = true;
        }

        private static string[] Rows(DDFDataManager mw) =>
            Ui.Run(() => mw.dgvPrices.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["TradingSymbol"].Value)).ToArray());

        private static string[] Prices(DDFDataManager mw) =>
            Ui.Run(() => mw.dgvPrices.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells["Last"].Value)).ToArray());

        /// <summary>The messages of a page of the market watch's output window, newest first.</summary>
        private static string[] Lines(DDFDataManager mw, string page) =>
            Ui.Run(() => ((ListView)Session.Field<TabControl>(mw.OutputWindow1, "tabOutput").TabPages.Cast<TabPage>().Single(p => p.Text == page).Controls[0])
                .Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
    }
}
