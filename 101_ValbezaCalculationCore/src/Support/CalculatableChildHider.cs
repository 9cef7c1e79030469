using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Valbeza.Calculation.Core.Support
{
    /// <summary>
    /// The calculatable children of a container as the engine sees them: the children that are
    /// calculatables and not hidden from calculation, and the calculatables of a child that only
    /// contains them (a plot, a table, a text with embedded math). It tells the container's owner when such a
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
        public IEnumerable<ICalculatable> CalculatableChildren => _children.Where(IsShown).SelectMany(Calculatables).ToList();

        private static IEnumerable<ICalculatable> Calculatables(object child)
        {
            return child is ICalculatable calculatable ? new[] { calculatable } : ((ICalculatableContainer)child).CalculatableChildren;
        }

        private static bool IsShown(object child)
        {
            return (child is ICalculatable || child is ICalculatableContainer) && !(child is ICalculationHideableChild hideable && hideable.HideFromCalculationContext);
        }

        private void Track(object child)
        {
            if (child == null || _children.Contains(child))
                return;
            _children.Add(child);
            if (_listenForHideChanges && child is ICalculationHideableChild hideable)
                hideable.PropertyChanged += HandleChildPropertyChanged;
            if (!(child is ICalculatable) && child is ICalculatableContainer container)
            {
                container.CalculatableAdded += HandleContainedAdded;
                container.CalculatableRemoved += HandleContainedRemoved;
                container.CalculatableMoved += HandleContainedMoved;
            }
        }

        private void HandleContainedAdded(ICalculatableContainer container, ICalculatable calculatable)
        {
            if (IsShown(container))
                _added?.Invoke(calculatable);
        }

        private void HandleContainedRemoved(ICalculatable calculatable) => _removed?.Invoke(calculatable);

        private void HandleContainedMoved(ICalculatable calculatable) => _moved?.Invoke(calculatable);

        public void ChildAdded(object child)
        {
            if (child == null || _children.Contains(child))
                return;
            Track(child);
            if (IsShown(child))
                Calculatables(child).ToList().ForEach(c => _added?.Invoke(c));
        }

        public void ChildRemoved(object child)
        {
            if (!_children.Remove(child))
                return;
            if (_listenForHideChanges && child is ICalculationHideableChild hideable)
                hideable.PropertyChanged -= HandleChildPropertyChanged;
            if (!(child is ICalculatable) && child is ICalculatableContainer container)
            {
                container.CalculatableAdded -= HandleContainedAdded;
                container.CalculatableRemoved -= HandleContainedRemoved;
                container.CalculatableMoved -= HandleContainedMoved;
            }
            if (IsShown(child))
                Calculatables(child).ToList().ForEach(c => _removed?.Invoke(c));
        }

        public void ChildMoved(object child)
        {
            if (_children.Contains(child) && IsShown(child))
                Calculatables(child).ToList().ForEach(c => _moved?.Invoke(c));
        }

        /// <summary>
        /// Hiding a child takes it from the engine, showing it gives it back.
        /// </summary>
        private void HandleChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != CalculationPropertyNames.HideFromCalculationContext || !(sender is ICalculatable || sender is ICalculatableContainer))
                return;
            foreach (var calculatable in Calculatables(sender).ToList())
            {
                if (IsShown(sender))
                    _added?.Invoke(calculatable);
                else
                    _removed?.Invoke(calculatable);
            }
        }
    }
}
