/*
 * Splits a worksheet item that crosses page breaks into the real item plus zombie parts built by
 * ZombieCreator, and places each zombie on its own page. Three maps keyed by the real item hold
 * its zombies, its cached collective split offset and the size-changed handlers that keep zombie
 * rects in step with it. Split tears down any earlier split before rebuilding it, while
 * RemoveZombies and Dispose unhook and dispose zombies. Mouse or drag entering a zombie swaps it
 * with the real item, and GetMatchingPart maps an item-space point to the part whose clip covers
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Worksheet;
using static Valbeza.DebugTools;

namespace Valbeza.Controls.Worksheet
{
	internal class WorksheetItemSplitter : IWorksheetItemSplitter
	{
		public static DependencyProperty ContainingPageProperty = DependencyProperty.RegisterAttached(
			"ContainingPage", typeof(IWorksheetPage), typeof(IWorksheetItemSplitter));

		/// <summary>
		/// Supplies Pages and PageLayout; zombies are added to its pages, and it is asked to append
		/// a page when a zombie's index runs past the end.
		/// </summary>
		private readonly IWorksheetPageManager _pageManager;

		public WorksheetItemSplitter (IWorksheetPageManager pageManager)
		{
			_pageManager = pageManager;
		}

		private static IWorksheetItemManager ItemManager
		{
			get	{ return WorksheetViewModel.ItemManager; }
		}

		/// <summary>
		/// Holds only the zombies, not the real item itself; an entry exists only after at least
		/// one zombie is added, and the presence of a key is what IsItemSplit reports.
		/// </summary>
		private readonly IDictionary<IWhiteboardItem, IList<IWhiteboardItemZombie>> 
			_worksheetItemPartsMap = new Dictionary<IWhiteboardItem, IList<IWhiteboardItemZombie>>();

		/// <summary>
		/// Caches GetCollectiveSplitOffsetDiff per item until Split or Dispose removes the entry,
		/// so the next query recomputes it.
		/// </summary>
		private readonly IDictionary<IWhiteboardItem, double> 
			_worksheetItemCollectiveSplitOffsetMap = new Dictionary<IWhiteboardItem, double>();

		/// <summary>
		/// Each zombie registers one handler on the real item; the list keeps them so RemoveZombies
		/// and Dispose can unhook them.
		/// </summary>
		private readonly IDictionary<IWhiteboardItem, IList<WhiteboardItemSizeChangedEventHandler>>
			_itemSizeChangedHandlerMap = new Dictionary<IWhiteboardItem, IList<WhiteboardItemSizeChangedEventHandler>>();

		private IList<IWorksheetPage> Pages
		{
			get	{ return this._pageManager.Pages; }
		}

		private WorksheetPageLayout PageLayout
		{
			get { return this._pageManager.PageLayout; }
		}

		/// <summary>
		/// Returns an empty list for an unsplit item, otherwise the item plus its zombies ordered
		/// by containing page number.
		/// </summary>
		public IList<IWhiteboardItem> GetItemParts(IWhiteboardItem item)
		{
			DevAssert(!ItemManager.GetItemSplitCheckIsRequired(item));

			var itemParts = new List<IWhiteboardItem>();

			if (!_worksheetItemPartsMap.TryGetValue(item, out var zombies))
				return itemParts;

			itemParts.Add(item);
			zombies.Each(itemParts.Add);

			// Parts with no containing page sort as page 0, and List.Sort is not stable, so parts
			// with equal page numbers may come back in any order.
			itemParts.Sort((part1, part2) =>
			{
				int pageIndex1 = 0;
				var page1 = ItemManager.GetContainingPage(part1);
				if (page1 != null)
					pageIndex1 = page1.PageNumber;

				int pageIndex2 = 0;
				var page2 = ItemManager.GetContainingPage(part2);
				if (page2 != null)
					pageIndex2 = page2.PageNumber;

				return pageIndex1.CompareTo(pageIndex2);
			});

			return itemParts;
		}

		public bool IsItemSplit(IWhiteboardItem item)
		{
			DevAssert(!ItemManager.GetItemSplitCheckIsRequired(item));

			return _worksheetItemPartsMap.ContainsKey(item);
		}

		/// <param name="activeZombie">
		/// when the active zombie is not the context zombie, the activeZombie 
		/// will be returned (not committed)
		/// 
		/// when an active zombie is merged with context zombie, activeZombie = null
		/// </param>
		public void Split(IWhiteboardItem item, int pageIndex, 
			out IWhiteboardItemZombie activeZombie, 
			IWorksheetPage? prevItemContainingPage = null)
		{
			var containingPage = Pages[pageIndex];

			_ = prevItemContainingPage;
			// Captured before the swap below and before RemoveZombies set the item's page to null;
			// the end of Split uses it to pick the active zombie.
			prevItemContainingPage = prevItemContainingPage ?? ItemManager.GetContainingPage(item);

			//  Discard the pre-existing zombie on the containingPage (if there is one)
			var matchingZombie = GetItemZombieOnPage(item, containingPage);
			// The swap moves the real item onto the target page and the old zombie into the item's
			// former slot, so RemoveZombies then removes only zombies.
			if (matchingZombie != null)
				ReplaceZombieWithRealItem(matchingZombie); 

			// This also clears the parts entry and resets the item's page and clip, which the
			// assertions below rely on.
			RemoveZombies(item);

			if (_worksheetItemCollectiveSplitOffsetMap.ContainsKey(item))
				_worksheetItemCollectiveSplitOffsetMap.Remove(item);

			// From here on the real item belongs to the target page, and each zombie goes to the
			// index ZombieCreator reports for it.
			ItemManager.SetContainingPage(item, containingPage);

			var zombieCreator = new ZombieCreator(item, pageIndex, this.PageLayout);
			var zombiesForItem = zombieCreator.CreateZombies(out activeZombie);

			DevAssert(!_worksheetItemCollectiveSplitOffsetMap.ContainsKey(item), "SplitOffsetMap got populated prematurely!");
			DevAssert(!_worksheetItemPartsMap.ContainsKey(item), "ItemPartsMap got populated prematurely!");
			zombiesForItem.Each(
				delegate (IWhiteboardItemZombie zombie)
				{
					var zombieIndex = zombieCreator.GetZombiePageIndex(zombie);
					// The zombie is added at its own current location, with no conversion between
					// pages.
					AddItemToPage(zombie, zombieIndex);

					//bind the mouse enter event to try to clean up zombies left over in the wrong location
					ItemManager.HookupMouseEnter(zombie,
						delegate (IWhiteboardItem sender)
						{
							ReplaceZombieWithRealItem(sender as IWhiteboardItemZombie);
						});

					ItemManager.HookupDragEnter(zombie,
						delegate (IWhiteboardItem sender)
						{
							ReplaceZombieWithRealItem(sender as IWhiteboardItemZombie);
						});

					// The handler is hooked on the real item, not the zombie, so any change in the
					// item's size refreshes this zombie's rect.
					var sizeChangedEventRegistration = ItemManager.HookupSizeChanged(
						item, (IWhiteboardItem i, Size size) =>
						{
							zombie.UpdateZombieRect();
						});
					AddSizeChangedHandlerToItemMap(item, sizeChangedEventRegistration);

					AddZombieToPartsMap(item, zombie);
				});
    
			//At this point if there is no "active zombie" we can assume that the 'active' is on the current page, based on the last action of the Split.
			if (activeZombie is null) {
				// Picks the zombie on the item's earlier page, or null if none is there;
				// SingleOrDefault throws if two zombies sit on that page.
				activeZombie = zombiesForItem.SingleOrDefault(z => ReferenceEquals(ItemManager.GetContainingPage(z), prevItemContainingPage));
            }

			if (activeZombie != null)
			{
				//  Leave the active zombie in the foreground.
                ReplaceZombieWithRealItem(activeZombie);
			}
		}

		/// <summary>
		/// For an unsplit item only the item's page and clip are reset.
		/// </summary>
		public void RemoveZombies(IWhiteboardItem item)
		{
			if (_worksheetItemPartsMap.ContainsKey(item))
			{
				GetZombiesForItem(item).Each(zombie =>
				{
					RemoveItemFromContainingPage(zombie);
					UnhookAndDispose(zombie);
				});

				RemoveSizeChangedHandlerFromItemMap(item);
				_worksheetItemPartsMap.Remove(item);
			}

			ItemManager.SetContainingPage(item, null);
			ItemManager.SetItemClipGeometry(item, null);
		}

		/// <summary>
		/// Only one page is appended, so pageIndex may exceed the last index by at most one.
		/// </summary>
		private void AddItemToPage(IWhiteboardItem item, int pageIndex)
		{
			if(DevAssert(pageIndex < Pages.Count).Failed)
				_pageManager.AppendNewPage();

			var page = Pages[pageIndex];
			var location = ItemManager.GetItemLocation(item);
			page.AddItemAtLocation(item, location);
			ItemManager.SetContainingPage(item, page);
		}

		private IList<IWhiteboardItemZombie> GetZombiesForItem(IWhiteboardItem item)
		{
			// A fresh empty list lets callers iterate an unsplit item's zombies without a null
			// check; adding to it registers nothing.
			if (!_worksheetItemPartsMap.TryGetValue(item, out var itemZombies))
				itemZombies = new List<IWhiteboardItemZombie>();
			return itemZombies;
		}

		private static void RemoveItemFromContainingPage (IWhiteboardItem item)
		{
			// Does nothing when the item has no containing page.
			ItemManager.GetContainingPage(item)?.RemoveItem(item);
		}

		public void ReplaceZombieWithRealItem(IWhiteboardItemZombie zombie)
		{
			// The real item and the zombie trade places. Both coordinate conversions run before
			// any page changes, while each still sits on its original page.
			var containingPage = ItemManager.GetContainingPage(zombie);
			var realItemPage = ItemManager.GetContainingPage(zombie.Item);

			// If either one is not on a page, the method returns without changing anything.
			if (AssertNotNull(containingPage, "The zombie page was null").Failed 
				|| AssertNotNull(realItemPage, "The item page was null").Failed)
				return;

			Point locationInItemPage;
			Rect? clipBoundsInItemPage;
			ZombieCreator.ConvertPageLocationAndClipBoundsFromZombieToItem(zombie, out locationInItemPage, out clipBoundsInItemPage);

			Point locationInZombiePage;
			Rect? clipBoundsInZombiePage;
			ZombieCreator.ConvertPageLocationAndClipBoundsFromItemToZombie(zombie, out locationInZombiePage, out clipBoundsInZombiePage);

			//Move the zombie item into the primary containing page
			containingPage.RemoveItem(zombie);
			realItemPage.RemoveItem(zombie.Item);

			containingPage.AddItemAtLocation(zombie.Item, locationInItemPage);
			ItemManager.SetContainingPage(zombie.Item, containingPage);
			// When there are no clip bounds, the clip is cleared instead of being set to a
			// geometry.
			ItemManager.SetItemClipGeometry(zombie.Item, 
				!clipBoundsInItemPage.HasValue 
					? null 
					: new RectangleGeometry(clipBoundsInItemPage.Value));

			realItemPage.AddItemAtLocation(zombie, locationInZombiePage);
			ItemManager.SetContainingPage(zombie, realItemPage);
			ItemManager.SetItemClipGeometry(zombie, 
				!clipBoundsInZombiePage.HasValue 
					? null 
					: new RectangleGeometry(clipBoundsInZombiePage.Value));
		}

		/// <summary>
		/// Returns 0 for items that are not ICustomSplitItem. For custom split items it sums, over
		/// every page break the item crosses, how far GetValidSplitOffset moved the break up from
		/// the raw edge. The result is computed once and cached in the offset map.
		/// </summary>
		public double GetCollectiveSplitOffsetDiff(IWhiteboardItem item, Rect itemBounds, double itemTopOnPage)	
		{
			var splitOffsetDiff = 0.0;
			if (!_worksheetItemCollectiveSplitOffsetMap.ContainsKey(item))
			{
				var customSplit = item as ICustomSplitItem;
				if (customSplit != null)
				{
					Size size = ItemManager.GetRenderSize(item);

					//  If you have a custom split item with the alignment offset, then you need to do
					//  a couple of steps for the purpose of calculating the split...
					//  1)  Identify where the first split will occur, and adjust that by inverting that 
					//  alignment offset to find the edge of the box, that is what we need to send
					//  into the GetValidSplitOffset method.
					//  2)  After we get the valid split offset, we need to reses the alignment offset
					//  based on the height change (because for the Matrix, the SAO property holds the
					//  square root alignment which we need to re-apply after we make our adjustment.

					int intermediateLinesAdded = 0;  // Holder for the ref arg.
					// Gives the first break in item coordinates, shifted by half the gap between
					// bounds height and render height. Example: body 1000, top 900, bounds 300,
					// render 280 gives 1000 - 900 - 10 = 90.
					double testEdge = PageLayout.PageBodyHeight - itemTopOnPage - ((itemBounds.Height - size.Height)/2);
					// Gives the item height left below the first break: with the same numbers, 300
					// - (1000 - 900) = 200.
					double extraItemHeight = itemBounds.Height - (-itemTopOnPage + PageLayout.PageBodyHeight);
					double newTestEdge = customSplit.GetValidSplitOffset(testEdge, PageLayout.PageBodyHeight, ref intermediateLinesAdded);

					// If the valid offset comes back as 80, the break moved up 10, and that 10
					// pushes every later break up too.
					splitOffsetDiff += testEdge - newTestEdge;
					if (extraItemHeight > 0.0)
					{
						// If we have intermidiate lines, then keep checking...
						var pageCounter = 0;
						// The loop ends only once the distances between successive valid breaks
						// add up to the leftover height.
						while (extraItemHeight > 0)
						{
							var lastEdge = newTestEdge;
							// Gives the next break one page body further down, pulled up by the
							// offset lost so far. Example: 900 - 1000 = -100, plus 10 gives -90,
							// so testEdge = 1000 + 90 - 10 = 1080.
							var newSplitEdge = ZombieCreator.RoundLocation(itemTopOnPage - (PageLayout.PageBodyHeight * (pageCounter + 1))) + splitOffsetDiff;
							testEdge = PageLayout.PageBodyHeight - newSplitEdge - ((itemBounds.Height - size.Height) / 2);
							newTestEdge = customSplit.GetValidSplitOffset(testEdge, PageLayout.PageBodyHeight, ref intermediateLinesAdded);

							// Uses up the part of the item that now fits between the previous
							// break and this one.
							extraItemHeight -= newTestEdge - lastEdge;
							splitOffsetDiff += testEdge - newTestEdge;

							pageCounter++;
						}
					}
				}
				// The key can appear here only if a call above re-entered this method for the same
				// item; the newer value is kept and an assertion is raised.
				if (!_worksheetItemCollectiveSplitOffsetMap.ContainsKey(item))
					_worksheetItemCollectiveSplitOffsetMap.Add(item, splitOffsetDiff);
				else
				{
					var oldSplitOffset = _worksheetItemCollectiveSplitOffsetMap[item];
					_worksheetItemCollectiveSplitOffsetMap[item] = splitOffsetDiff;
					FailAssertion("Re-entrancy detected - oldOffset: {0}, newOffset; {1}", oldSplitOffset, splitOffsetDiff);
				}
			}
			else
			{
				splitOffsetDiff = _worksheetItemCollectiveSplitOffsetMap[item];
			}

			return splitOffsetDiff;
		}

		/// <summary>
		/// Walks the parts in page order and returns the first part whose clip bottom lies strictly
		/// below the point. A point above the first part's clip returns that part, a point in a gap
		/// before a later part returns the previous part, and a point past every clip returns the
		/// last part.
		/// </summary>
		public IWhiteboardItem GetMatchingPart(IWhiteboardItem item, Point pt)
		{
			var parts = this.GetItemParts(item).ToList();

			if (DevAssert(parts.IsNotEmpty()).Failed)
				return item;

			// A non-empty parts list always holds a zombie, because entries in the parts map are
			// created only when a zombie is added.
			var firstZombie = parts.OfType<IWhiteboardItemZombie>().First();

			// One converted y, taken through the first zombie, is reused for every zombie part;
			// only the real item is tested with the raw pt.Y.
			var convertedY = ZombieCreator.ConvertYcoordFromItemToZombie(pt.Y, firstZombie);

			IWhiteboardItem returnitem = null;
			foreach (var part in parts)
			{
				var clipBounds = ItemManager.GetItemClipGeometry(part).Bounds;
				var yCoord = ReferenceEquals(part, item) ? pt.Y : convertedY;
				if (ZombieCreator.CompareLocation(yCoord, clipBounds.Top) < 0)
				{
					if (DevAssert(returnitem == null).Failed)
						break;
					returnitem = part;
					break;
				}
				returnitem = part;
				if (ZombieCreator.CompareLocation(yCoord, clipBounds.Bottom) <= 0
					&& ZombieCreator.CompareLocation(yCoord, clipBounds.Bottom) < 0)
				{
					break;
				}
			}

			return returnitem;
		}

		public bool TranslateToRepresentMatchingPartLocation(IWhiteboardItem item, Point ptIn, out Point ptOut)
		{
			ptOut = ptIn;

			// Returns false with ptOut equal to ptIn when the item is not split or the point falls
			// on the real item itself.
			if (!this.IsItemSplit(item))
				return false;
			IWhiteboardItem matchingpart  = this.GetMatchingPart(item, ptIn);
			if (ReferenceEquals(matchingpart, item))
				return false;
			IWhiteboardItemZombie zombie = matchingpart as IWhiteboardItemZombie;
			if (AssertNotNull(zombie).Failed)
				return false;

			IWorksheetPage page = ItemManager.GetContainingPage(zombie);
			if (DevAssert(page != null, "The zombie page was null").Failed)
				return false;

			IWorksheetPage itemPage = ItemManager.GetContainingPage(item);
			if (DevAssert(itemPage != null, "The item page was null").Failed)
				return false;

			// Gives how many pages the zombie sits below the real item.
			int pageIndex = page.PageNumber - itemPage.PageNumber;
			var yCoord = ZombieCreator.ConvertYcoordFromItemToZombie(ptIn.Y, zombie);

			var pres1 = itemPage.PageBody.GetItemLocation(item) + new Vector(0, zombie.ItemVerticalAlignmentOffset);
			var pres2 = page.PageBody.GetItemLocation(zombie) + new Vector(0, zombie.VerticalAlignmentOffset);

			// Stacks pages DisplayHeight apart and measures from the item's aligned top. Example:
			// one page apart, DisplayHeight 1100, item at 900, zombie at 50, zero offsets and
			// yCoord 20 give 1100 - 900 + 50 + 20 = 270.
			ptOut = new Point(ptIn.X,  PageLayout.DisplayHeight * pageIndex - pres1.Y + pres2.Y + yCoord);

			return true;
		}

		public IWhiteboardItemZombie GetItemZombieOnPage(IWhiteboardItem item, IWorksheetPage page)
		{
			// Returns null when the item has no zombie on the page; SingleOrDefault throws if it
			// has several there.
			return GetZombiesForItem(item).SingleOrDefault(z => ReferenceEquals(ItemManager.GetContainingPage(z), page));
		}

		public void Dispose()
		{
			// Unlike RemoveZombies, this does not take zombies off their pages and does not reset
			// the items' page or clip.
			_worksheetItemPartsMap.Values.SelectMany(zombies => zombies).Each(UnhookAndDispose);
			_worksheetItemPartsMap.Clear();
			_itemSizeChangedHandlerMap.Each(pair => DisposeEventHandlers(pair.Key, pair.Value));
			_itemSizeChangedHandlerMap.Clear();
			_worksheetItemCollectiveSplitOffsetMap.Clear();
		}

		public void HideZombies(IWhiteboardItem item, bool clearItemClip)
		{
			// Has no effect for an unsplit item; clearItemClip lets the real item draw unclipped
			// while its zombies are hidden.
			GetZombiesForItem(item).Each(z => z.Hide());
			if (clearItemClip)
				ItemManager.SetItemClipGeometry(item, null);
		}

		public void ShowZombies(IWhiteboardItem item)
		{
			GetZombiesForItem(item).Each(z => z.Show());
		}

		private void AddZombieToPartsMap(IWhiteboardItem item, IWhiteboardItemZombie zombie)
		{
			if (!_worksheetItemPartsMap.TryGetValue(item, out var zombieList))
			{
				zombieList = new List<IWhiteboardItemZombie>();
				_worksheetItemPartsMap.Add(item, zombieList);
			}
			zombieList.Add(zombie);
		}

		private void AddSizeChangedHandlerToItemMap(IWhiteboardItem item, WhiteboardItemSizeChangedEventHandler eventHandler)
		{
			if (!_itemSizeChangedHandlerMap.TryGetValue(item, out var eventHandlerList))
			{
				eventHandlerList = new List<WhiteboardItemSizeChangedEventHandler>();
				_itemSizeChangedHandlerMap.Add(item, eventHandlerList);
			}
			eventHandlerList.Add(eventHandler);
		}

		private void RemoveSizeChangedHandlerFromItemMap(IWhiteboardItem item)
		{
			if (!_itemSizeChangedHandlerMap.TryGetValue(item, out var eventHandlerList))
				return;

			DisposeEventHandlers(item, eventHandlerList);
			_itemSizeChangedHandlerMap.Remove(item);
		}

		private static void DisposeEventHandlers(IWhiteboardItem item, 
			IList<WhiteboardItemSizeChangedEventHandler> eventHandlers)
		{
			// The list is emptied after unhooking, so a handler list that is still referenced
			// cannot unhook the same handler twice.
			eventHandlers.Each(sizeChangedEventHandler =>
				ItemManager.UnhookSizeChanged(item, sizeChangedEventHandler));
			eventHandlers.Clear();
		}

		private static void UnhookAndDispose(IWhiteboardItemZombie zombie)
		{
			// Only the mouse and drag hooks are on the zombie; the size-changed hooks are on the
			// real item and are removed through the handler map.
			ItemManager.UnhookMouseEnter(zombie);
			ItemManager.UnhookDragEnter(zombie);
			zombie.Dispose();
		}
	}
}
