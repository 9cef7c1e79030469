/*
 * Defines one paragraph type by combining many interfaces: rich text with embedded items, search,
 * whiteboard items, text, number, matrix and math formats, calculation and errors, cloning,
 * property-change notice, page-wide sizing and custom splitting.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Calculation.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Declares a single member of its own, the split event.
    /// </summary>
    public interface IParagraphControl : IRichTextWithEmbeddedItem, IRichTextBase, ISearchableRegion, IWhiteboardItem,
        ITextFormatOwner, ICurrentTextFormatProperty, ITextFormatCreation, IWhiteboardItemContainer,
        IHasRegionsWithConverterAnnotations, IMathFormatDeserializationProvider, ICalculatableContainer, ICalculationHideableChild,
        IRegionFactoryOwner, ICalculationErrorOwner, ICloneable, ICurrentNumberFormatProperty, ICurrentMatrixFormatProperty, ICurrentMathFormatProperty,
        INotifyPropertyChanged, IMathFormatForDeserialization, IPageWideSizable, ICustomSplitItem
    {
        /// <summary>
        /// Handlers receive an IParagraphControl, the paragraph to check and split.
        /// </summary>
        event Action<IParagraphControl> SplitParagraphIfNeeded;
    }
}
