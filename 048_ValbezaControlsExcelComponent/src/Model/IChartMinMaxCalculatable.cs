namespace Valbeza.Controls.ExcelComponent.Model
{

    /// <summary>
    /// Provides functionality for a ChartMinMax calculatable
    /// </summary>
    internal interface IChartMinMaxCalculatable : IChartMinMaxCommon, IChartCalculatable
    {
        /// <summary>
        /// Type is expected to be one of the Min/Max members of ChartWrapperType.
        /// </summary>
        IChartComponentCalculatableWrapper GetLimit(ChartWrapperType type);

        /// <summary>
        /// Returns false when the limit was not set.
        /// </summary>
        bool SetLimit(ChartWrapperType type, IChartComponentCalculatableWrapper wrapper);
    }
}
