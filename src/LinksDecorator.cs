/*
 * Highlights each visible parameter cell that one of the active cell's links points to, using one
 * background color for positive links and another for negative links. A cell matches when its
 * domBlockItemParameter reference equals the link's reference. It must also be in the same long
 * block as the active item, as judged by the grid's Tag acting as an IBlockAggregator.
 */
using System;
using System.Drawing;
using System.Linq;
using Veltelio.Postprocessor.Controls.SourceGrid.Decorators;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Dom.Fundamental;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Класс декоратора для выделения параметров по связям с активным параметром
    /// </summary>
    public class LinksDecorator: DecoratorBase
    {
        public LinksDecorator(uicBlockListView a_blockListView)
        {
            m_blockListView = a_blockListView;
        }

        /// <summary>
        /// Always true, so the highlighting is redrawn for any painted range.
        /// </summary>
        public override bool IntersectWith(Range range)
        {
            return true;
        }

        /// <summary>
        /// The work grows as links times visible rows times cells per row, because each link
        /// rescans all visible rows.
        /// </summary>
        public override void Draw(RangePaintEventArgs e)
        {
            // When the active position holds no ItemCell, nothing is drawn.
            ItemCell activeCell = e.Grid.GetCell(e.Grid.Selection.ActivePosition) as ItemCell;

            if (activeCell == null)
            {
                return;
            }

            ILinkable activeParam = activeCell.Tag as ILinkable;

            // Подсветка не нужна для неактивного элемента
            if (activeParam == null || activeParam.Links.Count == 0)
            {
                return;
            }

            // Перебираются все связи активной ячейки
            foreach (domLink link in activeParam.Links.Values)
            {
                // Перебираются все строки в области видимости
                foreach (int rowNumber in e.Grid.GetVisibleRows(true))
                {
                    // Перебираются все ячейки в строке
                    foreach (Cell cell in e.Grid.GetCellsAtRow(rowNumber))
                    {
                        // Проверяется ссылка на параметр в ячейке на соответствие ссылке связи
                        if (cell.Tag != null && cell.Tag is domBlockItemParameter &&
                            (e.Grid.Tag as IBlockAggregator).AreItemsInOneLongBlock(cell.Tag as domBlockItemBase, activeParam as domBlockItemBase) &&
                            (cell.Tag as domBlockItemParameter).Reference == link.Reference)
                        {
                            // The rectangle comes from the cell's own row and column index, and
                            // the brushes come from the shared cache, so nothing is disposed here.
                            e.GraphicsCache.Graphics.FillRectangle(
                                link.Positive ? e.GraphicsCache.BrushsCache.GetBrush(
                                VisualStyles.PositiveLinkedItem.BackColor) :
                                e.GraphicsCache.BrushsCache.GetBrush(
                                VisualStyles.NegativeLinkedItem.BackColor),
                                e.Grid.PositionToRectangle(
                                new Position(cell.Row.Index, cell.Column.Index)));
                        }
                    }
                }
            }
        }

        private uicBlockListView m_blockListView;
    }
}
