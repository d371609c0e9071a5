// Stands in for the data types of the Obbetro broker API (exchanges, feed ticks, snap quotes,
// order, trade and alert updates, exchange messages) that the program receives from the broker.
// Prices in ticks and snap quotes are whole numbers: rupees x 100, or x 10^7 on CDS.
namespace Obbetro
{
    /// <summary>Exchange segments; the values are the broker's exchange codes.</summary>
    public enum Exchange { NSE = 1, NFO = 2, CDS = 3, MCX = 4, BSE = 6, BFO = 7, NCD = 8 }

    /// <summary>Kind of a market tick: lite for a plain price subscription, full otherwise.</summary>
    public enum MarketDataType { DT_LITE, DT_FULL }

    public delegate void ContractStartEndDelegate(string exchange, string action);
    public delegate void ContractNewScripDelegate(string data);
    public delegate void ContractRemoveScripDelegate(string data);
    public delegate void IndexUpdateEventHandler(string data);

    /// <summary>One price tick of a contract.</summary>
    public class FullMarketTick
    {
        public int Exchange;
        public int InstrumentToken;
        public MarketDataType Type;
        public int LastTradedPrice, ClosePrice, OpenPrice, HighPrice, LowPrice, AverageTradePrice;
        public int BestBidPrice, BestAskPrice, HighCircuitLimit, LowCircuitLimit, YearlyHigh, YearlyLow;
        public int LastTradeQty, BestBidQty, BestAskQty;
        public long TotalBuyQty, TotalSellQty, Volume, CurrentOpenInterest, InitialOpenInterest;
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public long ExchangeTimeStamp, LastTradeTime;
    }

    /// <summary>Best five bids and asks of a contract.</summary>
    public class FullSnapQuote
    {
        public int Exchange;
        public int InstrumentToken;
        public int[] BidPrice = new int[5], AskPrice = new int[5];
        public int[] BidQty = new int[5], AskQty = new int[5], Buyers = new int[5], Sellers = new int[5];
        public long ExchangeTimestamp, LastTradeTime;
    }

    public class ExchangeMessage
    {
        public string Exchange;
        public string Message;
        public long ExchangeTimeStamp;
    }

    public class MarketStatus
    {
        public string Exchange;
        public string MarketType;
        public string Status;
    }

    /// <summary>State of an order after a change, as the order feed sends it.</summary>
    public class OrderUpdate
    {
        public string OmsOrderId, ExchangeOrderId, LoginId, ClientId, Exchange, TradingSymbol;
        public string OrderSide, Product, OrderType, Validity, OrderStatus, executionType;
        public string RejectionReason = "", OrderTag = "";
        public int InstrumentToken, Quantity, DisclosedQuantity, RemainingQuantity, FilledQuantity;
        public double Price, TriggerPrice, AverageTradePrice;
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public long ExchangeTime;
    }

    /// <summary>One fill, as the trade feed sends it.</summary>
    public class TradeUpdate
    {
        public string TradeNumber, OmsOrderId, ExchangeOrderId, LoginId, ClientId, Exchange;
        public string TradingSymbol, OrderSide, Product;
        public int InstrumentToken, TradeQuantity, RemQty;
        public double TradePrice;
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public long TradeTime;
    }

    /// <summary>Order update of the interactive feed.</summary>
    public struct StOrderUpdate
    {
        public string exchange, instruToken, trdSymbol, omsOrderId, txnType, Product, orderStatus;
        public int qty, filledQty;
        public double price;
    }

    /// <summary>Trade update of the interactive feed.</summary>
    public struct StTradeUpdate
    {
        public string exchange, instruToken, trdSymbol, omsOrderId, txnType, Product;
        public int filledQty;
        public double trdPrice;
    }

    /// <summary>A basic price alert, set or fired.</summary>
    public struct StBasicAlert
    {
        public int AlertId;
        /// <summary>">=" or "&lt;=": the last price against UserSetValues[0].</summary>
        public string Condition;
        public string Exchange, TradingSymbol, UserMessage;
        /// <summary>The values the user set: [0] is the price the alert watches for.</summary>
        public string[] UserSetValues;
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public long Expiry;
    }
}
