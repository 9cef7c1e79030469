/*
 * Names the three operand slots of a ranged prefix operator: lower bound, upper bound and
 * principal.
 */
namespace Valbeza.Controls.Internal
{
    internal enum RangedPrefixOperands
    {
        LowerRangeBound,
        UpperRangeBound,
        Principal
    }
}
