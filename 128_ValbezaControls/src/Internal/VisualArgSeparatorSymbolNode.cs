using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// The comma between the arguments of a function, with a little space after it.
    /// </summary>
    internal class VisualArgSeparatorSymbolNode : VisualSymbolNode
    {
        public VisualArgSeparatorSymbolNode()
            : base(',', new SymbolMargin(0, 2))
        {
        }
    }
}
