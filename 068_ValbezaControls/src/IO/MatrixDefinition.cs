using System;
using System.Globalization;
using System.Text;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;
using Debug = Valbeza.DebugTools;

namespace Valbeza.Controls.IO
{
    internal class MatrixDefinition : ShadowCalculatable, IShadowIdDefinition
    {
        #region Constants

        /// <summary>
        /// Defines an id's value and units in S-expression format.
        /// </summary>
        private const string MatrixSexpFormat = "(@MATRIX {0} {1} {2})";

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
        /// Initializes a new instance of the MatrixDefinition class.
        /// </summary>
        /// <param name="idSExpression">The s-expression of the id.</param>
        /// <param name="value">The matrix value of this id.</param>
        /// <param name="scalingSExpression">
        /// The s-expression of the units clause with which this id shoud be
        /// scaled.
        /// </param>
        internal MatrixDefinition(string idSExpression, double[,] value,
                                string scalingSExpression)
        {
            IdSExpression = idSExpression;
            Value = value;
            ScalingSExpression = scalingSExpression;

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
        public double[,] Value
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

        #endregion

        #region Private Funtions

        private string BuildListOfValues()
        {
            if (Value == null)
            {
                return string.Empty;
            }

            var valStr = new StringBuilder();
            var rows = Value.GetLength(0);
            var cols = Value.GetLength(1);

            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < cols; c++)
                {
                    var valueSExpression = IdDefinition.ConstructValueSExpression(Value[r, c]);
                    valStr.AppendFormat(CultureInfo.InvariantCulture, " {0}", valueSExpression);
                }
            }

            // Starting at index 1 drops the leading space added before the first element.
            return valStr.Length == 0 ? string.Empty : valStr.ToString(1, valStr.Length - 1);
        }

        /// <summary>
        /// Constructs the rl inplace.
        /// </summary>
        private string ConstructCurrentRl()
        {
            ValueSExpression = null; // Uncache it
            string currentRl;
            // Needs both a non-empty id and a matrix, otherwise the rl is "nil".
            if (IdSExpression.IsNotEmpty() && Value != null)
            {
                // Construct list of values
                var valList = BuildListOfValues();

                // Construct raw value sexpression
                ValueSExpression = string.Format(CultureInfo.InvariantCulture,
                    MatrixSexpFormat, Value.GetLength(0), Value.GetLength(1), valList);

                // For the 2x2 example above, ValueSExpression is "(@MATRIX 2 2 1 (@NEG 2) 3 4)":
                // the row and column counts come before the flat row-major list.
                var sexpToParse = string.IsNullOrEmpty(ScalingSExpression)
                    ? ValueSExpression
                    : string.Format(CultureInfo.InvariantCulture, MathNodeToSExpressionTransform.ScaleSexpFormat, 
                    ValueSExpression, ScalingSExpression);

                // Construct s-expression for definition and attempt to convert it to rl.
                var descriptorSexp = string.Format(CultureInfo.InvariantCulture,
                                                  IdDefinition.DefinitionSexpFormat,
                                                  IdSExpression, sexpToParse);

                // A conversion failure falls back to "nil" instead of throwing out of the
                // constructor.
                try
                {
                    currentRl = ConvertSExpressionToRl(descriptorSexp);
                }
                catch (InvalidSExpression ex)
                {
                    // This shouldn't happen since we validate further up.
                    Debug.FailAssertion(ex.Message);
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
            Debug.DevAssert(result is EmptySimpleResultNode, "Logic Error: Definitions should never have results");
        }

        public override bool IsErrorOnScalingUnits()
        {
            if (!string.IsNullOrEmpty(ScalingSExpression) && Error != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Dimensions must match first, then elements are compared with ==, so a NaN element never
        /// equals another NaN.
        /// </summary>
        private static bool IsMatrixEqual(double[,] first, double[,] second)
        {
            var firstRows = first.GetLength(0);
            var firstCols = first.GetLength(1);
            var secondRows = second.GetLength(0);
            var secondCols = second.GetLength(1);

            if (firstRows == secondRows && firstCols == secondCols)
            {
                for (int m = 0; m < firstRows; m++)
                {
                    for (int n = 0; n < firstCols; n++)
                    {
                        if (first[m,n] != second[m, n])
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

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

            var mDef = (MatrixDefinition)obj;

            // Id, matrix contents and scaling must all match.
            return mDef.IdSExpression.Equals(IdSExpression) && IsMatrixEqual(mDef.Value, Value) && string.Equals(mDef.ScalingSExpression, ScalingSExpression);
        }

        public override int GetHashCode()
        {
            // Uses only the element count of the matrix, not its contents, so matrices that
            // compare equal also hash alike.
            return IdSExpression.GetHashCode() ^ (Value == null ? 0 : Value.Length.GetHashCode())
                 ^ (ScalingSExpression == null ? 0 : ScalingSExpression.GetHashCode());
        }

        #endregion

    }

}
