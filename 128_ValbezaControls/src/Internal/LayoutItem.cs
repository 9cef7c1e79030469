using System.Windows;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Specifies the size and text baseline for a single item that requires layout.
    /// </summary>
    public struct LayoutItem
    {
        /// <summary>
        /// The item size and location. Given during construction and possibly changed by the item layout manager during arrange.
        /// </summary>
        public Rect Rect;

        /// <summary>
        /// The text baseline offset relative to the item size. Used as part of text baseline calculations for vertical alignment.
        /// </summary>
        public double TextBaselineOffset;

        /// <summary>
        /// Constructs a new LayoutItem with the given size and a text baseline offset of zero.
        /// </summary>
        public LayoutItem(Size itemSize) : this(itemSize, 0.0) { }

        /// <summary>
        /// Constructs a new LayoutItem with the given size and text baseline offset.
        /// </summary>
        public LayoutItem(Size itemSize, double textBaseline)
        {
            // Location starts at the origin; only the size is kept, and the layout manager moves
            // the item during arrange.
            Rect = new Rect(0, 0, itemSize.Width, itemSize.Height);
            TextBaselineOffset = textBaseline;
        }

        /// <summary>
        /// Gets a string representation of the item.
        /// </summary>
        public override string ToString()
        {
            // The baseline offset is shown next to the rectangle so a logged item shows both size
            // and vertical alignment.
            return string.Format("{0}; BL:{1}", Rect, TextBaselineOffset);
        }
    }
}
