/*
 * Lays out a binary operator across at least two lines: the first operand sits on top with a
 * wrapping sign after its last line, and the next line holds `fi` followed by the second operand,
 * which shares its baseline. MeasureStaticLayout splits the incoming top, bottom and horizontal
 * offsets between operands. Multiline operands receive them directly, while single-line operands
 * have them stored in the arrange fields. ComputeCurrentValues then derives line metrics and
 * overall size from the measured children. ArrangeStaticLayout must run after measuring, because
 * it reads those stored offsets and fills the positions used by the hit test and child-geometry
 * methods.
 */
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace Valbeza.Controls.Internal
{
    internal class VisualMultiLineWrappingBinaryOperatorNode : VisualVariantLineBinaryOperatorNode
    {
        /// <summary>
        /// Vertical and horizontal offsets applied when arranging each operand; MeasureStaticLayout
        /// sets them only for a single-line operand, while a multiline operand receives the
        /// incoming offsets itself.
        /// </summary>
        private double _firstNodeArrangeVoffset = 0;
        private double _secondNodeArrangeVoffset = 0;
        private double _firstNodeArrangeHoffset = 0;
        private double _secondNodeArrangeHOffset = 0;

        /// <summary>
        /// Positions computed in ArrangeStaticLayout and reused by the rectangle, hit-test and
        /// geometry methods.
        /// </summary>
        private Point _firstOperandTopLeft;
        private Point _secondOperandTopLeft;
        private Point _operatorTopLeft;
        private Point _wrappingSignTopLeft;

        public override bool IsMultiline
        {
            get { return true; }
        }

        #region Visuals

        private readonly VisualWrappingSign _wrappingSign;
        public VisualWrappingSign WrappingSign
        {
            get { return _wrappingSign; }
        }


        #endregion Visuals

        /// <summary>
        /// Empty until ArrangeStaticLayout computes it and reset at every measure, so a hit test
        /// between measure and arrange falls through to the base class.
        /// </summary>
        private Rect _wrappingSignHitRectangle = Rect.Empty;

        /// <summary>
        /// Initializes a new instance of the VisualMultiLineWrappingBinaryOperatorNode class
        /// </summary>
        /// <param name="opSymbol">The symbol that represents the operator</param>
        public VisualMultiLineWrappingBinaryOperatorNode(VisualSymbolNode opSymbol)
            : base(opSymbol)
        {
            // Adding the sign to Children lets it be measured, arranged and rendered with the
            // operands.
            _wrappingSign = new VisualWrappingSign();
            Children.Add(_wrappingSign);
        }

        /// <summary>
        /// Measure for normal regions.
        /// </summary>
        /// <param name="availableSize">Available space provided by parent.</param>
        /// <returns>The desired size for the given available size.</returns>
        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Baselines are recomputed from scratch in ComputeCurrentValues, and the hit rectangle
            // stays invalid until the next arrange.
            _topLineBaseline = 0;
            _effectiveBaseline = 0;
            _effectiveScriptBaseline = 0;
            _wrappingSignHitRectangle = Rect.Empty;

            InsureZeroOffsetsIfNeeded();

            // Only the outermost call sees a zero counter, so only that call increments it and
            // later resets it; nested measures leave it alone.
            bool measureCallFromRoot = (MeasureCallFromRoot == 0);
            if (measureCallFromRoot)
            {
                SetMeasureCallFromRoot(MeasureCallFromRoot + 1);
            }

            // Zero offsets from the parent mean this is the unshifted layout, so its cached values
            // are cleared here and stored again by ComputeCurrentValues.
            bool recreateZeroCache = (InTopLineVOffset == 0.0 && InBottomLineVOffset == 0.0 && InHOffset == 0.0);
            if (recreateZeroCache)
            {
                ClearZeroCache();
            }


            DebugTools.DevAssert(FirstVariantLineNode.MeasureCallFromRoot == 0 && SecondVariantLineNode.MeasureCallFromRoot == 0);
            // Children inherit the counter for the duration of this measure and are set back to
            // zero afterwards.
            SetMeasureCallFromRootOnChildren(MeasureCallFromRoot);

            // `fi` and the sign are measured before the operands because the width of `fi` becomes
            // the horizontal offset of the second operand.
            fi.MeasureMathNode(availableSize);
            WrappingSign.MeasureMathNode(availableSize);

            // A multiline first operand absorbs the parent's top-line offset itself; a single-line
            // one is shifted by this node when arranged.
            if (FirstVariantLineNode.IsMultiline)
            {
                FirstVariantLineNode.InTopLineVOffset = InTopLineVOffset;
                FirstVariantLineNode.InHOffset = InHOffset;
            }
            else
            {
                _firstNodeArrangeVoffset = InTopLineVOffset;
                _firstNodeArrangeHoffset = InHOffset;
            }

            // The second operand starts after `fi`, so its horizontal offset is `fi`'s width, e.g.
            // 12 when `fi` is 12 wide.
            if (SecondVariantLineNode.IsMultiline)
            {
                SecondVariantLineNode.InBottomLineVOffset = InBottomLineVOffset;
                SecondVariantLineNode.InHOffset = fi.DesiredSize.Width;
            }
            else
            {
                _secondNodeArrangeVoffset = InBottomLineVOffset;
                _secondNodeArrangeHOffset = fi.DesiredSize.Width;
            }

            // Row spacing separates the first operand's last line from the line holding `fi` and
            // the second operand.
            _secondNodeArrangeVoffset += VisualMatrixContents.GeneralRowSpacing;


            FirstMathNode.MeasureMathNode(availableSize);
            SecondMathNode.MeasureMathNode(availableSize);

            SetMeasureCallFromRootOnChildren(0);
            if (measureCallFromRoot)
            {
                SetMeasureCallFromRoot(0);
            }

            // Must follow the operand measures, since it reads their desired sizes and line
            // metrics.
            ComputeCurrentValues(recreateZeroCache);

            DebugTools.DevAssert(FirstMathNode.IsMeasureValid && SecondMathNode.IsMeasureValid);
            return new Size(_width, _height);
        }


        /// <summary>
        /// Derives top-line and bottom-line metrics, overall width, height and baselines from the
        /// measured children, so it is only valid after they were measured.
        /// </summary>
        protected void ComputeCurrentValues(bool recreateZeroCache)
        {
            if (FirstVariantLineNode.IsMultiline)
            {
                _tlhCurrent = FirstVariantLineNode.TopLineHeight;
                _topLineBaseline = FirstVariantLineNode.TopLineBaseLine;
                _tlwCurrent = FirstVariantLineNode.TopLineWidth;
            }
            else
            {
                _tlhCurrent = FirstMathNode.DesiredSize.Height + InTopLineVOffset;
                _topLineBaseline = FirstMathNode.TextBaselineY;
                _tlwCurrent = FirstMathNode.DesiredSize.Width + InHOffset;

                // For a single-line first operand the top line is also its last line, so the
                // trailing wrapping sign adds to its width.
                _tlwCurrent += WrappingSign.DesiredSize.Width;
            }
            if (SecondVariantLineNode.IsMultiline)
            {
                _blhCurrent = SecondVariantLineNode.BottomLineHeight;
                _blblCurrent = SecondVariantLineNode.BottomLineBaseLine;
                _blwCurrent = SecondVariantLineNode.BottomLineWidth;
            }
            else
            {
                _blhCurrent = SecondMathNode.DesiredSize.Height + InBottomLineVOffset;
                _blblCurrent = SecondMathNode.TextBaselineY + InBottomLineVOffset;
                _blwCurrent = SecondMathNode.DesiredSize.Width + fi.DesiredSize.Width;
            }

            // The first operand's last line ends with the wrapping sign, so that line's width
            // includes it.
            double firstOperandBottomLineWidth = 0;
            firstOperandBottomLineWidth =
                _firstNodeArrangeHoffset
                + FirstVariantLineNode.BottomLineWidth
                + WrappingSign.DesiredSize.Width
                ;

            _width = System.Math.Max(0.0,
                System.Math.Max(
                  System.Math.Max(FirstMathNode.DesiredSize.Width + _firstNodeArrangeHoffset, firstOperandBottomLineWidth),
                  SecondMathNode.DesiredSize.Width + _secondNodeArrangeHOffset)
                );

            _effectiveScriptBaseline = FirstMathNode.EffectiveScriptBaselineY;
            // The effective baseline lies on the bottom part, measured down through the first
            // operand and row spacing to the second operand's baseline; the script baseline
            // instead comes from the first operand.
            _effectiveBaseline = _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height + _secondNodeArrangeVoffset + SecondMathNode.EffectiveBaselineY;
            _height = _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height + _secondNodeArrangeVoffset + SecondMathNode.DesiredSize.Height;

            // Stores the values just computed as the zero-offset cache that was cleared during
            // measure.
            if (recreateZeroCache)
            {
                CacheZeroValues();
            }
        }


        /// <summary>
        /// Arrange for normal regions.
        /// </summary>
        /// <param name="finalSize">The final size that this element should use to arrange itself and its children.</param>
        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            _firstOperandTopLeft = new Point(_firstNodeArrangeHoffset, _firstNodeArrangeVoffset);
            FirstMathNode.ArrangeMathNode(new Rect(_firstOperandTopLeft, FirstMathNode.DesiredSize));

            // The sign follows the first operand's last line horizontally; vertically its text
            // baseline is aligned with that line's baseline, then shifted by the sign's YOffset.
            _wrappingSignTopLeft = new Point(
                _firstOperandTopLeft.X + FirstVariantLineNode.BottomLineWidth,
                _firstOperandTopLeft.Y + FirstVariantLineNode.TotalLinesHeightAboveBottom + FirstVariantLineNode.BottomLineBaseLine - WrappingSign.TextBaselineY + WrappingSign.YOffset);
            WrappingSign.ArrangeMathNode(new Rect(_wrappingSignTopLeft, WrappingSign.DesiredSize));
            _wrappingSignHitRectangle = ComputeWrappingSignRectangle();

            // Baseline of the operator line: below the first operand and row spacing, at the
            // second operand's top-line baseline.
            double operatorVoffset =
                _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height
                + _secondNodeArrangeVoffset
                + SecondVariantLineNode.TopLineBaseLine
                ;
            // `fi` starts at the left edge with its text baseline on the operator line, and the
            // second operand uses the same baseline so both sit on one line.
            _operatorTopLeft = new Point(
                0,
                operatorVoffset - fi.TextBaselineY);
            fi.ArrangeMathNode(new Rect(_operatorTopLeft, fi.DesiredSize));

            _secondOperandTopLeft = new Point(_secondNodeArrangeHOffset, operatorVoffset - SecondMathNode.TextBaselineY);
            SecondMathNode.ArrangeMathNode(new Rect(_secondOperandTopLeft, SecondMathNode.DesiredSize));

            _operatorExtendedRectangle = ComputeOperatorRectangle();

            // Returns the measured size rather than finalSize.
            return DesiredSize;
        }

        protected override bool HasFirstOperandAbove
        {
            get { return true; }
        }

        protected override bool HasFirstOperandAtLeft
        {
            get { return false; }
        }

        /// <summary>
        /// Covers `fi`'s column from the first operand's bottom down to the bottom of the second
        /// operand's top line.
        /// </summary>
        private Rect ComputeOperatorRectangle()
        {
            Point topLeft = new Point(_operatorTopLeft.X, _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height);
            Point bottomRight = new Point(_operatorTopLeft.X + fi.DesiredSize.Width, _secondOperandTopLeft.Y + SecondVariantLineNode.TopLineHeight);

            return new Rect(topLeft, bottomRight);
        }

        /// <summary>
        /// Spans the first operand's last-line height vertically and the sign's width horizontally.
        /// </summary>
        private Rect ComputeWrappingSignRectangle()
        {
            double top = _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height - FirstVariantLineNode.BottomLineHeight;
            double bottom = _firstNodeArrangeVoffset + FirstMathNode.DesiredSize.Height;

            double left = _wrappingSignTopLeft.X;
            double right = _wrappingSignTopLeft.X + WrappingSign.DesiredSize.Width;

            return new Rect(new Point(left, top), new Point(right, bottom));
        }

        /// <summary>
        /// A hit on the wrapping sign area returns this node.
        /// </summary>
        protected override VisualMathNode GetVisualMathNodeAtPoint(Point hitPoint)
        {
            // The test has no right-hand limit, and a top limit only when the first operand is
            // multiline, so for a single-line first operand any point above the rectangle's bottom
            // and right of its left edge returns this node.
            if (!_wrappingSignHitRectangle.IsEmpty &&
                hitPoint.Y < _wrappingSignHitRectangle.Bottom &&
                _wrappingSignHitRectangle.Left < hitPoint.X &&
                (!FirstVariantLineNode.IsMultiline || _wrappingSignHitRectangle.Top < hitPoint.Y))
            {
                return this;
            }

            return base.GetVisualMathNodeAtPoint(hitPoint);
        }

        protected override Geometry GetFirstChildRectangle()
        {
            Rect firstChildRectangle = new Rect(FirstMathNode.DesiredSize);
            firstChildRectangle.Offset(_firstOperandTopLeft.X, _firstOperandTopLeft.Y);

            // For a multiline first operand, the indented start of its top line, InHOffset wide,
            // belongs to preceding content and is cut out; otherwise a zero-size rectangle removes
            // nothing.
            Rect firstLineRectangle = FirstVariantLineNode.IsMultiline ? new Rect(0, 0, InHOffset, FirstVariantLineNode.TopLineHeight) : new Rect();

            return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(firstChildRectangle), new RectangleGeometry(firstLineRectangle));
        }

        protected override Geometry GetSecondChildRectangle()
        {
            IList<Rect> rectanglesToRemove = null;

            // A multiline second operand's area excludes the `fi` column on its top line and the
            // space right of its bottom line up to this node's width.
            if (SecondVariantLineNode.IsMultiline)
            {
                Rect firstLine = new Rect(0, 0, fi.DesiredSize.Width, SecondVariantLineNode.TopLineHeight);
                Rect bottomLine = new Rect(
                    SecondVariantLineNode.BottomLineWidth,
                    SecondVariantLineNode.TotalLinesHeightAboveBottom,
                    DesiredSize.Width - SecondVariantLineNode.BottomLineWidth,
                    SecondVariantLineNode.BottomLineHeight);

                rectanglesToRemove = new []{bottomLine, firstLine};
            }

            return GetOffsetAndExcludeRectangles(_secondOperandTopLeft, new Rect(SecondMathNode.DesiredSize), rectanglesToRemove);
        }

        /// <summary>
        /// Only the wrapping sign is reported as this node's top-line core element.
        /// </summary>
        public override IEnumerable<UIElement> CoreElementsTopLine
        {
            get
            {
                yield return WrappingSign;
            }
        }
    }
}
