/*
 * Parameterless completion callback, so handlers receive no result data through it.
 */
namespace M4.DataFeed
{
	public delegate void DataFetchComplete();
}
