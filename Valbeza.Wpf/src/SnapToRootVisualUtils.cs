using System.Windows;
using System.Windows.Media;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Transforms between an element and the device pixels of the window (root visual) it is
    /// shown in, used to snap positions to whole pixels.
    /// </summary>
    public static class SnapToRootVisualUtils
    {
        /// <summary>
        /// The root visual of the window the visual is shown in; null when it is not shown.
        /// </summary>
        public static Visual GetSnappableRootVisual(this Visual visual)
        {
            return PresentationSource.FromVisual(visual)?.RootVisual;
        }

        /// <summary>
        /// The transform from the visual's coordinates to the device pixels of its root visual;
        /// null when the visual is not shown.
        /// </summary>
        public static GeneralTransform GetTransformToRootVisualConsideringDpi(Visual visual)
        {
            var source = PresentationSource.FromVisual(visual);
            if (source?.RootVisual == null || source.CompositionTarget == null)
            {
                return null;
            }
            var toRoot = ReferenceEquals(visual, source.RootVisual) ? Transform.Identity : visual.TransformToAncestor(source.RootVisual);
            return WpfUtils.GroupTransformsAsFrozen(toRoot, new MatrixTransform(source.CompositionTarget.TransformToDevice));
        }
    }
}
