/*
 * Shows a list of block items in a SourceGrid grid set to stream selection and lets the user
 * select, fold, open context menus and edit links. Fill hands the block aggregator to a visitor
 * that writes the cells, then restores the previous selection or focuses the first cell. Item
 * coordinates differ from grid coordinates by the fixed rows, the fixed columns and a per-row
 * condition indent: the SetSelection and UpdateCell overloads add these offsets, and
 * GetItemPosition removes them. SetLinkMode and ResetLinkMode swap grid controllers and set the
 * links controller's mode. In link mode, a left mouse down raises PositiveLink, NegativeLink or
 * Unlink for the item being linked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Veltelio.Postprocessor.Controls.GeneralControls;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid.Decorators;
using Veltelio.Postprocessor.Controls.SourceGrid.Selection;
using HtmlRenderer.Entities;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Dom.Fundamental;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
	/// <summary>
	/// Implements block list view as sourcegid control
	/// </summary>
	public class uicBlockListView : uicCustomScrollControl
	{
		/// <summary>
		/// Represents advanced controller
		/// </summary>
		public class uicBLAdvancedBehaviourController : ControllerBase
		{
			/// <summary>
			/// Back-reference to the owning view, set once in the constructor.
			/// </summary>
			uicBlockListView m_parent;

			public uicBLAdvancedBehaviourController(uicBlockListView a_parent)
			{
				this.m_parent = a_parent;
			}

			/// <summary>
			/// Raises the parent's item events for Ctrl+X, Ctrl+C, Ctrl+V, Delete and Ctrl+A.
			/// </summary>
			public override void OnKeyDown(CellContext sender, KeyEventArgs e)
			{
				switch (e.KeyData)
				{
					case Keys.Control | Keys.X:
						m_parent.OnCutItems();
						break;
					case Keys.Control | Keys.C:
						m_parent.OnCopyItems();
						break;
					case Keys.Control | Keys.V:
						m_parent.OnPasteItems();
						break;
					case Keys.Delete:
						m_parent.OnDeleteItems();
						break;
					case Keys.Control | Keys.A:
						m_parent.OnSelectAllItems();
						break;
				}
			}
		}

		/// <summary>
		/// Stages of the next-cell search, tried in this order: the next cell on the same row, then
		/// the first data column of the next row, then the first data cell of the grid when
		/// wrapping is enabled.
		/// </summary>
		private enum eFindNextCellOption
		{
			TryNextCell,
			TryNextRow,
			TryFirstCell
		}

		#region Fields

		/// <summary>
		/// Manages links addition
		/// </summary>
		private LinksController m_linksController;

		/// <summary>
		/// Created in the constructor with this view as its parent.
		/// </summary>
		uicBlockListView.uicBLAdvancedBehaviourController m_advancedController;

		/// <summary>
		/// Backing flag for WrapAroundOnSearch; while false, a search that runs past the next row
		/// ends with Position.Empty.
		/// </summary>
		private bool m_wrapAroundOnSearch;

		/// <summary>
		/// Visitor that copies block actions into container
		/// </summary>
		uicFillBlockListViewVisitor m_blockListVisitor;

        /// <summary>
        /// Created in InitializeComponent, so it is null until that call returns; every cell,
        /// selection and controller lives on this grid.
        /// </summary>
        private SourceGrid.Grid m_grid;

        /// <summary>
        /// The last aggregator passed to Fill, even a null one, kept so ShowConditionIndents can
        /// refill the grid.
        /// </summary>
        private IBlockAggregator m_blockAggregator;

		#endregion

		#region Events

        public event ChangeActivePositionEventHandler CellGotFocus;
        public event EventHandler SelectionChanged;

        /// <summary>
        /// The row in the event args is an item row: the grid row minus the grid's fixed rows.
        /// </summary>
        public event RowActionEventHandler ClickBlockType;
        public event RowActionEventHandler ClickFold;

        public event EventHandler CutItems;
        public event EventHandler CopyItems;
        public event EventHandler PasteItems;
        public event EventHandler DeleteItems;
        public event EventHandler SelectAllItems;

        /// <summary>
        /// Carries a screen point and the current selection already converted to item coordinates.
        /// </summary>
        public event ShowContextMenuEventHandler ShowContextMenu;

        /// <summary>
        /// These three are raised only on a left mouse down while the links controller's current
        /// mode matches, and only when a parameter is under the mouse.
        /// </summary>
        public event LinksEventHandler PositiveLink;
        public event LinksEventHandler NegativeLink;
        public event LinksEventHandler Unlink;

		#endregion

		#region Constructor & Destructor

		public uicBlockListView()
			: base()
		{
            // Must come first, because the grid passed to LinksController and the visitor is
            // created here.
            InitializeComponent();

            m_linksController = new LinksController(m_grid);
            this.m_advancedController = new uicBLAdvancedBehaviourController(this);
            m_grid.Controller.AddController(m_advancedController);

            // Uses a translucent blue fill (alpha 50 of 255) with a 2-wide border of the same blue
            // at alpha 100, shown always rather than only on focus.
            m_grid.CellHighlight = new CellHighlight();
            m_grid.CellHighlight.BackColor = Color.FromArgb(50, 33, 40, 224);
            m_grid.CellHighlight.Border = new DevAge.Drawing.RectangleBorder(new DevAge.Drawing.BorderLine(Color.FromArgb(100, 33, 40, 224), 2));
            m_grid.Decorators.Add(new LinksDecorator(this));
            m_grid.Decorators.Add(new FoldedBlockDecorator());
            m_grid.CellHighlight.Mode = HighlightMode.Always;

            m_grid.BorderStyle = BorderStyle.FixedSingle;

			// Visitor that fills the block list view
            m_blockListVisitor = new uicFillBlockListViewVisitor(m_grid);
            // The visitor's help-link and image events are re-raised from this control with the
            // original sender; with no subscriber, nothing happens.
            m_blockListVisitor.LinkToHelpDocumentClicked +=
                delegate(object sender, uicParameterizedEventArgs<string> e)
                {
                    if (LinkToHelpDocumentClicked != null)
                    {
                        LinkToHelpDocumentClicked(sender, e);
                    }
                };
            m_blockListVisitor.LinkToHelpFileClicked +=
                delegate(object sender, uicParameterizedEventArgs<string> e)
                {
                    if (LinkToHelpFileClicked != null)
                    {
                        LinkToHelpFileClicked(sender, e);
                    }
                };
            m_blockListVisitor.ImageLoad +=
                delegate(object sender, HtmlImageLoadEventArgs e)
                {
                    if (ImageLoad != null)
                    {
                        ImageLoad(sender, e);
                    }
                };

            // subscribes to selection changed event
            m_grid.Selection.FocusStyle = FocusStyle.None;
            // Both selection events are forwarded through the handlers below, so subscribers
            // attach to this control rather than to the grid's selection.
            m_grid.Selection.SelectionChanged += new EventHandler(OnSelectionChanged);
            m_grid.Selection.CellGotFocus += new ChangeActivePositionEventHandler(OnCellGotFocus);

			// subscribes to mouse events
			this.m_grid.MouseUp += new MouseEventHandler(ProcessMouseUp);
            this.m_grid.MouseClick += new MouseEventHandler(m_grid_MouseClick);
            this.m_grid.MouseDown += new MouseEventHandler(m_grid_MouseDown);
            this.m_grid.MouseScrollMode = MouseScrollMode.Cell;

			// Handles the Apps key here, because the grid gets the key before any normal KeyDown
			// handling.
			m_grid.PreviewKeyDown += new PreviewKeyDownEventHandler(m_grid_PreviewKeyDown);

			// resets link mode
			ResetLinkMode();
        }

        /// <summary>
        /// Disposes the visitor, so the factory's static events no longer reach it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_blockListVisitor.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens the context menu from the keyboard near the active cell: the cell rectangle's
        /// top-left corner is taken in grid coordinates, converted with this control's
        /// PointToScreen and moved 75 right and 30 down. Because the grid is docked to fill this
        /// control from (0,0), grid and control coordinates match.
        /// </summary>
        private void m_grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
			if (e.KeyCode == Keys.Apps)
			{
                Point currentPoint = this.PointToScreen(m_grid.PositionToRectangle(m_grid.Selection.ActivePosition).Location);
				currentPoint.Offset(75, 30);
				this.OnShowContextMenu(currentPoint);
			}
        }

		#endregion

		#region Grid event handling

		/// <summary>
		/// Re-raised from the visitor's events of the same name in the constructor.
		/// </summary>
		public event ParameterizedEventHandler<string> LinkToHelpDocumentClicked;

		public event ParameterizedEventHandler<string> LinkToHelpFileClicked;

		public event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

		/// <summary>
		/// Setting this keeps the base scroll control and the grid aligned the same way; the getter
		/// reads only the base value.
		/// </summary>
		public override bool VScrollBarLeftAlign
		{
			get
			{
				return base.VScrollBarLeftAlign;
			}
			set
			{
				base.VScrollBarLeftAlign = value;
				this.Grid.VScrollBarLeftAlign = value;
			}
		}

		/// <summary>
		/// Constant dimensions, the same for every instance.
		/// </summary>
		public static int CellHeight
		{
			get { return 45; }
		}

		public static int CellWidth
		{
			get { return 100; }
		}
		
        /// <summary>
        /// Focuses the grid and raises this control's GotFocus on any button. On the left button,
        /// it dispatches on the links controller's CurrentMode, not its DefaultMode. Each link
        /// handler then checks that a parameter is under the mouse.
        /// </summary>
        void m_grid_MouseDown(object sender, MouseEventArgs e)
        {
			m_grid.Focus();
			this.OnGotFocus(EventArgs.Empty);
            if (e.Button == MouseButtons.Left)
            {
				// we should apply default click processing because of the virtual mode
				// so we apply it manualy
				if (this.m_linksController.CurrentMode == eLinkControllerMode.PositiveLink)
				{
					this.OnPositiveLink();
				}
				else if (this.m_linksController.CurrentMode == eLinkControllerMode.NegativeLink)
				{
					this.OnNegativeLink();
				}
				else if (this.m_linksController.CurrentMode == eLinkControllerMode.Unlink)
				{
					this.OnUnlink();
				}
            }
        }

		/// <summary>
		/// Subscribes to cell actions on mouse click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        void m_grid_MouseClick(object sender, MouseEventArgs e)
        {
			// we have to subscribe to all cell actions
			LongBlockController.Default.Executed += new EventHandler(this.OnClickBlockType);
			// The shared Default controllers get one subscription per click, and ProcessMouseUp
			// removes it. Delegate equality compares target and method, so removal with a new
			// delegate still detaches it and handlers don't pile up.
			FoldController.Default.Executed += new EventHandler(this.OnClickFold);
        }

		/// <summary>
		/// Processes mouse up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ProcessMouseUp(object sender, MouseEventArgs e)
		{
			// unsubscribe on each action
			LongBlockController.Default.Executed -= new EventHandler(this.OnClickBlockType);
            FoldController.Default.Executed -= new EventHandler(this.OnClickFold);

            // A right click while a link mode is set only leaves link mode; the context menu opens
            // only when the default mode is Disabled.
            if (e.Button == MouseButtons.Right)
            {
				// we reset the link mode if it's not default one
				if (this.m_linksController.DefaultMode != eLinkControllerMode.Disabled)
				{
					this.ResetLinkMode();
				}
				else
				{
					this.OnShowContextMenu(this.PointToScreen(e.Location));
				}
			}
		}

		/// <summary>
		/// The cast to StreamSelection relies on InitializeComponent setting the selection mode to
		/// Stream.
		/// </summary>
		private void OnShowContextMenu(Point a_point)
		{
            if (this.ShowContextMenu != null)
            {
                this.ShowContextMenu(this, new ShowContextMenuEventArgs(a_point, this.GetItemsRange((m_grid.Selection as StreamSelection).SelectedRange)));
            }
        }

		/// <summary>
		/// Called when positive link needs to be replaced
		/// </summary>
		private void OnPositiveLink()
		{
			// raise events only when containers are not empty
			if (this.PositiveLink != null && m_linksController.MouseOverParameter != null)
			{
				// The link is created with true for a positive link, targets the hovered parameter
				// and is attached to ItemForLink through the event args.
				this.PositiveLink(this, new LinksEventArgs(m_linksController.ItemForLink, domFactory<domBlockListFactory>.Instance.CreateLink(true, this.m_linksController.MouseOverParameter)));
			}
		}

		/// <summary>
		/// Called when negative link needs to be replaced
		/// </summary>
		private void OnNegativeLink()
		{
			// raise events only when containers are not empty
			if (this.NegativeLink != null && m_linksController.MouseOverParameter != null)
			{
				// Same as the positive case, but the link is created with false.
				this.NegativeLink(this, new LinksEventArgs(m_linksController.ItemForLink, domFactory<domBlockListFactory>.Instance.CreateLink(false, this.m_linksController.MouseOverParameter)));
			}
		}

		/// <summary>
		/// Invoked when link needs to be removed
		/// </summary>
		private void OnUnlink()
		{
			// Raised only when ItemForLink already holds a link keyed by the hovered parameter's
			// Id; the event carries that existing link object rather than a new one.
			if (this.Unlink != null && m_linksController.MouseOverParameter != null &&
				m_linksController.ItemForLink.Links.Keys.Contains(m_linksController.MouseOverParameter.Id))
			{
				this.Unlink(this, new LinksEventArgs(m_linksController.ItemForLink, 
					m_linksController.ItemForLink.Links[m_linksController.MouseOverParameter.Id]));
			}
		}
		#endregion

		#region Context menu

		/// <summary>
		/// Each of these raisers passes empty args, so unlike ShowContextMenu no selection travels
		/// with the event.
		/// </summary>
		private void OnCutItems()
		{
			if (CutItems != null)
			{
				CutItems(this, EventArgs.Empty);
			}
		}

		private void OnCopyItems()
		{
			if (CopyItems != null)
			{
				CopyItems(this, EventArgs.Empty);
			}
		}

		private void OnPasteItems()
		{
			if (PasteItems != null)
			{
				PasteItems(this, EventArgs.Empty);
			}
		}

		private void OnSelectAllItems()
		{
			if (SelectAllItems != null)
			{
				SelectAllItems(this, EventArgs.Empty);
			}
		}

		private void OnDeleteItems()
		{
			if (DeleteItems != null)
			{
				DeleteItems(this, EventArgs.Empty);
			}
		}

		#endregion

		private void OnClickFold(object sender, EventArgs e)
		{
			// Fold events come from the shared FoldController and are ignored unless the sender is
			// a CellContext. For example, grid row 3 with one fixed row is reported as item row 2.
			if (!(sender is CellContext)) return;

			if (this.ClickFold != null)
			{
                this.ClickFold(this, new RowActionEventArgs(
                    ((CellContext)sender).Position.Row - m_grid.FixedRows));
			}
		}

		private void OnClickBlockType(object sender, EventArgs e)
		{
			// Same conversion as OnClickFold: the grid row minus FixedRows gives the item row
			// reported to subscribers.
			if (!(sender is CellContext)) return;

			// paths one event to the parent
			if (this.ClickBlockType != null)
			{
                this.ClickBlockType(this, new RowActionEventArgs(
                    ((CellContext)sender).Position.Row - m_grid.FixedRows));
			}
		}

		#region Methods
		/// <summary>
		/// Gets currently selected position
		/// </summary>
		public Position ActivePosition
		{
			get
			{
				// Converts the grid's active position to item coordinates; returns Position.Empty
				// when it lies in the fixed rows or columns.
				return this.GetItemPosition(m_grid.Selection.ActivePosition);
			}
		}

        /// <summary>
        /// Gets currently selected block item
        /// </summary>
        public virtual IBlockItem ActiveBlockItem
        {
            get
            {
                // The IBlockItem is stored in the cell's Tag; null comes back when there is no
                // cell, the cell is not a Cell, or the tag holds something else.
                Cell cl = m_grid.GetCell(m_grid.Selection.ActivePosition) as Cell;
                return cl == null ? null : cl.Tag as IBlockItem;
            }
        }

		public Position GetNextNotEmptyPosition(Position a_position)
		{
			// The search always starts with the cell to the right on the same row.
			return this.GetNextNotEmptyPosition(a_position, eFindNextCellOption.TryNextCell);
		}

		#region Properties

		/// <summary>
		/// Indicates if need to wrap around on find next not empty position
		/// </summary>
		public bool WrapAroundOnSearch
		{
			get
			{
				return this.m_wrapAroundOnSearch;
			}
			set
			{
				this.m_wrapAroundOnSearch = value;
			}
		}
		#endregion

		/// <summary>
		/// Recursive search in grid coordinates. A position outside the grid jumps straight to the
		/// next-row stage. Only the immediate right cell and the first data column of the following
		/// row are checked before wrapping. Example: with wrapping off, if (2,4) is given and both
		/// (2,5) and (3,FixedColumns) are empty, the result is Position.Empty. With wrapping on,
		/// the first data cell is returned if it holds an item.
		/// </summary>
		private Position GetNextNotEmptyPosition(Position a_position, eFindNextCellOption a_option)
		{
			if (a_option == eFindNextCellOption.TryNextCell && !this.ContainsPosition(a_position))
			{
				return this.GetNextNotEmptyPosition(a_position, eFindNextCellOption.TryNextRow);
			}

			switch (a_option)
			{
				case eFindNextCellOption.TryNextCell:
					ICell cell = m_grid[a_position.Row, a_position.Column + 1];
					// if we have one more cell on the same row, we will return the position of the next cell
					if (this.IsCellNotEmpty(cell))
					{
						return new Position(a_position.Row, a_position.Column + 1);
					}
					
					// otherwise try next row
					return this.GetNextNotEmptyPosition(a_position, eFindNextCellOption.TryNextRow);

				case eFindNextCellOption.TryNextRow:

					// if it was a last row
					if (a_position.Row + 1 >= m_grid.RowsCount)
					{
						// restart finding
						return this.GetNextNotEmptyPosition(a_position, eFindNextCellOption.TryFirstCell);
					}

					// otherwise, take first row of the next row
					ICell nextRowCell = m_grid[a_position.Row + 1, m_grid.FixedColumns];
					if (this.IsCellNotEmpty(nextRowCell))
					{
						return new Position(a_position.Row + 1, m_grid.FixedColumns);
					}
					
					// try to get it there
					return this. GetNextNotEmptyPosition( a_position, eFindNextCellOption.TryFirstCell);

				case eFindNextCellOption.TryFirstCell:
					// if we need to wrap around on search
					if (!this.WrapAroundOnSearch)
					{
						return Position.Empty;
					}

					// try to get the first cell which is not empty
					ICell firstCell = m_grid[m_grid.FixedRows, m_grid.FixedColumns];
					if (this.IsCellNotEmpty(firstCell))
					{
						return new Position(m_grid.FixedRows, m_grid.FixedColumns);
					}

					// otherwise there is no such cell
					return Position.Empty;

				default:
					return Position.Empty;
			}
		}

		/// <summary>
		/// Gets cell by position
		/// </summary>
		/// <param name="a_position">Position to get</param>
		/// <returns>Cell or null if cell was not found</returns>
		public ICell GetCellByPosition(Position a_position)
		{
			// The cast means a cell that is not a Cell also comes back as null.
			return m_grid.GetCell(a_position.Row, a_position.Column) as Cell;
		}

		/// <summary>
		/// Indicates whether grid contains position
		/// </summary>
		/// <param name="a_position">Position to look for</param>
		/// <returns>True if contains, otherwise false</returns>
		public bool ContainsPosition(Position a_position)
		{
			// Only upper bounds are compared.
			return m_grid.RowsCount > a_position.Row && m_grid.ColumnsCount > a_position.Column;
		}

		/// <summary>
		/// Indicates if cell has <see cref="IBlockItem"/> stored in its tag
		/// </summary>
		/// <param name="a_cell">Cell to check for showing element</param>
		/// <returns>True if cell contains operator, otherwise false</returns>
		public bool IsCellNotEmpty(ICell a_cell)
		{
			// A cell counts as empty when it is missing or its Tag is not an IBlockItem.
			return a_cell != null && a_cell.Tag is IBlockItem;
		}

		/// <summary>
		/// Indicates if cell at this position contains non empty value
		/// </summary>
		/// <param name="a_position">Position to check</param>
		/// <returns>True if cell exists, false otherwise</returns>
		public bool IsCellNotEmpty(Position a_position)
		{
			if (!this.ContainsPosition(a_position))
			{
				return false;
			}

            ICell cell = m_grid[a_position.Row, a_position.Column];
			return this.IsCellNotEmpty(cell);
		}

		/// <summary>
		/// Gets drag cell position
		/// </summary>
		public Position DragCellPosition
		{
			get
			{
				// The grid's drag position converted to item coordinates, or Position.Empty inside
				// the fixed area.
				return this.GetItemPosition(m_grid.DragCellPosition);
			}
		}

		/// <summary>
		/// Gets currently selected range
		/// </summary>
		public StreamRange SelectedRange
		{
			get
			{
				// Grid selection converted to item coordinates; an empty selection is returned as
				// it is.
				return this.GetItemsRange((m_grid.Selection as StreamSelection).SelectedRange);
			}
		}

		/// <summary>
		/// Sets link mode
		/// </summary>
		/// <param name="a_linkMode">Mode to be set</param>
		/// <param name="a_itemForLink">Item for containing link</param>
		public void SetLinkMode(eLinkControllerMode a_linkMode, ILinkable a_itemForLink)
		{
			// A null item is ignored and leaves the current mode unchanged.
			if (a_itemForLink == null)
			{
				return;
			}

			this.m_linksController.ItemForLink = a_itemForLink;
			// WndProc and ProcessMouseUp both test DefaultMode to decide whether link mode is on.
			this.m_linksController.DefaultMode = a_linkMode;
            // Dropping is turned off while linking; ResetLinkMode turns it back on.
            m_grid.AllowDrop = false;

			// Removes the links controller if it is installed, then adds it, so repeated calls leave
			// a single one that picks the mode and the cursor over each parameter.
			this.m_grid.Controller.RemoveController(this.m_linksController);
			this.m_grid.Controller.AddController(this.m_linksController);
		}

		/// <summary>
		/// Resets link mode
		/// </summary>
		public void ResetLinkMode()
		{
			// Also runs at the end of the constructor, so a new view starts in normal mode with
			// these controllers installed.
			this.m_linksController.DefaultMode = eLinkControllerMode.Disabled;
			this.m_grid.NormalCursor = Cursors.Default;
            m_grid.AllowDrop = true;

			// enables moving between links dragging selecting functionality
			this.m_grid.Controller.RemoveController(this.m_grid.Controller.FindController(typeof(StandardBehavior)));
			this.m_grid.Controller.AddController(StandardBehavior.Default);

			// re-adds the cell event dispatcher
			this.m_grid.Controller.RemoveController(this.m_grid.Controller.FindController(typeof(CellEventDispatcher)));
			this.m_grid.Controller.AddController(CellEventDispatcher.Default);

			// enables stream mouse selection
			this.m_grid.Controller.RemoveController(this.m_grid.Controller.FindController(typeof(StreamMouseSelection)));
			this.m_grid.Controller.AddController(StreamMouseSelection.Default);

			// controller is responsible for block dragging
			this.m_grid.Controller.RemoveController(this.m_grid.Controller.FindController(typeof(DragDropController)));
			this.m_grid.Controller.AddController(DragDropController.Default);
		}

		public void SetSelection(int a_startRow, int a_startColumn)
		{
			// Selects a single item cell by passing the same start and end.
			this.SetSelection(a_startRow, a_startColumn, a_startRow, a_startColumn);
		}

        /// <summary>
        /// Extra column offset the visitor uses for a block row's condition nesting; it is added to
        /// item columns when mapping to grid columns.
        /// </summary>
        public int GetConditionIndent(int a_blockNum)
        {
            return m_blockListVisitor.GetConditionIndent(a_blockNum);
        }

		/// <summary>
		/// Takes item coordinates and maps each to grid coordinates, clamped to the last row and
		/// column. Example: with one fixed row, two fixed columns and an indent of 1 on item row 4,
		/// item (4,3) becomes grid (5,6). The start column uses the start row's indent and the end
		/// column uses the end row's indent.
		/// </summary>
		public void SetSelection(int a_startRow, int a_startColumn, int a_endRow, int a_endColumn)
		{
			// for SetCursor to perform actualisation of it's data
            m_grid.Selection.ResetSelection(false);
			int realStartRow = Math.Min(m_grid.RowsCount - 1, a_startRow + m_grid.FixedRows);
			int realEndRow = Math.Min(m_grid.RowsCount - 1, a_endRow + m_grid.FixedRows);

			this.m_grid.Selection.Focus(new Position(realStartRow, Math.Min(m_grid.ColumnsCount - 1,
				a_startColumn + m_grid.FixedColumns + this.GetConditionIndent(a_startRow))), false);
			this.m_grid.Selection.SelectRange(new StreamRange(realStartRow, Math.Min(m_grid.ColumnsCount - 1, a_startColumn + m_grid.FixedColumns + this.GetConditionIndent(a_startRow)),
				realEndRow, Math.Min(m_grid.ColumnsCount - 1, a_endColumn + m_grid.FixedColumns + this.GetConditionIndent(a_endRow))), true);
		}

        public void SetSelection(IBlockItemLocation a_start)
		{
			this.SetSelection(a_start, a_start);
		}

        public void SetSelection(IBlockItemLocation a_start, IBlockItemLocation a_end)
        {
            this.SetSelection(a_start.Row, a_start.Column, a_end.Row, a_end.Column);
        }

        public void SetSelection(domBlockItemRange a_range)
        {
            this.SetSelection(a_range.Start.Row, a_range.Start.Column, a_range.End.Row, a_range.End.Column);
        }

        /// <summary>
        /// The range is already in grid coordinates, so no fixed-row, fixed-column or indent offset
        /// is applied.
        /// </summary>
        public void SetSelection(Range a_range)
        {
            // for SetCursor to perform actualisation of it's data
            m_grid.Selection.ResetSelection(false);
            m_grid.Selection.Focus(a_range.Start, false);
            this.m_grid.Selection.SelectRange(a_range, true);
        }

        private void OnCellGotFocus(SelectionBase sender, ChangeActivePositionEventArgs e)
        {
            if (CellGotFocus != null)
            {
                CellGotFocus(sender, e);
            }
        }

        /// <summary>
        /// Inverse of the mapping in SetSelection. For each data column left of the position, a
        /// cell that starts at that column reduces the count by its span minus one. Example: with
        /// one fixed column, a cell spanning grid columns 2-4 and a position at column 5, the count
        /// becomes 3, and 3-1-0 gives item column 2.
        /// </summary>
        private Position GetItemPosition(Position a_position)
        {
            if (a_position.IsEmpty() || a_position.Row < m_grid.FixedRows || a_position.Column < m_grid.FixedColumns)
            {
                return Position.Empty;
            }

            int colCount = a_position.Column;
            for (int i = m_grid.FixedColumns; i < a_position.Column; ++i)
            {
                if (m_grid[a_position.Row, i] != null)
                {
                    if (i == m_grid[a_position.Row, i].Range.Start.Column)
                    {
                        colCount -= m_grid[a_position.Row, i].ColumnSpan - 1;
                    }
                }
            }

            return new Position(a_position.Row - m_grid.FixedRows,
                colCount - m_grid.FixedColumns - this.GetConditionIndent(a_position.Row - m_grid.FixedRows));
        }

		private StreamRange GetItemsRange(StreamRange a_range)
		{
			// An empty range is returned unchanged; otherwise both ends are converted separately.
			if (a_range.IsEmpty())
			{
				return a_range;
			}

			return new StreamRange(this.GetItemPosition(a_range.Start), this.GetItemPosition(a_range.End));
		}

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Virtual, so a derived view can supply another visitor to Fill and UpdateCell.
        /// </summary>
        public virtual uicFillBlockListViewVisitor BlockListVisitor
        {
            get { return m_blockListVisitor; }
        }

        public SourceGrid.Grid Grid
        {
            get { return m_grid; }
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_grid = new SourceGrid.Grid();
            this.SuspendLayout();
            // 
            // m_grid
            // 
            this.m_grid.BackColor = System.Drawing.Color.White;
            this.m_grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_grid.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_grid.Location = new System.Drawing.Point(0, 0);
            this.m_grid.Name = "m_grid";
            this.m_grid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRowsUsingRow;
            this.m_grid.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            this.m_grid.Size = new System.Drawing.Size(693, 466);
            this.m_grid.TabIndex = 1;
            this.m_grid.TabStop = true;
            this.m_grid.ToolTipText = "";
            this.m_grid.SelectionMode = SourceGrid.GridSelectionMode.Stream;
            this.m_grid.Controller.AddController(StreamMouseSelection.Default);
            this.m_grid.VerticalScroll.LargeChange = 5;
            this.m_grid.AllowDrop = true;
            this.m_grid.Selection.BackColor = Color.FromArgb(35, m_grid.Selection.BackColor);
            // 
            // uicBlockListView
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_grid);
            this.Name = "uicBlockListView";
            this.Size = new System.Drawing.Size(693, 466);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Updates the whole table cell
		/// </summary>
		/// <param name="a_position">Cell position</param>
		/// <param name="a_item">Item containing the accept to invoke</param>
		public void UpdateCell(Position a_position, IBlockItem a_item)
		{
			// The condition level is reset before visiting one item. Disabled is set only when the
			// parent is a domBlock; otherwise it keeps the value it last had.
			this.BlockListVisitor.ConditionLevel = 0;
			this.BlockListVisitor.SetCurrentPosition(a_position);

            domBlock parentBlock = a_item.Parent as domBlock;

            if (parentBlock != null)
            {
                this.BlockListVisitor.Disabled = parentBlock.Disabled;
            }

			// sets accept to visitor object
			Color backColor = this.GetCellByPosition(a_position).View.BackColor;
			a_item.Accept(this.BlockListVisitor);
			this.GetCellByPosition(a_position).View.BackColor = backColor;

			// invalidates the cell   
        	m_grid.InvalidateCell(a_position);
		}

		/// <summary>
		/// Updates the cell by a given position where position doesn't take into account 
		/// the column indents because of the condition level
		/// </summary>
		/// <param name="a_location">Cell location</param>
		/// <param name="a_item">Item containing accept to invoke</param>
		public void UpdateCell(IBlockItemLocation a_location, IBlockItem a_item)
		{
            // Maps an item location to a grid position. For example, item (2,1) with one fixed
            // row, one fixed column and an indent of 2 becomes grid (3,4).
            Position position = new Position(a_location.Row + m_grid.FixedRows,
                a_location.Column + m_grid.FixedColumns + m_blockListVisitor.GetConditionIndent(a_location.Row));
			this.UpdateCell(position, a_item);
		}

        public bool ShowConditionIndents
        {
            get { return m_blockListVisitor.ShowConditionIndents; }
            set
            {
                // The grid is refilled only on a real change; with no stored aggregator, Fill
                // returns at once.
                if (ShowConditionIndents != value)
                {
                    m_blockListVisitor.ShowConditionIndents = value;
                    Fill(m_blockAggregator);    // refills the content
                }
            }
        }

		/// <summary>
		/// Fills the block list
		/// </summary>
		/// <param name="a_obj"></param>
		public virtual void Fill(IBlockAggregator a_obj)
		{
            // The aggregator is stored before the null check, so passing null also clears the
            // aggregator used for later refills.
            m_blockAggregator = a_obj;
			if (a_obj == null)
			{
				return;
			}

			// The selection is captured in grid coordinates before the visitor rewrites the cells,
			// then reapplied afterwards.
			StreamRange referenceRange = (m_grid.Selection as StreamSelection).SelectedRange;
			// required to access in object view
			m_grid.Tag = a_obj;

            // grid accepts the visitor
            m_grid.BeginUpdate();
            a_obj.Accept(this.BlockListVisitor);
            m_grid.EndUpdate();

            // A previous selection is restored; otherwise the first cell gets focus.
            if (!referenceRange.IsEmpty())
            {
                this.SetSelection(referenceRange);
            }
            else
            {
                m_grid.Selection.FocusFirstCell(true);
            }
		}

		public void UpdateLongBlock(domBlock a_block)
		{
			if (a_block == null)
			{
				return;
			}

			// A new block type cell replaces the one in grid column 1 of the block's row; the
			// block's Position is taken as its item row.
			ItemCell cell = uicBlockListViewFactory.CreateBlockTypeCell(a_block);
			
			m_grid[a_block.Position + m_grid.FixedRows, 1] = cell;
			m_grid.InvalidateCell(cell);
		}

        public void UpdateBlockDescription(domBlockDescription a_block)
        {
            if (a_block == null)
            {
                return;
            }

            // The description cell sits in the first data column after the row's condition indent.
            // Its model text and its HTML view are both updated from the same text.
            Cell c = m_grid.GetCell(a_block.Position + m_grid.FixedRows,
                m_grid.FixedColumns + GetConditionIndent(a_block.Position)) as Cell;

            (c.Model.ValueModel as ItemModelSimple).Text = a_block.HtmlText;
            (c.View as ItemViewDescription).PrepareContainerHtml(a_block.HtmlText);

            ItemCell bnCell = uicBlockListViewFactory.CreateBlockNumberCell(a_block);

			// The block number cell in grid column 0 is replaced, then the bounding range from it
			// to the description cell is redrawn.
			m_grid[a_block.Position + m_grid.FixedRows, 0] = bnCell;
			m_grid.InvalidateRange(Range.GetBounds(bnCell.Range, c.Range));
        }

		#region event handling
		protected override void WndProc(ref Message m)
		{
			// In WM_SETCURSOR, the WParam is the window under the cursor and the low word of
			// LParam is the hit-test code. While a link mode is set, the links controller picks
			// the cursor over the grid's client area, and skipping base processing stops the
			// default cursor from being restored.
			if (m.Msg == (int)Win32.Msgs.WM_SETCURSOR && m.WParam == m_grid.Handle &&
				(short)m.LParam == (short)Win32.HitTest.HTCLIENT && this.m_linksController.DefaultMode != eLinkControllerMode.Disabled)
			{
				this.m_linksController.SetCursor();
                return;
			}

            base.WndProc(ref m);
		}
		#endregion

        #region IScrollableControl Members

        public override int TotalLinesCount
        {
            // Counts only data rows, excluding the grid's fixed rows.
            get { return Grid.RowsCount - Grid.FixedRows; }
        }

        #endregion
    }
}
