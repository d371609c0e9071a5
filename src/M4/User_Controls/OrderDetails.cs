using System.ComponentModel;
using Newtonsoft.Json;

namespace M4.User_Controls
{
    /// <summary>
    /// One entry of an order's history as the broker reports it; a row of the order history window.
    /// </summary>
    public class OrderDetails
    {
        /// <summary>
        /// The JSON names must match the broker's reply exactly, and DisplayName gives the column
        /// headers. Property names differ from the JSON ones, e.g. NestOrderNumber holds
        /// oms_order_id.
        /// </summary>
        [JsonProperty("oms_order_id"), DisplayName("Oms Order Id")]
        public string NestOrderNumber { get; set; }

        [JsonProperty("order_status"), DisplayName("Status")]
        public string Status { get; set; }

        [JsonProperty("exchange"), DisplayName("Segment")]
        public string Exchange { get; set; }

        [JsonProperty("symbol"), DisplayName("Symbol")]
        public string SymbolName { get; set; }

        [JsonProperty("transaction_type"), DisplayName("Buy/Sell")]
        public string TransactionType { get; set; }

        [JsonProperty("product"), DisplayName("Product Type")]
        public string ProductCode { get; set; }

        /// <summary>
        /// The order's total quantity is read from quantity_to_fill.
        /// </summary>
        [JsonProperty("quantity_to_fill"), DisplayName("Total Qty")]
        public int TotalQty { get; set; }

        [JsonProperty("disclosed_quantity"), DisplayName("Disclosed Qty")]
        public int DisclosedQty { get; set; }

        /// <summary>
        /// A JSON null cannot go into a non-nullable int or double, and Json.NET rejects it with an
        /// error.
        /// </summary>
        [JsonProperty("price"), DisplayName("Price")]
        public double Price { get; set; }

        [JsonProperty("trigger_price"), DisplayName("Trigger Price")]
        public double TriggerPrice { get; set; }

        [JsonProperty("average_price"), DisplayName("Average Price")]
        public double AveragePrice { get; set; }

        [JsonProperty("validity"), DisplayName("Validity")]
        public string Validity { get; set; }

        /// <summary>
        /// Kept as the broker's text; it is never parsed as a date.
        /// </summary>
        [JsonProperty("exchange_time"), DisplayName("Exchange Time")]
        public string ExchangeUpdateTime { get; set; }

        [JsonProperty("exchange_order_id"), DisplayName("Exchange Order Id")]
        public string ExchangeOrderId { get; set; }

        [JsonProperty("nest_request_id"), DisplayName("Request Id")]
        public string NestRequestId { get; set; }
    }
}
