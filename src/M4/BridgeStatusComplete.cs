/*
 * Declares five bridge access kinds, with NONE as the zero default, and their completion callback.
 */
namespace M4
{
	public enum PiBridgeAccessType
	{
		NONE,
		MOCK,
		SEMIAUTO,
		FULLYAUTO,
		TWOWAYSEMI
	}

	public delegate void PiBridgeStatusComplete(PiBridgeAccessType bridgeSts);
}
