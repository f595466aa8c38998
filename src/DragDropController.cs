using System;
using System.Linq;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid;
using System.Windows.Forms;
using System.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Обработчик перетаскивания для элемента грида списка блоков подпрограммы
    /// </summary>
    class DragDropController : ControllerBase
    {
        public static DragDropController Default = new DragDropController();
        
        // Смещения позиции курсора в пикселах от начала строки параметра
        // Используется при перетаскивании элемента списка блоков
        private Point m_mouseDownPoint = Point.Empty;


        public override void OnDragOver(CellContext sender, DragEventArgs e)
        {
            if (sender.Cell == null)
            {
                e.Effect = DragDropEffects.None;
            }
        }

        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);

            sender.Grid.CellHighlight.Mode = HighlightMode.None;

            // Не выбранные ячейки не перетягиваются
            if (e.Button != MouseButtons.Left || !sender.Grid.Selection.IsSelectedCell(sender.Grid.MouseDownPosition))
            {
                return;
            }
            m_mouseDownPoint = e.Location;
        }

        /// <summary>
        /// Обработка отпускания кнопки мыши
        /// </summary>
        /// <param name="sender">Ячейка, обрабатывающаяя событие</param>
        /// <param name="e">Параметры события</param>
        public override void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);

            // При отпускании клавиши мыши все моды выделения уходят в исходное состояние
            sender.Grid.CellHighlight.Mode = HighlightMode.None;

            // Разрешается перетаскивание ячеек
            m_mouseDownPoint = Point.Empty;
            sender.Grid.DragCellPosition = Position.Empty;
        }

        /// <summary>
        /// Обработка перемещения указателя мыши в пределах грида
        /// </summary>
        /// <param name="sender">Ячейка, обрабатывающаяя событие</param>
        /// <param name="e">Параметры события</param>
        public override void OnMouseMove(CellContext sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);

            // Поиск ячейки, начата операция перетаскивания
            // При обработке перемещения курсора перетягивание уже было начато
            if (sender.Grid.DragCellPosition.IsEmpty())
            {
                return;
            }

            // Длина области перетаскивания блока в пикселах
            const int DRAG_SPACE = 2;

            // Область для перетаскивания блока
            Rectangle dragRectangle = new Rectangle(m_mouseDownPoint.X - DRAG_SPACE, m_mouseDownPoint.Y - DRAG_SPACE, DRAG_SPACE * 2, DRAG_SPACE * 2);

            // Перетаскивание не начинается, пока указатель мыши находится в области перетаскивания
            if (dragRectangle.Contains(e.Location))
            {
                return;
            }

            // Ведется перетаскивание при непустом исходном диапазоне
            if (e.Button == MouseButtons.Left && !sender.Grid.HasEmptySelection())
            {
                // Перетягивается не ячейка, а диапазон в целом
                // Создаются исходные данные и выполняется перетягивание
                DragEventArgs dragCellCommandEventArgs = new DragEventArgs(new DataObject(),
                    0,
                    e.X,
                    e.Y,
                    DragDropEffects.All,
                    DragDropEffects.All);
                sender.Grid.CellHighlight.Mode = HighlightMode.CursorHighlight;

                // Обработка начала перетаскивания колекции ячеек
                sender.Grid.OnItemsDragStart(dragCellCommandEventArgs);

                sender.Grid.DoDragDrop(dragCellCommandEventArgs.Data, DragDropEffects.All);
            }
        }
    }
}
