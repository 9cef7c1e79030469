/*
 * Places the expression, the arrow with its keywords, and the result left to right on one shared
 * baseline, using the sizes already held in their rects, and stores that baseline in _baseline.
 * The arrow is centred vertically on the baseline, and the keywords sit directly on top of it.
 * Arrow and keywords are centred horizontally in a slot as wide as the wider of the two.
 */
using System;
using System.Windows;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Lays out a symbolic evaluation on one baseline: the expression (child 0), the arrow (part
    /// 0) with the keywords (child 1) above it, and the result (child 2).
    /// </summary>
    internal class SymbolicEvaluationLayoutManager : VisualLayoutManager
    {
        /// <summary>
        /// Horizontal gap placed before and after the arrow slot.
        /// </summary>
        private const double Padding = 3;

        public SymbolicEvaluationLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems)
            : base(childItems, operatorPartItems)
        {
        }

        public Rect SymEvalSymbolRect => _operatorPartItems[0].Rect;

        public override void Arrange()
        {
            Rect keywords = _childItems[1].Rect;
            Rect arrow = SymEvalSymbolRect;
            double arrowTop = keywords.Height;
            // The baseline must leave room for the keywords above the arrow's upper half and must
            // reach both text baselines. For example, keywords 10 high, an arrow 8 high and
            // offsets 12 and 9 give max(14, 12) = 14, so the arrow top becomes 10 and the keywords
            // start at 0.
            _baseline = Math.Max(arrowTop + arrow.Height / 2,
                Math.Max(_childItems[0].TextBaselineOffset, _childItems[2].TextBaselineOffset));
            arrowTop = _baseline - arrow.Height / 2;
            double x = 0;
            _childItems[0].Rect.Location = new Point(x, _baseline - _childItems[0].TextBaselineOffset);
            x += _childItems[0].Rect.Width + Padding;
            double arrowWidth = Math.Max(arrow.Width, keywords.Width);
            _operatorPartItems[0].Rect.Location = new Point(x + (arrowWidth - arrow.Width) / 2, arrowTop);
            _childItems[1].Rect.Location = new Point(x + (arrowWidth - keywords.Width) / 2, arrowTop - keywords.Height);
            x += arrowWidth + Padding;
            _childItems[2].Rect.Location = new Point(x, _baseline - _childItems[2].TextBaselineOffset);
        }
    }
}
