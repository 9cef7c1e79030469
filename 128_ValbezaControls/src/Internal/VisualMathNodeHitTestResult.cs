/*
 * Packages a point hit test on a math node with the node, the sides hit for caret and node, and an
 * optional operator part index; only the operator flag can change after construction.
 */
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A wrapper for hit tests with math nodes, containing some extra information.
    /// </summary>
    internal class VisualMathNodeHitTestResult : PointHitTestResult
    {
        public readonly VisualMathNode NodeHit;
        public readonly Direction CaretSideHit;
        public readonly Direction NodeSideHit;
        public readonly int? OperatorPartIndexHit;
        /// <summary>
        /// No constructor sets this, so it stays false until a caller assigns it.
        /// </summary>
        public bool IsOperatorHit;
        
        /// <summary>
        /// Leaves the operator part index null.
        /// </summary>
        public VisualMathNodeHitTestResult(VisualMathNode nodeHit, Direction caretSideHit, Direction nodeSideHit,
                                           Point pointHit)
            : this(nodeHit, caretSideHit, nodeSideHit, null, pointHit)
        {
        }

        /// <summary>
        /// Records the node side as Left whatever the hit position.
        /// </summary>
        public VisualMathNodeHitTestResult(VisualMathNode nodeHit, Direction caretSideHit, int? operatorPartIndexHit,
                                           Point pointHit)
            : this(nodeHit, caretSideHit, Direction.Left, operatorPartIndexHit, pointHit)
        {
        }

        /// <summary>
        /// Passing nodeHit to the base also makes it the result's VisualHit.
        /// </summary>
        public VisualMathNodeHitTestResult(VisualMathNode nodeHit, Direction caretSideHit, Direction nodeSideHit,
                                           int? operatorPartIndexHit, Point pointHit)
            : base(nodeHit, pointHit)
        {
            this.NodeHit = nodeHit;
            this.CaretSideHit = caretSideHit;
            this.NodeSideHit = nodeSideHit;
            this.OperatorPartIndexHit = operatorPartIndexHit;
        }
    }
}
