using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The border drawn around a region's content, outside its own size (selection frame, grips).
    /// </summary>
    public class RegionBorder : ContentControl
    {
        /// <summary>
        /// The border of the region, when it is a region with outer parts; null otherwise.
        /// </summary>
        public static RegionBorder GetRegionBorder(DependencyObject element)
        {
            return (element as IRegionWithOuterParts)?.RegionBorder;
        }

        /// <summary>
        /// The area the border covers, in its own coordinates.
        /// </summary>
        public Rect GetBoundingRect()
        {
            return new Rect(RenderSize);
        }
    }
}
