using System;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Информация о связи
    /// </summary>
    public class LinksEventArgs : EventArgs
    {
        private ILinkable m_item;
        private domLink m_link;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_item">Элемент со связью</param>
        /// <param name="a_link">Связь</param>
        public LinksEventArgs(ILinkable a_item, domLink a_link)
        {
            m_item = a_item;
            m_link = a_link;
        }

        /// <summary>
        /// Свойство, возвращает элемент со связью
        /// </summary>
        public ILinkable Item
        {
            get { return m_item; }
        }
        /// <summary>
        /// Свойство, возвращает связь
        /// </summary>
        public domLink Link
        {
            get { return m_link; }
        }
    }
}
