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
    ///     This class represents a visual infix operator, where the operator is displayed in the middle
    ///     of the two operands.  For example A \circ B or A \over B are both displayed with circ or over in the
    ///     middle.  This node type is used for    "linear" layouts and not for graph layouts which would in instance
    ///     be used on a fraction.
    /// </summary>
    internal class VisualLinearBinaryOperatorNode : VisualBinaryOperatorNode
    {
        // The operator display symbol
        protected readonly VisualSymbolNode _operatorSymbol;

        // The subclasses name the operator symbol fi.
        protected VisualSymbolNode fi => _operatorSymbol;

        // The baseline Y coordinate for the VisualNode containing the operator.
        protected double _topLineBaseline;

        // The EffectiveBaselineY of this node - see its definition above.
        private double _effectiveBaseline;

        // The EffectiveScriptBaselineY of this node - see its definition above.
        private double _effectiveScriptBaseline;

        /// <summary>
        /// Width of the operator slot as last arranged: the x after the operator minus the x before
        /// it, so it is only valid after ArrangeStaticLayout has run.
        /// </summary>
        private double _currentSeparation;

        /// <summary>
        /// Passes a null symbol, so the operator slot in Children holds null and OperatorElement
        /// returns null.
        /// </summary>
        public VisualLinearBinaryOperatorNode()
            : this(null)
        {
        }

        /// <summary>
        ///     Constructor for a binary operator node that uses an underlying symbol
        ///     to display the operator.
        /// </summary>
        /// <param name="opSymbol"></param>
        public VisualLinearBinaryOperatorNode(VisualSymbolNode opSymbol)
        {
            // Reset here because the layout pass rebuilds it as a running maximum over the
            // operands.
            _topLineBaseline = 0;

            // Encapsulate the symbol in the operator node;
            _operatorSymbol = opSymbol;
            // The operator is the only child added here; the operands are expected to join
            // Children elsewhere, and layout goes over whatever Children holds.
            Children.Add(_operatorSymbol);
        }

        /// <summary>
        /// Property to set IsMonoLine on the nodename displayed.
        /// IsMonoLine causes the text to always appear to be rendered on a single line.
        /// </summary>
        public override bool IsMonoLine
        {
            // Stored as an attached value on the operator element rather than on this node, so
            // setting it before a symbol exists would fail.
            get { return VisualSymbolNode.GetIsMonoLine(OperatorElement); }
            set { VisualSymbolNode.SetIsMonoLine(OperatorElement, value); }
        }

        /// <summary>
        ///     IVisualNode Interface:
        ///
        ///     A collection of the Core *immediate* children of this node (i.e., the elements on this level
        ///     that are not part of the operator), to be used for clipping and some mouse targeting.
        /// </summary>
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                // Only the operator is yielded; the operands are left to their own nodes for
                // clipping and mouse targeting.
                yield return OperatorElement;
            }
        }

        /// <summary>
        ///     Gets the internal element used to display the operator used in this node.  Subclasses may
        ///     need to access this to get the internal element, for example, KerningLabel.
        /// </summary>
        public override IVisualMathNode Operator { get { return _operatorSymbol; } }

        /// <summary>
        ///     Returns the ScreenInkBounds as defined in the base class, but it uses the bounds of the
        ///     operator symbol.  This is necessary because the symbol may be clipped whereas the labels
        ///     or children may not be clipped and hence would return incorrect visual bounds for the entire node.
        /// </summary>
        public override Rect ScreenInkBounds { get { return _operatorSymbol.ScreenInkBounds; } }

        /// <summary>
        ///     Measure algorithm for a simple binary operator, sums the bounds of all the children, and takes
        ///     the maximum depth below their baseline as its own.
        /// </summary>
        /// <returns>The bounds of the node.</returns>
        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // All three are running maxima or minima, so they must restart on every measure or
            // stale values from an earlier layout would stick.
            _topLineBaseline = 0;
            _effectiveBaseline = 0;
            _effectiveScriptBaseline = double.PositiveInfinity;

            var depth = 0.0;
            var width = 0.0;
            // Update or create the graphic for the operator,
            foreach (VisualMathNode child in Children)
            {
                // Every child is measured unconstrained; the node's size is the plain sum of
                // natural widths, so no wrapping or squeezing happens here.
                child.MeasureMathNode(Valbeza.Wpf.WpfUtils.SizeInfinity);

                // The operator adds width but never affects baselines or depth, so a tall operator
                // glyph does not raise the line.
                if (child == OperatorElement)
                {
                    // The width is added in both branches; this branch exists only to keep the
                    // operator out of the baseline and depth sums.
                    width += child.DesiredSize.Width;
                    continue;
                }

                // Measure the size of the child elements
                width += child.DesiredSize.Width;

                // The text baseline for the operator node is the max of the text baselines for its children.
                _topLineBaseline = Math.Max(_topLineBaseline, child.TextBaselineY);

                // The effective baseline for the operator node is the max of the Effective baselines for its children.
                _effectiveBaseline = Math.Max(_effectiveBaseline, child.EffectiveBaselineY);

                // The effective script baseline for the operator node is the min of the Effective script baselines for its children.
                _effectiveScriptBaseline = Math.Min(_effectiveScriptBaseline, child.EffectiveScriptBaselineY);

                // The depth for the operator node is the max of the depths for its children.
                depth = Math.Max(depth, child.DepthBelowBaseline);
            }

            if (double.IsPositiveInfinity(_effectiveScriptBaseline))
                _effectiveScriptBaseline = 0;

            // Height is the tallest ascent plus the deepest descent, e.g. operands with baseline
            // 10/depth 3 and baseline 8/depth 5 give 10 + 5 = 15.
            var height = (_topLineBaseline + depth);
            return new Size(width, height);
        }

        /// <summary>
        /// Lays out left to right as first operand, operator, second operand, each starting where
        /// the previous ended.
        /// </summary>
        protected override Size ArrangeStaticLayout (Size finalSize)
        {
            // now locate each of the children
            var x = 0.0;

            // first operand
            x += ArrangeChild(FirstMathNode, x);

            // operator
            _currentSeparation = x;
            // ArrangeChild returns the width it used, so the difference afterwards is the
            // operator's width: from x = 20 to 32 gives 12.
            x += ArrangeChild(_operatorSymbol, x);
            _currentSeparation = x - _currentSeparation;

            // second operand
            ArrangeChild(SecondMathNode, x);

            // Returns the measured size, not the arranged extent, so finalSize is ignored.
            return DesiredSize;
        }

        public override VisualMathNode OperatorElement { get { return _operatorSymbol; } }
        public override double TextBaselineY { get { return _topLineBaseline; } }
        public override double EffectiveBaselineY { get { return _effectiveBaseline; } }
        public override double EffectiveScriptBaselineY { get { return _effectiveScriptBaseline; } }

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
        ///     A VisualMathNodeHitTest object specifying the selected coordinates hit.
        /// </returns>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Falls back to the element's whole width when the operator is not a VisualSymbolNode.
            var operatorSymbol = OperatorElement as VisualSymbolNode;

            double left, right;
            // Test out pt in the operator
            if (operatorSymbol != null)
            {
                // Use the bounding box of the symbol, which may not be the same as the operator.
                left = operatorSymbol.SymbolBounds.Left;
                // SymbolBounds may be narrower than the element, so clicks on the operator's
                // padding go to an operand instead.
                right = operatorSymbol.SymbolBounds.Right;
            }
            else
            {
                // Use the bounding box of the operator.
                left =  0;
                // The operator's full width counts as hittable, starting at its own left edge.
                right = OperatorElement.ActualWidth;
            }

            // Convert the hitPt into the local coordinates.
            var pointInOperatorSpace = TransformToDescendant(OperatorElement).Transform(hitPoint);

            // If we are within the hit bounds of the operator, it consumes the mouse click.
            if (pointInOperatorSpace.X >= left && pointInOperatorSpace.X < right)
            {
                var container = DataContext as IEquationControl;
                // Only in scriptable controls does a hidden operator let the click through;
                // elsewhere the operator takes it even when hidden.
                if (container != null && container.IsScriptableControl)
                {
                    // if the operator node has its Visibility turned off, then we don't return this node.
                    var isOperatorVisible = OperatorElement.Visibility == Visibility.Visible;
                    if (isOperatorVisible)
                    {
                        return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
                    }
                    // In this case the operatorSymbol is not visible, so we continue the search (fall
                    // through to the end of the method.
                }
                else
                {
                    return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
                }
            }

            // The operator is not hit.  Perhaps we are hitting the first operand.
            if (FirstMathNode.Visibility == Visibility.Visible && pointInOperatorSpace.X < right)
            {
                // A hidden subtree answers with this node itself, so a click never reaches inside
                // it.
                if (FirstMathNode.HideSubTreeFromClicks)
                {
                    return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
                }
                // The point is changed into the operand's own space before recursing, since
                // GetNodeAtPoint expects its parent's coordinates.
                var pt = TransformToDescendant(FirstMathNode).Transform(hitPoint);
                return FirstMathNode.GetNodeAtPoint(pt);
            }

            // As a last resort, return the second operand.
            if (SecondMathNode.HideSubTreeFromClicks)
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }
            var pt1 = TransformToDescendant(SecondMathNode).Transform(hitPoint);
            return SecondMathNode.GetNodeAtPoint(pt1);
        }
    }
}
