/*
 * Styles one 2D plot trace: legend label, symbol frequency and weight, line style and weight, RGB
 * colour and trace style. Symbol, line and trace styles are signed int codes, while frequencies
 * and weights are uint.
 */
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B67AFA3F-AD7C-41AC-826C-55C09227A2F8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlot2DTrace
    {
        void SetLegendLabel([MarshalAs(UnmanagedType.BStr)] string label);
        void SetSymbolFrequency(uint symbolFrequency);
        void SetTraceSymbol(int traceSymbol);
        void SetSymbolWeight(uint symbolWeight);
        void SetLineStyle(int lineStyle);
        void SetLineWeight(uint lineWeight);
        void SetTraceColor(Byte red, Byte green, Byte blue);
        void SetTraceStyle(int traceStyle);
    }
}
