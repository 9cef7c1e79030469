namespace Valbeza.Wpf
{
    /// <summary>
    /// Marks the root of a visual tree whose content is laid out on its own (a printed page),
    /// so pixel snapping and alignment start from it.
    /// </summary>
    public interface IAlignedRoot
    {
    }
}
