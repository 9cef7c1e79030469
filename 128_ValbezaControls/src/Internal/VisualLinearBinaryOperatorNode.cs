using System.Windows;

using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    // Generic version to support our node types.
    // This is an optimization to avoid needing to do a cast whenever this logic is in the super-type.
    // It also makes it easier to apply for the given operator when creating these nodes.
    internal class VisualLinearBinaryOperatorNode<TOperator> : VisualLinearBinaryOperatorNode where TOperator : VisualSymbolNode, new()
    {
        protected readonly TOperator _operator;

        public VisualLinearBinaryOperatorNode() :
            base(new TOperator())
        {
            // fi holds the operator the base received, so this cast to the type created just above
            // always succeeds.
            _operator = (TOperator)fi;
        }
    }

    /// <summary>
    /// Definition node whose left side and operator can be shown or hidden together.
    /// </summary>
    internal class VisualDefinitionNode : VisualLinearBinaryOperatorNode, IVisualBinaryOperatorNodeWithCustomVisibility
    {
        public VisualDefinitionNode(VisualSymbolNode opSymbol)
            : base(opSymbol)
        {
        }

        #region IVisualBinaryOperatorNodeWithCustomVisibility members

        public Visibility CustomOperatorVisibility { get; private set; }

        /// <summary>
        /// The operator and the first operand always take the same visibility.
        /// CustomOperatorVisibility records it so the value can be read back through the interface.
        /// </summary>
        internal void UpdateVisibility(Visibility lhsOfDefinitionVisibility)
        {
            CustomOperatorVisibility = lhsOfDefinitionVisibility;
            fi.Visibility = CustomOperatorVisibility;
            FirstMathNode.Visibility = CustomOperatorVisibility;
        }

        #endregion

        #region IVisualBinaryOperatorNodeWithCustomVisibility Members

        event RoutedEventHandler IVisualNode.Loaded
        {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }

        bool IVisualNode.IsLoaded
        {
            get { return base.IsLoaded; }
        }

        #endregion
    }
}
