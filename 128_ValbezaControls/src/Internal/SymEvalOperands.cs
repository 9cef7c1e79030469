/*
 * Names the three operand slots of a SymEval node: expression, keywords and result.
 */
namespace Valbeza.Controls.Internal
{
    internal enum SymEvalOperands
    {
        Expression,
        Keywords,
        Result
    }
}
