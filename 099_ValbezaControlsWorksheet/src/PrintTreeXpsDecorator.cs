/*
 * Names the visual tree of printed pages before XPS output. Each page's body, header and footer
 * gets a fixed name. Each whiteboard item is then named recursively from its part, index path,
 * type name and rectangle. Afterwards each adorner inside the part is named from the item it
 * adorns. The work runs only when both the caller's flag and CanEnrichPrintingTree are true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Wpf;
using Valbeza.Services;
using CalculationCore = Valbeza.Calculation.Core;

namespace Valbeza.Controls.Worksheet
{
	public static class PrintTreeXpsDecorator
	{
		private static IWhiteboardItemManager _whiteboardItemMgr;
		private static IWhiteboardItemManager ItemManager
		{
			get
			{
				// The cached manager is replaced from the service registry when missing or no
				// longer connected.
				if (_whiteboardItemMgr == null || !_whiteboardItemMgr.IsConnected)
				{
					_whiteboardItemMgr = AppServiceRegistry.GetService<IWhiteboardItemManager>();
				}

				return _whiteboardItemMgr;
			}
		}

		public static bool CanEnrichPrintingTree { get; set; }

		public static void EnrichPrintingTree(
			IEnumerable<Worksheet.Printing.IPageSnapshot> pages, bool shouldEnrich)
		{
			// Both the per-call flag and the static switch must be on; otherwise the pages are
			// left untouched.
			if (!shouldEnrich || !CanEnrichPrintingTree)
			{
				return;
			}

			DebugTools.LogData("PrintTreeXpsDecorator.EnrichPrintingTree: Enter");
			foreach (var page in pages)
			{
				EnrichPagePart(page.PageBody, "PageBody");
				EnrichPagePart(page.Header, "Header");
				EnrichPagePart(page.Footer, "Footer");
			}
		}

		private static void EnrichPagePart(
			IWhiteboardControl pagePart, string name)
		{
			DebugTools.LogData("PrintTreeXpsDecorator.EnrichPagePart(" + name + "): Enter");

			var frameworkElementPart = pagePart as FrameworkElement;
			if (DebugTools.AssertNotNull(frameworkElementPart).Passed)
			{
				frameworkElementPart.Name = name;
			}

			// Example: for the page body the prefix is "PageBody_Region", so the first top-level
			// item is named like "PageBody_Region_0_TypeName_pos_..._sz_...".
			var regionPrefix = NameBuilderHelper.Combine(name, "Region");

			pagePart.WhiteboardItems.EachWithIndex((index, item) =>
				RecursiveSetItemsName(item, index, frameworkElementPart, regionPrefix));

			ProcessAddorners(frameworkElementPart);
		}


		private static void RecursiveSetItemsName(
			IWhiteboardItem childItem, int index, UIElement parent, string prefix)
		{
			// Extends the index path, so child 2 of region 0 gets the prefix
			// "PageBody_Region_0_2".
			var nestedPrefix = NameBuilderHelper.Combine(prefix, index);

			var uiEClone = childItem as UIElement;// Can be null if childItem is not a UIElement

			var itemRect = GetItemRectForPrint(childItem, parent);

			var pgControl = childItem as OleObjectControl;
			// OLE objects with a non-empty class id add it to the name as 32 hex digits without
			// hyphens.
			var excelClassId = pgControl != null ? pgControl.View.ClassId : Guid.Empty;
			var nameForItem = excelClassId != Guid.Empty 
				? NameBuilderHelper.Combine(nestedPrefix, childItem.GetType().Name, excelClassId.ToString("N"), itemRect)
				: NameBuilderHelper.Combine(nestedPrefix, childItem.GetType().Name, itemRect);

			ItemManager.SetItemName(childItem, nameForItem);

			IEnumerable<IWhiteboardItem> enumerableChild = null;

			// Children come from a whiteboard container's own items, or, for calculatable
			// containers, from its visual descendants; those children are measured against this
			// item as their parent.
			if (childItem is IWhiteboardItemContainer)
			{
				enumerableChild = (childItem as IWhiteboardItemContainer).WhiteboardItems;
			}
			else if (childItem is CalculationCore.ICalculatableContainer 
				&& DebugTools.AssertNotNull(uiEClone).Passed)
			{
				enumerableChild = uiEClone.GetDescendantsOfType<IWhiteboardItem>();
			}

			if (enumerableChild.IsNotEmpty())
			{
				enumerableChild.EachWithIndex((idx, item) =>
					RecursiveSetItemsName(item, idx, uiEClone, nestedPrefix));
			}
		}

		private static Rect GetItemRectForPrint(IWhiteboardItem clone, UIElement parent)
		{
			// Stays Rect.Empty when the parent is neither a whiteboard control nor a calculatable
			// container.
			var itemRect = Rect.Empty;

			if (DebugTools.AssertNotNull(parent).Failed)
			{
				return itemRect;
			}

			if (parent is IWhiteboardControl)
			{
				itemRect = ItemManager.GetItemRect(clone);
			}
			else if (parent is CalculationCore.ICalculatableContainer 
				&& clone is UIElement)
			{
				var cloneParent = (UIElement)clone;
				// Inside a calculatable container the rect is the child's offset from that
				// container plus its render size.
				Point locationOffset = 
					cloneParent.TransformToAncestor(parent).Transform(new Point(0, 0));
				itemRect = new Rect(locationOffset, cloneParent.RenderSize);
			}

			return itemRect;
		}

		[SuppressMessage(
			"/Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Logical grouping.")]
		private static void ProcessAddorners(FrameworkElement rootElement)
		{
			// Collects adorners from the adorner layers of all AdornerDecorators below the part;
			// their list position becomes part of the name.
			var adorners = rootElement.GetDescendantsOfType<AdornerDecorator>(true)
				.SelectMany(decorator => decorator.AdornerLayer.GetDescendantsOfType<Adorner>(true))
				.ToList();

			if (adorners.IsNullOrEmpty())
			{
				return;
			}

			for (var i = 0; i < adorners.Count; i++)
			{
				var adorner = adorners[i];
				string parentName = "";
				var size = Rect.Empty;

				// Determine whether we are adorning an item. There will be cases where the adorner being
				// processed is not for an item. That's OK so we do a check for a null IWhiteboardItem.
				var itemParent = adorner.AdornedElement.TryFindAncestorIncludingSelf<IWhiteboardItem>(false);
				// Adorners not on an item keep an empty parent name and Rect.Empty, giving names
				// that start "_Adorner_" plus the index.
				if (DebugTools.AssertNotNull(itemParent).Passed)
				{
					// Get the name of the item being adorned.
					parentName = ItemManager.GetItemName(itemParent);

					if (DebugTools.DevAssert(parentName.IsNotEmpty()).Passed)
					{
						// Strip out the width and height. These are irrelevant for this case and will only cause the
						// XML image comparison test to fail due to unnecessary differences between XPS dumps.
						parentName = NameBuilderHelper.StripDimensionsFromName(parentName);
					}

					// Left and top of the adorner (relative to the item being adorned).
					var itemUIElementParent = itemParent as UIElement;
					if (DebugTools.AssertNotNull(itemUIElementParent).Passed)
					{
						// The adorner's rect is measured relative to the adorned item, not the
						// page part.
						var transform = adorner.TransformToVisual(itemUIElementParent);
						size = new Rect(
							transform.Transform(new Point(0, 0)), 
							adorner.RenderSize);
					}
				}

				var adornerName =
					NameBuilderHelper.Combine(parentName, "Adorner", i, size);

				adorner.Name = adornerName;
			}
		}
	}
}
