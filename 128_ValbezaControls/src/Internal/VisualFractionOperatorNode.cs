using System.Windows;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;
using static System.Math;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Fraction layout: the numerator goes above a horizontal bar and the denominator below it,
    /// each centred. The bar extends past the wider operand by an overhang on both sides.
    /// </summary>
    internal class VisualFractionOperatorNode : VisualBinaryOperatorNode, IVisualNode, IVisualBinaryOperatorNode
    {
        #region Constants

        /// <summary>
        /// These are default widths in device-independent units. The overhang applies to each side
        /// of the bar. The pad is the gap between the bar and each operand.
        /// </summary>
        private const double DEFAULT_SIDE_OVERHANG = 2.4;
        private const double DEFAULT_FRACTION_BAR_VERTICAL_PAD = 2.4;

        #endregion Constants

        #region Fields

        private double _textBaselineY;

        private readonly HorizontalFence _fractionBar = new HorizontalFence('―');

        #endregion Fields

        /// <summary>
        /// This is registered under the name "SideOverhang", not the field name. The name is needed
        /// to style or bind it.
        /// </summary>
        internal static readonly DependencyProperty StaticFractionOverhangProperty =
            DependencyProperty.Register(
                "SideOverhang",
                typeof(double),
                typeof(VisualFractionOperatorNode),
                new FrameworkPropertyMetadata(DEFAULT_SIDE_OVERHANG, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        internal static readonly DependencyProperty StaticFractionBarVerticalPadProperty =
            DependencyProperty.Register(
                "StaticFractionBarVerticalPad",
                typeof(double),
                typeof(VisualFractionOperatorNode),
                new FrameworkPropertyMetadata(DEFAULT_FRACTION_BAR_VERTICAL_PAD, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public VisualFractionOperatorNode()
        {
            Children.Add(_fractionBar);

            // A one-way binding to the application setting, so that a change to the margin
            // remeasures every fraction.
            System.Windows.Data.Binding binding = new System.Windows.Data.Binding(nameof(MathcadSettings.FractionBarVerticalMargin))
                                                  {
                                                      Source =
                                                          MathcadSettings.Instance,
                                                      Mode =
                                                          System.Windows.Data
                                                                .BindingMode.OneWay,
                                                      NotifyOnSourceUpdated = true
                                                  };
            System.Windows.Data.BindingOperations.SetBinding(
                this,
                StaticFractionBarVerticalPadProperty,
                binding);
        }

        #region IMathNode Interface

        public override IVisualMathNode Operator => _fractionBar;

        public override VisualMathNode OperatorElement => _fractionBar;

        public override double TextBaselineY => _textBaselineY;

        /// <summary>
        /// The baseline offset is taken from the denominator position that DenominatorY computes.
        /// </summary>
        public override double EffectiveBaselineY => SecondOperand.EffectiveBaselineY + DenominatorY();

        public override double EffectiveScriptBaselineY => FirstOperand.EffectiveScriptBaselineY;

        #endregion IMathNode Interface

        #region Private Methods

        private double FractionOverhang => (double) GetValue(StaticFractionOverhangProperty);

        private double FractionBarVerticalPad => (double) GetValue(StaticFractionBarVerticalPadProperty);

        #endregion Private Methods


        #region Protected Methods

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Measure the operands with no width constraint.
            FirstMathNode.MeasureMathNode(WpfUtils.SizeInfinity);
            SecondMathNode.MeasureMathNode(WpfUtils.SizeInfinity);

            // Calculate the desired size of this node.
            _textBaselineY = FirstMathNode.DesiredSize.Height + FractionBarVerticalPad - Font.BaselineAdjustment;

            // The total height is numerator plus denominator plus one pad above the bar and one
            // below. The bar's own height is not added, because the bar is centred on the gap
            // between the two pads.
            double height = FirstMathNode.DesiredSize.Height +
                            SecondMathNode.DesiredSize.Height +
                            2 * FractionBarVerticalPad;

            // For example, with operands 20 and 12 wide and an overhang of 2.4, the width is 24.8.
            double width = Max(FirstMathNode.DesiredSize.Width, SecondMathNode.DesiredSize.Width) +
                           2 * FractionOverhang;

            // The bar is measured only after the width is known, because it has to stretch across
            // the full fraction.
            _fractionBar.MeasureMathNode(new Size(width, double.PositiveInfinity));

            return new Size(width, height);
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // Arrange the operands and the portion of the frame that they fill.
            double centerX = DesiredSize.Width / 2;

            Point numeratorTopLeft = new Point(
                centerX - FirstMathNode.DesiredSize.Width / 2,
                0);

            // The bar is centred vertically on the line one pad below the numerator.
            Point fractionBarTopLeft = new Point(
                0,
                FirstMathNode.DesiredSize.Height + FractionBarVerticalPad - _fractionBar.DesiredSize.Height / 2);

            Point denominatorTopLeft = new Point(
                centerX - SecondMathNode.DesiredSize.Width / 2,
                FirstMathNode.DesiredSize.Height + 2 * FractionBarVerticalPad);

            FirstMathNode.ArrangeMathNode(new Rect(numeratorTopLeft, FirstMathNode.DesiredSize));
            _fractionBar.ArrangeMathNode(new Rect(fractionBarTopLeft, _fractionBar.DesiredSize));
            SecondMathNode.ArrangeMathNode(new Rect(denominatorTopLeft, SecondMathNode.DesiredSize));

            return DesiredSize;
        }

        /// <summary>
        /// Uses FirstOperand in the calculation and leaves out the bar height, as the layout in
        /// ArrangeStaticLayout does.
        /// </summary>
        private double DenominatorY()
        {
            VisualMathNode denominator = FirstOperand;
            return denominator.DesiredSize.Height + 2 * FractionBarVerticalPad;
        }

        #endregion Protected Methods

        public override Rect ScreenInkBounds => _fractionBar.ScreenInkBounds;

        #region HitTest Methods

        internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Get a hit point relative to the fraction bar that ignores the effect of baseline alignment.
            Point barHitPoint = TransformToDescendant(_fractionBar).Transform(hitPoint);

            // If the hit point is to the left of the fraction bar, return a hit test result indicating that the
            // fraction bar is hit on its left side.
            if (barHitPoint.X < 0)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);
            }

            // If the hit point is to the right of the fraction bar, return a hit test result indicating that the
            // fraction bar is hit on its right side.
            if (barHitPoint.X > ActualWidth)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);
            }

            // If the hit point is within the height of the fraction bar, return a hit test result indicating that
            // the fraction bar is hit.
            if (barHitPoint.Y >= 0 && barHitPoint.Y <= _fractionBar.ActualHeight)
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }

            // If the hit point is above the top of the fraction bar, delegate to the numerator to perform the
            // hit test.
            if (barHitPoint.Y < 0)
            {
                var transformer = TransformToDescendant(FirstMathNode);
                return FirstMathNode.GetNodeAtPoint(transformer.Transform(hitPoint));
            }

            // Otherwise, delegate to the denominator to perform the hit test.
            var denominatorTransformer = TransformToDescendant(SecondMathNode);
            return SecondMathNode.GetNodeAtPoint(denominatorTransformer.Transform(hitPoint));
        }

        #endregion HitTest Methods
    }
}
