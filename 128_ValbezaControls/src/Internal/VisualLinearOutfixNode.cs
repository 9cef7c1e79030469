/*
 * Lays out a child between two fences that stretch to the child's measured size. Measure first
 * gives the content size to both fences and measures them. It then stores the child's offset in
 * _childTopLeft. Arrange, the baseline properties and hit testing all reuse that offset, so they
 * depend on a prior measure. A point on a fence selects this node on that fence's side; any other
 * point goes to the child.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// An expression between two fences that grow with it: parentheses, absolute value bars, a
    /// determinant's bars. Horizontal fences stand left and right of the child; otherwise the
    /// right fence lies above it and the left fence below. Children holds the child first, then
    /// the two fences.
    /// </summary>
    internal class VisualLinearOutfixNode : VisualOutfixNode
    {
        private readonly bool _horizontal;
        private readonly Fence _leftFence;
        private readonly Fence _rightFence;
        private VisualMathNode _child;
        /// <summary>
        /// The child's offset from this node's top-left corner, set by MeasureStaticLayout.
        /// </summary>
        private Point _childTopLeft;

        /// <summary>
        /// Both fences are created and added here and stay for the node's life; the child is added
        /// later through Child.
        /// </summary>
        public VisualLinearOutfixNode(bool horizontal, DelegateFunction0<Fence> leftFenceFactory, DelegateFunction0<Fence> rightFenceFactory)
        {
            _horizontal = horizontal;
            _leftFence = leftFenceFactory();
            _rightFence = rightFenceFactory();
            Children.Add(_leftFence);
            Children.Add(_rightFence);
        }

        public static VisualLinearOutfixNode CreateParens()
        {
            return new VisualLinearOutfixNode(true, VerticalFence.CreateLeftParen, VerticalFence.CreateRightParen);
        }

        public static VisualLinearOutfixNode CreateAbsoluteValue()
        {
            return new VisualLinearOutfixNode(true, VerticalFence.CreateVerticalLine, VerticalFence.CreateVerticalLine);
        }

        /// <summary>
        /// Built the same way as an absolute value: one vertical bar on each side.
        /// </summary>
        public static VisualLinearOutfixNode CreateDeterminate()
        {
            return new VisualLinearOutfixNode(true, VerticalFence.CreateVerticalLine, VerticalFence.CreateVerticalLine);
        }

        public VisualMathNode Child
        {
            get => _child;
            set
            {
                if (_child != null)
                {
                    Children.Remove(_child);
                }
                _child = value;
                if (_child != null)
                {
                    // Inserting at index 0 keeps the child ahead of the two fences in Children.
                    Children.Insert(0, _child);
                }
                InvalidateMeasure();
            }
        }

        public override IVisualMathNode this[int index]
        {
            // Slot 0 is the child; other slots go to the base.
            get => index == 0 ? _child : base[index];
            set
            {
                if (index != 0)
                {
                    base[index] = value;
                }
                Child = (VisualMathNode)value;
            }
        }

        public override IVisualMathNode LeftFence => _leftFence;

        public override IVisualMathNode RightFence => _rightFence;

        public override VisualMathNode[] NodeChildren => new[] { _child };

        public override bool Horizontal => _horizontal;

        /// <summary>
        /// What stands between the fences: the child.
        /// </summary>
        protected virtual FrameworkElement Content => _child;

        /// <summary>
        /// Subclasses that show other content can supply its baseline; a missing child gives 0.
        /// </summary>
        protected virtual double ContentBaselineY => _child?.TextBaselineY ?? 0;

        /// <summary>
        /// The content's size without the fences; hit testing uses it to find the content's far
        /// edge.
        /// </summary>
        public override Size DesiredSizeWithoutFences => Content?.DesiredSize ?? new Size();

        /// <summary>
        /// Yields only the two fences, not the child.
        /// </summary>
        public override IEnumerable<UIElement> CoreElements
        {
            get
            {
                yield return _leftFence;
                yield return _rightFence;
            }
        }

        public override void SetParensVisibility(Visibility visibility)
        {
            _leftFence.Visibility = visibility;
            _rightFence.Visibility = visibility;
        }

        /// <summary>
        /// The content baseline shifted into this node's coordinates by the child's offset.
        /// </summary>
        public override double TextBaselineY => ContentBaselineY + _childTopLeft.Y;

        /// <summary>
        /// Falls back to the content baseline when there is no child.
        /// </summary>
        public override double EffectiveBaselineY => (_child?.EffectiveBaselineY ?? ContentBaselineY) + _childTopLeft.Y;

        public override double EffectiveScriptBaselineY => (_child?.EffectiveScriptBaselineY ?? 0) + _childTopLeft.Y;

        protected Point ContentTopLeft => _childTopLeft;

        protected override Size MeasureStaticLayout(Size availableSize)
        {
            Size content = new Size();
            if (Content != null)
            {
                Content.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
                content = Content.DesiredSize;
            }
            // The fences get the content size before their own measure, so a VerticalFence grows
            // to the content's height.
            _leftFence.ContentSize = content;
            _rightFence.ContentSize = content;
            _leftFence.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
            _rightFence.Measure(Valbeza.Wpf.WpfUtils.SizeInfinity);
            if (_horizontal)
            {
                // Horizontal case: content 30×16 with fences 5 wide and 24 tall gives a height of
                // 24, the child at (5, 4), and a size of 40×24.
                double height = Math.Max(content.Height, Math.Max(_leftFence.DesiredSize.Height, _rightFence.DesiredSize.Height));
                _childTopLeft = new Point(_leftFence.DesiredSize.Width, (height - content.Height) / 2);
                return new Size(_leftFence.DesiredSize.Width + content.Width + _rightFence.DesiredSize.Width, height);
            }
            // Vertical case: the width is the widest of the content and the fences. The child is
            // centred in that width and starts below the right fence's height.
            double width = Math.Max(content.Width, Math.Max(_leftFence.DesiredSize.Width, _rightFence.DesiredSize.Width));
            _childTopLeft = new Point((width - content.Width) / 2, _rightFence.DesiredSize.Height);
            return new Size(width, _rightFence.DesiredSize.Height + content.Height + _leftFence.DesiredSize.Height);
        }

        protected override Size ArrangeStaticLayout(Size finalSize)
        {
            // Uses DesiredSize rather than finalSize, so extra room does not stretch the layout.
            Size size = DesiredSize;
            if (_horizontal)
            {
                // Each fence is centred on the cross axis of the node.
                _leftFence.Arrange(new Rect(new Point(0, (size.Height - _leftFence.DesiredSize.Height) / 2), _leftFence.DesiredSize));
                _rightFence.Arrange(new Rect(new Point(size.Width - _rightFence.DesiredSize.Width, (size.Height - _rightFence.DesiredSize.Height) / 2), _rightFence.DesiredSize));
            }
            else
            {
                _rightFence.Arrange(new Rect(new Point((size.Width - _rightFence.DesiredSize.Width) / 2, 0), _rightFence.DesiredSize));
                _leftFence.Arrange(new Rect(new Point((size.Width - _leftFence.DesiredSize.Width) / 2, size.Height - _leftFence.DesiredSize.Height), _leftFence.DesiredSize));
            }
            // The child goes to the offset computed during measure.
            Content?.Arrange(new Rect(_childTopLeft, Content.DesiredSize));
            return size;
        }

        /// <summary>
        /// A point on a fence hits this node (on that side); any other goes to the child.
        /// </summary>
        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            if (!HideFromClicks)
            {
                // Horizontal: a point left of the content is on the left fence. Vertical: a point
                // below the content is on the left fence, which lies at the bottom.
                if (_horizontal ? hitPoint.X < _childTopLeft.X : hitPoint.Y > _childTopLeft.Y + DesiredSizeWithoutFences.Height)
                {
                    return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Left, hitPoint);
                }
                // Horizontal: a point right of the content is on the right fence. Vertical: a
                // point above the content is on the right fence, which lies on top.
                if (_horizontal ? hitPoint.X > _childTopLeft.X + DesiredSizeWithoutFences.Width : hitPoint.Y < _childTopLeft.Y)
                {
                    return new VisualMathNodeHitTestResult(this, Direction.Right, Direction.Right, hitPoint);
                }
            }
            // With no child, or with a hidden subtree, the node itself is hit with no side.
            if (_child == null || HideSubTreeFromClicks)
            {
                return new VisualMathNodeHitTestResult(this, Direction.None, Direction.None, hitPoint);
            }
            // Converts the point into the child's coordinates before recursing into it.
            return _child.GetNodeAtPoint(TransformToDescendant(_child).Transform(hitPoint));
        }
    }
}
