/*
 * Names the four operand slots of a limit: variable, variable expression, side and expression.
 */
namespace Valbeza.Controls.Internal
{
    internal enum LimitOperands
    {
        LimitVariable,
        LimitVariableExpression,
        LimitSide,
        LimitExpression
    }
}
