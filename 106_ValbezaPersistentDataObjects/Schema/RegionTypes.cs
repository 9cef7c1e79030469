// The worksheet file format's region classes (schema worksheet50): the region record that places
// an item on the worksheet, its header/footer, text-embedded, Excel and solve-block variants, and
// the enumerations they carry. Compiled with Valbeza.Controls.Core (077), which uses them and
// which they use.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Xml;
using System.Xml.Serialization;
using Valbeza.PersistentData;
using Valbeza.Serialization;

namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// A saved region: its item (math, text, plot...), id, bookmark tag, size and the notes left
    /// by the conversion from the legacy format.
    /// </summary>
    public interface IRegionType : IS11NProvider
    {
        object Item { get; set; }

        string regionid { get; set; }

        string Tag { get; set; }

        bool ShowBorder { get; set; }

        /// <summary>
        /// True when the region was made by converting a legacy (version 14) worksheet.
        /// </summary>
        bool ConvertedFromMC14 { get; }

        IS11NProvider S11NProvider { get; set; }

        double height { get; set; }

        bool heightSpecified { get; set; }

        double width { get; set; }

        bool widthSpecified { get; set; }

        double actualHeight { get; set; }

        bool actualHeightSpecified { get; set; }

        double actualWidth { get; set; }

        bool actualWidthSpecified { get; set; }

        /// <summary>
        /// Set on regions that the legacy conversion changed, for files that carry no annotation
        /// list.
        /// </summary>
        bool mc14conversionloss { get; set; }

        /// <summary>
        /// Names of <see cref="MC14ConversionAnnotationType"/> members.
        /// </summary>
        string[] mc14conversionlossannotations { get; set; }

        void SetHeight(double value);

        void SetWidth(double value);
    }

    /// <summary>
    /// A region placed on a whiteboard or worksheet at a location.
    /// </summary>
    public interface IRegionInWhiteboardType : IRegionType
    {
        Point Location { get; set; }
    }

    /// <summary>
    /// A region embedded in a text, at a caret position of that text.
    /// </summary>
    public interface IRegionInTextType : IRegionType
    {
        string textcaretposition { get; set; }
    }

    /// <summary>
    /// An item that collects notes about what the legacy conversion could not carry over; the
    /// region holding the item writes them with its own.
    /// </summary>
    public interface IMC14AnnotationProvider
    {
        List<string> MC14ConversionLossAnnotationsLocal { get; set; }

        void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation);

        void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations);
    }

    /// <summary>
    /// An item whose calculation can be switched off; such items do not take part in calculation.
    /// </summary>
    public interface ICalculationHideable
    {
        bool IsCalculationDisabled { get; }
    }

    /// <summary>
    /// Data that has to be brought into its saved form before it is written.
    /// </summary>
    public interface IHasPreSerialize
    {
        void PreSerialize();
    }

    public static class MC14ConversionAnnotationTypeExtensions
    {
        public static string[] ConvertMC14ConversionLossAnnotationsToStringArray(this IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            return annotations.Select(annotation => annotation.ToString()).ToArray();
        }
    }

    /// <summary>
    /// Passes the packing requests of a data object on to <see cref="S11NProvider"/>: the data
    /// object that holds it, and at the top the serializer that writes the package part.
    /// </summary>
    public abstract class S11NProviderLink : IS11NProvider
    {
        [XmlIgnore]
        public IS11NProvider S11NProvider { get; set; }

        PackagePart IBaseS11NProvider.PackagePart => S11NProvider?.PackagePart;

        ISerializationHelper IBaseS11NProvider.Helper => S11NProvider?.Helper;

        XmlNamespaceManager IBaseS11NProvider.NameSpaceManager => S11NProvider?.NameSpaceManager;

        XmlDocument IBaseS11NProvider.XmlContentDocument => S11NProvider?.XmlContentDocument;

        bool IBaseS11NProvider.UseOverrides => S11NProvider != null && S11NProvider.UseOverrides;

        string IS11NProvider.PackExternalObject(string sourceFileName, string objectUniqueId, ExternalObjectType objectType)
        {
            return ProviderForPacking.PackExternalObject(sourceFileName, objectUniqueId, objectType);
        }

        string IS11NProvider.PackIncludedWorksheet(string fullFilePath, DateTime lastSavedDate, string includedUniqueId, Func<Package, string, PackagePart> writePackagePart)
        {
            return ProviderForPacking.PackIncludedWorksheet(fullFilePath, lastSavedDate, includedUniqueId, writePackagePart);
        }

        string IS11NProvider.PackFlowDocument(FlowDocument flowDocument, string flowUniqueId)
        {
            return ProviderForPacking.PackFlowDocument(flowDocument, flowUniqueId);
        }

        string IS11NProvider.PackProtectedPart(Stream content, string uniqueId, string regionType)
        {
            return ProviderForPacking.PackProtectedPart(content, uniqueId, regionType);
        }

        private IS11NProvider ProviderForPacking
        {
            get
            {
                if (S11NProvider == null)
                {
                    throw new InvalidOperationException(GetType().Name + " is not attached to a serializer, so its content cannot be packed.");
                }
                return S11NProvider;
            }
        }

        /// <summary>
        /// Attaches a child data object to this one, unless it already has a provider.
        /// </summary>
        protected void Attach(object child)
        {
            if (child is S11NProviderLink link && link.S11NProvider == null && !ReferenceEquals(link, this))
            {
                link.S11NProvider = this;
            }
        }
    }

    /// <summary>
    /// Common part of all saved regions: id, bookmark tag, position and size, the legacy
    /// conversion marks and notes.
    /// </summary>
    public abstract class regionBase : S11NProviderLink, IRegionInWhiteboardType
    {
        private object _item;
        private string[] _annotations;

        protected object ItemValue
        {
            get { return _item; }
            set
            {
                _item = value;
                Attach(value);
            }
        }

        [XmlIgnore]
        public object Item
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }

        [XmlAttribute("region-id")]
        public string regionid { get; set; }

        [XmlAttribute("tag")]
        public string Tag { get; set; }

        [XmlAttribute("show-border")]
        [DefaultValue(false)]
        public bool ShowBorder { get; set; }

        [XmlAttribute("left")]
        public double left { get; set; }

        [XmlAttribute("top")]
        public double top { get; set; }

        [XmlAttribute("width")]
        public double width { get; set; }

        [XmlIgnore]
        public bool widthSpecified { get; set; }

        [XmlAttribute("height")]
        public double height { get; set; }

        [XmlIgnore]
        public bool heightSpecified { get; set; }

        [XmlAttribute("actual-width")]
        public double actualWidth { get; set; }

        [XmlIgnore]
        public bool actualWidthSpecified { get; set; }

        [XmlAttribute("actual-height")]
        public double actualHeight { get; set; }

        [XmlIgnore]
        public bool actualHeightSpecified { get; set; }

        [XmlAttribute("converted-from")]
        public applicationVersionType convertedfrom { get; set; }

        [XmlIgnore]
        public bool convertedfromSpecified { get; set; }

        [XmlAttribute("mc14-conversion-loss")]
        [DefaultValue(false)]
        public bool mc14conversionloss { get; set; }

        /// <summary>
        /// The region's own notes followed by those its item collected; null when there are none.
        /// </summary>
        [XmlAttribute("mc14-conversion-loss-annotations")]
        public string[] mc14conversionlossannotations
        {
            get
            {
                var itemAnnotations = (_item as IMC14AnnotationProvider)?.MC14ConversionLossAnnotationsLocal;
                if (itemAnnotations == null || itemAnnotations.Count == 0)
                {
                    return _annotations;
                }
                return (_annotations ?? new string[0]).Union(itemAnnotations).ToArray();
            }
            set { _annotations = value; }
        }

        [XmlIgnore]
        public bool ConvertedFromMC14
        {
            get { return convertedfromSpecified && convertedfrom == applicationVersionType.Item14; }
        }

        [XmlIgnore]
        public Point Location
        {
            get { return new Point(left, top); }
            set
            {
                left = value.X;
                top = value.Y;
            }
        }

        /// <summary>
        /// How far the converted top lies below the top the region had in the legacy worksheet.
        /// </summary>
        [XmlIgnore]
        public double MC15TopOffset { get; set; }

        /// <summary>
        /// The top the region had in the legacy worksheet.
        /// </summary>
        [XmlIgnore]
        public double MC15Top
        {
            get { return top - MC15TopOffset; }
        }

        /// <summary>
        /// The region's part in a solve block, found while converting a legacy worksheet.
        /// </summary>
        [XmlIgnore]
        public SolveBlockMemberType SolveBlockMemberType { get; set; }

        public void SetHeight(double value)
        {
            height = value;
            heightSpecified = true;
        }

        public void SetWidth(double value)
        {
            width = value;
            widthSpecified = true;
        }
    }

    /// <summary>
    /// A region of the worksheet's main part.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    [XmlRoot("region", Namespace = RegionSerialization.WorksheetNamespace)]
    [XmlInclude(typeof(cachedWorksheetRegionType))]
    public class worksheetRegionType : regionBase
    {
        /// <summary>
        /// The item, written as its element; the first child of the region element.
        /// </summary>
        [XmlElement("math", typeof(mathType))]
        [XmlElement("text", typeof(textType))]
        [XmlElement("plot", typeof(plotType))]
        [XmlElement("picture", typeof(pictureType))]
        [XmlElement("solveBlock", typeof(solveBlockType))]
        [XmlElement("includeWorksheet", typeof(includeWorksheetType))]
        [XmlElement("pageBreak", typeof(worksheetRegionTypePageBreak))]
        [XmlElement("spectable", typeof(worksheetRegionTypeSpectable))]
        [XmlElement("area", typeof(AreaType))]
        [XmlElement("excelContainer", typeof(excelContainerType))]
        [XmlElement("chartContainer", typeof(chartContainerType))]
        [XmlElement("excelComponent", typeof(excelComponentType))]
        [XmlElement("chartComponent", typeof(chartComponentType))]
        [XmlElement("oleObject", typeof(oleObjectRegionType))]
        [XmlElement("protected", typeof(ProtectedItemType))]
        public object ItemElement
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }

        /// <summary>
        /// The region's part in an input control, found while converting a legacy worksheet.
        /// </summary>
        [XmlIgnore]
        public InputControlMemberType InputControlMemberType { get; set; }

        /// <summary>
        /// Reads one region element.
        /// </summary>
        public static worksheetRegionType Deserialize(XmlElement regionElement, bool useOverrides)
        {
            return (worksheetRegionType)RegionSerialization.Deserialize(typeof(worksheetRegionType), regionElement, useOverrides);
        }
    }

    /// <summary>
    /// A region of a page header or footer.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class headerFooterRegionType : regionBase
    {
        [XmlElement("text", typeof(textType))]
        [XmlElement("field", typeof(fieldType))]
        [XmlElement("picture", typeof(pictureType))]
        [XmlElement("math", typeof(mathType))]
        public object ItemElement
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }
    }

    /// <summary>
    /// A region embedded in a text region; it sits at a caret position of the text.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class textEmbeddedRegionType : regionBase, IRegionInTextType
    {
        [XmlElement("math", typeof(mathType))]
        [XmlElement("plot", typeof(plotType))]
        [XmlElement("picture", typeof(pictureType))]
        [XmlElement("text", typeof(textType))]
        public object ItemElement
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }

        /// <summary>
        /// Offset of the region in its text, in symbols from the start.
        /// </summary>
        [XmlAttribute("text-caret-position")]
        public string textcaretposition { get; set; }
    }

    /// <summary>
    /// A region of a solve block; its location is relative to the block's top left corner.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class solveBlockRegionType : regionBase
    {
        /// <summary>
        /// Kinds of items a solve block can hold.
        /// </summary>
        public static readonly Type[] SupportedTypes =
        {
            typeof(mathType), typeof(textType), typeof(plotType), typeof(pictureType), typeof(worksheetRegionTypeSpectable)
        };

        public solveBlockRegionType()
        {
        }

        /// <summary>
        /// Copies the item, id, tag, size and conversion notes of a worksheet region.
        /// </summary>
        public solveBlockRegionType(worksheetRegionType region)
        {
            Item = region.Item;
            regionid = region.regionid;
            Tag = region.Tag;
            ShowBorder = region.ShowBorder;
            Location = region.Location;
            width = region.width;
            widthSpecified = region.widthSpecified;
            height = region.height;
            heightSpecified = region.heightSpecified;
            convertedfrom = region.convertedfrom;
            convertedfromSpecified = region.convertedfromSpecified;
            mc14conversionloss = region.mc14conversionloss;
            mc14conversionlossannotations = region.mc14conversionlossannotations;
            SolveBlockMemberType = region.SolveBlockMemberType;
        }

        [XmlElement("math", typeof(mathType))]
        [XmlElement("text", typeof(textType))]
        [XmlElement("plot", typeof(plotType))]
        [XmlElement("picture", typeof(pictureType))]
        [XmlElement("spectable", typeof(worksheetRegionTypeSpectable))]
        public object ItemElement
        {
            get { return ItemValue; }
            set { ItemValue = value; }
        }
    }

    /// <summary>
    /// A solve block: the regions between its start and its solver call.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public class solveBlockType : IMC14AnnotationProvider
    {
        [XmlArray("regions")]
        [XmlArrayItem("region")]
        public solveBlockRegionType[] regions { get; set; }

        [XmlIgnore]
        public List<string> MC14ConversionLossAnnotationsLocal { get; set; } = new List<string>();

        public void AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType annotation) => MC14Annotations.Add(this, annotation);

        public void AddMC14ConversionLossAnnotations(IEnumerable<MC14ConversionAnnotationType> annotations) => MC14Annotations.Add(this, annotations);
    }

    /// <summary>
    /// Adds conversion notes to an item, each once.
    /// </summary>
    internal static class MC14Annotations
    {
        public static void Add(IMC14AnnotationProvider provider, MC14ConversionAnnotationType annotation)
        {
            Add(provider, new[] { annotation });
        }

        public static void Add(IMC14AnnotationProvider provider, IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            if (provider.MC14ConversionLossAnnotationsLocal == null)
            {
                provider.MC14ConversionLossAnnotationsLocal = new List<string>();
            }
            Add(provider.MC14ConversionLossAnnotationsLocal, annotations);
        }

        public static void Add(List<string> list, MC14ConversionAnnotationType annotation)
        {
            Add(list, new[] { annotation });
        }

        public static void Add(List<string> list, IEnumerable<MC14ConversionAnnotationType> annotations)
        {
            foreach (var annotation in annotations)
            {
                var name = annotation.ToString();
                if (!list.Contains(name))
                {
                    list.Add(name);
                }
            }
        }
    }

    /// <summary>
    /// A page break.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = RegionSerialization.WorksheetNamespace)]
    public class worksheetRegionTypePageBreak
    {
    }

    /// <summary>
    /// The legacy application version a region or part was converted from.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum applicationVersionType
    {
        [XmlEnum("4.0")]
        v4_0,

        [XmlEnum("11")]
        Mathcad11,

        [XmlEnum("13")]
        Item13,

        [XmlEnum("14")]
        Item14,

        /// <summary>
        /// The same value as <see cref="Item14"/>.
        /// </summary>
        [XmlIgnore]
        Mathcad14 = Item14
    }

    /// <summary>
    /// The message shown when a worksheet is opened.
    /// </summary>
    [XmlType(Namespace = RegionSerialization.WorksheetNamespace)]
    public enum worksheetMessageIdType
    {
        /// <summary>
        /// No message.
        /// </summary>
        [XmlEnum("0")]
        Item0,

        /// <summary>
        /// The worksheet holds scriptable controls.
        /// </summary>
        [XmlEnum("1")]
        Item1,

        /// <summary>
        /// The same value as <see cref="Item1"/>.
        /// </summary>
        [XmlIgnore]
        ContainsScriptableObjects = Item1,

        /// <summary>
        /// The same value as <see cref="Item1"/>.
        /// </summary>
        [XmlIgnore]
        EQUATIONMSG = Item1
    }

    /// <summary>
    /// A region's part in a legacy solve block.
    /// </summary>
    public enum SolveBlockMemberType
    {
        None,
        StartMarker,
        Definition,
        Evaluation,
        EndMarker
    }

    /// <summary>
    /// A region's part in a legacy input control.
    /// </summary>
    public enum InputControlMemberType
    {
        None,
        Member,
        InputMember
    }

    /// <summary>
    /// What the conversion from the legacy format could not carry over.
    /// </summary>
    public enum MC14ConversionAnnotationType
    {
        None,
        Dummy,
        Error,
        OldFileFormat,
        UnknownError,
        GenericAnnotationForTotallyFailedConversion,
        TXTConversionLossBase,
        UnsupportedComponent,
        RemovedComponent,
        UnSupportedLockedCollapsedArea,
        PictureNotConverted,
        PictureOperator,
        RemovedPictureOperator,
        RadioButtonInOutputForm,
        ScriptableControlsConvertToRadioButton,
        LeftOfDefinitionNotEditable,
        WebCollectionMaybeLost,
        WebRadioCollectionMaybeLost,
        WebSubmitCollectionMaybeLost,
        WebCheckCollectionMaybeLost,
        WebTextCollectionMaybeLost,
        BadGivenCondition,
        BadGivenConditionAndIdConstraint,
        Odesolve,
        UndefinedSquareBracketsExpression,
        UnsupportedContent,
        UnsupportedVisual,
        RegionInTextStartTagInLinkTextElement,
        MathRegionDefinition,
        RangeExpressionsSecondYAxis,
        ErrorTraces,
        TraceSymbolFrequency,
        ExplicitMarkersArgumentOutsideAxisDomain,
        CartesianStepTrace,
        CartesianDrawTrace,
        PolarBarTrace,
        PolarSolidBarTrace,
        PolarErrorTrace,
        PolarStemTrace,
        PolarStepTrace,
        PolarDrawTrace,
        BarPlot,
        PatchPlot,
        VectorFieldPlot,
        ContourNotDisplayed,
        MultipleContoursDefined,
        NonCartesianCoordinateSystem,
        Plot3DLabels,
        PlottingOnSubdividedRegions,
        CustomUnits,
        ConvertToDoc,
        FileReadFunction,
        FileWriteFunction,
        ExcelWizard,
        FooterRows,
        RowsRange,
        LotusUnlimited,
        LotusFileOutput,
        dBaseUnlimited,
        dBaseFileOutput,
        Matlab,
        MatlabFileOutput,
        MC14_ANNOTATION_COLLAPSED_AREAS_ARE_AVAILABLE_ONLY_IN_THE_DESKTOP,
        MC14_ANNOTATION_EXPANDED_AREAS_ARE_AVAILABLE_ONLY_IN_THE_DESKTOP,
        MC14_ANNOTATION_FORMAT_MATH_RESULT_AS_TABLE,
        MC14_ANNOTATION_INPUT_TABLE_CONVERTED_TO_MATRIX_DEFINITION,
        MC14_ANNOTATION_INPUT_TABLE_REQUIRES_LEGACY_METHOD,
        MC14_ANNOTATION_LEGACY_INPUT_TABLE_FUNCTION_DEFINITION,
        deserializationFailed_91 = 91
    }
}
