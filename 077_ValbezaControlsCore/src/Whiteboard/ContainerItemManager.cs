/*
 * Gives a container one place to act on its worksheet items through the UI element that
 * GetUIElement returns for each one. Selection, activation, tab stops, bring-into-view and the
 * item flags are read and written as attached properties on that element. Event hookups are stored
 * in ConditionalWeakTables keyed by the element, which do not keep the element alive. An unhook
 * call therefore looks up and detaches the exact delegate its matching hookup attached. All
 * size-changed handlers of one element are combined into one delegate, and the element's
 * SizeChanged is subscribed once, while at least one of them is hooked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// The item manager of a container of worksheet items (a whiteboard, a text, an area): what a
    /// container does to its items (select, activate, tab into, bring into view, watch size and
    /// mouse) through the items' elements and their attached properties.
    /// </summary>
    public class ContainerItemManager : FrameworkElementFacade, IContainerItemManager
    {
        /// <summary>
        /// The StrongBox lets GetOrCreateValue hand back an entry whose delegate can be replaced in
        /// place each time a handler is combined in.
        /// </summary>
        private readonly ConditionalWeakTable<UIElement, StrongBox<WhiteboardItemSizeChangedEventHandler>> _sizeHandlers =
            new ConditionalWeakTable<UIElement, StrongBox<WhiteboardItemSizeChangedEventHandler>>();
        /// <summary>
        /// At most one mouse-enter delegate per element, kept so UnhookMouseEnter can remove the
        /// same instance that HookupMouseEnter attached.
        /// </summary>
        private readonly ConditionalWeakTable<UIElement, MouseEventHandler> _mouseEnterHandlers = new ConditionalWeakTable<UIElement, MouseEventHandler>();
        /// <summary>
        /// For each element, maps each caller's handler to the EventHandler wrapper registered with
        /// the property descriptor, because the descriptor can only remove the wrapper, not the
        /// caller's handler.
        /// </summary>
        private readonly ConditionalWeakTable<UIElement, Dictionary<DependencyPropertyChangedEventHandler, EventHandler>> _visiblePageHandlers =
            new ConditionalWeakTable<UIElement, Dictionary<DependencyPropertyChangedEventHandler, EventHandler>>();
        /// <summary>
        /// At most one drag-enter delegate per element, kept for UnhookDragEnter as with the
        /// mouse-enter table.
        /// </summary>
        private readonly ConditionalWeakTable<UIElement, DragEventHandler> _dragEnterHandlers = new ConditionalWeakTable<UIElement, DragEventHandler>();

        #region Selection and activation

        /// <summary>
        /// Selection sets only the IsSelected attached property; it neither activates the item nor
        /// moves focus.
        /// </summary>
        public virtual void SelectItem(IWhiteboardItem item)
        {
            WhiteboardDependencyProperties.SetIsSelected(GetUIElement(item), true);
        }

        public virtual void DeselectItem(IWhiteboardItem item)
        {
            WhiteboardDependencyProperties.SetIsSelected(GetUIElement(item), false);
        }

        public bool IsItemSelected(IWhiteboardItem item)
        {
            return WhiteboardDependencyProperties.GetIsSelected(GetUIElement(item));
        }

        /// <summary>
        /// Marks the item active and lets it take the caret/focus.
        /// </summary>
        public virtual void ActivateItem(IWhiteboardItem item)
        {
            // The element is marked active before the item's own Activate(true) runs.
            WhiteboardDependencyProperties.SetIsActive(GetUIElement(item), true);
            item.Activate(true);
        }

        public virtual void DeactivateItem(IWhiteboardItem item)
        {
            // The element's IsActive flag is cleared before the item's Activate(false) runs.
            WhiteboardDependencyProperties.SetIsActive(GetUIElement(item), false);
            item.Activate(false);
        }

        public bool IsItemActivated(IWhiteboardItem item)
        {
            return WhiteboardDependencyProperties.GetIsActive(GetUIElement(item));
        }

        /// <summary>
        /// CanActivate is only stored and read here; ActivateItem does not check it.
        /// </summary>
        public bool GetCanActivate(IWhiteboardItem item)
        {
            return AttachedProperties.GetCanActivate(GetUIElement(item));
        }

        public void SetCanActivate(IWhiteboardItem item, bool value)
        {
            AttachedProperties.SetCanActivate(GetUIElement(item), value);
        }

        #endregion

        #region Tab navigation

        public void SetIsTabNavigatable(IWhiteboardItem item, bool isTabStop)
        {
            // The flag is the standard KeyboardNavigation.IsTabStop on the element.
            KeyboardNavigation.SetIsTabStop(GetUIElement(item), isTabStop);
        }

        public bool GetIsTabNavigatable(IWhiteboardItem item)
        {
            return KeyboardNavigation.GetIsTabStop(GetUIElement(item));
        }

        /// <summary>
        /// A tab stop that is enabled and shown; a container also needs a child to enter.
        /// </summary>
        public bool IsTabNavigatable(IWhiteboardItem item)
        {
            var element = GetUIElement(item);
            // Hidden and Collapsed both fail the Visibility test. A disabled element or one with
            // IsTabStop false fails too, whatever the item says.
            if (element == null || !element.IsEnabled || element.Visibility != Visibility.Visible || !GetIsTabNavigatable(item))
                return false;
            // A plain item that passed the checks counts. A container also needs its own
            // IsTabNavigatable: a visible, enabled tab-stop container reporting false returns
            // false.
            return !(item is IWhiteboardItemContainer container) || container.IsTabNavigatable;
        }

        /// <summary>
        /// Activates the item and moves the keyboard focus to its first (or, going back, last) part.
        /// </summary>
        public virtual void TabInto(IWhiteboardItem item, FocusNavigationDirection dir)
        {
            ActivateItem(item);
            var element = GetUIElement(item);
            // Previous maps to Last and every other direction to First, so Shift+Tab lands on the
            // item's last part. Focus is not moved when there is no element, but the item is still
            // activated.
            element?.MoveFocus(new TraversalRequest(dir == FocusNavigationDirection.Previous ? FocusNavigationDirection.Last : FocusNavigationDirection.First));
        }

        #endregion

        #region Bring into view

        public void BringIntoView(IWhiteboardItem item, Rect areaOfInterest)
        {
            // Only FrameworkElement has BringIntoView(Rect). The call is skipped when
            // IsBringToView is false on the element.
            if (GetUIElement(item) is FrameworkElement element && !IsSuppressBringIntoView(item))
                element.BringIntoView(areaOfInterest);
        }

        public void SetIsBringToView(IWhiteboardItem item, bool value)
        {
            AttachedProperties.SetIsBringToView(GetUIElement(item), value);
        }

        public bool GetIsBringToView(IWhiteboardItem item)
        {
            return AttachedProperties.GetIsBringToView(GetUIElement(item));
        }

        public bool IsSuppressBringIntoView(IWhiteboardItem item)
        {
            // Suppression is simply the inverse of the IsBringToView attached property.
            return !GetIsBringToView(item);
        }

        public void SuppressBringIntoViewIfNeededAndExecute(IWhiteboardItem item, Action action, bool suppressBringToView)
        {
            AttachedProperties.SuppressBringIntoViewIfNeededAndExecute(GetUIElement(item), action, suppressBringToView);
        }

        #endregion

        #region Size, mouse and drag handlers

        public WhiteboardItemSizeChangedEventHandler HookupSizeChanged(IWhiteboardItem item, Action<IWhiteboardItem, Size> sizeChangedHandler)
        {
            // The caller's action is wrapped so that each entry in the event's list becomes one
            // call with just the new size.
            WhiteboardItemSizeChangedEventHandler handler = (sender, argsList) =>
            {
                foreach (var args in argsList)
                    sizeChangedHandler(sender, args.NewSize);
            };
            HookupSizeChanged(item, handler);
            // The returned wrapper is the delegate UnhookSizeChanged needs, since the caller's
            // Action itself was never added.
            return handler;
        }

        public WhiteboardItemSizeChangedEventHandler HookupSizeChanged(IWhiteboardItem item, Action<IWhiteboardItem, Size, Size> sizeChangedHandler)
        {
            // The same wrapping as the overload above, passing both the previous and the new size
            // of each change.
            WhiteboardItemSizeChangedEventHandler handler = (sender, argsList) =>
            {
                foreach (var args in argsList)
                    sizeChangedHandler(sender, args.PreviousSize, args.NewSize);
            };
            HookupSizeChanged(item, handler);
            return handler;
        }

        /// <summary>
        /// The handler hears each size change of the item's element, except while size-changed
        /// handling is prohibited for it. The handlers of an item are kept together (see
        /// <see cref="GetItemSizeChangedHandler"/>); the element's size changes reach them through
        /// <see cref="OnItemSizeChanged"/>.
        /// </summary>
        public void HookupSizeChanged(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler sizeChangedHandler)
        {
            // Elements that are not FrameworkElements have no SizeChanged event, so such items,
            // and a null handler, are ignored.
            if (!(GetUIElement(item) is FrameworkElement element) || sizeChangedHandler == null)
                return;
            var current = GetItemSizeChangedHandler(item);
            // Subscribing only when no handler was stored keeps one OnItemSizeChanged subscription
            // per element, however many handlers are hooked.
            if (current == null)
            {
                element.SizeChanged += OnItemSizeChanged;
            }
            // Delegate combination treats null as empty, so the first hookup stores just the new
            // handler.
            SetItemSizeChangedHandler(item, current + sizeChangedHandler);
        }

        public void UnhookSizeChanged(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler sizeChangedHandler)
        {
            if (!(GetUIElement(item) is FrameworkElement element) || sizeChangedHandler == null)
                return;
            var current = GetItemSizeChangedHandler(item);
            // An element with no stored handlers has nothing to remove, and SizeChanged is not
            // touched.
            if (current == null)
                return;
            // Delegate subtraction removes the last occurrence only. With A and B hooked,
            // unhooking A leaves B. Unhooking B then gives null, which detaches SizeChanged and
            // drops the entry.
            var remaining = current - sizeChangedHandler;
            if (remaining == null)
            {
                element.SizeChanged -= OnItemSizeChanged;
                ClearItemSizeChangedHandler(item);
            }
            else
            {
                SetItemSizeChangedHandler(item, remaining);
            }
        }

        /// <summary>
        /// The handlers hooked to the item's size changes (all of them, as one delegate); null for
        /// none.
        /// </summary>
        protected virtual WhiteboardItemSizeChangedEventHandler GetItemSizeChangedHandler(IWhiteboardItem item)
        {
            // Returns null both when the element has no entry and when the item maps to no
            // UIElement.
            return GetUIElement(item) is UIElement element && _sizeHandlers.TryGetValue(element, out var box) ? box.Value : null;
        }

        protected virtual void SetItemSizeChangedHandler(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler handler)
        {
            // GetOrCreateValue adds an empty box on first use, then its Value is overwritten with
            // the combined delegate.
            _sizeHandlers.GetOrCreateValue(GetUIElement(item)).Value = handler;
        }

        protected virtual void ClearItemSizeChangedHandler(IWhiteboardItem item)
        {
            _sizeHandlers.Remove(GetUIElement(item));
        }

        /// <summary>
        /// A size change of an item's element: passed at once to the item's handlers, unless
        /// size-changed handling is prohibited for it.
        /// </summary>
        protected virtual void OnItemSizeChanged(object sender, SizeChangedEventArgs args)
        {
            // The sender is the element raising SizeChanged, so handlers run only when that
            // element is itself an IWhiteboardItem. While prohibited, changes are dropped, not
            // queued for later.
            if (!(sender is IWhiteboardItem item) || IsSizeChangedEventHandlerProhibited(item))
                return;
            // A single change is wrapped in a one-item list to match the handler type, which
            // carries a list of changes.
            GetItemSizeChangedHandler(item)?.Invoke(item, new List<WhiteboardItemSizeChangedEventArgs> { new WhiteboardItemSizeChangedEventArgs(args) });
        }

        public void ProhibitSizeChangedEventHandler(IWhiteboardItem item, bool prohibit)
        {
            // The prohibition is an attached property on the element and is checked on each size
            // change in OnItemSizeChanged.
            AttachedProperties.SetProhibitSizeChangedEventHandler(GetUIElement(item), prohibit);
        }

        public bool IsSizeChangedEventHandlerProhibited(IWhiteboardItem item)
        {
            return AttachedProperties.GetProhibitSizeChangedEventHandler(GetUIElement(item));
        }

        public void HookupMouseEnter(IWhiteboardItem item, Action<IWhiteboardItem> mouseEnterHandler)
        {
            var element = GetUIElement(item);
            if (element == null)
                return;
            // Unhooking first keeps one handler per element; ConditionalWeakTable.Add throws if
            // the key is already present.
            UnhookMouseEnter(item);
            // The item is captured, so the callback gets the item rather than the element that
            // raised MouseEnter.
            MouseEventHandler handler = (sender, e) => mouseEnterHandler(item);
            _mouseEnterHandlers.Add(element, handler);
            element.MouseEnter += handler;
        }

        public void UnhookMouseEnter(IWhiteboardItem item)
        {
            var element = GetUIElement(item);
            if (element != null && _mouseEnterHandlers.TryGetValue(element, out var handler))
            {
                element.MouseEnter -= handler;
                _mouseEnterHandlers.Remove(element);
            }
        }

        public void HookupDragEnter(IWhiteboardItem item, Action<IWhiteboardItem> dragEnterHandler)
        {
            var element = GetUIElement(item);
            if (element == null)
                return;
            // As with mouse enter, the old handler goes first so Add never meets an existing key.
            UnhookDragEnter(item);
            DragEventHandler handler = (sender, e) => dragEnterHandler(item);
            _dragEnterHandlers.Add(element, handler);
            element.DragEnter += handler;
        }

        public void UnhookDragEnter(IWhiteboardItem item)
        {
            var element = GetUIElement(item);
            if (element != null && _dragEnterHandlers.TryGetValue(element, out var handler))
            {
                element.DragEnter -= handler;
                _dragEnterHandlers.Remove(element);
            }
        }

        public void HookupLeftMouseButtonDown(IWhiteboardItem item, Action<IWhiteboardItem> handler)
        {
            var element = GetUIElement(item);
            // Each call attaches another delegate to this tunneling preview event, which fires
            // before the element's own MouseLeftButtonDown handlers.
            if (element != null)
                element.PreviewMouseLeftButtonDown += (sender, e) => handler(item);
        }

        #endregion

        #region Item flags

        public bool GetItemHandlesContextMenus(IWhiteboardItem item)
        {
            return AttachedProperties.GetHandlesContextMenu(GetUIElement(item));
        }

        public void SetItemHandlesContextMenus(IWhiteboardItem item, bool handlesContextMenus)
        {
            AttachedProperties.SetHandlesContextMenu(GetUIElement(item), handlesContextMenus);
        }

        public void ClearItemHandlesContextMenus(IWhiteboardItem item)
        {
            AttachedProperties.ClearHandlesContextMenu(GetUIElement(item));
        }

        public bool GetItemIsInCopy(IWhiteboardItem item)
        {
            return DocumentAttachedProperties.GetIsInCopyNonSerializable(GetUIElement(item));
        }

        public void SetItemIsInCopy(IWhiteboardItem item, bool value)
        {
            DocumentAttachedProperties.SetIsInCopy(GetUIElement(item), value);
        }

        public void ClearItemIsInCopy(IWhiteboardItem item)
        {
            DocumentAttachedProperties.ClearIsInCopy(GetUIElement(item));
        }

        public void SetItemSupportsInputsOutputs(IWhiteboardItem item, bool value)
        {
            AttachedProperties.SetSupportsInputsOutputs(GetUIElement(item), value);
        }

        public bool GetItemSupportsInputsOutputs(IWhiteboardItem item)
        {
            return AttachedProperties.GetSupportsInputsOutputs(GetUIElement(item));
        }

        public void ClearItemSupportsInputsOutputs(IWhiteboardItem item)
        {
            AttachedProperties.ClearSupportsInputsOutputs(GetUIElement(item));
        }

        public void SetItemIsOnVisiblePage(IWhiteboardItem item, bool visible)
        {
            AttachedProperties.SetIsOnVisiblePage(GetUIElement(item), visible);
        }

        public bool GetItemIsOnVisiblePage(IWhiteboardItem item)
        {
            return AttachedProperties.GetIsOnVisiblePage(GetUIElement(item));
        }

        public void ClearItemIsOnVisiblePage(IWhiteboardItem item)
        {
            AttachedProperties.ClearIsOnVisiblePage(GetUIElement(item));
        }

        public void SetElementIsOnVisiblePage(IMaybeHasPointThatSnapsToPixel item, bool isPageVisible)
        {
            // Does nothing when the object maps to no UIElement; the getter below then reports
            // false.
            if (GetUIElement(item) is UIElement element)
                AttachedProperties.SetIsOnVisiblePage(element, isPageVisible);
        }

        public bool GetElementIsOnVisiblePage(IMaybeHasPointThatSnapsToPixel item)
        {
            return GetUIElement(item) is UIElement element && AttachedProperties.GetIsOnVisiblePage(element);
        }

        /// <summary>
        /// The handler hears each change of the item's IsOnVisiblePage, with the value before and
        /// after.
        /// </summary>
        public void AddItemIsOnVisiblePageChangedHandler(IWhiteboardItem item, DependencyPropertyChangedEventHandler handler)
        {
            var element = GetUIElement(item);
            if (element == null || handler == null)
                return;
            // The wrapper keeps the last value it saw, because descriptor notifications carry no
            // old value. For example, false at hookup then true gives (false, true); a later false
            // gives (true, false).
            object last = element.GetValue(AttachedProperties.IsOnVisiblePageProperty);
            EventHandler valueChanged = (sender, e) =>
            {
                object current = element.GetValue(AttachedProperties.IsOnVisiblePageProperty);
                var args = new DependencyPropertyChangedEventArgs(AttachedProperties.IsOnVisiblePageProperty, last, current);
                last = current;
                handler(element, args);
            };
            // Keyed by the caller's handler so the remove method can find the wrapper to detach.
            _visiblePageHandlers.GetOrCreateValue(element)[handler] = valueChanged;
            // The descriptor is taken for the element's runtime type, so changes of the attached
            // property on that element raise the wrapper.
            DependencyPropertyDescriptor.FromProperty(AttachedProperties.IsOnVisiblePageProperty, element.GetType()).AddValueChanged(element, valueChanged);
        }

        public void RemoveItemIsOnVisiblePageChangedHandler(IWhiteboardItem item, DependencyPropertyChangedEventHandler handler)
        {
            var element = GetUIElement(item);
            if (element == null || handler == null)
                return;
            // A handler that was never added for this element, or an element with no entry, is
            // ignored.
            if (_visiblePageHandlers.TryGetValue(element, out var handlers) && handlers.TryGetValue(handler, out var valueChanged))
            {
                DependencyPropertyDescriptor.FromProperty(AttachedProperties.IsOnVisiblePageProperty, element.GetType()).RemoveValueChanged(element, valueChanged);
                handlers.Remove(handler);
            }
        }

        public void SetContainedInCollapsedWhiteboard(IWhiteboardItem item, bool isContainedInCollapsedWhiteboard)
        {
            // Stored as an attached property on the item's element, read back by
            // GetContainedInCollapsedWhiteboard.
            AttachedProperties.SetContainedInCollapsedWhiteboard(GetUIElement(item), isContainedInCollapsedWhiteboard);
        }

        public bool GetContainedInCollapsedWhiteboard(IWhiteboardItem item)
        {
            return AttachedProperties.GetContainedInCollapsedWhiteboard(GetUIElement(item));
        }

        public void ClearContainedInCollapsedWhiteboard(IWhiteboardItem item)
        {
            AttachedProperties.ClearContainedInCollapsedWhiteboard(GetUIElement(item));
        }

        #endregion
    }
}
