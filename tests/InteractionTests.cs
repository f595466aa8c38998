/*
 * These tests drive a filled view the way a user or a caller would: selecting by item coordinates,
 * searching for the next item cell, clicking, pressing keys, linking parameters, editing in place
 * and dragging. Most of them fill the three-block list from CreateList and subscribe to the view's
 * events, then raise mouse and key input through Ui and assert on the event arguments or the grid.
 * Item coordinates are (block, item), while the grid adds one row for the header and two columns
 * for the block number and type, so item (1, 1) is grid cell (2, 3).
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;
using Xunit;

namespace Veltelio.Postprocessor.Controls.BlockListView.Tests
{
    /// <summary>
    /// Selection, search, mouse and keys, links and editing, through the view as a caller uses it.
    /// </summary>
    public class InteractionTests
    {
        /// <summary>
        /// Three blocks with parameters P1 to P6, each valued with its own id: a long block holding
        /// P1 to P3 in grid row 1, columns 2 to 4; a continuous block holding P4 and P5 in row 2;
        /// and a normal block holding P6 in row 3.
        /// </summary>
        private static domBlockList CreateList(out domBlockItemParameter[] a_parameters)
        {
            a_parameters = Enumerable.Range(1, 6).Select(id => Sample.Parameter(id, "P" + id, id.ToString())).ToArray();
            return new domBlockList
            {
                Sample.Block(eBlockType.Long, a_parameters[0], a_parameters[1], a_parameters[2]),
                Sample.Block(eBlockType.Continuous, a_parameters[3], a_parameters[4]),
                Sample.Block(a_parameters[5]),
            };
        }

        [Fact]
        public void SelectionIsSetAndReportedInItemCoordinates()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                domBlockList list = CreateList(out p);
                view.Fill(list);
                int selectionChanged = 0;
                Position focused = Position.Empty;
                view.SelectionChanged += (sender, e) => selectionChanged++;
                view.CellGotFocus += (sender, e) => focused = e.Position;

                // Item (0, 1) is P2; CellGotFocus reports it in grid coordinates, (1, 3).
                view.SetSelection(0, 1);
                Assert.Equal(new Position(0, 1), view.ActivePosition);
                Assert.Same(p[1], view.ActiveBlockItem);
                Assert.Equal(new Position(1, 3), focused);
                Assert.True(selectionChanged > 0);

                // The four-int overload takes start block, start item, end block and end item, and
                // the range may run across blocks.
                view.SetSelection(0, 2, 1, 0);
                Assert.Equal(new[] { new Position(0, 2), new Position(1, 0) }, new[] { view.SelectedRange.Start, view.SelectedRange.End });
                // Passing only a start position selects that single item, so start and end come
                // back equal.
                view.SetSelection(new domBlockItemRange(1, 1, 2, 0).Start);
                Assert.Equal(new[] { new Position(1, 1), new Position(1, 1) }, new[] { view.SelectedRange.Start, view.SelectedRange.End });
                view.SetSelection(new domBlockItemRange(0, 0, 1, 1).Start, new domBlockItemRange(0, 0, 1, 1).End);
                Assert.Equal(new[] { new Position(0, 0), new Position(1, 1) }, new[] { view.SelectedRange.Start, view.SelectedRange.End });
                // Passing a whole range selects from its start to its end.
                view.SetSelection(new domBlockItemRange(1, 0, 2, 0));
                Assert.Equal(new[] { new Position(1, 0), new Position(2, 0) }, new[] { view.SelectedRange.Start, view.SelectedRange.End });

                // a grid range may cover header cells, which are never selected
                view.SetSelection(new Range(0, 0, 1, 3));
                // Only cell (1, 3) of the grid range is an item cell; the header cell (0, 2) and
                // the block-number cell (1, 0) stay unselected.
                Assert.False(view.Grid.Selection.IsSelectedCell(new Position(0, 2)));
                Assert.False(view.Grid.Selection.IsSelectedCell(new Position(1, 0)));
                Assert.True(view.Grid.Selection.IsSelectedCell(new Position(1, 3)));

                // Fill keeps the selection
                view.SetSelection(1, 1);
                // The list is filled again while item (1, 1) is selected; the selection must
                // survive the refill.
                view.Fill(list);
                Assert.Equal(new[] { new Position(1, 1), new Position(1, 1) }, new[] { view.SelectedRange.Start, view.SelectedRange.End });
            });
        }

        [Fact]
        public void SearchFindsTheNextItemCell()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                view.Fill(CreateList(out p));
                Grid grid = view.Grid;
                // Search moves right within a row, then on to the first item of the next row: from
                // (1, 4), the last item of row 1, it lands on (2, 2).
                Assert.Equal(new Position(1, 3), view.GetNextNotEmptyPosition(new Position(1, 2)));
                Assert.Equal(new Position(2, 2), view.GetNextNotEmptyPosition(new Position(1, 4)));
                // From the last item (P6 in row 3), or from a row past the grid, search returns
                // Position.Empty while wrapping is off.
                Assert.Equal(Position.Empty, view.GetNextNotEmptyPosition(new Position(3, 2)));
                Assert.Equal(Position.Empty, view.GetNextNotEmptyPosition(new Position(grid.RowsCount + 2, 0)));
                view.WrapAroundOnSearch = true;
                // With wrapping on, both cases restart at the first item cell, (1, 2).
                Assert.Equal(new Position(1, 2), view.GetNextNotEmptyPosition(new Position(3, 2)));
                Assert.Equal(new Position(1, 2), view.GetNextNotEmptyPosition(new Position(grid.RowsCount + 2, 0)));

                // (2, 4) is past P5 and holds no item; (1, 0) is the block-number column; a row
                // equal to RowsCount lies outside the grid.
                Assert.True(view.IsCellNotEmpty(new Position(2, 3)));
                Assert.False(view.IsCellNotEmpty(new Position(2, 4)));
                Assert.False(view.IsCellNotEmpty(new Position(1, 0)));
                Assert.False(view.IsCellNotEmpty(new Position(grid.RowsCount, 2)));
                // ContainsPosition is bounded by RowsCount and ColumnsCount, with the last valid
                // index one less than each.
                Assert.True(view.ContainsPosition(new Position(grid.RowsCount - 1, grid.ColumnsCount - 1)));
                Assert.False(view.ContainsPosition(new Position(0, grid.ColumnsCount)));
                Assert.Same(p[4], view.GetCellByPosition(new Position(2, 3)).Tag);
                // Outside the grid, GetCellByPosition returns null.
                Assert.Null(view.GetCellByPosition(new Position(grid.RowsCount, 0)));
            });
        }

        [Fact]
        public void RightClickAndAppsKeyShowTheContextMenu()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                view.Fill(CreateList(out p));
                ShowContextMenuEventArgs shown = null;
                view.ShowContextMenu += (sender, e) => shown = e;

                // Right-clicking P5 selects it and reports the click point converted to screen
                // coordinates, with a range of item (1, 1) alone.
                Point point = Ui.Center(view.Grid, new Position(2, 3));
                Ui.Click(view.Grid, point, MouseButtons.Right);
                Assert.Equal(view.PointToScreen(point), shown.Location);
                Assert.Equal(new[] { new Position(1, 1), new Position(1, 1) }, new[] { shown.Range.Start, shown.Range.End });

                view.SetSelection(0, 0, 0, 2);
                shown = null;
                // The Apps key places the menu at the top left of the selection's first cell, grid
                // (1, 2), moved 75 pixels right and 30 down, in screen coordinates, and passes the
                // current selection as the range.
                Ui.Key(view.Grid, Keys.Apps);
                Point expected = view.PointToScreen(view.Grid.PositionToRectangle(new Position(1, 2)).Location);
                expected.Offset(75, 30);
                Assert.Equal(expected, shown.Location);
                Assert.Equal(new[] { new Position(0, 0), new Position(0, 2) }, new[] { shown.Range.Start, shown.Range.End });
            });
        }

        [Fact]
        public void ShortcutKeysRaiseTheItemEvents()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                view.Fill(CreateList(out p));
                string raised = "";
                view.CutItems += (sender, e) => raised += "cut ";
                view.CopyItems += (sender, e) => raised += "copy ";
                view.PasteItems += (sender, e) => raised += "paste ";
                view.DeleteItems += (sender, e) => raised += "delete ";
                view.SelectAllItems += (sender, e) => raised += "all ";
                // Ctrl+B is pressed last to show that an unmapped shortcut raises none of these
                // events, so the string ends after "all ".
                foreach (Keys key in new[] { Keys.Control | Keys.X, Keys.Control | Keys.C, Keys.Control | Keys.V, Keys.Delete, Keys.Control | Keys.A, Keys.Control | Keys.B })
                {
                    Ui.Key(view.Grid, key);
                }
                Assert.Equal("cut copy paste delete all ", raised);
            });
        }

        [Fact]
        public void ActiveParameterPaintsItsLinksInTheLongBlock()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                domBlockList list = CreateList(out p);
                // P1 gets a positive link to P2 (same long block), a negative link to P4
                // (continuous block) and a positive link to P6 (normal block).
                p[0].Links[2] = new domLink(true, p[1].Reference);
                p[0].Links[4] = new domLink(false, p[3].Reference);
                p[0].Links[6] = new domLink(true, p[5].Reference);
                view.Fill(list);
                // Selecting P1 makes it the active parameter whose links are painted.
                view.SetSelection(0, 0);

                Color positive = Ui.ColorAt(view.Grid, new Position(1, 3));
                Color negative = Ui.ColorAt(view.Grid, new Position(2, 2));
                Color other = Ui.ColorAt(view.Grid, new Position(3, 2));
                // The positive link target is expected reddish and the negative one greenish,
                // judged by channel gaps of 20 and 40.
                Assert.True(positive.R > positive.G + 20, positive.ToString());
                Assert.True(negative.B + 40 < negative.G, negative.ToString());
                // P6's cell keeps the plain parameter colour despite its positive link.
                Assert.Equal(VisualStyles.ParameterItem.BackColor.ToArgb(), other.ToArgb());
            });
        }

        [Fact]
        public void LinkModeLinksOnlyParametersOfTheLongBlock()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                domBlockList list = CreateList(out p);
                domLink existing = new domLink(false, p[3].Reference);
                // P4 is already linked from P1, so it serves both as a refused target in positive
                // mode and as the link that Unlink reports.
                p[0].Links[4] = existing;
                view.Fill(list);
                LinksEventArgs linked = null, unlinked = null;
                view.PositiveLink += (sender, e) => linked = e;
                view.NegativeLink += (sender, e) => linked = e;
                view.Unlink += (sender, e) => unlinked = e;
                bool menu = false;
                view.ShowContextMenu += (sender, e) => menu = true;

                // Entering the same link mode twice in a row must leave the view working normally.
                view.SetLinkMode(eLinkControllerMode.PositiveLink, p[0]);
                view.SetLinkMode(eLinkControllerMode.PositiveLink, p[0]);
                // a parameter of another block, and an already linked one, are refused
                foreach (Position refused in new[] { new Position(3, 2), new Position(2, 2) })
                {
                    // Hovering a refused target shows the No cursor; clicking it raises no link
                    // event.
                    Ui.Move(view.Grid, Ui.Center(view.Grid, refused));
                    Assert.Equal(Cursors.No, view.Grid.Cursor);
                    Ui.Click(view.Grid, refused);
                    Assert.Null(linked);
                }
                // Both link handlers write to linked, so Positive is checked to tell which event
                // fired.
                Ui.Click(view.Grid, new Position(1, 3));
                Assert.Same(p[0], linked.Item);
                Assert.True(linked.Link.Positive);
                Assert.Same(p[1].Reference, linked.Link.Reference);

                view.SetLinkMode(eLinkControllerMode.Unlink, p[0]);
                // Only the event was raised, not applied to the DOM, so P2 is still unlinked and
                // clicking it in Unlink mode reports nothing.
                Ui.Click(view.Grid, new Position(1, 3));
                Assert.Null(unlinked);
                // Clicking P4 reports the existing link object, found by reference.
                Ui.Click(view.Grid, new Position(2, 2));
                Assert.Same(existing, unlinked.Link);

                // a right click leaves link mode without a menu
                Ui.Click(view.Grid, new Position(1, 3), MouseButtons.Right);
                Assert.False(menu);
                // After the right click, link mode is off, so clicking P4 again reports no unlink.
                unlinked = null;
                Ui.Click(view.Grid, new Position(2, 2));
                Assert.Null(unlinked);
            });
        }

        [Fact]
        public void CellsAreEditedInPlace()
        {
            Ui.Run(view =>
            {
                // Grid rows: 1 the text block, 2 the If marker, 3 its EndIf, 4 the description.
                view.Fill(new domBlockList
                {
                    Sample.Block(new domBlockItemText { Text = "T" }),
                    new domBlockConditionMarkerIf { UiExpression = "A" },
                    new domBlockConditionMarkerEndIf(),
                    new domBlockDescription { HtmlText = "D" },
                });
                Grid grid = view.Grid;
                var changed = new System.Collections.Generic.List<Position>();
                // The test controller records, in order, each grid position the editor reports as
                // changed.
                grid.Controller.AddController(new TextEditorController(context => changed.Add(context.Position)));

                view.SetSelection(0, 0);
                // F2 opens the editor on the selected item (0, 0), grid cell (1, 2); Enter
                // commits, and text items show their text in quotes.
                Ui.Key(grid, Keys.F2);
                Edit(grid, "U", Keys.Enter);
                Assert.Equal("'U'", ((ItemModelSimple)grid[1, 2].Model.ValueModel).UiText);

                // The mouse move sets the cell under the pointer before the double click opens the
                // editor on the If marker; the new expression appears in the marker's If text.
                Ui.Move(grid, Ui.Center(grid, new Position(2, 2)));
                Ui.Raise(grid, "OnDoubleClick", System.EventArgs.Empty);
                Edit(grid, "B", Keys.Enter);
                Assert.Equal(string.Format(CommonResources.Properties.Strings.sIf, "B"), ((ItemModelSimple)grid[2, 2].Model.ValueModel).UiText);

                // Item coordinates (3, 0) address the description in grid row 4; a typed character
                // opens the editor already holding that character, and Ctrl+Enter commits it
                // unchanged.
                view.SetSelection(3, 0);
                Ui.Raise(grid, "OnKeyPress", new KeyPressEventArgs('x'));
                Edit(grid, null, Keys.Control | Keys.Enter);
                Assert.Equal("x", ((ItemModelSimple)grid[4, 2].Model.ValueModel).Text);
                Assert.Equal(new[] { new Position(1, 2), new Position(2, 2), new Position(4, 2) }, changed);
            });
        }

        /// <summary>
        /// Types the text (null: keeps it) into the open editor and presses the key.
        /// </summary>
        private static void Edit(Grid a_grid, string a_text, Keys a_key)
        {
            // Single throws unless exactly one editor box is open; after the key the box must be
            // gone, meaning the edit was committed and closed.
            TextBox box = a_grid.Controls.OfType<TextBox>().Single();
            if (a_text != null)
            {
                box.Text = a_text;
            }
            Ui.Key(box, a_key);
            Assert.Empty(a_grid.Controls.OfType<TextBox>());
        }

        [Fact]
        public void DragStartsOnASelectedCell()
        {
            Ui.Run(view =>
            {
                domBlockItemParameter[] p;
                view.Fill(CreateList(out p));
                int started = 0;
                view.Grid.ItemsDragStart += (sender, e) => started++;
                // The selection covers P1 and P2, and the mouse goes down on P2 (grid (1, 3)),
                // inside the selection.
                view.SetSelection(0, 0, 0, 1);

                Point point = Ui.Center(view.Grid, new Position(1, 3));
                Ui.Raise(view.Grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
                // The pressed cell is stored in item coordinates.
                Assert.Equal(new Position(0, 1), view.DragCellPosition);
                // A one-pixel diagonal move does not start a drag; a five-pixel horizontal move
                // does, and raises ItemsDragStart once.
                Ui.Move(view.Grid, new Point(point.X + 1, point.Y + 1), MouseButtons.Left);
                Assert.Equal(0, started);
                Ui.Move(view.Grid, new Point(point.X + 5, point.Y), MouseButtons.Left);
                Assert.Equal(1, started);
            });
        }

        [Fact]
        public void ScrollBarSideLineCountAndTooltips()
        {
            Ui.Run(view =>
            {
                domBlockList list = new domBlockList();
                for (int i = 0; i < 30; i++)
                {
                    list.Add(Sample.Block(Sample.Parameter(i, "P" + i, "1")));
                }
                view.Fill(list);
                // With 30 blocks the line count is 31, one more than the number of blocks.
                Assert.Equal(31, view.TotalLinesCount);
                view.VScrollBarLeftAlign = true;
                Assert.True(view.VScrollBarLeftAlign);
                // Left alignment puts the scroll bar at x = 0; right alignment puts its right edge
                // on the client width.
                Assert.Equal(0, view.Grid.VScrollBar.Left);
                view.VScrollBarLeftAlign = false;
                Assert.Equal(view.Grid.ClientSize.Width, view.Grid.VScrollBar.Right);

                // Grid row 2 holds block 1, whose parameter is P1 with value "1", so hovering it
                // sets the grid's tooltip to "name = value".
                Ui.Move(view.Grid, Ui.Center(view.Grid, new Position(2, 2)));
                Assert.Equal("P1 = 1", view.Grid.ToolTipText);
            });
        }
    }
}
