/*
 * Gathers the data of one 3D plot region. A COM caller sets scalar view settings through Set
 * methods and builds child objects through the Create methods, each of which stores the new object
 * in this region before returning it. During conversion, GetAdaptedRegion passes the region
 * itself, the raw region XML and the settings to PlotTypeDataObjectsCreator to produce the output
 * plot object. Plots can be added one at a time with CreatePlot3DModel, or preallocated with
 * SetPlotsCollectionWithDefaultValues and then addressed by index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Xml;
using MCDXSerializer.MCDXClasses.SerializableClasses;
using RegionPersistentData;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentDataObjects;
using Valbeza.PersistentDataObjects.Mathcad14;
using Valbeza.PersistentDataObjects.Mathcad14.XmlDataObjectsMathcad11;
using Ptc.Wpf;

namespace MCDXConverter7
{
    [ComVisible(false)]
    [Guid("AA386B31-BFF3-4B2C-B58C-95C9800AAC51")]
    public class Plot3DRegion : BaseRegion, IPlot3DRegion, IPlot3DRegion2, IMathcad14Plot3DRegion
    {
        public Plot3DRegion(string regionData)
            : base(regionData)
        {
            // The lists exist from construction so that the Create methods can always add to them;
            // the capacity of 3 for axes and back planes is only an initial size, not a limit.
            PlotsCollection = new List<IMathcad14Plot3DModel>();
            Axes = new List<IMathcad14Plot3DAxis>(3);
            BackPlanes = new List<IMathcad14Plot3DBackPlane>(3);
        }

        #region IMathcad14Plot3DRegion members

        public string Title { get; private set; }

        public void SetTitle(string title)
        {
            Title = title;
        }

        public Mathcad14Plot3DTittlePosition TitlePosition { get; private set; }

        public void SetTitlePosition(short position)
        {
            // Unchecked cast from short, so an unknown code becomes an unnamed enum value.
            TitlePosition = (Mathcad14Plot3DTittlePosition)position;
        }

        public IList<IMathcad14Plot3DModel> PlotsCollection { get; private set; }

        public IPlot3DModel CreatePlot3DModel()
        {
            // The model is added before it is returned, so the caller fills in an object the
            // region already holds; the as-cast cannot yield null because Plot3DModel implements
            // IPlot3DModel.
            IMathcad14Plot3DModel plot = new Plot3DModel();
            PlotsCollection.Add(plot);
            return plot as IPlot3DModel;
        }

        public XmlNode Expressions { get; private set; }

        public void SetExpressions(string expressions)
        {
            // A null string leaves Expressions null, and malformed XML throws XmlException from
            // the parser.
            Expressions = McdxConverterHelper.McdxConverterUtilities.LoadStringToXml(expressions);
        }

        public IList<IMathcad14Plot3DAxis> Axes { get; private set; }

        public MCDXConverter7.IPlot3DAxis CreatePlot3DAxis(AxisType axisType)
        {
            // Axes are appended in call order, and each call adds a new entry, so calling twice
            // with the same AxisType stores two axes.
            IMathcad14Plot3DAxis axis = new Plot3DAxis(axisType);
            Axes.Add(axis);
            return axis as IPlot3DAxis;
        }

        public float Rotation { get; private set; }

        public void SetRotation(float rotation)
        {
            Rotation = rotation;
        }

        public float Tilt { get; private set; }
        public void SetTilt(float tilt)
        {
            Tilt = tilt;
        }

        public float Twist { get; private set; }
        public void SetTwist(float twist)
        {
            Twist = twist;
        }

        public double Zoom { get; private set; }
        public void SetZoom(double zoom)
        {
            Zoom = zoom;
        }

        public Mathcad14Plot3DGeneralAxesStyle AxesStyle { get; private set; }
        public void SetAxesStyle(short axesStyle)
        {
            AxesStyle = (Mathcad14Plot3DGeneralAxesStyle)axesStyle;
        }

        public bool EqualScales { get; private set; }
        public void SetEqualScales([MarshalAs(UnmanagedType.VariantBool)] bool equalScale)
        {
            EqualScales = equalScale;
        }

        public bool ShowBorder { get; private set; }

        public void SetShowBorder([MarshalAs(UnmanagedType.VariantBool)] bool showBorder)
        {
            ShowBorder = showBorder;
        }

        public Mathcad14RgbaColor BorderColor { get; private set; }
        public void SetBorderColor(byte red, byte green, byte blue, byte alpha)
        {
            BorderColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public bool ShowBox { get; private set; }

        public void SetShowBox([MarshalAs(UnmanagedType.VariantBool)] bool showBox)
        {
            ShowBox = showBox;
        }

        public Mathcad14RgbaColor BoxColor { get; private set; }
        public void SetBoxColor(byte red, byte green, byte blue, byte alpha)
        {
            BoxColor = new Mathcad14RgbaColor(red, green, blue, alpha);
        }

        public bool EnableFog { get; private set; }

        public void SetEnableFog([MarshalAs(UnmanagedType.VariantBool)] bool enableFog)
        {
            EnableFog = enableFog;
        }

        public bool Perspective { get; private set; }


        public void SetPerspective([MarshalAs(UnmanagedType.VariantBool)] bool perspective)
        {
            Perspective = perspective;
        }

        public short VerticalScale { get; private set; }

        public void SetVerticalScale(short verticalScale)
        {
            VerticalScale = verticalScale;
        }

        public short ViewingDistance { get; private set; }

        public void SetViewingDistance(short viewingDistance)
        {
            ViewingDistance = viewingDistance;
        }

        public bool HighQualityPrinting { get; private set; }

        public void SetHighQualityPrinting([MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            HighQualityPrinting = value;
        }

        public IList<IMathcad14Plot3DBackPlane> BackPlanes { get; private set; }

        public MCDXConverter7.IPlot3DBackPlane CreatePlot3DBackPlane(BackPlaneType backPlaneType)
        {
            // Follows the same append-and-return pattern as CreatePlot3DAxis, and duplicates of a
            // plane type are kept.
            IMathcad14Plot3DBackPlane backPlane = new Plot3DBackPlane(backPlaneType);
            BackPlanes.Add(backPlane);
            return backPlane as IPlot3DBackPlane;
        }

        public IMathcad14Plot3DLighting Lighting { get; private set; }

        public MCDXConverter7.IPlot3DLighting CreatePlot3DLighting()
        {
            // Only one lighting object is kept: a second call replaces the first, and Lighting
            // stays null until this method is called.
            Lighting = new Plot3DLighting();
            return Lighting as IPlot3DLighting;
        }

        public Size Plot3DSize { get; private set; }
        public void SetPlot3DSize(double width, double height)
        {
            // Width and height are passed through WpfUtils.DipsToPoints before being stored.
            Plot3DSize = new Size(WpfUtils.DipsToPoints(width), WpfUtils.DipsToPoints(height));
        }

        public int EmbeddedRegionsCount { get; private set; }

        public void SetAnnotationsCount(int count)
        {
            // The count supplied by the caller is exposed as EmbeddedRegionsCount.
            EmbeddedRegionsCount = count;
        }

        #endregion //IMathcad14Plot3DRegion members

        #region IPlot3DRegion2 members

        public void SetIsScatterPlotValueForModel(int modelNumber, [MarshalAs(UnmanagedType.VariantBool)] bool value)
        {
            // Indexes outside 0..Count-1 are silently ignored, so the flag reaches only a model
            // that already exists. Example: with 2 models, index 2 does nothing. Add the models
            // with SetPlotsCollectionWithDefaultValues or CreatePlot3DModel before calling this.
            if (PlotsCollection != null
                && modelNumber >= 0
                && modelNumber < PlotsCollection.Count)
            {
                (PlotsCollection[modelNumber] as IPlot3DModel2).SetIsScatterPlot(value);
            }
        }

        #endregion //IPlot3DRegion2 members

        #region IPlot3DRegion3 members

        public void SetPlotsCollectionWithDefaultValues(int plotsAmount)
        {
            // Replaces the collection, so models added earlier by CreatePlot3DModel are dropped. A
            // negative plotsAmount makes the List constructor throw ArgumentOutOfRangeException,
            // and 0 gives an empty list.
            PlotsCollection = new List<IMathcad14Plot3DModel>(plotsAmount);
            for (int i = 0; i < plotsAmount; i++)
            {
                PlotsCollection.Add(new Plot3DModel());
            }
            // The flag is set even for zero plots and is never cleared afterward.
            DefaultValuePlotsInCollectionWasSet = true;
        }

        public bool DefaultValuePlotsInCollectionWasSet { get; private set; }

        #endregion //IPlot3DRegion3 members

        public override object GetAdaptedRegion(object settings)
        {
            // settings must be a DataObjectHelper, or the explicit cast throws
            // InvalidCastException; the created plot object replaces NewRegion.Item, and that same
            // NewRegion is returned.
            plotType plotRegion = PlotTypeDataObjectsCreator.CreatePlotDataObjectForMC14Plot3D(this, XmlRegionData, ((DataObjectHelper)settings));
            NewRegion.Item = plotRegion;
            return NewRegion;
        }
    }
}
