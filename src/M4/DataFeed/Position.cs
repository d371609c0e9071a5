namespace M4.DataFeed
{
    /// <summary>
    /// One net position of the positions view, as the PiBridge sends it to its clients.
    /// </summary>
    public class Position
    {
        public string Exchange;

        public string TradingSymbol;

        public string Symbol;

        public string ClientId;

        public string Product;

        /// <summary>"B" for a net long, "S" for a net short, empty when flat.</summary>
        public string TradeType;

        /// <summary>Average price of the side that is still open.</summary>
        public double AvgPrice;

        public double ClosingPrice;

        /// <summary>Today's bought and sold quantities and amounts, and the carried-forward quantities.</summary>
        public int FillBuyQty, FillSellQty, CfBuyQty, CfSellQty;

        public double FillBuyAmount, FillSellAmount;

        /// <summary>Bought and sold quantities (today's and carried forward) and their average prices.</summary>
        public int BuyQty => FillBuyQty + CfBuyQty;

        public int SellQty => FillSellQty + CfSellQty;

        public double BuyAvgPrice, SellAvgPrice;
    }
}
