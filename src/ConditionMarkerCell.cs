using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Ячейка маркера условного вхождения
    /// </summary>
    public class ConditionMarkerCell : ItemCell
    {
    }
}
