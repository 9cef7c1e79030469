namespace Valbeza.Controls.Core
{
    /// <summary>
    /// A context menu of the application, into which custom menu items may be inserted.
    /// </summary>
    public interface IPrimeContextMenu
    {
    }

    /// <summary>
    /// An item (or separator) inserted into a context menu besides its own items.
    /// </summary>
    public interface ICustomInsertedMenuPart
    {
    }
}
