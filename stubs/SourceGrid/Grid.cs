/*
 * Stand-in for the grid control, own code written from its callers in src/. Cells sit on rows and
 * columns of set sizes; a cell may span columns to its right, and a covered position answers with
 * the spanning cell. Fixed rows and columns stay in place while the others scroll by whole rows
 * (counting the rows that take space) and columns; hidden rows take no space. Painting draws each
 * shown cell through its view, then the decorators, the selection and the highlight. Mouse, key
 * and drag input goes with a CellContext to the controllers of the Controller list before the grid
 * raises its own event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevAge.ComponentModel;
using DevAge.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid.Decorators;
using Veltelio.Postprocessor.Controls.SourceGrid.Selection;

namespace Veltelio.Postprocessor.Controls.SourceGrid
{
    /// <summary>
    /// Base of the grid: fixed rows and columns, the selection and the controls linked to cells.
    /// </summary>
    public abstract class GridVirtual : CustomScrollControl
    {
        private int m_fixedRows;
        private int m_fixedColumns;

        protected GridVirtual()
        {
            LinkedControls = new LinkedControlsList(this);
        }

        /// <summary>
        /// Count of the rows at the top that do not scroll.
        /// </summary>
        public int FixedRows
        {
            get { return m_fixedRows; }
            set
            {
                m_fixedRows = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// Count of the columns on the left that do not scroll.
        /// </summary>
        public int FixedColumns
        {
            get { return m_fixedColumns; }
            set
            {
                m_fixedColumns = value;
                PerformLayout();
            }
        }

        public SelectionBase Selection { get; protected set; }

        public LinkedControlsList LinkedControls { get; }
    }

    /// <summary>
    /// Controls shown over cells: a cell's editor while it edits.
    /// </summary>
    public class LinkedControlsList
    {
        private GridVirtual m_grid;
        private List<Control> m_controls = new List<Control>();

        internal LinkedControlsList(GridVirtual a_grid)
        {
            m_grid = a_grid;
        }

        internal void Add(Control a_control)
        {
            m_controls.Add(a_control);
            m_grid.Controls.Add(a_control);
        }

        internal void Remove(Control a_control)
        {
            m_controls.Remove(a_control);
            m_grid.Controls.Remove(a_control);
        }

        /// <summary>
        /// Takes every linked control off the grid.
        /// </summary>
        public void RemoveAll()
        {
            foreach (Control control in m_controls.ToArray())
            {
                Remove(control);
            }
        }
    }

    /// <summary>
    /// Base of the row collection: suspends the grid's layout while many rows change.
    /// </summary>
    public class RowsBase
    {
        private Control m_grid;

        internal RowsBase(Control a_grid)
        {
            m_grid = a_grid;
        }

        public void SuspendLayout()
        {
            m_grid.SuspendLayout();
        }

        public void ResumeLayout()
        {
            m_grid.ResumeLayout();
        }
    }

    /// <summary>
    /// The controllers that get the grid's input, in order. Where a CellEventDispatcher stands,
    /// the controllers of the context's cell get the call.
    /// </summary>
    public class GridController
    {
        private List<ControllerBase> m_controllers = new List<ControllerBase>();

        public void AddController(ControllerBase a_controller)
        {
            m_controllers.Add(a_controller);
        }

        /// <summary>
        /// Removes the controller; null or a controller not in the list is ignored.
        /// </summary>
        public void RemoveController(ControllerBase a_controller)
        {
            m_controllers.Remove(a_controller);
        }

        /// <summary>
        /// The first controller of the type, or null.
        /// </summary>
        public ControllerBase FindController(Type a_type)
        {
            return m_controllers.Find(a_type.IsInstanceOfType);
        }

        public void OnValueChanging(CellContext a_context, ValueEventArgs e)
        {
            Dispatch(a_context, a_controller => a_controller.OnValueChanging(a_context, e));
        }

        public void OnValueChanged(CellContext a_context, EventArgs e)
        {
            Dispatch(a_context, a_controller => a_controller.OnValueChanged(a_context, e));
        }

        internal void Dispatch(CellContext a_context, Action<ControllerBase> a_call)
        {
            foreach (ControllerBase controller in m_controllers.ToArray())
            {
                if (!(controller is CellEventDispatcher))
                {
                    a_call(controller);
                }
                else if (a_context.Cell != null)
                {
                    foreach (ControllerBase cellController in a_context.Cell.Controllers)
                    {
                        a_call(cellController);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The grid with its cells, rows and columns.
    /// </summary>
    public class Grid : GridVirtual
    {
        /// <summary>
        /// A row: its height, visibility and tag, and the cells placed on it by start column.
        /// </summary>
        public class GridRow
        {
            private Grid m_grid;
            private int m_height = 20;
            private bool m_visible = true;

            internal GridRow(Grid a_grid, int a_index)
            {
                m_grid = a_grid;
                Index = a_index;
            }

            public int Index { get; internal set; }

            public object Tag { get; set; }

            public int Height
            {
                get { return m_height; }
                set
                {
                    if (m_height != value)
                    {
                        m_height = value;
                        m_grid.PerformLayout();
                    }
                }
            }

            /// <summary>
            /// A hidden row takes no space.
            /// </summary>
            public bool Visible
            {
                get { return m_visible; }
                set
                {
                    if (m_visible != value)
                    {
                        m_visible = value;
                        m_grid.PerformLayout();
                    }
                }
            }

            /// <summary>
            /// The cells by the column they start at; null where none starts.
            /// </summary>
            internal List<Cell> Cells { get; } = new List<Cell>();
        }

        /// <summary>
        /// The rows of the grid.
        /// </summary>
        public class GridRows : RowsBase
        {
            private Grid m_grid;
            private List<GridRow> m_rows = new List<GridRow>();

            internal GridRows(Grid a_grid)
                : base(a_grid)
            {
                m_grid = a_grid;
            }

            /// <summary>
            /// The row at the index, or null outside the grid.
            /// </summary>
            public GridRow this[int a_index]
            {
                get { return a_index >= 0 && a_index < m_rows.Count ? m_rows[a_index] : null; }
            }

            public int Count
            {
                get { return m_rows.Count; }
            }

            /// <summary>
            /// Inserts an empty row; the rows from the index on move down with their cells.
            /// </summary>
            public void Insert(int a_index)
            {
                m_rows.Insert(a_index, new GridRow(m_grid, a_index));
                for (int i = a_index; i < m_rows.Count; i++)
                {
                    m_rows[i].Index = i;
                }
                m_grid.PerformLayout();
            }

            public void Clear()
            {
                SetCount(0);
            }

            internal void SetCount(int a_count)
            {
                while (m_rows.Count < a_count)
                {
                    m_rows.Add(new GridRow(m_grid, m_rows.Count));
                }
                m_rows.RemoveRange(a_count, m_rows.Count - a_count);
                m_grid.PerformLayout();
            }
        }

        /// <summary>
        /// A column and its width.
        /// </summary>
        public class GridColumn
        {
            private Grid m_grid;
            private int m_width = 50;

            internal GridColumn(Grid a_grid, int a_index)
            {
                m_grid = a_grid;
                Index = a_index;
            }

            public int Index { get; }

            public int Width
            {
                get { return m_width; }
                set
                {
                    m_width = value;
                    m_grid.PerformLayout();
                }
            }
        }

        /// <summary>
        /// The columns of the grid.
        /// </summary>
        public class GridColumns
        {
            private Grid m_grid;
            private List<GridColumn> m_columns = new List<GridColumn>();

            internal GridColumns(Grid a_grid)
            {
                m_grid = a_grid;
            }

            public GridColumn this[int a_index]
            {
                get { return m_columns[a_index]; }
            }

            public int Count
            {
                get { return m_columns.Count; }
            }

            public void Clear()
            {
                SetCount(0);
            }

            /// <summary>
            /// Adds or removes columns at the end; cells past the last column are dropped.
            /// </summary>
            internal void SetCount(int a_count)
            {
                while (m_columns.Count < a_count)
                {
                    m_columns.Add(new GridColumn(m_grid, m_columns.Count));
                }
                m_columns.RemoveRange(a_count, m_columns.Count - a_count);
                for (int i = 0; i < m_grid.RowsCount; i++)
                {
                    List<Cell> cells = m_grid.Rows[i].Cells;
                    cells.RemoveRange(Math.Min(a_count, cells.Count), Math.Max(cells.Count - a_count, 0));
                }
                m_grid.PerformLayout();
            }
        }

        private Position m_mouseCellPosition = Position.Empty;
        private GridSelectionMode m_selectionMode;
        private ToolTip m_toolTip = new ToolTip();
        private string m_toolTipText = string.Empty;

        public Grid()
        {
            Rows = new GridRows(this);
            Columns = new GridColumns(this);
            SelectionMode = GridSelectionMode.Cell;
        }

        /// <summary>
        /// Raised by OnItemsDragStart, before the drag of the selected cells begins.
        /// </summary>
        public event DragEventHandler ItemsDragStart;

        #region Cells, rows and columns

        public GridRows Rows { get; }

        public GridColumns Columns { get; }

        public int RowsCount
        {
            get { return Rows.Count; }
            set { Rows.SetCount(value); }
        }

        public int ColumnsCount
        {
            get { return Columns.Count; }
            set { Columns.SetCount(value); }
        }

        /// <summary>
        /// The cell covering the position (null outside the grid or where there is none); setting
        /// places a cell starting at the position, replacing the one there.
        /// </summary>
        public Cell this[int a_row, int a_column]
        {
            get { return GetCell(a_row, a_column); }
            set
            {
                GridRow row = Rows[a_row];
                while (row.Cells.Count <= a_column)
                {
                    row.Cells.Add(null);
                }
                row.Cells[a_column] = value;
                if (value != null)
                {
                    value.Place(this, row, Columns[a_column]);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The cell covering the position: the nearest cell starting at or left of it, when its
        /// span reaches it; null outside the grid or where there is none.
        /// </summary>
        public Cell GetCell(int a_row, int a_column)
        {
            if (a_row < 0 || a_row >= RowsCount || a_column < 0 || a_column >= ColumnsCount)
            {
                return null;
            }

            List<Cell> cells = Rows[a_row].Cells;
            for (int i = Math.Min(a_column, cells.Count - 1); i >= 0; i--)
            {
                if (cells[i] != null)
                {
                    return i + cells[i].ColumnSpan > a_column ? cells[i] : null;
                }
            }
            return null;
        }

        public Cell GetCell(Position a_position)
        {
            return GetCell(a_position.Row, a_position.Column);
        }

        /// <summary>
        /// The cells placed on the row, each once, from left to right.
        /// </summary>
        public Cell[] GetCellsAtRow(int a_row)
        {
            GridRow row = Rows[a_row];
            return row == null ? new Cell[0] : row.Cells.Take(ColumnsCount).Where(a_cell => a_cell != null).ToArray();
        }

        /// <summary>
        /// The indexes of the rows shown on screen, the fixed ones first when asked for.
        /// </summary>
        public List<int> GetVisibleRows(bool a_includeFixed)
        {
            int[] heights = GetRowSizes();
            List<int> rows = new List<int>();
            for (int i = 0; a_includeFixed && i < Math.Min(FixedRows, heights.Length); i++)
            {
                if (heights[i] > 0)
                {
                    rows.Add(i);
                }
            }

            int space = GetScrollableArea().Height;
            for (int i = GetFirstScrollRow(heights); i < heights.Length && space > 0; i++)
            {
                if (heights[i] > 0)
                {
                    rows.Add(i);
                    space -= heights[i];
                }
            }
            return rows;
        }

        #endregion

        #region Options and state

        public GridController Controller { get; } = new GridController();

        /// <summary>
        /// Drawn in order after the cells.
        /// </summary>
        public List<DecoratorBase> Decorators { get; } = new List<DecoratorBase>();

        public CellHighlight CellHighlight { get; set; } = new CellHighlight();

        /// <summary>
        /// Setting makes a new Selection: a StreamSelection for Stream.
        /// </summary>
        public GridSelectionMode SelectionMode
        {
            get { return m_selectionMode; }
            set
            {
                m_selectionMode = value;
                Selection = value == GridSelectionMode.Stream ? new StreamSelection(this) : new SelectionBase(this);
            }
        }

        public CellOptimizeMode OptimizeMode { get; set; }

        public MouseScrollMode MouseScrollMode { get; set; }

        /// <summary>
        /// The position of the last mouse down (Position.Empty outside the cells).
        /// </summary>
        public Position MouseDownPosition { get; private set; } = Position.Empty;

        /// <summary>
        /// The position under the mouse (Position.Empty outside the cells).
        /// </summary>
        public Position MouseCellPosition
        {
            get { return m_mouseCellPosition; }
        }

        /// <summary>
        /// The position a drag of the selected cells may start from (set by the DragDrop controller
        /// on a mouse down on a selected cell), Position.Empty when none.
        /// </summary>
        public Position DragCellPosition { get; set; } = Position.Empty;

        public Cursor NormalCursor { get; set; } = Cursors.Default;

        /// <summary>
        /// The point the grid scrolls towards while auto-scrolling; the stand-in does not
        /// auto-scroll, so it is always empty.
        /// </summary>
        public Point NavigateScrollPosition
        {
            get { return Point.Empty; }
        }

        /// <summary>
        /// The grid's tooltip text.
        /// </summary>
        public string ToolTipText
        {
            get { return m_toolTipText; }
            set
            {
                m_toolTipText = value ?? string.Empty;
                m_toolTip.SetToolTip(this, m_toolTipText);
            }
        }

        public bool HasEmptySelection()
        {
            return Selection.SelectedStream.IsEmpty();
        }

        /// <summary>
        /// Raises ItemsDragStart.
        /// </summary>
        public void OnItemsDragStart(DragEventArgs e)
        {
            ItemsDragStart?.Invoke(this, e);
        }

        /// <summary>
        /// Starts a drag only while a mouse button is really held: input made up by code (as in
        /// tests) drags nothing, as the drag would wait for a real button release. The drag takes
        /// the mouse up that ends the press, so the drag position is cleared after it.
        /// </summary>
        public new DragDropEffects DoDragDrop(object a_data, DragDropEffects a_allowedEffects)
        {
            if (Control.MouseButtons == MouseButtons.None)
            {
                return DragDropEffects.None;
            }
            DragDropEffects effects = base.DoDragDrop(a_data, a_allowedEffects);
            DragCellPosition = Position.Empty;
            return effects;
        }

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Geometry

        /// <summary>
        /// The area where the scrolling cells are shown.
        /// </summary>
        public Rectangle GetScrollableArea()
        {
            Rectangle area = GetContentArea();
            return Rectangle.FromLTRB(Math.Min(area.Left + GetFixedSize(GetColumnSizes(), FixedColumns), area.Right),
                Math.Min(area.Top + GetFixedSize(GetRowSizes(), FixedRows), area.Bottom), area.Right, area.Bottom);
        }

        /// <summary>
        /// The area of the fixed columns below the fixed rows.
        /// </summary>
        public Rectangle GetFixedLeftArea()
        {
            Rectangle area = GetContentArea();
            Rectangle scrollable = GetScrollableArea();
            return Rectangle.FromLTRB(area.Left, scrollable.Top, scrollable.Left, area.Bottom);
        }

        /// <summary>
        /// The rectangle of the cell at the position (the whole span), or of the position when no
        /// cell is there; empty for a hidden row or outside the grid.
        /// </summary>
        public Rectangle PositionToRectangle(Position a_position)
        {
            Cell cell = GetCell(a_position);
            return RangeToRectangle(cell != null ? cell.Range : new Range(a_position, a_position));
        }

        /// <summary>
        /// The rectangle of the range's cells in client coordinates, empty when it takes no space.
        /// </summary>
        public Rectangle RangeToRectangle(Range a_range)
        {
            Range range = Range.GetBounds(a_range, a_range);
            int startRow = Math.Max(range.Start.Row, 0);
            int startColumn = Math.Max(range.Start.Column, 0);
            int endRow = Math.Min(range.End.Row, RowsCount - 1);
            int endColumn = Math.Min(range.End.Column, ColumnsCount - 1);
            if (startRow > endRow || startColumn > endColumn)
            {
                return Rectangle.Empty;
            }

            Rectangle area = GetContentArea();
            int[] heights = GetRowSizes();
            int[] widths = GetColumnSizes();
            int firstRow = GetFirstScrollRow(heights);
            int firstColumn = FixedColumns + HScrollBar.Value;
            Rectangle rectangle = Rectangle.FromLTRB(
                area.Left + GetOffset(widths, FixedColumns, firstColumn, startColumn),
                area.Top + GetOffset(heights, FixedRows, firstRow, startRow),
                area.Left + GetOffset(widths, FixedColumns, firstColumn, endColumn) + widths[endColumn],
                area.Top + GetOffset(heights, FixedRows, firstRow, endRow) + heights[endRow]);
            return rectangle.Width > 0 && rectangle.Height > 0 ? rectangle : Rectangle.Empty;
        }

        public void InvalidateCell(Position a_position)
        {
            Invalidate(PositionToRectangle(a_position));
        }

        public void InvalidateCell(ICell a_cell)
        {
            Cell cell = a_cell as Cell;
            if (cell != null && cell.Grid == this)
            {
                InvalidateCell(cell.Range.Start);
            }
        }

        public void InvalidateRange(Range a_range)
        {
            Invalidate(RangeToRectangle(a_range));
        }

        /// <summary>
        /// True when the position lies inside the grid.
        /// </summary>
        internal bool Contains(Position a_position)
        {
            return a_position.Row >= 0 && a_position.Row < RowsCount && a_position.Column >= 0 && a_position.Column < ColumnsCount;
        }

        /// <summary>
        /// Scrolls row by row and column by column until the position is shown, when it lies in
        /// the scrolling part.
        /// </summary>
        internal void ShowCell(Position a_position)
        {
            Rectangle area = GetScrollableArea();
            Rectangle cell = PositionToRectangle(a_position);
            while (a_position.Row >= FixedRows && !cell.IsEmpty &&
                Scroll(VScrollBar, cell.Top < area.Top ? -1 : cell.Bottom > area.Bottom && cell.Top > area.Top ? 1 : 0))
            {
                cell = PositionToRectangle(a_position);
            }
            while (a_position.Column >= FixedColumns && !cell.IsEmpty &&
                Scroll(HScrollBar, cell.Left < area.Left ? -1 : cell.Right > area.Right && cell.Left > area.Left ? 1 : 0))
            {
                cell = PositionToRectangle(a_position);
            }
        }

        /// <summary>
        /// The position of the cell at the client point (the start of a spanning cell),
        /// Position.Empty outside the cells.
        /// </summary>
        private Position PositionAtPoint(Point a_point)
        {
            Rectangle area = GetContentArea();
            int[] heights = GetRowSizes();
            int row = GetIndexAt(heights, FixedRows, GetFirstScrollRow(heights), a_point.Y - area.Top);
            int column = GetIndexAt(GetColumnSizes(), FixedColumns, FixedColumns + HScrollBar.Value, a_point.X - area.Left);
            if (!area.Contains(a_point) || row < 0 || column < 0)
            {
                return Position.Empty;
            }
            Cell cell = GetCell(row, column);
            return cell != null ? cell.Range.Start : new Position(row, column);
        }

        /// <summary>
        /// The space each row takes: its height, none when hidden.
        /// </summary>
        private int[] GetRowSizes()
        {
            int[] heights = new int[RowsCount];
            for (int i = 0; i < heights.Length; i++)
            {
                heights[i] = Rows[i].Visible ? Rows[i].Height : 0;
            }
            return heights;
        }

        private int[] GetColumnSizes()
        {
            int[] widths = new int[ColumnsCount];
            for (int i = 0; i < widths.Length; i++)
            {
                widths[i] = Columns[i].Width;
            }
            return widths;
        }

        /// <summary>
        /// The first scrolling row shown: the vertical value counts the rows scrolled away that
        /// take space.
        /// </summary>
        private int GetFirstScrollRow(int[] a_heights)
        {
            int row = FixedRows;
            for (int skipped = 0; row < a_heights.Length && (skipped < VScrollBar.Value || a_heights[row] == 0); row++)
            {
                skipped += a_heights[row] > 0 ? 1 : 0;
            }
            return row;
        }

        private static int GetFixedSize(int[] a_sizes, int a_fixed)
        {
            return a_sizes.Take(a_fixed).Sum();
        }

        /// <summary>
        /// The sizes of the scrolling items that take space, in order.
        /// </summary>
        private static List<int> GetScrollSizes(int[] a_sizes, int a_fixed)
        {
            return a_sizes.Skip(a_fixed).Where(a_size => a_size > 0).ToList();
        }

        /// <summary>
        /// Where an item starts from the start of the content area: fixed items from the start,
        /// scrolling ones from the end of the fixed ones, counted from the first one shown.
        /// </summary>
        private static int GetOffset(int[] a_sizes, int a_fixed, int a_first, int a_index)
        {
            int offset = a_sizes.Take(Math.Min(a_index, a_fixed)).Sum();
            for (int i = a_first; a_index >= a_fixed && i < a_index; i++)
            {
                offset += a_sizes[i];
            }
            for (int i = a_index; a_index >= a_fixed && i < a_first; i++)
            {
                offset -= a_sizes[i];
            }
            return offset;
        }

        /// <summary>
        /// The item shown at the offset from the start of the content area, -1 for none.
        /// </summary>
        private static int GetIndexAt(int[] a_sizes, int a_fixed, int a_first, int a_offset)
        {
            int fixedSize = GetFixedSize(a_sizes, a_fixed);
            bool inFixed = a_offset < fixedSize;
            int end = inFixed ? 0 : fixedSize;
            for (int i = inFixed ? 0 : a_first; a_offset >= 0 && i < a_sizes.Length; i++)
            {
                end += a_sizes[i];
                if (a_offset < end)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The smallest first index from which all the following items fit in the space.
        /// </summary>
        private static int GetLastFirst(List<int> a_sizes, int a_space)
        {
            int first = a_sizes.Count;
            for (int used = 0; first > 0 && used + a_sizes[first - 1] <= a_space; first--)
            {
                used += a_sizes[first - 1];
            }
            return Math.Min(first, Math.Max(a_sizes.Count - 1, 0));
        }

        /// <summary>
        /// The part of the content area a position is drawn in: the fixed corner, the fixed rows,
        /// the fixed columns or the scrolling part.
        /// </summary>
        private Rectangle GetRegion(Position a_position)
        {
            Rectangle area = GetContentArea();
            Rectangle scrollable = GetScrollableArea();
            return Rectangle.FromLTRB(
                a_position.Column < FixedColumns ? area.Left : scrollable.Left,
                a_position.Row < FixedRows ? area.Top : scrollable.Top,
                a_position.Column < FixedColumns ? scrollable.Left : area.Right,
                a_position.Row < FixedRows ? scrollable.Top : area.Bottom);
        }

        /// <summary>
        /// Shows a scroll bar where the cells overflow and sets the bars' ranges.
        /// </summary>
        private void RecalcScrollBars()
        {
            int[] heights = GetRowSizes();
            int[] widths = GetColumnSizes();
            Rectangle inner = ClientRectangle;
            bool horizontal = false;
            bool vertical = false;
            for (int i = 0; i < 2; i++)
            {
                vertical = heights.Sum() > inner.Height - (horizontal ? SystemInformation.HorizontalScrollBarHeight : 0);
                horizontal = widths.Sum() > inner.Width - (vertical ? SystemInformation.VerticalScrollBarWidth : 0);
            }
            ShowScrollBars(horizontal, vertical);

            Rectangle area = GetScrollableArea();
            SetRange(VScrollBar, vertical ? GetLastFirst(GetScrollSizes(heights, FixedRows), area.Height) : 0);
            SetRange(HScrollBar, horizontal ? GetLastFirst(GetScrollSizes(widths, FixedColumns), area.Width) : 0);
        }

        /// <summary>
        /// Lets the bar's value go from 0 to the given last value.
        /// </summary>
        private static void SetRange(ScrollBar a_bar, int a_last)
        {
            if (a_bar.Value > a_last)
            {
                a_bar.Value = a_last;
            }
            a_bar.Maximum = a_last + a_bar.LargeChange - 1;
        }

        /// <summary>
        /// Moves the bar's value by the step, kept between 0 and the last value its range lets it
        /// reach; false when it did not move.
        /// </summary>
        private static bool Scroll(ScrollBar a_bar, int a_step)
        {
            int value = Math.Max(0, Math.Min(a_bar.Value + a_step, a_bar.Maximum - a_bar.LargeChange + 1));
            bool moved = value != a_bar.Value;
            a_bar.Value = value;
            return moved;
        }

        #endregion

        #region Painting

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            RecalcScrollBars();
            Invalidate();
        }

        /// <summary>
        /// Draws the shown cells through their views, then the decorators, the selection and the
        /// highlight. A spanning cell is drawn once, with the context of the last of its positions
        /// shown on screen.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            using (GraphicsCache cache = new GraphicsCache(graphics))
            {
                List<int> rows = GetVisibleRows(true);
                List<Cell> cells = new List<Cell>();
                foreach (int row in rows)
                {
                    foreach (Cell cell in GetCellsAtRow(row))
                    {
                        Rectangle rectangle = RangeToRectangle(cell.Range);
                        Rectangle region = GetRegion(cell.Range.Start);
                        Rectangle clip = Rectangle.Intersect(rectangle, region);
                        if (!clip.IsEmpty)
                        {
                            cells.Add(cell);
                            graphics.SetClip(clip);
                            int column = Math.Min(cell.Range.End.Column, ColumnsCount - 1);
                            while (column > cell.Range.Start.Column && RangeToRectangle(new Range(row, column, row, column)).Left >= region.Right)
                            {
                                column--;
                            }
                            cell.View.DrawCell(new CellContext(this, new Position(row, column), cell), cache, rectangle);
                        }
                    }
                }

                graphics.SetClip(GetContentArea());
                if (rows.Count > 0)
                {
                    RangePaintEventArgs args = new RangePaintEventArgs(this, cache);
                    Range shown = new Range(rows[0], 0, rows[rows.Count - 1], ColumnsCount - 1);
                    foreach (DecoratorBase decorator in Decorators.ToArray())
                    {
                        if (decorator.IntersectWith(shown))
                        {
                            decorator.Draw(args);
                        }
                    }
                }

                foreach (Cell cell in cells)
                {
                    if (Selection.IsSelectedCell(cell.Range.Start))
                    {
                        graphics.SetClip(GetRegion(cell.Range.Start));
                        graphics.FillRectangle(cache.BrushsCache.GetBrush(Selection.BackColor), RangeToRectangle(cell.Range));
                    }
                }

                Position highlighted = CellHighlight.Mode == HighlightMode.Always ? Selection.ActivePosition :
                    CellHighlight.Mode == HighlightMode.CursorHighlight ? m_mouseCellPosition : Position.Empty;
                Rectangle highlight = PositionToRectangle(highlighted);
                if (!highlight.IsEmpty)
                {
                    graphics.SetClip(GetRegion(highlighted));
                    graphics.FillRectangle(cache.BrushsCache.GetBrush(CellHighlight.BackColor), highlight);
                    if (CellHighlight.Border != null)
                    {
                        CellHighlight.Border.Draw(cache, highlight);
                    }
                }
                graphics.ResetClip();
            }
            base.OnPaint(e);
        }

        #endregion

        #region Input

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ChangeMouseCell(PositionAtPoint(e.Location));
            MouseDownPosition = m_mouseCellPosition;
            Dispatch(m_mouseCellPosition, (a_controller, a_context) => a_controller.OnMouseDown(a_context, e));
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            ChangeMouseCell(PositionAtPoint(e.Location));
            Dispatch(m_mouseCellPosition, (a_controller, a_context) => a_controller.OnMouseMove(a_context, e));
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            ChangeMouseCell(PositionAtPoint(e.Location));
            Dispatch(m_mouseCellPosition, (a_controller, a_context) => a_controller.OnMouseUp(a_context, e));
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Position left = m_mouseCellPosition;
            m_mouseCellPosition = Position.Empty;
            Dispatch(left, (a_controller, a_context) => a_controller.OnMouseLeave(a_context, e));
            base.OnMouseLeave(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            Dispatch(m_mouseCellPosition, (a_controller, a_context) => a_controller.OnDoubleClick(a_context, e));
            base.OnDoubleClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            Dispatch(Selection.ActivePosition, (a_controller, a_context) => a_controller.OnKeyDown(a_context, e));
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            Dispatch(Selection.ActivePosition, (a_controller, a_context) => a_controller.OnKeyPress(a_context, e));
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Passes the drag to the controllers for the cell under it; a cell that refuses drops
        /// gets none.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            ChangeMouseCell(PositionAtPoint(PointToClient(new Point(e.X, e.Y))));
            Dispatch(m_mouseCellPosition, (a_controller, a_context) => a_controller.OnDragOver(a_context, e));
            base.OnDragOver(e);
            Cell cell = GetCell(m_mouseCellPosition);
            if (cell != null && !cell.CanReceiveDrop())
            {
                e.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            Position left = m_mouseCellPosition;
            m_mouseCellPosition = Position.Empty;
            Dispatch(left, (a_controller, a_context) => a_controller.OnDragLeave(a_context, e));
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Scrolls by rows.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Scroll(VScrollBar, -e.Delta / 120 * SystemInformation.MouseWheelScrollLines);
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Makes the context of the position and calls the controllers with it.
        /// </summary>
        private void Dispatch(Position a_position, Action<ControllerBase, CellContext> a_call)
        {
            CellContext context = new CellContext(this, a_position, GetCell(a_position));
            Controller.Dispatch(context, a_controller => a_call(a_controller, context));
        }

        /// <summary>
        /// Moves the mouse cell to the position: the controllers get a mouse leave for the old
        /// cell and a mouse enter for the new one.
        /// </summary>
        private void ChangeMouseCell(Position a_position)
        {
            Position left = m_mouseCellPosition;
            if (a_position == left)
            {
                return;
            }
            m_mouseCellPosition = a_position;
            if (!left.IsEmpty())
            {
                Dispatch(left, (a_controller, a_context) => a_controller.OnMouseLeave(a_context, EventArgs.Empty));
            }
            if (!a_position.IsEmpty())
            {
                Dispatch(a_position, (a_controller, a_context) => a_controller.OnMouseEnter(a_context, EventArgs.Empty));
            }
            if (CellHighlight.Mode == HighlightMode.CursorHighlight)
            {
                Invalidate();
            }
        }

        #endregion
    }
}
