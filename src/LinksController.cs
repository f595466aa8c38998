using System;
using System.Windows.Forms;
using System.Reflection;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.GeneralControls;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Контроллер для задания связей между параметрами
    /// </summary>
    public class LinksController: ControllerBase
    {
        private Grid m_grid;

        /// <summary>
        /// Курсор для задания положительной связи
        /// </summary>
        private Cursor m_cursorPositiveLink;
        /// <summary>
        /// Курсор для задания отрицательной связи
        /// </summary>
        private Cursor m_cursorNegativeLink;
        /// <summary>
        /// Курсор удаления связи
        /// </summary>
        private Cursor m_cursorUnlink;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="a_grid"></param>
        public LinksController(Grid a_grid)
        {
            m_grid = a_grid;

            Assembly currentAssembly = GetType().Assembly;
            m_cursorPositiveLink = uicCursorFactory.CreateCursor(currentAssembly, "Veltelio.Postprocessor.Controls.BlockListView.Resources.link_p.ico");
            m_cursorNegativeLink = uicCursorFactory.CreateCursor(currentAssembly, "Veltelio.Postprocessor.Controls.BlockListView.Resources.link_n.ico");
            m_cursorUnlink = uicCursorFactory.CreateCursor(currentAssembly, "Veltelio.Postprocessor.Controls.BlockListView.Resources.unlink.ico");
        }

        private ILinkable m_itemForLink;

        /// <summary>
        /// Элемент, на котором начато актуальное задание связи
        /// </summary>
        public ILinkable ItemForLink
        {
            get { return m_itemForLink; }
            set { m_itemForLink = value; }
        }

        /// <summary>
        /// Параметр, из под курсора мыши
        /// </summary>
        public domBlockItemParameter MouseOverParamItem
        {
            get
            {
                ItemCell cell = m_grid.GetCell(m_grid.MouseCellPosition) as ItemCell;

                return cell == null ? null : cell.Tag as domBlockItemParameter;
            }
        }

        /// <summary>
        /// Параметр связи, из под курсора мыши
        /// </summary>
        public domParameterBase MouseOverParameter
        {
            get
            {
                return MouseOverParamItem == null ? null : MouseOverParamItem.Reference;
            }
        }

        private eLinkControllerMode m_defaultMode;
        /// <summary>
        /// Режим, в который следует установить контроллер
        /// автоматически после его создания
        /// </summary>
        public eLinkControllerMode DefaultMode
        {
            get { return m_defaultMode; }
            set 
            { 
                m_defaultMode = value;

                // Задается режим, который будет активирован при перемещении мыши
                CurrentMode = m_defaultMode;
            }
        }

        private eLinkControllerMode m_currentMode;
        /// <summary>
        /// Текущий режим контроллера
        /// </summary>
        public eLinkControllerMode CurrentMode
        {
            get { return m_currentMode; }
            private set
            {
                if (m_currentMode != value)
                {
                    m_currentMode = value;

                    SetCursor();
                }
            }
        }

        /// <summary>
        /// Признак активности контроллера
        /// </summary>
        public bool IsDisabled
        { 
            get { return CurrentMode == eLinkControllerMode.Disabled;}
        }

        public override void OnMouseMove(Veltelio.Postprocessor.Controls.SourceGrid.CellContext sender, System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // Редактор в режиме созданий
            if (ItemForLink == null || MouseOverParamItem == null || MouseOverParamItem == ItemForLink)
            {
                CurrentMode = eLinkControllerMode.Disabled;
                return;
            }

            bool isItemsInOneLongBlock = (m_grid.Tag as IBlockAggregator).AreItemsInOneLongBlock(ItemForLink as domBlockItemBase, MouseOverParamItem);

            if (!isItemsInOneLongBlock)
            {
                CurrentMode = eLinkControllerMode.Disabled;
                return;
            }

            // Если режим перемещения мыши определен как отключение режима редактора
            if (DefaultMode == eLinkControllerMode.Unlink)
            {
                if (!ItemForLink.Links.ContainsKey(MouseOverParamItem.Reference.Id))
                {
                    CurrentMode = eLinkControllerMode.Disabled;
                    return;
                }
            }
            // Если режим перемещения мыши определен как создание одного из вараинтов связи
            else
            {
                foreach (domLink link in ItemForLink.Links.Values)
                {
                    if (link.Reference == MouseOverParamItem.Reference)
                    {
                        CurrentMode = eLinkControllerMode.Disabled;
                        return;
                    }
                }
            }

            // Задается режим, который будет активирован при перемещении мыши
            CurrentMode = DefaultMode;
        }

        /// <summary>
        /// Функция вызывается при выходе курсора за пределы контрола
        /// </summary>
        /// <param name="sender">Ссылка на ячейку грида</param>
        /// <param name="e"></param>
        public override void OnMouseLeave(Veltelio.Postprocessor.Controls.SourceGrid.CellContext sender, EventArgs e)
        {
            base.OnMouseLeave(sender, e);

            // Отключается режим редактора при выходе мыши из пределов грида
            CurrentMode = eLinkControllerMode.Disabled;
        }

        /// <summary>
        /// Функция устанавливает курсор в соответствии с текущим режимом контроллера
        /// </summary>
        public void SetCursor()
        {
            if (!m_grid.NavigateScrollPosition.IsEmpty)
            {
                return;
            }

            switch (CurrentMode)
            {
                case eLinkControllerMode.Disabled:
                    m_grid.NormalCursor = Cursors.No;
                    break;
                case eLinkControllerMode.PositiveLink:
                    m_grid.NormalCursor = m_cursorPositiveLink;
                    break;
                case eLinkControllerMode.NegativeLink:
                    m_grid.NormalCursor = m_cursorNegativeLink;
                    break;
                case eLinkControllerMode.Unlink:
                    m_grid.NormalCursor = m_cursorUnlink;
                    break;
            }

            m_grid.Cursor = m_grid.NormalCursor;
        }
    }
}
