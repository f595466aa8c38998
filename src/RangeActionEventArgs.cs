using System;
using Veltelio.Postprocessor.Controls.SourceGrid;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Класс, содержащий аргументы событий, передаваемых в контекстное меню грида
    /// </summary>
    public class RangeActionEventArgs : EventArgs
    {
        private StreamRange m_range = StreamRange.Empty;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_range">Диапазон в потоке грида</param>
        public RangeActionEventArgs(StreamRange a_range)
        {
            m_range = a_range;
        }

        /// <summary>
        /// Диапазон в потоке грида, над которым выполняется действие
        /// </summary>
        public StreamRange Range
        {
            get { return m_range; }
        }
    }
}
