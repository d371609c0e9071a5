/*
 * Drives the running program's order and snap-quote windows end to end. Each test selects a
 * contract row in the default market watch, opens a window through the same menu command, context
 * command or key the program uses, fills its controls, submits, and then checks what comes back.
 * Updates wraps an action so that the broker's order-update events raised meanwhile are gathered
 * until a test-specific predicate holds; it then detaches its handler and closes every visible
 * order and snap-quote window. Control work runs inside Ui.Run, waits go through Ui.WaitUntil, and
 * Session.Field and Session.Call reach members by name. Being in the Program collection, these
 * tests do not run in parallel with the others that share the program instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using M4.Forms;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Obbetro;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// The order window (new, cover, bracket, after-market, two- and three-leg orders, modify) and the
    /// snap quote, each run from where the program opens it.
    /// </summary>
    [Collection("Program")]
    public class OrderTests
    {
        /// <summary>
        /// Both properties are read afresh on each use, so Watch is always the main window's
        /// current entry under the "Default" key.
        /// </summary>
        static frmMain Main => Session.Main;
        static DDFDataManager Watch => Session.Main._ddfUserMktWtchDictionary["Default"];

        /// <summary>
        /// Adds a contract to the default market watch (as the find-symbol window does), selects its
        /// row, makes the watch active and waits for the row's first quote.
        /// </summary>
        static void Select(string exchange, string trdSymbol)
        {
            var main = Main;
            DataGridViewRow found = null;
            Ui.Run(() =>
            {
                // The Default MW tab is brought to the front first; the first test shows that menu
                // commands do nothing while a tab that is not a market watch is active.
                main.m_DocMan.ActiveDocument = main.m_DocMan.GetDocumentByText("Default MW");
                var find = FrmFindSymbol.GetInstance(Watch, main);
                find.AddSymbol(exchange, trdSymbol);
                // Only AddSymbol of the find-symbol window is used, and the instance is disposed
                // straight after.
                find.Dispose();
                var grid = Watch.dgvPrices;
                // First throws if no row carries the trading symbol, so a failed add fails the
                // test here rather than as a timeout in the wait below.
                var row = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["TradingSymbol"].Value == trdSymbol);
                // Clearing the selection and setting CurrentCell before selecting leaves this row
                // as the only selected one, the row that the context commands and keys act on.
                grid.ClearSelection();
                grid.CurrentCell = row.Cells["TradingSymbol"];
                row.Selected = true;
                found = row;
            });
            double ask;
            // The wait keeps going while the Ask cell is empty, non-numeric or zero, so a test
            // starts only after the row has a live ask.
            Ui.WaitUntil(() => double.TryParse(Convert.ToString(found.Cells["Ask"].Value), out ask) && ask > 0);
        }

        /// <summary>
        /// Returns the last visible form of that type in Application.OpenForms, or null when none
        /// is visible; the first test relies on that null.
        /// </summary>
        static T Shown<T>() where T : Form => Ui.Run(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible));

        /// <summary>
        /// Reads a member of the form by its name through Session.Field, for controls the tests
        /// cannot reach directly.
        /// </summary>
        static T F<T>(object form, string name) => Session.Field<T>(form, name);

        /// <summary>
        /// Fires a named NCommand of the owner as if it had been clicked; the owner is the watch
        /// for context commands and Main for main-menu ones.
        /// </summary>
        static void Click(object owner, string command) => Ui.Run(() => F<NCommand>(owner, command).PerformClick());

        /// <summary>
        /// New orders submit with btnSubmit; the modify tests pass btnModify instead.
        /// </summary>
        static void Submit(frmOrder order, string button = "btnSubmit") => Ui.Run(() => F<Button>(order, button).PerformClick());

        static void CloseAll()
        {
            Ui.Run(() =>
            {
                // ToList copies the matching forms before any is closed, because closing a form
                // changes Application.OpenForms while it is being walked.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && (f is frmOrder || f is frmSnapQuote)).ToList())
                    form.Close();
            });
        }

        /// <summary>Runs the action and collects the broker's order updates until <paramref name="done"/> holds for them.</summary>
        static List<OrderUpdate> Updates(Action action, Func<List<OrderUpdate>, bool> done)
        {
            // The list is locked on every add and read because the feed's event and the waiting
            // test touch it separately.
            var updates = new List<OrderUpdate>();
            Action<OrderUpdate> add = u => { lock (updates) updates.Add(u); };
            var feed = Main._octopusInstance.MarketDataSource;
            // Subscribing before the action runs keeps an update that returns quickly from being
            // missed.
            feed.OrderUpdateEvent += add;
            try
            {
                action();
                // The predicate sees the list under the same lock, so it never sees a half-done
                // Add; a copy is returned so that events arriving before the handler is removed
                // cannot change what the caller asserts on.
                Ui.WaitUntil(() => { lock (updates) return done(updates); });
                lock (updates) return updates.ToList();
            }
            finally
            {
                // Detaching in finally leaves no handler behind when the action or the wait
                // throws, and CloseAll clears the windows the action opened.
                feed.OrderUpdateEvent -= add;
                CloseAll();
            }
        }

        /// <summary>
        /// Symbol and side must always match; a null status or product drops that filter, so Has(u,
        /// "TCS", "BUY") accepts a TCS buy in any status.
        /// </summary>
        static bool Has(List<OrderUpdate> updates, string trdSymbol, string side, string status = null, string product = null) =>
            updates.Any(u => u.TradingSymbol == trdSymbol && u.OrderSide == side && (status == null || u.OrderStatus == status) && (product == null || u.Product == product));

        [Fact]
        public void BuyAndSellOrdersFromTheMainMenuReachTheBrokerAndComeBack()
        {
            // The wait ends only when both the equity buy and the futures sell have a CONFIRMED
            // update, so the asserts below look at confirmed orders.
            var updates = Updates(() =>
            {
                Select("NSE", "RELIANCE-EQ");
                Ui.Run(() => Main.mnuBuyorder.PerformClick());
                var buy = Shown<frmOrder>();
                // The buy menu opens the window with Buy ticked and the symbol box showing the
                // name without the -EQ suffix.
                Assert.True(Ui.Run(() => buy.rboBuy.Checked && F<ComboBox>(buy, "cboSymbol").Text == "RELIANCE"));
                Ui.Run(() => buy.txtQty.Text = "2");
                Submit(buy);
                Select("NFO", "NIFTY26DECFUT");
                Ui.Run(() => Main.mnuSellOrder.PerformClick());
                var sell = Shown<frmOrder>();
                // For the NFO future, the sell window opens with NRML as the product.
                Assert.True(Ui.Run(() => sell.rboSell.Checked && sell.cboProduct.Text == "NRML"));
                Ui.Run(() => sell.txtQty.Text = "100");
                Submit(sell);
            }, u => Has(u, "RELIANCE-EQ", "BUY", "CONFIRMED") && Has(u, "NIFTY26DECFUT", "SELL", "CONFIRMED"));

            // The equity buy goes out as LIMIT with the quantity of two that was typed, and the
            // future keeps quantity 100 and product NRML.
            Assert.Contains(updates, u => u.TradingSymbol == "RELIANCE-EQ" && u.Quantity == 2 && u.OrderType == "LIMIT");
            Assert.Contains(updates, u => u.TradingSymbol == "NIFTY26DECFUT" && u.Quantity == 100 && u.Product == "NRML");

            // with a tab that is no market watch in front, the menu opens nothing and the main window keeps its market watch
            Ui.Run(() => Main.mnuOrderbook.PerformClick());
            // The order book is now the active tab, so this is the click that must open nothing.
            Ui.Run(() => Main.mnuBuyorder.PerformClick());
            Assert.Same(Watch, Ui.Run(() => Main.m_ctlData));
            Assert.Null(Shown<frmOrder>());
        }

        [Fact]
        public void MarketWatchMenuAndKeysOpenTheOrderWindowForTheSelectedRow()
        {
            try
            {
                Select("NSE", "INFY-EQ");
                // ctmBuy is the watch's context command, and F2 through TrappedKeyDown is the key
                // path; both act on the row that Select left selected.
                Click(Watch, "ctmBuy");
                var order = Shown<frmOrder>();
                // Symbol and side are joined into one string so that a single Ui.Run reads both
                // and a failing assert shows both.
                Assert.Equal("INFY True", Ui.Run(() => F<ComboBox>(order, "cboSymbol").Text + " " + order.rboBuy.Checked));
                Ui.Run(() => order.Close());
                Ui.Run(() => Session.Call(Watch, "TrappedKeyDown", new KeyEventArgs(Keys.F2)));
                order = Shown<frmOrder>();
                Assert.Equal("INFY True", Ui.Run(() => F<ComboBox>(order, "cboSymbol").Text + " " + order.rboSell.Checked));
            }
            finally
            {
                // Outside Updates, closing the windows falls to this finally, so a failed assert
                // does not leave an order window for the next test.
                CloseAll();
            }
        }

        [Fact]
        public void CoverOrderGoesWithItsStopLossTrigger()
        {
            string trigger = null;
            // The wait ends once any CO SELL update is seen; the asserts then look for the BUY at
            // 2500 with the window's trigger and for the SELL as SLM.
            var updates = Updates(() =>
            {
                Select("NSE", "RELIANCE-EQ");
                Click(Watch, "ctmCoverOrderBuy");
                var order = Shown<frmOrder>();
                // The cover window fills its trigger box after it opens, so the test waits for a
                // value before reading it.
                Ui.WaitUntil(() => F<TextBox>(order, "txtCoTriggerPrice").Text != "");
                trigger = Ui.Run(() => F<TextBox>(order, "txtCoTriggerPrice").Text);
                // A limit of 0 is below the trigger, which the window refuses with a message
                // naming both prices; ClearMessages makes the wait see only the message from this
                // submit.
                Ui.Run(() => order.txtPrice.Text = "0");
                Ui.ClearMessages();
                Submit(order);
                Assert.True(Ui.WaitForMessage("Trigger Price " + trigger + " cannot be greater than Limit Price 0."));
                Ui.Run(() => order.txtPrice.Text = "2500");
                Submit(order);
            }, u => Has(u, "RELIANCE-EQ", "SELL", null, "CO"));

            // The trigger the broker must echo is the window's own text parsed, so "2450.5" in the
            // box has to come back as 2450.5.
            Assert.Contains(updates, u => u.Product == "CO" && u.OrderSide == "BUY" && u.Price == 2500 && u.TriggerPrice == double.Parse(trigger));
            Assert.Contains(updates, u => u.Product == "CO" && u.OrderSide == "SELL" && u.OrderType == "SLM");
        }

        [Fact]
        public void CoverOrdersStopLossLegIsModifiedFromTheOrderBook()
        {
            // The order book instance is fetched before the action so that its PendingOrders map
            // can be polled once the menu shows it.
            var book = Ui.Run(() => OrderBook.GetInstance(Main, Watch));
            string leg = null;
            double trigger = 0;
            var updates = Updates(() =>
            {
                Select("NSE", "RELIANCE-EQ");
                Click(Watch, "ctmCoverOrderBuy");
                var order = Shown<frmOrder>();
                Ui.WaitUntil(() => F<TextBox>(order, "txtCoTriggerPrice").Text != "");
                Ui.Run(() => order.txtPrice.Text = "2500");
                Submit(order);
                Ui.Run(() => Main.mnuOrderbook.PerformClick());
                // Waits for a pending CO SELL on the symbol, which is the stop-loss side of the
                // buy just placed.
                Assert.True(Ui.WaitUntil(() => book.PendingOrders.Values.Any(o => o.TrdSymbol == "RELIANCE-EQ" && o.ProdTypeStr == "CO" && o.OrdSide == M4.DataFeed.Order.Side.SELL)));
                Ui.Run(() =>
                {
                    // Last takes the newest matching leg, since the shared program may already
                    // hold other pending CO sells on the same symbol.
                    leg = book.PendingOrders.Values.Last(o => o.TrdSymbol == "RELIANCE-EQ" && o.ProdTypeStr == "CO" && o.OrdSide == M4.DataFeed.Order.Side.SELL).OmsOrderId;
                    var grid = F<DataGridView>(book, "dgvPending");
                    grid.ClearSelection();
                    // The grid row is found by the OMS id in its POmsOrderID cell and selected
                    // alone; btnModify then opens the order window for that row.
                    grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["POmsOrderID"].Value) == leg).Selected = true;
                    F<Button>(book, "btnModify").PerformClick();
                });
                var modify = Shown<frmOrder>();
                Ui.Run(() =>
                {
                    Assert.Equal("CO", modify.cboProduct.SelectedItem);
                    // a key in the window (its key handler reads the product)
                    Session.Send(F<TextBox>(modify, "txtCoTriggerPrice"), 0x100, (int)Keys.Decimal);
                });
                // a new trigger in the range the window shows
                Assert.True(Ui.WaitUntil(() => F<Label>(modify, "txtTriggerPriceRange").Text.Contains("-")));
                Ui.Run(() =>
                {
                    // The value is the lower bound of the shown range plus one, rounded to two
                    // places; a range text of "2400.5-2450.5" gives 2401.5. Parsing and writing
                    // use the invariant culture so the decimal separator is a dot.
                    trigger = Math.Round(double.Parse(F<Label>(modify, "txtTriggerPriceRange").Text.Split('-')[0], CultureInfo.InvariantCulture) + 1, 2);
                    F<TextBox>(modify, "txtCoTriggerPrice").Text = trigger.ToString(CultureInfo.InvariantCulture);
                });
                // The wait that follows looks for a CO SELL with status MODCONFIRMED.
                Submit(modify, "btnModify");
            }, u => Has(u, "RELIANCE-EQ", "SELL", "MODCONFIRMED", "CO"));

            // The same leg id must come back modified, carrying exactly the trigger that was
            // typed.
            Assert.Contains(updates, u => u.OmsOrderId == leg && u.OrderStatus == "MODCONFIRMED" && u.TriggerPrice == trigger);
        }

        [Fact]
        public void BracketOrderPlacesItsTargetAndStopLossLegs()
        {
            // The wait needs a BO BUY and, in all, at least two BO BUY updates; the asserts then
            // expect the SELL entry COMPLETE and a BUY of type LIMIT.
            var updates = Updates(() =>
            {
                Select("NSE", "HDFCBANK-EQ");
                Click(Watch, "ctmBracketOrderSell");
                var order = Shown<frmOrder>();
                Ui.Run(() =>
                {
                    // Square-off 20 and stop-loss 10 are entered together with a sell price of
                    // 1600.
                    F<TextBox>(order, "SquareOffTextBox").Text = "20";
                    F<TextBox>(order, "StopLossTextBox").Text = "10";
                    order.txtPrice.Text = "1600";
                });
                Submit(order);
            }, u => Has(u, "HDFCBANK-EQ", "BUY", null, "BO") && u.Count(x => x.Product == "BO" && x.OrderSide == "BUY") >= 2);

            Assert.Contains(updates, u => u.Product == "BO" && u.OrderSide == "SELL" && u.OrderStatus == "COMPLETE");
            Assert.Contains(updates, u => u.Product == "BO" && u.OrderSide == "BUY" && u.OrderType == "LIMIT");
        }

        [Fact]
        public void AfterMarketOrderFromTheMainMenuWaitsForTheMarket()
        {
            var updates = Updates(() =>
            {
                Select("BSE", "TCS");
                // The after-market command is a main-menu NCommand, so Click is given Main as
                // owner.
                Click(Main, "mnuAfterMarketOrderBuy");
                var order = Shown<frmOrder>();
                Ui.Run(() => order.txtPrice.Text = "3400");
                Submit(order);
            }, u => Has(u, "TCS", "BUY"));

            // The broker reports execution type AMO with status AMO_REQ_RECEIVED, not CONFIRMED.
            Assert.Contains(updates, u => u.TradingSymbol == "TCS" && u.executionType == "AMO" && u.OrderStatus == "AMO_REQ_RECEIVED");
            // The second column of the output window's orders-and-alerts list must read "AMO Order
            // placed"; it is polled because the entry can appear after the update.
            var log = F<ListView>(Watch.OutputWindow1, "lvOrdersAndAlerts");
            Assert.True(Ui.WaitUntil(() => log.Items.Cast<ListViewItem>().Any(i => i.SubItems[1].Text == "AMO Order placed")));
        }

        [Theory]
        [InlineData("ctmBuy2LegOrder", 2)]
        [InlineData("ctmBuy3LegOrder", 3)]
        public void LegOrderSendsEveryLegToTheBroker(string command, int legs)
        {
            // The wait ends when as many COMPLETE updates as legs arrive, or at the first
            // REJECTED, so a rejection fails the count assert below instead of running into a
            // timeout.
            var updates = Updates(() =>
            {
                Select("NFO", "NIFTY26DECFUT");
                Click(Watch, command);
                var order = Shown<frmOrder>();
                Ui.Run(() =>
                {
                    order.txtPrice.Text = "22500";
                    // Leg two is the 22000 call, set directly on its ctlContract and ticked as a
                    // sell.
                    F<ctlContract>(order, "ctlContract2Leg").SetContract(Watch.ReturnContractGivenExcgAndTrdSymbol("NFO", "NIFTY26DEC22000CE"));
                    F<RadioButton>(order, "rboSell2lOrder").Checked = true;
                    F<TextBox>(order, "txtPrice2Leg").Text = "290";
                    // The third price is typed in both runs, but the third contract is set only
                    // when three legs are asked for.
                    F<TextBox>(order, "txtPrice3Leg").Text = "20000";
                    if (legs == 3)
                        F<ctlContract>(order, "ctlContract3Leg").SetContract(Watch.ReturnContractGivenExcgAndTrdSymbol("NFO", "NIFTY26DECFUT"));
                });
                Submit(order);
            }, u => u.Count(x => x.OrderStatus == "COMPLETE") >= legs || u.Any(x => x.OrderStatus == "REJECTED"));

            // Every leg must complete with IOC validity; because the count is exact, an extra
            // completion also fails it.
            Assert.Equal(legs, updates.Count(u => u.OrderStatus == "COMPLETE" && u.Validity == "IOC"));
            Assert.True(Has(updates, "NIFTY26DECFUT", "BUY", "COMPLETE") && Has(updates, "NIFTY26DEC22000CE", "SELL", "COMPLETE"));
        }

        [Fact]
        public void PendingOrderIsModifiedFromTheOrderBook()
        {
            var book = Ui.Run(() => OrderBook.GetInstance(Main, Watch));
            var updates = Updates(() =>
            {
                Select("NSE", "TCS-EQ");
                Ui.Run(() => Main.mnuSellOrder.PerformClick());
                var sell = Shown<frmOrder>();
                Ui.Run(() => { sell.txtQty.Text = "3"; sell.txtPrice.Text = "3800"; });
                Submit(sell);
                Ui.Run(() => Main.mnuOrderbook.PerformClick());
                // Waits for a pending TCS-EQ sell at 3800, the limit just typed.
                Assert.True(Ui.WaitUntil(() => book.PendingOrders.Values.Any(o => o.TrdSymbol == "TCS-EQ" && o.LimitPrice == 3800)));
                Ui.Run(() =>
                {
                    var id = book.PendingOrders.Values.Last(o => o.TrdSymbol == "TCS-EQ" && o.LimitPrice == 3800).OmsOrderId;
                    var grid = F<DataGridView>(book, "dgvPending");
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["POmsOrderID"].Value) == id).Selected = true;
                    // Here the modify handler is called by name rather than through PerformClick.
                    Session.Call(book, "btnModify_Click", null, EventArgs.Empty);
                });
                var modify = Shown<frmOrder>();
                // The modify window opens prefilled with quantity and price, and btnSubmit is
                // hidden, which shows it opened for a modify.
                Assert.Equal("3 3800 False", Ui.Run(() => modify.txtQty.Text + " " + modify.txtPrice.Text + " " + F<Button>(modify, "btnSubmit").Visible));
                Ui.Run(() => modify.txtPrice.Text = "3810.5");
                Submit(modify, "btnModify");
            }, u => Has(u, "TCS-EQ", "SELL", "MODCONFIRMED"));

            // The price comes back as 3810.5 while the quantity stays at 3.
            Assert.Contains(updates, u => u.TradingSymbol == "TCS-EQ" && u.OrderStatus == "MODCONFIRMED" && u.Price == 3810.5 && u.Quantity == 3);

            // a modify of an order cancelled meanwhile is refused: the trader is told and the window stays open
            try
            {
                // The order just modified is found by its new limit of 3810.5.
                var id = Ui.Run(() => book.PendingOrders.Values.Last(o => o.TrdSymbol == "TCS-EQ" && o.LimitPrice == 3810.5).OmsOrderId);
                Ui.Run(() =>
                {
                    var grid = F<DataGridView>(book, "dgvPending");
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["POmsOrderID"].Value) == id).Selected = true;
                    F<Button>(book, "btnModify").PerformClick();
                });
                var again = Shown<frmOrder>();
                // The cancel goes through the API while the modify window is open, and Wait blocks
                // until the task finishes before the submit.
                Main.api1.CancelOrderAsync(id, "OPEN", "REGULAR").Wait();
                Ui.ClearMessages();
                Submit(again, "btnModify");
                Assert.True(Ui.WaitForMessage("cannot be modified"));
                Assert.True(Ui.Run(() => again.Visible));
            }
            finally
            {
                CloseAll();
            }
        }

        [Fact]
        public void SnapQuoteShowsMovingDepthAndOpensAnOrderFromARow()
        {
            try
            {
                Select("NFO", "NIFTY26DECFUT");
                Click(Watch, "ctmSnapQuote");
                var quote = Shown<frmSnapQuote>();
                // bids joins the buy-side best prices into one string, so any change in the depth
                // shows up as a different string.
                Func<string> bids = () => string.Join(",", quote.BuySideOrderBookGridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["BestBuyPrice"].Value));
                // Waits for five buy rows and a filled fifth sell price before the first snapshot
                // is taken.
                Assert.True(Ui.WaitUntil(() => quote.BuySideOrderBookGridView.RowCount == 5 && quote.SellSideOrderBookGridView.Rows[4].Cells["BestSellPrice"].Value != null));
                var first = Ui.Run(bids);
                // A snapshot that differs from the first shows the depth keeps updating while the
                // window is open.
                Assert.True(Ui.WaitUntil(() => bids() != first));
                Assert.Equal("SnapQuote: NFO, NIFTY26DECFUT 22150.00 24365.00 19935.00", Ui.Run(() => quote.Text + " " + quote.closeValueLabel.Text + " " + quote.upperCktValueLabel.Text + " " + quote.lowCktLimitValueLabel.Text));
                Assert.True(Ui.Run(() => quote.ltpValueLabel.Text != "" && quote.highValueLabel.Text != "" && quote.OpnInterestLabel.Text.StartsWith("Open Interest:  ")));

                string price = null, qty = null;
                Ui.Run(() =>
                {
                    // Row 2 of the sell side is read first, and then its cell click at column 1,
                    // row 2 is called by name; the order window must open as a buy at that price
                    // and quantity, with NRML and LIMIT.
                    var row = quote.SellSideOrderBookGridView.Rows[2];
                    price = (string)row.Cells["BestSellPrice"].Value;
                    qty = Convert.ToString(row.Cells["BestSellQty"].Value);
                    Session.Call(quote, "SellSideOrderBookGridView_CellClick", quote.SellSideOrderBookGridView, new DataGridViewCellEventArgs(1, 2));
                });
                var order = Shown<frmOrder>();
                Assert.Equal(price + " " + qty + " True NRML LIMIT", Ui.Run(() => order.txtPrice.Text + " " + order.txtQty.Text + " " + order.rboBuy.Checked + " " + order.cboProduct.Text + " " + order.cboOrderType.Text));
            }
            finally
            {
                CloseAll();
            }
        }

        [Fact]
        public void SnapQuoteShowsTheUsersPositionInItsContract()
        {
            try
            {
                // A market buy of 3 is placed through BookTests.Place.
                BookTests.Place(Main, "NSE", "TCS-EQ", "BUY", 3, "MARKET");
                Func<List<M4.DataFeed.Position>> held = () => ctlHoldings.PositionsMap.Values.Where(p => p.TradingSymbol == "TCS-EQ").ToList();
                // The holdings control is created before its PositionsMap is polled.
                Ui.Run(() => ctlHoldings.GetInstance(Main, Watch));
                Assert.True(Ui.WaitUntil(() => held().Sum(p => p.BuyQty) >= 3));
                var positions = Ui.Run(held);
                Select("NSE", "TCS-EQ");
                Click(Watch, "ctmSnapQuote");
                var quote = Shown<frmSnapQuote>();
                // The average is weighted by buy quantity over all matching positions; 3 at 3800
                // and 2 at 3850 give 19100 / 5 = 3820.
                var average = positions.Sum(p => p.BuyAvgPrice * p.BuyQty) / positions.Sum(p => p.BuyQty);
                // Net quantity is bought minus sold, summed over the positions, and the average is
                // formatted with two decimals in the invariant culture.
                Assert.Equal("Qty:  " + positions.Sum(p => p.BuyQty - p.SellQty) + " Avg Buy Price:  " + average.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                    Ui.Run(() => F<Label>(quote, "QtyLabel").Text + " " + F<Label>(quote, "AvgBuyPriceLabel").Text));
                Assert.StartsWith("MTM:  ", Ui.Run(() => F<Label>(quote, "MtmLabel").Text));
                // a fill while the window is open shows in it
                BookTests.Place(Main, "NSE", "TCS-EQ", "BUY", 1, "MARKET");
                // After one more market buy, the label must show the earlier net quantity plus
                // one.
                var qty = "Qty:  " + (positions.Sum(p => p.BuyQty - p.SellQty) + 1);
                Assert.True(Ui.WaitUntil(() => F<Label>(quote, "QtyLabel").Text == qty));
            }
            finally
            {
                CloseAll();
            }
        }

        [Fact]
        public void BooksOpenTheSnapQuoteAndTheOrderWindowOfTheirRows()
        {
            try
            {
                // Two sells of 4 are placed, one at 1700 as LIMIT and one at 1650 as MARKET; the
                // wait needs one COMPLETE and one CONFIRMED sell, so there is a trade for the
                // trade book and a pending row for the order book.
                Updates(() =>
                {
                    Select("NSE", "HDFCBANK-EQ");
                    foreach (var price in new[] { "1700", "1650" })
                    {
                        Ui.Run(() => Main.mnuSellOrder.PerformClick());
                        var sell = Shown<frmOrder>();
                        Ui.Run(() => { sell.txtQty.Text = "4"; sell.txtPrice.Text = price; sell.cboOrderType.SelectedItem = price == "1700" ? "LIMIT" : "MARKET"; });
                        Submit(sell);
                    }
                }, u => Has(u, "HDFCBANK-EQ", "SELL", "COMPLETE") && Has(u, "HDFCBANK-EQ", "SELL", "CONFIRMED"));
                Ui.Run(() => Main.mnuTradebook.PerformClick());
                var trades = Ui.Run(() => TradeBook.GetInstance(Main, Watch));
                var grid = F<DataGridView>(trades, "tradeBookDataGrid");
                Assert.True(Ui.WaitUntil(() => grid.Rows.Cast<DataGridViewRow>().Any(r => Convert.ToString(r.Cells["tb_trdSymbol"].Value) == "HDFCBANK-EQ")));
                // the row is selected again for each key: a trade that comes in between moves the selection
                Action<Keys> press = key => Ui.Run(() =>
                {
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells["tb_trdSymbol"].Value) == "HDFCBANK-EQ").Selected = true;
                    Session.Call(trades, "TrappedKeyDown", new KeyEventArgs(key));
                });
                // F2 on the trade-book row opens the order window as a sell for that symbol.
                press(Keys.F2);
                var order = Shown<frmOrder>();
                Assert.Equal("HDFCBANK True", Ui.Run(() => F<ComboBox>(order, "cboSymbol").Text + " " + order.rboSell.Checked));
                // F6 on the same row opens the snap quote for the row's contract.
                press(Keys.F6);
                Assert.Equal("SnapQuote: NSE, HDFCBANK-EQ", Ui.Run(() => Shown<frmSnapQuote>().Text));
                // The windows are closed before the order-book part so that Shown finds only the
                // new snap quote.
                CloseAll();

                var book = Ui.Run(() => OrderBook.GetInstance(Main, Watch));
                Ui.Run(() => Main.mnuOrderbook.PerformClick());
                var pending = F<DataGridView>(book, "dgvPending");
                // row looks the grid up again on each call, so it finds the row even if the
                // pending grid is rebuilt while the test waits.
                Func<DataGridViewRow> row = () => pending.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Convert.ToString(r.Cells["PTradingSymbol"].Value) == "HDFCBANK-EQ");
                Assert.True(Ui.WaitUntil(() => row() != null));
                Ui.Run(() =>
                {
                    pending.ClearSelection();
                    row().Selected = true;
                    Session.Call(book, "TrappedKeyDown", new KeyEventArgs(Keys.F6));
                });
                Assert.Equal("SnapQuote: NSE, HDFCBANK-EQ", Ui.Run(() => Shown<frmSnapQuote>().Text));
            }
            finally
            {
                CloseAll();
            }
        }

        [Theory]
        [InlineData("NFO", "NIFTY26DECFUT", "LIMIT", "75", "22000", "0", "0", "Quantity must be a multiple of Lot size, Lot size = 50")]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "2", "0", "0", "0", "Price cannot be zero.")]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "", "1400", "0", "0", "Enter Valid Quantity.")]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "0", "1400", "0", "0", "Quantity cannot be zero.")]
        [InlineData("MCX", "GOLD26DECFUT", "LIMIT", "150", "60000", "0", "0", null)]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "2", "1400.03", "0", "0", "Enter Price as multiple of tick size of 0.05")]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "2", "14x", "0", "0", "Enter Valid Price.")]
        [InlineData("NSE", "INFY-EQ", "SL", "2", "1400", "0", "0", "Trigger Price cannot be zero.")]
        [InlineData("NSE", "INFY-EQ", "SL", "2", "1400", "1405", "0", "Trigger Price cannot be greater than Limit Price.")]
        [InlineData("NSE", "INFY-EQ", "SLM", "2", "0", "1405", "0", null)]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "2", "1400", "0", "3", "Disclosed quantity cannot be greater than quantity")]
        [InlineData("NSE", "INFY-EQ", "LIMIT", "100", "1400", "0", "5", "Disclosed quantity should be atleast 10 % of quantity")]
        [InlineData("MCX", "GOLD26DECFUT", "LIMIT", "100", "60000", "0", "20", "Disclosed quantity should be atleast 25 % of quantity")]
        public void ValidateCombinationRefusesWhatTheRulesForbid(string exchange, string trdSymbol, string type, string qty, string price, string trigger, string disclosed, string message)
        {
            // Earlier messages are cleared so that Single below counts only what this check
            // raises.
            Ui.ClearMessages();
            try
            {
                var order = Ui.Run(() =>
                {
                    // The window is built directly with GetInstance and FrmNewOrder for a BUY
                    // rather than from a menu, so the test sets every field itself.
                    var window = frmOrder.GetInstance(Watch, Main);
                    window.FrmNewOrder(Watch.ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol), "BUY");
                    window.cboOrderType.SelectedItem = type;
                    window.txtQty.Text = qty;
                    window.txtPrice.Text = price;
                    F<TextBox>(window, "txtTriggerPrice").Text = trigger;
                    F<TextBox>(window, "txtDiscQty").Text = disclosed;
                    return window;
                });
                if (message == null)
                {
                    // allowed: checked without submitting, so that no order is sent
                    Assert.True((bool)Ui.Run(() => Session.Call(order, "ValidateCombination")));
                    Assert.Empty(Ui.Messages);
                    return;
                }
                // A forbidden combination is submitted, and exactly this message must appear
                // within the wait of 3000 that is passed in; quantity 75 on a lot of 50, for
                // example, gives the lot-size message.
                Submit(order);
                Assert.True(Ui.WaitForMessage(message, 3000), string.Join(" | ", Ui.Messages));
                // Single also fails when one bad field raises a second message.
                Assert.Single(Ui.Messages);
                // The window still being visible shows that the refusal kept it open for
                // correction.
                Assert.True(Ui.Run(() => order.Visible));
            }
            finally
            {
                CloseAll();
            }
        }
    }
}
