/*
 * Keeps per-region calculation overrides in a WPF attached property that holds an
 * ICalculationOverrideContainer, keyed by s-expression string and override type. The static
 * methods read that property, create a container on the first set, and detach the container again
 * once a removal leaves nothing reachable through CalculatableChildren. An unset property
 * therefore stands for a region with no overrides. The private container maps each s-expression to
 * a CalculationOverrides object and yields overrides in the order of the region's input-and-output
 * s-expression list, captured when the container is built. Getters on a region with no container
 * return null or an empty array instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Annotations;
using JetBrains.Annotations;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree;
using Valbeza;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.IO
{
  internal static class CalculationOverridesHandler
  {
        /// <summary>
        /// Owner type passed to RegisterAttached for the attached property.
        /// </summary>
        private static readonly Type _typeOfThis = typeof(CalculationOverridesHandler);

        /// <summary>
        /// Identifies the CalculationOverrides attached property.
        /// </summary>
        public static DependencyProperty CalculationOverridesProperty =
            DependencyProperty.RegisterAttached(
                "CalculationOverrides",
                typeof(ICalculationOverrideContainer),
                _typeOfThis);
        /// <summary>
        /// The container is runtime state, so the designer is told not to serialize this property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static ICalculationOverrideContainer GetCalculationOverrides(DependencyObject region)
        {
            // No default value is registered, so this is null for a region that never had a
            // container set or has been cleared.
            return (ICalculationOverrideContainer) region.GetValue(CalculationOverridesProperty);
        }

        public static void SetCalculationOverrides(DependencyObject region, ICalculationOverrideContainer container)
        {
            region.SetValue(CalculationOverridesProperty, container);
        }

        public static void ClearCalculationOverrides(DependencyObject region)
        {
            region.ClearValue(CalculationOverridesProperty);
        }

        public static ISimpleCalculatable SetCalculationOverrideForSExpr(DependencyObject region, string sExprKey,
            CalculationOverridesTypes type, [NotNull]ISimpleCalculatable newOverride)
        {
            // The container is created only when the region has none yet. The expression list
            // taken here (ItemOptions.InputsAndOutputs) is what later orders the overrides that the container
            // returns.
            var container = GetCalculationOverrides(region)
                            ?? new CalculationOverrideContainer(Controls.Core.IORegions.IOItemsAliasManager.GetSExpressionsList(region, ItemOptions.InputsAndOutputs));
            // Returns the override this call replaced for the same key and type, or null if that
            // slot was empty.
            var oldOverride = container.SetCalculationOverrideForSExpr(sExprKey, type, newOverride);

            // save overrides in region
            SetCalculationOverrides(region, container);

            return oldOverride;
        }

        public static ISimpleCalculatable GetCalculationOverrideForSExpr(DependencyObject region, string sExprKey,
            CalculationOverridesTypes type)
        {
            var container = GetCalculationOverrides(region);
            
            // A region without a container yields null, the same as a container with no override
            // for this key and type.
            return container?.GetCalculationOverrideForSExpr(sExprKey, type);
        }

        public static ISimpleCalculatable RemoveCalculationOverrideForSExpr(DependencyObject region, string sExprKey,
            CalculationOverridesTypes type)
        {
            ISimpleCalculatable removedItem = null;
            var container = GetCalculationOverrides(region);
            if (container != null)
            {
                removedItem = container.RemoveCalculationOverrideForSExpr(sExprKey, type);
                // If this removal emptied the container, the property is cleared so the region
                // falls back to its no-overrides state.
                if (container.CalculatableChildren.IsNullOrEmpty())
                {
                    ClearCalculationOverrides(region);
                }
            }
            return removedItem;
        }

        public static IEnumerable<ICalculatable> RemoveCalculatableOverrides(DependencyObject region, CalculationOverridesTypes type)
        {
            var container = GetCalculationOverrides(region);
            if (container != null)
            {
                // The result has one entry per s-expression key that existed before the call, with
                // null where that key had no override of this type. For example, keys a and b,
                // where only a holds an input override, give [a's override, null].
                var calculatablesRemoved = container.RemoveCalculationOverrides(type);
                if (container.CalculatableChildren.IsNullOrEmpty())
                {
                    ClearCalculationOverrides(region);
                }
                return calculatablesRemoved;
            }
            
            // With no container there is nothing to remove, so an empty array is returned instead
            // of null.
            return new ICalculatable[0];
        }

        public static IEnumerable<ICalculatable> GetInputCalculationOverrides(DependencyObject region)
        {
            var container = GetCalculationOverrides(region);
            // The returned sequence is a lazy LINQ query, so it reflects the container's contents
            // at the time it is enumerated, not at the time of this call.
            if (container != null) return container.GetInputCalculationOverrides();
            return new ICalculatable[0];
        }

        public static IEnumerable<ICalculatable> GetOutputCalculationOverrides(DependencyObject region)
        {
            var container = GetCalculationOverrides(region);
            if (container != null) return container.GetOutputCalculationOverrides();
            return new ICalculatable[0];
        }

        #region Implementation

        /// <summary>
        /// Per-region store of overrides. A map key exists only while its CalculationOverrides
        /// holds at least one calculatable.
        /// </summary>
        private class CalculationOverrideContainer : ICalculationOverrideContainer
        {
            private readonly Dictionary<string, CalculationOverrides> _sExprToCalcOverridesMap;
            /// <summary>
            /// Evaluation order for the overrides. Keys absent from this list are never yielded by
            /// the enumerating members.
            /// </summary>
            private readonly IList<string> _sExprOrderList;

            /// <summary>
            /// Keeps the given list reference as it is, so the ordering follows whatever that list
            /// holds when overrides are enumerated.
            /// </summary>
            public CalculationOverrideContainer(IList<string> sExprOrderList)
            {
                _sExprOrderList = sExprOrderList;
                _sExprToCalcOverridesMap = new Dictionary<string, CalculationOverrides>();
            }

            public ISimpleCalculatable SetCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type, [NotNull]ISimpleCalculatable newOverride)
            {
                // A new CalculationOverrides is added to the map only after it has been filled, so
                // the map never holds an empty entry.
                var containsKey = _sExprToCalcOverridesMap.ContainsKey(sExprKey);
                var overrides = containsKey
                            ? _sExprToCalcOverridesMap[sExprKey]
                            : new CalculationOverrides();
                var oldCalculatable = overrides.GetCalculatableOfType(type);
                overrides.SetCalculatableOfType(type, newOverride);
                if (!containsKey)
                    _sExprToCalcOverridesMap.Add(sExprKey, overrides);

                return oldCalculatable;
            }

            public ISimpleCalculatable GetCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type)
            {
                if (_sExprToCalcOverridesMap != null && _sExprToCalcOverridesMap.ContainsKey(sExprKey))
                    return _sExprToCalcOverridesMap[sExprKey].GetCalculatableOfType(type);

                return null;
            }

            public ISimpleCalculatable RemoveCalculationOverrideForSExpr(string sExprKey, CalculationOverridesTypes type)
            {
                if (_sExprToCalcOverridesMap.ContainsKey(sExprKey))
                {
                    ISimpleCalculatable removedChild = _sExprToCalcOverridesMap[sExprKey].GetCalculatableOfType(type);
                    if (removedChild != null)
                    {
                        // Clearing the slot and then dropping an entry that has become empty keeps
                        // IsEmpty and the map in step with the actual overrides.
                        _sExprToCalcOverridesMap[sExprKey].SetCalculatableOfType(type, null);
                        if (_sExprToCalcOverridesMap[sExprKey].GetAllCalculatables().IsNullOrEmpty())
                            _sExprToCalcOverridesMap.Remove(sExprKey);
                        return removedChild;
                    }
                }
                return null;
            }

            /// <summary>
            /// True when no override of any type exists for the key.
            /// </summary>
            public bool IsEmpty(string sExprKey)
            {
                return !_sExprToCalcOverridesMap.ContainsKey(sExprKey);
            }

            /// <summary>
            /// For example, with order list [a, b, c] and overrides stored for c and a, this yields
            /// a's selected overrides first, then c's, and skips b.
            /// </summary>
            private IEnumerable<ISimpleCalculatable> GetCalculatableOverrides(
                Func<CalculationOverrides, IEnumerable<ISimpleCalculatable>> selector)
            {
                // The reason for ordering CalculatableOverrides by SExpr order is that
                // by ordering the overrides we guarantee evaluation order for overrides.
                // This is very important according to logic of Calculation engine/area.
                return from sExpr in _sExprOrderList
                       where _sExprToCalcOverridesMap.ContainsKey(sExpr)
                       from override_ in selector(_sExprToCalcOverridesMap[sExpr])
                       select override_;
            }

            public IList<ICalculatable> RemoveCalculationOverrides(CalculationOverridesTypes type)
            {
                // The keys are copied first because RemoveCalculationOverrideForSExpr can delete
                // map entries, and changing a Dictionary while enumerating it throws.
                return (from sExpr in _sExprToCalcOverridesMap.Keys.ToList()
                        select RemoveCalculationOverrideForSExpr(sExpr, type)).ToList<ICalculatable>();
            }

            public IEnumerable<ISimpleCalculatable> GetInputCalculationOverrides()
            {
                return GetCalculatableOverrides(overrides => overrides.GetInputCalculatables());
            }

            public IEnumerable<ISimpleCalculatable> GetOutputCalculationOverrides()
            {
                return GetCalculatableOverrides(overrides => overrides.GetOutputCalculatables());
            }

            /// <summary>
            /// Used by the handler to decide when the container has become empty and should be
            /// detached.
            /// </summary>
            public IEnumerable<ISimpleCalculatable> CalculatableChildren
            {
                get
                {
                    return GetCalculatableOverrides(overrides => overrides.GetAllCalculatables());
                }
            }
        }

        #endregion
    }
}
