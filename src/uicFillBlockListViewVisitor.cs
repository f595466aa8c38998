/*
 * Fills a SourceGrid Grid from an optfile block list by acting as its visitor. VisitBlockListStart
 * clears the grid, adds two fixed ruler columns and enough data columns for the widest block. Each
 * block then gets its own row, filled cell by cell from a running row and column cursor and padded
 * to full width when the block ends. Disabled and comment state, condition nesting and fold state
 * live in fields that the visit methods set and reset in step, so the calls must arrive in
 * document order. VisitBlockItemListStart is a second mode that lays one item list out in a single
 * row without the ruler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Optfile.Controller;
using Veltelio.Postprocessor.Controls.GeneralControls;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
  public class uicFillBlockListViewVisitor : IOptfileVisitorOfBlockList, IOptfileVisitorOfBlockItem, IDisposable
  {
    /// <summary>
    /// Re-raises the factory's static help-document link event, with the factory's sender, to
    /// whoever listens on this visitor.
    /// </summary>
    public event ParameterizedEventHandler<string> LinkToHelpDocumentClicked;    
    public event ParameterizedEventHandler<string> LinkToHelpFileClicked;    
    public event EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs> ImageLoad;    
    /// <summary>
    /// Row cursor: the grid row the next cell goes into. Row 0 is the fixed header row, so data
    /// rows start at 1.
    /// </summary>
    public int CurRowPos { get; protected set; }
    /// <summary>
    /// Column cursor: the next free column in the current row. AddCell advances it by each cell's
    /// ColumnSpan.
    /// </summary>
    public int CurColPos { get; protected set; }
    public static int RowHight { get { return uicBlockListView.CellHeight; } }
    /// <summary>
    /// Pixel height given to rows whose block is a condition marker, instead of RowHight.
    /// </summary>
    public static int RowConditionMarkerHight { get { return 20; } }
    /// <summary>
    /// Width given to every data column that AddColumns creates. GetColumnCountInBlock also uses it
    /// to turn measured text width into a column count.
    /// </summary>
    private int m_colWidth = uicBlockListView.CellWidth;
    protected Grid m_control;
    /// <summary>
    /// While set, AddCell gives each new cell the disabled style. VisitBlockStart sets it from the
    /// block, and the block-end paths clear it.
    /// </summary>
    private bool m_disabled;
    public bool Disabled
    {
      get { return m_disabled; }
      set { m_disabled = value; }
    }

    /// <summary>
    /// Set between a comment-start item and its comment-end item, so the items between them get the
    /// commented style.
    /// </summary>
    private bool m_commented;
    public bool Commented
    {
      get { return m_commented; }
      set { m_commented = value; }
    }
    /// <summary>
    /// Chooses whether Clear creates the two fixed ruler columns and whether InsertRow fills them.
    /// VisitBlockListStart turns it on and VisitBlockItemListStart turns it off.
    /// </summary>
    public bool ShowVerticalRuller { get; set; }
    /// <summary>
    /// Counts nested enabled If markers during a pass: If adds one and EndIf takes one away. Clear
    /// and VisitBlockItemListEnd reset it to zero.
    /// </summary>
    private int m_conditionLevel = 0;
    public int ConditionLevel
    {
      get { return m_conditionLevel; }
      set { m_conditionLevel = value; }
    }
    
    
    /// <summary>
    /// Optional hook, called with each cell just before AddCell puts it into the grid. Padding
    /// cells from CompleteRowByEmptyCells skip it.
    /// </summary>
    public Action<ItemCell> PreAddCell;
    /// <summary>
    /// Optional hook, called with each newly inserted and sized row.
    /// </summary>
    public Action<Grid.GridRow> PostAddRow;

    /// <summary>
    /// Subscribes to the factory's static events. Dispose must be called to drop these
    /// subscriptions.
    /// </summary>
    public uicFillBlockListViewVisitor(Grid a_control)
    {
      ShowVerticalRuller = true;
      m_control = a_control;
      uicBlockListViewFactory.LinkToHelpDocumentClicked += OnLinkToHelpDocumentClicked;
      uicBlockListViewFactory.LinkToHelpFileClicked += OnLinkToHelpFileClicked;
      uicBlockListViewFactory.ImageLoad += OnImageLoad;
    }

    /// <summary>
    /// Unsubscribes from the factory's static events, which otherwise keep this visitor and its grid referenced.
    /// </summary>
    public void Dispose()
    {
      uicBlockListViewFactory.LinkToHelpDocumentClicked -= OnLinkToHelpDocumentClicked;
      uicBlockListViewFactory.LinkToHelpFileClicked -= OnLinkToHelpFileClicked;
      uicBlockListViewFactory.ImageLoad -= OnImageLoad;
    }

    private void OnLinkToHelpDocumentClicked(object sender, uicParameterizedEventArgs<string> e)
    {
      if (LinkToHelpDocumentClicked != null)
      {
        LinkToHelpDocumentClicked(sender, e);
      }
    }

    private void OnLinkToHelpFileClicked(object sender, uicParameterizedEventArgs<string> e)
    {
      if (LinkToHelpFileClicked != null)
      {
        LinkToHelpFileClicked(sender, e);
      }
    }

    private void OnImageLoad(object sender, HtmlRenderer.Entities.HtmlImageLoadEventArgs e)
    {
      if (ImageLoad != null)
      {
        ImageLoad(sender, e);
      }
    }

    public void SetCurrentPosition(Position a_position)
    {
      CurRowPos = a_position.Row;
      CurColPos = a_position.Column;
    }

    /// <summary>
    /// Adds an empty cell at the cursor through AddCell, so the current disabled and commented
    /// styles and PreAddCell still apply.
    /// </summary>
    public void InsertEmptyCell(bool a_enabled)
    {
      AddCell(uicBlockListViewFactory.CreateEmptyCell(a_enabled));
    }

    
    /// <summary>
    /// Resets the grid to a single 22-pixel header row. With the ruler on, it also adds two
    /// 24-pixel fixed columns with their headers. It also resets the cursor and the disabled,
    /// commented and condition-level state. It does not touch the fold stack, which
    /// VisitBlockListEnd empties.
    /// </summary>
    public void Clear()
    {
      m_control.Selection.ResetSelection(false);
      m_control.Columns.Clear();
      m_control.Rows.Clear();
      m_control.RowsCount = 1;
      m_control.FixedRows = 1;
      m_control.Rows[0].Height = 22;
      m_conditionLevel = 0;

      m_control.LinkedControls.RemoveAll();
      if (!ShowVerticalRuller)
      {
        m_control.FixedColumns = 0;
      }
      else
      {
        m_control.ColumnsCount = 2;
        m_control.FixedColumns = 2;
        m_control.Columns[0].Width = 24;
        m_control.Columns[1].Width = 24;
        m_control[0, 0] = uicBlockListViewFactory.CreateBlockNotesHeader(null);
        m_control[0, 1] = uicBlockListViewFactory.CreateLongBlockHeader(null);
      }

      CurColPos = 0;
      CurRowPos = 0;
      m_disabled = false;
      m_commented = false;
    }

    protected void AddCell(ItemCell a_cell)
    {
      // Ruler cells sit in the fixed columns and never get the commented style; only data cells
      // do.
      if (m_commented && CurColPos >= m_control.FixedColumns)
      {
        a_cell.View.SetVisualStyle(VisualStyles.CommentedItem);
      }
      
      // The disabled style is applied after the commented one, so a cell in a disabled, commented
      // block gets both calls with disabled last.
      if (m_disabled)
      {
        a_cell.View.SetVisualStyle(VisualStyles.DisabledItem);
      }

      if (PreAddCell != null)
      {
        PreAddCell(a_cell);
      }
      m_control[CurRowPos, CurColPos] = a_cell;
      // The cursor moves by the span the cell has now. Callers that widen a cell after adding it
      // must advance the cursor themselves.
      CurColPos += a_cell.ColumnSpan;
    }
    
    /// <summary>
    /// Appends columns one at a time. Each new column gets a header numbered from 1 past the fixed
    /// columns: with two fixed columns, the first added column becomes column 2 with header 1.
    /// </summary>
    public void AddColumns(int a_columnCount)
    {
      for (int i = 1; i <= a_columnCount; i++)
      {
        m_control.ColumnsCount++;
        m_control[0, m_control.ColumnsCount - 1] = uicBlockListViewFactory.CreateHeaderCell(m_control.ColumnsCount - m_control.FixedColumns);
        m_control.Columns[m_control.ColumnsCount - 1].Width = m_colWidth;
      }
    }

    /// <summary>
    /// Fills the two fixed columns of a new row with the block's number cell and type cell, moving
    /// the cursor to column 2.
    /// </summary>
    private void AddVerticalRuller(domBlock a_block)
    {
      if (!ShowVerticalRuller)
      {
        return;
      }
      AddCell(uicBlockListViewFactory.CreateBlockNumberCell(a_block));
      AddCell(uicBlockListViewFactory.CreateBlockTypeCell(a_block));
    }

    #region IOptfileVisitorOfBlockList Members

    /// <summary>
    /// Starts a full block-list pass. It suspends layout until VisitBlockListEnd, rebuilds the grid
    /// with the ruler, then sizes the columns from the widest block before any row is added.
    /// </summary>
    public virtual bool VisitBlockListStart(IOptfileElementArrayListRO a_obj)
    {
      m_control.SuspendLayout();
      m_control.Rows.SuspendLayout();

      ShowVerticalRuller = true;
      Clear();
      SetMaxColumnCount(GetMaxColumnCount(a_obj));
      return true;
    }

    /// <summary>
    /// A structure item that is unfolded takes one column per item of its referenced list. Any
    /// other item, or a folded structure, takes one column.
    /// </summary>
    private int GetColumnCountInCell(IBlockItem a_item)
    {
      domBlockItemStructure structure = a_item as domBlockItemStructure;
      if (structure == null || structure.Folded)
      {
        return 1;
      }

      return structure.Reference.Items.Count;
    }

    private bool m_showConditionIndents = true;
    internal bool ShowConditionIndents
    {
      get
      {
        return m_showConditionIndents;
      }
      set
      {
        if (m_showConditionIndents != value)
        {
          m_showConditionIndents = value;
        }
      }
    }

    /// <summary>
    /// Looks up the block by index in the block list stored in the grid's Tag. It returns 0 when
    /// indents are hidden, the Tag is not a block list, or the index is out of range.
    /// </summary>
    public int GetConditionIndent(int a_blockNum)
    {
      if (!ShowConditionIndents)
        return 0;

      domBlockList block_list = m_control.Tag as domBlockList;
      if (block_list != null && a_blockNum < block_list.Count && a_blockNum >= 0)
        return GetConditionIndent(block_list[a_blockNum]);
      return 0;
    }

    
    /// <summary>
    /// Walks the sibling blocks from the start up to the target. An enabled If marker adds one
    /// level, and so does the target itself when it is an If, even a disabled one. An enabled EndIf
    /// before the target removes one level. A marker target then loses one level so it lines up
    /// with its If. For blocks If, A, EndIf, B the result is 0 for If, 1 for A, 0 for EndIf and 0
    /// for B. A target not in the list is counted against the whole list.
    /// </summary>
    public virtual int GetConditionIndent(domBlockItemList a_blockItemList, bool a_ignoreSetting = false)
    {
      if (!a_ignoreSetting && !m_showConditionIndents)
      {
        return 0;
      }

      if (a_blockItemList == null)
      {
        return 0;
      }

      domBlockList blockList = a_blockItemList.Parent as domBlockList;
      if (blockList == null)
      {
        return 0;
      }

      int indent = 0;
      foreach (domBlock block in blockList)
      {
        if (block is domBlockConditionMarkerIf)
        {
          if (!block.Disabled || block == a_blockItemList)
          {
            indent++;
          }
        }
        if (block == a_blockItemList)
        {
          break;
        }
        if (block is domBlockConditionMarkerEndIf)
        {
          // The indent > 0 check keeps an unmatched EndIf from pushing the count below zero for
          // the blocks after it.
          if (!block.Disabled && indent > 0)
          {
            indent--;
          }
        }
      }

      if (a_blockItemList is domBlockConditionMarkerBase)
      {
        indent--;
      }

      return Math.Max(0, indent);
    }

    /// <summary>
    /// Returns how many data columns a block needs, its condition indent included.
    /// </summary>
    private int GetColumnCountInBlock(domBlock a_block)
    {
      domBlockConditionMarkerElseIf marker = a_block as domBlockConditionMarkerElseIf;
      if (marker != null)
      {
        // When indents are hidden, the marker text carries eight spaces per level in their place,
        // so they are measured too.
        string condition = marker.ToString();
        int indent = GetConditionIndent(a_block, true);
        if (!m_showConditionIndents)
        {
          for (int i = 0; i < indent; i++)
          {
            condition += "        ";
          }
        }
        // Adds 20 pixels of padding and rounds up to whole columns. For example, text 130 pixels
        // wide with 50-pixel columns needs 150 / 50 = 3 columns, and text 200 pixels wide needs
        // 220 / 50 = 4.4, rounded up to 5.
        double Maxcount = Math.Ceiling(Convert.ToDouble(TextRenderer.MeasureText(condition, m_control.Font).Width + 20) / Convert.ToDouble(m_colWidth));

        // At least three columns, plus the real indent columns, which are zero when indents are
        // hidden.
        return Math.Max(3, Convert.ToInt32(Maxcount)) + GetConditionIndent(a_block);
      }

      // A description block is sized to a fixed seven columns, plus its indent.
      if (a_block is domBlockDescription)
      {
        return 7 + GetConditionIndent(a_block);
      }

        // A referring block takes one column per referenced entry, plus its indent. Any other
        // block sums its items' column counts.
        if (a_block is IBlockReferring)
      {
        return (a_block as IBlockReferring).Count + GetConditionIndent(a_block);
      }
      else
      {
        return a_block.Items.Sum(o => GetColumnCountInCell(o)) + GetConditionIndent(a_block);
      }
    }

    /// <summary>
    /// Returns 0 for anything that is not a block list and 1 for an empty list. Otherwise it
    /// returns the widest block plus one spare column at the right.
    /// </summary>
    public int GetMaxColumnCount(IOptfileElementArrayListRO a_obj)
    {
      domBlockList blockList = a_obj as domBlockList;
      if (blockList == null)
      {
        return 0;
      }
      if (blockList.Count == 0)
      {
        return 1;
      }

      return blockList.Max(o => GetColumnCountInBlock(o)) + 1;
    }
    /// <summary>
    /// Adds the data columns, then stores the row width as an absolute column index, fixed columns
    /// included, which is where CompleteRowByEmptyCells stops.
    /// </summary>
    public void SetMaxColumnCount(int a_count)
    {
      AddColumns(a_count);
      m_maxColumnCount = a_count + m_control.FixedColumns;
    }

    protected int m_maxColumnCount;
    /// <summary>
    /// Ends a full pass: it appends a trailing untagged row padded with enabled empty cells,
    /// selects the first data cell and resumes layout in the reverse order of suspension.
    /// </summary>
    public virtual void VisitBlockListEnd(IOptfileElementArrayListRO a_obj)
    {
      m_foldStack.Clear();
      InsertRow(null);
      CompleteRowByEmptyCells(false, 0);
      m_control.Selection.SelectCell(new Position(m_control.FixedRows, m_control.FixedColumns), true);
      m_control.Rows.ResumeLayout();
      m_control.ResumeLayout();
    }

    #endregion

    #region IOptfileVisitorOfBlock Members

    /// <summary>
    /// A null block still gets its own untagged row holding one enabled empty cell.
    /// </summary>
    public virtual void VisitBlockNull(IBlockRO a_obj)
    {
      InsertRow(null);
      AddCell(uicBlockListViewFactory.CreateEmptyCell(true));
    }

    /// <summary>
    /// Inserts a new row below the cursor and moves the cursor to its start. It skips this when the
    /// current row is already tagged with the same block, so a second start for one block does not
    /// make a second row. A null block always gets a new row.
    /// </summary>
    public virtual void InsertRow(domBlockItemList a_obj)
    {
      if (a_obj != null && m_control.Rows[CurRowPos] != null && m_control.Rows[CurRowPos].Tag == a_obj)
      {
        return;
      }
      CurColPos = 0;
      CurRowPos++;
      m_control.Rows.Insert(CurRowPos);
      m_control.Rows[CurRowPos].Tag = a_obj;
      
      if (a_obj != null && a_obj.IsConditionMarker)
      {
        m_control.Rows[CurRowPos].Height = RowConditionMarkerHight;
      }
      else
      {
        m_control.Rows[CurRowPos].Height = RowHight;
      }

      // A block-item list that is not a domBlock becomes null here. Nothing is added when the
      // ruler is off.
      AddVerticalRuller(a_obj as domBlock);

      if (PostAddRow != null)
      {
        PostAddRow(m_control.Rows[CurRowPos]);
      }

      // Visibility is set last from the fold stack, so rows inside a folded If region, including
      // that region's Else, ElseIf and EndIf rows, are hidden.
      m_control.Rows[CurRowPos].Visible = !IsFolded;
    }
    
    /// <summary>
    /// Fills the leading indent columns with disabled empty cells. It works only at the start of a
    /// row: once a data cell has been placed past the fixed columns, it does nothing.
    /// </summary>
    public void InsertConditionIndents(IBlockRO a_obj)
    {
      if (!ShowConditionIndents)
      {
        return;
      }
      if (CurColPos > m_control.FixedColumns)
      {
        return;
      }

      int indent = GetConditionIndent(a_obj as domBlockItemList);
      for (int i = 0; i < indent; i++)
      {
        InsertEmptyCell(false);
      }
    }

    public virtual bool VisitBlockStart(IBlockRO a_obj)
    {
      var block = a_obj as domBlock;
      // Blocks that cannot be disabled are never drawn disabled, whatever their Disabled flag
      // says.
      m_disabled = a_obj.CanBeDisabled && a_obj.Disabled;
      InsertRow(block);
      InsertConditionIndents(a_obj);
      return true;
    }

    public virtual void VisitBlockEnd(IBlockRO a_obj)
    {
      // The flag is cleared before padding because the padding styles itself from the block's own
      // Disabled value instead.
      m_disabled = false;
      CompleteRowByEmptyCells(a_obj.Disabled);
    }

    /// <summary>
    /// Writes empty cells straight into the grid up to m_maxColumnCount, bypassing AddCell. Cells
    /// whose data-column index is below a_indentCount are created disabled; with the default of 0,
    /// every cell is enabled.
    /// </summary>
    public void CompleteRowByEmptyCells(bool a_disabled, int a_indentCount = 0)
    {
      while (CurColPos < m_maxColumnCount)
      {
        var cell = uicBlockListViewFactory.CreateEmptyCell(CurColPos - m_control.FixedColumns >= a_indentCount);
        if (a_disabled)
        {
          cell.View.SetVisualStyle(VisualStyles.DisabledItem);
        }
        m_control[CurRowPos, CurColPos] = cell;
        CurColPos++;
      }
    }

    #endregion

    #region IOptfileVisitorOfColumnRefferingList Members

    public virtual bool VisitColumnListStart(IOptfileElementArrayListRO a_obj)
    {
      return VisitBlockItemListStart(a_obj);
    }

    public virtual void VisitColumnListEnd(IOptfileElementArrayListRO a_obj)
    {
      VisitBlockItemListEnd(a_obj);
    }

    #endregion

    #region IOptfileVisitorOfBlockItemList Members

    /// <summary>
    /// Single-row mode: no ruler and no fixed columns, so m_maxColumnCount is both the absolute and
    /// the data width. That width is one column per item plus a spare. Row 1 is inserted directly,
    /// so it carries no tag and no fold visibility.
    /// </summary>
    public virtual bool VisitBlockItemListStart(IOptfileElementArrayListRO a_obj)
    {
      m_control.Rows.SuspendLayout();
      m_control.SuspendLayout();
      ShowVerticalRuller = false;
      Clear();
      m_maxColumnCount = ((a_obj as domBlockItemList).Count) + 1;
      CurRowPos++;
      m_control.Rows.Insert(CurRowPos);
      m_control.Rows[CurRowPos].Height = RowHight;
      if (PostAddRow != null)
      {
        PostAddRow(m_control.Rows[CurRowPos]);
      }

      AddColumns(m_maxColumnCount);
      return true;
    }

    public virtual void VisitBlockItemListEnd(IOptfileElementArrayListRO a_obj)
    {
      // Resets the condition level after the single row is padded to full width.
      m_conditionLevel = 0;
      CompleteRowByEmptyCells(false, 0);
      m_control.Selection.SelectCell(new Position(m_control.FixedRows, m_control.FixedColumns), true);
      m_control.Rows.ResumeLayout();
      m_control.ResumeLayout();
    }

    #endregion

    #region IOptfileVisitorOfBlockItem Members

    /// <summary>
    /// Text cells are editable only when AllowEditableCells allows it.
    /// </summary>
    public virtual bool VisitBlockItemTextStart(IBlockItemTextRO a_obj)
    {
      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domBlockItemText, AllowEditableCells));

      return true;
    }

    public virtual void VisitBlockItemTextEnd(IBlockItemTextRO a_obj)
    {
    }

    public virtual void VisitBlockItemCommentStart(IBlockItemCommentStartRO a_obj)
    {
      // The start marker is added before the flag is set, and the end marker after it is cleared.
      // Only the items between the two markers are styled as commented.
      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domBlockItemCommentStart));

      m_commented = true;
    }

    public virtual void VisitBlockItemCommentEnd(IBlockItemCommentEndRO a_obj)
    {
      m_commented = false;

      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domBlockItemCommentEnd));
    }

    public virtual void VisitBlockItemNull(IBlockItemRO a_obj)
    {
    }

    public virtual bool VisitBlockItemParameterStart(IBlockItemParameterRO a_obj)
    {
      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domBlockItemParameter));
      return true;
    }

    public void VisitBlockItemParameterEnd(IBlockItemParameterRO a_obj)
    {
    }

    public virtual void VisitBlockItemStructure(IBlockItemStructureRO a_obj)
    {
      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domBlockItemStructure));
    }

    #endregion

    #region IOptfileVisitorOfBlock Members

    /// <summary>
    /// A table block is shown as one cell in its own row. It calls VisitBlockStart itself, then
    /// pads the row and clears the disabled flag, doing the block-end work in the same call.
    /// </summary>
    public virtual void VisitBlockTable(IBlockTableRO a_obj)
    {
      domBlockTable item = a_obj as domBlockTable;
      VisitBlockStart(item);
      AddCell(uicBlockListViewFactory.CreateCell(item));
      CompleteRowByEmptyCells(a_obj.Disabled);
      m_disabled = false;
    }

    public virtual void VisitBlockNestedCommand(IBlockNestedCommandRO a_obj)
    {
      domBlockNestedCommand item = a_obj as domBlockNestedCommand;
      VisitBlockStart(item);
      AddCell(uicBlockListViewFactory.CreateCell(item));
      CompleteRowByEmptyCells(a_obj.Disabled);
      m_disabled = false;
    }

    public void VisitBlockNestedText(IBlockNestedTextRO a_item)
    {
      domBlockNestedText item = a_item as domBlockNestedText;
      VisitBlockStart(item);
      AddCell(uicBlockListViewFactory.CreateCell(item));
      CompleteRowByEmptyCells(a_item.Disabled);
      m_disabled = false;
    }

    public void VisitBlockDescription(IBlockDescriptionRO a_item)
    {
      domBlockDescription item = a_item as domBlockDescription;
      VisitBlockStart(item);
      // This overload also takes the grid.
      ItemCell cell = uicBlockListViewFactory.CreateCell(item, m_control, AllowEditableCells);
      AddCell(cell);
      // Stretches the description across the remaining data columns, minus its indent and the
      // spare column. For example, with 2 fixed and 10 data columns (m_maxColumnCount 12) and an
      // indent of 1, the span is 12 - 2 - 1 - 1 = 8.
      cell.ColumnSpan = Math.Max(1, m_maxColumnCount - m_control.FixedColumns - GetConditionIndent(cell.Tag as domBlockDescription) - 1);
      // AddCell already moved the cursor by the cell's span at that time. Adding span - 1 brings
      // the total to the new span when that earlier span was one.
      CurColPos += cell.ColumnSpan - 1;
      CompleteRowByEmptyCells(false);
      m_disabled = false;
    }
    #endregion
    #region IOptfileVisitorOfParameterValueHolder Members

    public virtual void VisitParameterValueHolderExplicit(IParameterValueHolderRO a_obj)
    {
    }

    public virtual void VisitParameterValueHolderExpression(IParameterValueHolderRO a_obj)
    {
    }

    public virtual void VisitParameterValueHolderFunction(IParameterValueHolderRO a_obj)
    {
    }

    public virtual void VisitParameterValueHolderNull(IParameterValueHolderRO a_obj)
    {
    }

    public virtual void VisitParameterValueHolderParameter(IParameterValueHolderRO a_obj)
    {
    }

    #endregion

    #region IOptfileVisitorOfColumn Members

    /// <summary>
    /// Adds one cell for the column and returns false.
    /// </summary>
    public virtual bool VisitColumnStart(IColumnRO a_obj)
    {
      AddCell(uicBlockListViewFactory.CreateCell(a_obj as domColumn));
      return false;
    }

    public virtual void VisitColumnEnd(IColumnRO a_obj)
    {
    }

    public void VisitColumnValueHolderFunction(IParameterValueHolderRO a_holder)
    {
    }

    public void VisitColumnValueHolderExpression(IParameterValueHolderRO a_holder)
    {
    }

    public void VisitColumnValueHolderNull(IParameterValueHolderRO a_holder)
    {
    }

    #endregion

    #region IOptfileVisitorOfLink Members

    public virtual void VisitLink(ILinkRO a_obj)
    {
    }

    #endregion

    #region IOptfileVisitorOfLinkList Members

    public virtual bool VisitLinkListStart(IOptfileElementMapListRO a_obj)
    {
      return true;
    }

    public virtual void VisitLinkListEnd(IOptfileElementMapListRO a_obj)
    {
    }

    #endregion

    /// <summary>
    /// Spans a marker cell across the rest of the row, leaving the indent and the spare column,
    /// then pads the row. It uses the same arithmetic as VisitBlockDescription and reads the marker
    /// back from the cell's Tag.
    /// </summary>
    private void AddConditionMarkerCell(ItemCell a_cell)
    {
      AddCell(a_cell);
      a_cell.ColumnSpan = Math.Max(1, m_maxColumnCount - m_control.FixedColumns - GetConditionIndent(a_cell.Tag as domBlockConditionMarkerBase) - 1);
      CurColPos += a_cell.ColumnSpan - 1;
      CompleteRowByEmptyCells(false);
      m_disabled = false;
    }

    public void VisitBlockConditionMarkerIf(IBlockConditionMarkerIfRO a_item)
    {
      domBlockConditionMarkerIf item = a_item as domBlockConditionMarkerIf;
      VisitBlockStart(item);
      // The factory gets the indent computed even when indents are hidden, plus a flag saying
      // whether they are hidden.
      AddConditionMarkerCell(uicBlockListViewFactory.CreateCell(item, GetConditionIndent(item, true), AllowEditableCells, !m_showConditionIndents));
      // A disabled If changes neither the nesting level nor the fold stack. Its disabled EndIf
      // does the same, which keeps the pushes and pops paired.
      if (!a_item.Disabled)
      {
        m_conditionLevel++;
        // The pushed value is true when this If is folded or an enclosing region already is, so
        // nested regions stay hidden under a folded parent. The If row itself was inserted before
        // this push, so it follows only the outer state.
        m_foldStack.Push(item.IsFolded || IsFolded);
      }
    }

    /// <summary>
    /// One entry per open enabled If region: whether rows inside that region are hidden.
    /// </summary>
    private Stack<bool> m_foldStack = new Stack<bool>();
    private bool IsFolded { 
            get
      { 
        if (m_foldStack.Count == 0)
        {
          return false;
        }
        return m_foldStack.Peek(); 
      } 
    }

    /// <summary>
    /// Virtual switch passed to the factory for text, description, If and ElseIf cells. This class
    /// always returns true.
    /// </summary>
    protected virtual bool AllowEditableCells { get { return true; } }

    public void VisitBlockConditionMarkerElseIf(IBlockConditionMarkerElseIfRO a_item)
    {
      domBlockConditionMarkerElseIf item = a_item as domBlockConditionMarkerElseIf;
      VisitBlockStart(item);
      AddConditionMarkerCell(uicBlockListViewFactory.CreateCell(item, GetConditionIndent(item, true), AllowEditableCells, !m_showConditionIndents));
    }

    public void VisitBlockConditionMarkerElse(IBlockConditionMarkerElseRO a_item)
    {
      domBlockConditionMarkerElse item = a_item as domBlockConditionMarkerElse;
      VisitBlockStart(item);
      // Unlike If and ElseIf, the Else cell is created without the editable setting.
      AddConditionMarkerCell(uicBlockListViewFactory.CreateCell(item, GetConditionIndent(item, true), !m_showConditionIndents));
    }

    public void VisitParameterValueHolderDefault(IParameterValueHolderRO a_obj)
    {
    }

    public void VisitBlockConditionMarkerEndIf(IBlockConditionMarkerEndIfRO a_item)
    {
      domBlockConditionMarkerEndIf item = a_item as domBlockConditionMarkerEndIf;
      VisitBlockStart(item);
      if (!a_item.Disabled)
      {
        // The level drops before the EndIf cell is built. The EndIf row was inserted while the
        // stack still held its If's fold state, so it is hidden together with a folded region.
        m_conditionLevel--;
      }
      AddConditionMarkerCell(uicBlockListViewFactory.CreateCell(item, GetConditionIndent(item, true), !m_showConditionIndents));
      // The count check lets an EndIf with no matching enabled If pass without emptying an already
      // empty stack.
      if (m_foldStack.Count > 0 && !a_item.Disabled)
      {
        m_foldStack.Pop();
      }
    }

    public void VisitColumnValueHolderParameter(IParameterValueHolderRO a_holder)
    {
    }
  }
}
