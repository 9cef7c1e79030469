using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Worksheet;
using Valbeza.FunctionalitiesLimitation;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Whiteboard;


namespace Valbeza.Controls.Worksheet
{
    public static class WorksheetControlExtensions
    {
        /// <summary>
        /// Whether the section is flagged to be brought into view (see
        /// <see cref="AttachedProperties.IsBringToViewProperty"/>).
        /// </summary>
        public static bool GetIsBringToView(this IWorksheetPageSection section)
        {
            return section is DependencyObject element && AttachedProperties.GetIsBringToView(element);
        }

        private static IWorksheetViewModel GetViewModel(this WorksheetControl control)
        {
            // Returns null when the DataContext is not an IWorksheetViewModel, and every caller
            // dereferences the result, so the control must already be bound to a worksheet view
            // model.
            return control.DataContext as IWorksheetViewModel;
        }
        /// <summary>
        /// Moves a specific item to a specific position in its constructing worksheet.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <param name="location"></param>
        public static void SetItemWorksheetLocation(this WorksheetControl control, IWhiteboardItem item, Point location)
        {
            control.GetViewModel().MoveItem(item, location);
        }
        /// <summary>
        /// Moves a specific item to a specific grid cell location in its constructing worksheet.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <param name="location"></param>
        public static void SetItemWorksheetGridLocation(this WorksheetControl control, IWhiteboardItem item, Point location)
        {
            // The grid cell is turned into worksheet coordinates using the grid of the section
            // that is active at the time of the call.
            var gridLocation = control.GridLocationToWorksheetLocation(location);
            control.SetItemWorksheetLocation(item, gridLocation);
        }
        /// <summary>
        /// Moves a specific item from its current cell to a specific cell.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <param name="location"></param>
        public static void MoveItemGridLocation(this WorksheetControl control, IWhiteboardItem item, Point location)
        {
            var gridLocation = control.GridLocationToWorksheetLocation(location);
            // This calls the control's own MoveItem with a worksheet point, not the view model's
            // MoveItem.
            control.MoveItem(item, gridLocation);
        }
        /// <summary>
        /// Moves specific items offset cells from their current locations.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="items"></param>
        /// <param name="offset"></param>
        public static void MoveItemsByGridLocation(this WorksheetControl control, IEnumerable<IWhiteboardItem> items, Vector offset)
        {
            // Each axis is scaled by its own cell dimension, so an offset of (2, 3) with a 20 x 25
            // cell moves by (40, 75). The cell size follows the active section:
            // content cells while content is active, header and footer cells otherwise.
            var gridCellSize = control.GetViewModel().IsContentActive ? control.GetViewModel().PageLayout.GridCellSize : control.GetViewModel().PageLayout.HeaderFooterGridCellSize;
            control.GetViewModel().MoveItemsBy(items, new Vector(offset.X * gridCellSize.Width, offset.Y * gridCellSize.Height));
        }
        /// <summary>
        /// Returns the top left corner of a specific item in the worksheet's coordinates.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static Point GetWorksheetSectionItemLocation(this WorksheetControl control, IWhiteboardItem item)
        {
            return control.GetViewModel().GetWorksheetSectionItemLocation(item);
        }
        /// <summary>
        /// Returns the top left corner of the index-th item of the active section's items in the worksheet's coordinaters.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public static Point GetWorksheetSectionItemLocation(this WorksheetControl control, int itemIndex)
        {
            // The index is into the active section's WhiteboardItems. An index out of range
            // throws, and the section must implement IWhiteboardItemContainer or the cast throws.
            return control.GetWorksheetSectionItemLocation(control.GetViewModel().ActiveSection.WhiteboardItems[itemIndex]);
        }

        public static Point GetItemWorksheetGridLocation(this WorksheetControl control, IWhiteboardItem item)
        {
            var wheoksheetLocation = control.GetWorksheetSectionItemLocation(item);
            // The grid cell is rounded from the item's top left corner, measured in the grid of
            // the active section.
            return control.WorksheetLocationToGridLocation(wheoksheetLocation);
        }

        public static Point GetItemWorksheetGridLocation(this WorksheetControl control, int index)
        {
            var wheoksheetLocation = control.GetWorksheetSectionItemLocation(index);
            return control.WorksheetLocationToGridLocation(wheoksheetLocation);
        }

        public static int GetItemWorksheetPageIndex(this WorksheetControl control, IWhiteboardItem item)
        {
            return control.GetViewModel().GetItemWorksheetPageIndex(item);
        }

        /// <summary>
        /// Sets the page layout mode of the worksheet.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="layout"></param>
        public static void SetLayoutMode(this WorksheetControl control, PageLayoutMode layout)
        {
            control.GetViewModel().WorksheetPageLayoutMode = layout;
        }
        /// <summary>
        /// Moves the insertion point to a specific position in the worksheet coordinate.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="insertionPoint"></param>
        public static void SetInsertionPoint(this WorksheetControl control, Point insertionPoint)
        {
            control.GetViewModel().InsertionPoint = insertionPoint;
        }
        /// <summary>
        /// Toggles the selection state of a specific item
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        public static void DiscreteSelectRegion(this WorksheetControl control, IWhiteboardItem item)
        {
            // Passes true as the second argument of ToggleItemSelection, so this toggles one item
            // rather than making a fresh single selection.
            control.GetViewModel().ToggleItemSelection(item, true);
        }
        /// <summary>
        /// Selects items between the current active item and a specific item.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        public static void ContinuousSelectRegion(this WorksheetControl control, IWhiteboardItem item)
        {
            control.GetViewModel().SelectContiguous(item);
        }

        public static void SelectRegion(this WorksheetControl control, IWhiteboardItem item)
        {
            control.GetViewModel().SelectItem(item);
        }
        /// <summary>
        /// Activates the target item.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="itemIndex"></param>
        public static void ActivateRegion(this WorksheetControl control, int itemIndex)
        {
            // The index is into the control's ActiveSectionItems. The item receives focus when it
            // is activated.
            control.ActiveSectionItems[itemIndex].Activate(true);
        }
        /// <summary>
        /// Gets the insertion point in the grid's coordinate.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static Point GetInsertionPointInGridCoordinates(this WorksheetControl control)
        {
            // The insertion point is read from the control rather than the view model, and
            // converted with the active section's grid.
            return control.WorksheetLocationToGridLocation(control.InsertionPoint);
        }

        /// <summary>
        /// Moves the insertion point to a specific grid cell. 
        /// </summary>
        /// <param name="control"></param>
        /// <param name="point"></param>
        public static void SetInsertionPointInGridCoordinates(this WorksheetControl control, Point point)
        {
            control.SetInsertionPoint(control.GridLocationToWorksheetLocation(point));
        }

        /// <summary>
        /// Activate the header section and move the insertion point to a specific grid cell in the header section.
        /// 
        /// Only one section, e.g.,header, footer or content, can be activated at a time.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="gridPt"></param>
        public static void ActivateHeader(this WorksheetControl control, Point gridPt)
        {
            // The header grid is used explicitly, because the header is not active yet and the
            // active-section overload would still pick the content grid.
            control.GetViewModel().ActivateHeader(control.GridLocationToWorksheetLocation(gridPt, false));
       }

        /// <summary>
        /// Activate the footer section and move the insertion point to a specific grid cell in the footer section.
        /// 
        /// Only one section, e.g.,header, footer or content, can be activated at a time.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="gridPt"></param>
        public static void ActivateFooter(this WorksheetControl control, Point gridPt)
        {
            // The footer grid is used explicitly, for the same reason as the header.
            control.GetViewModel().ActivateFooter(control.GridLocationToWorksheetLocation(gridPt, false));
        }
        /// <summary>
        /// Activate the content section and move the insertion point to a specific grid cell in the content section.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="gridPt"></param>
        public static void ActivateContent(this WorksheetControl control, Point gridPt)
        {
            // The content grid is forced, because a header or footer may still be active when this
            // is called.
            control.GetViewModel().ActivateContent(control.GridLocationToWorksheetLocation(gridPt, true));
        }
        /// <summary>
        /// Executes the new page break command on the worksheet.
        /// </summary>
        /// <param name="control"></param>
        public static void InsertPageBreak(this WorksheetControl control)
        {
            // Running the command through the functionality wrapper routes it the same way as its
            // input binding does, with the control as the command target.
            InputBindingFunctionalityCommandWrapper inputBindingFunctionalityCommandWrapper = new InputBindingFunctionalityCommandWrapper(WorksheetCommands.NewPageBreak);
            inputBindingFunctionalityCommandWrapper.Execute(null, control);
        }
        /// <summary>
        /// Gets the parts of a specific item in the worksheet.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static IList<IWhiteboardItem> GetWorksheetItemParts(this WorksheetControl control, IWhiteboardItem item)
        {
            return control.GetViewModel().GetWorksheetItemParts(item);
        }
        /// <summary>
        /// Executes the command separating overlapped items horizontally or vertically
        /// on the active item, the worksheet or the active section.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dimension"></param>
        public static void SeparateOverlappedItems(this WorksheetControl control, Dimension dimension)
        {
            // The target is chosen in order: the active item if it is an IMathboardControl, then
            // the control itself when content is active, and otherwise the active section. The
            // double cast through object lets the section and the item be treated as IInputElement
            // for routing the command.
            var target = (IInputElement)(object)(control.ActiveItem as IMathboardControl) ?? (control.IsContentActive ? control : (IInputElement)(object)control.GetViewModel().ActiveSection);
            if (dimension == Dimension.Horizontal)
                WhiteboardCommands.SeparateOverlappedItemsHorizontally.Execute(null, target);
            else
                WhiteboardCommands.SeparateOverlappedItemsVertically.Execute(null, target);

        }

        private static Point WorksheetLocationToGridLocation(this WorksheetControl control, Point worksheetLocation)
        {
            // Uses the grid of whichever section is active now, so the same worksheet point can
            // map to different cells depending on whether content or a header or footer is active.
            return control.WorksheetLocationToGridLocation(worksheetLocation, control.IsContentActive);
        }

        private static Point GridLocationToWorksheetLocation(this WorksheetControl control, Point gridLocation)
        {
            // The cell size comes from the active section, so the result depends on the activation
            // state when this is called.
            return control.GridLocationToWorksheetLocation(gridLocation, control.IsContentActive);
        }

        private static Point WorksheetLocationToGridLocation(this WorksheetControl control, Point worksheetLocation, bool useContentGrid)
        {
            var pageLayout = control.GetViewModel().PageLayout;
            var gridCellSize = useContentGrid ? pageLayout.GridCellSize : pageLayout.HeaderFooterGridCellSize;
            // Each axis is divided by its own cell dimension and rounded to the nearest cell, so
            // an off-grid location snaps. With a 20 x 25 cell, (30, 60) gives (2, 2), because
            // Math.Round rounds a midpoint such as 1.5 to the even value 2 and 2.4 down to 2.
            return new Point(System.Math.Round(worksheetLocation.X / gridCellSize.Width), System.Math.Round(worksheetLocation.Y / gridCellSize.Height));
        }

        private static Point GridLocationToWorksheetLocation(this WorksheetControl control, Point gridLocation, bool useContentGrid)
        {
            var pageLayout = control.GetViewModel().PageLayout;
            var gridCellSize = useContentGrid ? pageLayout.GridCellSize : pageLayout.HeaderFooterGridCellSize;
            // The inverse of the grid conversion, with no rounding. Grid (2, 3) with a 20 x 25
            // cell gives (40, 75). A fractional grid point gives an off-grid worksheet location.
            return new Point(gridLocation.X * gridCellSize.Width, gridLocation.Y * gridCellSize.Height);
        }

        private static int GetLinesPerPage(this WorksheetControl control)
        {
            return control.GetViewModel().PageLayout.LinesPerPage;
        }
    }

}
