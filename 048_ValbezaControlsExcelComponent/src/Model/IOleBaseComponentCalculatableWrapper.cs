namespace Valbeza.Controls.ExcelComponent.Model
{
    using System;
    using System.ComponentModel;
    using Valbeza.Calculation.Core;
    using Valbeza.Calculation.Core.Support;

    /// <summary>
    /// Interface to be implomented by all ole wrappers (version components meant to be composed by OLE objects).
    /// Ole wrappers define a lhs and a rhs as ole controls, don't have a DisplayString (because they
    /// only satisfy the IEquation interface and not the ValueEquation one, and don't have
    /// that concept) and don't satisfy ICalculatableVariable either (even not being really a Variable).
    /// </summary>
    public interface IOleBaseComponentCalculatableWrapper : IOleBaseComponentCalculatableChild, ICalculatableWrapper,
        ICanContainSymbolicCalculation, IResultOwnerWithSerializableEngineResult, ICalculatableResultOwner,
        ICalculationErrorOwner, ICalculationHideableChild, INotifyPropertyChanged, IDisposable
    {
        #region Events

        /// <summary>
        /// Event raised when last error of a CalculatableWrapper has changed.
        /// Subscribing these events, errors of a COM control can be handled.
        /// </summary>
        event Action<IOleBaseComponentCalculatableWrapper, EngineError> ErrorChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Left and right sides of the wrapped equation as text; the wrapper has no single display
        /// string.
        /// </summary>
        string LhsExpression { get; }
        string RhsExpression { get; }

        /// <summary>
        /// Settter for a custom error.
        /// </summary>
        /// <param name="errorMessage"> The inserted error message. </param>
        /// <param name="originalError">An original calc error that triggered this OLE wrapper custom error (otherwise null)</param>
        void SetCustomError(string errorMessage, EngineError originalError = null);

        /// <summary>
        /// Flag indicating if this equation is an input variable or Number
        /// </summary>
        bool IsInputEquation { get; }

        /// <summary>
        /// Flag indicating if this is a valid output equation
        /// </summary>
        bool IsOutputEquation { get; }

        /// <summary>
        /// Flag stating that is a valid Equation
        /// </summary>
        bool IsValidEquation { get; }

        /// <summary>
        /// Flag that images an invalid equation
        /// </summary>
        bool IsInvalidEquation { get; }
        
        /// <summary>
        /// Flag that images an unknown equation
        /// </summary>
        bool IsUnknownEquation { get; }

        /// <summary>
        /// None when no custom error is set; otherwise says whether SetCustomError came from
        /// formatting, placement or calculation.
        /// </summary>
        OleWrapperCustomErrorType CustomErrorType { get; }
        #endregion
    }
}
