/*
 * Callback delivering one SnapQuote per invocation.
 */
namespace M4.DataFeed
{
	public delegate void OrderBookSnapEventHandler(SnapQuote quote);
}
