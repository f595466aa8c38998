/*
 * Stand-in for the grid control's cells, own code written from its callers in src/: the cell with
 * its model, view, editor and controllers; the value models; the cell view that draws the
 * background, border, text and image of a cell; the text box editor; the decorator base.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;
using DevAge.Drawing.VisualElements;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Virtual;
using ContentAlignment = DevAge.Drawing.ContentAlignment;

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells.Virtual
{
    /// <summary>
    /// A cell as its view sees it.
    /// </summary>
    public interface ICellVirtual
    {
        Views.Cell View { get; }
    }
}

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells
{
    /// <summary>
    /// A cell of a grid.
    /// </summary>
    public interface ICell : ICellVirtual
    {
        object Tag { get; }
    }

    /// <summary>
    /// A cell placed in a grid at a row and column, spanning ColumnSpan columns to the right.
    /// </summary>
    public class Cell : ICell
    {
        private int m_columnSpan = 1;
        private object m_value;
        private List<ControllerBase> m_controllers = new List<ControllerBase>();

        public Grid Grid { get; private set; }

        public Grid.GridRow Row { get; private set; }

        public Grid.GridColumn Column { get; private set; }

        public int ColumnSpan
        {
            get { return m_columnSpan; }
            set
            {
                m_columnSpan = value;
                if (Grid != null)
                {
                    Grid.Invalidate();
                }
            }
        }

        /// <summary>
        /// The positions the cell covers, from its own to the end of its span; both ends empty
        /// while the cell is not placed.
        /// </summary>
        public Range Range
        {
            get
            {
                if (Row == null)
                {
                    return new Range(Position.Empty, Position.Empty);
                }
                return new Range(Row.Index, Column.Index, Row.Index, Column.Index + m_columnSpan - 1);
            }
        }

        public ModelContainer Model { get; } = new ModelContainer();

        public Views.Cell View { get; set; } = new Views.Cell();

        public Editors.TextBox Editor { get; set; }

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// An image the view draws beside the text.
        /// </summary>
        public System.Drawing.Image Image { get; set; }

        /// <summary>
        /// Sets the value model: a value model as it is, any other value held by a simple one.
        /// </summary>
        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                Model.ValueModel = value as IValueModel ?? new ValueModel(value);
            }
        }

        public void AddController(ControllerBase a_controller)
        {
            m_controllers.Add(a_controller);
        }

        internal ControllerBase[] Controllers
        {
            get { return m_controllers.ToArray(); }
        }

        internal void Place(Grid a_grid, Grid.GridRow a_row, Grid.GridColumn a_column)
        {
            Grid = a_grid;
            Row = a_row;
            Column = a_column;
        }

        internal bool CanReceiveFocus(CellContext a_context)
        {
            return m_controllers.TrueForAll(a_controller => a_controller.CanReceiveFocus(a_context, EventArgs.Empty));
        }

        internal bool CanReceiveSelection()
        {
            return m_controllers.TrueForAll(a_controller => a_controller.CanReceiveSelection());
        }

        internal bool CanReceiveDrop()
        {
            return m_controllers.TrueForAll(a_controller => a_controller.CanReceiveDrop());
        }
    }
}

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models
{
    /// <summary>
    /// A model of a cell.
    /// </summary>
    public interface IModel
    {
    }

    /// <summary>
    /// The value of a cell.
    /// </summary>
    public interface IValueModel : IModel
    {
        object GetValue(CellContext a_context);

        void SetValue(CellContext a_context, object a_value);
    }

    /// <summary>
    /// The models of a cell.
    /// </summary>
    public class ModelContainer
    {
        public IValueModel ValueModel { get; set; }
    }

    /// <summary>
    /// No value.
    /// </summary>
    public class NullValueModel : IValueModel
    {
        public object GetValue(CellContext a_context)
        {
            return null;
        }

        public void SetValue(CellContext a_context, object a_value)
        {
        }
    }

    /// <summary>
    /// A value held as it is.
    /// </summary>
    internal class ValueModel : IValueModel
    {
        private object m_value;

        public ValueModel(object a_value)
        {
            m_value = a_value;
        }

        public object GetValue(CellContext a_context)
        {
            return m_value;
        }

        public void SetValue(CellContext a_context, object a_value)
        {
            m_value = a_value;
        }
    }

    /// <summary>
    /// An image.
    /// </summary>
    public class Image : IModel
    {
        public Image(System.Drawing.Image a_value)
        {
            ImageValue = a_value;
        }

        public System.Drawing.Image ImageValue { get; }
    }
}

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells.Views
{
    /// <summary>
    /// Draws a cell: its BackColor and Background, its border, then its elements; by default the
    /// text of the value model at TextAlignment and the cell's image at ImageAlignment. PrepareView
    /// is called with the cell's context before each drawing.
    /// </summary>
    public class Cell : Container
    {
        private string m_text;
        private System.Drawing.Image m_image;
        private Font m_font;

        public Cell()
        {
            BackColor = Color.White;
            ForeColor = Color.Black;
            TextAlignment = ContentAlignment.MiddleLeft;
            ImageAlignment = ContentAlignment.MiddleLeft;
        }

        public Cell(Cell a_source)
        {
            BackColor = a_source.BackColor;
            ForeColor = a_source.ForeColor;
            Font = a_source.Font;
            TextAlignment = a_source.TextAlignment;
            ImageAlignment = a_source.ImageAlignment;
            Background = a_source.Background;
            Border = a_source.Border;
            Padding = a_source.Padding;
            ElementsDrawMode = a_source.ElementsDrawMode;
        }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        /// <summary>
        /// Font of the text; null takes the grid's font.
        /// </summary>
        public Font Font { get; set; }

        public ContentAlignment TextAlignment { get; set; }

        public ContentAlignment ImageAlignment { get; set; }

        /// <summary>
        /// Drawn over the BackColor.
        /// </summary>
        public IVisualElement Background { get; set; }

        /// <summary>
        /// Takes the text, image and font to draw from the cell.
        /// </summary>
        protected virtual void PrepareView(CellContext a_context)
        {
            IValueModel model = a_context.Cell.Model.ValueModel;
            object value = model == null ? null : model.GetValue(a_context);
            m_text = value == null ? null : value.ToString();
            m_image = a_context.Cell.Image;
            m_font = Font ?? a_context.Grid.Font;
        }

        protected override IEnumerable<IVisualElement> GetElements()
        {
            if (!string.IsNullOrEmpty(m_text))
            {
                yield return new DevAge.Drawing.VisualElements.TextRenderer(m_text)
                {
                    AnchorArea = new AnchorArea(TextAlignment, false),
                    Font = m_font,
                    ForeColor = ForeColor
                };
            }
            if (m_image != null)
            {
                yield return new DevAge.Drawing.VisualElements.Image(m_image) { AnchorArea = new AnchorArea(ImageAlignment, false) };
            }
        }

        protected override void OnDraw(GraphicsCache a_graphics, RectangleF a_area)
        {
            a_graphics.Graphics.FillRectangle(a_graphics.BrushsCache.GetBrush(BackColor), a_area);
            if (Background != null)
            {
                Background.Draw(a_graphics, a_area);
            }
        }

        internal void DrawCell(CellContext a_context, GraphicsCache a_graphics, RectangleF a_area)
        {
            PrepareView(a_context);
            Draw(a_graphics, a_area);
        }
    }
}

namespace Veltelio.Postprocessor.Controls.SourceGrid.Cells.Editors
{
    /// <summary>
    /// Edits a cell's value as text in a text box shown over the cell, as a child control of the
    /// grid (and one of its LinkedControls). Enter (Ctrl+Enter when Multiline) or leaving the box
    /// commits through the value model's SetValue; Escape cancels.
    /// </summary>
    public class TextBox
    {
        private CellContext m_context;

        /// <param name="a_valueType">Type of the value; the stand-in edits text</param>
        public TextBox(Type a_valueType)
        {
            Control = new System.Windows.Forms.TextBox();
            Control.KeyDown += OnControlKeyDown;
            Control.Leave += delegate { EndEdit(false); };
        }

        public EditableMode EditableMode { get; set; } = EditableMode.AnyKeyOrDoubleClick | EditableMode.F2Key;

        public System.Windows.Forms.TextBox Control { get; }

        /// <summary>
        /// Shows the box over the cell with the given text, or the model's value when null.
        /// </summary>
        internal void BeginEdit(CellContext a_context, string a_text)
        {
            if (m_context != null)
            {
                return;
            }
            m_context = a_context;
            if (a_text == null)
            {
                object value = a_context.Cell.Model.ValueModel.GetValue(a_context);
                a_text = value == null ? string.Empty : value.ToString();
            }
            Control.AcceptsReturn = Control.Multiline;
            Control.Text = a_text;
            Control.Bounds = a_context.Grid.PositionToRectangle(a_context.Position);
            a_context.Grid.LinkedControls.Add(Control);
            Control.Focus();
            Control.SelectionStart = Control.Text.Length;
        }

        private void OnControlKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || (e.KeyCode == Keys.Enter && (!Control.Multiline || e.Control)))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                EndEdit(e.KeyCode == Keys.Escape);
            }
        }

        /// <summary>
        /// Commits the text unless cancelled and takes the box off the grid.
        /// </summary>
        private void EndEdit(bool a_cancel)
        {
            CellContext context = m_context;
            if (context == null)
            {
                return;
            }
            m_context = null;
            if (!a_cancel)
            {
                context.Cell.Model.ValueModel.SetValue(context, Control.Text);
            }
            context.Grid.LinkedControls.Remove(Control);
            context.Grid.Focus();
            context.Grid.InvalidateCell(context.Position);
        }
    }
}

namespace Veltelio.Postprocessor.Controls.SourceGrid.Decorators
{
    /// <summary>
    /// Draws over the cells after they are painted.
    /// </summary>
    public abstract class DecoratorBase
    {
        /// <summary>
        /// True when the decorator draws in the range (the rows shown).
        /// </summary>
        public abstract bool IntersectWith(Range a_range);

        public abstract void Draw(RangePaintEventArgs e);
    }
}
