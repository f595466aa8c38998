/*
 * Builds the visuals for a list of block items, one VisualElementBlockItem per model entry, each
 * separated from the next by a line.
 */
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class VisualElementItemList : Container
    {
        public VisualElementItemList(ItemListModel a_model)
        {
            Padding = new Padding(0, 0, 0, 0);
            ElementsDrawMode = ElementsDrawMode.VerticalCenter;

            foreach (ItemModelSimple blockitem in a_model)
            {
                VisualElementBlockItem blockVisualItem = new VisualElementBlockItem(blockitem);

                blockVisualItem.AnchorArea = new AnchorArea(ContentAlignment.MiddleLeft, false);

                // Every item except the last gets a 1-pixel border in colour (75,75,150), paired
                // with an invisible zero-width line. The reference check skips any entry that is
                // the same object as the last item.
                if (blockitem != a_model[a_model.Count - 1])
                {
                    BorderLine lines = new BorderLine(System.Drawing.Color.FromArgb(75, 75, 150), 1);
                    BorderLine nolines = new BorderLine(System.Drawing.Color.Transparent, 0);
                    blockVisualItem.Border = new RectangleBorder(lines, nolines);
                }

                Elements.Add(blockVisualItem);
            }
        }
    }
}
