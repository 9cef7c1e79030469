/*
 * Declares a disposable part of a page that can tell whether it belongs to a given page and can
 * bring a rectangle into view.
 */
using System;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetPageSection: IDisposable {
    bool IsAssociatedWithPage(IWorksheetPage worksheetPage);
    void BringIntoView(System.Windows.Rect targetRectangle);
}
