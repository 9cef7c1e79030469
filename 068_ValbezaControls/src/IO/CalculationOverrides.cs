/*
 * Keeps the override calculatables of one expression in a dictionary keyed by override type, so
 * setting a type again replaces the earlier one and null removes it. The getters read the types in
 * a fixed order, three input kinds and then the output kind, skipping any type that is not set.
 */
using System.Collections.Generic;
using System.Linq;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// The override calculatables of one expression, at most one of each type, in the order of
    /// <see cref="CalculationOverridesTypes"/>.
    /// </summary>
    internal class CalculationOverrides
    {
        private readonly Dictionary<CalculationOverridesTypes, ISimpleCalculatable> _calculatables =
            new Dictionary<CalculationOverridesTypes, ISimpleCalculatable>();

        public ISimpleCalculatable GetCalculatableOfType(CalculationOverridesTypes type)
        {
            return _calculatables.TryGetValue(type, out var calculatable) ? calculatable : null;
        }

        /// <summary>
        /// Null removes the override of that type.
        /// </summary>
        public void SetCalculatableOfType(CalculationOverridesTypes type, ISimpleCalculatable calculatable)
        {
            // Removing a type that is absent does nothing, so clearing twice is harmless.
            if (calculatable == null)
                _calculatables.Remove(type);
            else
                _calculatables[type] = calculatable;
        }

        private IEnumerable<ISimpleCalculatable> OfTypes(params CalculationOverridesTypes[] types)
        {
            // Lazy: the result reflects the dictionary at the time it is enumerated, not at the
            // call.
            return from type in types
                   let calculatable = GetCalculatableOfType(type)
                   where calculatable != null
                   select calculatable;
        }

        public IEnumerable<ISimpleCalculatable> GetInputCalculatables()
        {
            return OfTypes(CalculationOverridesTypes.InputOriginalValueGetter,
                           CalculationOverridesTypes.InputOverriddenValueSetter,
                           CalculationOverridesTypes.InputOverriddenValueGetter);
        }

        public IEnumerable<ISimpleCalculatable> GetOutputCalculatables()
        {
            return OfTypes(CalculationOverridesTypes.OutputOverriddenValueGetter);
        }

        public IEnumerable<ISimpleCalculatable> GetAllCalculatables()
        {
            // ToList takes a snapshot; with only InputOverriddenValueGetter and
            // OutputOverriddenValueGetter set, it holds those two in that order, and later Set
            // calls do not change it.
            return GetInputCalculatables().Concat(GetOutputCalculatables()).ToList();
        }
    }
}
