using System;
using System.Collections.Generic;
using Veltelio.Postprocessor.Dom.Fundamental;
using Veltelio.Postprocessor.Optfile.Controller;

namespace Veltelio.Postprocessor.Dom.Optfile
{
    /// <summary>
    /// How an item goes to the tape.
    /// </summary>
    public enum eOutputToTape
    {
        Default,
        Both,
        NotAsTabv,
        NotEssentialParameter
    }

    /// <summary>
    /// When an item is output depending on its value.
    /// </summary>
    public enum eDependency
    {
        CanBeTabv,
        Always,
        NeverTabv
    }

    /// <summary>
    /// Whether a parameter is output next time.
    /// </summary>
    public enum eOutputNext
    {
        Yes,
        Prohibited
    }

    /// <summary>
    /// Coordinate system of a coordinate parameter.
    /// </summary>
    public enum eCoordinateSystem
    {
        CldataWorkplane,
        LocalWorkplane,
        MachineWorkplane,
        CadWorkplane
    }

    /// <summary>
    /// Kind of a parameter's value.
    /// </summary>
    public enum eParameterValueHolderType
    {
        NoValue,
        Reference,
        Function,
        Expression
    }

    /// <summary>
    /// A parameter's (or a column's) value.
    /// </summary>
    public class domParameterValueHolder : IParameterValueHolder
    {
        public domParameterValueHolder(eParameterValueHolderType a_type, object a_value)
        {
            Type = a_type;
            Value = a_value;
        }

        public eParameterValueHolderType Type { get; private set; }

        /// <summary>
        /// A domParameterBase for a reference, otherwise the function name or expression; null for none.
        /// </summary>
        public object Value { get; private set; }

        public string UiValue
        {
            get { return Convert.ToString(Value); }
        }
    }

    /// <summary>
    /// A parameter a parameter item stands for and a link points to.
    /// </summary>
    public class domParameterBase : domNamedElement
    {
        /// <summary>
        /// Key of the links that point to this parameter.
        /// </summary>
        public int Id { get; set; }

        public bool IsCoordinate { get; set; }
    }

    /// <summary>
    /// Link from an item to a parameter.
    /// </summary>
    public class domLink : ILinkRO
    {
        public domLink(bool a_positive, domParameterBase a_reference)
        {
            Positive = a_positive;
            Reference = a_reference;
        }

        public bool Positive { get; private set; }

        /// <summary>
        /// The parameter linked to.
        /// </summary>
        public domParameterBase Reference { get; private set; }
    }

    /// <summary>
    /// Item that holds links, keyed by the Id of the parameter each one points to.
    /// </summary>
    public interface ILinkable
    {
        IDictionary<int, domLink> Links { get; }
    }

    /// <summary>
    /// Makes the objects of a block list.
    /// </summary>
    public class domBlockListFactory
    {
        public domLink CreateLink(bool a_positive, domParameterBase a_target)
        {
            return new domLink(a_positive, a_target);
        }
    }

    /// <summary>
    /// Holds the one instance of a factory.
    /// </summary>
    public static class domFactory<T> where T : new()
    {
        private static readonly T m_instance = new T();

        public static T Instance
        {
            get { return m_instance; }
        }
    }

    /// <summary>
    /// Base of the items a block holds.
    /// </summary>
    public abstract class domBlockItemBase : IBlockItem
    {
        public IBlockAggregator Parent { get; internal set; }

        public abstract void Accept(IOptfileVisitorOfBlockItem a_visitor);
    }

    /// <summary>
    /// Item standing for a parameter, with its value.
    /// </summary>
    public class domBlockItemParameter : domBlockItemBase, IBlockItemParameterRO, ILinkable
    {
        public domBlockItemParameter()
        {
            ValueHolder = new domParameterValueHolder(eParameterValueHolderType.NoValue, null);
            Links = new Dictionary<int, domLink>();
        }

        public domParameterBase Reference { get; set; }

        public IParameterValueHolder ValueHolder { get; set; }

        public IDictionary<int, domLink> Links { get; private set; }

        public eOutputToTape OutputToTape { get; set; }

        public eDependency Dependency { get; set; }

        public eOutputNext OutputNext { get; set; }

        /// <summary>
        /// Shown only when the parameter is a coordinate.
        /// </summary>
        public eCoordinateSystem CoordinateSystem { get; set; }

        /// <summary>
        /// VisitBlockItemParameterStart, VisitBlockItemParameterEnd.
        /// </summary>
        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitBlockItemParameterStart(this);
            a_visitor.VisitBlockItemParameterEnd(this);
        }
    }

    /// <summary>
    /// Item holding a literal text.
    /// </summary>
    public class domBlockItemText : domBlockItemBase, IBlockItemTextRO, ILinkable
    {
        public domBlockItemText()
        {
            Links = new Dictionary<int, domLink>();
        }

        public string Text { get; set; }

        public IDictionary<int, domLink> Links { get; private set; }

        public eOutputToTape OutputToTape { get; set; }

        public eDependency Dependency { get; set; }

        /// <summary>
        /// VisitBlockItemTextStart, VisitBlockItemTextEnd.
        /// </summary>
        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitBlockItemTextStart(this);
            a_visitor.VisitBlockItemTextEnd(this);
        }
    }

    /// <summary>
    /// A structure: a named group of items.
    /// </summary>
    public class domStructure : domNamedElement
    {
        public domStructure()
        {
            Items = new List<domBlockItemBase>();
        }

        public List<domBlockItemBase> Items { get; private set; }
    }

    /// <summary>
    /// Item standing for a structure, shown folded in one cell or unfolded over its items.
    /// </summary>
    public class domBlockItemStructure : domBlockItemBase, IBlockItemStructureRO
    {
        public domStructure Reference { get; set; }

        public bool Folded { get; set; }

        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitBlockItemStructure(this);
        }
    }

    /// <summary>
    /// Marker that starts a commented run of items.
    /// </summary>
    public class domBlockItemCommentStart : domBlockItemBase, IBlockItemCommentStartRO
    {
        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitBlockItemCommentStart(this);
        }
    }

    /// <summary>
    /// Marker that ends a commented run of items.
    /// </summary>
    public class domBlockItemCommentEnd : domBlockItemBase, IBlockItemCommentEndRO
    {
        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitBlockItemCommentEnd(this);
        }
    }

    /// <summary>
    /// Column of a table: what kind of value it takes.
    /// </summary>
    public class domColumn : domBlockItemBase, IColumnRO
    {
        public IParameterValueHolder ValueHolder { get; set; }

        /// <summary>
        /// VisitColumnStart, VisitColumnEnd.
        /// </summary>
        public override void Accept(IOptfileVisitorOfBlockItem a_visitor)
        {
            a_visitor.VisitColumnStart(this);
            a_visitor.VisitColumnEnd(this);
        }
    }
}
