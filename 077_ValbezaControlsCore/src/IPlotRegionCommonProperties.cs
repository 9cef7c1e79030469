#region Using directives



#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Imbued on properties within Plot region props that
    /// are common to all plot region types, and are also required by
    /// other PlotRegion-functionality that is not concrete-subclass-specific.
    /// </summary>
    public interface IPlotRegionCommonProperties
    {
        /// <summary>
        /// Visibility of axis expressions, tick marks and axis numbers.
        /// </summary>
        bool ShowAxisExpressions { get; }
        bool ShowTicks { get; }
        bool ShowNumbers { get; }
    }
}
