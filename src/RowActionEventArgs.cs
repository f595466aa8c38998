using System;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Класс, содержащий аргументы событий, передаваемых в контекстное меню строк грида
    /// </summary>
    public class RowActionEventArgs : EventArgs
    {
        private int m_row;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_row">Строка грида, над которой выполняется действие</param>
        public RowActionEventArgs(int a_row)
        {
            m_row = a_row;
        }

        /// <summary>
        /// Строка грида, над которой выполняется действие
        /// </summary>
        public int Row
        {
            get { return m_row; }
        }
    }
}
