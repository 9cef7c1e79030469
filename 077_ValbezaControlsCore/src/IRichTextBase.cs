#region Using directives

using JetBrains.Annotations;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using Valbeza.Core;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Rich text region that supports search, text formatting and spell checking.
    /// </summary>
    public interface IRichTextBase :
        ISearchableRegion,
        ITextFormatCreation,
        ISpellCheckRegion,
        IWhiteboardItem
    {

        /// <summary>
        /// Extended range covering the text.
        /// </summary>
        TextRangeExtended TextRange { get; }
        /// <summary>
        /// Gets or sets the textfacet contnet of the flowdocument of the rich text control.
        /// </summary>
        FlowDocument Document { get; set; }

        /// <summary>
        /// Gets or sets the caret offset
        /// </summary>
        int CaretOffset { get; set; }


        /// <summary>
        /// Start and end offsets of the current selection.
        /// </summary>
        int SelectionStart { get; }

        int SelectionEnd { get; }

        /// <summary>
        /// sets the caret offset to the end of the visible text
        /// </summary>
        void SetCaretOffsetAtContentEnd();

        /// <summary>
        /// Sets the text by loading it from the stream.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="dataFormat"></param>
        /// <param name="proofingLanguage">The language used for deciding how to spell words. Naturally, if this changes after 
        /// the text is load, spell check will take that into account</param>
        /// <param name="textFormat">a text format which, if present, will be used for all of the runs.</param>
        void SetFormattedContent(string content, string dataFormat, XmlLanguage proofingLanguage, TextFormat textFormat = null);

        /// <summary>
        /// Text format that applies to the whole document.
        /// </summary>
        TextFormat GetTextFormatForWholeDocument();


        /// <summary>
        /// Sets the selection in the text.
        /// </summary>
        void SetSelection(int fromOffset, int toOffset);

        /// <summary>
        /// Selects to the specified offset; does not deselect the current selection.
        /// </summary>
        /// <param name="toOffset"></param>
        void SelectTo(int toOffset);

        /// <summary>
        /// Writes all of the text to the stream as RTF.
        /// </summary>
        void SaveWholeTextToRtf(Stream rtfStream);

        /// <summary>
        /// Used to propagate the SplitText function call to the component that sets the passed text into the text element.
        /// Decides if the content should be split into multiple pages or not.
        /// AKA setting the text property to this true, will split the textregion into multiple pages when needed.
        /// </summary>
        bool IsOnDrop { get; }

        /// <summary>
        /// Gets the font size for the current paragraph. The font size is used in the process of splitting
        /// that is based both on bounding box as well as the paragraph itself during the deserialiation operation. Callable only
        /// for HyperlinkRichText. A null return means no dequeue was done.
        /// </summary>
       double? DequeueSplitFontSizeData();
    }
}
