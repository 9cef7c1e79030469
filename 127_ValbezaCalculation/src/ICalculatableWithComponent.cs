/*
 * Extends ICalculatable with access to a calculation component, a nullable handle, and an
 * incrementable integer cookie.
 */
using Valbeza.Calculation.Core;

namespace Valbeza.Calculation
{
    public interface ICalculatableWithComponent : ICalculatable
    {
        ICalculationComponent Component { get; }
        int? ComponentHandle { get; set; }

        int ComponentCookieMultiThreaded { get; }
        int IncrementComponentCookieMultiThreaded();
    }
}
