/*
 * Provides a shared button controller for the cell button that joins or splits the parts of a long
 * block. It adds nothing to its base Button class.
 */
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Views;
using Veltelio.Postprocessor.Dom.Optfile;
using DevAge.ComponentModel;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Контроллер для кнопки обьединения/разъединения частей длинного блока
    /// </summary>
    public class LongBlockController : Button
    {
        /// <summary>
        /// A shared instance that cells can reuse.
        /// </summary>
        public static LongBlockController Default = new LongBlockController();

        public LongBlockController()
            : base()
        {
        }
    }
}
