/*
 * Parameterless callback; handlers get no response data through it.
 */
namespace M4.DataFeed
{
	public delegate void LoginSuccess();
}
