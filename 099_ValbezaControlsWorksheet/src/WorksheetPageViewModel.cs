/*
 * Holds the state of one worksheet page: the page body it creates, header and footer sections,
 * four header and footer zombies, the page number, the page-break flag and the non-printable-space
 * indicator. Scroll requests from the body and from header or footer sections that are whiteboard
 * controls are re-raised as RequestScrollTo. The body's activation is re-raised as
 * PageBodyActivated. Item add and remove calls are forwarded to the body, with selection kept in
 * step. OnDispose undoes every subscription and disposes the body and zombies.
 */
using System;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  public class WorksheetPageViewModel : ViewModelBase, IWorksheetPageViewModel
  {
    int _pageNumber;
    IHeaderFooter _header;
    IHeaderFooter _footer;
    bool _hasPageBreak;
    bool _showNonPrintableSpaceIndicator;
    double _nonPrintableSpaceButtonPosition;
    double _nonPrintableSpaceIndicatorHeight;

    /// <summary>
    /// Empty default delegates let both events be raised with no subscribers and no null check.
    /// </summary>
    public event Action<IWorksheetPageSection, Rect> RequestScrollTo = delegate { };
    public event Action PageBodyActivated = delegate { };
    public WorksheetPageViewModel(Size? gridCellSize, bool isPrinting = false)
    {
      PageBody = new WorksheetPageBody(gridCellSize, isPrinting);
      PageBody.RequestScrollTo += OnSectionRequestScrollTo;
      PageBody.Activated += OnPageBodyActivated;
    }

    void OnPageBodyActivated()
    {
      PageBodyActivated();
    }

    public void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs args)
    {
      // Only requests from a page section are handled; all others go on routing unchanged.
      if (!(args.OriginalSource is IWorksheetPageSection scrollTarget))
      {
        return;
      }

      var rect = args.TargetRect;
      // An empty target rectangle from a whiteboard control with nothing selected is replaced by
      // its insertion-point rectangle, so scrolling brings the caret into view.
      if (rect.IsEmpty && args.OriginalSource is IWhiteboardControl plotItem
                      && plotItem.SelectedItems.IsNullOrEmpty())
      {
        rect = plotItem.GetInsertionPointRect();
      }
      RequestScrollTo(scrollTarget, rect);
      // Marks the routed event handled, so handlers further up the tree that do not ask for
      // handled events skip it.
      args.Handled = true;
    }

    public IWorksheetPageBody PageBody { get; private set; }

    public Point GetNavigateOutLocation(Direction direction)
    {
      return PageBody.GetNavigationStartLocation(direction);
    }

    public IHeaderFooterZombie HeaderZombie { get; set; }

    public IHeaderFooterZombie FooterZombie { get; set; }

    public IHeaderFooterZombie FirstPageHeaderZombie { get; set; }

    public IHeaderFooterZombie FirstPageFooterZombie { get; set; }

    public IHeaderFooter Header
    {
      get => _header;
      set
      {
        // The early return for the same value keeps the handler from being subscribed twice to the
        // same section.
        if (Equals(_header, value))
        {
          return;
        }

        if (_header is IWhiteboardControl oldSection)
        {
          oldSection.RequestScrollTo -= OnSectionRequestScrollTo;
        }
        if (value is IWhiteboardControl newSection)
        {
          newSection.RequestScrollTo += OnSectionRequestScrollTo;
        }
        _header = value;
        OnPropertyChanged(nameof(Header));
      }
    }

    public IHeaderFooter Footer
    {
      get => _footer;
      set
      {
        if (Equals(_footer, value))
        {
          return;
        }

        if (_footer is IWhiteboardControl oldSection)
        {
          oldSection.RequestScrollTo -= OnSectionRequestScrollTo;
        }
        if (value is IWhiteboardControl newSection)
        {
          newSection.RequestScrollTo += OnSectionRequestScrollTo;
        }
        _footer = value;
        OnPropertyChanged(nameof(Footer));
      }
    }

    void OnSectionRequestScrollTo(IWhiteboardControl section, Rect rect)
    {
      RequestScrollTo(section as IWorksheetPageSection, rect);
    }

    /// <summary>
    /// Setting Header and Footer to null runs their setters, which unsubscribe from the old
    /// sections.
    /// </summary>
    protected override void OnDispose()
    {
      Header = null;
      Footer = null;
      PageBody.RequestScrollTo -= OnSectionRequestScrollTo;
      PageBody.Activated -= OnPageBodyActivated;
      PageBody.Dispose();
      if (HeaderZombie != null)
      {
        HeaderZombie.Dispose();
        HeaderZombie = null;
      }
      if (FooterZombie != null)
      {
        FooterZombie.Dispose();
        FooterZombie = null;
      }
      if (FirstPageHeaderZombie != null)
      {
        FirstPageHeaderZombie.Dispose();
        FirstPageHeaderZombie = null;
      }
      if (FirstPageFooterZombie != null)
      {
        FirstPageFooterZombie.Dispose();
        FirstPageFooterZombie = null;
      }

      base.OnDispose();
    }

    public int PageNumber
    {
      get => _pageNumber;
      set
      {
        if (_pageNumber != value)
        {
          _pageNumber = value;
          OnPropertyChanged(nameof(PageNumber));
        }
      }
    }

    public bool HasPageBreak
    {
      get => _hasPageBreak;
      set
      {
        if (_hasPageBreak != value)
        {
          _hasPageBreak = value;
          OnPropertyChanged(nameof(HasPageBreak));
        }
      }
    }

    public bool ShowNonPrintableSpaceIndicator
    {
      get => _showNonPrintableSpaceIndicator;
      set
      {
        if (_showNonPrintableSpaceIndicator != value)
        {
          _showNonPrintableSpaceIndicator = value;
          OnPropertyChanged(nameof(ShowNonPrintableSpaceIndicator));
        }
      }
    }

    public double NonPrintableSpaceButtonPosition
    {
      get => _nonPrintableSpaceButtonPosition;
      set
      {
        _nonPrintableSpaceButtonPosition = value;
        OnPropertyChanged(nameof(NonPrintableSpaceButtonPosition));
      }
    }

    public double NonPrintableSpaceIndicatorHeight
    {
      get => _nonPrintableSpaceIndicatorHeight;
      set
      {
        _nonPrintableSpaceIndicatorHeight = value;
        OnPropertyChanged(nameof(NonPrintableSpaceIndicatorHeight));
      }
    }

    /// <summary>
    /// For a new item, adds it at location and selects it on the page when the worksheet's item
    /// manager has it selected. For an item already present, moves it only when its location
    /// differs.
    /// </summary>
    public void AddItemAtLocation(IWhiteboardItem item, Point location)
    {
      const bool doNotUpdateSelection = false;
      if (!PageBody.WhiteboardItems.Contains(item))
      {
        PageBody.AddItemAtLocation(item, location, doNotUpdateSelection);
        if (WorksheetViewModel.ItemManager.IsItemSelected(item))
        {
          PageBody.SelectItem(item);
        }
        return;
      }
      if (PageBody.GetItemLocation(item) == location)
      {
        return;
      }
      PageBody.SetItemLocation(item, location);
    }

    public void RemoveItem(IWhiteboardItem item)
    {
      DebugTools.DevAssert(PageBody.WhiteboardItems.Contains(item), "The page does not contain the item which is supposed to be removed from it.");
      RemoveItems(new[] { item });
    }

    /// <summary>
    /// items is enumerated three times, so pass a materialized collection such as an array. Zombie
    /// items get their visual brush reset, then all items are unselected and removed from the body.
    /// </summary>
    public void RemoveItems(System.Collections.Generic.IEnumerable<IWhiteboardItem> items)
    {
      foreach (var item in items)
      {
        if (item is IWhiteboardItemZombie zombie)
        {
          zombie.ResetVisualBrush();
        }
      }

      PageBody.UnSelectItems(items);
      PageBody.WhiteboardItems.RemoveRange(items);
    }

    /// <summary>
    /// Shows the indicator when any item lies at or beyond maxXLocation. An expanded collapsible
    /// area counts when any of its sub-items does, measured by the area's own item locations.
    /// </summary>
    public void UpdateNonPrintableSpaceIndicator(double maxXLocation)
    {
      var areaItemsToPrint = PageBody.WhiteboardItems.Where(item =>
      {
        if (item is ICollapsibleAreaControl area && !area.IsCollapsed)
        {
          return area.WhiteboardItems.Any(subItem => area.GetItemLocation(subItem).X.IsGreaterThanOrEqual(maxXLocation));
        }
        return PageBody.GetItemLocation(item).X.IsGreaterThanOrEqual(maxXLocation);
      });
      ShowNonPrintableSpaceIndicator = !areaItemsToPrint.IsNullOrEmpty();
      if (!ShowNonPrintableSpaceIndicator)
      {
        return;
      }

      // Indicator spans from the top of the first matching item to the bottom of the last.
      // Example: first at Y 100 with offset 5 gives 105; last at Y 300, offset 5, height 40 gives
      // 345 - 105 = 240.
      var firstItem = areaItemsToPrint.First();
      NonPrintableSpaceButtonPosition = PageBody.GetItemLocation(firstItem).Y
                                      + firstItem.VerticalAlignmentOffset;
      var lastItem = areaItemsToPrint.Last();
      NonPrintableSpaceIndicatorHeight = (PageBody.GetItemLocation(lastItem).Y +
                                          lastItem.VerticalAlignmentOffset
                                          + PageBody.GetItemHeight(lastItem)) -
                                         NonPrintableSpaceButtonPosition;
    }
  }
}
