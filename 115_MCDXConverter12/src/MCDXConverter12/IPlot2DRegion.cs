/*
 * Configures a 2D plot region: its size, expression display, legend, second Y axis, polar mode,
 * title and axes style. It hands out child objects for each axis, chosen by AxisType, and for
 * number formatting.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B16B4B22-F60F-478A-8E24-5BB9F1A71C77")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DRegion
    {
        void SetPlotSize(double xSize, double ySize);
        void SetShowExpressions(Int32 showExpressions);
        void SetShowLegend(ShowLegend showLegend);
        void SetShowY2(Int32 showY2);
        void SetIsPolar(Int32 isPolar);
        void SetShowTitle(ShowTitle showTitle);
        void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
        void SetAxesStyle(Int32 axesStyle);
        void SetSquareAxes(Int32 squareAxes);

        /// <summary>
        /// Creates an axis object for the given AxisType, which the client then configures through
        /// IPlot2DAxis.
        /// </summary>
        IPlot2DAxis CreatePlot2DAxis(AxisType axisType);

        INumberFormat CreateNumberFormat();

        /// <summary>
        /// These write-only booleans are separate members from SetShowTitle and SetShowLegend. The
        /// contract does not tie the two together.
        /// </summary>
        Boolean TitleVisible { set; }
        Boolean LegendVisible { set; }

    }
}
