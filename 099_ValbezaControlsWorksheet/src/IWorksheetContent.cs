/*
 * Declares the contract of the worksheet body. Page breaks live in their own observable
 * collection, with their own location accessors, apart from the whiteboard items. The body raises
 * events when the active item, activation, selection or insertion point changes, and when
 * nonprintable space makes it wider. It also checks proposed moves and insertion points, sorts
 * items by location, and holds the math and label formats that EngineeringDocument reads and sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The body of the worksheet (<see cref="WorksheetControlContent"/>): the items and page
    /// breaks of all pages in one coordinate space.
    /// </summary>
    public interface IWorksheetContent : IWorksheetSection, IHasChildArrangeInfoProvider
    {
        event Action<IWhiteboardItem, IWhiteboardItem> ActiveItemChanged;
        event Action ActiveDescendantChanged;
        event Action SelectedDescendantsChanged;
        event Action<double> NonprintableSpaceWidthIncrease;
        event Action InsertionPointSet;
        /// <summary>
        /// EngineeringDocument saves these after the body's items as regions of their own, and puts
        /// them back on load through AddPageBreakAtLocation.
        /// </summary>
        ObservableRangeCollection<IWorksheetPageBreak> PageBreaks { get; }
        Point GetItemLocation(IWorksheetPageBreak pageBreak);
        void SetItemLocation(IWorksheetPageBreak pageBreak, Point location);
        Point CalculateItemWorksheetLocation(IWhiteboardItem item, Point worksheetLocation, GridRestriction restriction);
        void AddPageBreakAtLocation(IWorksheetPageBreak pageBreak, Point location, bool forceAlignment = false);
        void CommitItem(IWhiteboardItem item);
        void SetCopyWhiteboardItemsDelegate(Func<IEnumerable<IWhiteboardItem>, bool> copyWhiteboardItems);
        bool BoundDirectionalMoveByContentWidth { set; }
        StaticMathFormat MathFormat { get; set; }
        IDictionary<IdLabels, ExtendedFont> LabeledIdFormat { get; set; }
        void SetWidthWithNonprintableSpace(double newWidth);
        IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending);
        bool CheckPotentialMove(Dictionary<IWhiteboardItem, Point> itemsAtNewLocationsRaw, bool preventRestrictedItemLocations);
        bool IsValidInsertionPoint(Point point);
    }
}
