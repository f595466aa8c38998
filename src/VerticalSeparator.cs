/*
 * A visual element that measures to a fixed width and height and paints nothing, so it only
 * reserves space. VisualElementFlags places it between flag icons.
 */
using System.Drawing;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    public class VerticalSeparator : VisualElementBase
    {
        private int m_width;
        private int m_height;
        private Color m_color = Color.Transparent;

        public VerticalSeparator(int a_width, int a_height, AnchorArea a_anchorArea)
        {
            m_width = a_width;
            m_height = a_height;
            AnchorArea = a_anchorArea;
        }

        /// <summary>
        /// Copies the size, colour and anchor of another separator.
        /// </summary>
        public VerticalSeparator(VerticalSeparator a_other)
        {
            m_width = a_other.Width;
            m_height = a_other.Height;
            m_color = a_other.Color;
            AnchorArea = a_other.AnchorArea;
        }

        public int Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public int Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public override object Clone()
        {
            return this;
        }

        /// <summary>
        /// Draws nothing, so only the measured size affects the layout.
        /// </summary>
        protected override void OnDraw(GraphicsCache graphics, RectangleF area)
        {
        }

        /// <summary>
        /// Returns the set size whatever maxSize is. The flag separator, for example, always
        /// measures 2 by 16.
        /// </summary>
        protected override SizeF OnMeasureContent(MeasureHelper measure, SizeF maxSize)
        {
            return new SizeF(m_width, m_height);
        }
    }
}
