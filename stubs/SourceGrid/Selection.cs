/*
 * Stand-in for the grid control's selection, own code written from its callers in src/: the
 * focused position and the selected cells, with their events. The base keeps one selected cell;
 * the stream selection keeps a range of cells in reading order.
 */
using System;
using System.Drawing;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;

namespace Veltelio.Postprocessor.Controls.SourceGrid.Selection
{
    /// <summary>
    /// The focused position and the selection of a grid; this base selects one cell at most.
    /// </summary>
    public class SelectionBase
    {
        private Grid m_grid;
        private Position m_activePosition = Position.Empty;
        private StreamRange m_range = StreamRange.Empty;

        internal SelectionBase(Grid a_grid)
        {
            m_grid = a_grid;
            BackColor = SystemColors.Highlight;
        }

        /// <summary>
        /// Raised when the selected cells change.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raised when a new position gets the focus.
        /// </summary>
        public event ChangeActivePositionEventHandler CellGotFocus;

        public FocusStyle FocusStyle { get; set; }

        /// <summary>
        /// Colour painted over the selected cells.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// The focused position, Position.Empty when none.
        /// </summary>
        public Position ActivePosition
        {
            get { return m_activePosition; }
        }

        /// <summary>
        /// The selected range, StreamRange.Empty when nothing is selected.
        /// </summary>
        internal StreamRange SelectedStream
        {
            get { return m_range; }
        }

        /// <summary>
        /// Focuses the cell at the position (a covered position focuses its spanning cell). Refused,
        /// with false, outside the grid or when a controller of the cell refuses the focus. With
        /// a_resetSelection the focused cell becomes the selection.
        /// </summary>
        public bool Focus(Position a_position, bool a_resetSelection)
        {
            Cell cell = m_grid.GetCell(a_position);
            if (!m_grid.Contains(a_position) || (cell != null && !cell.CanReceiveFocus(new CellContext(m_grid, cell.Range.Start, cell))))
            {
                return false;
            }

            Position position = cell != null ? cell.Range.Start : a_position;
            bool changed = position != m_activePosition;
            m_activePosition = position;
            if (a_resetSelection)
            {
                SelectCell(position, true);
            }
            if (changed)
            {
                m_grid.ShowCell(position);
                m_grid.Invalidate();
                CellGotFocus?.Invoke(this, new ChangeActivePositionEventArgs(position));
            }
            return true;
        }

        /// <summary>
        /// Focuses the first cell after the fixed rows and columns that takes the focus.
        /// </summary>
        public bool FocusFirstCell(bool a_resetSelection)
        {
            for (int row = m_grid.FixedRows; row < m_grid.RowsCount; row++)
            {
                foreach (Cell cell in m_grid.GetCellsAtRow(row))
                {
                    if (m_grid.Rows[row].Visible && cell.Range.Start.Column >= m_grid.FixedColumns && Focus(cell.Range.Start, a_resetSelection))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void SelectCell(Position a_position, bool a_select)
        {
            SelectRange(new StreamRange(a_position, a_position), a_select);
        }

        /// <summary>
        /// Selects the range (ends in either order), or with a_select false clears the selection.
        /// </summary>
        public void SelectRange(StreamRange a_range, bool a_select)
        {
            SetRange(a_select ? Limit(a_range.Normalize()) : StreamRange.Empty);
        }

        /// <summary>
        /// Clears the selection, and the focus unless a_keepFocus.
        /// </summary>
        public void ResetSelection(bool a_keepFocus)
        {
            if (!a_keepFocus)
            {
                m_activePosition = Position.Empty;
                m_grid.Invalidate();
            }
            SetRange(StreamRange.Empty);
        }

        /// <summary>
        /// True when the cell at the position is in the selected range and takes selection.
        /// </summary>
        public bool IsSelectedCell(Position a_position)
        {
            Cell cell = m_grid.GetCell(a_position);
            return cell != null && m_range.Contains(cell.Range.Start) && cell.CanReceiveSelection();
        }

        /// <summary>
        /// The part of a range this selection keeps: here its first cell.
        /// </summary>
        internal virtual StreamRange Limit(StreamRange a_range)
        {
            return new StreamRange(a_range.Start, a_range.Start);
        }

        private void SetRange(StreamRange a_range)
        {
            if (a_range.Start == m_range.Start && a_range.End == m_range.End)
            {
                return;
            }
            m_range = a_range;
            m_grid.Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A selection of cells in reading order from one cell to another.
    /// </summary>
    public class StreamSelection : SelectionBase
    {
        internal StreamSelection(Grid a_grid)
            : base(a_grid)
        {
        }

        /// <summary>
        /// The selected range, StreamRange.Empty when nothing is selected.
        /// </summary>
        public StreamRange SelectedRange
        {
            get { return SelectedStream; }
        }

        internal override StreamRange Limit(StreamRange a_range)
        {
            return a_range;
        }
    }
}
