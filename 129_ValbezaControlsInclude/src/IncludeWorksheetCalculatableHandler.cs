/*
 * Keeps the calculatables found in a set of UI regions, plus four system-variable handlers, and
 * adds or removes them from an outer calculation context by raising CalculatableAdded and
 * CalculatableRemoved. Found calculatables are wrapped and kept in a list. On registration, the
 * wrappers' status and error events are hooked, so this handler can merge their calculating state,
 * synchronization state and errors into its own. The hidden flag and the freemium flag guard every
 * add, remove and commit, so the lists persist while their registration is switched on and off.
 * Error changes are reported to the owner as a string key through the errorOnChild callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Include
{
    internal class IncludeWorksheetCalculatableHandler
    {
        #region Fields (8) 

            /// <summary>
            /// Backing value of HideFromCalculationContext; while true, the bulk add/remove methods
            /// do nothing and CalculatableChildren is empty.
            /// </summary>
            private bool _hideFromCalculationContext;
            /// <summary>
            /// Every wrapper built by CreateAndAddIncludedCalculatableWrappers; it is emptied only
            /// by CleanIncludedCalculatableWrappers.
            /// </summary>
            private readonly List<IncludedCalculatableWrapper> _allCalculatablesIncludedWrapped;
            /// <summary>
            /// Starts as Failed, so it only becomes Succeeded once some wrapped child reports
            /// success.
            /// </summary>
            private SynchronizationStatus _synchronizationStatus = SynchronizationStatus.Failed;
            private CalculatingStatus _calculatingStatus = CalculatingStatus.NotCalculating;
            private ICalculatableInfo _currentErrorInfo;
            /// <summary>
            /// Replaced by HookupSystemVariables and emptied by UnHookSystemVariables; an empty
            /// list until the hookup runs.
            /// </summary>
            private IList<SystemVariableValuesHandler> _systemVariableValuesHandlers;
            /// <summary>
            /// Receives the status key that UpdateCurrentErrorInfo returns whenever a non-internal
            /// wrapper changes its error.
            /// </summary>
            private readonly Action<string> _errorOnChild;
            /// <summary>
            /// Subscribed to each registered handler's SystemVariableValueChanged and unsubscribed
            /// when that handler is removed.
            /// </summary>
            private readonly Action<string, object> _systemVariableValueChangeHandler;
        #endregion Fields 

        #region Events (4) 

            /// <summary>
            /// Plain delegate fields rather than events, so they are null-checked before each call
            /// in the Fire methods.
            /// </summary>
            public Action<ICalculatable> CalculatableAdded;
            public Action<ICalculatable> CalculatableRemoved;
            public Action CalculatingStatusChanged;
            public Action SynchronizationStatusChanged;
        #endregion Events 

        #region Constructors (1) 

            public IncludeWorksheetCalculatableHandler(Action<string> errorOnChild, Action<string, object> systemVariableValueChangeHandler)
            {
                _allCalculatablesIncludedWrapped = new List<IncludedCalculatableWrapper>();
                _currentErrorInfo = null;
                _systemVariableValuesHandlers = new List<SystemVariableValuesHandler>();
                _errorOnChild = errorOnChild;
                _systemVariableValueChangeHandler = systemVariableValueChangeHandler;
            }
        #endregion Constructors 

        #region Properties (9) 

            /// <summary>
            /// When true, CanManipulateCalculatable becomes false, which turns every add, remove,
            /// commit and the CalculatableChildren enumeration into no-ops.
            /// </summary>
            internal bool ReloadedInFreemium { private get; set; }

            internal bool CanManipulateCalculatable
            {
            get { return !ReloadedInFreemium; }
            }


            /// <summary>
            /// Switching the flag removes each handler and wrapper from the outer context, or adds
            /// it back, and passes the flag down to each hideable child; the lists themselves are
            /// kept.
            /// </summary>
            internal bool HideFromCalculationContext
            {
                set
                {
                    // The early return stops a repeated value from registering or unregistering
                    // the same children twice.
                    if (_hideFromCalculationContext == value)
                    {
                        return;
                    }
                    _hideFromCalculationContext = value;
                    foreach (SystemVariableValuesHandler calc in _systemVariableValuesHandlers)
                    {
                        ToggleHiddenState(calc, _hideFromCalculationContext);
                    }

                    foreach (IncludedCalculatableWrapper calc in _allCalculatablesIncludedWrapped)
                    {
                        ToggleHiddenState(calc, _hideFromCalculationContext);
                    }
                }
                get { return _hideFromCalculationContext; }
            }

            /// <summary>
            /// Compiles as a plain assignment, so a handler always converts to the hideable
            /// interface. The null check only skips a null entry.
            /// </summary>
            private void ToggleHiddenState(SystemVariableValuesHandler calc, bool hideFromCalculationContext)
            {
                ICalculationHideableChild hideable = calc;
                if (hideable != null)
                {
                    hideable.HideFromCalculationContext = hideFromCalculationContext;
                    if (hideFromCalculationContext)
                    {
                        RemoveSystemVariableValuesHandler(calc);
                    }
                    else
                    {
                        AddSystemVariableValuesHandler(calc);
                    }
                }
            }
            
            /// <summary>
            /// The flag reaches the wrapped calculatable only if that object is hideable. The
            /// wrapper itself is removed or added either way.
            /// </summary>
            private void ToggleHiddenState(IncludedCalculatableWrapper calc, bool hideFromCalculationContext)
            {
                ICalculationHideableChild hideable = calc.WrappedCalculatable as ICalculationHideableChild;
                if (hideable != null)
                {
                    hideable.HideFromCalculationContext = hideFromCalculationContext;
                }
                if (hideFromCalculationContext)
                {
                    RemoveIncludedCalculatableWrapper(calc);
                }
                else
                {
                    AddIncludedCalculatableWrapper(calc);
                }
            }

            /// <summary>
            /// Raises SynchronizationStatusChanged only when the value actually differs, so
            /// recomputing the same status from the children stays silent.
            /// </summary>
            internal SynchronizationStatus SynchronizationStatus
            {
                set
                {
                    if (_synchronizationStatus != value)
                    {
                        _synchronizationStatus = value;

                        if (SynchronizationStatusChanged != null)
                        {
                            SynchronizationStatusChanged();
                        }
                    }
                }
                get { return _synchronizationStatus; }
            }

            /// <summary>
            /// Same change-only rule as SynchronizationStatus: CalculatingStatusChanged fires only
            /// on a real transition.
            /// </summary>
            internal CalculatingStatus CalculatingStatus
            {
                set
                {
                    if (_calculatingStatus != value)
                    {
                        _calculatingStatus = value;

                        if (CalculatingStatusChanged != null)
                        {
                            CalculatingStatusChanged();
                        }
                    }
                }
                get { return _calculatingStatus; }
            }


            /// <summary>
            /// Unregisters the wrappers but keeps them in the list, so
            /// AddIncludedCalculatableWrappers can register them again later. It does nothing while
            /// hidden, because hiding already removed them.
            /// </summary>
            internal void RemoveIncludedCalculatableWrappers()
            {
                if (!HideFromCalculationContext)
                {
                    foreach (IncludedCalculatableWrapper calc in _allCalculatablesIncludedWrapped)
                    {
                        RemoveIncludedCalculatableWrapper(calc);
                    }
                }
            }

            /// <summary>
            /// Unregisters the system-variable handlers first, then the wrappers; both lists stay
            /// filled.
            /// </summary>
            internal void RemoveAllCalculatables()
            {
                if (!HideFromCalculationContext)
                {
                    foreach (SystemVariableValuesHandler calc in _systemVariableValuesHandlers)
                    {
                        RemoveSystemVariableValuesHandler(calc);
                    }
                }
                
                RemoveIncludedCalculatableWrappers();
            }

            /// <summary>
            /// With shouldRemove false, the wrappers are dropped without raising
            /// CalculatableRemoved or unhooking their events.
            /// </summary>
            internal void CleanIncludedCalculatableWrappers(bool shouldRemove)
            {
                if (shouldRemove)
                {
                    RemoveIncludedCalculatableWrappers();
                }
                // The clear runs even while hidden, when the removal above was skipped.
                _allCalculatablesIncludedWrapped.Clear();
            }

            /// <summary>
            /// Registers every wrapper currently in the list, so a wrapper that is already
            /// registered would be added and hooked again.
            /// </summary>
            internal void AddIncludedCalculatableWrappers()
            {
                if (!HideFromCalculationContext)
                {
                foreach (IncludedCalculatableWrapper calc in _allCalculatablesIncludedWrapped)
                {
                    AddIncludedCalculatableWrapper(calc);
                }
            }
            }

            internal void AddSystemVariableValuesHandlers()
            {
                if (!HideFromCalculationContext)
                {
                foreach (SystemVariableValuesHandler calc in _systemVariableValuesHandlers)
                {
                    AddSystemVariableValuesHandler(calc);
                }
            }
            }

            /// <summary>
            /// Wraps each calculatable that ExtractCalculatablesIncluded finds and appends it to
            /// the list, then registers the whole list. A region item that already is a wrapper of
            /// the matching kind is reused and marked internal, so its error changes are not
            /// hooked.
            /// </summary>
            internal void CreateAndAddIncludedCalculatableWrappers(IEnumerable<UIElement> regions)
            {
                foreach (ICalculatable item in ExtractCalculatablesIncluded(regions))
                {
                    // The with-component case is tested before the plain aggregate case, so an
                    // item matching both interfaces is wrapped as aggregate-with-component.
                    if (item is ICalculatableAggregateWithComponent)
                    {
                        IncludedCalculatableAggregateWithComponentWrapper temp = item as IncludedCalculatableAggregateWithComponentWrapper;
                        if (temp == null)
                        {
                            temp = new IncludedCalculatableAggregateWithComponentWrapper(item as ICalculatableAggregateWithComponent);
                        }
                        else
                        {
                            // IsInternalCalc makes AddIncludedCalculatableWrapper and
                            // RemoveIncludedCalculatableWrapper skip the SetErrorChanged
                            // subscription for this wrapper.
                            temp.IsInternalCalc = true;
                        }
                        _allCalculatablesIncludedWrapped.Add(temp);
                    }
                    else if (item is ICalculatableAggregate)
                    {
                        IncludedCalculatableAggregateWrapper aggregateCalc = item as IncludedCalculatableAggregateWrapper;
                        if (aggregateCalc == null)
                        {
                            aggregateCalc = new IncludedCalculatableAggregateWrapper(item as ICalculatableAggregate);
                        }
                        else
                        {
                            aggregateCalc.IsInternalCalc = true;
                        }
                        _allCalculatablesIncludedWrapped.Add(aggregateCalc);
                    }
                    else
                    {
                        IncludedCalculatableWrapper calc = item as IncludedCalculatableWrapper;
                        if (calc == null)
                        {
                            calc = new IncludedCalculatableWrapper(item);
                        }
                        else
                        {
                            calc.IsInternalCalc = true;
                        }
                        _allCalculatablesIncludedWrapped.Add(calc);
                    }
                }
                AddIncludedCalculatableWrappers();
            }


            /// <summary>
            /// Yields the system-variable handlers first, then the wrappers, lazily on each
            /// enumeration; nothing is yielded while hidden or reloaded in freemium.
            /// </summary>
            internal IEnumerable<ICalculatable> CalculatableChildren
            {
            get
            {
                if (!HideFromCalculationContext && CanManipulateCalculatable)
                {
                    foreach (SystemVariableValuesHandler systemVariableHandler in _systemVariableValuesHandlers)
                    {
                        yield return systemVariableHandler;
                    }

                    foreach (IncludedCalculatableWrapper wrapper in _allCalculatablesIncludedWrapped)
                    {
                        yield return wrapper;
                    }
                }
            }
            }

            internal ICalculatableInfo CurrentErrorInfo { get; set; }
        #endregion Properties 

        #region Methods (21) 

            /// <summary>
            /// Sets CurrentErrorInfo to the first wrapper that holds the error and stops; if none
            /// matches, it returns false and leaves CurrentErrorInfo as it was.
            /// </summary>
            internal bool ContainsError(EngineError error)
            {
                foreach (IncludedCalculatableWrapper calc in _allCalculatablesIncludedWrapped)
                {
                    if (calc != null && calc.ContainsError(error))
                    {
                        CurrentErrorInfo = calc.CalculatableInfo;
                        return true;
                    }
                }
                return false;
            }


            /// <summary>
            /// Builds a fresh list of four handlers without unregistering the old ones, so any
            /// earlier handlers should be unhooked first with UnHookSystemVariables.
            /// </summary>
            internal void HookupSystemVariables()
            {
                _systemVariableValuesHandlers = new List<SystemVariableValuesHandler> { new SystemVariableValuesHandler("mc_TOL"),
                                                                                        new SystemVariableValuesHandler("mc_CTOL"),
                                                                                        new SystemVariableValuesHandler("mc_ORIGIN"),
                                                                                        new SystemVariableValuesHandler("mc_CWD")};
                if (!HideFromCalculationContext)
                {
                    foreach (SystemVariableValuesHandler calc in _systemVariableValuesHandlers)
                    {
                        AddSystemVariableValuesHandler(calc);
                    }
                }
            }

            /// <summary>
            /// Unregisters only when not hidden, but always clears, so hidden handlers are dropped
            /// without a CalculatableRemoved call.
            /// </summary>
            internal void UnHookSystemVariables()
            {
                if (!HideFromCalculationContext)
                {
                    foreach (SystemVariableValuesHandler calc in _systemVariableValuesHandlers)
                {
                    RemoveSystemVariableValuesHandler(calc);
                    }
                }
                _systemVariableValuesHandlers.Clear();
            }


            /// <summary>
            /// Commits handlers, then wrappers, in the order that CalculatableChildren yields them.
            /// </summary>
            internal void Commit()
            {
                if (!HideFromCalculationContext && CanManipulateCalculatable)
                {
                    foreach (ICalculatable calc in CalculatableChildren)
                    {
                        calc.Commit();
                    }
                }
            }

            /// <summary>
            /// Fires CalculatableAdded and commits before hooking the status events. A status
            /// change raised during that Commit therefore does not reach the merge handlers.
            /// </summary>
            private void AddIncludedCalculatableWrapper(IncludedCalculatableWrapper calc)
            {
                if (CanManipulateCalculatable)
                {
                    FireCalculatableAdded(calc);
                    calc.Commit();
                    calc.SynchronizationStatusChangedEvent += HandleSynchronizationStatusChanged;
                    calc.CalculatingStatusChangedEvent += HandleCalculatingStatusChanged;
                    if (!calc.IsInternalCalc)
                    {
                        calc.SetErrorChanged += HandleSetErrorChanged;
                    }
                }
            }


            /// <summary>
            /// Undoes AddIncludedCalculatableWrapper. The events are unhooked before
            /// CalculatableRemoved fires, and the SetErrorChanged unhook depends on the same
            /// IsInternalCalc test as the hook.
            /// </summary>
            private void RemoveIncludedCalculatableWrapper(IncludedCalculatableWrapper calc)
            {
                if (CanManipulateCalculatable)
                {
                    calc.SynchronizationStatusChangedEvent -= HandleSynchronizationStatusChanged;
                    calc.CalculatingStatusChangedEvent -= HandleCalculatingStatusChanged;
                    if (!calc.IsInternalCalc)
                    {
                        calc.SetErrorChanged -= HandleSetErrorChanged;
                    }
                    FireCalculatableRemoved(calc);
                }
            }

            /// <summary>
            /// Guarded by CanManipulateCalculatable like the wrapper variant; in freemium mode
            /// nothing is fired or subscribed.
            /// </summary>
            private void AddSystemVariableValuesHandler(SystemVariableValuesHandler item)
            {
                if (CanManipulateCalculatable)
                {
                    FireCalculatableAdded(item);
                    item.SystemVariableValueChanged += _systemVariableValueChangeHandler;
                }
            }

           private void RemoveSystemVariableValuesHandler(SystemVariableValuesHandler item)
            {
                if (CanManipulateCalculatable)
                {
                    FireCalculatableRemoved(item);
                    item.SystemVariableValueChanged -= _systemVariableValueChangeHandler;
                }
            }

            private void FireCalculatableAdded(ICalculatable calc)
            {
                if (CalculatableAdded != null)
                {
                    CalculatableAdded(calc);
                }
            }

            private void FireCalculatableRemoved(ICalculatable calc)
            {
                if (CalculatableRemoved != null)
                {
                    CalculatableRemoved(calc);
                }
            }

            /// <summary>
            /// Picks an error from the wrappers and maps it to a status key. Example: for wrappers
            /// A (error X), B (no error), C ("premium%_only"), D (error Y), the scan stops at C and
            /// returns the freemium key. Without C, D wins as the last error and the general error
            /// key is returned.
            /// </summary>
            private string UpdateCurrentErrorInfo()
            {
                ICalculatableInfo currentError = null;
                foreach (IncludedCalculatableWrapper calc in _allCalculatablesIncludedWrapped)
                {
                    ICalculatableInfo info = calc.CalculatableInfo;
                    if ((info != null) && (info.Error != null))
                    {
                        currentError = info;
                        // A premium-only error wins over any other: the scan stops at it, while
                        // any other error is overwritten by later ones.
                        if (currentError.ErrorCode == "premium%_only")
                        {
                            break;
                        }
                    }
                }

              // Stores the pick, or null when no wrapper has an error, so CurrentErrorInfo always
              // reflects the latest scan.
              CurrentErrorInfo = currentError;
                if (CurrentErrorInfo == null)
                {
                    return "CalculationSucceededErrorCode";
                }
                if (CurrentErrorInfo.ErrorCode != "premium%_only")
                {
                    return "IncludeControlCalculationErrors";
                }
                return "IncludeControlCalculationFreemiumErrors";
            }

            /// <summary>
            /// The EngineError argument is unused; the whole wrapper list is rescanned on each
            /// change.
            /// </summary>
            private void HandleSetErrorChanged(EngineError arg)
            {
                _errorOnChild(UpdateCurrentErrorInfo());
            }

            /// <summary>
            /// Calculating while at least one wrapped calculatable that exposes ICalculatableInfo
            /// reports Calculating, otherwise NotCalculating. Wrappers whose inner object lacks
            /// that interface are ignored.
            /// </summary>
            private void HandleCalculatingStatusChanged()
            {
                if (_allCalculatablesIncludedWrapped.Select(wrapper => wrapper.WrappedCalculatable as ICalculatableInfo)
                                                    .Any(calculatableInfo => calculatableInfo != null && calculatableInfo.CalculatingStatus == CalculatingStatus.Calculating))
                {
                    CalculatingStatus = CalculatingStatus.Calculating;
                    return;
                }
                CalculatingStatus = CalculatingStatus.NotCalculating;
            }

            /// <summary>
            /// Succeeded if any single wrapped child succeeded, otherwise Failed. For example, one
            /// Succeeded and two Failed children give Succeeded.
            /// </summary>
            private void HandleSynchronizationStatusChanged()
            {
                if (_allCalculatablesIncludedWrapped.Select(wrapper => wrapper.WrappedCalculatable as ICalculatableInfo)
                                                    .Any(calculatableInfo => calculatableInfo != null && 
                                                        calculatableInfo.SynchronizationStatus == SynchronizationStatus.Succeeded))
                {
                    SynchronizationStatus = SynchronizationStatus.Succeeded;
                    return;
                }
                SynchronizationStatus = SynchronizationStatus.Failed;
            }

            /// <summary>
            /// Lazily flattens the regions one level deep; a null sequence yields nothing.
            /// </summary>
            private static IEnumerable<ICalculatable> ExtractCalculatablesIncluded(IEnumerable<UIElement> regions)
            {
                if (regions != null)
                {
                    foreach (var element in regions)
                    {
                        var calcElement = element as ICalculatable;
                        var calcContainer = element as ICalculatableContainer;
                        // An element that is itself calculatable is taken as is, even if it is
                        // also a container. Elements that are neither are skipped.
                        if (calcElement != null)
                        {
                            yield return calcElement;
                        }
                        else if (calcContainer != null)
                        {
                            foreach (var calc in calcContainer.CalculatableChildren)
                            {
                                yield return calc;
                            }
                        }
                    }
                }

            }


        #endregion Methods 
    }
}
