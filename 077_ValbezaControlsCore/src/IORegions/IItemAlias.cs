/*
 * The common base for value items that are identified by an alias.
 */
namespace Valbeza.Controls.Core.IORegions
{
    public interface IItemAlias
    {
        string Alias { get; }
    }
}
