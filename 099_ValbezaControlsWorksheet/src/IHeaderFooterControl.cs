/*
 * Declares the contract of a header or footer section control and of its view model. It covers the
 * section's role, text format, margin and body size, and its shared contents container. It also
 * carries events for leaving the section by keyboard and for a page number field being moved or
 * activated. The view model rescales item locations after the grid cell size changes, and it
 * handles Delete.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The header or footer section of the worksheet's pages.
    /// </summary>
    public interface IHeaderFooterControl : IHeaderFooter, IWorksheetSection, INotifyPropertyChanged
    {
        HeaderFooterRole Role { get; }
        bool IsHeader { get; }
        bool IsFooter { get; }
        TextFormat TextFormat { get; set; }
        Thickness Margin { get; }
        Size BodySize { get; }
        ICommonContentsContainer CommonContents { get; }
        event Action<Direction, bool> NavigateOutOfHeaderFooter;
        event Action<IPageNumberControl> PageNumberControlMoved;
        event Action<bool> PageNumberControlActivated;
    }

    /// <summary>
    /// View model of <see cref="HeaderFooterControl"/>.
    /// </summary>
    public interface IHeaderFooterViewModel
    {
        event Action<IPageNumberControl> PageNumberControlMoved;
        event Action<bool> PageNumberControlActivated;
        event Action<Direction, bool> NavigateOutOfHeaderFooter;
        Thickness Margin { get; set; }
        /// <summary>
        /// oldGridCellSize is the cell size in effect before the change; the current size is not
        /// passed in.
        /// </summary>
        void UpdateItemLocationsAfterGridSizeChanged(Size oldGridCellSize);
        bool WorksheetHandleDelete();
    }
}
