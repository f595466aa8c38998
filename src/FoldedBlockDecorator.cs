/*
 * Paints a translucent green band across all columns of each visible non-fixed grid row whose Tag
 * is a folded domBlock.
 */
using System;
using System.Drawing;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class FoldedBlockDecorator : Veltelio.Postprocessor.Controls.SourceGrid.Decorators.DecoratorBase
    {
        /// <summary>
        /// Always reports an intersection, so Draw runs for any painted range and checks the rows
        /// itself.
        /// </summary>
        public override bool IntersectWith(Range range)
        {
            return true;
        }

        public override void Draw(RangePaintEventArgs e)
        {
            foreach (int row in e.Grid.GetVisibleRows(true))
            {
                // Skips fixed rows. With FixedRows set to 1, row 0 is skipped.
                if (row > e.Grid.FixedRows - 1)
                {
                    domBlock block = e.Grid.Rows[row].Tag as domBlock;
                    if (block != null && block.IsFolded)
                    {
                        Rectangle rect = e.Grid.RangeToRectangle(new Range(row, 0, row, e.Grid.Columns.Count - 1));
                        if (rect != Rectangle.Empty)
                        {
                            // An alpha of 50 out of 255 leaves the cell contents visible under the
                            // green fill, and the brush is disposed after each row.
                            using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, 0, 255, 0)))
                            {
                                e.GraphicsCache.Graphics.FillRectangle(brush, rect);
                            }
                        }
                    }
                }
            }
        }
    }
}
