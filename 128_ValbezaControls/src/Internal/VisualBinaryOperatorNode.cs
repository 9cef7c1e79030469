/*
 * Holds the two operands of a binary operator as dependency properties, so assigning either one
 * triggers a new measure and a change callback. The callbacks pass through the overridable
 * OnFirstOperandChanged and OnSecondOperandChanged to the shared OperandChanged handler. The
 * integer indexer maps slots 0 and 1 onto the same properties and passes any other index to the
 * base.
 */
using System.Windows;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Base of the nodes of a binary operator: the two operands (slots 0 and 1) and the element
    /// that shows the operator. Setting an operand puts it among the node's children.
    /// </summary>
    internal abstract class VisualBinaryOperatorNode : VisualMathNode, IVisualBinaryOperatorNode
    {
        /// <summary>
        /// AffectsMeasure makes every operand change re-run layout. The static callback casts the
        /// owner back to this class to reach its instance handler.
        /// </summary>
        public static readonly DependencyProperty FirstOperandProperty =
            DependencyProperty.Register("FirstOperand", typeof(VisualMathNode), typeof(VisualBinaryOperatorNode),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure,
                    (d, e) => ((VisualBinaryOperatorNode)d).OnFirstOperandChanged(e)));

        public static readonly DependencyProperty SecondOperandProperty =
            DependencyProperty.Register("SecondOperand", typeof(VisualMathNode), typeof(VisualBinaryOperatorNode),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure,
                    (d, e) => ((VisualBinaryOperatorNode)d).OnSecondOperandChanged(e)));

        public VisualMathNode FirstOperand
        {
            get => (VisualMathNode)GetValue(FirstOperandProperty);
            set => SetValue(FirstOperandProperty, value);
        }

        public VisualMathNode SecondOperand
        {
            get => (VisualMathNode)GetValue(SecondOperandProperty);
            set => SetValue(SecondOperandProperty, value);
        }

        /// <summary>
        /// Return the same values as FirstOperand and SecondOperand, under other names.
        /// </summary>
        public VisualMathNode FirstMathNode => FirstOperand;

        public VisualMathNode SecondMathNode => SecondOperand;

        /// <summary>
        /// The operator as a node of the display.
        /// </summary>
        public abstract IVisualMathNode Operator { get; }

        /// <summary>
        /// The element that draws the operator.
        /// </summary>
        public abstract VisualMathNode OperatorElement { get; }

        /// <summary>
        /// The operator is the only navigable part of this node itself.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts => new[] { Operator };

        public override IVisualMathNode this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return FirstOperand;
                    case 1:
                        return SecondOperand;
                    default:
                        return base[index];
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        // The cast throws for a value that is not a VisualMathNode; null is stored
                        // as null.
                        FirstOperand = (VisualMathNode)value;
                        break;
                    case 1:
                        SecondOperand = (VisualMathNode)value;
                        break;
                    default:
                        base[index] = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Overrides can react to one operand alone; calling the base keeps the shared handling.
        /// </summary>
        protected virtual void OnFirstOperandChanged(DependencyPropertyChangedEventArgs e)
        {
            OperandChanged(e);
        }

        protected virtual void OnSecondOperandChanged(DependencyPropertyChangedEventArgs e)
        {
            OperandChanged(e);
        }
    }
}
