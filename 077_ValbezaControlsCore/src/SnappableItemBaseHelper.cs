namespace Valbeza.Controls.Core
{
    using System.Windows;
    using System.Windows.Media;
    using Valbeza.Core;
    using Valbeza.Wpf;

    // WARNING: Read doc\requirements_for_page_snapping.md before changing this class

    public abstract class SnappableItemBaseHelper : ISnappableItemHelper
    {
        private DependencyPropertyChangedEventHandler _isOnVisiblePagePropertyChanged;
        private UIElement _renderTarget;

        protected abstract Point? RecalculateOffset();

        public static bool IsClearImageEnabled { get; set; } = true;

        public bool IsPageDescendant { get; private set; }

        /// <summary>
        /// Returns the offset, in source coordinates, that moves the source origin onto a whole
        /// device pixel, or null when no root transform is available.
        /// </summary>
        protected static Point? CalculateOffset(Visual visual, GeneralTransform transformFromSourceToVisual)
        {
            DebugTools.DevAssert(IsClearImageEnabled);

            // In the examples below, you should keep this on the mind: The group transform that defines mapping coordinates between ItemElement and PageRoot might include other Transforms besides a offsetTransform.

            // === Example using the function returned by Inverse ===
            // group1 = transformFromItem.GroupTransformAsFrozen(offsetTransform)
            // P(room) = Inverse(offsetTransform).transform(P(item))
            // inverse1 = group1.Inverse()
            // P(room) = inverse1.transform(P(item))
            // QED: The ndoes are inverses.

            // === Example using the transform returned by Inverse ===
            // group2 = offsetTransform.GroupTransformAsFrozen(transformFromItem);
            // P(item) = group2.Inverse().transform(P(room))
            // differenciating
            // P(item, "near P(room)") - P(item) = group1.Inverse().transform(P(room, "near P(room)")) - group1.Inverse().transform(P(room))
            // Note, since it is an inversion, the more or less distance in mathematic model changes the P(item) position in the opposite way.
            // P(item, "near P(room)") - P(item) = group1.Inverse().transform(P(room, "near P(room)")) - P(item) <-- contradiction since P(item) is constant
            // We assumed something that is incorrect. P(room) didn't changed. It's not a change in P(room) that is causing problem.
            // We need to consider that P(item, P(room, visal)) can't be calculated in this case because it depends on the value of P(item) and P(item) depends on P(item, P(room, visal)) in a cicle that is infinite, this makes the calculation itself get bad values because the (critical) input is bad.
            // QED: You should not use the transform, you should use the inversion function (the one you get by the Inverse property).

            var inverseTransformFromRootToVisual = SnapToRootVisualUtils.GetTransformToRootVisualConsideringDpi(visual);

            if (inverseTransformFromRootToVisual == null)
            {
                return null;
            }

            var groupTransform = WpfUtils.GroupTransformsAsFrozen(transformFromSourceToVisual, inverseTransformFromRootToVisual);
            // See comment about perfect math inverstion in Transformation.SnapToRootVisual()
            var hopefullyPerfectInvertedTransform = groupTransform.Inverse;
            if (DebugTools.AssertNotNull(hopefullyPerfectInvertedTransform).Failed)
            {
                return null;
            }

            // Maps the source origin to device pixels, floors it, and maps back; e.g. origin at
            // 10.6,4.2 floors to 10,4, giving about -0.6,-0.2 in source units under a plain
            // translation.
            var value = groupTransform.Transform(new Point());
            var valueFloored = new Point(value.X.Floor(), value.Y.Floor());
            var result = hopefullyPerfectInvertedTransform.Transform(valueFloored);

            return result;
        }

        private readonly TranslateTransform _transform = new TranslateTransform();

        /// <summary>
        /// Page descendants also listen for page visibility, since visibility there changes without
        /// a layout pass of the item.
        /// </summary>
        protected SnappableItemBaseHelper(UIElement itemElement, bool isPageDescendant)
        {
            ItemElement = itemElement;
            IsPageDescendant = isPageDescendant;

            if (IsPageDescendant)
            {
                _isOnVisiblePagePropertyChanged = (d, e) => RecalculateRenderTransform();

                // Pages are removed from items when not visible. This avoids problems with irregular rendering
                DependencyPropertyChangeManager.AddPropertyChangedHandler(AttachedProperties.IsOnVisiblePageProperty, ItemElement, _isOnVisiblePagePropertyChanged);
            }
        }

        /// <summary>
        /// Handler is removed once and cleared, so a second Dispose does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (_isOnVisiblePagePropertyChanged != null)
            {
                DependencyPropertyChangeManager.RemovePropertyChangedHandler(AttachedProperties.IsOnVisiblePageProperty, ItemElement, _isOnVisiblePagePropertyChanged);
                _isOnVisiblePagePropertyChanged = null;
            }
        }

        /// <summary>
        /// Meant to be set once; it takes ownership of the target's RenderTransform and applies an
        /// offset immediately.
        /// </summary>
        public UIElement RenderTarget
        {
            get { return _renderTarget; }
            set
            {
                DebugTools.DevAssert(_renderTarget == null);

                _renderTarget = value;
                if (DebugTools.AssertNotNull(_renderTarget).Passed)
                {
                    _renderTarget.RenderTransform = _transform;
                }

                RecalculateRenderTransform();
            }
        }

        public UIElement ItemElement { get; private set; }

        /// <summary>
        /// Skips while the item is hidden, off its page or not laid out, because the offsets would
        /// come from stale geometry; the previous offset is kept then.
        /// </summary>
        protected void RecalculateRenderTransform()
        {
            if (!IsClearImageEnabled)
            {
                return;
            }

            if (RenderTarget == null)
            {
                return;
            }

            if ((IsPageDescendant && !AttachedProperties.GetIsOnVisiblePage(ItemElement))
                || !ItemElement.IsVisible
                || !ItemElement.IsMeasureValid
                || !ItemElement.IsArrangeValid)
            {
                return;
            }

            var desiredValue = RecalculateOffset();
            // No offset available resets to zero rather than keeping an old shift.
            if (desiredValue == null)
            {
                _transform.X = _transform.Y = 0;
            }
            else if (!desiredValue.Value.IsEqualTo(new Point(_transform.X, _transform.Y)))
            {
                _transform.X = desiredValue.Value.X;
                _transform.Y = desiredValue.Value.Y;
            }

            DebugTools.DevAssert(RenderTarget.IsMeasureValid && RenderTarget.IsArrangeValid);
        }

        public GeneralTransform TransformFromPoint
        {
            get
            {
                if (DebugTools.AssertNotNull(RenderTarget).Failed)
                {
                    return null;
                }

                return PointThatSnapsToPixelHelperExtensions.CreateTransformFromChildOrigin(this, this.RenderTarget);
            }
        }

        public bool HasPointThatSnapsToPixel => RenderTarget != null;

    }
}
