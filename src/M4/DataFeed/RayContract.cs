/*
 * Holds one contract entry; the exchange appears both as an int code and as a string.
 */
namespace M4.DataFeed
{
	public struct RayContract
	{
		public bool tradable;

		public string symbol;

		public bool index;

		public int exchange_code;

		public string exchange;

		public string company;

		public string code;

		public int lotSize;

		public string series;

		public string trading_symbol;
	}
}
