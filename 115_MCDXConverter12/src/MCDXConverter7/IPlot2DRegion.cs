using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// The interface to create the plot2d region.
    /// </summary>
    [Guid("A19653D8-BBD3-4912-8353-4C26EFCFF493")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DRegion
    {
        /// <summary>
        /// Sets the size of the plot.
        /// </summary>
        /// <param name="xSize">Size of the to be set along X-axis.</param>
        /// <param name="ySize">size of the to be set along Y-axis.</param>
        void SetPlotSize(double xSize, double ySize);

        /// <summary>
        /// set the value for show expressions flag.
        /// </summary>
        /// <param name="showExpressions">true to show expressions; false to hide.</param>
        void SetShowExpressions(int showExpressions);

        /// <summary>
        /// sets the value for show legend.
        /// </summary>
        /// <param name="showLegend">show legend</param>
        void SetShowLegend(ShowLegend showLegend);

        /// <summary>
        /// sets the value for show y2 flag. 
        /// </summary>
        /// <param name="showY2">true to set show y2; false to unset.</param>
        void SetShowY2(int showY2);

        /// <summary>
        /// set the value for is polar flag. 
        /// </summary>
        /// <param name="isPolar">true to set polar; false to unset.</param>
        void SetIsPolar(int isPolar);

        /// <summary>
        /// sets the value for show title.
        /// </summary>
        /// <param name="showTitle">show title</param>
        void SetShowTitle(ShowTitle showTitle);

        /// <summary>
        /// sets the title in the plot.
        /// </summary>
        /// <param name="title">Title to be to set.</param>
        void SetTitle([MarshalAs(UnmanagedType.BStr)]string title);

        /// <summary>
        /// sets the axes style.
        /// </summary>
        /// <param name="axesStyle">boxed</param>
        void SetAxesStyle(int axesStyle);

        /// <summary>
        /// sets the square axes flag
        /// </summary>
        /// <param name="squareAxes">squareAxes flag</param>
        void SetSquareAxes(int squareAxes);

        /// <summary>
        /// Creates the plot2d axis.
        /// </summary>
        /// <param name="axisType">Type of the axis.</param>
        /// <returns>An instance of an axis for this plot2D.</returns>
        IPlot2DAxis CreatePlot2DAxis(AxisType axisType);

        /// <summary>
        /// Creates the number format.
        /// </summary>
        /// <returns>An instance of the Number Format of this plot2D</returns>
        INumberFormat CreateNumberFormat();
    }

    /// <summary>
    /// Different options to choose legend from.
    /// </summary>
    [Guid("AA9D5B49-A176-405E-852B-D93266D9E897")]
    [ComVisible(true)]
    public enum ShowLegend : int
    {
        /// <summary>
        /// Implicit values from 0 matter because native code passes the integer: NoLegend 0 through
        /// ShowLegendBelow 5.
        /// </summary>
        NoLegend,
        ShowLegendTopLeft,
        ShowLegendTopRight,
        ShowLegendBottomLeft,
        ShowLegendBottomRight,
        /// <summary>
        /// Highest value, 5. Add new positions after it.
        /// </summary>
        ShowLegendBelow
    }

    /// <summary>
    /// different title options to choose from.
    /// </summary>
    [Guid("A6E6A4EC-B464-4E06-8B2D-028A26C16FFF")]
    [ComVisible(true)]
    public enum ShowTitle : int
    {
        /// <summary>
        /// NoTitle 0, ShowTitleAbove 1, ShowTitleBelow 2; the order fixes these numbers for
        /// callers.
        /// </summary>
        NoTitle,
        ShowTitleAbove,
        /// <summary>
        /// Highest value, 2. Any new option should be appended to keep existing numbers.
        /// </summary>
        ShowTitleBelow
    }
}
