/*
 * Sender-plus-args signature for the collapsing notification, which carries CollapsingEventArgs.
 */
namespace M4.ExpandableDataGridView
{
	public delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);
}
