using System;

namespace M4.DataFeed
{
    /// <summary>
    /// One generated alert as the alerts log shows it: a broker price alert or a bridge order
    /// waiting for the user, with the order it suggests.
    /// </summary>
    public class AlertDetails
    {
        public string AlertName;
        public string SourceComponent;
        public string Exchange;
        public string TradingSymbol;
        public string OrderSide;
        public string OrderType;
        public string ProductType;
        public string Validity;
        public double Price;
        public double TriggerPrice;
        public int Quantity;
        public DateTime Timestamp = DateTime.Now;
    }
}
