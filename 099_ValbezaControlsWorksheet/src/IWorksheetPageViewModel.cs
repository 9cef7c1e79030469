/*
 * Declares the view model behind one worksheet page. It holds the page body, the header and footer
 * with zombie copies for normal and first pages, the page number and the page-break flag. It also
 * carries the state of the non-printable space indicator, and its item add and remove calls match
 * those on IWorksheetPage.
 */
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetPageViewModel {
    IWorksheetPageBody PageBody { get; }
    Point GetNavigateOutLocation(Direction direction);
    IHeaderFooterZombie HeaderZombie { get; set; }
    IHeaderFooterZombie FooterZombie { get; set; }
    IHeaderFooterZombie FirstPageHeaderZombie { get; set; }
    IHeaderFooterZombie FirstPageFooterZombie { get; set; }
    IHeaderFooter Header { get; set; }
    IHeaderFooter Footer { get; set; }
    int PageNumber { get; set; }
    bool HasPageBreak { get; set; }
    bool ShowNonPrintableSpaceIndicator { get; set; }
    double NonPrintableSpaceButtonPosition { get; set; }
    double NonPrintableSpaceIndicatorHeight { get; set; }
    void AddItemAtLocation(IWhiteboardItem item, Point location);
    void RemoveItem(IWhiteboardItem item);
    void RemoveItems(IEnumerable<IWhiteboardItem> items);
    /// <summary>
    /// Takes one double, maxXLocation, alongside the settable indicator flag, button position and
    /// height above.
    /// </summary>
    void UpdateNonPrintableSpaceIndicator(double maxXLocation);
}
