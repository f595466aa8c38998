/*
 * Lays out a model's flag images in a row, with a thin separator between neighbouring icons.
 */
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;


namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class VisualElementFlags : Container
    {
        /// <summary>
        /// A single static instance is added to every flags container, so all of them share one
        /// separator object.
        /// </summary>
        protected static VerticalSeparator m_separator = new VerticalSeparator(2, 16, new AnchorArea(ContentAlignment.MiddleLeft, false));

        public VisualElementFlags(IconListModel a_model)
        {
            AnchorArea = new AnchorArea(ContentAlignment.BottomCenter, false);
            ElementsDrawMode = ElementsDrawMode.VerticalCenter;

            foreach (Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models.Image flag in a_model)
            {
                var flagvisualelement = new DevAge.Drawing.VisualElements.Image(flag.ImageValue);
                flagvisualelement.AnchorArea = new AnchorArea(ContentAlignment.MiddleLeft, false);

                Elements.Add(flagvisualelement);

                // Compares by reference to the last flag, so no separator follows the last icon.
                // If that same flag object also appears earlier, no separator follows it there
                // either.
                if (a_model[a_model.Count - 1] != flag)
                    Elements.Add(m_separator);
            }

        }
    }
}
