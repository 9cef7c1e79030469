using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// Evaluates a base expression, optionally scaled by a units clause
    /// defined by ScalingSExpression.
    /// </summary>
    internal class ScaledEvaluation : ShadowCalculatable, IScaledEvaluation
    {

        #region Data Members

        private readonly UnitMonomialBuilder _builder;

        private string _rl;
        
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ScaledEvaluation class.
        /// </summary>
        private ScaledEvaluation(string baseSExpression, string scalingSExpression)
        {
            _builder = UnitMonomialBuilder.Instance;

            ScalingSExpression = scalingSExpression;
            BaseSExpression = baseSExpression;
            // Built after both expressions are set, because ConstructCurrentRl reads them.
            _rl = ConstructCurrentRl();
        }
        #endregion

        #region Public Interface
        /// <summary>
        /// Creates an instance of the <c>ScaledEvaluation</c> class.
        /// </summary>
        /// <param name="baseSExpression">The base expression represented as s-expression.</param>
        /// <param name="scalingSExpression">The scaling expression represented as s-expression.</param>
        /// <returns>A new <c>ScaledEvaluation</c> instance if the arguments are valid, otherwise a null.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Checked.")]
        internal static ScaledEvaluation Create(string baseSExpression, string scalingSExpression)
        {
            // Callers get either an instance whose rl passes IsValidRl or null, never an instance
            // with an invalid rl.
            if (baseSExpression == null)
            {
                return null;
            }

            var scaledEvaluation = new ScaledEvaluation(baseSExpression, scalingSExpression);

            if (!MathNodeToRlTransformer.IsValidRl(scaledEvaluation.Rl))
            {
                return null;
            }

            return scaledEvaluation;
        }

        /// <summary>
        /// Gets the S-expression for the scaling of the value.
        /// </summary>
        public string ScalingSExpression
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the S-expression that uniquely defines the value.
        /// </summary>
        public string BaseSExpression
        {
            get; 
            private set;
        }

        /// <summary>
        /// Gets the rl representation.
        /// </summary>
        public override string Rl
        {
            get
            { return _rl; }

            set
            { _rl = value; }
        }

        /// <summary>
        /// Provides direct access to the (potentially) unit values.
        /// </summary>
        /// <param name="value">A real value.</param>
        /// <param name="units">A string composed of units.</param>
        /// <returns>The result type corretness.</returns>
        public ScaledEvaluationResult GetComputedValue(out double value, out string units)
        {
            IList<Unit> localUnits;
            // Units are removed first, so a real value carrying units is still accepted. Any other
            // result type gives NaN, empty units and ResultTypeIncompatible.
            var result = ExtractUnits(out localUnits);
            var realResult = result as RealSimpleResultNode;
            var retValue = ScaledEvaluationResult.NoError;

            if (realResult == null)
            {
                value = double.NaN;
                units = string.Empty;
                retValue = ScaledEvaluationResult.ResultTypeIncompatible;
            }
            else
            {
                value = realResult.Value;
                // If the result has no units, localUnits is null and the units string is empty.
                units = _builder.ConstructUnitMonomial(localUnits);
            }

            return retValue;
        }

        /// <summary>
        /// Provides direct access to the (potentially) unit values.
        /// </summary>
        /// <param name="value">A matrix of real values.</param>
        /// <param name="units">A string composed of units.</param>
        /// <returns>The result type correctness.</returns>
        public ScaledEvaluationResult GetComputedValue(out double[][] value, out string units)
        {
            IList<Unit> localUnits;
            var result = ExtractUnits(out localUnits);
            var matrixResult = result as LazyMatrixSimpleResultNode;
            var retValue = ScaledEvaluationResult.NoError;

            if (matrixResult == null)
            {
                value = null;
                units = string.Empty;
                retValue = ScaledEvaluationResult.ResultTypeIncompatible;
            }
            else
            {
                // Create a jagged array from the matrix result
                var matrix = new double [matrixResult.Rows][];
                // The matrix is copied row by row. Any element that is not real abandons the copy
                // and returns a null value with MatrixResultInvalid.
                for (int r = 0; r < matrixResult.Rows; r++)
                {
                    matrix[r] = new double[matrixResult.Columns];
                    for (int c = 0; c < matrixResult.Columns; c++)
                    {
                        var realNode = matrixResult[r, c] as RealSimpleResultNode;
                        if (realNode != null)
                        {
                            matrix[r][c] = realNode.Value;
                        }
                        else
                        {
                            value = null;
                            units = string.Empty;
                            return ScaledEvaluationResult.MatrixResultInvalid;
                        }     
                    }
                }

                value = matrix;
                units = _builder.ConstructUnitMonomial(localUnits);
            }

            return retValue;
        }

        /// <summary>
        /// Provides direct access to the string value.
        /// </summary>
        /// <param name="value">A string value.</param>
        /// <returns>The result type corretness.</returns>
        public ScaledEvaluationResult GetComputedValue(out string value)
        {
            IList<Unit> localUnits;
            // Units are removed first and then discarded, since a text result has no units output.
            var result = ExtractUnits(out localUnits);
            var stringResult = result as StringSimpleResultNode;
            var retValue = ScaledEvaluationResult.NoError;

            if (stringResult != null)
            {
                value = stringResult.Value;
            }
            else
            {
                value = null;
                retValue = ScaledEvaluationResult.ResultTypeIncompatible;
            }
            
            return retValue;
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Attempts to extract units from a result.
        /// </summary>
        /// <param name="units">The units of the result, or null if it has none.</param>
        /// <returns>The result without its units.</returns>
        private SimpleResultNode ExtractUnits(out IList<Unit> units)
        {
            SimpleResultNode result;
            // A result without units is cast directly; a result that is not a SimpleResultNode
            // makes the cast throw InvalidCastException.
            var unitResult = Result as UnitedValueSimpleResultNode;

            if (unitResult == null)
            {
                result = (SimpleResultNode)Result;
                units = null;
            }
            else
            {
                result = unitResult.Value;
                units = unitResult.Units;
            }

            return result;
        }

        #region Construction

        /// <summary>
        /// The unscaled format puts the base rl inside an extra pair of parentheses, while the
        /// scaled format passes it bare next to the scaling rl. For example a base rl x gives
        /// "(eval (numeric (x)))", or "(eval (numeric (op_scale_inverse x u)))" with scaling u.
        /// </summary>
        internal const string EvalExpressionRlFormat = "(eval (numeric ({0})))";
        private const string EvalScaledExpressionRlFormat = "(eval (numeric (op_scale_inverse {0} {1})))";

        /// <summary>
        /// Constructs the rl inplace.
        /// </summary>
        private string ConstructCurrentRl()
        {
            var currentRl = ConvertSExpressionToRl(BaseSExpression);

            // An invalid base rl returns "nil" before the scaling expression is converted at all.
            if (!MathNodeToRlTransformer.IsValidRl(currentRl))
            {
                return "nil";
            }

            string resultRl;
            if (!string.IsNullOrEmpty(ScalingSExpression))
            {
                var scalingRl = ConvertSExpressionToRl(ScalingSExpression);

                // Replace mult symbol with special unit mult.  The unit evaluator can't handle "op_mult.
                var processedScalingRl = scalingRl;
                // The replacement only runs when the assertion fails, that is only when the
                // scaling rl contains "*".
                if (DebugTools.DevAssert(!scalingRl.Contains("*")).Failed)
                {
                    processedScalingRl = scalingRl.Replace("*", "UNIT");
                }

                resultRl = string.Format(CultureInfo.InvariantCulture, EvalScaledExpressionRlFormat, currentRl, processedScalingRl);
            }
            else
            {
                resultRl = string.Format(CultureInfo.InvariantCulture, EvalExpressionRlFormat, currentRl);
            }

            return resultRl;
        }
        #endregion

        #region overrides

        /// <summary>
        /// A scaled evaluation never reports a scaling-units error through this check.
        /// </summary>
        public override bool IsErrorOnScalingUnits()
        {
            return false;
        }

        #endregion
            #region Nested Types
        /// <summary>
        /// NoError: value read. ResultTypeIncompatible: the result is not the requested kind.
        /// MatrixResultInvalid: a matrix held a non-real element.
        /// </summary>
        public enum ScaledEvaluationResult
            {
                NoError,
                ResultTypeIncompatible,
                MatrixResultInvalid,
            }
        #endregion
        #endregion

    }


}
