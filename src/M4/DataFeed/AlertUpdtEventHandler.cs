using Obbetro;

namespace M4.DataFeed
{
	/// <summary>
	/// Carries the Obbetro StBasicAlert itself, unlike AlertGeneratedEventHandler, which passes
	/// AlertDetails.
	/// </summary>
	public delegate void AlertUpdtEventHandler(StBasicAlert AlertUpdate);
}
