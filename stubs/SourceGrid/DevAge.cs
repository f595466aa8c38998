/*
 * Stand-in for the grid's drawing library, own code written from its callers in src/: the value
 * event args, and the drawing basics (alignment, padding, border lines, anchors, the graphics
 * context with its brush cache and the measure context) that the visual elements use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevAge.ComponentModel
{
    /// <summary>
    /// Carries a value that the handlers may change.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        private object m_value;

        public ValueEventArgs(object a_value)
        {
            m_value = a_value;
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}

namespace DevAge.Drawing
{
    /// <summary>
    /// Where an element sits in its area: the value divided by 3 gives the row (top, middle,
    /// bottom), the remainder the column (left, center, right).
    /// </summary>
    public enum ContentAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    /// <summary>
    /// How a container places its elements (see Container).
    /// </summary>
    public enum ElementsDrawMode
    {
        Align,
        VerticalCenter
    }

    /// <summary>
    /// Space kept free inside an element's border.
    /// </summary>
    public struct Padding
    {
        public Padding(float a_left, float a_top, float a_right, float a_bottom)
        {
            Left = a_left;
            Top = a_top;
            Right = a_right;
            Bottom = a_bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }

    /// <summary>
    /// One line of a border: its colour and width in pixels.
    /// </summary>
    public struct BorderLine
    {
        public BorderLine(Color a_color, int a_width)
        {
            Color = a_color;
            Width = a_width;
        }

        public Color Color { get; }
        public int Width { get; }
    }

    /// <summary>
    /// The border of a rectangle, drawn inside its edges.
    /// </summary>
    public class RectangleBorder
    {
        private BorderLine m_leftRight;
        private BorderLine m_topBottom;

        /// <summary>
        /// The same line on all four sides.
        /// </summary>
        public RectangleBorder(BorderLine a_line)
            : this(a_line, a_line)
        {
        }

        /// <summary>
        /// One line for the left and right sides, another for the top and bottom sides.
        /// </summary>
        public RectangleBorder(BorderLine a_leftRight, BorderLine a_topBottom)
        {
            m_leftRight = a_leftRight;
            m_topBottom = a_topBottom;
        }

        /// <summary>
        /// The area left inside the border.
        /// </summary>
        internal RectangleF GetContentArea(RectangleF a_area)
        {
            return RectangleF.FromLTRB(a_area.Left + m_leftRight.Width, a_area.Top + m_topBottom.Width,
                a_area.Right - m_leftRight.Width, a_area.Bottom - m_topBottom.Width);
        }

        internal void Draw(GraphicsCache a_graphics, RectangleF a_area)
        {
            DrawLine(a_graphics, m_leftRight, new RectangleF(a_area.Left, a_area.Top, m_leftRight.Width, a_area.Height));
            DrawLine(a_graphics, m_leftRight, new RectangleF(a_area.Right - m_leftRight.Width, a_area.Top, m_leftRight.Width, a_area.Height));
            DrawLine(a_graphics, m_topBottom, new RectangleF(a_area.Left, a_area.Top, a_area.Width, m_topBottom.Width));
            DrawLine(a_graphics, m_topBottom, new RectangleF(a_area.Left, a_area.Bottom - m_topBottom.Width, a_area.Width, m_topBottom.Width));
        }

        private static void DrawLine(GraphicsCache a_graphics, BorderLine a_line, RectangleF a_strip)
        {
            if (a_line.Width > 0 && a_line.Color.A > 0)
            {
                a_graphics.Graphics.FillRectangle(a_graphics.BrushsCache.GetBrush(a_line.Color), a_strip);
            }
        }
    }

    /// <summary>
    /// Where an element is anchored in the area of its container.
    /// </summary>
    public class AnchorArea
    {
        private ContentAlignment m_alignment;

        /// <param name="a_alignment">Place of the element in the area</param>
        /// <param name="a_stretch">Kept for the callers; elements keep their measured size</param>
        public AnchorArea(ContentAlignment a_alignment, bool a_stretch)
        {
            m_alignment = a_alignment;
        }

        /// <summary>
        /// True for the alignments on the left side.
        /// </summary>
        internal bool IsLeft
        {
            get { return (int)m_alignment % 3 == 0; }
        }

        /// <summary>
        /// The rectangle of the given size placed in the area by the alignment.
        /// </summary>
        internal RectangleF Place(RectangleF a_area, SizeF a_size)
        {
            float x = a_area.X + (a_area.Width - a_size.Width) * ((int)m_alignment % 3) / 2f;
            float y = a_area.Y + (a_area.Height - a_size.Height) * ((int)m_alignment / 3) / 2f;
            return new RectangleF(x, y, a_size.Width, a_size.Height);
        }
    }

    /// <summary>
    /// The graphics an element draws on, with a cache of brushes.
    /// </summary>
    public class GraphicsCache : IDisposable
    {
        internal GraphicsCache(Graphics a_graphics)
        {
            Graphics = a_graphics;
            BrushsCache = new BrushsCache();
        }

        public Graphics Graphics { get; }

        public BrushsCache BrushsCache { get; }

        public void Dispose()
        {
            BrushsCache.Dispose();
        }
    }

    /// <summary>
    /// Solid brushes by colour, made once and disposed with the cache.
    /// </summary>
    public class BrushsCache : IDisposable
    {
        private Dictionary<Color, SolidBrush> m_brushes = new Dictionary<Color, SolidBrush>();

        internal BrushsCache()
        {
        }

        public SolidBrush GetBrush(Color a_color)
        {
            SolidBrush brush;
            if (!m_brushes.TryGetValue(a_color, out brush))
            {
                brush = new SolidBrush(a_color);
                m_brushes.Add(a_color, brush);
            }
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in m_brushes.Values)
            {
                brush.Dispose();
            }
            m_brushes.Clear();
        }
    }

    /// <summary>
    /// The graphics that elements are measured with.
    /// </summary>
    public class MeasureHelper
    {
        internal MeasureHelper(Graphics a_graphics)
        {
            Graphics = a_graphics;
        }

        public Graphics Graphics { get; }
    }
}
