/*
 * Lays out a matrix superscript as two nodes side by side: the first node is pushed down, and the
 * second node and _operator start at the top. The push that measure computes is stored and read
 * again by arrange. Hit tests go to whichever node lies under the point's X coordinate.
 */
using Valbeza.EquationEditor;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    internal class VisualMatrixSuperscriptBinaryNode : VisualSuperscriptBinaryNode<VisualSpacer>
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            //base measure
            var first = FirstMathNode;
            var second = SecondMathNode;
            first.Measure(availableSize);
            second.Measure(availableSize);
            _operator.Measure(availableSize);

            // Lines the second node's baseline up with the first node's script baseline. For
            // example, 12 and 5 push the first node down by 7, and the alignment point moves with
            // it.
            _pushFirstOpDown = second.EffectiveBaselineY - first.EffectiveScriptBaselineY;
            _alignmentPoint.Y = first.AlignmentPoint.Y + _pushFirstOpDown;

            // Height counts only the first node plus its push, so the second node's height does
            // not add to it.
            var height = first.DesiredSize.Height + _pushFirstOpDown;
            var width = first.DesiredSize.Width + second.DesiredSize.Width;

            FireMeasureOverideCompleted();
            return new Size(width, height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var first = FirstMathNode;
            var second = SecondMathNode;

            first.Arrange(new Rect(new Point(0, _pushFirstOpDown), first.DesiredSize));
            second.Arrange(new Rect(new Point(first.DesiredSize.Width, 0), second.DesiredSize));
            // The operator overlaps the first node's right edge by one unit, at the top.
            _operator.Arrange(new Rect(new Point(first.DesiredSize.Width - 1, 0), _operator.DesiredSize));

            return DesiredSize;
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // Points past this node's width return a result for this node itself rather than for a
            // child.
            if (hitPoint.X > ActualWidth)
            {
                return new VisualMathNodeHitTestResult(this, Direction.Left, Direction.Right, hitPoint);
            }

            // Points in the second node's span are moved into its coordinates before that node
            // hit-tests them.
            if (hitPoint.X > FirstMathNode.ActualWidth)
            {
                var t = TransformToDescendant(SecondMathNode);
                return SecondMathNode.GetNodeAtPoint(t.Transform(hitPoint));
            }

            var x = TransformToDescendant(FirstMathNode);
            return FirstMathNode.GetNodeAtPoint(x.Transform(hitPoint));
        }
    }
}
