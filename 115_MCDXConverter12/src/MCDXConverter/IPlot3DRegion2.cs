using System;
using System.Runtime.InteropServices;


namespace MCDXConverter
{
    #region Interfaces / Enumerations

    /// <summary>
    /// plot 3d region represents the plot 3d with all models included
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("A679B87F-2EE0-4822-BE64-CD00124943B0")]
    [ComVisible(true)]
    public interface IPlot3DRegion2
    {
        /// <summary>
        /// set plot3D title
        /// </summary>
        /// <param name="title">title to set</param>
        void SetTitle(
            [MarshalAs(UnmanagedType.BStr)] string title);

        /// <summary>
        /// set title position. 0 is above else below
        /// </summary>
        /// <param name="position">title position above is 0 else below</param>
        void SetTitlePosition(
            short position);

        /// <summary>
        /// set expression for surface data
        /// </summary>
        /// <param name="expressions">expression to set</param>
        void SetExpressions(
            [MarshalAs(UnmanagedType.BStr)] string expressions);

        #region IP3d_Region2

        /// <summary>
        /// create Plot3D model
        /// it has to be connected to a plot 3D region, so first create plot 3D region
        /// and then create model
        /// </summary>
        /// <returns>plot3D model, to create plot, to be combined in region</returns>
        IPlot3DModel CreatePlot3DModel();

        /// <summary>
        /// create Plot3D axis
        /// it has to be connected to a plot 3D region, so first create plot 3D region with specified
        /// type, and then create axis
        /// </summary>
        /// <param name="axisType">type of the axis</param>
        /// <returns>axis of the axix region</returns>
        IPlot3DAxis CreatePlot3DAxis(
            AxisType axisType);

        /// <summary>
        /// set rotation of the plot
        /// </summary>
        /// <param name="rotation">rotation to set in degrees [-180; 180]</param>
        void SetRotation(
            float rotation);

        /// <summary>
        /// set tilt of the plot
        /// </summary>
        /// <param name="tilt">tilt to set in degrees [-180; 180]</param>
        void SetTilt(
            float tilt);

        /// <summary>
        /// set twist of the plot
        /// </summary>
        /// <param name="twist">twist to set in degrees [-180; 180]</param>
        void SetTwist(
            float twist);

        /// <summary>
        /// set zoom factor 
        /// </summary>
        /// <param name="zoom">zoom factor(bigger than 0)</param>
        void SetZoom(
            Double zoom);

        /// <summary>
        /// set axes style. It includes printer symbols, axes, cube, empty
        /// </summary>
        /// <param name="axesStyle">style to draw axes. none -1, printer symbols 0, axes 1, cube 2, empty 3</param>
        void SetAxesStyle(
            short axesStyle);

        /// <summary>
        /// draw same scale
        /// </summary>
        /// <param name="equalScale">same scale is drawn</param>
        void SetEqualScales(
            [MarshalAs(UnmanagedType.VariantBool)] bool equalScale);

        /// <summary>
        /// draw border
        /// </summary>
        /// <param name="showBorder">border is shown around plot</param>
        void SetShowBorder(
            [MarshalAs(UnmanagedType.VariantBool)] bool showBorder);

        /// <summary>
        /// set border color
        /// </summary>
        /// <param name="red">red in [0; 255]</param>
        /// <param name="green">green in [0; 255]</param>
        /// <param name="blue">blue in [0; 255]</param>
        /// <param name="alpha">alpha in [0; 255]</param>
        void SetBorderColor(
            byte red,
            byte green,
            byte blue,
            byte alpha);


        /// <summary>
        /// Box visibility and box colour are set separately from border visibility and border
        /// colour.
        /// </summary>
        void SetShowBox(
            [MarshalAs(UnmanagedType.VariantBool)] bool showBox);


        /// <summary>
        /// Each channel is a byte, so values outside 0 to 255 cannot be passed. An alpha of 0 gives
        /// a fully transparent box.
        /// </summary>
        void SetBoxColor(
            byte red,
            byte green,
            byte blue,
            byte alpha);
        /// <summary>
        /// enable fog condition
        /// </summary>
        /// <param name="enableFog">fog for perspective is enabled</param>
        void SetEnableFog(
            [MarshalAs(UnmanagedType.VariantBool)] bool enableFog);

        /// <summary>
        /// perspective show far away objects smaller
        /// </summary>
        /// <param name="perspective">true for perspecitve, false orthogonal</param>
        void SetPerspective(
            [MarshalAs(UnmanagedType.VariantBool)] bool perspective);

        /// <summary>
        /// set vertical scale
        /// </summary>
        /// <param name="verticalScale">vertical scale in %</param>
        void SetVerticalScale(
            short verticalScale);

        /// <summary>
        /// viewing distance for 3D plot
        /// [0; 100]. objects are bigger at 0 distance
        /// </summary>
        /// <param name="viewingDistance">distance of viewing [0; 100] </param>
        void SetViewingDistance(
            short viewingDistance);

        /// <summary>
        /// High quality printing
        /// </summary>
        /// <param name="value">if true the plot will be printed with high resolution, that is not exact the same as on screen</param>
        void SetHighQualityPrinting(
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        /// <summary>
        /// create a back plane if 
        /// if user sets plane, his value is used like for backPlane[1,0, "z=const"]
        /// if user does not set plane, back plane is created, but for invisible plane no xml is created in output
        /// </summary>
        /// <param name="backPlaneType">type of the plot, bounding box or index</param>
        /// <returns>back plane object</returns>
        IPlot3DBackPlane CreatePlot3DBackPlane(
            BackPlaneType backPlaneType);

        /// <summary>
        /// create lightning effect
        /// it has to be connected to a plot 3D region, so first create plot 3D region
        /// and then create the lighting 
        /// </summary>
        /// <returns>plot 3D lighting </returns>
        IPlot3DLighting CreatePlot3DLighting();

        /// <summary>
        /// set plot3D size
        /// </summary>
        /// <param name="width">width in inches</param>
        /// <param name="height">height in inches</param>
        void SetPlot3DSize(
            Double width,
            Double height);

        /// <summary>
        /// set number of annotatons in output
        /// </summary>
        /// <param name="count">default value is 10; if 0 passed annotations are not included</param>
        void SetAnnotationsCount(
            Int32 count);

        /// <summary>
        /// The scatter flag is keyed by model number, so it can be set per model from the region
        /// without holding the model object. This interface does not say whether numbering starts
        /// at 0 or 1.
        /// </summary>
        void SetIsScatterPlotValueForModel(
            Int32 modelNumber,
            [MarshalAs(UnmanagedType.VariantBool)] bool value);

        #endregion
    }

    #endregion
}
