using System;
using System.Windows;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Represent a DependencyObject that can be viewed as IOItem 
    /// It can be input or output region
    /// </summary>
    public interface IIORegion : IIORegionBase
    {
        /// <summary>
        /// Raised with the changed region and what changed: content or calculation-disabled status.
        /// </summary>
        event Action<DependencyObject, IORegionChangeType> IORegionChanged;
    }
}
