using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Provides arrange information for an item.
    /// </summary>
    public interface IUIElementArrangeInfoProvider
    {
        /// <summary>
        /// Gets the render size.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        Size GetRenderSize(object obj);

        /// <summary>
        /// Transforms a rectangle from the coordinate space of a descendant Visual up the visual tree to 
        /// the coordinate space of a specific ancestor Visual.
        /// </summary>
        /// <param name="descendant">The descendant.</param>
        /// <param name="ancestor">The ancestor.</param>
        /// <param name="bounds">The bounds.</param>
        /// <returns>Rectangle representing the size and location of one object relative to the other.</returns>
        Rect TransformBoundsToAncestor(object descendant, object ancestor, Rect bounds);

        /// <summary>
        /// Maps a point from the source element's coordinates to the target's; both are passed as
        /// object so callers need no WPF visual types.
        /// </summary>
        Point TranslatePoint(object source, object target, Point sourcePoint);

    }
}
