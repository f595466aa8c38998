/*
 * Builds the visual for one block item from an ItemModelSimple. The item's UI text, an optional "=
 * value" line and a row of flag icons are stacked inside a padded container. Every item measures
 * to the fixed cell size of uicBlockListView, and it skips drawing when placed at negative
 * coordinates.
 */
using System;
using System.Collections.Generic;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Padding = DevAge.Drawing.Padding;
using TextRenderer = DevAge.Drawing.VisualElements.TextRenderer;


namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class VisualElementBlockItem : Container
    {
        private TextRenderer m_textElement;

        public TextRenderer TextElement
        {
            get { return m_textElement; }
            set { m_textElement = value; }
        }

        private TextRenderer m_valueElement;
        public TextRenderer ValueElement
        {
            get { return m_valueElement; }
            set { m_valueElement = value; }
        }

        private VisualElementFlags m_flagsElement;
        public VisualElementFlags FlagsElement
        {
            get { return m_flagsElement; }
            set { m_flagsElement = value; }
        }

        public VisualElementBlockItem(ItemModelSimple a_model)
            : this(a_model, ContentAlignment.TopCenter)
        { }

        public VisualElementBlockItem(ItemModelSimple a_model, ContentAlignment a_textAlighment)
        {
            Padding = new Padding(2, 2, 2, 2);
            ElementsDrawMode = ElementsDrawMode.VerticalCenter;

            // Each & is doubled, the escape Windows text drawing uses to show a literal ampersand
            // instead of a mnemonic prefix.
            TextElement = new TextRenderer(a_model.UiText.Replace("&", "&&"));
            TextElement.AnchorArea = new AnchorArea(a_textAlighment, false);
            TextElement.TextFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;

            // The value line is added only for a non-empty value. For Value "5" it reads "= 5".
            if (a_model.Value != String.Empty)
            {
                ValueElement = new TextRenderer("= " + a_model.Value);
                ValueElement.AnchorArea = new AnchorArea(a_textAlighment, false);
                ValueElement.TextFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
            }

            // The flags are anchored to the bottom, while the text lines use the alignment passed
            // in, TopCenter by default.
            FlagsElement = new VisualElementFlags(a_model.Flags);
            FlagsElement.AnchorArea = new AnchorArea(ContentAlignment.BottomCenter, false);
        }

        protected override IEnumerable<IVisualElement> GetElements()
        {
            // The elements are returned in the order text, value, flags, and any null element is
            // skipped.
            if (TextElement != null)
                yield return TextElement;

            if (ValueElement != null)
                yield return ValueElement;

            if (FlagsElement != null)
                yield return FlagsElement;
        }

        protected override System.Drawing.SizeF OnMeasureContent(MeasureHelper measure, System.Drawing.SizeF maxSize)
        {
            // Ignores the content and maxSize, so every block item takes the same cell size.
            return new System.Drawing.SizeF(uicBlockListView.CellWidth, uicBlockListView.CellHeight);
        }

        protected override void OnDrawContent(GraphicsCache graphics, System.Drawing.RectangleF area)
        {
            // An item whose area begins left of or above the origin draws nothing at all, not even
            // the part that would be visible.
            if (area.X < 0 || area.Y < 0)
                return;

            base.OnDrawContent(graphics, area);
        }

    }
}
