/*
 * Names the three operand slots of a derivative: variable, order and expression.
 */
namespace Valbeza.Controls.Internal
{
    internal enum DerivativeOperands
    {
        Variable,
        Order,
        Expression
    }
}
