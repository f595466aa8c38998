/*
 * Provides a shared button controller for the cell button that folds or unfolds its linked block.
 * It adds no behaviour to its base Button class.
 */
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Views;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using DevAge.ComponentModel;
using Veltelio.Postprocessor.Dom.Optfile;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Контроллер на кнопке в ячейке, которая сворачивает(разворачивает) связанный с ней блок
    /// </summary>
    public class FoldController : Button
    {
        /// <summary>
        /// A single shared instance that cells can reuse instead of creating their own.
        /// </summary>
        public static FoldController Default = new FoldController();

        public FoldController() : base()
        {
        }
    }
}
