/*
 * Delegate signature for callbacks that receive a single boolean connection status.
 */
namespace M4
{
	internal delegate void BoolEventHandler(bool connectionSts);
}
