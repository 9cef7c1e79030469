/*
 * Names the four operand slots of an integral: lower and upper limit, integrand and variable.
 */
namespace Valbeza.Controls.Internal
{
    internal enum IntegralOperands
    {
        LowerLimit,
        UpperLimit,
        Integrand,
        VariableOfIntegration
    }
}
