using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Core.IORegions;

namespace Valbeza.Controls.Core
{
	public static class IWhiteboardItemExtension
	{
		/// <summary>
		/// The item as the element that shows it; items are framework elements.
		/// </summary>
		public static FrameworkElement GetFrameworkElement(this IWhiteboardItem item)
		{
			return item as FrameworkElement;
		}

		public static UIElement GetUIElement(this IWhiteboardItem item)
		{
			return item as UIElement;
		}

		public static IEnumerable<T> GetRegionsOfType<T>(this IEnumerable<IWhiteboardItem> items, Func<T, bool> filter = null) where T: class
		{
			return items.SelectMany(item => item.GetRegionsOfType(filter));
		}

		/// <summary>
		/// The item itself comes before its descendants, depth first, and the filter applies at
		/// every level.
		/// </summary>
		public static IEnumerable<T> GetRegionsOfType<T>(this IWhiteboardItem item, Func<T, bool> filter = null) where T: class
		{
			if (item is T itemT)
			{
				if (filter == null || filter(itemT))
				{
					yield return itemT;
				}
			}

			// Items that are not containers end the walk here.
			if (!(item is IWhiteboardItemContainer container))
			{
				yield break;
			}

			foreach (T childT in container.WhiteboardItems.GetRegionsOfType(filter))
			{
				yield return childT;
			}
		}

		/// <summary>
		/// An item without protection can always be selected.
		/// </summary>
		public static bool GetCanSelect(this IWhiteboardItem item)
		{
			var stateOwner = item as IProtectableControl;
			if (stateOwner == null)
			{
				return true;
			}
			return !stateOwner.ProtectionLevel.IsSelectionProtected();
		}

		/// <summary>
		/// Check if the region border is supported when showing input output regions
		/// </summary>
		/// <param name="item">The item to check</param>
		/// <returns>Whether the region border is supported</returns>
		public static bool IsSupportingRegionBorder(this IWhiteboardItem item)
		{
		    return (!(item is IMathboardControl) || item is ICollapsibleAreaControl) && (!(item is IEquationControl equationControl) || !IOTag.IsIOTagged(equationControl as DependencyObject));
		}
	}
}
