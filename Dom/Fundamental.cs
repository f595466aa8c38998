using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Optfile.Controller;

namespace Veltelio.Postprocessor.Dom.Fundamental
{
    /// <summary>
    /// Read-only view of an ordered list of optfile elements (a block list, an item list, a column list).
    /// </summary>
    public interface IOptfileElementArrayListRO
    {
    }

    /// <summary>
    /// Read-only view of a keyed list of optfile elements.
    /// </summary>
    public interface IOptfileElementMapListRO
    {
    }

    /// <summary>
    /// Read-only view of a block.
    /// </summary>
    public interface IBlockRO
    {
        /// <summary>
        /// True when the block may be switched off.
        /// </summary>
        bool CanBeDisabled { get; }

        /// <summary>
        /// True when the block is switched off.
        /// </summary>
        bool Disabled { get; }
    }

    /// <summary>
    /// Read-only view of a table block.
    /// </summary>
    public interface IBlockTableRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of a nested command block.
    /// </summary>
    public interface IBlockNestedCommandRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of a nested text block.
    /// </summary>
    public interface IBlockNestedTextRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of a description block.
    /// </summary>
    public interface IBlockDescriptionRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of an IF marker.
    /// </summary>
    public interface IBlockConditionMarkerIfRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of an ELSE IF marker.
    /// </summary>
    public interface IBlockConditionMarkerElseIfRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of an ELSE marker.
    /// </summary>
    public interface IBlockConditionMarkerElseRO : IBlockRO
    {
    }

    /// <summary>
    /// Read-only view of an END IF marker.
    /// </summary>
    public interface IBlockConditionMarkerEndIfRO : IBlockRO
    {
    }

    /// <summary>
    /// Block that shows the element it refers to in a single cell.
    /// </summary>
    public interface IBlockReferring
    {
        /// <summary>
        /// Number of cells the block takes.
        /// </summary>
        int Count { get; }
    }

    /// <summary>
    /// Read-only view of a block item.
    /// </summary>
    public interface IBlockItemRO
    {
    }

    /// <summary>
    /// Item of a block (or a column of a column list).
    /// </summary>
    public interface IBlockItem : IBlockItemRO
    {
        /// <summary>
        /// The list that holds the item.
        /// </summary>
        IBlockAggregator Parent { get; }

        /// <summary>
        /// Calls the visitor's method for this kind of item.
        /// </summary>
        void Accept(IOptfileVisitorOfBlockItem a_visitor);
    }

    /// <summary>
    /// Read-only view of a text item.
    /// </summary>
    public interface IBlockItemTextRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a parameter item.
    /// </summary>
    public interface IBlockItemParameterRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a structure item.
    /// </summary>
    public interface IBlockItemStructureRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a comment start marker.
    /// </summary>
    public interface IBlockItemCommentStartRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a comment end marker.
    /// </summary>
    public interface IBlockItemCommentEndRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a table column.
    /// </summary>
    public interface IColumnRO : IBlockItemRO
    {
    }

    /// <summary>
    /// Read-only view of a link.
    /// </summary>
    public interface ILinkRO
    {
    }

    /// <summary>
    /// Read-only view of a parameter's value.
    /// </summary>
    public interface IParameterValueHolderRO
    {
    }

    /// <summary>
    /// Value of a parameter or a column.
    /// </summary>
    public interface IParameterValueHolder : IParameterValueHolderRO
    {
        /// <summary>
        /// Kind of the value.
        /// </summary>
        eParameterValueHolderType Type { get; }

        /// <summary>
        /// The value: a referenced parameter, a function name, an expression, or null.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// The value as shown to the user.
        /// </summary>
        string UiValue { get; }
    }

    /// <summary>
    /// Place of an item: the block's row and the item's column, both zero-based.
    /// </summary>
    public interface IBlockItemLocation
    {
        /// <summary>
        /// Row (block number).
        /// </summary>
        int Row { get; }

        /// <summary>
        /// Column (item number in the block).
        /// </summary>
        int Column { get; }
    }

    /// <summary>
    /// Range of items from Start to End.
    /// </summary>
    public class domBlockItemRange
    {
        /// <summary>
        /// Plain item location.
        /// </summary>
        private class Location : IBlockItemLocation
        {
            public Location(int a_row, int a_column)
            {
                Row = a_row;
                Column = a_column;
            }

            public int Row { get; private set; }

            public int Column { get; private set; }
        }

        public domBlockItemRange(int a_startRow, int a_startColumn, int a_endRow, int a_endColumn)
        {
            Start = new Location(a_startRow, a_startColumn);
            End = new Location(a_endRow, a_endColumn);
        }

        /// <summary>
        /// First item of the range.
        /// </summary>
        public IBlockItemLocation Start { get; private set; }

        /// <summary>
        /// Last item of the range.
        /// </summary>
        public IBlockItemLocation End { get; private set; }
    }
}
