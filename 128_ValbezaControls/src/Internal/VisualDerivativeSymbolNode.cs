/*
 * Lays out a derivative prefix as a small fraction: the same symbol above and below a horizontal
 * bar, an optional order symbol raised to the right of the upper symbol, and a region right of the
 * lower symbol, described by BaseOperandsSize and BaseOperandsOffset, left for the operands.
 * Measure reads BaseOperandsSize and DerivativeSymbolVerticalOffset, sizes the bar to span the
 * lower symbol plus the operands, and publishes BaseOperandsOffset and the text baseline. Arrange
 * then places the four children from those same measured sizes. Replacing the order symbol
 * rebuilds the child list, and the Geometry property gathers the children's outlines into one
 * group in this node's coordinates.
 */
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal {
    internal class VisualDerivativeSymbolNode : VisualMathNode, IGeometryProvider {
        /// <summary>
        /// Gap kept above and below the bar; it is counted twice in the operands' vertical offset
        /// and once in the baseline.
        /// </summary>
        private const double FRACTIONBAR_VERTICAL_PADDING = 2.0;
        /// <summary>
        /// Extra bar length on each side, so the bar is offered 4 units more than the lower symbol
        /// plus the operands.
        /// </summary>
        private const double FRACTIONBAR_SIDE_OVERHANG = 2.0;

        /// <summary>
        /// Text baseline computed in MeasureStaticLayout; it reads 0 until the first measure.
        /// </summary>
        private double _baseline;

        private HorizontalFence _fractionBar;
        private VisualSymbolNode _upperDerivativeSymbol;
        private VisualSymbolNode _lowerDerivativeSymbol;
        /// <summary>
        /// Replaced, not mutated, by CopyToOrderSymbol; it starts as a spacer so the layout has an
        /// order slot even when there is no order.
        /// </summary>
        private VisualSymbolNode _orderSymbol;

        public VisualDerivativeSymbolNode(char? derivativeSymbol) {
            // A null symbol fails the development assertion and falls back to 'd'; the one
            // character is used for both the upper and the lower symbol.
            char symbol = DebugTools.DevAssert(derivativeSymbol != null).Passed ? derivativeSymbol.Value : 'd';

            _fractionBar = new HorizontalFence('―');
            _upperDerivativeSymbol = new VisualSymbolNode(symbol);
            _lowerDerivativeSymbol = new VisualSymbolNode(symbol);
            _orderSymbol = new VisualSpacer();

            InitializeChildren();
        }

        #region Properties

        /// <summary>
        /// The full measured height, so the bottom edge of the node serves as its baseline.
        /// </summary>
        public override double EffectiveBaselineY {
            get { return DesiredSize.Height; }
        }

        /// <summary>
        /// The script baseline sits at the top edge.
        /// </summary>
        public override double EffectiveScriptBaselineY {
            get { return 0.0; }
        }

        // BaselineY, slightly different that EffectiveBaselineY - It determines the location of
        // the actual text baseline (used for text alignment)
        public override double TextBaselineY {
            get { return _baseline; }
        }

        /// <summary>
        /// Extra space added above the upper symbol and again above the lower symbol and the
        /// operands; both measure and arrange read it.
        /// </summary>
        public double DerivativeSymbolVerticalOffset { get; set; }

        /// <summary>
        /// Read by measure and arrange but never set here, so it must hold the operands' size
        /// before measure runs.
        /// </summary>
        public Size BaseOperandsSize { get; set; }

        /// <summary>
        /// Written by MeasureStaticLayout; it is the top-left corner of the operand region in this
        /// node's coordinates.
        /// </summary>
        public Point BaseOperandsOffset { get; set; }

        #endregion

        /// <summary>
        /// Points left of the node give a caret to the left with no entry direction; points left of
        /// or above the operand region, and above the bottom edge, also resolve to this node;
        /// anything else yields null. With BaseOperandsOffset (14, 23), (20, 10) returns this node
        /// and (20, 30) returns null.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint) {
            if (hitPoint.X < 0) {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Left, hitPoint);
            }
            if (hitPoint.X < BaseOperandsOffset.X || hitPoint.Y < BaseOperandsOffset.Y) {
                if (hitPoint.Y < ActualHeight) {
                    return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Left, hitPoint);
                }
            }
            return null;
        }

        #region Rendering

        public Geometry Geometry {
            get {
                // Each child's geometry is in its own coordinates, so it gets a translation to the
                // child's position relative to this node, shifted by this node's own VisualOffset.
                Geometry fractionBarGeometry = _fractionBar.Geometry;
                Geometry upperSymbolGeometry = _upperDerivativeSymbol.Geometry;
                Geometry lowerSymbolGeometry = _lowerDerivativeSymbol.Geometry;
                Geometry orderSymbolGeometry = _orderSymbol.Geometry;

                // Reposition them based on their visual location
                Point fractionBarOffset = _fractionBar.TransformToAncestor(this).Transform(new Point(VisualOffset.X, VisualOffset.Y));
                fractionBarGeometry.Transform = new TranslateTransform(fractionBarOffset.X, fractionBarOffset.Y);

                Point upperFencedOperandOffset = _upperDerivativeSymbol.TransformToAncestor(this).Transform(new Point(VisualOffset.X, VisualOffset.Y));
                upperSymbolGeometry.Transform = new TranslateTransform(upperFencedOperandOffset.X, upperFencedOperandOffset.Y);

                Point lowerOffset = _lowerDerivativeSymbol.TransformToAncestor(this).Transform(new Point(VisualOffset.X, VisualOffset.Y));
                lowerSymbolGeometry.Transform = new TranslateTransform(lowerOffset.X, lowerOffset.Y);

                // The order geometry is translated only when it has content; an empty one is still
                // added to the group as it is.
                if (!orderSymbolGeometry.IsEmpty()) {
                    Point innerOffset = _orderSymbol.TransformToAncestor(this).Transform(new Point(VisualOffset.X, VisualOffset.Y));
                    orderSymbolGeometry.Transform = new TranslateTransform(innerOffset.X, innerOffset.Y);
                }

                // Geometries go into the group in the same order as the visual children: bar,
                // upper, lower, order.
                GeometryGroup renderGeometry = new GeometryGroup();

                renderGeometry.Children.Add(fractionBarGeometry);
                renderGeometry.Children.Add(upperSymbolGeometry);
                renderGeometry.Children.Add(lowerSymbolGeometry);
                renderGeometry.Children.Add(orderSymbolGeometry);

                return renderGeometry;
            }
        }

        /// <summary>
        ///     Create a bunch of visual elements for our real visual children to wrap
        /// </summary>
        private void InitializeChildren() {
            // Clearing first lets this run again after _orderSymbol is replaced, dropping the old
            // order node so only the current four remain.
            Children.Clear();
            // The font size is set before the order node is added, so a freshly created order
            // symbol starts at script size.
            SetOrderSymbolFontSize(MathFormat);
            Children.Add(_fractionBar);
            Children.Add(_upperDerivativeSymbol);
            Children.Add(_lowerDerivativeSymbol);
            Children.Add(_orderSymbol);
        }

        #endregion

        #region Measure, Arrange

        /// <summary>
        /// Scales the given format's font size by the script ratio and writes it into the order
        /// symbol's own format, leaving the other children at full size.
        /// </summary>
        private void SetOrderSymbolFontSize(IMathFormat format) {
            _orderSymbol.MathFormat.FontSize = VisualMathNode.FontManager.GetScaledFontSize(
                                                   format, FontConstants.ScriptFontSizeRatio);
        }

        /// <summary>
        /// Applies only to the current order instance; CopyToOrderSymbol creates a new one, so this
        /// must be called again after it.
        /// </summary>
        public void SetOrderSymbolShowOperatorOnlyWhenActive(bool show) {
            _orderSymbol.ShowOperatorOnlyWhenActive = show;
        }

        protected override Size MeasureStaticLayout(Size availableSize) {
            // Children get unlimited space, so their desired sizes are their natural sizes.
            _upperDerivativeSymbol.MeasureMathNode(
                new Size(double.PositiveInfinity, double.PositiveInfinity));
            _lowerDerivativeSymbol.MeasureMathNode(
                new Size(double.PositiveInfinity, double.PositiveInfinity));
            _orderSymbol.MeasureMathNode(
                new Size(double.PositiveInfinity, double.PositiveInfinity));

            // The bar is offered the lower symbol plus the operands plus the overhang on both
            // sides, e.g. 8 + 30 + 4 = 42.
            _fractionBar.MeasureMathNode(new Size(
                    _lowerDerivativeSymbol.DesiredSize.Width + BaseOperandsSize.Width + 2 * FRACTIONBAR_SIDE_OVERHANG,
                    double.PositiveInfinity));

            // Operands start right of the lower symbol; vertically they sit below the upper
            // symbol, bar, both paddings and both vertical offsets.
            BaseOperandsOffset = new Point(
                FRACTIONBAR_SIDE_OVERHANG + _lowerDerivativeSymbol.DesiredSize.Width,
                    this.DerivativeSymbolVerticalOffset +
                    _upperDerivativeSymbol.DesiredSize.Height +
                    _fractionBar.DesiredSize.Height + 2 * FRACTIONBAR_VERTICAL_PADDING +
                    this.DerivativeSymbolVerticalOffset);

            // The baseline runs through the middle of the bar, less the font's baseline
            // adjustment. With offset 3, upper height 12 and bar height 1 it is 3 + 12 + 2 + 0.5 =
            // 17.5 minus the adjustment, while BaseOperandsOffset.Y is 3 + 12 + 1 + 4 + 3 = 23.
            _baseline = this.DerivativeSymbolVerticalOffset + _upperDerivativeSymbol.DesiredSize.Height +
                        FRACTIONBAR_VERTICAL_PADDING + _fractionBar.DesiredSize.Height / 2.0 -
                        Font.BaselineAdjustment;

            // BaseOperandsSize.Height includes the order's lift, which BaseOperandsOffset.Y already
            // holds, so the lift is counted once.
            return new Size(_fractionBar.DesiredSize.Width,
                BaseOperandsOffset.Y + BaseOperandsSize.Height - this.DerivativeSymbolVerticalOffset);
        }

        /// <summary>
        /// Returns DesiredSize whatever finalSize is; each position is recomputed from measured
        /// sizes and has to stay consistent with BaseOperandsOffset.
        /// </summary>
        protected override Size ArrangeStaticLayout(Size finalSize) {
            double width = _fractionBar.DesiredSize.Width;

            // The upper symbol and the order symbol are centred together over the bar width,
            // starting at DerivativeSymbolVerticalOffset.
            Point upperSymbolOffset = new Point(
                (width - _upperDerivativeSymbol.DesiredSize.Width - _orderSymbol.DesiredSize.Width) / 2.0,
                    DerivativeSymbolVerticalOffset);
            Point fractionBarOffset = new Point(
                0.0,
                upperSymbolOffset.Y + _upperDerivativeSymbol.DesiredSize.Height + FRACTIONBAR_VERTICAL_PADDING);
            // When the bar's desired width equals the 42-style width it was offered, centring puts
            // the lower symbol at X = 2, ending at BaseOperandsOffset.X, and its Y works out to
            // BaseOperandsOffset.Y, so the lower symbol and the operands share a top edge.
            Point lowerSymbolOffset = new Point(
                (width - _lowerDerivativeSymbol.DesiredSize.Width - BaseOperandsSize.Width) / 2.0,
                fractionBarOffset.Y + _fractionBar.DesiredSize.Height +
                FRACTIONBAR_VERTICAL_PADDING + DerivativeSymbolVerticalOffset);
            // The order symbol sits just right of the upper symbol at the top edge, higher than
            // the upper symbol by DerivativeSymbolVerticalOffset.
            Point orderSymbolOffset = new Point(
                upperSymbolOffset.X + _upperDerivativeSymbol.DesiredSize.Width,
                0.0);

            _fractionBar.ArrangeMathNode(new Rect(fractionBarOffset, _fractionBar.DesiredSize));
            _upperDerivativeSymbol.ArrangeMathNode(new Rect(upperSymbolOffset, _upperDerivativeSymbol.DesiredSize));
            _lowerDerivativeSymbol.ArrangeMathNode(new Rect(lowerSymbolOffset, _lowerDerivativeSymbol.DesiredSize));
            _orderSymbol.ArrangeMathNode(new Rect(orderSymbolOffset, _orderSymbol.DesiredSize));

            return DesiredSize;
        }
        #endregion

        /// <summary>
        /// Text nodes keep their text and identifier nodes their identifier string; any other
        /// operand, null included, leaves only a spacer. The new node is not yet a child, so
        /// InitializeChildren must follow to add it and give it script font size.
        /// </summary>
        public void CopyToOrderSymbol(VisualMathNode orderOperand) {
            if (orderOperand is VisualTextNode) {
                _orderSymbol = new VisualSymbolNode(((VisualTextNode)orderOperand).Text);
            } else if (orderOperand is VisualIdNode) {
                _orderSymbol = new VisualSymbolNode((((VisualIdNode)orderOperand).Identifier).ToString());
            } else {
                _orderSymbol = new VisualSpacer();
            }

            InitializeChildren();
        }

        public override void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e) {
            base.HandleMathFormatChanged(e);

            // The order font size is derived from this node's format, so it is recomputed whenever
            // that format changes.
            SetOrderSymbolFontSize(MathFormat);
        }
    }
}
