using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// Defines an id to represent a value and an optional units clause
    /// defined by IdSexpression, Value, and ScalingSexpression.
    /// </summary>
    /// <remarks>
    /// This class is immutable. Classes that contain IdDefinition should
    /// implement value-based semantics for operator== and member-wise equality.
    /// </remarks>
    internal class IdDefinition : ShadowCalculatable, IShadowIdDefinition
    {
        #region Constants

        /// <summary>
        /// Defines an id's value and units in S-expression format.
        /// </summary>
        internal const string DefinitionSexpFormat = "(:= {0} {1})";

        #endregion

        #region Data Members

        /// <summary>
        /// Enforces the immutable policy.
        /// Assigned in constructor. Calculated by ConstructCurrentRl.
        /// </summary>
        private string _rl;
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the IdDefinition class.
        /// </summary>
        /// <param name="idSExpression">The s-expression of the id.</param>
        /// <param name="value">The numeric value of this id.</param>
        /// <param name="scalingSExpression">
        /// The s-expression of the units clause with which this id shoud be
        /// scaled.
        /// </param>
        internal IdDefinition(string idSExpression, double value,
            string scalingSExpression)
        {
            IdSExpression = idSExpression;
            Value = value;
            ScalingSExpression = scalingSExpression;

            // The rl is computed once, after all three properties are set, because
            // ConstructCurrentRl reads them.
            _rl = ConstructCurrentRl();
        }

        #endregion

        #region Public Interface

        /// <inheritdoc />
        public override string Rl
        {
            get
            { return _rl; }

            set
            { _rl = value; }
        }

        /// <summary>
        /// Gets the S-expression for the Id.
        /// </summary>
        public string IdSExpression
        {
            get; private set;
        }

        /// <summary>
        /// Gets the value for the Id.
        /// </summary>
        public double Value
        {
            get; private set;
        }

        /// <summary>
        /// Gets the S-expression for the scaling to be applied to the value.
        /// </summary>
        public string ScalingSExpression
        {
            get; private set;
        }

        /// <summary>
        /// Gets the S-expression for the literal value specified.
        /// </summary>
        public string ValueSExpression
        {
            get; private set;
        }

        /// <summary>
        /// Creates a value s-expression from the provided (real) value.
        /// </summary>
        /// <param name="value">The (real) value.</param>
        /// <returns>The value s-expression.</returns>
        internal static string ConstructValueSExpression(double value)
        {
            // Negative values are written as a negation of their magnitude, e.g. -2.5 gives "(@NEG
            // 2.5)" and 3 gives "3". Invariant culture keeps the decimal separator a period in
            // every locale.
            string valueSexp, absValueSexp;
            absValueSexp = Math.Abs(value).ToString(CultureInfo.InvariantCulture);
            valueSexp = (value >= 0)
                ? absValueSexp
                : string.Format(CultureInfo.InvariantCulture, "(@NEG {0})", absValueSexp);
            return valueSexp;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Constructs the rl inplace.
        /// </summary>
        private string ConstructCurrentRl()
        {
            // Cleared first so that ValueSExpression stays null when the id is empty.
            ValueSExpression = null; // Uncache it
            string currentRl;

            if (IdSExpression.IsNotEmpty())
            {
                // Construct raw value sexpression
                ValueSExpression = ConstructValueSExpression(Value);

                // Without a units clause the bare value is used, otherwise it is wrapped by
                // ScaleSexpFormat. The whole is then wrapped as "(:= id value)", e.g. id x and
                // value -2 with no scaling give "(:= x (@NEG 2))".
                var sexpToParse = string.IsNullOrEmpty(ScalingSExpression)
                    ? ValueSExpression
                    : string.Format(MathNodeToSExpressionTransform.ScaleSexpFormat, ValueSExpression, ScalingSExpression);

                // Construct s-expression for definition and attempt to convert it to rl.
                var descriptorSexp = string.Format(DefinitionSexpFormat, IdSExpression, sexpToParse);

                // A conversion failure falls back to "nil" instead of throwing out of the
                // constructor.
                try
                {
                    currentRl = ConvertSExpressionToRl(descriptorSexp);
                }
                catch (InvalidSExpression ex)
                {
                    // This shouldn't happen since we validate further up.
                    DebugTools.FailAssertion(ex.Message);
                    currentRl = "nil";
                }
            }
            else
            {
                currentRl = "nil";
            }

            return currentRl;
        }
        #endregion

        #region overrides

        public override void SetResult(IResultNode result)
        {
            // Definitions only expect the empty result node.
            DebugTools.DevAssert(result is EmptySimpleResultNode, "Logic Error: Definitions should never have results");
        }

        public override bool IsErrorOnScalingUnits()
        {
            // A scaling error is reported only when a units clause was given and the calculation
            // recorded an error.
            if (!string.IsNullOrEmpty(ScalingSExpression) && Error != null)
            {
                return true;
            }

            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Checked for null")]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if ((obj == null) || GetType() != obj.GetType())
            {
                return false;
            }

            var idDef = (IdDefinition)obj;
            // Id, value and scaling are compared; ValueSExpression and the rl are derived from
            // them. double.Equals treats two NaN values as equal.
            if (idDef.IdSExpression.Equals(IdSExpression))
                if (idDef.Value.Equals(Value))
                    return string.Equals(idDef.ScalingSExpression, ScalingSExpression);

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields Equals compares, so equal definitions hash alike.
            return IdSExpression.GetHashCode() ^ Value.GetHashCode()
                 ^ (ScalingSExpression == null ? 0 : ScalingSExpression.GetHashCode());
        }
        #endregion

    }
}
