namespace Valbeza.Controls.Core
{
    /// <summary>
    /// What an element stores before a resize, to restore it on undo; only the element reads it.
    /// </summary>
    public interface IResizeData
    {
    }
}
