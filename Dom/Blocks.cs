using System.Collections.Generic;
using System.Collections.ObjectModel;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Optfile.Controller;

namespace Veltelio.Postprocessor.Dom.Optfile
{
    /// <summary>
    /// Kind of a block in a long block.
    /// </summary>
    public enum eBlockType
    {
        Normal,
        Long,
        Continuous
    }

    /// <summary>
    /// Something a view can be filled from: a block list, a single block's item list or a column list.
    /// </summary>
    public interface IBlockAggregator
    {
        /// <summary>
        /// Walks the aggregator and its elements in order with the visitor.
        /// </summary>
        void Accept(IOptfileVisitorOfBlockList a_visitor);

        /// <summary>
        /// True when both items lie in the same block, or in one long block.
        /// </summary>
        bool AreItemsInOneLongBlock(domBlockItemBase a_first, domBlockItemBase a_second);
    }

    /// <summary>
    /// Ordered list of blocks; a null entry is an empty slot. Adding a block makes the list its Parent.
    /// </summary>
    public class domBlockList : Collection<domBlock>, IBlockAggregator, IOptfileElementArrayListRO
    {
        protected override void InsertItem(int a_index, domBlock a_block)
        {
            SetParent(a_block, this);
            base.InsertItem(a_index, a_block);
        }

        protected override void SetItem(int a_index, domBlock a_block)
        {
            SetParent(this[a_index], null);
            SetParent(a_block, this);
            base.SetItem(a_index, a_block);
        }

        protected override void RemoveItem(int a_index)
        {
            SetParent(this[a_index], null);
            base.RemoveItem(a_index);
        }

        private static void SetParent(domBlock a_block, domBlockList a_parent)
        {
            if (a_block != null)
            {
                a_block.Parent = a_parent;
            }
        }

        /// <summary>
        /// VisitBlockListStart, each block's Accept (VisitBlockNull for an empty slot), VisitBlockListEnd.
        /// </summary>
        public void Accept(IOptfileVisitorOfBlockList a_visitor)
        {
            if (a_visitor.VisitBlockListStart(this))
            {
                foreach (domBlock block in this)
                {
                    if (block == null)
                    {
                        a_visitor.VisitBlockNull(null);
                    }
                    else
                    {
                        block.Accept(a_visitor);
                    }
                }
            }
            a_visitor.VisitBlockListEnd(this);
        }

        /// <summary>
        /// True when both items lie in the same block of this list, or in one long block:
        /// a Long block and the Continuous blocks that follow it.
        /// </summary>
        public bool AreItemsInOneLongBlock(domBlockItemBase a_first, domBlockItemBase a_second)
        {
            domBlock first = a_first.Parent as domBlock;
            domBlock second = a_second.Parent as domBlock;
            if (first == null || second == null || first.Parent != this || second.Parent != this)
            {
                return false;
            }
            if (first == second)
            {
                return true;
            }

            domBlock head = GetLongBlockHead(first);
            return head.BlockType == eBlockType.Long && head == GetLongBlockHead(second);
        }

        /// <summary>
        /// The block that starts the run of Continuous blocks holding the given block.
        /// </summary>
        private domBlock GetLongBlockHead(domBlock a_block)
        {
            int position = a_block.Position;
            while (this[position].BlockType == eBlockType.Continuous && position > 0 && this[position - 1] != null)
            {
                position--;
            }
            return this[position];
        }
    }

    /// <summary>
    /// Ordered list of block items. Adding an item makes the list its Parent.
    /// </summary>
    public abstract class domBlockItemList : IBlockAggregator, IOptfileElementArrayListRO
    {
        private readonly List<domBlockItemBase> m_items = new List<domBlockItemBase>();

        protected domBlockItemList()
        {
            Items = m_items.AsReadOnly();
        }

        /// <summary>
        /// The items in order; a null entry is an empty item.
        /// </summary>
        public ReadOnlyCollection<domBlockItemBase> Items { get; private set; }

        /// <summary>
        /// Number of cells the list fills: its item count.
        /// </summary>
        public virtual int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>
        /// The list holding this one (a block's block list), or null.
        /// </summary>
        public IBlockAggregator Parent { get; internal set; }

        /// <summary>
        /// True for IF, ELSE IF, ELSE and END IF markers.
        /// </summary>
        public virtual bool IsConditionMarker
        {
            get { return false; }
        }

        public void Add(domBlockItemBase a_item)
        {
            Insert(m_items.Count, a_item);
        }

        public void Insert(int a_index, domBlockItemBase a_item)
        {
            if (a_item != null)
            {
                a_item.Parent = this;
            }
            m_items.Insert(a_index, a_item);
        }

        void IBlockAggregator.Accept(IOptfileVisitorOfBlockList a_visitor)
        {
            AcceptAsList(a_visitor);
        }

        /// <summary>
        /// Walk as a view's whole content: VisitBlockItemListStart, each item's Accept, VisitBlockItemListEnd.
        /// </summary>
        protected virtual void AcceptAsList(IOptfileVisitorOfBlockList a_visitor)
        {
            if (a_visitor.VisitBlockItemListStart(this))
            {
                AcceptItems(a_visitor);
            }
            a_visitor.VisitBlockItemListEnd(this);
        }

        /// <summary>
        /// Each item's Accept in order, VisitBlockItemNull for an empty item.
        /// </summary>
        protected void AcceptItems(IOptfileVisitorOfBlockItem a_visitor)
        {
            foreach (domBlockItemBase item in m_items)
            {
                if (item == null)
                {
                    a_visitor.VisitBlockItemNull(null);
                }
                else
                {
                    item.Accept(a_visitor);
                }
            }
        }

        /// <summary>
        /// True when both items belong to this list.
        /// </summary>
        public bool AreItemsInOneLongBlock(domBlockItemBase a_first, domBlockItemBase a_second)
        {
            return a_first.Parent == this && a_second.Parent == this;
        }
    }

    /// <summary>
    /// Plain block: a row of items.
    /// </summary>
    public class domBlock : domBlockItemList, IBlockRO
    {
        /// <summary>
        /// Index of the block in its block list, -1 when it is in none.
        /// </summary>
        public int Position
        {
            get
            {
                domBlockList list = Parent as domBlockList;
                return list == null ? -1 : list.IndexOf(this);
            }
        }

        public eBlockType BlockType { get; set; }

        public bool Disabled { get; set; }

        public virtual bool CanBeDisabled
        {
            get { return true; }
        }

        /// <summary>
        /// True when the block fills no cell.
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// True for blocks that fold what follows them (IF markers).
        /// </summary>
        public virtual bool CanBeFolded
        {
            get { return false; }
        }

        public bool IsFolded { get; set; }

        /// <summary>
        /// Walk inside a block list: VisitBlockStart, each item's Accept, VisitBlockEnd.
        /// </summary>
        public virtual void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            if (a_visitor.VisitBlockStart(this))
            {
                AcceptItems(a_visitor);
            }
            a_visitor.VisitBlockEnd(this);
        }
    }

    /// <summary>
    /// Element known by its name: a table, a command or a text a block refers to.
    /// </summary>
    public class domNamedElement
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Block shown as one cell naming the element it refers to.
    /// </summary>
    public abstract class domBlockReferringBase : domBlock, IBlockReferring
    {
        public domNamedElement Reference { get; set; }

        public override int Count
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// Block that holds a table.
    /// </summary>
    public class domBlockTable : domBlockReferringBase, IBlockTableRO
    {
        public domBlockTable()
        {
            Columns = new domColumnList();
        }

        /// <summary>
        /// The table's columns, which a view can be filled from.
        /// </summary>
        public domColumnList Columns { get; private set; }

        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockTable(this);
        }
    }

    /// <summary>
    /// Block that calls a command.
    /// </summary>
    public class domBlockNestedCommand : domBlockReferringBase, IBlockNestedCommandRO
    {
        /// <summary>
        /// True when the command runs as a script.
        /// </summary>
        public bool AdvancedMode { get; set; }

        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockNestedCommand(this);
        }
    }

    /// <summary>
    /// Block that inserts a text.
    /// </summary>
    public class domBlockNestedText : domBlockReferringBase, IBlockNestedTextRO
    {
        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockNestedText(this);
        }
    }

    /// <summary>
    /// Block holding a description in HTML.
    /// </summary>
    public class domBlockDescription : domBlock, IBlockDescriptionRO
    {
        public string HtmlText { get; set; }

        public override int Count
        {
            get { return 1; }
        }

        public override bool CanBeDisabled
        {
            get { return false; }
        }

        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockDescription(this);
        }
    }

    /// <summary>
    /// Base of the IF, ELSE IF, ELSE and END IF markers.
    /// </summary>
    public abstract class domBlockConditionMarkerBase : domBlock
    {
        public override int Count
        {
            get { return 1; }
        }

        public override bool IsConditionMarker
        {
            get { return true; }
        }
    }

    /// <summary>
    /// ELSE IF marker.
    /// </summary>
    public class domBlockConditionMarkerElseIf : domBlockConditionMarkerBase, IBlockConditionMarkerElseIfRO
    {
        /// <summary>
        /// The condition as shown to the user.
        /// </summary>
        public string UiExpression { get; set; }

        /// <summary>
        /// The marker's visible text.
        /// </summary>
        public override string ToString()
        {
            return "ELSE IF " + UiExpression;
        }

        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockConditionMarkerElseIf(this);
        }
    }

    /// <summary>
    /// IF marker; folds the blocks up to its END IF.
    /// </summary>
    public class domBlockConditionMarkerIf : domBlockConditionMarkerElseIf, IBlockConditionMarkerIfRO
    {
        public override bool CanBeFolded
        {
            get { return true; }
        }

        /// <summary>
        /// The marker's visible text.
        /// </summary>
        public override string ToString()
        {
            return "IF " + UiExpression;
        }

        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockConditionMarkerIf(this);
        }
    }

    /// <summary>
    /// ELSE marker.
    /// </summary>
    public class domBlockConditionMarkerElse : domBlockConditionMarkerBase, IBlockConditionMarkerElseRO
    {
        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockConditionMarkerElse(this);
        }
    }

    /// <summary>
    /// END IF marker.
    /// </summary>
    public class domBlockConditionMarkerEndIf : domBlockConditionMarkerBase, IBlockConditionMarkerEndIfRO
    {
        public override void Accept(IOptfileVisitorOfBlock a_visitor)
        {
            a_visitor.VisitBlockConditionMarkerEndIf(this);
        }
    }

    /// <summary>
    /// A table's columns.
    /// </summary>
    public class domColumnList : domBlockItemList
    {
        /// <summary>
        /// VisitColumnListStart, each column's Accept, VisitColumnListEnd.
        /// </summary>
        protected override void AcceptAsList(IOptfileVisitorOfBlockList a_visitor)
        {
            if (a_visitor.VisitColumnListStart(this))
            {
                AcceptItems(a_visitor);
            }
            a_visitor.VisitColumnListEnd(this);
        }
    }
}
