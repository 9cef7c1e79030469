/*
 * Draws a highlight behind groups of elements inside a common container. Each inner list of
 * elements is one line, and its bounding rectangle is measured in the container's coordinates.
 * BoundsPerLine keeps the rectangles built by ComputeLinesRects until LinesElements is replaced,
 * either in the constructor or in FitAroundElements. OnRender fills those rectangles and, for some
 * corner styles, outlines them. When excluded elements are given, the union of the lines is drawn
 * as one shape with each excluded rectangle cut out. The fill and border colours live in
 * dependency properties, and their change callbacks rebuild the brush and pen used at render time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DrawingColor = System.Drawing.Color;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    #region RubberBandHighlighter

    /// <summary>
    /// Initialize turns IsHitTestVisible off, so the highlight takes no mouse input away from the
    /// elements under it.
    /// </summary>
    public class RubberBandHighlighter : VisualAdornerBase, IVisualMathNodeHighlighter
    {
        /// <summary>
        /// Rebuilds the fill brush whenever Color changes; a Transparent value leaves no brush,
        /// which removes the fill.
        /// </summary>
        private static void OnColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((RubberBandHighlighter) sender).SetBrush(((DrawingColor) args.NewValue).GdiToWpf());
        }

        /// <summary>
        /// Stored as a System.Drawing.Color in the dependency property and converted to and from a
        /// WPF Color on every get and set.
        /// </summary>
        public Color Color
        {
            get { return ((DrawingColor) GetValue(ColorProperty)).GdiToWpf(); }
            set { SetValue(ColorProperty, value.WpfToGdi()); }
        }

        /// <summary>
        /// Defaults to black; AffectsRender makes a change redraw the highlight, and OnColorChanged
        /// keeps _brush in step with the new value.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color",
            typeof (DrawingColor),
            typeof (RubberBandHighlighter),
            new FrameworkPropertyMetadata(DrawingColor.Black, FrameworkPropertyMetadataOptions.AffectsRender, OnColorChanged));


        /// <summary>
        /// Rebuilds the 1-unit border pen; a Transparent value leaves no pen, so no outline is
        /// drawn.
        /// </summary>
        private static void OnBorderColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((RubberBandHighlighter)sender).SetPen(((DrawingColor)args.NewValue).GdiToWpf());
        }

        public Color BorderColor
        {
            get { return ((DrawingColor)GetValue(BorderColorProperty)).GdiToWpf(); }
            set { SetValue(BorderColorProperty, value.WpfToGdi()); }
        }

        /// <summary>
        /// Defaults to red; the pen it produces is only handed to drawing by the RoundedWithBorder
        /// and LargerFrame corner styles.
        /// </summary>
        public static DependencyProperty BorderColorProperty = DependencyProperty.Register(
            "BorderColor",
            typeof(DrawingColor),
            typeof(RubberBandHighlighter),
            new FrameworkPropertyMetadata(DrawingColor.Red, FrameworkPropertyMetadataOptions.AffectsRender, OnBorderColorChanged));


        /// <summary>
        /// Selects the corner radius and whether the border pen is used; see the switch in
        /// OnRender.
        /// </summary>
        public HighlightCornerStyle CornerStyle
        {
            get { return (HighlightCornerStyle)GetValue(CornerStyleProperty); }
            set { SetValue(CornerStyleProperty, value); }
        }

        public static readonly DependencyProperty CornerStyleProperty = DependencyProperty.Register(
            "CornerStyle",
            typeof(HighlightCornerStyle),
            typeof(RubberBandHighlighter),
            new FrameworkPropertyMetadata(HighlightCornerStyle.Rounded, FrameworkPropertyMetadataOptions.AffectsRender));


        #region PRIVATE

        #region PRIVATE fields

        /// <summary>
        /// Rebuilt from the colour properties; null means no fill or no outline.
        /// </summary>
        private Brush _brush;
        private Pen _pen;

        /// <summary>
        /// Rectangles of these elements are cut out of the highlight; the direction array applies
        /// to every excluded element alike.
        /// </summary>
        private IList<UIElement> _excludedElements;
        private Direction[] _excludedElementsExtendDirections;
        /// <summary>
        /// One inner list per highlighted line; assign through LinesElements so the cached
        /// rectangles are reset.
        /// </summary>
        private List<List<UIElement>> _linesElements;
        /// <summary>
        /// Horizontal padding added on both sides of each line rectangle; at zero the rectangles
        /// hug the elements.
        /// </summary>
        private const double PAD = 0;

        #endregion

        #region PRIVATE constructors

        public RubberBandHighlighter(UIElement commonContainer, params UIElement[] elements)
            : this(commonContainer, (IEnumerable<UIElement>) elements)
        {
        }

        /// <summary>
        /// Wraps the elements as a single line with nothing excluded.
        /// </summary>
        public RubberBandHighlighter(UIElement commonContainer, IEnumerable<UIElement> elements)
            : this(
                commonContainer,
                new List<List<UIElement>> {new List<UIElement>(elements)},
                null,
                null)
        {
        }

        /// <summary>
        /// A single line, with optional excluded elements and extend directions.
        /// </summary>
        public RubberBandHighlighter(
            UIElement commonContainer,
            IEnumerable<UIElement> elements,
            IEnumerable<UIElement> excludedElements,
            Direction[] excludedElementsExtendDirections)
            : this(
                commonContainer,
                new List<List<UIElement>> {new List<UIElement>(elements)},
                excludedElements,
                excludedElementsExtendDirections)
        {
        }

        /// <summary>
        /// Initialize runs first so the brush and pen exist before any render. The excluded
        /// elements are copied into a new list, while the directions array is kept as passed.
        /// </summary>
        public RubberBandHighlighter(
            UIElement commonContainer,
            List<List<UIElement>> elements,
            IEnumerable<UIElement> excludedElements,
            Direction[] excludedElementsExtendDirections)
            : base(commonContainer, true)
        {
            Initialize();

            LinesElements = elements;
            _excludedElements = excludedElements == null ? null : new List<UIElement>(excludedElements);
            _excludedElementsExtendDirections = excludedElementsExtendDirections;
        }

        #endregion

        #region PRIVATE properties

        /// <summary>
        /// Replacing the lines drops the cached rectangles and recomputes whether every line is
        /// empty; a null or empty outer list counts as empty.
        /// </summary>
        public List<List<UIElement>> LinesElements
        {
            get { return _linesElements; }
            private set
            {
                _linesElements = value;
                _boundsPerLine = null;
                _areAllElementsEmpty =
                    _linesElements.IsNullOrEmpty() ||
                        _linesElements.All(list => list.IsNullOrEmpty());
            }
        }

        private bool _areAllElementsEmpty;

        /// <summary>
        /// When no line has elements, the whole adorned element is highlighted. Otherwise the
        /// rectangles are computed once and reused until LinesElements changes. In debug builds a
        /// second pass without mono-line merging checks that neighbouring lines do not overlap.
        /// </summary>
        public List<Rect> BoundsPerLine
        {
            get
            {
                if (_areAllElementsEmpty)
                {
                    return new List<Rect>() {new System.Windows.Rect(AdornedElement.RenderSize)};
                }

                if (_boundsPerLine != null)
                {
                    return _boundsPerLine;
                }

                _boundsPerLine = ComputeLinesRects();

                if (DebugTools.IsDebug)
                {
                    var boundsPerLine = ComputeLinesRects(false);
                    DebugTools.DevAssert(AreLinesRectanglesNotIntersect_DEBUG(boundsPerLine));
                }

                return _boundsPerLine;
            }
        }

        private List<Rect> _boundsPerLine;

        /// <summary>
        /// A line whose first element is a mono line starts a block, and its left edge becomes the
        /// seed left for it and later lines. When the next mono line starts, the rectangles from
        /// the previous block start to the end are merged into one, and its right edge moves to the
        /// new mono line's left. Example: lines X, A(mono), B, C(mono), D put X at 0, A at 1 and B
        /// at 2. At C, rectangles 1 and 2 merge into index 1, with its right set to C's left, and
        /// then C and D follow at 2 and 3.
        /// </summary>
        private List<Rect> ComputeLinesRects(bool extendMonoLines = true)
        {
            List<Rect> linesRects = null;

            if (LinesElements.IsNotEmpty())
            {
                linesRects = new List<Rect>(LinesElements.Count);
                var left = Double.PositiveInfinity;
                var unionCount = 0;
                var unionCandidateBlockStart = 0;
                foreach (var list in LinesElements)
                {
                    // An empty line is still added; GetBoundingRect returns the full adorned size
                    // for it.
                    var firstElm = list.IsNullOrEmpty() ? null : list.First();

                    if (extendMonoLines && firstElm != null && VisualSymbolNode.GetIsMonoLine(firstElm))
                    {
                        left = GetChildRect(firstElm).Left;
                        // While unionCount is zero nothing is merged; the current index is only
                        // recorded as the block start.
                        if (unionCount != 0)
                        {
                            UnionBlocksRange(linesRects, unionCount, linesRects.Count - unionCount);
                            ExtendToRight(linesRects, unionCount, left);
                        }
                        else
                        {
                            unionCandidateBlockStart = linesRects.Count;
                        }

                        unionCount = linesRects.Count;
                    }

                    linesRects.Add(
                        GetBoundingRect(list, left));
                }

                // Joins the merged blocks from unionCandidateBlockStart up to, but not including,
                // the last mono line. With X, A(m), B, C(m), D, E(m), F the list [X, AB, CD, E, F]
                // becomes [X, ABCD, E, F].
                if (extendMonoLines &&
                    unionCandidateBlockStart != unionCount)
                {
                    UnionBlocksRange(linesRects, unionCandidateBlockStart, unionCount - unionCandidateBlockStart);
                }
            }

            return linesRects;
        }

        /// <summary>
        /// Sets the right edge of every rectangle from startIndex to the end, keeping its top, left
        /// and bottom.
        /// </summary>
        private static void ExtendToRight(List<Rect> linesRects,
                                          int startIndex,
                                          double right)
        {
            for (var index = startIndex; index < linesRects.Count; index++)
            {
                var rect = linesRects[index];
                linesRects[index] = new Rect(rect.TopLeft, new Point(right, rect.Bottom));
            }
        }

        /// <summary>
        /// Replaces count rectangles starting at startIndex with their union, stored at startIndex,
        /// so later rectangles shift down by count - 1. Rect is a value type, so the union is built
        /// on a local copy and written back.
        /// </summary>
        private static void UnionBlocksRange(List<Rect> linesRects,
                                             int startIndex,
                                             int count)
        {
            if (DebugTools.DevAssert(linesRects != null &&
                                     count >= 0 &&
                                     startIndex + count <= linesRects.Count).Failed)
            {
                return;
            }

            var endIndex = startIndex + count;
            var rect = linesRects[startIndex];
            for (var i = startIndex + 1; i < endIndex; i++)
            {
                rect.Union(linesRects[i]);
            }

            linesRects.RemoveRange(startIndex + 1, count - 1);
            linesRects[startIndex] = rect;
        }

        /// <summary>
        /// True when the first element of the first line is a math node whose parent or grandparent
        /// is an input-scriptable control node with its inputs area hidden. RenderGeometry then
        /// skips drawing that would be border only.
        /// </summary>
        private bool IsParentVisibilitySensitive =>
            _linesElements != null &&
            _linesElements.Count > 0 &&
            _linesElements[0].Count > 0 &&
            _linesElements[0][0] is VisualMathNode visualMathNode &&
            ((visualMathNode.ParentNode is VisualInputScriptableControlNode p1 &&
              p1.NodeInfo is IInputScriptableWithInputNodeInfo inputScriptableWithNodeInfo &&
              !inputScriptableWithNodeInfo.IsInputsAreaShown) ||
             (visualMathNode.ParentNode is VisualMathNode p2 &&
              p2.ParentNode is VisualInputScriptableControlNode p3 &&
              p3.NodeInfo is IInputScriptableWithInputNodeInfo inputScriptableWithNodeInfo2 &&
              !inputScriptableWithNodeInfo2.IsInputsAreaShown));

        /// <summary>
        /// The input-scriptable control node that is the parent, or failing that the grandparent,
        /// of the first element of the first line, and null when neither exists. GetBoundingRect
        /// clamps line rectangles to its right edge.
        /// </summary>
        private VisualMathNode ResizableParentNode =>
            _linesElements != null &&
            _linesElements.Count > 0 &&
            _linesElements[0].Count > 0 &&
               _linesElements[0][0] is VisualMathNode visualMathNode &&
            visualMathNode.ParentNode is VisualInputScriptableControlNode node
                ? node
                : _linesElements != null &&
              _linesElements.Count > 0 &&
              _linesElements[0].Count > 0 &&
                 _linesElements[0][0] is VisualMathNode visualMathNode2 &&
              visualMathNode2.ParentNode is VisualMathNode visualMathNode1 &&
              visualMathNode1.ParentNode is VisualInputScriptableControlNode node1
                ? node1
                : null;

        /// <summary>
        /// Debug check that adjacent line rectangles do not overlap with positive width and height.
        /// A pair is exempt when one line holds a step-range operator containing elements of the
        /// other. A null list passes.
        /// </summary>
        private bool AreLinesRectanglesNotIntersect_DEBUG(List<Rect> linesRects)
        {
            var result = true;
            if (linesRects == null)
            {
                return true;
            }
            for (var i = 1; i < linesRects.Count; i++)
            {
                if (!ContainsStepRangeAndItsDescendants(i - 1, i) &&
                    !ContainsStepRangeAndItsDescendants(i, i - 1))
                {
                    var rect = Rect.Intersect(linesRects[i - 1], linesRects[i]);
                    if (DoubleComparer.DefaultDoubleComparer.Compare(rect.Height, 0) == 1 &&
                        DoubleComparer.DefaultDoubleComparer.Compare(rect.Width, 0) == 1)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when line idx contains a step-range operator node and some element of line otherIdx
        /// lies inside it.
        /// </summary>
        private bool ContainsStepRangeAndItsDescendants(int idx, int otherIdx)
        {
            var stepRange = LinesElements[idx].OfType<VisualStepRangeOperatorNode>().FirstOrDefault();
            if (stepRange == null)
            {
                return false;
            }
            return LinesElements[otherIdx].Exists(element => element.IsDescendantOf(stepRange));
        }

        /// <summary>
        /// Returns one rectangle per excluded element in container coordinates, each stretched to
        /// the matching edge of bounds for every listed direction. Example: excluded
        /// (10,10)-(20,20) inside bounds (0,0)-(100,50) with Right and Down becomes
        /// (10,10)-(100,50). With no excluded elements the array is empty, which OnRender reads as
        /// nothing to cut out.
        /// </summary>
        private Rect[] GetInteriorBounds(Rect bounds)
        {
            var interiorBounds = new Rect[0];
            if (_excludedElements != null)
            {
                interiorBounds = new Rect[_excludedElements.Count];
                for (var i = 0; i < interiorBounds.Length; i++)
                {
                    var rect = GetChildRect(_excludedElements[i]);
                    if (_excludedElementsExtendDirections != null)
                    {
                        var left = rect.Left;
                        var right = rect.Right;
                        var top = rect.Top;
                        var bottom = rect.Bottom;

                        foreach (var excludedElementsExtendDirection in _excludedElementsExtendDirections)
                        {
                            switch (excludedElementsExtendDirection)
                            {
                                case Direction.Left:
                                    left = bounds.Left;
                                    break;
                                case Direction.Right:
                                    right = bounds.Right;
                                    break;
                                case Direction.Up:
                                    top = bounds.Top;
                                    break;
                                case Direction.Down:
                                    bottom = bounds.Bottom;
                                    break;
                            }
                        }
                        interiorBounds[i] = new Rect(new Point(left, top), new Point(right, bottom));
                    }
                    else
                    {
                        interiorBounds[i] = rect;
                    }
                }
            }
            return interiorBounds;
        }

        #endregion

        #region PRIVATE methods

        /// <summary>
        /// Re-targets the highlight at new lines, and InvalidateVisual makes OnRender draw with the
        /// new bounds. Unlike the constructor, this stores the excluded list as given rather than a
        /// copy.
        /// </summary>
        public void FitAroundElements(List<List<UIElement>> list,
                                      IList<UIElement> excludedList,
                                      Direction[] excludedElementsExtendDirections)
        {
            LinesElements = list;
            _excludedElements = excludedList;
            _excludedElementsExtendDirections = excludedElementsExtendDirections;
            InvalidateVisual();
        }

        /// <summary>
        /// Runs before LinesElements is set, building the brush and pen from the colour values
        /// current at construction.
        /// </summary>
        void Initialize()
        {
            Add();
            SetBrush(Color);
            SetPen(BorderColor);
            IsHitTestVisible = false;
        }

        /// <summary>
        /// Returns a line's bounding box in container coordinates, with left seeded from the caller
        /// so a mono-line left edge carries over to following lines. Elements outside
        /// AdornedElement are skipped. When a resizable parent exists, every right edge is clamped
        /// to the parent's right. Example: with the parent spanning 0-200, an element at 150-260
        /// contributes right 200.
        /// </summary>
        Rect GetBoundingRect(ICollection<UIElement> elements, double left = Double.PositiveInfinity)
        {
            // An empty line falls back to the whole adorned element.
            if (DebugTools.DevAssert(elements.Count != 0).Failed)
            {
                return new Rect(AdornedElement.RenderSize);
            }

            var top = Double.PositiveInfinity;

            var bottom = Double.NegativeInfinity;
            var right = Double.NegativeInfinity;

            var maxRight = Double.PositiveInfinity;
            var rightMostLeft = Double.PositiveInfinity;

            if (ResizableParentNode != null)
            {
                var rightMostChildRect = GetChildRect(ResizableParentNode);
                maxRight = rightMostChildRect.Right;
                rightMostLeft = rightMostChildRect.Left;
            }

            foreach (var element in elements)
            {
                if (!element.AssertNotNull().Failed && element.IsDescendantOf(AdornedElement))
                {
                    var rect = GetChildRect(element);

                    top = Math.Min(top, rect.Top);
                    bottom = Math.Max(bottom, rect.Bottom);
                    // An element that begins past the parent's right edge replaces left with the
                    // parent's left instead of taking the minimum.
                    left = maxRight < rect.Left ? rightMostLeft : Math.Min(left, rect.Left);
                    right = Math.Max(right, Math.Min(maxRight, rect.Right));
                }
            }

            return new Rect(new Point(left - PAD, top), new Point(right + PAD, bottom));
        }

        /// <summary>
        /// Measures a child in AdornedElement coordinates. A geometry-providing child that is a
        /// core element of a binary operator parent spans its full render width but only its
        /// geometry's vertical extent. An empty geometry gives a strip one unit high. Other
        /// children use their desired size at their own origin.
        /// </summary>
        Rect GetChildRect(UIElement child)
        {
            var transformToContainer = child.TransformToVisual(AdornedElement);
            IGeometryProvider geometryProvider = child as IGeometryProvider;
            IVisualBinaryOperatorNode parent = geometryProvider == null
                                                   ? null
                                                   : child.GetVisualParent() as IVisualBinaryOperatorNode;

            Rect rect;

            if (parent != null &&
                (parent.CoreElements.Contains(child) ||
                 parent.CoreElementsTopLine.Contains(child)))
            {
                var childGeometryBounds = geometryProvider.Geometry.Bounds;
                if (childGeometryBounds != Rect.Empty)
                {
                    rect = new Rect(0, childGeometryBounds.Top, child.RenderSize.Width, childGeometryBounds.Height);
                }
                else
                {
                    rect = new Rect(0, 0, child.DesiredSize.Width, 1);
                }
            }
            else
            {
                rect = new Rect(child.DesiredSize);
            }

            return transformToContainer.TransformBounds(rect);
        }

        void SetBrush(Color color)
        {
            _brush = color == Colors.Transparent ? null : new SolidColorBrush(color);
        }

        void SetPen(Color color)
        {
            _pen = color == Colors.Transparent ? null : new Pen(new SolidColorBrush(color), 1);
        }

        /// <summary>
        /// Turns clipping on at the first measure, then measures as the base does.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (!IsClipEnabled)
            {
                IsClipEnabled = true;
            }

            return base.MeasureOverride(constraint);
        }

        /// <summary>
        /// Draws either one rectangle per line, or, when elements are excluded, a single shape for
        /// the union of all lines with the excluded rectangles subtracted.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            var linesRects = BoundsPerLine;
            if (linesRects.IsNullOrEmpty())
            {
                return;
            }

            var bounds = linesRects.Aggregate(Rect.Empty, Rect.Union);

            if (DebugTools.DevAssert(bounds != Rect.Empty).Failed)
            {
                return;
            }

            double radius = 0;
            Pen borderPen = null;

            // Both rounded styles use radius 3; only RoundedWithBorder and LargerFrame pass the
            // border pen.
            switch (CornerStyle)
            {
                case HighlightCornerStyle.Rounded:
                    radius = 3;
                    break;

                case HighlightCornerStyle.RoundedWithBorder:
                    radius = 3;
                    borderPen = _pen;
                    break;
                case HighlightCornerStyle.Squared:
                    break;
                case HighlightCornerStyle.LargerFrame:
                    borderPen = _pen;
                    break;
            }

            var interiorBounds = GetInteriorBounds(bounds);
            if (interiorBounds.Length == 0)
            {
                linesRects.Each(
                    lineRect =>
                    RenderGeometry(dc, borderPen, new RectangleGeometry(lineRect, radius, radius)));

                return;
            }

            // Cut-outs are expected only with a single line, but the union bounds are used either
            // way.
            DebugTools.DevAssert(linesRects.Count == 1);
            Geometry geometry = new RectangleGeometry(bounds, radius, radius);
            // Subtracts each excluded rectangle in turn from the accumulated shape, using the same
            // corner radius.
            geometry = interiorBounds.Aggregate(
                geometry,
                (currentGeometry, excludeRect) =>
                new CombinedGeometry(
                    GeometryCombineMode.Exclude,
                    currentGeometry,
                    new RectangleGeometry(excludeRect, radius, radius)));

            RenderGeometry(dc, borderPen, geometry);
        }

        /// <summary>
        /// Draws when there is a fill, or a border while the parent is not visibility-sensitive;
        /// when a fill exists, the given border pen is passed along unchanged.
        /// </summary>
        void RenderGeometry(DrawingContext dc, Pen borderPen, Geometry bounds)
        {
            if ((borderPen != null && !IsParentVisibilitySensitive) || _brush != null)
            {
                dc.DrawGeometry(_brush, borderPen, bounds);
            }
        }

        #endregion

        #endregion

        #region IVisualMathNodeHighlighter members

        /// <summary>
        /// Write-only; forwards to the element's own Opacity.
        /// </summary>
        double IVisualMathNodeHighlighter.Opacity
        {
            set { Opacity = value; }
        }

        #endregion
    }

    #endregion
}
