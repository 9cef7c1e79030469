/*
 * Lets a whiteboard container serve as a snap-to-pixel helper by delegating to its child items. It
 * reports a snapping point when any child of type IMaybeHasPointThatSnapsToPixel has one, and
 * builds its transform from the first such child's helper. Create wraps the element in a private
 * adapter, so one field exposes it both as a UIElement and as an IWhiteboardItemContainer.
 */
using System.Windows;
using System.Linq;

using Valbeza.Core;

namespace Valbeza.Controls.Core.Whiteboard
{
    public class SnapToPixelWhiteboardHelper : ISnapToPixelHelper
    {
        private readonly IContainerElement _item;
        /// <summary>
        /// The generic constraint requires one object of both types. Because the constructor is
        /// private, this is the only way to build the helper.
        /// </summary>
        public static SnapToPixelWhiteboardHelper Create<T>(T item) where T : UIElement, IWhiteboardItemContainer
        {
            return new SnapToPixelWhiteboardHelper(new ContainerElement<T>(item));
        }

        private SnapToPixelWhiteboardHelper(IContainerElement item)
        {
            _item = item;
        }

        public System.Windows.Media.GeneralTransform TransformFromPoint
        {
            get
            {
                IMaybeHasPointThatSnapsToPixel snapped = _item.AsContainer.WhiteboardItems
                    .OfType<IMaybeHasPointThatSnapsToPixel>()
                    .FirstOrDefault(snappedItem => snappedItem.HasPointThatSnapsToPixel());
                // Returns null when no child has a snapping point, so callers must check for null.
                return snapped != null ? this.CreateTransformFromChildPoint(snapped.SnappingHelper) : null;
            }
        }

        /// <summary>
        /// The children are scanned again on each read, so the answer follows items added or
        /// removed after creation.
        /// </summary>
        public bool HasPointThatSnapsToPixel => _item.AsContainer.WhiteboardItems.OfType<IMaybeHasPointThatSnapsToPixel>().Any(snappedItem => snappedItem.HasPointThatSnapsToPixel());

        public UIElement ItemElement => _item.AsElement;
        private class ContainerElement<T> : IContainerElement where T : UIElement, IWhiteboardItemContainer
        {
            private readonly T _t;
            public ContainerElement(T t)
            {
                _t = t;
            }
            public UIElement AsElement => _t;
            public IWhiteboardItemContainer AsContainer => _t;
        }

        private interface IContainerElement { UIElement AsElement { get; } IWhiteboardItemContainer AsContainer { get; } }
    }
}
