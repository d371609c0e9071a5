using M4.DataFeed;

namespace M4
{
	/// <summary>
	/// Receives one AlertDetails per call, not the raw Obbetro alert passed to
	/// AlertUpdtEventHandler.
	/// </summary>
	public delegate void AlertGeneratedEventHandler(AlertDetails alert);
}
