namespace M4.DataFeed
{
    /// <summary>
    /// Market depth of one instrument: the best bids and offers, level by level.
    /// </summary>
    public class SnapQuote
    {
        public string StrExchange;
        /// <summary>The instrument token.</summary>
        public string StrSymbol;
        public string TrdSymbol;
        public string StrExchTimeStamp;
        public string LastTradeTime;
        public readonly double[] BestBuyPrice;
        public readonly double[] BestSellPrice;
        public readonly long[] BestBuyQuan;
        public readonly long[] BestSellQuan;
        /// <summary>Number of orders at each level.</summary>
        public readonly long[] BestBuySize;
        public readonly long[] BestSellSize;

        public SnapQuote(int depth)
        {
            BestBuyPrice = new double[depth];
            BestSellPrice = new double[depth];
            BestBuyQuan = new long[depth];
            BestSellQuan = new long[depth];
            BestBuySize = new long[depth];
            BestSellSize = new long[depth];
        }
    }
}
