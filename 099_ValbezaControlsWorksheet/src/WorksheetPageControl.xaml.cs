/*
 * Assembles one worksheet page as a content control whose DataContext is a WorksheetPageViewModel.
 * The view model creates and owns the page body, header, footer and their zombies. Almost every
 * member here forwards to the view model or to the page body. The constructor copies math-format
 * and labeled-id settings onto the body and routes bring-into-view requests to the view model,
 * which turns them into RequestScrollTo events. Dispose reverses that routing and disposes the
 * view model, which in turn disposes the body and the zombies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
  public partial class WorksheetPageControl : ContentControl, IWorksheetPage
  {
    /// <summary>
    /// Inherits down the element tree; HandleLabelIdChanged forwards each change to PageBody.
    /// </summary>
    public static readonly DependencyProperty LabeledIdFormatProperty =
      AttachedProperties.LabeledIdFormatProperty.AddOwner(typeof(WorksheetPageControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, HandleLabelIdChanged));

    readonly WorksheetPageViewModel _viewModel;
    /// <summary>
    /// Passes null for the grid cell size and uses the default of not printing.
    /// </summary>
    public WorksheetPageControl() : this(null)
    {
    }

    /// <summary>
    /// Held for callers through NonOwnedWhiteboardItems; this class only clears it, in Dispose.
    /// </summary>
    readonly IList<IWhiteboardItem> _nonOwnedWhiteboardItems = new List<IWhiteboardItem>();

    public WorksheetPageControl(Size? gridCellSize, bool isPrinting = false)
    {
      InitializeComponent();
      // Must run before any use of PageBody, which the view model creates.
      _viewModel = new WorksheetPageViewModel(gridCellSize, isPrinting);
      var pageBodyFormatController = new MathFormatDobjController((DependencyObject)PageBody);
      var formatController = new MathFormatDobjController(this);
      pageBodyFormatController.SetPropertiesFrom(formatController);
      // Initial value only; later changes reach PageBody through HandleLabelIdChanged.
      PageBody.SetValue(LabeledIdFormatProperty, GetValue(LabeledIdFormatProperty));
      DataContext = _viewModel;
      // Bring-into-view requests bubbling up from the header, body or footer are turned into
      // RequestScrollTo events by the view model.
      RequestBringIntoView += _viewModel.OnRequestBringIntoView;
    }
    public ObservableRangeCollection<IWhiteboardItem> WhiteboardItems => PageBody.WhiteboardItems;

    public IList<IWhiteboardItem> NonOwnedWhiteboardItems => _nonOwnedWhiteboardItems;

    public Point InsertionPoint
    {
      get => PageBody.InsertionPoint;
      // Passed to the body's SetInsertionPointWhenLoaded, so a value set before loading still
      // takes effect.
      set => PageBody.SetInsertionPointWhenLoaded(value);
    }

    public IWhiteboardItem ActiveItem => PageBody.ActiveItem;

    public IWorksheetPageBody PageBody => _viewModel.PageBody;

    public IHeaderFooter Header
    {
      get => _viewModel.Header;
      set => _viewModel.Header = value;
    }

    public IHeaderFooter Footer
    {
      get => _viewModel.Footer;
      set => _viewModel.Footer = value;
    }

    public IHeaderFooterZombie HeaderZombie
    {
      get => _viewModel.HeaderZombie;
      set => _viewModel.HeaderZombie = value;
    }

    public IHeaderFooterZombie FooterZombie
    {
      get => _viewModel.FooterZombie;
      set => _viewModel.FooterZombie = value;
    }

    public IHeaderFooterZombie FirstPageHeaderZombie
    {
      get => _viewModel.FirstPageHeaderZombie;
      set => _viewModel.FirstPageHeaderZombie = value;
    }

    public IHeaderFooterZombie FirstPageFooterZombie
    {
      get => _viewModel.FirstPageFooterZombie;
      set => _viewModel.FirstPageFooterZombie = value;
    }

    public int PageNumber
    {
      get => _viewModel.PageNumber;
      set => _viewModel.PageNumber = value;
    }

    public event Action PageBodyActivated
    {
      add => _viewModel.PageBodyActivated += value;
      remove => _viewModel.PageBodyActivated -= value;
    }

    public void AddItemAtLocation(IWhiteboardItem item, Point location)
    {
      _viewModel.AddItemAtLocation(item, location);
    }

    public void RemoveItem(IWhiteboardItem item)
    {
      _viewModel.RemoveItem(item);
    }

    public Point GetNavigateOutLocation(Direction direction)
    {
      return _viewModel.GetNavigateOutLocation(direction);
    }

    public event Action<IWorksheetPageSection, Rect> RequestScrollTo
    {
      add => _viewModel.RequestScrollTo += value;
      remove => _viewModel.RequestScrollTo -= value;
    }

    public void Activate(bool isActive)
    {
      PageBody.ActivateWhiteboard(isActive);
    }

    public bool HasPageBreak
    {
      get => _viewModel.HasPageBreak;
      set => _viewModel.HasPageBreak = value;
    }

    public void UpdateNonPrintableSpaceIndicator(double maxXLocation)
    {
      _viewModel.UpdateNonPrintableSpaceIndicator(maxXLocation);
    }

    public void RemoveItems(IEnumerable<IWhiteboardItem> items)
    {
      _viewModel.RemoveItems(items);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
    {
      PageBody.SetValue(e.Property, e.NewValue);
    }

    static void HandleLabelIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is WorksheetPageControl pageControl)
      {
        pageControl.PageBody.SetValue(e.Property, e.NewValue);
      }
    }
    /// <summary>
    /// Unhooks the handler added in the constructor before disposing the view model.
    /// </summary>
    public void Dispose()
    {
      NonOwnedWhiteboardItems.Clear();
      RequestBringIntoView -= _viewModel.OnRequestBringIntoView;
      _viewModel.Dispose();
    }
  }
}
