/*
 * Wraps one part of a worksheet item, which is either the item itself or a zombie standing in for
 * it, and reports where that part sits: its left edge, top, heights, clip bounds and page.
 * Locations come from the worksheet item manager in the service registry. The worksheet control
 * supplies the page body height and the ordered list of parts for the item. A zombie is mapped
 * back to its item to find that list, and it adds a y adjustment to the top. The heights compare
 * the part with the first and last entries of the list to decide which corrections apply.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;
using Valbeza.Core;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    public class RegionPartApi
    {
        private readonly IWhiteboardItem _part;
        private readonly WorksheetControl _wrappedWorksheetControl;

        /// <summary>
        /// Fetched from the service registry on every access rather than cached in a field.
        /// </summary>
        private static IWorksheetItemManager ItemManager
        {
            get
            {
                return AppServiceRegistry.GetService<IWorksheetItemManager>();
            }
        }

        public RegionPartApi(IWhiteboardItem part, WorksheetControl worksheet)
        {
            _part = part;
            _wrappedWorksheetControl = worksheet;
        }

        public double Left
        {
            get { return ItemManager.GetItemLocation(_part).X; }
        }

        public double VisibleTop
        {
            get 
            {
                // The top of the part on the page is the item's y plus its vertical alignment
                // offset plus the zombie adjustment. For example, y 40, offset 2 and adjustment
                // -50 give -8, which the check below raises to 0.
                var y = ItemManager.GetItemLocation(_part).Y
                + _part.VerticalAlignmentOffset
                + this.GetAdjustment();

                if (y < 0)
                {
                    y = 0;
                }
                
                return y;
            }
        }

        /// <summary>
        /// For a zombie, this is the zombie's y coordinate for item position 0. For any other part
        /// it is 0.
        /// </summary>
        private double GetAdjustment()
        {
            var zombieItem = _part as IWhiteboardItemZombie;
            if (zombieItem != null)
            {
                return ZombieCreator.ConvertYcoordFromItemToZombie(0, zombieItem);
            }
            return 0;
        }

        /// <summary>
        /// Height of the part's page rectangle after it is intersected with the item's clip
        /// geometry, when there is one.
        /// </summary>
        public double Height
        {
            get { return this.ComputeRectOnPage(clip: true).Height; }
        }

        public double VisibleHeight
        {
            get
            {
                // Starts from the unclipped height. The first part of the item then gains the snap
                // offset's y, and the last part loses it. A single-part item matches the first
                // entry, so it only gains. Middle parts stay unchanged.
                double result = ComputeRectOnPage(clip: false).Height;
                var zombieItem = _part as IWhiteboardItemZombie;
                // A zombie is looked up through the item it stands for, because the parts list
                // belongs to the item.
                IList<IWhiteboardItem> parts = _wrappedWorksheetControl.GetWorksheetItemParts(zombieItem != null ? zombieItem.Item : _part);
                if (_part == parts[0])
                {
                    result += this.SnapToPixelOffset.Y;
                }
                else if (_part == parts[parts.Count - 1])
                {
                    result -= this.SnapToPixelOffset.Y;
                }

                return result;
            }
        }

        public Point SnapToPixelOffset
        {
            get
            {
                var snappableItem = _part as IMaybeHasPointThatSnapsToPixel;
                // The offset is where the snapping helper's render transform moves the origin. It
                // is (0,0) when the part has no helper of that kind.
                var helper = (snappableItem == null) ? null : snappableItem.SnappingHelper as ISnappableItemHelper;
                Point offsetInPixels = (helper == null)
                    ? new Point()
                    : helper.RenderTarget.RenderTransform.Transform(new Point());
                double scale = DocumentAttachedProperties.GetZoom(_part as UIElement);

                // Assume here that the zoom is always set such that the app is displayed at a physically reasonable size.
                Size dpiScale = ImageUtils.DpiScaleForApplication();
                // Debug check only: each offset should stay below the DPI scale times the zoom.
                // For example, with a DPI scale of 1.5 and zoom 1, both coordinates must be under
                // 1.5.
                DebugTools.DevAssert(
                    offsetInPixels.X < dpiScale.Width * scale && offsetInPixels.Y < dpiScale.Height * scale,
                    "xOffset: {0}, xScale: {1} \n yOffset: {2}, yScale: {3}",
                    offsetInPixels.X,
                    dpiScale.Width * scale,
                    offsetInPixels.Y,
                    dpiScale.Height * scale);

                // Need to round the scale to avoid weird values like this: 
                //     Point(0.6565393120292145, 2.9270200584158699)
                return new Point(Math.Round(offsetInPixels.X, 5), Math.Round(offsetInPixels.Y, 5));
            }
        }

        /// <summary>
        /// Builds the part's rectangle on the page. X comes from the item location, the top is the
        /// part's page y plus the top of its descendant bounds, and the bottom is capped at the
        /// page body height.
        /// </summary>
        private Rect ComputeRectOnPage(bool clip)
        {
            Rect descendantBounds = ItemManager.GetDescendantBounds(_part);
            double partYOnPage = ItemManager.GetItemLocation(_part).Y + _part.VerticalAlignmentOffset;
            double y = partYOnPage + descendantBounds.Top;
            Size size = descendantBounds.Size;
            double bottom = Math.Min(y + size.Height, _wrappedWorksheetControl.PageLayout.PageBodyHeight);

            var zombieItem = _part as IWhiteboardItemZombie;
            IList<IWhiteboardItem> parts = _wrappedWorksheetControl.GetWorksheetItemParts(zombieItem != null ? zombieItem.Item : _part);
            // Parts after the first are clamped so they start no higher than the page top, which
            // turns a negative y into 0. The first part may keep a negative y.
            if (_part != parts[0])
            {
                y = Math.Max(y, 0);
            }

            // The height is bottom minus y. For example, y 700 with descendant height 200 on an
            // 800 body caps the bottom at 800 and gives 100.
            Rect result = new Rect(ItemManager.GetItemLocation(_part).X, y, size.Width, bottom - y);
            if (clip)
            {
                Geometry clipGeometry = ItemManager.GetItemClipGeometry(_part);
                if (clipGeometry != null)
                {
                    Rect clipBounds = clipGeometry.Bounds;
                    // Clip bounds are relative to the part, so they are shifted down by the part's
                    // page y, without the descendant top, before the intersection. No overlap
                    // leaves Rect.Empty.
                    clipBounds.Offset(new Vector(0, partYOnPage));
                    result.Intersect(clipBounds);
                }
            }

            return result;
        }

        /// <summary>
        /// Clip bounds in the part's own coordinates, without the page shift used above, or
        /// Rect.Empty when there is no clip geometry.
        /// </summary>
        public Rect ClipBounds
        {
            get
            {
                Geometry clipGeometry = ItemManager.GetItemClipGeometry(_part);
                if (clipGeometry == null)
                {
                    return Rect.Empty;
                }

                return clipGeometry.Bounds;
            }
        }

        /// <summary>
        /// Page number of the page that contains the part, or -1 when the item manager finds no
        /// such page.
        /// </summary>
        public int Page
        {
            get
            {
                var page = ItemManager.GetContainingPage(_part);
                if (page != null)
                {
                    return page.PageNumber;
                }
                return -1;
            }
        }

        /// <summary>
        /// True when the part is a zombie standing in for an item rather than the item itself.
        /// </summary>
        public bool IsZombie()
        {
            return _part is IWhiteboardItemZombie;
        }
    }
}
