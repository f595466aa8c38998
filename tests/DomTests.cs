/*
 * Tests of the domain model the block list view rests on. A recording visitor logs the name of
 * each callback, so a test can compare the whole sequence that Accept produces for a block list, a
 * single block, a column list and a lone item. Further tests check how a long block takes in the
 * continuous blocks after it, and that the factory's links keep their flag and target.
 */
using System.Collections.Generic;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Dom.Optfile;
using Veltelio.Postprocessor.Optfile.Controller;
using Xunit;

namespace Veltelio.Postprocessor.Controls.BlockListView.Tests
{
    /// <summary>
    /// The domain model rules the view rests on: visit order, long blocks, links.
    /// </summary>
    public class DomTests
    {
        /// <summary>
        /// Records the name of each visitor call.
        /// </summary>
        private class RecordingVisitor : IOptfileVisitorOfBlockList
        {
            /// <summary>
            /// The names in call order; each test asserts the full sequence, so a callback that is
            /// added, missing or out of place fails the test.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Every Start callback returns this true. The expected sequences list each element's
            /// children after its Start call, so these tests check the walk with every Start
            /// returning true.
            /// </summary>
            private bool Log(string a_call)
            {
                Calls.Add(a_call);
                return true;
            }

            public bool VisitBlockListStart(IOptfileElementArrayListRO a_obj) => Log("ListStart");
            public void VisitBlockListEnd(IOptfileElementArrayListRO a_obj) => Log("ListEnd");
            public bool VisitBlockItemListStart(IOptfileElementArrayListRO a_obj) => Log("ItemListStart");
            public void VisitBlockItemListEnd(IOptfileElementArrayListRO a_obj) => Log("ItemListEnd");
            public bool VisitColumnListStart(IOptfileElementArrayListRO a_obj) => Log("ColumnListStart");
            public void VisitColumnListEnd(IOptfileElementArrayListRO a_obj) => Log("ColumnListEnd");
            public bool VisitColumnStart(IColumnRO a_obj) => Log("ColumnStart");
            public void VisitColumnEnd(IColumnRO a_obj) => Log("ColumnEnd");
            public bool VisitBlockStart(IBlockRO a_obj) => Log("BlockStart");
            public void VisitBlockEnd(IBlockRO a_obj) => Log("BlockEnd");
            /// <summary>
            /// A null entry in the block list arrives here; the list test expects it as
            /// "BlockNull".
            /// </summary>
            public void VisitBlockNull(IBlockRO a_obj) => Log("BlockNull");
            public void VisitBlockTable(IBlockTableRO a_obj) => Log("Table");
            public void VisitBlockNestedCommand(IBlockNestedCommandRO a_obj) => Log("NestedCommand");
            public void VisitBlockNestedText(IBlockNestedTextRO a_item) => Log("NestedText");
            public void VisitBlockDescription(IBlockDescriptionRO a_item) => Log("Description");
            public void VisitBlockConditionMarkerIf(IBlockConditionMarkerIfRO a_item) => Log("If");
            public void VisitBlockConditionMarkerElseIf(IBlockConditionMarkerElseIfRO a_item) => Log("ElseIf");
            public void VisitBlockConditionMarkerElse(IBlockConditionMarkerElseRO a_item) => Log("Else");
            public void VisitBlockConditionMarkerEndIf(IBlockConditionMarkerEndIfRO a_item) => Log("EndIf");
            public bool VisitBlockItemParameterStart(IBlockItemParameterRO a_obj) => Log("ParameterStart");
            public void VisitBlockItemParameterEnd(IBlockItemParameterRO a_obj) => Log("ParameterEnd");
            public bool VisitBlockItemTextStart(IBlockItemTextRO a_obj) => Log("TextStart");
            public void VisitBlockItemTextEnd(IBlockItemTextRO a_obj) => Log("TextEnd");
            public void VisitBlockItemStructure(IBlockItemStructureRO a_obj) => Log("Structure");
            public void VisitBlockItemCommentStart(IBlockItemCommentStartRO a_obj) => Log("CommentStart");
            public void VisitBlockItemCommentEnd(IBlockItemCommentEndRO a_obj) => Log("CommentEnd");
            /// <summary>
            /// A null entry in a block's items arrives here; both block tests expect it as
            /// "ItemNull".
            /// </summary>
            public void VisitBlockItemNull(IBlockItemRO a_obj) => Log("ItemNull");
        }

        /// <summary>
        /// Builds one item of each kind in a fixed order, ending with a null item, so the list test
        /// and the single-block test can expect the same inner sequence.
        /// </summary>
        private static domBlock CreatePlainBlock()
        {
            domBlock block = new domBlock();
            block.Add(new domBlockItemParameter { Reference = new domParameterBase { Name = "X", Id = 1 } });
            block.Add(new domBlockItemText { Text = "text" });
            block.Add(new domBlockItemStructure { Reference = new domStructure { Name = "S" } });
            block.Add(new domBlockItemCommentStart());
            block.Add(new domBlockItemCommentEnd());
            block.Add(null);
            return block;
        }

        #region Accept order

        /// <summary>
        /// A plain block shows up as BlockStart, its items, then BlockEnd, while every other block
        /// kind gives one call of its own. The null at the end of the list gives BlockNull, and the
        /// whole walk sits between ListStart and ListEnd.
        /// </summary>
        [Fact]
        public void BlockListAcceptVisitsEachKindInOrder()
        {
            domBlockList list = new domBlockList
            {
                CreatePlainBlock(),
                new domBlockTable { Reference = new domNamedElement { Name = "T" } },
                new domBlockNestedCommand { Reference = new domNamedElement { Name = "C" } },
                new domBlockNestedText { Reference = new domNamedElement { Name = "N" } },
                new domBlockDescription { HtmlText = "<b>d</b>" },
                new domBlockConditionMarkerIf { UiExpression = "A > 0" },
                new domBlockConditionMarkerElseIf { UiExpression = "A < 0" },
                new domBlockConditionMarkerElse(),
                new domBlockConditionMarkerEndIf(),
                null
            };
            RecordingVisitor visitor = new RecordingVisitor();

            ((IBlockAggregator)list).Accept(visitor);

            Assert.Equal(new[]
            {
                "ListStart",
                "BlockStart", "ParameterStart", "ParameterEnd", "TextStart", "TextEnd", "Structure",
                "CommentStart", "CommentEnd", "ItemNull", "BlockEnd",
                "Table", "NestedCommand", "NestedText", "Description", "If", "ElseIf", "Else", "EndIf", "BlockNull",
                "ListEnd"
            }, visitor.Calls);
        }

        /// <summary>
        /// A block walked on its own wraps its items in ItemListStart and ItemListEnd, not in
        /// BlockStart and BlockEnd as it does inside a list.
        /// </summary>
        [Fact]
        public void SingleBlockAcceptVisitsItsItemList()
        {
            RecordingVisitor visitor = new RecordingVisitor();

            ((IBlockAggregator)CreatePlainBlock()).Accept(visitor);

            Assert.Equal(new[]
            {
                "ItemListStart", "ParameterStart", "ParameterEnd", "TextStart", "TextEnd", "Structure",
                "CommentStart", "CommentEnd", "ItemNull", "ItemListEnd"
            }, visitor.Calls);
        }

        /// <summary>
        /// Each column gives a ColumnStart and ColumnEnd pair, inside ColumnListStart and
        /// ColumnListEnd. The two columns differ in value holder type, but the expected sequence
        /// does not depend on it.
        /// </summary>
        [Fact]
        public void ColumnListAcceptVisitsEachColumn()
        {
            domBlockTable table = new domBlockTable();
            table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Expression, "1") });
            table.Columns.Add(new domColumn { ValueHolder = new domParameterValueHolder(eParameterValueHolderType.Function, "f") });
            RecordingVisitor visitor = new RecordingVisitor();

            ((IBlockAggregator)table.Columns).Accept(visitor);

            Assert.Equal(new[] { "ColumnListStart", "ColumnStart", "ColumnEnd", "ColumnStart", "ColumnEnd", "ColumnListEnd" }, visitor.Calls);
        }

        /// <summary>
        /// An item's own Accept gives just its Start and End pair, with no list calls around it.
        /// </summary>
        [Fact]
        public void ItemAcceptCallsItsOwnVisit()
        {
            RecordingVisitor visitor = new RecordingVisitor();

            new domBlockItemParameter().Accept(visitor);

            Assert.Equal(new[] { "ParameterStart", "ParameterEnd" }, visitor.Calls);
        }

        #endregion

        #region Long blocks

        /// <summary>
        /// Blocks in order: long (a1, a2), continuous (b), normal (c), continuous (d). The
        /// continuous block right after the long one joins it, so a1 with a2, a1 with b and b with
        /// a2 are all true. The normal block is not part of that run, so a1 with c and b with c are
        /// false. A continuous block that follows a normal block forms no long block with it, so c
        /// with d is false.
        /// </summary>
        [Fact]
        public void ItemsInOneLongBlock()
        {
            domBlock longBlock = new domBlock { BlockType = eBlockType.Long };
            domBlock continuous = new domBlock { BlockType = eBlockType.Continuous };
            domBlock normal = new domBlock();
            domBlock continuousOfNormal = new domBlock { BlockType = eBlockType.Continuous };
            domBlockItemParameter a1 = new domBlockItemParameter();
            domBlockItemParameter a2 = new domBlockItemParameter();
            domBlockItemParameter b = new domBlockItemParameter();
            domBlockItemParameter c = new domBlockItemParameter();
            domBlockItemParameter d = new domBlockItemParameter();
            longBlock.Add(a1);
            longBlock.Add(a2);
            continuous.Add(b);
            normal.Add(c);
            continuousOfNormal.Add(d);
            domBlockList list = new domBlockList { longBlock, continuous, normal, continuousOfNormal };

            // Adding a block to the list through the collection initializer sets its Parent to the
            // list, and its Position to its index, here 1.
            Assert.Same(list, continuous.Parent);
            Assert.Equal(1, continuous.Position);
            Assert.True(list.AreItemsInOneLongBlock(a1, a2));
            Assert.True(list.AreItemsInOneLongBlock(a1, b));
            Assert.True(list.AreItemsInOneLongBlock(b, a2));
            Assert.False(list.AreItemsInOneLongBlock(a1, c));
            Assert.False(list.AreItemsInOneLongBlock(b, c));
            Assert.False(list.AreItemsInOneLongBlock(c, d));
            // The same question asked of the long block alone, through its own aggregator, is true
            // for its two items.
            Assert.True(((IBlockAggregator)longBlock).AreItemsInOneLongBlock(a1, a2));
        }

        #endregion

        #region Links

        /// <summary>
        /// The factory is reached through its generic Instance. Each link must keep its Positive
        /// flag as passed and hold the same target instance, not a copy, as Assert.Same checks.
        /// </summary>
        [Fact]
        public void CreateLinkKeepsPositiveAndReference()
        {
            domParameterBase target = new domParameterBase { Name = "Y", Id = 7 };

            domLink positive = domFactory<domBlockListFactory>.Instance.CreateLink(true, target);
            domLink negative = domFactory<domBlockListFactory>.Instance.CreateLink(false, target);

            Assert.True(positive.Positive);
            Assert.False(negative.Positive);
            Assert.Same(target, positive.Reference);
            Assert.Same(target, negative.Reference);
        }

        #endregion
    }
}
