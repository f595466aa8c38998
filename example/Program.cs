/*
 * Opens a window with one block list view docked to fill it, fills the view from a sample list
 * built in code, and prints each event the view raises to the console. The list in m_list is the
 * only model. Fold clicks and link events change it, then call Fill again so the view shows the
 * change. One context menu serves every ShowContextMenu event, and its items set the view's link
 * mode for the active block item. Main sets m_view and m_list before the form runs, and the
 * handlers read both.
 */
using System;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.GeneralControls;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Dom.Optfile;

namespace Veltelio.Postprocessor.Controls.BlockListView.Example
{
    /// <summary>
    /// The host's part: a form with the view filled with a sample list; every event of the view is printed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Shared by Main and the static handlers; the lambdas read these fields, not locals.
        /// </summary>
        private static uicBlockListView m_view;
        private static domBlockList m_list;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, for example for drag
        /// and drop and the clipboard.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            m_list = CreateSampleList();
            m_view = new uicBlockListView { Dock = DockStyle.Fill };
            Form form = new Form { Text = "BlockListView example", Width = 1100, Height = 650 };
            form.Controls.Add(m_view);

            // Each item passes its own mode to SetLinkMode, which applies it to whatever item is
            // active when the item is clicked.
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("Positive link", null, delegate { SetLinkMode(eLinkControllerMode.PositiveLink); });
            menu.Items.Add("Negative link", null, delegate { SetLinkMode(eLinkControllerMode.NegativeLink); });
            menu.Items.Add("Unlink", null, delegate { SetLinkMode(eLinkControllerMode.Unlink); });

            m_view.CellGotFocus += (sender, e) => Print("CellGotFocus", Text(m_view.ActivePosition));
            m_view.SelectionChanged += (sender, e) => Print("SelectionChanged", Text(m_view.SelectedRange));
            m_view.ClickBlockType += (sender, e) => Print("ClickBlockType", "row " + e.Row);
            m_view.ClickFold += (sender, e) =>
            {
                Print("ClickFold", "row " + e.Row);
                // e.Row is used directly as the index into m_list, and the fold flag is flipped on
                // that entry, so two clicks restore the first state.
                m_list[e.Row].IsFolded = !m_list[e.Row].IsFolded;
                m_view.Fill(m_list);
            };
            m_view.CutItems += (sender, e) => Print("CutItems", Text(m_view.SelectedRange));
            m_view.CopyItems += (sender, e) => Print("CopyItems", Text(m_view.SelectedRange));
            m_view.PasteItems += (sender, e) => Print("PasteItems", Text(m_view.SelectedRange));
            m_view.DeleteItems += (sender, e) => Print("DeleteItems", Text(m_view.SelectedRange));
            m_view.SelectAllItems += (sender, e) => Print("SelectAllItems", "");
            m_view.ShowContextMenu += (sender, e) =>
            {
                Print("ShowContextMenu", e.Location + " " + Text(e.Range));
                // The same menu instance is shown at the location the event reports.
                menu.Show(e.Location);
            };
            m_view.PositiveLink += (sender, e) => ChangeLink("PositiveLink", e, true);
            m_view.NegativeLink += (sender, e) => ChangeLink("NegativeLink", e, true);
            m_view.Unlink += (sender, e) => ChangeLink("Unlink", e, false);
            m_view.LinkToHelpDocumentClicked += (sender, e) => Print("LinkToHelpDocumentClicked", e.Parameter);
            m_view.LinkToHelpFileClicked += (sender, e) => Print("LinkToHelpFileClicked", e.Parameter);
            m_view.ImageLoad += (sender, e) => Print("ImageLoad", e.Src);
            // This event belongs to the grid inside the view, not to the view itself.
            m_view.Grid.ItemsDragStart += (sender, e) => Print("ItemsDragStart", Text(m_view.SelectedRange));

            // The first fill runs after every handler is attached; later fills come only from the
            // fold and link handlers.
            m_view.Fill(m_list);
            Application.Run(form);
        }

        private static void SetLinkMode(eLinkControllerMode a_mode)
        {
            Print("SetLinkMode", a_mode.ToString());
            // The active block item is passed only when it implements ILinkable; otherwise the as
            // cast yields null.
            m_view.SetLinkMode(a_mode, m_view.ActiveBlockItem as ILinkable);
        }

        private static void ChangeLink(string a_event, LinksEventArgs e, bool a_add)
        {
            // Prints + or - from the link's Positive flag, then the referenced name, for example
            // +X.
            Print(a_event, (e.Link.Positive ? "+" : "-") + e.Link.Reference.Name);
            // Links are stored under the referenced parameter's Id; both link events store e.Link
            // under that key, and Unlink removes it by the same key.
            if (a_add)
            {
                e.Item.Links[e.Link.Reference.Id] = e.Link;
            }
            else
            {
                e.Item.Links.Remove(e.Link.Reference.Id);
            }
            m_view.Fill(m_list);
        }

        private static void Print(string a_event, string a_data)
        {
            Console.WriteLine(a_event + " " + a_data);
        }

        private static string Text(Position a_position)
        {
            // An empty position prints as none, otherwise as (row,column), for example (2,0).
            return a_position.IsEmpty() ? "none" : "(" + a_position.Row + "," + a_position.Column + ")";
        }

        private static string Text(StreamRange a_range)
        {
            // A range prints as its two ends joined by a dash, for example (1,0)-(3,4), or none
            // when empty.
            return a_range.IsEmpty() ? "none" : Text(a_range.Start) + "-" + Text(a_range.End);
        }

        private static domBlockList CreateSampleList()
        {
            // Parameter ids 1 to 8 differ across the list, because links are keyed by them.
            domBlockItemParameter x = Parameter(1, "X", eParameterValueHolderType.Expression, "10");
            x.Reference.IsCoordinate = true;
            x.OutputToTape = eOutputToTape.Both;
            x.CoordinateSystem = eCoordinateSystem.MachineWorkplane;
            domBlockItemParameter y = Parameter(2, "Y", eParameterValueHolderType.Function, "ROUND");
            y.Dependency = eDependency.Always;
            // z's value holds x's reference object itself, and z links positively to x and
            // negatively to y.
            domBlockItemParameter z = Parameter(3, "Z", eParameterValueHolderType.Reference, x.Reference);
            z.Links[x.Reference.Id] = new domLink(true, x.Reference);
            z.Links[y.Reference.Id] = new domLink(false, y.Reference);
            // One structure is used by two structure items, and only the second item is folded.
            domStructure structure = new domStructure { Name = "POINT" };
            structure.Items.Add(Parameter(4, "PX", eParameterValueHolderType.Expression, "1.5"));
            structure.Items.Add(new domBlockItemText { Text = "mm" });

            // The table's three columns hold a reference to x, a function and an expression.
            domBlockTable table = new domBlockTable { Reference = new domNamedElement { Name = "TOOLS" } };
            table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Reference, x.Reference) });
            table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Function, "SIN") });
            table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Expression, "X*2") });

            // The second if is folded and nested in the first, closed by the first end-if; the
            // else-if, else and last end-if then belong to the outer if.
            return new domBlockList
            {
                new domBlockDescription { HtmlText = "<p>Sample program. See <a href=\"optfile://documentation/manual.pdf\">the manual</a> and <a href=\"help://topics/blocks.htm\">help on blocks</a>.</p>" },
                Block(eBlockType.Long, x, y, new domBlockItemText { Text = "START" }, new domBlockItemStructure { Reference = structure }),
                Block(eBlockType.Continuous, z, new domBlockItemStructure { Reference = structure, Folded = true }),
                new domBlockNestedCommand { Reference = new domNamedElement { Name = "CALL_SUB" }, AdvancedMode = true },
                new domBlockNestedText { Reference = new domNamedElement { Name = "HEADER" } },
                table,
                Block(eBlockType.Normal, new domBlockItemCommentStart(), Parameter(5, "FEED", eParameterValueHolderType.Expression, "200"), new domBlockItemCommentEnd()),
                new domBlockConditionMarkerIf { UiExpression = "X > 0" },
                Block(eBlockType.Normal, Parameter(6, "SPEED", eParameterValueHolderType.Expression, "1000")),
                new domBlockConditionMarkerIf { UiExpression = "Y = 1", IsFolded = true },
                Block(eBlockType.Normal, Parameter(7, "TOOL", eParameterValueHolderType.Expression, "3")),
                new domBlockConditionMarkerEndIf(),
                new domBlockConditionMarkerElseIf { UiExpression = "X < 0" },
                Block(eBlockType.Normal, new domBlockItemText { Text = "NEGATIVE" }),
                new domBlockConditionMarkerElse(),
                Block(eBlockType.Normal, new domBlockItemText { Text = "ZERO" }),
                new domBlockConditionMarkerEndIf(),
                Disabled(Block(eBlockType.Normal, Parameter(8, "STOP", eParameterValueHolderType.NoValue, null))),
            };
        }

        private static domBlockItemParameter Parameter(int a_id, string a_name, eParameterValueHolderType a_type, object a_value)
        {
            // Each call makes a new reference with the given id and name; a_value may be null, as
            // for STOP with no value.
            return new domBlockItemParameter
            {
                Reference = new domParameterBase { Id = a_id, Name = a_name },
                ValueHolder = new domParameterValueHolder(a_type, a_value),
            };
        }

        private static domBlock Block(eBlockType a_type, params domBlockItemBase[] a_items)
        {
            // Items are added through Add in argument order, so the block keeps the order given.
            domBlock block = new domBlock { BlockType = a_type };
            foreach (domBlockItemBase item in a_items)
            {
                block.Add(item);
            }
            return block;
        }

        private static domBlock Disabled(domBlock a_block)
        {
            // Marks the block and returns the same instance, so it can be used inline in the list
            // initializer.
            a_block.Disabled = true;
            return a_block;
        }
    }
}
