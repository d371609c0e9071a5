/*
 * Two kinds: CLIENT, which is the zero default, and PROP.
 */
namespace M4.User_Controls
{
	public enum ProCli
	{
		CLIENT,
		PROP
	}
}
