using System;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// Represents IPlot3DRegion to get a 3dregion object
    /// </summary>
    [Guid("A5203883-A7F5-4235-8880-284727E3A068")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DRegion
    {
        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="title">The title.</param>
        void SetTitle([MarshalAs(UnmanagedType.BStr)]
                       string title);

        /// <summary>
        /// Set title position
        /// </summary>
        /// <param name="position">title position</param>
        void SetTitlePosition(short position);

        /// <summary>
        /// Sets the expressions.
        /// </summary>
        /// <param name="expressions">The expressions.</param>
        void SetExpressions([MarshalAs(UnmanagedType.BStr)]
                             string expressions);

        /// <summary>
        /// Creates the plot3D model.
        /// </summary>
        /// <returns>An instance of IPlot3DModel</returns>
        IPlot3DModel CreatePlot3DModel();

        /// <summary>
        /// Creates the plot3D axis.
        /// </summary>
        /// <param name="axisType">Type of the axis.</param>
        /// <returns>An instance of the IPlot3DAxis</returns>
        IPlot3DAxis CreatePlot3DAxis(AxisType axisType);
    }

    /// <summary>
    /// Represents IPlot3DRegion2 to get a 3dregion object
    /// </summary>
    [Guid("AE50F85C-8D8E-492F-9DFA-4669424563F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot3DRegion2
    {
        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="title">The title.</param>
        void SetTitle([MarshalAs(UnmanagedType.BStr)]
                       string title);

        /// <summary>
        /// Set title position
        /// </summary>
        /// <param name="position">title position</param>
        void SetTitlePosition(short position);

        /// <summary>
        /// Sets the expressions.
        /// </summary>
        /// <param name="expressions">The expressions.</param>
        void SetExpressions([MarshalAs(UnmanagedType.BStr)]
                             string expressions);

        /// <summary>
        /// Creates the plot3D model.
        /// </summary>
        /// <returns>An instance of IPlot3DModel</returns>
        IPlot3DModel CreatePlot3DModel();

        /// <summary>
        /// Creates the plot3D axis.
        /// </summary>
        /// <param name="axisType">Type of the axis.</param>
        /// <returns>An instance of the IPlot3DAxis</returns>
        IPlot3DAxis CreatePlot3DAxis(AxisType axisType);

        /// <summary>
        /// Sets the rotation.
        /// </summary>
        /// <param name="rotation">The rotation.</param>
        void SetRotation(float rotation);

        /// <summary>
        /// Sets the tilt.
        /// </summary>
        /// <param name="tilt">The tilt.</param>
        void SetTilt(float tilt);

        /// <summary>
        /// Sets the twist.
        /// </summary>
        /// <param name="twist">The twist.</param>
        void SetTwist(float twist);

        /// <summary>
        /// Sets the zoom.
        /// </summary>
        /// <param name="zoom">The zoom.</param>
        void SetZoom(double zoom);

        /// <summary>
        /// Sets the axes style.
        /// </summary>
        /// <param name="axesStyle">The axes style.</param>
        void SetAxesStyle(short axesStyle);

        /// <summary>
        /// Sets the flag for equal scale.
        /// </summary>
        /// <param name="equalScale">The equal scale.</param>
        void SetEqualScales([MarshalAs(UnmanagedType.VariantBool)]
                             bool equalScale);

        /// <summary>
        /// Sets the flag to show border.
        /// </summary>
        /// <param name="showBorder">The show border.</param>
        void SetShowBorder([MarshalAs(UnmanagedType.VariantBool)]
                            bool showBorder);

        /// <summary>
        /// Sets the color of the border.
        /// </summary>
        /// <param name="red">The red value.</param>
        /// <param name="green">The green value.</param>
        /// <param name="blue">The blue value.</param>
        /// <param name="alpha">The alpha value.</param>
        void SetBorderColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to show the box.
        /// </summary>
        /// <param name="showBox">The show box.</param>
        void SetShowBox([MarshalAs(UnmanagedType.VariantBool)]
                         bool showBox);

        /// <summary>
        /// Sets the color of the box.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        /// <param name="alpha">The alpha.</param>
        void SetBoxColor(byte red, byte green, byte blue, byte alpha);

        /// <summary>
        /// Sets the flag to enable fog.
        /// </summary>
        /// <param name="enableFog">The enable fog.</param>
        void SetEnableFog([MarshalAs(UnmanagedType.VariantBool)]
                           bool enableFog);

        /// <summary>
        /// Sets the flag to enable perspective.
        /// </summary>
        /// <param name="perspective">The perspective.</param>
        void SetPerspective([MarshalAs(UnmanagedType.VariantBool)]
                             bool perspective);

        /// <summary>
        /// Sets the vertical scale.
        /// </summary>
        /// <param name="verticalScale">The vertical scale.</param>
        void SetVerticalScale(short verticalScale);

        /// <summary>
        /// Sets the viewing distance.
        /// </summary>
        /// <param name="viewingDistance">The viewing distance.</param>
        void SetViewingDistance(short viewingDistance);

        /// <summary>
        /// Sets the flag for high quality printing.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetHighQualityPrinting([MarshalAs(UnmanagedType.VariantBool)]
                                     bool value);

        /// <summary>
        /// Creates the plot3d back plane.
        /// </summary>
        /// <param name="backPlaneType">Type of the back plane.</param>
        /// <returns>An instance of IPlot3DBackPlane.</returns>
        IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType);

        /// <summary>
        /// Creates the plot3d lighting.
        /// </summary>
        /// <returns>An instance of  IPlot3DLighting.</returns>
        IPlot3DLighting CreatePlot3DLighting();

        /// <summary>
        /// Sets the size of the plot3D.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        void SetPlot3DSize(double width, double height);

        /// <summary>
        /// Sets the annotations count.
        /// </summary>
        /// <param name="count">The count.</param>
        void SetAnnotationsCount(int count);

        /// <summary>
        /// Sets the flag if this is a scatter plot for a model
        /// </summary>
        /// <param name="modelNumber">The model number</param>
        /// <param name="value">The value.</param>
        void SetIsScatterPlotValueForModel(int modelNumber, [MarshalAs(UnmanagedType.VariantBool)]
                                                                       bool value);
    }

    /// <summary>
    /// The number format notation.
    /// </summary>
    [Guid("AC7E211D-7F71-4DEB-A8BC-533D39098CED")]
    [ComVisible(true)]
    public enum NumberFormatNotation
    {
        /// <summary>
        /// Values are pinned explicitly, 0 through 4, because native callers pass them as plain
        /// integers. Reordering the names would not change them, but editing a number would.
        /// </summary>
        General = 0,
        /// <summary>
        /// Kept at 1; a caller sending 1 must keep getting this notation.
        /// </summary>
        Decimal = 1,
        /// <summary>
        /// Kept at 2.
        /// </summary>
        Scientific = 2,
        /// <summary>
        /// Kept at 3.
        /// </summary>
        Engineering = 3,
        /// <summary>
        /// Kept at 4, the highest value. New notations should be added after it with new numbers.
        /// </summary>
        Fraction = 4
    }
}
