/*
 * Contract for a whiteboard control that holds items and takes part in calculation, error
 * reporting and input/output regions. It also provides math format deserialization, pixel snapping
 * and child arrange info. Beyond these inherited roles, it reports the state of the
 * hide-from-calculation button, gives a block equation type attribute name for each item, and
 * tests whether any item lies in a viewport rectangle.
 */
#region Using directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Matrix = System.Windows.Media.Matrix;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathboardControl : IWhiteboardControl,
        IMathFormatDeserializationProvider,
        IMaybeHasPointThatSnapsToPixel,
        IHasChildArrangeInfoProvider,
        // The roles the Valbeza.Controls.Mathboard copy of this interface (088) adds.
        IWhiteboardItemContainer,
        IHasRegionsWithConverterAnnotations,
        System.IDisposable,
        ICalculatableContainer,
        ICalculationHideableChild,
        IWhiteboardItem,
        System.ComponentModel.INotifyPropertyChanged,
        ICalculationErrorOwner,
        IIORegionContainer
    {
        bool HideFromCalculationButtonEnabled { get; }
        bool HideFromCalculationButtonChecked { get; }

        string GetBlockEquationTypeAttributeName(IWhiteboardItem item);

        /// <summary>
        /// Settable, so the bookmark manager is supplied to the control from outside.
        /// </summary>
        IBookmarksManager BookmarksManager { get; set; }

        bool HasItemInViewPort(Rect viewPortRect);
    }
}
