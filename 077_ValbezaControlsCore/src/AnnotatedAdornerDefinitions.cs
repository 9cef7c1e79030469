using System.Windows.Media;

namespace Valbeza.Controls.Core
{
    internal static class AnnotatedAdornerDefinitions
    {
        /// <summary>
        /// Drawn at the beginning of each line - Within the page margin
        /// </summary>
        public static readonly Geometry MarginLine;

        /// <summary>
        /// Drawn at the end of each line - Pointing outside the worksheet/document
        /// </summary>
        public static readonly Geometry ArrowBase;

        /// <summary>
        /// Drawn at the end of each line - Top half of the arrow head
        /// </summary>
        public static readonly Geometry ArrowHeadTop;

        /// <summary>
        /// Drawn at the end of each line - Bottom half of the arrow head
        /// </summary>
        public static readonly Geometry ArrowHeadBottom;

        /// <summary>
        /// Brush used to draw the line/arrow - Color: Red
        /// </summary>
        public static readonly Brush AdornerBrush;

        /// <summary>
        /// Pen used to draw the line/arrow - Thickness: 1.5
        /// </summary>
        public static readonly Pen AdornerPen;

        static AnnotatedAdornerDefinitions()
        {
            // Coordinates are relative to the adorned element's left edge, so negative X lies in
            // the margin: the line runs from 10 to 45 units left of the element.
            MarginLine = Geometry.Parse("M-10,0 L-45,0");
            // Starts 2 units right of the element's right edge so the arrow does not overlap the
            // border, and extends to 25.
            ArrowBase = Geometry.Parse("M2,0 L25,0");
            // Both head strokes start at the same point as the base, giving a head 8 units long
            // and 10 units tall in total.
            ArrowHeadTop = Geometry.Parse("M2,0 L10,-5");
            ArrowHeadBottom = Geometry.Parse("M2,0 L10,5");
            AdornerBrush = Brushes.Red;
            AdornerPen = new Pen(AdornerBrush, 1.5);
            // Freezing makes the shared static pen immutable, so every adorner can draw with it
            // without copying.
            AdornerPen.Freeze();
        }
    }
}
