using System.Windows.Forms;

namespace M4.ExpandableDataGridView
{
	/// <summary>
	/// A row of an expandable grid; the books key their rows by order id with it.
	/// </summary>
	public class TreeGridNode : DataGridViewRow
	{
	}
}
