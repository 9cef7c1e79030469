using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;

namespace Valbeza.Controls.ExcelComponent
{
    /// <summary>
    /// Represents an object which manages items (controls) contained within Excel containers.
    /// </summary>
    public interface IExcelItemManager: IWhiteboardItemManager
    {
        /// <summary>
        /// Gets the Excel location (in Excel coordinates) of a whiteboard item.
        /// </summary>
        /// <param name="item">The UI element to get the position of.</param>
        /// <remarks>
        /// The excel output whiteboard items store their corresponding Excel spreadsheet location.
        /// It is important to keep track of these points because we will need them when
        /// we save the file to Excel (so VALBEZA can maintain its location in the worksheet).
        /// </remarks>
        Point GetItemExcelLocation(IWhiteboardItem item);

        /// <summary>
        /// Sets the location (in Excel coordinates) of a whiteboard item.
        /// </summary>
        /// <param name="item">The item to set the Excel location of.</param>
        /// <param name="location">The new location.</param>
        void SetItemExcelLocation(IWhiteboardItem item, Point location);
    }
}
