/*
 * Holds int count fields alongside double price fields and MTM for one trading symbol.
 */
namespace M4.DataFeed
{
	public struct SnapQuoteAvgPrice
	{
		public string TradingSymbol;

		public string ProductCode;

		public int NetQty;

		public int BuyAvgQty;

		public int SellAvgQty;

		public double BuyAvgPrice;

		public double SellAvgPrice;

		public double MTM;
	}
}
