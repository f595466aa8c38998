using System.Collections.Generic;
using DevAge.ComponentModel;
using DevAge.Drawing.VisualElements;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using DevAge.Drawing;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Представление ячейки, содержащей несколько представлений
    /// </summary>
    public class ItemViewMultiple : ItemViewSimple
    {
        /// <summary>
        /// Разделенное представление ячейки
        /// </summary>
        public static readonly ItemViewMultiple Default = new ItemViewMultiple();

        private VisualElementItemList m_visualElement;

        /// <summary>
        /// Представление ячейки
        /// </summary>
        public new VisualElementItemList VisualElement
        {
            get { return m_visualElement; }
            set { m_visualElement = value; }
        }

        /// <summary>
        /// Функция подготавливает представление ячейки к рисованию
        /// </summary>
        /// <param name="context">Контекст ячейки</param>
        protected override void PrepareView(CellContext context)
        {
            VisualElement = new VisualElementItemList((context.Cell.Model.ValueModel as ItemModelMultiple).SubItems);
        }

        /// <summary>
        /// Перечень элементов, из которых составляется представление ячейки
        /// </summary>
        protected override IEnumerable<IVisualElement> GetElements()
        {
            if (VisualElement != null)
            {
                yield return VisualElement;
            }
        }
    }
}
