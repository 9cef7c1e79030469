/*
 * Lays out a try/on-error block. A "try" label sits above the first body child, an "on error"
 * label sits above the second, both bodies are indented by a fixed pad, and a faint vertical line
 * to the right spans the content. Measure sizes the line to the content, centers the content
 * vertically within the line's height, and stores a top-left point for each part, which arrange
 * then uses. Hit testing checks the parts in a fixed order, from the right and left edges and then
 * from the bottom up, to map a point to an edge of the node, a body or a label row. The editor
 * uses the visibility switch to swap the labels for its own copies.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal
{
    internal class VisualTryNode : VisualMathNode
    {
        /// <summary>
        /// The indent of both bodies relative to the labels, which sit at x 0.
        /// </summary>
        private const double BODY_LEFT_PAD = 8.0;
        
        #region Declarations

        private VisualSymbolNode _tryOperator;
        
        private VisualSymbolNode _onErrorOperator;

        private VerticalFence _operatorRightMinorPart;

        /// <summary>
        /// Half of the extra height the line has beyond the content, and so the y at which the try
        /// label starts.
        /// </summary>
        private double _verticalOffset;

        /// <summary>
        /// Slot 0 holds the try body and slot 1 the error body, both filled through the indexer;
        /// measure, arrange and hit testing read both slots.
        /// </summary>
        private readonly VisualMathNode[] _nodeChildren;

        #endregion Declarations

        public VisualTryNode()
        {
            _nodeChildren = new VisualMathNode[2];
            _tryOperator = new VisualSymbolNode("try",Valbeza.EquationEditor.Tree.SymbolMargin.None);
            SetOperatorFontProperties(_tryOperator.MathFormat);
            Children.Add(_tryOperator);
            _onErrorOperator = new VisualSymbolNode("on error",Valbeza.EquationEditor.Tree.SymbolMargin.None);
            SetOperatorFontProperties(_onErrorOperator.MathFormat);
            Children.Add(_onErrorOperator);
            _operatorRightMinorPart = VerticalFence.CreateVerticalLine();
            _operatorRightMinorPart.Opacity = .3;
            Children.Add(_operatorRightMinorPart);
        }

        public VisualMathNode[] NodeChildren
        {
            get { return _nodeChildren; }
        }

        public VisualSymbolNode TryOperator
        {
            get { return _tryOperator; }
        }

        public VisualSymbolNode OnErrorOperator
        {
            get { return _onErrorOperator; }
        }

        public override IVisualMathNode[] NavigatableParts
        {
            get
            {
                // Only the two labels are navigable parts; the bodies and the line are not listed.
                return new IVisualMathNode[] { TryOperator, OnErrorOperator };
            }
        }

        public override double EffectiveBaselineY
        {
            // The effective baseline is the full desired height, so it sits at the bottom of the
            // block.
            get { return DesiredSize.Height; }
        }

        public override double EffectiveScriptBaselineY
        {
            get { return 0; }
        }
        
        public override double TextBaselineY
        {
            get { return TryOperator.TextBaselineY + _verticalOffset; }
        }
        
        public override IVisualMathNode this[int index]
        {
            get { return _nodeChildren[index]; }
            set
            {
                // Only indices above 1 are rejected here, and a negative index reaches the array
                // and throws its own exception there.
                if (index > 1)
                {
                    throw new System.InvalidOperationException("Try statement has only 2 children.");
                }
                var nodeValue = value as VisualMathNode;
                _nodeChildren[index] = nodeValue;
                // Assigning a slot also adds the node to the panel's children so that it is
                // measured and drawn.
                Children.Add(nodeValue);
            }
        }
        #region Properties

        public Point TryOperatorTopLeft
        {
            get
            {
                return _tryOperatorTopLeft;
            }
        }

        public Point OnErrorOperatorTopLeft
        {
            get
            {
                return _onErrorOperatorTopLeft;
            }
        }
        #endregion Properties

        #region Measure/Arrange

        protected override Size MeasureOverride(Size availableSize)
        {

            // Every part is measured with unlimited space, so each reports its natural size
            // regardless of availableSize.
            _nodeChildren[0].Measure(WpfUtils.SizeInfinity);

            _nodeChildren[1].Measure(WpfUtils.SizeInfinity);

            _tryOperator.Measure(WpfUtils.SizeInfinity);

            _onErrorOperator.Measure(WpfUtils.SizeInfinity);

            Size measuredDesiredSize = new Size();
            // Width example: labels 30 and 50 wide with bodies 100 and 80 wide give max(50, 8 +
            // 100) = 108.
            measuredDesiredSize.Width = System.Math.Max(
                System.Math.Max(_tryOperator.DesiredSize.Width, _onErrorOperator.DesiredSize.Width),
                BODY_LEFT_PAD + System.Math.Max(_nodeChildren[0].DesiredSize.Width, _nodeChildren[1].DesiredSize.Width));
            // The four parts stack vertically, so the content height is their sum.
            measuredDesiredSize.Height = _tryOperator.DesiredSize.Height + _nodeChildren[0].DesiredSize.Height +
                _onErrorOperator.DesiredSize.Height + _nodeChildren[1].DesiredSize.Height;
            // The line receives the content size before it is measured, so its desired height
            // follows the content.
            _operatorRightMinorPart.ContentSize = measuredDesiredSize;
            _operatorRightMinorPart.Measure(WpfUtils.SizeInfinity);

            Size totalDesiredSize = new Size();
            totalDesiredSize.Width = measuredDesiredSize.Width + _operatorRightMinorPart.DesiredSize.Width;
            totalDesiredSize.Height = _operatorRightMinorPart.DesiredSize.Height;

            _verticalOffset = (totalDesiredSize.Height - measuredDesiredSize.Height) / 2;
            double x, y;
            x = 0;
            y = 0;

            x += BODY_LEFT_PAD;
            // Because TextBaselineY is the try label's baseline plus the offset, this y equals
            // _verticalOffset.
            y = TextBaselineY - _tryOperator.TextBaselineY;

            _tryOperatorTopLeft = new Point(0, y);
            y += _tryOperator.DesiredSize.Height;

            _firstChildTopLeft = new Point(x, y);
            y += _nodeChildren[0].DesiredSize.Height;

            _onErrorOperatorTopLeft = new Point(0, y);
            y += _onErrorOperator.DesiredSize.Height;

            _secondChildTopLeft = new Point(x, y);

            var operatorRightMinorPartWidth = _operatorRightMinorPart.ContentSize.Width;
            y = 0;
            // The line is placed at the x given by its ContentSize width, which is the content
            // width set above, and at the top.
            _operatorRightMinorPartTopLeft = new Point(operatorRightMinorPartWidth, y);

            FireMeasureOverideCompleted();
            return totalDesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _tryOperator.Arrange(new Rect(_tryOperatorTopLeft, _tryOperator.DesiredSize));
            _nodeChildren[0].Arrange(new Rect(_firstChildTopLeft, _nodeChildren[0].DesiredSize));
            _onErrorOperator.Arrange(new Rect(_onErrorOperatorTopLeft, _onErrorOperator.DesiredSize));
            _nodeChildren[1].Arrange(new Rect(_secondChildTopLeft, _nodeChildren[1].DesiredSize));
            _operatorRightMinorPart.Arrange(new Rect(_operatorRightMinorPartTopLeft, _operatorRightMinorPart.DesiredSize));
            return DesiredSize;
        }

        #endregion // Measure/Arrange

        #region Hit Testing
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // The order matters. A point at or right of the line's left edge is reported first as
            // this node with Right in the first direction, and a point at or left of the try
            // label's left edge is reported next with Left.
            var pointInVerticalFenceSpace = TransformToDescendant(_operatorRightMinorPart).Transform(hitPoint);
            if (pointInVerticalFenceSpace.X >= 0)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.None, hitPoint);
            }
            var pointInTryOperatorSpace = TransformToDescendant(_tryOperator).Transform(hitPoint);
            if (pointInTryOperatorSpace.X <= 0)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.None, hitPoint);
            }

            var pointInLastChild = TransformToDescendant(_nodeChildren[1]).Transform(hitPoint);
            // The vertical tests run bottom-up, so any point at or below the second body's top
            // goes to that body, in its own coordinates.
            if (pointInLastChild.Y >= 0)
            {
                return _nodeChildren[1].GetNodeAtPoint(pointInLastChild);
            }
            var pointInInErrorOperatorSpace = TransformToDescendant(_onErrorOperator).Transform(hitPoint);
            if (pointInInErrorOperatorSpace.Y >= 0)
            {
                // A point between the top of the on-error label and the second body maps to this
                // node with Right in the second direction.
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Right, hitPoint);
            }
            var pointInFirstChild = TransformToDescendant(_nodeChildren[0]).Transform(hitPoint);
            if (pointInFirstChild.Y >= 0)
            {
                return _nodeChildren[0].GetNodeAtPoint(pointInFirstChild);
            }
            // The remaining area, which is the try label row above the first body, maps to this
            // node with Left in the second direction.
            return new VisualMathNodeHitTestResult(this, Direction.None, Direction.Left, hitPoint);
        }
        #endregion Hit Testing

        public void SetVisibilityOfOperatorSymbol(Visibility visibility)
        {
            _tryOperator.Visibility = visibility;
            _onErrorOperator.Visibility = visibility;
            _operatorRightMinorPart.Visibility = visibility;
        }

        #region Declarations

        private Point _tryOperatorTopLeft;

        private Point _onErrorOperatorTopLeft;

        private Point _firstChildTopLeft;

        private Point _secondChildTopLeft;

        private Point _operatorRightMinorPartTopLeft;
        #endregion Declarations
    }
}
