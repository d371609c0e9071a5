/*
 * Runs a local TCP bridge through which one client program at a time can place, modify and cancel
 * orders and can read back pending orders, trades and positions. A background server thread
 * accepts a loopback connection, reads framed packets and writes each one into the shared circular
 * buffer _buffer. A second background thread reads that buffer and dispatches on the message type:
 * it places orders through the main form's API, raises alerts in semi-automatic modes, or streams
 * start, notification and end packets back. Order book notifications take a third path that turns
 * confirmations and rejections into reply packets. All three paths share the single _client
 * socket, and the constructor, reached only through GetInstance, subscribes to the order book and
 * starts both threads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;
using System.Linq;
using M4.User_Controls;
using M4.Properties;
using M4.DataFeed;
using System.Data.Common;
using M4.jalvador.platform;
using System.Runtime.Remoting.Messaging;

namespace M4
{
    /// <summary>
    /// Created only through GetInstance; its fields are shared by the server thread, the buffer
    /// reader thread and whichever thread raises order book notifications.
    /// </summary>
    class Bridge
    {
        //--------------------------------------
        // Bridge Variables
        //--------------------------------------  
        TcpListener _listener;
        /// <summary>
        /// Socket of the connected client, or null between connections. The server thread assigns
        /// it, while the reader thread and the order notification handler read it to send replies,
        /// so each send tests it again just before use.
        /// </summary>
        Socket _client;
        /// <summary>
        /// Set from the SRV_DEBUG environment variable when the server thread starts; only the
        /// value 1 turns on a hex dump of each received frame.
        /// </summary>
        int pibdg_debug;
        /// <summary>
        /// Raised with true at the start of every read cycle on a live connection and with false
        /// once that connection's read loop ends, so subscribers see repeated true values while a
        /// client stays connected.
        /// </summary>
        public event BoolEventHandler PiBridgeConnectionSts;
        protected virtual void OnPiBridgeConnectionSts(bool connectionsts)
        {
            // The delegate is copied to a local before the null test, so a handler removed on
            // another thread between the test and the call cannot cause a null invocation.
            BoolEventHandler handler = PiBridgeConnectionSts;
            if (handler != null) handler(connectionsts);
        }

        /// <summary>
        /// Becomes true after the first successful usage report, so LogBridgeUsage calls the
        /// service at most once per run; a failed call leaves it false and the next order tries
        /// again.
        /// </summary>
        bool pibrlog;

        /// <summary>
        /// Size of the timestamp ring used for order throttling; fully automatic orders are kept
        /// near this many per rolling second by making the reader thread sleep.
        /// </summary>
        private const int NumberOfOrdersPerSecond = 10;

        /// <summary>
        /// Main form: supplies the access mode, the settings, alerts, UI-thread Invoke and the api1
        /// object that places, modifies and cancels orders.
        /// </summary>
        private readonly frmMain _oMain;
        /// <summary>
        /// Contract lookup by exchange and trading symbol, used for lot size, multiplier, divisor
        /// and token.
        /// </summary>
        private readonly DDFDataManager _mCtlData;
        /// <summary>
        /// Hand-off between the two threads: the server thread writes each received 1024-byte frame
        /// and the reader thread reads them back. It is created in the constructor before either
        /// thread starts.
        /// </summary>
        static Cirbuffer _buffer;

        //--------------------------------------
        // Defining Packet Type and Structures
        //--------------------------------------        
        enum MsgType : int
        {
            /// <summary>
            /// Codes carried in the header's _msgType field; each hundred groups one request with
            /// its replies, for example request 101 answered by 102 confirmation or 103 rejection.
            /// </summary>
            NewOrderRequest = 101,
            OrderConfirmation = 102,
            OrderRejection = 103,

            ModifyOrderRequest = 201,
            ModifyConfimation = 202,
            ModifyRejection = 203,

            CancelOrderRequest = 301,
            CancelRejection = 302,
            CancelConfirmation = 303,

            /// <summary>
            /// Holding requests have no case in the reader thread's switch, so a 401 frame is
            /// answered only by the error notification header.
            /// </summary>
            EqHoldingRequest = 401,
            EqHoldingStart = 402,
            EqHoldingNotification = 403,
            EqHoldingEnd = 404,

            FoPositionsRequest = 501,
            FoPositionStart = 502,
            FoPositionNotification = 503,
            FoPositionEnd = 504,

            TradeConfirmationRequest = 601,
            TradeConfirmationStart = 602,
            TradeNotification = 603,
            TradeConfirmationEnd = 604,

            PendingOrdersRequest = 701,
            PendingOrdersStart = 702,
            PendingOrderNotification = 703,
            PendingOrdersEnd = 704,

            /// <summary>
            /// A cash request passes the access check in permitted modes, but the switch sends no
            /// reply packet for it.
            /// </summary>
            CashPositionRequest = 801,
            CashPostionResponse = 802,
            CashPositionEnd = 803,

            /// <summary>
            /// 901 also has no case; a frame of this type is answered by the error header.
            /// </summary>
            MarketDataUpdate = 901,

            /// <summary>
            /// Sent back by ErrorPacketResponse, with an otherwise empty header, for frames that
            /// fail to parse and for types without a case.
            /// </summary>
            ErrorNotification = 999
        }

        /// <summary>
        /// Fixed 14-byte prefix of every packet: with Pack = 1 the fields sit at offsets 0, 2, 4, 6
        /// and 10 with no padding. That is why the server reads the length at byte 2 and the reader
        /// thread reads the type at byte 4.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PiBrdgHeader
        {
            /// <summary>
            /// Outgoing packets overwrite these two bytes with 0xFF 0x00 after marshalling, and
            /// incoming frames are refused unless they start with the same pair, so this field
            /// carries the marker rather than a computed sum.
            /// </summary>
            public Int16 _checksum;
            /// <summary>
            /// Total frame length in bytes, this header included; incoming values below 4 or above
            /// 1024 end the connection.
            /// </summary>
            public Int16 _length;
            /// <summary>
            /// One of the MsgType codes, stored as Int16.
            /// </summary>
            public Int16 _msgType;
            public int _errorCode;
            public int _time;
        }

        /// <summary>
        /// Order record used in both directions: it is parsed from new, modify and cancel requests,
        /// and it is filled for confirmations and for pending-order and trade notifications. Text
        /// fields are fixed-width character arrays, padded with '\0' on send and cut at the first
        /// '\0' on receive.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PiBrdgOrder
        {
            /// <summary>
            /// Declared first, so the header fills the first 14 bytes of every order frame.
            /// </summary>
            public PiBrdgHeader _header;
            /// <summary>
            /// ByValArray with SizeConst fixes each text field's width inside the layout; senders
            /// pad strings to this width with PadRight before marshalling.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _Exchange;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] _TrdSymbol;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public char[] _PiOrderId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _OrderID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _StrategyName;
            /// <summary>
            /// On input only the numeric value of Order.Side.BUY means buy; any other number is
            /// read as sell.
            /// </summary>
            public Int16 _OrderSide;
            public Int32 _InitQuantity;
            public Int32 _DiscQuantity;
            public Int32 _RemainingQuantity;
            public double _LimitPrice;
            public double _TriggerPrice;
            public double _TotTradedValue;
            public double _LastTradePrice;
            public double _AvgTradePrice;
            public int _TradedQuantity;
            public int _LastTradeQuantity;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] _OrderType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] _ProdTypeStr;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public char[] _ClientCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public char[] _Validity;
            public Int32 _OrderStatus;
            public Int32 _EntryTime;
            public Int32 _ExecTime;
        }

        /// <summary>
        /// Position record streamed after a 501 request. Its text widths are forced to their
        /// SizeConst lengths with Array.Resize before marshalling, and eight quantity and amount
        /// doubles plus two averages follow the text.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Nposition
        {
            public PiBrdgHeader _header;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _Exchagne;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _StrSymbol;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _StrAccId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _StrProductType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] _StrTrdSymbol;
            /// <summary>
            /// Filled quantities are divided by the lot size only for exchange "NFO" before
            /// sending.
            /// </summary>
            public double _FillBuyQty;
            public double _FillSellQty;
            public double _FillBuyAmount;
            public double _FillSellAmount;
            /// <summary>
            /// Carried-forward quantities. The two carried-forward amounts below are set only for
            /// positions with no fill amounts, as closing price times quantity, and otherwise go
            /// out as 0.
            /// </summary>
            public double _CfBuyQty;
            public double _CfSellQty;
            public double _CfBuyAmount;
            public double _CfSellAmount;
            public double _QBuyAvg;
            public double _QSellAvg;
        } //End of the structure

        /// <summary>
        /// Holding record layout: header first, then fixed-width text and double fields, packed
        /// without padding.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Nt1Holdings
        {
            public PiBrdgHeader _header;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _Series;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] _SymbolName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _SymbolCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _ClientId;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _ProductCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _CollateralType;
            public double _Qty;
            public double _UsedQty;
            public double _T1HoldingQty;
            public double _Price;
            public double _Haircut;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _TargetProduct;
            public double _Nseltp;
            public double _CollateralQty;
            public double _CollateralUpdateQty;
            public double _HoldingUpdateQty;
            public double _Bseltp;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _ScriptCode;
        } //End of the structure

        /// <summary>
        /// Cash record layout: header, exchange and account text of 10 characters each, then margin
        /// and free cash as doubles.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CashPosition
        {
            public PiBrdgHeader _header;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _Exchange;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _StrAccId;
            public double _Margin;
            public double _FreeCash;
        } //End of the structure


        /// <summary>
        /// Market data layout: header, four fixed-width text fields, then quote and range values in
        /// the order listed; each long field takes 8 bytes.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MarketData
        {
            public PiBrdgHeader _header;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _Exchange;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] _TrdSymbol;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] _strSymbol;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public char[] _ExchangeTimeStamp;
            public double BestSellPrice;
            public double BestBuyPrice;
            public long BestSellQuantity;
            public long BestBuyQuantity;
            public double LTP;
            public int LastTradeQty;
            public double OInterest;
            public double OpenPrice;
            public double HighPrice;
            public double LowPrice;
            public double PrevClose;
            public long TradeVolume;
            public double HighPriceRange;
            public double LowPriceRange;
        }


        //--------------------------------------
        // Construction and Handlers
        //--------------------------------------
        static Bridge _instance;
        /// <summary>
        /// Creates the bridge on the first call, which also starts its threads; later calls return
        /// that same instance and ignore the arguments they pass.
        /// </summary>
        public static Bridge GetInstance(frmMain main, DDFDataManager mctlData)
        {
            if (_instance == null)
            {
                _instance = new Bridge(main, mctlData);
            }
            return _instance;
        }

        int strategyCounter = 1;
        /// <summary>
        /// Private, so instances come only from GetInstance. It subscribes to the order book first
        /// and then starts the server and the buffer reader as background threads, which do not
        /// keep the process alive at exit.
        /// </summary>
        private Bridge(frmMain main, DDFDataManager mctlData)
        {
            _oMain = main;
            _mCtlData = mctlData;
            // Created before either thread starts, so both threads work on the same buffer.
            _buffer = new Cirbuffer(1024);
            // Subscribed before the server thread runs; notifications that arrive while no client
            // is connected are dropped by the handler's test on _client.
            OrderBook.GetInstance(main, mctlData).PiBridgeOrderNotification += CallBackObj_PiBridgeOrderNotification;

            DataManager.LogFile("Starting a server thread to  listen to PiBridge requests.", "Bridge");
            Thread pibridgeserverThread = new Thread(this.PiBridgeServer);
            pibridgeserverThread.IsBackground = true;
            pibridgeserverThread.Start();

            DataManager.LogFile("Starting a thread to read and place order from buffer.", "Bridge");
            Thread bufferreadThread = new Thread(this.BufferReaderThread);
            bufferreadThread.IsBackground = true;
            bufferreadThread.Start();
        }

        /// <summary>
        /// Turns an order book update into a reply frame for the connected client. It skips
        /// transient states, converts quantities from shares to lots and prices back to client
        /// units using the contract, splits the order id into strategy and id, chooses the message
        /// type from the status and sends exactly the marshalled struct's length.
        /// </summary>
        private void CallBackObj_PiBridgeOrderNotification(Order orderObj)
        {
            Order orderObjcopy = new Order(orderObj);

            // None, Sent, ModifyRequested and CancelRequested produce no frame; only the six
            // confirmed or rejected outcomes matched further down are sent.
            if (orderObjcopy.OrdStatus == Order.Status.None || orderObjcopy.OrdStatus == Order.Status.Sent ||
                orderObjcopy.OrdStatus == Order.Status.ModifyRequested || orderObjcopy.OrdStatus == Order.Status.CancelRequested)
                return;

            // With no client connected there is nobody to send to, so the update is dropped rather
            // than kept for later.
            if (_client == null)
            {
                return;
            }

            // Without the contract neither the lot size nor the price scaling is known, so the
            // update is dropped.
            Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(orderObjcopy.Exchange, orderObjcopy.TrdSymbol);
            if (ct == null)
            {
                return;
            }

            // A multiplier of zero or less is replaced by 1 on the contract object itself, so
            // later users of the same contract also see 1.
            ct.LMultiplier = ct.LMultiplier > 0 ? ct.LMultiplier : 1;
            // Shares to lots by integer division, which drops remainders: 150 with a lot size of
            // 50 gives 3, while 75 gives 1.
            orderObjcopy.InitQuantity = orderObjcopy.InitQuantity / ct.LLotSize;
            orderObjcopy.RemQuantity = orderObjcopy.RemQuantity / ct.LLotSize;
            orderObjcopy.DiscQuantity = orderObjcopy.DiscQuantity / ct.LLotSize;
            orderObjcopy.TradedQuantity = orderObjcopy.TradedQuantity / ct.LLotSize;

            String strategytobesent = "";
            String ID = "";

            // The order id is split on '_'. With more than one part, part 0 is the strategy name
            // and part 2, if present, is the id; with one part, that part is the id. "S1_x_42"
            // sends strategy "S1" and id "42", "S1_x" gives strategy "S1" and an empty id, and
            // "42" gives id "42" and no strategy.
            string[] orderids = orderObjcopy.OrderId.Split('_');
            for (int i = 0; i < orderids.Length; i++)
            {
                if (i == 0 && orderids.Length > 1)
                {
                    strategytobesent = orderids[i];
                }
                if ((i == 2 && orderids.Length > 1) || (i == 0 && orderids.Length == 1))
                {
                    ID = orderids[i];
                }
            }//id for loop

            PiBrdgOrder order = new PiBrdgOrder();
            // PadRight fills each text to its field width with '\0', the terminator the client
            // cuts at.
            order._Exchange = orderObjcopy.Exchange.PadRight(10, '\0').ToCharArray();
            order._TrdSymbol = orderObjcopy.TrdSymbol.PadRight(64, '\0').ToCharArray();
            order._PiOrderId = orderObjcopy.OmsOrderId.PadRight(20, '\0').ToCharArray();
            order._OrderID = ID.PadRight(10, '\0').ToCharArray();
            order._StrategyName = strategytobesent.PadRight(10, '\0').ToCharArray();
            order._OrderSide = ((short)orderObjcopy.OrdSide);
            order._InitQuantity = orderObjcopy.InitQuantity;
            order._DiscQuantity = orderObjcopy.DiscQuantity;
            order._RemainingQuantity = orderObjcopy.RemQuantity;
            // Prices are returned to client units by dividing by multiplier times divisor: a
            // stored 10050 with multiplier 1 and divisor 100 is sent as 100.5.
            order._LimitPrice = (orderObjcopy.LimitPrice / (ct.LMultiplier * ct.Divisor));
            order._TriggerPrice = (orderObjcopy.TriggerPrice / (ct.LMultiplier * ct.Divisor));
            order._OrderType = orderObjcopy.OrdTypeStr.PadRight(12, '\0').ToCharArray();
            order._ProdTypeStr = orderObjcopy.ProdTypeStr.PadRight(12, '\0').ToCharArray();
            order._ClientCode = orderObjcopy.AccountId.PadRight(12, '\0').ToCharArray();
            // Execution time is sent as whole seconds after Global.UnixBaseTime, cast to int.
            order._ExecTime = (int)orderObjcopy.ExecTime.Subtract(Global.UnixBaseTime).TotalSeconds;
            order._header = new PiBrdgHeader();

            // A zeroed 1024-byte frame is built, but only its first orderlen bytes are sent.
            byte[] packet = Enumerable.Repeat((byte)0x00, 1024).ToArray();
            // The header length is the whole struct size from Marshal.SizeOf, so the client can
            // read the full record from the length field alone.
            Int16 orderlen = (Int16)Marshal.SizeOf(order);
            order._header._errorCode = 0;
            order._header._length = orderlen;

            // Each confirmed or rejected outcome maps to its own reply type; a rejected new order
            // uses OrderRejection.
            if (orderObjcopy.OrdStatus == Order.Status.Confirmed)
            {
                order._header._msgType = (Int16)Bridge.MsgType.OrderConfirmation;
            }
            else if (orderObjcopy.OrdStatus == Order.Status.ModifyConfirmed)
            {
                order._header._msgType = (Int16)Bridge.MsgType.ModifyConfimation;
            }
            else if (orderObjcopy.OrdStatus == Order.Status.CancelConfirmed)
            {
                order._header._msgType = (Int16)Bridge.MsgType.CancelConfirmation;
            }
            else if (orderObjcopy.OrdStatus == Order.Status.Rejected)
            {
                order._header._msgType = (Int16)Bridge.MsgType.OrderRejection;
            }
            else if (orderObjcopy.OrdStatus == Order.Status.ModifyRejected)
            {
                order._header._msgType = (Int16)Bridge.MsgType.ModifyRejection;
            }
            else if (orderObjcopy.OrdStatus == Order.Status.CancelRejected)
            {
                order._header._msgType = (Int16)Bridge.MsgType.CancelRejection;
            }
            else
            {
                // A status not listed above sends nothing.
                return;
            }

            // Marshals the struct into an unmanaged block and copies the bytes back into a managed
            // array, which is then placed at the start of the frame.
            byte[] pkt = new byte[orderlen];
            IntPtr ptr = Marshal.AllocHGlobal(orderlen);
            // Mono marshals a char array only up to its first '\0', so the texts' padding is zeroed here.
            Marshal.Copy(new byte[orderlen], 0, ptr, orderlen);
            Marshal.StructureToPtr(order, ptr, true);
            Marshal.Copy(ptr, pkt, 0, orderlen);
            Buffer.BlockCopy(pkt, 0, packet, 0, orderlen);
            Marshal.FreeHGlobal(ptr);

            // Overwrites the _checksum field with the marker pair the client checks, the same pair
            // this server demands on every incoming frame.
            packet[0] = 0xFF;
            packet[1] = 0x00;

            // Tested again because the server thread may have cleared or closed _client since the
            // test at the top.
            if (_client != null && _client.Connected == true)
                _client.Send(packet, 0, orderlen, SocketFlags.DontRoute);
        }

        //--------------------------------------
        // Threads for listening / reading / placing
        //--------------------------------------        
        private void PiBridgeServer()
        {
            //--------------------------------------
            // Creating the server and accepting the clients
            //--------------------------------------            
            pibdg_debug = 0;
            // Server loop for the bridge port. It reads the debug flag, starts listening on the
            // loopback address, then forever accepts one client and reads frames from it until the
            // client disconnects or sends a bad frame. Each frame is a 4-byte prefix (marker 0xFF
            // 0x00, then an Int16 total length) followed by the rest of the body, all held in a
            // fresh 1024-byte array that goes to _buffer unparsed.
            try
            {
                // Convert.ToInt32 returns 0 for an unset variable; a non-numeric value throws and
                // is caught below, which also leaves 0.
                pibdg_debug = Convert.ToInt32(Environment.GetEnvironmentVariable("SRV_DEBUG"));
            }
            catch (Exception)
            {
                pibdg_debug = 0;
            }

            // IPAddress.Loopback accepts connections only from the same machine.
            _listener = new TcpListener(IPAddress.Loopback, Global.PiBridgePort);

            try
            {
                // A failure to start is only logged; the accept loop below then keeps failing and
                // retrying every two seconds on the same listener.
                _listener.Start();
            }
            catch (Exception e)
            {
                DataManager.LogFile("Cannot start pibridge server [" + e.Message + "]", "Bridge");
            }

            while (true)
            {
                // Cleared before each accept, so the other threads see no client while the server
                // waits.
                _client = null;
                try
                {
                    // Blocks until a client connects; only one client is served at a time, because
                    // the next accept runs only after this client's loop ends.
                    _client = _listener.AcceptSocket();

                    DataManager.LogFile("New Client connection accepted ip = " + _client.RemoteEndPoint, "Bridge");
                }
                catch (Exception)
                {
                    // The retry only sleeps 2000 ms and calls AcceptSocket again; the listener is
                    // not recreated.
                    DataManager.LogFile("Cannot Start the server. Trying to restart.", "Bridge");
                    Thread.Sleep(2000);
                    continue;
                } // accepting and trying to restart the server on failure

                // Loop while there is a connection

                while (_client.Connected == true)
                {
                    byte[] packet = new byte[1024];
                    OnPiBridgeConnectionSts(true);
                    //--------------------------------------
                    // Receiving the packet
                    //--------------------------------------
                    int numArrayBytesReceived = 0;
                    int length;

                    try
                    {
                        // The first read collects exactly the 4-byte prefix, looping because
                        // Receive can return fewer bytes than asked.
                        bool connectionClosed = false;
                        // Check for packet authentication
                        while (numArrayBytesReceived < 4)
                        {
                            // Receive writes at the current fill offset and asks only for the
                            // bytes still missing, so a prefix split over several TCP segments is
                            // put back together in place.
                            int numBytes = _client.Receive(packet, numArrayBytesReceived, 4 - numArrayBytesReceived, SocketFlags.None);

                            numArrayBytesReceived += numBytes;

                            if (numBytes < 0)
                            {
                                DataManager.LogFile("Listener 1: Connection was forcibly closed from client side, need to relogin.", "Bridge");
                                _client.Close();
                                connectionClosed = true;
                                break;
                            }
                            // Zero bytes from Receive means the peer closed its side; the socket
                            // is closed and the read loop ends.
                            if (numBytes == 0)
                            {
                                DataManager.LogFile("Listener 2: Abrupt behaviour of connection, received packet is zero bytes.", "Bridge");
                                _client.Close();
                                connectionClosed = true;
                                break;
                            }
                        }
                        // This break leaves the while (_client.Connected) loop, not just the try,
                        // so the connection is torn down below.
                        if (connectionClosed)
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        DataManager.LogFile("Exception 1: Connection was forcibly closed from client side, need to relogin.", "Bridge");
                        DataManager.LogFile("Exception 2: " + e.Message, "Bridge");
                        // Receive on a reset or closed socket throws; that also ends this
                        // connection's loop.
                        break;
                    }

                    // A frame that does not start with 0xFF 0x00 disconnects the client; there is
                    // no attempt to find the next frame in the stream.
                    if ((packet[0] != 0xFF) || (packet[1] != 0x00))
                    {
                        DataManager.LogFile("Listener 3: Authentication Error from _Client : Disconnecting _Client", "Bridge");
                        break;
                    }

                    // Length is read from bytes 2 and 3 in the machine's byte order, as
                    // BitConverter does, and counts the whole frame including the 4 prefix bytes.
                    length = BitConverter.ToInt16(packet, 2);

                    // Under 4 would be shorter than the prefix itself, and over 1024 would overrun
                    // the array, so both end the connection. A length of exactly 4 is accepted and
                    // queues a frame that holds only the prefix.
                    if (length < 4 || length > packet.Length)
                    {
                        DataManager.LogFile("Listener 6: Invalid packet length " + length + " from _Client : Disconnecting _Client", "Bridge");
                        break;
                    }

                    // Resets the fill offset to the prefix size, so the body goes into bytes 4 to
                    // length - 1 and bytes from length to 1023 stay zero.
                    numArrayBytesReceived = 4;
                    //--------------------------------------
                    // Receiving and Processing the Body
                    //--------------------------------------
                    try
                    {
                        bool connectionClosed = false;
                        // Reads until the frame is complete; for a length of 160 it keeps calling
                        // Receive for the remaining 156 bytes.
                        while (numArrayBytesReceived < length)
                        {
                            int numBytes = _client.Receive(packet, numArrayBytesReceived, length - numArrayBytesReceived, SocketFlags.None);

                            numArrayBytesReceived += numBytes;

                            if (numBytes < 0)
                            {
                                DataManager.LogFile("Listener 4: Connection was forcibly closed from server side, need to relogin.", "Bridge");
                                _client.Close();
                                connectionClosed = true;
                                break;
                            }
                            if (numBytes == 0)
                            {
                                DataManager.LogFile("Listener 5: Abrupt behaviour of connection, received packet is zero bytes.", "Bridge");
                                _client.Close();
                                connectionClosed = true;
                                break;
                            }
                        }
                        if (connectionClosed)
                        {
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        DataManager.LogFile("Exception 3: Connection was forcibly closed from client side, need to relogin.", "Bridge");
                        DataManager.LogFile("Exception 4: " + e.Message, "Bridge");
                        break;
                    }
                    
                    // put live data request in queue. this will rectify issue due to multiple request of orders
                    if (pibdg_debug == 1)
                    {
                        // Hex dump of exactly the received bytes; a frame of length 160 begins
                        // FF-00-A0-00.
                        DataManager.LogFile(BitConverter.ToString(packet, 0, length), "Bridge");
                    }
                    // The whole 1024-byte array is queued, not a trimmed copy, and a new array is
                    // allocated for each frame, so queued frames are never overwritten. The reader
                    // marshals full structs from this array, and fields the client did not send
                    // read as zero.
                    _buffer.BufferWrite(packet);
                }//while socket connected

                // Reached on every exit from the read loop; subscribers get false and the socket
                // is closed before the next accept.
                OnPiBridgeConnectionSts(false);
                _client.Close();
            }
        }

        /// <summary>
        /// Sends a bare 14-byte header with type 999 and error code 0 to the current client. The
        /// reader thread uses it in its catch blocks and for types without a case; any exception
        /// here, including a send on a dropped socket, is swallowed so the reader thread keeps
        /// running.
        /// </summary>
        private void ErrorPacketResponse()
        {
            try
            {
                if (_client != null)
                {
                    DataManager.LogFile("Error::Not a valid packet format request,please verify and try again!", "Bridge");
                    byte[] packet = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                    PiBrdgHeader header = new PiBrdgHeader();
                    // Marshal.SizeOf of the header is 14 with Pack = 1, so the length field of the
                    // error frame reads 14.
                    Int16 headerlen = (Int16)Marshal.SizeOf(header);

                    header._errorCode = 0;
                    header._length = headerlen;
                    header._msgType = (Int16)MsgType.ErrorNotification;

                    byte[] pkt = new byte[headerlen];
                    IntPtr ptr = Marshal.AllocHGlobal(headerlen);
                    Marshal.StructureToPtr(header, ptr, true);
                    Marshal.Copy(ptr, pkt, 0, headerlen);
                    Buffer.BlockCopy(pkt, 0, packet, 0, headerlen);
                    Marshal.FreeHGlobal(ptr);

                    // Same marker as every other outgoing frame, written over _checksum.
                    packet[0] = 0xFF;
                    packet[1] = 0x00;

                    if (_client.Connected == true)
                    {
                        _client.Send(packet, 0, headerlen, SocketFlags.DontRoute);
                    }
                    else
                    {
                        DataManager.LogFile("Unable to send Error Notification packet to client.", "Bridge");
                    }
                }
            }
            catch { };
        }

        /// <summary>
        /// Reports bridge use once per run through Service.PiBLog with the saved user name; errors
        /// are ignored and leave the flag unset for a later retry.
        /// </summary>
        private void LogBridgeUsage()
        {
            if (!pibrlog)
            {
                Service service = new Service();
                try
                {
                    service.PiBLog(Settings.Default.Username);
                    pibrlog = true;
                }
                catch (Exception)
                {
                }
            }
        }

        //---------------------------------
        // # BufferReaderThread
        //---------------------------------
        private void BufferReaderThread()
        {
            // Dispatch loop: it reads one queued frame at a time, takes its type from bytes 4 and
            // 5, and handles it completely before the next read, so a throttling sleep or a long
            // position reply delays every later request. The timestamp ring records when the last
            // ten fully automatic orders were placed.
            DateTime[] order_tsps = new DateTime[NumberOfOrdersPerSecond];

            for (int i = 0; i < NumberOfOrdersPerSecond; ++i)
            {
                // Every slot starts at the thread's start time, so the first nine orders are
                // compared with that start; any of them placed within a second of start makes the
                // thread sleep until that second has passed.
                order_tsps[i] = DateTime.UtcNow;
            }
            int orderCount = 0;
            while (true)
            {
                // The cast expects byte arrays, which is all the server thread writes.
                byte[] extractedPacket = (byte[])_buffer.BufferRead();
                
                Int16 length = BitConverter.ToInt16(extractedPacket, 2);
                // The type sits at offset 4 as an Int16; a value without a case in the switch
                // falls to the default error reply.
                Int16 messagetype = BitConverter.ToInt16(extractedPacket, 4);

                // New Order Packet Request Received
                switch (((MsgType)messagetype))
                {
                    // New order: parse the struct, validate it, convert lots and prices using the
                    // contract, then place it in fully automatic mode or raise an alert in
                    // semi-automatic modes. Failed checks are logged and the flow still reaches
                    // the logging steps with validorder false, while an unknown exchange or
                    // contract abandons the frame through continue.
                    case MsgType.NewOrderRequest:
                        {
                            // -------------------------
                            // #Extracting the Structure
                            // -------------------------
                            Order orderObj = null;
                            try
                            {
                                // Marshals a full PiBrdgOrder from the start of the 1024-byte
                                // frame, whatever length the client sent; bytes the client did not
                                // send read as zero.
                                int structSize = Marshal.SizeOf(typeof(PiBrdgOrder));
                                IntPtr Buffer = Marshal.AllocHGlobal(structSize);
                                Marshal.Copy(extractedPacket, 0, Buffer, structSize);

                                PiBrdgOrder myStruct = (PiBrdgOrder)Marshal.PtrToStructure(Buffer, typeof(PiBrdgOrder));
                                Marshal.FreeHGlobal(Buffer);

                                UTF8Encoding utf8 = new UTF8Encoding();
                                // Each text field becomes a string by encoding the char array to
                                // UTF-8 and decoding it again, then is cut at the first '\0'; a
                                // field filled to its full width has no '\0' and keeps every
                                // character.
                                orderObj = new Order
                                {
                                    OrderId = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._OrderID)).Split('\0')[0],
                                    Exchange = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._Exchange)).Split('\0')[0],
                                    TrdSymbol = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._TrdSymbol)).Split('\0')[0],
                                    OrdSide = myStruct._OrderSide == (short)Order.Side.BUY ? Order.Side.BUY : Order.Side.SELL,
                                    InitQuantity = myStruct._InitQuantity,
                                    RemQuantity = myStruct._RemainingQuantity,
                                    LimitPrice = myStruct._LimitPrice,
                                    TriggerPrice = myStruct._TriggerPrice,
                                    ProdTypeStr = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._ProdTypeStr)).Split('\0')[0],
                                    DiscQuantity = myStruct._DiscQuantity,
                                    OrdTypeStr = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._OrderType)).Split('\0')[0],
                                    AccountId = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._ClientCode)).Split('\0')[0],
                                    Validity = Encoding.UTF8.GetString(utf8.GetBytes(myStruct._Validity)).Split('\0')[0]
                                };
                                // Collects the result of the checks below; a failed check does not
                                // stop the checks after it, so one bad frame can log several
                                // reasons.
                                bool validorder = true;

                                // Caps the order id at 30 characters; Remove cuts it to exactly
                                // 30, so one pass ends the loop.
                                while (orderObj.OrderId.Length > 30)
                                {
                                    orderObj.OrderId = orderObj.OrderId.Remove(30, orderObj.OrderId.Length - 30);
                                }

                                // Quantities are still in lots here; zero or negative initial or
                                // remaining lots fail.
                                if (orderObj.InitQuantity <= 0 || orderObj.RemQuantity <= 0)
                                {
                                    validorder = false;
                                    DataManager.LogFile("You have provided invalid/remaining quantity, Quantity should be at-least one lot.", "Bridge");
                                }

                                // Only the exact, case-sensitive strings DAY and IOC pass.
                                if (orderObj.Validity != "DAY" && orderObj.Validity != "IOC")
                                {
                                    validorder = false;
                                    DataManager.LogFile("You have provided invalid validity, Valid values are DAY or IOC", "Bridge");
                                }

                                // The product type must be exactly NRML, MIS or CNC.
                                if (orderObj.ProdTypeStr != "NRML" && orderObj.ProdTypeStr != "MIS" && orderObj.ProdTypeStr != "CNC")
                                {
                                    validorder = false;
                                    DataManager.LogFile("You have provided invalid product type, Valid values are NRML, MIS or CNC", "Bridge");
                                }

                                // Fails only when no user is logged in; the account id in the
                                // frame is not compared with anything here.
                                if (String.IsNullOrEmpty(UserProfile.LoginId))
                                {
                                    validorder = false;
                                    DataManager.LogFile("Account Id not present in your Account list", "Bridge");
                                }

                                // A disclosed quantity above the remaining quantity fails, with
                                // both still in lots.
                                if (orderObj.RemQuantity < orderObj.DiscQuantity)
                                {
                                    validorder = false;
                                    DataManager.LogFile("Disclosed quantity cannot be greater than remaining quantity", "Bridge");
                                }

                                // An exchange not in the user's list ends handling of this frame
                                // at once: continue jumps to the next buffer read, so neither
                                // placement, alert nor the summary log runs for it.
                                if (!UserProfile.Exchanges.Contains(orderObj.Exchange) )
                                {
                                    DataManager.LogFile("Please enter a valid exchange", "Bridge");
                                    LogBridgeUsage();
                                    continue;
                                }
                                orderObj.Exchange = orderObj.Exchange;
                                // The contract supplies the token, lot size and multiplier used in
                                // the conversions below.
                                Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(orderObj.Exchange, orderObj.TrdSymbol);

                                if (ct == null)
                                {
                                    DataManager.LogFile("Cannot find contract object.", "Bridge");
                                    LogBridgeUsage();
                                    continue;
                                }

                                // A multiplier of zero or less counts as 1 here without changing
                                // the contract; originalMultiplier stays 1, so dividing by
                                // multiplier * originalMultiplier in the logs just undoes the
                                // price scaling.
                                int multiplier = ct.LMultiplier > 0 ? ct.LMultiplier : 1;                       //Multiplier of the contract
                                int originalMultiplier = 1;

                                orderObj.Symbol = ct.Token;

                                // Lots to shares: 3 lots with a lot size of 50 become 150. The leg
                                // 2 and leg 3 fields are scaled as well, though nothing read from
                                // the frame sets them.
                                orderObj.InitQuantity = orderObj.InitQuantity * ct.LLotSize;
                                orderObj.InitQtyLeg2 = orderObj.InitQtyLeg2 * ct.LLotSize;
                                orderObj.InitQtyLeg3 = orderObj.InitQtyLeg3 * ct.LLotSize;
                                orderObj.DiscQuantity = orderObj.DiscQuantity * ct.LLotSize;
                                orderObj.DiscQtyLeg2 = orderObj.DiscQtyLeg2 * ct.LLotSize;
                                orderObj.DiscQtyLeg3 = orderObj.DiscQtyLeg3 * ct.LLotSize;
                                // Prices are scaled by the multiplier only, without the divisor: a
                                // limit of 100.5 with multiplier 2 becomes 201.
                                orderObj.LimitPrice = orderObj.LimitPrice * multiplier;
                                orderObj.TriggerPrice = orderObj.TriggerPrice * multiplier;
                                // Accepts the long and short spellings and stores the long form
                                // for LIMIT and MARKET; SL and SLM keep their names, and any other
                                // type marks the order invalid.
                                switch (orderObj.OrdTypeStr)
                                {
                                    case "LIMIT":
                                    case "L":
                                        orderObj.OrdTypeEnum = Order.OrderType.Limit;
                                        orderObj.OrdTypeStr = "LIMIT";
                                        break;
                                    case "MARKET":
                                    case "MKT":
                                        orderObj.OrdTypeEnum = Order.OrderType.Market;
                                        orderObj.OrdTypeStr = "MARKET";
                                        // A market order carries no limit price, so a price sent
                                        // with it is dropped.
                                        orderObj.LimitPrice = 0;
                                        break;
                                    case "SL":
                                        orderObj.OrdTypeEnum = Order.OrderType.StopLimit;
                                        orderObj.OrdTypeStr = "SL";
                                        break;
                                    case "SLM":
                                        orderObj.OrdTypeEnum = Order.OrderType.StopMarket;
                                        orderObj.OrdTypeStr = "SLM";
                                        break;
                                    default:
                                        DataManager.LogFile("You have provided invalid Ordertype, Valid Ordertypes are L,MKT,SL,SLM.", "Bridge");
                                        validorder = false;
                                        break;
                                }

                                // Placement needs both fully automatic access, read from
                                // _oMain.AccessType, and a valid order; the semi-automatic test
                                // further down reads the mode from _oMain.AppSettings instead.
                                if (_oMain.AccessType == PiBridgeAccessType.FULLYAUTO && validorder)
                                {
                                    // Sends the token as an int, quantities in shares and prices
                                    // as decimal; the client's order id is passed along, and "web"
                                    // is the last argument.
                                    _oMain.api1.PlaceOrder(orderObj.Exchange, UserProfile.LoginId,
                                        Convert.ToInt32(ct.Token), orderObj.InitQuantity, orderObj.DiscQuantity,
                                        Convert.ToDecimal(orderObj.LimitPrice), Convert.ToDecimal(orderObj.TriggerPrice), 0,
                                        orderObj.ProdTypeStr, orderObj.OrdSide.ToString(), orderObj.Validity, orderObj.OrdTypeStr,
                                        orderObj.OrderId, orderObj.ExecType, "web");

                                    // The order log shows prices divided back to client units and
                                    // quantities in shares.
                                    DataManager.LogFile("[" + DateTime.Now + "] [PiBridge New Order] [" + orderObj.Exchange + " ] [" + orderObj.TrdSymbol + "] [" + orderObj.AccountId + "] [" + orderObj.ProdTypeStr + "] [" + orderObj.OrdSide +
                                                          "] [" + orderObj.InitQuantity + "] [" + orderObj.LimitPrice / (multiplier * originalMultiplier) + "] [" +
                                                        orderObj.TriggerPrice / (multiplier * originalMultiplier) + "] [" + orderObj.DiscQuantity + "] [" + orderObj.OrderId + "]", "OrderLogFile");
                                    //-----------------------
                                    //Order Throttling logic
                                    //-----------------------
                                    int slot = orderCount % NumberOfOrdersPerSecond;
                                    // Stores this order's time in the next ring slot; the
                                    // following slot, wrapping from 9 to 0, then holds the time of
                                    // the order nine places earlier, the oldest of the last ten.
                                    order_tsps[slot] = DateTime.UtcNow;
                                    int prevslot = (slot + 1) == NumberOfOrdersPerSecond ? 0 : (slot + 1);

                                    orderCount++;     // this indicates how many orders has been send till now

                                    // Time spanned by the last ten orders, this one included.
                                    TimeSpan diff = order_tsps[slot].Subtract(order_tsps[prevslot]);

                                    // Example: if the oldest of the last ten was placed 600 ms
                                    // ago, remaining is 400 and the thread sleeps 400 ms. The
                                    // order has already been placed, so the sleep only delays the
                                    // frames that follow.
                                    if (diff.TotalMilliseconds < 1000)       //compare first time and the 10th time, if it less than a sec, we need to wait
                                    {
                                        int remaining = 1000 - ((int)diff.TotalMilliseconds);

                                        DataManager.LogFile("Too many orders, sleeping for " + remaining + " milliseconds.", "Bridge");
                                        Thread.Sleep(remaining);
                                    }//ThrottleBridge
                                }//trader Mode

                                // In semi-automatic modes the order is not placed; an alert is
                                // raised through _oMain.OnAlertGenerated with prices back in
                                // client units.
                                if ((_oMain.AppSettings.PiBridgeSetting.Mode == PiBridgeAccessType.SEMIAUTO || _oMain.AppSettings.PiBridgeSetting.Mode == PiBridgeAccessType.TWOWAYSEMI) && validorder)
                                {
                                    try
                                    {
                                        // For exchange "MCX" the quantity goes back to lots and
                                        // elsewhere it stays in shares: 150 shares with a lot size
                                        // of 50 gives 3 for "MCX" and 150 for any other exchange.
                                        int qty = orderObj.Exchange == "MCX" ? orderObj.InitQuantity / ct.LLotSize : orderObj.InitQuantity;

                                        // The alert name is the client's order id, and the
                                        // exchange is translated through Global.ExchangeMap; any
                                        // exception while building or raising the alert is
                                        // swallowed.
                                        AlertDetails aD = new AlertDetails
                                        {
                                            SourceComponent = "Bridge",
                                            AlertName = orderObj.OrderId,
                                            Exchange = Global.ExchangeMap[orderObj.Exchange],
                                            TradingSymbol = orderObj.TrdSymbol,
                                            Price = orderObj.LimitPrice / (multiplier * originalMultiplier),
                                            TriggerPrice = orderObj.TriggerPrice / (multiplier * originalMultiplier),
                                            Quantity = qty,
                                            OrderType = orderObj.OrdTypeStr,
                                            ProductType = orderObj.ProdTypeStr,
                                            OrderSide = (orderObj.OrdSide == Order.Side.BUY) ? "BUY" : "SELL",
                                            Validity = orderObj.Validity
                                        };
                                        _oMain.OnAlertGenerated(aD);
                                    }
                                    catch { }
                                }
                                // Summary line for every order that got this far, valid or not,
                                // with the strategy name taken straight from the frame.
                                DataManager.LogFile("["+DateTime.Now.ToString("HH:mm:ss")+"],[" + DateTime.Now.ToString("dd MM yyyy") + "],Bridge new order(" + _oMain.AppSettings.PiBridgeSetting.Mode + "," + Encoding.UTF8.GetString(utf8.GetBytes(myStruct._StrategyName)).Split('\0')[0] + "," +
                                    orderObj.Exchange + "," + orderObj.AccountId + "," + orderObj.ProdTypeStr + "," + orderObj.OrdTypeStr + "," + orderObj.Validity + "," +
                                    orderObj.OrderId + "," + orderObj.TrdSymbol + "," + orderObj.OrdSide + "," + orderObj.InitQuantity + "," + (orderObj.LimitPrice / (multiplier * originalMultiplier))
                                    + "," + (orderObj.TriggerPrice / (multiplier * originalMultiplier)) + ")", "Bridge");

                                // Reached for every frame that passed the exchange and contract
                                // checks, whether or not the order was valid.
                                LogBridgeUsage();
                            }
                            catch
                            {
                                try
                                {
                                    // The client is told first, then the parsed fields are logged.
                                    // If parsing itself failed, orderObj is still null, so the
                                    // first field access throws, the inner catch swallows it and
                                    // only the start line is logged.
                                    ErrorPacketResponse();
                                    //A response packet will be send to the client if some error commes while parsing
                                    DataManager.LogFile(DateTime.Now + ": Error in request packet start:", "Bridge");
                                    DataManager.LogFile(orderObj.OrderId, "Bridge");
                                    DataManager.LogFile(orderObj.Exchange, "Bridge");
                                    DataManager.LogFile(orderObj.TrdSymbol, "Bridge");
                                    DataManager.LogFile(" " + orderObj.OrdSide, "Bridge");
                                    DataManager.LogFile(" " + orderObj.InitQuantity, "Bridge");
                                    DataManager.LogFile(" " + orderObj.RemQuantity, "Bridge");
                                    DataManager.LogFile(" " + orderObj.LimitPrice, "Bridge");
                                    DataManager.LogFile(" " + orderObj.TriggerPrice, "Bridge");
                                    DataManager.LogFile(orderObj.ProdTypeStr, "Bridge");
                                    DataManager.LogFile(" " + orderObj.DiscQuantity, "Bridge");
                                    DataManager.LogFile(orderObj.OrdTypeStr, "Bridge");
                                    DataManager.LogFile(orderObj.AccountId, "Bridge");
                                    DataManager.LogFile(orderObj.Validity, "Bridge");
                                    DataManager.LogFile(" Error in request packet end: ", "Bridge");
                                }
                                catch { };
                            }
                        }
                        break;

                    //---------------------------------
                    //Order to modify the package
                    //---------------------------------
                    case MsgType.ModifyOrderRequest:
                        // Modify requests are refused in NONE, MOCK, SEMIAUTO and TWOWAYSEMI by
                        // closing the client socket; the server thread's next Receive then throws
                        // and that thread goes back to accepting.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO || _oMain.AccessType == PiBridgeAccessType.TWOWAYSEMI)
                        {
                            _client?.Close();
                            break;
                        }
                        try
                        {
                            // Parsed like a new order, but only the Pi order id, exchange, symbol,
                            // prices, quantities and order type are taken from the frame.
                            int structSize = Marshal.SizeOf(typeof(PiBrdgOrder));
                            IntPtr Buffer = Marshal.AllocHGlobal(structSize);
                            Marshal.Copy(extractedPacket, 0, Buffer, structSize);
                            PiBrdgOrder modifyObj = (PiBrdgOrder)Marshal.PtrToStructure(Buffer, typeof(PiBrdgOrder));
                            Marshal.FreeHGlobal(Buffer);

                            UTF8Encoding utf8 = new UTF8Encoding();

                            Order orderObj = new Order
                            {
                                OmsOrderId = Encoding.UTF8.GetString(utf8.GetBytes(modifyObj._PiOrderId)).Split('\0')[0],
                                Exchange = Encoding.UTF8.GetString(utf8.GetBytes(modifyObj._Exchange)).Split('\0')[0],
                                TrdSymbol = Encoding.UTF8.GetString(utf8.GetBytes(modifyObj._TrdSymbol)).Split('\0')[0],
                                LimitPrice = modifyObj._LimitPrice,
                                InitQuantity = modifyObj._InitQuantity,
                                DiscQuantity = modifyObj._DiscQuantity,
                                TriggerPrice = modifyObj._TriggerPrice,
                                OrdTypeStr = Encoding.UTF8.GetString(utf8.GetBytes(modifyObj._OrderType)).Split('\0')[0]
                            };

                            // A missing contract only logs and drops the request; no error frame
                            // is sent.
                            Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(orderObj.Exchange, orderObj.TrdSymbol);

                            if (ct == null)
                            {
                                DataManager.LogFile("contract not found in " + orderObj.Exchange + " for " + orderObj.TrdSymbol, "Bridge");
                                break;
                            }

                            // Raises the contract's stored multiplier to at least 1, so the local
                            // multiplier below always equals ct.LMultiplier.
                            ct.LMultiplier = ct.LMultiplier > 0 ? ct.LMultiplier : 1;
                            int multiplier = (ct.LMultiplier > 0) ? ct.LMultiplier : 1;
                            int originalMultiplier = 1;

                            // The order to change is looked up in the order book's pending orders
                            // by the OMS order id sent in _PiOrderId; an unknown id is logged and
                            // the request dropped.
                            Dictionary<String, Order> pendingOrders = OrderBook.GetInstance(_oMain, _mCtlData).PendingOrders;

                            if (!pendingOrders.ContainsKey(orderObj.OmsOrderId))
                            {
                                DataManager.LogFile("PiOrderId does not exist in pending order list", "Bridge");
                                break;
                            }

                            Order orderObjCurrent = new Order(pendingOrders[orderObj.OmsOrderId]);

                            // An order type from the client replaces the current one, except for
                            // exchange "mcx_fo", where the current type is kept.
                            if (!string.IsNullOrEmpty(orderObj.OrdTypeStr) && orderObj.Exchange != "mcx_fo")
                                orderObjCurrent.OrdTypeStr = orderObj.OrdTypeStr.Trim();

                            // A zero trigger price means keep the current one. Both branches
                            // multiply by divisor and multiplier, so the current stored value is
                            // scaled too: a current 100 with divisor 100 and multiplier 1 becomes
                            // 10000.
                            if (!orderObj.TriggerPrice.Equals(0))
                                orderObjCurrent.TriggerPrice = orderObj.TriggerPrice * ct.Divisor * ct.LMultiplier;
                            else
                                orderObjCurrent.TriggerPrice = orderObjCurrent.TriggerPrice * ct.Divisor * ct.LMultiplier;

                            // Same rule for the limit price: a non-zero client value such as
                            // 100.5, with divisor 100 and multiplier 1, becomes 10050.
                            if (!orderObj.LimitPrice.Equals(0))
                                orderObjCurrent.LimitPrice = orderObj.LimitPrice * ct.Divisor * ct.LMultiplier;
                            else
                                orderObjCurrent.LimitPrice = orderObjCurrent.LimitPrice * ct.Divisor * ct.LMultiplier;

                            // The client gives lots; the pending order holds shares already.
                            if (orderObj.InitQuantity != 0)
                                orderObjCurrent.InitQuantity = orderObj.InitQuantity * ct.LLotSize;

                            // The disclosed quantity is kept, in shares, only for exchanges "NSE"
                            // and "BSE"; for any other exchange it is set to 0 whether or not the
                            // client sent one.
                            if (orderObj.DiscQuantity != 0)
                                orderObjCurrent.DiscQuantity = (orderObj.Exchange == "NSE" || orderObj.Exchange == "BSE") ? orderObj.DiscQuantity * ct.LLotSize : 0;
                            else
                                orderObjCurrent.DiscQuantity = (orderObj.Exchange == "NSE" || orderObj.Exchange == "BSE") ? orderObjCurrent.DiscQuantity : 0;

                            // Validity is reset to DAY on every modify, whatever the order had
                            // before.
                            orderObjCurrent.Validity = "DAY";
                            // Normalises the type and clears the prices that type does not use:
                            // LIMIT clears the trigger, MARKET clears both, SLM clears the limit,
                            // and SL keeps both.
                            switch (orderObjCurrent.OrdTypeStr.Trim())
                            {
                                case "LIMIT":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.Limit;
                                    orderObjCurrent.OrdTypeStr = "LIMIT";
                                    orderObjCurrent.TriggerPrice = 0;
                                    break;
                                case "L":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.Limit;
                                    orderObjCurrent.OrdTypeStr = "LIMIT";
                                    orderObjCurrent.TriggerPrice = 0;
                                    break;
                                case "MARKET":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.Market;
                                    orderObjCurrent.OrdTypeStr = "MARKET";
                                    orderObjCurrent.LimitPrice = 0;
                                    orderObjCurrent.TriggerPrice = 0;
                                    break;
                                case "MKT":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.Market;
                                    orderObjCurrent.OrdTypeStr = "MARKET";
                                    orderObjCurrent.LimitPrice = 0;
                                    orderObjCurrent.TriggerPrice = 0;
                                    break;
                                case "SL":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.StopLimit;
                                    orderObjCurrent.OrdTypeStr = "SL";
                                    break;
                                case "SLM":
                                    orderObjCurrent.OrdTypeEnum = Order.OrderType.StopMarket;
                                    orderObjCurrent.OrdTypeStr = "SLM";
                                    orderObjCurrent.LimitPrice = 0;
                                    break;
                                default:
                                    DataManager.LogFile("Order Type entered is invalid", "Bridge");
                                    // An unknown type skips the rest of this frame through
                                    // continue, so nothing is modified and no error frame is sent.
                                    continue;
                            }
                            // The open quantity goes to the broker, as the order window's modify sends it.
                            if (_oMain.AccessType == PiBridgeAccessType.FULLYAUTO)
                                _oMain.api1.ModifyOrder(orderObjCurrent.Exchange, UserProfile.LoginId, Convert.ToInt32(ct.Token),
                                    orderObjCurrent.InitQuantity - orderObjCurrent.TradedQuantity, orderObjCurrent.DiscQuantity,
                                    Convert.ToDecimal(orderObjCurrent.LimitPrice), Convert.ToDecimal(orderObjCurrent.TriggerPrice), orderObjCurrent.OmsOrderId,
                                    orderObjCurrent.ProdTypeStr, orderObjCurrent.Validity, orderObjCurrent.OrdTypeStr, orderObjCurrent.ExecType);
                            // These log prices are divided by the multiplier only, so they remain
                            // scaled by the divisor applied above.
                            DataManager.LogFile("[" + DateTime.Now + "] [PiBridge Modify Order] [" + orderObjCurrent.Exchange + " ] [" + orderObjCurrent.TrdSymbol + "] [" + orderObjCurrent.AccountId + "] [" + orderObjCurrent.ProdTypeStr + "] [" + orderObjCurrent.OrdSide +
                                               "] [" + orderObjCurrent.InitQuantity + "] [" + orderObjCurrent.LimitPrice / (originalMultiplier * multiplier) + "] [" +
                                                 orderObjCurrent.TriggerPrice / (originalMultiplier * multiplier) + "] [" + orderObjCurrent.DiscQuantity + "] [" + orderObjCurrent.OrderId + "]", "OrderLogFile");

                            // Summary line built from the request fields; fields a modify frame
                            // does not carry, such as account and side, appear with the Order
                            // defaults.
                            DataManager.LogFile("["+DateTime.Now.ToString("HH:mm:ss")+"],[" + DateTime.Now.ToString("dd MM yyyy") + "],Bridge modify order(" + _oMain.AppSettings.PiBridgeSetting.Mode + "," + Encoding.UTF8.GetString(utf8.GetBytes(modifyObj._StrategyName)).Split('\0')[0] + "," + orderObj.Exchange + "," + orderObj.AccountId + "," + orderObj.ProdTypeStr + "," + orderObj.OrdTypeStr
                                + "," + orderObj.Validity + "," + orderObj.OrderId + "," + orderObj.TrdSymbol + "," + orderObj.OrdSide + "," + orderObj.InitQuantity + "," + (orderObj.LimitPrice / (originalMultiplier * multiplier)) + "," + (orderObj.TriggerPrice / (originalMultiplier * multiplier)), "Bridge");
                        }
                        catch
                        {
                            // Any exception in parsing, lookup or the API call sends the error
                            // header.
                            ErrorPacketResponse();
                        }
                        break;

                    //---------------------------------
                    //Order to cancel the package
                    //---------------------------------
                    case MsgType.CancelOrderRequest:
                        // Cancel has the same access gate as modify: in the four non-automatic
                        // modes the socket is closed.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO || _oMain.AccessType == PiBridgeAccessType.TWOWAYSEMI)
                        {
                            _client?.Close();
                            break;
                        }
                        try
                        {
                            int structSize = Marshal.SizeOf(typeof(PiBrdgOrder));
                            IntPtr Buffer = Marshal.AllocHGlobal(structSize);
                            Marshal.Copy(extractedPacket, 0, Buffer, structSize);

                            PiBrdgOrder cancelObj = (PiBrdgOrder)Marshal.PtrToStructure(Buffer, typeof(PiBrdgOrder));
                            Marshal.FreeHGlobal(Buffer);

                            UTF8Encoding utf8 = new UTF8Encoding();
                            // Only the Pi order id is read from a cancel frame.
                            Order orderObj = new Order
                            {
                                OmsOrderId = Encoding.UTF8.GetString(utf8.GetBytes(cancelObj._PiOrderId)).Split('\0')[0]
                            };

                            // The Dictionary indexer throws KeyNotFoundException for an unknown
                            // id, so cancelling an order that is not pending ends in the catch and
                            // the error header.
                            Order ordr = OrderBook.GetInstance(_oMain, _mCtlData).PendingOrders[orderObj.OmsOrderId];
                            // The cancel call passes the order's current status in upper case
                            // along with its OMS id.
                            if (_oMain.AccessType == PiBridgeAccessType.FULLYAUTO)
                                _oMain.api1.CancelOrderAsync(ordr.OmsOrderId, ordr.OrdStatusStr.ToUpper(), ordr.ExecType);
                            DataManager.LogFile("[" + DateTime.Now + "] [PiBridge Cancel Order] [" + ordr.Exchange + " ] [" + ordr.TrdSymbol + "] [" + ordr.AccountId + "] [" + ordr.OrdSide +
                                               "] [" + ordr.OmsOrderId + "] [" + ordr.OrderId + "]", "OrderLogFile");

                            // This summary uses the order book's record of the order, not fields
                            // from the frame.
                            DataManager.LogFile("["+DateTime.Now.ToString("HH:mm:ss")+"],[" + DateTime.Now.ToString("dd MM yyyy") + "],Bridge cancel order(" + _oMain.AppSettings.PiBridgeSetting.Mode + "," + Encoding.UTF8.GetString(utf8.GetBytes(cancelObj._StrategyName)).Split('\0')[0] + "," + ordr.Exchange + "," + ordr.AccountId + "," + ordr.ProdTypeStr + "," + ordr.OrdTypeStr
                               + "," + ordr.TrdSymbol + "," + ordr.OrdSide + "," + ordr.OmsOrderId + "," + ordr.OrderId, "Bridge");
                        }
                        catch
                        {
                            ErrorPacketResponse();
                        }
                        break;


                    //---------------------------------
                    //Received Request for the Pending Orders
                    //---------------------------------
                    case MsgType.PendingOrdersRequest:
                        // The pending orders reply is a start header, one notification per pending
                        // order, then an end header. TWOWAYSEMI is allowed here, unlike for modify
                        // and cancel.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO)
                        {
                            _client?.Close();
                            break;
                        }
                        try
                        {
                            // With no client the start header is skipped, but the loop below still
                            // runs, with each of its sends guarded separately.
                            if (_client != null)
                            {
                                byte[] packetStart = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader startHeader = new PiBrdgHeader();

                                // Every start and end frame is the 14-byte header alone.
                                Int16 packetLengthStart = (Int16)Marshal.SizeOf(startHeader);

                                startHeader._errorCode = 0;
                                startHeader._length = packetLengthStart;
                                startHeader._msgType = (Int16)MsgType.PendingOrdersStart;

                                //Response Packet
                                byte[] packSend1 = new byte[packetLengthStart];
                                IntPtr ptr1 = Marshal.AllocHGlobal(packetLengthStart);
                                Marshal.StructureToPtr(startHeader, ptr1, true);
                                Marshal.Copy(ptr1, packSend1, 0, packetLengthStart);
                                Buffer.BlockCopy(packSend1, 0, packetStart, 0, packetLengthStart);
                                Marshal.FreeHGlobal(ptr1);

                                packetStart[0] = 0xFF;
                                packetStart[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetStart, 0, packetLengthStart, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send Pending Orders Start to client.", "Bridge");
                                    // If the client is gone, the whole reply is abandoned:
                                    // continue skips both the list and the end header.
                                    continue;
                                }
                            }

                            // Every pending order is sent; prices go out as stored, without the
                            // divisor and multiplier division that the confirmation path applies.
                            Dictionary<String, Order> pendingOrders = OrderBook.GetInstance(_oMain, _mCtlData).PendingOrders;
                            foreach (string key in pendingOrders.Keys)
                            {
                                Order pendingorder = pendingOrders[key];

                                string strategytobesent = "";
                                string ID = pendingorder.OrderId;
                                // The id is the full order id and the strategy name is empty,
                                // unlike confirmations, which split the id on '_'.
                                PiBrdgOrder order = new PiBrdgOrder
                                {
                                    _Exchange = pendingorder.Exchange.PadRight(10, '\0').ToCharArray(),
                                    _TrdSymbol = pendingorder.TrdSymbol.PadRight(64, '\0').ToCharArray(),
                                    _PiOrderId = pendingorder.OmsOrderId.PadRight(20, '\0').ToCharArray(),
                                    _OrderID = ID.PadRight(10, '\0').ToCharArray(),
                                    _StrategyName = strategytobesent.PadRight(10, '\0').ToCharArray(),
                                    _OrderSide = (short)pendingorder.OrdSide,
                                    _InitQuantity = pendingorder.InitQuantity,
                                    _DiscQuantity = pendingorder.DiscQuantity,
                                    _RemainingQuantity = pendingorder.RemQuantity,
                                    _LimitPrice = pendingorder.LimitPrice,
                                    _TriggerPrice = pendingorder.TriggerPrice,
                                    _OrderType = pendingorder.OrdTypeStr.PadRight(12, '\0').ToCharArray(),
                                    _ProdTypeStr = pendingorder.ProdTypeStr.PadRight(12, '\0').ToCharArray(),
                                    _ClientCode = pendingorder.AccountId.PadRight(12, '\0').ToCharArray(),
                                    _ExecTime = (int)pendingorder.ExecTime.Subtract(Global.UnixBaseTime).TotalSeconds,
                                    _header = new PiBrdgHeader()
                                };

                                // Only exchange "NFO" quantities are converted to lots by integer
                                // division; other exchanges are sent in shares. A null contract
                                // here throws, and the catch sends the error header, which cuts
                                // the stream short.
                                if (pendingorder.Exchange.Equals("NFO"))
                                {
                                    Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(pendingorder.Exchange, pendingorder.TrdSymbol);
                                    order._InitQuantity = pendingorder.InitQuantity / ct.LLotSize;
                                    order._RemainingQuantity = pendingorder.RemQuantity / ct.LLotSize;
                                    order._DiscQuantity = pendingorder.DiscQuantity / ct.LLotSize;
                                }

                                byte[] packet = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                Int16 orderlen = (Int16)Marshal.SizeOf(order);

                                order._header._errorCode = 0;
                                order._header._length = orderlen;
                                order._header._msgType = (Int16)MsgType.PendingOrderNotification;

                                byte[] pkt = new byte[orderlen];
                                IntPtr ptr = Marshal.AllocHGlobal(orderlen);
                                Marshal.Copy(new byte[orderlen], 0, ptr, orderlen);
                                Marshal.StructureToPtr(order, ptr, true);
                                Marshal.Copy(ptr, pkt, 0, orderlen);
                                Buffer.BlockCopy(pkt, 0, packet, 0, orderlen);
                                Marshal.FreeHGlobal(ptr);

                                packet[0] = 0xFF;
                                packet[1] = 0x00;

                                // Each notification tests the socket again because it can drop
                                // while the list is being sent; a notification to a dropped socket
                                // is simply not sent.
                                if (_client != null && _client.Connected == true)
                                    _client.Send(packet, 0, orderlen, SocketFlags.DontRoute);
                            }
                            // When nothing throws and the start header went out, the client
                            // receives both a start and an end, even for an empty list.
                            if (_client != null)
                            {
                                byte[] packetEnd = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader endHeader = new PiBrdgHeader();

                                Int16 packetLengthEnd = (Int16)Marshal.SizeOf(endHeader);

                                endHeader._errorCode = 0;
                                endHeader._length = packetLengthEnd;
                                endHeader._msgType = (Int16)MsgType.PendingOrdersEnd;

                                byte[] packSend2 = new byte[packetLengthEnd];
                                IntPtr ptr2 = Marshal.AllocHGlobal(packetLengthEnd);
                                Marshal.StructureToPtr(endHeader, ptr2, true);
                                Marshal.Copy(ptr2, packSend2, 0, packetLengthEnd);
                                Buffer.BlockCopy(packSend2, 0, packetEnd, 0, packetLengthEnd);
                                Marshal.FreeHGlobal(ptr2);

                                packetEnd[0] = 0xFF;
                                packetEnd[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetEnd, 0, packetLengthEnd, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send Pending Orders End to client.", "Bridge");
                                }
                            }
                        }
                        catch
                        {
                            ErrorPacketResponse();
                        }
                        break;

                    //---------------------------------
                    //Sending the Request for Trade Confirmations
                    //---------------------------------
                    case MsgType.TradeConfirmationRequest:
                        // Trade confirmations come from the order book's completed orders,
                        // bracketed by start and end headers like the pending list.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO)
                        {
                            _client?.Close();
                            break;
                        }
                        try
                        {
                            if (_client != null)
                            {
                                byte[] packetStart = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader startHeader = new PiBrdgHeader();

                                Int16 packetLengthStart = (Int16)Marshal.SizeOf(startHeader);

                                startHeader._errorCode = 0;
                                startHeader._length = packetLengthStart;
                                startHeader._msgType = (Int16)MsgType.TradeConfirmationStart;

                                byte[] packSend1 = new byte[packetLengthStart];
                                IntPtr ptr1 = Marshal.AllocHGlobal(packetLengthStart);
                                Marshal.StructureToPtr(startHeader, ptr1, true);
                                Marshal.Copy(ptr1, packSend1, 0, packetLengthStart);
                                Buffer.BlockCopy(packSend1, 0, packetStart, 0, packetLengthStart);
                                Marshal.FreeHGlobal(ptr1);

                                packetStart[0] = 0xFF;
                                packetStart[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetStart, 0, packetLengthStart, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send Trade Confirmation Start to client.", "Bridge");
                                    continue;
                                }
                            }

                            // Completed orders come from _completeOrders; rejected and
                            // cancel-confirmed ones are skipped, so only other final statuses are
                            // sent.
                            Dictionary<String, Order> completeOrders = OrderBook.GetInstance(_oMain, _mCtlData)._completeOrders;

                            foreach (string key in completeOrders.Keys)
                            {
                                Order completeO = completeOrders[key];

                                // ---------------------------
                                // Populating the Structure
                                // ---------------------------
                                string strategytopass = "";
                                string ID = completeO.OrderId;
                                // The contract is looked up for every completed order but used
                                // only for exchange "NFO", so a null result matters only there.
                                Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(completeO.Exchange, completeO.TrdSymbol);
                                if (completeO.OrdStatus != Order.Status.Rejected && completeO.OrdStatus != Order.Status.CancelConfirmed)
                                {
                                    PiBrdgOrder order = new PiBrdgOrder
                                    {
                                        _Exchange = completeO.Exchange.PadRight(10, '\0').ToCharArray(),
                                        _TrdSymbol = completeO.TrdSymbol.PadRight(64, '\0').ToCharArray(),
                                        _PiOrderId = completeO.OmsOrderId.PadRight(20, '\0').ToCharArray(),
                                        _OrderID = ID.PadRight(10, '\0').ToCharArray(),
                                        _StrategyName = strategytopass.PadRight(10, '\0').ToCharArray(),
                                        _OrderSide = ((short)completeO.OrdSide),
                                        _InitQuantity = completeO.InitQuantity,
                                        _DiscQuantity = completeO.DiscQuantity,
                                        _RemainingQuantity = completeO.RemQuantity,
                                        _LimitPrice = completeO.LimitPrice,
                                        _TriggerPrice = completeO.TriggerPrice,
                                        _LastTradePrice = completeO.LastTradePrice,
                                        _AvgTradePrice = completeO.AvgTradePrice,
                                        _TradedQuantity = completeO.TradedQuantity,
                                        _OrderType = completeO.OrdTypeStr.PadRight(12, '\0').ToCharArray(),
                                        _ProdTypeStr = completeO.ProdTypeStr.PadRight(12, '\0').ToCharArray(),
                                        _ClientCode = completeO.AccountId.PadRight(12, '\0').ToCharArray(),
                                        _ExecTime = (int)completeO.ExecTime.Subtract(Global.UnixBaseTime).TotalSeconds,
                                        _header = new PiBrdgHeader()
                                    };

                                    // For "NFO" the quantities, traded quantity included, go out
                                    // in lots by integer division; trade prices and averages are
                                    // sent as stored.
                                    if (completeO.Exchange.Equals("NFO"))
                                    {
                                        order._InitQuantity = completeO.InitQuantity / ct.LLotSize;
                                        order._RemainingQuantity = completeO.RemQuantity / ct.LLotSize;
                                        order._DiscQuantity = completeO.DiscQuantity / ct.LLotSize;
                                        order._TradedQuantity = completeO.TradedQuantity / ct.LLotSize;
                                    }

                                    byte[] packet = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                    Int16 orderlen = (Int16)Marshal.SizeOf(order);

                                    order._header._errorCode = 0;
                                    order._header._length = orderlen;
                                    order._header._msgType = (Int16)Bridge.MsgType.TradeNotification;

                                    byte[] pkt = new byte[orderlen];
                                    IntPtr ptr = Marshal.AllocHGlobal(orderlen);
                                    Marshal.Copy(new byte[orderlen], 0, ptr, orderlen);
                                    Marshal.StructureToPtr(order, ptr, true);
                                    Marshal.Copy(ptr, pkt, 0, orderlen);
                                    Buffer.BlockCopy(pkt, 0, packet, 0, orderlen);
                                    Marshal.FreeHGlobal(ptr);

                                    packet[0] = 0xFF;
                                    packet[1] = 0x00;

                                    if (_client != null && _client.Connected == true)
                                        _client.Send(packet, 0, orderlen, SocketFlags.DontRoute);

                                }

                            }

                            // The end header follows the list whenever the loop finishes without
                            // an exception.
                            if (_client != null)
                            {
                                byte[] packetEnd = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader endHeader = new PiBrdgHeader();

                                Int16 packetLengthEnd = (Int16)Marshal.SizeOf(endHeader);

                                endHeader._errorCode = 0;
                                endHeader._length = packetLengthEnd;
                                endHeader._msgType = (Int16)MsgType.TradeConfirmationEnd;

                                byte[] packSend2 = new byte[packetLengthEnd];
                                IntPtr ptr2 = Marshal.AllocHGlobal(packetLengthEnd);
                                Marshal.StructureToPtr(endHeader, ptr2, true);
                                Marshal.Copy(ptr2, packSend2, 0, packetLengthEnd);
                                Buffer.BlockCopy(packSend2, 0, packetEnd, 0, packetLengthEnd);
                                Marshal.FreeHGlobal(ptr2);

                                packetEnd[0] = 0xFF;
                                packetEnd[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetEnd, 0, packetLengthEnd, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send Trade Confirmation End to client.", "Bridge");
                                }
                            }
                        }
                        catch
                        {
                            ErrorPacketResponse();
                        }//trycatch end
                        break;

                    //---------------------------------
                    //POSITION REQUEST + RESPONSE
                    //---------------------------------
                    case MsgType.FoPositionsRequest:
                        // The positions reply is a start header, one Nposition per entry of
                        // ctlHoldings.PositionsMap, then an end header. All of it sits inside the
                        // client null test, so with no client nothing is built.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO)
                        {
                            _client?.Close();
                            break;
                        }
                        try
                        {
                            if (_client != null)
                            {
                                byte[] packetStart = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader startHeader = new PiBrdgHeader();

                                Int16 packetLengthStart = (Int16)Marshal.SizeOf(startHeader);

                                startHeader._errorCode = 0;
                                startHeader._length = packetLengthStart;
                                startHeader._msgType = (Int16)MsgType.FoPositionStart;

                                //Response Packet
                                byte[] packSend1 = new byte[packetLengthStart];
                                IntPtr ptr1 = Marshal.AllocHGlobal(packetLengthStart);
                                Marshal.StructureToPtr(startHeader, ptr1, true);
                                Marshal.Copy(ptr1, packSend1, 0, packetLengthStart);
                                Buffer.BlockCopy(packSend1, 0, packetStart, 0, packetLengthStart);
                                Marshal.FreeHGlobal(ptr1);

                                packetStart[0] = 0xFF;
                                packetStart[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetStart, 0, packetLengthStart, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send FoPosition Start Notification to client.", "Bridge");
                                    // continue abandons the reply when the start header cannot be
                                    // sent.
                                    continue;
                                }

                                // the positions view is made on the UI thread, as the order book is
                                ctlHoldings positionLists = (ctlHoldings)_oMain.Invoke(new Func<ctlHoldings>(() => ctlHoldings.GetInstance(_oMain, _mCtlData)));

                                // Reads the static PositionsMap, while open position details come
                                // from the instance returned by the UI-thread call.
                                foreach (KeyValuePair<string, Position> posMap in ctlHoldings.PositionsMap)
                                {
                                    Nposition pos = new Nposition();
                                    pos._Exchagne = posMap.Value.Exchange.PadRight(10, '\0').ToCharArray();
                                    pos._StrAccId = posMap.Value.ClientId.PadRight(10, '\0').ToCharArray();
                                    pos._StrProductType = posMap.Value.Product.PadRight(10, '\0').ToCharArray();
                                    pos._StrSymbol = posMap.Value.Symbol.PadRight(10, '\0').ToCharArray();
                                    pos._StrTrdSymbol = posMap.Value.TradingSymbol.PadRight(64, '\0').ToCharArray();
                                    pos._FillBuyQty = posMap.Value.FillBuyQty;
                                    pos._FillSellQty = posMap.Value.FillSellQty;
                                    pos._FillBuyAmount = posMap.Value.FillBuyAmount;
                                    pos._FillSellAmount = posMap.Value.FillSellAmount;
                                    pos._CfBuyQty = posMap.Value.CfBuyQty;
                                    pos._CfSellQty = posMap.Value.CfSellQty;
                                    pos._QBuyAvg = posMap.Value.BuyAvgPrice;
                                    pos._QSellAvg = posMap.Value.SellAvgPrice;

                                    string tradingsymbol = posMap.Value.TradingSymbol;

                                    // A position with no fill amount on either side is taken as
                                    // carried forward only: the averages reset, and the open
                                    // positions list, keyed by trading symbol, supplies the
                                    // closing price and average. Example: a carried-forward buy
                                    // quantity of 100 at a closing price of 250 gives a
                                    // carried-forward buy amount of 25000.
                                    if (pos._FillBuyAmount == 0 && pos._FillSellAmount == 0)
                                    {
                                        pos._QBuyAvg = 0;
                                        pos._QSellAvg = 0;
                                        // A trade type containing B is checked before S; if it
                                        // contains neither, both averages stay 0.
                                        if (positionLists._openPositionsList[tradingsymbol].TradeType.Contains("B"))
                                        {
                                            pos._CfBuyAmount = (positionLists._openPositionsList[tradingsymbol].ClosingPrice) * pos._CfBuyQty;
                                            pos._QBuyAvg = positionLists._openPositionsList[tradingsymbol].AvgPrice;
                                        }
                                        else
                                            if (positionLists._openPositionsList[tradingsymbol].TradeType.Contains("S"))
                                        {
                                            pos._CfSellAmount = (positionLists._openPositionsList[tradingsymbol].ClosingPrice) * pos._CfSellQty;
                                            pos._QSellAvg = positionLists._openPositionsList[tradingsymbol].AvgPrice;
                                        }
                                    }

                                    // Only exchange "NFO" quantities are divided by the lot size;
                                    // amounts and averages are not.
                                    if (posMap.Value.Exchange.Equals("NFO"))
                                    {
                                        Contract ct = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(posMap.Value.Exchange, tradingsymbol);
                                        pos._FillBuyQty = posMap.Value.FillBuyQty / ct.LLotSize;
                                        pos._FillSellQty = posMap.Value.FillSellQty / ct.LLotSize;
                                        pos._CfBuyQty = posMap.Value.CfBuyQty / ct.LLotSize;
                                        pos._CfSellQty = posMap.Value.CfSellQty / ct.LLotSize;
                                    }

                                    // Array.Resize sets each text array to exactly its SizeConst
                                    // length, cutting longer strings and padding shorter ones with
                                    // '\0'.
                                    Array.Resize(ref pos._Exchagne, 10);
                                    Array.Resize(ref pos._StrSymbol, 10);
                                    Array.Resize(ref pos._StrAccId, 10);
                                    Array.Resize(ref pos._StrProductType, 10);
                                    Array.Resize(ref pos._StrTrdSymbol, 64);
                                    byte[] packet = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                    Int16 positionlen = (Int16)Marshal.SizeOf(pos);

                                    pos._header._errorCode = 0;
                                    pos._header._length = positionlen;
                                    pos._header._msgType = (Int16)MsgType.FoPositionNotification;

                                    byte[] pkt = new byte[positionlen];
                                    IntPtr ptr = Marshal.AllocHGlobal(positionlen);
                                    Marshal.Copy(new byte[positionlen], 0, ptr, positionlen);
                                    Marshal.StructureToPtr(pos, ptr, true);
                                    Marshal.Copy(ptr, pkt, 0, positionlen);
                                    Buffer.BlockCopy(pkt, 0, packet, 0, positionlen);
                                    Marshal.FreeHGlobal(ptr);

                                    packet[0] = 0xFF;
                                    packet[1] = 0x00;

                                    // A dropped client stops the loop with break; the end header
                                    // test below then logs the failure instead of sending.
                                    if (_client.Connected == true)
                                    {
                                        _client.Send(packet, 0, positionlen, SocketFlags.DontRoute);
                                    }
                                    else
                                    {
                                        DataManager.LogFile("Cannot handle client get position request as client is disconnected.", "Bridge");
                                        break;
                                    }

                                }

                                // The end header follows the loop whether it finished or stopped
                                // early.
                                byte[] packetEnd = Enumerable.Repeat((byte)0x00, 1024).ToArray();

                                PiBrdgHeader endHeader = new PiBrdgHeader();

                                Int16 packetLengthEnd = (Int16)Marshal.SizeOf(endHeader);

                                endHeader._errorCode = 0;
                                endHeader._length = packetLengthEnd;
                                endHeader._msgType = (Int16)MsgType.FoPositionEnd;

                                byte[] packSend2 = new byte[packetLengthEnd];
                                IntPtr ptr2 = Marshal.AllocHGlobal(packetLengthEnd);
                                Marshal.StructureToPtr(endHeader, ptr2, true);
                                Marshal.Copy(ptr2, packSend2, 0, packetLengthEnd);
                                Buffer.BlockCopy(packSend2, 0, packetEnd, 0, packetLengthEnd);
                                Marshal.FreeHGlobal(ptr2);

                                packetEnd[0] = 0xFF;
                                packetEnd[1] = 0x00;

                                if (_client.Connected == true)
                                {
                                    _client.Send(packetEnd, 0, packetLengthEnd, SocketFlags.DontRoute);
                                }
                                else
                                {
                                    DataManager.LogFile("Unable to send FoPosition End Notification to client.", "Bridge");
                                }
                            }
                        }
                        catch
                        {
                            ErrorPacketResponse();
                        }
                        break;


                    //---------------------------------
                    //Sending the Request for Cash Margins
                    //---------------------------------
                    case MsgType.CashPositionRequest:
                        // Cash requests pass the same access gate; in permitted modes this case
                        // ends without sending anything.
                        if (_oMain.AccessType == PiBridgeAccessType.NONE || _oMain.AccessType == PiBridgeAccessType.MOCK ||
                            _oMain.AccessType == PiBridgeAccessType.SEMIAUTO)
                        {
                            _client?.Close();
                            break;
                        }
                        break;


                    // Any type without a case gets the 14-byte error header.
                    default:
                        ErrorPacketResponse();
                        break;
                } //switch for checking the type of the request
            }
        }//BufferReaderThread
    }

}
