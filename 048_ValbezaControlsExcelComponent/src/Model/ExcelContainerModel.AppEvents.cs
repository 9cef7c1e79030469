using Microsoft.Office.Interop.Excel;

namespace Valbeza.Controls.ExcelComponent.Model
{
    public partial class ExcelContainerModel
    {
        /// <summary>
        /// The spreadsheet application whose workbook events the container follows; setting another
        /// one (or null) stops following the one before.
        /// </summary>
        private AppEvents_Event AppEvents
        {
            get { return _appEvents; }
            set
            {
                if (ReferenceEquals(_appEvents, value))
                {
                    return;
                }
                if (_appEvents != null)
                {
                    _appEvents.WorkbookOpen -= OnWorkbookOpen;
                    _appEvents.WorkbookActivate -= OnWorkbookActivate;
                }
                _appEvents = value;
                if (_appEvents != null)
                {
                    _appEvents.WorkbookOpen += OnWorkbookOpen;
                    _appEvents.WorkbookActivate += OnWorkbookActivate;
                }
            }
        }
    }
}
