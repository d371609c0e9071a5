// Stands in for the Obbetro broadcaster: the broker's streaming connection that sends quotes,
// snap quotes, exchange messages, market status and the user's order, trade and alert updates.
// Here it is fed by the in-process broker (Broker.cs); events come on a background thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obbetro
{
    /// <summary>The one streaming connection of the process.</summary>
    public class Broadcaster
    {
        internal static readonly Broadcaster Shared = new Broadcaster();

        Broadcaster()
        {
        }

        public MarketDataSource MarketDataSource { get; } = new MarketDataSource();

        /// <summary>Connects the stream with a session token of the user; a token that is not the user's session leaves it closed.</summary>
        public static Broadcaster Instance(string authToken, string loginId, string feedServer)
        {
            Shared.MarketDataSource.Connect(authToken, loginId);
            return Shared;
        }
    }

    public class MarketDataSource
    {
        bool _connected;
        Action<bool, string> _connection;

        public event Action<FullMarketTick> PriceUpdateEvent;
        public event Action<FullSnapQuote> SnapQuoteDataUpdateEvent;
        public event Action<ExchangeMessage> ExchangeMessageUpdateEvent;
        public event Action<MarketStatus> MarketStatusUpdateEvent;
        public event Action<OrderUpdate> OrderUpdateEvent;
        public event Action<TradeUpdate> TradeUpdateEvent;
        /// <summary>Contract stream events: the stand-in serves contracts through the data server, so these are never raised.</summary>
        public event ContractStartEndDelegate ContractStartEndEvent;
        public event ContractNewScripDelegate ContractNewScripEvent;
        public event ContractRemoveScripDelegate ContractRemoveScripEvent;

        /// <summary>The login id whose positions changed (a fill or a conversion), for logins subscribed to position updates.</summary>
        public event Action<string> PositionUpdateEvent;

        /// <summary>A subscribed index: {"exchange", "index_name", "index_value", "close", "open", "high", "low"} (rupees).</summary>
        public event IndexUpdateEventHandler IndexUpdateEvent;

        /// <summary>Raised with "Socket Connected" or "Socket Closed"; a handler added while connected hears "Socket Connected" at once.</summary>
        public event Action<bool, string> ConnectionUpdateEvent
        {
            add
            {
                lock (Broker.Sync)
                {
                    _connection += value;
                    if (_connected) Broker.Post(value, true, "Socket Connected");
                }
            }
            remove
            {
                lock (Broker.Sync) _connection -= value;
            }
        }

        internal void Connect(string authToken, string loginId)
        {
            lock (Broker.Sync)
            {
                var u = Broker.FindUser(loginId);
                string token;
                _connected = u != null && Broker.Sessions.TryGetValue(u.LoginId, out token) && token == authToken;
                if (_connected) Broker.CurrentLogin = u.LoginId;
                Broker.Post(_connection, _connected, _connected ? "Socket Connected" : "Socket Closed: no session for " + loginId);
            }
        }

        internal void Post(FullMarketTick t) => Broker.Post(PriceUpdateEvent, t);
        internal void Post(FullSnapQuote q) => Broker.Post(SnapQuoteDataUpdateEvent, q);
        internal void Post(ExchangeMessage m) => Broker.Post(ExchangeMessageUpdateEvent, m);
        internal void Post(MarketStatus s) => Broker.Post(MarketStatusUpdateEvent, s);
        internal void Post(OrderUpdate o) => Broker.Post(OrderUpdateEvent, o);
        internal void Post(TradeUpdate t) => Broker.Post(TradeUpdateEvent, t);
        internal void PostPosition(string loginId) => Broker.Post(PositionUpdateEvent, loginId);
        internal void PostIndex(string data)
        {
            foreach (IndexUpdateEventHandler h in IndexUpdateEvent?.GetInvocationList() ?? new Delegate[0])
                Broker.Post<string>(h.Invoke, data);
        }

        /// <summary>Price ticks of (exchange code, token) pairs, lite or full; the current tick is sent at once.</summary>
        public void SubscribeMktPriceFeed(List<Tuple<int, int>> instruments, bool full)
        {
            lock (Broker.Sync)
            {
                Broker.Count(full ? Broker.FullFeed : Broker.LiteFeed, instruments, 1);
                foreach (var q in Found(instruments))
                    Post(Broker.TickOf(q, full ? MarketDataType.DT_FULL : MarketDataType.DT_LITE));
            }
        }

        public void UnSubMktPriceFeed(List<Tuple<int, int>> instruments, bool full = false) =>
            Broker.Count(full ? Broker.FullFeed : Broker.LiteFeed, instruments, -1);

        /// <summary>Best five bids and asks of (exchange code, token) pairs; the current depth is sent at once.</summary>
        public void SubscribeSnapQuoteFeed(List<Tuple<int, int>> instruments)
        {
            lock (Broker.Sync)
            {
                Broker.Count(Broker.SnapFeed, instruments, 1);
                foreach (var q in Found(instruments))
                    Post(Broker.SnapOf(q));
            }
        }

        public void UnSubSnapQuoteFeed(List<Tuple<int, int>> instruments) => Broker.Count(Broker.SnapFeed, instruments, -1);

        /// <summary>Values of an index by exchange and name (e.g. "NSE", "NIFTY 50"); the current value is sent at once.</summary>
        public void SubscribeIndex(string exchange, string indexName)
        {
            lock (Broker.Sync)
            {
                var q = Index(exchange, indexName);
                if (q == null) return;
                Broker.Count(Broker.IndexFeed, new[] { Tuple.Create(q.Code, q.Token) }, 1);
                PostIndex(Broker.IndexJson(q));
            }
        }

        public void UnsubscribeIndex(string exchange, string indexName)
        {
            var q = Index(exchange, indexName);
            if (q != null) Broker.Count(Broker.IndexFeed, new[] { Tuple.Create(q.Code, q.Token) }, -1);
        }

        static Quote Index(string exchange, string name)
        {
            lock (Broker.Sync)
                return Broker.Quotes.Values.FirstOrDefault(q => q.IsIndex && q.Exchange == exchange
                    && string.Equals(q.TradingSymbol, (name ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Exchange messages and market status of the given exchange codes; the current status is sent at once.</summary>
        public void SubscribeExchangeMessages(List<int> exchanges)
        {
            lock (Broker.Sync)
            {
                foreach (var code in exchanges) Broker.MessageExchanges.Add(code);
                Broker.PostMarketStatus(false);
            }
        }

        /// <summary>Order and trade updates (and fired alerts) of the user's orders.</summary>
        public void SubscribeOrderTradeUpdates(string loginId, string source)
        {
            lock (Broker.Sync)
            {
                var u = Broker.FindUser(loginId);
                if (u != null) Broker.OrderSubscribers.Add(u.LoginId);
            }
        }

        public void SubscribePositionUpdates(string loginId, string source)
        {
            lock (Broker.Sync)
            {
                var u = Broker.FindUser(loginId);
                if (u != null) Broker.PositionSubscribers.Add(u.LoginId);
            }
        }

        static IEnumerable<Quote> Found(IEnumerable<Tuple<int, int>> instruments) =>
            (instruments ?? Enumerable.Empty<Tuple<int, int>>())
                .Select(k => { Quote q; return Broker.Quotes.TryGetValue(Broker.Key(k.Item1, k.Item2), out q) ? q : null; })
                .Where(q => q != null).ToList();
    }

    /// <summary>The interactive feed of the user's orders, trades and fired alerts.</summary>
    public class OrderFeed
    {
        internal static readonly OrderFeed Shared = new OrderFeed();

        OrderFeed()
        {
        }

        public event Action<StOrderUpdate> OrderUpdateEvent;
        public event Action<StTradeUpdate> TradeUpdateEvent;
        public event Action<StBasicAlert> AlertUpdateEvent;

        internal void Post(StOrderUpdate o) => Broker.Post(OrderUpdateEvent, o);
        internal void Post(StTradeUpdate t) => Broker.Post(TradeUpdateEvent, t);
        internal void Post(StBasicAlert a) => Broker.Post(AlertUpdateEvent, a);
    }

    /// <summary>
    /// The broker's per-exchange contract stream. The stand-in serves the contract master through
    /// the data server instead, so no ticker is opened and these events are never raised.
    /// </summary>
    public class MarketTicker
    {
        public event ContractStartEndDelegate ContractStartEndEvent;
        public event ContractNewScripDelegate ContractNewScripEvent;
        public event ContractRemoveScripDelegate ContractRemoveScripEvent;
    }
}
