/*
 * Turns worksheet items into RTF building blocks. Items are rendered to bitmaps, or converted to
 * RTF text models, and each result gets a page index and layout rectangle from the active location
 * strategy. The default strategy is fixed at construction. Between PreAreaInWorksheetProcessing
 * and PostAreaInWorksheetProcessing, an area strategy overrides it so that positions include the
 * area's offset. PrepareRtf then passes the collected items, page size and the strategy's
 * page-body size function to RtfDocConstructor. Separator-line bitmaps are cached per brush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;
using Size = System.Windows.Size;
using Valbeza.Wpf;
using Net.Sgoliver.NRtfTree.Core;
using System.Windows.Threading;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace Valbeza.Controls.Worksheet
{
    public class RtfItemWrapperHelper
    {
        /// <summary>
        /// Separator bitmaps keyed by brush; the shown code only adds entries and never removes
        /// them.
        /// </summary>
        private readonly Dictionary<Brush, BitmapSource> _lineSeparators = new Dictionary<Brush, BitmapSource>();

        private readonly IEngineeringDocument _engineeringDocument;
      
        private readonly IWorksheetPageManager _worksheetPageManager;
        
        private readonly IItemLocationStrategy _itemLocationStrategyDefault;

        /// <summary>
        /// Non-null only between PreAreaInWorksheetProcessing and PostAreaInWorksheetProcessing.
        /// </summary>
        private AreaItemLocationInWorksheetStrategy _itemLocationStrategyWorksheetArea;

        private readonly IWorksheetControl _worksheet;

        private readonly IWorksheetItemManager _worksheetItemManager;

        /// <summary>
        /// The area strategy, when set, takes precedence over the default.
        /// </summary>
        private IItemLocationStrategy ItemLocationStrategy => _itemLocationStrategyWorksheetArea ?? _itemLocationStrategyDefault;

        /// <summary>
        /// Renders a rectangle one unit high and one page body wide at screen DPI the first time a
        /// brush is requested; later calls return the cached bitmap.
        /// </summary>
        private BitmapSource GetLineSeparator(Brush color)
        {
            if (!_lineSeparators.ContainsKey(color))
            {
                var visual = new DrawingVisual();

                var rect = new Rect(0, 0, _worksheetPageManager.PageLayout.PageBodyWidth, 1);

                using (var context = visual.RenderOpen())
                {
                    context.DrawRectangle(color, new Pen(), rect);
                }

                var dpi = ImageUtils.GetScreenDpiForApplication();

                _lineSeparators.Add(color, ImageUtils.CreateBitmapFromVisual(dpi.Width, dpi.Height, rect, visual));
            }

            return _lineSeparators[color];
        }

        /// <summary>
        /// handleAsWholeDocument picks ItemLocationInWorksheetStrategy, which IsInWorksheetMode
        /// tests for; otherwise the one-page strategy is used. The item manager comes from the
        /// service registry rather than a parameter.
        /// </summary>
        public RtfItemWrapperHelper(IEngineeringDocument engineeringDocument, IWorksheetControl worksheet, bool handleAsWholeDocument)
        {
            _worksheetPageManager = worksheet.PageManager;

            _itemLocationStrategyDefault = handleAsWholeDocument 
                ? new ItemLocationInWorksheetStrategy(_worksheetPageManager)
                : new ItemLocationInWhiteboardStrategyOnePage(_worksheetPageManager);

            _engineeringDocument = engineeringDocument;

            _worksheet = worksheet;

            _worksheetItemManager = AppServiceRegistry.GetService<IWorksheetItemManager>();
        }

        /// <summary>
        /// Places a full-width line at X 0 on the area's top or bottom edge, with no left trim. Red
        /// marks the top line of a collapsed area that has errors; all other lines are black.
        /// </summary>
        public RtfItemImage CreateAreaSeparateLine(ICollapsibleAreaControl area, bool onTop)
        {
            DebugTools.DevAssert(IsInWorksheetMode);
            // A bottom line is only expected for an expanded area.
            DebugTools.DevAssert(onTop ? true : !area.IsCollapsed);

            var top = onTop ? _worksheetItemManager.GetItemTop(area): _worksheetItemManager.GetItemBottom(area);

            Brush brush = onTop && area.IsCollapsed && area.AreaHasErrors ? Brushes.Red : Brushes.Black;

            return CreateRtfItemFromImage(GetLineSeparator(brush), new Point(0, top), true);
        }

        public void PrePrintUpdateWorksheetLayout(IEnumerable<IWhiteboardItem> items)
        {
            ItemLocationStrategy.PrePrintUpdateWorksheetLayout(_worksheet, items);
        }

        public void PostPrintUpdateWorksheetLayout()
        {
            ItemLocationStrategy.PostPrintUpdateWorksheetLayout(_worksheet);
        }

        /// <summary>
        /// Must be followed by PostAreaInWorksheetProcessing; until then every location, page and
        /// clipping call uses the area's offset.
        /// </summary>
        public void PreAreaInWorksheetProcessing(ICollapsibleAreaControl parrentContainer)
        {
            DebugTools.DevAssert(parrentContainer!=null && IsInWorksheetMode);

            _itemLocationStrategyWorksheetArea = new AreaItemLocationInWorksheetStrategy(_worksheetPageManager, _worksheetItemManager, _worksheetItemManager.GetItemRect(parrentContainer).Location);
        }

        /// <summary>
        /// Tests whichever strategy is active at the moment, not only the default one.
        /// </summary>
        private bool IsInWorksheetMode => ItemLocationStrategy is ItemLocationInWorksheetStrategy;

        public void PostAreaInWorksheetProcessing()
        {
            DebugTools.AssertNotNull(_itemLocationStrategyWorksheetArea);

            _itemLocationStrategyWorksheetArea = null;
        }

        /// <summary>
        /// The clone's descendant bounds from CreateImage give the image's offset and size basis
        /// for the layout rectangle.
        /// </summary>
        public RtfItemImage CreateRtfItemImage(IWhiteboardItem item, RegionImageSettings imageSettings)
        {
            BitmapSource image=CreateImage(item, imageSettings, out var cloneBounds);

            var imageSize = ImageUtils.GetArchitectureIndependentSize(image);

            return CreateRtfItemFromImage(image, CalculateItemMeaningfulPartBounds(item, cloneBounds, imageSize), false);
        }

        public RtfItemImage CreateRtfItemFromImage(BitmapSource image, Point location, bool noLeftTrim)
        {
            var size = ImageUtils.GetArchitectureIndependentSize(image);

            return CreateRtfItemFromImage(image, new Rect(location, size), noLeftTrim);
        }

        public RtfItemImage CreateRtfItemFromImage(BitmapSource image, Rect layoutRectangle, bool noLeftTrim)
        {
            var result = new RtfItemImage(image, noLeftTrim);

            // The page comes from the rectangle's top-left through the active strategy, so area
            // offsets apply.
            var pageIndex=ItemLocationStrategy.GetPageIndex(layoutRectangle.Location);

            result.Init(pageIndex, layoutRectangle, false);

            return result;
        }

        public RtfItemModel CreateRtfItemModel(IRichTextWithEmbeddedItem textBox)
        {
            var flowDocumentRect = textBox.FlowDocumentRect;

            var isRegionBorderVisible = WhiteboardDependencyProperties.GetIsRegionBorderVisible(textBox as DependencyObject);
            var region = RegionBorder.GetRegionBorder(textBox as DependencyObject);

            var result = new RtfItemModel(CreateText(textBox), flowDocumentRect.Size, textBox.Document.Background, isRegionBorderVisible, region?.BorderBrush);

            var meaningfulPartBounds=CalculateItemMeaningfulPartBounds(textBox, flowDocumentRect, flowDocumentRect.Size);

            // True when the text box has embedded items and at most one line.
            var isSingleItemTextbox = textBox.WhiteboardItems.IsNotEmpty() && textBox.Lines.Skip(1).IsNullOrEmpty();

            // The page here comes from the page manager directly using the computed Y, not from
            // the strategy.
            result.Init(_worksheetPageManager.GetPageIndex(meaningfulPartBounds.Y), meaningfulPartBounds, isSingleItemTextbox);

            return result;
        }

        public bool CopyItemAsImageToDataObject(System.Windows.DataObject dataObject, IWhiteboardItem item, RegionImageSettings imageSettings)
        {
            // The clone lives only while copyWidget is alive, so the copy to the data object
            // happens inside the using block.
            using (var copyWidget = _engineeringDocument.CreateCopyWidget())
            {
                var clone = _engineeringDocument.PrepareRegionCloneForImage(item, imageSettings, copyWidget);

                return WpfClipboard.CopyItemAsImageToDataObject(dataObject, clone);
            }
        }

        public RtfTree PrepareRtf(IEnumerable<IRtfItemBase> items, bool isSavingWholeDocument)
        {
            var pageSize = new Size(_worksheetPageManager.PageLayout.PageWidth, _worksheetPageManager.PageLayout.PageHeight);

            // Passed as a method group, so RtfDocConstructor asks the active strategy for body
            // sizes as it needs them.
            return RtfDocConstructor.PrepareRtf(items, pageSize, ItemLocationStrategy.GetPageBodySize, isSavingWholeDocument);
        }

        /// <summary>
        /// The location is the strategy's item location plus the clone's offset. The size shrinks
        /// where the clip cuts the item. If a non-empty sticking part exists, the rectangle moves
        /// to the top of the next page body and its height grows by the sticking part's clipped
        /// height. E.g. PageBodyHeight 1000 and page index 1 give Y 2000.
        /// </summary>
        private Rect CalculateItemMeaningfulPartBounds(IWhiteboardItem whiteboardItem, Rect cloneBounds, Size rtfContentFullSize)
        {
            var locationInWhiteboard = ItemLocationStrategy.GetItemRectLocationInWhiteboard(whiteboardItem);

            locationInWhiteboard.Offset(cloneBounds.X, cloneBounds.Y);

            var clippingRect = ItemLocationStrategy.GetItemClipping(whiteboardItem, cloneBounds, out var clippingRectStickingPart);

            var originalBounds = _worksheetItemManager.GetDescendantBounds(whiteboardItem);

            // When the item is not a FrameworkElement, the size stays unclipped.
            if (clippingRect.HasValue && DebugTools.AssertNotNull(whiteboardItem as FrameworkElement).Passed)
            {
                rtfContentFullSize = ClipToCloneBounds(originalBounds, cloneBounds, rtfContentFullSize, clippingRect.Value);
            }

            if (clippingRectStickingPart.HasValue && !clippingRectStickingPart.Value.IsEmpty && clippingRectStickingPart.Value.Height!= 0 && clippingRectStickingPart.Value.Width != 0)
            {
                var pageIndex = _worksheetPageManager.GetPageIndex(locationInWhiteboard.Y);

                locationInWhiteboard.Y = _worksheetPageManager.PageLayout.PageBodyHeight * (pageIndex+1);

                var v = ClipToCloneBounds(originalBounds, cloneBounds, rtfContentFullSize, clippingRectStickingPart.Value);

                rtfContentFullSize.Height += v.Height;
            }

            return new Rect(locationInWhiteboard, rtfContentFullSize);
        }

        /// <summary>
        /// The size is only reduced in a dimension where the clip actually cuts the original
        /// bounds. E.g. original height 800 against a clip that leaves 500: the height becomes the
        /// smaller of the clone-and-clip intersection height and the current height; width is
        /// treated likewise.
        /// </summary>
        private static Size ClipToCloneBounds(Rect originalBounds, Rect cloneBounds, Size rtfContentFullSize, Rect clipRectGeometry)
        {
            var itemMeaningfulBounds = Rect.Intersect(originalBounds, clipRectGeometry);

            var bounds = Rect.Intersect(cloneBounds, clipRectGeometry);

            if (itemMeaningfulBounds.Height < originalBounds.Height)
            {
                rtfContentFullSize.Height = Math.Min(bounds.Height, rtfContentFullSize.Height);
            }

            if (itemMeaningfulBounds.Width < originalBounds.Width)
            {
                rtfContentFullSize.Width = Math.Min(bounds.Width, rtfContentFullSize.Width);
            }

            return rtfContentFullSize;
        }

        private BitmapSource CreateImage(IWhiteboardItem whiteboardItem, RegionImageSettings imageSettings, out Rect cloneBounds)
        {
            BitmapSource result;

            using (var copyWidget = _engineeringDocument.CreateCopyWidget())
            {
                var clone = _engineeringDocument.PrepareRegionCloneForImage(whiteboardItem, imageSettings, copyWidget);

                // Bounds are read before the copy widget, and with it the clone, is disposed.
                cloneBounds=VisualTreeHelper.GetDescendantBounds(clone);

                result = ImageUtils.CreateBitmapFromElementUsingScreenDpi(clone);
            }

            return result;
        }
        
        public RtfTree CreateText(IRichTextWithEmbeddedItem richText)
        {
            // Only text with embedded items is cloned; the embedded item count is passed to the
            // converter either way.
            var clone = richText.WhiteboardItems.Any() ? richText.CloneRichText(_engineeringDocument) : richText;

            return RtfHelper.TextboxToRtf(clone, richText.WhiteboardItems.Count);
        }
    }
}
