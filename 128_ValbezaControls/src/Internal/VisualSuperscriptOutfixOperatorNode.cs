/*
 * Draws a math node's content between two fences built by factory delegates, laid out horizontally
 * or vertically, and routes mouse hits on it. The static factories pick angle-bracket fences that
 * match each orientation. Hit testing maps the point into the left fence's coordinates and claims
 * the hit for this node if it falls inside that fence along the layout axis. Otherwise it maps the
 * point into the enclosed child and hands the hit to the child.
 */
using System.Diagnostics.Contracts;
using Valbeza;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    internal class VisualSuperscriptOutfixOperatorNode : VisualLinearOutfixNode
    {
        /// <summary>
        /// Defaults to horizontal layout by chaining to the constructor that takes an orientation.
        /// </summary>
        public VisualSuperscriptOutfixOperatorNode(DelegateFunction0<Fence> leftFenceFactory, DelegateFunction0<Fence> rightFenceFactory) : this(true, leftFenceFactory, rightFenceFactory)
        {
        }

        public VisualSuperscriptOutfixOperatorNode(bool horizontal, DelegateFunction0<Fence> leftFenceFactory, DelegateFunction0<Fence> rightFenceFactory)
            : base(horizontal, leftFenceFactory, rightFenceFactory)
        {
        }

        /// <summary>
        /// Constructs an outfix that looks like a superscript operator spanning horizontally.
        /// </summary>
        public static VisualSuperscriptOutfixOperatorNode CreateHorizontalBrackets()
        {
            // In horizontal layout the fences stand at the left and right ends, so they are
            // vertical fences.
            return new VisualSuperscriptOutfixOperatorNode(true, VerticalFence.CreateLeftAngleBracket, VerticalFence.CreateRightAngleBracket);
        }

        /// <summary>
        /// Constructs an outfix that looks like a superscript operator spanning vertically.
        /// </summary>
        public static VisualSuperscriptOutfixOperatorNode CreateVerticalBrackets()
        {
            // In vertical layout the fences are horizontal, and the lower bracket is passed as the
            // left (first) fence.
            return new VisualSuperscriptOutfixOperatorNode(false, HorizontalFence.CreateLowerAngleBracket, HorizontalFence.CreateUpperAngleBracket);
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Unless clicks are ignored, a hit on the left fence selects this node.
            if (this.HideFromClicks == false)
            {
                // In the fence's own coordinates its origin is the reference, so its actual width
                // or height can serve as a bound.
                Point hitInFence = this.TransformToDescendant(this.LeftFence).Transform(hitPoint);

                if (this.Horizontal)
                {
                    double leftFenceWidth = ((FrameworkElement) this.LeftFence as Fence).ActualWidth;
                    // Only the upper bound is tested, so for a fence 6 wide any X below 6 returns
                    // this node.
                    if (hitInFence.X < leftFenceWidth)
                        return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Top, hitPoint);
                }
                else
                {
                    double leftFenceHeight = ((FrameworkElement)this.LeftFence as Fence).ActualHeight;
                    // Both bounds are tested here: for a fence 8 high, Y of 3 hits this node,
                    // while Y of 0 or 8 passes to the child.
                    if (hitInFence.Y > 0 && hitInFence.Y < leftFenceHeight)
                        return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Top, hitPoint);
                }
            }

            // Otherwise pass the hit on to the enclosed node.
            GeneralTransform t = this.TransformToDescendant(Child);
            // The child receives the point in its own coordinates.
            return Child.GetNodeAtPoint(t.Transform(hitPoint));
        }
    }
}
