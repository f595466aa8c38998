/*
 * Base grid cell for the block list. It registers tooltip and drag-and-drop controllers when
 * constructed and exposes its view typed as ItemView.
 */
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Базовый класс ячейки
    /// </summary>
    public class ItemCell : Cell
    {
        public ItemCell()
        {
            AddController(SourceGrid.Cells.Controllers.ToolTipText.Default);
            AddController(SourceGrid.Cells.Controllers.DragDrop.Default);
            AddController(SourceGrid.Cells.Controllers.DragDropInvalidate.Default);
        }

        public ItemView View
        {
            get
            {
                // Returns null when the assigned view is not an ItemView.
                return base.View as ItemView;
            }
            set
            {
                base.View = value;
            }
        }
    }
}
