using System.ComponentModel;

namespace M4.ExpandableDataGridView
{
	/// <summary>
	/// Raised before a node collapses; setting Cancel stops it.
	/// </summary>
	public class CollapsingEventArgs : CancelEventArgs
	{
	}
}
