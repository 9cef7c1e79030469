using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.Ole;

#nullable enable

namespace Valbeza.Controls.Whiteboard;

using Rect = System.Windows.Rect;

#region ItemPositionComparer

/// <summary>
/// Sort IWhiteboardItems; in particular, it is used for sorting potential keyboard
/// next-item candidates.  It sorts top to bottom, left to right by the item locations,
/// using PositionComparer.
/// </summary>
public class WhiteboardItemPositionComparer : PositionComparer, IWhiteboardItemPositionComparer
{
    /// <summary>
    /// Identical references compare equal. Otherwise the result follows PositionComparer, which
    /// never returns 0, so two distinct items at the same spot are never reported equal.
    /// </summary>
    public virtual int Compare(IWhiteboardItem? itemOne, IWhiteboardItem? itemTwo)
    {
        if (ReferenceEquals(itemOne, itemTwo))
        {
            return 0;
        }

        var itemOnePosition = WhiteboardViewModel.WhiteboardItemMgr.GetItemLocation(itemOne);
        var itemTwoPosition = WhiteboardViewModel.WhiteboardItemMgr.GetItemLocation(itemTwo);

        var compare = base.Compare(itemOnePosition, itemTwoPosition);
        return compare;
    }
}

#endregion

#region class WhiteboardItemManager

public class WhiteboardItemManager : ContainerItemManager, IWhiteboardItemManager
{
    public bool GetItemIsInPasting(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        return DocumentAttachedProperties.GetIsInPasting(element);
    }

    public void SetItemIsInPasting(IWhiteboardItem item, bool value)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        DocumentAttachedProperties.SetIsInPasting(element, value);
    }

    public void ClearItemIsInPasting(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        DocumentAttachedProperties.ClearIsInPasting(element);
    }

    public bool GetItemIsInPrinting(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        return DocumentAttachedProperties.GetIsInPrinting(element);
    }

    public void SetItemIsInPrinting(IWhiteboardItem item, bool value)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        DocumentAttachedProperties.SetIsInPrinting(element, value);
    }

    public void ClearItemIsInPrinting(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        DocumentAttachedProperties.ClearIsInPrinting(element);
    }

    /// <summary>
    /// Reads Canvas.Left and Canvas.Top directly; when they are unset, these are NaN.
    /// </summary>
    public Point GetItemLocation(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        return new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
    }

    /// <summary>
    /// Get the item location using the passed element and <c>Canvas.LeftProperty</c> and
    /// <c>Canvas.TopProperty</c> values in the element.  Since the values might be in
    /// an attached property like <c>ResizableElementAttachedProperties.FinalLeftProperty</c>, we need
    /// to do a bit more with those functions to determine an element's location.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="getItemLeft"></param>
    /// <param name="getItemTop"></param>
    /// <returns></returns>
    public Point GetItemLocation(
        IWhiteboardItem item,
        Func<UIElement, double> getItemLeft,
        Func<UIElement, double> getItemTop)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        return GetItemLocation(element, getItemLeft, getItemTop);
    }

    public Point GetItemLocation(
        IWorksheetPageBreak pageBreak,
        Func<UIElement, double> getItemLeft,
        Func<UIElement, double> getItemTop)
    {
        var element = UIElementFacade.GetUIElement(pageBreak)!;
        return GetItemLocation(element, getItemLeft, getItemTop);
    }

    public Point GetItemLocation(UIElement element,
                                 Func<UIElement, double> getItemLeft,
                                 Func<UIElement, double> getItemTop)
    {
        // NaN coordinates fall back to (0,0) so callers never receive a NaN location.
        var retValue = new Point();

        if (element == null)
        {
            return retValue;
        }

        var left = getItemLeft(element);
        var top = getItemTop(element);

        // [VALBEZA-4678] When a screen recording that resizes text is run, we can get NaN from getItemLeft.
        // We should not have NaN for our locations.
        if (double.IsNaN(left) || double.IsNaN(top))
        {
            DebugTools.FailAssertion();
        }
        else
        {
            retValue = new Point(left, top);
        }

        return retValue;
    }

    /// <summary>
    /// Writes the Canvas position and then tells the parent presenter, if there is one, so it can
    /// react to the new point.
    /// </summary>
    public void SetItemLocation(IWhiteboardItem item, Point point)
    {
        var element = UIElementFacade.GetUIElement(item)!;
        Canvas.SetLeft(element, point.X);
        Canvas.SetTop(element, point.Y);

        var presenter = GetItemPresenter(item);
        presenter?.HandleItemLocationChanged(point);
    }

    protected  IWhiteboardItemPresenter? GetItemPresenter(IWhiteboardItem item)
    {
        var element = UIElementFacade.GetUIElement(item);
        if (element != null)
        {
            var parent = VisualTreeHelper.GetParent(element);
            if (parent is IWhiteboardItemPresenter presenter)
            {
               return presenter;
            }
        }

        return null;
    }

    // The DeleteIfEmpty property can't be in the init connected objects because we
    // don't have direct access to whiteboard items from that connection.  Besides,
    // the item manager is made for this purpose.
    public bool ShouldItemBeDeletedIfEmpty(IWhiteboardItem item)
    {
        if (item is DependencyObject obj)
        {
            var shouldDeleteIfEmpty = (bool)obj.GetValue(WhiteboardControl.DeleteIfEmptyProperty);
            return shouldDeleteIfEmpty;
        }

        return false;
    }

    public void SetShouldItemBeDeletedIfEmpty(IWhiteboardItem item, bool value)
    {
        if (item is DependencyObject obj)
        {
            obj.SetValue(WhiteboardControl.DeleteIfEmptyProperty, value);
        }
    }

    public void ClearShouldItemBeDeletedIfEmpty(IWhiteboardItem item)
    {
        if (item is DependencyObject obj)
        {
            obj.ClearValue(WhiteboardControl.DeleteIfEmptyProperty);
        }
    }

    public bool IsResizingItem(IWhiteboardItem item)
    {
        if (item is DependencyObject obj)
        {
            // A missing or non-bool value counts as not resizing.
            var rslt = obj.GetValue(ResizableElementAttachedProperties.IsResizingProperty) as bool?;
            if (rslt == null)
            {
                return false;
            }

            return rslt.Value;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// OLE containers and page-wide items span the page width, so they are never moved sideways.
    /// </summary>
    public bool GetIgnoreForHorizontalMovementAndWidth(IWhiteboardItem item)
    {
        return item is IOleContainer
            || item is IPageWideSizable;
    }

    /// <summary>
    /// Returns true if any two of the items have rects that intersect with a non-zero area.
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    public bool ItemsOverlapped(IEnumerable<IWhiteboardItem> items)
    {
        // Each pair is tested once, comparing item i against earlier items with rects already
        // cached. Example: 4 items give 6 tests, and touching edges do not count as overlap.
        if (items.IsNotEmpty(out var arrayOfItems))
        {
            var itemRectCache = new Dictionary<IWhiteboardItem, Rect>();

            var itemCount = arrayOfItems.Count;
            for (int i = 0; i < itemCount; i++)
            {
                var iItem = arrayOfItems[i];
                var iRect = GetItemRect(iItem);
                itemRectCache.Add(iItem, iRect);

                for (int j = i - 1; j >= 0; j--)
                {
                    var jItem = arrayOfItems[j];
                    var jRect = itemRectCache[jItem];
                    if (iRect.IntersectsWithNonZeroArea(jRect))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Return the item rect, adjusting for a possible vertical alignment.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public virtual Rect GetItemRect(IWhiteboardItem item)
    {
        var location = GetItemLocation(item);
        // Shifts the rect down by the item's vertical alignment offset, so Top and Bottom match
        // where the item is drawn.
        location.Offset(0, item.VerticalAlignmentOffset);
        var rslt = new Rect(location, GetRenderSize(item));
        return rslt;
    }

    public double GetItemTop(IWhiteboardItem item)
    {
        var rslt = GetItemRect(item).Top;
        return rslt;
    }

    public double GetItemBottom(IWhiteboardItem item)
    {
        var rslt = GetItemRect(item).Bottom;
        return rslt;
    }

    /// <summary>
    /// Sort items by location (top then left)
    /// </summary>
    /// <returns>Sorted list of items</returns>
    public virtual IEnumerable<IWhiteboardItem> SortItemsByLocation(IEnumerable<IWhiteboardItem> items, bool descending)
    {
        // Ordered by Y, then X. Descending reverses the whole order, so the last row comes first
        // and is read right to left.
        var retValue = items.OrderBy(item => GetItemLocation(item).Y)
                          .ThenBy(item => GetItemLocation(item).X) as IEnumerable<IWhiteboardItem>;
        if (descending)
        {
            retValue = retValue.Reverse();
        }
        return retValue ;
    }
}


#endregion
