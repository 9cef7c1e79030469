namespace Valbeza.Controls.Internal
{
    /// <summary>
    ///     Base class for unary operator nodes that can be shown inside a unary editor.
    /// </summary>
    internal abstract class VisualUnaryOperatorNodeForEditor : VisualMathNode
    {
        /// <summary>
        /// Empty on purpose; subclasses supply the operand and the operator element.
        /// </summary>
        protected VisualUnaryOperatorNodeForEditor()
        {
        }

        /// <summary>
        ///     The operand child of this node.
        /// </summary>
        public abstract VisualMathNode Child { get; set; }

        /// <summary>
        ///     The element used to display the operator.
        /// </summary>
        public abstract VisualMathNode OperatorElement { get; }
    }
}
