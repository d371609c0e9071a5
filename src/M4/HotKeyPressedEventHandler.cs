/*
 * Standard sender-plus-args event signature for HotKeyPressedEventArgs.
 */
namespace M4
{
	public delegate void HotKeyPressedEventHandler(object sender, HotKeyPressedEventArgs e);
}
