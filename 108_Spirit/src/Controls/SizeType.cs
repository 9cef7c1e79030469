namespace Spirit.Controls
{
    /// <summary>
    /// How a <see cref="FlexingStackPanel"/> sizes a child: at its full desired size, shrunk to share
    /// what space is left, or stretched over the rest.
    /// </summary>
    public enum SizeType
    {
        FullSize,
        Adjustable,
        Stretch
    }
}
