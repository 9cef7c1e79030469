/*
 * Lays out a binary operator whose operands can each wrap over several lines. The first operand's
 * last line, fi and the second operand's first line are joined into one shared row.
 * MeasureStaticLayout measures the operands and derives vertical and horizontal offsets from their
 * line metrics. It passes these offsets into the multiline operands, remeasures them and stores
 * the rest in fields. ArrangeStaticLayout and the child geometry methods read those fields, so
 * they rely on a measure having run first. A MeasureCallFromRoot counter tracks nesting so that
 * only shallow calls do the unconstrained first measure, and ComputeCurrentValues then publishes
 * this node's own line metrics.
 */
using Valbeza.EquationEditor;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    internal class VisualMultiLineAligningBinaryOperatorNode : VisualVariantLineBinaryOperatorNode
    {
        public VisualMultiLineAligningBinaryOperatorNode(VisualSymbolNode opSymbol)
            : base(opSymbol)
        {
        }

        /// <summary>
        /// Cached on first read: the node is multiline when either operand's variant line node is.
        /// </summary>
        private bool? _isMultiline;
        public override bool IsMultiline
        {
            get
            {
                return (_isMultiline ?? (_isMultiline = FirstVariantLineNode.IsMultiline || SecondVariantLineNode.IsMultiline)).Value;
            }
        }

        /// <summary>
        /// Derives this node's line metrics from the children's. With no multiline operand,
        /// everything sits on one row, so for example top line width = 20 + 6 + 30 = 56 for the
        /// first node, fi and the second node.
        /// </summary>
        protected void ComputeCurrentValues(bool recreateZeroCache)
        {
            _tlwCurrent = FirstVariantLineNode.IsMultiline
                ? FirstVariantLineNode.TopLineWidth
                :
                SecondVariantLineNode.IsMultiline
                ? SecondVariantLineNode.TopLineWidth
                : FirstMathNode.DesiredSize.Width + fi.DesiredSize.Width + SecondMathNode.DesiredSize.Width;

            // When the second operand is single-line, it sits on the first operand's last line, so
            // the bottom baseline is the larger of the two.
            _blblCurrent = SecondVariantLineNode.IsMultiline
                ? SecondVariantLineNode.BottomLineBaseLine
                : Math.Max(FirstVariantLineNode.BottomLineBaseLine, SecondMathNode.TextBaselineY);

            // Example with a single-line second operand: a first bottom line of 15, fi 6 and a
            // second node of 30 give 51.
            _blwCurrent = SecondVariantLineNode.IsMultiline
                ? SecondVariantLineNode.BottomLineWidth
                : FirstVariantLineNode.BottomLineWidth + fi.DesiredSize.Width + SecondMathNode.DesiredSize.Width;

            // With only the second operand multiline, the top line is the row they share. Its
            // height is the larger of the first's bottom line height and the second's top line
            // height shifted by the baseline difference.
            _tlhCurrent = FirstVariantLineNode.IsMultiline
                ? FirstVariantLineNode.TopLineHeight
                : SecondVariantLineNode.IsMultiline
                  ? Math.Max(FirstVariantLineNode.BottomLineHeight, CurrentBaseLine - SecondVariantLineNode.TopLineBaseLine + SecondVariantLineNode.TopLineHeight)
                  : TotalHeight;

            _blhCurrent = SecondVariantLineNode.IsMultiline
                ? SecondVariantLineNode.BottomLineHeight
                : FirstVariantLineNode.IsMultiline
                  ? Math.Max(FirstVariantLineNode.BottomLineHeight, SecondVariantLineNode.TopLineHeight + (CurrentBaseLine - SecondVariantLineNode.TopLineBaseLine))
                  : TotalHeight;

            // An invalid metric only raises a development assertion; the values are kept.
            if
            (!(_tlwCurrent.IsValid() && _blblCurrent.IsValid() && _blwCurrent.IsValid() && _tlhCurrent.IsValid() && _blhCurrent.IsValid() && _topLineBaseline.IsValid()))
            {
                DebugTools.DevAssert(false);
            }

            // MeasureStaticLayout passes true only on a first measure, when all incoming offsets
            // are zero.
            if (recreateZeroCache)
            {
                CacheZeroValues();
            }
        }

        /// <summary>
        /// Takes the first operand's top baseline when it wraps; otherwise it takes the larger
        /// baseline of the two pieces that form the top row.
        /// </summary>
        private double ComputeTopLineBaseLine()
        {
            return FirstVariantLineNode.IsMultiline ? FirstVariantLineNode.TopLineBaseLine : (SecondVariantLineNode.IsMultiline ? Math.Max(FirstMathNode.TextBaselineY, SecondVariantLineNode.TopLineBaseLine) : Math.Max(FirstMathNode.TextBaselineY, SecondMathNode.TextBaselineY));
        }

        /// <summary>
        /// Baseline of the shared row where the first's last line meets the second's first line.
        /// For example, 12 and 9 give 12.
        /// </summary>
        private double CurrentBaseLine
        {
            get
            {
                double res = Math.Max(FirstVariantLineNode.BottomLineBaseLine, SecondVariantLineNode.TopLineBaseLine);
                return res;
            }
        }
        /// <summary>
        /// Horizontal distance from the start of the first operand's last line to where the second
        /// operand begins.
        /// </summary>
        private double FirstNodeAndOperandWidth
        {
            get
            {
                return FirstVariantLineNode.BottomLineWidth + fi.DesiredSize.Width;
            }
        }

        /// <summary>
        /// These offsets are written during measure and read by arrange and by the geometry
        /// methods.
        /// </summary>
        private double _secondArgumentVOffsetForArrange;
        private double _firstArgumentVOffsetForArrange;
        private double _secondArgumentHOffsetForArrange;
        private double _selfHoffsetForArrange;

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            _topLineBaseline = 0.0;
            _effectiveBaseline = 0.0;
            _effectiveScriptBaseline = 0.0;

            // All incoming offsets zero means no parent has positioned this node yet, which is
            // treated as the first measure.
            bool firstMeasure = InTopLineVOffset == 0 && InBottomLineVOffset == 0 && InHOffset == 0;

            DebugTools.DevAssert(FirstVariantLineNode.MeasureCallFromRoot == 0 && SecondVariantLineNode.MeasureCallFromRoot == 0);

            // Sets up the children's cached zero-offset values before any of them are read.
            InsureZeroOffsetsIfNeeded();

            // A call made while the counter is 0 is the root: it raises the counter for the
            // duration of this measure and resets it to 0 at the end.
            var iAmTheRoot = MeasureCallFromRoot == 0;
            if (iAmTheRoot)
            {
                SetMeasureCallFromRoot(MeasureCallFromRoot + 1);
            }

            // Only while the counter is below 2 are the children measured unconstrained. Deeper
            // calls reuse the children's existing measures and must not be first measures.
            if (MeasureCallFromRoot < 2) //second measure computes final values;
            {
                SetMeasureCallFromRootOnChildren(MeasureCallFromRoot);
                //measure 0;
                FirstMathNode.MeasureMathNode(WpfUtils.SizeInfinity);
                SecondMathNode.MeasureMathNode(WpfUtils.SizeInfinity);
                OperatorElement.MeasureMathNode(WpfUtils.SizeInfinity);
            }
            else
            {
                DebugTools.DevAssert(!firstMeasure);
            }

            //measure triggered on child node;            
            SetMeasureCallFromRootOnChildren(MeasureCallFromRoot + 1);

            // Children are one level deeper from here on, so their own nested measures see the
            // higher counter.
            ClearCurrentValuesCache();

            if (firstMeasure)
            {
                ClearZeroCache();
            }

            {
                if (IsMultiline)
                {
                    // While offsets are derived, the children report their cached zero-offset
                    // metrics. The cache is switched off again before the remeasure below.
                    FirstVariantLineNode.UseZeroCache = true;
                    SecondVariantLineNode.UseZeroCache = true;

                    // How far the first operand's last line drops to reach the shared baseline.
                    // For example, a shared baseline of 12 and a first bottom baseline of 9 give
                    // 3.
                    var firstArgumentBottomLine = CurrentBaseLine - FirstVariantLineNode.BottomLineBaseLine;
                    // Extra depth that the first's bottom line needs beyond the second's top line,
                    // clamped at 0. For example, depths of 20-12 = 8 and 14-10 = 4 give 4.
                    var secondArgumentTopLine = Math.Max(0, FirstVariantLineNode.BottomLineHeight - FirstVariantLineNode.BottomLineBaseLine - (SecondVariantLineNode.TopLineHeight - SecondVariantLineNode.TopLineBaseLine));

                    //vOffset for child nodes;
                    if (FirstVariantLineNode.IsMultiline)
                    {
                        // The first operand's top line is this node's top line, so it takes the
                        // incoming top offset; the second's bottom line likewise takes the bottom
                        // offset.
                        FirstVariantLineNode.InTopLineVOffset = InTopLineVOffset;
                        if (SecondVariantLineNode.IsMultiline)
                        {
                            SecondVariantLineNode.InBottomLineVOffset = InBottomLineVOffset;
                            //both are multiline;                        
                            FirstVariantLineNode.InBottomLineVOffset = firstArgumentBottomLine;
                            SecondVariantLineNode.InTopLineVOffset = secondArgumentTopLine;
                        }
                        else
                        {
                            //second is single line
                            FirstVariantLineNode.InBottomLineVOffset = firstArgumentBottomLine + InBottomLineVOffset;
                        }
                    }
                    else
                    {
                        // Reached only when IsMultiline is true and the first operand is not, so
                        // the second operand must wrap.
                        DebugTools.DevAssert(SecondVariantLineNode.IsMultiline);
                        //Second is multiline
                        SecondVariantLineNode.InBottomLineVOffset = InBottomLineVOffset;
                        // A single-line first operand cannot take an offset, so the shift is
                        // stored and applied at arrange.
                        _firstArgumentVOffsetForArrange = firstArgumentBottomLine;
                        SecondVariantLineNode.InTopLineVOffset = InTopLineVOffset + secondArgumentTopLine;
                    }

                    //hOffset for child nodes, 
                    if (FirstVariantLineNode.IsMultiline)
                    {
                        FirstVariantLineNode.InHOffset = InHOffset;
                    }
                    else
                    {
                        // A single-line first operand is shifted by this node's own offset at
                        // arrange.
                        _selfHoffsetForArrange = InHOffset;
                    }

                    //make sure first hOffset is computed;
                    if (SecondVariantLineNode.IsMultiline)
                    {
                        if (FirstVariantLineNode.IsMultiline)
                        {
                            // The second operand's first line starts after the first's last line
                            // and fi. When the first operand is single-line, this node's offset is
                            // added too: for example, 5 + 40 + 6 = 51.
                            SecondVariantLineNode.InHOffset = FirstNodeAndOperandWidth;
                        }
                        else
                        {
                            SecondVariantLineNode.InHOffset = InHOffset + FirstNodeAndOperandWidth;
                        }
                        _secondArgumentHOffsetForArrange = SecondVariantLineNode.InHOffset;
                    }

                    FirstVariantLineNode.UseZeroCache = false;
                    SecondVariantLineNode.UseZeroCache = false;

                    // Remeasured with the offsets they have just received.
                    FirstMathNode.MeasureMathNode(WpfUtils.SizeInfinity);
                    SecondMathNode.MeasureMathNode(WpfUtils.SizeInfinity);

                    // Places the second's top baseline on the shared baseline, below the first's
                    // earlier lines. For example, 12 - 10 + 30 = 32.
                    _secondArgumentVOffsetForArrange = CurrentBaseLine - SecondVariantLineNode.TopLineBaseLine + FirstVariantLineNode.TotalLinesHeightAboveBottom;
                    _effectiveScriptBaseline = FirstMathNode.EffectiveScriptBaselineY;
                    _effectiveBaseline = Math.Max(_firstArgumentVOffsetForArrange + FirstMathNode.EffectiveBaselineY, _secondArgumentVOffsetForArrange + SecondMathNode.EffectiveBaselineY);
                    _height = Math.Max(FirstVariantLineNode.TotalHeight, SecondVariantLineNode.TotalHeight + _secondArgumentVOffsetForArrange);
                    // Width is the wider of the two operands or of the shared row, with the second
                    // operand's stored horizontal offset subtracted from the row width.
                    _width = Math.Max(Math.Max(FirstMathNode.DesiredSize.Width, SecondMathNode.DesiredSize.Width), FirstNodeAndOperandWidth + SecondVariantLineNode.TopLineWidth - _secondArgumentHOffsetForArrange);
                    _topLineBaseline = ComputeTopLineBaseLine();
                }
                else
                {
                    // Single-line case: no parent offsets are allowed, and the operands sit side
                    // by side on one baseline. For example, baselines of 10 and 14 shift the first
                    // operand down 4.
                    DebugTools.DevAssert(InBottomLineVOffset == 0.0 && InTopLineVOffset == 0.0 && InHOffset == 0.0);
                    _width = OperatorElement.DesiredSize.Width + SecondMathNode.DesiredSize.Width + FirstMathNode.DesiredSize.Width;
                    _topLineBaseline = Math.Max(FirstMathNode.TextBaselineY, SecondMathNode.TextBaselineY);
                    _firstArgumentVOffsetForArrange = _topLineBaseline - FirstMathNode.TextBaselineY;
                    _secondArgumentVOffsetForArrange = _topLineBaseline - SecondMathNode.TextBaselineY;
                    // The effective baseline is the deepest of fi and the two operands, and the
                    // script baseline is the highest.
                    _effectiveBaseline = Math.Max(fi.EffectiveBaselineY, Math.Max(FirstMathNode.EffectiveBaselineY, SecondMathNode.EffectiveBaselineY));
                    _effectiveScriptBaseline = Math.Min(fi.EffectiveScriptBaselineY, Math.Min(FirstMathNode.EffectiveScriptBaselineY, SecondMathNode.EffectiveScriptBaselineY));
                    // Height is the shared baseline plus the deeper descent of the two operands.
                    _height = _topLineBaseline + Math.Max(FirstMathNode.DepthBelowBaseline, SecondMathNode.DepthBelowBaseline);
                }

                // Resets the children's counter once this level is done.
                SetMeasureCallFromRootOnChildren(0);
            }

            if (iAmTheRoot)
            {
                SetMeasureCallFromRoot(0);
            }

            // Runs after the children's final measures so that the published metrics match them.
            ComputeCurrentValues(firstMeasure);

            DebugTools.DevAssert(FirstMathNode.IsMeasureValid && SecondMathNode.IsMeasureValid);

            return new Size(_width, _height);
        }

        private Point _operatorTopLeft;

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            FirstMathNode.ArrangeMathNode(
                new Rect(new Point(_selfHoffsetForArrange, _firstArgumentVOffsetForArrange),
                         FirstMathNode.DesiredSize));

            // X position where the first operand's last line ends and fi starts.
            double hOffset = _selfHoffsetForArrange + FirstVariantLineNode.BottomLineWidth;

            // Sets fi's top so that its baseline falls on the second operand's top baseline in
            // this node's coordinates.
            _operatorTopLeft = new Point(hOffset, _secondArgumentVOffsetForArrange + SecondVariantLineNode.TopLineBaseLine - fi.TextBaselineY);

            fi.ArrangeMathNode(new Rect(_operatorTopLeft, fi.DesiredSize));

            // Subtracts the offset passed into the second operand. With a wrapping first operand,
            // for example, 0 + 40 + 6 - 46 puts the second operand at x 0.
            SecondMathNode.ArrangeMathNode(new Rect(new Point(hOffset + fi.DesiredSize.Width - _secondArgumentHOffsetForArrange, _secondArgumentVOffsetForArrange), SecondMathNode.DesiredSize));


            // Recomputed after arrange, because the result is read through fi's arranged position.
            _operatorExtendedRectangle = ComputeOperatorRectangle();


            return base.DesiredSize;
        }

        protected override bool HasFirstOperandAtLeft
        {
            get { return true; }
        }

        /// <summary>
        /// The first operand is above only when it wraps onto more than one line.
        /// </summary>
        protected override bool HasFirstOperandAbove
        {
            get
            {
                return FirstVariantLineNode.IsMultiline;
            }
        }

        /// <summary>
        /// Uses the symbol's own bounds when OperatorElement is a VisualSymbolNode, and otherwise
        /// the element's whole area, mapped from fi into this node's coordinates.
        /// </summary>
        protected virtual Rect GetSymbolRectangle()
        {
            var symbolNode = OperatorElement as VisualSymbolNode;
            Rect symbolRectangle = symbolNode != null ? symbolNode.SymbolBounds : new Rect(new Point(0, 0), new Size(OperatorElement.ActualWidth, OperatorElement.ActualHeight));
            symbolRectangle = fi.TransformToAncestor(this).TransformBounds(symbolRectangle);
            return symbolRectangle;
        }

        private Rect ComputeOperatorRectangle()
        {
            Rect symbolRectangle = GetSymbolRectangle();

            // Spans from the top of the first's last line to the bottom of the second's first
            // line.
            Point topLeft = new Point(FirstVariantLineNode.BottomLineWidth + _selfHoffsetForArrange, FirstVariantLineNode.TotalLinesHeightAboveBottom + _firstArgumentVOffsetForArrange);
            Point bottomRight = new Point(topLeft.X + fi.DesiredSize.Width, _secondArgumentVOffsetForArrange + SecondVariantLineNode.TopLineHeight);
            Rect result = new Rect(topLeft, bottomRight);

            // Keeps the symbol's horizontal extent but takes the vertical extent of the row.
            symbolRectangle.Y = result.Y;
            symbolRectangle.Height = result.Height;
            return symbolRectangle;
        }

        /// <summary>
        /// A wrapping first operand's shape drops the region before its first line and the region
        /// after its last line.
        /// </summary>
        protected override Geometry GetFirstChildRectangle()
        {
            Point topLeft = new Point(_selfHoffsetForArrange, _firstArgumentVOffsetForArrange);
            Rect rect = new Rect(FirstMathNode.DesiredSize);
            IList<Rect> excludeRectangles = null;
            if (FirstVariantLineNode.IsMultiline)
            {
                // Covers the incoming offset on the top line that precedes the first line's start.
                var exclRect1 = new Rect(new Point(-_selfHoffsetForArrange, 0), new Size(InHOffset, FirstVariantLineNode.TopLineHeight));
                var exclRect2 = new Rect(new Point(FirstVariantLineNode.BottomLineWidth, FirstVariantLineNode.TotalLinesHeightAboveBottom),
                                         new Size(Math.Max(0, FirstMathNode.DesiredSize.Width - FirstVariantLineNode.BottomLineWidth), FirstVariantLineNode.BottomLineHeight));

                excludeRectangles = new Rect[] { exclRect1, exclRect2 };
            }
            return GetOffsetAndExcludeRectangles(topLeft, rect, excludeRectangles);
        }

        protected override Geometry GetSecondChildRectangle()
        {
            var topLeft = new Point(_selfHoffsetForArrange + FirstNodeAndOperandWidth - _secondArgumentHOffsetForArrange, _secondArgumentVOffsetForArrange);
            Rect rect = new Rect(SecondMathNode.DesiredSize);
            IList<Rect> excludeRectangles = null;

            if (SecondVariantLineNode.IsMultiline)
            {
                // Covers everything left of where the second operand's first line begins.
                var exclRect1 = new Rect(new Size(_selfHoffsetForArrange + FirstNodeAndOperandWidth, SecondVariantLineNode.TopLineHeight));
                // Covers the area right of the second's last line, with its width rounded up.
                var exclRect2 = new Rect(new Point(SecondVariantLineNode.BottomLineWidth, SecondVariantLineNode.TotalLinesHeightAboveBottom),
                                           new Size(Math.Ceiling(SecondMathNode.DesiredSize.Width - SecondVariantLineNode.BottomLineWidth), SecondVariantLineNode.BottomLineHeight));
                excludeRectangles = new Rect[] { exclRect1, exclRect2 };
            }
            return GetOffsetAndExcludeRectangles(topLeft, rect, excludeRectangles);
        }
    }
}
