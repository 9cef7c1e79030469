/*
 * Extends the whiteboard item manager with per-item worksheet state. This covers the location in
 * worksheet space, the containing page, a clip geometry, an add/move/remove timestamp, and flags
 * for split checks and location assertions. Most of these come as get and set pairs. Page breaks
 * get separate location overloads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// The item manager of the worksheet (<see cref="WorksheetItemManager"/>): the whiteboard item
    /// services plus the page each item sits on and its location in worksheet space.
    /// </summary>
    public interface IWorksheetItemManager : IWhiteboardItemManager
    {
        bool ItemHasPendingSizeChangedEvents(IWhiteboardItem item);
        Point GetItemWorksheetLocation(IWhiteboardItem item);
        /// <summary>
        /// These overloads are for page breaks, which the content keeps in its PageBreaks
        /// collection apart from its items.
        /// </summary>
        Point GetItemWorksheetLocation(IWorksheetPageBreak pageBreak);
        void SetItemWorksheetLocation(IWhiteboardItem item, Point location);
        void SetItemWorksheetLocation(IWorksheetPageBreak pageBreak, Point location);
        void SetContainingPage(IWhiteboardItem item, IWorksheetPage containingPage);
        IWorksheetPage GetContainingPage(IWhiteboardItem item);
        void SetItemClipGeometry(IWhiteboardItem item, Geometry clip);
        Geometry GetItemClipGeometry(IWhiteboardItem item);
        long GetItemAddMoveRemoveTimestamp(IWhiteboardItem item);
        void SetItemAddMoveRemoveTimestamp(IWhiteboardItem item, long stamp);
        bool GetItemSplitCheckIsRequired(IWhiteboardItem item);
        void SetItemSplitCheckIsRequired(IWhiteboardItem item, bool required);
        bool GetShouldAssertOnLocation(IWhiteboardItem item);
        void SetShouldAssertOnLocation(IWhiteboardItem item, bool value);
        void ClearShouldAssertOnLocation(IWhiteboardItem item);
        IEnumerable<IWhiteboardItem> SmartDescendantsSatisfyingCondition(IWhiteboardItem startItem, Predicate<IWhiteboardItem> condition);
        void HookupAreaBorderChanged(IWhiteboardItem item);
    }
}
