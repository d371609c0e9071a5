using System;

namespace M4.DataFeed
{
    /// <summary>
    /// One order as the order window builds it and as the books and the bridge keep it. Prices are
    /// in rupees, quantities in units; leg fields are used by two- and three-leg orders only.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// The bridge sends and reads the side as a number: 1 is BUY, 2 is SELL.
        /// </summary>
        public enum Side
        {
            BUY = 1,
            SELL = 2
        }

        public enum OrderType
        {
            Limit,
            Market,
            StopLimit,
            StopMarket
        }

        /// <summary>
        /// Life cycle of an order as the terminal tracks it.
        /// </summary>
        public enum Status
        {
            None,
            Sent,
            Pending,
            Confirmed,
            PartialFill,
            Filled,
            Rejected,
            ModifyRequested,
            ModifyConfirmed,
            ModifyRejected,
            CancelRequested,
            CancelConfirmed,
            CancelRejected
        }

        /// <summary>
        /// Status texts as the broker's order updates carry them (compared by name).
        /// </summary>
        public enum StatusNew
        {
            CONFIRMED,
            MODCONFIRMED,
            COMPLETE,
            COMPLETED,
            PARTIALTRADE,
            PARTIAL_TRADE,
            REJECTED,
            REJECTEDBYOMS,
            REJECTEDBYRMS,
            CANCEL_CONFIRMED,
            CANCONFIRMED
        }

        public string OrderId;
        public string OmsOrderId;
        public string ExgOrderId;
        public string TradeId;
        public string Exchange;
        public string TrdSymbol;
        /// <summary>Instrument token of the contract.</summary>
        public string Symbol;
        public string AccountId;
        public string UserId;
        public Side OrdSide;
        public string OrderSide;
        public OrderType OrdTypeEnum;
        public string OrdTypeStr;
        public string ProdTypeStr;
        public string Validity;
        public string ExecType;
        public Status OrdStatus;
        public string OrdStatusStr;
        public string OrdRejReason;
        public string LegOrder;
        public int InitQuantity;
        public int DiscQuantity;
        public int RemQuantity;
        public int TradedQuantity;
        public double LimitPrice;
        public double TriggerPrice;
        public double AvgTradePrice;
        public double LastTradePrice;
        public DateTime ExecTime;

        // Cover and bracket order parameters.
        public double MarketProtectionPerc;
        public string LtpOrAtp;
        public string SqrAbsoluteOrTicks;
        public string StopLossAbsOrTicks;
        public double SqrOffValue;
        public double StopLossValue;
        public string TrailingSl;
        public double TrailingStopLossTicks;

        // Second and third legs.
        public string SymbolLeg2;
        public int InitQtyLeg2;
        public int DiscQtyLeg2;
        public double PriceLeg2;
        public Side OrdSideLeg2;
        public string SymbolLeg3;
        public int InitQtyLeg3;
        public int DiscQtyLeg3;
        public double PriceLeg3;
        public Side OrdSideLeg3;

        public Order()
        {
        }

        /// <summary>
        /// The life-cycle state that a broker status text stands for; None for a text it does not name.
        /// </summary>
        public static Status StatusOf(string statusText)
        {
            switch (statusText)
            {
                case "CONFIRMED": case "PENDING": case "TRIGGER PENDING": case "AMO_REQ_RECEIVED":
                    return Status.Confirmed;
                case "MODCONFIRMED": case "AMO_MODIFY_CONFIRMED":
                    return Status.ModifyConfirmed;
                case "MODREJECTED":
                    return Status.ModifyRejected;
                case "COMPLETE": case "COMPLETED":
                    return Status.Filled;
                case "PARTIALTRADE": case "PARTIAL_TRADE":
                    return Status.PartialFill;
                case "REJECTED": case "REJECTEDBYOMS": case "REJECTEDBYRMS":
                    return Status.Rejected;
                case "CANCEL_CONFIRMED": case "CANCONFIRMED": case "AMO_CANCEL_CONFIRMED":
                    return Status.CancelConfirmed;
                default:
                    return Status.None;
            }
        }

        /// <summary>
        /// Copies every field of another order.
        /// </summary>
        public Order(Order order)
        {
            foreach (var field in typeof(Order).GetFields())
            {
                field.SetValue(this, field.GetValue(order));
            }
        }
    }
}
