namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Marks the container that holds the items a header or footer shows on every page.
    /// </summary>
    public interface ICommonContentsContainer
    {
    }
}
