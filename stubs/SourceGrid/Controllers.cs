/*
 * Stand-in for the grid control's controllers, own code written from its callers in src/: the
 * base that gets the grid's input for a CellContext, the place of the cell's own controllers,
 * the standard behaviour (focus, arrow keys, editing), stream selection by mouse, the button, the
 * tooltip and the drag helpers of a cell.
 */
using System;
using System.Windows.Forms;
using DevAge.ComponentModel;
using Veltelio.Postprocessor.Controls.SourceGrid.Selection;

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers
{
    /// <summary>
    /// Gets the input of a grid or of a cell; every handler does nothing by default, and a cell
    /// takes focus, selection and drops unless a controller refuses.
    /// </summary>
    public abstract class ControllerBase
    {
        public virtual void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
        }

        public virtual void OnMouseMove(CellContext sender, MouseEventArgs e)
        {
        }

        public virtual void OnMouseEnter(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnMouseLeave(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnDoubleClick(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
        }

        public virtual void OnKeyPress(CellContext sender, KeyPressEventArgs e)
        {
        }

        public virtual void OnDragOver(CellContext sender, DragEventArgs e)
        {
        }

        public virtual void OnDragLeave(CellContext sender, EventArgs e)
        {
        }

        public virtual void OnValueChanging(CellContext sender, ValueEventArgs e)
        {
        }

        public virtual void OnValueChanged(CellContext sender, EventArgs e)
        {
        }

        public virtual bool CanReceiveFocus(CellContext sender, EventArgs e)
        {
            return true;
        }

        public virtual bool CanReceiveSelection()
        {
            return true;
        }

        public virtual bool CanReceiveDrop()
        {
            return true;
        }
    }

    /// <summary>
    /// Stands in a grid's controller list where the controllers of the context's cell get each
    /// call (see GridController).
    /// </summary>
    public class CellEventDispatcher : ControllerBase
    {
        public static readonly CellEventDispatcher Default = new CellEventDispatcher();
    }

    /// <summary>
    /// A grid controller: a mouse down focuses the cell, the arrow keys move the focus (and the
    /// selection with it), and F2, a double click or a typed character start the cell's editor
    /// as its EditableMode allows.
    /// </summary>
    public class StandardBehavior : ControllerBase
    {
        public static readonly StandardBehavior Default = new StandardBehavior();

        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            if (sender.Cell != null)
            {
                sender.Grid.Selection.Focus(sender.Position, false);
            }
        }

        public override void OnDoubleClick(CellContext sender, EventArgs e)
        {
            StartEdit(sender, EditableMode.DoubleClick, null);
        }

        public override void OnKeyDown(CellContext sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F2:
                    StartEdit(sender, EditableMode.F2Key, null);
                    break;
                case Keys.Up:
                    Move(sender, -1, 0);
                    break;
                case Keys.Down:
                    Move(sender, 1, 0);
                    break;
                case Keys.Left:
                    Move(sender, 0, -1);
                    break;
                case Keys.Right:
                    Move(sender, 0, 1);
                    break;
            }
        }

        public override void OnKeyPress(CellContext sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                StartEdit(sender, EditableMode.AnyKey, e.KeyChar.ToString());
            }
        }

        /// <summary>
        /// Starts the cell's editor with the text (null: the cell's value) when the mode allows.
        /// </summary>
        private static void StartEdit(CellContext a_context, EditableMode a_mode, string a_text)
        {
            Cell cell = a_context.Cell;
            if (cell != null && cell.Editor != null && (cell.Editor.EditableMode & a_mode) != 0)
            {
                cell.Editor.BeginEdit(a_context, a_text);
            }
        }

        /// <summary>
        /// Focuses the neighbour of the focused cell, over hidden rows and the focused cell's span.
        /// </summary>
        private static void Move(CellContext a_context, int a_rows, int a_columns)
        {
            Grid grid = a_context.Grid;
            if (a_context.Cell == null)
            {
                return;
            }
            int row = a_context.Position.Row + a_rows;
            while (a_rows != 0 && grid.Rows[row] != null && !grid.Rows[row].Visible)
            {
                row += a_rows;
            }
            int column = (a_columns > 0 ? a_context.Cell.Range.End.Column : a_context.Position.Column) + a_columns;
            grid.Selection.Focus(new Position(row, column), true);
        }
    }

    /// <summary>
    /// A grid controller selecting by mouse: a left or right mouse down on a cell not selected
    /// selects it alone (a press on a selected cell keeps the selection, so it can be dragged or
    /// get a context menu); moving with the left button, while no drag is pending, selects from
    /// the pressed cell to the cell under the mouse in reading order.
    /// </summary>
    public class StreamMouseSelection : ControllerBase
    {
        public static readonly StreamMouseSelection Default = new StreamMouseSelection();

        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            SelectionBase selection = sender.Grid.Selection;
            if ((e.Button == MouseButtons.Left || e.Button == MouseButtons.Right) && sender.Cell != null &&
                sender.Cell.CanReceiveSelection() && !selection.IsSelectedCell(sender.Position))
            {
                selection.SelectCell(sender.Position, true);
            }
        }

        public override void OnMouseMove(CellContext sender, MouseEventArgs e)
        {
            Grid grid = sender.Grid;
            Cell pressed = grid.GetCell(grid.MouseDownPosition);
            if (e.Button == MouseButtons.Left && grid.DragCellPosition.IsEmpty() && sender.Cell != null && pressed != null && pressed.CanReceiveSelection())
            {
                grid.Selection.SelectRange(new StreamRange(grid.MouseDownPosition, sender.Position), true);
            }
        }
    }

    /// <summary>
    /// A cell controller acting as a button: Executed is raised, with the CellContext as sender,
    /// on a left mouse up over the cell.
    /// </summary>
    public class Button : ControllerBase
    {
        public event EventHandler Executed;

        public override void OnMouseUp(CellContext sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Executed?.Invoke(sender, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A cell controller showing the cell's ToolTipText as the grid's tooltip while the mouse is
    /// over the cell.
    /// </summary>
    public class ToolTipText : ControllerBase
    {
        public static readonly ToolTipText Default = new ToolTipText();

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            sender.Grid.ToolTipText = sender.Cell.ToolTipText;
        }

        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            sender.Grid.ToolTipText = string.Empty;
        }
    }

    /// <summary>
    /// A cell controller: a left mouse down on a selected cell marks it as the grid's
    /// DragCellPosition, from which a drag may start.
    /// </summary>
    public class DragDrop : ControllerBase
    {
        public static readonly DragDrop Default = new DragDrop();

        public override void OnMouseDown(CellContext sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && sender.Grid.Selection.IsSelectedCell(sender.Position))
            {
                sender.Grid.DragCellPosition = sender.Position;
            }
        }
    }

    /// <summary>
    /// A cell controller that repaints the grid while something is dragged over the cell or
    /// leaves it.
    /// </summary>
    public class DragDropInvalidate : ControllerBase
    {
        public static readonly DragDropInvalidate Default = new DragDropInvalidate();

        public override void OnDragOver(CellContext sender, DragEventArgs e)
        {
            sender.Grid.Invalidate();
        }

        public override void OnDragLeave(CellContext sender, EventArgs e)
        {
            sender.Grid.Invalidate();
        }
    }
}
