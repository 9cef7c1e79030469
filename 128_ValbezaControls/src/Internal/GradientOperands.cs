/*
 * Names the two operand slots of a gradient: variable list and function.
 */
namespace Valbeza.Controls.Internal
{
    internal enum GradientOperands
    {
        VariableList,
        Function
    }
}
