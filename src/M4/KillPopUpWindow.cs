/*
 * Callback receiving the Nevron NPopupNotify instance that the call concerns.
 */
using Nevron.UI.WinForm.Controls;

namespace M4
{
	public delegate void KillPopUpWindow(NPopupNotify quote);
}
