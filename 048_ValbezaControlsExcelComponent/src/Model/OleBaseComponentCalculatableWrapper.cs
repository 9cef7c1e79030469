/*
 * Wraps one ICalculatable so an OLE component can hold a single current EngineError that merges
 * engine errors with its own placement and formatting errors. It also passes results, status and
 * hide settings through to the wrapped object. Engine errors arrive through SetError or the
 * EngineResult setter, and custom ones through SetCustomError. Every write goes through the
 * private Error setter, which pushes the value down to the wrapped calculatable and raises
 * ErrorChanged. The constructor subscribes to the wrapped object's PropertyChanged and equation
 * Changed events and Dispose unsubscribes them. Equation changes run EquationChangedHandler, which
 * SetIdentifierLabels silences while relabeling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// Subclasses supply the equation classification and ClearEquationType, and this base keeps the
    /// error state and the event wiring.
    /// </summary>
    internal abstract class OleBaseComponentCalculatableWrapper :
        CalculatableWrapper,
        IOleBaseComponentCalculatableWrapper,
        IOleBaseComponentCalculatableChild,
        INotifyPropertyChanged,
        ICalculationHideableChild
    {
        private bool _isConnectedToTheEngine;

        /// <summary>
        /// Holds only the one current error, so ErrorCount is 0 or 1. Write it only through Error
        /// so the wrapped calculatable and ErrorChanged stay in step.
        /// </summary>
        private EngineError _error;
        /// <summary>
        /// Raised with the new value only when Error is assigned a different reference.
        /// </summary>
        public event Action<IOleBaseComponentCalculatableWrapper, EngineError> ErrorChanged;

        public abstract Pair<bool, bool> IsFragment { get; }

        public abstract bool IsOutputEquation { get; }
        public abstract bool IsInputEquation { get; }
        public abstract bool IsInvalidEquation { get; }
        public abstract bool IsUnknownEquation { get; }

        public OleWrapperCustomErrorType CustomErrorType
        {
            // Classifies the current Error by its code, and gives None when there is no error.
            get { return Error != null ? GetCustomErrorType(Error.ErrorCode) : OleWrapperCustomErrorType.None; }
        }

        /// <summary>
        /// Maps the two wrongly-formatted keys to Formatting and the two wrongly-placed keys to
        /// Placement, and any other code gives None. The base mapping never yields Calculation, so
        /// that value can only come from an override.
        /// </summary>
        protected virtual OleWrapperCustomErrorType GetCustomErrorType(string errorCode)
        {
            switch (errorCode)
            {
                case "WronglyFormattedInput.Error.Key":
                case "WronglyFormattedOutput.Error.Key":
                    return OleWrapperCustomErrorType.Formatting;

                case "WronglyPlacedInput.Error.Key":
                case "WronglyPlacedOutput.Error.Key":
                    return OleWrapperCustomErrorType.Placement;

                default:
                    return OleWrapperCustomErrorType.None;
            }
        }

        // Custom error handling specific to this Ole wrapper component.  This includes wrongly placed
        // and wrongly formatted input and output errors
        protected void SetCustomError(EngineError error)
        {
            // Only custom errors, or null to clear, belong here, and engine errors go through
            // SetError.
            DebugTools.DevAssert(error == null || GetCustomErrorType(error.ErrorCode) != OleWrapperCustomErrorType.None);

            // Clearing a custom error must not wipe an engine error: with a null argument and a
            // held error of type None, nothing changes.
            if (error == null && Error != null && CustomErrorType == OleWrapperCustomErrorType.None)
            {
                return;
            }

            // With the same code as the held error, the existing object is kept, so ErrorChanged
            // is not raised for an equal error.
            if (Error != null && error != null && Error.ErrorCode == error.ErrorCode)
            {
                return;
            }

            Error = error;
        }

        public void SetCustomError(string errorMessage, EngineError originalError = null)
        {
            // A null or empty message clears the custom error. The new error records this wrapper
            // as its source, which ContainsError relies on, and keeps the causing engine error in
            // OriginalError.
            var engineError = errorMessage.IsNullOrEmpty()
                ? null
                : new EngineError
                {
                    Message = errorMessage,
                    OriginalError = originalError,
                    ErrorSource = this
                };

            SetCustomError(engineError);
        }

        protected void ClearAllErrors()
        {
            // Drops any error, custom or engine, and still notifies the wrapped calculatable
            // through the Error setter.
            Error = null;
        }

        public bool IsValidEquation
        {
            get { return IsInputEquation || IsOutputEquation; }
        }

        public string LhsExpression { get; protected set; }
        public string RhsExpression { get; protected set; }

        protected abstract void ClearEquationType();

        public bool IsConnectedToTheEngine
        {
            get { return _isConnectedToTheEngine; }
            set
            {
                _isConnectedToTheEngine = value;

                // Connecting leaves Error untouched.
                if (_isConnectedToTheEngine)
                    return;

                // Disconnecting clears errors of type None or Calculation but keeps placement and
                // formatting errors.
                if (CustomErrorType == OleWrapperCustomErrorType.None ||
                    CustomErrorType == OleWrapperCustomErrorType.Calculation)
                    ClearAllErrors();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual EngineResult EngineResult
        {
            get
            {
                // Returns the default EngineResult when the wrapped object does not own results.
                var wrappedResultOwner = WrappedCalculatable as ICalculatableResultOwner;
                return wrappedResultOwner != null ? wrappedResultOwner.EngineResult : default(EngineResult);
            }

            set
            {
                var target = WrappedCalculatable as ICalculatableResultOwner;

                // This is an assert rather than an if since we cannot have an OleBaseComponentCalculatableWrapper unless
                // the wrapped calculatable is an IResultOwner.
                if (!DebugTools.AssertNotNull(target).Passed)
                {
                    return;
                }

                // The result is stored on the wrapped owner before Error changes, so ErrorChanged
                // listeners already read the new result through EngineResult.
                target.EngineResult = value;

                // Captured before Error is reassigned, because the final assignment depends on the
                // old type. For example, a held Placement error with a result that has no errors
                // keeps the placement error, while a result whose first error is E replaces any
                // held error with E.
                var currentCustomErrorType = CustomErrorType;
                // Only the first error in the result is considered.
                var customErrorType = value.Errors.IsNullOrEmpty()
                    ? OleWrapperCustomErrorType.None
                    : GetCustomErrorType(value.Errors[0].ErrorCode);

                // An incoming result may not carry a custom type other than the one already held.
                // With no custom error held, a custom one may only arrive when no error is set.
                if (currentCustomErrorType != OleWrapperCustomErrorType.None)
                {
                    // This is the case where we receive an EngineResult that is empty and there are no errors
                    DebugTools.DevAssert(customErrorType == OleWrapperCustomErrorType.None ||
                                         customErrorType == currentCustomErrorType);
                }
                else
                {
                    if (customErrorType != OleWrapperCustomErrorType.None)
                        DebugTools.DevAssert(Error == null);
                }

                // An empty error list clears Error, except a placement or formatting error.
                Error = value.Errors.IsNullOrEmpty()
                    ? (currentCustomErrorType == OleWrapperCustomErrorType.Placement ||
                       currentCustomErrorType == OleWrapperCustomErrorType.Formatting ? Error : null)
                    : value.Errors[0];
            }
        }

        public virtual EngineResult EngineResultForSerialization
        {
            get
            {
                var wrappedResultOwner = WrappedCalculatable as IResultOwnerWithSerializableEngineResult;
                // Falls back to the live EngineResult when the wrapped object keeps no separate
                // serialization result.
                return wrappedResultOwner != null ? wrappedResultOwner.EngineResultForSerialization : EngineResult;
            }
        }

        public EngineError Error
        {
            get { return _error; }
            private set
            {
                // The wrapped calculatable is told on every assignment, even of the current value,
                // and only the event below is skipped for an unchanged reference.
                WrappedCalculatable.SetError(value);
                if (_error == value)
                    return;

                _error = value;

                if (ErrorChanged != null)
                    ErrorChanged(this, value);
            }
        }

        public bool IsCommitted
        {
            // This and the other ICalculatableInfo members cast directly, so the wrapped object
            // must implement that interface or the cast throws.
            get { return ((ICalculatableInfo)WrappedCalculatable).IsCommitted; }
        }

        public bool InterceptAndUpdateResult
        {
            get
            {
                var wrappedResultOwner = WrappedCalculatable as ICalculatableResultOwner;
                return wrappedResultOwner != null && wrappedResultOwner.InterceptAndUpdateResult;
            }
        }

        public bool UseICalculatableToRestoreResult
        {
            get
            {
                var wrappedResultOwner = WrappedCalculatable as ICalculatableResultOwner;
                return wrappedResultOwner != null && wrappedResultOwner.UseICalculatableToRestoreResult;
            }
        }

        /// <summary>
        /// Does nothing when the wrapped object is not a result owner.
        /// </summary>
        public void RestoreResult()
        {
            var wrappedResultOwner = WrappedCalculatable as ICalculatableResultOwner;
            if (wrappedResultOwner != null)
            {
                wrappedResultOwner.RestoreResult();
            }
        }

        public string ErrorSExpression
        {
            get { return ((ICalculatableInfo)WrappedCalculatable).ErrorSExpression; }
        }

        public string ErrorCode
        {
            // Gives an empty string, not null, when there is no error.
            get { return (Error != null) ? Error.ErrorCode : string.Empty; }
        }

        public string ErrorText
        {
            get { return (Error != null) ? Error.ResourceString : string.Empty; }
        }

        public SynchronizationStatus SynchronizationStatus { get { return ((ICalculatableInfo)WrappedCalculatable).SynchronizationStatus; } }
        public CalculatingStatus CalculatingStatus { get { return ((ICalculatableInfo)WrappedCalculatable).CalculatingStatus; } }
        public int ErrorCount
        {
            get { return Error != null ? 1 : 0; }
        }

        public bool ContainsError(EngineError error)
        {
            // Compares ErrorSource by reference, so it matches errors built by
            // SetCustomError(string) on this instance or any other error whose source is set to
            // it. The error argument must not be null.
            return error.ErrorSource == this;
        }

        public void ShowError(EngineError error)
        {
            var wrappedCalculatableResultOwner = WrappedCalculatable as ICalculationErrorOwner;
            if (wrappedCalculatableResultOwner != null)
            {
                wrappedCalculatableResultOwner.ShowError(error);
            }
        }

        public EngineError CurrentError
        {
            get
            {
                var wrappedCalculatableResultOwner = WrappedCalculatable as ICalculationErrorOwner;
                // Null when the wrapped object does not own errors.
                return wrappedCalculatableResultOwner?.CurrentError;
            }
        }

        public bool CanHideFromCalculationContext
        {
            get
            {
                var wrappedCalculableChild = WrappedCalculatable as ICalculationHideableChild;
                // Reports false, after a debug assertion, when the wrapped object cannot be
                // hidden.
                return DebugTools.AssertNotNull(wrappedCalculableChild).Passed &&
                       wrappedCalculableChild.CanHideFromCalculationContext;
            }
        }

        public bool HideFromCalculationContext
        {
            get
            {
                var wrappedCalculableChild = WrappedCalculatable as ICalculationHideableChild;
                return DebugTools.AssertNotNull(wrappedCalculableChild).Passed &&
                       wrappedCalculableChild.HideFromCalculationContext;
            }

            set
            {
                var wrappedCalculableChild = WrappedCalculatable as ICalculationHideableChild;
                // The setter is ignored when the wrapped object does not support hiding.
                if (DebugTools.AssertNotNull(wrappedCalculableChild).Passed)
                {
                    wrappedCalculableChild.HideFromCalculationContext = value;
                }
            }
        }

        /// <summary>
        /// Run on each equation Changed event from the wrapped control, and a null value turns the
        /// reaction off.
        /// </summary>
        protected Action EquationChangedHandler { get; set; }

        protected OleBaseComponentCalculatableWrapper(ICalculatable wrappedCalculatable)
            : base(wrappedCalculatable)
        {
            // By default an equation edit resets the equation type that the subclass holds.
            EquationChangedHandler = ClearEquationType;
            // Relies on the base constructor having already stored the wrapped calculatable.
            HookupCalculatableEvents();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
        {
            // Relabeling can raise equation Changed events, so the handler is detached for the
            // base call and restored in finally, even if that call throws.
            var save = EquationChangedHandler;
            try
            {
                EquationChangedHandler = null;
                base.SetIdentifierLabels(idLabelMap);
            }
            finally
            {
                EquationChangedHandler = save;
            }
        }

        public override ICalculatable WrappedCalculatable
        {
            get { return base.WrappedCalculatable; }
            protected set
            {
                base.WrappedCalculatable = value;
                // The wrapped object is fixed at construction, where its events are hooked, and
                // the assertion flags any later replacement.
                DebugTools.DevAssert(false, "This should never be called");
            }
        }

        protected bool IsSupportedWrappedCalculatable
        {
            get
            {
                // A plain calculatable or an aggregate with an empty CalculatableChildren passes,
                // while null or an aggregate with one or more children fails.
                return WrappedCalculatable != null &&
                       (!(WrappedCalculatable is ICalculatableAggregate) ||
                        (WrappedCalculatable as ICalculatableAggregate).CalculatableChildren.Count() == 0);
            }
        }

        public override void SetError(EngineError error)
        {
            // This value doesn't follow the current results but we do not need
            // to address this since formula results are no longer used.
            if (error == null && CustomErrorType == OleWrapperCustomErrorType.Calculation)
            {
                return;
            }

            var currentCustomErrorType = CustomErrorType;
            // Errors passed here must not be custom types, and must not overwrite a held placement
            // or formatting error.
            DebugTools.DevAssert((error == null ? OleWrapperCustomErrorType.None : GetCustomErrorType(error.ErrorCode)) ==
                                 OleWrapperCustomErrorType.None &&
                                 (currentCustomErrorType == OleWrapperCustomErrorType.None ||
                                     currentCustomErrorType == OleWrapperCustomErrorType.Calculation));

            Error = error;
        }

        public override void Dispose()
        {
            // Uses the same type checks as HookupCalculatableEvents, so each subscription made
            // there is removed.
            UnhookCalculatableEvents();
            base.Dispose();
        }

        private void FirePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }

        private void HookupCalculatableEvents()
        {
            var calcNotifyPropertyChange = WrappedCalculatable as INotifyPropertyChanged;
            if (calcNotifyPropertyChange != null)
                calcNotifyPropertyChange.PropertyChanged += WrappedCalculatablePropertyChanged;

            var equationControl = WrappedCalculatable as IEquationControl;
            if (equationControl != null)
                equationControl.Changed += OnEquationChanged;
        }

        private void UnhookCalculatableEvents()
        {
            var calcNotifyPropertyChange = WrappedCalculatable as INotifyPropertyChanged;
            if (calcNotifyPropertyChange != null)
                calcNotifyPropertyChange.PropertyChanged -= WrappedCalculatablePropertyChanged;

            var equationControl = WrappedCalculatable as IEquationControl;
            if (equationControl != null)
                equationControl.Changed -= OnEquationChanged;
        }

        private void OnEquationChanged(object sender, System.Windows.RoutedEventArgs args)
        {
            if (EquationChangedHandler != null) EquationChangedHandler();
        }

        private void WrappedCalculatablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relays the wrapped object's event args unchanged, with this wrapper as sender.
            FirePropertyChanged(e);
        }
    }
}
