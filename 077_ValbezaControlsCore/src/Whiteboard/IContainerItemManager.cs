using System;
using System.Windows;
using System.Windows.Input;
using Valbeza.Core;
using Valbeza.Services;

namespace Valbeza.Controls.Core.Whiteboard
{
    /// <summary>
    /// An interface that abstract whiteboard logic that pertains to allowing items contained in whiteboards to be
    /// selected, located, and acted upon. We don't want to expose any of the activities this class provides
    /// to the whiteboard items themselves
    /// </summary>
    public interface IContainerItemManager : IFrameworkElementFacade, IUIElementFacade, IService, IUIElementArrangeInfoProvider
    {
        /// <summary>
        /// Add an item to the whiteboard selection
        /// </summary>
        /// <param name="item">The item to be selected</param>
        void SelectItem(IWhiteboardItem item);

        /// <summary>
        /// Remove an item from the whiteboard selection
        /// </summary>
        /// <param name="item">the item to be deselected</param>
        void DeselectItem(IWhiteboardItem item);

        /// <summary>
        /// Whether or not and item is currently selected
        /// </summary>
        /// <param name="item">The item we are querying for selection status</param>
        /// <returns>True/false as to whether or not the item is selected</returns>
        bool IsItemSelected(IWhiteboardItem item);

        /// <summary>
        /// Activates an whiteboard item
        /// </summary>
        /// <param name="item">the item to activate</param>
        void ActivateItem(IWhiteboardItem item);

        /// <summary>
        /// Deactivates an whiteboard item
        /// </summary>
        /// <param name="item">the item to deactivate</param>
        void DeactivateItem(IWhiteboardItem item);

        /// <summary>
        /// Whether or not an item is activated
        /// </summary>
        /// <param name="item">the item we are querying for activated status</param>
        /// <returns>True/false as to whether or not the item is activated</returns>
        bool IsItemActivated(IWhiteboardItem item);

        /// <summary>
        /// Set whether or not an item is tab navigatable
        /// </summary>
        /// <param name="item">The item whose tab navigatable status we are setting</param>
        /// <param name="isTabStop">The tab navigatable state we are setting</param>
        void SetIsTabNavigatable(
            IWhiteboardItem item,
            bool isTabStop
        );

        /// <summary>
        /// Returns whether or not an item is tab navagatable
        /// </summary>
        /// <param name="item">the item we are querying for tabl navigatable status</param>
        /// <returns>True/false as to whether or not the item is tab navigatable</returns>
        bool GetIsTabNavigatable(IWhiteboardItem item);

        /// <summary>
        /// Returns whether or not an item can be tabbed into
        /// </summary>
        /// <param name="item">the item we are querying for tabl navigatable status</param>
        /// <returns>True/false as to whether or not the item can be tabbed into</returns>
        bool IsTabNavigatable(IWhiteboardItem item);

        /// <summary>
        /// Attempts to tab into an item
        /// </summary>
        /// <param name="item">The item we are tabbing into</param>
        /// <param name="dir">the direction we are tabbing into the item from</param>
        void TabInto(
            IWhiteboardItem item,
            FocusNavigationDirection dir
        );

        /// <summary>
        /// Causes an item to bring a particular region into view.
        /// </summary>
        /// <param name="item">The item which is asking for the bringing of the AOI</param>
        /// <param name="areaOfInterest">the region the item wants to be brought into view</param>
        void BringIntoView(
            IWhiteboardItem item,
            Rect areaOfInterest
        );

        /// <summary>
        /// Allow an item to request that it be brought into view
        /// </summary>
        /// <param name="item">the item requesting the bring into view</param>
        /// <param name="value">whether or not to bring into view</param>
        void SetIsBringToView(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Query whether or not an itme has requested to be brought into view
        /// </summary>
        /// <param name="item">the item being queried</param>
        /// <returns>True/false as to whether or not the item has requesting bring into view</returns>
        bool GetIsBringToView(IWhiteboardItem item);

        /// <summary>
        /// Returns whether or not and item region should be brought into view
        /// </summary>
        /// <param name="item">the item being queried about bring into view</param>
        /// <returns>False if the item doesn't have is brought to view property</returns>
        bool IsSuppressBringIntoView(IWhiteboardItem item);

        /// <summary>
        /// Tells the item to override bring in to view
        /// </summary>
        /// <param name="item">the item telling us to override bring into view</param>
        /// <param name="action">some action we want executed</param>
        /// <param name="suppressBringToView">whether or not to suppress the brint into view override</param>
        void SuppressBringIntoViewIfNeededAndExecute(
            IWhiteboardItem item,
            Action action,
            bool suppressBringToView = true
        );

        /// <summary>
        /// Add a size changed event handler for actions to happen when the item is resized
        /// </summary>
        /// <param name="item">the item to which we are attaching the  handler</param>
        /// <param name="sizeChangedHandler">The handler</param>
        /// <returns>The new size changed event handler</returns>
        WhiteboardItemSizeChangedEventHandler HookupSizeChanged(
            IWhiteboardItem item,
            Action<IWhiteboardItem, Size> sizeChangedHandler
        );

        /// <summary>
        /// Adds a size changed event handler that happens when there is a change in an item's size
        /// </summary>
        /// <param name="item">the item to which we are attaching the handling</param>
        /// <param name="sizeChangedHandler">the handler</param>
        /// <returns>The new size changed event handler</returns>
        WhiteboardItemSizeChangedEventHandler HookupSizeChanged(
            IWhiteboardItem item,
            Action<IWhiteboardItem, Size, Size> sizeChangedHandler
        );

        /// <summary>
        /// Attach a handler for when size changed
        /// </summary>
        /// <param name="item">The item for which we have a size changed</param>
        /// <param name="sizeChangedHandler">the handler we want to use</param>
        void HookupSizeChanged(
            IWhiteboardItem item,
            WhiteboardItemSizeChangedEventHandler sizeChangedHandler
        );

        /// <summary>
        /// Unhook a size changed handler
        /// </summary>
        /// <param name="item">the item with a handler we want to detach</param>
        /// <param name="sizeChangedHandler">the handler to be detached</param>
        void UnhookSizeChanged(
            IWhiteboardItem item,
            WhiteboardItemSizeChangedEventHandler sizeChangedHandler
        );

        /// <summary>
        /// Hook up a mouse enter event handler to an item
        /// </summary>
        /// <param name="item">The item we want to notify of mouse enters</param>
        /// <param name="mouseEnterHandler">The handler when the mouse intersects with the item</param>
        void HookupMouseEnter(
            IWhiteboardItem item,
            Action<IWhiteboardItem> mouseEnterHandler
        );

        /// <summary>
        /// Detach an item's mouse enter handler
        /// </summary>
        /// <param name="item">the item we want to no longer get mouse touch status for</param>
        void UnhookMouseEnter(IWhiteboardItem item);

        /// <summary>
        /// Attach a handler for when a WB item gets dragged onto another WB item
        /// </summary>
        /// <param name="item">the item the handler applies to</param>
        /// <param name="dragEnterHandler">the handler</param>
        void HookupDragEnter(
            IWhiteboardItem item,
            Action<IWhiteboardItem> dragEnterHandler
        );

        /// <summary>
        /// Detach an item's drag enter handler
        /// </summary>
        /// <param name="item">The item whose handler you want to detach</param>
        void UnhookDragEnter(IWhiteboardItem item);

        /// <summary>
        /// Tells the whiteboard parent to prohibit firing size changed event handler
        /// </summary>
        /// <param name="item">the item prohibiting the event handling</param>
        /// <param name="prohibit">True/false as to whether or not to prohibit the handling</param>
        void ProhibitSizeChangedEventHandler(
            IWhiteboardItem item,
            bool prohibit
        );

        /// <summary>
        /// Query whether or not an item prohibits event handling
        /// </summary>
        /// <param name="item">the item we are asking about size change handling</param>
        /// <returns>true/false as to whether or not the size change event handling is prohibitted</returns>
        bool IsSizeChangedEventHandlerProhibited(IWhiteboardItem item);

        /// <summary>
        /// be FALSE if an item does not use the context menu.  If it
        /// does, it should set this to zero so that the right click context
        /// menu properly fires.
        /// </summary>
        /// <param name="item">the item we are querying</param>
        /// <returns>True/false as to whether or not an item supports context menus</returns>
        bool GetItemHandlesContextMenus(IWhiteboardItem item);

        /// <summary>
        /// We set this to be FALSE if an item does not use the context menu and
        /// we need the item to fire right click events
        /// </summary>
        /// <param name="item">The whiteboard item</param>
        /// <param name="handlesContextMenus">True/false as to whether or not the item handles context menus</param>
        void SetItemHandlesContextMenus(
            IWhiteboardItem item,
            bool handlesContextMenus
        );

        /// <summary>
        /// Get rid of and item handling context menus
        /// </summary>
        /// <param name="item">the item who's context menu handling we want to get rid of</param>
        void ClearItemHandlesContextMenus(IWhiteboardItem item);

        /// <summary>
        /// Returns whether or not an item can be activated
        /// </summary>
        /// <param name="item">The item we are querying about activating</param>
        /// <returns>True/false as to whether or not the item can be activated</returns>
        bool GetCanActivate(IWhiteboardItem item);

        /// <summary>
        /// Set whether or not an item is allowed to be activated
        /// </summary>
        /// <param name="item">The item we are querying about activating</param>
        /// <param name="value">True/false as to whether or not the item can be activated</param>
        void SetCanActivate(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Query whether or not an item is in copy
        /// </summary>
        /// <param name="item">The item we are querying about copying</param>
        /// <returns>True/false as to whether or not the item can be copied</returns>
        bool GetItemIsInCopy(IWhiteboardItem item);

        /// <summary>
        /// Set whether or not an item can be copied
        /// </summary>
        /// <param name="item">the item we are setting copy status for</param>
        /// <param name="value">True/false as to whether or not the item can be copied</param>
        void SetItemIsInCopy(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Stops an item from being copied
        /// </summary>
        /// <param name="item">the item we want to no longer have copying apply to</param>
        void ClearItemIsInCopy(IWhiteboardItem item);

        /// <summary>
        /// Attach a handler for when an item had had the mouse left clicked down
        /// </summary>
        /// <param name="item">the item for which we want to attach a mouse left click down handler</param>
        /// <param name="handler">our desired handler</param>
        void HookupLeftMouseButtonDown(
            IWhiteboardItem item,
            Action<IWhiteboardItem> handler
        );

        /// <summary>
        /// Set whether or not and item is allowed to have inputs and outputs
        /// </summary>
        /// <param name="item">The item whose inputs and outputs status we are setting</param>
        /// <param name="value">True/false as to whether or not the item is allowed to have inputs and outputs</param>
        void SetItemSupportsInputsOutputs(
            IWhiteboardItem item,
            bool value
        );

        /// <summary>
        /// Returns whether or not an item supports inputs and outputs
        /// </summary>
        /// <param name="item">The item we are querying about supporting inputs and outputs</param>
        /// <returns>True/false as to whether or not the item supports inputs and outputs</returns>
        bool GetItemSupportsInputsOutputs(IWhiteboardItem item);

        /// <summary>
        /// Tell an item no longer to support inputs and outputs
        /// </summary>
        /// <param name="item">The item for which we want to get rid of inputs and outputs support</param>
        void ClearItemSupportsInputsOutputs(IWhiteboardItem item);

        /// <summary>
        /// Sets whether or not an item is on a whiteboard page visible to the user
        /// </summary>
        /// <param name="item">the item we are checking about</param>
        /// <param name="visible">True/false as to whether or not the item is in a visible page</param>
        void SetItemIsOnVisiblePage(
            IWhiteboardItem item,
            bool visible
        );

        /// <summary>
        /// Returns whether or not a whiteboard item is in a visible page
        /// </summary>
        /// <param name="item">The item whose visibility we are querying</param>
        /// <returns>True/false as to whether or not an item is on a visible page</returns>
        bool GetItemIsOnVisiblePage(IWhiteboardItem item);

        /// <summary>
        /// Sets that the item should be considered off-page (which means it isn't visible)
        /// </summary>
        /// <param name="item">the item we wnat to mark off page</param> 
        void ClearItemIsOnVisiblePage(IWhiteboardItem item);

        #region Generic Element stuff

        /// <summary>
        /// Analagous to SetItemIsOnVisiblePage but can work on any object that implements "IMaybeHasPointThatSnapsToPixel"
        /// NOTE: I'm starting to wonder if this "not every element in the whiteboard is a whiteboard item" is going to cause
        /// other problems
        /// I'm also starting to wonder if "maybe has point" isn't just "has point.
        /// </summary>
        /// <param name="item">A thing that maybe has a point that snaps to pixels</param>
        /// <param name="isPageVisible">True/false as to whether or not its on a visible page</param>
        void SetElementIsOnVisiblePage(
            IMaybeHasPointThatSnapsToPixel item,
            bool isPageVisible
        );

        /// <summary>
        /// Returns whether or not an element is on a visible page
        /// </summary>
        /// <param name="item">The element we are querying for visible page status</param>
        /// <returns>True/false as to whether or not the element is visible on the current screen page</returns>
        bool GetElementIsOnVisiblePage(IMaybeHasPointThatSnapsToPixel item);
        #endregion Generic Element stuff

        /// <summary>
        /// Subscribe a handler to when an item's visibility property changes from wether or not its on a visible page
        /// </summary>
        /// <param name="item">the item for which we wnat to have property change applied</param>
        /// <param name="handler">the handler we want subscribed</param>
        void AddItemIsOnVisiblePageChangedHandler(
            IWhiteboardItem item,
            DependencyPropertyChangedEventHandler handler
        );

        /// <summary>
        /// Removes the item is on visible paage changed handler
        /// </summary>
        /// <param name="item">the item we want to no longer register for the changed</param>
        /// <param name="handler">the handler for the changed event</param>
        void RemoveItemIsOnVisiblePageChangedHandler(
            IWhiteboardItem item,
            DependencyPropertyChangedEventHandler handler
        );

        /// <summary>
        /// This is used to indicate that an item is in a collapsed whiteboard.  The goal is to prevent the preventr from
        /// triggering, but it seems like it might have other uses.
        /// </summary>
        /// <param name="item">the item we want to mark as being within a collapsed whiteboard</param>
        /// <param name="isContainedInCollapsedWhiteboard">True/false as to whether or not the item is within a collapsed whiteboard</param>
        void SetContainedInCollapsedWhiteboard(
            IWhiteboardItem item,
            bool isContainedInCollapsedWhiteboard
        );

        /// <summary>
        /// Returns whether or not an item is conatined in a collapsed whiteboard.  This is used to indicate that the preventer
        /// shouldn't fire.
        /// </summary>
        /// <param name="item">the item we are querying</param>
        /// <returns>True/false as to whether or not the item is inside a collapsed whiteboard</returns>
        bool GetContainedInCollapsedWhiteboard(IWhiteboardItem item);

        /// <summary>
        /// Clears the attached property for being within a collapsed whiteboard
        /// </summary>
        /// <param name="item">the item we want to clear collapsed whiteboard status from</param>
        void ClearContainedInCollapsedWhiteboard(IWhiteboardItem item);
    }
}
