/*
 * Defines paste support for the worksheet. It checks whether the clipboard holds a recognized
 * format or a single item that can be embedded in text, and turns clipboard contents into items,
 * each mapped to a Vector offset.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Worksheet {
    public interface IWorksheetPasteHandler {
        ResourceDictionary WorksheetMessages { get; }
        bool ClipboardContainsRecognizedFormat { get; }
        bool ClipboardContainsSingleEmbeddableItemForText { get; }
        /// <summary>
        /// The proofing language and the current text format are passed in with the request for
        /// processing.
        /// </summary>
        IDictionary<IWhiteboardItem, Vector> ProcessClipboardContents(
            XmlLanguage proofingLanguage, TextFormat currentTextFormat);
        IWhiteboardItemInText ProcessSingleEmbeddableItemForTextInClipboard();
    }
}
