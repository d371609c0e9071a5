/*
 * Event data holding the modifier, hot key and key as public int fields.
 */
using System;

namespace M4
{
	public class HotKeyPressedEventArgs : EventArgs
	{
		public int modifierKey;

		public int hotKey;

		public int key;
	}
}
