namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Calculation;
    using Valbeza.PersistentData;
    using System;
    using Valbeza.Calculation.Core;
    using Valbeza.Controls.Core.Ole;

    /// <summary>
    /// Delegate defining the callback which is configured in the excel container mode
    /// to know if there are any attached inputs or outputs of an input mapping which has to
    /// be re-run or not on the document closings.
    /// It is necessary to break the dependency between calcEngine model and excel component model.
    /// </summary>
    /// <param name="onlyOutput">Indicates if only inputs or outputs must be checked.</param>
    /// <returns>If there are any attached inputs or outputs from the input mapping or not.</returns>
    public delegate bool QueryAttachedInputsOrOutputsHandler(bool onlyOutput);

    /// <summary>
    /// Model of the container that hosts a spreadsheet component, exposing cell access and
    /// recalculation queries.
    /// </summary>
    public interface IPublicExcelContainerModel : IPublicOleDataExchangeContainerModel<excelContainerType>,
        ICalculationComponent, IDataExchangeIValueModel, IDataExchangeModel
    {
        /// <summary>
        /// Raised when the container asks to be evaluated again.
        /// </summary>
        event Action RequestEvaluation;

        /// <summary>
        /// Predicate that should be used in order to know if the container model is
        /// needed to be re-evaluated with the current input mapping / without it.
        /// </summary>
        bool NeedRecalculateOnClose { get; }

        #region Set / Get values
        /// <summary>
        /// Set a value into the excel worksheet on the given place.
        /// It supports setting a single value in a given cell or a bi-dimensional array of values using top-left
        /// cell reference for its target rectangular subrange.
        /// </summary>
        /// <param name="place">target to set</param>
        /// <param name="value">source of the value</param>
        /// <param name="forceRun">force to run with out running the Calc-Engine application</param>
        void SetValue(string place, object value, bool forceRun);

        /// <summary>
        /// Returns a excel range from the given address
        /// </summary>
        /// <param name="rangeAddress">Range address</param>
        /// <param name="forceRun">force to run with out running the Calc-Engine application</param>
        /// <returns>An excel range from the given address</returns>
        Microsoft.Office.Interop.Excel.Range GetRange(string rangeAddress, bool forceRun);

        /// <summary>
        /// Predicate defining if it is needed to recalculate the excel container or not.
        /// </summary>
        /// <param name="checkOutputOnly">Only output place or also input place.</param>
        /// <returns>If it exists attached inputs or outputs or not.</returns>
        bool HasAttachedInputsOrOutputs(bool checkOutputOnly);

        /// <summary>
        /// Queries the excel component model to know if it has attached inputs or outputs.
        /// It is passed by external code because it would break the dependency between the calc engine
        /// model into the excel component model.
        /// </summary>
        QueryAttachedInputsOrOutputsHandler QueryAttachedInputsOrOutputs { get; set; }
        #endregion

    }

    /// <summary>
    /// From a logical point of view, there is no data exchange between COM control and the parent container.
    /// So, atomic actions requiring a lock for data exchange
    /// do not have much sense but all public ole containers inherit from this interface.
    /// </summary>
    /// <typeparam name="TPersistentData">Type of the persistent data for the container.</typeparam>
    public interface IPublicOleDataExchangeContainerModel<TPersistentData> : IPublicOleContainerModel<TPersistentData>
    {
        /// <summary>
        /// Implements functionality to do atomic actions acquiring a workbook lock while action is doing.
        /// </summary>
        /// <param name="action">The action to do with the workbook lock acquired</param>
        /// <returns>Flag indicating if the action was completed or not.</returns>
        bool DoActionWithLock(Action action);
    }
}
