/*
 * Draws an nth-root expression: slot 0 holds the index, shown at script font size, slot 1 holds
 * the radicand, and the node adds its own root symbol and overbar. A measure pass measures both
 * slots, builds ContentSize from the radicand plus padding, sizes the symbol and overbar to it,
 * and gives all four sizes to NthRootLayoutManager. Arrange and hit testing then reuse that
 * layout's rectangles. _layout is only created while measuring, so the members that read it, apart
 * from TextBaselineY, need a measure pass first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    internal class VisualNthRootOperatorNode : VisualMathNode
    {
        /// <summary>
        /// Shared by every instance and overwritten by each constructor with the root symbol's
        /// right margin; MeasureStaticLayout adds it to the content width.
        /// </summary>
        public static double ROOT_SYMBOL_RIGHT_MARGIN;
        /// <summary>
        /// Looked up once for the type; its ChildCount sizes the slot array and sets the upper
        /// bound the indexer checks.
        /// </summary>
        private static readonly MathNodeDescriptor _nthRootDescriptor =
            DefaultDescriptorTable.Default["NTHROOT"];
        /// <summary>
        /// Public mutable statics shared by all instances; changing one affects every later measure
        /// pass.
        /// </summary>
        public static double ROOT_EXPR_TOP_PADDING = 2;
        public static double ROOT_EXPR_HORIZONTAL_PADDING = 1;
        public static double ROOT_SYMBOL_X_POS_ADJUSTMENT = 3;
        public static double ROOT_SYMBOL_Y_POS_ADJUSTMENT = .45;
        public static double NTH_EXPR_BOTTOM_PADDING = 1;
        /// <summary>
        /// Null until the first MeasureStaticLayout call, and replaced on every measure pass.
        /// </summary>
        private NthRootLayoutManager _layout;

        public Size ContentSize
        {
            get => (Size)GetValue(ContentSizeProperty);
            set => SetValue(ContentSizeProperty, value);
        }

        /// <summary>
        /// AffectsMeasure, so any change to ContentSize invalidates this node's measure.
        /// </summary>
        public static readonly DependencyProperty ContentSizeProperty =
            DependencyProperty.Register(
                name: "ContentSize",
                propertyType: typeof(Size),
                ownerType: typeof(VisualNthRootOperatorNode),
                typeMetadata: new FrameworkPropertyMetadata(
                    defaultValue: default(Size),
                    flags: FrameworkPropertyMetadataOptions.AffectsMeasure));

        private VisualMathNode[] _nodeChildren = new VisualMathNode[_nthRootDescriptor.ChildCount];
        private readonly VisualScaledSymbolNode _rootSymbol = new VisualScaledSymbolNode('√');
        private readonly Fence _overbar = new Overline();

        public VisualNthRootOperatorNode()
        {
            // Copied into the static so MeasureStaticLayout can add the symbol's right margin to
            // the content width.
            ROOT_SYMBOL_RIGHT_MARGIN = _rootSymbol.Margin.Right;
            _nodeChildren = new VisualMathNode[_nthRootDescriptor.ChildCount];
            // The symbol and overbar are added before any operand, so slot children set through
            // the indexer come after them in Children.
            Children.Add(_rootSymbol);
            Children.Add(_overbar);
        }

        /// <summary>
        /// Only the index slot (0) gets a smaller font, scaled from this node's MathFormat by the
        /// script ratio; the radicand keeps the inherited format.
        /// </summary>
        public override void ModifyChildMathFormat(int childIndex, MathFormatValues childMathFormat)
        {
            if (childIndex == 0)
            {
                childMathFormat.FontSize = FontManager
                    .GetScaledFontSize(MathFormat, FontConstants.ScriptFontSizeRatio);
            }
        }

        public override IVisualMathNode this[int index]
        {
            get => _nodeChildren[index];
            set
            {
                // Only the upper bound is checked here; a negative index reaches the array access
                // and throws IndexOutOfRangeException.
                if (index >= _nthRootDescriptor.ChildCount)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "Index cannot be greater than {0} when adding child nodes to an NthRoot.",
                            _nthRootDescriptor.ChildCount - 1));
                }

                // A value that is not a VisualMathNode is stored as null.
                var childNode = value as VisualMathNode;
                if (childNode != null && index == 0)
                {
                    // An empty index placeholder shows its operator only while active; a real
                    // index expression always shows it.
                    if (childNode is VisualPlaceholderNode)
                    {
                        childNode.ShowOperatorOnlyWhenActive = true;
                    }
                    else
                    {
                        childNode.ShowOperatorOnlyWhenActive = false;
                    }

                    double fontSize = FontManager.GetScaledFontSize(MathFormat, FontConstants.ScriptFontSizeRatio);

                    // Checks that ModifyChildMathFormat has already given the index child the
                    // script font size.
                    DebugTools.DevAssert(childNode.MathFormat.FontSize == fontSize);
                }

                _nodeChildren[index] = childNode;
                Children.Add(childNode);
            }
        }

        public VisualMathNode[] NodeChildren => _nodeChildren;

        public VisualScaledSymbolNode RootSymbol => _rootSymbol;

        public Fence Overbar => _overbar;

        /// <summary>
        /// Only the root symbol is a navigation stop; the overbar is not.
        /// </summary>
        public override IVisualMathNode[] NavigatableParts
        {
            get
            {
                return new IVisualMathNode[]
                {
                    RootSymbol,
                };
            }
        }

        public Point RootSymbolTopLeft => _layout.RootSymbolRect.TopLeft;

        public Point OverbarTopLeft => _layout.OverbarRect.TopLeft;

        public override double TextBaselineY
        {
            get
            {
                // Lets the baseline be read before the first measure pass, when no layout exists
                // yet.
                if (_layout is null)
                {
                    return 0;
                }

                return _layout.TextBaselineOffset;
            }
        }

        /// <summary>
        /// Takes the symbol's own baseline and shifts it by the overbar's top within this node.
        /// </summary>
        public override double EffectiveBaselineY => _rootSymbol.EffectiveBaselineY + _layout.OverbarRect.Top;

        /// <summary>
        /// Script baseline comes from the radicand (slot 1), not from the index.
        /// </summary>
        public override double EffectiveScriptBaselineY => _nodeChildren[1].EffectiveScriptBaselineY;

        /// <summary>
        /// Affects only the symbol and overbar; both operand slots stay as they are.
        /// </summary>
        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            RootSymbol.Visibility = visibility;
            Overbar.Visibility = visibility;
        }

        /// <summary>
        /// If the closest layout item is an operand, the point is moved into that child's
        /// coordinates and the search continues there. Otherwise index 0 on the left side or index
        /// 1 on the right side yields a node-level result on that side, and anything else yields
        /// one with no side.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            _layout.FindClosestChild(hitPoint, out LayoutChildType itemType, out int childIndex, out Direction neighborSide);
        
            if (itemType == LayoutChildType.Child)
            {
                VisualMathNode node = _nodeChildren[childIndex];
                GeneralTransform transform = TransformToDescendant(node);
                return node.GetNodeAtPoint(transform.Transform(hitPoint));
            }
            else if (childIndex == 0 && neighborSide == Direction.Left)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.NoneForward, hitPoint);
            }
            else if (childIndex == 1 && neighborSide == Direction.Right)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.NoneForward, hitPoint);
            }

            return new VisualMathNodeHitTestResult(this, Direction.NoneForward, Direction.NoneForward, hitPoint);
        }

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Both slots must be filled before measuring; a null slot throws
            // NullReferenceException here.
            foreach (var child in _nodeChildren)
            {
                child.Measure(availableSize);
            }

            // For example, a 40×20 radicand with horizontal padding 1, top padding 2 and a symbol
            // right margin of 3 gives a 44×22 content size.
            ContentSize = new Size(
                width: _nodeChildren[1].DesiredSize.Width + ROOT_EXPR_HORIZONTAL_PADDING + ROOT_SYMBOL_RIGHT_MARGIN,
                height: _nodeChildren[1].DesiredSize.Height + ROOT_EXPR_TOP_PADDING);

            // Unbounded in width but bounded to the content height, so the symbol is measured
            // against the radicand plus top padding.
            RootSymbol.Measure(new Size(double.PositiveInfinity, ContentSize.Height));
            // The overbar gets the content width, so it spans the radicand plus padding.
            Overbar.Measure(new Size(ContentSize.Width, double.PositiveInfinity));

            // The order matches _nodeChildren: index first, then radicand. ArrangeStaticLayout and
            // GetNodeAtPoint rely on these positions.
            var childItems = new LayoutItem[]
            {
                new LayoutItem(_nodeChildren[0].DesiredSize),
                new LayoutItem(
                    itemSize: _nodeChildren[1].DesiredSize,
                    textBaseline: _nodeChildren[1].TextBaselineY)
            };

            // Symbol first, then overbar; the layout reports their rectangles as RootSymbolRect
            // and OverbarRect.
            var othItems = new LayoutItem[]
            {
                new LayoutItem(
                    itemSize: RootSymbol.DesiredSize,
                    textBaseline: _rootSymbol.TextBaselineY),
                new LayoutItem(
                    itemSize: Overbar.DesiredSize,
                    textBaseline: _overbar.TextBaselineY)
            };

            _layout = new NthRootLayoutManager(childItems, othItems);
            _layout.Arrange();

            return _layout.DesiredSize;
        }

        /// <summary>
        /// Places every part at the rectangle computed during measure; finalSize is not used and
        /// DesiredSize is returned.
        /// </summary>
        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            _nodeChildren[0].ArrangeMathNode(_layout.ChildItems[0].Rect);
            _nodeChildren[1].ArrangeMathNode(_layout.ChildItems[1].Rect);
            RootSymbol.ArrangeMathNode(_layout.RootSymbolRect);
            Overbar.ArrangeMathNode(_layout.OverbarRect);

            return DesiredSize;
        }
    }
}
