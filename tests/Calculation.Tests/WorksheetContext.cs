/*
 * Keeps a list of calculatable children and the context's events, so a test can drive whatever
 * subscribes to them. Add appends a child and then raises CalculatableAdded with this context as
 * the container. Each Fire method raises one event with the arguments the test gives. Events that
 * have no Fire method are never raised here, since an event can only be invoked inside its own
 * class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Valbeza.Calculation.Core;

namespace Calculation.Tests
{
    // The worksheet's side of the binding (099's WorksheetModel is a WPF control model): a
    // calculatable context whose regions are its children, and the events it raises.
    class WorksheetContext : ICalculatableContext
    {
        /// <summary>
        /// Backs CalculatableChildren directly, so a handler that enumerates the children sees
        /// every child added so far.
        /// </summary>
        readonly List<ICalculatable> _children = new List<ICalculatable>();

        public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
        public event Action<ICalculatable> CalculatableRemoved;
        public event Action<ICalculatable> CalculatableMoved;
        public event Func<string> GetEngineVersion;
        public event Action StartEvaluating;
        public event Action StopEvaluating;
        public event Action<UnitSystems, List<UnitDescriptor>, List<UnitDescriptor>> UnitSystemUpdated;
        public event Action<bool> SimplifyUnitsFlagUpdated;
        public event Action<string, object> CalculationOptionUpdated;
        public event Action<string, object> SystemVariableUpdated;
        public event Func<string, object> GetEngineOption;
        public event Action RecalculateAllRequested;
        public event Action<ICalculatable> CalculateNowRequested;
        public event Action StartAutoCalc;
        public event Action StopAutoCalc;
        public event Action<IEnumerable<ICalculatable>> CommitAndNotifyDependentCalculatables;
        public event Action ContextUnloaded;
        public event Action<int, DispatcherPriority> WaitForCalculationIdle;

        public IEnumerable<ICalculatable> CalculatableChildren => _children;
        public bool IsCalculating { get; set; }
        public bool EvaluatingEnabled { get; set; }

        public void Add(ICalculatable calculatable)
        {
            // The child is stored before the event fires, so a handler that reads
            // CalculatableChildren already finds it.
            _children.Add(calculatable);
            CalculatableAdded?.Invoke(this, calculatable);
        }

        public void FireStartEvaluating() => StartEvaluating?.Invoke();
        public void FireCalculationOptionUpdated(string name, object value) => CalculationOptionUpdated?.Invoke(name, value);
        public void FireSystemVariableUpdated(string name, object value) => SystemVariableUpdated?.Invoke(name, value);
        /// <summary>
        /// The priority is always Background; the seconds pass through unchanged, such as the 60
        /// the tests use.
        /// </summary>
        public void FireWaitForCalculationIdle(int seconds) => WaitForCalculationIdle?.Invoke(seconds, DispatcherPriority.Background);
        public void FireContextUnloaded() => ContextUnloaded?.Invoke();
        /// <summary>
        /// Both unit lists are passed as null; only the unit system itself is sent.
        /// </summary>
        public void FireUnitSystemUpdated(UnitSystems unitSystem) => UnitSystemUpdated?.Invoke(unitSystem, null, null);
        /// <summary>
        /// Returns null when nothing has subscribed; with several subscribers, the last handler's
        /// return value is the result.
        /// </summary>
        public object FireGetEngineOption(string name) => GetEngineOption?.Invoke(name);
    }
}
