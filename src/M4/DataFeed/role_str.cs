/*
 * Pairs an integer id with a role name.
 */
namespace M4.DataFeed
{
	public struct role_str
	{
		public int id;

		public string name;
	}
}
