/*
 * These tests fill the block-list view with small sample DOM lists and then read back what lands
 * in its grid. Each test runs inside Ui.Run, builds blocks with Sample, calls view.Fill and
 * inspects view.Grid by (row, column). In those coordinates row 0 holds the item-column numbers,
 * column 0 the block number and column 1 the block-type image, so item k of block b sits at grid
 * cell (b + 1, 2 + k) plus any condition indent. The tests check cell tags, value models,
 * background colours, spans, row heights and visibility, and the events raised by clicks and
 * painting.
 */
using System.Drawing;
using System.Linq;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;
using Xunit;
using Strings = Veltelio.Postprocessor.CommonResources.Properties.Strings;

namespace Veltelio.Postprocessor.Controls.BlockListView.Tests
{
    /// <summary>
    /// What Fill, the update methods and the description cell write into the grid.
    /// </summary>
    public class FillTests
    {
        /// <summary>
        /// Reads the value model of an item cell; the cast throws if the cell carries another model
        /// type, so use it only on item cells.
        /// </summary>
        private static ItemModelSimple Model(Cell a_cell)
        {
            return (ItemModelSimple)a_cell.Model.ValueModel;
        }

        /// <summary>
        /// Background colour of a cell's view, compared against the VisualStyles entries to tell
        /// item kinds apart.
        /// </summary>
        private static Color BackColor(Cell a_cell)
        {
            return ((ItemView)a_cell.View).BackColor;
        }

        [Fact]
        public void FillBlockListWritesHeaderRulerItemsAndTrailingRow()
        {
            // Three blocks fill grid rows 1 to 3: a long one with a parameter, a text and a
            // structure, a continuous one with a commented parameter, and a disabled one.
            Ui.Run(view =>
            {
                domBlockItemParameter x = Sample.Parameter(1, "X", "10");
                x.OutputToTape = eOutputToTape.Both;
                // The tape output setting and a link are set on x, so its cell's model is later
                // expected to hold four flags.
                x.Links[2] = new domLink(true, new domParameterBase { Id = 2 });
                domStructure structure = new domStructure { Name = "S" };
                structure.Items.Add(Sample.Parameter(3, "A"));
                structure.Items.Add(Sample.Parameter(4, "B"));
                domBlock disabled = Sample.Block(Sample.Parameter(6, "Z"));
                disabled.Disabled = true;
                view.Fill(new domBlockList
                {
                    Sample.Block(eBlockType.Long, x, new domBlockItemText { Text = "T" }, new domBlockItemStructure { Reference = structure }),
                    Sample.Block(eBlockType.Continuous, new domBlockItemCommentStart(), Sample.Parameter(5, "Y"), new domBlockItemCommentEnd()),
                    disabled,
                });
                Grid grid = view.Grid;

                // header row numbers the 4 + 1 item columns after the block number and type columns
                Assert.Equal(new[] { 1, 2, 5, 7 }, new[] { grid.FixedRows, grid.FixedColumns, grid.RowsCount, grid.ColumnsCount });
                // Header labels start at 1 in the first item column (2); the fifth and last label,
                // "5", sits in column 6.
                Assert.Equal("1", grid[0, 2].Value);
                Assert.Equal("5", grid[0, 6].Value);
                Assert.Equal("1", grid[1, 0].Value);
                // Column 1 of a long block's row holds an image; a normal block's row has none, as
                // the update test shows.
                Assert.NotNull(grid[1, 1].Image);

                // The cell's Tag is the DOM item itself, so callers can map cells back to items by
                // reference.
                Cell cell = grid[1, 2];
                Assert.Same(x, cell.Tag);
                Assert.Equal("X", Model(cell).UiText);
                Assert.Equal("10", Model(cell).Value);
                // The tooltip joins the parameter name and value as "name = value".
                Assert.Equal("X = 10", cell.ToolTipText);
                Assert.Equal(4, Model(cell).Flags.Count);
                Assert.Equal(VisualStyles.ParameterItem.BackColor, BackColor(cell));
                // Text items show their text wrapped in single quotes.
                Assert.Equal("'T'", Model(grid[1, 3]).UiText);
                Assert.Equal(VisualStyles.TextItem.BackColor, BackColor(grid[1, 3]));

                // A structure with two items takes one cell spanning two columns, so reading
                // column 5 returns the same cell object as column 4.
                Cell structureCell = grid[1, 4];
                Assert.Equal(2, structureCell.ColumnSpan);
                Assert.Same(structureCell, grid[1, 5]);
                Assert.Equal(2, ((ItemModelMultiple)Model(structureCell)).SubItems.Count);
                // Column 6 lies past the first block's items and holds a cell without a tag.
                Assert.Null(grid[1, 6].Tag);

                // Row 2: comment start marker in column 2, the commented parameter Y in column 3,
                // the end marker in column 4, then an empty cell.
                Assert.Equal(VisualStyles.CommentMarker.BackColor, BackColor(grid[2, 2]));
                Assert.Equal(VisualStyles.CommentedItem.BackColor, BackColor(grid[2, 3]));
                Assert.Equal(VisualStyles.CommentMarker.BackColor, BackColor(grid[2, 4]));
                Assert.Equal(VisualStyles.EmptyItem.BackColor, BackColor(grid[2, 5]));
                // A disabled block is painted in the disabled style in its number column as well
                // as in its item cells.
                Assert.Equal(VisualStyles.DisabledItem.BackColor, BackColor(grid[3, 0]));
                Assert.Equal(VisualStyles.DisabledItem.BackColor, BackColor(grid[3, 2]));
                // Row 4 is the trailing row after the last block and carries no items.
                Assert.Null(grid[4, 2].Tag);
            });
        }

        [Fact]
        public void FillItemListAndColumnList()
        {
            // Filling a single block lays its items out in one row with no fixed columns: two rows
            // (header and items) and three columns, the two items plus one more.
            Ui.Run(view =>
            {
                domBlockItemParameter x = Sample.Parameter(1, "X", "10");
                domBlock block = Sample.Block(x, new domBlockItemText { Text = "T" });
                view.Fill(block);
                Grid grid = view.Grid;
                Assert.Equal(new[] { 0, 2, 3 }, new[] { grid.FixedColumns, grid.RowsCount, grid.ColumnsCount });
                Assert.Same(x, grid[1, 0].Tag);
                Assert.Equal("'T'", Model(grid[1, 1]).UiText);

                // The same view is filled again with a table's columns, which replaces the
                // previous content.
                domBlockTable table = new domBlockTable { Reference = new domNamedElement { Name = "TAB" } };
                table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Reference, x.Reference) });
                table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Function, "SIN") });
                table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Expression, "A*2") });
                // Each column cell shows the value-holder kind as Text and its content as Value: a
                // reference shows the parameter's name, a function gets "()" appended and an
                // expression is shown unchanged.
                view.Fill(table.Columns);
                Assert.Equal(new[] { Strings.sParameter, "X" }, new[] { Model(grid[1, 0]).Text, Model(grid[1, 0]).Value });
                Assert.Equal(new[] { Strings.sFunction, "SIN()" }, new[] { Model(grid[1, 1]).Text, Model(grid[1, 1]).Value });
                Assert.Equal(new[] { Strings.sExpression, "A*2" }, new[] { Model(grid[1, 2]).Text, Model(grid[1, 2]).Value });
            });
        }

        /// <summary>
        /// Builds a nested condition list: If A holds P1 and an inner If B (folded when a_foldInner
        /// is set) around P2, then ElseIf C with P3 and Else with the long block P4. List index i
        /// lands in grid row i + 1.
        /// </summary>
        private static domBlockList CreateConditionList(bool a_foldInner)
        {
            return new domBlockList
            {
                new domBlockConditionMarkerIf { UiExpression = "A" },
                Sample.Block(Sample.Parameter(1, "P1")),
                new domBlockConditionMarkerIf { UiExpression = "B", IsFolded = a_foldInner },
                Sample.Block(Sample.Parameter(2, "P2")),
                new domBlockConditionMarkerEndIf(),
                new domBlockConditionMarkerElseIf { UiExpression = "C" },
                Sample.Block(Sample.Parameter(3, "P3")),
                new domBlockConditionMarkerElse(),
                Sample.Block(eBlockType.Long, Sample.Parameter(4, "P4")),
                new domBlockConditionMarkerEndIf(),
            };
        }

        [Fact]
        public void ConditionMarkersIndentTheirRanges()
        {
            Ui.Run(view =>
            {
                view.Fill(CreateConditionList(false));
                Grid grid = view.Grid;
                // Expected indents by list index: If A 0, P1 1, If B 1, P2 2, EndIf of B 1, ElseIf
                // C 0, P3 1, Else 0, P4 1, final EndIf 0. Markers sit at their enclosing level and
                // their contents one level deeper.
                int[] indents = { 0, 1, 1, 2, 1, 0, 1, 0, 1, 0 };
                for (int block = 0; block < indents.Length; block++)
                {
                    Assert.Equal(indents[block], view.GetConditionIndent(block));
                    // The indent cells before the first content column carry no tag; the content
                    // then starts at column 2 + indent, e.g. column 4 for P2.
                    for (int column = 2; column < 2 + indents[block]; column++)
                    {
                        Assert.Null(grid[block + 1, column].Tag);
                    }
                    Assert.NotNull(grid[block + 1, 2 + indents[block]].Tag);
                }
                // Row 3, the inner If marker, uses the marker row height rather than the normal
                // item height.
                Assert.Equal(uicFillBlockListViewVisitor.RowConditionMarkerHight, grid.Rows[3].Height);
                Assert.Equal(string.Format(Strings.sIf, "B"), Model(grid[3, 3]).UiText);
                Assert.Equal(string.Format(Strings.sElseIf, "C"), Model(grid[6, 2]).UiText);
                Assert.Equal(Strings.sElse, Model(grid[8, 2]).UiText);
                // The inner EndIf in row 5 is at indent 1, so its text is in column 3.
                Assert.Equal(Strings.sEndIf, Model(grid[5, 3]).UiText);

                // without indent cells the marker's text carries the indent
                view.ShowConditionIndents = false;
                // Once indents are switched off, every block starts in column 2 and
                // GetConditionIndent returns 0.
                Assert.Equal(0, view.GetConditionIndent(3));
                // The inner If, at level 1, gets eight leading spaces in place of its indent cell.
                Assert.Equal("        " + string.Format(Strings.sIf, "B"), Model(grid[3, 2]).UiText);
                Assert.Equal("P2", Model(grid[4, 2]).UiText);
            });
        }

        [Fact]
        public void FoldedConditionHidesItsRowsAndClicksOnBlockTypeCells()
        {
            Ui.Run(view =>
            {
                // Folding the inner If B hides its content: row 4 (P2) and row 5 (its EndIf)
                // become invisible, while rows 1 to 3 and 6 stay shown.
                domBlockList list = CreateConditionList(true);
                view.Fill(list);
                Grid grid = view.Grid;
                Assert.Equal(new[] { true, true, true, false, false, true }, new[] { 1, 2, 3, 4, 5, 6 }.Select(row => grid.Rows[row].Visible));
                Assert.DoesNotContain(4, grid.GetVisibleRows(true));

                // the folded marker's row is overlaid in green
                Color folded = Ui.ColorAt(grid, new Position(3, 0));
                Color unfolded = Ui.ColorAt(grid, new Position(1, 0));
                // Green must rise and red fall relative to an unfolded marker row, which is how a
                // green overlay shows in the sampled pixel.
                Assert.True(folded.G > unfolded.G && folded.R < unfolded.R, folded + " over " + unfolded);

                // -1 means the event was not raised.
                int foldRow = -1, blockTypeRow = -1;
                view.ClickFold += (sender, e) => foldRow = e.Row;
                view.ClickBlockType += (sender, e) => blockTypeRow = e.Row;
                // A click on the block-type column of the folded marker row raises ClickFold with
                // index 2, its grid row minus the header; ClickBlockType stays untouched.
                Ui.Click(grid, new Position(3, 1));
                Assert.Equal(new[] { 2, -1 }, new[] { foldRow, blockTypeRow });
                // Row 9 is the long block P4, so the same column now raises ClickBlockType with
                // index 8 while foldRow keeps its earlier value.
                Ui.Click(grid, new Position(9, 1));
                Assert.Equal(new[] { 2, 8 }, new[] { foldRow, blockTypeRow });
            });
        }

        [Fact]
        public void UpdateMethodsRewriteTheirCells()
        {
            // The If marker has no EndIf, so blocks y (row 2) and x (row 3) and the description
            // (row 4) are all indented one level and their items begin in column 3.
            Ui.Run(view =>
            {
                domBlockItemParameter x = Sample.Parameter(1, "X", "10");
                domBlockItemParameter y = Sample.Parameter(2, "Y", "20");
                domBlock block = Sample.Block(x);
                domBlockDescription description = new domBlockDescription { HtmlText = "old" };
                domBlockList list = new domBlockList { new domBlockConditionMarkerIf { UiExpression = "A" }, Sample.Block(y), block, description };
                view.Fill(list);
                Grid grid = view.Grid;

                x.ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Expression, "11");
                // This overload takes a grid position; the view re-reads x's new value holder into
                // that cell.
                view.UpdateCell(new Position(3, 3), x);
                Assert.Equal("11", Model(grid[3, 3]).Value);

                y.ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Expression, "21");
                // The range start addresses block 1, item 0, which is expected to land on grid
                // cell (2, 3) once the indent is applied.
                view.UpdateCell(new domBlockItemRange(1, 0, 1, 0).Start, y);
                Assert.Equal("21", Model(grid[2, 3]).Value);

                // Switching the block to long and updating it adds the block-type image that a
                // normal block lacks.
                Assert.Null(grid[3, 1].Image);
                block.BlockType = eBlockType.Long;
                view.UpdateLongBlock(block);
                Assert.NotNull(grid[3, 1].Image);

                // The number cell is kept so the test can check that updating the description
                // builds new cells for the row instead of editing the old ones.
                Cell numberCell = grid[4, 0];
                description.HtmlText = "new";
                view.UpdateBlockDescription(description);
                Assert.Equal("new", Model(grid[4, 3]).Text);
                Assert.NotSame(numberCell, grid[4, 0]);
            });
        }

        [Fact]
        public void DescriptionDrawsHtmlAndRaisesLinkEvents()
        {
            Ui.Run(view =>
            {
                // The HTML holds a document link and a help-file link on separate lines, and an
                // image whose source must be requested through ImageLoad.
                const string html = "<a href=\"optfile://documentation/dir/manual.pdf\">manual</a><br>" +
                    "<a href=\"help://topics/dir/topic.htm\">topic</a> <img src=\"logo.png\">";
                view.Fill(new domBlockList { Sample.Block(Sample.Parameter(1, "A"), Sample.Parameter(2, "B"), Sample.Parameter(3, "C")), new domBlockDescription { HtmlText = html } });
                Grid grid = view.Grid;
                // With three items the grid has six columns, so the description cell spans three
                // columns starting at column 2.
                Assert.Equal(grid.ColumnsCount - 3, grid[2, 2].ColumnSpan);

                string image = null, document = null, file = null;
                view.ImageLoad += (sender, e) => image = e.Src;
                view.LinkToHelpDocumentClicked += (sender, e) => document = e.Parameter;
                view.LinkToHelpFileClicked += (sender, e) => file = e.Parameter;
                // A second view subscribes to ImageLoad and is disposed; when the live grid is
                // painted, its handler must not run, so stale stays null.
                string stale = null;
                uicBlockListView closed = new uicBlockListView();
                closed.ImageLoad += (sender, e) => stale = e.Src;
                closed.Dispose();
                // Another visitor over a fresh grid exists during painting, yet the image request
                // must still reach the shown view's handler.
                using (new uicFillBlockListViewVisitor(new Grid()))
                {
                    Ui.Paint(grid).Dispose();
                }
                Assert.Equal(new[] { "logo.png", null }, new[] { image, stale });
                // The description row's height follows its HTML content, expected to be at least
                // 20 and below the normal cell height.
                int height = grid.Rows[2].Height;
                Assert.InRange(height, 20, uicBlockListView.CellHeight - 1);

                Rectangle rect = grid.PositionToRectangle(new Position(2, 2));
                // A point near the top left of the description hits the first link; only the
                // document event fires, passing the last path segment "manual.pdf".
                Ui.Click(grid, new Point(rect.X + 8, rect.Y + 6));
                Assert.Equal(new[] { "manual.pdf", null }, new[] { document, file });
                // A point near the bottom hits the second line's link, which raises the help-file
                // event with "topic.htm".
                Ui.Click(grid, new Point(rect.X + 8, rect.Y + height - 10));
                Assert.Equal("topic.htm", file);
            });
        }
    }
}
