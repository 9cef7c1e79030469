/*
 * Collects the settings of a 3D plot region one value at a time through public Set and Create
 * methods, and turns them into a persistent data object on request. Each public method hands a
 * private Try counterpart to MCDXConverterComHelper.Invoke, and the Try method writes a property
 * or appends a child object. Setter failures are caught and dropped, so the previous value stays,
 * while the Create methods rethrow. Child models, axes and back planes build up in lists made by
 * the constructor. GetAdaptedRegion then passes the whole region to PlotTypeDataObjectsCreator, so
 * it belongs after the setters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml;
using Valbeza.PersistentDataObjects;
using Valbeza.Wpf;
using static MCDXConverter12.McdxConverterHelper;
using Delegate = System.Delegate;

namespace MCDXConverter12
{
    [ComVisible(false)]
    [Guid("B875120D-C6CF-468A-B3A0-D7EF40A14C72")]
    public class Plot3DRegion : BaseRegion, IPlot3DRegion, IPlot3DRegion2, IMathcad14Plot3DRegion
    {
        #region Constructors and Destructors

        /// <summary>
        /// The three child lists start empty. The capacity of 3 given for axes and back planes is
        /// only an initial size, so later Create calls can still add more items. Lighting stays
        /// null until CreatePlot3DLighting runs.
        /// </summary>
        public Plot3DRegion(string regionData): base(regionData)
        {
            this.PlotsCollection = new List<IMathcad14Plot3DModel>();
            this.Axes = new List<IMathcad14Plot3DAxis>(3);
            this.BackPlanes = new List<IMathcad14Plot3DBackPlane>(3);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until SetTitle succeeds.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Any exception from Invoke or from the assignment is caught here, so the caller gets no
        /// sign that the value was not stored.
        /// </summary>
        public void SetTitle(string title)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetTitle, title);
            }
            catch
            {
            }
        }

        private void TrySetTitle(string title)
        {
            try
            {
                this.Title = title;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Holds the raw short from SetTitlePosition, read as this enum.
        /// </summary>
        public Mathcad14Plot3DTittlePosition TitlePosition { get; private set; }

        public void SetTitlePosition(short position)
        {
            try
            {
                MCDXConverterComHelper.Invoke<short>(TrySetTitlePosition, position);
            }
            catch
            {
            }
        }

        private void TrySetTitlePosition(short position)
        {
            try
            {
                // An enum cast never checks range, so a short with no matching member is stored
                // unchanged rather than rejected.
                this.TitlePosition = (Mathcad14Plot3DTittlePosition)position;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Index order is creation order, and modelNumber in SetIsScatterPlotValueForModel uses
        /// this numbering. SetPlotsCollectionWithDefaultValues replaces this list with a new one.
        /// </summary>
        public IList<IMathcad14Plot3DModel> PlotsCollection { get; private set; }

        /// <summary>
        /// Unlike the setters, this rethrows, so a failure in Invoke or in building the model
        /// reaches the caller.
        /// </summary>
        public IPlot3DModel CreatePlot3DModel()
        {
            try
            {
                return MCDXConverterComHelper.Invoke(TryCreatePlot3DModel);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DModel TryCreatePlot3DModel()
        {
            try
            {
                // Every call adds one more model, with no duplicate or maximum check. Two calls
                // give a two-item list of distinct objects.
                var plot3DModel = new Plot3DModel();
                this.PlotsCollection.Add(plot3DModel);
                // The model is added before it is returned, so the caller and PlotsCollection hold
                // the same object.
                return plot3DModel;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Parsed XML of the plot's expressions, null until a string has parsed.
        /// </summary>
        public XmlNode Expressions { get; private set; }

        public void SetExpressions(string expressions)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetExpressions, expressions);
            }
            catch
            {
            }
        }

        private void TrySetExpressions(string expressions)
        {
            try
            {
                // If LoadStringToXml throws, the catch leaves Expressions at its earlier value,
                // which is null on a fresh region.
                this.Expressions = McdxConverterUtilities.LoadStringToXml(expressions);
            }
            catch
            {
            }
        }

        public IList<IMathcad14Plot3DAxis> Axes { get; private set; }

        /// <summary>
        /// Each call appends a new axis of the given type, even when an axis of that type already
        /// exists. List position, not type, tells such axes apart.
        /// </summary>
        public IPlot3DAxis CreatePlot3DAxis(AxisType axisType)
        {
            try
            {
                return MCDXConverterComHelper.Invoke(TryCreatePlot3DAxis, axisType);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DAxis TryCreatePlot3DAxis(AxisType axisType)
        {
            try
            {
                var plot3DAxis = new Plot3DAxis(axisType);
                this.Axes.Add(plot3DAxis);
                return plot3DAxis;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rotation, tilt and twist are stored exactly as passed, with no range check and no unit
        /// conversion, unlike Plot3DSize.
        /// </summary>
        public float Rotation { get; private set; }

        public void SetRotation(float rotation)
        {
            try
            {
                MCDXConverterComHelper.Invoke<float>(TrySetRotation, rotation);
            }
            catch
            {
            }
        }

        private void TrySetRotation(float rotation)
        {
            try
            {
                this.Rotation = rotation;
            }
            catch
            {
            }
        }

        public float Tilt { get; private set; }

        public void SetTilt(float tilt)
        {
            try
            {
                MCDXConverterComHelper.Invoke<float>(TrySetTilt, tilt);
            }
            catch
            {
            }
        }

        private void TrySetTilt(float tilt)
        {
            try
            {
                this.Tilt = tilt;
            }
            catch
            {
            }
        }

        public float Twist { get; private set; }

        public void SetTwist(float twist)
        {
            try
            {
                MCDXConverterComHelper.Invoke<float>(TrySetTwist, twist);
            }
            catch
            {
            }
        }

        private void TrySetTwist(float twist)
        {
            try
            {
                this.Twist = twist;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Zoom is a double while the three angles are floats, and it too is stored unscaled.
        /// </summary>
        public double Zoom { get; private set; }

        public void SetZoom(double zoom)
        {
            try
            {
                MCDXConverterComHelper.Invoke<double>(TrySetZoom, zoom);
            }
            catch
            {
            }
        }

        private void TrySetZoom(double zoom)
        {
            try
            {
                this.Zoom = zoom;
            }
            catch
            {
            }
        }

        public Mathcad14Plot3DGeneralAxesStyle AxesStyle { get; private set; }

        public void SetAxesStyle(short axesStyle)
        {
            try
            {
                MCDXConverterComHelper.Invoke<short>(TrySetAxesStyle, axesStyle);
            }
            catch
            {
            }
        }

        private void TrySetAxesStyle(short axesStyle)
        {
            try
            {
                // As with TitlePosition, the short becomes the enum without a range check.
                this.AxesStyle = (Mathcad14Plot3DGeneralAxesStyle)axesStyle;
            }
            catch
            {
            }
        }

        public bool EqualScales { get; private set; }

        /// <summary>
        /// VariantBool marshals the COM VARIANT_BOOL form, where true is -1, into a .NET bool
        /// before the value reaches Invoke. The other bool setters below do the same.
        /// </summary>
        public void SetEqualScales([MarshalAs(UnmanagedType.VariantBool)] bool equalScale)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetEqualScales, equalScale);
            }
            catch
            {
            }
        }

        private void TrySetEqualScales(bool equalScale)
        {
            try
            {
                this.EqualScales = equalScale;
            }
            catch
            {
            }
        }

        public bool ShowBorder { get; private set; }

        public void SetShowBorder([MarshalAs(UnmanagedType.VariantBool)] bool showBorder)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetShowBorder, showBorder);
            }
            catch
            {
            }
        }

        private void TrySetShowBorder(bool showBorder)
        {
            try
            {
                this.ShowBorder = showBorder;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Until set, each color holds its type's default value.
        /// </summary>
        public Mathcad14RgbaColor BorderColor { get; private set; }

        public void SetBorderColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                // The four byte channels go through an explicit Valbeza.Delegate4 built from the
                // Try method, followed by the values in red, green, blue, alpha order.
                MCDXConverterComHelper.Invoke(new Valbeza.Delegate4<byte, byte, byte, byte>(TrySetBorderColor), red, green, blue, alpha);
            }
            catch
            {
            }
        }

        private void TrySetBorderColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                // The channels are packed in arrival order, and a new color object replaces the
                // stored one.
                this.BorderColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        public bool ShowBox { get; private set; }

        public void SetShowBox([MarshalAs(UnmanagedType.VariantBool)] bool showBox)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetShowBox, showBox);
            }
            catch
            {
            }
        }

        private void TrySetShowBox(bool showBox)
        {
            try
            {
                this.ShowBox = showBox;
            }
            catch
            {
            }
        }

        public Mathcad14RgbaColor BoxColor { get; private set; }

        public void SetBoxColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                MCDXConverterComHelper.Invoke(new Valbeza.Delegate4<byte, byte, byte, byte>(TrySetBoxColor), red, green, blue, alpha);
            }
            catch
            {
            }
        }

        private void TrySetBoxColor(byte red, byte green, byte blue, byte alpha)
        {
            try
            {
                this.BoxColor = new Mathcad14RgbaColor(red, green, blue, alpha);
            }
            catch
            {
            }
        }

        public bool EnableFog { get; private set; }

        public void SetEnableFog([MarshalAs(UnmanagedType.VariantBool)] bool enableFog)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetEnableFog, enableFog);
            }
            catch
            {
            }
        }

        private void TrySetEnableFog(bool enableFog)
        {
            try
            {
                this.EnableFog = enableFog;
            }
            catch
            {
            }
        }

        public bool Perspective { get; private set; }

        public void SetPerspective([MarshalAs(UnmanagedType.VariantBool)] bool perspective)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetPerspective, perspective);
            }
            catch
            {
            }
        }

        private void TrySetPerspective(bool perspective)
        {
            try
            {
                this.Perspective = perspective;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Vertical scale and viewing distance are kept as raw shorts with no bounds check.
        /// </summary>
        public short VerticalScale { get; private set; }

        public void SetVerticalScale(short verticalScale)
        {
            try
            {
                MCDXConverterComHelper.Invoke<short>(TrySetVerticalScale, verticalScale);
            }
            catch
            {
            }
        }

        private void TrySetVerticalScale(short verticalScale)
        {
            try
            {
                this.VerticalScale = verticalScale;
            }
            catch
            {
            }
        }

        public short ViewingDistance { get; private set; }

        public void SetViewingDistance(short viewingDistance)
        {
            try
            {
                MCDXConverterComHelper.Invoke<short>(TrySetViewingDistance, viewingDistance);
            }
            catch
            {
            }
        }

        private void TrySetViewingDistance(short viewingDistance)
        {
            try
            {
                this.ViewingDistance = viewingDistance;
            }
            catch
            {
            }
        }

        public bool HighQualityPrinting { get; private set; }

        public void SetHighQualityPrinting([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<bool>(TrySetHighQualityPrinting, value);
            }
            catch
            {
            }
        }

        private void TrySetHighQualityPrinting(bool value)
        {
            try
            {
                this.HighQualityPrinting = value;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same append-only rule as Axes: a repeated back plane type is kept as a separate entry.
        /// </summary>
        public IList<IMathcad14Plot3DBackPlane> BackPlanes { get; private set; }

        public IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType)
        {
            try
            {
                return MCDXConverterComHelper.Invoke(TryCreatePlot3DBackPlane, backPlaneType);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DBackPlane TryCreatePlot3DBackPlane(BackPlaneType backPlaneType)
        {
            try
            {
                var plot3DBackPlane = new Plot3DBackPlane(backPlaneType);
                this.BackPlanes.Add(plot3DBackPlane);
                return plot3DBackPlane;
            }
            catch
            {
                throw;
            }
        }

        public IMathcad14Plot3DLighting Lighting { get; private set; }

        public IPlot3DLighting CreatePlot3DLighting()
        {
            try
            {
                return MCDXConverterComHelper.Invoke(TryCreatePlot3DLighting);
            }
            catch
            {
                throw;
            }
        }

        private IPlot3DLighting TryCreatePlot3DLighting()
        {
            try
            {
                // A second call replaces the stored lighting object, and this region no longer
                // refers to the earlier one.
                this.Lighting = new Plot3DLighting();
                // The as cast returns null instead of throwing if the new object does not
                // implement IPlot3DLighting.
                return this.Lighting as IPlot3DLighting;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Held in points, not in the DIP values passed to SetPlot3DSize.
        /// </summary>
        public Size Plot3DSize { get; private set; }

        public void SetPlot3DSize(double width, double height)
        {
            try
            {
                MCDXConverterComHelper.Invoke(TrySetPlot3DSize, width, height);
            }
            catch
            {
            }
        }

        private void TrySetPlot3DSize(double width, double height)
        {
            try
            {
                // Both sides go through WpfUtils.DipsToPoints before the WPF Size is built. Size
                // throws ArgumentException for a negative width or height, and the catch then
                // keeps the previous size.
                this.Plot3DSize = new Size(WpfUtils.DipsToPoints(width), WpfUtils.DipsToPoints(height));
            }
            catch
            {
            }
        }

        public int EmbeddedRegionsCount { get; private set; }

        /// <summary>
        /// The count is stored as EmbeddedRegionsCount, since this class has no separate
        /// annotations property.
        /// </summary>
        public void SetAnnotationsCount(int count)
        {
            try
            {
                MCDXConverterComHelper.Invoke<int>(TrySetAnnotationsCount, count);
            }
            catch
            {
            }
        }

        private void TrySetAnnotationsCount(int count)
        {
            try
            {
                // Annotations is an expandable collection for immediate labels on a graph.
                // The exact meaning is not important, as we adapt embedded regions's count correctly.
                this.EmbeddedRegionsCount = count;
            }
            catch
            {
            }
        }

        /// <summary>
        /// modelNumber is a zero-based index into PlotsCollection, so the models must already exist
        /// before this call, made by CreatePlot3DModel or SetPlotsCollectionWithDefaultValues.
        /// </summary>
        public void SetIsScatterPlotValueForModel(int modelNumber, [MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            try
            {
                MCDXConverterComHelper.Invoke(TrySetIsScatterPlotValueForModel, modelNumber, value);
            }
            catch
            {
            }
        }

        private void TrySetIsScatterPlotValueForModel(int modelNumber, bool value)
        {
            try
            {
                // Out-of-range numbers are ignored: with three models, 0 to 2 reach a model, while
                // 3 or -1 do nothing. An element that is not IPlot3DModel2 gives null from the as
                // cast, and the exception that follows is caught.
                if ((this.PlotsCollection != null) && (modelNumber >= 0) && (modelNumber < this.PlotsCollection.Count))
                {
                    (this.PlotsCollection[modelNumber] as IPlot3DModel2).SetIsScatterPlot(value);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces plots collection with a new one of specified size,
        /// filled with default value plots.
        /// </summary>
        /// <param name="plotsAmount">Amount of plots in the new collection.</param>
        public void SetPlotsCollectionWithDefaultValues(int plotsAmount)
        {
            // Unlike the other members, this neither goes through Invoke nor catches anything. A
            // negative plotsAmount makes the List constructor throw ArgumentOutOfRangeException to
            // the caller. Earlier models are dropped, and zero gives an empty list but still sets
            // the flag.
            this.PlotsCollection = new List<IMathcad14Plot3DModel>(plotsAmount);
            for (int i = 0; i < plotsAmount; ++i)
            {
                this.PlotsCollection.Add(new Plot3DModel());
            }

            this.DefaultValuePlotsInCollectionWasSet = true;
        }

        /// <summary>
        /// Becomes true on the first SetPlotsCollectionWithDefaultValues call and stays true,
        /// because nothing in this class resets it.
        /// </summary>
        public bool DefaultValuePlotsInCollectionWasSet { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// A non-null settings value that is not a DataObjectHelper makes the direct cast throw
        /// InvalidCastException, which is not caught here. The created object becomes
        /// NewRegion.Item, and NewRegion itself is returned.
        /// </summary>
        public override object GetAdaptedRegion(object settings)
        {
            var plotDataObject = PlotTypeDataObjectsCreator.CreatePlotDataObjectForMC14Plot3D(this, this.XmlRegionData, (DataObjectHelper)settings);
            this.NewRegion.Item = plotDataObject;
            return NewRegion;
        }

        #endregion
    }
}
