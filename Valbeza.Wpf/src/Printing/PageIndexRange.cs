/*
 * A pair of page indexes, first and last, compared field by field; the one-argument constructor
 * makes a single-page range with both set to the same index.
 */
namespace Valbeza.Wpf.Printing
{
    /// <summary>
    /// A range of page indexes, first and last included.
    /// </summary>
    public struct PageIndexRange
    {
        public PageIndexRange(int pageIndex)
            : this(pageIndex, pageIndex)
        {
        }

        public PageIndexRange(int firstIndex, int lastIndex)
        {
            FirstIndex = firstIndex;
            LastIndex = lastIndex;
        }

        public int FirstIndex { get; }

        public int LastIndex { get; }

        public static bool operator ==(PageIndexRange left, PageIndexRange right)
        {
            return left.FirstIndex == right.FirstIndex && left.LastIndex == right.LastIndex;
        }

        public static bool operator !=(PageIndexRange left, PageIndexRange right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is PageIndexRange other && this == other;
        }

        public override int GetHashCode()
        {
            // Mixes both bounds so ranges equal under == hash alike: (2, 5) gives 2 * 397 ^ 5 =
            // 794 ^ 5 = 799.
            return FirstIndex * 397 ^ LastIndex;
        }
    }
}
