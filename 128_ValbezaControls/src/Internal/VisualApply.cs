/*
 * Shows a function application as two operands side by side, function first, aligned on a common
 * text baseline. Measure adds up the operands' widths and takes the largest baseline and the
 * largest depth below it. Arrange lays the operands out left to right from x = 0. Hit testing
 * sends a point to one operand according to its x position.
 */
using System;
using System.Windows;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A function applied to its arguments: the function (slot 0) and, right after it on the same
    /// baseline, the arguments in their parentheses (slot 1).
    /// </summary>
    internal class VisualApply : VisualMathNode, IVisualApply
    {
        /// <summary>
        /// Slot 0 is the function and slot 1 the arguments. Either may be null, and a null slot is
        /// skipped in layout and hit testing.
        /// </summary>
        private readonly VisualMathNode[] _operands = new VisualMathNode[2];
        private double _baseline;
        private double _effectiveBaseline;

        public VisualMathNode Function => _operands[0];

        public VisualMathNode Arguments => _operands[1];

        public override IVisualMathNode this[int index]
        {
            get => _operands[index];
            set
            {
                // The old operand leaves Children before the new one is added, so each slot owns
                // at most one child element.
                if (_operands[index] != null)
                {
                    Children.Remove(_operands[index]);
                }
                _operands[index] = (VisualMathNode)value;
                if (value != null)
                {
                    Children.Add((UIElement)value);
                }
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// This node has no parts of its own for the caret to visit.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts => new IVisualMathNode[0];

        public override double TextBaselineY => _baseline;

        public override double EffectiveBaselineY => _effectiveBaseline;

        /// <summary>
        /// The higher of the two script baselines (the smaller y); a missing operand counts as 0.
        /// </summary>
        public override double EffectiveScriptBaselineY => Math.Min(Function?.EffectiveScriptBaselineY ?? 0, Arguments?.EffectiveScriptBaselineY ?? 0);

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            _baseline = 0;
            _effectiveBaseline = 0;
            double width = 0, depth = 0;
            foreach (var operand in _operands)
            {
                if (operand == null)
                {
                    continue;
                }
                operand.MeasureMathNode(Valbeza.Wpf.WpfUtils.SizeInfinity);
                width += operand.DesiredSize.Width;
                _baseline = Math.Max(_baseline, operand.TextBaselineY);
                _effectiveBaseline = Math.Max(_effectiveBaseline, operand.EffectiveBaselineY);
                depth = Math.Max(depth, operand.DepthBelowBaseline);
            }
            // Height is the deepest baseline plus the deepest descent. For example, baselines 10
            // and 14 with depths 3 and 6 give 14 + 6 = 20. With no operands the size is zero.
            return new Size(width, _baseline + depth);
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            double x = 0;
            foreach (var operand in _operands)
            {
                if (operand != null)
                {
                    // The value returned by ArrangeChild advances x, so the arguments start where
                    // the function ends.
                    x += ArrangeChild(operand, x);
                }
            }
            return DesiredSize;
        }

        /// <summary>
        /// The function takes the points left of the arguments, the arguments the others.
        /// </summary>
        internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Points at or right of the function's width go to the arguments. With no function
            // that width is 0, so the arguments take every point.
            var target = Arguments != null && hitPoint.X >= (Function?.DesiredSize.Width ?? 0) ? Arguments : Function;
            if (target == null || HideSubTreeFromClicks)
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }
            return target.GetNodeAtPoint(TransformToDescendant(target).Transform(hitPoint));
        }
    }
}
