/*
 * Callback taking one PriceUpdate, a type nested in DDFDataManager and brought into scope by the
 * static using.
 */
using static M4.DDFDataManager;
namespace M4.DataFeed
{
	public delegate void MarketDataEventHandler(PriceUpdate quote);
}
