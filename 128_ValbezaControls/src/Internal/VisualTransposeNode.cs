/*
 * Lays out a transpose marker, drawing the child expression with a small 'T' symbol to its right,
 * with the symbol sized by the script font ratio. Measure compares the operator's text baseline
 * with the child's script baseline and pushes the child down by any amount the operator reaches
 * above it. That push shifts the reported text baseline, effective baseline, alignment point and
 * height. Arrange places the child at the pushed offset and the operator at the top, just right of
 * the child.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal class VisualTransposeNode : VisualLinearUnaryNode
    {
        /// <summary>
        /// The vertical shift of the child, set in MeasureOverride and clamped to zero or more.
        /// </summary>
        private double _pushFirstOpDown;

        public VisualTransposeNode() : base(new VisualSymbolNode('T'), false)
        {
            SetOperatorFontProperties(OperatorElement.MathFormat);
            // The operator size is taken from this node's format scaled by the script ratio, and
            // HandleMathFormatChanged redoes it when that format changes.
            SetOperatorElementFontSize(MathFormat);
        }

        private void SetOperatorElementFontSize(IMathFormat mathFormat)
        {
            OperatorElement.MathFormat.FontSize = FontManager.GetScaledFontSize(mathFormat, FontConstants.ScriptFontSizeRatio);
        }

        public override double TextBaselineY
        {
            // This includes the push from the last measure, so it is only current after
            // MeasureOverride has run.
            get { return Child.TextBaselineY + _pushFirstOpDown; }
        }

        public override double EffectiveBaselineY
        {
            get { return Child.EffectiveBaselineY + _pushFirstOpDown; }
        }

        public override double EffectiveScriptBaselineY
        {
            get { return OperatorElement.EffectiveScriptBaselineY; }
        }

        #region Measure/Arrange

        protected override Size MeasureOverride(Size availableSize)
        {
            VisualMathNode child = Child;
            VisualMathNode op = OperatorElement;

            child.Measure(availableSize);

            op.Measure(availableSize);

            // Example: an operator baseline of 8 and a child script baseline of 5 give a push of
            // 3, while a child script baseline of 10 gives -3, which is clamped to 0.
            double operatorTallerThanChild = op.TextBaselineY - child.EffectiveScriptBaselineY;
            if (operatorTallerThanChild < 0)
            {
                operatorTallerThanChild = 0;
            }

            _pushFirstOpDown = operatorTallerThanChild;

            // Make sure the amount pushed down is greater than or equal to 0.

            if (_pushFirstOpDown < 0)
            {
                _pushFirstOpDown = 0;
            }

            // Set our baseline member.
            _alignmentPoint.Y = child.AlignmentPoint.Y + _pushFirstOpDown;


            // The height consumed by this composite node is the child height plus the amount pushed down.
            double height = child.DesiredSize.Height + _pushFirstOpDown;


            // The width consumed by this composite node is the sum of the child and operator widths.
            double width = child.DesiredSize.Width + op.DesiredSize.Width;

            FireMeasureOverideCompleted();

            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            VisualMathNode child = Child;
            VisualMathNode op = OperatorElement;
            // The child starts at the push offset, so when the push is 0 the child's top lines up
            // with the operator's top.
            child.Arrange(new Rect(new Point(0, _pushFirstOpDown), child.DesiredSize));
            op.Arrange(new Rect(new Point(child.DesiredSize.Width, 0), op.DesiredSize));

            return DesiredSize;
        }

        #endregion // Measure/Arrange

        public override void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
        {
            base.HandleMathFormatChanged(e);
            // After the base handling, the operator is rescaled so it follows font-size changes on
            // this node.
            SetOperatorElementFontSize(MathFormat);
        }
    }
}
