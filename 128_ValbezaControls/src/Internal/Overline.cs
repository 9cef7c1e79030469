/*
 * Draws a horizontal overline by repeating a single glyph across the element's width. Measuring
 * reformats the glyph components if they are out of date, then reports a height equal to the glyph
 * bounds plus a margin above and below. Rendering tiles the first component from left to right
 * inside a clip.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Internal
{
    internal class Overline : HorizontalFence
    {
        private static readonly char[] _operatorChars = new[] { '‾', '‾', '‾', '‾' };

        public Overline()
            : base(_operatorChars)
        {
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (!_isFormatValid)
            {
                ReformatComponents();
            }

            FireMeasureOverideCompleted();

            // Height is the glyph height plus VerticalMargin on both sides. For example, a 6-unit
            // glyph with a margin of 2 gives a height of 10.
            double height = _geometry.Bounds.Height + VerticalMargin * 2.0;
            // Width takes the available width, capped at 9999, so that an infinite constraint
            // still yields a finite size.
            return new Size(Math.Min(9999.0, constraint.Width), height);
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.PushClip(new RectangleGeometry(
                new Rect(new Point(0.0, 0.0),
                         RenderSize)));

            // Copies are drawn until the right edge is passed. The clip pushed above cuts off the
            // part of the last copy that overhangs the edge.
            double posX = 0.0;
            while (posX < RenderSize.Width)
            {
                dc.DrawText(_components[0],
                    new Point(posX, VerticalMargin - _geometry.Bounds.Top));
                posX += _components[0].Width;
            }

            dc.Pop();
        }

        public override object Clone()
        {
            var clone = new Overline();
            Clone(clone);
            return clone;
        }
    }
}
