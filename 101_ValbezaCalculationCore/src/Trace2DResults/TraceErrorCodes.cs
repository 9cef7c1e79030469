/*
 * Gathers the error-code strings that the converter and its helper return when a trace cannot be
 * built.
 */
namespace Valbeza.Calculation.Core.Trace2DResults
{
    public static class TraceErrorCodes
    {
        public const string ResultShouldBeRealVector = "PlotControl.Error.ResultShouldBeRealVector";
        public const string QuickPlotElementsOutOfRange = "PlotControl.Error.QuickPlotElementsOutOfRange";
        public const string EffectsShouldHaveTwoColumnsOnTheYEquation = "PlotControl.Error.EffectsShouldHaveTwoColumnsOnTheYEquation";
        public const string BoxesResultsNotCorrect = "PlotControl.Error.BoxesResultsNotCorrect";
        public const string ErrorsResultShouldHaveTwoColumnsOnY = "PlotControl.Error.ErrorsResultShouldHaveTwoColumnsOnY";
        public const string NotValidTypeWhenYAxisHasLabels = "PlotControl.Error.NotValidTypeWhenYAxisHasLabels";
        public const string UnitsAreNotSupportedInRange = "PlotControl.Error.UnitsAreNotSupportedInRange";
        public const string ErrorTooManyPointsInResult = "PlotControl.Error.TooManyPoints";
        public const string UnsupportedType = "PlotControl.Error.UnsupportedType";

        /// <summary>
        /// Joins the too-many-points code and the count with three tabs. The count is formatted
        /// with the group separators of the current UI culture, so 1001 becomes 1,001 under an
        /// English culture.
        /// </summary>
        public static string CreateTooManyPointsInResultMessage(int maximalAllowedNumberOfPoints)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0}\t\t\t{1:N0}", ErrorTooManyPointsInResult, maximalAllowedNumberOfPoints);
        }
    }
}
