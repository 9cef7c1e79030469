/*
 * Base for operator nodes: a fixed set of operator symbol visuals passed in at construction, plus
 * operand slots counted by the descriptor found under the given name. The symbols take the first
 * places in Children, so operand i sits at Children[i + symbol count]. The indexer relies on that
 * to replace an existing operand or append a new one.
 */
using System.Windows;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal abstract class VisualOperatorNode : VisualMathNode
    {
        private readonly MathNodeDescriptor _descriptor;
        private readonly VisualMathNode[] _operatorSymbols;
        private readonly VisualMathNode[] _operands;

        protected VisualOperatorNode(string name, params VisualMathNode[] operatorSymbols)
        {
            _descriptor = DefaultDescriptorTable.Default[name];
            _operands = new VisualMathNode[_descriptor.ChildCount];
            // Copies the params array, so later changes to the caller's array do not affect the
            // stored symbols.
            _operatorSymbols = new VisualMathNode[operatorSymbols.Length];
            for (int i = 0; i < operatorSymbols.Length; ++i)
            {
                _operatorSymbols[i] = operatorSymbols[i];
                Children.Add(operatorSymbols[i]);
            }
        }
        public VisualMathNode[] OperatorSymbols => _operatorSymbols;

        public VisualMathNode[] Operands => _operands;

        public override IVisualMathNode[] NavigatableParts => OperatorSymbols;

        public override IVisualMathNode this[int index] 
        { 
            get =>  _operands[index];
            set
            { 
                // Negative indexes are not caught here; the array access below throws for them.
                if (index >= _operands.Length)
                {
                    throw new System.IndexOutOfRangeException();
                }

                var val = value as VisualMathNode;
                _operands[index] = val;

                // With two symbols and Children.Count 3, one operand exists: setting index 0 gives
                // 3 − 2 > 0 and replaces Children[2], while setting index 1 gives 1 > 1, which is
                // false, so the child is appended. Operands must therefore be added in index
                // order.
                if (Children.Count - _operatorSymbols.Length > index)
                {
                    // Child already exists.  Replace it.
                    Children[index + _operatorSymbols.Length] = val;
                }
                else
                {
                    Children.Add(val);
                }
            }
        }

        /// <summary>
        /// Only the operator symbols change; operands keep their own visibility.
        /// </summary>
        public void SetVisibilityOfOperatorSymbols(Visibility visibility)
        {
            foreach (var node in _operatorSymbols)
            {
                node.Visibility = visibility;
            }
        }
    }
}
