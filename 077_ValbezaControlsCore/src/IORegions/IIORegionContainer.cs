using System.Collections.Generic;
using System.Windows;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// DependencyObject interface that represent parent I\O container. 
    /// It can be worksheet or regions that have collapsible or expandable feature.
    /// </summary>
    public interface IIORegionContainer : IIORegionBase
    {
        /// <summary>
        /// Manager that tracks the input and output regions of this container.
        /// </summary>
        IIORegionManager InputOutputRegionManager { get; set; }

        /// <summary>
        /// One of the IORegions in selected set can accept the toggle as input operation.
        /// </summary>
        /// <returns></returns>
        bool CanToggleInputRegion();

        /// <summary>
        /// One of the IORegions in selected set can accept the toggle as output operation.
        /// </summary>
        /// <returns></returns>
        bool CanToggleOutputRegion();
        /// <summary>
        /// Toggle the input or output tag on the selected regions; check the matching CanToggle
        /// method first.
        /// </summary>
        void ToggleInputRegion();
        void ToggleOutputRegion();

        /// <summary>
        /// The input and output regions held directly by this container.
        /// </summary>
        IEnumerable<IIORegionBase> IORegions { get;}
    }
}
