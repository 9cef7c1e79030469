/*
 * Lays out one operand above a horizontal right-arrow Fence and handles hit tests for this unary
 * node. Measure sizes the operand and widens the arrow to at least the operand's width. It then
 * builds a VectorizationLayoutManager from both sizes and baselines. Arrange, hit testing and the
 * symbol position all read that layout, so they depend on a prior measure pass. The arrow is
 * exposed so an editor can show or hide it.
 */
using System.Windows;
using System.Windows.Media;

using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    ///<summary>
    /// Represents a visual node of math type VECTORIZATION. This is a unary operator node that displays its operand above a long right arrow.
    ///</summary>
    ///
    internal class VisualVectorizationOperatorNode
        : VisualUnaryOperatorNodeForEditor,
            IVisualUnaryOperatorNode
    {
        #region Data Members
        /// <summary>
        /// The descriptor's ChildCount sizes the operand array; it is looked up once and shared by
        /// all instances.
        /// </summary>
        private static readonly MathNodeDescriptor _vectorizationDescriptor = DefaultDescriptorTable.Default["VECTORIZATION"];
        private readonly VisualMathNode[] _nodeChildren;
        private readonly Fence _operatorSymbol;
        private VectorizationLayoutManager _layout;
        #endregion

        #region Initialization
        /// <summary>
        /// The arrow is added to Children right away; the operand is added later, when it is
        /// assigned through the indexer.
        /// </summary>
        public VisualVectorizationOperatorNode()
        {
            _nodeChildren = new VisualMathNode[_vectorizationDescriptor.ChildCount];
            _operatorSymbol = new HorizontalRightArrow();
            Children.Add(_operatorSymbol);
        }
        #endregion

        #region Properties
        #region Overrides

        /// <summary>
        /// Gets and sets the child nodes of this vectorization node by index.
        /// Only 0 is a valid index, since vectorization expressions have 1 unchangeable operand.
        /// </summary>
        public override IVisualMathNode this[int index]
        {
            get { return _nodeChildren[index]; }
            set
            {
                // Assigning stores the node in the array and also adds it to Children, so the
                // operand takes part in the visual tree.
                if (index > 1)
                {
                    throw new System.InvalidOperationException(
                        "Index cannot be greater than 0 when adding child nodes " +
                        "to an Vectorization.");
                }
                var visualNode = value as VisualMathNode;
                _nodeChildren[index] = visualNode;
                Children.Add(visualNode);
            }
        }

        /// <summary>
        /// Gets the single child of this vectorization node
        /// </summary>
        public VisualMathNode[] NodeChildren
        {
            get { return _nodeChildren; }
        }
        #endregion Overrides

        public Fence OperatorSymbol
        {
            get { return _operatorSymbol; }
        }

        public Point VectorizationSymbolTopLeft
        {
            // Reads the layout built during measure, so it needs at least one measure pass first.
            get { return _layout.OperatorSymbolRect.TopLeft; }
        }

        public override double TextBaselineY
        {
            get
            {
                // Before the first measure there is no layout, so the baseline is reported as 0.
                return _layout == null ? 0 : _layout.TextBaselineOffset;
            }
        }

        public override double EffectiveBaselineY
        {
            // Adds the operand's two baselines; e.g. 10 and 4 give 14.
            get { return _nodeChildren[0].EffectiveBaselineY + _nodeChildren[0].EffectiveScriptBaselineY; }
        }

        public override double EffectiveScriptBaselineY
        {
            get { return _nodeChildren[0].EffectiveScriptBaselineY; }
        }

        #endregion

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            LayoutChildType lct;
            int idx;
            Direction dir;

            // The layout decides whether the point is nearest the operand or the arrow, and from
            // which direction it was approached.
            _layout.FindClosestChild(hitPoint, out lct, out idx, out dir);

            // Operand hits are passed on in the operand's own coordinates; arrow hits at index 0
            // keep a Right or Down direction, and anything else falls back to ArtificialStart.
            if (lct == LayoutChildType.Node)
            {
                var child = _nodeChildren[idx];
                var transform = TransformToDescendant(child);
                return child.GetNodeAtPoint(transform.Transform(hitPoint));
            }
            else if (idx == 0 && (dir == Direction.Right))
            {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.ArtificialStart, hitPoint);
            }
            else if (idx == 0 && (dir == Direction.Down))
            {
                return new VisualMathNodeHitTestResult(this, Direction.Down, Direction.ArtificialStart, hitPoint);
            }
            else
            {
                return new VisualMathNodeHitTestResult(this, Direction.ArtificialStart, Direction.ArtificialStart, hitPoint);
            }
        }
        protected override Size MeasureStaticLayout(Size availableSize)
        {
            double maxWidth;
            foreach (VisualMathNode vmnChild in _nodeChildren)
            {
                vmnChild.Measure(availableSize);
            }
            // The arrow spans whichever is wider: e.g. an operand 30 wide with Last 12 wide gives
            // 30, and an operand 8 wide gives 12.
            if (_nodeChildren[0].DesiredSize.Width < OperatorSymbol.Last.Width)
                maxWidth = OperatorSymbol.Last.Width;
            else
                maxWidth = _nodeChildren[0].DesiredSize.Width;

            OperatorSymbol.ContentSize = new Size(maxWidth,
                                                  _nodeChildren[0].DesiredSize.Height);
            _operatorSymbol.Measure(OperatorSymbol.ContentSize);

            // Each layout item pairs a measured size with its text baseline, so the manager can
            // align the operand and the arrow.
            var nodes = new[] { new LayoutItem(_nodeChildren[0].DesiredSize, _nodeChildren[0].TextBaselineY) };
            var symbols = new[] { new LayoutItem(_operatorSymbol.DesiredSize, _operatorSymbol.TextBaselineY) };

            // A new layout is built on every measure; Arrange and hit testing use the most recent
            // one.
            _layout = new VectorizationLayoutManager(nodes, symbols);
            _layout.Arrange();

            return _layout.DesiredSize;
        }
        /// <summary>
        /// Places both parts in the rectangles computed during measure and reports the measured
        /// size, whatever finalSize is.
        /// </summary>
        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            _nodeChildren[0].ArrangeMathNode(_layout.VectorizedExprRect);
            OperatorSymbol.ArrangeMathNode(_layout.OperatorSymbolRect);
            return DesiredSize;
        }
        public override VisualMathNode Child
        {
            get { return _nodeChildren[0]; }
            // Goes through the indexer, so the child is also added to Children.
            set { this[0] = value; }
        }

        public override VisualMathNode OperatorElement
        {
            get { return OperatorSymbol; }
        }

        public IVisualMathNode Operator
        {
            get { return OperatorSymbol; }
        }

        IVisualMathNode IVisualUnaryOperatorNode.Child
        {
            get { return Child; } set { Child = (VisualMathNode)value; }
        }

        public override IVisualMathNode[] NavigatableParts
        {
            // Navigation only offers the operator; the operand is reached through Child.
            get { return new[] { OperatorElement }; }
        }

        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            // Lets the editor hide this arrow while it draws its own copy in its place.
            OperatorSymbol.Visibility = visibility;
        }

        /// <summary>
        /// Explicit IVisualNode members forward to the FrameworkElement's own Loaded event and
        /// IsLoaded flag.
        /// </summary>
        event RoutedEventHandler IVisualNode.Loaded { add { base.Loaded += value; } remove { base.Loaded -= value; } }
        bool IVisualNode.IsLoaded { get { return base.IsLoaded; } }
    }
}
