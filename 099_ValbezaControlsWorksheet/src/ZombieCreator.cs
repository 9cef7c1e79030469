/*
 * Splits one whiteboard item that runs past its page body into pieces, one per page it touches.
 * The item stays on its own page, clipped to that page. Zombies are created for earlier and later
 * pages, each placed so the item's content lines up with the page edges and clipped to its page.
 * CreateZombies works in a fixed order: it resets state and computes shared horizontal values,
 * creates zombies above, clips the item, creates zombies below, then stretches the first and last
 * clips. A shared CreateZombiesData carries a running offset and a line hint through every stage.
 * When an ICustomSplitItem moves a split point, all later pieces shift by the same amount. Static
 * helpers convert between item space and zombie space, whose origin sits at ItemBounds' top-left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Services;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    ///     Handles the creation of zombie items for an item, if required
    /// </summary>
    public class ZombieCreator
    {
        /// <summary>
        /// Static so the static conversion helpers can reach the same manager.
        /// </summary>
        private static IWorksheetItemManager ItemManager
        {
            get { return WorksheetViewModel.ItemManager; }
        }

        private int PageIndex { get; set; }
        private IWhiteboardItem Item { get; set; }
        /// <summary>
        /// Fetched on first use and never cleared, so every later calculation in this creator uses
        /// the same bounds.
        /// </summary>
        private Rect? _itemBounds;

        private Rect ItemBounds
        {
            get
            {
                // Assigns the nullable cache inside the expression, then unwraps it.
                return _itemBounds ?? (_itemBounds = ItemManager.GetDescendantBounds(Item)).Value;
            }
        }

        private Size? _itemSize;

        private Size ItemSize
        {
            get
            {
                return _itemSize ?? (_itemSize = ItemManager.GetRenderSize(Item)).Value;
            }
        }

        private double PageBodyHeight
        {
            // Used as the vertical pitch of pages in all split math, including the page-relative
            // position of the item.
            get { return _pageLayout.PageBodyHeight; }
        }

        private readonly WorksheetPageLayout _pageLayout;
        /// <summary>
        /// Cleared at the start of each CreateZombies. The key count before and after each stage
        /// tells how many zombies that stage added.
        /// </summary>
        private readonly IDictionary<IWhiteboardItemZombie, int> _zombiePageIndexMap =
            new Dictionary<IWhiteboardItemZombie, int>();

        public ZombieCreator(IWhiteboardItem item, int pageIndex, WorksheetPageLayout pageLayout)
        {
            Item = item;
            PageIndex = pageIndex;
            _pageLayout = pageLayout;
        }

        /// <summary>
        /// Rounds a location offset.
        /// </summary>
        public static double RoundLocation(double value)
        {
            // Rounding to five decimals removes floating-point noise; for example, 0.1 + 0.2
            // becomes 0.3.
            return Math.Round(value, 5);
        }

        /// <summary>
        /// Compares two location offsets.
        /// </summary>
        public static int CompareLocation(double value1, double value2)
        {
            // Values that agree to five decimals compare equal; for example, 1.000000001 against
            // 1.0 gives 0.
            var roundedValue1 = RoundLocation(value1);
            var roundedValue2 = RoundLocation(value2);

            if (roundedValue1 != roundedValue2)
            {
                return roundedValue1 > roundedValue2 ? 1 : -1;
            }
            return 0;
        }

        /// <summary>
        /// Creates zombies for the item for which this creator was instantiated.
        /// </summary>
        /// <param name="activeZombie">The zombie representing the active portion of the original item.</param>
        /// <returns>The zombies that were created.</returns>
        public ICollection<IWhiteboardItemZombie> CreateZombies(out IWhiteboardItemZombie activeZombie)
        {
            #region Description
            //
            // This function creates one or more zombies for the item that's passed in (this.Item).  We'll call this "Item".
            //
            // This process works in the following stages that identify the relationship between the portion of Item
            // located on its own page, and any portions of Item that extend onto other pages (and their respective zombies):
            //
            // (1) A zombie is created for any portion of Item that's located above the page containing Item itself.
            //     If Item extends across more than one page above Item's page, zombies will be created for each
            //     portion of Item whose location falls on a preceding page.
            //
            // (2) A clip geometry is created for Item so that only the portion of Item located on Item's own page is visible.
            //
            // (3) A zombie is created for each page below Item's page on which more of Item resides.
            //
            // (4) Each zombie gets a clip geometry so that it only shows the portion of Item that resides on its page.
            #endregion Description

            DebugTools.DevAssert(ItemBounds.Left <= 0 && ItemBounds.Right >= ItemSize.Width && ItemBounds.Top <= 0 && ItemBounds.Bottom >= ItemSize.Height, null);

            // Removes any earlier split of this item, so the new clips are built from scratch.
            _zombiePageIndexMap.Clear();
            ItemManager.SetItemClipGeometry(Item, null);

            // Stores the item bounds' top-left relative to the top of the item's page.
            var data = new CreateZombiesData { ItemBoundsTopLeft = GetItemBoundsTopLeftRelativeToItemPage(ItemBounds) };

            // Since ItemBoundsLeft is worksheet X plus ItemBounds.Left, this reduces to
            // -(worksheet X + left margin). With X 30 and margin 20, the clip starts at -50 in
            // item space.
            data.ItemClipLeft = ItemBounds.Left - (data.ItemBoundsLeft + _pageLayout.PageMargin.Left);
            // The same left edge in zombie space; with ItemBounds.Left -5, -50 becomes -45.
            data.ZombieClipLeft = ConvertXcoordFromItemToZombie(data.ItemClipLeft);
            // The clip's right edge lands at ItemBounds.Right plus one page width, so horizontal
            // clipping stays outside the item's content.
            data.ItemClipWidth = ItemBounds.Right - data.ItemClipLeft + _pageLayout.PageWidth;
            data.ZombieClipWidth = ConvertXcoordFromItemToZombie(ItemBounds.Right) - data.ZombieClipLeft + _pageLayout.PageWidth;

            // Every zombie shares this X, the item's bounds-left on its page.
            data.ZombieXLocation = RoundLocation(data.ItemBoundsLeft);

            // Null for plain items, which are split at the crude page-boundary offsets.
            var customSplitItem = Item as ICustomSplitItem;

            CreateZombiesAboveItemPage(data, customSplitItem);

            // Snapshot taken before the later stages add zombies below.
            int numZombiesCreatedAbove = _zombiePageIndexMap.Keys.Count;

            UpdateItemClipAndOffset(data, customSplitItem);

            // Only zombies below the item's page can become the active zombie.
            activeZombie = CreateZombiesBelowItemPage(data, customSplitItem);

            var allZombies = _zombiePageIndexMap.Keys;
            var numZombiesCreatedBelow = allZombies.Count - numZombiesCreatedAbove;

            DebugTools.DevAssert(numZombiesCreatedBelow + numZombiesCreatedAbove > 0 || (PageIndex == 0 && data.ItemBoundsTop < 0.0 &&
                data.ItemBoundsTop + ItemBounds.Height <= PageBodyHeight), null);

            // Both the first and the last piece get their clips stretched by two page heights.
            const int numPrevPagesToClip = 2;

            var offsetClipAmount = (_pageLayout.PageHeight * numPrevPagesToClip);

            // The top is not stretched when the topmost piece is on page 0 and starts above the
            // page top. That piece is either the first zombie on page 0 with a negative Y, or the
            // item itself with no zombies above.
            if (!((numZombiesCreatedAbove > 0 && GetZombiePageIndex(allZombies.First()) == 0 && ItemManager.GetItemLocation(allZombies.First()).Y < 0) ||
                (numZombiesCreatedAbove == 0 && PageIndex == 0 && data.ItemBoundsTop < 0)))
            {
                // Extends the clip upward by moving its top up and adding the same height.
                var itemOrFirstZombie = numZombiesCreatedAbove > 0 ? allZombies.First() : Item;

                var itemClipBounds = ItemManager.GetItemClipGeometry(itemOrFirstZombie).Bounds;

                ItemManager.SetItemClipGeometry(itemOrFirstZombie,
                    new RectangleGeometry(new Rect(itemClipBounds.Left, itemClipBounds.Top - offsetClipAmount, itemClipBounds.Width, itemClipBounds.Height + offsetClipAmount)));
            }

            // Extends the bottom of the lowest piece, which is the last zombie below or the item
            // when none were added below.
            var lastZombieOrItem = numZombiesCreatedBelow > 0 ? allZombies.Last() : Item;
            var lastZombieOrItemClip = ItemManager.GetItemClipGeometry(lastZombieOrItem).Bounds;

            ItemManager.SetItemClipGeometry(lastZombieOrItem, new RectangleGeometry(
                new Rect(lastZombieOrItemClip.Left, lastZombieOrItemClip.Top, lastZombieOrItemClip.Width, lastZombieOrItemClip.Height + offsetClipAmount)));

            // Returns the map's key collection.
            return _zombiePageIndexMap.Keys;
        }

        private void CreateZombiesAboveItemPage(CreateZombiesData data, ICustomSplitItem customSplitItem)
        {
            // A non-negative top means the item starts inside its page, so there is nothing above
            // it.
            if (data.ItemBoundsTop >= 0)
            {
                return;
            }

            // The number of pages above is ceil(-top / body height). For top -250, body 200 and
            // PageIndex 3, that gives ceil(1.25) = 2, so the first page is 1 and numZombies is 2.
            var firstZombiePageIndex = (int)(PageIndex - Math.Ceiling(-data.ItemBoundsTop / PageBodyHeight));
            var numZombies = PageIndex - firstZombiePageIndex;

            numZombies.Times(i =>
            {
                var nZombie = firstZombiePageIndex + i;
                // Pages before page 0 are skipped; for PageIndex 0 with a negative top, the
                // computed first page is -1.
                if (nZombie < 0)
                {
                    return;
                }

                // Moves the item top down by (numZombies - i) body heights. With top -250, body
                // 200 and zero offset, the zombie on page 1 sits at Y 150 and the one on page 2 at
                // Y -50.
                var zombieBounds = new Point(data.ZombieXLocation, PageBodyHeight * (numZombies - i) + data.ItemBoundsTop + data.CollectiveClipOffset);

                var zombie = CreateZombie(zombieBounds, nZombie);

                // The page body bottom, measured from the zombie top, in item space. For the
                // page-1 zombie, 200 - 150 = 50 zombie units, then ItemBounds.Top is added.
                var itemClipOffset = ConvertYcoordFromZombieToItem(PageBodyHeight - zombieBounds.Y);

                // Non-positive offsets (after rounding) are clamped to 0.
                if (CompareLocation(itemClipOffset, 0) <= 0)
                {
                    itemClipOffset = 0;
                }

                // A custom split item may return a different split offset. LineNumberHint is
                // passed by ref so the next call continues from it.
                var adjustedItemClipOffset = customSplitItem == null ? itemClipOffset :
                        customSplitItem.GetValidSplitOffset(itemClipOffset, PageBodyHeight, ref data.LineNumberHint);

                // If the crude offset is 50 and the adjusted one is 40, 10 units move to the next
                // piece, so later tops shift down by 10.
                data.CollectiveClipOffset += itemClipOffset - adjustedItemClipOffset;
                // A zombie starting above its page top hides that part, because the previous page
                // shows it; at Y -50 the clip starts at 50.
                var zombieClipOffset = zombieBounds.Y > 0 ? 0 : -zombieBounds.Y;
                var zombieClipBoundsBottom = ConvertYcoordFromItemToZombie(adjustedItemClipOffset);

                ItemManager.SetItemClipGeometry(zombie, new RectangleGeometry(new Rect(data.ZombieClipLeft, zombieClipOffset,
                                                                     data.ZombieClipWidth, zombieClipBoundsBottom - zombieClipOffset)));
            });
        }

        private void UpdateItemClipAndOffset(CreateZombiesData data, ICustomSplitItem customSplitItem)
        {
            // Asserts that, in rounded terms, no offset has accumulated at this point.
            DebugTools.DevAssert(CompareLocation(data.CollectiveClipOffset, 0) == 0, null);

            var itemBoundsTopLeftRelativeToItemPage = data.ItemBoundsTop + data.CollectiveClipOffset;
            var itemBoundsBottomLeftRelativeToItemPage = itemBoundsTopLeftRelativeToItemPage + ItemBounds.Height;
            // The height of the part on the item's own page, converted to item space. With top
            // -50, height 300 and body 200, it is min(250, 200) - (-50) = 250 zombie units.
            var itemClipCrudeOffset = ConvertYcoordFromZombieToItem(Math.Min(itemBoundsBottomLeftRelativeToItemPage, PageBodyHeight)
                                                                        - itemBoundsTopLeftRelativeToItemPage);

            var adjustedItemClipOffset = customSplitItem == null ? itemClipCrudeOffset :
                customSplitItem.GetValidSplitOffset(itemClipCrudeOffset, PageBodyHeight, ref data.LineNumberHint);

            data.CollectiveClipOffset += itemClipCrudeOffset - adjustedItemClipOffset;

            // The clip top is ItemBounds.Top when the item starts on its page. Otherwise it moves
            // down past the part shown above; with top -50, that is ItemBounds.Top + 50.
            var itemTopOffsetBelow = ItemBounds.Top + (itemBoundsTopLeftRelativeToItemPage > 0 ? 0 : -itemBoundsTopLeftRelativeToItemPage);

            // Clip height runs from that top to the adjusted split offset.
            ItemManager.SetItemClipGeometry(Item, new RectangleGeometry(new Rect(data.ItemClipLeft, itemTopOffsetBelow,
                data.ItemClipWidth, adjustedItemClipOffset - itemTopOffsetBelow)));
        }

        private IWhiteboardItemZombie CreateZombiesBelowItemPage(CreateZombiesData data, ICustomSplitItem customSplitItem)
        {
            IWhiteboardItemZombie activeZombie = null;

            // The active child's Y inside a container item. When it stays null, the lifted
            // comparisons below are false, so no zombie becomes active.
            double? itemVVisibleWhiteboardItemLocation = null;
            var containerItemOrDescendant = Item as IWhiteboardItemContainer;
            if (containerItemOrDescendant != null && containerItemOrDescendant.ActiveItem != null)
            {
                var point = containerItemOrDescendant.ContainerItemManager.TranslatePoint(containerItemOrDescendant.ActiveItem,
                    containerItemOrDescendant, new Point());
                itemVVisibleWhiteboardItemLocation = point.Y;
            }
            
            // The item top moved up by n body heights, rounded, plus the running offset from
            // earlier splits.
            double GetZombieTop(int nZombie)
                => RoundLocation(data.ItemBoundsTop - PageBodyHeight * nZombie) + data.CollectiveClipOffset;

            double GetZombieBottom(int nZombie) => GetZombieTop(nZombie) + ItemBounds.Height;
            // A page gets a zombie only while the item's bottom still lies below that page's top.
            bool CanCreateZombieBelowItemPage(int nZombie) => GetZombieBottom(nZombie) > 0;

            // Returns null when the item does not reach the next page.
            if (!CanCreateZombieBelowItemPage(1))
            {
                return null;
            }

            // With top -50, height 300, body 200 and zero offset: n=1 gives top -250 and bottom
            // 50, so a zombie is created. n=2 gives bottom -150, so the loop stops.
            for (var nZombie = 1; CanCreateZombieBelowItemPage(nZombie); nZombie++)
            {
                var zombieTop = GetZombieTop(nZombie);
                var zombieLocation = new Point(data.ZombieXLocation, zombieTop);
                var zombie = CreateZombie(zombieLocation, PageIndex + nZombie);
                // For n=1 in that example, min(50, 200) - (-250) = 300 zombie units, then
                // converted to item space.
                var itemClipCrudeOffset = ConvertYcoordFromZombieToItem(Math.Min(GetZombieBottom(nZombie), PageBodyHeight) - zombieTop);

                var adjustedItemClipOffset = customSplitItem == null ? itemClipCrudeOffset :
                        customSplitItem.GetValidSplitOffset(itemClipCrudeOffset, PageBodyHeight, ref data.LineNumberHint);

                var zombieClipLocationAdjustedTop = ConvertYcoordFromItemToZombie(adjustedItemClipOffset);

                // Hides the part already shown on earlier pages.
                var zombieClipTop = zombieTop > 0 ? 0 : -zombieTop;

                ItemManager.SetItemClipGeometry(zombie, new RectangleGeometry(new Rect(data.ZombieClipLeft, zombieClipTop, data.ZombieClipWidth, 
                    zombieClipLocationAdjustedTop - zombieClipTop)));

                // Updated after this zombie's clip is set, so the shift applies from the next
                // zombie on.
                data.CollectiveClipOffset += itemClipCrudeOffset - adjustedItemClipOffset;

                // The first zombie whose clip range [top, adjusted bottom) contains the active
                // child's Y becomes the active zombie.
                if (activeZombie == null &&
                    itemVVisibleWhiteboardItemLocation >= zombieClipTop &&
                    itemVVisibleWhiteboardItemLocation < zombieClipLocationAdjustedTop)
                {
                    activeZombie = zombie;
                }
            }
            return activeZombie;
        }

        private Point GetItemBoundsTopLeftRelativeToItemPage(Rect itemBounds)
        {
            return GetItemBoundsTopLeftRelativeToItemPage(Item, itemBounds, PageBodyHeight, PageIndex);
        }

        public static Point GetItemBoundsTopLeftRelativeToItemPage(
            IWhiteboardItem item, Rect itemBounds, double pageHeight, int pageIndex)
        {
            var itemWorksheetLocation = ItemManager.GetItemWorksheetLocation(item);
            // Y is worksheet Y minus the heights of earlier pages, plus the alignment offset and
            // ItemBounds.Top. X is worksheet X plus ItemBounds.Left. For example, worksheet Y 450,
            // page height 200, page 2, offset 0 and Top -10 gives 40.
            var itemBoundsTopRelativeToItemPage = itemWorksheetLocation.Y - pageHeight * pageIndex +
                                                item.VerticalAlignmentOffset + itemBounds.Top;
            
            return new Point(itemWorksheetLocation.X + itemBounds.Left, itemBoundsTopRelativeToItemPage);
        }

        /// <summary>
        /// Convert a zombie's page location and clip geometry from zombie space to item space.
        /// This will yield an item page location and clip geometry that represents what the zombie
        /// looked like before it became part of a page stack or new page was created (as with section break).
        /// </summary>
        /// <param name="zombie">The zombie to convert.</param>
        /// <param name="itemPageLocation">New page location in item space.</param>
        /// <param name="itemClipBounds">New clip bounds in item space.</param>
        public static void ConvertPageLocationAndClipBoundsFromZombieToItem(IWhiteboardItemZombie zombie,
            out Point itemPageLocation, out Rect? itemClipBounds)
        {
            ConvertPageLocationAndClipBoundsFromTo(zombie, false, out itemPageLocation, out itemClipBounds);
        }

        /// <summary>
        /// Convert an item's page location and clip geometry from item space to zombie space.
        /// </summary>
        /// <param name="zombie">The zombie to convert.</param>
        /// <param name="zombiePageLocation">New page location in zombie space.</param>
        /// <param name="zombieClipBounds">New clip bounds in zombie space.</param>
        public static void ConvertPageLocationAndClipBoundsFromItemToZombie(IWhiteboardItemZombie zombie,
            out Point zombiePageLocation, out Rect? zombieClipBounds)
        {
            ConvertPageLocationAndClipBoundsFromTo(zombie, true, out zombiePageLocation, out zombieClipBounds);
        }

        public static Point ConvertPointFromZombieToItem(Point pt, IWhiteboardItemZombie zombie)
        {
            return ConvertPointFromTo(pt, zombie, false);
        }

        public static Point ConvertPointFromItemToZombie(Point pt, IWhiteboardItemZombie zombie)
        {
            return ConvertPointFromTo(pt, zombie, true);
        }

        /// <summary>
        /// Uses the item bounds stored on the zombie, so it works without a creator instance.
        /// </summary>
        public static double ConvertYcoordFromItemToZombie(double offset, IWhiteboardItemZombie zombie)
        {
            return ConvertYcoordFromTo(offset, zombie.ItemBounds, true);
        }

        private static double ConvertYcoordFromTo(double offset, Rect itemBounds, bool fromItemToZombie)
        {
            // Item to zombie subtracts ItemBounds.Top, and zombie to item adds it. With Top -10,
            // item Y 0 is zombie Y 10.
            return !fromItemToZombie ? offset + itemBounds.Top
                                     : offset - itemBounds.Top;
        }

        private double ConvertYcoordFromZombieToItem(double offset)
        {
            return ConvertYcoordFromTo(offset, ItemBounds, false);
        }

        private double ConvertYcoordFromItemToZombie(double offset)
        {
            return ConvertYcoordFromTo(offset, ItemBounds, true);
        }

        private static double ConvertXcoordFromTo(double offset, Rect itemBounds, bool fromItemToZombie)
        {
            // The horizontal counterpart, using ItemBounds.Left.
            return !fromItemToZombie ? offset + itemBounds.Left
                                     : offset - itemBounds.Left;
        }

        private double ConvertXcoordFromItemToZombie(double xCoord)
        {
            return ConvertXcoordFromTo(xCoord, ItemBounds, true);
        }

        private static Point ConvertPointFromTo(Point pt, IWhiteboardItemZombie zombie, bool fromItemToZombie)
        {
            return new Point(ConvertXcoordFromTo(pt.X, zombie.ItemBounds, fromItemToZombie),
                ConvertYcoordFromTo(pt.Y, zombie.ItemBounds, fromItemToZombie));
        }

        private static void ConvertPageLocationAndClipBoundsFromTo(IWhiteboardItemZombie zombie, bool fromItemToZombie,
            out Point targetPageLocation, out Rect? targetClipBounds)
        {
            // Adds the source's alignment offset to its location, then adds (0, -target offset)
            // converted in the opposite direction. For an item at (100, 400), offset 3 and bounds
            // (-5, -10), the zombie lands at (95, 393); the reverse gives back (100, 400).
            double sourceItemVerticalAlignmentOffset, targetItemVerticalAlignmentOffset;
            Point sourcePageLocation;
            Geometry sourceClipGeometry;

            if (fromItemToZombie)
            {
                sourceItemVerticalAlignmentOffset = zombie.ItemVerticalAlignmentOffset;
                targetItemVerticalAlignmentOffset = zombie.VerticalAlignmentOffset;
                sourcePageLocation = ItemManager.GetItemLocation(zombie.Item);
                sourceClipGeometry = ItemManager.GetItemClipGeometry(zombie.Item);
            }
            else
            {
                sourceItemVerticalAlignmentOffset = zombie.VerticalAlignmentOffset;
                targetItemVerticalAlignmentOffset = zombie.ItemVerticalAlignmentOffset;
                sourcePageLocation = ItemManager.GetItemLocation(zombie);
                sourceClipGeometry = ItemManager.GetItemClipGeometry(zombie);
            }

            var sourcePoint = new Point(sourcePageLocation.X, sourcePageLocation.Y + sourceItemVerticalAlignmentOffset);
            var targetPoint = ConvertPointFromTo(new Point(0, -targetItemVerticalAlignmentOffset), zombie, !fromItemToZombie);

            targetPageLocation = sourcePoint + (Vector)targetPoint;
            // The clip keeps its size, and only its top-left is converted; with no source clip,
            // the result is null.
            if (sourceClipGeometry != null)
            {
                var sourceClipBounds = sourceClipGeometry.Bounds;
                targetClipBounds = new Rect(ConvertPointFromTo(sourceClipBounds.TopLeft, zombie, fromItemToZombie), sourceClipBounds.Size);
            }
            else
            {
                targetClipBounds = null;
            }
        }

        private IWhiteboardItemZombie CreateZombie(Point zombieLocation, int zombiePageIndex)
        {
            // Bounds, size and alignment offset are copied before the zombie is placed. The zombie
            // needs ItemBounds when it later rebuilds its picture.
            var zombie = WorksheetViewModel.ControlCreator.CreateWhiteboardItemZombie(Item);
            zombie.ItemBounds = ItemBounds;
            zombie.ItemSize = ItemSize;
            zombie.ItemVerticalAlignmentOffset = Item.VerticalAlignmentOffset;
            ItemManager.SetItemLocation(zombie, zombieLocation);
            // Dictionary.Add throws if the same zombie is added twice.
            _zombiePageIndexMap.Add(zombie, zombiePageIndex);
            return zombie;
        }

        public int GetZombiePageIndex(IWhiteboardItemZombie zombie)
        {
            // The dictionary indexer throws KeyNotFoundException for a zombie not created since
            // the last CreateZombies.
            return _zombiePageIndexMap[zombie];
        }

        private class CreateZombiesData
        {
            public Point ItemBoundsTopLeft { get; set; }
            public double ItemBoundsTop { get { return ItemBoundsTopLeft.Y; } }
            public double ItemBoundsLeft { get { return ItemBoundsTopLeft.X; } }
            public double ItemClipLeft { get; set; }
            public double ZombieClipLeft { get; set; }
            public double ItemClipWidth { get; set; }
            public double ZombieClipWidth { get; set; }
            public double ZombieXLocation { get; set; }
            /// <summary>
            /// The running sum of (crude - adjusted) split offsets across all stages, which pushes
            /// later pieces down.
            /// </summary>
            public double CollectiveClipOffset { get; set; }
            /// <summary>
            /// A field rather than a property, so it can be passed by ref to GetValidSplitOffset.
            /// </summary>
            public int LineNumberHint;
        }
    }
}
