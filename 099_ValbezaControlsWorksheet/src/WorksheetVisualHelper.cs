/*
 * Walks the WPF visual tree outward from a given object to find the worksheet item, container,
 * page, section or worksheet control around it. These lookups support translating points and
 * bounds, scrolling elements into view and converting vertical positions between the scroll
 * viewport, the on-screen pages and worksheet space. Most finders go through
 * AncestorsIncludingSelf, whose sequence starts with the object itself, so the strict-ancestor
 * finders skip its first element. In Pages layout each page takes DisplayHeight on screen but only
 * PageBodyHeight in worksheet space, and the two vertical translation methods convert between
 * these. Messages go to the registered message box manager when there is one, and otherwise to the
 * WPF MessageBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Worksheet.Printing;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Finds the visual relations between the worksheet's elements (item, container, page,
    /// section, worksheet control), converts points between them, scrolls items into view and
    /// shows the worksheet's messages.
    /// </summary>
    public class WorksheetVisualHelper : IWorksheetVisualHelper
    {
        /// <summary>
        /// Moves shorter than this (in each axis) are not taken as drags.
        /// </summary>
        private static readonly Vector SignificantDistance =
            new Vector(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);

        /// <summary>
        /// Read from the view model's static on each access. FindWorksheetPageAncestor allows it to
        /// be null and then falls back to the visual tree.
        /// </summary>
        private static IWorksheetItemManager ItemManager => WorksheetViewModel.ItemManager;

        private static IEnumerable<DependencyObject> AncestorsIncludingSelf(object child)
        {
            // A child that is not a DependencyObject is passed on as null.
            return WpfUtils.Ancestors(child as DependencyObject, true);
        }

        #region Finding ancestors

        public IWhiteboardItem FindWhiteboardItemAncestor(object child)
        {
            // Skip(1) drops the child itself, so a child that is an item yields its enclosing
            // item, not itself.
            return AncestorsIncludingSelf(child).Skip(1).OfType<IWhiteboardItem>().FirstOrDefault();
        }

        public IWhiteboardItem FindWhiteboardItemAncestorIncludingSelf(object child)
        {
            return AncestorsIncludingSelf(child).OfType<IWhiteboardItem>().FirstOrDefault();
        }

        /// <summary>
        /// Forwards to the static version so that code without an instance can run the same search.
        /// </summary>
        IWhiteboardItem IWorksheetVisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(object source)
        {
            return FindTopWhiteboardItemAncestorIncludingSelf(source);
        }

        public static IWhiteboardItem FindTopWhiteboardItemAncestorIncludingSelf(object source)
        {
            // The outermost item below the page section (or the worksheet) that holds the source.
            IWhiteboardItem top = null;
            // Walks outward and overwrites top with each item it meets, so the last item seen
            // before the boundary is the outermost. Example: a source inside an item that is
            // nested in another item inside a section returns the outer item.
            foreach (var ancestor in AncestorsIncludingSelf(source))
            {
                // The boundary check comes before the item check, so a section, page or worksheet
                // control that is also an item is never returned. A source that is itself one of
                // these yields null.
                if (ancestor is IWorksheetPageSection || ancestor is IWorksheetPage || ancestor is IWorksheetControl)
                {
                    break;
                }
                if (ancestor is IWhiteboardItem item)
                {
                    top = item;
                }
            }
            return top;
        }

        public IWhiteboardItemContainer FindContainerAncestor(IWhiteboardItem item)
        {
            // Skip(1) keeps an item that is itself a container from returning itself.
            return AncestorsIncludingSelf(item).Skip(1).OfType<IWhiteboardItemContainer>().FirstOrDefault();
        }

        public IWorksheetPage FindWorksheetPageAncestor(object child)
        {
            // For items, the item manager's answer wins. The tree walk covers non-items, a null
            // manager, and a manager that gives no page.
            if (child is IWhiteboardItem item && ItemManager?.GetContainingPage(item) is IWorksheetPage page)
            {
                return page;
            }
            return AncestorsIncludingSelf(child).OfType<IWorksheetPage>().FirstOrDefault();
        }

        public UIElement FindUIElementAncestorOrSelf(object child)
        {
            // Skips ContentPresenter and Viewbox wrappers and returns the nearest other UIElement,
            // counting the child itself.
            return AncestorsIncludingSelf(child).OfType<UIElement>()
                .FirstOrDefault(element => !(element is ContentPresenter) && !(element is Viewbox));
        }

        public IWorksheetControl FindWorksheetControlAncestor(object child)
        {
            return AncestorsIncludingSelf(child).OfType<IWorksheetControl>().FirstOrDefault();
        }

        public object FindOneOfPageRelatedAncestorsIncludingSelf(object child)
        {
            foreach (var ancestor in AncestorsIncludingSelf(child))
            {
                // Order matters here. Any item that is not a section ends the search with null, so
                // anything inside an item counts as item content. A section that is also an item
                // passes this check and is returned by the next one.
                if (ancestor is IWhiteboardItem && !(ancestor is IWorksheetPageSection))
                {
                    return null;
                }
                if (ancestor is SwitchToDraftModeButton || ancestor is IWorksheetPageSection || ancestor is IWorksheetPage)
                {
                    return ancestor;
                }
            }
            return null;
        }

        public IWorksheetPageSection FindPageSectionContainingPoint(Point location, IWorksheetControl worksheet)
        {
            if (!(worksheet is Visual root))
            {
                return null;
            }
            IWorksheetPageSection found = null;
            // Only the filter callback does work: it keeps the first page section it is given and
            // returns Stop, which ends the hit test. The result callback just lets the test go on.
            VisualTreeHelper.HitTest(root,
                target => FilterBehavior(target, ref found),
                result => HitTestResultBehavior.Continue,
                new PointHitTestParameters(location));
            return found;
        }

        private static HitTestFilterBehavior FilterBehavior(DependencyObject target, ref IWorksheetPageSection found)
        {
            if (target is IWorksheetPageSection section)
            {
                found = section;
                return HitTestFilterBehavior.Stop;
            }
            return HitTestFilterBehavior.Continue;
        }

        #endregion

        #region Points and bounds

        public Point TranslatePoint(Point point, object translateFrom, object translateTo)
        {
            // Non-UIElements resolve to their nearest UIElement ancestor. When either side cannot
            // be resolved, or both are the same element, the point comes back unchanged.
            var from = translateFrom as UIElement ?? FindUIElementAncestorOrSelf(translateFrom);
            var to = translateTo as UIElement ?? FindUIElementAncestorOrSelf(translateTo);
            if (from == null || to == null || ReferenceEquals(from, to))
            {
                return point;
            }
            return from.TranslatePoint(point, to);
        }

        /// <summary>
        /// Both properties read the keyboard state at the moment of the call: Ctrl asks for
        /// toggling and Shift for a contiguous range.
        /// </summary>
        public bool ShouldToggleSelect => (Keyboard.Modifiers & ModifierKeys.Control) != 0;

        public bool ShouldContiguousSelect => (Keyboard.Modifiers & ModifierKeys.Shift) != 0;

        public Rect TransformBounds(IWhiteboardItem fromItem, object transformTo, Rect bounds)
        {
            var from = fromItem as Visual;
            var to = transformTo as Visual ?? FindUIElementAncestorOrSelf(transformTo);
            // Because && binds tighter than ||, the bounds are returned untransformed when either
            // side is null or when neither element is an ancestor of the other. Only elements on
            // one ancestor line are transformed.
            if (from == null || to == null || !to.IsAncestorOf(from) && !from.IsAncestorOf(to))
            {
                return bounds;
            }
            return from.TransformToVisual(to).TransformBounds(bounds);
        }

        public bool IsSignificantDistance(Vector vector)
        {
            // Either axis reaching its system minimum is enough. Example: with minimums of 4 and
            // 4, a move of (1, -4) is significant, but (3, 3) is not.
            return Math.Abs(vector.X) >= SignificantDistance.X || Math.Abs(vector.Y) >= SignificantDistance.Y;
        }

        public Point GetVisualLocation(IWhiteboardItem item)
        {
            // Page-local: the location in the page body, whose top-left cell is the origin.
            var location = ItemManager.GetItemWorksheetLocation(item);
            // When the item is a UIElement inside its page body, its rendered offset from the
            // body's top-left corner is returned. Otherwise the item manager's worksheet location
            // is used as is.
            var page = FindWorksheetPageAncestor(item);
            var body = page?.PageBody as UIElement;
            return item is UIElement element && body != null && body.IsAncestorOf(element)
                ? element.TranslatePoint(new Point(), body)
                : location;
        }

        #endregion

        #region Scrolling

        public IScrollInfo GetScrollViewerRect(object child, out Rect mainScrollViewerBounds)
        {
            // Rect.Empty and null come back when the element has no enclosing ScrollViewer.
            mainScrollViewerBounds = Rect.Empty;
            var element = FindUIElementAncestorOrSelf(child);
            var scrollViewer = element?.TryFindAncestorIncludingSelf<ScrollViewer>();
            if (scrollViewer == null)
            {
                return null;
            }
            // The viewport rect at the viewer's origin is moved into the element's coordinates
            // when the element lies inside the viewer. IsItemInView can then intersect it directly
            // with the element's own rect.
            var bounds = new Rect(0, 0, scrollViewer.ViewportWidth, scrollViewer.ViewportHeight);
            mainScrollViewerBounds = ReferenceEquals(element, scrollViewer) || !scrollViewer.IsAncestorOf(element)
                ? bounds
                : scrollViewer.TransformToDescendant(element).TransformBounds(bounds);
            // The scrolling itself is done by the viewer's content presenter.
            return scrollViewer.Template?.FindName("PART_ScrollContentPresenter", scrollViewer) as IScrollInfo;
        }

        public void BringIntoView(IWhiteboardItem item)
        {
            if (item is FrameworkElement element)
            {
                // The whole rendered rect at the local origin is requested. Items that are not
                // FrameworkElements are ignored.
                BringIntoView(item, new Rect(element.RenderSize));
            }
        }

        public void BringIntoView(IWhiteboardItem item, Rect targetRect)
        {
            ScrollIntoView(item, targetRect);
        }

        /// <summary>
        /// FrameworkElement.BringIntoView raises RequestBringIntoView, which an enclosing
        /// ScrollViewer handles by scrolling.
        /// </summary>
        public void BringIntoView(IWorksheetPageSection section, Rect target)
        {
            (section as FrameworkElement)?.BringIntoView(target);
        }

        public void SuppressBringIntoViewAndExecute(IWorksheetPageSection pageSection, Action action)
        {
            if (pageSection == null)
            {
                throw new ArgumentNullException(nameof(pageSection));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var element = pageSection as DependencyObject;
            // The previous IsBringToView value is saved and restored in finally. It therefore
            // comes back even if the action throws, and nested calls each restore the value they
            // found.
            var wasBringToView = AttachedProperties.GetIsBringToView(element);
            AttachedProperties.SetIsBringToView(element, false);
            try
            {
                action();
            }
            finally
            {
                AttachedProperties.SetIsBringToView(element, wasBringToView);
            }
        }

        public void ScrollIntoView(IWhiteboardItem item, Rect target)
        {
            (item as FrameworkElement)?.BringIntoView(target);
        }

        public void BringItemsBoundingBoxIntoView(IEnumerable<IWhiteboardItem> items, PageLayoutMode mode)
        {
            // Only FrameworkElements count, and the worksheet is taken from the first of them.
            var elements = items.OfType<FrameworkElement>().ToList();
            var first = elements.FirstOrDefault();
            var worksheet = FindWorksheetControlAncestor(first) as FrameworkElement;
            if (first == null || worksheet == null)
            {
                return;
            }
            // Elements outside that worksheet are dropped, and the rest are mapped into worksheet
            // coordinates and unioned. The union starts from Rect.Empty, which Union treats as
            // nothing. If no element remains, the rect stays empty and no scrolling happens.
            var bounds = elements
                .Where(worksheet.IsAncestorOf)
                .Select(element => element.TransformToVisual(worksheet).TransformBounds(new Rect(element.RenderSize)))
                .Aggregate(Rect.Empty, Rect.Union);
            if (!bounds.IsEmpty)
            {
                worksheet.BringIntoView(bounds);
            }
        }

        public bool IsItemInView(IWhiteboardItem item, IWorksheetControl parentWorksheet)
        {
            var element = item as FrameworkElement;
            // Hidden elements and items that are not FrameworkElements count as out of view.
            if (element == null || !element.IsVisible)
            {
                return false;
            }
            var scrollInfo = GetScrollViewerRect(element, out var visibleBounds);
            // With no enclosing ScrollViewer, the item counts as in view. Otherwise the viewport
            // rect, already in the element's coordinates, must overlap the element's own rect.
            return scrollInfo == null || visibleBounds.IntersectsWith(new Rect(element.RenderSize));
        }

        public double TranslateScrollViewportLocationToWorksheet(IScrollInfo scrollViewer, IWorksheetControl wc, double yLocationInScrollViewport, Direction direction)
        {
            var viewport = scrollViewer as UIElement;
            var worksheet = wc as UIElement;
            if (viewport == null || worksheet == null)
            {
                return yLocationInScrollViewport;
            }
            // The viewport y is first moved into the worksheet control's display coordinates. When
            // the control's DataContext is a worksheet view model, the point then goes through the
            // page-layout conversion, with direction passed on for points in page margins.
            var pointInWorksheet = viewport.TranslatePoint(new Point(0, yLocationInScrollViewport), worksheet);
            var viewModel = (worksheet as FrameworkElement)?.DataContext as IWorksheetViewModel;
            return viewModel == null
                ? pointInWorksheet.Y
                : TranslateWorksheetItemsCanvasPointToWorksheet(pointInWorksheet, viewModel, direction).Y;
        }

        public double TranslateWorksheetLocationToScrollViewport(IScrollInfo scrollViewer, IWorksheetControl wc, double yLocationInWorksheet)
        {
            var viewport = scrollViewer as UIElement;
            var worksheet = wc as FrameworkElement;
            if (viewport == null || worksheet == null)
            {
                return yLocationInWorksheet;
            }
            var viewModel = worksheet.DataContext as IWorksheetViewModel;
            var displayY = yLocationInWorksheet;
            // Only Pages layout needs the inverse page mapping. Example: with PageBodyHeight 1000,
            // DisplayHeight 1100 and a top margin of 50, y 2300 on page index 2 gives 2300 - 2000
            // + 2200 + 50 = 2550 in display space, which is then translated into the viewport.
            if (viewModel != null && viewModel.WorksheetPageLayoutMode == PageLayoutMode.Pages)
            {
                var layout = viewModel.PageLayout;
                var pageIndex = viewModel.PageManager.GetPageIndex(yLocationInWorksheet);
                displayY = yLocationInWorksheet - pageIndex * layout.PageBodyHeight + pageIndex * layout.DisplayHeight + layout.PageMargin.Top;
            }
            return worksheet.TranslatePoint(new Point(0, displayY), viewport).Y;
        }

        public Point TranslateWorksheetItemsCanvasPointToWorksheet(Point point, IWorksheetViewModel worksheetViewModel, Direction? direction = null)
        {
            if (worksheetViewModel.WorksheetPageLayoutMode != PageLayoutMode.Pages)
            {
                return point;
            }
            // On the pages, page i's body starts at i * DisplayHeight + top margin; in worksheet
            // space it starts at i * PageBodyHeight. A point in the margins goes to the nearer
            // body edge, or to the one the direction points to.
            var layout = worksheetViewModel.PageLayout;
            // The page count is at least 1 and the index is clamped to 0..pageCount-1, so points
            // above the first page or below the last one land on those pages.
            var pageCount = Math.Max(1, worksheetViewModel.PageCount);
            var pageIndex = Math.Max(0, Math.Min(pageCount - 1, (int)Math.Floor(point.Y / layout.DisplayHeight)));
            var yInBody = point.Y - pageIndex * layout.DisplayHeight - layout.PageMargin.Top;
            // When heading up, a point in the top margin moves to the bottom of the previous
            // page's body. When heading down, a point in the bottom margin moves to the top of the
            // next page's body.
            if (yInBody < 0 && direction == Direction.Up && pageIndex > 0)
            {
                pageIndex--;
                yInBody = layout.PageBodyHeight;
            }
            else if (yInBody > layout.PageBodyHeight && direction == Direction.Down && pageIndex < pageCount - 1)
            {
                pageIndex++;
                yInBody = 0;
            }
            // Any remaining margin point is clamped to the current page body. Example: with
            // DisplayHeight 1100, a top margin of 50 and PageBodyHeight 1000, y 1620 gives page 1,
            // y in body 470, and a result of 1470. X loses the left margin.
            yInBody = Math.Max(0, Math.Min(layout.PageBodyHeight, yInBody));
            return new Point(point.X - layout.PageMargin.Left, pageIndex * layout.PageBodyHeight + yInBody);
        }

        public void ScrollToPage(IWorksheetPage firstVisiblePage, IWorksheetPage targetPage, bool isViewPortCorrection = false)
        {
            if (targetPage is FrameworkElement target)
            {
                // Only a strip at most one unit high at the top of the page is requested, so the
                // scroll targets the page's top edge rather than the whole page.
                target.BringIntoView(new Rect(new Size(target.ActualWidth, Math.Min(target.ActualHeight, 1))));
            }
        }

        public void LoadActivePage(IWorksheetPage firstVisiblePage, IWorksheetPage activePage)
        {
            ScrollToPage(firstVisiblePage, activePage);
        }

        #endregion

        #region Formats, commands, messages, snapshots

        public IDictionary<IdLabels, ExtendedFont> GetDefaultLabeledIdFormat()
        {
            // Each label starts from the application's default font; labels have no own default.
            return new Dictionary<IdLabels, ExtendedFont>();
        }

        public IPageSnapshot CreatePageSnapshot(IWorksheetViewModel wsViewModel, int pageIndex)
        {
            // pageIndex must be a valid index into Pages. The first-page header and footer apply
            // only to index 0, and only when the worksheet marks them as different.
            var page = wsViewModel.Pages[pageIndex];
            bool firstPage = pageIndex == 0 && wsViewModel.IsFirstPageHeaderFooterDifferent;
            return new PageSnapshot(page.PageBody)
            {
                Header = firstPage ? wsViewModel.FirstPageHeader : wsViewModel.Header,
                Footer = firstPage ? wsViewModel.FirstPageFooter : wsViewModel.Footer
            };
        }

        public bool ExecuteCommandOnItem(IEquationControl control, ICommand command, object parameter)
        {
            // Routed commands need the control as an IInputElement target and run against it;
            // other commands ignore the control. The result is true only when the command ran, and
            // a null command gives false.
            var target = control as IInputElement;
            if (command is RoutedCommand routedCommand)
            {
                if (target == null || !routedCommand.CanExecute(parameter, target))
                {
                    return false;
                }
                routedCommand.Execute(parameter, target);
                return true;
            }
            if (command == null || !command.CanExecute(parameter))
            {
                return false;
            }
            command.Execute(parameter);
            return true;
        }

        /// <summary>
        /// Resolved from the service registry on each access. Null means no manager is registered,
        /// and the WPF MessageBox is used instead.
        /// </summary>
        private static IMessageBoxManager MessageBoxManager => AppServiceRegistry.GetService<IMessageBoxManager>();

        private static string Caption => WpfUtils.ApplicationFullName;

        public void DisplayErrorMessage(string message)
        {
            if (MessageBoxManager != null)
            {
                MessageBoxManager.ShowError(message, Caption);
            }
            else
            {
                MessageBox.Show(message, Caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void DisplayWarningMessage(string message)
        {
            if (MessageBoxManager != null)
            {
                MessageBoxManager.ShowWarning(message, Caption);
            }
            else
            {
                MessageBox.Show(message, Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        public int DisplayMessage(string prompt, MessageBoxImage icon, CheckBoxData[] checkBoxesData, string[] buttonsKey, string defaultButtonKey, string cancelButtonKey)
        {
            var manager = MessageBoxManager;
            // Without a manager, no dialog appears and the default button's index is returned. For
            // keys Yes and No with default No, that is 1. A missing default or a null key array
            // gives 0.
            if (manager == null)
            {
                // Without the host's dialog, the default button is taken.
                return Math.Max(0, Array.IndexOf(buttonsKey ?? new string[0], defaultButtonKey));
            }
            // The owner is the main window, or null when there is no current Application.
            return manager.ShowQuestionWithOptions(Application.Current?.MainWindow, prompt, Caption, icon,
                checkBoxesData, buttonsKey, defaultButtonKey, cancelButtonKey);
        }

        #endregion

        /// <summary>
        /// A page as it is printed: its body with the header and footer that go with it.
        /// </summary>
        private sealed class PageSnapshot : IPageSnapshot
        {
            /// <summary>
            /// CreatePageSnapshot sets Header and Footer after construction. The snapshot holds
            /// references to the live controls rather than copies.
            /// </summary>
            public PageSnapshot(IWorksheetPageBody pageBody)
            {
                PageBody = pageBody;
            }

            public IWorksheetPageBody PageBody { get; }

            public IHeaderFooterControl Header { get; set; }

            public IHeaderFooterControl Footer { get; set; }

            public void Dispose()
            {
                // The snapshot shows the live sections; there is nothing of its own to release.
            }
        }
    }
}
