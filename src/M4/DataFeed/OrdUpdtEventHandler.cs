using Obbetro;

namespace M4.DataFeed
{
	/// <summary>
	/// Delivers one Obbetro StOrderUpdate per call.
	/// </summary>
	public delegate void OrdUpdtEventHandler(StOrderUpdate ordUpdate);
}
