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
    }
}
