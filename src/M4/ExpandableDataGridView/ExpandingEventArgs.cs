using System.ComponentModel;

namespace M4.ExpandableDataGridView
{
	/// <summary>
	/// Raised before a node expands; setting Cancel stops it.
	/// </summary>
	public class ExpandingEventArgs : CancelEventArgs
	{
	}
}
