/*
 * Provides the base class that restores a worksheet region from its persisted record onto an
 * existing UI control, together with the math and plot region subclasses. Deserialize(regionData)
 * stores the record and runs the virtual Deserialize. That reads the location, applies common
 * properties and hands the record's item to the control, which returns the children's persistent
 * data. Subclasses override Deserialize to apply height and width at chosen points, and
 * DeserializeEpilog for post-load work. Serialization helpers come from whichever provider is set,
 * and exceptions are gathered recursively across children.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots.Contour.View;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Plots.View;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Windows;
using System.Xml;

namespace Valbeza.Controls.Worksheet
{
    public class RegionPersistentData : IRegionPersistentData
    {
        /// <summary>
        /// Set only by Deserialize(IRegionType) and null before that, while every protected
        /// deserialization helper reads it.
        /// </summary>
        public IRegionType RegionData { get; private set; }
        public UIElement Control { get; private set; }

        public RegionPersistentData(UIElement element)
        {
            Control = element;
        }

        /// <summary>
        /// This is write-only, and it does nothing when Control does not implement
        /// ICalculationHideableChild.
        /// </summary>
        protected bool HideFromCalculationContext
        {
            set
            {
                if (Control is ICalculationHideableChild )
                        (Control as ICalculationHideableChild).HideFromCalculationContext = value;
            }
        }

        /// <summary>
        /// Filled only when the record is an IRegionInWhiteboardType; otherwise it keeps its
        /// current value.
        /// </summary>
        public Point Location { get; set; }

        /// <summary>
        /// These resolve through BaseS11NProvider and give null when no provider is set.
        /// XmlContentDocument alone reads only the serialization provider.
        /// </summary>
        protected PackagePart PackagePart => BaseS11NProvider?.PackagePart;
        protected ISerializationHelper Helper => BaseS11NProvider?.Helper;
        protected XmlDocument XmlContentDocument => S11NProvider?.XmlContentDocument;
        protected XmlNamespaceManager NameSpaceManager => BaseS11NProvider?.NameSpaceManager;

        /// <summary>
        /// The serialization provider wins when both are set. With neither set, it fails a
        /// development assertion and returns null.
        /// </summary>
        private IBaseS11NProvider BaseS11NProvider
        {
            get
            {
                if (S11NProvider != null)
                    return S11NProvider;
                if (DeS11NProvider != null)
                    return DeS11NProvider;
                DebugTools.DevAssert(false, "RegionPersistentData should has or S11NProvider either DS11NProvider");
                return null;
            }
        }

        public IS11NProvider S11NProvider { get; set; }
        public IDeS11NProvider DeS11NProvider { get; set; }
        /// <summary>
        /// Written from outside and read only through AllDeserializationExceptions.
        /// </summary>
        public Exception DeserializationException { private get; set; }
        public IList<IRegionPersistentData> Children { private get; set; }

        /// <summary>
        /// Builds a new list on every read: this region's own exception first, then each child's
        /// collected exceptions in child order, recursively, skipping null results. Example: an own
        /// exception plus children reporting one and zero exceptions gives a list of two.
        /// </summary>
        public virtual IEnumerable<Exception> AllDeserializationExceptions
        {
            get
            {
                var exceptions = DeserializationException != null ? new List<Exception> { DeserializationException } : new List<Exception>();
                if (Children != null)
                {
                    foreach (var childData in Children)
                    {
                        var childDataExceptions = childData.AllDeserializationExceptions;
                        if (childDataExceptions != null)
                            exceptions.AddRange(childDataExceptions);
                    }
                }
                return exceptions;
            }
        }

        /// <summary>
        /// The whole exception tree is rebuilt on each call.
        /// </summary>
        public virtual bool HasDeserializationErrors => !AllDeserializationExceptions.IsNullOrEmpty();

        public virtual object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData regionVisitor))
                throw new ArgumentException("Unknown visitor type to RegionPersistentData");

            return regionVisitor.Visit(this);
        }

        /// <summary>
        /// The record must be stored before the virtual Deserialize runs, because every override
        /// reads RegionData.
        /// </summary>
        public void Deserialize(IRegionType regionData)
        {
            RegionData = regionData;
            Deserialize();
        }

        void DeserializeLocation()
        {
            if (!(RegionData is IRegionInWhiteboardType isRegionInWhiteboard))
                return;

            Location = isRegionInWhiteboard.Location;
        }
        protected void DeserializeCommonRegionProperties()
        {
            // A region id that does not parse as a long is skipped without error.
            if (long.TryParse(RegionData.regionid, out long regionId))
                Helper.SetRegionId(Control, regionId);

            if (RegionData.ConvertedFromMC14)
                SerializationHelperUtils.SetConvertedFromMathcad14(Control);

            if (RegionData.Tag.IsNotEmpty())
                BookmarkTag.SetBookmarkTag(Control, RegionData.Tag);

            DeserializeConversionLossAnotations(RegionData.mc14conversionlossannotations, RegionData.mc14conversionloss);

            // The border is only ever switched on here, so a false flag leaves the control's
            // current border state.
            if (RegionData.ShowBorder)
                Control?.SetIsRegionBorderVisible(true);
        }

        /// <summary>
        /// When names are given, each name that parses as MC14ConversionAnnotationType is added
        /// once and unknown names are dropped. The list is attached even if nothing parsed. With no
        /// names, a set conversion flag attaches the old-style annotation instead.
        /// </summary>
        void DeserializeConversionLossAnotations(string[] annotations, bool isChangedByConversionFromMC14)
        {
            if (annotations != null && annotations.Length > 0)
            {
                var annotationTypeList = new AnnotationTypeList();
                foreach (string annotation in annotations)
                {
                    if (EnumHelper.TryParse<MC14ConversionAnnotationType>(annotation, out var mc14ConversionAnnotationType, false))
                        annotationTypeList.AddOnce(mc14ConversionAnnotationType);
                }

                MC14ConversionAnnotation.SetConversionAnnotations(Control, annotationTypeList);
            }
            else if (isChangedByConversionFromMC14)
                MC14ConversionAnnotation.SetOldConversionAnnotation(Control);
        }

        /// <summary>
        /// Location and common properties come first; then the control receives the record's item.
        /// Control must implement IPersistentDataProvider or the cast throws. The returned child
        /// data feeds AllDeserializationExceptions.
        /// </summary>
        protected virtual void Deserialize()
        {
            DeserializeLocation();
            DeserializeCommonRegionProperties();
            Children = ((IPersistentDataProvider)Control).SetRegionPersistentData(DeS11NProvider, RegionData.Item);
        }

        /// <summary>
        /// Returns the resize sub-element when the control is an IResizableElementInfo whose resize
        /// data is non-null and opts into dimension serialization. Otherwise it returns the control
        /// as a FrameworkElement, or null if it is not one.
        /// </summary>
        public static FrameworkElement GetFrameworkElementForDimensionsSerialization(UIElement control)
        {
            if (control is IResizableElementInfo resizableDS &&
                resizableDS.SubElementToResizeData is {} subElementToResizeData &&
                subElementToResizeData.SerializeDimensions)
                    return subElementToResizeData.Element;

            return control as FrameworkElement;
        }

        /// <summary>
        /// Height is set only when it was saved. A null element fails the assertion and nothing is
        /// set.
        /// </summary>
        protected void DeserializeHeight()
        {
            var framework = GetFrameworkElementForDimensionsSerialization(Control);
            if (DebugTools.AssertNotNull(framework).Passed &&
                RegionData.heightSpecified)
                    framework.Height = RegionData.height;
        }

        /// <summary>
        /// Width follows the same rule: set only when saved, skipped with an assertion when there
        /// is no element.
        /// </summary>
        protected void DeserializeWidth()
        {
            var framework = GetFrameworkElementForDimensionsSerialization(Control);
            if (DebugTools.AssertNotNull(framework).Passed &&
                RegionData.widthSpecified)
                    framework.Width = RegionData.width;
        }

        /// <summary>
        /// Height is applied before width. Subclasses override this to skip sizing or to adjust it
        /// afterward.
        /// </summary>
        protected virtual void DeserializeDimensions()
        {
            DeserializeHeight();
            DeserializeWidth();
        }

        /// <summary>
        /// Post-load hook, empty here. Several subclasses override it without calling the base.
        /// </summary>
        public virtual void DeserializeEpilog()
        {
        }
    }

    /// <summary>
    /// Math region: width is restored only for records not converted from MC14, and the epilog
    /// commits the equation.
    /// </summary>
    public class MathRegionPersistentData : RegionPersistentData
    {
        readonly EquationControl _equationControl;

        public MathRegionPersistentData(EquationControl equationControl) : base(equationControl)
        {
            _equationControl = equationControl;
        }

        public override void DeserializeEpilog()
        {
            _equationControl.Commit();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData regionVisitor))
                throw new ArgumentException("Unknown visitor type to MathRegionPersistentData");

            return regionVisitor.Visit(this);
        }

        protected override void Deserialize()
        {
            base.Deserialize();
            // Height is never restored for math regions; width comes after the common
            // deserialization.
            if (!RegionData.ConvertedFromMC14)
                DeserializeWidth();
        }
    }

    /// <summary>
    /// The empty override stops PlotRegionPersistentData from applying saved height and width, so
    /// 3D plots keep their own size.
    /// </summary>
    public class Plot3DRegionPersistentData : PlotRegionPersistentData
    {
        public Plot3DRegionPersistentData(PlotControl3D element) : base(element)
        {
        }
        protected override void DeserializeDimensions()
        {
        }
    }

    public class ContourPlotRegionPersistentData : PlotRegionPersistentData
    {
        public ContourPlotRegionPersistentData(ContourPlotControl element) : base(element)
        {
        }

        /// <summary>
        /// Contour plots likewise skip saved dimensions.
        /// </summary>
        protected override void DeserializeDimensions()
        {
        }
    }

    /// <summary>
    /// Plot regions are hidden from the calculation context and sized before the common
    /// deserialization, and the epilog is forwarded to the plot control.
    /// </summary>
    public class PlotRegionPersistentData : RegionPersistentData
    {
        public PlotRegionPersistentData(PlotControlBase element) : base(element)
        {
        }

        protected override void Deserialize()
        {
            // Both steps run before base.Deserialize, so the control is hidden and sized before it
            // receives its item.
            HideFromCalculationContext = true;
            DeserializeDimensions();
            base.Deserialize();
        }

        public override void DeserializeEpilog()
        {
            // The cast holds because the constructor accepts only a PlotControlBase and Control
            // cannot be reassigned.
            base.DeserializeEpilog();
            ((PlotControlBase)Control).DeserializeEpilog();
        }

        public override object Accept(IVisitor visitor)
        {
            if (!(visitor is IVisitorFuncOfRegionPersistentData regionVisitor))
                throw new ArgumentException("Unknown visitor type to PlotRegionPersistentData");

            return regionVisitor.Visit(this);
        }
    }
}
