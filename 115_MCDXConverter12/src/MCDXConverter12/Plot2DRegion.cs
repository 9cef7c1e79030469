/*
 * Collects the settings of a 2D plot region from a COM caller and builds its persisted plot data.
 * Each Set method and the TitleVisible and LegendVisible setters route through
 * MCDXConverterComHelper.Invoke to a private Try method that converts and stores one value,
 * swallowing exceptions so that a bad value leaves the property unchanged. The factories
 * CreateNumberFormat and CreatePlot2DAxis rethrow instead and keep what they create: the number
 * format in NumberFormat and each axis in Axes. GetAdaptedRegion passes the region itself to
 * PlotTypeDataObjectsCreator, so axes and settings must be filled in before it runs.
 */
using static MCDXConverter12.McdxConverterHelper;
using Valbeza;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace MCDXConverter12
{
    [Guid("B06A3A91-202F-43B7-8D2A-D23DF9E30366")]
    [ComVisible(false)]
    public class Plot2DRegion : BaseRegion, IPlot2DRegion, IMathcad14Plot2D
    {
        //[IMathcad14Plot2D]
        #region [public Size PlotSize]
        public void SetPlotSize(Double xSize, Double ySize)
        {
            try
            {
                MCDXConverterComHelper.Invoke<Double, Double>(new Delegate2<Double, Double>(TrySetPlotSize), xSize, ySize);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetPlotSize(Double xSize, Double ySize)
        {
            try
            {
                // Both sizes go through WpfUtils.DipsToPoints before the Size is built. If either
                // converted value is negative, the Size constructor throws ArgumentException,
                // which is swallowed and leaves PlotSize as it was.
                PlotSize = new Size(WpfUtils.DipsToPoints(xSize), WpfUtils.DipsToPoints(ySize));
            }
            catch { /* exception shielding (COM) */}
        }

        public Size PlotSize { get; private set; }
        #endregion

        #region [public bool ShowExpressions]
        public void SetShowExpressions(int showExpressions)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetShowExpressions), showExpressions);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetShowExpressions(int showExpressions)
        {
            try
            {
                // This is the reverse of the other flags: zero gives true and any nonzero value
                // gives false, so passing 1 sets ShowExpressions to false.
                ShowExpressions = showExpressions == 0 ? true : false;
            }
            catch { /* exception shielding (COM) */}
        }

        public bool ShowExpressions { get; private set; }
        #endregion

        #region  [public Mathcad14ShowLegend ShowLegend]
        public void SetShowLegend(ShowLegend showLegend)
        {
            try
            {
                MCDXConverterComHelper.Invoke<ShowLegend>(new Delegate1<ShowLegend>(TrySetShowLegend), showLegend);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetShowLegend(ShowLegend showLegend)
        {
            try
            {
                // Converted to Mathcad14ShowLegend by underlying value. C# does not range-check
                // enum casts, so unnamed values are stored as given.
                ShowLegend = (Mathcad14ShowLegend)showLegend;
            }
            catch { /* exception shielding (COM) */}
        }

        public Mathcad14ShowLegend ShowLegend { get; private set; }
        #endregion

        #region [public bool ShowY2]
        public void SetShowY2(int showY2)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetShowY2), showY2);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetShowY2(int showY2)
        {
            try
            {
                // Zero gives false, and any other value gives true.
                ShowY2 = showY2 == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */}
        }

        public bool ShowY2 { get; private set; }
        #endregion

        #region [public bool IsPolar]
        public void SetIsPolar(int isPolar)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetIsPolar), isPolar);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetIsPolar(int isPolar)
        {
            try
            {
                // Any nonzero value sets IsPolar to true, and zero sets it to false.
                IsPolar = isPolar == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */}
        }

        public bool IsPolar { get; private set; }
        #endregion

        #region [public ShowTitle ShowTitle]
        public void SetShowTitle(ShowTitle showTitle)
        {
            try
            {
                MCDXConverterComHelper.Invoke<ShowTitle>(new Delegate1<ShowTitle>(TrySetShowTitle), showTitle);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetShowTitle(ShowTitle showTitle)
        {
            try
            {
                // Converted by underlying value like ShowLegend. This enum-typed ShowTitle is kept
                // apart from the flag held in IsTitleVisible.
                ShowTitle = (Mathcad14ShowTitle)showTitle;
            }
            catch { /* exception shielding (COM) */}
        }

        public Mathcad14ShowTitle ShowTitle { get; private set; }
        #endregion

        #region [public string Title]
        public void SetTitle([MarshalAs(UnmanagedType.BStr)] string title)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(new Delegate1<string>(TrySetTitle), title);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetTitle(string title)
        {
            try
            {
                Title = title;
            }
            catch { /* exception shielding (COM) */}
        }

        public string Title { get; private set; }
        #endregion

        #region [public Mathcad14AxesStyles AxesStyle]
        /// <summary>
        /// The style arrives as a plain int and is cast to Mathcad14AxesStyles with no range check.
        /// </summary>
        public void SetAxesStyle(int axesStyle)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetAxesStyle), axesStyle);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetAxesStyle(int axesStyle)
        {
            try
            {
                AxesStyle = (Mathcad14AxesStyles)axesStyle;
            }
            catch { /* exception shielding (COM) */}
        }

        public Mathcad14AxesStyles AxesStyle { get; private set; }
        #endregion

        #region [public bool SquareAxes]
        public void SetSquareAxes(int squareAxes)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(new Delegate1<int>(TrySetSquareAxes), squareAxes);
            }
            catch { /* exception shielding (COM) */}
        }

        private void TrySetSquareAxes(int squareAxes)
        {
            try
            {
                SquareAxes = squareAxes == 0 ? false : true;
            }
            catch { /* exception shielding (COM) */}
        }

        public bool SquareAxes { get; private set; }
        #endregion

        #region [public bool IsTitleVisible]
        /// <summary>
        /// Starts false and changes only through the TitleVisible setter.
        /// </summary>
        public bool IsTitleVisible { get; private set; }

        /// <summary>
        /// Reads come from IsTitleVisible directly, while writes go through Invoke to
        /// TrySetTitleVisible, so a failed write leaves the old value.
        /// </summary>
        public bool TitleVisible
        {
            get
            {
                return IsTitleVisible;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<bool>(new Delegate1<bool>(TrySetTitleVisible), value);
                }
                catch { /* exception shielding (COM) */}
            }
        }

        private void TrySetTitleVisible(bool value)
        {
            try
            {
                IsTitleVisible = value;
            }
            catch { /* exception shielding (COM) */}
        }
        #endregion

        #region [public bool IsLegendVisible]
        public bool IsLegendVisible { get; private set; }
        /// <summary>
        /// Works like TitleVisible, backed by IsLegendVisible.
        /// </summary>
        public bool LegendVisible
        {
            get
            {
                return IsLegendVisible;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<bool>(new Delegate1<bool>(TrySetLegendVisible), value);
                }
                catch { /* exception shielding (COM) */}
            }
        }

        private void TrySetLegendVisible(bool value)
        {
            try
            {
                IsLegendVisible = value;
            }
            catch { /* exception shielding (COM) */}
        }
        #endregion

        #region [public Valbeza.PersistentDataObjects.IMathcad14ResultFormat NumberFormat]
        /// <summary>
        /// Null until CreateNumberFormat runs; each later call replaces it with a new instance.
        /// </summary>
        public IMathcad14ResultFormat NumberFormat { get; private set; }
        #endregion

        //[IPlot2DRegion]
        #region [public INumberFormat CreateNumberFormat()]
        public INumberFormat CreateNumberFormat()
        {
            try
            {
                return MCDXConverterComHelper.Invoke<INumberFormat>(new DelegateFunction0<INumberFormat>(TryCreateNumberFormat));
            }
            catch { /* exception shielding (COM) */ throw; }
        }

        /// <summary>
        /// The new NumberFormat is stored in NumberFormat and then returned, replacing any earlier
        /// one.
        /// </summary>
        private INumberFormat TryCreateNumberFormat()
        {
            try
            {
                NumberFormat result = new NumberFormat();
                NumberFormat = result;
                return result;
            }
            catch { /* exception shielding (COM) */ throw; }
        }
        #endregion

        #region [public IPlot2DAxis CreatePlot2DAxis(AxisType axisType)]
        /// <summary>
        /// Rethrows on failure, unlike the setters, so the caller never receives a silent null
        /// axis.
        /// </summary>
        public IPlot2DAxis CreatePlot2DAxis(AxisType axisType)
        {
            try
            {
                return MCDXConverterComHelper.Invoke<IPlot2DAxis, AxisType>(new DelegateFunction1<IPlot2DAxis, AxisType>(TryCreatePlot2DAxis), axisType);
            }
            catch { /* exception shielding (COM) */ throw; }
        }

        /// <summary>
        /// The axis is added to Axes before it is returned, so every axis the caller receives and
        /// configures is already part of the plot. The as cast cannot yield null, because
        /// Plot2DAxis implements IPlot2DAxis.
        /// </summary>
        private IPlot2DAxis TryCreatePlot2DAxis(AxisType axisType)
        {
            try
            {
                IMathcad14Plot2DAxis newAxis = new Plot2DAxis(axisType);
                Axes.Add(newAxis);
                return newAxis as IPlot2DAxis;
            }
            catch { /* exception shielding (COM) */throw; }
        }
        #endregion

        #region [public System.Collections.Generic.IList<Valbeza.PersistentDataObjects.IMathcad14Plot2DAxis> Axes]
        /// <summary>
        /// Order follows the CreatePlot2DAxis calls. Nothing limits or deduplicates axes, so
        /// several axes of the same AxisType can coexist.
        /// </summary>
        public IList<IMathcad14Plot2DAxis> Axes { get; private set; }
        #endregion

        #region [constructor]
        /// <summary>
        /// The 3 is only an initial capacity; Axes grows past it as more axes are created.
        /// </summary>
        public Plot2DRegion(string regionData) : base(regionData) { Axes = new List<IMathcad14Plot2DAxis>(3); }
        #endregion

        #region [public override object GetAdaptedRegion(object settings)]
        public override object GetAdaptedRegion(object settings)
        {
            // settings is cast explicitly, so anything that isn't a DataObjectHelper throws
            // InvalidCastException here, unlike the as cast in OleObjectRegion; null passes
            // through.
            plotType plot = PlotTypeDataObjectsCreator.CreateMC14PlotDataObject(this, XmlRegionData, (DataObjectHelper)settings, NewRegion);
            NewRegion.Item = plot;
            return NewRegion;
        }
        #endregion
    }
}
