/*
 * Gives worksheet page bodies hit-testing that returns the topmost live item under a point and
 * ignores zombie items.
 */
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  public class PageBodyViewModel : WhiteboardViewModel
  {
    public PageBodyViewModel(Size? gridCellSize) : base(new WhiteboardModel(), gridCellSize: gridCellSize)
    {
    }
    /// <summary>
    /// Returns null for a null or empty collection, or when no non-zombie item's rectangle contains
    /// the point.
    /// </summary>
    protected override IWhiteboardItem GetChildItemFromLocation(Point point)
    {
      if (WhiteboardItems == null || WhiteboardItems.Count == 0)
      {
        return null;
      }
      // Walks the items from last to first, so where rectangles overlap, the item later in the
      // collection wins.
      foreach (var item in WhiteboardItems.Reverse())
      {
        if (item is IWhiteboardItemZombie)
        {
          continue;
        }

        var itemRect = GetItemRect(item);
        if (itemRect.ContainsAccountingForMeasurementError(point))
        {
          return item;
        }
      }

      return null;
    }
  }
}
