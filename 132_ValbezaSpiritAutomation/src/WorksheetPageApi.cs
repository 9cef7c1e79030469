/*
 * Wraps a worksheet page and reports whether its page body is showing the crosshair.
 */
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;

namespace Valbeza.SpiritAutomation
{
    public class WorksheetPageApi
    {
        IWorksheetPage _page;

        public WorksheetPageApi(IWorksheetPage page)
        {
            _page = page;
        }
        public bool IsCrosshairVisible => _page.PageBody.IsCrosshairVisible;
    }
}
