/*
 * Base layout and hit-testing logic for binary operator nodes whose operands can be wrapped across
 * lines. Each operand is wrapped as line metrics, either as the operand itself when it is a
 * variant-line node or through a single-line adaptor. Three offsets shift the node's lines; each
 * write invalidates measure, and lowering an offset is asserted against except for resetting it to
 * 0 before the second measure call from the root. Line metrics are read either from the current
 * values or from a snapshot taken at zero offsets, chosen by UseZeroCache. That snapshot must be
 * taken and cleared while UseZeroCache is false. Hit testing splits the node around the operator's
 * extended rectangle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
using System.Collections.Generic;
using Valbeza;
using Valbeza.Wpf;
using Valbeza.Controls.Internal;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    abstract internal class VisualVariantLineBinaryOperatorNode
        : VisualLinearBinaryOperatorNode,
            IVisualVariantLineBinaryOperatorNode
    {
        /// <summary>
        /// Derived classes state the geometry of their layout; the hit test uses these to decide
        /// which operand sits left of or above the operator.
        /// </summary>
        protected abstract bool HasFirstOperandAtLeft { get; }
        protected abstract bool HasFirstOperandAbove { get; }
        protected abstract Geometry GetFirstChildRectangle();
        protected abstract Geometry GetSecondChildRectangle();

        // Measure start from the root, if the measure call comes from below, it would be the caller node and not the root,
        // In that case we want 2 more treatments (the first will be the calling brother, second will be us) to avoid an endless loop in infinity situations.
        public int MeasureCallFromRoot { get; private set; }

        // Can be set manually only from root (). Note that the Offsets are set to zero in the base MeasureOverride.
        public void ResetOffsets()
        {
            InHOffset = 0;
            InBottomLineVOffset = 0;
            InTopLineVOffset = 0;
        }

        /// <summary>
        /// Call numbers must rise during one measure sequence; 0 restarts it. E.g. going from 2 to
        /// 1 asserts, while going from 2 to 0 or from 2 to 3 does not.
        /// </summary>
        public void SetMeasureCallFromRoot(int callNumber)
        {
            if ((MeasureCallFromRoot >= callNumber) && (callNumber != 0))
            {
                // We want to start from 0?
                DebugTools.DevAssert(false);
            }

            MeasureCallFromRoot = callNumber;
        }


        /// <summary>
        /// Rebuilds the wrapper whenever the operand changes, so the metric reads below never use a
        /// stale operand.
        /// </summary>
        protected override void OnFirstOperandChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnFirstOperandChanged(e);
            FirstVariantLineNode =
                Convert2VariantLineNode(FirstMathNode, firstNode: true);
        }

        /// <summary>
        /// Same as for the first operand; firstNode:false tells an adaptor that it wraps the
        /// right-hand operand.
        /// </summary>
        protected override void OnSecondOperandChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnSecondOperandChanged(e);
            SecondVariantLineNode = 
                Convert2VariantLineNode(SecondMathNode, firstNode: false);
        }

        protected IVisualVariantLineBinaryOperatorValues FirstVariantLineNode { get; private set; }
        protected IVisualVariantLineBinaryOperatorValues SecondVariantLineNode { get; private set; }

        /// <summary>
        /// Multiline-capable nodes are used directly and expose their own offsets; any other node
        /// gets a new adaptor on every call.
        /// </summary>
        private static IVisualVariantLineBinaryOperatorValues Convert2VariantLineNode(
            VisualMathNode mathNode, bool firstNode)
        {
            var typedVariantLineNode =
                mathNode as IVisualVariantLineBinaryOperatorNode;

            if (typedVariantLineNode != null)
                return typedVariantLineNode;

            return new SingleLine2VariantAddaptor(mathNode, firstNode);
        }

        public bool DoRender
        {
            get { return (bool)GetValue(DoRenderProperty); }
            set { SetValue(DoRenderProperty, value); }
        }

        /// <summary>
        /// Defaults to false; because of AffectsRender, changing it triggers a fresh OnRender.
        /// </summary>
        public static readonly DependencyProperty DoRenderProperty =
            DependencyProperty.Register("DoRender", typeof(bool), typeof(VisualVariantLineBinaryOperatorNode),
                       new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public virtual bool IsMultiline { get { return false; } }


        /// <summary>
        /// Height of everything except the last line; e.g. a total of 30 with a bottom line of 12
        /// gives 18.
        /// </summary>
        public double TotalLinesHeightAboveBottom { get { return TotalHeight - BottomLineHeight; } }

        /// <summary>
        /// Zero-offset snapshot, NaN until CacheZeroValues fills it and again after ClearZeroCache.
        /// </summary>
        double _blbl0 = Double.NaN;
        double _tlbl0 = Double.NaN;
        double _blh0 = Double.NaN;
        double _tlh0 = Double.NaN;
        double _blw0 = Double.NaN;
        double _tlw0 = Double.NaN;
        double _th0 = Double.NaN;

        protected VisualVariantLineBinaryOperatorNode() : base(null) { }
        protected VisualVariantLineBinaryOperatorNode(VisualSymbolNode opSymbol) : base(opSymbol) { }
        /// <summary>
        /// This should be overriden to return a value
        /// corresponding to the baseline of the binary
        /// operator.
        /// </summary>
        public override double EffectiveBaselineY { get { return _effectiveBaseline; } }
        public override double EffectiveScriptBaselineY { get { return _effectiveScriptBaseline; } }
        /// <summary>
        /// The bottom line of the lower line.
        /// </summary>
        public double InBottomLineVOffset
        {
            get { return _inBottomLineVOffset; }
            set 
            {
                // Writing the same value returns early, so it neither asserts nor invalidates
                // measure.
                if (value == _inBottomLineVOffset)
                    return;

                // A decrease is accepted only as a reset to 0 before the second root call; e.g.
                // going from 5 to 0 on call 1 passes, but 5 to 3, or 5 to 0 on call 2, asserts.
                if (_inBottomLineVOffset >= value)
                {
                    if ((value != 0.0) || (MeasureCallFromRoot >= 2))
                        // We can reduce the offsets only from 0 - once.
                        DebugTools.DevAssert(false);
                }

                _inBottomLineVOffset = value;
                // The new offset changes the line layout, so the node must be measured again.
                InvalidateMeasure(); 
            }
        }
        public double InHOffset
        {
            get { return _inHOffset; }
            set
            {
                // Same rules as InBottomLineVOffset: an equal value is ignored, and a decrease is
                // allowed only as a reset to 0 before call 2.
                if (value == _inHOffset)
                    return;

                if (_inHOffset >= value)
                {
                    if ((value != 0.0) || (MeasureCallFromRoot >= 2))
                        // We can reduce the offsets only from 0 - once.
                        DebugTools.DevAssert(false);
                }

                _inHOffset = value; 
                InvalidateMeasure(); 
            }
        }
        public double InTopLineVOffset
        {
            get { return _inTopLineVOffset; }
            set 
            {
                // Same rules as the other two offsets.
                if (value == _inTopLineVOffset)
                    return;

                if (_inTopLineVOffset >= value)
                {
                    if ((value != 0.0) || (MeasureCallFromRoot >= 2))
                        // We can reduce the offsets only from 0 - once.
                        DebugTools.DevAssert(false);
                }

                _inTopLineVOffset = value;
                InvalidateMeasure(); 
            }
        }

        public double TopLineBaseLine
        {
            // Each metric getter below returns the zero-offset snapshot while UseZeroCache is
            // true, and the live value otherwise.
            get { return UseZeroCache ? _tlbl0 : _topLineBaseline; }
        }
        public double TopLineHeight
        {
            get { return UseZeroCache ? _tlh0 : _tlhCurrent; }
        }
        public double TopLineWidth
        {
            get { return UseZeroCache ? _tlw0 : _tlwCurrent; }
        }

        public double BottomLineBaseLine
        {
            get { return UseZeroCache ? _blbl0 : _blblCurrent; }
        }
        public double BottomLineHeight
        {
            get { return UseZeroCache ? _blh0 : _blhCurrent; }
        }
        public double BottomLineWidth
        {
            get { return UseZeroCache ? _blw0 : _blwCurrent; }
        }
        
        public double TotalHeight
        {
            get { return UseZeroCache ? _th0 : _height; }
        }

        /// <summary>
        /// Only runs at the start of a root measure sequence (call number 0). It asserts that no
        /// enclosing variant-line parent has a valid measure and that every offset is already 0,
        /// then zeroes this node's offsets and both operands' offsets. Offsets that are already 0
        /// hit the setters' early return, so nothing is invalidated needlessly.
        /// </summary>
        protected void InsureZeroOffsetsIfNeeded()
        {
            if (MeasureCallFromRoot > 0)
                return;

            DebugTools.DevAssert(
                 !(Parent is VisualVariantLineBinaryOperatorNode)
                || !((Parent as VisualVariantLineBinaryOperatorNode).IsMeasureValid));

            DebugTools.DevAssert(
                            InTopLineVOffset == 0 && FirstVariantLineNode.InTopLineVOffset == 0
                        && SecondVariantLineNode.InTopLineVOffset == 0 && InBottomLineVOffset == 0
                        && FirstVariantLineNode.InBottomLineVOffset == 0 && SecondVariantLineNode.InBottomLineVOffset == 0 && InHOffset == 0
                        && FirstVariantLineNode.InHOffset == 0 && SecondVariantLineNode.InHOffset == 0);

            ResetOffsets();

            FirstVariantLineNode.InTopLineVOffset = 0;
            SecondVariantLineNode.InTopLineVOffset = 0;
            FirstVariantLineNode.InBottomLineVOffset = 0;
            SecondVariantLineNode.InBottomLineVOffset = 0;
            FirstVariantLineNode.InHOffset = 0;
            SecondVariantLineNode.InHOffset = 0;
        }

        /// <summary>
        /// Marks five current line metrics as unknown; derived measure code is expected to fill
        /// them again.
        /// </summary>
        protected void ClearCurrentValuesCache()
        {
            _tlhCurrent = _tlwCurrent = _blblCurrent = _blhCurrent = _blwCurrent = Double.NaN;
        }


        /// <summary>
        /// Asserts if the snapshot is cleared while getters are still reading it.
        /// </summary>
        protected void ClearZeroCache()
        {
            if (UseZeroCache)
                DebugTools.DevAssert(false);

            _blbl0 = _tlbl0 = _blh0 = _tlh0 = _blw0 = _tlw0 = _th0 = Double.NaN;
        }

        /// <summary>
        /// Must run with UseZeroCache false; otherwise the getters would return the snapshot itself
        /// and the copy would be meaningless.
        /// </summary>
        protected void CacheZeroValues()
        {
            if (UseZeroCache)
                DebugTools.DevAssert(false);


            _tlh0 = TopLineHeight;
            _blh0 = BottomLineHeight;
            _tlbl0 = TopLineBaseLine;
            _blbl0 = BottomLineBaseLine;
            _tlw0 = TopLineWidth;
            _blw0 = BottomLineWidth;
            _th0 = TotalHeight;

            // Every snapshot value must pass IsValid; any failure asserts.
            if (!_tlh0.IsValid() || !_blh0.IsValid() || !_tlbl0.IsValid() || !_blbl0.IsValid() || !_tlw0.IsValid() || !_blw0.IsValid() || !_th0.IsValid())
                DebugTools.DevAssert(false);
        }

        /// <summary>
        /// Switches all line-metric getters between the snapshot and the current values.
        /// </summary>
        public bool UseZeroCache { get; set; }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
        }

        private Point GetHitPointRelativeToSubNode(Point hitPoint, Visual subNode)
        {
            // Converts a point in this node's space into the operand's space, so the operand's own
            // hit test can use it.
            return TransformToDescendant(subNode).Transform(hitPoint);
        }

        protected HitTestResult GetDescendantOfOperand(Point hitPoint, VisualMathNode operand)
        {
            // A hidden subtree resolves to this node with ArtificialStart on both sides instead of
            // descending into it.
            if (operand.HideSubTreeFromClicks)
                return new VisualMathNodeHitTestResult(this, Direction.ArtificialStart, Direction.ArtificialStart, hitPoint);

            return operand.GetNodeAtPoint(GetHitPointRelativeToSubNode(hitPoint, operand));
        }

        private static IList<Color> _colorsTable;
        private static IList<Color> ColorsTable
        {
            get {
                // Built once on first use and then shared by all instances.
                return _colorsTable ?? (_colorsTable = ColorUtilities.BuildDistributedDistinctColorsTable());
            }
        }

        private Color GetColorForDepth(int idx)
        {
            // Wraps any index into the table, including negatives; e.g. with 8 colors, 10 maps to
            // 2 and -3 maps to -3 + 8 = 5.
            var realIdx = idx % ColorsTable.Count;
            if (realIdx < 0)
                realIdx += ColorsTable.Count;

            return ColorsTable[realIdx];
        }

        /// <summary>
        /// Calls to these Conditional methods are removed unless EQUATION_WRAPPING_DEBUG is
        /// defined; their bodies are empty here.
        /// </summary>
        [Conditional("EQUATION_WRAPPING_DEBUG")]
        protected void ComputeDepth_DEBUG()
        {
        }

        [Conditional("EQUATION_WRAPPING_DEBUG")]
        private void Init_EQUATION_WRAPPING_DEBUG_properties()
        {
        }

        [Conditional("EQUATION_WRAPPING_DEBUG")]
        void OnRender_EQUATION_WRAPPING_DEBUG(DrawingContext dc)
        {
        }

        public override Rect ScreenInkBounds
        {
            get
            {
                // Ink bounds are only given for a single-line layout; when the not-multiline
                // assertion fails, Rect.Empty is returned.
                if(!DebugTools.DevAssert(!IsMultiline).Passed)
                    return Rect.Empty;
                
                return base.ScreenInkBounds;
            }
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            var matchingNode = GetVisualMathNodeAtPoint(hitPoint);

            // Any operand match descends into that operand; only a hit on the operator itself
            // resolves here.
            if (matchingNode != this)
                return GetDescendantOfOperand(hitPoint, matchingNode);

            else
                return new VisualMathNodeHitTestResult(this, Direction.ArtificialStart, Direction.ArtificialStart, hitPoint);
        }

        /// <summary>
        /// Rows are tested first: above the operator's top goes to the first operand only when it
        /// lies above, and below its bottom goes to the second only when it wraps below. Otherwise
        /// X decides; e.g. with Left 40 and Right 50, x 35 picks the first operand (when it lies at
        /// left), x 45 picks this node and x 60 picks the second operand.
        /// </summary>
        protected virtual VisualMathNode GetVisualMathNodeAtPoint(Point hitPoint)
        {
            double t = _operatorExtendedRectangle.Top;
            double b = _operatorExtendedRectangle.Bottom;

            VisualMathNode matchingNode;
            if ((hitPoint.Y < t) && HasFirstOperandAbove)
                matchingNode = FirstMathNode;

            else if (b < hitPoint.Y && HasSecondOperandBelow)
                matchingNode = SecondMathNode;

            else
               matchingNode =
                    HasFirstOperandAtLeft && (hitPoint.X < _operatorExtendedRectangle.Left)
                        ? FirstMathNode
                        : hitPoint.X < _operatorExtendedRectangle.Right
                            ? this
                            : SecondMathNode;
            return matchingNode;
        }

        /// <summary>
        /// A multiline second operand is the one that continues on lines below the operator.
        /// </summary>
        protected bool HasSecondOperandBelow { get { return SecondVariantLineNode.IsMultiline; } }

        /// <summary>
        /// Rect is a value type, so offsetting mainRect does not affect the caller's rectangle.
        /// Each excluded rectangle is shifted the same way and subtracted in turn; an empty list
        /// yields the plain rectangle.
        /// </summary>
        protected static Geometry GetOffsetAndExcludeRectangles(Point offset, Rect mainRect, IEnumerable<Rect> rectsToExclude)
        {
            mainRect.Offset(offset.X, offset.Y);
            Geometry retVal = new RectangleGeometry(mainRect);
            if (rectsToExclude.IsNotEmpty())
            {
                foreach(var exRect in rectsToExclude)
                {
                    // The loop variable is copied so that Offset changes a writable local.
                    var exRect2 = exRect; 
                    exRect2.Offset(offset.X, offset.Y);
                    retVal = new CombinedGeometry(GeometryCombineMode.Exclude,
                                                    retVal, new RectangleGeometry(exRect2));
                }
            }
            return retVal;
        }

        protected double _effectiveBaseline;
        protected double _effectiveScriptBaseline;
        protected double _height;
        protected double _width;
        protected Rect _operatorExtendedRectangle;
        private double _inBottomLineVOffset;
        private double _inHOffset;
        private double _inTopLineVOffset;

        /// <summary>
        /// Only multiline operands take part in the root's measure sequence; single-line adaptors
        /// are skipped.
        /// </summary>
        protected void SetMeasureCallFromRootOnChildren(int callNumber)
        {
            if (FirstVariantLineNode.IsMultiline) FirstVariantLineNode.SetMeasureCallFromRoot(callNumber);
            if (SecondVariantLineNode.IsMultiline) SecondVariantLineNode.SetMeasureCallFromRoot(callNumber);
        }

        /// <summary>
        /// Explicit IVisualNode members forward to the FrameworkElement's own Loaded event and
        /// IsLoaded flag.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded { add { base.Loaded += value; } remove { base.Loaded -= value; } }
        bool IVisualNode.IsLoaded { get { return base.IsLoaded; } }

        /// <summary>
        /// Current line metrics returned by the getters while UseZeroCache is false.
        /// </summary>
        protected double _blblCurrent;
        protected double _blhCurrent;
        protected double _tlhCurrent;
        protected double _blwCurrent;
        protected double _tlwCurrent;
    }
}
