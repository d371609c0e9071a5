/*
 * Tests for the order book and trade book of the shared main form. Orders are placed through the
 * order window with Place, and the tests then wait for grid rows matched by symbol and quantity.
 * Handlers are called by name through Session.Call, and keys go in as key-down messages to
 * ProcessKeyPreview. All form work runs inside Ui.Run. The main form, the books from GetInstance
 * and the order window are shared by every test in the "Program" collection, which xUnit runs one
 * at a time, so each test uses its own quantity or price to find its rows among the leftovers of
 * earlier tests.
 */
using System;
using System.Data;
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
    /// The order book and the trade book, opened from the main menu, fed by orders placed through
    /// the order window.
    /// </summary>
    [Collection("Program")]
    public class BookTests
    {
        /// <summary>
        /// One main form for the whole session, so books opened here still hold orders and trades
        /// from earlier tests.
        /// </summary>
        private readonly frmMain _main = Session.Main;

        /// <summary>Places an NSE order through the order window, as its Submit button does.</summary>
        internal static void Place(frmMain main, string exchange, string symbol, string side, int qty, string type, string price = null, string product = "CNC")
        {
            // Fills the window after FrmNewOrder so that Submit reads the test's product, order
            // type and quantity; a null price keeps whatever FrmNewOrder set, as MARKET orders
            // need.
            Ui.Run(() =>
            {
                var order = frmOrder.GetInstance(main.m_ctlData, main);
                order.FrmNewOrder(main.m_ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, symbol), side, qty, product);
                order.cboProduct.SelectedItem = product;
                order.cboOrderType.SelectedItem = type;
                order.txtQty.Text = qty.ToString();
                if (price != null) order.txtPrice.Text = price;
                order.btnSubmit_Click(null, EventArgs.Empty);
            });
        }

        private OrderBook OpenOrderBook()
        {
            // Cleared before the menu click so the book is not opened narrowed to a symbol an
            // earlier test left behind.
            _main.OrderSymbolForFilter = null;
            Ui.Run(() => _main.mnuOrderbook_Click(null, null));
            // The book is fetched through GetInstance after the click and reset to show
            // everything, so filters left from earlier tests do not hide rows.
            return Ui.Run(() => ShowAll(OrderBook.GetInstance(_main, _main.m_ctlData)));
        }

        private TradeBook OpenTradeBook()
        {
            _main.TradingSymbolForFilter = null;
            Ui.Run(() => _main.mnuTradebook_Click(null, null));
            return Ui.Run(() => ShowAll(TradeBook.GetInstance(_main, _main.m_ctlData)));
        }

        /// <summary>Shows all of a book with its own reset key (F3 in the order book, F8 in the trade book).</summary>
        private static T ShowAll<T>(T book) where T : Control
        {
            // F3 and F8 reset only their own book; in the other book the same keys open the other
            // window (see HotKeysOpenTheOtherWindows).
            Pressed(book, book is OrderBook ? Keys.F3 : Keys.F8);
            return book;
        }

        /// <summary>
        /// Returns the first row with this symbol and quantity, or null. Matching on quantity
        /// separates the tests' orders, e.g. INFY-EQ with 7 here and INFY-EQ with 8 in the modify
        /// test.
        /// </summary>
        private static DataGridViewRow Row(DataGridView grid, string column, string symbol, int qty, string qtyColumn) =>
            grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Convert.ToString(r.Cells[column].Value) == symbol && Convert.ToInt32(r.Cells[qtyColumn].Value) == qty);

        private static void Select(DataGridView grid, DataGridViewRow row)
        {
            // Clears the selection first so the handler called next acts on this one row only.
            grid.ClearSelection();
            row.Selected = true;
        }

        /// <summary>
        /// Sends the key as a key-down message (0x100, the key in wParam) to the book's
        /// ProcessKeyPreview and returns its result, i.e. whether the book handled the key.
        /// </summary>
        private static bool Pressed(Control book, Keys key) =>
            (bool)Session.Call(book, "ProcessKeyPreview", Message.Create(book.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero));

        [Fact]
        public void PlacedOrdersShowAsPendingAndACancelledOneMovesToCompleted()
        {
            var book = OpenOrderBook();
            Place(_main, "NSE", "INFY-EQ", "BUY", 7, "LIMIT", "1401");
            Place(_main, "NSE", "TCS-EQ", "BUY", 6, "LIMIT", "3301");
            Assert.True(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 7, "PTotalQuantity") != null
                                          && Row(book.dgvPending, "PTradingSymbol", "TCS-EQ", 6, "PTotalQuantity") != null));

            // Cancels only TCS-EQ; the INFY-EQ order placed beside it must stay pending.
            Ui.Run(() =>
            {
                Select(book.dgvPending, Row(book.dgvPending, "PTradingSymbol", "TCS-EQ", 6, "PTotalQuantity"));
                Session.Call(book, "btnCancel_Click", null, EventArgs.Empty);
            });
            // The cancelled row must leave the pending grid and show up in the completed grid,
            // whose columns have no P prefix.
            Assert.True(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "TCS-EQ", 6, "PTotalQuantity") == null
                                          && Row(book.dgvCompleted, "TradingSymbol", "TCS-EQ", 6, "TotalQuantity") != null));
            // The header check comes after the cancel is confirmed so both counts include it.
            Assert.Equal("CANCONFIRMED", Ui.Run(() => Row(book.dgvCompleted, "TradingSymbol", "TCS-EQ", 6, "TotalQuantity").Cells["Status"].Value));
            Assert.NotNull(Ui.Run(() => Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 7, "PTotalQuantity")));
            // the headers count the orders of each book once the cancel has come back
            Assert.Equal("Pending Orders [" + book.PendingOrders.Count + "] Completed Orders [" + book._completeOrders.Count + "]",
                Ui.Run(() => Session.Field<NGrouper>(book, "gboxPendingOrders").HeaderItem.Text + " " + Session.Field<NGrouper>(book, "gboxCompleteOrders").HeaderItem.Text));
        }

        [Fact]
        public void CancelAllEmptiesThePendingGridOfAllButCoverAndBracketOrders()
        {
            // A pending LIMIT order is needed so that cancel-all has a row to remove.
            var book = OpenOrderBook();
            Place(_main, "NSE", "HDFCBANK-EQ", "BUY", 5, "LIMIT", "1500");
            Assert.True(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "HDFCBANK-EQ", 5, "PTotalQuantity") != null));

            // a capital A typed into the filter box is text, not the cancel-all key
            Ui.Run(() =>
            {
                var filter = Session.Field<TextBox>(book, "txtFilter");
                filter.Focus();
                // Shift+A is sent while the filter box has focus; the box is then emptied so the
                // typed text does not filter the grid.
                Pressed(book, Keys.Shift | Keys.A);
                filter.Text = "";
            });
            // The wait is expected to run its 2000 without the row disappearing, showing the key
            // did not cancel.
            Assert.False(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "HDFCBANK-EQ", 5, "PTotalQuantity") == null, 2000));

            Ui.Run(() => Session.Call(book, "CancelAllButton_Click", null, EventArgs.Empty));
            // Passes once only CO and BO rows remain, and also when the grid is empty.
            Assert.True(Ui.WaitUntil(() => book.dgvPending.Rows.Cast<DataGridViewRow>()
                .All(r => new[] { "CO", "BO" }.Contains(Convert.ToString(r.Cells["PProductType"].Value)))));
        }

        [Fact]
        public void ModifyChangesThePriceOfAPendingOrder()
        {
            // A price of 1402 and quantity 8 keep this order apart from the other INFY-EQ orders.
            var book = OpenOrderBook();
            Place(_main, "NSE", "INFY-EQ", "BUY", 8, "LIMIT", "1402");
            Assert.True(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 8, "PTotalQuantity") != null));

            Ui.Run(() =>
            {
                // btnModify_Click loads the selected order into the shared order window, whose
                // price is then changed and submitted through its own modify handler.
                Select(book.dgvPending, Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 8, "PTotalQuantity"));
                Session.Call(book, "btnModify_Click", null, EventArgs.Empty);
                var order = frmOrder.GetInstance(_main.m_ctlData, _main);
                order.txtPrice.Text = "1403";
                order.btnModify_Click(null, EventArgs.Empty);
            });
            // The ?. and ?? 0m keep the check from throwing while the row is missing, so the wait
            // keeps polling until the price reads 1403.
            Assert.True(Ui.WaitUntil(() => Convert.ToDecimal(Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 8, "PTotalQuantity")?.Cells["PPrice"].Value ?? 0m) == 1403m));
        }

        [Fact]
        public void OrderHistoryListsTheStatesOfTheSelectedOrder()
        {
            var book = OpenOrderBook();
            // A MARKET sell goes straight to the completed grid, so the test waits there and not
            // in the pending grid.
            Place(_main, "NSE", "TCS-EQ", "SELL", 4, "MARKET");
            Assert.True(Ui.WaitUntil(() => Row(book.dgvCompleted, "TradingSymbol", "TCS-EQ", 4, "TotalQuantity") != null));

            Ui.Run(() =>
            {
                Select(book.dgvCompleted, Row(book.dgvCompleted, "TradingSymbol", "TCS-EQ", 4, "TotalQuantity"));
                Session.Call(book, "compOrderCtmHistoryDetail_Click", null, EventArgs.Empty);
            });
            // Single() expects exactly one history window; it is closed at the end so the next run
            // finds only its own.
            var history = Ui.Run(() => Application.OpenForms.OfType<frmOrderHistoryForm>().Single());
            var grid = Session.Field<DataGridView>(history, "dgvHistory");
            // Needs at least two rows of state, and the latest row must read COMPLETE.
            Assert.True(Ui.WaitUntil(() => grid.Rows.Count >= 2));
            Assert.Equal("COMPLETE", Ui.Run(() => grid.Rows[grid.Rows.Count - 1].Cells["Status"].Value));
            Ui.Run(() => history.Close());
        }

        [Fact]
        public void AFilledOrderShowsInTheOpenTradeBook()
        {
            var book = OpenTradeBook();
            Place(_main, "NSE", "HDFCBANK-EQ", "BUY", 9, "MARKET");
            // The trade book's grid uses the tb_ column names and counts the traded quantity.
            Assert.True(Ui.WaitUntil(() => Row(book.tradeBookDataGrid, "tb_trdSymbol", "HDFCBANK-EQ", 9, "tb_tradedQty") != null));
        }

        [Fact]
        public void AFilterBySymbolNarrowsEachBook()
        {
            var orders = OpenOrderBook();
            var trades = OpenTradeBook();
            Place(_main, "NSE", "INFY-EQ", "BUY", 2, "MARKET");
            Place(_main, "NSE", "TCS-EQ", "BUY", 2, "MARKET");
            // Waits until TCS-EQ reaches both books, so the filter has a row to exclude.
            Assert.True(Ui.WaitUntil(() => Row(trades.tradeBookDataGrid, "tb_trdSymbol", "TCS-EQ", 2, "tb_tradedQty") != null
                                          && Row(orders.dgvCompleted, "TradingSymbol", "TCS-EQ", 2, "TotalQuantity") != null));

            foreach (var (book, grid, column) in new (UserControl, DataGridView, string)[]
                     { (orders, orders.dgvCompleted, "TradingSymbol"), (trades, trades.tradeBookDataGrid, "tb_trdSymbol") })
            {
                var symbols = Ui.Run(() =>
                {
                    // Sets the filter column and text, then calls the key-up handler as typing
                    // would. The grid is read in the same Ui.Run, before the filter is reset to
                    // "All".
                    Session.Field<ComboBox>(book, "cboFilter").SelectedItem = "Trading Symbol";
                    Session.Field<TextBox>(book, "txtFilter").Text = "INF";
                    Session.Call(book, "txtFilter_KeyUp", null, new KeyEventArgs(Keys.F));
                    return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToList();
                });
                Ui.Run(() => Session.Field<ComboBox>(book, "cboFilter").SelectedItem = "All");
                Assert.Contains("INFY-EQ", symbols);
                // Together these checks need the filtered grid to be non-empty and to hold INFY-EQ
                // rows only.
                Assert.All(symbols, s => Assert.Equal("INFY-EQ", s));
            }
        }

        [Fact]
        public void WriteToExcelLeavesAFileHoldingTheRows()
        {
            var orders = OpenOrderBook();
            var trades = OpenTradeBook();
            Place(_main, "NSE", "RELIANCE-EQ", "BUY", 3, "MARKET");
            Assert.True(Ui.WaitUntil(() => Row(trades.tradeBookDataGrid, "tb_trdSymbol", "RELIANCE-EQ", 3, "tb_tradedQty") != null
                                          && Row(orders.dgvCompleted, "TradingSymbol", "RELIANCE-EQ", 3, "TotalQuantity") != null));
            // The export is looked for in My Documents under the grid's name, e.g.
            // dgvCompleted_*.csv.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            foreach (var (book, grid, handler) in new (UserControl, DataGridView, string)[]
                     { (orders, orders.dgvCompleted, "compOrderCtmWriteToExcel_Click"), (trades, trades.tradeBookDataGrid, "writeToExceToolStripMenuItem_Click") })
            {
                // Files present before the export are set aside, so Except(...).Single() finds
                // exactly one new file.
                var before = Directory.GetFiles(folder, grid.Name + "_*.csv");
                var (rows, headers) = Ui.Run(() =>
                {
                    Session.Call(book, handler, null, EventArgs.Empty);
                    return (grid.Rows.Count, string.Join(",", grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.HeaderText)));
                });
                var file = Directory.GetFiles(folder, grid.Name + "_*.csv").Except(before).Single();
                var lines = File.ReadAllLines(file);
                // Deleted before the asserts run, so a failing assert does not leave the file
                // behind.
                File.Delete(file);
                // The header line must list the header texts in display order; the row count must
                // equal the line count minus that header line.
                Assert.Equal(headers, lines[0]);
                Assert.Contains("Trading Symbol", lines[0]);
                Assert.Equal(rows, lines.Length - 1);
                // ",3," matches the traded quantity as a field of its own in a RELIANCE-EQ line.
                Assert.Contains(lines, l => l.Contains("RELIANCE-EQ") && l.Contains(",3,"));
            }
        }

        [Fact]
        public void ChooseColumnsHidesAnUntickedColumnAndBestFitWidensThem()
        {
            var book = OpenOrderBook();
            // The hook answers only the column-profile dialog: it unticks "Segment", presses OK
            // and returns true to report that it handled the dialog.
            Ui.OnDialog = form =>
            {
                if (!(form is frmColumnProfile)) return false;
                var list = Session.Field<CheckedListBox>(form, "lstColumns");
                list.SetItemChecked(list.Items.IndexOf("Segment"), false);
                Session.Field<Button>(form, "btnOK").PerformClick();
                return true;
            };
            try
            {
                Ui.Run(() =>
                {
                    // Column 0 with row -1 is a click on the pending grid's header, which the
                    // choose-columns item then acts on.
                    Session.Call(book, "dgvPending_ColumnHeaderMouseClick", book.dgvPending, new DataGridViewCellMouseEventArgs(0, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                    Session.Call(book, "chooseColumns_ItemClicked", null, EventArgs.Empty);
                });
                // Unticking "Segment" must hide the PExchange column.
                Assert.False(Ui.Run(() => book.dgvPending.Columns["PExchange"].Visible));

                // A width of 5 makes sure best fit has something to widen.
                Ui.Run(() => book.dgvPending.Columns["PTradingSymbol"].Width = 5);
                Ui.Run(() => Session.Call(book, "BestFitAllToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(Ui.Run(() => book.dgvPending.Columns["PTradingSymbol"].Width) > 5);
            }
            finally
            {
                // The hook and the column are reset even on failure, because the book and Ui are
                // shared with later tests.
                Ui.OnDialog = null;
                Ui.Run(() => book.dgvPending.Columns["PExchange"].Visible = true);
            }
        }

        /// <summary>The hot keys of each book open the other windows (they drain the key's queued characters on the way).</summary>
        [Theory]
        [InlineData("OrderBook", Keys.F8, "Trade Book")]
        [InlineData("OrderBook", Keys.Alt | Keys.F6, "Positions")]
        [InlineData("TradeBook", Keys.F3, "Order Book")]
        [InlineData("TradeBook", Keys.Alt | Keys.F6, "Positions")]
        public void HotKeysOpenTheOtherWindows(string bookName, Keys key, string document)
        {
            Control book = bookName == "OrderBook" ? (Control)OpenOrderBook() : OpenTradeBook();
            // Activating the first document first means a change to the expected document can only
            // come from the key.
            Ui.Run(() => _main.m_DocMan.ActiveDocument = _main.m_DocMan.Documents.First());

            Ui.Run(() => Pressed(book, key));
            Assert.Equal(document, Ui.Run(() => _main.m_DocMan.ActiveDocument.Text));
        }

        [Fact]
        public void F1OpensABuyOrderForTheSelectedSymbol()
        {
            var book = OpenOrderBook();
            Place(_main, "NSE", "INFY-EQ", "BUY", 11, "LIMIT", "1404");
            Assert.True(Ui.WaitUntil(() => Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 11, "PTotalQuantity") != null));

            var order = Ui.Run(() =>
            {
                Select(book.dgvPending, Row(book.dgvPending, "PTradingSymbol", "INFY-EQ", 11, "PTotalQuantity"));
                // Focus is put on the grid before F1 so the book acts on the selected row.
                book.dgvPending.Focus();
                Pressed(book, Keys.F1);
                return frmOrder.GetInstance(_main.m_ctlData, _main);
            });
            Assert.True(Ui.Run(() => order.Visible && order.rboBuy.Checked));
            // The order window must be open for a buy on the symbol of the selected row.
            Assert.Equal("INFY-EQ", Ui.Run(() => frmOrder.ContractObj.StrTrdSymbol));
            Ui.Run(() => order.Close());
        }
    }
}
