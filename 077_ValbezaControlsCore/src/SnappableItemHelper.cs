/*
 * Snapping helper for an ordinary item. It hooks the item's LayoutUpdated event so each layout
 * pass reruns the base class's render-transform recalculation. It supplies the offset by giving
 * the shared offset calculation the item and the inverse of the render target's current render
 * transform. Dispose unhooks the handler before calling the base Dispose.
 */
namespace Valbeza.Controls.Core
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    // WARNING: Read doc\requirements_for_page_snapping.md before changing this class

    public class SnappableItemHelper : SnappableItemBaseHelper
    {
        /// <summary>
        /// Kept so the same delegate can be removed in Dispose. It is null after that, so a second
        /// Dispose skips the removal.
        /// </summary>
        private EventHandler _onLayoutUpdated;

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not so complex, loss of readability and/or inducement of premature optimization")]
        public static SnappableItemHelper Create(UIElement itemElement, bool isPageDescendant)
        {
            var helper = new SnappableItemHelper(itemElement, isPageDescendant);
            return helper;
        }

        private SnappableItemHelper(UIElement itemElement, bool isPageDescendant)
            : base(itemElement, isPageDescendant)
        {
            _onLayoutUpdated = (sender, e) => RecalculateRenderTransform();
            ItemElement.LayoutUpdated += _onLayoutUpdated;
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

        protected override Point? RecalculateOffset()
        {
            // Returning null makes the base class reset the translation to zero.
            if (DebugTools.AssertNotNull(RenderTarget).Failed)
            {
                return default(Point?);
            }

            // The RenderTarget setter assigns the base class's TranslateTransform as the render
            // transform, so its inverse cancels the snap offset already applied before the new
            // offset is computed.
            return CalculateOffset(ItemElement, RenderTarget.RenderTransform.Inverse);
        }
    }
}
