/*
 * Lays out a power: the base operand, the exponent raised to its right, and a caret glyph near the
 * join. Measure pushes the base down so the exponent's baseline meets the base's script baseline,
 * and stores that push in a shared field that arrange reuses. Hit testing works in the caret's
 * coordinates and either claims the point or hands it down to the base or the exponent.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal {
    internal class VisualExponentNode : VisualSuperscriptBinaryNode<VisualExponentSymbolNode> {
        public VisualExponentNode()
            : base() {
        }

        /// <summary>
        /// Optional vertical shift of the exponent and caret; it defaults to 0 and only
        /// ArrangeOverride reads it. A change remeasures and rearranges this node and its parent.
        /// </summary>
        private static DependencyProperty VerticalAdjustProperty =
            DependencyProperty.Register("VerticalAdjust",
                                        typeof(double), typeof(VisualExponentNode),
                                        new FrameworkPropertyMetadata(0.0,
                                                   FrameworkPropertyMetadataOptions.AffectsMeasure |
                                                   FrameworkPropertyMetadataOptions.AffectsArrange |
                                                   FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                                                   FrameworkPropertyMetadataOptions.AffectsParentArrange));


        /// <summary>
        /// Gap between the base and the exponent; the caret is pulled the same amount left over the
        /// base's right edge.
        /// </summary>
        private const double PAD = 1.0;

        protected override Size MeasureOverride(Size availableSize) {
            VisualMathNode operand1 = FirstMathNode;
            VisualMathNode operand2 = SecondMathNode;

            operand1.Measure(availableSize);
            operand2.Measure(availableSize);
            _operator.Measure(availableSize);

            // Exponent EffectiveBaselineY 8 and base script baseline 3 push the base down 5, so
            // the node is 5 taller than the base; a negative difference moves the base up.
            _pushFirstOpDown = operand2.EffectiveBaselineY - operand1.EffectiveScriptBaselineY;

            // The alignment point follows the base down.
            _alignmentPoint.Y = operand1.AlignmentPoint.Y + _pushFirstOpDown;

            double height = operand1.DesiredSize.Height + _pushFirstOpDown;
            // Width is the base plus whichever reaches farther: the exponent after the gap, or the
            // caret starting PAD before the base's edge. Base 10, exponent 6, caret 4 gives 10 +
            // max(7, 3) = 17.
            double width = operand1.DesiredSize.Width + Math.Max(operand2.DesiredSize.Width + PAD, _operator.DesiredSize.Width - PAD);

            // The completion notice fires only after the push and alignment point are set.
            FireMeasureOverideCompleted();

            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize) {
            VisualMathNode operand1 = FirstMathNode;
            VisualMathNode operand2 = SecondMathNode;

            // Read here and not in measure, so a non-zero value shifts the exponent and caret
            // without changing the measured height.
            double verticalAdjust = (double)GetValue(VerticalAdjustProperty);

            operand1.Arrange(new Rect(new Point(0.0, _pushFirstOpDown),
                                      operand1.DesiredSize));
            operand2.Arrange(new Rect(new Point(operand1.DesiredSize.Width + PAD, verticalAdjust),
                                      operand2.DesiredSize));
            // The caret's top goes at the exponent's baseline less the glyph gap, plus PAD and the
            // adjustment.
            _operator.Arrange(new Rect(new Point(operand1.DesiredSize.Width - PAD, operand2.EffectiveBaselineY - _operator.GlyphGap + PAD + verticalAdjust),
                                       _operator.DesiredSize));

            return DesiredSize;
        }

        /// <summary>
        /// Branches are checked in order and the first match wins, using the point translated into
        /// the operator's coordinates. Inside the glyph, or matching no branch, resolves to this
        /// node; beyond the right edge at or below the glyph top gives a caret to the right; left
        /// of the glyph goes to the base; above the glyph's height or right of it goes to the
        /// exponent.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint) {
            Rect symbolBounds;

            VisualSymbolNode opSymbol = OperatorElement as VisualSymbolNode;
            if (opSymbol != null) {
                symbolBounds = opSymbol.SymbolBounds;
            } else {
                // Without a symbol node, the whole operator rectangle at its origin serves as the
                // glyph bounds.
                symbolBounds = new Rect(new Size(OperatorElement.Width, OperatorElement.Height));
            }

            Point hitPointInOp = TransformToDescendant(OperatorElement).Transform(hitPoint);

            if (symbolBounds.Contains(hitPointInOp)) {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Left, hitPoint);
            } else if (hitPoint.X > ActualWidth && hitPointInOp.Y >= symbolBounds.Top) {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.Left, hitPoint);
            } else if (hitPointInOp.X < symbolBounds.Left) {
                GeneralTransform t = this.TransformToDescendant(FirstMathNode);
                return FirstMathNode.GetNodeAtPoint(t.Transform(hitPoint));
            } else if (hitPointInOp.Y < symbolBounds.Height || hitPointInOp.X > symbolBounds.Right) {
                GeneralTransform t = this.TransformToDescendant(SecondMathNode);
                return SecondMathNode.GetNodeAtPoint(t.Transform(hitPoint));
            } else {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Left, hitPoint);
            }
        }
    }
}
