using System.Collections.Generic;
using Veltelio.Postprocessor.Controls.SourceGrid;
using DevAge.ComponentModel;
using DevAge.Drawing.VisualElements;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using DevAge.Drawing;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Представление массива ячеек
    /// </summary>
    public class ItemViewSimple : ItemView
    {
        private VisualElementBlockItem m_visualElement;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public ItemViewSimple()
        {
            TextAlignment = DevAge.Drawing.ContentAlignment.TopCenter;
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_source">Источник, из которого берутся данные для инициализации нового экземпляра класса</param>
        public ItemViewSimple(ItemViewSimple a_source)
            : base(a_source)
        {
        }

        /// <summary>
        /// Представление ячейки
        /// </summary>
        public VisualElementBlockItem VisualElement
        {
            get { return m_visualElement; }
            set { m_visualElement = value; }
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

        /// <summary>
        /// Функция подготавливает представление ячейки к рисованию
        /// </summary>
        /// <param name="context">Контекст ячейки</param>
        protected override void PrepareView(CellContext context)
        {
            VisualElement = new VisualElementBlockItem(context.Cell.Model.ValueModel as ItemModelSimple, TextAlignment);
        }
    }
}
