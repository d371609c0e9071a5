using Obbetro;

namespace M4.DataFeed
{
	/// <summary>
	/// Delivers one Obbetro StTradeUpdate per call.
	/// </summary>
	public delegate void TrdUpdtEventHandler(StTradeUpdate TrdUpdate);
}
