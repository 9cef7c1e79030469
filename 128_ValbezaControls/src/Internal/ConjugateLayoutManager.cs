/*
 * Places a conjugate's overline at the origin and the conjugated expression directly beneath it;
 * the expression's own baseline, pushed down by the overline's height, becomes the whole node's
 * baseline.
 */
using System.Windows;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Lays out a conjugated expression (child 0) under its overline (part 0).
    /// </summary>
    internal class ConjugateLayoutManager : VisualLayoutManager
    {
        public ConjugateLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems)
            : base(childItems, operatorPartItems)
        {
        }

        public Rect ConjugatedExprRect => _childItems[0].Rect;

        public Rect OperatorSymbolRect => _operatorPartItems[0].Rect;

        public override void Arrange()
        {
            _operatorPartItems[0].Rect.Location = new Point(0, 0);
            _childItems[0].Rect.Location = new Point(0, OperatorSymbolRect.Height);
            // With a 3-unit-high overline and an expression whose baseline lies 10 below its top,
            // the baseline is 13.
            _baseline = OperatorSymbolRect.Height + _childItems[0].TextBaselineOffset;
        }
    }
}
