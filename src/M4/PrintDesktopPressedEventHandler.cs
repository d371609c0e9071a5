/*
 * Plain sender-and-EventArgs signature, so no extra data accompanies the event.
 */
using System;

namespace M4
{
	public delegate void PrintDesktopPressedEventHandler(object sender, EventArgs e);
}
