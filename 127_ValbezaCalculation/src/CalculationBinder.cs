/*
 * Binds a calculatable context by handing it to the static CalculationController.
 */
using Valbeza.Calculation.Core;
namespace Valbeza.Calculation
{
    public class CalculationBinder
    {
        public virtual void BindTo(ICalculatableContext context)
        {
            CalculationController.BindTo(context);
        }
    }
}
