/*
 * Declares the delegate types for the block list view's row, range, context menu, link and cell
 * text events, and the modes of its link controller.
 */
using Veltelio.Postprocessor.Controls.SourceGrid;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
	public delegate void RowActionEventHandler(object sender, RowActionEventArgs e);
	public delegate void RangeActionEventHandler(object sender, RangeActionEventArgs e);
    public delegate void ShowContextMenuEventHandler(object sender, ShowContextMenuEventArgs e);
    public delegate void LinksEventHandler(object sender, LinksEventArgs e);
    /// <summary>
    /// Unlike the handlers above, this takes no sender and receives only the cell context.
    /// </summary>
    public delegate void CellTextChangedDelegate(CellContext a_cellContext);

    public enum eLinkControllerMode
    {
        /// <summary>
        /// Zero is the enum's default value, so an unassigned mode reads as Disabled.
        /// </summary>
        Disabled = 0,
        PositiveLink = 1,
        NegativeLink = 2,
        Unlink = 3,
    }
}
