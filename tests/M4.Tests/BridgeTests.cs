/*
 * Drives the order bridge over a loopback TCP socket the way an outside program would. StartBridge
 * picks a free port and calls the main window's GetPiBridgeStatus. Client connects, retrying for
 * up to five seconds. Packet marshals a PiBrdgOrder into the client framing, and As and AsOrder
 * turn the reply bytes back into structures. Each test places orders through Client.Place, which
 * returns the Confirmation, and then checks the replies against the order book grids, the alerts
 * log, the day's bridge log file or the Excel link file. Tests share one running main window, so
 * any setting they change is put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using M4.Forms;
using M4.User_Controls;
using Microsoft.Win32;
using Nevron.UI.WinForm.Controls;
using Xunit;

namespace M4.Tests
{
    /// <summary>
    /// The PiBridge order server, spoken to by a client on this machine as an outside strategy
    /// program does, and the market watch's link to Excel.
    /// </summary>
    [Collection("Program")]
    public class BridgeTests
    {
        /// <summary>
        /// Message type codes carried in the header. Requests are what a client sends. A list
        /// answer comes back as row packets followed by an end marker, for example PendingRow
        /// packets and then PendingEnd. Error is the bridge's reply to a type it does not handle.
        /// </summary>
        const short NewOrder = 101, Confirmation = 102, Modify = 201, ModifyRejection = 203, Cancel = 301, Positions = 501, PositionsEnd = 504,
            PositionRow = 503, Trades = 601, TradeRow = 603, TradesEnd = 604, Pending = 701, PendingRow = 703, PendingEnd = 704,
            Error = 999;

        /// <summary>
        /// The main window that every test of the Program collection shares.
        /// </summary>
        static frmMain Main => Session.Main;

        /// <summary>
        /// Fetched on the UI thread each time it is read, so the test thread never builds or
        /// reaches the book outside Ui.Run.
        /// </summary>
        static OrderBook Book => Ui.Run(() => OrderBook.GetInstance(Main, Main.m_ctlData));

        /// <summary>Starts the bridge as the main window does for a bridge user, on a free port of this machine.</summary>
        static void StartBridge()
        {
            var main = Main;
            // The bridge keeps its running instance in a private static _instance field. Reading
            // it by reflection means only the first call picks a port and starts the bridge. Later
            // calls find it set and return, so Global.PiBridgePort keeps the port the bridge
            // listens on.
            var running = typeof(Bridge).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            Ui.Run(() =>
            {
                if (running.GetValue(null) != null) return;
                // Binding to port 0 makes the system choose a free port. Its number is stored for
                // the bridge and the Client, and the listener is stopped so that the bridge can
                // bind that port itself.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Global.PiBridgePort = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                Session.Call(main, "GetPiBridgeStatus");
            });
        }

        /// <summary>
        /// Text fields are padded with nulls, so the text is everything before the first '\0'. For
        /// example "TCS-EQ" followed by nulls gives "TCS-EQ", and a field of nulls only gives "".
        /// </summary>
        static string Text(char[] chars) => new string(chars).Split('\0')[0];

        /// <summary>
        /// Every order has side 1, quantity 7 (both initial and remaining), strategy T1, product
        /// CNC, client DEMO01, validity DAY and an empty PiOrderId. This is why the tests compare
        /// quantities with 7. Each text field is padded to its fixed width: the exchange to 10, the
        /// symbol to 64, the id to 10.
        /// </summary>
        static Bridge.PiBrdgOrder Order(string trdSymbol, string type, double price, string id, string exchange = "NSE")
        {
            Func<string, int, char[]> text = (s, n) => s.PadRight(n, '\0').ToCharArray();
            return new Bridge.PiBrdgOrder
            {
                _Exchange = text(exchange, 10), _TrdSymbol = text(trdSymbol, 64), _PiOrderId = text("", 20), _OrderID = text(id, 10),
                _StrategyName = text("T1", 10), _OrderSide = 1, _InitQuantity = 7, _RemainingQuantity = 7, _LimitPrice = price,
                _OrderType = text(type, 12), _ProdTypeStr = text("CNC", 12), _ClientCode = text("DEMO01", 12), _Validity = text("DAY", 5)
            };
        }

        /// <summary>A packet as a client frames it: 0xFF 0x00, the length, the message type, then the body.</summary>
        static byte[] Packet(short msgType, Bridge.PiBrdgOrder? order = null)
        {
            // A request with no order still sends a full order-sized body, empty and all zero.
            // This is how Pending, Trades and Positions are sent.
            var body = order ?? Order("", "", 0, "");
            // The packet is exactly as long as the marshalled structure, and that size goes into
            // the header's length, so the bridge reads one whole structure.
            var packet = new byte[Marshal.SizeOf(body)];
            body._header._length = (short)packet.Length;
            body._header._msgType = msgType;
            // The zeroed buffer is copied into unmanaged memory first so padding bytes are zero.
            // StructureToPtr then lays out the fields, with false because the memory holds no
            // earlier structure, and the bytes are copied back.
            var ptr = Marshal.AllocHGlobal(packet.Length);
            Marshal.Copy(packet, 0, ptr, packet.Length);
            Marshal.StructureToPtr(body, ptr, false);
            Marshal.Copy(ptr, packet, 0, packet.Length);
            Marshal.FreeHGlobal(ptr);
            // The start marker is written over the first two bytes after marshalling. Read and
            // TypeOf assume the layout that results: bytes 0-1 are the marker, 2-3 the length, and
            // 4-5 the message type.
            packet[0] = 0xFF;
            packet[1] = 0x00;
            return packet;
        }

        /// <summary>
        /// The message type is the Int16 at bytes 4-5, read in this machine's byte order, the same
        /// order the marshaller wrote it in.
        /// </summary>
        static short TypeOf(byte[] packet) => BitConverter.ToInt16(packet, 4);

        /// <summary>The structure a packet the bridge sent holds.</summary>
        static T As<T>(byte[] packet)
        {
            // A zeroed block is copied in before at most size bytes of the packet. A packet
            // shorter than T leaves the rest of the fields zero, and a longer one is cut to size.
            var size = Marshal.SizeOf(typeof(T));
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(new byte[size], 0, ptr, size);
            Marshal.Copy(packet, 0, ptr, Math.Min(packet.Length, size));
            var value = (T)Marshal.PtrToStructure(ptr, typeof(T));
            Marshal.FreeHGlobal(ptr);
            return value;
        }

        /// <summary>
        /// Most replies carry an order structure. Position rows are read as Bridge.Nposition
        /// instead.
        /// </summary>
        static Bridge.PiBrdgOrder AsOrder(byte[] packet) => As<Bridge.PiBrdgOrder>(packet);

        /// <summary>A strategy program connected to the bridge.</summary>
        sealed class Client : IDisposable
        {
            /// <summary>
            /// One connection per Client. The tests make a new Client for each scenario and dispose
            /// it when the scenario ends.
            /// </summary>
            readonly TcpClient _tcp = new TcpClient();

            /// <summary>
            /// The first Client in the process starts the bridge, which may not be listening yet.
            /// So the connect is retried every 100 ms, and after five seconds the last
            /// SocketException is rethrown and fails the test.
            /// </summary>
            public Client()
            {
                StartBridge();
                var end = DateTime.Now.AddSeconds(5);
                while (!_tcp.Connected)
                {
                    try { _tcp.Connect(IPAddress.Loopback, Global.PiBridgePort); }
                    catch (SocketException) { if (DateTime.Now > end) throw; System.Threading.Thread.Sleep(100); }
                }
                // A 15-second timeout makes a missing answer end in an IOException from Fill,
                // which does not catch timeouts, instead of a test that hangs.
                _tcp.ReceiveTimeout = 15000;
            }

            public void Send(byte[] packet) => _tcp.GetStream().Write(packet, 0, packet.Length);

            /// <summary>The next packet the bridge sends, or null once it has closed the connection.</summary>
            public byte[] Read()
            {
                // The first four bytes are the marker and the length. The length at bytes 2-3
                // counts the whole packet, head included, so a length of 600 means 596 more bytes
                // are read from offset 4.
                var head = new byte[4];
                if (!Fill(head, 0, 4)) return null;
                var packet = new byte[BitConverter.ToInt16(head, 2)];
                Buffer.BlockCopy(head, 0, packet, 0, 4);
                return Fill(packet, 4, packet.Length) ? packet : null;
            }

            /// <summary>The packets the bridge sends up to and including the first of the given type.</summary>
            public List<byte[]> ReadUntil(short msgType)
            {
                // Every packet before the awaited type is kept as well, such as confirmations or
                // alerts of other orders, so callers can search the whole answer. A null from Read
                // fails the assertion rather than looping on a closed connection.
                var packets = new List<byte[]>();
                byte[] packet;
                do
                {
                    packet = Read();
                    Assert.NotNull(packet);
                    packets.Add(packet);
                } while (TypeOf(packet) != msgType);
                return packets;
            }

            /// <summary>Sends a new order and returns the bridge's confirmation of it.</summary>
            public Bridge.PiBrdgOrder Place(Bridge.PiBrdgOrder order)
            {
                // Any packets read before the Confirmation are dropped. The returned order is the
                // last packet, the Confirmation itself.
                Send(Packet(NewOrder, order));
                return AsOrder(ReadUntil(Confirmation).Last());
            }

            /// <summary>
            /// Fills buffer from index from up to index to, which is an end position and not a
            /// count. It returns false when Read returns 0 or the bridge resets the connection, and
            /// the tests use that to see the bridge drop a client. Any other IOException, including
            /// a read timeout, passes on to the test.
            /// </summary>
            bool Fill(byte[] buffer, int from, int to)
            {
                try
                {
                    while (from < to)
                    {
                        var read = _tcp.GetStream().Read(buffer, from, to - from);
                        if (read == 0) return false;
                        from += read;
                    }
                    return true;
                }
                catch (IOException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.ConnectionReset)
                {
                    return false;
                }
            }

            /// <summary>
            /// Closing the TcpClient ends the connection, and the bridge sees its client leave.
            /// </summary>
            public void Dispose() => _tcp.Close();
        }

        [Fact]
        public void NewOrderFromAClientIsConfirmedToItAndShowsInTheOrderBook()
        {
            using (var client = new Client())
            {
                // The confirmation echoes the client's own id, symbol, quantity and price, and
                // adds the PiOrderId. That PiOrderId is what the pending grid row is matched on
                // below.
                var confirmed = client.Place(Order("TCS-EQ", "L", 3300, "11"));

                Assert.Equal("11", Text(confirmed._OrderID));
                Assert.Equal("TCS-EQ", Text(confirmed._TrdSymbol));
                Assert.Equal(7, confirmed._InitQuantity);
                Assert.Equal(3300, confirmed._LimitPrice);
                var oms = Text(confirmed._PiOrderId);
                Assert.True(Ui.WaitUntil(() => Book.dgvPending.Rows.Cast<DataGridViewRow>()
                    .Any(r => Convert.ToString(r.Cells["POmsOrderID"].Value) == oms && Convert.ToString(r.Cells["PTradingSymbol"].Value) == "TCS-EQ")));

                // in semi-automatic mode an order is shown in the alerts log, one that fails the checks is not
                var mode = Main.AppSettings.PiBridgeSetting.Mode;
                // The alerts grid is a private field, read through Session.Field on the UI thread.
                // Alerts are matched on the order id in column 2.
                var alerts = Ui.Run(() => Session.Field<DataGridView>(ctlAlertsLog.GetInstance(Main, Main.m_ctlData), "dgvAlerts"));
                Func<string, bool> alerted = id => Ui.Run(() => alerts.Rows.Cast<DataGridViewRow>().Any(r => Convert.ToString(r.Cells[2].Value) == id));
                try
                {
                    Ui.Run(() => Main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.SEMIAUTO);
                    // "ZZ" is sent as the order type of order 18, ahead of the valid order 19.
                    // Once 19 shows in the log, the absence of 18 is taken as final, because 18
                    // was sent first.
                    client.Send(Packet(NewOrder, Order("TCS-EQ", "ZZ", 3300, "18")));
                    client.Send(Packet(NewOrder, Order("TCS-EQ", "L", 3300, "19")));
                    Assert.True(Ui.WaitUntil(() => alerted("19")));
                    Assert.False(alerted("18"));
                }
                finally
                {
                    // The mode is restored even when an assertion fails, so later tests run in the
                    // mode the session started with.
                    Ui.Run(() => Main.AppSettings.PiBridgeSetting.Mode = mode);
                }
            }
        }

        [Fact]
        public void PendingOrdersRequestListsTheOpenOrdersOfTheBook()
        {
            using (var client = new Client())
            {
                // An NSE order and an NFO order both go in. The wait for both in PendingOrders is
                // not asserted, so a miss shows up at Single below.
                var oms = Text(client.Place(Order("TCS-EQ", "L", 3310, "12"))._PiOrderId);
                var nfo = Text(client.Place(Order("NIFTY26DECFUT", "L", 21000, "16", "NFO"))._PiOrderId);
                Ui.WaitUntil(() => Book.PendingOrders.ContainsKey(oms) && Book.PendingOrders.ContainsKey(nfo));

                // The request is an empty order-sized body with type Pending. The answer is read
                // up to PendingEnd, with confirmations and alerts read along the way kept in the
                // list.
                client.Send(Packet(Pending));
                var answer = client.ReadUntil(PendingEnd);

                // Single both finds the row and fails if the order is missing or listed twice.
                var listed = answer.Where(p => TypeOf(p) == PendingRow).Select(AsOrder).Single(o => Text(o._PiOrderId) == oms);
                Assert.Equal("12", Text(listed._OrderID));
                Assert.Equal(3310, listed._LimitPrice);
                // an NFO order is listed in lots, as it was placed
                Assert.Equal(7, answer.Where(p => TypeOf(p) == PendingRow).Select(AsOrder).Single(o => Text(o._PiOrderId) == nfo)._InitQuantity);
            }
        }

        [Fact]
        public void TradesAndPositionsRequestsAnswerFromTheBooks()
        {
            using (var client = new Client())
            {
                // as before Positions was ever opened: no positions view
                Ui.Run(() => { Main.m_DocMan.GetDocumentByText("Positions")?.Close(); ctlHoldings.GetInstance(Main, Main.m_ctlData).Dispose(); });
                // Market orders at price 0 are expected to fill, so the wait is on _completeOrders
                // and not on the pending list.
                var oms = Text(client.Place(Order("HDFCBANK-EQ", "MKT", 0, "13"))._PiOrderId);
                var nfo = Text(client.Place(Order("NIFTY26DECFUT", "MKT", 0, "17", "NFO"))._PiOrderId);
                Assert.True(Ui.WaitUntil(() => Book._completeOrders.ContainsKey(oms) && Book._completeOrders.ContainsKey(nfo)));

                client.Send(Packet(Trades));
                // Only TradeRow packets are kept. The end marker and anything else read on the way
                // are dropped.
                var trades = client.ReadUntil(TradesEnd).Where(p => TypeOf(p) == TradeRow).Select(AsOrder).ToList();
                var trade = trades.Single(o => Text(o._PiOrderId) == oms);
                Assert.Equal("13", Text(trade._OrderID));
                Assert.Equal(7, trade._TradedQuantity);
                Assert.True(trade._AvgTradePrice > 0);
                // an NFO trade in lots, as it was ordered
                Assert.Equal(7, trades.Single(o => Text(o._PiOrderId) == nfo)._TradedQuantity);

                client.Send(Packet(Positions));
                // Position rows are a different structure from order packets, so they are read
                // with As<Bridge.Nposition>.
                var positions = client.ReadUntil(PositionsEnd).Where(p => TypeOf(p) == PositionRow).Select(As<Bridge.Nposition>).ToList();
                Assert.Contains(positions, p => Text(p._Exchagne) == "NSE" && Text(p._StrProductType) == "CNC" && p._QBuyAvg > 0);
                // a row names its contract and holds the quantity bought, an NFO one in lots, as it was ordered
                var future = positions.Single(p => Text(p._StrTrdSymbol) == "NIFTY26DECFUT" && Text(p._StrProductType) == "CNC");
                // Symbol and buy quantity are compared as one string, so a failure shows both
                // values, for example "NIFTY 7".
                Assert.Equal("NIFTY 7", Text(future._StrSymbol) + " " + future._FillBuyQty);
                // The buy amount is expected to equal 7 × 50 × the average buy price, to two
                // decimals. An average of 21000 would give 7350000.
                Assert.Equal(7 * 50 * future._QBuyAvg, future._FillBuyAmount, 2);
                // the view the request made belongs to the UI thread, which shows it
                Ui.Run(() => Main.mnuRmsHoldings.PerformClick());
                var view = Ui.Run(() => ctlHoldings.GetInstance(Main, Main.m_ctlData));
                Assert.False(Ui.Run(() => view.InvokeRequired));
                // laid out in its tab: the grid's horizontal scrollbar lies along the grid's bottom edge
                var grid = view.AdminPositionDataGridView;
                // The scrollbar's Bottom is one past its last pixel row, so lying along the grid's
                // bottom edge means Bottom equals grid.Height - 1 in the grid's own coordinates.
                Assert.Equal(Ui.Run(() => grid.Height - 1), Ui.Run(() => grid.Controls.OfType<HScrollBar>().Single().Bottom));
            }
        }

        [Fact]
        public void ModifyAndCancelRequestsReachTheBrokerAndAreLogged()
        {
            using (var client = new Client())
            {
                var confirmed = client.Place(Order("TCS-EQ", "L", 3320, "14"));
                var oms = Text(confirmed._PiOrderId);
                // The row is looked up again on every call, so each wait sees the grid as it is
                // now. Null means no row carries the order's id.
                Func<DataGridViewRow> row = () => Book.dgvPending.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Convert.ToString(r.Cells["POmsOrderID"].Value) == oms);
                Assert.True(Ui.WaitUntil(() => row() != null));
                // The bridge log is named after today's date. Counting its lines first lets the
                // checks below read only the lines this test caused.
                var log = Path.Combine(Application.StartupPath, "Logs", "Bridge_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
                var logged = File.Exists(log) ? File.ReadAllLines(log).Length : 0;

                // The modify reuses client id 14 and carries the PiOrderId from the book. It
                // raises the quantity from 7 to 9 and the price from 3320 to 3325.
                var modify = Order("TCS-EQ", "L", 3325, "14");
                modify._InitQuantity = 9;
                modify._PiOrderId = oms.PadRight(20, '\0').ToCharArray();
                client.Send(Packet(Modify, modify));
                // Waits until the grid row shows both the new price 3325 and the new total
                // quantity 9.
                Assert.True(Ui.WaitUntil(() => row() != null && Convert.ToDouble(row().Cells["PPrice"].Value) == 3325 && Convert.ToInt32(row().Cells["PTotalQuantity"].Value) == 9));

                // a modify the broker refuses comes back as a modify rejection; the order keeps its price
                modify._LimitPrice = 9999;
                client.Send(Packet(Modify, modify));
                // The refused modify comes back as a ModifyRejection. Its id and price are
                // compared as one string, so the order must still show 3325, not 9999.
                var refused = AsOrder(client.ReadUntil(ModifyRejection).Last());
                Assert.Equal(oms + " 3325", Text(refused._PiOrderId) + " " + refused._LimitPrice);

                // The cancel reuses the same order packet with only the type changed, so it names
                // the order by its PiOrderId.
                client.Send(Packet(Cancel, modify));
                Assert.True(Ui.WaitUntil(() => row() == null && !Book.PendingOrders.ContainsKey(oms)));
                var lines = File.ReadAllLines(log).Skip(logged).ToList();
                // its prices are logged in rupees, as the client gave them
                Assert.Contains(lines, l => l.Contains("Bridge modify order(") && l.Contains("TCS-EQ") && l.EndsWith(",9,3325,0"));
                Assert.Contains(lines, l => l.Contains("Bridge cancel order(") && l.Contains(oms));
            }
        }

        [Fact]
        public void PacketsBreakingTheFramingRulesGetAnErrorOrADisconnect()
        {
            using (var client = new Client())
            {
                // 555 is none of the known message types, and the answer is expected to include an
                // Error packet.
                client.Send(Packet(555));
                Assert.Equal(Error, TypeOf(client.ReadUntil(Error).Last()));
            }
            // Each broken packet gets a new Client, because the bridge is expected to close the
            // connection. Read returns null on a close or a reset.
            using (var client = new Client())
            {
                var packet = Packet(Pending);
                // A first byte of 0xFE breaks the 0xFF start marker.
                packet[0] = 0xFE;
                client.Send(packet);
                Assert.Null(client.Read());
            }
            // The lengths 3 and 1025 are each written over bytes 2-3, and each is expected to make
            // the bridge drop the client.
            foreach (short length in new short[] { 3, 1025 })
            {
                using (var client = new Client())
                {
                    var packet = Packet(Pending);
                    BitConverter.GetBytes(length).CopyTo(packet, 2);
                    client.Send(packet);
                    Assert.Null(client.Read());
                }
            }
        }

        [Fact]
        public void OrderForAnUnknownContractIsNotPlaced()
        {
            using (var client = new Client())
            {
                // The Pending request follows the order on the same connection. Reading up to
                // PendingEnd therefore collects anything the bridge sent for NOSUCH-EQ before it.
                var pendingBefore = Book.PendingOrders.Count;
                client.Send(Packet(NewOrder, Order("NOSUCH-EQ", "L", 10, "15")));
                client.Send(Packet(Pending));
                var answer = client.ReadUntil(PendingEnd);

                Assert.DoesNotContain(answer, p => TypeOf(p) == Confirmation && Text(AsOrder(p)._TrdSymbol) == "NOSUCH-EQ");
                Assert.DoesNotContain(answer, p => TypeOf(p) == PendingRow && Text(AsOrder(p)._TrdSymbol) == "NOSUCH-EQ");
                Assert.Equal(pendingBefore, Book.PendingOrders.Count);
            }
        }

        [Fact]
        public void LinkToExcelNeedsExcelAndThenWritesTheWatchAsRtdFormulas()
        {
            var watch = Main.m_ctlData;
            var book = Path.Combine(Application.StartupPath, "LinkExcel", Main.activeMarketWatch + ".csv");
            Ui.Run(() => FrmFindSymbol.GetInstance(watch, Main).AddSymbol("NSE", "TCS-EQ"));
            Ui.ClearMessages();
            // Removing Excel.Application from HKEY_CLASSES_ROOT makes the link command find no
            // Excel. The false argument keeps the delete from throwing when the key is already
            // gone.
            Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);
            // ctmLinktoexcel is a private command of the watch, so it is reached through
            // Session.Field and clicked on the UI thread.
            Ui.Run(() => Session.Field<NCommand>(watch, "ctmLinktoexcel").PerformClick());
            Assert.True(Ui.WaitForMessage("Excel application not found"));

            // Excel's installer registers its version; the stand-in stands as Excel 16.
            using (var key = Registry.ClassesRoot.CreateSubKey("Excel.Application\\CurVer")) key.SetValue("", "Excel.Application.16");
            try
            {
                // The click returns after the file is written, so the file is read right after it
                // with no wait. It is found under LinkExcel, named after the active market watch.
                Ui.Run(() => Session.Field<NCommand>(watch, "ctmLinktoexcel").PerformClick());
                var lines = File.ReadAllLines(book);
                // Doubled quotes are how the CSV escapes the quotes inside the formula. The
                // formula asks Pi.RtdServer for the Last field of topic NSE_TCS-EQ.
                Assert.Contains(lines, l => l.Contains("=RTD(\"\"Pi.RtdServer\"\", ,\"\"NSE_TCS-EQ\"\", \"\"Last\"\")"));
            }
            finally
            {
                // The registry key is removed again in the finally block, so later runs start
                // without it.
                Registry.ClassesRoot.DeleteSubKeyTree("Excel.Application", false);
            }
        }
    }
}
