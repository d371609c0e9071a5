// Stands in for the Obbetro broker API client (REST calls and their reply events). Every call is
// answered in process by the shared broker state (Broker.cs) with JSON in the broker's shapes:
// {"status":"success"|"error","message":...,"data":...}, or {"errors":{"detail":...}} for a
// request with missing fields. Calls for a login id without a session answer "Unauthorised".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Obbetro
{
    public class ObbetroApi
    {
        static ObbetroApi _instance;
        static Action<string> _orderReply, _scripInfoReply, _alertReply, _messageReply;
        /// <summary>Allowed distance (%) of a cover order's stop-loss trigger from the last price, and the range advertised for it.</summary>
        const double CoverLimit = 5, CoverRange = 3;

        public ObbetroApi()
        {
        }

        /// <summary>The shared client; every instance talks to the same broker.</summary>
        public static ObbetroApi Instance(Uri dataServer, string feedServer) => _instance ?? (_instance = new ObbetroApi());

        public Broadcaster Broadcaster => Broadcaster.Shared;

        /// <summary>Interactive feed of the user's order, trade and alert updates.</summary>
        public OrderFeed Orders => OrderFeed.Shared;

        #region Reply events (shared by all instances)

        /// <summary>The reply of each place, modify and cancel: {"status", "message", "data": {"message", "oms_order_id"}}.</summary>
        public event Action<string> OrderReply { add { lock (Broker.Sync) _orderReply += value; } remove { lock (Broker.Sync) _orderReply -= value; } }

        /// <summary>The reply of ScripinfoAsync: {"error": {"code", "message"}, "result": {...}}.</summary>
        public event Action<string> ScripInfoReply { add { lock (Broker.Sync) _scripInfoReply += value; } remove { lock (Broker.Sync) _scripInfoReply -= value; } }

        /// <summary>The reply of each alert set or deleted: {"status", "message", "data": {"message", "alert_id"}}.</summary>
        public event Action<string> AlertReply { add { lock (Broker.Sync) _alertReply += value; } remove { lock (Broker.Sync) _alertReply -= value; } }

        /// <summary>
        /// Broker messages to the user. The stand-in has none to send apart from call replies: the
        /// pledge form already shows the reply it awaits, so the same reply is not raised here.
        /// </summary>
        public event Action<string> MessageReply { add { lock (Broker.Sync) _messageReply += value; } remove { lock (Broker.Sync) _messageReply -= value; } }

        #endregion

        #region Replies

        static string Json(object o) => JsonConvert.SerializeObject(o);
        static string Ok(string message, object data) => Json(new { status = "success", message, data });
        static string Fail(string message) => Json(new { status = "error", message });
        static string Missing(string detail) => Json(new { errors = new { detail } });
        static readonly string Unauthorised = Fail("Unauthorised: no session for this user, please login again");
        static Task<string> Done(string reply) => Task.FromResult(reply);

        /// <summary>Finds the logged-in user's order with that id; the refusal when there is none.</summary>
        static string OwnOrder(string loginId, string omsOrderId, out BrokerOrder o)
        {
            o = null;
            var u = Broker.SessionUser(loginId);
            if (u == null) return Unauthorised;
            if (omsOrderId == null || !Broker.Orders.TryGetValue(omsOrderId, out o) || o.LoginId != u.LoginId)
                return Fail("Order " + omsOrderId + " not found");
            return null;
        }
        static string Up(string s) => (s ?? "").Trim().ToUpperInvariant();
        static string Num(double v) => v.ToString(CultureInfo.InvariantCulture);

        #endregion

        #region Login and 2FA

        /// <summary>
        /// Checks login id and password. A user with 2FA set gets a 2FA token and its questions
        /// (the PIN as question 1, or two of its security questions) and no session yet; a user
        /// who has to set up (or reset) 2FA gets a session at once and the questions to set; a
        /// user whose password must be reset gets only the alert.
        /// </summary>
        public Task<string> LoginAsync(string loginId, string password, string source)
        {
            lock (Broker.Sync)
            {
                if (string.IsNullOrWhiteSpace(loginId) || string.IsNullOrEmpty(password))
                    return Done(Missing("Login id and password are required."));
                var u = Broker.FindUser(loginId);
                if (u == null)
                    return Done(Fail("User " + Up(loginId) + " does not exist"));
                if (u.Password != password)
                    return Done(Fail("Invalid password"));
                object twofa = new { };
                var auth = "";
                if (!u.ResetPassword)
                {
                    var token = Guid.NewGuid().ToString("N");
                    int[] ids = u.TwoFaType == "PIN" ? new[] { 1 }
                        : !u.TwoFaEnabled ? Broker.Users.Questions.Keys.ToArray()
                        : u.Answers.Keys.OrderBy(k => Guid.NewGuid()).Take(2).ToArray();
                    if (!u.TwoFaEnabled || u.ResetTwoFa)
                        auth = Broker.NewSession(u);
                    else
                        Broker.TwoFaPending[token] = Tuple.Create(u.LoginId, ids);
                    twofa = new
                    {
                        type = u.TwoFaType, twofa_token = token,
                        questions = ids.Select(id => new { question_id = id, question = u.TwoFaType == "PIN" ? "PIN" : Broker.Users.Questions[id] })
                    };
                }
                return Done(Ok("Login successful", new
                {
                    auth_token = auth, alert = u.ResetPassword ? u.Alert ?? "" : "", reset_password = u.ResetPassword,
                    reset_two_fa = u.ResetTwoFa, twofa_enabled = u.TwoFaEnabled, twofa
                }));
            }
        }

        /// <summary>Checks the answers (question id to answer) to the questions of a 2FA token; right answers open the session.</summary>
        public Task<string> SubmitTwoFaAsync(string loginId, Dictionary<int, string> answers, string twofaToken, string type)
        {
            lock (Broker.Sync)
            {
                Tuple<string, int[]> pending;
                var u = Broker.FindUser(loginId);
                if (u == null || twofaToken == null || !Broker.TwoFaPending.TryGetValue(twofaToken, out pending) || pending.Item1 != u.LoginId)
                    return Done(Fail("Invalid or expired 2FA token, please login again"));
                answers = answers ?? new Dictionary<int, string>();
                Func<int, string> expected = id => u.TwoFaType == "PIN" ? u.Pin : u.Answers.ContainsKey(id) ? u.Answers[id] : null;
                bool right = pending.Item2.All(id => answers.ContainsKey(id) && expected(id) != null
                    && string.Equals((answers[id] ?? "").Trim(), expected(id), StringComparison.OrdinalIgnoreCase));
                if (!right)
                    return Done(Fail(u.TwoFaType == "PIN" ? "Invalid PIN" : "Incorrect answers"));
                Broker.TwoFaPending.Remove(twofaToken);
                return Done(Ok("correct answers", new { auth_token = Broker.NewSession(u), reset_password = u.ResetPassword, reset_two_fa = u.ResetTwoFa }));
            }
        }

        /// <summary>
        /// Sets the user's 2FA (question id to answer): a new PIN (digits, 4 to 6) for a PIN user,
        /// at least five security questions otherwise; turns 2FA on.
        /// </summary>
        public Task<string> RequesettoSet2Fa(Dictionary<string, string> answers, string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                answers = answers ?? new Dictionary<string, string>();
                if (u.TwoFaType == "PIN")
                {
                    var pin = (answers.Values.FirstOrDefault() ?? "").Trim();
                    if (pin.Length < 4 || pin.Length > 6 || !pin.All(char.IsDigit))
                        return Done(Fail("The PIN must be 4 to 6 digits"));
                    u.Pin = pin;
                }
                else
                {
                    var set = new Dictionary<int, string>();
                    foreach (var a in answers)
                    {
                        int id;
                        if (!int.TryParse(a.Key, out id) || !Broker.Users.Questions.ContainsKey(id))
                            return Done(Fail("Unknown question id " + a.Key));
                        if (string.IsNullOrWhiteSpace(a.Value))
                            return Done(Fail("Answer of question " + id + " is empty"));
                        set[id] = a.Value.Trim();
                    }
                    if (set.Count < 5)
                        return Done(Fail("At least 5 questions must be answered"));
                    u.Answers = set;
                }
                u.TwoFaEnabled = true;
                u.ResetTwoFa = false;
                return Done(Ok("2FA set for " + u.LoginId, null));
            }
        }

        /// <summary>Changes the password (old one required); clears the user's reset-password flag.</summary>
        public Task<string> ChangePasswordAsync(string loginId, string oldPassword, string newPassword)
        {
            lock (Broker.Sync)
            {
                var u = Broker.FindUser(loginId);
                if (u == null || u.Password != oldPassword) return Done(Fail("Invalid old password"));
                if (string.IsNullOrEmpty(newPassword) || newPassword.Length < 6) return Done(Fail("The new password must have at least 6 characters"));
                if (newPassword == oldPassword) return Done(Fail("The new password must differ from the old one"));
                u.Password = newPassword;
                u.ResetPassword = false;
                return Done(Ok("Password changed", null));
            }
        }

        /// <summary>For a matching PAN, sets a temporary password that must be changed at the next login (shown in the reply: there is no mail).</summary>
        public Task<string> ForgotPasswordAsync(string loginId, string panNumber)
        {
            lock (Broker.Sync)
            {
                var u = Broker.FindUser(loginId);
                if (u == null || !string.Equals(u.Pan, (panNumber ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
                    return Done(Fail("Invalid user id or PAN"));
                u.Password = "Tmp" + new Random().Next(100000, 999999);
                u.ResetPassword = true;
                // a pending 2FA step of an earlier login no longer opens a session
                foreach (var pending in Broker.TwoFaPending.Where(p => p.Value.Item1 == u.LoginId).Select(p => p.Key).ToList())
                    Broker.TwoFaPending.Remove(pending);
                u.Alert = "Your temporary password must be changed";
                return Done(Ok("Temporary password: " + u.Password, null));
            }
        }

        /// <summary>Connects the broadcaster with the session token of the user.</summary>
        public void SetAuthenticationTokenAndInitializeBroadcaster(string authToken, string loginId) =>
            Broadcaster.Shared.MarketDataSource.Connect(authToken, loginId);

        /// <summary>The user's profile (answered at once, as text).</summary>
        public string GetProfileWaitAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Unauthorised;
                return Ok("", new
                {
                    login_id = u.LoginId, client_id = u.ClientId, name = u.Name, email_id = u.Email, pan_number = u.Pan,
                    broker_id = u.BrokerId, user_type = u.UserType, exchanges_subscribed = u.Exchanges, products_enabled = u.Products
                });
            }
        }

        #endregion

        #region Contracts

        /// <summary>Tick size (rupees), circuit limits (feed units) and expiry of a contract; the reply also comes as ScripInfoReply.</summary>
        public Task<string> ScripinfoAsync(string exchange, string token)
        {
            lock (Broker.Sync)
            {
                int tk;
                var q = int.TryParse(token, out tk) ? Broker.FindQuote(exchange, tk) : null;
                var reply = q == null
                    ? Json(new { error = new { code = 404, message = "Instrument " + exchange + " " + token + " not found" }, result = (object)null })
                    : Json(new
                    {
                        error = new { code = 0, message = "" },
                        result = new
                        {
                            exchange = q.Code, instrument_token = q.Token, trading_symbol = q.TradingSymbol, symbol = q.Symbol, isin = q.Isin,
                            lot_size = q.LotSize, tick_size = q.TickSize, expiry = q.Expiry,
                            higher_circuit_limit = q.Raw(q.Upper), lower_circuit_limit = q.Raw(q.Lower)
                        }
                    });
                Broker.Post(_scripInfoReply, reply);
                return Done(reply);
            }
        }

        /// <summary>The stop-loss trigger prices a cover order may use now: "low-high" around the last price.</summary>
        public Task<string> TriggerRangeAsync(string exchange, string token, string orderSide)
        {
            lock (Broker.Sync)
            {
                int tk;
                var q = int.TryParse(token, out tk) ? Broker.FindQuote(exchange, tk) : null;
                if (q == null || q.IsIndex) return Done(Fail("Instrument " + exchange + " " + token + " not found"));
                double low = Broker.Round(q.Ltp * (1 - CoverRange / 100), q.TickSize), high = Broker.Round(q.Ltp * (1 + CoverRange / 100), q.TickSize);
                return Done(Ok("", new { trigger_range = Num(low) + "-" + Num(high), trigger_percent = Num(CoverRange) }));
            }
        }

        #endregion

        #region Orders

        /// <summary>
        /// Places an order. A valid order is confirmed and fills at once at the feed's last price
        /// when it is marketable, otherwise it stays pending until the price crosses it; an IOC
        /// order that does not fill at once is cancelled. An after-market order (execution type
        /// AMO) waits for the next opening of its market. A cover order (product CO) gets a
        /// stop-loss leg at its trigger price once it fills. An order the broker refuses is kept
        /// as REJECTED and answered with status "error". The reply also comes as OrderReply;
        /// order and trade updates follow on the broadcaster.
        /// </summary>
        public Task<string> PlaceOrder(string exchange, string loginId, int token, int quantity, int disclosedQuantity, decimal price,
            decimal triggerPrice, decimal squareOffValue, string product, string side, string validity, string orderType,
            string orderTag, string executionType, string orderFrom = "web")
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var q = Broker.FindQuote(exchange, token);
                if (q == null) return Done(Fail("Instrument " + exchange + " " + token + " not found"));
                return Done(Place(u, q, NewOrder(u, q, quantity, disclosedQuantity, price, triggerPrice, product, side, validity, orderType,
                    orderTag, executionType)));
            }
        }

        /// <summary>
        /// Places a bracket order (product BO). Once the entry fills, a target (LIMIT) and a stop
        /// loss (SLM) leg are placed on the other side at the reference price (LTP, or the fill's
        /// average for "ATP") plus and minus the square-off and stop-loss values, in rupees
        /// ("Absolute") or ticks; the stop follows a favourable move in steps of the trailing
        /// ticks; the leg that fills cancels the other.
        /// </summary>
        public Task<string> PlaceBracketOrder(string exchange, string loginId, int token, int quantity, int disclosedQuantity, decimal price,
            decimal triggerPrice, string side, string validity, string orderType, string orderTag, double squareOffValue,
            double stopLossValue, double trailingStopLoss, string ltpOrAtp, string squareOffAbsOrTicks, string stopLossAbsOrTicks)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var q = Broker.FindQuote(exchange, token);
                if (q == null) return Done(Fail("Instrument " + exchange + " " + token + " not found"));
                var o = NewOrder(u, q, quantity, disclosedQuantity, price, triggerPrice, "BO", side, validity, orderType, orderTag, "BO");
                o.SquareOff = Up(squareOffAbsOrTicks) == "TICKS" ? squareOffValue * q.TickSize : squareOffValue;
                o.StopLoss = Up(stopLossAbsOrTicks) == "TICKS" ? stopLossValue * q.TickSize : stopLossValue;
                o.Trail = trailingStopLoss * q.TickSize;
                o.ByAtp = Up(ltpOrAtp) == "ATP";
                return Done(Place(u, q, o));
            }
        }

        static BrokerOrder NewOrder(User u, Quote q, int quantity, int disclosedQuantity, decimal price, decimal triggerPrice, string product,
            string side, string validity, string orderType, string orderTag, string executionType) => new BrokerOrder
        {
            Id = Broker.NewOrderId(), LoginId = u.LoginId, ClientId = u.ClientId, Exchange = q.Exchange, Token = q.Token,
            TradingSymbol = q.TradingSymbol, Side = Up(side), Product = Up(product), OrderType = Up(orderType),
            Validity = string.IsNullOrWhiteSpace(validity) ? "DAY" : Up(validity),
            ExecType = string.IsNullOrWhiteSpace(executionType) ? "REGULAR" : Up(executionType), Tag = orderTag ?? "",
            Quantity = quantity, DisclosedQuantity = disclosedQuantity, Price = (double)price, TriggerPrice = (double)triggerPrice
        };

        /// <summary>Keeps a new order (REJECTED when the broker refuses it) and works it.</summary>
        static string Place(User u, Quote q, BrokerOrder o)
        {
            string reason = null;
            if (!u.Exchanges.Contains(q.Exchange)) reason = "Exchange " + q.Exchange + " is not enabled for " + u.LoginId;
            else if (!u.Products.Contains(o.Product)) reason = "Product " + o.Product + " is not enabled for " + u.LoginId;
            else if (o.Side != "BUY" && o.Side != "SELL") reason = "Invalid order side " + o.Side;
            else if (q.IsIndex) reason = q.TradingSymbol + " is an index and cannot be traded";
            else reason = Check(q, o);
            o.Status = reason == null ? (o.ExecType == "AMO" ? "AMO_REQ_RECEIVED" : "CONFIRMED") : "REJECTED";
            o.RejectionReason = reason ?? "";
            Broker.Add(o);
            if (reason == null) Broker.Work(o);
            return Reply(o, reason, "Order placed");
        }

        /// <summary>Quantity, price and trigger checks of a new or changed order; the reason it is refused, or null.</summary>
        static string Check(Quote q, BrokerOrder o)
        {
            bool limit = o.OrderType == "LIMIT" || o.OrderType == "SL", stop = o.OrderType == "SL" || o.OrderType == "SLM";
            if (!limit && !stop && o.OrderType != "MARKET") return "Invalid order type " + o.OrderType;
            if (o.Quantity <= 0) return "Quantity must be greater than zero";
            if (q.Exchange != "MCX" && o.Quantity % q.LotSize != 0) return "Quantity must be a multiple of lot size " + q.LotSize;
            if (o.DisclosedQuantity < 0 || o.DisclosedQuantity > o.Quantity) return "Disclosed quantity must be between 0 and the quantity";
            if (limit && o.Price <= 0) return "Price must be greater than zero";
            if (limit && Math.Abs(Broker.Round(o.Price, q.TickSize) - o.Price) > 1e-9) return "Price must be a multiple of tick size " + Num(q.TickSize);
            if (limit && (o.Price > q.Upper || o.Price < q.Lower)) return "Price is outside the circuit limits " + Num(q.Lower) + " - " + Num(q.Upper);
            if ((stop || o.Product == "CO") && o.TriggerPrice <= 0) return "Trigger price must be greater than zero";
            if (o.Product == "CO" && (Math.Abs(o.TriggerPrice - q.Ltp) > q.Ltp * CoverLimit / 100 || (o.Side == "BUY" ? o.TriggerPrice >= q.Ltp : o.TriggerPrice <= q.Ltp)))
                return "Stop-loss trigger must be " + (o.Side == "BUY" ? "below" : "above") + " the last price " + Num(q.Ltp) + " and within " + CoverLimit + " % of it";
            if (o.Product == "BO" && (o.SquareOff <= 0 || o.StopLoss <= 0)) return "Square-off and stop-loss values must be greater than zero";
            return null;
        }

        /// <summary>The reply of an order request, also raised as OrderReply.</summary>
        static string Reply(BrokerOrder o, string reason, string done, bool post = true)
        {
            var message = reason == null ? done + ", status " + o.Status : "Order " + o.Id + " rejected: " + reason;
            var reply = Json(new { status = reason == null ? "success" : "error", message, data = new { message, oms_order_id = o.Id } });
            if (post) Broker.Post(_orderReply, reply);
            return reply;
        }

        /// <summary>
        /// Changes a pending order: the quantity given is the new open quantity. A change the
        /// broker refuses is reported as an order update with status MODREJECTED; the order stays
        /// pending as it was.
        /// </summary>
        public Task<string> ModifyOrder(string exchange, string loginId, int token, int quantity, int disclosedQuantity, decimal price,
            decimal triggerPrice, string omsOrderId, string product, string validity, string orderType, string executionType)
        {
            lock (Broker.Sync)
            {
                BrokerOrder o;
                var refused = OwnOrder(loginId, omsOrderId, out o);
                if (refused != null) return Done(refused);
                if (!o.Pending)
                    return Done(Fail("Order " + o.Id + " is " + o.Status + " and cannot be modified"));
                var changed = new BrokerOrder
                {
                    Side = o.Side, Product = o.Product, OrderType = string.IsNullOrWhiteSpace(orderType) ? o.OrderType : Up(orderType),
                    Quantity = o.Filled + quantity, DisclosedQuantity = disclosedQuantity, Price = (double)price, TriggerPrice = (double)triggerPrice,
                    SquareOff = o.SquareOff, StopLoss = o.StopLoss, Parent = o.Parent
                };
                var reason = o.Parent == null ? Check(Broker.FindQuote(o.Exchange, o.Token), changed) : null;
                if (reason != null)
                {
                    string status = o.Status, rejection = o.RejectionReason;
                    o.Status = "MODREJECTED";
                    o.RejectionReason = reason;
                    Broker.Changed(o);
                    o.Status = status;
                    o.RejectionReason = rejection;
                    return Done(Reply(o, reason, "Order modified", false));
                }
                o.OrderType = changed.OrderType;
                o.Quantity = changed.Quantity;
                o.DisclosedQuantity = disclosedQuantity;
                o.Price = changed.Price;
                o.TriggerPrice = changed.TriggerPrice;
                if (!string.IsNullOrWhiteSpace(validity)) o.Validity = Up(validity);
                o.Triggered = false;
                o.Status = o.Status.StartsWith("AMO") ? "AMO_MODIFY_CONFIRMED" : "MODCONFIRMED";
                Broker.Changed(o);
                Broker.Work(o);
                return Done(Reply(o, null, "Order modified"));
            }
        }

        /// <summary>Cancels a pending order (status CANCONFIRMED, or AMO_CANCEL_CONFIRMED for an after-market one).</summary>
        public Task<string> CancelOrderAsync(string omsOrderId, string status, string executionType)
        {
            lock (Broker.Sync)
            {
                BrokerOrder o;
                if (omsOrderId == null || !Broker.Orders.TryGetValue(omsOrderId, out o))
                    return Done(Fail("Order " + omsOrderId + " not found"));
                if (Broker.SessionUser(o.LoginId) == null) return Done(Unauthorised);
                if (!o.Pending)
                    return Done(Fail("Order " + o.Id + " is " + o.Status + " and cannot be cancelled"));
                Broker.Cancel(o);
                return Done(Reply(o, null, "Order cancelled"));
            }
        }

        /// <summary>Open orders of the user, oldest first, under "orders" and "pending_orders"; message "No Orders" when none.</summary>
        public Task<string> PendingOrderBookAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var orders = Broker.Orders.Values.Where(o => o.LoginId == u.LoginId && o.Pending).Select(Broker.OrderJson).ToList();
                return Done(Ok(orders.Count == 0 ? "No Orders" : orders.Count + " orders", new { orders, pending_orders = orders }));
            }
        }

        /// <summary>Filled, cancelled and rejected orders of the user, oldest first; message "No Orders" when none.</summary>
        public Task<string> CompletedOrderBookAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var orders = Broker.Orders.Values.Where(o => o.LoginId == u.LoginId && !o.Pending).Select(Broker.OrderJson).ToList();
                return Done(Ok(orders.Count == 0 ? "No Orders" : orders.Count + " orders", new { orders }));
            }
        }

        /// <summary>Every state an order has been in, oldest first.</summary>
        public Task<string> OrderHistoryAsync(string omsOrderId, string loginId)
        {
            lock (Broker.Sync)
            {
                BrokerOrder o;
                var refused = OwnOrder(loginId, omsOrderId, out o);
                if (refused != null) return Done(refused);
                return Done(Ok("", o.History));
            }
        }

        /// <summary>The user's trades, oldest first: {"data": {"trades": [...]}}; message "No Trades" when none.</summary>
        public Task<string> TradesAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var trades = Broker.Trades.Where(t => t.LoginId == u.LoginId).Select(t => new
                {
                    trade_number = t.Number, oms_order_id = t.OrderId, exchange_order_id = t.ExchangeOrderId, exchange = t.Exchange,
                    instrument_token = t.Token, trading_symbol = t.TradingSymbol, order_side = t.Side, product = t.Product,
                    trade_quantity = t.Quantity, remaining_quantity = 0, trade_price = t.Price, exchange_time = t.Time,
                    login_id = t.LoginId, client_id = t.ClientId, pro_cli = "CLIENT"
                }).ToList();
                return Done(Ok(trades.Count == 0 ? "No Trades" : trades.Count + " trades", new { trades }));
            }
        }

        #endregion

        #region Positions, holdings, funds

        /// <summary>
        /// Net positions of the user from its trades (one per exchange, token and product):
        /// {"data": {"positions": [...]}}. Nothing is carried forward from earlier days.
        /// </summary>
        public Task<string> PositionsAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var positions = Broker.PositionsOf(u.LoginId).Select(p =>
                {
                    var q = Broker.FindQuote(p.Exchange, p.Token);
                    return new
                    {
                        exchange = p.Exchange, instrument_token = p.Token, trading_symbol = p.TradingSymbol, symbol = q.Symbol, client_id = p.ClientId,
                        product = p.Product, buy_quantity = p.BuyQty, buy_amount = p.BuyAmount, sell_quantity = p.SellQty, sell_amount = p.SellAmount,
                        cf_buy_quantity = 0, cf_buy_amount = 0.0, cf_sell_quantity = 0, cf_sell_amount = 0.0, ltp = q.Ltp, previous_close = q.Close,
                        realized_mtm = Math.Round(q.Value(Math.Min(p.BuyQty, p.SellQty), p.SellAvg - p.BuyAvg), 2),
                        unrealized_mtm = Math.Round(q.Value(p.NetQty, q.Ltp - (p.NetQty > 0 ? p.BuyAvg : p.SellAvg)), 2)
                    };
                }).ToList();
                return Done(Ok(positions.Count == 0 ? "No Positions" : positions.Count + " positions", new { positions }));
            }
        }

        /// <summary>
        /// Moves part of an open position to another product. "DAY" moves today's quantity (the
        /// only one there is), "CF" carried-forward quantity (none here); the quantity may not
        /// exceed the open quantity of that side in the source product.
        /// </summary>
        public Task<string> ConvertPositionRequest(string exchange, string token, string loginId, string fromProduct, string toProduct,
            string quantity, string validity, string side)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                int qty, tk;
                var q = int.TryParse(token, out tk) ? Broker.FindQuote(exchange, tk) : null;
                if (q == null) return Done(Fail("Instrument " + exchange + " " + token + " not found"));
                if (!int.TryParse(quantity, out qty) || qty <= 0) return Done(Fail("Quantity must be greater than zero"));
                string from = Up(fromProduct), to = Up(toProduct), s = Up(side);
                if (from == to || !u.Products.Contains(to)) return Done(Fail("Cannot convert " + from + " to " + to));
                var p = Broker.PositionsOf(u.LoginId).FirstOrDefault(x => x.Exchange == q.Exchange && x.Token == q.Token && x.Product == from);
                int open = p == null || Up(validity) == "CF" ? 0 : Math.Max(0, s == "BUY" ? p.NetQty : -p.NetQty);
                if (qty > open)
                    return Done(Fail("Quantity " + qty + " exceeds the open " + (Up(validity) == "CF" ? "carry forward " : "") + s + " quantity " + open
                        + " of " + q.TradingSymbol + " " + from));
                Broker.Conversions.Add(new Conversion
                {
                    LoginId = u.LoginId, Exchange = q.Exchange, Token = q.Token, Side = s, From = from, To = to, Quantity = qty,
                    Price = s == "BUY" ? p.BuyAvg : p.SellAvg
                });
                Broker.PositionChanged(u.LoginId);
                return Done(Ok("Converted " + qty + " " + q.TradingSymbol + " from " + from + " to " + to, null));
            }
        }

        /// <summary>Demat holdings of the user, each in the fields of the program's DematHoldings: {"data": {"holdings": [...]}}.</summary>
        public Task<string> DematHoldingsAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                if (u == null) return Done(Unauthorised);
                var holdings = Broker.Holdings.Where(h => h.ClientId == u.ClientId).Select(h =>
                {
                    var q = Broker.FindQuote(h.Exchange, h.Token);
                    int sold = Broker.CncToday(u.LoginId, h.Isin, "SELL"), bought = Broker.CncToday(u.LoginId, h.Isin, "BUY");
                    return new Dictionary<string, object>
                    {
                        { "ClientId", h.ClientId }, { "Exchange", h.Exchange }, { "InstruToken", h.Token.ToString() }, { "TrdSymbol", q.TradingSymbol },
                        { "symbol", q.Symbol }, { "series", q.Instrument }, { "Isin", h.Isin }, { "Product", h.Product }, { "TargetProduct", h.Product },
                        { "Qty", h.Qty.ToString() }, { "T1Qty", (h.T1Qty + bought).ToString() }, { "UsedQty", sold.ToString() },
                        { "BuyAvg", h.BuyAvg }, { "Price", Num(q.Ltp) }, { "NseLtp", Num(Broker.LtpOf(h, "NSE")) }, { "BseLtp", Num(Broker.LtpOf(h, "BSE")) },
                        { "Haircut", Num(h.Haircut) }, { "CollateralType", h.CollateralType }, { "CollateralQty", h.Pledged.ToString() },
                        { "CollateralUpdateQty", "0" }, { "HoldingUpdateQty", "0" }, { "WithheldQty", "0" }, { "pledgeQty", h.Pledged.ToString() },
                        { "dailyPledgeQty", h.DailyPledged.ToString() }, { "lastTransactionType", h.LastTransactionType }, { "pendingQty", "0" },
                        { "freeQty", Broker.FreeQty(h, u.LoginId).ToString() }
                    };
                }).ToList();
                return Done(Ok(holdings.Count == 0 ? "No Holdings" : holdings.Count + " holdings", new { holdings }));
            }
        }

        /// <summary>
        /// Pledges ("PLEDGE") or unpledges ("UNPLEDGE") part of a demat holding: free quantity
        /// moves to pledged quantity or back.
        /// </summary>
        public Task<string> PledgeUnpledge(string isin, string transactionType, int quantity, string clientId, string exchange, string segment)
        {
            lock (Broker.Sync)
            {
                var u = Broker.Users.Users.FirstOrDefault(x => x.ClientId == clientId);
                if (u == null || Broker.SessionUser(u.LoginId) == null) return Done(Unauthorised);
                var h = Broker.Holdings.FirstOrDefault(x => x.ClientId == clientId && x.Isin == isin);
                bool unpledge = Up(transactionType) == "UNPLEDGE";
                if (h == null) return Done(Fail("No holding of " + isin + " for " + clientId));
                if (!unpledge && Up(transactionType) != "PLEDGE") return Done(Fail("Invalid transaction type " + transactionType));
                if (quantity <= 0) return Done(Fail("Quantity must be greater than zero"));
                int most = unpledge ? h.Pledged : Broker.FreeQty(h, u.LoginId);
                if (quantity > most) return Done(Fail("Only " + most + " shares of " + isin + " can be " + (unpledge ? "unpledged" : "pledged")));
                h.Pledged += unpledge ? -quantity : quantity;
                h.DailyPledged += unpledge ? -quantity : quantity;
                h.LastTransactionType = unpledge ? "UNPLEDGE" : "PLEDGE";
                return Done(Ok((unpledge ? "Unpledged " : "Pledged ") + quantity + " shares of " + isin, new { isin, pledged_quantity = h.Pledged }));
            }
        }

        /// <summary>Funds and margins of the user, in the fields of the program's FundViewData: {"data": {...}}.</summary>
        public Task<string> FundsAsync(string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(loginId);
                return Done(u == null ? Unauthorised : Ok("", Broker.FundsOf(u)));
            }
        }

        #endregion

        #region Alerts

        /// <summary>
        /// Sets a price alert for the logged-in user: condition ">=" or "&lt;=" on the last price
        /// (rupees), dropped after expiry (Unix seconds). It fires once on OrderFeed.AlertUpdateEvent.
        /// </summary>
        public string SetBasicAlert(string exchange, string tradingSymbol, string condition, double price, string userMessage, long expiry)
        {
            lock (Broker.Sync)
            {
                var u = Broker.SessionUser(Broker.CurrentLogin);
                if (u == null) return AlertReplyOf("error", "Unauthorised: no session, please login again", 0);
                var q = Broker.Quotes.Values.FirstOrDefault(x => x.Exchange == Up(exchange) && string.Equals(x.TradingSymbol, (tradingSymbol ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                string reason = q == null ? "Symbol " + exchange + " " + tradingSymbol + " not found"
                    : condition != ">=" && condition != "<=" ? "Invalid condition " + condition
                    : price <= 0 ? "Price must be greater than zero"
                    : expiry != 0 && expiry <= Broker.Now ? "Expiry is in the past" : null;
                if (reason != null) return AlertReplyOf("error", reason, 0);
                var a = new Alert
                {
                    Id = Broker.NewAlertId(), LoginId = u.LoginId, Exchange = q.Exchange, Token = q.Token, TradingSymbol = q.TradingSymbol,
                    Condition = condition, Value = price, Message = userMessage ?? "", Expiry = expiry
                };
                Broker.Alerts.Add(a);
                return AlertReplyOf("success", "Alert " + a.Id + " set: " + a.TradingSymbol + " " + condition + " " + Num(price), a.Id);
            }
        }

        /// <summary>The logged-in user's alerts that have neither fired nor been deleted.</summary>
        public List<StBasicAlert> GetBasicAlerts()
        {
            lock (Broker.Sync)
                return Broker.Alerts.Where(a => a.LoginId == Broker.CurrentLogin).Select(Broker.AlertOf).ToList();
        }

        public string DeleteBasicAlert(int alertId)
        {
            lock (Broker.Sync)
            {
                var a = Broker.Alerts.FirstOrDefault(x => x.Id == alertId && x.LoginId == Broker.CurrentLogin);
                if (a == null) return AlertReplyOf("error", "Alert " + alertId + " not found", alertId);
                Broker.Alerts.Remove(a);
                return AlertReplyOf("success", "Alert " + alertId + " deleted", alertId);
            }
        }

        /// <summary>The reply of an alert request, also raised as AlertReply.</summary>
        static string AlertReplyOf(string status, string message, int alertId)
        {
            var reply = Json(new { status, message, data = new { message, alert_id = alertId } });
            Broker.Post(_alertReply, reply);
            return reply;
        }

        #endregion
    }
}
