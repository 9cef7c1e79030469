/*
 * Gives whiteboard containers a shared, lazily fetched item manager. It also offers queries for
 * child regions that carry converter annotations, whether a child element has them directly or a
 * child reports nested ones.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Services;


namespace Valbeza.Controls.Core.Whiteboard
{
    public static class WhiteboardItemContainerExtensions
    {
        /// <summary>
        /// This static cache is shared by every caller in the process.
        /// </summary>
        private static IContainerItemManager? _itemManager;
        public static IContainerItemManager ItemManager
        {
            get
            {
                // A missing or disconnected manager is replaced by a fresh lookup from the service
                // registry, and the result is stored back into the cache.
                if (_itemManager == null || !_itemManager.IsConnected)
                {
                    return _itemManager = AppServiceRegistry.GetService<IContainerItemManager>();
                }
                return _itemManager;
            }
        }

        // return true if it has regions with converter annotations
        public static bool HasRegionsWithConverterAnnotations(this IWhiteboardItemContainer container) => container.WhiteboardItems.OfType<UIElement>().Any(MC14ConversionAnnotation.HasConversionAnnotations) ||
            container.WhiteboardItems.OfType<IHasRegionsWithConverterAnnotations>().Any(item => item.HasRegionsWithConverterAnnotations);

        /// <summary>
        /// Direct children with annotations come first, followed by the regions each nested holder
        /// reports. The sequence is deferred, so WhiteboardItems is read only when it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<UIElement> RegionsWithConverterAnnotations(this IWhiteboardItemContainer container) => 
            container.WhiteboardItems.OfType<UIElement>().Where(MC14ConversionAnnotation.HasConversionAnnotations).Concat(
            container.WhiteboardItems.OfType<IHasRegionsWithConverterAnnotations>().SelectMany(item => item.RegionsWithConverterAnnotations));
    }
}
