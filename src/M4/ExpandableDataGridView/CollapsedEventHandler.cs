/*
 * Event signature pairing a sender with CollapsedEventArgs, in the standard .NET pattern.
 */
namespace M4.ExpandableDataGridView
{
	public delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);
}
