/*
 * Three subscription kinds, with UNKNOWN as the zero value that unset fields take.
 */
namespace M4.DataFeed
{
	public enum SubscriptionTYpe
	{
		UNKNOWN,
		MARKETDATA,
		SNAPQUOTE
	}
}
