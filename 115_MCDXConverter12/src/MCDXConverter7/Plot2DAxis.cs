/*
 * Collects the settings of one 2D plot axis as they arrive through set methods and exposes them
 * read-only to the conversion code. Integer flags are stored as booleans and colors as RGB values.
 * Limits, markers and axis expressions are stored as XML elements parsed from strings. CreateTrace
 * makes a free trace that is stored with the axis only when it is passed to
 * AddAxisExpressionWithTrace, which also gives a trace with no style a line style.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using McdxConverterHelper;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter7
{
    /// <inheritdoc/> 
    [ComVisible(false)]
    [Guid("AEB0D17E-7FB3-4740-AF80-1C8EA1F7DCC5")]
    public class Plot2DAxis : IPlot2DAxis, IMathcad14Plot2DAxis
    {
        /// <inheritdoc/> 
        public Plot2DAxis(AxisType axisType)
        {
            // The axis type is converted by its underlying enum value.
            AxisType = (Mathcad14AxesTypes)axisType;

            // Starts empty; expressions are appended in call order and are never removed here.
            AxisExpressionsWithTraces = new List<IMathcad14AxisExpressionWithTrace>();
        }

        /// <inheritdoc/> 
        public Mathcad14AxesTypes AxisType
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetHasLogScale(int hasLogScale)
        {
            // Any nonzero value counts as true, so 1 and -1 both turn log scale on; the other int
            // flag setters below follow the same rule.
            HasLogScale = hasLogScale != 0;
        }

        /// <inheritdoc/> 
        public bool HasLogScale
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetHasGridLines(int hasGridLines)
        {
            HasGridLines = hasGridLines != 0;
        }

        /// <inheritdoc/> 
        public bool HasGridLines
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetIsNumbered(int isNumbered)
        {
            IsNumbered = isNumbered != 0;
        }

        /// <inheritdoc/> 
        public bool IsNumbered
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetIsAutoScaled(int isAutoScaled)
        {
            IsAutoScaled = isAutoScaled != 0;
        }

        /// <inheritdoc/> 
        public bool IsAutoScaled
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetShowNegativeRadii(int setShowNegativeRadii)
        {
            ShowNegativeRadii = setShowNegativeRadii != 0;
        }

        /// <inheritdoc/> 
        public bool ShowNegativeRadii
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetShowMarkers(int showMarker)
        {
            ShowMarkers = showMarker != 0;
        }

        /// <inheritdoc/> 
        public bool ShowMarkers
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetIsAutoGridded(int isAutoGridded)
        {
            IsAutoGridded = isAutoGridded != 0;
        }

        /// <inheritdoc/> 
        public bool IsAutoGridded
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetGridsNumber(int gridsNumber)
        {
            // Stored as given, with no range check.
            GridsNumber = gridsNumber;
        }

        /// <inheritdoc/> 
        public int GridsNumber
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetShowTitle(uint showTitle)
        {
            // Takes an unsigned value but follows the same nonzero-is-true rule as the other
            // flags.
            ShowTitle = (showTitle != 0);
        }

        /// <inheritdoc/> 
        public bool ShowTitle
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetTitle([MarshalAs(UnmanagedType.BStr)]string title)
        {
            Title = title;
        }

        /// <inheritdoc/> 
        public string Title
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetGridColor(byte red, byte green, byte blue)
        {
            // Each call replaces the color with a new value built from the three channel bytes.
            GridColor = new Mathcad14RgbColor(red, green, blue);
        }

        /// <inheritdoc/> 
        public Mathcad14RgbColor GridColor
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetMarkerColor(byte red, byte green, byte blue)
        {
            MarkerColor = new Mathcad14RgbColor(red, green, blue);
        }

        /// <inheritdoc/> 
        public Mathcad14RgbColor MarkerColor
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetLowerLimit([MarshalAs(UnmanagedType.BStr)]string lowerLimit)
        {
            // The limit text is parsed into an XML element. IsDefaultLowerLimit is a separate flag
            // that this setter does not change, and the upper limit works the same way.
            LowerLimit = McdxConverterUtilities.LoadStringToXml(lowerLimit);
        }

        /// <inheritdoc/> 
        public XmlElement LowerLimit
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public bool IsDefaultLowerLimit { get; set; }

        /// <inheritdoc/> 
        public void SetUpperLimit([MarshalAs(UnmanagedType.BStr)]string upperLimit)
        {
            UpperLimit = McdxConverterUtilities.LoadStringToXml(upperLimit);
        }

        /// <inheritdoc/> 
        public XmlElement UpperLimit
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public bool IsDefaultUpperLimit { get; set; }

        /// <inheritdoc/> 
        public void SetMarker1([MarshalAs(UnmanagedType.BStr)]string marker1)
        {
            Marker1 = McdxConverterUtilities.LoadStringToXml(marker1);
        }

        /// <inheritdoc/> 
        public XmlElement Marker1
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public void SetMarker2([MarshalAs(UnmanagedType.BStr)]string marker2)
        {
            Marker2 = McdxConverterUtilities.LoadStringToXml(marker2);
        }

        /// <inheritdoc/> 
        public XmlElement Marker2
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public List<IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces
        {
            get;
            private set;
        }

        /// <inheritdoc/> 
        public IPlot2DTrace CreateTrace()
        {
            // The new trace is not stored; it belongs to the axis only after
            // AddAxisExpressionWithTrace receives it.
            return new Plot2DTrace();
        }

        /// <inheritdoc/> 
        public void AddAxisExpression([MarshalAs(UnmanagedType.BStr)]string expression)
        {
            // With a null trace no default style is applied, and the expression is stored with a
            // null trace.
            AddAxisExpressionWithTrace(expression, null);
        }

        /// <inheritdoc/> 
        public void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)]string expression, IPlot2DTrace trace)
        {
            // The trace must be a Plot2DTrace, or the casts throw an InvalidCastException. A trace
            // whose trace style and line style are both Undefined gets the Line trace style; a
            // trace with either style set is left as it is.
            if (trace != null && 
                ((Plot2DTrace)trace).TraceStyle == Mathcad14TraceStyles.Undefined && 
                ((Plot2DTrace)trace).LineStyle == Mathcad14LineStyles.Undefined)
                {
                    trace.SetTraceStyle((int)Mathcad14TraceStyles.Line);
                }

                // A trace that does not implement IMathcad14Plot2DTraces is stored as null by the
                // as cast.
                AxisExpressionsWithTraces.Add(new AxisExpressionWithTrace(McdxConverterUtilities.LoadStringToXml(expression), trace as IMathcad14Plot2DTraces));
            }
        }
    }
