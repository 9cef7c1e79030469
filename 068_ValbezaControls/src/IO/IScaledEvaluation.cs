/*
 * Calculatable that reports its computed value as a scalar with units, a jagged matrix with units,
 * or a string, each alongside a status result.
 */
#region using

using Valbeza.Calculation.Core.Support;

#endregion

namespace Valbeza.Controls.IO
{
    internal interface IScaledEvaluation : ISimpleCalculatable
    {
        ScaledEvaluation.ScaledEvaluationResult GetComputedValue(out double value, out string units);
        ScaledEvaluation.ScaledEvaluationResult GetComputedValue(out double[][] value, out string units);
        ScaledEvaluation.ScaledEvaluationResult GetComputedValue(out string value);
    }
}
