using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    ///     This class represents a visual prefix operator, where the unary operator is displayed in front of the
    ///     operand.  For example -A or \sin{A} are both displayed with - or \sin in front of A.
    ///     There is no corresponding Graph node based unary node that supports math format.
    /// </summary>
    internal class VisualLinearUnaryNode : VisualUnaryOperatorNodeForEditor, IVisualUnaryOperatorNode, IVisualMathNode, IVisualNode
    {
        public static readonly DependencyProperty ChildProperty;

        private readonly VisualSymbolNode _operator;
        private readonly bool _isPrefix;

        /// <summary>
        /// Inset applied to each side of the symbol bounds when hit testing, which narrows the
        /// operator's clickable band.
        /// </summary>
        private static readonly double SymbolEdge;

        static VisualLinearUnaryNode()
        {
            // With an inset of 1.0 on each side, a symbol 10 wide is hittable only over its middle
            // 8.
            SymbolEdge = 1.0;
            var fpm = new FrameworkPropertyMetadata();
            fpm.DefaultValue = null;
            fpm.AffectsRender = true;
            fpm.AffectsArrange = true;
            fpm.AffectsMeasure = true;
            // The shared operand callback runs on every Child change, and the Affects flags force
            // a fresh measure, arrange and render.
            fpm.PropertyChangedCallback = VisualMathNode.OperandChanged;
            ChildProperty = DependencyProperty.Register("Child", typeof(VisualMathNode), typeof(VisualLinearUnaryNode), fpm);
        }

        public VisualLinearUnaryNode(VisualSymbolNode operatorSymbol, bool isPrefix)
        {
            _operator = operatorSymbol;
            // Only the operator is added here; the operand is kept through ChildProperty.
            Children.Add(_operator);
            _isPrefix = isPrefix;
        }

        /// <summary>
        ///     The core elements of this node for the IVisualNode interface.
        ///     Only the operator element is returned.
        /// </summary>
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                yield return OperatorElement;
            }
        }

        /// <summary>
        ///     Gets the segment of ink to be used to display an editor around this node.  We
        ///     need to deviate from the base implementation of this method in that we only
        ///     return the operator symbol as the ink bounds, and not all of the children.  This is
        ///     necessary because we are clipping the children non-symbol elements, including
        ///     all but one character of the operator node.
        /// </summary>
        public override Rect ScreenInkBounds { get { return _operator.ScreenInkBounds; } }

        /// <summary>
        ///     The effective baseline for the unary operator depends on whether or not there
        ///     are scripts on the operator - these will influence how tall the expression
        ///     appears, whereas the base line will of course remain the same - these are different
        ///     needs such as in baseline alignment and clicking with the mouse, so we have two values
        ///     to distinguish.
        /// </summary>
        public override double EffectiveBaselineY { get { return Child.EffectiveBaselineY; } }

        /// <summary>
        ///     The effective script baseline of the unary operator is that of its operand.
        /// </summary>
        public override double EffectiveScriptBaselineY { get { return Child.EffectiveScriptBaselineY; } }

        /// <summary>
        /// All three baselines come from the operand, so Child must be set before layout or these
        /// throw.
        /// </summary>
        public override double TextBaselineY { get { return Child.TextBaselineY; } }

        public override IVisualMathNode this[int index]
        {
            get
            {
                // Any index other than 0 reads as null, yet writes to other indices go to the base
                // indexer.
                return index == 0 ? Child : null;
            }
            set
            {
                if (index == 0)
                {
                    Child = value as VisualMathNode;
                }
                else
                {
                    base[index] = value;
                }
            }
        }

        /// <summary>
        ///     Public property as required by the ViseulUnaryOperatorNode interface
        ///     to access the operand child of this node.
        ///     Override this property to get/set a different type of child, like
        ///     an IVisualPartialMathNode or IVisualSimpleMathNode.
        /// </summary>
        public override VisualMathNode Child
        {
            get { return GetValue(ChildProperty) as VisualMathNode; }
            set { SetValue(ChildProperty, value); }
        }

        public override VisualMathNode OperatorElement { get { return _operator; } }

        /// <summary>
        ///    Explicit interface implementation
        /// </summary>
        IVisualMathNode IVisualUnaryOperatorNode.Child
        {
            get { return Child; }
            // A cast that throws if the value is not a VisualMathNode, unlike the indexer setter,
            // which stores null.
            set { Child = (VisualMathNode)value; }
        }

        /// <summary>
        ///     Returns the operator symbol of this unary node.
        /// </summary>
        public IVisualMathNode Operator { get { return _operator; } }

        /// <summary>
        ///     Returns a variant that does not include the child of this
        ///     node.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts
        {
            get
            {
                // Only the operator is navigable here; the operand is left out on purpose.
                return new IVisualMathNode[] { OperatorElement };
            }
        }

        /// <summary>
        ///     Measure algorithm for a simpler unary operator, sums the bounds of its children, and takes
        ///     the maximum depth below their baseline as its own.
        /// </summary>
        /// <returns>The bounds of the node.</returns>
        protected override Size MeasureStaticLayout (Size availableSize)
        {
            var depthBelowBaseline = 0.0;
            var totalWidth = 0.0;

            // Goes over Children, which holds the operator; the operand counts only if it has also
            // been added there.
            foreach (VisualMathNode child in Children)
            {
                // Measure the size of the child elements
                child.Measure(WpfUtils.SizeInfinity);
                totalWidth += child.DesiredSize.Width;

                // The depth for the operator node is the max of the depths for its children.
                depthBelowBaseline = Math.Max(depthBelowBaseline, child.DepthBelowBaseline);
            }

            // Uses the operand's baseline, so an operator taller than its operand may draw above
            // the measured top.
            var height = (TextBaselineY + depthBelowBaseline);
            return new Size(totalWidth, height);
        }

        protected override Size ArrangeStaticLayout (Size finalSize)
        {
            var firstOperand = Child;

            // now locate each of the children
            var xOffset = 0.0;
            if (_isPrefix)
            {
                xOffset += ArrangeChild(_operator, xOffset);
                xOffset += ArrangeChild(firstOperand, xOffset);
            }
            else
            {
                xOffset += ArrangeChild(firstOperand, xOffset);
                xOffset += ArrangeChild(_operator, xOffset);
            }

            // Width comes from what was arranged rather than from the measure, while height keeps
            // the measured value.
            return new Size(xOffset, DesiredSize.Height);
        }

        /// <summary>
        ///     Returns the node at the point that is closest to the hitPoint in the coordinate
        ///     system of this node's parent.
        ///     If the nearest node is this node (i.e., we are not hitting any particular of the
        ///     children nodes) then the array [0, 0 ] is returned to represent that we are
        ///     directly hitting this node.  Ancestors of this node as the hit search proceeds
        ///     up the tree will append to this integer array showing the relative child hit locations.
        /// </summary>
        /// <param name="hitPoint">The hit point in the *parent's* coordinate system</param>
        /// <returns>
        ///     A VisualMathNodeHitTest object specifying the coordinates hit.
        /// </returns>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            var operatorSymbol = OperatorElement as VisualSymbolNode;

            double left, right;
            // Test out pt in the operator
            if (operatorSymbol != null)
            {
                // Use the bounding box of the symbol, which may not be the same as the operator.
                left = operatorSymbol.SymbolBounds.Left + SymbolEdge;
                // The inset is taken from both edges; a symbol narrower than 2.0 leaves left
                // greater than right, and then no click hits the operator.
                right = operatorSymbol.SymbolBounds.Right - SymbolEdge;
            }
            else
            {
                // Use the bounding box of the operator.
                left =  0;
                right = OperatorElement.ActualWidth;
            }

            // Convert the hitPlot into the local coordinates.
            var pointInOperatorSpace = TransformToDescendant(OperatorElement).Transform(hitPoint);

            // If we are within the hit bounds of the operator, it consumes the mouse click.
            if (pointInOperatorSpace.X >= left && pointInOperatorSpace.X <= right)
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }

            // The operator is not hit.  Perhaps we are hitting the operand.
            if (_isPrefix && pointInOperatorSpace.X <= left)
            {
                // For a prefix operator, a click to its left maps to this node with Direction.Top
                // instead of going into the operand.
                return new VisualMathNodeHitTestResult(this, Direction.Top, Direction.None, hitPoint);
            }

            // We apparently have determined that we are not hitting the operator, so on a right-side
            // position we need to determined if that was the close left edge of the operand.
            if (!_isPrefix && pointInOperatorSpace.X >= right)
            {
                // For a postfix operator, a click to its right maps to Direction.Bottom on this
                // node.
                return new VisualMathNodeHitTestResult(this, Direction.Bottom, Direction.None, hitPoint);
            }

            // As a last resort, return the unary operand itself.
            var pointInChildSpace = TransformToDescendant(Child).Transform(hitPoint);
            // Reached only for points on the operand side of the operator; the point is changed
            // into the operand's own space first.
            return Child.GetNodeAtPoint(pointInChildSpace);
        }

        event RoutedEventHandler IVisualNode.Loaded
        {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }

        bool IVisualNode.IsLoaded
        {
            get { return base.IsLoaded; }
        }
    }
}
