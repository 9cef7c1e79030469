/*
 * Configures one 2D plot axis. On/off options are passed as Int32, except SetShowTitle, which
 * takes uint. Limits and markers are strings, and colours are RGB bytes. CreateTrace returns a
 * trace object that AddAxisExpressionWithTrace can attach to an expression. AddAxisExpression adds
 * an expression without a trace.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B966D5C9-4A57-4225-A213-542DE5041958")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DAxis
    {
        void SetHasLogScale(Int32 hasLogScale);
        void SetHasGridLines(Int32 hasGridLines);
        void SetIsNumbered(Int32 isNumbered);
        void SetIsAutoScaled(Int32 isAutoScaled);
        void SetShowNegativeRadii(Int32 setShowNegativeRadii);
        void SetShowMarkers(Int32 showMarker);
        void SetIsAutoGridded(Int32 isAutoGridded);

        void SetGridsNumber(Int32 gridsNumber);
        void SetShowTitle(uint showTitle);
        void SetTitle([MarshalAs(UnmanagedType.BStr)] string title);
        /// <summary>
        /// Each colour channel is a byte, so components run 0 to 255 and there is no alpha, unlike
        /// the 3D interfaces.
        /// </summary>
        void SetGridColor(Byte red, Byte green, Byte blue);
        void SetMarkerColor(Byte red, Byte green, Byte blue);

        void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] String lowerLimit);
        /// <summary>
        /// This flag sits beside the string limit as a separate member. A client sets the limit
        /// text and the default flag independently.
        /// </summary>
        Boolean IsDefaultLowerLimit { set; }

        void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] String upperLimit);
        Boolean IsDefaultUpperLimit { set; }
        void SetMarker1([MarshalAs(UnmanagedType.BStr)] string marker1);
        void SetMarker2([MarshalAs(UnmanagedType.BStr)] string marker2);

        IPlot2DTrace CreateTrace();

        void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] string expression);

        /// <summary>
        /// The trace parameter is nullable, so a client may pass null here instead of calling
        /// AddAxisExpression.
        /// </summary>
        void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)] string expression, IPlot2DTrace? trace);


    }
}
