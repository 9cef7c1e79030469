/*
 * Holds the display settings of one plot trace: legend label, symbol, symbol frequency and weight,
 * line style and weight, color and trace style. Each public Set method routes through
 * MCDXConverterComHelper.Invoke to a private Try method that stores the value. Both levels swallow
 * exceptions, so a failed set leaves the property unchanged, and unset properties keep their type
 * defaults. Plot2DAxis creates these traces, reads TraceStyle and LineStyle when one is attached
 * to an axis expression, and may change TraceStyle through SetTraceStyle.
 */
using Valbeza.PersistentDataObjects;
using System;
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B5BA6B1D-E199-4D52-B02C-48C47F827F7B")]
    [ComVisible(false)]
    public class Plot2DTrace : IPlot2DTrace, Valbeza.PersistentDataObjects.IMathcad14Plot2DTraces
    {
        //[IMathcad14Plot2DTraces]
        #region [public string LegendLabel]
        public void SetLegendLabel(string label)
        {
            try
            {
                // The helper and delegate types are fully qualified because this file has neither
                // the static using nor the Valbeza using that the other files rely on.
                McdxConverterHelper.MCDXConverterComHelper.Invoke<string>(new Valbeza.Delegate1<string>(TrySetLegendLabel), label);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetLegendLabel(string label)
        {
            try
            {
                LegendLabel = label;
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// Null until SetLegendLabel succeeds, and a null label is stored as given.
        /// </summary>
        public string LegendLabel { get; private set; }
        #endregion

        #region [public uint SymbolFrequency]
        public void SetSymbolFrequency(uint symbolFrequency)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<uint>(new Valbeza.Delegate1<uint>(TrySetSymbolFrequency), symbolFrequency);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetSymbolFrequency(uint symbolFrequency)
        {
            try
            {
                // Stored unchanged: zero is accepted and no upper bound is checked.
                SymbolFrequency = symbolFrequency;
            }
            catch { /* exception shielding (COM) */ }
        }

        public uint SymbolFrequency { get; private set; }
        #endregion

        #region [public Mathcad14TraceSymbols TraceSymbol]
        public void SetTraceSymbol(int traceSymbol)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<int>(new Valbeza.Delegate1<int>(TrySetTraceSymbol), traceSymbol);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetTraceSymbol(int traceSymbol)
        {
            try
            {
                // The int is cast to Mathcad14TraceSymbols by underlying value. C# enum casts
                // don't range-check, so unnamed values are kept.
                TraceSymbol = (Mathcad14TraceSymbols)traceSymbol;
            }
            catch { /* exception shielding (COM) */ }
        }

        public Mathcad14TraceSymbols TraceSymbol { get; private set; }
        #endregion

        #region [public uint SymbolWeight]
        public void SetSymbolWeight(uint symbolWeight)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<uint>(new Valbeza.Delegate1<uint>(TrySetSymbolWeight), symbolWeight);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetSymbolWeight(uint symbolWeight)
        {
            try
            {
                // Stored as given, with no range check.
                SymbolWeight = symbolWeight;
            }
            catch { /* exception shielding (COM) */ }
        }

        public uint SymbolWeight { get; private set; }
        #endregion

        #region [public Mathcad14LineStyles LineStyle]
        public void SetLineStyle(int lineStyle)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<int>(new Valbeza.Delegate1<int>(TrySetLineStyle), lineStyle);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetLineStyle(int lineStyle)
        {
            try
            {
                // Cast the same way. Plot2DAxis compares this value against LineNone when the
                // trace is attached.
                LineStyle = (Mathcad14LineStyles)lineStyle;
            }
            catch { /* exception shielding (COM) */ }
        }

        public Mathcad14LineStyles LineStyle { get; private set; }
        #endregion

        #region [public uint LineWeight]
        public void SetLineWeight(uint lineWeight)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<uint>(new Valbeza.Delegate1<uint>(TrySetLineWeight), lineWeight);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetLineWeight(uint lineWeight)
        {
            try
            {
                LineWeight = lineWeight;
            }
            catch { /* exception shielding (COM) */ }
        }

        public uint LineWeight { get; private set; }
        #endregion

        #region [public Mathcad14RgbColor TraceColor]
        public void SetTraceColor(byte red, byte green, byte blue)
        {
            try
            {
                // Each channel is a byte, so its type limits every component to 0–255.
                McdxConverterHelper.MCDXConverterComHelper.Invoke<byte, byte, byte>(new Valbeza.Delegate3<byte, byte, byte>(TrySetTraceColor), red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetTraceColor(byte red, byte green, byte blue)
        {
            try
            {
                TraceColor = new Mathcad14RgbColor(red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        public Mathcad14RgbColor TraceColor { get; private set; }
        #endregion

        #region [public Mathcad14TraceStyles TraceStyle]
        public void SetTraceStyle(int traceStyle)
        {
            try
            {
                McdxConverterHelper.MCDXConverterComHelper.Invoke<int>(new Valbeza.Delegate1<int>(TrySetTraceStyle), traceStyle);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetTraceStyle(int traceStyle)
        {
            try
            {
                // Cast like the other styles. Plot2DAxis calls SetTraceStyle(1) on a line trace
                // whose LineStyle is LineNone, so an attached trace's style can differ from what
                // the caller set.
                TraceStyle = (Mathcad14TraceStyles)traceStyle;
            }
            catch { /* exception shielding (COM) */ }
        }

        public Mathcad14TraceStyles TraceStyle { get; private set; }
        #endregion
    }
}
