using System;
using System.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Класс, содержащий аргументы событий, передаваемых в контекстное меню
    /// </summary>
    public class ShowContextMenuEventArgs : EventArgs
    {
        private Point m_location;
        private StreamRange m_range = StreamRange.Empty;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_location">Положение курсора в момент вызова контекстного меню</param>
        /// <param name="a_range">Диапазон в потоке грида, над которым вызывается контекстное меню</param>
        public ShowContextMenuEventArgs(Point a_location, StreamRange a_range)
        {
            m_location = a_location;
            m_range = a_range;
        }

        /// <summary>
        /// Положение курсора в момент вызова контекстного меню
        /// </summary>
        public Point Location
        {
            get { return m_location; }
        }

        /// <summary>
        /// Диапазон в потоке грида, над которым вызывается контекстное меню
        /// </summary>
        public StreamRange Range
        {
            get { return m_range; }
        }
    }
}
