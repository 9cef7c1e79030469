/*
 * Lays out a conjugate expression as an operand with an Overline above it. The Overline is added
 * to Children when the node is created, and operands are added later through the indexer.
 * MeasureStaticLayout measures the operands, makes the overline at least one glyph wide, and
 * builds a ConjugateLayoutManager. ArrangeStaticLayout, hit testing and ConjugateSymbolTopLeft
 * then read their rectangles from that layout, so a measure pass must run before any of them. Only
 * operand 0 takes part in the layout and in the baseline values.
 */
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Class for maintaining conjugate node state for use in the equation editing control.
    /// </summary>
    internal class VisualConjugateOperatorNode : VisualUnaryOperatorNodeForEditor,
        IVisualUnaryOperatorNode
    {
        /// <summary>
        /// Looked up once for the class. Its ChildCount sets the length of the operand array.
        /// </summary>
        private static readonly MathNodeDescriptor _conjugateDescriptor
            = DefaultDescriptorTable.Default["CONJUGATE"];

        private readonly VisualMathNode[] _nodeChildren;
        private readonly Fence _operatorSymbol;
        /// <summary>
        /// Stays null until the first MeasureStaticLayout. Only TextBaselineY checks for null; the
        /// other members that read it assume a measure has already happened.
        /// </summary>
        private ConjugateLayoutManager _layout;

        public VisualConjugateOperatorNode()
        {
            _nodeChildren = new VisualMathNode[_conjugateDescriptor.ChildCount];
            _operatorSymbol = new Overline();
            Children.Add(_operatorSymbol);
        }

        public override IVisualMathNode this[int index]
        {
            get => _nodeChildren[index];

            set
            {
                if (index > 1)
                {
                    throw new System.InvalidOperationException(
                        "Index cannot be greater than 0 when adding child nodes to an Conjugate.");
                }

                var node = value as VisualMathNode;
                // The previous operand at this index, if there is one.
                var oldNode = _nodeChildren[index];
                if (oldNode != null)
                {
                    Children.Remove(oldNode);
                }
                _nodeChildren[index] = node;
                // Any previous operand at this index is taken out of Children before the new one
                // is added.
                Children.Add(node);
            }
        }

        public VisualMathNode[] NodeChildren
        {
            get { return _nodeChildren; }
        }

        public Fence OperatorSymbol
        {
            get { return _operatorSymbol; }
        }

        public Point ConjugateSymbolTopLeft
        {
            // Used by the editor to place its clone of the overline. It is only valid after the
            // node has been measured.
            get { return _layout.OperatorSymbolRect.TopLeft; }
        }

        // This is the Y-coordinate of the "main" text baseline of an expression,
        // as expressed in local (non-transformed) coordinates.
        public override double TextBaselineY
        {
            get { return _layout == null ? 0.0 : _layout.TextBaselineOffset; }
        }

        public override double EffectiveBaselineY
        {
            get
            {
                // Adds the operand's script baseline to its effective baseline. For example,
                // values of 12 and 3 give 15.
                return _nodeChildren[0].EffectiveBaselineY + _nodeChildren[0].EffectiveScriptBaselineY;
            }
        }

        // This is the actual baseline that is used when computing the baseline of the parent node.
        // For most nodes, this is the same as the TextBaselineY; complex nodes such as matrices
        // may override this property to change the baseline of a node.
        public override double EffectiveScriptBaselineY
        {
            get
            {
                // Taken unchanged from operand 0, so the overline does not change the script
                // baseline.
                return _nodeChildren[0].EffectiveScriptBaselineY;
            }
        }

        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            OperatorSymbol.Visibility = visibility;
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            LayoutChildType childType;
            int childIndex;
            Direction childOffset;
            // The layout decides whether the point lies closest to an operand or to the operator,
            // and on which side.
            _layout.FindClosestChild(hitPoint, out childType, out childIndex,
                out childOffset);
            if (childType == LayoutChildType.OperandChild)
            {
                // A hit on an operand is passed down, with the point converted into that operand's
                // own coordinates.
                var node = _nodeChildren[childIndex];
                GeneralTransform transform = TransformToDescendant(node);
                return node.GetNodeAtPoint(transform.Transform(hitPoint));
            }
            // A hit on the operator's left or right side is reported on this node with that
            // direction. Any other hit on the operator gets Direction.None.
            if (childIndex == 0 && childOffset == Direction.Left)
            {
                return new VisualMathNodeHitTestResult(this,
                    Direction.Left,
                    Direction.None,
                    hitPoint);
            }
            if (childIndex == 0 && childOffset == Direction.Right)
            {
                return new VisualMathNodeHitTestResult(this,
                    Direction.Right,
                    Direction.None,
                    hitPoint);
            }
            return new VisualMathNodeHitTestResult(this,
                Direction.None,
                Direction.None,
                hitPoint);
        }

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            // Every operand is measured with the full available size before any sizes are
            // compared.
            foreach (VisualMathNode node in _nodeChildren)
            {
                node.Measure(availableSize);
            }

            double minWidth;
            // The overline is never narrower than one glyph. For example, an operand 4 wide and a
            // glyph 6 wide give a content width of 6, while an operand 20 wide gives 20.
            if (_nodeChildren[0].DesiredSize.Width < OperatorSymbol.Last.Width)
            {
                minWidth = OperatorSymbol.Last.Width;
            }
            else
            {
                minWidth = _nodeChildren[0].DesiredSize.Width;
            }

            // The content height follows the operand, and the width is the minimum width worked
            // out above.
            OperatorSymbol.ContentSize = new Size(minWidth, _nodeChildren[0].DesiredSize.Height);
            OperatorSymbol.Measure(OperatorSymbol.ContentSize);
            var childrenLayout = new[]
            {
                new LayoutItem(_nodeChildren[0].DesiredSize,
                    _nodeChildren[0].TextBaselineY)
            };
            var operatorLayout = new[]
            {
                new LayoutItem(_operatorSymbol.DesiredSize,
                    _operatorSymbol.TextBaselineY)
            };

            // A new layout manager is built on every measure. Its Arrange works out the rectangles
            // and the DesiredSize used below.
            _layout = new ConjugateLayoutManager(childrenLayout, operatorLayout);
            _layout.Arrange();
            return _layout.DesiredSize;
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // Places the operand and the overline in the rectangles computed during measure. The
            // arrange size passed in is ignored in favour of DesiredSize.
            _nodeChildren[0].ArrangeMathNode(_layout.ConjugatedExprRect);
            OperatorSymbol.ArrangeMathNode(_layout.OperatorSymbolRect);
            return DesiredSize;
        }

        #region IVisualUnaryOperatorNode Members

        public override VisualMathNode Child
        {
            get { return _nodeChildren[0]; }
            // Goes through the indexer, so Children stays in step with the operand array.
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
            get { return Child; }
            set { Child = (VisualMathNode)value; }
        }

        public override IVisualMathNode[] NavigatableParts
        {
            get
            {
                // Only the overline is offered for navigation, not the operand.
                return new[] { OperatorElement };
            }
        }

        #endregion
    }
}
