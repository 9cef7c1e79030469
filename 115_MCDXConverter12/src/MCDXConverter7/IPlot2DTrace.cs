using System;
using Valbeza.Controls.Plot2DController;
using Ptc.Serializer.Plot2D;
using Valbeza.Controls.Core;
using Ptc.Serializer;
using System.Runtime.InteropServices;

namespace MCDXConverter7
{
    /// <summary>
    /// represents an interface to create plot2d trace.
    /// </summary>
    [Guid("ABBBCB11-E075-4402-BE9F-5D94B40F2C49")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DTrace
    {
        /// <summary>
        /// Set label for trace that appears in the legend.
        /// </summary>
        /// <param name="label">string to be set as label for trace that appears in the legend.</param>
        void SetLegendLabel([MarshalAs(UnmanagedType.BStr)] string label);

        /// <summary>
        /// Set the number of times 1/n symbol is shown in the trace.
        /// </summary>
        /// <param name="symbolFrequency">integer n. value is between 0 and 10, both inclusive.</param>
        void SetSymbolFrequency(uint symbolFrequency);

        /// <summary>
        /// Set the syboml shown in the trace.
        /// </summary>
        /// <param name="traceSymbol">integer that denotes the symbol.</param>
        void SetTraceSymbol(int traceSymbol);

        /// <summary>
        /// Set the weight of symbol in the trace.
        /// </summary>
        /// <param name="symbolWeight">weight. value is between 1 to 3, both inclusive.</param>
        void SetSymbolWeight(uint symbolWeight);

        /// <summary>
        /// Set the line style for trace.
        /// </summary>
        /// <param name="lineStyle">integer to denote different line styles.</param>
        void SetLineStyle(int lineStyle);

        /// <summary>
        /// Set the weight of line for the trace.
        /// </summary>
        /// <param name="lineWeight">weight of the line. value is between 1 to 5, both inclusive.</param>
        void SetLineWeight(uint lineWeight);

        /// <summary>
        /// Set the color for trace.
        /// </summary>
        /// <param name="red">red color of the trace</param>
        /// <param name="green">green color of the trace</param>
        /// <param name="blue">blue color of the trace</param>
        void SetTraceColor(byte red, byte green, byte blue);

        /// <summary>
        /// sets the value for the trace style.
        /// </summary>
        /// <param name="traceStyle">The value that specifies trace style</param>
        void SetTraceStyle(int traceStyle);
    }
}
