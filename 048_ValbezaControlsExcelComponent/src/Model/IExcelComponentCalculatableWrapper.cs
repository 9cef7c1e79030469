namespace Valbeza.Controls.ExcelComponent.Model
{
    using System;
    using Valbeza.Calculation.Core;

    /// <summary>
    /// Public interface for excel calculatable wrappers
    /// </summary>
    public interface IExcelComponentCalculatableWrapper : IOleBaseComponentCalculatableWrapper
    {
        #region Events

        /// <summary>
        /// Event raised when type of the excel component <c>this</c> changes.
        /// </summary>
        event Action<ICalculatable, ExcelComponentEquationType, ExcelComponentEquationType> ExcelComponentEquationTypeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Type of this equation into the excel component.
        /// </summary>
        ExcelComponentEquationType ExcelComponentEquationType { get; }

        #endregion
    }
}
