namespace M4
{
    /// <summary>
    /// What a new chart shows: the contract (exchange and trading symbol), the bar periodicity and
    /// size, how many bars at most and over how many days (months for daily and longer bars).
    /// An empty Symbol means nothing was chosen.
    /// </summary>
    public class ChartSelection
    {
        public string Symbol;
        public string Exchange;
        public DataManager.Periodicity Periodicity = DataManager.Periodicity.Minutely;
        public int Interval = 1;
        public int Bars;
        public int Days;
    }
}
