/*
 * Provides a shared container item manager and converter-annotation queries for whiteboard item
 * containers. Annotated regions come from direct UIElement children flagged by
 * MC14ConversionAnnotation plus the regions reported by children that implement
 * IHasRegionsWithConverterAnnotations.
 */
namespace Valbeza.Controls.Core
{
	using System.Linq;
	using System.Windows;
	using Valbeza.Controls.Core.Serialization;
	using Valbeza.Controls.Core.Whiteboard;
	using Valbeza.Services;

	public static class WhiteboardItemContainerExtensions
	{
		private static IContainerItemManager _itemManager;
		public static IContainerItemManager ItemManager
		{
			get
			{
				// The static cache is shared by all callers and is fetched again from the service
				// registry whenever it is unset or no longer connected.
				if (_itemManager == null || !_itemManager.IsConnected)
				{
					_itemManager = AppServiceRegistry.GetService<IContainerItemManager>();
				}
				return _itemManager;
			}
		}

		public static bool HasRegionsWithConverterAnnotations(this IWhiteboardItemContainer container)
		{
			return
				container
					.WhiteboardItems.OfType<UIElement>()
					.Any(MC14ConversionAnnotation.HasConversionAnnotations) ||
				container
					.WhiteboardItems.OfType<IHasRegionsWithConverterAnnotations>()
					.Any(item => item.HasRegionsWithConverterAnnotations)
			;
		}

		public static System.Collections.Generic.IEnumerable<UIElement> RegionsWithConverterAnnotations(
			this IWhiteboardItemContainer container
		)
		{
			// A child that is both a flagged UIElement and a region provider contributes itself
			// and its own regions.
			return
				container.WhiteboardItems
					.OfType<UIElement>()
					.Where(MC14ConversionAnnotation.HasConversionAnnotations)
					.Concat(
						container.WhiteboardItems
						.OfType<IHasRegionsWithConverterAnnotations>()
						.SelectMany(item => item.RegionsWithConverterAnnotations)
					)
			;
		}
	}
}
