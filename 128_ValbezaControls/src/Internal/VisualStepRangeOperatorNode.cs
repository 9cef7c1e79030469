/*
 * Lays out a step range as five children in a row: first operand, comma, second operand, double
 * dot, third operand. The measure pass sums the widths of all children but takes baselines and
 * depth only from the operands, so the operator glyphs never change the height. Hit testing maps a
 * click over the comma to this node with side LEFT and a click over the double dot to side RIGHT.
 * Clicks over operands recurse into the operand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Valbeza.Controls.Core;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal {
    /// <summary>
    /// This class represents the outfix ("," for step, ".." for end) as VisualNode
    /// It is used as AdornedElement in the corresponding adorner
    /// </summary>
    internal class VisualStepRangeOperatorNode : VisualOperatorNode {

        #region data members

		/// <summary>
		/// These are filled by MeasureStaticLayout and returned unchanged by the baseline
		/// properties.
		/// </summary>
		private double _baseline;
        private double _effectiveBaseline;
        private double _effectiveScriptBaseline;

        #endregion

        #region construction

        /// <summary>
        /// The comma and '‥' symbols are handed to the base in that order. ArrangeStaticLayout and
        /// GetNodeAtPoint treat OperatorSymbols[0] as the comma and OperatorSymbols[1] as the
        /// double dot.
        /// </summary>
        public VisualStepRangeOperatorNode()
            : base("STEPRANGE", new VisualMathNode[] { new VisualSymbolNode(','), new VisualSymbolNode('‥') }) {
        }

        #endregion
        #region properties

        public override double EffectiveBaselineY {
            get { return _effectiveBaseline; }
        }

        public override double EffectiveScriptBaselineY {
            get { return _effectiveScriptBaseline; }
        }

        public override double TextBaselineY {
            get { return _baseline; }
        }

        #endregion
        #region methods

        protected override Size MeasureStaticLayout(Size availableSize) {
            _baseline = 0;
            _effectiveBaseline = 0;
            // Positive infinity is a starting value, so the first Math.Min always takes the first
            // operand's script baseline.
            _effectiveScriptBaseline = double.PositiveInfinity;
            double depthBelowBaseline = 0;
            double width = 0;
            foreach (VisualMathNode child in Children) {
                // Each child is measured with infinite space, whatever availableSize is.
                child.MeasureMathNode(WpfUtils.SizeInfinity);
                width += child.DesiredSize.Width;

                if (!(child is VisualSymbolNode)) {
                    _baseline = Math.Max(_baseline, child.TextBaselineY);
                    _effectiveBaseline = Math.Max(_effectiveBaseline, child.EffectiveBaselineY);
                    // The lowest child script baseline; 0 when no operand gives one.
                    _effectiveScriptBaseline = Math.Min(_effectiveScriptBaseline, child.EffectiveScriptBaselineY);
                    depthBelowBaseline = Math.Max(depthBelowBaseline, child.DepthBelowBaseline);
                }
            }
            if (double.IsPositiveInfinity(_effectiveScriptBaseline))
                _effectiveScriptBaseline = 0;
            // For example, operand baselines of 12 and 15 with depths of 4 and 3 give a height of
            // 15 + 4 = 19.
            double height = _baseline + depthBelowBaseline;
            return new Size(width, height);
        }

        protected override Size ArrangeStaticLayout(Size finalSize) {
            double width = 0;
            // Each child is placed at the running x and adds its width to it. This needs three
            // operands and two operator symbols. The height is the one found in the measure pass.
            width += ArrangeChild(Operands[0], width);
            width += ArrangeChild(OperatorSymbols[0], width);
            width += ArrangeChild(Operands[1], width);
            width += ArrangeChild(OperatorSymbols[1], width);
            width += ArrangeChild(Operands[2], width);
            return new Size(width, DesiredSize.Height);
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint) {
            foreach (VisualMathNode child in base.Children) {
                GeneralTransform transform = TransformToDescendant(child);
                Point transformedPoint = transform.Transform(hitPoint);

                // Test whether we point to a operator of a step range
                if (child is VisualSymbolNode) {
                    VisualSymbolNode asSymbol = (VisualSymbolNode)child;
                    // Symbols are tested only horizontally, with their margins included.
                    bool isStrictlyInside =
                        transformedPoint.X >= (asSymbol.SymbolBounds.Left - asSymbol.Margin.Left) &&
                        transformedPoint.X <= (asSymbol.SymbolBounds.Right + asSymbol.Margin.Right);
                    if (isStrictlyInside) {
                        // Any symbol other than the comma is taken as the double dot and gets side
                        // RIGHT.
                        if (asSymbol == OperatorSymbols[0]) {
                            return new VisualMathNodeHitTestResult(this, Direction.NONE, Direction.LEFT, hitPoint);
                        } else {
                            return new VisualMathNodeHitTestResult(this, Direction.NONE, Direction.RIGHT, hitPoint);
                        }
                    }
                } else if (child == Operands[0] &&
                        transformedPoint.X <= child.AlignmentPoint.X + child.ActualWidth + child.Margin.Right &&
                        !child.HideSubTreeFromClicks) {
                    // Click is on the LHS operand. Return the math node at the point, recursing as needed.
                    return child.GetNodeAtPoint(transform.Transform(hitPoint));
                } else if (child == Operands[2] &&
                        transformedPoint.X > child.AlignmentPoint.X - child.Margin.Left &&
                        !child.HideSubTreeFromClicks) {
                    // Click is on the RHS operand. Return the math node at the point, recursing as needed
                    return child.GetNodeAtPoint(transform.Transform(hitPoint));
                } else if (transformedPoint.X >= child.AlignmentPoint.X - child.Margin.Left &&
                        transformedPoint.X <= child.AlignmentPoint.X + child.ActualWidth + child.Margin.Right &&
                        !child.HideSubTreeFromClicks) {
                    // The middle operand needs the point inside its own span with margins. The
                    // first operand checks only its right edge and the last operand only its left
                    // edge, so clicks beyond either end still reach them. Children are tested in
                    // order, and the first match wins.
                    return child.GetNodeAtPoint(transform.Transform(hitPoint));
                }
            }

            // A point that matches no child returns this node with no side.
            return new VisualMathNodeHitTestResult(this, Direction.NONE, Direction.NONE, hitPoint);
        }

        #endregion
    }

}
