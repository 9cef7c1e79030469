/*
 * Collects the settings of one 2D plot axis, set by callers one value at a time, for later
 * conversion. The int flags count any nonzero value as true, and limits and markers are parsed
 * from XML strings. A caller gets a trace from CreateTrace, fills it in, and passes it to
 * AddAxisExpressionWithTrace. That method appends an expression and its trace to
 * AxisExpressionsWithTraces, the list the rest of the conversion reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter
{
    /// <summary>
    /// Plot Axis converter implementation
    /// </summary>
    [
        Guid("A3BD6E15-922D-4ebe-887D-15AE069B9D06"),
        ComVisible(false)
    ]
    public class Plot2DAxis : IPlot2DAxis, IMathcad14Plot2DAxis
    {
        #region IPlot2DAxis members

        public Plot2DAxis(AxisType axisType)
        {
            // The incoming AxisType is cast to Mathcad14AxesTypes by its numeric value.
            this.AxisType = (Mathcad14AxesTypes)axisType;
            AxisExpressionsWithTraces = new List<IMathcad14AxisExpressionWithTrace>();
        }
        public Mathcad14AxesTypes AxisType { get; private set; }

        public void SetHasLogScale(int hasLogScale)
        {
            // Any nonzero value means true, so 1, 2 and -1 all enable log scale; the other int and
            // uint flag setters below follow the same rule.
            HasLogScale = hasLogScale != 0;
        }

        public bool HasLogScale { get; private set; }

        public void SetHasGridLines(int hasGridLines)
        {
            HasGridLines = hasGridLines != 0;
        }

        public bool HasGridLines { get; private set; }

        public void SetIsNumbered(int isNumbered)
        {
            IsNumbered = isNumbered != 0;
        }

        public bool IsNumbered { get; private set; }

        public void SetIsAutoScaled(int isAutoScaled)
        {
            IsAutoScaled = isAutoScaled != 0;
        }

        public bool IsAutoScaled { get; private set; }

        public void SetShowNegativeRadii(int setShowNegativeRadii)
        {
            ShowNegativeRadii = setShowNegativeRadii != 0;
        }

        public bool ShowNegativeRadii { get; private set; }

        public void SetShowMarkers(int showMarker)
        {
            ShowMarkers = showMarker != 0;
        }

        public bool ShowMarkers { get; private set; }

        public void SetIsAutoGridded(int isAutoGridded)
        {
            IsAutoGridded = isAutoGridded != 0;
        }

        public bool IsAutoGridded { get; private set; }

        public void SetGridsNumber(int gridsNumber)
        {
            GridsNumber = gridsNumber;
        }

        public int GridsNumber { get; private set; }

        public void SetShowTitle(uint showTitle)
        {
            ShowTitle = showTitle != 0;
        }

        public bool ShowTitle { get; private set; }

        public void SetTitle([MarshalAs(UnmanagedType.BStr)] String title)
        {
            Title = title;
        }

        public String Title { get; private set; }

        public void SetGridColor(byte red, byte green, byte blue)
        {
            GridColor = new Mathcad14RgbColor(red, green, blue);
        }

        public Mathcad14RgbColor GridColor { get; private set; }

        public void SetMarkerColor(byte red, byte green, byte blue)
        {
            MarkerColor = new Mathcad14RgbColor(red, green, blue);
        }

        public Mathcad14RgbColor MarkerColor { get; private set; }

        public void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] String lowerLimit)
        {
            LowerLimit = McdxConverterUtilities.LoadStringToXml(lowerLimit);
        }

        public XmlElement LowerLimit { get; private set; }

        /// <summary>
        /// Set directly instead of through a setter method; it is independent of whether LowerLimit
        /// has been set.
        /// </summary>
        public bool IsDefaultLowerLimit { get; set; }

        public void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] String upperLimit)
        {
            UpperLimit = McdxConverterUtilities.LoadStringToXml(upperLimit);
        }

        public XmlElement UpperLimit { get; private set; }

        public bool IsDefaultUpperLimit { get; set; }

        public void SetMarker1([MarshalAs(UnmanagedType.BStr)] String marker1)
        {
            Marker1 = McdxConverterUtilities.LoadStringToXml(marker1);
        }

        public XmlElement Marker1 { get; private set; }

        public void SetMarker2([MarshalAs(UnmanagedType.BStr)] String marker2)
        {
            Marker2 = McdxConverterUtilities.LoadStringToXml(marker2);
        }

        public XmlElement Marker2 { get; private set; }

        #endregion

        #region IMathcad14Plot2DAxis members

        public List<IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces { get; private set; }

        #endregion

        #region IPlot2DAxisMethods

        public IPlot2DTrace CreateTrace()
        {
            // The new trace is not attached to this axis; it is recorded only when passed to
            // AddAxisExpressionWithTrace.
            return new Plot2DTrace();
        }

        public void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] String expression)
        {
            AddAxisExpressionWithTrace(expression, null);
        }

        /// <summary>
        /// A null trace is accepted, and AddAxisExpression uses it for an expression with no trace;
        /// a non-null trace must be a Plot2DTrace, or the casts below throw InvalidCastException.
        /// </summary>
        public void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)] String expression, IPlot2DTrace trace)
        {
            // According to the requirements where Resource Summary is different
            // from the internal representation, we should set trace style
            // to the line if neither 'line', nor 'points' style is set.

            if (trace != null
                && ((Plot2DTrace)trace).TraceStyle == Valbeza.PersistentDataObjects.Mathcad14TraceStyles.None
                && ((Plot2DTrace)trace).LineStyle == Valbeza.PersistentDataObjects.Mathcad14LineStyles.None)
            {
                // This changes the caller's trace object itself, so the Line style is visible
                // through any other reference to that trace.
                trace.SetTraceStyle((uint)Valbeza.PersistentDataObjects.Mathcad14TraceStyles.Line);
            }

            // The trace is stored through IMathcad14Plot2DTraces, so it is stored as null if it
            // does not implement that interface.
            var axisExpressionWithTrace = new AxisExpressionWithTrace(McdxConverterUtilities.LoadStringToXml(expression), trace as IMathcad14Plot2DTraces);
            AxisExpressionsWithTraces.Add(axisExpressionWithTrace);
        }

        #endregion
    }
}
