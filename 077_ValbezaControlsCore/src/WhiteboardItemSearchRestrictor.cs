using Valbeza.Controls.Core.Protection;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Lets find/replace search a whiteboard item: only items that are searchable regions get a
    /// restrictor, and a region whose protection forbids selecting it is not searched.
    /// </summary>
    public class WhiteboardItemSearchRestrictor : IFindRestrictor
    {
        readonly IWhiteboardItem _item;

        WhiteboardItemSearchRestrictor(IWhiteboardItem item)
        {
            _item = item;
        }

        /// <summary>A restrictor for the item, or null when the item cannot be searched.</summary>
        public static IFindRestrictor TryCreateFindRestrictor(IWhiteboardItem item)
        {
            return item is ISearchableRegion ? new WhiteboardItemSearchRestrictor(item) : null;
        }

        public bool CanSearch => !(_item is IProtectableControl protectable) || !protectable.ProtectionLevel.IsSelectionProtected();

        public ISearchableRegion SearchableRegion => (ISearchableRegion)_item;
    }
}
