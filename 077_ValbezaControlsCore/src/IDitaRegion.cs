namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A region that has a help topic of its own.
    /// </summary>
    public interface IDitaRegion
    {
    }
}
