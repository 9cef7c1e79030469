using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Represents a rich text (rtf) document.
    /// </summary>
    public interface IRichTextWithEmbeddedItem : IRichTextBase, ISearchableRegion, IWhiteboardItemContainer, IHasChildArrangeInfoProvider, ICalculatableContainer,
                                       IRegionFactoryOwner, ICalculationErrorOwner, ICurrentTextFormatProperty, ITextFormatCreation, IHasRegionsWithConverterAnnotations, ISpellCheckRegion, IMathFormatDeserializationProvider, IMaybeHasPointThatSnapsToPixel
    {
        /// <summary>
        /// Gets the embedded objects.
        /// </summary>
        /// <value>The embedded objects.</value>
        IEnumerable<object> EmbeddedObjects { get; }

        /// <summary>
        /// Adds the embedded item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="activate">if set to <c>true</c> region will be activated when added to flow document.</param>
        void AddEmbeddedItem(IWhiteboardItemInText item, bool activate);

        /// <summary>
        /// Adds the embedded item.
        /// </summary>
        /// <param name="item">The item.</param>
        ///  <param name="textPointer">Location where to insert the item.</param>
        void AddEmbeddedItem(IWhiteboardItemInText item, TextPointer textPointer = null);

        /// <summary>
        /// Removes the embedded item.
        /// </summary>
        /// <param name="item">The item.</param>
        void RemoveEmbeddedItem(IWhiteboardItemInText item);

        /// <summary>
        /// Gets the embedded item symbol offset.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        int GetEmbeddedItemSymbolOffset(IWhiteboardItemInText item);

        /// <summary>
        /// Pastes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        void PasteItem(IWhiteboardItemInText item);

        /// <summary>
        /// Replaces the placeholder with embedded item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="symbolOffset">The symbol offset.</param>
        void ReplacePlaceholderWithEmbeddedItem(IWhiteboardItemInText item, int symbolOffset);

        /// <summary>
        /// Returns the caret offset of the embeddedObject in document.
        /// </summary>
        /// <param name="embeddedObject">The embedded object.</param>
        int GetEmbeddedObjectCaretOffset(object embeddedObject);
    
        /// <summary>
        /// Clones the rich text.
        /// </summary>
        /// <param name="engineeringDocument">The engineering document.</param>
        /// <returns></returns>
        IRichTextWithEmbeddedItem CloneRichText(IEngineeringDocument engineeringDocument);

        /// <summary>
        /// Bounds of the hosted flow document, in the coordinate space the implementation lays it
        /// out in.
        /// </summary>
        Rect FlowDocumentRect { get; }

        /// <summary>
        /// One text pointer per laid-out line, in document order; the sequence can change after any
        /// edit or re-layout.
        /// </summary>
        IEnumerable<TextPointer> Lines { get; }
        /// <summary>
        /// Tells whether the given mouse context lies over a hyperlink, so callers can offer link
        /// handling instead of plain text editing.
        /// </summary>
        bool HasHyperlinkInMouseContext(object context);
        /// <summary>
        /// Puts the whole document range as XAML onto the supplied data object, for copy and drag
        /// operations.
        /// </summary>
        void CopyWholeRangeXamlToDataObject(IDataObject dataObject);
        /// <summary>
        /// Bookmark manager shared with the embedded items; it is settable so the owning document
        /// can supply its own instance.
        /// </summary>
        IBookmarksManager BookmarksManager { get; set; }
    }
}
