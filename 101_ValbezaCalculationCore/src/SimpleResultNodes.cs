/*
 * Provides plain result nodes for empty, real, imaginary, complex and united values, each holding
 * its data in settable properties. Every concrete node's Accept calls visitor.Visit(this), so
 * overload resolution on the node's own type picks the matching Visit method. This is how writers
 * such as the XML transform walk the tree. Equals is overridden to compare by value: the type
 * first, then the stored numbers, and for united values the inner value plus the ordered unit
 * list.
 */
namespace Valbeza.Calculation.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents simple result node impl.
    /// </summary>
    public abstract class SimpleResultNode : IResultNode
    {
        /// <summary>
        /// The constructor is protected, so only subclasses create instances.
        /// </summary>
        protected SimpleResultNode()
        {
        }

        /// <summary>
        /// Each subclass implements this as visitor.Visit(this), so the static type of this selects
        /// the overload.
        /// </summary>
        public abstract void Accept(IResultNodeVisitor visitor);
    }

    /// <summary>
    /// This class represents empty result node - simple impl version.
    /// </summary>
    public class EmptySimpleResultNode : SimpleResultNode, IEmptyResultNode
    {
        #region Object members
        public override string ToString()
        {
            return "Empty";
        }

        public override bool Equals(object obj)
        {
            // All empty nodes are equal to each other, and no node of another type equals an empty
            // node.
            return (obj is EmptySimpleResultNode);
        }
        #endregion

        #region Visitable Members
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }

    public class UnitedValueSimpleResultNode : SimpleResultNode, IUnitedValueResultNode
    {
        public UnitedValueSimpleResultNode()
            : base()
        {
            // Units starts as an empty list, so comparison and AddUnit need no null check; the
            // setter is private, so only the list's contents change.
            Units = new List<Unit>();
        }

        /// <summary>
        /// Order matters; canonical names and powers are compared.
        /// </summary>
        private bool isUnitsEquals(IList<Unit> comparedUnits)
        {
            var isUnitsEquals = false;

            // A count mismatch makes the lists unequal. [m, s^-1] and [s^-1, m] have equal counts
            // but differ at position 0, so they are also unequal. Unit symbols are not compared.
            if (Units.Count == comparedUnits.Count)
            {
                for (int i = 0; i < Units.Count; i++)
                {
                    if (!Units[i].CanonicalName.Equals(comparedUnits[i].CanonicalName) || Units[i].PowerNumerator != comparedUnits[i].PowerNumerator || Units[i].PowerDenominator != comparedUnits[i].PowerDenominator)
                        return false;
                }
                isUnitsEquals = true;
            }

            return isUnitsEquals;
        }

        #region Object members
        public override bool Equals(object obj)
        {
            var unitValue = obj as UnitedValueSimpleResultNode;

            // The values are compared through their own Equals overrides, and then the units.
            return unitValue is not null && Value.Equals(unitValue.Value) && isUnitsEquals(unitValue.Units);
        }
        #endregion

        #region IUnitedValueResultNode Members
        public SimpleResultNode Value { get; set; }
        IResultNode IUnitedValueResultNode.Value
        {
            get { return Value; }
            // Only SimpleResultNode instances can be assigned through the interface; assigning any
            // other IResultNode raises InvalidCastException.
            set { Value = (SimpleResultNode)value; }
        }

        public void AddUnit(string canonicalName, int powerNumerator, int powerDenominator)
        {
            // The display symbol is looked up in the default unit descriptor table by canonical
            // name when the unit is added.
            Units.Add(new Unit()
            {
                CanonicalName = canonicalName,
                Symbol = DefaultUnitDescriptorTable.Instance[canonicalName].SymbolResultNode,
                PowerNumerator = powerNumerator,
                PowerDenominator = powerDenominator
            });
        }

        public IList<Unit> Units { get; private set; }
        #endregion

        #region Visitable Members
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }

    /// <summary>
    /// This class represents real result node - simple impl version.
    /// </summary>
    public class RealSimpleResultNode : SimpleResultNode, IRealResultNode
    {
        #region IRealResultNode Members
        public double Value { get; set; }
        #endregion

        #region Object members
        public override string ToString()
        {
            // Formatted with the current culture.
            return string.Format("Real: {0}", Value);
        }

        public override bool Equals(object obj)
        {
            var real = obj as RealSimpleResultNode;

            if (real is not null)
            {
                // double.Equals treats NaN as equal to NaN, unlike ==, so two NaN nodes compare
                // equal.
                return real.Value.Equals(Value);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Visitable Members
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }

    /// <summary>
    /// This class represents imaginary result node - simple impl version.
    /// </summary>
    public class ImaginarySimpleResultNode : SimpleResultNode, IImaginaryResultNode
    {
        #region IImaginaryResultNode Members
        public double Value { get; set; }
        #endregion

        #region Object members
        public override string ToString()
        {
            return string.Format("Imaginary: {0}i", Value);
        }

        public override bool Equals(object obj)
        {
            var imaginary = obj as ImaginarySimpleResultNode;

            if (imaginary is not null)
            {
                // Uses the same rule as real nodes, including the NaN case.
                return imaginary.Value.Equals(Value);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Visitable Members
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }

    /// <summary>
    /// This class represents complex result node - simple impl version.
    /// </summary>
    public class ComplexSimpleResultNode : SimpleResultNode, IComplexResultNode
    {
        #region IComplexResultNode Members
        public double RValue { get; set; }

        public double IValue { get; set; }
        #endregion

        #region Object members
        public override string ToString()
        {
            return string.Format("Complex: {0}+{1}i", RValue, IValue);
        }

        public override bool Equals(object obj)
        {
            var complex = obj as ComplexSimpleResultNode;

            if (complex is not null)
            {
                // Both parts must match, and each is compared with double.Equals.
                return (complex.RValue.Equals(RValue) &&
                complex.IValue.Equals(IValue));
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Visitable members
        public override void Accept(IResultNodeVisitor visitor)
        {
            visitor.Visit(this);
        }
        #endregion
    }
}
