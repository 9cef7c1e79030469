/*
 * Extends the whiteboard item manager for worksheet items. Per-item state is kept as attached
 * dependency properties on each item's element: location, containing page, clip, add/move/remove
 * timestamp, split-check flag and size-change handler. SizeChanged events are buffered rather than
 * delivered at once. OnItemSizeChanged appends the event args to a list on the element, tracks the
 * item by weak reference with a LayoutUpdated hook, and schedules a single Background dispatcher
 * operation. ProcessDispatchedSizeChangeNotifications runs from whichever comes first, that
 * operation or a LayoutUpdated event. It delivers the accumulated args to each tracked item whose
 * arrange is valid, ordered top-to-bottom and left-to-right, with a re-entrancy flag keeping
 * nested runs out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Whiteboard;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Almost all item state lives on the items' own elements through attached properties owned by
    /// this type, so instance fields here hold only the pending size-change bookkeeping.
    /// </summary>
    public class WorksheetItemManager : WhiteboardItemManager, IWorksheetItemManager
    {
        ///////////////////////////////////////////////////////////////
        /// Data
        ///
        private static readonly Type _typeOfThis = typeof(WorksheetItemManager);

        #region SizeChange Notification

        /// <summary>
        /// Per-item handler that ProcessDispatchedSizeChangeNotifications invokes with the item and
        /// every args object buffered since its last delivery.
        /// </summary>
        public static DependencyProperty WorksheetItemSizeChangedHandlerProperty =
            DependencyProperty.RegisterAttached("WorksheetItemSizeChangedHandler",
                                                typeof(WhiteboardItemSizeChangedEventHandler),
                                                _typeOfThis);
        /// <summary>
        /// Buffer of SizeChanged args not yet delivered; null means nothing pending, and processing
        /// clears it back to null before calling the handler.
        /// </summary>
        public static DependencyProperty SizeChangedEventArgsListProperty =
            DependencyProperty.RegisterAttached("SizeChangedEventArgsList",
                                                typeof(IList<WhiteboardItemSizeChangedEventArgs>),
                                                _typeOfThis,
                                                new PropertyMetadata(null));

        /// <summary>
        /// Items with undelivered size changes, held weakly; each entry has
        /// OnSizeChangedItemLayoutUpdated subscribed on its element, and AddSizeChangedItem keeps
        /// at most one entry per item.
        /// </summary>
        private readonly IList<WeakReference> _sizeChangedItemRefs = new List<WeakReference>();
        /// <summary>
        /// The scheduled Background operation; while its status is Pending, further size changes
        /// add to the buffers but schedule nothing new.
        /// </summary>
        private DispatcherOperation _delayedSizeChangedNotification;
        /// <summary>
        /// Counters used only to build assertion reports; replaced with a fresh instance whenever
        /// the tracked list is cleared.
        /// </summary>
        private SizeChangeNotificationDebugData _sizeChangedDebugData;
        /// <summary>
        /// True while ProcessDispatchedSizeChangeNotifications runs, so handlers that resize items
        /// and raise LayoutUpdated or run the dispatched action cannot start a nested pass.
        /// </summary>
        private bool _dispatchingSizeChangeNotifications;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static WhiteboardItemSizeChangedEventHandler GetWorksheetItemSizeChangedHandler(DependencyObject depObj)
        {
            // When the not-null check reports failure, the accessor returns null instead of
            // reading the property; every accessor below follows the same pattern with its own
            // fallback value.
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return null;
            }
            return (WhiteboardItemSizeChangedEventHandler)depObj.GetValue(WorksheetItemSizeChangedHandlerProperty);
        }
        public static void SetWorksheetItemSizeChangedHandler(DependencyObject depObj, WhiteboardItemSizeChangedEventHandler handler)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.SetValue(WorksheetItemSizeChangedHandlerProperty, handler);
        }
        public static void ClearWorksheetItemSizeChangedHandler(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.ClearValue(WorksheetItemSizeChangedHandlerProperty);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static IList<WhiteboardItemSizeChangedEventArgs> GetSizeChangedEventArgsList(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return null;
            }
            return (IList<WhiteboardItemSizeChangedEventArgs>)depObj.GetValue(SizeChangedEventArgsListProperty);
        }
        public static void SetSizeChangedEventArgsList(DependencyObject depObj, IList<WhiteboardItemSizeChangedEventArgs> argsList)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.SetValue(SizeChangedEventArgsListProperty, argsList);
        }
        public static void ClearSizeChangedEventArgsList(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.ClearValue(SizeChangedEventArgsListProperty);
        }
        #endregion

        ///////////////////////////////////////////////////////////////
        /// Properties
        ///
        
        public static readonly DependencyProperty AddMoveRemoveTimestampProperty =
            DependencyProperty.RegisterAttached("AddMoveRemoveTimestamp",
                                                typeof(long),
                                                _typeOfThis,
                                                new PropertyMetadata(0L));

        /// <summary>
        /// 0 is both the registered default and the fallback for a failed check, so a caller cannot
        /// tell an unstamped element from a failed lookup.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static long GetAddMoveRemoveTimestamp(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return 0L;
            }
            return (long)depObj.GetValue(AddMoveRemoveTimestampProperty);
        }
        public static void SetAddMoveRemoveTimestamp(DependencyObject depObj, long stamp)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.SetValue(AddMoveRemoveTimestampProperty, stamp);
        }

        public static readonly DependencyProperty SplitCheckIsRequiredProperty =
            DependencyProperty.RegisterAttached("SplitCheckIsRequired",
                                                typeof(bool),
                                                _typeOfThis,
                                                new PropertyMetadata(false));

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static bool GetSplitCheckIsRequired(DependencyObject depObj)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return false;
            }
            return (bool)depObj.GetValue(SplitCheckIsRequiredProperty);
        }
        public static void SetSplitCheckIsRequired(DependencyObject depObj, bool required)
        {
            if (DebugTools.AssertNotNull(depObj).Failed)
            {
                return;
            }
            depObj.SetValue(SplitCheckIsRequiredProperty, required);
        }

        ///////////////////////////////////////////////////////////////
        /// Methods
        ///
        
        #region IWorksheetItemManager Member

        public bool ItemHasPendingSizeChangedEvents(IWhiteboardItem item)
        {
            // Returns false when the list is null or empty; because processing clears the list
            // before invoking the handler, this is false for an item while its own handler runs.
            return !GetSizeChangedEventArgsList(item.GetFrameworkElement()).IsNullOrEmpty();
        }

        public Point GetItemWorksheetLocation(IWhiteboardItem item)
        {
            // Reads the WorksheetControl Left/Top attached values through the base GetItemLocation
            // helper, giving worksheet coordinates.
            return GetItemLocation(item, WorksheetControl.GetWorksheetLeft, WorksheetControl.GetWorksheetTop);
        }

        public Point GetItemWorksheetLocation(IWorksheetPageBreak pageBreak)
        {
            return GetItemLocation(pageBreak, WorksheetControl.GetWorksheetLeft, WorksheetControl.GetWorksheetTop);
        }

        private void SetItemWorksheetLocationForObject(object obj, Point location)
        {
            // Objects that are not DependencyObjects are ignored without error, so their location
            // is never stored.
            DependencyObject dep = obj as DependencyObject;
            if(dep != null)
            {
                WorksheetControl.SetWorksheetLeft(dep, location.X);
                WorksheetControl.SetWorksheetTop(dep, location.Y);
            }
        }
        
        public void SetItemWorksheetLocation(IWhiteboardItem item, Point location)
        {
            SetItemWorksheetLocationForObject(item, location);
        }

        public void SetItemWorksheetLocation(IWorksheetPageBreak pageBreak, Point location)
        {
            SetItemWorksheetLocationForObject(pageBreak, location);
        }

        public void SetContainingPage(IWhiteboardItem item, IWorksheetPage containingPage)
        {
            DependencyObject elem = item as DependencyObject;
            if(elem == null)
            {
                return;
            }

            // A null page clears the value rather than storing null, so the property falls back to
            // whatever default ContainingPageProperty was registered with.
            if(containingPage == null)
            {
                elem.ClearValue(WorksheetItemSplitter.ContainingPageProperty);
            }
            else
            {
                elem.SetValue(WorksheetItemSplitter.ContainingPageProperty, containingPage);
            }
        }

        public IWorksheetPage GetContainingPage(IWhiteboardItem item)
        {
            DependencyObject obj = item as DependencyObject;
            // Items that are not DependencyObjects have no stored page and always yield null.
            if(obj == null)
            {
                return null;
            }
            return (IWorksheetPage)obj.GetValue(WorksheetItemSplitter.ContainingPageProperty);
        }

        public void SetItemClipGeometry(IWhiteboardItem item, Geometry clip)
        {
            // After Freeze the caller's geometry is immutable; later changes to the clip must pass
            // a new Geometry, and WPF throws if the geometry cannot be frozen.
            if(clip != null)
            {
                // Freeze the geometry as it will need to be read on another thread
                // for printing or other purposes.
                clip.Freeze();
            }

            UIElement content = item.GetUIElement();
            IWhiteboardItemPresenter presenter = GetItemPresenter(item);

            // Composite regions implement a clipping method that wraps their content
            // in a common parent control.  They access clipping geometry through this
            // item manager API, so they should have set the item presenter first.
            if(presenter != null)
            {
                // But if the clip is accessed from a different item manager, the
                // content element property will be used instead.
                DebugTools.DevAssert(content.Clip == null);
                presenter.Clip = clip;
            }
            else
            {
                // Set the clip now since its not wrapping the content of a composite
                content.Clip = clip;
            }
        }

        /// <summary>
        /// Reads from the same place SetItemClipGeometry writes: the presenter when one exists,
        /// otherwise the content element, so the result matches only while presenter presence is
        /// unchanged between the two calls.
        /// </summary>
        public Geometry GetItemClipGeometry(IWhiteboardItem item)
        {
            UIElement content = item.GetUIElement();
            IWhiteboardItemPresenter presenter = GetItemPresenter(item);
            if(presenter != null)
            {
                // Clipping will only be in the wrapper or the content element, not both
                DebugTools.DevAssert(content.Clip == null);
                return presenter.Clip;
            }
            else
            {
                return content.Clip;
            }
        }

        #endregion

        #region WhiteboardItemManager Overrides

        public override Rect GetItemRect(IWhiteboardItem item)
        {
            // Worked example: location (10, 20), VerticalAlignmentOffset 5 and render size 100x40
            // give Rect(10, 25, 100, 40).
            Point origin = GetItemWorksheetLocation(item);
            origin.Offset(0, item.VerticalAlignmentOffset);
            return new Rect(origin, GetRenderSize(item));
        }

        public override IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
        {
            // Rows first, then columns: (50,10), (5,30), (20,10) sort to (20,10), (50,10), (5,30).
            // OrderBy is stable, so equal locations keep input order, and locations are read only
            // when the result is enumerated.
            IEnumerable<IWhiteboardItem> sortedItems = items.OrderBy(item => GetItemWorksheetLocation(item).Y).ThenBy(item => GetItemWorksheetLocation(item).X);
            if(descending)
            {
                // Reversing the whole ascending sequence also reverses the relative order of items
                // with equal locations.
                sortedItems = sortedItems.Reverse();
            }
            return sortedItems;
        }

        public long GetItemAddMoveRemoveTimestamp(IWhiteboardItem item)
        {
            return GetAddMoveRemoveTimestamp(item.GetFrameworkElement());
        }

        public void SetItemAddMoveRemoveTimestamp(IWhiteboardItem item, long stamp)
        {
            SetAddMoveRemoveTimestamp(item.GetFrameworkElement(), stamp);
        }

        public bool GetItemSplitCheckIsRequired(IWhiteboardItem item)
        {
            return GetSplitCheckIsRequired(item.GetFrameworkElement());
        }

        public void SetItemSplitCheckIsRequired(IWhiteboardItem item, bool required)
        {
            SetSplitCheckIsRequired(item.GetFrameworkElement(), required);
        }

        public override Rect GetDescendantBounds(object obj)
        {
            // A collapsed area reports its collapsed bounds instead of the extent of its
            // descendants; any other object uses the base computation.
            ICollapsibleAreaControl area = obj as ICollapsibleAreaControl;
            if(area != null && area.IsCollapsed)
            {
                return area.CollapsedAreaBounds;
            }

            return base.GetDescendantBounds(obj);
        }

        /// <summary>
        /// Gets the item size changed handler for the specified item
        /// </summary>
        protected override WhiteboardItemSizeChangedEventHandler GetItemSizeChangedHandler(IWhiteboardItem item)
        {
            // The handler is kept on the item's element, so each item carries its own handler
            // rather than the manager holding a lookup table.
            return GetWorksheetItemSizeChangedHandler(item.GetFrameworkElement());
        }

        /// <summary>
        /// Sets the item size changed handler for the specified item
        /// </summary>
        protected override void SetItemSizeChangedHandler(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler handler)
        {
            SetWorksheetItemSizeChangedHandler(item.GetFrameworkElement(), handler);
        }

        /// <summary>
        /// Clears the item size changed handler for the specified item
        /// </summary>
        protected override void ClearItemSizeChangedHandler(IWhiteboardItem item)
        {
            // The handler and the buffered args are both cleared, then the item leaves the tracked
            // list, which also unhooks LayoutUpdated and may abort the pending operation once
            // nothing remains.
            FrameworkElement elem = item.GetFrameworkElement();
            ClearWorksheetItemSizeChangedHandler(elem);
            ClearSizeChangedEventArgsList(elem);

            RemoveSizeChangedItem(item, elem, "clear SizeChanged handler");
        }

        private void ClearSizeChangedItemRefsIfNeeded(string operation)
        {
            // Clearing happens only when no target is alive; Any is false on an empty list, so
            // removing the last entry also reaches the reset below.
            if(_sizeChangedItemRefs.Any(weakRef => weakRef.IsAlive))
            {
                return;
            }

            // With no live items left, the scheduled operation has nothing to deliver and is
            // aborted.
            if(_delayedSizeChangedNotification != null && _delayedSizeChangedNotification.Status == DispatcherOperationStatus.Pending)
            {
                _sizeChangedDebugData.AbortedOperations++;
                _delayedSizeChangedNotification.Abort();
            }

            // Every remaining entry is counted as dead here; the count adds zero when the list is
            // already empty.
            _sizeChangedDebugData.DeadItemsCount += _sizeChangedItemRefs.Count;

            try
            {
                // Unexpected undo/redo attempts during this round are reported before the reset,
                // and the finally block resets the counters and list even if the assertion throws.
                if(_sizeChangedDebugData.UnexpectedNotifyAttemptsCount > 0)
                {
                    FailAssertionReportingSizeChangeProcessingHistory(string.Format("Finished during {0}!", operation));
                }
            }
            finally
            {
                _sizeChangedDebugData = new SizeChangeNotificationDebugData();
                _sizeChangedItemRefs.Clear();
            }
        }

        /// <summary>
        /// Handles the ItemSizeChanged event
        /// </summary>
        protected override void OnItemSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // The sender must be one object that is both a FrameworkElement and an
            // IWhiteboardItem; AddSizeChangedItem checks the same identity.
            FrameworkElement elem = sender as FrameworkElement;
            IWhiteboardItem item = sender as IWhiteboardItem;
            if(DebugTools.AssertNotNull(elem, "elem").Failed || DebugTools.AssertNotNull(item, "item").Failed)
            {
                return;
            }
            if(IsSizeChangedEventHandlerProhibited(item))
            {
                return;
            }

            // Args accumulate in arrival order: two resizes, 100 to 120 and then 120 to 150 wide,
            // before delivery give the handler a list of two entries.
            IList<WhiteboardItemSizeChangedEventArgs> argsList = GetSizeChangedEventArgsList(elem);

            WhiteboardItemSizeChangedEventArgs whiteboardArgs = new WhiteboardItemSizeChangedEventArgs(args);
            if(argsList == null)
            {
                argsList = new List<WhiteboardItemSizeChangedEventArgs>() { whiteboardArgs };
                SetSizeChangedEventArgsList(elem, argsList);
            }
            else
            {
                argsList.Add(whiteboardArgs);
            }

            // The item is registered after its args are buffered, so any item processing reaches
            // already has at least one args entry.
            AddSizeChangedItem(item, elem);

            // Scheduling uses the element's own dispatcher so the action runs on that element's
            // thread.
            DispatchSizeChangeNotificationsAction(elem.Dispatcher);
        }

        private void DispatchSizeChangeNotificationsAction(Dispatcher dispatcher)
        {
            // Only one Background operation is outstanding at a time; events arriving meanwhile
            // are picked up by that operation or by LayoutUpdated.
            if(_delayedSizeChangedNotification != null && _delayedSizeChangedNotification.Status == DispatcherOperationStatus.Pending)
            {
                return;
            }

            // Captured when scheduling, not when the action runs, so the action knows whether the
            // triggering change happened inside undo or redo.
            bool dispatchedFromUndoRedo = EnvironmentScope.IsCurrentlyInsideUndoOrRedo;
            Action action = delegate
            {
                // If a processing pass is already running, for example when a handler pumps the
                // dispatcher, this run is skipped and counted.
                if(_dispatchingSizeChangeNotifications)
                {
                    _sizeChangedDebugData.SkippedOperations++;
                    return;
                }

                string operation = string.Format("dispatch (from undo/redo: {0})", dispatchedFromUndoRedo);
                if(_sizeChangedItemRefs.IsNullOrEmpty())
                {
                    DebugTools.FailAssertion("Shouldn't get here with no items!");
                }
                else
                {
                    // Drops the list only when every tracked item has been collected; live items
                    // keep it intact.
                    ClearSizeChangedItemRefsIfNeeded(operation);
                }

                // The list may now be empty because all its items were dead, in which case there
                // is nothing to deliver.
                if(_sizeChangedItemRefs.IsNotEmpty())
                {
                    try
                    {
                        if(dispatchedFromUndoRedo)
                        {
                            FailAssertionReportingSizeChangeProcessingHistory(string.Format("Starting unexpected {0}!", operation));
                        }
                    }
                    finally
                    {
                        // Processing sits in the finally block so it still happens when the
                        // diagnostic assertion above throws.
                        if(dispatchedFromUndoRedo)
                        {
                            _sizeChangedDebugData.UnexpectedNotifyAttemptsCount++;

                            // As we are unexpectedly firing during Undo/Redo, we launch the SizeChangeNotification processing inside its own CmdScope to
                            // keep open the chance for Worksheet/Whiteboard layouting to handle our typical follow up complications where we would otherwise
                            // move/size items and overwrite the Undo/Redo restored state of them...
                            using(new CommandScope(new CompoundCommand()))
                            {
                                ProcessDispatchedSizeChangeNotifications(operation);
                            }
                        }
                        else
                        {
                            ProcessDispatchedSizeChangeNotifications(operation);
                        }
                    }
                }
            };

            // The resulting _delayedSizeChangedNotification is coded with the goal to be checked
            // first at the top of the current function to prevent multiple processing triggers within
            // the same dispatch priority timing window.
            _delayedSizeChangedNotification = dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        /// <summary>
        /// Builds a multi-line diagnostic from the debug counters plus layout details of the first
        /// tracked item; an item count of -1 stands for a null list.
        /// </summary>
        private void FailAssertionReportingSizeChangeProcessingHistory(string title)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(title);

            sb.Append("in dispatch: ").Append(_dispatchingSizeChangeNotifications).Append(", ");
            sb.Append("items count: ").Append(_sizeChangedItemRefs == null ? -1 : _sizeChangedItemRefs.Count).AppendLine();

            sb.Append("overall attempts: ").Append(_sizeChangedDebugData.NotifyAttemptsCount).Append(", ");
            sb.Append("unexpected attempts: ").Append(_sizeChangedDebugData.UnexpectedNotifyAttemptsCount).AppendLine();

            sb.Append("aborted operations: ").Append(_sizeChangedDebugData.AbortedOperations).Append(", ");
            sb.Append("skipped operations: ").Append(_sizeChangedDebugData.SkippedOperations).AppendLine();

            sb.Append("added: ").Append(_sizeChangedDebugData.AddedItemsCount).Append(", ");
            sb.Append("removed: ").Append(_sizeChangedDebugData.RemovedItemsCount).Append(", ");
            sb.Append("dead: ").Append(_sizeChangedDebugData.DeadItemsCount).AppendLine();

            if(_sizeChangedItemRefs.IsNotEmpty())
            {
                FrameworkElement first = _sizeChangedItemRefs.First().Target as FrameworkElement;
                // The first weak reference may already be collected, in which case the item
                // details are left out.
                if(first != null)
                {
                    sb.Append("first item: ").Append(first.GetType().Name).Append(", ");
                    sb.Append("location: ").Append(GetItemWorksheetLocation(first as IWhiteboardItem)).AppendLine();
                    sb.Append("loaded: ").Append(first.IsLoaded).Append(", ");
                    sb.Append("visible: ").Append(first.IsVisible).Append(", ");
                    sb.Append("measured: ").Append(first.IsMeasureValid).Append(", ");
                    sb.Append("arranged: ").Append(first.IsArrangeValid).AppendLine();
                }
            }

            DebugTools.FailAssertion(sb.ToString());
        }

        // This method is hooked up whenever at least one item is added to the _sizeChangedItemRefs list (until its been emptied out)
        private void OnSizeChangedItemLayoutUpdated(object sender, EventArgs e)
        {
            // Hooked on every tracked element; WPF raises LayoutUpdated after layout passes, so
            // delivery often happens here before the Background operation runs, which is then
            // aborted once the list empties.
            ProcessDispatchedSizeChangeNotifications("layout update");
        }

        private void ProcessDispatchedSizeChangeNotifications(string operation)
        {
            if(_dispatchingSizeChangeNotifications)
            {
                // Nested triggers from handlers return at once; the outer loop picks up their
                // items when it recollects.
                return;
            }

            if(DebugTools.DevAssert(_sizeChangedItemRefs.IsNotEmpty()).Failed)
            {
                return;
            }

            try
            {
                _dispatchingSizeChangeNotifications = true;
                _sizeChangedDebugData.NotifyAttemptsCount++;

                List<IWhiteboardItem> sortedItems;
                // Items are recollected after every pass because handlers can resize other items,
                // adding new entries, or complete their layout; the loop ends when no live item
                // with a valid arrange is left.
                while((sortedItems = CollectItemsForSizeChangedNotification()).IsNotEmpty())
                {
                    foreach(var item in sortedItems)
                    {
                        // Rechecked because a handler called earlier in the same pass may have
                        // invalidated this item's arrange; such items stay tracked for a later
                        // run.
                        if(IsItemArrangeValid(item))
                        {
                            // The CustomSplit region measures large regions in segments to minimize chances of a stack overflow during measure.  Process buffered
                            // layout here, so that our iteration of the list ensures that all measured items fully completed their layout processing.
                            if(item is ICustomSplitItem)
                            {
                                (item as ICustomSplitItem).ValidateLayout();
                            }

                            FrameworkElement itemElem = item.GetFrameworkElement();
                            IList<WhiteboardItemSizeChangedEventArgs> eventArgsList = GetSizeChangedEventArgsList(itemElem);

                            // Delivery proceeds only when the item actually has buffered args.
                            if(!DebugTools.DevAssert(!eventArgsList.IsNullOrEmpty()).Failed)
                            {
                                // Remove the list of args before calling the handler, since we will get the old values back
                                ClearSizeChangedEventArgsList(itemElem);

                                // Remove the item from the dispatching list before calling the handler,
                                // since OnItemSizeChanged may be called inside the handler...
                                RemoveSizeChangedItem(item, itemElem, "middle of " + operation, false);

                                // Now, get the handler and fire it
                                WhiteboardItemSizeChangedEventHandler eventHandler = GetWorksheetItemSizeChangedHandler(itemElem);
                                // A handler cleared after the item was collected fails this check
                                // and the args are dropped.
                                if(DebugTools.AssertNotNull(eventHandler).Passed)
                                {
                                    eventHandler.Invoke(item, eventArgsList);
                                }
                            }
                        }
                    }
                }
                // Entries left at this point are items whose arrange was not valid; they stay
                // tracked unless all of them are dead.
                ClearSizeChangedItemRefsIfNeeded("end of " + operation);
            }
            finally
            {
                // Reset in finally so an exception from a handler does not block later processing
                // permanently.
                _dispatchingSizeChangeNotifications = false;
            }
        }

        private List<IWhiteboardItem> CollectItemsForSizeChangedNotification()
        {
            // Identify alive candidates with valid layout state
            var candidates = _sizeChangedItemRefs.Select(weakRef => weakRef.Target as IWhiteboardItem).Where(item => item != null &&
                                                                                                                     IsItemArrangeValid(item));
            // Reuses the worksheet ordering so items higher up, then further left, are handled
            // first.
            return SortItemsByLocation(candidates, false).ToList();
        }

        private void AddSizeChangedItem(IWhiteboardItem item, FrameworkElement elem)
        {
            DebugTools.DevAssert(item == elem);

            // Shouldn't be a weak reference to the item yet
            if(_sizeChangedItemRefs.FirstOrDefault(weakRef => weakRef.Target == item) == null)
            {
                _sizeChangedItemRefs.Add(new WeakReference(item));
                elem.LayoutUpdated += new EventHandler(OnSizeChangedItemLayoutUpdated);

                _sizeChangedDebugData.AddedItemsCount++;
            }
        }

        private void RemoveSizeChangedItem(IWhiteboardItem item,
                                           FrameworkElement elem,
                                           string operation,
                                           bool attemptToClearList = true)
        {
            DebugTools.DevAssert(item == elem);
            // The list should hold a weak reference to this item
            var candidatesToBeRemoved = _sizeChangedItemRefs.FirstOrDefault(weakRef => weakRef.Target == item);
            if(candidatesToBeRemoved != null)
            {
                elem.LayoutUpdated -= OnSizeChangedItemLayoutUpdated;

                _sizeChangedItemRefs.Remove(candidatesToBeRemoved);

                _sizeChangedDebugData.RemovedItemsCount++;

                if(attemptToClearList)
                {
                    ClearSizeChangedItemRefsIfNeeded(operation);
                }
            }
        }
        
        public IWhiteboardItem GetItemPrintView(IWhiteboardItem item)
        {
            // The print view comes from an attached property on the item's element.
            return AttachedProperties.GetPrintView(item.GetFrameworkElement());
        }

        public bool GetShouldAssertOnLocation(IWhiteboardItem item)
        {
            return AttachedProperties.GetShouldAssertOnLocation(item.GetFrameworkElement());
        }

        public void SetShouldAssertOnLocation(IWhiteboardItem item, bool value)
        {
            AttachedProperties.SetShouldAssertOnLocation(item.GetFrameworkElement(), value);
        }

        public void ClearShouldAssertOnLocation(IWhiteboardItem item)
        {
            AttachedProperties.ClearShouldAssertOnLocation(item.GetFrameworkElement());
        }

        // Breadth first search visiting all children and descendant children and returning any that
        // matches the predicate
        public IEnumerable<IWhiteboardItem> SmartDescendantsSatisfyingCondition(IWhiteboardItem startItem, Predicate<IWhiteboardItem> condition)
        {
            // The search starts at the start item itself, so it is also tested against the
            // condition; results are produced lazily as the caller enumerates.
            Queue<object> toVisit = new Queue<object>(startItem.Yield());

            while(toVisit.IsNotEmpty())
            {
                object current = toVisit.Dequeue();

                // If the current item matches the predicate, return it
                IWhiteboardItem currentItem = current as IWhiteboardItem;
                if(currentItem != null && condition(currentItem))
                {
                    yield return currentItem;
                }

                // A container with an active item is explored only through that item, plus the OLE
                // container item for OLE controls; otherwise all of its whiteboard items are
                // queued.
                if(current is IWhiteboardItemContainer)
                {
                    IWhiteboardItemContainer container = (IWhiteboardItemContainer)current;
                    if(container.ActiveItem != null)
                    {
                        toVisit.Enqueue(container.ActiveItem);

                        IOleBaseComponentControl oleControl = container as IOleBaseComponentControl;
                        if(oleControl != null)
                        {
                            toVisit.Enqueue(oleControl.OleContainerItem);
                        }
                    }
                    else
                    {
                        container.WhiteboardItems.Each(toVisit.Enqueue);
                    }
                }
                else if(current is DependencyObject)
                {
                    DependencyObject obj = (DependencyObject)current;
                    obj.GetVisualChildren().Each(toVisit.Enqueue);
                }
            }
        }

        public void HookupAreaBorderChanged(IWhiteboardItem item)
        {
            ICollapsibleAreaControl area = item as ICollapsibleAreaControl;
            if(area != null)
            {
                // Non-area items are ignored; areas trigger a refresh of the worksheet's region
                // border state whenever their border state changes.
                area.BorderStateChanged += OnAreaBorderStateChanged;
            }
        }

        private void OnAreaBorderStateChanged(ICollapsibleAreaControl area)
        {
            DependencyObject areaObj = area as DependencyObject;
            // The nearest worksheet among the area's visual ancestors is updated; areas not in a
            // worksheet's visual tree, or that are not DependencyObjects, cause no update.
            IWorksheetControl worksheet = (area is DependencyObject) ? areaObj.TryFindVisualAncestor<IWorksheetControl>() : null;
            if(worksheet != null)
            {
                worksheet.UpdateIsRegionBorderShownState();
            }
        }

        #endregion
    }
}
