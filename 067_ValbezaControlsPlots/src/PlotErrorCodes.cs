using System;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// Class holding all string resources except those exposed
    /// in GenericString. Internal strings are keys or anchors, replaceable
    /// parts of strings or technical messages, which are unlikely be localised.
    /// </summary>
    public static class PlotErrorCodes
    {
		/// <summary>
		/// Occurs when for InRange range A is bigger than B. Need to be created in the ET with 9 ARG.
		/// </summary>
		public const string ErrorMinToBeSmallerThanMax = @"Valbeza.Plots.Axis.MIN_TO_BE_SMALLER_THAN_MAX";

		/// <summary>
		/// Occurs when for InRange range A is smaller than B. Need to be created in the ET with 9 ARG.
		/// </summary>
		public const string ErrorMaxToBeGreaterThanMin = @"Valbeza.Plots.Axis.MAX_TO_BE_GREATER_THAN_MIN";
        
        /// <summary>
        /// Occurs when for InRange with Major labels range A is bigger than second tick. Need to be created in the ET with 9 ARG.
        /// </summary>
        public const string ErrorSecondTickToBeGreaterThanMin = "Valbeza.Plots.Axis.SECOND_TICK_TO_BE_GREATER_THAN_MIN";
        
        /// <summary>
        /// Occurs when there are too many tickmarks on the axis. Need to be created in the ET with 9 ARG.
        /// </summary>
        public const string ErrorTooManyTickmarks = "Valbeza.Plots.Axis.TOO_MANY_TICKMARKS";
        
        /// <summary>
        /// Range Min (A) and Range Max (B) should be positive.
        /// </summary>
        public const string ErrorOneLimitMustBePositive = "Valbeza.Plots.Axis.ERROR_ONE_LIMIT_MUST_BE_POSITIVE";
        
        /// <summary>
        /// Range Max should be smaller than 355 with angular tickmark labels.
        /// </summary>
        public const string ErrorAngularMaxToBeSmallerThan355 = "Valbeza.Plots.Axis.ANGULAR_MAX_TO_BE_SMALLER_THAN_355";

		/// <summary>
		/// Result is not a real number - cannot create given axis.
		/// </summary>
        public const string ResultNotRealNumber = "RESULT_NOT_REAL_NUMBER";
        
        
		/// <summary>
		/// Plot markers out of range - marker set is too narrow to cover the range of the Axis (A).
		/// </summary>
		public const string MarkerOutOfRange = @"Valbeza.Plots.MARKER_OUT_OF_RANGE";

        /// <summary>
        /// Plot markers value has unit not compatible with axis.
        /// </summary>
        public const string MarkersHasUnits = "Valbeza.Plots.MARKERS_HAS_UNITS";

		/// <summary>
		/// Plot tickmarks value has unit not compatible with axis.
		/// </summary>
		public const string TickmarksHasUnits = "Valbeza.Plots.TICKMARKS_HAS_UNITS";


		/// <summary>
		/// Occurs when result vector is not a real vector, i.e. strings are returned.
		/// </summary>
		public const string ResultShouldBeRealVector = "PlotControl.Error.ResultShouldBeRealVector";

		/// <summary>
		/// The codes from here on use the PlotControl.Error prefix, unlike the axis and marker
		/// codes above.
		/// </summary>
		public const string QuickPlotElementsOutOfRange = "PlotControl.Error.QuickPlotElementsOutOfRange";

		public const string ShouldHaveOnlyOneLabelVector = "PlotControl.Error.ShouldHaveOnlyOneLabelVector";

		public const string EffectsShouldHaveTwoColumnsOnTheYEquation = "PlotControl.Error.EffectsShouldHaveTwoColumnsOnTheYEquation";

		public const string BoxesResultsNotCorrect = "PlotControl.Error.BoxesResultsNotCorrect";

		public const string ErrorsResultShouldHaveTwoColumnsOnY = "PlotControl.Error.ErrorsResultShouldHaveTwoColumnsOnY";

		public const string NotValidTypeWhenYAxisHasLabels = "PlotControl.Error.NotValidTypeWhenYAxisHasLabels";

        public const string NotValidParameterRangeForParametric = "PlotControl.Error.NotValidParameterRangeForParametric";

        public const string ErrorTooManyPoints = "PlotControl.Error.TooManyPoints";

        public const string TooManyPointsForPlotType = "PlotControl.Error.TooManyPointsForPlotType";

        /// <summary>
        /// Codes are matched by their string value, so renaming a value changes what gets looked up
        /// even where the constant name stays the same.
        /// </summary>
        public const string ResultIsNotAMatrix = "PlotControl.Error.ResultIsNotAMatrix";

        public const string OnlyNaNsAndComplex = "PlotControl.Error.OnlyNaNsAndComplex";

        public const string UnitsAreNotSupportedInRange = "PlotControl.Error.UnitsAreNotSupportedInRange";

        public const string UnsupportedType = "PlotControl.Error.UnsupportedType";
    }
}
