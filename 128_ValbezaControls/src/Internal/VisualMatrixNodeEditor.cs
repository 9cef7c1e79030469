/*
 * Lays out the matrix editor's two fences. The left fence sits just past the matrix's row heading.
 * The right fence ends at the row heading width plus the editor's desired width. Column headings
 * are left where they are.
 */
using Valbeza.Controls.Internal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valbeza.EquationEditor;

namespace Valbeza.Controls.Internal
{
    internal class VisualMatrixNodeEditor : VisualOutfixNodeEditor
    {
        public VisualMatrixNodeEditor(VisualOutfixNode editNode, VisualMathRegionNode region)
            : base(editNode, region)
        {
        }
        protected override Size ArrangeOverride(Size finalSize)
        {

            var m = AdornedElement as VisualMatrixNode;
            // If the adorned element is not a VisualMatrixNode, neither fence is arranged here.
            if (m != null)
            {
                //Adjust left fence(but not column headings) to include full row intro spacing
                double d = m.RowHeading.Width;
                _leftFence.Arrange(new Rect(new Point(d, _firstFenceOffset.Y), _leftFence.DesiredSize));
                // Example: row heading 10, desired width 100 and right fence 8 give d = 10 + 100 -
                // 8 = 102.
                d += DesiredSize.Width;
                d -= _rightFence.DesiredSize.Width;
                _rightFence.Arrange(new Rect(new Point(d, _firstFenceOffset.Y), _rightFence.DesiredSize));
            }

            return DesiredSize;
        }
    }
}
