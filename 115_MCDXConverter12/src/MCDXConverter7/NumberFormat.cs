/*
 * Holds plot configuration objects that a caller fills through Set and Create methods and that are
 * read back through public getters. NumberFormat stores result-formatting options and turns each
 * UInt32 flag into a bool. Plot2DRegion collects plot-wide settings, keeps the latest NumberFormat
 * and a growing list of axes, and then builds its adapted region. GetAdaptedRegion hands the
 * region to a data-object creator and puts the result into the region object it returns.
 * Plot2DTrace stores one trace's legend, symbol, line and color settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valbeza.PersistentDataObjects;
using System.Windows;
using Ptc.Wpf;

namespace MCDXConverter7
{
    /// <summary>
    /// Every option has a public getter. Apart from ZeroThreshold and ComplexThreshold, each value
    /// changes only through its matching Set method.
    /// </summary>
    [Guid("A6C072E3-6196-4022-B083-A71426A64123")]
    [ComVisible(false)]
    public class NumberFormat : INumberFormat, IMathcad14ResultFormat, IMathcad14NumberFormat, IMathcad14MatrixFormat, IMathcad14UnitFormat
    {
        public void SetNumberFormatNotation(NumberFormatNotation notation)
        {
            // The cast keeps the underlying numeric value and does not check that it names a
            // defined member, so an out-of-range notation is stored as is.
            NumberFormatNotation = (Mathcad14NumberFormatNotation) notation;
        }
        
        public Mathcad14NumberFormatNotation NumberFormatNotation { get; private set; }
        
        public void SetShowTrailingZeros(UInt32 value)
        {
            // Any nonzero value, for example 1 or 0xFFFFFFFF, becomes true, and only 0 becomes
            // false. Every UInt32 flag setter below follows the same rule.
            ShowTrailingZeros = value != 0;
        }
        
        public bool ShowTrailingZeros { get; private set; }

        public void SetShowExponentsInEngineeringFormat(UInt32 value)
        {
            ShowExponentsInEngineeringFormat = value != 0;
        }
        
        public bool ShowExponentsInEngineeringFormat { get; private set; }

        public void SetPrecision(UInt32 precision)
        {
            Precision = precision;
        }
        
        /// <summary>
        /// Precision, ExponentialThreshold and FractionPrecision are stored as given, with no range
        /// check, so zero stays zero.
        /// </summary>
        public UInt32 Precision { get; private set; }

        public void SetExponentialThreshold(UInt32 threshold)
        {
            ExponentialThreshold = threshold;
        }
        
        public UInt32 ExponentialThreshold { get; private set;  }

        public void SetShowExponentsAsE(UInt32 value)
        {
            ShowExponentsAsE = value != 0;
        }
        
        public bool ShowExponentsAsE { get; private set; }

        public void SetFractionPrecision(UInt32 precision)
        {
            FractionPrecision = precision;
        }
        
        public UInt32 FractionPrecision { get; private set; }

        public void SetUseMixedNumbers(UInt32 value)
        {
            UseMixedNumbers = value != 0;
        }
        
        public bool UseMixedNumbers { get; private set; }

        public void SetIsNumericOnly(UInt32 value)
        {
            IsNumericOnly = value != 0;
        }
        
        public bool IsNumericOnly { get; private set; }

        /// <summary>
        /// Radix, Imaginary and DisplayStyle arrive as BSTR strings when called through COM interop
        /// and are stored unchanged, including null.
        /// </summary>
        public void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix)
        {
            Radix = radix;
        }
        
        public string Radix { get; private set; } 

        public void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary)
        {
            Imaginary = imaginary;
        }
        
        public string Imaginary { get; private set; }

        /// <summary>
        /// Unlike the other options, ZeroThreshold and ComplexThreshold have public setters and no
        /// Set method, so callers assign them directly.
        /// </summary>
        public UInt32 ZeroThreshold { get; set; }

        public UInt32 ComplexThreshold { get; set; }

        public void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style)
        {
            DisplayStyle = style;
        }
        
        public string DisplayStyle { get; private set; }

        public void SetIsExpandedNestedArrays(UInt32 value)
        {
            IsExpandedNestedArrays = value != 0;
        }
        
        public bool IsExpandedNestedArrays { get; private set; }

        public void SetIsFormatUnits(UInt32 value)
        {
            IsFormatUnits = value != 0;
        }
        
        public bool IsFormatUnits { get; private set; }

        public void SetIsSimplifyUnits(UInt32 value)
        {
            IsSimplifyUnits = value != 0;
        }
        
        public bool IsSimplifyUnits { get; private set; }

        public void SetIsFractionalUnitExponent(UInt32 value)
        {
            IsFractionalUnitExponent = value != 0;
        }
        
        public bool IsFractionalUnitExponent { get; private set; }
    }

    [Guid("AD977E67-4D4F-4C28-82E9-69B2E750F826")]
    [ComVisible(false)]
    public class Plot2DRegion : BaseRegion, IPlot2DRegion, IMathcad14Plot2D
    {
        /// <summary>
        /// The base constructor receives the raw region data. The axes list starts with capacity 3,
        /// which is only a starting size, so CreatePlot2DAxis can add more.
        /// </summary>
        public Plot2DRegion(string regionData) : base(regionData)
        {
            Axes = new List<IMathcad14Plot2DAxis>(3);
        }

        public void SetPlotSize(double xSize, double ySize)
        {
            // Each dimension goes through WpfUtils.DipsToPoints before it is stored as a WPF Size.
            // The Size constructor throws ArgumentException if either converted value is negative.
            PlotSize = new Size(WpfUtils.DipsToPoints(xSize), WpfUtils.DipsToPoints(ySize));
        }
        
        public Size PlotSize { get; private set; }

        public void SetShowExpressions(int showExpressions)
        {
            // Here 0 maps to true and any other value maps to false, which is the reverse of the
            // other int flag setters in this class.
            ShowExpressions = (showExpressions == 0);
        }
        
        public bool ShowExpressions { get; private set; }

        public void SetShowLegend(ShowLegend showLegend)
        {
            // The enum cast keeps the numeric value without checking that it is a defined member.
            // The same holds for ShowTitle and AxesStyle below.
            ShowLegend = (Mathcad14ShowLegend) showLegend;
        }
        
        public Mathcad14ShowLegend ShowLegend { get; private set; }

        public void SetShowY2(int showY2)
        {
            ShowY2 = (showY2 != 0);
        }
        
        public bool ShowY2 { get; private set; }

        public void SetIsPolar(int isPolar)
        {
            IsPolar = (isPolar != 0);
        }
        
        public bool IsPolar { get; private set; }

        public void SetShowTitle(ShowTitle showTitle)
        {
            ShowTitle = (Mathcad14ShowTitle) showTitle;
        }

        public Mathcad14ShowTitle ShowTitle { get; private set; }

        public void SetTitle([MarshalAs(UnmanagedType.BStr)] string title)
        {
            Title = title;

        }

        public string Title { get; private set; }

        public void SetAxesStyle(int axesStyle)
        {
            AxesStyle = (Mathcad14AxesStyles) axesStyle;
        }
        
        public Mathcad14AxesStyles AxesStyle { get; private set; }

        public void SetSquareAxes(int squareAxes)
        {
            SquareAxes = squareAxes != 0;
        }

        public bool SquareAxes { get; private set; }

        /// <summary>
        /// Each call creates a new NumberFormat and replaces the one held in NumberFormat, so only
        /// the latest is kept. The caller gets the same instance, so settings written through it
        /// show up in the property.
        /// </summary>
        public INumberFormat CreateNumberFormat()
        {
            IMathcad14ResultFormat mathcad14NumberFormat = new NumberFormat();
            NumberFormat = mathcad14NumberFormat;
            return mathcad14NumberFormat as INumberFormat;
        }
        
        public IMathcad14ResultFormat NumberFormat { get; private set; }
        
        /// <summary>
        /// Each call appends a new axis, so two calls with the same axis type leave two entries,
        /// and the list keeps the order of creation.
        /// </summary>
        public IPlot2DAxis CreatePlot2DAxis(AxisType axisType)
        {
            IMathcad14Plot2DAxis mathcad14Plot2DAxis = new Plot2DAxis(axisType);
            Axes.Add(mathcad14Plot2DAxis);
            return mathcad14Plot2DAxis as IPlot2DAxis;
        }

        public IList<IMathcad14Plot2DAxis> Axes { get; private set; }

        #region Region overrides

        public override object GetAdaptedRegion(object settings)
        {
            // settings must be a DataObjectHelper, or the cast throws InvalidCastException. The
            // creator receives this region, so it works from whatever the setters and Create
            // methods have stored before this call.
            plotType plotItem = PlotTypeDataObjectsCreator.CreateMC14PlotDataObject(this, XmlRegionData, (DataObjectHelper)settings);
            ((regionBase)NewRegion).Item = plotItem;
            // The object returned is the same NewRegion whose Item was just set, not a new region.
            return NewRegion;
        }

        #endregion
    }

    [Guid("A1423DCC-39B1-4762-8F35-3BC44CA60BD4")]
    [ComVisible(false)]
    public class Plot2DTrace : IPlot2DTrace, IMathcad14Plot2DTraces
    {
        /// <summary>
        /// Plot2DTrace has no constructor logic, so each property keeps its default value until its
        /// Set method runs.
        /// </summary>
        public void SetLegendLabel(string label)
        {
            LegendLabel = label;
        }
        
        public string LegendLabel { get; private set; }

        public void SetSymbolFrequency(UInt32 symbolFrequency)
        {
            SymbolFrequency = symbolFrequency;
        }

        public UInt32 SymbolFrequency { get; private set; }

        public void SetTraceSymbol(int traceSymbol)
        {
            // The int is cast to the enum by numeric value with no range check. LineStyle and
            // TraceStyle are handled the same way.
            TraceSymbol = (Mathcad14TraceSymbols) traceSymbol;
        }

        public Mathcad14TraceSymbols TraceSymbol { get; private set; }

        public void SetSymbolWeight(UInt32 symbolWeight)
        {
            SymbolWeight = symbolWeight;
        }

        public UInt32 SymbolWeight { get; private set; }

        public void SetLineStyle(int lineStyle)
        {
            LineStyle = (Mathcad14LineStyles) lineStyle;
        }

        public Mathcad14LineStyles LineStyle { get; private set; }

        public void SetLineWeight(UInt32 lineWeight)
        {
            LineWeight = lineWeight;
        }

        public UInt32 LineWeight { get; private set; }

        public void SetTraceColor(byte red, byte green, byte blue)
        {
            // Only red, green and blue are taken here. Unlike the 3D classes, trace colors carry
            // no alpha.
            TraceColor = new Mathcad14RgbColor(red, green, blue);
        }

        public Mathcad14RgbColor TraceColor { get; private set; }

        public void SetTraceStyle(int traceStyle)
        {
            TraceStyle = (Mathcad14TraceStyles) traceStyle;
        }
        
        public Mathcad14TraceStyles TraceStyle { get; private set; }
    }
}
