using System.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Views;
using Veltelio.Postprocessor.Controls.SourceGrid;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using DevAge.ComponentModel;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Базовый класс для представления ячеек грида списка блоков
    /// </summary>
    public class ItemView : SourceGrid.Cells.Views.Cell
    {
        private Brush m_highlightBrush = new SolidBrush(Color.Transparent);

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public ItemView()
        {
            Padding = new DevAge.Drawing.Padding(0f, 0f, 0f, 0f);
            ElementsDrawMode = DevAge.Drawing.ElementsDrawMode.Align;
            BorderLine borderLine = new BorderLine(Color.FromArgb(75, 75, 150), 1);
            Border = new RectangleBorder(borderLine, borderLine);
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_source">Источник для инициализации данными нового экземпляра класса</param>
        public ItemView(ItemView a_source)
            : base(a_source)
        {
        }

        /// <summary>
        /// Функция устанавливает визуальный стиль ячейки
        /// </summary>
        /// <param name="a_style">Стиль</param>
        public void SetVisualStyle(VisualStyle a_style)
        {
            BackColor = a_style.BackColor;
            ForeColor = a_style.TextColor;
            HighlightBrush = a_style.HighlightBrush;
        }

        /// <summary>
        /// Кисть для выделения
        /// </summary>
        public Brush HighlightBrush
        {
            get { return m_highlightBrush; }
            set { m_highlightBrush = value; }
        }

        /// <summary>
        /// Перерисовка ячейки
        /// </summary>
        /// <param name="graphics">Графический контекст</param>
        /// <param name="area">Область, в которой перерисовывается ячейка</param>
        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
            // Вызов функции базового класса обеспечивает перерисовку ячейки
            base.OnDraw(graphics, area);
            // Ячейка выделяется и для обоих представлений здесь окрашивается блок вхождения как один
            graphics.Graphics.FillRectangle(HighlightBrush, area);
        }
    }
}
