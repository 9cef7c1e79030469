namespace MCDXConverter7
{
    using System;
    using System.Runtime.InteropServices;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.Plot2DController;
    using Ptc.Serializer;
    using Ptc.Serializer.Plot2D;

    /// <summary>
    /// Represent plot 2d axis object.
    /// </summary>
    [Guid("A007D61C-51A2-4B4A-8E90-856B586DAD5F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DAxis
    {
        /// <summary>
        /// Set flag for setting has log scale or not.
        /// </summary>
        /// <param name="hasLogScale">true if it has log scale; otherwise, false.</param>
        void SetHasLogScale(int hasLogScale);

        /// <summary>
        /// Set flag for setting has grid lines or not.
        /// </summary>
        /// <param name="hasGridLines">true if it has grid lines; otherwise, false.</param>
        void SetHasGridLines(int hasGridLines);

        /// <summary>
        /// Set flag for setting is numbered or not.
        /// </summary>
        /// <param name="isNumbered">true if it is numbered; otherwise, false.</param>
        void SetIsNumbered(int isNumbered);

        /// <summary>
        /// Set flag for setting is auto scaled or not.
        /// </summary>
        /// <param name="isAutoScaled">true if it is auto scaled; otherwise, false.</param>
        void SetIsAutoScaled(int isAutoScaled);

        /// <summary>
        /// Set flag for setting show negative radii or not.
        /// </summary>
        /// <param name="setShowNegativeRadii">true if it shows negative radii; otherwise, false.</param>
        void SetShowNegativeRadii(int setShowNegativeRadii);

        /// <summary>
        /// Set flag for setting show marker or not.
        /// </summary>
        /// <param name="showMarker">true if it shows marker; otherwise, false.</param>
        void SetShowMarkers(int showMarker);

        /// <summary>
        /// Set flag for setting is auto gridded or not.
        /// </summary>
        /// <param name="isAutoGridded">true if it is auto gridded; otherwise, false.</param>
        void SetIsAutoGridded(int isAutoGridded);

        /// <summary>
        /// Sets the grids number.
        /// </summary>
        /// <param name="gridsNumber">The grids number.</param>
        void SetGridsNumber(int gridsNumber);

        /// <summary>
        /// Sets the show title.
        /// </summary>
        /// <param name="showTitle">The show title.</param>
        void SetShowTitle(uint showTitle);

        /// <summary>
        /// Set title for axis.
        /// </summary>
        /// <param name="title">string to be set as title.</param>
        void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);

        /// <summary>
        /// Sets the color of the grid.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        void SetGridColor(byte red, byte green, byte blue);

        /// <summary>
        /// Sets the color of the marker.
        /// </summary>
        /// <param name="red">The red.</param>
        /// <param name="green">The green.</param>
        /// <param name="blue">The blue.</param>
        void SetMarkerColor(byte red, byte green, byte blue);

        /// <summary>
        /// Sets the lower limit.
        /// </summary>
        /// <param name="lowerLimit">The lower limit.</param>
        void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] string lowerLimit);

        /// <summary>
        /// Sets a value indicating whether this instance is default lower limit.
        /// </summary>
        /// <value>   
        /// <c>true</c> if this instance is default lower limit; otherwise, <c>false</c>.
        /// </value>
        bool IsDefaultLowerLimit { set; }

        /// <summary>
        /// Sets the upper limit.
        /// </summary>
        /// <param name="upperLimit">The upper limit.</param>
        void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] string upperLimit);

        /// <summary>
        /// Sets a value indicating whether this instance is default upper limit.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is default upper limit; otherwise, <c>false</c>.
        /// </value>
        bool IsDefaultUpperLimit { set; }

        /// <summary>
        /// Set marker1 for axis.
        /// </summary>
        /// <param name="marker1">string to be set as marker1.</param>
        void SetMarker1([MarshalAs(UnmanagedType.BStr)] string marker1);

        /// <summary>
        /// Set marker2 for axis.
        /// </summary>
        /// <param name="marker2">string to be set as marker2.</param>
        void SetMarker2([MarshalAs(UnmanagedType.BStr)] string marker2);

        /// <summary>
        /// Create plot2d trace that is connected to this axis.
        /// </summary>
        /// <returns>An instance of the IPlot2DTrace</returns>
        IPlot2DTrace CreateTrace();

        /// <summary>
        /// Add axis expression.
        /// </summary>
        /// <param name="expression">The expression.</param>
        void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] string expression);

        /// <summary>
        ///  Add axis expression with a trace for proper unit display.
        /// </summary>
        /// <param name="expression">The expression.</param>       
        /// <param name="trace">Instance of the plot2d trace.</param>
        void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)] string expression, IPlot2DTrace trace);
    }

    /// <summary>
    /// COM-visible enum whose numeric values travel across the interop boundary, so native callers
    /// and this code must agree on each number.
    /// </summary>
    [Guid("A3884AF2-D106-46BB-95D3-3D0594598AD8")]
    [ComVisible(true)]
    public enum ImageType
    {
        /// <summary>
        /// Fixed at 0; changing an explicit value alters what an existing native caller's number
        /// means.
        /// </summary>
        Png = 0,
        /// <summary>
        /// Fixed at 1. New image kinds must take new numbers rather than reuse or shift these.
        /// </summary>
        Jpg = 1,
    }
}
