/*
 * Declares the contract for a chart wrapper that keeps a set of associated traces and can be asked
 * to refresh chosen data on them through a ChartTraceDataToUpdate flag set.
 */
namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Calculation.Core;

    internal interface IChartComponentCalculatableWrapper : IOleBaseComponentCalculatableWrapper
    {
        #region Events

        event System.Action<IChartComponentCalculatableWrapper> ChartTypeChanged;

        #endregion

        #region Properties
        ChartWrapperType ChartWrapperType { get; }

        ChartWrapperType PreviousChartType { get; }

        string RlIdWithLabel { get; }

        /// <summary>
        /// Nullable, unlike the uint TraceId on IChartTraceCalculatable.
        /// </summary>
        System.Nullable<uint> TraceId { get; }

        #endregion

        #region Methods

        void AddAssociatedTrace(IChartTraceCalculatable trace);

        bool HasAssociatedTraces();

        void RemoveAssociatedTrace(IChartTraceCalculatable trace);

        /// <summary>
        /// Flags combine, so passing All (0x07) requests synchronization status, calculating status
        /// and error together.
        /// </summary>
        void UpdateAssociatedTraceData(ChartTraceDataToUpdate dataToUpdate);

        ChartWrapperType ResetChartWrapperType();

        void UpdateIdentifierLabelsIfNeeded();

        void HandleRequestEvaluationAux();
        #endregion

        #region Actions

        event System.Action<IChartComponentCalculatableWrapper, System.Collections.Generic.List<uint>> UpdateTraceWithDeserializedError;

        #endregion
    }
}
