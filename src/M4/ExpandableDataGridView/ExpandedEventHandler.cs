/*
 * Standard event signature that delivers ExpandedEventArgs along with the sender.
 */
namespace M4.ExpandableDataGridView
{
	public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);
}
