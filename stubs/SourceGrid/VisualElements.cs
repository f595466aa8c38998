/*
 * Stand-in for the visual elements of the grid's drawing library, own code written from its
 * callers in src/: an element measures itself and draws its background, its content inside its
 * border and padding, then its border. A container lays out a list of elements; a text, an image
 * and a solid background are the simple elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevAge.Drawing.VisualElements
{
    /// <summary>
    /// An element that can be measured and drawn in an area.
    /// </summary>
    public interface IVisualElement
    {
        /// <summary>
        /// Where the element sits in its container; null fills the container's area.
        /// </summary>
        AnchorArea AnchorArea { get; }

        SizeF Measure(MeasureHelper a_measure, SizeF a_maxSize);

        void Draw(GraphicsCache a_graphics, RectangleF a_area);
    }

    /// <summary>
    /// Base of the elements: anchor, border and padding around a content.
    /// </summary>
    public abstract class VisualElementBase : IVisualElement
    {
        public AnchorArea AnchorArea { get; set; }

        public RectangleBorder Border { get; set; }

        public Padding Padding { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The size of the content with the padding and the border around it.
        /// </summary>
        public SizeF Measure(MeasureHelper a_measure, SizeF a_maxSize)
        {
            RectangleF outer = new RectangleF(PointF.Empty, a_maxSize);
            RectangleF inner = GetContentArea(outer);
            SizeF content = OnMeasureContent(a_measure, inner.Size);
            return new SizeF(content.Width + outer.Width - inner.Width, content.Height + outer.Height - inner.Height);
        }

        /// <summary>
        /// Draws the background over the whole area, the content inside the border and padding,
        /// then the border.
        /// </summary>
        public void Draw(GraphicsCache a_graphics, RectangleF a_area)
        {
            OnDraw(a_graphics, a_area);
            OnDrawContent(a_graphics, GetContentArea(a_area));
            if (Border != null)
            {
                Border.Draw(a_graphics, a_area);
            }
        }

        /// <summary>
        /// Draws the background of the whole area.
        /// </summary>
        protected virtual void OnDraw(GraphicsCache a_graphics, RectangleF a_area)
        {
        }

        /// <summary>
        /// Draws the content in the area inside the border and padding.
        /// </summary>
        protected virtual void OnDrawContent(GraphicsCache a_graphics, RectangleF a_area)
        {
        }

        protected virtual SizeF OnMeasureContent(MeasureHelper a_measure, SizeF a_maxSize)
        {
            return SizeF.Empty;
        }

        private RectangleF GetContentArea(RectangleF a_area)
        {
            if (Border != null)
            {
                a_area = Border.GetContentArea(a_area);
            }
            return RectangleF.FromLTRB(a_area.Left + Padding.Left, a_area.Top + Padding.Top,
                a_area.Right - Padding.Right, a_area.Bottom - Padding.Bottom);
        }
    }

    /// <summary>
    /// Lays out elements. Align: each element is placed in the area by its anchor (no anchor fills
    /// the area). VerticalCenter: the elements form rows stacked from top to bottom and centred
    /// vertically; a left-anchored element joins a row of left-anchored elements, side by side,
    /// any other element has a row of its own, placed by its anchor. A row wider than the area is
    /// narrowed to fit it.
    /// </summary>
    public class Container : VisualElementBase
    {
        private List<IVisualElement> m_elements = new List<IVisualElement>();

        public IList<IVisualElement> Elements
        {
            get { return m_elements; }
        }

        public ElementsDrawMode ElementsDrawMode { get; set; }

        /// <summary>
        /// The elements to lay out; by default the Elements list.
        /// </summary>
        protected virtual IEnumerable<IVisualElement> GetElements()
        {
            return m_elements;
        }

        protected override SizeF OnMeasureContent(MeasureHelper a_measure, SizeF a_maxSize)
        {
            SizeF size = SizeF.Empty;
            foreach (Row row in GetRows(a_measure, a_maxSize))
            {
                size.Width = Math.Max(size.Width, row.Width);
                size.Height = ElementsDrawMode == ElementsDrawMode.Align ? Math.Max(size.Height, row.Height) : size.Height + row.Height;
            }
            return size;
        }

        protected override void OnDrawContent(GraphicsCache a_graphics, RectangleF a_area)
        {
            List<Row> rows = GetRows(new MeasureHelper(a_graphics.Graphics), a_area.Size);
            float total = 0;
            foreach (Row row in rows)
            {
                total += row.Height;
            }

            float y = a_area.Top + Math.Max(0, (a_area.Height - total) / 2);
            foreach (Row row in rows)
            {
                if (ElementsDrawMode == ElementsDrawMode.Align)
                {
                    AnchorArea anchor = row.Elements[0].AnchorArea;
                    row.Elements[0].Draw(a_graphics, anchor == null ? a_area : anchor.Place(a_area, row.Sizes[0]));
                    continue;
                }

                float scale = row.Width > a_area.Width ? a_area.Width / row.Width : 1;
                float height = Math.Min(row.Height, a_area.Height);
                AnchorArea rowAnchor = row.Elements[0].AnchorArea;
                float x = rowAnchor == null ? a_area.Left : rowAnchor.Place(a_area, new SizeF(row.Width * scale, height)).X;
                for (int i = 0; i < row.Elements.Count; i++)
                {
                    float width = row.Sizes[i].Width * scale;
                    float elementHeight = Math.Min(row.Sizes[i].Height, height);
                    row.Elements[i].Draw(a_graphics, new RectangleF(x, y + (height - elementHeight) / 2, width, elementHeight));
                    x += width;
                }
                y += height;
            }
        }

        /// <summary>
        /// Measures the elements and groups them in rows (one element per row in Align mode).
        /// </summary>
        private List<Row> GetRows(MeasureHelper a_measure, SizeF a_maxSize)
        {
            List<Row> rows = new List<Row>();
            foreach (IVisualElement element in GetElements())
            {
                bool left = ElementsDrawMode == ElementsDrawMode.VerticalCenter && element.AnchorArea != null && element.AnchorArea.IsLeft;
                if (rows.Count == 0 || !left || !rows[rows.Count - 1].Left)
                {
                    rows.Add(new Row { Left = left });
                }

                Row row = rows[rows.Count - 1];
                SizeF size = element.Measure(a_measure, a_maxSize);
                row.Elements.Add(element);
                row.Sizes.Add(size);
                row.Width += size.Width;
                row.Height = Math.Max(row.Height, size.Height);
            }
            return rows;
        }

        /// <summary>
        /// Elements laid out side by side, with their measured sizes.
        /// </summary>
        private class Row
        {
            public List<IVisualElement> Elements { get; } = new List<IVisualElement>();
            public List<SizeF> Sizes { get; } = new List<SizeF>();
            public float Width { get; set; }
            public float Height { get; set; }
            public bool Left { get; set; }
        }
    }

    /// <summary>
    /// A text, drawn and measured with the Windows Forms text renderer.
    /// </summary>
    public class TextRenderer : VisualElementBase
    {
        private string m_value;

        public TextRenderer(string a_value)
        {
            m_value = a_value;
            ForeColor = Color.Black;
        }

        public TextFormatFlags TextFormatFlags { get; set; }

        /// <summary>
        /// Font of the text; null takes the default font.
        /// </summary>
        internal Font Font { get; set; }

        internal Color ForeColor { get; set; }

        protected override SizeF OnMeasureContent(MeasureHelper a_measure, SizeF a_maxSize)
        {
            Size size = System.Windows.Forms.TextRenderer.MeasureText(a_measure.Graphics, m_value, GetFont(),
                Size.Ceiling(a_maxSize), TextFormatFlags);
            return new SizeF(Math.Min(size.Width, a_maxSize.Width), size.Height);
        }

        protected override void OnDrawContent(GraphicsCache a_graphics, RectangleF a_area)
        {
            System.Windows.Forms.TextRenderer.DrawText(a_graphics.Graphics, m_value, GetFont(), Rectangle.Round(a_area),
                ForeColor, TextFormatFlags);
        }

        private Font GetFont()
        {
            return Font ?? Control.DefaultFont;
        }
    }

    /// <summary>
    /// An image at its own size.
    /// </summary>
    public class Image : VisualElementBase
    {
        private System.Drawing.Image m_value;

        public Image(System.Drawing.Image a_value)
        {
            m_value = a_value;
        }

        protected override SizeF OnMeasureContent(MeasureHelper a_measure, SizeF a_maxSize)
        {
            return m_value == null ? SizeF.Empty : (SizeF)m_value.Size;
        }

        protected override void OnDrawContent(GraphicsCache a_graphics, RectangleF a_area)
        {
            if (m_value != null)
            {
                a_graphics.Graphics.DrawImage(m_value, new RectangleF(a_area.Location, m_value.Size));
            }
        }
    }

    /// <summary>
    /// A background filled with one colour (none while the colour is empty).
    /// </summary>
    public class BackgroundSolid : VisualElementBase
    {
        public Color BackColor { get; set; }

        protected override void OnDraw(GraphicsCache a_graphics, RectangleF a_area)
        {
            if (BackColor.A > 0)
            {
                a_graphics.Graphics.FillRectangle(a_graphics.BrushsCache.GetBrush(BackColor), a_area);
            }
        }
    }
}
