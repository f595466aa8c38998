using Veltelio.Postprocessor.Dom.Fundamental;

namespace Veltelio.Postprocessor.Optfile.Controller
{
    /// <summary>
    /// Visits the columns of a table's column list.
    /// </summary>
    public interface IOptfileVisitorOfColumn
    {
        bool VisitColumnStart(IColumnRO a_obj);

        void VisitColumnEnd(IColumnRO a_obj);
    }

    /// <summary>
    /// Visits block items; a column, being an item of a column list, is one of them.
    /// </summary>
    public interface IOptfileVisitorOfBlockItem : IOptfileVisitorOfColumn
    {
        bool VisitBlockItemParameterStart(IBlockItemParameterRO a_obj);

        void VisitBlockItemParameterEnd(IBlockItemParameterRO a_obj);

        bool VisitBlockItemTextStart(IBlockItemTextRO a_obj);

        void VisitBlockItemTextEnd(IBlockItemTextRO a_obj);

        void VisitBlockItemStructure(IBlockItemStructureRO a_obj);

        void VisitBlockItemCommentStart(IBlockItemCommentStartRO a_obj);

        void VisitBlockItemCommentEnd(IBlockItemCommentEndRO a_obj);

        void VisitBlockItemNull(IBlockItemRO a_obj);
    }

    /// <summary>
    /// Visits a single block's item list.
    /// </summary>
    public interface IOptfileVisitorOfBlockItemList : IOptfileVisitorOfBlockItem
    {
        bool VisitBlockItemListStart(IOptfileElementArrayListRO a_obj);

        void VisitBlockItemListEnd(IOptfileElementArrayListRO a_obj);
    }

    /// <summary>
    /// Visits a table's column list.
    /// </summary>
    public interface IOptfileVisitorOfColumnRefferingList : IOptfileVisitorOfColumn
    {
        bool VisitColumnListStart(IOptfileElementArrayListRO a_obj);

        void VisitColumnListEnd(IOptfileElementArrayListRO a_obj);
    }

    /// <summary>
    /// Visits the blocks of a block list, each kind by its own method.
    /// </summary>
    public interface IOptfileVisitorOfBlock : IOptfileVisitorOfBlockItem
    {
        bool VisitBlockStart(IBlockRO a_obj);

        void VisitBlockEnd(IBlockRO a_obj);

        void VisitBlockNull(IBlockRO a_obj);

        void VisitBlockTable(IBlockTableRO a_obj);

        void VisitBlockNestedCommand(IBlockNestedCommandRO a_obj);

        void VisitBlockNestedText(IBlockNestedTextRO a_item);

        void VisitBlockDescription(IBlockDescriptionRO a_item);

        void VisitBlockConditionMarkerIf(IBlockConditionMarkerIfRO a_item);

        void VisitBlockConditionMarkerElseIf(IBlockConditionMarkerElseIfRO a_item);

        void VisitBlockConditionMarkerElse(IBlockConditionMarkerElseRO a_item);

        void VisitBlockConditionMarkerEndIf(IBlockConditionMarkerEndIfRO a_item);
    }

    /// <summary>
    /// Visits anything an IBlockAggregator holds: a block list, a single block's item list or a column list.
    /// </summary>
    public interface IOptfileVisitorOfBlockList : IOptfileVisitorOfBlock, IOptfileVisitorOfBlockItemList, IOptfileVisitorOfColumnRefferingList
    {
        bool VisitBlockListStart(IOptfileElementArrayListRO a_obj);

        void VisitBlockListEnd(IOptfileElementArrayListRO a_obj);
    }
}
