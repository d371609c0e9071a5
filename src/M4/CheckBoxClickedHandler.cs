/*
 * Callback signature carrying a single boolean state and no sender argument.
 */
namespace M4
{
	public delegate void CheckBoxClickedHandler(bool state);
}
