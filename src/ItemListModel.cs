using System.Collections.Generic;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Модель редактора как набор отдельных редакторов элементов объекта
    /// </summary>
    public class ItemListModel : List<ItemModelSimple>, IModel
    {
    }
}
