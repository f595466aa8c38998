using System.Collections.Generic;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Модель, содержащая набор индикаторов
    /// </summary>
    public class IconListModel : List<Image>, IModel
    {
    }
}
