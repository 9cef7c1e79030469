using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.ControlAdorners;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A matrix between brackets: its cells, row by row, in a table that the brackets grow with.
    /// The size is the math node's (its Rows and Columns).
    /// </summary>
    internal class VisualMatrixNode : VisualLinearOutfixNode, IVisualMatrixNode
    {
        private readonly VisualMatrixContents _contents = new VisualMatrixContents();
        private readonly List<VisualMathNode> _cells = new List<VisualMathNode>();
        private INodeInfo _nodeInfo;

        public VisualMatrixNode()
            : base(true, VerticalFence.CreateLeftBracket, VerticalFence.CreateRightBracket)
        {
            Children.Insert(0, _contents);
        }

        public override INodeInfo NodeInfo
        {
            get => _nodeInfo;
            set
            {
                _nodeInfo = value;
                MathNode node = value?.MathNode;
                if (node != null)
                {
                    OriginalSize = new TableSize(node.Rows, node.Columns);
                    _contents.Columns = node.Columns;
                }
            }
        }

        /// <summary>
        /// The matrix's size in the math: rows and columns.
        /// </summary>
        public TableSize OriginalSize { get; private set; }

        /// <summary>
        /// The cell the engine reported an error in, if any.
        /// </summary>
        public TableCoordinate? ErrorCell { get; set; }

        /// <summary>
        /// The adornment that resizes the matrix while it is edited.
        /// </summary>
        public MatrixResizeAdorner ResizeAdorner { get; set; }

        /// <summary>
        /// The space the row indices take left of the matrix; none shows in the math.
        /// </summary>
        public Size RowHeading => new Size();

        public new Fence LeftFence => (Fence)base.LeftFence;

        public new Fence RightFence => (Fence)base.RightFence;

        public IList<VisualMathNode> Cells => _cells;

        protected override FrameworkElement Content => _contents;

        protected override double ContentBaselineY => _contents.DesiredSize.Height / 2;

        /// <summary>
        /// A point on a bracket hits the matrix; one in the table, the cell there.
        /// </summary>
        internal override System.Windows.Media.HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            var inTable = TransformToDescendant(_contents).Transform(hitPoint);
            if (inTable.X < 0 || inTable.X > _contents.ActualWidth || _cells.Count == 0)
            {
                return new VisualMathNodeHitTestResult(this, inTable.X < 0 ? Direction.Left : Direction.Right,
                    inTable.X < 0 ? Direction.Left : Direction.Right, hitPoint);
            }
            var cell = _contents.CellFromPoint(inTable);
            return cell.GetNodeAtPoint(TransformToDescendant(cell).Transform(hitPoint));
        }

        public override VisualMathNode[] NodeChildren => _cells.ToArray();

        public override IVisualMathNode this[int index]
        {
            get => index < _cells.Count ? _cells[index] : null;
            set
            {
                var cell = (VisualMathNode)value;
                while (_cells.Count <= index)
                {
                    _cells.Add(null);
                }
                if (_cells[index] != null)
                {
                    _contents.Children.Remove(_cells[index]);
                }
                _cells[index] = cell;
                _contents.Children.Insert(_cells.Take(index).Count(c => c != null), cell);
                InvalidateMeasure();
            }
        }
    }
}
