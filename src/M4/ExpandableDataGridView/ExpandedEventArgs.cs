using System;

namespace M4.ExpandableDataGridView
{
	/// <summary>
	/// Raised once a node has expanded.
	/// </summary>
	public class ExpandedEventArgs : EventArgs
	{
	}
}
