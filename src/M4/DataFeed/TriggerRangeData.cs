/*
 * Two string fields; range and percent stay text and must be parsed before arithmetic.
 */
namespace M4.DataFeed
{
	public struct TriggerRangeData
	{
		public string trigger_range;

		public string trigger_percent;
	}
}
