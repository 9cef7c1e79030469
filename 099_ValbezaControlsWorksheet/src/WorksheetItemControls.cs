using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Whiteboard;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Container for each worksheet item; its canvas position is set directly when the item's
    /// location changes.
    /// </summary>
    internal class WorksheetItemPresenter : AdornerDecorator, IWhiteboardItemPresenter
    {
        public void HandleItemLocationChanged(Point point)
        {
            Canvas.SetLeft(this, point.X);
            Canvas.SetTop(this, point.Y);
        }

        Geometry IWhiteboardItemPresenter.Clip
        {
            get { return base.Clip; }
            set { base.Clip = value; }
        }
    }
    
    /// <remarks>
    /// This cannot use a normal ListView or ListBox because of the following annoyances:
    /// 1) ListView and ListBox automatically bind SelectedIndex and SelectedItem to your data source, 
    ///    which if you're working with whitebaord items and conforming to the whiteboard paradigm
    ///    is probably auto-selecting the first item. We also need to make sure that you can bind
    ///    to the HorizontalContentAlignment property, which doesn't exist on ListView.
    /// 2) ListView and ListBox both build the visual structure on initialization. The whiteboard paradigm
    ///    means that the view structure /may not be complete/ at the time the instance is created,
    ///    and we have to opportunity to manage it during initialization.
    /// </remarks>
    internal class WorksheetItemsControl : ItemsControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new WorksheetItemPresenter();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return false;
        }

        /// <summary>
        /// Each item is its own visual and is placed as the child of a new presenter, so the
        /// presenter must copy the item's ZIndex for the canvas to layer it.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var container = (WorksheetItemPresenter)element;
            var itemElement = (FrameworkElement)item;

            container.Child = itemElement;

            //Implement the bindings we need that the default container provides.
            BindingOperations.SetBinding(
                container, Panel.ZIndexProperty,
                new Binding { Source = itemElement, Path = new PropertyPath(Panel.ZIndexProperty) }
            );
        }

        /// <summary>
        /// The child is detached so the item element can be parented again by another container,
        /// and the ZIndex binding is dropped with it.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            var container = (WorksheetItemPresenter)element;
            container.Child = null;

            //Clear the bindings we had to implement.
            BindingOperations.ClearBinding(container, Panel.ZIndexProperty);
        }
    }

    /// <summary>
    /// This was previously manually creating WhiteboardItemPres.. (the container)
    /// it is better to rely on the WhiteboardWhiteboardItemsControl
    /// to do this (and handle both containers and UIElement-only items)
    /// </summary>
    internal class WorksheetItemsCanvas : Canvas
    {
        private static readonly System.Type _typeOfThis = typeof(WorksheetItemsCanvas);
        public static readonly DependencyProperty PageManagerProperty = DependencyProperty.Register(
            "PageManager", typeof(IWorksheetPageManager), _typeOfThis);

        public IWorksheetPageManager PageManager
        {
            get { return (IWorksheetPageManager)GetValue(PageManagerProperty); }
            set { SetValue(PageManagerProperty, value); }
        }

        public static readonly DependencyProperty WorksheetPageLayoutModeProperty = DependencyProperty.Register(
            "WorksheetPageLayoutMode", typeof(PageLayoutMode), _typeOfThis);

        public PageLayoutMode WorksheetPageLayoutMode
        {
            get { return (PageLayoutMode)GetValue(WorksheetPageLayoutModeProperty); }
            set { SetValue(WorksheetPageLayoutModeProperty, value); }
        }

        private static IWorksheetItemManager ItemManager
        {
            get { return WorksheetViewModel.ItemManager; }
        }
        
        /// <summary>
        /// Positions every child at its page-relative item location plus the offset of its page. In
        /// Paged mode, page 2 with a display height of 1100 and a top margin of 50 gives an offset
        /// of 1100 * 2 + 50 = 2250.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // With zero width or no children there is nothing to place, so the base arrange runs
            // alone.
            if (finalSize.Width > 0 && InternalChildren.Count > 0)
            {
                IWorksheetPageManager pageManager = PageManager;
                PageLayoutMode pageLayoutMode = WorksheetPageLayoutMode;

                foreach (UIElement child in InternalChildren)
                {
                    // Every child is assumed to be a presenter created by WorksheetItemsControl;
                    // any other child fails this cast.
                    var itemPres = (WorksheetItemPresenter) child;
                    var itemCtrl = itemPres.Child as IWhiteboardItem;
                    DevAssert(itemCtrl != null, "Object must be IWhiteboardItem");
                    WhiteboardViewModel.WhiteboardItemMgr.ClearHandleChangesEnabled(itemCtrl);

                    double pageOffsetX = 0.0;
                    double pageOffsetY = 0.0;

                    int pageIndex = pageManager.GetPageIndex(itemCtrl);
                    switch (pageLayoutMode)
                    {
                        case PageLayoutMode.Paged:
                            pageOffsetX = pageManager.PageLayout.PageMargin.Left;
                            pageOffsetY = (pageManager.PageLayout.DisplayHeight * pageIndex) + pageManager.PageLayout.PageMargin.Top;
                            break;
                        case PageLayoutMode.Continuous:
                            pageOffsetX = 0;
                            // Continuous mode stacks only the page bodies, without margins between
                            // them.
                            pageOffsetY = (pageManager.PageLayout.PageBodyHeight * pageIndex);
                            break;
                        default:
                            pageOffsetX = 0;
                            pageOffsetY = 0;
                            FailAssertion("Unexpected PageLayoutMode: " + pageLayoutMode.ToString());
                            break;
                    }

                    var itemLocation = ItemManager.GetItemLocation(itemCtrl);
                    double left = itemLocation.X + pageOffsetX;
                    // The vertical alignment offset is added on top so items share a baseline
                    // within the line.
                    double top = itemLocation.Y + pageOffsetY + itemCtrl.VerticalAlignmentOffset;

                    // Apply Arrange() parameters for this child
                    SetLeft(child, left);
                    SetTop(child, top);
                }
            }
            // The base Canvas arrange then reads the Left and Top values set above.
            return base.ArrangeOverride(finalSize);
        }
    }
}
