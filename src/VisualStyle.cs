using System.Drawing;
using DevAge.Drawing;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public static class VisualStyles
    {
        /// <summary>
        /// Данные для блокированного блока
        /// </summary>
        public static VisualStyle DisabledItem = new VisualStyle(Color.FromArgb(201, 199, 186), Color.Black);
        /// <summary>
        /// Данные для линкованного с положительной связью
        /// </summary>
        public static VisualStyle PositiveLinkedItem = new VisualStyle(Color.FromArgb(120, 255, 160, 160), Color.Black);
        /// <summary>
        /// Данные для линкованного с отрицательной связью
        /// </summary>
        public static VisualStyle NegativeLinkedItem = new VisualStyle(Color.FromArgb(90, 255, 255, 0), Color.Black);
        /// <summary>
        /// Данные для закомментированного блока
        /// </summary>
        public static VisualStyle CommentedItem = new VisualStyle(Color.FromArgb(100, 203, 203), Color.Black);
        /// <summary>
        /// Данные для элемента
        /// </summary>
        public static VisualStyle EmptyItem = new VisualStyle(Color.White, Color.Black);
        /// <summary>
        /// Данные для элемента с множественным вхождением
        /// </summary>
        public static VisualStyle EmptyItemDisabled = new VisualStyle(SystemColors.ControlLight, Color.Black);
        /// <summary>
        /// Данные для команды
        /// </summary>
        public static VisualStyle CommandItem = new VisualStyle(Color.FromArgb(169, 168, 91), Color.Black);
        /// <summary>
        /// Данные для параметра TABLE
        /// </summary>
        public static VisualStyle TableItem = new VisualStyle(Color.FromArgb(248, 146, 230), Color.Black);
        /// <summary>
        /// Данные для параметра TEXT
        /// </summary>
        public static VisualStyle TextItem = new VisualStyle(Color.FromArgb(155, 234, 156), Color.Black);
        /// <summary>
        /// Данные для параметра TEXT
        /// </summary>
        public static VisualStyle NestedTextItem = new VisualStyle(Color.FromArgb(227, 255, 175), Color.Black);
        /// <summary>
        /// Данные для текста описания постпроцессора
        /// </summary>
        public static VisualStyle Description = new VisualStyle(Color.FromArgb(255, 247, 165), Color.Black);
        /// <summary>
        /// Данные для маркера условного вхождения
        /// </summary>
        public static VisualStyle ConditionMarker = new VisualStyle(Color.FromArgb(220, 186, 255), Color.Black);
        /// <summary>
        /// Данные для маркера комментария
        /// </summary>
        public static VisualStyle CommentMarker = new VisualStyle(Color.FromArgb(168, 239, 239), Color.Black);
        /// <summary>
        /// Данные для ячейки параметра
        /// </summary>
        public static VisualStyle ParameterItem = new VisualStyle(Color.FromArgb(232, 232, 255), Color.Black);
        /// <summary>
        /// Данные для ячейки структурного параметра
        /// </summary>
        public static VisualStyle StructureItem = new VisualStyle(Color.FromArgb(242, 201, 119), Color.Black);
        /// <summary>
        /// Данные для ячейки заголовка
        /// </summary>
        public static VisualStyle Header = new VisualStyle(Color.FromArgb(128, 128, 208), Color.White);
        /// <summary>
        /// Данные для выделенного элемента
        /// </summary>
        public static VisualStyle HighLightedItem = new VisualStyle(Color.FromArgb(33, 40, 224), Color.White);
    }

    /// <summary>
    /// Данные для поддержки визуального стиля ячейки
    /// </summary>
    public class VisualStyle
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public VisualStyle(Color a_backColor, Color a_textColor)
        {
            m_backColor = a_backColor;
            m_textColor = a_textColor;
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public VisualStyle(Color a_backColor, Color a_textColor, Brush a_highlightBrush)
            : this(a_backColor, a_textColor)
        {
            m_highlightBrush = a_highlightBrush;
        }

        private Brush m_highlightBrush = new SolidBrush(Color.Transparent);

        /// <summary>
        /// Кисть для выделения
        /// </summary>
        public Brush HighlightBrush
        {
            get { return m_highlightBrush; }
            set { m_highlightBrush = value; }
        }

        private Color m_backColor = Color.White;

        /// <summary>
        /// Цвет фона элемента
        /// </summary>
        public Color BackColor
        {
            get { return m_backColor; }
        }

        private Color m_textColor = Color.Black;

        /// <summary>
        /// Цвет текста элемента
        /// </summary>
        public Color TextColor
        {
            get { return m_textColor; }
        }
    }
}
