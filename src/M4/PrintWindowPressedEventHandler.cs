/*
 * Same shape as the desktop variant: a sender plus EventArgs, which carries no data.
 */
using System;

namespace M4
{
	public delegate void PrintWindowPressedEventHandler(object sender, EventArgs e);
}
