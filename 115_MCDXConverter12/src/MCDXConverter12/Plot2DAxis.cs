/*
 * Collects the settings of one axis of a 2D plot from a COM caller and exposes them as read-only
 * properties for the persisted plot data. Each Set method, the IsDefault property setters and the
 * Add methods route through MCDXConverterComHelper.Invoke to a private Try method that converts
 * and stores the value. Both levels swallow exceptions, so a bad value leaves the property
 * unchanged, while CreateTrace rethrows instead. Integer flags become true for any nonzero value,
 * colors are built from three bytes, and limits, markers and expressions are parsed from strings
 * into XmlElement.
 */
using static MCDXConverter12.McdxConverterHelper;
using Valbeza;
using Valbeza.PersistentDataObjects;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace MCDXConverter12
{
    [Guid("B2870C22-2A01-430E-B1C3-CCB1EED5901D")]
    [ComVisible(false)]
    public class Plot2DAxis : IPlot2DAxis, IMathcad14Plot2DAxis
    {
        //[IMathcad14Plot2DAxis]
        #region [public Mathcad14AxesTypes AxisType]
        public Mathcad14AxesTypes AxisType { get; private set; }
        #endregion

        #region [public bool HasLogScale]
        /// <summary>
        /// Any exception from Invoke itself is discarded here, so a failed call leaves HasLogScale
        /// as it was.
        /// </summary>
        public void SetHasLogScale(int hasLogScale)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetHasLogScale), hasLogScale);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetHasLogScale(int hasLogScale)
        {
            try
            {
                // Zero maps to false and every other value, negative ones included, maps to true:
                // 2 and -1 both give true.
                HasLogScale = hasLogScale == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// False until SetHasLogScale succeeds.
        /// </summary>
        public bool HasLogScale { get; private set; }
        #endregion

        #region [public bool HasGridLines]
        public void SetHasGridLines(int hasGridLines)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetHasGridLines), hasGridLines);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetHasGridLines(int hasGridLines)
        {
            try
            {
                // Same rule as HasLogScale: only zero gives false.
                HasGridLines = hasGridLines == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool HasGridLines { get; private set; }
        #endregion

        #region [public bool IsNumbered]
        public void SetIsNumbered(int isNumbered)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetIsNumbered), isNumbered);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetIsNumbered(int isNumbered)
        {
            try
            {
                IsNumbered = isNumbered == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool IsNumbered { get; private set; }
        #endregion

        #region [public bool IsAutoScaled]
        public void SetIsAutoScaled(int isAutoScaled)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetIsAutoScaled), isAutoScaled);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetIsAutoScaled(int isAutoScaled)
        {
            try
            {
                IsAutoScaled = isAutoScaled == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool IsAutoScaled { get; private set; }
        #endregion

        #region [public bool ShowNegativeRadii]
        public void SetShowNegativeRadii(int setShowNegativeRadii)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetShowNegativeRadii), setShowNegativeRadii);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetShowNegativeRadii(int setShowNegativeRadii)
        {
            try
            {
                // The parameter name differs from the property, but the rule is the same: zero
                // gives false and anything else gives true.
                ShowNegativeRadii = setShowNegativeRadii == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool ShowNegativeRadii { get; private set; }
        #endregion

        #region [public bool ShowMarkers]
        public void SetShowMarkers(int showMarker)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetShowMarkers), showMarker);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetShowMarkers(int showMarker)
        {
            try
            {
                ShowMarkers = showMarker == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool ShowMarkers { get; private set; }
        #endregion

        #region [public bool IsAutoGridded]
        public void SetIsAutoGridded(int isAutoGridded)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetIsAutoGridded), isAutoGridded);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetIsAutoGridded(int isAutoGridded)
        {
            try
            {
                IsAutoGridded = isAutoGridded == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool IsAutoGridded { get; private set; }
        #endregion

        #region [public int GridsNumber]
        /// <summary>
        /// The count is stored unchanged, with no range check, so zero or negative values are kept
        /// as given.
        /// </summary>
        public void SetGridsNumber(int gridsNumber)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetGridsNumber), gridsNumber);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetGridsNumber(int gridsNumber)
        {
            try
            {
                GridsNumber = gridsNumber;
            }
            catch { /* exception shielding (COM) */ }
        }

        public int GridsNumber { get; private set; }
        #endregion

        #region [public bool ShowTitle]
        /// <summary>
        /// Takes a uint, unlike the other flag setters, so there is no negative case: zero gives
        /// false and any positive value gives true.
        /// </summary>
        public void SetShowTitle(uint showTitle)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(new Delegate1<uint>(TrySetShowTitle), showTitle);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetShowTitle(uint showTitle)
        {
            try
            {
                ShowTitle = showTitle == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */ }
        }

        public bool ShowTitle { get; private set; }
        #endregion

        #region [public string Title]
        /// <summary>
        /// The string is stored exactly as given, with no trimming or parsing, and a null title
        /// stays null.
        /// </summary>
        public void SetTitle([MarshalAs(UnmanagedType.BStr)] string title)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetTitle), title);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetTitle(string title)
        {
            try
            {
                Title = title;
            }
            catch { /* exception shielding (COM) */ }
        }

        public string Title { get; private set; }
        #endregion

        #region [public Mathcad14RgbColor GridColor]
        /// <summary>
        /// Each channel is a byte, so its type limits it to 0–255 and no check is needed.
        /// </summary>
        public void SetGridColor(Byte red, Byte green, Byte blue)
        {
            try
            {
                MCDXConverterComHelper.Invoke<Byte, Byte, Byte>(new Delegate3<Byte, Byte, Byte>(TrySetGridColor), red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetGridColor(Byte red, Byte green, Byte blue)
        {
            try
            {
                GridColor = new Mathcad14RgbColor(red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// Holds the default value of Mathcad14RgbColor until SetGridColor succeeds.
        /// </summary>
        public Mathcad14RgbColor GridColor { get; private set; }
        #endregion

        #region [public Mathcad14RgbColor MarkerColor]
        /// <summary>
        /// Uses the same byte-per-channel construction as SetGridColor and stores the result in
        /// MarkerColor.
        /// </summary>
        public void SetMarkerColor(Byte red, Byte green, Byte blue)
        {
            try
            {
                MCDXConverterComHelper.Invoke<Byte, Byte, Byte>(new Delegate3<Byte, Byte, Byte>(TrySetMarkerColor), red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetMarkerColor(Byte red, Byte green, Byte blue)
        {
            try
            {
                MarkerColor = new Mathcad14RgbColor(red, green, blue);
            }
            catch { /* exception shielding (COM) */ }
        }

        public Mathcad14RgbColor MarkerColor { get; private set; }
        #endregion

        #region [public XmlElement LowerLimit]
        /// <summary>
        /// The limit arrives as a string and is parsed in TrySetLowerLimit. If LoadStringToXml
        /// throws, the catch leaves LowerLimit at its old value.
        /// </summary>
        public void SetLowerLimit([MarshalAs(UnmanagedType.BStr)] string lowerLimit)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetLowerLimit), lowerLimit);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetLowerLimit(string lowerLimit)
        {
            try
            {
                LowerLimit = McdxConverterUtilities.LoadStringToXml(lowerLimit);
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// Null until SetLowerLimit succeeds.
        /// </summary>
        public XmlElement LowerLimit { get; private set; }
        #endregion

        #region [public bool IsDefaultLowerLimit]
        /// <summary>
        /// False until the setter's Invoke call succeeds.
        /// </summary>
        private bool _isDefaultLowerLimit = false;
        /// <summary>
        /// The getter reads the field directly, while the setter routes through
        /// MCDXConverterComHelper.Invoke like the Set methods. This property and
        /// IsDefaultUpperLimit are the only axis values set through a property rather than a Set
        /// method.
        /// </summary>
        public bool IsDefaultLowerLimit
        {
            get
            {
                return _isDefaultLowerLimit;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<bool>(new Delegate1<bool>(TrySetIsDefaultLowerLimit), value);
                }
                catch { /* exception shielding (COM) */ }
            }
        }

        private void TrySetIsDefaultLowerLimit(bool defaoultLowerLimit)
        {
            try
            {
                _isDefaultLowerLimit = defaoultLowerLimit;
            }
            catch { /* exception shielding (COM) */ }
        }
        #endregion

        #region [public string UpperLimit]
        /// <summary>
        /// Parsed the same way as SetLowerLimit, into UpperLimit.
        /// </summary>
        public void SetUpperLimit([MarshalAs(UnmanagedType.BStr)] string upperLimit)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetUpperLimit), upperLimit);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetUpperLimit(string upperLimit)
        {
            try
            {
                UpperLimit = McdxConverterUtilities.LoadStringToXml(upperLimit);
            }
            catch { /* exception shielding (COM) */ }
        }

        public XmlElement UpperLimit { get; private set; }
        #endregion

        #region [public bool IsDefaultUpperLimit]
        private bool _isDefaultUpperLimit = false;
        public bool IsDefaultUpperLimit
        {
            get
            {
                return _isDefaultUpperLimit;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<bool>(new Delegate1<bool>(TrySetIsDefaultUpperLimit), value);
                }
                catch { /* exception shielding (COM) */ }
            }
        }

        private void TrySetIsDefaultUpperLimit(bool defaoultUpperLimit)
        {
            try
            {
                _isDefaultUpperLimit = defaoultUpperLimit;
            }
            catch { /* exception shielding (COM) */ }
        }
        #endregion

        #region [public XmlElement Marker1]
        /// <summary>
        /// Marker strings are parsed to XmlElement like the limits, and Marker1 and Marker2 stay
        /// null until set.
        /// </summary>
        public void SetMarker1([MarshalAs(UnmanagedType.BStr)] string marker1)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetMarker1), marker1);
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// If parsing throws, Marker1 keeps its previous value.
        /// </summary>
        private void TrySetMarker1(string marker1)
        {
            try
            {
                Marker1 = McdxConverterUtilities.LoadStringToXml(marker1);
            }
            catch { /* exception shielding (COM) */ }
        }

        public XmlElement Marker1 { get; private set; }
        #endregion

        #region [public XmlElement Marker2]
        public void SetMarker2([MarshalAs(UnmanagedType.BStr)] string marker2)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetMarker2), marker2);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TrySetMarker2(string marker2)
        {
            try
            {
                Marker2 = McdxConverterUtilities.LoadStringToXml(marker2);
            }
            catch { /* exception shielding (COM) */ }
        }

        public XmlElement Marker2 { get; private set; }
        #endregion

        #region [public List<Valbeza.PersistentDataObjects.IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces]
        /// <summary>
        /// Filled only by TryAddAxisExpressionWithTrace, in call order. Duplicates are kept, since
        /// nothing checks for them.
        /// </summary>
        public List<Valbeza.PersistentDataObjects.IMathcad14AxisExpressionWithTrace> AxisExpressionsWithTraces { get; private set; }
        #endregion

        #region [constructor]
        /// <summary>
        /// AxisType is set only here, so an axis keeps its type for its whole life, and the enum is
        /// converted by underlying value without a range check. The list is created here so that
        /// later Add calls never meet a null list.
        /// </summary>
        public Plot2DAxis(AxisType axisType)
        {
            AxisType = (Mathcad14AxesTypes)axisType;
            AxisExpressionsWithTraces = new List<Valbeza.PersistentDataObjects.IMathcad14AxisExpressionWithTrace>();
        }
        #endregion

        #region [IPlot2DAxis]
        /// <summary>
        /// Unlike the setters, this factory rethrows, so a failure reaches the caller instead of
        /// being hidden. The new trace is not attached to this axis; it is stored only when passed
        /// to AddAxisExpressionWithTrace.
        /// </summary>
        public IPlot2DTrace CreateTrace()
        {
            try
            {
                return MCDXConverterComHelper.Invoke<IPlot2DTrace>(new DelegateFunction0<IPlot2DTrace>(TryCreateTrace));
            }
            catch { /* exception shielding (COM) */ throw; }
        }

        private IPlot2DTrace TryCreateTrace()
        {
            try
            {
                // Each call yields a fresh trace with every property at its default.
                return new Plot2DTrace();
            }
            catch { /* exception shielding (COM) */ throw; }
        }

        /// <summary>
        /// Calls the public AddAxisExpressionWithTrace with a null trace, so the work passes
        /// through Invoke twice, once per level.
        /// </summary>
        public void AddAxisExpression([MarshalAs(UnmanagedType.BStr)] string expression)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TryAddAxisExpression), expression);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TryAddAxisExpression(string expression)
        {
            try
            {
                AddAxisExpressionWithTrace(expression, null);
            }
            catch { /* exception shielding (COM) */ }
        }

        /// <summary>
        /// trace may be null; in that case the style check is skipped and the stored entry holds a
        /// null trace.
        /// </summary>
        public void AddAxisExpressionWithTrace([MarshalAs(UnmanagedType.BStr)] string expression, IPlot2DTrace trace)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, IPlot2DTrace>(new Delegate2<string, IPlot2DTrace>(TryAddAxisExpressionWithTrace), expression, trace);
            }
            catch { /* exception shielding (COM) */ }
        }

        private void TryAddAxisExpressionWithTrace(string expression, IPlot2DTrace trace)
        {
            try
            {
                // A line trace whose line style is LineNone has its style changed to value 1
                // through the trace's own public setter before the entry is added. A null trace
                // skips this test by short-circuit.
                if (trace != null
                    && (trace as Plot2DTrace).TraceStyle == Mathcad14TraceStyles.LineTrace
                    && (trace as Plot2DTrace).LineStyle == Mathcad14LineStyles.LineNone)
                {
                    trace.SetTraceStyle(1);
                }

                // If LoadStringToXml throws here, no entry is added, but any style change made
                // above has already taken effect on the trace.
                AxisExpressionsWithTraces.Add(new AxisExpressionWithTrace(McdxConverterUtilities.LoadStringToXml(expression), trace as IMathcad14Plot2DTraces));
            }
            catch { /* exception shielding (COM) */ }
        }
        #endregion
    }
}
