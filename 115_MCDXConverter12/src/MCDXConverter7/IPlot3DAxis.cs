using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Represents axis for 3d plot.
    /// </summary>
    [Guid("ACC0F93C-3162-447A-A783-B209C82DC190")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DAxis
    {
        /// <summary>
        /// Sets the flag to show label.
        /// </summary>
        bool ShowLabel { set; }

        /// <summary>
        /// Sets the label.
        /// </summary>
        /// <param name="label">The label.</param>
        void SetLabel([MarshalAs(UnmanagedType.BStr)] string label);

        /// <summary>
        /// Sets the flag to auto grid.
        /// </summary>
        bool AutoGrid { set; }

        /// <summary>
        /// Sets the number grids.
        /// </summary>
        short NumberGrids { set; }

        /// <summary>
        /// Sets the grids line weight.
        /// </summary>
        float GridsLineWeight { set; }

        /// <summary>
        /// Sets the flag to show numbers.
        /// </summary>
        bool ShowNumbers { set; }

        /// <summary>
        /// Sets the color of the axis.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetAxisColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the axis weight.
        /// </summary>
        float AxisWeight { set; }

        /// <summary>
        /// Sets the flag to auto scale.
        /// </summary>
        bool AutoScale { set; }

        /// <summary>
        /// Sets the minimum value.
        /// </summary>
        double MinimumValue { set; }

        /// <summary>
        /// Sets the maximum value.
        /// </summary>
        double MaximumValue { set; }
    }

    /// <summary>
    /// Represents back plane for 3d plot.
    /// </summary>
    [Guid("A89DDDB7-5330-48C5-96F9-2BFFEBEC2E4F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DBackPlane
    {
        /// <summary>
        /// Enables/disables filling the back plane.
        /// </summary>
        /// <param name="fillBackPlane">The fill back plane.</param>
        void SetFillBackPlane([MarshalAs(UnmanagedType.VariantBool)]
                               bool fillBackPlane);

        /// <summary>
        /// Sets the color of the fill.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetFillColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Enables/disables the back plane border.
        /// </summary>
        /// <param name="backPlaneBorder">The back plane border.</param>
        void SetBackPlaneBorder([MarshalAs(UnmanagedType.VariantBool)]
                                 bool backPlaneBorder);

        /// <summary>
        /// Creates the horizontal grid.
        /// </summary>
        /// <returns>The instance of back plane horizontal grid.</returns>
        IPlot3DBackPlaneGrid CreateHorizontalGrid();

        /// <summary>
        /// Creates the vertical grid.
        /// </summary>
        /// <returns>The instance of back plane vertical grid.</returns>
        IPlot3DBackPlaneGrid CreateVerticalGrid();

        /// <summary>
        /// Creates the horizontal sub grid.
        /// </summary>
        /// <returns>The instance of back plane horizontal sub grid.</returns>
        IPlot3DBackPlaneGrid CreateHorizontalSubGrid();

        /// <summary>
        /// Creates the vertical sub grid.
        /// </summary>
        /// <returns>The instance of back plane vertical sub grid.</returns>
        IPlot3DBackPlaneGrid CreateVerticalSubGrid();
    }

    /// <summary>
    /// Represents back plane grid for 3d plot.
    /// </summary>
    [Guid("A25A0AC1-1DEA-42AE-A835-FC27E83569E0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DBackPlaneGrid
    {
        /// <summary>
        /// Set whether the grid lines have to be drawn
        /// </summary>
        /// <param name="drawLines">The flag to be set for drawing grid lines</param>
        void SetDrawLines([MarshalAs(UnmanagedType.VariantBool)]
                           bool drawLines);

        /// <summary>
        /// Set whether the ticks along the grid have to be drawn
        /// </summary>
        /// <param name="drawTicks">The flag to be set for drawing ticks along grid</param>
        void SetDrawTicks([MarshalAs(UnmanagedType.VariantBool)]
                           bool drawTicks);

        /// <summary>
        /// Set the  color of the grid
        /// </summary>
        /// <param name="red">red color of the grid</param>
        /// <param name="green">green color of the grid</param>
        /// <param name="blue">blue color of the grid</param>
        /// <param name="alpha">alpha value of the grid</param>
        void SetLineColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Set the weight of the grid lines
        /// </summary>
        /// <param name="lineWeight">The line weight for grid lines</param>
        void SetLineWeight(short lineWeight);
    }
}
