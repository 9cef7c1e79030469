/*
 * Draws a horizontal arrow that stretches to the width it is offered, capped at 9999, by drawing
 * one glyph at the right edge and tiling another leftward.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Horizontal arrow pointing right
    /// </summary>
    internal class HorizontalRightArrow : HorizontalFence
    {
        /// <inheritdoc/>
        public HorizontalRightArrow() : base(_operatorChars) { }

        /// <inheritdoc/>
        protected override Size MeasureOverride(Size constraint)
        {
            // Components are reformatted lazily, because the height below depends on _geometry.
            if (!_isFormatValid)
                ReformatComponents();

            FireMeasureOverideCompleted();

            // An infinite constraint width yields 9999; height is the glyph bounds plus
            // VerticalMargin above and below.
            return new Size(
                Math.Min(9999d, constraint.Width),
                _geometry.Bounds.Height + VerticalMargin * 2);
        }

        /// <inheritdoc/>
        protected override void OnRender(DrawingContext dc)
        {
            dc.PushClip(new RectangleGeometry(new Rect(new Point(0, 0), RenderSize)));

            // Subtracting the bounds top makes the glyph's ink start at VerticalMargin.
            double l = RenderSize.Width - _components[2].Width;
            dc.DrawText(_components[2], new Point(l, VerticalMargin - _geometry.Bounds.Top));

            // width of _component[0] is smaller than its picture,so we overlap a little.
            l += 0.98;
            // With l = 10.98 and width 4, draws land at 6.98, 2.98 and -1.02; the clip hides the
            // overhang.
            while (l > 0)
            {
                l -= _components[0].Width;
                dc.DrawText(_components[0], new Point(l, VerticalMargin - _geometry.Bounds.Top));
            }

            dc.Pop();
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            HorizontalRightArrow f = new HorizontalRightArrow();
            Clone(f);
            return f;
        }

        static readonly char[] _operatorChars = new char[] { '―', '―', '→', '→' };
    }
}
