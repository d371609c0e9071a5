namespace M4.DataFeed
{
    /// <summary>
    /// An MCX symbol's trading unit and lot size, from mcxLots.txt.
    /// </summary>
    public class McxLot
    {
        public int TradingUnit;
        public int LotSize;
        /// <summary>LotSize / TradingUnit.</summary>
        public double LotSizeRatio;
    }
}
