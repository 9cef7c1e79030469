/*
 * Exposes one calculatable object to automation callers: reading its sync and calculation status
 * and its region error details, switching whether it takes part in calculation, and triggering
 * evaluation. Every property reads the wrapped object at call time, so values are live rather than
 * snapshots.
 */
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls;


namespace Valbeza.SpiritAutomation
{
    public class CalculatableApi : ICalculatableApi
    {

        /// <summary>
        /// All members read or act on this object; IsEnabled and SetIsEnabled cast it to
        /// ICalculationHideableChild, so for them it must implement that interface or the cast
        /// throws InvalidCastException.
        /// </summary>
        private readonly ICalculatableInfo _calculatableInfo;

        public CalculatableApi(ICalculatableInfo calculatableinfo)
        {
            this._calculatableInfo = calculatableinfo;
        }

        public SynchronizationStatus SynchronizationStatus => _calculatableInfo.SynchronizationStatus;
        public CalculatingStatus CalculatingStatus => _calculatableInfo.CalculatingStatus;
        public string RegionErrorSExp => _calculatableInfo.ErrorSExpression;
        public int RegionErrorCount => _calculatableInfo.ErrorCount;
        public string RegionErrorCode => _calculatableInfo.ErrorCode;
        public string RegionErrorText => _calculatableInfo.ErrorText;
        public bool IsCommitted => _calculatableInfo.IsCommitted;

        /// <summary>
        /// Enabled is the inverse of being hidden from the calculation context; the setter below
        /// keeps the same inversion.
        /// </summary>
        public bool IsEnabled => !((ICalculationHideableChild)_calculatableInfo).HideFromCalculationContext;

        public void SetIsEnabled(bool enable)
        {
            ((ICalculationHideableChild)_calculatableInfo).HideFromCalculationContext = !enable;
        }

        /// <summary>
        /// Runs the Commit command with the wrapped object as its target, but only when that object
        /// is also an IInputElement; otherwise the call does nothing and reports nothing.
        /// </summary>
        public void EvaluateRegion()
        {
            if (_calculatableInfo is IInputElement icontrol)
                EquationCommands.Commit.Execute(null, icontrol);
        }
    }
}
