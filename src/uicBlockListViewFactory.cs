/*
 * Builds the grid cells that show a block list: one factory method per kind of block element, plus
 * the header, number, type and empty cells around them. Each cell-building method creates an
 * ItemCell, gives it a value model, a view with a visual style and sometimes an editor or
 * controllers, and stores the source object in Tag so later code can map the cell back to it.
 * Value models come from the private CreateValueModel overloads, and parameter and text models get
 * flag icons through SetFlags and AppendFlagImage. Description cells pass their link and image
 * events through the class's static events, so a single subscriber serves every description cell.
 */
using System;
using System.Drawing;

using DevAge.Drawing;

using Veltelio.Postprocessor.Controls.GeneralControls;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Editors;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Models;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Virtual;
using Veltelio.Postprocessor.Controls.SourceGrid.Cells.Views;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;

using HtmlRenderer.Entities;

using Context = Veltelio.Postprocessor.CommonResources.Properties.Strings;
using Cells = Veltelio.Postprocessor.Controls.SourceGrid.Cells;
using ContentAlignment = DevAge.Drawing.ContentAlignment;
using Resource = Veltelio.Postprocessor.Controls.BlockListView.Properties.Resources;

namespace Veltelio.Postprocessor.Controls.BlockListView
{
    /// <summary>
    /// Stateless apart from the three static events, so any grid can call it; each call returns a
    /// new cell that is not shared with other cells.
    /// </summary>
    public static class uicBlockListViewFactory
    {
        /// <summary>
        /// Builds the cell for a structure item: folded, it shows only the structure name;
        /// unfolded, it spreads across one column per item of the referenced structure.
        /// </summary>
        public static ItemCell CreateCell(domBlockItemStructure a_obj)
        {
            ItemCell cell = new ItemCell();
            // The main model carries the structure name, and when unfolded it also carries one
            // sub-model per item in the same order as the items.
            ItemModelMultiple mainModel = new ItemModelMultiple();
            mainModel.Text = a_obj.Reference.Name;
            cell.ToolTipText = a_obj.Reference.Name;

            // Only an unfolded structure gets the multiple view and sub-items; a folded one keeps
            // the default span and a simple view.
            if (!a_obj.Folded)
            {
                cell.View = new ItemViewMultiple();

                foreach (domBlockItemBase item in a_obj.Reference.Items)
                {
                    // Each item widens the span by one, and the decrement after the loop removes
                    // one again, so the span grows by one less than the item count: three items
                    // raise it by two.
                    cell.ColumnSpan++;

                    domBlockItemParameter param = item as domBlockItemParameter;
                    // Each branch adds exactly one sub-model, so the sub-item count always equals
                    // the item count and sub-items stay lined up with the columns the span covers.
                    if (param != null)
                        mainModel.SubItems.Add(CreateValueModel(param));
                    else
                    {
                        domBlockItemText textItem = item as domBlockItemText;
                        if (textItem != null)
                            mainModel.SubItems.Add(CreateValueModel(textItem));
                        else
                        {
                            var startItem = item as domBlockItemCommentStart;
                            if (startItem != null)
                                mainModel.SubItems.Add(CreateValueModel(startItem));
                            else
                            {
                                // An item of any other type still gets an empty model as a
                                // placeholder, which keeps the positions of the following
                                // sub-items aligned.
                                var endItem = item as domBlockItemCommentEnd;
                                if (endItem != null)
                                    mainModel.SubItems.Add(CreateValueModel(endItem));
                                else
                                    mainModel.SubItems.Add(new ItemModelSimple());
                            }
                        }
                    }
                }

                --cell.ColumnSpan;
            }
            else
                cell.View = new ItemViewSimple(); 

            cell.View.SetVisualStyle(VisualStyles.StructureItem);
            // Set after the view is chosen, so both the folded and unfolded cases get the same
            // model and tag.
            cell.Model.ValueModel = mainModel;
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Cell for a nested command; the value model adds a script icon when the command is in
        /// advanced mode.
        /// </summary>
        public static ItemCell CreateCell(domBlockNestedCommand a_obj)
        {
            ItemCell cell = new ItemCell{ ToolTipText = a_obj.Reference.Name, 
                                          Model = {  ValueModel = CreateValueModel(a_obj) },
                                          View = new ItemViewSimple() };
            cell.View.SetVisualStyle(VisualStyles.CommandItem);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Cell for nested text: shows the referenced name in a simple view with the nested-text
        /// style.
        /// </summary>
        public static ItemCell CreateCell(domBlockNestedText a_obj)
        {
            ItemCell cell = new ItemCell
                            {
                                ToolTipText = a_obj.Reference.Name,
                                Model = { ValueModel = CreateValueModel(a_obj) },
                                View = new ItemViewSimple()
                            };
            cell.View.SetVisualStyle(VisualStyles.NestedTextItem);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Cell for a table block: shows the referenced name in a simple view with the table style.
        /// </summary>
        public static ItemCell CreateCell(domBlockTable a_obj)
        {
            ItemCell cell = new ItemCell
                            {
                                ToolTipText = a_obj.Reference.Name,
                                Model = { ValueModel = CreateValueModel(a_obj) },
                                View = new ItemViewSimple()
                            };
            cell.View.SetVisualStyle(VisualStyles.TableItem);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Text item cell; its tooltip is the model text, and when editable it gets a string
        /// TextBox editor.
        /// </summary>
        public static ItemCell CreateCell(domBlockItemText a_obj, bool a_editable)
        {
            ItemModelSimple model = CreateValueModel(a_obj);
            ItemCell cell = new ItemCell();

            cell.Model.ValueModel = model;
            cell.ToolTipText = model.Text;
            cell.View = new ItemViewSimple();
            cell.View.SetVisualStyle(VisualStyles.TextItem);
            cell.Tag = a_obj;

            if (a_editable)
            {
                TextBox editor = new TextBox(typeof(string));
                // The editor opens on any key press or double-click, or on F2.
                editor.EditableMode = EditableMode.AnyKeyOrDoubleClick | EditableMode.F2Key;
                // The view font takes the editor control's font family at 8.25 points, so the
                // shown text uses the same family as the text being edited.
                cell.View.Font = new Font(editor.Control.Font.FontFamily, 8.25f);
                cell.Editor = editor;
            }

            return cell;
        }

        /// <summary>
        /// Static events shared by every description cell; the handlers wired in CreateCell for
        /// descriptions raise them with the view as sender.
        /// </summary>
        public static event ParameterizedEventHandler<string> LinkToHelpDocumentClicked;
        public static event ParameterizedEventHandler<string> LinkToHelpFileClicked;
        public static event EventHandler<HtmlImageLoadEventArgs> ImageLoad;

        /// <summary>
        /// Description cell that renders HTML text; a_grid is handed to the view, and link clicks
        /// and image loads surface through the static events above.
        /// </summary>
        public static ItemCell CreateCell(domBlockDescription a_obj, Grid a_grid, bool a_editable)
        {
            ItemCell cell = new ItemCell();
            ItemModelSimple model = CreateValueModel(a_obj);

            cell.Model.ValueModel = model;
            // The tooltip is left empty, so the cell shows no hover text of its own.
            cell.ToolTipText = String.Empty;
            cell.Tag = a_obj;
            
            ItemViewDescription view = new ItemViewDescription(a_grid, cell);
            cell.View = view;

            // Each forwarder tests the static event when the view raises it, not when the cell is
            // built, so subscribers added or removed later are still honoured.
            view.LinkToHelpDocumentClicked += delegate(object sender, uicParameterizedEventArgs<string> e) { if (LinkToHelpDocumentClicked != null) LinkToHelpDocumentClicked(sender, e); };
            view.LinkToHelpFileClicked += delegate(object sender, uicParameterizedEventArgs<string> e) { if (LinkToHelpFileClicked != null) LinkToHelpFileClicked(sender, e); };
            view.ImageLoad += delegate(object sender, HtmlImageLoadEventArgs e) { if (ImageLoad != null) ImageLoad(sender, e); };
            view.SetVisualStyle(VisualStyles.Description);

            // The controller receives the view's mouse handlers, so mouse down, up, move and leave
            // on the cell reach the HTML view, which raises the link events wired above.
            HtmlRendererController controller = new HtmlRendererController(view.MouseDownHandler, view.MouseUpHandler, view.MouseMoveHandler, view.MouseLeaveHandler);
            cell.AddController(controller);

            if (a_editable)
            {
                TextBox editor = new TextBox(typeof(string));
                // Multiline editing, because description text can span several lines, unlike the
                // single-line editors of the other cells.
                editor.Control.Multiline = true;
                editor.EditableMode = EditableMode.AnyKeyOrDoubleClick | EditableMode.F2Key;
                cell.View.Font = new Font(editor.Control.Font.FontFamily, 8.25f);
                cell.Editor = editor;
            }

            return cell;
        }

        /// <summary>
        /// Shared builder for if, else-if, else and end-if marker cells; a_formatString is the
        /// marker's label format, a_value the expression text, and a_level with
        /// a_showConditionIndents is stored on the model for nesting.
        /// </summary>
        public static ItemCell CreateConditionMarkerCell(domBlockConditionMarkerBase a_obj, string a_value, string a_formatString, int a_level, bool a_editable, bool a_showConditionIndents)
        {
            ConditionMarkerCell cell = new ConditionMarkerCell();
            ConditionMarkerModel model = new ConditionMarkerModel();

            model.ShowConditionIndents = a_showConditionIndents;    
            model.Level = a_level;
            model.TextFormat = a_formatString;
            model.Text = a_value;

            cell.Model.ValueModel = model;
            // The raw value becomes the tooltip, so else and end-if markers, which pass an empty
            // value, show an empty tooltip.
            cell.ToolTipText = a_value;
            cell.View = new ItemViewSimple();
            cell.View.SetVisualStyle(VisualStyles.ConditionMarker);
            // Left alignment is set after the style, so it replaces whatever alignment the
            // condition-marker style gives.
            cell.View.TextAlignment = ContentAlignment.MiddleLeft;
            cell.Tag = a_obj;

            // Only if and else-if callers can pass true here; else and end-if always pass false.
            if (a_editable)
            {
                TextBox editor = new TextBox(typeof(string));
                editor.EditableMode = EditableMode.AnyKeyOrDoubleClick | EditableMode.F2Key;
                cell.View.Font = new Font(editor.Control.Font.FontFamily, 8.25f);
                cell.Editor = editor;
            }

            return cell;
        }

        /// <summary>
        /// If marker: displays the condition expression through the localized if format.
        /// </summary>
        public static ItemCell CreateCell(domBlockConditionMarkerIf a_obj, int a_level, bool a_editable, bool a_showConditionIndents)
        {
            return CreateConditionMarkerCell(a_obj, a_obj.UiExpression, Context.sIf, a_level, a_editable, a_showConditionIndents);
        }

        /// <summary>
        /// Else-if marker: displays its own expression through the localized else-if format.
        /// </summary>
        public static ItemCell CreateCell(domBlockConditionMarkerElseIf a_obj, int a_level, bool a_editable, bool a_showConditionIndents)
        {
            return CreateConditionMarkerCell(a_obj, a_obj.UiExpression, Context.sElseIf, a_level, a_editable, a_showConditionIndents);
        }

        /// <summary>
        /// Else marker: has no expression, so it passes an empty value and is never editable.
        /// </summary>
        public static ItemCell CreateCell(domBlockConditionMarkerElse a_obj, int a_level, bool a_showConditionIndents)
        {
            return CreateConditionMarkerCell(a_obj, String.Empty, Context.sElse, a_level, false, a_showConditionIndents);
        }

        /// <summary>
        /// End-if marker: like else, it has an empty value and is never editable.
        /// </summary>
        public static ItemCell CreateCell(domBlockConditionMarkerEndIf a_obj, int a_level, bool a_showConditionIndents)
        {
            return CreateConditionMarkerCell(a_obj, String.Empty, Context.sEndIf, a_level, false, a_showConditionIndents);
        }

        /// <summary>
        /// Comment-start marker; the same resource string serves as tooltip and displayed text.
        /// </summary>
        public static ItemCell CreateCell(domBlockItemCommentStart a_obj)
        {
            ItemCell cell = new ItemCell{ ToolTipText = Context.s71133228,
                                          Model = { ValueModel = CreateValueModel(a_obj) },
                                          View = new ItemViewSimple() };
            cell.View.SetVisualStyle(VisualStyles.CommentMarker);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Comment-end marker; uses the comment-marker style like the start marker, with its own
        /// resource string.
        /// </summary>
        public static ItemCell CreateCell(domBlockItemCommentEnd a_obj)
        {
            ItemCell cell = new ItemCell{ ToolTipText = Context.s71133227,
                                          Model = { ValueModel = CreateValueModel(a_obj) },
                                          View = new ItemViewSimple() };
            cell.View.SetVisualStyle(VisualStyles.CommentMarker);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Parameter item cell; the tooltip gets the value appended only when one is present.
        /// </summary>
        public static ItemCell CreateCell(domBlockItemParameter a_obj)
        {
            ItemCell cell = new ItemCell();

            // A value counts as present only if the type is not NoValue, the value is non-null and
            // its string form is not empty; the same test in CreateValueModel decides whether the
            // model gets a value.
            if (a_obj.ValueHolder.Type != eParameterValueHolderType.NoValue && a_obj.ValueHolder.Value != null && a_obj.ValueHolder.Value.ToString() != String.Empty)
                cell.ToolTipText = a_obj.Reference.Name + " = " + CreateValue(a_obj.ValueHolder);
            else
                cell.ToolTipText = a_obj.Reference.Name;

            cell.Model.ValueModel = CreateValueModel(a_obj);
            cell.View = new ItemViewSimple();
            cell.View.SetVisualStyle(VisualStyles.ParameterItem);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Maps the column's value-holder type to a localized label: reference, function or
        /// expression; any other type gives an empty string.
        /// </summary>
        private static string GetColumnText(domColumn a_obj)
        {
            if (a_obj.ValueHolder.Type == eParameterValueHolderType.Reference)
                return Context.sParameter;

            if (a_obj.ValueHolder.Type == eParameterValueHolderType.Function)
                return Context.sFunction;

            if (a_obj.ValueHolder.Type == eParameterValueHolderType.Expression)
                return Context.sExpression;

            return String.Empty;
        }

        /// <summary>
        /// Column cell: the tooltip is the formatted value and the model pairs the type label with
        /// that value.
        /// </summary>
        public static ItemCell CreateCell(domColumn a_obj)
        {
            ItemCell cell = new ItemCell{ToolTipText = CreateValue(a_obj.ValueHolder),
                                         Model = { ValueModel = CreateValueModel(a_obj) },
                                         View = new ItemViewSimple() };
            cell.View.SetVisualStyle(VisualStyles.ParameterItem);
            cell.Tag = a_obj;

            return cell;
        }

        /// <summary>
        /// Filler cell with a null value model for positions that hold no element.
        /// </summary>
        public static ItemCell CreateEmptyCell(bool a_enabled)
        {
            ItemCell cell = new ItemCell();
            cell.Value = new NullValueModel();
            cell.View = new ItemView();

            if (!a_enabled)
            {
                // A disabled filler gets the same controller as the header cells, plus a disabled
                // style.
                cell.AddController(HeaderController.Default);
                cell.View.SetVisualStyle(VisualStyles.EmptyItemDisabled);
            }
            else
                cell.View.SetVisualStyle(VisualStyles.EmptyItem);

            return cell;
        }

        /// <summary>
        /// Header cell whose text is the given number as a decimal string, centred.
        /// </summary>
        public static ItemCell CreateHeaderCell(int a_cellNumber)
        {
            ItemCell cell = new ItemCell();
            cell.AddController(HeaderController.Default);
            cell.View = new ItemView();
            cell.View.SetVisualStyle(VisualStyles.Header);
            cell.View.TextAlignment = ContentAlignment.MiddleCenter;
            cell.Value = a_cellNumber.ToString();

            return cell;
        }

        /// <summary>
        /// Notes header: always styled as a header, but it gets the notes icon only when a block is
        /// given.
        /// </summary>
        public static ItemCell CreateBlockNotesHeader(domBlock a_block)
        {
            ItemCell cell = new ItemCell();
            cell.View = new ItemView();
            cell.AddController(HeaderController.Default);
            cell.View.SetVisualStyle(VisualStyles.Header);

            if (a_block != null)
            {
                cell.Image = Resource.icon_notes;
            }

            return cell;
        }

        /// <summary>
        /// Long-block header: like the notes header, the icon appears only for a non-null block.
        /// </summary>
        public static ItemCell CreateLongBlockHeader(domBlock a_block)
        {
            ItemCell cell = new ItemCell();
            cell.View = new ItemView();
            cell.AddController(HeaderController.Default);
            cell.View.SetVisualStyle(VisualStyles.Header);

            if (a_block != null)
            {
                cell.Image = Resource.icon_long_block;
            }

            return cell;
        }

        /// <summary>
        /// Row number cell for a block; a null or empty block gives a header-styled cell with no
        /// number.
        /// </summary>
        public static ItemCell CreateBlockNumberCell(domBlock a_block)
        {
            ItemCell cell = new ItemCell();
            cell.View = new ItemView();

            // The disabled style applies only when all four conditions hold: a non-null block that
            // is not empty, can be disabled and is disabled.
            if (a_block == null || a_block.IsEmpty || !a_block.CanBeDisabled || !a_block.Disabled)
                cell.View.SetVisualStyle(VisualStyles.Header);
            else
                cell.View.SetVisualStyle(VisualStyles.DisabledItem);

            String fontName = "Segoe UI";
            // When the requested family is missing, GDI+ quietly substitutes another one, so
            // comparing Name is how the fallback to Tahoma is detected.
            Font font = new Font(fontName, 8.25f);

            if (font.Name != fontName)
                font = new Font("Tahoma", 8.25f);

            cell.View.Font = font;

            cell.View.ImageAlignment = ContentAlignment.BottomCenter;
            cell.View.TextAlignment = ContentAlignment.TopCenter;
            cell.AddController(HeaderController.Default);

            if (a_block != null && !a_block.IsEmpty)
            {
                // Position is zero-based while the shown number is one-based: position 0 shows "1"
                // and position 4 shows "5".
                cell.Value = Convert.ToString(a_block.Position + 1);

                if (a_block.IsConditionMarker)
                {
                    // Condition marker rows centre the number vertically instead of keeping the
                    // top alignment set above.
                    cell.View.TextAlignment = ContentAlignment.MiddleCenter;
                }
            }

            return cell;
        }

        /// <summary>
        /// Block type cell: shows a fold toggle or a long/continuous block icon, depending on
        /// whether the block can be folded.
        /// </summary>
        public static ItemCell CreateBlockTypeCell(domBlock a_block)
        {
            ItemCell cell = new ItemCell();
            // This default tooltip stays only for empty blocks and blocks that cannot be folded;
            // the fold branch replaces it.
            cell.ToolTipText = Context.s71133229;
            cell.View = new ItemView();
            cell.View.SetVisualStyle(VisualStyles.Header);

            cell.AddController(HeaderController.Default);

            // A null block or one with no elements keeps only the header controller, no image and
            // the header style.
            if (a_block != null && a_block.Count > 0)
            {
                if (!a_block.CanBeFolded)
                {
                    // Blocks that cannot be folded get the long-block controller; only Long and
                    // Continuous types get an icon, and other types get none.
                    cell.AddController(LongBlockController.Default);
                    cell.AddController(Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers.ToolTipText.Default);
                    if (a_block.BlockType == eBlockType.Long)
                    {
                        cell.Image = Resource.icon_long_block;
                    }
                    else if (a_block.BlockType == eBlockType.Continuous)
                    {
                        cell.Image = Resource.iconContiniousBlock;
                    }
                }
                else
                {
                    // Foldable blocks get the fold controller, and both icon and tooltip follow
                    // the current folded state.
                    cell.AddController(FoldController.Default);
                    cell.AddController(Veltelio.Postprocessor.Controls.SourceGrid.Cells.Controllers.ToolTipText.Default);
                    if (a_block.IsFolded)
                    {
                        cell.ToolTipText = Context.s71133601;
                        cell.Image = Resource.block_folded;
                    }
                    else
                    {
                        cell.ToolTipText = Context.s71133414;
                        cell.Image = Resource.block_unfolded;
                    }
                }
                cell.View.ImageAlignment = ContentAlignment.MiddleCenter;

                // Checked after the image is set, so a disabled block keeps its icon but switches
                // from the header style to the disabled style.
                if (a_block.CanBeDisabled && a_block.Disabled)
                {
                    cell.View.SetVisualStyle(VisualStyles.DisabledItem);
                }
            }

            String fontName = "Segoe UI";
            // Same Segoe UI to Tahoma fallback as the number cell, but bold.
            Font font = new Font(fontName, 8.25f, FontStyle.Bold);

            if (font.Name != fontName)
                font = new Font("Tahoma", 8.25f, FontStyle.Bold);

            cell.View.Font = font;

            return cell;
        }

        /// <summary>
        /// Turns a value holder into display text: a null value gives an empty string, a parameter
        /// reference gives its name, and anything else gives UiValue as a string.
        /// </summary>
        public static String CreateValue(IParameterValueHolder a_value)
        {
            if (a_value.Value == null)
                return String.Empty;

            domParameterBase reference = a_value.Value as domParameterBase;
            
            if (reference != null)
                return reference.Name;

            String result = a_value.UiValue.ToString();

            // Function values get a call suffix, so a function shown as SIN becomes "SIN()".
            if (a_value.Type == eParameterValueHolderType.Function)
                result += "()";

            return result; 
        }

        /// <summary>
        /// Adds flag icons to a text item's model: a link mark when links exist, then the
        /// output-to-tape icon, then the dependency icon.
        /// </summary>
        public static void SetFlags(ItemModelSimple a_model, domBlockItemText a_item)
        {
            if (a_item.Links.Count > 0)
                a_model.Flags.Add(new Cells.Models.Image(Resource.link_mark));

            AppendFlagImage(a_model.Flags, a_item.OutputToTape);
            AppendFlagImage(a_model.Flags, a_item.Dependency);
        }

        /// <summary>
        /// Parameter flags in order: link mark, output to tape, dependency, output next, and the
        /// coordinate system icon only for coordinate parameters.
        /// </summary>
        public static void SetFlags(ItemModelSimple a_model, domBlockItemParameter a_item)
        {
            if (a_item.Links.Count > 0)
                a_model.Flags.Add(new Cells.Models.Image(Resource.link_mark));

            AppendFlagImage(a_model.Flags, a_item.OutputToTape);
            AppendFlagImage(a_model.Flags, a_item.Dependency);
            AppendFlagImage(a_model.Flags, a_item.OutputNext);

            if (a_item.Reference.IsCoordinate)
                AppendFlagImage(a_model.Flags, a_item.CoordinateSystem);
        }

        /// <summary>
        /// Each AppendFlagImage overload adds at most one icon; enum values not listed in the
        /// switch add nothing.
        /// </summary>
        private static void AppendFlagImage(IconListModel a_list, eOutputToTape a_flagValue)
        {
            // Each of the four listed output-to-tape values, Default included, adds its own icon.
            switch (a_flagValue)
            {
                case eOutputToTape.Both:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_to_tape_1));
                    break;

                case eOutputToTape.NotAsTabv:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_to_tape_3));
                    break;

                case eOutputToTape.NotEssentialParameter:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_to_tape_2));
                    break;

                case eOutputToTape.Default:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_to_tape_0));
                    break;
            }
        }

        private static void AppendFlagImage(IconListModel a_list, eDependency a_flagValue)
        {
            // Only Always, CanBeTabv and NeverTabv add a dependency icon.
            switch (a_flagValue)
            {
                case eDependency.Always:
                    a_list.Add(new Cells.Models.Image(Resource.flag_dependency_2));
                    break;

                case eDependency.CanBeTabv:
                    a_list.Add(new Cells.Models.Image(Resource.flag_dependency_0));
                    break;

                case eDependency.NeverTabv:
                    a_list.Add(new Cells.Models.Image(Resource.flag_dependency_1));
                    break;
            }
        }

        private static void AppendFlagImage(IconListModel a_list, eOutputNext a_flagValue)
        {
            // Only Yes and Prohibited add an icon, so any other output-next value leaves the flag
            // list unchanged.
            switch (a_flagValue)
            {
                case eOutputNext.Yes:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_next_time_1));
                    break;

                case eOutputNext.Prohibited:
                    a_list.Add(new Cells.Models.Image(Resource.flag_output_next_time_2));
                    break;
            }
        }

        private static void AppendFlagImage(IconListModel a_list, eCoordinateSystem a_flagValue)
        {
            // Each of the four listed workplanes adds its own icon; other coordinate systems add
            // none.
            switch (a_flagValue)
            {
                case eCoordinateSystem.CldataWorkplane:
                    a_list.Add(new Cells.Models.Image(Resource.flag_cldata_workplane));
                    break;

                case eCoordinateSystem.LocalWorkplane:
                    a_list.Add(new Cells.Models.Image(Resource.flag_local_wp));
                    break;

                case eCoordinateSystem.MachineWorkplane:
                    a_list.Add(new Cells.Models.Image(Resource.flag_machine_wp));
                    break;

                case eCoordinateSystem.CadWorkplane:
                    a_list.Add(new Cells.Models.Image(Resource.flag_cad_wp));
                    break;
            }
        }

        /// <summary>
        /// Model for a nested command: the referenced name, plus a script icon in advanced mode.
        /// </summary>
        private static ItemModelSimple CreateValueModel(domBlockNestedCommand a_obj)
        {
            ItemModelSimple model = new ItemModelSimple();
            model.Text = a_obj.Reference.Name;

            if (a_obj.AdvancedMode)
                model.Flags.Add(new Cells.Models.Image(Resource.scriptNode));

            return model;
        }

        private static ItemModelSimple CreateValueModel(domBlockNestedText a_obj)
        {
            return new ItemModelSimple{ Text = a_obj.Reference.Name };
        }

        private static ItemModelSimple CreateValueModel(domBlockTable a_obj)
        {
            return new ItemModelSimple{ Text = a_obj.Reference.Name };
        }

        /// <summary>
        /// The description model's text is the HTML source, which ItemViewDescription renders.
        /// </summary>
        private static ItemModelSimple CreateValueModel(domBlockDescription a_obj)
        {
            return new ItemModelSimple{ Text = a_obj.HtmlText };
        }

        /// <summary>
        /// Flags are added before the text is set; the format puts the text in single quotes, so
        /// abc appears as 'abc'.
        /// </summary>
        private static ItemModelSimple CreateValueModel(domBlockItemText a_obj)
        {
            ItemModelSimple model = new ItemModelSimple();
            SetFlags(model, a_obj);
            model.TextFormat = "'{0}'";
            model.Text = a_obj.Text;

            return model;
        }

        private static ItemModelSimple CreateValueModel(domBlockItemCommentStart a_obj)
        {
            return new ItemModelSimple{ Text = Context.s71133228};
        }

        private static ItemModelSimple CreateValueModel(domBlockItemCommentEnd a_obj)
        {
             return new ItemModelSimple{ Text = Context.s71133227};
        }

        /// <summary>
        /// Parameter model: flag icons and the parameter name as text, with a separate value only
        /// when the same presence test as the tooltip passes.
        /// </summary>
        private static ItemModelSimple CreateValueModel(domBlockItemParameter a_obj)
        {
            ItemModelSimple model = new ItemModelSimple();
            SetFlags(model, a_obj);
            model.Text = a_obj.Reference.Name;

            if (a_obj.ValueHolder.Type != eParameterValueHolderType.NoValue && a_obj.ValueHolder.Value != null && a_obj.ValueHolder.Value.ToString() != String.Empty)
                model.Value = CreateValue(a_obj.ValueHolder);

            return model;
        }

        /// <summary>
        /// Column model: the type label as text and the formatted value holder as value, so a
        /// function column pairs the function label with something like "SIN()".
        /// </summary>
        private static ItemModelSimple CreateValueModel(domColumn a_obj)
        {
            return new ItemModelSimple{ Text = GetColumnText(a_obj), Value = CreateValue(a_obj.ValueHolder)};
        }
    }
}
