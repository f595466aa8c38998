using System;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Контроллер для ячеек выделенных синим в заголовках
    /// </summary>
    public class HeaderController : ControllerBase
    {

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public HeaderController()
        { 
        }

        public static HeaderController Default = new HeaderController();

        public override bool CanReceiveFocus(CellContext sender, EventArgs e)
        {
            // Ячейка не может быть сфокусирована
            return false;
        }

        public override bool CanReceiveSelection()
        {
            // Ячейка не может быть выбранной
            return false;
        }

        public override bool CanReceiveDrop()
        {
            // Ячейка не может принимать перетаскиваемые ячейки
            return false;
        }
    }
}
