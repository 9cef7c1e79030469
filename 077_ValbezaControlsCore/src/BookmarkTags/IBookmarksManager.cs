using System;

namespace Valbeza.Controls.Core.BookmarkTags
{
    /// <summary>
    /// Expose mehods to add and remove a bookmark tag
    /// </summary>
    public interface IBookmarksManager
    {
        /// <summary>
        /// Creates commands that set or remove an item's bookmark tag; the old value is passed so
        /// the change can be undone.
        /// </summary>
        void SetBookmarkTagCommand(IWhiteboardItem item, string oldTagValue, string tagValue);
        void RemoveBookmarkTagCommand(IWhiteboardItem item, string oldTagValue);
        /// <summary>
        /// Raised after bookmark data changes so views can refresh.
        /// </summary>
        event Action DataChanged;
    }
}
