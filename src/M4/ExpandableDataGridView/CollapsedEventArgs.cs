using System;

namespace M4.ExpandableDataGridView
{
	/// <summary>
	/// Raised once a node has collapsed.
	/// </summary>
	public class CollapsedEventArgs : EventArgs
	{
	}
}
