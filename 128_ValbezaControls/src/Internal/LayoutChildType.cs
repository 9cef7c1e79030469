namespace Valbeza.Controls.Internal
{
    public enum LayoutChildType
    {
        Child,
        // The names the nodes give a child operand and an operator part.
        OperandChild = Child,
        ElementOperand = Child,
        VisualMathNode = Child,
        Operand = Child,
        Node = Child,
        OperatorPart,
        TRAILING_OR_LEADING_OPERATOR = OperatorPart
    }
}
