/*
 * Draws one fence character stretched vertically to the height of the content beside it, while
 * keeping its own ink width. Measure reformats the glyph when its format is invalid. It then
 * reports the ink width and the larger of the content height and the ink height. Render moves the
 * ink's top-left corner to the origin and scales only vertically to fill the arranged height.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// A fence that stands beside what it encloses (a bracket, a bar, an integral sign) and is
    /// stretched to its height: the glyph's ink is scaled vertically to cover
    /// <see cref="Fence.ContentSize"/>, never below the glyph's own height.
    /// </summary>
    internal class VerticalFence : Fence
    {
        /// <summary>
        /// Used only by Clone, which fills the new instance through the base Clone overload.
        /// </summary>
        private VerticalFence()
        {
        }

        public VerticalFence(char fenceChar)
            : base(new[] { fenceChar })
        {
        }

        /// <summary>
        /// The glyph geometry's bounds, or, when the geometry is empty, the text's full width and
        /// height at the origin (zero when there is no text).
        /// </summary>
        private Rect Ink => _geometry.IsEmpty() ? new Rect(0, 0, Single?.Width ?? 0, Single?.Height ?? 0) : _geometry.Bounds;

        private double InkWidth => Ink.Width;

        private double Height => Math.Max(ContentSize.Height, Ink.Height);

        /// <summary>
        /// Three quarters of the content height, or of the ink height when no content size is set.
        /// </summary>
        public override double TextBaselineY => ContentSize.Height > 0 ? ContentSize.Height * 0.75 : Ink.Height * 0.75;

        public override double EffectiveBaselineY => 0;

        public override double EffectiveScriptBaselineY => 0;

        public override Geometry Geometry => new RectangleGeometry(new Rect(0, 0, RenderSize.Width, RenderSize.Height));

        protected override Size MeasureOverride(Size constraint)
        {
            if (!_isFormatValid)
            {
                ReformatComponents();
            }
            FireMeasureOverideCompleted();
            return new Size(InkWidth, Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (Single == null)
            {
                return;
            }
            Rect ink = Ink;
            // Vertical stretch factor: ink 20 high with a render height of 50 gives 2.5. Ink of
            // zero height leaves the glyph unscaled.
            double scale = ink.Height > 0 ? RenderSize.Height / ink.Height : 1;
            var transform = new Matrix();
            // The translation applies before the scale, so the ink's top edge lands at y = 0 and
            // stays there after stretching.
            transform.Translate(-ink.Left, -ink.Top);
            transform.Scale(1, scale);
            dc.PushTransform(new MatrixTransform(transform));
            dc.DrawText(Single, new Point(0, 0));
            dc.Pop();
        }

        internal override HitTestResult GetNodeAtPoint(Point hitPoint)
        {
            // The fence resolves no hit of its own; VisualLinearOutfixNode assigns points on its
            // fences by their coordinates instead.
            return null;
        }

        public override object Clone()
        {
            var clone = new VerticalFence();
            Clone(clone);
            return clone;
        }

        public static VerticalFence CreateLeftParen() => new VerticalFence('(');

        public static VerticalFence CreateRightParen() => new VerticalFence(')');

        public static VerticalFence CreateLeftBracket() => new VerticalFence('[');

        public static VerticalFence CreateRightBracket() => new VerticalFence(']');

        public static VerticalFence CreateVerticalLine() => new VerticalFence('|');

        public static VerticalFence CreateDoubleVerticalLine() => new VerticalFence('\u2016');

        public static VerticalFence CreateLeftAngleBracket() => new VerticalFence('\u27E8');

        public static VerticalFence CreateRightAngleBracket() => new VerticalFence('\u27E9');

        public static VerticalFence CreateIntegralSymbol() => new VerticalFence('\u222B');
    }
}
