using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valbeza.Calculation.Core.Support
{
    /// <summary>
    /// The calculatable children of a container as the engine sees them: the children that are
    /// calculatables and not hidden from calculation. It tells the container's owner when such a
    /// child is added, removed or moved, and (when asked to listen) when a child is hidden or shown.
    /// </summary>
    public class CalculatableChildHider
    {
        private readonly List<object> _children = new List<object>();
        private readonly Action<ICalculatable> _added;
        private readonly Action<ICalculatable> _removed;
        private readonly Action<ICalculatable> _moved;
        private readonly bool _listenForHideChanges;

        public CalculatableChildHider(IEnumerable children, Action<ICalculatable> added, Action<ICalculatable> removed,
            Action<ICalculatable> moved, bool listenForHideChanges)
        {
            _added = added;
            _removed = removed;
            _moved = moved;
            _listenForHideChanges = listenForHideChanges;
            if (children != null)
            {
                foreach (var child in children.Cast<object>().ToList())
                {
                    Track(child);
                }
            }
        }

        /// <summary>
        /// The shown calculatable children, in the order they were added.
        /// </summary>
        public IEnumerable<ICalculatable> CalculatableChildren => _children.Where(IsShown).Cast<ICalculatable>().ToList();

        private static bool IsShown(object child)
        {
            return child is ICalculatable && !(child is ICalculationHideableChild hideable && hideable.HideFromCalculationContext);
        }

        private void Track(object child)
        {
            if (child == null || _children.Contains(child))
                return;
            _children.Add(child);
            if (_listenForHideChanges && child is ICalculationHideableChild hideable)
                hideable.PropertyChanged += HandleChildPropertyChanged;
        }

        public void ChildAdded(object child)
        {
            if (child == null || _children.Contains(child))
                return;
            Track(child);
            if (IsShown(child))
                _added?.Invoke((ICalculatable)child);
        }

        public void ChildRemoved(object child)
        {
            if (!_children.Remove(child))
                return;
            if (_listenForHideChanges && child is ICalculationHideableChild hideable)
                hideable.PropertyChanged -= HandleChildPropertyChanged;
            if (IsShown(child))
                _removed?.Invoke((ICalculatable)child);
        }

        public void ChildMoved(object child)
        {
            if (_children.Contains(child) && IsShown(child))
                _moved?.Invoke((ICalculatable)child);
        }

        /// <summary>
        /// Hiding a child takes it from the engine, showing it gives it back.
        /// </summary>
        private void HandleChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != CalculationPropertyNames.HideFromCalculationContext || !(sender is ICalculatable calculatable))
                return;
            if (IsShown(sender))
                _added?.Invoke(calculatable);
            else
                _removed?.Invoke(calculatable);
        }
    }
}
