/*
 * Stand-in for the grid control, own code written from its callers in src/: positions, ranges,
 * the cell context handed to controllers, the paint and focus event args, the highlight of the
 * active cell and the grid's option enums.
 */
using System;
using System.Drawing;
using DevAge.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Selection;

namespace Veltelio.Postprocessor.Controls.SourceGrid
{
    /// <summary>
    /// A row and column of the grid; Empty is (-1, -1).
    /// </summary>
    public struct Position
    {
        public static readonly Position Empty = new Position(-1, -1);

        public Position(int a_row, int a_column)
        {
            Row = a_row;
            Column = a_column;
        }

        public int Row { get; }
        public int Column { get; }

        public bool IsEmpty()
        {
            return this == Empty;
        }

        public static bool operator ==(Position a_first, Position a_second)
        {
            return a_first.Row == a_second.Row && a_first.Column == a_second.Column;
        }

        public static bool operator !=(Position a_first, Position a_second)
        {
            return !(a_first == a_second);
        }

        public override bool Equals(object a_other)
        {
            return a_other is Position && this == (Position)a_other;
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Column;
        }
    }

    /// <summary>
    /// A rectangle of cells from Start to End, as given.
    /// </summary>
    public struct Range
    {
        public Range(int a_startRow, int a_startColumn, int a_endRow, int a_endColumn)
            : this(new Position(a_startRow, a_startColumn), new Position(a_endRow, a_endColumn))
        {
        }

        public Range(Position a_start, Position a_end)
        {
            Start = a_start;
            End = a_end;
        }

        public Position Start { get; }
        public Position End { get; }

        /// <summary>
        /// The smallest range holding both ranges, with Start at the top left.
        /// </summary>
        public static Range GetBounds(Range a_first, Range a_second)
        {
            return new Range(
                Math.Min(Math.Min(a_first.Start.Row, a_first.End.Row), Math.Min(a_second.Start.Row, a_second.End.Row)),
                Math.Min(Math.Min(a_first.Start.Column, a_first.End.Column), Math.Min(a_second.Start.Column, a_second.End.Column)),
                Math.Max(Math.Max(a_first.Start.Row, a_first.End.Row), Math.Max(a_second.Start.Row, a_second.End.Row)),
                Math.Max(Math.Max(a_first.Start.Column, a_first.End.Column), Math.Max(a_second.Start.Column, a_second.End.Column)));
        }
    }

    /// <summary>
    /// Cells in reading order from Start to End: the rest of the start row, the whole rows between
    /// and the end row up to End. Converts to and from a Range with the same ends.
    /// </summary>
    public struct StreamRange
    {
        public static readonly StreamRange Empty = new StreamRange(Position.Empty, Position.Empty);

        public StreamRange(int a_startRow, int a_startColumn, int a_endRow, int a_endColumn)
            : this(new Position(a_startRow, a_startColumn), new Position(a_endRow, a_endColumn))
        {
        }

        public StreamRange(Position a_start, Position a_end)
        {
            Start = a_start;
            End = a_end;
        }

        public Position Start { get; }
        public Position End { get; }

        public bool IsEmpty()
        {
            return Start.IsEmpty() || End.IsEmpty();
        }

        public static implicit operator Range(StreamRange a_range)
        {
            return new Range(a_range.Start, a_range.End);
        }

        public static implicit operator StreamRange(Range a_range)
        {
            return new StreamRange(a_range.Start, a_range.End);
        }

        /// <summary>
        /// The same range with Start not after End.
        /// </summary>
        internal StreamRange Normalize()
        {
            return Compare(Start, End) <= 0 ? this : new StreamRange(End, Start);
        }

        internal bool Contains(Position a_position)
        {
            return !IsEmpty() && Compare(Start, a_position) <= 0 && Compare(a_position, End) <= 0;
        }

        private static int Compare(Position a_first, Position a_second)
        {
            return a_first.Row != a_second.Row ? a_first.Row.CompareTo(a_second.Row) : a_first.Column.CompareTo(a_second.Column);
        }
    }

    /// <summary>
    /// A position of a grid and the cell there (null for none), handed to the controllers.
    /// </summary>
    public class CellContext
    {
        public CellContext(Grid a_grid, Position a_position, Cell a_cell)
        {
            Grid = a_grid;
            Position = a_position;
            Cell = a_cell;
        }

        public Grid Grid { get; }
        public Position Position { get; }
        public Cell Cell { get; }
    }

    /// <summary>
    /// What a decorator draws with.
    /// </summary>
    public class RangePaintEventArgs : EventArgs
    {
        internal RangePaintEventArgs(Grid a_grid, GraphicsCache a_graphicsCache)
        {
            Grid = a_grid;
            GraphicsCache = a_graphicsCache;
        }

        public Grid Grid { get; }
        public GraphicsCache GraphicsCache { get; }
    }

    public delegate void ChangeActivePositionEventHandler(SelectionBase sender, ChangeActivePositionEventArgs e);

    /// <summary>
    /// The position that got the focus.
    /// </summary>
    public class ChangeActivePositionEventArgs : EventArgs
    {
        public ChangeActivePositionEventArgs(Position a_position)
        {
            Position = a_position;
        }

        public Position Position { get; }
    }

    /// <summary>
    /// Which cell the highlight marks.
    /// </summary>
    public enum HighlightMode
    {
        /// <summary>No cell.</summary>
        None,
        /// <summary>The focused cell.</summary>
        Always,
        /// <summary>The cell under the mouse (while dragging, the drop target).</summary>
        CursorHighlight
    }

    /// <summary>
    /// A fill and a border painted over one cell, after the selection.
    /// </summary>
    public class CellHighlight
    {
        public Color BackColor { get; set; }
        public RectangleBorder Border { get; set; }
        public HighlightMode Mode { get; set; } = HighlightMode.Always;
    }

    /// <summary>
    /// How the mouse wheel scrolls: by whole rows.
    /// </summary>
    public enum MouseScrollMode
    {
        Cell
    }

    /// <summary>
    /// How the focused cell is marked; the stand-in marks it only through the CellHighlight.
    /// </summary>
    public enum FocusStyle
    {
        None
    }

    /// <summary>
    /// How cells are kept: here always per row.
    /// </summary>
    public enum CellOptimizeMode
    {
        ForRowsUsingRow
    }

    /// <summary>
    /// What can be selected: one cell, or a stream range (Selection is then a StreamSelection).
    /// </summary>
    public enum GridSelectionMode
    {
        Cell,
        Stream
    }

    /// <summary>
    /// What starts a cell's editor.
    /// </summary>
    [Flags]
    public enum EditableMode
    {
        None = 0,
        DoubleClick = 1,
        F2Key = 2,
        AnyKey = 4,
        AnyKeyOrDoubleClick = AnyKey | DoubleClick
    }
}
