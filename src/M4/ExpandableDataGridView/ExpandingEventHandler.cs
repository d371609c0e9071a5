/*
 * Standard event signature that delivers ExpandingEventArgs along with the sender object.
 */
namespace M4.ExpandableDataGridView
{
	public delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);
}
