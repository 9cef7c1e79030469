/*
 * Describes one worksheet page: its own items, items it shows but does not own, an insertion
 * point, a page body, and a page number. It also holds a header and footer, with zombie copies for
 * both normal and first pages. It raises RequestScrollTo with a section and a rectangle, and
 * PageBodyActivated, and it must be disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetPage : IDisposable {
    ObservableRangeCollection<IWhiteboardItem> WhiteboardItems { get; }
    /// <summary>
    /// Kept apart from the observable WhiteboardItems; this plain list holds the items the page
    /// shows without owning them.
    /// </summary>
    IList<IWhiteboardItem> NonOwnedWhiteboardItems { get; }
    Point InsertionPoint { get; set; }

    IWhiteboardItem ActiveItem { get; }
    IWorksheetPageBody PageBody { get; }
    IHeaderFooter Header { get; set; }
    IHeaderFooter Footer { get; set; }

    IHeaderFooterZombie HeaderZombie { get; set; }

    IHeaderFooterZombie FooterZombie { get; set; }

    IHeaderFooterZombie FirstPageHeaderZombie { get; set; }
    IHeaderFooterZombie FirstPageFooterZombie { get; set; }

    int PageNumber { get; set; }

    event Action<IWorksheetPageSection, Rect> RequestScrollTo;
    event Action PageBodyActivated;
    
    void AddItemAtLocation(IWhiteboardItem item, Point location);
    void RemoveItem(IWhiteboardItem item);
    void RemoveItems(IEnumerable<IWhiteboardItem> items);
    /// <summary>
    /// Returns the Point at which navigation leaves the page in the given Direction.
    /// </summary>
    Point GetNavigateOutLocation(Direction direction);
    void Activate(bool isActive);
    bool HasPageBreak { get; set; }
    void UpdateNonPrintableSpaceIndicator(double maxXLocation);
}
