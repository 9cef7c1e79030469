namespace Valbeza.Controls.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Valbeza.Core;
    using Valbeza.Wpf;

    // WARNING: Read doc\requirements_for_page_snapping.md before changing this class

    public class SnappableZombieItemHelper : SnappableItemBaseHelper
    {
        private readonly IZombie _zombie;
        private EventHandler _onLayoutUpdated;

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "myZombie isn't used.. you can remove this message when you start using it")]
        public static SnappableZombieItemHelper Create<T>(T item, bool isPageDescendant) where T : UIElement, IZombie
        {
            // The wrapper lets the constructor take one object that is both a UIElement and an
            // IZombie.
            return new SnappableZombieItemHelper(new ZombieElement<T>(item), isPageDescendant);
        }

        /// <summary>
        /// Hooks LayoutUpdated only when a snapping item exists, since there is nothing to follow
        /// otherwise.
        /// </summary>
        private SnappableZombieItemHelper(IZombieElement item, bool isPageDescendant)
            : base(item.AsElement, isPageDescendant)
        {
            _zombie = item.AsZombie;

            // there is a snapann helper, but it depends on pages layout, that is managed by pagesdefinitionhelper, which is a helper of item, but it has been created after the ImagesSnappingManagerHelper...
            if (_zombie.SnapsToPixelItem != null)
            {
                _onLayoutUpdated = (sender, e) => RecalculateRenderTransform();

                // using explicit layout update to avoid miss layout updated caused by a Duplicate operation. The treeselection changes before and after the duplication causing an initial move of the snapped image.
                // for example: the snap calculation depends on the parent structure, when it is called (from the layout updated callback), the parent is not laid out yet (when called through Items.Add())
                ItemElement.LayoutUpdated += _onLayoutUpdated;
            }
        }

        public override void Dispose()
        {
            if (_onLayoutUpdated != null)
            {
                ItemElement.LayoutUpdated -= _onLayoutUpdated;
                _onLayoutUpdated = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Aligns the zombie to the same pixel shift as its snapping item: its own snap offset
        /// minus the snapping item's offset from its image.
        /// </summary>
        protected override Point? RecalculateOffset()
        {
            if (_zombie.SnapsToPixelItem == null)
            {
                return default(Point?);
            }

            var snappable = _zombie.SnapsToPixelItem.SnappingHelper;
            if (!snappable.HasPointThatSnapsToPixel)
            {
                // The snapping item has no render target yet, so no offset applies.
                return default(Point?);
            }

            var snappableTransformFromPoint = snappable.TransformFromPoint;

            // clip = snap - zombie
            var distanceBetweenSnappableAndZombieClipsPositions = CalculateOffset(ItemElement, WpfUtils.GroupTransformsAsFrozen(snappableTransformFromPoint, _zombie.ItemToZombieTransform));

            // image = snap - image
            var distanceBetweenSnappableImagePositionAndItsClipPosition = CalculateOffset(snappable.ItemElement, snappableTransformFromPoint);

            // Either side failing means the difference is meaningless, so no offset is used.
            if (distanceBetweenSnappableAndZombieClipsPositions.HasValue == false || distanceBetweenSnappableImagePositionAndItsClipPosition.HasValue == false)
            {
                return null;
            }

            return new Point(
                distanceBetweenSnappableAndZombieClipsPositions.Value.X - distanceBetweenSnappableImagePositionAndItsClipPosition.Value.X,
                distanceBetweenSnappableAndZombieClipsPositions.Value.Y - distanceBetweenSnappableImagePositionAndItsClipPosition.Value.Y);
        }

        private class ZombieElement<T> : IZombieElement where T : UIElement, IZombie
        {
            private readonly T _item;

            public ZombieElement(T item)
            {
                _item = item;
            }

            // Zombies should inherit from UIElement so this values can't be null
            public IZombie AsZombie => _item;
            public UIElement AsElement => _item;

        }

        private interface IZombieElement
        {
            IZombie AsZombie { get; }
            UIElement AsElement { get; }

        }
    }
}
