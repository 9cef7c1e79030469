using System;
using System.ComponentModel;
using Valbeza.Controls.Core.BookmarkTags;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents a Whiteboard item that is embedded in an rtf item.
    /// Embedded item should be non focusable and should send message to parent.
    /// </summary>
    public interface IWhiteboardItemInText : IWhiteboardItem, IHelpContext, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Write-only; the host sets it when it places the item inside text, so the item can behave
        /// as non-focusable.
        /// </summary>
        bool IsEmbedded { set; }

        /// <summary>
        /// Determines whether this embedded item can navigate into specified direction.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>
        ///   <c>true</c> if this instance can navigate into specified direction; otherwise, <c>false</c>.
        /// </returns>
        bool CanNavigate(Direction direction);

        /// <summary>
        /// inform if this embedded item can navigate into specified direction
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>
        ///   <c>true</c> if this instance can navigate into specified direction; otherwise, <c>false</c>.
        /// </returns>
        bool CanTraverse(System.Windows.Input.FocusNavigationDirection direction);

        /// <summary>
        /// removes the current focus and let the focus enter current flow document
        /// </summary>
        bool CanReturn();

        /// <summary>
        /// Bookmark manager taken from the hosting rich text, so the item's bookmark tags go
        /// through the same manager.
        /// </summary>
        IBookmarksManager BookmarksManager { get; set; }
    }
}
